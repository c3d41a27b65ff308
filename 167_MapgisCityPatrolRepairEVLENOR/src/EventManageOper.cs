/*
 * Builds SQL Server query text for the work-order and event overview screens, runs it through
 * Robot.DatabaseHelper, and turns the rows into EVLENOR_CaseItem or EventItem lists, state counts,
 * Excel files or a zip. Each builder first reads the matching rows of 工单事件配置表, then unions one
 * select per configured main table, padding the summary columns to a common width 摘要0..摘要n. It
 * then wraps that union in joins that add flow, handler and config columns before appending the
 * optional filters. The paging methods count the full query, then page it through
 * GetPagedQuerySql2 with bracket-quoted sort fields. Filter values pass through SafeValue before
 * they are placed inside quotes.
 */
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using TelnoDex;

namespace MapgisCity_PatrolRepair_EVLENOR
{
    /// <summary>
    /// Has no fields, so nothing is shared between calls and every method rebuilds its SQL from the
    /// current configuration tables. The paged list and the state-count method of each event screen
    /// share one SQL builder. The export methods build their own variants of the same query.
    /// </summary>
    public class EventManageOper
    {
        //转义SQL字符串中的单引号
        private static string SafeValue(string value)
        {
            // Doubles each single quote so a value can sit between quotes in the built SQL; for
            // example a'b becomes a''b. Null becomes the empty string, so callers can concatenate
            // without a null check.
            return value == null ? "" : value.Replace("'", "''");
        }

        //将排序字段转为带方括号的列名，保留各字段后的asc/desc
        private static string QuoteSortFields(string sortFields)
        {
            // Each comma-separated entry is quoted on its own and blank entries are dropped, so a
            // trailing comma adds nothing. Callers pass only non-blank input, since Split on null
            // would throw.
            List<string> items = new List<string>();
            foreach (string field in sortFields.Split(','))
            {
                string name = field.Trim();
                if (name == "")
                    continue;
                string order = "";
                // A word after the last space counts as the direction only when it is asc or desc,
                // in any case, and it is stored lowercased. Otherwise the whole entry, spaces
                // included, is treated as the column name.
                int space = name.LastIndexOf(' ');
                if (space > 0)
                {
                    string tail = name.Substring(space + 1).ToLower();
                    if (tail == "asc" || tail == "desc")
                    {
                        order = " " + tail;
                        name = name.Substring(0, space).Trim();
                    }
                }
                // Dotted names are bracketed part by part, with existing brackets stripped and any
                // inner ] doubled; for example "t.上报时间 DESC" becomes "[t].[上报时间] desc".
                items.Add(string.Join(".", name.Split('.').Select(p => "[" + p.Trim().Trim('[', ']').Replace("]", "]]") + "]").ToArray()) + order);
            }
            // Entries are rejoined with commas and no spaces, so "a, b desc" yields "[a],[b]
            // desc".
            return string.Join(",", items.ToArray());
        }

