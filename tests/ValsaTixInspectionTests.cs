/*
 * Takes a construction inspection (施工报验) and a weld test (无损探伤) through their flows: each is
 * inserted, updated, started toward UserB, and then read back through the report, detail, list and
 * feedback queries. Each test registers its flow with a fixed group ID before inserting. Start
 * requests carry the inserted ID and a NextUserID; an empty NextUserID is refused with EX21003.
 * The weld test also needs a testing unit and a crew member on the project before the insert is
 * accepted. After the start, the case number it returns ties every later query to the same case.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's construction inspections (施工报验) and non-destructive tests of the welds (无损探伤), each sent on in its flow.</summary>
    public partial class ValsaTixTests
    {
        [Test]
        public void AConstructionInspectionIsAskedForKeptAndSentOn()
        {
            // A project in 在建 with the 施工报验 flow under group 9651.
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("施工报验", 9651);
            // The planned time is three days ahead at 10:00. A planned time no later than the
            // launch is refused, as the second insert shows.
            string later = DateTime.Now.AddDays(3).ToString("yyyy-MM-dd 10:00:00");
            var inspection = new { ProjectID = project.ToString(), LaunchUnit = "测试施工单位", LaunchMan = "测试甲", LaunchManID = UserA, Process = "管道焊接", InspectLevel = "一般", ContentInfo = "焊口 12 处", PlanAcceptanceTime = later, LaunchSource = "PC", Address = "测试路 1 号" };
            // The insert answers with the new row's ID as the first payload value.
            int id = (int)Me(Post("StartManage/" + UserA + "/InsertConstructInspect", inspection))[0];
            Assert.That(id, Is.GreaterThan(0));
            // A planned time of now is refused with EX21001 and -1. The errMsg says the launch is
            // not earlier than the planned completion.
            JToken early = Post("StartManage/" + UserA + "/InsertConstructInspect", new { ProjectID = project.ToString(), LaunchMan = "测试甲", LaunchManID = UserA, PlanAcceptanceTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") });
            Assert.That((int)Me(early, "EX21001")[0], Is.EqualTo(-1));
            Assert.That((string)early["say"]["errMsg"], Does.StartWith("发起任务时间没有比计划完成时间提前"));

            // The update posts the whole inspection again, with its ID and the one changed field.
            var changed = JObject.FromObject(inspection);
            changed["ID"] = id;
            changed["ContentInfo"] = "焊口 14 处";
            Assert.That((int)Me(Post("StartManage/" + UserA + "/UpdateConstructInspect", changed))[0], Is.EqualTo(1));
            // Without a next user, the start is refused with EX21003 and an empty value, and no
            // case is opened.
            Assert.That(Me(Post("StartManage/" + UserA + "/StartConstructInspect", new { ID = id, ProjectID = project.ToString(), NextUserID = "" }), "EX21003")[0].ToString(), Is.Empty);
            // A started inspection answers with its case number; the case is then held by 测试乙.
            string caseNo = (string)Me(Post("StartManage/" + UserA + "/StartConstructInspect", new { ID = id, ProjectID = project.ToString(), NextUserID = UserB, Option = "请验收" }))[0];
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));

            // The report shows the updated content ("焊口 14 处"), so the start used the stored row.
            Assert.That((string)Me(Get("GetReportConstructInspect?CaseNO=" + caseNo)).Single()["ContentInfo"], Is.EqualTo("焊口 14 处"));
            Assert.That((string)Me(Get("GetConstructInspectDetail?CaseNO=" + caseNo)).Single()["Process"], Is.EqualTo("管道焊接"));
            JToken flow = Me(Get("QueryProjectInspectFlows?projectID=" + project)).Single();
            Assert.That((string)flow["CaseNO"], Is.EqualTo(caseNo));
            // DoingMan names the current holder of the case.
            Assert.That((string)flow["DoingMan"], Is.EqualTo("测试乙"));
            // First rather than Single, because this query is not filtered by project and may list
            // open 管道焊接 inspections of other runs. flowStatus=0 lists unfinished cases.
            JToken all = Me(Get("QueryAllProjectInspectFlows?process=管道焊接&flowStatus=0&userID=&planDateFrom=&planDateTo=&pageSize=5&pageIndex=1&sortFields=PROJECTID&direction=desc")).First(f => (string)f["CaseNO"] == caseNo);
            Assert.That((string)all["ActiveNode"], Is.Not.Empty, "in its flow");
            // With flowStatus=1, which lists finished cases, the open case is absent; empty paging
            // values are accepted.
            Assert.That(Me(Get("QueryAllProjectInspectFlows?process=管道焊接&flowStatus=1&userID=&planDateFrom=&planDateTo=&pageSize=&pageIndex=&sortFields=&direction=")).Select(f => (string)f["CaseNO"]), Has.No.Member(caseNo), "not finished");
            // A sort field holding ";" is refused with EX1001 and no rows.
            Assert.That(Me(Get("QueryAllProjectInspectFlows?process=&flowStatus=&userID=&planDateFrom=&planDateTo=&pageSize=5&pageIndex=1&sortFields=x;1&direction=desc"), "EX1001"), Is.Empty);
            Assert.That(Me(Get("QueryProjectInspectFlows2?projectID=" + project + "&process=管道焊接&launchManID=&launchDateFrom=&launchDateTo=")).Select(f => (string)f["CaseNO"]), Is.EqualTo(new[] { caseNo }));
            // Another process (管道吹扫) filters the case out.
            Assert.That(Me(Get("QueryProjectInspectFlows2?projectID=" + project + "&process=管道吹扫&launchManID=&launchDateFrom=&launchDateTo=")), Is.Empty);

            // 测试乙's feedback "合格" on the case. It is found below by the feedback man and the
            // process.
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_FEEDBACK_INFO", "PROJECTID, CASENO, UserName, UserID, FEEDBACKMANID, FEEDBACKTIME, FEEDBACKOPINION, EXIST", project, caseNo, "测试乙", WorkflowData.UserB, WorkflowData.UserB, "2024-06-05 10:00:00", "合格", 1);
            JToken feedback = Me(Get("GetConstructInspectExList?projectID=" + project + "&process=管道焊接&feedBackManID=" + UserB + "&fbDateFrom=&fbDateTo=&launchManID=&launchDateFrom=&launchDateTo=")).Single();
            Assert.That((string)feedback["FeedBackOpinion"], Is.EqualTo("合格"));
            Assert.That((string)feedback["FeedBackMan"], Is.EqualTo("测试乙"));
            Assert.That(Me(Get("GetConstructInspectExList?projectID=" + project + "&process=管道吹扫&feedBackManID=&fbDateFrom=&fbDateTo=&launchManID=&launchDateFrom=&launchDateTo=")), Is.Empty);
            // The detail also carries the case's feedback list.
            Assert.That((string)Me(Get("GetConstructInspectDetail?CaseNO=" + caseNo)).Single()["FeedBackList"][0]["FEEDBACKOPINION"], Is.EqualTo("合格"));

            string list = "?projectName=" + ValsaTixData.Name(project) + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=";
            Assert.That(Me(Get("GasPipe/" + UserA + "/GetInspectProjectList" + list)).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            // On this route, a blank user is refused with EX31001.
            Assert.That(Me(Get("GasPipe/%20/GetInspectProjectList" + list), "EX31001"), Is.Empty);
            // The view list holds inspected projects of 测试甲's crews. User 9633 is in none of them
            // and gets nothing.
            Assert.That(Me(Get("GasPipe/" + UserA + "/GetViewInspectProjectList" + list)).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }), "inspected, of 测试甲's crews");
            Assert.That(Me(Get("GasPipe/9633/GetViewInspectProjectList" + list)), Is.Empty);
        }

        [Test]
        public void TheWeldsOfAProjectAreGivenForTestingAndSentOn()
        {
            int project = ValsaTixData.Project("在建");
            // The 无损探伤 flow under group 9652.
            ValsaTixData.Flow("无损探伤", 9652);
            // One weld row (3 welds of diameter 110 under EAS1) goes with the test request.
            var ndt = new
            {
                ProjectID = project.ToString(), projectName = ValsaTixData.Name(project), LaunchUnit = "测试施工单位", LaunchMan = "测试甲", LaunchManID = UserA, DesignDrawing = "图-1", hgName = "张焊工",
                WeldList = new[] { new { ProjectID = project.ToString(), EASCode = "EAS1", Number = "3", Diameter = "110" } }
            };
            JToken refused = Post("StartManage/" + UserA + "/InsertNDTInfo", ndt);
            // With no testing unit dispatched to the project, the insert is refused with EX21010.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("EX21010"), "no testing unit dispatched");

            // Unit 9621 is dispatched as 无损检测单位, which the insert requires.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_DEPART (PROJECTID, TYPE, COMPANYTYPE, GROUPID, CASENO, EXIST) VALUES (@p0, N'施工单位', N'无损检测单位', 9621, '', 1)", project);
            // MAX(ID) picks the depart row just inserted; the crew row below points to it through
            // CONSTRUCTID.
            int depart = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_RENTELIN_PROJECT_DEPART WHERE PROJECTID = @p0", project));
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, USERNAME, CONSTRUCTID, EXIST) VALUES (@p0, N'无损检测单位', N'检测员', @p1, N'测试乙', @p2, 1)", project, WorkflowData.UserB, depart);
            // The accepted insert answers with status "200" and one weld row that carries NDTID.
            JToken weld = Me(Post("StartManage/" + UserA + "/InsertNDTInfo", ndt), "200").Single();
            string ndtID = (string)weld["NDTID"];
            // The code begins with the EAS code and the diameter, as in EAS1_1_110_; only this
            // prefix is fixed, so only the prefix is checked.
            Assert.That((string)weld["Code"], Does.StartWith("EAS1_1_110_"));
            Assert.That(WorkflowData.Scalar("SELECT DESIGNDRAWING FROM CIV_RENTELIN_PROJECT_NDT_INFO WHERE ID = @p0", ndtID), Is.EqualTo("图-1"));

            // An empty NextUserID is refused with EX21003, as in the inspection flow.
            Assert.That(Me(Post("StartManage/" + UserA + "/StartNDTFlow", new { ID = Convert.ToInt32(ndtID), ProjectID = project.ToString(), NextUserID = "" }), "EX21003")[0].ToString(), Is.Empty);
            string caseNo = (string)Me(Post("StartManage/" + UserA + "/StartNDTFlow", new { ID = Convert.ToInt32(ndtID), ProjectID = project.ToString(), NextUserID = UserB, Option = "请探伤" }))[0];
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));

            JToken report = Me(Get("GetReportNDTInfo?caseNO=" + caseNo)).Single();
            Assert.That((string)report["DesignDrawing"], Is.EqualTo("图-1"));
            Assert.That(report["WeldList"].Select(w => (string)w["Number"]), Is.EqualTo(new[] { "3" }));
            // An unknown case is answered with -EX1002 and no rows.
            Assert.That(Me(Get("GetReportNDTInfo?caseNO=none"), "-EX1002"), Is.Empty);
            Assert.That(Me(Get("QueryProjectNDTFlows?projectID=" + project)).Select(f => (string)f["CaseNO"]), Is.EqualTo(new[] { caseNo }));
            Assert.That(Me(Get("QueryProjectNDTFlows2?projectID=" + project + "&launchManID=&launchDateFrom=&launchDateTo=")).Single()["FlowName"].ToString(), Is.EqualTo("无损探伤"));
            // Project -1 has no weld tests and is answered with EX310002.
            Assert.That(Me(Get("QueryProjectNDTFlows2?projectID=-1&launchManID=&launchDateFrom=&launchDateTo="), "EX310002"), Is.Empty);
            Assert.That(Me(Get("GetNDTDetailExByCaseNo?caseNO=" + caseNo)).Single()["CaseNo"].ToString(), Is.EqualTo(caseNo));
            // The Ex1 detail nests the weld list, here one row.
            Assert.That(Me(Get("GetNDTDetailEx1ByCaseNo?caseNO=" + caseNo)).Single()["WeldList"].Count(), Is.EqualTo(1));
            Assert.That(Me(Get("GetNDTDetailExList?projectID=" + project + "&launchManID=&launchDateFrom=&launchDateTo=&" + Paging())).Count, Is.EqualTo(1));

            // The update sends a new drawing and one new weld row (5 welds of diameter 160).
            var more = new { ID = Convert.ToInt32(ndtID), ProjectID = project.ToString(), projectName = ValsaTixData.Name(project), DesignDrawing = "图-2", hgName = "张焊工", WeldList = new[] { new { ProjectID = project.ToString(), EASCode = "EAS1", Number = "5", Diameter = "160" } } };
            Me(Post("StartManage/" + UserA + "/UpdateNDTInfo", more), "200");
            Assert.That(WorkflowData.Scalar("SELECT DESIGNDRAWING FROM CIV_RENTELIN_PROJECT_NDT_INFO WHERE ID = @p0", ndtID), Is.EqualTo("图-2"));
            // The welds are replaced, not added: only "5" is left.
            Assert.That(Me(Get("GetReportNDTInfo?caseNO=" + caseNo)).Single()["WeldList"].Select(w => (string)w["Number"]), Is.EqualTo(new[] { "5" }), "the welds given anew");

            // A weld's test written to its record and the weld marked by it; a record that is not there is refused.
            int weldID = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_RENTELIN_PROJECT_NDT_DETAIL WHERE NDTID = @p0", ndtID));
            // The test record is made for the last weld of the update, the MAX(ID) above.
            int record = ValsaTixData.Record("CIV_RENTELIN_PROJECT_NDT_RECORD", "WELDID", weldID);
            // An empty answer means the test was written. With isQualified=1, the weld's
            // ISSTANDARD becomes 1.
            Assert.That((string)Get("NDTTestAdd?ID=" + record + "&testManID=" + UserB + "&testMan=测试乙&isQualified=1&plateNum=2&testType=RT&attachment=a.jpg&unReason="), Is.Empty);
            Assert.That(WorkflowData.Scalar("SELECT TESTMAN FROM CIV_RENTELIN_PROJECT_NDT_RECORD WHERE ID = @p0", record), Is.EqualTo("测试乙"));
            Assert.That(WorkflowData.Scalar("SELECT ISSTANDARD FROM CIV_RENTELIN_PROJECT_NDT_DETAIL WHERE ID = @p0", weldID).ToString(), Is.EqualTo("1"));
            // An ID with no record gets the message 找不到检测焊缝记录 instead of a write.
            Assert.That((string)Get("NDTTestAdd?ID=-1&testManID=1&testMan=x&isQualified=0&plateNum=1&testType=RT&attachment=&unReason="), Is.EqualTo("找不到检测焊缝记录"));
        }
    }
}
