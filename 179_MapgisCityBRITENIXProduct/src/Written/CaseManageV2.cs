/*
 * Serves the second form of the maintenance work orders by building SQL on top of CaseManage's
 * order query and turning the rows into result objects. Each list method starts from OrderSqlV2
 * and adds the user's condition where one applies. Filters then appends the optional filters with
 * their bound parameters, and the text goes either to PageV2 for a page of CaseItemV2 or to States
 * for counts by 处理状态, so a list and its counts are built the same way. The per-order readers share
 * Rows. The delay check, the type tree and DepartUserOper each query their own tables, and the
 * flow moves and several lookups pass straight to CaseManage. Public methods report through
 * statusCode ("0000" on success, "1001" for bad input, "1003" when nothing was updated, "1004" for
 * a failed query) and statusMsg.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Robot;
using CaseInfo = GalroRex.CaseInfo;

namespace MapgisCity_BRITENIX_Product
{
    /// <summary>
    /// The second form of the maintenance work orders (179's CaseManageV2, which no file holds), written from its
    /// callers (179's service, 176's delay review, 101's search conditions) on the orders' tables as CaseManage reads
    /// them: the lists at hand, done and all in CaseItemV2 with their counts by state (处理状态), filtered also by the
    /// reported content (eventClass, 反映内容), the dispatch period (分派时间), the repairers' department and the
    /// state; an order's reports, postponements (CIV_GD_CASEDELAY, checked by VERIFYMAN, VERIFYGROUP, VERIFYTIME) and
    /// returns (CIV_GD_CASEBACK); the report types and contents of the dictionary as a tree; the flow's moves as
    /// CaseManage's. The event checks and the home page counts answer 501 (Written/Pending.cs, README.md 179's row).
    /// </summary>
    public partial class CaseManageV2
    {
        // The order's columns of the second form beside CaseManage's.
        static readonly string OrderSqlV2 = CaseManage.OrderSql.Replace("select c.CASEID,", "select c.CASECODE, c.紧急程度, c.表卡号, c.反映人ID, c.CASEID,");

        /// <summary>
        /// Appends this form's filters to sql in place and returns every parameter the text now
        /// names. Each filter is added only when its input is non-blank or parses, so with all
        /// inputs empty the query is left exactly as CaseManage.Filters leaves it.
        /// </summary>
        static List<DbParam> Filters(ref string sql, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo,
            string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state)
        {
            // The shared filters come first, and CaseManage.Filters takes them in its own argument
            // order, with dispatchMan and isRead before the dates. The names added below
            // (eventClass, dispatchFrom, dispatchTo, depart, state) and the caller's userId must
            // stay distinct from any name CaseManage.Filters binds.
            List<DbParam> ps = CaseManage.Filters(ref sql, activeName, eventType, reportInfo, dispatchMan, isRead, dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(eventClass)) { sql += " and c.反映内容 = @eventClass"; ps.Add(DbParam.New("eventClass", eventClass)); }
            // A dispatch date that is empty or does not parse is skipped silently rather than
            // reported as an error.
            DateTime from, to;
            if (DateTime.TryParse(dispatchDateFrom, out from)) { sql += " and f.分派时间 >= @dispatchFrom"; ps.Add(DbParam.New("dispatchFrom", from)); }
            // The upper bound becomes midnight after the given day, so the whole of the last day
            // is included. For example, day D at 15:00 gives "< D+1 00:00". The lower bound keeps
            // any time of day that was given.
            if (DateTime.TryParse(dispatchDateTo, out to)) { sql += " and f.分派时间 < @dispatchTo"; ps.Add(DbParam.New("dispatchTo", to.Date.AddDays(1))); }
            if (!string.IsNullOrWhiteSpace(depart)) { sql += " and f.维修人员部门 = @depart"; ps.Add(DbParam.New("depart", depart)); }
            if (!string.IsNullOrWhiteSpace(state)) { sql += " and f.处理状态 = @state"; ps.Add(DbParam.New("state", state)); }
            return ps;
        }

        // The user's orders at hand, or done (@userId).
        const string DoingWhere = " and s.承办人ID = @userId";
        /// <summary>
        /// "Done" means the user has a finished step (办结时间 set) in LANDFLOWGLOB and holds no
        /// current step in FLOWDOINGCASE. An order that comes back to the user therefore moves from
        /// this list to the doing list.
        /// </summary>
        const string DoneWhere = " and exists (select 1 from LANDFLOWGLOB l where l.案件编号 = c.CASENO and l.承办人ID = @userId and l.办结时间 is not null)" +
            " and not exists (select 1 from FLOWDOINGCASE d where d.案件编号 = c.CASENO and d.承办人ID = @userId)";

        /// <summary>
        /// Copies by reflection every writable string property of CaseItemV2 that has a same-named
        /// string property on CaseItem, turning null into "". Properties whose names differ are
        /// then set by hand. The reflection lookups run again for every row.
        /// </summary>
        static CaseItemV2 ItemV2(DataRow r)
        {
            CaseItem item = CaseManage.Item(r);
            CaseItemV2 v2 = new CaseItemV2();
            foreach (var p in typeof(CaseItemV2).GetProperties().Where(p => p.CanWrite && p.PropertyType == typeof(string)))
            {
                var from = typeof(CaseItem).GetProperty(p.Name);
                if (from != null && from.PropertyType == typeof(string))
                    p.SetValue(v2, from.GetValue(item) ?? "");
            }
            v2.ReceiveTime = item.Receivetime;
            // These columns exist only because OrderSqlV2 adds them by replacing the literal
            // "select c.CASEID," in CaseManage.OrderSql. If that text ever changes, the Replace
            // matches nothing and these lookups throw.
            v2.CaseCode = DBTool.ToString(r["CASECODE"]);
            v2.EventCode = item.BillCode;
            v2.EmergencyLevel = DBTool.ToString(r["紧急程度"]);
            v2.WaterMeterNo = DBTool.ToString(r["表卡号"]);
            v2.ReportManID = DBTool.ToString(r["反映人ID"]);
            return v2;
        }

        /// <summary>
        /// Counts every matching row first, so totalrcd is the full total whether or not a page is
        /// cut. A page is taken only when pageSize and pageIndex are both positive and sortFields
        /// is given. Otherwise all rows are returned.
        /// </summary>
        static List<CaseItemV2> PageV2(string sql, List<DbParam> ps, int pageIndex, int pageSize, string sortFields, string direction, out int totalrcd, out string statusCode, out string statusMsg)
        {
            totalrcd = DatabaseHelper.Instance.GetRecordCount(sql, out statusMsg, ps.ToArray());
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields goes into the SQL that GetPagedQuerySql2 builds rather than into a
                // DbParam, so only letters, digits, '_', ',' and '.' are accepted.
                // char.IsLetterOrDigit accepts Chinese characters, so "接报时间" passes, while "接报时间
                // desc" fails because of the space. The direction goes through the separate
                // direction argument.
                if (sortFields.Any(ch => !char.IsLetterOrDigit(ch) && ch != '_' && ch != ',' && ch != '.'))
                {
                    statusCode = "1004";
                    statusMsg = "排序字段无效";
                    return null;
                }
                // The filtered query is wrapped as t so the sort names its columns. The bounds are
                // row numbers: for pageIndex 3 and pageSize 10 the call receives 21 and 31.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2("select * from (" + sql + ") t", sortFields, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out statusMsg, ps.ToArray());
            // A null table or any message from the query counts as failure. The message is kept
            // after the fixed prefix.
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "查询工单失败" + statusMsg;
                return null;
            }
            statusCode = "0000";
            return dt.AsEnumerable().Select(ItemV2).ToList();
        }

        /// <summary>
        /// Groups the filtered query by 处理状态, with null and empty merged under "". totalrcd is the
        /// sum of the groups. For example, three rows "处理中" and two null give [("处理中",3),("",2)]
        /// and a total of 5. When a state filter is given, at most one group comes back.
        /// </summary>
        static List<CaseItemState> States(string sql, List<DbParam> ps, out int totalrcd, out string statusCode, out string statusMsg)
        {
            totalrcd = 0;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select isnull(处理状态, '') as 状态, count(*) as 数量 from (" + sql + ") t group by isnull(处理状态, '')", out statusMsg, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "统计工单失败" + statusMsg;
                return null;
            }
            statusCode = "0000";
            List<CaseItemState> states = dt.AsEnumerable().Select(r => new CaseItemState { Status = DBTool.ToString(r["状态"]), Num = DBTool.ToInt(r["数量"]) }).ToList();
            totalrcd = states.Sum(s => s.Num);
            return states;
        }

        /// <summary>The orders whose step the user holds.</summary>
        public List<CaseItemV2> GetMaintenanceDoingCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state, out int totalrcd, out string statusCode, out string statusMsg)
        {
            // DoingWhere is appended before Filters runs, because Filters only adds "and" clauses
            // to the end of the text.
            string sql = OrderSqlV2 + DoingWhere;
            // The department filter is passed empty, so the user's own lists are never narrowed by
            // 维修人员部门.
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, "", isRead, state);
            // Added after Filters because @userId comes from DoingWhere, not from Filters, and is
            // bound as an int via DBTool.ToInt.
            ps.Add(DbParam.New("userId", DBTool.ToInt(userID)));
            return PageV2(sql, ps, pageIndex, pageSize, sortFields, direction, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>
        /// Builds the same text and parameters as the list above, so its counts describe exactly
        /// the orders that list pages through. The two must be changed together.
        /// </summary>
        public List<CaseItemState> GetMaintenanceDoingCaseListState(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state, out int totalrcd, out string statusCode, out string statusMsg)
        {
            string sql = OrderSqlV2 + DoingWhere;
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, "", isRead, state);
            ps.Add(DbParam.New("userId", DBTool.ToInt(userID)));
            return States(sql, ps, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>The orders with a step the user finished and none at hand.</summary>
        public List<CaseItemV2> GetMaintenanceDoneCaseList(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state, out int totalrcd, out string statusCode, out string statusMsg)
        {
            // Same construction as the doing list, with the finished-step condition in place of
            // the current-step one.
            string sql = OrderSqlV2 + DoneWhere;
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, "", isRead, state);
            ps.Add(DbParam.New("userId", DBTool.ToInt(userID)));
            return PageV2(sql, ps, pageIndex, pageSize, sortFields, direction, out totalrcd, out statusCode, out statusMsg);
        }

        public List<CaseItemState> GetMaintenanceDoneCaseListState(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string isRead, string state, out int totalrcd, out string statusCode, out string statusMsg)
        {
            string sql = OrderSqlV2 + DoneWhere;
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, "", isRead, state);
            ps.Add(DbParam.New("userId", DBTool.ToInt(userID)));
            return States(sql, ps, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>All the orders dispatched, of the repairers' department asked.</summary>
        public List<CaseItemV2> GetAllWorkBillInfo(string userID, int pageIndex, int pageSize, string sortFields, string direction, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state, out int totalrcd, out string statusCode, out string statusMsg)
        {
            // No user condition is added, so every order of the base query is visible, and only
            // the filters narrow it, including the department.
            string sql = OrderSqlV2;
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, depart, isRead, state);
            return PageV2(sql, ps, pageIndex, pageSize, sortFields, direction, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>
        /// Counts for GetAllWorkBillInfo, built with the same filters so the two agree.
        /// </summary>
        public List<CaseItemState> GetAllWorkBillInfoState(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state, out int totalrcd, out string statusCode, out string statusMsg)
        {
            string sql = OrderSqlV2;
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, depart, isRead, state);
            return States(sql, ps, out totalrcd, out statusCode, out statusMsg);
        }

        /// <summary>All the orders of the filters as an Excel workbook: its file's path.</summary>
        public string ExportWorkBillInfo(string userID, string activeName, string eventType, string eventClass, string reportInfo, string dateFrom, string dateTo, string dispatchDateFrom, string dispatchDateTo, string dispatchMan, string depart, string isRead, string state, out string statusCode, out string statusMsg)
        {
            string sql = OrderSqlV2;
            var ps = Filters(ref sql, activeName, eventType, eventClass, reportInfo, dateFrom, dateTo, dispatchDateFrom, dispatchDateTo, dispatchMan, depart, isRead, state);
            // Runs the filtered query unpaged, sorted newest report first. Only these columns are
            // exported, each of which must be one that OrderSqlV2 selects. 活动名称 is renamed so the
            // sheet heads it 当前环节.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 工单编号, 发生地址, 反映类别, 反映内容, 紧急程度, 接报时间, 派单员, 分派时间, 维修人员, 维修人员部门, 处理状态, 活动名称 as 当前环节, 承办人 from (" + sql + ") t order by 接报时间 desc",
                out statusMsg, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "查询工单失败" + statusMsg;
                return "";
            }
            // The path and both status values come from Export2Excel.
            return ExportOper.Export2Excel(dt, "工单列表", out statusCode, out statusMsg);
        }

        /// <summary>One order, by its CASEID.</summary>
        public List<CaseItemV2> GetGongDanBaseInfoV2(string CaseID, out string statusCode, out string statusMsg)
        {
            // Swaps the base query's CASENO condition for a CASEID match. This relies on OrderSql
            // containing exactly "c.CASENO is not null and c.CASENO <> ''". Paging is turned off
            // by passing zero sizes and no sort, so every matching row is returned.
            int total;
            return PageV2(OrderSqlV2.Replace("c.CASENO is not null and c.CASENO <> ''", "c.CASEID = @caseId"), new List<DbParam> { DbParam.New("caseId", DBTool.ToInt(CaseID)) },
                0, 0, "", "", out total, out statusCode, out statusMsg);
        }

        /// <summary>
        /// The flow history, dispatcher list and event report below are answered by a fresh
        /// CaseManage, unchanged.
        /// </summary>
        public List<WorkBillProcess> GetWorkBillStateV2(string CaseID, out string statusCode, out string statusMsg)
        {
            return new CaseManage().GetWorkBillState(CaseID, out statusCode, out statusMsg);
        }

        public List<string> GetDisPatchManListV2(string UserID, out string statusCode, out string statusMsg)
        {
            return new CaseManage().GetDisPatchManList(UserID, out statusCode, out statusMsg);
        }

        /// <summary>The repair groups: the repairers' departments of the orders, each once.</summary>
        public List<string> GetDepartmentList(out string statusCode, out string statusMsg)
        {
            // The repair groups are read through CaseManage.GetFeedbackDepartExisted with an empty
            // argument.
            return new CaseManage().GetFeedbackDepartExisted("", out statusCode, out statusMsg);
        }

        /// <summary>The repairers of the orders (of the department asked), each once.</summary>
        public List<string> GetRepairManExistedV2(string UserID, string depart, out string statusCode, out string statusMsg)
        {
            // Reads the distinct non-blank repairers named on the feedback rows, sorted by name.
            string sql = "select distinct 维修人员 from CIV_GD_WX_FEEDBACK where 维修人员 is not null and 维修人员 <> ''";
            // With no department given, the shared CaseManage.Distinct helper runs the plain
            // query. Otherwise the department is bound as @depart.
            if (string.IsNullOrWhiteSpace(depart))
                return CaseManage.Distinct(sql + " order by 维修人员", out statusCode, out statusMsg);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " and 维修人员部门 = @depart order by 维修人员", out statusMsg, DbParam.New("depart", depart));
            // Unlike the list methods, statusMsg here carries only the database message, with no
            // prefix. On failure the result is null rather than empty.
            statusCode = dt == null || !string.IsNullOrEmpty(statusMsg) ? "1004" : "0000";
            return dt == null ? null : dt.AsEnumerable().Select(r => DBTool.ToString(r[0])).ToList();
        }

        public int ReportPatrolEvent(PatrolEvent pEvent, out string statusCode, out string statusMsg)
        {
            return new CaseManage().ReportPatrolEvent(pEvent, out statusCode, out statusMsg);
        }

        static DataTable Rows(string sql, string caseID, out string statusCode, out string statusMsg)
        {
            int id;
            if (!int.TryParse(caseID, out id))
            {
                statusCode = "1001";
                statusMsg = "工单ID无效";
                return null;
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out statusMsg, DbParam.New("caseId", id));
            statusCode = dt == null || !string.IsNullOrEmpty(statusMsg) ? "1004" : "0000";
            return dt;
        }

        /// <summary>An order's reports (到场, 维修, 完工 ...), in their order.</summary>
        public List<CaseReportInfo> GetCaseReportInfoList(string caseID, out string statusCode, out string statusMsg)
        {
            // Ordered by report time, with ID breaking ties between reports of the same time.
            DataTable dt = Rows("select * from CIV_GD_WX_REPORT where CaseID = @caseId order by 上报时间, ID", caseID, out statusCode, out statusMsg);
            return dt == null ? null : dt.AsEnumerable().Select(r => new CaseReportInfo
            {
                ID = DBTool.ToString(r["ID"]), CaseID = DBTool.ToString(r["CaseID"]), TypeName = DBTool.ToString(r["类型名"]),
                OperatorID = DBTool.ToString(r["上报人ID"]), Operator = DBTool.ToString(r["上报人"]), OperatorDepartment = DBTool.ToString(r["上报人部门"]),
                OperateTime = DBTool.ToDateString(r["上报时间"]), Picture = DBTool.ToString(r["照片"]), Recording = DBTool.ToString(r["录音"]), Description = DBTool.ToString(r["描述"])
            }).ToList();
        }

        /// <summary>An order's postponements, the latest first.</summary>
        public List<CaseDelayInfo> GetCaseDelayInfoList(string caseID, out string statusCode, out string statusMsg)
        {
            // Newest application first. Equal times fall back to the higher ID, so the order is
            // stable.
            DataTable dt = Rows("select * from CIV_GD_CASEDELAY where CASEID = @caseId order by APPLYTIME desc, ID desc", caseID, out statusCode, out statusMsg);
            return dt == null ? null : dt.AsEnumerable().Select(r => new CaseDelayInfo
            {
                ID = DBTool.ToString(r["ID"]), CaseID = DBTool.ToString(r["CASEID"]), ApplyMan = DBTool.ToString(r["APPLYMAN"]), ApplyGroup = DBTool.ToString(r["APPLYGROUP"]),
                ApplyTime = DBTool.ToDateString(r["APPLYTIME"]), ApplyFinishTime = DBTool.ToDateString(r["APPLYFINISHTIME"]), VerifyMan = DBTool.ToString(r["VERIFYMAN"]),
                VerifyGroup = DBTool.ToString(r["VERIFYGROUP"]), VerifyTime = DBTool.ToDateString(r["VERIFYTIME"]), State = DBTool.ToString(r["STATE"]), Reason = DBTool.ToString(r["REASON"])
            }).ToList();
        }

        /// <summary>An order's returns, the latest first.</summary>
        public List<CaseBackInfo> GetCaseBackInfoList(string caseID, out string statusCode, out string statusMsg)
        {
            // Newest return first, with ID as the tie-break as for the postponements.
            DataTable dt = Rows("select * from CIV_GD_CASEBACK where CaseID = @caseId order by BACKTIME desc, ID desc", caseID, out statusCode, out statusMsg);
            return dt == null ? null : dt.AsEnumerable().Select(r => new CaseBackInfo
            {
                ID = DBTool.ToString(r["ID"]), CaseID = DBTool.ToString(r["CaseID"]), ActiveName = DBTool.ToString(r["ACTIVENAME"]), BackMan = DBTool.ToString(r["BACKMAN"]),
                BackManDepart = DBTool.ToString(r["BACKMANDEPART"]), BackTime = DBTool.ToDateString(r["BACKTIME"]), Reason = DBTool.ToString(r["REASON"])
            }).ToList();
        }

        /// <summary>The postponements asked, with their orders: of a state (verifyState), a reported type and an order number.</summary>
        public List<CaseDelayVerifyInfo> GetDelayVerifyCaseList(int pIndex, int pSize, string sortFields, string direction, string verifyState, string reportType, string caseCode, out int totalrcd, out string statusCode, out string statusMsg)
        {
            // Joins each postponement to its order's list row. The filters are optional, and the
            // "1 = 1" lets every filter start with "and".
            totalrcd = 0;
            string sql = @"select d.ID, d.CASEID, c.工单编号, c.反映类别, c.反映内容, c.发生地址, d.APPLYMAN, d.APPLYGROUP, d.APPLYTIME, d.APPLYFINISHTIME, d.VERIFYMAN, d.VERIFYGROUP, d.VERIFYTIME, d.STATE, d.REASON
                from CIV_GD_CASEDELAY d join CIV_GD_WX_CASELIST c on c.CASEID = d.CASEID where 1 = 1";
            List<DbParam> ps = new List<DbParam>();
            if (!string.IsNullOrWhiteSpace(verifyState)) { sql += " and d.STATE = @state"; ps.Add(DbParam.New("state", verifyState)); }
            if (!string.IsNullOrWhiteSpace(reportType)) { sql += " and c.反映类别 = @type"; ps.Add(DbParam.New("type", reportType)); }
            // The order number is trimmed and matched anywhere in 工单编号. For example, " 0012 "
            // becomes "%0012%".
            if (!string.IsNullOrWhiteSpace(caseCode)) { sql += " and c.工单编号 like @code"; ps.Add(DbParam.New("code", "%" + caseCode.Trim() + "%")); }
            // Counts before paging, so totalrcd is the full number of matching postponements.
            totalrcd = DatabaseHelper.Instance.GetRecordCount(sql, out statusMsg, ps.ToArray());
            if (pSize > 0 && pIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The sort names columns of the wrapped query t, so a dot is not accepted here.
                // "APPLYTIME,ID" passes, while "d.APPLYTIME" fails with 1004.
                if (sortFields.Any(ch => !char.IsLetterOrDigit(ch) && ch != '_' && ch != ','))
                {
                    statusCode = "1004";
                    statusMsg = "排序字段无效";
                    return null;
                }
                // Same row bounds as PageV2. For example, pIndex 2 and pSize 20 give 21 and 41.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2("select * from (" + sql + ") t", sortFields, pSize * (pIndex - 1) + 1, pSize * pIndex + 1, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out statusMsg, ps.ToArray());
            if (dt == null || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1004";
                statusMsg = "查询延期申请失败" + statusMsg;
                return null;
            }
            statusCode = "0000";
            return dt.AsEnumerable().Select(r => new CaseDelayVerifyInfo
            {
                ID = DBTool.ToString(r["ID"]), CaseID = DBTool.ToString(r["CASEID"]), CaseCode = DBTool.ToString(r["工单编号"]), EventType = DBTool.ToString(r["反映类别"]),
                EventClass = DBTool.ToString(r["反映内容"]), Address = DBTool.ToString(r["发生地址"]), ApplyMan = DBTool.ToString(r["APPLYMAN"]), ApplyGroup = DBTool.ToString(r["APPLYGROUP"]),
                ApplyTime = DBTool.ToDateString(r["APPLYTIME"]), ApplyFinishTime = DBTool.ToDateString(r["APPLYFINISHTIME"]), VerifyMan = DBTool.ToString(r["VERIFYMAN"]),
                VerifyGroup = DBTool.ToString(r["VERIFYGROUP"]), VerifyTime = DBTool.ToDateString(r["VERIFYTIME"]), State = DBTool.ToString(r["STATE"]), Reason = DBTool.ToString(r["REASON"])
            }).ToList();
        }

        /// <summary>A postponement checked (审核通过 or not) by whom, now; when passed, the order's handling is due at the date asked (延期完成时间).</summary>
        public void UpdateDelayVerifyState(string delayID, string state, string verifyMan, string verifyGroup, out string statusCode, out string statusMsg)
        {
            int id;
            // The delay ID must parse as an int and a state must be given; anything else returns
            // 1001 without touching the table.
            if (!int.TryParse(delayID, out id) || string.IsNullOrWhiteSpace(state))
            {
                statusCode = "1001";
                statusMsg = "延期申请或审核状态无效";
                return;
            }
            // VERIFYTIME is taken from the database server's clock through GETDATE(), not from
            // this process. A null checker or group is stored as "".
            int n = DatabaseHelper.Instance.ExecuteNonQuery("update CIV_GD_CASEDELAY set STATE = @state, VERIFYMAN = @man, VERIFYGROUP = @grp, VERIFYTIME = GETDATE() where ID = @id", out statusMsg,
                DbParam.New("state", state), DbParam.New("man", verifyMan ?? ""), DbParam.New("grp", verifyGroup ?? ""), DbParam.New("id", id));
            // No row updated means the delay ID does not exist, which returns 1003.
            if (n < 1 || !string.IsNullOrEmpty(statusMsg))
            {
                statusCode = "1003";
                statusMsg = "延期申请不存在" + statusMsg;
                return;
            }
            // Only the exact text "审核通过" carries the applied finish date onto the order. It is
            // written to every feedback row of that CaseID. Any other state leaves the feedback
            // rows unchanged.
            if (state == "审核通过")
                DatabaseHelper.Instance.ExecuteNonQuery("update CIV_GD_WX_FEEDBACK set 延期完成时间 = (select APPLYFINISHTIME from CIV_GD_CASEDELAY where ID = @id) where CaseID = (select CASEID from CIV_GD_CASEDELAY where ID = @id)",
                    out statusMsg, DbParam.New("id", id));
            statusCode = "0000";
            statusMsg = "";
        }

        /// <summary>
        /// One root, parentName, whose children are the types (the dictionary's children of parentName, e.g. 维修工单上报类型)
        /// with their contents (the children of leafName, e.g. 维修工单上报内容, whose NODENAME is the type's and NODEVALUE the
        /// content), in their order, as 101's FetchSearchCondition reads the first root's children; none without types.
        /// </summary>
        public List<TreeData> GetEventTypeTree(string parentName, string leafName, out string statusCode, out string statusMsg)
        {
            // Selects the children of the dictionary node named @parent, in ORDERID and then ID0
            // order. Both the types and the contents are read with this same query.
            const string Children = "select NODENAME, NODEVALUE from SYSDATADICTIONARY where PARENTID = (select NODEID from SYSDATADICTIONARY where NODENAME = @parent) order by ORDERID, ID0";
            DataTable types = DatabaseHelper.Instance.ExecuteDataTable(Children, out statusMsg, DbParam.New("parent", parentName ?? ""));
            DataTable leaves = DatabaseHelper.Instance.ExecuteDataTable(Children, out statusMsg, DbParam.New("parent", leafName ?? ""));
            // Failure is judged by a null table only. An unknown node name simply yields no rows.
            if (types == null || leaves == null)
            {
                statusCode = "1004";
                statusMsg = "查询事件类型失败" + statusMsg;
                return null;
            }
            statusCode = "0000";
            // With no types, an empty list is returned rather than a root with no children.
            if (types.Rows.Count == 0)
                return new List<TreeData>();
            return new List<TreeData> { new TreeData { Text = parentName, Children = types.AsEnumerable().Select(t => new TreeData
            {
                Text = DBTool.ToString(t["NODENAME"]),
                Children = leaves.AsEnumerable().Where(l => DBTool.ToString(l["NODENAME"]) == DBTool.ToString(t["NODENAME"]))
                    .Select(l => new TreeData { Text = DBTool.ToString(l["NODEVALUE"]) }).ToList()
            }).ToList() } };
        }

        /// <summary>
        /// The flow moves pass the CaseInfo to CaseManage's static methods and return their string
        /// unchanged.
        /// </summary>
        public static string CaseHandOver(CaseInfo caseInfo) => CaseManage.CaseHandOver(caseInfo);
        public static string CaseHandBack(CaseInfo caseInfo) => CaseManage.CaseHandBack(caseInfo);
        public static string CaseFinish(CaseInfo caseInfo) => CaseManage.CaseFinish(caseInfo);
        public static string CaseDrawBack(CaseInfo caseInfo) => CaseManage.CaseDrawBack(caseInfo);
    }

    /// <summary>The patrol departments (FLOW_GROUPS of kind 1) and their users (179's DepartUserOper, which no file holds).</summary>
    public class DepartUserOper
    {
        /// <summary>
        /// Reads the groups of 类型 1, ordered by 编码 and then 机构ID. IsSuccess is set only on success,
        /// and a failure puts the error into Msg.
        /// </summary>
        public DepartListResult GetPatrolDeparts()
        {
            DepartListResult result = new DepartListResult();
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 机构ID, 名称, 类型, 编码 from FLOW_GROUPS where 类型 = 1 order by 编码, 机构ID", out err);
            if (dt == null || !string.IsNullOrEmpty(err))
            {
                result.Msg = "查询部门失败" + err;
                return result;
            }
            result.DepartList = dt.AsEnumerable().Select(r => new DepartmentData { ID = DBTool.ToString(r["机构ID"]), NAME = DBTool.ToString(r["名称"]), TYPE = DBTool.ToString(r["类型"]), CODE = DBTool.ToString(r["编码"]) }).ToList();
            result.IsSuccess = true;
            return result;
        }

        public DepartUserListResult GetPatrolUserListByDepartID(string departID)
        {
            DepartUserListResult result = new DepartUserListResult();
            int id;
            // A department ID that is not an int is refused before querying.
            if (!int.TryParse(departID, out id))
            {
                result.Msg = "部门ID无效";
                return result;
            }
            string err;
            // distinct keeps each user once even when they hold several roles in the same
            // department.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select distinct u.用户ID, u.名称 from FLOW_USERS u join FLOW_USER_ROLE r on r.用户ID = u.用户ID where r.机构ID = @id order by u.用户ID", out err, DbParam.New("id", id));
            if (dt == null || !string.IsNullOrEmpty(err))
            {
                result.Msg = "查询部门人员失败" + err;
                return result;
            }
            // The user ID is converted to an int while the name stays text. IsSuccess is set only
            // after the list is filled.
            result.DepartUserList = dt.AsEnumerable().Select(r => new DepartUser { userID = DBTool.ToInt(r["用户ID"]), userName = DBTool.ToString(r["名称"]) }).ToList();
            result.IsSuccess = true;
            return result;
        }
    }
}
