/*
 * Counts the pending items shown as tips on a user's home page. GetMyCurrMsg fills one
 * GetCurrMsgResult with counts of unread short messages, work plans, in-progress cases and repair
 * tasks. GetTipMessage returns a fixed sequence of six TipMessage entries, two of which also carry
 * CaseIDs. Both methods first switch the user's PATROLMAN row from state 0 to 1, and both take the
 * in-progress case count from the CIV_PROC_DOING_CASE stored procedure when it exists, falling
 * back to FlowCaseManager.GetDoingCase otherwise.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.OracleClient;
using VelroMex.Code.Entity.FlowCase;
using VelroMex.Code.Entity.MyPlan;
using Robot;
using CityServer.Lawer;

namespace VelroMex.Code.Module
{
    /// <summary>
    /// 通用模块标记数
    /// </summary>
    public class ModuleCount
    {
        /// <summary>
        /// 获取即时信息、我的计划、我的工单数
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="flowid"></param>
        public VelroMex.Code.Entity.GetCurrMsgResult GetMyCurrMsg(int userID, string flowid, string casenos)
        {
            VelroMex.Code.Entity.GetCurrMsgResult rnt = new Entity.GetCurrMsgResult();
            try
            {
                // Runs on every call before any count is taken: a patrolman in state 0 is switched
                // to 1, and rows already in another state are left alone.
                DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userID + " AND STATE = 0");

                // casenos is a comma-separated list of case numbers the caller has already
                // handled. Entries are compared verbatim, so "A, B" yields " B" with a leading
                // space, which matches nothing.
                string[] casenoArr;
                if (!string.IsNullOrEmpty(casenos))
                {
                    //已处理移到已办中
                    casenoArr = casenos.Split(',');
                }
                else casenoArr = new string[] { };


                //获取新的短信息数量
                string cmdText = "select count(*) from PATROLSHORTMESSAGE where ISGET= 0 and PATROLERID= " + userID;
                rnt.newShortMessageCount = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(cmdText));
                // Zero unread messages is reported as -1, while any positive count is returned
                // unchanged.
                if (rnt.newShortMessageCount == 0)
                {
                    rnt.newShortMessageCount = -1;
                }
                //获取我的工作计划数量
                ResultData<PatrolTask> planResultData = new MyPlanList().GetPlan(userID);
                // Every plan returned by GetPlan counts here, read or not, unlike GetTipMessage,
                // which counts only unread plans.
                if (planResultData != null && planResultData.DataList.Count > 0)
                {
                    rnt.newMyPlanCount = planResultData.DataList.Count;
                }
                else
                {
                    rnt.newMyPlanCount = 0;
                }

                //获取我的任务信息
                DataSet dsOwnTask = new MyFlowTask().GetOwnTaskByFlowid(userID, flowid, "no");
                // Starts from all own-task rows and subtracts one for each row whose CaseNo is in
                // casenos. For example, 5 rows with casenos A,B, where only A appears once, gives
                // 4; a case number repeated in casenos is still subtracted only once per row.
                if (dsOwnTask != null && dsOwnTask.Tables.Count > 0 && dsOwnTask.Tables[0].Rows.Count > 0)
                {
                    int count = dsOwnTask.Tables[0].Rows.Count;
                    foreach (DataRow dr in dsOwnTask.Tables[0].Rows)
                    {
                        if (casenoArr.Contains(Convert.ToString(dr["CaseNo"]))) count--;

                    }
                    rnt.newOwnTaskCount = count;
                }
                else
                {
                    rnt.newOwnTaskCount = 0;
                }

                //获取工程项目流程中的在办件信息
                try
                {
                    // sysobjects with xtype 'p' lists SQL Server stored procedures, so this tests
                    // whether CIV_PROC_DOING_CASE is defined. The count found below replaces the
                    // own-task count computed above.
                    string sqlCivDoing = "select count(*) from sysobjects where name='CIV_PROC_DOING_CASE' and xtype='p'";
                    if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlCivDoing)) > 0)
                    {
                        var para = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
                        para.Value = userID;
                        string error = "";
                        // The procedure takes the user ID as its only parameter, and each row of
                        // its first table counts as one in-progress case.
                        System.Data.DataSet dsDoing = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_DOING_CASE", new System.Data.Common.DbParameter[] { para }, System.Data.CommandType.StoredProcedure, ref error);
                        if (dsDoing == null || dsDoing.Tables.Count == 0 || dsDoing.Tables[0].Rows.Count == 0)
                        {
                            rnt.newOwnTaskCount = 0;
                        }
                        else
                            rnt.newOwnTaskCount = dsDoing.Tables[0].Rows.Count;
                    }
                    else
                    {
                        // GetDoingCase answers -400 with an empty list when the user has nothing
                        // in progress, which lands in the zero branch.
                        ResultData<DoingCase> doingCaseResult = new FlowCaseManager().GetDoingCase(userID, int.Parse(flowid));
                        if (doingCaseResult != null && doingCaseResult.DataList.Count > 0)
                        {
                            rnt.newOwnTaskCount = doingCaseResult.DataList.Count;
                        }
                        else
                        {
                            rnt.newOwnTaskCount = 0;
                        }
                    }
                }
                catch
                {
                    // Any failure of the existence check or the procedure call falls back to
                    // GetDoingCase. If flowid is not a number, int.Parse throws here as well, and
                    // the outer catch marks the whole result as failed.
                    ResultData<DoingCase> doingCaseResult = new FlowCaseManager().GetDoingCase(userID, int.Parse(flowid));
                    if (doingCaseResult != null && doingCaseResult.DataList.Count > 0)
                    {
                        rnt.newOwnTaskCount = doingCaseResult.DataList.Count;
                    }
                    else
                    {
                        rnt.newOwnTaskCount = 0;
                    }
                }

                //获取抢修工单数量
                DataTable repaiTasktRnt = new MyRepairTask().GetRepairTask(userID);
                // Counts every row GetRepairTask returns, treating null as zero.
                if (repaiTasktRnt != null)
                {
                    rnt.newMyRepairTaskCount = repaiTasktRnt.Rows.Count;
                }
                else
                {
                    rnt.newMyRepairTaskCount = 0;
                }

                rnt.rnt.IsSuccess = true;
            }
            catch (Exception ex)
            {
                // Counts set before the failure keep their values; only IsSuccess and Msg tell the
                // caller the result is incomplete.
                rnt.rnt.IsSuccess = false;
                rnt.rnt.Msg = ex.Message;
            }
            return rnt;
        }

        /// <summary>
        /// 获取首页提示数量
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public ResultData<TipMessage> GetTipMessage(int userID, string flowid,string casenos)
        {
            // ResultCode 200 is set up front and changed only by the outer catch, which leaves the
            // entries added before the failure in DataList.
            ResultData<TipMessage> res = new ResultData<TipMessage>();
            res.ResultCode = 200;
            res.ResultMessage = "查询成功";
            try
            {
                DatabaseHelper.Instance.ExecuteNonQuery("UPDATE PATROLMAN SET STATE = 1 WHERE USERID = " + userID + " AND STATE = 0");

                string[] casenoArr;
                if (!string.IsNullOrEmpty(casenos))
                {
                    //已处理移到已办中
                    casenoArr = casenos.Split(',');
                }
                else casenoArr = new string[] { };

                //即时信息数量
                TipMessage tmsg = new TipMessage();
                tmsg.Desc = "短信息";
                tmsg.ModuleName = "即时信息";
                string cmdText = "select count(*) from PATROLSHORTMESSAGE where ISGET= 0 and PATROLERID= " + userID;
                // Unlike GetMyCurrMsg, zero unread messages stays 0 here.
                tmsg.Count = Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(cmdText));
                res.DataList.Add(tmsg);

                TipMessage pmMsg = new TipMessage();
                pmMsg.Desc = "计划";
                pmMsg.ModuleName = "计划任务";
                //获取我的工作计划数量
                ResultData<PatrolTask> planResultData = new MyPlanList().GetPlan(userID);
                if (planResultData != null && planResultData.DataList.Count > 0)
                {
                    int mustReadCount = 0;
                    // Only tasks whose IsRead is exactly "1" count as read, so IsRead values "1",
                    // "0" and null give a count of 2.
                    planResultData.DataList.ForEach(task => mustReadCount += (task.IsRead == "1" ? 0 : 1));

                    pmMsg.Count = mustReadCount;
                }
                else
                {
                    pmMsg.Count = 0;
                }
                res.DataList.Add(pmMsg);

                // The 抢修工单 entry carries the in-progress case count, taken from the procedure or
                // from GetDoingCase just as in GetMyCurrMsg. The repair tasks from GetRepairTask
                // go under 检漏工单 below.
                TipMessage cywdMsg = new TipMessage();
                cywdMsg.Desc = "抢修工单";
                cywdMsg.ModuleName = "维修养护";
                //获取我的工程工单数量
                try
                {
                    string sqlCivDoing = "select count(*) from sysobjects where name='CIV_PROC_DOING_CASE' and xtype='p'";
                    if (Convert.ToInt32(DatabaseHelper.Instance.ExecuteScalar(sqlCivDoing)) > 0)
                    {
                        var para = DatabaseHelper.Instance.Oper.GetIntDbParameter("UserID");
                        para.Value = userID;
                        string error = "";
                        System.Data.DataSet dsDoing = DatabaseHelper.Instance.ParameterExecuteDataSet("CIV_PROC_DOING_CASE", new System.Data.Common.DbParameter[] { para }, System.Data.CommandType.StoredProcedure, ref error);
                        if (dsDoing == null || dsDoing.Tables.Count == 0 || dsDoing.Tables[0].Rows.Count == 0)
                        {
                            cywdMsg.Count = 0;
                        }
                        else
                            cywdMsg.Count = dsDoing.Tables[0].Rows.Count;
                    }
                    else
                    {
                        ResultData<DoingCase> doingCaseResult = new FlowCaseManager().GetDoingCase(userID, int.Parse(flowid));
                        if (doingCaseResult != null && doingCaseResult.DataList.Count > 0)
                        {
                            cywdMsg.Count = doingCaseResult.DataList.Count;
                        }
                        else
                        {
                            cywdMsg.Count = 0;
                        }
                    }
                }
                catch
                {
                    ResultData<DoingCase> doingCaseResult = new FlowCaseManager().GetDoingCase(userID, int.Parse(flowid));
                    if (doingCaseResult != null && doingCaseResult.DataList.Count > 0)
                    {
                        cywdMsg.Count = doingCaseResult.DataList.Count;
                    }
                    else
                    {
                        cywdMsg.Count = 0;
                    }
                }
                res.DataList.Add(cywdMsg);

                TipMessage jlMsg = new TipMessage();
                jlMsg.Desc = "检漏工单";
                jlMsg.ModuleName = "检漏工单";
                //检漏工单
                DataTable repaiTasktRnt = new MyRepairTask().GetRepairTask(userID);
                if (repaiTasktRnt != null)
                {
                    jlMsg.Count = repaiTasktRnt.Rows.Count;
                }
                else
                {
                    jlMsg.Count = 0;
                }
                res.DataList.Add(jlMsg);

                TipMessage wxMsg = new TipMessage();
                wxMsg.Desc = "维修工单";
                wxMsg.ModuleName = "维修工单";
                //维修工单
                string sql = $@"
                select main.工单编号,main.CaseID, feedBack.处理状态
                    from CIV_GD_WX_CASELIST main left join CIV_GD_WX_FEEDBACK feedBack on main.CaseID = feedBack.CaseID  
                    , FLOWDOINGCASE doing
                    , FLOWNODE node
                    , FLOWCTRLTBL caseInfo
                    , CIV_GD_WX_CASE_FLOW caseJoin
                where doing.活动ID = node.活动ID
                    and doing.活动名称 = '工单维修'
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
                    and main.EXIST = 1
                    and doing.承办人ID = {userID}
                    and 处理状态 = '未接受'";
                var dtWx = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtWx != null && dtWx.Rows.Count > 0)
                {
                    wxMsg.Count = dtWx.Rows.Count;
                    for (int i = 0; i < dtWx.Rows.Count; i++)
                    {
                        //这里存储了caseid
                        wxMsg.UidList.Add(dtWx.Rows[i]["CaseID"].ToString());
                    }
                }
                res.DataList.Add(wxMsg);

                TipMessage taskMsg = new TipMessage();
                taskMsg.Desc = "任务";
                taskMsg.ModuleName = "工单任务";
                //工程任务信息
                sql = $@"                
                select main.CaseID
                from CIV_GD_WX_CASELIST main
                    , FLOWDOINGCASE doing
                    , FLOWNODE node
                    , FLOWCTRLTBL caseInfo
                    , LANDFLOWGLOB landNow left join LANDFLOWGLOB landPre on landNow.PRESTEP = landPre.ID0
                    , CIV_GD_WX_CASE_FLOW caseJoin
					, CIV_GD_WX_FEEDBACK feedback
                where landNow.ID0 = doing.ID0
                    and doing.活动ID = node.活动ID
                    and doing.流程ID = caseInfo.流程ID
                    and caseJoin.CaseID = main.CaseID
                    and caseJoin.CaseNO = doing.案件编号
					and main.CaseID = feedback.CaseID
                    and main.EXIST = 1
                    and node.节点名称 = '工单维修'
                    and doing.承办人ID={userID}";
                DataTable dtTask = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (dtTask != null && dtTask.Rows.Count > 0)
                {
                    taskMsg.Count = dtTask.Rows.Count;
                    for (int i = 0; i < dtTask.Rows.Count; i++)
                    {
                        taskMsg.UidList.Add(dtTask.Rows[i]["CaseID"].ToString());
                    }
                }
                // When no step fails, the six entries are appended in this order: short messages,
                // plans, 抢修工单, 检漏工单, 维修工单, 任务. A caller that reads them by position depends on
                // that order.
                res.DataList.Add(taskMsg);
            }
            catch (Exception excp)
            {
                res.ResultCode = -200;
                res.ResultMessage = excp.Message;
            }
            return res;
        }
    }
}
