/*
 * Serves SCADA sensor history queries, manages alarm areas stored in Scada_Area, and replays
 * yesterday's readings into alarm records. GetSensorHistory runs a count query and a paged data
 * query over the same filters, and both are built over a union of daily HIS tables produced by
 * ScadaGetHistorySql. Adding, editing and listing areas all go through GetPoints, which parses the
 * polygon JSON, collects the stations inside it and builds a closed ring for the area value; add
 * and edit then read the saved row back through GetScadaAreaList. SyncAlarmHisData sends
 * yesterday's readings in rank order as table-valued parameters to one SQL batch that opens,
 * updates and closes SensorAlertHistory rows. The methods returning result objects catch
 * exceptions and report them through status codes or success flags.
 */
using CityServer.DataTypes;
using CityServer.LogManager;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using CityServer.FileDownload;
using System.Web;
using System.ServiceModel.Web;

namespace CityServer.SCADAServer
{
    public static partial class Product
    {
        #region scada
        /// <summary>
        /// 根据Sql语句获取传感器历史数据
        /// </summary>
        /// <param name="stationTypeName"></param>
        /// <param name="stationName"></param>
        /// <param name="sensorTypeName"></param>
        /// <param name="sensorName"></param>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        /// <param name="start"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static SensorHistoryResult GetSensorHistory(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime, string start, string limit)
        {
            // The result starts empty: totalProperty comes from the count query and root is filled
            // row by row from the paged data query.
            SensorHistoryResult sensorHistoryResult = new SensorHistoryResult();

            try
            {
                // The count is taken without paging, so totalProperty is the full number of
                // matching joined rows while root holds one page. The link-sensor exclusion in the
                // loop below is not applied to this count.
                sensorHistoryResult.totalProperty = ScadaGetSensorHistoryCount(stationTypeName, stationName, sensorTypeName, sensorName, stime, etime);
                DataTable dataTable = ScadaGetSensorHistoryData(stationTypeName, stationName, sensorTypeName, sensorName, stime, etime, start, limit);
                // Each row is one station/sensor/reading combination from the joined query,
                // already paged by start and limit.
                foreach (DataRow row in dataTable.Rows)
                {
                    string sensorID = row["SensorID"].ToString();
                    // Sensors listed in ScadaHelper.linkSensorIds are left out only while
                    // ScadaHelper.existsGroupTable is false; when the group table exists, every
                    // row is kept.
                    if (!ScadaHelper.existsGroupTable && ScadaHelper.linkSensorIds.Contains(sensorID))
                        continue;
                    // The history columns PV and PT are exposed to callers as lastValue and
                    // lastTime; every value is passed through ToString, so database nulls become
                    // empty strings.
                    sensorHistoryResult.root.Add(new SensorHistoryData
                    {
                        stationTypeID = row["stationTypeID"].ToString(),
                        stationTypeName = row["stationTypeName"].ToString(),
                        stationID = row["stationID"].ToString(),
                        stationName = row["stationName"].ToString(),
                        sensorName = row["sensorName"].ToString(),
                        sensorTypeName = row["sensorTypeName"].ToString(),
                        sensorID = sensorID,
                        lastValue = row["PV"].ToString(),
                        lastTime = row["PT"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                // Any exception from either query or the row loop lands here, so a bad date, a
                // non-numeric limit or a database failure all give success = false with the
                // exception text.
                sensorHistoryResult.success = false;
                sensorHistoryResult.message = ex.Message;
                // When the text equals the Chinese wording for a missing dictionary key, it is
                // replaced with a message saying the connection configuration has no “scada”
                // entry.
                if (ex.Message == "给定关键字不在字典中。")
                {
                    sensorHistoryResult.message = "数据库连接配置中未配置“scada”标签";
                }
                // Rows already added to root before the exception stay in the returned object.
                return sensorHistoryResult;
            }
            // Success is set only after both queries and the whole row loop have finished.
            sensorHistoryResult.success = true;
            sensorHistoryResult.message = "成功!";
            return sensorHistoryResult;
        }

        /// <summary>       
        /// 获取SCADA历史数据Sql
        /// </summary>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        /// <returns></returns>
        public static string ScadaGetHistorySql(string stime, string etime)
        {
            // An empty string signals that no daily table exists for the range; both callers check
            // for it and skip their query.
            string hisSql = "";
            // Both bounds must be parseable dates; null or malformed text throws here, before any
            // SQL is built.
            DateTime dtStime = DateTime.Parse(stime);
            DateTime dtEtime = DateTime.Parse(etime);
            List<string> listString = new List<string>();
            // Both bounds are read with DateTime.Parse, and the loop steps whole days from stime.
            // The day of etime is always included, since only the dates are compared.
            for (DateTime temp = dtStime; temp.Date <= dtEtime.Date; temp = temp.AddDays(1))
            {
                // One table per calendar day is expected, named HIS followed by the date digits,
                // so a range spanning three calendar days produces up to three candidate table
                // names.
                string tableName = "HIS" + temp.ToString("yyyMMdd");
                // Days without a table are skipped without error, so a range with gaps returns
                // only the days that exist.
                if (ScadaHelper.ExistTable(tableName))
                {
                    // Brackets around the name quote the identifier; because of select *, every
                    // daily table must have the same column layout for the union to work.
                    listString.Add("select * from [" + tableName + "]");
                }
            }
            if (listString.Count > 0)
            {
                // union all keeps every row from every day, with no removal of duplicates.
                hisSql = String.Join(" union all ", listString);
            }
            return hisSql;
        }

        /// <summary>
        /// 获取历史数据Data
        /// </summary>
        /// <param name="stationTypeName"></param>
        /// <param name="stationName"></param>
        /// <param name="sensorTypeName"></param>
        /// <param name="sensorName"></param>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        /// <param name="start"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        public static DataTable ScadaGetSensorHistoryData(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime, string start, string limit)
        {
            // With no daily tables the method returns an empty table, so GetSensorHistory adds no
            // rows and reports success.
            string hisSql = ScadaGetHistorySql(stime, etime);
            if (string.IsNullOrEmpty(hisSql))
                return new DataTable();

            string sql = "";
            string errMsg = "";
            // All seven parameters are always sent, even when a filter below is not appended;
            // limit is not among them because it is validated and placed into the TOP clause
            // directly.
            System.Data.SqlClient.SqlParameter[] paramters = 
            {
                new System.Data.SqlClient.SqlParameter("@stationTypeName", stationTypeName),
                new System.Data.SqlClient.SqlParameter("@stationName", stationName),
                new System.Data.SqlClient.SqlParameter("@sensorTypeName", sensorTypeName),
                new System.Data.SqlClient.SqlParameter("@sensorName", sensorName),
                new System.Data.SqlClient.SqlParameter("@stime", stime),
                new System.Data.SqlClient.SqlParameter("@etime", etime),
                new System.Data.SqlClient.SqlParameter("@start", start)
            };

            // The ROW_NUMBER column num orders rows by station type, station, sensor and reading
            // time, and the paging wrapper below selects on it. Left joins keep stations without
            // sensors and sensors without readings, but the PT filters drop rows where t5 is null.
            sql = @"select 
                        ROW_NUMBER()over(order by t1.ID,t2.ID,t3.ID,t5.PT)num,
                        t1.ID stationTypeID, t1.Name stationTypeName,
                        t2.ID stationID, t2.Name stationName,
                        t3.ID sensorID, t3.Name sensorName,
                        t4.Name sensorTypeName,
                        t5.PT,t5.PV
                    from StationType t1
                    left join Station t2
                    on t1.ID = t2.StationTypeID
                    left join Sensor t3
                    on t2.ID = t3.StationID
                    left join SensorType t4
                    on t3.SensorTypeID = t4.ID
                    left join (" + hisSql + @") t5
                    on t3.ID = t5.SensorID
                    where 1=1";

            // limit is checked even when start is empty; the converted value is discarded and the
            // call only validates.
            try
            {
                // Convert.ToInt32 returns 0 for a null string, so a null limit passes this check,
                // while text such as "ten" throws.
                Convert.ToInt32(limit);
            }
            catch (Exception)
            {
                // The message says limit is not numeric; it reaches the caller as
                // GetSensorHistory's message.
                throw new Exception("limit不是数值类型！");
            }
            // Each non-empty filter adds one AND clause after the constant 1=1, so any combination
            // of filters can be appended in any order.
            if (!string.IsNullOrEmpty(stationTypeName))
                sql += " and t1.Name = @stationTypeName";
            if (!string.IsNullOrEmpty(stationName))
                sql += " and t2.Name = @stationName";
            if (!string.IsNullOrEmpty(sensorTypeName))
                sql += " and t4.Name = @sensorTypeName";
            if (!string.IsNullOrEmpty(sensorName))
                sql += " and t3.Name = @sensorName";
            // Because stime and etime were already parsed as dates by ScadaGetHistorySql, both
            // bounds are non-empty whenever execution reaches here.
            if (!string.IsNullOrEmpty(stime))
                sql += " and t5.PT >= @stime";
            if (!string.IsNullOrEmpty(etime))
                sql += " and t5.PT <= @etime";
            // Paging wraps the filtered query: ROW_NUMBER is computed after the inner WHERE, so
            // num counts only matching rows. For example, start = 20 and limit = 10 return rows
            // numbered 21 to 30; if either value is empty, all matching rows are returned.
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(limit))
                sql = "select top " + limit + " * from(" + sql + ")t where t.num > @start";

            // The error text from the helper is received into errMsg but not examined here.
            return DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, paramters, out errMsg);
        }

        /// <summary>
        /// 获取历史数据数量
        /// </summary>
        /// <param name="stationTypeName"></param>
        /// <param name="stationName"></param>
        /// <param name="sensorTypeName"></param>
        /// <param name="sensorName"></param>
        /// <param name="stime"></param>
        /// <param name="etime"></param>
        /// <returns></returns>
        public static int ScadaGetSensorHistoryCount(string stationTypeName, string stationName, string sensorTypeName, string sensorName, string stime, string etime)
        {
            // With no daily tables the count is zero, matching the empty table returned by the
            // data query for the same range.
            string hisSql = ScadaGetHistorySql(stime, etime);
            if (string.IsNullOrEmpty(hisSql))
                return 0;

            string sql = "";
            string errMsg = "";
            // This parameter set omits @start because the count query has no paging.
            System.Data.SqlClient.SqlParameter[] paramters = 
            {
                new System.Data.SqlClient.SqlParameter("@stationTypeName", stationTypeName),
                new System.Data.SqlClient.SqlParameter("@stationName", stationName),
                new System.Data.SqlClient.SqlParameter("@sensorTypeName", sensorTypeName),
                new System.Data.SqlClient.SqlParameter("@sensorName", sensorName),
                new System.Data.SqlClient.SqlParameter("@stime", stime),
                new System.Data.SqlClient.SqlParameter("@etime", etime)
            };

            // The joins and filters mirror the data query, so the total matches the number of rows
            // that paging walks through; count(t1.ID) counts joined rows, not distinct sensors.
            sql = @"select 
                        count(t1.ID)
                    from StationType t1
                    left join Station t2
                    on t1.ID = t2.StationTypeID
                    left join Sensor t3
                    on t2.ID = t3.StationID
                    left join SensorType t4
                    on t3.SensorTypeID = t4.ID
                    left join (" + hisSql + @") t5
                    on t3.ID = t5.SensorID
                    where 1=1";

            if (!string.IsNullOrEmpty(stationTypeName))
                sql += " and t1.Name = @stationTypeName";
            if (!string.IsNullOrEmpty(stationName))
                sql += " and t2.Name = @stationName";
            if (!string.IsNullOrEmpty(sensorTypeName))
                sql += " and t4.Name = @sensorTypeName";
            if (!string.IsNullOrEmpty(sensorName))
                sql += " and t3.Name = @sensorName";
            if (!string.IsNullOrEmpty(stime))
                sql += " and t5.PT >= @stime";
            if (!string.IsNullOrEmpty(etime))
                sql += " and t5.PT <= @etime";

            // The scalar is converted to int; as in the data query, the helper's error text is
            // received but not examined.
            return Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, paramters, out errMsg));
        }
        #endregion

