/*
 * Drives the design-chart REST service end to end against SQL Server. Each test creates a project
 * and applies for its chart, which starts a case in the three-step check flow. It then moves that
 * case through the flow or changes its holder, and checks both the HTTP answers and the rows the
 * service wrote. SetUp makes sure the flow and its node flag exist before every test. Applied is
 * the shared entry point and returns the case number that later calls key on. Box reads one user's
 * paged box for a single project and checks its total.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 116's design charts (Services/Peldavia_MapGISCitySvr_CityServer_DesignChart/REST/DesignChartREST.svc) through 111's
    /// DesignChart: a project's chart applied for, its case of the flow 设计图审核 (ProjectFlowData's: 申请 → 审核 → 出图归档) checked
    /// by its owner, put out and filed, its boxes, its owner changed.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class DesignChartTests
    {
        /// <summary>
        /// Every request URL is built from this path, relative to the site's base. It ends in a
        /// slash so operation names can be appended directly.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_DesignChart/REST/DesignChartREST.svc/";

        [SetUp]
        public void Flow()
        {
            // Runs before each test so the flow exists with its three steps in this order. The
            // Step asserts after apply, verify and output depend on that order.
            ProjectFlowData.Ensure("设计图审核", "申请", "审核", "出图归档");
            // The check is done by one in charge with others assisting (协办标志 1): its owner may be changed there.
            WorkflowData.Execute("UPDATE FLOWNODE SET 本节点协办标志 = 1 WHERE 流程ID = @p0 AND 节点名称 = N'审核'", ProjectFlowData.FlowId);
        }

        /// <summary>A chart of a new project applied for by 测试甲, its case handed to its owner 测试乙 to check; its case number.</summary>
        private static string Applied(string num, string name)
        {
            // The project has to exist before the chart is applied for, because applying marks
            // that project's ISHASDESIGNCHART by its number.
            Site.Post(ProjectTests.Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"" + name + "\"}");
            // The JSON keys and the "Appaly" operation name are sent as the service expects them.
            // The answer is raw XML text, so ">2<" is matched as an element value without parsing.
            Assert.That(Site.Post(Svc + "DesignChart/" + WorkflowData.UserA + "/Appaly", "{\"ProjectName\":\"" + name + "\",\"ProjectNum\":\"" + num + "\",\"Designchart\":\"a.dwg\",\"Designer\":\"张工\",\"Owner\":\"" + WorkflowData.UserB + "\"}"), Does.Contain(">2<"), "the chart and its project's mark");
            // The case number comes from the table, not the answer, so only this project's chart
            // row can match. Convert.ToString turns a missing value into an empty string rather
            // than throwing.
            return Convert.ToString(WorkflowData.Scalar("SELECT CASENUM FROM DESIGNDCHARTINFO WHERE PROJECTNUM = @p0", num));
        }

        private static XElement[] Box(string box, int user, string num)
        {
            // Paging is fixed to the first ten rows and only the project number filters, so each
            // test sees just its own charts.
            XElement answer = Xml(Site.Get(Svc + "DesignChart/" + user + "/" + box + "?projectName=&projectNum=" + num + "&pageSize=10&pageIndex=1&sortFields=&direction="));
            XElement[] charts = All(answer, "DesignChartInfo");
            // totalRcdNum must equal the number of returned DesignChartInfo elements. With
            // pageSize 10 this holds only while a box has at most ten rows for the project; these
            // tests keep it to one.
            Assert.That(V(answer, "totalRcdNum"), Is.EqualTo(charts.Length.ToString()), box);
            return charts;
        }

        [Test]
        public void AChartIsAppliedForCheckedPutOutAndFiled()
        {
            // Unique gives a fresh number and name, so charts left by earlier runs never match.
            string num = ProjectFlowData.Unique("DC-"), name = ProjectFlowData.Unique("设计图工程");
            string caseNo = Applied(num, name);
            // After the apply, the case waits at the check step held by UserB, the owner named in
            // the apply body.
            Assert.That(new object[] { ProjectFlowData.Step(caseNo), ProjectFlowData.Holder(caseNo) }, Is.EqualTo(new object[] { "审核", WorkflowData.UserB }));
            Assert.That(WorkflowData.Scalar("SELECT ISHASDESIGNCHART FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num), Is.EqualTo("是"));
            Assert.That(Xml(Site.Get(Svc + "DesignChart/GetDesignChartOwner?projectNum=" + num)).Value, Is.EqualTo(WorkflowData.UserB.ToString()));
            // Single fails unless the owner's verify box holds exactly one chart for this project.
            // The applicant's box stays empty because the case is not his.
            XElement checking = Box("DesignChartVerify", WorkflowData.UserB, num).Single();
            Assert.That(new[] { V(checking, "activeName"), V(checking, "Designer") }, Is.EqualTo(new[] { "审核", "张工" }));
            Assert.That(Box("DesignChartVerify", WorkflowData.UserA, num), Is.Empty);

            // Verifying with underTakeMans set hands the case to UserA at the output step. An
            // empty answer value means success.
            Assert.That(Xml(Site.Post(Svc + "DesignChart/" + WorkflowData.UserB + "/Verify", "{\"CaseNum\":\"" + caseNo + "\",\"VerifyIdea\":\"可以出图\",\"operaMsg\":\"同意\",\"underTakeMans\":\"" + WorkflowData.UserA + "\"}")).Value, Is.Empty);
            Assert.That(new object[] { ProjectFlowData.Step(caseNo), ProjectFlowData.Holder(caseNo) }, Is.EqualTo(new object[] { "出图归档", WorkflowData.UserA }));
            Assert.That(V(Box("OutPutDesignChart", WorkflowData.UserA, num).Single(), "VerifyIdea"), Is.EqualTo("可以出图"));

            // Output ends the flow, so Step returns null. The final chart name then shows in the
            // filing box.
            Assert.That(Xml(Site.Post(Svc + "DesignChart/" + WorkflowData.UserA + "/OutPutChart", "{\"CaseNum\":\"" + caseNo + "\",\"OutputChartDate\":\"2030-01-02\",\"FinalDesignChart\":\"b.dwg\"}")).Value, Is.Empty);
            Assert.That(ProjectFlowData.Step(caseNo), Is.Null, "filed");
            Assert.That(V(Box("GatheringFile", WorkflowData.UserA, num).Single(), "FinalDesignChart"), Is.EqualTo("b.dwg"));
            // DesignPrjList lists the project only while it has no amount rows. Inserting one
            // PROJECTAMOUNT row takes it off the list.
            Assert.That(Box("DesignPrjList", WorkflowData.UserA, num).Select(c => V(c, "ProjectNum")), Is.EqualTo(new[] { num }));
            WorkflowData.Execute("INSERT INTO PROJECTAMOUNT (PROJECTNUM, PIPEDIAMETER, PIPELENGTH) VALUES (@p0, 'DN100', 10)", num);
            Assert.That(Box("DesignPrjList", WorkflowData.UserA, num), Is.Empty, "its amounts are in");

            Assert.That(All(Xml(Site.Get(Svc + "DesignChart/" + WorkflowData.UserA + "/DesignChartDetailInfoBox?projectName=&projectNum=" + num)), "DesignChartInfo").Select(c => V(c, "CaseNum")), Is.EqualTo(new[] { caseNo }));
            // An unknown project number answers an empty owner, not an error.
            Assert.That(Xml(Site.Get(Svc + "DesignChart/GetDesignChartOwner?projectNum=none")).Value, Is.Empty, "no chart of the project");
        }

        [Test]
        public void AChartsOwnerIsChangedAndTheChartEditedAndDeleted()
        {
            string num = ProjectFlowData.Unique("DC-");
            string caseNo = Applied(num, "换人工程");
            // Changing the owner at the check step moves the holder to UserA while the step stays
            // the same. This depends on the assist flag that SetUp sets on that node.
            Assert.That(Xml(Site.Get(Svc + "DesignChart/" + WorkflowData.UserB + "/ChangeDesignChartOwner?projectNum=" + num + "&ownerId=" + WorkflowData.UserA)).Value, Is.Empty);
            Assert.That(new object[] { ProjectFlowData.Step(caseNo), ProjectFlowData.Holder(caseNo) }, Is.EqualTo(new object[] { "审核", WorkflowData.UserA }));
            Assert.That(Xml(Site.Get(Svc + "DesignChart/GetDesignChartOwner?projectNum=" + num)).Value, Is.EqualTo(WorkflowData.UserA.ToString()));
            // For an unknown project the same operation answers with message text instead of an
            // empty value.
            Assert.That(Xml(Site.Get(Svc + "DesignChart/" + WorkflowData.UserB + "/ChangeDesignChartOwner?projectNum=none&ownerId=1")).Value, Is.EqualTo("未查询到对应工程编号的设计图流程"));

            // PUT, GET and DELETE key on the row ID, not the case number, so the ID is read from
            // the table.
            string id = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM DESIGNDCHARTINFO WHERE PROJECTNUM = @p0", num));
            // Site.Send returns a response that the using block disposes. ">1<" in its body means
            // one row was changed.
            using (var put = Site.Send("PUT", Svc + "DesignChart/" + id, "{\"ProjectName\":\"换人工程\",\"ProjectNum\":\"" + num + "\",\"CaseNum\":\"" + caseNo + "\",\"Designer\":\"李工\"}"))
                Assert.That(Site.Read(put), Does.Contain(">1<"));
            Assert.That(V(Xml(Site.Get(Svc + "DesignChart/" + id)), "Designer"), Is.EqualTo("李工"));
            using (var delete = Site.Send("DELETE", Svc + "DesignChart/" + id))
                Assert.That(Site.Read(delete), Does.Contain(">1<"));
            // After the delete, a GET of the same ID answers a nil element, so the raw text is
            // searched for nil="true".
            Assert.That(Site.Get(Svc + "DesignChart/" + id), Does.Contain("nil=\"true\""));
        }
    }
}
