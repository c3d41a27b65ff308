/*
 * Reads configuration values from the DMA database by a parent category name and an item name, and
 * turns them into time strings, cycle boundary dates and numeric leak-evaluation inputs. The label
 * properties supply the fixed Chinese names used as lookup keys. Each public accessor passes a
 * pair of them to CommonQueryParam, which runs a fresh query on the DMA connection string every
 * time it is called, with no caching. Accessors that take a year also search the history table for
 * that year. The cycle methods take a month as "yyyy-MM" and return a "yyyy-MM-dd" string; end
 * dates are exclusive, so they point one day past the last day of the cycle.
 */
using System;
using System.Linq;
using CityServer.Lawer;

namespace CityServer.DMA2
{
    /// <summary>
    /// 基础参数，以配置表CIV_DMA2_SYSCONFIG中的配置为基准
    /// </summary>
    public class BaseParam
    {
        //DMA数据库链接
        static public string DMA = ConnectionStringManager.GetConnString("dma");

        #region 用水监测系统配置参数
        //开始
        static public string Cycle_BeginLbl
        {
            get
            {
                // Cycle_BeginLbl and Cycle_EndLbl are reused as child item names under the day
                // range, MNF range and both monthly cycle parents, so the same label resolves to a
                // different row depending on which parentName it is paired with.
                return "开始";
            }
        }
        //结束
        static public string Cycle_EndLbl
        {
            get
            {
                return "结束";
            }
        }
        //白天范围
        static public string DayRangeLbl
        {
            get
            {
                return "白天时间范围";
            }
        }
        //MNF范围
        static public string MNFRangeLbl
        {
            get
            {
                return "MNF出现时间范围";
            }
        }
        //月供水计算周期
        static public string MonthSupplyCycLbl
        {
            get
            {
                return "月供水计算周期";
            }
        }
        //月售水供水计算周期
        static public string MonthSaleCycLbl
        {
            get
            {
                return "月售水/供水计算周期";
            }
        }
        //夜间民用户用水量定额
        static public string NightUseQuotaLbl
        {
            get
            {
                // NightUseQuota looks this label up under LeakEvalParamLbl as its parent, even
                // though the label is declared in this region.
                return "居民夜间用水量定额";
            }
        }
        #endregion

        #region 压力漏损评估参数
        //漏损评估参数分类
        static public string LeakEvalParamLbl
        {
            get
            {
                // This is a parent category name; the three labels that follow are looked up as
                // child items under it.
                return "漏损评估相关参数";
            }
        }
        //年平均出厂压力
        static public string YearAvgFacPressLbl
        {
            get
            {
                return "年平均出厂压力";
            }
        }
        //DN75及以上管道长度
        static public string DN75LengthLbl
        {
            get
            {
                return "DN75(含)以上管道长度";
            }
        }
        //最大冻土深度
        static public string MaxFrozenDepthLbl
        {
            get
            {
                return "最大冻土深度";
            }
        }
        #endregion

        #region 用水监测系统配置参数访问接口
        //SQL字符串常量转义
        static private string SqlText(string text)
        {
            // Doubles every single quote so the text can sit inside a quoted SQL literal, for
            // example O'Neil becomes O''Neil; null becomes an empty string.
            return text == null ? "" : text.Replace("'", "''");
        }

