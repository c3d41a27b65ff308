/*
 * Drives the completion acceptance services over REST from start to end. Each test seeds a project
 * in state 在建 and its flow, writes the request row directly, and starts a case through the
 * service. It then reads back who holds the case, the project's new state, and the lists and
 * records each user sees. Blank users and unknown filters are checked for their error code with no
 * rows.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's acceptance: the pre-acceptance (竣工验收预验, whole or in part) with its records, and the comprehensive acceptance (竣工验收综验) with its units' feedback.</summary>
    public partial class ValsaTixTests
    {
        [Test]
        public void AProjectIsPreAcceptedWithItsRecordsAndPrinted()
        {
            int project = ValsaTixData.Project("在建");
            string name = ValsaTixData.Name(project);
            ValsaTixData.Flow("竣工验收预验", 9661);
            // Every filter but the project name is blank, so the list can only hold this project.
            // isQueryTask is appended per call to switch between all projects and those already
            // asked for.
            string list = "?taskName=&projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=";
            Assert.That(Me(Get("PreAcceptManage/" + UserA + "/GetAllPreAcceptProject" + list + "&isQueryTask=")).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("PreAcceptManage/" + UserA + "/GetAllPreAcceptProject" + list + "&isQueryTask=1")), Is.Empty, "none asked for yet");
            // A blank user, sent as an encoded space, is refused with EX21001 and no rows.
            Assert.That(Me(Get("PreAcceptManage/%20/GetAllPreAcceptProject" + list), "EX21001"), Is.Empty);

            // The request row is written straight into the table and its new ID kept, because the
            // case below is started from it.
            int pre = ValsaTixData.Record("CIV_RENTELIN_PROJECT_PREACCEPTANCE", "PROJECTID, LAUNCHUNIT, LAUNCHUNITID, LAUNCHMAN, LAUNCHMANID, LAUNCHTIME, DESCRIPTION",
                project, "测试施工单位", 9621, "测试甲", WorkflowData.UserA, "2024-07-01 09:00:00", "主管完工");
            // The first element of the answer is the new case number. Starting the case hands it
            // to UserB and moves the project to 预验收, which puts the project in the asked-for list.
            string caseNo = (string)Me(Post("PreAcceptManage/" + UserA + "/CreatePrjPreAcceptFlow", new { ID = pre, ProjectID = project, NextUserID = UserB, FlowMessages = new object[0] }))[0];
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));
            Assert.That(State(project), Is.EqualTo("预验收"));
            Assert.That(Me(Get("PreAcceptManage/" + UserA + "/GetAllPreAcceptProject" + list + "&isQueryTask=1")).Count, Is.EqualTo(1));
            JToken asked = Me(Get("PreAcceptManage/" + UserA + "/GetLatestPrjPreAcceptInfoWithPaging?stage=在办箱&projectID=" + project + "&CaseNO=" + caseNo + "&planStartDateFrom=&planStartDateTo=&caseStatus=&" + Paging())).Single();
            Assert.That((string)asked["DESCRIPTION"], Is.EqualTo("主管完工"));
            // An unknown case with no project gives EX21001 rather than an empty success.
            Assert.That(Me(Get("PreAcceptManage/" + UserA + "/GetLatestPrjPreAcceptInfoWithPaging?stage=在办箱&projectID=&CaseNO=none&" + Paging()), "EX21001"), Is.Empty);

            var record = new { ProjectID = project, CaseNO = caseNo, LAUNCHUNIT = "测试监理单位", LAUNCHMAN = "测试乙", LAUNCHMANID = WorkflowData.UserB, LAUNCHTIME = "2024-07-02", PREACCEPTANCE_CONTENT = "外观", PREACCEPTANCE_DESCRIPTION = "合格", PREACCEPTANCE_TIME = "2024-07-03" };
            Assert.That((int)Me(Post("PreAcceptManage/" + UserB + "/AddPrjPreAcceptRecord", record))[0], Is.GreaterThan(0));
            JToken kept = Me(Get("PreAcceptManage/" + UserB + "/GetLatestPrjPreAcceptRecordInfo?caseNO=" + caseNo + "&projectID=")).Single();
            Assert.That((string)kept["PREACCEPTANCE_CONTENT"], Is.EqualTo("外观"));
            // Adding a record also writes its PREACCEPTANCE_TIME onto the request row, stored as
            // the date with no time of day.
            Assert.That(Convert.ToDateTime(WorkflowData.Scalar("SELECT PREACCEPTANCE_TIME FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE WHERE ID = @p0", pre)), Is.EqualTo(new DateTime(2024, 7, 3)));
            // Deleting by the record's ID answers with the rows removed, 1, after which the case
            // has no record.
            Assert.That((int)Me(Post("PreAcceptManage/" + UserB + "/DeletePrjPreAcceptRecord", new { ID = (int)kept["ID"] }))[0], Is.EqualTo(1));
            Assert.That(Me(Get("PreAcceptManage/" + UserB + "/GetLatestPrjPreAcceptRecordInfo?caseNO=" + caseNo + "&projectID=")), Is.Empty);

            Assert.That(Me(Get("PreAcceptManage/" + UserA + "/GetProjectAcceptDetails?projectID=" + project + "&changeType=竣工验收预验")).Select(d => (string)d["CaseNO"]), Is.EqualTo(new[] { caseNo }));
            JArray printed = Me(Get("CommonManage/PreAcceptanceReport?ProjectID=" + project), "0000");
            // The report can give a row for each finished step, so Distinct folds them into one
            // case-and-unit pair.
            Assert.That(printed.Select(p => (string)p["CaseNO"] + " " + (string)p["LaunchUnit"]).Distinct(), Is.EqualTo(new[] { caseNo + " 测试施工单位" }), "a row for each of its steps' finish");
            // An unknown project leaves getMe null rather than an empty array.
            Assert.That(Get("CommonManage/PreAcceptanceReport?ProjectID=-1")["getMe"].Type, Is.EqualTo(JTokenType.Null));
        }

        [Test]
        public void APartOfAProjectIsPreAccepted()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("竣工验收预验", 9661);
            // ID 0 and an empty CaseNO make the save an insert that answers with the new ID. The
            // project and unit IDs are sent as strings.
            var part = new { ID = 0, ProjectID = project.ToString(), LAUNCHUNIT = "测试施工单位", LAUNCHMAN = "测试甲", LAUNCHMANID = WorkflowData.UserA, LAUNCHTIME = "2024-07-05 09:00:00", CaseNO = "", DESCRIPTION = "一期", LaunchUnitID = "9621", DESCRIPTION_POS = "A 段", PARTDESCRIPTION = "A 段管道" };
            int id = (int)Me(Post("PartPreAcceptManage/" + UserA + "/savePartAcceptDetails", part))[0];
            Assert.That(id, Is.GreaterThan(0));
            JToken saved = Me(Get("PartPreAcceptManage/" + UserA + "/GetProjectPartAcceptDetails?stage=&projectID=" + project + "&CaseNO=")).Single();
            Assert.That((string)saved["DESCRIPTION_POS"], Is.EqualTo("A 段"));
            Assert.That(Me(Get("PartPreAcceptManage/" + UserB + "/GetProjectPartAcceptDetails?stage=&projectID=" + project + "&CaseNO=")), Is.Empty, "测试乙 asked for none");
            var changed = JObject.FromObject(part);
            // Sending the same part with its ID makes the save an update that answers with the
            // count of rows changed.
            changed["ID"] = id;
            changed["PARTDESCRIPTION"] = "A 段管道及阀门";
            Assert.That((int)Me(Post("PartPreAcceptManage/" + UserA + "/savePartAcceptDetails", changed))[0], Is.EqualTo(1), "the rows updated");
            Assert.That(WorkflowData.Scalar("SELECT PARTDESCRIPTION FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE WHERE ID = @p0", id), Is.EqualTo("A 段管道及阀门"));

            string caseNo = (string)Me(Post("PartPreAcceptManage/" + UserA + "/CreatePrjPartPreAcceptFlow", new { ID = id, ProjectID = project.ToString(), NextUserID = UserB, FlowMessages = new object[0] }))[0];
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));
            // Starting the flow writes the case number back onto the part row, which drops the
            // part from UserA's list of parts not yet sent.
            Assert.That(WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE WHERE ID = @p0", id), Is.EqualTo(caseNo));
            Assert.That(Me(Get("PartPreAcceptManage/" + UserA + "/GetProjectPartAcceptDetails?stage=&projectID=" + project + "&CaseNO=")), Is.Empty, "sent on");
            // With a blank user the start is refused with code 1001 and an empty case number.
            Assert.That((string)Me(Post("PartPreAcceptManage/%20/CreatePrjPartPreAcceptFlow", new { ID = id, ProjectID = project.ToString(), NextUserID = UserB }), "1001")[0], Is.Empty);

            // UserA gets the 建设管理单位项目负责人 role, and a qualified part record is added for the case,
            // so that the project can appear in UserA's part-acceptance list.
            Role(9662, "建设管理单位项目负责人", WorkflowData.UserA);
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD", "PROJECTID, CASENO, ISQUALIFIED, ISPART", project, caseNo, "合格", "是");
            Assert.That(Me(Get("PartAcceptManage/" + UserA + "/GetPartAcceptanceProject?projectName=" + ValsaTixData.Name(project) + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=")).Select(p => (string)p["ProjectID"]),
                Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("PartAcceptManage/" + UserB + "/GetPartAcceptanceProject?projectName=&" + Paging()), "EX21002"), Is.Empty, "测试乙 leads no construction");
        }

        [Test]
        public void AProjectsAcceptanceIsSentToItsUnitsForTheirOpinion()
        {
            int project = ValsaTixData.Project("在建");
            // The flow is seeded with its assignment step and its feedback step, and the case
            // started below lands on the second one.
            ValsaTixData.Flow("竣工验收综验", 9663, "综验任务分派", "回填验收意见");
            ValsaTixData.Units();
            int task = ValsaTixData.Record("CIV_RENTELIN_PROJECT_ACCEPTANCE", "PROJECTID, LAUNCHUNIT, LAUNCHMAN, LAUNCHMANID, LAUNCHTIME, ROUTEDESCRIPTION", project, "测试燃气集团", "测试甲", WorkflowData.UserA, "2024-08-01 09:00:00", "沿测试路");
            // An empty next user is refused with EX21000 and no case number before the valid start
            // is tried.
            JToken refused = Post("AcceptManage/" + UserA + "/CreateAcceptFlow", new { ProjectIDs = project.ToString(), TaskID = task.ToString(), NextUserID = "", FlowMessages = new object[0] });
            Assert.That((string)Me(refused, "EX21000")[0], Is.Empty);
            string caseNo = (string)Me(Post("AcceptManage/" + UserA + "/CreateAcceptFlow", new { ProjectIDs = project.ToString(), TaskID = task.ToString(), NextUserID = UserB, FlowMessages = new object[0], ISPART = "" }))[0];
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("回填验收意见"));
            Assert.That(State(project), Is.EqualTo("综合验收"));

            // Asking with UserB as participant selects that user's feedback row for the case.
            JToken feedback = Me(Get("AcceptManage/" + UserA + "/GetLatestPrjAcceptFeedbackInfo?isSuper=&caseNO=" + caseNo + "&projectID=&participantUserID=" + UserB)).Single();
            Assert.That((string)feedback["PARTICIPATINGMAN"], Is.EqualTo("测试乙"));
            Assert.That((string)feedback["PARTICIPATINGUNIT"], Is.EqualTo("测试监理单位"));
            Assert.That(Me(Get("AcceptManage/" + UserA + "/GetLatestPrjAcceptFeedbackInfo?isSuper=&caseNO=none&projectID=&participantUserID=")), Is.Empty);
            JToken accepted = Me(Get("AcceptManage/" + UserA + "/GetLatestPrjAcceptInfoWithPaging?stage=&projectID=" + project + "&CaseNO=&planStartDateFrom=&planStartDateTo=&caseStatus=&" + Paging())).Single();
            // The accepted list returns the task row itself, so its ID is the one written above.
            Assert.That((int)accepted["ID"], Is.EqualTo(task));
            Assert.That((string)accepted["ROUTEDESCRIPTION"], Is.EqualTo("沿测试路"));
            // A project ID of -1 gives EX21001 with no rows.
            Assert.That(Me(Get("AcceptManage/" + UserA + "/GetLatestPrjAcceptInfoWithPaging?stage=&projectID=-1&CaseNO=&" + Paging()), "EX21001"), Is.Empty);
        }
    }
}
