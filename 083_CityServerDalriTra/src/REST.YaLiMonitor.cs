/*
 * Answers REST calls for a district's water-use overview and for pressure-station history, reading
 * SCADA tables through SQL text built with string.Format. GetAreaInformation runs four queries in
 * turn into one AreaInformation, then turns each day's lowest cumulative-meter reading into daily
 * consumption by subtracting neighbouring days. The pressure-history methods check their
 * arguments, choose a query shape from the span between from and to via GetTimeScale, and copy
 * rows into items rounded to two places. Other members build station lists and readings from fixed
 * values and Random rather than from a query. Each public method catches exceptions and reports
 * them through success and message instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using CityServer.DalriTra.util;

namespace CityServer.DalriTra
{
    #region 服务实现

    /// <summary>
    /// 服务实现类
    /// </summary>
    public partial class REST : IREST
    {
        #region IREST Members

        /// <summary>
        /// Returns a raw Message rather than a data contract, so the JSON text from Newtonsoft is
        /// sent as is. The result carries the area row, sensor counts, a meter-type pie, a 30-day
        /// usage pie and per-type daily usage lines; any failing query skips all later steps and
        /// yields success false.
        /// </summary>
        public System.ServiceModel.Channels.Message GetAreaInformation(string areaCode)
        {
            AreaInformationResult result = new AreaInformationResult();
            try
            {
                AreaInformation ai = new AreaInformation();
                string msg = "";
                // Doubles single quotes so areaCode stays one quoted literal; the same escaped
                // text fills every '{0}' in the queries below.
                string safeAreaCode = EscapeSqlText(areaCode);
                // One row from 分区表 for the area, plus three scalar subqueries that count its rows
                // in 分区传感器对应表 per sensorType, exposed as the columns 流量计, 压力计 and 听漏仪.
                DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"SELECT
	                    *, (
		                    SELECT
			                    COUNT (*)
		                    FROM
			                    [分区表] t,
			                    分区传感器对应表 s
		                    WHERE
			                    t.[分区编码] = s.[分区编码]
		                    AND t.分区编码 = '{0}'
		                    AND sensorType = '流量计'
	                    ) AS 流量计,
	                    (
		                    SELECT
			                    COUNT (*)
		                    FROM
			                    [分区表] t,
			                    分区传感器对应表 s
		                    WHERE
			                    t.[分区编码] = s.[分区编码]
		                    AND t.分区编码 = '{0}'
		                    AND sensorType = '压力计'
	                    ) AS 压力计,
	                    (
		                    SELECT
			                    COUNT (*)
		                    FROM
			                    [分区表] t,
			                    分区传感器对应表 s
		                    WHERE
			                    t.[分区编码] = s.[分区编码]
		                    AND t.分区编码 = '{0}'
		                    AND sensorType = '听漏仪'
	                    ) AS 听漏仪
                    FROM
	                    [分区表]
                    WHERE
	                    分区编码 = '{0}'", safeAreaCode),
                    ConnectionStringManager.SCADAConnectionString, out msg);
                // areaCode is set even when no row matches; the other fields then keep their
                // defaults.
                ai.areaCode = areaCode;
                // Only the first row is read; the area code is expected to pick a single row.
                if (dt.Rows.Count > 0)
                {
                    ai.areaName = DBTool.ToString(dt.Rows[0]["分区名称"]);
                    ai.area = DBTool.ToString(dt.Rows[0]["分区面积"]);
                    ai.length = DBTool.ToString(dt.Rows[0]["管道长度"]);
                    ai.dia = DBTool.ToString(dt.Rows[0]["管道口径"]);
                    ai.greenArea = DBTool.ToString(dt.Rows[0]["绿化面积"]);
                    ai.areaCount = DBTool.ToString(dt.Rows[0]["小区数量"]);
                    ai.userCount = DBTool.ToString(dt.Rows[0]["居民数量"]);
                    ai.lljCount = DBTool.ToString(dt.Rows[0]["流量计"]);
                    ai.yljCount = DBTool.ToString(dt.Rows[0]["压力计"]);
                    ai.tlyCount = DBTool.ToString(dt.Rows[0]["听漏仪"]);
                }
                // Counts the metering stations linked to the area through 绿化项目表 and 绿化项目与大表关系表,
                // one row per Station.SubType, for the type pie.
                dt = DataBaseHelper.ExecuteDataTable(string.Format(@"SELECT
			            m.SubType as category,
			            COUNT (*) as value
		            FROM
			            [分区表] t,
			            绿化项目表 s,
			            绿化项目与大表关系表 q,
			            Station m
		            WHERE
			            t.[分区编码] = s.[分区编码]
		            AND s.编号 = q.编号
		            AND q.水表编号 = m.StationNO
		            AND t.分区编码 = '{0}'
		            GROUP BY m.SubType", safeAreaCode),
                    ConnectionStringManager.SCADAConnectionString, out msg);
                // Each row becomes one pie slice; an area with no linked stations leaves
                // typePieData empty.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ChartItem item = new ChartItem()
                    {
                        category = DBTool.ToString(dt.Rows[i]["category"]),
                        value = Math.Round(DBTool.ToDouble(dt.Rows[i]["value"]), 2)
                    };

                    ai.typePieData.Add(item);
                }

                #region 用水量数据
                // time1 is now and time2 thirty days earlier, both in the text form the SQL
                // compares PT against.
                DateTime curTime = DateTime.Now;
                string time1 = curTime.ToString("yyyy-MM-dd HH:mm:ss");
                string time2 = curTime.AddDays(-30).ToString("yyyy-MM-dd HH:mm:ss");
                // Per sensor of type 累计流量, usage over the window is the largest cumulative reading
                // minus the smallest, e.g. readings from 1200 up to 1350 give 150; the outer query
                // sums these per SubType.
                dt = DataBaseHelper.ExecuteDataTable(string.Format(@"SELECT T.SubType as category,SUM(T.PV) as value FROM (
                            SELECT
			                        g.SensorID,
			                        m.SubType,
			                        MAX(g.PV) - MIN(g.PV) as PV
		                        FROM
			                        [分区表] t,
			                        绿化项目表 s,
			                        绿化项目与大表关系表 q,
			                        Station m,
			                        Sensor n,
			                        SensorType p,
			                        (select PV,PT,SensorID from HourCacheData WITH (NOLOCK)) g
		                        WHERE
			                        t.[分区编码] = s.[分区编码]
		                        AND m.ID = n.StationID
		                        AND s.编号 = q.编号
		                        AND p.ID = n.SensorTypeID
		                        AND p.Name = '累计流量'
		                        AND q.水表编号 = m.StationNO
		                        AND g.SensorID = n.ID
		                        AND t.分区编码 = '{0}'
		                        AND g.PT >= '{1}'
		                        AND g.PT <= '{2}'
		                        GROUP BY g.SensorID,m.SubType
                            ) T
                            GROUP BY T.SubType", safeAreaCode, time2, time1),
                   ConnectionStringManager.SCADAConnectionString, out msg);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    ChartItem item = new ChartItem()
                    {
                        category = DBTool.ToString(dt.Rows[i]["category"]),
                        value = Math.Round(DBTool.ToDouble(dt.Rows[i]["value"]), 2)
                    };

                    ai.waterPieData.Add(item);
                }
                #endregion
                #region 近1个月的数据
                // Shared daily-usage template: {0} is the bucket label, {1} the source table, {2}
                // the area, {3}/{4} the time range and {5} the grouping expression. Per sensor and
                // bucket it takes the lowest cumulative reading, then sums those per SubType and
                // bucket, ordered by time.
                string sqlMonth = @"select T.SubType,T.Ptime,SUM(T.YSL) as YSL
                            from (SELECT
	                            d.SubType,
                                g.sensorid,
	                            {0} AS Ptime,
	                            MIN (PV) AS YSL
                            FROM
	                            分区表 a,
	                            绿化项目表 b,
	                            绿化项目与大表关系表 c,
	                            Station d,
	                            Sensor e,
	                            SensorType f,
	                            {1} g
                            WHERE
	                            a.分区编码 = b.分区编码
                            AND c.编号 = b.编号
                            AND c.水表编号 = d.StationNO
                            AND d.ID = e.StationID
                            AND e.SensorTypeID = f.ID
                            AND e.ID = g.sensorid
                            AND a.分区编码 = '{2}'
                            AND f.Name = '累计流量'
                            AND g.PT >= '{3}'
                            AND g.PT <= '{4}'
                            GROUP BY
	                            d.SubType,
                                g.sensorid,
	                            {5}) T
                            GROUP BY
	                            T.SubType,
                                T.Ptime
                            order by T.Ptime";
                // Moves the start back one more day (31 days in all) so the first of the 30 days
                // has an earlier daily reading to subtract from.
                var stime2 = Convert.ToDateTime(time2);
                stime2 = stime2.AddDays(-1);
                time2 = stime2.ToString("yyyy-MM-dd HH:mm:ss");
                // Buckets by date: style 120 cut to ten characters gives the yyyy-MM-dd part, and
                // the label adds ' 00:00:00' to it.
                dt = DataBaseHelper.ExecuteDataTable(string.Format(sqlMonth, "CONVERT (VARCHAR(10), g.PT, 120) + ' 00:00:00'", "HourCacheData", safeAreaCode, time2, time1, "CONVERT (VARCHAR(10), g.PT, 120)"),
                   ConnectionStringManager.SCADAConnectionString, out msg);
                // Rows arrive ordered by Ptime across all types, so appending keeps each type's
                // list in time order, which the differencing below relies on.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool exist = false;
                    // Linear search for an existing series with this SubType; the first row of a
                    // new type falls through to create one.
                    foreach (CommonStatisHistoryData data in ai.waterLineData)
                    {
                        if (data.statisName == DBTool.ToString(dt.Rows[i]["SubType"]))
                        {
                            exist = true;
                            CommonStatisHistoryItem item = new CommonStatisHistoryItem()
                            {
                                valueTime = DBTool.ToString(dt.Rows[i]["Ptime"]),
                                value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                            };
                            data.list.Add(item);
                            break;
                        }
                    }
                    // First row for this SubType: starts its series with this point.
                    if (!exist)
                    {
                        CommonStatisHistoryData data = new CommonStatisHistoryData()
                        {
                            statisName = DBTool.ToString(dt.Rows[i]["SubType"])
                        };
                        CommonStatisHistoryItem item = new CommonStatisHistoryItem()
                        {
                            valueTime = DBTool.ToString(dt.Rows[i]["Ptime"]),
                            value = Math.Round(DBTool.ToDouble(dt.Rows[i]["YSL"]), 2)
                        };
                        data.list.Add(item);
                        ai.waterLineData.Add(data);
                    }
                }
                //计算每天用水量
                for (int i = 0; i < ai.waterLineData.Count; i++)
                {
                    // listData is the same list object as waterLineData[i].list, so changes
                    // through either name are seen by both.
                    var listData = ai.waterLineData[i].list;
                    if (listData.Count > 0)
                    {
                        // Each point becomes next day's reading minus its own, keeping its own
                        // date; e.g. minima 100, 130, 175 on three days give 30 and 45 on the
                        // first two days.
                        for (int M = 0; M < listData.Count - 1; M++)
                        {
                            CommonStatisHistoryItem itemP = ai.waterLineData[i].list[M];
                            CommonStatisHistoryItem itemN = ai.waterLineData[i].list[M + 1];
                            // A new item is stored instead of changing itemP, so the original
                            // value of position M is still read in full before it is replaced.
                            ai.waterLineData[i].list[M] = new CommonStatisHistoryItem()
                            {
                                valueTime = itemP.valueTime,
                                value = Math.Round((itemN.value - itemP.value), 2),
                            };
                        }
                        // The last day has no following reading, so it is dropped; a one-point
                        // series ends up empty.
                        listData.RemoveAt(listData.Count - 1);
                    }
                }
                #endregion
                // Only reached when all four queries and the differencing finished without an
                // exception.
                result.data = ai;
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            // The same serialized shape is sent on success and on failure; callers tell them apart
            // by success.
            return WebOperationContext.Current.CreateTextResponse(Newtonsoft.Json.JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Doubling each single quote keeps a value inside one SQL string literal; null passes
        /// through unchanged and then formats as empty text.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Chooses a resolution from the whole days between the two times; e.g. a span of 1 day 23
        /// hours has Days 1 and gives "day", 7 days 12 hours gives "week", 31 days "month", 32 days
        /// "year".
        /// </summary>
        private string GetTimeScale(string startTime, string endTime)
        {
            // DateTime.Parse throws on null or unreadable text; the callers' catch blocks turn
            // that into an error result.
            TimeSpan ts1 = DateTime.Parse(endTime) - DateTime.Parse(startTime);
            if (ts1.Days < 2)
            {
                return "day";
            }
            else if(ts1.Days <= 7)
            {
                return "week";
            }
            else if (ts1.Days <= 31)
            {
                return "month";
            }
            else
            {
                return "year";
            }
        }

        /// <summary>
        /// 用于测试——压力监测点数据
        /// </summary>
        /// <returns></returns>
        public GetStationListData GetYaLiMonitorStationList()
        {
            // Four fixed stations with IDs 1 to 4; the names match those GetHistoryYaLiMonitor_old
            // maps from stationID.
            GetStationListData result = new GetStationListData();
            StationData sd1 = new StationData();
            sd1.stationID = 1;
            sd1.stationName = "公共服务中心";

            StationData sd2 = new StationData();
            sd2.stationID = 2;
            sd2.stationName = "中生大道";

            StationData sd3 = new StationData();
            sd3.stationID = 3;
            sd3.stationName = "中新大道";

            StationData sd4 = new StationData();
            sd4.stationID = 4;
            sd4.stationName = "静湖西路";

            StationData[] stations = new StationData[] { 
                    sd1,sd2,sd3,sd4
            };
            result.list.AddRange(stations);
            result.success = true;

            return result;
        }

        /// <summary>
        /// 通过历史监测数据
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="timePoint"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public GetHistoryScadaResult GetHistoryContrastYaLiMonitor(string stationID, string timePoint, string from, string to)
        {
            // Returns one point per day: the average pressure for the chosen hour of each day in
            // the range, with unit and limits from the first row.
            GetHistoryScadaResult result = new GetHistoryScadaResult();
            try
            {
                if (string.IsNullOrWhiteSpace(stationID))
                {
                    result.success = false;
                    result.message = "没有传递站点ID";
                    return result;
                }
                if (string.IsNullOrWhiteSpace(from) || string.IsNullOrWhiteSpace(to))
                {
                    result.success = false;
                    result.message = "时间参数缺失";
                    return result;
                }
                int hour;
                // timePoint must parse as an integer hour; it is compared with DATEPART(HH, ...),
                // so values outside 0–23 match no rows and give an empty list.
                if (!int.TryParse(timePoint, out hour))
                {
                    result.success = false;
                    result.message = "时间点参数错误";
                    return result;
                }
               
                string sql = "";
                // Points are daily because only one hour of each day survives the filter.
                result.minPeriod = "DD";
                // Rebuilds ValueTime as year-month-day hour:00:00 and converts it with style 120;
                // grouping by those four parts averages all readings in that hour, e.g. hour 8
                // over a week gives up to seven points.
                sql = @"select CONVERT(datetime,CAST(YEAR(a.ValueTime) as varchar(10))+'-'
                                    +CAST(MONTH(a.ValueTime) as varchar(10))+'-'+CAST(DAY(a.ValueTime) as varchar(10))+' '
                                    +CAST(DATEPART(HH,a.ValueTime) as varchar(10))+':00:00',120) as ValueTime, 
                                    AVG(a.Value) as Value,MAX(d.Unit) as Unit,MAX(b.UpLimit) as UpLimit,
                                    MAX(b.LowLimit) as LowLimit from HIS a,Sensor b,Station c,SensorType d where a.SensorID=
                                    b.ID and b.SensorTypeID=d.ID and b.StationID=c.ID and c.ID={0} and d.Name='{1}' and DATEPART(HH,a.ValueTime)={2} 
                                    and a.valueTime >= '{3}' and a.valueTime <= '{4}' GROUP BY YEAR(a.ValueTime),MONTH(a.ValueTime),
                                    DAY(a.ValueTime),DATEPART(HH,a.ValueTime) order by ValueTime";
                // int.Parse throws on a non-numeric stationID, which the catch reports as a
                // failure; the time bounds are escaped because they sit inside quotes.
                sql = string.Format(sql, int.Parse(stationID), "压力", hour, EscapeSqlText(from), EscapeSqlText(to));
                // A null table or no rows still ends in success true with an empty itemList.
                DataTable dtTimeScale = GetScadaTable(sql);
                if (dtTimeScale != null)
                {
                    if (dtTimeScale.Rows.Count > 0)
                    {
                        // Unit and limits come from the first row only; the grouped query takes
                        // MAX of each, so one sensor gives one value.
                        result.unit = CityServer.DalriTra.util.QuickConvert.ToStringSafe(dtTimeScale.Rows[0]["Unit"], "");
                        result.upLimit = Math.Round(QuickConvert.ToDouble(dtTimeScale.Rows[0]["UpLimit"], 0), 2);
                        result.lowLimit = Math.Round(QuickConvert.ToDouble(dtTimeScale.Rows[0]["LowLimit"], 0), 2);
                        // Values are rounded to two places; a null cell becomes 0.
                        for (int i = 0; i < dtTimeScale.Rows.Count; i++)
                        {
                            HistoryScadaItem item = new HistoryScadaItem();
                            item.valueTime = QuickConvert.ToStringSafe(dtTimeScale.Rows[i]["ValueTime"], "");
                            item.value = Math.Round(QuickConvert.ToDouble(dtTimeScale.Rows[i]["Value"], 0), 2);
                            result.itemList.Add(item);
                        }
                    }
                }
                // success true means the arguments were valid and the query ran, not that data was
                // found.
                result.success = true;
            }
            catch (Exception ex)
            {
                // Parse and query failures are reported here with the exception text.
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 通过历史监测数据
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public GetHistoryScadaResult GetHistoryYaLiMonitor(string stationID, string from, string to)
        {
            // Returns pressure history for one station, as raw rows for spans under two days and
            // as hourly averages otherwise, so longer ranges return fewer points.
            GetHistoryScadaResult result = new GetHistoryScadaResult();
            try
            {
                if (string.IsNullOrWhiteSpace(stationID))
                {
                    result.success = false;
                    result.message = "没有传递站点ID";
                    return result;
                }
                if (string.IsNullOrWhiteSpace(from) || string.IsNullOrWhiteSpace(to))
                {
                    result.success = false;
                    result.message = "时间参数缺失";
                    return result;
                }
                string sql = "";
                // Only "day" takes the raw branch; "week", "month" and "year" all use hourly
                // averages.
                if(GetTimeScale(from, to) == "day")
                {
                    result.minPeriod = "mm";
                    // Raw readings joined with unit and limits per row; the item loop reads the
                    // ValueTime and Value columns of HIS through a.*.
                    sql = @"select a.*,d.Unit,b.UpLimit,b.LowLimit from HIS a,Sensor b,
                                    Station c,SensorType d where a.SensorID=b.ID and b.SensorTypeID=d.ID and b.StationID=
                                    c.ID and c.ID={0} and d.Name='{1}' and a.valueTime >= '{2}' and a.valueTime <= '{3}' order by ValueTime";
                }
                else
                {
                    // Same hour-bucket rebuild and averaging as in GetHistoryContrastYaLiMonitor,
                    // without the single-hour filter.
                    result.minPeriod = "hh";
                    sql = @"select CONVERT(datetime,CAST(YEAR(a.ValueTime) as varchar(10))+'-'
                                    +CAST(MONTH(a.ValueTime) as varchar(10))+'-'+CAST(DAY(a.ValueTime) as varchar(10))+' '
                                    +CAST(DATEPART(HH,a.ValueTime) as varchar(10))+':00:00',120) as ValueTime, 
                                    AVG(a.Value) as Value,MAX(d.Unit) as Unit,MAX(b.UpLimit) as UpLimit,
                                    MAX(b.LowLimit) as LowLimit from HIS a,Sensor b,Station c,SensorType d where a.SensorID=
                                    b.ID and b.SensorTypeID=d.ID and b.StationID=c.ID and c.ID={0} and d.Name='{1}' and 
                                    a.valueTime >= '{2}' and a.valueTime <= '{3}' GROUP BY YEAR(a.ValueTime),MONTH(a.ValueTime),
                                    DAY(a.ValueTime),DATEPART(HH,a.ValueTime) order by ValueTime";
                }
                // Both templates use the same four placeholders, so one Format call serves either
                // branch.
                sql = string.Format(sql, int.Parse(stationID), "压力", EscapeSqlText(from), EscapeSqlText(to));

                DataTable dtTimeScale = GetScadaTable(sql);
                if(dtTimeScale != null)
                {
                    if(dtTimeScale.Rows.Count > 0)
                    {
                        // Unit and limits are read once from the first row and kept at result
                        // level rather than per item.
                        result.unit = CityServer.DalriTra.util.QuickConvert.ToStringSafe(dtTimeScale.Rows[0]["Unit"], "");
                        result.upLimit = Math.Round(QuickConvert.ToDouble(dtTimeScale.Rows[0]["UpLimit"], 0), 2);
                        result.lowLimit = Math.Round(QuickConvert.ToDouble(dtTimeScale.Rows[0]["LowLimit"], 0), 2);
                        for (int i = 0; i < dtTimeScale.Rows.Count; i++)
                        {
                            HistoryScadaItem item = new HistoryScadaItem();
                            item.valueTime = QuickConvert.ToStringSafe(dtTimeScale.Rows[i]["ValueTime"], "");
                            item.value = Math.Round(QuickConvert.ToDouble(dtTimeScale.Rows[i]["Value"], 0), 2);
                            result.itemList.Add(item);
                        }
                    }
                }
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 通过历史监测数据——已废弃
        /// </summary>
        /// <param name="stationID"></param>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public GetHistorySensorValueList GetHistoryYaLiMonitor_old(string stationID, string from, string to)
        {
            // Builds pressure series from Random values in [0, 3) instead of a query, for all four
            // stations when stationID is blank or for one station otherwise.
            GetHistorySensorValueList result = new GetHistorySensorValueList();
            try
            {
                // Called before any argument check, so a missing from or to throws here and is
                // reported by the catch.
                string timeScale = GetTimeScale(from, to);

                DateTime fromDate = Convert.ToDateTime(from);
                DateTime toDate = Convert.ToDateTime(to);

                // One Random per call, shared by every series, so the stations get different
                // values at the same time step.
                Random ra = new Random();
                // A blank stationID fills four series, each with the same timestamps.
                if (string.IsNullOrWhiteSpace(stationID)) //没有stationID参数则传递所有压力站的数据
                {
                    #region 默认传递压力站的数据
                    HistorySensorValue hsv1 = new HistorySensorValue(); //公共服务中心
                    hsv1.stationName = "公共服务中心";
                    hsv1.unit = "MPa";
                    HistorySensorValue hsv2 = new HistorySensorValue(); //中生大道
                    hsv2.stationName = "中生大道";
                    hsv2.unit = "MPa";
                    HistorySensorValue hsv3 = new HistorySensorValue(); //中新大道
                    hsv3.stationName = "中新大道";
                    hsv3.unit = "MPa";
                    HistorySensorValue hsv4 = new HistorySensorValue(); //静湖西路
                    hsv4.stationName = "静湖西路";
                    hsv4.unit = "MPa";

                    // "day" steps every 5 minutes, "week" every hour, and "month" and "year" both
                    // fall to daily steps; e.g. a span of one day at 5 minutes gives 288 points
                    // per station.
                    if (timeScale == "day")//间隔5分钟
                    {
                        result.minPeriod = "mm";
                        // The end time is exclusive, so a point lands exactly on toDate only if
                        // the loop skips over it; from after to gives empty lists.
                        for (DateTime d = fromDate; d < toDate; d = d.AddMinutes(5))
                        {
                            //公共服务中心
                            HistoryScadaItem item1 = new HistoryScadaItem();
                            item1.valueTime = QuickConvert.ToStringSafe(d, "");
                            // NextDouble is in [0, 1), so values lie in [0, 3) before rounding to
                            // two places.
                            item1.value = Math.Round(ra.NextDouble() * 3, 2);
                            //中生大道
                            HistoryScadaItem item2 = new HistoryScadaItem();
                            item2.valueTime = QuickConvert.ToStringSafe(d, "");
                            item2.value = Math.Round(ra.NextDouble() * 3, 2);
                            //中新大道
                            HistoryScadaItem item3 = new HistoryScadaItem();
                            item3.valueTime = QuickConvert.ToStringSafe(d, "");
                            item3.value = Math.Round(ra.NextDouble() * 3, 2);
                            //静湖西路
                            HistoryScadaItem item4 = new HistoryScadaItem();
                            item4.valueTime = QuickConvert.ToStringSafe(d, "");
                            item4.value = Math.Round(ra.NextDouble() * 3, 2);

                            hsv1.list.Add(item1);
                            hsv2.list.Add(item2);
                            hsv3.list.Add(item3);
                            hsv4.list.Add(item4);
                        }
                    }
                    else if (timeScale == "week")//间隔1小时
                    {
                        result.minPeriod = "hh";
                        for (DateTime d = fromDate; d < toDate; d = d.AddHours(1))
                        {
                            //公共服务中心
                            HistoryScadaItem item1 = new HistoryScadaItem();
                            item1.valueTime = QuickConvert.ToStringSafe(d, "");
                            item1.value = Math.Round(ra.NextDouble() * 3, 2);
                            //中生大道
                            HistoryScadaItem item2 = new HistoryScadaItem();
                            item2.valueTime = QuickConvert.ToStringSafe(d, "");
                            item2.value = Math.Round(ra.NextDouble() * 3, 2);
                            //中新大道
                            HistoryScadaItem item3 = new HistoryScadaItem();
                            item3.valueTime = QuickConvert.ToStringSafe(d, "");
                            item3.value = Math.Round(ra.NextDouble() * 3, 2);
                            //静湖西路
                            HistoryScadaItem item4 = new HistoryScadaItem();
                            item4.valueTime = QuickConvert.ToStringSafe(d, "");
                            item4.value = Math.Round(ra.NextDouble() * 3, 2);

                            hsv1.list.Add(item1);
                            hsv2.list.Add(item2);
                            hsv3.list.Add(item3);
                            hsv4.list.Add(item4);
                        }
                    }
                    else //间隔1天
                    {
                        result.minPeriod = "DD";
                        for (DateTime d = fromDate; d < toDate; d = d.AddDays(1))
                        {
                            //公共服务中心
                            HistoryScadaItem item1 = new HistoryScadaItem();
                            item1.valueTime = QuickConvert.ToStringSafe(d, "");
                            item1.value = Math.Round(ra.NextDouble() * 3, 2);
                            //中生大道
                            HistoryScadaItem item2 = new HistoryScadaItem();
                            item2.valueTime = QuickConvert.ToStringSafe(d, "");
                            item2.value = Math.Round(ra.NextDouble() * 3, 2);
                            //中新大道
                            HistoryScadaItem item3 = new HistoryScadaItem();
                            item3.valueTime = QuickConvert.ToStringSafe(d, "");
                            item3.value = Math.Round(ra.NextDouble() * 3, 2);
                            //静湖西路
                            HistoryScadaItem item4 = new HistoryScadaItem();
                            item4.valueTime = QuickConvert.ToStringSafe(d, "");
                            item4.value = Math.Round(ra.NextDouble() * 3, 2);

                            hsv1.list.Add(item1);
                            hsv2.list.Add(item2);
                            hsv3.list.Add(item3);
                            hsv4.list.Add(item4);
                        }
                    }

                    HistorySensorValue[] hsvs = new HistorySensorValue[]
                    {
                        hsv1,hsv2,hsv3,hsv4
                    };
                    result.list.AddRange(hsvs);
                    #endregion //默认传递压力站的数据
                }
                else
                {
                    #region 传递指定压力站的数据
                    string stationName = "";
                    // IDs other than "1" to "4" leave stationName empty but still build a series.
                    if (stationID == "1")
                    {
                        stationName = "公共服务中心";
                    }
                    else if (stationID == "2")
                    {
                        stationName = "中生大道";
                    }
                    else if (stationID == "3")
                    {
                        stationName = "中新大道";
                    }
                    else if (stationID == "4")
                    {
                        stationName = "静湖西路";
                    }
                    // The single-station branch returns one series in list, using the same
                    // stepping rules as the all-station branch.
                    HistorySensorValue hsv = new HistorySensorValue();
                    hsv.stationName = stationName;
                    hsv.unit = "MPa";

                    if (timeScale == "day")//间隔5分钟
                    {
                        result.minPeriod = "mm";
                        for (DateTime d = fromDate; d < toDate; d = d.AddMinutes(5))
                        {
                            HistoryScadaItem item = new HistoryScadaItem();
                            item.valueTime = QuickConvert.ToStringSafe(d,"");
                            item.value = Math.Round(ra.NextDouble() * 3, 2);

                            hsv.list.Add(item);
                        }
                    }
                    else if (timeScale == "week")//间隔1小时
                    {
                        result.minPeriod = "hh";
                        for (DateTime d = fromDate; d < toDate; d = d.AddHours(1))
                        {
                            HistoryScadaItem item = new HistoryScadaItem();
                            item.valueTime = QuickConvert.ToStringSafe(d, "");
                            item.value = Math.Round(ra.NextDouble() * 3, 2);

                            hsv.list.Add(item);
                        }
                    }
                    else //间隔1天
                    {
                        result.minPeriod = "DD";
                        for (DateTime d = fromDate; d < toDate; d = d.AddDays(1))
                        {
                            HistoryScadaItem item = new HistoryScadaItem();
                            item.valueTime = QuickConvert.ToStringSafe(d, "");
                            item.value = Math.Round(ra.NextDouble() * 3, 2);

                            hsv.list.Add(item);
                        }
                    }

                    result.list.Add(hsv);
                    #endregion //传递指定压力站的数据
                }
                // The unit is set at result level as well as on each series.
                result.unit = "MPa";
                result.success = true;
            }
            catch (Exception ex)
            {
                result.success = false;
                result.message = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Returns a two-decimal number in [min, max) as text. Next(max) plus a fraction gives a
        /// value in [0, max), and the remainder by (max - min) shifted by min moves it into range;
        /// e.g. min 120, max 170: 163.4 % 50 = 13.4, plus 120 gives 133.4.
        /// </summary>
        public string GetRandomNumber(int min, int max)
        {
            // Seeded from the current millisecond, so the seed only ranges over 0–999.
            Random ra = new Random(DateTime.Now.Millisecond);
            // Next(max) throws when max is negative; with max 0 it returns 0.
            double num = ra.Next(max) + ra.NextDouble();
            // When min equals max the divisor is zero and the double remainder is NaN, which
            // prints as NaN.
            num = min + num % (max - min);
            return Math.Round(num, 2).ToString();
        }

        /// <summary>
        /// Two fixed stations with map coordinates and fixed sensor IDs; only lastValue changes
        /// between calls, drawn from GetRandomNumber with a range per sensor.
        /// </summary>
        public List<StationLeakData> GetLeakSensors()
        {
            List<StationLeakData> list = new List<StationLeakData>();
            // Station 2 carries sensors 4, 5 and 6 for pressure, instantaneous flow and cumulative
            // flow.
            StationLeakData sd1 = new StationLeakData();
            sd1.stationID = 2;
            sd1.stationName = "中生大道";
            sd1.x = 146462.5070;
            sd1.y = 301154.0760;
            // Pressure is drawn from [0, 2) here and from [0, 3) for the second station.
            sd1.yali = new CommonSensorValueVO()
            {
                sensorID = "4",
                sensorName = "压力",
                stationName = "中生大道",
                stationID = "2",
                unit = "Mpa",
                lastValue = GetRandomNumber(0, 2)
            };
            sd1.ssll = new CommonSensorValueVO()
            {
                sensorID = "5",
                sensorName = "瞬时流量",
                stationName = "中生大道",
                stationID = "2",
                unit = "m³/h",
                lastValue = GetRandomNumber(120, 170)
            };
            sd1.ljll = new CommonSensorValueVO()
            {
                sensorID = "6",
                sensorName = "累计流量",
                stationName = "中生大道",
                stationID = "2",
                unit = "m³",
                lastValue = GetRandomNumber(147283, 175623)
            };

            // Station 3 carries sensors 7, 8 and 9 in the same roles as station 2.
            StationLeakData sd2 = new StationLeakData();
            sd2.stationID = 3;
            sd2.stationName = "中心大道1号";
            sd2.x = 147783.3097;
            sd2.y = 299067.0388;
            sd2.yali = new CommonSensorValueVO()
            {
                sensorID = "7",
                sensorName = "压力",
                stationName = "中心大道1号",
                stationID = "3",
                unit = "Mpa",
                lastValue = GetRandomNumber(0,3)
            };
            sd2.ssll = new CommonSensorValueVO()
            {
                sensorID = "8",
                sensorName = "瞬时流量",
                stationName = "中心大道1号",
                stationID = "3",
                unit = "m³/h",
                lastValue = GetRandomNumber(130, 180)
            };
            sd2.ljll = new CommonSensorValueVO()
            {
                sensorID = "9",
                sensorName = "累计流量",
                stationName = "中心大道1号",
                stationID = "3",
                unit = "m³",
                lastValue = GetRandomNumber(10000, 139472)
            };
            // The list order is fixed: station 2, then station 3.
            list.Add(sd1);
            list.Add(sd2);
            return list;
        }
        #endregion IREST Members
    }

    #endregion //服务实现
}
