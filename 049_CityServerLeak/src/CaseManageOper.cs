/*
 * Creates, lists, edits, dispatches and soft-deletes leak-detection plans and tasks. It builds SQL
 * Server text against CIV_LEAK_PLAN, CIV_LEAK_TASK and CIV_LEAK_TASK_POINT, and resolves people
 * and stations from FLOW_USERS, FLOW_USER_ROLE and FLOW_GROUPS. Create paths gather the creator's
 * name, the creator's station list from FetchPlanStationList and comma-wrapped user lists, insert
 * the row and read back @@IDENTITY. They then post-process the new row: null fixes, key-point
 * rows, a Station recompute through UpdatePlanStation or UpdateTaskStation, and a trace fence.
 * List and count paths append optional filters to a base query, scope it to the caller's stations,
 * count it, page it and map rows to entities. Lists stored as ",a,b," are matched with LIKE
 * '%,x,%', and every public method reports its outcome through out statusCode ("0000" when
 * untouched) and errMsg.
 */
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Module;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Robot;
using TelnoDex;
using CityServer.Leak.Model;
using System.Web;
using System.ServiceModel.Web;

using System.Data.SqlClient;
using System.Collections.Specialized;
using CityServer.LogManager;
using CityServer.Lawer;
using CityWorkFlow.Module;
using TaskInfo = MapGISCitySvr_Patrol_Standard.Entity.TaskInfo;
using UserInfo = MapGISCitySvr_Patrol_Standard.Entity.UserInfo;
using DbPara = CityServer.Lawer.DbPara;
using TraceFenceOper = MapGISCitySvr_Patrol_Standard.TraceFenceOper;

namespace CityServer.Leak
{
    /// <summary>
    /// The class holds no fields. Each call opens its own queries through DataBaseHelper or
    /// DatabaseHelper.Instance, so instances share no state, and the static members
    /// (FetchPlanStationList, UpdatePlanStation, UpdateTaskStation) are called without one.
    /// </summary>
    public class CaseManageOper
    {
        /// <summary>
        /// Reads a URL-encoded form body and inserts one CIV_LEAK_PLAN row. It then patches that
        /// row in follow-up updates and recomputes its Station. The returned list is never filled,
        /// so callers learn the outcome only from statusCode and errMsg.
        /// </summary>
        public List<string> InsertPlanStandard(Stream stream, out string statusCode,
            out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> result = new List<string>();
            // The whole body is read as text in the platform default encoding and then parsed as a
            // form, so each field is looked up by key; a key that is absent yields null rather
            // than an error.
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            String receiveText = sr.ReadToEnd();
            NameValueCollection n = System.Web.HttpUtility.ParseQueryString(receiveText);
            string planName = n["planName"];
            // Convert.ToInt32 turns a null (absent) string into 0, but non-numeric text throws
            // FormatException out of the method before anything is written; the same holds for
            // areaID and creatorID below.
            int cycleID = Convert.ToInt32(n["cycleID"]);
            int areaID = Convert.ToInt32(n["areaID"]);
            string filterIDs = n["filterIDs"];
            string travel = n["travel"];
            string userIDs = n["userIDs"];
            string userNames = n["userNames"];
            int creatorID = Convert.ToInt32(n["creatorID"]);
            string startMonth = n["startMonth"];
            string startWeek = n["startWeek"];
            string startWeekday = n["startWeekday"];
            string startTime = n["startTime"];
            string endTime = n["endTime"];
            string pointList = n["pointList"];
            string description = "";
            description = n["description"];
            string time1 = n["time1"];
            string time2 = n["time2"];
            string needFeedBack = n["needFeedBack"];
            string weekEndTask = n["weekEndTask"];
            string fangxunLevel = "";
            fangxunLevel = n["fangxunLevel"];
            int send = 0;

            // An empty start time becomes null. EscapeSql passes null through and string.Format
            // renders it as empty text, so the insert stores '' and the post-insert update later
            // turns that into SQL NULL.
            if (string.IsNullOrEmpty(startTime))
            {
                startTime = null;

            }
            if (string.IsNullOrEmpty(endTime))
            {
                endTime = null;
            }
            else
            {
                // A given end date is pushed to the last second of that day, e.g. "yyyy-MM-dd"
                // becomes "yyyy-MM-dd 23:59:59", so the whole final day falls inside the plan's
                // window.
                endTime = n["endTime"] + " 23:59:59";
            }
            //判断是否存在相同名称的计划
            string sql = "select ID from CIV_LEAK_PLAN where Name= '" + EscapeSql(planName) + "' and IsExist = 1";
            DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            //创建人姓名
            string creatorName = "";
            // creatorID is already an int, so it is concatenated as a bare number with no quoting.
            sql = "select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            // A failed lookup sets status 1004 and a message but does not stop the method; the
            // insert still runs with an empty creator name.
            try
            {
                creatorName = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
            }
            catch (Exception)
            {
                statusCode = "1004";
                errMsg = "查询创建人姓名失败";
            }
            //创建人部门
            string creatorDept = "";
            // Picks the name of a type-1 group that holds one of the creator's roles; if several
            // match, ExecuteScalar yields only the first row's value.
            sql = "select 名称 from FLOW_GROUPS where 类型 = 1 and 机构ID in " +
                "(select 机构ID from FLOW_USER_ROLE where 用户ID = " + creatorID + ") ";
            try
            {
                creatorDept = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
            }
            catch (Exception)
            {
                statusCode = "1004";
                errMsg = "查询创建人部门失败";
            }

            //巡检任务站点
            string station = ",";
            Results<string> results = new Results<string>();
            results = FetchPlanStationList(Convert.ToString(creatorID), "");
            foreach (string t_in in results.getMe)
            {
                station = station + t_in + ",";
            }

            //巡检员Name
            string userIDTemp = "";
            string userNameTemp = "";

            // Explicit users are wrapped in commas, e.g. "3,7" becomes ",3,7,". Otherwise the
            // area's stored UserIDs and UserNames are copied exactly as stored, with no
            // re-wrapping.
            if (!string.IsNullOrWhiteSpace(userIDs) && !string.IsNullOrWhiteSpace(userNames))
            {
                userIDTemp = "," + userIDs + ",";
                userNameTemp = "," + userNames + ",";
            }
            else
            {
                sql = "select UserIDs from CIV_PATROL_AREA where ID = " + areaID;
                try
                {
                    userIDTemp = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
                }
                catch (Exception)
                {
                    statusCode = "1004";
                    errMsg = "查询区域负责人userID列表失败";
                }
                sql = "select UserNames from CIV_PATROL_AREA where ID = " + areaID;
                try
                {
                    userNameTemp = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
                }
                catch (Exception)
                {
                    statusCode = "1004";
                    errMsg = "查询区域负责人UserName列表失败";
                }
            }

            // FilterIDs is taken from the ID of the feedback configuration row whose layer name is
            // '关键点', while FilterNames gets that fixed label.
            string filterType = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from 工单设备反馈配置表 where 图层名称='关键点'", out errMsg));
            string filterName = "关键点";
            // This call must come before the insert text is built. It may put an ALTER TABLE
            // statement into the captured sql variable, and it sets send to 2 when a fangxunLevel
            // was posted (0 otherwise); that value is written as IsSend.
            PrepareFangxunLevel(out send);
            //插入计划数据
            sql = string.Format(@"insert into CIV_LEAK_PLAN 
                                (Name,CycleID,AreaID,FilterIDs
                                ,FilterNames,TolenceTime,Travel,StartTime
                                ,EndTime,StartMonth,StartWeek,StartWeekday
                                ,UserIDs,UserNames,SeedID,Station,CreateTime
                                ,Creator,CreatorDept,Description,IsSend
                                ,UseFlag,IsExist,time1,time2,NeedFeedBack,WeekEndTask)
                                
                                values
                                ('{0}','{1}','{2}','{3}'
                                ,'{4}',1,'{5}','{6}'
                                ,'{7}','{8}','{9}','{10}'
                                ,'{11}','{12}',0,'{13}',getdate()
                                ,'{14}','{15}','{16}',{17}
                                ,1,1,'{18}','{19}','{20}','{21}');select @@IDENTITY",
                                                               EscapeSql(planName), cycleID, areaID, filterType,
                                filterName, EscapeSql(travel), EscapeSql(startTime), EscapeSql(endTime),
                                EscapeSql(startMonth), EscapeSql(startWeek), EscapeSql(startWeekday), EscapeSql(userIDTemp),
                                EscapeSql(userNameTemp), station, creatorName, creatorDept,
                                EscapeSql(description), send, EscapeSql(time1), EscapeSql(time2), EscapeSql(needFeedBack), EscapeSql(weekEndTask));

            // The insert ends with select @@IDENTITY, so the scalar is the new row's ID. A null
            // scalar converts to 0 and takes the failure branch with status 1001.
            int id = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (id > 0)
            {
                errMsg = "添加计划模板数据成功";
                // Blank times were written as empty text by the insert. These updates replace them
                // with real NULLs, and each update runs only for the field that was blank.
                if (string.IsNullOrWhiteSpace(startTime))
                {
                    sql = string.Format("update CIV_LEAK_PLAN set StartTime= NULL where ID = {0}", id);
                    DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                }
                if (string.IsNullOrWhiteSpace(endTime))
                {
                    sql = string.Format("update CIV_LEAK_PLAN set EndTime= NULL where ID = {0}", id);
                    DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                }
                // fangxunLevel is written by a separate update because that column may have been
                // added at runtime and is not in the insert's column list.
                if (!string.IsNullOrWhiteSpace(fangxunLevel))
                {
                    sql = string.Format("update CIV_LEAK_PLAN set fangxunLevel='{0}' where ID = {1}", EscapeSql(fangxunLevel), id);
                    DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                }

                // Replaces the creator-based Station written by the insert with one derived from
                // the assigned patrol users' station groups, whenever that query finds any.
                UpdatePlanStation(id.ToString());
            }
            else
            {
                statusCode = "1001";
                errMsg = "添加失败";
            }
            return result;

            //有防汛级别时确保列存在，并标记派发类型
            void PrepareFangxunLevel(out int sendFlag)
            {
                string err = "";
                sendFlag = 0;
                if (!string.IsNullOrWhiteSpace(fangxunLevel))
                {
                    if (!DatabaseHelper.Instance.ExistColumn("dbo.CIV_LEAK_PLAN", "fangxunLevel", ref err))
                    {
                        sql = "alter Table dbo.CIV_LEAK_PLAN add fangxunLevel varchar(10) null";
                        DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                    }
                    sendFlag = 2;
                }
            }
        }

