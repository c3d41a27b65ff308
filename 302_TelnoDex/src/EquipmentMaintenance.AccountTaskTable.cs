/*
 * Builds UI metadata for equipment ledger (台账) and maintenance task tables, and changes those
 * tables: soft deletes, batch edits of tasks, device status toggles, saving edited records, and
 * inserting temporary tasks in a transaction. The table names always come from a configuration row
 * found by business name through GetEquipmentAccountConfigInfo, GetTableInfo or a direct query on
 * 设备养护配置表. Field metadata is read from 工单表字段配置表, joined with information_schema.columns so that
 * only fields backed by real columns appear. The metadata is then passed through
 * OverWriteFieldConfig and GetTableFlowNodeMeta. Every public method reports its outcome through
 * the statusCode and errMsg out parameters, where "0000" means success. Methods return an empty
 * list on failure, or an int that is -1 on failure and otherwise a row count.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Peldavia.MapGISCityServer.Lawer.TaskDistribution;
using CityServer.LogManager;
// using MapGIS.CityServer.Server; (no part declares it, and a namespace MapGIS.CityServer would hide CityServer from MapGIS's namespaces)
using TelnoDex.DAL.Xa;
using Peldavia.MapgisCity.DataOperationSao;
using CityServer.FileDownload.BLL;
using AldeLia;


namespace TelnoDex
{
    public partial class EquipmentMaintenance
    {
        /// <summary>
        /// 获取台账明细信息
        /// </summary>
        /// <param name="userID">UserID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="statusCode">错误码 </param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<FlowTableInfo> GetAccountTableUIInfo2(string userID, string bizName, out string statusCode, out string errMsg)
        {
            // Success values are set first so that early returns can overwrite them. Callers must
            // read errMsg and statusCode rather than rely on exceptions, because failures below
            // return an empty list.
            statusCode = "0000";
            errMsg = "";
            List<FlowTableInfo> flowList = new List<FlowTableInfo>();
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode += "1003";
                errMsg += "用户不存在或者未登陆";
                return flowList;
            }
            // GetEquipmentAccountConfigInfo overwrites both out values. A null row means it has
            // already reported its own error, so returning here passes that status through
            // unchanged.
            DataRow dr = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr == null)
            {
                return flowList;
            }
            // Trim(',') removes only leading and trailing commas. A stored value such as "编号,名称,"
            // becomes "编号,名称", while empty entries in the middle stay until the loop below.
            string tableName = dr["设备台账表"].ToString().Trim(',');
            string correctFields = dr["台账字段集"].ToString().Trim(',');

            List<string> fieldNames = new List<string>();
            List<string> fieldNames2 = new List<string>();
            // The WHERE fragment always filters the field configuration by table name. A
            // configured field list narrows it further; without one, every configured field of the
            // table is returned.
            string sql = string.Format("fc.表名='{0}'", tableName);

            if (!string.IsNullOrWhiteSpace(correctFields))
            {
                fieldNames = correctFields.Split(',').ToList();

                foreach (var item in fieldNames)
                {
                    // Empty entries from doubled commas are dropped. For example, "编号,,名称" splits
                    // into "编号", "" and "名称", and only 'quoted' names for the first and last are
                    // kept.
                    if (!string.IsNullOrWhiteSpace(item))
                        fieldNames2.Add("'" + item + "'");
                }

                // For example, the fields 编号 and 名称 append " and fc.字段名 in ('编号','名称')" to the
                // table filter.
                sql += string.Format(" and fc.字段名 in ({0})", string.Join(",", fieldNames2));
            }

            // The inner join with information_schema.columns drops configured fields that have no
            // matching column. The left join keeps fields even when 工单表配置表 has no row for the
            // table, so the alias and template columns are then DBNull. ORDER BY 显示顺序 fixes the
            // display order of the fields.
            string sql1 = @"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME 
                                     WHERE {0} ORDER BY 显示顺序 ASC";
            sql1 = string.Format(sql1, sql);
            try
            {
                //工单表字段
                DataTable dtD = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);

                // A null table, a database message or zero rows are all reported as 1002. The
                // database text is kept in front of the appended explanation.
                if (dtD == null || errMsg != "" || dtD.Rows.Count == 0)
                {
                    statusCode = "1002";
                    errMsg += "或未查询到" + tableName + "的配置字段";
                    return flowList;
                }
                FlowTableInfo flowInfo = new FlowTableInfo();
                // The alias and template columns come from the joined table configuration and
                // repeat on every row, so the first row is enough. DBNull values turn into ""
                // through ToString.
                TableMetaData TMD = new TableMetaData()
                {
                    TableName = tableName,
                    TableAlias = dtD.Rows[0]["表别名"].ToString(),
                    ExportTemp = dtD.Rows[0]["导出模板"].ToString(),
                    ShowTemp = dtD.Rows[0]["显示模板"].ToString()
                };

                string cFields1 = "";
                List<FieldSchema> fields1 = new List<FieldSchema>();
                foreach (DataRow dr1 in dtD.Rows)
                {
                    // Every returned field, read-only or not, is added to CorrectFields here.
                    // GetTaskTableUIInfo adds only editable fields.
                    FieldSchema fieldSchema = FlowConfigOper.GetFieldSchemaByDataRow(dr1, 0);
                    cFields1 += string.Format(",{0}", fieldSchema.FieldName);
                    fields1.Add(fieldSchema);
                }

                //纠正字段       
                TMD.CorrectFields = cFields1.Trim(',');
                // OverWriteFieldConfig may replace the field list. Any message it returns stops
                // processing with 1003, and a message from GetTableFlowNodeMeta stops it with
                // 1004.
                fields1 = OverWriteFieldConfig(fields1, tableName, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1003";
                    return flowList;
                }
                // The key field and key value are empty, so the node metadata is built for the
                // table without pointing at a specific record.
                FlowNodeMeta fnm = GetTableFlowNodeMeta("", "", tableName, fields1, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    return flowList;
                }
                TMD.FlowNodeMeta = fnm;
                flowInfo.TableMetaDatas.Add(TMD);

                // On success the list always holds exactly one FlowTableInfo, and that holds
                // exactly one table.
                flowList.Add(flowInfo);
            }
            catch (Exception ex)
            {
                // Exceptions from the query or the metadata helpers become the errMsg text, and
                // the method returns an empty list.
                errMsg = ex.Message;
                return flowList;
            }

            return flowList;
        }

        /// <summary>
        /// 删除养护任务信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="taskTableName">操作的养护任务表格</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="taskCode">任务编号 多条任务以逗号隔开</param>
        /// <param name="statusCode">错误码 </param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>成功删除的个数</returns>
        public int DeleteTaskTableInfo(string userID, string taskTableName, string bizName, string taskCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int returnValue = 0;
            string sql = "";
            // All three inputs are required. -1 separates bad input from a valid request that
            // matched 0 rows.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(taskCode) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "用户/任务编号/业务类型不存在";
                return -1;
            }

            // Each comma-separated code gets its own parameter. For example, "T1,T2" binds
            // @taskCode0=T1 and @taskCode1=T2, and the IN list becomes "@taskCode0,@taskCode1".
            // Entries are not trimmed, so " T2" is matched with its space.
            string[] taskCodes = taskCode.Split(',');
            List<DbParam> codeParms = new List<DbParam>();
            for (int idx = 0; idx < taskCodes.Length; idx++)
            {
                codeParms.Add(DbParam.New("taskCode" + idx, taskCodes[idx]));
            }
            string codeList = string.Join(",", taskCodes.Select((a, idx) => "@taskCode" + idx));

            // The task rows are only flagged with 是否存在=0 and are not removed. The configured table
            // name is bracket-quoted before it is placed in the statement.
            sql += string.Format(" update {0} set 是否存在=0 where 任务编号 in ({1}) ", QuoteSqlIdentifier(taskTableName), codeList);

            // The affected-row count is what decides success or failure below.
            returnValue = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, codeParms);

            /*****************************************************
             * 删除养护任务，同时也需要删除停气列表的任务
             * ***************************************************/
            if (DatabaseHelper.Instance.ExistTable("停气列表", out errMsg) == true)
            {
                // Matching rows in 停气列表 are physically deleted, reusing the same placeholders and
                // parameter list. Their error goes into a separate variable, so a failure here
                // never reaches the caller. ExistTable has already overwritten errMsg at this
                // point.
                string sqlStopgasRecord = string.Format(" delete from 停气列表 where 任务编号 in ({0}) ", codeList);
                string err = "";
                DatabaseHelper.Instance.ExecuteNonQuery(sqlStopgasRecord, ref err, codeParms);
            }
            // Zero updated rows means none of the codes matched. That case is logged as a failure
            // and returns 0, not -1.
            if (returnValue == 0)
            {
                errMsg += "任务编号/业务类型不存在";
                Logger.Append(DateTime.Now, "养护任务删除", "DeleteTaskTableInfo", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return returnValue;
            }
            else
            {
                // The user's display name is looked up only for the log text. A lookup error in
                // errUser is ignored, and a missing user gives an empty name because
                // Convert.ToString turns null and DBNull into "".
                string sqlRecord = "select 名称 from FLOW_USERS where 用户ID=@userID";
                string errUser;
                string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlRecord, out errUser, new List<DbParam> { DbParam.New("userID", userID) }));
                string recordContent = "表名：" + taskTableName + "，任务编号：" + taskCode + "；删除人：" + userName + "；";
                Logger.Append(DateTime.Now, "养护任务删除", "DeleteTaskTableInfo", 1, "删除成功", recordContent, DBTool.GetClientIP());
                return returnValue;
            }
        }

        /// <summary>
        /// 删除台账数据信息
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="bizName">业务名称</param>
        /// <param name="gisCode">地物编号</param>
        /// <param name="id">物理编码</param>
        /// <param name="statusCode">错误码 </param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public int DeleteAccountTableInfo(string userID, string bizName, string gisCode, string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            int r = 0;
            string sql = "";
            string sqlQueryTableName = "";
            string strTableName = "";

            // Only the ID and the business name are required. gisCode plays no part, and userID is
            // used only for the log entry.
            if (string.IsNullOrWhiteSpace(id) || string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "此数据不存在";

                return -1;
            }

            //查询表名
            sqlQueryTableName = "select 设备台账表 from [设备养护配置表] where 业务名称=@bizName";

            try
            {
                // The ledger table is found by business name. If no configuration row exists,
                // Rows[0] throws, the exception text becomes errMsg, and strTableName stays empty,
                // so the later checks end in failure.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlQueryTableName, out errMsg, new List<DbParam> { DbParam.New("bizName", bizName) });
                strTableName = dt.Rows[0]["设备台账表"].ToString();
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            // Ledger rows are soft-deleted by setting 是否删除 = 1. This is a different flag from the
            // 是否存在 = 0 used on task tables.
            sql += string.Format(" update {0} set 是否删除 = 1 where ID=@id", strTableName);

            try
            {
                r = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, new List<DbParam> { DbParam.New("id", id) });
            }
            catch (Exception ex)
            {
                errMsg += ex.Message;
            }
            // Matching no row counts as a failure even when the database reported no error.
            if (r == 0)
            {
                errMsg += "此数据不存在";
            }
            // A message from the lookup, the update or the zero-row check is logged and returns -1
            // with 1002. CommercialOper is not called in that case.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                Logger.Append(DateTime.Now, "设备台账删除", "DeleteAccountTableInfo", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return -1;
            }

            // The CommercialOper().DeleteUnit call returns error text, and an empty string means
            // success. It runs only after the database soft delete has succeeded.
            errMsg = new CommercialOper().DeleteUnit(strTableName, id);

            if(!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                Logger.Append(DateTime.Now, "设备台账删除", "DeleteAccountTableInfo", 1, "删除失败", "失败原因：" + errMsg + "；", DBTool.GetClientIP());
                return -1;
            }

            string sqlRecord = "select 名称 from FLOW_USERS where 用户ID=@userID";
            string errUser;
            // userID is not validated in this method, so null is replaced with "" before it is
            // bound.
            string userName = Convert.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlRecord, out errUser, new List<DbParam> { DbParam.New("userID", userID ?? "") }));
            string recordContent = "表名：" + strTableName + "，台账ID：" + id + "；删除人：" + userName + "；";
            Logger.Append(DateTime.Now, "设备台账删除", "DeleteAccountTableInfo", 1, "删除成功", recordContent, DBTool.GetClientIP());
            return r;
        }

        /// <summary>
        /// 批量编辑养护任务
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int EditTaskInfo(EditTaskInfo infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string userID = infos.userID;

            //******sql拼接******
            string dateFrom = infos.dateFrom;
            string dateEnd = infos.dateEnd;
            // The dates are compared only when both are present. Equal start and end times are
            // also rejected. Text that Convert.ToDateTime cannot parse throws out of the method,
            // because nothing here catches it.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateEnd) && Convert.ToDateTime(dateFrom) >= Convert.ToDateTime(dateEnd))
            {
                statusCode = "1001";
                errMsg = "开始时间大于等于结束时间";
                return -1;
            }

            // gisCode holds the task codes matched against 任务编号, bound as @code0, @code1 and so
            // on, in the same scheme as DeleteTaskTableInfo. A null gisCode throws at Split.
            string[] codes = infos.gisCode.Split(',');
            List<DbParam> cmdParms = new List<DbParam>();
            for (int idx = 0; idx < codes.Length; idx++)
            {
                cmdParms.Add(DbParam.New("code" + idx, codes[idx]));
            }
            string codeList = string.Join(",", codes.Select((a, idx) => "@code" + idx).ToList());
            string sqlEdit = "";

            // Each edit flag adds one SET clause and its parameter, and null values are stored as
            // empty strings. Only the flagged columns are changed.
            if (infos.bEditKeepType)
            {
                sqlEdit += ",养护类型=@keepType";
                cmdParms.Add(DbParam.New("keepType", infos.keepType ?? ""));
            }
            if (infos.bEditUserName)
            {
                sqlEdit += ",任务养护人=@userName";
                cmdParms.Add(DbParam.New("userName", infos.userName ?? ""));
            }
            // With the time flag set, each date is updated only if it is non-empty, so one end of
            // the range can change alone.
            if (infos.bEdidTime)
            {
                if (!string.IsNullOrWhiteSpace(infos.dateFrom))
                {
                    sqlEdit += ",开始时间=@dateFrom";
                    cmdParms.Add(DbParam.New("dateFrom", infos.dateFrom));
                }

                if (!string.IsNullOrWhiteSpace(infos.dateEnd))
                {
                    sqlEdit += ",结束时间=@dateEnd";
                    cmdParms.Add(DbParam.New("dateEnd", infos.dateEnd));
                }
            }

            // The leading comma is removed. For example, ",养护类型=@keepType,任务养护人=@userName" becomes
            // "养护类型=@keepType,任务养护人=@userName".
            sqlEdit = sqlEdit.Trim(',');

            int result = 0;
            // When no column was flagged, the method returns 1 as success without touching the
            // database.
            if (string.IsNullOrWhiteSpace(sqlEdit))//没有要修改的
            {
                result = 1;
            }
            else
            {
                string sqlEdit2 = string.Format("update {0} set {1} where 任务编号 in ({2})", QuoteSqlIdentifier(infos.taskTableName), sqlEdit, codeList);
                result = DatabaseHelper.Instance.ExecuteNonQuery(sqlEdit2, ref errMsg, cmdParms);

                // Zero matched tasks or any database message give -1 with 1002. Otherwise the
                // method returns the number of rows changed.
                if (result < 1 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    result = -1;
                }
            }

            return result;
        }

        /// <summary>
        /// 将表名作为SQL Server标识符引用
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            // Wraps the name in brackets and doubles every ']'. For example, "a]b" becomes
            // "[a]]b]", and null becomes "[]". The result is a single-part name, so "dbo.T"
            // becomes "[dbo.T]" and is read as one identifier.
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 为命令添加参数
        /// </summary>
        private static void AddCommandParam(DbCommand cmd, string name, object value)
        {
            // The command creates the parameter, so it matches the command's provider. The "@"
            // prefix makes the name match the placeholders in the SQL text. A null value is stored
            // as DBNull.Value because ADO.NET does not send a null Value as SQL NULL.
            DbParameter p = cmd.CreateParameter();
            p.ParameterName = "@" + name;
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
        }

        /// <summary>
        /// 设备状态管理
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="gisCode"></param>
        /// <param name="taskCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateStatus(string userID, string bizName, string gisCode, string taskCode, string deviceID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int result = 0;
            if (string.IsNullOrWhiteSpace(userID))
            {
                statusCode = "1001";
                errMsg = "用户未登陆";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "1001";
                errMsg = "业务类型不存在";
                return -1;
            }
            // At least one identifier is needed. gisCode is checked first when choosing the WHERE
            // column below.
            if (string.IsNullOrWhiteSpace(gisCode) && string.IsNullOrWhiteSpace(deviceID))
            {
                statusCode = "1001";
                errMsg = "gis编号不存在";
                return -1;
            }

            string status = "";
            // taskCode carries the current state and the method writes the opposite. "启用" or ""
            // gives "停用", and "停用" gives "启用". Any other value leaves status as "", which is then
            // written.
            if (taskCode == "启用" || taskCode == "")
            {
                status = "停用";
            }
            else if (taskCode == "停用")
            {
                status = "启用";
            }

            // The configuration row for the business name supplies the ledger table whose 状态
            // column is updated.
            DataRow dr = GetTableInfo(bizName);
            string taskTableName = dr["设备台账表"].ToString();

            List<DbParam> cmdParms = new List<DbParam>();
            cmdParms.Add(DbParam.New("status", status));
            string code = gisCode;
            // The row is matched on GIS编号 by default. The ID column and deviceID are used only
            // when gisCode is blank and deviceID is present.
            string sql = string.Format("update {0} set 状态 = @status where GIS编号=@code", taskTableName);
            if (string.IsNullOrWhiteSpace(gisCode) && !string.IsNullOrWhiteSpace(deviceID))
            {
                sql = string.Format("update {0} set 状态 = @status where ID=@code", taskTableName);
                code = deviceID;
            }
            cmdParms.Add(DbParam.New("code", code));
            try
            {
                // The method returns the affected-row count. An exception only sets errMsg, and
                // result stays 0.
                result = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, cmdParms);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// 获取养护任务信息
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="bizName"></param>
        /// <param name="taskCode"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowTableInfo> GetTaskTableUIInfo(string userID, string bizName, string taskCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FlowTableInfo> flowList = new List<FlowTableInfo>();

            // bizName is not checked here. It is passed on to GetEquipmentAccountConfigInfo, whose
            // null row ends the method.
            if (string.IsNullOrWhiteSpace(userID) || string.IsNullOrWhiteSpace(taskCode))
            {
                statusCode = "1001";
                errMsg = "用户未登录或任务编码为空";
                return flowList;
            }
            DataRow dr1 = GetEquipmentAccountConfigInfo(userID, bizName, "", "", out statusCode, out errMsg);
            if (dr1 == null)
            {
                return flowList;
            }
            string accountTableName = dr1["设备台账表"].ToString();
            string taskTableName = dr1["设备任务表"].ToString();
            string taskFieldNames = dr1["任务字段集"].ToString();
            string accFieldNames = dr1["台账字段集"].ToString();
            taskFieldNames = taskFieldNames.Trim(',');

            //*********************1、根据任务编码查询任务对应的台账信息*********************
            //根据任务表的gis编号查找任务对应的台账记录
            bool tempbool = DatabaseHelper.Instance.ExistColumn(taskTableName, "计划ID", out errMsg);
            // The task table links to its ledger row through 计划ID when that column exists, and
            // through 设备ID otherwise.
            string tempStr = "计划ID";
            if (tempbool == false)
            {
                tempStr = "设备ID";
            }
            // For example, with ledger L, task table T and link 计划ID, this gives "select L.ID from
            // L,T where L.ID = T.计划ID and T.任务编号 = @taskCode". Only the first matching ID is used.
            string sql = string.Format("select {0}.ID from {0},{1} where {0}.ID = {1}.{2} and {1}.任务编号 = @taskCode", accountTableName, taskTableName, tempStr);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, new List<DbParam> { DbParam.New("taskCode", taskCode) });
            if (dt == null || errMsg != "" || dt.Rows.Count < 1)
            {
                statusCode = "1002";
                errMsg = "未查询到任务关联的台账信息";
                return flowList;
            }
            string id = dt.Rows[0]["ID"].ToString();

            //*********************2、查询台账信息*********************
            List<FlowTableInfo> flowListA = GetAccountInfo(id, accountTableName, accFieldNames, out statusCode, out errMsg);
            // GetAccountInfo builds the ledger part and sets both out values. Any failure returns
            // the empty result with its status.
            if (flowListA.Count == 0 || errMsg != "")
            {
                return flowList;
            }
            FlowTableInfo flowInfoA = flowListA[0];
            // The ledger metadata is made non-editable before the task table is appended, because
            // this view edits the task, not the ledger.
            UnEditableTableInfo(flowInfoA);

            //*********************3、查询任务信息*********************
            string fieldsFilter = "";
            string sql1 = string.Format("fc.表名='{0}'", taskTableName);
            // Splitting an empty string gives one empty entry. That is harmless, because the
            // filter is built only when a field list exists.
            List<string> fList = taskFieldNames.Split(',').ToList();
            if (!string.IsNullOrWhiteSpace(taskFieldNames))
            {
                foreach (var item in fList)
                {
                    if (!string.IsNullOrWhiteSpace(item))
                        fieldsFilter += string.Format(",'{0}'", item);
                }
                fieldsFilter = fieldsFilter.Trim(',');
                sql1 += string.Format(" and fc.字段名 in ({0})", fieldsFilter);
            }

            string sql2 = @"SELECT fc.*, tc.别名 表别名, tc.导出模板, tc.显示模板 FROM 工单表字段配置表 fc LEFT JOIN 工单表配置表 tc ON tc.表名 = fc.表名 
                                     INNER JOIN information_schema.columns cl ON fc.表名 = cl.TABLE_NAME AND fc.字段名 = cl.COLUMN_NAME 
                                     WHERE {0} ORDER BY 显示顺序 ASC";
            sql2 = string.Format(sql2, sql1);
            DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2, out errMsg);

            if (dt2 == null || errMsg != "" || dt2.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg += "未查询到" + taskTableName + "的配置字段";
                return flowList;
            }
            FlowTableInfo flowInfo = new FlowTableInfo();
            TableMetaData TMD = new TableMetaData()
            {
                TableName = taskTableName,
                TableAlias = dt2.Rows[0]["表别名"].ToString(),
                ExportTemp = dt2.Rows[0]["导出模板"].ToString(),
                ShowTemp = dt2.Rows[0]["显示模板"].ToString()
            };

            string cFields = "";
            List<FieldSchema> fields = new List<FieldSchema>();
            foreach (DataRow dr2 in dt2.Rows)
            {
                FieldSchema fieldSchema = FlowConfigOper.GetFieldSchemaByDataRow(dr2, 0);
                //可编辑数据提交至数据库                
                if (fieldSchema.ReadOnly <= 0)
                {
                    cFields += string.Format(",{0}", fieldSchema.FieldName);
                }
                fields.Add(fieldSchema);
            }

            //纠正字段            
            TMD.CorrectFields = cFields.Trim(',');
            fields = OverWriteFieldConfig(fields, taskTableName, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1003";
                return flowList;
            }
            // Unlike the ledger-only view, this loads the specific record where 任务编号 equals
            // taskCode.
            FlowNodeMeta fnm = GetTableFlowNodeMeta("任务编号", taskCode, taskTableName, fields, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1004";
                return flowList;
            }
            TMD.FlowNodeMeta = fnm;

            // The ledger's metadata list is reused rather than copied, so the combined info holds
            // the ledger table first and the task table second. UnEditableTableInfo then runs on
            // the whole combination.
            flowInfo.TableMetaDatas = flowInfoA.TableMetaDatas;
            flowInfo.TableMetaDatas.Add(TMD);
            UnEditableTableInfo(flowInfo);

            flowList.Add(flowInfo);
            return flowList;
        }

        /// <summary>
        /// 编辑台账任务记录信息修改数据库
        /// 并更新到UC台账抄表
        /// </summary>
        /// <param name="sto"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>        
        public int EditAccountTaskRecordInfo(ScheduleTaskSaveInfo sto, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // A null scheduleTask inside a non-null sto throws here instead of returning 1001.
            if (sto == null || string.IsNullOrWhiteSpace(sto.scheduleTask.UserID))
            {
                statusCode = "1001";
                errMsg = "用户未登录或需保存结构为空";
                return -1;
            }

            bool isNornera = false;
            // A record from 工商户安检信息表 is first saved into 工商户信息表 under the 工商户台账 business. The flag
            // then triggers a second update of 工商户安检信息表 at the end.
            if(sto.scheduleTask.BizAccountTable == "工商户安检信息表")
            {
                sto.scheduleTask.BizAccountTable = "工商户信息表";
                sto.scheduleTask.BizName = "工商户台账";
                isNornera = true;
            }

            // The update statement targets the row whose ID equals scheduleTask.ID. The values are
            // bound below as parameters named "FieldValue_" plus the field name.
            string sql = GetUpdateAccountOrTaskSqlToParameter(sto.flowNodeMeta, sto.scheduleTask.BizAccountTable, "ID", sto.scheduleTask.ID.ToString());

            List<DbParam> cmdParms = new List<DbParam>();
            var groups = sto.flowNodeMeta.Groups;
            var values = sto.flowNodeMeta.Values;
            foreach (var x in groups)
            {
                foreach (var s in x.Schema)
                {
                    // Read-only fields are skipped. Each editable field is matched by FieldName
                    // against the submitted values, so a field without a value gets no parameter.
                    if (s.ReadOnly > 0) continue;
                    foreach (var v in values)
                    {
                        if (s.FieldName == v.FieldName)
                        {
                            //参数化字段数据
                            switch (s.Type)
                            {
                                // Both branches add the same parameter, so the field type does not
                                // change how a value is bound.
                                case "小数":
                                case "数值":
                                    cmdParms.Add(DbParam.New("FieldValue_" + v.FieldName, v.FieldValue));
                                    break;
                                default:
                                    cmdParms.Add(DbParam.New("FieldValue_" + v.FieldName, v.FieldValue));
                                    break;
                            }
                        }
                    }
                }
            }
            // A negative count or a database message returns early with 1002. CommercialOper is
            // not called in that case.
            int result = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, cmdParms);
            if (result < 0 || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return result;
            }

            //更新UC台账
            errMsg = new CommercialOper().EditUnit(sto.scheduleTask.BizAccountTable, sto.scheduleTask.ID.ToString());
            // EditUnit returns error text, and empty means success. The database update above
            // stays in place when it fails.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return -1;
            }

            if (isNornera)
            {
                // The changed names on the shared sto object are restored. The same parameter list
                // is reused because the statement is rebuilt from the same flowNodeMeta.
                sto.scheduleTask.BizAccountTable = "工商户安检信息表";
                sto.scheduleTask.BizName = "工商户安检";
                sql = GetUpdateAccountOrTaskSqlToParameter(sto.flowNodeMeta, sto.scheduleTask.BizAccountTable, "ID", sto.scheduleTask.ID.ToString());
                result = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, cmdParms);
                if (result < 0 || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1002";
                    return result;
                }
            }


            // The method returns the affected-row count of the last update executed.
            return result;
        }

        /// <summary>
        /// 插入临时任务
        /// </summary>
        /// <param name="infos"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        public int TentativeInfoSave(List<TentativeScheduleTask> infos, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (infos == null || infos.Count < 1)
            {
                errMsg = "没有传入数据";
                return -1;
            }
            // The business type, dates, maintenance type, ledger ID and task name are all taken
            // from the first entry. Only user IDs and names are collected from every entry.
            string bizType = infos[0].bizType;
            string accountTable = "";
            string taskTable = "";
            string taskCodePre = "";
            string userIDStr = "";
            string userNameStr = "";
            string dateFrom = "", dateEnd = "", sql = "", keepType = "", gisCode = "", taskName = "";
            bool bAddToStopGasList = false; //当前业务类型对应的设备任务是否添加到停气列表
            List<string> listUserID = new List<string>();
            List<string> listUseName = new List<string>();

            //*****************查询该临时养护计划的表名等信息**************
            try
            {
                // A missing configuration row or column throws. That is caught and reported as
                // 1002 before any data is touched.
                DataRow dr = GetTableInfo(bizType);
                accountTable = dr["设备台账表"].ToString();
                taskCodePre = dr["任务编码前缀"].ToString();

                taskTable = dr["设备任务表"].ToString();
                // Only the exact text "1" turns on the stop-gas list entry.
                bAddToStopGasList = dr["添加到停气列表"].ToString() == "1" ? true : false;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                statusCode = "1002";
                return -1;
            }

            for (int i = 0, z = infos.Count; i < z; i++)
            {
                listUserID.Add(infos[i].userID);
                listUseName.Add(infos[i].userName);
            }

            if (listUserID.Count == 0 || listUseName.Count == 0)
            {
                statusCode = "1001";
                errMsg = "用户未登录或不存在";
                return -1;
            }

            // All assignees share one task row. For example, users u1 and u2 become "u1,u2" in
            // 养护人ID, and their names are joined the same way.
            userIDStr = string.Join(",", listUserID.ToArray());
            userNameStr = string.Join(",", listUseName.ToArray());

            dateFrom = infos[0].dateFrom;
            dateEnd = infos[0].dateEnd;
            keepType = infos[0].keepType;
            gisCode = infos[0].gisCode;
            taskName = infos[0].taskName;
            string station = "";

            List<DbParam> cmdParms = new List<DbParam>();
            cmdParms.Add(DbParam.New("ID", infos[0].ID));

            // Both dates are required here. An empty or unparseable date throws out of the method,
            // because this comparison has no catch.
            if (Convert.ToDateTime(dateFrom) >= Convert.ToDateTime(dateEnd))
            {
                statusCode = "1001";
                errMsg = "开始时间大于等于结束时间";
                return -1;
            }

            //*********************查询台账信息*********************
            string sqlQuery = string.Format("select * from {0} where ID = @ID", accountTable);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlQuery, out errMsg, cmdParms);
            if (dt == null || errMsg != "" || dt.Rows.Count < 1)
            {
                statusCode = "1002";
                errMsg += "未查询到台账信息";
                return -1;
            }
            // The ledger row's own ID becomes the task's 计划ID, which links the two tables as
            // GetTaskTableUIInfo expects.
            Int32 maxPlanID = Convert.ToInt32(dt.Rows[0]["ID"]);

            //创建时间所属站点任务名称
            station = dt.Rows[0]["所属站点"].ToString();
            // A ledger row without 所属站点 cannot get a temporary task, and 1003 is returned.
            if (string.IsNullOrWhiteSpace(station))
            {
                errMsg = "该条台账没有对应的所属站点";
                statusCode = "1003";
                return -1;
            }
            // The 养护任务名称 column is added as varchar(200) when the task table lacks it, because the
            // insert below writes to it.
            if (!DatabaseHelper.Instance.ExistColumn(taskTable, "养护任务名称", out errMsg))
            {
                DatabaseHelper.Instance.InsertColumn(new string[] { taskTable }, new string[] { "养护任务名称" }, new string[] { "varchar(200)" }, ref errMsg);
            }

            //*********************插入任务表信息*********************
            cmdParms.Add(DbParam.New("maxPlanID", maxPlanID));
            cmdParms.Add(DbParam.New("dateFrom", dateFrom));
            cmdParms.Add(DbParam.New("dateEnd", dateEnd));
            cmdParms.Add(DbParam.New("userNameStr", userNameStr));
            cmdParms.Add(DbParam.New("userIDStr", userIDStr));
            cmdParms.Add(DbParam.New("bizType", bizType));
            cmdParms.Add(DbParam.New("keepType", keepType));
            cmdParms.Add(DbParam.New("station", station));
            cmdParms.Add(DbParam.New("taskName", taskName));