        /// <summary>
        /// 某个参数的查询方法
        /// </summary>
        /// <param name="parentName">父名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        static private string CommonQueryParam(string parentName, string nodeName,string year = "")
        {
            string value = "";
            try
            {
                string strSql = "";
                string strErr = "";
                // With no year, the item row is joined to its parent row in the current table
                // through ParentId = ID, and both names must match.
                if (string.IsNullOrWhiteSpace(year))
                {
                    strSql = "select a.ConfigVal from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                     "where a.ParentId=b.ID and a.ConfigName='" + SqlText(nodeName) + "' and b.ConfigName='" + SqlText(parentName) + "'";
                }
                else
                {
                    int yearNum;
                    // The year is parsed to an int before it goes into the SQL, so "2019" is used
                    // as 2019, while a non-numeric value such as "19a" throws an ArgumentException
                    // before any query runs.
                    if (!int.TryParse(year, out yearNum)) throw new ArgumentException("year");

                    //需要考虑返回年，年份的配置参数
                    strSql = "select a.ConfigVal, 1 as SortNo from CIV_DMA2_SYSCONFIG_HIS a,CIV_DMA2_SYSCONFIG_HIS b " +
                     "where a.ParentId=b.ID and a.ConfigName='" + SqlText(nodeName) + "' and b.ConfigName='" + SqlText(parentName) + "' and a.Year=b.Year and a.Year=" + yearNum;

                    // UNION ALL keeps both rows and ordering by SortNo puts the year table's value
                    // first, so Rows[0] yields it when present and the current value otherwise.
                    strSql += " union all ";

                    //查询当前表，若有值，则返回
                    strSql += "select a.ConfigVal, 2 as SortNo from CIV_DMA2_SYSCONFIG a,CIV_DMA2_SYSCONFIG b " +
                     "where a.ParentId=b.ID and a.ConfigName='" + SqlText(nodeName) + "' and b.ConfigName='" + SqlText(parentName) + "'";
                    // This ORDER BY applies to the whole UNION result, not only to its second
                    // SELECT.
                    strSql += " order by SortNo";
                }

                // DataBaseHelper reports a failure through strErr, and any non-empty message is
                // raised as an Exception here.
                System.Data.DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, DMA, out strErr);
                if (!string.IsNullOrEmpty(strErr)) throw new Exception(strErr);

                if (dt.Rows.Count <= 0) return value;

                // Only the first row is read, even when the names match more than one row.
                value = DBTool.ToString(dt.Rows[0]["ConfigVal"]);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return value;
        }

        //白天开始
        static public string StartTimeOfDay
        {
            get
            {
                // The value is returned as the raw stored text, and each read of this property
                // runs its own query.
                string value = CommonQueryParam(BaseParam.DayRangeLbl, BaseParam.Cycle_BeginLbl);
                return value;
            }
        }
        //白天结束
        static public string EndTimeOfDay
        {
            get
            {
                string value = CommonQueryParam(BaseParam.DayRangeLbl, BaseParam.Cycle_EndLbl);
                return value;
            }
        }

        //MNF开始
        static public string StartMNFTime
        {
            get
            {
                string value = CommonQueryParam(BaseParam.MNFRangeLbl, BaseParam.Cycle_BeginLbl);
                return value;
            }
        }
        //MNF结束
        static public string EndMNFTime
        {
            get
            {
                string value = CommonQueryParam(BaseParam.MNFRangeLbl, BaseParam.Cycle_EndLbl);
                return value;
            }
        }