        /// <summary>
        /// 取计划模板详细信息(根据计划ID)
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PlanInfo> GetPlanInfo(string planID, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            // long.Parse means a non-numeric planID throws FormatException. Only rows with IsExist
            // = 1 are returned, so soft-deleted plans come back as an empty list.
            string sql = "select * from CIV_LEAK_PLAN where ID = " + long.Parse(planID) + " and IsExist = 1";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // The error path sets status 1008 and then carries on into the row loop.
            if (dt == null || errMsg != "")
            {
                errMsg = "查询出错";
                statusCode = "1008";
            }
            List<PlanInfo> r1 = new List<PlanInfo>();
            foreach (DataRow row in dt.Rows)
            {
                PlanInfo item = new PlanInfo();
                item.ID = Convert.ToInt32(row["ID"]);
                item.Name = row["Name"].ToString();
                item.CycleID = Convert.ToInt32(row["CycleID"]);
                // The cycle name is fetched with one extra query per row rather than by a join.
                sql = "select Name from CIV_PATROL_CYCLE where ID = " + item.CycleID;
                item.CycleName = DataBaseHelper.ExecuteScalar(sql).ToString();
                item.Travel = row["Travel"].ToString();
                item.CreatorName = row["Creator"].ToString();
                item.Station = row["Station"].ToString();
                item.CreateTime = row["CreateTime"].ToString();
                item.StartTime = row["StartTime"].ToString();
                item.EndTime = row["EndTime"].ToString();
                item.StartMonth = row["StartMonth"].ToString();
                item.StartWeek = row["StartWeek"].ToString();
                item.StartWeekday = row["StartWeekday"].ToString();
                item.UserIDs = row["UserIDs"].ToString();
                item.UserNames = row["UserNames"].ToString();
                item.SeedID = Convert.ToInt32(row["SeedID"]);
                item.Description = row["Description"].ToString();
                item.UseFlag = Convert.ToInt32(row["UseFlag"]);
                item.time1 = row["time1"].ToString();
                item.time2 = row["time2"].ToString();
                item.NeedFeedBack = DBTool.ToString(row["NeedFeedBack"]);
                item.WeekEndTask = DBTool.ToString(row["WeekEndTask"]);
                // select * returns fangxunLevel only once the column has been added on demand, so
                // the column is checked before it is read.
                if (dt.Columns.Contains("fangxunLevel"))
                {
                    item.fangxunLevel = DBTool.ToString(row["fangxunLevel"]);
                }
                // Attaches the plan's area. If the ID matches several rows the last one wins, and
                // when none match item.Area is left unset.
                sql = "select * from CIV_PATROL_AREA where ID = " + Convert.ToInt32(row["AreaID"]);
                DataTable dtTemp = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (dtTemp == null || errMsg != "")
                {
                    errMsg = "查询出错";
                    statusCode = "1007";
                }
                foreach (DataRow rowTemp in dtTemp.Rows)
                {
                    AreaInfo areaInfo = new AreaInfo();
                    areaInfo.ID = Convert.ToInt32(rowTemp["ID"]);
                    areaInfo.Name = rowTemp["Name"].ToString();
                    areaInfo.PathPolygon = rowTemp["PathPolygon"].ToString();
                    areaInfo.AreaPolygon = rowTemp["AreaPolygon"].ToString();
                    areaInfo.AreaType = rowTemp["AreaType"].ToString();
                    areaInfo.UserIDs = rowTemp["UserIDs"].ToString();
                    areaInfo.UserNames = rowTemp["UserNames"].ToString();
                    areaInfo.ParentID = Convert.ToInt32(rowTemp["ParentID"]);
                    areaInfo.Station = rowTemp["Station"].ToString();
                    areaInfo.Area = DBTool.ToFloat(rowTemp["Area"]);
                    item.Area = areaInfo;
                }
                r1.Add(item);
            }
            return r1;
        }

        /// <summary>
        /// 新建临时任务
        /// </summary>
        /// <returns></returns>
        public List<string> InsertTempPlan(string name, int cycleID, int areaID, string filterIDs, string travel,
            string startTime, string endTime, string userIDs, int creatorID, string description, string planType,
            out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> result = new List<string>();
            string cycleName = "";
            // The cycle name is resolved up front and stored in the task's own CycleName column,
            // which the description filters in the list methods search.
            string sql = "select Name from CIV_PATROL_CYCLE where ID =" + cycleID;
            cycleName = DataBaseHelper.ExecuteScalar(sql, out errMsg).ToString();

            //创建人姓名
            string creatorName = "";
            sql = "select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            try
            {
                creatorName = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
            }
            catch (Exception)
            {
                statusCode = "1004";
                errMsg = "查询创建人姓名失败";
            }

            //巡检任务站点
            Results<string> results = FetchPlanStationList(Convert.ToString(creatorID), "");
            // The creator's stations are joined as ",A,B,"; a null result leaves the station
            // empty.
            string station = results != null ? "," + string.Join(",", results.getMe) + "," : "";

            string userIDTemp = ",";
            string userNameTemp = ",";
            // Builds aligned ID and name lists. For "5,0,,9" with both users found, the result is
            // ",5,9," plus ",name5,name9,". Zero and blank entries are skipped, and an ID is
            // appended only after its name lookup succeeds.
            foreach (string t in userIDs.Split(','))
            {
                if (t != "0" && t != "")
                {
                    try
                    {
                        // A non-numeric ID, or a user with no row (ToString on a null scalar
                        // throws), lands in the catch. That sets status 1004, leaves the ID out
                        // and moves on to the next one.
                        sql = "select 名称 from FLOW_USERS where 用户ID = " + long.Parse(t);
                        string tUserName = DataBaseHelper.ExecuteScalar(sql).ToString();
                        userNameTemp = userNameTemp + tUserName + ",";
                        userIDTemp = userIDTemp + t + ",";
                    }
                    catch (Exception e)
                    {
                        statusCode = "1004";
                        errMsg = "查询巡检员姓名失败:" + e.Message;
                    }
                }
            }

            string filterType = DBTool.ToString(DataBaseHelper.ExecuteScalar("select ID from 工单设备反馈配置表 where 图层名称='关键点'", out errMsg));
            string filterName = "关键点";
            //插入任务数据
            sql = string.Format("insert into CIV_LEAK_TASK (PlanID,Type,Name,CycleID,CycleName,AreaID,FilterID,FilterName,TolenceTime,Travel,StartTime,EndTime,CheckState,CheckID,UserIDs,UserNames,IsSend,IsFinish,ArriveSum,FeedbackSum,PipeLenth,CreateTime,Creator,Station,Description,IsExist) " +
                "values (0,'临时','{0}',{1},'{2}',{3},'{4}','{5}',1,'{6}','{7}','{8}','已派发',0,'{9}','{10}',1,0,0,0,0,getdate(),'{11}','{12}','{13}',1);select @@IDENTITY",
                EscapeSql(name), cycleID, cycleName, areaID, filterType, filterName, EscapeSql(travel), EscapeSql(startTime),
                EscapeSql(endTime), userIDTemp, userNameTemp, creatorName, station, EscapeSql(description));
            // The scalar is the new ID from @@IDENTITY, converted to int and then widened to long.
            // 0 (a null scalar) takes the failure branch.
            long id = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql, out errMsg));
            if (id > 0)
            {
                // The code is assigned after the insert because GetCode works from the new ID and
                // planType, so it needs its own update.
                string code = new TaskInfoEx() { ID = DBTool.ToInt(id) }.GetCode(planType);
                sql = string.Format("update CIV_LEAK_TASK set Code = '{0}' where Id ={1}", code, id);
                DataBaseHelper.ExecuteNonQuery(sql, new DbPara[0]);
                try
                {
                    //插入KeyPoint信息
                    List<KeyPointInfo> keyPointInfos = new List<KeyPointInfo>();
                    PatrolOper patrolOper = new PatrolOper();
                    // filterType may hold several comma-separated IDs. Empty pieces are dropped,
                    // and each remaining ID fetches its own points for the area and the new task.
                    foreach (string filterID in filterType.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        List<KeyPointInfo> points = patrolOper.GetTaskPoints(areaID, Convert.ToInt32(filterID), id, "", "");
                        if (points != null)
                        {
                            keyPointInfos.AddRange(points);
                        }
                    }
                    // Totals are summed across all fetched groups, e.g. two groups of 12 and 8
                    // points with 100.5 and 40.25 of pipe give TotalSum 20 and TotalLenth 140.75.
                    long pointCount = 0;
                    double pipeLength = 0;
                    foreach (KeyPointInfo info in keyPointInfos)
                    {
                        pointCount += info.nPntCount;
                        pipeLength += info.dPipeLen;
                        foreach (KeyPointEx keyPoint in info.keyPointList)
                        {
                            // Each point is inserted on its own. InsertKeyPointRcd absorbs its own
                            // errors, so one bad point does not stop the rest.
                            InsertKeyPointRcd(keyPoint);
                        }
                    }
                    //更新点数和管线段长度
                    sql = string.Format(@"update CIV_LEAK_TASK set TotalSum ={0},TotalLenth={1},TotalFBSum = t2.总数量 from CIV_LEAK_TASK t1 left join
                                         (select count(lenth) as 总数量, TaskID from CIV_LEAK_TASK_POINT where type = 1 and (Class != 0 or Class is null) group by TaskID) t2 on (t1.ID = t2.TaskID)
                                         where t1.ID ={2}", pointCount, pipeLength, id);
                    // The update writes the summed totals and sets TotalFBSum from a per-task
                    // count of type-1 points whose Class is not 0 or is null. count(lenth) counts
                    // only rows with a non-null Lenth, and any error from the update is ignored.
                    try
                    {
                        DataBaseHelper.ExecuteNonQuery(sql, out errMsg);
                    }
                    catch (Exception) { }
                }
                catch (Exception ex)
                {
                    // A failure anywhere in key-point handling only rewrites errMsg; statusCode
                    // keeps the value it had.
                    errMsg = "插入KeyPoint信息出错: " + ex.Message;
                }
                // These run outside the key-point try block, so the Station recompute and the
                // trace fence happen even when point insertion failed.
                UpdateTaskStation(id.ToString());
                TraceFenceOper.CreatePatrolTraceFence(id.ToString());
            }
            else
            {
                // The helper's own error text is kept after the prefix.
                errMsg = "添加失败," + errMsg;
                statusCode = "1001";
            }
            return result;
        }

