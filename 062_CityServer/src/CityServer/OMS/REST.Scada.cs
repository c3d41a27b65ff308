/*
 * Serves the SCADA part of the OMS REST service, and every public method wraps its work in Run, so
 * any exception thrown inside, including the duplicate and in-use checks, becomes a failed answer
 * instead of leaving the service. Reads take a DataTable from DbOper and pass it through SRows,
 * which adds the success flag and a total. Writes first check for a clash, then call the matching
 * DbOper method and answer Ok. The menu and the area-type list query StationDivision directly on
 * the SCADA connection string. The data-reading jobs resolve a named connection through
 * ScadaConnection before touching another database, and the methods keep no state of their own, so
 * they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CityServer.OMS
{
    /// <summary>
    /// The SCADA management operations of the OMS service (Scada_): station types, stations, sensors,
    /// sensor types, areas and their types, real-time and history readings, and reading another
    /// database's tables into the SCADA tables. Each hands on to DbOper's Scada methods on the scada
    /// connection (ConnectionString.xml); a connection named by a "con" value is one of that file's.
    /// A job that fails answers success false with the error's message (REST.Login.cs: Run).
    /// </summary>
    public partial class REST
    {
        /// <summary>
        /// Wraps a table in the grid answer the client reads: root holds the rows, and
        /// totalProperty is either the given total or, when total is left at its default of -1, the
        /// table's own row count. Paged reads pass the full count, so a page of 20 rows can report
        /// 350 in all. Any negative total falls back to the row count.
        /// </summary>
        private static object SRows(DataTable rows, int total = -1)
        {
            return new { success = true, message = "", root = rows, totalProperty = total < 0 ? rows.Rows.Count : total };
        }

        /// <summary>The connection string of a connection of ConnectionString.xml.</summary>
        private static string ScadaConnection(string con)
        {
            // When the lookup gives null or an empty string, throwing here turns it into a failed
            // answer that names the connection, instead of a later failure deep inside a query.
            string connString = ConnectionStringManager.GetConnString(con);
            if (string.IsNullOrEmpty(connString)) throw new Exception("连接" + con + "不存在");
            return connString;
        }

        #region 菜单

        /// <summary>
        /// The module's menu: station types, stations under each type, sensors, sensor types, areas
        /// under each area type, reading data and statistics.
        /// </summary>
        public Message Scada_GetModuleTree(string userMode)
        {
            // Two expandable groups are built from the database and then placed among fixed
            // leaves, and the order of the final list is the order the menu shows.
            return Run(() =>
            {
                var stations = new ToolModuleTreeItem { id = "station", text = "驻守地", iconCls = "station", expanded = true };
                // The empty ID is the same one Scada_GetStationTypeList passes. Each type becomes
                // a leaf whose id carries the stationType_ prefix, so it cannot clash with the
                // fixed ids, while clickType carries the bare ID for the client.
                foreach (DataRow row in DbOper.ScadaGetStationType("").Rows)
                {
                    stations.children.Add(new ToolModuleTreeItem { id = "stationType_" + row["ID"], text = DBTool.ToString(row["Name"]), iconCls = "station", leaf = true, menuType = "stationType", clickType = DBTool.ToString(row["ID"]) });
                }
                var areas = new ToolModuleTreeItem { id = "area", text = "分区", iconCls = "area", expanded = true };
                // Area types come straight from StationDivision on the SCADA connection, ordered
                // by ID, which is the same query Scada_GetAreaType answers. The areaType_ prefix
                // keeps these ids apart from the station-type leaves.
                foreach (DataRow row in DbOper.ExecuteDataTable("select ID,NAME from StationDivision order by ID", ConnectionStringManager.SCADAConnectionString).Rows)
                {
                    areas.children.Add(new ToolModuleTreeItem { id = "areaType_" + row["ID"], text = DBTool.ToString(row["NAME"]), iconCls = "area", leaf = true, menuType = "areaType", clickType = DBTool.ToString(row["ID"]) });
                }
                var tree = new List<ToolModuleTreeItem>
                {
                    new ToolModuleTreeItem { id = "stationType", text = "驻守地类型", iconCls = "stationType", leaf = true },
                    stations,
                    new ToolModuleTreeItem { id = "sensor", text = "设备", iconCls = "sensor", leaf = true },
                    new ToolModuleTreeItem { id = "sensorType", text = "设备类型", iconCls = "sensorType", leaf = true },
                    new ToolModuleTreeItem { id = "areaType", text = "分区类型", iconCls = "areaType", leaf = true },
                    areas,
                    new ToolModuleTreeItem { id = "readData", text = "读取数据", iconCls = "readData", leaf = true },
                    new ToolModuleTreeItem { id = "statistics", text = "统计", iconCls = "statistics", leaf = true },
                };
                return tree;
            });
        }

        #endregion

        #region 驻守地类型

        public Message Scada_GetStationType(string id)
        {
            return Run(() => SRows(DbOper.ScadaGetStationType(id)));
        }

        public Message Scada_GetStationTypeList()
        {
            return Run(() => SRows(DbOper.ScadaGetStationType("")));
        }

        public Message Scada_AddStationType(string name, string siteImg)
        {
            return Run(() =>
            {
                // The check runs before the insert, so a refused name writes nothing. The add
                // passes an empty ID to the check, where Scada_EditStationType passes the type's
                // own ID.
                if (DbOper.ScadaCheckExistStationType("", name)) throw new Exception("类型名称" + name + "已存在");
                DbOper.ScadaAddStationType(name, siteImg);
                return Ok();
            });
        }

        public Message Scada_EditStationType(string id, string name, string siteImg)
        {
            return Run(() =>
            {
                // The edited type's own ID goes to the check together with the new name, unlike
                // the empty ID of the add.
                if (DbOper.ScadaCheckExistStationType(id, name)) throw new Exception("类型名称" + name + "已存在");
                DbOper.ScadaEditStationType(id, name, siteImg);
                return Ok();
            });
        }

        /// <summary>A type that stations still use is kept.</summary>
        public Message Scada_DeleteStationType(string id)
        {
            return Run(() =>
            {
                // The count arrives as a string. Convert.ToInt32 throws on text that is not a
                // number, and Run then reports it, so nothing is deleted. With a count of 3, the
                // message names 3 stations and the type stays.
                string count = DbOper.ScadaGetStationCount(id);
                if (Convert.ToInt32(count) > 0) throw new Exception("有" + count + "个驻守地属于该类型，不能删除");
                DbOper.ScadaDeleteStationType(id);
                return Ok();
            });
        }

        #endregion

        #region 驻守地

        public Message Scada_GetStation(string stationTypeID)
        {
            return Run(() => SRows(DbOper.ScadaGetStation(stationTypeID)));
        }

        public Message Scada_GetStationList()
        {
            return Run(() => SRows(DbOper.ScadaGetStation("")));
        }

        /// <summary>Answers the new station's ID; a station of the same name and number is refused.</summary>
        public Message Scada_AddStation(string name, string areaName, string stationTypeID, string stationNo, string x, string y, string minScale, string maxScale, string address, int tipVisible)
        {
            return Run(() =>
            {
                // The check gets both name and stationNo, matching the duplicate message that
                // names both. Whatever ScadaAddStation returns is handed to Ok as the answer.
                if (DbOper.ScadaCheckExistStation("", name, stationNo)) throw new Exception("驻守地" + name + "（" + stationNo + "）已存在");
                return Ok(DbOper.ScadaAddStation(name, areaName, stationTypeID, stationNo, x, y, minScale, maxScale, address, tipVisible));
            });
        }

        public Message Scada_EditStation(string id, string type, string trans, string name, string stationNo, string siteImg, string areaName, string stationTypeID, string x, string y, string minScale, string maxScale, string address, string tipVisible, string aliasName)
        {
            return Run(() =>
            {
                // A null name skips the duplicate check entirely, so an edit that sends no name
                // goes straight to ScadaEditStation with the other fields as given.
                if (name != null && DbOper.ScadaCheckExistStation(id, name, stationNo)) throw new Exception("驻守地" + name + "（" + stationNo + "）已存在");
                DbOper.ScadaEditStation(id, type, trans, name, stationNo, siteImg, areaName, stationTypeID, x, y, minScale, maxScale, address, tipVisible, aliasName);
                return Ok();
            });
        }

        /// <summary>Puts the station on the map: its position and the GIS feature (layer, number, OID) it stands for.</summary>
        public Message Scada_HookUpStation(string id, string x, string y, string gisNum, string gisLayer, string oid)
        {
            return Run(() =>
            {
                // No existence or duplicate check is made here, so every value goes to
                // ScadaHookUpStation exactly as the client sent it.
                DbOper.ScadaHookUpStation(id, x, y, gisNum, gisLayer, oid);
                return Ok();
            });
        }

        public Message Scada_DeleteStation(string id)
        {
            return Run(() =>
            {
                // Unlike Scada_DeleteStationType, no count of what still refers to the station is
                // taken before the delete.
                DbOper.ScadaDeleteStation(id);
                return Ok();
            });
        }

        public Message Scada_FindStationItem(string key)
        {
            return Run(() => SRows(DbOper.ScadaFindStation(key)));
        }

        #endregion

        #region 设备

        public Message Scada_GetSensor(string stationID, string sensorTypeID)
        {
            // Both filters pass through unchanged. Scada_GetSensorList sends two empty strings
            // through the same call.
            return Run(() => SRows(DbOper.ScadaGetSensor(stationID, sensorTypeID)));
        }

        public Message Scada_GetSensorList()
        {
            return Run(() => SRows(DbOper.ScadaGetSensor("", "")));
        }

        /// <summary>The stations with their sensors: [{stationID, stationName, sensors: [...]}].</summary>
        public Message Scada_GetStationSensors()
        {
            return Run(() =>
            {
                // Flattens sensor rows into one entry per station. Rows are grouped by stationID
                // taken through DBTool.ToString, and GroupBy keeps the order in which keys first
                // appear. The station name comes from each group's first row. For example, rows
                // (S1, A), (S1, B) and (S2, C) give S1 with sensors A and B, then S2 with sensor
                // C.
                var stations = DbOper.ScadaGetSensorGroups().Rows.Cast<DataRow>()
                    .GroupBy(row => DBTool.ToString(row["stationID"]))
                    .Select(group => new
                    {
                        stationID = group.Key,
                        stationName = DBTool.ToString(group.First()["StationName"]),
                        sensors = group.Select(row => new
                        {
                            ID = DBTool.ToString(row["ID"]),
                            Name = DBTool.ToString(row["Name"]),
                            ShortName = DBTool.ToString(row["ShortName"]),
                            Uplimit = DBTool.ToString(row["Uplimit"]),
                            Lowlimit = DBTool.ToString(row["Lowlimit"]),
                            sensorTypeID = DBTool.ToString(row["sensorTypeID"]),
                            TipVisible = DBTool.ToString(row["TipVisible"])
                        }).ToList()
                    }).ToList();
                // SRows is not used because root is a list of objects rather than a DataTable, and
                // no totalProperty is sent.
                return new { success = true, message = "", root = stations };
            });
        }

        /// <summary>A sensor's ID is its key: an ID already held is refused.</summary>
        public Message Scada_AddSensor(string id, string name, string shortName, string uplimit, string lowlimit, string tipVisible, string stationID, string sensorTypeID)
        {
            return Run(() =>
            {
                // GetSensorInfo serves as the existence test: any row for the ID refuses the add
                // before ScadaAddSensor runs.
                if (DbOper.GetSensorInfo(id).Rows.Count > 0) throw new Exception("设备编号" + id + "已存在");
                DbOper.ScadaAddSensor(id, name, shortName, uplimit, lowlimit, tipVisible, stationID, sensorTypeID);
                return Ok();
            });
        }

        public Message Scada_EditSensor(string oldID, string id, string name, string shortName, string uplimit, string lowlimit, string tipVisible, string stationID, string sensorTypeID, string conName, string alarmState)
        {
            return Run(() =>
            {
                // Both the current key oldID and the new id go to the update. Unlike
                // Scada_AddSensor, the new id is not checked against the IDs already held.
                DbOper.ScadaEditSensor(oldID, id, name, shortName, uplimit, lowlimit, tipVisible, stationID, sensorTypeID, conName, alarmState);
                return Ok();
            });
        }

        public Message Scada_DeleteSensor(string id)
        {
            return Run(() =>
            {
                DbOper.ScadaDeleteSensor(id);
                return Ok();
            });
        }

        public Message Scada_FindSensorItem(string key)
        {
            return Run(() => SRows(DbOper.ScadaFindSensor(key)));
        }

        /// <summary>The sensors' last readings (SensorRealTime), a page of them when start and limit are given.</summary>
        public Message Scada_GetSensorRealTimeData(string stationName, string stationtypeName, string sensorName, string sensortypeName, string start, string limit)
        {
            // Two queries run with the same four filters. The first fetches the rows by start and
            // limit; the second counts without them, and SRows reports that count as the total so
            // the client can page.
            return Run(() => SRows(DbOper.ScadaGetSensorRealTime(stationName, stationtypeName, sensorName, sensortypeName, start, limit),
                DbOper.ScadaGetSensorRealTimeCount(stationName, stationtypeName, sensorName, sensortypeName)));
        }

        /// <summary>
        /// The readings between stime and etime, from the day tables HISyyyyMMdd (SensorID, PT, PV) from
        /// stime's day on; a page of them when start and limit are given.
        /// </summary>
        public Message Scada_GetSensorHistory(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime, string start, string limit)
        {
            return Run(() =>
            {
                // The table name is HIS followed by stime's day in yyyyMMdd form, and the same
                // name goes to both the page query and the count. A stime that DateTime.Parse
                // cannot read throws before either query runs.
                string tableName = "HIS" + DateTime.Parse(stime).ToString("yyyyMMdd");
                return SRows(DbOper.ScadaGetSensorHistoryData(stationTypeName, stationName, sensorTypeName, sensorName, tableName, stime, etime, start, limit),
                    DbOper.ScadaGetSensorHistoryCount(stationTypeName, stationName, sensorTypeName, sensorName, tableName, stime, etime));
            });
        }

        /// <summary>Sets the upper and lower limits of the sensors listed (type 站点: by sensor ID) or of all sensors of the types listed.</summary>
        public Message Scada_UpdateSensorLimit(string type, string list, string uplimit, string lowlimit)
        {
            return Run(() =>
            {
                // type, list and both limits pass through unchanged; this method neither splits
                // list nor checks type.
                DbOper.UpdateSensorLimit(type, list, uplimit, lowlimit);
                return Ok();
            });
        }

        #endregion

        #region 设备类型

        public Message Scada_GetSensorType()
        {
            // This and Scada_GetSensorTypeList make the same call, so the grid and the list read
            // identical rows.
            return Run(() => SRows(DbOper.ScadaGetSensorType()));
        }

        public Message Scada_GetSensorTypeList()
        {
            return Run(() => SRows(DbOper.ScadaGetSensorType()));
        }

        public Message Scada_EditSensorType(string id, string name)
        {
            return Run(() =>
            {
                // The check gets the name alone, without id, unlike the station-type edit, which
                // passes its own ID to its check.
                if (DbOper.ScadaCheckExistSensorType(name)) throw new Exception("设备类型" + name + "已存在");
                DbOper.ScadaEditSensorType(id, name);
                return Ok();
            });
        }

        public Message Scada_DeleteSensorType(string id)
        {
            return Run(() =>
            {
                // No count of the sensors that use the type is taken before the delete.
                DbOper.ScadaDeleteSensorType(id);
                return Ok();
            });
        }

        #endregion

        #region 分区

        public Message Scada_GetAreaType()
        {
            // This is the same StationDivision query as the menu's area group, so the list and the
            // menu show the same types in ID order.
            return Run(() => SRows(DbOper.ExecuteDataTable("select ID,NAME from StationDivision order by ID", ConnectionStringManager.SCADAConnectionString)));
        }

        /// <summary>The stations of an area type (0: of none, -1: of the first).</summary>
        public Message Scada_GetArea(string ArearTypeID)
        {
            return Run(() => SRows(DbOper.ScadaGetArea(ArearTypeID)));
        }

        public Message Scada_AddAreaType(string name)
        {
            return Run(() =>
            {
                // Area types get no duplicate check here; the name goes straight to
                // ScadaAddAreaType.
                DbOper.ScadaAddAreaType(name);
                return Ok();
            });
        }

        public Message Scada_EditAreaType(string id, string name)
        {
            return Run(() =>
            {
                DbOper.ScadaEditAreaType(id, name);
                return Ok();
            });
        }

        public Message Scada_DeleteAreaType(string id)
        {
            return Run(() =>
            {
                DbOper.ScadaDeleteAreaType(id);
                return Ok();
            });
        }

        public Message Scada_AddArea(string name, string areaName, string stationTypeID, string DivisionID, string stationNo, string x, string y, string minScale, string maxScale, string address, int tipVisible)
        {
            return Run(() =>
            {
                // An area is checked the way a station is, by name plus stationNo, and the value
                // ScadaAddArea returns goes back through Ok.
                if (DbOper.ScadaCheckExistStation("", name, stationNo)) throw new Exception("驻守地" + name + "（" + stationNo + "）已存在");
                return Ok(DbOper.ScadaAddArea(name, areaName, stationTypeID, DivisionID, stationNo, x, y, minScale, maxScale, address, tipVisible));
            });
        }

        public Message Scada_EditArea(string id, string type, string trans, string name, string stationNo, string siteImg, string areaName, string stationTypeID, string DivisionID, string x, string y, string minScale, string maxScale, string address, string tipVisible)
        {
            return Run(() =>
            {
                // No duplicate check is made here, unlike Scada_EditStation. DivisionID is the
                // field this edit passes that the station edit lacks.
                DbOper.ScadaEditArea(id, type, trans, name, stationNo, siteImg, areaName, stationTypeID, DivisionID, x, y, minScale, maxScale, address, tipVisible);
                return Ok();
            });
        }

        #endregion

        #region 读取数据

        /// <summary>The databases of a SQL Server (the password RSA-encrypted under keyID, or plain).</summary>
        public Message Scada_GetDataBaseList(string datasource, string userid, string password, string keyID)
        {
            return Run(() =>
            {
                // Setting the catalog to master lets the list be read without naming a database.
                // SqlConnectionStringBuilder quotes a value that holds a separator, such as a
                // password containing ';', so it stays a single key.
                var builder = new SqlConnectionStringBuilder { DataSource = datasource, UserID = userid, Password = CityServer.Lawer.EncryptHelper.RSADecrypt(password, keyID), InitialCatalog = "master" };
                return SRows(DbOper.ScadaGetDataBaseList(builder.ConnectionString));
            });
        }

        /// <summary>The tables of a connection of ConnectionString.xml.</summary>
        public Message Scada_GetTableAndViewList(string con)
        {
            // ScadaConnection resolves the name first, so an unknown name fails with its own
            // message before any query runs.
            return Run(() => SRows(DbOper.ScadaGetTableList(ScadaConnection(con))));
        }

        /// <summary>The tables of the SCADA database, those data are read into.</summary>
        public Message Scada_GetTargetTableList()
        {
            return Run(() => SRows(DbOper.ScadaGetTableList(ConnectionStringManager.SCADAConnectionString)));
        }

        public Message Scada_GetFields(string tableName, string con)
        {
            return Run(() => SRows(DbOper.ScadaGetTableFields(ScadaConnection(con), tableName)));
        }

        /// <summary>The columns of the source table (on con) and of the target table (in the SCADA database).</summary>
        public Message Scada_GetFieldInfo(string con, string tableNameSource, string tableNameTarget)
        {
            // If con is unknown, ScadaConnection throws while the answer is being built, so
            // neither column list is sent.
            return Run(() => new
            {
                success = true,
                message = "",
                source = DbOper.ScadaGetTableColumnInfo(ScadaConnection(con), tableNameSource),
                target = DbOper.ScadaGetTableColumnInfo(ConnectionStringManager.SCADAConnectionString, tableNameTarget)
            });
        }

        /// <summary>
        /// Runs a query on a connection of ConnectionString.xml: the body is the JSON {"con": name, "sql": query};
        /// answers its columns (fieldList) and rows (dataArray).
        /// </summary>
        public Message Scada_ExecuteDataTable(Stream requestStream)
        {
            return Run(() =>
            {
                JObject body;
                // The whole body is read into one string and parsed as a JSON object, and text
                // that is not an object throws before anything runs. Disposing the StreamReader
                // also closes requestStream.
                using (var reader = new StreamReader(requestStream))
                    body = JObject.Parse(reader.ReadToEnd());
                // A missing sql or con key casts to null and is passed on as null.
                DataTable table = DbOper.ExecuteDataTable((string)body["sql"], ScadaConnection((string)body["con"]));
                var result = new ExecuteDataTableResult { success = true };
                // fieldList and dataArray stay in step because each row's ItemArray is in column
                // order, so dataArray[r][c] belongs under fieldList[c]. Every value is converted
                // by DBTool.ToString.
                result.fieldList.AddRange(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                foreach (DataRow row in table.Rows)
                {
                    result.dataArray.Add(row.ItemArray.Select(v => DBTool.ToString(v)).ToList());
                }
                return result;
            });
        }

        /// <summary>
        /// Copies the rows of a table of connection con into a SCADA table. tableFieldInfo is the JSON
        /// {"source": table, "target": table, "fields": [{"source": column, "target": column}, ...]};
        /// answers the number of rows copied.
        /// </summary>
        public Message Scada_StartSyncData(string con, string tableFieldInfo)
        {
            return Run(() =>
            {
                // tableFieldInfo arrives as a string and is parsed here. If the fields key is
                // missing, the Select below gets null and throws, which Run reports.
                JObject info = JObject.Parse(tableFieldInfo);
                string source = (string)info["source"], target = (string)info["target"];
                var fields = info["fields"].Select(f => new { source = (string)f["source"], target = (string)f["target"] }).ToList();
                // With no pairs there is nothing to select or insert, so the job stops before
                // touching either database.
                if (fields.Count == 0) throw new Exception("没有对应的字段");
                // Column names are read from the 字段名 column of ScadaGetTableColumnInfo for both
                // tables. Every pair is then checked, ignoring case, before any row moves, so one
                // misspelt column fails the whole job with nothing copied.
                var sourceColumns = DbOper.ScadaGetTableColumnInfo(ScadaConnection(con), source).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["字段名"])).ToList();
                var targetColumns = DbOper.ScadaGetTableColumnInfo(ConnectionStringManager.SCADAConnectionString, target).Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["字段名"])).ToList();
                foreach (var field in fields)
                {
                    if (!sourceColumns.Contains(field.source, StringComparer.OrdinalIgnoreCase)) throw new Exception("源表" + source + "没有字段" + field.source);
                    if (!targetColumns.Contains(field.target, StringComparer.OrdinalIgnoreCase)) throw new Exception("目标表" + target + "没有字段" + field.target);
                }
                // The select lists the source columns in the order of fields, which is what lets
                // row[i] below stand for the i-th pair.
                DataTable rows = DbOper.ExecuteDataTable("select " + string.Join(",", fields.Select(f => "[" + f.source + "]")) + " from [" + source + "]", ScadaConnection(con));
                // For example, fields [{a,x},{b,y}] into table T give insert into [T]([x],[y])
                // values(@p0,@p1), and the values travel as parameters.
                string insert = "insert into [" + target + "](" + string.Join(",", fields.Select(f => "[" + f.target + "]")) + ") values(" + string.Join(",", fields.Select((f, i) => "@p" + i)) + ")";
                foreach (DataRow row in rows.Rows)
                {
                    // Each row gets its own ExecuteNonQuery call and no transaction is opened
                    // here, so rows inserted before a failing one stay in place while Run reports
                    // the error.
                    DbOper.ExecuteNonQuery(insert, ConnectionStringManager.SCADAConnectionString, fields.Select((f, i) => new SqlParameter("@p" + i, row[i])).ToArray());
                }
                // The answer is the number of rows read, sent as a string, and it is reached only
                // after every insert has returned.
                return Ok(rows.Rows.Count.ToString());
            });
        }

        /// <summary>The IDs and names of the stations (tableName Station, SCADA database) or of another table of the main database, under a condition.</summary>
        public Message Scada_GetStationOrDivision(string tableName, string condition)
        {
            return Run(() => SRows(DbOper.ScadaGetStationNameOrPartitionName(tableName, condition)));
        }

        #endregion
    }
}
