/*
 * Reads settings kept as parent and child rows in a configuration table and turns them into
 * time-range text, month cycle boundary dates and numbers. The label properties supply the fixed
 * names that the rows are matched on. The public members pass a parent label and a child label,
 * and sometimes a year, to one private query helper, then convert the string it returns. Each call
 * goes to the database again, and no values are cached or shared between calls. The month cycle
 * methods take a month as "yyyy-MM" text and return a "yyyy-MM-dd" boundary.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace CityServer.DMA
{
    /// <summary>
    /// 公式变量取值公共接口
    /// </summary>
    public class BaseParam
    {
        #region 属性

        /// <summary>
        /// 开始
        /// </summary>
        public static string Cycle_BeginLbl
        {
            // Cycle_BeginLbl and Cycle_EndLbl name child rows. Several parents reuse them,
            // including the day range, the MNF range and both month cycles, so each lookup also
            // needs the parent label to tell them apart.
            get { return "开始"; }
        }

        /// <summary>
        /// 结束
        /// </summary>
        public static string Cycle_EndLbl
        {
            get { return "结束"; }
        }

        /// <summary>
        /// 白天时间范围
        /// </summary>
        public static string DayRangeLbl
        {
            get { return "白天时间范围"; }
        }

        /// <summary>
        /// MNF出现时间范围
        /// </summary>
        public static string MNFRangeLbl
        {
            get { return "MNF出现时间范围"; }
        }

        /// <summary>
        /// 月供水计算周期
        /// </summary>
        public static string MonthSupplyCycLbl
        {
            get { return "月供水计算周期"; }
        }

        /// <summary>
        /// 月售水计算周期
        /// </summary>
        public static string MonthSaleCycLbl
        {
            get { return "月售水计算周期"; }
        }

        /// <summary>
        /// 漏损评估相关参数
        /// </summary>
        public static string LeakEvalParamLbl
        {
            get { return "漏损评估相关参数"; }
        }

        /// <summary>
        /// 年平均出厂压力
        /// </summary>
        public static string YearAvgFacPressLbl
        {
            get { return "年平均出厂压力"; }
        }

        /// <summary>
        /// DN75(含)以上管道长度
        /// </summary>
        public static string DN75LengthLbl
        {
            get { return "DN75(含)以上管道长度"; }
        }

        /// <summary>
        /// 最大冻土深度
        /// </summary>
        public static string MaxFrozenDepthLbl
        {
            get { return "最大冻土深度"; }
        }

        /// <summary>
        /// 居民夜间用水量定额
        /// </summary>
        public static string NightUseQuotaLbl
        {
            get { return "居民夜间用水量定额"; }
        }

        #endregion

        #region 公共方法

        /// <summary>
        /// 获取节点参数
        /// </summary>
        /// <param name="parentName">上级配置名称</param>
        /// <param name="nodeName">配置名称</param>
        /// <param name="year">年份</param>
        /// <returns></returns>
        private static string CommonQueryParam(string parentName, string nodeName, string year = "")
        {
            // If no row matches, this empty string is returned unchanged to the caller.
            string result = "";
            try
            {
                string strSql = "";
                string error = "";

                // With no year given, only the current settings table is read.
                if (string.IsNullOrWhiteSpace(year))
                {
                    strSql = "select a.配置值 from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and a.配置名称='" + nodeName + "' and b.配置名称='" + parentName + "'";
                }
                else
                {
                    int yearValue;
                    // The year is parsed before it goes into the SQL, so it appears there as an
                    // integer literal. Text that is not a number throws before any query runs.
                    if (!int.TryParse(year.Trim(), out yearValue))
                    {
                        throw new Exception("年份格式错误");
                    }
                    // The row from the history table for that year gets sort key 1.
                    strSql = "select 1 排序,a.配置值 from CIV_DMA_SYS_SET_HIS a,CIV_DMA_SYS_SET_HIS b where a.上级配置ID=b.ID and a.配置名称='" + nodeName + "' and b.配置名称='" + parentName + "' and a.年份=b.年份 and a.年份=" + yearValue;
                    // The row from the current table gets sort key 2, and the result is ordered by
                    // that key. A history row for the year therefore comes first, and the current
                    // value is used only when no history row exists. Because the keys differ,
                    // UNION keeps both rows.
                    strSql += " union select 2 排序,a.配置值 from CIV_DMA_SYS_SET a,CIV_DMA_SYS_SET b where a.上级配置ID=b.ID and a.配置名称='" + nodeName + "' and b.配置名称='" + parentName + "' order by 排序";
                }
                DataTable ds = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSql, out error);
                if (!string.IsNullOrEmpty(error))
                {
                    // An error reported through the out parameter becomes an exception, so callers
                    // never receive a partial result.
                    throw new Exception(error);
                }
                // Only the first row is used, which after the ordering is the history value when
                // there is one.
                if (ds.Rows.Count > 0)
                {
                    result = CityServer.Lawer.DBTool.ToString(ds.Rows[0]["配置值"]);
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }

            return result;
        }

        #endregion

        #region 时间参数

        /// <summary>
        /// 白天开始时间
        /// </summary>
        /// <returns></returns>
        public static string StartTimeOfDay
        {
            get
            {
                // The day and MNF range values are returned as raw text, and nothing here parses
                // them as times.
                return CommonQueryParam(DayRangeLbl, Cycle_BeginLbl);
            }
        }

        /// <summary>
        /// 白天结束时间
        /// </summary>
        /// <returns></returns>
        public static string EndTimeOfDay
        {
            get
            {
                return CommonQueryParam(DayRangeLbl, Cycle_EndLbl);
            }
        }

        /// <summary>
        /// MNF开始出现时间
        /// </summary>
        /// <returns></returns>
        public static string StartMNFTime
        {
            get
            {
                return CommonQueryParam(MNFRangeLbl, Cycle_BeginLbl);
            }
        }

        /// <summary>
        /// MNF结束出现时间
        /// </summary>
        /// <returns></returns>
        public static string EndMNFTime
        {
            get
            {
                return CommonQueryParam(MNFRangeLbl, Cycle_EndLbl);
            }
        }

        #endregion

        #region 状态参数

        /// <summary>
        /// 月供水开始计算周期
        /// </summary>
        /// <returns></returns>
        public static string StartMonthSupplyCycle(string month)
        {
            // By default the cycle starts on day 01 of the given month, so month Y-03 gives
            // Y-03-01.
            string result = month + "-01";
            try
            {
                string value = CommonQueryParam(MonthSupplyCycLbl, Cycle_BeginLbl);
                // Any value other than the natural-month keyword is split on ':'. Part 0 chooses
                // the month and part 1 is day text appended as-is.
                if (value != "自然月开始")
                {
                    string[] nums = value.Split(':');
                    // The previous-month keyword moves back one month, and any other part 0 keeps
                    // the given month. For example, month Y-03 with "上月:26" gives Y-02-26.
                    // AddMonths handles the year change, so month Y-01 gives (Y-1)-12-26.
                    if (nums[0] == "上月")
                    {
                        DateTime dtm = Convert.ToDateTime(month + "-01");
                        dtm = dtm.AddMonths(-1);
                        result = dtm.ToString("yyyy-MM") + "-" + nums[1];
                    }
                    else
                    {
                        result = month + "-" + nums[1];
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 月供水结束计算周期
        /// </summary>
        /// <returns></returns>
        public static string EndMonthSupplyCycle(string month)
        {
            // The default end is the first day of the next month, an exclusive bound. Month Y-12
            // gives (Y+1)-01-01.
            string result;
            DateTime dtm = Convert.ToDateTime(month + "-01");
            dtm = dtm.AddMonths(1);
            result = dtm.ToString("yyyy-MM") + "-01";
            try
            {
                string value = CommonQueryParam(MonthSupplyCycLbl, Cycle_EndLbl);
                if (value != "自然月结束")
                {
                    string[] nums = value.Split(':');
                    // The next-month keyword moves forward one month, and any other part 0 keeps
                    // the given month.
                    if (nums[0] == "下月")
                    {
                        dtm = Convert.ToDateTime(month + "-01");
                        dtm = dtm.AddMonths(1);
                        result = dtm.ToString("yyyy-MM") + "-" + nums[1];
                    }
                    else
                    {
                        result = month + "-" + nums[1];
                    }

                    // The configured day is an inclusive last day, so one day is added to turn it
                    // into an exclusive bound. Month Y-03 with "下月:25" gives Y-04-25 and then
                    // Y-04-26. Day text that Convert.ToDateTime cannot parse throws here.
                    dtm = Convert.ToDateTime(result);
                    dtm = dtm.AddDays(1);//计算周期为：结束日期前一天23:59:59结束
                    result = dtm.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 月售水开始计算周期
        /// </summary>
        /// <returns></returns>
        public static string StartMonthSaleCycle(string month)
        {
            // Same start rule as the supply cycle, but it reads the sale cycle settings.
            string result = month + "-01";
            try
            {
                string value = CommonQueryParam(MonthSaleCycLbl, Cycle_BeginLbl);
                if (value != "自然月开始")
                {
                    string[] nums = value.Split(':');
                    if (nums[0] == "上月")
                    {
                        DateTime dtm = Convert.ToDateTime(month + "-01");
                        dtm = dtm.AddMonths(-1);
                        result = dtm.ToString("yyyy-MM") + "-" + nums[1];
                    }
                    else
                    {
                        result = month + "-" + nums[1];
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        /// <summary>
        /// 月售水结束计算周期
        /// </summary>
        /// <returns></returns>
        public static string EndMonthSaleCycle(string month)
        {
            // Same end rule as the supply cycle, including the one-day shift, applied to the sale
            // cycle settings.
            string result;
            DateTime dtm = Convert.ToDateTime(month + "-01");
            dtm = dtm.AddMonths(1);
            result = dtm.ToString("yyyy-MM") + "-01";
            try
            {
                string value = CommonQueryParam(MonthSaleCycLbl, Cycle_EndLbl);
                if (value != "自然月结束")
                {
                    string[] nums = value.Split(':');
                    // The next-month keyword moves forward one month, and any other part 0 keeps
                    // the given month.
                    if (nums[0] == "下月")
                    {
                        dtm = Convert.ToDateTime(month + "-01");
                        dtm = dtm.AddMonths(1);
                        result = dtm.ToString("yyyy-MM") + "-" + nums[1];
                    }
                    else
                    {
                        result = month + "-" + nums[1];
                    }

                    // The inclusive configured day becomes an exclusive bound one day later.
                    dtm = Convert.ToDateTime(result);
                    dtm = dtm.AddDays(1);//计算周期为：结束日期前一天23:59:59结束
                    result = dtm.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return result;
        }

        #endregion

        #region 漏损评估相关参数

        /// <summary>
        /// 当年平均厂供水压力
        /// </summary>
        public static double YearAvgFacPress
        {
            get
            {
                return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, YearAvgFacPressLbl));
            }
        }

        /// <summary>
        /// 历史平均厂供水压力
        /// </summary>
        public static double HisYearAvgFacPress(string year)
        {
            // The row for the given year in the history table is preferred, and the current value
            // is used when that year has no history row.
            return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, YearAvgFacPressLbl, year));
        }

        /// <summary>
        /// DN75以上管道长度
        /// </summary>
        public static double DN75AboveLength
        {
            get
            {
                // Current pipe-length value, read with no year.
                return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, DN75LengthLbl));
            }
        }

        /// <summary>
        /// 历史DN75以上管道长度
        /// </summary>
        public static double HisDN75AboveLength(string year)
        {
            // Year lookup that prefers the history row and falls back to the current value.
            return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, DN75LengthLbl, year));
        }

        /// <summary>
        /// 最大冻土深度
        /// </summary>
        public static double MaxFrozenDepth
        {
            get
            {
                // Current frozen-depth value, read with no year.
                return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, MaxFrozenDepthLbl));
            }
        }

        /// <summary>
        /// 历史最大冻土深度
        /// </summary>
        public static double HisMaxFrozenDepth(string year)
        {
            // Year lookup that prefers the history row and falls back to the current value.
            return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, MaxFrozenDepthLbl, year));
        }

        /// <summary>
        /// 居民夜间用水量定额
        /// </summary>
        public static double NightUseQuota
        {
            get
            {
                // Only the current value is read, since no year variant exists for this setting.
                return CityServer.Lawer.DBTool.ToDouble(CommonQueryParam(LeakEvalParamLbl, NightUseQuotaLbl));
            }
        }
        
        #endregion
    }
}