        /// <summary>
        /// 插入任务点记录
        /// </summary>
        /// <param name="keyPoint"></param>
        /// <returns></returns>
        public long InsertKeyPointRcd(KeyPointEx keyPoint)
        {
            // Stays 0 on both the success and failure paths.
            long result = 0;
            try
            {
                string err = string.Empty;
                // The Remark column is checked on every call, so the insert's column list matches
                // whichever table shape is present.
                bool hasRemark = DataBaseHelper.ExistColumn("CIV_LEAK_TASK_POINT", "Remark", out err);
                string sql = string.Empty;
                if (!hasRemark)
                {
                    // The TaskID column is filled from keyPoint.PlanID. IsArrive, IsFeedback and
                    // FeedbackID always start at 0.
                    sql = string.Format("insert into CIV_LEAK_TASK_POINT " +
                        "( Type, TaskID, LayerName, FieldName, FieldValue, Position,Geom,Lenth,IsArrive,IsFeedback,FeedbackID, GisLayer) " +
                        "values ({0},{1},'{2}','{3}','{4}', '{5}', '{6}', {7}, {8},{9},{10}, '{11}') ",
                        keyPoint.Type, keyPoint.PlanID, keyPoint.LayerName, keyPoint.FiledName, keyPoint.FiledVal,
                        keyPoint.position, keyPoint.Geom, keyPoint.Lenth, 0, 0, 0, keyPoint.GisLayer);
                }
                else
                {
                    sql = string.Format("insert into CIV_LEAK_TASK_POINT " +
                        "( Type, TaskID, LayerName, FieldName, FieldValue, Position,Geom,Lenth,IsArrive,IsFeedback,FeedbackID, GisLayer, Remark) " +
                        "values ({0},{1},'{2}','{3}','{4}', '{5}', '{6}', {7}, {8},{9},{10}, '{11}', '{12}') ",
                        keyPoint.Type, keyPoint.PlanID, keyPoint.LayerName, keyPoint.FiledName, keyPoint.FiledVal,
                        keyPoint.position, keyPoint.Geom, keyPoint.Lenth, 0, 0, 0, keyPoint.GisLayer, keyPoint.remark);
                }
                DataBaseHelper.ExecuteNonQuery(sql, new DbPara[0]);
            }
            catch (Exception)
            {
                return 0;
            }
            return result;
        }

