/*
 * Computes leakage-rate statistics for metered areas from the monthly rows of
 * CIV_DMA2_AREA_WATER_BALANCE, read through DataBaseHelper on the DMA connection. Each method
 * derives a raw rate as unaccounted water over supply, then subtracts four LeakCorrect terms. The
 * terms come from resident metered volume, pipe length and supply, the yearly average factory
 * pressure, and the yearly maximum frozen depth; the last two are looked up for the year that the
 * data belongs to. QueryLeakTrendRateData works on one area and compares it with last year, last
 * month and last year's average. The two summary methods take their area list from
 * QueryBaseDMAByLevel and build one result per area that has data.
 */
using CityServer.DMA.SupportClasses;
using CityServer.Lawer;
using DMA2.SupportClasses;
using DMA2.SupportClasses.Biz;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;

namespace CityServer.DMA2.DAL
{
    public partial class DMAQuery
    {
        #region 连接字段信息
        /// <summary>
        /// Static connection strings looked up by key once, when the class is first used; every
        /// query in this file runs against DMA.
        /// </summary>
        public static string DMA = ConnectionStringManager.GetConnString("dma");
        public static string SCADA = ConnectionStringManager.GetConnString("scada");
        public static string usercharge = ConnectionStringManager.GetConnString("usercharge");
        #endregion
        /// <summary>
        /// 查询泄漏明报表统计结果（漏失率、同比、环比、上年平均漏失率）
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="dn75"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public TrendRateData QueryLeakTrendRateData(string dmaid, double dn75, string month = "")
        {
            TrendRateData data = new TrendRateData();
            try
            {
                // dmaid is parsed only as a check; a value that is not a whole number is rejected
                // before it is concatenated into the SQL, while the original string is what gets
                // concatenated.
                long areaId;
                if (!long.TryParse(dmaid, out areaId))
                {
                    throw new ArgumentException("dmaid");
                }
                // A blank month defaults to the previous calendar month, e.g. a call in 2024-04
                // uses "2024-03".
                if (string.IsNullOrWhiteSpace(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                // Both comparison months are first-of-month strings derived from month, e.g.
                // "2024-03" gives "2024-03-01" here and "2024-02-01" below, and "2024-01" rolls
                // back to "2023-12-01". A month string that Convert.ToDateTime cannot parse throws
                // here.
                string lm_lastY = Convert.ToDateTime(month + "-01").AddYears(-1).ToString("yyyy-MM") + "-01";
                string lm_lastM = Convert.ToDateTime(month + "-01").AddMonths(-1).ToString("yyyy-MM") + "-01";
                string sql = "";
                string errMsg = "";
                // Four statements are batched into one round trip, and ds.Tables[0..3] come back
                // in this order: current month, same month last year, previous month, and last
                // year's months. Rows with null or non-positive supply are filtered out in SQL.
                sql = "select 供水总量,注册总量,居民抄表到户水量 from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dmaid + " and 年月='" + month + "-01';";
                sql += "select 供水总量,注册总量,居民抄表到户水量 from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dmaid + " and 年月='" + lm_lastY + "';";
                sql += "select 供水总量,注册总量,居民抄表到户水量 from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dmaid + " and 年月='" + lm_lastM + "';";
                // The average-year range is the calendar year before the current date, not the
                // year before month, so a query for an older month still averages the most recent
                // full year.
                DateTime yearStartTime = Convert.ToDateTime(DateTime.Now.AddYears(-1).ToString("yyyy") + "-01-01");
                DateTime yearEndTime = Convert.ToDateTime(DateTime.Now.AddYears(-1).ToString("yyyy") + "-12-01");
                List<string> lastYearMonths = new List<string>();
                // Builds twelve quoted first-of-month literals, '2023-01-01' through '2023-12-01',
                // for the IN list.
                for (; yearStartTime <= yearEndTime; yearStartTime = yearStartTime.AddMonths(1))
                {
                    lastYearMonths.Add("'" + yearStartTime.ToString("yyyy-MM") + "-01'");
                }
                sql += "select 供水总量,注册总量,居民抄表到户水量 from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + dmaid + " and 年月 in (" + string.Join(",", lastYearMonths) + ");";
                // DataBaseHelper reports failure through errMsg rather than by throwing, so a
                // non-empty message is turned into an exception here.
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, DMA, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // Only the first row is read; with no matching row the rate is not assigned here.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Worked case: supply 1000 and registered 850 give waterLoss 150 and a raw
                    // rate of 0.15, from which r1 to r4 are subtracted and the result rounded to 4
                    // decimals.
                    double sumValue = DBTool.ToDouble(ds.Tables[0].Rows[0]["供水总量"]);//供水总量
                    double waterLoss = sumValue - DBTool.ToDouble(ds.Tables[0].Rows[0]["注册总量"]);//供水总量-注册总量
                    double r1Value = LeakCorrect.CalcR1(DBTool.ToDouble(ds.Tables[0].Rows[0]["居民抄表到户水量"]), sumValue);//按照居民用水人口修正
                    double r2Value = LeakCorrect.CalcR2(dn75, sumValue);//按照管网长度和供水量修正
                    // r3 and r4 use the year of the queried month, so each period is corrected
                    // with its own year's pressure and frost depth.
                    double r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(DateTime.Parse(month + "-01").Year.ToString()));//按照年平均出厂压力修正
                    double r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(DateTime.Parse(month + "-01").Year.ToString()));//按照年最大冻土深度修正
                    //漏失率=(修正前的漏失率*供水量-r1*供水量-r2*供水量-r4*供水量-r3*供水量)/供水量
                    data.rate = sumValue == 0 ? 0 : Math.Round((waterLoss * 1.00 / sumValue) - r1Value - r2Value - r3 - r4, 4);

                }
                // The year-on-year change uses the same formula on the same month a year earlier,
                // with that year's r3 and r4.
                if (ds.Tables[1].Rows.Count > 0)//同比
                {
                    double sumValue = DBTool.ToDouble(ds.Tables[1].Rows[0]["供水总量"]);//供水总量
                    double waterLoss = sumValue - DBTool.ToDouble(ds.Tables[1].Rows[0]["注册总量"]);//供水总量-注册总量
                    double r1Value = LeakCorrect.CalcR1(DBTool.ToDouble(ds.Tables[1].Rows[0]["居民抄表到户水量"]), sumValue);//按照居民用水人口修正
                    double r2Value = LeakCorrect.CalcR2(dn75, sumValue);//按照管网长度和供水量修正
                    double r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(DateTime.Parse(lm_lastY).Year.ToString()));//按照年平均出厂压力修正
                    double r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(DateTime.Parse(lm_lastY).Year.ToString()));//按照年最大冻土深度修正
                    double lastTbRate = sumValue == 0 ? 0 : Math.Round((waterLoss * 1.00 / sumValue) - r1Value - r2Value - r3 - r4, 4);
                    // The ratio is only computed when both rates are positive, which avoids
                    // division by zero and sign flips; e.g. 0.12 against 0.10 gives
                    // (0.12-0.10)/0.10 = 0.2.
                    if (data.rate > 0 && lastTbRate > 0)
                    {
                        data.tbRate = Math.Round((data.rate - lastTbRate) / lastTbRate, 4);
                    }
                }
                // The month-on-month change repeats the same steps for the previous month; for
                // January, r3 and r4 come from the previous year.
                if (ds.Tables[2].Rows.Count > 0)//环比
                {
                    double sumValue = DBTool.ToDouble(ds.Tables[2].Rows[0]["供水总量"]);//供水总量
                    double waterLoss = sumValue - DBTool.ToDouble(ds.Tables[2].Rows[0]["注册总量"]);//供水总量-注册总量
                    double r1Value = LeakCorrect.CalcR1(DBTool.ToDouble(ds.Tables[2].Rows[0]["居民抄表到户水量"]), sumValue);//按照居民用水人口修正
                    double r2Value = LeakCorrect.CalcR2(dn75, sumValue);//按照管网长度和供水量修正
                    double r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(DateTime.Parse(lm_lastM).Year.ToString()));//按照年平均出厂压力修正
                    double r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(DateTime.Parse(lm_lastM).Year.ToString()));//按照年最大冻土深度修正
                    double lastTbRate = sumValue == 0 ? 0 : Math.Round((waterLoss * 1.00 / sumValue) - r1Value - r2Value - r3 - r4, 4);
                    if (data.rate > 0 && lastTbRate > 0)
                    {
                        data.hbRate = Math.Round((data.rate - lastTbRate) / lastTbRate, 4);
                    }
                }
                // Last year's average is the mean of the monthly corrected rates, not a rate
                // computed from summed volumes.
                if (ds.Tables[3].Rows.Count > 0)//上年平均
                {
                    double allRate = 0;
                    foreach (DataRow row in ds.Tables[3].Rows)
                    {
                        double sumValue = DBTool.ToDouble(row["供水总量"]);//供水总量
                        double waterLoss = sumValue - DBTool.ToDouble(row["注册总量"]);//供水总量-注册总量
                        double r1Value = LeakCorrect.CalcR1(DBTool.ToDouble(row["居民抄表到户水量"]), sumValue);//按照居民用水人口修正
                        double r2Value = LeakCorrect.CalcR2(dn75, sumValue);//按照管网长度和供水量修正
                        // r3 and r4 are the same for every row because the year is fixed, but they
                        // are looked up again on each pass.
                        double r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(DateTime.Now.AddYears(-1).Year.ToString()));//按照年平均出厂压力修正
                        double r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(DateTime.Now.AddYears(-1).Year.ToString()));//按照年最大冻土深度修正
                        allRate += sumValue == 0 ? 0 : Math.Round((waterLoss * 1.00 / sumValue) - r1Value - r2Value - r3 - r4, 4);
                    }
                    // Divides by the number of rows returned, so months missing or with
                    // non-positive supply are excluded; e.g. 10 qualifying months with rates
                    // summing to 1.2 give 0.12.
                    data.lastYearAvgRate = Math.Round(allRate / ds.Tables[3].Rows.Count, 4);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return data;
        }
        /// <summary>
        /// 供水分析统计报表数据查询
        /// </summary>
        /// <param name="level">片区层级</param>
        /// <param name="fromMonth">统计开始年月</param>
        /// <param name="toMonth">统计结束年月</param>
        /// <param name="buildStatus">建立状态</param>
        /// <param name="filterOffice">营业所过滤</param>
        /// <returns></returns>
        public List<SupplyAnalysisStaData> QuerySummaryMultiMonthReport(string level, string fromMonth, string toMonth, string buildStatus, string filterOffice)
        {
            List<SupplyAnalysisStaData> results = new List<SupplyAnalysisStaData>();
            try
            {
                string errMsg = "";

                // Optional filters are appended as SQL text for QueryBaseDMAByLevel and refer to
                // its cte alias. Single quotes are doubled so the value stays inside the string
                // literal.
                string appendSql = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    appendSql += " and cte.AreaState='" + buildStatus.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    appendSql += " and cte.BusinessOffice='" + filterOffice.Replace("'", "''") + "'";
                }
                List<DMABaseData> dmas = QueryBaseDMAByLevel(level, appendSql);
                // No matching areas returns an empty list without querying the balance table.
                if (dmas.Count <= 0) return results;
                // Both ends default to the previous month, so with no arguments the range covers
                // that single month.
                if (string.IsNullOrWhiteSpace(fromMonth))
                {
                    fromMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                if (string.IsNullOrWhiteSpace(toMonth))
                {
                    toMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                foreach (DMABaseData m in dmas)//遍历计量区
                {

                    // Sums every month from fromMonth to toMonth inclusive; ISNULL counts missing
                    // values as 0. An ungrouped SUM yields one row, which is NULL when the area
                    // has no rows in range, and the outer filter drops it, so dt has one row
                    // exactly when data exists. Zero-supply months are not excluded here.
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select * from (select sum(ISNULL(供水总量,0)) 供水总量,sum(ISNULL(计费计量用水量,0)) 计费计量用水量,sum(ISNULL(计费未计量用水量,0)) 计费未计量用水量,sum(ISNULL(免费计量用水量,0)) 免费计量用水量,sum(ISNULL(免费未计量用水量,0)) 免费未计量用水量 ,sum(ISNULL(居民抄表到户水量,0)) 居民抄表到户水量  from CIV_DMA2_AREA_WATER_BALANCE where AreaID=" + m.id + " and 年月>='" + fromMonth.Replace("'", "''") + "-01' and 年月<='" + toMonth.Replace("'", "''") + "-01') x where x.供水总量 is not null;", DMA, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }
                    // Areas with no data in the range are left out of the results.
                    if (dt.Rows.Count > 0)
                    {
                        // Worked case: billed 800 and free 50 give total 850, a sellRatio of
                        // 800/850 = 0.9412 and a freeRatio of 0.0588.
                        double xy = DBTool.ToDouble(dt.Rows[0]["计费计量用水量"]) + DBTool.ToDouble(dt.Rows[0]["计费未计量用水量"]);//计费用水量=计费计量用水量+计费未计量用水量
                        double mf = DBTool.ToDouble(dt.Rows[0]["免费计量用水量"]) + DBTool.ToDouble(dt.Rows[0]["免费未计量用水量"]);//免费用水量=免费计量用水量+免费未计量用水量
                        double total = xy + mf;
                        SupplyAnalysisStaData dd = new SupplyAnalysisStaData
                        {
                            id = m.id,
                            parentName = (m.parentName == "" ? "无" : m.parentName),
                            areaName = m.areaName,
                            supply = DBTool.ToDouble(dt.Rows[0]["供水总量"]),//供水总量
                            sellWater = xy,
                            sellRatio = total == 0 ? 0 : Math.Round(xy * 1.00 / total, 4),
                            freeWater = mf,
                            freeRatio = total == 0 ? 0 : Math.Round(mf * 1.00 / total, 4),
                            useTotal = total
                        };
                        #region r1-r4修正值 
                        //按照居民用水人口修正
                        double r1Value = LeakCorrect.CalcR1(DBTool.ToDouble(dt.Rows[0]["居民抄表到户水量"]), dd.supply);
                        //按照管网长度和供水量修正
                        double r2Value = LeakCorrect.CalcR2(m.mainPipeLength, dd.supply);
                        // Both the pressure and frost corrections use fromMonth's year even when
                        // the range crosses into another year.
                        double r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(DateTime.Parse(fromMonth).Year.ToString()));//按照年平均出厂压力修正
                        double r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(DateTime.Parse(fromMonth).Year.ToString()));//按照年最大冻土深度修正
                        //计算无收益水量和无收益水率
                        dd.nrw = Math.Round(dd.supply - dd.sellWater, 2);
                        // Non-revenue water counts everything not billed; e.g. supply 1000 and
                        // billed 800 give nrw 200 and nrwRate 0.2.
                        dd.nrwRate = dd.supply == 0 ? 0 : Math.Round(dd.nrw * 1.00 / dd.supply, 4);
                        //计算漏失水量和漏失率=供水量-计费计量用水量-计费未计量用水量-免费计量用水量 - 免费未计量用水量
                        dd.leakageWater = Math.Round(dd.supply - dd.sellWater - dd.freeWater, 2);
                        //漏失率=(漏失率-r1-r2-r3-r4)
                        dd.leakageRate = dd.supply == 0 ? 0 : Math.Round(dd.leakageWater * 1.00 / dd.supply - r1Value - r2Value - r3 - r4, 4);
                        #endregion
                        // Leakage additionally removes free use, so 1000 - 800 - 50 = 150 gives a
                        // raw rate of 0.15 before the corrections.
                        results.Add(dd);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return results;
        }

        /// <summary>
        /// 供水分析统计报表数据查询-按年查询
        /// </summary>
        /// <param name="level">片区层级</param>
        /// <param name="queryYear">统计年份</param>
        /// <param name="buildStatus">建立状态</param>
        /// <param name="filterOffice">营业所过滤</param>
        /// <returns></returns>
        public List<SupplyAnalysisStaData> QuerySummaryYearReport(string level, string queryYear, string buildStatus, string filterOffice)
        {
            List<SupplyAnalysisStaData> results = new List<SupplyAnalysisStaData>();
            try
            {
                string sql = "";
                string errMsg = "";

                // Same filter construction as the multi-month report, with quotes doubled before
                // concatenation.
                string appendSql = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    appendSql += " and cte.AreaState='" + buildStatus.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    appendSql += " and cte.BusinessOffice='" + filterOffice.Replace("'", "''") + "'";
                }
                List<DMABaseData> dmas = QueryBaseDMAByLevel(level, appendSql);
                if (dmas.Count <= 0) return results;
                // Each area gets its own two-statement batch, so the number of database round
                // trips grows with the area count.
                foreach (DMABaseData m in dmas)//遍历计量区
                {
                    // queryYear must parse as a year; e.g. "2023" gives 2023-01-01 through
                    // 2023-12-01, and other text throws here.
                    DateTime yearStartTime = Convert.ToDateTime(queryYear + "-01-01");//统计年开始
                    DateTime yearEndTime = Convert.ToDateTime(queryYear + "-12-01");//统计年结束
                    List<string> months = new List<string>();
                    for (; yearStartTime <= yearEndTime; yearStartTime = yearStartTime.AddMonths(1))
                    {
                        months.Add("'" + yearStartTime.ToString("yyyy-MM") + "-01'");
                    }
                    // Table 0 holds the queried year's monthly rows, and only those with positive
                    // supply.
                    sql = "select * from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + m.id + " and 年月 in (" + string.Join(",", months) + ");";

                    // Table 1 holds the same twelve months one year earlier, for the year-on-year
                    // change; the loop variables and list are reset and reused.
                    yearStartTime = Convert.ToDateTime(queryYear + "-01-01").AddYears(-1);//统计年开始
                    yearEndTime = Convert.ToDateTime(queryYear + "-12-01").AddYears(-1);//统计年结束
                    months.Clear();
                    for (; yearStartTime <= yearEndTime; yearStartTime = yearStartTime.AddMonths(1))
                    {
                        months.Add("'" + yearStartTime.ToString("yyyy-MM") + "-01'");
                    }
                    sql += "select * from CIV_DMA2_AREA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=" + m.id + " and 年月 in (" + string.Join(",", months) + ");";

                    // Errors come back through errMsg and are rethrown as exceptions.
                    DataSet ds = DataBaseHelper.ExecuteDataSet(sql, DMA, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        throw new Exception(errMsg);
                    }
                    #region 当年数据

                    // An area with no positive-supply month in the queried year is skipped, even
                    // if last year has data.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        double sumValue = 0.0;//供水量
                        double xyValue = 0.0;//计费用水量
                        double mfValue = 0.0;//免费用水量
                        double totalValue = 0.0;//总用水量
                        double residentValue = 0.0;//居民抄表到户水量
                        // Volumes are summed across the year's months first, so the yearly rate is
                        // volume-weighted rather than an average of monthly rates.
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {
                            sumValue += DBTool.ToDouble(row["供水总量"]);//供水总量
                            xyValue += DBTool.ToDouble(row["计费计量用水量"]) + DBTool.ToDouble(row["计费未计量用水量"]);//计费用水量=计费计量用水量+计费未计量用水量
                            mfValue += DBTool.ToDouble(row["免费计量用水量"]) + DBTool.ToDouble(row["免费未计量用水量"]);//免费用水量=免费计量用水量+免费未计量用水量
                            residentValue += DBTool.ToDouble(row["居民抄表到户水量"]);
                        }
                        totalValue = xyValue + mfValue;
                        SupplyAnalysisStaData dd = new SupplyAnalysisStaData
                        {
                            id = m.id,
                            parentName = (m.parentName == "" ? "无" : m.parentName),
                            areaName = m.areaName,
                            supply = Math.Round(sumValue, 2),//供水总量
                            sellWater = Math.Round(xyValue, 2),//计费用水量=计费计量用水量+计费未计量用水量
                            sellRatio = totalValue == 0 ? 0 : Math.Round(xyValue * 1.00 / totalValue, 4),
                            freeWater = Math.Round(mfValue, 2),//免费用水量=免费计量用水量+免费未计量用水量
                            freeRatio = totalValue == 0 ? 0 : Math.Round(mfValue * 1.00 / totalValue, 4),
                            useTotal = Math.Round(totalValue, 2)
                        };
                        //按照居民用水人口修正
                        double r1Value = LeakCorrect.CalcR1(residentValue, dd.supply);
                        //按照管网长度和供水量修正
                        double r2Value = LeakCorrect.CalcR2(m.mainPipeLength, dd.supply);
                        //按照年平均出厂压力修正
                        double r3 = LeakCorrect.CalcR3(BaseParam.YearAvgFacPress);
                        //按照年最大冻土深度修正
                        double r4 = LeakCorrect.CalcR4(BaseParam.MaxFrozenDepth);
                        // When a year is given, the pressure and frost corrections for that year
                        // replace the current-parameter defaults set just above.
                        if (!string.IsNullOrWhiteSpace(queryYear))//历史数据需取历史年的年平均出水压力和最大冻土深度
                        {
                            r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(queryYear));
                            r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(queryYear));
                        }

                        //计算无收益水量和无收益水率
                        dd.nrw = Math.Round(dd.supply - dd.sellWater, 2);
                        dd.nrwRate = dd.supply == 0 ? 0 : Math.Round(dd.nrw * 1.00 / dd.supply, 4);
                        //计算漏失水量和漏失率=供水量-计费计量用水量-计费未计量用水量-免费计量用水量 - 免费未计量用水量
                        dd.leakageWater = Math.Round(dd.supply - dd.sellWater - dd.freeWater, 2);
                        //漏失率=(漏失率-r1-r2-r3-r4)
                        dd.leakageRate = dd.supply == 0 ? 0 : Math.Round((dd.leakageWater * 1.00 / dd.supply) - r1Value - r2Value - r3 - r4, 4);
                        #region 计算漏失率的同比
                        // Accumulators are reset for the previous year. Billed and free use are
                        // summed together into totalValue because only their total is needed.
                        sumValue = 0.0;//供水量
                        totalValue = 0.0;//总用水量
                        residentValue = 0.0;//居民抄表到户水量
                        // The previous year is the parsed queryYear minus one and selects last
                        // year's pressure and frost parameters.
                        int lastYear = DBTool.ToInt(queryYear) - 1;
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow row in ds.Tables[1].Rows)
                            {
                                sumValue += DBTool.ToDouble(row["供水总量"]);//供水总量
                                // Uses the same four usage columns as the current year, so supply
                                // minus totalValue matches leakageWater above.
                                totalValue += DBTool.ToDouble(row["计费计量用水量"]) + DBTool.ToDouble(row["计费未计量用水量"]) + DBTool.ToDouble(row["免费计量用水量"]) + DBTool.ToDouble(row["免费未计量用水量"]);//总用水量=计费用水量+免费用水量
                                residentValue += DBTool.ToDouble(row["居民抄表到户水量"]);
                            }
                            //按照居民用水人口修正
                            r1Value = LeakCorrect.CalcR1(residentValue, sumValue);
                            //按照管网长度和供水量修正
                            r2Value = LeakCorrect.CalcR2(m.mainPipeLength, sumValue);
                            //按照年平均出厂压力修正
                            r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(lastYear.ToString()));
                            //按照年最大冻土深度修正
                            r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(lastYear.ToString()));
                            // Computed without rounding, unlike the current rate it is compared
                            // with.
                            double lastLeakageRate = sumValue == 0 ? 0 : ((sumValue - totalValue) * 1.00 / sumValue) - r1Value - r2Value - r3 - r4;
                            // The change is only set when last year's rate is positive; e.g. 0.18
                            // now against 0.15 gives (0.18-0.15)/0.15 = 0.2.
                            if (lastLeakageRate > 0)
                            {
                                dd.leakageRateTb = Math.Round((dd.leakageRate - lastLeakageRate) / lastLeakageRate, 4);
                            }
                        }
                        #endregion
                        // The area is added whether or not last year's data was found;
                        // leakageRateTb is simply not assigned in that case.
                        results.Add(dd);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return results;
        }
    }
}
