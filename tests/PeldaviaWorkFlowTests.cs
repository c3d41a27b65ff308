/*
 * Drives the workflow REST service against a case of the two-step flow 工程管理, which each test
 * starts fresh, and reads every XML answer through the statically imported Xml helper and the
 * Texts flattening below. One test asks whom the 受理 step may go to, by GET and by form POST, and
 * who undertakes the flow's second node. Another hands the case on through FlowCaseBaseOpera
 * directly, then lists and changes the undertaker of the 审核 step and checks LANDFLOWGLOB. The
 * third puts a small data dictionary in and reads it back by node name and node id.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 106's workflow service (Services/Peldavia_MapGISCitySvr_CityServer_WorkFlow/REST/WorkFlowREST.svc) through 288's
    /// FlowCaseBaseOpera and CityWorkFlowDLL's WorkFlowSupport: whom a case's step may go to, its undertaker changed, the
    /// business database's data dictionary, on a case of ProjectFlowData's flow (受理 → 审核, named 工程管理).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PeldaviaWorkFlowTests
    {
        /// <summary>
        /// Relative to the site root that Site sends to; each test appends a route, and most
        /// workFlow routes carry WorkflowData.UserA as a path segment.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_WorkFlow/REST/WorkFlowREST.svc/";
        private const string FlowName = "工程管理";

        /// <summary>A case of the flow started by 测试甲 (095's service starts cases of the flow named 工程管理).</summary>
        private static string NewCase()
        {
            // Ensure runs before every case so the flow and its two steps exist whichever test
            // runs first. The case is then created through ProjectTests.Svc, not this fixture's
            // Svc, and must sit at 受理, the step the tests ask about.
            ProjectFlowData.Ensure(FlowName, "受理", "审核");
            string caseNo = Xml(Site.Get(ProjectTests.Svc + "Project/Flow/" + WorkflowData.UserA + "/CreateCase?caseName=" + ProjectFlowData.Unique("工作流案件"))).Value;
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("受理"));
            return caseNo;
        }

        /// <summary>
        /// Flattens an answer to the values of every element named Text at any depth, ignoring
        /// namespaces, so assertions can look for step and user names without knowing the tree's
        /// shape.
        /// </summary>
        private static string[] Texts(XElement tree)
        {
            return tree.Descendants().Where(e => e.Name.LocalName == "Text").Select(e => e.Value).ToArray();
        }

        [Test]
        public void TheUsersAStepMayGoToAreItsNextActivitysUsers()
        {
            string caseNo = NewCase();
            // The step name is escaped because it is Chinese; the answer's Text values must hold
            // the next step 审核 and its users.
            XElement tree = Xml(Site.Get(Svc + "workFlow/" + WorkflowData.UserA + "/handoverUserList?caseNum=" + caseNo + "&activeName=" + Uri.EscapeDataString("受理")));
            Assert.That(Texts(tree), Does.Contain("审核").And.Contain("测试甲").And.Contain("测试乙"));
            XElement posted = Xml(Site.Post(Svc + "workFlow/" + WorkflowData.UserA + "/handoverUserList", "caseNum=" + caseNo + "&activeName=" + Uri.EscapeDataString("受理"), "application/x-www-form-urlencoded"));
            // The form POST of the same two parameters must yield the same texts, in the same
            // order, as the query-string GET.
            Assert.That(Texts(posted), Is.EqualTo(Texts(tree)));
            // An unknown case number gives an element marked nil rather than an error status, so
            // only the raw text is checked.
            Assert.That(Site.Get(Svc + "workFlow/" + WorkflowData.UserA + "/handoverUserList?caseNum=none&activeName=x"), Does.Contain("nil=\"true\""), "no such case");

            // This route has no user segment and asks by flow name who may undertake the second
            // node, so 测试乙 is expected.
            XElement second = Xml(Site.Get(Svc + "WorkFlow/WFGetCaseSecondNodeUndertakemen?flowName=" + Uri.EscapeDataString(FlowName)));
            Assert.That(Texts(second), Does.Contain("测试乙"));
        }

        [Test]
        public void ACasesUndertakerIsChanged()
        {
            string caseNo = NewCase();
            // Before any handover the case has no earlier step, so the service answers HTTP 500.
            // Send is used so the status code can be read without parsing a body, and the using
            // disposes the response.
            using (var fresh = Site.Send("POST", Svc + "workFlow/" + WorkflowData.UserA + "/editUndertakeUserList", "caseNum=" + caseNo + "&activeName=" + Uri.EscapeDataString("受理"), "application/x-www-form-urlencoded"))
                Assert.That((int)fresh.StatusCode, Is.EqualTo(500), "a case not yet handed on has no step before");
            // Hands the case on from 受理 with the opinion 同意 through the library rather than the
            // service; an empty return is the expected result, and afterwards the case is at 审核.
            Assert.That(new RalveNia.BLL.CityWorkFlowDLL.FlowCaseBaseOpera(WorkflowData.UserA.ToString()).caseHandOverWithCaseNum(caseNo, "同意", WorkflowData.UserA.ToString()), Is.Empty);
            XElement editable = Xml(Site.Post(Svc + "workFlow/" + WorkflowData.UserA + "/editUndertakeUserList", "caseNum=" + caseNo + "&activeName=" + Uri.EscapeDataString("审核"), "application/x-www-form-urlencoded"));
            Assert.That(Texts(editable), Does.Contain("审核").And.Contain("测试乙"));

            // Moving the undertaker to user B answers with that user's name; the next two asserts
            // check that the holder changed and that LANDFLOWGLOB stores 转办 as B's 承办意见.
            Assert.That(Xml(Site.Get(Svc + "workFlow/EditUndertakeMan?userID=" + WorkflowData.UserB + "&caseNum=" + caseNo + "&opinion=" + Uri.EscapeDataString("转办"))).Value, Is.EqualTo("测试乙"));
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));
            Assert.That(WorkflowData.Scalar("SELECT 承办意见 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 承办人ID = @p1", caseNo, WorkflowData.UserB), Is.EqualTo("转办"));
            // An unknown case gives an empty value, not an error.
            Assert.That(Xml(Site.Get(Svc + "workFlow/EditUndertakeMan?userID=" + WorkflowData.UserB + "&caseNum=none&opinion=x")).Value, Is.Empty, "no such case");
        }

        [Test]
        public void TheDataDictionaryIsReadByNodeAndValue()
        {
            // The SELECT below finds the parent row by this name alone, so the name must match no
            // other row.
            string parent = ProjectFlowData.Unique("字典");
            // PARENTID -1 puts the parent at the top level; its NODEID is not inserted here and is
            // read back by name next.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, '', -1, 1)", parent);
            int parentId = Convert.ToInt32(WorkflowData.Scalar("SELECT NODEID FROM SYSDATADICTIONARY WHERE NODENAME = @p0", parent));
            // The children go in out of order, 乙项 with ORDERID 2 before 甲项 with 1, so the listing
            // below shows it sorts by ORDERID rather than by insertion.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (N'乙项', N'值乙', @p0, 2)", parentId);
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (N'甲项', N'值甲', @p0, 1)", parentId);

            XElement[] items = All(Xml(Site.Get(Svc + "workFlow/" + WorkflowData.UserA + "/?nodeName=" + Uri.EscapeDataString(parent))), "DataDict");
            Assert.That(items.Select(i => V(i, "NODENAME")), Is.EqualTo(new[] { "甲项", "乙项" }), "in their order");
            // After sorting, items[1] is 乙项, so reading by its node id must give 值乙.
            string id = V(items[1], "NODEID");
            Assert.That(Xml(Site.Get(Svc + "workFlow/" + WorkflowData.UserA + "/dictionaryValue?dictionaryName=" + Uri.EscapeDataString(parent) + "&nodeId=" + id)).Value, Is.EqualTo("值乙"));
            // A node id no row has gives an empty value.
            Assert.That(Xml(Site.Get(Svc + "workFlow/" + WorkflowData.UserA + "/dictionaryValue?dictionaryName=" + Uri.EscapeDataString(parent) + "&nodeId=-5")).Value, Is.Empty);
            // Without a node name every entry is listed, parents and children alike.
            Assert.That(All(Xml(Site.Get(Svc + "workFlow/" + WorkflowData.UserA + "/dictionaryValues")), "DataDict").Select(i => V(i, "NODENAME")), Does.Contain(parent).And.Contain("甲项"));
        }
    }
}
