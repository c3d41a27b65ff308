/*
 * Serves this maintenance service's requests for manhole accounts and work tickets, patrol areas,
 * weather alarms, site key points and the event overview. Each method builds SQL text, runs it
 * through DataBaseHelper and maps the rows into model objects. Most public methods first set
 * statusCode to "0000" and errMsg to empty; on a failed or empty query they overwrite both and
 * return an empty list, null or "error". The private helpers at the end prepare caller text for
 * SQL: EscapeSqlValue doubles quotes, QuoteIdentifier brackets a column name, and IsNumericId,
 * IsNumericIdList and IsPlainName check values that go in unquoted. StartFloodAlarm calls
 * EndFloodAlarm before it records a new alarm, and SynPatrolArea and SyncSitekeyDataToGIS are
 * batch jobs that log their own outcome.
 */
using System;
using System.Linq;
using System.Data;
using System.Collections.Generic;

using TelnoDex;
using MapGISCitySvr_Patrol_Standard;
using MapGISCitySvr_Patrol_Standard.Module;
using Newtonsoft.Json.Linq;

using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.DataTypes;
using CityServer.Lawer.GISServerK9;
using CityServer.Lawer.GISServerK9.supportClasses;
using CityServer.Lawer.GISServerK9.supportClasses.EditOper;
using CityServer.Lawer.GISServerK9.GISServerClientV2;
using System.Diagnostics;
using System.Configuration;

namespace CityServer.Maintenance.PeldaVex
{
    // 工单管理接口
    public class CaseManageOper
    {
        #region 增加台账绑定编号信息
        /// <summary>
        /// Writes the given account IDs as one comma-joined string into 台账编号 of the 下井申请表 row whose
        /// ID equals eventid. Returns the affected row count, or 0 with status 1004 on any failure.
        /// GetAccountInfoList later reads this list back, and DeleteAccountInfo trims it.
        /// </summary>
        public int AddAccountIDs(string eventid,List<string> ids, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int result = 0;
            // The blank check runs before the numeric check, so an empty ID gets the "cannot be
            // empty" message rather than the format message.
            if (string.IsNullOrWhiteSpace(eventid))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件ID不能为空";
                return 0;
            }
            // eventid is placed unquoted after "ID=" in the update, so it must parse as a long.
            // IsNumericId trims first, so " 42 " passes and "4.2" fails.
            if (!IsNumericId(eventid))
            {
                statusCode = "1004";
                errMsg = "EX1004：事件ID格式错误";
                return 0;
            }
            // Joins with a trailing comma that TrimEnd removes: ["3","8"] becomes "3,8," and is
            // stored as "3,8". An empty list stores an empty string.
            string temps = "";
            foreach (string s in ids)
            {
                temps += s + ",";
            }
            // The joined list is escaped as a literal. Whatever value the column held before is
            // replaced, not appended to.
            result= DataBaseHelper.ExecuteNonQuery(string.Format("update 下井申请表 set 台账编号 = '{0}' where ID={1}", EscapeSqlValue(temps.TrimEnd(',')), eventid), out errMsg);
            // Fewer than one affected row means no 下井申请表 row had that ID. The error text from
            // ExecuteNonQuery is replaced by the fixed upload-failure message.
            if (result < 1)
            {
                statusCode = "1004";
                errMsg = "EX1004：下井申请台账信息上报失败";
                return 0;
            }
            return result;
        }
        #endregion
        #region 获取当前案件的作业票信息         
        /// <summary>
        /// Looks up the work ticket for one account ID and case number. It returns a one-element
        /// list built from the first matching row, or null with status 1004 when the ID is not
        /// numeric or nothing matches.
        /// </summary>
        public List<AssignmentTicketModel> GetAssignmentTicketList(string equipId,string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<AssignmentTicketModel> assignmentTicketList = new List<AssignmentTicketModel>();
            // equipId goes unquoted into "t1.台账ID={0}", so a non-numeric value is rejected before
            // any query runs.
            if (!IsNumericId(equipId))
            {
                statusCode = "1004";
                errMsg = "无作业票信息";
                return null;
            }
            // The left join keeps every ticket row. 计划ID and 反馈ID come from the inspection task
            // with the same plan ID and case number, and are null when no such task exists.
            DataTable dtAssign = DataBaseHelper.ExecuteDataTable(string.Format(
                "select t2.计划ID,t2.反馈ID,t1.*  from 下井作业票 t1 left join 检查下井任务表 t2 on t1.台账ID=t2.计划ID and t2.工单编号=t1.工单编号 where t1.台账ID={0} and t1.工单编号='{1}'", equipId, EscapeSqlValue(caseNo)), out errMsg);

            // A query error, a null table and an empty result are all reported the same way, with
            // the same "no ticket" message.
            if (dtAssign == null || errMsg != "" || dtAssign.Rows.Count < 1)
            {
                statusCode = "1004";
                errMsg = "无作业票信息";
                return null;
            }            
            // Only Rows[0] is read, so if several tickets match, the rest are ignored and the list
            // always holds a single model.
            AssignmentTicketModel assign = new AssignmentTicketModel();            
            assign.ID = DBTool.ToString(dtAssign.Rows[0]["ID"]);
            assign.FeedbackID = DBTool.ToString(dtAssign.Rows[0]["反馈ID"]);
            assign.AssignDateFrom = DBTool.ToDateString(dtAssign.Rows[0]["作业开始时间"]);
            assign.AssignDateTo = DBTool.ToDateString(dtAssign.Rows[0]["作业结束时间"]);
            assign.SetDate = DBTool.ToDateString(dtAssign.Rows[0]["填报日期"]);
            assign.AssignDept = DBTool.ToString(dtAssign.Rows[0]["作业单位"]);
            assign.AssignInfo = DBTool.ToString(dtAssign.Rows[0]["备注"]);
            assign.AssignMan = DBTool.ToString(dtAssign.Rows[0]["作业人员"]);
            assign.AssignManBody = DBTool.ToString(dtAssign.Rows[0]["作业人员身体状况"]);
            assign.AssignSetMan = DBTool.ToString(dtAssign.Rows[0]["作业票填报人"]);
            assign.AssignStation = DBTool.ToString(dtAssign.Rows[0]["作业地点"]);
            assign.AssignTask = DBTool.ToString(dtAssign.Rows[0]["作业任务"]);            
            assign.Guardian = DBTool.ToString(dtAssign.Rows[0]["监护人"]);
            assign.LayerName = DBTool.ToString(dtAssign.Rows[0]["GIS图层"]);
            assign.Protect = DBTool.ToString(dtAssign.Rows[0]["防护措施"]);
            assign.SewageDischarge = DBTool.ToString(dtAssign.Rows[0]["工厂污水排放情况"]);
            assign.TideCondition = DBTool.ToString(dtAssign.Rows[0]["潮汐影响"]);
            assign.WaterDepth = DBTool.ToString(dtAssign.Rows[0]["水深"]);
            assignmentTicketList.Add(assign);
            return assignmentTicketList;
        }

        //  删除设备台账
        public string DeleteAccountInfo(string equipId, string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string from="";
            // Reads the comma list of linked account IDs for the case. A blank list or a query
            // error returns "error" with status 1004 before anything is changed.
            from = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 台账编号 from 下井申请表 where 工单编号='{0}'",EscapeSqlValue(caseNo)) , out errMsg));
            if (string.IsNullOrWhiteSpace(from) || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "不存在关联设备";
                return "error";
            }
            // Removes the ID's text, collapses the doubled comma left behind and trims the ends.
            // For example, removing "8" from "3,8,9" gives "3,,9" and then "3,9", and removing "3"
            // gives ",8,9" and then "8,9".
            from = from.Replace(equipId, "").Replace(",,",",").Trim(',');
            // Updates every 下井申请表 row with this case number. Zero affected rows or any error text
            // yields status 1002 and "error".
            if (DataBaseHelper.ExecuteNonQuery(string.Format("update 下井申请表 set 台账编号= '{0}' where 工单编号='{1}'", EscapeSqlValue(from), EscapeSqlValue(caseNo)), out errMsg) < 1 || errMsg != "")
            {
                statusCode = "1002";
                errMsg = "删除设备台账失败";
                return "error";
            }
            return "success";
        }
        #endregion

        /// <summary>
        /// Returns the feedback rows whose column named by key equals value, as one list of
        /// field/value pairs per row. The business name fbBiz selects the feedback table and column
        /// list from 设备养护反馈配置表.
        /// </summary>
        public List<List<TableValue>> GetGasDetectionInfoList(string key,string value, string fbBiz, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            if (fbBiz == "")
            {
                statusCode = "2001";
                errMsg = "EX2001：参数反馈类型错误";
            }


            List<FeedbackInfo> fbInfolist = new List<FeedbackInfo>();

            string dfFBTable = "";
            string includeFieldsSet = "";
            string remFieldsSet = "";

            //ID,第三方系统标识码,第三方系统名称,计划ID,工单编号,工单名称,设备编号,反馈人ID,反馈人姓名,反馈人部门,反馈时间,GIS图层,GIS编号,坐标位置,创建单位,命令 操作
            string sql = string.Format("select top 1 * from dbo.设备养护反馈配置表 where 业务名称 = '{0}'", EscapeSqlValue(fbBiz));
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out sql);
            // Only the first config row (top 1) is used. It supplies the feedback table name and
            // the comma list of columns to return; without a row, both stay empty.
            if (dt != null && dt.Rows.Count > 0)
            {
                dfFBTable = dt.Rows[0]["设备反馈表"].ToString();
                includeFieldsSet = dt.Rows[0]["包含字段集"].ToString();
                remFieldsSet = dt.Rows[0]["排除字段集"].ToString();
            }
            // Leading and trailing commas are trimmed so the same text works as a SELECT list and
            // later as the split source. ",a,b," becomes "a,b".
            includeFieldsSet = includeFieldsSet.Trim(',');
            remFieldsSet = remFieldsSet.Trim(',');

            List<List<TableValue>> arrDetectLst = new List<List<TableValue>>();
            // The key column is bracketed by QuoteIdentifier (e.g. 工单编号 becomes [工单编号]) and the
            // value is escaped. The table name and column list are inserted exactly as the config
            // row holds them, and rows are ordered by the key column.
            DataTable dtDetection = DataBaseHelper.ExecuteDataTable(
                string.Format("select {0}  from {1} where {2} = '{3}' order by {2}", includeFieldsSet, dfFBTable, QuoteIdentifier(key), EscapeSqlValue(value)), out errMsg);
            // A null table, error text or zero rows returns null with status 1004.
            if (dtDetection == null || errMsg != "" || dtDetection.Rows.Count < 1)
            {
                statusCode = "1004";
                errMsg = "无作业票信息";
                return null;
            }            

