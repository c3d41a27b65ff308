/*
 * Saves and edits rows of configured work-order tables by generating insert and update SQL from
 * field configuration, with optional hooks in an external assembly. Saving and editing share one
 * path: run the DLL's before-hook and stop on rejection, then load configuration joined with
 * information_schema.columns. Each configuration row becomes a FieldSchema, and SQL is built from
 * the schemas plus submitted values. The method then executes, logs and runs the after-hook.
 * GetInjection instantiates the DLL's first CaseManagerInjection subclass on every call. For field
 * 预案类别 with shape 表字段数据值选择器, the plan's group and resource are copied from 应急预案管理台账表.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.IO;
using Robot;
using TelnoDex;
using CityServer.LogManager;
using CityWorkFlow.Module;
using CityServer.Lawer;
using DBTool = CityServer.Lawer.DBTool;
using DbPara = Robot.DbPara;


namespace CityServer.ELDANEX
{
    /// <summary> 流程引擎配置表，新增或修改配置数据
    /// </summary>
    public class FlowConfigOper
    {
        #region 业务处理

        /// <summary> 上报反馈流程
        /// </summary> 
        public int SaveTableDataInfo(string tableName, FlowNodeMeta data, out string statusCode, out string errMsg,string operUid="")
        {
            // Returns the new identity on success. Returns 0 when a hook vetoes, nothing was
            // submitted or no configuration matched, and -1 when the insert yields no id.
            statusCode = "0000"; errMsg = "";
            string logStr = "";
            //-1.访问接口DLL完成业务处理
            string dllName = TelnoDex.FlowMethod.GetInterfaceDocByTableName(tableName);
            // A table without an interface DLL skips both hooks entirely.
            if (!String.IsNullOrWhiteSpace(dllName))
            {
                string before, back;
                BeforeTableInsert(dllName, tableName, data, "", "", out before, out back, operUid);
                // A hook blocks the insert only when it returns a status other than 0000 together
                // with a non-blank message. A non-zero status with an empty message lets the
                // insert continue.
                if (before != "0000" && !String.IsNullOrWhiteSpace(back))
                {
                    statusCode = before;
                    errMsg = back;
                    logStr = back;
                    Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", logStr, DBTool.GetClientIP());

                    return 0;
                }
            }


            //0.获取配置表中的配置信息
            string sql = string.Format("select * from 工单表字段配置表, information_schema.columns where 表名 = '{0}'\n", SqlText(tableName));
            sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";

            // This check must come before the loop. With no values the loop writes no "in (", and
            // the ")" appended afterwards would leave invalid SQL.
            if (data.Values.Count < 1)
            {
                statusCode = "2001";
                errMsg = string.Format("EX2001：没有需要保存的信息");
                logStr = errMsg;

                Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", logStr, DBTool.GetClientIP());

                return 0;
            }
            // Builds "and 字段名 in ('F1','F2',...)" from the submitted field names, each escaped, so
            // only configuration for submitted fields is read.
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
            // Ordering by 显示顺序 fixes the column order of the generated insert.
            sql += "order by 显示顺序 asc\n";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // No row means none of the submitted fields has configuration matching a real column,
            // so nothing is inserted.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = string.Format("EX1004：流程信息已配置，但缺少对表字段的配置");
                logStr = errMsg;

                Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", logStr, DBTool.GetClientIP());

                return 0;
            }
            List<FieldSchema> schemaList = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr);
                schemaList.Add(schema);
            }
            string insertSql = GetFeedbackInsertSql(schemaList, tableName, data);
            // @@IDENTITY is read in the same batch, so ExecuteScalar returns the id of the row
            // just inserted.
            insertSql += ";SELECT @@IDENTITY;";
            int id = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(insertSql, ref errMsg));
            // An id of 0 or less is signalled only by the return value -1 and errMsg. statusCode
            // keeps 0000, and the log entry includes the SQL.
            if (id <= 0)
            {
                logStr = errMsg;

                Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加失败", logStr + ";sql:" + insertSql, DBTool.GetClientIP());

                return -1;
            }
            logStr = "表名：" + tableName + ",ID：" + id;
            Logger.Append(DateTime.Now, "数据插入", "SaveTableDataInfo", 1, "增加成功", logStr, DBTool.GetClientIP());

            // The DLL is looked up again after the insert. The after-hook's status and message are
            // not examined, and the new id is returned regardless.
            dllName = TelnoDex.FlowMethod.GetInterfaceDocByTableName(tableName);
            if (!String.IsNullOrWhiteSpace(dllName))
            {
                string before, back;
                AfterTableInsert(dllName, tableName, "" + id, data, "", "", out before, out back, operUid);
            }

            return id; 
        }

       /// <summary>
        /// 插入前操作
       /// </summary>
       /// <param name="dllName">接口dll名称</param>
        public static void BeforeTableInsert(string dllName, string tableName, FlowNodeMeta nodeMeta, string eventTableName, string eventCode,  out string statusCode, out string errMsg, string operUid = "")
         {
             // Each call creates a fresh hook instance through GetInjection. A missing assembly or
             // missing subclass reaches the caller as an exception.
             CaseManagerInjection injection = GetInjection(dllName);
             injection.BeforeTableInsert(tableName, nodeMeta, eventTableName, eventCode, operUid, out statusCode, out errMsg);
         }

        /// <summary>
        /// 插入后操作
        /// </summary>
        /// <param name="dllName">接口dll名称</param>
        public static void AfterTableInsert(string dllName, string tableName, string id, FlowNodeMeta nodeMeta, string eventTableName, string eventCode,  out string statusCode, out string errMsg, string operUid = "")
        {
            CaseManagerInjection injection = GetInjection(dllName);
            injection.AfterTableInsert(tableName, id, nodeMeta, eventTableName, eventCode, operUid,out statusCode, out errMsg);
        }
            
       /// <summary>
        /// 获取实现密切结合DLL中继承自CaseManagerInjection的对象
       /// </summary>
        /// <param name="dllName">dll名称</param>
       public static CaseManagerInjection GetInjection(string dllName)
        {
            // Only the file name without extension is used, so a value such as Hooks.dll loads the
            // assembly named Hooks through normal assembly resolution.
            Assembly ass = Assembly.Load(Path.GetFileNameWithoutExtension(dllName));
            // The first matching type in GetTypes order is used. If several subclasses exist, that
            // order decides which one runs. Activator.CreateInstance needs a public parameterless
            // constructor.
            foreach (Type ty in ass.GetTypes())
            {
                if (ty.IsSubclassOf(typeof(CaseManagerInjection)))
                {
                    return (CaseManagerInjection)Activator.CreateInstance(ty);
                }
            }
            throw new System.NotImplementedException("接口DLL中没有派生自 CaseManagerInjection 的对象。");
        }
        /// <summary>
        /// 插入前操作
        /// </summary>
        public virtual bool BeforeTableInsert(string tableName, FlowNodeMeta nodeMeta, string eventTableName, string eventCode, string operUid, out string statusCode, out string errMsg)
        {
            // These are pass-through defaults on this class itself. The static helpers above call
            // the injected CaseManagerInjection instead.
            statusCode = "0000"; errMsg = "";

            return true;
        }
        /// <summary>
        /// 插入后操作
        /// </summary>
        public virtual bool AfterTableInsert(string tableName,string id,FlowNodeMeta nodeMeta,string eventTableName,string eventCode,string operUid,  out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";

            return true;
        }
        /// <summary> 
        /// 将一个DataRow对象，转换成一个FieldSchema对象
        /// </summary>
        public static FieldSchema GetFieldSchemaByDataRow(DataRow dr, int readOnly = 0)
        {
            // Fields with these shapes can take their options from a data dictionary whose name is
            // stored in 配置信息.
            List<string> provinceShape = new string[] { "值选择器", "平铺值选择器", "可编辑值选择器", "值复选器" }.ToList();

            FieldSchema schema = new FieldSchema();
            schema.Visible = 1;
            schema.TableName = dr["表名"].ToString();
            schema.FieldName = dr["字段名"].ToString();
            schema.Alias = dr["别名"].ToString();
            schema.UIGroup = dr["界面分组"].ToString();
            schema.Type = dr["类型"].ToString();
            schema.Shape = dr["形态"].ToString();
            schema.Unit = dr["单位"].ToString();
            schema.ConfigInfo = dr["配置信息"].ToString();

            if (provinceShape.Contains(schema.Shape))
            {
                // A ConfigInfo without a comma is treated as a dictionary name. A value that
                // already contains a comma is kept as a literal option list.
                if (!String.IsNullOrWhiteSpace(schema.ConfigInfo)
                    && !schema.ConfigInfo.Contains(","))
                {
                    List<CityWorkFlow.Entity.DataDict> dataDictList = WorkFlowSupport.getDataDict(schema.ConfigInfo);//查询服务接口，获得数据字典信息
                    // Only a dictionary with more than one entry replaces ConfigInfo, as its
                    // NODENAME values joined by commas. A null or single-entry result leaves the
                    // dictionary name in place.
                    if (dataDictList != null && dataDictList.Count > 1)
                    {
                        List<string> names = new List<string>();
                        foreach (CityWorkFlow.Entity.DataDict dataDict in dataDictList)
                        {
                            names.Add(dataDict.NODENAME);
                        }
                        schema.ConfigInfo = String.Join(",", names.ToArray());
                    }
                }
            }

            schema.PresetValue = dr["预设值"].ToString();
            schema.RowSpan = DBTool.ToInt(dr["横跨距"]);
            schema.ColSpan = DBTool.ToInt(dr["纵跨距"]);
            // readOnly 1 forces only GIS编号 and 区域名称 to read-only. Every other field, and every
            // field when readOnly is not 1, takes 只读 from the row.
            if (readOnly == 1)
            {
                if(schema.FieldName== "GIS编号" || schema.FieldName == "区域名称")
                {
                    schema.ReadOnly = readOnly;
                }
                else
                {
                    schema.ReadOnly = DBTool.ToInt(dr["只读"]);
                }
                
            }
            else
            {
                schema.ReadOnly = DBTool.ToInt(dr["只读"]);
            }
            schema.ValidateRule = dr["验证规则"].ToString();
            schema.AllowCorrect = DBTool.ToInt(dr["可否补正"]);

            // These columns are optional in the row. A missing style falls back to 大 and a missing
            // order to 0, and missing trigger columns leave FieldSchema's own values untouched.
            if (dr.Table.Columns.Contains("表格样式"))
            {
                schema.ShowCss = DBTool.ToString(dr["表格样式"]);
            }
            else
            {
                schema.ShowCss = "大";
            }

            if (dr.Table.Columns.Contains("显示顺序"))
            {
                schema.Order = DBTool.ToInt(dr["显示顺序"]);
            }
            else
            {
                schema.Order = 0;
            }

            if (dr.Table.Columns.Contains("同步到事件"))
            {
                schema.IsSync = DBTool.ToInt(dr["同步到事件"]);
            }
            if (dr.Table.Columns.Contains("触发异常值"))
            {
                schema.TriggerProblemValue = DBTool.ToString(dr["触发异常值"]);
            }
            if (dr.Table.Columns.Contains("触发事件"))
            {
                schema.TriggerEvent = DBTool.ToString(dr["触发事件"]);
            }
            if (dr.Table.Columns.Contains("触发事件字段集"))
            {
                schema.TriggerEventFields = DBTool.ToString(dr["触发事件字段集"]);
            }

            //自动配置验证规则 限制输入长度
            if (!schema.ValidateRule.Contains("maxlength"))
            {
                string sql = @"select 
                      name,type_name(system_type_id)as 类型,
                      max_length as 长度
                     from sys.columns where object_id=object_id(@TableName)
                     and name = @FieldName";
                List<DbPara> paraList = new List<DbPara>();
                paraList.Add(DbPara.New("TableName", schema.TableName));
                paraList.Add(DbPara.New("FieldName", schema.FieldName));
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, paraList.ToArray());
                // Exactly one row is expected for a table and column pair. Any other result leaves
                // the rule unchanged.
                if (dt != null && dt.Rows.Count == 1)
                {
                    // max_length is in bytes, and -1 marks (max) columns, which get no limit.
                    // Halving turns nvarchar bytes into characters: nvarchar(50) reports 100 and
                    // yields maxlength:50.
                    if (dt.Rows[0]["类型"].ToString().ToLower().Contains("varchar") && DBTool.ToInt(dt.Rows[0]["长度"]) != -1)
                    {
                        int length = DBTool.ToInt(dt.Rows[0]["长度"]) / 2;
                        schema.ValidateRule += ",maxlength:" + length;
                        // Trimming commas removes the leading one when the rule was empty. So ""
                        // becomes "maxlength:50" and "required" becomes "required,maxlength:50".
                        schema.ValidateRule = schema.ValidateRule.Trim(new char[] { ',' });
                    }
                }

            }


            return schema;
        }

        #region 上报结算流程

        /// <summary> 获取上报反馈流程中，用于插入数据的动态Sql
        /// </summary>
        public static string GetFeedbackInsertSql(List<FieldSchema> schemaList, string operTable, FlowNodeMeta param)
        {
            string fieldStr = "";
            string fieldValueStr = "";

            // The outer loop runs over schemas, so column order follows 显示顺序. Submitted values
            // with no matching schema are left out, and a field submitted twice is written twice.
            foreach (FieldSchema schema in schemaList)
            {
                foreach (TableValue pv in param.Values)
                {

                    if (pv.FieldName == schema.FieldName)
                    {
                        // Each column and each value is appended with a leading comma, which is
                        // trimmed off once after the loops.
                        fieldStr = fieldStr + "," + pv.FieldName;

                        switch (schema.Shape)//形态
                        {
                            case "站点选择器":
                                {
                                    // Site values are normalised. One site stays bare ("A" or
                                    // ",A," gives "A"), while several are wrapped in commas ("A,B"
                                    // gives ",A,B,").
                                    string d = pv.FieldValue.Trim(',').Split(',').Length <= 1 ? pv.FieldValue.Trim(',') : "," + pv.FieldValue.Trim(',') + ",";
                                    fieldValueStr = fieldValueStr + ",'" + SqlText(d) + "'";
                                    break;
                                }
                            case "表字段数据值选择器":
                                {
                                    // For 预案类别 the plan name is stored, and its group and resource
                                    // from the plan ledger are appended as two more values.
                                    if (pv.FieldName == "预案类别")
                                    {
                                        string tableName = "应急预案管理台账表";
                                        string infosql = "select [关联小组], [关联资源] from " + tableName + " where [预案名称] = '" + SqlText(pv.FieldValue) + "' ";
                                        string physicalDel;
                                        // The soft-delete filters are added only when the ledger
                                        // has those columns.
                                        if (DataBaseHelper.ExistColumn(tableName, "是否删除", out physicalDel))
                                        {
                                            infosql += " and (是否删除 is null or 是否删除 <> 1)";
                                        }
                                        //逻辑删除判断
                                        if (DataBaseHelper.ExistColumn(tableName, "isDel", out physicalDel))
                                        {
                                            infosql += " and (isDel is null or isDel <> 1)";
                                        }
                                        string errMsg;
                                        DataTable whereDataTable = DataBaseHelper.ExecuteDataTable(infosql, out errMsg);
                                        string strInfo = "";
                                        foreach (DataRow dr in whereDataTable.Rows)
                                        {
                                            strInfo= ",'" + SqlText(DBTool.ToString(dr["关联小组"])) + "'";
                                            strInfo += ",'" + SqlText(DBTool.ToString(dr["关联资源"])) + "'";
                                        }
                                        // The two extra columns are named only when a ledger row
                                        // matched and strInfo supplies their values.
                                        if (strInfo != "")
                                        {
                                            fieldStr += ",小组名称,物资名称";
                                        }
                                        // The plan name's value comes before strInfo. This matches
                                        // fieldStr, where 预案类别 was appended before 小组名称,物资名称, so
                                        // the values line up as plan, group, resource.
                                        fieldValueStr = fieldValueStr + ",'" + SqlText(pv.FieldValue) + "'";
                                        fieldValueStr += strInfo;
                                    }
                                    else
                                    {
                                        fieldValueStr = fieldValueStr + ",'" + SqlText(pv.FieldValue) + "'";
                                    }
                                    break;
                                }
                            default:
                                fieldValueStr = fieldValueStr + ",'" + SqlText(pv.FieldValue) + "'";
                                break;
                        }
                    }
                }
            }
            fieldStr = fieldStr.Trim(new[] { ',' });
            fieldValueStr = fieldValueStr.Trim(new[] { ',' });
            // Column names go in as given while the table name is bracketed. Every value is a
            // quoted string literal, left for SQL Server to convert to the column's type.
            return string.Format("insert into {0} ({1}) values ({2});", SqlName(operTable), fieldStr, fieldValueStr); ;
        }

        #endregion
        #endregion

        //---编辑流程---

        /// <summary> 上报流程，反馈编辑
        /// <param name="tableName">工单表</param>
        /// <param name="nodeMeta">业务数据封装</param>
        /// <param name="statusCode">输出状态 非0000为异常</param>
        /// <param name="errMsg">输出错误信息</param>
        /// <param name="operUid">操作人UID[可选]</param>
        /// <returns>【-1】表示修改失败，【0】表示无修改须要，【>0】表示修改成功影响的行数</returns>
        /// </summary>
        public int EditTableDataInfo(string tableName, string key, string value, FlowNodeMeta data, out string statusCode, out string errMsg, string operUid="")
        {
            // Returns the affected row count on success. Returns 0 when a hook vetoes, nothing was
            // submitted or no configuration matched, and -1 with statusCode 1001 when the update
            // fails.
            statusCode = "0000"; errMsg = "";
            string logStr = "表【" + tableName + "】，【" + key + "=" + value + "】的数据被修改！";
            //-1、访问接口Dll完成修改
            string dllName = FlowMethod.GetInterfaceDocByTableName(tableName);
            if (!String.IsNullOrWhiteSpace(dllName))
            {
                string before, back;
                // The same veto rule as for inserts applies: a non-0000 status blocks only when
                // paired with a non-blank message.
                BeforeTableEdit(dllName, tableName, key,value, data, out before,out back, operUid);
                if (before != "0000" && !String.IsNullOrWhiteSpace(back))
                {
                    statusCode = before;
                    errMsg = back;
                    Logger.Append(DateTime.Now, "数据更新", "EditTableDataInfo", 1, "更新失败", errMsg, DBTool.GetClientIP());

                    return 0;
                }
            }

            //0、获取配置表中的配置信息
            string sql = string.Format("select * from 工单表字段配置表, information_schema.columns where 表名 = '{0}'\n", SqlText(tableName));
            sql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";

            // The empty-values guard and the field-name filter below work exactly as in
            // SaveTableDataInfo.
            if (data.Values.Count < 1)
            {
                statusCode = "2001"; //无法继续进行业务处理
                errMsg = string.Format("EX2001：没有需要保存的信息");
                Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改失败", errMsg, DBTool.GetClientIP());

                return 0;
            }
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
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = string.Format("EX1004:流程信息已配置，但缺少对表字段的配置");
                Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改失败", errMsg, DBTool.GetClientIP());

                return 0;
            }
            List<FieldSchema> schemaList = new List<FieldSchema>();
            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr);
                schemaList.Add(schema);
            }
            string updateSql = GetFeedbackUpdateSql(schemaList, key, value, tableName, data);

            // Zero affected rows, for example when no row has key = value, counts as failure and
            // returns -1, not 0.
            int affectCount = DatabaseHelper.Instance.ExecuteNonQuery(updateSql, ref errMsg);
            if (affectCount <= 0)
            {
                statusCode = "1001";
                Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改失败", errMsg + ";sql:" + updateSql, DBTool.GetClientIP());

                return -1;
            }
            else
            {
                Logger.Append(DateTime.Now, "数据编辑", "EditTableDataInfo", 1, "修改成功", logStr, DBTool.GetClientIP());
            }

            // The after-hook runs only after a successful update, and its outputs are ignored.
            dllName = FlowMethod.GetInterfaceDocByTableName(tableName);
            if (!String.IsNullOrWhiteSpace(dllName))
            {
                string before = "";
                string back = "";
                AfterTableEdit(dllName, tableName, key, value, data, out before, out back, operUid);
            }
            return affectCount;
        }

        /// <summary>
        /// These static wrappers create a fresh hook instance per call and forward to its edit
        /// methods.
        /// </summary>
        public static void BeforeTableEdit(string dllName, string tableName, string key, string value, FlowNodeMeta nodeMeta, out string statusCode, out string errMsg, string operUid="")
        {
            CaseManagerInjection injection = GetInjection(dllName);
            injection.BeforeTableEdit(tableName, key,value,nodeMeta, operUid, out statusCode, out errMsg);
        }
        public static void AfterTableEdit(string dllName, string tableName, string key, string value, FlowNodeMeta nodeMeta, out string statusCode, out string errMsg, string operUid="")
        {
            CaseManagerInjection injection = GetInjection(dllName);
            injection.AfterTableEdit(tableName, key, value,nodeMeta, operUid, out statusCode, out errMsg);
        }
        public virtual bool BeforeTableEdit(string tableName, string key, string value,FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";

            return true;
        }
        public virtual bool AfterTableEdit(string tableName, string key, string value,FlowNodeMeta nodeMeta, string operUid, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";

            return true;
        }

        /// <summary> 获取上报反馈流程中，用于修改数据的动态Sql
        /// </summary>
        public static string GetFeedbackUpdateSql(List<FieldSchema> schemaList, string key, string value, string operTable, FlowNodeMeta param)
        {
            // Each assignment ends with a comma, and the trailing comma is trimmed before the
            // where clause is added.
            string sql = string.Format("update {0} set ", SqlName(operTable));
            foreach (FieldSchema schema in schemaList)
            {
                foreach (TableValue pv in param.Values)
                {
                    if (pv.FieldName == schema.FieldName)
                    {
                        sql = sql + pv.FieldName;
                        switch (schema.Shape)
                        {
                            case "站点选择器":
                                {
                                    // Sites are normalised the same way as in the insert builder:
                                    // a single site is stored bare and several are wrapped in
                                    // commas.
                                    string d = pv.FieldValue.Trim(',').Split(',').Length <= 1 ? pv.FieldValue.Trim(',') : "," + pv.FieldValue.Trim(',') + ",";
                                    sql = sql + "='" + SqlText(d) + "',";
                                    break;
                                }
                            case "表字段数据值选择器":
                                {
                                    if (pv.FieldName == "预案类别")
                                    {
                                        // The plan name is assigned first. Each ledger row found
                                        // for it then appends assignments to 小组名称 and 物资名称.
                                        sql = sql + "='" + SqlText(pv.FieldValue) + "',";
                                        string tableName = "应急预案管理台账表";
                                        string infosql = "select [关联小组], [关联资源] from " + tableName + " where [预案名称] = '" + SqlText(pv.FieldValue) + "' ";
                                        string physicalDel;
                                        if (DataBaseHelper.ExistColumn(tableName, "是否删除", out physicalDel))
                                        {
                                            infosql += " and (是否删除 is null or 是否删除 <> 1)";
                                        }
                                        //逻辑删除判断
                                        if (DataBaseHelper.ExistColumn(tableName, "isDel", out physicalDel))
                                        {
                                            infosql += " and (isDel is null or isDel <> 1)";
                                        }
                                        string errMsg;
                                        DataTable whereDataTable = DataBaseHelper.ExecuteDataTable(infosql, out errMsg);
                                        foreach (DataRow dr in whereDataTable.Rows)
                                        {
                                            sql = sql + "小组名称 = '" + SqlText(DBTool.ToString(dr["关联小组"])) + "',";
                                            sql = sql + "物资名称 = '" + SqlText(DBTool.ToString(dr["关联资源"])) + "',";
                                        }
                                    }
                                    else
                                    {
                                        sql = sql + "='" + SqlText(pv.FieldValue) + "',";
                                    }
                                    break;
                                }
                            default:
                                sql = sql + "='" + SqlText(pv.FieldValue) + "',";
                                break;
                        }
                        
                    }

                }
            }
            sql = sql.Trim(new[] { ',' });
            // The key column is bracketed and its value quoted, so only rows whose key equals
            // value as text are updated, for example where [ID]= '12'.
            sql += string.Format(" where {0}= '{1}'", SqlName(key), SqlText(value));

            return sql;
        }

        /// <summary> 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string text)
        {
            // Doubling single quotes keeps a value inside its literal, for example O'Neil becomes
            // O''Neil. null passes through.
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary> 以方括号引用SQL标识符（表名、字段名）
        /// </summary>
        private static string SqlName(string name)
        {
            // Doubling ] keeps the name one identifier, for example a]b becomes [a]]b]. null gives
            // [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

    }
}
