/*
 * Serves paged, filtered lists of maintenance work orders from one shared joined query, along with
 * single-order lookups, an Excel export, event reporting and moves through the workflow. Each list
 * method takes OrderSql and appends its own condition. Filters (and AllFilters on top of it) then
 * append optional clauses and collect named parameters. Page counts the matches, wraps the query
 * for paging when asked, and hands it to Items, which maps every row through Item. Status comes
 * back through out parameters: "0000" on success, "1004" on a failed query and "1001" or "1003" on
 * rejected input. The flow methods check only the step id before calling the workflow engine, and
 * return its message, or "" when it gives none.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Module;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CaseInfo = GalroRex.CaseInfo;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// The maintenance work orders of the product (179's and 180's CaseManage, which no file holds), written
    /// from their callers on the tables that 179's EventManageOper, 101 and 233 read and write: an order
    /// (CIV_GD_WX_CASELIST, dispatched into the flow when its CASENO names a case) with its handling
    /// (CIV_GD_WX_FEEDBACK), its reports (CIV_GD_WX_REPORT) and its step at hand (FLOWDOINGCASE). The lists
    /// at hand, done and all take the same filters: the node (activeName), the reported type (eventType,
    /// 反映类别), a text in the order (reportInfo), the dispatcher, read or not (isRead 1/0) and the period
    /// received. The flow's moves hand on to the engine (WorkFlowSupport). The timed events and the home
    /// page counts, which name nothing that they read, answer 501 (README.md, 179's row).
    /// </summary>
    public class CaseManage
    {
        /// <summary>
        /// The base query behind every list and lookup. It keeps only live orders (EXIST = 1) that
        /// have a CASENO, so orders not yet in the flow never appear. The feedback and step-at-hand
        /// tables are left-joined, so their columns are null when there is no row. An order with
        /// several steps at hand yields one row per step. GetGongDanBaseInfo replaces the exact
        /// text of the CASENO condition, so that text must not be changed without updating it.
        /// </summary>
        internal const string OrderSql = @"select c.CASEID, c.工单编号, c.CASENO, c.EVENTID, c.EVENTSOURCE, c.信息编号, c.接报时间, c.处理级别, c.反映人, c.反映人部门, c.联系电话, c.手机,
            c.反映类别, c.反映内容, c.发生地址, c.事件描述, c.受理备注, c.坐标, c.图片, c.录音, c.派单员, c.派单员ID, c.用户编号, c.用户电话, c.用户姓名, c.发生时间,
            f.处理状态, f.维修人员, f.维修人员部门, f.阅单时间, f.接单时间, f.修复时间, f.分派时间,
            s.ID0, s.流程名称, s.活动名称, s.活动ID, s.承办人ID, s.承办人, s.承办时间, s.移交方向, s.承办意见
            from CIV_GD_WX_CASELIST c left join CIV_GD_WX_FEEDBACK f on f.CaseID = c.CASEID
            left join FLOWDOINGCASE s on s.案件编号 = c.CASENO
            where c.EXIST = 1 and c.CASENO is not null and c.CASENO <> ''";

        /// <summary>
        /// Appends one "and" clause per filter that was given to the caller's SQL through ref, and
        /// returns the matching named parameters. A blank or unparseable filter adds nothing, so
        /// with every filter empty the query is returned unchanged.
        /// </summary>
        internal static List<DbParam> Filters(ref string sql, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo)
        {
            // Parameters are matched by name, so the order in which they are added does not
            // matter. Callers may add their own afterwards, as long as the names differ.
            List<DbParam> ps = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(activeName)) { sql += " and s.活动名称 = @activeName"; ps.Add(DbParam.New("activeName", activeName)); }
            if (!string.IsNullOrWhiteSpace(eventType)) { sql += " and c.反映类别 = @eventType"; ps.Add(DbParam.New("eventType", eventType)); }
            if (!string.IsNullOrWhiteSpace(reportInfo))
            {
                // A single @info parameter is reused in all four like tests, so the text can match
                // any one of the content, the address, the description or the order number.
                sql += " and (c.反映内容 like @info or c.发生地址 like @info or c.事件描述 like @info or c.工单编号 like @info)";
                // The text is trimmed and wrapped in %, so it matches anywhere in the column. For
                // example, " pipe " becomes "%pipe%".
                ps.Add(DbParam.New("info", "%" + reportInfo.Trim() + "%"));
            }
            if (!string.IsNullOrWhiteSpace(dispatchMan)) { sql += " and c.派单员 = @dispatchMan"; ps.Add(DbParam.New("dispatchMan", dispatchMan)); }
            // Read means the feedback row has a read time. Any value other than "1" or "0",
            // including null, filters on neither.
            if (isRead == "1") sql += " and f.阅单时间 is not null";
            else if (isRead == "0") sql += " and f.阅单时间 is null";
            DateTime from, to;
            // An unparseable dateFrom is skipped without any error, so the period is left open at
            // that end.
            if (DateTime.TryParse(dateFrom, out from)) { sql += " and c.接报时间 >= @dateFrom"; ps.Add(DbParam.New("dateFrom", from)); }
            // The end is moved to midnight after dateTo's day and compared with "<", so the whole
            // of the last day counts. A dateTo at 15:30 on a day admits orders received up to
            // 23:59:59 of that day.
            if (DateTime.TryParse(dateTo, out to)) { sql += " and c.接报时间 < @dateTo"; ps.Add(DbParam.New("dateTo", to.Date.AddDays(1))); }
            return ps;
        }

        /// <summary>
        /// The count is always taken first, over the whole filtered query, so totalrcd is the full
        /// number of matches whatever the page. Paging happens only when pageSize and pageIndex are
        /// both positive and sortFields is given. Otherwise every matching row is returned, as
        /// GetCurrentUserActiveNames relies on by passing zeros.
        /// </summary>
        internal static List<CaseItem> Page(string sql, List<DbParam> ps, int pageIndex, int pageSize, string sortFields, string direction, out int totalrcd, out string statusCode, out string statusMsg)
        {
            totalrcd = DatabaseHelper.Instance.GetRecordCount(sql, out statusMsg, ps.ToArray());
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields is spliced into the SQL as text, so anything beyond letters, digits,
                // '_', ',' and '.' is refused with "1004" before any query runs. totalrcd has
                // already been set by then.
                if (sortFields.Any(ch => !char.IsLetterOrDigit(ch) && ch != '_' && ch != ',' && ch != '.'))
                {
                    statusCode = "1004";
                    statusMsg = "排序字段无效";
                    return null;
                }
                // The filtered query is wrapped as a derived table t so that the sort names can
                // refer to its output columns. For pageIndex 2 and pageSize 10, the bounds passed
                // are 11 and 21. Only the exact value "desc" sorts descending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2("select * from (" + sql + ") t", sortFields, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            }
            return Items(sql, ps, out statusCode, out statusMsg);
        }

        /// <summary>
        /// Runs the query and maps the rows. A non-empty statusMsg counts as failure even when a
        /// table came back, and the helper's message is kept after the Chinese prefix.
        /// </summary>
        static List<CaseItem> Items(string sql, List<DbParam> ps, out string statusCode, out string statusMsg)
        {
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out statusMsg, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "查询工单失败" + statusMsg;
                return null;
            }
            statusCode = "0000";
            return dt.AsEnumerable().Select(Item).ToList();
        }

        /// <summary>
        /// Maps one joined row into a CaseItem. Columns from the left-joined tables may be DBNull,
        /// and the two flags below are derived from that.
        /// </summary>
        internal static CaseItem Item(DataRow r)
        {
            CaseItem item = new CaseItem();
            item.CaseID = DBTool.ToString(r["CASEID"]);
            item.BillCode = DBTool.ToString(r["工单编号"]);
            item.Code = DBTool.ToString(r["信息编号"]);
            item.CaseNO = DBTool.ToString(r["CASENO"]);
            item.EventID = DBTool.ToString(r["EVENTID"]);
            item.EventSource = DBTool.ToString(r["EVENTSOURCE"]);
            item.Receivetime = DBTool.ToDateString(r["接报时间"]);
            item.Level = DBTool.ToString(r["处理级别"]);
            item.ReportMan = DBTool.ToString(r["反映人"]);
            item.ReportGroup = DBTool.ToString(r["反映人部门"]);
            item.ContactTel = DBTool.ToString(r["联系电话"]);
            item.MobilePhone = DBTool.ToString(r["手机"]);
            item.ReportType = DBTool.ToString(r["反映类别"]);
            item.ReportContent = DBTool.ToString(r["反映内容"]);
            item.Address = DBTool.ToString(r["发生地址"]);
            item.Description = DBTool.ToString(r["事件描述"]);
            item.Remark = DBTool.ToString(r["受理备注"]);
            item.Position = DBTool.ToString(r["坐标"]);
            item.Picture = DBTool.ToString(r["图片"]);
            item.Recording = DBTool.ToString(r["录音"]);
            item.DispatchMan = DBTool.ToString(r["派单员"]);
            item.DispatchManID = DBTool.ToString(r["派单员ID"]);
            item.UserCode = DBTool.ToString(r["用户编号"]);
            item.UserTel = DBTool.ToString(r["用户电话"]);
            item.UserTrueName = DBTool.ToString(r["用户姓名"]);
            item.OccurTime = DBTool.ToDateString(r["发生时间"]);
            item.State = DBTool.ToString(r["处理状态"]);
            item.RepairMan = DBTool.ToString(r["维修人员"]);
            item.RepairDepartment = DBTool.ToString(r["维修人员部门"]);
            // IsRead is "1" exactly when the feedback row has a read time. An order with no
            // feedback row counts as unread.
            item.IsRead = r["阅单时间"] == DBNull.Value ? "0" : "1";
            item.ReadTime = DBTool.ToDateString(r["阅单时间"]);
            item.AcceptTime = DBTool.ToDateString(r["接单时间"]);
            item.FinishTime = DBTool.ToDateString(r["修复时间"]);
            item.DispatchTime = DBTool.ToDateString(r["分派时间"]);
            item.ID0 = DBTool.ToString(r["ID0"]);
            item.FlowName = DBTool.ToString(r["流程名称"]);
            item.ActiveName = DBTool.ToString(r["活动名称"]);
            item.ActiveID = DBTool.ToString(r["活动ID"]);
            item.UserID = DBTool.ToString(r["承办人ID"]);
            item.UserName = DBTool.ToString(r["承办人"]);
            item.Direction = DBTool.ToString(r["移交方向"]);
            item.Opinion = DBTool.ToString(r["承办意见"]);
            // IsOver is "1" when no step-at-hand row was joined, that is, when no FLOWDOINGCASE
            // row carries the order's CASENO.
            item.IsOver = r["ID0"] == DBNull.Value ? "1" : "0";
            return item;
        }

        /// <summary>The orders whose step the user holds.</summary>
        public List<CaseItem> GetMaintenanceDoingCaseList(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg)
        {
            return Doing(userid, "", pIndex, pSize, sortFields, direction, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>The orders whose step the user holds, of the repairers' department asked.</summary>
        public List<CaseItem> GetMaintenanceDoingCaseListForValtaza(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg)
        {
            return Doing(userid, "", pIndex, pSize, sortFields, direction, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>
        /// Orders with a step at hand held by userid. The join on FLOWDOINGCASE supplies the step,
        /// so the condition is on s, the step table.
        /// </summary>
        List<CaseItem> Doing(int userid, string depart, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg)
        {
            string sql = OrderSql + " and s.承办人ID = @userId";
            List<DbParam> ps = Filters(ref sql, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo);
            // Added after Filters so that its name cannot clash with a filter parameter. @userId
            // appears in the SQL before the filter clauses, but names, not positions, bind it.
            ps.Add(DbParam.New("userId", userid));
            return Page(sql, ps, pIndex, pSize, sortFields, direction, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>The orders with a step the user finished and no step at hand of the user.</summary>
        public List<CaseItem> GetMaintenanceDoneCaseList(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg)
        {
            return Done(userid, "", pIndex, pSize, sortFields, direction, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>The orders the user finished a step of, repaired by the department asked (feedbackDepart).</summary>
        public List<CaseItem> GetMaintenanceDoneCaseListForValtaza(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string feedbackDepart, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg)
        {
            return Done(userid, feedbackDepart, pIndex, pSize, sortFields, direction, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>
        /// An order counts as done for the user when LANDFLOWGLOB holds a step of theirs with a
        /// finish time, and FLOWDOINGCASE holds none of theirs. An order that came back to the user
        /// is therefore listed under Doing, not here.
        /// </summary>
        List<CaseItem> Done(int userid, string depart, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg)
        {
            string sql = OrderSql + " and exists (select 1 from LANDFLOWGLOB l where l.案件编号 = c.CASENO and l.承办人ID = @userId and l.办结时间 is not null)" +
                " and not exists (select 1 from FLOWDOINGCASE d where d.案件编号 = c.CASENO and d.承办人ID = @userId)";
            List<DbParam> ps = Filters(ref sql, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo);
            // A single @userId serves both subqueries.
            ps.Add(DbParam.New("userId", userid));
            // The department clause tests the left-joined feedback column, so orders without a
            // feedback row are dropped whenever a department is given.
            if (!string.IsNullOrWhiteSpace(depart)) { sql += " and f.维修人员部门 = @depart"; ps.Add(DbParam.New("depart", depart)); }
            return Page(sql, ps, pIndex, pSize, sortFields, direction, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>All the orders dispatched, of the repairers' department (subCenter) and with the order number asked.</summary>
        public List<CaseItem> GetAllWorkBillInfo(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead, out int totalrcd, out string statusCode, out string statusMsg)
        {
            return All(pIndex, pSize, sortFields, direction, activeName, subCenter, workBillCode, dateFrom, dateTo, dispatchMan, isRead, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>All the orders dispatched, of the repairers' department (depart, else subCenter).</summary>
        public List<CaseItem> GetAllWorkBillInfoForValtaza(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead, string depart, out int totalrcd, out string statusCode, out string statusMsg)
        {
            return All(pIndex, pSize, sortFields, direction, activeName, string.IsNullOrWhiteSpace(depart) ? subCenter : depart, workBillCode, dateFrom, dateTo, dispatchMan, isRead, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>
        /// Lists every dispatched order with no user condition. The userid of the public callers is
        /// not passed down.
        /// </summary>
        List<CaseItem> All(int pIndex, int pSize, string sortFields, string direction, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead, out int totalrcd, out string statusCode, out string statusMsg)
        {
            string sql = OrderSql;
            List<DbParam> ps = AllFilters(ref sql, activeName, subCenter, workBillCode, dateFrom, dateTo, dispatchMan, isRead);
            return Page(sql, ps, pIndex, pSize, sortFields, direction, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>
        /// Reuses Filters with eventType and reportInfo blank, so those two filters never apply
        /// here. It then adds an exact test on the repairers' department and a contains match on
        /// the order number.
        /// </summary>
        static List<DbParam> AllFilters(ref string sql, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead)
        {
            List<DbParam> ps = Filters(ref sql, activeName, "", "", dispatchMan, isRead, dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(subCenter)) { sql += " and f.维修人员部门 = @subCenter"; ps.Add(DbParam.New("subCenter", subCenter)); }
            // Like reportInfo, the order number is trimmed and wrapped in %, so "123" matches any
            // order number that contains it.
            if (!string.IsNullOrWhiteSpace(workBillCode)) { sql += " and c.工单编号 like @code"; ps.Add(DbParam.New("code", "%" + workBillCode.Trim() + "%")); }
            return ps;
        }

        /// <summary>All the orders of the filters as an Excel workbook: its file's path.</summary>
        public string ExportWorkBillInfo(int userID, string sortFields, string direction, string activeName, string subCenter, string workBillCode, string dateFrom, string dateTo, string dispatchMan, string isRead, out string statusCode, out string statusMsg)
        {
            // Uses the same filters as the All lists, but without paging or caller sorting, so the
            // workbook holds every match.
            string sql = OrderSql;
            List<DbParam> ps = AllFilters(ref sql, activeName, subCenter, workBillCode, dateFrom, dateTo, dispatchMan, isRead);
            // Picks the columns for the sheet from the filtered query. The node name is renamed
            // 当前环节 to serve as the column header, and rows come newest received first.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 工单编号, 发生地址, 反映类别, 反映内容, 接报时间, 派单员, 维修人员, 维修人员部门, 处理状态, 活动名称 as 当前环节, 承办人 from (" + sql + ") t order by 接报时间 desc",
                out statusMsg, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "查询工单失败" + statusMsg;
                // On a failed query the result is an empty path. On success, the status codes come
                // from the export call itself.
                return "";
            }
            return ExportOper.Export2Excel(dt, "工单列表", out statusCode, out statusMsg);
        }

        /// <summary>One order, by its CASEID.</summary>
        public List<CaseItem> GetGongDanBaseInfo(string CaseID, out string statusCode, out string statusMsg)
        {
            // Swaps the CASENO condition of OrderSql for a CASEID test, so this finds a live order
            // even before it has a CASENO. The result is a list because the step join can give
            // several rows.
            return Items(OrderSql.Replace("c.CASENO is not null and c.CASENO <> ''", "c.CASEID = @caseId"), new List<DbParam> { DbParam.New("caseId", DBTool.ToInt(CaseID)) }, out statusCode, out statusMsg);
        }

        /// <summary>An order's reports (CIV_GD_WX_REPORT), in their order.</summary>
        public List<WorkBillProcess> GetWorkBillState(string CaseID, out string statusCode, out string statusMsg)
        {
            // Sorting by report time and then by ID keeps reports with the same time in a stable
            // order.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select * from CIV_GD_WX_REPORT where CaseID = @caseId order by 上报时间, ID", out statusMsg, DbParam.New("caseId", DBTool.ToInt(CaseID)));
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "查询工单进程失败" + statusMsg;
                return null;
            }
            statusCode = "0000";
            return dt.AsEnumerable().Select(r => new WorkBillProcess
            {
                ID = DBTool.ToString(r["ID"]),
                CaseID = DBTool.ToString(r["CaseID"]),
                WorkBillState = DBTool.ToString(r["类型名"]),
                Time = DBTool.ToDateString(r["上报时间"]),
                Remark = DBTool.ToString(r["描述"]),
                Images = DBTool.ToString(r["照片"]),
                Audios = DBTool.ToString(r["录音"]),
                ReporterName = DBTool.ToString(r["上报人"]),
                ReporterID = DBTool.ToInt(r["上报人ID"]),
                ReporterDept = DBTool.ToString(r["上报人部门"])
            }).ToList();
        }

        /// <summary>The nodes of the user's orders at hand (Doing), done (Done) or all (All), each once, in ActiveName.</summary>
        public List<CaseItem> GetCurrentUserActiveNames(string UserID, string whereType, out string statusCode, out string statusMsg)
        {
            // total is needed only because the list methods require it, and the count is
            // discarded.
            int total;
            int userId = DBTool.ToInt(UserID);
            statusCode = "";
            statusMsg = "";
            // whereType must be exactly "Doing", "Done" or "All", with that casing. All filters
            // are empty and the page arguments are zero, so each list comes back whole and
            // unpaged.
            List<CaseItem> orders = whereType == "Doing" ? Doing(userId, "", 0, 0, "", "", "", "", "", "", "", "", "", out total, out statusCode, out statusMsg)
                : whereType == "Done" ? Done(userId, "", 0, 0, "", "", "", "", "", "", "", "", "", out total, out statusCode, out statusMsg)
                : whereType == "All" ? All(0, 0, "", "", "", "", "", "", "", "", "", out total, out statusCode, out statusMsg)
                : null;
            // An unknown whereType leads here with "1001". A list method that failed also returns
            // null, and its status is then replaced by this message.
            if (orders == null)
            {
                statusCode = "1001";
                statusMsg = "案卷类型应为All、Done或Doing";
                return null;
            }
            // Blank node names, from orders with no step at hand, are dropped. Each remaining name
            // is wrapped in an otherwise empty CaseItem, so only ActiveName is filled.
            return orders.Where(o => o.ActiveName != "").Select(o => o.ActiveName).Distinct().Select(n => new CaseItem { ActiveName = n }).ToList();
        }

        /// <summary>The dispatchers of the orders, each once.</summary>
        public List<string> GetDisPatchManList(string UserID, out string statusCode, out string statusMsg)
        {
            // The dispatchers are taken from live orders only. Blank names are excluded and the
            // list is sorted by name. UserID takes no part in the query.
            return Distinct("select distinct 派单员 from CIV_GD_WX_CASELIST where EXIST = 1 and 派单员 is not null and 派单员 <> '' order by 派单员", out statusCode, out statusMsg);
        }

        /// <summary>The repairers' departments of the orders, each once.</summary>
        public List<string> GetFeedbackDepartExisted(string UserID, out string statusCode, out string statusMsg)
        {
            // The departments are read from every feedback row, with no EXIST test on the order.
            // UserID takes no part in the query.
            return Distinct("select distinct 维修人员部门 from CIV_GD_WX_FEEDBACK where 维修人员部门 is not null and 维修人员部门 <> '' order by 维修人员部门", out statusCode, out statusMsg);
        }

        /// <summary>
        /// Runs a query with no parameters and returns its first column as strings. On failure
        /// statusMsg keeps the helper's message, and the result is null with "1004".
        /// </summary>
        internal static List<string> Distinct(string sql, out string statusCode, out string statusMsg)
        {
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out statusMsg);
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                return null;
            }
            statusCode = "0000";
            return dt.AsEnumerable().Select(r => DBTool.ToString(r[0])).ToList();
        }

        /// <summary>An event reported (CIV_GD_PATROLEVENT), not yet handled: its new ID, 0 when it was not kept.</summary>
        public int ReportPatrolEvent(PatrolEvent pEvent, out string statusCode, out string statusMsg)
        {
            // The event type is the only field that must be present. Without it nothing is written
            // and 0 is returned.
            if (pEvent == null || string.IsNullOrWhiteSpace(pEvent.EventType))
            {
                statusCode = "1001";
                statusMsg = "事件类型为空";
                return 0;
            }
            DateTime time;
            // The insert and SELECT SCOPE_IDENTITY() run in one batch, so the scalar returned is
            // the identity generated by this insert. Null text fields are stored as "", and EXIST
            // is always 1.
            object id = DatabaseHelper.Instance.ExecuteScalar("insert into CIV_GD_PATROLEVENT (EVENTSOURCE,EVENTSTATE,EVENTTYPE,EVENTCLASS,DISTRICTNAME,USERCODE,USERTEL,USERNAME,ADDRESS,DESCRIPTION,IMAGES,AUDIOS," +
                "REPORTERID,REPORTERNAME,REPORTERGROUP,REPORTTIME,POSITION,REASON,EXIST) values (@source,@state,@type,@class,@district,@userCode,@userTel,@userName,@address,@description,@images,@audios," +
                "@reporterId,@reporter,@group,@time,@position,@reason,1);select SCOPE_IDENTITY()", out statusMsg,
                DbParam.New("source", pEvent.EventSource ?? ""), DbParam.New("state", string.IsNullOrWhiteSpace(pEvent.EventState) ? "未处理" : pEvent.EventState),
                DbParam.New("type", pEvent.EventType), DbParam.New("class", pEvent.EventClass ?? ""), DbParam.New("district", pEvent.DistrictName ?? ""),
                DbParam.New("userCode", pEvent.UserCode ?? ""), DbParam.New("userTel", pEvent.UserTel ?? ""), DbParam.New("userName", pEvent.UserName ?? ""),
                DbParam.New("address", pEvent.Address ?? ""), DbParam.New("description", pEvent.Description ?? ""), DbParam.New("images", pEvent.Images ?? ""),
                DbParam.New("audios", pEvent.Audios ?? ""), DbParam.New("reporterId", DBTool.ToInt(pEvent.ReporterID)), DbParam.New("reporter", pEvent.ReporterName ?? ""),
                DbParam.New("group", pEvent.ReporterGroup ?? ""), DbParam.New("time", DateTime.TryParse(pEvent.ReportTime, out time) ? time : DateTime.Now),
                DbParam.New("position", pEvent.Position ?? ""), DbParam.New("reason", pEvent.Reason ?? ""));
            // A missing or unconvertible identity gives 0 or less, reported as "1003". Callers
            // should check the id rather than statusMsg.
            int eventId = DBTool.ToInt(id);
            statusCode = eventId > 0 ? "0000" : "1003";
            return eventId;
        }

        /// <summary>The step handed on to the next node (nextActiveID; none named, the flow's next, as 101's CaseDone and 176's HandOverFinishCase hand on) in the hands of the undertakers named (undertakeman, ids by commas): "" when done.</summary>
        public static string CaseHandOver(CaseInfo caseInfo)
        {
            // Stays 0 when no next node is named. That 0 is passed on, and the engine chooses the
            // flow's next node.
            long next = 0;
            // Rejects a missing case, a step id below 1, or a named next node that is not a
            // number, before the engine is called.
            if (caseInfo == null || caseInfo.stepID < 1 || (!string.IsNullOrEmpty(caseInfo.nextActiveID) && !long.TryParse(caseInfo.nextActiveID, out next)))
            {
                return "工单步骤或下一环节无效";
            }
            // The ids are split on commas without trimming, so "12,15" gives "12" and "15", while
            // "12, 15" keeps the leading space. A blank list passes null.
            string[] men = string.IsNullOrWhiteSpace(caseInfo.undertakeman) ? null : caseInfo.undertakeman.Split(',');
            // A null opinion is sent as "", and a null reply from the engine becomes "", which
            // means success.
            return WorkFlowSupport.WFCaseHandOver(caseInfo.stepID, next, men, caseInfo.direction, caseInfo.opinion ?? "") ?? "";
        }

        /// <summary>The step handed back to the step before it: "" when done.</summary>
        public static string CaseHandBack(CaseInfo caseInfo)
        {
            // Only the step id and the opinion are used. The engine resolves which step lies
            // before this one.
            return caseInfo == null || caseInfo.stepID < 1 ? "工单步骤无效" : WorkFlowSupport.WFCaseHandBack(caseInfo.stepID, caseInfo.opinion ?? "") ?? "";
        }

        /// <summary>The case finished at its step: "" when done.</summary>
        public static string CaseFinish(CaseInfo caseInfo)
        {
            // Nothing beyond the step id is passed, so the opinion and undertakers in caseInfo are
            // ignored here.
            return caseInfo == null || caseInfo.stepID < 1 ? "工单步骤无效" : WorkFlowSupport.WFCaseFinish(caseInfo.stepID) ?? "";
        }

        /// <summary>The step handed on drawn back to its sender: "" when done.</summary>
        public static string CaseDrawBack(CaseInfo caseInfo)
        {
            // Like finishing, this sends only the step id. The engine decides whether the step can
            // still be drawn back.
            return caseInfo == null || caseInfo.stepID < 1 ? "工单步骤无效" : WorkFlowSupport.WFCaseDrawBack(caseInfo.stepID) ?? "";
        }

        /// <summary>Who the step may be handed to: forward (direction 1) to the next node (or the one named), else back.</summary>
        public static TreeNodeSerializable GetHandoverTree(int stepID, int direction, string nextActiveName)
        {
            // Only direction 1 goes forward, and any other value asks for the previous node's
            // users (PRE). A null nextActiveName is sent as "", which leaves the choice of node to
            // the engine.
            return direction == 1 ? WorkFlowSupport.GetForwordStepHandoverToUsers(stepID, nextActiveName ?? "")
                : WorkFlowSupport.GetStepHandoverToUsers(stepID, MelveTec.WorkFlowDotNet.HandoverDirection.PRE);
        }

        public List<MenuInfoReturns> GetHomePageCountInfos(List<HomePage> menuInfos, out string statusCode, out string statusMsg) => throw Pending179.Of();
        public List<CaseItem> GetMaintenanceTimerEventList(int userid, int pIndex, int pSize, string sortFields, string direction, string activeName, string eventType, string reportInfo, string dispatchMan, string isRead, string dateFrom, string dateTo, out int totalrcd, out string statusCode, out string statusMsg) => throw Pending179.Of();
    }
}