            // The pairs in each row follow the order of the configured column list. With "A,B",
            // every inner list is [A=…, B=…].
            string[] arrField = includeFieldsSet.Split(',');
            foreach (DataRow row in dtDetection.Rows)
            {
                List<TableValue> tableList = new List<TableValue>(); 
                foreach (string item in arrField)
                {
                    TableValue tabValue = new TableValue();
                    tabValue.FieldName = item;
                    // Reads each configured column by name from the row. The names come from the
                    // same list used in the SELECT, so every one is present in the result.
                    tabValue.FieldValue = DBTool.ToString(row[item]);
                    tableList.Add(tabValue);
                }
                arrDetectLst.Add(tableList);
            }
            return arrDetectLst;
        }

        //检查下井任务
        public List<string> GetGasFeedBackIDInfo(string taskNO, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Returns the 反馈ID of the first task row with this task number, as a one-element list,
            // or null with status 1004 when no row matches.
            List<string> fBIDInfolist = new List<string>();
            DataTable dtDetection = DataBaseHelper.ExecuteDataTable(
                string.Format("select *  from 检查下井任务表 where 任务编号='{0}'", EscapeSqlValue(taskNO)), out errMsg);
            if (dtDetection == null || errMsg != "" || dtDetection.Rows.Count < 1)
            {
                statusCode = "1004";
                errMsg = "该任务无反馈ID";
                return null;
            }
            fBIDInfolist.Add(dtDetection.Rows[0]["反馈ID"].ToString());
            return  fBIDInfolist;
        }

        /// <summary>
        /// Copies a task's case number onto a set of feedback records: every row of feedbackTable
        /// whose ID is in feedbackIds gets the 工单编号 of the taskTable row with the given task
        /// number.
        /// </summary>
        public void AssociateCaseToFBRecord(string taskTable,string taskCode,string feedbackTable,string feedbackIds, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The ID list goes unquoted into IN(...) and both table names go in as they are, so
            // each is checked first. "4,9" passes while "4;9" or an empty string fails, and a
            // table name with a space or bracket fails.
            if (!IsNumericIdList(feedbackIds) || !IsPlainName(taskTable) || !IsPlainName(feedbackTable))
            {
                statusCode = "1004";
                errMsg = "关联失败";
                return;
            }

            // The case number is read by a subquery inside the same UPDATE, so no separate lookup
            // is needed.
            DataBaseHelper.ExecuteNonQuery(
                 string.Format("UPDATE {0} SET 工单编号=(SELECT 工单编号 FROM {1} WHERE 任务编号='{2}') WHERE ID IN ({3})", 
                 feedbackTable, taskTable, EscapeSqlValue(taskCode), feedbackIds), out errMsg);
            // Only error text counts as a failure here. An update that touches no rows still
            // leaves status "0000".
            if (!string.IsNullOrWhiteSpace(errMsg))
            {             
                statusCode = "1004";
                errMsg = "关联失败";                
            }
        }
        #region #186  台账定制接口(已加入权限控制版 根据任务ID权限控制 )--主要用户登录查询左侧列表--根据task Sql做权限控制
        /// <summary>
        /// 获取某设备台账信息列表（未加分页）
        /// </summary>
        /// <param name="userID">用户ID(必传)</param>
        /// <param name="bizName">配置业务名称（必传）</param>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ScheduleTask> GetAccountInfoList(string userID, string bizName,string eventCode,  string caseNo, out string statusCode,  out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The returned list is never null. Every exit returns this list, possibly empty, with
            // the reason in statusCode and errMsg.
            List<ScheduleTask> accountInfoList = new List<ScheduleTask>();            

            if (string.IsNullOrEmpty(eventCode))
            {
                statusCode = "0001";
                errMsg = "事件编号不能为空";
                return accountInfoList;
            }

            MaintenanceConfigMng maintenanceConfigMng = new MaintenanceConfigMng();
            // InitConfig loads the business configuration (account table, display fields, flags)
            // for this user. Its own statusCode and errMsg are passed straight through, and any
            // error text ends the call.
            maintenanceConfigMng.InitConfig(userID, bizName,  "", "", out statusCode, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                return accountInfoList;
            }

            // The display field list from the config decides which account columns become WebRow
            // entries, through GetFieldTableInfo below.
            List<string> FieldNames = maintenanceConfigMng.accountShowFields.Split(',').ToList();
            string accountTable = maintenanceConfigMng.accountTable;
            // Reads the comma list of account IDs that AddAccountIDs stored for this event. Only
            // the first matching 下井申请表 row is used.
            DataTable idIndex = DataBaseHelper.ExecuteDataTable("select 台账编号 from 下井申请表 where 事件编号='" + EscapeSqlValue(eventCode) + "'", out errMsg);
            if (idIndex == null || errMsg != ""||idIndex.Rows.Count<1)
            {
                statusCode = "1006";
                errMsg = "查询事件编号：'"+eventCode+"' ，台账编号列表失败" + errMsg;
                return accountInfoList;
            }
            string sqlIdIndex= idIndex.Rows[0]["台账编号"].ToString();
            // The list is inserted unquoted into IN(...) in two later queries, so every part must
            // be numeric. An empty stored list also fails this check.
            if (!IsNumericIdList(sqlIdIndex))
            {
                statusCode = "1006";
                errMsg = "查询该业务下设备台账表失败";
                return accountInfoList;
            }
            // Rows flagged 是否删除 = 1 are skipped; rows where the flag is null or another value are
            // kept.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) and ID in ({1})",
                maintenanceConfigMng.accountTable, sqlIdIndex), out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = "查询该业务下设备台账表失败" + errMsg;
                return accountInfoList;
            }

            // Turns the display field names into schema entries carrying both the column name
            // (FieldName) and the label shown to users (Alias).
            List<FieldSchema> fields = EquipmentMaintenance.GetFieldTableInfo(FieldNames, accountTable, "", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return accountInfoList;
            }

            // 联合查询下井作业票和检查下井任务表
            DataTable dtBizID = DataBaseHelper.ExecuteDataTable(
                string.Format("select t1.台账ID, t1.ID from 下井作业票 t1 left join 检查下井任务表 t2 on t1.台账ID=t2.计划ID and t2.工单编号=t1.工单编号 where t1.工单编号='{0}' and t1.台账ID in ({1}) order by t1.ID desc", EscapeSqlValue(caseNo), sqlIdIndex), out errMsg);

            // 获取当前工单每个台账ID对应的最新的作业票的ID，存储到字典中
            Dictionary<int, int> accountIDTicketIDDic = new Dictionary<int, int>();
            // Rows come in descending ticket ID order and only the first one per account is kept,
            // so each account maps to its newest ticket. Rows (account 5, ticket 30), (5, 12), (7,
            // 20) give {5:30, 7:20}. A failed or empty ticket query leaves the dictionary empty.
            if (dtBizID != null && errMsg == "" && dtBizID.Rows.Count > 0)
            {
                foreach (DataRow row in dtBizID.Rows)
                {
                    int accountId = Convert.ToInt32(row["台账ID"]);
                    if (!accountIDTicketIDDic.ContainsKey(accountId))
                    {
                        accountIDTicketIDDic.Add(accountId, Convert.ToInt32(row["ID"]));
                    }
                }
            }

            // Builds one ScheduleTask per account row, copying the business flags from the config
            // onto each.
            foreach (DataRow row in dt.Rows)
            {
                {
                    // An exception in one row appends its message to errMsg and skips that row.
                    // The rest still load, and statusCode stays as already set.
                    try
                    {
                        ScheduleTask scheduleTask = new ScheduleTask();
                        scheduleTask.ID = Convert.ToInt32(row["ID"]);
                        scheduleTask.RelateEvent = maintenanceConfigMng.relateEvent;
                        scheduleTask.BizName = bizName;
                        scheduleTask.AccountFields = maintenanceConfigMng.accountFields;
                        scheduleTask.BizAccountTable = accountTable;
                        scheduleTask.GisCode = row["GIS编号"].ToString();
                        // 编号 is read only when the account table has that column; otherwise
                        // DeviceCode keeps its default.
                        if (dt.Columns.Contains("编号"))
                        {
                            scheduleTask.DeviceCode = row["编号"].ToString();
                        }
                        scheduleTask.IsDelay = maintenanceConfigMng.isDelay;
                        scheduleTask.IsDrawBack = maintenanceConfigMng.isDrawBack;

                        // WebRow gets one entry per configured field, in config order, labelled by
                        // the alias rather than the column name.
                        foreach (FieldSchema field in fields)
                        {
                            TableColumn rowInfo = new TableColumn();
                            rowInfo.FieldName = field.Alias;
                            rowInfo.FieldValue = row[field.FieldName].ToString();
                            // An empty value under the alias 关联表具 or 所属调压器 marks the task
                            // abnormal. The flag is only ever set to true here, never cleared.
                            if (rowInfo.FieldName == "关联表具")
                            {
                                if (string.IsNullOrWhiteSpace(rowInfo.FieldValue))
                                { scheduleTask.isAbnormal = true; }
                            }
                            else if (rowInfo.FieldName == "所属调压器")
                            {
                                if (string.IsNullOrWhiteSpace(rowInfo.FieldValue))
                                { scheduleTask.isAbnormal = true; }
                            }
                            //如果是时间类型的将时间进行格式转换
                            if (dt.Columns[field.FieldName].DataType.FullName == "System.DateTime")
                            {
                                // DateTime columns are reformatted as "yyyy-MM-dd HH:mm:ss",
                                // replacing the default text set above.
                                rowInfo.FieldValue = DBTool.ToDateString(row[field.FieldName], "yyyy-MM-dd HH:mm:ss");
                            }
                            scheduleTask.WebRow.Add(rowInfo);
                        }
                        // 如果找到了将最新的作业票ID存储到返回数据结构中；没有找到跳过
                        if (accountIDTicketIDDic.ContainsKey(scheduleTask.ID))
                        {
                            // EditRecordID is appended after the configured fields and carries the
                            // newest ticket ID for this account, as found in the dictionary.
                            TableColumn rowInfo = new TableColumn();
                            rowInfo.FieldName = "EditRecordID";
                            rowInfo.FieldValue = accountIDTicketIDDic[scheduleTask.ID].ToString();
                            scheduleTask.WebRow.Add(rowInfo);
                        }
                        accountInfoList.Add(scheduleTask);
                    }
                    catch (Exception ex)
                    {
                        errMsg += ex.Message;
                    }
                }
            }
            return accountInfoList;
        }
        #endregion
        #region #186  工单定制接口 --分页
        /// <summary>
        /// 获取某设备台账信息列表（加分页）
        /// </summary>
        /// <param name="userID">用户ID(必传)</param>
        /// <param name="pageSize">单页的数据条数(分页时必传)</param>
        /// <param name="pageIndex">当前页数(分页时必传)</param>
        /// <param name="sortFields">分页排序字段(分页时必传)</param>
        /// <param name="direction">排序方向(asc或者desc)</param>
        /// <param name="bizName">配置业务名称（必传）</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">站点名称</param>
        /// <param name="area">区域名称 逗号分隔</param>
        /// <param name="planStatus">计划状态(未开始，进行中，已完成)</param>
        /// <param name="useStatus">使用状态(passed，exception，unused)</param>
        /// <param name="taskInfo">任务编号或GIS编号查询</param>
        /// <param name="IdList">查询具体的ID字符串</param>
        /// <param name="totalNum">总数</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ScheduleTask> GetAccountInfoByID(string userID, int pageSize, int pageIndex, string sortFields, string direction,
            string bizName, string dateFrom, string dateTo,
             string station, string area, string planStatus, string useStatus, string taskInfo,string IdList, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            // Paged variant of the account listing that filters by an explicit ID list and the
            // condition text from EquipmentMaintenance. totalNum counts all matches before paging.
            List<ScheduleTask> accountInfoList = new List<ScheduleTask>();

            MaintenanceConfigMng maintenanceConfigMng = new MaintenanceConfigMng();
            // Same config load as GetAccountInfoList; any error text returns the empty list with
            // InitConfig's status.
            maintenanceConfigMng.InitConfig(userID, bizName,  "", "", out statusCode, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                return accountInfoList;
            }

            List<string> FieldNames = maintenanceConfigMng.accountShowFields.Split(',').ToList();
            string accountTable = maintenanceConfigMng.accountTable;
            //增加一个(是否删除)字段配置
            if (!DataBaseHelper.ExistColumn(accountTable, "是否删除", out errMsg))
            {
                // Adds an int 是否删除 column to the account table when it is missing, because the
                // query below filters on it. This changes the table schema during a read; if it
                // fails, status 1010 is returned.
                if (!DataBaseHelper.InsertColumn(new string[] { accountTable }, new string[] { "是否删除" }, new string[] { "int" }, out errMsg))
                {
                    statusCode = "1010";
                    errMsg = "插入是否删除字段失败";
                    return accountInfoList; 
                }
            }
            // IdList goes unquoted into IN(...), so it must be a comma list of numbers. Empty,
            // blank or "1,,2" fail with status 1006.
            if (!IsNumericIdList(IdList))
            {
                statusCode = "1006";
                errMsg = "查询该业务下设备台账表失败";
                return accountInfoList;
            }
            // The table name prefixes ID because the appended condition may join other tables.
            string sql = string.Format("select * from {0} where (是否删除 !=1 or 是否删除 is null) and {0}.ID in ({1}) ",  accountTable, IdList);
            EquipmentMaintenance equipmentMaintenance = new EquipmentMaintenance();
            // GetEquipmentCondition returns more WHERE text built from area, station, dates,
            // statuses and taskInfo, and it is appended to the base query.
            sql += equipmentMaintenance.GetEquipmentCondition(accountTable, area, station, dateFrom, dateTo, planStatus, useStatus, userID, taskInfo, bizName, "", "");
            // The count runs on the unpaged query, so totalNum is the full match count, not the
            // size of this page.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Converts the page number into a 1-based row range. pageSize 20 and pageIndex 3
                // give startNum 41 and endNum 61. Paging applies only when both are positive and
                // sortFields is set; otherwise every row is returned.
                int startNum = pageSize * (pageIndex - 1) + 1; int endNum = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, startNum, endNum, (direction == "desc") ? true : false);
            }
            // A null table or error text returns the empty list with status 1006 and the database
            // message appended.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = "查询该业务下设备台账表失败" + errMsg;
                return accountInfoList;
            }

            // Resolves display names to schema entries; any error gives status 1008 with
            // GetFieldTableInfo's message.
            List<FieldSchema> fields = EquipmentMaintenance.GetFieldTableInfo(FieldNames, accountTable, "", out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                return accountInfoList;
            }

            // Row mapping matches GetAccountInfoList, with GIS layer, position and two extra
            // config flags added, and without the EditRecordID column.
            foreach (DataRow row in dt.Rows)
            {
                {
                    try
                    {
                        ScheduleTask scheduleTask = new ScheduleTask();
                        scheduleTask.ID = Convert.ToInt32(row["ID"]);
                        scheduleTask.RelateEvent = maintenanceConfigMng.relateEvent;
                        scheduleTask.BizName = bizName;
                        scheduleTask.AccountFields = maintenanceConfigMng.accountFields;
                        scheduleTask.BizAccountTable = accountTable;
                        scheduleTask.GisCode = row["GIS编号"].ToString();
                        // GIS图层 and 坐标位置 are read without a column check, so the account table
                        // must have both columns.
                        scheduleTask.GisLayer = row["GIS图层"].ToString();
                        scheduleTask.Position = row["坐标位置"].ToString();
                        if (dt.Columns.Contains("编号"))
                        {
                            scheduleTask.DeviceCode = row["编号"].ToString();
                        }
                        scheduleTask.IsAreaShow = maintenanceConfigMng.isAreaShow;
                        scheduleTask.IsSynData = maintenanceConfigMng.isSynData;
                        scheduleTask.IsDelay = maintenanceConfigMng.isDelay;
                        scheduleTask.IsDrawBack = maintenanceConfigMng.isDrawBack;

                        foreach (FieldSchema field in fields)
                        {
                            TableColumn rowInfo = new TableColumn();
                            rowInfo.FieldName = field.Alias;
                            rowInfo.FieldValue = row[field.FieldName].ToString();
                            if (rowInfo.FieldName == "关联表具")
                            {
                                if (string.IsNullOrWhiteSpace(rowInfo.FieldValue))
                                { scheduleTask.isAbnormal = true; }
                            }
                            else if (rowInfo.FieldName == "所属调压器")
                            {
                                if (string.IsNullOrWhiteSpace(rowInfo.FieldValue))
                                { scheduleTask.isAbnormal = true; }
                            }
                            //如果是时间类型的将时间进行格式转换
                            if (dt.Columns[field.FieldName].DataType.FullName == "System.DateTime")
                            {
                                rowInfo.FieldValue = DBTool.ToDateString(row[field.FieldName], "yyyy-MM-dd HH:mm:ss");
                            }
                            scheduleTask.WebRow.Add(rowInfo);
                        }

                        accountInfoList.Add(scheduleTask);
                    }
                    catch (Exception ex)
                    {
                        errMsg += ex.Message;
                    }
                }
            }
            return accountInfoList;
        }
        #endregion

        //根据业务名称、GIS编号、GIS图层获取台账信息
        public List<EquipGisModel> GetEquipGISInfo(string bizName, string GisLayer, string GisCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Looks up account rows by GIS code and layer in the business's account table,
            // returning at most one model per GIS code.
            List<EquipGisModel> equipGISInfoList = new List<EquipGisModel>();           

            // The business name selects the account table from 设备养护配置表. A blank result or an error
            // returns the empty list with status 1004.
            string tableName = DBTool.ToString(DataBaseHelper.ExecuteScalar(string.Format("select 设备台账表 from 设备养护配置表 where 业务名称 = '{0}'", EscapeSqlValue(bizName)), out errMsg));

            if (string.IsNullOrWhiteSpace(tableName) || errMsg != "")
            {
                statusCode = "1004";                             
                return equipGISInfoList;
            }
            // Both comma lists become quoted IN lists, so a row matches when its code is any
            // listed code and its layer is any listed layer. Codes "A,B" with layers "L1,L2" match
            // all four combinations.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(
                "select * from {0} where GIS编号 in ({1}) and GIS图层 in ({2})", tableName, string.Join(",", GisCode.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))), string.Join(",", GisLayer.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))))), out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return equipGISInfoList;
            }           
            // Tracks the GIS codes already added. When the same code occurs in several rows, for
            // example in two layers, only the first row read is kept.
            List<string> gislist = new List<string>();            
            foreach (DataRow row in dt.Rows)
            {
                try
                {                    
                    EquipGisModel equipGis = new EquipGisModel();
                    equipGis.ID = DBTool.ToInt(row["ID"]);
                    equipGis.GisCode = DBTool.ToString(row["GIS编号"]);
                    equipGis.GisLayer= DBTool.ToString(row["GIS图层"]);                    
                    equipGis.coordPosition = DBTool.ToString(row["坐标位置"]);
                    equipGis.standard = DBTool.ToString(row["规格"]);
                    equipGis.material = DBTool.ToString(row["材质"]);                    
                    equipGis.wellDepth= DBTool.ToString(row["井底深"]);                    
                    equipGis.earaName = DBTool.ToString(row["区域名称"]);
                    equipGis.mainMan = DBTool.ToString(row["养护人"]);
                    equipGis.mainTime = DBTool.ToString(row["上次养护时间"]);
                    equipGis.mainType = DBTool.ToString(row["养护类型"]);
                    equipGis.Position = DBTool.ToString(row["位置"]);                    
                    equipGis.station = DBTool.ToString(row["所属站点"]);
                    equipGis.wellType = DBTool.ToString(row["管井类型"]);
                    // The duplicate check runs after the model is filled, so a skipped row still
                    // had all its columns read.
                    if (gislist.Contains(equipGis.GisCode))
                    {
                        continue;
                    }
                    equipGISInfoList.Add(equipGis);
                    gislist.Add(equipGis.GisCode);
                }
                catch (Exception ex)
                {
                    errMsg += ex.Message;
                }
            }
            return equipGISInfoList;
        }

        // 获取定制列表的表头信息，如果后续配置工单，可以使用 Key-Value的方式分别存储在“转换表后的表头”和“原始表头结构”
        public List<string> GetAccountFieldNameList(string userID, string bizName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<string> headFieldList = new List<string>();
            MaintenanceConfigMng maintenanceConfigMng = new MaintenanceConfigMng();
            // Loads the business config so its display field list can be returned.
            maintenanceConfigMng.InitConfig(userID, bizName, "", "", out statusCode, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                return headFieldList;
            }
            // Splits the configured display fields on commas, keeping config order; these are the
            // same names the account listings map into WebRow.
            headFieldList = maintenanceConfigMng.accountShowFields.Split(',').ToList();
            return headFieldList;
        }        

        /// <summary>
        /// 同步工地巡查区域
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int SynPatrolArea(out string statusCode, out string errMsg)
        {
            // Rebuilds patrol areas from active construction-site work orders. Station names are
            // gathered, a parent area is ensured, its children are marked gone, then each work
            // order's area and key point are merged back and marked present.
            statusCode = "0000";
            errMsg = "";
            string station = "";
            int result = 0;
            try
            {
                #region 获取站点信息及工地巡查区域

                // GetStationName returns null on a query error. Since it sets errMsg in that case,
                // the errMsg test short-circuits before Count is read.
                List<string> stations = GetStationName(out statusCode, out errMsg);
                if (errMsg != "" || stations.Count < 1)
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                    throw new Exception(errMsg);
                }
                // Produces a comma-wrapped list: ["S1","S2"] gives ",S1,S2,". It is stored in the
                // station column of new areas.
                for (int i = 0; i < stations.Count; i++)
                {
                    if (i == 0) { station += ","; }
                    station += stations[i];
                    station += ",";
                }
                // Finds the top-level area row by fixed name and AreaType 0. A negative value or
                // error text aborts the whole sync through the catch below.
                int parentID = DBTool.ToInt(DataBaseHelper.ExecuteScalar("select ID from CIV_PATROL_AREA where Name='工地巡查区域' and AreaType=0", out errMsg));
                if (errMsg != "" || parentID < 0)
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                    throw new Exception(errMsg);
                }
                // An existing parent is marked present again. When the lookup yields 0, a new
                // parent row is inserted, and the ID returned by SELECT @@IDENTITY becomes
                // parentID.
                if (parentID > 0)
                {
                    DataBaseHelper.ExecuteNonQuery("update CIV_PATROL_AREA set IsExist=1 where Name='工地巡查区域' and AreaType=0", out errMsg);
                }
                else if (parentID == 0)
                {
                    parentID = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format(@"insert into CIV_PATROL_AREA(Name,PathPolygon,AreaPolygon,AreaType,station,UserIDs,UserNames,Area,ParentID, IsExist) 
                                                    values('{0}','{1}','{2}',{3},'{4}','{5}','{6}','{7}',{8},1);select @@IDENTITY", "工地巡查区域", "", "", 0, station, "", "", "", 0), out errMsg));
                }

                #endregion               

                // 将查出来的区域的IsExist字段置为false
                if (DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_PATROL_AREA set IsExist = 0 where ParentID={0}", parentID), out errMsg) < 0 || errMsg != "")
                {
                    // Every child of the parent was just set IsExist = 0. Only areas merged again
                    // in the loop below are set back to 1, so children with no active work order
                    // end up marked absent.
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                    throw new Exception(errMsg);
                }
                //获取工地巡查区域至PATROL_AREA的名称区域用户ID

                #region 获取巡线人员ID
                string temp= @"select 工单编号,巡查人员ID =STUFF(
                            (select ','+ CAST(用户ID as varchar) 
                            from ((SELECT t.工单编号,t.巡查人员,u.用户ID FROM 建设工地工单表 t 
                            JOIN  FLOW_USERS u ON ','+t.巡查人员+',' like '%,'+u.名称+',%')) t where t.工单编号 = tb.工单编号 for xml path('')),1,1,''
                            ) from 
                            (SELECT t.工单编号,t.巡查人员,u.用户ID FROM 建设工地工单表 t 
                            JOIN  FLOW_USERS u ON ','+t.巡查人员+',' like '%,'+u.名称+',%')tb group by 工单编号";
                #endregion
                // The nested temp query builds, per case number, a comma list of the user IDs
                // whose names appear in the case's 巡查人员 list. Both name lists are comma-wrapped
                // for an exact match: ",u1,u2," matches user "u2" but not "u". Only open cases
                // (是否结束 = 0) at 工地监管 or 完工结案 with both a site name and an area polygon are synced.
                DataTable dtWorkOrder = DataBaseHelper.ExecuteDataTable(string.Format(@"select distinct AreaID,t.工单编号,t.工地名称,t.位置区域,t3.工地类别,','+巡查人员+',' 巡查人员,','+巡查人员ID+','巡查人员ID,t3.坐标位置,t2.活动名称 from 建设工地工单表 t
                                            join 工单流程状态表 t1 on t.工单编号=t1.工单编号
                                            join FLOWDOINGCASE t2 on t1.工单编号=t2.案件编号 and t1.流程名称=t2.流程名称
                                            join 建设工地事件表 t3 on t1.事件编号 = t3.事件编号
                                            left join ({0}) t4 on t.工单编号 = t4.工单编号
                                            where (t.位置区域!='' and t.位置区域 is not null) and (t.工地名称 !='' and t.工地名称 is not null)
                                            and t1.是否结束=0 and (t2.活动名称='工地监管' or t2.活动名称='完工结案')
                                            ", temp), out errMsg);
                // No rows is treated as a failure too: it throws, gets logged as "同步失败" and
                // returns -1.
                if (dtWorkOrder == null || errMsg != "" || dtWorkOrder.Rows.Count < 1)
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：没有需要同步的数据";
                    throw new Exception(errMsg);
                }
                string patrolRegion = "";
                string areaPolygon = "";
                string workNo = "";                
                int areaIndex = 0;
                float areaSum = 0;
                string operMan = "";                
                string operManId = "";
                string geometry = "";
                int nysn = 0;
                string recordStr = "";
                for (int i = 0; i < dtWorkOrder.Rows.Count; i++)
                {
                    DataRow row = dtWorkOrder.Rows[i];
                    areaIndex = DBTool.ToInt(row["AreaID"]);
                    workNo = row["工单编号"].ToString();
                    patrolRegion = row["工地名称"].ToString() + "|" + row["工单编号"].ToString() + "|" + row["工地类别"].ToString();
                    areaPolygon = row["位置区域"].ToString();
                    // The area is computed from the polygon text by ComputeArea; an empty polygon
                    // gives 0.
                    areaSum = ComputeArea(areaPolygon);
                    operMan = row["巡查人员"].ToString();
                    operManId = row["巡查人员ID"].ToString();
                    geometry = row["坐标位置"].ToString();
                    
                    // Builds a one-row source for the MERGE from literals. TOP 1 over
                    // CIV_PATROL_AREA only supplies a row to select from, so the table must not be
                    // empty.
                    string parasStr = string.Format(@"select top 1 {0}AreaID,'{1}'caseNo,'{2}'Name,'{3}'AreaPolygon,'{4}'Area 
                                                    ,'{5}'UserIDs,'{6}'UserNames from CIV_PATROL_AREA", areaIndex, workNo, patrolRegion, areaPolygon, areaSum, operManId, operMan);

                    // Matches on the work order's stored AreaID. A work order synced before points
                    // to its own area row, which is updated and marked present; otherwise a new
                    // child row is inserted under parentID.
                    if (DataBaseHelper.ExecuteNonQuery(
                       string.Format(@"merge into CIV_PATROL_AREA t
                                                    using ({0})s on s.AreaID = t.ID
                                                    when matched then
                                                    update set t.Name=s.Name,t.AreaPolygon=s.AreaPolygon,t.AreaType=1,t.IsExist=1,t.Area=s.Area,t.UserIDs=s.UserIDs,t.UserNames=s.UserNames
                                                    when not matched then
                                                    insert (Name,PathPolygon,AreaPolygon,AreaType,station,ParentID,IsExist,Area,UserIDs,UserNames) 
                                                    values (s.Name,'',s.AreaPolygon,1,'{1}',{2},1,s.Area,s.UserIDs,s.UserNames);", parasStr, station, parentID), out errMsg) < 0 || errMsg != "")
                    {
                        statusCode = "1004";
                        errMsg = "EX" + statusCode + "：" + errMsg;
                        throw new Exception(errMsg);
                    }
                    // Looks the area up again by its unique name, to get the ID of a newly
                    // inserted row as well as an updated one.
                    int temppid = DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select ID from CIV_PATROL_AREA where Name='{0}' and IsExist=1", patrolRegion), out errMsg));
                    if (errMsg != "" || temppid < 0)
                    {
                        statusCode = "1004";
                        errMsg = "EX" + statusCode + "：" + errMsg;
                        throw new Exception(errMsg);
                    }
                    // Writes the area ID back to the work order, which is what lets the next run's
                    // MERGE match this row instead of inserting a new one.
                    if (DataBaseHelper.ExecuteNonQuery(string.Format("update 建设工地工单表 set AreaId={0} where 工单编号='{1}'", temppid, workNo), out errMsg) < 0 || errMsg != "")
                    {
                        statusCode = "1004";
                        errMsg = "EX" + statusCode + "：" + errMsg;
                        throw new Exception(errMsg);
                    }
                    //同步CIV_PATROL_KEYPOINT -- //判断新增是否存在 --点类型
                    string parasStr2 = string.Format(@"select * from CIV_PATROL_AREA where ID={0}", temppid);
                    // Keeps one key point per area: an existing point gets the site's coordinates
                    // and area name, otherwise a new point is inserted with Class 1.
                    if (DataBaseHelper.ExecuteNonQuery(string.Format(@"merge into CIV_PATROL_KEYPOINT t
                                                    using ({0})s on s.ID = t.AreaID
                                                    when matched then
                                                    update set t.Geometry='{1}',t.AreaName=s.Name
                                                    when not matched then
                                                    insert (Geometry,AreaID,AreaName,Class,LayerName,Remark) 
                                                    values ('{1}',s.ID,s.Name,1,'关键点','');", parasStr2, geometry), out errMsg) < 0 || errMsg != "")
                    {
                        statusCode = "1004";
                        errMsg = "EX" + statusCode + "：" + errMsg;
                        throw new Exception(errMsg);
                    }
                    
                    nysn += 1;                    
                    recordStr = recordStr + "表名:建设工地工单表"+ "  工单编号："+ workNo+" 同步到 表名:CIV_PATROL_AREA  Name: "+ patrolRegion + ";\n";
                }
                // The log entry starts with the count of synced work orders, followed by one line
                // per work order.
                recordStr = "同步成功" + nysn + "条信息。\n" + recordStr;
                Logger.Append(DateTime.Now, "工地巡查区域同步", "SynPatrolArea", 1, "同步成功", recordStr, DBTool.GetClientIP());
            }
            catch (Exception ex)
            {
                // Every failure above throws into this catch, so any step's error stops the sync,
                // is logged and returns -1. Earlier steps are not rolled back.
                Logger.Append(DateTime.Now, "工地巡查区域同步", "SynPatrolArea", 1, "同步失败", ex.Message, DBTool.GetClientIP());
                return -1;
            }
            return result;
        }

        /// <summary>
        /// 获取站点信息列表（2019-12-03）（1：站点，2：部门）
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> GetStationName(out string statusCode, out string errMsg)
        {
            // Lists the names of organisation groups of type 2 that start with "站点_" and have at
            // least one user role, ordered by INDEXORDER then name.
            statusCode = "0000";
            errMsg = "";
            //查询=组织机构到用户表
            DataTable dtgroups = DataBaseHelper.ExecuteDataTable(
                string.Format(@"
                        select 
                            distinct groups.INDEXORDER,groups.名称
                        from 
                            FLOW_USERS users
	                        join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
	                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                        where 
	                        1=1
	                        and groups.类型 = 2
	                        and groups.名称 like '站点[_]%'")
                   + string.Format(" order by groups.INDEXORDER,groups.名称"), out errMsg);
            // Returns null rather than an empty list on error; an empty result gives an empty list
            // with status "0000".
            if (dtgroups == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // DISTINCT over INDEXORDER and name means a name can appear twice if it has two
            // INDEXORDER values.
            List<string> stationList = new List<string>();
            foreach (DataRow row in dtgroups.Rows)
            {                
                stationList.Add(row["名称"].ToString());
            }
            return stationList;
        }

        /// <summary>
        /// 计算面积
        /// </summary>
        /// <param name="areaPolygon"></param>
        /// <returns></returns>
        public float ComputeArea(string areaPolygon)
        {
            // Parses polygon text into points and returns the area from CalculateArea. Blank text
            // returns 0.
            float sum = 0;

            List<Point> points = new List<Point>();
            string str = areaPolygon;
            if (!string.IsNullOrWhiteSpace(str))
            {
                // Drops the first 12 characters and then cuts at the first "]]]", keeping only the
                // first ring. If the text after those 12 characters is "0,0],[4,0],[4,3]]]}", the
                // kept part is "0,0],[4,0],[4,3".
                str = str.Substring(12);
                str = str.Substring(0, str.IndexOf("]]]"));
                // Turns point separators into "|": "0,0],[4,0],[4,3" becomes "0,0|4,0|4,3", which
                // splits into three points.
                str = str.Replace("],[", "|");
                string[] spt = str.Split('|');
                foreach (string item in spt)
                {
                    if (item.Contains(","))
                        points.Add(new Point(Convert.ToDouble(item.Split(',')[0]), Convert.ToDouble(item.Split(',')[1])));
                }
                sum = CalculateArea(points);
            }
            return sum;
        }
        /// <summary>
        /// Shoelace formula over a closed ring: the last point links back to the first through (i +
        /// 1) % n. An empty list gives 0.
        /// </summary>
        public static float CalculateArea(List<Point> vectorPoints)
        {
            int i = 0;
            int n;
            double area = 0;
            n = vectorPoints.Count;
            for (i = 0; i < n; i++)
            {
                // For (0,0), (4,0), (4,3) the terms are 0, 12 and 0, the sum is 12, and 0.5 × 12
                // gives an area of 6. The absolute value makes the result the same for clockwise
                // and counter-clockwise rings.
                area = area + vectorPoints[i].X * vectorPoints[(i + 1) % n].Y - vectorPoints[(i + 1) % n].X * vectorPoints[i].Y;
            }
            return (float)(Math.Abs(0.5 * area));
        }

        //创建气象预警 同时执行任务
        public string StartFloodAlarm(string alarmLevel, string planID,  out string statusCode, out string errMsg)
        {
            // Ends any open alarm, records a new alarm at the given level and then creates a
            // patrol task for each plan ID. It returns the task IDs that EndFloodAlarm collected.
            statusCode = "0000";
            errMsg = "";
            DateTime dateTime = System.DateTime.Now;
            string taskList = "";

            //解除所有已有的预警状态
            string endAlarm = EndFloodAlarm(false, out statusCode, out errMsg);

            // If ending the previous alarm reports an error, no new alarm is recorded and status
            // 2001 is returned.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return taskList;
            }
            taskList = endAlarm;

            //终止完成后创建新的预警记录
            int rowsAffectedcount = DataBaseHelper.ExecuteNonQuery(string.Format("insert into 气象预警表 (发布时间,预警等级) values ('{0}','{1}')", dateTime, EscapeSqlValue(alarmLevel)), out errMsg);
            // The release time is written from DateTime.Now formatted with the server's current
            // culture, and the level as an escaped literal.
            if (errMsg != "" || rowsAffectedcount < 1)
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return taskList;
            }
            
            //发布新的任务
            if (!string.IsNullOrWhiteSpace(planID))
            {
                // Each comma-separated plan ID is parsed with Int64.Parse, which throws
                // FormatException on non-numeric text; the exception reaches the caller.
                ManualPatrolOper manualPatrolOper = new ManualPatrolOper();
                string[] planIDs = planID.Split(',');
                int nlength = planIDs.Length;
                int missionCount = 0;
                for (int i = 0; i < nlength; i++)
                {                    
                    List<Int64> lessonIds = null;
                    string strMessage = manualPatrolOper.CreatePatrolTask_Mannul(Int64.Parse(planIDs[i]), out lessonIds);                    
                    // An empty message from CreatePatrolTask_Mannul counts as success. Every plan
                    // is attempted even after one fails.
                    if (string.IsNullOrWhiteSpace(strMessage))
                    {
                        missionCount += 1;
                    }
                }
                // If any plan failed, the call reports status 2001, but the alarm row and the
                // tasks created remain.
                if (missionCount != nlength)
                {
                    statusCode = "2001";
                    errMsg = "任务发布失败";                    
                }
            }
            return taskList;
        }

        /// <summary>
        ///  //终止所有已存在的气象预警的方法
        /// </summary>
        /// <param name="endMissions">是否终止任务</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public string EndFloodAlarm(bool endMissions,out string statusCode, out string errMsg)
        {
            // Closes the oldest open alarm and returns a comma list of the patrol task IDs linked
            // to that alarm's level. It reads task rows only and does not change them.
            statusCode = "0000";
            errMsg = "";
            string taskList = "";
            DateTime dateTime = System.DateTime.Now;
            // Rows without 解除时间 are open; ordering by release time makes Rows[0] the oldest open
            // alarm.
            DataTable dtID = DataBaseHelper.ExecuteDataTable(string.Format(
                "select ID,预警等级,发布时间 from 气象预警表 where 解除时间 is NULL order by 发布时间"), out errMsg);
            string ID = "";
            string alarmLevelB = "";
            string releaseTime = "";
            // With no open alarm, ID, level and release time stay empty, so no row is closed and
            // the plan search below uses an empty level.
            if (dtID.Rows.Count > 0)
            {
                ID = DBTool.ToString(dtID.Rows[0]["ID"]);
                alarmLevelB = DBTool.ToString(dtID.Rows[0]["预警等级"]);
                releaseTime = DBTool.ToString(dtID.Rows[0]["发布时间"]);
            }
            // The update runs only if the select gave no error and found a row; its own error is
            // checked right after.
            if (string.IsNullOrWhiteSpace(errMsg) && ID != "")
            {
                DataBaseHelper.ExecuteNonQuery(string.Format("update 气象预警表 set 解除时间 = '{0}' where id = '{1}'", dateTime, ID), out errMsg);
            }
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return taskList;
            }
            //停止已存在气象预警的任务
            DataTable dtPlan = DataBaseHelper.ExecuteDataTable(string.Format(
                "select ID from dbo.CIV_PATROL_PLAN where fangxunLevel like '%{0}%'", alarmLevelB), out errMsg);
            // Plans whose fangxunLevel text contains the alarm level are collected into a comma
            // list, e.g. "12,15,31".
            string planIDs = "";
            if (string.IsNullOrWhiteSpace(errMsg) && dtPlan.Rows.Count > 0)
            {
                planIDs += DBTool.ToString(dtPlan.Rows[0]["ID"]);
                for (int i = 1; i < dtPlan.Rows.Count; i++)
                {
                    planIDs += "," + DBTool.ToString(dtPlan.Rows[i]["ID"]);
                }
            }
            // With no matching plans, the empty task list is returned with status "0000".
            if (planIDs != "")
            {
                // Both branches select tasks created at most 20 minutes before the alarm's release
                // time. DATEDIFF(minute, CreateTime, release) is below 20 for a task created 15
                // minutes earlier, 30 minutes earlier is excluded, and any task created after the
                // release gives a negative value and is included.
                if (!endMissions)
                {
                    //20分钟的时长，与后台发布任务有关系，超过20分钟注销
                    //发布时间,今天开始
                    DateTime todayTime = System.DateTime.Now;
                    // This branch also requires StartTime to fall on a calendar day after today:
                    // DATEDIFF(day, today, StartTime) ≥ 1.
                    DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(
                    "select ID from dbo.CIV_PATROL_TASK where datediff(minute,CreateTime,'{0}')<20 and datediff(day,'{1}',StartTime)>=1 and PlanID in ({2}) ", releaseTime, todayTime, planIDs), out errMsg);
                    // IDs are joined in row order: rows 7, 9, 14 give "7,9,14".
                    if (string.IsNullOrWhiteSpace(errMsg) && dt.Rows.Count > 0)
                    {
                        taskList += DBTool.ToString(dt.Rows[0]["ID"]);
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            taskList += "," + DBTool.ToString(dt.Rows[i]["ID"]);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "2001";
                        errMsg = "EX" + statusCode + "：" + errMsg;
                        return taskList;
                    }                    
                    return taskList;
                }
                else
                {
                    //若已存在为终止预警 则终止
                    DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(
                    "select ID from dbo.CIV_PATROL_TASK where datediff(minute,CreateTime,'{0}')<20 and PlanID in ({1}) ", releaseTime, planIDs), out errMsg);
                    // Without the day condition, tasks of any start date in the 20-minute window
                    // are listed.
                    if (string.IsNullOrWhiteSpace(errMsg) && dt.Rows.Count > 0)
                    {
                        taskList += DBTool.ToString(dt.Rows[0]["ID"]);
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {                            
                            taskList += "," + DBTool.ToString(dt.Rows[i]["ID"]);
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "2001";
                        errMsg = "EX" + statusCode + "：" + errMsg;                        
                        return taskList;
                    }
                }
            }
            return taskList;
        }

        /// <summary>
        /// 获取气象预警列表
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FloodAlarmModel> GetAlarmList(out string statusCode, out string errMsg)
        { 
            statusCode = "0000";
            errMsg = "";
            // Lists the current year's alarms, newest first.
            List<FloodAlarmModel> FloodAlarmList = new List<FloodAlarmModel>();
            string year = DateTime.Now.Year.ToString();
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(
                "select * from 气象预警表 where datepart(year,发布时间)= '{0}' order by 发布时间 desc", year), out errMsg);
            // An empty year or a failed query returns an empty list with status EX0001.
            if(dt!=null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FloodAlarmModel Alarm = new FloodAlarmModel();
                    Alarm.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                    // AlarmIndex numbers rows from 1 in display order, so the newest alarm is 1.
                    Alarm.AlarmIndex = i + 1;
                    Alarm.StartTime = DBTool.ToString(dt.Rows[i]["发布时间"]);
                    Alarm.EndTime = DBTool.ToString(dt.Rows[i]["解除时间"]);
                    // An empty release-end text means the alarm is still active (预警中); any other
                    // value means it was lifted (已解除).
                    if (Alarm.EndTime == "")
                    {
                        Alarm.AlarmState = "预警中";
                    }
                    else
                    {
                        Alarm.AlarmState = "已解除";
                    }
                    Alarm.AlarmLevel = DBTool.ToString(dt.Rows[i]["预警等级"]);                   
                    FloodAlarmList.Add(Alarm);
                }
            }
            else
            {
                statusCode = "EX0001";
                errMsg = "获取预警信息失败";
            }
            return FloodAlarmList;
        }

        /// <summary>
        /// 获取气象预警任务列表
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FloodAlarmPlanModel> GetFloodAlarmMissions(string alarmLevel, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FloodAlarmPlanModel> FloodAlarmList = new List<FloodAlarmPlanModel>();

            string year = DateTime.Now.Year.ToString();

            // Selects active, in-use plans whose fangxunLevel contains the given level, joined to
            // their cycle by CycleID to get the cycle name.
            string sql = "select CIV_PATROL_PLAN.ID as ID,CIV_PATROL_CYCLE.Name as 周期,"
           + "CIV_PATROL_PLAN.Name as Name,FilterNames,UserNames, fangxunLevel"
           + " from CIV_PATROL_CYCLE, CIV_PATROL_PLAN where 1=1 "
           + string.Format("and fangxunLevel like '%{0}%' and CIV_PATROL_PLAN.IsExist = '1' and CIV_PATROL_PLAN.useflag=1 and CIV_PATROL_PLAN.CycleID = CIV_PATROL_CYCLE.ID", EscapeSqlValue(alarmLevel));

            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // An empty result and a failed query are both reported as EX0001 with an empty list.
            if (dt != null && dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    FloodAlarmPlanModel planModel = new FloodAlarmPlanModel();
                    planModel.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                    planModel.PlanName = DBTool.ToString(dt.Rows[i]["Name"]);
                    planModel.PlanContent = DBTool.ToString(dt.Rows[i]["FilterNames"]);
                    planModel.PlanCycle = DBTool.ToString(dt.Rows[i]["周期"]);
                    planModel.PlanManager = DBTool.ToString(dt.Rows[i]["UserNames"]);
                    planModel.AlarmLevel = DBTool.ToString(dt.Rows[i]["fangxunLevel"]);                    
                    FloodAlarmList.Add(planModel);
                }
            }
            else
            {
                statusCode = "EX0001";
                errMsg = "获取预警信息失败";
            }
            return FloodAlarmList;
        }



        /// <summary>
        /// 获取指定业务类型中养护类型匹配的设备台账信息
        /// </summary>
        /// <param name="bizType"></param>
        /// <param name="floodType"></param>
        /// <param name="userId"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<floodInfoModel> GetTaskInfoByBizType(string bizType, string floodType, string userId, out string statusCode, out string errMsg)
        {
            // Collects account rows for several businesses whose maintenance type contains
            // floodType, returning null with status 1001 or 1002 when a step yields nothing.
            statusCode = "0000";
            errMsg = "";

            List<floodInfoModel> floodInfoModelist = new List<floodInfoModel>();
            DateTime currentDay = DateTime.Now;
            // Builds a quoted IN list: "A,B" becomes "'A','B'".
            string typeIndex = string.Join(",", bizType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))));
            // Joins each business's config row to its feedback config, so every result row names
            // the business's account table in 设备台账表.
            string temp = string.Format(@"select * from (SELECT  t1.*, t2.[设备反馈表], t2.[包含字段集],t2.[排除字段集]
                                FROM [设备养护配置表] t1 LEFT JOIN [设备养护反馈配置表] t2 ON t1.[业务名称] = t2.[业务名称] 
                                WHERE t1.[业务名称] in ({0})) t", typeIndex);

            DataTable dtExist = DataBaseHelper.ExecuteDataTable(temp, out errMsg);
            // No config row for any listed business, or an error, returns null with status 1001.
            if (dtExist.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1001";  //未查询到业务名称配置数据
                return null;
            }
            // temp is reused to build one UNION ALL query with one branch per config row. With
            // businesses A and B it reads "select … from TA … union all select … from TB …".
            temp = "";//类型 
            for (int i = 0; i < dtExist.Rows.Count; i++)
            {
                // Only the last branch omits the trailing "union all", so the text ends with a
                // complete SELECT.
                if (i == dtExist.Rows.Count - 1)
                {
                    temp += string.Format(" select ID,GIS编号,GIS图层,业务名称,养护类型,计划养护开始时间,计划养护结束时间,养护周期,养护人,养护人ID,'{2}' as 养护业务名称 from {0} where (是否删除 !=1 or 是否删除 is null) and 养护类型 like '%{1}%' ",
                  dtExist.Rows[i]["设备台账表"].ToString(), EscapeSqlValue(floodType),dtExist.Rows[i]["业务名称"].ToString());
                }
                else
                {
                    temp += string.Format(" select ID,GIS编号,GIS图层,业务名称,养护类型,计划养护开始时间,计划养护结束时间,养护周期,养护人,养护人ID,'{2}' as 养护业务名称 from {0} where (是否删除 !=1 or 是否删除 is null) and 养护类型 like '%{1}%' union all",
                        dtExist.Rows[i]["设备台账表"].ToString(), EscapeSqlValue(floodType), dtExist.Rows[i]["业务名称"].ToString());
                }
            }
            // 内联查询所有具有的业务类型的混合查询
            dtExist = DataBaseHelper.ExecuteDataTable(temp, out errMsg);
            // No matching account row in any table returns null with status 1002.
            if (dtExist.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1002";
                return null;
            }
            foreach (DataRow row in dtExist.Rows)
            {
                floodInfoModel tableInfo = new floodInfoModel();
                // 养护业务名称 is the literal business name each branch added, telling rows from
                // different tables apart.
                tableInfo.BizName = row["养护业务名称"].ToString();//养护业务
                tableInfo.GisCode = row["GIS编号"].ToString();
                tableInfo.GisLayer = row["GIS图层"].ToString();
                tableInfo.ID = row["ID"].ToString();
                tableInfo.PlanEndTime = row["计划养护结束时间"].ToString();//终止时间
                tableInfo.PlanName = row["养护类型"].ToString();
                tableInfo.PlanUser = row["养护人"].ToString();
                tableInfo.PlanPeriod = row["养护周期"].ToString(); //"周期月份:5"
                tableInfo.PlanStartTime = row["计划养护开始时间"].ToString();//起始时间
                tableInfo.PlanUserID = row["养护人ID"].ToString();
                floodInfoModelist.Add(tableInfo);
            }
            return floodInfoModelist;
        }

        #region 一键生成月度任务
        /// <summary>
        /// 生成月度任务
        /// </summary>
        /// <param name="data">台账信息，类似于“监测分析：a1,a2,a3|调压站：a4,a5”</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>任务ID列表</returns>
        public List<List<string>> CreateMultPlanInfo(string data, string keepType,out string statusCode, out string errMsg)
        {
            // Parses "business:id1,id2|business2:id3" input and creates one tentative maintenance
            // task per listed account row. It returns each task's ID list; any failure returns
            // null and drops the lists already built.
            statusCode = "0000";
            errMsg = "";

            List<List<string>> taskIDList = new List<List<string>>();
            DateTime currentDay = DateTime.Now;


            //先查询设备台账
            string[] typeList = data.Split('|');

            // Segments are processed in input order, so tasks for earlier businesses may already
            // be saved when a later segment fails.
            for (int i = 0; i < typeList.Length; i++)
            {
                // 业务名称:a1,a2,a3
                string bizType = typeList[i].Split(':')[0];
                // The business config row gives both the account table and, further down, the task
                // table whose audit state gets updated.
                DataTable dtType = DataBaseHelper.ExecuteDataTable(string.Format(@"select * from 设备养护配置表 where 业务名称 = '{0}'", EscapeSqlValue(bizType)), out errMsg);
                if (dtType.Rows.Count < 1 || errMsg != "")
                {
                    statusCode = "1005";                    
                    return null;
                }
                string tableName = DBTool.ToString(dtType.Rows[0]["设备台账表"]);
                if (string.IsNullOrWhiteSpace(tableName) || errMsg != "")
                {
                    statusCode = "1001"; //未查询到业务名称配置数据
                    return null;
                }
                //a1,a2,a3
                string typeIndex = string.Join(",", typeList[i].Split(':')[1].Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))));
                // IDs are quoted and escaped into an IN list; the table name comes from the config
                // row. Zero rows returns null with status 1002.
                DataTable dtTableName = DataBaseHelper.ExecuteDataTable(string.Format(
                    @"select * from {0} where ID in ({1})", tableName, typeIndex), out errMsg);
                if (dtTableName.Rows.Count < 1 || errMsg != "")
                {
                    statusCode = "1002"; // EX1002：查询相关台账表失败
                    return null;
                }
                foreach (DataRow row in dtTableName.Rows)
                {
                    // Each account row becomes a TentativeScheduleTask carrying its planned start
                    // and end, GIS code, ID, maintainer names and the requested keepType.
                    TentativeScheduleTask thisTablePlan = new TentativeScheduleTask();

                    thisTablePlan.bizType = bizType;
                    //台账计划起始日期/开始时间                    
                    thisTablePlan.dateFrom = row["计划养护开始时间"].ToString();
                    //终止日期                   
                    thisTablePlan.dateEnd = row["计划养护结束时间"].ToString();

                    //设置养护的类型是临时或者月度
                    thisTablePlan.keepType = keepType;

                    thisTablePlan.gisCode = row["GIS编号"].ToString();
                    thisTablePlan.ID = row["ID"].ToString();
                    thisTablePlan.userName = row["养护人"].ToString();

                    //查询养护人ID
                    {
                        // 养护人 may hold several comma-separated names. Each is quoted into an IN
                        // list to find the matching user IDs.
                        string userIdIndex = string.Join(",", thisTablePlan.userName.Split(',').Select(a => string.Format("'{0}'", a)));
                        DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(@"select 用户ID from FLOW_USERS where 名称 in ({0})", userIdIndex), out errMsg);
                        if (dt.Rows.Count < 1 || errMsg != "")
                        {
                            statusCode = "1004";
                            errMsg = "养护人不存在或者为空！";
                            return null;
                        }
                        string strList = "";
                        foreach (DataRow dr in dt.Rows)
                        {
                            strList += dr["用户ID"].ToString() + ",";
                        }
                        // The IDs are joined in the order the query returns them, which need not
                        // follow the order of the names. A name with no user row is simply missing
                        // from the list.
                        thisTablePlan.userID = strList.Trim(',');
                    }


                    List<string> taskIDCur = new List<string>();
                    // MultiTentativeInfoSave stores the task and returns its IDs. Its status and
                    // message are overwritten by the next query, and only the first ID is used to
                    // find the task row.
                    taskIDCur = new EquipmentMaintenance().MultiTentativeInfoSave(thisTablePlan, out statusCode, out errMsg);

                    // 修改任务审核状态为已分派
                    if (DataBaseHelper.ExecuteNonQuery(
                        string.Format(@"update {0} set 审核状态 = '已分派' where 任务编号 = '{1}'",
                        DBTool.ToString(dtType.Rows[0]["设备任务表"]), taskIDCur[0]), out errMsg) < 1 || errMsg != "")
                    {                        
                        statusCode = "1006";
                        errMsg = "修改任务审核状态失败！";
                        return null;
                    }
                    // The task's audit state was set to 已分派; fewer than one updated row returns
                    // null with status 1006.
                    taskIDList.Add(taskIDCur);
                }               
            }
            return taskIDList;
        }
        #endregion


        /// <summary>
        /// 预警统计
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="monthFrom">月份起始，</param>
        /// <param name="monthTo">月份终止</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<AlertStatistics> GetAlertStatisticsByYear(string year, string monthFrom,string monthTo,out string statusCode, out string errMsg)
        {
            // Counts alarms per level and month for one year, returning one entry per level with
            // its month counts.
            statusCode = "0000";
            errMsg = "";
            List<AlertStatistics> statisticsList = new List<AlertStatistics>();

            // A missing year defaults to the current year.
            if (string.IsNullOrEmpty(year))
            {
                year = DateTime.Now.Year.ToString();       
            }

            // Missing months default to the range 5 through 10.
            if (string.IsNullOrEmpty(monthFrom))
            {
                monthFrom = "5";
            }

            if (string.IsNullOrEmpty(monthTo))
            {
                monthTo = "10";
            }
            // Months are inserted unquoted and the year is escaped. Rows are grouped by level and
            // month and sorted by month.
            DataTable dt = DataBaseHelper.ExecuteDataTable(string.Format(
              @"select 预警等级, datepart(MONTH,发布时间) month, COUNT(预警等级) alertCount
                from [dbo].[气象预警表] 
                where datepart(year,发布时间)= '{0}' and datepart(MONTH,发布时间) >= {1} and datepart(MONTH,发布时间) <= {2} 
                group by 预警等级,  datepart(MONTH,发布时间) order by datepart(MONTH,发布时间)",
                EscapeSqlValue(year), monthFrom, monthTo), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return statisticsList;
            }
            
            // levelList runs in step with statisticsList: index i in one names the level of entry
            // i in the other.
            List<string> levelList = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                string alarmLevel=DBTool.ToString(row["预警等级"]);

                AlertStatisticsItem itemInfo = new AlertStatisticsItem();
                itemInfo.month = DBTool.ToInt(row["month"]);
                itemInfo.count = DBTool.ToInt(row["alertCount"]);

                // 找一下是否有相同的预警等级，有则插入；没有重新构造一个新对象
                int offset = levelList.IndexOf(alarmLevel);
                // A level seen before adds a month item to its entry; a new level gets a new
                // entry. Rows (A,5,2), (B,5,1), (A,6,3) give A with [5:2, 6:3] and B with [5:1].
                if (offset >= 0)
                {
                    statisticsList[offset].statisticsList.Add(itemInfo);
                }
                else
                {
                    levelList.Add(alarmLevel);
                    AlertStatistics thisObj = new AlertStatistics();
                    thisObj.alertLevel=alarmLevel;
                    thisObj.statisticsList = new List<AlertStatisticsItem>();
                    thisObj.statisticsList.Add(itemInfo);
                    statisticsList.Add(thisObj);
                }               
            }            
            return statisticsList;
        }

        #region 巡查-井水位
        /// <summary>
        /// Returns the latest well water-level reading per GIS code as map features. A failed or
        /// empty query yields an empty list.
        /// </summary>
        public List<Feature> GetInspectionWellInfo()
        {
            List<Feature> FeatureList = new List<Feature>();
            var dataTable = new System.Data.DataTable();
            // NOT EXISTS keeps a row only when no row with the same GIS code has a later 监测日期. Two
            // readings sharing the latest date both appear.
            string sql = "select t.* from [井水位定期检查记录表]t where not exists(select 1 from [井水位定期检查记录表] b where b.GIS编号 = t.GIS编号 and b.监测日期 > t.监测日期) order by t.GIS编号";

            string curErr = "";
            dataTable = DataBaseHelper.ExecuteDataTable(sql, out curErr);
            if (dataTable == null || curErr != "" || dataTable.Rows.Count < 1)
            {
                return FeatureList;
            }
            for (int j = 0; j < dataTable.Rows.Count; j++)
            {
                Feature curFeature = new Feature();
                curFeature.attributes = new Dictionary<string, object>();
                curFeature.attributes.Add("GIS编号", dataTable.Rows[j]["GIS编号"].ToString());
                curFeature.attributes.Add("水位", dataTable.Rows[j]["水位"].ToString());
                curFeature.attributes.Add("监测日期", dataTable.Rows[j]["监测日期"].ToString());

                // GIS坐标 must be "x,y"; text with fewer parts or non-numeric parts throws, and
                // nothing here catches it.
                string[] jwd = dataTable.Rows[j]["GIS坐标"].ToString().Split(',');
                CityServer.DataTypes.MapPoint curPoint = new MapPoint();
                curPoint.x = Convert.ToDouble(jwd[0].ToString());
                curPoint.y = Convert.ToDouble(jwd[1].ToString());

                curFeature.geometry = curPoint;
                FeatureList.Add(curFeature);
            }
            return FeatureList;
        }
        #endregion

        #region 建设工地信息
        /// <summary>
        /// 根据事件编号获取建设工地信息
        /// </summary>
        /// <param name="Caseno">事件编号</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<JsgdInfo> GetJsgdInfoByCaseno(string Caseno, out string statusCode, out string errMsg)
        {
            List<JsgdInfo> jsgdInfoList = new List<JsgdInfo>();
            statusCode = "0000";
            errMsg = "";
            // The caller's event number is first turned into a case number through 工单流程状态表; the
            // case table and the event table are then queried separately.
            string caseNo = Convert.ToString(DataBaseHelper.ExecuteScalar("select 工单编号 from 工单流程状态表 where 事件编号='" + EscapeSqlValue(Caseno) + "'", out errMsg));
            DataTable dtEvent = new DataTable();
            DataTable dtCase = new DataTable();
            // Site name and contractor come from the case row; site type and place come from the
            // event row. Missing either row gives EX0001 and an empty list.
            dtCase = DataBaseHelper.ExecuteDataTable("select  工单编号,工地名称,施工单位,施工单位联系人 from 建设工地工单表 where 工单编号='" + EscapeSqlValue(caseNo) + "'", out errMsg);
            if (dtCase == null || errMsg != "" || dtCase.Rows.Count < 1)
            {
                statusCode = "EX0001";
                errMsg = "获取建设工地信息失败";
                return jsgdInfoList;
            }
            dtEvent = DataBaseHelper.ExecuteDataTable("select  工单编号,工地类别,工地地点 from 建设工地事件表 where 事件编号='" + EscapeSqlValue(Caseno) + "'", out errMsg);
            if (dtEvent == null || errMsg != "" || dtEvent.Rows.Count < 1)
            {
                statusCode = "EX0001";
                errMsg = "获取建设工地信息失败";
                return jsgdInfoList;
            }
            // Only the first row of each table is used, so the list holds one entry.
            JsgdInfo jsgdInfo = new JsgdInfo();
            jsgdInfo.GdName = DBTool.ToString(dtCase.Rows[0]["工地名称"]);
            jsgdInfo.GdType = DBTool.ToString(dtEvent.Rows[0]["工地类别"]);
            jsgdInfo.GdPlace = DBTool.ToString(dtEvent.Rows[0]["工地地点"]);
            jsgdInfo.FixDepart = DBTool.ToString(dtCase.Rows[0]["施工单位"]);
            jsgdInfo.Fixer = DBTool.ToString(dtCase.Rows[0]["施工单位联系人"]);
            jsgdInfoList.Add(jsgdInfo);
            return jsgdInfoList;
        }

        /// <summary>
        /// 同步建设工地关键点数据到GIS
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> SyncSitekeyDataToGIS(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<string> resultList = new List<string>();
            // Failures are only tracked by these two flags and by log entries, and show up in the
            // final status. The returned list stays empty on every path.
            bool hasCatchError = false;
            bool hasServerError = false;
            bool isAllReset = false;
            // Reads the map service named by the MapServerName app setting; a null result gives
            // status 0010.
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(ConfigurationManager.AppSettings["MapServerName"].ToString());
            if (mapService == null)
            {
                statusCode = "0010";
                errMsg = "获取MapServiceInfo失败，请检查配置文件WebServiceName是否正确!";
                return resultList;
            }
            int layerID = 0;
            // The layer ID of the site key point layer is needed both to add features and to batch
            // delete them. An ID below 1 gives status 0011.
            layerID = mapService.GetLayerDetails("工地关键点").id;
            if (layerID < 1)
            {
                statusCode = "0011";
                errMsg = "获取工地关键点图层ID失败，请确认改图层已经在GIS服务器中发布!";
                return resultList;
            }
            // Loads every case joined to its site event whose status is present, not blank and not
            // 无效, ordered by case number.
            string sql = "SELECT a.工单编号 编号,a.档案编号,a.位置,a.施工单位,a.施工单位联系人,a.施工单位联系人电话,b.工地名称,b.工地类别,b.工地地点,b.坐标位置,b.事件状态 FROM 建设工地工单表 a INNER JOIN 建设工地事件表 b ON a.工单编号 = b.工单编号 and(b.事件状态 is not null  and LTRIM(RTRIM(b.事件状态)) <> '' and b.事件状态 != '无效') ORDER BY a.工单编号";
            DataTable dtSite = new DataTable();
            dtSite = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dtSite == null || errMsg != "" || dtSite.Rows.Count < 1)
            {
                statusCode = "0001";
                errMsg = "获取建设工地信息失败!";
                return resultList;
            }
            string gdbConnection = ConnectionStringManager.GDBConnectionString;
            // The GIS database name is the text between the first pair of single quotes in its
            // connection string; a string with ...'abc'... gives "abc".
            string gdbName = gdbConnection.Split('\'')[1];
            string classErr;
            // The feature class ID for the key point layer comes from MPDB_FCLS; it names the
            // attribute table checked and edited below.
            object classID = DataBaseHelper.ExecuteScalar(string.Format("select FClsID from [{0}].[MPDB_FCLS] where Name = '{1}'", gdbName, "工地关键点"), gdbConnection, out classErr);
            if (DBTool.ToInt(classID) <= 0)
            {
                statusCode = "0101";
                errMsg = "无法连接到对应的工地关键点图层!";
                return resultList;
            }
            // For class ID 15 the attribute table is dbo.MA15.
            string attTable = "dbo.MA" + classID;
            // Every key point is first set to 已处理. The loop then restores each site's real status,
            // so at the end only points whose site is already done or no longer listed keep 已处理
            // and get deleted.
            string resetErr;
            // 先将所有关键点置为已处理，后续按工地状态恢复
            if (DataBaseHelper.ExecuteNonQuery(string.Format("update {0} set 事件状态 = '已处理'", attTable), gdbConnection, out resetErr) > 0)
            {
                // isAllReset is set only when the reset changed at least one row, which lets
                // existing points be rewritten below.
                isAllReset = true;
            }
            GisSeverClient client = new GisSeverClient();
            client.InitWebSvr(mapService.GetGISServerIP(), mapService.GetGISServerPort(), "", false);
            foreach (DataRow row in dtSite.Rows)
            {
                string code = DBTool.ToString(row["编号"]);
                string countErr;
                // Points are matched to sites by 编号, which holds the case number from the site
                // query.
                if (DBTool.ToInt(DataBaseHelper.ExecuteScalar(string.Format("select count(*) from {0} where 编号 = '{1}'", attTable, code), gdbConnection, out countErr)) > 0)
                {
                    // If the reset touched no rows, a point is rewritten only when its site status
                    // is not 已处理.
                    if (isAllReset || DBTool.ToString(row["事件状态"]) != "已处理")
                    {
                        string updateSql = string.Format("update  {0} set 事件状态 = '{1}' where 编号 = '{2}' ", attTable, DBTool.ToString(row["事件状态"]), code);
                        string updateErr;
                        // A failed update is logged with its SQL and the loop continues with the
                        // next site.
                        if (DataBaseHelper.ExecuteNonQuery(updateSql, gdbConnection, out updateErr) < 0)
                        {
                            LogSqlErrlog(updateErr, updateSql);
                        }
                    }
                }
                else
                {
                    // Sites without a point are added to the GIS layer through the server's
                    // add-entity operation.
                    try
                    {
                        string position = DBTool.ToString(row["坐标位置"]);
                        string fieldKeys = "编号,档案编号,工地名称,工地地点,工地类别,位置,事件状态,施工单位,施工单位联系人,施工单位联系人电话";
                        // Values are joined with commas in the same order as fieldKeys, so each
                        // value lines up with its key by position.
                        string fieldValues = DBTool.ToString(row["编号"]) + "," + DBTool.ToString(row["档案编号"]) + "," + DBTool.ToString(row["工地名称"]) + "," + DBTool.ToString(row["工地地点"]) + "," + DBTool.ToString(row["工地类别"]) + "," + DBTool.ToString(row["位置"]) + "," + DBTool.ToString(row["事件状态"]) + "," + DBTool.ToString(row["施工单位"]) + "," + DBTool.ToString(row["施工单位联系人"]) + "," + DBTool.ToString(row["施工单位联系人电话"]);
                        PwEditOper editOper = new PwEditOper();
                        ((BaseSerialOper)editOper).opName = "GVP_EditOper.AddEntity";
                        ((BaseSerialOper)editOper).mapName = mapService.mapName;
                        editOper.layerID = layerID;
                        editOper.addnew = true;
                        editOper.geomID = "";
                        editOper.fieldkey = fieldKeys;
                        editOper.fieldvalue = fieldValues;
                        ((BaseSerialOper)editOper).log = "";
                        // A site with no position is not sent to the server at all.
                        if (!string.IsNullOrEmpty(position))
                        {
                            D_Dot dot = new D_Dot();
                            string[] xy = position.Split(',');
                            dot.x = double.Parse(xy[0]);
                            dot.y = double.Parse(xy[1]);
                            List<D_Dot> dots = new List<D_Dot>();
                            dots.Add(dot);
                            editOper.nXYLen = dots.Count;
                            editOper.pXY = dots;
                            BaseResultInfo resultInfo = new BaseResultInfo();
                            try
                            {
                                // A request exception is logged and the loop continues with the
                                // next site.
                                resultInfo = client.SendRequest((BaseSerialOper)editOper);
                            }
                            catch (Exception ex)
                            {
                                LogCatchErrlog(ex.Source, ex.Message);
                                continue;
                            }
                            // An ErrFlag other than 1 marks a server-side failure; the loop still
                            // continues.
                            if (resultInfo.ErrFlag != 1)
                            {
                                hasServerError = true;
                                LogGSRErrlog("GIS服务器返回出错!");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        hasCatchError = true;
                        LogCatchErrlog(ex.Source, ex.Message);
                    }
                }
            }
            // FOR XML PATH joins the OIDs of points still marked 已处理 into one string such as
            // "3,8,12,".
            string oidSql = "select  CONVERT(VARCHAR, OID) + ',' FROM " + attTable + " where 事件状态 = '已处理' FOR XML PATH('')";
            string oids = Convert.ToString(DataBaseHelper.ExecuteScalar(oidSql, gdbConnection, out errMsg));
            if (string.IsNullOrEmpty(oids) || errMsg != "")
            {
                LogSqlErrlog(errMsg, oidSql);
            }
            else
            {
                PwBatchDelOper delOper = new PwBatchDelOper();
                ((BaseSerialOper)delOper).opName = "GVP_EditOper.BatchDel";
                ((BaseSerialOper)delOper).mapName = mapService.mapName;
                // The batch delete takes "layerID:oid list" without the trailing comma, e.g.
                // "7:3,8,12".
                delOper.delDataInfo = layerID + ":" + oids.Substring(0, oids.Length - 1);
                try
                {
                    client.SendRequest((BaseSerialOper)delOper);
                }
                catch (Exception ex)
                {
                    hasCatchError = true;
                    LogCatchErrlog(ex.Source, ex.Message);
                }
            }
            // Any caught or server error is reported as status 0100. Both branches return the same
            // empty list.
            if (hasCatchError || hasServerError)
            {
                statusCode = "0100";
                errMsg = "同步数据过程中部分数据同步失败,详情请查看服务日志!";
                return resultList;
            }
            return resultList;
        }
        #endregion

        #region 错误日志
        /// <summary>
        /// Logs a failed SQL statement with its error. StackTrace frame 1 is the calling method, so
        /// the entry names the method that called this logger.
        /// </summary>
        public void LogSqlErrlog(string errMsg, string strSql)
        {
            string callerName = "?";
            try
            {
                // Reading the stack frame may fail; the name then stays "?" and logging still goes
                // ahead.
                callerName = new StackTrace().GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }
            string message = "SQL ERROR | 调用函数 : " + callerName + " | 错误信息 : " + errMsg + " | SQL语句：" + strSql;
            Logger.Append(DateTime.Now, "ExecuteNonQuery", CityServer.Lawer.Utils.GetOperationDllName(), 0, "error", message, CityServer.Lawer.Utils.GetClientIP());
        }

        /// <summary>
        /// Logs an exception's source and message under the same "SQL ERROR" prefix and category as
        /// the SQL logger.
        /// </summary>
        public void LogCatchErrlog(string Source, string errMsg)
        {
            string callerName = "?";
            try
            {
                callerName = new StackTrace().GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }
            string message = "SQL ERROR | 调用函数 : " + callerName + " | 异常位置 : " + Source + " | 错误信息 : " + errMsg;
            Logger.Append(DateTime.Now, "ExecuteNonQuery", CityServer.Lawer.Utils.GetOperationDllName(), 0, "error", message, CityServer.Lawer.Utils.GetClientIP());
        }

        /// <summary>
        /// Logs a GIS server error message with the caller's name and no SQL text.
        /// </summary>
        public void LogGSRErrlog(string errMsg)
        {
            string callerName = "?";
            try
            {
                callerName = new StackTrace().GetFrame(1).GetMethod().Name;
            }
            catch
            {
            }
            string message = "SQL ERROR | 调用函数 : " + callerName + " | 错误信息 : " + errMsg;
            Logger.Append(DateTime.Now, "ExecuteNonQuery", CityServer.Lawer.Utils.GetOperationDllName(), 0, "error", message, CityServer.Lawer.Utils.GetClientIP());
        }
        #endregion

        #region 养护区域
        /// <summary>
        /// 获取用户所属站点下的业务养护区域
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<BizArea> GetBizAreas(string userID, string bizName, string station, out string statusCode, out string errMsg)
        {
            // Returns the named areas of a business that lie in any station of the given user,
            // each area name at most once.
            List<BizArea> bizAreaList = new List<BizArea>();
            errMsg = "";
            statusCode = "0000";
            // Several meter business names share the areas of 工商户安检, and 检查下井养护 uses those of
            // 检查井养护, so the names are mapped before filtering.
            if (bizName == "工商户表具养护" || bizName == "工商户表具" || bizName == "工商户表具台账")
            {
                bizName = "工商户安检";
            }
            if (bizName == "检查下井养护")
            {
                bizName = "检查井养护";
            }
            string condition = "";
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                condition += string.Format(" and 业务名称='{0}'", EscapeSqlValue(bizName));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station filter matches station lists stored with surrounding commas, e.g.
                // ",站点_A,站点_B,".
                condition += string.Format(" and 站点 like ',%{0}%,'", EscapeSqlValue(station));
            }
            string sql = string.Format(@"select t1.* from 设备养护区域表 t1 where IsExist = 1 
                            {0} order by 区域名称", condition);
            try
            {
                DataTable dtArea = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                if (dtArea == null || errMsg != "")
                {
                    statusCode = "1004";
                    return bizAreaList;
                }
                // Finds the user's level-1 groups whose names contain "站点_"; [_] is a literal
                // underscore in LIKE.
                DataTable dtStation = DataBaseHelper.ExecuteDataTable(string.Format(@"
                        select
	                        groups.名称
                        from
	                        flow_users users,
	                        flow_user_role roles,
	                        flow_groups groups
                        where
	                        users.用户id = roles.用户id
                        and roles.机构id = groups.机构id
                        and groups.级别 = 1
                        and users.用户id = '{0}'
                        and groups.名称 like '%站点[_]%'", EscapeSqlValue(userID)), out errMsg);
                // A user with no station group gets status 1004 and no areas.
                if (dtStation.Rows.Count == 0 || errMsg != "")
                {
                    statusCode = "1004";
                    return bizAreaList;
                }
                foreach (DataRow row in dtArea.Rows)
                {
                    BizArea bizArea = new BizArea();
                    string areaName = row["区域名称"].ToString();
                    string geometry = row["区域坐标"].ToString();
                    string stations = row["站点"].ToString();
                    foreach (DataRow stationRow in dtStation.Rows)
                    {
                        string stationName = stationRow["名称"].ToString();
                        // An area qualifies when its station text contains any of the user's
                        // station names, found by substring.
                        if (!string.IsNullOrWhiteSpace(areaName) && stations.Contains(stationName))
                        {
                            // If the area is already listed, the station loop stops, so the area
                            // is not added twice.
                            if (bizAreaList.Exists(a => a.areaName == areaName))
                            {
                                break;
                            }
                            bizArea.areaName = areaName;
                            bizArea.geometry = geometry;
                            bizAreaList.Add(bizArea);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions only set errMsg; statusCode keeps its value and the areas collected
                // so far are returned.
                errMsg = ex.Message;
            }
            return bizAreaList;
        }
        #endregion

        #region 事件总览
        /// <summary>
        /// 分页获取事件总览列表
        /// </summary>
        public List<PolicePointInfo> GetEventOverviewWithPagingForPoliceEvent(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists reported events from all configured event tables, optionally paged, with the
            // undertaker text and summary columns turned into display fields.
            totalNum = 0;
            string sql = "";
            // The count uses the unpaged main query, so totalNum counts all filtered events.
            string countSql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            totalNum = DataBaseHelper.GetRecordCount(countSql, out errMsg);
            // pageSize 10 and pageNum 2 give the range 11 to 21; paging needs both values positive
            // and sortFields set.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, sortFields, startNum, endNum, direction);
            }
            else
            {
                sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, "", 0, 0, "");
            }
            // A failed query returns null with status 1004.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<PolicePointInfo> eventList = new List<PolicePointInfo>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                PolicePointInfo pointInfo = new PolicePointInfo();
                pointInfo.ID = DBTool.ToInt(row["ID"]);
                pointInfo.EventName = row["事件名称"].ToString();
                pointInfo.EventCode = row["事件编号"].ToString();
                // Whether the event has linked cases comes from EventMethod, one call per row.
                pointInfo.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(pointInfo.EventCode);
                pointInfo.EventState = row["事件状态"].ToString();
                pointInfo.ReporterName = row["上报人名称"].ToString();
                pointInfo.ReporterDepart = row["上报人部门"].ToString();
                pointInfo.ReportStation = row["上报站点"].ToString().Trim(',');
                pointInfo.DealStation = row["处理站点"].ToString();
                pointInfo.DealInfo = row["承办人信息"].ToString();
                pointInfo.BizCode = row["业务编码"].ToString();
                pointInfo.BusinessType = row["业务类型"].ToString();
                pointInfo.EventMainTable = row["事件主表"].ToString();
                pointInfo.FieldGroup = row["字段集"].ToString();
                pointInfo.SummaryField = row["摘要字段"].ToString();
                pointInfo.IsCreate = row["是否发起"].ToString();
                pointInfo.IsReport = row["是否上报"].ToString();
                pointInfo.UpdateState = row["更新状态"].ToString().Trim(',');
                pointInfo.XY = row["坐标位置"].ToString().Trim(',');
                pointInfo.事发地址 = row["事发地址"].ToString();
                // Empty water area, depth or duration values default to "0".
                pointInfo.积水面积 = row["积水面积"].ToString() == "" ? "0" : row["积水面积"].ToString();
                pointInfo.积水深度 = row["积水深度"].ToString() == "" ? "0" : row["积水深度"].ToString();
                pointInfo.积水时长 = row["积水时长"].ToString() == "" ? "0" : row["积水时长"].ToString();
                // Coordinates are kept only when they contain "rings" or are exactly one "x,y"
                // pair; anything else becomes empty.
                if (!pointInfo.XY.Contains("rings") && pointInfo.XY.Split(',').Length != 2)
                {
                    pointInfo.XY = "";
                }
                pointInfo.UpdateTime = DBTool.ToDateString(row["更新时间"]);
                pointInfo.ReportTime = DBTool.ToDateString(row["上报时间"]);
                pointInfo.RelateEvents = DBTool.ToString(row["关联事件"]);
                pointInfo.RelateFields = DBTool.ToString(row["关联字段集"]);
                // The summary names come from EventMethod for the event's business and name;
                // column 摘要j holds the value of name j.
                string[] summaryNames = EventMethod.GetSummaryFieldName(pointInfo.BusinessType, pointInfo.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryNames.Length; j++)
                {
                    pointInfo.Summary += row["摘要" + j].ToString() + ",";
                    pointInfo.SummaryDetail += summaryNames[j] + "：" + row["摘要" + j].ToString() + "&emsp;";
                }
                pointInfo.Summary = pointInfo.Summary.Trim(',');
                // Each detail part ends with the six-character "&emsp;" separator; the last one is
                // removed. Names [A,B] with values [1,2] give Summary "1,2" and SummaryDetail
                // "A：1&emsp;B：2".
                int lastIndex = pointInfo.SummaryDetail.Trim().LastIndexOf('&');
                if (lastIndex >= 0 && pointInfo.SummaryDetail.Trim().Substring(lastIndex).Length == 6)
                {
                    pointInfo.SummaryDetail = pointInfo.SummaryDetail.Remove(lastIndex).Trim();
                }
                eventList.Add(pointInfo);
            }
            // statusCode is first set here on success, and errMsg is cleared, so a message left by
            // GetRecordCount does not reach the caller.
            statusCode = "0000";
            errMsg = "";
            return eventList;
        }

        /// <summary>
        /// 获取事件总览查询语句（含承办人信息，可分页）
        /// </summary>
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // Builds the main event query, pages it when a range is given, and left-joins each
            // event's undertaker text.
            string sql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned events (是否置顶 = 1) sort before all others, ahead of the caller's sort
                // fields.
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }
            // Produces one row per event number from open work orders (是否结束 = 0). The text lists
            // each flow name followed by its undertakers, as "flowName： a b； ", built with nested
            // FOR XML PATH.
            string undertakeSql = @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ";
            // The same undertaker text is exposed as both 承办人信息 and 处理人信息; events with no open
            // work order get null.
            sql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", sql, undertakeSql);
            return sql;
        }

        /// <summary>
        /// 获取事件总览主查询语句
        /// </summary>
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // Starts from the event configs that are reported (是否上报 = 1), filtered by event name
            // and system type.
            string sql = @"select t3.* from 工单事件配置表 t3 where 
                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and 
                            t3.是否上报 = 1";
            if (!string.IsNullOrEmpty(eventName))
            {
                // Event names become a quoted IN list: "A,B" gives ('A','B').
                sql += " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Both business and inspection systems exclude configs whose permission text
                // contains ",工程管理"; any other system type requires ",<type>" in that text.
                switch (sysType)
                {
                    case "业务系统":
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }
            string errInfo = "";
            DataTable dtConfig = DataBaseHelper.ExecuteDataTable(sql, out errInfo);
            // With no matching config the method returns an empty string.
            if (dtConfig == null || dtConfig.Rows.Count == 0)
            {
                return "";
            }
            // Every UNION ALL branch must have the same columns, so each gets as many summary
            // columns as the largest summary field list. Configs with 2 and 3 fields give 摘要0 to
            // 摘要2, and the shorter one fills 摘要2 with ''.
            int maxSummaryCount = 0;
            foreach (DataRow row in dtConfig.Rows)
            {
                maxSummaryCount = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxSummaryCount);
            }
            // {0} after 事件编号 is a placeholder for the three extra columns, filled separately for
            // each table.
            string selectSql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除,事发地址,积水面积,积水深度,积水时长";
            sql = selectSql;
            for (int i = 0; i < dtConfig.Rows.Count; i++)
            {
                DataRow config = dtConfig.Rows[i];
                string[] summaryFields = config["摘要字段"].ToString().Split(',');
                // Joins the field config with information_schema to learn each summary field's SQL
                // type in this event table.
                string fieldSql = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", config["事件主表"].ToString());
                if (summaryFields.Length != 0)
                {
                    fieldSql += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dtFields = DataBaseHelper.ExecuteDataTable(fieldSql, out errInfo);
                for (int j = 0; j < maxSummaryCount; j++)
                {
                    bool found = false;
                    // A missing or empty summary field position becomes an empty literal column.
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dtFields.Rows.Count; k++)
                        {
                            if (dtFields.Rows[k]["字段名"].ToString().Equals(summaryFields[j]))
                            {
                                // Date and datetime fields use CONVERT style 20, giving
                                // "yyyy-mm-dd hh:mi:ss"; other types are converted to text as they
                                // are.
                                if (dtFields.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtFields.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryFields[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryFields[j] + ") as 摘要" + j;
                                }
                                found = true;
                                break;
                            }
                        }
                        // A summary field that is not in the field config or table schema also
                        // becomes ''.
                        if (!found)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }
                string extraFields = "";
                // 路径位置, 区域位置 and 工单号 are selected when the table has them; otherwise empty
                // literals keep the column list the same across branches.
                foreach (string column in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    string existErr;
                    if (DataBaseHelper.ExistColumn(Convert.ToString(config["事件主表"]), column, out existErr))
                    {
                        extraFields += "," + column;
                    }
                    else
                    {
                        extraFields += ",'' as " + column;
                    }
                }
                // Earlier branches no longer contain {0}, so formatting the whole string fills
                // only the branch just added.
                sql = string.Format(sql, extraFields);
                sql += " from " + config["事件主表"].ToString() + " where 事件名称 = '" + config["事件名称"].ToString() + "'";
                // Every branch except the last is followed by "union all" and a fresh copy of the
                // select list with its {0} placeholder.
                if (i + 1 < dtConfig.Rows.Count)
                {
                    sql += " union all " + selectSql;
                }
            }
            // The link columns are read from the config table when it has 关联事件; otherwise empty
            // literals keep the result shape.
            string relateFields = "'' as 关联事件,'' as 关联字段集";
            if (dtConfig.Columns.Contains("关联事件"))
            {
                relateFields = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Wraps the union, joins each row back to its config by event name, and exposes 事件状态2
            // as 事件状态 so the filters below can use it.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + relateFields + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Free text is matched against event number, reporter name, department and every
                // summary column 摘要0 to 摘要n.
                string infoCondition = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < maxSummaryCount; i++)
                {
                    infoCondition += " or 摘要" + i + " like '%{0}%'";
                }
                infoCondition += ")";
                sql += string.Format(infoCondition, EscapeSqlValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql += " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += " and 上报人名称 = '" + EscapeSqlValue(reporter) + "'";
            }
            // The date filter applies only when both ends are given.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += " and 上报时间 >= '" + EscapeSqlValue(dateFrom) + "' and 上报时间 <= '" + EscapeSqlValue(dateTo) + "'";
            }
            // Soft-deleted events (是否删除 = 1) are always excluded.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
        #endregion

        #region 排水事件
        /// <summary>
        /// Runs a network blockage analysis on the GIS server and parses its text result into a
        /// count and groups of layer/element pairs.
        /// </summary>
        public BlockageAnalysis BlockageAnalysis(string mapServerName, string strNetName, out string statusCode, out string errMsg)
        {
            MapServiceInfo mapService = GISServerK9ClientUtils.GetMapServiceInfoByName(mapServerName);
            NetBlockAnlyClient client = new NetBlockAnlyClient(mapService.GetGISServerIP(), mapService.GetGISServerPort());

            errMsg = "";
            statusCode = "";
            BlockageAnalysis blockAnalysis = new BlockageAnalysis();

            try
            {
                string result = client.GetNetBlockAnlyClient(mapService.mapName, strNetName);
                if (!string.IsNullOrEmpty(result))
                {
                    // The result has the form "count#group|group", where each group is
                    // "layer:id;layer:id". "2#3:10;3:11|5:7" gives count "2" and groups [3/10,
                    // 3/11] and [5/7].
                    string[] _results = result.Split('#');

                    blockAnalysis.count = _results[0];

                    // Empty groups between "|" separators are skipped.
                    string[] _resultNet = _results[1].Split('|');
                    for (int i = 0; i < _resultNet.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(_resultNet[i]))
                        {
                            List<Layer> layerList = new List<Layer>();
                            string[] _layerIndexs = _resultNet[i].Split(';');
                            for (int j = 0; j < _layerIndexs.Length; j++)
                            {
                                if (!string.IsNullOrEmpty(_layerIndexs[j]))
                                {
                                    // Each item is split at ':' into layerID and noid; an item
                                    // without ':' throws and is reported by the catch.
                                    Layer layer = new Layer()
                                    {
                                        layerID = _layerIndexs[j].Split(':')[0],
                                        noid = _layerIndexs[j].Split(':')[1]
                                    };
                                    layerList.Add(layer);
                                }
                            }
                            blockAnalysis.layer.Add(layerList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception gives status 1009 and returns the partly filled result.
                statusCode = "1009";
                errMsg = ex.Message;
            }
            return blockAnalysis;
        }

        #endregion

        #region 刷新数据表中的站点字段 --测试
        /// <summary>
        /// 刷新数据表中的站点字段
        /// </summary>
        /// <returns></returns>
        public int RefreshTable(out string statusCode, out string errMsg)
        {
            // Recomputes each patrol area's station list from the stations of the users named in
            // its UserNames, and writes the lists back.
            statusCode = "0000";
            errMsg = "";
            int result = 0;
            int returnValue = 0;
            try
            {                
                // For each present area, the query joins the station groups of every user whose
                // name appears in the area's comma-wrapped UserNames, giving one comma list per
                // area name.
                DataTable dt = DataBaseHelper.ExecuteDataTable(@"select Name, 站点 = stuff ((select ',' + 站点 FROM  (
                              select distinct t.站点,t1.Name  from 
                              (select u.名称,g.名称 站点 from FLOW_USERS u join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                              join  FLOW_GROUPS g on r.机构ID = g.机构ID
                              where g.类型=2 and g.名称 like '站点[_]%')t
                              join 
                              CIV_PATROL_AREA t1 on t1.UserNames like '%,'+ t.名称+',%'
                              ) t where  t .Name = tb.Name FOR xml path('')), 1, 1, '')
                             FROM  (
                              select distinct t.站点,t1.Name from 
                              (select u.名称,g.名称 站点 from FLOW_USERS u join FLOW_USER_ROLE r on u.用户ID=r.用户ID
                              join  FLOW_GROUPS g on r.机构ID = g.机构ID
                              where g.类型=2 and g.名称 like '站点[_]%')t
                              join 
                              (select * from CIV_PATROL_AREA where isExist=1)t1 on t1.UserNames like '%,'+ t.名称+',%'
                             ) tb
                             GROUP BY Name", out errMsg);
                string recordStr = "";
                if (dt != null && dt.Rows.Count > 0)
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        DataRow row = dt.Rows[i];
                        // The list is stored comma-wrapped: "S1,S2" becomes ",S1,S2,", the same
                        // form SynPatrolArea writes and GetBizAreas-style LIKE filters expect.
                        string stations = "," + DBTool.ToString(row["站点"]) + ",";
                        string name = DBTool.ToString(row["Name"]);
                        // The update goes by name, so every row with that name is changed,
                        // including absent ones.
                        int tempCount = DataBaseHelper.ExecuteNonQuery(string.Format("update CIV_PATROL_AREA set station='{0}' where Name='{1}'", stations, name), out errMsg);                        
                        result += tempCount;
                    }
                    recordStr = "同步成功" + result + "条信息。\n" + recordStr;
                    Logger.Append(DateTime.Now, "CIV_PATROL_AREA站点数据", "RefreshTable", 1, "刷新成功", recordStr, DBTool.GetClientIP());
                }
                else
                {
                    Logger.Append(DateTime.Now, "CIV_PATROL_AREA站点数据", "RefreshTable", 1, "刷新失败", errMsg, DBTool.GetClientIP());
                    return -1;
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "CIV_PATROL_AREA站点数据", "RefreshTable", 1, "刷新失败", ex.Message, DBTool.GetClientIP());
                return -1;
            }
            // On success the method returns returnValue, which stays 0; the updated-row count
            // appears only in the log.
            return returnValue;
        }
        #endregion

        // 转义SQL字符串字面量中的单引号
        private static string EscapeSqlValue(string value)
        {
            // Doubles every single quote so the value can sit inside a '…' literal: a'b becomes
            // a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        // 将字段名包装为SQL标识符
        private static string QuoteIdentifier(string name)
        {
            // Brackets a column name and doubles any closing bracket: a]b becomes [a]]b], and null
            // becomes [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        // 判断是否为数字ID
        private static bool IsNumericId(string value)
        {
            long number;
            // Trims, then requires a value that parses as a long; "-5" and " 42 " pass, while
            // "4.2", "" and null fail.
            return value != null && long.TryParse(value.Trim(), out number);
        }

        // 判断表名是否只含字母、数字、'_'和'.'
        internal static bool IsPlainName(string value)
        {
            // char.IsLetterOrDigit also accepts non-Latin letters, so Chinese table names pass,
            // while spaces, brackets and quotes fail.
            return !string.IsNullOrEmpty(value) && value.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '.');
        }

        // 判断是否为逗号分隔的数字ID列表
        private static bool IsNumericIdList(string value)
        {
            // Every comma-separated part must be numeric, so "1,2,3" passes while "1,,2" and a
            // trailing comma fail.
            return !string.IsNullOrWhiteSpace(value) && value.Split(',').All(IsNumericId);
        }
    }
}
