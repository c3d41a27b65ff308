/*
 * Builds the water-flow and construction reports for districts by composing SQL over area, sensor
 * and history tables and shaping the rows into dictionaries or report items. GetWaterFlows reports
 * an area and its direct children at hourly, daily or monthly resolution. QueryConstructReport
 * adds optional filters to one area query. GetAreaWaterAnalysisForms splits an area's
 * cumulative-flow sensors into 入口 and 出口 lists and passes them to a day, month or year builder.
 * The day builder turns hourly meter readings into 24 interval rows and then appends min, max,
 * average and total rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.Lawer;
using System.Data;
using CityServer.DMA2.DAL;
using CityServer.DMA2.Model;
using CityServer.DMA2.Handler;
using CityServer.DMA2.SupportClasses;

namespace CityServer.DMA2.DAL
{
    public partial class DMAQuery
    {
        /// <summary>
        /// Lists the only comparison operators that QueryConstructReport will paste directly into
        /// its SQL text, because an operator cannot be passed as a quoted value.
        /// </summary>
        private static readonly string[] SqlCompareOperators = { "=", "<>", "!=", ">", "<", ">=", "<=" };

        /// <summary>
        /// Returns true only for a non-null string that matches a listed operator after trimming.
        /// For example " &gt;= " passes, but the caller still appends its own untrimmed string.
        /// </summary>
        private static bool IsSqlCompareOperator(string value)
        {
            return value != null && Array.IndexOf(SqlCompareOperators, value.Trim()) > -1;
        }

        /// <summary>
        /// Keys the result by AreaName, so two areas with the same name overwrite each other. An
        /// index other than "0", "1" or "2" returns an empty dictionary.
        /// </summary>
        public Dictionary<string, Dictionary<string, double>> GetWaterFlows(string areaID, string dayFrom, string dayTo, string index)
        {
            Dictionary<string, Dictionary<string, double>> result = new Dictionary<string, Dictionary<string, double>>();
            try
            {
                // Selects the requested area and its direct children, ordered by AreaLevel. Unlike
                // QueryConstructReport, this query also keeps rows whose IsDel is null.
                string sql = "select ID, AreaName, AreaLevel from CIV_DMA2_AREA where ( ParentId = '" + EscapeSqlValue(areaID) + "' or ID = '" + EscapeSqlValue(areaID) + "') and (IsDel<>1 or IsDel is null)  order by AreaLevel ";
                string errMsg;
                DataTable consumingTable = DataBaseHelper.ExecuteDataTable(sql, DMA, out errMsg);
                // Index "0" passes each area and dayFrom to QueryDMATimeFlow and stores that
                // dictionary unchanged.
                if (index == "0")
                {
                    foreach (DataRow row in consumingTable.Rows)
                    {
                        Dictionary<string, double> dic = new Dictionary<string, double>();
                        string key = DBTool.ToString(row["AreaName"]);

                        string areaId = DBTool.ToString(row["ID"]);
                        dic = QueryDMATimeFlow(areaId, dayFrom);
                        result[key] = dic;
                    }
                }
                // Index "1" builds one entry per day from QueryDMADailyFlow over the dayFrom to
                // dayTo range.
                if (index == "1")
                {
                    foreach (DataRow row in consumingTable.Rows)
                    {
                        Dictionary<string, double> dic = new Dictionary<string, double>();
                        string key = DBTool.ToString(row["AreaName"]);

                        string areaId = DBTool.ToString(row["ID"]);
                        List<DailyFlowData> datas = new List<DailyFlowData>();
                        datas = QueryDMADailyFlow(areaId, dayFrom, dayTo);
                        for (int i = 0; i < datas.Count; i++)
                        {
                            // Keys each day by the text before the first space of its date, which
                            // drops any time part. The day's value is avgFlow times 24, rounded to
                            // two places, so an avgFlow of 12.5 gives 300.
                            dic[datas[i].date.Split(' ')[0]] = Math.Round(datas[i].avgFlow * 24, 2);
                        }
                        result[key] = dic;
                    }
                }
                // Index "2" treats dayFrom as a year and always produces twelve monthly entries,
                // one for each month.
                if (index == "2")
                {
                    foreach (DataRow row in consumingTable.Rows)
                    {
                        Dictionary<string, double> dic = new Dictionary<string, double>();
                        string key = DBTool.ToString(row["AreaName"]);

                        string areaId = DBTool.ToString(row["ID"]);
                        for (int i = 1; i <= 12; i++)
                        {
                            // The key pads the month to two digits, so i = 2 with dayFrom "2023"
                            // gives "2023-02".
                            string month = i > 9 ? i.ToString() : "0" + i.ToString();
                            string time = dayFrom + "-" + month;
                            // The start date leaves the month unpadded, as in "2023-2-01". The end
                            // date is one day before the next month's first day, so February 2023
                            // ends at "2023/02/28".
                            string startTime = dayFrom + "-" + i + "-" + "01";
                            DateTime dt = Convert.ToDateTime(startTime);
                            DateTime dt1 = dt.AddMonths(1).AddDays(-1);
                            string endTime = DBTool.ToDateString(dt1, "yyyy/MM/dd");

                            // Reads each day's AveFlow row for the area within the month. DISTINCT
                            // drops rows that repeat both AveFlow and DayTime.
                            string sql1 = " select distinct [AveFlow],[DayTime] from CIV_DMA2_Day_HIS where [AreaId] = '" + EscapeSqlValue(areaId) + "' and DayTime >= '" + startTime + "' and DayTime <= '" + endTime + "' order by [DayTime]";
                            double flow = 0.0;
                            DataTable data = DataBaseHelper.ExecuteDataTable(sql1, DMA, out errMsg);
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                throw new Exception(errMsg);
                            }
                            if (data.Rows.Count <= 0)
                            {
                                flow = 0;
                            }
                            foreach (DataRow row1 in data.Rows)
                            {
                                // Sums every day's AveFlow times 24 for the month. For example,
                                // days of 10 and 12.5 give 240 + 300 = 540.
                                flow += DBTool.ToDouble(row1["AveFlow"])*24;
                            }
                            // Stores the total rounded to two places, and clamps zero or negative
                            // totals to 0.
                            dic[time] = Math.Round(flow, 2) > 0 ? Math.Round(flow, 2) : 0d;
                        }
                        result[key] = dic;
                    }
                }
            }
            catch (Exception ex)
            {
                // Rethrows with only the message of the original exception.
                throw new Exception(ex.Message);
            }
            return result;
        }
        /// <summary>
        /// 施工管理报告查询
        /// </summary>
        /// <returns></returns>
        public List<ConstructItem> QueryConstructReport(string level, string buildStatus, string searchValue, string userOption, string userNum, string pipeOption, string pipeLength, string filterOffice)
        {
            // Any failure surfaces as an exception, and an empty list means no area matched the
            // filters.
            List<ConstructItem> data = new List<ConstructItem>();
            try
            {
                string err = "";
                string sql = "";
                // The {0} placeholder receives the optional filters built below. childNum counts
                // each area's non-deleted children, and ParentName comes from the parent row. In
                // SQL, IsDel<>1 is not true when IsDel is null, so rows with a null IsDel are
                // excluded here.
                sql = @" select cte.*,b.childNum,k.[AreaName] ParentName from [CIV_DMA2_AREA] cte 
                        left join (select ParentID,count(*) childNum from [CIV_DMA2_AREA] where [IsDel]<>1 group by ParentID) b on cte.ID=b.ParentID 
                        left join (select ID,[AreaName] from [CIV_DMA2_AREA] where IsDel<>1) k on cte.ParentID=k.ID 
                        where cte.IsDel<>1  {0}  order by cte.AreaLevel,cte.id";
                // Each non-blank argument appends one AND clause, so all-blank arguments return
                // every non-deleted area.
                string addsql = "";
                if (!string.IsNullOrWhiteSpace(buildStatus))
                {
                    addsql += @" and cte.AreaState='" + EscapeSqlValue(buildStatus) + @"'";
                }
                if (!string.IsNullOrWhiteSpace(searchValue))
                {
                    addsql += @" and cte.AreaName like '%" + EscapeSqlValue(searchValue) + @"%'";
                }
                // Appends the operator only when it is in the allowed list. The count is converted
                // by DBTool.ToInt, so the value added to the SQL is numeric text rather than the
                // raw userNum.
                if (!string.IsNullOrWhiteSpace(userOption) && IsSqlCompareOperator(userOption))
                {
                    addsql += @" and isnull(cte.AreaUserCount,0) " + userOption + DBTool.ToInt(userNum);
                }
                if (!string.IsNullOrWhiteSpace(pipeOption) && IsSqlCompareOperator(pipeOption))
                {
                    addsql += @" and isnull(cte.AreaLineLen,0)" + pipeOption + DBTool.ToDouble(pipeLength);
                }
                if (!string.IsNullOrWhiteSpace(filterOffice))
                {
                    addsql += @" and cte.BusinessOffice='" + EscapeSqlValue(filterOffice) + @"'";
                }
                if (!string.IsNullOrWhiteSpace(level))
                {
                    // The value "DMA" selects areas flagged ISDMAArea = '1'. Any other non-blank
                    // level is matched against AreaLevel.
                    if (level == "DMA")
                    {
                        addsql += @" and cte.ISDMAArea='" + 1 + @"'";
                    }                     
                    else
                    {
                        addsql += @" and cte.AreaLevel='" + EscapeSqlValue(level) + @"'";
                    } 
                }
                    
                // The filters are inserted only after every condition has been collected, so the
                // clause order matches the order of the checks above.
                sql = string.Format(sql, addsql);
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, DMA, out err);
                if (!string.IsNullOrEmpty(err))
                {
                    throw new Exception(err);
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {                    
                    // pipeLength divides AreaLineLen by 1000 and rounds to two places, so 2500
                    // becomes 2.5. dutyPerson holds AreaSize rounded to two places.
                    ConstructItem item = new ConstructItem()
                    {
                        id = dt.Rows[i]["ID"].ToString(),                        
                        areaName = dt.Rows[i]["AreaName"].ToString(),
                        completionStatus = dt.Rows[i]["AreaState"].ToString(),
                        userNum = DBTool.ToInt(dt.Rows[i]["AreaUserCount"]),
                        pipeLength = Math.Round(DBTool.ToDouble(dt.Rows[i]["AreaLineLen"])/1000,2),
                        childNum = DBTool.ToInt(dt.Rows[i]["childNum"]),
                        dutyPerson = Math.Round( DBTool.ToDouble(dt.Rows[i]["AreaSize"]),2),
                        linkFlowDes = dt.Rows[i]["AreaFlowCount"].ToString(),
                        linkPressDes = dt.Rows[i]["AreaPressureCount"].ToString()
                    };
                    data.Add(item);
                }
            }
            catch (Exception ex)
            {
                 // Rethrows the caught exception, so callers see the database error message from
                 // above.
                 throw ex;
            }
            return data;
        }

        /// <summary>
        /// An unrecognised type returns the freshly created, empty Results rather than an error.
        /// </summary>
        public Results<AreaWaterAnalysisForm> GetAreaWaterAnalysisForms(string areaName, string type, string time)
        {
            Results<AreaWaterAnalysisForm> results = new Results<AreaWaterAnalysisForm>();
            // Loads every sensor of the named area whose DMASensorType is 累计流量. The day builder
            // treats each sensor's PV values as running meter readings.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select t1.* from CIV_DMA2_AREA t join CIV_DMA2_AREA_SENSOR t1 on t.ID=t1.AreaId where t.AreaName='" + EscapeSqlValue(areaName) + "' and t1.DMASensorType='累计流量'", DMA, out string err);
            // On a query error, returns statusCode "0001" with the message and does not call any
            // builder.
            if (!string.IsNullOrWhiteSpace(err))
            {
                results.say.statusCode = "0001";
                results.say.errMsg = err;
                return results;
            }
            List<string> inIDs = new List<string>();
            List<string> outIDs = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                // Rows whose MeterPosition is 入口 go to the inlet list, and rows marked 出口 go to
                // the outlet list. Rows with any other position are ignored.
                if (DBTool.ToString(dr["MeterPosition"]) == "入口")
                    inIDs.Add(DBTool.ToString(dr["sensorId"]));
                if (DBTool.ToString(dr["MeterPosition"]) == "出口")
                    outIDs.Add(DBTool.ToString(dr["sensorId"]));
            }
            // The three checks are independent ifs, but only one can match because type holds a
            // single value.
            if (type == "day")
            {
                results = GetAreaWaterAnalysisFormsOfDay(time, inIDs, outIDs);
            }
            if (type == "month")
            {
                results = GetAreaWaterAnalysisFormsOfMonth(time, inIDs, outIDs);
            }
            if (type == "year")
            {
                results = GetAreaWaterAnalysisFormsOfYear(time, inIDs, outIDs);
            }
            return results;
        }

        /// <summary>
        /// Returns 24 hourly rows followed by six summary rows, 30 rows in all. On a query error,
        /// it instead returns statusCode "0001" with no rows.
        /// </summary>
        public Results<AreaWaterAnalysisForm> GetAreaWaterAnalysisFormsOfDay(string time, List<string> inSensors, List<string> outSensors)
        {
            Results<AreaWaterAnalysisForm> results = new Results<AreaWaterAnalysisForm>();
            // Union removes duplicate IDs, so a sensor listed as both inlet and outlet is queried
            // once.
            List<string> sensors = inSensors.Union(outSensors).ToList();
            // Queries from the requested day up to the next day's date. BETWEEN is inclusive, so
            // the next day's midnight reading is included, and the 23:00 interval needs it as its
            // closing value.
            DateTime now = DateTime.Parse(time);
            now = now.AddDays(1);
            string time2 = now.ToString("yyyy-MM-dd");
            // The query adds the hour and day-of-month of each reading as text columns named hour
            // and day. DataTable.Select below matches rows against these columns.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select *,DATENAME(HH,PT) as hour,DATENAME(DD,PT) as day from HourCacheData where SensorID in('" + string.Join("','", sensors.Select(EscapeSqlValue)) + "') and  PT between '" + time + "' and '" + time2 + "' order by PT", SCADA, out string err);
            if (!string.IsNullOrWhiteSpace(err))
            {
                results.say.errMsg = err;
                results.say.statusCode = "0001";
                return results;
            }

            // Resets now to the requested day, because the 23:00 branch derives the next day from
            // it.
            now = DateTime.Parse(time);
            int day = now.Day;
            // Holds the day-of-month, for example "5" for 2024-03-05, so rows from the following
            // day are not mistaken for the requested day.
            string xiaoMark = day.ToString();
            // Each summary row carries its label in 时间 and is filled in while the hours are
            // walked.
            AreaWaterAnalysisForm min = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm minTime = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm max = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm maxTime = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm avg = new AreaWaterAnalysisForm();
            AreaWaterAnalysisForm sum = new AreaWaterAnalysisForm();
            min.时间 = "最小值";
            minTime.时间 = "最小值时间";
            max.时间 = "最大值";
            maxTime.时间 = "最大值时间";
            avg.时间 = "平均值";
            sum.时间 = "合计值";
            // Each interval's usage is the reading at the end of the hour minus the reading at its
            // start, summed per sensor list. For example, an inlet going from 1000 to 1050 gives
            // 50, and an outlet going from 200 to 230 gives 30.
            for (int i = 0; i < 24; i++)
            {
                bool isNull = false;
                AreaWaterAnalysisForm one = new AreaWaterAnalysisForm();
                // Labels the interval, so i = 8 gives "08:00~09:00".
                one.时间 = i.ToString().PadLeft(2, '0') + ":00~" + (i + 1).ToString().PadLeft(2, '0') + ":00";
                double rin = 0;
                double rout = 0;
                if (i != 23)
                {

                    DataRow[] drs = dt.Select($"hour='{i}' and day='{xiaoMark}'");
                    DataRow[] drs2 = dt.Select($"hour='{i + 1}' and day='{xiaoMark}'");
                    List<string> refSensor = new List<string>();
                    // If the sensors reporting at the two hours differ in count or identity, only
                    // sensors present in both hours are kept in refSensor. If none are shared, the
                    // hour is left blank. When the sets match, refSensor stays empty, which means
                    // every row counts.
                    if (drs.Length != drs2.Length || drs.Any(c => !drs2.Any(n => DBTool.ToString(n["SensorID"]) == DBTool.ToString(c["SensorID"]))))
                    {
                        Dictionary<string, int> exit = new Dictionary<string, int>();
                        foreach (DataRow sensor in drs)
                        {
                            // Dictionary.Add throws if the same SensorID appears twice in one
                            // hour.
                            exit.Add(DBTool.ToString(sensor["SensorID"]), 1);
                        }
                        foreach (DataRow sensor in drs2)
                        {
                            exit.TryGetValue(DBTool.ToString(sensor["SensorID"]), out int isExit);
                            if (isExit == 1)
                                refSensor.Add(DBTool.ToString(sensor["SensorID"]));
                        }
                        if (refSensor.Count == 0)
                            isNull = true;
                    }
                    // An hour with no readings at either end is left blank.
                    if (!isNull && drs.Length != 0 && drs2.Length != 0)
                    {
                        // Adds the closing readings first and then subtracts the opening readings
                        // in the next loop. A sensor in both lists counts toward both rin and
                        // rout.
                        foreach (DataRow row in drs2)
                        {
                            if (inSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rin += DBTool.ToDouble(row["PV"]);
                            }
                            if (outSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rout += DBTool.ToDouble(row["PV"]);
                            }
                        }
                        foreach (DataRow row in drs)
                        {
                            if (inSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rin -= DBTool.ToDouble(row["PV"]);
                            }
                            if (outSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rout -= DBTool.ToDouble(row["PV"]);
                            }
                        }
                    }
                    else
                    {
                        isNull = true;
                    }
                }
                else
                {
                    // The last interval wraps to midnight. Its closing reading is hour 0 of the
                    // following day, which is next month's day 1 when the request is a month end.
                    one.时间 = i.ToString().PadLeft(2, '0') + ":00" + "~" + "00:00";
                    DataRow[] drs = dt.Select($"hour='{i}' and day='{xiaoMark}'");
                    DataRow[] drs2 = dt.Select($"hour='{0}' and day='{now.AddDays(1).Day}'");
                    List<string> refSensor = new List<string>();
                    if (drs.Length != drs2.Length || drs.Any(c => !drs2.Any(n => DBTool.ToString(n["SensorID"]) == DBTool.ToString(c["SensorID"]))))
                    {
                        Dictionary<string, int> exit = new Dictionary<string, int>();
                        foreach (DataRow sensor in drs)
                        {
                            exit.Add(DBTool.ToString(sensor["SensorID"]), 1);
                        }
                        foreach (DataRow sensor in drs2)
                        {
                            exit.TryGetValue(DBTool.ToString(sensor["SensorID"]), out int isExit);
                            if (isExit == 1)
                                refSensor.Add(DBTool.ToString(sensor["SensorID"]));
                        }
                        if (refSensor.Count == 0)
                            isNull = true;
                    }
                    if (!isNull && drs.Length != 0 && drs2.Length != 0)
                    {
                        foreach (DataRow row in drs2)
                        {
                            if (inSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rin += DBTool.ToDouble(row["PV"]);
                            }
                            if (outSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rout += DBTool.ToDouble(row["PV"]);
                            }
                        }
                        foreach (DataRow row in drs)
                        {
                            if (inSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rin -= DBTool.ToDouble(row["PV"]);
                            }
                            if (outSensors.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                            {
                                if (refSensor.Count == 0 || refSensor.IndexOf(DBTool.ToString(row["SensorID"])) > -1)
                                    rout -= DBTool.ToDouble(row["PV"]);
                            }
                        }
                    }
                    else
                    {
                        isNull = true;
                    }
                }
                // A blank hour keeps empty strings, so the summary checks below skip it.
                if (isNull)
                {
                    one.进水合计 = "";
                    one.出水合计 = "";
                    one.分区供水量 = "";
                    one.供进水比 = "";
                }
                else
                {
                    one.进水合计 = DBTool.ToString(Math.Round(rin, 2));
                    one.出水合计 = DBTool.ToString(Math.Round(rout, 2));
                    // 分区供水量 is inflow minus outflow, and 供进水比 is that value as a percentage of
                    // inflow. With 50 in and 30 out, that gives 20 and 40. The ratio is "0" when
                    // the inflow string is "0".
                    one.分区供水量 = DBTool.ToString(Math.Round(DBTool.ToDouble(one.进水合计) - DBTool.ToDouble(one.出水合计), 2));
                    one.供进水比 = one.进水合计 == "0" ? "0" : DBTool.ToString(Math.Round(DBTool.ToDouble(one.分区供水量) / DBTool.ToDouble(one.进水合计) * 100, 2));

                    // The first non-blank hour seeds each minimum and maximum, and later hours replace it only when
                    // strictly smaller or larger, so ties keep the earliest hour. The comparisons
                    // use the already rounded strings converted back to doubles.
                    if (string.IsNullOrEmpty(minTime.分区供水量) || DBTool.ToDouble(one.分区供水量) < DBTool.ToDouble(min.分区供水量))
                    {
                        min.分区供水量 = one.分区供水量;
                        minTime.分区供水量 = one.时间;
                    }
                    if (string.IsNullOrEmpty(minTime.供进水比) || DBTool.ToDouble(one.供进水比) < DBTool.ToDouble(min.供进水比))
                    {
                        min.供进水比 = one.供进水比;
                        minTime.供进水比 = one.时间;
                    }
                    if (string.IsNullOrEmpty(minTime.进水合计) || DBTool.ToDouble(one.进水合计) < DBTool.ToDouble(min.进水合计))
                    {
                        min.进水合计 = one.进水合计;
                        minTime.进水合计 = one.时间;
                    }
                    if (string.IsNullOrEmpty(minTime.出水合计) || DBTool.ToDouble(one.出水合计) < DBTool.ToDouble(min.出水合计))
                    {
                        min.出水合计 = one.出水合计;
                        minTime.出水合计 = one.时间;
                    }
                    if (string.IsNullOrEmpty(maxTime.分区供水量) || DBTool.ToDouble(one.分区供水量) > DBTool.ToDouble(max.分区供水量))
                    {
                        max.分区供水量 = one.分区供水量;
                        maxTime.分区供水量 = one.时间;
                    }
                    if (string.IsNullOrEmpty(maxTime.供进水比) || DBTool.ToDouble(one.供进水比) > DBTool.ToDouble(max.供进水比))
                    {
                        max.供进水比 = one.供进水比;
                        maxTime.供进水比 = one.时间;
                    }
                    if (string.IsNullOrEmpty(maxTime.进水合计) || DBTool.ToDouble(one.进水合计) > DBTool.ToDouble(max.进水合计))
                    {
                        max.进水合计 = one.进水合计;
                        maxTime.进水合计 = one.时间;
                    }
                    if (string.IsNullOrEmpty(maxTime.出水合计) || DBTool.ToDouble(one.出水合计) > DBTool.ToDouble(max.出水合计))
                    {
                        max.出水合计 = one.出水合计;
                        maxTime.出水合计 = one.时间;
                    }
                }
                sum.进水合计 = DBTool.ToString(Math.Round(DBTool.ToDouble(sum.进水合计) + DBTool.ToDouble(one.进水合计),2));
                sum.出水合计 = DBTool.ToString(Math.Round(DBTool.ToDouble(sum.出水合计) + DBTool.ToDouble(one.出水合计), 2));
                results.getMe.Add(one);
            }
            // Takes the difference of the two rounded totals and does not round it again.
            sum.分区供水量 = DBTool.ToString(DBTool.ToDouble(sum.进水合计) - DBTool.ToDouble(sum.出水合计));
            sum.供进水比 = sum.进水合计 == "0" ? "0" : DBTool.ToString(Math.Round(DBTool.ToDouble(sum.分区供水量) / DBTool.ToDouble(sum.进水合计) * 100, 2));
            // The averages always divide by 24, including blank hours, and the average ratio is
            // computed from the averaged values.
            avg.分区供水量 = DBTool.ToString(Math.Round(DBTool.ToDouble(sum.分区供水量) / 24, 2));
            avg.进水合计 = DBTool.ToString(Math.Round(DBTool.ToDouble(sum.进水合计) / 24, 2));
            avg.出水合计 = DBTool.ToString(Math.Round(DBTool.ToDouble(sum.出水合计) / 24, 2));
            avg.供进水比 = avg.进水合计 == "0" ? "0" : DBTool.ToString(Math.Round(DBTool.ToDouble(avg.分区供水量) / DBTool.ToDouble(avg.进水合计) * 100, 2));
            // Appends the summaries in a fixed order after the 24 hourly rows, which gives index
            // positions 24 to 29.
            results.getMe.Add(min);
            results.getMe.Add(minTime);
            results.getMe.Add(max);
            results.getMe.Add(maxTime);
            results.getMe.Add(avg);
            results.getMe.Add(sum);
            return results;
        }
    }
}