        /// <summary>
        /// 更新计划表里的站点
        /// </summary>
        /// <param name="planID">第几条数据</param>
        /// <returns></returns>
        public static int UpdatePlanStation(string planID)
        {
            // For each active plan with users, finds the distinct type-2 groups named with '站点_'
            // that hold a role for any user whose name appears in the plan's ",a,b," UserNames.
            // FOR XML PATH('') concatenates them as "X,Y,", and the leading ',' makes Station
            // ",X,Y,". [_] in LIKE matches a literal underscore rather than any character.
            string sql = @"update CIV_LEAK_PLAN set Station = T.站点
                            from CIV_LEAK_PLAN,
                            (
	                            select ID,',' + 站点 as 站点
	                            from
	                            (
		                            select ID, 
		                            ( select 名称 + ','
		                            from 
		                            (select distinct CIV_LEAK_PLAN.ID,FLOW_GROUPS.名称 from 
		                            CIV_LEAK_PLAN 
		                            join FLOW_USERS on CIV_LEAK_PLAN.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_LEAK_PLAN.UserNames != ''
		                            join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                            join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                            and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t2
		                            where t2.ID =  t1.ID
		                            FOR XML PATH('')) as 站点
		                            from 
		                            (select distinct CIV_LEAK_PLAN.ID,FLOW_GROUPS.名称 from 
		                            CIV_LEAK_PLAN 
		                            join FLOW_USERS on CIV_LEAK_PLAN.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_LEAK_PLAN.UserNames != ''
		                            join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                            join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                            and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t1
		                            group by ID
	                            ) t2
                            ) T
                            where CIV_LEAK_PLAN.ID = T.ID and CIV_LEAK_PLAN.UserNames != '' and CIV_LEAK_PLAN.IsExist = 1";
            // With a plan ID only that plan is updated, and long.Parse rejects non-numeric text.
            // An empty ID recomputes every active plan. Plans whose users map to no station group
            // are not touched.
            if (!string.IsNullOrEmpty(planID))
            {
                sql += " and CIV_LEAK_PLAN.ID = " + long.Parse(planID);
            }
            // Returns the number of rows updated.
            return DataBaseHelper.ExecuteNonQuery(sql, new DbPara[0]);
        }

        /// <summary>
        /// 更新任务表里的站点
        /// </summary>
        /// <param name="taskID">第几条数据</param>
        /// <returns></returns>
        public static int UpdateTaskStation(string taskID)
        {
            // Same recomputation as UpdatePlanStation, applied to CIV_LEAK_TASK. An empty taskID
            // updates every active task that has users.
            string sql = @"update CIV_LEAK_TASK set Station = T.站点
                        from CIV_LEAK_TASK,
                        (
	                        select ID,',' + 站点 as 站点
	                        from
	                        (
		                        select ID, 
		                        ( select 名称 + ','
		                        from 
		                        (select distinct CIV_LEAK_TASK.ID,FLOW_GROUPS.名称 from 
		                        CIV_LEAK_TASK 
		                        join FLOW_USERS on CIV_LEAK_TASK.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_LEAK_TASK.UserNames != ''
		                        join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                        join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                        and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t2
		                        where t2.ID =  t1.ID
		                        FOR XML PATH('')) as 站点
		                        from 
		                        (select distinct CIV_LEAK_TASK.ID,FLOW_GROUPS.名称 from 
		                        CIV_LEAK_TASK 
		                        join FLOW_USERS on CIV_LEAK_TASK.UserNames like '%,' + FLOW_USERS.名称 + ',%' and CIV_LEAK_TASK.UserNames != ''
		                        join FLOW_USER_ROLE on FLOW_USERS.用户ID = FLOW_USER_ROLE.用户ID
		                        join FLOW_GROUPS on FLOW_USER_ROLE.机构ID = FLOW_GROUPS.机构ID 
		                        and FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '%站点[_]%') t1
		                        group by ID
	                        ) t2
                        ) T
                        where CIV_LEAK_TASK.ID = T.ID and  CIV_LEAK_TASK.UserNames != '' and CIV_LEAK_TASK.IsExist = 1";
            if (!string.IsNullOrEmpty(taskID))
            {
                sql += " and CIV_LEAK_TASK.ID = " + long.Parse(taskID);
            }
            return DataBaseHelper.ExecuteNonQuery(sql, new DbPara[0]);
        }

        /// <summary>
        /// 根据计划取得巡检员
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public List<string> FetchPlanLeaktorlList(string station, string userID, out string statusCode, out string errMsg, string sysType = "")
        {
            errMsg = "";
            statusCode = "0000";
            // Lists the distinct users named in any non-deleted plan's UserNames who also sit in a
            // type-2 group; the filters below choose which groups count.
            string sql = string.Format(@"
                select 
                     distinct users.名称
                from 
	                CIV_LEAK_PLAN plans
                    join FLOW_USERS users on  plans.UserNames like '%,' + users.名称 + ',%'
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where  plans.IsExist >= 1 and
                    groups.类型 = 2 and plans.UserNames != '' ");
            if (!string.IsNullOrEmpty(station))
            {
                // An explicit station name wins and must equal the group name exactly.
                sql += " and groups.名称 = '" + EscapeSql(station) + "'";
            }
            else if (!string.IsNullOrEmpty(userID))
            {
                // Otherwise the user's own stations are quoted into an IN list, e.g. "'A','B'".
                // When none are found the list becomes NULL, and IN (NULL) matches no rows.
                Results<string> results = FetchPlanStationList(userID, sysType);
                string tempSql = "";
                foreach (string t_in in results.getMe)
                {
                    tempSql = tempSql + "'" + t_in + "'" + ",";
                }
                tempSql = tempSql.Trim(',');
                if (tempSql == "")
                {
                    tempSql = "NULL";
                }
                sql += " and groups.名称 in (" + tempSql + ")";
            }
            sql += string.Format(" order by users.名称");
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // The error path sets status 1007 and then still walks dt.Rows.
            if ((dt == null) || (errMsg != ""))
            {
                errMsg = "查询失败！" + errMsg;
                statusCode = "1007";
            }
            List<string> r = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string item = dr["名称"].ToString();
                r.Add(item);
            }
            return r;
        }




        /// <summary>
        /// 根据计划取得巡检员
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public List<string> FetchTaskorlList(string station, string userID, out string statusCode, out string errMsg, string sysType = "")
        {
            errMsg = "";
            statusCode = "0000";
            List<string> result = new List<string>();
            // Unlike FetchPlanLeaktorlList, this query matches users by task creator name rather
            // than by assigned users, so it returns creators of non-deleted tasks.
            string sql = string.Format(@"
                select 
                     distinct users.名称
                from 
	                CIV_LEAK_TASK plans
                    join FLOW_USERS users on plans.Creator=users.名称 
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where plans.IsExist >= 1 and 
                    groups.类型 = 2");
            if (!string.IsNullOrEmpty(station))
            {
                sql += " and groups.名称 = '" + EscapeSql(station) + "'";
            }
            else
            {
                // This branch runs whenever no station is given. With an empty userID,
                // FetchPlanStationList returns every station, so the filter then spans all
                // stations.
                Results<string> results = FetchPlanStationList(userID, sysType);
                string tempSql = "";
                foreach (string t_in in results.getMe)
                {
                    tempSql = tempSql + "'" + t_in + "'" + ",";
                }
                tempSql = tempSql.Trim(',');
                sql += " and groups.名称 in (" + tempSql + ")";
            }
            sql += string.Format(" order by users.名称");
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if ((dt == null) || (errMsg != ""))
            {
                errMsg = "查询失败！" + errMsg;
                statusCode = "1007";
            }
            foreach (DataRow dr in dt.Rows)
            {
                result.Add(dr["名称"].ToString());
            }
            return result;
        }


        /// <summary>
        /// 根据条件获取计划列表
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="datePlanFrom"></param>
        /// <param name="datePlanTo"></param>
        /// <param name="station"></param>
        /// <param name="creator"></param>
        /// <param name="patroler"></param>
        /// <param name="description"></param>
        /// <param name="useflag"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PlanInfo> FetchPlanlist(int pageIndex, int pageSize, string sortFields, string direction,
            string myUser, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string datePlanFrom, string datePlanTo,
            string station, string creator, string patroler, string description, string useflag, string sysType, string isSend, string fangxunLevel,
            out int totalNum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;

            // The {0} slot holds the fangxunLevel column expression, so the mapping loop always
            // finds a column of that name.
            string sql = @"select 
                   plans.ID
                  ,plans.Name
                  ,plans.CycleID
                  ,plans.AreaID
                  ,plans.FilterIDs
                  ,plans.FilterNames
                  ,plans.TolenceTime
                  ,plans.Travel
                  ,plans.Creator
                  ,plans.Station
                  ,plans.CreateTime
                  ,plans.StartTime
                  ,plans.EndTime
                  ,plans.StartMonth
                  ,plans.StartWeek
                  ,plans.StartWeekday
                  ,plans.UserIDs
                  ,plans.UserNames
                  ,plans.SeedID
                  ,plans.Description
                  ,plans.UseFlag
                  ,plans.time1
                  ,plans.time2
                  ,plans.NeedFeedBack 
                  ,plans.WeekEndTask
                  ,area.Name as AreaName
                  ,cycle.Name as CycleName
                  ,{0}
                from 
	                CIV_LEAK_PLAN plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
            //新建计划加一个是否派发验证
            if (isSend == "2")
            {
                // The real column is read only when isSend is "2", the value InsertPlanStandard
                // writes for plans with a level. Every other case selects an empty literal, so the
                // query does not depend on the runtime-added column.
                sql = string.Format(sql, "plans.fangxunLevel");
            }
            else
            {
                sql = string.Format(sql, "'' as fangxunLevel");
            }
            if (!string.IsNullOrWhiteSpace(description))
            {
                // One trimmed keyword is matched as a substring against filter names, plan name,
                // area name and description, and a match on any one is enough.
                sql += string.Format(" and (plans.FilterNames like '%{0}%' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%')", EscapeSql(description.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(filter))
            {
                // Filter membership relies on the area's comma-wrapped FilterName, so "x" matches
                // ",x," but not ",xy,".
                sql += " and area.FilterName like '%," + EscapeSql(filter) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(cycleName))
            {
                sql += " and cycle.Name = '" + EscapeSql(cycleName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(creator))
            {
                sql += " and plans.Creator = '" + EscapeSql(creator) + "'";
            }
            if (!string.IsNullOrWhiteSpace(patroler))
            {
                sql += " and plans.UserNames like '%," + EscapeSql(patroler) + ",%'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // A given station is matched as a whole item of the plan's ",A,B," Station.
                sql += " and plans.Station like '%," + EscapeSql(station) + ",%'";
            }
            else
            {
                // Without a station the query is limited to the caller's stations. It starts from
                // (1=0) and ORs each one in, so a caller with no stations sees no plans.
                Results<string> results = FetchPlanStationList(myUser, sysType);
                sql += " and (1=0";
                foreach (string t_in in results.getMe)
                {
                    if (!string.IsNullOrEmpty(t_in))
                    {
                        sql += " or plans.Station like '%," + t_in + ",%'";
                    }
                }
                sql += ")";
            }
            if (!string.IsNullOrEmpty(useflag))
            {
                sql += " and plans.UseFlag = '" + EscapeSql(useflag) + "'";
            }
            if (!string.IsNullOrEmpty(isSend))
            {
                sql += " and plans.IsSend = '" + EscapeSql(isSend) + "'";
            }
            //新建计划加一个防汛级别的查询
            if (!string.IsNullOrEmpty(fangxunLevel))
            {
                sql += " and plans.fangxunLevel like '%" + EscapeSql(fangxunLevel) + "%'";
            }
            if (!string.IsNullOrWhiteSpace(datePlanFrom))
            {
                // Together with datePlanTo this selects plans whose window overlaps the range:
                // EndTime on or after the start, and StartTime before the end. Plans with NULL
                // times fail the comparison.
                sql += string.Format(" and plans.EndTime >= '{0}'", EscapeSql(datePlanFrom));
            }
            if (!string.IsNullOrWhiteSpace(datePlanTo))
            {
                try
                {
                    // datePlanTo is reparsed and rewritten through DateTime.ToString. An
                    // unparsable value is caught, and this filter is dropped.
                    DateTime dtTemp = Convert.ToDateTime(datePlanTo);
                    sql += string.Format(" and plans.StartTime < '{0}'", dtTemp.ToString());
                }
                catch (Exception) { }
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and plans.CreateTime >= '{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // Unlike datePlanTo, an unparsable dateTo is not caught, so the exception leaves
                // the method.
                DateTime dtTemp = Convert.ToDateTime(dateTo);
                sql += string.Format(" and plans.CreateTime <= '{0}'", dtTemp.ToString());
            }
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            string sqlTemp1 = "select planID,count(*) as taskNum from CIV_LEAK_TASK where IsExist >= 1 group by planID";
            sql = string.Format("select t1.*, t2.taskNum from ({0}) t1 left join ({1}) t2 on t1.ID = t2.planID", sql, sqlTemp1);
            // The filtered plans are wrapped in a left join with per-plan counts of non-deleted
            // tasks. Plans with no tasks get a null taskNum, and the count taken over this wrapped
            // query is the one returned.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);

            if ((pageIndex > 0) && (pageSize > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // Row bounds are derived from a 1-based page, e.g. pageSize 10 and pageIndex 3
                // give beginIndex 21 and endIndex 31. Paging is skipped unless page, size and sort
                // fields are all given.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // The error path sets status 1008 and then still maps dt.Rows.
            if ((dt == null) || (errMsg != ""))
            {
                errMsg = "查询失败！";
                statusCode = "1008";
            }
            List<PlanInfo> r = new List<PlanInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                PlanInfo item = new PlanInfo();
                int id = 0;
                // TryParse leaves 0 for null or unparsable cells instead of throwing.
                int.TryParse(dr["ID"].ToString(), out id);
                item.ID = id;
                item.Name = dr["Name"].ToString();
                int cycleID = 0;
                int.TryParse(dr["CycleID"].ToString(), out cycleID);
                item.CycleID = cycleID;
                item.CycleName = dr["CycleName"].ToString();
                int areaID = 0;
                int.TryParse(dr["AreaID"].ToString(), out areaID);
                item.AreaID = areaID;
                // The surrounding commas are trimmed off for display, so ",A,B," is returned as
                // "A,B".
                item.AreaName = dr["AreaName"].ToString().Trim(',');
                item.FilterIDs = dr["FilterIDs"].ToString();
                item.FilterNames = dr["FilterNames"].ToString().Trim(',');
                item.TolenceTime = dr["TolenceTime"].ToString();
                item.Travel = dr["Travel"].ToString();
                item.CreatorName = dr["Creator"].ToString();
                item.Station = dr["Station"].ToString();
                item.CreateTime = DBTool.ToDateString(dr["CreateTime"].ToString());
                item.StartTime = DBTool.ToDateString(dr["StartTime"].ToString());
                item.EndTime = DBTool.ToDateString(dr["EndTime"].ToString());
                item.StartMonth = dr["StartMonth"].ToString();
                item.StartWeek = dr["StartWeek"].ToString();
                item.StartWeekday = dr["StartWeekday"].ToString();
                item.UserIDs = dr["UserIDs"].ToString().Trim(',');
                item.UserNames = dr["UserNames"].ToString().Trim(',');
                item.Description = dr["Description"].ToString();
                item.time1 = DBTool.ToDateString(dr["time1"]);
                item.time2 = DBTool.ToDateString(dr["time2"]);
                item.NeedFeedBack = DBTool.ToString(dr["NeedFeedBack"]);
                item.WeekEndTask = DBTool.ToString(dr["WeekEndTask"]);
                int seedID = 0;
                int.TryParse(dr["SeedID"].ToString(), out seedID);
                item.SeedID = seedID;
                int _useflag = 0;
                int.TryParse(dr["UseFlag"].ToString(), out _useflag);
                item.UseFlag = _useflag;
                // This reads the taskNum column added by the wrapping join.
                item.TaskNum = DBTool.ToInt(dr["taskNum"]);
                item.fangxunLevel = DBTool.ToString(dr["fangxunLevel"]);
                r.Add(item);
            }
            return r;
        }

        /// <summary>
        /// 取巡检站点清单
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static Results<string> FetchPlanStationList(string userID, string sysType = "")
        {
            // The result carries station names in getMe on success, or an error in say on failure;
            // nothing is thrown to the caller.
            Results<string> result = new Results<string>();
            try
            {
                string err = "";
                string sql = "";
                // A given user limits the query to that user's own type-2 groups whose names start
                // with '站点_'. long.Parse makes non-numeric IDs fail into the catch. An empty user
                // returns every such group.
                if (!string.IsNullOrEmpty(userID))
                {
                    sql = string.Format(@"
                    select 
                        distinct groups.INDEXORDER,groups.名称
                    from 
                        FLOW_USERS users
	                    join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                    join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                    where 
	                    users.用户ID = {0}
	                    and groups.类型 = 2
	                    and groups.名称 like '站点[_]%'", long.Parse(userID));
                }
                else
                {
                    sql = string.Format(@"
                    select 
                        distinct groups.INDEXORDER,groups.名称
                    from 
                        FLOW_USERS users
	                    join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                    join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                    where 
	                    1=1
	                    and groups.类型 = 2
	                    and groups.名称 like '站点[_]%'");
                }
                // A system type other than "all" keeps groups whose VISIBLE is 'all' or equals
                // that type; blank or "all" skips the visibility filter.
                if (!string.IsNullOrWhiteSpace(sysType) && (!"all".Equals(sysType))) //区分各个系统的站点
                {
                    sql += " and (groups.VISIBLE = 'all' {0})";
                    sql = string.Format(sql, " or groups.VISIBLE = '" + EscapeSql(sysType) + "'");
                }
                // A data-dictionary switch set to "1" hides the '站点_全部' group from the list.
                if (WorkFlowSupport.getDataDictValue("捡漏任务统计不显示站点_全部") == "1")
                {
                    sql += " and groups.名称 != '站点_全部' ";
                }
                // Results are ordered by INDEXORDER, then by name, so callers receive stations in
                // configured order.
                sql += string.Format(" order by groups.INDEXORDER,groups.名称");
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out err);
                if ((dt == null) || (err != ""))
                {
                    // The exception routes a failed query into the same catch as parse errors,
                    // which fills say with status 1004.
                    throw new Exception("查询失败");
                }
                List<string> sl = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    sl.Add(dr["名称"].ToString());
                }
                result.getMe = sl;
            }
            catch (Exception ex)
            {
                result.say.errMsg = "查询失败:" + ex.Message;
                result.say.statusCode = "1004";
            }
            return result;
        }

        /// <summary>
        /// 删除计划模板数据(单条)
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void DeletePlan(string userID, string planID, out string statusCode, out string errMsg)
        {
            // A soft delete that sets IsExist to 0. Readers that filter on IsExist = 1 or IsExist
            // >= 1 then skip the plan, and its task rows are left as they are.
            errMsg = "";
            statusCode = "0000";
            if (string.IsNullOrEmpty(planID))
            {
                errMsg = "计划ID为空";
                statusCode = "1002";
            }
            // The ID is compared as a quoted literal, and a database error becomes status 1002.
            DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_LEAK_PLAN set IsExist=0 where ID = '{0}'", EscapeSql(planID)), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = "删除计划失败:" + errMsg;
                statusCode = "1002";
            }
        }

        /// <summary>
        /// 取巡检计划任务列表(根据计划ID)
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="planID"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TaskInfo> FetchTasklistByPlanID(int pageIndex, int pageSize, string sortFields, string direction,
        string planID, out int totalNum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            // Lists non-deleted tasks with their area and cycle names, optionally limited to one
            // plan's tasks, then counts, pages and maps them.
            string sql = @"select 
                  plans.ID
                  ,plans.PlanID
                  ,plans.Code
                  ,plans.Type
                  ,plans.Name
                  ,plans.CycleID
                  ,plans.AreaID
                  ,plans.FilterID
                  ,plans.FilterName
                  ,plans.TolenceTime
                  ,plans.Travel
                  ,plans.Creator
                  ,plans.CreateTime
                  ,plans.Station
                  ,plans.StartTime
                  ,plans.UserIDs                  
                  ,plans.EndTime
                  ,plans.UserNames
                  ,plans.Description
                  ,plans.ArriveSum
                  ,plans.FeedbackSum
                  ,plans.TotalSum
                  ,plans.TotalFBSum
                  ,plans.PipeLenth
                  ,plans.TotalLenth
                  ,plans.IsSend
                  ,plans.IsFinish
                  ,plans.CheckState
                  ,plans.IsExist
                  ,plans.TaskState
                  ,area.Name as AreaName
                  ,cycle.Name as CycleName
                from 
	                CIV_LEAK_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";

            // An empty planID drops this filter, so every non-deleted task is listed.
            if (!string.IsNullOrEmpty(planID))
            {
                sql += " and plans.PlanID = '" + EscapeSql(planID) + "'";
            }
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if ((pageIndex > 0) && (pageSize > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // Same 1-based bounds as FetchPlanlist, e.g. pageSize 20 and pageIndex 2 give 21
                // and 41.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * (pageIndex) + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if ((dt == null) || (errMsg != ""))
            {
                errMsg = "查询失败";
                statusCode = "1008";
            }
            List<TaskInfo> r = new List<TaskInfo>();
            foreach (DataRow dr in dt.Rows)
            {
                TaskInfo item = new TaskInfo();
                int id = 0;
                int.TryParse(dr["ID"].ToString(), out id);
                item.ID = id;
                int planid = 0;
                int.TryParse(dr["PlanID"].ToString(), out planid);
                item.PlanID = planid;
                item.Type = dr["Type"].ToString();
                item.Code = dr["Code"].ToString();
                item.Name = dr["Name"].ToString();
                int cycleID = 0;
                int.TryParse(dr["CycleID"].ToString(), out cycleID);
                item.CycleID = cycleID;
                // One-off tasks show no cycle name, even though they store a cycle ID.
                if (item.Type == "临时")
                {
                    item.CycleName = "";
                }
                else
                {
                    item.CycleName = dr["CycleName"].ToString();
                }
                int areaID = 0;
                int.TryParse(dr["AreaID"].ToString(), out areaID);
                item.AreaID = areaID;
                item.AreaName = dr["AreaName"].ToString().Trim(',');
                item.FilterID = dr["FilterID"].ToString();
                item.FilterName = dr["FilterName"].ToString().Trim(',');
                int tolenceTime = 0;
                int.TryParse(dr["TolenceTime"].ToString(), out tolenceTime);
                item.TolenceTime = tolenceTime;
                item.Travel = dr["Travel"].ToString();
                item.Creator = dr["Creator"].ToString();
                item.Station = dr["Station"].ToString();
                item.CreateTime = dr["CreateTime"].ToString();
                item.StartTime = dr["StartTime"].ToString();
                item.EndTime = dr["EndTime"].ToString();
                item.UserIDs = dr["UserIDs"].ToString().Trim(',');
                item.UserNames = dr["UserNames"].ToString().Trim(',');
                item.Description = dr["Description"].ToString();
                // Rows with IsExist 2 take their displayed state from TaskState instead of
                // CheckState.
                if (dr["IsExist"].ToString() == "2")
                {
                    item.CheckState = dr["TaskState"].ToString();
                }
                else
                {
                    item.CheckState = dr["CheckState"].ToString();
                }
                int isSend = 0;
                int.TryParse(dr["IsSend"].ToString(), out isSend);
                item.IsSend = isSend;
                int isFinish = 0;
                int.TryParse(dr["IsFinish"].ToString(), out isFinish);
                item.IsFinish = isFinish;
                int totalsum = 0;
                int.TryParse(dr["TotalSum"].ToString(), out totalsum);
                item.TotalSum = totalsum;
                item.TotalFBSum = DBTool.ToInt(dr["TotalFBSum"]);
                int arrivesum = 0;
                int.TryParse(dr["ArriveSum"].ToString(), out arrivesum);
                item.ArriveSum = arrivesum;
                int feedbacksum = 0;
                int.TryParse(dr["FeedbackSum"].ToString(), out feedbacksum);
                item.FeedbackSum = feedbacksum;
                double pipelenth = 0;
                double.TryParse(dr["PipeLenth"].ToString(), out pipelenth);
                // Lengths are rounded to two decimals, e.g. 12.345 becomes 12.34 under the default
                // banker's rounding.
                item.PipeLenth = Math.Round(pipelenth, 2);
                double totallenth = 0;
                double.TryParse(dr["TotalLenth"].ToString(), out totallenth);
                item.TotalLength = Math.Round(totallenth, 2);
                // The summary shows the point total, or the arrived count once a task is sent
                // (IsSend 1) and in state '已派发'.
                item.TaskDesc = "设备数:" + item.TotalSum;
                if ((isSend == 1) && (item.CheckState == "已派发"))
                {
                    item.TaskDesc = "到位数:" + item.ArriveSum;
                }
                r.Add(item);
            }
            return r;
        }

        /// <summary>
        ///删除任务计划 (根据ID)
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void DeleteTask(string taskID, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            if (string.IsNullOrEmpty(taskID))
            {
                errMsg = "计划ID为空";
                statusCode = "1002";
            }
            // Deletion is delegated to LeakOper.DeleteTask with a quoted-ID filter and false as
            // the second argument; a false return sets status 1002.
            LeakOper po = new LeakOper();
            string filter = string.Format(" ID = '{0}'", EscapeSql(taskID));
            if (!po.DeleteTask(filter, false))
            {
                errMsg = "删除计划失败:" + errMsg;
                statusCode = "1002";
            }
        }


        /// <summary>
        /// 删除任务计划
        /// </summary>
        /// <param name="taskIDs"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void DeleteTasks(string taskIDs, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            if (string.IsNullOrEmpty(taskIDs))
            {
                errMsg = "计划ID为空";
                statusCode = "1002";
            }
            // Outer commas are trimmed before parsing. ToIdList then normalises the rest, e.g. "
            // 3, 5,,7," becomes "3,5,7".
            taskIDs = taskIDs.Trim(',');
            string idList;
            try
            {
                // Any piece that is not a whole number, or that overflows long, throws. That ends
                // the method with status 1002 before any update runs.
                idList = ToIdList(taskIDs);
            }
            catch (Exception e)
            {
                errMsg = "删除计划失败:" + e.Message;
                statusCode = "1002";
                return;
            }
            // A soft delete of every listed task in one statement.
            DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_LEAK_TASK set IsExist=0 where ID in ({0})", idList), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                errMsg = "删除计划失败:" + errMsg;
                statusCode = "1002";
            }
        }


        /// <summary>
        /// 获取任务点属性
        /// </summary>
        /// <param name="id"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<KeyPoint> GetTaskPointAttr(int id, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<KeyPoint> r1 = new List<KeyPoint>();

            // Returns the type-1 points of one task that have a non-empty FieldValue, ordered by
            // layer then value. Arrive and feedback user IDs are joined to user names.
            string strSql = @"SELECT a.*,b.名称 as ArriveManName,c.名称 as FeedbackManName FROM CIV_LEAK_TASK_POINT a 
                                        left join FLOW_USERS b on a.ArriveMan=b.用户ID
                                        left join FLOW_USERS c on a.FeedbackMan=c.用户ID
                                        WHERE Type=1 and a.FieldValue!='' and a.FieldValue is not null and TaskID=" + id +
                                     " order by a.LayerName,a.FieldValue";
            // Only errMsg is checked, and a non-empty message sets status 1008.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (errMsg != "")
            {
                errMsg = "查询出错！";
                statusCode = "1008";
            }

            foreach (DataRow row in dt.Rows)
            {
                KeyPoint curInfo = new KeyPoint();
                curInfo.ID = Convert.ToInt32(row["ID"]);
                curInfo.LayerName = Convert.ToString(row["LayerName"]);
                curInfo.GisLayer = Convert.ToString(row["GisLayer"]);
                // An empty GIS layer falls back to the layer name.
                if (string.IsNullOrEmpty(curInfo.GisLayer))
                {
                    curInfo.GisLayer = curInfo.LayerName;
                }
                curInfo.FieldName = Convert.ToString(row["FieldName"]);
                curInfo.Type = Convert.ToInt32(row["Type"]);
                curInfo.FieldValue = Convert.ToString(row["FieldValue"]);
                curInfo.Position = Convert.ToString(row["Position"]);
                // DBNull cells become 0 before conversion, because Convert.ToInt32 throws on
                // DBNull.
                curInfo.IsArrive = Convert.ToInt32(row["IsArrive"] == System.DBNull.Value ? 0 : row["IsArrive"]);
                curInfo.ArriveMan = Convert.ToInt32(row["ArriveMan"] == System.DBNull.Value ? 0 : row["ArriveMan"]);
                curInfo.ArriveManName = Convert.ToString(row["ArriveManName"]);
                curInfo.ArriveTime = Convert.ToString(row["ArriveTime"]);
                curInfo.IsFeedback = Convert.ToInt32(row["IsFeedback"] == System.DBNull.Value ? 0 : row["IsFeedback"]);
                curInfo.FeedbackMan = Convert.ToInt32(row["FeedbackMan"] == System.DBNull.Value ? 0 : row["FeedbackMan"]);
                curInfo.FeedbackManName = Convert.ToString(row["FeedbackManName"]);
                curInfo.FeedbackTime = Convert.ToString(row["FeedbackTime"]);
                curInfo.FeedbackID = Convert.ToInt32(row["FeedbackID"] == System.DBNull.Value ? 0 : row["FeedbackID"]);
                // An empty Class is reported as "1".
                curInfo.KClass = DBTool.ToString(row["Class"]) == "" ? "1" : DBTool.ToString(row["Class"]);
                curInfo.Radius = DBTool.ToInt(row["Radius"]);
                r1.Add(curInfo);
            }
            return r1;
        }

        /// <summary>
        /// Loads one active task by ID together with its cycle name and area. long.Parse means
        /// non-numeric IDs throw, and an inactive or unknown ID yields an empty list.
        /// </summary>
        public List<TaskInfo> GetTempPlanInfo(string id, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Only IsExist = 1 rows count here, so tasks with IsExist 2 are not returned.
            string sql = "select * from CIV_LEAK_TASK where IsExist = 1 and Id =" + long.Parse(id);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                errMsg = "查询出错！";
            }

            List<TaskInfo> r1 = new List<TaskInfo>();
            foreach (DataRow row in dt.Rows)
            {
                TaskInfo item = new TaskInfo();
                item.ID = Convert.ToInt32(row["ID"]);
                item.Name = row["Name"].ToString();
                item.Code = row["Code"].ToString();
                item.CycleID = Convert.ToInt32(row["CycleID"]);
                // Looked up by cycle ID, even for one-off tasks.
                sql = "select Name from CIV_PATROL_CYCLE where ID = " + item.CycleID;
                item.CycleName = DataBaseHelper.ExecuteScalar(sql).ToString();
                item.Travel = row["Travel"].ToString();
                item.StartTime = DBTool.ToDateString(row["StartTime"]);
                item.EndTime = DBTool.ToDateString(row["EndTime"]);
                item.CreateTime = row["CreateTime"].ToString();
                item.Creator = row["Creator"].ToString();
                item.Description = row["Description"].ToString();
                item.AreaID = Convert.ToInt32(row["AreaID"]);
                item.ArriveSum = DBTool.ToInt(row["ArriveSum"]);
                item.FeedbackSum = DBTool.ToInt(row["FeedbackSum"]);
                item.TotalFBSum = DBTool.ToInt(row["TotalFBSum"]);
                item.TotalSum = DBTool.ToInt(row["TotalSum"]);
                item.PipeLenth = DBTool.ToDouble(row["PipeLenth"]);
                item.TotalLength = Math.Round(DBTool.ToDouble(row["TotalLenth"]), 2);
                // If the area query matches several rows the last one wins; with none, item.Area
                // stays unset.
                sql = "select * from CIV_PATROL_AREA where ID =" + item.AreaID;
                DataTable dtTemp = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (dtTemp == null || errMsg != "")
                {
                    errMsg = "区域查询出错！";
                    statusCode = "";
                }
                foreach (DataRow rowTemp in dtTemp.Rows)
                {
                    AreaInfo areaInfo = new AreaInfo();
                    areaInfo.ID = Convert.ToInt32(rowTemp["ID"]);
                    areaInfo.Name = rowTemp["Name"].ToString();
                    areaInfo.PathPolygon = rowTemp["PathPolygon"].ToString();
                    areaInfo.AreaPolygon = rowTemp["AreaPolygon"].ToString();
                    areaInfo.Area = DBTool.ToFloat(rowTemp["Area"]);
                    areaInfo.AreaType = rowTemp["AreaType"].ToString();
                    areaInfo.Station = rowTemp["Station"].ToString();
                    areaInfo.UserIDs = rowTemp["UserIDs"].ToString();
                    areaInfo.UserNames = rowTemp["UserNames"].ToString();
                    areaInfo.ParentID = Convert.ToInt32(rowTemp["ParentID"]);
                    item.Area = areaInfo;
                }


                item.FilterID = row["FilterID"].ToString();
                // Zero entries are removed from the stored list, e.g. ",0,5,0,9," becomes ",5,9,".
                item.UserIDs = row["UserIDs"].ToString().Replace(",0,", ",");
                item.UserNames = row["UserNames"].ToString();

                r1.Add(item);
            }
            return r1;
        }

        /// <summary>
        /// Lists the users who share a station with userID and also belong to a group whose name
        /// contains '检漏'. Only the given user's stations with VISIBLE in the four listed values
        /// count.
        /// </summary>
        public List<UserInfo> GetLeaktorInfoList(string userID, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            
            // Part A pairs each user with every '站点_' type-2 group they belong to, keeping users
            // who also hold a '检漏' group. Part B is the given user's visible stations, and the
            // join keeps only A rows in those stations.
            string sql = string.Format(@"select A.* from (select distinct users1.站点 as StationName, users1.机构ID as StationID, users1.名称 as 责任人, users1.用户ID from 
                            (select groups.名称 as 站点,groups.机构ID,users.* from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                            join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                            where groups.类型 = 2
                            and groups.名称 like '站点[_]%'
                            ) users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                            join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%检漏%'  or groups1.名称 like '%检漏%')) A 
                            join (select distinct groups.机构ID from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                            join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                            where groups.类型 = 2 and users.用户ID = {0}
                            and groups.名称 like '站点[_]%' and (groups.VISIBLE = '业务系统' or groups.VISIBLE = '检漏系统' or groups.VISIBLE = '手持系统' or groups.VISIBLE = 'all'))B on A.StationID = B.机构ID", long.Parse(userID));
            
            
            
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            List<UserInfo> r1 = new List<UserInfo>();
            // Rows are mapped only when errMsg is empty; otherwise status 1008 is set.
            if (string.IsNullOrEmpty(errMsg))
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    UserInfo curInfo = new UserInfo();
                    // Columns are read by position in A's order: 0 station name, 1 station ID, 2
                    // user name, 3 user ID. Reordering the select breaks this mapping.
                    curInfo.StationName = dt.Rows[i][0].ToString();
                    curInfo.StationID = int.Parse(dt.Rows[i][1].ToString());
                    curInfo.ID = int.Parse(dt.Rows[i][3].ToString());
                    curInfo.Name = dt.Rows[i][2].ToString();
                    r1.Add(curInfo);
                }
            }
            else
            {
                errMsg = "查询出错！";
                statusCode = "1008";
            }
            return r1;
        }

        /// <summary>
        /// Rewrites an existing task's name, area, times, users and description. The filter is
        /// reset to the '关键点' label with an empty FilterID.
        /// </summary>
        public void EditTempPlan(string endTime, string userIDs, string travel, string id, string description,
            int creatorID, string name, int cycleID, int areaID, string startTime, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            //判断是否存在相同名称的计划
            string sql = "select ID from CIV_LEAK_TASK where Name= '" + EscapeSql(name) + "' and IsExist = 1 and ID not in (" + long.Parse(id) + ")";
            int m = DataBaseHelper.ExecuteDataTable(sql, out errMsg).Rows.Count;

            //创建人姓名
            string creatorName = "";
            sql = "select 名称 from FLOW_USERS where 用户ID = " + creatorID;
            try
            {
                creatorName = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
            }
            catch (Exception)
            {
                statusCode = "1004";
                errMsg = "查询创建人姓名失败";
            }

            //巡检任务站点
            string station = ",";
            // The station list is built here, but the update below does not write it.
            Results<string> results = new Results<string>();
            results = FetchPlanStationList(Convert.ToString(creatorID));
            foreach (string t_in in results.getMe)
            {
                station = station + t_in + ",";
            }


            string userIDTemp = ",";
            string userNameTemp = ",";
            // A one-character ID such as "5" is looked up directly and wrapped as ",5,".
            if (userIDs.Length == 1)
            {
                sql = "select 名称 from FLOW_USERS where 用户ID = " + userIDs;
                try
                {
                    string oneUserName = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
                    userNameTemp = userNameTemp + oneUserName + ",";
                    userIDTemp = userIDTemp + userIDs + ",";
                }
                catch (Exception e)
                {
                    statusCode = "1004";
                    errMsg = "查询检漏员姓名失败:" + e.Message;
                }
            }

            else
            {
                // Same aligned-list rule as InsertTempPlan. Blank and "0" entries are skipped,
                // non-numeric ones fall into the catch, and IDs whose name comes back empty are
                // skipped.
                foreach (string t in userIDs.Split(','))
                {
                    if (t != "0" && t != "")
                    {
                        try
                        {
                            sql = "select 名称 from FLOW_USERS where 用户ID = " + long.Parse(t);
                            string tUserName = Convert.ToString(DataBaseHelper.ExecuteScalar(sql));
                            if (string.IsNullOrEmpty(tUserName))
                            {
                                continue;
                            }
                            userNameTemp = userNameTemp + tUserName + ",";
                            userIDTemp = userIDTemp + t + ",";
                        }
                        catch (Exception e)
                        {
                            statusCode = "1004";
                            errMsg = "查询检漏员姓名失败:" + e.Message;
                        }
                    }
                }
            }

            // Every listed field is overwritten, and empty input writes empty text. The user lists
            // are the rebuilt comma-wrapped ones.
            sql = @"update CIV_LEAK_TASK set Name = '" + EscapeSql(name) + "'," +
                "AreaID =" + areaID + ",FilterID ='',FilterName='关键点'" +
                ",Travel ='" + EscapeSql(travel) + "'" +
                ",StartTime='" + EscapeSql(startTime) + "'" +
                ",EndTime='" + EscapeSql(endTime) + "'" +
                ",UserIDs='" + userIDTemp + "'" +
                ",UserNames='" + userNameTemp + "'" +
                ",Description ='" + EscapeSql(description) + "' where ID=" + long.Parse(id);
            // A non-positive affected-row count means the ID matched no row, and status 1001 is
            // set.
            if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 1)
            {
                statusCode = "1001";
                errMsg = "编辑失败!";
            }
        }

        /// <summary>
        /// 获取上报故障信息列表
        /// </summary>
        /// <param name="taskID"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<ReportPointInfo> reportPoint(int taskID, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Reports are matched to the task through the task's Code, since reports store the
            // task code and not its ID.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from CIV_LEAK_REPORT where 检漏任务编号=(SELECT Code from CIV_LEAK_TASK where ID={0})", taskID), out errMsg);
            // The error path sets status 1008 and then still walks the table.
            if (dt == null || errMsg != "")
            {
                errMsg = "查询失败";
                statusCode = "1008";
            }
            List<ReportPointInfo> r1 = new List<ReportPointInfo>();

            foreach (DataRow row in dt.Rows)
            {
                ReportPointInfo item = new ReportPointInfo();
                item.ID = DBTool.ToInt(row["ID"]);
                item.检漏任务编号 = DBTool.ToString(row["检漏任务编号"]);
                item.上报站点 = DBTool.ToString(row["上报站点"]);
                item.上报人名称 = DBTool.ToString(row["上报人名称"]);
                item.上报人部门 = DBTool.ToString(row["上报人部门"]);
                item.上报时间 = DBTool.ToString(row["上报时间"]);
                item.现场图片 = DBTool.ToString(row["现场图片"]);
                item.现场录音 = DBTool.ToString(row["现场录音"]);
                item.单位 = DBTool.ToString(row["单位"]);
                item.检漏单位 = DBTool.ToString(row["检漏单位"]);
                item.漏水地址 = DBTool.ToString(row["漏水地址"]);
                item.漏水区域 = DBTool.ToString(row["漏水区域"]);
                item.报漏形式 = DBTool.ToString(row["报漏形式"]);
                item.定点编号 = DBTool.ToString(row["定点编号"]);
                item.定点图 = DBTool.ToString(row["定点图"]);
                item.故障类别 = DBTool.ToString(row["故障类别"]);
                item.现场情况说明 = DBTool.ToString(row["现场情况说明"]);
                // The coordinate column '坐标位置' is exposed as Position.
                item.Position = DBTool.ToString(row["坐标位置"]);
                r1.Add(item);
            }
            return r1;
        }

        /// <summary>
        /// 取任务各个状态下的数量，通过传进来的各个条件
        /// </summary>
        /// <param name="myUser">当前用户名</param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="description"></param>
        /// <param name="creator"></param>
        /// <param name="leaktor"></param>
        /// <param name="checkState"></param>
        /// <param name="sysType"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<TaskItemState> getTaskInfoStateNum(string myUser,
            string type, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string station, string description,
            string creator, string leaktor, string checkState, string sysType, string isSend, // 添加派发参数
            out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // Builds the same task filter as FetchTasklist and then counts tasks per CheckState.
            // The two methods must stay in step so that counts match the listed rows.
            string sql = @"select 
                  plans.ID
                  ,plans.PlanID
                  ,plans.Code
                  ,plans.Type
                  ,plans.Name
                  ,plans.CycleID
                  ,plans.AreaID
                  ,plans.FilterID
                  ,plans.FilterName
                  ,plans.TolenceTime
                  ,plans.Travel
                  ,plans.Creator
                  ,plans.CreateTime
                  ,plans.Station
                  ,plans.StartTime
                  ,plans.UserIDs                  
                  ,plans.EndTime
                  ,plans.UserNames
                  ,plans.Description
                  ,plans.ArriveSum
                  ,plans.FeedbackSum
                  ,plans.TotalSum
                  ,plans.PipeLenth
                  ,plans.TotalLenth
                  ,plans.IsSend
                  ,plans.IsFinish
                  ,plans.CheckState
                  ,plans.IsExist
                  ,plans.TaskState
                  ,area.Name as AreaName
                  ,cycle.Name as CycleName
                from 
	                CIV_LEAK_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
            // The filters are appended with the same meanings used in FetchTasklist.
            if (!string.IsNullOrEmpty(type))
            {
                sql += " and plans.Type = '" + EscapeSql(type) + "'";
            }
            if (!string.IsNullOrEmpty(description))
            {
                // The keyword is trimmed and escaped once and then reused in every LIKE term; it
                // also searches the task code and the stored CycleName.
                description = EscapeSql(description.Trim());
                sql += " and (plans.FilterName like '%" + description + "%' or plans.code like '%" + description + "%' or plans.Name like '%" + description + "%' or area.Name like '%" + description + "%' or plans.description like '%" + description + "%' or plans.CycleName like '%" + description + "%')";
            }
            if (!string.IsNullOrEmpty(filter))
            {
                sql += " and area.FilterName like '%," + EscapeSql(filter) + ",%'";
            }
            if (!string.IsNullOrEmpty(cycleName))
            {
                sql += " and cycle.Name = '" + EscapeSql(cycleName) + "'";
            }
            if (!string.IsNullOrEmpty(isSend))
            {
                // "-1" means any of IsSend 0 or 1; any other value must match exactly.
                if (isSend == "-1")
                {
                    sql += " and plans.IsSend in ('0','1')";
                }
                else
                {
                    sql += " and plans.IsSend = '" + EscapeSql(isSend) + "'";
                }
            }
            // Several stations may be passed as "A,B", and a task matches if its Station contains
            // any one of them.
            if (!string.IsNullOrEmpty(station))
            {
                sql += " and (1=0 ";
                foreach (var item in station.Split(','))
                {
                    sql += " or plans.Station like '%," + EscapeSql(item) + ",%'";
                }
                sql += ")";
            }
            else
            {
                // Without a station, scope comes from MyPlan.FetchTaskStationList. The (1=0 …)
                // clause matches nothing when the user has no stations.
                List<string> results = MyPlan.FetchTaskStationList(myUser, sysType).getMe;
                sql += " and (1=0";
                foreach (string t_in in results)
                {
                    if (!string.IsNullOrEmpty(t_in))
                    {
                        sql += " or plans.Station like '%," + t_in + ",%'";
                    }
                }
                sql += ")";
            }
            if (!string.IsNullOrEmpty(creator))
            {
                sql += " and plans.Creator = '" + EscapeSql(creator) + "'";
            }
            if (!string.IsNullOrEmpty(leaktor))
            {
                sql += " and plans.userNames like '%," + EscapeSql(leaktor) + ",%'";
            }
            if (!string.IsNullOrEmpty(checkState))
            {
                // '未派发' is treated as every state other than '已派发', not as a literal state value.
                if (checkState == "未派发")
                {
                    sql += " and plans.CheckState != '已派发'";
                }
                else
                {
                    sql += " and plans.CheckState = '" + EscapeSql(checkState) + "'";
                }
            }

            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and plans.EndTime >= '{0}'", EscapeSql(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {

                try
                {
                    // The end is normalised to "yyyy-MM-dd HH:mm:ss". An unparsable value is
                    // ignored and the filter dropped.
                    DateTime dtTemp = Convert.ToDateTime(dateTo);
                    sql += string.Format(" and plans.StartTime <= '{0}'", dtTemp.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                catch (Exception) { }
            }

            //需要用到各个条件，所以再重载一个按照条件来统计各个状态的数量方法
            List<TaskItemState> taskItemStateList = GetStateNumBySql(sql, checkState);
            // An empty list sets status 1004 and returns null instead of an empty list.
            if (taskItemStateList == null || taskItemStateList.Count == 0)
            {
                statusCode = "1004";
                errMsg = "没有查到各种状态下任务的数量...";
                return null;
            }
            else
            {
                return taskItemStateList;
            }
        }

        /// <summary>
        /// 根据sql语句取得各个状态下的任务数量
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public List<TaskItemState> GetStateNumBySql(string sql, string checkState = "")
        {
            // Wraps the caller's query, groups it by CheckState and returns one entry per state.
            // The entries include '全部' and a derived '未派发' count.
            List<TaskItemState> result = new List<TaskItemState>();

            // The caller's select becomes a derived table, so every filter already in it applies
            // to the counts.
            string sqlTemp = string.Format(@"select CheckState, COUNT(*) as NUM from ({0}) baseTable", sql);
            sqlTemp += " group by CheckState";

            int totalNum = 0;
            Dictionary<string, int> dictState = new Dictionary<string, int>();
            // The six keys are seeded with 0, so the result always includes them even when no rows
            // have that state.
            dictState.Add("全部", 0);
            dictState.Add("未审核", 0);
            dictState.Add("待审核", 0);
            dictState.Add("已派发", 0);
            dictState.Add("未通过", 0);
            dictState.Add("未派发", 0);
            // An empty query skips the database and returns the six zero entries.
            if (!string.IsNullOrEmpty(sql))
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable(sqlTemp);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState curState = new EventItemState();
                    curState.Status = dt.Rows[i]["CheckState"].ToString();
                    curState.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    // The total sums only the states named in the comma-separated checkState, or
                    // all states when it is empty. For example, with checkState "已派发" only that
                    // state's count is added.
                    if (String.IsNullOrEmpty(checkState) || checkState.Split(',').Contains<string>(curState.Status))
                        totalNum += curState.Num;
                    // States found in the data but not seeded are added as extra entries.
                    if (dictState.ContainsKey(curState.Status))
                    {
                        dictState[curState.Status] = curState.Num;
                    }
                    else
                    {
                        dictState.Add(curState.Status, curState.Num);
                    }
                }
                dictState["全部"] = totalNum;
                // '未派发' is derived rather than read. For rows 已派发 4, 待审核 3 and 未通过 1 with no
                // checkState, 全部 is 8 and 未派发 is 8 − 4 = 4.
                dictState["未派发"] = totalNum - dictState["已派发"];
            }

