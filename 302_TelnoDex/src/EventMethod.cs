/*
 * Records and edits work-order events in main tables whose names come from the event configuration
 * tables, and builds the SQL that lists events for a user. Saving checks the submitted values and
 * the table name, runs an optional before-report hook, and collects the reporter and station
 * fields. It then inserts the row in a transaction to obtain its identity, derives the event code,
 * fills the common columns, applies any pin condition, commits, and runs the optional after-report
 * hook. Editing runs the merge statement and a timestamp update in one transaction, then an
 * after-edit hook. The list SQL unions one branch per configured main table, and whether tables
 * are shared by several events is cached in multEventCommonTable on first use. EscapeSql doubles
 * quotes for every literal that is spliced into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveTec.WorkFlowModel;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.Data.SqlClient;
using CityWorkFlow.Module;
using CityServer.LogManager;
using System.Data;
// using MelveTec.WorkFlow; (no part declares it, and a namespace MelveTec.WorkFlow would hide the engine's class WorkFlow from MelveTec's namespaces)

namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 根据事件编码获取事件主表名称
        /// </summary>
        /// <param name="eventCode"></param>
        /// <returns></returns>
        public static string GetTableNameByEventCode(string eventCode)
        {
            // Joins the event configuration to the workflow status table on event name and keeps
            // the rows whose status record carries this event code; the code is quote-escaped
            // before it is spliced in.
            string sql = string.Format(@"select t1.* from dbo.工单事件配置表 t1,dbo.工单流程状态表 t2
                                    where t2.事件编号 = '{0}' and t1.事件名称 = t2.事件名称", EscapeSql(eventCode));
            var eventConfig = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // A null result or no matching row returns an empty string, so callers must treat ""
            // as not found; when several rows match, only the first row's 事件主表 is used.
            if (eventConfig == null || eventConfig.Rows.Count < 1)
            {
                return "";
            }
            return eventConfig.Rows[0]["事件主表"].ToString();

        }

        /// <summary>
        /// 多事件类型是否是同一个表
        /// </summary>
        /// <returns></returns>
        public static bool IsMultEventCommonTable()
        {

            // Computed once and then cached in multEventCommonTable; every later call returns the
            // cached flag without touching the database, so later configuration changes are not
            // seen for the life of that cached object.
            if (multEventCommonTable == null)
            {
                multEventCommonTable = new MultEventCommonTable();
                //检查字典数据，相关配置方式是否被弃用
                string dataCfgMultEventCommonTable = WorkFlowSupport.getDataDictValue("ConfigMultEventCommonTable");
                // Any non-blank value of the ConfigMultEventCommonTable dictionary entry forces
                // false and skips the count query; that false is cached like a computed result.
                if (!string.IsNullOrWhiteSpace(dataCfgMultEventCommonTable))
                {
                    multEventCommonTable.b_MultEventCommonTable = false;
                    return multEventCommonTable.b_MultEventCommonTable;
                }
                //检查是否有共同主表
                string mutLeventCountSql = @"select count(*) from 
                            (select [事件主表],count([事件名称]) eventcount from [工单事件配置表] group by [事件主表])t 
                           where t.eventcount>1";
                // Counts main tables that serve more than one event name; for example, two events
                // that both map to table X give a count of 1 and therefore true.
                multEventCommonTable.b_MultEventCommonTable = CityServer.Lawer.DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(mutLeventCountSql)) > 0;
                return multEventCommonTable.b_MultEventCommonTable;
            }
            else
            {
                return multEventCommonTable.b_MultEventCommonTable;

            }


        }
        
        /// <summary>
        /// 保存事件
        /// </summary>
        /// <param name="param"></param>
        /// <param name="eventCode">事件编号，回传</param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int SaveEventData(EventInfoPostParam param,out int eventID, out string eventCode, out string errMsg)
        {
            // Out values are reset first so every early return reports eventID 0 and an empty
            // eventCode.
            eventID = 0;
            eventCode = "";
            errMsg = "";
            string interfaceLog = "";
            string sqlLog = "";

            // A blank interface document means no before hook, no custom event number and no after
            // hook for this event.
            string interfaceDoc=FlowMethod.GetInterfaceDocByEventName(param.EventName);
            if (param.DataParam.flowNodeMeta.Values.Count < 1)
            {
                errMsg = "表单Values的Count不能0";
                return 0;
            }
            // The table name is concatenated into later update statements, so a name that
            // information_schema does not know is rejected before any hook runs or any connection
            // is opened.
            if (!IsExistingTable(param.TableName))
            {
                errMsg = "表名不存在：" + param.TableName;
                return 0;
            }
            
            /*
             * 事件接口调用，无关流程
             * */
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                #region 接口调用-BeforeEventReportViaDocName
                
                // The before hook runs outside the transaction with eventCode still empty; a false
                // return aborts before anything is inserted.
                if (!Interface.BeforeEventReport(param, interfaceDoc,param.EventName,param.TableName, eventCode, out interfaceLog, out errMsg))
                {
                    errMsg = "BeforeEventReport失败：" + errMsg;
                    return 0;
                }

                #endregion
            }

            /*
             * 新建事件主表
             * */
            string userName = "";//上报人名称
            string department = "";//上报人部门
            string stationCode = "";//处理站点
            string reportTime = "";//上报时间
            string reportStation = "";//上报站点

            // Picks five reporter and station fields out of the submitted values by field name; if
            // a name appears twice, the last occurrence wins.
            for (int i = 0; i < param.DataParam.flowNodeMeta.Values.Count; i++)
            {
                if (param.DataParam.flowNodeMeta.Values[i].FieldName == "上报人名称")
                {
                    userName = param.DataParam.flowNodeMeta.Values[i].FieldValue;
                }
                if (param.DataParam.flowNodeMeta.Values[i].FieldName == "上报人部门")
                {
                    department = param.DataParam.flowNodeMeta.Values[i].FieldValue;
                }
                if (param.DataParam.flowNodeMeta.Values[i].FieldName == "处理站点")
                {
                    stationCode = param.DataParam.flowNodeMeta.Values[i].FieldValue;
                }
                if (param.DataParam.flowNodeMeta.Values[i].FieldName == "上报时间")
                {
                    reportTime = param.DataParam.flowNodeMeta.Values[i].FieldValue;
                }
                if (param.DataParam.flowNodeMeta.Values[i].FieldName == "上报站点")
                {
                    reportStation = param.DataParam.flowNodeMeta.Values[i].FieldValue;
                }
            }
            // The user's own name and department are looked up on every call but are used only
            // when the form left these fields empty.
            string userName_ = WorkFlowSupport.GetUserInfoByUserID(param.DataParam.caseInfo.UserID).UserName;
            userName = userName == "" ? userName_ : userName;
            // Convert.ToInt32 throws for a UserID that cannot be converted, and this happens
            // before the try block, so the exception reaches the caller.
            string department_ = WorkFlowSupport.GetDepartmentByUserID3(System.Convert.ToInt32(param.DataParam.caseInfo.UserID));
            department = department == "" ? department_ : department;
            string currentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string userStation = FlowMethod.GetUserStationByUserID(param.DataParam.caseInfo.UserID.ToString());
            /*
             * 处理站点
             * */
            if (string.IsNullOrEmpty(stationCode))
            {
                // Without a submitted handling station, the user's station list is used with its
                // outer commas trimmed.
                stationCode = userStation.Trim(',');
            }
            // Values holding more than one station are wrapped in commas, and single values stay
            // bare; for example "A,B" becomes ",A,B,", "A" stays "A", and "A," splits into two
            // parts so it becomes ",A,".
            stationCode = stationCode.Split(',').Length > 1?","+stationCode.Trim(',')+",":stationCode;
            /*
             * 上报站点
             * */
            if (string.IsNullOrWhiteSpace(reportStation))
            {
                reportStation = userStation.Trim(',');
            }
            // The reporting station follows the same comma-wrapping rule as the handling station
            // above.
            reportStation = reportStation.Split(',').Length > 1 ? "," + reportStation.Trim(',') + "," : reportStation;

            if (string.IsNullOrWhiteSpace(reportTime))
            {
                reportTime = currentTime;
            }

            bool ok = false;
            string tmpEventCode = "";
            // The custom number is produced before the transaction; it is used only when the call
            // returned true and gave a non-blank code, otherwise the code is derived from the new
            // ID.
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
                ok = Interface.CreateCustormEventNo(interfaceDoc, param, out tmpEventCode, out errMsg);


            #region 新事件入库主要事务

            var conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            var cmd = conn.CreateCommand();
            // All statements sent through cmd share this transaction, so the rollback in the catch
            // block undoes the insert, the common-field update and the pin updates together.
            var trans = conn.BeginTransaction(IsolationLevel.ReadUncommitted);
            cmd.Transaction = trans;

            // Starts at 1 and becomes 0 on a non-positive identity, a failed after hook or any
            // exception.
            int result = 1;

            try
            {
                #region 先将事件入库，目的是获取唯一ID

                // The generated insert comes with its own parameter list; appending SELECT
                // @@IDENTITY lets ExecuteScalar return the new row's ID from the same batch.
                string insertSql = FlowConfigOper.GetInsertIntoSqlAndParams(null, param.TableName, param.DataParam, out List<SqlParameter> eventParams);
                cmd.CommandText = insertSql + ";SELECT @@IDENTITY;";
                foreach (var p in eventParams)
                {
                    cmd.Parameters.Add(p);
                }
                sqlLog += "insertSql:" + insertSql;
                eventID = DBTool.ToInt(cmd.ExecuteScalar());
                int n = System.Convert.ToInt32(eventID);
                // On this path neither Commit nor Rollback is called; the uncommitted transaction
                // is only disposed in the finally block.
                if (n <= 0)
                {
                    errMsg = "insertSql失败：" + sqlLog;
                    result = 0;
                }
                else
                {
                    if (ok && !string.IsNullOrWhiteSpace(tmpEventCode))
                    {
                        eventCode = tmpEventCode;
                    }
                    else
                    {
                        // Code is BizCode, then the last two digits of the current year, then the
                        // ID padded to seven digits; ID 42 gives "0000042" after the year digits,
                        // and IDs above 9999999 keep all their digits because the format pads but
                        // never truncates.
                        eventCode = param.BizCode + DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", n);
                    }

                    #endregion

                    #region 更新事件主表的公共字段

                    string updateSql = "";
                    // 有公共字段修改的注意下面语句对参数的使用，注意顺序
                    cmd.Parameters.Clear();
                    // Sets the common columns on the row just inserted; 事件状态 is forced to '待处理'
                    // and 更新状态 to an empty string, whatever the form supplied.
                    updateSql = "update " + param.TableName + " set 事件编号=@EventCode,事件名称=@EventName,上报站点=@UserStation,事件状态='待处理',\r\n                                    上报人名称=@UserName,上报人部门=@UserDepartment,上报时间=@ReportTime,更新时间=@CurrentTime,处理站点=@DealStation,更新状态='' where ID=@EventID";

                    cmd.Parameters.Add(new SqlParameter("@EventCode", eventCode));
                    cmd.Parameters.Add(new SqlParameter("@EventName", param.EventName));
                    cmd.Parameters.Add(new SqlParameter("@UserStation", reportStation));
                    cmd.Parameters.Add(new SqlParameter("@UserName", userName));
                    cmd.Parameters.Add(new SqlParameter("@UserDepartment", department));
                    cmd.Parameters.Add(new SqlParameter("@ReportTime", reportTime));
                    cmd.Parameters.Add(new SqlParameter("@CurrentTime", currentTime));
                    cmd.Parameters.Add(new SqlParameter("@DealStation", stationCode));
                    cmd.Parameters.Add(new SqlParameter("@EventID", eventID));

                    cmd.CommandText = updateSql;
                    sqlLog += ";updateSql:" + updateSql;
                    cmd.ExecuteNonQuery();

                    //检查置顶条件
                    try
                    {
                        // Pinning applies only when the configuration table has a 置顶条件 column, the
                        // event has a non-blank condition and the main table has 是否置顶. The flag is
                        // first reset to 0 and then set to 1 where the configured predicate,
                        // spliced in verbatim, matches the new row.
                        if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "置顶条件",out errMsg))
                        {
                            List<DbPara> paras = new List<DbPara>();
                            paras.Add(DbPara.New("EventName", param.EventName));
                            updateSql = @"select 置顶条件 from 工单事件配置表 where 事件名称 = @EventName";
                            // The configuration lookups go through DatabaseHelper.Instance, not
                            // through cmd; only the two pin updates use the transactional command.
                            string topCondition = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(updateSql, paras.ToArray()));
                            if (!string.IsNullOrWhiteSpace(topCondition) && DatabaseHelper.Instance.ExistColumn(param.TableName, "是否置顶", out errMsg))
                            {
                                updateSql = "update " + param.TableName + " set 是否置顶 = 0 where 事件编号 = @EventCode";
                                cmd.Parameters.Clear();
                                cmd.Parameters.Add(new SqlParameter("@EventCode", eventCode));

                                cmd.CommandText = updateSql;
                                cmd.ExecuteNonQuery();
                                updateSql = "update " + param.TableName + " set 是否置顶 = 1 where 事件编号 = @EventCode and (" + topCondition + ")";
                                cmd.CommandText = updateSql;
                                cmd.ExecuteNonQuery();
                            }
                        }
                    }
                    catch (Exception ex2)
                    {
                        // Errors from the pin step are swallowed into errMsg and the commit still
                        // happens, so a caller can see errMsg filled while the result is 1.
                        errMsg = ex2.Message;
                    }
                    // Commit comes before the after hook, so the hook sees the stored row; a
                    // failed hook sets the result to 0 but leaves the row, eventID and eventCode
                    // in place.
                    trans.Commit();

                    if (!string.IsNullOrWhiteSpace(interfaceDoc))
                    {
                        // The after hook receives the final event code, whether it came from the
                        // custom number or was derived from the ID.
                        bool interfaceAction = Interface.AfterEventReport(interfaceDoc,  param.EventName,param.TableName, eventCode, out interfaceLog, out errMsg);
                        if (!interfaceAction)
                        {
                            errMsg = "AfterEventReport失败:" + errMsg;
                            result = 0;
                        }

                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message + ";sqlLog:" + sqlLog;
                // SQL Server error 2627 is a unique-constraint violation; the message gets a
                // recognizable prefix for that case.
                if (ex is SqlException && (ex as SqlException).Number == 2627)
                {
                    errMsg = "[unique key violation] " + errMsg;
                }
                // The out values are cleared again, so a failed save never reports a partial ID or
                // code.
                trans.Rollback();
                result = 0;
                eventID = 0;
                eventCode = "";
            }
            finally
            {
                // Runs on every path, including the early failure on a non-positive identity, and
                // releases the connection, transaction and command.
                conn.Close();
                conn.Dispose();
                trans.Dispose();
                cmd.Dispose();
            }

            #endregion

            return result;

        }

        /// <summary>
        /// 添加设备故障
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int SaveEquipmentFaultData(EquipmentFaultInfoPostParam param, out int eventID, out string eventCode)
        {
            // Mirrors SaveEventData without hooks or an error message; the reporter fields always
            // come from the user record and the update is built by string formatting.
            eventID = 0;
            eventCode = "";
            string errMSG = "";
            
            // Both validation failures return 0 without any message, so callers cannot tell them
            // apart from a database failure.
            if (param.DataParam.flowNodeMeta.Values.Count < 1)
            {
                return 0;
            }
            if (!IsExistingTable(param.TableName))
            {
                return 0;
            }
            /*
             * 新建事件主表
             * */

            string userName = WorkFlowSupport.GetUserInfoByUserID(param.DataParam.caseInfo.UserID).UserName;

            string department = WorkFlowSupport.GetDepartmentByUserID3(System.Convert.ToInt32(param.DataParam.caseInfo.UserID));

            string currentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            string userStation = FlowMethod.GetUserStationByUserID(param.DataParam.caseInfo.UserID.ToString());

            var conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            var cmd = conn.CreateCommand();
            // The transaction covers the insert, the update and the pin updates, and uses
            // read-committed isolation.
            var trans = conn.BeginTransaction(IsolationLevel.ReadCommitted);
            cmd.Transaction = trans;
            try
            {
                // This insert statement is plain SQL with no parameter list; the identity query is
                // appended so the new ID comes back from the same batch.
                string insertSql = FlowConfigOper.GetInsertIntoSql(null, param.TableName, param.DataParam);
                cmd.CommandText = insertSql + "SELECT @@IDENTITY;";
                eventID = DBTool.ToInt(cmd.ExecuteScalar());
                int n = System.Convert.ToInt32(eventID);
                if (n <= 0)
                {
                    // Returning inside the try block still runs the finally block, which closes
                    // the connection without committing.
                    return 0;
                }
                // Same event code format as SaveEventData: BizCode, the two-digit year and the ID
                // padded to seven digits.
                eventCode = param.BizCode + DateTime.Now.Year.ToString().Substring(2, 2) + string.Format("{0:0000000}", n);
                // 上报站点 receives the raw user station without the comma wrapping used when saving
                // events, both time columns get currentTime, 处理站点 is not set, and the numeric ID
                // goes in unquoted.
                string updateSql = string.Format("update {0} set 事件编号='{1}',事件名称='{2}',上报站点='{3}',事件状态='待处理',上报人名称='{4}',上报人部门='{5}',上报时间='{6}',更新时间='{7}',更新状态='',设备ID='{8}',设备类型= '{9}',业务名称='{10}' where ID={11}"
                    , param.TableName, EscapeSql(eventCode), EscapeSql(param.EventName), EscapeSql(userStation), EscapeSql(userName), EscapeSql(department), currentTime, currentTime, EscapeSql(param.DeviceID)
                    , EscapeSql(param.DeviceType), EscapeSql(param.BizName), eventID);
                cmd.CommandText = updateSql;
                cmd.ExecuteNonQuery();
                //检查置顶条件
                try
                {
                    // Same pinning rule as in SaveEventData, but any error here is dropped
                    // silently and the commit proceeds.
                    if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "置顶条件", out errMSG))
                    {
                        updateSql = string.Format(@"select 置顶条件 from 工单事件配置表 where 事件名称 = '{0}'", EscapeSql(param.EventName));
                        string topCondition = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(updateSql));
                        if (!string.IsNullOrWhiteSpace(topCondition) && DatabaseHelper.Instance.ExistColumn(param.TableName, "是否置顶", out errMSG))
                        {
                            updateSql = string.Format("update {0} set 是否置顶 = 0 where 事件编号 = '{1}'", param.TableName, EscapeSql(eventCode));
                            cmd.CommandText = updateSql;
                            cmd.ExecuteNonQuery();
                            updateSql = string.Format("update {0} set 是否置顶 = 1 where 事件编号 = '{1}' and ({2})", param.TableName, EscapeSql(eventCode), topCondition);
                            cmd.CommandText = updateSql;
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                catch (Exception )
                {
                    
                   
                }
                trans.Commit();
            }
            catch (Exception)
            {
                // When the update fails after the identity was read, the row is rolled back but
                // eventID and eventCode keep their values, so only the return value shows the
                // failure.
                trans.Rollback();
                return 0;
            }
            finally
            {
                conn.Close();
            }

            return 1;
        }

        /// <summary>
        /// 编辑事件
        /// </summary>
        /// <param name="eventCode"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static int EditEventData(string eventCode, EventInfoPostParam param)
        {
            // Both validation failures return 0 without logging anything.
            if (param.DataParam.flowNodeMeta.Values.Count < 1)
            {
                return 0;
            }
            if (!IsExistingTable(param.TableName))
            {
                return 0;
            }

            string currentTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            var conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            var cmd = conn.CreateCommand();
            var trans = conn.BeginTransaction();
            cmd.Transaction = trans;
            try
            {
                // Runs the statement built by FlowConfigOper.GetMergeIntoSql from the submitted
                // form, then stamps 更新时间 on every row carrying this event code.
                string mergeSql = FlowConfigOper.GetMergeIntoSql(param.TableName, param.DataParam);
                cmd.CommandText = mergeSql;
                cmd.ExecuteNonQuery();
                string updateSql = string.Format("update {0} set 更新时间='{1}' where 事件编号='{2}'", param.TableName, currentTime, EscapeSql(eventCode));
                cmd.CommandText = updateSql;
                cmd.ExecuteNonQuery();
                trans.Commit();

            }
            catch (Exception ex)
            {
                // The failure is logged with the client IP and 0 is returned; the hook below is
                // not run.
                trans.Rollback();
                Logger.Append(DateTime.Now, "EditEventData", "TelnoDex", 1, "err", ex.Message,DBTool.GetClientIP());
                return 0;
            }
            finally
            {
                conn.Close();
            }
            
            /*
             * 事件接口调用，无关流程
             * */
            try
            {
                // The hook runs after the commit, so a false return yields 0 even though the edit
                // is already stored; an exception is only logged and the method still returns 1.
                string interfaceDoc = FlowMethod.GetInterfaceDocByEventName(param.EventName);
                if (!string.IsNullOrWhiteSpace(interfaceDoc))
                {
					#region 接口调用-AfterEventEditViaDocName

                    bool success = Interface.AfterEventEdit(interfaceDoc, param.EventName,param.TableName, eventCode,  out string sqlLog, out string errMSG);
                    if (!success)
                      return 0;

                    #endregion
                }
            }
            catch (Exception ex)
            {
                Logger.Append(DateTime.Now, "AfterEventEdit", "TelnoDex", 1, "err", ex.Message, DBTool.GetClientIP());
            }
            return 1;
        }

        

        /// <summary>
        /// 获取事件摘要字段个数
        /// </summary>
        /// <param name="businessType"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int GetSummaryCount(string businessType, out string statusCode, out string errMsg,string flowName="")
        {
            // "0000" means success; "1004" is returned for a query error or a null table, together
            // with an EX-prefixed message.
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                // The comma-separated flow names become a quoted IN list; joining the flow
                // configuration can return one row per flow for an event, which does not change
                // the maximum.
                sql = $"select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({string.Join(",", flowName.Split(',').Select(a => $"'{EscapeSql(a)}'")) }) where 1=1 ";
            }
            // Business types are also split on commas and quoted; for example "A,B" gives 业务类型 in
            // ('A','B').
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                var busTypes = businessType.Split(',');
                string strBus = "";
                foreach (var item in busTypes)
                    strBus += string.Format("'{0}',", EscapeSql(item));
                strBus.TrimEnd(',');
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0})", strBus.TrimEnd(','));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql,out errMsg);
            // On failure the count stays 0, so callers cannot tell "no summary fields" from an
            // error without checking statusCode.
            if (!string.IsNullOrWhiteSpace(errMsg) || dt == null)
            {
                statusCode = "1004";
                if (dt == null)
                {
                    errMsg = "EX" + statusCode + "：工单事件配置表中没有数据，请确认...";
                }
                else
                {
                    errMsg = "EX" + statusCode + "：" + errMsg;
                }

                return count;
            }
            // The count is the largest number of comma-separated entries in 摘要字段; rows "a,b,c" and
            // "a" give 3, and an empty or null value still counts as 1 because splitting "" yields
            // one element.
            foreach (DataRow dr in dt.Rows)
            {
                int summaryCount = dr["摘要字段"].ToString().Split(',').Length;
                count = Math.Max(summaryCount, count);
            }
            return count;
        }
        /// <summary>
        /// 获取事件摘要字段名
        /// </summary>
        /// <param name="businessType"></param>
        /// <returns></returns>
        public static List<string> GetSummaryFieldName(string businessType, string eventName = "",string flowName="")
        {
            string statusCode = "0000";
            string errMsg = "";
            int count = GetSummaryCount(businessType, out statusCode, out errMsg);
            // Builds the same configuration filter as GetSummaryCount, with an optional exact
            // event name added.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = $"select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({string.Join(",", flowName.Split(',').Select(a => $"'{EscapeSql(a)}'"))}) where 1=1 ";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                var busTypes = businessType.Split(',');
                string strBus = "";
                foreach (var item in busTypes)
                    strBus += string.Format("'{0}',", EscapeSql(item));
                strBus.TrimEnd(',');
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0})", strBus.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 工单事件配置表.事件名称 = '{0}'", EscapeSql(eventName));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            List<string> lst = new List<string>();
            // Produces one string per configuration row, listing that event's summary fields in
            // configured order and comma-joined.
            foreach (DataRow dr in dt.Rows)
            {
                var eventMain = DBTool.ToString(dr["事件主表"]);
                var feilds = DBTool.ToString(dr["摘要字段"]).Split(',');
                //有的摘要字段名称和表中字段名称不一致，需要匹配成字段的别名进行拼接
                sql = string.Format(@"select distinct 表名,字段名,别名 from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = '{0}' and 字段名 in (", eventMain);
                var strFeild = "";
                foreach (var feild in feilds)
                {
                    strFeild += string.Format("'{0}',", feild);
                }

                // Trim drops the trailing comma before the IN list is closed.
                sql += strFeild.Trim(',') + ")\n";
                sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
                DataTable dtField = DatabaseHelper.Instance.ExecuteDataTable(sql);
                string tempFeild = "";
                // Each field is replaced by its 别名 when it matched; for example "地址,时间" with an
                // alias row 地址→位置 gives "位置,时间". Several alias rows for one field are all
                // appended, and a field without a match keeps its raw name.
                for (int i = 0; i < feilds.Length; i++)
                {
                    int match = 0;
                    foreach (DataRow dr0 in dtField.Rows)
                    {
                        var feildName = DBTool.ToString(dr0["字段名"]);
                        if (feildName == feilds[i])
                        {
                            tempFeild += DBTool.ToString(dr0["别名"]) + ",";
                            match = 1;
                        }
                    }
                    if (match != 1)
                    {
                        tempFeild += feilds[i] + ",";
                    }

                }
                tempFeild = tempFeild.Trim(',');
                lst.Add(tempFeild);
            }
            return lst;
        }

        /// <summary>
        /// 获取事件列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="excludeStates"></param>
        /// <returns></returns>
        public static string GetEventBoxSqlMain(string userID, string sysType = "业务系统", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "", string timeType = "")
        {
            #region 根据是否发起配置获取事件列表
            // Selects configurations of events that are reportable, have 是否发起 0 or 2, and belong
            // to an active flow whose start node (节点类型 1) has a purview row.
            string eventBoxSql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起=2) and t3.是否上报 = 1 ";

            if (!string.IsNullOrWhiteSpace(userID))
            {
                // A user qualifies through a role in the purview's 机构ID, and purview rows with
                // 机构ID 1 apply to every user.
                eventBoxSql += " join FLOW_USER_ROLE userRole on ((purview.机构ID = userRole.机构ID and userRole.用户ID='" + EscapeSql(userID) + "') or purview.机构ID=1) ";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                eventBoxSql += " and t3.业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => $"'{EscapeSql(a)}'")) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 exclude events whose 事件权限 contains ",工程管理"; any other value
                // requires ",<sysType>" in 事件权限, and a blank sysType skips the filter.
                switch (sysType)
                {
                    case "业务系统":
                        eventBoxSql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        eventBoxSql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        eventBoxSql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        eventBoxSql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(eventBoxSql);
            // With no matching configuration the method returns an empty string instead of SQL,
            // and callers must handle that.
            if (dt.Rows.Count < 1)
            {
                return "";
            }
            // The maximum summary count across all events makes every union branch emit the same
            // 摘要0..N-1 columns, which UNION ALL needs.
            int summaryCount = 0;
            foreach (DataRow dr in dt.Rows)
            {
                int tmpSummaryCount = dr["摘要字段"].ToString().Split(',').Length;
                summaryCount = Math.Max(tmpSummaryCount, summaryCount);
            }


            // The {0} after 事件编号 is filled once per branch by string.Format; the continuation text
            // appended for the next row brings a fresh {0}, so each format call fills exactly one
            // branch.
            eventBoxSql = @"select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况
            ,坐标位置
            ,是否置顶
            ,是否删除
            ";

            List<string> hasIsDeleteTables = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                #region 循环拼接主表的公用字段信息(即摘要)
                var dr = dt.Rows[i];
                var feilds = dr["摘要字段"].ToString().Split(',');
                var sql = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (feilds.Length > 0)
                    sql += string.Format(" and 字段名 in ({0})", string.Join(",", feilds.Select(a => $"'{a}'")));
                DataTable dtField = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // For each position j, an empty or missing field gives '' as 摘要j, a real datetime
                // or date column is converted with style 20, any other real column is converted to
                // varchar(500), and a name that is not a real column gives ''. For example, with a
                // count of 3 and fields "地址,上报日期", 摘要2 becomes ''.
                for (int j = 0; j < summaryCount; j++)
                {
                    var match = false;
                    if (feilds.Length <= j || feilds[j] == "")
                    {
                        eventBoxSql += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        for (int k = 0; k < dtField.Rows.Count; k++)
                        {
                            if (dtField.Rows[k]["字段名"].ToString().Equals(feilds[j]))
                            {
                                if (dtField.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtField.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    eventBoxSql += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", feilds[j], j);
                                }
                                else
                                {
                                    eventBoxSql += string.Format(", convert(varchar(500),{0}) as 摘要{1}", feilds[j], j);
                                }

                                match = true;
                                break;
                            }
                        }
                        if (!match)
                        {
                            eventBoxSql += string.Format(",'' as 摘要{0}", j);
                        }
                    }
                }
                string errMsg = "";
                string isDelCols = "";

                // Each of these columns is taken from the table when it exists and otherwise
                // emitted as an empty literal, so the branches stay column-aligned.
                var necessaryCol = new string[] { "路径位置", "区域位置", "工单号" };
                foreach (string cloName in necessaryCol)
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), cloName, out errMsg))
                    {
                        isDelCols += $",{cloName}";
                    }
                    else
                    {
                        isDelCols += $",'' as {cloName}";
                    }
                }

                eventBoxSql = string.Format(eventBoxSql, isDelCols);
                // Main tables without 是否删除 are remembered so the column can be added before the
                // returned SQL is run, since every branch selects it.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out string errMsg2))
                {
                    hasIsDeleteTables.Add(dr["事件主表"].ToString());
                }


                eventBoxSql += string.Format("　from {0}　where 1=1 ", dr["事件主表"].ToString(), dr["事件名称"].ToString());
                // When main tables are shared by several events, each branch must be limited to
                // its own event name, or rows of the shared table would appear once per event.
                if (IsMultEventCommonTable())
                {
                    eventBoxSql += " and 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }


                //关联分析新增的查询条件
                if (!string.IsNullOrEmpty(area) && feilds.Contains("所属区域"))
                {
                    if (area == "空")
                        eventBoxSql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    else
                        eventBoxSql += " AND 所属区域='" + EscapeSql(area) + "'";
                }

                if (i + 1 < dt.Rows.Count)
                    eventBoxSql += "union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
                #endregion

            }
            // Adds an int 是否删除 column to each collected table while the SQL is being built; the
            // success flag and message are not checked.
            if (hasIsDeleteTables.Count > 0)
            {
                string errMsg = "";
                var execSucc = DatabaseHelper.Instance.InsertColumn(hasIsDeleteTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }
            // The relation columns come from the configuration only when the first query returned
            // a 关联事件 column; otherwise empty placeholders keep the output shape.
            var relaEvents = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                relaEvents = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Wraps the union as derived table T and joins the configuration back on event name to
            // add per-event configuration columns.
            eventBoxSql = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报
                ,工单事件配置表.事件权限
                ,工单事件配置表.附加参数
                ," + relaEvents + @" 
                from (" + eventBoxSql + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";
            // Each of the user's stations becomes a LIKE substring test on 处理站点, joined with OR;
            // for example ",S1,S2," gives (T.处理站点 like '%S1%' or T.处理站点 like '%S2%').
            if (!string.IsNullOrWhiteSpace(userID))
            {
                string userStation = FlowMethod.GetUserStationByUserID(userID);
                string[] stations = userStation.TrimStart(',').TrimEnd(',').Split(',');
                List<string> lstStation = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    lstStation.Add(" T.处理站点 like '%" + stations[i] + "%' ");
                }
                eventBoxSql += "and ("+ string.Join("or", lstStation) + ")";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                eventBoxSql += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => $"'{EscapeSql(a)}'")));
            }
            // The keyword is trimmed, escaped and matched as a substring against the event code,
            // the reporter, the department and every 摘要 column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                var order = " and (T.事件编号 like '%{0}%' \r\n                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                for (int i = 0; i < summaryCount; i++)
                    order += " or 摘要" + i + " like '%{0}%'";
                order += ")";
                eventBoxSql += string.Format(order, EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                eventBoxSql += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => $"'{EscapeSql(a)}'")));
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                eventBoxSql += string.Format(" and T.上报人部门 = '{0}'", EscapeSql(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                eventBoxSql += string.Format(" and T.上报人名称 = '{0}'", EscapeSql(reporter));
            }

            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                eventBoxSql += string.Format(" and T.事件状态 not in ({0}) ", string.Join(",", excludeStates.Split(',').Select(a => $"'{EscapeSql(a)}'")));
            }

            // Both dates are required. An unparseable dateFrom stays DateTime.MinValue, the end
            // comes from ToolMethod.GetRightDateTo, and both values are written with the current
            // culture's default format. timeType 上报时间 filters report time; anything else filters
            // update time.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime df = new DateTime();
                DateTime.TryParse(dateFrom, out df);
                DateTime dt1 = ToolMethod.GetRightDateTo(dateTo);
                if (timeType == "上报时间")
                    eventBoxSql += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", df.ToString(), dt1.ToString());
                else
                    eventBoxSql += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", df.ToString(), dt1.ToString());
            }
            // Rows flagged 是否删除 = 1 are always excluded, and null counts as not deleted.
            eventBoxSql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            
            #endregion
            return eventBoxSql;

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(object value)
        {
            // Null becomes an empty string and each single quote is doubled, so O'Neil becomes
            // O''Neil; the result is meant to sit inside a single-quoted literal.
            return (Convert.ToString(value) ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 检查数据库中是否存在指定名称的表
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private static bool IsExistingTable(string tableName)
        {
            // A blank name returns false without a query; otherwise a parameterized count over
            // information_schema.tables, which lists views as well as tables, must be positive.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                return false;
            }
            List<DbPara> paras = new List<DbPara>();
            paras.Add(DbPara.New("TableName", tableName));
            string sql = "select count(*) from information_schema.tables where TABLE_NAME = @TableName";
            return DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, paras.ToArray())) > 0;
        }

    }
}
