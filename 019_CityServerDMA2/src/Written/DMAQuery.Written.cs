/*
 * Builds the district-metering-area (DMA) reports and lookups from three connections: DMA for area
 * and mount tables, SCADA for sensors and their readings, and usercharge for water meters. The
 * flow queries all go through AreaFlowSensors, which turns an area's inlet and outlet mounts into
 * signed flow sensors, and AreaHourFlows, which sums those sensors' hourly values. The daily,
 * hourly and chart queries reshape those sums. Areas and AreaItem serve every area list, and
 * AreaPos supplies the boundary that the station and meter searches test points against. Errors
 * either become exceptions in the flow helpers or a "-1001"-style status in the Results-returning
 * calls.
 */
using CityServer.DMA2.SupportClasses;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace CityServer.DMA2.DAL
{
    /// <summary>
    /// The queries of the contract and the flow helpers that DMAQuery calls without holding them, written
    /// from their callers and from the part's tables: an area's flow is the hourly values (HourCacheData)
    /// of the instantaneous-flow sensors (DataKind 瞬时流量) of the stations mounted at its inlets and
    /// outlets (CIV_DMA2_AREA_SENSOR.MeterPosition 入口/出口), an outlet's counted negative, as
    /// EvaluationOper.GetFlowAmountByDayOld reads them.
    /// </summary>
    public partial class DMAQuery
    {
        /// <summary>
        /// Wraps a value as a named parameter. A null becomes DBNull because ADO.NET treats a
        /// parameter whose Value is null as not supplied, not as SQL NULL.
        /// </summary>
        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>The area's flow sensors and their sign (inlet 1, outlet -1).</summary>
        internal static Dictionary<string, int> AreaFlowSensors(string areaId)
        {
            // Keyed by sensor ID, so a sensor reached through more than one mount keeps the sign
            // of the last mount row read.
            Dictionary<string, int> sensors = new Dictionary<string, int>();
            string errMsg;
            // Only inlet and outlet mounts count; every other MeterPosition is filtered out here
            // and never contributes to area flow.
            DataTable mounts = DataBaseHelper.ExecuteDataTable("select StationId,MeterPosition from CIV_DMA2_AREA_SENSOR where AreaId=@areaID and (MeterPosition='入口' or MeterPosition='出口')",
                DMA, new[] { P("@areaID", areaId) }, out errMsg);
            // A database error becomes an exception, so every flow query built on this helper
            // fails rather than returning partial sums.
            if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            foreach (DataRow mount in mounts.Rows)
            {
                // Looks in SCADA for each mounted station's sensors whose data kind is
                // instantaneous flow. A station with several such sensors contributes each of them
                // with the same sign.
                DataTable flows = DataBaseHelper.ExecuteDataTable("select A.ID from Sensor A join SensorType B on A.SensorTypeID = B.ID join DataKind C on B.DataKindID = C.ID where C.Name = '瞬时流量' and A.StationID = @stationID",
                    SCADA, new[] { P("@stationID", DBTool.ToString(mount["StationId"])) }, out errMsg);
                if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
                foreach (DataRow flow in flows.Rows)
                {
                    // Outlets subtract and everything else adds. Example: an inlet reading 120.5
                    // and an outlet reading 20 later sum to a net 100.5.
                    sensors[DBTool.ToString(flow["ID"])] = DBTool.ToString(mount["MeterPosition"]) == "出口" ? -1 : 1;
                }
            }
            // Empty when the area has no inlet or outlet station, or none of its stations carries
            // a flow sensor.
            return sensors;
        }

        /// <summary>The area's flow in each hour from..to (exclusive), keyed by the hour's start.</summary>
        private static SortedDictionary<DateTime, double> AreaHourFlows(string areaId, DateTime from, DateTime to)
        {
            // A SortedDictionary keeps the hours in time order, which the callers rely on when
            // they pick the first of equal values.
            SortedDictionary<DateTime, double> hours = new SortedDictionary<DateTime, double>();
            Dictionary<string, int> sensors = AreaFlowSensors(areaId);
            // Without sensors the IN list would be empty and the SQL invalid, so return no hours
            // instead.
            if (sensors.Count == 0) return hours;
            // One numbered parameter per sensor (@s0, @s1, ...), so the IN list is built from
            // parameter names rather than sensor IDs.
            List<SqlParameter> ps = sensors.Keys.Select((id, i) => P("@s" + i, id)).ToList();
            string inList = string.Join(",", ps.Select(p => p.ParameterName));
            // Both bounds are sent as full date-time strings. The window is half-open (PT>=from
            // and PT<to), so a whole day is day 00:00 up to the next day's 00:00.
            ps.Add(P("@from", from.ToString("yyyy-MM-dd HH:mm:ss")));
            ps.Add(P("@to", to.ToString("yyyy-MM-dd HH:mm:ss")));
            string errMsg;
            // A database error becomes an exception for the flow callers.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select SensorID,PT,PV from HourCacheData where SensorID in (" + inList + ") and PT>=@from and PT<@to", SCADA, ps.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                DateTime pt = Convert.ToDateTime(dr["PT"]);
                // Truncates the reading time to its hour. Example: 08:15 maps to 08:00, so all of
                // an hour's readings fall under one key.
                DateTime hour = pt.Date.AddHours(pt.Hour);
                // Multiplies by the sensor's sign from AreaFlowSensors. The lookup cannot miss,
                // because the query only asked for those sensor IDs.
                double v = DBTool.ToDouble(dr["PV"]) * sensors[DBTool.ToString(dr["SensorID"])];
                // Adds to the hour's running total. Example: inlet 120.5 and outlet 20 at 08:00
                // give hours[08:00] = 100.5.
                hours[hour] = (hours.ContainsKey(hour) ? hours[hour] : 0) + v;
            }
            return hours;
        }

        /// <summary>The area's flow of each hour of the day, keyed "HH时" (the hours without readings left out).</summary>
        public Dictionary<string, double> QueryDMATimeFlow(string areaId, string date)
        {
            // Only the date part of the input is used; any time in it is dropped.
            DateTime day = Convert.ToDateTime(date).Date;
            // Converts keys to "HH时" labels such as "08时" and rounds values to 2 decimals. Hours
            // with no readings have no key at all.
            return AreaHourFlows(areaId, day, day.AddDays(1)).ToDictionary(h => h.Key.ToString("HH") + "时", h => Math.Round(h.Value, 2));
        }

        /// <summary>Each day's mean, largest and least night (BaseParam's MNF hours) hourly flow of the area.</summary>
        public List<DailyFlowData> QueryDMADailyFlow(string areaId, string from, string to)
        {
            List<DailyFlowData> days = new List<DailyFlowData>();
            // The night window is taken from the hour of BaseParam's MNF times. When they are
            // blank the defaults are 0 and 23, so the minimum is searched over the whole day.
            int mnfStart = string.IsNullOrWhiteSpace(BaseParam.StartMNFTime) ? 0 : DateTime.Parse(BaseParam.StartMNFTime).Hour;
            int mnfEnd = string.IsNullOrWhiteSpace(BaseParam.EndMNFTime) ? 23 : DateTime.Parse(BaseParam.EndMNFTime).Hour;
            // Both ends are inclusive: from 2024-05-01 to 2024-05-03 runs three days. One hourly
            // query is made per day.
            for (DateTime day = Convert.ToDateTime(from).Date; day <= Convert.ToDateTime(to).Date; day = day.AddDays(1))
            {
                SortedDictionary<DateTime, double> hours = AreaHourFlows(areaId, day, day.AddDays(1));
                // Days with no readings are left out of the list rather than reported as zeros.
                if (hours.Count == 0) continue;
                // Sorts the night hours by flow, so night[0] is the minimum. The bounds are
                // inclusive: a window of 02:00 to 04:00 checks hours 2, 3 and 4. A window that
                // wraps past midnight, such as 23 to 4, matches no hour, so mnfFlow and mnfTime
                // become 0.
                var night = hours.Where(h => h.Key.Hour >= mnfStart && h.Key.Hour <= mnfEnd).OrderBy(h => h.Value).ToList();
                // The sort is stable and the hours come in time order, so on equal maxima the
                // earliest hour is the one reported as mdfTime.
                var max = hours.OrderByDescending(h => h.Value).First();
                days.Add(new DailyFlowData
                {
                    date = day.ToString("yyyy-MM-dd"),
                    avgFlow = Math.Round(hours.Values.Average(), 2),
                    maxFlow = Math.Round(max.Value, 2),
                    mdfTime = max.Key.Hour,
                    mnfFlow = night.Count > 0 ? Math.Round(night[0].Value, 2) : 0,
                    mnfTime = night.Count > 0 ? night[0].Key.Hour : 0
                });
            }
            return days;
        }

        /// <summary>Each day's use of the area (its hourly flows over an hour): in the day hours (BaseParam's day range), the rest, and the whole.</summary>
        public List<DailyUseData> QueryDMADailyUse(string areaId, string from, string to)
        {
            List<DailyUseData> days = new List<DailyUseData>();
            // The day period starts at BaseParam's StartTimeOfDay, or at midnight when that is
            // blank.
            TimeSpan dayStart = string.IsNullOrWhiteSpace(BaseParam.StartTimeOfDay) ? TimeSpan.Zero : TimeSpan.Parse(BaseParam.StartTimeOfDay);
            // A blank end becomes a full day (24:00), so every hour counts as day use and nightUse
            // stays 0.
            TimeSpan dayEnd = string.IsNullOrWhiteSpace(BaseParam.EndTimeOfDay) ? TimeSpan.FromDays(1) : TimeSpan.Parse(BaseParam.EndTimeOfDay);
            for (DateTime day = Convert.ToDateTime(from).Date; day <= Convert.ToDateTime(to).Date; day = day.AddDays(1))
            {
                // Unlike QueryDMADailyFlow, each day gets an entry even when it has no readings;
                // its uses are simply 0.
                DailyUseData use = new DailyUseData { date = day.ToString("yyyy-MM-dd") };
                foreach (var h in AreaHourFlows(areaId, day, day.AddDays(1)))
                {
                    // An hour is day use when its start is in [dayStart, dayEnd), otherwise night
                    // use. Example: with 06:00 and 22:00, hours 06 through 21 are day and 22, 23
                    // and 00–05 are night.
                    if (h.Key.TimeOfDay >= dayStart && h.Key.TimeOfDay < dayEnd) use.dayUse += h.Value; else use.nightUse += h.Value;
                }
                use.dayUse = Math.Round(use.dayUse, 2);
                use.nightUse = Math.Round(use.nightUse, 2);
                // The total is the sum of the two already rounded parts, so it always equals
                // dayUse + nightUse as shown.
                use.totalUse = Math.Round(use.dayUse + use.nightUse, 2);
                days.Add(use);
            }
            return days;
        }

        /// <summary>
        /// index 0: the area's (or with SensorId, that sensor's) flow of each hour, keyed "HH时", on each day
        /// (showDate's comma-separated days, else dayFrom..dayTo); otherwise each day's supply (mean flow × 24).
        /// </summary>
        public Dictionary<string, Dictionary<string, double>> GetAreaFlowData(string areaID, string dayFrom, string dayTo, string SensorId, string index, string showDate)
        {
            Dictionary<string, Dictionary<string, double>> result = new Dictionary<string, Dictionary<string, double>>();
            List<DateTime> days = new List<DateTime>();
            // A non-empty showDate wins over the range. Its comma-separated dates are taken in the
            // given order and duplicates are kept.
            if (!string.IsNullOrWhiteSpace(showDate))
                days = showDate.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(d => Convert.ToDateTime(d).Date).ToList();
            else
                for (DateTime d = Convert.ToDateTime(dayFrom).Date; d <= Convert.ToDateTime(dayTo).Date; d = d.AddDays(1)) days.Add(d);
            foreach (DateTime day in days)
            {
                string date = day.ToString("yyyy-MM-dd");
                Dictionary<string, double> hours;
                // Without a sensor, uses the signed area sum. With one, reads that sensor's own
                // values with no inlet or outlet sign.
                if (string.IsNullOrWhiteSpace(SensorId))
                {
                    hours = QueryDMATimeFlow(areaID, date);
                }
                else
                {
                    string errMsg;
                    // The window bounds are plain dates, for example from 2024-05-01 up to (not
                    // including) 2024-05-02.
                    DataTable dt = DataBaseHelper.ExecuteDataTable("select PT,PV from HourCacheData where SensorID=@id and PT>=@from and PT<@to order by PT", SCADA,
                        new[] { P("@id", SensorId), P("@from", date), P("@to", day.AddDays(1).ToString("yyyy-MM-dd")) }, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
                    hours = new Dictionary<string, double>();
                    // Readings are ordered by PT, so when several fall in the same hour the last
                    // one overwrites the earlier ones under that "HH时" key.
                    foreach (DataRow dr in dt.Rows) hours[Convert.ToDateTime(dr["PT"]).ToString("HH") + "时"] = Math.Round(DBTool.ToDouble(dr["PV"]), 2);
                }
                // For "0" the result is pivoted to hour → date → value. Example: two days produce
                // result["08时"]["2024-05-01"] and result["08时"]["2024-05-02"].
                if (index == "0")
                {
                    foreach (var h in hours)
                    {
                        if (!result.ContainsKey(h.Key)) result[h.Key] = new Dictionary<string, double>();
                        result[h.Key][date] = h.Value;
                    }
                }
                else if (hours.Count > 0)
                {
                    if (!result.ContainsKey("供水量")) result["供水量"] = new Dictionary<string, double>();
                    // Any other index gives one "供水量" row whose value per date is the mean hourly
                    // value × 24. Example: a mean of 50 gives 1200. Days without readings are
                    // skipped.
                    result["供水量"][date] = Math.Round(hours.Values.Average() * 24, 2);
                }
            }
            return result;
        }

        /// <summary>The now flow of each area (comma-separated IDs): its flow sensors' last values (SensorRealTime), an outlet's negative, and the first one's ID.</summary>
        public Dictionary<string, Dictionary<string, double>> GetAreaNowFlow(string areas)
        {
            Dictionary<string, Dictionary<string, double>> result = new Dictionary<string, Dictionary<string, double>>();
            // A null or empty list yields an empty result. Duplicate IDs are recomputed and the
            // last result overwrites.
            foreach (string area in (areas ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // "real" accumulates the signed flow. "sensor" holds the numeric form of the first
                // sensor ID that had a value, and stays 0 when none had one.
                Dictionary<string, double> now = new Dictionary<string, double> { { "real", 0 }, { "sensor", 0 } };
                foreach (var sensor in AreaFlowSensors(area))
                {
                    string errMsg;
                    object value = DataBaseHelper.ExecuteScalar("select LastValue from SensorRealTime where SensorID=@id", SCADA, new[] { P("@id", sensor.Key) }, out errMsg);
                    // Sensors without a real-time row or with a NULL value are skipped, so they
                    // neither add to the sum nor set "sensor".
                    if (value == null || value == DBNull.Value) continue;
                    if (now["sensor"] == 0) now["sensor"] = DBTool.ToDouble(sensor.Key);
                    // Rounds after every addition, so the stored figure is the running sum rounded
                    // to 2 decimals at each step.
                    now["real"] = Math.Round(now["real"] + DBTool.ToDouble(value) * sensor.Value, 2);
                }
                result[area] = now;
            }
            return result;
        }

        /// <summary>
        /// Maps one CIV_DMA2_AREA row to a DMAreaItem. ParentName and childNum are read only when
        /// the select produced them, so rows from other selects on the table can be mapped too.
        /// isDMAArea and IsDMA both come from ISDMAArea.
        /// </summary>
        private static DMAreaItem AreaItem(DataRow dataRow)
        {
            return new DMAreaItem()
            {
                ID = DBTool.ToString(dataRow["ID"]),
                parentId = DBTool.ToString(dataRow["ParentId"]),
                parentName = dataRow.Table.Columns.Contains("ParentName") ? DBTool.ToString(dataRow["ParentName"]) : null,
                blSite = DBTool.ToString(dataRow["blSite"]),
                areaName = DBTool.ToString(dataRow["AreaName"]),
                areaLevel = DBTool.ToString(dataRow["AreaLevel"]),
                areaPos = DBTool.ToString(dataRow["AreaPos"]),
                areaChargeMan = DBTool.ToString(dataRow["AreaChargeMan"]),
                areaState = DBTool.ToString(dataRow["AreaState"]),
                startTime = DBTool.ToString(dataRow["AreaBuildStartTime"]),
                endTime = DBTool.ToString(dataRow["AreaBuildEndTime"]),
                areaSize = DBTool.ToString(dataRow["AreaSize"]),
                areaUserCount = DBTool.ToInt(dataRow["AreaUserCount"]),
                areaLineLen = DBTool.ToDouble(dataRow["AreaLineLen"]),
                areaDMACount = DBTool.ToInt(dataRow["AreaDMACount"]),
                areaTargetLeakageRate = DBTool.ToDouble(dataRow["AreaTargetLeakageRate"]),
                areaCurLeakageRate = DBTool.ToDouble(dataRow["AreaCurLeakageRate"]),
                areaTargetProductionSaleDIff = DBTool.ToDouble(dataRow["AreaTargetProductionSaleDIff"]),
                areaCurProductionSaleDIff = DBTool.ToDouble(dataRow["AreaCurProductionSaleDIff"]),
                areaMNFMax = DBTool.ToDouble(dataRow["AreaMNFMax"]),
                areaMNFTarget = DBTool.ToDouble(dataRow["AreaMNFTarget"]),
                createMan = DBTool.ToString(dataRow["CreateMan"]),
                createManId = DBTool.ToString(dataRow["CreateManId"]),
                lastModifyMan = DBTool.ToString(dataRow["LastModifyMan"]),
                lastModifyManId = DBTool.ToString(dataRow["LastModifyManId"]),
                lastModifyTime = DBTool.ToString(dataRow["LastModifyTime"]),
                isDMAArea = DBTool.ToString(dataRow["ISDMAArea"]),
                IsDMA = DBTool.ToString(dataRow["ISDMAArea"]),
                SORT = DBTool.ToString(dataRow["SORT"]),
                business = DBTool.ToString(dataRow["BusinessOffice"]),
                childrenNum = dataRow.Table.Columns.Contains("childNum") ? DBTool.ToInt(dataRow["childNum"]) : 0
            };
        }

        /// <summary>The areas of a select on CIV_DMA2_AREA (alias t) that the roles (comma-separated, matched in blSite) may see.</summary>
        private static Results<DMAreaItem> Areas(string where, List<SqlParameter> ps, string roles)
        {
            Results<DMAreaItem> res = new Results<DMAreaItem>();
            // Joins each area to its parent for ParentName and counts its children that are not
            // deleted. Deleted rows (IsDel = 1) are excluded; a NULL IsDel counts as not deleted.
            string sql = "select t.*,p.AreaName ParentName,(select count(*) from CIV_DMA2_AREA c where c.ParentId=t.ID and (c.IsDel<>1 or c.IsDel is null)) childNum from CIV_DMA2_AREA t left join CIV_DMA2_AREA p on t.ParentId=p.ID where (t.IsDel<>1 or t.IsDel is null)" + where;
            // Empty roles mean no role filter: every area that matches `where` is returned.
            string[] sidList = string.IsNullOrEmpty(roles) ? new string[0] : roles.Split(',');
            if (sidList.Length > 0)
            {
                // A role matches when blSite contains it as a substring (LIKE '%role%'). Several
                // roles are OR-ed together, so an area visible to any one of them is included.
                sql += " and (" + string.Join(" or ", sidList.Select((r, i) => "t.blSite like @role" + i)) + ")";
                // This adds to the caller's list, so the same list instance carries the role
                // parameters afterwards.
                ps.AddRange(sidList.Select((r, i) => P("@role" + i, "%" + r + "%")));
            }
            string errMsg;
            // Orders by SORT and then by ID, so areas with the same SORT keep a fixed order.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql + " order by t.SORT,t.ID", DMA, ps.ToArray(), out errMsg);
            // On failure the error goes into the result with "-1001" and no rows, instead of
            // throwing as the flow helpers do.
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "-1001";
                return res;
            }
            foreach (DataRow dr in dt.Rows) res.getMe.Add(AreaItem(dr));
            res.totalRcdNum = res.getMe.Count;
            return res;
        }

        public Results<DMAreaItem> GetAreaData(string dmaid)
        {
            // The ID is converted with DBTool.ToInt before being bound, and the empty roles string
            // means no role filter applies.
            Results<DMAreaItem> res = Areas(" and t.ID=@id", new List<SqlParameter> { P("@id", DBTool.ToInt(dmaid)) }, "");
            // A query that succeeds but finds no row is reported as an error too, with its own
            // message, so callers see "-1001" in both cases.
            if (res.say.statusCode == "0000" && res.getMe.Count == 0)
            {
                res.say.statusCode = "-1001";
                res.say.errMsg = "区域不存在";
            }
            return res;
        }

        public Results<DMAreaItem> GetAreaDataOnLevel(string level, string parentid, string roles)
        {
            List<SqlParameter> ps = new List<SqlParameter>();
            string where = "";
            // Each filter is added only when its argument is given; with neither, every area
            // visible to the roles is returned.
            if (!string.IsNullOrWhiteSpace(level)) { where += " and t.AreaLevel=@level"; ps.Add(P("@level", DBTool.ToInt(level))); }
            if (!string.IsNullOrWhiteSpace(parentid)) { where += " and t.ParentId=@parentid"; ps.Add(P("@parentid", DBTool.ToInt(parentid))); }
            return Areas(where, ps, roles);
        }

        public Results<DMAreaItem> GetISDMAAreaData(string roles)
        {
            // Keeps only areas whose ISDMAArea is 1, after the same deletion and role filters.
            return Areas(" and t.ISDMAArea=1", new List<SqlParameter>(), roles);
        }

        public Results<string> GetAreaMaxLevel()
        {
            Results<string> res = new Results<string>();
            string errMsg;
            // Deleted areas are ignored when looking for the deepest level.
            object max = DataBaseHelper.ExecuteScalar("select max(AreaLevel) from CIV_DMA2_AREA where (IsDel<>1 or IsDel is null)", DMA, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "-1001";
                return res;
            }
            res.getMe.Add(DBTool.ToString(max));
            return res;
        }

        /// <summary>The stations mounted in the areas (comma-separated IDs), each with its mounted sensors and their last values (SensorRealTime).</summary>
        public Results<StationDataMount> QueryDMAMonitorPoint(string IDs)
        {
            Results<StationDataMount> res = new Results<StationDataMount>();
            // Each ID goes through DBTool.ToInt, and only those ints are written into the IN list
            // below.
            List<int> ids = (IDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(DBTool.ToInt).ToList();
            if (ids.Count == 0)
            {
                res.say.statusCode = "-1001";
                res.say.errMsg = "区域ID不能为空";
                return res;
            }
            string errMsg, statusCode;
            // One mount row per area/station/sensor link. Several rows can share a station, and
            // they are grouped by it below.
            DataTable mounts = DataBaseHelper.ExecuteDataTable("select * from CIV_DMA2_AREA_SENSOR where AreaId in (" + string.Join(",", ids) + ")", DMA, out errMsg);
            // Loads the station list once and matches every group against it in memory.
            List<StationData> stations = GetStation("", 0, "", out statusCode, out errMsg);
            // One monitor point per station. If the station is mounted in several of the requested
            // areas, its areaID joins the distinct area IDs with commas and meterPosition comes
            // from its first mount row.
            foreach (var group in mounts.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["StationId"])))
            {
                StationData st = stations.FirstOrDefault(s => s.ID == group.Key);
                // Stations missing from GetStation's list produce no point.
                if (st == null) continue;
                StationDataMount point = new StationDataMount
                {
                    ID = st.ID, name = st.name, stationType = st.stationType, stationNO = st.stationNO, X = st.X, Y = st.Y, address = st.address,
                    areaID = string.Join(",", group.Select(r => DBTool.ToString(r["AreaId"])).Distinct()),
                    meterPosition = DBTool.ToString(group.First()["MeterPosition"]),
                    sensor = new List<SensorData>()
                };
                // Runs one SCADA query per mount row. Each found sensor carries that mount's
                // DMASensorType, together with real-time values from SensorRealTime when present.
                foreach (DataRow mount in group)
                {
                    DataTable sensor = DataBaseHelper.ExecuteDataTable("select t.*,t1.Name as SensorType,t1.DecimalPoint,r.FirstValue,r.LastValue,r.LastTime from Sensor t left join SensorType t1 on t.SensorTypeID=t1.ID left join SensorRealTime r on r.SensorID=t.ID where t.ID=@id",
                        SCADA, new[] { P("@id", DBTool.ToString(mount["sensorId"])) }, out errMsg);
                    foreach (DataRow dr in sensor.Rows)
                    {
                        point.sensor.Add(new SensorData
                        {
                            sensorID = DBTool.ToString(dr["ID"]), name = DBTool.ToString(dr["Name"]), shortName = DBTool.ToString(dr["ShortName"]), stationID = st.ID,
                            uplimit = DBTool.ToString(dr["Uplimit"]), lowlimit = DBTool.ToString(dr["Lowlimit"]), delay = DBTool.ToString(dr["Delay"]), tipVisible = DBTool.ToString(dr["TipVisible"]),
                            sensorType = DBTool.ToString(dr["SensorType"]), decimalPoint = DBTool.ToString(dr["DecimalPoint"]), unit = DBTool.ToString(dr["Unit"]),
                            firstValue = DBTool.ToDouble(dr["FirstValue"]), lastValue = DBTool.ToDouble(dr["LastValue"]), lastTime = DBTool.ToString(dr["LastTime"]),
                            DMASensorType = DBTool.ToString(mount["DMASensorType"])
                        });
                    }
                }
                res.getMe.Add(point);
            }
            return res;
        }

        /// <summary>With ID, the sensors of that station; else the sensors mounted in the area (every area when none), each with its station's place.</summary>
        public Results<StationData> GetSensorList(string ID, string areaID)
        {
            Results<StationData> res = new Results<StationData>();
            string errMsg, statusCode;
            // Station details are joined in memory from this list. A sensor whose station is not
            // in it gets a bare StationData holding only the ID.
            List<StationData> stations = GetStation("", 0, "", out statusCode, out errMsg);
            List<DataRow> sensors = new List<DataRow>();
            // Keyed by the DataRow object itself. Each sensor query makes fresh rows, so a sensor
            // mounted twice appears twice, each row with its own mount.
            Dictionary<DataRow, DataRow> mountOf = new Dictionary<DataRow, DataRow>();
            const string sensorSql = "select t.*,t1.Name as SensorType from Sensor t left join SensorType t1 on t.SensorTypeID=t1.ID where ";
            if (!string.IsNullOrWhiteSpace(ID))
            {
                // The station branch records no mounts, so areaID, meterPosition and DMASensorType
                // come out empty for these sensors.
                sensors.AddRange(DataBaseHelper.ExecuteDataTable(sensorSql + "t.StationID=@id", SCADA, new[] { P("@id", DBTool.ToInt(ID)) }, out errMsg).Rows.Cast<DataRow>());
            }
            else
            {
                // Without an areaID, every mount row of every area is read.
                string sql = "select * from CIV_DMA2_AREA_SENSOR" + (string.IsNullOrWhiteSpace(areaID) ? "" : " where AreaId=@areaID");
                foreach (DataRow mount in DataBaseHelper.ExecuteDataTable(sql, DMA, new[] { P("@areaID", DBTool.ToInt(areaID)) }, out errMsg).Rows)
                {
                    // One SCADA query per mount row, by the mount's sensorId.
                    foreach (DataRow s in DataBaseHelper.ExecuteDataTable(sensorSql + "t.ID=@id", SCADA, new[] { P("@id", DBTool.ToString(mount["sensorId"])) }, out errMsg).Rows)
                    {
                        sensors.Add(s);
                        mountOf[s] = mount;
                    }
                }
            }
            // Only the last query's errMsg is checked here, and a failure returns the error with
            // no rows.
            if (!string.IsNullOrEmpty(errMsg))
            {
                res.say.errMsg = errMsg;
                res.say.statusCode = "-1001";
                return res;
            }
            foreach (DataRow s in sensors)
            {
                // Falls back to a StationData with only the sensor's StationID, so the name, type
                // and coordinates stay empty.
                StationData st = stations.FirstOrDefault(x => x.ID == DBTool.ToString(s["StationID"])) ?? new StationData { ID = DBTool.ToString(s["StationID"]) };
                DataRow mount = mountOf.ContainsKey(s) ? mountOf[s] : null;
                res.getMe.Add(new StationData
                {
                    ID = st.ID, name = st.name, stationType = st.stationType, X = st.X, Y = st.Y, address = st.address, type = "sensor",
                    sensorID = DBTool.ToString(s["ID"]), sensorName = DBTool.ToString(s["Name"]), sensorType = DBTool.ToString(s["SensorType"]),
                    areaID = mount == null ? "" : DBTool.ToString(mount["AreaId"]),
                    meterPosition = mount == null ? "" : DBTool.ToString(mount["MeterPosition"]),
                    DMASensorType = mount == null ? "" : DBTool.ToString(mount["DMASensorType"])
                });
            }
            res.totalRcdNum = res.getMe.Count;
            return res;
        }

        public Results<StationData> GetStationList()
        {
            Results<StationData> res = new Results<StationData>();
            string errMsg, statusCode;
            res.getMe = GetStation("", 0, "", out statusCode, out errMsg);
            res.say.statusCode = statusCode;
            res.say.errMsg = errMsg;
            res.totalRcdNum = res.getMe.Count;
            return res;
        }

        /// <summary>The area's boundary (AreaPos, {"rings":[[[x,y],...]]}), or null when it has none.</summary>
        private static string AreaPos(string areaID, out string errMsg)
        {
            // Deleted areas are not found, and the ID is converted with DBTool.ToInt.
            object pos = DataBaseHelper.ExecuteScalar("select AreaPos from CIV_DMA2_AREA where ID=@id and (IsDel<>1 or IsDel is null)", DMA, new[] { P("@id", DBTool.ToInt(areaID)) }, out errMsg);
            string area = DBTool.ToString(pos);
            // Any value without "rings" counts as no boundary, so both a missing area and an empty
            // AreaPos return null.
            return area.Contains("rings") ? area : null;
        }

        /// <summary>The stations (of a type, or all) inside the area's boundary; diff 1: only those with nothing mounted in it.</summary>
        public Results<string> GetUnbindStationInArea(string areaID, string stationType, int diff)
        {
            Results<string> res = new Results<string>();
            string errMsg, statusCode;
            string area = AreaPos(areaID, out errMsg);
            // A database error keeps its own message; otherwise the fixed message covers both no
            // area and no boundary.
            if (area == null)
            {
                res.say.statusCode = "-1001";
                res.say.errMsg = string.IsNullOrEmpty(errMsg) ? "区域不存在或没有范围" : errMsg;
                return res;
            }
            // The set of stations already mounted in this area, used to skip them when diff is 1.
            HashSet<string> mounted = new HashSet<string>(DataBaseHelper.ExecuteDataTable("select StationId from CIV_DMA2_AREA_SENSOR where AreaId=@id", DMA, new[] { P("@id", DBTool.ToInt(areaID)) }, out errMsg)
                .Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["StationId"])));
            foreach (StationData st in GetStation(areaID, diff, stationType, out statusCode, out errMsg))
            {
                // Stations without both coordinates cannot be tested against the polygon and are
                // left out.
                if (string.IsNullOrWhiteSpace(st.X) || string.IsNullOrWhiteSpace(st.Y)) continue;
                if (diff == 1 && mounted.Contains(st.ID)) continue;
                // The point goes to CommonOper.IsPolygonContainPoint as "x,y" together with the
                // boundary JSON. Only the station ID is returned.
                if (CommonOper.IsPolygonContainPoint(st.X + "," + st.Y, area)) res.getMe.Add(st.ID);
            }
            res.totalRcdNum = res.getMe.Count;
            return res;
        }

        /// <summary>The meters (用户号) inside the area's boundary; diff 1: only those not linked to it.</summary>
        public Results<string> GetUserNoInArea(string areaID, int diff)
        {
            Results<string> res = new Results<string>();
            string errMsg;
            string area = AreaPos(areaID, out errMsg);
            if (area == null)
            {
                res.say.statusCode = "-1001";
                res.say.errMsg = string.IsNullOrEmpty(errMsg) ? "区域不存在或没有范围" : errMsg;
                return res;
            }
            // Only active links (LinkState=1) count as linked.
            HashSet<string> linked = new HashSet<string>(DataBaseHelper.ExecuteDataTable("select WmUserNo from CIV_DMA2_AREA_WATERMETER where AreaId=@id and LinkState=1", usercharge, new[] { P("@id", DBTool.ToInt(areaID)) }, out errMsg)
                .Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["WmUserNo"])));
            // Reads every meter that has coordinates and tests each one; the area does not narrow
            // the query itself.
            foreach (DataRow dr in DataBaseHelper.ExecuteDataTable("select 用户号,X,Y from WaterMeterInfo where X is not null and Y is not null", usercharge, out errMsg).Rows)
            {
                string no = DBTool.ToString(dr["用户号"]);
                // With diff 1, meters already actively linked to this area are skipped, leaving
                // only unlinked ones inside the boundary.
                if (diff == 1 && linked.Contains(no)) continue;
                if (CommonOper.IsPolygonContainPoint(DBTool.ToDouble(dr["X"]) + "," + DBTool.ToDouble(dr["Y"]), area)) res.getMe.Add(no);
            }
            res.totalRcdNum = res.getMe.Count;
            return res;
        }

        /// <summary>Pages through the meters actively linked to the area (the complement of GetUsersTree), optionally by a part of their number, name or address.</summary>
        public Results<UserData> GetUsersMount(string areaID, string pageIndex, string pageSize, string info)
        {
            string errMsg = "";
            Results<UserData> result = new Results<UserData>();
            List<SqlParameter> listParam = new List<SqlParameter>();
            // Unlike the other queries, areaID is bound as the raw string, with null turned into
            // "".
            listParam.Add(new SqlParameter("@areaID", areaID ?? ""));
            string sql = "select t1.* from WaterMeterInfo t1 join [CIV_DMA2_AREA_WATERMETER] t2 on t1.OID =t2.LinkId where t2.[AreaId]=@areaID and t2.LinkState=1";
            if (!string.IsNullOrWhiteSpace(info))
            {
                // One @info parameter, wrapped in %...%, is matched against meter number, name or
                // address.
                sql += " and (用户号 like @info or 用户名 like @info or 用户地址 like @info)";
                listParam.Add(new SqlParameter("@info", "%" + info + "%"));
            }
            // The count runs on the filtered, unpaged SQL. Its failure is reported as "-0001",
            // distinct from "-0002" for the row query.
            int recordCount = DataBaseHelper.GetRecordCount(sql, usercharge, listParam.ToArray(), out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "-0001";
                return result;
            }
            // With no matching meters the result comes back with no rows and totalRcdNum left
            // unset.
            if (recordCount < 1) return result;
            result.totalRcdNum = recordCount;
            // Paging applies only when both pageIndex and pageSize are given; otherwise every
            // matching meter is returned.
            if (!string.IsNullOrWhiteSpace(pageIndex) && !string.IsNullOrWhiteSpace(pageSize))
            {
                // Page bounds are 1-based. Example: pageSize 20 and pageIndex 3 give start 41 and
                // end 61, passed to GetPagedQuerySql2 ordered by OID.
                int start = DBTool.ToInt(pageSize) * (DBTool.ToInt(pageIndex) - 1) + 1;
                int end = DBTool.ToInt(pageSize) * DBTool.ToInt(pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "OID", start, end, true);
            }
            DataTable dtAll = DataBaseHelper.ExecuteDataTable(sql, usercharge, listParam.ToArray(), out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                result.say.errMsg = errMsg;
                result.say.statusCode = "-0002";
                return result;
            }
            foreach (DataRow dr in dtAll.Rows)
            {
                result.getMe.Add(new UserData()
                {
                    index = dtAll.Columns.Contains("r") ? DBTool.ToString(dr["r"]) : "",
                    OID = DBTool.ToString(dr["OID"]),
                    UserNo = DBTool.ToString(dr["用户号"]),
                    GISLinkKey = DBTool.ToString(dr["sys_GISLinkKey"]),
                    UserName = DBTool.ToString(dr["用户名"]),
                    TelMan = DBTool.ToString(dr["联系人"]),
                    TelPhone = DBTool.ToString(dr["主要联系电话"]),
                    TelPhone2 = DBTool.ToString(dr["备用联系电话"]),
                    UserWMState = DBTool.ToString(dr["用户状态"]),
                    UserNature = DBTool.ToString(dr["用户类型"]),
                    UserNatureID = DBTool.ToString(dr["用户类型ID"]),
                    WMFactor = DBTool.ToString(dr["水表厂家"]),
                    WMType = DBTool.ToString(dr["水表类型"]),
                    WMCaliber = DBTool.ToString(dr["水表口径"]),
                    WMAddr = DBTool.ToString(dr["用户地址"]),
                    WMBookNo = DBTool.ToString(dr["水表号"]),
                    WMBarCode = DBTool.ToString(dr["水表条形码"]),
                    WMSteelSealNumber = DBTool.ToString(dr["水表钢印号"]),
                    MeterReadingType = DBTool.ToString(dr["抄表方式"]),
                    X = DBTool.ToDouble(dr["X"]),
                    Y = DBTool.ToDouble(dr["Y"]),
                    MeterReadingTypeID = DBTool.ToString(dr["抄表方式ID"]),
                    MeterReadingCycle = DBTool.ToString(dr["抄表周期"]),
                    InstallDateTime = DBTool.ToString(dr["装表日期"]),
                    OpenDateTime = DBTool.ToString(dr["通水日期"]),
                    CancleDateTime = DBTool.ToString(dr["停用日期"]),
                    BusinessOffice = DBTool.ToString(dr["所属营业所"]),
                    Lon = DBTool.ToDouble(dr["Lon"]),
                    Lat = DBTool.ToDouble(dr["Lat"]),
                    isChecked = 1
                });
            }
            return result;
        }

        /// <summary>The pipe network ids and layers it is asked about ("jiangan.4", "街道") are named by no file of the tree: not yet written.</summary>
        public Dictionary<string, double> GetAreaLineLen(Stream stream)
        {
            throw new System.ServiceModel.Web.WebFaultException(System.Net.HttpStatusCode.NotImplemented);
        }
    }
}
