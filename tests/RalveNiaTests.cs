/*
 * Runs the RalveNia business classes against a live database. Each test seeds rows with
 * WorkflowData, calls a BLL method directly in this process, and compares what comes back with
 * what it seeded. Id inserts a row and returns its new key, so later inserts can link contracts to
 * projects. Numbers and names carry an RT prefix, so the name and number filters in the queries
 * pick only this fixture's rows. The coordinate tests need no database and only call
 * CitySupport.CoorTrans.
 */
using System;
using System.Data;
using System.Linq;
using NUnit.Framework;
using RalveNia.BLL.CityWorkFlowDLL;
using RalveNia.DAL.Model;

namespace CityInterface.Tests
{
    /// <summary>
    /// The RalveNia libraries, in this process on the SQL Server stand-in: each family's BLL
    /// reaches its DAL class through its factory, which loads the library by the name the code gives
    /// (CALDEMEX.DatabaseDAL...), resolved to CityInterface.dll by the MergedAssemblies setting. Their
    /// services come later; the tables are those of schema/283_RalveNia.sql.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class RalveNiaTests
    {
        /// <summary>
        /// Runs an INSERT and returns the largest ID of its table. The table name is the third
        /// space-separated word of the statement: "INSERT INTO CONTRACTBASCINFO (...)" splits into
        /// INSERT, INTO and CONTRACTBASCINFO. The SQL must therefore begin with exactly those
        /// words, separated by single spaces, and the new row is taken to hold the highest ID.
        /// </summary>
        static int Id(string sql, params object[] values)
        {
            WorkflowData.Execute(sql, values);
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM " + sql.Split(' ')[2]));
        }

        [Test]
        public void ProjectIsSavedThroughTheFactoryAndReadBackByItsNumber()
        {
            var bll = new RalveNia.BLL.Project.Project();
            // InsertBaseInfo returns the count of rows it wrote, so one project gives 1.
            int added = bll.InsertBaseInfo(new ProjectBaseInfo { projectNum = "RT-P-1", projectName = "管网改造一期", typeId = 3, sponsorName = "测试甲", contractCost = 12.5f });
            Assert.That(added, Is.EqualTo(1));

            ProjectBaseInfo read = bll.getBaseInfo("RT-P-1");
            Assert.That(read.projectName, Is.EqualTo("管网改造一期"));
            Assert.That(read.typeId, Is.EqualTo(3));
            // An unknown project number gives null, not an empty object.
            Assert.That(bll.getBaseInfo("RT-P-none"), Is.Null);
        }

        [Test]
        public void ProjectsAreQueriedByTypeAndBagWithTheArchivedOnes()
        {
            WorkflowData.Execute("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME, CASENUM, TYPEID, ISINBAG, SPONSORTIME) VALUES ('RT-Q-1', N'在办工程', 'RTQ-1', 7, N'是', '2021-05-10')");
            WorkflowData.Execute("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME, CASENUM, TYPEID, ISINBAG, SPONSORTIME) VALUES ('RT-Q-2', N'归档工程', 'RTQ-2', 7, N'否', '2021-06-20')");
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称, 承办人) VALUES (950901, 'RTQ-1', N'施工', N'测试乙')");
            var bll = new RalveNia.BLL.Project.Project();
            int total;

            // Empty strings leave a filter out. "RT-Q" matches both seeded numbers and "7" their
            // type, and the empty bag filter lets both through. Then come page size 10, page 1 and
            // an ascending sort on PROJECTNUM.
            var projects = bll.GetAllProjectsNew("", "RT-Q", "", "", "", "7", "", 10, 1, "PROJECTNUM", "asc", out total);
            // RT-Q-1 has a running case in FLOWDOINGCASE, so its activity and handler come from
            // that row. RT-Q-2 has none and is shown as 归档 with an empty handler, which leaves the
            // trailing space in its expected string.
            Assert.That(projects.Select(p => p.projectNum + " " + p.activename + " " + p.underTakeMans), Is.EqualTo(new[] { "RT-Q-1 施工 测试乙", "RT-Q-2 归档 " }));
            Assert.That(bll.GetAllProjectsNew("", "RT-Q", "", "", "", "7", "否", 10, 1, "PROJECTNUM", "asc", out total).Select(p => p.projectNum), Is.EqualTo(new[] { "RT-Q-2" }), "the bag filter");

            // This query takes page size 1 and then page index 2. Of the two matches sorted by
            // number, only the second comes back, while total still counts both.
            var all = bll.GetAllProjectInfoQuery("", "RT-Q", "", "", "7", "", "", 1, 2, "PROJECTNUM", "asc", out total);
            Assert.That(total, Is.EqualTo(2));
            // Here the project without a running case reads 已归档, where GetAllProjectsNew gave 归档.
            Assert.That(all.Select(p => p.projectNum + " " + p.activename), Is.EqualTo(new[] { "RT-Q-2 已归档" }), "the second page of one");
            // Zero page size and index with no sort return every match. The two date strings bound
            // the sponsor time, and only RT-Q-2's falls between them.
            Assert.That(bll.GetAllProjectInfoQuery("", "RT-Q", "", "", "", "2021-06-01", "2021-06-20", 0, 0, "", "", out total).Select(p => p.projectNum), Is.EqualTo(new[] { "RT-Q-2" }), "sponsored in the days given");
        }