        //分页查询工单总览盒子
        public List<EVLENOR_CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType,
            string operType, string station, string eventName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string dealDept, string caseState, out int totalNum,
            out string statusCode, out string errMsg)
        {
            // Outputs start as success with zero rows. Status 0000 is kept when the configuration
            // query finds nothing and an empty list is returned.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EVLENOR_CaseItem> caseList = new List<EVLENOR_CaseItem>();
            // The builder answers an empty string when no event configuration matches sysType and
            // businessType. That case is treated as an empty result, not an error.
            string sql = GetCaseOverviewBoxSqlV2(sysType, businessType, operType, station, eventName, eventState, eventInfo, dateFrom, dateTo, flowName, dealDept, caseState);
            if (string.IsNullOrEmpty(sql))
            {
                return caseList;
            }
            // GetRecordCount is handed the unpaged query, so totalNum covers the whole filtered
            // set while caseList below holds at most one page.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging is applied only when size, page number and sort fields are all given.
            // Otherwise every matching row is read and converted, with one flow map, overtime and
            // read-time lookup per row.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds are 1-based: pageSize 20 and pageIndex 3 give fromIndex 41 and
                // toIndex 61. These are the values GetPagedQuerySql2 receives along with the
                // bracket-quoted sort fields.
                int fromIndex = pageSize * (pageIndex - 1) + 1;
                int toIndex = pageSize * pageIndex + 1;
                // Only the exact lowercase string desc sets the descending flag; DESC or any other
                // value is passed as false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteSortFields(sortFields), fromIndex, toIndex, direction == "desc" ? true : false);
            }
            DataTable caseTab = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table and any error text both count as failure. The caller then gets null
            // rather than an empty list, with status 1004 and the database message appended.
            if (caseTab == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Caches the summary field names per event name for this call only, so
            // GetSummaryFieldName runs once per distinct name. Because the key ignores the
            // business type, the first row seen for a name decides the list used for all later
            // rows with that name.
            Dictionary<string, List<string>> eventNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < caseTab.Rows.Count; i++)
            {
                DataRow eventRow = caseTab.Rows[i];
                EVLENOR_CaseItem tmpCase = new EVLENOR_CaseItem();
                tmpCase.CaseNo = DBTool.ToString(eventRow["工单编号"]);
                tmpCase.EventCode = DBTool.ToString(eventRow["事件编号"]);
                tmpCase.EventName = DBTool.ToString(eventRow["事件名称"]);
                //获取步骤流程图
                bool statusCode1;
                // One FetchFlowMap call per row. Its entries are joined with commas into FlowMap,
                // so an empty list gives an empty string.
                List<string> flowMap = FlowConfigOper.FetchFlowMap(tmpCase.CaseNo, out statusCode1);
                tmpCase.FlowMap = string.Join(",", flowMap.ToArray());
                tmpCase.EventState = DBTool.ToString(eventRow["事件状态"]);
                tmpCase.Station = DBTool.ToString(eventRow["处理站点"]);
                tmpCase.DealDept = DBTool.ToString(eventRow["工单处理部门"]);
                tmpCase.CaseState = DBTool.ToString(eventRow["工单有效性"]);
                tmpCase.ReportTime = DBTool.ToDateString(eventRow["上报时间"]);
                tmpCase.ReporterName = DBTool.ToString(eventRow["上报人名称"]);
                tmpCase.ReporterDepart = DBTool.ToString(eventRow["上报人部门"]);
                tmpCase.XY = DBTool.ToString(eventRow["坐标位置"]);
                tmpCase.StepID = DBTool.ToString(eventRow["ID0"]);
                tmpCase.FlowName = DBTool.ToString(eventRow["流程名称"]);
                tmpCase.FlowID = DBTool.ToString(eventRow["流程ID"]);
                tmpCase.ActiveID = DBTool.ToString(eventRow["活动ID"]);
                // NextNodeID is set to the fixed string 0 for every row rather than read from the
                // query.
                tmpCase.NextNodeID = "0";
                tmpCase.ActiveName = DBTool.ToString(eventRow["节点名称"]);
                tmpCase.UnderTakeTime = DBTool.ToDateString(eventRow["承办时间"]);
                tmpCase.UnderTakeMan = DBTool.ToString(eventRow["承办人"]);
                tmpCase.Direction = DBTool.ToString(eventRow["移交方向"]);
                tmpCase.Opinion = DBTool.ToString(eventRow["承办意见"]);
                tmpCase.BusinessType = DBTool.ToString(eventRow["业务类型"]);
                List<String> summaryFields = new List<String>();
                if (!eventNameDict.ContainsKey(tmpCase.EventName))
                {
                    // The first list element carries the comma-separated display names. Their
                    // positions line up with the 摘要0, 摘要1 ... columns produced by the SQL builder.
                    summaryFields = EventMethod.GetSummaryFieldName(tmpCase.BusinessType, tmpCase.EventName, "");
                    eventNameDict.Add(tmpCase.EventName, summaryFields);
                }
                else
                {
                    summaryFields = eventNameDict[tmpCase.EventName];
                }
                // Only as many 摘要 columns are read as there are display names. The SQL pads every
                // row to the widest configuration, so index j names an existing column as long as
                // this name list is no longer than that width.
                string[] summaryFieldNameArr = summaryFields[0].Split(',');
                for (int j = 0; j < summaryFieldNameArr.Length; j++)
                {
                    // Blank values are skipped entirely, so neither the dash separator nor the
                    // label is written for them. Example: names 地址,管径 with 摘要0 = A and 摘要1 empty
                    // give Summary "A — " and SummaryDetail "地址：A&emsp;".
                    if (!string.IsNullOrWhiteSpace(caseTab.Rows[i]["摘要" + j].ToString()))
                    {
                        tmpCase.Summary = tmpCase.Summary + caseTab.Rows[i]["摘要" + j].ToString() + " — ";
                        tmpCase.SummaryDetail = tmpCase.SummaryDetail + summaryFieldNameArr[j] + "：" + caseTab.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // Drops the final "&emsp;" (6 characters) left by the loop. The length check makes
                // sure the last '&' starts that exact entity and is not part of a value.
                int lastComma = tmpCase.SummaryDetail.Trim().LastIndexOf('&');
                if (lastComma >= 0 && tmpCase.SummaryDetail.Trim().Substring(lastComma).Length == 6)
                {
                    tmpCase.SummaryDetail = tmpCase.SummaryDetail.Remove(lastComma).Trim();
                }
                // Removes the last separator only when the trimmed Summary ends with the dash.
                // With "A — " trimmed to "A —", the dash is at index 2, the substring from there
                // has length 1, and the result is "A".
                lastComma = tmpCase.Summary.Trim().LastIndexOf('—');
                if (lastComma >= 0 && tmpCase.Summary.Trim().Substring(lastComma).Length == 1)
                {
                    tmpCase.Summary = tmpCase.Summary.Remove(lastComma).Trim();
                }
                tmpCase.DoingPage = DBTool.ToString(eventRow["办理页面"]);
                tmpCase.MobileDoingPage = DBTool.ToString(eventRow["手持办理页面"]);
                tmpCase.CloseEvent = DBTool.ToInt(eventRow["关闭事件"]);
                tmpCase.OperType = DBTool.ToString(eventRow["操作类型"]);
                //是否超时计算
                List<string> overtime = EventMethod.OverTimeQuery(tmpCase.CaseNo, tmpCase.ActiveName);
                tmpCase.IsOverTime = overtime[0];
                tmpCase.OverTimeInfo = overtime[1];
                // This is the TelnoDex namespace's class of the same name, not the class defined
                // here. A new instance is created for every row to read the case's read time at
                // the current node name.
                TelnoDex.EventManageOper oper = new TelnoDex.EventManageOper();
                tmpCase.ReadCaseTime = oper.GetReadCaseTime(tmpCase.CaseNo, tmpCase.ActiveName, "");

                // These configuration columns come from the eventConfig join in the builder's
                // outer select, one value per row.
                tmpCase.BusinessCode = DBTool.ToString(eventRow["业务编码"]);
                tmpCase.EventMainTable = DBTool.ToString(eventRow["事件主表"]);
                tmpCase.FieldGroup = DBTool.ToString(eventRow["字段集"]);
                tmpCase.SummaryField = DBTool.ToString(eventRow["摘要字段"]);
                tmpCase.EventPurview = DBTool.ToString(eventRow["事件权限"]);
                tmpCase.IsCreate = DBTool.ToString(eventRow["是否发起"]);
                tmpCase.IsReport = DBTool.ToString(eventRow["是否上报"]);
                caseList.Add(tmpCase);
            }
            return caseList;
        }

        //获取工单总览盒子查询SQL
        public string GetCaseOverviewBoxSqlV2(
            string sysType = "业务系统",
            string businessType = "",
            string operType = "",
            string station = "",
            string eventName = "",
            string eventState = "",
            string eventInfo = "",
            string dateFrom = "",
            string dateTo = "",
            string flowName = "",
            string dealDept = "",
            string caseState = ""
        )
        {
            // errMsg only collects messages from ExistColumn and InsertColumn; they are not passed
            // back to the caller.
            string errMsg = "";
            // This first query picks the event configurations to include. The 1=1 lets every
            // optional filter be appended uniformly with and.
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // businessType is a comma list and each item is quoted separately, so 维修,巡检
                // becomes in ('维修','巡检'). Items are not trimmed, so spaces after commas stay part
                // of the value.
                sql = sql + string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Only two sysType values filter. 业务系统 excludes configurations whose 事件权限 contains
                // ,工程管理, and 工程管理 requires it. Any other value, and a blank one, leaves all
                // configurations in.
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            // No matching configuration means there is no main table to union. An empty string is
            // then returned, and callers treat it as no data.
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventTypeTable == null || eventTypeTable.Rows.Count == 0)
            {
                return "";
            }
            // maxSummaryNum is the largest number of entries in any 摘要字段 list; a,b,c gives 3. An
            // empty list still splits into one entry, so the value is at least 1 once a row
            // exists.
            int maxSummaryNum = 0;
            foreach (DataRow eventRow in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventRow["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            //先获取工单保本表里面的字段
            sql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            // Collects main tables lacking 是否删除. The union below selects that column from every
            // table regardless.
            List<string> hasNoMarkTable = new List<string>();
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                // Each union arm emits exactly maxSummaryNum summary columns so all arms line up.
                // With a width of 3 and 摘要字段 a,b the arm gets cast(a) as 摘要0, cast(b) as 摘要1 and
                // '' as 摘要2. Empty entries, as in a,,c, also become ''.
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        // Summary values are cast to varchar(500) so columns of different types
                        // from different tables can share one union column.
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                // The check runs once per configuration row, so a main table listed under several
                // event names can be added to the list more than once.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(eventMainTable["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    hasNoMarkTable.Add(eventMainTable["事件主表"].ToString());
                }
                // Each arm reads only the rows of its event name from the configured main table.
                // Several event names sharing one table therefore become separate arms.
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                // The union keyword is appended only between arms. The break on the last row keeps
                // the text from ending in a dangling union all select.
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            if (hasNoMarkTable.Count > 0)
            {
                // Tables without 是否删除 are handed to InsertColumn with that name and type int
                // before the SQL is returned. Both the union and the final deletion filter refer
                // to that column.
                Robot.DatabaseHelper.Instance.InsertColumn(hasNoMarkTable.ToArray(), new[] { "是否删除" }, new[] { "int" }, ref errMsg);
            }
            // The union becomes T and is joined to the case state table (excluding 是否结束 = 2), the
            // latest flow record per case, the flow, node, node config and flow config. landNow
            // keeps, per 案件编号, the LANDFLOWGLOB row with the highest ID0 among rows where 已办事件 is
            // set with 历史标志 1, or is null with 历史标志 0. Only the user and department lookups are
            // left joins, so rows lacking any inner-joined match drop out.
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件,caseTable.处理部门 工单处理部门,caseTable.工单有效性
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 and  caseJoin.是否结束<>2
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称 
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            left  join ( select distinct 工单编号,处理部门,工单有效性 from 巡检维修工单表 
				union all
			select distinct 工单编号,处理部门,工单有效性 from 一般维修工单表 )  caseTable
			on caseJoin.工单编号 = caseTable.工单编号", sql);
            // Wrapping the joined query as mainTable lets the filters below use output aliases
            // such as 工单处理部门, 承办人 and the 摘要 columns without qualification.
            sql = string.Format("select mainTable.* from ({0}) mainTable ", sql);
            sql = sql + " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station and department are trimmed and compared for equality, not with like.
                sql = sql + string.Format(" and 处理站点 = '{0}'", SafeValue(station.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dealDept))
            {
                sql = sql + string.Format(" and 工单处理部门='{0}'", SafeValue(dealDept.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // 有效 is handled specially: it matches everything except 无效, including rows where
                // the left join found no validity at all (null). Any other value must match
                // exactly.
                if (caseState == "有效")
                {
                    sql = sql + string.Format(" and (工单有效性!='无效' or 工单有效性 is null)");
                }
                else
                {
                    sql = sql + string.Format(" and 工单有效性='{0}'", SafeValue(caseState.Trim()));
                }
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState is split like businessType into a quoted in list.
                sql = sql + string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The same escaped text is searched with like in codes, reporter fields, flow and
                // node names, and every 摘要 column up to maxSummaryNum. All these tests are joined
                // with or inside one parenthesised group, so the other and filters still apply to
                // all of it.
                eventInfo = SafeValue(eventInfo.Trim());
                sql = sql + string.Format(" and (事件编号 like '%{0}%'", eventInfo);
                sql = sql + string.Format(" or 工单编号 like '%{0}%'", eventInfo);
                sql = sql + string.Format(" or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string summaryCondition = "";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    summaryCondition = summaryCondition + string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                sql = sql + summaryCondition + ")";
            }
            // Both bounds are required; when either is missing, no date filter is applied. A
            // string that TryParse cannot read leaves DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                // One day is added to the end so the whole named day is included. A plain date as
                // dateTo becomes midnight of the next day, and because the upper test is <=, that
                // midnight instant also matches. The start bound is exclusive.
                toTime = toTime.AddDays(1);
                // The bounds are written with DateTime.ToString, so their text follows the current
                // culture and must be readable by the database.
                sql = sql + string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", fromTime.ToString(), toTime.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql = sql + string.Format(" and 操作类型='{0}'", SafeValue(operType));
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // eventName is compared with the first summary column 摘要0, not with a name column.
                // It therefore matches only where that configuration's first summary field holds
                // the value.
                sql = sql + string.Format(" and 摘要0='{0}'", SafeValue(eventName));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql = sql + string.Format(" and 流程名称='{0}'", SafeValue(flowName));
            }
            // Rows whose 是否删除 equals 1 are left out; null and every other value stay.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        //导出总览箱数据
        public List<string> ExportCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType,
            string operType, string station, string eventName, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string dealDept,
            string caseState, out string statusCode, out string errMsg)
        {
            // Success defaults. The final status and message come from Export2Excel, which
            // overwrites whatever the query left in errMsg.
            statusCode = "0000";
            errMsg = "";
            List<string> zipNameList = new List<string>();
            // The export builder adds the work-order detail columns, so caseTab holds one row per
            // joined work record rather than the list view's columns.
            string sql = GetExportCaseOverviewBoxSqlV2(sysType, businessType, operType, station, eventName, eventState, eventInfo, dateFrom, dateTo, flowName, dealDept, caseState);
            DataTable caseTab = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            string path = Robot.ExportOper.Export2Excel(caseTab, "工单总览", out statusCode, out errMsg);
            // The folder of the workbook (Export2Excel answers "<folder>/工单总览.xlsx"), which is filled with
            // attachments and then zipped.
            string newPath = path.Substring(0, path.LastIndexOf('/'));
            // Attachments live two directory levels above the application base directory, under
            // BufFile/OutFiles/UpLoadFiles. Each stored file value is appended to this root as is,
            // so stored values are expected to start with a separator.
            string attachmentPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "/BufFile/OutFiles/UpLoadFiles";
            // newPath is relative to that same root, so prefixing it gives the absolute export
            // folder. That folder receives the 附件 subfolder and is then zipped.
            string newPath2 = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + newPath;
            for (int i = 0; i < caseTab.Rows.Count; i++)
            {
                for (int j = 0; j < caseTab.Columns.Count; j++)
                {
                    string columnName = caseTab.Columns[j].ColumnName;
                    // Any column whose name contains 照片 or 图片 is treated as a comma list of
                    // attachment paths. This covers 现场图片 from the event table and the photo
                    // columns of both work tables.
                    if (caseTab.Columns[j].ColumnName.IndexOf("照片") >= 0 || caseTab.Columns[j].ColumnName.IndexOf("图片") >= 0)
                    {
                        string fileGroup = DBTool.ToString(caseTab.Rows[i][columnName]);
                        if (!string.IsNullOrWhiteSpace(fileGroup))
                        {
                            foreach (string file in fileGroup.Split(','))
                            {
                                // Copies go to 附件 under the export folder, prefixed by the row's
                                // 工单编号. Case GD1 with file /x/a.jpg lands at 附件/GD1/x/a.jpg inside
                                // the export folder.
                                string destFile = newPath2 + "/附件/" + DBTool.ToString(caseTab.Rows[i]["工单编号"]) + file;
                                copyFiles(attachmentPath + file, destFile);
                            }
                        }
                    }
                }
            }
            // The whole export folder, workbook plus attachments, is zipped next to itself with a
            // .zip suffix.
            ZipOper zipOper = new ZipOper();
            zipOper.CreateZip(newPath2, newPath2 + ".zip");
            // The list holds one entry: the relative folder path plus .zip, naming the archive
            // just written.
            zipNameList.Add(newPath + ".zip");
            return zipNameList;
        }

        //把文件拷贝到文件夹里面，如果说文件夹不存在，那么需要创建新的文件夹
        private static void copyFiles(string srcPath, string destPath)
        {
            // DirectoryInfo is used on the destination file path only to obtain its parent folder;
            // no directory is created for the file itself.
            System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(destPath);
            string parentPath = info.Parent.FullName;
            // Missing intermediate folders are created in one call, since CreateDirectory builds
            // the whole chain.
            if (!System.IO.Directory.Exists(parentPath))
            {
                System.IO.Directory.CreateDirectory(parentPath);
            }
            // File.Copy without the overwrite flag throws when the destination exists. The same
            // attachment listed twice for one case therefore stops the export with an exception.
            System.IO.File.Copy(srcPath, destPath);
        }

        //查询导出工单总览所需的SQL语句
        public string GetExportCaseOverviewBoxSqlV2(
            string sysType = "业务系统",
            string businessType = "",
            string operType = "",
            string station = "",
            string eventName = "",
            string eventState = "",
            string eventInfo = "",
            string dateFrom = "",
            string dateTo = "",
            string flowName = "",
            string dealDept = "",
            string caseState = ""
        )
        {
            string errMsg = "";
            string sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            // Builds the same configuration query, union and joined inner query as
            // GetCaseOverviewBoxSqlV2; no matching configuration again yields an empty string.
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventTypeTable == null || eventTypeTable.Rows.Count == 0)
            {
                return "";
            }
            int maxSummaryNum = 0;
            foreach (DataRow eventRow in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventRow["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            //先获取工单保本表里面的字段
            sql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> hasNoMarkTable = new List<string>();
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                // Same padding to maxSummaryNum columns as the list builder, so 摘要 indices mean
                // the same thing in list and export.
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                if (!Robot.DatabaseHelper.Instance.ExistColumn(eventMainTable["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    hasNoMarkTable.Add(eventMainTable["事件主表"].ToString());
                }
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            if (hasNoMarkTable.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(hasNoMarkTable.ToArray(), new[] { "是否删除" }, new[] { "int" }, ref errMsg);
            }
            // Identical inner query to the list builder. Its output becomes mainTable in the
            // export query below.
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件,caseTable.处理部门 工单处理部门,caseTable.工单有效性
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 and  caseJoin.是否结束<>2
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称 
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            left  join ( select distinct 工单编号,处理部门,工单有效性 from 巡检维修工单表 
				union all
			select distinct 工单编号,处理部门,工单有效性 from 一般维修工单表 )  caseTable
			on caseJoin.工单编号 = caseTable.工单编号", sql);
            // work1 unions both work-order tables into one column layout; columns that exist in
            // only one table are filled with null or '' in the other arm. The join back through
            // 工单流程状态表 to 巡检维修事件表 adds the event fields, so only cases whose event is in that table
            // appear in the export.
            sql = string.Format(@"select event1.事件编号,event1.事件类型,event1.事件内容,event1.反映地区,event1.上报人名称,event1.处理站点,event1.事发地址,event1.事件描述, event1.现场图片,
            work1.* from ({0}) mainTable 
            join (select 工单编号,维修人员,到场照片,到场时间,事件是否属实,到场描述,设备类型,材质,口径,年限,开挖时间,维修时间,开挖后图片,处理完成后图片,恢复现场后图片,
			 恢复时间,处理结果,备注,'' as 现场处理图片,'' as 处理方式, 完工时间 from 巡检维修工单表 
			 union all select 工单编号,维修人员,到场照片,到场时间,事件是否属实,到场描述,设备类型,材质,口径,年限,null as 开挖时间,null as 维修时间, null as 开挖后图片,'' as 处理完成后图片,'' as 恢复现场后图片,
			 null as 恢复时间,处理结果,备注, 现场处理图片, 处理方式,完工时间 from 一般维修工单表) work1 on work1.工单编号 = mainTable.工单编号
			join 工单流程状态表 status1 on work1.工单编号 = status1.工单编号
			join 巡检维修事件表 event1 on event1.事件编号 = status1.事件编号
            ", sql);
            // No outer wrapper is added here, so every filter names mainTable explicitly. The
            // joined work and event tables also carry columns such as 工单编号 and 处理站点.
            sql = sql + " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + string.Format(" and mainTable.处理站点 = '{0}'", SafeValue(station.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dealDept))
            {
                sql = sql + string.Format(" and mainTable.工单处理部门='{0}'", SafeValue(dealDept.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Same 有效 rule as the list builder: 无效 is excluded and a null validity is kept.
                if (caseState == "有效")
                {
                    sql = sql + string.Format(" and (mainTable.工单有效性!='无效' or mainTable.工单有效性 is null)");
                }
                else
                {
                    sql = sql + string.Format(" and mainTable.工单有效性='{0}'", SafeValue(caseState.Trim()));
                }
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql = sql + string.Format(" and mainTable.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SafeValue(eventInfo.Trim());
                sql = sql + string.Format(" and (mainTable.事件编号 like '%{0}%'", eventInfo);
                sql = sql + string.Format(" or mainTable.工单编号 like '%{0}%'", eventInfo);
                sql = sql + string.Format(" or mainTable.上报人名称 like '%{0}%' or mainTable.上报人部门 like '%{0}%' or mainTable.流程名称 like '%{0}%' or mainTable.节点名称 like '%{0}%'", eventInfo);
                string summaryCondition = "";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    summaryCondition = summaryCondition + string.Format(" or mainTable.摘要" + i + " like '%{0}%'", eventInfo);
                }
                sql = sql + summaryCondition + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                // Same one-day extension of dateTo as the list builder, with an exclusive start
                // and an inclusive end on 承办时间.
                toTime = toTime.AddDays(1);
                sql = sql + string.Format(" and mainTable.承办时间 > '{0}' and mainTable.承办时间 <= '{1}'", fromTime.ToString(), toTime.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql = sql + string.Format(" and mainTable.操作类型='{0}'", SafeValue(operType));
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql = sql + string.Format(" and mainTable.摘要0='{0}'", SafeValue(eventName));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql = sql + string.Format(" and mainTable.流程名称='{0}'", SafeValue(flowName));
            }
            // Deletion is tested on mainTable only; the work and event tables joined afterwards
            // are not filtered by it.
            sql += " and (mainTable.是否删除 is null or mainTable.是否删除 <> 1)";
            return sql;
        }

        //获取当前用户要上报的事件大类集合
        public List<string> GetEventBoxType(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = "";
            // A userID of exactly 0 skips the role join and lists every reportable configuration's
            // main table. Any other ID, an empty one included, only sees configurations reachable
            // through that user's roles on nodes with 节点类型 1 of flows with 流程状态 1.
            if (userID != "0")
            {
                sql = string.Format(@"select distinct t3.事件主表
                                        from FLOWNODE flowNode 
                                        join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                        join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                        join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                        join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                        join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                        join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{0}'
                                        ", SafeValue(userID));
            }
            else
            {
                // 是否发起 0 or 2 together with 是否上报 1 is the same configuration condition the event
                // box and overview builders use.
                sql = @"select distinct t3.事件主表
                            from 工单事件配置表 t3
                            where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1";
            }
            DataTable mainTableTab = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Failure is signalled through errMsg. The result is then null, with the status code
            // prefixed to the message.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            int mainTableRowNum = mainTableTab.Rows.Count;
            string eventBoxType = "";
            List<string> eventBoxTypeList = new List<string>();
            for (int i = 0; i < mainTableRowNum; i++)
            {
                // Rows with a blank main table name are skipped, since they would produce a from
                // clause with no table.
                string CurMainTable = mainTableTab.Rows[i]["事件主表"].ToString();
                if (string.IsNullOrWhiteSpace(CurMainTable))
                    continue;
                // One query per main table: the distinct 事件类型 values of all its rows, regardless
                // of event name or deletion mark.
                sql = "select distinct 事件类型 from " + CurMainTable;
                DataTable eventTypeTab = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + ":" + errMsg;
                    return null;
                }
                // Values are appended without removing duplicates across tables, so the same type
                // found in two main tables appears twice. Blank types are dropped.
                foreach (DataRow row in eventTypeTab.Rows)
                {
                    eventBoxType = row["事件类型"].ToString();
                    if (!string.IsNullOrWhiteSpace(eventBoxType))
                        eventBoxTypeList.Add(eventBoxType);
                }
            }
            // An empty list with status 0000 means no reportable configuration or no non-blank
            // type was found.
            return eventBoxTypeList;
        }

        //分页获取当前事件总览列表
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID,
            string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, out int totalNum,
            out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItem> eventItemsList = new List<EventItem>();
            // The empty string is passed as excludeStates. sortFields is forwarded as the
            // builder's last argument, where the exact value 上报时间 switches the date filter from
            // 更新时间 to 上报时间.
            string sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "", area, sortFields);
            if (string.IsNullOrEmpty(sql))
            {
                return eventItemsList;
            }
            // totalNum is taken from the unpaged query, as in the case list.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromIndex = pageSize * (pageNum - 1) + 1;
                int toIndex = pageSize * pageNum + 1;
                // Pinned rows are forced to the front, ahead of the caller's fields. The prefix is
                // added after quoting so its function call is not bracketed: 上报时间 becomes
                // isnull(是否置顶,0) desc,[上报时间].
                sortFields = "isnull(是否置顶,0) desc," + QuoteSortFields(sortFields);
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromIndex, toIndex, direction == "desc" ? true : false);
            }
            DataTable eventBoxTab = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any failure replaces the database message with a fixed hint text, so the original
            // error text is not passed on.
            if (eventBoxTab == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                EventItem eventItem = new EventItem();
                // ID goes through DBTool.ToInt. Most other columns use ToString directly, which
                // turns a database null into an empty string.
                eventItem.ID = CityServer.Lawer.DBTool.ToInt(eventBoxTab.Rows[i]["ID"]);
                eventItem.EventName = eventBoxTab.Rows[i]["事件名称"].ToString();
                eventItem.EventType = eventBoxTab.Rows[i]["事件类型"].ToString();
                eventItem.EventCode = eventBoxTab.Rows[i]["事件编号"].ToString();
                eventItem.EventState = eventBoxTab.Rows[i]["事件状态"].ToString();
                eventItem.ReporterName = eventBoxTab.Rows[i]["上报人名称"].ToString();
                eventItem.ReporterDepart = eventBoxTab.Rows[i]["上报人部门"].ToString();
                eventItem.ReportStation = eventBoxTab.Rows[i]["上报站点"].ToString();
                eventItem.DealStation = eventBoxTab.Rows[i]["处理站点"].ToString();
                eventItem.DealInfo = eventBoxTab.Rows[i]["承办人信息"].ToString();
                eventItem.BizCode = eventBoxTab.Rows[i]["业务编码"].ToString();
                eventItem.BusinessType = eventBoxTab.Rows[i]["业务类型"].ToString();
                eventItem.EventMainTable = eventBoxTab.Rows[i]["事件主表"].ToString();
                eventItem.FieldGroup = eventBoxTab.Rows[i]["字段集"].ToString();
                eventItem.SummaryField = eventBoxTab.Rows[i]["摘要字段"].ToString();
                eventItem.IsCreate = eventBoxTab.Rows[i]["是否发起"].ToString();
                eventItem.IsReport = eventBoxTab.Rows[i]["是否上报"].ToString();
                // Commas at either end of 更新状态 are stripped; inner ones stay as separators.
                eventItem.UpdateState = eventBoxTab.Rows[i]["更新状态"].ToString().Trim(',');
                eventItem.UpdateTime = DBTool.ToDateString(eventBoxTab.Rows[i]["更新时间"]);
                eventItem.ReportTime = DBTool.ToDateString(eventBoxTab.Rows[i]["上报时间"]);
                eventItem.XY = DBTool.ToString(eventBoxTab.Rows[i]["坐标位置"]);
                eventItem.GeoPath = Convert.ToString(eventBoxTab.Rows[i]["路径位置"]);
                eventItem.GeoArea = Convert.ToString(eventBoxTab.Rows[i]["区域位置"]);
                // A position is kept only if it splits into exactly two parts, such as x,y.
                // Anything else, including an empty value or x,y, with a trailing comma, becomes
                // an empty string.
                if (eventItem.XY.Split(',').Length != 2)
                {
                    eventItem.XY = "";
                }
                // Here GetSummaryFieldName runs once per row, without the per-name cache the case
                // list uses.
                string[] summaryFieldNameArr = EventMethod.GetSummaryFieldName(eventItem.BusinessType, eventItem.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryFieldNameArr.Length; j++)
                {
                    // Unlike the case list, blank values are kept: Summary gets one comma per
                    // name, and SummaryDetail gets a label for each, even when empty. 摘要0 = A and
                    // 摘要1 empty give A,, which the Trim below turns into A; an empty first value
                    // leaves a leading comma that the Trim also removes.
                    eventItem.Summary = eventItem.Summary + eventBoxTab.Rows[i]["摘要" + j].ToString() + ",";
                    eventItem.SummaryDetail = eventItem.SummaryDetail + summaryFieldNameArr[j] + "：" + eventBoxTab.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                eventItem.Summary = eventItem.Summary.Trim(',');
                int lastComma = eventItem.SummaryDetail.Trim().LastIndexOf('&');
                if (lastComma >= 0 && eventItem.SummaryDetail.Trim().Substring(lastComma).Length == 6)
                {
                    eventItem.SummaryDetail = eventItem.SummaryDetail.Remove(lastComma).Trim();
                }
                // 关联事件 and 关联字段集 are empty strings when the configuration table lacks those
                // columns, because the builder then selects '' in their place.
                eventItem.RelateEvents = DBTool.ToString(eventBoxTab.Rows[i]["关联事件"]);
                eventItem.RelateFields = DBTool.ToString(eventBoxTab.Rows[i]["关联字段集"]);
                // 是否置顶 is read as an integer; the paging call sorts on it first.
                eventItem.IsStick = DBTool.ToInt(eventBoxTab.Rows[i]["是否置顶"]);
                // RelateParentEvent holds, as text such as 0 or 2, the number of links where this
                // event is the child. This adds one extra query per row.
                eventItem.RelateParentEvent = DBTool.ToString(GetParentEvent(eventItem.EventCode, eventItem.EventName));
                eventItemsList.Add(eventItem);
            }
            statusCode = "0000";
            errMsg = "";
            return eventItemsList;
        }

        /// <summary>
        /// Counts rows in 工单事件关联表 naming this event as 子事件名称 and 子事件编号. A result that does not
        /// parse as an integer gives 0.
        /// </summary>
        public int GetParentEvent(string eventCode, string eventName)
        {
            string sql = string.Format("select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'", SafeValue(eventName), SafeValue(eventCode));
            var num = Robot.DatabaseHelper.Instance.ExecuteScalar(sql);
            int numx = 0;
            int.TryParse(num.ToString(), out numx);
            return numx;
        }

        //获取不同事件状态下事件的数量
        public List<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sysType, string timeType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // timeType occupies the builder's sortFields slot, so passing 上报时间 filters dates on
            // the report time; area and excludeStates are empty.
            string sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "", "", timeType);
            // eventState goes both into the SQL filter and to GetStateNumBySql.
            List<EventItemState> stateNum = EventMethod.GetStateNumBySql(sql, eventState);
            // A null or empty count list is reported as error 1004 with a null result.
            if (stateNum == null || stateNum.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return stateNum;
        }

        //生成获取事件调度箱列表Sql
        public static string GetEventBoxSql(string userID, string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
            string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "", string sortFields = "")
        {
            string errMsg = "";
            // Only configurations the user reaches through a role on a 节点类型 1 node of a flow with
            // 流程状态 1 are listed. distinct removes the repeats the joins produce when several nodes
            // or roles lead to the same configuration.
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{0}'
                                            ", SafeValue(userID));
            // Comma list of business types, each quoted separately, applied to the configuration
            // row before any main table is read.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and t3.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            // Same sysType rule as the case builder: only 业务系统 and 工程管理 filter.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            // Zero configurations return an empty string, which GetEventBoxWithPaging turns into
            // an empty list.
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventTypeTable.Rows.Count < 1)
            {
                return "";
            }
            int maxSummaryNum = 0;
            foreach (DataRow eventRow in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventRow["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            // This union also carries ID, 是否置顶 and 事件类型, which the event box list reads and sorts
            // on.
            sql = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,事件类型";
            // markC gathers main tables lacking 是否删除, as hasNoMarkTable does in the case builder.
            List<string> markC = new List<string>();
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                string pathFieldName = "路径位置";
                string areaFieldName = "区域位置";
                // 路径位置 and 区域位置 are optional per table. Tables without them contribute '' so every
                // union arm keeps the same columns.
                if (!DatabaseHelper.Instance.ExistColumn(Convert.ToString(eventMainTable["事件主表"]), pathFieldName, ref errMsg))
                {
                    sql = sql + ",'' as 路径位置";
                }
                else
                {
                    sql = sql + ",路径位置";
                }
                if (!DatabaseHelper.Instance.ExistColumn(Convert.ToString(eventMainTable["事件主表"]), areaFieldName, ref errMsg))
                {
                    sql = sql + ",'' as 区域位置";
                }
                else
                {
                    sql = sql + ",区域位置";
                }
                if (!DatabaseHelper.Instance.ExistColumn(eventMainTable["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    markC.Add(eventMainTable["事件主表"].ToString());
                }
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                //如果定义到了所属区域那么需要针对所属区域进行筛选
                if (!string.IsNullOrEmpty(area) && summaryCol.Contains("所属区域"))
                {
                    // Area filtering only applies to arms whose 摘要字段 list contains 所属区域 as an
                    // exact entry; other tables ignore area. The value 空 selects rows with a null
                    // or zero-length 所属区域.
                    if (area == "空")
                    {
                        sql = sql + " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    }
                    else
                    {
                        sql = sql + " AND 所属区域='" + SafeValue(area) + "'";
                    }
                }
                // As in the case builder, union all is written only between arms.
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除,事件类型";
            }
            if (markC.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(markC.ToArray(), new[] { "是否删除" }, new[] { "int" }, ref errMsg);
            }
            // The user's stations come back as a comma list; edge commas are removed before
            // splitting.
            string userStation = TelnoDex.FlowMethod.GetUserStationByUserID(userID).Trim(',');
            string str1 = "";
            List<string> strs1 = new List<string>();
            // Each non-blank station becomes a like '%station%' test on 处理站点, and the tests are
            // ORed together. A row matches when its station text contains any of the user's
            // stations as a substring.
            for (int i = 0; i < userStation.Split(',').Length; i++)
            {
                if (!string.IsNullOrWhiteSpace(userStation.Split(',')[i]))
                {
                    strs1.Add("T.处理站点 like '%" + userStation.Split(',')[i] + "%'");
                }
            }
            // The station group is placed into the outer where clause, before any caller-supplied
            // filter is appended.
            str1 = " and (" + string.Join(" or ", strs1.ToArray()) + ")";
            // rea supplies the two relation columns from the configuration table when it has 关联事件,
            // and two empty literals otherwise, so readers of the result can always ask for both
            // names.
            string rea = "'' as 关联事件,'' as 关联字段集";
            if (eventTypeTable.Columns.Contains("关联事件"))
            {
                rea = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // 承办人信息 is built with for xml path('') concatenation over open cases (是否结束 not 1). For
            // each event and flow, handlers are joined with spaces and written as flow： handlers；.
            // Flow A with handlers u1 and u2 gives A： u1 u2；, and several flows follow one
            // another.
            sql = string.Format(@"select T.*
                ,tableNew.承办人信息
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 {2}", rea, sql, str1);
            // State filter against T.事件状态 as a quoted in list.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql = sql + string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SafeValue(eventInfo.Trim());
                // Here the reporter name and department must match eventInfo exactly, while the
                // code and the summary columns are searched with like.
                string summaryCondition = " and (T.事件编号 like '%{0}%' or T.上报人名称 = '{0}' or T.上报人部门 = '{0}'";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    // Summary columns are unqualified; this works because only T carries 摘要
                    // columns in this query.
                    summaryCondition = summaryCondition + " or 摘要" + i + " like '%{0}%'";
                }
                summaryCondition = summaryCondition + ")";
                sql = sql + string.Format(summaryCondition, eventInfo);
            }
            // eventName is a comma list matched against 事件类型, not against 事件名称.
            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + string.Format(" and T.事件类型 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + string.Format(" and T.上报人部门 = '{0}'", SafeValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + string.Format(" and T.上报人名称 = '{0}'", SafeValue(reporter));
            }
            // Each non-blank excluded state adds its own <> condition; blank items from stray
            // commas are skipped.
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                string[] excludeStateArr = excludeStates.Split(',');
                foreach (string excState in excludeStateArr)
                {
                    if (!string.IsNullOrWhiteSpace(excState))
                    {
                        sql = sql + string.Format(" and T.事件状态 <> '{0}'", SafeValue(excState));
                    }
                }
            }
            // Both bounds are exclusive and no day is added, unlike the case and overview
            // builders. A plain date as dateTo therefore excludes everything on that day after
            // midnight.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                // Only a sortFields value of exactly 上报时间 switches the range to report time. A
                // sort list such as 上报时间 desc falls back to 更新时间.
                if (!string.IsNullOrWhiteSpace(sortFields) && sortFields == "上报时间")
                {
                    sql = sql + string.Format(" and T.上报时间 > '{0}' and T.上报时间 < '{1}'", fromTime.ToString(), toTime.ToString());
                }
                else
                {
                    sql = sql + string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", fromTime.ToString(), toTime.ToString());
                }
            }
            // Same deletion test as the other builders, on the union column T.是否删除.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// Repeats GetEventBoxSql's configuration and union steps with export column aliases and
        /// runs the whole result without paging. It then folds the summary columns into one 事件摘要
        /// column, writes the table with Export2Excel and returns that path.
        /// </summary>
        public string ExportEventBoxInfo(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{0}'
                                            ", SafeValue(userID));
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and t3.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventTypeTable.Rows.Count < 1)
            {
                // No configuration returns an empty path string with status 0000.
                return "";
            }
            int maxSummaryNum = 0;
            foreach (DataRow eventRow in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventRow["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            // Columns are renamed here for the sheet headers, 上报人名称 as 上报人 and 更新状态 as 办理情况, so
            // later filters use 上报人.
            sql = @"select 事件名称,事件类型,事件编号,事件状态,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置,是否删除";
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                // No 是否删除 check or insert is made here, so each main table must already have that
                // column for the union to run.
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件名称,事件类型,事件编号,事件状态,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置,是否删除";
            }
            // The station string is used untrimmed, unlike in the event box builder.
            string userStation = TelnoDex.FlowMethod.GetUserStationByUserID(userID);
            // The station test is reversed compared with the list: the user's station string must
            // contain the row's station wrapped in commas. ,S1,S2, matches rows of S1 or S2
            // exactly, while S1,S2 without edge commas matches neither.
            sql = string.Format(@"select 
                T.*,tableNew.承办人信息 as 处理人信息,工单事件配置表.业务类型 
                from ({1}) T join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                 left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and '{2}' like '%,'+T.处理站点+',%'", "", sql, userStation);
            // States are quoted one by one and the trailing comma is trimmed, giving the same in
            // list as the other builders.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] eventStateArr = eventState.Split(',');
                string newState = "";
                foreach (string str in eventStateArr)
                {
                    newState = newState + string.Format("'{0}',", SafeValue(str));
                }
                sql = sql + string.Format(" and T.事件状态 in ({0})", newState.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Matches the reporter through T.上报人, the alias set in the union.
                string summaryCondition = " and (T.事件编号 like '%{0}%' or T.上报人 = '{0}' or T.上报人部门 = '{0}'";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    summaryCondition = summaryCondition + " or 摘要" + i + " like '%{0}%'";
                }
                summaryCondition = summaryCondition + ")";
                sql = sql + string.Format(summaryCondition, SafeValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + string.Format(" and T.事件类型 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + string.Format(" and T.上报人部门 = '{0}'", SafeValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + string.Format(" and T.上报人 = '{0}'", SafeValue(reporter));
            }
            // The deletion filter is added before the date range; and conditions give the same
            // result in any order.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                sql = sql + string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", fromTime.ToString(), toTime.ToString());
            }
            // Any direction other than desc becomes asc and is appended once, after the whole
            // quoted sort list.
            if (direction != "desc")
            {
                direction = "asc";
            }
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                sql = sql + " order by " + QuoteSortFields(sortFields) + " " + direction;
            }
            DataTable eventBoxTab = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // 事件摘要 is added to the result table to hold all summary values of a row, joined by
            // commas.
            eventBoxTab.Columns.Add("事件摘要", typeof(string));
            foreach (DataRow data in eventBoxTab.Rows)
            {
                // Summary names are looked up per row from 业务类型 and 事件名称, here only to know how
                // many 摘要 columns belong to that event.
                string[] summaryFieldNameArr = EventMethod.GetSummaryFieldName(data["业务类型"].ToString(), data["事件名称"].ToString(), "")[0].Split(',');
                for (int j = 0; j < summaryFieldNameArr.Length; j++)
                {
                    // A new 事件摘要 cell starts as DBNull, which concatenates as an empty string, so
                    // the first value gets no prefix.
                    data["事件摘要"] = data["事件摘要"] + data["摘要" + j].ToString() + ",";
                }
                // Commas at both ends are trimmed; inner empty values still leave adjacent commas.
                data["事件摘要"] = data["事件摘要"].ToString().Trim(',');
            }
            // Every 摘要 column up to maxSummaryNum is removed, as are 处理站点 and 业务类型, so the sheet
            // shows only the display columns plus 事件摘要.
            for (int j = 0; j < maxSummaryNum; j++)
            {
                eventBoxTab.Columns.Remove("摘要" + j);
            }
            eventBoxTab.Columns.Remove("处理站点");
            eventBoxTab.Columns.Remove("业务类型");
            // The returned path is whatever Export2Excel answers, and its status and message
            // become this method's outputs.
            string path = Robot.ExportOper.Export2Excel(eventBoxTab, "事件调度箱列表", out statusCode, out errMsg);
            return path;
        }

        #region 将事件调度箱数据按照事件类型分类
        /// <summary>
        /// 按照事件大类导出数据
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Returns a list that is empty on failure and holds one relative .xls path on success.
            statusCode = "0000";
            errMsg = "";
            List<string> pathName = new List<string>();
            //首先是按照取出的数据然后进行事件类型的分类，需要是哪一个类，然后进行输入名称
            string sql = string.Format(@"select distinct t3.* 
                                            from FLOWNODE flowNode 
                                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 
                                            join FLOW_USER_ROLE userRole on purview.机构ID = userRole.机构ID and userRole.用户ID='{0}'
                                            ", SafeValue(userID));
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and t3.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No configuration gives status 0001 and an empty list, rather than the empty string
            // the single-sheet export returns.
            if (eventTypeTable.Rows.Count < 1)
            {
                statusCode = "0001";
                return pathName;
            }
            int maxSummaryNum = 0;
            foreach (DataRow eventRow in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventRow["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            // Same aliased union as ExportEventBoxInfo. The outer select below also keeps 摘要字段, so
            // each sheet can take its headers from it.
            sql = @"select 事件名称,事件类型,事件编号,事件状态,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置,是否删除";
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件名称,事件类型,事件编号,事件状态,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置,是否删除";
            }
            string userStation = TelnoDex.FlowMethod.GetUserStationByUserID(userID);
            // Same station containment test and handler text as ExportEventBoxInfo.
            sql = string.Format(@"select 
                T.*,tableNew.承办人信息 as 处理人信息,工单事件配置表.业务类型,工单事件配置表.摘要字段 
                from ({1}) T join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                 left join 
                (
                    select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                           from 
                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    ) T
                    where 事件编号 = a.事件编号
                    for xml path('')) 承办人信息
                    from 
                    (
	                    (
                    select 事件编号, 流程名称,
	                    (select 承办人 + ' ' from 
		                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable
	                     where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                     for xml path('')) 承办人
                    from
                    (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                    工单流程状态表 t2
			                    join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                where t2.是否结束 != 1) baseTable1
                    where 事件编号 != '' and 流程名称 != ''
                    group by 事件编号,流程名称
                    )
                    ) a
                    group by 事件编号
                ) tableNew on T.事件编号 = tableNew.事件编号
                where 1=1 and '{2}' like '%,'+T.处理站点+',%'", "", sql, userStation);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] eventStateArr = eventState.Split(',');
                string newState = "";
                foreach (string str in eventStateArr)
                {
                    newState = newState + string.Format("'{0}',", SafeValue(str));
                }
                sql = sql + string.Format(" and T.事件状态 in ({0})", newState.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                string summaryCondition = " and (T.事件编号 like '%{0}%' or T.上报人 = '{0}' or T.上报人部门 = '{0}'";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    summaryCondition = summaryCondition + " or 摘要" + i + " like '%{0}%'";
                }
                summaryCondition = summaryCondition + ")";
                sql = sql + string.Format(summaryCondition, SafeValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + string.Format(" and T.事件类型 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + string.Format(" and T.上报人部门 = '{0}'", SafeValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + string.Format(" and T.上报人 = '{0}'", SafeValue(reporter));
            }
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                // The date column is chosen by sortFields as in the event box builder, with both
                // bounds exclusive.
                if (!string.IsNullOrWhiteSpace(sortFields) && sortFields == "上报时间")
                {
                    sql = sql + string.Format(" and T.上报时间 > '{0}' and T.上报时间 < '{1}'", fromTime.ToString(), toTime.ToString());
                }
                else
                {
                    sql = sql + string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", fromTime.ToString(), toTime.ToString());
                }
            }
            if (direction != "desc")
            {
                direction = "asc";
            }
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                sql = sql + " order by " + QuoteSortFields(sortFields) + " " + direction;
            }
            DataTable tmpTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table counts as failure here, again with status 0001 and an empty list.
            if (tmpTable == null)
            {
                statusCode = "0001";
                return pathName;
            }
            //这个是事件类型的集合
            List<string> eventBozTypeList = EventBoxEventType(tmpTable);
            string curPath = "";
            //设置文件名称
            string fileName = Guid.NewGuid().ToString();
            //生成随机的临时文件夹
            string rePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
            // Each call gets a new GUID-named folder two levels above the base directory, so
            // repeated exports never overwrite one another's file.
            curPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + rePath;
            if (!System.IO.Directory.Exists(curPath))
            {
                System.IO.Directory.CreateDirectory(curPath);
            }
            // filePath is the absolute file written. filePathName is the same file relative to
            // that root, with backslashes, and is what callers receive.
            string filePath = curPath + "\\事件调度箱列表.xls";
            string filePathName = rePath + "\\事件调度箱列表.xls";
            // Any exception while building or writing the workbook sets status 13002 with its
            // message, and the list then stays empty.
            try
            {
                // HSSFWorkbook writes the binary .xls format, matching the file extension above.
                HSSFWorkbook workbook = new HSSFWorkbook();
                //创建文档信息
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                // Document and summary information give the file fixed author and company
                // properties plus the creation time.
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                //创建样式
                var cellstyleheaderall = workbook.CreateCellStyle() as HSSFCellStyle;
                // Header font: bold, 12 points.
                var font = workbook.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font.FontName = "宋体";
                font.FontHeightInPoints = 12;

                // cellstyleheaderall is the base style: centered both ways, wrapping, with the
                // header font.
                cellstyleheaderall.Alignment = HorizontalAlignment.Center;
                cellstyleheaderall.VerticalAlignment = VerticalAlignment.Center;
                cellstyleheaderall.WrapText = true;
                cellstyleheaderall.SetFont(font);

                //单元格样式
                var cellstyleheader = cellstyleheaderall;
                var cellstyleheaderLeft = cellstyleheaderall;
                // cellstyleheader and cellstyleheaderLeft are the same object as
                // cellstyleheaderall, so this chained assignment gives that one style thin borders
                // on all four sides.
                cellstyleheaderall.BorderTop = cellstyleheaderLeft.BorderLeft = cellstyleheaderall.BorderBottom = cellstyleheader.BorderRight = BorderStyle.Thin;

                // centerStyle is a left-aligned copy of the base style.
                var centerStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                centerStyle.CloneStyleFrom(cellstyleheaderall);
                centerStyle.Alignment = HorizontalAlignment.Left;

                // Header cells use a copy of the base style with a 25 percent grey fill in the
                // LeastDots pattern.
                var cellheader = workbook.CreateCellStyle() as HSSFCellStyle;
                cellheader.CloneStyleFrom(cellstyleheaderall);
                cellheader.FillForegroundColor = (short)HSSFColor.Grey25Percent.Index;
                cellheader.FillPattern = FillPattern.LeastDots;
                cellheader.FillBackgroundColor = (short)HSSFColor.Grey25Percent.Index;

                var cellNoBorderstyle = workbook.CreateCellStyle() as HSSFCellStyle;
                cellNoBorderstyle.CloneStyleFrom(cellheader);
                var cellNoBorderstyleheader = cellNoBorderstyle;
                var cellNoBorderstyleheaderLeft = cellNoBorderstyle;
                // The aliases point to the same copied object, so this clears all four borders of
                // cellNoBorderstyle.
                cellNoBorderstyle.BorderTop = cellNoBorderstyleheaderLeft.BorderLeft = cellNoBorderstyle.BorderBottom = cellNoBorderstyleheader.BorderRight = BorderStyle.None;

                // Body style: 10-point font, centered, wrapping, thin borders on all sides.
                var cellstyle = workbook.CreateCellStyle() as HSSFCellStyle;
                var fontNew = workbook.CreateFont() as HSSFFont;
                fontNew.FontName = "宋体";
                fontNew.FontHeightInPoints = 10;
                var cellstyleNew = cellstyle;
                var cellstyleNewLeft = cellstyle;
                cellstyle.BorderTop = cellstyleNewLeft.BorderLeft = cellstyle.BorderBottom = cellstyleNew.BorderRight = BorderStyle.Thin;
                cellstyle.WrapText = true;
                cellstyle.Alignment = HorizontalAlignment.Center;
                cellstyle.VerticalAlignment = VerticalAlignment.Center;
                cellstyle.SetFont(fontNew);

                var cellstyleWithoutBorder = workbook.CreateCellStyle() as HSSFCellStyle;
                cellstyleWithoutBorder.CloneStyleFrom(cellstyle);
                var cellstyleWithoutBorderTop = cellstyleWithoutBorder;
                var cellstyleWithoutBorderLeft = cellstyleWithoutBorder;
                // cellstyleWithoutBorder copies the body style and clears all four borders. Every
                // data cell uses it, so only header cells are outlined.
                cellstyleWithoutBorder.BorderTop = cellstyleWithoutBorderLeft.BorderLeft = cellstyleWithoutBorder.BorderBottom = cellstyleWithoutBorderTop.BorderRight = BorderStyle.None;
                // One sheet per distinct 事件类型, named after the type, in order of first appearance
                // in the result.
                for (int i = 0; i < eventBozTypeList.Count; i++)
                {
                    string eventType = eventBozTypeList[i];
                    HSSFSheet worksheet = workbook.CreateSheet(eventType) as HSSFSheet;

                    // rowCursor counts sheet rows: row 0 is the header, and data starts at row 1.
                    int rowCursor = 0;
                    //列标题
                    //第一行首先创建的是序号和事件名称
                    worksheet.CreateRow(rowCursor).CreateCell(0).CellStyle = cellheader;
                    // Columns 0 to 12 have fixed headers in the order of the result columns read
                    // below.
                    worksheet.GetRow(rowCursor).GetCell(0).SetCellValue("序号");
                    // Each merged region spans a single cell, so it does not change the layout.
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 0, 0));

                    worksheet.GetRow(rowCursor).CreateCell(1).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(1).SetCellValue("事件名称");
                    // Width 6000 is in 1/256ths of a character, about 23 characters per column.
                    worksheet.SetColumnWidth(1, 6000);

                    worksheet.GetRow(rowCursor).CreateCell(2).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(2).SetCellValue("事件类型");
                    worksheet.SetColumnWidth(2, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 2, 2));

                    worksheet.GetRow(rowCursor).CreateCell(3).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(3).SetCellValue("事件编号");
                    worksheet.SetColumnWidth(3, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 3, 3));

                    worksheet.GetRow(rowCursor).CreateCell(4).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(4).SetCellValue("事件状态");
                    worksheet.SetColumnWidth(4, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 4, 4));

                    worksheet.GetRow(rowCursor).CreateCell(5).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(5).SetCellValue("上报人");
                    worksheet.SetColumnWidth(5, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 5, 5));

                    worksheet.GetRow(rowCursor).CreateCell(6).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(6).SetCellValue("上报人部门");
                    worksheet.SetColumnWidth(6, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 6, 6));

                    worksheet.GetRow(rowCursor).CreateCell(7).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(7).SetCellValue("上报时间");
                    worksheet.SetColumnWidth(7, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 7, 7));

                    worksheet.GetRow(rowCursor).CreateCell(8).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(8).SetCellValue("更新时间");
                    worksheet.SetColumnWidth(8, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 8, 8));