#pragma warning disable 此行请求的是过时的 API。

            // string.Format fills in the fixed values: {1} is the plan type 临时, {2} is the review
            // status 已分派, and {3} is 是否存在=1. The trailing "select @@identity" returns the new
            // row's identity from the same batch.
            sql += @"insert into {0}(计划ID,计划类型,开始时间,结束时间,审核状态,任务养护人,养护人ID,业务名称,是否存在,养护类型,所属站点,养护任务名称) values
                             (@maxPlanID,'{1}',@dateFrom,@dateEnd,'{2}',@userNameStr,@userIDStr,@bizType,'{3}',@keepType,@station,@taskName);select @@identity
";
            sql = string.Format(sql, taskTable, "临时", "已分派", 1);

            // The insert, the task-code update and the read-back share one connection and
            // transaction, so a new row never stays without its code. Any failure rolls back and
            // returns -1. The connection is always closed in finally.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            var dbcmd = conn.CreateCommand();
            var trans = conn.BeginTransaction();
            dbcmd.Transaction = trans;

            string maxPlanBH = string.Empty;
            object result = null;

            try
            {
                dbcmd.CommandText = sql;
                // The parameters are added straight to the command because it runs outside
                // DatabaseHelper. The cmdParms list serves only the later ledger update and the
                // stop-gas insert.
                AddCommandParam(dbcmd, "ID", infos[0].ID);
                AddCommandParam(dbcmd, "maxPlanID", maxPlanID);
                AddCommandParam(dbcmd, "dateFrom", dateFrom);
                AddCommandParam(dbcmd, "dateEnd", dateEnd);
                AddCommandParam(dbcmd, "userNameStr", userNameStr);
                AddCommandParam(dbcmd, "userIDStr", userIDStr);
                AddCommandParam(dbcmd, "bizType", bizType);
                AddCommandParam(dbcmd, "keepType", keepType);
                AddCommandParam(dbcmd, "station", station);
                AddCommandParam(dbcmd, "taskName", taskName);
                result = dbcmd.ExecuteScalar();
                errMsg = "";

                cmdParms.Add(DbParam.New("preCode", taskCodePre));
                // The task code is the prefix followed by the identity padded to 8 digits. For
                // example, prefix "YH" and ID 123 give "YH00000123". RIGHT keeps the last 8
                // characters of the zero-filled text.
                string sql2 = string.Format("update {0} set 任务编号 = @preCode + RIGHT('00000000'+ CAST(ID as varchar(10)), 8) where ID = {1}",
                    taskTable, result);
                dbcmd.CommandText = sql2;
                // The insert's parameters stay on the command, so adding preCode completes the set
                // needed by the update.
                AddCommandParam(dbcmd, "preCode", taskCodePre);

                dbcmd.ExecuteNonQuery();
                dbcmd.CommandText = string.Format("select 任务编号 from {0} where ID = {1}", taskTable, result);
                // The generated code is read back inside the transaction. It is later used as the
                // key of the stop-gas entry.
                maxPlanBH = DBTool.ToString(dbcmd.ExecuteScalar());
                trans.Commit();
            }
            catch (Exception ex)
            {
                trans.Rollback();
                errMsg = ex.Message;
                statusCode = "1002";
                return -1;
            }
            finally
            {
                conn.Close();
            }

            // Creating the fence and updating the ledger happen only when an identity came back.
            // Both run after the commit, outside the transaction.
            if (result != null && DBTool.ToInt(result) > 0)
            {
                //生成围栏
                DeviceMaintanceUtils.CreateMaintanceTraceFence(DBTool.ToString(result), taskTable, accountTable);

                //此句中的sql拼接已处理
                if (!string.IsNullOrWhiteSpace(accountTable))
                {
                    // The planned start, end and assignee names are copied onto the ledger row
                    // with ID = @ID, using the same cmdParms collected above.
                    string sql3 = @"update " + accountTable + @" set 计划养护开始时间 = @dateFrom,计划养护结束时间 = @dateEnd,
                                        养护人 = @userNameStr where ID = @ID";
#pragma warning disable 此行请求的是过时的 API。
                    DatabaseHelper.Instance.ExecuteNonQuery(sql3, ref errMsg, cmdParms);
                }
            }
