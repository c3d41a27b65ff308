/*
 * Provides write, delete, lookup, paging and export operations for configured work-order ledger
 * tables, with every SQL statement built as text. Each operation first resolves the ledger model
 * config, and a non-blank DataSource there sends the data statements to a separate DatabaseHelper.
 * Field and model configuration are always read through the default Instance. Writes and deletes
 * follow the same order: an Interface Before hook that can veto, then the SQL, then an After hook
 * whose outcome is ignored. Identifiers go through SqlName and text values through SqlText before
 * they are spliced into SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;

namespace TelnoDex
{
    /// <summary>
    /// 对各种模型配置信息的操作
    /// </summary>
    public partial class FlowConfigOper
    {
        /// <summary>
        /// 往指定的工单表新增一条记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="data">待插入的数据</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>成功：>0，新增记录的ID;失败：-1</returns>
        public int SaveTableDataInfo(string tableName, FlowNodeMeta data, out string statusCode, out string errMsg, string operUid = "")
        {
            // Success status is set first, so any step below that does not overwrite it leaves
            // "0000" for the caller.
            statusCode = "0000";
            errMsg = "";

            // Looks up the ledger model row registered for this physical table, because only the
            // model name is the key that GetAccountConfigInfo accepts.
            string sql = "select top 1 * from 工单台账模型配置表 where 台账表名 = '" + SqlText(tableName) + "'";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The default helper is kept unless the model names its own data source; only the
            // final INSERT runs through di, while both config queries stay on the default
            // Instance.
            Robot.DatabaseHelper di = Robot.DatabaseHelper.Instance;
            if (dt != null && dt.Rows.Count > 0)
            {
                // GetAccountConfigInfo also writes statusCode and errMsg, so a successful lookup
                // here resets them to its own result.
                AccountConfig accountModel = GetAccountConfigInfo(CityServer.Lawer.DBTool.ToString(dt.Rows[0]["台账名称"]), out statusCode, out errMsg)[0];
                if (!string.IsNullOrWhiteSpace(accountModel.DataSource))
                {
                    di = new Robot.DatabaseHelper(accountModel.DataSource, true);
                }
            }
            string info = "";
            // A non-blank interface document name switches on the Before/After insert hooks for
            // this table; a blank one skips both.
            string docName = FlowMethod.GetInterfaceDocByTableName(tableName);//取得接口文档名称
            if (!string.IsNullOrWhiteSpace(docName))
            {
                string statusCode_1 = "";
                string errMsg_1 = "";
                // The hook can fill in or check data before the INSERT SQL is generated from it,
                // so it must run before GetFeedbackInsertSql.
                Interface.BeforeTableInsert(docName, tableName, data, "", "",out statusCode_1, out errMsg_1, operUid);
                // A veto needs both a non-"0000" status and a non-blank message; a hook that only
                // changes the status lets the insert go on.
                if (statusCode_1 != "0000" && !string.IsNullOrWhiteSpace(errMsg_1))
                {
                    statusCode = statusCode_1;
                    errMsg = errMsg_1;
                    info = errMsg_1;
                    CityServer.LogManager.Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", info, CityServer.Lawer.DBTool.GetClientIP());
                    // Hook vetoes and validation failures return 0, while only a failed INSERT
                    // returns -1, so callers can tell the two apart.
                    return 0;
                }
            }
            // Joining the field config table with information_schema.columns keeps only configured
            // fields that also exist as real columns of the table.
            string sql_1 = string.Format("select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = '{0}'\n", SqlText(tableName));
            sql_1 += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
            // An empty value list is rejected before any query runs, since the IN clause built
            // below would otherwise be left without items.
            if (data.Values.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：没有需要保存的信息";
                info = errMsg;
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", info, CityServer.Lawer.DBTool.GetClientIP());
                return 0;
            }
            else
            {
                // Builds the IN list from the incoming field names; for fields A and B this
                // appends " and 字段名 in ('A','B')".
                for (int i = 0; i < data.Values.Count; i++)
                {
                    if (i == 0)
                    {
                        sql_1 += string.Format(" and 字段名 in ('{0}'", SqlText(data.Values[i].FieldName));
                    }
                    else
                    {
                        sql_1 += string.Format(",'{0}'", SqlText(data.Values[i].FieldName));
                    }
                }
                sql_1 += ")\n";
                // Ordering by 显示顺序 fixes the column order that GetFeedbackInsertSql sees.
                sql_1 += "order by 显示顺序 asc\n";
                DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql_1, out errMsg);
                // No matching rows means none of the submitted fields is both configured and
                // present in the table, so nothing could be inserted.
                if (dt2 == null || dt2.Rows.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "EX1004：流程信息已配置，但缺少对表字段的配置";
                    info = errMsg;
                    CityServer.LogManager.Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", info, CityServer.Lawer.DBTool.GetClientIP());
                    return 0;
                }

                // Each joined row becomes a FieldSchema, and this list is what restricts the
                // INSERT to known columns.
                List<FieldSchema> lstFieldSchema = new List<FieldSchema>();
                foreach (DataRow dr in dt2.Rows)
                {
                    FieldSchema fieldSchema = GetFieldSchemaByDataRow(dr, 0);
                    lstFieldSchema.Add(fieldSchema);
                }

                string sql_2 = GetFeedbackInsertSql(lstFieldSchema, tableName, data);
                // Appending SELECT @@IDENTITY lets one ExecuteScalar both run the INSERT and
                // return the identity value just generated in that session.
                sql_2 += ";SELECT @@IDENTITY;";

                // A null or non-numeric scalar converts to a value of zero or less and is treated
                // as a failed insert.
                int objId = CityServer.Lawer.DBTool.ToInt(di.ExecuteScalar(sql_2, out errMsg));
                if (objId <= 0)
                {
                    statusCode = "1004";
                    info = errMsg;
                    CityServer.LogManager.Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", info + ";sql:" + sql_2, CityServer.Lawer.DBTool.GetClientIP());
                    // errMsg keeps whatever ExecuteScalar reported, and the log entry adds the
                    // full SQL for diagnosis.
                    return -1;
                }
                else
                {
                    info = "表名：" + tableName + ",ID：" + objId;
                    CityServer.LogManager.Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加成功", info, CityServer.Lawer.DBTool.GetClientIP());
                    // The document name is looked up again with the same table name, so the After
                    // hook fires under the same condition as the Before hook.
                    docName = FlowMethod.GetInterfaceDocByTableName(tableName);
                    if (!string.IsNullOrWhiteSpace(docName))
                    {
                        string statusCode_1 = "";
                        string errMsg_1 = "";
                        // The After hook's status and message go into locals and are discarded, so
                        // a hook failure never changes the returned ID.
                        Interface.AfterTableInsert(docName, tableName, objId + "", data, "", "",out statusCode_1, out errMsg_1, operUid);
                    }
                    return objId;
                }
            }
        }

        /// <summary>
        /// 往指定的工单表新增一条记录并下发事件数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="eventCode">事件code</param>
        /// <param name="eventTableName">事件表名</param>
        /// <param name="data">待插入的数据</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>成功：>0，新增记录的ID; -1:新增表信息失败;</returns>
        public int SaveTableDataAndSyncInfo(string tableName, string eventCode, string eventTableName, FlowNodeMeta data, out string statusCode, out string errMsg)
        {
            // Unlike SaveTableDataInfo, this method has no model data-source lookup: the insert
            // and the event sync always use the default connection.
            statusCode = "0000";
            errMsg = "";

            string sql = string.Format("select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = '{0}'\n", SqlText(tableName));
            sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
            // Empty input returns 0 with 2001 before the field query is run.
            if (data.Values.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：没有需要保存的信息";
                return 0;
            }
            // Same IN-list construction as the plain save; for fields X and Y the result is " and
            // 字段名 in ('X','Y')".
            for (int i = 0; i < data.Values.Count; i++)
            {
                if (i == 0)
                {
                    sql += string.Format(" and 字段名 in ('{0}'", SqlText(data.Values[i].FieldName));
                }
                else
                {
                    sql += string.Format(",'{0}'", SqlText(data.Values[i].FieldName));
                }
            }
            sql += ")\n";
            sql += "order by 显示顺序 asc\n";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A missing field configuration returns 0 without logging, unlike the plain save path.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息已配置，但缺少对表字段的配置";
                return 0;
            }

            List<FieldSchema> lstFieldSchema = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema fieldSchema = GetFieldSchemaByDataRow(dr, 0);
                lstFieldSchema.Add(fieldSchema);
            }

            // Here the field schema is read before the Before hook runs, the reverse of
            // SaveTableDataInfo.
            string docName = FlowMethod.GetInterfaceDocByTableName(tableName);
            if (!string.IsNullOrWhiteSpace(docName))
            {
                // The hook writes straight into the caller's statusCode and errMsg.
                Interface.BeforeTableInsert(docName, tableName, data, "", "",out statusCode, out errMsg, "");
                // Any non-blank hook message vetoes the insert, whatever status code came with it.
                if(!string.IsNullOrWhiteSpace(errMsg))
                {
                    CityServer.LogManager.Logger.Append(DateTime.Now, "信息反馈", "SaveTableDataAndSyncInfo", 1, "反馈失败", errMsg, CityServer.Lawer.DBTool.GetClientIP());
                    return 0;
                }
            }

            // A single connection, command and transaction carry both the INSERT and the event
            // sync, so both commit together or neither does.
            System.Data.Common.DbConnection connection = Robot.DatabaseHelper.Instance.DefaultConnection;
            connection.Open();
            System.Data.Common.DbCommand dbCommand = connection.CreateCommand();
            // The transaction is assigned to the command before any CommandText runs, so every
            // statement below is enlisted.
            System.Data.Common.DbTransaction transaction = connection.BeginTransaction();
            dbCommand.Transaction = transaction;
            int objId = 0;
            try
            {
                string FeedbackInsertSql = GetFeedbackInsertSql(lstFieldSchema, tableName, data);
                dbCommand.CommandText = FeedbackInsertSql + ";SELECT @@IDENTITY;";
                // Identity of the new row, read in the same batch as the INSERT.
                objId = CityServer.Lawer.DBTool.ToInt(dbCommand.ExecuteScalar());

                //事件下发参数
                FlowInfoPostParam param = new FlowInfoPostParam();
                string eventMainTable = "";
                // An explicit event table name wins; only when it is blank is the main table
                // resolved from the event code.
                if(string.IsNullOrWhiteSpace(eventTableName))
                {
                    eventMainTable = EventMethod.GetTableNameByEventCode(eventCode);
                }
                else
                {
                    eventMainTable = eventTableName;
                }
                // Only the event main table and event code are set on the post parameter before
                // SyncToEventData builds its SQL.
                param.caseInfo.EventMainTable = eventMainTable;
                param.caseInfo.EventCode = eventCode;
                dbCommand.CommandText = SyncToEventData(lstFieldSchema, param);

                // When SyncToEventData returns an empty string, only the INSERT is committed.
                if (!string.IsNullOrEmpty(dbCommand.CommandText)) dbCommand.ExecuteNonQuery();
                transaction.Commit();
            }
            catch (Exception ex)
            {
                // Any exception from either statement undoes the insert too, so no ledger row is
                // left without its event data.
                transaction.Rollback();
                statusCode = "1001";
                errMsg = "操作数据库失败:" + ex.Message;
                CityServer.LogManager.Logger.Append(DateTime.Now, "信息反馈", "SaveTableDataAndSyncInfo", 1, "反馈失败", errMsg, CityServer.Lawer.DBTool.GetClientIP());
                return -1;
            }
            finally
            {
                // The connection is closed on every path, including the early return from the
                // catch block.
                connection.Close();
            }
            if (!string.IsNullOrWhiteSpace(docName))
            {
                // Runs only after the commit succeeded, and it overwrites statusCode and errMsg,
                // so the caller sees the hook's status even though objId is still returned.
                Interface.AfterTableInsert(docName, tableName, objId + "", data, eventTableName, eventCode, out statusCode, out errMsg, "");
            }
            return objId;
        }

        /// <summary>
        /// 往指定工单表修改一条记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="key">id</param>
        /// <param name="value">id的值（多个用逗号间隔）</param>
        /// <param name="data">待修改的数据</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>成功：>0，受影响的行数;失败：-1</returns>
        public int EditTableDataInfo(string tableName, string key, string value, FlowNodeMeta data, out string statusCode, out string errMsg, string operUid = "")
        {
            // Same flow as SaveTableDataInfo but for an UPDATE; returns 0 on a veto or validation
            // failure, -1 when no row changed, and otherwise the affected row count.
            statusCode = "0000";
            errMsg = "";

            string sql = "select top 1 * from 工单台账模型配置表 where 台账表名 = '" + SqlText(tableName) + "'";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // The UPDATE runs through di, which points at the model's own data source when one is
            // configured; the config reads use the default Instance.
            Robot.DatabaseHelper di = Robot.DatabaseHelper.Instance;
            if (dt != null && dt.Rows.Count > 0)
            {
                AccountConfig accountModel = GetAccountConfigInfo(CityServer.Lawer.DBTool.ToString(dt.Rows[0]["台账名称"]), out statusCode, out errMsg)[0];
                if (!string.IsNullOrWhiteSpace(accountModel.DataSource))
                {
                    di = new Robot.DatabaseHelper(accountModel.DataSource, true);
                }
            }

            // The log text is built up front and used only on success.
            string info = "表【" + tableName + "】，【" + key + "=" + value + "】的数据被修改！";
            string docName = FlowMethod.GetInterfaceDocByTableName(tableName);//取得接口文档名称
            if (!string.IsNullOrWhiteSpace(docName))
            {
                string statusCode_1 = "";
                string errMsg_1 = "";
                // The Before hook receives the key column and the value list, so it can look at
                // the rows about to change.
                Interface.BeforeTableEdit(docName, tableName, key, value, data, out statusCode_1, out errMsg_1, operUid);
                // As on insert, a veto needs both a non-"0000" status and a non-blank message.
                if (statusCode_1 != "0000" && !string.IsNullOrWhiteSpace(errMsg_1))
                {
                    statusCode = statusCode_1;
                    errMsg = errMsg_1;
                    CityServer.LogManager.Logger.Append(DateTime.Now, "数据更新", "EditTableDataInfo", 1, "更新失败", errMsg, CityServer.Lawer.DBTool.GetClientIP());
                    return 0;
                }
            }
            // Restricts the schema to configured fields that also exist in the table, as on
            // insert.
            string sql_1 = string.Format("select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = '{0}'\n", SqlText(tableName));
            sql_1 += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
            if (data.Values.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：没有需要保存的信息";
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改失败", errMsg, CityServer.Lawer.DBTool.GetClientIP());
                return 0;
            }

            // Builds the IN list of submitted field names, such as " and 字段名 in ('A','B')" for
            // fields A and B.
            for (int i = 0; i < data.Values.Count; i++)
            {
                if (i == 0)
                {
                    sql_1 += string.Format(" and 字段名 in ('{0}'", SqlText(data.Values[i].FieldName));
                }
                else
                {
                    sql_1 += string.Format(",'{0}'", SqlText(data.Values[i].FieldName));
                }
            }
            sql_1 += ")\n";
            sql_1 += "order by 显示顺序 asc\n";
            DataTable dt2 = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql_1, out errMsg);
            // No usable field configuration: nothing is updated and 1004 is returned together with
            // 0.
            if (dt2 == null || dt2.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息已配置，但缺少对表字段的配置";
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改失败", errMsg, CityServer.Lawer.DBTool.GetClientIP());
                return 0;
            }
            List<FieldSchema> lstFieldSchema = new List<FieldSchema>();
            foreach (DataRow dr in dt2.Rows)
            {
                FieldSchema fieldSchema = GetFieldSchemaByDataRow(dr, 0);
                lstFieldSchema.Add(fieldSchema);
            }
            // GetFeedbackUpdateSql receives the key and value so it can target the rows to change;
            // the value may list several IDs separated by commas.
            string sql_2 = GetFeedbackUpdateSql(lstFieldSchema, key, value, tableName, data);
            int objId = di.ExecuteNonQuery(sql_2, out errMsg);
            // Zero affected rows counts as a failure even when the database reported no error, for
            // example when the value matches no row.
            if (objId <= 0)
            {
                statusCode = "1001";
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改失败", errMsg + ";sql:" + sql_2, CityServer.Lawer.DBTool.GetClientIP());
                return -1;
            }
            else
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改成功", info, CityServer.Lawer.DBTool.GetClientIP());
                docName = FlowMethod.GetInterfaceDocByTableName(tableName);
                if (!string.IsNullOrWhiteSpace(docName))
                {
                    string statusCode_1 = "";
                    string errMsg_1 = "";
                    // The After hook's result is discarded, so the returned row count does not
                    // depend on it.
                    Interface.AfterTableEdit(docName, tableName, key, value, data, out statusCode_1, out errMsg_1, operUid);
                }
                return objId;
            }
        }

        /// <summary>
        /// 根据传进来的业务id集合删除工单台账
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="id">台账的id集合</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>删除成功返回受影响的行数，失败返回0</returns>
        public int DeleteTableData(string tableName, string id, out string statusCode, out string errMsg)
        {
            // Physically deletes rows; returns 0 on a veto or when nothing was deleted, and
            // otherwise the deleted row count.
            statusCode = "0000";
            errMsg = "";
            //删除工单业务数据
            string docName = FlowMethod.GetInterfaceDocByTableName(tableName);//取得接口文档名称
            if (!string.IsNullOrWhiteSpace(docName))
            {
                // BeforeTableDelete reports through its bool result; on false its status and
                // message stay in the caller's out parameters.
                if (!Interface.BeforeTableDelete(docName, tableName, id, out statusCode, out errMsg, ""))
                {
                    return 0;
                }
            }
            // This model lookup passes the table name as a bound parameter instead of splicing it
            // into the SQL text.
            DataTable dtConfig = Robot.DatabaseHelper.Instance.ExecuteDataTable("select top 1 台账名称 from 工单台账模型配置表 where 台账表名 = @TableName", Robot.DbPara.New("TableName", tableName));
            Robot.DatabaseHelper di = Robot.DatabaseHelper.Instance;
            if (dtConfig != null && dtConfig.Rows.Count > 0)
            {
                // This call resets statusCode and errMsg to its own result, replacing whatever the
                // Before hook set.
                AccountConfig accountModel = GetAccountConfigInfo(CityServer.Lawer.DBTool.ToString(dtConfig.Rows[0]["台账名称"]), out statusCode, out errMsg)[0];
                if (!string.IsNullOrWhiteSpace(accountModel.DataSource))
                {
                    di = new Robot.DatabaseHelper(accountModel.DataSource, true);
                }
            }
            // The table name is bracket-quoted and each ID is quoted, so "3,5" becomes "Delete
            // from [t] where ID in ('3','5')".
            string sql = string.Format("Delete from {0} where ID in ({1})", SqlName(tableName), SqlIdList(id));
            int result = di.ExecuteNonQuery(sql);
            // Zero rows deleted, whether from bad IDs or a database error, gives 2001 and returns
            // 0.
            if (result < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：信息删除失败";
                return 0;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(docName))
                {
                    string statusCode_1 = "";
                    string errMsg_1 = "";
                    // The After hook runs only after at least one row was removed, and its outcome
                    // is ignored.
                    Interface.AfterTableDelete(docName, tableName, id, out statusCode_1, out errMsg_1, "");
                }
                return result;
            }
        }

        /// <summary>
        /// 根据传进来的业务id集合逻辑删除工单台账
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="id">台账的id集合</param>
        /// <param name="userId">当前用户ID</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>删除成功返回受影响的行数，失败返回-1</returns>
        public int LogicalDeleteTableData(string tableName, string id, string userId, out string statusCode, out string errMsg)
        {
            // Marks rows as deleted by setting 是否删除 = 1 instead of removing them, so
            // GetAccountPageList and ExportAccountList then filter them out.
            statusCode = "0000";
            errMsg = "";
            //删除工单业务数据
            string sqlConfig = "select top 1 * from 工单台账模型配置表 where 台账表名 = '" + SqlText(tableName) + "'";
            DataTable dtConfig = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlConfig, out errMsg);
            // The column check, the column add and the UPDATE all go through di, which is the
            // model's own data source when one is configured.
            Robot.DatabaseHelper di = Robot.DatabaseHelper.Instance;
            if (dtConfig != null && dtConfig.Rows.Count > 0)
            {
                AccountConfig accountModel = GetAccountConfigInfo(CityServer.Lawer.DBTool.ToString(dtConfig.Rows[0]["台账名称"]), out statusCode, out errMsg)[0];
                if (!string.IsNullOrWhiteSpace(accountModel.DataSource))
                {
                    di = new Robot.DatabaseHelper(accountModel.DataSource, true);
                }
            }
            // The flag column is created as int on first use, so tables that never had a logical
            // delete gain it here.
            bool isExit = di.ExistColumn(tableName, "是否删除", out errMsg);
            if (!isExit)
            {
                bool b = di.InsertColumn(new string[] { tableName }, new string[] { "是否删除" }, new string[] { "int" }, out errMsg);
            }
            // The column check and add happen before the Before hook, so even a vetoed delete can
            // leave the new column in place.
            string docName = FlowMethod.GetInterfaceDocByTableName(tableName);//取得接口文档名称
            if (!string.IsNullOrWhiteSpace(docName))
            {
                if (!Interface.BeforeTableDelete(docName, tableName, id, out statusCode, out errMsg, ""))
                {
                    return 0;
                }
            }
            // The same quoted ID list as the physical delete, applied as an UPDATE of the flag.
            string sql = string.Format(" update {0} set 是否删除 = 1 where id in ({1})", SqlName(tableName), SqlIdList(id));
            int result = di.ExecuteNonQuery(sql, out errMsg);
            string info = "表【" + tableName + "】，id=【" + id + "】的数据被删除！";
            // Fails when the database reported any message or when no row was updated; the 2001
            // message then replaces the database text.
            if (errMsg != "" || result < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：删除失败。";
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据删除", "LogicalDeleteTableData", 1, "删除失败", info, CityServer.Lawer.DBTool.GetClientIP());

                // Returns -1 here but 0 on a hook veto, so callers can tell a vetoed delete from a
                // failed one.
                return -1;
            }
            else
            {
                CityServer.LogManager.Logger.Append(DateTime.Now, "数据删除", "LogicalDeleteTableData", 1, "删除成功", info, CityServer.Lawer.DBTool.GetClientIP());
                if (!string.IsNullOrWhiteSpace(docName))
                {
                    string statusCode_1 = "";
                    string errMsg_1 = "";
                    // After a successful flag update the After delete hook is notified with the
                    // same ID list as a physical delete would use.
                    Interface.AfterTableDelete(docName, tableName, id, out statusCode_1, out errMsg_1, "");
                }
                return result;
            }
        }

        /// <summary>
        /// 获取台账模型定义
        /// </summary>
        /// <param name="accountName">台账名称</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>获取台账模型定义列表</returns>
        public List<AccountConfig> GetAccountConfigInfo(string accountName, out string statusCode, out string errMsg)
        {
            // Returns null with 4001 when the name is unknown; otherwise a list holding exactly
            // one config, which callers read as element [0].
            statusCode = "0000";
            errMsg = "";
            List<AccountConfig> lstAccountConfig = new List<AccountConfig>();
            //先取得基本信息
            string sql = "select top 1 * from 工单台账模型配置表 where 台账名称 = '" + (accountName ?? "").Replace("'", "''") + "'";
            // Only the first matching model row is used, even if several share the same ledger
            // name.
            DataTable dtAccountConfig = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtAccountConfig == null || dtAccountConfig.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：未查询到台账配置信息";
                return null;
            }
            AccountConfig accountConfig = new AccountConfig();
            DataRow dr = dtAccountConfig.Rows[0];
            // Copies each fixed model column into the config object; DBTool.ToString and ToInt
            // turn database values into plain strings and ints.
            accountConfig.ID = CityServer.Lawer.DBTool.ToInt(dr[DEFAULT_IDENTITY_NAME]); 
            accountConfig.BizName = CityServer.Lawer.DBTool.ToString(dr["业务类型"]); 
            accountConfig.AccountName = CityServer.Lawer.DBTool.ToString(dr["台账名称"]);
            accountConfig.TableName = CityServer.Lawer.DBTool.ToString(dr["台账表名"]); 
            accountConfig.FieldGroup = CityServer.Lawer.DBTool.ToString(dr["台账字段集"]); 
            accountConfig.AddFieldGroup = CityServer.Lawer.DBTool.ToString(dr["台账添加字段集"]);
            accountConfig.EditFieldGroup = CityServer.Lawer.DBTool.ToString(dr["台账编辑字段集"]); 
            accountConfig.SearchFieldGroup = CityServer.Lawer.DBTool.ToString(dr["检索字段集"]); 
            accountConfig.WebShowFieldGroup = CityServer.Lawer.DBTool.ToString(dr["前端显示字段集"]); 
            accountConfig.MobileShowFieldGroup = CityServer.Lawer.DBTool.ToString(dr["手持显示字段集"]); 
            accountConfig.InterfaceName = CityServer.Lawer.DBTool.ToString(dr["接口配置"]);
            accountConfig.Order = CityServer.Lawer.DBTool.ToInt(dr["顺序"]);
            // DataSource is read only when the config table has that column, so tables without it
            // leave the config on the default database.
            if (Robot.DatabaseHelper.Instance.ExistColumn("工单台账模型配置表", "数据源", out errMsg))
            {
                accountConfig.DataSource = CityServer.Lawer.DBTool.ToString(dr["数据源"]);
            }
            else
            {
                accountConfig.DataSource = "";
            }
            // Looks up display aliases of the search fields so the config also carries them in
            // SearchFieldGroupBM.
            sql = "select 别名 from 工单表字段配置表 where 表名 = '" + accountConfig.TableName + "' ";
            // Leading and trailing commas are trimmed first: ",a,b," becomes the array ["a","b"].
            string[] fieldGroupArr = accountConfig.SearchFieldGroup.Trim(',').Split(',');
            // Split always returns at least one element, so this branch always runs; a blank group
            // gives IN ('').
            if (fieldGroupArr.Length > 0)
            {
                sql += " and 字段名 in (";
                for (int i = 0; i < fieldGroupArr.Length; i++)
                {
                    // Each field is quoted and followed by a comma, and the trailing comma is
                    // trimmed below, giving "in ('a','b')".
                    sql = sql + "'" + fieldGroupArr[i] + "',";
                }
                sql = sql.Trim(',');
                sql += ")";
                DataTable dtFieldAlias = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // The lookup has no ORDER BY, so aliases come back in the database's order, not
                // necessarily the order of SearchFieldGroup.
                if (dtFieldAlias != null)
                {
                    foreach (DataRow row in dtFieldAlias.Rows)
                    {
                        // Aliases are joined with commas and the trailing comma is trimmed
                        // afterwards, for example "别名1,别名2".
                        accountConfig.SearchFieldGroupBM = accountConfig.SearchFieldGroupBM + CityServer.Lawer.DBTool.ToString(row["别名"]) + ",";
                    }
                    accountConfig.SearchFieldGroupBM = accountConfig.SearchFieldGroupBM.Trim(',');
                }
            }
            // The list is only ever one element long, matching how callers take element [0].
            lstAccountConfig.Add(accountConfig);
            return lstAccountConfig;
        }
        
        /// <summary>
        /// 分页获取台账数据
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="dateField">日期字段</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">asc,desc</param>
        /// <param name="accountName">台账名称</param>
        /// <param name="info">查询内容</param>
        /// <param name="sqlWhere">需要额外添加的条件</param>
        /// <param name="userId">当前人ID</param>
        /// <param name="totalNum">总数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>台账数据列表</returns>
        public List<AccountModel> GetAccountPageList(string dateFrom, string dateTo, string dateField, int pageSize, int pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string device, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum counts every match before paging; the returned list holds only the
            // requested page.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<AccountModel> lstAccountModel = new List<AccountModel>();
            Robot.DatabaseHelper di = Robot.DatabaseHelper.Instance;
            // An unknown ledger name returns an empty list with the 4001 status that
            // GetAccountConfigInfo set.
            List<AccountConfig> accountConfigs = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (accountConfigs == null)
            {
                return lstAccountModel;
            }
            AccountConfig accountConfig = accountConfigs[0];
            // A model with its own data source has its data queried through a dedicated helper.
            if (!string.IsNullOrWhiteSpace(accountConfig.DataSource))
            {
                di = new Robot.DatabaseHelper(accountConfig.DataSource, true);
            }
            // Rows with 是否删除 = 1 are excluded, so logically deleted records never appear, while
            // NULL counts as not deleted.
            string sql = string.Format("select * from {0} where (是否删除 <>1 or 是否删除 is null) ", accountConfig.TableName);
            // The date and station filters below need 录入时间 and 所属站点, so each is added on demand,
            // and a failure to add it is swallowed.
            if (!di.ExistColumn(accountConfig.TableName, "录入时间", out errMsg))
            {
                try
                {
                    di.InsertColumn(new string[] { accountConfig.TableName }, new string[] { "录入时间" }, new string[] { "datetime" }, out errMsg);
                }
                catch (Exception)
                {

                }
            }
            if (!di.ExistColumn(accountConfig.TableName, "所属站点", out errMsg))
            {
                try
                {
                    di.InsertColumn(new string[] { accountConfig.TableName }, new string[] { "所属站点" }, new string[] { "varchar(1000)" }, out errMsg);
                }
                catch (Exception)
                {

                }
            }
            // The date filter applies only when both ends are given; it is half-open, including
            // dateFrom and excluding dateTo.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Without an explicit date field, the 录入时间 column ensured above is used.
                if (string.IsNullOrWhiteSpace(dateField))
                {
                    dateField = "录入时间";
                }
                sql = sql + " and " + SqlName(dateField) + " >= '" + SqlText(dateFrom) + "' and " + SqlName(dateField) + " < '" + SqlText(dateTo) + "'";
            }
            // Keyword search ORs a LIKE '%info%' over every search field; an empty info still
            // requires at least one search field to be non-NULL.
            if (!string.IsNullOrWhiteSpace(accountConfig.SearchFieldGroup))
            {
                string[] fieldGroupArr = accountConfig.SearchFieldGroup.Trim(',').Split(',');
                if (fieldGroupArr.Length > 0)
                {
                    sql = sql + " and (";
                    for (int i = 0; i < fieldGroupArr.Length; i++)
                    {
                        // With search fields a and b and info x, the clause becomes " and (a like
                        // '%x%' or b like '%x%')".
                        sql = sql + fieldGroupArr[i] + " like '%" + (info ?? "").Replace("'", "''") + "%'";
                        if (i == (fieldGroupArr.Length - 1))
                            sql = sql + ")";
                        else
                            sql = sql + " or ";
                    }
                }

            }
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sqlWhere = sqlWhere.TrimStart(' ');
                // Extra conditions that already start with "and" are appended as they are;
                // anything else gets " and " added in front.
                if (sqlWhere.StartsWith("and"))
                {
                    sql = sql + " " + sqlWhere + " ";
                }
                else
                {
                    sql = sql + " and " + sqlWhere + " ";
                }
            }
            //增加站点过滤
            if (!string.IsNullOrWhiteSpace(userId))
            {
                // Station filtering applies only when a user ID is given and a station list comes
                // back for that user.
                List<string> stationId = WorkFlowManageOper.GetStation(userId).getMe;
                if (stationId != null)
                {
                    List<string> arr = new List<string>();
                    // Rows with no station are visible to everyone, so this condition is always in
                    // the OR list.
                    arr.Add(" (所属站点 is null or 所属站点='') ");
                    foreach (string id in stationId)
                    {
                        // Stations are stored as comma-wrapped lists or a single ID: with ID 7,
                        // ",3,7," matches through the LIKE and "7" through the equality.
                        arr.Add(" (所属站点 like '%," + id + ",%' or 所属站点='" + id + "') ");
                    }
                    if (arr.Count > 0)
                    {
                        sql = sql + " and (" + string.Join(" or ", arr) + ")";
                    }
                }
            }
            // Counting runs on the filtered but unpaged SQL, so totalNum reflects every matching
            // row.
            totalNum = di.GetRecordCount(sql, out errMsg);
            // Paging needs a positive page size, a positive page index and a sort field; otherwise
            // the whole filtered set is returned.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 20 and pageIndex 3, minRow is 41 and maxRow 61; how those bounds
                // are applied is up to GetPagedQuerySql2.
                int minRow = pageSize * (pageIndex - 1) + 1;
                int maxRow = pageSize * pageIndex + 1;//注意这里是+1而不是-1
                // The paging SQL is always produced by the default Instance's Oper, even when di
                // points at another data source.
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minRow, maxRow, direction == "desc");
            }
            DataTable dtAccount = di.ExecuteDataTable(sql, out errMsg);
            // Any error message counts as failure, even when a table came back.
            if (dtAccount == null || errMsg != "")
            {
                statusCode = "3001";
                errMsg = "EX3001：未查询到台账数据" + errMsg;
                return lstAccountModel;
            }

            string sqlField = string.Format("select 字段名,别名,形态 from 工单表字段配置表 where 表名 = '{0}'", accountConfig.TableName);
            // The mobile device value switches to the handheld field group; any other value uses
            // the web group.
            string showFlds = accountConfig.WebShowFieldGroup;
            if (!string.IsNullOrWhiteSpace(device) && device == "mobile")
            {
                showFlds = accountConfig.MobileShowFieldGroup;
            }
            // Split always returns at least one element, so the IN filter on the field metadata is
            // always added.
            if (showFlds.Trim(',').Split(',').Length > 0)
            {
                sqlField += string.Format(" and 字段名 in ({0})", string.Join(",", showFlds.Trim(',').Split(',').Select(item => string.Format("'{0}'", item))));
            }
            System.Data.DataTable dtField = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlField);
            // Each result row becomes an AccountModel with its ID and one TableColumn per
            // configured display field.
            foreach (DataRow dataRow in dtAccount.Rows)
            {
                AccountModel accountModel = new AccountModel();
                accountModel.ID = CityServer.Lawer.DBTool.ToInt(dataRow[DEFAULT_IDENTITY_NAME]);
                // Columns follow the display-field order from the config; fields without metadata
                // are skipped by the continue below.
                for (int i = 0; i < showFlds.Trim(',').Split(',').Length; i++)
                {
                    string fieldName = showFlds.Trim(',').Split(',')[i];
                    DataRow[] arr = dtField.Select("字段名='" + fieldName + "'");
                    if (arr.Length == 0) continue;
                    DataRow row = arr[0];
                    TableColumn tableColumn = new TableColumn();
                    tableColumn.FieldName = row["字段名"].ToString();
                    // Fields whose form mentions time or date are formatted; the others are copied
                    // as strings.
                    if (row["形态"].ToString().Contains("时间") || row["形态"].ToString().Contains("日期"))
                    {
                        string dataResult = "";
                        try
                        {
                            // A DBNull or unparsable value throws inside Convert.ToDateTime and
                            // falls back to the raw string.
                            dataResult = Convert.ToDateTime(dataRow[fieldName]).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        catch
                        {
                            dataResult = CityServer.Lawer.DBTool.ToString(dataRow[fieldName]);
                        }
                        // The 1900-01-01 midnight value is shown as empty.
                        dataResult = dataResult == "1900-01-01 00:00:00" ? "" : dataResult;
                        // Midnight times lose "00:00:00", so a date-only value keeps the date part
                        // followed by a trailing space.
                        dataResult = dataResult.Contains("00:00:00") ? dataResult.Replace("00:00:00", "") : dataResult;
                        tableColumn.FieldValue = dataResult;
                    }
                    else
                    {
                        tableColumn.FieldValue = CityServer.Lawer.DBTool.ToString(dataRow[fieldName]);
                    }
                    accountModel.WebRow.Add(tableColumn);
                }
                lstAccountModel.Add(accountModel);
            }
            return lstAccountModel;
        }
        
        /// <summary>
        /// 要导出的台账列表
        /// </summary>
        /// <param name="accountName">台账名称</param>
        /// <param name="info">查询内容</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">截止日期</param>
        /// <param name="IDArrs">ID字符串</param>
        /// <param name="sqlWhere">需要额外添加的条件</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>导出文件的地址列表</returns>
        public List<string> ExportAccountList(string accountName, string info, string dateFrom, string dateTo, string IDArrs, string sqlWhere, out string statusCode, out string errMsg)
        {
            // Builds an export query from the model's search and display config, runs it and
            // returns a one-element list with the address from Export2Excel, or an empty list on
            // failure.
            statusCode = "0000";
            errMsg = "";
            List<string> url = new List<string>();
            List<AccountConfig> accountConfigs = GetAccountConfigInfo(accountName, out statusCode, out errMsg);
            if (accountConfigs == null)
            {
                return url;
            }
            AccountConfig accountConfig = accountConfigs[0];
            // By default the export uses the web display fields; the data dictionary switch below
            // can widen it to the full field group.
            string[] showFlds = accountConfig.WebShowFieldGroup.Trim(',').Split(',');
            //通过配置控制导出列会不会只导出台账显示字段
            CityWorkFlow.Entity.DataDict dd = CityWorkFlow.Module.WorkFlowSupport.getNodeFromDataDic("通用台账导出为台账字段", "通用配置");
            // Only a node value of exactly "1" selects the full FieldGroup.
            if (dd != null && dd.NODEVALUE == "1")
            {
                showFlds = accountConfig.FieldGroup.Trim(',').Split(',');
            }
            string strFlds = "";
            System.Collections.Generic.List<FieldSchema> fieldSchemas = ToolMethod.GetFieldSchemaByTableName(accountConfig.TableName, "");
            // The select list follows the chosen field order, renaming each column to its
            // configured alias, such as ",a as 别名A".
            for (int i = 0; i < showFlds.Length; i++)
            {
                for (int j = 0; j < fieldSchemas.Count; j++)
                {
                    if (showFlds[i] == fieldSchemas[j].FieldName)
                    {
                        strFlds = strFlds + "," + showFlds[i] + " as " + fieldSchemas[j].Alias;
                    }
                }
            }
            // Trimming removes the leading comma left by the concatenation.
            strFlds = strFlds.Trim(',');
            // A blank WebShowFieldGroup selects every column; this test looks at the web group
            // even when the dictionary switch chose FieldGroup.
            string sql = string.Format("select {0} from {1} t1 where (是否删除 <>1 or 是否删除 is null) ", string.IsNullOrWhiteSpace(accountConfig.WebShowFieldGroup) ? "*" : strFlds, accountConfig.TableName);
            // The keyword search is the same OR of LIKE clauses as in the page list, and is
            // skipped when no search field is configured.
            if (!string.IsNullOrWhiteSpace(accountConfig.SearchFieldGroup.Trim(',')))
            {
                string[] fieldGroupArr = accountConfig.SearchFieldGroup.Trim(',').Split(',');
                sql = sql + " and (";
                for (int i = 0; i < fieldGroupArr.Length; i++)
                {
                    sql = sql + string.Format("{0} like '%{1}%'", fieldGroupArr[i], (info ?? "").Replace("'", "''"));
                    if (i == (fieldGroupArr.Length - 1))
                        sql = sql + ")";
                    else
                        sql = sql + " or ";
                }
            }
            // Each date bound is optional and inclusive, unlike the half-open range used when
            // paging.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql = sql + "and 录入时间 >= '" + SqlText(dateFrom) + "'";
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql = sql + "and 录入时间 <= '" + SqlText(dateTo) + "'";
            }
            // An ID list narrows the export to the chosen rows, with each ID quoted as in
            // "'1','2'".
            if (!string.IsNullOrWhiteSpace(IDArrs))
            {
                sql = sql + " and ID in(" + SqlIdList(IDArrs) + ")";
            }
            // sqlWhere is appended exactly as given, so the caller must supply its own leading
            // space and "and".
            if (!string.IsNullOrWhiteSpace(sqlWhere))
            {
                sql += string.Format("{0}", sqlWhere);
            }
            System.Data.DataTable dt = new DataTable();
            // The query runs on the model's own data source when one is configured, and on the
            // default Instance otherwise.
            if (string.IsNullOrWhiteSpace(accountConfig.DataSource))
            {
                dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            }
            else
            {
                Robot.DatabaseHelper di = new Robot.DatabaseHelper(accountConfig.DataSource, true);
                dt = di.ExecuteDataTable(sql, out errMsg);
            }
            // A null table or any error message returns the empty list with 1004.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                return url;
            }
            //导出数据到台账Excel
            string urlTmp = CitySupport.ExportOper.Export2Excel(dt, accountConfig.AccountName + "台账列表", out statusCode, out errMsg);
            url.Add(urlTmp);
            return url;
        }
    
        /// <summary>
        /// 根据表名和工单编号获取JSON格式台账数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>JSON格式的表数据列表</returns>
        public List<string> GetJsonDataFromTable(string tableName, string caseNo, out string statusCode, out string errMsg)
        {
            // Returns null with 4001 when the query yields no table, an empty list when no rows
            // match, and otherwise a one-element list holding the rows as JSON.
            statusCode = "0000";
            errMsg = "";
            List<string> url = new List<string>();
            // Always reads from the default Instance; the case number is escaped and the table
            // name is bracket-quoted.
            string sql = "select * from " + SqlName(tableName) + " where 工单编号 = '" + (caseNo ?? "").Replace("'", "''") + "'";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null)
            {
                statusCode = "4001";
                errMsg = "EX4001：未查询到表数据信息";
                return null;
            }
            string jsonData = Robot.ConvertToJson.ToJson(dt);
            // A ToJson output of just "]" is treated as no data, and the list stays empty.
            if (jsonData == "]") jsonData = "";
            else url.Add(jsonData);
            return url;
        }

        /// <summary>
        /// Doubles every single quote so the value stays inside a T-SQL string literal, for example
        /// a'b becomes a''b; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Makes a T-SQL bracketed identifier by doubling closing brackets, for example a]b becomes
        /// [a]]b]; null gives [].
        /// </summary>
        private static string SqlName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Turns a comma-separated ID string into a list of quoted literals: "3,5" becomes
        /// "'3','5'", and an empty or null input becomes "''".
        /// </summary>
        private static string SqlIdList(string ids)
        {
            return string.Join(",", (ids ?? "").Split(',').Select(item => "'" + SqlText(item) + "'"));
        }
    
    }
}
