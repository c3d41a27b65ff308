/*
 * Serves the equipment-maintenance audit flow and the handheld client. It lists the tasks attached
 * to an audit record found by work-order number, records an auditor's pass or reject decision, and
 * supplies task lists and equipment-ledger details to mobile devices. Each public method first
 * resolves a business configuration row through GetEquipmentAccountConfigInfo, which names the
 * ledger, task and feedback tables and the comma-separated field lists to show, and then builds
 * SQL text against those tables. Results come back as lists, with status codes and error text in
 * out parameters. The audit decision updates the audit and task tables in one transaction before
 * calling the workflow engine, and GetAccountInfo is the shared last step for both ledger-detail
 * methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Data;
using System.Data.Common;
using CityWorkFlow.Module;
using System.Web;
using CityWorkFlow.Module.BLL.WorkFlow;
using CityServer.LogManager;

namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {

        /// <summary>
        /// 根据案件编号查询任务审核数据帐
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="caseNo">工单号</param>
        /// <param name="statusCode">返回状态吗</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<ScheduleTask> GetNeedVerifyTasksByCaseNo(string userID, int pageSize, int pageIndex, string sortFields, string direction, string caseNo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Every out value is set first so that each early return leaves a defined status;
            // "0000" survives only when every later step succeeds.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ScheduleTask> result = new List<ScheduleTask>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "用户未登录或案卷编号为空";
                return result;
            }

            // The audit row for the work order supplies two values: the business name, which picks
            // the configuration, and its ID, which links tasks to this audit through the task
            // table's 审核ID column.
            string sql = string.Format("select * from 设备养护审核表 where 工单编号='{0}'", EscapeSqlText(caseNo));
            DataTable dtCheck = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An audit row that is not found is reported with the same code 1002 as a query error.
            if (dtCheck == null || errMsg != "" || dtCheck.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg + "或审核表中没有案卷记录";
                return result;
            }
            // If several audit rows share the work-order number, only the first returned is used.
            string bizName = dtCheck.Rows[0]["业务名称"].ToString();
            string checkId = dtCheck.Rows[0]["ID"].ToString();
            // GetEquipmentAccountConfigInfo fills statusCode and errMsg itself, so a null row
            // returns with whatever code it set.
            DataRow dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return result;
            }
            string accountTable = dr["设备台账表"].ToString();
            string taskTable = dr["设备任务表"].ToString();
            string feedbackTable = dr["设备反馈表"].ToString();
            string taskfields = dr["手持任务列表字段"].ToString();
            int IsExdecute, IsReject;
            int.TryParse(dr["能否延期"].ToString(), out IsExdecute);
            int.TryParse(dr["能否退单"].ToString(), out IsReject);
            string verifyTaskfields = dr["任务审核列表字段"].ToString();
            if (string.IsNullOrWhiteSpace(taskTable) || string.IsNullOrWhiteSpace(verifyTaskfields))
            {
                statusCode = "1002";
                errMsg = "未配置设备任务表或未配置任务审核列表字段";
                return result;
            }
            // Trimming the outer commas keeps Split from producing empty names at the ends. For
            // example, ",名称,型号," becomes two fields, not four.
            verifyTaskfields = verifyTaskfields.Trim(new char[] { ',' });
            List<string> fields = verifyTaskfields.Split(',').ToList<string>();
            // GetFieldTableInfo resolves each configured name against the ledger and task tables;
            // any message it returns stops the query with 1003.
            List<FieldSchema> fs = GetFieldTableInfo(fields, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return result;
            }

            string queryfields = GetMultiTableQueryString(fs);
            // These columns are added even when they are not in the display list, because the
            // ScheduleTask built below reads them by name from every row. They never reach WebRow,
            // which only takes entries from fs.
            if (!fields.Contains("任务编号"))
            {
                queryfields += string.Format(",{0}.{1}", taskTable, "任务编号");
            }
            if (!fields.Contains("GIS编号"))
            {
                queryfields += string.Format(",{0}.{1}", accountTable, "GIS编号");
            }
            if (!fields.Contains("GIS图层"))
            {
                queryfields += string.Format(",{0}.{1}", accountTable, "GIS图层");
            }
            if (!fields.Contains("坐标位置"))
            {
                queryfields += string.Format(",{0}.{1}", accountTable, "坐标位置");
            }
            if (!fields.Contains("计划ID"))
            {
                queryfields += string.Format(",{0}.{1}", taskTable, "计划ID");
            }
            // Tasks are left-joined to the ledger on 计划ID, so a task with no matching ledger row
            // still appears with empty ledger columns. The 1=1 lets every later condition start
            // with "and".
            string sql1 = "select {0} from {1} left join {2} on {1}.计划ID={2}.ID where 1=1 and 是否存在=1 ";
            sql1 = string.Format(sql1, queryfields, taskTable, accountTable);
            sql1 += string.Format(" and {0}.{1}={2}", taskTable, "审核ID", checkId);
            // The count runs on the unpaged query, so totalNum is the full number of matching
            // tasks whatever page is requested.
            totalNum= DatabaseHelper.Instance.GetRecordCount(sql1,out errMsg);

            List<ScheduleTask> tasks=new List<ScheduleTask>(); 
            // Paging applies only when size, index and a sort field are all given; otherwise every
            // row is returned. For pageSize 20 and pageIndex 3, the bounds passed are 41 and 61.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int num = (pageSize * (pageIndex - 1)) + 1;
                int num2 = (pageSize * pageIndex) + 1;
                // Any direction other than exactly "desc" is passed as ascending.
                sql1 = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql1, sortFields, num, num2, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Each row becomes a ScheduleTask carrying the configured table names and the
                // locating columns added above.
                ScheduleTask task = new ScheduleTask()
                {
                    BizAccountTable = accountTable,
                    BizTaskTable = taskTable,
                    BizFeedBackTable = feedbackTable,
                    BizName = bizName,
                    TaskCode = row["任务编号"].ToString(),
                    GisCode = row["GIS编号"].ToString(),
                    GisLayer = row["GIS图层"].ToString(),
                    Position = row["坐标位置"].ToString(),
                    PlanID = DBTool.ToInt(row["计划ID"])
                };
                foreach (FieldSchema f in fs)
                {
                    // The value is shown under the configured alias but read from the result row
                    // by FieldName.
                    TableColumn tc = new TableColumn()
                    {
                        FieldName = f.Alias,
                        FieldValue = row[f.FieldName].ToString()
                    };
                    // DateTime columns are rewritten in a fixed "yyyy-MM-dd HH:mm:ss" form instead
                    // of the culture-dependent ToString text.
                    if (row.Table.Columns[f.FieldName].DataType.FullName == "System.DateTime")
                    {
                        tc.FieldValue = DBTool.ToDateString(row[f.FieldName], "yyyy-MM-dd HH:mm:ss");
                    }
                    task.WebRow.Add(tc);
                }
                tasks.Add(task);
            }
            return tasks;
        }

        /// <summary>
        /// 根据案件编号查询任务审核数据帐
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页显示条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="caseNo">工单号</param>
        /// <param name="statusCode">返回状态吗</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<ScheduleTask> GetStationVerifyTasksByCaseNo(string userID, int pageSize, int pageIndex, string sortFields, string direction, string caseNo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ScheduleTask> result = new List<ScheduleTask>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "用户未登录或案卷编号为空";
                return result;
            }

            // Uses the same audit lookup as GetNeedVerifyTasksByCaseNo; here the tasks are reached
            // through the station, device and ledger chain.
            string sql = string.Format("select * from 设备养护审核表 where 工单编号='{0}'", EscapeSqlText(caseNo));
            DataTable dtCheck = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtCheck == null || errMsg != "" || dtCheck.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg + "或审核表中没有案卷记录";
                return result;
            }
            string bizName = dtCheck.Rows[0]["业务名称"].ToString();
            string checkId = dtCheck.Rows[0]["ID"].ToString();

            DataRow dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return result;
            }
            string accountTable = dr["设备台账表"].ToString();
            string taskTable = dr["设备任务表"].ToString();
            string verifyTaskfields = dr["任务审核列表字段"].ToString();
            if ( string.IsNullOrWhiteSpace(taskTable) || string.IsNullOrWhiteSpace(verifyTaskfields))
            {
                statusCode = "1002";
                errMsg = "未配置设备任务表或未配置任务审核列表字段";
                return result;
            }
            verifyTaskfields = verifyTaskfields.Trim(new char[] { ',' });
            List<string> fields = verifyTaskfields.Split(new char[] { ',' }).ToList<string>();
            // These seven names are produced by the fixed select below from the station and device
            // tables, so they are kept out of the list sent to GetFieldTableInfo.
            List<string> basefields = new List<string>() { "场站名称", "场站类型", "设备名称", "设备类型","设备编号","部件名称","部件类型" };
            // 设备关系配置表 describes the station/device levels for the business. Fewer than two rows
            // means a level cannot be resolved, and the query is not built.
            sql = string.Format("select * from 设备关系配置表 where 业务类型='{0}'", EscapeSqlText(bizName));
            DataTable dtRelation = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtRelation == null || errMsg != "" || dtRelation.Rows.Count < 2)
            {
                statusCode = "1003";
                errMsg = errMsg + "或场站设备未配置";
                return result;
            }

            // The level 1 row gives the station table and the level 2 row gives the device table;
            // only the first row of each level is used.
            DataRow[] rs1 = dtRelation.Select(string.Format("级别='{0}'",1));
            DataRow[] rs2 = dtRelation.Select(string.Format("级别='{0}'", 2));
            if (rs1.Length == 0 || rs2.Length == 0)
            {
                statusCode = "1004";
                errMsg = errMsg + "设备配置不全";
                return result;
            }

            string stationTable = rs1[0]["设备台账表"].ToString();
            string deviceTable = rs2[0]["设备台账表"].ToString();
            //////// 查询任务详细的信息= 场站设备信息+任务自身的信息
            List<string> neededFields = new List<string>();
            // For example, configured fields "场站名称,设备名称,任务状态" leave only 任务状态 to be resolved by
            // GetFieldTableInfo.
            foreach (string f in fields)
            {
                if (!basefields.Contains(f))
                {
                    neededFields.Add(f);
                }
            }
            List<FieldSchema> fs = GetFieldTableInfo(neededFields, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return result;
            }

            string queryfields = GetMultiTableQueryString(fs);
            // The fixed aliases make the station and device columns appear under the names in
            // basefields, so row[f] below can read them.
            sql = "select {0}.名称 场站名称,{0}.设备类型 场站类型,{1}.名称 设备名称,{1}.设备类型,{1}.编号 as 设备编号,{1}.部件名称,{1}.部件类型";
            sql = string.Format(sql, stationTable,deviceTable);
            // queryfields can be empty when every configured field is a base field, so the extra
            // comma is added only when there is something to append.
            if (!string.IsNullOrWhiteSpace(queryfields) )
            {
                sql += string.Format(",{0}", queryfields);
            }
            if (!fields.Contains("任务编号"))
            {
                sql += string.Format(",{0}.{1}", taskTable, "任务编号");
            }
            // Comma joins with where conditions act as inner joins. A task appears only when the
            // whole chain of station, device and ledger record exists for it.
            sql += string.Format(" from {0},{1},{2},{3} where 1=1 ", stationTable, deviceTable, accountTable, taskTable);
            // The chain is: station ID to device PID; device ID to ledger PID with matching 设备类型;
            // task 设备ID to ledger ID for this business only; and task 审核ID to the audit ID.
            sql += string.Format(" and {0}.{1}={2}.{3}", stationTable, "ID", deviceTable, "PID");
            sql += string.Format(" and {0}.{1}={2}.{3} and {0}.{4}={2}.{4}", deviceTable, "ID", accountTable, "PID", "设备类型");
            sql += string.Format(" and {0}.{1}={2}.{3} and {2}.{4}='{5}'", taskTable, "设备ID", accountTable, "ID", "业务名称", EscapeSqlText(bizName));
            sql += string.Format(" and {0}.{1}='{2}'", taskTable, "审核ID", EscapeSqlText(checkId));
            // As in the other list method, totalNum counts the unpaged query.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            List<ScheduleTask> tasks=new List<ScheduleTask>(); 
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int num = (pageSize * (pageIndex - 1)) + 1;
                int num2 = (pageSize * pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, num, num2, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                ScheduleTask task = new ScheduleTask()
                {
                    BizAccountTable = accountTable,
                    BizTaskTable = taskTable,
                    BizName = bizName,
                    TaskCode = row["任务编号"].ToString()
                };
                // Unlike GetNeedVerifyTasksByCaseNo, values are read by the configured name itself
                // and stored with no alias and no date reformatting. A configured name that is not
                // a result column makes the DataRow indexer throw.
                foreach (string f in fields)
                {
                    TableColumn tc = new TableColumn()
                    {
                        FieldName = f,
                        FieldValue =DBTool.ToString( row[f])
                    };
                    task.WebRow.Add(tc);
                }
                tasks.Add(task);
            }
            return tasks;
        }

        /// <summary>
        /// 场站养护调度审核
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="eventCode">事件编码</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="eventTable">事件表名</param>
        /// <param name="stepID">流程步]</param>
        /// <param name="opinion">审核不通过原因</param>
        /// <param name="isPass">是否通过 1通过 0不通过</param>
        /// <param name="statusCode">操作状态</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<string> EquipTasksVerifyResult(string userID,string caseNo,string eventCode,string flowName,string eventTable,string stepID,string isPass, string opinion, out string statusCode, out string errMsg)
        {
            // The returned list holds "" on success and the status code on most failures. It is
            // empty when the configuration lookup fails, and then only the out parameters carry
            // the status.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(isPass))
            {
                statusCode = "1001";
                errMsg = "用户未登录或不明确的审核结果";
                result.Add(statusCode);
                return result;
            }
            // Convert.ToInt32 throws on a non-numeric userID before any database work. The
            // resolved name is written into the audit record.
            string userName =WorkFlowSupport.GetUserInfoByUserID( Convert.ToInt32( userID)).UserName;
            int isPassStatus = -1;
            // TryParse sets isPassStatus to 0 when parsing fails, so any non-numeric isPass is
            // handled as a rejection; only a positive number counts as a pass.
            int.TryParse(isPass, out isPassStatus);
            string sql = string.Format("select * from 设备养护审核表 where 工单编号='{0}'",EscapeSqlText(caseNo));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != ""||dt.Rows.Count==0)
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg + "或审核记录为空";
                result.Add(statusCode);
                return result;
            }
            string bizName = dt.Rows[0]["业务名称"].ToString();
            string chekId = dt.Rows[0]["ID"].ToString();
            DataRow drConfigure = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (drConfigure == null )
            {
                return result;
            }
            string taskTable = drConfigure["设备任务表"].ToString();
            int IsAllotImmediatly;
            // 是否自动派发 decides whether passed tasks go straight to 已分派 or wait as 待分派; a blank or
            // non-numeric value parses to 0.
            int.TryParse(drConfigure["是否自动派发"].ToString(), out IsAllotImmediatly);

            // One timestamp is taken so that the audit time is the same for the whole decision.
            string dealTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // CaseInfo identifies the workflow case for CaseFinish or CaseDrawBackFromFirstNode.
            // Convert.ToInt32(stepID) throws here, before the connection is opened, if stepID is
            // not numeric.
            CaseInfo caseInfo = new CaseInfo() {
                CaseNo=caseNo,
                EventCode = eventCode,
                EventMainTable = eventTable,
                FlowName = flowName,
                StepID = Convert.ToInt32(stepID),
                UserID = DBTool.ToInt(userID) 
            };

            // The connection opened here is closed in the finally block on every path out of the
            // try.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            cmd.CommandTimeout = 180;
            // committed records whether Commit ran. The workflow call after it can still throw,
            // and ADO.NET does not allow Rollback on a transaction that has already been
            // committed.
            bool committed = false;
            try
            {
                // On a pass, the audit row is marked passed, and every task linked to this audit
                // ID gets the dispatch status chosen from 是否自动派发.
                if (isPassStatus > 0)
                {
                    string sql1 = string.Format("update 设备养护审核表 set 审核人ID={0},审核人姓名='{1}',审核时间='{2}',是否通过=1 where 工单编号='{3}'",userID,EscapeSqlText(userName),dealTime,EscapeSqlText(caseNo));
                    cmd.CommandText = sql1;
                    cmd.ExecuteNonQuery();
                    string status = "待分派";
                    if (IsAllotImmediatly > 0)
                    {
                        status = "已分派";
                    }
                    string sql2 = string.Format("update {0} set 审核状态='{1}' where 审核ID={2}", taskTable, status, chekId);
                    cmd.CommandText = sql2;
                    cmd.ExecuteNonQuery();
                    // The database changes are committed before CaseFinish. If the workflow call
                    // returns a message, the audit and task updates stay in place while the caller
                    // receives 1004.
                    trans.Commit();
                    committed = true;
                    string mes = WorkFlowManageOper.CaseFinish(caseInfo);
                    if (!string.IsNullOrWhiteSpace(mes))
                    {
                        throw new Exception(mes);
                    }
                }
                // The two conditions split at 0, so exactly one branch runs.
                if (isPassStatus <=0 )
                {
                    // On a reject, the reason is stored, and the linked tasks are set to 未通过 with
                    // 是否送审 reset to 0. The case is then drawn back to the first workflow node.
                    string sql1 = string.Format("update 设备养护审核表 set 审核人ID={0},审核人姓名='{1}',审核时间='{2}',是否通过=0,不通过原因='{3}' where 工单编号='{4}'", userID, EscapeSqlText(userName), dealTime, EscapeSqlText(opinion), EscapeSqlText(caseNo));
                    cmd.CommandText = sql1;
                    cmd.ExecuteNonQuery();
                    string sql2 = string.Format("update {0} set 审核状态='{1}',是否送审=0 where 审核ID={2}", taskTable, "未通过", chekId);
                    cmd.CommandText = sql2;
                    cmd.ExecuteNonQuery();
                    trans.Commit();
                    committed = true;
                    string mes = WorkFlowManageOper.CaseDrawBackFromFirstNode(caseInfo);
                    if (!string.IsNullOrWhiteSpace(mes))
                    {
                        throw new Exception(mes);
                    }
                }
            }
            catch(Exception exp)
            {
                // Only a failure before Commit undoes the database updates.
                if (!committed)
                {
                    trans.Rollback();
                }
                statusCode = "1004";
                errMsg = errMsg + exp.Message;
                result.Add(statusCode);
                // Failures are logged with the work-order number, the collected message and the
                // client IP.
                Logger.Append(DateTime.Now, "EquipTasksVerifyResult", "TelnoDex", 1, "err", "单号"+caseNo+"审核失败.错误信息：" + errMsg, DBTool.GetClientIP());
                return result;
            }
            finally
            {
                conn.Close();
            }
            // A single empty-string entry tells the caller the decision was recorded.
            result.Add("");
            return result;
        }

        #region 手持端业务

        /// <summary>
        /// Lists the tasks dispatched to the calling user for one business, with each task's
        /// distance from a given position; sorting and paging are done in memory.
        /// </summary>
        public List<ScheduleTask> GetEquipMaintenanceTasksToMobile(string userID, int pageSize, int pageIndex, string sortFields, string direction, string bizName, string dateFrom, string dateTo, string station, string orderTime, string position, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // statusCode starts empty. On success it keeps whatever GetEquipmentAccountConfigInfo
            // set, while empty results use "200" and query errors use "-200".
            statusCode = "";
            errMsg = "";
            List<ScheduleTask> result = new List<ScheduleTask>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户未登录或不明确的业务名称";
                return result;
            }

            DataRow dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return result;
            }
            string accountTable = dr["设备台账表"].ToString();
            string taskTable = dr["设备任务表"].ToString();
            // 任务字段集 is passed on unchanged in TaskFields; the columns shown come from 手持任务列表字段.
            string taskfields = dr["任务字段集"].ToString();
            taskfields = taskfields.Trim(new char[] { ',' });
            string feedbackTable = dr["设备反馈表"].ToString();
            string mobileTaskfields = dr["手持任务列表字段"].ToString();
            int IsExdecute, IsReject;
            int.TryParse(dr["能否延期"].ToString(), out IsExdecute);
            int.TryParse(dr["能否退单"].ToString(), out IsReject);

            mobileTaskfields = mobileTaskfields.Trim(new char[] { ',' });
            List<string> fields = new List<string>();

            if (string.IsNullOrWhiteSpace(accountTable) || string.IsNullOrWhiteSpace(taskTable) || string.IsNullOrWhiteSpace(mobileTaskfields))
            {
                statusCode = "1002";
                errMsg = "请配置台账表或任务表或手持任务的显示字段";
                return result;
            }
            fields = mobileTaskfields.Split(',').ToList<string>();
            List<FieldSchema> fs = GetFieldTableInfo(fields, accountTable, taskTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return result;
            }
            string queryfields = GetMultiTableQueryString(fs);
            // Task code, GIS code and position are always fetched, because ScheduleTask and the
            // distance step read them by name.
            if (!fields.Contains("任务编号"))
            {
                queryfields += string.Format(",{0}.{1}", taskTable, "任务编号");
            }
            if (!fields.Contains("GIS编号"))
            {
                queryfields += string.Format(",{0}.{1}", accountTable, "GIS编号");
            }
            if (!fields.Contains("坐标位置"))
            {
                queryfields += string.Format(",{0}.{1}", accountTable, "坐标位置");
            }
            string sql1 = "select {0} from {1} left join {2} on {1}.计划ID={2}.ID where 1=1 and 是否存在=1 ";
            sql1 = string.Format(sql1, queryfields, taskTable, accountTable);
            // The user's display name is looked up in FLOW_USERS, because the task filter below
            // matches names in 任务养护人.
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar("SELECT 名称 FROM FLOW_USERS WHERE 用户ID='" + EscapeSqlText(userID) + "'"));
            // Wrapping both sides in commas matches whole entries of the comma-separated 任务养护人
            // list. A stored "AB,C" becomes ",AB,C,", which does not match "%,A,%", so a name that
            // is only a prefix of another is not picked up.
            sql1 += string.Format(" and (','+{0}.{1}+',') LIKE '%,{2},%'", taskTable, "任务养护人", EscapeSqlText(userName));
            // Each date bound is optional and inclusive, and is compared as text against 开始时间.
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql1 += string.Format(" and {0}.{1}<='{2}'", taskTable, "开始时间",EscapeSqlText(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql1 += string.Format(" and {0}.{1}>='{2}'", taskTable,"开始时间", EscapeSqlText(dateFrom));
            }

            // Only tasks in 已分派 are listed; EquipTasksVerifyResult sets that status on a pass when
            // 是否自动派发 is positive.
            sql1 += string.Format(" and {0}.审核状态 = '已分派' ", taskTable);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "-200";
                return result;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "200";
                errMsg = "当前没有任务";
                return result;
            }

            // totalNum counts every matching task before paging.
            totalNum = dt.Rows.Count;
            // A negative pageIndex returns an empty list with only totalNum filled.
            if( pageIndex<0 )
            {
                statusCode = "200";
                errMsg = "";
                return result;
            }
            // 距离 is added as a real column so that sortFields can name it.
            dt.Columns.Add("距离", typeof(double));
            foreach( DataRow row in dt.Rows )
            {
               
                string curPos=Convert.ToString(row["坐标位置"]);
                // Tasks without coordinates, or calls without a position, get int.MaxValue, so
                // they sort after every measured task and are shown as "-米".
                if( string.IsNullOrEmpty(curPos) ||string.IsNullOrEmpty(position ))
                    row["距离"]=int.MaxValue;
                else
                {
                    string[] tp = curPos.Split(',');
                    string[] pp = position.Split(',');
                    double tx = Convert.ToDouble(tp[0]);
                    double ty = Convert.ToDouble(tp[1]);
                    double px = Convert.ToDouble(pp[0]);
                    double py = Convert.ToDouble(pp[1]);
                    double dis =Math.Sqrt(Math.Pow(tx-px,2)+Math.Pow(ty-py,2));
                    row["距离"]=dis;
                }
            }
            // sortFields is a DataView sort expression, such as "距离" with direction "asc". ToTable
            // copies the rows in sorted order, so the paging below follows that order.
            if (!string.IsNullOrWhiteSpace(sortFields))
                dt.DefaultView.Sort = sortFields + " " + direction;
            dt = dt.DefaultView.ToTable();
            DataTable tb=null;
            // For pageSize 10, pageIndex 2 and 14 rows, copying starts at row 10, takes rows 10 to
            // 13 and stops when i reaches 14. A pageSize or pageIndex of 0 returns every row.
            if (pageSize > 0 && pageIndex > 0)
            {
                // Clone copies only the columns, so the page gets the same schema, including 距离.
                tb=dt.Clone();
                int num = (pageSize * (pageIndex - 1));
                for (int index = 0; index < pageSize; index++)
                {
                    int i = num + index;
                    if (i > (totalNum - 1))
                    {
                        break;
                    }
                    tb.Rows.Add(dt.Rows[i].ItemArray);
                }
            }
            else
                tb=dt;
            foreach (DataRow row in tb.Rows)
            {
                ScheduleTask task = new ScheduleTask()
                {
                    BizAccountTable = accountTable,
                    BizTaskTable = taskTable,
                    BizFeedBackTable = feedbackTable,
                    BizName = bizName,
                    TaskFields = taskfields,
                    TaskCode =Convert.ToString(row["任务编号"]),
                    GisCode = Convert.ToString(row["GIS编号"]),
                    PlanCureType = row.Table.Columns.Contains("养护类型") ? Convert.ToString(row["养护类型"]) : "",
                };
                foreach (FieldSchema f in fs)
                {
                    TableColumn tc = new TableColumn()
                    {
                        FieldName = f.Alias,
                        FieldValue = row[f.FieldName].ToString()
                    };
                    // As in the audit list, DateTime columns are reformatted to a fixed text form.
                    if (row.Table.Columns[f.FieldName].DataType.FullName == "System.DateTime")
                    {
                        tc.FieldValue = DBTool.ToDateString(row[f.FieldName], "yyyy-MM-dd HH:mm:ss");
                    }
                    task.MobileRow.Add(tc);
                }
                // The int.MaxValue test must come first, because that value also exceeds 1000.
                // Otherwise 7.34 gives "7.3米", 523.8 gives "523米" (the cast truncates), and 2450
                // gives "2.5公里".
                double dist = Convert.ToDouble(row["距离"]);
                string disS="";
                if (dist == int.MaxValue)
                    disS="-米";
                else if (dist < 10)
                    disS =dist.ToString("0.0")+"米";
                else if (dist < 1000)
                    disS =(int)dist + "米";
                else
                    disS=(dist / 1000.0).ToString("0.0") + "公里";
                // The formatted distance is always added as the last MobileRow entry, after the
                // configured fields.
                task.MobileRow.Add(new TableColumn() { FieldName = "距离", FieldValue = disS });

                result.Add(task);
            }
            return result;

        }

        /// <summary>
        /// Resolves the ledger table and its field list for the business, then hands the given
        /// record id straight to GetAccountInfo. bizName is passed to GetEquipmentAccountConfigInfo
        /// without a check here.
        /// </summary>
        public List<FlowTableInfo> GetAccountTableUIInfo(string userID, string bizName, string  id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FlowTableInfo> result = new List<FlowTableInfo>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace( id) )
            {
                statusCode = "1001";
                errMsg = "用户未登录或台账表为空";
                return result;
            }
            DataRow dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return result;
            }
            string accountTable = dr["设备台账表"].ToString();
            string accountFields = dr["台账字段集"].ToString();
            return this.GetAccountInfo(id, accountTable, accountFields, out statusCode, out errMsg);
        }

        /// <summary>
        /// 手持端取设备信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="gisCode">GIS编码</param>
        /// <param name="gisLayer">GIS图层</param>
        /// <param name="statusCode">返回值状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<FlowTableInfo> GetAccountTableDetailInfo(string userID, string bizName, string gisCode, string gisLayer, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FlowTableInfo> result = new List<FlowTableInfo>();
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(bizName) || string.IsNullOrWhiteSpace(gisCode))
            {
                statusCode = "1001";
                errMsg = "参数不能为空";
                return result;
            }
            // Unlike the other methods, this one replaces the configuration lookup's status with
            // its own 1002 and message.
            DataRow dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                statusCode = "1002";
                errMsg = "未查询到相应的台账配置信息";
                return result;
            }

            //查询台账业务

            string caTable = DBTool.ToString(dr["设备台账表"]);
            string caFields = DBTool.ToString(dr["台账字段集"]);
            // When several ledger records share the GIS code, the one with the highest ID among
            // those not flagged deleted (是否删除 0 or null) is used.
            string getIdSql = string.Format("SELECT TOP 1 ID FROM {0} WHERE GIS编号 = '{1}' AND (是否删除 = 0 OR 是否删除 IS NULL) ORDER BY ID DESC", caTable, EscapeSqlText(gisCode));
            object id = DatabaseHelper.Instance.ExecuteScalar(getIdSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return result;
            }
            // No matching record gives 1004 and an empty list.
            if (id == null)
            {
                statusCode = "1004";
                errMsg = "为查询到相应的台账信息";
                return result;
            }

            return this.GetAccountInfo(id.ToString(), caTable, caFields, out statusCode, out errMsg);
        }

        /// <summary>
        /// 手持端获取设备信息(普通方法)注：区分当前方法只是命名不同而已
        /// </summary>
        /// <param name="id">设备的id</param>
        /// <param name="bizAccountTable"></param>
        /// <param name="accountFields"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowTableInfo> GetAccountInfo(string id, string bizAccountTable, string accountFields, out string statusCode, out string errMsg)
        {
            // Loads the field configuration for a ledger table and the record with the given ID.
            // It returns one FlowTableInfo that holds a single TableMetaData.
            List<FlowTableInfo> result = new List<FlowTableInfo>();
            statusCode = "0000";
            errMsg = "";
            string tmp = "";
            string tmpWhere = string.Format("fc.表名='{0}'", EscapeSqlText(bizAccountTable));
            accountFields = accountFields.Trim(new char[] { ',' });
            List<string> fields = accountFields.Split(',').ToList<string>();
            // An empty accountFields adds no field filter, so every configured field of the table
            // is loaded. The check is needed because Split on "" yields one empty entry. "名称,,型号"
            // becomes "'名称','型号'", with blank entries skipped.
            if (!string.IsNullOrWhiteSpace(accountFields))
            {
                foreach (string f in fields)
                {
                    if (!string.IsNullOrWhiteSpace(f))
                    {
                        tmp += string.Format(",'{0}'", EscapeSqlText(f));
                    }
                }
                tmp = tmp.Trim(new char[] { ',' });
                tmpWhere += string.Format(" and fc.字段名 in ({0})", tmp);
            }
            // The inner join with information_schema.columns keeps only configured fields that
            // exist as real columns of the table. 显示顺序 fixes the field order, and the left join to
            // 工单表配置表 may leave the alias and templates empty.
            string sql = "SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 \r\n                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME \r\n                                     WHERE {0} ORDER BY 显示顺序 ASC";
            sql = string.Format(sql, tmpWhere);
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt1 == null || errMsg != "" || dt1.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = errMsg + "或未查询到" + bizAccountTable + "的配置字段";
                return result;
            }
            // The table-level values come from the first field row, since the left join repeats
            // the same 工单表配置表 values on every row.
            FlowTableInfo task = new FlowTableInfo();
            /////////读取任务的台账表数据
            TableMetaData mtdAccount = new TableMetaData()
            {
                TableName = bizAccountTable,
                TableAlias = dt1.Rows[0]["表别名"].ToString(),
                ExportTemp = dt1.Rows[0]["导出模板"].ToString(),
                ShowTemp = dt1.Rows[0]["显示模板"].ToString()
            };
            string strWhere1 = "";
            List<FieldSchema> fs1 = new List<FieldSchema>();
            foreach (DataRow fRow in dt1.Rows)
            {
                // Fields with ReadOnly of 0 or less are joined into CorrectFields, for example
                // "名称,型号". Every field, including read-only ones, still goes into fs1.
                FieldSchema f = FlowConfigOper.GetFieldSchemaByDataRow(fRow, 0);
                if (f.ReadOnly <= 0)
                {
                    strWhere1 += string.Format(",{0}", f.FieldName);
                }
                fs1.Add(f);
            }
            mtdAccount.CorrectFields = strWhere1.Trim(new char[] { ',' });
            // OverWriteFieldConfig runs after CorrectFields is built, so its changes reach fs1 but
            // not CorrectFields.
            fs1 = this.OverWriteFieldConfig(fs1, bizAccountTable, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return result;
            }

            // The record is read by its ID column using the adjusted field schemas; an error here
            // gives 1004.
            FlowNodeMeta fmAccount = this.GetTableFlowNodeMeta("ID", id, bizAccountTable, fs1, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return result;
            }
            mtdAccount.FlowNodeMeta = fmAccount;
            task.TableMetaDatas.Add(mtdAccount);
            result.Add(task);

            return result;
        }
        #endregion
    }
}
