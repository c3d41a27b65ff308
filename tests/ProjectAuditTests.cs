/*
 * Drives the project cost-confirmation REST service over HTTP on a workflow set up in the
 * database. Started prepares the shared test flow under code 1401 and starts a confirmation for
 * each new project as UserA, so each case waits at 审核 for UserB. The tests then read those cases
 * through the case list, the paged boxes and the form, and post the form to finish them. Project
 * numbers are new each time, so projectNum filters return only one test's rows.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 140's project audit service (Services/Peldavia_RalteTecCitySvr_CityServer_ProjectAudit_CALDEMEX/REST/ProjectAuditREST.svc):
    /// the cost confirmation of projects (工程造价确认) on the flow whose code is the auditConfirmFlow setting (1401),
    /// here the two-step test flow (受理 by 测试甲 → 审核 by 测试乙) under that code, through 274's FundsConfirm.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectAuditTests
    {
        private const string Svc = "/Services/Peldavia_RalteTecCitySvr_CityServer_ProjectAudit_CALDEMEX/REST/ProjectAuditREST.svc/ProjectAudit/";
        private const string UnknownUser = "9599";

        private static string Project(string name)
        {
            // PA- followed by eight hex digits of a new Guid keeps each project number apart from
            // earlier runs.
            string num = "PA-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            WorkflowData.Execute("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME) VALUES (@p0, @p1)", num, name);
            return num;
        }

        /// <summary>The test flow under the setting's code, the projects' confirmations started by 测试甲: their cases wait at 审核 for 测试乙.</summary>
        private static string[] Started(params string[] names)
        {
            WorkflowData.EnsureFlow();
            // The start operation finds its flow by code 1401, so the test flow is given that code
            // after EnsureFlow.
            WorkflowData.Execute("UPDATE FLOWCTRLTBL SET 流程编码 = 1401 WHERE 流程ID = @p0", WorkflowData.FlowId);
            string[] nums = names.Select(Project).ToArray();
            // The reply holds the number of started cases as element text, so two projects must
            // show >2<.
            Assert.That(Site.Get(Svc + WorkflowData.UserA + "/AuditConfirmStart/?projectNo=" + string.Join(",", nums)), Does.Contain(">" + nums.Length + "<"));
            return nums;
        }

        private static XElement Xml(string path)
        {
            using (var response = Site.Send("GET", path))
            {
                // A non-200 status fails here with the path as the message, before the body is
                // parsed.
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), path);
                return XElement.Parse(Site.Read(response));
            }
        }

        private static string Value(XElement e, string name)
        {
            // Matches on local name only, so the reply's namespace does not matter; Single throws
            // when the child is missing or repeated.
            return e.Elements().Single(c => c.Name.LocalName == name).Value;
        }

        private static XElement[] Box(string box, string user, string projectNum, string pageSize = "10")
        {
            XElement answer = Xml(Svc + user + "/" + box + "?projectName=&projectNum=" + projectNum + "&pageSize=" + pageSize + "&pageIndex=1&sortFields=&direction=");
            XElement[] rows = answer.Descendants().Where(e => e.Name.LocalName == "projectAuditConfirm").ToArray();
            // totalRecords must equal the rows on the page. With pageSize 10 and a single project
            // number, all rows fit on page 1.
            Assert.That(Value(answer, "totalRecords"), Is.EqualTo(rows.Length.ToString()));
            return rows;
        }

        private static int Status(string method, string path, string body = null)
        {
            using (var response = Site.Send(method, path, body))
                return (int)response.StatusCode;
        }

        [Test]
        public void StartingAConfirmationOpensACaseForEachProjectAndHandsItOn()
        {
            string[] nums = Started("造价确认一", "造价确认二");
            foreach (string num in nums)
            {
                // Each project gets a case named 工程造价确认_ plus its number, already handed on from
                // 受理 to 审核.
                string caseNo = Convert.ToString(WorkflowData.Scalar("SELECT CASENO FROM PROJECTAUDITCONFIRM WHERE PROJECTNUM = @p0", num));
                Assert.That(WorkflowData.Scalar("SELECT 案件名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("工程造价确认_" + num));
                Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("审核"));
            }
            string other = Project("无人启动");
            // An unknown user still gets an answer, but it shows 0 started and no confirmation row
            // is written.
            Assert.That(Site.Get(Svc + UnknownUser + "/AuditConfirmStart/?projectNo=" + other), Does.Contain(">0<"), "an unknown user starts nothing");
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECTAUDITCONFIRM WHERE PROJECTNUM = @p0", other), Is.EqualTo(0));
        }

        [Test]
        public void ConfirmCaseListShowsTheHandlersCasesWithTheirProjects()
        {
            string num = Started("造价确认列表")[0];
            XElement flowCase = Xml(Svc + WorkflowData.UserB + "/getConfirmCaseList/").Elements()
                .Single(c => Value(c, "projectNum") == num);
            Assert.That(Value(flowCase, "projectName"), Is.EqualTo("造价确认列表"));
            Assert.That(Value(flowCase, "activeName"), Is.EqualTo("审核"));
            // Once the case is handed on, it is gone from the list of its sponsor, UserA.
            Assert.That(Xml(Svc + WorkflowData.UserA + "/getConfirmCaseList/").Elements().Where(c => Value(c, "projectNum") == num), Is.Empty, "handed on by its sponsor");
            // An unknown user makes the list answer 500.
            Assert.That(Status("GET", Svc + UnknownUser + "/getConfirmCaseList/"), Is.EqualTo(500), "an unknown user");
        }

        [Test]
        public void CostConfirmBoxPagesTheHandlersProjectsWithTheirSteps()
        {
            string num = Started("造价确认箱")[0];
            XElement row = Box("contactCostConfirm", WorkflowData.UserB.ToString(), num).Single();
            Assert.That(Value(row, "PROJECTNAME"), Is.EqualTo("造价确认箱"));
            Assert.That(Value(row, "activeName"), Is.EqualTo("审核"));
            Assert.That(Box("contactCostConfirm", WorkflowData.UserA.ToString(), num), Is.Empty);
            // A page size that does not parse ends in 500.
            Assert.That(Status("GET", Svc + WorkflowData.UserB + "/contactCostConfirm?projectName=&projectNum=" + num + "&pageSize=ten&pageIndex=1&sortFields=&direction="), Is.EqualTo(500), "a page size that is no number");
        }

        [Test]
        public void ConfirmFormIsReadSavedAndTheCaseFinished()
        {
            string num = Started("造价确认表")[0];
            XElement form = Xml(Svc + WorkflowData.UserB + "/ConfirmForm/" + num);
            string caseNo = Value(form, "caseNo");
            Assert.That(Value(form, "paid"), Is.EqualTo("0"));
            // For a project with no confirmation, the form comes back as an element with nil set
            // to true.
            Assert.That(Xml(Svc + WorkflowData.UserB + "/ConfirmForm/PA-none").Attributes().Single(a => a.Name.LocalName == "nil").Value, Is.EqualTo("true"));

            string body = "{\"projectNum\":\"" + num + "\",\"caseNo\":\"" + caseNo + "\",\"paid\":120.5,\"unpaid\":30,\"designcost\":8}";
            // Posting as an unknown user still answers 200, yet the case stays at 审核.
            Assert.That(Status("POST", Svc + UnknownUser + "/ConfirmForm/" + num, body), Is.EqualTo(200));
            Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("审核"), "an unknown user hands nothing on");

            // When the handler posts, the values are saved and the case, being at its last step,
            // leaves FLOWDOINGCASE.
            Assert.That(Status("POST", Svc + WorkflowData.UserB + "/ConfirmForm/" + num, body), Is.EqualTo(200));
            form = Xml(Svc + WorkflowData.UserB + "/ConfirmForm/" + num);
            Assert.That(new[] { Value(form, "paid"), Value(form, "unpaid"), Value(form, "designcost") }, Is.EqualTo(new[] { "120.5", "30", "8" }));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0), "the case is handed on past its last step");
        }

        [Test]
        public void FinishedConfirmationsAreInTheHandlersDoneBoxAndTheGatheredFiles()
        {
            string num = Started("造价确认归档")[0];
            string caseNo = Convert.ToString(WorkflowData.Scalar("SELECT CASENO FROM PROJECTAUDITCONFIRM WHERE PROJECTNUM = @p0", num));
            Assert.That(Box("currentUserDoneBox", WorkflowData.UserB.ToString(), num), Is.Empty);
            Assert.That(Box("gatherFile", WorkflowData.UserB.ToString(), num), Is.Empty, "not yet finished");
            // The body carries only caseNo and totalfor; the project number comes from the path.
            Assert.That(Status("POST", Svc + WorkflowData.UserB + "/ConfirmForm/" + num, "{\"caseNo\":\"" + caseNo + "\",\"totalfor\":99}"), Is.EqualTo(200));

            Assert.That(Box("currentUserDoneBox", WorkflowData.UserB.ToString(), num).Select(r => Value(r, "CASENO")), Is.EqualTo(new[] { caseNo }));
            // The gathered files are expected to appear for UserA as well, not only for the
            // handler who finished the case.
            Assert.That(Box("gatherFile", WorkflowData.UserA.ToString(), num).Select(r => Value(r, "TOTALFOR")), Is.EqualTo(new[] { "99" }));
            Assert.That(Status("GET", Svc + UnknownUser + "/currentUserDoneBox?projectName=&projectNum=" + num + "&pageSize=10&pageIndex=1&sortFields=&direction="), Is.EqualTo(500), "an unknown user");
            // An empty page size also answers 500.
            Assert.That(Status("GET", Svc + WorkflowData.UserB + "/gatherFile?projectName=&projectNum=" + num + "&pageSize=&pageIndex=1&sortFields=&direction="), Is.EqualTo(500), "no page size");
        }
    }
}
