/*
 * Lists, deletes and moves patrol tasks in CIV_PATROL_TASK through review, building SQL text by
 * appending filter clauses and running it through DatabaseHelper.Instance. The list methods count
 * the filtered query first, then optionally wrap it for paging, then map each row into a task
 * entity wrapped in ResultsEx, putting failures into say instead of throwing. When no station is
 * given, the station scope comes from FetchTaskStationList, which hands off to
 * FetchPlanStationList. The review methods share one state column: SendTaskCheck and
 * SendTaskCheckV1 set CheckState to '待审核', and ExamineTaskCheck then sets it to '已派发' or '未通过';
 * the list methods read it back to choose the task summary. Free text goes through EscapeSqlText
 * and ID lists through ToSqlIdList before being placed in SQL.
 */
using Robot;
using System;
using System.Collections.Generic;
using System.Linq;
using Entity = MapGISCitySvr_Patrol_Standard.Entity;
using System.Data;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module {
    public partial class MyPlan {
        /// <summary>
        /// 获取计划任务（防汛）
        /// </summary>
        public static ResultsEx<Entity.TaskInfoV1> FetchTasklistV1(int pageIndex, int pageSize, string sortFields, string direction, string myUser, string type, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState, string sqlWhere, string sysType = "", string isSend = "") {
            // The result object is always returned; any failure below is caught and reported as
            // statusCode "1004" with the exception message, and getMe is not assigned in that
            // case.
            var results = new ResultsEx<Entity.TaskInfoV1>();
            results.currentPageIndex = pageIndex;
            try {
                string err = "";
                int totalRcdNum = 0;
                // IsExist >= 1 keeps both 1 and 2 rows while hiding soft-deleted rows (IsExist 0,
                // set by DeleteTasks). IsExist 2 later makes CheckState come from TaskState.
                string sql = @"select 
                  plans.*
                  ,area.Name as AreaName
                  ,area.PathPolygon
                  ,area.AreaPolygon
                  ,area.AreaType
                  ,cycle.Name as CycleNames
                from 
	                CIV_PATROL_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
                if(!string.IsNullOrEmpty(type)) {
                    // Each filter is skipped when its argument is null or empty, and otherwise
                    // adds one " and ..." clause to the base where.
                    sql += " and plans.Type = '" + EscapeSqlText(type) + "'";
                }
                if (!string.IsNullOrEmpty(description)) {
                    description = EscapeSqlText(description.Trim());
                    // One trimmed, escaped value is matched as a substring against six columns at
                    // once, so a single search box matches code, name, area, description or cycle
                    // text.
                    sql += string.Format(" and (plans.FilterName like '%{0}%' or plans.code like '%{0}%' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%' or plans.CycleName like '%{0}%')", description);
                }
                if (!string.IsNullOrEmpty(filter)) {
                    // Area FilterName is stored wrapped in commas, so '%,x,%' matches a whole list
                    // item only: filter "5" matches ",3,5," but not ",3,50,".
                    sql += " and area.FilterName like '%," + EscapeSqlText(filter) + ",%'";
                }
                if (!string.IsNullOrEmpty(cycleName)) {
                    sql += " and cycle.Name = '" + EscapeSqlText(cycleName) + "'";
                }
                if (!string.IsNullOrEmpty(isSend)) {
                    // "-1" selects both sent states, '0' and '1'; any other value is matched
                    // exactly.
                    if (isSend == "-1") {
                        sql += " and plans.IsSend in ('0','1')";
                    }
                    else {
                        sql += " and plans.IsSend = '" + EscapeSqlText(isSend) + "'";
                    }
                }
                if (!string.IsNullOrEmpty(station)) {
                    // Builds an OR chain with one like-clause per comma-separated station. Each
                    // piece ends in " or", and Substring cuts the last two characters: "A,B"
                    // becomes "plans.Station like '%,A,%' or plans.Station like '%,B,%'".
                    sql += "and (";
                    foreach (var sta in station.Split(',')) {
                        sql += " plans.Station like '%," + EscapeSqlText(sta) + ",%' or";
                    }
                    sql = sql.Substring(0, sql.Length - 2);
                    sql += ")";
                }
                else {
                    // Without an explicit station, the query is scoped to the stations of myUser.
                    // Starting from 1=0 means an empty station list yields no rows rather than all
                    // rows, and blank station names are skipped.
                    var sta = FetchTaskStationList(myUser, sysType);
                    sql += " and (1=0";
                    foreach (var s in sta.getMe) {
                        if (string.IsNullOrEmpty(s))
                            continue;
                        sql += " or plans.Station like '%," + EscapeSqlText(s) + ",%'";
                    }
                    sql += ")";
                }
                if (!string.IsNullOrEmpty(creator)) {
                    sql += " and plans.Creator = '" + EscapeSqlText(creator) + "'";
                }
                if (!string.IsNullOrEmpty(patroler)) {
                    sql += " and plans.userNames like '%," + EscapeSqlText(patroler) + ",%'";
                }
                if (!string.IsNullOrEmpty(checkState)) {
                    // "未派发" is not a stored value here. It selects every task whose CheckState is
                    // anything other than '已派发'.
                    if (checkState == "未派发") {
                        sql += " and plans.CheckState != '已派发'";
                    }
                    else {
                        sql += " and plans.CheckState = '" + EscapeSqlText(checkState) + "'";
                    }
                }

                // dateFrom is compared with EndTime and dateTo with StartTime, so a task is kept
                // when its span overlaps the requested window, not only when it lies fully inside
                // it.
                if (!string.IsNullOrWhiteSpace(dateFrom)) {
                    sql += string.Format(" and plans.EndTime >= '{0}'", EscapeSqlText(dateFrom));
                }
                if (!string.IsNullOrWhiteSpace(dateTo)) {
                    // dateTo is parsed and rewritten as yyyy-MM-dd HH:mm:ss. A value that does not
                    // parse makes the filter be dropped silently rather than failing the query.
                    try {
                        var dtTo = Convert.ToDateTime(dateTo);
                        sql += string.Format(" and plans.StartTime <= '{0}'", dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    catch (Exception) {

                    }
                }
                // sqlWhere is appended exactly as given, as one more and-condition.
                if (!string.IsNullOrWhiteSpace(sqlWhere)) {
                    sql += string.Format(" and {0}", sqlWhere);
                }
                // The count runs on the filtered, unpaged query, so totalRcdNum is the number of
                // all matches, not the size of the returned page.
                totalRcdNum = DatabaseHelper.Instance.GetRecordCount(sql, ref err);
                results.totalRcdNum = totalRcdNum;
                // Paging applies only when pageIndex and pageSize are positive and sortFields is
                // set; otherwise every matching row is returned.
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields)) {// 不查询全部
                    // For pageIndex 3 and pageSize 10, low is 21 and high is 31. These row bounds
                    // are handed to GetPagedQuerySql2 together with the sort fields and a
                    // descending flag.
                    int low = (pageSize * (pageIndex - 1)) + 1;
                    int high = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, low, high, direction == "desc");
                }

                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                // A null table or a non-empty err becomes an exception, which ends in the catch at
                // the bottom.
                if (dt == null || err != "")
                    throw new Exception("查询失败");
                // The flood-level column is optional in the result set. Checking it once keeps the
                // loop from reading a column that is not there.
                bool hasFloodLevel = dt.Columns.Contains("防汛级别");
                var tasklist = new List<Entity.TaskInfoV1>();
                foreach (DataRow dr in dt.Rows) {
                    var item = new Entity.TaskInfoV1();
                    int Id = 0;
                    // Numeric columns are read with TryParse, so a NULL or non-numeric value
                    // becomes 0 instead of failing the row.
                    int.TryParse(dr["ID"].ToString(), out Id);
                    item.ID = Id;
                    //计划ID
                    int PlanID = 0;
                    int.TryParse(dr["PlanID"].ToString(), out PlanID);
                    item.PlanID = PlanID;
                    item.Type = dr["Type"].ToString();
                    item.Code = dr["Code"].ToString();
                    item.Name = dr["Name"].ToString();
                    int cycleID = 0;
                    int.TryParse(dr["CycleID"].ToString(), out cycleID);
                    item.CycleID = cycleID;
                    // Tasks of type "临时" always get an empty cycle name, whatever the cycle join
                    // returned.
                    if (item.Type == "临时")
                        item.CycleName = "";
                    else
                        item.CycleName = dr["CycleNames"].ToString();

                    int areaID = 0;
                    int.TryParse(dr["AreaID"].ToString(), out areaID);
                    item.AreaID = areaID;
                    // Trim(',') strips the comma wrapping that stored lists carry for the
                    // like-matching above.
                    item.AreaName = dr["AreaName"].ToString().Trim(',');

                    item.FilterID = dr["FilterID"].ToString();
                    item.FilterName = dr["FilterName"].ToString().Trim(',');

                    int tolenceTime = 0;
                    int.TryParse(dr["TolenceTime"].ToString(), out tolenceTime);
                    item.TolenceTime = tolenceTime;

                    item.Travel = dr["Travel"].ToString();
                    item.Creator = dr["Creator"].ToString();
                    item.Station = dr["Station"].ToString();

                    // CreateTime is passed to DBTool.ToDateString as the raw field, while
                    // StartTime and EndTime are passed as strings.
                    item.CreateTime = DBTool.ToDateString(dr["CreateTime"]);
                    item.StartTime = DBTool.ToDateString(dr["StartTime"].ToString());
                    item.EndTime = DBTool.ToDateString(dr["EndTime"].ToString());
                    item.UserIDs = dr["UserIDs"].ToString().Trim(',');
                    item.UserNames = dr["UserNames"].ToString().Trim(',');
                    item.Description = dr["Description"].ToString();
                    string isexist = dr["IsExist"].ToString();
                    // Rows with IsExist 2 report TaskState in CheckState, so callers see one state
                    // field for both kinds of row.
                    if (isexist == "2")
                        item.CheckState = dr["TaskState"].ToString();
                    else
                        item.CheckState = dr["CheckState"].ToString();

                    int IsSend = 0;
                    int.TryParse(dr["IsSend"].ToString(), out IsSend);
                    item.IsSend = IsSend;

                    int isFinish = 0;
                    int.TryParse(dr["IsFinish"].ToString(), out isFinish);
                    item.IsFinish = isFinish;

                    int TotalSum = 0;
                    int.TryParse(dr["TotalSum"].ToString(), out TotalSum);
                    item.TotalSum = TotalSum;

                    //反馈总数
                    item.TotalFBSum = DBTool.ToInt(dr["TotalFBSum"]);

                    int ArriveSum = 0;
                    int.TryParse(dr["ArriveSum"].ToString(), out ArriveSum);
                    item.ArriveSum = ArriveSum;

                    int feedBackSum = 0;
                    int.TryParse(dr["FeedbackSum"].ToString(), out feedBackSum);
                    item.FeedbackSum = feedBackSum;

                    double pipeLenth = 0;
                    double.TryParse(dr["PipeLenth"].ToString(), out pipeLenth);
                    // Both lengths are rounded to two decimals before they are stored and shown in
                    // TaskDesc.
                    item.PipeLenth = Math.Round(pipeLenth, 2);

                    double totalLenth = 0;
                    double.TryParse(dr["TotalLenth"].ToString(), out totalLenth);
                    item.TotalLength = Math.Round(totalLenth, 2);

                    // The default summary shows device count and total pipe length. A task that is
                    // sent (IsSend 1) and approved ('已派发') shows progress ratios instead, e.g.
                    // ArriveSum 3 of TotalSum 10 gives "到位数:3/10".
                    item.TaskDesc = "设备数:" + item.TotalSum + "    管线长度:" + item.TotalLength;
                    if (IsSend == 1 && item.CheckState == "已派发") {
                        item.TaskDesc = "到位数:" + item.ArriveSum + "/" + item.TotalSum + "       反馈数:" + item.FeedbackSum + "/" + item.TotalFBSum + "       管线长度:" + item.PipeLenth + "/" + item.TotalLength;
                    }

                    //流程2.0相关
                    item.senderName = dr["senderName"].ToString();
                    item.SendTime = dr["SendTime"].ToString();
                    item.SendRemark = dr["SendRemark"].ToString();

                    item.ExaminerName = dr["ExaminerName"].ToString();
                    item.ExamineTime = dr["ExamineTime"].ToString();
                    item.ExamineRemark = dr["ExamineRemark"].ToString();

                    var area = new Entity.AreaInfo();
                    // Convert.ToInt32 throws on a DBNull AreaID, which sends the whole call to the
                    // catch, whereas item.AreaID above falls back to 0 for the same value.
                    area.ID = Convert.ToInt32(dr["AreaID"]);
                    area.Name = Convert.ToString(dr["AreaName"]);
                    string pathPolygonStr = DBTool.ToString(dr["PathPolygon"]);
                    string areaPolygonStr = DBTool.ToString(dr["AreaPolygon"]);
                    // Range2Position turns each polygon string into positions; the raw strings are
                    // kept as well.
                    area.PathPolygon = Range2Position(pathPolygonStr);
                    area.AreaPolygon = Range2Position(areaPolygonStr);
                    area.PathPolygonStr = pathPolygonStr;
                    area.AreaPolygonStr = areaPolygonStr;
                    area.AreaType = Convert.ToString(dr["AreaType"]);
                    item.Area = area;

                    //防汛级别
                    if (hasFloodLevel) {
                        // Read only when the column exists, which was checked before the loop.
                        item.FloodPreventionLevel = DBTool.ToString(dr["防汛级别"]);
                    }
                    tasklist.Add(item);
                }
                // getMe is assigned only after every row has mapped, so one failing row leaves it
                // unset and reports 1004.
                results.getMe = tasklist;
            } catch (Exception exp) {
                results.say.statusCode = "1004";
                results.say.errMsg = exp.Message;
            }
            return results;
        }

        /// <summary>
        /// 根据计划ID获取计划任务
        /// </summary>
        public static ResultsEx<Entity.TaskInfo> FetchTasklistByPlanID(int pageIndex, int pageSize, string sortFields, string direction, string planID) {
            // Follows the same count, page, execute and map steps as FetchTasklistV1, but with an
            // explicit column list, a single PlanID filter, no station scoping, raw date strings
            // and no area geometry.
            var results = new ResultsEx<Entity.TaskInfo>();
            results.currentPageIndex = pageIndex;
            try {
                string err = "";
                int totalRcdNum = 0;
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
	                CIV_PATROL_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
                // An empty planID drops the filter, so every non-deleted task is listed.
                if(!string.IsNullOrEmpty(planID)) {
                    sql += " and plans.PlanID = '" + EscapeSqlText(planID) + "'";
                }
                totalRcdNum = DatabaseHelper.Instance.GetRecordCount(sql, ref err);
                results.totalRcdNum = totalRcdNum;
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields)) {// 不查询全部
                    int low = (pageSize * (pageIndex - 1)) + 1;
                    int high = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, low, high, direction == "desc");
                }

                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                if (dt == null || err != "")
                    throw new Exception("查询失败");

                var tasklist = new List<Entity.TaskInfo>();
                foreach (DataRow dr in dt.Rows) {
                    var item = new Entity.TaskInfo();
                    int Id = 0;
                    int.TryParse(dr["ID"].ToString(), out Id);
                    item.ID = Id;
                    //计划ID
                    int PlanID = 0;
                    int.TryParse(dr["PlanID"].ToString(), out PlanID);
                    item.PlanID = PlanID;
                    item.Type = dr["Type"].ToString();
                    item.Code = dr["Code"].ToString();
                    item.Name = dr["Name"].ToString();
                    int cycleID = 0;
                    int.TryParse(dr["CycleID"].ToString(), out cycleID);
                    item.CycleID = cycleID;
                    if (item.Type == "临时") {
                        item.CycleName = "";
                    }
                    else {
                        // The cycle name is aliased CycleName in this query, unlike CycleNames in
                        // FetchTasklistV1.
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

                    // Dates are returned as the raw ToString of the field, without the DBTool
                    // formatting used in FetchTasklistV1.
                    item.CreateTime = dr["CreateTime"].ToString();
                    item.StartTime = dr["StartTime"].ToString();
                    item.EndTime = dr["EndTime"].ToString();
                    item.UserIDs = dr["UserIDs"].ToString().Trim(',');
                    item.UserNames = dr["UserNames"].ToString().Trim(',');
                    item.Description = dr["Description"].ToString();
                    string isexist = dr["IsExist"].ToString();
                    if(isexist == "2") {
                        item.CheckState = dr["TaskState"].ToString();
                    }
                    else {
                        item.CheckState = dr["CheckState"].ToString();
                    }

                    int IsSend = 0;
                    int.TryParse(dr["IsSend"].ToString(), out IsSend);
                    item.IsSend = IsSend;

                    int isFinish = 0;
                    int.TryParse(dr["IsFinish"].ToString(), out isFinish);
                    item.IsFinish = isFinish;

                    int TotalSum = 0;
                    int.TryParse(dr["TotalSum"].ToString(), out TotalSum);
                    item.TotalSum = TotalSum;

                    //反馈总数
                    item.TotalFBSum = DBTool.ToInt(dr["TotalFBSum"]);

                    int ArriveSum = 0;
                    int.TryParse(dr["ArriveSum"].ToString(), out ArriveSum);
                    item.ArriveSum = ArriveSum;

                    int feedBackSum = 0;
                    int.TryParse(dr["FeedbackSum"].ToString(), out feedBackSum);
                    item.FeedbackSum = feedBackSum;

                    double pipeLenth = 0;
                    double.TryParse(dr["PipeLenth"].ToString(), out pipeLenth);
                    item.PipeLenth = Math.Round(pipeLenth, 2);

                    double totalLenth = 0;
                    double.TryParse(dr["TotalLenth"].ToString(), out totalLenth);
                    item.TotalLength = Math.Round(totalLenth, 2);

                    item.TaskDesc = "设备数:" + item.TotalSum + "    管线长度:" + item.TotalLength;
                    if (IsSend == 1 && item.CheckState == "已派发") {
                        item.TaskDesc = "到位数:" + item.ArriveSum + "/" + item.TotalSum + "       反馈数:" + item.FeedbackSum + "/" + item.TotalFBSum + "       管线长度:" + item.PipeLenth + "/" + item.TotalLength;
                    }

                    tasklist.Add(item);
                }
                results.getMe = tasklist;
            } catch (Exception exp) {
                results.say.statusCode = "1004";
                results.say.errMsg = exp.Message;
            }

            return results;
        }

        //获得计划站点列表
        public static ResultsEx<string> FetchTaskStationList(string userID, string sysType = "") {
            // Task stations are the same set as plan stations; this method only hands off to
            // FetchPlanStationList.
            return FetchPlanStationList(userID, sysType);
        }

        //巡检任务的站点人员
        public static ResultsEx<string> FetchTaskMenList(string station, string userID, string sysType = "") {
            var results = new ResultsEx<string>();
            try {
                string err = "";
                // Selects each distinct user name that created at least one non-deleted task and
                // holds a role in a group of 类型 2. The names come back sorted.
                string sql = string.Format(@"
                select 
                     distinct users.名称
                from 
	                CIV_PATROL_TASK plans
                    join FLOW_USERS users on plans.Creator=users.名称 
	                join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                where plans.IsExist >= 1 and 
                    groups.类型 = 2");
                if (!string.IsNullOrEmpty(station)) {
                    // An explicit station restricts the query to the group whose 名称 equals it.
                    sql = sql + " and groups.名称 = '" + EscapeSqlText(station) + "'";
                }
                else {
                    // Otherwise the stations of userID are each quoted and escaped, then joined
                    // into an IN list; ["A","B"] becomes 'A','B' once the trailing comma is
                    // trimmed.
                    var sta = FetchTaskStationList(userID, sysType);
                    string s = "";
                    foreach (var station1 in sta.getMe) {
                        s = s + "'" + EscapeSqlText(station1) + "',";
                    }
                    s = s.Trim(',');
                    sql = sql + " and groups.名称 in (" + s + ")";
                }
                sql += string.Format(@" order by users.名称");
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                if (dt == null || err != "")
                    throw new Exception("查询失败");
                var ml = new List<string>();
                foreach (DataRow dr in dt.Rows) {
                    // Each row contributes only its 名称 value, in the order given by the query.
                    ml.Add(dr["名称"].ToString());
                }
                results.getMe = ml;
            }
            catch (Exception exp) {
                results.say.errMsg = "查询失败:" + exp.Message;
                results.say.statusCode = "1004";
            }
            return results;
        }

        /// <summary>
        /// Empty taskID returns statusCode "1002" at once without touching the database. A failed
        /// delete also sets "1002", but the log entry is still written after it.
        /// </summary>
        public static StatusEx DeleteTask(string userID,string taskID) {
            var status = new StatusEx();
            string err = "";
            if(string.IsNullOrEmpty(taskID)) {
                status.errMsg = "计划ID为空";
                status.statusCode = "1002";
                return status;
            }
            var cPatrolOper = new PatrolOper();
            // PatrolOper.DeleteTask receives only a condition fragment on ID, with no where
            // keyword.
            string sql = string.Format(" ID = '{0}'", EscapeSqlText(taskID));
            if (!cPatrolOper.DeleteTask(sql, false)) {
                status.errMsg = "删除计划失败:" + err;
                status.statusCode = "1002";
            }
            //插入日志
            string logsql = string.Format("select 名称 from FLOW_USERS where 用户ID={0}", ToSqlIdList(userID));
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(logsql));

            string ol = "表名：CIV_PATROL_TASK，任务ID：" + taskID +"，删除人："+ userName + "；";
            CityServer.LogManager.Logger.Append(System.DateTime.Now, "巡检任务删除", "DeleteTask", 1, "删除成功", ol, DBTool.GetClientIP());
            return status;
        }

        /// <summary>
        /// Soft-deletes by setting IsExist to 0, which hides the rows from every list query here,
        /// since they all require IsExist &gt;= 1.
        /// </summary>
        public static StatusEx DeleteTasks(string userID, string taskIDs) {
            var status = new StatusEx();
            string err = "";
            if (string.IsNullOrEmpty(taskIDs)) {
                status.errMsg = "计划ID为空";
                status.statusCode = "1002";
                return status;
            }
            // Leading and trailing commas are trimmed before the list is built, so ",1,2," becomes
            // "1,2".
            taskIDs = taskIDs.Trim(',');
            string sql = string.Format("update CIV_PATROL_TASK set IsExist=0 where ID in ({0})", ToSqlIdList(taskIDs));
            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            // Failure is judged from err only; the affected-row count is not checked, so IDs that
            // match nothing still report success.
            if (!string.IsNullOrEmpty(err)) {
                status.errMsg = "删除计划失败:" + err;
                status.statusCode = "1002";
            }
            //插入日志
            string logsql = string.Format("select 名称 from FLOW_USERS where 用户ID={0}", ToSqlIdList(userID));
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(logsql));

            string ol = "表名：CIV_PATROL_TASK，任务ID：(" + taskIDs + ")，删除人：" + userName + "；";
            CityServer.LogManager.Logger.Append(System.DateTime.Now, "巡检任务删除", "DeleteTasks", 1, "删除成功", ol, DBTool.GetClientIP());
            return status;
        }

        //巡检任务送审
        public static StatusEx SendTaskCheck(string senderID,string senderName, string checkName, string ids, string myUser, string type, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station, string description, string creator, string patroler, string checkState) {
            // Creates one review workflow case for the sender, then stamps its ID and '待审核' onto
            // the selected tasks, either the explicit ids or all tasks matching the filter set.
            // Any failure returns statusCode "1001" with the message.
            var status = new StatusEx();
            string err = "";
            CityServer.LogManager.Logger.Append(DateTime.Now, "SendTaskCheck", "MapGISCitySvr_Patrol_Standard", 0, "记录计划ID：" + ids, "info：送审内容" + checkName, DBTool.GetClientIP());
            try {
                int senderId = 0;
                // A non-numeric senderID becomes user ID 0.
                int.TryParse(senderID, out senderId);
                string sql = string.Format("select * from 工单事件配置表 where 事件主表 = 'CIV_PATROL_CHECK'");
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
                // Needs at least one configuration row whose event main table is CIV_PATROL_CHECK;
                // without it the send fails before any case is created.
                if (!string.IsNullOrEmpty(err) || dt == null || dt.Rows.Count < 1) {
                    throw new Exception("事件配置失败");
                }
                TelnoDex.EventInfoPostParam eventInfoPostParam = new TelnoDex.EventInfoPostParam();
                // Table name, event name and business code come from the first configuration row
                // only.
                eventInfoPostParam.TableName = dt.Rows[0]["事件主表"].ToString();
                eventInfoPostParam.EventName = dt.Rows[0]["事件名称"].ToString();
                eventInfoPostParam.BizCode = dt.Rows[0]["业务编码"].ToString();

                TelnoDex.FlowInfoPostParam flowInfoPostParam = new TelnoDex.FlowInfoPostParam();
                //获取发送人的信息
                flowInfoPostParam.caseInfo.UserID = senderId;
                eventInfoPostParam.DataParam = flowInfoPostParam;
                //获取站点名称
                string[] stationArray = FetchPlanStationList(senderID, "").getMe.ToArray();
                string Station_Name = "";
                if (stationArray.Length != 0) {
                    Station_Name = stationArray[0];
                }
                // The six values and the six schema entries below use the same field names in the
                // same order, all typed as text. IsPass "-1" and CheckerID "0" are the values a
                // new case starts with.
                flowInfoPostParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("坐标位置", ""));
                flowInfoPostParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("Name", checkName));
                flowInfoPostParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("CheckerID", "0"));
                flowInfoPostParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("CheckerName", ""));
                flowInfoPostParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("IsPass", "-1"));
                flowInfoPostParam.flowNodeMeta.Values.Add(new TelnoDex.TableValue("处理站点", Station_Name));
                List<TelnoDex.FieldSchema> lstSchema = new List<TelnoDex.FieldSchema>();
                lstSchema.Add(new TelnoDex.FieldSchema("坐标位置", "文本"));
                lstSchema.Add(new TelnoDex.FieldSchema("Name", "文本"));
                lstSchema.Add(new TelnoDex.FieldSchema("CheckerID", "文本"));
                lstSchema.Add(new TelnoDex.FieldSchema("CheckerName", "文本"));
                lstSchema.Add(new TelnoDex.FieldSchema("IsPass", "文本"));
                lstSchema.Add(new TelnoDex.FieldSchema("处理站点", "文本"));

                flowInfoPostParam.caseInfo.FlowName = "巡检计划审核";
                flowInfoPostParam.caseInfo.NodeName = "发起审核";
                flowInfoPostParam.caseInfo.BizCode = eventInfoPostParam.BizCode;
                flowInfoPostParam.caseInfo.EventName = eventInfoPostParam.EventName;
                flowInfoPostParam.caseInfo.EventMainTable = eventInfoPostParam.TableName;
                flowInfoPostParam.caseInfo.Undertakeman = "";
                flowInfoPostParam.caseInfo.IsCreate = 1;
                flowInfoPostParam.caseInfo.Direction = 1;
                flowInfoPostParam.caseInfo.Station = Station_Name;

                int nInsertId = 0;
                // WorkFlowCreateEx reports success with a flag of at least 1 and gives the new
                // case's row ID in nInsertId.
                int iFlag = TelnoDex.FlowMethod.WorkFlowCreateEx(out nInsertId, out err, flowInfoPostParam, eventInfoPostParam.TableName, lstSchema);
                if (iFlag < 1) {
                    //维护情况信息,删除值还需要删除生成的工单的值
                    sql = string.Format("delete from {0} where ID = {1}", eventInfoPostParam.TableName, nInsertId);
                    DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    throw new Exception(string.IsNullOrWhiteSpace(err) ? "巡检计划审核流程创建失败" : err);
                }

                // Only tasks with IsExist 1, a CheckState of '', '未审核' or '未通过', and both assignee
                // lists filled are sent. This lets rejected tasks be resubmitted and skips tasks
                // without patrol staff. The UPDATE ... FROM form joins area and cycle so the
                // filters below can use them.
                sql = string.Format(@"update CIV_PATROL_TASK set CheckID = {0}, CheckState = '待审核'
                from 
	                CIV_PATROL_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist = 1 and plans.CheckState in ('','未审核','未通过')
                    and (plans.UserIDs is not null and plans.UserIDs != '') 
                    and (plans.UserNames is not null and plans.UserNames != '')", nInsertId);
                if (!string.IsNullOrWhiteSpace(ids)) {
                    // Explicit ids override all filters; each ID is escaped and quoted, so "3,5"
                    // becomes '3','5'.
                    sql += string.Format(" and plans.ID in ({0}) ", string.Join(",", ids.Split(',').Select(id => string.Format("'{0}'", EscapeSqlText(id)))));
                }
                else {
                    // These filters resemble FetchTasklistV1 with some differences: code must
                    // match description exactly, station is one value, checkState is always exact,
                    // and the station scope is taken without sysType.
                    if (!string.IsNullOrEmpty(type)) {
                        sql += " and plans.Type = '" + EscapeSqlText(type) + "'";
                    }
                    if (!string.IsNullOrEmpty(description)) {
                        description = EscapeSqlText(description.Trim());
                        sql += string.Format(" and (plans.code = '{0}' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%' or plans.CycleName like '%{0}%')", description);
                    }
                    if (!string.IsNullOrEmpty(filter)) {
                        sql += " and area.FilterName like '%," + EscapeSqlText(filter) + ",%'";
                    }
                    if (!string.IsNullOrEmpty(cycleName)) {
                        sql += " and cycle.Name = '" + EscapeSqlText(cycleName) + "'";
                    }
                    if (!string.IsNullOrEmpty(station)) {
                        sql += " and plans.Station like '%," + EscapeSqlText(station) + ",%'";
                    }
                    else {
                        var sta = FetchTaskStationList(myUser);
                        sql += " and (1=0";
                        foreach (var s in sta.getMe) {
                            if (string.IsNullOrEmpty(s))
                                continue;
                            sql += " or plans.Station like '%," + EscapeSqlText(s) + ",%'";
                        }
                        sql += ")";
                    }
                    if (!string.IsNullOrEmpty(creator)) {
                        sql += " and plans.Creator = '" + EscapeSqlText(creator) + "'";
                    }
                    if (!string.IsNullOrEmpty(patroler)) {
                        sql += " and plans.userNames like '%," + EscapeSqlText(patroler) + ",%'";
                    }
                    if (!string.IsNullOrEmpty(checkState)) {
                        sql += " and plans.CheckState = '" + EscapeSqlText(checkState) + "'";
                    }
                    // Here StartTime must be on or after dateFrom and EndTime on or before dateTo,
                    // so only tasks lying fully inside the window are sent. This differs from the
                    // overlap test in FetchTasklistV1.
                    if (!string.IsNullOrWhiteSpace(dateFrom)) {
                        sql += string.Format(" and plans.StartTime >= '{0}'", EscapeSqlText(dateFrom));
                    }
                    if (!string.IsNullOrWhiteSpace(dateTo)) {
                        try {
                            var dtTo = Convert.ToDateTime(dateTo);
                            // dtTo.ToString() uses the current culture's default date format,
                            // unlike the fixed format in FetchTasklistV1; an unparseable dateTo
                            // drops the filter.
                            sql += string.Format(" and plans.EndTime <= '{0}'", dtTo.ToString());
                        }
                        catch (Exception) {

                        }
                    }
                }
                // A workflow case already created above stays in place even if this update matches
                // no tasks; only a non-empty err counts as failure.
                DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
                if (!string.IsNullOrEmpty(err)) {
                    throw new Exception(err);
                }
            }
            catch (Exception exp) {
                status.errMsg = "巡检计划送审失败:" + exp.Message;
                status.statusCode = "1001";
            }

            return status;
        }
        //计划任务送审（采用新的2.0审核）
        public static StatusEx SendTaskCheckV1(string senderID, string senderName, string checkName, string ids) {
            // Marks the listed tasks '待审核' and records sender, remark and send time directly on
            // the task rows, with no workflow case.
            var status = new StatusEx();
            string err = "";
            string sql = "";
            sql = "update CIV_PATROL_TASK set CheckState = '待审核',senderID = '" + EscapeSqlText(senderID) + "',senderName = '" + EscapeSqlText(senderName) + "',SendRemark = '" + EscapeSqlText(checkName) + @"',
                                                SendTime = '"+DBTool.ToDateString(DateTime.Now)+"' where ID in (" + ToSqlIdList(ids) + ")";
            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            // Zero affected rows counts as failure, so IDs that match no task return statusCode
            // "1001" even when err is empty.
            if (count <= 0 || !string.IsNullOrWhiteSpace(err)) {
                status.errMsg = "巡检计划送审失败:" + err;
                status.statusCode = "1001";
            }
            return status;
        }

        public static StatusEx ExamineTaskCheck(string ExaminerID, string ExaminerName, string ExamineResult, string checkName, string ids) {
            // Records the examiner, remark and time, then sets the new state according to the
            // result. The same error text as the send methods is used.
            var status = new StatusEx();
            string err = "";
            string sql = "";
            sql = "update CIV_PATROL_TASK set ExaminerID = '" + EscapeSqlText(ExaminerID) + "',ExaminerName = '" + EscapeSqlText(ExaminerName) + "',ExamineRemark = '" + EscapeSqlText(checkName) + "',ExamineTime = '"+DBTool.ToDateString(DateTime.Now)+"'";
            // Only the exact value "同意" approves, setting '已派发' and IsSend 1, the pair that
            // switches the listing's TaskDesc to progress ratios. Any other value sets '未通过',
            // which SendTaskCheck accepts for resubmission.
            if (ExamineResult == "同意") {
                sql += ",CheckState = '已派发',IsSend=1";
            }
            else {
                sql += ",CheckState = '未通过'";
            }
            sql = sql + " where ID in (" + ToSqlIdList(ids) + ")";
            int count = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref err);
            // As in SendTaskCheckV1, no affected rows is reported as failure with statusCode
            // "1001".
            if (count <= 0 || !string.IsNullOrWhiteSpace(err)) {
                status.errMsg = "巡检计划送审失败:" + err;
                status.statusCode = "1001";
            }
            return status;
        }
    }
}
