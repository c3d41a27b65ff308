/*
 * Builds SQL Server query text for several work-order lists, runs it through
 * DatabaseHelper.Instance and maps the resulting DataTable rows into item objects, Excel exports
 * or detail records. Most list methods follow one path: a static builder returns SQL,
 * GetRecordCount counts it, GetPagedQuerySql2 wraps it when the paging arguments are complete, and
 * each row is copied field by field. The builders are GetDoingBoxSqlByNodeName over
 * GetDoingBoxSql, GetCaseOverviewBoxSqlV2, GetProjectBudgetDocumentListSql and
 * GetPartialModificationAccountSql. The workflow builders first read 工单事件配置表, union one select per
 * configured event main table, and add missing columns to tables before the query runs. The list
 * and export methods report errors through their out statusCode and errMsg values.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.EgovInterface;
using TelnoDex;
using Robot;
using CityServer.Lawer;

namespace TordaNia
{
    /// <summary>
    /// Holds no fields; every method works only on its arguments, the database and static helpers,
    /// so calls do not affect each other through the instance.
    /// </summary>
    public class PartialModificationOper
    {
        /// <summary>
        /// 获取在办工单
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方式,值为asc或desc</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="flowName">流程名称列表</param>
        /// <param name="nodeName">节点名称列表</param>
        /// <param name="eventInfo">查询关键字</param>
        /// <param name="dateFrom">登记时间起</param>
        /// <param name="dateTo">登记时间止</param>
        /// <param name="modifyReason">改管原因</param>
        /// <param name="department">处理部门</param>
        /// <param name="totalNum">总记录数</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ModificationCaseItem> GetCurrentUserDoingBox(
            string userID,
            int pageSize,
            int pageIndex,
            string sortFields,
            string direction,
            string sysType, 
            string flowName ,
            string nodeName ,
            string eventInfo ,
            string dateFrom,
            string dateTo,
            string modifyReason,
            string department,
            out int totalNum,
            out string statusCode,
            out string errMsg)

        {
            // Reorders the arguments for the overload below, which takes nodeName first and
            // sysType last as an optional parameter; every out value comes from that overload
            // unchanged.
            return GetCurrentUserDoingBox(nodeName, userID, pageSize, pageIndex, sortFields, direction, flowName, eventInfo, dateFrom, dateTo, modifyReason, department, out totalNum, out statusCode, out errMsg,sysType);
        }
        /// <summary>
        /// Lists the caller's in-progress work orders: builds the doing-box SQL, adds a per-order
        /// count of time-limit records, counts the total, pages, then maps each row, calling
        /// workflow and event helpers per row for next node, node type, overtime state and read
        /// time. Returns null, not an empty list, when the query fails, with statusCode set to
        /// 1004.
        /// </summary>
        public List<ModificationCaseItem> GetCurrentUserDoingBox(string nodeName, 
            string userID, int pageSize, int pageIndex, string sortFields, string direction, string flowName,
            string eventInfo, string dateFrom, string dateTo,string modifyReason, string department, out int totalNum, out string statusCode, out string errMsg,string sysType ="" )
        {
            // Start values; the call below may overwrite statusCode and errMsg before the list
            // query runs.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ModificationCaseItem> items = new List<ModificationCaseItem>();

            // Its result is not used here, but it writes both out values, so a successful call
            // returns whatever statusCode this call left; errMsg is overwritten again by the
            // record count and the list query below.
            EventMethod.GetSummaryCount("",out statusCode, out errMsg, flowName);
            //先查询单据表的待办任务
            string sql = GetDoingBoxSqlByNodeName(userID, sysType, "", "", "", flowName, eventInfo, dateFrom, dateTo,nodeName,modifyReason,department);
            // Wraps the builder's SQL as T1, removes duplicate rows with distinct and adds 时限记录,
            // the number of 工单时限记录表 rows whose 工单编号 equals the row's 案件编号; the mapper below calls
            // OverTimeQuery only when this count is above zero.
            sql = string.Format("select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);
            // The total is counted on this list query before paging, so it follows the list's
            // joins and filters.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging happens only when pageSize and pageIndex are both positive and sortFields is
            // not blank; otherwise the whole filtered set is read, while totalNum is counted the
            // same way in both cases.
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds for page pageIndex: pageSize 20 and pageIndex 3 give beginIndex 41
                // and endIndex 61, so each page's bounds move on by pageSize; how the upper bound
                // is applied is up to GetPagedQuerySql2.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                // Only the exact lowercase string desc selects descending order; DESC or any other
                // value is passed as false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or any non-empty errMsg counts as failure; the message is prefixed and
            // null is returned, so callers must check for null before iterating.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Caches summary field names per event name so EventMethod.GetSummaryFieldName runs
            // once per distinct event per call; the key ignores BusinessType, so the first row
            // seen for an event name decides the cached list for all later rows with that name.
            var summaryFieldInfos = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = dt.Rows[i];
                ModificationCaseItem item = new ModificationCaseItem();
                item.CaseNo = DBTool.ToString(row["案件编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                // Convert.ToString turns a DBNull into an empty string, so missing location values
                // arrive as empty text rather than failing.
                item.GeoPath = Convert.ToString(dt.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(dt.Rows[i]["区域位置"]);
                var isArrive = Convert.ToString(dt.Rows[i]["是否已到位"]);
                // An empty arrival flag is read as not arrived.
                if (string.IsNullOrEmpty(isArrive))
                {
                    isArrive = "0";
                }

                // -1 is the placeholder GetDoingBoxSql selects when the event's main table has no
                // 是否已到位 column; in that case IsArrive keeps its default. Otherwise 1 maps to 1 and
                // any other text, such as 0 or 2, maps to 0.
                if (isArrive != "-1")
                {
                    item.IsArrive = isArrive == "1" ? 1 : 0;
                }

                // The feedback flag follows the same rules: empty becomes 0, -1 marks a missing
                // column and leaves IsFeedback untouched, 1 maps to 1 and anything else to 0.
                var isFeedback = Convert.ToString(dt.Rows[i]["是否已反馈"]);
                if (string.IsNullOrEmpty(isFeedback))
                {
                    isFeedback = "0";
                }

                if (isFeedback != "-1")
                {
                    item.IsFeedback = isFeedback == "1" ? 1 : 0;
                }

                // Convert.ToInt64 throws a FormatException if ActiveID is not numeric text, which
                // ends the whole call; the next activities are asked for the current activity.
                MwFlowNode[] actNext = FlowManage.GetNextActives(Convert.ToInt64(item.ActiveID));
                // A null result gives next node 0; otherwise the first returned node's ID is used,
                // so with several next nodes the rest are ignored.
                item.NextNodeID = actNext == null?"0": actNext[0].ID.ToString();
                item.ActiveName = DBTool.ToString(row["活动名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.PreUnderTakeMan = DBTool.ToString(row["前承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                // A 工单是否反馈 value above 1 forces IsFeedback to 1 even when the main-table flag said
                // 0 or was missing; values 0 and 1 leave the earlier result as it is.
                if (DBTool.ToInt(row["工单是否反馈"]) > 1)
                {
                    item.IsFeedback = 1;
                }
                // Node type is looked up by flow name and activity name, not by ActiveID.
                item.NodeType = DBTool.ToString(FlowMethod.GetFlowNodeType(item.FlowName, item.ActiveName));
                List<string> summaryFieldTmps = new List<string>();
                if (!summaryFieldInfos.ContainsKey(item.EventName))
                {
                    summaryFieldTmps = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    summaryFieldInfos.Add(item.EventName, summaryFieldTmps);
                }
                else
                {
                    summaryFieldTmps = summaryFieldInfos[item.EventName];
                }
                // The first cached entry is split on commas to give display names whose positions
                // line up with the columns 摘要0, 摘要1 and so on produced by the SQL builder; the
                // loop relies on the list having at least one entry and no more names than there
                // are 摘要 columns, since looking up a missing column name throws.
                var summaryFieldName = summaryFieldTmps[0].Split(',');
                for (int j = 0; j < summaryFieldName.Length; j++)
                {
                    // Blank summary values are skipped, so neither text gets an empty slot. With
                    // names A,B and values x and y, Summary becomes "x — y — " and SummaryDetail
                    // "A：x&emsp;B：y&emsp;" before the trailing separators are removed below.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += summaryFieldName[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }

                }

                // "&emsp;" is 6 characters long, so a 6-character tail from the last '&' is the
                // trailing separator. For example, "A：x&emsp;B：y&emsp;" becomes "A：x&emsp;B：y".
                var index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0)
                {
                    // A shorter or longer tail means the last & belongs to a value rather than to
                    // the separator, so the text is kept as it is.
                    if (item.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                    }
                }
                // Same clean-up for Summary: after Trim the separator " — " leaves a final —, and
                // a one-character tail from the last — marks it as the separator. For example "x —
                // y — " trims to "x — y —" and becomes "x — y".
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    if (item.Summary.Trim().Substring(index).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index).Trim();
                    }
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // The overtime lookup runs only for orders that have time-limit records; result[0]
                // goes to IsOverTime and result[1] to OverTimeInfo, and other rows keep the item's
                // defaults.
                if (DBTool.ToInt(row["时限记录"]) > 0)
                {
                    var result = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                    item.IsOverTime = result[0];
                    item.OverTimeInfo = result[1];
                }
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.InterfaceConfig = DBTool.ToString(row["接口配置"]);
                item.原始热线工单号 = DBTool.ToString(row["原始热线工单号"]);
                item.工程名称 = DBTool.ToString(row["工程名称"]);
                item.工程地址 = DBTool.ToString(row["工程地址"]);
                item.改管原因 = DBTool.ToString(row["改管原因"]);
                item.申请部门 = DBTool.ToString(row["申请部门"]);
                item.申请时间 = DBTool.ToDateString(row["申请时间"]);
                // 状态 repeats the current activity name, the same value as ActiveName.
                item.状态 = DBTool.ToString(row["活动名称"]);
                item.工程编号 = DBTool.ToString(row["工程编号"]);
                item.施工单位 = DBTool.ToString(row["施工单位"]);
                item.工程签证 = DBTool.ToString(row["工程签证"]);
                item.有效竣工单ID= DBTool.ToString(row["有效竣工单ID"]);
                item.是否有设施单 = DBTool.ToString(row["是否有设施单"]);
                item.签证状态 = DBTool.ToString(row["签证状态"]);
                // A new EventManageOper is created for each row; the read time is looked up for
                // this case, this activity and the requesting user.
                var eventOper = new EventManageOper();
                item.ReadCaseTime = eventOper.GetReadCaseTime(item.CaseNo, item.ActiveName, userID);
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' SQL literal: a'b becomes a''b.
        /// Null passes through, and string.Format then writes it as empty text. Percent signs and
        /// underscores are not altered, so they still act as wildcards inside LIKE patterns.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma list of possibly dotted names into bracketed identifiers for ORDER BY:
        /// "t.name, id" becomes "[t].[name],[id]". Existing brackets are trimmed and any inner ] is
        /// doubled, so each part stays one identifier; a direction word inside an entry, as in "id
        /// desc", becomes part of the bracketed name, so the direction must be passed separately.
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            return string.Join(",", sortFields.Split(',').Select(f => string.Join(".", f.Trim().Split('.')
                .Select(p => "[" + p.Trim().Trim('[', ']').Replace("]", "]]") + "]"))));
        }

        //获取单个节点的待办工单SQL
        public static string GetDoingBoxSqlByNodeName(string userID, string sysType, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo,string nodeName ,string modifyReason, string department)
        {
            // Builds the full doing-box query first; its outer WHERE clause is still open at the
            // end, so further conditions can be appended.
            var sql = GetDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo,modifyReason,department);
            // Names "A,B" produce " and 活动名称 in ('A','B')"; entries are not trimmed, so "A, B"
            // would look for ' B'.
            if (!string.IsNullOrWhiteSpace(nodeName))
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
           
            return sql;
        }
        //获取在办工单SQL
        public static string GetDoingBoxSql(string userID, string sysType, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string modifyReason, string department)

        {
            string err = "";
            // Start from every event configuration; the filters below narrow which event main
            // tables get a branch in the union.
            var sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                // With flowName, only events linked to one of the listed flows in 工单事件流程配置表 are
                // kept; an event linked to two listed flows yields two configuration rows and
                // therefore two identical union branches.
                sql = string.Format(@"select * from 工单事件配置表 
                                join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 
                                and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Business type list, applied to the configuration rows.
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Only 业务系统 and 工程管理 change the query; any other sysType adds nothing. Both
                // patterns expect each entry in 事件权限 to be preceded by a comma, and the 工程管理 case
                // formats sysType into the pattern, giving the same text the other case uses as a
                // literal.
                switch (sysType)
                {
                    case "业务系统": sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'"; break;
                    case "工程管理": sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType); break;
                }
            }
            // This configuration query is run without an error out value; the loops below read its
            // rows directly.
            var tables = DatabaseHelper.Instance.ExecuteDataTable(sql);
            //统计摘要字段的最大值，以便后续动态生成摘要字段
            var maxSummary = 0;
            // maxSummary becomes the largest number of comma-separated entries in 摘要字段 over all
            // configurations: lists "a,b" and "c,d,e" give 3. An empty 摘要字段 still splits into one
            // empty entry, so with any rows the value is at least 1.
            foreach (var table in tables.Rows)
            {
                maxSummary = Math.Max(((DataRow)table)["摘要字段"].ToString().Split(',').Length, maxSummary);
            }
            // Select list of the first union branch. 处理站点 is also exposed as 申请部门 and 上报时间 as
            // 申请时间, so the department and date filters further down act on those two source
            // columns.
            sql = "select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,处理站点 申请部门,上报时间 申请时间 ";
            var fieldNoCheck = new List<string>();
            for (int i = 0; i < tables.Rows.Count; i++)
            {
                var row = tables.Rows[i];
                var summaryField = row["摘要字段"].ToString().Split(',');
                // Every branch emits exactly maxSummary columns, 摘要0 up to 摘要(maxSummary-1),
                // because union all needs the same column count in each branch. A configuration
                // "a,b" with maxSummary 3 yields cast(a) as 摘要0, cast(b) as 摘要1 and '' as 摘要2; the
                // cast to varchar(500) gives all branches one column type.
                for (int j = 0; j < maxSummary; j++)
                {
                    if (summaryField.Length > j && summaryField[j] != "")
                        sql += string.Format(", cast({0} as varchar(500)) as 摘要{1}", summaryField[j], j);
                    else
                        sql += string.Format(",'' as 摘要{0}", j);
                }
                var msg = "";
                // Four optional columns are taken from the main table when ExistColumn finds them;
                // otherwise a constant keeps the branch shape: '-1' for the two 是否 flags, which
                // the row mapper treats as a missing column, and '' for the two location columns.
                foreach (var check in new string[] { "路径位置", "区域位置", "是否已到位", "是否已反馈" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), check, ref msg))
                    {
                        sql += "," + check;
                    }
                    else
                    {
                        if (check.StartsWith("是否")) sql += "," + "'-1' as " + check;
                        else
                            sql += "," + "'' as " + check;
                    }
                }

                // Main tables without 是否删除 are collected here and get that column before the query
                // is run.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref err))
                {
                    fieldNoCheck.Add(row["事件主表"].ToString());
                }
                // Table and event names are taken from the configuration rows; each branch reads
                // only the rows of its own event name.
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";

                // Stops after the last configuration so no union all is left hanging at the end;
                // for any earlier row the next branch's select list is appended.
                if (i + 1 >= tables.Rows.Count)
                {
                    break;
                }

                // Must list the same columns in the same order as the first select above, since
                // union all matches columns by position, not by name.
                sql += " union all select ID as 事件ID, 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,处理站点 申请部门 ,上报时间 申请时间 ";
            }
            // Adds an int 是否删除 column to every collected table. This must happen before the built
            // query is executed, because each branch selects 是否删除 and the outer filter tests it.
            if (fieldNoCheck.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(fieldNoCheck.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref err);
            }
            // Adds 工单是否反馈 to 工单流程状态表 when it is missing, since the join below selects
            // caseJoin.工单是否反馈 and the query would fail without it.
            if (!DatabaseHelper.Instance.ExistColumn("工单流程状态表", "工单是否反馈", ref err))
            {
                var add = "alter Table dbo.工单流程状态表 add 工单是否反馈 int null ";
                DatabaseHelper.Instance.ExecuteNonQuery(add, ref err);
            }
            // Joins each event row to its state row, the running step in FLOWDOINGCASE, its node,
            // its flow and the LANDFLOWGLOB step record; landPre is the step that landNow.PRESTEP
            // points to and supplies the previous 承办意见. Although caseJoin is on the outer side of
            // the right join, the WHERE test caseJoin.工单编号 = doing.案件编号 removes rows without a
            // state row, and events with an empty 事件编号 are dropped.
            sql = string.Format(@"SELECT caseJoin.工单是否反馈, eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,
             caseTable.工程编号,caseTable.施工单位,caseTable.工程签证,caseTable.有效竣工单ID,caseTable.是否有设施单,caseTable.签证状态,doing.ID0,doing.案件编号
            ,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.前承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID, landPre.承办意见,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin right JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            left join 局部管网改造工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            , FLOWDOINGCASE doing
            , FLOWNODE node, FLOWCTRLTBL caseInfo
            , LANDFLOWGLOB landNow LEFT JOIN LANDFLOWGLOB landPre ON landNow.PRESTEP = landPre.ID0 
            WHERE landNow.ID0 = doing.ID0 AND doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sql);
            // Wrapping the result as mainTable lets the filters below use bare column names such
            // as 事件状态 and 流程名称, whichever table they came from.
            sql = string.Format("select * from ({0}) mainTable where 1=1", sql);
            if(!string.IsNullOrWhiteSpace(eventState))
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))))); 
            if (!string.IsNullOrWhiteSpace(flowName))
                sql += string.Format(" and 流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))))); 
           //关键字
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and escaped once, then matched with LIKE against five
                // fields and every 摘要 column; the parenthesis opened here is closed after the
                // summary terms, so the OR group stays one condition.
                eventInfo = EscapeSqlValue(eventInfo.Trim());
                sql += string.Format(" and (工程名称 like '%{0}%' or 原始热线工单号 like '%{0}%' or 申请部门 like '%{0}%' or 工程地址 like '%{0}%' or 工程编号 like '%{0}%'",eventInfo);
                var summaryFields = "";
                for (int j = 0; j < maxSummary; j++)
                {
                    summaryFields += string.Format(" or 摘要{0} like '%{1}%'", j, eventInfo);
                }
                sql = sql + summaryFields + ")";
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                // 申请部门 here is the alias of 处理站点 from the union select list.
                sql += string.Format(" and 申请部门 = '{0}' ", EscapeSqlValue(department));
            }
            // Applied only when both dates are given; text that fails to parse leaves
            // DateTime.MinValue. The end date is moved one day on so the whole end day is
            // included, while the start bound uses > and excludes a row stamped exactly at its
            // midnight. ToString() without a format writes the current culture's date form into
            // the SQL literal.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);
                sql += string.Format(" and 申请时间 > '{0}' and 申请时间 <= '{1}'", d1.ToString(), d2.ToString());
            }
            // A userID that converts to 0 adds no handler filter, so orders of every handler are
            // listed; otherwise the converted integer is written unquoted.
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                sql += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));
            }
            if (!string.IsNullOrWhiteSpace(modifyReason))
            {
                sql += string.Format(" and 改管原因 = '{0}'", EscapeSqlValue(modifyReason));
            }
            //未删除的数据
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // Joins each row to its node configuration and flow configuration by flow name and
            // node name; a row whose flow node is not configured drops out, and 操作类型 and the page
            // fields come from these tables.
            sql = string.Format(@"select T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSqlValue(operType));
            }
            // The sysType filter is applied again on the final row set, this time against T.事件权限
            // with literal patterns.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                if (sysType == "业务系统") sql += " and T.事件权限 not like '%,工程管理%'";
                else if (sysType == "工程管理") sql += " and T.事件权限 like '%,工程管理%'";
            }
            return sql;
        }
        //获取单个节点的待办工单SQL
        public static string GetDoingBoxSqlByNodeName2(string userID, string sysType, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string nodeName, string modifyReason, string department)
        {
            // Same as GetDoingBoxSqlByNodeName but over GetDoingBoxSql2; the activity filter is
            // appended to its open outer WHERE clause.
            var sql = GetDoingBoxSql2(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, modifyReason, department);
            if (!string.IsNullOrWhiteSpace(nodeName))
                sql += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));

            return sql;
        }
        //获取在办工单SQL
        public static string GetDoingBoxSql2(string userID, string sysType, string businessType, string operType, string eventState, string flowName, string eventInfo, string dateFrom, string dateTo, string modifyReason, string department)
        {
            // Builds a lighter doing-box query: the same configuration lookup and union of main
            // tables, but the branches read 申请部门 and 申请时间 directly from each main table, without
            // 事件ID, the four optional columns, 工单是否反馈 or the LANDFLOWGLOB step join, and the final
            // select is distinct.
            string err = "";
            var sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(@"select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统": sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'"; break;
                    case "工程管理": sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType); break;
                }
            }
            var tables = DatabaseHelper.Instance.ExecuteDataTable(sql);
            //统计摘要字段的最大值，以便后续动态生成摘要字段
            var maxSummary = 0;
            foreach (var table in tables.Rows)
            {
                maxSummary = Math.Max(((DataRow)table)["摘要字段"].ToString().Split(',').Length, maxSummary);
            }
            // Every configured main table needs its own 申请部门 and 申请时间 columns here, since they are
            // selected by name with no alias or placeholder.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,申请部门,申请时间";
            var fieldNoCheck = new List<string>();
            for (int i = 0; i < tables.Rows.Count; i++)
            {
                var row = tables.Rows[i];
                var summaryField = row["摘要字段"].ToString().Split(',');
                // Same padding rule as in GetDoingBoxSql: each branch gets maxSummary 摘要 columns
                // so the union lines up.
                for (int j = 0; j < maxSummary; j++)
                {
                    if (summaryField.Length > j && summaryField[j] != "")
                        sql += string.Format(", cast({0} as varchar(500)) as 摘要{1}", summaryField[j], j);
                    else
                        sql += string.Format(",'' as 摘要{0}",  j);
                }
                
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref err))
                {
                    fieldNoCheck.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";

                if (i + 1 >= tables.Rows.Count)
                {
                    break;
                }

                // Must match the first select list column for column.
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,申请部门,申请时间";
            }
            if (fieldNoCheck.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(fieldNoCheck.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref err);
            }
            // There is no previous-step join here, so rows from this query carry no 承办意见 or 前承办人
            // column.
            sql = string.Format(@"SELECT eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报, evet.*,
              caseTable.工程编号,caseTable.施工单位,caseTable.工程签证,caseTable.有效竣工单ID,caseTable.是否有设施单,caseTable.签证状态,
              doing.ID0,doing.案件编号,doing.流程ID, doing.活动名称, doing.活动ID, doing.承办人, doing.承办人ID, doing.承办时间, doing.移交方向, node.节点类型, node.节点ID,caseInfo.流程名称
            FROM [工单流程状态表] caseJoin right JOIN ({0}) evet ON caseJoin.[事件编号] = evet.[事件编号] and evet.事件名称 = caseJoin.事件名称 JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = evet.事件名称
            left join 局部管网改造工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            , FLOWDOINGCASE doing
            , FLOWNODE node, FLOWCTRLTBL caseInfo WHERE doing.活动ID = node.活动ID AND doing.流程ID = caseInfo.流程ID AND caseJoin.工单编号 = doing.案件编号 and evet.事件编号 !='' ", sql);
            sql = string.Format("select * from ({0}) mainTable where 1=1", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            if (!string.IsNullOrWhiteSpace(flowName))
                sql += string.Format(" and 流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            //关键字
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlValue(eventInfo.Trim());
                sql += string.Format(" and (工程名称 like '%{0}%' or 原始热线工单号 like '%{0}%' or 申请部门 like '%{0}%' or 工程地址 like '%{0}%' or 工程编号 like '%{0}%'", eventInfo);
                var summaryFields = "";
                for (int j = 0; j < maxSummary; j++)
                {
                    summaryFields += string.Format(" or 摘要{0} like '%{1}%'",j, eventInfo);
                }
                sql = sql + summaryFields + ")";
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                // Department here is compared with 处理站点, not 申请部门.
                sql += string.Format(" and 处理站点 = '{0}' ", EscapeSqlValue(department));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);
                sql += string.Format(" and 申请时间 > '{0}' and 申请时间 <= '{1}'", d1.ToString(), d2.ToString());
            }
            if (!string.IsNullOrWhiteSpace(userID) && DBTool.ToInt(userID) != 0)
            {
                sql += string.Format(" and 承办人ID={0}", DBTool.ToInt(userID));
            }
            // When eventState is given this repeats the filter added above; when it is blank, only
            // rows in state 处理中 are returned.
            if (!string.IsNullOrWhiteSpace(eventState))
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            else
                sql += string.Format(" and 事件状态 = '处理中' ");

            if (!string.IsNullOrWhiteSpace(modifyReason))
            {
                sql += string.Format(" and 改管原因 = '{0}'", EscapeSqlValue(modifyReason));
            }
            //未删除的数据
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // distinct removes duplicate rows from the joined result before the operation-type
            // filter is appended.
            sql = string.Format(@"select distinct T.*,t1.操作类型,t2.办理页面,t2.手持办理页面,t2.关闭事件,t2.接口配置 from ({0}) T,工单流程节点配置表 t1,工单流程配置表 t2
                                    where T.流程名称 = t1.流程名称 and T.活动名称 = t1.节点名称 and T.流程名称 = t2.流程名称", sql);
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSqlValue(operType));
            }

            return sql;
        }
        //获取在办工单
        public List<string> ExportEventDoingBoxInfo(string userID, string sysType, string flowName,
            string flowNodeName,
            string eventInfo, string dateFrom, string dateTo,
            string modifyReason, string department, out string statusCode, out string errMsg)
        {
            // Exports the full doing-box list for the given filters to an Excel file and returns a
            // one-element list holding the path from Export2Excel. statusCode starts empty and is
            // set by the export call; on query failure it becomes 1004 and an empty list is
            // returned.
            statusCode = "";
            errMsg = "";
            List<String> ret = new List<string>();
            //先查询单据表的待办任务
            string sql = GetDoingBoxSqlByNodeName(userID, sysType, "", "", "", flowName,
                eventInfo, dateFrom,
                dateTo,
                flowNodeName, modifyReason, department);
            // The builder's SQL is run directly, without the distinct wrapper, count and paging
            // used by GetCurrentUserDoingBox.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql,out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return ret;
            }
            //导出到excel
            DataTable excelDt = new DataTable();
            // Fixed sheet columns; each name must match the one written in the loop below.
            excelDt.Columns.Add("ID");
            excelDt.Columns.Add("原始热线工单号");
            excelDt.Columns.Add("工程名称");
            excelDt.Columns.Add("工程地址");
            excelDt.Columns.Add("改管原因");
            excelDt.Columns.Add("申请部门");
            excelDt.Columns.Add("申请时间");
            excelDt.Columns.Add("状态");
            excelDt.Columns.Add("工程编号");
            excelDt.Columns.Add("有效竣工单ID");
            excelDt.Columns.Add("施工单位");
            excelDt.Columns.Add("是否有设施单");
            excelDt.Columns.Add("签证状态");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = excelDt.NewRow();
                // ID is the 1-based row position in the export, not a database key.
                row["ID"] = (i + 1).ToString();
                row["原始热线工单号"] = dt.Rows[i]["原始热线工单号"];
                row["工程名称"] = dt.Rows[i]["工程名称"];
                row["工程地址"] = dt.Rows[i]["工程地址"];
                row["改管原因"] = dt.Rows[i]["改管原因"];
                row["申请部门"] = dt.Rows[i]["申请部门"];
                row["申请时间"] = dt.Rows[i]["申请时间"];
                // 状态 takes the current activity name.
                row["状态"] = dt.Rows[i]["活动名称"];
                row["工程编号"] = dt.Rows[i]["工程编号"];
                row["有效竣工单ID"] = dt.Rows[i]["有效竣工单ID"];
                row["施工单位"] = dt.Rows[i]["施工单位"];
                row["是否有设施单"] = dt.Rows[i]["是否有设施单"];
                row["签证状态"] = dt.Rows[i]["签证状态"];
                excelDt.Rows.Add(row);


            }
            // The export writes statusCode and errMsg, so its result replaces the empty start
            // values.
            string xlsPath = Robot.ExportOper.Export2Excel(excelDt, "在办工单列表", out statusCode, out errMsg);
            ret.Add(xlsPath);
            return ret;
        }
        //获取工单总览列表(分页)
        public List<ModificationCaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex,string sortFields, string direction, string sysType, string dateFrom, string dateTo, string department, string modifyReason, string eventInfo, string flowName,
            string flowNodeName,out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists work orders of the event name 局部管网改造 at their current node through
            // GetCaseOverviewBoxSqlV2, with the same count, optional paging and null-on-failure
            // behaviour as GetCurrentUserDoingBox.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ModificationCaseItem> items = new List<ModificationCaseItem>();
            string sql = GetCaseOverviewBoxSqlV2(sysType, "局部管网改造", "", "", department, modifyReason, eventInfo, dateFrom, dateTo, flowName, flowNodeName);
            // An empty SQL means no configuration matched; the empty list is returned with
            // totalNum 0 and statusCode 0000.
            if (string.IsNullOrEmpty(sql))
            {
                return items;
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (tb == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            var summaryFieldInfos = new Dictionary<string, List<string>>();
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                var row = tb.Rows[i];
                ModificationCaseItem item = new ModificationCaseItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                // The next node is not looked up in the overview; it is fixed at 0.
                item.NextNodeID = "0";
                // The FLOWNODE node name fills ActiveName and, below, 状态.
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);

                var summaryFieldTmps = new List<string>();
                if (!summaryFieldInfos.ContainsKey(item.EventName))
                {
                    summaryFieldTmps = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    summaryFieldInfos.Add(item.EventName, summaryFieldTmps);
                }
                else
                {
                    summaryFieldTmps = summaryFieldInfos[item.EventName];
                }
                var summaryFieldName = summaryFieldTmps[0].Split(',');
                for (int j = 0; j < summaryFieldName.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(tb.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += tb.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += summaryFieldName[j] + "：" + tb.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }

                }

                var index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                    }
                }
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    if (item.Summary.Trim().Substring(index).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index).Trim();
                    }
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                // Unlike the doing box, the overtime lookup runs for every row, and the read time
                // is fetched with an empty user id.
                var result = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = result[0];
                item.OverTimeInfo = result[1];
                var eventOper = new EventManageOper();
                item.ReadCaseTime = eventOper.GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.原始热线工单号 = DBTool.ToString(row["原始热线工单号"]);
                item.工程名称 = DBTool.ToString(row["工程名称"]);
                item.工程地址 = DBTool.ToString(row["工程地址"]);
                item.改管原因 = DBTool.ToString(row["改管原因"]);
                item.申请部门 = DBTool.ToString(row["申请部门"]);
                item.申请时间 = DBTool.ToDateString(row["申请时间"]);
                item.状态 = DBTool.ToString(row["节点名称"]);
                item.工程编号 = DBTool.ToString(row["工程编号"]);
                item.施工单位 = DBTool.ToString(row["施工单位"]);
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// 获取工单总览SQL语句
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="department"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(string sysType, string eventType, string businessType, string operType,string department,string modifyReason, string eventInfo, string dateFrom, string dateTo, string flowName,string flowNodeName)
        {
            // Builds the overview query: configuration rows are filtered by business type, event
            // name and sysType, each main table contributes a distinct union branch, and the
            // result is joined to the current step in CIV_NOW_LANDFLOWGLOB, its flow, node,
            // handler and configuration. Returns an empty string when the configuration query
            // yields null or no rows.
            string err = "";
            var sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                // eventType filters configurations by 事件名称; "A,B" gives in ('A','B').
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统": sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'"; break;
                    case "工程管理": sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType); break;
                }
            }
            var tables = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (tables == null || tables.Rows.Count == 0)
            {
                return "";
            }
            var maxSummary = 0;
            foreach (var table in tables.Rows)
            {
                maxSummary = Math.Max(((DataRow)table)["摘要字段"].ToString().Split(',').Length, maxSummary);
            }
            // Each branch is distinct on its own, also selects 更新时间 and 更新状态, and aliases 处理站点 and
            // 上报时间 as 申请部门 and 申请时间.
            sql = "select distinct 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,处理站点 申请部门,上报时间 申请时间";
            var fieldNoCheck = new List<string>();
            for (int i = 0; i < tables.Rows.Count; i++)
            {
                var row = tables.Rows[i];
                var summaryField = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummary; j++)
                {
                    if (summaryField.Length > j && summaryField[j] != "")
                        sql += string.Format(", cast({0} as varchar(500)) as 摘要{1}", summaryField[j], j);
                    else
                        sql += string.Format(",'' as 摘要{0}", j);
                }
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref err))
                {
                    fieldNoCheck.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";

                if (i + 1 >= tables.Rows.Count)
                {
                    break;
                }

                // Must repeat the first branch's select list in the same order.
                sql += " union all select distinct 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因, 处理站点 申请部门,上报时间 申请时间";
            }
            if (fieldNoCheck.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(fieldNoCheck.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref err);
            }

            // caseJoin and caseTable are left joins, but the inner joins that follow test caseJoin
            // columns, so only events with a state row and a current step reach the result; the
            // outer distinct below removes repeated joined rows.
            sql = string.Format(@"
            select T.*,caseTable.工程编号,caseTable.施工单位,caseTable.有效竣工单ID,caseTable.是否有设施单,caseTable.签证状态,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            left join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            left join 局部管网改造工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            sql = string.Format("select distinct mainTable.* from ({0}) mainTable ", sql);

            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(department))
            {
                // Department is compared with 处理站点; the keyword search below, unlike the doing
                // box, does not look at 申请部门.
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSqlValue(department));
            }
            if (!string.IsNullOrWhiteSpace(modifyReason))
            {
                sql += string.Format(" and 改管原因 = '{0}'", EscapeSqlValue(modifyReason));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlValue(eventInfo.Trim());
                sql += string.Format(" and (工程名称 like '%{0}%' or 原始热线工单号 like '%{0}%' or 工程地址 like '%{0}%' or 工程编号 like '%{0}%' ", eventInfo);
                var summaryFields = "";
                for (int j = 0; j < maxSummary; j++)
                {
                    summaryFields += string.Format(" or 摘要{0} like '%{1}%'", j, eventInfo);
                }
                sql = sql + summaryFields + ")";
            }
            // Both dates are needed; here the window is closed at the start with >= and open at
            // the end with <, the end being moved one day on to take in the whole end day.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);
                sql += string.Format(" and 申请时间 >= '{0}' and 申请时间 < '{1}'", d1.ToString(), d2.ToString());
            }
            //流程节点操作类型：工单待办(列入在办工单)，工单查看(只在工单总览中查看)
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSqlValue(operType));
            }
            // Flow and node lists are applied to the joined result, not to the configuration
            // query.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            //未删除的数据
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
        //获取工单总览
        public List<string> ExportCaseOverviewBoxList( string sortFields, string direction, string sysType, string dateFrom,
            string dateTo
            , string department, string modifyReason, string eventInfo, string flowName, string flowNodeName, out string statusCode, out string errMsg)
        {
            // Exports the whole overview list without paging. When sortFields and direction are
            // both set, the query is wrapped to add a row_number column r over the quoted sort
            // fields, and direction is reduced to desc or asc regardless of case.
            statusCode = "";
            errMsg = "";
            List<String> ret = new List<string>();
            string sql = GetCaseOverviewBoxSqlV2(sysType, "局部管网改造", "", "", department, modifyReason, eventInfo, dateFrom,
                dateTo, flowName, flowNodeName);
            if (!string.IsNullOrEmpty(sql) && !string.IsNullOrEmpty(sortFields) && !string.IsNullOrEmpty(direction))
            {
                var sortDirection = direction.ToLower() == "desc" ? "desc" : "asc";
                sql = "select * from (select row_number() over(order by " + QuoteSortFields(sortFields) + " " + sortDirection + ") r,*from(" + sql + ") t)t";
            }
            // An empty SQL skips the database and uses an empty table with errMsg still empty, so
            // an Excel file with headers only is still produced.
            DataTable dt = string.IsNullOrEmpty(sql) ? new DataTable() : DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return ret;
            }
            //导出到excel
            DataTable excelDt = new DataTable();
            excelDt.Columns.Add("ID");
            excelDt.Columns.Add("原始热线工单号");
            excelDt.Columns.Add("工程名称");
            excelDt.Columns.Add("工程地址");
            excelDt.Columns.Add("改管原因");
            excelDt.Columns.Add("申请部门");
            excelDt.Columns.Add("申请时间");
            excelDt.Columns.Add("状态");
            excelDt.Columns.Add("工程编号");
            excelDt.Columns.Add("有效竣工单ID");
            excelDt.Columns.Add("施工单位");
            excelDt.Columns.Add("是否有设施单");
            excelDt.Columns.Add("签证状态");
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = excelDt.NewRow();
                row["ID"] = (i + 1).ToString();
                row["原始热线工单号"] = dt.Rows[i]["原始热线工单号"];
                row["工程名称"] = dt.Rows[i]["工程名称"];
                row["工程地址"] = dt.Rows[i]["工程地址"];
                row["改管原因"] = dt.Rows[i]["改管原因"];
                row["申请部门"] = dt.Rows[i]["申请部门"];
                row["申请时间"] = dt.Rows[i]["申请时间"];
                // 状态 takes the FLOWNODE node name.
                row["状态"] = dt.Rows[i]["节点名称"];
                row["工程编号"] = dt.Rows[i]["工程编号"];
                row["有效竣工单ID"] = dt.Rows[i]["有效竣工单ID"];
                row["施工单位"] = dt.Rows[i]["施工单位"];
                row["是否有设施单"] = dt.Rows[i]["是否有设施单"];
                row["签证状态"] = dt.Rows[i]["签证状态"];
                excelDt.Rows.Add(row);


            }
            string xlsPath = Robot.ExportOper.Export2Excel(excelDt, "工单总览列表", out statusCode, out errMsg);
            ret.Add(xlsPath);
            return ret;
        }
        public List<ModificationCaseItem> GetProjectBudgetDocumentListWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string dateFrom, string dateTo, string department, string modifyReason, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same count, page and map path as GetCaseOverviewBoxWithPaging, over
            // GetProjectBudgetDocumentListSql; it adds 审计编号 and 报审造价 and leaves the remaining
            // project fields unset.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ModificationCaseItem> items = new List<ModificationCaseItem>();
            string sql = GetProjectBudgetDocumentListSql(sysType, "局部管网改造", "", "", department, modifyReason, eventInfo, dateFrom, dateTo);
            if (string.IsNullOrEmpty(sql))
            {
                return items;
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable tb = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (tb == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            var summaryFieldInfos = new Dictionary<string, List<string>>();
            for (int i = 0; i < tb.Rows.Count; i++)
            {
                var row = tb.Rows[i];
                ModificationCaseItem item = new ModificationCaseItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);

                var summaryFieldTmps = new List<string>();
                if (!summaryFieldInfos.ContainsKey(item.EventName))
                {
                    summaryFieldTmps = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    summaryFieldInfos.Add(item.EventName, summaryFieldTmps);
                }
                else
                {
                    summaryFieldTmps = summaryFieldInfos[item.EventName];
                }
                var summaryFieldName = summaryFieldTmps[0].Split(',');
                for (int j = 0; j < summaryFieldName.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(tb.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += tb.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += summaryFieldName[j] + "：" + tb.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }

                }

                var index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(index).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                    }
                }
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0)
                {
                    if (item.Summary.Trim().Substring(index).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(index).Trim();
                    }
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);
                var result = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = result[0];
                item.OverTimeInfo = result[1];
                var eventOper = new EventManageOper();
                item.ReadCaseTime = eventOper.GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                item.状态 = DBTool.ToString(row["节点名称"]);
                item.审计编号 = DBTool.ToString(row["审计编号"]);
                item.工程名称 = DBTool.ToString(row["工程名称"]);
                item.工程编号 = DBTool.ToString(row["工程编号"]);
                item.施工单位 = DBTool.ToString(row["施工单位"]);
                item.报审造价 = DBTool.ToString(row["报审造价"]);
               
                items.Add(item);
            }
            return items;
        }
        /// <summary>
        /// 获取项目预算审批列表
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="department"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static string GetProjectBudgetDocumentListSql(string sysType, string eventType, string businessType, string operType, string department, string modifyReason, string eventInfo, string dateFrom, string dateTo)
        {
            // Builds the same union-and-join query as GetCaseOverviewBoxSqlV2, with these
            // differences: branches are not distinct and read 申请部门 straight from each main table
            // without a 申请时间 column, the joined result is not distinct, dates filter on 承办时间, and
            // the flow and node set is fixed in the SQL. Returns an empty string when no
            // configuration matches.
            string err = "";
            var sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统": sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'"; break;
                    case "工程管理": sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType); break;
                }
            }
            var tables = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (tables == null || tables.Rows.Count == 0)
            {
                return "";
            }
            var maxSummary = 0;
            foreach (var table in tables.Rows)
            {
                maxSummary = Math.Max(((DataRow)table)["摘要字段"].ToString().Split(',').Length, maxSummary);
            }
            // Every configured main table needs its own 申请部门 column, since it is selected by name.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,申请部门";
            var fieldNoCheck = new List<string>();
            for (int i = 0; i < tables.Rows.Count; i++)
            {
                var row = tables.Rows[i];
                var summaryField = row["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummary; j++)
                {
                    if (summaryField.Length > j && summaryField[j] != "")
                        sql += string.Format(", cast({0} as varchar(500)) as 摘要{1}", summaryField[j], j);
                    else
                        sql += string.Format(",'' as 摘要{0}", j);
                }
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref err))
                {
                    fieldNoCheck.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";

                if (i + 1 >= tables.Rows.Count)
                {
                    break;
                }

                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,原始热线工单号,工程名称,工程地址,改管原因,申请部门";
            }
            if (fieldNoCheck.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(fieldNoCheck.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref err);
            }
            sql = string.Format(@"
            select T.*,caseTable.工程编号,caseTable.施工单位,caseTable.审计编号,caseTable.报审造价,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            left join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            left join 局部管网改造工单表 caseTable on caseJoin.工单编号 = caseTable.工单编号
            join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            sql = string.Format("select mainTable.* from ({0}) mainTable ", sql);

            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(department))
            {
                // 申请部门 is compared as read from the main tables, not as an alias of 处理站点.
                sql += string.Format(" and 申请部门 = '{0}'", EscapeSqlValue(department));
            }
            if (!string.IsNullOrWhiteSpace(modifyReason))
            {
                sql += string.Format(" and 改管原因 = '{0}'", EscapeSqlValue(modifyReason));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlValue(eventInfo.Trim());
                sql += string.Format(" and (工程名称 like '%{0}%' or 原始热线工单号 like '%{0}%' or 工程地址 like '%{0}%' or 工程编号 like '%{0}%' ", eventInfo);
                var summaryFields = "";
                for (int j = 0; j < maxSummary; j++)
                {
                    summaryFields += string.Format(" or 摘要{0} like '%{1}%'", j, eventInfo);
                }
                sql = sql + summaryFields + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);
                // The date window applies to the current step's 承办时间, start inclusive and end
                // exclusive after moving the end one day on.
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 < '{1}'", d1.ToString(), d2.ToString());
            }
            //流程节点操作类型：工单待办(列入在办工单)，工单查看(只在工单总览中查看)
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", EscapeSqlValue(operType));
            }
            //根据流程节点，查询项目预算审核中的工单
            sql += string.Format(" and 流程名称 = '管网改造流程' and 节点名称 in ('传递工程量签证','确认工程量','上报工程核算','工程结算初审','工程外审') and 是否结束 !=1");

            //未删除的数据
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // Before returning, rows are limited to the five listed nodes of 管网改造流程 with 是否结束 !=
            // 1; in SQL a null 是否结束 fails that comparison as well, so only orders whose flag holds
            // a value other than 1 appear.
            return sql;
        }
        public string GetPartialModificationAccountSql(string dateFrom, string dateTo, string appDepart, string conDepart, string projectType, string eventInfo)
        {
            // Builds the account-list query: an inner query picks history records of node 生技科验收填写
            // in 管网改造流程 with 移交方向 = 1, optionally inside an 操作时间 window, and the outer query joins
            // them to the order and event tables by 工单编号 and applies department, contractor,
            // project-type and keyword filters.
            string rsql = "";
            string msql = "";
            msql += @"select 工单编号,操作时间 from 工单历史操作记录表
                       where 1 = 1 and 流程名称 = '管网改造流程' and 节点名称 = '生技科验收填写' and 移交方向 = 1";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);
                // Dates are written as yyyy-MM-dd HH:mm:ss, so the literal does not depend on the
                // current culture; the end is moved one day on and excluded.
                msql += string.Format(" and 操作时间 >= '{0}' and 操作时间 < '{1}' ", d1.ToString("yyyy-MM-dd HH:mm:ss"), d2.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            // 操作时间 is not carried to the outer select, so rows repeated only because an order has
            // several matching history records are identical, and the distinct wrapper at the end
            // collapses them into one.
            rsql += string.Format(@"select t1.工单编号,t1.工程名称,t1.申请部门,t.ID,t.工程编号,t.施工单位,t.报审造价,t.初审值,t.审计值,t.使用材料材质,t.使用材料口径,t.使用材料长度,t.编制人,t.编制日期,t.建设部门,t.工程类别 from 局部管网改造工单表 t 
                       join 局部管网改造事件表 t1 on t.工单编号 = t1.工单编号 
                       join ({0})t2
                       on t.工单编号 =t2.工单编号 where 1=1", msql);
            if (!string.IsNullOrWhiteSpace(appDepart))
            {
                rsql += string.Format(" and t1.申请部门 = '{0}'", EscapeSqlValue(appDepart));
            }
            if (!string.IsNullOrWhiteSpace(conDepart))
            {
                rsql += string.Format(" and t.施工单位 = '{0}'", EscapeSqlValue(conDepart));
            }
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                rsql += string.Format(" and t1.工程类别 = '{0}'", EscapeSqlValue(projectType));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                rsql += string.Format(" and (t.工程编号 like '%{0}%' or t1.工程名称 like '%{0}%')", EscapeSqlValue(eventInfo.Trim()));
            }
            // Both the order row and the event row must be undeleted.
            rsql += " and (t.是否删除 is null or t.是否删除 <> 1) and (t1.是否删除 is null or t1.是否删除 <> 1)";
            rsql = @"select distinct * from (" + rsql + ") k";
            return rsql;
        }
        public List<PartialModificationAccountInfo> GetPartialModificationAccountList(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string appDepart, string conDepart, string projectType, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Counts, optionally pages and maps account rows; on query failure statusCode becomes
            // 1006 and null is returned.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            List<PartialModificationAccountInfo> lstPartialModificationAccountInfo = new List<PartialModificationAccountInfo>();
            sql += GetPartialModificationAccountSql(dateFrom, dateTo, appDepart, conDepart, projectType, eventInfo);

            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                PartialModificationAccountInfo p_Item = new PartialModificationAccountInfo();
                p_Item.ID = row["ID"].ToString();
                p_Item.工单编号 = row["工单编号"].ToString();
                p_Item.工程名称 = row["工程名称"].ToString();
                p_Item.工程编号 = row["工程编号"].ToString();
                p_Item.报审造价 = row["报审造价"].ToString();
                p_Item.初审值 = row["初审值"].ToString();
                p_Item.审计值 = row["审计值"].ToString();
                p_Item.材质 = row["使用材料材质"].ToString();
                p_Item.口径 = row["使用材料口径"].ToString();
                p_Item.长度 = row["使用材料长度"].ToString();
                p_Item.申请部门 = row["申请部门"].ToString();
                p_Item.施工单位 = row["施工单位"].ToString();
                p_Item.编制人 = row["编制人"].ToString();
                // A null 编制日期 becomes empty text; other values are formatted as yyyy-MM-dd
                // HH:mm:ss.
                p_Item.编制日期 = row["编制日期"] == DBNull.Value ? "" : DBTool.ToDateString(row["编制日期"], "yyyy-MM-dd HH:mm:ss");
                p_Item.建设部门 = row["建设部门"].ToString();
                p_Item.工程类别 = row["工程类别"].ToString();
                lstPartialModificationAccountInfo.Add(p_Item);
            }
            return lstPartialModificationAccountInfo;
        }

        public string GetQueryCondition(string dateFrom, string dateTo, string dateFrom1, string dateTo1, string type, string eventInfo)
        {
            // Returns an AND fragment, possibly empty, meant to follow a WHERE 1=1: optional 申请时间
            // and 确认时间 windows, each start-inclusive and end-exclusive with the end moved one day
            // on, and a keyword matched against six columns.
            string sql = "";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);
                sql += string.Format(" and 申请时间>= '{0}' and 申请时间 < '{1}' ", d1.ToString("yyyy-MM-dd HH:mm:ss"), d2.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom1) && !string.IsNullOrWhiteSpace(dateTo1))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom1, out d1);
                DateTime.TryParse(dateTo1, out d2);
                d2 = d2.AddDays(1);
                sql += string.Format(" and 确认时间>= '{0}' and 确认时间 < '{1}' ", d1.ToString("yyyy-MM-dd HH:mm:ss"), d2.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is escaped but not trimmed here, so surrounding spaces become part
                // of the LIKE pattern.
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 工程名称 like '%{0}%' or 申请人 like '%{0}%' or 确认人 like '%{0}%' or 备注 like '%{0}%') ", EscapeSqlValue(eventInfo));
            }
            return sql;
        }
        public List<PartialModifyMaterialsInfo> GetPartialModificationMaterialsInfo(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string dateFrom1, string dateTo1, string type, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists requisition and return records: type 领料 or 退料 selects one table, a blank type
            // unions both, and the result is counted, optionally paged and mapped.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            string tableName = "";
            string tableName1 = "";
            List<PartialModifyMaterialsInfo> lstPartialModifyMaterialsInfo = new List<PartialModifyMaterialsInfo>();
            if (!string.IsNullOrWhiteSpace(type))
            {
                if (type.Equals("领料")) tableName = "局部改造领料工单表 ";
                if (type.Equals("退料")) tableName = "局部改造退料工单表 ";
            }
            // With a blank type both tables are read; each branch gets its own copy of the
            // condition, because the WHERE of one select in a union all does not apply to the
            // other.
            if (string.IsNullOrWhiteSpace(type))
            {
                tableName = "局部改造领料工单表 ";
                tableName1 = "局部改造退料工单表 ";
            }
            sql += string.Format(@" select ID,事件编号,工单编号,工程名称,申请人,申请时间,确认人,确认时间,备注  from {0} where 1=1", tableName);
            sql += GetQueryCondition(dateFrom, dateTo, dateFrom1, dateTo1, type, eventInfo);

            if (!string.IsNullOrWhiteSpace(tableName1))
            {
                sql += string.Format(@" union all  select ID,事件编号,工单编号,工程名称,申请人,申请时间,确认人,确认时间,备注  from {0}  where 1=1", tableName1);
                sql += GetQueryCondition(dateFrom, dateTo, dateFrom1, dateTo1, type, eventInfo);
            }
            // Counting and paging run over the whole union, so a page can mix rows from both
            // tables.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // On failure this returns the empty list, not null, with statusCode 1006.
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return lstPartialModifyMaterialsInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                // A row that fails to convert is skipped and its message appended to errMsg, while
                // statusCode stays 0000; the remaining rows are still returned.
                try
                {
                    PartialModifyMaterialsInfo p_Item = new PartialModifyMaterialsInfo();
                    p_Item.ID = DBTool.ToInt(row["ID"]);
                    p_Item.事件编号 = row["事件编号"].ToString();
                    p_Item.工单编号 = row["工单编号"].ToString();
                    p_Item.工程名称 = Convert.ToString(row["工程名称"]);
                    p_Item.申请人 = Convert.ToString(row["申请人"]);
                    p_Item.申请时间 = Convert.ToString(row["申请时间"]);
                    p_Item.确认人 = Convert.ToString(row["确认人"]);
                    p_Item.确认时间 = Convert.ToString(row["确认时间"]);
                    p_Item.备注 = Convert.ToString(row["备注"]);
                    lstPartialModifyMaterialsInfo.Add(p_Item);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return lstPartialModifyMaterialsInfo;
        }

        public List<PartialModifyProcessInfo> GetProcessListInfo(string caseNo,string id, out string statusCode, out string errMsg)
        {
            // Reads process-control records joined with their undeleted order; caseNo and id
            // narrow the set, and with both empty every such record is returned, without paging.
            statusCode = "0000";
            errMsg = "";
            List<PartialModifyProcessInfo> lstPartialModifyProcessInfo = new List<PartialModifyProcessInfo>();
            string sql = @" select t.甲方现场负责人,t.工程编号,t.施工单位,t.工程地址,t.配属队伍,
                               t1.* from 局部管网改造工单表 t
                               join 局改过程控制记录表 t1 on t.工单编号 = t1.工单编号
                               where 1=1 and (t.是否删除 is null or t.是否删除 <> 1) ";
            if (!string.IsNullOrEmpty(caseNo))
            {
                sql += string.Format(" and t1.工单编号 = '{0}'", EscapeSqlValue(caseNo));
            }
            if (!string.IsNullOrEmpty(id))
            {
                // id is converted to an integer before it is written unquoted.
                sql += string.Format(" and t1.id = {0}", DBTool.ToInt(id));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return lstPartialModifyProcessInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                // Same per-row handling as the materials list: a failing row is skipped and its
                // message appended to errMsg.
                try
                {
                    PartialModifyProcessInfo p_Item = new PartialModifyProcessInfo();
                    p_Item.甲方现场负责人 = row["甲方现场负责人"].ToString();
                    p_Item.工程编号 = row["工程编号"].ToString();
                    p_Item.施工单位 = row["施工单位"].ToString();
                    p_Item.工程地址 = row["工程地址"].ToString();
                    p_Item.配属队伍 = row["配属队伍"].ToString();
                    p_Item.ID = row["ID"].ToString();
                    p_Item.工单编号 = row["工单编号"].ToString();
                    // 填写时间 comes from the 日期 column; null becomes empty text.
                    p_Item.填写时间 = row["日期"] == DBNull.Value ? "" : DBTool.ToDateString(row["日期"], "yyyy-MM-dd HH:mm:ss");
                    p_Item.控制点状态 = row["控制点状态"].ToString();
                    p_Item.目前进度 = row["目前进度"].ToString();
                    p_Item.沟槽断面长 = row["沟槽断面长"].ToString();
                    p_Item.沟槽断面宽 = row["沟槽断面宽"].ToString();
                    p_Item.沟槽断面深 = row["沟槽断面深"].ToString();
                    p_Item.管底垫层材料 = row["管底垫层材料"].ToString();
                    p_Item.管底垫层回填深度 = row["管底垫层回填深度"].ToString();
                    p_Item.沟槽回填材料 = row["沟槽回填材料"].ToString();
                    p_Item.沟槽回填深度 = row["沟槽回填深度"].ToString();
                    p_Item.支墩砌筑材料 = row["支墩砌筑材料"].ToString();
                    p_Item.支墩砌筑尺寸长 = row["支墩砌筑尺寸长"].ToString();
                    p_Item.支墩砌筑尺寸宽 = row["支墩砌筑尺寸宽"].ToString();
                    p_Item.支墩砌筑尺寸深 = row["支墩砌筑尺寸深"].ToString();
                    p_Item.阀门井室砌筑材料 = row["阀门井室砌筑材料"].ToString();
                    p_Item.阀门井室砌筑长 = row["阀门井室砌筑长"].ToString();
                    p_Item.阀门井室砌筑宽 = row["阀门井室砌筑宽"].ToString();
                    p_Item.阀门井室砌筑深 = row["阀门井室砌筑深"].ToString();
                    p_Item.水表井室砌筑材料 = row["水表井室砌筑材料"].ToString();
                    p_Item.水表井室砌筑长 = row["水表井室砌筑长"].ToString();
                    p_Item.水表井室砌筑宽 = row["水表井室砌筑宽"].ToString();
                    p_Item.水表井室砌筑深 = row["水表井室砌筑深"].ToString();
                    p_Item.路面恢复材料 = row["路面恢复材料"].ToString();
                    p_Item.路面恢复是否平整 = row["路面恢复是否平整"].ToString();
                    p_Item.路面恢复是否下折 = row["路面恢复是否下折"].ToString();
                    p_Item.管道口径 = row["管道口径"].ToString();
                    p_Item.管材 = row["管材"].ToString();
                    p_Item.钢管壁厚 = row["钢管壁厚"].ToString();
                    p_Item.PE管壁厚 = row["PE管壁厚"].ToString();
                    p_Item.钢管外防腐 = row["钢管外防腐"].ToString();
                    p_Item.钢管内防腐 = row["钢管内防腐"].ToString();
                    p_Item.焊缝防腐 = row["焊缝防腐"].ToString();
                    p_Item.球磨管接口 = row["球磨管接口"].ToString();
                    p_Item.PE管接口 = row["PE管接口"].ToString();
                    p_Item.焊缝探伤 = row["焊缝探伤"].ToString();
                    p_Item.备注 = row["备注"].ToString();
                    p_Item.填写人 = row["填写人"].ToString();
                    lstPartialModifyProcessInfo.Add(p_Item);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return lstPartialModifyProcessInfo;
        }

        public List<WaterPressureTestInfo> GetWaterPressureTestListInfo(string caseNo, string id, out string statusCode, out string errMsg)
        {
            // Reads pressure-test records joined with their undeleted order, keeping only records
            // whose 状态 is neither null nor empty; caseNo and id filter as in GetProcessListInfo.
            statusCode = "0000";
            errMsg = "";
            List<WaterPressureTestInfo> lstPartialModifyMaterialsInfo = new List<WaterPressureTestInfo>();
            string sql = @" select t.工程名称,t.工程地址,t.施工单位,t.工程编号,t.建设部门,
                               t1.* from 局部管网改造工单表 t
                               join 局改工程水压试验合格证明表 t1 on t.工单编号 = t1.工单编号
                               where 1=1 and (t.是否删除 is null or t.是否删除 <> 1) and (t1.状态!='' and t1.状态 is not null)";
            if (!string.IsNullOrEmpty(caseNo))
            {
                sql += string.Format(" and t1.工单编号 = '{0}'", EscapeSqlValue(caseNo));
            }
            if (!string.IsNullOrEmpty(id))
            {
                sql += string.Format(" and t1.id = {0}", DBTool.ToInt(id));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return lstPartialModifyMaterialsInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    WaterPressureTestInfo item = new WaterPressureTestInfo();
                    item.ID = row["ID"].ToString();
                    item.工单编号 = row["工单编号"].ToString();
                    item.工程编号 = row["工程编号"].ToString();
                    item.工程名称 = row["工程名称"].ToString();
                    item.施工单位 = row["施工单位"].ToString();
                    item.工程地址 = row["工程地址"].ToString();
                    item.建设部门 = row["建设部门"].ToString();
                    // Date fields that are null become empty text; others are formatted as
                    // yyyy-MM-dd HH:mm:ss.
                    item.申请试压时间 = row["申请试压时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["申请试压时间"], "yyyy-MM-dd HH:mm:ss");
                    item.起止地址 = row["起止地址"].ToString();
                    item.管材名称 = row["管材名称"].ToString();
                    item.生产厂家 = row["生产厂家"].ToString();
                    item.管径 = row["管径"].ToString();
                    item.接口方式 = row["接口方式"].ToString();
                    item.试压标准 = row["试压标准"].ToString();
                    item.试压长度 = row["试压长度"].ToString();
                    item.开始时间 = row["开始时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["开始时间"], "yyyy-MM-dd HH:mm:ss");
                    item.结束时间 = row["结束时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["结束时间"], "yyyy-MM-dd HH:mm:ss");
                    item.管道始端压力 = row["管道始端压力"].ToString();
                    item.管道末端压力 = row["管道末端压力"].ToString();
                    item.试压时间 = row["试压时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["试压时间"], "yyyy-MM-dd HH:mm:ss");
                    item.落压值 = row["落压值"].ToString();
                    item.表针值 = row["表针值"].ToString();
                    item.状态 = row["状态"].ToString();
                    lstPartialModifyMaterialsInfo.Add(item);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return lstPartialModifyMaterialsInfo;
        }

        public List<WaterPressureTestInfo> GetWaterPressureTestCheckList(int pageSize, int pageIndex, string sortFields, string direction,
            string dateFrom,
            string dateTo,string status, out int totalNum, out string statusCode, out string errMsg)
        {
            // Pages pressure-test records from the test table alone, without the order join, so
            // the project fields stay unset; on failure null is returned with statusCode 1006.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            List<WaterPressureTestInfo> retList = new List<WaterPressureTestInfo>();
            sql = @"select * from 局改工程水压试验合格证明表 where 1=1 and (状态!='' and 状态 is not null)";
            // Both dates must be given; the 申请试压时间 window is start-inclusive and end-exclusive
            // after moving the end one day on.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime d1 = new DateTime();
                DateTime d2 = new DateTime();
                DateTime.TryParse(dateFrom, out d1);
                DateTime.TryParse(dateTo, out d2);
                d2 = d2.AddDays(1);

                sql += " and 申请试压时间 >= '" + d1.ToString("yyyy-MM-dd HH:mm:ss") + "' and 申请试压时间 <'" +
                       d2.ToString("yyyy-MM-dd HH:mm:ss") + "' ";
            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                sql = sql + " and 状态='" + EscapeSqlValue(status) + "'";
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, beginIndex, endIndex, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return null;
            }
            foreach (DataRow row in dt.Rows)
            {
                WaterPressureTestInfo item = new WaterPressureTestInfo();
                item.ID = row["ID"].ToString();
                item.工单编号 = row["工单编号"].ToString();
                item.申请试压时间 = row["申请试压时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["申请试压时间"], "yyyy-MM-dd HH:mm:ss");
                item.起止地址 = row["起止地址"].ToString();
                item.管材名称 = row["管材名称"].ToString();
                item.生产厂家 = row["生产厂家"].ToString();
                item.管径 = row["管径"].ToString();
                item.接口方式 = row["接口方式"].ToString();
                item.试压标准 = row["试压标准"].ToString();
                item.试压长度 = row["试压长度"].ToString();
                item.开始时间 = row["开始时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["开始时间"], "yyyy-MM-dd HH:mm:ss");
                item.结束时间 = row["结束时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["结束时间"], "yyyy-MM-dd HH:mm:ss");
                item.管道始端压力 = row["管道始端压力"].ToString();
                item.管道末端压力 = row["管道末端压力"].ToString();
                item.试压时间 = row["试压时间"] == DBNull.Value ? "" : DBTool.ToDateString(row["试压时间"], "yyyy-MM-dd HH:mm:ss");
                item.落压值 = row["落压值"].ToString();
                item.表针值 = row["表针值"].ToString();
                item.状态 = row["状态"].ToString();
                retList.Add(item);
            }
            return retList;
        }

        /// <summary>
        /// 获取处理单领料和退料概要信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PartialModifyGetAndReturnInfo> GetPartialModifyMaterialsInfo(string caseNo, string flowName, out string statusCode, out string errMsg)
        {
            // Summarises processed requisitions and returns per order: each side is grouped by
            // 局改工单编号, 工单编号, 申请时间, 申请人 and 供货方式 with the summed 总价 of its 工单材料使用表 lines, the two
            // sides are unioned with a type label, and returns become negative amounts.
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            List<PartialModifyGetAndReturnInfo> lstPartialModifyMaterialsInfo = new List<PartialModifyGetAndReturnInfo>();
            string getSql = @"select * from 局部改造领料工单表 where 事件状态='已处理' ";
            string returnSql = @"select * from 局部改造退料工单表 where 事件状态='已处理' ";
            // Without caseNo every processed record of both tables is summarised.
            if (!string.IsNullOrEmpty(caseNo))
            {
                getSql += string.Format(" and 局改工单编号 = '{0}'", EscapeSqlValue(caseNo));
                returnSql += string.Format(" and 局改工单编号 = '{0}'", EscapeSqlValue(caseNo));
            }
            // {0} is the type label and {1} the source query; one template serves both sides so
            // their columns line up for union all.
            var sqlFormat = @"  select t.局改工单编号,t.工单编号,t.申请时间,'{0}'类型,t.申请人,SUM(总价)总价,t1.供货方式 from ({1})t 
                               join 工单材料使用表 t1 on t.工单编号=t1.工单编号
                               group by t.局改工单编号, t.工单编号,t.申请时间,t.申请人,t1.供货方式";
            var getSql1 = string.Format(sqlFormat, "领料", getSql);
            var returnSql1 = string.Format(sqlFormat, "退料", returnSql);
            sql = string.Format(@"{0} union all {1}", getSql1, returnSql1);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return lstPartialModifyMaterialsInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    PartialModifyGetAndReturnInfo item = new PartialModifyGetAndReturnInfo();
                    item.局改工单编号 = DBTool.ToString(row["局改工单编号"]);
                    item.工单编号 = DBTool.ToString(row["工单编号"]);
                    item.申请时间 = DBTool.ToDateString(row["申请时间"]);
                    item.类型 = DBTool.ToString(row["类型"]);
                    item.申请人 = DBTool.ToString(row["申请人"]);
                    // A return with 总价 120 gives 金额 -120 and a requisition with 120 gives 120, so
                    // adding all 金额 values of an order yields its net material amount.
                    if (item.类型 == "退料") {
                        item.金额 = -DBTool.ToDouble(row["总价"]); 
                    }
                    if (item.类型 == "领料") {
                        item.金额 = DBTool.ToDouble(row["总价"]); 
                    }
                    item.供货方式 = DBTool.ToString( row["供货方式"]);
                    lstPartialModifyMaterialsInfo.Add(item);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return lstPartialModifyMaterialsInfo;
        }


        public List<PartialModifyMaterialDetail> GetDetailMaterialsInfo(string caseNo, string type, out string statusCode, out string errMsg)
        {
            // Lists material lines of requisitions or returns, joining the order, the requisition
            // or return table, its material lines, the state row and the event table.
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            List<PartialModifyMaterialDetail> lstPartialModifyMaterialsInfo = new List<PartialModifyMaterialDetail>();
            // The template has no WHERE clause, so the conditions appended below attach to the ON
            // clause of the last inner join, which filters rows the same way a WHERE would.
            sql = @"select t4.工程地址,t.工程编号,t.施工单位,t.甲方现场负责人,'{0}' 类型,t1.申请人,t1.申请时间,t1.确认人,t2.* 
                          from 局部管网改造工单表 t 
                          join {1} t1 on t.工单编号=t1.局改工单编号
                          join 工单材料使用表 t2 on t1.工单编号 = t2.工单编号
                          join 工单流程状态表 t3 on t.工单编号 = t3.工单编号
                          join 局部管网改造事件表 t4 on t3.事件编号 =t4.事件编号";
            if (!string.IsNullOrEmpty(type))
            {
                // 领料 fills the template with its table and keeps only material lines whose 使用情况 is
                // 已领料; 退料 adds no such condition.
                if (type.Equals("领料"))
                {
                    sql = string.Format(sql, "领料", "局部改造领料工单表");
                    sql += " and t2.使用情况 = '已领料'";
                }
                if (type.Equals("退料"))
                    sql = string.Format(sql, "退料", "局部改造退料工单表");
            }
            if (!string.IsNullOrEmpty(caseNo))
            {
                // caseNo is matched against t1.工单编号, the requisition or return order's own number,
                // not against 局改工单编号.
                sql += string.Format(" and t1.工单编号 = '{0}'", EscapeSqlValue(caseNo));
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1006";
                errMsg = errMsg + errMsg;
                return lstPartialModifyMaterialsInfo;
            }
            foreach (DataRow row in dt.Rows)
            {
                try
                {
                    PartialModifyMaterialDetail item = new PartialModifyMaterialDetail();
                    item.施工单位 = DBTool.ToString(row["施工单位"]);
                    item.申请时间 = DBTool.ToDateString(row["申请时间"]);
                    item.工程地址 = DBTool.ToString(row["工程地址"]);
                    item.甲方现场负责人 = DBTool.ToString( row["甲方现场负责人"]);
                    item.类型 = DBTool.ToString(row["类型"]);
                    item.申请人 = DBTool.ToString(row["申请人"]);
                    item.确认人 = DBTool.ToString( row["确认人"]);
                    item.工程编号 = DBTool.ToString(row["工程编号"]);
                    item.Name = DBTool.ToString(row["材料名称"]);
                    item.Texture = DBTool.ToString(row["材质"]);
                    item.Specifications = DBTool.ToString(row["规格"]);
                    item.Unit = DBTool.ToString(row["单位"]);
                    item.Num = DBTool.ToDouble(row["数量"]);
                    item.Price = DBTool.ToDouble(row["价格"]);
                    item.Manufactor = DBTool.ToString(row["厂商"]);
                    item.TotalPrice =DBTool.ToDouble(row["总价"]);
                    lstPartialModifyMaterialsInfo.Add(item);
                }
                catch (Exception e)
                {
                    errMsg += e.Message;
                }
            }
            return lstPartialModifyMaterialsInfo;
        }
    }
}
