/*
 * Reads and writes workflow form data held in SQL Server tables that are described by field, node
 * and event configuration tables. SaveTableData checks the submitted fields against the field
 * configuration and writes them through EditTableDataInfo. It then mirrors the change between the
 * event table and the case data. The three GetTableGroupMeta methods build one blank form
 * template: grouped schema plus empty values. GetFlowInfo assembles configuration, feedback,
 * schema and stored values for each finished or active node. GetCaseHistoryFieldKeys flattens
 * history and table rows into "prefix-column" pairs, and InsertIntoRelateEventsTable links a child
 * event to its parent; all report through statusCode and errMsg, with "0000" meaning success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using Peldavia.MapGISCitySvr.Lawer;
using System.Data.SqlClient;
using CityWorkFlow;
using Plug.Map.GISServerK9;
using Peldavia.MapgisK9.GisSever.Client;

namespace TelnoDex
{
    /// <summary>
    /// 专主流程图配置方法
    /// </summary>
    public partial class FlowConfigOper
    {

        /// <summary>
        /// 以方括号引用SQL标识符（表名）
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            // Doubling each closing bracket keeps the whole name inside one bracketed identifier,
            // so "a]b" becomes "[a]]b]". A null name becomes "[]".
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="correctData">录入的信息</param>
        /// <param name="statusCode">错误代码，如为"0000"表示没有错误</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public int SaveTableData(CorrectData correctData, out string statusCode, out string errMsg)
        {
            // The status stays "0000" unless one of the checks below replaces it before returning.
            statusCode = "0000";
            errMsg = "";
            // The join with information_schema.columns keeps only those configuration rows whose
            // 字段名 really exists as a column of the named table.
            string strSql = string.Format("select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = '{0}'\n", EscapeSqlValue(correctData.TableName));
            strSql += "and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME\n";
            // With no submitted values there is nothing to write, so the method returns 0 with
            // code 2001 before any query runs.
            if (correctData.DataParam.flowNodeMeta.Values.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：没有可补正的信息";
                return 0;
            }
            else
            {
                for (int i = 0; i < correctData.DataParam.flowNodeMeta.Values.Count; i++)
                {
                    // This builds an IN list from the submitted field names, so A and B give " and
                    // 字段名 in ('A','B')". The empty check above guarantees at least one item, so
                    // the parenthesis opened here is always closed by the next step.
                    if (i == 0)
                        strSql += string.Format(" and 字段名 in ('{0}'", EscapeSqlValue(correctData.DataParam.flowNodeMeta.Values[i].FieldName));
                    else
                        strSql += string.Format(",'{0}'", EscapeSqlValue(correctData.DataParam.flowNodeMeta.Values[i].FieldName));
                }
                strSql += ")\n";
                strSql += "order by 显示顺序 asc\n";

                // errMsg is overwritten by the query. Its value is not checked here, only the
                // returned table.
                DataTable fieldInfoTable = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
                // A null table or one with no rows means none of the submitted fields is
                // configured for this table, so the write is refused with code 1004.
                if (fieldInfoTable == null || fieldInfoTable.Rows.Count == 0)
                {
                    statusCode = "1004";
                    errMsg = "EX1004：流程信息已配置，但缺少对表字段的配置";
                    return 0;
                }
                else
                {
                    List<FieldSchema> objList = new List<FieldSchema>();
                    foreach (DataRow item in fieldInfoTable.Rows)
                    {
                        // The rows arrive sorted by 显示顺序, so objList keeps that display order.
                        FieldSchema obj = GetFieldSchemaByDataRow(item, 0);
                        objList.Add(obj);
                    }

                    //新的更新表数据的方式
                    bool isEventInfo = (correctData.TableName == correctData.DataParam.caseInfo.EventMainTable);
                    string where = isEventInfo ? "事件编号" : "工单编号";
                    string caseNo = isEventInfo ? correctData.DataParam.caseInfo.EventCode : correctData.DataParam.caseInfo.CaseNo;

                    EditTableDataInfo(correctData.TableName, where, caseNo, correctData.DataParam.flowNodeMeta, out statusCode, out errMsg);
                    // Any non-blank errMsg from the write stops the method before syncing. It
                    // returns 0 with whatever statusCode EditTableDataInfo set.
                    if (!string.IsNullOrWhiteSpace(errMsg)) return 0;

                    // The sync runs in the opposite direction to the write: an edit to the event
                    // table yields SQL for the case data, and any other edit yields SQL for the
                    // event data. A blank result means there is nothing to copy.
                    string syncSql = isEventInfo ? SyncToCaseData(objList, correctData.DataParam) : SyncToEventData(objList, correctData.DataParam);
                    if (!string.IsNullOrWhiteSpace(syncSql))
                    {
                        DatabaseHelper.Instance.ExecuteNonQuery(syncSql);
                    }

                    // Only edits to the event table go on to Sync2OhterCase, and this happens
                    // after the sync SQL above has run.
                    if (isEventInfo)
                    {
                        FlowMethod.Sync2OhterCase(correctData.DataParam, objList);
                    }
                    // A return of 1 means the write and sync steps were issued. The row count from
                    // ExecuteNonQuery is not checked.
                    return 1;
                }
            }
        }

        /// <summary>
        /// 获取核查信息，通过显示组
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="uiGroup">显示组</param>
        /// <param name="statusCode">输出状态码</param>
        /// <param name="errMsg">输出错误消息</param>
        public List<FlowNodeMeta> GetTableGroupMeta(string tableName, string uiGroup, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only tableName is validated; uiGroup is forwarded as given to the configuration
            // query.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：操作表名为空，请检查参数";
                return null;
            }

            // On success the returned list always holds exactly one FlowNodeMeta.
            List<FlowNodeMeta> tableGroupList = new List<FlowNodeMeta>();
            //将表字段按显示顺序取出来
            DataTable dt = ToolMethod.DTTableFieldConfigQueryByUiGroup(tableName, uiGroup);
            // A null table or no configured fields for this table and display group gives code
            // 1002 and a null result.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return null;
            }
            List<FieldSchema> objList = new List<FieldSchema>();
            foreach (DataRow item in dt.Rows)
            {
                FieldSchema obj = GetFieldSchemaByDataRow(item, 0);
                objList.Add(obj);
            }
            //对数据已经进行分类了
            List<SchemaGroup> schemaList = ToolMethod.GetSchemaGroupByFieldSchema(objList);

            FlowNodeMeta flowNode = new FlowNodeMeta();
            flowNode.Groups = schemaList;
            tableGroupList.Add(flowNode);

            // Values gets one entry per field in display order, each with an empty FieldValue. The
            // result is a blank template for a form, not stored data.
            List<TableValue> valueList = new List<TableValue>();

            foreach (FieldSchema item in objList)
            {
                TableValue tableValue = new TableValue();
                tableValue.FieldName = item.FieldName;
                tableValue.FieldValue = "";

                valueList.Add(tableValue);
            }



            flowNode.Values = valueList;

            return tableGroupList;
        }

        /// <summary>
        /// 根据字段组信息获取数据表，添加owner 排除条件
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="includeFields">包含字段集</param>
        /// <param name="excludeFields">排除字段集</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FlowNodeMeta> GetTableGroupMetaByFieldGroup(string tableName, string includeFields, string excludeFields, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only tableName is validated; includeFields and excludeFields are passed unchanged to
            // DTTableFieldConfigQuery, which does the filtering.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：操作表名为空或者信息分组为空，请检查参数";
                return null;
            }

            // Apart from the field filter, this builds the same one-element list as
            // GetTableGroupMeta: grouped schema plus empty values in display order.
            List<FlowNodeMeta> tableGroupList = new List<FlowNodeMeta>();
            //将表字段按显示顺序取出来
            DataTable dt = ToolMethod.DTTableFieldConfigQuery(tableName, includeFields, excludeFields);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return null;
            }
            List<FieldSchema> objList = new List<FieldSchema>();
            foreach (DataRow item in dt.Rows)
            {
                FieldSchema obj = GetFieldSchemaByDataRow(item, 0);
                objList.Add(obj);
            }
            //对数据已经进行分类了
            List<SchemaGroup> schemaList = ToolMethod.GetSchemaGroupByFieldSchema(objList);

            FlowNodeMeta flowNode = new FlowNodeMeta();
            flowNode.Groups = schemaList;
            tableGroupList.Add(flowNode);

            // Every configured field that survives the include and exclude filter gets an empty
            // value slot.
            List<TableValue> valueList = new List<TableValue>();

            foreach (FieldSchema item in objList)
            {
                TableValue tableValue = new TableValue();
                tableValue.FieldName = item.FieldName;
                tableValue.FieldValue = "";

                valueList.Add(tableValue);
            }



            flowNode.Values = valueList;

            return tableGroupList;
        }
        /// <summary>
        /// 获取核查信息，通过显示组
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="uiGroup">显示组</param>
        /// <param name="statusCode">输出状态码</param>
        /// <param name="errMsg">输出错误消息</param>
        public List<FlowNodeMeta> GetTableGroupMetaV2(string tableName, string uiGroup, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // This differs from GetTableGroupMeta only in loading its field configuration through
            // DTTableFieldConfigQueryByUiGroupV2.
            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：操作表名为空，请检查参数";
                return null;
            }

            List<FlowNodeMeta> tableGroupList = new List<FlowNodeMeta>();
            //将表字段按显示顺序取出来
            DataTable dt = ToolMethod.DTTableFieldConfigQueryByUiGroupV2(tableName, uiGroup);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002：流程信息已配置，但缺少对表字段的配置";
                return null;
            }
            List<FieldSchema> objList = new List<FieldSchema>();
            foreach (DataRow item in dt.Rows)
            {
                FieldSchema obj = GetFieldSchemaByDataRow(item, 0);
                objList.Add(obj);
            }
            //对数据已经进行分类了
            List<SchemaGroup> schemaList = ToolMethod.GetSchemaGroupByFieldSchema(objList);

            FlowNodeMeta flowNode = new FlowNodeMeta();
            flowNode.Groups = schemaList;
            tableGroupList.Add(flowNode);

            // The values here are empty placeholders as well, one per field, in the order the V2
            // query returned them.
            List<TableValue> valueList = new List<TableValue>();

            foreach (FieldSchema item in objList)
            {
                TableValue tableValue = new TableValue();
                tableValue.FieldName = item.FieldName;
                tableValue.FieldValue = "";

                valueList.Add(tableValue);
            }



            flowNode.Values = valueList;

            return tableGroupList;
        }

        /// <summary>
        /// 获取案件所有历史操作字段
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<TableValue> GetCaseHistoryFieldKeys(string caseNo, out string statusCode, out string errMsg)
        {
            // fieldList is returned on every path, including the failure paths below, so callers
            // may receive partial results together with a non-"0000" code.
            List<TableValue> fieldList = new List<TableValue>();

            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "1001";
                errMsg = "无效的案卷编号";
            }

            // ROW_NUMBER partitioned by 节点名称 and ordered by ID DESC keeps only the newest history
            // row per node. For example, rows with ID 5 and 9 for the same node leave only 9. The
            // outer query orders the survivors by 操作时间, oldest first.
            string sql = string.Format("SELECT * FROM ( SELECT *, ROW_NUMBER () OVER ( PARTITION BY [节点名称] ORDER BY ID DESC ) 序号 FROM [工单历史操作记录表] WHERE [工单编号] = '{0}' ) p WHERE 序号 = 1 ORDER BY 操作时间 ASC", EscapeSqlValue(caseNo));

            DataTable selTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (selTable == null || errMsg != "")
            {
                statusCode = "1002";
                errMsg = errMsg + errMsg;
                return fieldList;
            }

            // Each kept row becomes one pair per column, named "node-column": node 派遣 with column
            // 操作人 gives "派遣-操作人". The computed 序号 column is part of the result, so it is emitted
            // too.
            for (int i = 0; i < selTable.Rows.Count; i++)
            {
                DataRow row = selTable.Rows[i];
                string nodeName = row["节点名称"].ToString();

                for (int j = row.Table.Columns.Count, k = 0; k < j; k++)
                {
                    string columnName = row.Table.Columns[k].ColumnName;

                    // 节点名称 is skipped because it already appears as the prefix.
                    if (columnName == "节点名称") continue;

                    TableValue tv = new TableValue();
                    tv.FieldName = nodeName + "-" + columnName;
                    tv.FieldValue = row[columnName].ToString();
                    fieldList.Add(tv);
                }
            }

            // The LEFT JOINs return one row per node configured for the case's flow. Each row
            // carries the event main table and that node's table; missing configuration shows up
            // as empty strings once the code calls ToString.
            sql = string.Format("SELECT t1.[工单编号], t1.[事件编号], t1.[事件名称], t1.[流程名称], t2.[事件主表], t3.[节点名称], t3.[表名] FROM [工单流程状态表] t1 LEFT JOIN [工单事件配置表] t2 ON t1.[事件名称] = t2.[事件名称] LEFT JOIN [工单流程节点配置表] t3 ON t1.[流程名称] = t3.[流程名称] WHERE t1.[工单编号] = '{0}'", EscapeSqlValue(caseNo));
            DataTable caseNodeTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (caseNodeTable == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = errMsg + errMsg;
                return fieldList;
            }
            // nameList records every table already read, covering event main tables and node
            // tables together. Each table is therefore flattened only once, even when many nodes
            // share it or a node table equals the event main table.
            List<string> nameList = new List<string>();
            foreach (DataRow row in caseNodeTable.Rows)
            {

                string eventCode = row["工单编号"].ToString();
                string sonEventCode = row["事件编号"].ToString();
                string tableName = row["表名"].ToString();
                string parentTable = row["事件主表"].ToString();
                if (!nameList.Contains(parentTable))
                {
                    nameList.Add(parentTable);
                    // The event main table is filtered by the case's 事件编号, and its rows are
                    // flattened as "table-column".
                    string sqlStr = string.Format("select * from {0} where 事件编号='{1}'", parentTable, EscapeSqlValue(sonEventCode));
                    DataTable sondataTable = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                    // A failed read sets 1004 and moves on to the next configuration row, so the
                    // data already collected is still returned.
                    if (sondataTable == null || errMsg != "")
                    {
                        statusCode = "1004";
                        errMsg = errMsg + errMsg;
                        continue;
                    }
                    foreach (DataRow sonDataRow in sondataTable.Rows)
                    {

                        for (int j = sonDataRow.Table.Columns.Count, k = 0; k < j; k++)
                        {
                            //获取工作流的所有的属性
                            string property = sonDataRow.Table.Columns[k].ColumnName;


                            TableValue tvvalue = new TableValue();
                            tvvalue.FieldName = parentTable + "-" + property;

                            tvvalue.FieldValue = sonDataRow[property].ToString();
                            fieldList.Add(tvvalue);
                        }
                    }
                }
                if (!nameList.Contains(tableName))
                {
                    nameList.Add(tableName);
                    // Node tables are filtered by 工单编号 instead of 事件编号.
                    string sqlStr = string.Format("select * from {0} where 工单编号='{1}'", tableName, EscapeSqlValue(eventCode));
                    DataTable dtab = DatabaseHelper.Instance.ExecuteDataTable(sqlStr, out errMsg);
                    // A failed node table read records 1005 and the loop carries on with the
                    // remaining rows.
                    if (dtab == null || errMsg != "")
                    {
                        statusCode = "1005";
                        errMsg = errMsg ?? "";
                    }
                    else
                    {
                        foreach (DataRow dtrow in dtab.Rows)
                        {

                            for (int j = dtrow.Table.Columns.Count, k = 0; k < j; k++)
                            {
                                //获取工作流的所有的属性
                                string property = dtrow.Table.Columns[k].ColumnName;


                                TableValue tvalue = new TableValue();
                                tvalue.FieldName = tableName + "-" + property;

                                tvalue.FieldValue = dtrow[property].ToString();
                                fieldList.Add(tvalue);
                            }
                        }
                    }
                }

            }

            return fieldList;
        }

        /// <summary>
        /// 关联父子事件
        /// </summary>
        /// <param name="parentEventName">父事件名称</param>
        /// <param name="parentEventCode">父事件编号</param>
        /// <param name="parentEventTable">父事件主表</param>
        /// <param name="sonEventName">子事件名称</param>
        /// <param name="sonEventTable">子事件主表</param>
        /// <param name="sonEventID">子事件表ID</param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int InsertIntoRelateEventsTable(string parentEventName, string parentEventCode, string parentEventTable, string sonEventName,
                                                string sonEventTable, string sonEventID, out string statusCode, out string errMsg)
        {
            // res receives the new link row's identity from the insert. It stays 0 on every
            // failure before the insert.
            int res = 0;
            statusCode = "";
            errMsg = "";

            // Only the parent event code, child table and child ID are required. The event names
            // and the parent table are not checked.
            if (!(!string.IsNullOrWhiteSpace(parentEventCode) && !string.IsNullOrWhiteSpace(sonEventTable) &&
                  !string.IsNullOrWhiteSpace(sonEventID)))
            {
                statusCode = "1001";
                errMsg = "EX1001:父事件或子事件的参数不全";
                return res;
            }

            //我把子事件表的ID上传的话，就需要先把这个表的数据查询出来，为了检验ID号的值
            string sql = string.Format("select * from {0} where 1=1 and ID='{1}'", QuoteSqlIdentifier(sonEventTable), EscapeSqlValue(sonEventID));

            // The child row is looked up by ID only to obtain its 事件编号; the link row stores that
            // number, not the ID.
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // The lookup must succeed and return at least one row; otherwise the method stops with
            // code 1002.
            if (!(dataTable != null && errMsg == "") || dataTable.Rows.Count == 0)
            {
                statusCode = "1002";
                errMsg = "EX1002:未查到子事件的编号";
                return res;
            }

            // If several rows share the ID, the first row's 事件编号 is used.
            string sondEventCode = dataTable.Rows[0]["事件编号"].ToString();//获取到了编号

            // The insert and SELECT @@IDENTITY run as one batch, so ExecuteScalar returns the new
            // row's identity, which DBTool.ToInt converts to res.
            sql = "insert into 工单事件关联表 (父事件名称,父事件编号,父事件主表,子事件名称,子事件编号,子事件主表) values('{0}','{1}','{2}','{3}','{4}','{5}');SELECT @@IDENTITY;";
            sql = string.Format(sql, new object[] { EscapeSqlValue(parentEventName), EscapeSqlValue(parentEventCode), EscapeSqlValue(parentEventTable), EscapeSqlValue(sonEventName),
                                                    EscapeSqlValue(sondEventCode), EscapeSqlValue(sonEventTable) });

            res = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql, out errMsg));

            // A failed insert returns code 1003 and skips the parent status update.
            if (errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003:插入事件关联表失败";
                return res;
            }
            else
            {
                // Once the link exists, the parent event is marked 处理中 and its 更新时间 is set to the
                // server time.
                sql = string.Format("update {0} set 事件状态 = '处理中',更新时间 = getdate() where 事件编号 = '{1}'",
                                              QuoteSqlIdentifier(parentEventTable), EscapeSqlValue(parentEventCode));

                int flag = DBTool.ToInt(DatabaseHelper.Instance.ExecuteNonQuery(sql, out errMsg));

                // If no row was updated, or the update failed, the code is 1003. The link row
                // already inserted stays in place and its ID is still returned.
                if (flag == 0 || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX1003：更新事件状态失败";
                    return res;
                }
                return res;
            }
        }

        #region 专题图相关接口

        /// <summary>
        /// 从数据结构中获取属性值
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string GetFieldValueFromSchema(string fieldName, FlowInfoPostParam param)
        {
            // All values are scanned, so with duplicate names the last match wins. A name with no
            // match gives "".
            string result = "";
            foreach (TableValue item in param.flowNodeMeta.Values)
            {
                if (item.FieldName == fieldName)
                {
                    result = item.FieldValue;
                }
            }

            return result;
        }

        /// <summary>
        /// 由元数据获取附件集
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetAttachmentsFromSchema(FlowInfoPostParam param)
        {
            List<string> imageSet = new List<string>();
            List<string> recordSet = new List<string>();
            List<string> fileSet = new List<string>();

            foreach (SchemaGroup item in param.flowNodeMeta.Groups)
            {
                // A group with Visible <= 0 is skipped as a whole. Inside visible groups, each
                // field also needs Visible > 0 to count.
                if (item.Visible <= 0) continue;
                foreach (FieldSchema itemField in item.Schema)
                {
                    string shape = itemField.Shape;
                    string fieldName = itemField.FieldName;
                    int fieldVisible = itemField.Visible;

                    // Shape picks the bucket: 附件 goes to files, 图片 and 可预览图片 go to images, and 录音
                    // goes to recordings. Any other shape is ignored.
                    switch (shape)
                    {
                        case "附件":
                            if (fieldVisible > 0)
                            {
                                // The value is found by field name in flowNodeMeta.Values. Blank
                                // values are dropped, so empty upload fields add nothing.
                                string fieldValue = GetFieldValueFromSchema(fieldName, param);
                                if (!string.IsNullOrWhiteSpace(fieldValue))
                                {
                                    fileSet.Add(fieldValue);
                                }
                            }
                            break;
                        case "图片":
                        case "可预览图片":
                            if (fieldVisible > 0)
                            {
                                string fieldValue = GetFieldValueFromSchema(fieldName, param);
                                if (!string.IsNullOrWhiteSpace(fieldValue))
                                {
                                    imageSet.Add(fieldValue);
                                }
                            }
                            break;
                        case "录音":
                            if (fieldVisible > 0)
                            {
                                string fieldValue = GetFieldValueFromSchema(fieldName, param);
                                if (!string.IsNullOrWhiteSpace(fieldValue))
                                {
                                    recordSet.Add(fieldValue);
                                }
                            }
                            break;
                    }
                }
            }

            // Each bucket is joined with commas, and an empty bucket gives "".
            string picAttachment = string.Join(",", imageSet);
            string recordAttachment = string.Join(",", recordSet);
            string fileAttachment = string.Join(",", fileSet);

            // The dictionary always holds all three keys. For example, two images "a.jpg" and
            // "b.jpg" with no other attachments give 图片 = "a.jpg,b.jpg", 录音 = "" and 附件 = "".
            Dictionary<string, string> result = new Dictionary<string, string>();
            result.Add("图片", picAttachment);
            result.Add("录音", recordAttachment);
            result.Add("附件", fileAttachment);


            return result;
        }

        #endregion


        /// <summary>
        /// 获取流程信息
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="caseNo">案卷编号</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="statusCode">返回状态吗</param>
        /// <param name="errMsg">返回的错误消息</param>
        /// <returns></returns>
        public List<FlowInfoItem> GetFlowInfo(string eventCode, string caseNo, string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Only flowName and nodeName are required here; eventCode and caseNo are passed on as
            // given.
            if (string.IsNullOrWhiteSpace(flowName) || string.IsNullOrWhiteSpace(nodeName))
            {
                statusCode = "2001";
                errMsg = "EX" + statusCode + ": 参数无效...";
                return null;
            }

            //处置根据事件信息获取人工事件补录的信息，我们约定这里的信息以 节点配置表来描述，该表特殊的人工修复节点并不包含在论坛流程节点里，
            //事件编号，补录信息，替代节点的名称，供前端进行界面展现
            string tableName;
            FlowInfoItem eventFakeItem = null;
            // The out tableName from GetEventFakeNode is not used later in this method.
            FlowInfoConfig eventFakeStep = ToolMethod.GetEventFakeNode(eventCode, caseNo, out tableName);
            // This reads the table configured for the requested node, so it can be compared with
            // the event node's table.
            string patchTableSql = @"select [表名] from [工单流程节点配置表]
                                        where 流程名称='" + EscapeSqlValue(flowName) + "' and [节点名称]='" + EscapeSqlValue(nodeName) + "'";
            string patchTableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(patchTableSql));
            // The event node item is added only when its table differs from the requested node's
            // table. If both use table T, no separate item is created at this point.
            if (eventFakeStep != null && eventFakeStep.TableName != patchTableName)
            {
                eventFakeItem = new FlowInfoItem();
                eventFakeItem.FlowInfoConfig = eventFakeStep;
                eventFakeItem.FlowNodeMeta = ToolMethod.GetEventFakeMeta(eventFakeItem.FlowInfoConfig.TableName, eventCode, eventFakeItem.FlowInfoConfig.FieldGroup);
            }

            //只能获取当前已经完成的nodeName,以及本次正在处置的节点
            List<string> doneNode = FetchAllDoneAndDoingNodes(caseNo);
            string sql = string.Format(@"select nodeConfig.*, tableConfig.别名, tableConfig.导出模板, tableConfig.显示模板, tableConfig.表格样式
                                     from 工单流程节点配置表  nodeConfig
                                     left join 工单表配置表 tableConfig on nodeConfig.表名 = tableConfig.表名
                                     where 流程名称 = '{0}'", EscapeSqlValue(flowName));
            // Every finished or active node name is quoted and escaped into one IN list, so a
            // single query loads all their configuration rows.
            sql += string.Format(" and 节点名称 in ({0}) ", string.Join(",", doneNode.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            List<FlowInfoConfig> nodeList = new List<FlowInfoConfig>();

            DataTable temp = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Rows are picked from the one result in the order of doneNode. A node with no
            // configuration row is skipped.
            foreach (string item in doneNode)
            {
                //从流程表中取出节点
                DataRow[] rows = temp.Select("节点名称='" + EscapeSqlValue(item) + "'");
                if (rows == null || rows.Length == 0)
                {
                    continue;
                }
                DataRow row = rows[0];
                FlowInfoConfig flowInfoConfig = new FlowInfoConfig();
                // When several rows match, the first one is used.
                flowInfoConfig = GetFlowInfoConfig(row, false);
                flowInfoConfig.NodeType = FlowMethod.GetFlowNodeType(flowInfoConfig.FlowName, flowInfoConfig.NodeName);
                // Only the requested node is marked "edit"; every earlier node is marked "scan".
                if (flowInfoConfig.NodeName == nodeName)
                    flowInfoConfig.ViewState = "edit";
                else
                    flowInfoConfig.ViewState = "scan";
                nodeList.Add(flowInfoConfig);
            }

            List<FlowInfoItem> flowInfoList = new List<FlowInfoItem>();
            // An event node item, when present, always comes first in the result.
            if (eventFakeItem != null)
            {
                flowInfoList.Add(eventFakeItem);
            }

            for (int i = 0; i < nodeList.Count; i++)
            {
                string tName = nodeList[i].TableName;
                List<string> fieldGroup = new List<string>();
                // FieldGroup is a comma list with outer commas trimmed, so ",a,b," gives
                // ["a","b"].
                if (!string.IsNullOrWhiteSpace(nodeList[i].FieldGroup))
                {
                    foreach (string item in nodeList[i].FieldGroup.Trim(',').Split(','))
                        fieldGroup.Add(item);
                }


                FlowInfoItem tempInfoItem = new FlowInfoItem();
                tempInfoItem.FlowInfoConfig = nodeList[i];

                //新增步骤，流程反馈 
                sql = string.Format(@"select 流程名称,节点名称,反馈名称 from dbo.工单流程节点配置表 where 流程名称 = '{0}' and 节点名称 = '{1}'", EscapeSqlValue(flowName), EscapeSqlValue(nodeList[i].NodeName));
                // This reads the feedback names configured for this node, one per row.
                DataTable dtbFeedback = DatabaseHelper.Instance.ExecuteDataTable(sql);
                List<FeedbackInfo> fbInfoList = new List<FeedbackInfo>();
                foreach (DataRow r in dtbFeedback.Rows)
                {
                    FeedbackInfo fbInfo = new FeedbackInfo();
                    fbInfo.FBBiz = DBTool.ToString(r["反馈名称"]);
                    sql = string.Format(@"select top 1 设备反馈表,包含字段集,排除字段集 from dbo.设备养护反馈配置表 with(nolock) where 业务名称 = '{0}'", EscapeSqlValue(fbInfo.FBBiz));
                    // Reassigning dtbFeedback does not disturb the loop, because foreach already
                    // holds the original Rows collection.
                    dtbFeedback = DatabaseHelper.Instance.ExecuteDataTable(sql);
                    // Without a matching 设备养护反馈配置表 row, the table and field sets stay unset, but
                    // the entry is still added with its FBBiz.
                    if (dtbFeedback.Rows.Count > 0)
                    {
                        fbInfo.FBTable = dtbFeedback.Rows[0]["设备反馈表"].ToString();
                        fbInfo.FBIncludeFields = dtbFeedback.Rows[0]["包含字段集"].ToString();
                        fbInfo.FBExcludeFields = dtbFeedback.Rows[0]["排除字段集"].ToString();
                    }
                    fbInfoList.Add(fbInfo);
                }
                tempInfoItem.Feedback = fbInfoList;

                // statusCode and errMsg are overwritten for each node, so after the loop they
                // reflect the last node processed. Only the first meta in the list is used.
                List<FlowNodeMeta> NodeMetaList = GetFlowNodeMeta(nodeList[i].FlowName, nodeList[i].NodeName, out statusCode, out errMsg);
                if (NodeMetaList == null || NodeMetaList.Count < 1)
                    tempInfoItem.FlowNodeMeta = null;
                else
                    tempInfoItem.FlowNodeMeta = NodeMetaList[0];



                // Values are read from the node's table for this case, using its field groups and
                // configuration. They are attached only when the node has a meta.
                List<TableValue> tableValues = ToolMethod.GetTableValue(tName, caseNo, fieldGroup, new List<FlowInfoConfig> { tempInfoItem.FlowInfoConfig });

                if (tempInfoItem.FlowNodeMeta != null)
                    tempInfoItem.FlowNodeMeta.Values = tableValues;

                //视频联网一体化添加,增加是否需要视频调阅
                List<AssistModule> assistModules = ToolMethod.GetAssistModule(tempInfoItem.FlowInfoConfig.FlowName, tempInfoItem.FlowInfoConfig.NodeName);
                tempInfoItem.AssistModules = assistModules;

                // When no event node item was created earlier and this node has no meta or no
                // groups, this node's meta is replaced by the event node's meta. Setting
                // eventFakeItem means this happens for the first such node only.
                if (eventFakeItem == null && eventFakeStep != null && (tempInfoItem.FlowNodeMeta == null || tempInfoItem.FlowNodeMeta.Groups.Count == 0))
                {

                    eventFakeItem = new FlowInfoItem();
                    eventFakeItem.FlowInfoConfig = eventFakeStep;
                    tempInfoItem.FlowNodeMeta = ToolMethod.GetEventFakeMeta(eventFakeItem.FlowInfoConfig.TableName, eventCode, eventFakeItem.FlowInfoConfig.FieldGroup);

                }
                flowInfoList.Add(tempInfoItem);
            }


            // The list may be empty when none of the finished or active nodes is configured and
            // there is no event node.
            return flowInfoList;
        }
    }
}
