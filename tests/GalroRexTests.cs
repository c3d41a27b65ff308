/*
 * Drives the XML case service end to end against the database. A patrol event row is written
 * straight into the table, found in the event box, turned into a work order by SaveCaseInfo and
 * dispatched with LaunchWXFlow. The order is then handed to its check, handed back and finished,
 * and its position is read both through the service and straight from FLOWDOINGCASE. Small helpers
 * build request paths, escape query values and pick fields out of the XML answers by local name,
 * so the answers' namespaces don't matter. Every row the test creates carries the "GR-" tag, which
 * is the tag the teardown removes.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 180_GalroRex's case service (Services/GalroRex/REST/CaseManagerREST.svc, answers XML) on the product's
    /// tables: its event box and the work order made from an event and dispatched (its own EventManageOper),
    /// the orders at hand and their moves (179's CaseManage).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GalroRexTests
    {
        /// <summary>
        /// Every path given to Get and the posts below is appended to this root, so those paths
        /// carry no leading slash.
        /// </summary>
        const string Svc = "/Services/GalroRex/REST/CaseManagerREST.svc/";

        static XElement Get(string path)
        {
            // A body that is not XML makes Parse throw, which fails the test at the call that got
            // it.
            return XElement.Parse(Site.Get(Svc + path));
        }

        static string Q(string value)
        {
            // Percent-encodes one query value so Chinese text, the '/' inside the undertaker value
            // and any '&' travel as a single parameter.
            return Uri.EscapeDataString(value);
        }

        static string Field(XElement e, string name)
        {
            // Searches the element itself and all its descendants, returning the first match in
            // document order, or null when there is none; on a whole answer it finds a nested
            // statusCode, and on a list item it reads that item's own field.
            XElement f = e.DescendantsAndSelf().FirstOrDefault(d => d.Name.LocalName == name);
            return f == null ? null : f.Value;
        }

        static XElement[] List(XElement answer)
        {
            // The records sit under the answer's child named getMe, one element each; First throws
            // when getMe is absent, so such an answer fails here rather than reading as an empty
            // list.
            return answer.Elements().First(e => e.Name.LocalName == "getMe").Elements().ToArray();
        }

        [TearDown]
        public void RemoveRows()
        {
            // Runs even after a failed assertion, so an aborted test leaves no GR- rows to spoil
            // the next run's boxes and lists.
            BritenixFlowData.Remove("GR-");
        }

        [Test]
        public void AnEventOfTheBoxBecomesAWorkOrderDispatchedIntoTheFlow()
        {
            BritenixFlowData.EnsureFlow();
            // The box query below filters on exactly this state and on eventInfo=GR-, so this row
            // must be the only one matching both.
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTSOURCE, EVENTSTATE, EVENTTYPE, ADDRESS, DESCRIPTION, REPORTERNAME, REPORTTIME, EXIST) VALUES (N'巡线上报', N'未处理', N'漏水', N'GR路', 'GR-event', N'测试甲', @p0, 1)", DateTime.Now);
            // The description is unique while teardown clears GR- rows, so this query finds the
            // event just inserted.
            int eventId = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = 'GR-event'"));

            XElement box = Get("EventManage/GetEventBoxWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&eventState=" + Q("未处理") + "&eventType=&eventInfo=GR-");
            Assert.That(List(box).Select(e => Field(e, "Description")), Is.EqualTo(new[] { "GR-event" }), box.ToString());

            string order = new JObject { ["EventSource"] = "巡线上报", ["EventID"] = eventId.ToString(), ["Level"] = "一般", ["Address"] = "GR路", ["Description"] = "GR-event", ["OccurTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") }.ToString();
            // SaveCaseInfo answers one record; Single then insists on exactly one, and its CaseID
            // is kept as text for the later URLs and comparisons.
            XElement saved = XElement.Parse(Site.Post(Svc + "EventManage/SaveCaseInfo", order));
            string caseId = Field(List(saved).Single(), "CaseID");
            Assert.That(List(Get("EventManage/GetCaseInfoByEventID?eventID=" + eventId)).Select(c => Field(c, "CaseID")), Has.Member(caseId));

            // The undertaker is given as the Repair node, a slash, then user B's ID, escaped as
            // one value; user A is the dispatcher.
            XElement launched = Get("EventManage/LaunchWXFlow?dispatchMan=" + Q("测试甲") + "&dispatchManID=" + WorkflowData.UserA + "&flowName=" + Q(BritenixFlowData.Flow) + "&underTakeMan=" + Q(BritenixFlowData.Repair + "/" + WorkflowData.UserB) +
                "&caseID=" + caseId + "&eventID=" + eventId + "&opinion=" + Q("请修复"));
            Assert.That(Field(launched, "statusCode"), Is.EqualTo("0000"), launched.ToString());
            // A successful dispatch, statusCode "0000", also moves the event from 未处理 to 已分派 in
            // the table.
            Assert.That(WorkflowData.Scalar("SELECT EVENTSTATE FROM CIV_GD_PATROLEVENT WHERE ID = @p0", eventId), Is.EqualTo("已分派"));

            XElement doing = Get("CaseManage/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc&activeName=&eventType=&reportInfo=GR-&dispatchMan=&isRead=&dateFrom=&dateTo=");
            XElement atHand = List(doing).Single();
            Assert.That(Field(atHand, "ActiveName"), Is.EqualTo("工单维修"), doing.ToString());
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserB + "/ActiveNames?whereType=Doing")).Select(n => Field(n, "ActiveName")), Has.Member("工单维修"));
            // An unknown whereType is refused with 1001 rather than answered with an empty list.
            Assert.That(Field(Get("CaseManage/" + WorkflowData.UserB + "/ActiveNames?whereType=x"), "statusCode"), Is.EqualTo("1001"));

            // The step ID is the at-hand record's ID0; direction 1 with an empty next active name
            // asks for the next node's possible undertakers.
            XElement tree = XElement.Parse(Site.Post(Svc + "WorkFlow/GetHandoverTree", new JObject { ["stepID"] = int.Parse(Field(atHand, "ID0")), ["direction"] = 1, ["nextActiveName"] = "" }.ToString()));
            Assert.That(tree.ToString(), Does.Contain("测试甲"), "the check's undertaker");
            // Handed on to its check and handed back to the repairer.
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID = @p0", int.Parse(caseId));
            // Re-read at each use rather than held, so every call acts on the order's step at that
            // moment as it moves between nodes.
            Func<int> step = () => Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
            // These WorkFlow operations answer an element whose text is empty on success and holds
            // the reason on refusal.
            Assert.That(XElement.Parse(Site.Post(Svc + "WorkFlow/CaseHandOver", new JObject { ["stepID"] = step(), ["nextActiveID"] = BritenixFlowData.Check.ToString(), ["undertakeman"] = WorkflowData.UserA.ToString(), ["direction"] = 1 }.ToString())).Value, Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单审核"));
            Assert.That(XElement.Parse(Site.Post(Svc + "WorkFlow/CaseHandBack", new JObject { ["stepID"] = step(), ["opinion"] = "GR-补拍" }.ToString())).Value, Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工单维修"));
            // A step of 0 is refused with 工单步骤无效 and the order stays where it is.
            Assert.That(XElement.Parse(Site.Post(Svc + "WorkFlow/CaseHandBack", new JObject { ["stepID"] = 0 }.ToString())).Value, Is.EqualTo("工单步骤无效"));
            string finished = XElement.Parse(Site.Post(Svc + "WorkFlow/CaseFinish", new JObject { ["stepID"] = step() }.ToString())).Value;
            Assert.That(finished, Is.Empty);
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserB + "/DoingCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc&activeName=&eventType=&reportInfo=GR-&dispatchMan=&isRead=&dateFrom=&dateTo=")), Is.Empty);
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserB + "/DoneCase?pageIndex=1&pageSize=10&sortFields=CASEID&direction=desc&activeName=&eventType=&reportInfo=GR-&dispatchMan=&isRead=&dateFrom=&dateTo=")).Select(c => Field(c, "CaseID")), Is.EqualTo(new[] { caseId }), "done");
            // A large page is asked for because user A's list may hold other orders, so only
            // membership is checked.
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/AllWorkBill?pageIndex=1&pageSize=500&sortFields=CASEID&direction=desc&activeName=&subCenter=&workBillCode=&dateFrom=&dateTo=&dispatchMan=&isRead=")).Select(c => Field(c, "CaseID")), Has.Member(caseId));
            Assert.That(List(Get("CaseManage/" + WorkflowData.UserA + "/DispatchMans")).Select(m => m.Value), Has.Member("测试甲"));
            Assert.That(Get("CaseManage/GongDanInfo?CaseID=" + caseId).ToString(), Does.Contain("GR路"));
            WorkflowData.Execute("INSERT INTO CIV_GD_WX_REPORT (CASEID, 类型名, 上报人ID, 上报人, 上报时间, 描述) VALUES (@p0, N'完工', @p1, N'测试乙', GETDATE(), N'GR-修好')", int.Parse(caseId), WorkflowData.UserB);
            // Each report row is read back as its type followed by its description, so the row
            // just inserted gives "完工" plus "GR-修好".
            Assert.That(List(Get("CaseManage/WorkBillState?CaseID=" + caseId)).Select(r => Field(r, "WorkBillState") + Field(r, "Remark")), Is.EqualTo(new[] { "完工GR-修好" }), "its reports");

            // Event ID 0 is refused with 2001.
            Assert.That(Field(Get("EventManage/EditEventState?eventID=0&eventState=a&opinion=b"), "statusCode"), Is.EqualTo("2001"));
            Assert.That(XElement.Parse(Site.Post(Svc + "WorkFlow/CaseFinish", new JObject { ["stepID"] = 0 }.ToString())).Value, Is.EqualTo("工单步骤无效"));
        }
    }
}
