/*
 * Tests the construction management REST service end to end. Designed amounts are posted, changed
 * by PUT and removed by DELETE. A budget is posted and updated; the update adds a row where none
 * exists. Monthly progress is posted and read back with running totals. For projects under
 * construction, rows are seeded directly in SQL Server (state, building unit, patrol, log,
 * supervision and progress) and the service's lists are checked against them. Write calls answer
 * with a count element, so ">1<" means one row changed and ">0<" none.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 135's construction management (Services/Peldavia_MapGISCitySvr_CityServer_ProjectConstruction/REST/ProjectConstructionREST.svc)
    /// through 277's Construction: a project's designed amounts, budget and monthly progress, and the projects in hand with their
    /// patrols, construction logs and supervision, with the units that build them (FLOW_GROUPS by code).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectConstructionTests
    {
        /// <summary>
        /// Unlike the other services, every operation sits under the ProjectConstruction/ path.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_ProjectConstruction/REST/ProjectConstructionREST.svc/ProjectConstruction/";

        [Test]
        public void DesignedAmountsAndTheBudgetAreKept()
        {
            string num = ProjectFlowData.Unique("PC-");
            // Registers the project first; its reply is not checked.
            Site.Post(ProjectTests.Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"工程量工程\"}");
            Assert.That(Site.Post(Svc + "ProjectAmount", "{\"PROJECTNUM\":\"" + num + "\",\"PIPEDIAMETER\":\"DN200\",\"PIPELENGTH\":120.5,\"PIPECHANGELENGTH\":3,\"BUDGET\":8000,\"MATERIAL\":1}"), Does.Contain(">1<"));
            XElement amount = All(Xml(Site.Get(Svc + "ProjectAmount?projectNum=" + num)), "MonthDesign").Single();
            Assert.That(new[] { V(amount, "PIPEDIAMETER"), V(amount, "PIPELENGTH") }, Is.EqualTo(new[] { "DN200", "120.5" }));
            // The amount's key is read from the lower-case "id" element, and the PUT and DELETE
            // below address it by that ID.
            string id = V(amount, "id");
            using (var put = Site.Send("PUT", Svc + "ProjectAmount", "{\"id\":" + id + ",\"PROJECTNUM\":\"" + num + "\",\"PIPEDIAMETER\":\"DN300\",\"PIPELENGTH\":100,\"PIPECHANGELENGTH\":0,\"BUDGET\":9000,\"MATERIAL\":1}"))
                Assert.That(Site.Read(put), Does.Contain(">1<"));
            XElement design = All(Xml(Site.Get(Svc + "GetMonthDesigns?projectnum=" + num)), "MonthDesign").Single();
            Assert.That(new[] { V(design, "PIPEDIAMETER"), V(design, "BUDGET") }, Is.EqualTo(new[] { "DN300", "9000" }));
            // GetDesignKJ also lists the changed amount, now DN300.
            Assert.That(All(Xml(Site.Get(Svc + "GetDesignKJ?projectnum=" + num)), "MonthDesign").Select(d => V(d, "PIPEDIAMETER")), Is.EqualTo(new[] { "DN300" }));
            using (var delete = Site.Send("DELETE", Svc + "ProjectAmount/" + id))
                Assert.That(Site.Read(delete), Does.Contain(">1<"));
            Assert.That(All(Xml(Site.Get(Svc + "ProjectAmount?projectNum=" + num)), "MonthDesign"), Is.Empty);

            Assert.That(Site.Post(Svc + "ProjectAmountBudget", "{\"projectNum\":\"" + num + "\",\"moreDN300Budget\":10,\"lessDN300Budget\":5,\"totalBudget\":15,\"firehydrantCount\":2}"), Does.Contain(">1<"));
            Assert.That(Site.Post(Svc + "UpdateProjectAmountBudget", "{\"projectNum\":\"" + num + "\",\"moreDN300Budget\":12,\"lessDN300Budget\":5,\"totalBudget\":17,\"firehydrantCount\":3}"), Does.Contain(">1<"));
            XElement budget = Xml(Site.Get(Svc + "ProjectAmountBudget?projectNum=" + num));
            Assert.That(new[] { V(budget, "totalBudget"), V(budget, "firehydrantCount") }, Is.EqualTo(new[] { "17", "3" }));
            string other = ProjectFlowData.Unique("PC-");
            // Updating a budget for a project that has none adds it, which is why the count is
            // still 1.
            Assert.That(Site.Post(Svc + "UpdateProjectAmountBudget", "{\"projectNum\":\"" + other + "\",\"totalBudget\":1}"), Does.Contain(">1<"), "a budget not there yet is added");
            // An unknown project number gives a nil budget rather than an error.
            Assert.That(Site.Get(Svc + "ProjectAmountBudget?projectNum=none"), Does.Contain("nil=\"true\""));
        }

        [Test]
        public void MonthlyProgressAddsUpToEachMonth()
        {
            string num = ProjectFlowData.Unique("PC-");
            // Posts months 1 to 3 of one year with 10, 15.5 and 4 completed.
            foreach (var month in new[] { new[] { "1", "10" }, new[] { "2", "15.5" }, new[] { "3", "4" } })
                Assert.That(Site.Post(Svc + "InsertMonthConstruction", "{\"PROJECTNAME\":\"月进度\",\"PROJECTNUM\":\"" + num + "\",\"YEAR\":\"2030\",\"MONTH\":\"" + month[0] +
                    "\",\"PIPEDIAMETER\":\"DN100\",\"MATERIAL\":\"钢\",\"MTHCOMPLETELENGTH\":" + month[1] + "}"), Does.Contain(">1<"));
            XElement[] months = All(Xml(Site.Get(Svc + "GetConstructions?projectnum=" + num)), "MonthConstruction");
            // COMPLETELENGTH is a running total to each month, with two decimals, listed from the
            // newest month: 3 gives 10+15.5+4 = 29.50, 2 gives 25.50, and 1 gives 10.00.
            Assert.That(months.Select(m => V(m, "MONTH") + ":" + V(m, "COMPLETELENGTH")), Is.EqualTo(new[] { "3:29.50", "2:25.50", "1:10.00" }));
            // months[2] is month 1, since the list is newest first. Raising it from 10 to 20 lifts
            // month 3's total to 20+15.5+4 = 39.50.
            Assert.That(Site.Post(Svc + "EditMonthConstruction", "{\"ID\":" + V(months[2], "ID") + ",\"MTHCOMPLETELENGTH\":20,\"REMARK\":\"补报\"}"), Does.Contain(">1<"));
            Assert.That(All(Xml(Site.Get(Svc + "GetConstructions?projectnum=" + num)), "MonthConstruction").Select(m => V(m, "COMPLETELENGTH")).First(), Is.EqualTo("39.50"));
            // An ID that matches no row changes nothing.
            Assert.That(Site.Post(Svc + "EditMonthConstruction", "{\"ID\":-1,\"MTHCOMPLETELENGTH\":1}"), Does.Contain(">0<"));
        }

        [Test]
        public void ProjectsInHandAreListedWithTheirPatrolsLogsAndSupervision()
        {
            string num = ProjectFlowData.Unique("PC-"), name = ProjectFlowData.Unique("在建工程");
            // Makes sure the flow 工程管理 exists, with its steps 受理 and 审核, before a project case is
            // opened.
            ProjectFlowData.Ensure("工程管理", "受理", "审核");
            string caseNo = ProjectTests.NewProject(name, num);
            // The lists below filter on state 施工中 and type 3, so the new project is given both.
            WorkflowData.Execute("UPDATE PROJECTBASEINFO SET PROJECTSTATE = N'施工中', TYPEID = 3 WHERE PROJECTNUM = @p0", num);
            // Deletes the unit before inserting it, so a rerun does not leave two groups with ID
            // 9535.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 9535");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9535, N'第一施工队', 1, '1-9535', 2, 1, 0)");
            // The project's building unit is stored by its group code '1-9535'; the lists show it
            // by the group's name instead.
            WorkflowData.Execute("INSERT INTO PROJECTSTART (PROJECTNUM, CONSUNIT, PLANWORKDATE) VALUES (@p0, '1-9535', '2030-04-01')", num);
            // Every seeded record is dated now, so the yesterday-to-today window below takes it
            // in.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            WorkflowData.Execute("INSERT INTO PROJECTPATROL (PROJECTNAME, PROJECTNUM, CHECKDATE, SCENEDETAIL, CHECKID, CHECKNAME) VALUES (@p0, @p1, @p2, N'围挡完好', 9501, N'测试甲')", name, num, now);
            WorkflowData.Execute("INSERT INTO CONSTRUCTLOG (PROJECTNAME, PROJECTNUM, CONSDATE, CONSDETAIL) VALUES (@p0, @p1, @p2, N'开挖')", name, num, now);
            WorkflowData.Execute("INSERT INTO SUPERVISELOG (PROJECTNAME, PROJECTNUM, SUPERVISEDATE, CONSTRUCTINFO) VALUES (@p0, @p1, @p2, N'按图施工')", name, num, now);
            WorkflowData.Execute("INSERT INTO PROJECTCONSTRUCT (PROJECTNAME, PROJECTNUM, PROJECTPROGRESS) VALUES (@p0, @p1, '60%')", name, num);

            string filter = "?projectName=" + Uri.EscapeDataString(name) + "&projectNum=&projectState=" + Uri.EscapeDataString("施工中") + "&projectType=3&pageSize=10&pageIndex=1&sortFields=ID&direction=asc";
            // All three lists use the same filter and reply shape: the record count comes first
            // and the project rows come after it.
            foreach (string list in new[] { "GetPatrolledProjects", "GetLoggedProjects", "GetSupervisedProjects" })
            {
                XElement box = Xml(Site.Get(Svc + list + filter));
                Assert.That(new[] { V(box.Elements().Last(), "PROJECTNUM"), V(box.Elements().Last(), "CONSUNIT") }, Is.EqualTo(new[] { num, "第一施工队" }), list);
                Assert.That(box.Elements().First().Value, Is.EqualTo("1"), list);
                // The same filter with type 4 must find nothing, which shows projectType is
                // applied.
                Assert.That(Xml(Site.Get(Svc + list + filter.Replace("projectType=3", "projectType=4"))).Elements().First().Value, Is.EqualTo("0"), list + " of another type");
            }

            string today = DateTime.Today.ToString("yyyy-MM-dd"), yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Assert.That(V(All(Xml(Site.Get(Svc + "GetProjectPatrols/?projectnum=" + num + "&ismonth=0&fromDate=" + yesterday + "&endDate=" + today)), "ProjectPatrol").Single(), "SCENEDETAIL"), Is.EqualTo("围挡完好"));
            Assert.That(V(All(Xml(Site.Get(Svc + "GetProjectLogs/?projectnum=" + num + "&ismonth=0&fromDate=" + yesterday + "&endDate=" + today)), "ProjectLog").Single(), "CONSDETAIL"), Is.EqualTo("开挖"));
            // ismonth=1 ignores the empty dates and takes the current month.
            Assert.That(V(All(Xml(Site.Get(Svc + "GetProjectSupervises/?projectnum=" + num + "&ismonth=1&fromDate=&endDate=")), "ProjectSupervise").Single(), "CONSTRUCTINFO"), Is.EqualTo("按图施工"), "this month");
            // A window years back finds no log.
            Assert.That(All(Xml(Site.Get(Svc + "GetProjectLogs/?projectnum=" + num + "&ismonth=0&fromDate=2001-01-01&endDate=2001-01-31")), "ProjectLog"), Is.Empty, "another time");
            // GetProjectProgresses takes no filter, so only this project's rows are picked out.
            Assert.That(All(Xml(Site.Get(Svc + "GetProjectProgresses")), "ProjectProgress").Where(p => V(p, "PROJECTNUM") == num).Select(p => V(p, "PROJECTPROGRESS")), Is.EqualTo(new[] { "60%" }));
            // An ismonth that is not a number makes the request fail.
            using (var wrong = Site.Send("GET", Svc + "GetProjectLogs/?projectnum=" + num + "&ismonth=x&fromDate=&endDate="))
                Assert.That((int)wrong.StatusCode, Is.Not.EqualTo(200), "a month flag that is no number");
        }
    }
}
