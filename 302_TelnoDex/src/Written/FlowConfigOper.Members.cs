/*
 * Builds the form data a work-order step shows, and turns a posted form back into SQL.
 * GetFlowTableInfo collects the step configurations of the case's finished nodes and its current
 * node, groups them by table, and loads each table's field schema and stored values; a table is
 * read-only unless a step of the current node names it. CaseOverviewGetFlowTableInfo reuses that
 * result. Every SQL builder first passes the posted values through FormValues, which keeps only
 * fields that are real columns (and are in the schema, when one is given). MergeSql, InsertSql or
 * the update builder then quote the names with QuoteName. The variants that return no parameter
 * list hand their SQL to Inline, which writes each parameter in as an N'...' literal or as NULL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using DbPara = Robot.DbPara;
using DBTool = CityServer.Lawer.DBTool;
using TelnoDex.Model.EventManage;
using TelnoDex.Model.WorkFlow.FlowMark;

namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        public List<FlowNodeTableInfo> GetFlowNodeTableInfo(string userId, string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg) => throw Pending.Of("FlowConfigOper.GetFlowNodeTableInfo");
        public List<FlowTableInfo> GetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            // GetFlowInfo's steps gathered by table: the event's own step first, then each table of
            // the nodes done and at hand with its fields and the case's values; the node at hand is
            // edited, a table no step of it names is only seen.
            statusCode = "0000";
            errMsg = "";
            // Only the flow and node names are checked, because they choose the configuration
            // rows; eventCode and caseNo pass through unchecked, and this failure returns status
            // 2001 with null.
            if (string.IsNullOrWhiteSpace(flowName) || string.IsNullOrWhiteSpace(nodeName))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + ": 参数无效...";
                return null;
            }
            FlowTableInfo info = new FlowTableInfo();
            string isCreate;
            // The event's own step, when ToolMethod gives one, is added ahead of any node step, so
            // it comes first both in FlowInfoConfig and in TableMetaDatas.
            FlowInfoConfig eventStep = ToolMethod.GetEventFakeNode(eventCode, caseNo, out isCreate);
            if (eventStep != null)
            {
                info.FlowInfoConfig.Add(eventStep);
                info.TableMetaDatas.Add(new TableMetaData
                {
                    TableName = eventStep.TableName, TableAlias = eventStep.TableAlias, ShowCss = eventStep.ShowCss, ShowTemp = eventStep.ShowTemp, ExportTemp = eventStep.ExportTemp,
                    FlowNodeMeta = ToolMethod.GetEventFakeMeta(eventStep.TableName, eventCode, eventStep.FieldGroup)
                });
            }
            // The order of this list sets the order of the steps and of the tables. The node at
            // hand is appended when the case's history does not hold it yet, for example at a
            // case's first node, so its configuration is still loaded.
            List<string> nodes = FetchAllDoneAndDoingNodes(caseNo);
            if (!nodes.Contains(nodeName))
            {
                nodes.Add(nodeName);
            }
            // One query reads every node configuration of the flow, and each node is matched in
            // memory. The left join keeps a node whose table has no row in 工单表配置表; its alias and
            // template columns then come back null.
            DataTable configs = DatabaseHelper.Instance.ExecuteDataTable(@"select nodeConfig.*, tableConfig.别名, tableConfig.导出模板, tableConfig.显示模板, tableConfig.表格样式
                                     from 工单流程节点配置表 nodeConfig left join 工单表配置表 tableConfig on nodeConfig.表名 = tableConfig.表名
                                     where nodeConfig.流程名称 = @FlowName", out errMsg, DbParam.New("FlowName", flowName));
            // Null means the query failed, whereas an empty table only leads to the "no
            // configuration" error further down. The helper's message is kept behind the EX1004
            // prefix.
            if (configs == null)
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            List<FlowInfoConfig> steps = new List<FlowInfoConfig>();
            foreach (string node in nodes)
            {
                // The first row whose 节点名称 equals the node is used. A node that has no
                // configuration row in this flow is skipped rather than ending the call.
                DataRow row = configs.Rows.Cast<DataRow>().FirstOrDefault(r => DBTool.ToString(r["节点名称"]) == node);
                if (row == null)
                {
                    continue;
                }
                FlowInfoConfig step = GetFlowInfoConfig(row, false);
                step.NodeType = FlowMethod.GetFlowNodeType(step.FlowName, step.NodeName);
                // Only the node at hand is editable and every other node is "scan"; further down,
                // this decides which tables get their fields forced read-only.
                step.ViewState = step.NodeName == nodeName ? "edit" : "scan";
                steps.Add(step);
                info.AssistModules.AddRange(ToolMethod.GetAssistModule(step.FlowName, step.NodeName));
                // 反馈名称 is read only when the result has that column. When the feedback lookup
                // fails it adds nothing, and its status and message are dropped.
                string feedback = configs.Columns.Contains("反馈名称") ? DBTool.ToString(row["反馈名称"]) : "";
                if (!string.IsNullOrWhiteSpace(feedback))
                {
                    string fbStatus, fbErr;
                    info.Feedback.AddRange(GetFeedbackInfo(feedback, out fbStatus, out fbErr) ?? new List<FeedbackInfo>());
                }
            }
            // Neither the done nodes nor the node at hand had a configuration row. The event's own
            // step is not enough to return a result.
            if (steps.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004：工单流程节点配置表中没有节点" + nodeName + "的配置";
                return null;
            }
            info.FlowInfoConfig.AddRange(steps);
            // One entry is made per distinct table, in the order each table first appears among
            // the steps. Steps with no table name give no entry.
            foreach (string table in steps.Select(s => s.TableName).Where(t => !string.IsNullOrWhiteSpace(t)).Distinct())
            {
                List<FlowInfoConfig> tableSteps = steps.Where(s => s.TableName == table).ToList();
                string tableStatus, tableErr;
                // GetTableMeta gets every step that shares the table, so its schema can cover all
                // of their field groups. A table it cannot describe is skipped, and only the first
                // meta it returns is used.
                List<FlowNodeMeta> metas = GetTableMeta(table, tableSteps, "", out tableStatus, out tableErr);
                if (metas == null)
                {
                    continue;
                }
                FlowNodeMeta meta = metas[0];
                // A table stays as configured when any of its steps is the node at hand; otherwise
                // every field is set to ReadOnly 1. Example: done step A and current step B both
                // on table T leave T editable, while a table U named only by A becomes fully
                // read-only.
                bool edited = tableSteps.Any(s => s.ViewState == "edit");
                List<string> fields = new List<string>();
                foreach (SchemaGroup group in meta.Groups)
                {
                    foreach (FieldSchema field in group.Schema)
                    {
                        fields.Add(field.FieldName);
                        if (!edited)
                        {
                            field.ReadOnly = 1;
                        }
                    }
                }
                // Values are fetched for the fields of all groups. The full step list is passed in
                // here, not only the steps of this table.
                meta.Values = ToolMethod.GetTableValue(table, caseNo, fields, steps);
                // Removing any entry with the same name first means that a node table which is
                // also the event's table replaces the event's metadata instead of being listed
                // twice.
                info.TableMetaDatas.RemoveAll(t => t.TableName == table);
                // Alias, style and templates come from the table's first step. CorrectFields joins
                // the field groups of the steps with AllowCorrect 1, each trimmed of outer commas
                // and with empty groups dropped: ",a,b," and "c" give "a,b,c".
                info.TableMetaDatas.Add(new TableMetaData
                {
                    TableName = table, TableAlias = tableSteps[0].TableAlias, ShowCss = tableSteps[0].ShowCss, ShowTemp = tableSteps[0].ShowTemp, ExportTemp = tableSteps[0].ExportTemp,
                    CorrectFields = string.Join(",", tableSteps.Where(s => s.AllowCorrect == 1).Select(s => s.FieldGroup.Trim(',')).Where(g => g != "")),
                    FlowNodeMeta = meta
                });
            }
            // On success the result is always a list holding a single FlowTableInfo.
            return new List<FlowTableInfo> { info };
        }
        public List<FeedbackInfo> GetFeedbackInfo(string fbBiz, out string statusCode, out string errMsg)
        {
            // The feedback settings of a business (设备养护反馈配置表): its feedback table and the fields it shows.
            statusCode = "0000";
            // A null business name is sent as "" rather than NULL. Each matching row becomes one
            // FeedbackInfo, so an unknown business gives an empty list, not null.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 设备反馈表, 包含字段集, 排除字段集 from 设备养护反馈配置表 where 业务名称 = @Biz", out errMsg, DbParam.New("Biz", fbBiz ?? ""));
            if (dt == null)
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }
            return dt.Rows.Cast<DataRow>().Select(r => new FeedbackInfo
            {
                FBBiz = fbBiz,
                FBTable = DBTool.ToString(r["设备反馈表"]),
                FBIncludeFields = DBTool.ToString(r["包含字段集"]),
                FBExcludeFields = DBTool.ToString(r["排除字段集"])
            }).ToList();
        }
        public List<FlowTableInfo> CaseOverviewGetFlowTableInfo(string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            // The case's forms as GetFlowTableInfo gives them, every field only seen (an overview).
            List<FlowTableInfo> infos = GetFlowTableInfo(eventCode, caseNo, flowName, nodeName, out statusCode, out errMsg);
            // Only a successful result is made read-only. A failure is returned with
            // GetFlowTableInfo's own status and message, and infos[0] exists because success
            // always yields one item.
            if (infos != null)
            {
                new EquipmentMaintenance().UnEditableTableInfo(infos[0]);
            }
            return infos;
        }

        // The SQL that saves a form's values (FlowNodeMeta.Values) into a table: the values of the
        // fields of the schema (all of them without one) that the table has as columns; an empty
        // value of a number or time field is NULL. A case's table is keyed by 工单编号, an event's
        // by 事件编号, a feedback's by the key given.

        public static string GetMergeIntoSqlAndParams(List<FieldSchema> schemaList, string tableName, FlowInfoPostParam param, out List<DbPara> dbParaList)
        {
            // A case table is merged on 工单编号 with the case number. The parameters returned must be
            // passed along with the SQL when it runs.
            return MergeSql(tableName, "工单编号", param.caseInfo.CaseNo, FormValues(schemaList, tableName, param.flowNodeMeta), out dbParaList);
        }

        public static string GetMergeIntoSqlEventAndParams(List<FieldSchema> schemaListSync, string eventMainTable, FlowInfoPostParam param, out List<DbPara> dbParas)
        {
            // An event table is merged on 事件编号 with the event code in the same way; only the key
            // differs from the case variant.
            return MergeSql(eventMainTable, "事件编号", param.caseInfo.EventCode, FormValues(schemaListSync, eventMainTable, param.flowNodeMeta), out dbParas);
        }

        /// <summary>
        /// This is the same MERGE as GetMergeIntoSqlAndParams, but with every parameter written
        /// into the text, so the SQL runs with no parameters.
        /// </summary>
        public static string GetMergeIntoSql(List<FieldSchema> schemaListSync, string caseTabble, FlowInfoPostParam param)
        {
            List<DbPara> paras;
            return Inline(MergeSql(caseTabble, "工单编号", param.caseInfo.CaseNo, FormValues(schemaListSync, caseTabble, param.flowNodeMeta), out paras), paras);
        }

        public static string GetMergeIntoSqlEvent(List<FieldSchema> schemaListSync, string eventMainTable, FlowInfoPostParam param)
        {
            List<DbPara> paras;
            return Inline(MergeSql(eventMainTable, "事件编号", param.caseInfo.EventCode, FormValues(schemaListSync, eventMainTable, param.flowNodeMeta), out paras), paras);
        }

        /// <summary>An event's form merged into its table (by 事件编号).</summary>
        public static string GetMergeIntoSql(string tableName, FlowInfoPostParam dataParam)
        {
            // A null schema makes FormValues take every posted field that the table has as a
            // column, with no empty-to-NULL conversion.
            return GetMergeIntoSqlEvent(null, tableName, dataParam);
        }

        public static string GetInsertIntoSqlAndParams(List<FieldSchema> schemaList, string tableName, FlowInfoPostParam dataParam, out List<SqlParameter> eventParams)
        {
            List<KeyValuePair<string, object>> values = FormValues(schemaList, tableName, dataParam.flowNodeMeta);
            // Parameters are named @p0, @p1 and so on in the order of the values, matching
            // InsertSql's VALUES list. A null value becomes DBNull.Value so that the column is
            // written as NULL.
            eventParams = values.Select((v, i) => new SqlParameter("@p" + i, v.Value ?? DBNull.Value)).ToList();
            return InsertSql(tableName, values);
        }

        public static string GetInsertIntoSql(List<FieldSchema> schemaList, string tableName, FlowInfoPostParam dataParam)
        {
            List<KeyValuePair<string, object>> values = FormValues(schemaList, tableName, dataParam.flowNodeMeta);
            // The insert variants that return only text build the same @pN names and inline them,
            // so the literal order matches the column order.
            return Inline(InsertSql(tableName, values), values.Select((v, i) => DbPara.New("p" + i, v.Value)).ToList());
        }

        public static string GetInsertIntoSql(string table, FlowInfoPostParam data)
        {
            return GetInsertIntoSql(null, table, data);
        }

        public string GetFeedbackInsertSql(List<FieldSchema> lstFieldSchema, string tableName, FlowNodeMeta data)
        {
            // This is the feedback form's insert, taking the FlowNodeMeta directly instead of a
            // posted FlowInfoPostParam.
            List<KeyValuePair<string, object>> values = FormValues(lstFieldSchema, tableName, data);
            return Inline(InsertSql(tableName, values), values.Select((v, i) => DbPara.New("p" + i, v.Value)).ToList());
        }

        public string GetFeedbackInsertSqlToParameter(List<FieldSchema> schemaList, string tableName, FlowNodeMeta flowNodeMeta, out List<SqlParameter> sqlParameters)
        {
            List<KeyValuePair<string, object>> values = FormValues(schemaList, tableName, flowNodeMeta);
            sqlParameters = values.Select((v, i) => new SqlParameter("@p" + i, v.Value ?? DBNull.Value)).ToList();
            return InsertSql(tableName, values);
        }

        /// <summary>A feedback record's form written over the record whose ID is given.</summary>
        public static string GetFeedbackUpdateSql(List<FieldSchema> lstSyncToFY, string iD, string accountTable, FlowNodeMeta node)
        {
            return GetFeedbackUpdateSql(lstSyncToFY, "ID", iD, accountTable, node);
        }

        /// <summary>A form written over the records of a table whose key field has the value given ("" when there is nothing to write).</summary>
        public static string GetFeedbackUpdateSql(List<FieldSchema> lstSyncToBT, string key, string taskNO, string taskTable, FlowNodeMeta node)
        {
            // The key column is removed from the values so the form can never overwrite it. When
            // nothing is left, no statement is built.
            List<KeyValuePair<string, object>> values = FormValues(lstSyncToBT, taskTable, node).Where(v => !string.Equals(v.Key, key, StringComparison.OrdinalIgnoreCase)).ToList();
            if (values.Count == 0)
            {
                return "";
            }
            List<DbPara> paras = values.Select((v, i) => DbPara.New("p" + i, v.Value)).ToList();
            // The key value is added last as @key, after all @pN parameters, and is inlined with
            // them.
            paras.Add(DbPara.New("key", taskNO));
            string sql = string.Format("UPDATE {0} SET {1} WHERE {2} = @key", QuoteName(taskTable),
                string.Join(",", values.Select((v, i) => QuoteName(v.Key) + " = @p" + i)), QuoteName(key));
            return Inline(sql, paras);
        }

        private static string MergeSql(string tableName, string keyField, string keyValue, List<KeyValuePair<string, object>> values, out List<DbPara> dbParas)
        {
            // The key field is dropped from the values because it is supplied through @key,
            // compared without regard to case; its value comes from the parameters, not from the
            // form.
            values = values.Where(v => !string.Equals(v.Key, keyField, StringComparison.OrdinalIgnoreCase)).ToList();
            dbParas = values.Select((v, i) => DbPara.New("p" + i, v.Value)).ToList();
            dbParas.Add(DbPara.New("key", keyValue));
            string key = QuoteName(keyField);
            // The source row is one SELECT of @key, so rows match on the key alone. Example:
            // values A, B on table T with key 工单编号 give MERGE INTO [T] t USING (SELECT @key AS
            // [工单编号]) s ON t.[工单编号] = s.[工单编号] WHEN MATCHED THEN UPDATE SET t.[A] = @p0,t.[B] =
            // @p1 WHEN NOT MATCHED THEN INSERT ([工单编号],[A],[B]) VALUES (@key,@p0,@p1);
            string sql = string.Format("MERGE INTO {0} t USING (SELECT @key AS {1}) s ON t.{1} = s.{1}", QuoteName(tableName), key);
            // With no values there is no WHEN MATCHED branch, because UPDATE SET needs at least
            // one column. The merge then only inserts a missing key row.
            if (values.Count > 0)
            {
                sql += " WHEN MATCHED THEN UPDATE SET " + string.Join(",", values.Select((v, i) => "t." + QuoteName(v.Key) + " = @p" + i));
            }
            sql += string.Format(" WHEN NOT MATCHED THEN INSERT ({0}{1}) VALUES (@key{2});", key,
                string.Concat(values.Select(v => "," + QuoteName(v.Key))), string.Concat(values.Select((v, i) => ",@p" + i)));
            return sql;
        }

        private static string InsertSql(string tableName, List<KeyValuePair<string, object>> values)
        {
            // The column list and the @pN placeholders follow the same index order that the
            // callers use to build the parameters.
            return string.Format("INSERT INTO {0} ({1}) VALUES ({2});", QuoteName(tableName),
                string.Join(",", values.Select(v => QuoteName(v.Key))), string.Join(",", values.Select((v, i) => "@p" + i)));
        }

        /// <summary>The form's values of the schema's fields that are columns of the table (the last value of a field counts).</summary>
        private static List<KeyValuePair<string, object>> FormValues(List<FieldSchema> schemaList, string tableName, FlowNodeMeta meta)
        {
            // Columns are looked up in information_schema by TABLE_NAME alone, after brackets are
            // trimmed from the ends and "dbo." is removed, so "[dbo.X]" and "X" both look up X.
            // Names compare without regard to case.
            var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select COLUMN_NAME from information_schema.columns where TABLE_NAME = @TableName",
                new DbPara[] { DbPara.New("TableName", (tableName ?? "").Trim('[', ']').Replace("dbo.", "")) });
            // When the column lookup fails, the set stays empty and every posted value is dropped.
            if (dt != null)
            {
                foreach (DataRow row in dt.Rows)
                {
                    columns.Add(row[0].ToString());
                }
            }
            var result = new List<KeyValuePair<string, object>>();
            if (meta == null || meta.Values == null)
            {
                return result;
            }
            foreach (TableValue tv in meta.Values)
            {
                if (tv == null || string.IsNullOrWhiteSpace(tv.FieldName) || !columns.Contains(tv.FieldName))
                {
                    continue;
                }
                // With a schema list, a field that is not in it is skipped. With no list, every
                // field that is a column passes, and schema stays null.
                FieldSchema schema = schemaList == null ? null : schemaList.Find(s => string.Equals(s.FieldName, tv.FieldName, StringComparison.OrdinalIgnoreCase));
                if (schemaList != null && schema == null)
                {
                    continue;
                }
                object value = tv.FieldValue;
                // An empty value of a field typed 数字, 时间, 日期 or 仅时间 is written as NULL instead of
                // ''. Text fields keep ''.
                if (string.IsNullOrEmpty(tv.FieldValue) && schema != null && (schema.Type == "数字" || schema.Type == "时间" || schema.Type == "日期" || schema.Type == "仅时间"))
                {
                    value = null;
                }
                // A repeated field replaces its earlier value and moves to the end: values A=1,
                // B=2, A=3 give B=2, A=3.
                result.RemoveAll(v => string.Equals(v.Key, tv.FieldName, StringComparison.OrdinalIgnoreCase));
                result.Add(new KeyValuePair<string, object>(tv.FieldName, value));
            }
            return result;
        }

        private static string QuoteName(string name)
        {
            // Each dot-separated part is bracketed after its outer brackets are stripped, and any
            // inner ']' is doubled: "dbo.[T]" gives [dbo].[T], "a]b" gives [a]]b], and null gives
            // [].
            return string.Join(".", (name ?? "").Split('.').Select(p => "[" + p.Trim().TrimStart('[').TrimEnd(']').Replace("]", "]]") + "]"));
        }

        /// <summary>The SQL with its parameters written in as literals (for the callers that run it without them).</summary>
        private static string Inline(string sql, List<DbPara> paras)
        {
            // Longer names are replaced first, and \b keeps @p1 from matching inside @p10. Each
            // value becomes N'...' with its quotes doubled, and null or DBNull becomes NULL; for
            // example O'Neil gives N'O''Neil'. '$' is doubled because Regex.Replace reads it as a
            // substitution marker.
            foreach (DbPara para in paras.OrderByDescending(p => p.Name.Length))
            {
                string literal = para.Value == null || para.Value == DBNull.Value ? "NULL" : "N'" + Convert.ToString(para.Value).Replace("'", "''") + "'";
                sql = System.Text.RegularExpressions.Regex.Replace(sql, "@" + para.Name + @"\b", literal.Replace("$", "$$"));
            }
            return sql;
        }
    }
}
