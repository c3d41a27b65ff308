/*
 * Exercises the JSON case service against BritenixFlowData's flow and users. The first test
 * reports an event, saves an order and a feedback for it, lists them and checks the refusals. The
 * second dispatches an order with a level, checks the due time it gets and finds it in the
 * at-hand, done, all and export lists. The third moves a dispatched order between repair and
 * check. Short helpers parse every answer as JSON, and Code reads a refusal's code from
 * say.statusCode. Rows are tagged "GX-" and cleared both before and after each test.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 177_MapgisCityBRITENIXGarlevex's case service (Services/MapgisCity_BRITENIX_Garlevex/REST/CaseManageREST.svc, JSON),
    /// whose jobs are 179's and 176's of the same names on 179's events and orders (BritenixFlowData's flow and users).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GarlevexTests
    {
        const string Svc = "/Services/MapgisCity_BRITENIX_Garlevex/REST/CaseManageREST.svc/";

        static JToken Get(string path) => JToken.Parse(Site.Get(Svc + path));
        static JToken Post(string path, JObject body) => JToken.Parse(Site.Post(Svc + path, body.ToString()));
        static string Q(string value) => Uri.EscapeDataString(value);
        /// <summary>
        /// Throws when the answer has no say object, so use it only where a coded answer is
        /// expected.
        /// </summary>
        static string Code(JToken answer) => (string)answer["say"]["statusCode"];

        [SetUp, TearDown]
        public void RemoveRows()
        {
            // Running it before each test too means rows left by an aborted run cannot change this
            // run's lists or counts.
            BritenixFlowData.Remove("GX-");
        }

        [Test]
        public void AnEventReportedGetsAnOrderSavedAndFedBackAndShowsItsOrdersWithTheirDispatch()
        {
            JObject report = new JObject { ["EventSource"] = "巡线上报", ["EventType"] = "漏水", ["EventClass"] = "明漏", ["Address"] = "GX路1号", ["Description"] = "GX-event", ["ReporterName"] = "测试甲" };
            // The service answers the new event's ID as the first item of getMe.
            int eventId = (int)Post("CaseManage/PatrolEvent", report)["getMe"][0];
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", eventId), Is.EqualTo("未处理"));
            // A report without an event type is refused with 1001.
            Assert.That(Code(Post("CaseManage/PatrolEvent", new JObject { ["Description"] = "GX-x" })), Is.EqualTo("1001"), "no type");

            JObject order = new JObject { ["EventSource"] = "巡线上报", ["EventID"] = eventId.ToString(), ["Level"] = "24", ["Address"] = "GX路1号", ["Description"] = "GX-event", ["WaterMeterNo"] = "GX-表1" };
            JToken saved = Post("EventManage/SaveCaseInfo", order);
            int caseId = (int)saved["getMe"][0];
            // WaterMeterNo is stored in the order's 表卡号 column.
            Assert.That(WorkflowData.Scalar("SELECT 表卡号 FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId), Is.EqualTo("GX-表1"), saved.ToString());
            // The same order object is reused, so the feedback carries the same event ID and a new
            // description.
            order["Description"] = "GX-feedback";
            Assert.That((int)Post("Feedback", order)["ResultCode"], Is.EqualTo(200));

            JToken orders = Get("GetCaseDispatchInfo?eventID=" + eventId);
            // Both the saved order and the feedback are listed under the event; EquivalentTo
            // ignores their order.
            Assert.That(orders["getMe"].Select(o => (string)o["Description"]), Is.EquivalentTo(new[] { "GX-event", "GX-feedback" }), orders.ToString());
            Assert.That((string)Get("CaseManageV2/GongDanInfo?CaseID=" + caseId)["getMe"][0]["WaterMeterNo"], Is.EqualTo("GX-表1"));
            // A non-numeric event ID is refused with 1001.
            Assert.That(Code(Get("GetCaseDispatchInfo?eventID=x")), Is.EqualTo("1001"));

            order["EventID"] = "";
            JToken refused = Post("EventManage/SaveCaseInfo", order);
            // With a blank EventID the code is 1003 and getMe's first item is -1, which the
            // concatenation turns into "1003-1".
            Assert.That(Code(refused) + refused["getMe"][0], Is.EqualTo("1003-1"), "no event");
            Assert.That((int)Post("Feedback", order)["ResultCode"], Is.EqualTo(-200));
        }

        [Test]
        public void AnOrderDispatchedWithItsLevelIsDueThenAndIsListedAtHandDoneAndAmongAllAndExported()
        {
            BritenixFlowData.EnsureFlow();
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTSOURCE, EVENTSTATE, EVENTTYPE, DESCRIPTION, REPORTTIME, EXIST) VALUES (N'巡线上报', N'未处理', N'漏水', 'GX-due', @p0, 1)", DateTime.Now);
            int eventId = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = 'GX-due'"));
            JObject order = new JObject { ["EventSource"] = "巡线上报", ["EventID"] = eventId.ToString(), ["Level"] = "48", ["ReportType"] = "漏水", ["Address"] = "GX路2号", ["Description"] = "GX-due" };
            int caseId = (int)Post("EventManage/SaveCaseInfo", order)["getMe"][0];
            // The URL ends with "dispatchManID=" so the dispatcher ID is appended last: first a
            // bad one, then user A.
            string launch = "EventManage/LaunchWXFlow?dispatchMan=" + Q("测试甲") + "&flowName=" + Q(BritenixFlowData.Flow) + "&underTakeMan=" + WorkflowData.UserB +
                "&caseID=" + caseId + "&eventID=" + eventId + "&opinion=" + Q("请修复") + "&level=48&dispatchManID=";
            Assert.That((string)Get(launch + "x")["statusCode"], Is.EqualTo("1001"), "a dispatcher that is no user ID");
            JToken launched = Get(launch + WorkflowData.UserA);
            Assert.That((string)launched["statusCode"], Is.EqualTo("0000"), launched.ToString());
            // The feedback row is keyed by CaseID as text; its due time is expected at dispatch
            // time plus the Level of 48 hours, within five minutes.
            DateTime due = Convert.ToDateTime(WorkflowData.Scalar("SELECT 预计完成时间 FROM CIV_GD_WX_FEEDBACK WHERE CaseID = @p0", caseId.ToString()));
            Assert.That(due, Is.EqualTo(DateTime.Now.AddHours(48)).Within(TimeSpan.FromMinutes(5)));

            // Shared filters: eventType matches the order's ReportType, and reportInfo GX路2
            // matches the address GX路2号.
            string filters = "&sortFields=CASEID&direction=desc&activeName=&eventType=" + Q("漏水") + "&eventClass=&reportInfo=" + Q("GX路2") + "&dateFrom=&dateTo=&dispatchDateFrom=&dispatchDateTo=&dispatchMan=&isRead=&state=";
            JToken doing = Get("SelectDoingCaseList?userID=" + WorkflowData.UserB + "&pageIndex=1&pageSize=10" + filters);
            // Each record is read as its CaseID followed by its node name, so order 123 would read
            // "123工单维修".
            Assert.That(doing["getMe"].Select(o => (string)o["CaseID"] + o["ActiveName"]), Is.EqualTo(new[] { caseId + "工单维修" }), doing.ToString());
            Assert.That((int)doing["totalRcdNum"], Is.EqualTo(1));
            Assert.That(Get("SelectDoneCaseList?userID=" + WorkflowData.UserA + "&pageIndex=1&pageSize=10" + filters)["getMe"].Select(o => (int)o["CaseID"]), Is.EqualTo(new[] { caseId }), "A dispatched it");
            Assert.That(Get("SelectCaseList?userID=" + WorkflowData.UserA + "&pageIndex=1&pageSize=10&depart=" + filters)["getMe"].Select(o => (int)o["CaseID"]), Is.EqualTo(new[] { caseId }));
            // The export takes no sort or paging, so those are cut from the filters; it answers a
            // file name ending in .xlsx.
            Assert.That((string)Get("ExportCaseList?userID=" + WorkflowData.UserA + "&depart=" + filters.Replace("&sortFields=CASEID&direction=desc", ""))["getMe"][0], Does.EndWith(".xlsx"));
            // The sort field becomes "CASEID;", which is no column name, and the list is refused
            // with 1004.
            Assert.That(Code(Get("SelectDoingCaseList?userID=" + WorkflowData.UserB + "&pageIndex=1&pageSize=10" + filters.Replace("CASEID", Q("CASEID;")))), Is.EqualTo("1004"), "a sort that is no column");
        }

        [Test]
        public void AnOrderAtHandIsHandedOverBackAndDrawnBack()
        {
            // DispatchedOrder returns an order already at hand at the repair node.
            int caseId = BritenixFlowData.DispatchedOrder("GX-flow", "GX路3号");
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", caseId);
            Func<int> step = () => Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
            Func<object> node = () => WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            // Held once on purpose: the repair step's ID is needed for the tree query and the
            // first handover.
            int repair = step();
            Assert.That(Post("GetHandOverTree", new JObject { ["stepID"] = repair, ["direction"] = 1, ["nextActiveName"] = "" }).ToString(), Does.Contain("测试甲"), "the check's undertaker");

            // Kept and reused below with a fresh step ID for the WorkFlow/ handover.
            JObject over = new JObject { ["stepID"] = repair, ["nextActiveID"] = BritenixFlowData.Check.ToString(), ["undertakeman"] = WorkflowData.UserA.ToString(), ["direction"] = 1 };
            Assert.That((int)Post("CaseHandover", over)["ResultCode"], Is.EqualTo(200));
            Assert.That(node(), Is.EqualTo("工单审核"));
            // Handing back from the check returns the order to 工单维修.
            Assert.That((int)Post("CaseHanback", new JObject { ["stepID"] = step(), ["opinion"] = "GX-补拍" })["ResultCode"], Is.EqualTo(200));
            Assert.That(node(), Is.EqualTo("工单维修"));

            over["stepID"] = step();
            // The WorkFlow/ operations answer a bare JSON string that is empty on success.
            Assert.That((string)Post("WorkFlow/CaseHandOver", over), Is.Empty);
            // Drawing back the step just handed over returns the order to its repair node.
            Assert.That((string)Post("WorkFlow/CaseDrawBack", new JObject { ["stepID"] = (int)over["stepID"] }), Is.Empty);
            Assert.That(node(), Is.EqualTo("工单维修"), "drawn back to its repairer");
            Assert.That((string)Post("WorkFlow/CaseHandBack", new JObject { ["stepID"] = 0 }), Is.EqualTo("工单步骤无效"));
            // CaseHandover with step 0 answers a result object whose ResultMessage names the
            // refusal.
            JToken refused = Post("CaseHandover", new JObject { ["stepID"] = 0 });
            Assert.That((string)refused["ResultMessage"], Is.EqualTo("工单步骤或下一环节无效"), refused.ToString());
        }
    }
}