        [Test]
        public void ProjectAuditIsCreatedThenUpdatedWithItsRemarksLogged()
        {
            // Id returns each new key, so the relation rows below can point at the contract and at
            // both projects.
            int contract = Id("INSERT INTO CONTRACTBASCINFO (CONTRACTNUM, CONTRACTTYPE) VALUES ('RT-C-1', N'施工')");
            int open = Id("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME, PROJECTSTATE) VALUES ('RT-A-1', N'在建工程', N'施工中')");
            int done = Id("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME, PROJECTSTATE) VALUES ('RT-A-2', N'归档工程', N'归档')");
            // One multi-row insert links both projects to the same contract, reusing @p1 for the
            // contract in each row.
            WorkflowData.Execute("INSERT INTO PROJECTCONTRACTRELATION (PROJECTID, CONTRACTID) VALUES (@p0, @p1), (@p2, @p1)", open, contract, done);

            // AUDIMONEY is left unset on the first save. The update then sets it and changes
            // OUTREMARK, so the two saves differ in both fields.
            var audit = new ProjectComptrollerBaseInfo { ITEMID = open, CONTRACTID = contract, OUTAPPROVALMONEY = 100, OUTREMARK = "送审", AUDITTYPE = "已审结工程项目" };
            // The same object is passed twice. The first call creates the audit row; the second
            // updates that row for the same project and contract, as the row count below proves.
            Rnt created = RalveNia.BLL.ProjectComptroller.ProjectComptroller.CreateOrUpdateProjectComptroller(audit);
            Assert.That(created.success, Is.True, created.msg);
            audit.AUDIMONEY = 90;
            audit.OUTREMARK = "审定";
            Assert.That(RalveNia.BLL.ProjectComptroller.ProjectComptroller.CreateOrUpdateProjectComptroller(audit).success, Is.True);

            ProjectComptrollerBaseInfo read = RalveNia.BLL.ProjectComptroller.ProjectComptroller.QueryProjectComptroller(open.ToString(), contract.ToString());
            Assert.That(read.AUDIMONEY, Is.EqualTo(90f));
            Assert.That(read.OUTREMARK, Is.EqualTo("审定"));
            // Finding one row for the project, not two, shows that the second save updated the row
            // rather than inserting another.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM RENRILINBAGAUDIT WHERE ITEMID = @p0", open), Is.EqualTo(1), "the second save updates the row");
            // Each save logged once, which gives two log entries under the audit's ID.
            Assert.That(RalveNia.BLL.ProjectComptroller.ProjectComptroller.GetProjectComptrollerLogList(read.ID.ToString()).Count, Is.EqualTo(2));
            // No audit is expected for the archived project, although it shares the contract.
            Assert.That(RalveNia.BLL.ProjectComptroller.ProjectComptroller.QueryProjectComptroller(done.ToString(), contract.ToString()), Is.Null);

            // States come in the order the relation rows were inserted, open project first.
            Assert.That(RalveNia.BLL.ProjectComptroller.ProjectComptroller.GetProjectStateList(contract.ToString()).Select(s => s.ProjectState), Is.EqualTo(new[] { "施工中", "归档" }));
            // Only the project still under way counts as undone; the archived one does not.
            Assert.That(RalveNia.BLL.ProjectComptroller.ProjectComptroller.GetContractUndoneProjectNum(contract.ToString()), Is.EqualTo(1));
        }

        [Test]
        public void FundBagsArePagedByNameAndCounted()
        {
            // Three bags whose names end in 1 to 3 and whose budgets are 1000, 2000 and 3000.
            for (int i = 1; i <= 3; i++)
                WorkflowData.Execute("INSERT INTO PROJECTBAGBASCINFO (ITEMNAME, SUBPROJECT, PROJECTBUDGET, ITEMTYPE) VALUES (@p0, N'主管', @p1, N'改造')", "资金包RT" + i, 1000 * i);
            var bll = new RalveNia.BLL.FundManage.FundManage();

            // Page size 2 and page index 2, sorted by name ascending. Page one holds RT1 and RT2,
            // so page two holds only RT3, whose budget is 1000 × 3 = 3000.
            var page = bll.GetProjectBags(0, "资金包RT", 2, 2, "ITEMNAME", "asc");
            Assert.That(page.Select(b => b.ITEMNAME), Is.EqualTo(new[] { "资金包RT3" }));
            Assert.That(page[0].PROJECTBUDGET, Is.EqualTo(3000f));
            // The count ignores paging and sees all three bags with the name.
            Assert.That(bll.GetPrjBagsCount("资金包RT", 0), Is.EqualTo(3));
        }

