/*
 * Serves the SCADA database's stations, sensors and readings to web clients as JSON messages or
 * result objects, and lets them edit stations, sensors, pressure limits and group access. Nearly
 * every read goes through StationSensorRows, one joined row per active sensor of each active
 * station, which callers group by station and shape into their own types. Readings of a period
 * come from DayReadings, which walks one HIS table per day. All SQL runs through ScadaQuery,
 * ScadaExecute and ScadaScalar, which hand each command fresh copies of its parameters, so one
 * parameter list may serve several statements. Client lists arrive as comma-separated strings,
 * split by SplitList and bound through InList so no client value is pasted into SQL text. Failures
 * come back as a Status with a code: 1001 for bad input, 1002 for a database error, 1003 for
 * something missing, 1004 for a duplicate.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.SCADAServer.supportClasses;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// The SCADA database's stations, sensors and readings (the scada connection): the GIS client's
    /// system services by station number (scadaCode), the divisions, the stations' and sensors' upkeep,
    /// the class tree, the real-time values and their analysis by day, the stations' groups.
    /// </summary>
    public partial class REST
    {
        #region 公用

        /// <summary>
        /// Serializes with Json.NET and writes the text as the body of the current WCF web
        /// response, so operations returning Message choose their own JSON shape, whether JObject
        /// trees, lists or Status objects; it needs WebOperationContext.Current, which exists only
        /// inside a request.
        /// </summary>
        private static Message JsonMessage(object value)
        {
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(value), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Copies of the parameters: a command keeps the ones it was given, so each call gets its own.
        /// </summary>
        private static SqlParameter[] Fresh(IEnumerable<SqlParameter> ps)
        {
            // ADO.NET lets a SqlParameter belong to only one command's collection at a time, so
            // reusing one list for two statements, as DeleteSensors and DeleteStation do, would
            // throw without these clones; the originals are never attached to a command.
            return ps.Select(p => (SqlParameter)((ICloneable)p).Clone()).ToArray();
        }

        private static DataTable ScadaQuery(string sql, List<SqlParameter> ps, out string errMsg)
        {
            // The three wrappers differ only in the DataBaseHelper call they make; all bind the
            // SCADA connection string, and callers test errMsg or a null result after each call.
            return DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, Fresh(ps), out errMsg);
        }

        private static int ScadaExecute(string sql, List<SqlParameter> ps, out string errMsg)
        {
            return DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, Fresh(ps), out errMsg);
        }

        private static object ScadaScalar(string sql, List<SqlParameter> ps, out string errMsg)
        {
            return DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, Fresh(ps), out errMsg);
        }

        /// <summary>
        /// The items of a comma-separated list, trimmed, without empty ones.
        /// </summary>
        private static List<string> SplitList(string list)
        {
            // Splits on both the ASCII comma and the full-width comma, so lists typed with either
            // input method work; null gives an empty list. Example: "3, 5，,7 " gives
            // ["3","5","7"].
            return (list ?? "").Split(new[] { ',', '，' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }

        /// <summary>
        /// " in (@p0,@p1...)" for the values, their parameters added to ps.
        /// </summary>
        private static string InList(string name, IEnumerable<string> values, List<SqlParameter> ps)
        {
            List<string> names = new List<string>();
            foreach (string value in values)
            {
                // Numbering by ps.Count keeps names unique when several lists share one ps, as in
                // ScadaFilter: with two parameters already in ps, name "div" and values a, b give
                // " in (@div2,@div3)".
                string n = "@" + name + ps.Count;
                ps.Add(new SqlParameter(n, value));
                names.Add(n);
            }
            // An empty list yields " in (null)", which no row matches in SQL, so the filter
            // selects nothing rather than everything.
            return names.Count == 0 ? " in (null)" : " in (" + string.Join(",", names) + ")";
        }

        /// <summary>
        /// A sensor's readings between two times from the day tables HISyyyyMMdd (SensorID, PT, PV).
        /// </summary>
        private static List<HisSensorItem> DayReadings(string sensorID, DateTime from, DateTime to)
        {
            List<HisSensorItem> items = new List<HisSensorItem>();
            string errMsg;
            // Walks every calendar day the span touches, one table per day: a span from one
            // evening to the next morning reads two tables, and the exact bounds are applied
            // inside each table through PT.
            for (DateTime day = from.Date; day <= to.Date; day = day.AddDays(1))
            {
                string table = "HIS" + day.ToString("yyyyMMdd");
                // Days without a table are skipped, so gaps in the day tables give fewer readings
                // rather than an error.
                if (!ScadaHelper.ExistTable(table))
                    continue;
                // The table name comes only from the date format, which is digits; the sensor and
                // the bounds are bound as parameters, the times as text in yyyy-MM-dd HH:mm:ss
                // form.
                var ps = new List<SqlParameter> { new SqlParameter("@sensorID", sensorID), new SqlParameter("@from", from.ToString("yyyy-MM-dd HH:mm:ss")), new SqlParameter("@to", to.ToString("yyyy-MM-dd HH:mm:ss")) };
                DataTable dt = ScadaQuery("select PT,PV from " + table + " where SensorID = @sensorID and PT >= @from and PT <= @to order by PT", ps, out errMsg);
                // A failed query for one day is skipped as well; the result stays in time order
                // because days go in order and each query sorts by PT.
                if (dt == null)
                    continue;
                foreach (DataRow row in dt.Rows)
                    items.Add(new HisSensorItem { PT = DBTool.ToDateString(row["PT"]), PV = DBTool.ToDouble(row["PV"]) });
            }
            return items;
        }

        /// <summary>
        /// The stations with their type, division and sensors' real-time values, one row a sensor
        /// (a station without sensors has one row with an empty sensorID), the stations and sensors out of use left out.
        /// </summary>
        private static DataTable StationSensorRows(string where, List<SqlParameter> ps, out string errMsg)
        {
            // The where text is appended after the disabled-station test, so it must begin with "
            // and ". Disabled sensors are dropped inside the Sensor join, not in where, so a
            // station whose sensors are all disabled still gives one row with null sensor columns;
            // a caller's condition on t or b in where removes such rows. The unit falls back from
            // the sensor to its type, and ordering by station then sensor ID is what callers'
            // grouping and first or second picks rely on.
            string sql = @"select s.ID stationID,s.Name stationName,s.StationNO,s.StationTypeID,st.Name stationTypeName,s.DivisionID,d.NAME divisionName,
                                s.Address,s.areaName,s.X,s.Y,s.Z,s.MinScale,s.MaxScale,s.Width,s.Height,
                                b.ID sensorID,b.Name sensorName,b.ShortName,b.SensorTypeID,t.Name sensorTypeName,isnull(b.Unit,t.Unit) unit,t.DataKindID,k.Name dataKindName,k.ExName dataKindCode,k.Format,
                                b.Uplimit,b.Lowlimit,b.Delay,r.LastValue,r.LastTime
                            from Station s
                            left join StationType st on s.StationTypeID = st.ID
                            left join StationDivision d on d.ID = s.DivisionID
                            left join Sensor b on b.StationID = s.ID and isnull(b.是否停用,0) = 0
                            left join SensorType t on b.SensorTypeID = t.ID
                            left join DataKind k on t.DataKindID = k.ID
                            left join SensorRealTime r on r.SensorID = b.ID
                            where isnull(s.是否停用,0) = 0 " + where + @"
                            order by s.ID,b.ID";
            return ScadaQuery(sql, ps, out errMsg);
        }

        /// <summary>
        /// A value against its sensor's limits: 2 above the upper limit, 1 below the lower one, else 0
        /// (the alarm kinds of ScadaHelper.GetAlarmState).
        /// </summary>
        private static int LimitState(object value, object uplimit, object lowlimit)
        {
            // The upper limit is tested first: with limits 0.2 to 0.5, a value 0.6 gives 2, 0.1
            // gives 1 and 0.3 gives 0. A missing limit skips its own test, and a missing value
            // always gives 0.
            if (value == null || value == DBNull.Value)
                return 0;
            double v = DBTool.ToDouble(value);
            if (uplimit != null && uplimit != DBNull.Value && v > DBTool.ToDouble(uplimit))
                return 2;
            if (lowlimit != null && lowlimit != DBNull.Value && v < DBTool.ToDouble(lowlimit))
                return 1;
            return 0;
        }

        private static AlarmItem ToAlarmItem(DataRow row)
        {
            // alarmID carries the state as text, which ToStationDMA reads back as an int;
            // alarmType and alarmText take ScadaHelper's name for the state, with 正常 for state 0.
            int state = LimitState(row["LastValue"], row["Uplimit"], row["Lowlimit"]);
            return new AlarmItem
            {
                alarmID = state.ToString(),
                alarmType = state == 0 ? "" : ScadaHelper.GetAlarmState(state.ToString()),
                alarmText = state == 0 ? "正常" : ScadaHelper.GetAlarmState(state.ToString()) + "报警",
                minValue = DBTool.ToDouble(row["Lowlimit"]),
                maxValue = DBTool.ToDouble(row["Uplimit"])
            };
        }

        private static string FormatValue(object value, object format)
        {
            // No reading gives an empty string rather than 0.
            if (value == null || value == DBNull.Value)
                return "";
            // The format comes from the data kind's Format column; with none, "0.##" turns 3.14159
            // into "3.14" and 2 into "2".
            string f = DBTool.ToString(format);
            try
            {
                return DBTool.ToDouble(value).ToString(string.IsNullOrEmpty(f) ? "0.##" : f);
            }
            catch (FormatException)
            {
                // A format string that .NET rejects falls back to the raw value as text.
                return DBTool.ToString(value);
            }
        }

        #endregion

        #region 系统服务

        /// <summary>
        /// Stations by their numbers (scadaCode), each with its sensors' real-time values as attributes.
        /// </summary>
        private static JArray ScadaStations(IEnumerable<string> scadaCodes, Func<DataRow, JObject> attribute)
        {
            var ps = new List<SqlParameter>();
            string errMsg;
            // The numbers are bound through InList; a query error throws, and the calling
            // operations catch it and answer with status 1002.
            DataTable dt = StationSensorRows(" and s.StationNO" + InList("code", scadaCodes, ps), ps, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                throw new Exception(errMsg);
            JArray stations = new JArray();
            // GroupBy keeps the order of first appearance, which is station ID order; two active
            // stations sharing a number would merge into one entry carrying the first one's name
            // and place.
            foreach (var g in dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["StationNO"])))
            {
                DataRow first = g.First();
                // The attribute delegate shapes each sensor row; the single row of a station
                // without sensors is left out, giving that station an empty attributes array.
                JArray attributes = new JArray(g.Where(r => !string.IsNullOrEmpty(DBTool.ToString(r["sensorID"]))).Select(attribute));
                stations.Add(new JObject
                {
                    { "scadaCode", g.Key },
                    { "name", DBTool.ToString(first["stationName"]) },
                    { "position", new JObject { { "x", DBTool.ToDouble(first["X"]) }, { "y", DBTool.ToDouble(first["Y"]) } } },
                    { "attributes", attributes }
                });
            }
            return stations;
        }

        public Message RealtimeData(string f, string scadaCodes)
        {
            // Empty or all-blank codes are refused before any query runs.
            List<string> codes = SplitList(scadaCodes);
            if (codes.Count == 0)
                return JsonMessage(new Status("1001", "站点编号不能为空"));
            try
            {
                // value is JSON null, not 0, when the sensor has no real-time row; alarm is
                // LimitState's 0, 1 or 2.
                return JsonMessage(ScadaStations(codes, r => new JObject
                {
                    { "name", DBTool.ToString(r["sensorName"]) },
                    { "value", r["LastValue"] == DBNull.Value ? null : (JToken)DBTool.ToDouble(r["LastValue"]) },
                    { "unit", DBTool.ToString(r["unit"]) },
                    { "time", DBTool.ToDateString(r["LastTime"]) },
                    { "alarm", LimitState(r["LastValue"], r["Uplimit"], r["Lowlimit"]) }
                }));
            }
            catch (Exception ex)
            {
                return JsonMessage(new Status("1002", ex.Message));
            }
        }

        /// <summary>
        /// The stations' sensors named in attNames (all when empty), each with its readings of the period;
        /// dilute n keeps every n-th reading.
        /// </summary>
        public Message HistoryData(string f, string scadaCodes, string attNames, string startTime, string endTime, string dilute)
        {
            List<string> codes = SplitList(scadaCodes);
            DateTime from, to;
            if (codes.Count == 0)
                return JsonMessage(new Status("1001", "站点编号不能为空"));
            // Both times must parse and be in order; equal times are allowed and return only
            // readings stamped at exactly that instant.
            if (!DateTime.TryParse(startTime, out from) || !DateTime.TryParse(endTime, out to) || from > to)
                return JsonMessage(new Status("1001", "时间范围无效"));
            // dilute keeps indexes 0, n, 2n and so on: with dilute 3, ten readings give readings
            // 0, 3, 6 and 9. Zero or negative values keep every reading.
            int step = Math.Max(1, DBTool.ToInt(dilute));
            List<string> names = SplitList(attNames);
            try
            {
                JArray stations = ScadaStations(codes, r => new JObject
                {
                    { "name", DBTool.ToString(r["sensorName"]) },
                    { "unit", DBTool.ToString(r["unit"]) },
                    { "values", new JArray(DayReadings(DBTool.ToString(r["sensorID"]), from, to).Where((v, i) => i % step == 0)
                        .Select(v => new JObject { { "time", v.PT }, { "value", v.PV } })) }
                });
                // The name filter runs after the attributes are built, so readings are read for
                // every sensor of the stations and only then dropped; with no names given every
                // sensor stays.
                foreach (JObject station in stations)
                {
                    if (names.Count > 0)
                        station["attributes"] = new JArray(station["attributes"].Where(a => names.Contains((string)a["name"])));
                }
                return JsonMessage(stations);
            }
            catch (Exception ex)
            {
                return JsonMessage(new Status("1002", ex.Message));
            }
        }

        /// <summary>
        /// A station's sensors (its attributes): name, type, unit and limits.
        /// </summary>
        public Message ScadaAttributes(string f, string scadaCode)
        {
            // Only one station is asked for, so the first element of the result is the one wanted;
            // no active station with that number gives 1003.
            if (string.IsNullOrWhiteSpace(scadaCode))
                return JsonMessage(new Status("1001", "站点编号不能为空"));
            try
            {
                JArray stations = ScadaStations(new[] { scadaCode.Trim() }, r => new JObject
                {
                    { "name", DBTool.ToString(r["sensorName"]) },
                    { "sensorType", DBTool.ToString(r["sensorTypeName"]) },
                    { "unit", DBTool.ToString(r["unit"]) },
                    { "uplimit", DBTool.ToString(r["Uplimit"]) },
                    { "lowlimit", DBTool.ToString(r["Lowlimit"]) }
                });
                if (stations.Count == 0)
                    return JsonMessage(new Status("1003", "站点不存在"));
                return JsonMessage(stations[0]["attributes"]);
            }
            catch (Exception ex)
            {
                return JsonMessage(new Status("1002", ex.Message));
            }
        }

        /// <summary>
        /// The stations hooked up to features of a GIS layer (Station.gisLayer, as 062's HookUpStation
        /// sets it): number, name, feature and place.
        /// </summary>
        public Message scadaFeatures(string f, string layerName)
        {
            if (string.IsNullOrWhiteSpace(layerName))
                return JsonMessage(new Status("1001", "图层名称不能为空"));
            string errMsg;
            // Only stations tied to the layer through gisLayer and not disabled are listed; OID
            // and gisNum are passed on as text.
            DataTable dt = ScadaQuery("select StationNO,Name,OID,gisNum,X,Y from Station where gisLayer = @layer and isnull(是否停用,0) = 0 order by ID",
                new List<SqlParameter> { new SqlParameter("@layer", layerName) }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return JsonMessage(new Status("1002", errMsg));
            JArray features = new JArray(dt.Rows.Cast<DataRow>().Select(r => new JObject
            {
                { "scadaCode", DBTool.ToString(r["StationNO"]) },
                { "name", DBTool.ToString(r["Name"]) },
                { "oid", DBTool.ToString(r["OID"]) },
                { "gisNum", DBTool.ToString(r["gisNum"]) },
                { "position", new JObject { { "x", DBTool.ToDouble(r["X"]) }, { "y", DBTool.ToDouble(r["Y"]) } } }
            }));
            return JsonMessage(new JObject { { "layerName", layerName }, { "features", features } });
        }

        /// <summary>
        /// The divisions (StationDivision) whose IDs are given, all when none is.
        /// </summary>
        public List<StationDivision> GetStationDivision(string divisions)
        {
            var ps = new List<SqlParameter>();
            List<string> ids = SplitList(divisions);
            string errMsg;
            // With no IDs the where clause is left out and every division comes back; a failed
            // query gives an empty list, which callers cannot tell from no divisions.
            DataTable dt = ScadaQuery("select ID,NAME from StationDivision" + (ids.Count > 0 ? " where ID" + InList("id", ids, ps) : "") + " order by ID", ps, out errMsg);
            if (dt == null)
                return new List<StationDivision>();
            return dt.Rows.Cast<DataRow>().Select(r => new StationDivision { stationDivisionID = DBTool.ToString(r["ID"]), stationDivisionName = DBTool.ToString(r["NAME"]) }).ToList();
        }

        /// <summary>
        /// The stations of the divisions given (Station.DivisionID).
        /// </summary>
        public List<Station> GetStationListByDivisionID(string stationDivisionIDs)
        {
            var ps = new List<SqlParameter>();
            List<string> ids = SplitList(stationDivisionIDs);
            // No division IDs means no stations, unlike GetStationDivision, where none means all.
            if (ids.Count == 0)
                return new List<Station>();
            string errMsg;
            DataTable dt = StationSensorRows(" and s.DivisionID" + InList("div", ids, ps), ps, out errMsg);
            if (dt == null)
                return new List<Station>();
            // StationSensorRows gives one row per sensor, so rows are grouped by station ID and
            // each station is built from its first row.
            return dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"])).Select(g => ToStation(g.First())).ToList();
        }

        private static Station ToStation(DataRow r)
        {
            // shortStationName keeps names of up to six characters and otherwise cuts to six,
            // trims and adds "...", so "ABCDEFGH" becomes "ABCDEF..."; the division ID is given
            // twice, as text and as int.
            string name = DBTool.ToString(r["stationName"]);
            return new Station
            {
                stationID = DBTool.ToString(r["stationID"]),
                stationTypeID = DBTool.ToString(r["StationTypeID"]),
                stationNO = DBTool.ToString(r["StationNO"]),
                stationName = name,
                shortStationName = name.Length > 6 ? name.Substring(0, 6).Trim() + "..." : name,
                areaName = DBTool.ToString(r["areaName"]),
                address = DBTool.ToString(r["Address"]),
                stationTypeName = DBTool.ToString(r["stationTypeName"]),
                divisionID = DBTool.ToString(r["DivisionID"]),
                stationDivisionID = DBTool.ToInt(r["DivisionID"]),
                stationDivisionName = DBTool.ToString(r["divisionName"]),
                minScale = DBTool.ToDouble(r["MinScale"]),
                maxScale = DBTool.ToDouble(r["MaxScale"]),
                x = DBTool.ToDouble(r["X"]),
                y = DBTool.ToDouble(r["Y"]),
                z = DBTool.ToDouble(r["Z"]),
                width = DBTool.ToInt(r["Width"]),
                height = DBTool.ToInt(r["Height"])
            };
        }

        /// <summary>
        /// A station's process picture (工艺图, the file its Gongyitu names) from CityTemp/&lt;solution&gt;/GongYiTu/.
        /// </summary>
        public Stream GetGongYiTu(string name)
        {
            var response = WebOperationContext.Current.OutgoingResponse;
            // GetInvalidFileNameChars includes the path separators, and ".." is refused too, so
            // name can only point at a file directly inside the GongYiTu folder; a bad name gives
            // 400 with a null body.
            if (string.IsNullOrWhiteSpace(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.Contains(".."))
            {
                response.StatusCode = System.Net.HttpStatusCode.BadRequest;
                return null;
            }
            // The folder sits under CityTemp, one per solution name of AppConfigXml; a missing
            // file gives 404.
            string path = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName, "GongYiTu", name);
            if (!File.Exists(path))
            {
                response.StatusCode = System.Net.HttpStatusCode.NotFound;
                return null;
            }
            // The content type follows the file's extension, and the whole file is read into
            // memory, so no file handle stays open while WCF writes the stream.
            response.ContentType = System.Web.MimeMapping.GetMimeMapping(path);
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>
        /// A sensor's readings (as GetHistoryScada gives them by the span) with its names and limits.
        /// </summary>
        public HistoryScadaDataNew GetHistoryScadaNew(string sensorID, string startTime, string endTime)
        {
            HistoryScadaDataNew result = new HistoryScadaDataNew();
            // The sensor row is read first; with no such sensor, or a blank ID, only message is
            // set and no readings are asked for.
            DataRow sensor = SensorRow(sensorID, out string errMsg);
            if (sensor == null)
            {
                result.message = string.IsNullOrEmpty(errMsg) ? "传感器不存在" : errMsg;
                return result;
            }
            // The readings, minPeriod and success come from Product.GetHistoryScada; this method
            // only adds the sensor's names and limits from its Sensor row.
            HistoryScadaData history = Product.GetHistoryScada(sensorID, startTime, endTime, 0);
            result.success = history.success;
            result.message = history.message;
            result.minPeriod = history.minPeriod;
            result.historyItemList = history.historyItemList;
            result.sensorName = DBTool.ToString(sensor["Name"]);
            result.sensorShortName = DBTool.ToString(sensor["ShortName"]);
            result.uplimit = DBTool.ToString(sensor["Uplimit"]);
            result.lowlimit = DBTool.ToString(sensor["Lowlimit"]);
            return result;
        }

        /// <summary>
        /// The changes of a sensor's readings (a cumulative meter's use): each reading less the one before it.
        /// </summary>
        public HistoryScadaDataChange GetHistoryScadaChange(string sensorID, string startTime, string endTime)
        {
            HistoryScadaDataChange result = new HistoryScadaDataChange();
            // Reuses GetHistoryScadaNew, so success, message, minPeriod and the sensor's names and
            // limits pass through unchanged.
            HistoryScadaDataNew history = GetHistoryScadaNew(sensorID, startTime, endTime);
            result.success = history.success;
            result.message = history.message;
            result.minPeriod = history.minPeriod;
            result.sensorName = history.sensorName;
            result.sensorShortName = history.sensorShortName;
            result.uplimit = history.uplimit;
            result.lowlimit = history.lowlimit;
            // Each change is stamped with the later reading's time and rounded to four places:
            // readings 100, 103.5 and 110 give 3.5 and 6.5; fewer than two readings give an empty
            // list.
            for (int i = 1; i < history.historyItemList.Count; i++)
            {
                result.historyItemList.Add(new HistoryScadaItemChange
                {
                    valueTime = history.historyItemList[i].valueTime,
                    value = Math.Round(history.historyItemList[i].value - history.historyItemList[i - 1].value, 4).ToString()
                });
            }
            return result;
        }

        private static DataRow SensorRow(string sensorID, out string errMsg)
        {
            errMsg = "";
            // A blank ID returns null with an empty errMsg, which callers read as a sensor that
            // does not exist.
            if (string.IsNullOrWhiteSpace(sensorID))
                return null;
            DataTable dt = ScadaQuery("select * from Sensor where ID = @id", new List<SqlParameter> { new SqlParameter("@id", sensorID) }, out errMsg);
            // Only the first row is used; select * gives every Sensor column, read by name in
            // GetHistoryScadaNew.
            return dt != null && dt.Rows.Count > 0 ? dt.Rows[0] : null;
        }

        #endregion

        #region 站点监视与调度压力

        /// <summary>
        /// Every station with its sensors' real-time values and whether each is past its limits.
        /// </summary>
        public Message GetTableMonitoringData()
        {
            string errMsg;
            // An empty where lists every active station; one without sensors gets an empty sensors
            // list.
            DataTable dt = StationSensorRows("", new List<SqlParameter>(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return JsonMessage(new Status("1002", errMsg));
            // stationOrder is the 1-based position in station ID order, not a stored column.
            List<StationData> stations = dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"])).Select((g, i) =>
            {
                StationData station = new StationData
                {
                    stationOrder = (i + 1).ToString(),
                    stationId = g.Key,
                    stationName = DBTool.ToString(g.First()["stationName"]),
                    x = DBTool.ToString(g.First()["X"]),
                    y = DBTool.ToString(g.First()["Y"])
                };
                // value is formatted by the data kind's format, and fAlarm is LimitState's result
                // as text.
                station.sensors = g.Where(r => !string.IsNullOrEmpty(DBTool.ToString(r["sensorID"]))).Select(r => new SensorData
                {
                    name = DBTool.ToString(r["sensorName"]),
                    sensorId = DBTool.ToString(r["sensorID"]),
                    value = FormatValue(r["LastValue"], r["Format"]),
                    fAlarm = LimitState(r["LastValue"], r["Uplimit"], r["Lowlimit"]).ToString(),
                    unit = DBTool.ToString(r["unit"])
                }).ToList();
                return station;
            }).ToList();
            return JsonMessage(stations);
        }

        /// <summary>
        /// The pump stations (type named 泵站) with their first two pressure sensors (type named 压力):
        /// the inlet pressures now and their limits, which dispatch sets.
        /// </summary>
        private static List<PressureThresholdData> PressureThresholds(out string errMsg)
        {
            // Station type names containing 泵 and sensor type names containing 压力 pick the rows;
            // since the sensor type test sits in where, a pump station without a pressure sensor
            // is left out entirely.
            DataTable dt = StationSensorRows(" and st.Name like '%泵%' and t.Name like '%压力%'", new List<SqlParameter>(), out errMsg);
            if (dt == null)
                return new List<PressureThresholdData>();
            return dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"])).Select((g, i) =>
            {
                // Rows come sorted by sensor ID, so inlet 1 is the pressure sensor with the lowest
                // ID and inlet 2 the next; any further sensor is ignored, and delay is read from
                // the first only.
                DataRow[] sensors = g.ToArray();
                DataRow first = sensors[0], second = sensors.Length > 1 ? sensors[1] : null;
                return new PressureThresholdData
                {
                    order = (i + 1).ToString(),
                    stationId = g.Key,
                    stationName = DBTool.ToString(first["stationName"]),
                    inletPressure_1 = FormatValue(first["LastValue"], first["Format"]),
                    uplimit_1 = DBTool.ToString(first["Uplimit"]),
                    lowlimit_1 = DBTool.ToString(first["Lowlimit"]),
                    inletPressure_2 = second == null ? "" : FormatValue(second["LastValue"], second["Format"]),
                    uplimit_2 = second == null ? "" : DBTool.ToString(second["Uplimit"]),
                    lowlimit_2 = second == null ? "" : DBTool.ToString(second["Lowlimit"]),
                    delay = DBTool.ToString(first["Delay"])
                };
            }).ToList();
        }

        /// <summary>
        /// Gives the pump stations' current pressure limits, or status 1002 when the query fails.
        /// </summary>
        public Message GetPressureThreshold()
        {
            List<PressureThresholdData> list = PressureThresholds(out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return JsonMessage(new Status("1002", errMsg));
            return JsonMessage(list);
        }

        /// <summary>
        /// str: the JSON list of GetPressureThreshold's items with new limits (uplimit_1, lowlimit_1, uplimit_2,
        /// lowlimit_2, delay) for the stations named by stationId.
        /// </summary>
        public Message UpdatePressureThreshold(string str)
        {
            List<PressureThresholdData> items;
            try
            {
                // Null or malformed JSON and an empty list are all refused with 1001 before any
                // write.
                items = JsonConvert.DeserializeObject<List<PressureThresholdData>>(str ?? "");
            }
            catch (JsonException)
            {
                items = null;
            }
            if (items == null || items.Count == 0)
                return JsonMessage(new Status("1001", "调度压力数据无效"));
            // The current pump list decides which stationIds may be written.
            List<PressureThresholdData> current = PressureThresholds(out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
                return JsonMessage(new Status("1002", errMsg));
            foreach (PressureThresholdData item in items)
            {
                // Items are checked one by one inside the write loop, so the items before an
                // unknown station have already been saved when 1003 returns.
                if (!current.Any(c => c.stationId == item.stationId))
                    return JsonMessage(new Status("1003", "泵站不存在：" + item.stationId));
                var ps = new List<SqlParameter>();
                // The same sensor ID ordering as in PressureThresholds makes index 0 take the _1
                // limits and index 1 the _2 limits; this query tests only for pressure sensors,
                // the pump type having been checked against current.
                DataTable dt = StationSensorRows(" and s.ID = @station and t.Name like '%压力%'", new List<SqlParameter> { new SqlParameter("@station", item.stationId) }, out errMsg);
                DataRow[] sensors = dt.Rows.Cast<DataRow>().ToArray();
                for (int i = 0; i < Math.Min(2, sensors.Length); i++)
                {
                    string up = i == 0 ? item.uplimit_1 : item.uplimit_2, low = i == 0 ? item.lowlimit_1 : item.lowlimit_2;
                    // Empty limits are written as NULL, which LimitState reads as no limit; the
                    // one delay value goes to both sensors.
                    ScadaExecute("update Sensor set Uplimit = @up,Lowlimit = @low,Delay = @delay where ID = @id", new List<SqlParameter>
                    {
                        new SqlParameter("@up", string.IsNullOrEmpty(up) ? (object)DBNull.Value : DBTool.ToDouble(up)),
                        new SqlParameter("@low", string.IsNullOrEmpty(low) ? (object)DBNull.Value : DBTool.ToDouble(low)),
                        new SqlParameter("@delay", string.IsNullOrEmpty(item.delay) ? (object)DBNull.Value : DBTool.ToInt(item.delay)),
                        new SqlParameter("@id", DBTool.ToString(sensors[i]["sensorID"]))
                    }, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                        return JsonMessage(new Status("1002", errMsg));
                }
            }
            return JsonMessage(new Status());
        }

        #endregion

        #region 站点分类、实时数据与分析

        /// <summary>
        /// The trees the flags ask for: divisions (StationDivision), station types, departments (the flow's groups),
        /// the user's followed stations (FOLLOW_STATION), sensor types and data kinds.
        /// </summary>
        public TreeClassResult GetStationClass(Boolean divisionFlag, Boolean stationTypeFlag, Boolean deptFlag, Boolean attentionFlag, Boolean sensorTypeFlag, Boolean dataKindFlag, int userID)
        {
            // Starts as success; any failing tree query switches it to 1002 with that query's
            // error, and a later success does not switch it back, so the last failure's message is
            // kept.
            TreeClassResult result = new TreeClassResult { statusCode = "0000", errMsg = "" };
            // Every query aliases its columns to id, name and parentID so one mapper serves them
            // all; trees without a hierarchy give an empty parentID.
            Func<string, List<SqlParameter>, List<TreeClass>> tree = (sql, ps) =>
            {
                string errMsg;
                DataTable dt = ScadaQuery(sql, ps, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.statusCode = "1002";
                    result.errMsg = errMsg;
                    return new List<TreeClass>();
                }
                return dt.Rows.Cast<DataRow>().Select(r => new TreeClass { id = DBTool.ToString(r["id"]), name = DBTool.ToString(r["name"]), parentID = DBTool.ToString(r["parentID"]) }).ToList();
            };
            if (divisionFlag)
                result.division = tree("select ID id,NAME name,PARENTID parentID from StationDivision order by ID", new List<SqlParameter>());
            if (stationTypeFlag)
                result.stationType = tree("select ID id,Name name,'' parentID from StationType order by ID", new List<SqlParameter>());
            if (deptFlag)
                result.dept = tree("select 机构ID id,名称 name,'' parentID from FLOW_GROUPS order by 机构ID", new List<SqlParameter>());
            // Followed stations come newest first by follow date; userID is bound as text.
            if (attentionFlag)
                result.attention = tree("select s.ID id,s.Name name,'' parentID from FOLLOW_STATION f join Station s on s.ID = f.StationID where f.UserID = @user order by f.FollowDate desc",
                    new List<SqlParameter> { new SqlParameter("@user", userID.ToString()) });
            // A sensor type's parent is its DataKindID, linking it to the dataKind tree.
            if (sensorTypeFlag)
                result.sensorType = tree("select ID id,Name name,DataKindID parentID from SensorType order by ID", new List<SqlParameter>());
            if (dataKindFlag)
                result.dataKind = tree("select ID id,Name name,'' parentID from DataKind order by ID", new List<SqlParameter>());
            return result;
        }

        /// <summary>
        /// The filters of the real-time and analysis lists: divisions, stations, departments (their groups'
        /// stations, STATION_ROLE), the user (his groups' stations, when they have some), data kinds, sensor
        /// and station types; each a comma-separated list, empty for none.
        /// </summary>
        private static string ScadaFilter(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string stationTypeIds, List<SqlParameter> ps)
        {
            // Each non-empty list adds one and-condition with its own parameter prefix, so all
            // filters combine and share ps under InList's numbering.
            string where = "";
            if (SplitList(divisionIds).Count > 0)
                where += " and s.DivisionID" + InList("div", SplitList(divisionIds), ps);
            if (SplitList(stationIDs).Count > 0)
                where += " and s.ID" + InList("st", SplitList(stationIDs), ps);
            if (SplitList(deptIds).Count > 0)
                where += " and s.ID in (select StationID from STATION_ROLE where GroupID" + InList("dept", SplitList(deptIds), ps) + ")";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // With a user, stations are unrestricted when none of the user's groups has
                // STATION_ROLE rows, and otherwise only stations of those groups pass: a user in
                // one group holding stations 1 and 2 sees only those two, while a user whose
                // groups hold no rows sees all.
                ps.Add(new SqlParameter("@userID", userID.Trim()));
                where += @" and (not exists (select 0 from STATION_ROLE r join FLOW_USER_ROLE u on u.机构ID = r.GroupID where convert(varchar(50),u.用户ID) = @userID)
                                or s.ID in (select r.StationID from STATION_ROLE r join FLOW_USER_ROLE u on u.机构ID = r.GroupID where convert(varchar(50),u.用户ID) = @userID))";
            }
            // The data kind and sensor type filters act on sensor rows, so a station keeps only
            // its matching sensors and drops out when none match.
            if (SplitList(dataKindIds).Count > 0)
                where += " and t.DataKindID" + InList("kind", SplitList(dataKindIds), ps);
            if (SplitList(sensorTypeIds).Count > 0)
                where += " and b.SensorTypeID" + InList("stype", SplitList(sensorTypeIds), ps);
            if (SplitList(stationTypeIds).Count > 0)
                where += " and s.StationTypeID" + InList("sttype", SplitList(stationTypeIds), ps);
            return where;
        }

        public Results<ScadaStation> GetScadaRealTime(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string stationTypeIds)
        {
            Results<ScadaStation> rs = new Results<ScadaStation>();
            var ps = new List<SqlParameter>();
            string where = ScadaFilter(divisionIds, stationIDs, deptIds, userID, dataKindIds, sensorTypeIds, stationTypeIds, ps);
            // b.ID is not null drops stations without active sensors, so every returned station
            // has at least one sensor item.
            DataTable dt = StationSensorRows(where + " and b.ID is not null", ps, out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            foreach (var g in dt.Rows.Cast<DataRow>().GroupBy(r => DBTool.ToString(r["stationID"])))
            {
                DataRow first = g.First();
                // ToStation supplies the station fields; SN repeats the station number.
                Station s = ToStation(first);
                ScadaStation station = new ScadaStation
                {
                    stationID = s.stationID, stationTypeID = s.stationTypeID, stationNO = s.stationNO, stationName = s.stationName, shortStationName = s.shortStationName,
                    areaName = s.areaName, address = s.address, stationTypeName = s.stationTypeName, x = s.x, y = s.y, z = s.z, minScale = s.minScale, maxScale = s.maxScale,
                    divisionID = s.divisionID, divisionName = DBTool.ToString(first["divisionName"]), SN = s.stationNO
                };
                station.sensorItems = g.Select(r => new ScadaSensor
                {
                    stationID = s.stationID,
                    stationName = s.stationName,
                    sensorID = DBTool.ToString(r["sensorID"]),
                    sensorName = DBTool.ToString(r["sensorName"]),
                    sensorShortName = DBTool.ToString(r["ShortName"]),
                    lastValue = DBTool.ToDouble(r["LastValue"]),
                    lastTime = DBTool.ToDateString(r["LastTime"]),
                    alarm = ToAlarmItem(r),
                    unit = DBTool.ToString(r["unit"]),
                    sensorTypeID = DBTool.ToString(r["SensorTypeID"]),
                    sensorTypeName = DBTool.ToString(r["sensorTypeName"]),
                    dataKindID = DBTool.ToString(r["DataKindID"]),
                    dataKindName = DBTool.ToString(r["dataKindName"]),
                    dataKindCode = DBTool.ToString(r["dataKindCode"]),
                    formatValue = FormatValue(r["LastValue"], r["Format"])
                }).ToList();
                rs.getMe.Add(station);
            }
            // totalRcdNum counts stations, not sensors.
            rs.totalRcdNum = rs.getMe.Count;
            return rs;
        }

        /// <summary>
        /// The sensors' readings of the period; zoom, a number of minutes, adds each span's highest and
        /// lowest reading (sensorValRange).
        /// </summary>
        public Results<HisSensorValue> GetScadaSensorHistory(string sensorIds, string startTime, string endTime, string zoom)
        {
            Results<HisSensorValue> rs = new Results<HisSensorValue>();
            DateTime from, to;
            // Any unparsable or reversed time, or no IDs, refuses the whole request; each valid ID
            // then gets its own entry, even with no readings.
            if (SplitList(sensorIds).Count == 0 || !DateTime.TryParse(startTime, out from) || !DateTime.TryParse(endTime, out to) || from > to)
            {
                rs.say = new Status("1001", "传感器或时间范围无效");
                return rs;
            }
            // zoom is a number of minutes; zero or less skips the ranges and returns the raw
            // readings only.
            int minutes = DBTool.ToInt(zoom);
            foreach (string sensorID in SplitList(sensorIds))
            {
                HisSensorValue value = new HisSensorValue { sensorID = sensorID, sensorValue = DayReadings(sensorID, from, to) };
                if (minutes > 0)
                {
                    // Readings are bucketed by whole spans from the start: with zoom 15, a reading
                    // 40.5 minutes after start falls in bucket 40 / 15 = 2, reported at start plus
                    // 30 minutes with that span's highest and lowest value; spans without readings
                    // give no bucket.
                    value.sensorValRange = value.sensorValue.GroupBy(v => (long)(DateTime.Parse(v.PT) - from).TotalMinutes / minutes)
                        .Select(g => new HisSensorRange { PT = from.AddMinutes(g.Key * minutes).ToString("yyyy-MM-dd HH:mm:ss"), Max = g.Max(v => v.PV), Min = g.Min(v => v.PV) }).ToList();
                }
                rs.getMe.Add(value);
            }
            return rs;
        }

        /// <summary>
        /// A day's readings of a sensor summed up: highest, lowest (with their times), average, and the
        /// amplitude ratio (highest less lowest, over the average).
        /// </summary>
        private static void DayStatistics(string sensorID, DateTime day, out double max, out string maxTime, out double min, out string minTime, out double avg, out double ampRatio)
        {
            // The day runs from midnight to one second before the next, matching DayReadings'
            // inclusive bounds.
            List<HisSensorItem> values = DayReadings(sensorID, day, day.AddDays(1).AddSeconds(-1));
            // No readings leave every figure 0 and both times empty.
            max = min = avg = ampRatio = 0;
            maxTime = minTime = "";
            if (values.Count == 0)
                return;
            // Stable sorting over time-ordered readings makes ties go to the earliest reading.
            HisSensorItem high = values.OrderByDescending(v => v.PV).First(), low = values.OrderBy(v => v.PV).First();
            max = high.PV; maxTime = high.PT; min = low.PV; minTime = low.PT;
            avg = Math.Round(values.Average(v => v.PV), 4);
            // Example: readings 2, 4 and 6 give max 6, min 2, average 4 and ratio (6 - 2) / 4 = 1;
            // a zero average gives ratio 0 instead of dividing.
            ampRatio = avg == 0 ? 0 : Math.Round((max - min) / avg, 4);
        }

        public Results<ScadaStationAnalysis> GetScadaSensorAnalysis(string divisionIds, string stationIDs, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string analysisDate, string stationTypeIds)
        {
            Results<ScadaStationAnalysis> rs = new Results<ScadaStationAnalysis>();
            DateTime day;
            // Only the date part is used; the analysis day and the day before are each summed up.
            if (!DateTime.TryParse(analysisDate, out day))
            {
                rs.say = new Status("1001", "分析日期无效");
                return rs;
            }
            // The station and sensor list, with real-time values and alarms, comes from
            // GetScadaRealTime, and its status is passed on.
            Results<ScadaStation> stations = GetScadaRealTime(divisionIds, stationIDs, deptIds, userID, dataKindIds, sensorTypeIds, stationTypeIds);
            rs.say = stations.say;
            foreach (ScadaStation station in stations.getMe)
            {
                ScadaStationAnalysis analysis = new ScadaStationAnalysis
                {
                    stationID = station.stationID, stationName = station.stationName, stationTypeID = station.stationTypeID,
                    stationTypeName = station.stationTypeName, divisionID = station.divisionID, divisionName = station.divisionName
                };
                foreach (ScadaSensor sensor in station.sensorItems)
                {
                    SensorAnalysis a = new SensorAnalysis
                    {
                        sensorID = sensor.sensorID, sensorName = sensor.sensorName, sensorShortName = sensor.sensorShortName, lastValue = sensor.lastValue,
                        lastTime = sensor.lastTime, alarm = sensor.alarm, unit = sensor.unit, sensorTypeName = sensor.sensorTypeName, dataKindName = sensor.dataKindName
                    };
                    double max, min, avg, amp; string maxTime, minTime;
                    // Each sensor costs two DayStatistics calls, each reading its own day table.
                    DayStatistics(sensor.sensorID, day.Date, out max, out maxTime, out min, out minTime, out avg, out amp);
                    a.todayMaxValue = max; a.todayMaxValueTime = maxTime; a.todayMinValue = min; a.todayMinValueTime = minTime; a.todayAvegValue = avg; a.todayAmpRatio = amp;
                    DayStatistics(sensor.sensorID, day.Date.AddDays(-1), out max, out maxTime, out min, out minTime, out avg, out amp);
                    a.preDayMaxValue = max; a.preDayMaxValueTime = maxTime; a.preDayMinValue = min; a.preDayMinValueTime = minTime; a.preDayAvegValue = avg; a.preDayAmpRatio = amp;
                    analysis.sensorAnalysis.Add(a);
                }
                rs.getMe.Add(analysis);
            }
            return rs;
        }

        public Results<SenorAnalysisTwoDay> GetScadaSensorAnalysisTwoDays(string divisionIds, string deptIds, string userID, string dataKindIds, string sensorTypeIds, string analysisDate)
        {
            Results<SenorAnalysisTwoDay> rs = new Results<SenorAnalysisTwoDay>();
            // Station and station type filters are passed as null, which ScadaFilter's SplitList
            // treats as no filter.
            Results<ScadaStationAnalysis> stations = GetScadaSensorAnalysis(divisionIds, null, deptIds, userID, dataKindIds, sensorTypeIds, analysisDate, null);
            rs.say = stations.say;
            foreach (ScadaStationAnalysis station in stations.getMe)
            {
                // Flattens the stations into one row per sensor, copying the station's division
                // and name onto each.
                rs.getMe.AddRange(station.sensorAnalysis.Select(a => new SenorAnalysisTwoDay
                {
                    divisionID = station.divisionID, divisionName = station.divisionName, stationID = station.stationID, stationName = station.stationName,
                    sensorID = a.sensorID, sensorName = a.sensorName, sensorShortName = a.sensorShortName, lastValue = a.lastValue, lastTime = a.lastTime,
                    unit = a.unit, sensorTypeName = a.sensorTypeName, dataKindName = a.dataKindName, alarm = a.alarm,
                    todayMaxValue = a.todayMaxValue, todayMinValue = a.todayMinValue, todayAvegValue = a.todayAvegValue, todayAmpRatio = a.todayAmpRatio,
                    preDayMaxValue = a.preDayMaxValue, preDayMinValue = a.preDayMinValue, preDayAvegValue = a.preDayAvegValue, preDayAmpRatio = a.preDayAmpRatio
                }));
            }
            return rs;
        }

        /// <summary>
        /// A user's followed stations (the follows/ operations' FOLLOW_STATION).
        /// </summary>
        public Results<string> AddStationAttention(string userID, string stationID)
        {
            // Both follow operations hand the work to Product and return only its status.
            return new Results<string> { say = Product.AddFollow(userID, stationID) };
        }

        public Results<string> CancelStationAttention(string userID, string stationID)
        {
            return new Results<string> { say = Product.UnFollow(userID, stationID) };
        }

        #endregion

        #region 站点与传感器维护

        private static bool StationExists(string stationID)
        {
            string errMsg;
            // The ID goes through DBTool.ToInt before binding, so the count compares Station.ID
            // against an int.
            return DBTool.ToInt(ScadaScalar("select count(1) from Station where ID = @id", new List<SqlParameter> { new SqlParameter("@id", DBTool.ToInt(stationID)) }, out errMsg)) > 0;
        }

        public Results<string> InsertSensor(string sensorID, string sensorName, string shortName, string stationID, string typeID)
        {
            Results<string> rs = new Results<string>();
            string errMsg;
            // Checks go in order: blank ID or name gives 1001, a missing station 1003, an ID
            // already used 1004; only then is the row written.
            if (string.IsNullOrWhiteSpace(sensorID) || string.IsNullOrWhiteSpace(sensorName))
                rs.say = new Status("1001", "传感器ID和名称不能为空");
            else if (!StationExists(stationID))
                rs.say = new Status("1003", "站点不存在");
            else if (SensorRow(sensorID, out errMsg) != null)
                rs.say = new Status("1004", "传感器ID已存在");
            else
            {
                // The ID is stored trimmed; a null shortName becomes empty text and an empty
                // typeID NULL.
                ScadaExecute("insert into Sensor(ID,Name,ShortName,StationID,SensorTypeID) values(@id,@name,@short,@station,@type)", new List<SqlParameter>
                {
                    new SqlParameter("@id", sensorID.Trim()), new SqlParameter("@name", sensorName), new SqlParameter("@short", shortName ?? ""),
                    new SqlParameter("@station", DBTool.ToInt(stationID)), new SqlParameter("@type", string.IsNullOrEmpty(typeID) ? (object)DBNull.Value : DBTool.ToInt(typeID))
                }, out errMsg);
                rs.say = string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg);
                // The trimmed ID is returned whatever the insert's outcome; the status tells
                // whether it was written.
                rs.getMe.Add(sensorID.Trim());
            }
            return rs;
        }

        /// <summary>
        /// The sensors (a comma-separated list of IDs) with their real-time values.
        /// </summary>
        public Results<string> DeleteSensors(string sensorID)
        {
            Results<string> rs = new Results<string>();
            List<string> ids = SplitList(sensorID);
            if (ids.Count == 0)
            {
                rs.say = new Status("1001", "传感器ID不能为空");
                return rs;
            }
            var ps = new List<SqlParameter>();
            string inList = InList("id", ids, ps);
            // One ps serves both deletes, which Fresh makes possible; the real-time rows are
            // deleted only if the sensor delete succeeded.
            int n = ScadaExecute("delete from Sensor where ID" + inList, ps, out string errMsg);
            if (string.IsNullOrEmpty(errMsg))
                ScadaExecute("delete from SensorRealTime where SensorID" + inList, ps, out errMsg);
            // n counts Sensor rows only; none deleted gives 1003, while the requested IDs are
            // returned in every case.
            rs.say = !string.IsNullOrEmpty(errMsg) ? new Status("1002", errMsg) : n == 0 ? new Status("1003", "传感器不存在") : new Status();
            rs.getMe.AddRange(ids);
            return rs;
        }

        /// <summary>
        /// XY: the sensor's place in its station's picture, "x,y".
        /// </summary>
        public Results<string> EditSensor(string sensorID, string sensorName, string shortName, string stationID, string typeID, string XY)
        {
            Results<string> rs = new Results<string>();
            string errMsg;
            // A missing sensor gives 1003 before the station is looked at; an empty stationID
            // skips the station check and keeps the old station.
            if (SensorRow(sensorID, out errMsg) == null)
            {
                rs.say = new Status("1003", "传感器不存在");
                return rs;
            }
            if (!string.IsNullOrEmpty(stationID) && !StationExists(stationID))
            {
                rs.say = new Status("1003", "站点不存在");
                return rs;
            }
            // XY must split into exactly two parts to change the place: "12.5,30" sets X to 12.5
            // and Y to 30, while "12.5" or an empty XY leaves both as they were.
            string[] xy = (XY ?? "").Split(',');
            var ps = new List<SqlParameter>
            {
                new SqlParameter("@id", sensorID), new SqlParameter("@name", (object)sensorName ?? DBNull.Value), new SqlParameter("@short", (object)shortName ?? DBNull.Value),
                new SqlParameter("@station", string.IsNullOrEmpty(stationID) ? (object)DBNull.Value : DBTool.ToInt(stationID)),
                new SqlParameter("@type", string.IsNullOrEmpty(typeID) ? (object)DBNull.Value : DBTool.ToInt(typeID)),
                new SqlParameter("@x", xy.Length == 2 ? (object)DBTool.ToDouble(xy[0]) : DBNull.Value), new SqlParameter("@y", xy.Length == 2 ? (object)DBTool.ToDouble(xy[1]) : DBNull.Value)
            };
            // isnull keeps each column whose parameter is NULL, so a null name or shortName and an
            // empty stationID or typeID leave those columns unchanged; an empty-string name is not
            // NULL and is written.
            ScadaExecute(@"update Sensor set Name = isnull(@name,Name),ShortName = isnull(@short,ShortName),StationID = isnull(@station,StationID),
                                SensorTypeID = isnull(@type,SensorTypeID),X = isnull(@x,X),Y = isnull(@y,Y) where ID = @id", ps, out errMsg);
            rs.say = string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg);
            rs.getMe.Add(sensorID);
            return rs;
        }

        public Results<int> InsertStation(string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y)
        {
            Results<int> rs = new Results<int>();
            string errMsg;
            if (string.IsNullOrWhiteSpace(stationName))
            {
                rs.say = new Status("1001", "站点名称不能为空");
                return rs;
            }
            // Names must be unique among stations; a duplicate gives 1004 before the insert.
            if (DBTool.ToInt(ScadaScalar("select count(1) from Station where Name = @name", new List<SqlParameter> { new SqlParameter("@name", stationName) }, out errMsg)) > 0)
            {
                rs.say = new Status("1004", "站点名称已存在");
                return rs;
            }
            // Insert and SCOPE_IDENTITY run in one batch, so the scalar is the new station's
            // identity value, returned in getMe.
            object id = ScadaScalar("insert into Station(Name,StationNO,StationTypeID,DivisionID,Address,X,Y) values(@name,@no,@type,@div,@address,@x,@y);select SCOPE_IDENTITY()",
                StationParameters(divisionID, stationTypeID, stationNo, stationName, address, x, y), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe.Add(DBTool.ToInt(id));
            return rs;
        }

        private static List<SqlParameter> StationParameters(string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y)
        {
            return new List<SqlParameter>
            {
                new SqlParameter("@name", stationName), new SqlParameter("@no", stationNo ?? ""),
                new SqlParameter("@type", string.IsNullOrEmpty(stationTypeID) ? (object)DBNull.Value : DBTool.ToInt(stationTypeID)),
                new SqlParameter("@div", (object)divisionID ?? DBNull.Value), new SqlParameter("@address", address ?? ""),
                new SqlParameter("@x", DBTool.ToDouble(x)), new SqlParameter("@y", DBTool.ToDouble(y))
            };
        }

        public Results<int> EditStation(string stationID, string divisionID, string stationTypeID, string stationNo, string stationName, string address, string x, string y)
        {
            Results<int> rs = new Results<int>();
            if (!StationExists(stationID))
            {
                rs.say = new Status("1003", "站点不存在");
                return rs;
            }
            if (string.IsNullOrWhiteSpace(stationName))
            {
                rs.say = new Status("1001", "站点名称不能为空");
                return rs;
            }
            // Unlike EditSensor, every column is overwritten, so values left out are stored as
            // StationParameters' defaults; n is the number of updated rows.
            var ps = StationParameters(divisionID, stationTypeID, stationNo, stationName, address, x, y);
            ps.Add(new SqlParameter("@id", DBTool.ToInt(stationID)));
            int n = ScadaExecute("update Station set Name = @name,StationNO = @no,StationTypeID = @type,DivisionID = @div,Address = @address,X = @x,Y = @y where ID = @id", ps, out string errMsg);
            rs.say = string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg);
            rs.getMe.Add(n);
            return rs;
        }

        /// <summary>
        /// A station with its sensors and their real-time values.
        /// </summary>
        public Results<int> DeleteStation(string stationID)
        {
            Results<int> rs = new Results<int>();
            if (!StationExists(stationID))
            {
                rs.say = new Status("1003", "站点不存在");
                return rs;
            }
            var ps = new List<SqlParameter> { new SqlParameter("@id", DBTool.ToInt(stationID)) };
            string errMsg;
            // Real-time rows go first because their subquery finds the station's sensors through
            // the Sensor rows the next statement deletes; the station row goes last.
            ScadaExecute("delete from SensorRealTime where SensorID in (select ID from Sensor where StationID = @id)", ps, out errMsg);
            ScadaExecute("delete from Sensor where StationID = @id", ps, out errMsg);
            int n = ScadaExecute("delete from Station where ID = @id", ps, out errMsg);
            rs.say = string.IsNullOrEmpty(errMsg) ? new Status() : new Status("1002", errMsg);
            rs.getMe.Add(n);
            return rs;
        }

        #endregion

        #region 站点分组权限

        /// <summary>
        /// Each group's stations (STATION_ROLE): the group's rows are replaced by the stations given.
        /// </summary>
        public Results<int> StationRoleManage(StationRole data)
        {
            Results<int> rs = new Results<int>();
            // Null data or an empty list is refused before any change.
            if (data == null || data.StationRoleLists == null || data.StationRoleLists.Count == 0)
            {
                rs.say = new Status("1001", "分组权限不能为空");
                return rs;
            }
            string errMsg;
            foreach (StationRoleItem item in data.StationRoleLists)
            {
                // Every group is checked against FLOW_GROUPS before anything is deleted, so one
                // unknown group leaves STATION_ROLE untouched; this check uses the DataBaseHelper
                // overload without the SCADA connection string.
                if (DBTool.ToInt(DataBaseHelper.ExecuteScalar("select count(1) from FLOW_GROUPS where 机构ID = @id", new[] { new SqlParameter("@id", item.GroupID) }, out errMsg)) == 0)
                {
                    rs.say = new Status("1003", "分组不存在：" + item.GroupID);
                    return rs;
                }
            }
            int count = 0;
            foreach (StationRoleItem item in data.StationRoleLists)
            {
                // Replacing means deleting all of the group's rows and inserting the given
                // stations: null StationIDs just clears the group, and a group listed twice ends
                // with the later list.
                ScadaExecute("delete from STATION_ROLE where GroupID = @group", new List<SqlParameter> { new SqlParameter("@group", item.GroupID) }, out errMsg);
                foreach (int stationID in item.StationIDs ?? new List<int>())
                {
                    count += ScadaExecute("insert into STATION_ROLE(GroupID,StationID) values(@group,@station)",
                        new List<SqlParameter> { new SqlParameter("@group", item.GroupID), new SqlParameter("@station", stationID) }, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        rs.say = new Status("1002", errMsg);
                        return rs;
                    }
                }
            }
            // count is the number of rows inserted across all groups.
            rs.getMe.Add(count);
            return rs;
        }

        public Results<StationRoleItem> GetStationRoleInfo(string GroupIDs)
        {
            Results<StationRoleItem> rs = new Results<StationRoleItem>();
            var ps = new List<SqlParameter>();
            List<string> ids = SplitList(GroupIDs);
            // Groups come from FLOW_GROUPS through the overload without the SCADA connection
            // string, all of them when no IDs are given; the parameters are used once, so they go
            // in without Fresh.
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 机构ID,名称 from FLOW_GROUPS" + (ids.Count > 0 ? " where 机构ID" + InList("g", ids, ps) : "") + " order by 机构ID", ps.ToArray(), out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            // All role rows are read once and matched to each group in memory; a group without
            // rows gets an empty StationIDs list, ordered by station ID.
            DataTable roles = ScadaQuery("select GroupID,StationID from STATION_ROLE order by StationID", new List<SqlParameter>(), out errMsg);
            foreach (DataRow row in dt.Rows)
            {
                int group = DBTool.ToInt(row["机构ID"]);
                rs.getMe.Add(new StationRoleItem
                {
                    GroupID = group,
                    GroupName = DBTool.ToString(row["名称"]),
                    StationIDs = roles.Rows.Cast<DataRow>().Where(r => DBTool.ToInt(r["GroupID"]) == group).Select(r => DBTool.ToInt(r["StationID"])).ToList()
                });
            }
            return rs;
        }

        public Results<GroupInfo> GetGroupInfoList()
        {
            Results<GroupInfo> rs = new Results<GroupInfo>();
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 机构ID,名称 from FLOW_GROUPS order by 机构ID", out string errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                rs.say = new Status("1002", errMsg);
                return rs;
            }
            rs.getMe = dt.Rows.Cast<DataRow>().Select(r => new GroupInfo { GroupID = DBTool.ToInt(r["机构ID"]), GroupName = DBTool.ToString(r["名称"]) }).ToList();
            return rs;
        }

        /// <summary>
        /// The stations of the group named, with their sensors' real-time values.
        /// </summary>
        public Results<StationDMA> GetScadaStationList(string GroupName)
        {
            Results<StationDMA> rs = new Results<StationDMA>();
            if (string.IsNullOrWhiteSpace(GroupName))
            {
                rs.say = new Status("1001", "分组名称不能为空");
                return rs;
            }
            // The group is looked up by its name; if several share it, the first row's ID is used.
            DataTable groups = DataBaseHelper.ExecuteDataTable("select 机构ID from FLOW_GROUPS where 名称 = @name", new[] { new SqlParameter("@name", GroupName) }, out string errMsg);
            if (groups == null || groups.Rows.Count == 0)
            {
                rs.say = new Status("1003", "分组不存在");
                return rs;
            }
            // Passing the ID as deptIds limits GetScadaRealTime to the group's STATION_ROLE
            // stations; stations without active sensors are left out there, as everywhere it is
            // used.
            Results<ScadaStation> stations = GetScadaRealTime(null, null, DBTool.ToString(groups.Rows[0]["机构ID"]), null, null, null, null);
            rs.say = stations.say;
            rs.getMe = stations.getMe.Select(s => ToStationDMA(s)).ToList();
            return rs;
        }

        private static StationDMA ToStationDMA(ScadaStation s)
        {
            // alarm turns ToAlarmItem's alarmID text back into 0, 1 or 2, and the station's ID,
            // name, area and type are repeated on each sensor.
            return new StationDMA
            {
                stationID = DBTool.ToInt(s.stationID), stationName = s.stationName, stationTypeID = s.stationTypeID, address = s.address,
                minScale = s.minScale, maxScale = s.maxScale, width = s.width, height = s.height, x = s.x, y = s.y,
                sensorDMA = s.sensorItems.Select(b => new SensorDMA
                {
                    alarm = DBTool.ToInt(b.alarm.alarmID), sensorID = b.sensorID, sensorName = b.sensorName, shortName = b.sensorShortName,
                    stationID = DBTool.ToInt(s.stationID), stationName = s.stationName, areaName = s.areaName, sensorTypeName = b.sensorTypeName,
                    unit = b.unit, lastValue = b.lastValue, lastTime = b.lastTime, stationType = s.stationTypeName
                }).ToList()
            };
        }

        #endregion
    }
}
