/*
 * Drives the case service over HTTP and checks its XML answers against rows read straight from the
 * database. Each test seeds rows whose text starts with "BP-" and calls the service through Site.
 * It then checks the answers' status codes and lists, and re-reads the tables through
 * WorkflowData. RemoveRows runs after every test and deletes by that "BP-" prefix, so every seeded
 * description, project name or remark must keep it. Rows the prefix cannot reach are removed in
 * each test's own finally block. The flow tests rely on WorkflowData.EnsureFlow or
 * BritenixFlowData.DispatchedOrder to set up a dispatched order first.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 179_MapgisCityBRITENIXProduct's case service (Services/MapgisCity_BRITENIX_Product/REST/CaseManageREST.svc,
    /// answers XML) on the product's tables (schema/179_MapgisCityBRITENIXProduct.sql): the box of reported events,
    /// a work order made from an event and dispatched into WorkflowData's flow (测试流程), the patrol events by
    /// reporter and department, the third-party construction projects and their follow-ups.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BritenixProductTests
    {
        /// <summary>
        /// Base path of every call; each test appends an operation path and query string to it.
        /// </summary>
        const string Svc = "/Services/MapgisCity_BRITENIX_Product/REST/CaseManageREST.svc/";

        /// <summary>
        /// Fetches one operation with GET and parses the whole body as XML, so a non-XML answer
        /// fails the test at parse time.
        /// </summary>
        static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Svc + path));
        }

        /// <summary>
        /// Escapes Chinese text, commas, quotes and semicolons so they reach the service as one
        /// query value.
        /// </summary>
        static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Searches the element itself and then all its descendants by local name only, so
        /// namespaces are ignored. The first match in document order wins, and null comes back when
        /// none exists. On a whole answer this finds the top-level statusCode; on a list item it
        /// finds that item's own field.
        /// </summary>
        static string Field(XElement e, string name)
        {
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        /// <summary>
        /// Takes the first direct child with the given local name, usually getMe or DataList, and
        /// returns its children as the rows. First throws when the answer has no such child, which
        /// fails the test before any assertion runs.
        /// </summary>
        static XElement[] List(XElement answer, string name)
        {
            XElement list = answer.Elements().First(e => e.Name.LocalName == name);
            return list.Elements().ToArray();
        }

        /// <summary>
        /// Inserts one live patrol event (EXIST = 1) reported by UserA's ID under the given
        /// reporter name and group, and returns its ID. The time defaults to now in the "yyyy-MM-dd
        /// HH:mm:ss" form.
        /// </summary>
        static int AddEvent(string state, string description, string group = "BP巡检一组", string reporter = "测试甲", string time = null)
        {
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTSOURCE, EVENTSTATE, EVENTTYPE, EVENTCLASS, ADDRESS, DESCRIPTION, REPORTERID, REPORTERNAME, REPORTERGROUP, REPORTTIME, EXIST) " +
                "VALUES (N'巡线上报', @p0, N'漏水', N'明漏', N'BP路1号', @p1, @p2, @p3, @p4, @p5, 1)", state, description, WorkflowData.UserA, reporter, group, time ?? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // The new ID is found again by description with MAX, so descriptions must be unique
            // within a test; a repeated one returns the newest row.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = @p0", description));
        }

        /// <summary>
        /// Runs after every test, even a failed one, so seeded rows never leak into the next test.
        /// </summary>
        [TearDown]
        public void RemoveRows()
        {
            // Called first, before any of the table deletes below.
            BritenixFlowData.Remove("BP-");
            WorkflowData.Execute("DELETE FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION LIKE 'BP-%'");
            // Feedback and doing-case rows are found through the case list's description. They
            // must go before the case-list rows, or the subqueries would match nothing and leave
            // them behind.
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_FEEDBACK WHERE CaseID IN (SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE 事件描述 LIKE 'BP-%')");
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE 事件描述 LIKE 'BP-%')");
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_CASELIST WHERE 事件描述 LIKE 'BP-%'");
            // Follow-ups are removed by their remark, before the projects they point to.
            WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTUCTION_FOLLOW WHERE 备注 LIKE 'BP-%'");
            WorkflowData.Execute("DELETE FROM CIV_THREEPART_CONSTRUCTION WHERE 工程名称 LIKE 'BP-%'");
        }

        /// <summary>
        /// Covers the event box's state filter, state edits, read marks, export, soft delete and
        /// refused input.
        /// </summary>
        [Test]
        public void TheEventBoxListsTheLiveEventsOfTheStatesAskedAndKeepsTheirStateAndReading()
        {
            int open = AddEvent("未处理", "BP-open");
            int given = AddEvent("已分派", "BP-given");
            AddEvent("已处理", "BP-done");
            // A fourth event in a listed state is switched off with EXIST = 0, so the box must
            // skip removed events even when their state matches.
            int removed = AddEvent("未处理", "BP-removed");
            WorkflowData.Execute("UPDATE CIV_GD_PATROLEVENT SET EXIST = 0 WHERE ID = @p0", removed);

            // eventState takes a comma list, here two states. eventInfo=BP- narrows the box to
            // this test's rows, and sorting by ID ascending fixes the expected order.
            XElement box = Get("EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&eventState=" + Q("未处理,已分派") + "&eventType=&eventInfo=BP-&eventDepart=&dateFrom=&dateTo=");
            Assert.That(Field(box, "statusCode"), Is.EqualTo("0000"), box.ToString());
            // The done event and the removed event are both left out, which leaves exactly two
            // rows in insert order.
            Assert.That(List(box, "getMe").Select(e => Field(e, "Description")), Is.EqualTo(new[] { "BP-open", "BP-given" }));
            Assert.That(Field(box, "totalRcdNum"), Is.EqualTo("2"));

            // The opinion given with a state change is stored in the event's REASON column.
            Assert.That(Field(Get("EventManage/EditEventState?eventID=" + given + "&eventState=" + Q("已处理") + "&opinion=" + Q("已修复")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT REASON FROM CIV_GD_PATROLEVENT WHERE ID = @p0", given), Is.EqualTo("已修复"));
            // The second form also takes a handler name and department; the handler name lands in
            // DEALERNAME.
            Assert.That(Field(Get("EventManage/EditEventStateForQZ?eventID=" + given + "&eventState=" + Q("已处理") + "&opinion=" + Q("复查") + "&name=" + Q("测试甲") + "&depart=" + Q("BP巡检二组")), "statusCode"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT DEALERNAME FROM CIV_GD_PATROLEVENT WHERE ID = @p0", given), Is.EqualTo("测试甲"), "its handler kept");
            Assert.That(Field(Get("EventManage/EditEventStateForQZ?eventID=0&eventState=a&opinion=b&name=c&depart=d"), "statusCode"), Is.Not.EqualTo("0000"));
            Assert.That(List(Get("CaseManage/EventsDepartUser?depart=" + Q("BP巡检一组")), "getMe").Select(u => u.Value), Has.Member("测试甲"), "the reporters of a group");

            // The unread count is read before and after marking one event read, so the check holds
            // whatever other unread events exist.
            int unread = int.Parse(List(Get("EventManage/GetEventUnreadNum"), "getMe").Single().Value);
            Assert.That(Field(Get("EventManage/AddEventReadState?EventID=" + open), "statusCode"), Is.EqualTo("0000"));
            Assert.That(int.Parse(List(Get("EventManage/GetEventUnreadNum"), "getMe").Single().Value), Is.EqualTo(unread - 1), "read");

            Assert.That(List(Get("EventManage/ExportEventTable?eventState=&eventType=&eventInfo=BP-&eventDepart=&dateFrom=&dateTo="), "getMe").Single().Value, Does.EndWith(".xlsx"));
            // Deleting takes a comma list of IDs and answers with how many were removed, here 2.
            // An empty list gives EX31001.
            Assert.That(List(Get("EventManage/DelEvents?ID=" + open + "," + given), "getMe").Single().Value, Is.EqualTo("2"));
            Assert.That(Field(Get("EventManage/DelEvents?ID="), "statusCode"), Is.EqualTo("EX31001"));
            // Deletion is soft: the row stays and EXIST becomes 0.
            Assert.That(WorkflowData.Scalar("SELECT EXIST FROM CIV_GD_PATROLEVENT WHERE ID = @p0", open).ToString(), Is.EqualTo("0"), "kept, marked removed");

            // A filter holding a quote and a comment marker is refused with 4001 instead of being
            // run.
            Assert.That(Field(Get("EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&eventState=&eventType=&eventInfo=" + Q("x' or 1=1 --") + "&eventDepart=&dateFrom=&dateTo="), "statusCode"), Is.EqualTo("4001"));
            Assert.That(Field(Get("EventManage/EditEventState?eventID=0&eventState=a&opinion=b"), "statusCode"), Is.EqualTo("2001"));
        }

        /// <summary>
        /// Saves a work order for an event, edits it, then dispatches it into the flow and checks
        /// the case, repairer and event state it leaves behind.
        /// </summary>
        [Test]
        public void AWorkOrderMadeFromAnEventIsDispatchedIntoTheFlowToItsRepairer()
        {
            // The flow named 测试流程 and the users must exist before LaunchWXFlow can start a case.
            WorkflowData.EnsureFlow();
            int eventId = AddEvent("未处理", "BP-order");
            JObject order = new JObject { ["EventSource"] = "巡线上报", ["EventID"] = eventId.ToString(), ["Level"] = "紧急", ["ReportMan"] = "测试甲", ["Address"] = "BP路1号", ["Description"] = "BP-order", ["OccurTime"] = "2031-01-02 03:04:05", ["ReportST"] = "BP东区" };
            // The order is posted as a JSON body. The answer's single getMe item carries the new
            // CaseID and BillCode.
            XElement saved = XElement.Parse(Site.Post(Svc + "EventManage/SaveCaseInfo", order.ToString()));
            Assert.That(Field(saved, "statusCode"), Is.EqualTo("0000"), saved.ToString());
            XElement item = List(saved, "getMe").Single();
            string caseId = Field(item, "CaseID");
            // BillCode is the current two-digit year followed by CaseID padded to seven digits;
            // for CaseID 42 the year's digits are followed by 0000042.
            Assert.That(Field(item, "BillCode"), Is.EqualTo(DateTime.Now.ToString("yy") + int.Parse(caseId).ToString("0000000")));

            XElement found = List(Get("EventManage/GetCaseInfoByEventID?eventID=" + eventId), "getMe").Single();
            Assert.That(Field(found, "Level"), Is.EqualTo("紧急"));
            // ReportST is stored and read back unchanged, which the message stresses.
            Assert.That(Field(found, "ReportST"), Is.EqualTo("BP东区"), "the area saved is read back");

            // Editing posts the same body with CaseID added. Only the changed description is
            // checked in the case list.
            order["CaseID"] = caseId;
            order["Description"] = "BP-order 已查明";
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "EventManage/EditCaseInfo", order.ToString())), "statusCode"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT 事件描述 FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", int.Parse(caseId)), Is.EqualTo("BP-order 已查明"));
            // A remark holding a quote and a comment marker makes the edit answer 4003.
            order["Remark"] = "'; drop table x --";
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "EventManage/EditCaseInfo", order.ToString())), "statusCode"), Is.EqualTo("4003"));

            // Dispatch names the dispatcher, the flow, UserB as undertaker, the case and the
            // event, plus an opinion.
            XElement launched = Get("EventManage/LaunchWXFlow?dispatchMan=" + Q("测试甲") + "&dispatchManID=" + WorkflowData.UserA + "&flowName=" + Q("测试流程") + "&underTakeMan=" + WorkflowData.UserB +
                "&caseID=" + caseId + "&eventID=" + eventId + "&opinion=" + Q("请修复"));
            Assert.That(Field(launched, "statusCode"), Is.EqualTo("0000"), launched.ToString());
            // MAX picks the newest case-list row for the event, the one the launch filled with the
            // flow's case number.
            string caseNo = (string)WorkflowData.Scalar("SELECT MAX(CASENO) FROM CIV_GD_WX_CASELIST WHERE EVENTID = @p0", eventId);
            Assert.That(caseNo, Is.Not.Null.And.Not.Empty, "the copy of the order holds the flow's case");
            // The repairer written into the feedback row is UserB's name, found through the case
            // number.
            Assert.That(WorkflowData.Scalar("SELECT 维修人员 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = (SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0)", caseNo), Is.EqualTo("测试乙"));
            // Launching moves the event from 未处理 to 已分派.
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", eventId), Is.EqualTo("已分派"));
            // The case number must also appear in LANDFLOWGLOB, which shows the flow really holds
            // the case.
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo)), Is.GreaterThan(0));

            // A flow name that does not exist is refused with 1001.
            XElement refused = Get("EventManage/LaunchWXFlow?dispatchMan=a&dispatchManID=" + WorkflowData.UserA + "&flowName=" + Q("BP无此流程") + "&underTakeMan=" + WorkflowData.UserB +
                "&caseID=" + caseId + "&eventID=" + eventId + "&opinion=");
            Assert.That(Field(refused, "statusCode"), Is.EqualTo("1001"));
        }

        /// <summary>
        /// Follows one dispatched order through the lists of both users, its details, state
        /// history, export and one flow handover.
        /// </summary>
        [Test]
        public void ADispatchedOrderIsListedAtHandDoneAndAmongAllAndMovesThroughTheFlow()
        {
            // BritenixFlowData.DispatchedOrder supplies the case ID; its case number is read from
            // the case list.
            int caseId = BritenixFlowData.DispatchedOrder("BP-flow", "BP路9号");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            // One arrival report is seeded so WorkBillState has exactly one entry to show.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_REPORT (CaseID, 类型名, 上报人, 上报时间, 描述) VALUES (@p0, N'到场', N'测试乙', @p1, N'已到场')", caseId, DateTime.Now);
            // Shared filters: only reportInfo is set, to the address prefix, so each list holds
            // just this test's order.
            string filters = "&activeName=&eventType=&reportInfo=" + Q("BP路9") + "&dispatchMan=&isRead=&dateFrom=&dateTo=";

            XElement doing = Get("CaseManage/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc" + filters);
            XElement order = List(doing, "getMe").Single();
            // Three fields are joined into one string so a single assertion checks the repairer's
            // step, its unaccepted state and UserB's name together.
            Assert.That(Field(order, "ActiveName") + Field(order, "State") + Field(order, "RepairMan"), Is.EqualTo("工单维修未接受测试乙"), doing.ToString());
            // UserA dispatched the order, so it is in UserA's done list and not in UserA's doing
            // list.
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/DoneCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc" + filters), "getMe").Select(o => Field(o, "CaseID")), Is.EqualTo(new[] { caseId.ToString() }), "A dispatched it");
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc" + filters), "getMe"), Is.Empty);
            // AllWorkBill has its own filter set; isRead=0 keeps only unread orders, and this one
            // has not been read.
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/AllWorkBill?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc&activeName=" + Q("工单维修") + "&eventType=&workBillCode=&dateFrom=&dateTo=&dispatchMan=" + Q("测试甲") + "&isRead=0"), "getMe").Select(o => Field(o, "CaseID")), Has.Member(caseId.ToString()));
            Assert.That(Field(List(Get("CaseManage/GongDanInfo?CaseID=" + caseId), "getMe").Single(), "Address"), Is.EqualTo("BP路9号"));
            Assert.That(List(Get("CaseManage/WorkBillState?CaseID=" + caseId), "getMe").Select(p => Field(p, "WorkBillState") + Field(p, "Remark")), Is.EqualTo(new[] { "到场已到场" }));
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserB + "/ActiveNames?whereType=Doing"), "getMe").Select(o => Field(o, "ActiveName")), Has.Member("工单维修"));
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/DispatchMans"), "getMe").Select(e => e.Value), Has.Member("测试甲"));
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/ExportWorkBillInfo?sortFields=&direction=&activeName=&eventType=&workBillCode=&dateFrom=&dateTo=&dispatchMan=&isRead="), "getMe").Single().Value, Does.EndWith(".xlsx"));

            // The doing row's ID0 is the step to hand over. Direction 1 moves the case to the
            // Check activity with UserA as undertaker.
            string step = Field(order, "ID0");
            string handover = new JObject { ["stepID"] = int.Parse(step), ["nextActiveID"] = BritenixFlowData.Check.ToString(), ["undertakeman"] = WorkflowData.UserA.ToString(), ["direction"] = 1, ["opinion"] = "已修复" }.ToString();
            // CaseHandOver answers with an empty body on success and with a message on failure.
            Assert.That(XElement.Parse(Site.Post(Svc + "WorkFlow/CaseHandOver", handover)).Value, Is.Empty);
            // After the handover the flow's doing row sits at 工单审核, and UserA's doing list shows
            // exactly that activity.
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单审核"));
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc" + filters), "getMe").Select(o => Field(o, "ActiveName")), Is.EqualTo(new[] { "工单审核" }));

            // A step of 0 gets the invalid-step message instead of an error code.
            Assert.That(XElement.Parse(Site.Post(Svc + "WorkFlow/CaseHandOver", new JObject { ["stepID"] = 0 }.ToString())).Value, Is.EqualTo("工单步骤或下一环节无效"));
            // whereType takes Doing; any other value gives 1001.
            Assert.That(Field(Get("CaseManage/" + WorkflowData.UserA + "/ActiveNames?whereType=x"), "statusCode"), Is.EqualTo("1001"));
            // A sort field with a trailing semicolon is refused with 1004 instead of being built
            // into the query.
            Assert.That(Field(Get("CaseManage/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=" + Q("CASEID;") + "&direction=desc" + filters), "statusCode"), Is.EqualTo("1004"));
        }

        /// <summary>
        /// Checks the second list form: content filters, counts per state and the state filter
        /// itself.
        /// </summary>
        [Test]
        public void TheSecondFormListsAnOrderByItsContentAndDispatchAndCountsItsState()
        {
            int caseId = BritenixFlowData.DispatchedOrder("BP-v2", "BP路8号");
            // Builds the filter string with only the state changing. eventClass is matched against
            // 漏水, the value this test expects the order to carry.
            string filters(string state) => "&activeName=&eventType=&eventClass=" + Q("漏水") + "&reportInfo=" + Q("BP路8") + "&dateFrom=&dateTo=&dispatchDateFrom=&dispatchDateTo=&dispatchMan=&isRead=&state=" + Q(state);

            XElement doing = Get("CaseManageV2/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc" + filters(""));
            XElement order = List(doing, "getMe").Single();
            Assert.That(Field(order, "CaseID") + Field(order, "ActiveName") + Field(order, "State"), Is.EqualTo(caseId + "工单维修未接受"), doing.ToString());
            XElement states = Get("CaseManageV2/" + WorkflowData.UserB + "/DoingWorkBillState?activeName=&eventType=&eventClass=" + Q("漏水") + "&reportInfo=" + Q("BP路8") + "&dateFrom=&dateTo=&dispatchDateFrom=&dispatchDateTo=&dispatchMan=&isRead=&state=");
            // Counting by state over the same filters gives one unaccepted order.
            Assert.That(List(states, "getMe").Select(e => Field(e, "Status") + Field(e, "Num")), Is.EqualTo(new[] { "未接受1" }), states.ToString());
            // Filtering on 已完工 drops the order, because it is still unaccepted.
            Assert.That(List(Get("CaseManageV2/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc" + filters("已完工")), "getMe"), Is.Empty, "of another state");
            Assert.That(Field(List(Get("CaseManageV2/GongDanInfo?CaseID=" + caseId), "getMe").Single(), "Address"), Is.EqualTo("BP路8号"));
            Assert.That(Field(Get("CaseManageV2/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=" + Q("CASEID;") + "&direction=desc" + filters("")), "statusCode"), Is.EqualTo("1004"));
        }

        /// <summary>
        /// Checks a postponement request from listing through approval. The order's report and
        /// return lists are checked beside it.
        /// </summary>
        [Test]
        public void APostponementAskedIsListedCheckedAndMovesTheOrdersDueDate()
        {
            int caseId = BritenixFlowData.DispatchedOrder("BP-delay", "BP路7号");
            // The request rows live in tables RemoveRows does not clear, so the finally block
            // below deletes them by case ID.
            WorkflowData.Execute("INSERT INTO CIV_GD_CASEDELAY (CASEID, APPLYMAN, APPLYGROUP, APPLYTIME, APPLYFINISHTIME, STATE, REASON) VALUES (@p0, N'测试乙', N'审核岗', GETDATE(), '2031-06-01', N'待审核', N'BP-缺料')", caseId);
            try
            {
                XElement asked = Get("CaseManageV2/GetDelayVerifyCaseList?pageIndex=1&pageSize=10&sortFields=ID&direction=desc&verifyState=" + Q("待审核") + "&reportType=&caseCode=");
                // Other pending requests may exist, so the row is picked by this case's ID instead
                // of expecting a single row.
                XElement delay = List(asked, "getMe").Single(d => Field(d, "CaseID") == caseId.ToString());
                Assert.That(Field(delay, "Address") + Field(delay, "Reason"), Is.EqualTo("BP路7号BP-缺料"), asked.ToString());
                // Approval uses the request's own ID from the list, plus the state, reviewer and
                // reviewer group.
                Assert.That(Field(Get("CaseManageV2/UpdateDelayVerifyState?delayID=" + Field(delay, "ID") + "&state=" + Q("审核通过") + "&verifyMan=" + Q("测试甲") + "&verifyGroup=" + Q("受理岗")), "statusCode"), Is.EqualTo("0000"));
                XElement checkedOne = List(Get("CaseManageV2/GetCaseDelayInfoList?CaseID=" + caseId), "getMe").Single();
                Assert.That(Field(checkedOne, "State") + Field(checkedOne, "VerifyMan"), Is.EqualTo("审核通过测试甲"));
                // Approval copies the requested finish time into the feedback row's 延期完成时间.
                Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT 延期完成时间 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId)), Is.EqualTo(new DateTime(2031, 6, 1)));
                // An unknown request gives 1003; a non-numeric CaseID gives 1001.
                Assert.That(Field(Get("CaseManageV2/UpdateDelayVerifyState?delayID=0&state=" + Q("审核通过") + "&verifyMan=a&verifyGroup=b"), "statusCode"), Is.EqualTo("1003"), "no such postponement");
                Assert.That(Field(Get("CaseManageV2/GetCaseDelayInfoList?CaseID=x"), "statusCode"), Is.EqualTo("1001"));

                // The order's reports and returns beside it.
                WorkflowData.Execute("INSERT INTO CIV_GD_WX_REPORT (CASEID, 类型名, 上报人ID, 上报人, 上报时间, 描述) VALUES (@p0, N'到场', @p1, N'测试乙', GETDATE(), N'BP-到了')", caseId, WorkflowData.UserB);
                WorkflowData.Execute("INSERT INTO CIV_GD_CASEBACK (CaseID, ACTIVENAME, BACKMAN, BACKTIME, REASON) VALUES (@p0, N'工单维修', N'测试乙', GETDATE(), N'BP-非本站')", caseId);
                Assert.That(List(Get("CaseManageV2/GetCaseReportInfoList?CaseID=" + caseId), "getMe").Select(r => Field(r, "TypeName") + Field(r, "Description")), Is.EqualTo(new[] { "到场BP-到了" }));
                Assert.That(List(Get("CaseManageV2/GetCaseBackInfoList?CaseID=" + caseId), "getMe").Select(r => Field(r, "BackMan") + Field(r, "Reason")), Is.EqualTo(new[] { "测试乙BP-非本站" }));
                Assert.That(Field(Get("CaseManageV2/GetCaseBackInfoList?CaseID=x"), "statusCode"), Is.EqualTo("1001"));
            }
            finally
            {
                // Runs even when an assertion fails, because these rows carry no "BP-" text that
                // RemoveRows could match.
                WorkflowData.Execute("DELETE FROM CIV_GD_WX_REPORT WHERE CASEID = @p0", caseId);
                WorkflowData.Execute("DELETE FROM CIV_GD_CASEBACK WHERE CaseID = @p0", caseId);
                WorkflowData.Execute("DELETE FROM CIV_GD_CASEDELAY WHERE CASEID = @p0", caseId);
            }
        }

        /// <summary>
        /// Builds a small report-type dictionary and reads it as a tree, then checks the department
        /// and user lookups.
        /// </summary>
        [Test]
        public void TheReportTypesAreATreeOfTheirContentsAndTheDepartmentsListTheirUsers()
        {
            // New IDs start 2000 above the current maximum of ID0 and NODEID, so they never
            // collide with existing rows. On an empty table both start at 2000.
            int top = Convert.ToInt32(WorkflowData.Scalar("SELECT ISNULL(MAX(NODEID), 0) FROM SYSDATADICTIONARY")) + 2000, id0 = Convert.ToInt32(WorkflowData.Scalar("SELECT ISNULL(MAX(ID0), 0) FROM SYSDATADICTIONARY")) + 2000;
            // Two roots with PARENTID 0, the parent root and the leaf root. One type sits under
            // the parent root. Two contents sit under the leaf root and carry the type's name as
            // NODENAME and their content as NODEVALUE.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (ID0, NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, @p1, N'BP-类型', '', 0, 1), (@p0 + 1, @p1 + 1, N'BP-内容', '', 0, 2), " +
                "(@p0 + 2, @p1 + 2, N'BP-漏水', N'BP-漏水', @p1, 1), (@p0 + 3, @p1 + 3, N'BP-漏水', N'BP-明漏', @p1 + 1, 1), (@p0 + 4, @p1 + 4, N'BP-漏水', N'BP-暗漏', @p1 + 1, 2)", id0, top);
            try
            {
                XElement tree = Get("CaseManageV2/GetEventTypeTree?parentName=" + Q("BP-类型") + "&leafName=" + Q("BP-内容"));
                XElement root = List(tree, "getMe").Single();
                Assert.That(root.Elements().Single(e => e.Name.LocalName == "Text").Value, Is.EqualTo("BP-类型"), tree.ToString());
                // The parent root must hold exactly one child, the type. Its Children are expected
                // to list the two contents in ORDERID order.
                XElement type = root.Elements().Single(e => e.Name.LocalName == "Children").Elements().Single();
                Assert.That(type.Elements().Single(e => e.Name.LocalName == "Text").Value, Is.EqualTo("BP-漏水"), tree.ToString());
                Assert.That(type.Descendants().Where(e => e.Name.LocalName == "Children").SelectMany(c => c.Elements()).Select(c => Field(c, "Text")), Is.EqualTo(new[] { "BP-明漏", "BP-暗漏" }));
                // An unknown parent name yields an empty list, not an error.
                Assert.That(List(Get("CaseManageV2/GetEventTypeTree?parentName=" + Q("BP-无此类型") + "&leafName="), "getMe"), Is.Empty);
            }
            finally
            {
                // Five rows were inserted from id0 upward, so the range id0 to id0 + 4 removes
                // exactly them.
                WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE ID0 BETWEEN @p0 AND @p0 + 4", id0);
            }

            WorkflowData.EnsureUsers();
            // Any department with the fixed ID 17900 is deleted before inserting, so a run that
            // stopped before its cleanup does not break the next one.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 17900");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别) VALUES (17900, N'BP-巡查部', 1, '1-17900', 1)");
            // Only UserA is placed in the department, so the user list must be exactly UserA's
            // name.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 17900)", WorkflowData.UserA);
            try
            {
                XElement departs = Get("GetPatrolDeparts");
                Assert.That(departs.Descendants().Where(e => e.Name.LocalName == "NAME").Select(e => e.Value), Has.Member("BP-巡查部"), departs.ToString());
                XElement users = Get("GetPatrolUserListByDepartID?departID=17900");
                Assert.That(users.Descendants().Where(e => e.Name.LocalName == "userName").Select(e => e.Value), Is.EqualTo(new[] { "测试甲" }), users.ToString());
                // A non-numeric department ID gives IsSuccess false.
                Assert.That(Field(Get("GetPatrolUserListByDepartID?departID=x"), "IsSuccess"), Is.EqualTo("false"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 17900");
                WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 17900");
            }
        }

        [Test]
        public void AnEventReportedIsKeptUnhandled()
        {
            // The body leaves out EventState; the service stores the event as 未处理.
            string body = new JObject { ["EventSource"] = "巡线上报", ["EventType"] = "漏水", ["EventClass"] = "暗漏", ["Address"] = "BP路2号", ["Description"] = "BP-reported", ["ReporterID"] = WorkflowData.UserA.ToString(), ["ReporterName"] = "测试甲" }.ToString();
            XElement reported = XElement.Parse(Site.Post(Svc + "CaseManage/PatrolEvent", body));
            // The single getMe value is the new event's ID.
            int id = int.Parse(List(reported, "getMe").Single().Value);
            Assert.That(id, Is.GreaterThan(0), reported.ToString());
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", id), Is.EqualTo("未处理"));
            // A body with only a description is refused with 1001.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "CaseManage/PatrolEvent", new JObject { ["Description"] = "BP-x" }.ToString())), "statusCode"), Is.EqualTo("1001"));
        }

        [Test]
        public void PatrolEventsAreListedByReporterAndByTheirDepartmentsUsers()
        {
            // The three events fall in one month and two belong to one reporter, so the pages
            // below can be checked exactly.
            AddEvent("未处理", "BP-p1", reporter: "测试甲", time: "2031-05-01 08:00:00");
            AddEvent("未处理", "BP-p2", reporter: "测试乙", time: "2031-05-02 08:00:00");
            AddEvent("未处理", "BP-p3", reporter: "测试甲", time: "2031-05-03 08:00:00");
            WorkflowData.EnsureUsers();

            // With page size 1 and newest first, that reporter's events run p3 then p1, so page 2
            // holds p1. The total still counts both.
            XElement byReporter = Get("GetPatrolEventList?pageSize=1&pageIndex=2&startTime=2031-05-01&endTime=2031-05-31&reporterName=" + Q("测试甲") + "&departName=");
            Assert.That(Field(byReporter, "totalRcdNum"), Is.EqualTo("2"), byReporter.ToString());
            Assert.That(List(byReporter, "getMe").Select(e => Field(e, "Description")), Is.EqualTo(new[] { "BP-p1" }), "the second page of one, the newest first");

            // departName is matched through the reporter's department, so only 测试乙's event is
            // listed.
            XElement byDepart = Get("GetPatrolEventList?pageSize=10&pageIndex=1&startTime=2031-05-01&endTime=2031-05-31&reporterName=&departName=" + Q("审核岗"));
            Assert.That(List(byDepart, "getMe").Select(e => Field(e, "Description")), Is.EqualTo(new[] { "BP-p2" }), "测试乙 is of 审核岗");

            // All three events fit on the first page of ten, leaving the second page empty.
            Assert.That(List(Get("GetPatrolEventList?pageSize=10&pageIndex=2&startTime=2031-05-01&endTime=2031-05-31&reporterName=&departName="), "getMe"), Is.Empty, "no second page");
        }

        [Test]
        public void AConstructionProjectIsListedWithItsFollowUpsAndTakesANewOne()
        {
            // The project is seeded directly. Its ID is then found by its event number, which must
            // be unique.
            WorkflowData.Execute("INSERT INTO CIV_THREEPART_CONSTRUCTION (事件编号, 工程名称, 施工地点, 工程状态, 上报人, 上报人ID, 上报时间, 是否存在) VALUES ('BP-C1', N'BP-地铁三号线', N'BP路', N'施工中', N'测试甲', @p0, '2031-06-01', 1)", WorkflowData.UserA);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_THREEPART_CONSTRUCTION WHERE 事件编号 = 'BP-C1'"));

            // The follow-up is posted with the service's own key names. Its state 已完工 is the one
            // later read as the project's state.
            string follow = new JObject { ["CONSTRUCTIONID"] = id.ToString(), ["GJSJ"] = "2031-06-02 09:00:00", ["SBR"] = "测试甲", ["SBRID"] = WorkflowData.UserA.ToString(), ["state"] = "已完工", ["BZ"] = "BP-已交底", ["XCJD"] = "是" }.ToString();
            XElement reported = XElement.Parse(Site.Post(Svc + "FollowReport", follow));
            // This service family answers with ResultCode 200, not statusCode.
            Assert.That(Field(reported, "ResultCode"), Is.EqualTo("200"), reported.ToString());

            // startIndex and endIndex bound the rows. The list is limited to projects UserA
            // reported, and key filters by project name.
            XElement list = Get("FetchConstructList?uid=" + WorkflowData.UserA + "&type=&startTime=&endTime=&startIndex=1&endIndex=10&key=" + Q("BP-地铁") + "&reportName=");
            XElement project = List(list, "DataList").Single();
            Assert.That(Field(project, "address"), Is.EqualTo("BP路"));
            Assert.That(Field(project, "state"), Is.EqualTo("已完工"));
            Assert.That(Field(project, "followCount"), Is.EqualTo("1"));

            XElement last = List(Get("GetLastFollowInfo?constructID=" + id), "DataList").Single();
            Assert.That(Field(last, "BZ"), Is.EqualTo("BP-已交底"));
            XElement detail = Get("GetConstructionDetaiByID?id=" + id);
            Assert.That(Field(detail, "pojName"), Is.EqualTo("BP-地铁三号线"));
            Assert.That(Field(detail, "state"), Is.EqualTo("已完工"), "the follow-up's state is the project's");
            Assert.That(Field(detail, "doneTime"), Is.Not.Empty);
            string mine = "departID=&userID=" + WorkflowData.UserA + "&key=" + Q("BP-地铁") + "&startTime=&endTime=";
            // state=3 lists the finished project and state=2 does not.
            Assert.That(List(Get("FetchConstructBaseList?state=3&" + mine), "DataList").Select(p => Field(p, "pojName")), Is.EqualTo(new[] { "BP-地铁三号线" }), "已完工");
            Assert.That(List(Get("FetchConstructBaseList?state=2&" + mine), "DataList"), Is.Empty, "not paused");
            Assert.That(List(Get("GetConstructFollowList?constructionID=" + id + "&startTime=&endTime="), "DataList").Select(f => Field(f, "BZ")), Is.EqualTo(new[] { "BP-已交底" }));

            // Posting the same follow-up again still answers 200, but no row is added because the
            // project is finished.
            Assert.That(Field(XElement.Parse(Site.Post(Svc + "FollowReport", follow)), "ResultCode"), Is.EqualTo("200"));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_THREEPART_CONSTUCTION_FOLLOW WHERE CONSTRUCTIONID = @p0", id)), Is.EqualTo(1), "a finished project takes no more follow-ups");
            // UserB reported nothing, so its list is empty.
            Assert.That(List(Get("FetchConstructList?uid=" + WorkflowData.UserB + "&type=&startTime=&endTime=&startIndex=1&endIndex=10&key=" + Q("BP-地铁") + "&reportName="), "DataList"), Is.Empty, "another reporter's");
        }

        [Test]
        public void ADeletedConstructionProjectOrFollowUpIsNotListed()
        {
            // One live and one removed project share the key; only the live one may be listed.
            WorkflowData.Execute("INSERT INTO CIV_THREEPART_CONSTRUCTION (事件编号, 工程名称, 施工地点, 工程状态, 上报人, 上报人ID, 上报时间, 是否存在) VALUES ('BP-C2', N'BP-燃气一期', N'BP路', N'施工中', N'测试甲', @p0, '2031-06-01', 1), ('BP-C3', N'BP-燃气二期', N'BP路', N'施工中', N'测试甲', @p0, '2031-06-02', 0)", WorkflowData.UserA);
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_THREEPART_CONSTRUCTION WHERE 事件编号 = 'BP-C2'"));
            // One live and one removed follow-up; followCount must count only the live one.
            WorkflowData.Execute("INSERT INTO CIV_THREEPART_CONSTUCTION_FOLLOW (CONSTRUCTIONID, 跟进时间, 工程状态, 备注, 是否存在) VALUES (@p0, '2031-06-02', N'施工中', N'BP-已插旗', 1), (@p0, '2031-06-03', N'施工中', N'BP-已删除', 0)", id);

            XElement project = List(Get("FetchConstructList?uid=" + WorkflowData.UserA + "&type=&startTime=&endTime=&startIndex=1&endIndex=10&key=" + Q("BP-燃气") + "&reportName="), "DataList").Single();
            Assert.That(Field(project, "pojName"), Is.EqualTo("BP-燃气一期"));
            Assert.That(Field(project, "followCount"), Is.EqualTo("1"));
        }

        [Test]
        public void AnEventIsGivenBackToTheRepairerWhoFedItBack()
        {
            // Saves an order without dispatching it, so GiveBackToWorker first finds no repairer
            // and then finds one.
            WorkflowData.EnsureFlow();
            int eventId = AddEvent("未处理", "BP-give back");
            JObject order = new JObject { ["EventSource"] = "巡线上报", ["EventID"] = eventId.ToString(), ["Level"] = "一般", ["ReportMan"] = "测试甲", ["Address"] = "BP路2号", ["Description"] = "BP-give back", ["OccurTime"] = "2031-01-02 03:04:05" };
            string caseId = Field(List(XElement.Parse(Site.Post(Svc + "EventManage/SaveCaseInfo", order.ToString())), "getMe").Single(), "CaseID");
            // The same give-back request is sent twice, before and after a feedback row exists.
            string back = "EventManage/GiveBackToWorker?dispatchMan=" + Q("测试甲") + "&dispatchManID=" + WorkflowData.UserA + "&flowName=" + Q("测试流程") + "&eventID=" + eventId + "&opinion=" + Q("再修");
            // No repairer has fed the undispatched order back: nothing is given back.
            Assert.That(Field(Get(back), "statusCode"), Is.Empty);
            // Without a repairer no case is started and the event's case number stays empty.
            Assert.That(Convert.ToString(WorkflowData.Scalar("SELECT MAX(CASENO) FROM CIV_GD_WX_CASELIST WHERE EVENTID = @p0", eventId)), Is.Empty);

            // A feedback row naming UserB as repairer is what lets the give-back start a case.
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_FEEDBACK (CaseID, 维修人员, 维修人员ID) VALUES (@p0, N'测试乙', @p1)", int.Parse(caseId), WorkflowData.UserB.ToString());
            XElement given = Get(back);
            Assert.That(Field(given, "statusCode"), Is.EqualTo("0000"), given.ToString());
            string caseNo = (string)WorkflowData.Scalar("SELECT MAX(CASENO) FROM CIV_GD_WX_CASELIST WHERE EVENTID = @p0", eventId);
            // The started case's feedback row keeps UserB as repairer.
            Assert.That(WorkflowData.Scalar("SELECT 维修人员 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = (SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE CASENO = @p0)", caseNo), Is.EqualTo("测试乙"));
        }

        [Test]
        public void TheStatisticsDepartmentsAreTheGroupsThatReportedLiveEvents()
        {
            // Each event's group is its own department name, so the two groups can be told apart
            // in the list.
            AddEvent("未处理", "BP-stat live", "BP统计一组");
            int removed = AddEvent("未处理", "BP-stat removed", "BP统计二组");
            WorkflowData.Execute("UPDATE CIV_GD_PATROLEVENT SET EXIST = 0 WHERE ID = @p0", removed);
            XElement departs = Get("StatisticManage/GetDepartmentList");
            // This answer leaves statusCode empty on success.
            Assert.That(Field(departs, "statusCode"), Is.Empty, departs.ToString());
            // Only the group with a live event is listed; the group whose only event was removed
            // must be absent.
            Assert.That(List(departs, "getMe").Select(d => d.Value), Has.Member("BP统计一组").And.No.Member("BP统计二组"));
        }
    }
}
