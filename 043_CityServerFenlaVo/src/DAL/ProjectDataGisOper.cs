/*
 * Copies project point and line records from the project database onto GIS map layers, one project
 * stage at a time, using the four stage strings 规划, 设计, 施工 and 竣工. InsertProjcetEauipDataToGis
 * first makes sure the GeomId and gisDel columns exist and reads the layer service names from the
 * data dictionary. For each stage it calls OperData twice: once to add rows that have no GeomId
 * yet, and once to delete the GIS features of rows whose project has moved to a later stage. The
 * design stage is different: it writes a 设计状态 value straight into the design database's feature
 * tables. UpdateProjcetEauipDataToGis re-sends rows that already have a GeomId in edit mode.
 * OperData writes the new feature id back to GeomId after an add, and sets gisDel to '1' after a
 * delete; these are the markers the stage queries use to avoid redoing work.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Peldavia.MapGISCitySvr.Plug.ServiceManage;

namespace CityServer.FenlaVo.DAL
{
    /// <summary>
    /// Keeps no state between calls; every method opens its own connections and creates its own
    /// Edit and query clients.
    /// </summary>
    public class ProjectDataGisOper
    {
        /// <summary>
        /// 将工程数据中的PointData和LineData数据同步到GIS中
        /// </summary>
        /// <param name="type">工程阶段</param>
        public Status InsertProjcetEauipDataToGis(string type)
        {
            // On success this Status is returned as constructed; only the catch block below sets a
            // code and message.
            Status resStatus = new Status();
            try
            {
                // The proGis connection holds PROJECT_INFO_GIS, PROJECT_POINT_INFO and
                // PROJECT_LINE_INFO, which all the stage queries read.
                string strWZConn = ConnectionStringManager.GetConnString("proGis");
                string msg;
                //检查字段是否存在
                if (!DataBaseHelper.ExistColumn("PROJECT_LINE_INFO", "GeomId", strWZConn, out msg))
                {
                    //创建字段
                    DataBaseHelper.InsertColumn(new string[] { "PROJECT_LINE_INFO", "PROJECT_POINT_INFO" }, new string[] 
                    { 
                        "GeomId", "gisDel"
                    }, new string[] 
                    { 
                        "VarChar(50)", "VarChar(50)"
                    }, strWZConn, out msg);
                }

                //获取图层服务名称
                List<DataDict> list_dd = WorkFlowSupport.getDataDict("工程GIS数据维护配置");
                
                // An empty or unrecognised type runs all four stages in this order, while a known
                // stage name narrows the run to that stage alone. For example, '施工' gives { '施工'
                // }, and 'x' runs all four stages.
                string[] types = { "规划", "设计", "施工", "竣工" };
                if (!string.IsNullOrWhiteSpace(type) && types.Contains(type))
                {
                    types = new string[] { type };
                }
                string sqlPoint = "", sqlLine = "", sqlPoint2 = "", sqlLine2 = "", mapName = "";

                Edit edit = new Edit();
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i] == "规划")
                    {
                        // If the dictionary has no 规划服务名 entry, Find returns null and .NODEVALUE
                        // throws. The catch then returns code 1000 and the remaining stages are
                        // skipped.
                        mapName = list_dd.Find(item => item.NODENAME == "规划服务名").NODEVALUE;

                        // Selects rows to add: the project is not deleted, is at the sketch or
                        // planning node, has not been transferred to design, and the row has no
                        // GeomId yet.
                        sqlPoint = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and (A.ProjectNode='草图管理' or A.ProjectNode='规划管理') 
                                    and (A.PlanStatus <> '规划转设计' or A.PlanStatus is NULL) and (B.GeomId is NULL or B.GeomId = '')";
                        sqlLine = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and (A.ProjectNode='草图管理' or A.ProjectNode='规划管理') 
                                    and (A.PlanStatus <> '规划转设计' or A.PlanStatus is NULL) and (B.GeomId is NULL or B.GeomId = '')";
                        OperData(sqlPoint, sqlLine, mapName, "add");

                        // Selects rows to remove from the planning layer: the project has been
                        // transferred to design, and the row still has a GeomId and is not yet
                        // marked gisDel '1'.
                        sqlPoint2 = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and (A.ProjectNode='草图管理' or A.ProjectNode='规划管理') 
                                    and A.PlanStatus = '规划转设计' and B.GeomId is not null and B.GeomId <> '' and (B.gisDel is NULL or B.gisDel <> '1')";
                        sqlLine2 = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and (A.ProjectNode='草图管理' or A.ProjectNode='规划管理') 
                                    and A.PlanStatus = '规划转设计' and B.GeomId is not null and B.GeomId <> '' and (B.gisDel is NULL or B.gisDel <> '1')";
                        OperData(sqlPoint2, sqlLine2, mapName, "del"); //删除上一个阶段在图层上的数据
                    }
                    else if (types[i] == "设计")
                    {
                        //服务名称
                        mapName = list_dd.Find(item => item.NODENAME == "设计服务名").NODEVALUE;

                        // The design service is looked up once, and its layer list is reused for
                        // every project in both passes below.
                        MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);

                        //（1）规划转设计――更新设计状态
                        string sqlProj = @"select * from PROJECT_INFO_GIS where PlanStatus = '规划转设计' union all
                                select * from PROJECT_INFO_GIS where projectNode = '设计管理' and (AuditStatus = '未审核' or AuditStatus = '驳回') union all
                                select * from PROJECT_INFO_GIS where projectNode = '设计管理' and AuditStatus = '待审核'";
                        DataTable dt = DataBaseHelper.ExecuteDataTable(sqlProj, strWZConn, out msg);

                        //数据库名
                        string strConn = ConnectionStringManager.GetConnString("设计管网数据库");
                        // Takes the database name from the connection string, starting 9
                        // characters after the lowercase word 'database' and ending at the next
                        // ';'. For example, in 'server=s;database=Db1;uid=u', 'database' is at 9,
                        // the name starts at 18, ';' is at 21, and the length is 3, giving 'Db1'.
                        // If no ';' follows, the computed length is negative and Substring throws.
                        int index = strConn.IndexOf("database");
                        string dbName = strConn.Substring(index + 9, strConn.IndexOf(";", index + 9) - (index + 9));
                        // Strips single quotes in case the name is written quoted, for example
                        // 'Db1' becomes Db1.
                        dbName = dbName.Trim('\'');

                        foreach (DataRow dr in dt.Rows)
                        {
                            string projectCode = DBTool.ToString(dr["ProjectCode"]);

                            // Each project is checked against every layer of the design service
                            // except the civFeatureTypeJSNet layers.
                            for (int j = 0; j < msi.layers.Count; j++)
                            {
                                //监送水管网设计数据不属于这个阶段
                                if (msi.layers[j].civFeatureType == "civFeatureTypeJSNet")
                                {
                                    continue;
                                }
                                int layerID = msi.layers[j].id;

                                LayerDetails ldtemp = msi.GetLayerDetails(layerID);
                                // A new query client is built for every layer of every project.
                                QueryOperClient client = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
                                CityServer.DataTypes.Geometry geom = GISServerK9ClientUtils.GetGeometryFromJSON("", "");
                                // Finds the ids of features whose 工程编号 equals the project code.
                                // The code is quote-escaped because it is placed inside a
                                // SQL-style literal.
                                List<long> ids = client.QuerySortDataIDs(msi.mapName, layerID, " 工程编号 = '" + EscapeSql(projectCode) + "'", "", geom, "", "");
                                //没有要修改的
                                if (ids.Count < 1) continue;

                                // The feature table name is 'MA' followed by the FCLSID that
                                // MPDB_FCLS stores for the layer's name. For example, FCLSID 12
                                // gives table MA12.
                                string tableName = "MA" + DBTool.ToString(DataBaseHelper.ExecuteScalar("select FCLSID from [" + dbName + "].[MPDB_FCLS] where Name = '" + EscapeSql(ldtemp.name) + "'", strConn, out msg));
                                for (int k = 0; k < ids.Count; k++)
                                {
                                    long oid = ids[k];
                                    // One UPDATE is sent per feature. oid is a long, so it is
                                    // formatted directly without escaping.
                                    string sql = string.Format("update {0} set 设计状态 = '设计中' where OID = '{1}'", tableName, oid);
                                    DataBaseHelper.ExecuteNonQuery(sql, strConn, out msg);
                                }
                            }
                        }

                        //（2）设计完成／已变更――更新设计状态
                        string sqlProj2 = @"select * from PROJECT_INFO_GIS where (IsDelete is null or IsDelete <>1)  and (DesignStatus ='设计完成' 
                                    or DesignStatus ='已变更')";
                        DataTable dtProj = DataBaseHelper.ExecuteDataTable(sqlProj2, strWZConn, out msg);

                        foreach(DataRow drProj in dtProj.Rows)
                        {
                            string projectCode = DBTool.ToString(drProj["ProjectCode"]);

                            for (int j = 0; j < msi.layers.Count; j++)
                            {
                                //监送水管网设计数据不属于这个阶段
                                if (msi.layers[j].civFeatureType == "civFeatureTypeJSNet")
                                {
                                    continue;
                                }
                                int layerID = msi.layers[j].id;

                                LayerDetails ldtemp = msi.GetLayerDetails(layerID);
                                QueryOperClient client = new QueryOperClient(msi.GetGISServerIP(), msi.GetGISServerPort(), CityServer.Common.supportClasses.ClientInfo.GetClientIP());
                                CityServer.DataTypes.Geometry geom = GISServerK9ClientUtils.GetGeometryFromJSON("", "");
                                List<long> ids = client.QuerySortDataIDs(msi.mapName, layerID, " 工程编号 = '" + EscapeSql(projectCode) + "'", "", geom, "", "");

                                //没有要修改的                                
                                if (ids.Count < 1) continue;

                                string tableName = "MA" + DBTool.ToString(DataBaseHelper.ExecuteScalar("select FCLSID from [" + dbName + "].[MPDB_FCLS] where Name = '" + EscapeSql(ldtemp.name) + "'", strConn, out msg));
                                for (int k = 0; k < ids.Count; k++)
                                {
                                    long oid = ids[k];
                                    string sql = string.Format("update {0} set 设计状态 = '设计完成' where OID = '{1}'", tableName, oid);
                                    DataBaseHelper.ExecuteNonQuery(sql, strConn, out msg);
                                }
                            }
                        }        
                    }
                    else if (types[i] == "施工")
                    {                        
                        mapName = list_dd.Find(item => item.NODENAME == "施工服务名").NODEVALUE;

                        // Both the project and the row must be at the 施工管理 node, and only rows
                        // without a GeomId are added.
                        sqlPoint = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='施工管理' and A.ProjectNode='施工管理' 
                                    and (B.GeomId is NULL or B.GeomId = '')";
                        sqlLine = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and B.ProjectNode='施工管理' and A.ProjectNode='施工管理'
                                    and (B.GeomId is NULL or B.GeomId = '')";
                        OperData(sqlPoint, sqlLine, mapName, "add");

                        // Rows recorded at 施工管理 whose project has moved on to 竣工管理 are removed
                        // from the construction layer once, until gisDel is set to '1'.
                        sqlPoint2 = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='施工管理' and A.ProjectNode='竣工管理' 
                                    and (B.GeomId is not NULL and B.GeomId <> '') and (B.gisDel is NULL or B.gisDel <> '1')";
                        sqlLine2 = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and B.ProjectNode='施工管理' and A.ProjectNode='竣工管理'
                                    and (B.GeomId is not NULL and B.GeomId <> '') and (B.gisDel is NULL or B.gisDel <> '1')";
                        OperData(sqlPoint2, sqlLine2, mapName, "del"); //删除上一个阶段在图层上的数据
                    }
                    else if (types[i] == "竣工")
                    {
                        mapName = list_dd.Find(item => item.NODENAME == "竣工服务名").NODEVALUE;

                        // Completion rows are added only while the project is not yet 竣工完结.
                        sqlPoint = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='竣工管理' and A.ProjectNode='竣工管理'
                                    and (A.CompleteStatus <> '竣工完结' or A.CompleteStatus is NULL) and (B.GeomId is NULL or B.GeomId = '')";
                        sqlLine = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                     where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='竣工管理' and A.ProjectNode='竣工管理'
                                    and (A.CompleteStatus <> '竣工完结' or A.CompleteStatus is NULL) and (B.GeomId is NULL or B.GeomId = '')";
                        OperData(sqlPoint, sqlLine, mapName, "add");

                        // After the project reaches 竣工完结 its features are deleted. Here a row
                        // qualifies only while gisDel is null or empty, so a row marked '1' is not
                        // selected again.
                        sqlPoint2 = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='竣工管理' and A.ProjectNode='竣工管理'
                                    and A.CompleteStatus = '竣工完结' and B.GeomId is not NULL and B.GeomId <> '' and (B.gisDel is NULL or B.gisDel = '')";
                        sqlLine2 = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='竣工管理' and A.ProjectNode='竣工管理'
                                    and A.CompleteStatus = '竣工完结' and B.GeomId is not NULL and B.GeomId <> '' and (B.gisDel is NULL or B.gisDel = '')";
                        OperData(sqlPoint2, sqlLine2, mapName, "del"); //删除上一个阶段在图层上的数据
                    }
                }
            }
            catch (Exception ex)
            {
                // Work finished by earlier stages or rows before the exception is not rolled back
                // here.
                resStatus.statusCode = "1000";
                resStatus.errMsg = "异常：" + ex.Message;
            }
            return resStatus;
        }

        /// <summary>
        /// Runs both queries against proGis and applies each resulting row to the layer named by
        /// LayerName in the mapName service. type 'del' deletes features, 'add' creates them, and
        /// any other value, such as 'edit', updates the feature identified by the row's GeomId. The
        /// query results must include LayerName, ID and GeomId; add and edit also read FieldNames,
        /// FieldValues and Geometry. Exceptions are not caught here, so they propagate to the
        /// caller.
        /// </summary>
        public void OperData(string sqlPoint, string sqlLine, string mapName, string type)
        {
            string strWZConn = ConnectionStringManager.GetConnString("proGis");
            string msg;
            MapServiceInfo msi = GISServerK9ClientUtils.GetMapServiceInfoByName(mapName);

            DataTable dtPoint = DataBaseHelper.ExecuteDataTable(sqlPoint, strWZConn, out msg);
            DataTable dtLine = DataBaseHelper.ExecuteDataTable(sqlLine, strWZConn, out msg);

            Edit edit = new Edit();

            if (type == "del")
            {
                foreach (DataRow dr in dtPoint.Rows)
                {
                    string layerName = DBTool.ToString(dr["LayerName"]);

                    // If no layer in the service has this LayerName, Find returns null and .id
                    // throws, which stops the whole OperData call.
                    int layerId = msi.layers.Find(item => item.name == layerName).id;
                    // The feature key is written as 'layerId:GeomId'; for example, layer 3 and
                    // GeomId 57 give '3:57'.
                    bool bres = edit._Del(mapName, string.Concat(layerId, ":", DBTool.ToString(dr["GeomId"])), 0);
                    if (bres) //删除成功
                    {
                        // gisDel is set only when the delete succeeds, so a failed delete is
                        // selected again on the next run.
                        string sql = "update PROJECT_POINT_INFO set gisDel = '1' where ID = '" + EscapeSql(DBTool.ToString(dr["ID"])) + "'";
                        DataBaseHelper.ExecuteNonQuery(sql, strWZConn, new DbPara[0]);
                    }
                }
                foreach (DataRow dr in dtLine.Rows)
                {
                    string layerName = DBTool.ToString(dr["LayerName"]);

                    int layerId = msi.layers.Find(item => item.name == layerName).id;
                    bool bres = edit._Del(mapName, string.Concat(layerId, ":", DBTool.ToString(dr["GeomId"])), 0);
                    if (bres) //删除成功
                    {
                        string sql = "update PROJECT_LINE_INFO set gisDel = '1' where ID = '" + EscapeSql(DBTool.ToString(dr["ID"])) + "'";
                        DataBaseHelper.ExecuteNonQuery(sql, strWZConn, new DbPara[0]);
                    }
                }
            }
            else
            {
                // Only the exact string 'add' creates features; every other non-'del' value edits
                // existing ones.
                bool add = (type == "add" ? true : false);

                foreach (DataRow dr in dtPoint.Rows)
                {
                    string layerName = DBTool.ToString(dr["LayerName"]);

                    int layerId = msi.layers.Find(item => item.name == layerName).id;
                    LayerDetails ldTemp = msi.GetLayerDetails(layerId);

                    List<Field> listField = ldTemp.fields;

                    string fieldNames = DBTool.ToString(dr["FieldNames"]); //字段集合
                    string fieldValues = DBTool.ToString(dr["FieldValues"]); //字段值集合
                    string geomJson = DBTool.ToString(dr["Geometry"]); //点坐标
                    // Only the x and y of the parsed point are used, and they are sent as 'x,y'.
                    MapPoint mp = MapPoint.fromJSON(geomJson);

                    string geoFields = ""; string geoValues = "";
                    string geom = mp.x + "," + mp.y; //API点位置
                    // Names and values are paired by position after splitting on commas, and names
                    // that are missing or invisible on the layer are dropped. For example, names
                    // 'A,B,C' with values '1,2,3', where B is hidden, give fields 'A,C' and values
                    // '1,3'. If there are fewer values than names, the indexing throws.
                    for (int j = 0; j < fieldNames.Split(',').Length; j++)
                    {
                        string fieldName = fieldNames.Split(',')[j];
                        //判断字段是否在图层上存在
                        if (listField.Find(item => item.name == fieldName) == null || !listField.Find(item => item.name == fieldName).visible)
                        {
                            continue;
                        }
                        string value = fieldValues.Split(',')[j];
                        // The first kept field goes in without a leading comma; later ones are
                        // joined with a comma.
                        if (string.IsNullOrWhiteSpace(geoFields))
                        {
                            geoFields += fieldName;
                            geoValues += value;
                        }
                        else
                        {
                            geoFields += "," + fieldName;
                            geoValues += "," + value;
                        }
                    }

                    //添加或修改
                    string GeomId = (add == true ? "" : DBTool.ToString(dr["GeomId"]));
                    // In add mode the id argument is empty; in edit mode it is the stored GeomId
                    // that identifies the feature to change.
                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResult sres = edit._Edit3(mapName, layerId + "", add, false, GeomId, geom, 1, geoFields, geoValues, "admin");
                    // Only an add writes back the id from the first result. Without this
                    // write-back the row would still have an empty GeomId and would be added again
                    // on the next run.
                    if (type == "add" && sres != null && sres.results != null && sres.results.Length > 0)
                    {
                        string id = sres.results[0].value;

                        string sql = "update PROJECT_POINT_INFO set GeomId = '" + EscapeSql(id) + "' where ID = '" + EscapeSql(DBTool.ToString(dr["ID"])) + "'";
                        DataBaseHelper.ExecuteNonQuery(sql, strWZConn, new DbPara[0]);
                    }

                }
                foreach (DataRow dr in dtLine.Rows)
                {
                    string layerName = DBTool.ToString(dr["LayerName"]);

                    int layerId = msi.layers.Find(item => item.name == layerName).id;
                    LayerDetails ldTemp = msi.GetLayerDetails(layerId);

                    List<Field> listField = ldTemp.fields;

                    string fieldNames = DBTool.ToString(dr["FieldNames"]); //字段集合
                    string fieldValues = DBTool.ToString(dr["FieldValues"]); //字段值集合
                    string geomJson = DBTool.ToString(dr["Geometry"]); //线坐标
                    string geomJson2 = "";
                    if (!string.IsNullOrWhiteSpace(geomJson))
                    {
                        Polyline pl = Polyline.fromJSON(geomJson);
                        // Only the first two vertices of the first path are sent, as
                        // 'x1,y1,x2,y2'. For example, paths [[[1,2],[3,4],[5,6]]] give '1,2,3,4'.
                        // A path with fewer than two points throws, and an empty Geometry sends an
                        // empty position string.
                        geomJson2 = pl.paths[0][0][0] + "," + pl.paths[0][0][1] + "," + pl.paths[0][1][0] + "," + pl.paths[0][1][1];
                    }

                    string geoFields = ""; string geoValues = "";
                    string geom = geomJson2; //API线位置
                    // Field names and values are paired and filtered the same way as for points.
                    for (int j = 0; j < fieldNames.Split(',').Length; j++)
                    {
                        string fieldName = fieldNames.Split(',')[j];
                        //判断字段是否在图层上存在
                        if (listField.Find(item => item.name == fieldName) == null || !listField.Find(item => item.name == fieldName).visible)
                        {
                            continue;
                        }
                        string value = fieldValues.Split(',')[j];
                        if (string.IsNullOrWhiteSpace(geoFields))
                        {
                            geoFields += fieldName;
                            geoValues += value;
                        }
                        else
                        {
                            geoFields += "," + fieldName;
                            geoValues += "," + value;
                        }
                    }

                    //添加或修改
                    string GeomId = (add == true ? "" : DBTool.ToString(dr["GeomId"]));
                    Peldavia.MapGISCitySvr.Lawer.Map.SnapResult sres = edit._Edit3(mapName, layerId + "", add, false, GeomId, geom, 1, geoFields, geoValues, "admin");
                    // Same write-back as for points, but into PROJECT_LINE_INFO.
                    if (type == "add" && sres != null && sres.results != null && sres.results.Length > 0)
                    {
                        string id = sres.results[0].value;

                        string sql = "update PROJECT_LINE_INFO set GeomId = '" + EscapeSql(id) + "' where ID = '" + EscapeSql(DBTool.ToString(dr["ID"])) + "'";
                        DataBaseHelper.ExecuteNonQuery(sql, strWZConn, new DbPara[0]);
                    }

                }
            }
        }
        /// <summary>
        /// Re-sends rows that already have a GeomId in edit mode, so changed attributes or
        /// positions reach their existing features. Unlike the insert path it does not create
        /// columns, so GeomId and gisDel must already exist.
        /// </summary>
        public Status UpdateProjcetEauipDataToGis(string type)
        {

            Status resStatus = new Status();
            try
            {
                //获取图层服务名称
                List<DataDict> list_dd = WorkFlowSupport.getDataDict("工程GIS数据维护配置");

                Edit edit = new Edit();

                string sqlPoint = "", sqlLine = "",mapName = "";

                string[] types = { "规划", "设计", "施工", "竣工" };
                // Stage selection works the same way as in the insert method: a known name runs
                // only that stage, and anything else runs all four.
                if (!string.IsNullOrWhiteSpace(type) && types.Contains(type))
                {
                    types = new string[] { type };
                }

                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i] == "规划")
                    {
                        mapName = list_dd.Find(item => item.NODENAME == "规划服务名").NODEVALUE;

                        sqlPoint = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and (A.ProjectNode='草图管理' or A.ProjectNode='规划管理') 
                                    and (A.PlanStatus <> '规划转设计' or A.PlanStatus is NULL) and (B.GeomId is not NULL and B.GeomId <> '')";
                        sqlLine = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and (A.ProjectNode='草图管理' or A.ProjectNode='规划管理') 
                                    and (A.PlanStatus <> '规划转设计' or A.PlanStatus is NULL) and (B.GeomId is not NULL and B.GeomId <> '')";
                        OperData(sqlPoint, sqlLine, mapName, "edit");
                    }
                    else if (types[i] == "设计")
                    {
                        // The design stage makes no GIS edits here; it only clears mapName.
                        mapName = "";
                    }
                    else if (types[i] == "施工")
                    {
                        mapName = list_dd.Find(item => item.NODENAME == "施工服务名").NODEVALUE;

                        sqlPoint = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='施工管理' and A.ProjectNode='施工管理' 
                                    and (B.GeomId is not NULL and B.GeomId <> '')";
                        sqlLine = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1)  and B.ProjectNode='施工管理' and A.ProjectNode='施工管理'
                                    and (B.GeomId is not NULL and B.GeomId <> '')";
                        OperData(sqlPoint, sqlLine, mapName, "edit");
                    }
                    else if (types[i] == "竣工")
                    {
                        mapName = list_dd.Find(item => item.NODENAME == "竣工服务名").NODEVALUE;

                        sqlPoint = @"select B.* from PROJECT_INFO_GIS A join PROJECT_POINT_INFO B on A.ProjectCode = B.ProjectCode
                                    where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='竣工管理' and A.ProjectNode='竣工管理'
                                    and (A.CompleteStatus <> '竣工完结' or A.CompleteStatus is NULL) and (B.GeomId is not NULL and B.GeomId <> '')";
                        sqlLine = @"select B.* from PROJECT_INFO_GIS A join PROJECT_LINE_INFO B on A.ProjectCode = B.ProjectCode
                                     where (A.IsDelete is null or A.IsDelete <>1) and B.ProjectNode='竣工管理' and A.ProjectNode='竣工管理'
                                    and (A.CompleteStatus <> '竣工完结' or A.CompleteStatus is NULL) and (B.GeomId is not NULL and B.GeomId <> '')";
                        OperData(sqlPoint, sqlLine, mapName, "edit");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in this method are reported with code 1002, which distinguishes them
                // from the 1000 used by the insert path.
                resStatus.statusCode = "1002";
                resStatus.errMsg = "异常：" + ex.Message;
            }
            return resStatus;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, for example
        /// a'b becomes a''b; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