        //月供水量计算周期开始
        static public string StartMonthSupplyCycle(string month)
        {
            // This is the default when the config value is "自然月开始": the first day of the given
            // month.
            string dateStr = month + "-01";
            try
            {
                string value = CommonQueryParam(BaseParam.MonthSupplyCycLbl, BaseParam.Cycle_BeginLbl);
                if (value != "自然月开始")
                {
                    // Any other value is expected in the form "prefix:day". The prefix 上月 selects
                    // the previous month and any other prefix selects the given month. The day
                    // text is appended unchanged, so "上月:25" gives the 25th of the month before. A
                    // value with no ':' makes temp[1] throw IndexOutOfRangeException.
                    string[] temp = value.Split(':');
                    if (temp[0] == "上月")
                    {
                        DateTime dt = Convert.ToDateTime(month + "-01");
                        // AddMonths rolls the year over, so for January the previous month is
                        // December of the prior year.
                        dt = dt.AddMonths(-1);
                        dateStr = dt.ToString("yyyy-MM") + "-" + temp[1];
                    }
                    else
                    {
                        dateStr = month + "-" + temp[1];
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dateStr;
        }
        //月供水量计算周期结束
        static public string EndMonthSupplyCycle(string month)
        {
            // AddMonths(1) also rolls the year, turning December into January of the following
            // year.
            DateTime dt = Convert.ToDateTime(month + "-01");
            dt = dt.AddMonths(1);
            string dateStr = dt.ToString("yyyy-MM") + "-01";
            try
            {
                string value = CommonQueryParam(BaseParam.MonthSupplyCycLbl, BaseParam.Cycle_EndLbl);
                //"自然月结束"为下个月第一天，查询时间为：>=&lt(下个月的第一天)
                if (value != "自然月结束")
                {
                    string[] temp = value.Split(':');
                    // Here the prefix 下月 selects the following month; any other prefix keeps the
                    // given month.
                    if (temp[0] == "下月")
                    {
                        dt = Convert.ToDateTime(month + "-01");
                        dt = dt.AddMonths(1);
                        dateStr = dt.ToString("yyyy-MM") + "-" + temp[1];
                    }
                    else
                    {
                        dateStr = month + "-" + temp[1];
                    }
                    //查询时间为：>=&lt(编辑时间1->编辑时间2)
                    dt = Convert.ToDateTime(dateStr);
                    // Adding one day turns the configured last day into an exclusive bound. For
                    // example, "下月:25" yields the 26th of the next month, and a configured 31st in
                    // a 31-day month becomes the 1st of the month after. A day that does not exist
                    // in that month makes Convert.ToDateTime throw.
                    dt = dt.AddDays(1);
                    dateStr = dt.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dateStr;
        }

        //月售水/供水量计算周期开始
        static public string StartMonthSaleCycle(string month)
        {
            string dateStr = month + "-01";
            try
            {
                // Same steps as StartMonthSupplyCycle, but reads the sale/supply cycle parent.
                string value = CommonQueryParam(BaseParam.MonthSaleCycLbl, BaseParam.Cycle_BeginLbl);
                if (value != "自然月开始")
                {
                    string[] temp = value.Split(':');
                    if (temp[0] == "上月")
                    {
                        DateTime dt = Convert.ToDateTime(month + "-01");
                        dt = dt.AddMonths(-1);
                        dateStr = dt.ToString("yyyy-MM") + "-" + temp[1];
                    }
                    else
                    {
                        dateStr = month + "-" + temp[1];
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dateStr;
        }
        //月售水/供水量计算周期结束
        static public string EndMonthSaleCycle(string month)
        {
            DateTime dt = Convert.ToDateTime(month + "-01");
            dt = dt.AddMonths(1);
            string dateStr = dt.ToString("yyyy-MM") + "-01";
            try
            {
                // Same steps as EndMonthSupplyCycle, including the one-day shift, but reads the
                // sale/supply cycle parent.
                string value = CommonQueryParam(BaseParam.MonthSaleCycLbl, BaseParam.Cycle_EndLbl);
                //"自然月结束"为下个月第一天，查询时间为：>=&lt(下个月的第一天)
                if (value != "自然月结束")
                {
                    string[] temp = value.Split(':');
                    if (temp[0] == "下月")
                    {
                        dt = Convert.ToDateTime(month + "-01");
                        dt = dt.AddMonths(1);
                        dateStr = dt.ToString("yyyy-MM") + "-" + temp[1];
                    }
                    else
                    {
                        dateStr = month + "-" + temp[1];
                    }
                    //查询时间为：>=&lt(编辑时间1->编辑时间2)
                    dt = Convert.ToDateTime(dateStr);
                    dt = dt.AddDays(1);
                    dateStr = dt.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dateStr;
        }
        #endregion

        #region 压力漏损评估参数访问接口
        static public double YearAvgFacPress
        {
            get
            {
                // Reads only the current config table.
                string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.YearAvgFacPressLbl);
                return DBTool.ToDouble(value);
            }
        }
        static public double HisYearAvgFacPress(string year)
        {
            // Uses the year-specific query, so the history value for that year is preferred over
            // the current one.
            string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.YearAvgFacPressLbl, year);
            return DBTool.ToDouble(value);
        }

        static public double DN75AboveLength
        {
            get
            {
                string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.DN75LengthLbl);
                return DBTool.ToDouble(value);
            }
        }
        static public double HisDN75AboveLength(string year)
        {
            string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.DN75LengthLbl, year);
            return DBTool.ToDouble(value);
        }

        static public double MaxFrozenDepth
        {
            get
            {
                string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.MaxFrozenDepthLbl);
                return DBTool.ToDouble(value);
            }
        }
        static public double HisMaxFrozenDepth(string year)
        {
            string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.MaxFrozenDepthLbl, year);
            return DBTool.ToDouble(value);
        }

        static public double NightUseQuota
        {
            get
            {
                // Unlike the other leak parameters, this one has no year-specific variant.
                string value = CommonQueryParam(BaseParam.LeakEvalParamLbl, BaseParam.NightUseQuotaLbl);
                return DBTool.ToDouble(value);
            }
        }
        #endregion
    }
}
