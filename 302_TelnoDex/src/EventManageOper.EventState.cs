/*
 * Changes, rolls back and queries events and their linked workflow cases, working on the event
 * main tables named by the caller and on the shared case tables. EditEventState is the core path:
 * it reads the event name, lets an interface document veto the change, adds missing columns, runs
 * one UPDATE, then runs an after-hook and pushes a 已处理 state up to a parent event found in
 * 工单事件关联表. The batch methods (EditEventState2, MultiCloseSameClassEvents and
 * MultiCloseSameClassEvents2) either run an event-box query or take a list, then call
 * EditEventState once per event. DrawbackEvent and MultiDeleteCases remove workflow cases first
 * and then their rows in 工单流程状态表 and 工单历史操作记录表. The query methods turn DataTables into item lists,
 * and every method reports its outcome through the statusCode and errMsg out parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.DAL;
using TelnoDex.DAL.CaseOptimization;
using System.Data.SqlClient;
using CityWorkFlow.Module;
using CityServer.LogManager;

namespace TelnoDex
{
    /// <summary>
    /// 事件管理配置
    /// </summary>
    public partial class EventManageOper
    {       
        public EventManageOper()
        { }

        /// <summary>
        /// 将表名（可含架构名）各部分以方括号限定
        /// </summary>
        private static string QuoteTableName(string name)
        {
            // Null, empty or whitespace names come back unchanged, so the caller's own empty
            // checks still see the original value.
            if (string.IsNullOrWhiteSpace(name))
            {
                return name;
            }
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // A part that is already bracketed is unwrapped and its doubled "]]" restored
                // first, so it is not wrapped twice: "[My]]T]" becomes "My]T" and then "[My]]T]"
                // again.
                if (part.Length > 1 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                // Each part is bracketed and its inner "]" doubled, so "dbo.事件表" becomes
                // "[dbo].[事件表]".
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// 设置事件状态
        /// </summary>
        /// <returns></returns>
        public int EditEventState(string eventMainTable, string eventCode, string eventStatus, string opinion, string userId, out string statusCode, out string errMsg)
        {
            // These are the success defaults, and every failure branch below overwrites them
            // before it returns.
            statusCode = "0000";
            errMsg = "";

            // The name serves two purposes: it shows the event exists, since an empty result ends
            // with 3001, and it selects the interface document and the parent-update text used
            // later.
            string sql1 = string.Format("select 事件名称 from {0} where 事件编号 = '{1}'", QuoteTableName(eventMainTable), EscapeSqlText(eventCode));
            string eventName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql1));
            if (eventName == "")
            {
                statusCode = "3001";
                errMsg = "EX3001：事件信息不存在，请核查";
                return 0;
            }

            // The interface document is keyed by event name, and the hooks run only when one is
            // configured.
            string interfaceDoc = FlowMethod.GetInterfaceDocByEventName(eventName);
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                // The before-hook writes statusCode and errMsg directly, so when it returns false
                // its own codes reach the caller unchanged and nothing is updated.
                bool interfaceBack = Interface.BeforeEditEventState(interfaceDoc, eventMainTable, eventCode, eventStatus, out statusCode, out errMsg);
                if (!interfaceBack)
                {
                    return 0;
                }
            }

            string operName = "";
            // The operator name is looked up only for the two closing states when a user id is
            // given, and a non-empty operName later switches to the wider UPDATE that also records
            // who changed the state, why and when.
            if (!string.IsNullOrWhiteSpace(userId) && (eventStatus == "无效" || eventStatus == "直接关闭"))
            {
                operName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from flow_users where 用户ID = '" + EscapeSqlText(userId) + "'"));
                //如果是关闭事件，并且传入的userID不为空，则对用户利用名称对主表的`状态修改人`、`状态修改原因`、`状态修改时间`  字段进行值赋值
                
                if (!DatabaseHelper.Instance.ExistColumn(eventMainTable,"状态修改人",out errMsg))
                {
                    // Each status-change column is created only if absent, so the wider UPDATE
                    // below can always name all three. errMsg from ExistColumn is overwritten by
                    // each later call.
                    DatabaseHelper.Instance.InsertColumn(new string[]{eventMainTable},new string[]{"状态修改人"},new string[]{"VarChar(50)"},ref errMsg);
                }
                if (!DatabaseHelper.Instance.ExistColumn(eventMainTable, "状态修改原因", out errMsg))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { eventMainTable }, new string[] { "状态修改原因" }, new string[] { "VarChar(100)" }, ref errMsg);
                }

                if (!DatabaseHelper.Instance.ExistColumn(eventMainTable, "状态修改时间", out errMsg))
                {
                    DatabaseHelper.Instance.InsertColumn(new string[] { eventMainTable }, new string[] { "状态修改时间" }, new string[] { "datetime" }, ref errMsg);
                }
            }

            // One timestamp string is used for both 更新时间 and 状态修改时间, so the two fields always
            // match within one call.
            string updateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            int retNum = 0;
            if (eventCode == "")
            {
                statusCode = "3001";
                errMsg = "EX3001:事件信息不存在，请核查";
                return retNum;
            }
            else if (string.IsNullOrWhiteSpace(eventMainTable))
            {
                // An empty main table ends here with 2001 and 0 before any schema change or UPDATE
                // is attempted.
                statusCode = "2001";
                errMsg = "EX2001:事件主表为空，请配置";
                return retNum;
            }

            #region 上报事件中添加是否置顶功能，当事件被处理之后，若该事件仍被置顶，则取消置顶状态
            //前提判断：eventMainTable中是否有"是否置顶"这一项
            if (DatabaseHelper.Instance.ExistColumn(eventMainTable, "是否置顶", out errMsg) == false)
            {
                // The column is added with default 0 so that the 已处理 variant, which sets 是否置顶=0,
                // always has a column to write.
                DatabaseHelper.Instance.ExecuteNonQuery(string.Format("alter table {0} add 是否置顶 char(2) null default 0", QuoteTableName(eventMainTable)), out errMsg);
            }
            #endregion

            // There are four statement variants: the plain one, one that also clears 是否置顶 for 已处理,
            // and the same two with the status-change fields added.
            string sql = "update {0} set 事件状态='{1}', 更新状态='{2}', 更新时间='{3}' where 事件编号 = '{4}'";
            #region 上报事件中添加是否置顶功能，当事件被处理之后，若该事件仍被置顶，则取消置顶状态
            if (eventStatus == "已处理")
            {
                sql = "update {0} set 事件状态='{1}', 更新状态='{2}', 更新时间 = '{3}', 是否置顶=0 where 事件编号 = '{4}'";
            }
            #endregion
            // Placeholders: {0} is the quoted table, {1} the new state, {2} the opinion stored as
            // 更新状态, {3} the timestamp and {4} the event code.
            sql = string.Format(sql, QuoteTableName(eventMainTable), EscapeSqlText(eventStatus), EscapeSqlText(opinion), updateTime, EscapeSqlText(eventCode));
            if (!string.IsNullOrWhiteSpace(operName))
            {
                // When operName is known this replaces the statement formatted above. The opinion
                // is written twice, to 更新状态 and to 状态修改原因.
                sql = "update {0} set 事件状态='{1}', 更新状态='{2}', 更新时间='{3}',状态修改人 = '{4}',状态修改原因 ='{5}',状态修改时间 = '{6}' where 事件编号 = '{7}'";
                #region 上报事件中添加是否置顶功能，当事件被处理之后，若该事件仍被置顶，则取消置顶状态
                if (eventStatus == "已处理")
                {
                    sql = "update {0} set 事件状态='{1}', 更新状态='{2}', 更新时间 = '{3}', 是否置顶=0,状态修改人 = '{4}',状态修改原因 ='{5}',状态修改时间 = '{6}' where 事件编号 = '{7}'";
                }
                #endregion
                // The eight arguments fill {0}–{7} in the order table, state, opinion, time,
                // operator, opinion, time, code.
                sql = string.Format(sql, QuoteTableName(eventMainTable), EscapeSqlText(eventStatus), EscapeSqlText(opinion), updateTime, EscapeSqlText(operName), EscapeSqlText(opinion), updateTime, EscapeSqlText(eventCode));
            }
            // retNum is the affected row count. A result of 0, for example an event code that
            // matches no row, falls to the 1003 branch.
            retNum = DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
            if (retNum > 0)
            {
                if (!string.IsNullOrWhiteSpace(interfaceDoc))
                {
                    // The after-hook's statusCode and errMsg are overwritten at the end of the
                    // success path, so they never reach the caller.
                    Interface.AfterEditEventState(interfaceDoc, eventMainTable, eventCode, eventStatus, opinion, out statusCode, out errMsg);
                }

                #region 更新事件状态为已处理时，判断该事件是否为工单关联事件，若是关联事件，则需要更新事件流中对应的工单事件表
                try
                {
                    if (eventStatus == "已处理")
                    {
                        // This looks for a relation row in which the just-processed event is the
                        // child.
                        sql = string.Format("select * from 工单事件关联表 where 子事件主表 = '{0}' and 子事件编号 = '{1}'", EscapeSqlText(eventMainTable), EscapeSqlText(eventCode));
                        DataTable dtRelatedEvents = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                        if (dtRelatedEvents != null && dtRelatedEvents.Rows.Count > 0)
                        {
                            // Only the first relation row is used. Its parent is moved to 待审核 with
                            // a note built from the event name minus "上报", so "管线上报" gives
                            // "关联的管线事件已处理".
                            sql = string.Format("update {0} set 事件状态 = '待审核', 更新时间 = '{1}', 更新状态='关联的{2}事件已处理' where 事件编号 = '{3}'", QuoteTableName(dtRelatedEvents.Rows[0]["父事件主表"].ToString()), System.DateTime.Now.ToString(), EscapeSqlText(eventName.Replace("上报", "")), EscapeSqlText(dtRelatedEvents.Rows[0]["父事件编号"].ToString()));
                            DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failure while updating the parent reports 1003, but the child UPDATE has
                    // already run and retNum still holds its positive row count.
                    statusCode = "1003";
                    errMsg = "EX1003：数据库操作失败，请联系DBA";
                    return retNum;
                }
                #endregion

                // Success is reported as "0000" with an empty message, whatever the after-hook or
                // the parent update left in the out parameters.
                statusCode = "0000";
                errMsg = "";

                return retNum;
            }
            else
            {
                statusCode = "1003";
                errMsg = "EX1003:数据库操作失败，请联系DBA";
                return retNum;
            }
        }

        public int EditEventState(string eventMainTable, string eventCode, string eventStatus, string opinion, out string statusCode, out string errMsg)
        {
            // This overload passes an empty userId, so the status-change columns are never touched
            // through it.
            statusCode = "0000";
            errMsg = "";

            return EditEventState(eventMainTable, eventCode, eventStatus, opinion, "", out statusCode, out errMsg);
        }

        /// <summary>
        /// 批量设置事件状态
        /// </summary>
        /// <returns></returns>
        public int EditEventState2(string eventStatus, string opinion, string userID, string businessType, string eventState,
            string eventName, string eventInfo, string station, string reportDepart, string reporter,
            string dateFrom, string dateTo, string area, string sysType, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            string sql = "";
            string jobNo = "";
            string eventMainTable = "";
            int retNum = 0;

            // The event-box query is built from the same filters as the event list. Each result
            // row must provide 事件编号 and 事件主表 for the loop below.
            sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState,
                eventName, eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // A null table or any message from the query ends with 1004, and the query text is
            // kept after the "EX1004：" prefix.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return retNum;
            }

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                jobNo = dt.Rows[i]["事件编号"].ToString();
                eventMainTable = dt.Rows[i]["事件主表"].ToString();

                // Events are updated one at a time. The loop stops at the first call that reports
                // a non-"0000" code or a message, and the updates already made stay in place.
                EditEventState(eventMainTable, jobNo, eventStatus, opinion, userID, out statusCode, out errMsg);
                if (statusCode != "0000" || errMsg != "")
                {
                    return retNum;
                }
            }

            // When the loop finishes, the caller gets 0000 and a return value of 0. A stop
            // returns the failing event's status and message.
            statusCode = "0000";
            errMsg = "";
            return retNum;
        }

        /// <summary>
        /// 查询工单历史记录
        /// </summary>
        /// <returns></returns>
        public List<CaseLogItem> EventLogQuery(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The history rows are joined to FLOW_USERS by display name to bring back 用户ID, and
            // rows with 移交方向 equal to 0 are left out.
            string sql = @"select t.*,t1.用户ID as 用户ID from 工单历史操作记录表 t 
                           left join FLOW_USERS t1 on t.操作人名称 = t1.名称 
                           where 工单编号 = '" + EscapeSqlText(caseNo) + "' and 移交方向 <> 0";
            List<CaseLogItem> list = new System.Collections.Generic.List<CaseLogItem>();

            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A history query error gives 1001 and a null list. The query message is left in
            // errMsg.
            if (errMsg != "")
            {
                statusCode = "1001";
                return null;
            }

            // The workflow procedure table drives the result, and a null table returns an empty
            // list with status "0000".
            DataTable dt = WorkFlowSupport.WFFetchCaseProcedureTB(caseNo);
            if (dt == null)
            {
                return list;
            }

            foreach (DataRow row in dt.Rows)
            {
                CaseLogItem item = new CaseLogItem();
                item.CaseNo = row["案件编号"].ToString();
                item.FlowName = row["案件名称"].ToString();
                item.NodeName = row["步骤名称"].ToString();
                item.Direction = row["移交方向"].ToString();
                item.OperName = row["承办人"].ToString();
                item.OperDepart = row["承办部门"].ToString();
                item.OperTime = row["承办时间"].ToString();
                item.FinishTime = row["办完时间"].ToString();
                item.Description = row["承办意见"].ToString();
                item.State = row["办理状态"].ToString();

                // Workflow steps are matched to history rows by node name through
                // DataTable.Select. Only the first match fills the user name, department and time,
                // and steps with no match keep those fields unset.
                DataRow[] drRatioAry = dt1.Select("节点名称 = '" + item.NodeName + "'");
                if (drRatioAry != null && drRatioAry.Length != 0)
                {
                    item.userName = DBTool.ToString(drRatioAry[0]["操作人名称"]);
                    item.userDept = DBTool.ToString(drRatioAry[0]["操作人部门"]);
                    item.userTime = DBTool.ToString(drRatioAry[0]["操作时间"]);
                }

                list.Add(item);
            }
            return list;
        }

        public List<EventFlowItem> GetEventFlowLog(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<EventFlowItem> list = new List<EventFlowItem>();
            // This returns one row per case of the event, limited to 流水号 = 0 and 节点类型 = 1. 更新时间
            // comes from the newest history row with a non-zero 移交方向, and rows are sorted by it,
            // newest first.
            string sql = string.Format(@"select t1.事件编号,t1.工单编号,flow.流程名称,node.节点名称,land.承办人ID,land.承办意见,t1.开始时间,t1.是否结束
                                            ,(select top 1 操作时间 from dbo.工单历史操作记录表 t2 where t1.工单编号=t2.工单编号 and t2.移交方向 <> 0 order by ID desc) 更新时间
                                            from dbo.工单流程状态表 t1
                                            join dbo.LANDFLOWGLOB land on t1.工单编号=land.案件编号
                                            join dbo.FLOWNODE node on node.活动ID=land.活动ID
                                            join dbo.FLOWCTRLTBL flow on flow.流程ID=node.流程ID
                                            where 事件编号 = '{0}' and node.节点类型 = 1 and 流水号 = 0
                                            order by 更新时间 desc", EscapeSqlText(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table is treated as "no history" (2001, null). A query that finds no
            // rows returns an empty list with "0000".
            if (dt == null)
            {
                statusCode = "2001";
                errMsg = "EX2001：该事件编号没有查询到对应流程操作历史";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                EventFlowItem item = new EventFlowItem();
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.FlowName = DBTool.ToString(dr["流程名称"].ToString());
                item.CreateManID = DBTool.ToString(dr["承办人ID"]);
                // Name and department are fetched per row from the handler ID, so each row costs
                // two extra workflow lookups.
                item.CreateName = WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(dr["承办人ID"])).UserName;
                item.CreateDepart = WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(dr["承办人ID"]));
                item.CreateTime = DBTool.ToDateString(dr["开始时间"]);
                item.UpdateTime = DBTool.ToDateString(dr["更新时间"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);

                list.Add(item);
            }
            return list;
        }

        public List<EventFlowItem> GetEventFlowLogForLordazo(string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<EventFlowItem> list = new List<EventFlowItem>();
            // This is the same query as GetEventFlowLog plus a left join to 第三方施工工单表 for 申请关单方式,
            // so cases without a row there still appear, with that field empty.
            string sql = string.Format(@"select t1.事件编号,t1.工单编号,flow.流程名称,node.节点名称,land.承办人ID,land.承办意见,t1.开始时间,t1.是否结束,casetb.申请关单方式
                                            ,(select top 1 操作时间 from dbo.工单历史操作记录表 t2 where t1.工单编号=t2.工单编号 and t2.移交方向 <> 0 order by ID desc) 更新时间
                                            from dbo.工单流程状态表 t1
                                            join dbo.LANDFLOWGLOB land on t1.工单编号=land.案件编号
                                            join dbo.FLOWNODE node on node.活动ID=land.活动ID
                                            join dbo.FLOWCTRLTBL flow on flow.流程ID=node.流程ID
                                            left join dbo.第三方施工工单表 casetb on t1.工单编号=casetb.工单编号
                                            where 事件编号 = '{0}' and node.节点类型 = 1 and 流水号 = 0
                                            order by 更新时间 desc", EscapeSqlText(eventCode));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null)
            {
                statusCode = "2001";
                errMsg = "EX2001：该事件编号没有查询到对应流程操作历史";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {
                EventFlowItem item = new EventFlowItem();
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.FlowName = DBTool.ToString(dr["流程名称"].ToString());
                item.CreateManID = DBTool.ToString(dr["承办人ID"]);
                // Failures in the user or department lookup are swallowed per row, which leaves
                // CreateName and CreateDepart unset instead of losing the whole list.
                try
                {
                    item.CreateName = WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(dr["承办人ID"])).UserName;
                    item.CreateDepart = WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(dr["承办人ID"]));
                }
                catch
                {
                }
                item.CreateTime = DBTool.ToDateString(dr["开始时间"]);
                item.UpdateTime = DBTool.ToDateString(dr["更新时间"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.CloseCaseMode = DBTool.ToString(dr["申请关单方式"]);

                list.Add(item);
            }
            return list;
        }

        public int UpdateEventFlowStatus(CaseInfo caseInfo, out string statusCode, out string errMsg)
        {
            int retNum = -1;
            statusCode = "0000";
            errMsg = "";

            // EventCode and UpdateEvent are both required, and a failed check returns -1 with
            // 1001.
            if (caseInfo == null || string.IsNullOrWhiteSpace(caseInfo.EventCode) || string.IsNullOrWhiteSpace(caseInfo.UpdateEvent))
            {
                statusCode = "1001";
                errMsg = "参数有误";
                return retNum;
            }

            // The method opens the default connection itself and wraps both updates in one
            // transaction, so the event and case changes commit or roll back together.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                string updateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // The event goes back to 待处理 and 更新状态 joins the update text and the opinion, so
                // "退回" and "资料不全" give "退回,资料不全".
                string sql = string.Format("update {0} set 更新时间='{1}',事件状态='待处理',更新状态='{2}' where 事件编号='{3}'", QuoteTableName(caseInfo.EventMainTable), updateTime, EscapeSqlText(caseInfo.UpdateEvent + "," + caseInfo.Opinion), EscapeSqlText(caseInfo.EventCode));
                cmd.CommandText = sql;
                // retNum is the row count of the event-table update alone. The case-table count is
                // not kept.
                retNum = cmd.ExecuteNonQuery();

                // The case row is updated only when a case number is supplied, and it receives the
                // update text without the opinion.
                if (!string.IsNullOrWhiteSpace(caseInfo.CaseNo))
                {
                    cmd.CommandText = string.Format("update 工单流程状态表 set 更新状态='{0}',更新时间='{1}' where 工单编号='{2}'", EscapeSqlText(caseInfo.UpdateEvent), updateTime, EscapeSqlText(caseInfo.CaseNo));
                    cmd.ExecuteNonQuery();
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // Any failure rolls back both statements and returns -1 with 1002. The exception
                // text is appended to errMsg.
                trans.Rollback();
                retNum = -1;
                statusCode = "1002";
                errMsg += ex.Message;
            }
            finally
            {
                // The connection is closed whether the transaction committed or rolled back.
                conn.Close();
            }
            return retNum;
        }

        public int MultiDeleteCases(List<CaseItem> list, string operID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            int retNum = 0;
            int n = 0;
            string sql = "";

            foreach (CaseItem item in list)
            {
                //删除工作流的数据
                errMsg = WorkFlowSupport.WFDeleteOneCase(item.CaseNo);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    //删除环保工单数据
                    sql = string.Format("delete from 工单流程状态表 where 工单编号 = '{0}'", EscapeSqlText(item.CaseNo));
                    // retNum is overwritten by each delete, so what is returned is the row count
                    // of the last history delete that ran.
                    retNum = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    sql = string.Format("delete from 工单历史操作记录表 where 工单编号 = '{0}'", EscapeSqlText(item.CaseNo));
                    retNum = DatabaseHelper.Instance.ExecuteNonQuery(sql);

                    n++;
                }
            }

            string operName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID='" + EscapeSqlText(operID) + "'"));
            // The log lists every requested case number, including ones whose workflow delete
            // failed. The success count is logged separately.
            string jobNoList = string.Join(",", list.Select(t => t.CaseNo).ToArray());
            // errMsg carries the success count as text, such as "3" when three cases were removed,
            // instead of an error message.
            errMsg = n.ToString();

            Logger.Append(System.DateTime.Now, "批量删除工单", "TelnoDex.dll",
                        1, "操作人ID:" + operID + ";操作人：" + operName, "删除的工单编号：" + jobNoList + "；成功条数：" + errMsg.ToString(), DBTool.GetClientIP());
            return retNum;
        }

        public int DrawbackEvent(string eventCode, string eventName, string eventMainTable, string uid, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int retNum = 0;
            int n = 0;
            string sql = "";

            // The withdrawal is logged before any check, so a refused attempt still leaves this
            // first entry.
            string operName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(uid));
            Logger.Append(System.DateTime.Now, "事件撤回", "TelnoDex",
                        1, "info", operName + "撤回了" + eventName + ":" + eventCode, DBTool.GetClientIP());

            // Only unfinished cases (是否结束=0) that match both event code and name can be withdrawn,
            // and an empty result is refused with 1002.
            sql = @"select * from dbo.工单流程状态表 
                           where 事件编号 = '" + EscapeSqlText(eventCode) + "' and 事件名称 = '" + EscapeSqlText(eventName) + "' and 是否结束=0";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "EX1001：查询事件关联工单异常";
                return 0;
            }
            else if (dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1001：关联工单已办结或挂起，无法撤回";
                return 0;
            }

            string interfaceDoc = FlowMethod.GetInterfaceDocByEventName(eventName);
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                // A configured before-hook can veto the withdrawal with its own status, and this
                // happens before any case is deleted.
                bool interfaceBack = Interface.BeforeDrawbackEvent(interfaceDoc, eventCode, eventName, eventMainTable, uid, out statusCode, out errMsg);
                if (!interfaceBack)
                    return 0;
            }

            List<string> list = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                string jobNo = DBTool.ToString(dr["工单编号"]);
                list.Add(jobNo);
                //删除工作流的数据
                errMsg = WorkFlowSupport.WFDeleteOneCase(jobNo);
                if (string.IsNullOrWhiteSpace(errMsg))
                {
                    // The flow name is read before the 工单流程状态表 row is deleted below, because that
                    // row is where it comes from.
                    string flowName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 流程名称 from [工单流程状态表] where 工单编号='" + EscapeSqlText(jobNo) + "'"));

                    //删除环保工单数据
                    sql = string.Format("delete from 工单流程状态表 where 工单编号 = '{0}'", EscapeSqlText(jobNo));
                    retNum = DatabaseHelper.Instance.ExecuteNonQuery(sql);
                    sql = string.Format("delete from 工单历史操作记录表 where 工单编号 = '{0}'", EscapeSqlText(jobNo));
                    retNum = DatabaseHelper.Instance.ExecuteNonQuery(sql);

                    // Every other table configured for this flow, apart from the event main table,
                    // also loses its rows for the case.
                    sql = @"select distinct 表名 from [工单流程节点配置表]" +
                          " where [流程名称]='" + EscapeSqlText(flowName) + "' and 表名<>'" + EscapeSqlText(eventMainTable) + "'";
                    DataTable dtTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    if (dtTable != null)
                    {
                        foreach (DataRow dr2 in dtTable.Rows)
                        {
                            string table = DBTool.ToString(dr2["表名"]);
                            sql = "delete from " + QuoteTableName(table) + " where 工单编号 = '" + EscapeSqlText(jobNo) + "'";
                            DatabaseHelper.Instance.ExecuteNonQuery(sql);
                        }
                    }

                    //重构工单的数据状态
                    n++;
                    // The workflow's current-state data for the case is rebuilt only after its
                    // rows are gone, and only for cases whose workflow delete succeeded.
                    CaseOptimizationOper.UpdateNowLandflowglob(jobNo);

                }
            }
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                Interface.AfterDrawbackEvent(interfaceDoc, eventCode, eventName, eventMainTable, uid);
            }

            string updateEvent = "撤回";
            string updateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The event is reset to 待处理 with 更新状态 "撤回" even when no case delete succeeded.
            sql = "update " + QuoteTableName(eventMainTable) + " set 事件状态='待处理', 更新状态='" + updateEvent + "', 更新时间='" + updateTime + "' where 事件编号 = '" + EscapeSqlText(eventCode) + "'";
            DatabaseHelper.Instance.ExecuteNonQuery(sql);

            //查询该主表是否有“工单编号”字段，如果存在，才清除工单号与事件的关联
            #region
            if (DatabaseHelper.Instance.ExistColumn(eventMainTable, "工单编号", out errMsg))
            {
                sql = "update " + QuoteTableName(eventMainTable) + " set 工单编号='' where 事件编号='" + EscapeSqlText(eventCode) + "'";
                DatabaseHelper.Instance.ExecuteNonQuery(sql);
            }
            #endregion

            Logger.Append(System.DateTime.Now, "事件撤回", "TelnoDex",
                        1, "info", operName + "撤回了" + eventName + "[" + eventCode + "]同步删除工单：" + string.Join(",", list), DBTool.GetClientIP());

            // The success count is returned and also placed in errMsg as text. statusCode stays
            // "0000" unless a hook changed it.
            errMsg = n.ToString();

            return n;
        }

        /// <summary>
        /// 批量关闭事件
        /// </summary>
        /// <param name="list"></param>
        /// <param name="reason"></param>
        /// <param name="userId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> MultiCloseSameClassEvents(List<EventItem> list, string reason, string userId, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            List<string> haveDoingList = new List<string>();

            // A null or empty list returns at once with 11001 and an empty list.
            if (list == null || list.Count == 0)
            {
                statusCode = "11001";
                errMsg = "事件参数有误";
                return haveDoingList;
            }

            List<string> eventCodes = new List<string>();
            foreach (EventItem item in list)
                eventCodes.Add(item.EventCode);

            // This finds relation rows in which any listed event is the parent. The codes go into
            // one IN list such as ('E1','E2').
            sql = string.Format("select * from dbo.工单事件关联表 where 父事件编号 in ({0})", string.Join(",", eventCodes.Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            DataTable dtRelatedEvents = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtRelatedEvents == null || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "缺少工单事件关联表的配置，请联系管理员";
                return haveDoingList;
            }

            int unComplet = 0;
            // Open children are counted across all parents together, where a child counts while
            // its state is neither 无效 nor 已处理. Any open child blocks the whole batch with 1001.
            foreach (DataRow dr in dtRelatedEvents.Rows)
            {
                sql = string.Format("select count(*) from {0} where 事件编号 = '{1}' and 事件状态 <> '无效' and 事件状态 <> '已处理'", QuoteTableName(DBTool.ToString(dr["子事件主表"])), EscapeSqlText(DBTool.ToString(dr["子事件编号"])));
                unComplet += DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            }

            if (unComplet > 0)
            {
                statusCode = "1001";
                errMsg = "该事件还有未完成的关联事件，无法关闭";
                return haveDoingList;
            }

            sql = string.Format("select * from 工单流程状态表 where 事件编号 in ({0}) and 是否结束 = 0", string.Join(",", eventCodes.Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            DataTable dtFlow = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtFlow == null || errMsg != "")
            {
                statusCode = "11002";
                errMsg = errMsg + "或查询事件流状态出错";
                return haveDoingList;
            }
            foreach (DataRow dr in dtFlow.Rows)
            {
                // Each open case is reported as "事件编号,流程名称,工单编号", and a non-empty list stops the
                // batch with 11003 so the caller can show which cases block it.
                string res = dr["事件编号"].ToString() + "," + dr["流程名称"].ToString() + "," + dr["工单编号"].ToString();
                haveDoingList.Add(res);
            }

            if (haveDoingList.Count > 0)
            {
                statusCode = "11003";
                errMsg = "事件中有未处理完成的流程";
                return haveDoingList;
            }

            int n = 0;
            foreach (EventItem item in list)
            {
                // Each event is closed as 直接关闭 with the shared reason and userId, so when the user
                // id resolves to a name the status-change columns are also written.
                int k = EditEventState(item.EventMainTable, item.EventCode, "直接关闭", reason, userId, out statusCode, out errMsg);
                if (k > 0)
                    n++;
            }
            // statusCode holds the count of successful closes as text, so five events with four
            // closed give "4". errMsg is whatever the last call left.
            statusCode = n.ToString();

            return haveDoingList;
        }

        #region 超大批量关闭事件接口，把关闭原来传过来的工单编号，更改为通过传过来的查询条件，再在查询出来的事件的情况下查询关联工单，再进行关闭操作。
        /// <summary>
        /// 批量关闭相同类别事件，由事件编号改为传条件。
        /// </summary>
        /// <param name="reason">关闭事件的原因，原程序中调用关闭直接传的空</param>
        /// <returns></returns>
        public List<string> MultiCloseSameClassEvents2(string reason, string userID, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            List<string> haveDoingList = new List<string>();//之前从f4进来的时候，haveDoing标识是判断事件关联的工单是不是已经办结，等到办结才关闭，这里考虑到超界面，超大批量的数据传入，这个功能不实用了。
            List<EventItem> list = new List<EventItem>();

            // The same event-box query as EditEventState2 selects the events, which the loop below
            // maps into EventItem objects for MultiCloseSameClassEvents.
            sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState,
                  eventName, eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station); ;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            #region 根据查询条件封装数据。
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return haveDoingList;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                item.ReportStation = dt.Rows[i]["上报站点"].ToString();
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.XY = DBTool.ToString(dt.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                // Coordinates are kept only when they split into exactly two parts: "120.1,30.2"
                // is kept, while "120.1" or "1,2,3" becomes empty.
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }
                // The first configured summary entry names the fields, and column 摘要j holds field
                // j's value. With names "地址,原因" and values a and b, Summary becomes "a,b" and
                // SummaryDetail becomes "地址：a&emsp;原因：b&emsp;" before the trimming below.
                List<string> summaryFieldName = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                string[] summaryTemp = summaryFieldName[0].Split(',');
                for (int j = 0; j < summaryTemp.Length; j++)
                {
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + summaryTemp[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');

                // Each detail entry ends with "&emsp;", which is six characters, so a trailing
                // entry of that length is removed along with its trimmed text.
                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(pos).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                    }
                }
                item.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);
                item.IsStick = DBTool.ToInt(dt.Rows[i]["是否置顶"]);
                //工单
                item.RelateParentEvent = DBTool.ToString(GetParentEvent(item.EventCode, item.EventName));

                list.Add(item);
            } 
            #endregion

            // The returned list of open cases is not used and the method returns its own empty
            // list. The caller sees only the statusCode and errMsg this call sets.
            MultiCloseSameClassEvents(list, reason, userID, out statusCode, out errMsg);
            return haveDoingList;
        }

        #endregion

        #region 超大批量关闭事件接口，将关闭相关的关联工单之前，先判断对应的操作是否已经完结
        /// <summary>
        /// 判断要关闭的事件有没有要么没有关联工单，要么关联工单已经办结
        /// </summary>
        public void IsEventHasDoingSonEvent(string eventCode, string eventName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            // Unlike the batch check, the parent must match both code and name.
            sql = string.Format("select * from dbo.工单事件关联表 where 父事件编号 = '{0}' and 父事件名称 = '{1}'", EscapeSqlText(eventCode), EscapeSqlText(eventName));
            DataTable dtRelatedEvents = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtRelatedEvents == null || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "缺少工单事件关联表的配置，请联系管理员";
            }
            else
            {
                // Children count as unfinished while their state is neither 无效 nor 已处理. The count
                // runs across all relation rows, and any positive total gives 1001.
                int unComplet = 0;
                foreach (DataRow dr in dtRelatedEvents.Rows)
                {
                    sql = string.Format("select count(*) from {0} where 事件编号 = '{1}' and 事件状态 <> '无效' and 事件状态 <> '已处理'", QuoteTableName(DBTool.ToString(dr["子事件主表"])), EscapeSqlText(DBTool.ToString(dr["子事件编号"])));
                    unComplet += DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
                }

                // With no relation rows, or with all children finished, the result stays "0000"
                // with an empty message.
                if (unComplet > 0)
                {
                    statusCode = "1001";
                    errMsg = "该事件还有未完成的关联事件，无法关闭";
                }
            }
        }
        #endregion
    }

}
