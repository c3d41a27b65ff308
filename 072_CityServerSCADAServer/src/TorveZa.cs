/*
 * Stores and serves position and display data for videos, labels, nested areas, scenes with their
 * points, station and sensor positions, sensor divisions and structure records, all kept in SQL
 * Server tables. Each public method builds a parameterized statement and runs it through
 * DataBaseHelper, against the SCADA connection or, for areas, the Workflow connection. The outcome
 * is wrapped in a ProductResults object carrying success, statusCode, errMsg and data. Reads map
 * DataTable rows into item objects, mostly as strings. Several methods first run schema helpers
 * that add missing columns or tables, so those helpers must run before any statement that names
 * the new columns. Scene editing is built from the point add, edit and delete methods, and nothing
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace CityServer.SCADAServer
{
    /// <summary>
    /// The class has no fields, so calls share only the databases. Failures come back inside the
    /// result object rather than as exceptions. In most methods a non-empty errMsg from the helper
    /// becomes statusCode -1001 and a caught exception becomes -1002; a few methods use other
    /// codes, noted where they occur.
    /// </summary>
    public static class TorveZa
    {
        /// <summary>
        /// 获取视频列表
        /// </summary>
        /// <returns></returns>
        public static object GetVideoList()
        {
            // The typed result carries a list of VideoItem in data. success is set to true only
            // after every row has been mapped.
            var videos = new ProductResults<VideoItem>();
            string errMsg = "";
            string sql = @"select t.*,t1.Name stationTypeName from VideoTable t left join StationType t1 on t.stationTypeID = t1.ID";
            var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            // The helper reports failure only through errMsg. When errMsg is set, dt is not read
            // and the empty list is returned with -1001.
            if (!string.IsNullOrEmpty(errMsg))
            {
                videos.errMsg = errMsg;
                videos.statusCode = "-1001";
                return videos;
            }
            // Every column is copied as text, so a coordinate arrives as a string such as "12.5"
            // and a NULL arrives as "".
            foreach (DataRow dr in dt.Rows)
            {
                var video = new VideoItem();
                video.ID = dr["ID"].ToString();
                video.Name = dr["Name"].ToString();
                video.x = dr["x"].ToString();
                video.y = dr["y"].ToString();
                video.z = dr["z"].ToString();
                video.stationTypeName = dr["stationTypeName"].ToString();
                video.link = dr["link"].ToString();
                videos.data.Add(video);
            }
            videos.success = true;
            return videos;
        }

        /// <summary>
        /// 添加视频
        /// </summary>
        /// <param name="name"></param>
        /// <param name="link"></param>
        /// <returns></returns>
        public static object AddVideo(string name,string link,string x,string y,string z,string stationTypeID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                // Values are bound as parameters rather than spliced into the SQL text, so quotes
                // or other characters in name or link are stored exactly as passed.
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@name",name),
                    new SqlParameter("@x",x),
                    new SqlParameter("@y",y),
                    new SqlParameter("@z",z),
                    new SqlParameter("@link",link),
                    new SqlParameter("@stationTypeID",stationTypeID)
                };

                // SCOPE_IDENTITY in the same batch returns the ID generated by this insert in this
                // scope. For example, a new row with ID 42 gives data "42".
                string sql = @"insert VideoTable(Name,x,y,z,link,stationTypeID) values(@name,@x,@y,@z,@link,@stationTypeID);select SCOPE_IDENTITY();";
                var result = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
                // If the scalar comes back null, data stays unset, but the call still reports
                // success.
                if (result != null)
                {
                    productResults.data = result.ToString();
                }
            }
            catch (Exception ex)
            {
                // Anything thrown inside the try, whether by parameter setup, the helper or
                // ToString, is reported as -1002 with its message instead of escaping the method.
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }


        /// <summary>
        /// Overwrites every editable column of the video whose ID matches. Each of the six values
        /// is written, so a caller that wants to keep a field must send its current value. An ID
        /// that matches no row changes nothing and still reports success, because no row count is
        /// read.
        /// </summary>
        public static object EditVideo(string ID, string name, string link, string x, string y, string z, string stationTypeID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@X", x),
                    new SqlParameter("@Y",y),
                    new SqlParameter("@Z",z),
                    new SqlParameter("@name",name),
                    new SqlParameter("@link",link),
                    new SqlParameter("@stationTypeID",stationTypeID)
                };

                // The update returns no result set, so ExecuteScalar is used here only for its
                // side effect and for errMsg.
                string sql = @"update VideoTable set X = @X,Y = @Y,Z = @Z,name = @name,link = @link,stationTypeID = @stationTypeID where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Removes the video row with this integer ID. As with the edit, an ID that does not exist
        /// is not reported as an error.
        /// </summary>
        public static object DeleteVideo(int ID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };

                string sql = @"delete VideoTable where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// 添加标签
        /// </summary>
        /// <returns></returns>
        public static object AddLabel(string name, string x, string y, string z, string remarks, string imgUrl, string stationTypeID, string viewParam, int isRotate)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@name",name),
                    new SqlParameter("@remarks",remarks),
                    new SqlParameter("@imgUrl",imgUrl),
                    new SqlParameter("@x",x),
                    new SqlParameter("@y",y),
                    new SqlParameter("@z",z),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@viewParam",viewParam),
                    new SqlParameter("@isRotate",isRotate)
                };

                // The column list and the value list are in the same order. Adding a column means
                // adding it to both lists and to sqlParams.
                string sql = @"insert LabelTable(Name,remarks,imgUrl,x,y,z,stationTypeID,viewParam,isRotate) values(@name,@remarks,@imgUrl,@x,@y,@z,@stationTypeID,@viewParam,@isRotate);select SCOPE_IDENTITY();";
                var result = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
                if (result != null)
                {
                    productResults.data = result.ToString();
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }
     
        /// <summary>
        /// 获取标签列表
        /// </summary>
        /// <returns></returns>
        public static object GetLabelList()
        {
            var labels = new ProductResults<LabelItem>();
            string errMsg;
            string sql = @"select t.*,t1.Name stationTypeName from [LabelTable] t left join StationType t1 on t.stationTypeID = t1.ID";
            var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                labels.errMsg = errMsg;
                labels.statusCode = "-1001";
                return labels;
            }
            foreach (DataRow dr in dt.Rows)
            {
                var label = new LabelItem();
                label.ID = dr["ID"].ToString();
                label.Name = dr["Name"].ToString();
                label.x = dr["x"].ToString();
                label.y = dr["y"].ToString();
                label.z = dr["z"].ToString();
                label.stationTypeName = dr["stationTypeName"].ToString();
                label.remarks = dr["remarks"].ToString();
                label.imgUrl = dr["imgUrl"].ToString();
                label.viewParam = dr["viewParam"].ToString();
                // DBNull is checked first because Convert.ToInt32 would throw on a NULL column
                // value.
                label.isRotate = dr["isRotate"] == DBNull.Value ? 0 : Convert.ToInt32(dr["isRotate"]);
                labels.data.Add(label);
            }
            labels.success = true;
            return labels;
        }

        /// <summary>
        /// Overwrites all label columns for the given ID, including viewParam and isRotate. Values
        /// that are left out are not kept, so callers must pass the full label.
        /// </summary>
        public static object EditLabel(string ID, string name, string x, string y, string z, string remarks, string imgUrl, string stationTypeID, string viewParam, int isRotate)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@X", x),
                    new SqlParameter("@Y",y),
                    new SqlParameter("@Z",z),
                    new SqlParameter("@remarks",remarks),
                    new SqlParameter("@imgUrl",imgUrl),
                    new SqlParameter("@stationTypeID",stationTypeID),
                    new SqlParameter("@name",name),
                    new SqlParameter("@viewParam",viewParam),
                    new SqlParameter("@isRotate",isRotate)
                };

                string sql = @"update LabelTable set X = @X,Y = @Y,Z = @Z,remarks = @remarks,imgUrl = @imgUrl,stationTypeID=@stationTypeID,name=@name,viewParam=@viewParam,isRotate=@isRotate where ID=@ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Deletes one label by ID. An ID that does not exist still returns success.
        /// </summary>
        public static object DeleteLabel(int ID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };

                string sql = @"delete LabelTable where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// 获取视频以及标签列表数据
        /// </summary>
        /// <param name="stationTypeID"></param>
        /// <returns></returns>
        public static object GetVideoAndLabelList(string stationTypeID)
        {
            var result = new ProductResults<ScenePublicItem>();
            string errMsg;
            // Each query gets its own parameter list, because a SqlParameter can belong to only
            // one command's parameter collection at a time. The filter is therefore built twice
            // from the same input.
            List<SqlParameter> videoParams = new List<SqlParameter>();
            // The filter text, when present, is appended after the join. For example: "... on
            // t.stationTypeID = t1.ID where t.stationTypeID in (@stationTypeID0)".
            string sql = @"select t.*,t1.Name stationTypeName from VideoTable t left join StationType t1 on t.stationTypeID = t1.ID " + BuildStationTypeFilter(stationTypeID, videoParams);
            var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, videoParams.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                return result;
            }
            // Video rows have no remarks, imgUrl, viewParam or isRotate, so those fields of the
            // item keep their defaults.
            foreach (DataRow dr in dt.Rows)
            {
                var item = new ScenePublicItem();
                item.ID = dr["ID"].ToString();
                item.Name = dr["Name"].ToString();
                item.x = dr["x"].ToString();
                item.y = dr["y"].ToString();
                item.z = dr["z"].ToString();
                item.link = dr["link"].ToString();
                item.stationTypeName = dr["stationTypeName"].ToString();
                item.stationTypeID = dr["stationTypeID"].ToString();
                // type is the only field that tells a client which table a merged entry came from.
                item.type = "video";
                result.data.Add(item);
            }
            List<SqlParameter> labelParams = new List<SqlParameter>();
            // This query selects every column of both joined tables plus the alias, so the rows
            // hold more columns than a label uses. Only the columns named below are read.
            sql = @"select *,t1.Name stationTypeName from LabelTable t left join StationType t1 on t.stationTypeID = t1.ID " + BuildStationTypeFilter(stationTypeID, labelParams);
            dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, labelParams.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                // Label failures use -1002, so a caller can tell which of the two queries failed.
                result.statusCode = "-1002";
                return result;
            }
            // Label rows fill the label-only fields. They have no link, which keeps its default.
            foreach (DataRow dr in dt.Rows)
            {
                var item = new ScenePublicItem();
                item.ID = dr["ID"].ToString();
                item.Name = dr["Name"].ToString();
                item.x = dr["x"].ToString();
                item.y = dr["y"].ToString();
                item.z = dr["z"].ToString();
                item.remarks = dr["remarks"].ToString();
                item.imgUrl = dr["imgUrl"].ToString();
                item.stationTypeName = dr["stationTypeName"].ToString();
                item.stationTypeID = dr["stationTypeID"].ToString();
                item.viewParam = dr["viewParam"].ToString();
                item.type = "label";
                item.isRotate = dr["isRotate"] == DBNull.Value ? 0 : Convert.ToInt32(dr["isRotate"]);
                result.data.Add(item);
            }
            result.success = true;
            return result;
        }

        private static string BuildStationTypeFilter(string stationTypeID, List<SqlParameter> sqlParams)
        {
            if (string.IsNullOrEmpty(stationTypeID))
            {
                return "";
            }
            string inSql = "";
            // Split keeps empty pieces, so "3,,5" adds a parameter with value "" between the two
            // IDs.
            string[] ids = stationTypeID.Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                // Values go in as parameters, never as SQL text. Only the numbered parameter names
                // are spliced into the statement.
                sqlParams.Add(new SqlParameter(string.Format("@stationTypeID{0}", i), ids[i].Trim()));
                inSql += string.Format("@stationTypeID{0},", i);
            }
            // TrimEnd removes the comma that the loop always leaves after the last name.
            return "where t.stationTypeID in (" + inSql.TrimEnd(',') + ")";
        }

        /// <summary>
        /// Inserts one area into CIV_SCENE_AREA in the Workflow database rather than the SCADA one.
        /// parentID links the area into the tree read by GetAreaList. A top-level area must be
        /// stored with parentID -1 to appear there when no filter is given. No identity is returned
        /// to the caller.
        /// </summary>
        public static object AddArea(string name,string level,string color,string alpha,string geometry,int parentID,string viewParam,string linkArea)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                // parentID binds as an integer, and the tree code later compares it against the
                // row IDs.
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@name",name),
                    new SqlParameter("@level",level),
                    new SqlParameter("@color",color),
                    new SqlParameter("@alpha",alpha),
                    new SqlParameter("@geometry",geometry),
                    new SqlParameter("@parentID",parentID),
                    new SqlParameter("@viewParam",viewParam),
                    new SqlParameter("@linkArea",linkArea)
                };

                string sql = @"insert into CIV_SCENE_AREA(AreaName,AreaLevel,Color,Alpha,Geometry,parentID,viewParam) values(@name,@level,@color,@alpha,@geometry,@parentID,@viewParam)";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }


        /// <summary>
        /// Rewrites the area's name, level, colour, alpha, geometry, viewParam and linkArea.
        /// parentID is not part of the update, so this method cannot move an area within the tree.
        /// </summary>
        public static object EditArea(int ID, string name, string level, string color, string alpha, string geometry, string viewParam, string linkArea)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@name",name),
                    new SqlParameter("@level",level),
                    new SqlParameter("@color",color),
                    new SqlParameter("@alpha",alpha),
                    new SqlParameter("@geometry",geometry),
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@viewParam",viewParam),
                    new SqlParameter("@linkArea",linkArea)
                };

                string sql = @"update CIV_SCENE_AREA
                               set AreaName = @name,
                                    AreaLevel = @level,
                                    Color = @color,
                                    Alpha = @alpha,
                                    Geometry = @geometry,
                                    viewParam = @viewParam,
                                    linkArea = @linkArea
                               where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Deletes only the row with this ID. Its children keep their parentID, so after the delete
        /// they no longer link up to -1 and drop out of the unfiltered tree in GetAreaList.
        /// </summary>
        public static object DeleteArea(int ID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };

                string sql = @"delete CIV_SCENE_AREA where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.WorkflowConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Returns areas as a tree of AreaItem with nested children. name may list several area
        /// names separated by commas, and level matches a single level exactly; both are optional
        /// and combine with AND. When filtering, only matching rows are loaded, so the tree is
        /// built from that subset alone. A child that fails the filter is not shown even if its
        /// parent passes.
        /// </summary>
        public static object GetAreaList(string name,string level)
        {
            var result = new ProductResults<AreaItem>();
            string errMsg;
            // where 1=1 lets each optional filter start with " and" without tracking whether it is
            // the first condition.
            string sql = @"select * from CIV_SCENE_AREA where 1=1";
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            // Each filter appends to sql and to sqlParams together, which keeps every @name or
            // @AreaLevel reference paired with its parameter.
            if (!string.IsNullOrEmpty(name))
            {
                // Names are not trimmed, unlike station type IDs, so "A, B" searches for "A" and "
                // B".
                string nameSql = "";
                string[] names = name.Split(',');
                for (int i = 0; i < names.Length; i++)
                {
                    sqlParams.Add(new SqlParameter(string.Format("@name{0}", i), names[i]));
                    nameSql += string.Format("@name{0},", i);
                }
                sql += " and AreaName in(" + nameSql.TrimEnd(',') + ")";
            }
            if (!string.IsNullOrEmpty(level))
            {
                // level is compared as given, with no splitting, so only one level can be
                // requested per call.
                sql += " and AreaLevel = @AreaLevel";
                sqlParams.Add(new SqlParameter("@AreaLevel", level));
            }

            var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.WorkflowConnectionString, sqlParams.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }
            try
            {
                // Without a filter, only rows whose parent chain reaches -1 show up. With a name or
                // level filter, every matching row whose parent is not in the result is a root.
                if (string.IsNullOrEmpty(name) && string.IsNullOrEmpty(level))
                {
                    result.data = GetAreaItem(true, dt);
                }
                else
                {
                    // Collects every loaded ID, so a row whose parent was also loaded is nested
                    // under that parent instead of being treated as a root.
                    var areaIDs = new HashSet<string>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        areaIDs.Add(dr["ID"].ToString());
                    }
                    // rootPids lists the parent IDs that lie outside the loaded set, once each, in
                    // order of first appearance. Example: loaded rows 2 (parent 1), 4 (parent 2)
                    // and 5 (parent 1) give rootPids [1]. GetAreaItem then returns 2 and 5 as top
                    // nodes, with 4 under 2.
                    var rootPids = new List<string>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        var pid = dr["ParentID"].ToString();
                        // An empty ParentID, which is what a NULL column becomes, is skipped. Such
                        // a row matches no Select either, so it never appears in a filtered
                        // result.
                        if (!string.IsNullOrEmpty(pid) && !areaIDs.Contains(pid) && !rootPids.Contains(pid))
                        {
                            rootPids.Add(pid);
                        }
                    }
                    var roots = new List<AreaItem>();
                    foreach (var pid in rootPids)
                    {
                        // Each group of siblings that share an outside parent is added in the
                        // order the database returned them.
                        roots.AddRange(GetAreaItem(true, dt, pid));
                    }
                    result.data = roots;
                }
            }
            catch (Exception ex)
            {
                // An exception while building the tree, such as an expression DataTable.Select
                // cannot parse, becomes -1002.
                result.errMsg = ex.Message;
                result.statusCode = "-1002";
                result.success = false;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// Recursively builds the subtree below pid from rows already in dt, with no further
        /// database calls. DataTable.Select picks the rows whose ParentID equals pid. For each row
        /// the method recurses with that row's ID to fill children, so a row with no children gets
        /// an empty list. The default pid of -1 selects the top level. pid is concatenated into the
        /// filter expression, so it must be a numeric value for the comparison to parse.
        /// </summary>
        public static List<AreaItem> GetAreaItem(bool root, DataTable dt, string pid = "-1")
        {
            List<AreaItem> result = new List<AreaItem>();
            // For pid "7" the expression is "ParentID=7", which matches rows whose ParentID holds
            // 7.
            var dataRows = dt.Select("ParentID=" + pid);
            foreach (DataRow dr in dataRows)
            {
                var id = DBTool.ToString(dr["ID"]);
                AreaItem TreeItem = new AreaItem();
                TreeItem.ID = dr["ID"].ToString();
                TreeItem.name = dr["AreaName"].ToString();
                TreeItem.level = dr["AreaLevel"].ToString();
                TreeItem.color = dr["color"].ToString();
                TreeItem.alpha = dr["alpha"].ToString();
                TreeItem.geometry = dr["geometry"].ToString();
                TreeItem.parentID = dr["parentID"].ToString();
                TreeItem.viewParam = dr["viewParam"].ToString();
                TreeItem.linkArea = dr["linkArea"].ToString();
                // The recursion goes as deep as the tree. Each level runs one Select over the
                // whole table.
                TreeItem.children = GetAreaItem(false,dt, id);
                result.Add(TreeItem);
            }
            return result;
        }

        #region 场景管理

        /// <summary>
        /// 获取场景列表
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static object GetSceneList(string name)
        {
            var result = new ProductResults<SceneItem>();
            string errMsg;
            // string.Format fills {0} with the optional where clause. The query text has no other
            // braces, which Format would otherwise treat as placeholders.
            string sql = @"SELECT t1.ID,t1.Name,count(t2.ID) count 
                           FROM [SceneTable] t1 
                           left join [ScenePointTable] t2 
                           on t1.ID = t2.SceneID 
                           {0}
                           group by t1.ID,t1.Name";
            // sqlParams stays empty when name is empty, and the query then returns every scene.
            List<SqlParameter> sqlParams = new List<SqlParameter>();
            string whereSql = "";
            if (!string.IsNullOrEmpty(name))
            {
                // Example: "A,B" produces where t1.Name in(@name0,@name1), with @name0 = "A" and
                // @name1 = "B".
                whereSql = " where t1.Name in(";
                string[] names = name.Split(',');
                for (int i = 0; i < names.Length; i++)
                {
                    sqlParams.Add(new SqlParameter(string.Format("@name{0}", i), names[i]));
                    whereSql += string.Format("@name{0},", i);
                }
                whereSql = whereSql.TrimEnd(',') + ")";
            }
            var dt = DataBaseHelper.ExecuteDataTable(string.Format(sql, whereSql), ConnectionStringManager.SCADAConnectionString, sqlParams.ToArray(), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                var sceneItem = new SceneItem();
                sceneItem.ID = dr["ID"].ToString();
                sceneItem.name = dr["Name"].ToString();
                sceneItem.count = Convert.ToInt32(dr["count"]);
                // Each call also runs the column checks in AlterTableColumns, so this loop repeats
                // them once per scene. A scene whose name were empty would receive the points of
                // every scene, because that call applies no filter for an empty name.
                var pointData = GetScenePointList(sceneItem.name);
                // The cast holds because every return path of GetScenePointList returns a
                // ProductResults<ScenePoint>. If that call fails, its data is used as is, and its
                // error is not copied into this result.
                sceneItem.pointData = ((ProductResults <ScenePoint>)pointData).data;
                result.data.Add(sceneItem);
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// Creates a scene and its points through separate helper calls. The scene row is inserted
        /// first to obtain its ID, then each item of the JSON array pointData is inserted through
        /// AddScenePoint. If a point fails, that point's result is returned as is, and the scene
        /// and any earlier points stay stored.
        /// </summary>
        public static object AddScene(string name, string pointData)
        {
            var productResults = new ProductResults();
            // This check runs before any database work, so an empty name leaves no rows behind.
            // -1000 marks this validation failure.
            if (string.IsNullOrEmpty(name))
            {
                productResults.errMsg = "名称不能为空";
                productResults.statusCode = "-1000";
                productResults.success = false;
                return productResults;
            }
            string errMsg;
            // Returns the new scene ID, for example 17, which becomes the sceneID of every point
            // inserted below.
            string sceneSql = @"insert into [SceneTable](Name) values(@Name);select SCOPE_IDENTITY();";
            SqlParameter[] sceneParam = new SqlParameter[] {
                new SqlParameter("@name",name)
            };
            var result=DataBaseHelper.ExecuteScalar(sceneSql, ConnectionStringManager.SCADAConnectionString, sceneParam,out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                productResults.errMsg = errMsg;
                productResults.statusCode = "-1001";
                productResults.success = false;
                return productResults;
            }
            try
            {
                // A null scalar makes ToString throw here. pointData that is not a JSON array
                // makes the deserialisation or the loop fail. Both cases land in the catch as
                // -1002, after the scene row already exists.
                var sceneID = result.ToString();
                var pointJArray = JsonConvert.DeserializeObject<JArray>(pointData);
                //点位数据
                foreach (JToken item in pointJArray)
                {
                    // In each item, name, viewParam, jumpTime, isRotate, isSnow, imgUrl and
                    // stationTypeID are required, and a missing one throws. The rest fall back to
                    // "" for strings, 0 for order and 1 for baseMapOpacity. A failed insert for a
                    // point is returned to the caller.
                    var pointResult = (ProductResults)AddScenePoint(((object)item["name"]).ToString(), sceneID, ((object)item["viewParam"]).ToString(), ((object)item["jumpTime"]).ToString(), Convert.ToInt32((object)item["isRotate"]), Convert.ToInt32((object)item["isSnow"]), ((object)item["imgUrl"]).ToString(), ((object)item["stationTypeID"]).ToString(),item["layerNames"]==null?"": ((object)item["layerNames"]).ToString(), item["color"] == null ? "" : ((object)item["color"]).ToString(), item["alpha"] == null ? "" : ((object)item["alpha"]).ToString(), item["order"] == null ? 0 : Convert.ToInt32((object)item["order"]), item["baseMapName"] == null ? "" : ((object)item["baseMapName"]).ToString(), item["flowLayerNames"] == null ? "" : ((object)item["flowLayerNames"]).ToString(), item["baseMapOpacity"] == null ? 1 : Convert.ToDouble(item["baseMapOpacity"]));
                    // The loop stops at the first failed point and passes back that point's own
                    // result, so the caller sees its status code and message.
                    if (!pointResult.success)
                    {
                        return pointResult;
                    }
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Renames the scene, then brings its stored points in line with the pointData array. Items
        /// whose ID is already a point of this scene are updated, other items are inserted, and
        /// stored points missing from the array are deleted. The steps run one by one and stop at
        /// the first failure, leaving earlier changes in place. Example: stored IDs 10, 11, 12 and
        /// items with IDs 10, 12 and 0 update 10 and 12, add a new point, then delete 11.
        /// </summary>
        public static object EditScene(int ID,string name, string pointData)
        {
            var productResults = new ProductResults();
            if (string.IsNullOrEmpty(name))
            {
                productResults.errMsg = "名称不能为空";
                productResults.statusCode = "-1000";
                productResults.success = false;
                return productResults;
            }
            string errMsg;
            //场景数据更新
            string sceneSql = @"update [SceneTable] set Name = @Name where ID = @ID";
            SqlParameter[] sceneParam = new SqlParameter[] {
                new SqlParameter("@name",name),
                new SqlParameter("@ID",ID)
            };
            // The rename is saved before any point work, so a later failure leaves the new name in
            // place.
            DataBaseHelper.ExecuteScalar(sceneSql, ConnectionStringManager.SCADAConnectionString, sceneParam, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                productResults.errMsg = errMsg;
                productResults.statusCode = "-1001";
                productResults.success = false;
                return productResults;
            }
            //点位数据
            try
            {
                var pointSql = "select * from [ScenePointTable] where sceneID = @ID";
                // sceneParam is reused here. It supplies @ID for this query, and the @name it also
                // carries is not referenced by this statement.
                var dt=DataBaseHelper.ExecuteDataTable(pointSql, ConnectionStringManager.SCADAConnectionString, sceneParam, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    // -1003 marks a failure reading the stored points, which happens after the
                    // rename has already been saved.
                    productResults.statusCode = "-1003";
                    productResults.success = false;
                    return productResults;
                }
                // IDs are compared as strings. JValue.ToString gives "10" for both the JSON number
                // 10 and the text "10", so either form matches a stored point.
                List<string> ids = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    ids.Add(dr["ID"].ToString());
                }
                var pointJArray = JsonConvert.DeserializeObject<JArray>(pointData);
                // editIDs records every submitted ID, including those of items just inserted, and
                // it drives the delete pass below.
                List<string> editIDs = new List<string>();
                foreach (JToken item in pointJArray)
                {
                    // Every item must have an ID key, because a missing one makes ToString throw
                    // and ends the whole edit in the catch. A new point therefore needs an ID that
                    // is not among this scene's points, such as 0.
                    editIDs.Add((((object)item["ID"]).ToString()));
                    // Only IDs already in this scene count as existing. An ID belonging to another
                    // scene falls to the insert branch, which creates a new point here and leaves
                    // the other scene's point untouched.
                    if (ids.Contains(((object)item["ID"]).ToString()))
                    {
                        //更新
                        var editResult = (ProductResults)EditScenePoint(Convert.ToInt32((object)item["ID"]), ((object)item["name"]).ToString(), ((object)item["viewParam"]).ToString(), ((object)item["jumpTime"]).ToString(), Convert.ToInt32((object)item["isRotate"]), Convert.ToInt32((object)item["isSnow"]), ((object)item["imgUrl"]).ToString(), ((object)item["stationTypeID"]).ToString(),item["layerNames"]==null?"": ((object)item["layerNames"]).ToString(), item["color"] == null ? "" : ((object)item["color"]).ToString(), item["alpha"] == null ? "" : ((object)item["alpha"]).ToString(), item["order"] == null ? 0 : Convert.ToInt32((object)item["order"]), item["baseMapName"] == null ? "" : ((object)item["baseMapName"]).ToString(), item["flowLayerNames"] == null ? "" : ((object)item["flowLayerNames"]).ToString(), item["baseMapOpacity"] == null ? 1 : Convert.ToDouble(item["baseMapOpacity"]));
                        if (!editResult.success)
                        {
                            return editResult;
                        }
                    }
                    else
                    {
                        //不存在新增
                        var addResult = (ProductResults)AddScenePoint(((object)item["name"]).ToString(), ID.ToString(), ((object)item["viewParam"]).ToString(), ((object)item["jumpTime"]).ToString(), Convert.ToInt32((object)item["isRotate"]), Convert.ToInt32((object)item["isSnow"]), ((object)item["imgUrl"]).ToString(), ((object)item["stationTypeID"]).ToString(),item["layerNames"]==null?"": ((object)item["layerNames"]).ToString(), item["color"] == null ? "" : ((object)item["color"]).ToString(), item["alpha"] == null ? "" : ((object)item["alpha"]).ToString(), item["order"] == null ? 0 : Convert.ToInt32((object)item["order"]), item["baseMapName"] == null ? "" : ((object)item["baseMapName"]).ToString(), item["flowLayerNames"] == null ? "" : ((object)item["flowLayerNames"]).ToString(), item["baseMapOpacity"] == null ? 1 : Convert.ToDouble(item["baseMapOpacity"]));
                        if (!addResult.success)
                        {
                            return addResult;
                        }
                    }
                }
                //查看是否有删除
                foreach (var id in ids)
                {
                    if (!editIDs.Contains(id))
                    {
                        //不存在，删除
                        var deleteResult = (ProductResults)DeleteScenePoint(Convert.ToInt32(id));
                        if (!deleteResult.success)
                        {
                            return deleteResult;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Deletes the scene row first and its points second, as two separate statements. If the
        /// second statement fails, the result is -1002, the scene is gone, and its points remain
        /// with the old sceneID.
        /// </summary>
        public static object DeleteScene(int ID)
        {
            var productResults = new ProductResults();
            string errMsg;
            //删除场景
            string sceneSql = @"delete [SceneTable] where ID = @ID";
            SqlParameter[] sceneParam = new SqlParameter[] {
                new SqlParameter("@ID",ID)
            };
            DataBaseHelper.ExecuteNonQuery(sceneSql, ConnectionStringManager.SCADAConnectionString, sceneParam, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                productResults.errMsg = errMsg;
                productResults.statusCode = "-1001";
                productResults.success = false;
                return productResults;
            }
            //删除关联的点位
            SqlParameter[] idParam = new SqlParameter[] {
                new SqlParameter("@ID",ID)
            };
            // Points are matched on sceneID, so every point of the scene is removed, however many
            // there are.
            sceneSql = @"delete [ScenePointTable] where sceneID = @ID";
            DataBaseHelper.ExecuteNonQuery(sceneSql, ConnectionStringManager.SCADAConnectionString, idParam, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                productResults.errMsg = errMsg;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// 修改表结构
        /// </summary>
        public static void AlterTableColumns()
        {
            string errMsg;
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "color", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add color varchar(50)",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "alpha", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add alpha float",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "layerNames", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add layerNames varchar(5000)",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "order", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                // order is a reserved word in T-SQL, so it must be bracketed here and in every
                // statement that uses it.
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add [order] int",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "baseMapName", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add baseMapName varchar(50)",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "flowLayerNames", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add flowLayerNames varchar(200)",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("ScenePointTable", "baseMapOpacity", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table ScenePointTable add baseMapOpacity float",
                    ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
        }

        /// <summary>
        /// 获取场景点位列表
        /// </summary>
        /// <param name="sceneName"></param>
        /// <returns></returns>
        public static object GetScenePointList(string sceneName)
        {
            var result = new ProductResults<ScenePoint>();
            string errMsg;
            string sql = @"SELECT 
                                t1.ID SceneID,t1.Name SceneName,
                                t2.[ID],t2.[SceneID],t2.[Name],t2.[ViewParam],t2.[JumpTime],t2.[StationTypeID],t2.[X],t2.[Y],t2.[Z],t2.[IsRotate],t2.[IsSnow],t2.[HasVideo],
                                t2.[imgUrl],t2.[color],t2.[alpha],t2.[hasArea],t2.[layerNames],isnull(t2.[order],0) [order],t2.baseMapName,t2.flowLayerNames,t2.baseMapOpacity,
                                t3.Name stationTypeName
                           FROM [SceneTable] t1
                           left join [ScenePointTable] t2 on t1.ID = t2.SceneID 
                           left join StationType t3 on t2.stationTypeID = t3.ID ";
            // The parameter is always supplied, even when no where clause refers to it.
            SqlParameter[] param = new SqlParameter[] {
                new SqlParameter("@sceneName",sceneName)
            };
            // The column checks run before the select, which names added columns such as
            // baseMapOpacity.
            AlterTableColumns();
            // The sceneName filter and the order by t2.[order] are added together, so an empty
            // name returns the points of every scene in no set order. Scenes with no points
            // yield one row with null point columns, which is skipped below.
            if (!string.IsNullOrEmpty(sceneName))
            {
                sql += " where t1.Name = @sceneName order by t2.[order]";
            }
            var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, param, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.errMsg = errMsg;
                result.statusCode = "-1001";
                result.success = false;
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // A scene with no points yields one row whose point columns are NULL.
                if (dr["ID"] == DBNull.Value)
                {
                    continue;
                }
                var point = new ScenePoint();
                point.ID = dr["ID"].ToString();
                point.name = dr["Name"].ToString();
                point.sceneID = dr["sceneID"].ToString();
                point.viewParam = dr["viewParam"].ToString();
                // jumpTime, isRotate and isSnow go through Convert without a DBNull check, so
                // every point row must hold values in these three columns. A NULL there throws,
                // and this method has no catch.
                point.jumpTime = Convert.ToDouble(dr["jumpTime"]);
                point.isRotate = Convert.ToInt32(dr["isRotate"]);
                point.isSnow = Convert.ToInt32(dr["isSnow"]);
                point.imgUrl = dr["ImgUrl"].ToString();
                point.stationTypeID = dr["stationTypeID"].ToString();
                point.stationTypeName = dr["stationTypeName"].ToString();
                point.layerNames = dr["layerNames"].ToString();
                point.color = dr["color"].ToString();
                point.alpha = dr["alpha"].ToString();
                // order cannot be NULL here, because the select wraps it in isnull(..., 0).
                point.order = Convert.ToInt32(dr["order"]);
                point.baseMapName = dr["baseMapName"].ToString();
                point.flowLayerNames = dr["flowLayerNames"].ToString();
                // A NULL opacity becomes "" through ToString and is read as 1. That is the same
                // value AddScene and EditScene use when the JSON omits baseMapOpacity.
                point.baseMapOpacity = string.IsNullOrEmpty(dr["baseMapOpacity"].ToString()) ? 1 : Convert.ToDouble(dr["baseMapOpacity"]);
                result.data.Add(point);
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// 添加场景点位
        /// </summary>
        /// <param name="name"></param>
        /// <param name="sceneID"></param>
        /// <param name="viewParam"></param>
        /// <param name="jumpTime"></param>
        /// <param name="isRotate"></param>
        /// <param name="imgUrl"></param>
        /// <param name="stationTypeID"></param>
        /// <param name="layerNames"></param>
        /// <param name="color"></param>
        /// <param name="alpha"></param>
        /// <param name="order"></param>
        /// <param name="baseMapName"></param>
        /// <param name="flowLayerNames"></param>
        /// <param name="baseMapOpacity"></param>
        /// <returns></returns>
        public static object AddScenePoint(string name, string sceneID, string viewParam, string jumpTime,int isRotate,int isSnow, string imgUrl, string stationTypeID,string layerNames,string color,string alpha,int order, string baseMapName, string flowLayerNames,double baseMapOpacity)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                // The parameters are matched to the statement by name, so their order in this list
                // does not matter.
                List<SqlParameter> sqlParams = new List<SqlParameter> {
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
                // The columns are ensured before the insert, because its column list names
                // layerNames, color, alpha, [order], baseMapName, flowLayerNames and
                // baseMapOpacity.
                AlterTableColumns();
                string sql = @"insert into ScenePointTable(name,viewParam,jumpTime,isRotate,IsSnow,imgUrl,sceneID,stationTypeID,layerNames,color,alpha,[order],baseMapName,flowLayerNames,baseMapOpacity) 
                               values(@name,@viewParam,@jumpTime,@isRotate,@IsSnow,@imgUrl,@sceneID,@stationTypeID,@layerNames,@color,@alpha,@order,@baseMapName,@flowLayerNames,@baseMapOpacity)";
                DataBaseHelper.ExecuteNonQuery(sql, ConnectionStringManager.SCADAConnectionString, sqlParams.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// 编辑场景点位
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="name"></param>
        /// <param name="viewParam"></param>
        /// <param name="jumpTime"></param>
        /// <param name="isRotate"></param>
        /// <param name="imgUrl"></param>
        /// <param name="stationTypeID"></param>
        /// <param name="layerNames"></param>
        /// <param name="color"></param>
        /// <param name="alpha"></param>
        /// <param name="order"></param>
        /// <param name="baseMapName"></param>
        /// <param name="flowLayerNames"></param>
        /// <returns></returns>
        public static object EditScenePoint(int ID, string name, string viewParam, string jumpTime, int isRotate, int isSnow, string imgUrl, string stationTypeID, string layerNames, string color, string alpha, int order, string baseMapName, string flowLayerNames, double baseMapOpacity)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                List<SqlParameter> sqlParams = new List<SqlParameter> {
                    new SqlParameter("@name",name),
                    new SqlParameter("@viewParam", viewParam),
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
                string sql = @"update ScenePointTable
                               set name = @name,
                                    viewParam = @viewParam,
                                    jumpTime = @jumpTime,
                                    isRotate = @isRotate,
                                    isSnow = @isSnow,
                                    imgUrl = @imgUrl,
                                    stationTypeID = @stationTypeID,
                                    layerNames = @layerNames,
                                    color = @color,
                                    alpha = @alpha,
                                    [order] = @order,
                                    [baseMapName] = @baseMapName,
                                    flowLayerNames=@flowLayerNames,
                                    baseMapOpacity=@baseMapOpacity
                               where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams.ToArray(), out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Removes one point by ID. EditScene calls it for stored points that are missing from the
        /// submitted array.
        /// </summary>
        public static object DeleteScenePoint(int ID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };

                string sql = @"delete ScenePointTable where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }
        #endregion

        #region 力学传感器、管网

        /// <summary>
        /// Saves a station's coordinates and insideViewParam, after making sure the Station table
        /// has the columns the update names. Each step has its own status code: -1001 adding z,
        /// -1002 changing z, -1003 adding insideViewParam, -1004 the update itself and -1006 any
        /// exception. A caller can therefore tell which step stopped the call.
        /// </summary>
        public static ProductResults UpdateStationPosition(string ID, string x, string y, string z,string insideViewParam)
        {
            var result = new ProductResults();
            try
            {
                string errMsg;
                if (!DataBaseHelper.ExistColumn("Station", "z", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("alter table Station add z float", ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.errMsg = errMsg;
                        result.statusCode = "-1001";
                        result.success = false;
                        return result;
                    }
                }
                else
                {
                    // When z already exists, its type is set to float on every call, before the
                    // update runs. If that change fails, the position is not saved.
                    DataBaseHelper.ExecuteNonQuery("alter table Station alter column z float", ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.errMsg = errMsg;
                        result.statusCode = "-1002";
                        result.success = false;
                        return result;
                    }
                }
                if (!DataBaseHelper.ExistColumn("Station", "insideViewParam", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("alter table Station add insideViewParam varchar(500)", ConnectionStringManager.SCADAConnectionString, out errMsg);
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.errMsg = errMsg;
                        result.statusCode = "-1003";
                        result.success = false;
                        return result;
                    }
                }
                SqlParameter[] param = new SqlParameter[]{
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@X",x),
                    new SqlParameter("@Y", y),
                    new SqlParameter("@Z",z),
                    new SqlParameter("@insideViewParam",insideViewParam)
                };
                // X, Y and Z are bound as strings and converted by the database to the column
                // types.
                string sql = "update Station set X=@X,Y=@Y,Z=@Z,insideViewParam=@insideViewParam where ID=@ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1004";
                    result.success = false;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1006";
                result.success = false;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// Adds float columns x, y and z to Sensor when they are missing, leaving existing ones
        /// untouched. Failures are not returned; a failed add shows up when the following update
        /// names the column.
        /// </summary>
        public static void AlterSensorTableColumns()
        {
            string errMsg;
            if (!DataBaseHelper.ExistColumn("Sensor", "x", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table Sensor add x float", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("Sensor", "y", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table Sensor add y float", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistColumn("Sensor", "z", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                DataBaseHelper.ExecuteNonQuery("alter table Sensor add z float", ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
        }

        /// <summary>
        /// Ensures the coordinate columns exist, then writes them for the sensor with this ID. An
        /// update error gives -1005 and an exception gives -1006.
        /// </summary>
        public static ProductResults UpdateSensorPosition(string ID, string x, string y, string z)
        {
            var result = new ProductResults();
            try
            {
                AlterSensorTableColumns();
                string errMsg;
                SqlParameter[] param = new SqlParameter[]{
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@X",x),
                    new SqlParameter("@Y", y),
                    new SqlParameter("@Z",z)
                };
                string sql = "update Sensor set X=@X,Y=@Y,Z=@Z where ID=@ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1005";
                    result.success = false;
                    return result;
                }
            }
            catch (Exception ex)
            {
                result.errMsg = ex.Message;
                result.statusCode = "-1006";
                result.success = false;
                return result;
            }
            result.success = true;
            return result;
        }

        /// <summary>
        /// Creates SensorDivision, PipeLineData and StructureData when they are absent. For an
        /// existing SensorDivision it adds whichever of endPoints, panelHeight, heightOffset and
        /// followCamera are missing. Only SensorDivision gets column checks, so an existing
        /// PipeLineData or StructureData is left as found. GetSensorDivision, EditSensorDivision
        /// and GetStructureData call it first; DeleteSensorDivision, SetStructureData and
        /// DeleteStructureData do not, so they need the tables to exist already.
        /// </summary>
        public static void CreateTable()
        {
            string errMsg;
            if (!DataBaseHelper.ExistTable("SensorDivision", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                // ID is an identity primary key starting at 1, so inserts leave it out and the
                // database assigns it.
                string ddSensorDivisionSql = @"CREATE TABLE [dbo].[SensorDivision](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [Name] [varchar](100) NULL,
	                            [StationID] [int] NULL,
	                            [endPoints] [varchar](200) NULL,
	                            [panelHeight] float NULL,
	                            [heightOffset] float NULL,
	                            [followCamera] int NULL,
	                            [SensorIDs] [varchar](500) NULL,
                             CONSTRAINT [PK_SensorDivision] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                // The DDL returns no rows; ExecuteScalar is called only to run it, and its errMsg
                // is not checked.
                DataBaseHelper.ExecuteScalar(ddSensorDivisionSql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            else
            {
                // Each column is checked separately, so an existing table lacking any of these
                // four columns gains only the missing ones, matching the CREATE layout above.
                if (!DataBaseHelper.ExistColumn("SensorDivision", "endPoints", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("alter table SensorDivision add endPoints varchar(200)", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                if (!DataBaseHelper.ExistColumn("SensorDivision", "panelHeight", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("alter table SensorDivision add panelHeight float", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                if (!DataBaseHelper.ExistColumn("SensorDivision", "heightOffset", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("alter table SensorDivision add heightOffset float", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
                if (!DataBaseHelper.ExistColumn("SensorDivision", "followCamera", ConnectionStringManager.SCADAConnectionString, out errMsg))
                {
                    DataBaseHelper.ExecuteNonQuery("alter table SensorDivision add followCamera int", ConnectionStringManager.SCADAConnectionString, out errMsg);
                }
            }

            if (!DataBaseHelper.ExistTable("PipeLineData", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                // positions uses varchar(max), so its length is not bounded by the column.
                string pipeLineDataSql = @"CREATE TABLE [dbo].[PipeLineData](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [Name] [varchar](100) NULL,
	                            [positions] [varchar](max) NULL,
	                            [type] [varchar](100) NULL,
	                            [sensorID] [varchar](100) NULL,
	                            [heightOffset] float NULL,
                             CONSTRAINT [PK_PipeLineData] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(pipeLineDataSql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
            if (!DataBaseHelper.ExistTable("StructureData", ConnectionStringManager.SCADAConnectionString, out errMsg))
            {
                // rooms holds JSON text that GetStructureData parses into an array.
                string structureDataSql = @"CREATE TABLE [dbo].[StructureData](
	                            [ID] [int] IDENTITY(1,1) NOT NULL,
	                            [structureName] [varchar](500) NULL,
	                            [structureView] [varchar](500) NULL,
	                            [structurePosition] [varchar](500) NULL,
	                            [stationID] int NULL,
	                            [rooms] [varchar](max) NULL,
                             CONSTRAINT [PK_StructureData] PRIMARY KEY CLUSTERED 
                            (
	                            [ID] ASC
                            )WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
                            ) ON [PRIMARY]";
                DataBaseHelper.ExecuteScalar(structureDataSql, ConnectionStringManager.SCADAConnectionString, out errMsg);
            }
        }

        /// <summary>
        /// 获取监测区域数据
        /// </summary>
        /// <returns></returns>
        public static object GetSensorDivision(string stationID)
        {
            var result = new ProductResults<SensorDivision>();
            try
            {
                // Makes sure the table and its columns exist before the select names them.
                CreateTable();
                string errMsg;
                // The where clause is added only when stationID has a value, but the parameter is
                // always passed. A parameter that the text does not reference is accepted and has
                // no effect.
                string sql = "select * from SensorDivision " + (string.IsNullOrEmpty(stationID) ? "" : " where StationID = @StationID") + " order by StationID";
                SqlParameter[] param = new SqlParameter[] { new SqlParameter("@stationID", stationID) };
                var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1001";
                    result.success = false;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    // Numeric columns are returned as text, so a NULL becomes "".
                    SensorDivision item = new SensorDivision();
                    item.ID = dr["ID"].ToString();
                    item.name = dr["name"].ToString();
                    item.followCamera = dr["followCamera"].ToString();
                    item.heightOffset = dr["heightOffset"].ToString();
                    item.panelHeight = dr["panelHeight"].ToString();
                    item.endPoints = JsonConvert.DeserializeObject<List<Point>>(dr["endPoints"].ToString());
                    item.stationID = dr["stationID"].ToString();
                    item.sensorIDs =dr["sensorIDs"].ToString();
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

        public static ProductResults EditSensorDivision(string ID,string stationID, string name, string endPoints,double panelHeight, double heightOffset, string followCamera,string sensorIDs)
        {
            var result = new ProductResults();
            try
            {
                CreateTable();
                string errMsg,sql;
                SqlParameter[] param = new SqlParameter[]{
                    new SqlParameter("@stationID",stationID),
                    new SqlParameter("@endPoints", endPoints),
                    new SqlParameter("@panelHeight",panelHeight),
                    new SqlParameter("@heightOffset",heightOffset),
                    new SqlParameter("@followCamera", followCamera),
                    new SqlParameter("@name",name),
                    new SqlParameter("@sensorIDs",sensorIDs),
                    new SqlParameter("@ID",ID)
                };
                // An empty ID means a new row. The database assigns the identity, and it is not
                // returned.
                if (string.IsNullOrEmpty(ID))
                {
                    sql = "insert into SensorDivision(stationID,name,endPoints,panelHeight,heightOffset,followCamera,sensorIDs) values(@stationID,@name,@endPoints,@panelHeight,@heightOffset,@followCamera,@sensorIDs)";
                }
                else
                {
                    sql = "update SensorDivision set stationID=@stationID,name=@name,endPoints=@endPoints,heightOffset=@heightOffset,panelHeight=@panelHeight,followCamera=@followCamera,sensorIDs=@sensorIDs where ID = @ID";
                }
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, param, out errMsg);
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
        /// Deletes one division by ID. It does not call CreateTable, so the table must already
        /// exist.
        /// </summary>
        public static object DeleteSensorDivision(string ID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };
                string sql = @"delete SensorDivision where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// 设置管网数据
        /// </summary>
        /// <returns></returns>
        public static object SetStructureData(string ID,string stationID,string structureName,string structureView, string structurePosition,string rooms)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg;
                string sql;
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@structureName",structureName),
                    new SqlParameter("@structurePosition",structurePosition),
                    new SqlParameter("@structureView",structureView),
                    new SqlParameter("@ID",ID),
                    new SqlParameter("@stationID",stationID),
                    new SqlParameter("@rooms",rooms)
                };
                if (string.IsNullOrEmpty(ID))
                {
                    // SCOPE_IDENTITY is selected after the insert, so the scalar holds the new ID
                    // in this branch; the update branch yields no scalar.
                    sql = @"insert into StructureData(structureName,structurePosition,structureView,stationID,rooms) values(@structureName,@structurePosition,@structureView,@stationID,@rooms);select SCOPE_IDENTITY();";
                }
                else
                {
                    sql = @"update StructureData set structureName=@structureName,structurePosition=@structurePosition,structureView=@structureView,stationID=@stationID,rooms=@rooms where ID = @ID";
                }
                var data = DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1003";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// Deletes one structure row by ID. An ID that does not exist still returns success.
        /// </summary>
        public static object DeleteStructureData(string ID)
        {
            var productResults = new ProductResults();
            try
            {
                string errMsg = "";
                SqlParameter[] sqlParams = new SqlParameter[] {
                    new SqlParameter("@ID",ID)
                };
                string sql = @"delete StructureData where ID = @ID";
                DataBaseHelper.ExecuteScalar(sql, ConnectionStringManager.SCADAConnectionString, sqlParams, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    productResults.errMsg = errMsg;
                    productResults.statusCode = "-1001";
                    productResults.success = false;
                    return productResults;
                }
            }
            catch (Exception ex)
            {
                productResults.errMsg = ex.Message;
                productResults.statusCode = "-1002";
                productResults.success = false;
                return productResults;
            }
            productResults.success = true;
            return productResults;
        }

        /// <summary>
        /// 获取管网数据
        /// </summary>
        /// <returns></returns>
        public static object GetStructureData(string stationID)
        {
            var result = new ProductResults<JObject>();
            try
            {
                CreateTable();
                string errMsg;
                SqlParameter[] param = new SqlParameter[] { new SqlParameter("@stationID", stationID) };
                // where 1=1 lets the optional condition be appended with " and".
                string sql = "select * from StructureData where 1=1 " + (string.IsNullOrEmpty(stationID) ? "" : " and stationID = @stationID");
                var dt = DataBaseHelper.ExecuteDataTable(sql, ConnectionStringManager.SCADAConnectionString, param, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    result.errMsg = errMsg;
                    result.statusCode = "-1001";
                    result.success = false;
                    return result;
                }
                foreach (DataRow dr in dt.Rows)
                {
                    JObject item = new JObject();
                    item["ID"] = dr["ID"].ToString();
                    item["structureName"] = dr["structureName"].ToString();
                    item["structurePosition"] = dr["structurePosition"].ToString();
                    item["structureView"] = dr["structureView"].ToString();
                    item["stationID"] = dr["stationID"].ToString();
                    // An empty rooms column yields an empty array instead of an attempt to parse
                    // "", so every item has an array under rooms.
                    JArray rooms = new JArray();
                    string s = dr["rooms"].ToString();
                    if (!string.IsNullOrEmpty(s))
                    {
                        // Text that is not a JSON array throws here, and the whole call then
                        // returns -1002.
                        rooms = JsonConvert.DeserializeObject<JArray>(s);
                    }
                    item["rooms"] = rooms;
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
        #endregion
    }
}
