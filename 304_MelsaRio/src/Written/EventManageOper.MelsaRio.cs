/*
 * Adds case and event operations to the partial class EventManageOper. Three members only forward
 * to longer overloads, putting empty strings in the positions those overloads add. The two
 * filtered overviews pass a predicate to OverviewWhere, which loads the whole sorted overview in
 * one call, filters it in memory and then cuts the page, so their totals count only the cases
 * kept. The other members run their queries through DatabaseHelper.Instance with named parameters.
 * They report through statusCode and errMsg: "0000" for success, "1001" for nothing found or
 * refused, "1004" for a failed query. GetProcessInfo builds its ResultData through Answer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Newtonsoft.Json;
using Robot;
using DbPara = Robot.DbPara;

namespace TelnoDex
{
    /// <summary>
    /// The forms of the case and event boxes that 304's service calls (without the filters 302 added
    /// later) and the members it calls that 302 does not hold: the overview by the current handler's
    /// account and by postponement, an event's closing, acceptance and hotline number, a case's
    /// flow, its steps and its order tables' rows.
    /// </summary>
    public partial class EventManageOper
    {
        /// <summary>
        /// Puts an empty string in the two positions the longer overload adds, one right after
        /// eventInfo and one right after sysType, and hands back its list and all three out values
        /// as they come.
        /// </summary>
        public List<EventItem> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType, out int totalNum, out string statusCode, out string errMsg)
        {
            return GetEventBoxWithPaging(pageSize, pageNum, sortFields, direction, userID, businessType, eventState, eventName, eventInfo,
                "", reportDepart, reporter, dateFrom, dateTo, area, sysType, "", out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// Passes four empty strings after flowNodeName. OverviewWhere calls this form, so both
        /// filtered overviews below get these same defaults.
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, out int totalNum, out string statusCode, out string errMsg)
        {
            return GetCaseOverviewBoxWithPaging(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState,
                eventInfo, dateFrom, dateTo, flowName, flowNodeName, "", "", "", "", out totalNum, out statusCode, out errMsg);
        }

        /// <summary>
        /// Adds one empty string after isReaded and returns the longer overload's list and out
        /// values unchanged.
        /// </summary>
        public List<CaseItem> GetCurrentUserDoingBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string eventState,
            string flowName, string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, out int totalNum, out string statusCode, out string errMsg)
        {
            return GetCurrentUserDoingBox(userID, pageSize, pageIndex, sortFields, direction, sysType, businessType, operType, eventState,
                flowName, nodeName, eventInfo, dateFrom, dateTo, isReaded, "", out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The overview of the cases whose step at hand the user of that account (FLOW_USERS.工号) holds.</summary>
        public List<CaseItem> GetCaseOverviewBoxWithPagingForCZ(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string userName, out int totalNum, out string statusCode, out string errMsg)
        {
            // null means no handler filter. The lambda below captures this variable, so the filter
            // sees the value it holds after the lookup.
            string man = null;
            if (!string.IsNullOrWhiteSpace(userName))
            {
                // Looks up the display name for the account, because cases are matched on
                // UnderTakeMan by name, not by the account itself. When userName is blank no query
                // runs and every case passes.
                man = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 名称 from FLOW_USERS where 工号 = @account", new DbPara[] { DbPara.New("account", userName) }));
            }
            // eventType goes in as an empty string; it is the one filter this method does not take
            // from its caller.
            return OverviewWhere(pageSize, pageIndex, sortFields, direction, sysType, "", businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
                c => man == null || c.UnderTakeMan == man, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The overview of the cases with a postponement request (isDelay 1) or without one (0); any other value, all.</summary>
        public List<CaseItem> GetCaseOverviewForDelayBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string isDelay, out int totalNum, out string statusCode, out string errMsg)
        {
            // Example: isDelay "1" keeps only cases whose IsApplyDelay is "1", and "0" keeps only
            // those with "0". null, "" or "2" keep every case.
            return OverviewWhere(pageSize, pageIndex, sortFields, direction, sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName,
                c => (isDelay != "0" && isDelay != "1") || c.IsApplyDelay == isDelay, out totalNum, out statusCode, out errMsg);
        }

        /// <summary>The whole overview in the order asked, the cases kept by the filter, then the page.</summary>
        List<CaseItem> OverviewWhere(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, Func<CaseItem, bool> keep, out int totalNum, out string statusCode, out string errMsg)
        {
            // All three conditions are needed for paging. For example, pageSize 10 with pageIndex
            // 0 is not paged, and the whole filtered list comes back.
            bool paged = pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields);
            // When paged, asks for page 1 with room for 1073741823 rows (int.MaxValue / 2), so the
            // whole ordered set arrives in one call and can be filtered before the page is cut.
            // When not paged it passes 0 and filters whatever comes back.
            List<CaseItem> all = GetCaseOverviewBoxWithPaging(paged ? int.MaxValue / 2 : 0, 1, sortFields, direction, sysType, eventType, businessType, operType, station, eventState,
                eventInfo, dateFrom, dateTo, flowName, flowNodeName, out totalNum, out statusCode, out errMsg);
            // A null list passes straight through, with the status code and error message the
            // overload set.
            if (all == null)
            {
                return null;
            }
            List<CaseItem> kept = all.Where(keep).ToList();
            // Overwrites the overload's total with the count after filtering, so callers page over
            // the kept cases only.
            totalNum = kept.Count;
            // Example: pageSize 10 and pageIndex 3 skip 20 kept cases and take the next 10. A page
            // past the end gives an empty list, while totalNum still holds the full kept count.
            return paged ? kept.Skip(pageSize * (pageIndex - 1)).Take(pageSize).ToList() : kept;
        }

        /// <summary>
        /// 结案: the event's state set (EditEventState, with the operator's name when one is found by
        /// account or name), "" when done, else "error".
        /// </summary>
        public string EventColseInfo(string eventMainTable, string eventCode, string eventState, string opinion, string operateMan, string responsibleMan, out string statusCode, out string errMsg)
        {
            // Matches operateMan against either the account (工号) or the name (名称). A null
            // operateMan becomes "". The lookup runs before the state check, so it also runs for a
            // call that is then rejected.
            string userId = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 用户ID from FLOW_USERS where 工号 = @man or 名称 = @man",
                new DbPara[] { DbPara.New("man", operateMan ?? "") }));
            // A blank state is refused with 1001 before any update, so EditEventState never sees
            // an empty state.
            if (string.IsNullOrWhiteSpace(eventState))
            {
                statusCode = "1001";
                errMsg = "事件状态为空";
                return "error";
            }
            // null eventCode and opinion become "". userId is whatever the lookup above produced,
            // including when no user matched.
            int n = EditEventState(eventMainTable, eventCode ?? "", eventState, opinion ?? "", userId, out statusCode, out errMsg);
            // Any positive count of changed rows counts as done. 0 gives "error", with the status
            // code and message EditEventState set.
            return n > 0 ? "" : "error";
        }

        /// <summary>"" while the event has no work order (its information may change), else why not.</summary>
        public string EventIsAssignInfo(string eventCode, out string statusCode, out string errMsg)
        {
            // These defaults stand for the "" answer, so errMsg is always empty on return.
            statusCode = "0000";
            errMsg = "";
            // top 1 with no order by: if the event has several work orders, the database decides
            // which number is shown.
            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select top 1 工单编号 from 工单流程状态表 where 事件编号 = @eventCode",
                new DbPara[] { DbPara.New("eventCode", eventCode ?? "") }));
            // Example: an event already on a work order gives statusCode 1001 and "事件已受理，工单编号："
            // followed by that order's number.
            if (caseNo != "")
            {
                statusCode = "1001";
                return "事件已受理，工单编号：" + caseNo;
            }
            return "";
        }

        /// <summary>A case's steps: node, undertaker, times and opinion, in order, as JSON.</summary>
        public ResultData<string> GetProcessInfo(string caseNo, out string statusCode, out string errMsg)
        {
            ResultData<string> result = new ResultData<string>();
            // The inner join to FLOWNODE drops any step whose 活动ID has no node row. The left join
            // keeps steps without a matching user, with 承办人 null. Steps come in ID0 order.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select n.节点名称, u.名称 as 承办人, l.承办时间, l.办结时间, l.承办意见 from LANDFLOWGLOB l " +
                "join FLOWNODE n on n.活动ID = l.活动ID left join FLOW_USERS u on u.用户ID = l.承办人ID where l.案件编号 = @caseNo order by l.ID0",
                out errMsg, new DbPara[] { DbPara.New("caseNo", caseNo ?? "") });
            // Answer sets statusCode and fills result. errMsg goes by ref so a query failure can
            // keep the database message after its own prefix.
            Answer(result, dt, "工单无办理记录", out statusCode, ref errMsg);
            return result;
        }

        /// <summary>A case's rows of the tables its flow's nodes fill (工单流程节点配置表.表名), by table, as JSON.</summary>
        public ResultData<string> GetFeedbackInfo(string caseNo, out string statusCode, out string errMsg)
        {
            ResultData<string> result = new ResultData<string>();
            // Collects each distinct table name configured for the case's flow. Null and empty
            // names are left out, so no empty name is ever spliced into the per-table query.
            DataTable tables = DatabaseHelper.Instance.ExecuteDataTable("select distinct c.表名 from 工单流程状态表 s join 工单流程节点配置表 c on c.流程名称 = s.流程名称 " +
                "where s.工单编号 = @caseNo and c.表名 is not null and c.表名 <> ''", out errMsg, new DbPara[] { DbPara.New("caseNo", caseNo ?? "") });
            Dictionary<string, DataTable> rows = new Dictionary<string, DataTable>();
            // A failed name query (null table) is treated as no tables and ends in the 1001 answer
            // below.
            foreach (DataRow t in (tables == null ? new DataRow[0] : tables.Select()))
            {
                string table = t[0].ToString();
                // The table name comes from configuration and is passed through QuoteTableName
                // before splicing; only the case number is a parameter. Each query overwrites
                // errMsg, and both outcomes below then replace it.
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from " + QuoteTableName(table) + " where 工单编号 = @caseNo", out errMsg, new DbPara[] { DbPara.New("caseNo", caseNo) });
                // Tables with no rows for the case, or whose query failed, are left out, so the
                // JSON lists only tables that hold rows.
                if (dt != null && dt.Rows.Count > 0)
                {
                    rows[table] = dt;
                }
            }
            statusCode = "0000";
            // Example: two configured tables, both without rows for the case, give 1001 with
            // "工单无反馈信息" as both errMsg and ResultMessage.
            if (rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = "工单无反馈信息";
                result.ResultMessage = errMsg;
                return result;
            }
            errMsg = "";
            // The whole dictionary becomes one JSON object keyed by table name, each key holding
            // that table's rows. DataList gets exactly one entry.
            result.DataList.Add(JsonConvert.SerializeObject(rows));
            result.Success();
            return result;
        }

        /// <summary>
        /// Turns a query result into the ResultData answer in one of three ways: a failed query, no
        /// rows, or the table as JSON. The caller supplies the no-rows message.
        /// </summary>
        static void Answer(ResultData<string> result, DataTable dt, string none, out string statusCode, ref string errMsg)
        {
            statusCode = "0000";
            if (dt == null)
            {
                statusCode = "1004";
                // The prefix goes in front of the message the query left in errMsg, which is why
                // errMsg is passed by ref.
                errMsg = "查询数据库失败" + errMsg;
            }
            else if (dt.Rows.Count == 0)
            {
                statusCode = "1001";
                errMsg = none;
            }
            else
            {
                // The whole table goes in as a single JSON string, one element per row.
                result.DataList.Add(JsonConvert.SerializeObject(dt));
            }
            // Only the case with rows reaches Success. Both failure kinds share ResultCode -100
            // and differ only in statusCode and message.
            if (statusCode == "0000")
            {
                result.Success();
            }
            else
            {
                result.ResultCode = -100;
                result.ResultMessage = errMsg;
            }
        }

        /// <summary>
        /// "" when the event (in the main table of its type, 工单事件配置表) carries a hotline number, so
        /// that it goes into the hotline flow; else why not.
        /// </summary>
        public string EventIsHotlineInfo(string eventName, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string table = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 事件主表 from 工单事件配置表 where 事件名称 = @eventName",
                new DbPara[] { DbPara.New("eventName", eventName ?? "") }));
            // The main table must exist in configuration and carry a 热线编号 column before the select
            // below is built, so that query never names a missing column. A message from
            // ExistColumn stays in errMsg.
            if (table == "" || !DatabaseHelper.Instance.ExistColumn(table, "热线编号", out errMsg))
            {
                statusCode = "1001";
                return "非热线事件";
            }
            // The table name comes from 工单事件配置表 and is quoted before splicing; only the event code
            // is a parameter.
            string code = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 热线编号 from " + QuoteTableName(table) + " where 事件编号 = @eventCode",
                new DbPara[] { DbPara.New("eventCode", eventCode ?? "") }));
            // A missing row or a blank number gives the same "非热线事件" answer as a table without the
            // column.
            if (string.IsNullOrWhiteSpace(code))
            {
                statusCode = "1001";
                return "非热线事件";
            }
            return "";
        }

        /// <summary>The flow the event's latest work order runs on (工单流程状态表), else the flow asked.</summary>
        public string getTrueFlowInfo(string flowName, string eventCode, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            // The work order with the highest ID is taken as the latest. errMsg carries whatever
            // this query reports.
            string flow = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select top 1 流程名称 from 工单流程状态表 where 事件编号 = @eventCode order by ID desc",
                out errMsg, new DbPara[] { DbPara.New("eventCode", eventCode ?? "") }));
            // An empty result falls back to the flow the caller named. statusCode stays "0000" on
            // every path.
            return flow != "" ? flow : flowName;
        }
    }
}