        #region 报警片区
        /// <summary>
        /// 获取报警管理片区列表
        /// </summary>
        /// <param name="stationTypeIDs">站点类型ID</param>
        /// <returns></returns>
        public static Results<ScadaAreaInfo> FetchScadaAreaList(string stationTypeIDs)
        {
            Results<ScadaAreaInfo> results = new Results<ScadaAreaInfo>();
            List<ScadaAreaInfo> scadaAreaList = new List<ScadaAreaInfo>();
            // "0000" is the success code; the failure codes returned here are "-200" from
            // GetScadaAreaList and "-201" for exceptions.
            string statusCode = "0000";
            string errMsg = "";

            try
            {
                // Passing ID 0 asks GetScadaAreaList for every area; stationTypeIDs only limits
                // which stations become key points.
                scadaAreaList = GetScadaAreaList(0, stationTypeIDs, out statusCode, out errMsg);
                // A non-empty errMsg passes through the status code GetScadaAreaList chose, and
                // getMe stays unset.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = statusCode;
                    return results;
                }
            }
            catch (Exception e)
            {
                results.say.errMsg = e.Message;
                // "-201" marks an exception thrown while building the list.
                results.say.statusCode = "-201";
                return results;                
            }

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // getMe is filled only on the success path.
            results.getMe = scadaAreaList;
            return results;
        }

