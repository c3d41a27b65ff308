/*
 * Calls the PipeLineFlex REST service over the test site and checks its XML answers against rows
 * the tests write straight into SQL Server. Get and Content wrap a GET and pull the child values
 * out of the single resultContent element, so the assertions compare plain string arrays. The
 * extent test chains save, read, save again and read, so later calls address the id that the first
 * save returned. The project test builds its project through PipeLineAndroidTests.Project, then
 * inserts report and state rows whose times and flags decide what each list returns.
 */
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 229 MapgisCity_GCGL_GL_PipeLine_Flex (Services/MapgisCity_GCGL_GL_PipeLine_Flex/REST/PipeLineFlex.svc): a project's extent saved
    /// and read back, the pipeline projects with their bid sections, and a project's supervision reports and construction states
    /// over the time asked, on a project the test puts in (PipeLineAndroidTests.Project).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PipeLineFlexTests
    {
        private const string Svc = "/Services/MapgisCity_GCGL_GL_PipeLine_Flex/REST/PipeLineFlex.svc/";

        private static XElement Get(string operation)
        {
            return Xml(Site.Get(Svc + operation));
        }

        private static string[] Content(XElement answer)
        {
            // Single throws when the answer has no resultContent element or more than one, so a
            // missing result fails the test instead of giving an empty array.
            return All(answer, "resultContent").Single().Elements().Select(e => e.Value).ToArray();
        }

        [Test]
        public void AnExtentIsSavedAndReadBack()
        {
            // An empty geomID creates a new extent, and the one value in resultContent is its new
            // id, which the following calls reuse.
            XElement saved = Xml(Site.Post(Svc + "savePipeProjExtent", "{\"geomID\":\"\",\"geometry_CityIGSString\":\"5,5;6,6;7,5\"}"));
            Assert.That(V(saved, "ResultCode"), Is.EqualTo("1"), V(saved, "ResultErrorDetail"));
            string id = Content(saved).Single();
            Assert.That(Content(Get("getProjExtent?geomID=" + id)), Is.EqualTo(new[] { "5,5;6,6;7,5" }));
            // Saving again with that id changes the same extent: the answer repeats the id, and
            // the read returns the new ring of points instead of the old one.
            XElement changed = Xml(Site.Post(Svc + "savePipeProjExtent", "{\"geomID\":\"" + id + "\",\"geometry_CityIGSString\":\"8,8;9,9;8,9\"}"));
            Assert.That(Content(changed), Is.EqualTo(new[] { id }));
            Assert.That(Content(Get("getProjExtent?geomID=" + id)), Is.EqualTo(new[] { "8,8;9,9;8,9" }));

            // Both failures answer ResultCode -1: an empty geometry string, and an id that matches
            // no saved extent.
            Assert.That(V(Xml(Site.Post(Svc + "savePipeProjExtent", "{\"geomID\":\"\",\"geometry_CityIGSString\":\"\"}")), "ResultCode"), Is.EqualTo("-1"), "no geometry");
            Assert.That(V(Xml(Site.Post(Svc + "savePipeProjExtent", "{\"geomID\":\"987654321\",\"geometry_CityIGSString\":\"1,1\"}")), "ResultCode"), Is.EqualTo("-1"), "no such extent");
            Assert.That(V(Get("getProjExtent?geomID=987654321"), "ResultMessage"), Is.EqualTo("查询工程范围失败"));
        }

        [Test]
        public void AProjectItsBidSectionsReportsAndStatesAreListed()
        {
            string name = ProjectFlowData.Unique("管线工程");
            // ids[0] is the project and ids[1] its bid section; every later query passes them in
            // that order.
            int[] ids = PipeLineAndroidTests.Project(name);
            XElement all = All(Get("getAllPipeProjList"), "PipeProjInfo").Single(p => V(p, "projectName") == name);
            Assert.That(new[] { V(all, "caseNo"), V(all, "bidID"), V(all, "bidName"), V(all, "projectGeom") }, Is.EqualTo(new[] { name, ids[1].ToString(), "一标段", "1,1;2,2;3,1" }));
            XElement one = All(Get("getProj_BidInfo?projectID=" + ids[0] + "&bidID=" + ids[1]), "PipeProjInfo").Single();
            Assert.That(new[] { V(one, "projectName"), V(one, "projectMan") }, Is.EqualTo(new[] { name, "李工" }));
            // Setting the project's own number afterwards shows that caseNo still carries the case
            // number, which here is the unique name.
            Execute("UPDATE CIV_GLGD_PIPELINEPRO_MAIN SET PROJECTNO = N'GX-001' WHERE PROJECTID = @p0", ids[0]);
            Assert.That(V(All(Get("getProj_BidInfo?projectID=" + ids[0] + "&bidID="), "PipeProjInfo").Single(), "caseNo"), Is.EqualTo(name), "the case number, not the project number");
            // The projectID is the URL-encoded text 1 or 1=1, which is not a number; the service
            // returns its failure message and no project rows.
            XElement notNumber = Get("getProj_BidInfo?projectID=1%20or%201%3D1&bidID=");
            Assert.That(new object[] { V(notNumber, "ResultMessage"), All(notNumber, "PipeProjInfo").Length }, Is.EqualTo(new object[] { "获取指定的工程或标段信息失败", 0 }));

            // These two reports are a month apart; the first is kept (EXIST 1) and the second is
            // marked gone (EXIST 0), so only the first may be listed.
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_EVENT_INFO (PROJECTID, BIDSECTIONID, CASENO, TYPE, REPORTER, REPORTTIME, DETAIL, EXIST) VALUES (@p0, @p1, @p2, N'监管', N'王五', '2031-05-02 10:00:00', N'回填不实', 1)", ids[0], ids[1], name);
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_EVENT_INFO (PROJECTID, BIDSECTIONID, CASENO, TYPE, REPORTER, REPORTTIME, DETAIL, EXIST) VALUES (@p0, @p1, @p2, N'监管', N'王五', '2031-06-02 10:00:00', N'已删', 0)", ids[0], ids[1], name);
            // The state row sets no EXIST column, yet the list reports exist as 1; its bid id is
            // passed as text.
            Execute("INSERT INTO CIV_GLGD_PIPELINEPRO_STATE_INFO (PROJECTID, BIDID, STATE, REPORTERID, REPORTER, REPORTTIME, ISFINISH) VALUES (@p0, @p1, N'开挖', 9, N'王五', '2031-05-03 10:00:00', 0)", ids[0], ids[1].ToString());
            string p = "?projectID=" + ids[0] + "&bidID=" + ids[1];
            Assert.That(All(Get("getPipeReportList" + p + "&startTime=&endTime="), "PipeReportInfo").Select(r => V(r, "detail")), Is.EqualTo(new[] { "回填不实" }), "the deleted one left out");
            // Empty times set no limit; a June window leaves out the only kept report, which is
            // dated 2 May.
            Assert.That(All(Get("getPipeReportList" + p + "&startTime=2031-06-01&endTime=2031-07-01"), "PipeReportInfo"), Is.Empty);
            XElement state = All(Get("getPipeStateList" + p + "&startTime=2031-05-01&endTime=2031-05-31"), "ProjectState").Single();
            Assert.That(new[] { V(state, "state"), V(state, "exist") }, Is.EqualTo(new[] { "开挖", "1" }), "no EXIST is 1");
            // bidID=x is not a number, so the state list comes back empty and not as an error.
            Assert.That(All(Get("getPipeStateList?projectID=" + ids[0] + "&bidID=x&startTime=&endTime="), "ProjectState"), Is.Empty, "a bid section that is no number");
        }
    }
}
