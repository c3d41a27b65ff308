/*
 * Brings monitoring data in from remote databases, JSON files in a temp folder, HTTP JSON and XML
 * endpoints and pushed hydrant messages, and maps each source into StationData or Reading records.
 * Three shared writers put these into the monitoring store through ScadaDbOper: SaveStations,
 * SaveReadings, which creates missing stations and sensors, and SaveValues, which only touches
 * sensors that already exist. Most public jobs run inside Sync, which turns the job's result
 * string into Status.info and logs and reports any exception. Station jobs must run before sensor
 * jobs, and sensor jobs before the value jobs that use SaveValues. Two more jobs copy whole
 * tables, or sum up each past day's history table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Text;
using System.Xml.Linq;
using CityServer.Common.supportClasses;
using CityServer.CommonDbMethods;
using CityServer.Lawer;
using CityServer.Lawer.CivCoorTrans.supportClasses;
using CityServer.LogManager;
using Newtonsoft.Json;

namespace CityServer.Common
{
    /// <summary>
    /// 数据同步作业的公共部分，以及从远程数据库、文件、推送和简单接口来的同步。
    /// 各作业把站点、传感器、读数写入监测库（ScadaDbOper）；返回的 Status 成功时 info 为写入的条数。
    /// 外部接口的地址和账号在 配置中心\方案名\DataSync\来源名.json。
    /// </summary>
    public partial class REST
    {
        #region 公共方法

        /// <summary>
        /// Coordinates stay 0 when a source gives no position.
        /// </summary>
        private class StationData
        {
            public string no, name, type, address;
            public double x, y;
        }

        /// <summary>
        /// The station fields are read only by SaveReadings, to create missing stations. SaveValues
        /// reads just sensorID, value and time.
        /// </summary>
        private class Reading
        {
            public string stationNo, stationName, stationType, sensorID, sensorName, sensorType, unit;
            public double value;
            public DateTime time;
        }

        /// <summary>
        /// 运行一个同步作业：成功时 info 为作业的结果，出错时记日志并返回原因
        /// </summary>
        private static Status Sync(string name, Func<string> job)
        {
            // Any exception from the job is logged under the job name with the caller's IP and
            // returned as a Failed status, so the endpoint itself does not throw.
            try
            {
                return new Status { info = job() };
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, name, "CityServer.Common", 0, "err", ex.Message, ClientInfo.GetClientIP());
                return Failed(ex.Message);
            }
        }

        private static string SaveStations(ScadaDbOper db, IEnumerable<StationData> stations)
        {
            int count = 0;
            // Rows with a blank station number are skipped and not counted, and a blank name falls
            // back to the number. Given three rows, one with an empty number, the result is "2". A
            // repeated number calls SaveStation again and is counted again.
            foreach (StationData s in stations.Where(s => !string.IsNullOrWhiteSpace(s.no)))
            {
                db.SaveStation(s.no, string.IsNullOrWhiteSpace(s.name) ? s.no : s.name, s.type, s.x, s.y, s.address);
                count++;
            }
            return count.ToString();
        }

        /// <summary>
        /// 写读数：站点（按编号）没有时新建，传感器写入或更新，值写入实时表和历史表
        /// </summary>
        private static string SaveReadings(ScadaDbOper db, IEnumerable<Reading> readings)
        {
            // The caches hold for one call only. Each station number is resolved once, with a null
            // number keyed as "", and SaveSensor runs once per sensor ID however many readings it
            // has.
            var stations = new Dictionary<string, string>();
            var sensors = new HashSet<string>();
            int count = 0;
            foreach (Reading r in readings.Where(r => !string.IsNullOrWhiteSpace(r.sensorID)))
            {
                string stationID;
                if (!stations.TryGetValue(r.stationNo ?? "", out stationID))
                {
                    // A station missing from the store is created at 0,0 with a blank address.
                    // Stations that already exist are never updated here.
                    stationID = db.GetStationID(r.stationNo);
                    if (string.IsNullOrEmpty(stationID))
                    {
                        stationID = db.SaveStation(r.stationNo, string.IsNullOrWhiteSpace(r.stationName) ? r.stationNo : r.stationName, r.stationType, 0, 0, "");
                    }
                    stations[r.stationNo ?? ""] = stationID;
                }
                // Add returns false for a repeat, so the first reading's name, type and unit are
                // the ones saved for that sensor in this call.
                if (sensors.Add(r.sensorID))
                {
                    db.SaveSensor(r.sensorID, string.IsNullOrWhiteSpace(r.sensorName) ? r.sensorID : r.sensorName, stationID, r.sensorType, r.unit);
                }
                // Every reading with a sensor ID is saved, so the count includes repeated readings
                // of the same sensor.
                db.SaveValue(r.sensorID, r.value, r.time);
                count++;
            }
            return count.ToString();
        }

        /// <summary>
        /// 只给监测库已有的传感器写读数；info 为“写入条数/读数条数”
        /// </summary>
        private static string SaveValues(ScadaDbOper db, IEnumerable<Reading> readings)
        {
            // All sensor IDs are loaded once and matched case-sensitively. Readings for unknown
            // sensors are counted but not saved and create nothing: 10 readings with 7 known
            // sensors gives "7/10".
            HashSet<string> known = new HashSet<string>(db.Query("select ID from Sensor").Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["ID"])));
            int total = 0, saved = 0;
            foreach (Reading r in readings)
            {
                total++;
                if (r.sensorID != null && known.Contains(r.sensorID))
                {
                    db.SaveValue(r.sensorID, r.value, r.time);
                    saved++;
                }
            }
            return saved + "/" + total;
        }

        private static double ToNumber(object value)
        {
            double number;
            // The invariant culture makes "1.5" parse on any server locale. NumberStyles.Float
            // does not allow group separators, so "1,5" fails. Null or unparsable values give 0,
            // which is why callers filter with IsNumber first.
            return double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0;
        }

        private static bool IsNumber(object value)
        {
            double number;
            // Uses the same parse as ToNumber, so readings with empty or non-numeric values are
            // dropped instead of being stored as 0.
            return value != null && double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private static DateTime ToDateTime(object value)
        {
            DateTime time;
            // Unlike the number parsing, this uses the current culture. A missing or unparsable
            // time is stamped with the sync time.
            return DateTime.TryParse(Convert.ToString(value), out time) ? time : DateTime.Now;
        }

        /// <summary>
        /// 监测库中某类型的站点；类型ID不存在时抛出异常
        /// </summary>
        private static DataTable StationsOfType(ScadaDbOper db, string stationTypeID)
        {
            int? typeID = ToId(stationTypeID);
            // The ID must parse and exist in StationType. Otherwise the exception reaches Sync and
            // is reported as the job's failure.
            if (typeID == null || db.Query("select ID from StationType where ID=@id", P("@id", typeID)).Rows.Count == 0)
            {
                throw new Exception("站点类型不存在：" + stationTypeID);
            }
            return db.Query("select * from Station where StationTypeID=@id", P("@id", typeID));
        }

        private static string StationTypeName(ScadaDbOper db, string stationTypeID)
        {
            int? typeID = ToId(stationTypeID);
            DataTable dt = db.Query("select Name from StationType where ID=@id", P("@id", typeID));
            // Throws when the ID does not parse or has no StationType row, and otherwise returns
            // the first row's Name.
            if (typeID == null || dt.Rows.Count == 0)
            {
                throw new Exception("站点类型不存在：" + stationTypeID);
            }
            return DBTool.ToString(dt.Rows[0]["Name"]);
        }

        #endregion

        #region 远程数据库

        /// <summary>
        /// 在 ConnectionString.xml 中名为 connection 的数据库上查询
        /// </summary>
        private static DataTable RemoteQuery(string connection, string dbType, string sql)
        {
            string connString = ConnectionStringManager.GetConnString(connection);
            // connection is a name resolved through ConnectionStringManager. The job fails if no
            // string is found for it or the SQL is blank.
            if (string.IsNullOrEmpty(connString) || string.IsNullOrWhiteSpace(sql))
            {
                throw new Exception("没有配置远程数据库连接或查询：" + connection);
            }
            DbProviderFactory factory;
            // The match ignores case. Any value other than oracle or oledb, null included, uses
            // the SQL Server client.
            switch ((dbType ?? "").ToLower())
            {
                case "oracle":
                    factory = OracleClientFactory.Instance;
                    break;
                case "oledb":
                    factory = OleDbFactory.Instance;
                    break;
                default:
                    factory = SqlClientFactory.Instance;
                    break;
            }
            // The configured SQL runs as given, without parameters. The whole result is loaded
            // into memory before the connection and command are disposed.
            using (DbConnection conn = factory.CreateConnection())
            {
                conn.ConnectionString = connString;
                conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    var dt = new DataTable();
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        dt.Load(reader);
                    }
                    return dt;
                }
            }
        }

        private static IEnumerable<StationData> RemoteStations(RemoteDbParam p)
        {
            // The query must return the columns StationNo, Name, StationType, X, Y and Address,
            // because the DataRow indexer throws for a missing column.
            return RemoteQuery(p.connection, p.dbType, p.stationSql).Rows.Cast<DataRow>().Select(r => new StationData
            {
                no = DBTool.ToString(r["StationNo"]), name = DBTool.ToString(r["Name"]), type = DBTool.ToString(r["StationType"]),
                x = ToNumber(r["X"]), y = ToNumber(r["Y"]), address = DBTool.ToString(r["Address"])
            }).ToList();
        }

        private static IEnumerable<Reading> RemoteValues(RemoteDbParam p, string sql)
        {
            // The query must return SensorID, Value and Time, and rows with a non-numeric Value
            // are dropped. There is no station data, so these readings only suit SaveValues.
            return RemoteQuery(p.connection, p.dbType, sql).Rows.Cast<DataRow>().Where(r => IsNumber(r["Value"]))
                .Select(r => new Reading { sensorID = DBTool.ToString(r["SensorID"]), value = ToNumber(r["Value"]), time = ToDateTime(r["Time"]) }).ToList();
        }

        /// <summary>
        /// 通用数据库抽取：逐项从来源库查出，整表替换主库中的目标表（只写两边都有的列）
        /// </summary>
        public Status DataWarehousing()
        {
            return Sync("DataWarehousing", () =>
            {
                int total = 0;
                // Tasks run in order. An exception stops the remaining tasks, while tables
                // replaced by earlier tasks stay replaced.
                foreach (WarehouseTask task in OuterApi.Config<List<WarehouseTask>>("warehouse"))
                {
                    // The table name is joined into the statements below, so it must pass
                    // IsSafeName, and source column names are filtered with the same check.
                    if (!IsSafeName(task.targetTable))
                    {
                        throw new Exception("目标表名无效：" + task.targetTable);
                    }
                    string err;
                    // Columns are read from the target table in the main database. An error or an
                    // empty set is taken to mean the table does not exist.
                    HashSet<string> columns = DataBaseHelper.GetTableColumnNames(task.targetTable, out err);
                    if (!string.IsNullOrEmpty(err) || columns == null || columns.Count == 0)
                    {
                        throw new Exception("目标表不存在：" + task.targetTable);
                    }
                    DataTable dt = RemoteQuery(task.connection, task.dbType, task.sql);
                    // Names match case-insensitively and source columns not in the target are
                    // dropped: source ID, NAME, EXTRA with target id, name inserts ID and NAME.
                    var shared = dt.Columns.Cast<DataColumn>().Where(c => columns.Contains(c.ColumnName, StringComparer.OrdinalIgnoreCase) && IsSafeName(c.ColumnName)).ToList();
                    // The delete and each row insert are separate statements, so an error midway
                    // leaves only the rows inserted so far.
                    Execute("delete from " + task.targetTable);
                    foreach (DataRow row in dt.Rows)
                    {
                        // One insert per row with positional parameters: two shared columns give
                        // values (@p0,@p1).
                        Execute("insert into " + task.targetTable + "(" + string.Join(",", shared.Select(c => c.ColumnName)) + ") values (" + string.Join(",", shared.Select((c, i) => "@p" + i)) + ")",
                            shared.Select((c, i) => P("@p" + i, row[c])).ToArray());
                    }
                    total += dt.Rows.Count;
                }
                return total.ToString();
            });
        }

        /// <summary>
        /// 传感器数据仓库：今天以前各天的历史表按传感器汇总（最小、最大、平均、条数）到 SENSOR_DAY_STAT；info 为汇总的天数
        /// </summary>
        public Status SensorDataWarehousing()
        {
            return Sync("SensorDataWarehousing", () =>
            {
                var db = new ScadaDbOper();
                string today = "HIS" + DateTime.Now.ToString("yyyyMMdd");
                // sysobjects type 'U' lists user tables. Keeping only names of "HIS" plus eight
                // digits lets ParseExact succeed below, and since the digits are fixed-width, the
                // ordinal comparison keeps only days before today. That leaves out today's table,
                // which is still being written. Every earlier day is worked out again on each run.
                var tables = db.Query("select name from sysobjects where type = 'U' and name like 'HIS%'").Rows.Cast<DataRow>()
                    .Select(r => DBTool.ToString(r["name"])).Where(n => n.Length == 11 && n.Skip(3).All(char.IsDigit) && string.CompareOrdinal(n, today) < 0).OrderBy(n => n).ToList();
                foreach (string table in tables)
                {
                    DateTime day = DateTime.ParseExact(table.Substring(3), "yyyyMMdd", CultureInfo.InvariantCulture);
                    // Deleting the day's rows first means a rerun replaces that day's figures
                    // instead of adding to them.
                    db.Execute("delete from SENSOR_DAY_STAT where STATDATE=@day", P("@day", day.ToString("yyyy-MM-dd")));
                    // The table name is joined in directly, and only names that passed the pattern
                    // above reach this point. PV is grouped by SensorID.
                    foreach (DataRow row in db.Query("select SensorID, min(PV) MINVALUE, max(PV) MAXVALUE, avg(PV) AVGVALUE, count(*) NUM from " + table + " group by SensorID").Rows)
                    {
                        db.Execute("insert into SENSOR_DAY_STAT(SENSORID,STATDATE,MINVALUE,MAXVALUE,AVGVALUE,NUM) values (@id,@day,@min,@max,@avg,@num)",
                            P("@id", row["SensorID"]), P("@day", day.ToString("yyyy-MM-dd")), P("@min", row["MINVALUE"]), P("@max", row["MAXVALUE"]), P("@avg", row["AVGVALUE"]), P("@num", row["NUM"]));
                    }
                }
                // info counts the days processed, not the rows written.
                return tables.Count.ToString();
            });
        }

        /// <summary>
        /// 从远程数据库同步站点数据到本地缓存
        /// </summary>
        public Status SyncStationInfo()
        {
            // Uses the stationSql from the remote settings, mapped as in RemoteStations.
            return Sync("SyncStationInfo", () => SaveStations(new ScadaDbOper(), RemoteStations(OuterApi.Config<RemoteDbParam>("remote"))));
        }

        /// <summary>
        /// 从远程数据库同步传感器（站点须已同步）；info 为写入的传感器数
        /// </summary>
        public Status SyncSensorID()
        {
            return Sync("SyncSensorID", () =>
            {
                RemoteDbParam p = OuterApi.Config<RemoteDbParam>("remote");
                var db = new ScadaDbOper();
                int count = 0;
                // Rows whose StationNo is not yet in the store are skipped and not counted, so
                // SyncStationInfo has to run first.
                foreach (DataRow r in RemoteQuery(p.connection, p.dbType, p.sensorSql).Rows)
                {
                    string stationID = db.GetStationID(DBTool.ToString(r["StationNo"]));
                    if (string.IsNullOrEmpty(stationID))
                    {
                        continue;
                    }
                    db.SaveSensor(DBTool.ToString(r["SensorID"]), DBTool.ToString(r["Name"]), stationID, DBTool.ToString(r["SensorType"]), DBTool.ToString(r["Unit"]));
                    count++;
                }
                return count.ToString();
            });
        }

        /// <summary>
        /// 从远程数据库同步寻呼转发器站的最新数据
        /// </summary>
        public Status SyncSensorRealTimeData()
        {
            return Sync("SyncSensorRealTimeData", () =>
            {
                RemoteDbParam p = OuterApi.Config<RemoteDbParam>("remote");
                // Only sensors already in the store get values, and info reads "saved/total".
                return SaveValues(new ScadaDbOper(), RemoteValues(p, p.realTimeSql));
            });
        }

        /// <summary>
        /// 从远程数据库同步寻呼主站最新数据
        /// </summary>
        public Status SyncEndSensorData()
        {
            return Sync("SyncEndSensorData", () =>
            {
                RemoteDbParam p = OuterApi.Config<RemoteDbParam>("remote");
                // The same as SyncSensorRealTimeData, but using endSql.
                return SaveValues(new ScadaDbOper(), RemoteValues(p, p.endSql));
            });
        }

        /// <summary>
        /// 旧SCADA数据库的站点
        /// </summary>
        public Status SyncOldScadaStationData_evlenor()
        {
            // The same mapping as SyncStationInfo, but using the oldscada settings.
            return Sync("SyncOldScadaStationData_evlenor", () => SaveStations(new ScadaDbOper(), RemoteStations(OuterApi.Config<RemoteDbParam>("oldscada"))));
        }

        /// <summary>
        /// 旧SCADA数据库的实时值
        /// </summary>
        public Status SyncOldScadaRealTimeData_evlenor()
        {
            return Sync("SyncOldScadaRealTimeData_evlenor", () =>
            {
                RemoteDbParam p = OuterApi.Config<RemoteDbParam>("oldscada");
                // Writes values through SaveValues from the oldscada settings' realTimeSql.
                return SaveValues(new ScadaDbOper(), RemoteValues(p, p.realTimeSql));
            });
        }

        #endregion

        #region 站点与传感器缓存（文件与转发）

        /// <summary>
        /// CityTemp\方案名\DataSync\ 下的站点、传感器属性文件（CZResult 的JSON）中的行
        /// </summary>
        private static List<RowData> CZRows(string fileName)
        {
            string folder = TempFolder("DataSync");
            // Path.GetFileName differs from the argument whenever it has a directory part, so only
            // files directly in the DataSync folder can be read: "..\x.json" is rejected.
            if (string.IsNullOrWhiteSpace(fileName) || Path.GetFileName(fileName) != fileName || !File.Exists(folder + fileName))
            {
                throw new Exception("文件不存在：" + fileName);
            }
            CZResult result = JsonConvert.DeserializeObject<CZResult>(File.ReadAllText(folder + fileName, Encoding.UTF8));
            // An empty file gives null. A non-zero Code fails the job with the file's own Message.
            if (result == null || result.Code != 0)
            {
                throw new Exception(result == null ? "文件是空的" : result.Message);
            }
            return result.Response.data.rows;
        }

        /// <summary>
        /// 将站点属性转入缓存：站点编号 zdbh，名称 name，类型 type，位置 position（“x,y”），分区 fq 与片区 pq 作地址
        /// </summary>
        public Status SyncStation_zc(string fileName)
        {
            // Rows are grouped by zdbh and only the first row of each station is used. The name
            // comes from station, and fq and pq are joined with a space, skipping empty parts.
            // Position "120.1,30.2" gives x 120.1 and y 30.2; anything that does not split into
            // exactly two parts gives 0,0.
            return Sync("SyncStation_zc", () => SaveStations(new ScadaDbOper(), CZRows(fileName).GroupBy(r => r.zdbh).Select(g =>
            {
                RowData r = g.First();
                string[] position = (r.position ?? "").Split(',');
                return new StationData
                {
                    no = r.zdbh, name = r.station, type = r.type, address = string.Join(" ", new[] { r.fq, r.pq }.Where(a => !string.IsNullOrEmpty(a))),
                    x = position.Length == 2 ? ToNumber(position[0]) : 0, y = position.Length == 2 ? ToNumber(position[1]) : 0
                };
            })));
        }

        /// <summary>
        /// 将传感器属性转入缓存：传感器ID id，名称 name，类型 sensor，所在站点编号 zdbh（站点须已转入）
        /// </summary>
        public Status SyncSensor_zc(string fileName)
        {
            return Sync("SyncSensor_zc", () =>
            {
                var db = new ScadaDbOper();
                int count = 0;
                foreach (RowData r in CZRows(fileName))
                {
                    // Rows with no known station or a blank id are skipped and not counted. The
                    // unit is left empty.
                    string stationID = db.GetStationID(r.zdbh);
                    if (string.IsNullOrEmpty(stationID) || string.IsNullOrWhiteSpace(r.id))
                    {
                        continue;
                    }
                    db.SaveSensor(r.id, r.name, stationID, r.sensor, "");
                    count++;
                }
                return count.ToString();
            });
        }

        /// <summary>
        /// 获取实时转发数据：转发服务（http://ip:port/CZRealData）给出的各传感器最新值
        /// </summary>
        public Status GetSensorRealTimeData_zc(string ip, string port)
        {
            int portNumber;
            System.Net.IPAddress address;
            // Checked before Sync, so a bad address returns Failed without a log entry. Only an IP
            // literal passes, not a host name, and the port must be 1–65535.
            if (!System.Net.IPAddress.TryParse(ip ?? "", out address) || !int.TryParse(port, out portNumber) || portNumber < 1 || portNumber > 65535)
            {
                return Failed("转发服务的地址或端口不正确");
            }
            return Sync("GetSensorRealTimeData_zc", () =>
            {
                CZRealData data = OuterApi.GetJson<CZRealData>("http://" + ip + ":" + portNumber + "/CZRealData");
                // A non-zero Code fails the job with the service's Message. Items with non-numeric
                // values are dropped, and only known sensors are written.
                if (data.Code != 0)
                {
                    throw new Exception(data.Message);
                }
                return SaveValues(new ScadaDbOper(), data.Response.Where(d => IsNumber(d.Value)).Select(d => new Reading { sensorID = d.Id, value = ToNumber(d.Value), time = ToDateTime(d.Time) }));
            });
        }

        #endregion

        #region 坐标

        /// <summary>
        /// 某类型站点的坐标由高德（GCJ-02）经纬度改为 WGS84
        /// </summary>
        public Status GaoDeToWGS84(string stationTypeID)
        {
            return Sync("GaoDeToWGS84", () =>
            {
                var db = new ScadaDbOper();
                int count = 0;
                foreach (DataRow row in StationsOfType(db, stationTypeID).Rows)
                {
                    double lon, lat;
                    // X is taken as longitude and Y as latitude, and the results are rounded to 7
                    // decimals. Nothing marks a station as converted, so each run converts the
                    // stored values again.
                    WGS84Convert.FromGCJ02(DBTool.ToDouble(row["X"]), DBTool.ToDouble(row["Y"]), out lon, out lat);
                    db.Execute("update Station set X=@x, Y=@y where ID=@id", P("@x", Math.Round(lon, 7)), P("@y", Math.Round(lat, 7)), P("@id", row["ID"]));
                    count++;
                }
                return count.ToString();
            });
        }

        #endregion

        #region 单点数据传输（消火栓）

        /// <summary>
        /// The station type when a push gives no type, and for every station created by
        /// SyncHydrantData_jn.
        /// </summary>
        private const string HydrantType = "消火栓";

        /// <summary>
        /// 消火栓设备信息推送：按设备ID登记为站点（位置“x,y”）
        /// </summary>
        public Message DeviceInfo(HydrantBaseData data)
        {
            // The device ID becomes the station number, and assetid, or else the device ID,
            // becomes the name. The ID returned by SaveStation goes back in the Success message.
            if (data == null || string.IsNullOrWhiteSpace(data.deviceId))
            {
                return Fault("设备ID不能为空");
            }
            try
            {
                string[] position = (data.position ?? "").Split(',');
                string id = new ScadaDbOper().SaveStation(data.deviceId, string.IsNullOrWhiteSpace(data.assetid) ? data.deviceId : data.assetid,
                    string.IsNullOrWhiteSpace(data.type) ? HydrantType : data.type,
                    position.Length == 2 ? ToNumber(position[0]) : 0, position.Length == 2 ? ToNumber(position[1]) : 0, data.address);
                return Success("登记成功", id);
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 消火栓实时数据推送：设备须已登记；每项 s 为量名，v 为值，t 为时间，传感器ID为“设备ID_量名”
        /// </summary>
        public Message DataPush(HydrantRealData data)
        {
            if (data == null || string.IsNullOrWhiteSpace(data.deviceId))
            {
                return Fault("设备ID不能为空");
            }
            try
            {
                var db = new ScadaDbOper();
                // Unlike SaveReadings, which would create the station, this refuses devices that
                // have not been registered, so DeviceInfo must come first. Items with a blank name
                // or a non-numeric value are dropped; device "D1" with name "压力" writes sensor
                // "D1_压力". A null real list throws inside the try and comes back as a fault.
                if (string.IsNullOrEmpty(db.GetStationID(data.deviceId)))
                {
                    return Fault("设备未登记：" + data.deviceId);
                }
                string count = SaveReadings(db, data.real.Where(v => !string.IsNullOrWhiteSpace(v.s) && IsNumber(v.v)).Select(v => new Reading
                {
                    stationNo = data.deviceId, sensorID = data.deviceId + "_" + v.s, sensorName = v.s, sensorType = v.s, value = ToNumber(v.v), time = ToDateTime(v.t)
                }));
                return Success("接收成功", count);
            }
            catch (Exception ex)
            {
                return Fault(ex.Message);
            }
        }

        /// <summary>
        /// 同步消火栓（漏损）数据：取得令牌后查各设备的当前值（流量、压力、电压、信号）
        /// </summary>
        public Status SyncHydrantData_jn()
        {
            return Sync("SyncHydrantData_jn", () =>
            {
                // The token is obtained by posting the configured param to the token URL. It is
                // then placed both in the request's api_params and in the Authorization header,
                // with "Bearer" used when token_type is missing.
                ParamResult p = OuterApi.Config<ParamResult>("renmevex");
                HdAuthResult auth = OuterApi.PostJson<HdAuthResult>(p.url_getToken, p.param);
                if (auth == null || string.IsNullOrEmpty(auth.access_token))
                {
                    throw new Exception("取令牌失败：" + (auth == null ? "" : auth.error));
                }
                p.hydrantParam.api_params.token = auth.access_token;
                HydrantData data = OuterApi.PostJson<HydrantData>(p.url_GetHydrantRealTimeData, p.hydrantParam,
                    new Dictionary<string, string> { { "Authorization", (auth.token_type ?? "Bearer") + " " + auth.access_token } });
                // Only ret_code "0" counts as success; anything else fails the job with ret_info.
                if (data.ret_code != "0")
                {
                    throw new Exception(data.ret_info);
                }
                var readings = new List<Reading>();
                foreach (HydrantItemData item in data.ret_data)
                {
                    // Each device gives up to four readings. Non-numeric values are skipped, and
                    // sensor IDs are built as deviceid plus "_流量" and so on.
                    var values = new Dictionary<string, string> { { "流量", item.flowValue }, { "压力", item.waterPress }, { "电压", item.voltage }, { "信号", item.signal } };
                    readings.AddRange(values.Where(v => IsNumber(v.Value)).Select(v => new Reading
                    {
                        stationNo = item.deviceid, stationName = item.assetid, stationType = HydrantType, sensorID = item.deviceid + "_" + v.Key,
                        sensorName = v.Key, sensorType = v.Key, value = ToNumber(v.Value), time = ToDateTime(item.uploadTime)
                    }));
                }
                // Stations missing from the store are created here with type HydrantType and the
                // assetid as name.
                return SaveReadings(new ScadaDbOper(), readings);
            });
        }

        #endregion

        #region 专题图

        /// <summary>
        /// 专题图数据：接口（DataSync\xmldata.json 的 url_GetSensorRealTimeData）给出的XML，每个 row 元素的 sensorID、value、time 属性为一条读数
        /// </summary>
        public Status GetXmlData()
        {
            return Sync("GetXmlData", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("xmldata");
                XDocument xml = XDocument.Parse(OuterApi.Get(p.url_GetSensorRealTimeData, p.headers));
                // Descendants finds row elements at any depth. A missing attribute casts to null,
                // so rows without a value are dropped, and a row without sensorID is counted in
                // the total but not saved.
                return SaveValues(new ScadaDbOper(), xml.Descendants("row").Where(e => IsNumber((string)e.Attribute("value"))).Select(e => new Reading
                {
                    sensorID = (string)e.Attribute("sensorID"), value = ToNumber((string)e.Attribute("value")), time = ToDateTime((string)e.Attribute("time"))
                }));
            });
        }

        #endregion

        #region 水质

        /// <summary>
        /// 水质在线监测读数：每个监测点为站点（类型“水质监测站”），每个指标为传感器（“监测点编码_指标编码”）
        /// </summary>
        private static Status SyncWaterQuality(string source)
        {
            // The source names the settings file, and it is added to the log name so failures from
            // the two sources can be told apart. Station "S01" with item "PH" writes sensor
            // "S01_PH".
            return Sync("SyncWaterQuality:" + source, () =>
            {
                WaterQualityParam p = OuterApi.Config<WaterQualityParam>(source);
                WaterQualityInfoResult result = OuterApi.GetJson<WaterQualityInfoResult>(p.url_WaterQuality, p.headers);
                // A result with success false fails the job with nothing written.
                if (!result.success)
                {
                    throw new Exception("水质接口没有返回数据");
                }
                return SaveReadings(new ScadaDbOper(), result.rows.Where(r => IsNumber(r.value)).Select(r => new Reading
                {
                    stationNo = r.stationCode, stationName = r.stationName, stationType = "水质监测站", sensorID = r.stationCode + "_" + r.itemCode,
                    sensorName = r.itemName, sensorType = r.itemName, unit = r.unit, value = ToNumber(r.value), time = ToDateTime(r.time)
                }));
            });
        }

        public Status SyncWaterQualitySensorData()
        {
            // Reads the waterquality settings.
            return SyncWaterQuality("waterquality");
        }

        public Status SyncWaterQualityData_zalnorix()
        {
            // The same job with the zalnorix_waterquality settings.
            return SyncWaterQuality("zalnorix_waterquality");
        }

        /// <summary>
        /// 出厂水、管网水、原水的采样结果（每行“采样点”“采样时间”以外的列为指标）写入 WATERQUALITY_SAMPLE，同一采样点同一时间的替换
        /// </summary>
        public Status SyncWaterQualityOnlineData()
        {
            return Sync("SyncWaterQualityOnlineData", () =>
            {
                WaterQualityParam p = OuterApi.Config<WaterQualityParam>("waterquality");
                // All three lists are fetched before anything is written, so one failed request
                // ends the job with no changes.
                var kinds = new Dictionary<string, List<Dictionary<string, string>>>
                {
                    { "出厂水", OuterApi.GetJson<ChuChangShuiCaiYangAllResult>(p.url_ChuChangShui, p.headers).list },
                    { "管网水", OuterApi.GetJson<GuanWangShuiCaiYangAllResult>(p.url_GuanWangShui, p.headers).list },
                    { "原水", OuterApi.GetJson<YuanShuiCaiYangAllResult>(p.url_YuanShui, p.headers).list }
                };
                int count = 0;
                foreach (var kind in kinds)
                {
                    // Samples missing a point or a time are skipped. Each sample's old rows are
                    // deleted first, then one row is written per indicator, with the time stored
                    // as received. A sample with five indicators inserts five rows but adds 1 to
                    // the count.
                    foreach (Dictionary<string, string> sample in kind.Value.Where(s => s.ContainsKey("采样点") && s.ContainsKey("采样时间")))
                    {
                        Execute("delete from WATERQUALITY_SAMPLE where KIND=@kind and POINT=@point and SAMPLETIME=@time",
                            P("@kind", kind.Key), P("@point", sample["采样点"]), P("@time", sample["采样时间"]));
                        foreach (var item in sample.Where(i => i.Key != "采样点" && i.Key != "采样时间"))
                        {
                            Execute("insert into WATERQUALITY_SAMPLE(KIND,POINT,SAMPLETIME,ITEM,VALUE) values (@kind,@point,@time,@item,@value)",
                                P("@kind", kind.Key), P("@point", sample["采样点"]), P("@time", sample["采样时间"]), P("@item", item.Key), P("@value", item.Value));
                        }
                        count++;
                    }
                }
                return count.ToString();
            });
        }

        #endregion

        #region 大用户

        /// <summary>
        /// 同步大用户站点到缓存（类型“大用户”）
        /// </summary>
        public Status LargeUserSite()
        {
            return Sync("LargeUserSite", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("largeuser");
                DataInfos infos = OuterApi.GetJson<DataInfos>(p.url_GetStations, p.headers);
                // Every station is saved with the fixed type "大用户". Only ID, Name and address are
                // used, so coordinates stay 0.
                return SaveStations(new ScadaDbOper(), infos.station.Select(s => new StationData
                {
                    no = s.ID, name = s.Name, type = "大用户", address = s.address
                }));
            });
        }

        /// <summary>
        /// 大用户一次计量线上抄读数据：瞬时流量和累计流量（站点须已同步；有错误码的读数略过）
        /// </summary>
        public Status SyncLargeUserData()
        {
            return Sync("SyncLargeUserData", () =>
            {
                MonParam p = OuterApi.Config<MonParam>("largeuser");
                DataInfos infos = OuterApi.GetJson<DataInfos>(p.url_GetSensorRealTimeData, p.headers);
                var db = new ScadaDbOper();
                // Only readings whose errCode is empty or "0" are kept, and only for stations
                // already in the store. Each sensor gives two readings with fixed units. The
                // values are not checked with IsNumber, so an unparsable flux is stored as 0.
                var readings = infos.sensor.Where(s => string.IsNullOrEmpty(s.errCode) || s.errCode == "0")
                    .Where(s => !string.IsNullOrEmpty(db.GetStationID(s.ID)))
                    .SelectMany(s => new[]
                    {
                        new Reading { stationNo = s.ID, sensorID = s.ID + "_瞬时流量", sensorName = "瞬时流量", sensorType = "瞬时流量", unit = "m³/h", value = ToNumber(s.HDD_InstantFlux), time = ToDateTime(s.time) },
                        new Reading { stationNo = s.ID, sensorID = s.ID + "_累计流量", sensorName = "累计流量", sensorType = "累计流量", unit = "m³", value = ToNumber(s.HDD_CumFlux), time = ToDateTime(s.time) }
                    });
                // ToList runs the station lookups above before SaveReadings starts writing.
                return SaveReadings(db, readings.ToList());
            });
        }

        #endregion
    }
}
