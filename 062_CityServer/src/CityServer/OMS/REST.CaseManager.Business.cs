/*
 * Serves the case manager's REST operations for reports, ledger models, curings, equipment ledgers
 * and feedbacks. Each public handler passes a lambda to CaseManagerJob, which gives back the
 * Message. The lambda reads ids or a JSON body, calls Access, and builds a result object holding
 * success and either root or message. Add-or-update handlers choose by ID: above 0 updates,
 * anything else adds and answers the stored object. List handlers compute groupOrder with
 * GroupOrder so a client can sort groups by first appearance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.ServiceModel.Channels;
using System.Xml.Linq;
using CityServer.Lawer;
using CityServer.OMS.CaseManager;
using Newtonsoft.Json.Linq;
using Table = CityServer.OMS.CaseManager.Table;

namespace CityServer.OMS
{
    /// <summary>
    /// The case manager's operations on reports, ledger models, equipment ledgers, curings and
    /// feedbacks (CM_Table_ reports, CM_Ledger_, CM_Business_, CM_Feedback_), handing on to
    /// CaseManager.Access.
    /// </summary>
    public partial class REST
    {
        /// <summary>The group order of each distinct group in the order they come.</summary>
        private static Func<string, int> GroupOrder(IEnumerable<string> groups)
        {
            // Distinct keeps first appearance, so groups A, B, A, C give A 0, B 1 and C 2. A group
            // not in the list gives -1 from IndexOf.
            var list = groups.Distinct().ToList();
            return group => list.IndexOf(group);
        }

        #region 报表

        public Message CM_Table_LoadReports()
        {
            return CaseManagerJob(() =>
            {
                var reports = Access.QueryReports();
                // Groups are numbered in the order QueryReports returns the reports.
                var groupOrder = GroupOrder(reports.Select(r => r.Group));
                var result = new CM_Table_ReportResult { success = true };
                // Each report's filters and views are flattened to their names joined by commas.
                foreach (var report in reports)
                    result.root.Add(new CM_Table_ReportItem
                    {
                        success = true,
                        ID = report.ID,
                        name = report.Name,
                        filterName = string.Join(",", report.Filters.Select(f => f.Name)),
                        viewName = string.Join(",", report.Views.Select(v => v.Name)),
                        exportTmpl = report.ExportTmpl,
                        exportType = report.ExportType,
                        webTmpl = report.WebTmpl,
                        queryDB = report.QueryDB,
                        headerSort = report.HeaderSort,
                        groupName = report.Group,
                        groupOrder = groupOrder(report.Group),
                        order = report.Order,
                    });
                return result;
            });
        }

        /// <summary>The report (vf empty), its filters (vf "f") or its views, the default view first, each followed by its clauses (vf "v").</summary>
        public Message CM_Table_GetReport(string reportId, string vf)
        {
            return CaseManagerJob(() =>
            {
                var report = Access.GetReport(int.Parse(reportId));
                // A missing report answers a message naming the id instead of a report.
                if (report == null)
                    return new BaseResult { message = "报表不存在: " + reportId };
                // vf "f" gives the filters; any value other than "f" and "v" gives the whole
                // report.
                if (vf == "f")
                    return new CM_Table_ReportFilters { success = true, root = report.Filters.ToList() };
                if (vf != "v")
                    return new CM_Result<Report> { success = true, root = report };
                var result = new CM_Table_loadViews { success = true };
                // A null DefaultView is dropped, so the list then starts with the first of Views.
                var views = new[] { report.DefaultView }.Concat(report.Views).Where(v => v != null).ToList();
                // Each view is a row followed by rows for its clauses, all with the view's
                // position as order. A default view with two clauses gives three rows with order
                // "0" before the next view's rows.
                for (int i = 0; i < views.Count; i++)
                {
                    result.root.Add(new CM_Table_ViewItem { order = i.ToString(), Name = views[i].Name, Express = views[i].Express });
                    foreach (var clause in views[i].Clauses)
                        result.root.Add(new CM_Table_ViewItem { order = i.ToString(), Name = clause.Name, FilterName = clause.FilterName, ParamIndex = clause.ParamIndex.ToString(), Express = clause.Express });
                }
                return result;
            });
        }

        /// <summary>The connections of the solution (ConnectionString.xml) that a report can query.</summary>
        public Message CM_Table_GetConnects()
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_PublicClassResult { success = true };
                // The file sits in the solution's folder under the config center.
                string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ConnectionString.xml";
                // Each child element of the root is a connection named by its element name. The
                // "encrypted" element is not one, so it is skipped.
                foreach (var element in XDocument.Load(file).Root.Elements().Where(e => e.Name.LocalName != "encrypted"))
                    result.root.Add(new CM_PublicClassItems { text = element.Name.LocalName, value = element.Name.LocalName });
                return result;
            });
        }

        /// <summary>Adds (filterIndex empty), replaces or, with strFilter empty, removes a filter of the report.</summary>
        public Message CM_Table_OperateFilter(string reportId, string filterIndex, string strFilter)
        {
            return CaseManagerJob(() =>
            {
                var report = Access.GetReport(int.Parse(reportId));
                if (report == null)
                    return new BaseResult { message = "报表不存在: " + reportId };
                // An empty filterIndex becomes -1: nothing is removed and a new filter is
                // appended. Any negative index acts the same.
                int index = string.IsNullOrEmpty(filterIndex) ? -1 : int.Parse(filterIndex);
                // Checked before anything changes, so a bad index leaves the report as it was.
                if (index >= report.Filters.Count)
                    return new BaseResult { message = "条件不存在: " + filterIndex };
                // Removing and then inserting at the same index replaces in place: filters a, b, c
                // with index 1 and a new x give a, x, c. With strFilter empty, only the removal
                // happens.
                if (index >= 0)
                    report.Filters.RemoveAt(index);
                if (!string.IsNullOrEmpty(strFilter))
                {
                    var filter = Newtonsoft.Json.JsonConvert.DeserializeObject<ReportFilter>(strFilter);
                    // The new filter is tied to its report by name.
                    filter.ReportName = report.Name;
                    report.Filters.Insert(index >= 0 ? index : report.Filters.Count, filter);
                }
                // The report is stored even when nothing changed; success is Access.UpdateReport's
                // result.
                return new BaseResult { success = Access.UpdateReport(report) };
            });
        }

        /// <summary>The body: a view (ReportView's JSON); answers it with a clause for each {name} of its expression.</summary>
        public Message CM_Table_ReloadClauses(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var view = ReadJson<ReportView>(requestStream);
                // Nothing is stored; the arranged view goes back to the client.
                view.ArrangeClauses();
                return new CM_Table_ReportView { success = true, root = view };
            });
        }

        /// <summary>The body: a view whose expression changed; clauses its expression no longer names are dropped.</summary>
        public Message CM_Table_ExpressChange(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var view = ReadJson<ReportView>(requestStream);
                // The true argument is the only difference from CM_Table_ReloadClauses; the view
                // is again only returned.
                view.ArrangeClauses(true);
                return new CM_Table_ReportView { success = true, root = view };
            });
        }

        /// <summary>The body: {"Express": ..., "QueryDB": ...}; the expression without its clauses is checked on the report's database.</summary>
        public Message CM_Table_CheckExpress(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var body = ReadJson<JObject>(requestStream);
                // A throwaway view is made only to get PureExpress for the expression. Reaching
                // the next line means CheckSql returned without throwing.
                Access.CheckSql(new ReportView { Express = (string)body["Express"] }.PureExpress, (string)body["QueryDB"]);
                return new BaseResult { success = true };
            });
        }

        /// <summary>
        /// The body: {"QueryDB": ..., "View": a view, "Values": {filter name: value}}. Each clause of the view
        /// whose filter has a value (the value's ParamIndex-th part, parts split at ',') goes into the
        /// expression, its {0} as a parameter; the others are left out. Answers the rows.
        /// </summary>
        public Message CM_Table_Preview(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var body = ReadJson<JObject>(requestStream);
                var view = body["View"].ToObject<ReportView>();
                // A missing or non-object Values counts as no values, so every clause tied to a
                // filter is left out.
                var values = body["Values"] as JObject ?? new JObject();
                string queryDB = (string)body["QueryDB"];
                string express = view.Express;
                var table = new DataTable();
                // An empty QueryDB queries the workflow database; otherwise the named connection
                // from ConnectionStringManager is used.
                using (var conn = new SqlConnection(string.IsNullOrEmpty(queryDB) ? ConnectionStringManager.WorkflowConnectionString : ConnectionStringManager.GetConnString(queryDB)))
                using (var cmd = conn.CreateCommand())
                {
                    foreach (string name in view.NeededClauses)
                    {
                        var clause = view.GetClause(name);
                        string text = "";
                        // The value is looked up by the clause's filter name. A missing clause, or
                        // one without a filter, has none.
                        string value = clause == null || string.IsNullOrEmpty(clause.FilterName) ? null : (string)values[clause.FilterName];
                        // A clause is used when it has no filter or its filter has a value.
                        // Otherwise its placeholder becomes empty.
                        if (clause != null && (string.IsNullOrEmpty(clause.FilterName) || !string.IsNullOrEmpty(value)))
                        {
                            // Named after the parameters added so far, so the first value becomes
                            // @p0 and the next @p1.
                            string parameter = "@p" + cmd.Parameters.Count;
                            text = (clause.Express ?? "").Replace("{0}", parameter);
                            // The part at ParamIndex is taken, clamped to the last part: value
                            // "10,20" gives "20" with ParamIndex 1, and also with ParamIndex 5.
                            if (value != null)
                                Access.AddSqlParameter(cmd, parameter, value.Split(',')[Math.Min(clause.ParamIndex, value.Split(',').Length - 1)]);
                        }
                        // Every needed {name} is replaced, by the clause's text or by nothing.
                        express = express.Replace("{" + name + "}", text);
                    }
                    // Only the fully built expression runs; the parameters carry the filter
                    // values.
                    cmd.CommandText = express;
                    conn.Open();
                    using (var adapter = new SqlDataAdapter(cmd))
                        adapter.Fill(table);
                }
                return new CM_Result<DataTable> { success = true, root = table };
            });
        }

        /// <summary>The body: a report (Report's JSON with its views and filters); ID 0 adds it, another ID replaces that report.</summary>
        public Message CM_Table_OperateReport(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var report = ReadJson<Report>(requestStream);
                // An ID of 0 or below adds and answers the stored report with its new ID. Above 0
                // answers only whether the update succeeded.
                if (report.ID > 0)
                    return new BaseResult { success = Access.UpdateReport(report) };
                return new CM_Result<Report> { success = true, root = Access.AddReport(report) };
            });
        }

        public Message CM_Table_RmoveReport(string reportIDs)
        {
            // ToList runs every removal before All combines the results, so one failure does not
            // stop the rest. No ids gives success, since All is true for an empty list.
            return CaseManagerJob(() => new BaseResult { success = Ids(reportIDs).Select(Access.RemoveReport).ToList().All(removed => removed) });
        }

        #endregion

        #region 台账管理

        public Message CM_Ledger_LoadLedgers()
        {
            return CaseManagerJob(() =>
            {
                // Sorted by Order first, so group numbers follow the first appearance of each type
                // in that order.
                var ledgers = Access.QueryLedgerConfigs().OrderBy(l => l.Order).ToList();
                var groupOrder = GroupOrder(ledgers.Select(l => l.Type));
                var result = new CM_Ledger_LoadLedgers { success = true };
                foreach (var ledger in ledgers)
                    result.root.Add(new CM_Ledger_LoadLedgerItem
                    {
                        ID = ledger.ID,
                        type = ledger.Type,
                        name = ledger.Name,
                        tableName = ledger.TableName,
                        fields = ledger.Fields,
                        addFields = ledger.AddFields,
                        editFields = ledger.EditFields,
                        webFields = ledger.WebFields,
                        mobileFields = ledger.MobileFields,
                        searchFields = ledger.SearchFields,
                        interfaceText = ledger.Interface,
                        groupName = ledger.Type,
                        groupOrder = groupOrder(ledger.Type),
                        order = ledger.Order,
                    });
                return result;
            });
        }

        public Message CM_Ledger_QueryLedgers(int ledgerId)
        {
            return CaseManagerJob(() =>
            {
                var ledger = Access.GetLedgerConfig(ledgerId);
                // A missing ledger model answers a message naming the id.
                if (ledger == null)
                    return new BaseResult { message = "台账不存在: " + ledgerId };
                return new LedgerInfo { success = true, root = ledger };
            });
        }

        /// <summary>The body: a ledger model (LedgerConfig's JSON); ID 0 adds it, another ID updates that one.</summary>
        public Message CM_Ledger_OperateLedger(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var ledger = ReadJson<LedgerConfig>(requestStream);
                // As for reports, an update answers only success, while an add answers the stored
                // model.
                if (ledger.ID > 0)
                    return new BaseResult { success = Access.UpdateLedgerConfig(ledger) };
                return new LedgerInfo { success = true, root = Access.AddLedgerConfig(ledger) };
            });
        }

        public Message CM_Ledger_LoadLedgerTable()
        {
            // The tables that ledger models can use, as Access lists them.
            return CaseManagerJob(() => new LedgerTable { success = true, root = Access.QueryLedgerTableList() });
        }

        public Message CM_Ledger_RmoveLedger(string ledgerId)
        {
            // All removals run before the results are combined, as in CM_Table_RmoveReport.
            return CaseManagerJob(() => new BaseResult { success = Ids(ledgerId).Select(Access.RemoveLedgerConfig).ToList().All(removed => removed) });
        }

        public Message CM_Ledger_ReOrder(string ledgerIds)
        {
            return CaseManagerJob(() =>
            {
                var ids = Ids(ledgerIds).ToList();
                // Each position in the list becomes the order, starting at 1: ids 5, 2, 9 give
                // orders 1, 2, 3.
                for (int i = 0; i < ids.Count; i++)
                {
                    var ledger = Access.GetLedgerConfig(ids[i]);
                    // A missing id stops the loop, and the ledgers before it keep their new order.
                    if (ledger == null)
                        return new BaseResult { message = "台账不存在: " + ids[i] };
                    ledger.Order = i + 1;
                    Access.UpdateLedgerConfig(ledger);
                }
                return new BaseResult { success = true };
            });
        }

        #endregion

        #region 养护

        public Message CM_Business_ReloadCurings()
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Business_CuringsResult { success = true };
                var curings = Access.QueryCurings();
                // Order is the position in QueryCurings' result, not a stored value. Flags go out
                // as text, and AddToSupplyList becomes true when not 0.
                for (int i = 0; i < curings.Count; i++)
                {
                    var c = curings[i];
                    result.root.Add(new CM_Business_CuringsItem
                    {
                        ID = c.ID, Name = c.Name, Code = c.Code, Types = c.Types, RelativeEvents = c.RelativeEvents,
                        LedgerTable = c.LedgerTable, LedgerFields = c.LedgerFields, LedgerListFields = c.LedgerListFields,
                        LedgerAddable = c.LedgerAddable.ToString(), LedgerEditable = c.LedgerEditable.ToString(), LedgerEditableForMobile = c.LedgerEditableForMobile,
                        LedgerFromGis = c.LedgerFromGis.ToString(), LedgerGisLayer = c.LedgerGisLayer, LedgerGisFilter = c.LedgerGisFilter,
                        LedgerGisPatitionable = c.LedgerGisPatitionable.ToString(), TaskTable = c.TaskTable, TaskFields = c.TaskFields,
                        TaskListFields = c.TaskListFields, TaskReviewFields = c.TaskReviewFields, TaskMobileFields = c.TaskMobileFields,
                        TaskAutoDispatch = c.TaskAutoDispatch.ToString(), TaskDelayAllowed = c.TaskDelayAllowed.ToString(), TaskDelayDays = c.TaskDelayDays.ToString(),
                        TaskRollbackable = c.TaskRollbackable.ToString(), TaskCycle = c.TaskCycle.ToString(), TaskRoles = c.TaskRoles,
                        AddToGasStopList = c.AddToGasStopList, AddToSupplyList = c.AddToSupplyList != 0, AddToMaterialList = c.AddToMaterialList,
                        Roles = c.Roles, Order = i, BaseTimeField = c.BaseTimeField,
                    });
                }
                return result;
            });
        }

        public Message CM_Business_QueryCurings(int curingId)
        {
            return CaseManagerJob(() =>
            {
                // The query result is filtered by ID again, so only the exact curing is answered.
                var curing = Access.QueryCurings(curingId).FirstOrDefault(c => c.ID == curingId);
                if (curing == null)
                    return new BaseResult { message = "养护不存在: " + curingId };
                // Its materials are looked up by curing name and attached before answering.
                curing.SelectedMaterial = Access.GetMaterialsByCuring(curing.Name);
                return new CM_Business_QueryCuringsResult { success = true, root = curing };
            });
        }

        public Message CM_Business_RemoveCurings(string curingIds)
        {
            return CaseManagerJob(() => new BaseResult { success = Ids(curingIds).Select(Access.RemoveCuring).ToList().All(removed => removed) });
        }

        public Message CM_Business_LoadLedgerTables()
        {
            // Ledger tables here and task tables in CM_Business_LoadTaskTables come from separate
            // Access lists.
            return CaseManagerJob(() => new CM_Business_TablesResult { success = true, root = Access.QueryLedgerTables() });
        }

        public Message CM_Business_LoadTaskTables()
        {
            return CaseManagerJob(() => new CM_Business_TablesResult { success = true, root = Access.QueryCuringTaskTables() });
        }

        /// <summary>The events that the curing's feedbacks raise must be among its related events: those missing are added and named.</summary>
        public Message CM_Business_CheckRelative(string curingName, string relativeEventText)
        {
            return CaseManagerJob(() =>
            {
                // Suppose the curing's feedbacks raise events A and C, and relativeEventText names
                // A and B. Then C is missing: success is false, selectedEvents becomes A,B,C and
                // relativeEventNames C.
                var selected = Names(relativeEventText);
                var missing = Access.QueryCuringEvents(curingName).Where(e => !selected.Contains(e)).ToList();
                return new CM_Business_CheckRelativeResult
                {
                    success = missing.Count == 0,
                    message = missing.Count == 0 ? "" : "反馈触发的事件未关联: " + string.Join(",", missing),
                    selectedEvents = string.Join(",", selected.Concat(missing)),
                    relativeEventNames = string.Join(",", missing),
                };
            });
        }

        public Message CM_Business_LoadRelativeEvents(string selectedEvents)
        {
            return CaseManagerJob(() =>
            {
                var selected = Names(selectedEvents);
                var events = Access.QueryEventTypes();
                // Groups are numbered by business type in query order. Check marks the events
                // already chosen.
                var groupOrder = GroupOrder(events.Select(e => e.BusinessType));
                var result = new CM_Business_RelativeEventsResult { success = true };
                foreach (var e in events)
                    result.root.Add(new CM_Business_RelativeEventsItem
                    {
                        Name = e.Name, TableName = e.TableName, Code = e.Code, BusinessType = e.BusinessType,
                        Order = e.Order, groupOrder = groupOrder(e.BusinessType), Check = selected.Contains(e.Name),
                    });
                return result;
            });
        }

        /// <summary>The body: a curing (CM_Business_Curing's JSON, ID empty for a new one) with its SelectedMaterial list.</summary>
        public Message CM_Business_AddOrEidtCuring(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var body = ReadJson<JObject>(requestStream);
                // The ID is taken out and parsed on its own, since the body carries it empty for a
                // new curing; the rest binds to Curing.
                string id = (string)body["ID"];
                body.Remove("ID");
                var curing = body.ToObject<Curing>();
                curing.ID = string.IsNullOrEmpty(id) ? 0 : int.Parse(id);
                // An update that fails is answered as a missing curing, and the materials stay
                // unchanged.
                if (curing.ID > 0 && !Access.UpdateCuring(curing))
                    return new BaseResult { message = "养护不存在: " + curing.ID };
                // A new curing takes the ID that AddCuring stored.
                if (curing.ID == 0)
                    curing.ID = Access.AddCuring(curing).ID;
                // Materials are kept by curing name and replaced for both new and changed curings.
                // The answer is the curing's ID.
                Access.UpdateCuringMaterials(curing.Name, curing.SelectedMaterial);
                return new CM_Result<int> { success = true, root = curing.ID };
            });
        }

        public Message CM_Bussiness_GetCuringMaterials()
        {
            // The materials Access lists for curings, answered whole.
            return CaseManagerJob(() => new CuringMaterials { success = true, root = Access.GetCuringMaterials() });
        }

        /// <summary>Whether the ledger table has the equipment (设备类型) and part (部件类型) columns that feedbacks choose from.</summary>
        public Message CM_Business_CheckFeedback(string ledgerTable)
        {
            // success is always true; the two flags say whether each column exists.
            return CaseManagerJob(() => new CM_Result<CM_Feedback_BuinessNameItem>
            {
                success = true,
                root = new CM_Feedback_BuinessNameItem
                {
                    text = ledgerTable,
                    value = ledgerTable,
                    checkEquipment = Access.IsColumnExist(ledgerTable, "设备类型"),
                    checkPart = Access.IsColumnExist(ledgerTable, "部件类型"),
                }
            });
        }

        public Message CM_Business_LoadEquipmentFeedbacks(string curingName)
        {
            // The equipment and filter lists differ only in the last two flags passed to
            // QueryFeedbacks; the curing name is passed to both.
            return CaseManagerJob(() => FeedbackList(Access.QueryFeedbacks(0, curingName, false, true)));
        }

        public Message CM_Business_LoadFilterFeedbacks(string curingName)
        {
            return CaseManagerJob(() => FeedbackList(Access.QueryFeedbacks(0, curingName, true, false)));
        }

        #endregion

        #region 设备台账

        public Message CM_Business_ReloadLedger()
        {
            return CaseManagerJob(() =>
            {
                var ledgers = Access.QueryLedgers();
                var groupOrder = GroupOrder(ledgers.Select(l => l.Type));
                var result = new CM_Business_LedgerResult { success = true };
                // order is the position in QueryLedgers' result; groupOrder numbers types by first
                // appearance.
                for (int i = 0; i < ledgers.Count; i++)
                {
                    var l = ledgers[i];
                    result.root.Add(new CM_Business_LedgerItems
                    {
                        ID = l.ID, Name = l.Name, Type = l.Type, TableName = l.TableName, Parents = l.Parents, Fields = l.Fields,
                        ListFields = l.ListFields, GisLayer = l.GisLayer, GisFilter = l.GisFilter, Level = l.Level,
                        order = i, groupOrder = groupOrder(l.Type),
                    });
                }
                return result;
            });
        }

        public Message CM_Business_QueryLedger(int ledgerId)
        {
            return CaseManagerJob(() =>
            {
                // Filtered by ID again, as for curings.
                var ledger = Access.QueryLedgers(ledgerId).FirstOrDefault(l => l.ID == ledgerId);
                if (ledger == null)
                    return new BaseResult { message = "设备台账不存在: " + ledgerId };
                return new CM_Business_QueryLedgerResult { success = true, root = ledger };
            });
        }

        public Message CM_Business_RemoveLedgers(string ledgerIds)
        {
            return CaseManagerJob(() => new BaseResult { success = Ids(ledgerIds).Select(Access.RemoveLedger).ToList().All(removed => removed) });
        }

        /// <summary>The body: an equipment ledger (Ledger's JSON); ID 0 adds it, another ID updates that one.</summary>
        public Message CM_Business_AddOrEidtLedger(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var ledger = ReadJson<Ledger>(requestStream);
                // IDs above 0 update; anything else adds and answers the stored ledger.
                if (ledger.ID > 0)
                    return new BaseResult { success = Access.UpdateLedger(ledger) };
                return new CM_Business_QueryLedgerResult { success = true, root = Access.AddLedger(ledger) };
            });
        }

        #endregion

        #region 养护反馈

        private static CM_Feedback_LoadFeedbackResult FeedbackList(List<Feedback> feedbacks)
        {
            // Groups are the feedback names, numbered by first appearance.
            var groupOrder = GroupOrder(feedbacks.Select(f => f.Name));
            var result = new CM_Feedback_LoadFeedbackResult { success = true };
            foreach (var fb in feedbacks)
            {
                // Copied through a JObject, so Feedback's properties fill the item's properties of
                // the same names.
                var item = JObject.FromObject(fb).ToObject<CM_Feedback_LoadFeedbackItems>();
                item.groupOrder = groupOrder(fb.Name);
                result.root.Add(item);
            }
            return result;
        }

        /// <summary>The curing named, refused when there is none.</summary>
        private static Curing CuringNamed(string name)
        {
            // Looked up with ID 0 and the name. When none is found, the ArgumentException ends the
            // handler instead of a result.
            var curing = Access.QueryCurings(0, name).FirstOrDefault();
            if (curing == null)
                throw new ArgumentException("养护不存在: " + name);
            return curing;
        }

        /// <summary>A curing as a feedback's business: whether its ledger names equipment and parts and whether it has plan types.</summary>
        private static CM_Feedback_BuinessNameItem BusinessName(Curing curing)
        {
            // checkEquipment and checkPart read the table only when the curing has one.
            // checkTypeCode is set when Types is not empty.
            return new CM_Feedback_BuinessNameItem
            {
                text = curing.Name,
                value = curing.Name,
                checkEquipment = !string.IsNullOrEmpty(curing.LedgerTable) && Access.IsColumnExist(curing.LedgerTable, "设备类型"),
                checkPart = !string.IsNullOrEmpty(curing.LedgerTable) && Access.IsColumnExist(curing.LedgerTable, "部件类型"),
                checkTypeCode = !string.IsNullOrEmpty(curing.Types),
            };
        }

        private static CM_Feedback_LoadFieldNameResult FieldNames(IEnumerable<string> tableNames, string distinctFields)
        {
            // Names in distinctFields are excluded.
            var left = Names(distinctFields);
            var result = new CM_Feedback_LoadFieldNameResult { success = true };
            // Fields of every table come in table order; text is the alias and value the name.
            foreach (var field in tableNames.SelectMany(Access.QueryFields).Where(f => !left.Contains(f.Name)))
                result.root.Add(new CM_Feedback_LoadFieldNameItem { text = field.Alias, value = field.Name });
            return result;
        }

        public Message CM_Feedback_LoadFilterFeedbacks()
        {
            // No curing name is passed here, unlike the handlers under curings.
            return CaseManagerJob(() => FeedbackList(Access.QueryFeedbacks(0, null, true, false)));
        }

        public Message CM_Feedback_LoadEquipmentFeedbacks()
        {
            return CaseManagerJob(() => FeedbackList(Access.QueryFeedbacks(0, null, false, true)));
        }

        public Message CM_Feedback_QueryFeedback(int fbId)
        {
            return CaseManagerJob(() =>
            {
                // Filtered by ID again, so only the exact feedback is answered.
                var fb = Access.QueryFeedbacks(fbId).FirstOrDefault(f => f.ID == fbId);
                if (fb == null)
                    return new BaseResult { message = "反馈不存在: " + fbId };
                return new CM_Feedback_QueryFeedbackResult { success = true, root = fb };
            });
        }

        public Message CM_Feedback_LoadBuinessName()
        {
            return CaseManagerJob(() => new CM_Feedback_LoadBuinessNameResult { success = true, root = Access.QueryCurings().Select(BusinessName).ToList() });
        }

        public Message CM_Feedback_LoadBuinessNameForEquipment()
        {
            // Only curings whose ledger table has the equipment column are kept.
            return CaseManagerJob(() => new CM_Feedback_LoadBuinessNameResult { success = true, root = Access.QueryCurings().Select(BusinessName).Where(b => b.checkEquipment).ToList() });
        }

        public Message CM_Feedback_LoadFeedbackTables()
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Feedback_LoadFeedbackTablesResult { success = true };
                // The alias is shown and the table name is the value.
                foreach (var table in Access.QueryCuringFeedbackTables())
                    result.root.Add(new FeedbackTableItem { text = table.Alias, value = table.Name });
                return result;
            });
        }

        public Message CM_Feedback_LoadFeedbackEvent()
        {
            // Event types are answered whole, unlike CM_Business_LoadRelativeEvents, which adds
            // groups and checks.
            return CaseManagerJob(() => new CM_Feedback_LoadFeedbackEventResult { success = true, root = Access.QueryEventTypes() });
        }

        /// <summary>The fields of the event table that distinctFields (comma-separated) does not name.</summary>
        public Message CM_Feedback_LoadEventFields(string eventTableName, string distinctFields)
        {
            // The single table goes through FieldNames as a one-item list.
            return CaseManagerJob(() => FieldNames(new[] { eventTableName }, distinctFields));
        }

        public Message CM_Feedback_LoadEventAndCaseFields(string tableNames, string distinctFields)
        {
            // tableNames is split by Names, and the fields of all those tables come together.
            return CaseManagerJob(() => FieldNames(Names(tableNames), distinctFields));
        }

        /// <summary>The fields of the curing's ledger table, which a feedback's filter condition is on.</summary>
        public Message CM_Feedback_LoadFilterField(string buinessName)
        {
            // Throws when the curing is missing; no field is excluded.
            return CaseManagerJob(() => FieldNames(new[] { CuringNamed(buinessName).LedgerTable }, null));
        }

        public Message CM_Feedback_LoadEquipment(string buinessName)
        {
            // Equipment types are looked up by the curing's ID.
            return CaseManagerJob(() => new CM_Feedback_LoadEquipment { success = true, root = Access.QueryCuringEquipmentTypes(CuringNamed(buinessName).ID) });
        }

        /// <summary>The part types of every equipment type of the curing's ledger.</summary>
        public Message CM_Feedback_LoadPart(string buinessName)
        {
            return CaseManagerJob(() =>
            {
                // The part types of each equipment type are read, and Distinct keeps a part once
                // when several types share it.
                int id = CuringNamed(buinessName).ID;
                return new CM_Feedback_LoadEquipment
                {
                    success = true,
                    root = Access.QueryCuringEquipmentTypes(id).SelectMany(e => Access.QueryCuringEquipmentPartTypes(id, e)).Distinct().ToList()
                };
            });
        }

        /// <summary>The body: a feedback (Feedback's JSON); ID 0 adds it, another ID updates that one.</summary>
        public Message CM_Feedback_OperateFeedback(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var fb = ReadJson<Feedback>(requestStream);
                // IDs above 0 update; others add and answer the stored feedback.
                if (fb.ID > 0)
                    return new BaseResult { success = Access.UpdateFeedback(fb) };
                return new CM_Feedback_QueryFeedbackResult { success = true, root = Access.AddFeedback(fb) };
            });
        }

        public Message CM_Feedback_RemoveFeedback(string feedbackIDs)
        {
            return CaseManagerJob(() => new BaseResult { success = Ids(feedbackIDs).Select(Access.RemoveFeedback).ToList().All(removed => removed) });
        }

        public Message CM_Feedback_LoadFields(string feedbackTableName)
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Feedback_LoadFields { success = true };
                // Each field's ID, name, group and order go back as Access gives them.
                foreach (var field in Access.QueryFields(feedbackTableName))
                    result.root.Add(new CM_Feedback_FieldsItem { ID = field.ID, fieldName = field.Name, group = field.Group, order = field.Order });
                return result;
            });
        }

        /// <summary>The plan types (计划养护类型, comma-separated) of the curings.</summary>
        public Message CM_Feedback_LoadFeedbackType()
        {
            return CaseManagerJob(() =>
            {
                var result = new CM_Feedback_LoadFeedbackTypeResult { success = true };
                // Every curing's Types is split by Names, and a type shared by curings is kept
                // once.
                foreach (var type in Access.QueryCurings().SelectMany(c => Names(c.Types)).Distinct())
                    result.root.Add(new FeedbackTypeItme { text = type, value = type });
                return result;
            });
        }

        #endregion

        #region 巡检反馈与作业反馈

        public Message CM_Feedback_LoadPatrolFeedbacks()
        {
            // Each patrol feedback is copied into a list item by matching property names through a
            // JObject.
            return CaseManagerJob(() => new CM_Feedback_LoadPatrolFeedbackResult
            {
                success = true,
                root = Access.QueryPatrolFeedbacks().Select(fb => JObject.FromObject(fb).ToObject<CM_Feedback_LoadPatrolFeedbackItem>()).ToList()
            });
        }

        public Message CM_Feedback_QueryPatrolFeedback(int fbId)
        {
            return CaseManagerJob(() =>
            {
                // Filtered by ID again, as for the other single lookups.
                var fb = Access.QueryPatrolFeedbacks(fbId).FirstOrDefault(f => f.ID == fbId);
                if (fb == null)
                    return new BaseResult { message = "巡检反馈不存在: " + fbId };
                return new CM_Feedback_QueryPatrolFeedbackResult { success = true, root = fb };
            });
        }

        /// <summary>The body: a patrol feedback (PatrolFeedback's JSON); ID 0 adds it, another ID updates that one.</summary>
        public Message CM_Feedback_OperatePatrolFeedback(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var fb = ReadJson<PatrolFeedback>(requestStream);
                // IDs above 0 update; others add and answer the stored patrol feedback.
                if (fb.ID > 0)
                    return new BaseResult { success = Access.UpdatePatrolFeedback(fb) };
                return new CM_Feedback_QueryPatrolFeedbackResult { success = true, root = Access.AddPatrolFeedback(fb) };
            });
        }

        public Message CM_Feedback_RemovePatrolFeedback(string patrolFeedbackIDs)
        {
            return CaseManagerJob(() => new BaseResult { success = Ids(patrolFeedbackIDs).Select(Access.RemovePatrolFeedback).ToList().All(removed => removed) });
        }

        /// <summary>patrolOrder: the ids of the patrol feedbacks in their new order.</summary>
        public Message CM_Feedback_ChangPatrolOrder(string patrolOrder)
        {
            return CaseManagerJob(() =>
            {
                var ids = Ids(patrolOrder).ToList();
                // Each id gets its position plus one as order, so ids 7, 3 give 7 order 1 and 3
                // order 2. ToList makes every change run before All.
                return new BaseResult { success = ids.Select((id, i) => Access.ChangPatrolOrder(id, i + 1)).ToList().All(changed => changed) };
            });
        }

        public Message CM_Feedback_LoadJobFeedbacks()
        {
            // Copied into list items through a JObject, as for patrol feedbacks.
            return CaseManagerJob(() => new CM_Feedback_LoadJobFeedbackResult
            {
                success = true,
                root = Access.QueryJobFeedback().Select(fb => JObject.FromObject(fb).ToObject<CM_Feedback_LoadJobFeedbackItem>()).ToList()
            });
        }

        public Message CM_Feedback_QueryJobFeedback(int fbId)
        {
            return CaseManagerJob(() =>
            {
                // Filtered by ID again, so only the exact job feedback is answered.
                var fb = Access.QueryJobFeedback(fbId).FirstOrDefault(f => f.ID == fbId);
                if (fb == null)
                    return new BaseResult { message = "作业反馈不存在: " + fbId };
                return new CM_Feedback_QueryJobFeedbackResult { success = true, root = fb };
            });
        }

        /// <summary>The body: a job feedback (JobFeedback's JSON); ID 0 adds it, another ID updates that one.</summary>
        public Message CM_Feedback_OperateJobFeedback(Stream requestStream)
        {
            return CaseManagerJob(() =>
            {
                var fb = ReadJson<JobFeedback>(requestStream);
                // IDs above 0 update; others add and answer the stored job feedback.
                if (fb.ID > 0)
                    return new BaseResult { success = Access.UpdateJobFeedback(fb) };
                return new CM_Feedback_QueryJobFeedbackResult { success = true, root = Access.AddJobFeedback(fb) };
            });
        }

        public Message CM_Feedback_RemoveJobFeedback(string jobFeedbackIDs)
        {
            // All removals run before the results are combined; no ids gives success.
            return CaseManagerJob(() => new BaseResult { success = Ids(jobFeedbackIDs).Select(Access.RemoveJobFeedback).ToList().All(removed => removed) });
        }

        #endregion
    }
}