#pragma warning restore

            #region 添加到停气计划
            if (bAddToStopGasList)
            {
                string applyArea = "";
                // 供气范围 is read only when the ledger table has that column. Otherwise the stop-gas
                // range is empty.
                if (dt.Columns.Contains("供气范围"))
                {
                    applyArea = dt.Rows[0]["供气范围"].ToString();
                }
                cmdParms.Add(DbParam.New("maxPlanBH", maxPlanBH));
                cmdParms.Add(DbParam.New("applyArea", applyArea));
                #region Sql
                // Of the format arguments, only {5} is used, filled with the current time as text.
                // The other values are bound from cmdParms.
                sql = string.Format(@"  insert into 停气列表(任务编号,业务类型,停气开始时间,停气截止时间,停气范围,创建时间) values(@maxPlanBH,@bizType,@dateFrom,@dateEnd,@applyArea,'{5}')",
                    maxPlanBH, bizType, dateFrom, dateEnd, applyArea, DateTime.Now);
                #endregion
                int r1 = DatabaseHelper.Instance.ExecuteNonQuery(sql, ref errMsg, cmdParms);
            }
            #endregion

            // A message left by the ledger update or the stop-gas insert turns the result into -1
            // with 1002, although the task row has already been committed.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1002";
                return -1;
            }

            return 1;
        }
    }
}
