/*
 * Handles patrol plans and the tasks generated from them. DeletePlan soft-deletes a plan and its
 * unfinished tasks and writes log entries, and ModifyUseStatus sets a plan's UseFlag. FetchTaskDt
 * builds one SQL statement from the filter arguments, counts the matches and can page them.
 * FetchTasklist and ReportCheckedOrAll both call it: the first maps rows to TaskInfo objects, the
 * second renames and removes columns and exports to Excel. GetTaskInfoStateNum builds the same
 * filters again and passes the SQL to GetStateNumBySql, which groups on CheckState to count tasks
 * per state.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using CityServer.LogManager;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using CityServer.Lawer;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        ///     删除巡检计划
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="planID"></param>
        /// <returns></returns>
        public static StatusEx DeletePlan(string userID, string planID)
        {
            StatusEx s = new StatusEx();
            string errMsg = "";
            // An empty planID is rejected before any SQL runs, with code 1002, the same code used
            // when the update fails. On success s is returned without setting either field.
            if (string.IsNullOrEmpty(planID))
            {
                s.errMsg = "计划ID为空";
                s.statusCode = "1002";
                return s;
            }
            string tbName = "CIV_PATROL_PLAN";

            // Soft delete: the row stays in CIV_PATROL_PLAN with IsExist set to 0. planID goes
            // through EscapeSqlText before it is placed inside the quoted literal.
            string sql = string.Format("update {0} set IsExist=0 where ID = '{1}'", tbName, EscapeSqlText(planID));
            int n = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // Failure is judged only by errMsg being filled, not by the row count n. A planID that
            // matches no row still goes on to the task step and returns success.
            if (!string.IsNullOrEmpty(errMsg))
            {
                s.errMsg = "删除计划失败:" + errMsg;
                s.statusCode = "1002";

                // The failure is logged with the client IP before returning, so the task update
                // below does not run in this case.
                Logger.Append(DateTime.Now, "巡检计划删除", "DeletePlan", 1, "删除失败",
                "失败原因：" + errMsg + "；",
                DBTool.GetClientIP());

                return s;
            }


            //计划没了，该计划下未结束的任务也删掉
            string curDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Only tasks whose EndTime is at or after the current time are set to IsExist=0; tasks
            // that have already ended keep their rows. curDate uses the yyyy-MM-dd HH:mm:ss format
            // so it can be compared with EndTime in the query.
            string delTaskSql = string.Format("  update [CIV_PATROL_TASK] set [IsExist]=0 " +
                                              " where [PlanID] = '{1}' and [EndTime] >='{0}' ", curDate, EscapeSqlText(planID));
            // The row count from this update drives the log messages below.
            int taskCount = DatabaseHelper.Instance.ExecuteNonQuery(delTaskSql);

            tbName = "FLOW_USERS";
            // The deleting user's display name is read from FLOW_USERS only to fill the log text.
            // If no row matches, Convert.ToString gives an empty name.
            sql = string.Format("select 名称 from {0} where 用户ID='{1}'", tbName, EscapeSqlText(userID));
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

            string logMsg = "";
            // When no task was updated, an extra entry is written. The entry below is still
            // written in every case, so a plan with no unfinished tasks leaves two task log lines.
            if (taskCount < 1)
            {
                logMsg = "表名：CIV_PATROL_TASK，计划ID：" + planID + "，删除人：" + userName + "，删除任务数小于1；";
                Logger.Append(DateTime.Now, "巡检计划删除未完成任务", "DeletePlan", 1, "删除失败", logMsg,
                DBTool.GetClientIP());

            }

            logMsg = "表名：CIV_PATROL_TASK，计划ID：" + planID + "，删除人：" + userName + "，删除任务数：" + taskCount + "；";
            Logger.Append(DateTime.Now, "巡检计划删除未完成任务", "DeletePlan", 1, "删除成功", logMsg,
            DBTool.GetClientIP());

            // This last entry records the plan deletion itself. It is reached only when the plan
            // update reported no error.
            logMsg = "表名：CIV_PATROL_PLAN，计划ID：" + planID + "，删除人：" + userName + "；";
            Logger.Append(DateTime.Now, "巡检计划删除", "DeletePlan", 1, "删除成功", logMsg,
                DBTool.GetClientIP());

            return s;
        }

        /// <summary>
        /// 更新计划模板的使用状态（0或1）
        /// </summary>
        /// <param name="planID"></param>
        /// <param name="useStatus"></param>
        /// <returns></returns>
        public static StatusEx ModifyUseStatus(string planID, string useStatus)
        {
            StatusEx s = new StatusEx();
            string errMsg = "";
            if (string.IsNullOrEmpty(planID))
            {
                s.errMsg = "计划ID为空";
                s.statusCode = "1003";
                return s;
            }

            // Any value other than the strings "0" and "1", including null, is stored as "0", so
            // UseFlag only ever gets one of these two values from here.
            if (useStatus != "0" && useStatus != "1")
            {
                useStatus = "0";
            }

            string tbName = "CIV_PATROL_PLAN";

            // The placeholders are out of argument order: {1} is the escaped planID and {2} the
            // use status. useStatus goes in unescaped because it has just been narrowed to "0" or
            // "1".
            string sql = string.Format("update {0} set UseFlag='{2}' where ID = '{1}'", tbName, EscapeSqlText(planID), useStatus);
            int n = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg);
            // As in DeletePlan, success depends only on errMsg; the affected row count is not
            // checked.
            if (!string.IsNullOrEmpty(errMsg))
            {
                s.errMsg = "更新计划模板状态失败:" + errMsg;
                s.statusCode = "1003";
            }
            return s;
        }

        /// <summary>
        /// 任务管理界面,根据页面参数查询任务--查询某号
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="myUser"></param>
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
        /// <param name="patroler"></param>
        /// <param name="checkState"></param>
        /// <param name="sqlWhere"></param>
        /// <param name="sysType"></param>
        /// <param name="isSend"></param>
        /// <param name="department"></param>
        /// <returns></returns>
        public static ResultsEx<TaskInfo> FetchTasklist(int pageIndex, int pageSize, string sortFields, string direction, string myUser, string type,
            string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station, string description,
            string creator, string patroler, string checkState, string sqlWhere, string sysType = "", string isSend = "",
            string department = "", string patrolType = "")
        {
            // currentPageIndex echoes the requested page even if the query fails later.
            ResultsEx<TaskInfo> resX = new ResultsEx<TaskInfo>();
            resX.currentPageIndex = pageIndex;

            string errMsg = "";
            // The PatrolType column is added to CIV_PATROL_TASK on first use because FetchTaskDt
            // always filters on plans.PatrolType. Without the column that query could not run.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "PatrolType", out errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK" }, new string[] { "PatrolType" }, new string[] { "VarChar(50)" }, ref errMsg);
            }

            try
            {
                int taskTotal = 0;
                string errMsg1 = "";
                string statusCode = "";
                DataTable dt = new DataTable();
                MyPlan myplan = new MyPlan();

                // idArr is passed as empty, so this list is never limited to specific task IDs.
                // patrolType goes in last.
                dt = myplan.FetchTaskDt(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter, cycleName, dateFrom, dateTo, station, description,
                    creator, patroler, checkState, sqlWhere, out taskTotal, out errMsg1, out statusCode, sysType, isSend, department, "", patrolType);

                // A null table or any error text is turned into an exception, so the catch below
                // reports status 1004 with the message 查询失败. FetchTaskDt's own error text is not
                // passed on.
                if (dt == null || errMsg1 != "")
                    throw new Exception("查询失败");

                // 防汛级别 is not one of the named columns of the query, so it can only come from
                // plans.*. It is read only when the table actually has it.
                bool flag = dt.Columns.Contains("防汛级别");
                List<TaskInfo> tasklist = new List<TaskInfo>();
                foreach (DataRow dataRow in dt.Rows)
                {
                    TaskInfo taskinfo = new TaskInfo();

                    int id = 0;
                    // Numeric fields use TryParse, so a DBNull (whose ToString is empty) or a
                    // non-numeric value becomes 0 instead of throwing.
                    int.TryParse(dataRow["ID"].ToString(), out id);
                    taskinfo.ID = id;

                    int planid = 0;
                    int.TryParse(dataRow["PlanID"].ToString(), out planid);
                    taskinfo.PlanID = planid;

                    taskinfo.Type = dataRow["Type"].ToString();
                    taskinfo.Code = dataRow["Code"].ToString();
                    taskinfo.Name = dataRow["Name"].ToString();

                    int cycleID = 0;
                    int.TryParse(dataRow["CycleID"].ToString(), out cycleID);
                    taskinfo.CycleID = cycleID;
                    // Temporary (临时) tasks have no cycle, so the joined cycle name is blanked for
                    // them.
                    if (taskinfo.Type == "临时")
                        taskinfo.CycleName = "";
                    else
                        taskinfo.CycleName = dataRow["CycleNames"].ToString();

                    int areaID = 0;
                    int.TryParse(dataRow["AreaID"].ToString(), out areaID);
                    taskinfo.AreaID = areaID;
                    // Trim(',') removes only the outer commas, e.g. ",北区," becomes "北区".
                    taskinfo.AreaName = dataRow["AreaName"].ToString().Trim(new char[] { ',' });

                    taskinfo.FilterID = dataRow["FilterID"].ToString();
                    taskinfo.FilterName = dataRow["FilterName"].ToString().Trim(new char[] { ',' });

                    int tolenceTime = 0;
                    int.TryParse(dataRow["TolenceTime"].ToString(), out tolenceTime);
                    taskinfo.TolenceTime = tolenceTime;

                    taskinfo.Travel = dataRow["Travel"].ToString();
                    taskinfo.Creator = dataRow["Creator"].ToString();
                    taskinfo.Station = dataRow["Station"].ToString();
                    taskinfo.CreateTime = DBTool.ToDateString(dataRow["CreateTime"]);
                    taskinfo.StartTime = DBTool.ToDateString(dataRow["StartTime"].ToString());
                    taskinfo.EndTime = DBTool.ToDateString(dataRow["EndTime"].ToString());

                    // User lists are stored with surrounding commas so that the like '%,x,%'
                    // filters match whole entries. Trim removes only the outer commas, e.g.
                    // ",u1,u2," becomes "u1,u2".
                    taskinfo.UserIDs = dataRow["UserIDs"].ToString().Trim(new char[] { ',' });
                    taskinfo.UserNames = dataRow["UserNames"].ToString().Trim(new char[] { ',' });
                    taskinfo.Description = dataRow["Description"].ToString();

                    // IsExist=2 时以任务状态作为展示状态
                    string IsExsit = dataRow["IsExist"].ToString();
                    // Rows only get here with IsExist >= 1. Any value other than 2 shows the
                    // stored CheckState.
                    if (IsExsit == "2")
                        taskinfo.CheckState = dataRow["TaskState"].ToString();
                    else
                        taskinfo.CheckState = dataRow["CheckState"].ToString();

                    int isSendTmp = 0;
                    int.TryParse(dataRow["IsSend"].ToString(), out isSendTmp);
                    taskinfo.IsSend = isSendTmp;

                    int isFinish = 0;
                    int.TryParse(dataRow["IsFinish"].ToString(), out isFinish);
                    taskinfo.IsFinish = isFinish;

                    int totalSum = 0;
                    int.TryParse(dataRow["TotalSum"].ToString(), out totalSum);//设备数
                    taskinfo.TotalSum = totalSum;
                    taskinfo.TotalFBSum = DBTool.ToInt(dataRow["TotalFBSum"]);

                    int arriveSum = 0;
                    int.TryParse(dataRow["ArriveSum"].ToString(), out arriveSum);
                    taskinfo.ArriveSum = arriveSum;

                    int feedbackSum = 0;
                    int.TryParse(dataRow["FeedBackSum"].ToString(), out feedbackSum);
                    taskinfo.FeedbackSum = feedbackSum;

                    double pipeLenth = 0.0;
                    double.TryParse(dataRow["PipeLenth"].ToString(), out pipeLenth);
                    // Lengths are rounded to two decimals before they are stored and reused in
                    // TaskDesc, e.g. 12.3456 becomes 12.35.
                    taskinfo.PipeLenth = System.Math.Round(pipeLenth, 2);

                    double totalLenth = 0.0;
                    double.TryParse(dataRow["TotalLenth"].ToString(), out totalLenth);
                    taskinfo.TotalLength = System.Math.Round(totalLenth, 2);

                    // Default summary: TotalSum 10 and TotalLength 1234.57 give "设备数:10
                    // 管线长度:1234.57".
                    taskinfo.TaskDesc = "设备数:" + taskinfo.TotalSum + "    管线长度:" + taskinfo.TotalLength;
                    // 计划 已派发才带新的字段
                    if (isSendTmp == 1 && taskinfo.CheckState == "已派发")
                    {
                        // Dispatched tasks show progress against totals instead. For example,
                        // ArriveSum 4, TotalSum 10, FeedbackSum 3, TotalFBSum 8, PipeLenth 5.5 and
                        // TotalLength 12 give 到位数:4/10, 反馈数:3/8 and 管线长度:5.5/12 with the literal
                        // spacing. Both IsSend 1 and a shown state of 已派发 are needed, so an
                        // IsExist=2 row gets this text only when its TaskState is 已派发.
                        taskinfo.TaskDesc = "到位数:" + taskinfo.ArriveSum + "/" + taskinfo.TotalSum +
                            "       反馈数:" + taskinfo.FeedbackSum + "/" + taskinfo.TotalFBSum +
                            "       管线长度:" + taskinfo.PipeLenth + "/" + taskinfo.TotalLength;
                    }

                    // The area object repeats the joined area data. Each polygon is kept both as
                    // the raw string and as the semicolon list built by Range2Position.
                    AreaInfo areaInfo = new AreaInfo();
                    areaInfo.ID = areaID;
                    areaInfo.Name = Convert.ToString(dataRow["AreaName"]);
                    string pathPolygon = DBTool.ToString(dataRow["PathPolygon"]);
                    string areaPolygon = DBTool.ToString(dataRow["AreaPolygon"]);
                    areaInfo.PathPolygon = Range2Position(pathPolygon);
                    areaInfo.AreaPolygon = Range2Position(areaPolygon);

                    areaInfo.PathPolygonStr = pathPolygon;
                    areaInfo.AreaPolygonStr = areaPolygon;
                    areaInfo.AreaType = Convert.ToString(dataRow["AreaType"]);
                    taskinfo.Area = areaInfo;
                    if (flag)
                    {
                        taskinfo.FloodPreventionLevel = DBTool.ToString(dataRow["防汛级别"]);
                    }
                    tasklist.Add(taskinfo);
                }
                resX.getMe = tasklist;
                resX.say.statusCode = statusCode;
                resX.totalRcdNum = taskTotal;
            }
            catch (Exception ex)
            {
                // Any exception, including the one raised for a failed query, leaves getMe and
                // totalRcdNum unset and reports 1004 with the exception message.
                resX.say.statusCode = "1004";
                resX.say.errMsg = ex.Message;
            }
            return resX;
        }

        /// <summary>
        /// Builds the task query from the filters, puts the unpaged match count in totalNum and
        /// returns the rows, paged when paging arguments are given. Each non-empty filter adds one
        /// AND condition and an empty one adds nothing, except station and patrolType, which always
        /// add a condition. On an exception it returns null with statusCode EX1008.
        /// </summary>
        public DataTable FetchTaskDt(int pageIndex, int pageSize, string sortFields, string direction,
            string myUser, string type, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station,
            string description, string creator, string patroler, string checkState, string sqlWhere,
            out int totalNum, out string errMsg, out string statusCode, string sysType = "", string isSend = "",
            string department = "", string idArr = "", string patrolType = "")
        {
            // These defaults report success; only the catch block changes statusCode.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;

            try
            {
                // Rows with IsExist 0, the value DeletePlan writes, are excluded. The task's own
                // CycleName comes through plans.*, and the cycle table's name is exposed
                // separately as CycleNames.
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
                // With a department, the query is replaced by one that joins each task to every
                // assigned user through the comma-wrapped UserIDs. It then joins that user's
                // organisations and keeps only 类型 '1' groups with the given name. distinct
                // collapses the identical rows produced when several assigned users belong to the
                // same group.
                if (!string.IsNullOrWhiteSpace(department))
                {
                    sql = @"select distinct
                  plans.*
                  ,area.Name as AreaName
                  ,area.PathPolygon
                  ,area.AreaPolygon
                  ,area.AreaType
                  ,cycle.Name as CycleNames
                  ,groups.名称 as 部门
                from 
	                CIV_PATROL_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
	                left join FLOW_USERS users on plans.UserIDs like concat('%',',',users.用户ID ,',','%')
	                left join FLOW_USER_ROLE roles on users.用户ID=roles.用户ID
	                left join FLOW_GROUPS groups on groups.机构ID=roles.机构ID
                where 
                    plans.IsExist >= 1
                    and groups.类型='1'
                    and groups.名称 = '" + EscapeSqlText(department) + "'";
                }

                if (!string.IsNullOrEmpty(type))
                {
                    sql += " and plans.Type = '" + EscapeSqlText(type) + "'";
                }
                if (!string.IsNullOrEmpty(description))
                {
                    description = EscapeSqlText(description.Trim());
                    // The trimmed keyword is matched as a substring across six columns at once,
                    // and a row matches if any of them contains it.
                    sql += string.Format(" and (plans.FilterName like '%{0}%' or plans.code like '%{0}%' or plans.Name like '%{0}%' or area.Name like '%{0}%' or plans.description like '%{0}%' or plans.CycleName like '%{0}%')", description);
                }
                if (!string.IsNullOrEmpty(filter))
                {
                    // The value must appear as a whole comma-delimited entry of the area's
                    // FilterName.
                    sql += " and area.FilterName like '%," + EscapeSqlText(filter) + ",%'";
                }
                if (!string.IsNullOrEmpty(cycleName))
                {
                    sql += " and cycle.Name = '" + EscapeSqlText(cycleName) + "'";
                }

                if (!string.IsNullOrEmpty(isSend))
                {
                    if (isSend == "-1")//本机版（区县级）已派发
                    {
                        // The value -1 selects both 0 and 1 instead of a single IsSend value.
                        sql += " and plans.IsSend in ('0','1')";
                    }
                    else
                    {
                        sql += " and plans.IsSend = '" + EscapeSqlText(isSend) + "'";
                    }
                }

                // Explicit stations are ORed together, each as a whole comma-delimited entry:
                // "A,B" gives (plans.Station like '%,A,%' or plans.Station like '%,B,%'). The loop
                // leaves a trailing "or", which is cut off by removing the last two characters.
                if (!string.IsNullOrEmpty(station))
                {
                    sql += "and (";
                    foreach (string sitem in station.Split(new char[] { ',' }))
                    {
                        sql += " plans.Station like '%," + EscapeSqlText(sitem) + ",%' or";
                    }
                    sql = sql.Substring(0, sql.Length - 2);
                    sql += ")";
                }
                else
                {
                    // Without stations, the visible set comes from FetchTaskStationList for the
                    // user and sysType. The 1=0 seed keeps the group valid when the list is empty
                    // or holds only empty names, and in that case no task matches.
                    ResultsEx<string> stationList = FetchTaskStationList(myUser, sysType);
                    sql += " and (1=0";
                    foreach (string sitem in stationList.getMe)
                    {
                        if (string.IsNullOrEmpty(sitem))
                            continue;
                        sql += " or plans.Station like '%," + EscapeSqlText(sitem) + ",%'";
                    }
                    sql += ")";
                }
                if (!string.IsNullOrEmpty(creator))
                {
                    sql += " and plans.Creator = '" + EscapeSqlText(creator) + "'";
                }
                if (!string.IsNullOrEmpty(patroler))
                {
                    sql += " and plans.userNames like '%," + EscapeSqlText(patroler) + ",%'";
                }
                if (!string.IsNullOrEmpty(checkState))
                {
                    // 未派发 is not matched as a stored value; it means every state other than 已派发.
                    // Rows whose CheckState is NULL fail the != comparison under SQL rules and are
                    // left out.
                    if (checkState == "未派发")
                    {
                        sql += " and plans.CheckState != '已派发'";
                    }
                    else
                    {
                        sql += " and plans.CheckState = '" + EscapeSqlText(checkState) + "'";
                    }
                }
                // Together with dateTo this keeps tasks whose time span overlaps the range: they
                // end on or after dateFrom and start on or before dateTo. dateFrom is used as
                // text, while dateTo is parsed first.
                if (!string.IsNullOrWhiteSpace(dateFrom))
                {
                    sql += string.Format(" and plans.EndTime >= '{0}'", EscapeSqlText(dateFrom));
                }
                if (!string.IsNullOrWhiteSpace(dateTo))
                {
                    // dateTo is reformatted through DateTime. Text that Convert.ToDateTime cannot
                    // parse is ignored, and then no upper bound is applied.
                    try
                    {
                        DateTime toDate = Convert.ToDateTime(dateTo);
                        sql += string.Format(" and plans.StartTime <= '{0}'", toDate.ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    catch (Exception)
                    { }
                }

                if (!string.IsNullOrWhiteSpace(sqlWhere))
                {
                    // sqlWhere is appended as given as one more AND condition. It must be a
                    // complete boolean expression, and it can refer to the plans, area and cycle
                    // aliases.
                    sql += string.Format(" and {0}", sqlWhere);
                }

                if (!string.IsNullOrWhiteSpace(idArr))
                {
                    // Each comma-separated item has spaces and single quotes stripped and is kept
                    // only if it parses as an int, e.g. " 3,'7',x" becomes "in (3,7)".
                    sql += " and plans.ID in (" + string.Join(",", idArr.Split(',').Select(i => i.Trim(' ', '\'')).Where(i => { int v; return int.TryParse(i, out v); })) + ")";
                }

                // A patrolType limits results to that type. Without one, only tasks whose type is
                // empty or NULL are returned, so typed tasks never appear in an untyped listing.
                if (!string.IsNullOrWhiteSpace(patrolType))
                {
                    sql += " and plans.PatrolType = '" + EscapeSqlText(patrolType) + "'";
                }
                else
                {
                    sql += " and (plans.PatrolType = '' or plans.PatrolType is NULL)";
                }

                // The total is counted on the unpaged query so the caller can work out page
                // counts. Its error text is overwritten by the errMsg of the data query below.
                totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

                // Paging needs a positive page index and size and a sort field; otherwise all
                // matching rows are returned. For pageIndex 3 and pageSize 20, top is 41 and
                // bottom 61. The descending flag is true only for exactly "desc".
                if (pageIndex > 0 && pageSize > 0
                    && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int top = pageSize * (pageIndex - 1) + 1;
                    int bottom = pageSize * pageIndex + 1;
                    sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, top, bottom, direction == "desc");
                }
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                return dt;
            }
            catch (Exception ex)
            {
                // The null return is what FetchTasklist treats as a failed query.
                errMsg = "异常错误" + ex.Message;
                statusCode = "EX1008";
                return null;
            }
        }

        /// <summary>
        /// 根据分页排序参数导出Excel---查询某专业数据列表
        /// </summary>
        /// <returns></returns>
        public static Results<string> ReportCheckedOrAll(int pageIndex, int pageSize, string sortFields, string direction, string myUser, string type,
            string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station, string description,
            string creator, string patroler, string checkState, string sqlWhere, string sysType = "", string isSend = "", string department = "", string idArr = "")
        {
            // Runs the same query as the task list, with idArr to export only the chosen tasks. No
            // patrolType is passed, so only untyped tasks are included. The table is then reshaped
            // for display and exported, and the file path is returned.
            string errMsg = "";
            string statusCode = "0000";
            int taskTotal = 0;
            Results<string> rets = new Results<string>();
            try
            {
                //查询
                MyPlan myplan = new MyPlan();
                DataTable dt = new DataTable();
                dt = myplan.FetchTaskDt(pageIndex, pageSize, sortFields, direction, myUser, type, name, regName, filter, cycleName, dateFrom, dateTo, station, description,
                    creator, patroler, checkState, sqlWhere, out taskTotal, out errMsg, out statusCode, sysType, isSend, department, idArr);

                #region
                // A null table from FetchTaskDt makes dt.Rows throw, which ends in the catch with
                // EX1001. Each row's TaskState is overwritten with progress text such as 到位数:4/10,
                // which the column is later renamed to show as 任务量.
                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    dt.Rows[k]["FilterName"] = DBTool.ToString(dt.Rows[k]["FilterName"]).Trim(",".ToCharArray());
                    dt.Rows[k]["UserNames"] = DBTool.ToString(dt.Rows[k]["UserNames"]).Trim(",".ToCharArray());

                    dt.Rows[k]["TaskState"] = "到位数:" + DBTool.ToString(dt.Rows[k]["ArriveSum"]) + "/" + DBTool.ToString(dt.Rows[k]["TotalSum"]) +
                                              "     反馈数:" + DBTool.ToString(dt.Rows[k]["FeedbackSum"]) + "/" + DBTool.ToString(dt.Rows[k]["TotalFBSum"]) +
                                              "       管线长度:" + Math.Round(DBTool.ToDouble(dt.Rows[k]["PipeLenth"]), 2) + "/" + Math.Round(DBTool.ToDouble(dt.Rows[k]["TotalLenth"]), 2);
                }



                //将表头改中文
                dt.Columns["Type"].ColumnName = "计划类型";
                dt.Columns["Code"].ColumnName = "编号";
                dt.Columns["Name"].ColumnName = "计划名称";
                // This is the task's own CycleName column from plans.*; the joined CycleNames
                // column is removed below.
                dt.Columns["CycleName"].ColumnName = "巡检周期";
                dt.Columns["StartTime"].ColumnName = "开始时间";
                dt.Columns["EndTime"].ColumnName = "结束时间";
                dt.Columns["UserNames"].ColumnName = "巡检员";
                dt.Columns["Creator"].ColumnName = "创建人";
                dt.Columns["CreateTime"].ColumnName = "创建时间";
                dt.Columns["CheckState"].ColumnName = "状态";
                dt.Columns["Travel"].ColumnName = "行进方式";
                dt.Columns["TaskState"].ColumnName = "任务量";
                dt.Columns["AreaName"].ColumnName = "区域名称";
                dt.Columns["FilterName"].ColumnName = "巡检对象"; //筛选条件选设施类型就是巡检对象，选任务类型就是筛选条件名称
                dt.Columns["Description"].ColumnName = "备注";

                //移除多余字段
                dt.Columns.Remove("ID");
                // Removing a column the table lacks throws ArgumentException, so these names must
                // exactly match the task table and the joined aliases. Such a failure comes back
                // as EX1001.
                dt.Columns.Remove("PlanID");
                dt.Columns.Remove("CycleID");
                dt.Columns.Remove("AreaID");
                dt.Columns.Remove("FilterID");
                dt.Columns.Remove("TolenceTime");
                dt.Columns.Remove("checkID");
                dt.Columns.Remove("UserIDs");
                dt.Columns.Remove("IsSend");
                dt.Columns.Remove("IsFinish");
                dt.Columns.Remove("FinishTime");
                dt.Columns.Remove("ArriveSum");
                dt.Columns.Remove("FeedBackSum");
                dt.Columns.Remove("TotalSum");
                dt.Columns.Remove("PipeLenth");
                dt.Columns.Remove("TotalLenth");
                dt.Columns.Remove("Station");
                dt.Columns.Remove("IsExist");
                dt.Columns.Remove("TotalFBSum");
                dt.Columns.Remove("PathPolygon");
                dt.Columns.Remove("AreaPolygon");
                dt.Columns.Remove("AreaType");
                dt.Columns.Remove("CycleNames");

                // SetOrdinal works on the positions left after the removals: the column at index
                // 12 moves to 14, then the one at index 4 moves to 13. Which columns these are
                // depends on the column order of plans.*, so a schema change shifts them.
                dt.Columns[12].SetOrdinal(14);
                dt.Columns[4].SetOrdinal(13);

                #endregion

                List<string> sList = new List<string>();
                // statusCode and errMsg are replaced by what Export2Excel returns, so error text
                // from the query is not reported.
                string excelPath = ExportOper.Export2Excel(dt, "计划分派列表", out statusCode, out errMsg, null);
                sList.Add(excelPath);
                rets.getMe = sList;
                rets.say.errMsg = errMsg;
                rets.say.statusCode = statusCode;
                return rets;
            }
            catch (Exception ex)
            {
                rets.say.errMsg = "异常错误" + ex.Message;
                rets.say.statusCode = "EX1001";
                return rets;

            }
        }

        /// <summary>
        /// Turns a bracketed coordinate string into semicolon-separated pairs. For "[[1,2],[3,4]]"
        /// the lazy pattern matches "[[1,2]" and "[3,4]", and the result is "1,2;3,4". Blank input
        /// returns an empty string.
        /// </summary>
        private static string Range2Position(string range)
        {
            if (string.IsNullOrWhiteSpace(range))
                return "";
            string Coordinate = range;
            MatchCollection matches = Regex.Matches(Coordinate, @"\[(.*?),(.*?)\]");
            Coordinate = "";
            foreach (Match match in matches)
            {
                // Group 0 is the whole match, so an extra leading '[' is included and is removed
                // by the Trim along with the other brackets.
                Coordinate += match.Groups[0].Value.Trim(new char[] { '[', ']' }) + ";";
            }
            Coordinate = Coordinate.Trim(new char[] { ';' });
            return Coordinate;
        }

        /// <summary>
        /// Counts tasks per CheckState for the same filters as FetchTaskDt. The SQL is built again
        /// here rather than taken from FetchTaskDt, so a filter change must be made in both places.
        /// Paging and idArr do not apply.
        /// </summary>
        public static ResultsEx<TaskItemState> GetTaskInfoStateNum(string myUser, string type, string name, string regName, string filter, string cycleName, string dateFrom, string dateTo, string station,
            string description, string creator, string patroler, string checkState, string sqlWhere, string sysType = "", string isSend = "", string department = "", string patrolType = "")
        {
            string errMsg = "";
            // The column is added if missing because the PatrolType condition below is always
            // appended.
            if (!DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "PatrolType", out errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { "CIV_PATROL_TASK" }, new string[] { "PatrolType" }, new string[] { "VarChar(50)" }, ref errMsg);
            }
            ResultsEx<TaskItemState> results = new ResultsEx<TaskItemState>();
            results.say.statusCode = "0000";
            results.say.errMsg = "";
            // Only plain columns are selected here, because GetStateNumBySql wraps this SQL and
            // groups it on CheckState.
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
	                CIV_PATROL_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1
                ";
            if (!string.IsNullOrWhiteSpace(department))
            {
                // The department variant selects plans.* plus 部门. distinct matters here because
                // repeated rows for one task would otherwise be counted more than once in the
                // per-state totals.
                sql = @"select distinct
                  plans.*             
                  ,groups.名称 as 部门
                from 
	                CIV_PATROL_TASK plans
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
	                left join FLOW_USERS users on plans.UserIDs like concat('%',',',users.用户ID ,',','%')
	                left join FLOW_USER_ROLE roles on users.用户ID=roles.用户ID
	                left join FLOW_GROUPS groups on groups.机构ID=roles.机构ID
                where 
                    plans.IsExist >= 1
                    and groups.类型='1'
                    and groups.名称 = '" + EscapeSqlText(department) + "'";
            }

            if (!string.IsNullOrEmpty(type))
            {
                sql += " and plans.Type = '" + EscapeSqlText(type) + "'";
            }
            if (!string.IsNullOrEmpty(description))
            {
                description = EscapeSqlText(description.Trim());
                sql += " and (plans.FilterName like '%" + description + "%' or plans.code like '%" + description + "%' or plans.Name like '%" + description + "%' or area.Name like '%" + description + "%' or plans.description like '%" + description + "%' or plans.CycleName like '%" + description + "%')";
            }
            if (!string.IsNullOrEmpty(filter))
            {
                sql += " and area.FilterName like '%," + EscapeSqlText(filter) + ",%'";
            }
            if (!string.IsNullOrEmpty(cycleName))
            {
                sql += " and cycle.Name = '" + EscapeSqlText(cycleName) + "'";
            }
            if (!string.IsNullOrEmpty(isSend))
            {
                if (isSend == "-1")//本机版（区县级）已派发
                {
                    sql += " and plans.IsSend in ('0','1')";
                }
                else
                {
                    sql += " and plans.IsSend = '" + EscapeSqlText(isSend) + "'";
                }
            }
            if (!string.IsNullOrEmpty(station))
            {
                // Unlike FetchTaskDt, the stations are ORed onto a 1=0 seed, so there is no
                // trailing "or" to remove.
                sql += " and (1=0 ";
                foreach (string sitem in station.Split(new char[] { ',' }))
                {
                    sql += " or plans.Station like '%," + EscapeSqlText(sitem) + ",%'";
                }
                sql += ")";
            }
            else
            {
                //若查询条件不带机构，则获取登录人路由上级的数据，解决部门重名问题
                ResultsEx<string> stationList = FetchTaskStationList(myUser, sysType);
                // The 1=0 seed makes an empty station list match no tasks.
                sql += " and (1=0";
                foreach (string sitem in stationList.getMe)
                {
                    if (string.IsNullOrEmpty(sitem))
                        continue;
                    sql += " or plans.Station like '%," + EscapeSqlText(sitem) + ",%'";
                }
                sql += ")";
            }
            if (!string.IsNullOrEmpty(creator))
            {
                sql += " and plans.Creator = '" + EscapeSqlText(creator) + "'";
            }
            if (!string.IsNullOrEmpty(patroler))
            {
                sql += " and plans.userNames like '%," + EscapeSqlText(patroler) + ",%'";
            }
            if (!string.IsNullOrEmpty(checkState))
            {
                if (checkState == "未派发")
                {
                    sql += " and plans.CheckState != '已派发'";
                }
                else
                {

                    sql += " and plans.CheckState = '" + EscapeSqlText(checkState) + "'";
                }
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += string.Format(" and plans.EndTime >= '{0}'", EscapeSqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                try
                {
                    DateTime dt = Convert.ToDateTime(dateTo);
                    sql += string.Format(" and plans.StartTime <= '{0}'", dt.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                catch (Exception)
                { }
            }

            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sql += string.Format(" and {0} ", sqlWhere);
            }

            if (!string.IsNullOrWhiteSpace(patrolType))
            {
                sql += " and plans.PatrolType = '" + EscapeSqlText(patrolType) + "'";
            }
            else
            {
                sql += " and (plans.PatrolType = '' or plans.PatrolType is NULL)";
            }

            // checkState is passed on so that only the requested states are added into 全部.
            List<TaskItemState> TastStateNums = GetStateNumBySql(sql, checkState);

            if (TastStateNums == null || TastStateNums.Count == 0)
            {
                results.say.statusCode = "1004";
                results.say.errMsg = "EX" + results.say.statusCode + "：没有查到各种状态下任务的数量...";
                return null;
            }

            results.getMe = TastStateNums;
            return results;
        }

        /// <summary>
        /// Wraps the given SQL as a derived table and counts rows per CheckState. The six fixed
        /// states are always present with a default of 0, and any other state found is added. For
        /// example, rows 已派发 5, 待审核 3 and 未通过 2 with no checkState give 全部 10 and 未派发 5.
        /// </summary>
        public static List<TaskItemState> GetStateNumBySql(string sql, string checkState = "")
        {
            List<TaskItemState> list = new List<TaskItemState>();
            string sql2 = string.Format("select CheckState, COUNT(*) as NUM from ({0}) baseTable", sql);
            sql2 += " group by CheckState";
            int tastNumTotal = 0;
            Dictionary<string, int> dict = new Dictionary<string, int>();
            dict.Add("全部", 0);
            dict.Add("未审核", 0);
            dict.Add("待审核", 0);
            dict.Add("已派发", 0);
            dict.Add("未通过", 0);
            dict.Add("未派发", 0);
            // An empty sql skips the query, and the six states are returned all at 0.
            if (!string.IsNullOrEmpty(sql))
            {

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql2);

                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // EventItemState only holds the state and count of the current row.
                    TelnoDex.EventItemState eventItemState = new TelnoDex.EventItemState();
                    eventItemState.Status = dt.Rows[i]["CheckState"].ToString();
                    eventItemState.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                    // With a comma-separated checkState, only rows whose state is listed add to
                    // the total. For example, checkState "待审核" with 已派发 5 and 待审核 3 gives a total
                    // of 3. Every state is still recorded in dict.
                    if (string.IsNullOrEmpty(checkState) || checkState.Split(',').Contains(eventItemState.Status)) { tastNumTotal += eventItemState.Num; }
                    if (dict.ContainsKey(eventItemState.Status))
                    {
                        dict[eventItemState.Status] = eventItemState.Num;
                    }
                    else
                    {
                        dict.Add(eventItemState.Status, eventItemState.Num);
                    }
                }


                dict["全部"] = tastNumTotal;
                // 未派发 is derived from the total rather than counted, so it overwrites any count
                // read for a state literally named 未派发.
                dict["未派发"] = tastNumTotal - dict["已派发"];
            }

            // One TaskItemState is made per dictionary entry, so the list always holds at least
            // the six fixed states.
            foreach (var dictItem in dict)
            {
                TaskItemState taskItemState = new TaskItemState();
                taskItemState.Status = dictItem.Key;
                taskItemState.Num = dictItem.Value;
                list.Add(taskItemState);
            }

            return list;
        }

    }


}
