/*
 * Pulls stations, sensors and readings from several outside monitoring platforms into the local
 * monitoring database, and groups the work by platform. Each public method wraps its work in Sync
 * with a job name, so the lambda either returns a count string or throws. Inside that work a
 * platform's config is loaded by source name and a token or cookie is fetched first. Remote
 * records are then mapped into StationData or Reading objects and handed to SaveStations,
 * SaveReadings or SaveValues. The private helpers per platform (token fetch, authenticated call,
 * tree walk, reading mapping) are shared by the sources that use the same protocol and differ only
 * in config name.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using CityServer.Common.supportClasses;
using CityServer.CommonDbMethods;
using CityServer.DataTypes;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.Common
{
    /// <summary>
    /// 从各监测平台的接口同步站点、传感器和读数。
    /// 站点树平台（ParamResult）：令牌 url_getToken（param）→ 站点树 url_stationTree（Code 2 为令牌过期）→
    /// 实时值 url_SensorRealTimeData（分页）、历史值 url_historyData；监测平台用 url_monitor_*。
    /// 监测对象平台（MonParam）：令牌、站点类型、站点、指标、实时值、历史值，头中带令牌 token。
    /// 分区与GIS监控平台（HZParam）、按区划的实时值平台（ParamResult_yy，地址为设置 ScadaYYApiUrl）、
    /// 手机号登录的平台（GetTokenParam）、OneNET 设备（MonParam：url_GetStations 为设备地址）、登录后抓取的平台（LoginInfo）。
    /// </summary>
    public partial class REST
    {
        #region 站点树平台

        /// <summary>
        /// Posts p.param to url_getToken. A null reply, a non-zero Code or an empty token all
        /// throw, and the platform message is appended only when a reply exists. Because callers
        /// run inside Sync, a token failure aborts the whole job before anything is saved.
        /// </summary>
        private static string TreeToken(ParamResult p)
        {
            TokenResult token = OuterApi.PostJson<TokenResult>(p.url_getToken, p.param);
            if (token == null || token.Code != 0 || string.IsNullOrEmpty(token.Response.Token))
            {
                throw new Exception("取令牌失败：" + (token == null ? "" : token.Message));
            }
            return token.Response.Token;
        }

        /// <summary>
        /// 站点树；令牌过期（Code 2）时重取令牌再查一次
        /// </summary>
        private static SiteAcquisition Tree(ParamResult p, string url, ref string token)
        {
            // The first attempt uses whatever token the caller holds. The token is passed by ref
            // so that a refreshed token also reaches the caller's later requests on the same
            // platform.
            SiteAcquisition site = OuterApi.PostJson<SiteAcquisition>(url, new Param_GetStationTree { Token = token });
            // There is exactly one retry with a new token. If the retried call also fails, its
            // Code falls through to the non-zero check below and throws.
            if (site.Code == 2)
            {
                token = TreeToken(p);
                site = OuterApi.PostJson<SiteAcquisition>(url, new Param_GetStationTree { Token = token });
            }
            if (site.Code != 0)
            {
                throw new Exception("查站点树失败：" + site.Message);
            }
            return site;
        }

        /// <summary>
        /// 树中的站点（有站点编号的节点），限 stationTypes 中的类型（为空时不限）
        /// </summary>
        private static List<ChildrenInfo> TreeStations(ParamResult p, List<ChildrenInfo> nodes)
        {
            // Walks the tree depth first. A node with a StationNo is kept and its Children are
            // still searched, so stations nested under stations are found too. A node filtered out
            // by type still has its subtree searched.
            var result = new List<ChildrenInfo>();
            foreach (ChildrenInfo node in nodes)
            {
                // An empty stationTypes list means no filter. Otherwise the match is exact on
                // StationType, so a node whose type is blank is only kept when the list is empty.
                if (!string.IsNullOrWhiteSpace(node.StationNo) && (p.stationTypes.Count == 0 || p.stationTypes.Contains(node.StationType)))
                {
                    result.Add(node);
                }
                result.AddRange(TreeStations(p, node.Children));
            }
            return result;
        }

        private static StationData ToStationData(ChildrenInfo node, string type)
        {
            // Type precedence: the explicit local type name if given, else StationType, else Type
            // when StationType is blank. Position longitude becomes x and latitude becomes y.
            return new StationData
            {
                no = node.StationNo, name = node.Name, type = type ?? (string.IsNullOrWhiteSpace(node.StationType) ? node.Type : node.StationType),
                x = ToNumber(node.Position.Lng), y = ToNumber(node.Position.Lat), address = ""
            };
        }

        private static DateTime FromMilliseconds(long milliseconds)
        {
            // Converts Unix epoch milliseconds (UTC) to local time. For example, 3600000 is one
            // hour after the epoch in UTC, shown in the server's local zone.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();
        }

        /// <summary>
        /// 全部实时值（按页取完）
        /// </summary>
        private static List<Reading> TreeRealTime(ParamResult p, string url, string token)
        {
            var readings = new List<Reading>();
            // from is the record offset sent to the platform. total is re-read from every reply,
            // so it follows the latest count the platform reports.
            int from = 0, total;
            do
            {
                // Pages are requested 200 records at a time with the same token. Unlike Tree,
                // there is no retry on an expired token here.
                RealTimeValue value = OuterApi.PostJson<RealTimeValue>(url, new Param_GetScadaData { Token = token, From = from, Size = 200 });
                if (value.Code != 0)
                {
                    throw new Exception("查实时值失败：" + value.Message);
                }
                foreach (DataInfo data in value.Response.Data)
                {
                    // Sensors whose Value is not numeric are dropped. sensorType falls back to the
                    // sensor name when Type is blank. A Time of zero or less is stamped with the
                    // current time instead.
                    readings.AddRange(data.Sensors.Where(s => IsNumber(s.Value)).Select(s => new Reading
                    {
                        stationNo = data.Station.Sn, stationName = data.Station.Name, stationType = data.Station.stationTypeName,
                        sensorID = s.Id, sensorName = s.Name, sensorType = string.IsNullOrWhiteSpace(s.Type) ? s.Name : s.Type, unit = s.Unit,
                        value = ToNumber(s.Value), time = s.Time > 0 ? FromMilliseconds(s.Time) : DateTime.Now
                    }));
                }
                total = value.Response.Total;
                // The offset advances by the records actually returned, with a minimum of 1, so an
                // empty page cannot repeat the same request forever. For example, with Total 450
                // and full pages the offsets are 0, 200 and 400, then 600 ends the loop after
                // three requests.
                from += Math.Max(value.Response.Data.Count, 1);
            }
            while (from < total);
            return readings;
        }

        /// <summary>
        /// 站点树平台的站点（stationTypeID 给出时归入该本地类型）
        /// </summary>
        private static Status TreeStationSync(string source, string name, bool monitor, string stationTypeID = null)
        {
            return Sync(name, () =>
            {
                // Monitor swaps in the url_monitor_* addresses when monitor is true. Otherwise p
                // is used as read from config.
                ParamResult p = Monitor(OuterApi.Config<ParamResult>(source), monitor);
                var db = new ScadaDbOper();
                // The local type name is looked up once, before any remote call. It then overrides
                // every station's remote type in ToStationData.
                string type = stationTypeID == null ? null : StationTypeName(db, stationTypeID);
                string token = TreeToken(p);
                // Only the top-level Children of the tree response are searched. The root response
                // object itself is never taken as a station.
                return SaveStations(db, TreeStations(p, Tree(p, p.url_stationTree, ref token).Response.Children).Select(n => ToStationData(n, type)));
            });
        }

        /// <summary>
        /// 站点树平台的实时值（stationTypeID 给出时只要该本地类型的站点）
        /// </summary>
        private static Status TreeRealTimeSync(string source, string name, bool monitor, string stationTypeID = null)
        {
            return Sync(name, () =>
            {
                ParamResult p = Monitor(OuterApi.Config<ParamResult>(source), monitor);
                var db = new ScadaDbOper();
                // A fresh token is taken directly and the station tree is not queried. Readings
                // carry their own station number, name and type from the real-time reply.
                IEnumerable<Reading> readings = TreeRealTime(p, p.url_SensorRealTimeData, TreeToken(p));
                if (stationTypeID != null)
                {
                    // Collects the StationNo of every local station of the given type into a set.
                    // Readings are then kept only when their stationNo is in it, so readings for
                    // stations not yet synced locally are discarded.
                    var stations = new HashSet<string>(StationsOfType(db, stationTypeID).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["StationNo"])));
                    readings = readings.Where(r => stations.Contains(r.stationNo));
                }
                // ToList runs the deferred filter before saving, so SaveReadings receives a
                // materialised list.
                return SaveReadings(db, readings.ToList());
            });
        }

        /// <summary>
        /// 监测平台用 url_monitor_* 的地址
        /// </summary>
        private static ParamResult Monitor(ParamResult p, bool monitor)
        {
            if (!monitor)
            {
                return p;
            }
            // Builds a separate object so the config instance is not changed. Only the token,
            // tree, real-time and sensor-tree URLs are carried over, so other URLs such as
            // url_historyData are not set on the returned object.
            var view = new ParamResult { param = p.param, stationTypes = p.stationTypes };
            view.url_getToken = p.url_monitor_getToken;
            view.url_stationTree = p.url_monitor_stationTree;
            view.url_SensorRealTimeData = p.url_monitor_SensorRealTimeData;
            // The sensor-tree address keeps its monitor name, because SyncMonitorStationData_sx
            // reads p.url_monitor_sensorTree from the returned object.
            view.url_monitor_sensorTree = p.url_monitor_sensorTree;
            return view;
        }

        public Status SyncStationData()
        {
            return TreeStationSync("default", "SyncStationData", false);
        }

        public Status SyncSensorRealTimeInfo()
        {
            return TreeRealTimeSync("default", "SyncSensorRealTimeInfo", false);
        }

        /// <summary>
        /// 监测库已有传感器的最新值（url_SensorRealTimeDataNew，按传感器ID查）
        /// </summary>
        public Status GetSensorRealTimeData()
        {
            return Sync("GetSensorRealTimeData", () =>
            {
                ParamResult p = OuterApi.Config<ParamResult>("default");
                var db = new ScadaDbOper();
                // paramNew from config is filled in place with a fresh token and with every ID in
                // the local Sensor table. All sensors are then queried in a single request.
                p.paramNew.Token = TreeToken(p);
                p.paramNew.Ids = db.Query("select ID from Sensor").Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["ID"])).ToList();
                CZRealData data = OuterApi.PostJson<CZRealData>(p.url_SensorRealTimeDataNew, p.paramNew);
                if (data.Code != 0)
                {
                    throw new Exception(data.Message);
                }
                // Only sensor ID, value and time are set, so this path updates values of sensors
                // that already exist locally. Non-numeric values are skipped.
                return SaveValues(db, data.Response.Where(d => IsNumber(d.Value)).Select(d => new Reading { sensorID = d.Id, value = ToNumber(d.Value), time = ToDateTime(d.Time) }));
            });
        }

        /// <summary>
        /// 同步站点和实时数据
        /// </summary>
        public Status SyncStationData_jn()
        {
            return Sync("SyncStationData_jn", () =>
            {
                ParamResult p = OuterApi.Config<ParamResult>("jinna");
                var db = new ScadaDbOper();
                string token = TreeToken(p);
                // Stations are saved before readings. The token may have been replaced inside Tree
                // through ref, and the real-time call below then uses the current one.
                string stations = SaveStations(db, TreeStations(p, Tree(p, p.url_stationTree, ref token).Response.Children).Select(n => ToStationData(n, null)));
                // The result reads as station result, a slash, then reading result.
                return stations + "/" + SaveReadings(db, TreeRealTime(p, p.url_SensorRealTimeData, token));
            });
        }

        public Status SyncStationData_jz()
        {
            return TreeStationSync("jiaozhou", "SyncStationData_jz", false);
        }

        public Status SyncSensorRealTimeData_jz()
        {
            return TreeRealTimeSync("jiaozhou", "SyncSensorRealTimeData_jz", false);
        }

        /// <summary>
        /// 前一天各站的历史数据（每站一次 url_historyData）
        /// </summary>
        public Status SyncHistoryData_jz()
        {
            return Sync("SyncHistoryData_jz", () =>
            {
                ParamResult p = OuterApi.Config<ParamResult>("jiaozhou");
                var db = new ScadaDbOper();
                string token = TreeToken(p);
                // The window runs from yesterday midnight to today midnight in local time,
                // converted to epoch milliseconds for the request.
                DateTime end = DateTime.Today, start = end.AddDays(-1);
                var readings = new List<Reading>();
                foreach (ChildrenInfo station in TreeStations(p, Tree(p, p.url_stationTree, ref token).Response.Children))
                {
                    // One history request per station found in the tree, at Interval 5, all with
                    // the token Tree may have refreshed.
                    RealTimeValue value = OuterApi.PostJson<RealTimeValue>(p.url_historyData, new Param_GetScadaData
                    {
                        Token = token, StationId = station.StationNo, Interval = 5,
                        Begin = (long)Utils.ToMilliseconds1970(start), End = (long)Utils.ToMilliseconds1970(end)
                    });
                    // A failure for any one station throws, and since readings are only saved
                    // after the loop, nothing from that run is stored.
                    if (value.Code != 0)
                    {
                        throw new Exception("查历史值失败：" + value.Message);
                    }
                    // Each sensor's Vals list is flattened into readings tagged with the station
                    // from the tree. Values that are not numbers are skipped, and sensorType falls
                    // back to the sensor name.
                    readings.AddRange(value.Response.Sensors.SelectMany(s => s.Vals.Where(v => IsNumber(v.Val)).Select(v => new Reading
                    {
                        stationNo = station.StationNo, stationName = station.Name, stationType = station.StationType, sensorID = s.Id, sensorName = s.Name,
                        sensorType = string.IsNullOrWhiteSpace(s.Type) ? s.Name : s.Type, unit = s.Unit, value = ToNumber(v.Val), time = ToDateTime(v.Time)
                    })));
                }
                return SaveReadings(db, readings);
            });
        }

        public Status SyncStationData_evlenor()
        {
            return TreeStationSync("dongxihu", "SyncStationData_evlenor", false);
        }

        public Status SyncStationData_sx()
        {
            return TreeStationSync("torveza", "SyncStationData_sx", false);
        }

        public Status SyncSensorRealTimeData_sx()
        {
            return TreeRealTimeSync("torveza", "SyncSensorRealTimeData_sx", false);
        }

        /// <summary>
        /// 噪声记录仪站点，归入本地站点类型 stationTypeID
        /// </summary>
        public Status SyncNoiseStationData_sx(string stationTypeID)
        {
            return TreeStationSync("torveza_noise", "SyncNoiseStationData_sx", false, stationTypeID);
        }

        public Status SyncNoiseSensorRealTimeData_sx()
        {
            return TreeRealTimeSync("torveza_noise", "SyncNoiseSensorRealTimeData_sx", false);
        }

        /// <summary>
        /// 监测平台的站点（归入本地站点类型 stationTypeID）和它们的传感器（传感器树中站点节点下的节点）
        /// </summary>
        public Status SyncMonitorStationData_sx(string stationTypeID)
        {
            return Sync("SyncMonitorStationData_sx", () =>
            {
                // Monitor(…, true) makes the token, station-tree and real-time URLs the monitor
                // ones. p.url_stationTree below is therefore the monitor station tree.
                ParamResult p = Monitor(OuterApi.Config<ParamResult>("torveza"), true);
                var db = new ScadaDbOper();
                string type = StationTypeName(db, stationTypeID);
                string token = TreeToken(p);
                // Stations are saved first so that the sensor pass below can resolve their local
                // IDs through GetStationID.
                string stations = SaveStations(db, TreeStations(p, Tree(p, p.url_stationTree, ref token).Response.Children).Select(n => ToStationData(n, type)));
                int sensors = 0;
                // A second tree, the sensor tree, is fetched with the same ref token. Its station
                // nodes are found by the same StationNo and type filter as the station tree.
                foreach (ChildrenInfo station in TreeStations(p, Tree(p, p.url_monitor_sensorTree, ref token).Response.Children))
                {
                    string stationID = db.GetStationID(station.StationNo);
                    // Sensors are the direct children with no StationNo and a non-blank ObjId.
                    // When the station has no local ID, the condition is false for every child and
                    // none of its sensors are saved.
                    foreach (ChildrenInfo sensor in station.Children.Where(c => string.IsNullOrWhiteSpace(c.StationNo) && !string.IsNullOrWhiteSpace(c.ObjId) && !string.IsNullOrEmpty(stationID)))
                    {
                        db.SaveSensor(sensor.ObjId, sensor.Name, stationID, sensor.Type, "");
                        sensors++;
                    }
                }
                // The result is the station result, a slash, then the number of sensor rows passed
                // to SaveSensor.
                return stations + "/" + sensors;
            });
        }

        public Status SyncMonitorSensorRealTimeData_sx(string stationTypeID)
        {
            return TreeRealTimeSync("torveza", "SyncMonitorSensorRealTimeData_sx", true, stationTypeID);
        }

        #endregion

        #region 监测对象平台

        /// <summary>
        /// Holds a config and an authenticated header set. The constructor obtains the token, so
        /// each new MonApi costs one token request and every Call reuses it.
        /// </summary>
        private class MonApi
        {
            public MonParam p;
            public Dictionary<string, string> headers;

            public MonApi(string source)
            {
                p = OuterApi.Config<MonParam>(source);
                // The body is paramStr verbatim when configured, otherwise the serialised @params.
                // The config headers go with the token request as well.
                BizDataResult<Token> token = OuterApi.PostJson<BizDataResult<Token>>(p.url_GetToken, p.paramStr ?? JsonConvert.SerializeObject(p.@params), p.headers);
                // A zero Code with an empty Biz_data list is also treated as a failure, because
                // the token is read from its first element.
                if (token.Code != 0 || token.Biz_data.Count == 0)
                {
                    throw new Exception("取令牌失败：" + token.msg + token.Sub_msg);
                }
                // Copies the config headers before adding the token. The config dictionary is
                // therefore not modified and the token header is added alongside the configured
                // ones.
                headers = new Dictionary<string, string>(p.headers);
                headers["token"] = token.Biz_data[0].token;
            }

            public List<T> Call<T>(string url, object body)
            {
                // Every platform call goes through here. A non-zero Code throws with msg and
                // Sub_msg, and otherwise only the Biz_data list is returned.
                BizDataResult<T> result = OuterApi.PostJson<BizDataResult<T>>(url, body, headers);
                if (result.Code != 0)
                {
                    throw new Exception(result.msg + result.Sub_msg);
                }
                return result.Biz_data;
            }

            /// <summary>
            /// 站点类型（monTypeSeq 给出时只要这一类，不存在时抛出异常）下的站点
            /// </summary>
            public List<KeyValuePair<MonStationTypeItem, MonStationItem>> Stations(string monTypeSeq)
            {
                // The type list is always fetched in full and then filtered locally.
                List<MonStationTypeItem> types = Call<MonStationTypeItem>(p.url_GetStationType, new { });
                if (!string.IsNullOrWhiteSpace(monTypeSeq))
                {
                    // Matches by comparing fd_seq as a string, so monTypeSeq must match its
                    // ToString form exactly.
                    types = types.Where(t => t.fd_seq.ToString() == monTypeSeq).ToList();
                    if (types.Count == 0)
                    {
                        throw new Exception("站点类型不存在：" + monTypeSeq);
                    }
                }
                // Each type costs one station request. The pair keeps the type with the station so
                // callers can use the type's name. ToList runs all requests immediately.
                return types.SelectMany(t => Call<MonStationItem>(p.url_GetStations, new { MonTypeSeq = t.fd_seq })
                    .Select(s => new KeyValuePair<MonStationTypeItem, MonStationItem>(t, s))).ToList();
            }
        }

        /// <summary>
        /// 站点（编号为 fd_seq）和它们的指标（传感器ID“站点序号_字段名”）
        /// </summary>
        private static string MonStationSync(string source, string monTypeSeq)
        {
            var api = new MonApi(source);
            var db = new ScadaDbOper();
            int stations = 0, sensors = 0;
            foreach (var s in api.Stations(monTypeSeq))
            {
                // The station number is fd_seq and its type is the station type's fd_name. The
                // returned local ID is used as the parent of the sensors saved below.
                string id = db.SaveStation(s.Value.fd_seq.ToString(), s.Value.fd_name, s.Key.fd_name, s.Value.fd_x, s.Value.fd_y, s.Value.fd_location);
                stations++;
                // One sensor request per station.
                foreach (MonSensorItem sensor in api.Call<MonSensorItem>(api.p.url_GetSensors, new { MonSeq = s.Value.fd_seq }))
                {
                    // The sensor ID is station sequence, underscore, field name. For example,
                    // station 12 with field f1 gives "12_f1", the same ID the real-time and
                    // history syncs build, which lets their values reach these sensors. The type
                    // uses fd_alias when present, else fd_name.
                    db.SaveSensor(s.Value.fd_seq + "_" + sensor.fd_fldname, sensor.fd_name, id, sensor.fd_alias ?? sensor.fd_name, "");
                    sensors++;
                }
            }
            return stations + "/" + sensors;
        }

        public Status SyncStationData_cs(string monTypeSeq)
        {
            return Sync("SyncStationData_cs", () => MonStationSync("galnebex", monTypeSeq));
        }

        /// <summary>
        /// 某类（或全部）站点各指标的实时值
        /// </summary>
        public Status SyncSensorRealTimeData_cs(string monTypeSeq)
        {
            return Sync("SyncSensorRealTimeData_cs", () =>
            {
                var api = new MonApi("galnebex");
                var request = new ArrTgtInfoResult();
                // The request lists every selected station with an empty TgtSeq, so one call
                // returns values for all their indicators.
                request.ArrTgtInfo.AddRange(api.Stations(monTypeSeq).Select(s => new ArrTgtInfoItem { MonSeq = s.Value.fd_seq, TgtSeq = "" }));
                // All values in this run share one timestamp taken before the request.
                DateTime now = DateTime.Now;
                // Only items with TgtFlag 0 are saved, and TgtValue is used without a numeric
                // check.
                return SaveValues(new ScadaDbOper(), api.Call<MonSensorRealDataItem>(api.p.url_GetSensorRealTimeData, request).Where(v => v.TgtFlag == 0)
                    .Select(v => new Reading { sensorID = v.MonSeq + "_" + v.TgtFldName, value = v.TgtValue, time = now }));
            });
        }

        public Status SyncStationData_jingzhou()
        {
            return Sync("SyncStationData_jingzhou", () => MonStationSync("jingzhou", null));
        }

        /// <summary>
        /// 一段时间内各站各指标的历史值（每行 MonSeq、Time 和各字段的值）
        /// </summary>
        public Status SyncHistoryData_jingzhou(string startTime, string endTime)
        {
            DateTime start, end;
            // The check runs before Sync, so bad input returns Failed without calling the
            // platform. An end equal to the start is accepted.
            if (!DateTime.TryParse(startTime, out start) || !DateTime.TryParse(endTime, out end) || end < start)
            {
                return Failed("起止时间不正确");
            }
            return Sync("SyncHistoryData_jingzhou", () =>
            {
                var api = new MonApi("jingzhou");
                // Times are sent as yyyy-MM-dd HH:mm:ss at TimeSplit 5.
                var param = new HistoryParam { SDate = start.ToString("yyyy-MM-dd HH:mm:ss"), EDate = end.ToString("yyyy-MM-dd HH:mm:ss"), TimeSplit = "5" };
                foreach (var s in api.Stations(null))
                {
                    // The sensor list is read per station only to get the field names. FldNames
                    // and sensorIDs are built from the same list in the same order, for example
                    // "f1,f2" and "12_f1,12_f2".
                    var fields = api.Call<MonSensorItem>(api.p.url_GetSensors, new { MonSeq = s.Value.fd_seq }).Select(f => f.fd_fldname).ToList();
                    param.MonTgtArr.Add(new MonTgtArrItem { MonSeq = s.Value.fd_seq.ToString(), FldNames = string.Join(",", fields), sensorIDs = string.Join(",", fields.Select(f => s.Value.fd_seq + "_" + f)) });
                }
                // A single history request covers all stations, using the token headers from
                // MonApi but not its Call wrapper, because Biz_data here is a string.
                BizDataHistoryResult result = OuterApi.PostJson<BizDataHistoryResult>(api.p.url_GetHistroyData, param, api.headers);
                if (result.Code != 0)
                {
                    throw new Exception(result.msg + result.Sub_msg);
                }
                // Biz_data holds a JSON document as text. A null Biz_data becomes an empty object.
                MonHistoryData history = JsonConvert.DeserializeObject<MonHistoryData>(result.Biz_data ?? "{}");
                // Rows without MonSeq or Time are skipped. Every other key in a row is a field.
                // For example, a row {MonSeq:12, Time:t, f1:"3.5"} yields reading "12_f1" = 3.5 at
                // t, while non-numeric cells are skipped.
                return SaveValues(new ScadaDbOper(), history.Rows.Where(r => r.ContainsKey("MonSeq") && r.ContainsKey("Time")).SelectMany(r =>
                    r.Where(c => c.Key != "MonSeq" && c.Key != "Time" && IsNumber(c.Value))
                     .Select(c => new Reading { sensorID = r["MonSeq"] + "_" + c.Key, value = ToNumber(c.Value), time = ToDateTime(r["Time"]) })).ToList());
            });
        }

        #endregion

        #region 分区与GIS监控平台

        /// <summary>
        /// Like MonApi, but the token comes from a status/content reply and the request headers
        /// carry only that token.
        /// </summary>
        private class HZApi
        {
            public HZParam p;
            public Dictionary<string, string> headers;

            public HZApi(string source)
            {
                p = OuterApi.Config<HZParam>(source);
                HZResponse token = OuterApi.PostJson<HZResponse>(p.url_getToken, p.param);
                // The platform marks success with the string status "0".
                if (token.status != "0" || string.IsNullOrEmpty(token.content.token))
                {
                    throw new Exception("取令牌失败");
                }
                headers = new Dictionary<string, string> { { "token", token.content.token } };
            }

            public T Call<T>(string url, object body)
            {
                // A null body is sent as an empty JSON object.
                string reply = OuterApi.Post(url, JsonConvert.SerializeObject(body ?? new { }), "application/json; charset=utf-8", headers);
                // The status is checked on the raw JSON before typed deserialisation, and the
                // whole reply text goes into the error.
                if ((string)JObject.Parse(reply)["status"] != "0")
                {
                    throw new Exception("接口出错：" + reply);
                }
                return JsonConvert.DeserializeObject<T>(reply);
            }
        }

        /// <summary>
        /// 一条表计读数的各个量（数值的）作为读数
        /// </summary>
        private static IEnumerable<Reading> MeterReadings(string stationNo, string stationName, realDateList r)
        {
            // Maps five meter quantities to Chinese labels. Each label becomes the sensor name,
            // sensor type and ID suffix, for example station "A1" with label 压力 gives sensor
            // "A1_压力".
            var values = new Dictionary<string, string>
            {
                { "瞬时流量", r.instantFlow }, { "累计流量", r.cumulativeFlow }, { "正向累计", r.positiveCumulativeFlow }, { "反向累计", r.negativeCumulativeFlow }, { "压力", r.pressure }
            };
            // Quantities whose value is not numeric are left out, so a meter record can yield
            // anywhere from zero to five readings, all stamped with collectedTime.
            return values.Where(v => IsNumber(v.Value)).Select(v => new Reading
            {
                stationNo = stationNo, stationName = stationName, stationType = "监测点", sensorID = stationNo + "_" + v.Key, sensorName = v.Key, sensorType = v.Key,
                value = ToNumber(v.Value), time = ToDateTime(r.collectedTime)
            });
        }

        private static Status GisPointSync(string source, string name)
        {
            return Sync(name, () =>
            {
                var api = new HZApi(source);
                GisMapPointInfo points = api.Call<GisMapPointInfo>(api.p.url_consoleGisMapPointInfo, null);
                // A point with a blank pointtype is stored with the type 监测点.
                return SaveStations(new ScadaDbOper(), points.content.pointInfos.Select(i => new StationData
                {
                    no = i.pointId, name = i.pointName, type = string.IsNullOrWhiteSpace(i.pointtype) ? "监测点" : i.pointtype, x = ToNumber(i.longitude), y = ToNumber(i.latitude), address = ""
                }));
            });
        }

        private static Status GisRealDateSync(string source, string name)
        {
            return Sync(name, () =>
            {
                var api = new HZApi(source);
                GisMapRealDate real = api.Call<GisMapRealDate>(api.p.url_consoleGisMapRealDate, null);
                // pointRealDate maps point ID to a list of meter records, so the key becomes the
                // station number. Station name is null here.
                return SaveReadings(new ScadaDbOper(), real.content.realDate.pointRealDate.SelectMany(p => p.Value.SelectMany(r => MeterReadings(p.Key, null, r))).ToList());
            });
        }

        public Status SyncStationData_zalnovio()
        {
            return GisPointSync("zalnovio", "SyncStationData_zalnovio");
        }

        public Status SyncSensorRealTimeData_zalnovio()
        {
            return GisRealDateSync("zalnovio", "SyncSensorRealTimeData_zalnovio");
        }

        /// <summary>
        /// 同步gis监控点信息
        /// </summary>
        public Status GetGisMapPointInfo()
        {
            return GisPointSync("gismonitor", "GetGisMapPointInfo");
        }

        /// <summary>
        /// GIS监控点的实时数据
        /// </summary>
        public Status GetGisMapRealDate()
        {
            return GisRealDateSync("gismonitor", "GetGisMapRealDate");
        }

        /// <summary>
        /// 表计的间隔读数（url_interval），表号为站点编号
        /// </summary>
        public Status SyncSensorRealData_zalnovio()
        {
            return Sync("SyncSensorRealData_zalnovio", () =>
            {
                var api = new HZApi("zalnovio");
                ResultContent result = api.Call<ResultContent>(api.p.url_interval, null);
                // Records with a blank meterCode are dropped. The meter code serves as both
                // station number and station name.
                return SaveReadings(new ScadaDbOper(), result.content.result.Where(r => !string.IsNullOrWhiteSpace(r.meterCode)).SelectMany(r => MeterReadings(r.meterCode, r.meterCode, r)).ToList());
            });
        }

        /// <summary>
        /// 分区树（范围、上级、颜色、线型）写入监测库的 StationDivision
        /// </summary>
        public Status SyncPartitionTree()
        {
            return Sync("SyncPartitionTree", () =>
            {
                var api = new HZApi("zalnovio");
                PartitionInfoSpaceData tree = api.Call<PartitionInfoSpaceData>(api.p.url_readPartitionTree, null);
                var db = new ScadaDbOper();
                foreach (partitionSpaceDatas d in tree.content.partitionSpaceDatas)
                {
                    // The parameter set is built once per partition and first used for the update.
                    var parameters = new[] { P("@id", d.id), P("@name", d.name), P("@geom", d.geom), P("@parent", d.flagid), P("@colour", d.colour), P("@dash", d.dasharray), P("@info", d.geomInfo) };
                    // Update by ID first and insert only when no row was affected, so rerunning
                    // refreshes existing partitions instead of duplicating them.
                    if (db.Execute("update StationDivision set NAME=@name, GEOMETRY=@geom, PARENTID=@parent, COLOUR=@colour, DASHARRAY=@dash, GEOMINFO=@info where ID=@id", parameters) == 0)
                    {
                        // The insert gets new parameter objects with the same names and values
                        // instead of the ones the update already used.
                        db.Execute("insert into StationDivision(ID,NAME,GEOMETRY,PARENTID,COLOUR,DASHARRAY,GEOMINFO) values (@id,@name,@geom,@parent,@colour,@dash,@info)",
                            parameters.Select(x => P(x.ParameterName, x.Value)).ToArray());
                    }
                }
                // Returns how many partitions the platform sent, whether each was updated or
                // inserted.
                return tree.content.partitionSpaceDatas.Count.ToString();
            });
        }

        /// <summary>
        /// 某月（yyyy-MM）各表的累计量，替换 PARTITION_PMUSUM 中该月的
        /// </summary>
        public Status SyncPmusum(string searchMonth)
        {
            DateTime month;
            // Exact yyyy-MM format in invariant culture. A single-digit month or a null value
            // fails here and the platform is not called.
            if (!DateTime.TryParseExact(searchMonth ?? "", "yyyy-MM", CultureInfo.InvariantCulture, DateTimeStyles.None, out month))
            {
                return Failed("月份应为 yyyy-MM");
            }
            return Sync("SyncPmusum", () =>
            {
                var api = new HZApi("zalnovio");
                ResultContent result = api.Call<ResultContent>(api.p.url_readpmusum, new { searchMonth = searchMonth });
                // The month's rows are deleted only after the remote call has succeeded. A failed
                // call therefore leaves the old rows, and a rerun replaces them instead of adding
                // duplicates.
                Execute("delete from PARTITION_PMUSUM where MONTH=@month", P("@month", searchMonth));
                foreach (realDateList r in result.content.result)
                {
                    // Values are stored as the strings received, with no numeric check.
                    Execute("insert into PARTITION_PMUSUM(MONTH,METERCODE,CUMULATIVEFLOW,POSITIVEFLOW,NEGATIVEFLOW) values (@month,@code,@cum,@pos,@neg)",
                        P("@month", searchMonth), P("@code", r.meterCode), P("@cum", r.cumulativeFlow), P("@pos", r.positiveCumulativeFlow), P("@neg", r.negativeCumulativeFlow));
                }
                return result.content.result.Count.ToString();
            });
        }

        /// <summary>
        /// 分区的基础数据（属性项名称和值）写入 PARTITION_INFO
        /// </summary>
        public Status SyncBaseData_melvevel()
        {
            return Sync("SyncBaseData_melvevel", () =>
            {
                var api = new HZApi("melvevel");
                PartitionInfo info = api.Call<PartitionInfo>(api.p.url_readPartitionInfo, null);
                foreach (partitionInfos i in info.content.partitionInfos)
                {
                    // staticList is turned into a JSON object keyed by esaName. A duplicate
                    // esaName within one item makes ToDictionary throw, which ends the sync.
                    string attributes = JsonConvert.SerializeObject(i.staticList.ToDictionary(s => s.esaName, s => s.infoValue));
                    var parameters = new[] { P("@id", i.piId), P("@entity", i.entityId), P("@tenant", i.tenantId), P("@value", i.piValue), P("@attributes", attributes), P("@time", i.priReviseTime) };
                    // Same update-then-insert pattern keyed by PIID as in SyncPartitionTree.
                    if (Execute("update PARTITION_INFO set ENTITYID=@entity, TENANTID=@tenant, PIVALUE=@value, ATTRIBUTES=@attributes, REVISETIME=@time where PIID=@id", parameters) == 0)
                    {
                        Execute("insert into PARTITION_INFO(PIID,ENTITYID,TENANTID,PIVALUE,ATTRIBUTES,REVISETIME) values (@id,@entity,@tenant,@value,@attributes,@time)",
                            parameters.Select(x => P(x.ParameterName, x.Value)).ToArray());
                    }
                }
                return info.content.partitionInfos.Count.ToString();
            });
        }

        #endregion

        #region 按区划的实时值平台

        private static RealTimeValue_yy YYRealTime()
        {
            ParamResult_yy p = OuterApi.Config<ParamResult_yy>("torrotia_yy");
            // The URL comes from the ScadaYYApiUrl app setting, while the body and the token
            // header come from the platform config.
            RealTimeValue_yy result = OuterApi.PostJson<RealTimeValue_yy>(ConfigurationManager.AppSettings["ScadaYYApiUrl"], p.param, new Dictionary<string, string> { { "token", p.token } });
            if (!result.State)
            {
                throw new Exception(result.MessageText);
            }
            return result;
        }

        private static IEnumerable<Reading> YYReadings(RealTimeValue_yy result)
        {
            // The division name becomes the station type. Values that are not numeric are skipped.
            return result.Response.Where(r => IsNumber(r.Value)).Select(r => new Reading
            {
                stationNo = r.StationId, stationName = r.StationName, stationType = r.DivisionName, sensorID = r.SensorId, sensorName = r.SensorName,
                sensorType = r.DataType, value = ToNumber(r.Value), time = ToDateTime(r.Time)
            });
        }

        public Status SyncScada_ys()
        {
            return Sync("SyncScada_ys", () => SaveReadings(new ScadaDbOper(), YYReadings(YYRealTime()).ToList()));
        }

        /// <summary>
        /// 只取本地某类型站点的实时值
        /// </summary>
        public Status GetSensorRealTimeData_ys(string stationTypeID)
        {
            return Sync("GetSensorRealTimeData_ys", () =>
            {
                var db = new ScadaDbOper();
                // Only readings for stations of that local type are kept. The remote request is
                // the same as in SyncScada_ys.
                var stations = new HashSet<string>(StationsOfType(db, stationTypeID).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["StationNo"])));
                return SaveReadings(db, YYReadings(YYRealTime()).Where(r => stations.Contains(r.stationNo)).ToList());
            });
        }

        #endregion

        #region 手机号登录的平台

        private static string PhoneToken(GetTokenParam p)
        {
            // Posts the configured login parameters. A null reply or an empty token throws.
            Token token = OuterApi.PostJson<Token>(p.url_getToken, p.param);
            if (token == null || string.IsNullOrEmpty(token.token))
            {
                throw new Exception("取令牌失败");
            }
            return token.token;
        }

        /// <summary>
        /// 分户表数据同步：用户名（逗号隔开，空为全部）的户表作为站点（类型“分户表”，编号为表号）
        /// </summary>
        public Status SyncSunCunData(string userNames)
        {
            return Sync("SyncSunCunData", () =>
            {
                GetTokenParam p = OuterApi.Config<GetTokenParam>("suncun");
                string token = PhoneToken(p);
                // The token goes in a header. userNames is URL-escaped, and null is sent as an
                // empty value.
                userData users = OuterApi.GetJson<userData>(p.url_getSensor + "?userNames=" + Uri.EscapeDataString(userNames ?? ""), new Dictionary<string, string> { { "token", token } });
                // success is compared as the string "true".
                if (users.success != "true")
                {
                    throw new Exception(users.message);
                }
                // Stations are saved with type 分户表, the meter code as number and the user name as
                // name. No coordinates are set.
                return SaveStations(new ScadaDbOper(), users.data.Select(u => new StationData { no = u.meterCode, name = u.userName, type = "分户表", address = u.userAddress }));
            });
        }

        public Status SyncSensorRealData_PeldaVex()
        {
            return Sync("SyncSensorRealData_PeldaVex", () =>
            {
                GetTokenParam p = OuterApi.Config<GetTokenParam>("peldavex");
                string token = PhoneToken(p);
                // Returns a flat list. Only sensor ID, value and time are saved, so these update
                // existing sensors.
                List<SensorInfo_yd> values = OuterApi.GetJson<List<SensorInfo_yd>>(p.url_getSensor, new Dictionary<string, string> { { "token", token } });
                return SaveValues(new ScadaDbOper(), values.Where(v => IsNumber(v.data)).Select(v => new Reading { sensorID = v.sensor_id, value = ToNumber(v.data), time = ToDateTime(v.time) }));
            });
        }

        #endregion

        #region OneNET 设备

        /// <summary>
        /// 水表传感器数据对接：各设备（ID逗号隔开）的数据流当前值，设备为站点（类型“户表”），数据流为传感器
        /// </summary>
        public Status GetSensorRealTimeData_normeno(string stationIDs)
        {
            // Empty entries are removed, so "a,,b" gives two IDs and an all-comma input is
            // rejected before any request.
            string[] ids = (stationIDs ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (ids.Length == 0)
            {
                return Failed("设备ID不能为空");
            }
            return Sync("GetSensorRealTimeData_normeno", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("onenet");
                // Guarantees exactly one slash between the configured device address and the
                // device ID.
                string devices = p.url_GetStations.TrimEnd('/') + "/";
                var readings = new List<Reading>();
                foreach (string id in ids.Select(i => i.Trim()))
                {
                    // A device error throws and stops the whole run, so readings already gathered
                    // are not saved.
                    SensorResult device = OuterApi.GetJson<SensorResult>(devices + Uri.EscapeDataString(id), p.headers);
                    if (device.errno != 0)
                    {
                        throw new Exception("设备" + id + "：" + device.error);
                    }
                    foreach (datastream ds in device.data.datastreams)
                    {
                        // One request per datastream. A stream with a non-zero errno or a
                        // non-numeric current value is skipped without failing the run.
                        DataFlowResult flow = OuterApi.GetJson<DataFlowResult>(devices + Uri.EscapeDataString(id) + "/datastreams/" + Uri.EscapeDataString(ds.id), p.headers);
                        if (flow.errno == 0 && IsNumber(flow.data.current_value))
                        {
                            readings.Add(new Reading
                            {
                                stationNo = id, stationName = device.data.title, stationType = "户表", sensorID = id + "_" + ds.id, sensorName = ds.id, sensorType = ds.id,
                                unit = ds.unit, value = ToNumber(flow.data.current_value), time = ToDateTime(flow.data.update_at)
                            });
                        }
                    }
                }
                return SaveReadings(new ScadaDbOper(), readings);
            });
        }

        #endregion

        #region 登录后抓取的平台

        /// <summary>
        /// 登录（username、password、code），返回会话 Cookie
        /// </summary>
        private static string Login(LoginInfo p)
        {
            string cookie;
            // The login form is posted, and the response body and any cookie set by the server are
            // returned separately.
            Response response = JsonConvert.DeserializeObject<Response>(OuterApi.PostForCookie(p.loginUrl, new WaterLoginInfo { username = p.username, password = p.password, code = p.code }, out cookie));
            if (response.code != "0")
            {
                throw new Exception("登录失败：" + (response.msg ?? response.message));
            }
            // If the server set no cookie, the configured cookie is used instead.
            return string.IsNullOrEmpty(cookie) ? p.cookie : cookie;
        }

        /// <summary>
        /// 水位：登录后逐个 DTU（dic）取数，其 sensorList 中每个传感器的值在回复的 valueName 项，时间在 dataTime 项；
        /// 站点为 DTU（编号 merterId，没有时为名称），归入本地站点类型 stationTypeID
        /// </summary>
        public Status SyncShuiWeiData(string stationTypeID)
        {
            return Sync("SyncShuiWeiData", () =>
            {
                var db = new ScadaDbOper();
                string type = StationTypeName(db, stationTypeID);
                LoginInfo p = OuterApi.Config<LoginInfo>("dongxihu_shuiwei");
                // Every data request of the run reuses this one session cookie.
                var headers = new Dictionary<string, string> { { "Cookie", Login(p) } };
                var readings = new List<Reading>();
                foreach (KeyValues kv in p.dic)
                {
                    // The query string is appended only when urlData is present.
                    JObject data = JObject.Parse(OuterApi.Get(kv.url + (string.IsNullOrEmpty(kv.urlData) ? "" : "?" + kv.urlData), headers));
                    // The station number is merterId, or the DTU name when merterId is blank.
                    string stationNo = string.IsNullOrWhiteSpace(kv.merterId) ? kv.dtuname : kv.merterId;
                    // Each sensor's value is read from the reply field named by its valueName, and
                    // one time field (named by kv.dataTime) stamps all readings of that DTU.
                    // Values that are not numeric are skipped.
                    readings.AddRange(kv.sensorList.Where(s => IsNumber((string)data[s.valueName])).Select(s => new Reading
                    {
                        stationNo = stationNo, stationName = kv.dtuname, stationType = type, sensorID = s.sensorID, sensorName = s.sensorName, sensorType = s.sensorName,
                        value = ToNumber((string)data[s.valueName]), time = ToDateTime((string)data[kv.dataTime])
                    }));
                }
                return SaveReadings(db, readings);
            });
        }

        #endregion
    }
}
