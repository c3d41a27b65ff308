/*
 * Reads and writes records in configurable feedback tables whose table names, displayed field
 * lists and aliases come from configuration tables keyed by business name, or by layer, flow and
 * node. The list methods find the feedback table and build a SELECT that filters by work-order,
 * event or project number when those columns exist and skips rows flagged in 是否删除. They return
 * either one JSON string or one cloned FlowNodeMeta per row. GetFeedbackTableListFromEvent calls
 * GetFeedbackTableList once per matching work order. Save and update first call
 * GetFeedbackFieldSchema, which also writes default values into the submitted values, then run
 * generated SQL inside a transaction.
 */
using MelveTec.WorkFlowModel;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;

namespace TelnoDex
{
    public partial class FlowConfigOper
    {
        /// <summary>
        /// Returns null with statusCode "2001" when the business name is blank, its field list or
        /// feedback table is not configured, or the final query reports an error. It returns an
        /// empty list when the table has no field configuration or the query yields "]", and
        /// otherwise a list holding a single JSON string. The type argument names a column of
        /// 设备养护反馈配置表 whose value is the comma-separated list of fields to show.
        /// </summary>
        public List<string> GetFeedbackTableList(string bizName, string caseNo, string projectNo, string eventCode, string type, out string statusCode, out string errMsg, bool onlyEmptyEvent = false)
        {
            statusCode = "0000";
            errMsg = "";

            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "2001";
                errMsg = "EX2001：参数有问题，请检查";
                return null;
            }
            List<string> jsonList = new List<string>();
            // The type value is used as a bracketed column name, so every ] is doubled to keep it
            // one identifier (for example "A]B" becomes [A]]B]), and null becomes an empty name.
            // Single quotes in bizName are doubled for the same reason.
            string sql = string.Format("select TOP 1" +
                " [{0}] from 设备养护反馈配置表 with(nolock) where 业务名称 = '{1}'", (type ?? "").Replace("]", "]]"), bizName.Replace("'", "''"));


