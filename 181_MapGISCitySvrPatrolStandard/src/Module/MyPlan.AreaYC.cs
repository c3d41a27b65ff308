/*
 * Maintains patrol data in a SQL database and an external place-name service. GisGatherOperLocName
 * reads a project's report rows for one layer and sends each edit or addition to the place-name
 * service at the configured MapServerName URL, collecting per-row failures into one message.
 * FetchAreaList_YC returns the active areas whose station list matches a group the user belongs
 * to, with each area's key points packed into delimited strings. EditAreaInfo_YC and AddNewArea_YC
 * parse a URL-encoded form body, reject a duplicate active name, compute the area from the polygon
 * text, write the area row and then sync its key-point rows, which need the area's ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Web;
using System.Xml.Serialization;
using Robot;
using System.Text;
using System.IO;
using TelnoDex;
using System.Configuration;
using CityServer.LogManager;
using CityWorkFlow;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        #region 勘误
        /// <summary>
        /// 将勘误操作进行地名库维护
        /// </summary>
        /// <param name="projectID"></param>
        /// <returns></returns>
        public static ResultWithoutData GisGatherOperLocName(string projectID)
        {
            // Every path returns this object; failures are recorded through Exception rather than
            // thrown to the caller.
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                string errMsg = "";
                // Only this project's rows on the place-name layer are read. errMsg later collects
                // per-row failures, so it must start empty.
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(string.Format("select * from [CIV_PATROL_ATT_REPORT] where [ProjectID]='{0}' and [LayerName]='地名库'", EscapeSqlLiteral(projectID)), out errMsg);

                // A query error stops the method before any service call, and the outer catch
                // turns the exception into the result.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception("地名库操作失败");
                }
                // Base URL of the place-name service, passed to every EditLocName and AddLocName
                // call.
                string url = System.Configuration.ConfigurationManager.AppSettings["MapServerName"];
                if (string.IsNullOrEmpty(url))
                {
                    throw new Exception("MapServerName未配置");
                }
                // A null table skips the loop and reaches result.Exception with an empty message.
                if (table != null)
                {
                    // No matching rows counts as success, and nothing is sent.
                    if (table.Rows.Count == 0)
                    {
                        result.Success();
                        return result;
                    }
                    foreach (DataRow dr in table.Rows)
                    {
                        // The per-row try lets one bad row (unparsable coordinates, missing parts,
                        // a failed service call) add to errMsg without stopping the remaining
                        // rows.
                        try
                        {
                            // Rows whose Operation is the edit value update an existing feature.
                            // Any other operation is treated as an addition.
                            if (System.Convert.ToString(dr["Operation"]).Equals("编辑"))
                            {
                                // FieldValue identifies the feature to edit. Rows without it are
                                // skipped and record no error.
                                string fid = System.Convert.ToString(dr["FieldValue"]);
                                if (string.IsNullOrEmpty(fid))
                                {
                                    continue;
                                }
                                // Attributes are stored as key:value text, so index 1 is the name.
                                // Geometry is stored as x,y text.
                                string[] newAtt = System.Convert.ToString(dr["NewAtt"]).Split(':');
                                string[] oldAtt = System.Convert.ToString(dr["OldAtt"]).Split(':');
                                //名称改变
                                bool isAttChg = (oldAtt != null && oldAtt.Length >= 2 && oldAtt[1] != null) && (newAtt != null && newAtt.Length > 1 && newAtt[1] != null && !oldAtt[1].Equals(newAtt[1]));
                                // isAttChg needs a name on both sides and a difference. For
                                // example, OldAtt 'name:A' with NewAtt 'name:B' gives true, while
                                // a NewAtt without a colon gives false.
                                string[] newGeom = System.Convert.ToString(dr["NewGeom"]).Split(',');
                                string[] oldGeom = System.Convert.ToString(dr["OldGeom"]).Split(',');
                                //坐标改变
                                bool isGeomChg = oldGeom.Length < 2 || !oldGeom[0].Equals(newGeom[0]) || !oldGeom[1].Equals(newGeom[1]);
                                // isGeomChg is also true when OldGeom has fewer than two parts.
                                // Only the x and y parts are compared, so OldGeom '10,20' with
                                // NewGeom '10,21' counts as moved.
                                if (isAttChg || isGeomChg)
                                {
                                    // Name changed and position unchanged: the new name is sent at
                                    // the old coordinates.
                                    if (isAttChg && !isGeomChg)
                                    {
                                        StatusEx se = EditLocName(url, fid, newAtt[1], System.Convert.ToDouble(oldGeom[0]), System.Convert.ToDouble(oldGeom[1]), -5, -5, -1);
                                        // Any status code other than 0000 becomes an exception, so
                                        // this row's failure lands in errMsg.
                                        if (!se.statusCode.Equals("0000"))
                                            throw new Exception("调用修改地名库失败：" + (se.errMsg));
                                    }
                                    else if (isAttChg && isGeomChg)
                                    {
                                        // Name and position both changed: the new name is sent at
                                        // the new coordinates.
                                        StatusEx se = EditLocName(url, fid, newAtt[1], System.Convert.ToDouble(newGeom[0]), System.Convert.ToDouble(newGeom[1]), -5, -5, -1);
                                        if (!se.statusCode.Equals("0000"))
                                            throw new Exception("调用修改地名库失败：" + (se.errMsg));
                                    }
                                    else
                                    {
                                        // Only the position changed: the old name is kept and the
                                        // new coordinates are sent.
                                        StatusEx se = EditLocName(url, fid, oldAtt[1], System.Convert.ToDouble(newGeom[0]), System.Convert.ToDouble(newGeom[1]), -5, -5, -1);
                                        if (!se.statusCode.Equals("0000"))
                                            throw new Exception("调用修改地名库失败：" + (se.errMsg));
                                    }
                                }

                            }
                            else
                            {
                                // An addition needs a non-empty name after the colon. Rows without
                                // one are skipped without error.
                                string newAtt = System.Convert.ToString(dr["NewAtt"]);
                                string[] att = newAtt.Split(':');
                                string name;
                                if (att != null && att.Length >= 2 && !string.IsNullOrEmpty(name = att[1]))
                                {
                                    string newGeom = System.Convert.ToString(dr["NewGeom"]);
                                    string[] geom = newGeom.Split(',');
                                    // Coordinates come from the first two comma-separated parts of
                                    // NewGeom. A missing or non-numeric part throws, and the
                                    // failure is recorded for this row only.
                                    StatusEx se = AddLocName(url, name, System.Convert.ToDouble(geom[0]), System.Convert.ToDouble(geom[1]), 5, 5, 0);
                                    if (!se.statusCode.Equals("0000"))
                                        throw new Exception("调用新增地名库失败：" + (se.errMsg));
                                }


                            }

                        }
                        catch (Exception ex)
                        {

                            // Messages are appended with no separator, so several failures run
                            // together in one string.
                            errMsg += ex.Message;

                        }
                    }
                    // The result is a success only if no row failed. Otherwise the combined
                    // messages go into the result below.
                    if (string.IsNullOrEmpty(errMsg))
                    {
                        result.Success();
                        return result;
                    }
                }
                result.Exception(new Exception(errMsg));
                return result;
            }
            catch (Exception ex)
            {
                result.Exception(ex);
                return result;
            }
        }

        #endregion

        #region 区域管理
        /// <summary>
        /// 获取区域信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="areaType"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.AreaInfo> FetchAreaList_YC(string userID, string areaType)
        {
            ResultsEx<Entity.AreaInfo> result = new ResultsEx<Entity.AreaInfo>();
            try
            {
                string errMsg = "";
                // The CTE t groups key points by area: the FOR XML PATH subqueries join each
                // area's Geometry values with '|' and its IDs with ',', and STUFF removes the
                // leading delimiter, so points 7 and 9 give PointIDs '7,9'. The main query keeps
                // active areas whose comma-wrapped station list contains the name of a type-2
                // group that the user belongs to through FLOW_USER_ROLE. The left join leaves
                // Points and PointIDs null for areas without key points.
                string where = $@"with t as(select distinct stuff((select '|'+Geometry from CIV_PATROL_KEYPOINT a where a.AreaID=b.AreaID for xml path('')),1,1,'') as Geometry,stuff((select ','+convert(varchar,ID) from CIV_PATROL_KEYPOINT a where a.AreaID=b.AreaID for xml path('')),1,1,'') as PointIDs, AreaID,AreaName from CIV_PATROL_KEYPOINT b)
                                                                select distinct areas.ID,areas.Name,areas.PathPolygon,areas.AreaPolygon,areas.AreaType,areas.station,areas.UserIDs,areas.UserNames,areas.ParentID,areas.IsExist,areas.fillColor,areas.fillAlpha,areas.Area,users.用户ID,point.Geometry as Points,point.PointIDs
                                                                from CIV_PATROL_AREA areas
                                                                join FLOW_GROUPS groups on areas.station like '%,'+groups.名称+',%' and groups.类型 = 2 and areas.IsExist = 1
                                                                join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID
                                                                join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = '{EscapeSqlLiteral(userID)}'
                                                                left join t point on areas.ID=point.AreaID";
                // The optional filter is appended after the joins, so it applies to the whole
                // joined result.
                if (!string.IsNullOrEmpty(areaType))
                {
                    where += $@" where AreaType = '{EscapeSqlLiteral(areaType)}'";
                }
                var dt = DatabaseHelper.Instance.ExecuteDataTable(where, out errMsg);
                // Any query error reaches the catch below, which sets status 1004.
                if (dt == null || errMsg != "") throw new Exception("查询失败");

                List<Entity.AreaInfo> list = new List<Entity.AreaInfo>();
                foreach (DataRow dr in dt.Rows)
                {
                    Entity.AreaInfo model = new Entity.AreaInfo();
                    model.ID = Convert.ToInt32(dr["ID"]);
                    model.Name = dr["Name"].ToString();
                    model.PathPolygon = dr["PathPolygon"].ToString();
                    model.AreaPolygon = dr["AreaPolygon"].ToString();
                    model.AreaType = dr["AreaType"].ToString();
                    model.Station = dr["station"].ToString();
                    // Station, UserIDs and UserNames are stored wrapped in commas. Dropping the
                    // first and last character turns ',a,b,' into 'a,b'.
                    if (!string.IsNullOrEmpty(model.Station))
                        model.Station = model.Station.Substring(1, model.Station.Length - 2);
                    model.UserIDs = dr["UserIDs"].ToString();
                    if (!string.IsNullOrEmpty(model.UserIDs))
                        model.UserIDs = model.UserIDs.Substring(1, model.UserIDs.Length - 2);
                    model.UserNames = dr["UserNames"].ToString();
                    if (!string.IsNullOrEmpty(model.UserNames))
                        model.UserNames = model.UserNames.Substring(1, model.UserNames.Length - 2);
                    model.ParentID = Convert.ToInt32(dr["ParentID"]);
                    // For areas without key points, the DBNull from the left join becomes an empty
                    // string through ToString.
                    model.Points = dr["Points"].ToString();
                    model.PointIDs = dr["PointIDs"].ToString();
                    model.IsExist = Convert.ToInt32(dr["IsExist"]);
                    model.FillAlpha = dr["FILLALPHA"].ToString();
                    model.FillColor = dr["FILLCOLOR"].ToString();
                    model.Area = DBTool.ToFloat(dr["Area"]);
                    list.Add(model);
                }
                result.getMe = list;
            }
            catch (Exception ex)
            {
                result.say.errMsg = "查询失败:" + ex.Message;
                result.say.statusCode = "1004";
            }
            return result;
        }

        /// <summary>
        /// 修改区域
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.AreaInfo> EditAreaInfo_YC(Stream stream)
        {
            Entity.AreaInfo model = new Entity.AreaInfo();

            // The body is read as URL-encoded form text in the system default encoding.
            StreamReader ms = new StreamReader(stream, Encoding.Default);
            var par = HttpUtility.ParseQueryString(ms.ReadToEnd());
            // ID is required and must parse. An empty ParentID is stored as 0.
            model.ID = int.Parse(par["ID"]);
            model.Name = par["Name"];
            model.ParentID = par["ParentID"] == "" ? 0 : int.Parse(par["ParentID"]);
            model.PathPolygon = par["PathPolygon"];
            model.AreaPolygon = par["AreaPolygon"];
            model.UserIDs = par["UserIDs"];
            model.UserNames = par["UserNames"];
            model.Points = par["Points"];
            model.FillColor = par["fillColor"];
            model.FillAlpha = par["fillAlpha"];

            ResultsEx<Entity.AreaInfo> result = new ResultsEx<Entity.AreaInfo>();
            string errMsg = "";

            //查询是否存在同名
            string where = "select count(*) from CIV_PATROL_AREA where IsExist =1 and Name = '" + EscapeSqlLiteral(model.Name) + "' and ID != '" + model.ID + "'";
            // The duplicate check leaves out this area's own row, so saving without renaming
            // passes.
            int num = 0;
            // A scalar that is not numeric leaves num at 0.
            int.TryParse(DatabaseHelper.Instance.ExecuteScalar(where, out errMsg).ToString(), out num);
            if (errMsg != "")
            {
                result.say.errMsg = errMsg;
                return result;
            }
            if (num > 0)
            {
                result.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                return result;
            }

            // User lists are stored wrapped in commas, which the fetch strips again. An empty list
            // stays empty.
            string uIDs = model.UserIDs == "" ? "" : "," + model.UserIDs + ",";
            string uNames = model.UserNames == "" ? "" : "," + model.UserNames + ",";

            //计算面积
            List<SyraTix.Code.Entity.Point> _point = new List<SyraTix.Code.Entity.Point>();
            // Point parsing skips the first 12 characters of the polygon text and keeps the text
            // up to the first ']]]', with vertex pairs separated by '],['. For example, a
            // remaining '1,2],[3,4],[5,6' becomes three points. Entries without a comma are
            // skipped.
            var polygons = model.AreaPolygon;
            if (!string.IsNullOrWhiteSpace(polygons))
            {
                polygons = polygons.Substring(12);
                polygons = polygons.Substring(0, polygons.IndexOf("]]]"));
                polygons = polygons.Replace("],[", "|");
                foreach (var polygon in polygons.Split('|'))
                {
                    if (!polygon.Contains(","))
                        continue;
                    _point.Add(new SyraTix.Code.Entity.Point(Convert.ToDouble(polygon.Split(',')[0]), Convert.ToDouble(polygon.Split(',')[1])));
                }
                // If AreaPolygon is blank, Area keeps whatever value the new model holds, and that
                // value is written.
                model.Area = CalculateArea(_point);
            }

            where = $@"update CIV_PATROL_AREA set Name='{EscapeSqlLiteral(model.Name)}',PathPolygon='{EscapeSqlLiteral(model.PathPolygon)}',AreaPolygon='{EscapeSqlLiteral(model.AreaPolygon)}',UserIDs='{EscapeSqlLiteral(uIDs)}',UserNames='{EscapeSqlLiteral(uNames)}',ParentID={model.ParentID},FillColor='{EscapeSqlLiteral(model.FillColor)}',FillAlpha='{EscapeSqlLiteral(model.FillAlpha)}',Area={model.Area} where ID={model.ID}";
            // num is the affected row count. Zero means no area has this ID.
            num = DatabaseHelper.Instance.ExecuteNonQuery(where, ref errMsg);
            if (errMsg != "")
            {
                result.say.errMsg = errMsg;
                return result;
            }
            if (!(num > 0))
            {
                result.say.errMsg = "请检查区域ID是否正确";
                return result;
            }

            where = $@"select distinct stuff((select ','+convert(varchar,ID) from CIV_PATROL_KEYPOINT a where a.AreaID=b.AreaID for xml path('')),1,1,'') 
                                                from CIV_PATROL_KEYPOINT b 
                                                where b.AreaID={model.ID}";
            // The scalar is the comma-joined ID list of this area's current key points. It is null
            // when the area has none, and then becomes an empty string.
            string ids = DatabaseHelper.Instance.ExecuteScalar(where, out errMsg) == null ? "" : DatabaseHelper.Instance.ExecuteScalar(where, out errMsg).ToString();
            if (errMsg != "")
            {
                result.say.errMsg = errMsg;
                return result;
            }
            var oldPointIDs = ids.Split(',');//修改前的点ID
            // Form points are separated by '|'. An entry with the ID after a '*' refers to an
            // existing point, while an entry without '*' is a new geometry.
            var points = model.Points.Split('|');
            List<string> d_pids = new List<string>();
            List<string> n_points = new List<string>();
            for (int i = 0; i < points.Length; i++)
            {
                // New points are the non-empty entries that contain no '*'. An entry that starts
                // with '*' matches neither this test nor the existing-point test, so it is
                // ignored.
                if (points[i].IndexOf('*') < 0 && points[i] != "")
                {
                    n_points.Add(points[i]);
                }
            }
            // Each old ID that no form entry names after its '*' is marked for deletion. For
            // example, old '4,5,6' with form 'g*4|g*6|h' deletes point 5 and inserts h.
            for (int k = 0; k < oldPointIDs.Length; k++)
            {
                int h = 0;
                for (; h < points.Length; h++)
                {
                    if (points[h].IndexOf('*') > 0)
                    {
                        var pid = points[h].Split('*')[1];
                        if (oldPointIDs[k] == pid)
                        {
                            break;
                        }
                    }
                }
                // The empty check covers an area with no earlier points, where Split yields a
                // single empty string.
                if (h >= points.Length && oldPointIDs[k] != "")
                {
                    d_pids.Add(oldPointIDs[k]);
                }
            }
            //关键点新增
            if (n_points.Count > 0)
            {
                // All new points go in one multi-row INSERT, each tagged with the area ID and the
                // current name.
                string values = "";
                for (int i = 0; i < n_points.Count; i++)
                {
                    if (i != 0)
                    {
                        values += ',';
                    }
                    values += string.Format(@"('{0}',{1},'{2}')", EscapeSqlLiteral(n_points[i]), model.ID, EscapeSqlLiteral(model.Name));
                }
                where = "insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName) values" + values;
                num = DatabaseHelper.Instance.ExecuteNonQuery(where, ref errMsg);
                // The method stops only when an error is reported and no rows were inserted.
                if (errMsg != "" && num == 0)
                {
                    result.say.errMsg = errMsg;
                    return result;
                }
            }
            //关键点删除
            if (d_pids.Count > 0)
            {
                where = $@"delete from CIV_PATROL_KEYPOINT where ID in ({string.Join(",", d_pids)})";
                // The IDs come from the list just read from the database, so they are joined as
                // bare numbers.
                num = DatabaseHelper.Instance.ExecuteNonQuery(where, ref errMsg);
                if (errMsg != "")
                {
                    result.say.errMsg = errMsg;
                    return result;
                }
            }
            where = "select * from CIV_PATROL_KEYPOINT where AreaID=" + model.ID;
            // The returned model is rebuilt from the table, so Points and PointIDs reflect the
            // inserts and deletes. If this read fails, the values from the form stay in the model.
            var dt_points = DatabaseHelper.Instance.ExecuteDataTable(where, out errMsg);
            if (errMsg == "")
            {
                List<string> geoms = new List<string>();
                List<int> pids = new List<int>();
                foreach (DataRow dr1 in dt_points.Rows)
                {
                    geoms.Add(dr1["Geometry"].ToString());
                    pids.Add(int.Parse(dr1["ID"].ToString()));
                }
                model.Points = string.Join("|", geoms.ToArray());
                model.PointIDs = string.Join(",", pids.ToArray());
            }

            result.getMe.Add(model);
            return result;
        }

        /// <summary>
        /// 新增区域
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ResultsEx<Entity.AreaInfo> AddNewArea_YC(Stream stream)
        {
            Entity.AreaInfo model = new Entity.AreaInfo();
            StreamReader ms = new StreamReader(stream, Encoding.Default);
            var par = HttpUtility.ParseQueryString(ms.ReadToEnd());
            model.Name = par["Name"];
            // Unlike the edit path, ParentID must be present and numeric here.
            model.ParentID = int.Parse(par["ParentID"]);
            model.PathPolygon = par["PathPolygon"];
            model.AreaPolygon = par["AreaPolygon"];
            model.AreaType = par["AreaType"];
            model.UserIDs = par["UserIDs"];
            model.UserNames = par["UserNames"];
            model.Points = par["Points"];
            model.Station = par["Station"];
            model.FillColor = par["fillColor"];
            model.FillAlpha = par["fillAlpha"];

            ResultsEx<Entity.AreaInfo> result = new ResultsEx<Entity.AreaInfo>();
            string errMsg = "";

            //查询是否存在同名
            string where = "select count(*) from CIV_PATROL_AREA where IsExist=1 and Name = '" + EscapeSqlLiteral(model.Name) + "'";
            // No ID exclusion is needed, since the new area has no row yet.
            int num = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(where, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }
            if (num > 0)
            {
                result.say.errMsg = "已存在同名区域,请更换名称再进行保存";
                return result;
            }

            string uIDs = model.UserIDs == "" ? "" : "," + model.UserIDs + ",";
            string uNames = model.UserNames == "" ? "" : "," + model.UserNames + ",";
            // Station gets the same comma wrapping, which the fetch query's LIKE '%,name,%' match
            // depends on.
            string stations = model.Station == "" ? "" : "," + model.Station + ",";

            //计算面积
            List<SyraTix.Code.Entity.Point> _point = new List<SyraTix.Code.Entity.Point>();
            var polygons = model.AreaPolygon;
            if (!string.IsNullOrWhiteSpace(polygons))
            {
                polygons = polygons.Substring(12);
                polygons = polygons.Substring(0, polygons.IndexOf("]]]"));
                polygons = polygons.Replace("],[", "|");
                foreach (var polygon in polygons.Split('|'))
                {
                    if (!polygon.Contains(","))
                        continue;
                    _point.Add(new SyraTix.Code.Entity.Point(Convert.ToDouble(polygon.Split(',')[0]), Convert.ToDouble(polygon.Split(',')[1])));
                }
                model.Area = CalculateArea(_point);
            }

            where = $@"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,ParentID,fillColor,fillAlpha,Area,IsExist) values('{EscapeSqlLiteral(model.Name)}','{EscapeSqlLiteral(model.PathPolygon)}','{EscapeSqlLiteral(model.AreaPolygon)}','{EscapeSqlLiteral(model.AreaType)}','{EscapeSqlLiteral(stations)}','{EscapeSqlLiteral(uIDs)}','{EscapeSqlLiteral(uNames)}',{model.ParentID},'{EscapeSqlLiteral(model.FillColor)}','{EscapeSqlLiteral(model.FillAlpha)}',{model.Area},1);select @@IDENTITY";
            // The INSERT and SELECT @@IDENTITY run as one batch, so the scalar is the new area's
            // ID, which the key-point rows need.
            model.ID = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(where, out errMsg));
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }
            if (model.Points != "")
            {
                // Every entry is inserted as it stands, one statement per point. Each returned
                // identity is collected in order into PointIDs.
                var points = model.Points.Split('|');
                List<int> pointIDs = new List<int>();
                for (int i = 0; i < points.Length; i++)
                {
                    where = $@"insert into CIV_PATROL_KEYPOINT(Geometry,AreaID,AreaName) values('{EscapeSqlLiteral(points[i])}','{model.ID}','{EscapeSqlLiteral(model.Name)}')select @@IDENTITY";
                    var key = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(where, out errMsg));
                    // An error ends the loop and returns. The area row and any earlier points stay
                    // written.
                    if (!string.IsNullOrEmpty(errMsg))
                    {
                        result.say.errMsg = errMsg;
                        return result;
                    }
                    pointIDs.Add(key);
                }
                model.PointIDs = string.Join(",", pointIDs.ToArray());
            }
            result.getMe.Add(model);
            return result;
        }
        #endregion
    }
}
