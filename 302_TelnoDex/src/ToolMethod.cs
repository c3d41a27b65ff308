/*
 * Reads work-order configuration tables through DatabaseHelper.Instance and turns the rows into
 * FieldSchema, FlowInfoConfig and AssistModule objects, grouped schemas and field/value lists for
 * display and hand-over. The main path goes through GetFieldSchemaByTableName, which reads the
 * field config table. Flow-specific overrides are then applied to those schemas,
 * GetFieldValuesByFieldSchemas reads one record's columns, and GetFieldValDic with
 * GetKeyValMatchTVList pairs names with values. Every method is static and keeps no state of its
 * own; each call opens its own query, so calls can come in any order. Failures mostly reach
 * callers as null or empty results, and only two methods write to Logger. A few standalone helpers
 * split GIS strings, validate pipeline geometry rows, normalise an end date and clone objects by
 * XML round trip.
 */
using CityServer.FileDownload;
using CityServer.LogManager;
using CityServer.WorkFlow;
using MelveTec.WorkFlowDao;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using System.Xml.Serialization;
using ZY_MapGIS_CitySvr_NewNotification;

namespace TelnoDex
{
    /// <summary>
    /// Holds only static helpers and has no fields, so each method works from its arguments and the
    /// database alone.
    /// </summary>
    public class ToolMethod
    {
        /// <summary>
        /// 查询表字段配置
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldGroup">字段集</param>
        /// <returns>指定表名指定字段集的表字段配置信息</returns>
        public static DataTable DTTableFieldConfigQuery(string tableName, string fieldGroup = "")
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            // Returns configured fields whose column really exists in the target table, filtered
            // by table and comma list and sorted by 显示顺序. It returns null, after writing a log
            // entry, both on a database error and when nothing matches. A two-argument call binds
            // to this overload, because C# prefers the candidate that needs no default value
            // filled in.
            string errMsg = "";
            List<DbPara> listPara = new List<DbPara>();
            // The join on TABLE_NAME and COLUMN_NAME drops config rows whose column is missing
            // from the real table, and "where 1=1" lets every optional filter be appended with a
            // plain " and ".
            string sql = @"select * from 工单表字段配置表 join information_schema.columns 
                           on 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME
                           where 1=1 ";
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                sql += " and 表名 = @TableName ";
                listPara.Add(DbPara.New("TableName", tableName));
            }
            if (!string.IsNullOrWhiteSpace(fieldGroup))
            {
                sql += @" and @fieldGroup like '%,' + 字段名 + ',%'
";
                // Wrapping the list in commas makes LIKE match whole names. For "a,b" the
                // parameter is ",a,b,", so field a matches '%,a,%' but field ab does not. A list
                // the caller already wrapped becomes ",,a,b,," and still matches.
                listPara.Add(DbPara.New("fieldGroup", ("," + fieldGroup + ",")));
            }
            sql += " order by 显示顺序 asc";
            DataTable dt;
            // Parameters are passed only when a filter added some; with no table and no field
            // group the whole ordered config list is read.
            if (listPara.Count > 0)
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, listPara.ToArray());
            else
                dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table short-circuits the first test before Rows is touched. Zero rows is
            // treated like a database error, so callers cannot tell "nothing configured" from a
            // failed query.
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count == 0)
            {
                errNo = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                    errMsg = "EX" + errNo + "：" + errMsg;
                else
                    errMsg = "EX" + errNo + "：工单表字段配置表中没有相关字段集...";
                // The log entry carries the SQL text and the client IP, which is the only trace of
                // why this overload returned null.
                Logger.Append(DateTime.Now, "表字段架构", "DTTableFieldConfigQuery", 1, "查询失败", "errMsg:" + errMsg + ";sql:" + sql, DBTool.GetClientIP());
                return null;
            }
            else
                return dt;
        }

        /// <summary>
        /// 查询表字段配置
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="includeFields">包含的字段集</param>
        /// <param name="excludeFields">排除的字段集</param>
        /// <returns>指定表名指定字段集的表字段配置信息</returns>
        public static DataTable DTTableFieldConfigQuery(string tableName, string includeFields = "", string excludeFields = "")
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            // Same result shape as the first overload, plus 表格样式 from the table config, with
            // optional include and exclude lists and no logging. It is reached only with three
            // arguments or a named excludeFields.
            string errMsg = "";
            List<DbPara> listPara = new List<DbPara>();
            // The left join keeps fields whose table has no row in 工单表配置表, leaving 表格样式 null; the
            // comma join with information_schema.columns is narrowed later.
            string sql = @"select t1.*,t2.表格样式 from 工单表字段配置表 t1 left join dbo.工单表配置表 t2 on t1.表名=t2.表名,information_schema.columns where 1=1
";
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                sql += @"and t1.表名 = @TableName
";
                listPara.Add(DbPara.New("TableName", tableName));
            }
            if (!string.IsNullOrWhiteSpace(includeFields))
            {
                sql += @"and @IncludeFields like '%,' + 字段名 + ',%'
";
                // Include and exclude can both apply, and a field must satisfy both. For include
                // "a,b,c" and exclude "b" only a and c remain.
                listPara.Add(DbPara.New("IncludeFields", "," + includeFields + ","));
            }
            if (!string.IsNullOrWhiteSpace(excludeFields))
            {
                sql += @"and @ExcludeFields not like '%,' + 字段名 + ',%'
";
                listPara.Add(DbPara.New("ExcludeFields", "," + excludeFields + ","));
            }
            // This condition turns the comma join into an inner match. Without it, every config
            // row would pair with every column in the database.
            sql += @"and t1.表名 = information_schema.columns.TABLE_NAME and t1.字段名 = information_schema.columns.COLUMN_NAME
";
            sql += @"order by 显示顺序 asc
";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, listPara.ToArray());
            // Same null-on-error-or-empty rule as the first overload, but with no log entry.
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count == 0)
            {
                errNo = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                    errMsg = "EX" + errNo + "：" + errMsg;
                else
                    errMsg = "EX" + errNo + "：工单表字段配置表中没有相关字段集...";
                return null;
            }
            else
                return dt;
        }

        /// <summary>
        /// 查询表字段配置
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="uiGroup">界面分组</param>
        /// <returns>指定表名指定界面分组的表字段配置信息</returns>
        public static DataTable DTTableFieldConfigQueryByUiGroup(string tableName, string uiGroup)
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            string errMsg = "";
            List<DbPara> listPara = new List<DbPara>();
            // Filters by 界面分组 instead of a field list. with(nolock) lets SQL Server read without
            // waiting on locks, which can include uncommitted rows.
            string sql = @"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 1=1
";
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                sql += @"and 表名 = @TableName
";
                listPara.Add(DbPara.New("TableName", tableName));
            }
            if (!string.IsNullOrWhiteSpace(uiGroup))
            {
                sql += @"and 界面分组 = @UiGroup
";
                listPara.Add(DbPara.New("UiGroup", uiGroup));
            }
            // The join condition comes after the optional filters but is still required; dropping
            // it would multiply each config row by every database column.
            sql += @"and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME
";
            sql += @"order by 显示顺序 asc
