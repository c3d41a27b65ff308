/*
 * Serves water-loss statistics for dashboard and analysis views by reading monthly water-balance
 * rows, DMA area rows and daily operation stats through DataBaseHelper, then turning them into DTO
 * lists. Most methods follow one path: pick a month or year window, build SQL that embeds quoted
 * month strings in an IN list, run it, turn a non-empty errmsg into an exception, and map each
 * row. Rates are a volume divided by supply, with a zero-supply guard and rounding to 4 decimals;
 * volumes are rounded to 2. Several methods pick the "current" month by comparing now with
 * BaseParam.EndMonthSupplyCycle, while others simply take the previous calendar month.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using CityServer.DMA.SupportClasses;
using System.Data;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityWorkFlow.Module;
using CityServer.LogManager;
using CityWorkFlow.Entity;

namespace CityServer.DMA
{
    public partial class REST : IREST
    {
        /// <summary>
        /// Doubles every single quote so the value can be placed inside a '...' SQL literal, so O'x
        /// becomes O''x. A null input is returned as null.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 首页大屏

        /// <summary>
        /// 近一年总体DMA漏损指标分析
        /// </summary>
        /// <returns></returns>
        public List<NrwStaData> GetOneYearTotalNrw()
        {
            List<NrwStaData> nrwStaDataList = new List<NrwStaData>();
            try
            {
                string errmsg = "";
                DateTime today = DateTime.Now;
                // A month counts as finished only once now is past the end of its supply cycle. If
                // the cycle for the current month ends on day 25, a call on day 28 uses the
                // current month and a call on day 20 uses the previous month.
                string endDate = BaseParam.EndMonthSupplyCycle(today.ToString("yyyy-MM"));
                string queryMonth = "";
                if (DateTime.Compare(today, Convert.ToDateTime(endDate)) > 0)
                {
                    queryMonth = today.ToString("yyyy-MM");
                }
                else
                {
                    queryMonth = today.AddMonths(-1).ToString("yyyy-MM");
                }
                // The window runs from 11 months before queryMonth through queryMonth inclusive,
                // so the loop below yields 12 entries.
                DateTime startDatetime = Convert.ToDateTime(queryMonth + "-01").AddMonths(-11);
                DateTime endDatetime = Convert.ToDateTime(queryMonth + "-01");

                List<string> monthList = new List<string>();
                while (startDatetime <= endDatetime)
                {
                    // Each month is wrapped in single quotes so that String.Join builds a valid IN
                    // list such as '...','...'.
                    monthList.Add("'" + startDatetime.ToString("yyyy-MM") + "'");
                    startDatetime = startDatetime.AddMonths(1);
                }
                // Only rows with positive supply, AreaID=-1 and no deletion flag are read. A month
                // with no such row produces no entry, so the result can hold fewer than 12 items.
                DataTable dt = DataBaseHelper.ExecuteDataTable("select 供水总量,计费计量用水量,计费未计量用水量,年月 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=-1 and 年月 in (" + String.Join(",", monthList) +
                    ") and (是否删除=0 or 是否删除 is null) order by 年月;", out errmsg);
                // DataBaseHelper reports failure through errmsg rather than by throwing, so the
                // message is turned into an exception here.
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    double supply = DBTool.ToDouble(dr["供水总量"]);
                    // Sold volume is the billed metered volume plus the billed unmetered volume.
                    double sale = DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                    // The non-revenue rate is (supply - sale) / supply. For example, supply 1000
                    // and sale 850 give 0.15.
                    double rate = supply == 0 ? 0 : Math.Round((supply - sale) / supply, 4);

                    NrwStaData data = new NrwStaData();
                    data.staTime = DBTool.ToString(dr["年月"]);
                    data.supply = Math.Round(supply, 2);
                    data.saleWater = Math.Round(sale, 2);
                    data.nrwRate = rate;
                    nrwStaDataList.Add(data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return nrwStaDataList;
        }

        /// <summary>
        /// 近一年售水
        /// </summary>
        /// <returns></returns>
        public List<NrwStaData> GetOneYearSellWater()
        {
            List<NrwStaData> NrwStaDataList = new List<NrwStaData>();

            // The data dictionary nodes 用户信息表 and 用水量历史表 supply the prefixes placed in front of
            // the user table and the yearly usage tables. If a node is absent, its prefix stays
            // empty.
            List<CityWorkFlow.Entity.DataDict> listWCIP = WorkFlowSupport.getDataDict("营收数据存储IP");
            string wuid = "";
            string wrhid = "";
            // When a node name occurs more than once, the last match wins.
            foreach (CityWorkFlow.Entity.DataDict d in listWCIP)
            {
                if (d.NODENAME == "用户信息表")
                {
                    wuid = d.NODEVALUE;
                }
                if (d.NODENAME == "用水量历史表")
                {
                    wrhid = d.NODEVALUE;
                }
            }
            try
            {
                string sql = "";
                string errmsg = "";
                DateTime queryDate = DateTime.Now;
                // Unlike GetOneYearTotalNrw, this ignores the supply cycle. The window is the 12
                // calendar months before the current month, ending on the last day of the previous
                // month.
                DateTime endMonthDatetime = Convert.ToDateTime(queryDate.ToString("yyyy-MM") + "-01");
                DateTime startDate = endMonthDatetime.AddMonths(-12);
                DateTime endDate = endMonthDatetime.AddDays(-1);
                List<string> monthList = new List<string>();
                while (startDate <= endDate)
                {
                    monthList.Add(startDate.ToString("yyyy-MM"));
                    startDate = startDate.AddMonths(1);
                }
                foreach (string queryMonth in monthList)
                {
                    // Usage is stored in one table per year (WaterUseInfo plus the year), so each
                    // month queries the table for its own year. A window that spans two years
                    // therefore reads two tables.
                    string staYear = Convert.ToDateTime(queryMonth).ToString("yyyy");
                    string sdate = queryMonth + "-01 00:00:00";
                    // The last day is the first of the next month minus one day, so February of a
                    // leap year ends on the 29th. The time 23:59:59 is appended so readings taken
                    // during that day are included.
                    string edate = Convert.ToDateTime(queryMonth + "-01").AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
                    // Users whose 性质 contains 监控总表 are excluded. Because this filter is in the
                    // WHERE clause, usage rows with no matching user have a NULL 性质, the LIKE test
                    // does not pass, and those rows are dropped too.
                    sql = "select sum(WaterVolume) from " + wrhid + ".WaterUseInfo" + staYear + @" t 
                                left join " + wuid + @".WaterUserInfo t1 on t.UserID = t1.用户编号 
                                    where t.ReadDate >= '" + sdate + "' and t.ReadDate <= '" + edate + "' and t1.性质 not like '%监控总表%'";

                    double sale = DBTool.ToDouble(DataBaseHelper.ExecuteScalar(sql, out errmsg));
                    if (!string.IsNullOrWhiteSpace(errmsg))
                    {
                        // One query runs per month, so a failure is logged with its SQL and then
                        // stops the remaining months.
                        Logger.Append(DateTime.Now, "GetOneYearSellWater", "DNA", 0,
                            "售水统计", "sql：" + sql + "；错误信息：" + errmsg, "");
                        throw new Exception(errmsg);
                    }

                    NrwStaData data = new NrwStaData();
                    data.staTime = queryMonth;
                    // Only the sold volume is filled; supply and nrwRate are always 0 in this
                    // result.
                    data.supply = 0;
                    data.saleWater = Math.Round(sale, 2);
                    data.nrwRate = 0;
                    NrwStaDataList.Add(data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return NrwStaDataList;
        }
        #endregion

        #region 首页大屏


        /// <summary>
        /// 分析统计-漏损统计-按年、月查询漏损统计
        /// </summary>
        /// <param name="span">统计方式（按月、按年）</param>
        /// <returns></returns>
        public List<LeakageStaData> GetLeakageStatisByType(string span)
        {
            List<LeakageStaData> leakDataList = new List<LeakageStaData>();
            try
            {
                string sql = "";
                string errmsg = "";

                List<string> monthYearList = new List<string>();

                // Only the exact value 按月 takes the monthly path. Any other value, including null,
                // takes the yearly path.
                if (span == "按月")
                {
                    DateTime today = DateTime.Now;
                    string endDate = BaseParam.EndMonthSupplyCycle(today.ToString("yyyy-MM"));
                    string queryMonth = "";
                    if (DateTime.Compare(today, Convert.ToDateTime(endDate)) > 0)
                    {
                        queryMonth = today.ToString("yyyy-MM");
                    }
                    else
                    {
                        queryMonth = today.AddMonths(-1).ToString("yyyy-MM");
                    }
                    // This uses the same supply-cycle rule as GetOneYearTotalNrw to choose the
                    // last month of the 12-month window.
                    DateTime dateTimeEndMonth = Convert.ToDateTime(queryMonth + "-01");
                    DateTime dateTimeBeginMonth = dateTimeEndMonth.AddMonths(-11);

                    while (dateTimeBeginMonth <= dateTimeEndMonth)
                    {
                        monthYearList.Add("'" + dateTimeBeginMonth.ToString("yyyy-MM") + "'");
                        dateTimeBeginMonth = dateTimeBeginMonth.AddMonths(1);
                    }
                    // The query selects all columns because the row loop reads 供水总量, 漏损总量,
                    // 居民抄表到户水量 and 年月.
                    sql = "select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID=-1 and 年月 in (" + String.Join(",", monthYearList) +
                        ") and (是否删除=0 or 是否删除 is null) order by 年月;";
                }
                else
                {
                    DateTime today = DateTime.Now;
                    DateTime endMonthDatetime = today.AddMonths(-1);
                    // The window covers the 12 years that end with the year of the previous month.
                    // firstDate starts 11 years back and the loop adds one quoted year per step.
                    DateTime firstDate = Convert.ToDateTime(endMonthDatetime.ToString("yyyy-MM") + "-01").AddYears(-11);
                    DateTime lastDate = Convert.ToDateTime(endMonthDatetime.ToString("yyyy-MM") + "-01");
                    while (firstDate <= lastDate)
                    {
                        monthYearList.Add("'" + firstDate.ToString("yyyy") + "'");
                        firstDate = firstDate.AddYears(1);
                    }
                    // Rows are summed per year, taken from the first four characters of 年月. The
                    // aliases keep the column names the row loop reads, so both branches share one
                    // mapping.
                    sql = @"SELECT LEFT(年月,4) 年月,sum(供水总量) 供水总量,sum(漏损总量) 漏损总量,sum(居民抄表到户水量) 居民抄表到户水量 from CIV_DMA_WATER_BALANCE 
                             where 供水总量 is not null and 供水总量>0 and (是否删除=0 or 是否删除 is null) and AreaID=-1 and LEFT(年月,4) in (" + String.Join(",", monthYearList) +
                        ") group by LEFT(年月,4) order by LEFT(年月,4)";
                }

                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                foreach (DataRow dr in dt.Rows)
                {
                    double supply = DBTool.ToDouble(dr["供水总量"]);
                    double leak = DBTool.ToDouble(dr["漏损总量"]);
                    // The leak rate is the leak volume divided by supply. For example, 200 out of
                    // 1000 gives 0.2.
                    double rate = supply == 0 ? 0 : Math.Round(leak * 1.0 / supply, 4);

                    // R1 comes from the household-metered volume and the supply; R2 to R4 are
                    // chosen per branch below.
                    double r1 = LeakCorrect.CalcR1(DBTool.ToDouble(dr["居民抄表到户水量"]), supply);
                    double r2 = 0;
                    double r3 = 0;
                    double r4 = 0;


                    // Yearly rows use the historical parameters for their own year. Monthly rows
                    // all use the current BaseParam values.
                    if (span != "按月")
                    {
                        // In the yearly branch 年月 is already four characters long, so Substring(0,
                        // 4) returns it unchanged.
                        string yearss = DBTool.ToString(dr["年月"]).Substring(0, 4);
                        r2 = LeakCorrect.CalcR2(BaseParam.HisDN75AboveLength(yearss), supply);
                        r3 = LeakCorrect.CalcR3(BaseParam.HisYearAvgFacPress(yearss));
                        r4 = LeakCorrect.CalcR4(BaseParam.HisMaxFrozenDepth(yearss));
                    }
                    else
                    {
                        r2 = LeakCorrect.CalcR2(BaseParam.DN75AboveLength, supply);
                        r3 = LeakCorrect.CalcR3(BaseParam.YearAvgFacPress);
                        r4 = LeakCorrect.CalcR4(BaseParam.MaxFrozenDepth);
                    }

                    // The base leakage rate is the leak rate minus the four corrections, with no
                    // lower bound. For example, 0.2 - 0.03 - 0.01 - 0 - 0.01 gives 0.15.
                    double baseRate = Math.Round(rate - r1 - r2 - r3 - r4, 4);

                    LeakageStaData data = new LeakageStaData();
                    // Dashes are removed, so a monthly yyyy-MM value becomes yyyyMM; yearly values
                    // stay as four digits.
                    data.staTime = DBTool.ToString(dr["年月"]).Replace("-", "");
                    data.supplyWater = supply;
                    data.leakageWater = leak;
                    data.leakageRate = rate;
                    data.baseLeakageRate = baseRate;
                    leakDataList.Add(data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return leakDataList;
        }

        /// <summary>
        /// 分析统计-漏损排名-按年查询区域的漏损情况
        /// </summary>
        /// <param name="queryMonth"></param>
        /// <returns></returns>
        public List<LeakageRateData> GetLeakageRateList(string queryMonth)
        {
            List<LeakageRateData> ltem = new List<LeakageRateData>();
            try
            {
                string errmsg = "";
                // The query joins areas to balance rows by ID and keeps only areas with 完成状态='完成'
                // and non-deleted rows for the given month. An area with two balance rows in that
                // month appears twice.
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_AREA a,dbo.CIV_DMA_WATER_BALANCE b where a.ID=b.AreaID and a.完成状态='完成' and b.供水总量 is not null and b.供水总量>0 and b.年月='" + SqlLiteral(queryMonth) +
                    @"' and a.是否删除=0 and (b.是否删除=0 or b.是否删除 is null)", out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                foreach (DataRow dr in dt1.Rows)
                {
                    double supply = DBTool.ToDouble(dr["供水总量"]);
                    double leak = DBTool.ToDouble(dr["漏损总量"]);
                    double rate = supply == 0 ? 0 : Math.Round(leak / supply, 4);
                    LeakageRateData data = new LeakageRateData();
                    // The id is taken from the balance side's AreaID column, which the join makes
                    // equal to the area ID.
                    data.id = DBTool.ToString(dr["AreaID"]);
                    data.areaName = DBTool.ToString(dr["区域名称"]);
                    data.rate = rate;
                    ltem.Add(data);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ltem;
        }

        /// <summary>
        /// 查询漏损排名（底层DMA漏损排名）
        /// </summary>
        /// <param name="queryMonth">漏损年月</param>
        /// <returns></returns>
        public List<DmaAnalyData> GetLeafDMALeakageStaList(string queryMonth)
        {
            List<DmaAnalyData> itemList = new List<DmaAnalyData>();
            try
            {
                string errmsg = "";
                // When the month is blank, this uses the previous calendar month with no
                // supply-cycle check.
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    queryMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                // The batch returns two tables. Table 0 holds the leaf areas: non-deleted areas
                // that no non-deleted area names as ParentID. Table 1 holds every balance row for
                // the month. The <> 1 test also excludes areas whose deletion flag is NULL.
                DataSet ds = DataBaseHelper.ExecuteDataSet(@"select x.* from CIV_DMA_AREA x where not exists (select * from CIV_DMA_AREA where x.ID = CIV_DMA_AREA.ParentID and CIV_DMA_AREA.是否删除 <> 1) and x.是否删除 <> 1 order by x.ID;" +
                    @"select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and 年月='" + SqlLiteral(queryMonth) + @"' and (是否删除=0 or 是否删除 is null);", out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                // If there are no leaf areas, an empty list is returned and table 1 is not read.
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        DmaAnalyData item = new DmaAnalyData();
                        item.id = DBTool.ToString(dr["ID"]);
                        item.areaName = DBTool.ToString(dr["区域名称"]);
                        item.geometry = DBTool.ToString(dr["Geometry"]);
                        itemList.Add(item);
                    }
                }
                else
                {
                    return itemList;
                }
                // Balance rows are matched to areas by comparing ID strings. Areas with no row
                // keep the default leakageRate, and rows for non-leaf areas match nothing. If
                // several rows match one area, the last one wins.
                if (ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        foreach (DmaAnalyData item in itemList)
                        {
                            if (item.id == DBTool.ToString(dr["AreaID"]))
                            {
                                double supply = DBTool.ToDouble(dr["供水总量"]);
                                double leak = DBTool.ToDouble(dr["漏损总量"]);
                                item.leakageRate = supply == 0 ? 0 : Math.Round(leak / supply, 4);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return itemList;
        }

        /// <summary>
        /// 查询DMA漏损列表
        /// </summary>
        /// <param name="queryMonth"></param>
        /// <param name="parentID"></param>
        /// <returns></returns>
        public List<DmaAnalyData> GetDMALeakageListByParentID(string queryMonth, string parentID)
        {
            List<DmaAnalyData> itemList = new List<DmaAnalyData>();
            try
            {
                string errmsg = "";
                // When the month is blank, this applies the same supply-cycle rule as
                // GetOneYearTotalNrw.
                if (string.IsNullOrWhiteSpace(queryMonth))
                {
                    DateTime today = DateTime.Now;
                    string endDate = BaseParam.EndMonthSupplyCycle(today.ToString("yyyy-MM"));
                    if (DateTime.Compare(today, Convert.ToDateTime(endDate)) > 0)
                    {
                        queryMonth = today.ToString("yyyy-MM");
                    }
                    else
                    {
                        queryMonth = today.AddMonths(-1).ToString("yyyy-MM");
                    }
                }

                // When parentID is blank, it defaults to -1, and the children of that ID are
                // listed.
                if (string.IsNullOrWhiteSpace(parentID))
                {
                    parentID = "-1";
                }

                // Table 0 holds the non-deleted direct children of parentID and table 1 holds
                // every balance row for the month. The two are matched by ID below, as in
                // GetLeafDMALeakageStaList.
                DataSet ds = DataBaseHelper.ExecuteDataSet("select x.* from CIV_DMA_AREA x where x.ParentID ='" + SqlLiteral(parentID) + "' and x.是否删除 <> 1 order by x.ID;" +
                    @"select * from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and 年月='" + SqlLiteral(queryMonth) + @"' and (是否删除=0 or 是否删除 is null);", out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        DmaAnalyData item = new DmaAnalyData();
                        item.id = DBTool.ToString(dr["ID"]);
                        item.areaName = DBTool.ToString(dr["区域名称"]);
                        item.geometry = DBTool.ToString(dr["Geometry"]);
                        itemList.Add(item);
                    }
                }
                else
                {
                    return itemList;
                }
                if (ds.Tables[1].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        foreach (DmaAnalyData item in itemList)
                        {
                            if (item.id == DBTool.ToString(dr["AreaID"]))
                            {
                                double supply = DBTool.ToDouble(dr["供水总量"]);
                                // Volumes are rounded to 2 decimals and the leak rate to 4. If
                                // several rows match one area, the last one wins.
                                double registerWater = DBTool.ToDouble(dr["注册总量"]);
                                double leak = DBTool.ToDouble(dr["漏损总量"]);
                                double sale = DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);

                                item.supply = Math.Round(supply, 2);
                                item.registerWater = Math.Round(registerWater, 2);
                                item.saleWater = Math.Round(sale, 2);
                                item.leakageRate = supply == 0 ? 0 : Math.Round(leak / supply, 4);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return itemList;
        }

        #endregion

        #region 全网统计
        /// <summary>
        /// 总体DMA 日最小利用量（cell元）
        /// </summary>
        /// <param name="level">等级：0、一级；1、二级；2、末梢</param>
        /// <param name="date">日期：yyyy-MM-dd</param>
        /// <returns></returns>
        public List<DMAMnfEvalData> QueryMnfAnalysisRanking(string level, string date)
        {
            List<DMAMnfEvalData> ltem = new List<DMAMnfEvalData>();
            try
            {
                // The empty second argument adds no extra filter to the level query.
                List<DMABaseData> baseDMAlist = QueryBaseDMAByLevel(level, "");
                foreach (DMABaseData info in baseDMAlist)
                {
                    // Passing the same date as start and end asks for that single day. The daily
                    // flow is queried once per DMA.
                    List<DailyFlowData> dayLine = QueryDMADailyFlow(info.id, date, date);
                    if (dayLine.Count > 0)
                    {
                        //取第一个（当天的流量）
                        DailyFlowData item = dayLine.ElementAt(0);
                        //日平均流量为0或管长为0，则不按标准算
                        if (item.avgFlow != 0 && info.pipeLength > 0)
                        {
                            DMAMnfEvalData data = new DMAMnfEvalData();
                            data.dmaId = info.id;
                            data.dmaName = info.areaName;
                            data.pipeLength = info.pipeLength;
                            // This is the ratio of minimum night flow to average flow. For
                            // example, mnfFlow 20 and avgFlow 80 give 0.25.
                            data.mnfDailyFlowRate = Math.Round(item.mnfFlow / item.avgFlow, 4);
                            // The expected night use (NightUseQuota × userNum) is subtracted from
                            // the minimum night flow, and the remainder is divided by pipe length.
                            // For example, (20 - 0.01 × 500) / 10 gives 1.5.
                            data.nFlowPerUnitPipe = Math.Round((item.mnfFlow - BaseParam.NightUseQuota * info.userNum) / info.pipeLength, 4);
                            ltem.Add(data);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ltem;
        }

        /// <summary>
        /// 获取DMA标准建设统计信息
        /// </summary>
        /// <returns></returns>
        public BuildStaData GetBuildStatistics()
        {
            BuildStaData staData = new BuildStaData();
            try
            {
                string errmsg = "";
                // This counts non-deleted areas per 完成状态. Statuses other than 完成, 规划 and 在建 are
                // not stored and are not added to the total.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select 完成状态,count(*) 个数 from CIV_DMA_AREA where 是否删除<>1 group by 完成状态"), out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        if (DBTool.ToString(dr["完成状态"]) == "完成")
                        {
                            staData.completeNum = DBTool.ToInt(dr["个数"]);
                        }
                        else if (DBTool.ToString(dr["完成状态"]) == "规划")
                        {
                            staData.planNum = DBTool.ToInt(dr["个数"]);
                        }
                        else if (DBTool.ToString(dr["完成状态"]) == "在建")
                        {
                            staData.buildingNum = DBTool.ToInt(dr["个数"]);
                        }
                    }
                    // The total is the sum of the three recognised statuses only.
                    staData.buildTotal = staData.completeNum + staData.planNum + staData.buildingNum;
                }
                else
                {
                    // With no areas, the counts stay at their defaults and the supply lookup is
                    // skipped.
                    return staData;
                }
                string queryMonth = "";
                {
                    // This uses the previous calendar month, without the supply-cycle rule.
                    queryMonth = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                DataTable dt1 = DataBaseHelper.ExecuteDataTable(@"select 供水总量 from CIV_DMA_WATER_BALANCE where AreaID=-1 and 年月='" + queryMonth + "' and (是否删除=0 or 是否删除 is null)", out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                if (dt1.Rows.Count > 0)
                {
                    // Only the first matching row is read. The daily supply is that month's supply
                    // divided by its number of days, so 310000 over 31 days gives 10000.
                    double supply = DBTool.ToDouble(dt1.Rows[0]["供水总量"]);

                    int year = DateTime.Now.AddMonths(-1).Year;
                    int days = DateTime.DaysInMonth(year, DateTime.Now.AddMonths(-1).Month);
                    staData.lastMonthDailySupply = Math.Round(supply / days, 2);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return staData;
        }

        /// <summary>
        /// 总体DMA评估结果分析,具体的处理细节如下：
        /// 查区域：查询所有当前已建成的单个DMA；
        /// 日最小夜间流量：每日最小夜间流量/平均流量，结果保留4位小数；
        /// </summary>
        /// <param name="arealevel">区域等级：0、一级；1、二级；2、末梢</param>
        /// <param name="evalDate">评估统计时间</param>
        /// <returns></returns>
        public List<DMAMnfEvalData> GetGeneralDMAEvalResult(string arealevel, string evalDate)
        {
            List<DMAMnfEvalData> data = new List<DMAMnfEvalData>();
            try
            {
                string errmsg = "";
                // The extra fragment limits the level query to areas with 完成状态='完成'. Without any
                // such area, an empty list is returned before the stats query runs.
                List<DMABaseData> baseDMAlist = QueryBaseDMAByLevel(arealevel, " and cte.完成状态='完成'");
                if (baseDMAlist.Count <= 0)
                {
                    return data;
                }
                List<string> dmaAreaId = new List<string>();
                foreach (DMABaseData info in baseDMAlist)
                {
                    dmaAreaId.Add(info.id);
                }
                //查询每个DMA当月的评估分析情况
                DataTable dt1 = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA_OPER_DAYSTAT where 日期='" + SqlLiteral(evalDate) + "' and AreaID in (" + string.Join(",", dmaAreaId) + ") order by 单位管长夜间净流量 desc", out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                if (dt1.Rows.Count <= 0)
                {
                    return data;
                }
                foreach (DataRow item in dt1.Rows)
                {
                    foreach (DMABaseData info in baseDMAlist)
                    {
                        if (DBTool.ToString(item["AreaID"]) == info.id)
                        {
                            double averageFlow = DBTool.ToDouble(item["平均流量"]);
                            double minFlow = DBTool.ToDouble(item["最小夜间流量"]);

                            DMAMnfEvalData itemData = new DMAMnfEvalData();
                            itemData.dmaId = info.id;
                            itemData.dmaName = info.areaName;
                            // A zero average flow gives a rate of 0 instead of dividing by zero.
                            itemData.mnfDailyFlowRate = averageFlow == 0 ? 0 : Math.Round(minFlow / averageFlow, 4);
                            // The stored net night flow per unit pipe is used as is, not
                            // recomputed from the flows.
                            itemData.nFlowPerUnitPipe = DBTool.ToDouble(item["单位管长夜间净流量"]);
                            data.Add(itemData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return data;
        }
        /// <summary>
        /// 漏损变化趋势、产销差率变化趋势 年数据
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public ChartTrendRateData QueryNrwChartTrendRateData(string dmaid, string month = "")
        {
            ChartTrendRateData data = new ChartTrendRateData();
            try
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    // When the month is blank, this uses the previous calendar month.
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                string sql = "";
                string errmsg = "";
                // The batch returns two tables. Table 0 holds the selected month's row and table 1
                // holds the 12 months ending at that month, built below.
                sql = "select 供水总量,计费计量用水量,计费未计量用水量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + SqlLiteral(dmaid) + "' and 年月='" + SqlLiteral(month) + "' and (是否删除=0 or 是否删除 is null);";
                DateTime dateTimeEndMonth = Convert.ToDateTime(month + "-01");
                DateTime dateTimeBeginMonth = dateTimeEndMonth.AddMonths(-11);

                List<string> monthList = new List<string>();
                while (dateTimeBeginMonth <= dateTimeEndMonth)
                {
                    monthList.Add("'" + dateTimeBeginMonth.ToString("yyyy-MM") + "'");
                    dateTimeBeginMonth = dateTimeBeginMonth.AddMonths(1);
                }
                sql += "select 供水总量,计费计量用水量,计费未计量用水量,年月 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + SqlLiteral(dmaid)
                    + "' and 年月 in (" + String.Join(",", monthList) + ") and (是否删除=0 or 是否删除 is null) order by 年月;";
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    double supply = DBTool.ToDouble(ds.Tables[0].Rows[0]["供水总量"]);
                    double sale = DBTool.ToDouble(ds.Tables[0].Rows[0]["计费计量用水量"]) + DBTool.ToDouble(ds.Tables[0].Rows[0]["计费未计量用水量"]);
                    // If the selected month has no row, rate keeps its default.
                    data.rate = supply == 0 ? 0 : Math.Round((supply - sale) * 1.0 / supply, 4);
                }
                if (ds.Tables[1].Rows.Count > 0)
                {
                    double sumRate = 0;
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        double supply = DBTool.ToDouble(dr["供水总量"]);
                        double sale = DBTool.ToDouble(dr["计费计量用水量"]) + DBTool.ToDouble(dr["计费未计量用水量"]);
                        double r = supply == 0 ? 0 : Math.Round((supply - sale) * 1.0 / supply, 4);
                        sumRate += r;
                        CommonStaData item = new CommonStaData();
                        item.xAxis = DBTool.ToString(dr["年月"]);
                        item.yAxis = r;
                        data.rateList.Add(item);
                    }
                    // avgRate is the plain mean of the rounded monthly rates over the months
                    // present, not weighted by supply. For example, 0.1 and 0.2 give 0.15. The
                    // row-count check above keeps the divisor non-zero.
                    data.avgRate = Math.Round(sumRate / ds.Tables[1].Rows.Count, 4);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return data;
        }

        /// <summary>
        /// 漏损变化趋势、产销差率变化趋势 年数据
        /// </summary>
        /// <param name="dmaid"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        public ChartTrendRateData QueryLeakChartTrendRateData(string dmaid, string month = "")
        {
            ChartTrendRateData data = new ChartTrendRateData();
            try
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    month = DateTime.Now.AddMonths(-1).ToString("yyyy-MM");
                }
                string sql = "";
                string errmsg = "";
                // This has the same two-table structure as QueryNrwChartTrendRateData, but each
                // rate is the leak volume divided by supply.
                sql = "select 供水总量,漏损总量 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + SqlLiteral(dmaid) + "' and 年月='" + SqlLiteral(month) + "' and (是否删除=0 or 是否删除 is null);";
                DateTime dateTimeEndMonth = Convert.ToDateTime(month + "-01");
                DateTime dateTimeBeginMonth = dateTimeEndMonth.AddMonths(-11);

                List<string> monthList = new List<string>();
                while (dateTimeBeginMonth <= dateTimeEndMonth)
                {
                    monthList.Add("'" + dateTimeBeginMonth.ToString("yyyy-MM") + "'");
                    dateTimeBeginMonth = dateTimeBeginMonth.AddMonths(1);
                }
                sql += "select 供水总量,漏损总量,年月 from CIV_DMA_WATER_BALANCE where 供水总量 is not null and 供水总量>0 and AreaID='" + SqlLiteral(dmaid)
                    + "' and 年月 in (" + String.Join(",", monthList) + ") and (是否删除=0 or 是否删除 is null) order by 年月;";
                DataSet ds = DataBaseHelper.ExecuteDataSet(sql, out errmsg);
                if (!string.IsNullOrEmpty(errmsg))
                {
                    throw new Exception(errmsg);
                }
                if (ds.Tables[0].Rows.Count > 0)
                {
                    double supply = DBTool.ToDouble(ds.Tables[0].Rows[0]["供水总量"]);
                    double leak = DBTool.ToDouble(ds.Tables[0].Rows[0]["漏损总量"]);
                    // For example, a leak of 150 out of a supply of 1000 gives 0.15. If the month
                    // has no row, rate keeps its default.
                    data.rate = supply == 0 ? 0 : Math.Round(leak * 1.0 / supply, 4);
                }
                if (ds.Tables[1].Rows.Count > 0)
                {
                    double sumRate = 0;
                    foreach (DataRow dr in ds.Tables[1].Rows)
                    {
                        double supply = DBTool.ToDouble(dr["供水总量"]);
                        double leak = DBTool.ToDouble(dr["漏损总量"]);
                        double r = supply == 0 ? 0 : Math.Round(leak * 1.0 / supply, 4);
                        sumRate += r;
                        CommonStaData item = new CommonStaData();
                        item.xAxis = DBTool.ToString(dr["年月"]);
                        item.yAxis = r;
                        data.rateList.Add(item);
                    }
                    // As in the non-revenue trend, this is the unweighted mean of the rounded
                    // monthly leak rates over the months present.
                    data.avgRate = Math.Round(sumRate / ds.Tables[1].Rows.Count, 4);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return data;
        }
        #endregion
    }
}
