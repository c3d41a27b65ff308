/*
 * Serves the SCADA monitoring endpoints from the SCADA tables: option lists, station and sensor
 * states, the pump, water quality, pressure, booster, flow, factory and remote meter monitors,
 * supply totals, sensor limits and the KingScada broker's tags. Most reads build a parameterised
 * `where` fragment with `InList` and `SplitList` and pass it to `StationSensorRows`, which returns
 * one row for each station and sensor. `ToRealtimeData` turns such a row into a real-time value,
 * and `ToSensorInfo` turns that value, as JSON, into a `SensorInfo`. Failures come back as a
 * `Status` with codes 1001 (bad input), 1002 (query or exception), 1003 (nothing found or changed)
 * and 1005–1007 (broker). Every broker call goes through `KingScada`, which opens and closes its
 * own communicator each time.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Seldenor;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The monitoring pages on the SCADA tables: option lists, states, the monitors of pump, flow, water
    /// quality and pressure stations, supplies by day and month, the factories, sensor limits (Sensor and
    /// the time-windowed SensorLimitValue), and the KingScada broker's tags (156's client).
    /// </summary>
    public partial class REST
    {
        #region 选项与实时值

        /// <summary>
        /// Lists every station type as an id/name option. If the query fails (`dt` is null), the
        /// result is an empty list and `errMsg` is not reported.
        /// </summary>
        public List<OptionData> StationTypeOptions()
        {
            DataTable dt = ScadaQuery("select ID,Name from StationType order by ID", new List<SqlParameter>(), out string errMsg);
            return dt == null ? new List<OptionData>() : dt.Rows.Cast<DataRow>().Select(r => new OptionData { id = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["Name"]) }).ToList();
        }

        /// <summary>
        /// Lists the stations that are in use. A null `是否停用` counts as 0, so it stays in use.
        /// `stationTypeId` can be a comma-separated list of type IDs; when it is blank, every type
        /// is included.
        /// </summary>
        public List<OptionData> StationOptions(string stationTypeId)
        {
            var ps = new List<SqlParameter>();
            string where = string.IsNullOrWhiteSpace(stationTypeId) ? "" : " and StationTypeID" + InList("type", SplitList(stationTypeId), ps);
            DataTable dt = ScadaQuery("select ID,Name,X,Y from Station where isnull(是否停用,0) = 0" + where + " order by ID", ps, out string errMsg);
            return dt == null ? new List<OptionData>() : dt.Rows.Cast<DataRow>().Select(r => new OptionData
            {
                id = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["Name"]), x = DBTool.ToDouble(r["X"]), y = DBTool.ToDouble(r["Y"])
            }).ToList();
        }

        /// <summary>
        /// Lists the distinct sensor types of the in-use sensors at the given stations, or at all
        /// stations when `stationId` is blank. A type with no in-use sensor never appears.
        /// </summary>
        public List<OptionData> SensorTypeOptions(string stationId)
        {
            var ps = new List<SqlParameter>();
            string where = string.IsNullOrWhiteSpace(stationId) ? "" : " and b.StationID" + InList("st", SplitList(stationId), ps);
            DataTable dt = ScadaQuery("select distinct t.ID,t.Name from Sensor b join SensorType t on b.SensorTypeID = t.ID where isnull(b.是否停用,0) = 0" + where + " order by t.ID", ps, out string errMsg);
            return dt == null ? new List<OptionData>() : dt.Rows.Cast<DataRow>().Select(r => new OptionData { id = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["Name"]) }).ToList();
        }

        /// <summary>
        /// Both filters are optional and can be combined. `b.ID is not null` drops the station rows
        /// that have no sensor, so each option is a real sensor with its position and last reading
        /// time.
        /// </summary>
        public List<OptionData> SensorOptions(string stationId, string sensorTypeId)
        {
            var ps = new List<SqlParameter>();
            string where = "";
            if (!string.IsNullOrWhiteSpace(stationId))
                where += " and s.ID" + InList("st", SplitList(stationId), ps);
            if (!string.IsNullOrWhiteSpace(sensorTypeId))
                where += " and b.SensorTypeID" + InList("type", SplitList(sensorTypeId), ps);
            DataTable dt = StationSensorRows(where + " and b.ID is not null", ps, out string errMsg);
            return dt == null ? new List<OptionData>() : dt.Rows.Cast<DataRow>().Select(r => new OptionData
            {
                id = DBTool.ToString(r["sensorID"]), name = DBTool.ToString(r["sensorName"]), time = DBTool.ToDateString(r["LastTime"]),
                x = DBTool.ToDouble(r["X"]), y = DBTool.ToDouble(r["Y"])
            }).ToList();
        }

        /// <summary>
        /// Builds the real-time view of one station-sensor row. `LimitState` maps onto the outward
        /// state like this: 2 becomes 1, 1 becomes -1, and anything else becomes 0. The value is
        /// formatted with the row's `Format`, and both limits are passed through as text.
        /// </summary>
        private static RealtimeData ToRealtimeData(DataRow r)
        {
            int state = LimitState(r["LastValue"], r["Uplimit"], r["Lowlimit"]);
            return new RealtimeData
            {
                id = DBTool.ToString(r["sensorID"]), name = DBTool.ToString(r["sensorName"]), label = DBTool.ToString(r["stationName"]),
                value = FormatValue(r["LastValue"], r["Format"]), style = DBTool.ToString(r["sensorTypeName"]),
                state = state == 2 ? 1 : state == 1 ? -1 : 0, time = DBTool.ToDateString(r["LastTime"]), unit = DBTool.ToString(r["unit"]),
                datakind = DBTool.ToString(r["dataKindName"]), uplimitValue = DBTool.ToString(r["Uplimit"]), lowlimitValue = DBTool.ToString(r["Lowlimit"])
            };
        }

        /// <summary>
        /// The body: the sensors' IDs, a JSON array or a comma-separated list.
        /// </summary>
        public List<RealtimeData> SensorRealtime(Stream stream)
        {
            // The body is read to its end and trimmed before it is parsed. Only a body that starts
            // with `[` is parsed as JSON, so both `["3","7"]` and `3,7` give the IDs 3 and 7.
            string body;
            using (StreamReader reader = new StreamReader(stream))
                body = reader.ReadToEnd().Trim();
            List<string> ids;
            try
            {
                ids = body.StartsWith("[") ? JsonConvert.DeserializeObject<List<string>>(body) : SplitList(body);
            }
            catch (JsonException)
            {
                // A malformed JSON array gives an empty ID list, and the request then returns an
                // empty list rather than an error.
                ids = new List<string>();
            }
            if (ids.Count == 0)
                return new List<RealtimeData>();
            var ps = new List<SqlParameter>();
            DataTable dt = StationSensorRows(" and b.ID" + InList("id", ids, ps), ps, out string errMsg);
            return dt == null ? new List<RealtimeData>() : dt.Rows.Cast<DataRow>().Select(ToRealtimeData).ToList();
        }

        /// <summary>
        /// A sensor's state: 离线 without a reading in its Delay's minutes (60 when unset), else 报警 past its
        /// limits, else 正常; a station is 在线 when one of its sensors is not 离线.
        /// </summary>
        private static string SensorState(DataRow r)
        {
            // A sensor that has never reported is offline. Otherwise the sensor is offline once
            // `Delay` minutes pass after `LastTime`. For example, with a reading at 10:00 and a
            // Delay of 15, it goes offline after 10:15. A null or non-positive Delay means 60
            // minutes. A reading that is on time is 正常 when `LimitState` is 0 and 报警 otherwise.
            if (r["LastTime"] == DBNull.Value)
                return "离线";
            int delay = r["Delay"] == DBNull.Value || DBTool.ToInt(r["Delay"]) <= 0 ? 60 : DBTool.ToInt(r["Delay"]);
            if (Convert.ToDateTime(r["LastTime"]).AddMinutes(delay) < DateTime.Now)
                return "离线";
            return LimitState(r["LastValue"], r["Uplimit"], r["Lowlimit"]) == 0 ? "正常" : "报警";
        }

        public ScadaState GetScadaState()
        {
            ScadaState state = new ScadaState();
            // Reads every station-sensor row with no filter, so stations without sensors come back
            // too, with an empty `sensorID`.
            DataTable dt = StationSensorRows("", new List<SqlParameter>(), out string errMsg);
            if (dt == null)
                return state;
            // Rows without a sensor are left out of the sensor counts. The station list, however,
            // is taken from all rows, so a station with no sensors is counted as 离线.
            var sensors = dt.Rows.Cast<DataRow>().Where(r => !string.IsNullOrEmpty(DBTool.ToString(r["sensorID"]))).Select(r => new { station = DBTool.ToString(r["stationID"]), state = SensorState(r) }).ToList();
            var stations = dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["stationID"])).Distinct().ToList();
            // A station counts as online when at least one of its sensors is not 离线. For example,
            // with 5 stations of which 3 have a live sensor, the result is 在线 3 and 离线 2.
            int online = stations.Count(s => sensors.Any(x => x.station == s && x.state != "离线"));
            state.stationStates.Add(new NameValue { name = "在线", value = online.ToString() });
            state.stationStates.Add(new NameValue { name = "离线", value = (stations.Count - online).ToString() });
            // The sensor counts are always listed in the order 正常, 报警, 离线. Names with a count of
            // zero are still listed.
            foreach (string name in new[] { "正常", "报警", "离线" })
                state.sensorStates.Add(new NameValue { name = name, value = sensors.Count(x => x.state == name).ToString() });
            return state;
        }

        /// <summary>
        /// The stations of the types whose names hold a word (泵, 水质...), in an area (areaName) and with a
        /// name holding the text given, each with its sensors (those whose type's name holds one of the sensor
        /// words, when given) and their real-time values.
        /// </summary>
        private static JArray StationMonitor(string stationWord, string area, string name, IList<string> sensorWords, IList<string> stationTypes)
        {
            // `stationWord` and `name` are matched with LIKE as substrings, while `area` and
            // `stationTypes` must match exactly. Every condition is sent as a parameter.
            var ps = new List<SqlParameter>();
            string where = " and b.ID is not null";
            if (!string.IsNullOrEmpty(stationWord))
            {
                where += " and st.Name like @word";
                // The word filters on the station type's name, not the station's name. For
                // example, 泵 matches any station type whose name contains 泵.
                ps.Add(new SqlParameter("@word", "%" + stationWord + "%"));
            }
            if (!string.IsNullOrWhiteSpace(area))
            {
                where += " and s.areaName = @area";
                ps.Add(new SqlParameter("@area", area));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                where += " and s.Name like @name";
                ps.Add(new SqlParameter("@name", "%" + name + "%"));
            }
            if (stationTypes != null && stationTypes.Count > 0)
                where += " and st.Name" + InList("sttype", stationTypes, ps);
            // Unlike the option lists, a query failure here is thrown. The public callers catch it
            // and turn it into status 1002.
            DataTable dt = StationSensorRows(where, ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            // The sensor words are applied in memory, after the query. Grouping happens after that
            // filter, so a station with no matching sensor disappears from the result, and every
            // station returned has at least one sensor. Station fields are taken from the group's
            // first row.
            return new JArray(dt.Rows.Cast<DataRow>()
                .Where(r => sensorWords == null || sensorWords.Count == 0 || sensorWords.Any(w => DBTool.ToString(r["sensorTypeName"]).Contains(w)))
                .GroupBy(r => DBTool.ToString(r["stationID"])).Select(g => new JObject
                {
                    { "stationID", g.Key }, { "stationName", DBTool.ToString(g.First()["stationName"]) }, { "area", DBTool.ToString(g.First()["areaName"]) },
                    { "address", DBTool.ToString(g.First()["Address"]) }, { "x", DBTool.ToString(g.First()["X"]) }, { "y", DBTool.ToString(g.First()["Y"]) },
                    { "sensors", JArray.FromObject(g.Select(ToRealtimeData)) }
                }));
        }

        /// <summary>
        /// Returns every station whose type name contains 泵, with all its sensors and no area or
        /// name filter.
        /// </summary>
        public Message PumpMonitor()
        {
            try
            {
                return JsonMessage(StationMonitor("泵", null, null, null, null));
            }
            catch (Exception ex)
            {
                return JsonMessage(new Status("1002", ex.Message));
            }
        }

        /// <summary>
        /// `area` must match exactly, and `name` is matched as a substring. Only stations whose
        /// type name contains 水质 are included.
        /// </summary>
        public Message WaterQualityMonitor(string area, string name)
        {
            try
            {
                return JsonMessage(StationMonitor("水质", area, name, null, null));
            }
            catch (Exception ex)
            {
                return JsonMessage(new Status("1002", ex.Message));
            }
        }

        /// <summary>
        /// The pressure sensors (or the sensor types named) of the stations (of the station types named).
        /// </summary>
        public Message PressureMonitor(string area, string name, string sensorTypes, string stationTypes)
        {
            try
            {
                // When `sensorTypes` is empty, sensor types whose name contains 压力 are used
                // instead. The station types are exact names, and when there are none every type
                // is allowed.
                List<string> words = SplitList(sensorTypes);
                return JsonMessage(StationMonitor(null, area, name, words.Count > 0 ? words : new List<string> { "压力" }, SplitList(stationTypes)));
            }
            catch (Exception ex)
            {
                return JsonMessage(new Status("1002", ex.Message));
            }
        }

        /// <summary>
        /// The booster stations' areas and the stations themselves: 012's jobs of the same name.
        /// </summary>
        public Message GetBoosterAreaList()
        {
            // Passes the call straight through to `CityServer.Common.REST` and returns its message
            // unchanged.
            return new CityServer.Common.REST().GetBoosterAreaList();
        }

        /// <summary>
        /// The booster stations (type named 加压, or holding type) in the area, each with its pressure sensor
        /// now and its pictures (CityTemp/&lt;solution&gt;/Booster/&lt;id&gt;/pictures/, as 012 keeps them).
        /// </summary>
        public List<Booster> GetBoosterList(string area, string name, string type)
        {
            // `type` replaces the default word 加压 as the substring of the station type's name.
            // Only sensors of pressure (压力) types are kept.
            JArray stations = StationMonitor(string.IsNullOrWhiteSpace(type) ? "加压" : type, area, name, new List<string> { "压力" }, null);
            return stations.Select(s =>
            {
                // `First()` cannot fail here, because `StationMonitor` only returns stations that
                // still have a matching sensor. When a station has several pressure sensors, only
                // the first one is shown.
                JToken sensor = s["sensors"].First();
                string stationName = (string)s["stationName"], sensorName = (string)sensor["name"];
                // The picture folder is built from the configured temp root, the solution name and
                // the station ID. When the folder is missing, the images list is empty.
                string folder = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "Booster", (string)s["stationID"], "pictures");
                return new Booster
                {
                    stationID = (string)s["stationID"], stationName = stationName, shortStationName = stationName.Length > 6 ? stationName.Substring(0, 6) + "..." : stationName,
                    area = (string)s["area"], address = (string)s["address"], geometry = new MapPoint { x = DBTool.ToDouble((string)s["x"]), y = DBTool.ToDouble((string)s["y"]) },
                    images = Directory.Exists(folder) ? Directory.GetFiles(folder).Select(f => "Booster/" + (string)s["stationID"] + "/pictures/" + Path.GetFileName(f)).OrderBy(f => f).ToList() : new List<string>(),
                    sensorID = (string)sensor["id"], sensorName = sensorName, shortSensorName = sensorName.Length > 6 ? sensorName.Substring(0, 6) + "..." : sensorName,
                    lastValue = (string)sensor["value"], lastTime = (string)sensor["time"], uplimit = (string)sensor["uplimitValue"], lowlimit = (string)sensor["lowlimitValue"],
                    alarm = (int)sensor["state"]
                };
            }).ToList();
        }

        /// <summary>
        /// The flow stations (with a sensor whose type's name holds 流量) in the area, their instantaneous
        /// (瞬时) and cumulative (累计) sensors, a page of them.
        /// </summary>
        public Results<FlowMonitorItem> FlowMonitor(string area, string name, int pageSize, int pageIndex)
        {
            Results<FlowMonitorItem> rs = new Results<FlowMonitorItem>();
            JArray stations;
            try
            {
                // Any station with a sensor whose type name contains 流量 qualifies. A query failure
                // is returned as status 1002 instead of being thrown.
                stations = StationMonitor(null, area, name, new List<string> { "流量" }, null);
            }
            catch (Exception ex)
            {
                rs.say = new Status("1002", ex.Message);
                return rs;
            }
            // Sensors are split by their type name. A type containing 瞬时 goes to `shunshiSensor`,
            // and one containing 累计 goes to `leijiSensor`. A flow sensor whose type has neither
            // word appears in neither list.
            List<FlowMonitorItem> list = stations.Select(s => new FlowMonitorItem
            {
                stationID = (string)s["stationID"], stationName = (string)s["stationName"],
                shortStationName = ((string)s["stationName"]).Length > 6 ? ((string)s["stationName"]).Substring(0, 6) + "..." : (string)s["stationName"],
                x = (string)s["x"], y = (string)s["y"], area = (string)s["area"], address = (string)s["address"],
                shunshiSensor = s["sensors"].Where(b => ((string)b["style"]).Contains("瞬时")).Select(ToSensorInfo).ToList(),
                leijiSensor = s["sensors"].Where(b => ((string)b["style"]).Contains("累计")).Select(ToSensorInfo).ToList()
            }).ToList();
            // `totalRcdNum` counts all the stations, before paging.
            rs.totalRcdNum = list.Count;
            rs.currentPageIndex = pageIndex;
            // Pages are counted from 1. For example, pageSize 10 and pageIndex 3 skip 20 stations
            // and take the next 10. A size or index of 0 or less returns the whole list.
            rs.getMe = pageSize > 0 && pageIndex > 0 ? list.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList() : list;
            return rs;
        }

        /// <summary>
        /// Maps one real-time JSON value to a `SensorInfo`. Both `lastValue` and `formatValue`
        /// receive the already formatted value string.
        /// </summary>
        private static SensorInfo ToSensorInfo(JToken b)
        {
            return new SensorInfo
            {
                sensorID = (string)b["id"], sensorName = (string)b["name"], sensorTypeName = (string)b["style"], unit = (string)b["unit"],
                lastValue = (string)b["value"], lastTime = (string)b["time"], formatValue = (string)b["value"], uplimit = (string)b["uplimitValue"],
                lowlimit = (string)b["lowlimitValue"], alarm = (int)b["state"]
            };
        }

        #endregion

        #region 供水量

        /// <summary>
        /// The daily figures (daycachedata) of the sensors of the sensor types named at the stations of the
        /// station types named, between two days, one row a station, sensor and day.
        /// </summary>
        private static DataTable DailyFigures(string stationTypes, string sensorTypes, string startTime, string endTime, out string errMsg)
        {
            // The period bounds are passed as the strings given and compared with `PT` inclusively
            // at both ends. An empty list of station or sensor types means no filter on that
            // field.
            var ps = new List<SqlParameter> { new SqlParameter("@from", startTime ?? ""), new SqlParameter("@to", endTime ?? "") };
            string where = "";
            if (SplitList(stationTypes).Count > 0)
                where += " and st.Name" + InList("sttype", SplitList(stationTypes), ps);
            if (SplitList(sensorTypes).Count > 0)
                where += " and t.Name" + InList("type", SplitList(sensorTypes), ps);
            // Only sensors that have `daycachedata` rows in the period are returned. The left
            // joins on the types mean that an unfiltered query also keeps sensors whose type is
            // missing.
            return ScadaQuery(@"select s.ID stationID,s.Name stationName,b.ID sensorID,c.PT,c.PV
                                from daycachedata c
                                join Sensor b on b.ID = c.SensorID
                                join Station s on b.StationID = s.ID
                                left join StationType st on s.StationTypeID = st.ID
                                left join SensorType t on b.SensorTypeID = t.ID
                                where c.PT >= @from and c.PT <= @to" + where + " order by s.ID,c.PT", ps, out errMsg);
        }

        /// <summary>
        /// Each station's supply in the period and its share of the whole.
        /// </summary>
        public Results<DailyWaterSupply> GetDailyWaterSupply(string stationTypes, string sensorTypes, string startTime, string endTime)
        {
            Results<DailyWaterSupply> rs = new Results<DailyWaterSupply>();
            // The two times are parsed only to check them. The query still receives the original
            // strings.
            if (!DateTime.TryParse(startTime, out DateTime from) || !DateTime.TryParse(endTime, out DateTime to))
            {
                rs.say = new Status("1001", "时间范围无效");
                return rs;
            }
            DataTable dt = DailyFigures(stationTypes, sensorTypes, startTime, endTime, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Supplies are grouped by station name, so two stations with the same name add up
            // together. Each sum of `PV` is rounded to 3 decimals.
            var supplies = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationName"])).Select(g => new DailyWaterSupply
            {
                stationName = g.Key, supplyWater = Math.Round(g.Sum(r => DBTool.ToDouble(r["PV"])), 3)
            }).ToList();
            double total = supplies.Sum(s => s.supplyWater);
            // Each share is the station's supply divided by the total, rounded to 4 decimals. For
            // example, 30 and 10 give 0.75 and 0.25. A total of zero gives every station 0 instead
            // of dividing by zero.
            supplies.ForEach(s => s.rate = total == 0 ? 0 : Math.Round(s.supplyWater / total, 4));
            rs.getMe = supplies;
            return rs;
        }

        /// <summary>
        /// The supply of each month of the period (yyyy-MM).
        /// </summary>
        public Results<TimeValue> GetMonthSupplyWater(string stationTypes, string sensorTypes, string startTime, string endTime)
        {
            Results<TimeValue> rs = new Results<TimeValue>();
            if (!DateTime.TryParse(startTime, out DateTime from) || !DateTime.TryParse(endTime, out DateTime to))
            {
                rs.say = new Status("1001", "时间范围无效");
                return rs;
            }
            DataTable dt = DailyFigures(stationTypes, sensorTypes, startTime, endTime, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // The monthly keys are in `yyyy-MM` format, so sorting them as text is also
            // chronological. Months without rows are not listed.
            rs.getMe = dt.Rows.Cast<DataRow>().GroupBy(r => Convert.ToDateTime(r["PT"]).ToString("yyyy-MM")).OrderBy(g => g.Key)
                .Select(g => new TimeValue { time = g.Key, value = Math.Round(g.Sum(r => DBTool.ToDouble(r["PV"])), 3) }).ToList();
            return rs;
        }

        public StationVO GetStationData(string stationID)
        {
            // The ID is converted to an int before the lookup. When no station has that ID, the
            // method returns null.
            DataTable dt = ScadaQuery("select ID,Name,areaName,StationNO,X,Y from Station where ID = @id", new List<SqlParameter> { new SqlParameter("@id", DBTool.ToInt(stationID)) }, out string errMsg);
            if (dt == null || dt.Rows.Count == 0)
                return null;
            DataRow r = dt.Rows[0];
            return new StationVO
            {
                stationID = DBTool.ToString(r["ID"]), stationName = DBTool.ToString(r["Name"]), areaName = DBTool.ToString(r["areaName"]),
                stationNO = DBTool.ToString(r["StationNO"]), x = DBTool.ToDouble(r["X"]), y = DBTool.ToDouble(r["Y"])
            };
        }

        /// <summary>
        /// The factories' sensors (of the types named) now against yesterday: the value now and yesterday's
        /// last, their difference, today's and yesterday's averages and today's readings.
        /// </summary>
        public Results<FactoryMonitor> GetFactoryMonitorData(string stationTypes, string sensorTypes)
        {
            Results<FactoryMonitor> rs = new Results<FactoryMonitor>();
            var ps = new List<SqlParameter>();
            // Only rows that have a sensor are kept. The station and sensor type filters are exact
            // names and are optional.
            string where = " and b.ID is not null";
            if (SplitList(stationTypes).Count > 0)
                where += " and st.Name" + InList("sttype", SplitList(stationTypes), ps);
            if (SplitList(sensorTypes).Count > 0)
                where += " and t.Name" + InList("type", SplitList(sensorTypes), ps);
            DataTable dt = StationSensorRows(where, ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // Today runs from 00:00 to 23:59:59, and yesterday is the same span one day earlier.
            // This means two `DayReadings` calls for each sensor.
            DateTime today = DateTime.Today;
            foreach (var g in dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"])))
            {
                FactoryMonitor factory = new FactoryMonitor { stationID = g.Key, stationName = DBTool.ToString(g.First()["stationName"]) };
                foreach (DataRow r in g)
                {
                    string sensorID = DBTool.ToString(r["sensorID"]);
                    List<HisSensorItem> todays = DayReadings(sensorID, today, today.AddDays(1).AddSeconds(-1));
                    List<HisSensorItem> yesterdays = DayReadings(sensorID, today.AddDays(-1), today.AddSeconds(-1));
                    // `preValue` and `preTime` come from the last reading in yesterday's list.
                    // Both averages are rounded to 3 decimals. An empty list gives 0, or an empty
                    // time.
                    SensorItems item = new SensorItems
                    {
                        sensorTypeName = DBTool.ToString(r["sensorTypeName"]), unit = DBTool.ToString(r["unit"]), sensorID = sensorID, sensorName = DBTool.ToString(r["sensorName"]),
                        currentValue = DBTool.ToDouble(r["LastValue"]), currentTime = DBTool.ToDateString(r["LastTime"]),
                        preValue = yesterdays.Count == 0 ? 0 : yesterdays.Last().PV, preTime = yesterdays.Count == 0 ? "" : yesterdays.Last().PT,
                        averageValue = todays.Count == 0 ? 0 : Math.Round(todays.Average(v => v.PV), 3),
                        preAverageValue = yesterdays.Count == 0 ? 0 : Math.Round(yesterdays.Average(v => v.PV), 3),
                        dailySensorDatas = todays.Select(v => new DailySensorData { time = v.PT, lastValue = v.PV }).ToList()
                    };
                    // For example, a value of 105.2 now against 100 at yesterday's last reading
                    // gives a `diffValue` of 5.2. `diffAvgValue` compares today's average with
                    // yesterday's average in the same way.
                    item.diffValue = Math.Round(item.currentValue - item.preValue, 3);
                    item.diffAvgValue = Math.Round(item.averageValue - item.preAverageValue, 3);
                    factory.sensorItems.Add(item);
                }
                rs.getMe.Add(factory);
            }
            return rs;
        }

        /// <summary>
        /// The cumulative readings of the station's sensors named (waterSensorNames): yesterday's last
        /// (上日指针值), today's last (本日末指针值) and their difference summed (供水量).
        /// </summary>
        public Dictionary<string, double> GetStationDailySupply(string stationTypeName, string stationName, string waterSensorNames)
        {
            // All three keys are present and start at 0, so a station with no matching sensors
            // returns zeros.
            var result = new Dictionary<string, double> { { "供水量", 0 }, { "上日指针值", 0 }, { "本日末指针值", 0 } };
            DateTime today = DateTime.Today;
            foreach (string sensorID in StationSensorIDs(stationTypeName, stationName, waterSensorNames))
            {
                List<HisSensorItem> yesterdays = DayReadings(sensorID, today.AddDays(-1), today.AddSeconds(-1));
                List<HisSensorItem> todays = DayReadings(sensorID, today, today.AddDays(1).AddSeconds(-1));
                // The start is yesterday's last reading. When yesterday has no readings, today's
                // first is used instead, and when neither day has any, 0 is used. The end is
                // today's last reading, or the start when today is empty. For example, 1200 at the
                // start and 1250 at the end add 50 to 供水量.
                double start = yesterdays.Count > 0 ? yesterdays.Last().PV : todays.Count > 0 ? todays.First().PV : 0;
                double end = todays.Count > 0 ? todays.Last().PV : start;
                result["上日指针值"] += start;
                result["本日末指针值"] += end;
                result["供水量"] += end - start;
            }
            return result;
        }

        /// <summary>
        /// Returns only the 供水量 total of `GetStationDailySupply` for the same station and sensors.
        /// </summary>
        public double GetStationCurrentDaySupply(string stationTypeName, string stationName, string waterSensorNames)
        {
            return GetStationDailySupply(stationTypeName, stationName, waterSensorNames)["供水量"];
        }

        private static List<string> StationSensorIDs(string stationTypeName, string stationName, string sensorNames)
        {
            // The station name must match exactly, and a null name becomes an empty string. The
            // station type and sensor names narrow the result only when they are given.
            var ps = new List<SqlParameter> { new SqlParameter("@station", stationName ?? "") };
            string where = " and s.Name = @station and b.ID is not null";
            if (!string.IsNullOrWhiteSpace(stationTypeName))
            {
                where += " and st.Name = @stype";
                ps.Add(new SqlParameter("@stype", stationTypeName));
            }
            if (SplitList(sensorNames).Count > 0)
                where += " and b.Name" + InList("sensor", SplitList(sensorNames), ps);
            DataTable dt = StationSensorRows(where, ps, out string errMsg);
            return dt == null ? new List<string>() : dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["sensorID"])).ToList();
        }

        /// <summary>
        /// The station's key sensors (those shown in its tip: TipVisible not 0) with their real-time values.
        /// </summary>
        public List<SensorInfo> GetStationRealKeySensors(string stationTypeName, string stationName)
        {
            var ps = new List<SqlParameter> { new SqlParameter("@station", stationName ?? "") };
            // A null `TipVisible` counts as shown, so only sensors with `TipVisible` set to 0 are
            // hidden.
            string where = " and s.Name = @station and b.ID is not null and (b.TipVisible is null or b.TipVisible <> 0)";
            if (!string.IsNullOrWhiteSpace(stationTypeName))
            {
                where += " and st.Name = @stype";
                ps.Add(new SqlParameter("@stype", stationTypeName));
            }
            DataTable dt = StationSensorRows(where, ps, out string errMsg);
            // Each row goes through `ToRealtimeData` and then JSON, so that `ToSensorInfo` can map
            // it the same way as the monitors do.
            return dt == null ? new List<SensorInfo>() : dt.Rows.Cast<DataRow>().Select(r => ToSensorInfo(JToken.FromObject(ToRealtimeData(r)))).ToList();
        }

        public Message abc(int a, int b)
        {
            return JsonMessage(a + b);
        }

        #endregion

        #region 传感器、类型与限值

        public Status UpdateSensorLimit(string type, string list, string uplimit, string lowlimit, string delay, string mutation)
        {
            // Single quotes are removed from the list before it is split. An empty list is refused
            // with 1001 before any update runs.
            List<string> ids = SplitList((list ?? "").Replace("'", ""));
            if (ids.Count == 0)
                return new Status("1001", "传感器或类型不能为空");
            // A blank field writes NULL to its column, so omitting a limit clears it rather than
            // leaving it as it was.
            Func<string, object> number = v => string.IsNullOrWhiteSpace(v) ? (object)DBNull.Value : DBTool.ToDouble(v);
            var ps = new List<SqlParameter>
            {
                new SqlParameter("@up", number(uplimit)), new SqlParameter("@low", number(lowlimit)),
                new SqlParameter("@delay", number(delay)), new SqlParameter("@mutation", number(mutation))
            };
            // When `type` is 站点, the IDs select sensors by their own ID. Any other value treats
            // them as sensor type IDs and updates every sensor of those types.
            string key = type == "站点" ? "ID" : "SensorTypeID";
            int n = ScadaExecute("update Sensor set Uplimit = @up,Lowlimit = @low,Delay = @delay,mutation = @mutation where " + key + InList("id", ids, ps), ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return new Status("1002", errMsg);
            // When no row is changed, the method returns 1003. An empty `Status` means success.
            return n == 0 ? new Status("1003", "没有要修改的传感器") : new Status();
        }

        public Results<SensorTypeData> GetSensorTypeList()
        {
            Results<SensorTypeData> rs = new Results<SensorTypeData>();
            DataTable dt = ScadaQuery("select ID,Name,Unit,DecimalPoint from SensorType order by ID", new List<SqlParameter>(), out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new SensorTypeData
            {
                ID = DBTool.ToString(r["ID"]), name = DBTool.ToString(r["Name"]), unit = DBTool.ToString(r["Unit"]), decimalPoint = DBTool.ToString(r["DecimalPoint"])
            }).ToList();
            return rs;
        }

        /// <summary>
        /// The stations in use with their sensors and limits, as getStationSensorData gives them.
        /// </summary>
        public Results<SSensors> GetStationSensors()
        {
            Results<SSensors> rs = new Results<SSensors>();
            // The result is cast to `ProductResults<SSensors>`. Its success flag, status code and
            // error become this result's status.
            ProductResults<SSensors> stations = (ProductResults<SSensors>)Product.GetStationSensorData(null, true);
            rs.say = stations.success ? new Status() : new Status(stations.statusCode, stations.errMsg);
            rs.getMe = stations.data;
            return rs;
        }

        /// <summary>
        /// The same sensors grouped by their type (id and name of the type).
        /// </summary>
        public Results<SSensors> GetSensorTypeSensors()
        {
            Results<SSensors> rs = GetStationSensors();
            // Flattens the sensors of every station and regroups them by `sensorTypeID`. The
            // group's name is taken from the first sensor's `sensorTypeName`.
            rs.getMe = rs.getMe.SelectMany(s => s.sensors).GroupBy(b => b.sensorTypeID).Select(g => new SSensors
            {
                id = g.Key, name = g.First().sensorTypeName, sensors = g.ToList()
            }).ToList();
            return rs;
        }

        /// <summary>
        /// The sensors of a sensor type with their limits.
        /// </summary>
        public Message GetSensorTypeSensorData(string sensorTypeID)
        {
            // A blank type is refused with 1001 before any data is read.
            if (string.IsNullOrWhiteSpace(sensorTypeID))
                return JsonMessage(new ProductResults<SensorInfo> { statusCode = "1001", errMsg = "传感器类型不能为空" });
            ProductResults<SSensors> stations = (ProductResults<SSensors>)Product.GetStationSensorData(null, false);
            ProductResults<SensorInfo> result = new ProductResults<SensorInfo> { success = stations.success, statusCode = stations.statusCode, errMsg = stations.errMsg };
            // Each sensor is given its station's name before the filter runs. Only sensors whose
            // `sensorTypeID` matches exactly are kept.
            result.data = stations.data.SelectMany(s => s.sensors.Select(b => { b.stationName = s.name; return b; })).Where(b => b.sensorTypeID == sensorTypeID).ToList();
            return JsonMessage(result);
        }

        /// <summary>
        /// A sensor's limits by date and time window (SensorLimitValue).
        /// </summary>
        public Message GetSensorLimitValues(string sensorID)
        {
            ProductResults<SensorLimitValues> result = new ProductResults<SensorLimitValues>();
            // The windows are ordered by start date and then start time. A null ID is sent as an
            // empty string.
            DataTable dt = ScadaQuery("select * from SensorLimitValue where SensorID = @id order by StartDate,StartTime", new List<SqlParameter> { new SqlParameter("@id", sensorID ?? "") }, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.statusCode = "1002";
                result.errMsg = errMsg;
                return JsonMessage(result);
            }
            result.data = dt.Rows.Cast<DataRow>().Select(r => new SensorLimitValues
            {
                ID = DBTool.ToInt(r["ID"]), sensorID = DBTool.ToString(r["SensorID"]), startDate = DBTool.ToString(r["StartDate"]), endDate = DBTool.ToString(r["EndDate"]),
                startTime = DBTool.ToString(r["StartTime"]), endTime = DBTool.ToString(r["EndTime"]), uplimit = DBTool.ToString(r["Uplimit"]), lowlimit = DBTool.ToString(r["Lowlimit"])
            }).ToList();
            result.success = true;
            return JsonMessage(result);
        }

        /// <summary>
        /// sensorLimits: a JSON list of limits (uplimit, lowlimit, startDate, endDate, startTime, endTime) that
        /// replaces each sensor's, or a list of such lists, one a sensor in the order of sensorIDs.
        /// </summary>
        public Message SetSensorLimitValues(string sensorIDs, string sensorLimits)
        {
            ProductResults result = new ProductResults();
            List<string> ids = SplitList(sensorIDs);
            List<List<SensorLimit>> limits = null;
            try
            {
                // Two shapes are accepted. A list of lists gives one list per sensor, so with IDs
                // "1,2" and `[[a],[b,c]]`, sensor 1 gets a and sensor 2 gets b and c. A single
                // list is copied to every sensor. An empty array `[]` is treated as a single list,
                // so it clears the limits of every sensor named.
                JArray array = JArray.Parse(sensorLimits ?? "");
                limits = array.Count > 0 && array[0] is JArray ? array.ToObject<List<List<SensorLimit>>>() : ids.Select(i => array.ToObject<List<SensorLimit>>()).ToList();
            }
            catch (JsonException)
            {
            }
            // Unparsable JSON leaves `limits` null. Both that case and a count that does not match
            // the IDs return 1001.
            if (ids.Count == 0 || limits == null || limits.Count != ids.Count)
            {
                result.statusCode = "1001";
                result.errMsg = "传感器或限值无效";
                return JsonMessage(result);
            }
            string errMsg;
            // Every ID is checked before anything is deleted, so an unknown sensor returns 1003
            // and changes nothing.
            for (int i = 0; i < ids.Count; i++)
            {
                if (SensorRow(ids[i], out errMsg) == null)
                {
                    result.statusCode = "1003";
                    result.errMsg = "传感器不存在：" + ids[i];
                    return JsonMessage(result);
                }
            }
            for (int i = 0; i < ids.Count; i++)
            {
                // Each sensor's old windows are deleted and then its new ones are inserted. If an
                // insert fails, the method stops with 1002. Sensors handled before that keep their
                // new windows.
                ScadaExecute("delete from SensorLimitValue where SensorID = @id", new List<SqlParameter> { new SqlParameter("@id", ids[i]) }, out errMsg);
                foreach (SensorLimit limit in limits[i])
                {
                    ScadaExecute(@"insert into SensorLimitValue(SensorID,StartDate,EndDate,StartTime,EndTime,Uplimit,Lowlimit)
                                    values(@id,@startDate,@endDate,@startTime,@endTime,@up,@low)", new List<SqlParameter>
                    {
                        new SqlParameter("@id", ids[i]), new SqlParameter("@startDate", (object)limit.startDate ?? ""), new SqlParameter("@endDate", (object)limit.endDate ?? ""),
                        new SqlParameter("@startTime", (object)limit.startTime ?? ""), new SqlParameter("@endTime", (object)limit.endTime ?? ""),
                        new SqlParameter("@up", string.IsNullOrEmpty(limit.uplimit) ? (object)DBNull.Value : DBTool.ToDouble(limit.uplimit)),
                        new SqlParameter("@low", string.IsNullOrEmpty(limit.lowlimit) ? (object)DBNull.Value : DBTool.ToDouble(limit.lowlimit))
                    }, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.statusCode = "1002";
                        result.errMsg = errMsg;
                        return JsonMessage(result);
                    }
                }
            }
            result.success = true;
            return JsonMessage(result);
        }

        /// <summary>
        /// The remote meters' stations (of the station types named) in the area whose name or number holds
        /// the filter, with their sensors (of the types named) by type, a page of them.
        /// </summary>
        public Results<RemoteMeterMonitorItem> GetRemoteMeterMonitorData(string area, string filter, string sensorTypes, string stationTypes, int pageSize, int pageIndex)
        {
            Results<RemoteMeterMonitorItem> rs = new Results<RemoteMeterMonitorItem>();
            var ps = new List<SqlParameter>();
            string where = " and b.ID is not null";
            if (!string.IsNullOrWhiteSpace(area))
            {
                where += " and s.areaName = @area";
                ps.Add(new SqlParameter("@area", area));
            }
            // A single filter is matched as a substring of either the station name or its number
            // (`StationNO`).
            if (!string.IsNullOrWhiteSpace(filter))
            {
                where += " and (s.Name like @filter or s.StationNO like @filter)";
                ps.Add(new SqlParameter("@filter", "%" + filter + "%"));
            }
            if (SplitList(stationTypes).Count > 0)
                where += " and st.Name" + InList("sttype", SplitList(stationTypes), ps);
            if (SplitList(sensorTypes).Count > 0)
                where += " and t.Name" + InList("type", SplitList(sensorTypes), ps);
            DataTable dt = StationSensorRows(where, ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // One item is built for each station, with fields from its first row. `MP` holds the
            // station number. The sensors are grouped by type name into a dictionary that maps
            // each type to its `SensorInfo` list.
            List<RemoteMeterMonitorItem> list = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"])).Select(g =>
            {
                DataRow first = g.First();
                string name = DBTool.ToString(first["stationName"]);
                return new RemoteMeterMonitorItem
                {
                    stationID = g.Key, stationName = name, shortStationName = name.Length > 6 ? name.Substring(0, 6) + "..." : name,
                    x = DBTool.ToString(first["X"]), y = DBTool.ToString(first["Y"]), area = DBTool.ToString(first["areaName"]), address = DBTool.ToString(first["Address"]),
                    MP = DBTool.ToString(first["StationNO"]),
                    sensorItems = g.GroupBy(r => DBTool.ToString(r["sensorTypeName"])).ToDictionary(t => t.Key, t => t.Select(r => ToSensorInfo(JToken.FromObject(ToRealtimeData(r)))).ToList())
                };
            }).ToList();
            // Paging works as in `FlowMonitor`. The total counts all stations, and an index or
            // size of 0 or less returns every station.
            rs.totalRcdNum = list.Count;
            rs.currentPageIndex = pageIndex;
            rs.getMe = pageSize > 0 && pageIndex > 0 ? list.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList() : list;
            return rs;
        }

        /// <summary>
        /// The IDs of the sensors named at the stations named.
        /// </summary>
        public Results<string> GetSensors(string stationNames, string sensorNames)
        {
            Results<string> rs = new Results<string>();
            var ps = new List<SqlParameter>();
            string where = " and b.ID is not null";
            // Both name lists must match exactly. When both are empty, every sensor ID is
            // returned.
            if (SplitList(stationNames).Count > 0)
                where += " and s.Name" + InList("st", SplitList(stationNames), ps);
            if (SplitList(sensorNames).Count > 0)
                where += " and b.Name" + InList("sensor", SplitList(sensorNames), ps);
            DataTable dt = StationSensorRows(where, ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["sensorID"])).ToList();
            return rs;
        }

        /// <summary>
        /// scales: a JSON list of the stations' scale ranges on the topology map (stationID, minScale, maxScale).
        /// </summary>
        public Message SetStationScale(string scales)
        {
            List<StationInfo> stations;
            try
            {
                // Invalid JSON and an empty list are both refused with 1001 before any update
                // runs.
                stations = JsonConvert.DeserializeObject<List<StationInfo>>(scales ?? "");
            }
            catch (JsonException)
            {
                stations = null;
            }
            if (stations == null || stations.Count == 0)
                return JsonMessage(new Status("1001", "比例尺数据无效"));
            int count = 0;
            foreach (StationInfo station in stations)
            {
                // Each station is updated on its own, and `count` adds up the rows changed. A
                // failure stops the loop with 1002, but earlier stations keep their new scales.
                count += ScadaExecute("update Station set MinScale = @min,MaxScale = @max where ID = @id", new List<SqlParameter>
                {
                    new SqlParameter("@min", DBTool.ToDouble(station.minScale)), new SqlParameter("@max", DBTool.ToDouble(station.maxScale)), new SqlParameter("@id", DBTool.ToInt(station.stationID))
                }, out string errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                    return JsonMessage(new Status("1002", errMsg));
            }
            // On success, the number of stations updated is returned as text in `info`.
            return JsonMessage(new Status { info = count.ToString() });
        }

        #endregion

        #region KingScada

        /// <summary>
        /// A call on the KingScada broker (156's client over Seldenor): the proxy of the setting
        /// KingScadaBroker ("QUARALIABroker:tcp -h host -p port"), connected as KingScadaUser/KingScadaPassword.
        /// </summary>
        private static Status KingScada(Func<MELRIMEX.QUARALIABroker, int> call)
        {
            // A new communicator is created for every call. The `finally` block shuts it down and
            // destroys it on every path, including the early returns.
            ICommunicator communicator = Seldenor.Util.Initialize(false);
            try
            {
                // When the `KingScadaBroker` setting is missing, an empty string is used to create
                // the proxy.
                MELRIMEX.QUARALIABroker broker = MELRIMEX.QUARALIABrokerHelper.UncheckedCast(communicator.CreateProxy(ConfigurationManager.AppSettings["KingScadaBroker"] ?? ""));
                if (broker == null)
                    return new Status("1005", "无法连接KingScada服务");
                // The broker must accept the connection before `call` runs. A non-zero code from
                // connecting gives 1006, and a non-zero code from `call` gives 1007. Each status
                // carries the code it came from.
                int code = broker.BrkServerConnect(new MELRIMEX.BrkConnectionOption { UserName = ConfigurationManager.AppSettings["KingScadaUser"], Password = ConfigurationManager.AppSettings["KingScadaPassword"] }, out int userId);
                if (code != 0)
                    return new Status("1006", "KingScada服务拒绝连接：" + code);
                code = call(broker);
                return code == 0 ? new Status() : new Status("1007", "KingScada服务错误：" + code);
            }
            catch (Exception ex)
            {
                return new Status("1002", ex.Message);
            }
            finally
            {
                communicator.Shutdown();
                communicator.Destroy();
            }
        }

        public Results<MELRIMEX.BrkTagBasicInfo> GetKingScadaTags()
        {
            Results<MELRIMEX.BrkTagBasicInfo> rs = new Results<MELRIMEX.BrkTagBasicInfo>();
            // `getMe` is filled only when the lambda runs, which means the connection succeeded. A
            // null tag list from the broker becomes an empty list.
            rs.say = KingScada(broker =>
            {
                int code = broker.BrkTagGetAllTagBasicInfo(out List<MELRIMEX.BrkTagBasicInfo> tags);
                rs.getMe = tags ?? new List<MELRIMEX.BrkTagBasicInfo>();
                return code;
            });
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        private static List<BrkTagDataKing> KingValues(MELRIMEX.QUARALIABroker broker, List<int> ids, out int code)
        {
            // The values are returned in the order the broker gives them. Each value is converted
            // to text, and its file time is converted to local time in `yyyy-MM-dd HH:mm:ss`
            // format.
            code = broker.BrkTagGetTagValues(ids, out List<MELRIMEX.BrkTagData> values, out List<int> errors);
            return (values ?? new List<MELRIMEX.BrkTagData>()).Select(v => new BrkTagDataKing
            {
                strTagValue = Convert.ToString(MELRIMEX.ConvertHelper.BrkValueToObject(v.FieldValue)),
                TimeStamp = v.TimeStamp,
                dateTime = MELRIMEX.ConvertHelper.BrkFileTimeToDateTime(v.TimeStamp).ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss")
            }).ToList();
        }

        /// <summary>
        /// The tags' values now (tagIds: a comma-separated list of tag IDs).
        /// </summary>
        public Results<BrkTagDataKing> GetKingScadaTagsRealTimeDatas(string tagIds)
        {
            Results<BrkTagDataKing> rs = new Results<BrkTagDataKing>();
            List<string> ids = SplitList(tagIds);
            // Every ID must parse as an int. Otherwise the request fails with 1001 and the broker
            // is never contacted.
            if (ids.Count == 0 || ids.Any(i => !int.TryParse(i, out int n)))
            {
                rs.say = new Status("1001", "标签ID无效");
                return rs;
            }
            rs.say = KingScada(broker =>
            {
                rs.getMe = KingValues(broker, ids.Select(int.Parse).ToList(), out int code);
                return code;
            });
            return rs;
        }

        /// <summary>
        /// The values of the tags named; a name the broker does not know is refused.
        /// </summary>
        public Results<BrkTagDataKing> GetKingScadaTagsRealTimeDatasByTagNames(string tagNames)
        {
            Results<BrkTagDataKing> rs = new Results<BrkTagDataKing>();
            List<string> names = SplitList(tagNames);
            if (names.Count == 0)
            {
                rs.say = new Status("1001", "标签名称不能为空");
                return rs;
            }
            rs.say = KingScada(broker =>
            {
                // The names are first resolved to tag IDs. The first non-zero error code for a
                // name becomes the call's code, so the request ends with 1007 and that code, and
                // no values are read.
                int code = broker.BrkTagGetTagIDbyName(names, out List<int> ids, out List<int> errors);
                if (code != 0)
                    return code;
                int missing = (errors ?? new List<int>()).FindIndex(e => e != 0);
                if (missing >= 0)
                    return errors[missing];
                rs.getMe = KingValues(broker, ids, out code);
                return code;
            });
            return rs;
        }

        #endregion
    }
}