";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, listPara.ToArray());
            // An empty UI group is treated like a failure and yields null.
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count == 0)
            {
                errNo = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "EX" + errNo + "：" + errMsg;
                }
                else
                    errMsg = "EX" + errNo + "：工单表字段配置表中没有相关字段集...";
                return null;
            }
            else
                return dt;
        }

        /// <summary>
        /// 查询表字段配置
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="uiGroup">界面分组</param>
        /// <returns>指定表名指定界面分组的表字段配置信息</returns>
        public static DataTable DTTableFieldConfigQueryByUiGroupV2(string tableName, string uiGroup)
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            string errMsg = "";
            List<DbPara> listPara = new List<DbPara>();
            // Unlike the other queries, this one has no information_schema join, so config rows
            // come back even if their column is absent from the real table.
            string sql = @"select * from 工单表字段配置表 where 1=1
";
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                sql += @" and 表名 = @TableName
";
                listPara.Add(DbPara.New("TableName", tableName));
            }
            if (!string.IsNullOrWhiteSpace(uiGroup))
            {
                sql += @" and 界面分组 = @UiGroup
";
                listPara.Add(DbPara.New("UiGroup", uiGroup));
            }
            sql += @"order by 显示顺序 asc
";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, listPara.ToArray());
            // Null on error or no rows, as in the other config queries.
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count == 0)
            {
                errNo = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "EX" + errNo + "：" + errMsg;
                }
                else
                    errMsg = "EX" + errNo + "：工单表字段配置表中没有相关字段集...";
                return null;
            }
            else
                return dt;
        }

        /// <summary>
        /// 查询可补正字段集
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldGroup">字段集</param>
        /// <returns>指定表名指定可补正字段集的表字段配置信息</returns>
        public static string GetCorrectFields(string tableName, string fieldGroup = "")
        {
            // Builds a comma-joined list of field names marked 可否补正 = 1 that exist as real
            // columns. An empty string means none were found.
            string correcFields = "";
            List<DbPara> listPara = new List<DbPara>();
            // There is no order by here, so the names come back in whatever order the database
            // returns them.
            string sql = @"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 可否补正 = 1
";
            sql += @"and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME
";
            if (!string.IsNullOrWhiteSpace(tableName))
            {
                sql += @" and 表名 = @TableName
";
                listPara.Add(DbPara.New("TableName", tableName));
            }
            if (!string.IsNullOrWhiteSpace(fieldGroup))
            {
                if (fieldGroup.IndexOf(',') != 0 || fieldGroup.LastIndexOf(',') != fieldGroup.Length - 1)
                {
                    // 首尾不为，时，统一为首尾带，的形式
                    fieldGroup = "," + fieldGroup.Trim(',') + ",";
                }
                sql += @" and @FieldGroup like '%,' + 字段名 + ',%'
";
                // After the normalisation above, commas are added once more. "a,b" becomes
                // ",,a,b,," in the parameter, and '%,a,%' still matches inside it.
                listPara.Add(DbPara.New("FieldGroup", "," + fieldGroup + ","));
            }
            // This overload has no error out-parameter, and the loop below reads dt.Rows directly.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, listPara.ToArray());
            foreach (DataRow dr in dt.Rows)
            {
                string fieldName = DBTool.ToString(dr["字段名"]);
                correcFields += fieldName + ",";
            }
            // Trimming removes the trailing separator left by the loop, so "a,b," becomes "a,b".
            correcFields = correcFields.Trim(',');
            return correcFields;
        }

        /// <summary>
        /// 获取表的字段信息
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldGroup">字段集</param>
        /// <returns>表中指定字段集列中的字段信息</returns>
        public static List<FieldSchema> GetFieldSchemaByTableName(string tableName, string fieldGroup = "")
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            string errMsg = "";
            // Binds to the two-parameter overload, so only fields that exist as real columns are
            // returned, ordered by 显示顺序.
            DataTable dt = DTTableFieldConfigQuery(tableName, fieldGroup);
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count == 0)
            {
                errNo = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                    errMsg = "EX" + errNo + "：" + errMsg;
                else
                    errMsg = "EX" + errNo + "：工单表字段配置表中没有相应的字段信息，请确认！";
            }
            List<FieldSchema> fs = new List<FieldSchema>();
            // A null table from a failed or empty query yields an empty list, so this method
            // returns an empty list rather than null.
            if (dt != null)
                foreach (DataRow dr in dt.Rows)
                {
                    // Each row is turned into a FieldSchema by FlowConfigOper with the second
                    // argument fixed at 0.
                    FieldSchema schema = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                    fs.Add(schema);
                }
            return fs;
        }

        /// <summary>
        /// 获取表的字段信息，并用业务流程数据覆盖对应数据行
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="fieldGroup">字段集</param>
        /// <returns>表中指定字段集列中的字段信息</returns>
        public static List<FieldSchema> GetOverriddenFieldSchemaByTableName(string tableName, string flowName, string fieldGroup = "")
        {
            string errNo = "";

            string errMsg = "";
            // Both the table name and the flow name are required; a blank one yields null before
            // any query runs.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(flowName))
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：表名和流程名称不能为空...";
                return null;
            }
            List<FieldSchema> fsList = GetFieldSchemaByTableName(tableName, fieldGroup);
            // The override list is null when 工单表字段覆盖配置表 has no rows for this table, flow and field
            // list.
            List<FieldSchema> fsOverrideList = GetOverrideTableByFlowName(tableName, flowName, fieldGroup);
            // With a null override list the base list comes back unchanged. Otherwise matching
            // FieldSchema objects in fsList are modified in place, and the same list is returned.
            fsList = GetOverriddenSchemaList(fsList, fsOverrideList);
            return fsList;
        }

        /// <summary>
        /// 获取节点字段集中的表字段信息
        /// 从工单流程节点配置表中获取字段集，然后根据获取的字段集查询工单表字段配置表中的字段信息并返回
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">流程节点名称</param>
        /// <returns> 字段集里所有的字段信息，包括字段名、类型、长度、别名、解释等 </returns>
        public static List<FieldSchema> GetFieldSchemaByFlowNode(string flowName, string nodeName)
        {
            string errNo = "0000";
            string errMsg = "";
            List<DbPara> paras = new List<DbPara>();
            // Either filter can be skipped, so a blank node name matches every node of the flow
            // and a blank flow name matches across flows.
            string sql = @"select * from 工单流程节点配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += " and 流程名称 = @FlowName";
                paras.Add(DbPara.New("FlowName", flowName));
            }
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += " and 节点名称 = @NodeName";
                paras.Add(DbPara.New("NodeName", nodeName));
            }
            List<FlowInfoConfig> flowConfigList = new List<FlowInfoConfig>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras.ToArray());
            // Null is returned on a query error or when no node row matches.
            if (dt == null || dt.Rows.Count == 0)
            {
                errNo = "1004";
                errMsg = "EX1004:流程信息未配置，无法查询到对应信息";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                FlowInfoConfig ficNew = new FlowInfoConfig();
                ficNew.FlowName = dr["流程名称"].ToString();
                ficNew.NodeName = dr["节点名称"].ToString();
                ficNew.TableName = dr["表名"].ToString();
                ficNew.FieldGroup = dr["字段集"].ToString();
                flowConfigList.Add(ficNew);
            }
            // Only the first matching row is used. Its table and 字段集 choose the schema, and that
            // same node config is then applied through TableSchemaOverride.
            List<FieldSchema> fs = GetFieldSchemaByTableName(flowConfigList[0].TableName, flowConfigList[0].FieldGroup);
            fs = FlowConfigOper.TableSchemaOverride(flowConfigList[0], fs, "");
            return fs;
        }

        /// <summary>
        /// 根据字段架构列表生成分组的字段架构列表
        /// </summary>
        /// <param name="schemaList">传入的字段架构列表</param>
        /// <returns>分组后的字段架构列表</returns>
        public static List<SchemaGroup> GetSchemaGroupByFieldSchema(List<FieldSchema> schemaList)
        {
            List<SchemaGroup> schemaGroupList = new List<SchemaGroup>();
            // A null input gives an empty list, so callers can iterate the result without a null
            // check.
            if (schemaList == null)
            {
                return schemaGroupList;
            }
            // Groups keep the order in which their first field appears, and fields keep input
            // order inside a group.
            foreach (FieldSchema fs in schemaList)
            {
                bool isExist = false;
                foreach (SchemaGroup sg in schemaGroupList)
                {
                    // 顺序存储，当同一组字段已存在于列表中时，向该组字段集中添加该组字段
                    if (fs.UIGroup.ToUpper() == sg.GroupName.ToUpper())
                    {
                        sg.Schema.Add(fs);
                        // A group starts with its first field's Visible value and becomes 1 once
                        // any member has Visible 1. For fields A(g,0), B(G,1), C(h,0) the result
                        // is g with A and B, visible 1, and h with C, visible 0.
                        if (fs.Visible == 1)
                            sg.Visible = 1;
                        isExist = true;
                        break;
                    }
                }
                // 当最后的字段集中没有找到该组字段时，创建新组字段集添加至列表结尾
                if (!isExist)
                {
                    // A field whose group is not yet listed opens a new group at the end of the
                    // list.
                    SchemaGroup newGroup = new SchemaGroup();
                    newGroup.Schema.Add(fs);
                    newGroup.GroupName = fs.UIGroup;
                    newGroup.Visible = fs.Visible;
                    schemaGroupList.Add(newGroup);
                }
            }
            return schemaGroupList;
        }

        /// <summary>
        /// 根据传入覆盖字段集的属性覆盖原始字段集的属性
        /// </summary>
        /// <param name="schemaList">原始字段集</param>
        /// <param name="schemaOverrideList">覆盖字段集</param>
        /// <returns>覆盖后的字段集</returns>
        public static List<FieldSchema> GetOverriddenSchemaList(List<FieldSchema> schemaList, List<FieldSchema> schemaOverrideList)
        {
            string errNo = "0000";
            string errMsg = "";
            // Null is returned only when both inputs are null; a null on one side returns the
            // other list unchanged.
            if (schemaList == null && schemaOverrideList == null)
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：传入的参数均为空，不能覆盖，请检查...";
                return null;
            }
            else if (schemaList == null)
            {
                return schemaOverrideList;
            }
            else if (schemaOverrideList == null)
            {
                return schemaList;
            }
            else
            {
                // Works in place: the objects in schemaList are changed and schemaList itself is
                // returned, so callers holding those objects see the new values.
                foreach (FieldSchema originalField in schemaList)
                {
                    FieldSchema fsOverridden = null;
                    foreach (FieldSchema overriddenField in schemaOverrideList)
                    {
                        // Table and field names are compared without case, and the first matching
                        // override wins if the override list has duplicates.
                        if (string.Compare(originalField.TableName, overriddenField.TableName, true) == 0 &&
                            string.Compare(originalField.FieldName, overriddenField.FieldName, true) == 0)
                        {
                            fsOverridden = overriddenField;
                            break;
                        }
                    }
                    if (fsOverridden == null)
                    {
                        // Fields without an override keep every original value.
                        continue;
                    }
                    // Only these fourteen properties are copied from the override. FieldName,
                    // TableName and any other FieldSchema members keep their original values.
                    originalField.Alias = fsOverridden.Alias;
                    originalField.UIGroup = fsOverridden.UIGroup;
                    originalField.TableGroup = fsOverridden.TableGroup;
                    originalField.Type = fsOverridden.Type;
                    originalField.Shape = fsOverridden.Shape;
                    originalField.Unit = fsOverridden.Unit;
                    originalField.ConfigInfo = fsOverridden.ConfigInfo;
                    originalField.PresetValue = fsOverridden.PresetValue;
                    originalField.RowSpan = fsOverridden.RowSpan;
                    originalField.ColSpan = fsOverridden.ColSpan;
                    originalField.ReadOnly = fsOverridden.ReadOnly;
                    originalField.ValidateRule = fsOverridden.ValidateRule;
                    originalField.AllowCorrect = fsOverridden.AllowCorrect;
                    originalField.Visible = fsOverridden.Visible;
                }
                return schemaList;
            }
        }

        /// <summary>
        /// 获取配置表中的数据，用业务流程数据覆盖这些数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="fieldGroup">字段集</param>
        /// <returns>表中指定字段集列中的字段信息</returns>
        public static List<FieldSchema> GetOverrideTableByFlowName(string tableName, string flowName, string fieldGroup = "")
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            string errMsg = "";
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(flowName))
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：表名或流程名为空，无法查询覆盖表中的数据...";
                return null;
            }
            List<DbPara> paras = new List<DbPara>();
            // Both filters are mandatory, and the guard above ensures neither is blank.
            string sql = @"select * from 工单表字段覆盖配置表 where 表名 = @TableName and 流程名称 = @FlowName";
            paras.Add(DbPara.New("TableName", tableName));
            paras.Add(DbPara.New("FlowName", flowName));
            // An empty field list means every override row for the table and flow is read.
            if (fieldGroup != "")
            {
                // Each name becomes its own parameter in an IN list. For "a,b" the SQL gains " and
                // 字段名 in (@Field0,@Field1)" with parameters a and b. A leading or trailing comma
                // adds an empty name that matches no field.
                string[] fields = fieldGroup.Split(',');
                for (int i = 0; i < fields.Length; i++)
                {
                    if (i == 0)
                    {
                        sql += string.Format(@" and 字段名 in (@Field{0}", i);
                    }
                    else
                    {
                        sql += string.Format(@",@Field{0}", i);
                    }
                    paras.Add(DbPara.New("Field" + i, fields[i]));
                }
                sql += ")";
            }
            // Null is returned on an error or when there are no override rows;
            // GetOverriddenSchemaList treats that null as "no overrides".
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras.ToArray());
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count == 0)
            {
                errNo = "1004";
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    errMsg = "EX" + errNo + "：" + errMsg;
                }
                else
                    errMsg = "EX" + errNo + "：表字段覆盖配置表中没有信息...";

                return null;
            }
            else
            {
                List<FieldSchema> lstFs = new List<FieldSchema>();
                foreach (DataRow dr in dt.Rows)
                {
                    // Override rows are converted with the same FlowConfigOper call as the base
                    // config rows, so both lists have the same FieldSchema shape.
                    FieldSchema schema = FlowConfigOper.GetFieldSchemaByDataRow(dr, 0);
                    lstFs.Add(schema);
                }
                return lstFs;
            }
        }

        /// <summary>
        /// 获取某张表中的某个字段或某些字段的集合
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="fieldList">字段集</param>
        /// <param name="flowConfigList">流程节点表配置中的各个配置信息</param>
        public static List<TableValue> GetTableValue(string tableName, string caseNo, List<string> fieldList, List<FlowInfoConfig> flowConfigList = null)
        {
            // fieldList must not be null. An empty list joins to "" and so asks ConvertTypeOfField
            // for every configured field.
            Dictionary<string, string> val = ConvertTypeOfField(tableName, caseNo, string.Join(",", fieldList.ToArray()), flowConfigList);

            // A null dictionary, from a blank table name or a schema that could not be built,
            // gives an empty list.
            if (val == null)
            {
                return new List<TableValue>();
            }
            // The caller's own list gains every returned key here, so it is no longer empty after
            // this call.
            if (fieldList.Count == 0) //此时传入的是空的字段集，则val中所有数据都应返回
            {
                fieldList.AddRange(val.Keys);
            }
            // Output follows fieldList order, and names missing from the dictionary get an empty
            // value.
            return GetKeyValMatchTVList(fieldList, val);
        }

        /// <summary>
        /// 根据传入的key和value，得到一个TableValue类
        /// </summary>
        /// <param name="fieldList">字段架构列表</param>
        /// <param name="fieldValuesDic">字段值字典</param>
        public static List<TableValue> GetKeyValMatchTVList(List<FieldSchema> fieldList, Dictionary<string, string> fieldValuesDic)
        {
            List<TableValue> tvList = new List<TableValue>();
            // A null schema list gives an empty list; a null dictionary is allowed and gives an
            // empty value for every field.
            if (fieldList == null)
            {
                return tvList;
            }
            foreach (FieldSchema fs in fieldList)
            {
                string strKey = fs.FieldName;
                // Schemas with a blank field name are skipped, so the output can be shorter than
                // the input.
                if (string.IsNullOrWhiteSpace(strKey))
                {
                    continue;
                }
                string strVal = "";
                if (fieldValuesDic != null && fieldValuesDic.ContainsKey(strKey))
                {
                    strVal = fieldValuesDic[strKey];
                }
                tvList.Add(new TableValue(strKey, strVal));
            }
            return tvList;
        }

        /// <summary>
        /// 根据传入的key和value，得到一个TableValue类
        /// </summary>
        /// <param name="fieldList">字段名列表</param>
        /// <param name="fieldValuesDic">字段值字典</param>
        public static List<TableValue> GetKeyValMatchTVList(List<string> fieldList, Dictionary<string, string> fieldValuesDic)
        {
            List<TableValue> tvList = new List<TableValue>();
            if (fieldList == null)
            {
                return tvList;
            }
            // Same pairing as the FieldSchema overload, but keyed by plain names, and blank names
            // are not skipped.
            foreach (string strKey in fieldList)
            {
                string strVal = "";
                if (fieldValuesDic != null && fieldValuesDic.ContainsKey(strKey))
                {
                    strVal = fieldValuesDic[strKey];
                }
                tvList.Add(new TableValue(strKey, strVal));
            }
            return tvList;
        }

        /// <summary>
        /// 查询某张表中的某个字段或某些字段的集合（一般用于事件相关子表的查询）
        /// </summary>
        public static Dictionary<string, string> ConvertTypeOfField(string tableName, string caseNo, string fieldName, List<FlowInfoConfig> flowConfigList = null)
        {
            string errNo = "0000";
            string errMsg = "";
            // Only the table name is checked; a blank field list is valid and means every
            // configured field.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：表名或字段名为空，请核查...";
                return null;
            }
            FlowInfoConfig curFlowInfoConfig = null;
            if (flowConfigList != null)
            {
                // The loop does not stop at a match, so when several configs share the table name
                // the last one is used.
                foreach (FlowInfoConfig flowInfoConfig in flowConfigList)
                {
                    if (flowInfoConfig.TableName == tableName)
                    {
                        curFlowInfoConfig = flowInfoConfig;
                    }
                }
            }

            // 处理传入的需要查询的字段集
            string strGroup = string.IsNullOrWhiteSpace(fieldName) ? "" : "," + fieldName + ",";

            // 1. 根据传入的表名获取所有字段的架构
            List<FieldSchema> fs = GetFieldSchemaByTableName(tableName, strGroup);
            // The node's overrides are applied only when a config for this exact table name was
            // passed in.
            if (curFlowInfoConfig != null)
            {
                fs = FlowConfigOper.TableSchemaOverride(curFlowInfoConfig, fs, "");
            }
            if (fs == null)
            {
                return null;
            }
            // The record is always looked up by 工单编号 here, never by 事件编号.
            return GetFieldValuesByFieldSchemas(fs, caseNo, "工单");
        }

        /// <summary>
        /// 根据传入的key和val按位置关系生成键值对的字典
        /// </summary>
        /// <param name="fsList">key的列表</param>
        /// <param name="vals">值的列表</param>
        public static Dictionary<string, string> GetFieldValDic(List<FieldSchema> fsList, List<string> vals)
        {
            // Pairs fields with values by position; a null on either side gives an empty
            // dictionary.
            Dictionary<string, string> dicRes = new Dictionary<string, string>();
            if (fsList == null || vals == null)
            {
                return dicRes;
            }
            for (int i = 0; i < fsList.Count; i++)
            {
                FieldSchema fs = fsList[i];
                string key = fs.FieldName;
                // Missing values become "". For fields [a,b,c] and values ["1"] the result is
                // a="1", b="", c="".
                string val = i < vals.Count ? vals[i] : "";
                // A repeated field name keeps the value from its last position.
                if (!dicRes.ContainsKey(key))
                {
                    dicRes.Add(key, val);
                }
                else
                {
                    dicRes[key] = val;
                }
            }
            return dicRes;
        }

        /// <summary>
        /// 根据节点配置中的字段集查询相应表中的所对应的字段信息
        /// </summary>
        public static List<TableValue> GetTableValueByFieldGroup(string tableName, string caseNo, string fieldGroup = "", List<FlowInfoConfig> flowConfigList = null)
        {
            string errNo = "0000";
            string errMsg = "";
            // Only the table name is required; an empty fieldGroup reads every configured field.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：表名传入有误...";
                return null;
            }
            // This overload call binds to DTTableFieldConfigQuery(tableName, fieldGroup), so only
            // real columns are returned.
            List<FieldSchema> fs = GetFieldSchemaByTableName(tableName, fieldGroup);
            if (flowConfigList != null)
            {
                foreach (FlowInfoConfig flowInfoConfig in flowConfigList)
                {
                    // 只对主表的元数据进行覆盖
                    if (flowInfoConfig.TableName == tableName)
                    {
                        // Every matching config is applied in list order, each one working on the
                        // previous result.
                        fs = FlowConfigOper.TableSchemaOverride(flowInfoConfig, fs, "");
                    }
                }
            }
            // The values come from the record with this 工单编号, and the pairing below keeps schema
            // order.
            Dictionary<string, string> fieldValues = GetFieldValuesByFieldSchemas(fs, caseNo, "工单");
            return GetKeyValMatchTVList(fs, fieldValues);
        }

        /// <summary>
        /// 根据传入的FieldSchema查询字段值的集合
        /// </summary>
        /// <param name="code">编号可以是工单编号，也可以是事件编号</param>
        /// <param name="codeType">区别，code的类型，是事件编号还是工单编号</param>
        public static Dictionary<string, string> GetFieldValuesByFieldSchemas(List<FieldSchema> fs, string code, string codeType = "工单")
        {
            string errNo = "0000";
            string errMsg = "";
            List<string> res = new List<string>();
            // fs must not be null. An empty list returns null, which GetKeyValMatchTVList turns
            // into empty values.
            if (fs.Count < 1)
            {
                return null;
            }
            string fields = "";

            // Names are bracketed so that column names with spaces or reserved words still parse.
            // For fields a and b in table T the SQL becomes "select [a],[b] from T where 工单编号 =
            // @Code".
            for (int i = 0; i < fs.Count; i++)
            {
                fields += "[" + fs[i].FieldName + "],";
            }
            fields = fields.Trim(',');
            string sql = "";
            // The table comes from the first schema, so all schemas must belong to the same table.
            // Any codeType other than 事件 or 工单 leaves the SQL empty.
            if (codeType == "事件")
                sql += "select " + fields + " from " + fs[0].TableName + " where 事件编号 = @Code";
            else if (codeType == "工单")
                sql += "select " + fields + " from " + fs[0].TableName + " where 工单编号 = @Code";
            // A null code is sent as "", which matches no normal record and so produces empty
            // values.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, new DbPara[] { DbPara.New("Code", code ?? "") });
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                errNo = "1004";
                errMsg = "EX" + errNo + "：" + errMsg;
                return null;
            }
            // Without a row, res stays empty and GetFieldValDic maps every field to "".
            if (dt != null && dt.Rows.Count != 0)
            {
                // Only the first row is read. The loop walks result columns but indexes fs by the
                // same position, so it relies on the SELECT having exactly the schema columns in
                // schema order.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    string shape = fs[i].Shape;
                    string val = "";
                    switch (shape)
                    {
                        case "日期":
                            val = DBTool.ToDateString(dt.Rows[0][fs[i].FieldName], "yyyy-MM-dd");
                            // A converted value containing the sentinel string tested here is
                            // blanked, so that default date shows as empty rather than as a real
                            // date.
                            if (val.IndexOf("1900-01-01") >= 0)
                                val = "";
                            break;
                        case "时间":
                            val = DBTool.ToDateString(dt.Rows[0][fs[i].FieldName], "yyyy-MM-dd HH:mm:ss");
                            if (val.IndexOf("1900-01-01") >= 0)
                                val = "";
                            break;
                        // Both selector shapes store comma-wrapped lists, and the outer commas are
                        // trimmed for display, so ",x,y," becomes "x,y".
                        case "站点选择器":
                        case "人员选择器":
                            val = DBTool.ToString(dt.Rows[0][fs[i].FieldName]).Trim(',');
                            break;
                        default:
                            val = DBTool.ToString(dt.Rows[0][fs[i].FieldName]);
                            break;
                    }
                    res.Add(val);
                }
            }
            // Keys come from the schemas, so the dictionary holds exactly the requested fields in
            // schema order.
            return GetFieldValDic(fs, res);
        }

        /// <summary>
        /// 获取指定流程中指定的节点的流程节点配置信息
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodesName">节点名称</param>
        /// <returns> 流程名称和节点名称的信息 </returns>
        public static List<FlowInfoConfig> GetFlowConfigByFlowNode(string flowName, string[] nodesName, string activeName = "")
        {
            List<FlowInfoConfig> lstFic = new List<FlowInfoConfig>();
            List<DbPara> paras = new List<DbPara>();
            string sql = @"select nodeConfig.*, tableConfig.别名, tableConfig.导出模板, tableConfig.显示模板
                                     from 工单流程节点配置表  nodeConfig
                                     left join 工单表配置表 tableConfig on nodeConfig.表名 = tableConfig.表名
                                     where 流程名称 = @FlowName";
            // A null flow name is sent as "", which selects no rows.
            paras.Add(DbPara.New("FlowName", flowName ?? ""));
            string nodesNameWrap = "";
            // nodesName must not be null; each node name gets its own parameter.
            foreach (string nodeName in nodesName)
            {
                // Names come from the running parameter count, and FlowName already holds index 0.
                // For nodes [x,y] the list is "@NodeName1,@NodeName2".
                string paraName = "NodeName" + paras.Count;
                nodesNameWrap += "@" + paraName + ",";
                paras.Add(DbPara.New(paraName, nodeName ?? ""));
            }
            nodesNameWrap = nodesNameWrap.TrimEnd(',');

            sql += string.Format(@" and 节点名称 in ({0})", nodesNameWrap);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, paras.ToArray());
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                FlowInfoConfig ficNew = new FlowInfoConfig();
                ficNew.FlowName = DBTool.ToString(dt.Rows[i]["流程名称"]);
                ficNew.NodeName = DBTool.ToString(dt.Rows[i]["节点名称"]);
                ficNew.TableName = DBTool.ToString(dt.Rows[i]["表名"]);
                ficNew.TableAlias = DBTool.ToString(dt.Rows[i]["别名"]);
                ficNew.ExportTemp = DBTool.ToString(dt.Rows[i]["导出模板"]);
                ficNew.ShowTemp = DBTool.ToString(dt.Rows[i]["显示模板"]);
                ficNew.FieldGroup = DBTool.ToString(dt.Rows[i]["字段集"]);
                ficNew.ViewModule = DBTool.ToString(dt.Rows[i]["视图模块"]);
                ficNew.MobileViewModule = DBTool.ToString(dt.Rows[i]["手持视图模块"]);
                ficNew.ViewParam = DBTool.ToString(dt.Rows[i]["视图参数"]);
                ficNew.AllowCorrect = DBTool.ToInt(dt.Rows[i]["可否补正"]);
                ficNew.HandOverMode = DBTool.ToString(dt.Rows[i]["移交方式"]);
                ficNew.OperType = DBTool.ToString(dt.Rows[i]["操作类型"]);
                // NodeType comes from FlowMethod for each row, so every row here triggers that
                // extra lookup.
                ficNew.NodeType = FlowMethod.GetFlowNodeType(ficNew.FlowName, ficNew.NodeName);
                // Only the node equal to activeName is editable; all others are view-only. The
                // default "" marks every node view-only.
                if (ficNew.NodeName == activeName)
                {
                    ficNew.ViewState = "edit";
                }
                else
                {
                    ficNew.ViewState = "scan";
                }
                lstFic.Add(ficNew);
            }
            return lstFic;
        }

        /// <summary>
        /// 获取指定流程中指定的节点的流程节点配置信息
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <returns> 流程名称和节点名称的信息 </returns>
        public static FlowInfoConfig GetFlowConfigByFlowNode(string flowName, string nodeName)
        {
            List<FlowInfoConfig> lstFic = new List<FlowInfoConfig>();
            List<DbPara> paras = new List<DbPara>();

            string errMsg = "";
            // 工单表配置表中新增“表格样式”列
            if (!DatabaseHelper.Instance.ExistColumn("工单表配置表", "表格样式", out errMsg))
            {
                string[] tablenames = { "工单表配置表" };
                string[] columnNames = { "表格样式" };
                string[] dateTypes = { "varchar(50)" };
                // Errors from adding the column are swallowed; if the column still does not exist,
                // the following query reports the problem.
                try
                {
                    DatabaseHelper.Instance.InsertColumn(tablenames, columnNames, dateTypes, ref errMsg);
                }
                catch (Exception)
                {
                }
            }

            string sql = @"select nodeConfig.*, tableConfig.别名, tableConfig.导出模板, tableConfig.显示模板, tableConfig.表格样式
                                     from 工单流程节点配置表  nodeConfig
                                     left join 工单表配置表 tableConfig on nodeConfig.表名 = tableConfig.表名
                                     where 流程名称 = @FlowName";
            paras.Add(DbPara.New("FlowName", flowName));
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += " and 节点名称 = (@NodeName)";
                paras.Add(DbPara.New("NodeName", nodeName));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, paras.ToArray());
            // Anything other than exactly one row yields null. With a blank node name, this
            // succeeds only for a flow configured with a single node.
            if (dt == null || dt.Rows.Count != 1)
            {
                return null;
            }
            // The guard above leaves exactly one row, so this loop runs once and the first list
            // element is the result.
            for (int i = 0, len = dt.Rows.Count; i < len; i++)
            {
                FlowInfoConfig ficNew = new FlowInfoConfig();
                ficNew.FlowName = DBTool.ToString(dt.Rows[i]["流程名称"]);
                ficNew.NodeName = DBTool.ToString(dt.Rows[i]["节点名称"]);
                ficNew.TableName = DBTool.ToString(dt.Rows[i]["表名"]);
                ficNew.TableAlias = DBTool.ToString(dt.Rows[i]["别名"]);
                ficNew.ExportTemp = DBTool.ToString(dt.Rows[i]["导出模板"]);
                ficNew.ShowTemp = DBTool.ToString(dt.Rows[i]["显示模板"]);
                ficNew.ShowCss = DBTool.ToString(dt.Rows[i]["表格样式"]);
                ficNew.FieldGroup = DBTool.ToString(dt.Rows[i]["字段集"]);
                ficNew.ViewModule = DBTool.ToString(dt.Rows[i]["视图模块"]);
                ficNew.MobileViewModule = DBTool.ToString(dt.Rows[i]["手持视图模块"]);
                ficNew.ViewParam = DBTool.ToString(dt.Rows[i]["视图参数"]);
                ficNew.AllowCorrect = DBTool.ToInt(dt.Rows[i]["可否补正"]);
                ficNew.HandOverMode = DBTool.ToString(dt.Rows[i]["移交方式"]);
                ficNew.OperType = DBTool.ToString(dt.Rows[i]["操作类型"]);
                ficNew.NodeType = FlowMethod.GetFlowNodeType(ficNew.FlowName, ficNew.NodeName);
                // This overload marks the node editable unconditionally, unlike the array
                // overload, which uses activeName.
                ficNew.ViewState = "edit";
                lstFic.Add(ficNew);
            }
            return lstFic[0];
        }

        /// <summary>
        /// 占位，获得一个节点配置中的节点，目的是为了保证页面显示的时候位置没有变动
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">工单编号</param>
        /// <param name="isCreate">是否发起</param>
        public static FlowInfoConfig GetEventFakeNode(string eventCode, string caseNo, out string isCreate)
        {
            // 1. 初始化默认失败原因描述（具体到变更点，为了便于定位）
            string errNo = "0000";

            string errMsg = "";
            isCreate = "";
            // Joins the flow-state row to its event config and to the event main table's config,
            // to collect display settings for the reporting step.
            string sql1 = @"select flowState.事件编号, flowState.工单编号, flowState.流程名称, 
                                                          flowState.开始时间, flowState.结束时间, flowState.是否结束, 
                                                          eventConfig.*, tableConfig.别名, tableConfig.导出模板, tableConfig.显示模板, tableConfig.表格样式
                                                   from 工单流程状态表 flowState
                                                   left join 工单事件配置表 eventConfig on eventConfig.事件名称 = flowState.事件名称
                                                   left join 工单表配置表 tableConfig on tableConfig.表名 = eventConfig.事件主表
                                                   where flowState.事件编号 = @EventCode and flowState.工单编号 = @CaseNo";
            DbPara[] paras = { DbPara.New("EventCode", eventCode ?? ""), DbPara.New("CaseNo", caseNo ?? "") };
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg, paras);
            // Exactly one flow-state row must match both codes; anything else is logged and yields
            // null, with isCreate left "".
            if (!(string.IsNullOrWhiteSpace(errMsg) && dt != null) || dt.Rows.Count != 1)
            {
                errNo = "1004";
                errMsg = "EX" + errNo + "：查找事件的配置信息出错...";
                Logger.Append(DateTime.Now, "数据查询", "GetEventFakeNode", 1, "查询失败", "sql:" + sql1, DBTool.GetClientIP());
                return null;
            }
            else
            {
                // isCreate comes from the event config column 是否发起 as text, and is filled only on
                // success.
                isCreate = DBTool.ToString(dt.Rows[0]["是否发起"]);
                FlowInfoConfig fakeNode = null;
                // A fixed "事件上报" node is built so that the report step gets a slot in node lists;
                // it is view-only, with node type 1 and operation 上报.
                fakeNode = new FlowInfoConfig();
                fakeNode.FlowName = DBTool.ToString(dt.Rows[0]["流程名称"]);
                fakeNode.NodeName = "事件上报";
                fakeNode.HandOverMode = "";
                fakeNode.OperType = "上报";
                fakeNode.TableName = DBTool.ToString(dt.Rows[0]["事件主表"]);
                fakeNode.FieldGroup = DBTool.ToString(dt.Rows[0]["字段集"]);
                fakeNode.FieldGroup = DBTool.ToString(dt.Rows[0]["显示字段集"]);
                fakeNode.AllowBack = 0;
                fakeNode.BackToNode = "";
                fakeNode.NodeType = 1;
                fakeNode.ViewState = "scan";
                fakeNode.TableAlias = DBTool.ToString(dt.Rows[0]["别名"]);
                fakeNode.ExportTemp = DBTool.ToString(dt.Rows[0]["导出模板"]);
                fakeNode.ShowTemp = DBTool.ToString(dt.Rows[0]["显示模板"]);
                fakeNode.ShowCss = DBTool.ToString(dt.Rows[0]["表格样式"]);
                return fakeNode;
            }
        }

        /// <summary>
        /// 获取工单或者事件的元信息，主要是为专门的页面提供专门的节点的元信息
        /// </summary>
        public static FlowNodeMeta GetEventFakeMeta(string tableName, string eventCode, string fieldGroup = "")
        {
            string errNo = "0000";
            string errMsg = "";
            // Both the table name and the event code must be non-blank, otherwise null is
            // returned.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(eventCode))
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：表名或事件编号为空...";
                return null;
            }
            // The schema is read once for grouping, and GetEventTableValue reads it again for the
            // values, with the same field list.
            List<FieldSchema> fs = GetFieldSchemaByTableName(tableName, fieldGroup);
            List<SchemaGroup> schemaGroup = GetSchemaGroupByFieldSchema(fs);
            List<TableValue> values = GetEventTableValue(tableName, eventCode, fieldGroup);
            FlowNodeMeta fnm = new FlowNodeMeta();
            fnm.Groups = schemaGroup;
            fnm.Values = values;
            return fnm;
        }

        /// <summary>
        /// 根据传入的表名和字段集获取相对应的字段信息
        /// </summary>
        /// <param name="tableName">传入的表名</param>
        /// <param name="fieldGroup">传入的字段集</param>
        /// <param name="eventCode">传入的事件编号</param>
        /// <returns>对应的字段值的集合</returns>
        public static List<TableValue> GetEventTableValue(string tableName, string eventCode, string fieldGroup = "")
        {
            string errNo = "0000";
            string errMsg = "";
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(eventCode))
            {
                errNo = "2001";
                errMsg = "EX" + errNo + "：表名或事件编号不能为空...";
                return null;
            }
            // The record is looked up by 事件编号 rather than 工单编号.
            List<FieldSchema> fs = GetFieldSchemaByTableName(tableName, fieldGroup);
            Dictionary<string, string> fieldValues = GetFieldValuesByFieldSchemas(fs, eventCode, "事件");
            return GetKeyValMatchTVList(fs, fieldValues);
        }

        /// <summary>
        /// 获取指定节点的操作类型
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        public static string GetFlowNodeOperType(string flowName, string nodeName)
        {
            string operType = "";
            // Empty names return "" at once. A null name is not caught here but is sent as "",
            // which matches no row.
            if (flowName == "" || nodeName == "") return "";
            string sql = @"select 操作类型 from 工单流程节点配置表 where 流程名称 = @FlowName and 节点名称 = @NodeName";
            DbPara[] paras = { DbPara.New("FlowName", flowName ?? ""), DbPara.New("NodeName", nodeName ?? "") };
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, paras);
            // When several rows match, the first one's 操作类型 is used; no row gives "".
            if (dt != null && dt.Rows.Count > 0)
                operType = DBTool.ToString(dt.Rows[0][0]);
            return operType;
        }

        /// <summary>
        /// 获取移交时传入工作流的字段集
        /// </summary>
        /// <param name="containFileds">移交的所有字段</param>
        /// <param name="excludeFileds">去除的字段集  配置在工单流程节点配置表 移交字段集列中字段</param>
        public static string getContainFileds(List<string> containFileds, string excludeFileds)
        {
            // A null or empty list gives "".
            if (containFileds != null && containFileds.Count > 0)
            {
                if (!string.IsNullOrEmpty(excludeFileds))
                {
                    // Exclusion names are split on commas and compared exactly and
                    // case-sensitively, with no trimming of spaces.
                    List<string> deleteFileds = excludeFileds.Split(',').ToList<string>();

                    if (deleteFileds != null && deleteFileds.Count > 0)
                    {
                        // Walking backwards means each removal shifts only already-visited
                        // elements, so none is skipped. The caller's list itself is shortened.
                        for (int i = containFileds.Count - 1; i >= 0; i--)
                        {
                            foreach (string filed in deleteFileds)
                            {
                                if (containFileds[i].Equals(filed))
                                {
                                    containFileds.Remove(containFileds[i]);
                                    break;
                                }
                            }
                        }
                    }
                }

                // For containFileds [A,B,C] and excludeFileds "B" the result is "A,C".
                return string.Join(",", containFileds);
            }

            return "";
        }

        /// <summary>
        /// 获取辅助视图模块集合
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        public static List<AssistModule> GetAssistModule(string flowName, string nodeName)
        {
            string errMsg = "";
            List<AssistModule> amList = new List<AssistModule>();
            string sql = @"select * from 工单流程辅助视图配置表
                                                        where 流程名称 = @FlowName and 节点名称 = @NodeName order by 显示顺序 asc";
            DbPara[] paras = { DbPara.New("FlowName", flowName ?? ""), DbPara.New("NodeName", nodeName ?? "") };
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras);
            // Null signals a query error; a node without assist views gives an empty list.
            if (!string.IsNullOrWhiteSpace(errMsg) || dt == null)
            {
                return null;
            }
            // When the 手持视图标签 column is absent, the mobile label falls back to the desktop label.
            // The other mobile columns must exist.
            bool hasMobileViewLabel = dt.Columns.Contains("手持视图标签");
            foreach (DataRow dr in dt.Rows)
            {
                AssistModule am = new AssistModule();
                am.FlowName = DBTool.ToString(dr["流程名称"]);
                am.NodeName = DBTool.ToString(dr["节点名称"]);
                am.ViewLabel = DBTool.ToString(dr["视图标签"]);
                am.ViewModule = DBTool.ToString(dr["视图模块"]);
                am.ViewParam = DBTool.ToString(dr["视图参数"]);
                am.MobileViewLabel = hasMobileViewLabel ? DBTool.ToString(dr["手持视图标签"]) : am.ViewLabel;
                am.MobileViewModule = DBTool.ToString(dr["手持视图模块"]);
                am.MobileViewParam = DBTool.ToString(dr["手持视图参数"]);
                am.Order = DBTool.ToInt(dr["显示顺序"]);
                amList.Add(am);
            }
            return amList;
        }

        /// <summary>
        /// 获取辅助视图模块集合
        /// </summary>
        /// <param name="eventName">事件名称</param>
        /// <param name="all">是否包含非上报视图</param>
        public static List<AssistModule> GetEventAssistModule(string eventName,bool all = false)
        {
            string errMsg = "";
            List<AssistModule> amList = new List<AssistModule>();
            try
            {
                string sql = @"select * from 工单事件辅助视图配置表
                                                        where 事件名称 = @EventName";
                // The report-view filter is added only when the 上报视图 column exists and all is
                // false; a null 上报视图 counts as a report view.
                if (DatabaseHelper.Instance.ExistColumn("工单事件辅助视图配置表","上报视图",out errMsg) && !all)
                {
                    sql += " and (上报视图=1 or 上报视图 is null)";
                }
                sql += " order by 显示顺序 asc";
                DbPara[] paras = { DbPara.New("EventName", eventName ?? "") };
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, paras);
                // A query error returns null, while an exception below returns the entries
                // collected so far.
                if (!string.IsNullOrWhiteSpace(errMsg) || dt == null)
                {
                    return null;
                }
                
                foreach (DataRow dr in dt.Rows)
                {
                    AssistModule am = new AssistModule();
                    am.EventName = DBTool.ToString(dr["事件名称"]);
                    am.ViewLabel = DBTool.ToString(dr["视图标签"]);
                    am.ViewModule = DBTool.ToString(dr["视图模块"]);
                    am.ViewParam = DBTool.ToString(dr["视图参数"]);
                    am.MobileViewLabel = DBTool.ToString(dr["手持视图标签"]);
                    am.MobileViewModule = DBTool.ToString(dr["手持视图模块"]);
                    am.MobileViewParam = DBTool.ToString(dr["手持视图参数"]);
                    am.Order = DBTool.ToInt(dr["显示顺序"]);
                    amList.Add(am);
                }
            }
            catch (Exception)
            {
                // Any exception, including a missing column, returns the list built up to that
                // point, which may be partial or empty.
                return amList;
            }
            return amList;
        }

        /// <summary>
        /// 将配置流程节点配置表视图参数转换为模型
        /// </summary>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="viewModule">传入的视图参数</param>
        public static AssistModule SetNodeConfigViewAsAssistModule(string flowName, string nodeName, string viewModule)
        {
            // Wraps a node's own view module as an assist module, with the node name as its label
            // and no parameters.
            AssistModule am = new AssistModule();
            am.FlowName = flowName;
            am.NodeName = nodeName;
            am.ViewLabel = nodeName;
            am.ViewModule = viewModule;
            return am;
        }

        /// <summary>
        /// Splits a GIS string into "type:coords" entries and rebuilds them from the ':' separators
        /// when a plain split cuts coordinates apart. Blank input gives an empty array.
        /// </summary>
        public static string[] SplitGISStr(string gisVal)
        {
            string[] res = new string[] { };
            if (string.IsNullOrWhiteSpace(gisVal))
            {
                return res;
            }
            // Commas are tried first, and '|' is the fallback only when no comma split happened.
            res = gisVal.Split(',');
            if (res.Length <= 1) //验证根据，进行分割是半段是否有问题，即是否根据，分割后得出的字符小于等于1， 如果确实小于1那么使用“|”进行分割
            {
                res = gisVal.Split('|');
            }
            // 存在不含“:”的分段时，按“类型:坐标”形式重新拆分
            int indexOfSeq = res.ToList().FindIndex(item => item.IndexOf(':') == -1);
            // Any piece without ':' means a comma fell inside coordinates, so the whole string is
            // re-cut by its ':' separators.
            if (indexOfSeq > -1)
            {
                List<string> geomList = new List<string>();
                // For "A:1,2,B:3,4|5,6" the pieces are "A", "1,2,B" and "3,4|5,6". Input with no
                // ':' at all gives one piece and an empty result.
                string[] geomSegs = gisVal.Split(new char[] { ':' }, StringSplitOptions.None);
                int iLen = geomSegs.Length;
                for (int i = 0, n = iLen - 1; i < n; i++)
                {
                    string preSeg = geomSegs[i];
                    string nextSeq = geomSegs[i + 1];
                    int lastIndexOfPreSeq = preSeg.LastIndexOf(',');
                    // The type is the text after the last comma of the previous piece, which is
                    // the whole piece for the first one.
                    string type = preSeg.Substring(lastIndexOfPreSeq + 1);

                    int lastIndexOfNextSeq = nextSeq.LastIndexOf(',');
                    // The next piece's last comma separates its coordinates from the following
                    // type, except in the final piece, which is coordinates only. The example
                    // gives "A:1,2" and "B:3,4|5,6".
                    if (lastIndexOfNextSeq == -1 || i == n - 1)
                    {
                        lastIndexOfNextSeq = nextSeq.Length;
                    }
                    string coords = nextSeq.Substring(0, lastIndexOfNextSeq);
                    geomList.Add(type + ':' + coords);
                }
                res = geomList.ToArray();
            }
            return res;
        }

        /// <summary>
        /// 检查排水数据
        /// </summary>
        public static bool GISDataValidated(DataRow dr, out string errMsg)
        {
            // The row must have the columns Operation, OldGeom, NewGeom and GeomType; errMsg is
            // always assigned, and "" means valid.
            if (dr == null)
            {
                errMsg = "数据错误";
                return false;
            }
            string operation = DBTool.ToString(dr["Operation"]);
            if (string.IsNullOrWhiteSpace(operation))
            {
                errMsg = "数据错误";
                return false;   //操作字段，没有对应的值
            }
            // Edits validate the old geometry; every other operation validates the new one.
            bool isEditOperation = operation.Equals("编辑");
            string coords;
            if (isEditOperation) //编辑
            {
                coords = DBTool.ToString(dr["OldGeom"]);
            }
            else  //新增或者其他
            {
                coords = DBTool.ToString(dr["NewGeom"]);
            }

            if (string.IsNullOrWhiteSpace(coords))
            {
                errMsg = "坐标格式错误";
                return false;
            }
            string geomType = DBTool.ToString(dr["GeomType"]);
            // Only 管点 is treated as a point; any other geometry type is checked as a two-point
            // line.
            bool isPointGeom = geomType == "管点";
            if (isPointGeom)
            {
                // A point needs exactly two comma parts, such as "1.5,2.5".
                string[] geomCoords = coords.Split(',');    //点坐标格式  116.09004196,37.81781515
                if (geomCoords.Length != 2)
                {
                    errMsg = "坐标格式错误";
                    return false;
                }
                double geomX;
                // Both parts must parse as doubles with the current culture's number format; the
                // parsed value itself is not kept.
                bool canParseDouble = double.TryParse(geomCoords[0], out geomX);
                if (!canParseDouble)
                {
                    errMsg = "坐标格式错误";
                    return false;
                }
                canParseDouble = double.TryParse(geomCoords[1], out geomX);
                if (!canParseDouble)
                {
                    errMsg = "坐标格式错误";
                    return false;
                }
            }
            else //管线数据的json，V1版本 120.30557987,36.08095971|120.37836213,36.13494742 
            //V2版本 线数据，116.08340493,37.90832936|116.08242096,37.45672138
            { 
                // A line needs exactly two '|' points, such as "1,2|3,4". Each point must have
                // exactly two comma parts, but those parts are not checked as numbers.
                string[] geomCoords = coords.Split('|');    //线型数据中，进行管线坐标的点之间使用“|”进行分割，“，”为单个点坐标的x和y的分割符
                if (geomCoords.Length != 2)
                {
                    errMsg = "坐标格式错误";
                    return false;
                }
                string preCoordsStr = geomCoords[0];
                string[] preCoords = preCoordsStr.Split(',');
                if (preCoords.Length != 2)
                {
                    errMsg = "坐标格式错误";
                    return false;
                }
                string nextCoordsStr = geomCoords[1];
                string[] nextCoords = nextCoordsStr.Split(',');
                if (nextCoords.Length != 2)
                {
                    errMsg = "坐标格式错误";
                    return false;
                }
            }
            errMsg = "";
            return true;
        }

        /// <summary>
        /// 根据传入的时间，判断查询或多个的时间，将最大的改正符合数据库获取的格式
        /// </summary>
        public static DateTime GetRightDateTo(string dateTo)
        {
            // The input must not be null. The result is meant to be an inclusive end of day.
            string rightDateTo = "";
            string[] dateSegment = dateTo.Split(' ');
            // A date with a time part is accepted only when that part contains 23:59:59. Any other
            // time leaves rightDateTo as "", which fails to parse.
            if (dateSegment.Length == 2)
            {
                if (dateSegment[1].Contains("23:59:59"))
                {
                    rightDateTo = dateTo;
                }
            }
            else
            {
                // A date-only string, or one with more than one space, gets " 23:59:59" appended,
                // so the day counts through its last second.
                rightDateTo = dateTo + " 23:59:59";
            }
            DateTime commitedToDate;
            // A failed parse leaves DateTime.MinValue, which is what callers receive for input
            // they cannot use.
            DateTime.TryParse(rightDateTo, out commitedToDate);
            return commitedToDate;
        }

        /// <summary>
        /// 获取系统的所有类型信息
        /// </summary>
        public static List<string> GetAllSysType()
        {
            // Returns the distinct VISIBLE values of the menu tree as strings, in whatever order
            // the database returns them.
            string sqlGetAllType = @"select distinct VISIBLE from [SYSMENUTREE]";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlGetAllType);
            List<string> sysType = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                sysType.Add(DBTool.ToString(row["VISIBLE"]));
            }
            return sysType;
        }

        /// <summary>
        /// 克隆一个对象
        /// </summary>
        public static T Clone<T>(T RealObject)
        {
            // Makes a deep copy by XML round trip. XmlSerializer needs a public T with a
            // parameterless constructor, and only public read/write fields and properties survive
            // the copy.
            using (Stream stream = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(stream, RealObject);
                // Serialising leaves the stream at its end, so it is rewound before reading the
                // copy back.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)xml.Deserialize(stream);
            }
        }
    }
}
