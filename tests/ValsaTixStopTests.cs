/*
 * Drives one project through a stop report, a delay of that stop and a restart report in the
 * StartManage module. Each form is seeded as a row with ValsaTixData.Record, and a flow is started
 * for it from the row ID. The test checks the lists, the latest-info reads by case number and the
 * step or holder each case reaches. Finishing the stop and restart cases through
 * WorkFlow/CaseFinish moves PROJECTSTATE from 在建 to 暂停 and back. A second test finds a delay row
 * by its case number and project ID together.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's stop reports (停工报告), their delays (停工延时) and restart reports (复工报告), whose approvals pause and resume the project.</summary>
    public partial class ValsaTixTests
    {
        /// <summary>
        /// Reads PROJECTSTATE straight from the main table, so the effect of an approval is checked
        /// without going through the service.
        /// </summary>
        private static string State(int project)
        {
            return (string)WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project);
        }

        /// <summary>The case's step approved and the case finished (WorkFlow/CaseFinish).</summary>
        private static void Finish(string caseNo, int project, string flow, string step)
        {
            // StepOf looks up the case's current step when called, so Finish must come after the
            // case stands on the step named by activeName; an empty answer counts as success.
            Assert.That((string)Post("WorkFlow/CaseFinish", new { stepID = StepOf(caseNo), CaseNO = caseNo, projectID = project.ToString(), opinion = "同意", flowName = flow, activeName = step }), Is.Empty);
        }

        [Test]
        public void AProjectIsStoppedItsStopDelayedAndItIsRestarted()
        {
            int project = ValsaTixData.Project("在建");
            string name = ValsaTixData.Name(project);
            // Giving the steps makes the second step, held by UserB, 停工审批; the delay flow keeps
            // the default 受理 → 审核. With flow ID 9641 the steps get active IDs 964101 and 964102.
            ValsaTixData.Flow("停工报告", 9641, "受理", "停工审批");
            ValsaTixData.Flow("停工延时", 9642);
            ValsaTixData.Flow("复工报告", 9643, "受理", "复工审批");
            // Query string shared by the three list calls. It filters on the project's unique name
            // so that other projects in the database do not appear.
            string list = "?taskName=&projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=";

            // Before any stop row exists, the project is listed with FlowStatus 未发起.
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetAllSecondStopProject" + list)).Single()["FlowStatus"], Is.EqualTo("未发起"));
            Assert.That(Me(Get("StartManage/" + UserB + "/GetAllSecondStopProject" + list)), Is.Empty, "测试乙 does not build it");
            int stop = ValsaTixData.Record("CIV_RENTELIN_PROJECT_STOP", "PROJECTID, PLANSTOPTIME, PLANSTOPDAYS, MESSAGE, OPERATEMAN, OPERATEMANID, OPERATETIME, ISDIRECTORAPPROVED",
                project, "2024-06-01", 10, "雨季停工", "测试甲", WorkflowData.UserA, "2024-05-30 09:00:00", "同意");
            // With an empty caseNO, the project's latest stop is the row just inserted, which has
            // not yet been sent into a flow.
            Assert.That((int)Me(Get("StartManage/" + UserA + "/GetLatestPrjStopInfo?caseNO=&projectID=" + project)).Single()["ID"], Is.EqualTo(stop), "the stop not sent yet");
            // The case number comes back as getMe's first element; an empty FlowMessages array is
            // posted.
            string stopCase = (string)Me(Post("StartManage/" + UserA + "/CreatePrjStopFlow", new { ID = stop, ProjectID = project, NextUserID = UserB, FlowMessages = new object[0] }))[0];
            Assert.That(ProjectFlowData.Step(stopCase), Is.EqualTo("停工审批"));
            // Once the case runs, the same list shows 办理中 instead of 未发起.
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetAllSecondStopProject" + list)).Single()["FlowStatus"], Is.EqualTo("办理中"));
            Assert.That((int)Me(Get("StartManage/" + UserA + "/GetLatestPrjStopInfo?caseNO=" + stopCase + "&projectID=")).Single()["PlanStopDays"], Is.EqualTo(10));
            // A case number that matches nothing is answered with EX21001 and no rows.
            Assert.That(Me(Get("StartManage/" + UserA + "/GetLatestPrjStopInfo?caseNO=none&projectID="), "EX21001"), Is.Empty);
            Finish(stopCase, project, "停工报告", "停工审批");
            // Approving the stop is what pauses the project; the delay list below only shows it
            // after this point.
            Assert.That(State(project), Is.EqualTo("暂停"));

            Assert.That(Me(Get("StartManage/" + UserA + "/GetAllSecondDelayProject" + list)).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("StartManage/%20/GetAllSecondDelayProject" + list), "EX21001"), Is.Empty);
            // STOP_CASENO ties the delay row to the running stop case.
            int delay = ValsaTixData.Record("CIV_RENTELIN_PROJECT_DELAY", "PROJECTID, PLANSTOPTIME, PLANSTOPDAYS, DELAYREASON, OPERATEMAN, OPERATEMANID, OPERATETIME, STOP_CASENO",
                project, "2024-06-01", 20, "雨未停", "测试甲", WorkflowData.UserA, "2024-06-08 09:00:00", stopCase);
            string delayCase = (string)Me(Post("StartManage/" + UserA + "/CreatePrjDelayFlow", new { ID = delay, ProjectID = project, NextUserID = UserB, FlowMessages = new object[0] }))[0];
            // The delay flow's second step belongs to UserB, so the new case is held by UserB.
            Assert.That(ProjectFlowData.Holder(delayCase), Is.EqualTo(WorkflowData.UserB));
            JToken delayed = Me(Get("StartManage/" + UserA + "/GetLatestPrjDelayInfo?caseNO=" + delayCase + "&projectID=")).Single();
            Assert.That((string)delayed["DelayReason"], Is.EqualTo("雨未停"));
            Assert.That(Me(Get("StartManage/" + UserA + "/GetLatestPrjDelayInfo?caseNO=none&projectID="), "EX21001"), Is.Empty);

            // The paused project is now offered for a restart.
            Assert.That(Me(Get("StartManage/" + UserA + "/GetAllSecondRestartProject" + list)).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            int restart = ValsaTixData.Record("CIV_RENTELIN_PROJECT_RESTART", "PROJECTID, OPERATEMAN, OPERATEMANID, OPERATETIME, PLANRESTARTTIME, ISDIRECTORAPPROVED",
                project, "测试甲", WorkflowData.UserA, "2024-06-20 09:00:00", "2024-06-21", "同意");
            string restartCase = (string)Me(Post("StartManage/" + UserA + "/CreatePrjRestartFlow", new { ID = restart, ProjectID = project, NextUserID = UserB, FlowMessages = new object[0] }))[0];
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetLatestPrjRestartInfo?caseNO=" + restartCase + "&projectID=")).Single()["CaseNO"], Is.EqualTo(restartCase));
            Assert.That(Me(Get("StartManage/" + UserA + "/GetLatestPrjRestartInfo?caseNO=none&projectID="), "EX21001"), Is.Empty);
            Finish(restartCase, project, "复工报告", "复工审批");
            // Finishing the restart case returns the project to 在建.
            Assert.That(State(project), Is.EqualTo("在建"));
        }

        [Test]
        public void ADelayIsFoundByItsCaseAndProjectTogether()
        {
            // The project starts paused, and no stop case or flow is created here.
            int project = ValsaTixData.Project("暂停");
            string caseNo = ProjectFlowData.Unique("YS");
            // This delay row carries its own CASENO, so it can be found without starting a flow.
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_DELAY", "PROJECTID, CASENO, PLANSTOPTIME, PLANSTOPDAYS, DELAYREASON", project, caseNo, "2024-06-01", 20, "雨未停");
            // Both caseNO and projectID are given, and the single row must match them together.
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetLatestPrjDelayInfo?caseNO=" + caseNo + "&projectID=" + project)).Single()["DelayReason"], Is.EqualTo("雨未停"));
        }
    }
}
