/*
 * Integration tests of the gas project management REST service, run on SQL Server. Each test seeds
 * its own project, flows and units through ValsaTixData, calls a module's endpoints over HTTP
 * through Site, and checks both the answers and the rows written. Get and Post add f=json, Parse
 * turns the body into a JToken, and Me checks the Results envelope's status and returns its getMe
 * list. ValsaTixData.Project inserts a uniquely named project with its two crew rows. Flow
 * rebuilds a named flow under a fixed ID. Units replaces three organisation rows and must run
 * after anything that calls WorkflowData.EnsureUsers.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 300's gas project management (ValsaTix/GasProjectManageREST.svc) on 131's workflow helper and the engine, each
    /// module on its own tables: a project of the tests' own (ValsaTixData) with its units and crew, and two-step
    /// flows (受理 by 测试甲 → 审核 by 测试乙) under the names the modules start.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public partial class ValsaTixTests
    {
        /// <summary>
        /// Every call path is appended to this base, so test paths never start with a slash.
        /// </summary>
        internal const string Svc = "/ValsaTix/GasProjectManageREST.svc/";
        /// <summary>
        /// The two user IDs as strings, because they are concatenated into paths and posted in
        /// bodies.
        /// </summary>
        internal static readonly string UserA = WorkflowData.UserA.ToString(), UserB = WorkflowData.UserB.ToString();

        internal static JToken Get(string path)
        {
            // f=json joins with & when the path already has a query and with ? otherwise; for
            // example, "MainInfo?projectID=5" becomes "MainInfo?projectID=5&f=json".
            return Parse(path, Site.Get(Svc + path + (path.Contains("?") ? "&" : "?") + "f=json"));
        }

        internal static JToken Post(string path, object body)
        {
            // The body is serialized with Json.NET, so the property names of each anonymous object
            // are the keys sent; f=json always starts the query here.
            return Parse(path, Site.Post(Svc + path + "?f=json", JsonConvert.SerializeObject(body)));
        }

        /// <summary>The JSON answer; a null one (the host writes it as XML, i:nil) as a JSON null.</summary>
        internal static JToken Parse(string path, string answer)
        {
            // This is checked before parsing because the XML form of a null answer would otherwise
            // fail JSON parsing and fail the test.
            if (answer.StartsWith("<") && answer.Contains("i:nil=\"true\"")) return JValue.CreateNull();
            // Any other unparsable body fails the test with the path and raw answer in the
            // message. Assert.Fail throws, so the return after it is only there for the compiler.
            try { return JToken.Parse(answer); } catch (JsonReaderException) { Assert.Fail(path + ": " + answer); return null; }
        }

        /// <summary>The list of a Results answer, after its status is checked.</summary>
        internal static JArray Me(JToken results, string status = "")
        {
            // Success is "" (some modules answer 0000 or 200).
            string code = (string)results["say"]["statusCode"];
            // Worked cases: expecting "" with code 200 compares "" to "" and passes. Expecting
            // EX21001 with code EX21001 passes. Expecting "" with code EX21001 fails, showing the
            // whole answer. An explicit "0000" skips the collapse and needs that exact code.
            Assert.That(status == "" && (code == "0000" || code == "200") ? "" : code, Is.EqualTo(status), results.ToString());
            // getMe is cast to JArray, so callers index or enumerate the list directly.
            return (JArray)results["getMe"];
        }

        internal static string Paging(int size = 20)
        {
            // Always asks for the first page sorted by ID descending, 20 rows unless a size is
            // given.
            return "pageSize=" + size + "&pageIndex=1&sortFields=ID&direction=desc";
        }

        [Test]
        public void VisaContactConfirmationAndVisaRecordsGoThroughTheirFlows()
        {
            int project = ValsaTixData.Project("在建");
            // Both flows get the default 受理 → 审核 steps, under IDs 9611 and 9612.
            ValsaTixData.Flow("工程联系单", 9611);
            ValsaTixData.Flow("工程量现场确认单", 9612);

            // Only the builder, UserA, sees the project among those offered for a visa.
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetAllSecondVisaProject?projectName=" + ValsaTixData.Name(project) + "&isFromStartTask=0&" + Paging())).Select(p => (string)p["ProjectID"]),
                Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("VisaManage/" + UserB + "/GetAllSecondVisaProject?projectName=" + ValsaTixData.Name(project) + "&isFromStartTask=0&" + Paging())), Is.Empty, "测试乙 does not build it");

            // Record returns the table's highest ID, which the test takes as the contact row it
            // just wrote.
            int contact = ValsaTixData.Record("CIV_RENTELIN_PROJECT_CONTACT_LIST", "PROJECTID, LAUNCHMAN, LAUNCHMANID, CONTENT, PLANSTARTTIME, VISA_TYPE, SUPER_OPINION",
                project, "测试甲", WorkflowData.UserA, "改线", "2024-03-01", "变更", "可以");
            // The flow is started from the row ID, the next step is handed to UserB, and the new
            // case number is answered.
            string caseNo = (string)Me(Post("VisaManage/" + UserA + "/CreatePrjContactFlow", new { ID = contact, ProjectID = project, NextUserID = UserB }))[0];
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("审核"));
            // A non-numeric user segment is answered with EX21001 and an empty case number.
            Assert.That((string)Me(Post("VisaManage/x/CreatePrjContactFlow", new { ID = contact, ProjectID = project, NextUserID = UserB }), "EX21001")[0], Is.Empty, "no user");

            // The stage, plan-start and 办理中 filters must all admit the row for Single to pass;
            // Stage simply echoes the query's value.
            JToken read = Me(Get("VisaManage/" + UserA + "/GetLatestPrjContactInfo?stage=监理&projectID=" + project + "&CaseNO=&planStartDateFrom=2024-01-01&planStartDateTo=&caseStatus=办理中&" + Paging())).Single();
            Assert.That((string)read["SUPER_OPINION"], Is.EqualTo("可以"));
            Assert.That((string)read["ProjectName"], Is.EqualTo(ValsaTixData.Name(project)));
            Assert.That((string)read["Stage"], Is.EqualTo("监理"));
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetContactProjectList?" + Paging() + "&projectName=" + ValsaTixData.Name(project))).Count, Is.EqualTo(1));

            // CONTACT_CaseNO links the confirmation to the contact case. That link is what lets
            // GetLatestPrjConfirmInfo find it by contactCaseNO and lets the contact's detail row
            // carry ConfirmCaseNO.
            int confirm = ValsaTixData.Record("CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM", "PROJECTID, LAUNCHMANID, CONS_CONTENT, CONTACT_CaseNO", project, WorkflowData.UserA, "管长 20 米", caseNo);
            string confirmCase = (string)Me(Post("VisaManage/" + UserA + "/CreatePrjConfirmFlow", new { ID = confirm, ProjectID = project, NextUserID = UserB }))[0];
            Assert.That((string)Me(Get("VisaManage/" + UserA + "/GetLatestPrjConfirmInfo?projectID=" + project + "&contactCaseNO=" + caseNo + "&" + Paging())).Single()["CaseNO"], Is.EqualTo(confirmCase));
            Assert.That((string)Me(Get("VisaManage/" + UserA + "/GetProjectLatestPrjConfirmInfo?stage=&projectID=" + project)).Single()["CONS_CONTENT"], Is.EqualTo("管长 20 米"));
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetAllSecondConfirmProject?projectName=" + ValsaTixData.Name(project) + "&" + Paging())).Single()["CaseNO"].ToString(), Is.EqualTo(confirmCase));

            JArray details = Me(Get("VisaManage/" + UserA + "/GetProjectVisaDetailsV1?projectID=" + project + "&changeType=全部"));
            // With changeType 全部, one row of each kind comes back, told apart by QueryType.
            Assert.That(details.Select(d => (string)d["QueryType"]), Is.EquivalentTo(new[] { "工程联系单", "工程量现场确认单" }));
            JToken contactRow = details.Single(d => (string)d["CaseNO"] == caseNo);
            Assert.That((string)contactRow["VISA_TYPE"], Is.EqualTo("变更"));
            Assert.That((string)contactRow["ConfirmCaseNO"], Is.EqualTo(confirmCase));
            // Naming one kind in changeType keeps only the confirmation.
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetProjectVisaDetails?projectID=" + project + "&changeType=工程量现场确认单")).Count, Is.EqualTo(1));

            ValsaTixData.Record("CIV_RENTELIN_PROJECT_VISA", "PROJECTID, LAUNCHMANID, VISACONTENT, CUSTOMEROPINION", project, WorkflowData.UserA, "签证", "同意");
            Assert.That((string)Me(Get("VisaManage/" + UserA + "/GetLatestPrjVisaInfo?projectID=" + project + "&" + Paging())).Single()["CUSTOMEROPINION"], Is.EqualTo("同意"));
            // A sort field that is not a plain column name is answered with EX310002 and no rows.
            Assert.That(Me(Get("VisaManage/" + UserA + "/GetLatestPrjVisaInfo?projectID=" + project + "&sortFields=ID;drop&pageSize=1&pageIndex=1"), "EX310002"), Is.Empty);
        }

        [Test]
        public void GasReceivingAndSendingTasksGoThroughTheirFlows()
        {
            int project = ValsaTixData.Project("在建");
            // The receiving and sending flows get the default two steps, under IDs 9613 and 9614.
            ValsaTixData.Flow("接气", 9613);
            ValsaTixData.Flow("送气", 9614);
            string name = ValsaTixData.Name(project);
            Assert.That(Me(Get("ReceiveGasManage/" + UserA + "/GetAllSecondGasProject?taskName=&projectName=" + name + "&" + Paging())).Count, Is.EqualTo(1));
            // A blank user segment is answered with EX21001.
            Assert.That(Me(Get("ReceiveGasManage/%20/GetAllSecondGasProject?taskName=&projectName=" + name + "&" + Paging()), "EX21001"), Is.Empty);

            int receive = ValsaTixData.Record("CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK", "PROJECTID, LAUNCHMAN, LAUNCHMANID, LAUNCHTIME, TASKNAME", project, "测试甲", WorkflowData.UserA, "2024-04-01 10:00:00", "接气一");
            string receiveCase = (string)Me(Post("ReceiveGasManage/" + UserA + "/CreatePrjReceiveGasFlow", new { ID = receive, ProjectID = project, NextUserID = UserB }))[0];
            Assert.That(ProjectFlowData.Holder(receiveCase), Is.EqualTo(WorkflowData.UserB));
            // The date window around the row's launch time and the status 办理中 must both admit the
            // task.
            JToken task = Me(Get("ReceiveGasManage/" + UserA + "/GetLatestPrjReceiveGasInfoWithPaging?stage=&projectID=" + project + "&planStartDateFrom=2024-03-01&planStartDateTo=2024-05-01&caseStatus=办理中&CaseNO=&" + Paging())).Single();
            Assert.That((string)task["CaseNO"], Is.EqualTo(receiveCase));
            Assert.That((string)task["ProjectName"], Is.EqualTo(name));
            // The case is still running, so the status 办理完成 finds nothing.
            Assert.That(Me(Get("ReceiveGasManage/" + UserA + "/GetLatestPrjReceiveGasInfoWithPaging?stage=&projectID=" + project + "&caseStatus=办理完成&" + Paging())), Is.Empty);

            int send = ValsaTixData.Record("CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK", "PROJECTID, LAUNCHMAN, LAUNCHMANID, LAUNCHTIME, TASKNAME", project, "测试甲", WorkflowData.UserA, "2024-04-02 10:00:00", "送气一");
            string sendCase = (string)Me(Post("ReceiveGasManage/" + UserA + "/CreatePrjSendGasFlow", new { ID = send, ProjectID = project, NextUserID = UserB }))[0];
            // A non-numeric user segment gives EX21001 and an empty case number.
            Assert.That((string)Me(Post("ReceiveGasManage/x/CreatePrjSendGasFlow", new { ID = send, ProjectID = project, NextUserID = UserB }), "EX21001")[0], Is.Empty);
            Assert.That((string)Me(Get("ReceiveGasManage/" + UserA + "/GetLatestPrjSendGasInfoWithPaging?projectID=" + project + "&CaseNO=" + sendCase + "&" + Paging())).Single()["TASKNAME"], Is.EqualTo("送气一"));
            Assert.That(Me(Get("ReceiveGasManage/" + UserA + "/GetProjectGasDetails?projectID=" + project + "&changeType=全部")).Select(d => (string)d["QueryType"]), Is.EquivalentTo(new[] { "接气", "送气" }));

            // Units runs after Project and Flow, and its return is the top unit, so unit + 1 is
            // 测试施工单位.
            int unit = ValsaTixData.Units();
            // The dispatch row is written directly: type 施工单位 with GROUPID set to the builder's
            // unit, and with an empty CASENO.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_DEPART (PROJECTID, TYPE, COMPANYTYPE, GROUPID, CASENO, EXIST) VALUES (@p0, N'施工单位', N'管道安装施工单位', @p1, '', 1)", project, unit + 1);
            // This endpoint answers a bare array of text/value options instead of a Results
            // envelope, so Me is not used.
            JToken option = Get("ReceiveGasManage/" + UserA + "/GetScdDeptsByProjectID?projectID=" + project + "&topRoleName=施工单位").Single();
            Assert.That((string)option["text"], Is.EqualTo("管道安装施工单位"));
            Assert.That((string)option["value"], Is.EqualTo((unit + 1).ToString()));
            // The role name is matched against the row's TYPE, so 监理单位 finds nothing for this
            // project.
            Assert.That(Get("ReceiveGasManage/" + UserA + "/GetScdDeptsByProjectID?projectID=" + project + "&topRoleName=监理单位"), Is.Empty);
            // Units places only UserA in 测试施工单位, so only that name comes back.
            Assert.That(Get("ReceiveGasManage/" + UserA + "/GetDepartUsers?departName=测试施工单位").Select(u => (string)u["UserName"]), Is.EqualTo(new[] { "测试甲" }));
        }

        [Test]
        public void AProjectsStartSurveyRegistrationAndProgressAreKept()
        {
            // The project starts in 待开工 so that it shows up among those awaiting a start survey.
            int project = ValsaTixData.Project("待开工");
            ValsaTixData.Flow("开工报告", 9615);
            string name = ValsaTixData.Name(project);
            Assert.That(Me(Get("StartManage/" + UserA + "/GetAllSecondProject?taskName=&projectName=" + name + "&" + Paging())).Single()["FlowStatus"].ToString(), Is.EqualTo("未发起"));
            int survey = ValsaTixData.Record("CIV_RENTELIN_PROJECT_SURVEY", "PROJECTID, STARTMAN, STARTMANID, SURVEYTIME, PLANSTARTTIME", project, "测试甲", WorkflowData.UserA, "2024-05-01 08:00:00", "2024-05-10");
            // StartPrjSurvey starts the 开工报告 flow for the survey row and answers the case number.
            string caseNo = (string)Me(Post("StartManage/" + UserA + "/StartPrjSurvey", new { ID = survey, ProjectID = project, NextUserID = UserB }))[0];
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetAllSecondProject?taskName=&projectName=" + name + "&" + Paging())).Single()["FlowStatus"], Is.EqualTo("办理中"));
            // With an empty caseNO, the project's latest survey is the row just inserted.
            Assert.That((int)Me(Get("StartManage/" + UserA + "/GetLatestPrjSurveyInfo?caseNO=&projectID=" + project)).Single()["ID"], Is.EqualTo(survey));
            Assert.That(Me(Get("StartManage/" + UserA + "/GetLatestPrjSurveyInfo?caseNO=none&projectID="), "EX21001"), Is.Empty);

            // GetStartCaseInfo gives the case's current step and its holder.
            JToken step = Me(Get("StartManage/" + UserA + "/GetStartCaseInfo?caseNo=" + caseNo)).Single();
            Assert.That((string)step["activeName"], Is.EqualTo("审核"));
            Assert.That((string)step["userID"], Is.EqualTo(UserB));
            Assert.That(Me(Get("StartManage/" + UserA + "/GetStartCaseInfo?caseNo=none"), "EX21001"), Is.Empty);
            // Active ID 961502 is 9615 × 100 + 2, the second step that Flow creates for flow 9615,
            // whose purview names UserB.
            Assert.That(Me(Get("StartManage/" + UserA + "/GetUndertakeManInfoByActiveID?activeID=961502")).Select(u => (string)u["UserName"]), Is.EqualTo(new[] { "测试乙" }));
            // A non-numeric active ID is answered with EX21001.
            Assert.That(Me(Get("StartManage/" + UserA + "/GetUndertakeManInfoByActiveID?activeID=x"), "EX21001"), Is.Empty);
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetProjectReportDetails?projectID=" + project + "&changeType=开工报告")).Single()["ActiveName"], Is.EqualTo("审核"));

            ValsaTixData.Record("CIV_RENTELIN_PROJECT_SURVEY_DETAIL", "PROJECTID, SURVEYMAN, ISAPPROVED", project, "测试乙", "是");
            // The detail row carries only PROJECTID, yet it is found through the survey's case
            // number.
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetProjectSurveyDetailsByID?caseNO=" + caseNo)).Single()["SurveyMan"], Is.EqualTo("测试乙"));
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_FEEDBACK_INFO", "PROJECTID, CASENO, FLOWNAME, STEPNAME, USERID, FEEDBACKOPINION, FEEDBACKTIME, EXIST", project, caseNo, "开工报告", "审核", WorkflowData.UserB, "现场可开工", "2024-05-02 09:00:00", 1);
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetProjectMobileFeedbacks?projectID=" + project + "&caseNO=&FeedbackUserID=" + UserB + "&flowName=开工报告&activeName=")).Single()["FEEDBACKOPINION"], Is.EqualTo("现场可开工"));
            // Filtering on UserA, who left no feedback, finds nothing.
            Assert.That(Me(Get("StartManage/" + UserA + "/GetProjectMobileFeedbacks?projectID=" + project + "&caseNO=&FeedbackUserID=" + UserA + "&flowName=&activeName=")), Is.Empty);

            // The state is changed directly so the project joins the started list, which carries
            // the start case's number.
            WorkflowData.Execute("UPDATE CIV_RENTELIN_PROJECT_MAIN SET PROJECTSTATE = N'在建' WHERE ID = @p0", project);
            Assert.That(Me(Get("StartManage/" + UserA + "/GetAllSecondStartProject?taskName=&projectName=" + name + "&" + Paging())).Single()["CaseNO"].ToString(), Is.EqualTo(caseNo));
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_REGISTER", "PROJECTID, ISREGISTERED, ISQUALIFIED, OPERATEMAN", project, "是", "合格", "测试甲");
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetAllSecondProjectRegister?taskName=&projectName=" + name + "&" + Paging())).Single()["IsRegistered"], Is.EqualTo("是"));
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetLatestPrjRegisterInfo?projectID=" + project + "&" + Paging())).Single()["IsQualified"], Is.EqualTo("合格"));
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_PROGRESS", "PROJECTID, PROGRESS, OPERATEMAN", project, "1012", "测试甲");
            // Progress is stored and returned as text.
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetLatestPrjProgressInfo?projectID=" + project)).Single()["Progress"], Is.EqualTo("1012"));
            Assert.That(Me(Get("StartManage/" + UserA + "/GetLatestPrjProgressInfo?projectID=-1")), Is.Empty);

            int top = ValsaTixData.Units();
            // GetDepartTree answers the tree itself, with ChildNodes under the given unit.
            JToken tree = Get("StartManage/" + UserA + "/GetDepartTree?departID=" + top);
            Assert.That(tree["ChildNodes"].Select(n => (string)n["Text"]), Is.EquivalentTo(new[] { "测试施工单位", "测试监理单位" }));
        }

        [Test]
        public void DesignChangesAreSavedSentAndConfirmed()
        {
            int project = ValsaTixData.Project("在建");
            // The construction and customer design-change flows get the default two steps.
            ValsaTixData.Flow("施工设计变更", 9616);
            ValsaTixData.Flow("客户设计变更", 9617);
            string name = ValsaTixData.Name(project);
            Assert.That(Me(Get("DesignChange/" + UserA + "/ContactProjects?projectName=" + name + "&" + Paging())).Count, Is.EqualTo(1));

            // Without an ID, ConstructionInfo inserts a row and answers its new ID.
            int id = (int)Me(Post("DesignChange/ConstructionInfo", new { ProjectID = project.ToString(), LaunchMan = "测试甲", LaunchManID = UserA, AmountConfirm = "增加 10 米" }))[0];
            // Without a ProjectID it answers EX21001 and 0.
            Assert.That((int)Me(Post("DesignChange/ConstructionInfo", new { LaunchManID = UserA }), "EX21001")[0], Is.EqualTo(0), "no project");
            Assert.That((string)Me(Get("DesignChange/" + UserA + "/GetConsInfo?projectID=" + project + "&caseNO=")).Single()["AmountConfirm"], Is.EqualTo("增加 10 米"));
            // With an ID, the same call updates that row and answers the same ID.
            Assert.That((int)Me(Post("DesignChange/ConstructionInfo", new { ID = id, ProjectID = project.ToString(), LaunchManID = UserA, MarketPriveligeID = UserB }))[0], Is.EqualTo(id));
            // ConstructionFlow answers 1 when the flow starts; posted without a row ID, it answers
            // EX21001 and -1.
            Assert.That((int)Me(Post("DesignChange/ConstructionFlow", new { ID = id, ProjectID = project.ToString(), LaunchManID = UserA, NextUsers = UserB }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("DesignChange/ConstructionFlow", new { ProjectID = project.ToString(), LaunchManID = UserA }), "EX21001")[0], Is.EqualTo(-1), "not saved");
            // The flow start answers only a count, so the case number is read from the row.
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_CONSTRUCTION_DESIGNCHANGE WHERE ID = @p0", id);
            Assert.That(ProjectFlowData.Holder(caseNo), Is.EqualTo(WorkflowData.UserB));

            // The supervision, market and final confirmations each write by case number and answer
            // 1.
            Assert.That((int)Me(Post("DesignChange/SupervisionOpinion", new { CaseNO = caseNo, SupervisionConfirm = "同意", SupervisionOpinion = "按图" }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("DesignChange/MarketDevelopSure", new { CaseNO = caseNo, MarketIsQualified = "是" }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("DesignChange/TwiceSure", new { CaseNO = caseNo, FinalOpinion = "确认" }))[0], Is.EqualTo(1));
            // A case number that matches no row is answered with EX21000 and -1.
            Assert.That((int)Me(Post("DesignChange/ConsDesignDeptSure", new { CaseNO = "none", ConsManageSure = "是" }), "EX21000")[0], Is.EqualTo(-1));
            JToken change = Me(Get("DesignChange/" + UserA + "/GetConsInfo?projectID=&caseNO=" + caseNo)).Single();
            Assert.That((string)change["SupervisionOpinion"], Is.EqualTo("按图"));
            Assert.That((string)change["FinalOpinion"], Is.EqualTo("确认"));
            // After the three writes the case still stands on 审核, the step it reached when
            // started.
            Assert.That((string)change["ActiveName"], Is.EqualTo("审核"));
            Assert.That(Me(Get("DesignChange/" + UserA + "/ConsDesignChangeTasks?projectName=&" + Paging() + "&projectID=" + project)).Count, Is.EqualTo(1));
            Assert.That(Me(Get("DesignChange/" + UserA + "/DesignChangeQuery?projectName=" + name + "&JL=测试乙&" + Paging())).Count, Is.EqualTo(1));
            // JL filters on the supervisor's name, so an unknown name finds nothing.
            Assert.That(Me(Get("DesignChange/" + UserA + "/DesignChangeQuery?projectName=" + name + "&JL=没有这人&" + Paging())), Is.Empty);

            // The customer change is inserted the same way, and its new ID starts the flow.
            int customer = (int)Me(Post("DesignChange/CustomerDesignChangeInfo", new { ProjectID = project.ToString(), LaunchManID = UserA, Images = "a.jpg" }))[0];
            Assert.That((int)Me(Post("DesignChange/CustomerDesignChangeFlow", new { ID = customer, ProjectID = project.ToString(), LaunchManID = UserA, NextUsers = UserB }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("DesignChange/CustomerDesignDeptSure", new { ID = customer, DesignQualified = "是" }))[0], Is.EqualTo(1));
            Assert.That((string)Me(Get("DesignChange/" + UserA + "/CustomerDesignChangeTasks?projectName=&" + Paging() + "&projectID=" + project)).Single()["DesignQualified"], Is.EqualTo("是"));
            // Once the flow is sent, CustomerDesignInfo no longer returns the change and answers
            // EX21001.
            Assert.That(Me(Get("DesignChange/" + UserA + "/CustomerDesignInfo?projectID=" + project + "&caseNO="), "EX21001"), Is.Empty, "sent already");
            Assert.That(Me(Get("DesignChange/FixQuery?projectID=" + project + "&changeType=客户设计变更")).Single()["TaskState"].ToString(), Is.EqualTo("办理中"));

            int top = ValsaTixData.Units();
            // Only the count of getMe is checked here, without going through Me's status check.
            Assert.That(Get("DesignChange/" + UserA + "/MarketDevelopProjects?projectName=" + name + "&" + Paging())["getMe"].Count(), Is.EqualTo(1));
            // UserTopDeptInfo answers Key/Value pairs, and 名称 holds the name of the top unit Units
            // made.
            Assert.That(Get("UserTopDeptInfo?userID=" + UserA).Single(kv => (string)kv["Key"] == "名称")["Value"].ToString(), Is.EqualTo("测试燃气集团"));
            // The partial name matches only 测试施工单位, whose ID is top + 1.
            Assert.That(Get("DeptNames?projectID=&deptName=测试施").Select(o => (string)o["value"]), Is.EqualTo(new[] { (top + 1).ToString() }));
            Assert.That(Get("DeptEmployees?groupID=" + (top + 1) + "&role=").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试甲" }));
            // The role filter drops UserA, whose role is 受理岗, not 审核岗.
            Assert.That(Get("DeptEmployees?groupID=" + (top + 1) + "&role=审核岗"), Is.Empty, "测试甲 holds 受理岗");
        }

        [Test]
        public void MappingTasksAndAsBuiltReviewsGoThroughTheirFlows()
        {
            int project = ValsaTixData.Project("在建");
            ValsaTixData.Flow("测绘任务", 9618);
            ValsaTixData.Flow("竣工资料测绘审核", 9619);
            string name = ValsaTixData.Name(project);
            Assert.That(Me(Get("MapingTask/" + UserA + "/MapingProjects?projectName=" + name + "&" + Paging())).Count, Is.EqualTo(1));

            // MapingCode is stored in the MAPPINGCODE column, as the direct read below shows.
            int task = (int)Me(Post("MapingTask/BaseMapingTask", new { ProjectID = project.ToString(), LaunchMan = "测试甲", LaunchManID = UserA, MapingCode = "CH-1", MapingType = "标志桩", PressLevel = "中压" }))[0];
            Assert.That((string)WorkflowData.Scalar("SELECT MAPPINGCODE FROM CIV_RENTELIN_PROJECT_MAPPING_INFO WHERE ID = @p0", task), Is.EqualTo("CH-1"));
            // Posted with only a project, the task is answered with EX21001 and 0.
            Assert.That((int)Me(Post("MapingTask/BaseMapingTask", new { ProjectID = project.ToString() }), "EX21001")[0], Is.EqualTo(0));
            Assert.That((string)Me(Get("MapingTask/MapingTaskInfo?userID=" + UserA + "&projectID=" + project + "&caseNO=")).Single()["MapingType"], Is.EqualTo("标志桩"));
            // StartMapingTask answers 1, and the case number is then read from the row.
            Assert.That((int)Me(Post("MapingTask/StartMapingTask", new { ID = task, ProjectID = project.ToString(), LaunchManID = UserA, PriveligeMan = UserB }))[0], Is.EqualTo(1));
            string caseNo = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_MAPPING_INFO WHERE ID = @p0", task);
            Assert.That(Me(Get("MapingTask/" + UserA + "/TaskLists?taskCode=CH-1&taskType=&pressLevel=中压&mapingMan=&projectID=" + project + "&" + Paging())).Single()["CaseNO"].ToString(), Is.EqualTo(caseNo));
            // A task code that matches nothing gives no rows.
            Assert.That(Me(Get("MapingTask/" + UserA + "/TaskLists?taskCode=CH-2&projectID=" + project + "&" + Paging())), Is.Empty);
            Assert.That(Me(Get("MapingTask/" + UserA + "/MapingCheckedProjects?projectName=" + name + "&" + Paging())).Count, Is.EqualTo(1));
            // This feedback is tied to the case and the step 现场测绘, which is how FeedBackInfo finds
            // it.
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_FEEDBACK_INFO", "PROJECTID, CASENO, STEPNAME, FEEDBACKOPINION, FEEDBACKTIME, EXIST", project, caseNo, "现场测绘", "已测", "2024-06-01 09:00:00", 1);
            Assert.That(Me(Get("MapingTask/FeedBackInfo?caseNO=" + caseNo + "&ID0=&stepName=现场测绘")).Count, Is.EqualTo(1));
            Assert.That(Me(Get("MapingTask/FixQuery?projectID=" + project + "&flowName=测绘任务")).Single()["ActiveName"].ToString(), Is.EqualTo("审核"));
            // InvalidTask succeeds once; a second call on the same task gives EX21000 and -1.
            Assert.That((int)Me(Post("MapingTask/InvalidTask", new { ID = task, UnMapReason = "取消" }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("MapingTask/InvalidTask", new { ID = task }), "EX21000")[0], Is.EqualTo(-1), "invalid already");
            // mappingGis is read through Site.Send because it answers HTTP 501 instead of JSON;
            // the using block disposes the response.
            using (var gis = Site.Send("GET", Svc + "MapingTask/" + UserA + "/mappingGis?caseNO=" + caseNo))
                Assert.That((int)gis.StatusCode, Is.EqualTo(501));

            // The unique code makes the duplicate check below hit only this test's review.
            string code = ProjectFlowData.Unique("FM");
            int review = (int)Me(Post("MapingTask/ImportFinishMapingTask", new { ProjectID = project.ToString(), TaskCode = code, LaunchMan = "测试甲", LaunchManID = UserA, DrawingSendMan = "测试甲" }))[0];
            // A second review with the same task code is answered with EX21003 and 0.
            Assert.That((int)Me(Post("MapingTask/HumanInputFinishMapingTask", new { ProjectID = project.ToString(), TaskCode = code, LaunchManID = UserA }), "EX21003")[0], Is.EqualTo(0), "the code is held");
            // A new review lists as 待下发 until it is sent.
            Assert.That((string)Me(Get("MapingTask/" + UserA + "/WaitSendFinshMapingTasks?projectName=" + name + "&" + Paging())).Single()["TaskState"], Is.EqualTo("待下发"));
            Assert.That((int)Me(Post("MapingTask/EditFinishMapingTask", new { ID = review, FigureNO = "T-01" }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("MapingTask/FinishMapingTaskSend", new { ID = review, ProjectID = project.ToString(), LaunchManID = UserA, ReceiveManID = UserB }))[0], Is.EqualTo(1));
            // Sending answers only 1, so the case number is read from the review row.
            string reviewCase = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_MAPPING_REVIEW WHERE ID = @p0", review);
            Assert.That((int)Me(Post("MapingTask/FinishMapingTaskAudit", new { CaseNO = reviewCase, AuditOpinion = "齐全" }))[0], Is.EqualTo(1));
            JToken item = Me(Get("MapingTask/FinishMapingTaskItem?ID=&caseNO=" + reviewCase)).Single();
            // After the audit the review is 审核中, and the FigureNO edit made before sending is
            // kept.
            Assert.That((string)item["TaskState"], Is.EqualTo("审核中"));
            Assert.That((string)item["FigureNO"], Is.EqualTo("T-01"));
            Assert.That((int)Me(Post("MapingTask/FinishMapingTaskReAudit", new { ID = review, ReviewOpinion = "复核" }))[0], Is.EqualTo(1));
            // The re-audit moves the review to 复核中, found here by its unique task code.
            Assert.That((string)Me(Get("MapingTask/" + UserA + "/FinishMapingTasksQuery?projectName=&taskCode=" + code + "&" + Paging() + "&projectID=")).Single()["TaskState"], Is.EqualTo("复核中"));
            // Giving neither an ID nor a caseNO is answered with EX21001.
            Assert.That(Me(Get("MapingTask/FinishMapingTaskItem?ID=&caseNO="), "EX21001"), Is.Empty);
            Assert.That(Me(Get("MapingTask/" + UserA + "/NoFinishMapingProjects?projectName=" + name + "&" + Paging())), Is.Empty, "it has a review");
            ValsaTixData.Units();
            // Units is set up before this list is read; its return value is not needed here.
            Assert.That(Me(Get("MapingTask/" + UserA + "/FinishCheckMapingProjects?projectName=" + name + "&" + Paging())).Count, Is.EqualTo(1));
        }

        [Test]
        public void ProjectsAreSetUpImportedFromEasAndSentToDispatch()
        {
            // This project in 在建 serves below as one that cannot be deleted and as the scope for
            // ChargeMen.
            int built = ValsaTixData.Project("在建");
            ValsaTixData.Units();
            string name = ProjectFlowData.Unique("新立项");
            // CreateFreshProject answers the new project's ID; posted without a name, it answers
            // EX21001 and 0.
            int id = (int)Me(Post("CreateFreshProject", new { ProjectName = name, ProjectPlace = "测试路 2 号", UseGasType = "商业", ApprovalMan = "测试甲", ApprovalManID = UserA }))[0];
            Assert.That((int)Me(Post("CreateFreshProject", new { ApprovalManID = UserA }), "EX21001")[0], Is.EqualTo(0), "no name");
            Assert.That((string)Me(Get("GasPipe/" + UserA + "/UserApproval?projectName=" + name + "&filter=立项&" + Paging())).Single()["UseGasType"], Is.EqualTo("商业"));
            Assert.That((int)Me(Post("BaseProjectInfo", new { ProjectID = id.ToString(), ProjectPlace = "测试路 3 号" }))[0], Is.EqualTo(1));
            // An unknown project ID gives EX21000 and -1.
            Assert.That((int)Me(Post("BaseProjectInfo", new { ProjectID = "-1", ProjectPlace = "x" }), "EX21000")[0], Is.EqualTo(-1));
            Assert.That((string)Me(Get("MainInfo?projectID=" + id)).Single()["ProjectPlace"], Is.EqualTo("测试路 3 号"));
            Assert.That(Me(Get("MainInfo?projectID=-1"), "EX21001"), Is.Empty);

            // Starting the creation flow succeeds once; a second call gives EX21000 and -1.
            Assert.That((int)Me(Post("StartProjectCreateFlow", new { ProjectID = id.ToString() }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Post("StartProjectCreateFlow", new { ProjectID = id.ToString() }), "EX21000")[0], Is.EqualTo(-1), "not 立项 any more");
            // After the flow starts, the project is 待分配 and appears in the dispatch list.
            Assert.That((string)Me(Get("GasPipe/" + UserA + "/UserDispatch?projectName=" + name + "&" + Paging())).Single()["ProjectState"], Is.EqualTo("待分配"));
            Assert.That((int)Me(Post("DelBaseProject", new { ProjectID = id.ToString() }))[0], Is.EqualTo(1));
            Assert.That(Me(Get("GasPipe/" + UserA + "/UserDispatch?projectName=" + name + "&" + Paging())), Is.Empty);
            // Deleting the 在建 project is refused with EX21000 and -1.
            Assert.That((int)Me(Post("DelBaseProject", new { ProjectID = built.ToString() }), "EX21000")[0], Is.EqualTo(-1), "a project under way stays");

            string eas = ProjectFlowData.Unique("EAS");
            // The source row is written straight into M_EASGONGCHENG under a unique code.
            WorkflowData.Execute("INSERT INTO M_EASGONGCHENG (EasCode, ProjectName, UseGasType, ApprovalMan, ApprovalManID) VALUES (@p0, @p1, N'居民', N'测试甲', @p2)", eas, eas + "工程", UserA);
            JToken given = Me(Get("GasPipe/" + UserA + "/GivenEasProjects?easCode=" + eas + "&" + Paging())).Single();
            // ImportEasProject takes an array of projects and answers how many it imported.
            Assert.That((int)Me(Post("ImportEasProject", new[] { new { EasCode = eas, ProjectName = (string)given["ProjectName"], ApprovalManID = UserA } }))[0], Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE EASCODE = @p0", eas), Is.EqualTo("待分配"));
            // Once imported, the code no longer appears among the given projects.
            Assert.That(Me(Get("GasPipe/" + UserA + "/GivenEasProjects?easCode=" + eas + "&" + Paging())), Is.Empty, "imported");
            // An entry without an EasCode gives EX21001 and 0.
            Assert.That((int)Me(Post("ImportEasProject", new[] { new { ProjectName = "x", ApprovalManID = UserA } }), "EX21001")[0], Is.EqualTo(0));
            // UpdateOAEasData answers HTTP 501, so it is read through Site.Send.
            using (var oa = Site.Send("GET", Svc + "GasPipe/" + UserA + "/UpdateOAEasData"))
                Assert.That((int)oa.StatusCode, Is.EqualTo(501));

            // Companies are listed by the name of their parent unit; an unknown name gives an
            // empty array.
            Assert.That(Get("ConstructionCompany?companyType=测试燃气集团").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试施工单位", "测试监理单位" }));
            Assert.That(Get("ConstructionCompany?companyType=没有"), Is.Empty);
            // ChargeMen filters by role within the unit: 受理岗 finds UserA, and 审核岗 finds nobody.
            Assert.That(Get("ChargeMen?projectID=" + built + "&roles=受理岗&deptName=测试施工单位").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试甲" }));
            Assert.That(Get("ChargeMen?projectID=" + built + "&roles=审核岗&deptName=测试施工单位"), Is.Empty);
        }

        [Test]
        public void AProjectsUnitsAreDispatchedWithAndWithoutFlows()
        {
            // The two dispatch flows get the default steps, under IDs 9621 and 9622.
            ValsaTixData.Flow("合肥管道_施工二级分派", 9621);
            ValsaTixData.Flow("合肥管道_监理二级分派", 9622);
            // Two fresh projects are made: one is dispatched through the flows, the other without
            // them.
            int project = ValsaTixData.Project("待分配"), other = ValsaTixData.Project("待分配");
            int top = ValsaTixData.Units();
            // GuanDao and JianLi are the unit IDs top + 1 and top + 2 that Units creates.
            var dispatch = new { ProjectID = project.ToString(), DispatchMan = "测试甲", DispatchManID = UserA, ChargeMan = UserA, CheckMan = UserB, GuanDao = (top + 1).ToString(), JianLi = (top + 2).ToString() };
            Assert.That((int)Me(Post("FirstDispatch", dispatch))[0], Is.EqualTo(1));
            // Dispatching the same project again is refused with EX31002 and -1.
            Assert.That((int)Me(Post("FirstDispatch", dispatch), "EX31002")[0], Is.EqualTo(-1), "dispatched already");
            JToken total = Me(Get("DispatchTotalInfo?projectID=" + project)).Single();
            Assert.That((string)total["GuanDao"], Is.EqualTo((top + 1).ToString()));
            Assert.That((string)total["ChargeManText"], Is.EqualTo("测试甲"));
            // Flag is 1 for a dispatch made through the flows and 0 for one made without.
            Assert.That((int)total["Flag"], Is.EqualTo(1));
            Assert.That(Me(Get("DispatchInfo?projectID=" + project)).Count, Is.EqualTo(1));
            Assert.That(Me(Get("DispatchInfo?projectID=-1"), "EX21001"), Is.Empty);

            // Each dispatched unit gets its own row with its own case number.
            string guanDao = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_DEPART WHERE PROJECTID = @p0 AND COMPANYTYPE = N'管道安装施工单位' AND EXIST = 1", project);
            string jianLi = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_DEPART WHERE PROJECTID = @p0 AND COMPANYTYPE = N'监理单位' AND EXIST = 1", project);
            // The pipe builder's case is held by UserA, and the supervisor's by UserB.
            Assert.That(ProjectFlowData.Holder(guanDao), Is.EqualTo(WorkflowData.UserA), "the pipe builder's unit");
            Assert.That(ProjectFlowData.Holder(jianLi), Is.EqualTo(WorkflowData.UserB), "the supervisor's unit");
            // CompanyType answers plain XML, so its element value is read; an unknown case gives
            // an empty value.
            Assert.That(XElement.Parse(Site.Get(Svc + "CompanyType?caseNO=" + guanDao)).Value, Is.EqualTo("管道安装施工单位"));
            Assert.That(XElement.Parse(Site.Get(Svc + "CompanyType?caseNO=none")).Value, Is.Empty);
            JToken count = Me(Get("SupervisionCount?caseNO=" + jianLi + "&userRole=专业监理工程师&projectStatus=待分配")).Single();
            Assert.That((string)count["userID"], Is.EqualTo(UserB));
            // ProjectCount comes back as a string.
            Assert.That((string)count["ProjectCount"], Is.EqualTo("1"));
            Assert.That(Me(Get("SupervisionCount?caseNO=none&userRole=&projectStatus="), "EX21001"), Is.Empty);

            // FirstDispatchOutFlow dispatches a unit without starting any flow and answers 1.
            Assert.That((int)Me(Post("FirstDispatchOutFlow", new { ProjectID = other.ToString(), DispatchMan = "测试甲", DispatchManID = UserA, GuanDao = (top + 1).ToString() }))[0], Is.EqualTo(1));
            Assert.That((int)Me(Get("DispatchTotalInfo?projectID=" + other)).Single()["Flag"], Is.EqualTo(0), "no flows");
            // Posted with only a project, it answers EX21001 and -1.
            Assert.That((int)Me(Post("FirstDispatchOutFlow", new { ProjectID = other.ToString() }), "EX21001")[0], Is.EqualTo(-1));
            // RepeatFirstDispatch adds the supervisor's unit to a project that is already
            // dispatched.
            Assert.That((int)Me(Post("RepeatFirstDispatch", new { ProjectID = other.ToString(), DispatchMan = "测试甲", DispatchManID = UserA, JianLi = (top + 2).ToString() }))[0], Is.EqualTo(1));
            Assert.That((string)Me(Get("DispatchTotalInfo?projectID=" + other)).Single()["JianLi"], Is.EqualTo((top + 2).ToString()));
        }
    }

    /// <summary>
    /// The tests' own gas projects: ValsaTixTests' users (WorkflowData's 测试甲 builds, 测试乙 supervises) on a project of
    /// CIV_RENTELIN_PROJECT_MAIN with its crew, and two-step flows under the names the modules start.
    /// </summary>
    internal static class ValsaTixData
    {
        /// <summary>A new project in the state given, 测试甲 its pipe builder (施工员), 测试乙 its supervisor: its ID.</summary>
        public static int Project(string state)
        {
            // The users must exist before the crew rows name them.
            WorkflowData.EnsureUsers();
            string name = ProjectFlowData.Unique("燃气工程");
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_MAIN (PROJECTNAME, PROJECTADDR, EASCODE, PROJECTCODE, PROJECTTYPE, CREATEUSER, CREATEUSERID, CREATETIME, PROJECTSTATE, EXIST) " +
                                 "VALUES (@p0, N'测试路 1 号', @p1, @p1, N'居民', N'测试甲', @p2, '2024-01-02 09:00:00', @p3, 1)", name, "EAS" + name.Substring(4), WorkflowData.UserA, state);
            // The ID is looked up by the unique name just inserted.
            int id = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_RENTELIN_PROJECT_MAIN WHERE PROJECTNAME = @p0", name));
            // One crew row for each user: UserA is 施工员 in the pipe builder's unit, and UserB is
            // 专业监理工程师 in the supervisor's.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, USERNAME, EXIST) VALUES (@p0, N'管道安装施工单位', N'施工员', @p1, N'测试甲', 1)", id, WorkflowData.UserA);
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CREW (PROJECTID, UNIT, TYPE, USERID, USERNAME, EXIST) VALUES (@p0, N'监理单位', N'专业监理工程师', @p1, N'测试乙', 1)", id, WorkflowData.UserB);
            return id;
        }

        /// <summary>A row of a module's table (the columns named, comma separated, with the values given): its ID.</summary>
        public static int Record(string table, string columns, params object[] values)
        {
            // One parameter is made per value; three values give "@p0, @p1, @p2".
            WorkflowData.Execute("INSERT INTO " + table + " (" + columns + ") VALUES (" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", values);
            // The table's highest ID is what callers use as the new row's ID.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM " + table));
        }

        /// <summary>
        /// The units of the tests' users (FLOW_GROUPS of type 1): 测试燃气集团 (its ID returned), and under it 测试施工单位
        /// (ID + 1, 测试甲's) and 测试监理单位 (ID + 2, 测试乙's); WorkflowData.EnsureUsers (Project, Flow) takes the users'
        /// units away, so they come after them.
        /// </summary>
        public static int Units()
        {
            const int top = 9620;
            // The group and role rows are deleted first, so Units can run any number of times.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1, @p2)", top, top + 1, top + 2);
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (@p0, @p1, @p2)", top, top + 1, top + 2);
            // The group is at level 1, and the two units at level 2 with codes that extend the
            // group's.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'测试燃气集团', 1, '9-96', 1, 1, 0)", top);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'测试施工单位', 1, '9-96-1', 2, 1, 0)", top + 1);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, N'测试监理单位', 1, '9-96-2', 2, 2, 0)", top + 2);
            // Each user is put in their own unit: UserA in top + 1 and UserB in top + 2.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", WorkflowData.UserA, top + 1);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", WorkflowData.UserB, top + 2);
            return top;
        }

        public static string Name(int project)
        {
            return (string)WorkflowData.Scalar("SELECT PROJECTNAME FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project);
        }

        /// <summary>A flow of the name (受理 by 测试甲 → 审核 by 测试乙, or the steps given, the first 测试甲's, the others 测试乙's), made anew under its ID.</summary>
        public static void Flow(string name, int flowId, params string[] steps)
        {
            // The engine's tables are prepared before this flow is replaced.
            WorkflowData.EnsureFlow();
            // Rows are deleted from the purview first, while the nodes it is selected through
            // still exist, then the lines, the nodes and the control row.
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0)", flowId);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", flowId);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flowId);
            // The control row is also deleted by name, so only this ID carries the name.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程名称 = @p1", flowId, name);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'GAS', N'工程', 0, 1, @p2)",
                flowId, name, DateTime.Now.Year);
            // With no steps given, the flow has the two steps 受理 and 审核.
            if (steps.Length == 0) steps = new[] { "受理", "审核" };
            for (int i = 0; i < steps.Length; i++)
            {
                // Active IDs follow flowId × 100 + step number; for example, flow 9615 gives
                // 961501 and 961502.
                int active = flowId * 100 + i + 1;
                // Only the first node gets node type 1.
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                                     "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)", active, flowId, i + 1, steps[i], i == 0 ? 1 : 0);
                // The purview stores the user ID in 机构ID: UserA for the first step and UserB for
                // every later one.
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", active, i == 0 ? WorkflowData.UserA : WorkflowData.UserB);
            }
            for (int i = 1; i < steps.Length; i++)
                WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, @p1, @p1, @p2, 0, 0, 0)", flowId, i, i + 1);
        }
    }
    /// <summary>The forms' own writes and lists (members the contract joined as operations late).</summary>
    public partial class ValsaTixTests
    {
        private static object Column(string table, string column, int id)
        {
            // Reads one column of one row by ID, which the tests use to check what a write stored.
            return WorkflowData.Scalar("SELECT " + column + " FROM " + table + " WHERE ID = @p0", id);
        }

        [Test]
        public void StartReportFormsAreWrittenAndUpdated()
        {
            int project = ValsaTixData.Project("在建");
            // The tag is unique per project, so reads by it find only this test's rows.
            string tag = "oc" + project;
            int survey = (int)Me(Post("StartManage/" + UserA + "/InsertPrjSurvey", new { ProjectID = project, Message = tag }))[0];
            Assert.That(Column("CIV_RENTELIN_PROJECT_SURVEY", "MESSAGE", survey), Is.EqualTo(tag));
            // A blank user segment is answered with EX21001 and 0.
            Assert.That((int)Me(Post("StartManage/%20/InsertPrjSurvey", new { ProjectID = project }), "EX21001")[0], Is.EqualTo(0), "no user");
            Assert.That((int)Me(Post("StartManage/" + UserA + "/UpdatePrjSurvey", new { ID = survey, PlanDescription = "先挖" }))[0], Is.EqualTo(1));
            Assert.That(Column("CIV_RENTELIN_PROJECT_SURVEY", "PLANDESCRIPTION", survey), Is.EqualTo("先挖"));
            // An update with no ID is answered with EX21000 and -1.
            Assert.That((int)Me(Post("StartManage/" + UserA + "/UpdatePrjSurvey", new { PlanDescription = "x" }), "EX21000")[0], Is.EqualTo(-1), "no record named");

            // Each entry lists the method suffix, the table, and the stage under which an update
            // writes.
            foreach (var m in new[] { new[] { "Stop", "CIV_RENTELIN_PROJECT_STOP", "停工发起-入口" }, new[] { "Delay", "CIV_RENTELIN_PROJECT_DELAY", "延时发起-入口" }, new[] { "Restart", "CIV_RENTELIN_PROJECT_RESTART", "复工发起-入口" } })
            {
                int id = (int)Me(Post("StartManage/" + UserA + "/InsertPrj" + m[0], new { ProjectID = project, OperateMan = tag, Message = tag }))[0];
                Assert.That(Column(m[1], "OPERATEMAN", id), Is.EqualTo(tag), m[0]);
                // An unknown stage still answers 1, yet the read after it shows nothing changed.
                Assert.That((int)Me(Post("StartManage/" + UserA + "/UpdatePrj" + m[0], new { ID = id, Stage = "无此阶段", OperateMan = "测试乙" }))[0], Is.EqualTo(1), m[0]);
                Assert.That(Column(m[1], "OPERATEMAN", id), Is.EqualTo(tag), m[0] + ": an unknown stage writes nothing");
                // Under the entry stage the update writes, and OPERATEMAN becomes the new name.
                Assert.That((int)Me(Post("StartManage/" + UserA + "/UpdatePrj" + m[0], new { ID = id, Stage = m[2], OperateMan = "测试乙", OperateManID = WorkflowData.UserB, OperateTime = "2024-06-01 08:00:00" }))[0], Is.EqualTo(1), m[0]);
                Assert.That(Column(m[1], "OPERATEMAN", id), Is.EqualTo("测试乙"), m[0]);
            }

            int progress = (int)Me(Post("StartManage/" + UserA + "/InsertPrjProgress", new { ProjectID = project, Progress = "50%" }))[0];
            // The latest progress is the row just written.
            Assert.That((string)Me(Get("StartManage/" + UserA + "/GetLatestPrjProgressInfo?projectID=" + project)).Single()["Progress"], Is.EqualTo("50%"));
            int register = (int)Me(Post("StartManage/" + UserA + "/InsertPrjRegister", new { ProjectID = project, IsRegistered = "是" }))[0];
            Assert.That(Column("CIV_RENTELIN_PROJECT_REGISTER", "ISREGISTERED", register), Is.EqualTo("是"));
            Assert.That(progress, Is.GreaterThan(0));
        }

        [Test]
        public void VisaAndGasFormsAreWrittenAndUpdated()
        {
            int project = ValsaTixData.Project("在建");
            string tag = "oc" + project;
            // Each entry lists the module, the form suffix and the table, and every form shares
            // the LAUNCHMAN and LAUNCHUNIT columns.
            foreach (var m in new[] { new[] { "VisaManage", "Contact", "CIV_RENTELIN_PROJECT_CONTACT_LIST" }, new[] { "VisaManage", "Confirm", "CIV_RENTELIN_PROJECT_QUANTITY_CONFRIM" },
                new[] { "VisaManage", "Visa", "CIV_RENTELIN_PROJECT_VISA" }, new[] { "ReceiveGasManage", "ReceiveGas", "CIV_RENTELIN_PROJECT_RECEIVE_GAS_TASK" }, new[] { "ReceiveGasManage", "SendGas", "CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK" } })
            {
                int id = (int)Me(Post(m[0] + "/" + UserA + "/InsertPrj" + m[1], new { ProjectID = project, LAUNCHMAN = tag }))[0];
                Assert.That(Column(m[2], "LAUNCHMAN", id), Is.EqualTo(tag), m[1]);
                // A blank user segment is answered with EX21001 and 0.
                Assert.That((int)Me(Post(m[0] + "/%20/InsertPrj" + m[1], new { ProjectID = project }), "EX21001")[0], Is.EqualTo(0), m[1] + ": no user");
                Assert.That((int)Me(Post(m[0] + "/" + UserA + "/UpdatePrj" + m[1], new { ID = id, LAUNCHUNIT = "监理部" }))[0], Is.EqualTo(1), m[1]);
                Assert.That(Column(m[2], "LAUNCHUNIT", id), Is.EqualTo("监理部"), m[1]);
                // An update with no ID is answered with EX21000 and -1.
                Assert.That((int)Me(Post(m[0] + "/" + UserA + "/UpdatePrj" + m[1], new { LAUNCHUNIT = "x" }), "EX21000")[0], Is.EqualTo(-1), m[1] + ": no record named");
            }
        }

        [Test]
        public void AcceptanceFormsAreWrittenAndUpdated()
        {
            int project = ValsaTixData.Project("在建");
            string tag = "oc" + project;
            // The tag serves as both the description and the case number, so later writes can find
            // the row by case.
            int pre = (int)Me(Post("PreAcceptManage/" + UserA + "/InsertPrjPreAccept", new { ProjectID = project, DESCRIPTION = tag, CaseNO = tag }))[0];
            Assert.That(Column("CIV_RENTELIN_PROJECT_PREACCEPTANCE", "DESCRIPTION", pre), Is.EqualTo(tag));
            // The update finds the row by project and case under the stage 预验收申请-在办.
            Assert.That((int)Me(Post("PreAcceptManage/" + UserA + "/UpdatePrjPreAccept", new { ProjectID = project, CaseNO = tag, Stage = "预验收申请-在办", DESCRIPTION = "已改" }))[0], Is.EqualTo(1));
            Assert.That(Column("CIV_RENTELIN_PROJECT_PREACCEPTANCE", "DESCRIPTION", pre), Is.EqualTo("已改"));
            // The records call takes an array and answers how many rows it wrote; an empty array
            // answers 0.
            Assert.That((int)Me(Post("PreAcceptManage/" + UserA + "/InsertPrjPreAcceptRecords", new[] { new { ProjectID = project, CaseNO = tag, PREACCEPTANCE_CONTENT = "焊口" }, new { ProjectID = project, CaseNO = tag, PREACCEPTANCE_CONTENT = "埋深" } }))[0], Is.EqualTo(2));
            Assert.That(Convert.ToInt32(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_PREACCEPTANCE_RECORD WHERE CASENO = @p0", tag)), Is.EqualTo(2));
            Assert.That((int)Me(Post("PreAcceptManage/" + UserA + "/InsertPrjPreAcceptRecords", new object[0]))[0], Is.EqualTo(0), "no records");

            int accept = (int)Me(Post("AcceptManage/" + UserA + "/InsertPrjAccept", new { LAUNCHMAN = tag, PARTADDRDES = "东段" }))[0];
            // Posting a part address yields the ISPART value 部分综验.
            Assert.That(Column("CIV_RENTELIN_PROJECT_ACCEPTANCE", "ISPART", accept), Is.EqualTo("部分综验"));
            // Under the stage 任务分派-入口 the update changes LAUNCHMAN.
            Assert.That((int)Me(Post("AcceptManage/" + UserA + "/UpdatePrjAccept", new { ID = accept, Stage = "任务分派-入口", LAUNCHMAN = "测试乙" }))[0], Is.EqualTo(1));
            Assert.That(Column("CIV_RENTELIN_PROJECT_ACCEPTANCE", "LAUNCHMAN", accept), Is.EqualTo("测试乙"));
            int feedback = (int)Me(Post("AcceptManage/" + UserA + "/InsertPrjAcceptFeedback", new { ProjectID = project, CaseNO = tag, PARTICIPATINGOPINION = "合格" }))[0];
            Assert.That((int)Me(Post("AcceptManage/" + UserA + "/UpdatePrjAcceptFeedback", new { ID = feedback, ProjectID = project, PARTICIPATINGOPINION = "不合格" }))[0], Is.EqualTo(1));
            Assert.That(Column("CIV_RENTELIN_PROJECT_ACCEPTANCE_FEEDBACK", "PARTICIPATINGOPINION", feedback), Is.EqualTo("不合格"));
            int detail = ValsaTixData.Record("CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL", "PROJECTID, CASENO", project, tag);
            // The report update writes to the detail row that matches both project and case, and
            // answers 1.
            Assert.That((int)Me(Post("AcceptManage/" + UserA + "/UpdatePrjAcceptReport", new { ProjectID = project, CaseNO = tag, ISQUALIFIED = "是" }))[0], Is.EqualTo(1));
            Assert.That(Column("CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL", "ISQUALIFIED", detail), Is.EqualTo("是"));
            // A case number that matches nothing answers 0 under the default success status.
            Assert.That((int)Me(Post("AcceptManage/" + UserA + "/UpdatePrjAcceptReport", new { ProjectID = project, CaseNO = "none", ISQUALIFIED = "是" }))[0], Is.EqualTo(0), "no such case");
        }
            [Test]
        public void ProjectListsMessagesAndClosing()
        {
            int project = ValsaTixData.Project("在建");
            string name = ValsaTixData.Name(project);
            ValsaTixData.Flow("工程联系单", 9681);
            // Zeroing the step time limits makes the case overdue at once, so it shows in
            // OverTimeTask.
            WorkflowData.Execute("UPDATE FLOWNODE SET 办理时限 = 0, 最短时限 = 0 WHERE 流程ID = 9681"); // due at once
            int contact = ValsaTixData.Record("CIV_RENTELIN_PROJECT_CONTACT_LIST", "PROJECTID, LAUNCHMAN, LAUNCHMANID", project, "测试甲", WorkflowData.UserA);
            string caseNo = (string)Me(Post("VisaManage/" + UserA + "/CreatePrjContactFlow", new { ID = contact, ProjectID = project, NextUserID = UserB }))[0];
            string tasks = "?isQueryNodes=&projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=&projectState=&caseState=&activeName=&overtime=";
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_GEOM", "PROJECTID, TYPE", project, "面");
            // UserB holds the case's second step, so the project's task list for UserB is that one
            // case.
            Assert.That(Me(Get("GasPipe/" + UserB + "/GetAllProjectTask" + tasks + "&caseNO=")).Select(t => (string)t["CaseNO"]), Is.EqualTo(new[] { caseNo }));
            Assert.That(Me(Get("GasPipe/%20/GetAllProjectTask" + tasks + "&caseNO="), "EX21001"), Is.Empty, "no user");
            Assert.That(Me(Get("GasPipe/" + UserB + "/OverTimeTask" + tasks)).Select(t => (string)t["CaseNO"]), Does.Contain(caseNo));
            Assert.That(Me(Get("GasPipe/%20/OverTimeTask" + tasks), "EX21001"), Is.Empty, "no user");

            Assert.That(Me(Get("GasPipe/" + UserA + "/GetChangeDeptRoleUser?firstDeptName=&secondDeptName=&departName=&roleName=&userName=测试甲")).Select(u => (string)u["UserName"]), Does.Contain("测试甲"));
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_DEPART", "PROJECTID, TYPE, COMPANYTYPE, EXIST", project, "施工单位", "管道安装施工单位", 1);
            // The answer is JSON text held in getMe's first element; project 0 gives "[]".
            Assert.That((string)Me(Get("GasPipe/" + UserA + "/GetDispatchedDeptRoleUser?projectID=" + project))[0], Does.Contain("管道安装施工单位"));
            Assert.That((string)Me(Get("GasPipe/" + UserA + "/GetDispatchedDeptRoleUser?projectID=0"))[0], Is.EqualTo("[]"));

            ValsaTixData.Record("CIV_RENTELIN_PROJECT_MESSAGE", "PROJECTID, CASENO, CONTENT, SENDERID, RECEIVEMANID", project, caseNo, "请审核", WorkflowData.UserA, WorkflowData.UserB);
            Assert.That((string)Me(Get("StartManage/" + UserB + "/GetProjectMessageListWithPaging?projectID=" + project + "&caseNO=&" + Paging())).Single()["CONTENT"], Is.EqualTo("请审核"));
            // A sort field that is not a column name is answered with EX310002.
            Assert.That(Me(Get("StartManage/" + UserB + "/GetProjectMessageListWithPaging?projectID=" + project + "&caseNO=&pageSize=5&pageIndex=1&sortFields=1;drop&direction=desc"), "EX310002"), Is.Empty, "no column list");
            Assert.That(Me(Get("StartManage/" + UserA + "/GetSentMessage")).Select(m => (string)m["CONTENT"]), Does.Contain("请审核"));
            // Sent messages are listed for the sender only, so UserB, the receiver, does not see
            // this one.
            Assert.That(Me(Get("StartManage/" + UserB + "/GetSentMessage")).Select(m => (string)m["CONTENT"]), Does.Not.Contain("请审核"));

            // closeProject takes an array of project IDs and answers how many it closed.
            Assert.That((int)Me(Post("GasPipe/" + UserA + "/closeProject", new[] { project.ToString() }))[0], Is.EqualTo(1));
            Assert.That(State(project), Is.EqualTo("关闭"));
            // Closing the same project again gives EX21000 and 0.
            Assert.That((int)Me(Post("GasPipe/" + UserA + "/closeProject", new[] { project.ToString() }), "EX21000")[0], Is.EqualTo(0), "closed already");
        }

        [Test]
        public void AcceptanceListsShowTheProjectsDue()
        {
            // The project starts in 待综验 so that it shows up among those due for acceptance.
            int project = ValsaTixData.Project("待综验");
            ValsaTixData.Units();
            string list = "?taskName=&projectName=" + ValsaTixData.Name(project) + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=";
            Assert.That(Me(Get("AcceptManage/" + UserA + "/GetAllAcceptProject" + list)).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("AcceptManage/%20/GetAllAcceptProject" + list), "EX21001"), Is.Empty, "no user");
            // An acceptance detail row for the project is what puts it in the task list.
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_ACCEPTANCE_DETAIL", "PROJECTID, CASENO", project, "oc" + project);
            Assert.That(Me(Get("AcceptManage/" + UserA + "/GetAllAcceptTaskProject" + list)).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("AcceptManage/%20/GetAllAcceptTaskProject" + list), "EX21001"), Is.Empty, "no user");
        }
    }
}