        [Test]
        public void ConfirmedCostsOfAProjectAreReadThroughTheAuditFactory()
        {
            WorkflowData.Execute("INSERT INTO PROJECTAUDITCONFIRM (PROJECTNUM, CASENO, PROJECTNAME, PAID, UNPAID, DESIGNCOST) VALUES ('RT-F-1', 'GC-1', N'造价确认工程', 60, 40, 5)");
            var bll = new RalveNia.BLL.ProjectAudit.CALDEMEX.FundsConfirm();

            var info = bll.getConfirmInfo("RT-F-1");
            Assert.That(info.caseNo, Is.EqualTo("GC-1"));
            // The money columns come back as doubles, compared element by element with 60, 40 and
            // 5.
            Assert.That(new[] { info.paid, info.unpaid, info.designcost }, Is.EqualTo(new[] { 60.0, 40.0, 5.0 }));
            Assert.That(bll.getConfirmInfo("RT-F-none"), Is.Null);
            // getProjectBaseInfoCount takes a raw SQL condition, here one matching the single
            // seeded number.
            Assert.That(bll.getProjectBaseInfoCount("PROJECTNUM = 'RT-F-1'"), Is.EqualTo(1));
        }

        [Test]
        public void MessageIsSentReadAsUnreadAndMarkedRead()
        {
            // The message goes from user 9601 to 9602. Both IDs are strings on the message, while
            // the reads below take them as ints.
            Rnt sent = RalveNia.BLL.Security.Security.UserSendMsg(new UserMessage { SEND = "9601", RECEIVE = "9602", MESSAGE = "请核对管网数据", COMEFROM = "测试甲" });
            Assert.That(sent.success, Is.True, sent.msg);

            var unread = RalveNia.BLL.Security.Security.UsersUnReadMsg(9602);
            Assert.That(unread.Select(m => m.MESSAGE), Is.EqualTo(new[] { "请核对管网数据" }));
            // MSGTYPE is not set by the caller, yet the test expects CitySendCitizen after the
            // send.
            Assert.That(unread[0].MSGTYPE, Is.EqualTo("CitySendCitizen"));
            // Marking the message read must empty the receiver's unread list. The history between
            // the two users still holds the message.
            Assert.That(RalveNia.BLL.Security.Security.SignUnReadMsg(unread[0]).success, Is.True);
            Assert.That(RalveNia.BLL.Security.Security.UsersUnReadMsg(9602), Is.Empty);
            Assert.That(RalveNia.BLL.Security.Security.UsersHistoryMsg(9601, 9602).Count, Is.EqualTo(1));
        }

        [Test]
        public void CaseCreatedAndHandedOverShowsItsStepsByName()
        {
            // EnsureFlow prepares the flow and users behind WorkflowData.FlowId, UserA and UserB
            // before the engine reads them.
            WorkflowData.EnsureFlow();
            // The engine's settings, as the program has them (web/fx_apps/CityInterface/conf), from this process's folder (tests/bin).
            ZalraVia.Configuration.DefaultConfig.Config_Path = "../../web/fx_apps/CityInterface/conf/SysDictionary.Config";
            var creator = new FlowCaseBaseOpera(WorkflowData.UserA.ToString());
            // UserA creates the case and hands it to UserB in one call. The returned case number
            // keys both the history and the doing list.
            string caseNo = creator.createCaseAndHandOver("RT工程案卷", WorkflowData.FlowId.ToString(), WorkflowData.UserB.ToString());
            Assert.That(caseNo, Is.Not.Empty);

            var history = creator.GetCaseHistory(caseNo);
            Assert.That(history.Select(h => h.activeName), Is.EqualTo(new[] { "受理", "审核" }));
            // State 0 marks the finished 受理 step and 1 the 审核 step that UserB is now handling.
            Assert.That(history.Select(h => h.state), Is.EqualTo(new[] { 0, 1 }), "the last step is being handled");
            // The case must appear in UserB's doing list for this flow, which shows that the
            // handover reached him.
            var doing = new FlowCaseBaseOpera(WorkflowData.UserB.ToString()).getDoingCaseList(new[] { WorkflowData.FlowId.ToString() });
            Assert.That(doing.Select(c => c.caseNum), Has.Member(caseNo));
        }

