/*
 * Dispatches patrol tasks, runs the approve, reject and withdraw steps for patrol-plan check
 * records, and lists check records, the tasks tied to them and patrol staff grouped by station.
 * Every method builds SQL text and runs it through DatabaseHelper.Instance; text values are
 * inserted with EscapeSqlText, and IDs are converted with DBTool.ToInt. Station and user lists are
 * stored comma-wrapped, so membership is tested with patterns like '%,name,%'. The check cycle
 * ties together CIV_PATROL_CHECK rows, the CIV_PATROL_TASK rows that point at them through
 * CheckID, and a workflow case driven through TelnoDex.WorkFlowManageOper. Dispatch, the check
 * actions and the paged lists catch exceptions and return them as StatusEx or ResultsEx.say codes
 * ("1001" or "1004"). AddNewArea(Stream) turns a form-encoded request body into an AreaInfo and
 * hands it to another AddNewArea overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Robot;
using System.Data;
using System.Reflection; 
using System.IO;
using System.Web;
using System.Collections.Specialized;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using MapGISCitySvr_Patrol_Standard.Entity;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        /// 派发巡检任务
        /// </summary>
        /// <param name="senderID"></param>
        /// <param name="senderName"></param>
        /// <param name="checkName"></param>
        /// <param name="ids"></param>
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
        public static StatusEx SendPatrolTask(string senderID, string senderName, string checkName, string ids, string myUser, string type, string name
            , string regName, string filter, string cycleName, string dateFrom, string dateTo, string station
            , string description, string creator, string patroler, string checkState)
        {
            // Stays at its default state on success; only the catch block below fills in an error
            // code and message.
            StatusEx res = new StatusEx();
            string errMsg = "";
            try
            {
                string nowTime = DateTime.Now.ToString();

                int nSenderID = 0;
                int.TryParse(senderID, out nSenderID);
                //阶段 01：检查记录表，获取对应的任务记录；巡检任务中，未派发，未污作废的任务
                string dataTable = @" from 

                    CIV_PATROL_TASK plans

                    left join CIV_PATROL_AREA area on plans.AreaID = area.ID

                    left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                    where
                    plans.IsExist = 1
                    and (plans.UserIDs is not null and plans.UserIDs != '')
                    and (plans.UserNames is not null and plans.UserNames != '')";

                // The FROM/WHERE fragment above is shared by the ID query and the UPDATE below. A
                // non-empty ids list replaces every other filter, including the station
                // restriction, so only the base conditions and the ID list apply.
                if (!string.IsNullOrWhiteSpace(ids))
                {
                    // Each comma-separated id is escaped and quoted on its own; for example ids
                    // "3,7" appends " and plans.ID in ('3','7') ".
                    dataTable += string.Format(" and plans.ID in ({0}) ", string.Join(",", ids.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
                }
                else {
                    if (!string.IsNullOrEmpty(type))
                    {
                        dataTable = string.Format("{0} and plans.Type = '{1}'", dataTable, EscapeSqlText(type));
                    }
                    //如果任务名称不为空，则按照模糊查询,2017年12月28日 新增条件检索任务编号
                    if (!string.IsNullOrEmpty(description))
                    {
                        // Trimmed so that surrounding spaces don't stop the exact match on
                        // plans.code.
                        description = description.Trim();
                        // The one escaped value fills all five {1} slots. A task matches on an
                        // exact code or on a substring of the plan name, area name, description or
                        // cycle name.
                        dataTable = string.Format("{0} and (plans.code = '{1}' or plans.Name like '%{1}%' or area.Name like '%{1}%' or plans.description like '%{1}%' or plans.CycleName like '%{1}%')", dataTable, EscapeSqlText(description));
                    }
                    //如果片区编号不为-1，则还要按片区筛选
                    if (!string.IsNullOrEmpty(filter))
                    {
                        // Commas around the value make this a whole-item match in a comma-wrapped
                        // list: filter "A" matches ",A,B," but not ",AB,".
                        dataTable = string.Format("{0} and area.FilterName like '%,{1},%'", dataTable, EscapeSqlText(filter));
                    }

                    if (!string.IsNullOrEmpty(cycleName))
                    {
                        dataTable = string.Format("{0} and cycle.Name = '{1}'", dataTable, EscapeSqlText(cycleName));
                    }

                    if (!string.IsNullOrEmpty(station))
                    {
                        // An explicit station narrows to that single station and skips the user's
                        // station list below.
                        dataTable = string.Format("{0} and plans.Station like '%,{1},%'", dataTable, EscapeSqlText(station));
                    }
                    else {
                        // With no station given, tasks are limited to the stations that
                        // FetchTaskStationList returns for myUser.
                        ResultsEx<string> stationList = FetchTaskStationList(myUser, "");
                        // Starting the group with "1=0" makes it false when the list is empty or
                        // holds only blank names, so nothing matches instead of everything.
                        // Stations S1 and S2 give " and (1=0 or plans.Station like '%,S1,%' or
                        // plans.Station like '%,S2,%')".
                        dataTable += " and (1=0";
                        foreach (string stationName in stationList.getMe)
                        {
                            if (!string.IsNullOrEmpty(stationName))
                            {
                                dataTable = string.Format("{0} or plans.Station like '%,{1},%'", dataTable, EscapeSqlText(stationName));
                            }
                        }
                        dataTable += ")";
                    }

                    if (!string.IsNullOrEmpty(creator))
                    {
                        dataTable = string.Format("{0} and plans.Creator = '{1}'", dataTable, EscapeSqlText(creator));
                    }
                    if (!string.IsNullOrEmpty(patroler))
                    {
                        // Patroler names are matched as whole items in the comma-wrapped UserNames
                        // list, the same way as stations.
                        dataTable = string.Format("{0} and plans.userNames like '%,{1},%'", dataTable, EscapeSqlText(patroler));
                    }
                    if (!string.IsNullOrEmpty(checkState))
                    {
                        dataTable = string.Format("{0} and plans.CheckState = '{1}'", dataTable, EscapeSqlText(checkState));
                    }
                    //起始时间
                    if (!String.IsNullOrWhiteSpace(dateFrom))
                    {
                        // dateFrom is compared as escaped text and left to the database to
                        // interpret; it is not parsed here.
                        dataTable += string.Format(" and plans.StartTime >= '{0}'", EscapeSqlText(dateFrom));
                    }
                    //结束时间
                    if (!String.IsNullOrWhiteSpace(dateTo))
                    {
                        try
                        {
                            // dateTo is parsed and written back with DateTime.ToString in the
                            // current culture. An unparseable value throws inside this inner try,
                            // so the end-time condition is left out and the dispatch goes on.
                            DateTime dtDateTo = Convert.ToDateTime(dateTo);
                            dataTable += string.Format(" and plans.EndTime <= '{0}'", dtDateTo.ToString());
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                

                // The IDs are read before the UPDATE runs. The UPDATE changes CheckState, so a
                // checkState filter such as an undispatched state would no longer match the same
                // rows afterwards, and the fence step below needs the IDs as they were.
                string querySql = @"select plans.ID " + dataTable;
                DataTable checkInfoTable = DatabaseHelper.Instance.ExecuteDataTable(querySql);

                //阶段 02：确保符合条件的巡检任务，派发状态更新为已派发
                string sqlUpDate = @"update CIV_PATROL_TASK set IsSend = '1', CheckState = '已派发' ";
                // The UPDATE reuses the same FROM/WHERE fragment through the FROM-clause form of
                // UPDATE, so no extra join or condition has to be written for it.
                sqlUpDate += dataTable;

                // The error text comes back through errMsg; any text is turned into an exception,
                // so the fence step is skipped and "1001" is returned.
                DatabaseHelper.Instance.ExecuteNonQuery(sqlUpDate, ref errMsg);

                if (!String.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                //阶段 08：开启任务线路
                if (checkInfoTable == null || checkInfoTable.Rows.Count == 0)
                {
                    // When the query found no tasks, the result is a plain success and no trace
                    // fence is created.
                    return res;
                }
                // The task IDs are collected as strings and sent to CreatePatrolTraceFence in one
                // comma-separated call.
                List<string> senderIds = new List<string>();
                foreach (DataRow item in checkInfoTable.Rows)
                {
                    senderIds.Add(DBTool.ToString(item["ID"]));
                }
                TraceFenceOper.CreatePatrolTraceFence(string.Join(",", senderIds));
            }
            catch (Exception ex)
            {
                // Any failure, including one in fence creation after the UPDATE has already run,
                // comes back as code "1001" with the cause appended to a fixed prefix.
                res.errMsg = string.Format("巡检任务派发失败:{0}", ex.Message);
                res.statusCode = "1001";
            }
            return res;
        }

        /// <summary>
        /// 分页获取任务审核信息表数据
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static ResultsEx<TaskCheckInfo> FetchCheckInfoList(int pageIndex, int pageSize, string sortFields, string direction, string myUser)
        {
            ResultsEx<TaskCheckInfo> res = new ResultsEx<TaskCheckInfo>();
            res.currentPageIndex = pageIndex;
            try
            {
                int rcdCnt = 0;
                string errMsg = "";

                // Check records are joined to station groups (类型 = 2) whose name appears
                // comma-wrapped in 上报站点, then through roles to the single user myUser. Only checks
                // from that user's stations are listed, and DISTINCT folds rows repeated when the
                // user holds several roles in one station.
                string sqlCnt = string.Format(@"select distinct 
                              ID
                              ,事件编号
                              ,工单编号 as CaseNo
                              ,Name
                              ,CheckerID
                              ,CheckerName
                              ,CheckTime
                              ,上报人ID as SenderID 
                              ,上报人名称 as SenderName
                              ,Reason
                              ,IsPass
                              ,上报时间 as CreateTime
                              ,上报站点 as Station
                            FROM CIV_PATROL_CHECK patrolCheck
                            join FLOW_GROUPS groups on patrolCheck.上报站点 like '%,'+groups.名称+',%' and groups.类型 = 2
                            join FLOW_USER_ROLE roles on groups.机构ID = roles.机构ID
                            join FLOW_USERS users on users.用户ID = roles.用户ID and users.用户ID = '{0}'
                            where 1 = 1", EscapeSqlText(myUser));

                // The total is counted on the full, unpaged query, so totalRcdNum is the size of
                // all pages together.
                rcdCnt = DatabaseHelper.Instance.GetRecordCount(sqlCnt, ref errMsg);

                res.totalRcdNum = rcdCnt;
                // Paging applies only when pageIndex and pageSize are both positive and sortFields
                // is not blank; otherwise every row is returned.
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    // Page bounds are 1-based: pageIndex 2 with pageSize 10 gives begin 11 and end
                    // 21. Only the exact lower-case "desc" gives descending order.
                    int iPageBegin = pageSize * (pageIndex - 1) + 1;
                    int iPageEnd = pageSize * pageIndex + 1;
                    sqlCnt = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCnt, sortFields, iPageBegin, iPageEnd, direction == "desc");
                }

                var dtblGisDocPara = DatabaseHelper.Instance.ExecuteDataTable(sqlCnt, out errMsg);
                // A null table or any error text becomes a generic failure, reported as "1004" by
                // the catch below.
                if (dtblGisDocPara == null || errMsg != "") throw new Exception("查询失败");

                var taskInfoList = new List<TaskCheckInfo>();
                foreach (DataRow item in dtblGisDocPara.Rows)
                {
                    var taskInfo = new TaskCheckInfo();
                    int nID = 0;
                    // A non-numeric ID becomes 0. The other columns use ToString, so a DBNull
                    // value becomes an empty string.
                    int.TryParse(item["ID"].ToString(), out nID);
                    taskInfo.ID = nID;
                    taskInfo.CaseNo = item["CaseNo"].ToString();
                    taskInfo.Name = item["Name"].ToString();
                    taskInfo.CheckerID = item["CheckerID"].ToString();
                    taskInfo.CheckerName = item["CheckerName"].ToString();
                    taskInfo.CheckTime = item["CheckTime"].ToString();
                    taskInfo.SenderID = item["SenderID"].ToString();
                    taskInfo.SenderName = item["SenderName"].ToString();
                    taskInfo.CreateTime = item["CreateTime"].ToString(); //上报时间
                    taskInfo.Reason = item["Reason"].ToString();
                    taskInfo.IsPass = item["IsPass"].ToString();
                    taskInfo.Station = item["Station"].ToString();

                    taskInfoList.Add(taskInfo);
                }
                res.getMe = taskInfoList;
            }
            catch (Exception ex)
            {
                // Errors go into res.say; currentPageIndex and any total already set stay in the
                // result.
                res.say.statusCode = "1004";
                res.say.errMsg = ex.Message;
                return res;
            }
            return res;
        }

        /// <summary>
        /// 返回审核
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static StatusEx DrawBackCheckInfo(string id)
        {
            StatusEx stat = new StatusEx();

            try
            {
                string errMsg = "";
                //根据ID获取审核信息
                string queryCaseInfo = string.Format(@"select t1.事件编号, t2.工单编号 
                                            from CIV_PATROL_CHECK t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号     
                                            where t1.ID = {0}", DBTool.ToInt(id));
                // The id is converted to an integer before it is put into the SQL. The lookup
                // joins the check row to the workflow status table on 事件编号 to get the work-order
                // number the workflow call needs.
                DataTable dtCaseInfo = DatabaseHelper.Instance.ExecuteDataTable(queryCaseInfo, out errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                // A missing check row or workflow row stops the withdrawal before the workflow or
                // any table is touched.
                if (dtCaseInfo == null || dtCaseInfo.Rows.Count < 1)
                {
                    throw new Exception("未查询到数据");
                }
                // Only the first joined row is used if several match.
                string EventCode = dtCaseInfo.Rows[0]["事件编号"].ToString();
                string CaseNo = dtCaseInfo.Rows[0]["工单编号"].ToString();

                TelnoDex.CaseInfo stepInfo = new TelnoDex.CaseInfo();
                stepInfo.CaseNo = CaseNo;
                stepInfo.EventCode = EventCode;
                stepInfo.FlowName = "巡检计划审核";
                // The workflow case is withdrawn to its first node before the local rows change,
                // so an exception here leaves both tables untouched.
                TelnoDex.WorkFlowManageOper.CaseDrawBackFromFirstNode(stepInfo);

                //1、再这里删除审核信息表中的内容
                queryCaseInfo = string.Format(@"delete from CIV_PATROL_CHECK  where ID= {0}", DBTool.ToInt(id));
                // The check row is deleted first. The task reset below finds tasks by the numeric
                // CheckID value, not through a join, so it still works once the row is gone.
                int od = DatabaseHelper.Instance.ExecuteNonQuery(queryCaseInfo, ref errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
                //2、更改任务表和审核表的状态
                queryCaseInfo = string.Format("update CIV_PATROL_TASK set CheckID = 0, CheckState='未审核' where CheckID= {0}", DBTool.ToInt(id));
                // Tasks that pointed at this check go back to CheckID 0 and the unreviewed state,
                // so they can be submitted for review again.
                od = DatabaseHelper.Instance.ExecuteNonQuery(queryCaseInfo, ref errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }
            }
            catch (Exception ex)
            {
                // Failures come back as "1004"; steps that already succeeded, such as the workflow
                // withdrawal, are not reversed.
                stat.statusCode = "1004";
                stat.errMsg = ex.Message;
                return stat;
            }

            return stat;
        }

        /// <summary>
        /// 否决上传的巡检任务审核信息
        /// </summary>
        /// <param name="checkID"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        public static StatusEx PatrolNoPassCheckInfo(string checkID, string checkName, string reason, string eventCode, string caseNo, int stepID)
        {
            StatusEx stat = new StatusEx();
            string errMsg = "";
            try
            {
                string nowTime = DateTime.Now.ToString();

                #region 工作流控制

                // For a rejection the workflow hand-back runs first, with the reason as its
                // opinion. CaseHandBack signals failure with a non-empty string, and then no table
                // is changed.
                TelnoDex.CaseInfo caseInfo = new TelnoDex.CaseInfo();
                caseInfo.CaseNo = caseNo;
                caseInfo.StepID = stepID;
                caseInfo.EventCode = eventCode;
                caseInfo.EventMainTable = "CIV_PATROL_CHECK";
                caseInfo.FlowName = "巡检计划审核";
                caseInfo.Opinion = reason;
                if (!string.IsNullOrEmpty(TelnoDex.WorkFlowManageOper.CaseHandBack(caseInfo)))
                {
                    throw new Exception("审核失败");
                };
                #endregion

                //阶段 04：构造更新巡检计划状态
                string sqlUpDate = string.Format(@"
                        update CIV_PATROL_TASK set IsSend=0, CheckState='未通过'
                        from 
                        CIV_PATROL_TASK task 
                        join CIV_PATROL_CHECK patrolCheck 
                        on 
                        task.CheckID = patrolCheck.ID 
                        and patrolCheck.事件编号 = '{0}'", EscapeSqlText(eventCode));
                // Every task linked through CheckID to a check row with this event code goes back
                // to not-sent with a failed state. A count of zero is not treated as an error
                // here.
                int pa = DatabaseHelper.Instance.ExecuteNonQuery(sqlUpDate, ref errMsg);
                if (!string.IsNullOrEmpty(errMsg))
                {
                    throw new Exception(errMsg);
                }

                //阶段 02：更新巡检检察表信息
                sqlUpDate = string.Format(@"update CIV_PATROL_CHECK set 
                    CheckerID = '{0}', CheckerName = '{1}', CheckTime = '{2}', Reason = '{3}', IsPass = 0 
                        where 事件编号 = '{4}'", EscapeSqlText(checkID), EscapeSqlText(checkName), nowTime, EscapeSqlText(reason), EscapeSqlText(eventCode));
                // The check row records who rejected it, when and why, with IsPass 0. The checkID
                // argument is what fills CheckerID.
                pa = DatabaseHelper.Instance.ExecuteNonQuery(sqlUpDate, ref errMsg);
            }
            catch(Exception ex)
            {
                // Errors thrown by the workflow step or by the task update come back as "1004".
                stat.statusCode = "1004";
                stat.errMsg = ex.Message;
            }
            return stat;
        }

        /// <summary>
        /// 批准上传的巡检任务审核信息
        /// </summary>
        /// <param name="checkID"></param>
        /// <returns></returns>
        public static StatusEx PatrolPassCheckInfo(string userId, string checkID, string checkName, string eventCode, string caseNo, int id0)
        {
            StatusEx stat = new StatusEx();
            try
            {
                string errMsg = "";
                string nowTime = DateTime.Now.ToString();
                // The case info is built here but used only by CaseFinish at the end. For an
                // approval both table updates run before the workflow step, the reverse of the
                // rejection order.
                TelnoDex.CaseInfo caseInfo = new TelnoDex.CaseInfo();
                caseInfo.EventCode = eventCode;
                caseInfo.CaseNo = caseNo;
                caseInfo.FlowName = "巡检计划审核";
                caseInfo.StepID = id0;
                // The approving user's ID goes to the workflow as an integer.
                caseInfo.UserID = DBTool.ToInt(userId);
                caseInfo.EventMainTable = "CIV_PATROL_CHECK";

                string sqlUpDate = string.Format(@"
                                update CIV_PATROL_TASK set IsSend=1, CheckState='已派发' 
                                from 
                                CIV_PATROL_TASK task 
                                join CIV_PATROL_CHECK patrolCheck 
                                on 
                                task.CheckID = patrolCheck.ID 
                                and patrolCheck.事件编号 = '{0}'", EscapeSqlText(eventCode));
                // Linked tasks are marked sent and dispatched, through the same CheckID join as
                // the rejection.
                int pa = DatabaseHelper.Instance.ExecuteNonQuery(sqlUpDate, ref errMsg);
                // Zero affected rows means no task is linked to this event code; the approval
                // stops before the check row changes.
                if (pa <= 0)
                {
                    throw new Exception("审核失败,未找到对应的任务");
                }

                sqlUpDate = string.Format(@"update CIV_PATROL_CHECK set 
                    CheckerID='{0}', CheckerName='{1}', CheckTime='{2}',IsPass=1 
                        where 事件编号 = '{3}'", EscapeSqlText(checkID), EscapeSqlText(checkName), nowTime, EscapeSqlText(eventCode));
                // The check row gets the approver, the time and IsPass 1; zero affected rows means
                // no check row carries this event code.
                pa = DatabaseHelper.Instance.ExecuteNonQuery(sqlUpDate, ref errMsg);
                if (pa <= 0)
                {
                    throw new Exception("审核失败,审核信息变更失败");
                }
                // CaseFinish returns a non-empty string on failure. By then both updates have
                // already been applied.
                string res = TelnoDex.WorkFlowManageOper.CaseFinish(caseInfo);
                if (!string.IsNullOrEmpty(res))
                {
                    throw new Exception("审核失败");
                }
               
            }
            catch (Exception ex)
            {
                // Any failure along the chain comes back as "1004".
                stat.statusCode = "1004";
                stat.errMsg = ex.Message;
            }
            return stat;
        }

        public static ResultsEx<TaskInfo> FetchCheckTaskInfoList(int pageIndex, int pageSize, string sortFields, string direction, string caseNo)
        {
            ResultsEx<TaskInfo> res = new ResultsEx<TaskInfo>();
            res.currentPageIndex = pageIndex;
            try
            {
                int rcdCnt = 0;
                string errMsg = "";

                // The caseNo argument is compared with the check record's 事件编号 column. "IsExist >=
                // 1" keeps tasks marked 2 as well as live ones; those are handled in the row loop.
                string sqlCnt = string.Format(@"select 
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
                  ,plans.CheckState
                  ,plans.IsExist
                  ,plans.TaskState
                  ,area.Name as AreaName
                  ,cycle.Name as CycleName
                from 
	                CIV_PATROL_TASK plans
                    join CIV_PATROL_CHECK checkInfo on plans.CheckID = checkInfo.ID
	                left join CIV_PATROL_AREA area on plans.AreaID = area.ID
	                left join CIV_PATROL_CYCLE cycle on plans.CycleID = cycle.ID
                where 
                    plans.IsExist >= 1 and checkInfo.事件编号 = '{0}'", EscapeSqlText(caseNo));

                // Counting, paging and the failure check below work the same way as in
                // FetchCheckInfoList.
                rcdCnt = DatabaseHelper.Instance.GetRecordCount(sqlCnt, ref errMsg);

                res.totalRcdNum = rcdCnt;
                if (pageIndex > 0 && pageSize > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int iPageBegin = pageSize * (pageIndex - 1) + 1;
                    int iPageEnd = pageSize * pageIndex + 1;
                    sqlCnt = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCnt, sortFields, iPageBegin, iPageEnd, direction == "desc");
                }

                var dtblGisDocPara = DatabaseHelper.Instance.ExecuteDataTable(sqlCnt, out errMsg);
                if (dtblGisDocPara == null || errMsg != "") throw new Exception("查询失败");

                var taskInfoList = new List<TaskInfo>();
                foreach (DataRow item in dtblGisDocPara.Rows)
                {
                    var taskInfo = new TaskInfo();
                    int nID = 0;
                    // Numeric columns are read with TryParse, so non-numeric or null values become
                    // 0 instead of throwing.
                    int.TryParse(item["ID"].ToString(), out nID);
                    taskInfo.ID = nID;

                    int nPlanID = 0;
                    int.TryParse(item["PlanID"].ToString(), out nPlanID);
                    taskInfo.PlanID = nPlanID;
                    taskInfo.Type = item["Type"].ToString();
                    taskInfo.Code = item["Code"].ToString();
                    taskInfo.Name = item["Name"].ToString();

                    int nCycleID = 0;
                    int.TryParse(item["CycleID"].ToString(), out nCycleID);
                    taskInfo.CycleID = nCycleID;
                    // Tasks of type 临时 always show an empty cycle name, whatever the cycle join
                    // returned.
                    if (taskInfo.Type == "临时")
                    {
                        taskInfo.CycleName = "";
                    }
                    else
                    {
                        taskInfo.CycleName = item["CycleName"].ToString();
                    }
                    int nAreaID = 0;
                    int.TryParse(item["AreaID"].ToString(), out nAreaID);
                    taskInfo.AreaID = nAreaID;
                    // The wrapping commas of the stored lists are removed for display: ",A,B,"
                    // becomes "A,B".
                    taskInfo.AreaName = item["AreaName"].ToString().Trim(',');
                    taskInfo.FilterID = item["FilterID"].ToString();
                    taskInfo.FilterName = item["FilterName"].ToString().Trim(',');

                    int nTolenceTime = 0;
                    int.TryParse(item["TolenceTime"].ToString(), out nTolenceTime);
                    taskInfo.TolenceTime = nTolenceTime;

                    taskInfo.Travel = item["Travel"].ToString();
                    taskInfo.Creator = item["Creator"].ToString();
                    taskInfo.Station = item["Station"].ToString();
                    taskInfo.CreateTime = item["CreateTime"].ToString();
                    taskInfo.StartTime = item["StartTime"].ToString();
                    taskInfo.EndTime = item["EndTime"].ToString();

                    taskInfo.UserIDs = item["UserIDs"].ToString().Trim(',');
                    taskInfo.UserNames = item["UserNames"].ToString().Trim(',');

                    taskInfo.Description = item["Description"].ToString();

                    string exist = item["IsExist"].ToString();
                    // For tasks with IsExist "2" the displayed state comes from TaskState instead
                    // of CheckState.
                    if (exist == "2")
                    {
                        //废弃
                        taskInfo.CheckState = item["TaskState"].ToString();
                    }
                    else
                    {
                        taskInfo.CheckState = item["CheckState"].ToString();
                    }
                    taskInfo.TotalSum = DBTool.ToInt(item["TotalSum"]);

                    // The length shown comes from the TotalLenth column, not PipeLenth, rounded to
                    // two decimals, so 3.14159 becomes 3.14.
                    double pipeLenth = DBTool.ToDouble(item["TotalLenth"]);
                    taskInfo.PipeLenth = Math.Round(pipeLenth, 2);
                    // The summary combines the device count and the rounded length, for example
                    // "设备数:5   管线长度:3.14".
                    taskInfo.TaskDesc = "设备数:" + taskInfo.TotalSum + "   管线长度:" + taskInfo.PipeLenth;

                    taskInfoList.Add(taskInfo);
                }
                res.getMe = taskInfoList;
            }
            catch (Exception ex)
            {
                res.say.statusCode = "1004";
                res.say.errMsg = ex.Message;
                return res;
            }
            return res;
        }

        /// <summary>
        /// 巡检人员管理（即执行巡检任务的巡检员信息）
        /// </summary>
        /// <param name="userID"></param>
        public static ResultsEx<UserInfo> GetPatrolerInfoList(string userID)
        {
            ResultsEx<UserInfo> res = new ResultsEx<UserInfo>();

            string sqlString = @"	SELECT DISTINCT groups.名称 AS 站点, groups.机构ID, users.*
		                            FROM FLOW_USERS users
			                            JOIN FlOW_USER_ROLE roles ON users.用户ID = roles.用户ID
			                            JOIN FLOW_GROUPS groups ON groups.机构ID = roles.机构ID
		                            WHERE groups.类型 = 2
			                            AND groups.名称 LIKE '站点[_]%'
			                            AND (groups.VISIBLE = '业务系统' or groups.VISIBLE = '巡检系统' or groups.VISIBLE = '手持系统' or groups.VISIBLE = 'all')";
            //20230209  库房表用 加入基本属性查询，目前是有几个表没法关联
            sqlString = @"SELECT DISTINCT groups.名称 AS 站点, groups.机构ID, users.*
		                            FROM (select A.* from FLOW_USERS A join PATROLMAN B on A.用户ID = B.USERID where B.Exist = '1') users
			                            JOIN FlOW_USER_ROLE roles ON users.用户ID = roles.用户ID
			                            JOIN FLOW_GROUPS groups ON groups.机构ID = roles.机构ID
		                            WHERE groups.类型 = 2
			                            AND groups.名称 LIKE '站点[_]%'
			                            AND (groups.VISIBLE = '业务系统' or groups.VISIBLE = '巡检系统' or groups.VISIBLE = '手持系统' or groups.VISIBLE = 'all')";
            string errMsg = "";
            // The status filter is added only when FLOW_USERS has a 状态 column, so the query also
            // runs on schemas without it.
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", out errMsg))
            {
                sqlString += " and users.状态='正常'";
            }

            // The effective query keeps PATROLMAN users with Exist '1', in type-2 groups whose
            // names start with the literal prefix 站点_ ([_] keeps the underscore from acting as a
            // wildcard). A positive userID further limits the list to people who share at least
            // one such station with that user.
            if (DBTool.ToInt(userID) > 0)
            {
                string selfStationConditionSql = @"  SELECT DISTINCT groups.机构ID,groups.名称
		                                FROM FLOW_USERS users
			                                JOIN FlOW_USER_ROLE roles ON users.用户ID = roles.用户ID
			                                JOIN FLOW_GROUPS groups ON groups.机构ID = roles.机构ID
		                                WHERE groups.类型 = 2
			                                AND users.用户ID = " + DBTool.ToInt(userID) + @"
			                                AND groups.名称 LIKE '站点[_]%'";
                // The join on 机构ID keeps a row only when its station is one of the caller's own
                // stations.
                sqlString = @"select DISTINCT userInfoT.* from (" + sqlString + @") userInfoT 
                                join (" + selfStationConditionSql + @") selfStationT 
                                 on userInfoT.机构ID=selfStationT.机构ID ";
            }
            // A null table returns the error text in say without a status code; an empty table
            // gives an empty list.
            DataTable DataTable = DatabaseHelper.Instance.ExecuteDataTable(sqlString, out errMsg);
            if (DataTable == null)
            {
                res.say.errMsg = errMsg;
                return res;
            }
            // One UserInfo is made per row, so a person in several stations appears once per
            // station. 机构ID and 用户ID are parsed with int.Parse and must be numeric.
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                UserInfo user = new UserInfo();
                user.StationName = DataTable.Rows[i]["站点"].ToString();
                user.StationID = int.Parse(DataTable.Rows[i]["机构ID"].ToString());
                user.ID = int.Parse(DataTable.Rows[i]["用户ID"].ToString());
                user.Name = DataTable.Rows[i]["名称"].ToString();
                res.getMe.Add(user);
            }
            return res;
        }

        /// <summary>
        /// 巡检人员管理（即执行巡检任务的巡检员信息）
        /// </summary>
        /// <param name="userID"></param>
        public static ResultsEx<StationPersonTree> GetPatrolerInfoTreeList(string userID)
        {

            string sqlString = "";
            ResultsEx<StationPersonTree> res = new ResultsEx<StationPersonTree>();
            // First step: the names of the caller's stations, with the same name-prefix and
            // VISIBLE rules as the flat list.
            sqlString = string.Format(@"select distinct groups.名称 from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                        where groups.类型 = 2 and users.用户ID = {0}
                                        and groups.名称 like '站点[_]%' and (groups.VISIBLE = '业务系统' or groups.VISIBLE = '巡检系统' or groups.VISIBLE = '手持系统' or groups.VISIBLE = 'all')", DBTool.ToInt(userID));
            string errMsg = "";
            List<String> stations = new List<string>();
            DataTable DataTable = DatabaseHelper.Instance.ExecuteDataTable(sqlString, out errMsg);
            // If the station lookup fails, the result is returned empty and carries no error text.
            if (DataTable == null || errMsg != "")
            {
                return res;
            }
            else {
                foreach (DataRow row in DataTable.Rows)
                {
                    stations.Add(Convert.ToString(row["名称"]));
                }

                // One member query runs per station, so a user in N stations causes N + 1 queries
                // in all.
                foreach (String station in stations)
                {
                    StationPersonTree spTree = new StationPersonTree();

                    // Members of the station are joined to their other groups to get a department
                    // name. The "T3.类型 = 1" condition on the left-joined table keeps only members
                    // who belong to a type-1 group, with one row for each such group.
                    sqlString = @"select T.* ,T3.名称 部门 from (select A.* from 
                                (select distinct users1.站点 as StationName, users1.机构ID as StationID, users1.名称 as 责任人, users1.用户ID from 
                                     (select groups.名称 as 站点,groups.机构ID,users.* from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID 
                                     join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                     where groups.类型 = 2
                                     and groups.名称 like '站点[_]%'
                                     ) users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                                 ) A
                                    where StationName = '" + EscapeSqlText(station) + @"')T left join flow_user_role T2  on T.用户ID = t2.用户ID 
								 left join FLOW_GROUPS T3 on T3.机构ID = T2.机构ID where T3.类型 = 1";
                    spTree.Station = station;
                    //执行查询，获取结果
                    DataTable = DatabaseHelper.Instance.ExecuteDataTable(sqlString, out errMsg);
                    // A failed member query adds the current station with no people and returns at
                    // once, so later stations are missing from the tree.
                    if (DataTable == null || errMsg != "")
                    {
                        res.getMe.Add(spTree);
                        return res;
                    }
                    foreach (System.Data.DataRow row in DataTable.Rows)
                    {
                        PersonInfo person = new PersonInfo();
                        // 用户ID must be convertible to an int; Convert.ToInt32 throws on a DBNull
                        // value.
                        person.UserID = Convert.ToInt32(row["用户ID"]);
                        person.UserName = Convert.ToString(row["责任人"]);
                        person.deptName = Convert.ToString(row["部门"]);

                        spTree.personList.Add(person);
                    }
                    res.getMe.Add(spTree);
                }
            }
            return res;
        }


        /// <summary>
        /// 获取巡检任务内部人员，远程推送任务使用
        /// </summary>
        /// <param name="isDutyStation"></param>
        /// <param name="userNames"></param>
        /// <returns></returns>
        public static string GetIsDutyStation(string isDutyStation, string userNames)
        {
            string strStationNames = "";
            string errMsg = "";
            // Station names are looked up only when isDutyStation is exactly "1" and userNames is
            // non-empty; otherwise an empty string is returned.
            if (!string.IsNullOrEmpty(isDutyStation) && isDutyStation.Equals("1") && !string.IsNullOrEmpty(userNames))
            {
                string sql = @"select distinct g.名称 站点 from FLOW_USERS u join FLOW_USER_ROLE r on u.用户ID = r.用户ID
                              join FLOW_GROUPS g on r.机构ID = g.机构ID
                              where g.类型 = 2 and g.名称 like '站点[_]%'";

                // Each comma-separated user name is escaped and quoted on its own to form the IN
                // list.
                sql += string.Format(" and u.名称 in ({0}) ", string.Join(",", userNames.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
                DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dataTable != null && dataTable.Rows.Count > 0)
                {
                    // The distinct station names are joined with commas but not wrapped, for
                    // example "S1,S2", unlike the comma-wrapped lists stored in the task tables.
                    for (int i = 0; i < dataTable.Rows.Count; i++)
                    {
                        DataRow dataRow = dataTable.Rows[i];
                        strStationNames += DBTool.ToString(dataRow["站点"]);
                        if (i + 1 < dataTable.Rows.Count)
                        {
                            strStationNames += ",";
                        }
                    }
                }
            }
            return strStationNames;
        }

        #region 片区管理
        /// <summary>
        /// 添加片区
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static ResultsEx<AreaInfo> AddNewArea(Stream stream)
        {
            AreaInfo area = new AreaInfo();
            // The body is read as form-encoded text in the system's default encoding, then split
            // and URL-decoded by ParseQueryString.
            StreamReader sr = new StreamReader(stream, Encoding.Default);
            NameValueCollection reqParams = HttpUtility.ParseQueryString(sr.ReadToEnd());
            area.Name = reqParams["Name"];
            // ParentID is required: a missing or non-numeric value makes int.Parse throw, and
            // nothing here catches it. Every other field may be absent and is then null.
            area.ParentID = int.Parse(reqParams["ParentID"]);
            area.PathPolygon = reqParams["PathPolygon"];
            area.AreaPolygon = reqParams["AreaPolygon"];
            area.AreaType = reqParams["AreaType"];
            area.UserIDs = reqParams["UserIDs"];
            area.UserNames = reqParams["UserNames"];
            area.Points = reqParams["Points"];
            area.Station = reqParams["Station"];
            string keyPoints = reqParams["KeyPoints"];
            string isDutyStation = reqParams["isDutyStation"];
            // The same UserNames value is stored on the area and also passed on its own with
            // isDutyStation, so the overload can work out duty stations from it.
            string userNames = reqParams["UserNames"];
            string patrolType = reqParams["patrolType"];
            // Validation and storage are left entirely to the AddNewArea overload called here.
            return AddNewArea(area, keyPoints, isDutyStation, userNames, patrolType);
        }
        #endregion    
    
    }
}
