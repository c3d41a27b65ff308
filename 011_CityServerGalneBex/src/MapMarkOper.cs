/*
 * Keeps user map marks in the WebMapMarkTBL table of the workflow database and serves them as JSON
 * web responses. Each web entry point first calls CheckDB to create the table if needed, then
 * MakeSureFieldExist to add the symbol and permission columns, which the created table lacks,
 * before running parameterized SQL. AddMapMark2 inserts one mark. GetMapMarkList2 reads marks
 * joined with FLOW_USERS, filters them by visibility, author and keyword in SQL, then by area in
 * memory through isRange. MapMarkMove rewrites the stored geometry of older marks in one
 * transaction.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.ServiceModel.Web;
using System.ServiceModel.Channels;
using Newtonsoft.Json;
using CityServer.DMA;
using System.Data.Common;
using System.Web;

namespace CityServer.GalneBex
{
    public class MapMarkOper
    {
        ///<summary>
        ///检查是否初始化，没初始化则进行
        ///</summary>
        private void CheckDB()
        {
            // The table count is 0 or 1, and only 0 leads to CREATE, so repeated calls do nothing
            // once the table exists.
            using (var conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();

                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "select COUNT(*) from dbo.sysobjects where id=OBJECT_ID(N'[dbo].[WebMapMarkTBL]') and OBJECTPROPERTY(id,N'IsUserTable')=1";

                    if (int.Parse(cmd.ExecuteScalar().ToString()) == 0)
                    {
                        // The created table has no symbol or permission column, so any SQL that
                        // names them must run after MakeSureFieldExist.
                        cmd.CommandText = @"CREATE TABLE WebMapMarkTBL(
                                            id int IDENTITY(1,1),
                                            markName varchar(50),
                                            geometry varchar(5000),
                                            geometryType varchar(50),
                                            gonghao varchar(50),
                                            ctreateTime bigint
                                         )";
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }


        /// <summary>
        /// Adds the column only when syscolumns has no row for that table and name, so calling it
        /// again with the same arguments does nothing.
        /// </summary>
        public void MakeSureFieldExist(string connStr, string tableName, string fieldName, string dataType)
        {
            string strSql = "select count(*) from syscolumns where id =object_id(@tableName) and name=@fieldName";
            // Table names, column names and types cannot be SQL parameters, so they are formatted
            // in; for example, (WebMapMarkTBL, symbol, nvarchar(255)) gives "alter table
            // WebMapMarkTBL add symbol nvarchar(255)".
            string strAlter = "alter table {0} add {1} {2}";

            using (var conn = new SqlConnection(connStr))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = strSql;
                    cmd.Parameters.AddWithValue("@tableName", (object)tableName ?? string.Empty);
                    cmd.Parameters.AddWithValue("@fieldName", (object)fieldName ?? string.Empty);
                    if (int.Parse(cmd.ExecuteScalar().ToString()) == 0)
                    {
                        // Drops the lookup parameters so the ALTER command carries none of them.
                        cmd.Parameters.Clear();
                        cmd.CommandText = string.Format(strAlter, tableName, fieldName, dataType);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>
        /// Returns a JSON fault when gonghao or markName is null or empty, checked before
        /// URL-decoding. Otherwise it inserts one row and returns JSON success. Null geometry,
        /// geometryType, symbol or permission values are stored as empty strings.
        /// </summary>
        public Message AddMapMark2(string gonghao, string markName, string geometry, string geometryType,string symbol,string permission)
        {
            CheckDB();
            if (string.IsNullOrEmpty(gonghao) || string.IsNullOrEmpty(markName))
            {
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONFault("添加失败，信息不完整"), "application/json; charset=utf-8");
            }
            else
            {
                // These must run before the insert, because its column list names symbol and
                // permission.
                MakeSureFieldExist(ConnectionStringManager.WorkflowConnectionString, "WebMapMarkTBL", "symbol", "nvarchar(255)");
                MakeSureFieldExist(ConnectionStringManager.WorkflowConnectionString, "WebMapMarkTBL", "permission", "nvarchar(255)");
                //中文转码
                gonghao = HttpUtility.UrlDecode(gonghao); //URL解码
                // Only gonghao and markName are URL-decoded, so "a%20b" is stored as "a b". The
                // other values are stored exactly as received.
                markName = HttpUtility.UrlDecode(markName); //URL解码

                string insertSql = "insert into WebMapMarkTBL(markName, geometry, geometryType, gonghao, ctreateTime, symbol,permission) " +
                    "values (@markName,@geometry,@geometryType,@gonghao,@ctreateTime,@symbol,@permission)";
                using (var conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
                {
                    conn.Open();
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.CommandText = insertSql;
                        cmd.Parameters.AddWithValue("@markName", (object)markName ?? string.Empty);
                        cmd.Parameters.AddWithValue("@geometry", (object)geometry ?? string.Empty);
                        cmd.Parameters.AddWithValue("@geometryType", (object)geometryType ?? string.Empty);
                        cmd.Parameters.AddWithValue("@gonghao", (object)gonghao ?? string.Empty);
                        // The creation time is the number Utils.ToMilliseconds1970 returns for
                        // local DateTime.Now. GetMapMarkList2 parses it as a double, and
                        // MapMarkMove compares it with its cutoff.
                        cmd.Parameters.AddWithValue("@ctreateTime", Utils.ToMilliseconds1970(DateTime.Now));
                        cmd.Parameters.AddWithValue("@symbol", (object)symbol ?? string.Empty);
                        cmd.Parameters.AddWithValue("@permission", (object)permission ?? string.Empty);
                        cmd.ExecuteNonQuery();
                    }
                }
                return WebOperationContext.Current.CreateTextResponse(Utils.ToJSONSuccess("添加成功"), "application/json; charset=utf-8");
            }
        }


        public Message GetMapMarkList2(string userName, string gonghao, string keyWords, string geometry, string geometryType)
        {
            CheckDB();
            MakeSureFieldExist(ConnectionStringManager.WorkflowConnectionString, "WebMapMarkTBL", "symbol", "nvarchar(255)");
            MakeSureFieldExist(ConnectionStringManager.WorkflowConnectionString, "WebMapMarkTBL", "permission", "nvarchar(255)");
            if (!string.IsNullOrEmpty(gonghao))
            {
                gonghao = HttpUtility.UrlDecode(gonghao); //URL解码
            }

            if (!string.IsNullOrEmpty(keyWords))
            {
                keyWords = HttpUtility.UrlDecode(keyWords); //URL解码
            }

            // An envelope is turned into a four-corner ring JSON that isRange can test against;
            // for example, xmin 0, ymin 0, xmax 10, ymax 5 gives rings
            // [[[0,0],[10,0],[10,5],[0,5]]].
            if (geometryType == "civGeometryEnvelope")
            {
                Extent ext = JsonConvert.DeserializeObject<Extent>(geometry);
                geometry = "{\"rings\":[[[" + ext.xmin + "," + ext.ymin + "],[" + ext.xmax + "," + ext.ymin + "],[" + ext.xmax + "," + ext.ymax + "],[" + ext.xmin + "," + ext.ymax + "]]]}";
            }

            List<MapMark> mapMarks = new List<MapMark>();
            using (var conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (var cmd = conn.CreateCommand())
                {
                    // This is an inner join on gonghao = 工号, so a mark whose gonghao has no
                    // FLOW_USERS row is never returned.
                    cmd.CommandText = @"select t1.id, t1.markName, t1.geometry, t1.geometryType, t1.gonghao, t2.名称, t1.ctreateTime, t1.symbol 
                                                        from WebMapMarkTBL t1, FLOW_USERS t2 where t1.gonghao = t2.工号 ";
                    // Apart from "admin", a caller sees only marks whose permission is 公有 or whose
                    // gonghao equals the userName passed in.
                    if(userName!="admin")
                    {
                        cmd.CommandText += " and (permission = '公有' or gonghao = @userName)";
                        cmd.Parameters.AddWithValue("@userName", (object)userName ?? string.Empty);
                    }
                    if (!string.IsNullOrWhiteSpace(gonghao))
                    {
                        cmd.CommandText += " and  t1.gonghao = @gonghao";
                        cmd.Parameters.AddWithValue("@gonghao", gonghao);
                    }
                    if (!string.IsNullOrWhiteSpace(keyWords))
                    {
                        cmd.CommandText += " and t1.markName like @keyWords";
                        // The keyword is wrapped in % wildcards, so it matches anywhere in
                        // markName; "pipe" matches "old pipe 2".
                        cmd.Parameters.AddWithValue("@keyWords", "%" + keyWords + "%");
                    }

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            MapMark point = new MapMark()
                            {
                                id = int.Parse(reader["id"].ToString()),
                                name = reader["markName"].ToString(),
                                author = reader["名称"].ToString(),
                                gonghao = reader["gonghao"].ToString(),
                                createTime = double.Parse(reader["ctreateTime"].ToString()),
                                geometry = Geometry.fromJSON(reader["geometry"].ToString()),
                                geometryType = reader["geometryType"].ToString(),
                                symbol = reader["symbol"].ToString()
                            };


                            // The area filter applies only when both the geometryType and geometry
                            // arguments are non-blank. Which test runs is chosen by the mark's own
                            // stored type, not by the argument.
                            if (!string.IsNullOrWhiteSpace(geometryType) && !string.IsNullOrWhiteSpace(geometry))
                            {
                                if (isRange(point.geometry, point.geometryType, geometry))
                                {
                                    mapMarks.Add(point);
                                }
                            }
                            else
                            {
                                mapMarks.Add(point);
                            }

                        }
                    }
                }
            }

            // When nothing matches, the body is an empty JSON array.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(mapMarks), "application/json; charset=utf-8");
        }

        /// <summary>
        /// Tests vertices only. A point must lie inside the polygon given as JSON. A polyline or
        /// polygon needs at least one vertex of its first path or ring inside. Any other type gives
        /// false, so such marks drop out whenever the area filter is on.
        /// </summary>
        public bool isRange(Geometry mapMarkGeometry,string geometryType, string geometry)
        {
            bool result = false; 
            if (geometryType == "civGeometryPoint") //点数据
            {
                MapPoint mapPoint = mapMarkGeometry as MapPoint;
                //判断mapPoint是否在geometry范围内
                result = BaseQuery.IsPtInPoly(geometry, mapPoint.x, mapPoint.y);
            }
            else if (geometryType == "civGeometryPolyline")
            {
                Polyline polyline = mapMarkGeometry as Polyline;
                //折线判断是否相交
                foreach (List<double> line in polyline.paths[0])
                {
                    // Each vertex is [x, y], and the loop stops at the first vertex found inside.
                    if (BaseQuery.IsPtInPoly(geometry, line[0], line[1])) 
                    {
                        result = true;
                        break;
                    }
                }
            }
            else if (geometryType == "civGeometryPolygon")
            {
                Polygon polygon = mapMarkGeometry as Polygon;
                //多边形判断是否相交
                foreach (List<double> line in polygon.rings[0])
                {
                    if (BaseQuery.IsPtInPoly(geometry, line[0], line[1]))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }


        public void MapMarkMove(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Only marks with ctreateTime at or before this fixed cutoff are moved.
            double staticMillisecond = Utils.ToMilliseconds1970(new DateTime(2022, 3, 27, 23, 59, 59));
            string strSql = "";
            string strSql1 = "select * from WebMapMarkTBL where ctreateTime <= " + staticMillisecond;
            DataTable dt = DataBaseHelper.ExecuteDataTable(strSql1, out errMsg);
            // ExecuteDataTable reports failure through errMsg, and nothing is updated in that
            // case.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "EX1001";
                errMsg = "获取地图标记信息失败：" + errMsg;
                return;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // Each row gets one UPDATE with a {0} slot, which is later filled with the JSON
                // geometry; single quotes are doubled to stay inside the SQL literal.
                strSql1 = "update WebMapMarkTBL set geometry = '{0}' where id = " + DBTool.ToInt(dr["id"]) + ";";
                string mapGeometryType = DBTool.ToString(dr["geometryType"]);

                Geometry geometry = Geometry.fromJSON(dr["geometry"].ToString());
                if (mapGeometryType == "civGeometryPoint") //点数据
                {
                    MapPoint mapPoint = geometry as MapPoint;

                    // Only x changes; for example, x 12000 becomes 512000, and y is left as it is.
                    mapPoint.x += 500000;
                    strSql1 = string.Format(strSql1, JsonConvert.SerializeObject(mapPoint).Replace("'", "''"));
                }
                else if (mapGeometryType == "civGeometryPolyline")
                {
                    Polyline polyline = geometry as Polyline;

                    // Only the vertices of the first path are shifted, and any other paths keep
                    // their x values.
                    foreach (List<double> line in polyline.paths[0])
                    {
                        line[0] += 500000;
                    }
                    strSql1 = string.Format(strSql1, JsonConvert.SerializeObject(polyline).Replace("'", "''"));
                }
                else if (mapGeometryType == "civGeometryPolygon")
                {
                    Polygon polygon = geometry as Polygon;

                    foreach (List<double> line in polygon.rings[0])
                    {
                        line[0] += 500000;
                    }
                    strSql1 = string.Format(strSql1, JsonConvert.SerializeObject(polygon).Replace("'", "''"));
                }
                else
                {
                    // Other types are written back unchanged, so every row read still adds exactly
                    // one UPDATE. The commit check depends on this.
                    strSql1 = string.Format(strSql1, dr["geometry"].ToString().Replace("'", "''"));
                }

                // All updates are joined into one batch and sent in a single command.
                strSql += strSql1;
            }
            using (var conn = new SqlConnection(ConnectionStringManager.WorkflowConnectionString))
            {
                conn.Open();
                using (SqlTransaction trans = conn.BeginTransaction())
                {
                    using (var cmd = conn.CreateCommand())
                    {
                        cmd.Transaction = trans;
                        cmd.CommandText = strSql;
                        try
                        {
                            // Commits only when the affected-row total equals the number of rows
                            // read, for example 3 read and 3 updated. Otherwise nothing is
                            // committed, and disposing the transaction rolls it back.
                            if (cmd.ExecuteNonQuery() == dt.Rows.Count)  //保证所有的都执行成功
                            {
                                trans.Commit();
                            }
                        }
                        catch (Exception e)
                        {
                            // Any exception from the batch undoes every update and reports the
                            // message.
                            statusCode = "EX1001";
                            errMsg = "平移失败:" + e.Message;
                            trans.Rollback();
                        }
                    }
                }
            }
        }
    }
}