        [Test]
        public void CoordinatesGoToTheChineseOffsetsAndBack()
        {
            var wgs = new CitySupport.LatLng { lat = 30.5, lng = 114.3 };
            // At latitude 30.5 and longitude 114.3 the combined shift in both coordinates exceeds
            // a thousandth of a degree.
            var gcj = CitySupport.CoorTrans.transformFromWGSToGCJ(wgs);
            Assert.That(Math.Abs(gcj.lat - wgs.lat) + Math.Abs(gcj.lng - wgs.lng), Is.GreaterThan(1e-3), "inside China the offset applies");
            // Converting back must land within a millionth of a degree of the starting point in
            // each coordinate.
            var back = CitySupport.CoorTrans.transformFromGCJToWGS(gcj);
            Assert.That(back.lat, Is.EqualTo(wgs.lat).Within(1e-6));
            Assert.That(back.lng, Is.EqualTo(wgs.lng).Within(1e-6));
            // The bd pair is checked as a round trip from the GCJ point, to within 1e-5 in
            // latitude.
            var bd = CitySupport.CoorTrans.bd_decrypt(CitySupport.CoorTrans.bd_encrypt(gcj));
            Assert.That(bd.lat, Is.EqualTo(gcj.lat).Within(1e-5));

            var abroad = new CitySupport.LatLng { lat = 48.8, lng = 2.3 };
            // A point at latitude 48.8 and longitude 2.3 lies outside the offset area and gets no
            // shift, so the longitude comes back exactly 2.3.
            Assert.That(CitySupport.CoorTrans.transformFromWGSToGCJ(abroad).lng, Is.EqualTo(2.3));
        }

        [Test]
        public void CoordinatesAtTheEdgeOfTheOffsetAreaComeBack()
        {
            // A GCJ point just inside the area's western edge, whose first guess falls outside it.
            var gcj = new CitySupport.LatLng { lat = 40, lng = 72.0045 };
            // The conversion runs on a task so that a loop that never ends fails the five-second
            // Wait instead of hanging the run. The result only has to come within 0.01 of the
            // starting longitude.
            var back = System.Threading.Tasks.Task.Run(() => CitySupport.CoorTrans.transformFromGCJToWGS(gcj));
            Assert.That(back.Wait(5000), Is.True, "the inverse never settles");
            Assert.That(back.Result.lng, Is.EqualTo(72.0045).Within(0.01));
        }

        [Test]
        public void AuditReportListsTheProjectsOfBuildContractsAuditedInTheRange()
        {
            int contract = Id("INSERT INTO CONTRACTBASCINFO (CONTRACTNUM, CONTRACTTYPE) VALUES ('RT-R-1', N'施工')");
            int project = Id("INSERT INTO PROJECTBASEINFO (PROJECTNUM, PROJECTNAME) VALUES ('RT-R-P', N'审计报表工程')");
            WorkflowData.Execute("INSERT INTO PROJECTCONTRACTRELATION (PROJECTID, CONTRACTID) VALUES (@p0, @p1)", project, contract);
            WorkflowData.Execute("INSERT INTO RENRILINBAGAUDIT (ITEMID, CONTRACTID, AUDITTYPE, AUDIMONEY, OUTAPPROVALDATE) VALUES (@p0, @p1, N'已审结工程项目', 88, '2021-03-05')", project, contract);
            // The report class is built directly. SZAuditReport also hands back the SQL it ran
            // through its out parameter, which these checks ignore.
            var report = new Peldavia.MapGISCitySvr.CityServer_ProjectReport.Code.DAL.StatisticOpr();
            string sql;

            // The first argument chooses the audit type, and "1" includes the seeded 已审结工程项目 row.
            // Its approval date falls inside this month range, so the project's row carries the
            // contract number and the approved 88.
            DataTable all = report.SZAuditReport("1", "", "", "2021-03-01", "2021-03-31", out sql);
            DataRow row = all.Select("工程编号 = 'RT-R-P'").Single();
            Assert.That(row["合同编号"], Is.EqualTo("RT-R-1"));
            Assert.That(Convert.ToDouble(row["外审审定金额"]), Is.EqualTo(88));
            // A month that misses the approval date leaves the project out.
            Assert.That(report.SZAuditReport("1", "", "", "2021-04-01", "2021-04-30", out sql).Select("工程编号 = 'RT-R-P'"), Is.Empty);
            // Type "0" with no dates still leaves it out, because its audit is of the other type.
            Assert.That(report.SZAuditReport("0", "", "", "", "", out sql).Select("工程编号 = 'RT-R-P'"), Is.Empty, "another audit type");
        }
    }
}