            // Trim(',') drops leading and trailing commas, so ",a,b," becomes "a,b", and a value
            // made only of commas becomes empty and fails the check below.
            string tableGroup = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)).Trim(',');

            if (string.IsNullOrWhiteSpace(tableGroup))
            {
                statusCode = "2001";
                errMsg = "EX2001：未查询到[" + bizName + "]展示列表字段集，请用工具重新配置";
                return null;
            }

            sql = string.Format("select TOP 1 设备反馈表 from 设备养护反馈配置表  with(nolock) where 业务名称 = '{0}'", bizName.Replace("'", "''"));
            string tableName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));

            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：未能查询到对应的反馈信息表，请检查";
                return null;
            }
            // The query built later always filters on T1.是否删除, so the column is added as int when
            // the table lacks it, giving that filter a column to refer to.
            bool has = DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", out errMsg);
            if (false == has)
            {
                string[] tableName1 = new string[] { tableName };
                string[] column_name1 = new string[] { "是否删除" };
                string[] type1 = new string[] { "int" };
                bool ok = DatabaseHelper.Instance.InsertColumn(tableName1, column_name1, type1, ref errMsg);
            }
            // The field-name and alias pairs configured for this table drive the aliasing below.
            // With no such rows, an empty list is returned while statusCode stays "0000".
            string typeSQL = "select  [字段名] ,[别名] from [工单表字段配置表]\r\n" +
                            " where [表名]='" + tableName + "'";
            var typeDt = DatabaseHelper.Instance.ExecuteDataTable(typeSQL);
            if (typeDt == null || typeDt.Rows.Count == 0) return jsonList;

            if (string.IsNullOrWhiteSpace(tableGroup))
            {
                List<string> fieldList = new List<string>();
                foreach (DataRow dr in typeDt.Rows)
                {
                    fieldList.Add(DBTool.ToString(dr["字段名"]));
                }
                tableGroup = String.Join(",", fieldList);
            }

            if (string.IsNullOrWhiteSpace(tableGroup))
            {
                return jsonList;
            }

            // Each listed field becomes "field as [alias]" when exactly one configuration row
            // matches it, and stays the bare name when none or several do. Exact duplicates are
            // skipped. For example, with "ID,A,A" and A aliased to X, the result is ID and "A as
            // [X]".
            List<string> fields = tableGroup.Split(',').ToList();
            List<string> queryFields = new List<string>();
            foreach (string field in fields)
            {
                // DataTable.Select evaluates a filter expression on the already loaded
                // configuration rows, so no further database round trip happens per field.
                DataRow[] dataRows = typeDt.Select("字段名='" + field + "'");
                if (dataRows != null && dataRows.Length == 1)
                {
                    string alia = DBTool.ToString(dataRows[0]["别名"]);
                    string queryField = field + " as [" + alia + "]";
                    if (queryFields.Contains(queryField))
                    {
                        continue;
                    }
                    queryFields.Add(queryField);
                }
                else
                {
                    if (queryFields.Contains(field))
                    {
                        continue;
                    }
                    queryFields.Add(field);
                }
            }

            // Every item gets the T1 alias because the event filter may join 工单流程状态表 as T2, which
            // has columns with the same names. For example, "A as [X]" becomes "T1.A as [X]".
            List<string> tt1fields = new List<string>();
            foreach (string queryField in queryFields)
            {
                tt1fields.Add("T1." + queryField);
            }
            tableGroup = string.Join(",", tt1fields);

            // When the list has no standalone ID item, T1.ID is put first so each returned row
            // carries the record key.
            if (("," + tableGroup + ",").Contains(",ID,"))
                sql = string.Format("select {0} from {1} T1", tableGroup, tableName);
            else
                sql = string.Format("select T1.ID,{0} from {1} T1", tableGroup, tableName);

            // The table's columns decide which filters apply. The event number is compared
            // directly only on tables without a work-order column. On tables with one, the event
            // is matched through the join added below instead.
            bool hasEvent = DatabaseHelper.Instance.ExistColumn(tableName, "事件编号", out errMsg);
            bool hasProject = DatabaseHelper.Instance.ExistColumn(tableName, "工程编号", out errMsg);
            bool hasRepairCaseNo = DatabaseHelper.Instance.ExistColumn(tableName, "工单编号", out errMsg);
            List<string> whereList = new List<string>();
            List<DbParam> dbParams = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(eventCode) && hasEvent && !hasRepairCaseNo)
            {
                whereList.Add(" T1.事件编号=@EventCode ");
                dbParams.Add(DbParam.New("EventCode", eventCode));
            }
            if (!string.IsNullOrWhiteSpace(caseNo) && hasRepairCaseNo)
            {
                whereList.Add(" T1.工单编号=@CaseNo ");
                dbParams.Add(DbParam.New("CaseNo", caseNo));
            }
            if (!string.IsNullOrWhiteSpace(projectNo) && hasProject)
            {
                whereList.Add(" T1.工程编号=@ProjectNo ");
                dbParams.Add(DbParam.New("ProjectNo", projectNo));
            }
            // This condition joins the same OR group as the other filters. With a case number also
            // given, it returns rows matching that case number or rows with an empty event number,
            // so it widens rather than narrows the result.
            if (onlyEmptyEvent)
            {
                whereList.Add(" (T1.事件编号='' or T1.事件编号 is null) ");
            }
            // The inner join keeps only feedback rows whose work order has a status row carrying
            // the requested event number.
            if (!string.IsNullOrWhiteSpace(eventCode) && hasRepairCaseNo)
            {
                sql = sql + " join 工单流程状态表 T2 on T1.工单编号=T2.工单编号 and T2.事件编号=@EventCode ";
                dbParams.Add(DbParam.New("EventCode", eventCode));
            }
            // "where 1=1" lets every later condition be appended with a leading " and " without
            // tracking whether it is the first one.
            sql = sql + " where 1=1 ";
            if (whereList.Count > 0)
            {
                // The collected filters are OR-ed inside one parenthesised group. A row matching
                // any supplied number is returned. For example, caseNo "C1" and projectNo "P1"
                // give "and ( T1.工单编号=@CaseNo  or  T1.工程编号=@ProjectNo )".
                sql = sql + " and (" + String.Join(" or ", whereList) + ")";
            }
            // The sort column is chosen by existence: 上报时间 first, then 整改时间, falling back to
            // T1.ID. All are sorted descending, so the newest rows come first.
            string order = "T1.ID";
            if (DatabaseHelper.Instance.ExistColumn(tableName, "上报时间", out _))
            {
                order = "T1.上报时间";
            }
            else if (DatabaseHelper.Instance.ExistColumn(tableName, "整改时间", out _))
            {
                order = "T1.整改时间";
            }

            sql = sql + " and (T1.是否删除 <>1 or T1.是否删除 is null)";
            sql += string.Format(" order by {0} desc", order);
            // errMsg is overwritten here, so only an error from this final query reaches the
            // caller. Messages from the earlier ExistColumn calls are discarded.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, dbParams);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }
            // The whole result table becomes one JSON string. A result equal to "]" counts as no
            // data and leaves the list empty.
            string json = ConvertToJson.ToJson(dt);
            if (json == "]")
                json = "";
            else
                jsonList.Add(json);

            return jsonList;
        }
        /// <summary>
        /// Returns one FlowNodeMeta per feedback row, each a fresh copy of the configured table
        /// structure filled with that row's values. It returns an empty list when the business name
        /// has no feedback info or no rows match. It returns null with "2001" on a query error or
        /// when no structure is configured. Only the first GetFeedbackInfo entry is used.
        /// </summary>
        public List<FlowNodeMeta> GetFeedbackTableListDetail(string bizName, string caseNo, string projectNo, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "2001";
                errMsg = "EX2001：参数有问题，请检查";
                return null;
            }
            List<FlowNodeMeta> flowNodeMetaList = new List<FlowNodeMeta>();

            List<FeedbackInfo> FBList = GetFeedbackInfo(bizName, out statusCode, out errMsg);

            if (FBList == null || FBList.Count == 0)
            {
                return flowNodeMetaList;
            }
            string tableName = FBList[0].FBTable;
            // "select *" ensures every schema field can be read by name from the result rows
            // during the fill loop below.
            string sql = "select * from " + tableName + " T1 ";

            // The filters follow the same rules as GetFeedbackTableList, without the empty-event
            // option. Here the 是否删除 filter is added only when that column already exists, and the
            // column is never created.
            bool hasEvent = DatabaseHelper.Instance.ExistColumn(tableName, "事件编号", out errMsg);
            bool hasProject = DatabaseHelper.Instance.ExistColumn(tableName, "工程编号", out errMsg);
            bool hasRepairCaseNo = DatabaseHelper.Instance.ExistColumn(tableName, "工单编号", out errMsg);
            List<string> whereList = new List<string>();
            List<DbParam> dbParams = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(eventCode) && hasEvent && !hasRepairCaseNo)
            {
                whereList.Add(" T1.事件编号=@EventCode ");
                dbParams.Add(DbParam.New("EventCode", eventCode));
            }
            if (!string.IsNullOrWhiteSpace(caseNo) && hasRepairCaseNo)
            {
                whereList.Add(" T1.工单编号=@CaseNo ");
                dbParams.Add(DbParam.New("CaseNo", caseNo));
            }
            if (!string.IsNullOrWhiteSpace(projectNo) && hasProject)
            {
                whereList.Add(" T1.工程编号=@ProjectNo ");
                dbParams.Add(DbParam.New("ProjectNo", projectNo));
            }
            if (!string.IsNullOrWhiteSpace(eventCode) && hasRepairCaseNo)
            {
                sql = sql + " join 工单流程状态表 T2 on T1.工单编号=T2.工单编号 and T2.事件编号=@EventCode ";
                dbParams.Add(DbParam.New("EventCode", eventCode));
            }
            sql = sql + " where 1=1 ";
            if (whereList.Count > 0)
            {
                sql = sql + " and (" + String.Join(" or ", whereList) + ") ";
            }
            if (DatabaseHelper.Instance.ExistColumn(tableName, "是否删除", out errMsg))
            {
                sql = sql + " and (T1.是否删除 <>1 or T1.是否删除 is null)";
            }
            string order = "T1.ID";
            if (DatabaseHelper.Instance.ExistColumn(tableName, "上报时间", out _))
            {
                order = "T1.上报时间";
            }
            else if (DatabaseHelper.Instance.ExistColumn(tableName, "整改时间", out _))
            {
                order = "T1.整改时间";
            }
            sql += string.Format(" order by {0} desc", order);
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, dbParams);

            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                return flowNodeMetaList;
            }

            // The include and exclude lists from the same configuration entry shape which fields
            // the cloned structure contains.
            string includeFields = FBList[0].FBIncludeFields;
            string excludeFields = FBList[0].FBExcludeFields;
            List<FlowNodeMeta> list = GetTableGroupMetaByFieldGroup(tableName, includeFields, excludeFields, out statusCode, out errMsg);
            if (list == null || list.Count == 0)
            {
                statusCode = "2001";
                errMsg = "EX2001：表架构未配置," + errMsg;
                return null;
            }
            // Each row gets its own ToolMethod.Clone copies, so values written for one row do not
            // carry over into the next row's result. Only the first structure of each copy is
            // filled and returned.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var ret = list.Select(item => ToolMethod.Clone(item)).ToList();
                foreach (var group in ret[0].Groups)
                {
                    foreach (var field in group.Schema)
                    {
                        // Every value entry whose FieldName matches a schema field of any group
                        // receives that column's formatted value. Reading
                        // dt.Rows[i][field.FieldName] needs the schema field to exist as a column
                        // of the feedback table.
                        for (int j = 0; j < ret[0].Values.Count; j++)
                        {
                            if (ret[0].Values[j].FieldName == field.FieldName)
                            {
                                // Shape selects the format. 日期 gives yyyy-MM-dd, 时间 gives
                                // yyyy-MM-dd HH:mm:ss and 日期月份 gives yyyy-MM. Formatted text
                                // containing 1900-01-01 is replaced by an empty string.
                                switch (field.Shape)
                                {
                                    case "日期":
                                        {
                                            ret[0].Values[j].FieldValue = DBTool.ToDateString(dt.Rows[i][field.FieldName], "yyyy-MM-dd");
                                            if (ret[0].Values[j].FieldValue.IndexOf("1900-01-01") >= 0)
                                                ret[0].Values[j].FieldValue = "";
                                            break;
                                        }
                                    case "时间":
                                        {
                                            ret[0].Values[j].FieldValue = DBTool.ToDateString(dt.Rows[i][field.FieldName], "yyyy-MM-dd HH:mm:ss");
                                            if (ret[0].Values[j].FieldValue.IndexOf("1900-01-01") >= 0)
                                                ret[0].Values[j].FieldValue = "";
                                            break;
                                        }
                                    case "日期月份":
                                        {
                                            ret[0].Values[j].FieldValue = DBTool.ToDateString(dt.Rows[i][field.FieldName], "yyyy-MM");
                                            if (ret[0].Values[j].FieldValue.IndexOf("1900-01-01") >= 0)
                                                ret[0].Values[j].FieldValue = "";
                                            break;
                                        }
                                    // Selector values have surrounding commas trimmed, so
                                    // ",u1,u2," becomes "u1,u2".
                                    case "人员选择器":
                                    case "站点选择器":
                                        {
                                            ret[0].Values[j].FieldValue = DBTool.ToString(dt.Rows[i][field.FieldName]).Trim(',');
                                            break;
                                        }
                                    default:
                                        ret[0].Values[j].FieldValue = DBTool.ToString(dt.Rows[i][field.FieldName]);
                                        break;
                                }
                            }
                        }
                    }
                }
                flowNodeMetaList.Add(ret[0]);
            }
            return flowNodeMetaList;
        }
        /// <summary>
        /// Collects feedback data shown on an event. It loads the status rows for the event code
        /// and name, and the feedback-node configuration of the event's flows that have a feedback
        /// name and 反馈显示到事件 = 1. It then pairs status rows with configuration rows sharing a flow
        /// name. statusCode and errMsg end up as set by the last GetFeedbackTableList call.
        /// </summary>
        public List<CaseFeedbackData> GetFeedbackTableListFromEvent(string eventName, string eventCode, string type, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            DataTable statusDt = new DataTable();
            DataTable FBInfoDt = new DataTable();
            List<CaseFeedbackData> feedbackDataList = new List<CaseFeedbackData>();

            List<DbParam> statusParams = new List<DbParam>();
            statusParams.Add(DbParam.New("EventCode", eventCode ?? ""));
            statusParams.Add(DbParam.New("EventName", eventName ?? ""));
            sql = "select * from dbo.工单流程状态表 where 事件编号 = @EventCode and 事件名称 = @EventName";
            statusDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, statusParams);

            List<DbParam> fbParams = new List<DbParam>();
            fbParams.Add(DbParam.New("EventName", eventName ?? ""));
            // The configuration query joins the event-flow, flow-node and feedback configuration
            // tables on flow name and business name. It also brings in each node's feedback table
            // name.
            sql = @"select distinct t2.*,t3.设备反馈表 from dbo.工单事件流程配置表 t1,dbo.工单流程节点配置表 t2,dbo.设备养护反馈配置表 t3
                                where t1.事件名称 = @EventName
                                and t2.反馈名称 = t3.业务名称
                                and t1.流程名称=t2.流程名称
                                and t2.反馈名称 <> ''
                                and t2.反馈显示到事件 = 1";
            FBInfoDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, fbParams);

            foreach (DataRow statusRow in statusDt.Rows)
            {
                foreach (DataRow rows in FBInfoDt.Rows)
                {

                    // One work order can produce several entries when its flow has several
                    // feedback nodes. Each entry is queried by that work order's number alone.
                    if (statusRow["流程名称"].ToString() == rows["流程名称"].ToString())
                    {
                        CaseFeedbackData feedbackData = new CaseFeedbackData();
                        feedbackData.FlowName = rows["流程名称"].ToString();
                        feedbackData.NodeName = rows["节点名称"].ToString();
                        feedbackData.CaseNo = statusRow["工单编号"].ToString();
                        feedbackData.TableName = rows["设备反馈表"].ToString();
                        feedbackData.BizName = rows["反馈名称"].ToString();
                        // Only the case number is passed, with empty project and event values, so
                        // the feedback rows are filtered by work order. Entries whose call returns
                        // null or an empty list are left out.
                        List<string> rtn = GetFeedbackTableList(feedbackData.BizName, feedbackData.CaseNo, "", "", type, out statusCode, out errMsg);
                        if (rtn != null && rtn.Count > 0)
                        {
                            feedbackData.FeedbackData = rtn[0];
                            feedbackDataList.Add(feedbackData);
                        }

                    }
                }
            }
            // Fallback when no work order produced data: only the first configuration row is used,
            // and it is queried by event code with CaseNo left unset. For example, an event with
            // no status rows but one configured node yields at most one entry filtered by event
            // number.
            if (feedbackDataList.Count < 1 && FBInfoDt != null && FBInfoDt.Rows.Count > 0)
            {
                DataRow rows = FBInfoDt.Rows[0];
                CaseFeedbackData feedbackData = new CaseFeedbackData();
                feedbackData.FlowName = rows["流程名称"].ToString();
                feedbackData.NodeName = rows["节点名称"].ToString();
                feedbackData.TableName = rows["设备反馈表"].ToString();
                feedbackData.BizName = rows["反馈名称"].ToString();
                List<string> rtn = GetFeedbackTableList(feedbackData.BizName, "", "", eventCode, type, out statusCode, out errMsg);
                if (rtn != null && rtn.Count > 0)
                {
                    feedbackData.FeedbackData = rtn[0];
                    feedbackDataList.Add(feedbackData);
                }
            }

            return feedbackDataList;
        }


        // 获取某个图层、流程与节点的反馈表结构（有反馈ID时含数据），并填入默认参数
        public List<FlowNodeMeta> GetFeedbackTableInfo(
            string layerName, string flowName, string nodeName,
            string feedbackID, string defaultParam,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // defaultParam is required here, unlike in GetFeedbackFieldSchema where it is
            // optional.
            if (string.IsNullOrWhiteSpace(defaultParam))
            {
                statusCode = "2001";
                errMsg = "EX2001：反馈默认参数为空，请检查";
                return null;
            }
            List<string> fields = new List<string>();
            List<string> values = new List<string>();
            // Full-width semicolons are normalised first. Items are split on ';' when any is
            // present, otherwise on ','. For example, "A:1；B:2" gives the pairs (A,1) and (B,2).
            // An item without a colon gets an empty value, and "A:1:2" keeps only "1".
            if (defaultParam.Contains("；"))
            {
                defaultParam = defaultParam.Replace("；", ";");
            }
            char splitChar = defaultParam.Contains(";") ? ';' : ',';
            string[] defaultValues = defaultParam.Split(splitChar);

            foreach (string defaultValue in defaultValues)
            {
                string[] temp = defaultValue.Split(':');
                if (string.IsNullOrWhiteSpace(temp[0].Trim()))
                {
                    continue;
                }
                fields.Add(temp[0]);
                values.Add(temp.Length > 1 ? temp[1] : "");
            }
            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("LayerName", layerName ?? ""));
            dbParams.Add(DbParam.New("FlowName", flowName ?? ""));
            dbParams.Add(DbParam.New("NodeName", nodeName ?? ""));
            // Only the first non-deleted configuration row for the layer, flow and node is used.
            // It supplies the feedback table name and its field set.
            string sql = @"select * from 工单设备反馈配置表 where 图层名称 = @LayerName 
                and 流程名称 = @FlowName and 节点名称 = @NodeName and (是否删除 IS NULL OR 是否删除 = 0)";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, dbParams);
            // Any error message, or no configuration row, ends the call with "4001".
            if (!(dt != null && dt.Rows.Count >= 1) || errMsg != "")
            {
                statusCode = "4001";
                errMsg = "EX4001：设备反馈配置有问题，请检查";
                return null;
            }
            string tableName = DBTool.ToString(dt.Rows[0]["反馈表名"]);
            string tableFieldGroup = DBTool.ToString(dt.Rows[0]["字段集"]);
            List<FlowNodeMeta> retList = null;
            // feedbackID counts only when it parses as a positive integer. In that case the record
            // with that id is loaded, and allowNoValue "1" returns the unfilled structure if no
            // single row matches. Any other input, such as "abc", "0" or "-5", returns just the
            // structure.
            int id = 0;
            int.TryParse(feedbackID, out id);
            if (id > 0)
                retList = GetTableDataInfo(tableName, "id", feedbackID, tableFieldGroup, "", out statusCode, out errMsg, "1");
            else
                retList = GetTableGroupMetaByFieldGroup(tableName, tableFieldGroup, "", out statusCode, out errMsg);

            // Defaults are written after any loaded data, so a default replaces a value read from
            // the record. Names are compared exactly and case-sensitively, and a later duplicate
            // name wins.
            if (retList != null && retList.Count > 0)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    foreach (var val in retList[0].Values)
                    {
                        if (val.FieldName.Equals(fields[i]))
                        {
                            val.FieldValue = values[i];
                        }
                    }
                }
            }
            return retList;
        }
        /// <summary>
        /// Maps a feedback table to the ledger and task tables of the business it is configured
        /// under. It returns false when no mapping row exists and uses the first row when several
        /// distinct pairs match.
        /// </summary>
        public bool GetTaskTablefromFeedBackTable(string feedbackTable, out string tableName, out string taskName)
        {
            tableName = "";
            taskName = "";
            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("FeedbackTable", feedbackTable ?? ""));
            string sql = @"select  distinct t1.设备台账表,t1.设备任务表 
                                    from 设备养护配置表 t1 join 设备养护反馈配置表 t2 on t1.业务名称 = t2.业务名称
                                    where t2.设备反馈表 = @FeedbackTable";
            string errMsg = "";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, dbParams);
            if (!(dt != null && dt.Rows != null) || dt.Rows.Count < 1)
            {
                return false;
            }
            tableName = DBTool.ToString(dt.Rows[0]["设备台账表"]);

            taskName = DBTool.ToString(dt.Rows[0]["设备任务表"]);
            return true;
        }

        /// <summary>
        /// Returns the schemas of the submitted fields that are both configured in 工单表字段配置表 and
        /// present as real columns, ordered by 显示顺序. As a side effect, it writes the defaults in
        /// data.DefaultParam into data's submitted values.
        /// </summary>
        public List<FieldSchema> GetFeedbackFieldSchema(FeedbackData data, out string statusCode, out string errMsg)
        {
            List<FieldSchema> result = new List<FieldSchema>();
            statusCode = "0000";
            errMsg = "";
            //处理默认值
            List<string> fields = new List<string>();
            List<string> values = new List<string>();
            // The split here has no full-width semicolon handling and does not skip items with a
            // blank name, unlike GetFeedbackTableInfo.
            if (!string.IsNullOrWhiteSpace(data.DefaultParam))
            {
                string[] defaultValues = null;
                if (data.DefaultParam.Contains(";"))
                    defaultValues = data.DefaultParam.Split(';');
                else
                    defaultValues = data.DefaultParam.Split(',');

                foreach (string defaultValue in defaultValues)
                {
                    string[] temp = defaultValue.Split(':');
                    fields.Add(temp[0]);
                    values.Add(temp.Length > 1 ? temp[1] : "");
                }
            }

            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("TableName", data.TableName));
            //1.获取工单表字段配置表配置
            string sql = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  where 表名 = @TableName