                    worksheet.GetRow(rowCursor).CreateCell(9).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(9).SetCellValue("办理情况");
                    worksheet.SetColumnWidth(9, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 9, 9));

                    worksheet.GetRow(rowCursor).CreateCell(10).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(10).SetCellValue("坐标位置");
                    worksheet.SetColumnWidth(10, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 10, 10));

                    worksheet.GetRow(rowCursor).CreateCell(11).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(11).SetCellValue("是否删除");
                    worksheet.SetColumnWidth(11, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 11, 11));

                    worksheet.GetRow(rowCursor).CreateCell(12).CellStyle = cellheader;
                    worksheet.GetRow(rowCursor).GetCell(12).SetCellValue("处理人信息");
                    worksheet.SetColumnWidth(12, 6000);
                    worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 12, 12));

                    //通过 摘要字段进行拆分组合列索引生成摘要属性部分
                    List<string> summaryColList = EventBoxSummaryField(tmpTable, eventType);
                    // Summary headers start at column 13 and are the raw entries of that type's
                    // 摘要字段. A list a,b gives headers a and b in columns 13 and 14.
                    for (int j = 0; j < summaryColList.Count; j++)
                    {
                        worksheet.GetRow(rowCursor).CreateCell(13 + j).CellStyle = cellheader;
                        worksheet.GetRow(rowCursor).GetCell(13 + j).SetCellValue(summaryColList[j]);
                        worksheet.SetColumnWidth(13 + j, 6000);
                        worksheet.AddMergedRegion(new CellRangeAddress(rowCursor, rowCursor, 13 + j, 13 + j));
                    }
                    rowCursor++;
                    //至此，第一行标题创建完毕
                    DataTable dataByType = EventBoxTableByType(tmpTable, eventType);
                    // Data rows come from a per-type copy of the result and are numbered from 1 in
                    // column 0.
                    for (int k = 0; k < dataByType.Rows.Count; k++)
                    {
                        //自第二行起开始向里面填充数据
                        worksheet.CreateRow(rowCursor).CreateCell(0).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(0).SetCellValue(k + 1);

                        worksheet.GetRow(rowCursor).CreateCell(1).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(1).SetCellValue(dataByType.Rows[k]["事件名称"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(2).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(2).SetCellValue(dataByType.Rows[k]["事件类型"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(3).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(3).SetCellValue(dataByType.Rows[k]["事件编号"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(4).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(4).SetCellValue(dataByType.Rows[k]["事件状态"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(5).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(5).SetCellValue(dataByType.Rows[k]["上报人"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(6).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(6).SetCellValue(dataByType.Rows[k]["上报人部门"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(7).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(7).SetCellValue(dataByType.Rows[k]["上报时间"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(8).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(8).SetCellValue(dataByType.Rows[k]["更新时间"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(9).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(9).SetCellValue(dataByType.Rows[k]["办理情况"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(10).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(10).SetCellValue(dataByType.Rows[k]["坐标位置"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(11).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(11).SetCellValue(dataByType.Rows[k]["是否删除"].ToString());

                        worksheet.GetRow(rowCursor).CreateCell(12).CellStyle = cellstyleWithoutBorder;
                        worksheet.GetRow(rowCursor).GetCell(12).SetCellValue(dataByType.Rows[k]["处理人信息"].ToString());
                        // Summary values follow the headers: header j reads column 摘要j.
                        for (int m = 0; m < summaryColList.Count; m++)
                        {
                            worksheet.GetRow(rowCursor).CreateCell(13 + m).CellStyle = cellstyleWithoutBorder;
                            worksheet.GetRow(rowCursor).GetCell(13 + m).SetCellValue(dataByType.Rows[k]["摘要" + m].ToString());
                        }
                        rowCursor++;
                    }
                }
                // FileMode.Create replaces any file of the same name, and the path is added only
                // after the write and close succeed.
                FileStream stream = new FileStream(filePath, FileMode.Create);
                workbook.Write(stream);
                stream.Close();
                pathName.Add(filePathName);
            }
            catch (Exception e)
            {
                statusCode = "13002";
                errMsg = e.Message;
            }

            return pathName;
        }

        //首先是获取所有的事件类型
        private static List<string> EventBoxEventType(DataTable eventBoxTab)
        {
            // Reads 事件类型 of every row, blank values included, so rows with an empty type form
            // their own group.
            List<string> eventTypeList = new List<string>();
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                eventTypeList.Add(eventBoxTab.Rows[i]["事件类型"].ToString());
            }
            // Distinct keeps the first occurrence of each value in order, so sheet order follows
            // the query's sort order.
            eventTypeList = eventTypeList.Distinct().ToList();
            return eventTypeList;
        }

        //分析指定SQL语句中所有的事件摘要字段信息  
        /// <summary>
        /// 这个是拿到对应的事件摘要，通过该类型然后
        /// </summary>
        /// <param name="eventBoxTab"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        private static List<string> EventBoxSummaryField(DataTable eventBoxTab, string eventType)
        {
            // The first row of the requested type decides the headers; later rows of the same type
            // are not consulted.
            string summaryStr = "";
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                if (eventBoxTab.Rows[i]["事件类型"].ToString() == eventType)
                {
                    summaryStr = eventBoxTab.Rows[i]["摘要字段"].ToString();
                    break;
                }
            }
            // When no row matches, the empty string splits into one empty entry, giving a single
            // blank summary header.
            return summaryStr.Split(',').ToList();
        }

        /// <summary>
        ///  这个是获取当前里面只有指定的类型的数据集合
        /// </summary>
        /// <param name="eventBoxTab"></param>
        /// <param name="eventType"></param>
        /// <returns></returns>
        private static DataTable EventBoxTableByType(DataTable eventBoxTab, string eventType)
        {
            DataTable newTable = new DataTable();
            // Clone copies only the schema, so the result has the same columns and no rows. The
            // DataTable created just before is replaced by it.
            newTable = eventBoxTab.Clone();
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                if (eventBoxTab.Rows[i]["事件类型"].ToString() == eventType)
                {
                    // ItemArray copies the values, so the source row stays in its own table.
                    newTable.Rows.Add(eventBoxTab.Rows[i].ItemArray);//在新生成的Table里加获得旧的行数据
                }
            }
            return newTable;
        }
        #endregion

        //分页获取事件总览列表
        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sameStation, string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            // Status outputs are set on each return path: the empty-SQL case, the failure case and
            // the success path at the end.
            totalNum = 0;
            // userID matters only together with sameStation, where the value 1 restricts report
            // stations to the user's; configurations are not limited by role here.
            string sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            if (string.IsNullOrEmpty(sql))
            {
                statusCode = "0000";
                errMsg = "";
                return new List<EventItem>();
            }
            // Count of the unpaged query, as in the other list methods.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromIndex = pageSize * (pageNum - 1) + 1;
                int toIndex = pageSize * pageNum + 1;
                // There is no pinning prefix here, unlike the event box; sort fields are only
                // bracket-quoted.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteSortFields(sortFields), fromIndex, toIndex, direction == "desc" ? true : false);
            }
            DataTable eventTab = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (eventTab == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItem> eventItemsList = new List<EventItem>();
            for (int i = 0; i < eventTab.Rows.Count; i++)
            {
                EventItem eventItem = new EventItem();
                eventItem.ID = DBTool.ToInt(eventTab.Rows[i]["ID"]);
                eventItem.EventName = eventTab.Rows[i]["事件名称"].ToString();
                eventItem.EventType = eventTab.Rows[i]["事件类型"].ToString();
                eventItem.EventCode = eventTab.Rows[i]["事件编号"].ToString();
                // IsRelatedCase comes from a separate lookup per row, keyed by the event code.
                eventItem.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(eventItem.EventCode);
                eventItem.EventState = eventTab.Rows[i]["事件状态"].ToString();
                eventItem.ReporterName = eventTab.Rows[i]["上报人名称"].ToString();
                eventItem.ReporterDepart = eventTab.Rows[i]["上报人部门"].ToString();
                eventItem.ReportStation = eventTab.Rows[i]["上报站点"].ToString();
                eventItem.DealStation = eventTab.Rows[i]["处理站点"].ToString();
                eventItem.DealInfo = eventTab.Rows[i]["承办人信息"].ToString();
                eventItem.BizCode = eventTab.Rows[i]["业务编码"].ToString();
                eventItem.BusinessType = eventTab.Rows[i]["业务类型"].ToString();
                eventItem.EventMainTable = eventTab.Rows[i]["事件主表"].ToString();
                eventItem.FieldGroup = eventTab.Rows[i]["字段集"].ToString();
                eventItem.SummaryField = eventTab.Rows[i]["摘要字段"].ToString();
                //添加是否发起和是否上报字段
                eventItem.IsCreate = eventTab.Rows[i]["是否发起"].ToString();
                eventItem.IsReport = eventTab.Rows[i]["是否上报"].ToString();
                eventItem.UpdateState = eventTab.Rows[i]["更新状态"].ToString().Trim(',');
                // 坐标位置 has its edge commas trimmed before the two-part check, so x,y, still counts
                // as valid here while the event box list would blank it.
                eventItem.XY = eventTab.Rows[i]["坐标位置"].ToString().Trim(',');
                if (eventItem.XY.Split(',').Length != 2)
                {
                    eventItem.XY = "";
                }
                eventItem.UpdateTime = DBTool.ToDateString(eventTab.Rows[i]["更新时间"]);
                eventItem.ReportTime = DBTool.ToDateString(eventTab.Rows[i]["上报时间"]);

                eventItem.RelateEvents = DBTool.ToString(eventTab.Rows[i]["关联事件"]);
                eventItem.RelateFields = DBTool.ToString(eventTab.Rows[i]["关联字段集"]);
                // Summary building matches the event box list: one comma per name, blanks kept,
                // edge commas trimmed.
                string[] summaryFieldNameArr = EventMethod.GetSummaryFieldName(eventItem.BusinessType, eventItem.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryFieldNameArr.Length; j++)
                {
                    eventItem.Summary = eventItem.Summary + eventTab.Rows[i]["摘要" + j].ToString() + ",";
                    eventItem.SummaryDetail = eventItem.SummaryDetail + summaryFieldNameArr[j] + "：" + eventTab.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                eventItem.Summary = eventItem.Summary.Trim(',');
                int lastComma = eventItem.SummaryDetail.Trim().LastIndexOf('&');
                if (lastComma >= 0 && eventItem.SummaryDetail.Trim().Substring(lastComma).Length == 6)
                {
                    eventItem.SummaryDetail = eventItem.SummaryDetail.Remove(lastComma).Trim();
                }
                eventItemsList.Add(eventItem);
            }
            statusCode = "0000";
            errMsg = "";
            return eventItemsList;
        }

        //构造获取工单总览列表数据查询语句
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "",
            string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // The deletion-column check below may extend errMsg, which stays local.
            string errMsg = "";
            // Every reportable configuration (是否发起 0 or 2, 是否上报 1) is included, filtered only by
            // sysType; businessType is applied afterwards on the joined rows.
            string sql = @"select t3.* 
                               from 工单事件配置表 t3
                               where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No matching configuration returns an empty string.
            if (eventTypeTable == null || eventTypeTable.Rows.Count == 0)
            {
                return "";
            }
            int maxSummaryNum = 0;
            foreach (DataRow eventMainTable in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventMainTable["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            // Union columns include ID and 事件类型 but not 是否置顶, 路径位置 or 区域位置, unlike the event box
            // builder.
            sql = @"select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,事件类型";
            List<string> hasNoMarkTable = new List<string>();
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                if (!DatabaseHelper.Instance.ExistColumn(eventMainTable["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    hasNoMarkTable.Add(eventMainTable["事件主表"].ToString());
                }
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除,事件类型";
            }
            if (hasNoMarkTable.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(hasNoMarkTable.ToArray(), new[] { "是否删除" }, new[] { "int" }, ref errMsg);
            }
            // rea works as in the event box builder: real relation columns when the configuration
            // table has them, empty literals otherwise.
            string rea = "'' as 关联事件,'' as 关联字段集";
            if (eventTypeTable.Columns.Contains("关联事件"))
            {
                rea = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The computed 事件状态2 turns 待处理 into 处理中 when an open case has handlers; a null handler
            // text falls to the ELSE branch and keeps the stored state. Everything is wrapped as
            // newTable so the filters below can use 事件状态2 and the 摘要 columns directly.
            sql = string.Format(@"
                select * from (
                select
                T.*
                ,dealInfo.承办人信息 
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0}
                ,CASE WHEN (T.事件状态 = '待处理' and dealInfo.承办人信息 != '') THEN '处理中' ELSE T.事件状态 END as 事件状态2 
                from ({1}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
                LEFT JOIN 
                (
                        select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                        from 
                        (
                        select 事件编号, 流程名称,
	                        (select 承办人 + ' ' from 
		                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable
	                            where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                            for xml path('')) 承办人
                        from
                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable1
                        where 事件编号 != '' and 流程名称 != ''
                        group by 事件编号,流程名称
                        ) T
                        where 事件编号 = a.事件编号
                        for xml path('')) 承办人信息
                        from 
                        (
	                        (
                        select 事件编号, 流程名称,
	                        (select 承办人 + ' ' from 
		                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable
	                            where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                            for xml path('')) 承办人
                        from
                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable1
                        where 事件编号 != '' and 流程名称 != ''
                        group by 事件编号,流程名称
                        )
                        ) a
                        group by 事件编号                         
                ) dealInfo on T.事件编号 = dealInfo.事件编号
            ) newTable ", rea, sql);
            sql = sql + " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station is compared exactly and untrimmed here.
                sql = sql + string.Format(" and 处理站点 = '{0}'", SafeValue(station));
            }
            // The own-station filter applies only when sameStation is exactly 1 and a userID is
            // given.
            if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
            {
                var sation = WorkFlowManageOper.GetStation(userID, "", "");
                if (sation.getMe.Count > 0)
                {
                    List<string> stations = new List<string>();
                    // Each of the user's stations becomes a test for ,station, inside 上报站点, and
                    // the tests are ORed together. An empty station list adds no condition at all.
                    sation.getMe.ForEach(s => { stations.Add("上报站点 LIKE '%," + s + ",%'"); });
                    sql = sql + " AND (" + string.Join(" OR ", stations) + ")";
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // businessType is filtered on the joined configuration's 业务类型 as a quoted in list.
                sql = sql + string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // State filters use the computed 事件状态2, so asking for 处理中 also returns rows stored
                // as 待处理 that have handlers.
                sql = sql + string.Format(" and 事件状态2 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SafeValue(eventInfo.Trim());
                // Exact match on reporter name and department, like match on the code and the
                // summaries.
                string summaryCondition = " and (事件编号 like '%{0}%' or 上报人名称 = '{0}' or 上报人部门 = '{0}'";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    summaryCondition = summaryCondition + " or 摘要" + i + " like '%{0}%'";
                }
                summaryCondition = summaryCondition + ")";
                sql = sql + string.Format(summaryCondition, eventInfo);
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                // eventName here is a single 事件类型 compared for equality, not a comma list.
                sql = sql + string.Format(" and 事件类型 = '{0}'", SafeValue(eventName));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + string.Format(" and 上报人部门 = '{0}'", SafeValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + string.Format(" and 上报人名称 = '{0}'", SafeValue(reporter));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                // The end date gains one day and both bounds are exclusive. A plain date as dateTo
                // includes that whole day, up to but not including the next midnight.
                toTime = toTime.AddDays(1);
                sql = sql + string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", fromTime.ToString(), toTime.ToString());
            }
            // Same deletion test as the other builders, applied to newTable.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        //获取不同状态下事件的数量
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // sameStation is empty, so counts are not limited to the user's stations even when the
            // list view is.
            string sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "");
            // GetStateNumBySql gets the full SQL and the state filter; a null or empty answer is
            // returned as error 1004.
            List<EventItemState> stateNum = EventMethod.GetStateNumBySql(sql, eventState);
            if (stateNum == null || stateNum.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return stateNum;
        }

        //导出事件总览列表数据
        public string ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Same configuration selection as GetEventOverviewSql. The union below uses the export
            // aliases 上报人 and 办理情况.
            string sql = @"select t3.* 
                                from 工单事件配置表 t3
                               where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            DataTable eventTypeTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventTypeTable == null || eventTypeTable.Rows.Count == 0)
            {
                // No configuration returns an empty path.
                return "";
            }
            int maxSummaryNum = 0;
            foreach (DataRow eventRow in eventTypeTable.Rows)
            {
                maxSummaryNum = Math.Max(eventRow["摘要字段"].ToString().Split(',').Length, maxSummaryNum);
            }
            // The union carries no ID, and no 是否删除 check or insert is made, so every main table
            // must already have 是否删除.
            sql = @"select 事件名称,事件类型,事件编号,事件状态,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置, 是否删除";
            for (int i = 0; i < eventTypeTable.Rows.Count; i++)
            {
                DataRow eventMainTable = eventTypeTable.Rows[i];
                string[] summaryCol = eventMainTable["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxSummaryNum; j++)
                {
                    if (summaryCol.Length <= j || summaryCol[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        sql = sql + ", cast(" + summaryCol[j] + " as varchar(500)) as 摘要" + j;
                    }
                }
                sql = sql + " from " + eventMainTable["事件主表"].ToString() + " where 事件名称 = '" + eventMainTable["事件名称"].ToString() + "'";
                if (i + 1 >= eventTypeTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件名称,事件类型,事件编号,事件状态,上报人名称 as 上报人,上报人部门,上报时间,处理站点,更新时间,更新状态 as 办理情况,坐标位置, 是否删除";
            }
            string summaryCondition = "";
            for (int i = 0; i < maxSummaryNum; i++)
            {
                // summaryCondition here is a column list, not a filter: width 3 gives 摘要0,摘要1,摘要2,
                // placed into the select so the summary columns pass through newTable.
                summaryCondition = summaryCondition + ",摘要" + i;
            }
            summaryCondition = summaryCondition.TrimStart(',');
            // Unlike the list builder, the computed state keeps the name 事件状态 and maps 待处理 with
            // handlers to 已处理. Filtering and the exported values both see that word.
            sql = string.Format(@"
                select * from (
                select
                T.事件名称,T.事件类型,T.事件编号
                ,CASE WHEN (T.事件状态 = '待处理' and dealInfo.承办人信息 != '') THEN '已处理' ELSE T.事件状态 END as 事件状态
                ,T.上报人,T.上报人部门,T.上报时间,T.处理站点,T.更新时间,T.办理情况,T.坐标位置,T.是否删除
                ,dealInfo.承办人信息 as 处理人信息                
                ,工单事件配置表.业务类型
                ,{0} 
                from ({1}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
                LEFT JOIN 
                (
                                select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                                from 
                        (
                        select 事件编号, 流程名称,
	                        (select 承办人 + ' ' from 
		                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable
	                            where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                            for xml path('')) 承办人
                        from
                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable1
                        where 事件编号 != '' and 流程名称 != ''
                        group by 事件编号,流程名称
                        ) T
                        where 事件编号 = a.事件编号
                        for xml path('')) 承办人信息
                        from 
                        (
	                        (
                        select 事件编号, 流程名称,
	                        (select 承办人 + ' ' from 
		                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable
	                            where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                            for xml path('')) 承办人
                        from
                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 != 1) baseTable1
                        where 事件编号 != '' and 流程名称 != ''
                        group by 事件编号,流程名称
                        )
                        ) a
                        group by 事件编号                         
                ) dealInfo on T.事件编号 = dealInfo.事件编号
            ) newTable ", summaryCondition, sql);
            sql = sql + " where 1=1";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + string.Format(" and 处理站点 = '{0}'", SafeValue(station));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState is matched against the computed state column, not the stored one.
                sql = sql + string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SafeValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Reporter compared through the alias 上报人; code and summaries with like.
                string summaryConditionnew = " and (事件编号 like '%{0}%' or 上报人 = '{0}' or 上报人部门 = '{0}'";
                for (int i = 0; i < maxSummaryNum; i++)
                {
                    summaryConditionnew = summaryConditionnew + " or 摘要" + i + " like '%{0}%'";
                }
                summaryConditionnew = summaryConditionnew + ")";
                sql = sql + string.Format(summaryConditionnew, SafeValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                // Single 事件类型 compared for equality.
                sql = sql + string.Format(" and 事件类型 = '{0}'", SafeValue(eventName));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + string.Format(" and 上报人部门 = '{0}'", SafeValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + string.Format(" and 上报人 = '{0}'", SafeValue(reporter));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                // The date column is 上报时间 only when sortFields is exactly that name. Both bounds
                // are exclusive, with no added day, unlike the overview list.
                if (!string.IsNullOrWhiteSpace(sortFields) && sortFields == "上报时间")
                {
                    sql = sql + string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", fromTime.ToString(), toTime.ToString());

                }
                else
                {
                    sql = sql + string.Format(" and 更新时间 > '{0}' and 更新时间 < '{1}'", fromTime.ToString(), toTime.ToString());

                }
            }
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // Non-desc directions become asc and follow the full sort list.
            if (direction != "desc")
            {
                direction = "asc";
            }
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                sql = sql + " order by " + QuoteSortFields(sortFields) + " " + direction;
            }
            // The export runs unpaged over every matching row.
            DataTable eventOverViewdt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // 事件摘要 collects each row's summary values, as in the event box export.
            eventOverViewdt.Columns.Add("事件摘要", typeof(string));
            foreach (DataRow data in eventOverViewdt.Rows)
            {
                string[] summaryFieldNameArr = EventMethod.GetSummaryFieldName(data["业务类型"].ToString(), data["事件名称"].ToString(), "")[0].Split(',');
                for (int j = 0; j < summaryFieldNameArr.Length; j++)
                {
                    data["事件摘要"] = data["事件摘要"] + data["摘要" + j].ToString() + ",";
                }
                data["事件摘要"] = data["事件摘要"].ToString().Trim(',');
            }
            // All 摘要 columns, 业务类型 and 处理站点 are removed before export; the sheet keeps state,
            // handler text and the combined summary.
            for (int j = 0; j < maxSummaryNum; j++)
            {
                eventOverViewdt.Columns.Remove("摘要" + j);
            }
            eventOverViewdt.Columns.Remove("业务类型");
            eventOverViewdt.Columns.Remove("处理站点");
            // Export2Excel's status and message become this method's outputs.
            string path = Robot.ExportOper.Export2Excel(eventOverViewdt, "事件总览列表", out statusCode, out errMsg);
            return path;
        }
    }
}
