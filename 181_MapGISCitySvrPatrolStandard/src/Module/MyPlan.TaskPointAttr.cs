/*
 * Reads patrol task points and their related feedback and event records from SQL Server, and
 * writes point radii back. Every method builds SQL text, runs it through DatabaseHelper.Instance
 * and copies the DataTable rows into entity objects inside a ResultsEx. A failed query is reported
 * by putting the helper's error text in say.errMsg, after which the method returns at once. The
 * point-list methods share one row-to-KeyPoint mapping and can add a converted coordinate when a
 * client value is given. EscapeSqlLiteral is the shared helper that doubles single quotes before a
 * value is put inside a quoted literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.ServiceModel.Web;
using Robot;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MapGISCitySvr_Patrol_Standard.Entity;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan 
    {
        /// <summary>
        /// 获取任务点位反馈信息
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ResultsEx<RetrospectInfo> GetTaskLoc(int ID)
        {
            // Starts with an empty getMe list, so every early return below gives the caller no
            // items plus an errMsg.
            ResultsEx<RetrospectInfo> results = new ResultsEx<RetrospectInfo>();
            // The CTE builds one row per TaskID: each STUFF(... FOR XML PATH('')) subquery joins
            // that task's point rows into one string and STUFF drops the leading separator. For
            // example, three rows with Position "1,2", "3,4" and "5,6" give "|1,2|3,4|5,6", which
            // becomes "1,2|3,4|5,6". Positions use '|' because they contain commas, while the flag
            // and layer lists use ','. Rows with empty Geom feed the Point* columns and rows with
            // Geom feed the Line* columns. The inner join to t drops tasks with no point rows, and
            // the left join keeps tasks with no area.
            string sSql = @"with t as(select distinct TaskID,
                                    STUFF((select '|'+Position from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is null or a.Geom = '') for xml path('')),1,1,'') as Position,
                                    STUFF((select ','+convert(varchar,IsArrive) from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is null or a.Geom = '') for xml path('')),1,1,'') as PointIsArrive,
                                    STUFF((select ','+convert(varchar,IsFeedback) from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is null or a.Geom = '') for xml path('')),1,1,'') as PointIsFeedback,
                                    STUFF((select ','+GisLayer from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is null or a.Geom = '') for xml path('')),1,1,'') as PointLayer,
                                    STUFF((select ','+FieldName from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is null or a.Geom = '') for xml path('')),1,1,'') as PointFieldName,
                                    STUFF((select ','+FieldValue from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is null or a.Geom = '') for xml path('')),1,1,'') as PointFieldValue,
                                    STUFF((select '|'+Geom from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is not null and a.Geom != '') for xml path('')),1,1,'') as Geom,
                                    STUFF((select ','+convert(varchar,IsArrive) from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is not null and a.Geom != '') for xml path('')),1,1,'') as LineIsArrive,
                                    STUFF((select ','+convert(varchar,IsFeedback) from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is not null and a.Geom != '') for xml path('')),1,1,'') as LineIsFeedback,
                                    STUFF((select ','+GisLayer from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is not null and a.Geom != '') for xml path('')),1,1,'') as LineLayer,
                                    STUFF((select ','+FieldName from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is not null and a.Geom != '') for xml path('')),1,1,'') as LineFieldName,
                                    STUFF((select ','+FieldValue from CIV_PATROL_TASK_POINT a where a.TaskID=b.TaskID and (a.Geom is not null and a.Geom != '') for xml path('')),1,1,'') as LineFieldValue
                                    from CIV_PATROL_TASK_POINT b)
                                    select a.ID,a.Name,a.StartTime,a.EndTime,a.UserIDs,a.UserNames,a.ArriveSum,a.FeedbackSum,a.TotalSum,a.PipeLenth,a.TotalLenth,
                                    b.ID as AreaID,b.Name as AreaName,b.AreaPolygon,b.PathPolygon,t.Position,t.PointIsArrive,t.PointIsFeedback,t.PointLayer,t.PointFieldName,t.PointFieldValue,
                                    t.Geom,t.LineIsArrive,t.LineIsFeedback,t.LineLayer,t.LineFieldName,t.LineFieldValue
                                    from CIV_PATROL_TASK a 
                                    left join CIV_PATROL_AREA b on a.AreaID=b.ID
                                    join t on a.ID=t.TaskID
                                    WHERE a.ID=" + ID + @" and a.IsExist = 1";
            // ExecuteDataTable fills sError, and a non-empty value means the query failed.
            string sError = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sSql, out sError);
            if (sError != "")
            {
                results.say.errMsg = sError;
                return results;
            }
            else if (dt.Rows.Count == 0)
            {
                // This is also reached when the task exists but IsExist is not 1, or when it has
                // no CIV_PATROL_TASK_POINT rows, because of the inner join to t.
                results.say.errMsg = "查询的数据不存在或已失效";
                return results;
            }
            else
            {
                // t has one row per TaskID because of distinct, so a task ID yields at most one
                // joined row.
                DataRow dr = dt.Rows[0];
                RetrospectInfo re = new RetrospectInfo();
                re.TaskID = ID;
                // A null column (for example AreaID from the left join when the task has no area)
                // turns into "" through ToString and is stored as 0.
                re.AreaID = dr["AreaID"].ToString() == "" ? 0 : int.Parse(dr["AreaID"].ToString());
                re.AreaName = dr["AreaName"].ToString();
                re.StartTime = dr["StartTime"].ToString();
                re.EndTime = dr["EndTime"].ToString();
                re.UserIDs = dr["UserIDs"].ToString();
                re.UserNames = dr["UserNames"].ToString();
                re.ArriveSum = dr["ArriveSum"].ToString() == "" ? 0 : int.Parse(dr["ArriveSum"].ToString());
                re.FeedbackSum = dr["FeedbackSum"].ToString() == "" ? 0 : int.Parse(dr["FeedbackSum"].ToString());
                re.TotalSum = dr["TotalSum"].ToString() == "" ? 0 : int.Parse(dr["TotalSum"].ToString());
                re.PipeLenth = dr["PipeLenth"].ToString() == "" ? 0 : double.Parse(dr["PipeLenth"].ToString());
                re.TotalLength = dr["TotalLenth"].ToString() == "" ? 0 : double.Parse(dr["TotalLenth"].ToString());
                re.AreaPolygon = dr["AreaPolygon"].ToString();
                re.PathPolygon = dr["PathPolygon"].ToString();
                // Points and the PointArrive, PointFeedback, PointLayer, PointFieldName and
                // PointFieldValue lists are built from the same point rows. The same holds for
                // Lines and the Line* lists.
                re.Points = dr["Position"].ToString();
                re.PointArrive = dr["PointIsArrive"].ToString();
                re.PointFeedback = dr["PointIsFeedback"].ToString();
                re.PointLayer = dr["PointLayer"].ToString();
                re.PointFieldName = dr["PointFieldName"].ToString();
                re.PointFieldValue = dr["PointFieldValue"].ToString();
                re.Lines = dr["Geom"].ToString();
                re.LineArrive = dr["LineIsArrive"].ToString();
                re.LineFeedback = dr["LineIsFeedback"].ToString();
                re.LineLayer = dr["LineLayer"].ToString();
                re.LineFieldName = dr["LineFieldName"].ToString();
                re.LineFieldValue = dr["LineFieldValue"].ToString();
                // Drops the first and last character. For example, a stored value ",12,15,"
                // becomes "12,15".
                if (re.UserIDs != "")
                {
                    re.UserIDs = re.UserIDs.Substring(1, re.UserIDs.Length - 2);
                }
                if (re.UserNames != "")
                {
                    re.UserNames = re.UserNames.Substring(1, re.UserNames.Length - 2);
                }                
                results.getMe.Add(re);
                return results;
            }
            
        }

        /// <summary>
        /// Takes the ID of one task belonging to the plan (top 1) and lists its key points whose
        /// FieldValue is not empty. The list is ordered by layer and then by field value.
        /// </summary>
        public static ResultsEx<KeyPoint> GetPlanPointAttr(int planid)
        {
            string sql = string.Format( "select top 1 ID from CIV_PATROL_TASK where PlanID={0}",planid);
            // The task ID from the scalar query is placed straight into the point query that
            // follows.
            int taskid = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            var results = new ResultsEx<KeyPoint>();
            // Only Type=1 rows are read. FLOW_USERS is joined twice to turn the arrive and
            // feedback user IDs into names, and the left joins keep points that have no user yet.
            sql = @"SELECT a.*,b.名称 as ArriveManName,c.名称 as FeedbackManName FROM CIV_PATROL_TASK_POINT a 
                                        left join FLOW_USERS b on a.ArriveMan=b.用户ID
                                        left join FLOW_USERS c on a.FeedbackMan=c.用户ID
                                        WHERE Type=1 and a.FieldValue!='' and a.FieldValue is not null and TaskID=" + taskid+" order by a.LayerName,a.FieldValue";
            string message = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }

            foreach (DataRow dr in dt.Rows)
            {
                KeyPoint point = new KeyPoint();
                point.ID = Convert.ToInt32(dr["ID"]);
                point.LayerName = Convert.ToString(dr["LayerName"]);
                point.GisLayer = Convert.ToString(dr["GisLayer"]);
                // GisLayer falls back to LayerName, so the caller always gets a layer name when
                // either column is set.
                if (string.IsNullOrEmpty(point.GisLayer))
                    point.GisLayer = point.LayerName;
                point.FieldName = Convert.ToString(dr["FieldName"]);
                point.Type = Convert.ToInt32(dr["Type"]);
                point.FieldValue = Convert.ToString(dr["FieldValue"]);
                point.Position = Convert.ToString(dr["Position"]);
                // A null flag or user ID is read as 0, meaning not arrived, not fed back or no
                // user.
                point.IsArrive = dr["IsArrive"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsArrive"]);
                point.ArriveMan = dr["ArriveMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["ArriveMan"]);
                point.ArriveManName = Convert.ToString(dr["ArriveManName"]);
                point.ArriveTime = Convert.ToString(dr["ArriveTime"]);
                point.IsFeedback = dr["IsFeedback"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsFeedback"]);
                point.FeedbackMan = dr["FeedbackMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackMan"]);
                point.FeedbackManName = Convert.ToString(dr["FeedbackManName"]);
                point.FeedbackTime = Convert.ToString(dr["FeedbackTime"]);
                point.FeedbackID = dr["FeedbackID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackID"]);
                // An empty Class is given the default "1".
                point.KClass = DBTool.ToString(dr["Class"]) == "" ? "1" : DBTool.ToString(dr["Class"]);
                results.getMe.Add(point);
            }
            return results;
        }

        /// <summary>
        /// 用于临时任务修改重点点位半径时更新数据库
        /// </summary>
        /// <param name="points"></param>
        /// <returns></returns>
        public static Status EditTempTaskPointAttr(List<KeyPoint> points)
        {
            // statusCode is always "0000"; a failure shows only through errMsg.
            Status status = new Status();
            string statusCode = "0000", message = "", sql = "";
            foreach (KeyPoint p in points)
            {
                // All updates are joined into one batch with one statement per point. For example,
                // points (ID 7, Radius 50) and (ID 9, Radius 80) give "update ... set Radius = 50
                // where ID = 7;update ... set Radius = 80 where ID = 9;".
                sql += string.Format("update dbo.CIV_PATROL_TASK_POINT set Radius = {0} where ID = {1};", p.Radius, p.ID);
            }
            // The whole batch runs in a single call, and any error text comes back through
            // message.
            int n = DatabaseHelper.Instance.ExecuteNonQuery(sql,ref message);
            status.statusCode = statusCode;
            status.errMsg = message;
            return status;
        }

        /// <summary>
        /// Lists every Type=1 point of a task, with Radius and an optional converted Gps
        /// coordinate. Unlike GetPlanPointAttr, it keeps points whose FieldValue is empty.
        /// </summary>
        public static ResultsEx<KeyPoint> GetTaskPointAttr(int id, string client)
        {
            ResultsEx<KeyPoint> results = new ResultsEx<KeyPoint>();
            string sql = string.Format(@"SELECT a.*,b.名称 as ArriveManName,c.名称 as FeedbackManName FROM CIV_PATROL_TASK_POINT a 
                                        left join FLOW_USERS b on a.ArriveMan=b.用户ID
                                        left join FLOW_USERS c on a.FeedbackMan=c.用户ID
                                        WHERE Type=1 
                                        and TaskID={0}
                                        order by a.LayerName,a.FieldValue", id);
            string message = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }
            // A parse or conversion failure sets statusCode "0001" and the exception message. The
            // points already added stay in getMe, so the caller can get a partial list.
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    KeyPoint point = new KeyPoint();
                    point.ID = Convert.ToInt32(dr["ID"]);
                    point.LayerName = Convert.ToString(dr["LayerName"]);
                    point.GisLayer = Convert.ToString(dr["GisLayer"]);
                    if (string.IsNullOrEmpty(point.GisLayer))
                        point.GisLayer = point.LayerName;
                    point.FieldName = Convert.ToString(dr["FieldName"]);
                    point.Type = Convert.ToInt32(dr["Type"]);
                    point.FieldValue = Convert.ToString(dr["FieldValue"]);
                    point.Position = Convert.ToString(dr["Position"]);
                    point.IsArrive = dr["IsArrive"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsArrive"]);
                    point.ArriveMan = dr["ArriveMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["ArriveMan"]);
                    point.ArriveManName = Convert.ToString(dr["ArriveManName"]);
                    point.ArriveTime = Convert.ToString(dr["ArriveTime"]);
                    point.IsFeedback = dr["IsFeedback"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsFeedback"]);
                    point.FeedbackMan = dr["FeedbackMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackMan"]);
                    point.FeedbackManName = Convert.ToString(dr["FeedbackManName"]);
                    point.FeedbackTime = Convert.ToString(dr["FeedbackTime"]);
                    point.FeedbackID = dr["FeedbackID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackID"]);
                    point.KClass = DBTool.ToString(dr["Class"]) == "" ? "1" : DBTool.ToString(dr["Class"]);
                    // Radius is the column that EditTempTaskPointAttr writes.
                    point.Radius = DBTool.ToInt(dr["Radius"]);
                    // The conversion runs only when client is not blank and the point has a
                    // Position, so otherwise Gps is left unset.
                    if (!string.IsNullOrWhiteSpace(client) && !string.IsNullOrWhiteSpace(point.Position))
                    {
                        // The text before the comma goes into lat and the text after it into lng,
                        // and they are passed to CoorTransBackward_APP as (lng, lat). Gps is then
                        // written as "longitude,latitude" from the outputs. If there is no comma
                        // or a part is not a number, this throws, and the catch below handles it.
                        double lat = double.Parse(point.Position.Split(',')[0]), lng = double.Parse(point.Position.Split(',')[1]), latitude, longitude;
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward_APP(lng, lat, out latitude, out longitude);
                        string position = longitude + "," + latitude;
                        point.Gps = position;
                    }
                    results.getMe.Add(point);
                }
            }
            catch (Exception ex)
            {
                results.say.statusCode = "0001";
                results.say.errMsg = ex.Message;
                return results; 
            }            
            return results;
        }

        /// <summary>
        /// Has the same mapping as GetTaskPointAttr, with an optional status filter and optional
        /// caller-chosen sorting.
        /// </summary>
        public static ResultsEx<KeyPoint> GetTaskPointAttr2(int id, string client, string state, string sortField, string direction)
        {
            ResultsEx<KeyPoint> results = new ResultsEx<KeyPoint>();
            string sql = string.Format(@"SELECT a.*,b.名称 as ArriveManName,c.名称 as FeedbackManName FROM CIV_PATROL_TASK_POINT a 
                                        left join FLOW_USERS b on a.ArriveMan=b.用户ID
                                        left join FLOW_USERS c on a.FeedbackMan=c.用户ID
                                        WHERE Type=1 
                                        and TaskID={0}", id);

            // The four labels map to IsArrive = 1 (arrived), IsArrive = 0 (not arrived),
            // IsFeedback = 1 (fed back) and IsFeedback = 0 (not fed back). Any other non-blank
            // value adds no filter.
            if (!string.IsNullOrWhiteSpace(state))
            { 
                if(state == "已到位")
                {
                    sql += " and IsArrive = '1'";
                }
                else if(state == "未到位")
                {
                    sql += " and IsArrive = '0'";
                }
                else if(state == "已反馈")
                {
                    sql += " and IsFeedback = '1'";
                }
                else if(state == "未反馈")
                {
                    sql += " and IsFeedback = '0'";
                }
            }
            // ORDER BY is added only when sortField contains nothing but word characters, dots and
            // square brackets, and direction trims to asc or desc in any case. For example,
            // "a.FieldValue" passes but "Name desc" fails because of the space. Without it the
            // rows come back in no specified order.
            if(!string.IsNullOrWhiteSpace(sortField) && !string.IsNullOrWhiteSpace(direction)
                && Regex.IsMatch(sortField, @"^[\w\.\[\]]+$")
                && (direction.Trim().ToLower() == "asc" || direction.Trim().ToLower() == "desc"))
            {
                // The untrimmed direction is appended, which is valid because SQL ignores the
                // extra spaces.
                sql += (" order by " + sortField + " " + direction);
            }
            string message = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }
            try
            {
                foreach (DataRow dr in dt.Rows)
                {
                    KeyPoint point = new KeyPoint();
                    point.ID = Convert.ToInt32(dr["ID"]);
                    point.LayerName = Convert.ToString(dr["LayerName"]);
                    point.GisLayer = Convert.ToString(dr["GisLayer"]);
                    if (string.IsNullOrEmpty(point.GisLayer))
                        point.GisLayer = point.LayerName;
                    point.FieldName = Convert.ToString(dr["FieldName"]);
                    point.Type = Convert.ToInt32(dr["Type"]);
                    point.FieldValue = Convert.ToString(dr["FieldValue"]);
                    point.Position = Convert.ToString(dr["Position"]);
                    point.IsArrive = dr["IsArrive"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsArrive"]);
                    point.ArriveMan = dr["ArriveMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["ArriveMan"]);
                    point.ArriveManName = Convert.ToString(dr["ArriveManName"]);
                    point.ArriveTime = Convert.ToString(dr["ArriveTime"]);
                    point.IsFeedback = dr["IsFeedback"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsFeedback"]);
                    point.FeedbackMan = dr["FeedbackMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackMan"]);
                    point.FeedbackManName = Convert.ToString(dr["FeedbackManName"]);
                    point.FeedbackTime = Convert.ToString(dr["FeedbackTime"]);
                    point.FeedbackID = dr["FeedbackID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackID"]);
                    point.KClass = DBTool.ToString(dr["Class"]) == "" ? "1" : DBTool.ToString(dr["Class"]);
                    point.Radius = DBTool.ToInt(dr["Radius"]);
                    if (!string.IsNullOrWhiteSpace(client) && !string.IsNullOrWhiteSpace(point.Position))
                    {
                        double lat = double.Parse(point.Position.Split(',')[0]), lng = double.Parse(point.Position.Split(',')[1]), latitude, longitude;
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward_APP(lng, lat, out latitude, out longitude);
                        string position = longitude + "," + latitude;
                        point.Gps = position;
                    }
                    results.getMe.Add(point);
                }
            }
            catch (Exception ex)
            {
                results.say.statusCode = "0001";
                results.say.errMsg = ex.Message;
                return results;
            }
            return results;
        }
        
        //根据矩形选择获取任务点
        public static ResultsEx<KeyPoint> GetKeyPointGeometryFilterByExtent(string taskID, string geometry, string type, string client)
        {
            ResultsEx<KeyPoint> results = new ResultsEx<KeyPoint>();
            string[] extent = geometry.Split(',');
            // SUBSTRING with start 0 returns CHARINDEX-1 characters, so it takes the text before
            // the comma. For "12.5,30.1", CHARINDEX is 5, so the result is "12.5", and
            // SUBSTRING(Position,6,LEN) gives "30.1". The quoted bounds are converted to float to
            // match the left side, and the strict comparisons leave out points that lie exactly on
            // an edge. Type comes from the caller here instead of being fixed at 1.
            string sql = string.Format(@"select a.*,b.名称 as ArriveManName,c.名称 as FeedbackManName
                                                        from  CIV_PATROL_TASK_POINT a 
                                                        left join FLOW_USERS b on a.ArriveMan=b.用户ID
                                                        left join FLOW_USERS c on a.FeedbackMan=c.用户ID
                                                        where TaskID='{0}' and Type='{1}' and 
                                                        Convert(float,SUBSTRING(Position,0,CHARINDEX(',',Position)))> '{2}' and 
                                                        Convert(float,SUBSTRING(Position,CHARINDEX(',',Position)+1,LEN(Position)))>'{3}' and 
                                                        Convert(float,SUBSTRING(Position,0,CHARINDEX(',',Position)))<'{4}' and 
                                                        Convert(float,SUBSTRING(Position,CHARINDEX(',',Position)+1,LEN(Position)))<'{5}'",
                                                        EscapeSqlLiteral(taskID), EscapeSqlLiteral(type), EscapeSqlLiteral(extent[0]), EscapeSqlLiteral(extent[1]), EscapeSqlLiteral(extent[2]), EscapeSqlLiteral(extent[3]));
            string message = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            // There is no try block here, so a coordinate parse failure further down leaves the
            // method as an exception instead of an errMsg.
            if (message == "")
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    DataRow dr = dt.Rows[i];
                    KeyPoint point = new KeyPoint();
                    point.ID = Convert.ToInt32(dr["ID"]);
                    point.LayerName = Convert.ToString(dr["LayerName"]);
                    point.GisLayer = Convert.ToString(dr["GisLayer"]);
                    if (string.IsNullOrEmpty(point.GisLayer))
                        point.GisLayer = point.LayerName;
                    point.FieldName = Convert.ToString(dr["FieldName"]);
                    point.Type = Convert.ToInt32(dr["Type"]);
                    point.FieldValue = Convert.ToString(dr["FieldValue"]);
                    point.Position = Convert.ToString(dr["Position"]);
                    // Unlike the other list methods, this one copies Geom and leaves Radius and
                    // KClass unset.
                    point.Geom = Convert.ToString(dr["Geom"]);
                    point.IsArrive = dr["IsArrive"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsArrive"]);
                    point.ArriveMan = dr["ArriveMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["ArriveMan"]);
                    point.ArriveManName = Convert.ToString(dr["ArriveManName"]);
                    point.ArriveTime = Convert.ToString(dr["ArriveTime"]);
                    point.IsFeedback = dr["IsFeedback"] == DBNull.Value ? 0 : Convert.ToInt32(dr["IsFeedback"]);
                    point.FeedbackMan = dr["FeedbackMan"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackMan"]);
                    point.FeedbackManName = Convert.ToString(dr["FeedbackManName"]);
                    point.FeedbackTime = Convert.ToString(dr["FeedbackTime"]);
                    point.FeedbackID = dr["FeedbackID"] == DBNull.Value ? 0 : Convert.ToInt32(dr["FeedbackID"]);
                    if (!string.IsNullOrWhiteSpace(client) && !string.IsNullOrWhiteSpace(point.Position))
                    {
                        double lat = double.Parse(point.Position.Split(',')[0]), lng = double.Parse(point.Position.Split(',')[1]), latitude, longitude;
                        CityServer.Lawer.CivCoorTrans.CoorTrans.CoorTransBackward_APP(lng, lat, out latitude, out longitude);
                        string position = longitude + "," + latitude;
                        point.Gps = position;
                    }
                    results.getMe.Add(point);
                }
            }
            else
            {
                results.say.errMsg = message;
            }
            return results;
        }

        /// <summary>
        /// Runs three dependent queries. The first maps the layer name to a feedback table and its
        /// field set, the second maps those fields to aliases and display types, and the third
        /// reads the feedback row's values under those aliases.
        /// </summary>
        public static ResultsEx<SingleFeedbackDetailInfo> GetSingleTaskPointDetail(string feedbackID, string layerName)
        {
            ResultsEx<SingleFeedbackDetailInfo> results = new ResultsEx<SingleFeedbackDetailInfo>();
            if (string.IsNullOrEmpty(feedbackID) || string.IsNullOrEmpty(layerName))
            {
                results.say.errMsg = "该点没有反馈信息或未知其图层";
                return results;
            }
            
            //先根据图层名查询到“反馈表名”“字段集”内容（字段都放在工单表字段配置表的字段名中）
            string sql = "select * from 工单设备反馈配置表 where 图层名称 = '" + EscapeSqlLiteral(layerName) + "'";
            string message = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }
            else if(dt.Rows.Count == 0)
            {
                results.say.errMsg = "没有查询到该设备的反馈配置";
                return results;
            }
            // Only the first configuration row for the layer is used.
            string feedbackTable = dt.Rows[0]["反馈表名"].ToString();
            string fields = dt.Rows[0]["字段集"].ToString();
            List<string> fieldTypes = new List<string>();
            //再根据得到的反馈信息在“工单表字段配置表”和数据库的表中查找“形态”
            if(fields != "")
            {
                // The stored field set is taken to be wrapped in one character at each end, and
                // each name is quoted for the IN list. For example, ",A,B," becomes "'A','B'".
                string[] values = fields.Substring(1, fields.Length - 2).Split(',');
                fields = "";
                for (int i = 0; i < values.Length; i++)
                {
                    if (i != 0)
                    {
                        fields += (",");
                    }
                    fields += ("'" + values[i] + "'");
                }
                // Joining with information_schema.columns keeps only configured fields that are
                // real columns of the feedback table.
                sql = "select 字段名,别名,形态 from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名='" + feedbackTable + "' and 字段名 in (" + fields + ")\n";
            }
            else
            {
                // With no field set, every configured field of the feedback table is selected.
                sql = "select 字段名,别名,形态 from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名='" + feedbackTable + "'\n";
            }
            sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
            // The 显示顺序 (display order) column sets both the column order of the final query and
            // the order of fieldTypes.
            sql += "order by 显示顺序\n";
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }

            // Builds "字段名 as [别名]," for each field and records its 形态 at the same time. This keeps
            // fieldTypes[i] matched to result column i.
            sql = "select ";
            foreach(DataRow dr in dt.Rows)
            {
                sql += (dr["字段名"].ToString() + " as [" + dr["别名"].ToString() + "],");
                fieldTypes.Add(dr["形态"].ToString());
            }
            // Removes the trailing comma. The next line starts with "from" and no space, which
            // still parses because the text before it ends in "]".
            sql = sql.Substring(0, sql.Length - 1);
            sql += ("from " + feedbackTable + " where ID='" + EscapeSqlLiteral(feedbackID) + "'");
            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }
            else if (dt.Rows.Count == 0)
            {
                results.say.errMsg = "没有查询到该点的反馈详情";
                return results;
            }
            List<string> fieldNames = new List<string>();
            List<string> fieldValues = new List<string>();
            // Column names are the aliases, and the values come only from the first matching row.
            for(int i = 0; i < dt.Columns.Count; i++)
            {
                fieldNames.Add(dt.Columns[i].ColumnName);
                fieldValues.Add(dt.Rows[0][i].ToString());
            }

            // The detail is added only when names, values and types have the same non-zero count.
            // Otherwise the method returns an empty getMe and no errMsg.
            if(fieldNames.Count != 0 && fieldNames.Count == fieldValues.Count && fieldValues.Count == fieldTypes.Count)
            {
                SingleFeedbackDetailInfo singleFeedbackDetailInfo = new SingleFeedbackDetailInfo();
                singleFeedbackDetailInfo.fieldNames = fieldNames;
                singleFeedbackDetailInfo.fieldValues = fieldValues;
                singleFeedbackDetailInfo.fieldTypes = fieldTypes;
                results.getMe.Add(singleFeedbackDetailInfo);
            }
            return results;
        }

        /// <summary>
        /// Lists third-party construction events whose status is neither 无效 nor 已处理, narrowed by
        /// each filter argument that is not empty.
        /// </summary>
        public static ResultsEx<ThirdPatryEventInfo> GetThirdPatryEventInfoList(string Reporter, string Station, string DateFrom,
            string DateTo, string EventType)
        {
            ResultsEx<ThirdPatryEventInfo> results = new ResultsEx<ThirdPatryEventInfo>();
            // The 1=1 lets every optional clause below start with " and".
            string sql = "select * from 第三方施工事件表 where 1=1 and 事件状态 not in ('无效','已处理')";
            if (!string.IsNullOrEmpty(Reporter))
            {
                sql += (" and 上报人名称 = '" + EscapeSqlLiteral(Reporter) + "'");
            }
            if (!string.IsNullOrEmpty(Station))
            {
                sql += (" and 站点名称 = '" + EscapeSqlLiteral(Station) + "'");
            }
            if (!string.IsNullOrEmpty(DateFrom))
            {
                // The dates are sent as quoted text and compared with 上报时间 on the server, and both
                // bounds are inclusive.
                sql += (" and 上报时间 >= '" + EscapeSqlLiteral(DateFrom) + "'");
            }
            if (!string.IsNullOrEmpty(DateTo))
            {
                sql += (" and 上报时间 <='" + EscapeSqlLiteral(DateTo) + "'");
            }
            if (!string.IsNullOrEmpty(EventType))
            {
                // EventType is matched against the same status column as the base filter. Passing
                // 无效 or 已处理 therefore always returns no rows.
                sql += (" and 事件状态 ='" + EscapeSqlLiteral(EventType) + "'");
            }
            string message = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out message);
            if (message != "")
            {
                results.say.errMsg = message;
                return results;
            }
            foreach (DataRow dr in dt.Rows)
            {
                ThirdPatryEventInfo thirdPatryEventInfo = new ThirdPatryEventInfo();
                thirdPatryEventInfo.事件编号 = dr["事件编号"].ToString();
                thirdPatryEventInfo.施工点名称 = dr["施工点名称"].ToString();
                thirdPatryEventInfo.事件状态 = dr["事件状态"].ToString();
                thirdPatryEventInfo.站点名称 = dr["站点名称"].ToString();
                // An empty reporter ID is stored as 0.
                thirdPatryEventInfo.上报人ID = dr["上报人ID"].ToString() == "" ? 0: int.Parse(dr["上报人ID"].ToString());
                thirdPatryEventInfo.上报人名称 = dr["上报人名称"].ToString();
                thirdPatryEventInfo.上报人部门 = dr["上报人部门"].ToString();
                thirdPatryEventInfo.上报时间 = dr["上报时间"].ToString();
                thirdPatryEventInfo.上报来源 = dr["上报来源"].ToString();
                thirdPatryEventInfo.施工地点 = dr["施工地点"].ToString();
                thirdPatryEventInfo.施工类型 = dr["施工类型"].ToString();
                thirdPatryEventInfo.坐标位置 = dr["坐标位置"].ToString();
                thirdPatryEventInfo.备注 = dr["备注"].ToString();

                results.getMe.Add(thirdPatryEventInfo);
            }
            return results;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit between quotes in SQL text. For example,
        /// O'Neil becomes O''Neil, and null is returned as null. Integer IDs in the queries above
        /// are formatted in directly and do not pass through here.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
