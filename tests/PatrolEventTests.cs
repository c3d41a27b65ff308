/*
 * Drives the patrol event REST service over HTTP, reads its XML answers, and checks the workflow
 * tables directly through WorkflowData. Report builds an AddEvent body whose picture bytes are
 * sent as an int array, and returns the new case number. The first test follows one event through
 * report, detail, edit and delete. The second hands a reported event on from user A to user B and
 * then archives it. Both tests call WorkflowData.EnsureFlow first because reporting needs that
 * flow.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 322's event service (Services/Peldavia_MapGISCitySvr_PatrolService/REST/EventREST.svc): a patrol man's event started as a
    /// case of a workflow (the tests' two-step flow, WorkflowData) and kept in EVENTINFO, shown, changed, listed among a user's
    /// steps in hand and done, handed on through the engine, archived and deleted.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolEventTests
    {
        /// <summary>
        /// Base path shared by Get, Post and the archive request.
        /// </summary>
        private const string Events = "/Services/Peldavia_MapGISCitySvr_PatrolService/REST/EventREST.svc/";

        private static XElement Get(string query)
        {
            return XElement.Parse(Site.Get(Events + query));
        }

        /// <summary>
        /// The anonymous body is serialized to JSON, so its property names become the field names
        /// the service reads.
        /// </summary>
        private static XElement Post(string op, object body)
        {
            return XElement.Parse(Site.Post(Events + op, JObject.FromObject(body).ToString()));
        }

        /// <summary>
        /// Medias is a list of key/value pairs with each byte widened to an int, so the bytes { 1,
        /// 2 } are sent as [1, 2]. The returned AddEventResult is the new case number.
        /// </summary>
        private static string Report(string name, byte[] picture)
        {
            var caseInfo = new
            {
                UserID = WorkflowData.UserA, UserName = "测试甲", FlowID = WorkflowData.FlowId, CaseName = name, RoadName = "解放路", Content = "井盖丢失",
                Medias = new[] { new { Key = "a.jpg", Value = picture.Select(b => (int)b).ToArray() } }
            };
            // The body wraps the case under the name caseInfo.
            return V(Post("AddEvent", new { caseInfo }), "AddEventResult");
        }

        [Test]
        public void EventIsReportedOnAFlowShownChangedAndDeleted()
        {
            WorkflowData.EnsureFlow();
            XElement flows = Get("GetFlowNamesByUserID?userID=" + WorkflowData.UserA);
            Assert.That(All(flows, "KeyValueOfstringint").Select(f => V(f, "Key") + "=" + V(f, "Value")), Does.Contain("测试流程=" + WorkflowData.FlowId));
            // A random ID in 8700000–8799999 stands for a user with no role, who gets no flows
            // back.
            Assert.That(All(Get("GetFlowNamesByUserID?userID=" + new Random().Next(8700000, 8799999)), "KeyValueOfstringint"), Is.Empty, "a user of no role");

            // These bytes must come back unchanged from the image URL in the event's detail.
            byte[] jpeg = { 255, 216, 255, 224, 5, 6, 7 };
            string name = ProjectFlowData.Unique("井盖"), caseNo = Report(name, jpeg);
            Assert.That(caseNo, Is.Not.Empty);
            // The report starts one case of the flow in LANDFLOWGLOB, handled by user A.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 承办人ID = @p1", caseNo, WorkflowData.UserA), Is.EqualTo(1), "a case of the flow, at its first step");
            var refused = new { UserID = WorkflowData.UserB, UserName = "测试乙", FlowID = -1, CaseName = name, RoadName = "", Content = "" };
            // Flow -1 does not exist, so nothing is started and the result is empty.
            Assert.That(V(Post("AddEvent", new { caseInfo = refused }), "AddEventResult"), Is.Empty, "no such flow");

            XElement detail = Get("GetDetailByCaseNo?caseNo=" + caseNo);
            Assert.That(new[] { V(detail, "EVENT_ROAD"), V(detail, "EVENT_DETAIL"), V(detail, "REPORT_NAME") }, Is.EqualTo(new[] { "解放路", "井盖丢失", "测试甲" }));
            // Images holds exactly one string, the picture's URL relative to the site root.
            string url = All(All(detail, "Images").Single(), "string").Single().Value;
            Assert.That(Site.GetBytes("/" + url), Is.EqualTo(jpeg));
            Assert.That(V(Get("GetDetailByCaseNo?caseNo=nosuch"), "GetDetailByCaseNoResult"), Is.Empty);

            // The edit answers "true" and changes both the detail and the road.
            Assert.That(V(Get("UpdateEventDetailOrRoad?caseNo=" + caseNo + "&detail=" + Q("井盖已补") + "&road=" + Q("胜利路")), "UpdateEventDetailOrRoadResult"), Is.EqualTo("true"));
            Assert.That(V(Get("GetDetailByCaseNo?caseNo=" + caseNo), "EVENT_ROAD"), Is.EqualTo("胜利路"));
            Assert.That(V(Get("UpdateEventDetailOrRoad?caseNo=nosuch&detail=a&road=b"), "UpdateEventDetailOrRoadResult"), Is.EqualTo("false"));

            Assert.That(V(Get("DeleteEventByCaseNo?caseNo=" + caseNo), "DeleteEventByCaseNoResult"), Is.EqualTo("true"));
            // A second delete finds no event and answers "false".
            Assert.That(V(Get("DeleteEventByCaseNo?caseNo=" + caseNo), "DeleteEventByCaseNoResult"), Is.EqualTo("false"));
        }

        [Test]
        public void EventIsHandedOnAndListedAmongTheStepsInHandAndDone()
        {
            WorkflowData.EnsureFlow();
            string name = ProjectFlowData.Unique("漏水"), caseNo = Report(name, new byte[] { 1, 2 });
            // The current step is the LANDFLOWGLOB row with 现状标志 = 1, and its ID0 is the step ID
            // the handover calls take.
            int step = Convert.ToInt32(WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo));
            XElement mine = All(Get("GetUndoingEvents?userID=" + WorkflowData.UserA), "EventInfo").Single(e => V(e, "CaseNo") == caseNo);
            Assert.That(new[] { V(mine, "ID0"), V(mine, "CASENAME"), V(mine, "FlowName"), V(mine, "ActiveName"), V(mine, "EVENT_ROAD") },
                Is.EqualTo(new[] { step.ToString(), name, "测试流程", "受理", "解放路" }));

            XElement info = Get("GetStepHandoverInfo?id=" + step);
            Assert.That(new[] { V(info, "CaseNo"), V(info, "ActivityName") }, Is.EqualTo(new[] { caseNo, "受理" }));
            // Directions come back as key/value pairs keyed by direction name.
            Assert.That(info.Descendants().Where(d => d.Name.LocalName.StartsWith("KeyValueOfHandoverDirectionstring")).Select(d => V(d, "Key") + "=" + V(d, "Value")),
                Does.Contain("Forward=向下移交"), "the directions the step offers, by 322's names");
            Assert.That(All(info, "Value").Select(v => v.Value), Does.Contain(WorkflowData.CheckActivity + "/" + WorkflowData.UserB), "the users of the onward direction");
            XElement users = Get("GetStepHandoverToUsers?id=" + step + "&direction=HandoverToUnit&filter=true&option=&backID=0");
            Assert.That(All(users, "Value").Select(v => v.Value), Does.Contain(WorkflowData.CheckActivity + "/" + WorkflowData.UserB), "the next step's user");
            // Step -1 has no handover users.
            Assert.That(All(Get("GetStepHandoverToUsers?id=-1&direction=HandoverToUnit&filter=true&option=&backID=0"), "Value"), Is.Empty, "no such step");

            // The onward assignment: the check activity, done by user B, with no time limit.
            var polymer = new { ActivityID = WorkflowData.CheckActivity, UserID = WorkflowData.UserB, Preset_TimeLimite = 0.0, ExtendedInfo = "" };
            // Direction 1 sends the case forward. An empty result means the handover succeeded,
            // after which the current row's handler is user B.
            XElement handed = Post("HandoverCase", new { id = step, userID = WorkflowData.UserA, direction = 1, option = "同意", au = new[] { polymer } });
            Assert.That(V(handed, "HandoverCaseResult"), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT 承办人ID FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo), Is.EqualTo(WorkflowData.UserB));
            Assert.That(All(Get("GetUndoingEvents?userID=" + WorkflowData.UserB), "EventInfo").Select(e => V(e, "CaseNo")), Does.Contain(caseNo));
            Assert.That(All(Get("GetUndoingEvents?userID=" + WorkflowData.UserA), "EventInfo").Select(e => V(e, "CaseNo")), Does.Not.Contain(caseNo));
            XElement done = All(Get("GetAllDoneEvents?userID=" + WorkflowData.UserA), "DoneEvent").Single(e => V(e, "CaseNo") == caseNo);
            Assert.That(new[] { V(done, "CaseName"), V(done, "CaseType"), V(done, "NowDing") }, Is.EqualTo(new[] { name, "测试流程", "受理" }));
            Assert.That(All(Get("GetAllDoingEvents?userID=" + WorkflowData.UserA), "DoneEvent").Select(e => V(e, "CaseNo")), Does.Contain(caseNo), "his done box");
            // The step has already been handed on, so a second handover returns a message instead
            // of an empty result.
            XElement handedAgain = Post("HandoverCase", new { id = step, userID = WorkflowData.UserA, direction = 1, option = "同意", au = new[] { polymer } });
            Assert.That(V(handedAgain, "HandoverCaseResult"), Is.Not.Empty, "handed on already");

            using (var archived = Site.Send("GET", Events + "ArchiveCase?caseNo=" + caseNo))
                Assert.That((int)archived.StatusCode, Is.EqualTo(200));
            // Archiving marks the case's rows with 历史标志 = 1.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 历史标志 = 1", caseNo), Is.GreaterThan(0), "archived");
        }
    }
}
