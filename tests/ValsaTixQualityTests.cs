/*
 * Exercises the QualityInspect and CommonManage endpoints of the gas project service against a
 * project seeded by ValsaTixData. The first test posts an event report and inserts a log row
 * directly. It then checks the lists, per-type counts, the supervisor's audit and the export for
 * the builder, the supervisor, a blank user and an unrelated user. The second test posts a
 * supervision cost row, reads it back, updates it and checks the project's monthly sum. Both tests
 * go through the shared Get, Post and Me helpers of the partial class.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's quality inspection (events and logs reported on a project, audited) and the supervision costs kept per project.</summary>
    public partial class ValsaTixTests
    {
        [Test]
        public void EventsReportedOnAProjectAreListedCountedAndAudited()
        {
            int project = ValsaTixData.Project("在建");
            string name = ValsaTixData.Name(project);
            // The report's new ID comes back as the first element of getMe. It is kept because the
            // audit further down addresses the row by it as logID.
            int report = (int)Me(Post("QualityInspect/" + UserA + "/addEventReport", new { PROJECTID = project.ToString(), EVENTTYPE = "质量", DESCRIPTION = "焊口未打磨", ADDRESS = "测试路 1 号", REPORTERNAME = "测试甲" }))[0];
            Assert.That(report, Is.GreaterThan(0));
            // A report posted without a project ID is answered with status EX21001 and an ID of 0,
            // so no row is expected for it.
            Assert.That((int)Me(Post("QualityInspect/" + UserA + "/addEventReport", new { DESCRIPTION = "无工程" }), "EX21001")[0], Is.EqualTo(0));
            // This row is typed 日志 while the posted report is typed 質量 in the body, so the project
            // holds exactly one row of each type; the counts of 2 and 1 below depend on that.
            ValsaTixData.Record("CIV_GD_RENTELIN_PROJECT_EVENTANDLOG", "PROJECTID, EVENTTYPE, DESCRIPTION, EXIST", project, "日志", "今日施工 30 米", 1);

            Assert.That(Me(Get("QualityInspect/" + UserA + "/ReportedProjects2?projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=")).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            // UserB sees the project only through the 专业监理工程师 crew row that ValsaTixData.Project
            // inserts.
            Assert.That(Me(Get("QualityInspect/" + UserB + "/ReportedProjects2?projectName=" + name + "&" + Paging())).Count, Is.EqualTo(1), "测试乙 supervises it");
            // The user segment %20 is a single space, which the service answers with EX21001 and
            // no rows.
            Assert.That(Me(Get("QualityInspect/%20/ReportedProjects2?projectName=" + name + "&" + Paging()), "EX21001"), Is.Empty);
            Assert.That(Me(Get("QualityInspect/" + UserA + "/GetDifferentLogData2?projectID=" + project + "&logType=质量&" + Paging())).Select(e => (string)e["DESCRIPTION"]), Is.EqualTo(new[] { "焊口未打磨" }));
            // An empty logType lists both the event and the log row.
            Assert.That(Me(Get("QualityInspect/" + UserA + "/GetDifferentLogData2?projectID=" + project + "&logType=&" + Paging())).Count, Is.EqualTo(2));
            // The answer is a pair of integers compared in order: [2, 0] across all types before
            // any audit, against [1, 1] for 质量 alone after the audit below.
            Assert.That(Me(Get("QualityInspect/" + UserA + "/GetProportionNum2?projectID=" + project + "&logType=")).Select(n => (int)n), Is.EqualTo(new[] { 2, 0 }));

            // UserB confirms the report, and the read below shows the auditLog text stored in the
            // row's AUDITLOG column.
            Status(Get("QualityInspect/" + UserB + "/ConfirmLogStoring?logID=" + report + "&auditLog=已整改&btnType=确认"), "");
            Assert.That(Me(Get("QualityInspect/" + UserA + "/GetProportionNum2?projectID=" + project + "&logType=质量")).Select(n => (int)n), Is.EqualTo(new[] { 1, 1 }));
            Assert.That(WorkflowData.Scalar("SELECT AUDITLOG FROM CIV_GD_RENTELIN_PROJECT_EVENTANDLOG WHERE ID = @p0", report), Is.EqualTo("已整改"));
            // A logID that matches no row is answered with EX21000.
            Status(Get("QualityInspect/" + UserB + "/ConfirmLogStoring?logID=-1&auditLog=x&btnType=确认"), "EX21000");

            JToken listed = Me(Get("QualityInspect/" + UserA + "/GetReportedProjects?projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo="));
            // GetReportedProjects returns one entry per event or log row, so Distinct reduces the
            // two rows to the single project ID.
            Assert.That(listed.Select(e => (string)e["PROJECTID"]).Distinct(), Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("QualityInspect/%20/GetReportedProjects?projectName=" + name + "&" + Paging()), "EX21001"), Is.Empty);
            // export carries a JSON array as a string in the first element of the answer, so that
            // string is parsed a second time.
            JArray exported = JArray.Parse((string)Get("QualityInspect/" + UserA + "/export")[0]);
            Assert.That(exported.Count(e => (string)e["PROJECTID"] == project.ToString()), Is.EqualTo(2));
            Assert.That(JArray.Parse((string)Get("QualityInspect/" + UserB + "/export")[0]).Count(e => (string)e["PROJECTID"] == project.ToString()), Is.EqualTo(2), "its supervisor's too");
            // User 9633 has no crew row on the project, so none of its rows are exported.
            Assert.That(JArray.Parse((string)Get("QualityInspect/9633/export")[0]).Count(e => (string)e["PROJECTID"] == project.ToString()), Is.Zero, "not of its crews");
        }

        [Test]
        public void SupervisionCostsAreKeptChangedAndSummed()
        {
            int project = ValsaTixData.Project("在建");
            // SupCost answers a bare number rather than a Results envelope, and every fee is
            // posted as a string.
            Assert.That((int)Post("CommonManage/SupCost", new { projectID = project.ToString(), userID = UserB, deptID = "9622", jlFee = "100", tsFee = "20", xsFee = "0", qffFee = "5", otherFee = "1", remark = "六月" }), Is.GreaterThan(0));
            // Passing 0000 demands that exact code, where the default empty status would also
            // accept 200.
            JToken cost = Me(Get("CommonManage/GetProSupCost?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&projectID=" + project + "&userID=" + UserB), "0000").Single();
            Assert.That((string)cost["jlFee"], Is.EqualTo("100"));
            // The 费用录入人员 column holds the name of the user whose ID was posted as userID.
            Assert.That((string)cost["费用录入人员"], Is.EqualTo("测试乙"));
            Assert.That(Me(Get("CommonManage/GetProSupCost?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&projectID=-1&userID=" + UserB), "0000"), Is.Empty);

            // The row is addressed by the ID read back above, and all five fees are sent again.
            Status(Post("CommonManage/UpdateSupCost", new { ID = (string)cost["ID"], jlFee = "120", tsFee = "20", xsFee = "0", qffFee = "5", otherFee = "1" }), "");
            JToken sum = Me(Get("CommonManage/CountProSupCost?projectID=" + project)).Single();
            // The sum is a string and is parsed; 120 rather than 100 shows it reads the updated
            // jlFee.
            Assert.That(double.Parse((string)sum["AlljlFee"]), Is.EqualTo(120));
            Assert.That((string)sum["month"], Does.EndWith("月份"));
            // An unknown project gives an empty list under the default success status.
            Assert.That(Me(Get("CommonManage/CountProSupCost?projectID=-1")), Is.Empty);
        }
    }
}
