/*
 * Writes hydrant readings into SQL Server tables over the SCADA connection string, and manages
 * scenes, their scene points and floor records in the same database. Most methods build
 * parameterised SQL, run it through DataBaseHelper, and turn the helper's errMsg or a caught
 * exception into a result object with a status code instead of throwing. The scene methods work
 * together: AddScene and EditScene hand each point to AddScenePoint, EditScenePoint or
 * DeleteScenePoint, and GetSceneList calls GetScenePointList once per scene. AlterTableColumns and
 * GetFloorDetails add missing columns or tables on demand, so the schema is extended lazily as
 * methods are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.ServiceModel.Activation;
using System.Data.SqlClient;
using System.Data;
using CityServer.Lawer;
using Newtonsoft.Json.Linq;
using System.Threading;
using Newtonsoft.Json;

namespace CityServer.SCADAServer
{
    /// <summary>
    /// Has no fields, so nothing is shared between calls except the database tables; concurrent
    /// requests see each other only through those rows.
    /// </summary>
    public static class ZallaTo
    {
        /// <summary>
        /// 同步消防栓数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static object SyncHydrantData(HydrantData data)
        {
            // code records which step stopped the sync: 1 type lookup, 2 station, 3 sensor types,
            // 4 sensors, 5 real-time values, 6 any exception, 0 success; codeInfo carries the
            // error text.
            HydrantResult result = new HydrantResult();
            // Shared by every step; each call overwrites it, so the checks after each call see
            // only that call's outcome.
            string errInfo = "";
            try
            {
                //检查统一数据库是否已经增加消防栓信息
                string sql = "select id from StationType where Name = '物联消防栓'";
                // Every later step keys its rows on this station type ID, so the fixed-name row
                // must already exist in StationType. If no value comes back (null), the ToString
                // below throws and the catch reports code 6 rather than 1.
                object stationTypeID = CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errInfo);
                if (!string.IsNullOrEmpty(errInfo))
                {
                    // Each database step gets exactly one retry after a pause; a second failure
                    // ends the sync with that step's code and leaves rows written by earlier steps
                    // in place, because no transaction spans the steps.
                    Thread.Sleep(3000);
                    stationTypeID = CityServer.Lawer.DataBaseHelper.ExecuteScalar(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errInfo);
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        result.code = 1;
                        result.codeInfo = errInfo;
                        return result;
                    }
                }

                // The station number combines this ID with the device id, e.g. type 7 and device
                // "A12" give "7-A12"; the sensor step joins Station on the same string, so both
                // places must build it identically.
                string stationTypeId = stationTypeID.ToString();

                //站点信息
                sql = "merge into Station local\r\n" +
                         "using(\r\n" +
                            "select \r\n" +
                                "@stationNo stationNo,@name Name,@address Address,\r\n" +
                                "@x X,\r\n" +
                                "@y Y,@stationTypeID stationTypeID\r\n" +
                         ") remote\r\n" +
                         "on local.stationNo = remote.stationNo " +
                         "when not matched then insert(Name,StationTypeID,stationNo,X,Y,Address) \r\n" +
                         "values(remote.Name,remote.StationTypeID,remote.stationNo,remote.X,remote.Y,remote.Address);";
                // A factory rather than one array so each attempt, including the retry, gets new
                // SqlParameter objects; an ADO.NET parameter can belong to only one command's
                // collection at a time. Empty longitude or latitude is stored as NULL, while a
                // null name or address becomes an empty string.
                Func<SqlParameter[]> stationParas = () => new SqlParameter[]{
                    new SqlParameter("@stationNo", stationTypeId + "-" + data.id),
                    new SqlParameter("@name", data.name ?? ""),
                    new SqlParameter("@address", data.address ?? ""),
                    new SqlParameter("@x", string.IsNullOrEmpty(data.longitude) ? (object)DBNull.Value : data.longitude),
                    new SqlParameter("@y", string.IsNullOrEmpty(data.latitude) ? (object)DBNull.Value : data.latitude),
                    new SqlParameter("@stationTypeID", stationTypeId)
                };

                // Failure here means the hydrant has no station row, so the sensor step would find
                // no station to attach to; the method stops with code 2 before reaching it.
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, stationParas(), out errInfo);
                if (!string.IsNullOrEmpty(errInfo))
                {
                    Thread.Sleep(3000);
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, stationParas(), out errInfo);
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        result.code = 2;
                        result.codeInfo = errInfo;
                        return result;
                    }
                }

                //传感器类型信息 bodyPre pipePre currentTotal currentUse voltage leanStatus
                sql = "merge into SensorType local\r\n" +
                         "using(\r\n" +
                              "select '消防栓栓体压力' Name,3 DecimalPoint,'Mpa' Unit union\r\n" +
                              "select '消防栓管道压力' Name,3 DecimalPoint,'Mpa' Unit union\r\n" +
                              "select '流量累计值' Name,3 DecimalPoint,N'm³' Unit union\r\n" +
                              "select '流量使用值' Name,3 DecimalPoint,N'm³' Unit union\r\n" +
                              "select '电池电压' Name,3 DecimalPoint,'V' Unit union\r\n" +
                              "select '是否倾倒' Name,0 DecimalPoint,null Unit union\r\n" +
                              "select '阀门开关' Name,0 DecimalPoint,null Unit\r\n" +
                         ")remote on local.Name = remote.Name\r\n" +
                         "when not matched then insert(Name,DecimalPoint,Unit) values(remote.Name,remote.DecimalPoint,remote.Unit);";
                // This overload takes no parameters because the statement contains only literals.
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errInfo);
                if (!string.IsNullOrEmpty(errInfo))
                {
                    Thread.Sleep(3000);
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, out errInfo);
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        result.code = 3;
                        result.codeInfo = errInfo;
                        return result;
                    }
                }

                //监测点基本信息
                sql = "merge into Sensor local\r\n" +
                         "using\r\n" +
                         "(\r\n" +
                            "select t1.*,t2.ID sensorTypeID,t3.ID StationID\r\n" +
		                    "from\r\n" +
                            "(\r\n" +
                                "select @bodyPreID ID,'消防栓栓体压力' Name,'消防栓栓体压力' shortName,@bodyPreMax Uplimit,@bodyPreMin Lowlimit union\r\n" +
                                "select @pipePreID ID,'消防栓管道压力' Name,'消防栓管道压力' shortName,@pipePreMax Uplimit,@pipePreMin Lowlimit union\r\n" +
                                "select @currentTotalID ID,'流量累计值' Name,'流量累计值' shortName,null Uplimit,null Lowlimit union\r\n" +
                                "select @currentUseID ID,'流量使用值' Name,'流量使用值' shortName,null Uplimit,null Lowlimit union\r\n" +
                                "select @voltageID ID,'电池电压' Name,'电池电压' shortName,null Uplimit,null Lowlimit  union\r\n" +
                                "select @leanStatusID ID,'是否倾倒' Name,'是否倾倒' shortName,null Uplimit,null Lowlimit  union\r\n" +
                                "select @valveStatusID ID,'阀门开关' Name,'阀门开关' shortName,null Uplimit,null Lowlimit \r\n" +
                            ")t1 \r\n" +
                            "left join SensorType t2 on t1.Name = t2.Name\r\n" +
                            "left join Station t3 on t3.StationNo = @stationNo\r\n" +
                         ")remote on local.ID = remote.ID\r\n" +
                         "when not matched then insert(ID,Name,ShortName,SensorTypeID,StationID,Uplimit,Lowlimit) \r\n" +
                         "values(remote.ID,remote.Name,remote.ShortName,remote.SensorTypeID,remote.StationID,remote.Uplimit,remote.Lowlimit);";
                // Sensor IDs follow "xfs_" + device id + suffix, e.g. id "A12" yields
                // "xfs_A12_bodypre"; the real-time step builds the same strings, so both lists
                // must change together. A null device id concatenates as empty, giving
                // "xfs__bodypre". Null limits are sent as SQL NULL.
                Func<SqlParameter[]> sensorParas = () => new SqlParameter[]{
                    new SqlParameter("@bodyPreID", "xfs_" + data.id + "_bodypre"),
                    new SqlParameter("@pipePreID", "xfs_" + data.id + "_pipepre"),
                    new SqlParameter("@currentTotalID", "xfs_" + data.id + "_currenttotal"),
                    new SqlParameter("@currentUseID", "xfs_" + data.id + "_currentuse"),
                    new SqlParameter("@voltageID", "xfs_" + data.id + "_voltage"),
                    new SqlParameter("@leanStatusID", "xfs_" + data.id + "_leanstatus"),
                    new SqlParameter("@valveStatusID", "xfs_" + data.id + "_valvestatus"),
                    new SqlParameter("@bodyPreMax", (object)data.bodyPreMax ?? DBNull.Value),
                    new SqlParameter("@bodyPreMin", (object)data.bodyPreMin ?? DBNull.Value),
                    new SqlParameter("@pipePreMax", (object)data.pipePreMax ?? DBNull.Value),
                    new SqlParameter("@pipePreMin", (object)data.pipePreMin ?? DBNull.Value),
                    new SqlParameter("@stationNo", stationTypeId + "-" + data.id)
                };

                // Runs after the station merge so that the join on StationNo finds the row
                // inserted in step 2 and fills StationID.
                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sensorParas(), out errInfo);
                if (!string.IsNullOrEmpty(errInfo))
                {
                    Thread.Sleep(3000);
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, sensorParas(), out errInfo);
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        result.code = 4;
                        result.codeInfo = errInfo;
                        return result;
                    }
                }

                //监测点实时数据
                string monitorTime = data.monitorTime;
                // Upserts the latest reading per sensor: an existing row gets its time and value
                // overwritten, a missing one is inserted. All seven rows share one monitorTime,
                // and a null reading replaces the previous value with NULL rather than keeping it.
                sql = "merge into SensorRealTime local\r\n" +
                         "using(\r\n" +
                            "select @bodyPreID sensorID, @monitorTime lastTime,@bodyPre lastValue union\r\n" +
                            "select @pipePreID sensorID, @monitorTime lastTime,@pipePre lastValue union\r\n" +
                            "select @currentTotalID sensorID, @monitorTime lastTime,@currentTotal lastValue union\r\n" +
                            "select @currentUseID sensorID, @monitorTime lastTime,@currentUse lastValue union\r\n" +
                            "select @voltageID sensorID, @monitorTime lastTime,@voltage lastValue union\r\n" +
                            "select @leanStatusID sensorID, @monitorTime lastTime,@leanStatus lastValue union\r\n" +
                            "select @valveStatusID sensorID, @monitorTime lastTime,@valveStatus lastValue\r\n" +
                         ")remote on local.sensorID = remote.sensorID\r\n" +
                         "when matched then update set \r\n" +
                            "LastTime = remote.lastTime,\r\n" +
                            "lastValue = remote.lastValue\r\n" +
                         "when not matched then insert(sensorID,LastTime,lastValue) \r\n" +
                         "values(remote.sensorID,remote.LastTime,remote.lastValue);";
                // A null monitorTime is sent as an empty string, not as NULL, unlike the readings,
                // which become DBNull when null.
                Func<SqlParameter[]> realTimeParas = () => new SqlParameter[]{
                    new SqlParameter("@bodyPreID", "xfs_" + data.id + "_bodypre"),
                    new SqlParameter("@pipePreID", "xfs_" + data.id + "_pipepre"),
                    new SqlParameter("@currentTotalID", "xfs_" + data.id + "_currenttotal"),
                    new SqlParameter("@currentUseID", "xfs_" + data.id + "_currentuse"),
                    new SqlParameter("@voltageID", "xfs_" + data.id + "_voltage"),
                    new SqlParameter("@leanStatusID", "xfs_" + data.id + "_leanstatus"),
                    new SqlParameter("@valveStatusID", "xfs_" + data.id + "_valvestatus"),
                    new SqlParameter("@monitorTime", monitorTime ?? ""),
                    new SqlParameter("@bodyPre", (object)data.bodyPre ?? DBNull.Value),
                    new SqlParameter("@pipePre", (object)data.pipePre ?? DBNull.Value),
                    new SqlParameter("@currentTotal", (object)data.currentTotal ?? DBNull.Value),
                    new SqlParameter("@currentUse", (object)data.currentUse ?? DBNull.Value),
                    new SqlParameter("@voltage", (object)data.voltage ?? DBNull.Value),
                    new SqlParameter("@leanStatus", (object)data.leanStatus ?? DBNull.Value),
                    new SqlParameter("@valveStatus", (object)data.valveStatus ?? DBNull.Value)
                };

                CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, realTimeParas(), out errInfo);
                if (!string.IsNullOrEmpty(errInfo))
                {
                    // This step waits 5 seconds before its retry, the others 3; the pause blocks
                    // the calling thread for that time.
                    Thread.Sleep(5000);
                    CityServer.Lawer.DataBaseHelper.ExecuteNonQuery(sql, CityServer.Lawer.ConnectionStringManager.SCADAConnectionString, realTimeParas(), out errInfo);
                    if (!string.IsNullOrEmpty(errInfo))
                    {
                        result.code = 5;
                        result.codeInfo = errInfo;
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the steps above lands here with code 6 and only the exception
                // message; no log entry is written on this path.
                result.code = 6;
                result.codeInfo = ex.Message;
                return result;
            }

            // The log entry with the serialized input and client IP is written only after all five
            // steps succeed; every early return skips it.
            CityServer.LogManager.Logger.Append("同步消防栓数据", "CityServer.SCADAServer", 0, "tip", "传入数据：" + JsonConvert.SerializeObject(data), DBTool.GetClientIP());

            // codeInfo is left at its default on success; callers should test code, not the text.
            result.code = 0;
            return result;
        }

        /// <summary>
        /// 获取场景列表
        /// </summary>
        /// <param name="name">场景名称,多个以逗号分割</param>
        /// <returns></returns>
        public static object GetSceneList(string name)
        {
            // Returns each matching scene with its point count and full point list; statusCode
            // -1001 means the query failed, -1002 a failure while building the items.
            ProductResults<SceneItem> result = new ProductResults<SceneItem>();
            string errMsg;
            // {0} is replaced below by either nothing or a where clause. count(t2.ID) counts only
            // joined points, so a scene with no points reports 0, since the left join gives that
            // row a NULL point ID.
            string strSql = "SELECT t1.ID,t1.Name,count(t2.ID) count \r\n" +
                           "FROM [SceneTable] t1 \r\n" +
                           "left join [ScenePointTable] t2 \r\n" +
                           "on t1.ID = t2.SceneID \r\n" +
                           "{0}\r\n" +
                           "group by t1.ID,t1.Name";
            List<SqlParameter> paras = new List<SqlParameter>();
            string whereStr = "";
            // A null or empty name leaves whereStr empty, so every scene is returned.
            if (!string.IsNullOrEmpty(name))
            {
                whereStr = " where t1.Name in(";
                // Each comma-separated name becomes its own parameter: "A,B" produces " where
                // t1.Name in(@name0,@name1)" with @name0 = "A" and @name1 = "B". Names are not
                // trimmed, so "A, B" searches for " B", and a trailing comma adds an empty-string
                // name.
                string[] arrayName = name.Split(new char[] { ',' });

                for (int i = 0; i < arrayName.Length; i++)
                {
                    paras.Add(new SqlParameter(string.Format("@name{0}", i), arrayName[i]));
                    whereStr += string.Format("@name{0},", i);
                }

                // Removes the comma left after the last placeholder before closing the list; name
                // is non-empty here, so Split yields at least one element and the list never ends
                // up empty.
                whereStr = whereStr.TrimEnd(new char[]{','}) + ")";
            }

            strSql = string.Format(strSql, whereStr);

            // With no filter the parameter array is empty and the unfiltered query needs none.
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, ConnectionStringManager.SCADAConnectionString, paras.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    SceneItem item = new SceneItem();
                    item.ID = row["ID"].ToString();
                    item.name = row["Name"].ToString();
                    // count is never NULL because count() returns 0 for no matches, so this
                    // conversion does not hit DBNull.
                    item.count = Convert.ToInt32(row["count"]);

                    // Issues one more query per scene, and that call also runs AlterTableColumns,
                    // so the work grows with the number of scenes. Points are fetched by scene
                    // name rather than by ID. The cast matches every return of GetScenePointList;
                    // its success flag is not checked here, so on failure whatever its data list
                    // holds is used.
                    ProductResults<ScenePoint> sceneList = (ProductResults<ScenePoint>)GetScenePointList(item.name);
                    item.pointData = sceneList.data;

                    result.data.Add(item);
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 新增场景
        /// </summary>
        /// <param name="name"></param>
        /// <param name="pointData"></param>
        /// <returns></returns>
        public static object AddScene(string name, string pointData)
        {
            // Creates the scene row, then its points one by one. Results: -1000 empty name, -1001
            // scene insert failed, -1002 an exception while adding points, or the first failing
            // point's own result.
            ProductResults result = new ProductResults();
            if (string.IsNullOrEmpty(name))
            {
                result.errMsg = "名称不能为空";
                result.statusCode = "-1000";
                result.success = false;
                return result;
            }

            string errMsg;
            // SCOPE_IDENTITY in the same batch returns the ID generated by this insert, unaffected
            // by inserts in other sessions; ExecuteScalar reads that single value as the new scene
            // ID.
            string strSql = "insert into [SceneTable](Name) values(@Name);select SCOPE_IDENTITY();";
            object sceneID = DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, new SqlParameter[] { new SqlParameter("@name", name) }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            try
            {
                string ID = sceneID.ToString();
                // pointData must be a JSON array; a null or non-array string throws and yields
                // -1002. By then the scene row already exists, and points added before any later
                // failure stay too, since no transaction spans these calls.
                JArray arrayData = JsonConvert.DeserializeObject<JArray>(pointData);
                foreach (var item in arrayData)
                {
                    // A missing name, viewParam, jumpTime, imgUrl or stationTypeID makes the
                    // indexer return null and ToString throw; missing isRotate or isSnow pass null
                    // to Convert.ToInt32, which returns 0. Optional keys default to "" for text, 0
                    // for order and 1 for baseMapOpacity.
                    ProductResults pointResult = (ProductResults)AddScenePoint(item["name"].ToString(), ID, item["viewParam"].ToString(), item["jumpTime"].ToString(),
                        Convert.ToInt32(item["isRotate"]), Convert.ToInt32(item["isSnow"]), item["imgUrl"].ToString(), item["stationTypeID"].ToString(),
                        item["layerNames"] == null ? "" : item["layerNames"].ToString(), item["color"] == null ? "" : item["color"].ToString(), item["alpha"] == null ? "" : item["alpha"].ToString(),
                        item["order"] == null ? 0 : Convert.ToInt32(item["order"]), item["baseMapName"] == null ? "" : item["baseMapName"].ToString(), item["flowLayerNames"] == null ? "" : item["flowLayerNames"].ToString(),
                        item["baseMapOpacity"] == null ? 1 : Convert.ToDouble(item["baseMapOpacity"]));
                    // The failing point's result is returned as is, so the caller sees the
                    // point-level status code and message rather than this method's.
                    if (!pointResult.success)
                    {
                        return pointResult;
                    }
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 编辑场景
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="pointData"></param>
        /// <returns></returns>
        public static object EditScene(int ID, string name, string pointData)
        {
            // Renames the scene, then reconciles its points with pointData: items whose ID matches
            // a stored point are updated, others added, and stored points absent from the array
            // deleted. Example: stored points 3, 4, 5 and items with IDs 4, 5, 0 update 4 and 5,
            // add a new point for the item with ID 0, and delete 3.
            ProductResults result = new ProductResults();
            if (string.IsNullOrEmpty(name))
            {
                result.errMsg = "名称不能为空";
                result.statusCode = "-1000";
                result.success = false;
                return result;
            }

            string errMsg;
            string strSql = "update [SceneTable] set Name = @Name where ID = @ID";
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@name",name),
                new SqlParameter("@ID",ID)
            };
            // The update is run through ExecuteScalar and its result ignored; no row count is
            // checked, so an unknown ID passes this step and the points are still processed.
            DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, parameter, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            try
            {
                strSql = "select * from [ScenePointTable] where sceneID = @ID";
                // -1003 is used only here, for a failure reading the scene's current points.
                DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, ConnectionStringManager.SCADAConnectionString, parameter, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1003";
                    result.success = false;
                    return result;
                }

                // IDs are kept as strings and compared with the JSON ID text, so "4" matches but
                // "04" or "4.0" would be treated as a new point.
                List<string> oldPointID = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    oldPointID.Add(row["ID"].ToString());
                }

                JArray arrayData = JsonConvert.DeserializeObject<JArray>(pointData);
                List<string> newPointID = new List<string>();

                foreach (var item in arrayData)
                {
                    // Every item needs an "ID" key, even new ones; a missing key throws and ends
                    // with -1002. Any value not among the stored IDs, such as 0 or an empty
                    // string, marks the item as new.
                    newPointID.Add(item["ID"].ToString());
                    if (oldPointID.Contains(item["ID"].ToString()))
                    {
                        //更新
                        ProductResults pointResult = (ProductResults)EditScenePoint(Convert.ToInt32(item["ID"])
                             , item["name"].ToString(), item["viewParam"].ToString(), item["jumpTime"].ToString(),
                             Convert.ToInt32(item["isRotate"]), Convert.ToInt32(item["isSnow"]),
                             item["imgUrl"].ToString(), item["stationTypeID"].ToString(),
                             item["layerNames"] == null ? "" : item["layerNames"].ToString(), item["color"] == null ? "" : item["color"].ToString(), item["alpha"] == null ? "" : item["alpha"].ToString(),
                             item["order"] == null ? 0 : Convert.ToInt32(item["order"]), item["baseMapName"] == null ? "" : item["baseMapName"].ToString(), item["flowLayerNames"] == null ? "" : item["flowLayerNames"].ToString(),
                             item["baseMapOpacity"] == null ? 1 : Convert.ToDouble(item["baseMapOpacity"]));
                        if (!pointResult.success)
                        {
                            return pointResult;
                        }
                    }
                    else
                    {
                        //增加
                        ProductResults pointResult = (ProductResults)AddScenePoint(item["name"].ToString(), ID.ToString(), item["viewParam"].ToString(), item["jumpTime"].ToString(),
                             Convert.ToInt32(item["isRotate"]), Convert.ToInt32(item["isSnow"]),
                             item["imgUrl"].ToString(), item["stationTypeID"].ToString(),
                             item["layerNames"] == null ? "" : item["layerNames"].ToString(), item["color"] == null ? "" : item["color"].ToString(), item["alpha"] == null ? "" : item["alpha"].ToString(),
                             item["order"] == null ? 0 : Convert.ToInt32(item["order"]), item["baseMapName"] == null ? "" : item["baseMapName"].ToString(), item["flowLayerNames"] == null ? "" : item["flowLayerNames"].ToString(),
                             item["baseMapOpacity"] == null ? 1 : Convert.ToDouble(item["baseMapOpacity"]));
                        if (!pointResult.success)
                        {
                            return pointResult;
                        }
                    }
                }

                //删除
                foreach (string item in oldPointID)
                {
                    if (!newPointID.Contains(item))
                    {
                        // Stored IDs came from the ID column, so converting them back to int here
                        // succeeds for integer keys.
                        ProductResults pointResult = (ProductResults)DeleteScenePoint(Convert.ToInt32(item));
                        if (!pointResult.success)
                        {
                            return pointResult;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }


        /// <summary>
        /// 删除场景
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static object DeleteScene(int ID)
        {
            // Removes the scene row before its points; if the second delete fails, -1002 is
            // returned with the scene already gone and its points still stored.
            ProductResults result = new ProductResults();
            string errMsg;
            string strSql = "delete [SceneTable] where ID = @ID";
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@ID",ID)
            };
            DataBaseHelper.ExecuteNonQuery(strSql, ConnectionStringManager.SCADAConnectionString, parameter, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            // A separate array is built for the second command so that no SqlParameter is handed
            // to two commands.
            SqlParameter[] parameter2 = new SqlParameter[]{
                new SqlParameter("@ID",ID)
            };

            strSql = "delete [ScenePointTable] where sceneID = @ID";
            DataBaseHelper.ExecuteNonQuery(strSql, ConnectionStringManager.SCADAConnectionString, parameter2, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 获取指定场景的场景点列表
        /// </summary>
        /// <param name="sceneName"></param>
        /// <returns></returns>
        public static object GetScenePointList(string sceneName)
        {
            // With a name, returns that scene's points ordered by [order]; with a null or empty
            // name, every scene's points are returned without ORDER BY, so row order is left to
            // the server. StationType is joined to add stationTypeName to each point.
            ProductResults<ScenePoint> result = new ProductResults<ScenePoint>();
            string errMsg;
            // isnull turns a missing [order] into 0, and the left joins keep scenes with no points
            // and points whose station type is absent.
            string strSql = "SELECT \r\n" +
                                "t1.ID SceneID,t1.Name SceneName,\r\n" +
                                "t2.[ID],t2.[SceneID],t2.[Name],t2.[ViewParam],t2.[JumpTime],t2.[StationTypeID],t2.[X],t2.[Y],t2.[Z],t2.[IsRotate],t2.[IsSnow],t2.[HasVideo],\r\n" +
                                "t2.[imgUrl],t2.[color],t2.[alpha],t2.[hasArea],t2.[layerNames],isnull(t2.[order],0) [order],t2.baseMapName,t2.flowLayerNames,t2.baseMapOpacity,\r\n" +
                                "t3.Name stationTypeName\r\n" +
                           "FROM [SceneTable] t1\r\n" +
                           "left join [ScenePointTable] t2 on t1.ID = t2.SceneID \r\n" +
                           "left join StationType t3 on t2.stationTypeID = t3.ID ";
            // The parameter is passed even when no where clause refers to it.
            SqlParameter[] parameter = new SqlParameter[]{
                new SqlParameter("@sceneName",sceneName)
            };

            // Ensures the optional columns exist before the query names them; on a table lacking,
            // say, flowLayerNames the select would otherwise fail.
            AlterTableColumns();
            if (!string.IsNullOrEmpty(sceneName))
            {
                strSql += " where t1.Name = @sceneName order by t2.[order]";
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql, ConnectionStringManager.SCADAConnectionString, parameter, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            foreach (DataRow row in dt.Rows)
            {
                // A scene without points yields one row whose point columns are NULL.
                if (row["ID"] == DBNull.Value)
                {
                    continue;
                }
                ScenePoint sp = new ScenePoint();
                sp.ID = row["ID"].ToString();
                sp.name = row["Name"].ToString();
                sp.sceneID = row["sceneID"].ToString();
                sp.viewParam = row["viewParam"].ToString();
                // This loop has no try block, so a conversion error, such as a NULL jumpTime,
                // isRotate or isSnow, propagates to the caller instead of becoming a status code;
                // GetSceneList catches it as -1002.
                sp.jumpTime = Convert.ToDouble(row["jumpTime"]);
                sp.isRotate = Convert.ToInt32(row["isRotate"]);
                sp.isSnow = Convert.ToInt32(row["isSnow"]);
                sp.imgUrl = row["ImgUrl"].ToString();
                sp.stationTypeID = row["stationTypeID"].ToString();
                sp.stationTypeName = row["stationTypeName"].ToString();
                sp.layerNames = row["layerNames"].ToString();
                sp.color = row["color"].ToString();
                sp.alpha = row["alpha"].ToString();
                sp.order = Convert.ToInt32(row["order"]);
                sp.baseMapName = row["baseMapName"].ToString();
                sp.flowLayerNames = row["flowLayerNames"].ToString();
                // A NULL baseMapOpacity reads as an empty string and defaults to 1, the same
                // default AddScene and EditScene use when the key is absent.
                sp.baseMapOpacity = string.IsNullOrEmpty(row["baseMapOpacity"].ToString()) ? 1 : Convert.ToDouble(row["baseMapOpacity"]);
                result.data.Add(sp);
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 新增场景点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sceneID"></param>
        /// <param name="viewParam"></param>
        /// <param name="jumpTime"></param>
        /// <param name="isRotate"></param>
        /// <param name="isSnow"></param>
        /// <param name="imgUrl"></param>
        public static object AddScenePoint(string name, string sceneID, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string layerNames, string color, string alpha, int order, string baseMapName, string flowLayerNames, double baseMapOpacity)
        {
            // Inserts one point under sceneID; -1001 reports a database error and -1002 an
            // exception. jumpTime and sceneID arrive as strings and rely on the server to convert
            // them to the column types.
            ProductResults result = new ProductResults();
            try
            {
                string errMsg;
                List<SqlParameter> paras = new List<SqlParameter>()
                {
                    new SqlParameter("@name",name),
                    new SqlParameter("@viewParam",viewParam),
                    new SqlParameter("@jumpTime",jumpTime),
                    new SqlParameter("@isRotate",isRotate),
                    new SqlParameter("@IsSnow",isSnow),
                    new SqlParameter("@imgUrl",imgUrl),
                    new SqlParameter("@sceneID",sceneID),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@layerNames",layerNames),
                    new SqlParameter("@color",color),
                    new SqlParameter("@alpha",alpha),
                    new SqlParameter("@order",order),
                    new SqlParameter("@baseMapName",baseMapName),
                    new SqlParameter("@flowLayerNames",flowLayerNames),
                    new SqlParameter("@baseMapOpacity",baseMapOpacity)
                };

                // Must run before the insert because the statement names the optional columns;
                // each call repeats all seven existence checks.
                AlterTableColumns();
                string strSql = "insert into ScenePointTable(name,viewParam,jumpTime,isRotate,IsSnow,imgUrl,sceneID,stationTypeID,layerNames,color,alpha,[order],baseMapName,flowLayerNames,baseMapOpacity) \r\n" +
                               "values(@name,@viewParam,@jumpTime,@isRotate,@IsSnow,@imgUrl,@sceneID,@stationTypeID,@layerNames,@color,@alpha,@order,@baseMapName,@flowLayerNames,@baseMapOpacity)";
                DataBaseHelper.ExecuteNonQuery(strSql, ConnectionStringManager.SCADAConnectionString, paras.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1001";
                    result.success = false;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 编辑场景点
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sceneID"></param>
        /// <param name="viewParam"></param>
        /// <param name="jumpTime"></param>
        /// <param name="isRotate"></param>
        /// <param name="isSnow"></param>
        /// <param name="imgUrl"></param>
        public static object EditScenePoint(int ID, string name, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string layerNames, string color, string alpha, int order, string baseMapName, string flowLayerNames, double baseMapOpacity)
        {
            // Overwrites every editable field of the point with the given ID; sceneID is not part
            // of the update, so a point cannot move to another scene. An unknown ID updates no
            // rows and still reports success.
            ProductResults result = new ProductResults();
            try
            {
                string errMsg;
                List<SqlParameter> paras = new List<SqlParameter>()
                {
                    new SqlParameter("@name",name),
                    new SqlParameter("@viewParam",viewParam),
                    new SqlParameter("@jumpTime",jumpTime),
                    new SqlParameter("@isRotate",isRotate),
                    new SqlParameter("@IsSnow",isSnow),
                    new SqlParameter("@imgUrl",imgUrl),
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@color",color),
                    new SqlParameter("@alpha",alpha),
                    new SqlParameter("@layerNames",layerNames),
                    new SqlParameter("@order",order),
                    new SqlParameter("@baseMapName",baseMapName),
                    new SqlParameter("@flowLayerNames",flowLayerNames),
                    new SqlParameter("@baseMapOpacity",baseMapOpacity)
                };

                AlterTableColumns();
                string strSql = "update ScenePointTable\r\n" +
                               "set name = @name,\r\n" +
                                    "viewParam = @viewParam,\r\n" +
                                    "jumpTime = @jumpTime,\r\n" +
                                    "isRotate = @isRotate,\r\n" +
                                    "isSnow = @isSnow,\r\n" +
                                    "imgUrl = @imgUrl,\r\n" +
                                    "stationTypeID = @stationTypeID,\r\n" +
                                    "layerNames = @layerNames,\r\n" +
                                    "color = @color,\r\n" +
                                    "alpha = @alpha,\r\n" +
                                    "[order] = @order,\r\n" +
                                    "[baseMapName] = @baseMapName,\r\n" +
                                    "flowLayerNames=@flowLayerNames,\r\n" +
                                    "baseMapOpacity=@baseMapOpacity\r\n" +
                               "where ID = @ID";

                // ExecuteScalar only runs the update here; its return value is discarded.
                DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, paras.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1001";
                    result.success = false;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// 删除场景点
        /// </summary>
        public static object DeleteScenePoint(int ID)
        {
            // Deletes one point by ID; a missing ID deletes nothing and is still reported as
            // success.
            ProductResults result = new ProductResults();
            try
            {
                string errMsg;
                SqlParameter[] parameter = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };

                string strSql = "delete ScenePointTable where ID = @ID";

                DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, parameter, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1001";
                    result.success = false;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        /// <summary>
        /// Adds each of the seven optional ScenePointTable columns that is missing, checking them
        /// separately so a table lacking only some receives just those. errMsg is overwritten by
        /// every call and never read, so a failed check or alter is not reported to callers.
        /// </summary>
        public static void AlterTableColumns()
        {
            string errMsg;

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "color", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add color varchar(50)", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "alpha", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add alpha float", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "layerNames", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add layerNames varchar(5000)", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "order", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                // ORDER is a reserved word in T-SQL, so the alter brackets the name, while
                // ExistColumn receives it bare.
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add [order] int", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "baseMapName", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add baseMapName varchar(50)", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "flowLayerNames", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add flowLayerNames varchar(200)", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            if (!DataBaseHelper.ExistColumn("ScenePointTable", "baseMapOpacity", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add baseMapOpacity float", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
        }

        #region 楼层
        /// <summary>
        /// 获取楼层详细
        /// </summary>
        /// <returns></returns>
        public static object GetFloorDetails()
        {
            // Creates FloorDetails on first use, then returns every row as a JObject whose values
            // are all strings; NULL columns become "" because DBNull.ToString returns an empty
            // string.
            ProductResults<JObject> result = new ProductResults<JObject>();
            string errMsg;
            if (!DataBaseHelper.ExistTable("FloorDetails", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                string strSql = @"CREATE TABLE [dbo].[FloorDetails](
	                                                [ID] [int] IDENTITY(1,1) NOT NULL,
	                                                [floorName] [varchar](200) NOT NULL,
	                                                [floorViewParam] [varchar](200) NULL,
	                                                [subItems] [varchar](max) NULL,	                                               
                                                 CONSTRAINT [PK_FloorDetails] PRIMARY KEY CLUSTERED 
                                                (
	                                                [ID] ASC
                                                )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                                                ) ON [PRIMARY] TEXTIMAGE_ON [PRIMARY]";

                // errMsg from the create is overwritten by the select below, so a failed create
                // surfaces only as the select's -1001 error.
                DataBaseHelper.ExecuteNonQuery(strSql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }

            string strSql2 = "SELECT * FROM [FloorDetails] t1";
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql2, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            try
            {
                foreach (DataRow row in dt.Rows)
                {
                    JObject obj = new JObject();
                    // ToString sends the numeric ID as text, and subItems is passed through as its
                    // stored text without being parsed as JSON.
                    obj["ID"] = row["ID"].ToString();
                    obj["floorName"] = row["floorName"].ToString();
                    obj["floorViewParam"] = row["floorViewParam"].ToString();
                    obj["subItems"] = row["subItems"].ToString();

                    result.data.Add(obj);
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        public static object AddFloorDetail(string floorName, string floorViewParam, string subItems)
        {
            // Inserts one floor; this method does not create the table, so it depends on
            // GetFloorDetails having run once. The caller receives only the success flag and
            // status, not the new ID.
            ProductResults result = new ProductResults();
            string errMsg;
            string strSql = "insert into [FloorDetails](floorName,floorViewParam,subItems) values(@floorName,@floorViewParam,@subItems);select SCOPE_IDENTITY();";
            object floorID = DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, new SqlParameter[]{
                new SqlParameter("@floorName",floorName),
                new SqlParameter("@floorViewParam",floorViewParam),
                 new SqlParameter("@subItems",subItems)
                
            }, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        public static object EditFloorDetail(int ID, string floorName, string floorViewParam, string subItems)
        {
            // Replaces all three fields of the floor with the given ID; no row count is checked,
            // so an unknown ID reports success.
            ProductResults result = new ProductResults();
            string errMsg;
            string strSql = "update [FloorDetails] set floorName = @floorName,floorViewParam=@floorViewParam,subItems=@subItems where ID = @ID";
            DataBaseHelper.ExecuteScalar(strSql, ConnectionStringManager.SCADAConnectionString, new SqlParameter[] {
                new SqlParameter("@floorName",floorName),
                new SqlParameter("@floorViewParam",floorViewParam),
                new SqlParameter("@subItems",subItems),
                new SqlParameter("@ID",ID)                
            }, out  errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        public static object DeleteFloorDetail(int ID)
        {
            // Deletes one floor by ID; a missing ID deletes nothing and still reports success.
            ProductResults result = new ProductResults();
            string errMsg;
            string strSql = "delete [FloorDetails] where ID = @ID";
            DataBaseHelper.ExecuteNonQuery(strSql, ConnectionStringManager.SCADAConnectionString, new SqlParameter[] {                
                new SqlParameter("@ID",ID)                
            }, out  errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }

            result.success = true;
            return result;
        }

        #endregion

    }
}