        /// <summary>
        /// Loads Scada_Area rows, all rows when ID is 0 or only the matching row otherwise.
        /// StationIDs and Area come from the stored columns, while KeyPoints are recomputed from
        /// the current Station table through GetPoints, filtered by stationTypeIDs.
        /// </summary>
        public static List<ScadaAreaInfo> GetScadaAreaList(int ID, string stationTypeIDs, out string statusCode, out string errMsg)
        {
            List<ScadaAreaInfo> scadaAreaList = new List<ScadaAreaInfo>();
            statusCode = "0000";
            errMsg = "";
            try
            {
                // ID is an int, so it is formatted straight into the filter; 0 adds no filter at
                // all.
                string sqlAreaList = string.Format(@"SELECT [ID],[Name],[AreaPolygon],[StationIDs],[Area] 
                                FROM [Scada_Area] 
                                where 1=1 {0}", ID == 0 ? "" : string.Format("and ID = {0}", ID));

                DataTable tbAreaList = DataBaseHelper.ExecuteDataTable(sqlAreaList, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    // "-200" marks a failure of the area query itself; callers copy this code into
                    // their response.
                    statusCode = "-200";
                    return scadaAreaList;
                }

                foreach (DataRow row in tbAreaList.Rows)
                {
                    string areaPolygon = row["AreaPolygon"].ToString();
                    string stationIDs = "";
                    List<MapPoint> vectorPoints = new List<MapPoint>();
                    List<ScadaKeyPointInfo> keyPointInfos = new List<ScadaKeyPointInfo>();
                    // GetPoints writes its own errMsg into the out parameter, so after the loop
                    // errMsg reflects the last row processed. The ring and station list it builds
                    // are not used here.
                    GetPoints(areaPolygon, stationTypeIDs, ref stationIDs, ref vectorPoints, ref keyPointInfos, out errMsg);
                    scadaAreaList.Add(new ScadaAreaInfo
                    {
                        ID = Convert.ToInt32(row["ID"]),
                        Name = row["Name"].ToString(),
                        AreaPolygon = areaPolygon,
                        StationIDs = row["StationIDs"].ToString(),
                        Area = Convert.ToDouble(row["Area"]),
                        KeyPoints = keyPointInfos
                    });
                }
            }
            catch (Exception)
            {
                // The areas added before the exception are returned; statusCode and errMsg keep
                // whatever values they held at that point.
                return scadaAreaList;
            }
            return scadaAreaList;
        }

        /// <summary>
        /// 新增报警管理片区
        /// </summary>
        /// <returns></returns>
        public static Results<ScadaAreaInfo> AddScadaArea(string Name, string areaPolygon, string stationTypeIDs)
        {
            Results<ScadaAreaInfo> results = new Results<ScadaAreaInfo>();
            List<ScadaAreaInfo> scadaAreaList = new List<ScadaAreaInfo>();
            // "0000" is the default; "-201" covers GetPoints errors and exceptions, "-202" an
            // insert error, and GetScadaAreaList supplies its own code on a read-back error.
            string statusCode = "0000";
            string errMsg = "";

            try
            {
                string stationIDs = "";
                List<MapPoint> vectorPoints = new List<MapPoint>();
                List<ScadaKeyPointInfo> keyPointInfos = new List<ScadaKeyPointInfo>();
                // GetPoints fills stationIDs, vectorPoints and keyPointInfos from the polygon; a
                // station query error stops the add before anything is written.
                GetPoints(areaPolygon, stationTypeIDs, ref stationIDs, ref vectorPoints, ref keyPointInfos, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "-201";
                    return results;
                }

                // The insert and select @@IDENTITY run in one batch, so the scalar returned is the
                // ID just generated for the new row.
                string sqlAdd = @"insert into Scada_Area([Name],[AreaPolygon],[StationIDs],[Area]) values(@Name,@AreaPolygon,@StationIDs,@Area);select @@IDENTITY";
                // Null name, polygon or station list are stored as empty strings; Area is computed
                // from the closed ring that GetPoints built.
                System.Data.SqlClient.SqlParameter[] addParameters =
                {
                    new System.Data.SqlClient.SqlParameter("@Name", Name ?? ""),
                    new System.Data.SqlClient.SqlParameter("@AreaPolygon", areaPolygon ?? ""),
                    new System.Data.SqlClient.SqlParameter("@StationIDs", stationIDs ?? ""),
                    new System.Data.SqlClient.SqlParameter("@Area", Polygon.CalculateArea(vectorPoints))
                };

                // A missing or null scalar would make Convert.ToInt32 fail or return 0, so the
                // insert's errMsg is checked right after.
                int addID = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sqlAdd, ConnectionStringManager.SCADAConnectionString, addParameters, out errMsg));
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = "-202";
                    return results;
                }

