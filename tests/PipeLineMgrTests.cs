/*
 * Checks the PipeLineMgrREST service through one pipeline workflow: approval, the project number,
 * the case boxes of two users and a handover. Box reads the first page of a user's box filtered by
 * the unique project name. EnsureFlow has to run first so the flow type named in the approval
 * exists; each later step depends on the state the step before it leaves.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 143's pipeline projects (Services/MapGisCity_PRINOTO_PipeLineManager/REST/PipeLineMgrREST.svc) through 157's PipeLineMgr:
    /// a project approved into its type's flow with a new number, listed in its user's boxes, and its case handed on.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PipeLineMgrTests
    {
        private const string Svc = "/Services/MapGisCity_PRINOTO_PipeLineManager/REST/PipeLineMgrREST.svc/";

        private static XElement[] Box(string box, int user, string name)
        {
            // Only the project name is set among the filters, so the box holds this test's case
            // alone.
            return All(Xml(Site.Get(Svc + "PipeLine/" + user + "/" + box + "?projectName=" + Uri.EscapeDataString(name) + "&projectNo=&pageSize=10&pageIndex=1&sortFields=&direction=")), "PipeLineProjectCaseInfo");
        }

        [Test]
        public void AProjectIsApprovedListedAndHandedOn()
        {
            WorkflowData.EnsureFlow();
            string name = ProjectFlowData.Unique("管线工程");
            XElement made = Xml(Site.Post(Svc + "PipeLine/" + WorkflowData.UserA + "/PipeProjectApproval", "{\"ProjectName\":\"" + name + "\",\"ProjectType\":\"测试流程\",\"ProjectAddr\":\"解放路\"}"));
            Assert.That(V(made, "statusCode"), Is.EqualTo("0000"), V(made, "errMsg"));
            XElement no = Xml(Site.Get(Svc + "PipeLine/" + WorkflowData.UserA + "/GainProjectNo?projectType=" + Uri.EscapeDataString("测试流程")));
            Assert.That(V(no, "getMe"), Does.StartWith(WorkflowData.FlowId + DateTime.Now.Year.ToString()));

            XElement doing = Box("DoingBox", WorkflowData.UserA, name).Single();
            // The approval answer's getMe carries the new step id, which matches the StepID shown
            // in the first user's DoingBox.
            Assert.That(new[] { V(doing, "ActiveName"), V(doing, "StepID") }, Is.EqualTo(new[] { "受理", V(made, "getMe") }));
            // The second user sees nothing before the handover.
            Assert.That(Box("DoingBox", WorkflowData.UserB, name), Is.Empty);

            // One body serves the tree query and the handover: direction 1 goes forward, and
            // undertakeman names the next activity and its user as activity/user.
            string step = "{\"stepID\":" + V(doing, "StepID") + ",\"direction\":1,\"undertakeman\":\"" + WorkflowData.CheckActivity + "/" + WorkflowData.UserB + "\",\"opinion\":\"同意\"}";
            Assert.That(Site.Post(Svc + "WorkFlow/GetHandoverTree", step), Does.Contain("审核"));
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseHandOver", step)).Value, Is.Empty);
            Assert.That(Box("DoneBox", WorkflowData.UserA, name).Select(c => V(c, "ActiveName")), Is.EqualTo(new[] { "受理" }));
            Assert.That(Box("DoingBox", WorkflowData.UserB, name).Select(c => V(c, "ActiveName")), Is.EqualTo(new[] { "审核" }));

            // A project type without a flow is refused with 1019, and stepID 0 gives the
            // request-error text.
            Assert.That(V(Xml(Site.Post(Svc + "PipeLine/" + WorkflowData.UserA + "/PipeProjectApproval", "{\"ProjectName\":\"" + name + "\",\"ProjectType\":\"无此流程\"}")), "statusCode"), Is.EqualTo("1019"), "a type without a flow");
            Assert.That(Xml(Site.Post(Svc + "WorkFlow/CaseFinish", "{\"stepID\":0}")).Value, Is.EqualTo("数据请求错误"), "no step");
        }
    }
}