            foreach (KeyValuePair<string, int> item in dictState)
            {
                TaskItemState curState = new TaskItemState();
                curState.Status = item.Key;
                curState.Num = item.Value;
                result.Add(curState);
            }
            return result;
        }

        /// <summary>
        /// 根据条件获取任务列表
        /// </summary>
        /// <returns></returns>
        public List<TaskInfo> FetchTasklist(int nPageIndex, int nPageSize, string sortFields, string direction,
            string myUser, string type, string name, string regName, string filter, string cycleName,
            string dateFrom, string dateTo, string station, string description,
            string creator, string leaktor, string checkState, string sysType, string isSend,
            out int nTotalNum, out string errMsg, out string statusCode)
        {
            {
                errMsg = "";
                statusCode = "0000";
                nTotalNum = 0;
                // The cycle name is aliased CycleNames so it does not collide with the task's own
                // CycleName column, which plans.* already returns.
                string sql = @"select 
                  plans.*
                  ,area.Name as AreaName
                  ,area.PathPolygon
                  ,area.AreaPolygon
                  ,area.AreaType
                  ,cycle.Name as CycleNames
                from 
	                CIV_LEAK_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
                if (!string.IsNullOrEmpty(type))
                {
                    sql += " and plans.Type = '" + EscapeSql(type) + "'";
                }
                if (!string.IsNullOrEmpty(description))
                {
                    // The keyword is trimmed and then escaped inside the format call, so it is
                    // matched across the filter name, code, name, area, description and CycleName.
                    description = description.Trim();
                    sql += string.Format(" and (plans.FilterName like '%{0}%' or plans.code like '%{0}%' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%' or plans.CycleName like '%{0}%')", EscapeSql(description));
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    sql += " and area.FilterName like '%," + EscapeSql(filter) + ",%'";
                }
                if (!string.IsNullOrEmpty(cycleName))
                {
                    sql += " and cycle.Name = '" + EscapeSql(cycleName) + "'";
                }
                if (!string.IsNullOrEmpty(isSend))
                {
                    if (isSend == "-1")
                    {
                        sql += " and plans.IsSend in ('0','1')";
                    }
                    else
                    {
                        sql += " and plans.IsSend = '" + EscapeSql(isSend) + "'";
                    }
                }
                // The base text ends in whitespace, so "and" needs no leading space. For "A,B"
                // each station adds " plans.Station like … or", and the final two characters are
                // cut off to drop the trailing "or".
                if (!string.IsNullOrEmpty(station))
                {
                    sql += "and ( ";
                    foreach (var item in station.Split(','))
                    {
                        sql += " plans.Station like '%," + EscapeSql(item) + ",%' or";
                    }
                    sql = sql.Substring(0, sql.Length - 2);
                    sql += ")";
                }
                else
                {
                    // Without stations the caller's task stations are ORed onto (1=0), so a caller
                    // with none gets no rows.
                    List<string> stationList = MyPlan.FetchTaskStationList(myUser, sysType).getMe;
                    sql += " and (1=0";
                    foreach (string t_in in stationList)
                    {
                        if (!string.IsNullOrEmpty(t_in))
                        {
                            sql += " or plans.Station like '%," + t_in + ",%'";
                        }
                    }
                    sql += ")";
                }

                if (!string.IsNullOrEmpty(creator))
                {
                    sql += " and plans.Creator = '" + EscapeSql(creator) + "'";
                }
                if (!string.IsNullOrEmpty(leaktor))
                {
                    sql += " and plans.userNames like '%," + EscapeSql(leaktor) + ",%'";
                }
                if (!string.IsNullOrEmpty(checkState))
                {
                    if (checkState == "未派发")
                    {
                        sql += " and plans.CheckState != '已派发'";
                    }
                    else
                    {
                        sql += " and plans.CheckState = '" + EscapeSql(checkState) + "'";
                    }
                }

                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    sql += string.Format(" and plans.EndTime >= '{0}'", EscapeSql(dateFrom));
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    try
                    {
                        DateTime dtTemp = Convert.ToDateTime(dateTo);
                        sql += string.Format(" and plans.StartTime <= '{0}'", dtTemp.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    catch (Exception) { }
                }
                // The total is counted before paging, so it covers every filtered task and not
                // just one page.
                nTotalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
                if ((nPageIndex > 0) && (nPageSize > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
                {
                    // Row bounds for a 1-based page, e.g. size 15 and page 2 give 16 and 31.
                    int beginIndex = nPageSize * (nPageIndex - 1) + 1;
                    int endIndex = nPageSize * (nPageIndex) + 1;
                    sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
                }
                DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                // The error path sets status 1008 and then still uses dt.
                if ((dt == null) || (errMsg != ""))
                {
                    errMsg = "查询失败！";
                    statusCode = "1008";
                }
                // The '防汛级别' column is read only if plans.* returns it.
                bool isContianFangXun = dt.Columns.Contains("防汛级别");
                List<TaskInfo> r = new List<TaskInfo>();
                foreach (DataRow dr in dt.Rows)
                {
                    TaskInfo item = new TaskInfo();
                    int id = 0;
                    int.TryParse(dr["ID"].ToString(), out id);
                    item.ID = id;
                    int planid = 0;
                    int.TryParse(dr["PlanID"].ToString(), out planid);
                    item.PlanID = planid;
                    item.Type = dr["Type"].ToString();
                    item.Code = dr["Code"].ToString();
                    item.Name = dr["Name"].ToString();
                    int cycleID = 0;
                    int.TryParse(dr["CycleID"].ToString(), out cycleID);
                    item.CycleID = cycleID;
                    if (item.Type == "临时")
                    {
                        item.CycleName = "";
                    }
                    else
                    {
                        item.CycleName = dr["CycleNames"].ToString();
                    }
                    int areaID = 0;
                    int.TryParse(dr["AreaID"].ToString(), out areaID);
                    item.AreaID = areaID;
                    item.AreaName = dr["AreaName"].ToString().Trim(',');
                    item.FilterID = dr["FilterID"].ToString();
                    item.FilterName = dr["FilterName"].ToString().Trim(',');
                    int tolenceTime = 0;
                    int.TryParse(dr["TolenceTime"].ToString(), out tolenceTime);
                    item.TolenceTime = tolenceTime;
                    item.Travel = dr["Travel"].ToString();
                    item.Creator = dr["Creator"].ToString();
                    item.Station = dr["Station"].ToString();
                    item.CreateTime = DBTool.ToDateString(dr["CreateTime"]);
                    item.StartTime = DBTool.ToDateString(dr["StartTime"].ToString());
                    item.EndTime = DBTool.ToDateString(dr["EndTime"].ToString());
                    item.UserIDs = dr["UserIDs"].ToString().Trim(',');
                    item.UserNames = dr["UserNames"].ToString().Trim(',');
                    item.Description = dr["Description"].ToString();
                    // Rows with IsExist 2 show their state from TaskState, matching
                    // FetchTasklistByPlanID.
                    if (dr["IsExist"].ToString() == "2")
                    {
                        item.CheckState = dr["TaskState"].ToString();
                    }
                    else
                    {
                        item.CheckState = dr["CheckState"].ToString();
                    }
                    int nIsSend = 0;
                    int.TryParse(dr["IsSend"].ToString(), out nIsSend);
                    item.IsSend = nIsSend;
                    int isFinish = 0;
                    int.TryParse(dr["IsFinish"].ToString(), out isFinish);
                    item.IsFinish = isFinish;
                    int totalsum = 0;
                    int.TryParse(dr["TotalSum"].ToString(), out totalsum);
                    item.TotalSum = totalsum;
                    item.TotalFBSum = DBTool.ToInt(dr["TotalFBSum"]);
                    int arrivesum = 0;
                    int.TryParse(dr["ArriveSum"].ToString(), out arrivesum);
                    item.ArriveSum = arrivesum;
                    int feedbacksum = 0;
                    int.TryParse(dr["FeedbackSum"].ToString(), out feedbacksum);
                    item.FeedbackSum = feedbacksum;
                    double pipelenth = 0;
                    double.TryParse(dr["PipeLenth"].ToString(), out pipelenth);
                    item.PipeLenth = Math.Round(pipelenth, 2);
                    double totallenth = 0;
                    double.TryParse(dr["TotalLenth"].ToString(), out totallenth);
                    item.TotalLength = Math.Round(totallenth, 2);
                    // The summary shows points and pipe length, or "arrived/total" once a task is
                    // sent and dispatched, e.g. "到位数:3/20".
                    item.TaskDesc = "设备数:" + item.TotalSum + "    管线长度:" + item.TotalLength;
                    if ((nIsSend == 1) && (item.CheckState == "已派发"))
                    {
                        item.TaskDesc = "到位数:" + item.ArriveSum + "/" + item.TotalSum;
                    }
                    // Only the ID, name and type of the area are filled here, taken from the
                    // joined columns.
                    AreaInfo areaInfo = new AreaInfo();
                    areaInfo.ID = Convert.ToInt32(dr["AreaID"]);
                    areaInfo.Name = Convert.ToString(dr["AreaName"]);
                    areaInfo.AreaType = Convert.ToString(dr["AreaType"]);
                    item.Area = areaInfo;

                    if (isContianFangXun)
                    {
                        item.FloodPreventionLevel = DBTool.ToString(dr["防汛级别"]);
                    }

                    r.Add(item);
                }
                return r;
            }
        }

        /// <summary>
        /// 检漏任务派发
        /// </summary>
        /// <param name="nSenderID"></param>
        /// <param name="senderName"></param>
        /// <param name="ids"></param>
        /// <param name="type"></param>
        /// <param name="name"></param>
        /// <param name="regName"></param>
        /// <param name="filter"></param>
        /// <param name="cycleName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="description"></param>
        /// <param name="creator"></param>
        /// <param name="leaktor"></param>
        /// <param name="checkState"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public void SendLeakTask(int nSenderID, string senderName, string checkName, // 发送人信息
            string ids, // 发送计划id
            string myUser,//  当前用户名
            string type, string name, string regName, string filter, string cycleName,//未添加
            string dateFrom, string dateTo, string station, string description,//未添加
            string creator, string leaktor, string checkState, out string statusCode, out string errMsg)// 添加查询条件
        {
            errMsg = "";
            statusCode = "0000";
            nSenderID = 0;

            DateTime dtCreateTime = DateTime.Now;
            string sNowTime = dtCreateTime.ToString();
            // The shared FROM/WHERE fragment is reused for both the update and the ID select
            // below. Only active tasks with non-empty UserIDs and UserNames are ever touched.
            string sql = @" from 

                    CIV_LEAK_TASK plans

                    left join CIV_PATROL_AREA area on plans.AreaID = area.ID

                    left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                    where
                    plans.IsExist = 1
                    and (plans.UserIDs is not null and plans.UserIDs != '')
                    and (plans.UserNames is not null and plans.UserNames != '')";


            if (!string.IsNullOrWhiteSpace(ids))//传进来的ids
            {
                // Explicit IDs replace every other filter. Each ID is escaped and quoted, e.g.
                // "3,5" becomes "'3','5'".
                sql += string.Format(" and plans.ID in ({0}) ", string.Join<string>(",", ids.Split(',').Select<string, string>((a) => { return string.Format("'{0}'", EscapeSql(a)); })));
            }
            else
            {
                #region 判断传进来的条件加在查询条件上
                if (!string.IsNullOrEmpty(type))
                {
                    sql += " and plans.Type = '" + EscapeSql(type) + "'";
                }

                if (!string.IsNullOrEmpty(description))
                {
                    description = EscapeSql(description.Trim());
                    // The code must match exactly, while the name, area, description and CycleName
                    // match by substring.
                    sql += " and (plans.code = '" + description + "' or plans.Name like '%" + description + "%' or area.Name like '%" + description + "%' or plans.description like '%" + description + "%' or plans.CycleName like '%" + description + "%')";
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    sql += " and area.FilterName like '%," + EscapeSql(filter) + ",%'";
                }
                if (!string.IsNullOrEmpty(cycleName))
                {
                    sql += " and cycle.Name = '" + EscapeSql(cycleName) + "'";
                }

                // With no explicit station the caller's task stations are ORed onto (1=0), so a
                // caller with none dispatches nothing.
                if (!string.IsNullOrEmpty(station))
                {
                    sql += " and plans.Station like '%," + EscapeSql(station) + ",%'";
                }
                else
                {
                    List<string> results = MyPlan.FetchTaskStationList(myUser, "").getMe;
                    sql += " and (1=0";
                    foreach (string t_in in results)
                    {
                        if (!string.IsNullOrEmpty(t_in))
                        {
                            sql += " or plans.Station like '%," + t_in + ",%'";
                        }
                    }
                    sql += ")";
                }
                if (!string.IsNullOrEmpty(creator))
                {
                    sql += " and plans.Creator = '" + EscapeSql(creator) + "'";
                }
                if (!string.IsNullOrEmpty(leaktor))
                {
                    sql += " and plans.userNames like '%," + EscapeSql(leaktor) + ",%'";
                }
                if (!string.IsNullOrEmpty(checkState))
                {
                    sql += " and plans.CheckState = '" + EscapeSql(checkState) + "'";
                }

                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    // The date range here tests StartTime from and EndTime to, so tasks must lie
                    // inside the range. The list methods test overlap instead.
                    sql += string.Format(" and plans.StartTime >= '{0}'", EscapeSql(dateFrom));
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {

                    try
                    {
                        DateTime dtTemp = Convert.ToDateTime(dateTo);
                        sql += string.Format(" and plans.EndTime <= '{0}'", dtTemp.ToString());
                    }
                    catch (Exception) { }
                }
                #endregion
            }

            string sqlTemper = "";

            #region 发送计划修改状态 2016.12.23
            // A single update sets IsSend and CheckState on every matching row. A database error
            // sets status 1007, and the fence step still runs.
            sqlTemper = "update CIV_LEAK_TASK set IsSend = '1', CheckState = '已派发' " + sql;
            DataBaseHelper.ExecuteNonQuery(sqlTemper, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1007";
                errMsg = "计划分派失败！";
            }
            #endregion
            //送检测系统进行缓冲区匹配
            DataTable taskListForFence;
            // IDs are selected again through the same fragment after the update has run, so any
            // condition on CheckState is checked against the new value.
            sqlTemper = "select plans.ID " + sql;
            taskListForFence = DataBaseHelper.ExecuteDataTable(sqlTemper);
            //遍历
            List<string> ls = new List<string>();
            foreach (DataRow dr in taskListForFence.Rows)
            {
                ls.Add(DBTool.ToString(dr["ID"]));
            }
            // The IDs are joined as "3,5,…" and passed to TraceFenceOper in a single call.
            TraceFenceOper.CreatePatrolTraceFence(string.Join<string>(",", ls));

        }

        /// <summary>
        /// 转义拼入SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted SQL literal, e.g.
            // "a'b" becomes "a''b". null is returned as null, and string.Format then renders it as
            // empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的ID串转换为数字ID列表
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private static string ToIdList(string ids)
        {
            // Splits on commas and drops empty pieces, then trims and parses each piece as a long.
            // " 3, 5,,7" gives "3,5,7". Any non-numeric or out-of-range piece throws.
            return string.Join(",", ids.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => long.Parse(s.Trim()).ToString()));
        }
    }
}