                // The new row is read back with an empty type filter, so its KeyPoints include
                // stations of every type, not just those passed in stationTypeIDs.
                scadaAreaList = GetScadaAreaList(addID, "", out statusCode, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = statusCode;
                    return results;
                }
            }
            catch (Exception e)
            {
                results.say.errMsg = e.Message;
                results.say.statusCode = "-201";
                return results;
            }

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            // On success getMe holds the one stored area, or nothing if the read-back found no
            // row.
            results.getMe = scadaAreaList;
            return results;
        }

        /// <summary>
        /// The ref lists and string are appended to, not reset, so callers pass them in empty. Only
        /// the polygon's first ring is used, both for the station containment test and for the area
        /// ring; errMsg comes from the station query.
        /// </summary>
        public static void GetPoints(string areaPolygon, string stationTypeIDs, ref string stationIDs, ref List<MapPoint> vectorPoints, ref List<ScadaKeyPointInfo> keyPointInfos, out string errMsg)
        {
            Polygon polygon = Polygon.fromJSON(areaPolygon);

            List<System.Data.SqlClient.SqlParameter> stationTypeParameters = new List<System.Data.SqlClient.SqlParameter>();
            string stationTypeFilter = "";
            if (!string.IsNullOrEmpty(stationTypeIDs))
            {
                // Each comma-separated ID gets its own parameter. For example, "3, 5" becomes
                // "in(@stationTypeID0,@stationTypeID1)" with the trimmed values "3" and "5"; a
                // trailing comma adds an empty-string parameter.
                string[] typeIDs = stationTypeIDs.Split(',');
                List<string> parameterNames = new List<string>();
                for (int index = 0; index < typeIDs.Length; index++)
                {
                    string parameterName = "@stationTypeID" + index;
                    parameterNames.Add(parameterName);
                    stationTypeParameters.Add(new System.Data.SqlClient.SqlParameter(parameterName, typeIDs[index].Trim()));
                }
                stationTypeFilter = " and stationTypeID in(" + string.Join(",", parameterNames) + ")";
            }

            // Only stations with both X and Y set are considered, so stations without coordinates
            // never appear in an area.
            string getStationPointSql = string.Format(@"select t1.ID,t1.Name stationName,X,Y,t1.stationNo,t2.Name stationTypeName 
                            from Station t1
                            left join StationType t2 on t1.stationTypeID = t2.ID
                            where x is not null 
                            and y is not null {0}", stationTypeFilter);

            // The filter parameters are passed even when the list is empty, and then the query has
            // no type condition.
            DataTable tbStationPoints = DataBaseHelper.ExecuteDataTable(getStationPointSql, ConnectionStringManager.SCADAConnectionString, stationTypeParameters.ToArray(), out errMsg);
            // Each station is tested against the polygon; stations outside it are skipped.
            foreach (DataRow row in tbStationPoints.Rows)
            {
                // Rows are read with lowercase "x" and "y"; DataRow column lookup is
                // case-insensitive, so these match the X and Y columns in the select.
                MapPoint mapPoint = new MapPoint(Convert.ToDouble(row["x"]), Convert.ToDouble(row["y"]));
                if (polygon.contains(mapPoint))
                {
                    // IDs are appended with a trailing comma, for example "12,15,", and this
                    // string is what gets stored in StationIDs.
                    stationIDs += row["ID"].ToString() + ",";
                    ScadaKeyPointInfo keyPointInfo = new ScadaKeyPointInfo();
                    keyPointInfo.stationNo = row["stationNo"].ToString();
                    // Geometry is stored as "x,y" text built from the doubles.
                    keyPointInfo.Geometry = string.Format("{0},{1}", Convert.ToDouble(row["x"]), Convert.ToDouble(row["y"]));
                    keyPointInfo.LayerName = row["stationName"].ToString();
                    keyPointInfo.stationTypeName = row["stationTypeName"].ToString();
                    keyPointInfos.Add(keyPointInfo);
                }
            }

            //坐标转换
            foreach (List<double> ptStrArray in polygon.rings[0])
            {
                // Each vertex is a list whose first two entries are taken as x and y; any further
                // entries are ignored.
                vectorPoints.Add(new MapPoint(ptStrArray[0], ptStrArray[1]));
            }

            //如果没有闭合则闭合
            if (vectorPoints.Count > 0)
            {
                // CalculateArea receives a closed ring: when the first and last points differ, a
                // copy of the first is appended, so four open vertices become five points. An
                // empty ring is left empty.
                if (!vectorPoints[0].Equals(vectorPoints[vectorPoints.Count - 1]))
                {
                    vectorPoints.Add(new MapPoint(vectorPoints[0].x, vectorPoints[0].y));
                }
            }
        }

        /// <summary>
        /// 编辑报警管理片区
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="areaPolygon"></param>
        /// <returns></returns>
        public static Results<ScadaAreaInfo> EditScadaArea(int ID, string Name, string areaPolygon, string stationTypeIDs)
        {
            Results<ScadaAreaInfo> results = new Results<ScadaAreaInfo>();
            List<ScadaAreaInfo> scadaAreaList = new List<ScadaAreaInfo>();
            // getMe is set before any return, so every response carries a list, which is empty on
            // the early exits.
            results.getMe = scadaAreaList;
            string statusCode = "0000";
            string errMsg = "";
            // ID 0 is answered with success codes and an empty list, and nothing is updated.
            if (ID == 0)
            {
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;
                return results;
            }
            try
            {
                string stationIDs = "";
                List<MapPoint> vectorPoints = new List<MapPoint>();
                List<ScadaKeyPointInfo> keyPointInfos = new List<ScadaKeyPointInfo>();
                // Unlike AddScadaArea, errMsg from GetPoints is not checked here; the update call
                // below overwrites it.
                GetPoints(areaPolygon, stationTypeIDs, ref stationIDs, ref vectorPoints, ref keyPointInfos, out errMsg);

                // All four columns are overwritten, so StationIDs and Area are recomputed from the
                // new polygon and the current station positions.
                string sqlEdit = @"update Scada_Area set 
                                    Name = @Name,
                                    AreaPolygon = @AreaPolygon,
                                    StationIDs = @StationIDs, 
                                    Area = @Area 
                                where ID = @ID";
                System.Data.SqlClient.SqlParameter[] editParameters =
                {
                    new System.Data.SqlClient.SqlParameter("@Name", Name ?? ""),
                    new System.Data.SqlClient.SqlParameter("@AreaPolygon", areaPolygon ?? ""),
                    new System.Data.SqlClient.SqlParameter("@StationIDs", stationIDs ?? ""),
                    new System.Data.SqlClient.SqlParameter("@Area", Polygon.CalculateArea(vectorPoints)),
                    new System.Data.SqlClient.SqlParameter("@ID", ID)
                };
                // The update runs through ExecuteDataTable; the returned table is not used, and
                // only errMsg decides success.
                DataTable tbAreaList = DataBaseHelper.ExecuteDataTable(sqlEdit, ConnectionStringManager.SCADAConnectionString, editParameters, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    // "-200" marks a failed update; "-201" below is used for exceptions.
                    results.say.statusCode = "-200";
                    return results;
                }

                // The edited area is read back and answered.
                scadaAreaList = GetScadaAreaList(ID, stationTypeIDs, out statusCode, out errMsg);
                // getMe is replaced before the error check, so a read-back error still returns
                // whatever rows were read.
                results.getMe = scadaAreaList;
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    results.say.statusCode = statusCode;
                    return results;
                }
            }
            catch (Exception e)
            {
                results.say.errMsg = e.Message;
                results.say.statusCode = "-201";
                return results;
            }

            // On success statusCode and errMsg come from the read-back call.
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 删除报警管理片区
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static Results<ScadaAreaInfo> DeleteScadaArea(int ID)
        {
            Results<ScadaAreaInfo> results = new Results<ScadaAreaInfo>();
            List<ScadaAreaInfo> scadaAreaList = new List<ScadaAreaInfo>();
            string statusCode = "0000";
            string errMsg = "";
            // ID 0 is answered as success without touching the table.
            if (ID == 0)
            {
                results.say.statusCode = statusCode;
                results.say.errMsg = errMsg;
                return results;
            }
            try
            {
                // ID is an int, so it is formatted directly into the statement.
                string sqlDel = string.Format(@"delete from Scada_Area where ID = {0}", ID);
                // No row count is checked, so deleting an ID that does not exist still reports
                // success when errMsg is empty.
                DataBaseHelper.ExecuteNonQuery(sqlDel, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.say.errMsg = errMsg;
                    // On a database error, errMsg alone signals the failure; statusCode stays
                    // "0000".
                    results.say.statusCode = statusCode;
                    return results;
                }
            }
            catch (Exception e)
            {
                results.say.errMsg = e.Message;
                results.say.statusCode = "-201";
                return results;
            }

            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// 同步报警历史数据
        /// </summary>
        /// <returns></returns>
        public static object SyncAlarmHisData()
        {
            // The result is returned as object; only success, errMsg and statusCode are set.
            ProductResults<string> results = new ProductResults<string>();

            DataTable newData = new DataTable();
            string errMsg = "";
            try
            {
                // row_number per sensor ordered by PT ranks each sensor's readings, and max(num)
                // is the largest number of readings any one sensor has. For example, sensor A with
                // 3 readings and sensor B with 5 give 5, so five passes run below.
                string sql = "select max(num) from (select *,row_number()over(partition by sensorID order by pt)num from HIS";
                // The table is yesterday's, by the local clock, formatted as yyyyMMdd; an error
                // from this query returns "-1001" before any alarm work.
                sql = sql + DateTime.Now.AddDays(-1).ToString("yyyyMMdd") + ")t";
                object count = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    results.success = false;
                    results.errMsg = errMsg;
                    results.statusCode = "-1001";
                    return results;
                }

                // i is the reading rank sent in each pass, starting from each sensor's earliest
                // reading of the day.
                int i = 1;
                // For each batch of readings, values are rounded to the sensor type's DecimalPoint
                // (default 2) and classified against SensorLimitValue windows when that table
                // exists, otherwise against Sensor limits. Open alarms whose flag changed are then
                // closed at the new reading's time. A new alarm row is inserted when the sensor's
                // latest alarm has ended and the reading is not earlier than that end. The merge
                // updates Value on a still-open alarm with the same flag and an earlier start, or
                // inserts a first alarm for sensors with no history.
                sql = @"--临时表存入当前实时数据
	                            IF EXISTS (SELECT * FROM tempdb.sys.objects WHERE object_id = OBJECT_ID(N'tempdb..#temp') AND type in (N'U'))
	                            BEGIN
		                            DROP table #temp
	                            END

	                            CREATE TABLE #temp(
		                            [SensorID] [varchar](50) NOT NULL,
		                            [Value] [float] NOT NULL,
		                            [Flag] [int] NOT NULL,
		                            [LimitValue] [float] NOT NULL,
		                            [StartTime] [datetime] NOT NULL,
		                            [EndTime] [datetime] NULL,
		                            [CreateTime] [datetime] NULL,
		                            [Status] [int] NULL
	                            ) ON [PRIMARY]
	
	                            --存在分段阈值表
	                            IF EXISTS (SELECT * FROM sys.objects WHERE object_id = OBJECT_ID(N'[dbo].[SensorLimitValue]') AND type in (N'U'))
	                            begin
		                            --若存在分段阈值表，则先对比分段阈值表里面的阈值，再比较Sensor表
		                            --时间双闭区间，阈值双开区间
		                            --0 正常 1高于 2低于
		                            insert into #temp([SensorID],[Value],[LimitValue],[Flag],[StartTime]) 
		                            select 
			                            a.sensorID,convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) lastValue,
			                            case 
				                            when 
					                            d.UpLimit is not null 
					                            and convert(varchar(10),a.LastTime,120) >= d.StartDate 
					                            and convert(varchar(10),a.LastTime,120) <= d.EndDate 
					                            and a.LastTime >= convert(varchar(11),a.LastTime,120) + d.StartTime 
					                            and a.LastTime <= convert(varchar(11),a.LastTime,120) + d.EndTime 
					                            and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) > d.Uplimit 
					                            then d.UpLimit
				                            when d.Lowlimit is not null 
					                            and convert(varchar(10),a.LastTime,120) >= d.StartDate 
					                            and convert(varchar(10),a.LastTime,120) <= d.EndDate 
					                            and a.LastTime >= convert(varchar(11),a.LastTime,120) + d.StartTime 
					                            and a.LastTime <= convert(varchar(11),a.LastTime,120) + d.EndTime 
					                            and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) < d.Lowlimit 
					                            then d.Lowlimit
				                            when
					                            b.UpLimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) > b.Uplimit 
					                            then b.UpLimit
				                            when 
					                            b.Lowlimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) < b.Lowlimit 
					                            then b.Lowlimit 
			                            else 0 end limitValue,
			                            case 
				                            when 
					                            d.UpLimit is not null 
					                            and convert(varchar(10),a.LastTime,120) >= d.StartDate 
					                            and convert(varchar(10),a.LastTime,120) <= d.EndDate 
					                            and a.LastTime >= convert(varchar(11),a.LastTime,120) + d.StartTime 
					                            and a.LastTime <= convert(varchar(11),a.LastTime,120) + d.EndTime 
					                            and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) > d.Uplimit 
					                            then 1
				                            when d.Lowlimit is not null 
					                            and convert(varchar(10),a.LastTime,120) >= d.StartDate 
					                            and convert(varchar(10),a.LastTime,120) <= d.EndDate 
					                            and a.LastTime >= convert(varchar(11),a.LastTime,120) + d.StartTime 
					                            and a.LastTime <= convert(varchar(11),a.LastTime,120) + d.EndTime 
					                            and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) < d.Lowlimit 
					                            then 2
				                            when
					                            b.UpLimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) > b.Uplimit then 1
				                            when 
					                            b.Lowlimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) < b.Lowlimit then 2 
			                            else 0 end flag,
			                            a.lastTime
		                            from @NewBulkTestTvp a 
		                            left join sensor b on a.sensorID = b.id
		                            left join sensorType c on b.sensorTypeID = c.ID
		                            left join SensorLimitValue d on a.SensorID = d.SensorID

	                            end
	                            else
	                            begin
		                            --0 正常 1高于 2低于
		                            insert into #temp([SensorID],[Value],[Flag],[LimitValue],[StartTime]) 
		                            select 
			                            a.sensorID,convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) lastValue,
			                            case 
				                            when UpLimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) > Uplimit then 1
				                            when Lowlimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) < Lowlimit then 2
			                            else 0 end flag,
			                            case 
				                            when UpLimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) > Uplimit then Uplimit
				                            when Lowlimit is not null and convert(float,ROUND(lastValue,isnull(c.DecimalPoint,2))) < Lowlimit then Lowlimit
			                            else 0 end limitValue,
			                            a.lastTime
		                            from @NewBulkTestTvp a,sensor b,sensorType c
		                            where a.sensorID = b.id and b.sensorTypeID = c.ID
	                            end
		 	

	                            --1.结束上次报警（flag发生改变）	
	                            update SensorAlertHistory 
	                            set EndTime = a.[StartTime] 
	                            from #temp a,SensorAlertHistory s 
	                            where a.sensorID = s.sensorID
	                            and s.EndTime is null	
	                            and a.Flag != s.Flag
                                and a.StartTime >= s.StartTime
	
	                            --临时表存入--每个传感器最接近现在的一条记录
	                            IF EXISTS (SELECT * FROM tempdb.sys.objects WHERE object_id = OBJECT_ID(N'tempdb..#temp1') AND type in (N'U'))
	                            BEGIN
		                            DROP table #temp1
	                            END
	
	                            CREATE TABLE #temp1(
		                            [SensorID] [varchar](50) NOT NULL,
		                            [Value] [float] NOT NULL,
		                            [Flag] [int] NOT NULL,
		                            [LimitValue] [float] NOT NULL,
		                            [StartTime] [datetime] NOT NULL,
		                            [EndTime] [datetime] NULL,
		                            [CreateTime] [datetime] NULL,
		                            [Status] [int] NULL
	                            ) ON [PRIMARY]	

	                            insert into #temp1([SensorID],[Value],[Flag],[LimitValue],[StartTime],[EndTime])  
	                            select [SensorID],[Value],[Flag],[LimitValue],[StartTime],[EndTime] from(select *,row_number()over(partition by sensorid order by StartTime desc)num from SensorAlertHistory)t where t.num = 1
	
	                            --新增报警情况
	                            --1.表里没有
	                            --2.表里有但是报警类型改变
	                            --3.表里有但是报警已结束,并且时间大于表里有的	 		

	                            --2.插入（正在报警但是报警类型改变，那么结束上次报警,重新插入新报警记录。）	         
	                            insert into SensorAlertHistory(SensorID,Value,FirstValue,Flag,LimitValue,StartTime)     
	                            select SensorID,Value,Value,Flag,LimitValue,StartTime from #temp a
	                            where a.Flag != 0
	                            and exists(
		                            select 0 from #temp1 c 
		                            where c.sensorID = a.sensorID 	
		                            and c.EndTime is not null
                                    and a.StartTime >= c.EndTime
	                            )		
		
	                            --1.修改Value值（flag不变，值变，并且处于正在报警状态）
	                            --2.插入新增报警（）
	                            merge into SensorAlertHistory local
	                            using (select * from #temp where Flag != 0) remote
	                            on local.SensorID = remote.SensorID 
	                            when matched and local.flag = remote.flag and local.EndTime is null and local.StartTime < remote.StartTime and local.Value <> remote.Value
	                            then update set
		                            Value = remote.Value
	                            when not matched then insert(SensorID,Value,FirstValue,Flag,LimitValue,StartTime)
	                            values(remote.SensorID,remote.Value,remote.Value,remote.Flag,remote.LimitValue,remote.StartTime);	";

                // The loop runs count times, one pass per reading rank.
                while (i <= Convert.ToInt32(count))
                {
                    // Each pass takes the i-th reading of every sensor; sensors with fewer
                    // readings than i simply drop out of later passes. The aliases lastValue and
                    // lastTime match the columns the batch reads from the table parameter.
                    string hisSql = @"select sensorID,PV lastValue,PT lastTime from (select *,row_number()over(partition by sensorID order by pt)num from HIS{0})t where num = {1}";
                    // The error text from this read is received into errMsg but not examined.
                    newData = DataBaseHelper.ExecuteDataTable(string.Format(hisSql, DateTime.Now.AddDays(-1).ToString("yyyyMMdd"), i), ConnectionStringManager.SCADAConnectionString, out errMsg);

                    // Each pass opens its own connection; the type creation and the alarm batch
                    // share it, and the #temp tables live in this session.
                    using (System.Data.SqlClient.SqlConnection connection = new System.Data.SqlClient.SqlConnection(ConnectionStringManager.SCADAConnectionString))
                    {
                        connection.Open();

                        using (System.Data.SqlClient.SqlCommand command = connection.CreateCommand())
                        {
                            // BulkUdt is dropped and recreated on every pass. Its column order
                            // (SensorID, lastValue, lastTime) must match the DataTable's column
                            // order, because a DataTable table-valued parameter is mapped to the
                            // type by position.
                            command.CommandText = @"if exists(select * from sys.types where name = 'BulkUdt') drop Type BulkUdt
                                                CREATE TYPE BulkUdt AS TABLE (                                                                        
	                                                                        [SensorID] [varchar](50) NOT NULL,
	                                                                        [lastValue] [float] NOT NULL,
	                                                                        [lastTime] [datetime] NULL	                                                                    
                                                                        )";
                            command.ExecuteNonQuery();

                            // Execute query.
                            command.CommandText = sql;
                            // The alarm batch gets a 120-second timeout.
                            command.CommandTimeout = 120;
                            // The whole DataTable goes to the server as one structured parameter,
                            // typed by the BulkUdt just created, and the batch reads it as
                            // @NewBulkTestTvp.
                            System.Data.SqlClient.SqlParameter param = command.Parameters.AddWithValue("@NewBulkTestTvp", newData);
                            param.SqlDbType = System.Data.SqlDbType.Structured;
                            param.TypeName = "dbo.BulkUdt";

                            // Passes run in rank order, so each sensor's readings reach the alarm
                            // logic oldest first, and an alarm opened by one reading can be
                            // updated or closed by a later one.
                            command.ExecuteNonQuery();
                        }
                    }

                    i++;
                }
            }
            catch (Exception ex)
            {
                // "-1002" marks an exception in any pass; the loop stops there, and passes that
                // already ran are not undone by this method.
                results.errMsg = ex.Message;
                results.success = false;
                results.statusCode = "-1002";
                return results;
            }

            // Success is reported only after every pass has run.
            results.success = true;
            results.statusCode = "0000";
            return results;
        }
        #endregion
    }
}
