/*
 * Computes water-balance and operating indicators for DMA areas and returns them as chart and
 * report data. Every method follows one path: build SQL text from its arguments, run it through
 * DataBaseHelper, turn a non-empty out msg into an Exception, then read columns through DBTool and
 * round any derived ratio. Batches of semicolon-separated statements come back as a DataSet whose
 * tables follow statement order, so each table index depends on that order. The list and report
 * methods first get their areas from QueryBaseDMAByLevel or FormatSqlByLevel and then query each
 * area in turn. QuerySummaryMonthReport calls QueryLeakTrendRateData once for every area it
 * reports.
 */
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Web;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 查询产销差率趋势
        /// </summary>
        /// <param name="dmaid"></param>
        /// <returns></returns>
        public TrendRateData QueryNrwTrendRateData(string dmaid, string month = "")
        {
            // Each rate field is set only by the branch that found its row, so missing months
            // leave fields at TrendRateData's initial values.
            TrendRateData result = new TrendRateData();
            try
            {               
                // A blank string also takes the default. Whatever month holds must parse as a date
                // once "-01" is appended, otherwise Convert.ToDateTime throws and the exception
                // reaches the caller.
                if (string.IsNullOrWhiteSpace(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");//默认取上月
                }
                //上一年该月数据
                string lastYearMonth = Convert.ToDateTime(month + "-01").AddYears(-1).ToString("yyyy-MM");
                //上月数据
                string lastMonth = Convert.ToDateTime(month + "-01").AddMonths(-1).ToString("yyyy-MM");
                //查询指标
                string sql = "";
                // DataBaseHelper fills msg when the batch fails; it is checked right after the
                // call.
                string msg = "";
                // Four statements go out in one batch, and tables 0 to 3 below follow this order:
                // requested month, same month a year earlier, previous month, every month of last
                // calendar year. Each returns only rows with a positive 供水总量 that are not flagged
                // deleted.
                sql = "select 供水总量,计费计量用水量,计费未计量用水量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月='" + EscapeSqlLiteral(month) + "' and (是否删除=0 or 是否删除 is null);";//查询当月
                // lastYearMonth and lastMonth are formatted from a parsed DateTime, so for a
                // January month AddMonths(-1) rolls back into December of the year before.
                sql += "select 供水总量,计费计量用水量,计费未计量用水量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月='" + lastYearMonth + "' and (是否删除=0 or 是否删除 is null);";//查询上一年该月
                sql += "select 供水总量,计费计量用水量,计费未计量用水量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月='" + lastMonth + "' and (是否删除=0 or 是否删除 is null);";//查询上月
                //查询上一年数据
                DateTime from = Convert.ToDateTime(DateTime.Now.AddYears(-1).ToString("yyyy") + "-01-01");
                // The year comes from DateTime.Now, not from month, so the average always covers
                // the calendar year before the current one, whatever month is asked for.
                DateTime to = Convert.ToDateTime(DateTime.Now.AddYears(-1).ToString("yyyy") + "-12-01");
                List<string> date = new List<string>();
                // Steps month by month from January 1 to December 1 inclusive, giving twelve
                // entries.
                while (from <= to)
                {
                    // Each month is wrapped in single quotes so the joined list forms valid
                    // literals inside IN (...).
                    date.Add("'" + from.ToString("yyyy-MM") + "'");
                    from = from.AddMonths(1);
                }
                sql += "select 供水总量,计费计量用水量,计费未计量用水量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月 in (" + String.Join(",", date) + ") and (是否删除=0 or 是否删除 is null);";//查询上一年各月
                // One round trip returns all four result sets.
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                //求当月产销差率
                if(ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is read if the month has more than one.
                    double gs = DBTool.ToDouble(ds.Tables[0].Rows[0]["供水总量"]);
                    double zjl = DBTool.ToDouble(ds.Tables[0].Rows[0]["计费计量用水量"]) + DBTool.ToDouble(ds.Tables[0].Rows[0]["计费未计量用水量"]);
                    // rate = (supply − billed metered − billed unmetered) / supply to four places,
                    // e.g. supply 1000 with 700 + 50 billed gives (1000 − 750) / 1000 = 0.25.
                    result.rate = gs == 0 ? 0 : Math.Round((gs - zjl) * 1.0 / gs, 4);
                }
                //求上一年该月产销差率 及与上一年该月 的 差率
                if (ds.Tables[1].Rows.Count > 0)
                {
                    double gs = DBTool.ToDouble(ds.Tables[1].Rows[0]["供水总量"]);
                    double zjl = DBTool.ToDouble(ds.Tables[1].Rows[0]["计费计量用水量"]) + DBTool.ToDouble(ds.Tables[1].Rows[0]["计费未计量用水量"]);
                    double rate = gs == 0 ? 0 : Math.Round((gs - zjl) * 1.0 / gs, 4);
                    // The year-on-year change is relative: current 0.25 against last year's 0.20
                    // gives tbRate = (0.25 − 0.20) / 0.20 = 0.25. It stays unset when either rate
                    // is zero or negative, which also avoids dividing by zero.
                    if(result.rate > 0 && rate > 0)
                    {
                        result.tbRate = Math.Round((result.rate - rate) / rate, 4);
                    }                   
                }
                //求上月产销差率 及与上月 的 差率
                if (ds.Tables[2].Rows.Count > 0)
                {
                    double gs = DBTool.ToDouble(ds.Tables[2].Rows[0]["供水总量"]);
                    double zjl = DBTool.ToDouble(ds.Tables[2].Rows[0]["计费计量用水量"]) + DBTool.ToDouble(ds.Tables[2].Rows[0]["计费未计量用水量"]);
                    double rate = gs == 0 ? 0 : Math.Round((gs - zjl) * 1.0 / gs, 4);
                    // Same relative formula against the previous month, stored in hbRate.
                    if (result.rate > 0 && rate > 0)
                    {
                        result.hbRate = Math.Round((result.rate - rate) / rate, 4);
                    }
                }
                //求上一年产销差率平均值
                if (ds.Tables[3].Rows.Count > 0)
                {
                    // Sums per-row rates and divides by the rows actually returned. A month
                    // without a row drops out of both sum and count, e.g. three months at 0.20,
                    // 0.22 and 0.24 average to 0.22. Duplicate rows for one month each count.
                    double total = 0;
                    foreach(DataRow row in ds.Tables[3].Rows)
                    {
                        double gs = DBTool.ToDouble(row["供水总量"]);
                        double zjl = DBTool.ToDouble(row["计费计量用水量"]) + DBTool.ToDouble(row["计费未计量用水量"]);
                        total += gs == 0 ? 0 : Math.Round((gs - zjl) * 1.0 / gs, 4);
                    }
                    result.lastYearAvgRate = Math.Round(total / ds.Tables[3].Rows.Count, 4);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a DataBaseHelper message turned into an exception,
                // reaches the caller.
                throw ex;
            }
            // Fields not reached above keep their initial values.
            return result;
        }

        /// <summary>
        /// 查询漏损率趋势
        /// </summary>
        /// <param name="dmaid"></param>
        /// <returns></returns>
        public TrendRateData QueryLeakTrendRateData(string dmaid, string month = "")
        {
            // Mirrors QueryNrwTrendRateData step for step, but the rate is 漏损总量 / 供水总量 and only
            // those two columns are read.
            TrendRateData result = new TrendRateData();
            try
            {
                // As in the other trend method, a blank month falls back to last month and must
                // parse with "-01" appended.
                if (string.IsNullOrWhiteSpace(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");//默认取上月
                }
                //上一年该月数据
                string lastYearMonth = Convert.ToDateTime(month + "-01").AddYears(-1).ToString("yyyy-MM");
                //上月数据
                string lastMonth = Convert.ToDateTime(month + "-01").AddMonths(-1).ToString("yyyy-MM");
                //查询指标
                string sql = "";
                string msg = "";
                // Tables 0 to 3 again mean requested month, same month last year, previous month,
                // and all of last calendar year.
                sql = "select 供水总量,漏损总量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月='" + EscapeSqlLiteral(month) + "' and (是否删除=0 or 是否删除 is null);";//查询当月
                sql += "select 供水总量,漏损总量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月='" + lastYearMonth + "' and (是否删除=0 or 是否删除 is null);";//查询上一年该月
                sql += "select 供水总量,漏损总量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月='" + lastMonth + "' and (是否删除=0 or 是否删除 is null);";//查询上月
                //查询上一年数据
                DateTime from = Convert.ToDateTime(DateTime.Now.AddYears(-1).ToString("yyyy") + "-01-01");
                // The year is again taken from DateTime.Now rather than from month.
                DateTime to = Convert.ToDateTime(DateTime.Now.AddYears(-1).ToString("yyyy") + "-12-01");
                List<string> date = new List<string>();
                while (from <= to)
                {
                    date.Add("'" + from.ToString("yyyy-MM") + "'");
                    from = from.AddMonths(1);
                }
                sql += "select 供水总量,漏损总量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + EscapeSqlLiteral(dmaid) + "' and 年月 in (" + String.Join(",", date) + ") and (是否删除=0 or 是否删除 is null);";//查询上一年各月
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                //求当月漏损率
                if (ds.Tables[0].Rows.Count > 0)
                {
                    double gs = DBTool.ToDouble(ds.Tables[0].Rows[0]["供水总量"]);
                    double lss = DBTool.ToDouble(ds.Tables[0].Rows[0]["漏损总量"]);
                    // e.g. 漏损总量 120 over 供水总量 1000 gives 0.12.
                    result.rate = gs == 0 ? 0 : Math.Round(lss * 1.0 / gs, 4);
                }
                //求上一年该月漏损率 及与上一年该月 的 差率
                if (ds.Tables[1].Rows.Count > 0)
                {
                    double gs = DBTool.ToDouble(ds.Tables[1].Rows[0]["供水总量"]);
                    double lss = DBTool.ToDouble(ds.Tables[1].Rows[0]["漏损总量"]);
                    double rate = gs == 0 ? 0 : Math.Round(lss * 1.0 / gs, 4);
                    // tbRate and hbRate are set only when both rates are above zero, as in the
                    // other trend method.
                    if (result.rate > 0 && rate > 0)
                    {
                        result.tbRate = Math.Round((result.rate - rate) / rate, 4);
                    }
                }
                //求上月漏损率 及与上月 的 差率
                if (ds.Tables[2].Rows.Count > 0)
                {
                    double gs = DBTool.ToDouble(ds.Tables[2].Rows[0]["供水总量"]);
                    double lss = DBTool.ToDouble(ds.Tables[2].Rows[0]["漏损总量"]);
                    double rate = gs == 0 ? 0 : Math.Round(lss * 1.0 / gs, 4);
                    if (result.rate > 0 && rate > 0)
                    {
                        result.hbRate = Math.Round((result.rate - rate) / rate, 4);
                    }
                }
                //求上一年漏损率平均值
                if (ds.Tables[3].Rows.Count > 0)
                {
                    // Average over returned rows only, so months without data neither add to the
                    // total nor to the divisor.
                    double total = 0;
                    foreach (DataRow row in ds.Tables[3].Rows)
                    {
                        double gs = DBTool.ToDouble(row["供水总量"]);
                        double lss = DBTool.ToDouble(row["漏损总量"]);
                        total += gs == 0 ? 0 : Math.Round(lss * 1.0 / gs, 4);
                    }
                    result.lastYearAvgRate = Math.Round(total / ds.Tables[3].Rows.Count, 4);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Unset fields keep TrendRateData's initial values.
            return result;
        }

        /// <summary>
        /// DMA产销差率列表
        /// </summary>
        /// <param name="level">当前区域层级</param>
        /// <param name="month">指定时间</param>
        /// <returns></returns>
        public List<NrwRateData> GetDMANrwList(string level, string month)
        {
            List<NrwRateData> result = new List<NrwRateData>();
            try
            {
                string msg = "";
                //获取DMA区域基础数据
                List<DMABaseData> dmaAreas = QueryBaseDMAByLevel(level, " and cte.完成状态='完成'");
                // With no matching areas, an empty list returns before any balance query runs.
                if (dmaAreas.Count <= 0)
                {
                    return result;
                }
                // IsNullOrEmpty here, so a whitespace-only month is used as is rather than
                // replaced.
                if (string.IsNullOrEmpty(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");//默认取上月
                }
                // One query per area. Areas with no qualifying balance row for the month are left
                // out of the list instead of getting a zero rate.
                foreach (DMABaseData dma in dmaAreas)
                {
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dma.id + " and 年月='" + EscapeSqlLiteral(month) + "' and (是否删除=0 or 是否删除 is null)", out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // Same formula as the trend method: (供水总量 − billed metered − billed
                        // unmetered) / 供水总量 to four places, read from the first row only.
                        double gs = DBTool.ToDouble(dt.Rows[0]["供水总量"]);
                        double zjl = DBTool.ToDouble(dt.Rows[0]["计费计量用水量"]) + DBTool.ToDouble(dt.Rows[0]["计费未计量用水量"]);
                        result.Add(new NrwRateData
                        {
                            id = dma.id,
                            areaName = dma.areaName,
                            rate = gs == 0 ? 0 : Math.Round((gs - zjl)/ gs, 4)
                        });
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
        /// DMA漏损率列表
        /// </summary>
        /// <param name="month">指定时间</param>
        /// <param name="level">当前区域层级</param>
        /// <returns></returns>
        public List<LeakageRateData> GetDMALeakageRateList(string level, string month)
        {
            List<LeakageRateData> result = new List<LeakageRateData>();
            try
            {
                string msg = "";             
                //获取DMA区域基础数据
                List<DMABaseData> dmaAreas = QueryBaseDMAByLevel(level, " and cte.完成状态='完成'");
                // Same completed-area filter and early empty return as GetDMANrwList.
                if (dmaAreas.Count <= 0)
                {
                    return result;
                }
                if (string.IsNullOrEmpty(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");//默认取上月
                }
                // Per area, the first matching balance row gives 漏损总量 / 供水总量. Areas without a row
                // are omitted.
                foreach (DMABaseData dma in dmaAreas)
                {
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dma.id + " and 年月='" + EscapeSqlLiteral(month) + "' and (是否删除=0 or 是否删除 is null)", out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    if (dt.Rows.Count > 0)
                    {
                        double gs = DBTool.ToDouble(dt.Rows[0]["供水总量"]);
                        double lss = DBTool.ToDouble(dt.Rows[0]["漏损总量"]);
                        result.Add(new LeakageRateData
                        {
                            id = dma.id,
                            areaName = dma.areaName,
                            rate = gs == 0 ? 0 : Math.Round(lss * 1.0 / gs, 4)
                        });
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
        /// 查询最小夜间流量占比趋势
        /// </summary>
        /// <param name="level"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<CommonStaData> QueryMnfAvgRatio(string level, string date)
        {
            // Holds one point per area that has a day-statistics row; the area name is the x
            // value.
            List<CommonStaData> result = new List<CommonStaData>();
            try
            {
                // There is no early return here, so an empty area list simply yields an empty
                // result.
                List<DMABaseData> areaData = QueryBaseDMAByLevel(level, " and cte.完成状态='完成'");
                string msg = "";
                foreach(DMABaseData data in areaData)
                {
                    // date is matched exactly against 日期, and top 1 keeps at most one day row per
                    // area.
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select top 1 * from CIV_DMA_OPER_DAYSTAT where AreaID="+data.id+" and 日期='"+EscapeSqlLiteral(date)+"'", out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    if (dt.Rows.Count > 0)
                    {
                        // yAxis = 最小夜间流量 / 平均流量 to three places, e.g. 12 over 40 gives 0.3. A zero
                        // average gives 0 instead of a division.
                        double pjll = DBTool.ToDouble(dt.Rows[0]["平均流量"]);
                        double zxyjll = DBTool.ToDouble(dt.Rows[0]["最小夜间流量"]);
                        result.Add(new CommonStaData
                        {
                            xAxis = data.areaName,
                            yAxis = pjll == 0 ? 0 : Math.Round(zxyjll / pjll,3)
                        });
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
        /// 单位管长夜间流量趋势
        /// </summary>
        /// <param name="level"></param>
        /// <param name="date"></param>
        /// <returns></returns>
        public List<CommonStaData> QueryMnfPipeLenRatio(string level, string date)
        {
            List<CommonStaData> result = new List<CommonStaData>();
            try
            {
                // Same area lookup and per-area day row as QueryMnfAvgRatio.
                List<DMABaseData> areaData = QueryBaseDMAByLevel(level, " and cte.完成状态='完成'");
                string msg = "";
                foreach (DMABaseData data in areaData)
                {
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select top 1 * from CIV_DMA_OPER_DAYSTAT where AreaID=" + data.id + " and 日期='" + EscapeSqlLiteral(date) + "'", out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    if (dt.Rows.Count > 0)
                    {                        
                        // The stored 单位管长夜间净流量 is plotted directly, with no ratio or rounding.
                        result.Add(new CommonStaData
                        {
                            xAxis = data.areaName,
                            yAxis = DBTool.ToDouble(dt.Rows[0]["单位管长夜间净流量"])
                        });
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
        /// 压力运行指标分析
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="queryDate"></param>
        /// <returns></returns>
        public DMAPressOrFlowAnalysisData QueryPressOperateAnalysis(string dmaid,string queryDate)
        {
            // Stays empty when dmaid matches no CIV_DMA_AREA row.
            DMAPressOrFlowAnalysisData result = new DMAPressOrFlowAnalysisData();
            try
            {
                string msg = "";
                DataTable dma = DataBaseHelper.ExecuteDataTable($"select * from CIV_DMA_AREA where id='{EscapeSqlLiteral(dmaid)}'", out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                // The pressure curve is fetched only when the area exists. 最小服务压力 becomes
                // standardPressure, the reference value returned with it.
                if (dma.Rows.Count > 0)
                {
                    result.id = DBTool.ToString(dma.Rows[0]["ID"]);
                    result.standardPressure = DBTool.ToDouble(dma.Rows[0]["最小服务压力"]);
                    result.bindPressHis = QueryDMAInPressByDate(dmaid, queryDate);//查询压力曲线
                }
                else
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 流量运行分析
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        /// <returns></returns>
        public DMAPressOrFlowAnalysisData QueryFlowOperateAnalysis(string dmaid, string from, string to)
        {
            // id is set from the argument whether or not a threshold row exists.
            DMAPressOrFlowAnalysisData result = new DMAPressOrFlowAnalysisData();
            try
            {
                string msg = "";
                //查询告警阈值
                DataTable dma = DataBaseHelper.ExecuteDataTable($"select * from CIV_DMA_MNF_SET where AreaID='{EscapeSqlLiteral(dmaid)}'", out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                // Warn and alarm thresholds are optional. Without a CIV_DMA_MNF_SET row they keep
                // their initial values, while the flow curve is still loaded.
                if (dma.Rows.Count > 0)
                {
                    result.warnValue = DBTool.ToDouble(dma.Rows[0]["WarnValue"]);
                    result.alarmValue = DBTool.ToDouble(dma.Rows[0]["AlarmValue"]);
                }
                result.id = dmaid;
                // The curve runs from from to to, limited to the 00:00–23:59 time-of-day window,
                // which spans the whole day.
                result.bindFlowHis = QueryDMAMNFCurve(dmaid, from, to, "00:00", "23:59");//查询流量曲线
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
        
        /// <summary>
        /// 压力合格率趋势
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="from">开始时间</param>
        /// <param name="to">结束时间</param>
        /// <returns></returns>
        public List<CommonStaData> QueryPressPassAnalysis(string dmaid, string from, string to)
        {
            List<CommonStaData> result = new List<CommonStaData>();
            try
            {
                string msg = "";
                // from and to bound Date inclusively as literals. Only rows with a positive
                // PressurePass are returned, ordered by Date.
                DataTable pressPassHis = DataBaseHelper.ExecuteDataTable($"select * from CIV_DMA_OPER_MONTHSTAT where AreaID='{EscapeSqlLiteral(dmaid)}' and Date>='{EscapeSqlLiteral(from)}' and Date<='{EscapeSqlLiteral(to)}' and PressurePass is not null and PressurePass>0 order by Date", out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                // xAxis reformats Date as yyyy-MM. DateTime.Parse throws if the column text is not
                // a date, which aborts the whole call.
                foreach(DataRow row in pressPassHis.Rows)
                {
                    result.Add(new CommonStaData
                    {
                        xAxis = DateTime.Parse(DBTool.ToString(row["Date"])).ToString("yyyy-MM"),
                        yAxis = DBTool.ToDouble(row["PressurePass"])
                    });
                }
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 各片区最近一个月漏损率统计
        /// </summary>
        /// <returns></returns>
        public List<DmaAnalyData> GetLastLeakageStatis()
        {
            List<DmaAnalyData> result = new List<DmaAnalyData>();
            try
            {
                string msg = "";
                //上月
                string month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                // The month is always last month relative to now, with no parameter. The join
                // keeps areas not flagged deleted that have a positive-supply balance row for that
                // month, ordered by area id.
                DataTable dma = DataBaseHelper.ExecuteDataTable("select a.*,b.供水总量,b.漏损总量 from CIV_DMA_AREA a,CIV_DMA_WATER_BALANCE b where a.id=b.areaid and a.是否删除<>1 and (b.是否删除=0 or b.是否删除 is null) and b.供水总量 is not null and b.供水总量>0 and b.年月='"+month+"' order by a.id", out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                // One entry per joined row, so an area with two balance rows for the month appears
                // twice. leakageRate is 漏损总量 / 供水总量 to four places.
                foreach (DataRow row in dma.Rows)
                {
                    double gs = DBTool.ToDouble(row["供水总量"]);
                    double lss = DBTool.ToDouble(row["漏损总量"]);
                    DmaAnalyData data = new DmaAnalyData
                    {
                        id = DBTool.ToString(row["ID"]),
                        areaName = DBTool.ToString(row["区域名称"]),
                        leakageRate = gs == 0 ? 0 : Math.Round(lss * 1.0 / gs, 4)
                    };
                    result.Add(data);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 指定时间供水情况汇总表接口-日报表
        /// </summary>
        /// <param name="level">用户层级（DMA-具体某一个DMA计量</param>
        /// <param name="queryDate">查询时间-日期</param>
        /// <param name="buildStatus">建设状态（完成、进行中）</param>
        /// <param name="filterOffice">查询指定营业所，非必填</param>
        /// <returns>区域供水情况统计列表</returns>
        public List<DailySupplyWaterStaData> QuerySummaryDailyReport(string level, string queryDate, string buildStatus, string filterOffice)
        {
            List<DailySupplyWaterStaData> result = new List<DailySupplyWaterStaData>();
            try
            {
                string sql = "", msg = "", filterWhere = "";
                // Both filters are appended as conditions on the cte alias, so the SQL from
                // FormatSqlByLevel must expose 完成状态 and 营业所 under that alias. Blank arguments add
                // no condition.
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    filterWhere += " and cte.完成状态='" + EscapeSqlLiteral(buildStatus) + "'";
                }
                //指定营业所
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    filterWhere += " and cte.营业所='" + EscapeSqlLiteral(filterOffice) + "'";
                }
                sql = FormatSqlByLevel(level, filterWhere);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    throw new Exception(msg);
                }
                // With no areas, an empty list returns before the per-area queries.
                if (dt.Rows.Count <= 0)
                {
                    return result;
                }
                //上月
                DateTime query = Convert.ToDateTime(queryDate);
                // The comparison period is the month before queryDate. BaseParam maps it to the
                // first and last day of that meter-reading cycle.
                string currentMonth = query.AddMonths(-1).ToString("yyyy-MM");
                //上个抄表期的开始日和截至日
                string lastCycleFirstDay = BaseParam.StartMonthSaleCycle(currentMonth);
                string lastCycleEndDay = BaseParam.EndMonthSaleCycle(currentMonth);
                // dayCount counts whole days from start to end, so the end day itself is excluded,
                // matching the half-open 日期 range of the night-flow average below. e.g. a cycle
                // ending 30 days after it starts with 供水总量 3000 gives lastAveSupply 3000 / 30 =
                // 100.
                int dayCount = (Convert.ToDateTime(lastCycleEndDay) - Convert.ToDateTime(lastCycleFirstDay)).Days;
                //数据封装
                foreach (DataRow row in dt.Rows)
                {
                    // A blank ParentName is reported as 无.
                    DailySupplyWaterStaData data = new DailySupplyWaterStaData
                    {
                        id = DBTool.ToString(row["ID"]),
                        areaName = DBTool.ToString(row["区域名称"]),
                        parentName = string.IsNullOrWhiteSpace(DBTool.ToString(row["ParentName"])) ? "无" : DBTool.ToString(row["ParentName"]),
                    };
                    //查询上个抄表期日均供水量
                    sql = string.Format("select top 1 * from CIV_DMA_WATER_BALANCE where AreaID={0} and 年月='{1}' and 供水总量 is not null and (是否删除<>1 or 是否删除 is null)", DBTool.ToString(row["ID"]), currentMonth);
                    // This balance lookup needs only a non-null 供水总量 and treats anything but
                    // 是否删除=1 as live, unlike the other balance queries, which also require supply
                    // above zero.
                    DataTable d = DataBaseHelper.ExecuteDataTable(sql, out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    if (d.Rows.Count > 0)
                    {
                        data.lastAveSupply = Math.Round(DBTool.ToDouble(d.Rows[0]["供水总量"]) / dayCount, 2);
                    }
                    //查询前一日和当日累计供水
                    sql = "select 累计供水量,最小夜间流量 from CIV_DMA_OPER_DAYSTAT where AreaID=" + DBTool.ToString(row["ID"]) + " and 日期='" + Convert.ToDateTime(queryDate).AddDays(-1).ToString("yyyy-MM-dd") + "';";
                    sql += "select 累计供水量 from CIV_DMA_OPER_DAYSTAT where AreaID=" + DBTool.ToString(row["ID"]) + " and 日期='" + EscapeSqlLiteral(queryDate) + "';";
                    sql += "select avg(最小夜间流量) 平均最小夜间流量 from CIV_DMA_OPER_DAYSTAT where AreaID=" + DBTool.ToString(row["ID"]) + " and 日期>='" + lastCycleFirstDay + "' and 日期<'" + lastCycleEndDay + "'";
                    DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    //前一日
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // The previous day also supplies eveMnf.
                        data.eveSupply = DBTool.ToDouble(ds.Tables[0].Rows[0]["累计供水量"]);
                        data.eveMnf = DBTool.ToDouble(ds.Tables[0].Rows[0]["最小夜间流量"]);
                    }
                    if(ds.Tables[1].Rows.Count > 0)
                    {
                        data.currentSupply = DBTool.ToDouble(ds.Tables[1].Rows[0]["累计供水量"]);
                    }
                    // zjl is the relative change in 累计供水量 from the previous day, e.g. 500 to 550
                    // gives (550 − 500) / 500 = 0.1. It is set only when the previous day's value
                    // is positive.
                    if (data.eveSupply > 0)
                    {
                        data.zjl = Math.Round((data.currentSupply - data.eveSupply) / data.eveSupply, 4);
                    }
                    if (ds.Tables[2].Rows.Count > 0)
                    {
                        data.lastAveMnf = Math.Round(DBTool.ToDouble(ds.Tables[2].Rows[0]["平均最小夜间流量"]),2);
                    }
                    //查询最新一次最小夜间流量
                    Dictionary<string, List<HistoryScadaItem>> diction = QueryDMAMNFCurve(DBTool.ToString(row["ID"]), queryDate, queryDate + " 23:59:59", "00:00", "23:59");
                    // The curve covers queryDate from midnight to 23:59:59. The first point of its
                    // 最小夜间流量 series gives currentMnf and appearTime.
                    if(diction.Count > 0 && diction["最小夜间流量"].Count > 0)
                    {
                        data.currentMnf = diction["最小夜间流量"].ElementAt(0).value;
                        data.appearTime = diction["最小夜间流量"].ElementAt(0).valueTime;
                    }
                    // Every area from the level query gets a row, with fields left at their
                    // defaults where a lookup found nothing.
                    result.Add(data);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// 指定月份供水情况统计接口-月报表
        /// </summary>
        /// <param name="level">用户层级（DMA-具体某一个DMA计量</param>
        /// <param name="queryMonth">查询月份</param>
        /// <param name="buildStatus">建设状态（完成、进行中）</param>
        /// <param name="filterOffice">查询指定营业所，非必填</param>
        /// <returns>区域供水情况统计列表</returns>
        public List<SupplyAnalysisStaData> QuerySummaryMonthReport(string level, string queryMonth, string buildStatus, string filterOffice)
        {
            List<SupplyAnalysisStaData> result = new List<SupplyAnalysisStaData>();
            try
            {
                // Same optional 完成状态 and 营业所 filters as the daily report, applied here through
                // QueryBaseDMAByLevel.
                string msg = "", filterWhere = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    filterWhere += " and cte.完成状态='" + EscapeSqlLiteral(buildStatus) + "'";
                }
                //指定营业所
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    filterWhere += " and cte.营业所='" + EscapeSqlLiteral(filterOffice) + "'";
                }
                //获取DMA区域基础数据
                List<DMABaseData> dmaAreas = QueryBaseDMAByLevel(level, filterWhere);
                if (dmaAreas.Count <= 0)
                {
                    return result;
                }
                // Areas without a positive-supply balance row for queryMonth are omitted.
                // queryMonth has no default in this method's own query.
                foreach (DMABaseData dma in dmaAreas)
                {
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dma.id + " and 年月='" + EscapeSqlLiteral(queryMonth) + "' and (是否删除=0 or 是否删除 is null);", out msg);
                    if (!string.IsNullOrEmpty(msg))
                    {
                        throw new Exception(msg);
                    }
                    if (dt.Rows.Count > 0)
                    {
                        //售水
                        double sellWater = DBTool.ToDouble(dt.Rows[0]["计费计量用水量"]) + DBTool.ToDouble(dt.Rows[0]["计费未计量用水量"]);
                        //免费水
                        double freeIn = DBTool.ToDouble(dt.Rows[0]["免费计量用水量"]) + DBTool.ToDouble(dt.Rows[0]["免费未计量用水量"]);
                        //用水总量
                        double useTotal = sellWater + freeIn;
                        // sellRatio and freeRatio are shares of useTotal, while nrwRate and
                        // leakageRate are shares of 供水总量. e.g. supply 1000, sold 750, free 50
                        // gives useTotal 800, sellRatio 0.9375, freeRatio 0.0625, nrw 250, nrwRate
                        // 0.25, leakageWater 200 and leakageRate 0.2.
                        SupplyAnalysisStaData data = new SupplyAnalysisStaData
                        {
                            id = dma.id,
                            parentName = dma.parentName == "" ? "无" : dma.parentName,
                            areaName = dma.areaName,
                            supply = DBTool.ToDouble(dt.Rows[0]["供水总量"]),
                            sellWater = sellWater,
                            sellRatio = useTotal == 0 ? 0 : Math.Round(sellWater * 1.0 / useTotal, 4),
                            freeWater = freeIn,
                            freeRatio = useTotal == 0 ? 0 : Math.Round(freeIn * 1.0 / useTotal, 4),
                            useTotal = useTotal,
                        };
                        //非收益水量
                        data.nrw = Math.Round(data.supply - data.sellWater, 2);
                        //非收益率
                        data.nrwRate = data.supply == 0 ? 0 : Math.Round(data.nrw * 1.0 / data.supply, 4);
                        //漏损水量
                        data.leakageWater = Math.Round(data.supply - data.sellWater - data.freeWater, 2);
                        //漏损率
                        data.leakageRate = data.supply == 0 ? 0 : Math.Round(data.leakageWater * 1.0 / data.supply, 4);
                        //漏损率同比及环比
                        TrendRateData rateData = QueryLeakTrendRateData(dma.id, queryMonth);
                        // The changes come from QueryLeakTrendRateData, which works from the
                        // stored 漏损总量 column rather than the leakageWater computed here, and costs
                        // one more batch per area.
                        data.leakageRateHb = rateData.hbRate;
                        data.leakageRateTb = rateData.tbRate;
                        // Only areas that had a balance row reach this point.
                        result.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }
    }
}
