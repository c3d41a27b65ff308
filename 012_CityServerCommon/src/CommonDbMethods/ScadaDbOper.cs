/*
 * Wraps one connection string for the monitoring database. On top of it sit get-or-create helpers
 * for station types and sensor types, upserts for stations and sensors, and reading storage. Every
 * statement goes through Query or Execute, which turn the helper's error text into an exception.
 * SaveStation and SaveSensor resolve their type IDs before writing. SaveValue maintains the single
 * real-time row per sensor and appends to a per-day history table; HistoryTable creates that table
 * on demand, and GetHistory later reads the tables back day by day.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.CommonDbMethods
{
    /// <summary>
    /// 同步作业写监测库（连接 scada）的公共方法：站点按站点编号（StationNo）、传感器按ID写入或更新，
    /// 站点类型、传感器类型按名称取得或新建，实时值写入 SensorRealTime（只留最新），
    /// 每条读数写入读数当天的历史表 HISyyyyMMdd。出错时抛出异常，由调用的作业报告。
    /// </summary>
    public class ScadaDbOper
    {
        /// <summary>
        /// Assigned once in the constructor and never empty, because the constructor throws for a
        /// null or empty string.
        /// </summary>
        private readonly string connString;

        /// <summary>
        /// Takes the connection string from ConnectionStringManager.SCADAConnectionString; when
        /// that is not configured, the other constructor throws.
        /// </summary>
        public ScadaDbOper()
            : this(ConnectionStringManager.SCADAConnectionString)
        {
        }

        public ScadaDbOper(string connString)
        {
            if (string.IsNullOrEmpty(connString))
            {
                throw new Exception("没有配置监测数据库连接（ConnectionString.xml 的 scada）");
            }
            this.connString = connString;
        }

        /// <summary>
        /// Returns the result table. A non-empty error string from the helper becomes an Exception
        /// carrying that text.
        /// </summary>
        public DataTable Query(string sql, params SqlParameter[] parameters)
        {
            string err;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, connString, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return dt;
        }

        public int Execute(string sql, params SqlParameter[] parameters)
        {
            string err;
            int rows = DataBaseHelper.ExecuteNonQuery(sql, connString, parameters, out err);
            if (!string.IsNullOrEmpty(err))
            {
                throw new Exception(err);
            }
            return rows;
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there are no rows. A row holding
        /// a database NULL returns DBNull.Value, not null.
        /// </summary>
        private object Scalar(string sql, params SqlParameter[] parameters)
        {
            DataTable dt = Query(sql, parameters);
            return dt.Rows.Count == 0 ? null : dt.Rows[0][0];
        }

        /// <summary>
        /// Maps a C# null to DBNull.Value. ADO.NET treats a parameter whose Value is null as not
        /// supplied, so the statement would fail.
        /// </summary>
        private static SqlParameter P(string name, object value)
        {
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// 站点类型ID，没有则新建
        /// </summary>
        public string GetStationTypeID(string name)
        {
            // Looks up the type by exact name. When it is missing, the code inserts only the Name
            // and reads the ID back by name, so the ID column has to be generated by the database.
            object id = Scalar("select ID from StationType where Name = @name", P("@name", name));
            if (id == null)
            {
                Execute("insert into StationType(Name) values (@name)", P("@name", name));
                id = Scalar("select ID from StationType where Name = @name", P("@name", name));
            }
            return DBTool.ToString(id);
        }

        /// <summary>
        /// 传感器类型ID，没有则连同数据类别一起新建
        /// </summary>
        public string GetSensorTypeID(string name, string unit)
        {
            object id = Scalar("select ID from SensorType where Name = @name", P("@name", name));
            if (id == null)
            {
                // A new sensor type needs a DataKind. An existing DataKind with the same name is
                // reused; otherwise one is created with the name used as its name, long name and
                // short name.
                object kindID = Scalar("select ID from DataKind where Name = @name", P("@name", name));
                if (kindID == null)
                {
                    Execute("insert into DataKind(Name,ExName,ShortName,Style) values (@name,@name,@name,'标签')", P("@name", name));
                    kindID = Scalar("select ID from DataKind where Name = @name", P("@name", name));
                }
                Execute("insert into SensorType(Name,Unit,DecimalPoint,Style,DataKindID) values (@name,@unit,3,'标签',@kind)",
                    P("@name", name), P("@unit", unit ?? ""), P("@kind", kindID));
                id = Scalar("select ID from SensorType where Name = @name", P("@name", name));
            }
            return DBTool.ToString(id);
        }

        /// <summary>
        /// 站点ID（按站点编号），没有则为空
        /// </summary>
        public string GetStationID(string stationNo)
        {
            return DBTool.ToString(Scalar("select ID from Station where StationNo = @no", P("@no", stationNo)));
        }

        /// <summary>
        /// 按站点编号写入或更新站点，返回站点ID
        /// </summary>
        public string SaveStation(string stationNo, string name, string stationTypeName, double x, double y, string address)
        {
            // An empty type name falls back to 监测站, so every station always gets a type.
            string typeID = GetStationTypeID(string.IsNullOrEmpty(stationTypeName) ? "监测站" : stationTypeName);
            string id = GetStationID(stationNo);
            // Stations are keyed by stationNo. A new number inserts a row and reads back its
            // generated ID; a known number updates the row in place and re-enables it.
            if (string.IsNullOrEmpty(id))
            {
                Execute(@"insert into Station(Name,StationNo,StationTypeID,X,Y,Address,是否停用,[Order]) values (@name,@no,@type,@x,@y,@address,0,9999)",
                    P("@name", name), P("@no", stationNo), P("@type", typeID), P("@x", x), P("@y", y), P("@address", address ?? ""));
                id = GetStationID(stationNo);
            }
            else
            {
                Execute("update Station set Name = @name, StationTypeID = @type, X = @x, Y = @y, Address = @address, 是否停用 = 0 where ID = @id",
                    P("@name", name), P("@type", typeID), P("@x", x), P("@y", y), P("@address", address ?? ""), P("@id", id));
            }
            return id;
        }

        /// <summary>
        /// 写入或更新传感器
        /// </summary>
        public void SaveSensor(string sensorID, string name, string stationID, string sensorTypeName, string unit)
        {
            // An empty sensor type name falls back to the sensor name, so a sensor without a type
            // gets its own SensorType and DataKind named after itself.
            string typeID = GetSensorTypeID(string.IsNullOrEmpty(sensorTypeName) ? name : sensorTypeName, unit);
            // Unlike stations, sensors keep the caller's ID as their key.
            if (Scalar("select ID from Sensor where ID = @id", P("@id", sensorID)) == null)
            {
                Execute("insert into Sensor(ID,Name,ShortName,StationID,SensorTypeID,TipVisible,是否停用,[Order]) values (@id,@name,@name,@station,@type,1,0,9999)",
                    P("@id", sensorID), P("@name", name), P("@station", stationID), P("@type", typeID));
            }
            else
            {
                Execute("update Sensor set Name = @name, ShortName = @name, StationID = @station, SensorTypeID = @type, 是否停用 = 0 where ID = @id",
                    P("@name", name), P("@station", stationID), P("@type", typeID), P("@id", sensorID));
            }
        }

        /// <summary>
        /// 写一条读数：实时表只在读数不早于已有读数时更新；历史表（读数当天）每条都写
        /// </summary>
        public void SaveValue(string sensorID, double value, DateTime time)
        {
            // The first reading creates the real-time row with FirstValue equal to the value.
            // Later readings update it only when the stored LastTime is missing or not later than
            // the new time; the update shifts the old LastValue into FirstValue.
            DataTable last = Query("select LastTime from SensorRealTime where SensorID = @id", P("@id", sensorID));
            if (last.Rows.Count == 0)
            {
                Execute("insert into SensorRealTime(SensorID,LastValue,LastTime,FirstValue) values (@id,@value,@time,@value)",
                    P("@id", sensorID), P("@value", value), P("@time", time));
            }
            else if (last.Rows[0]["LastTime"] == DBNull.Value || Convert.ToDateTime(last.Rows[0]["LastTime"]) <= time)
            {
                Execute("update SensorRealTime set FirstValue = LastValue, LastValue = @value, LastTime = @time where SensorID = @id",
                    P("@value", value), P("@time", time), P("@id", sensorID));
            }
            // The history insert runs for every reading, including late ones that left the
            // real-time row untouched. A reading stamped 01:30 goes into its own day's table even
            // if the real-time value is newer.
            string table = HistoryTable(time);
            Execute("insert into " + table + "(SensorID,PV,PT) values (@id,@value,@time)", P("@id", sensorID), P("@value", value), P("@time", time));
        }

        /// <summary>
        /// 某天的历史表名，没有则建
        /// </summary>
        public string HistoryTable(DateTime day)
        {
            // The table name is HIS plus the day as yyyyMMdd, so readings at 00:00 and 23:59 of
            // the same day share one table.
            string table = "HIS" + day.ToString("yyyyMMdd");
            string err;
            if (!DataBaseHelper.ExistTable(table, connString, out err))
            {
                Execute("CREATE TABLE " + table + "(ID int IDENTITY(1,1) NOT NULL, SensorID varchar(50) NOT NULL, PV float NULL, PT datetime NULL)");
            }
            return table;
        }

        /// <summary>
        /// 某传感器一段时间内的历史读数（按时间），跨天的逐天读取
        /// </summary>
        public List<KeyValuePair<DateTime, double>> GetHistory(string sensorID, DateTime start, DateTime end)
        {
            var result = new List<KeyValuePair<DateTime, double>>();
            // Walks whole days from start's date through end's date, inclusive, and skips days
            // without a table. Each day's query still filters by the exact start and end, so
            // partial first and last days are trimmed.
            for (DateTime day = start.Date; day <= end.Date; day = day.AddDays(1))
            {
                string table = "HIS" + day.ToString("yyyyMMdd");
                string err;
                if (!DataBaseHelper.ExistTable(table, connString, out err))
                {
                    continue;
                }
                foreach (DataRow row in Query("select PT,PV from " + table + " where SensorID = @id and PT >= @start and PT <= @end order by PT",
                    P("@id", sensorID), P("@start", start), P("@end", end)).Rows)
                {
                    // Results stay in time order because the days are visited in order and each
                    // day's rows are sorted by PT.
                    result.Add(new KeyValuePair<DateTime, double>(Convert.ToDateTime(row["PT"]), DBTool.ToDouble(row["PV"])));
                }
            }
            return result;
        }
    }
}