", data.TableName);
            sql += @"and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME
";
            // At least one submitted value is needed, because the IN list built below would
            // otherwise be empty. In that case an empty list with "2001" is returned.
            if (data.DataParam.flowNodeMeta.Values.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：没有反馈的信息";
                return result;
            }
            // One parameter is added per submitted field. For example, three values produce " and
            // 字段名 in (@FieldName_0,@FieldName_1,@FieldName_2)".
            for (int i = 0; i < data.DataParam.flowNodeMeta.Values.Count; i++)
            {
                if (i == 0)
                {
                    sql += string.Format(" and 字段名 in (@FieldName_{0}", i);
                }
                else
                {
                    sql += string.Format(",@FieldName_{0}", i);
                }
                dbParams.Add(DbParam.New(string.Format("FieldName_{0}", i), data.DataParam.flowNodeMeta.Values[i].FieldName));
            }
            sql += @")
";
            sql += @"order by 显示顺序 asc
";

            // No matching rows gives "1004" and an empty list. Save and update treat that as
            // failure and return -1.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg, dbParams);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004:流程信息已配置，但缺少对表字段的配置";
                return result;
            }

            foreach (DataRow dr in dt.Rows)
            {
                FieldSchema schema = GetFieldSchemaByDataRow(dr, 0);
                result.Add(schema);
            }
            //对默认可选值部分赋值
            if (fields.Count > 0)
            {
                // A default is applied to the submitted value with the same name. A blank default
                // leaves an already filled value alone, but any non-blank default overwrites it.
                // For example, value "x" with "A:" stays "x", while "A:y" sets "y". The change
                // lands on data itself, so the SQL built later contains it.
                foreach (TableValue valueData in data.DataParam.flowNodeMeta.Values)
                {
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (valueData.FieldName == DBTool.ToString(fields[i]))
                        {
                            string valueTemp = DBTool.ToString(values[i]);
                            if (!string.IsNullOrWhiteSpace(valueData.FieldValue) && string.IsNullOrWhiteSpace(valueTemp))
                            {
                                continue;
                            }
                            valueData.FieldValue = valueTemp;
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Returns the given ID as an int when the update touches at least one row, and 0 when it
        /// touches none. It returns -1 when the schema lookup fails or the statement throws, in
        /// which case the transaction is rolled back and the error is put in errMsg with "1001".
        /// </summary>
        public int UpdateFeedbackData(string ID, FeedbackData data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FieldSchema> schemaList = GetFeedbackFieldSchema(data, out statusCode, out errMsg);

            if (schemaList == null || schemaList.Count == 0)
            {
                return -1;
            }
            // The connection is opened before the try block, so a failure to open reaches the
            // caller as an exception. Once opened, it is closed in finally on every path.
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            cmd.Transaction = tran;
            int insertID = 0;
            try
            {
                // The update text comes from the schema list, the record ID, the table name and
                // the submitted values. The affected-row count alone decides whether the ID is
                // returned.
                string sqlTxt = GetFeedbackUpdateSql(schemaList, ID, data.TableName, data.DataParam.flowNodeMeta);
                cmd.CommandText = sqlTxt;
                int count = cmd.ExecuteNonQuery();
                if (count > 0)
                {
                    insertID = DBTool.ToInt(ID);
                }
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                statusCode = "1001";
                errMsg = "操作数据库失败:" + ex.Message;
                return -1;
            }
            finally
            {
                conn.Close();
            }
            return insertID;
        }

        /// <summary>
        /// Inserts the submitted values with parameters inside a transaction and returns the new
        /// identity. It returns -1 when the schema lookup fails or the insert throws, in which case
        /// the transaction is rolled back and "1001" is set.
        /// </summary>
        public int SaveFeedbackData(FeedbackData data, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<FieldSchema> schemaList = GetFeedbackFieldSchema(data, out statusCode, out errMsg);

            if (schemaList == null || schemaList.Count == 0)
            {
                return -1;
            }
            DbConnection conn = DatabaseHelper.Instance.DefaultConnection;
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            DbTransaction tran = conn.BeginTransaction();
            cmd.Transaction = tran;
            int insertID = 0;

            string interfaceDoc = "";

            try
            {
                string sqlTxt = GetFeedbackInsertSqlToParameter(schemaList, data.TableName, data.DataParam.flowNodeMeta, out List<SqlParameter> sqlParameters);
                cmd.Parameters.AddRange(sqlParameters.ToArray());
                // SELECT @@IDENTITY runs in the same batch and transaction as the insert, so
                // ExecuteScalar returns the generated key directly.
                cmd.CommandText = sqlTxt + ";SELECT @@IDENTITY;";

                insertID = DBTool.ToInt(cmd.ExecuteScalar());
                tran.Commit();
            }
            catch (Exception ex)
            {
                tran.Rollback();
                statusCode = "1001";
                errMsg = "操作数据库失败:" + ex.Message;
                return -1;
            }
            finally
            {
                conn.Close();
            }

            //在线巡检调用接口
            interfaceDoc = FlowMethod.GetInterfaceDocByTableName(data.TableName);
            if (!string.IsNullOrWhiteSpace(interfaceDoc))
            {
                string outputStr = "";
                string wfid = "";
                Interface.AfterTableInsert(interfaceDoc, data.TableName, insertID.ToString(), data.DataParam.flowNodeMeta, "", "", out outputStr, out wfid, "");
            }
            return insertID;
        }

        /// <summary>
        /// Returns the full structure of the table from GetTableGroupMeta. When an id is given, the
        /// structure is filled from the row whose DEFAULT_IDENTITY_NAME column equals it, and null
        /// with "2001" is returned if exactly one such row is not found.
        /// </summary>
        public List<FlowNodeMeta> GetTableDataInfo(string tableName, string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(tableName))
            {
                statusCode = "2001";
                errMsg = "EX2001：获取表信息的参数有问题，请检查";
                return null;
            }


            List<FlowNodeMeta> list = GetTableGroupMeta(tableName, "", out statusCode, out errMsg);
            if (!string.IsNullOrWhiteSpace(id))
            {
                bool hasData = FillTableStructureData(list, tableName, DEFAULT_IDENTITY_NAME, id);
                if (!hasData)
                {
                    statusCode = "2001";
                    errMsg = "EX2001：获取数据信息失败，请检查";
                    return null;
                }
            }
            return list;

        }
        /// <summary>
        /// Table, key and value are all required. The structure is limited by the include and
        /// exclude lists and filled from the row whose key column equals the value. When there is
        /// not exactly one such row, allowNoValue "1" returns the unfilled structure and any other
        /// value returns null.
        /// </summary>
        public List<FlowNodeMeta> GetTableDataInfo(string tableName, string key, string value, string includeFields, string excludeFields, out string statusCode, out string errMsg, string allowNoValue = "")
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(key) || string.IsNullOrWhiteSpace(value))
            {
                statusCode = "2001";
                errMsg = "EX2001：获取表信息的参数有问题，请检查";
                return null;
            }

            List<FlowNodeMeta> list = GetTableGroupMetaByFieldGroup(tableName, includeFields, excludeFields, out statusCode, out errMsg);
            if (list == null)
            {
                statusCode = "2001";
                errMsg = "EX2001：表架构未配置," + errMsg;
                return null;
            }
            bool hasData = FillTableStructureData(list, tableName, key, value);
            if (!hasData)
            {
                if (allowNoValue == "1")
                {
                    return list;
                }
                else
                {
                    statusCode = "2001";
                    errMsg = "EX2001：获取数据信息失败，请检查";
                    return null;
                }
            }
            return list;
        }

        #region 涉及工单

        /// <summary>
        /// Fills the first structure's values from the single row where queryFieldName equals the
        /// value. It returns false for an empty structure list, and for zero or several matching
        /// rows. The table and column names are formatted into the text, while the value is passed
        /// as a parameter.
        /// </summary>
        private bool FillTableStructureData(List<FlowNodeMeta> tableStructures, string tableName, string queryFieldName, string queryFieldValue)
        {
            if (tableStructures == null || tableStructures.Count == 0)
            {
                return false;
            }

            string sql = string.Format("select * from {0} where {1} = @QueryFieldValue", tableName, queryFieldName);
            List<DbParam> dbParams = new List<DbParam>();
            dbParams.Add(DbParam.New("QueryFieldValue", queryFieldValue ?? ""));


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out string errMsg, dbParams);
            if (!(dt != null && dt.Rows.Count == 1))
            {
                return false;
            }

            // This uses the same shape formatting and 1900-01-01 blanking as
            // GetFeedbackTableListDetail, applied to the one matched row. Values for fields not in
            // any group keep what they had.
            foreach (SchemaGroup group in tableStructures[0].Groups)
            {
                foreach (FieldSchema field in group.Schema)
                {
                    foreach (TableValue valueData in tableStructures[0].Values)
                    {
                        if (valueData.FieldName == field.FieldName)
                        {
                            switch (field.Shape)
                            {
                                case "日期":
                                    {
                                        valueData.FieldValue = DBTool.ToDateString(dt.Rows[0][field.FieldName], "yyyy-MM-dd");
                                        if (valueData.FieldValue.IndexOf("1900-01-01") >= 0)
                                            valueData.FieldValue = "";
                                        break;
                                    }
                                case "时间":
                                    {
                                        valueData.FieldValue = DBTool.ToDateString(dt.Rows[0][field.FieldName], "yyyy-MM-dd HH:mm:ss");
                                        if (valueData.FieldValue.IndexOf("1900-01-01") >= 0)
                                            valueData.FieldValue = "";
                                        break;
                                    }
                                case "日期月份":
                                    {
                                        valueData.FieldValue = DBTool.ToDateString(dt.Rows[0][field.FieldName], "yyyy-MM");
                                        if (valueData.FieldValue.IndexOf("1900-01-01") >= 0)
                                            valueData.FieldValue = "";
                                        break;
                                    }
                                case "站点选择器":
                                case "人员选择器":
                                    {
                                        valueData.FieldValue = DBTool.ToString(dt.Rows[0][field.FieldName]).Trim(',');
                                        break;
                                    }
                                default:
                                    valueData.FieldValue = DBTool.ToString(dt.Rows[0][field.FieldName]);
                                    break;
                            }
                        }

                    }
                }
            }
            return true;
        }
        #endregion
    }
}
