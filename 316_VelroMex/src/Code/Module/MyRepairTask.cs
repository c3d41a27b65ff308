/*
 * Handles repair and maintenance work orders for the mobile client. It lists a user's work-order
 * steps, opens a task's detail, and records feedback that may move the workflow case. Feedback
 * rows go into SX_REPAIR_FBINFO. The task list shows each user's highest feedback NodeType per
 * task, and opening a detail for the first time writes a NodeType 0 row. ReportRepairTask inserts
 * feedback for node types 1 to 3, and for type 3 also forwards the case through CaseHandOver. Type
 * 4 sends the case back through CaseHandBack without inserting anything. Text placed inside quoted
 * SQL literals goes through EscapeSql first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Robot;
using MelveTec.EgovInterface;
using MelveTec.Security;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet;
using MelveTec.EgovInterface.Runtime;
using MelveTec.EgovInterface.DataProvider;
using MelveTec.WorkFlowModel.Entity;
using static MelveTec.EgovInterface.SysObjects;
namespace VelroMex.Code.Module
{
    /// <summary>
    /// 说明：维修/维护任务类
    /// </summary>
    public class MyRepairTask
    {
        /// <summary>
        /// 说明：取得维修/维护任务列表
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <returns>结果集</returns>
        public DataTable GetRepairTask(int userID)
        {
            // Returns one row for each FLOWDOINGCASE row assigned to the user at the 工单处理 node,
            // joined to its repair task, event and work order, newest 承办时间 first. Only tasks with
            // IsExist = 1 are listed. The left join adds the user's own highest feedback NodeType
            // for the task, or -1 when that user has not reported on it.
            string sql = @"SELECT FLOWDOINGCASE.ID0,SX_REPAIR_ODER.编号,t1.CaseNo as 案件编号,FLOWCTRLTBL.流程名称, FLOWNODE.节点名称 as 活动名称,t1.Name as 案件名称,t1.ID as TaskID,FLOWDOINGCASE.活动ID, FLOWDOINGCASE.流程ID,EVENTINFO.PATROLPOSITION,EVENTINFO.EVENT_SOURCE, isnull(t2.NodeType,-1) as NodeType,FLOWDOINGCASE.承办时间,EVENTINFO.EVENTADDR, SX_REPAIR_ODER.ID as OrderID,SX_REPAIR_ODER.处理时限 from FLOWDOINGCASE,FLOWNODE,FLOWCTRLTBL,EVENTINFO,SX_REPAIR_ODER, SX_REPAIR_TASK t1 left join (select TASKID,ReporterID,max(NodeType) as NodeType from SX_REPAIR_FBINFO group by TASKID,ReporterID) t2 on t1.ID = t2.TASKID and t2.ReporterID = " + userID + " where t1.CaseNo = FLOWDOINGCASE.案件编号 and t1.EVENTID = EVENTINFO.EVENT_ID and FLOWCTRLTBL.流程ID = FLOWDOINGCASE.流程ID and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID and t1.IsExist = 1 and FLOWNODE.节点名称 = '工单处理' and FLOWDOINGCASE.承办人ID = " + userID + " and t1.OrderID = SX_REPAIR_ODER.ID order by FLOWDOINGCASE.承办时间 desc";

            return DatabaseHelper.Instance.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取维修任务明细
        /// </summary>
        /// <param name="type"></param>
        /// <param name="TaskID"></param>
        /// <param name="userId"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public DataTable GetRepairTaskDetail(string type, int TaskID, int userId, string position, int orderId)
        {
            string sql = string.Empty;
            // MAX without GROUP BY always returns one row, with NULL when there is no feedback, so
            // Rows[0] exists even for a new task.
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable("select max(NodeType) as NodeType from SX_REPAIR_FBINFO  where TASKID = " + TaskID);
            // The check covers feedback from any reporter. The first opening of the detail writes
            // a NodeType 0 row, so later openings see a non-null maximum and insert nothing.
            if (dt2.Rows[0]["NodeType"] == DBNull.Value)
            {
                // Rows[0] throws if the user ID has no FLOW_USERS row.
                dt2 = DatabaseHelper.Instance.ExecuteDataTable("select 名称 from FLOW_USERS where 用户ID = " + userId);
                string Name = dt2.Rows[0]["名称"].ToString();
                sql = "insert into SX_REPAIR_FBINFO (TaskID,  NodeType, Reporter, ReporterID, ReportTime, Position) values (" + TaskID + ", 0,'" + EscapeSql(Name) + "'," + userId + "," + DatabaseHelper.Instance.Oper.GetDbSystemDate() + ",'" + EscapeSql(position) + "')";
                // The insert runs through ExecuteDataTable, and its return value is ignored.
                DatabaseHelper.Instance.ExecuteDataTable(sql);
            }

            // The detail comes from the work order selected by orderId, not from the task. The
            // order's 编号 is matched to JIANLOUDETAIL.EVENT_ID to add 漏点管径, which is NULL when
            // there is no match.
            sql = "select t1.*,t2.漏点管径 from SX_REPAIR_ODER t1 left join JIANLOUDETAIL t2 on t1.编号 = t2.EVENT_ID where t1.ID = " + orderId;

            return DatabaseHelper.Instance.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 抢修上报
        /// </summary>
        /// <param name="taskID">任务ID</param>
        /// <param name="userId">上报人ID</param>
        /// <param name="picName">照片名称</param>
        /// <param name="description">描述</param>
        /// <param name="nodeType">节点类型 1，完工，2，未合格，3，无问题</param>
        /// <param name="position">坐标</param>
        /// <param name="Depth">漏点埋深</param>
        /// <param name="Diameter">漏点管径</param>
        /// <param name="Material">漏点材质</param>
        /// <param name="addrDes">漏点地址</param>
        /// <returns></returns>
        public string ReportRepairTask(int taskID, int userId, string picName, string description, int nodeType, string position, string Depth, string Diameter, string Material, string addrDes)
        {
            // 增加字段到表 SX_REPAIR_FBINFO
            string tableName = "SX_REPAIR_FBINFO";
            // These four columns are added to SX_REPAIR_FBINFO as varchar(50) when missing, so the
            // inserts below can name them. The check runs on every report.
            string[] columnNames = { "埋深" , "管径" , "材质" , "所处位置" };
            string errMsg = string.Empty;
            foreach (string columnName in columnNames)
            {
                bool columnExist = DatabaseHelper.Instance.ExistColumn(tableName, columnName, out errMsg);
                if (columnExist)
                {
                    continue;
                }
                DatabaseHelper.Instance.InsertColumn(new string[] { tableName }, new string[] { columnName }, new string[] { "varchar(50)" }, out errMsg);
            }


            // Every branch needs the reporter's name. A user with no FLOW_USERS row makes Rows[0]
            // throw before any feedback is written, and nothing here catches it.
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable("select 名称 from FLOW_USERS where 用户ID = " + userId);
            string Name = dt2.Rows[0]["名称"].ToString();
            // Types 1 and 2 only record feedback. Type 3 records feedback and then forwards the
            // case. Type 4 sends the case back without a feedback row. Any other value returns a
            // message and writes no feedback.
            switch (nodeType)
            {
                case 1:
                case 2:
                    string picPath = "";
                    // The stored picture path is a relative path under the upload folder. A null
                    // or empty name stores an empty string.
                    if (picName != null && picName.Length > 0)
                    {
                        picPath = "BufFile/OutFiles/UpLoadFiles/SXRepairImage/" + picName;
                    }
                    string sql = "insert into SX_REPAIR_FBINFO (TaskID, Description, Picture, NodeType, Reporter, ReporterID, ReportTime, Position,埋深,管径,材质,所处位置) values (" + taskID + ",'" + EscapeSql(description) + "','" + EscapeSql(picPath) + "', " + nodeType + ",'" + EscapeSql(Name) + "'," + userId + "," + DatabaseHelper.Instance.Oper.GetDbSystemDate() + ",'" + EscapeSql(position) + "','" + EscapeSql(Depth) + "','" + EscapeSql(Diameter) + "','" + EscapeSql(Material) + "','" + EscapeSql(addrDes) + "')";
                    // Success is judged only by the number of affected rows.
                    if (DatabaseHelper.Instance.ExecuteNonQuery(sql) > 0)
                        return "上报成功";
                    return "上报失败";
                case 3:
                    string picPath2 = "";
                    if (picName != null && picName.Length > 0)
                    {
                        picPath2 = "BufFile/OutFiles/UpLoadFiles/SXRepairImage/" + picName;
                    }
                    // Uses the same insert as types 1 and 2; the case is moved only if this insert
                    // affects a row.
                    string sql2 = "insert into SX_REPAIR_FBINFO (TaskID, Description, Picture, NodeType, Reporter, ReporterID, ReportTime, Position,埋深,管径,材质,所处位置) values (" + taskID + ",'" + EscapeSql(description) + "','" + EscapeSql(picPath2) + "', " + nodeType + ",'" + EscapeSql(Name) + "'," + userId + "," + DatabaseHelper.Instance.Oper.GetDbSystemDate() + ",'" + EscapeSql(position) + "','" + EscapeSql(Depth) + "','" + EscapeSql(Diameter) + "','" + EscapeSql(Material) + "','" + EscapeSql(addrDes) + "')";
                    int ret = DatabaseHelper.Instance.ExecuteNonQuery(sql2);
                    if (ret > 0)
                    {
                        //案件自动办结
                        string sql3 = "SELECT FLOWDOINGCASE.ID0,t1.CaseNo as 案件编号,FLOWCTRLTBL.流程名称,FLOWNODE.节点名称 as 活动名称, t1.Name as 案件名称,t1.ID as TaskID,FLOWDOINGCASE.活动ID,FLOWDOINGCASE.流程ID,EVENTINFO.PATROLPOSITION, EVENTINFO.EVENT_SOURCE,t2.NodeType,FLOWDOINGCASE.承办时间,EVENTINFO.EVENTADDR from FLOWDOINGCASE,FLOWNODE,FLOWCTRLTBL,EVENTINFO,SX_REPAIR_TASK t1 left join (select TASKID,ReporterID,max(NodeType) as NodeType from SX_REPAIR_FBINFO group by TASKID,ReporterID) t2 on t1.ID = t2.TASKID and t1.UserID = t2.ReporterID where t1.CaseNo = FLOWDOINGCASE.案件编号 and t1.EVENTID = EVENTINFO.EVENT_ID and FLOWCTRLTBL.流程ID = FLOWDOINGCASE.流程ID and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID and t1.IsExist = 1 and t1.ID = " + taskID + " order by FLOWDOINGCASE.承办时间 desc";
                        // Looks up the task's case step. Rows are ordered newest first and only
                        // the first is used, so with several steps the most recently assigned one
                        // is moved. No row makes Rows[0] throw, after the feedback has already
                        // been stored.
                        DataTable dt3 = DatabaseHelper.Instance.ExecuteDataTable(sql3);
                        // CaseHandOver returns an empty string on success, or an error message
                        // that becomes this method's result.
                        string strRes = CaseHandOver(userId + "", Name, Convert.ToInt64(dt3.Rows[0]["ID0"]), dt3.Rows[0]["案件编号"].ToString(), Convert.ToInt32(dt3.Rows[0]["流程ID"]), Convert.ToInt64(dt3.Rows[0]["活动ID"]), description);
                        return strRes.Trim().Equals("") ? "上报成功" : strRes;
                    }
                    return "上报失败";

                case 4:
                    // Uses the same step lookup as type 3, but the IDs are narrowed to int for
                    // CaseHandBack.
                    string sql4 = "SELECT FLOWDOINGCASE.ID0,t1.CaseNo as 案件编号,FLOWCTRLTBL.流程名称,FLOWNODE.节点名称 as 活动名称, t1.Name as 案件名称,t1.ID as TaskID,FLOWDOINGCASE.活动ID,FLOWDOINGCASE.流程ID,EVENTINFO.PATROLPOSITION, EVENTINFO.EVENT_SOURCE,t2.NodeType,FLOWDOINGCASE.承办时间,EVENTINFO.EVENTADDR from FLOWDOINGCASE,FLOWNODE,FLOWCTRLTBL,EVENTINFO,SX_REPAIR_TASK t1 left join (select TASKID,ReporterID,max(NodeType) as NodeType from SX_REPAIR_FBINFO group by TASKID,ReporterID) t2 on t1.ID = t2.TASKID and t1.UserID = t2.ReporterID where t1.CaseNo = FLOWDOINGCASE.案件编号 and t1.EVENTID = EVENTINFO.EVENT_ID and FLOWCTRLTBL.流程ID = FLOWDOINGCASE.流程ID and FLOWNODE.活动ID = FLOWDOINGCASE.活动ID and FLOWNODE.流程ID = FLOWDOINGCASE.流程ID and t1.IsExist = 1 and t1.ID = " + taskID + " order by FLOWDOINGCASE.承办时间 desc";
                    DataTable dt4 = DatabaseHelper.Instance.ExecuteDataTable(sql4);
                    string strRes2 = CaseHandBack(userId + "", Name, Convert.ToInt32(dt4.Rows[0]["ID0"]), Convert.ToInt32(dt4.Rows[0]["流程ID"]), Convert.ToInt32(dt4.Rows[0]["活动ID"]), dt4.Rows[0]["案件编号"].ToString(), description);
                    // Only a null result becomes 上报成功. The empty string CaseHandBack returns when
                    // there is no previous step is passed back unchanged.
                    return strRes2 == null ? "上报成功" : strRes2;
                default:
                    return "没有该节点!";
            }
        }

        /// <summary>
        /// 任务回退
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strUserName"></param>
        /// <param name="nID0"></param>
        /// <param name="nFlowID"></param>
        /// <param name="nActiveID"></param>
        /// <param name="strCaseNo"></param>
        /// <param name="strOption"></param>
        /// <returns></returns>
        private string CaseHandBack(string strUserID, string strUserName, int nID0, int nFlowID, int nActiveID, string strCaseNo, string strOption = "")
        {
            // A PreStep of 0 means there is no earlier step, and the method returns with nothing
            // changed.
            MwCaseStep msCur = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(nID0));
            if (msCur.PreStep == 0)
                return "";
            // The current step is closed with its activity's first event code before the
            // hand-over, as in CaseHandOver.
            long eventCode = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(nActiveID);
            WFCaseDrivers.SetThisStepFinish(nID0, eventCode);
            // The target is the previous step's activity and its 承办人, so the case returns to
            // whoever handled that step.
            MwCaseStep msPre = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(msCur.PreStep));
            ActivityAndUserPolymer[] rsts = null;
            rsts = new ActivityAndUserPolymer[1];
            rsts[0] = new ActivityAndUserPolymer(msPre.ActiveID, Convert.ToInt32(msPre.UnderTakeManID));

            // HandDirect is Undefined here, while CaseHandOver uses Forward.
            HandOverInfoStru hiStru = new HandOverInfoStru()
            {
                ActiveID = msPre.ActiveID,
                CaseNo = strCaseNo,
                CurrentManCode = Convert.ToInt32(strUserID),
                CurrentnManName = strUserName,
                CaseOption = strOption,
                FlowID = nFlowID,
                HandDirect = HandoverDirection.Undefined,
                ID0 = nID0,
                UnderTakeMan = msPre.UnderTakeManID
            };
            // The hand-over's error text is returned directly to the caller.
            string error = WFCaseDrivers.HandoverThisStep(hiStru, rsts);
            return error;
        }
        /// <summary>
        /// 漏点案件办结
        /// </summary>
        /// <param name="strUserID">上报人id</param>
        /// <param name="strUserName">上报人姓名</param>
        /// <param name="nID0">ID0</param>
        /// <param name="nFlowID">流程id</param>
        /// <param name="nActiveID">活动id</param>
        /// <param name="strCaseNo">案件编号</param>
        /// <returns></returns>
        private string CaseHandOver(string strUserID, string strUserName, long nID0, string strCaseNo, int nFlowID, long nActiveID, string strOption)
        {
            try
            {
                // Invalid arguments are thrown and caught below, so the caller gets them as
                // message text rather than as exceptions.
                if (string.IsNullOrEmpty(strCaseNo))
                {
                    throw new Exception("CaseNo 没有CaseNo值!");
                }
                if (nID0 < 1)
                {
                    throw new Exception("ID0 没有nID0值!");
                }
                if (nActiveID < 1)
                {
                    throw new Exception("ActiveID 没有ActiveID值!");
                }
                if (nFlowID < 1)
                {
                    throw new Exception("FlowID 没nFlowID值!");
                }

                // Only the first next activity is used. With no next activity, the method returns
                // "" before finishing the step, and the caller treats that as success.
                MwFlowNode[] nodes = MelveTec.EgovInterface.FlowManage.GetNextActives(nActiveID);
                if (nodes == null || nodes.Length < 1)
                {
                    return "";
                }
                long eventCode = MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(nActiveID);
                // The step is finished before recipients are found. If a later step fails, for
                // example no users or a hand-over error, the step stays finished and no hand-over
                // happens.
                WFCaseDrivers.SetThisStepFinish(Convert.ToInt64(nID0), eventCode);


                List<string> lstUsers = new List<string>();
                // Recipients come from each permission of the next activity. Its
                // DefaultUnderTakeMan list is used when set; otherwise every user in the role of
                // its GroupID is used.
                MwFlowRolePurview[] polyMers = ModelEntityObject.GetActivityPermissions(nodes[0].ID);
                foreach (MwFlowRolePurview itemPoly in polyMers)
                {
                    string users = itemPoly.DefaultUnderTakeMan;
                    if (string.IsNullOrWhiteSpace(users))
                    {
                        MemberUserCollection mCol = MemberQuery.GetAllUsersInRole(MemberQuery.GetRoleCodeByRoleID(itemPoly.GroupID));
                        // A role with no users adds nobody.
                        if (mCol == null || mCol.Count < 1)
                            continue;
                        foreach (MemberUser member in mCol)
                        {
                            lstUsers.Add(member.UserID.ToString());
                        }
                    }
                    else
                    {
                        users = users.Trim(',');
                        // Example: "12,34," trims to "12,34" and gives users 12 and 34. An inner
                        // empty entry such as "12,,34" makes Convert.ToInt32 throw later, and its
                        // message is returned. Duplicates across permissions are kept.
                        lstUsers.AddRange(users.Split(','));
                    }
                }
                ActivityAndUserPolymer[] rsts = null;
                if (lstUsers == null || lstUsers.Count < 1)
                    throw new Exception("没?有®D设¦¨¨置?承D办ã¨¬人¨?");
                // Each collected user gets one entry for the next activity, so a user listed twice
                // gets two.
                rsts = new ActivityAndUserPolymer[lstUsers.Count];
                for (int i = 0; i < lstUsers.Count; i++)
                {
                    rsts[i] = new ActivityAndUserPolymer(Convert.ToInt32(nodes[0].ID), Convert.ToInt32(lstUsers[i]));
                }


                // UnderTakeMan is the first collected user, while rsts carries all of them. ID0 is
                // narrowed to int, and a value above int.MaxValue throws OverflowException, which
                // is returned as its message.
                HandOverInfoStru hiStru = new HandOverInfoStru()
                {
                    ActiveID = nodes[0].ID,
                    CaseNo = strCaseNo,
                    CurrentManCode = Convert.ToInt32(strUserID),
                    CurrentnManName = strUserName,
                    CaseOption = strOption,
                    FlowID = nFlowID,
                    HandDirect = HandoverDirection.Forward,
                    ID0 = Convert.ToInt32(nID0),
                    UnderTakeMan = int.Parse(lstUsers[0])    //承办人默认为第一个用户
                };
                string strErrorMsg = WFCaseDrivers.HandoverThisStep(hiStru, rsts);
                // A non-empty error is rethrown so it leaves through the same catch as the checks
                // above.
                if (!string.IsNullOrEmpty(strErrorMsg))
                    throw new Exception(strErrorMsg);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return "";
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so it's becomes it''s inside a quoted SQL literal. Null
            // stays null, and string concatenation turns it into an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
