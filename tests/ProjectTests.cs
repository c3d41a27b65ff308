/*
 * Tests the project REST service through each stage of a project's case on the 工程管理 flow, whose
 * steps are set up in Steps before every test. NewProject, Register, Stage and Body build the JSON
 * for the flow operations. Results are checked three ways: the service's own XML, direct SQL on
 * PROJECTBASEINFO and the stage tables, and ProjectFlowData's Step and Holder for the case. Most
 * operations answer with an integer code, which the asserts match as text between tags: 1 for
 * success, 0 for nothing found, -1 for a missing input and -2 for a project number already in use.
 * ProjectPatrolAndConstructionTests uses NewProject's path as well as Svc.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 095's project service (Services/Peldavia_MapGISCitySvr_CityServer_Project/REST/ProjectREST.svc) through 111's Project:
    /// a project's case on the flow 工程管理 (ProjectFlowData's, its steps named as the service's stages), its boxes and the
    /// records of its stages, the project queries, changes, geometries, monthly supervisor reports and attendance.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectTests
    {
        /// <summary>
        /// This is internal so the patrol fixture can create projects through the same path.
        /// </summary>
        internal const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_Project/REST/ProjectREST.svc/";
        /// <summary>
        /// These steps are in flow order, and each stage operation below is expected to move the
        /// case to the next one.
        /// </summary>
        private static readonly string[] Steps = { "受理", "登记", "立项", "前期", "技术交底", "施工", "初验", "初验报告", "竣工验收" };

        [SetUp]
        public void Flow()
        {
            // Runs before every test, so each case starts on a flow that has all nine steps.
            ProjectFlowData.Ensure("工程管理", Steps);
        }

        /// <summary>A new project of the name, its case started by 测试甲 (at 受理); its case number.</summary>
        internal static string NewProject(string name, string num)
        {
            // The case number is not in the answer; it is read back from PROJECTBASEINFO by the
            // project number, which is why numbers must not repeat.
            Assert.That(Site.Post(Svc + "Project/Flow/" + WorkflowData.UserA + "/NewBox", "{\"projectName\":\"" + name + "\",\"projectNum\":\"" + num + "\",\"employer\":\"水务\"}"), Does.Contain(">1<"));
            return Convert.ToString(WorkflowData.Scalar("SELECT CASENUM FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num));
        }

        private static XElement[] Box(string box, int user, string query)
        {
            // The paging and sort are fixed; callers only add filters.
            XElement answer = Xml(Site.Get(Svc + "Project/Flow/" + user + "/" + box + "?pageSize=10&pageIndex=1&sortFields=id&direction=desc&" + query));
            return All(answer, "ProjectBaseInfo");
        }

        private static string Stage(string path, int user, string body)
        {
            return Site.Post(Svc + "Project/Flow/" + user + "/" + path, body);
        }

        private static string Register(string num, string caseNo, int user, int to, string address, bool opinion = true)
        {
            // Register needs the row's database ID, looked up by project number.
            string id = Convert.ToString(WorkflowData.Scalar("SELECT ID FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num));
            // underTakeMans names the user who gets the case next, and operaMsg is the opinion;
            // leaving the opinion out makes the service answer -1 without saving the address.
            return Stage("Register", user, "{\"id\":" + id + ",\"caseNum\":\"" + caseNo + "\",\"projectNum\":\"" + num + "\",\"oldProjectNum\":\"" + num +
                "\",\"projectAddress\":\"" + address + "\",\"underTakeMans\":\"" + to + "\"" + (opinion ? ",\"operaMsg\":\"登记\"" : "") + "}");
        }

        [Test]
        public void AProjectsCaseGoesThroughItsBoxesAsItIsRegistered()
        {
            string num = ProjectFlowData.Unique("P-");
            string caseNo = NewProject("箱中工程", num);
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("受理"));
            // A second NewBox with the same number is refused with -2.
            Assert.That(Site.Post(Svc + "Project/Flow/" + WorkflowData.UserA + "/NewBox", "{\"projectName\":\"重号工程\",\"projectNum\":\"" + num + "\"}"), Does.Contain(">-2<"), "a number in use");
            XElement fresh = Box("NewBox", WorkflowData.UserA, "projectName=" + Uri.EscapeDataString("箱中工程")).Single(p => V(p, "projectNum") == num);
            Assert.That(V(fresh, "activeName"), Is.EqualTo("受理"));
            // The DoingBox does not show a case that is still at its first step and has not been
            // handed on.
            Assert.That(Box("DoingBox", WorkflowData.UserA, "projectNum=" + num), Is.Empty, "not yet handed on");

            Assert.That(Register(num, caseNo, WorkflowData.UserA, WorkflowData.UserB, "江汉路"), Does.Contain(">1<"));
            // Registering moves the case to 登记 and gives it to UserB, the user in underTakeMans.
            Assert.That(new object[] { ProjectFlowData.Step(caseNo), ProjectFlowData.Holder(caseNo) }, Is.EqualTo(new object[] { "登记", WorkflowData.UserB }));
            Assert.That(V(Xml(Site.Get(Svc + "Project/Register/" + num)), "projectAddress"), Is.EqualTo("江汉路"));
            // The case now shows in the new holder's DoingBox at the new step.
            Assert.That(V(Box("DoingBox", WorkflowData.UserB, "projectNum=" + num).Single(), "activeName"), Is.EqualTo("登记"));
            Assert.That(All(Xml(Site.Get(Svc + "Project/Flow/" + WorkflowData.UserA + "/History?caseNum=" + caseNo)), "CaseHistoryInfo"), Is.Not.Empty);
            Assert.That(Site.Get(Svc + "Project/Flow/" + WorkflowData.UserA + "/FlowInfo?caseNum=" + caseNo), Does.Contain("受理"));

            string other = ProjectFlowData.Unique("P-");
            string otherCase = NewProject("未签意见", other);
            Assert.That(Register(other, otherCase, WorkflowData.UserA, WorkflowData.UserB, "江汉路", opinion: false), Does.Contain(">-1<"), "no opinion");
            // The refused registration leaves the address empty.
            Assert.That(V(Xml(Site.Get(Svc + "Project/Register/" + other)), "projectAddress"), Is.Empty);
        }

        [Test]
        public void ACaseRegisteredToItsOwnHandlerIsInItsDoneBox()
        {
            string num = ProjectFlowData.Unique("P-");
            string caseNo = NewProject("自办工程", num);
            // UserA registers to himself, so the case both leaves his hands and comes back to
            // them.
            Assert.That(Register(num, caseNo, WorkflowData.UserA, WorkflowData.UserA, "汉阳"), Does.Contain(">1<"));
            XElement done = Box("DoneBox", WorkflowData.UserA, "projectNum=" + num).Single();
            // The DoneBox row shows 受理, the step UserA completed, both as activeName and as
            // doneNode.
            Assert.That(new[] { V(done, "activeName"), V(done, "doneNode") }, Is.EqualTo(new[] { "受理", "受理" }), "the step it did");
            Assert.That(Box("DoneBox", WorkflowData.UserB, "projectNum=" + num), Is.Empty);
            // DoneBoxNew returns a count and rows; this number is in UserA's list once and in
            // UserB's list not at all.
            XElement doneNew = Xml(Site.Get(Svc + "Project/Flow/" + WorkflowData.UserA + "/DoneBoxNew?pageSize=10&pageIndex=1&sortFields=id&direction=desc&projectName=&projectNum=" + num));
            Assert.That(new[] { V(doneNew, "totalRcdNum"), V(doneNew, "projectNum") }, Is.EqualTo(new[] { "1", num }));
            Assert.That(V(Xml(Site.Get(Svc + "Project/Flow/" + WorkflowData.UserB + "/DoneBoxNew?pageSize=10&pageIndex=1&sortFields=id&direction=desc&projectName=&projectNum=" + num)), "totalRcdNum"), Is.EqualTo("0"));
        }

        private static string State(string num)
        {
            return Convert.ToString(WorkflowData.Scalar("SELECT PROJECTSTATE FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num));
        }

        /// <summary>A stage's JSON: the case handed on by 测试甲 with an opinion (to itself, where there is a next step), and the stage's own fields.</summary>
        private static string Body(string caseNo, string num, string fields, bool onward = true)
        {
            // With onward false, underTakeMans is left out, which the last step needs because
            // there is no one to hand on to.
            return "{\"caseNum\":\"" + caseNo + "\",\"projectNum\":\"" + num + "\",\"operaMsg\":\"同意\"," + (onward ? "\"underTakeMans\":\"" + WorkflowData.UserA + "\"," : "") + fields + "}";
        }

        [Test]
        public void EachStageHandsTheCaseOnAndKeepsItsRecord()
        {
            string num = ProjectFlowData.Unique("P-");
            string caseNo = NewProject("分段工程", num);
            int a = WorkflowData.UserA;
            // Registering to self keeps every following stage with UserA, so one user can drive
            // the whole case.
            Assert.That(Register(num, caseNo, a, a, "武昌"), Does.Contain(">1<"));

            // An approval moves the flow step and PROJECTSTATE together to 立项.
            Assert.That(Stage("Approval/ApprovalProject", a, Body(caseNo, num, "\"approvalNum\":\"批-1\",\"designCost\":12.5")), Does.Contain(">1<"));
            Assert.That(new[] { ProjectFlowData.Step(caseNo), State(num) }, Is.EqualTo(new[] { "立项", "立项" }));
            Assert.That(V(Xml(Site.Get(Svc + "Project/Approval/" + num)), "approvalNum"), Is.EqualTo("批-1"));
            // The update needs the approval record's id, read from the approval just saved.
            string approvalId = V(Xml(Site.Get(Svc + "Project/Approval/" + num)), "id");
            // An update changes the record but leaves the step at 立项.
            Assert.That(Stage("Approval/UpdateApprovalProject", a, Body(caseNo, num, "\"id\":" + approvalId + ",\"approvalNum\":\"批-1a\"")), Does.Contain(">1<"));
            Assert.That(new[] { ProjectFlowData.Step(caseNo), V(Xml(Site.Get(Svc + "Project/Approval/" + num)), "approvalNum") }, Is.EqualTo(new[] { "立项", "批-1a" }), "an update hands nothing on");

            // The early stage updates the record it finds by id, read first from the early-stage
            // query.
            string earlyId = V(Xml(Site.Get(Svc + "Project/Early/" + num)), "id");
            Assert.That(Stage("Early", a, Body(caseNo, num, "\"id\":" + earlyId + ",\"approvalNum\":\"批-2\",\"costNum\":\"预-1\"")), Does.Contain(">1<"));
            Assert.That(new[] { ProjectFlowData.Step(caseNo), State(num) }, Is.EqualTo(new[] { "前期", "前期" }));
            XElement early = Xml(Site.Get(Svc + "Project/Early/" + num));
            Assert.That(new[] { V(early, "approvalNum"), V(early, "costNum") }, Is.EqualTo(new[] { "批-2", "预-1" }));

            Assert.That(Stage("TeachClarificate", a, Body(caseNo, num, "\"consUnit\":\"一公司\",\"consUnitMan\":\"" + a + "\",\"planDuration\":30")), Does.Contain(">1<"));
            Assert.That(new[] { ProjectFlowData.Step(caseNo), State(num) }, Is.EqualTo(new[] { "技术交底", "技术交底" }));
            Assert.That(V(Xml(Site.Get(Svc + "Project/TeachClarificate/" + num)), "consUnit"), Is.EqualTo("一公司"));

            Assert.That(Stage("ProjectConstruct", a, Body(caseNo, num, "\"projectProgress\":\"50%\"")), Does.Contain(">1<"));
            // Construction sets the step to 施工 but the state to 施工中, so step and state names do
            // not always match.
            Assert.That(new[] { ProjectFlowData.Step(caseNo), State(num) }, Is.EqualTo(new[] { "施工", "施工中" }));
            Assert.That(WorkflowData.Scalar("SELECT PROJECTPROGRESS FROM PROJECTCONSTRUCT WHERE PROJECTNUM = @p0", num), Is.EqualTo("50%"));

            Assert.That(Stage("FirstAccept", a, Body(caseNo, num, "\"zlpj\":\"合格\"")), Does.Contain(">1<"));
            Assert.That(WorkflowData.Scalar("SELECT ZLPJ FROM PROJECTFIRSTACCEPT WHERE PROJECTNUM = @p0", num), Is.EqualTo("合格"));
            Assert.That(Stage("FirstAcceptReport", a, Body(caseNo, num, "\"jszl\":\"齐全\"")), Does.Contain(">1<"));
            Assert.That(WorkflowData.Scalar("SELECT JSZL FROM PROJECTFIRSTACCEPTREPORT WHERE PROJECTNUM = @p0", num), Is.EqualTo("齐全"));
            // After both acceptance stages the step is the report step, while the state stays 初验.
            Assert.That(new[] { ProjectFlowData.Step(caseNo), State(num) }, Is.EqualTo(new[] { "初验报告", "初验" }));

            Assert.That(Stage("LastAccept", a, Body(caseNo, num, "\"problem\":\"无\",\"contractCost\":99")), Does.Contain(">1<"));
            Assert.That(V(Xml(Site.Get(Svc + "Project/LastAccept/" + num)), "problem"), Is.EqualTo("无"));
            Assert.That(ProjectFlowData.Step(caseNo), Is.EqualTo("竣工验收"));

            // PlaceToFinish answers with an empty element.
            Assert.That(Xml(Site.Post(Svc + "Project/Flow/" + a + "/PlaceToFinish", Body(caseNo, num, "\"projectName\":\"分段工程\"", onward: false))).Value, Is.Empty, "the last step: no one to hand on to");
            // Finishing leaves the case with no current step and sets the state to 归档.
            Assert.That(new[] { ProjectFlowData.Step(caseNo), State(num) }, Is.EqualTo(new[] { null, "归档" }));
            // The archived project is now listed by gatheringFile, filtered by its number.
            XElement filed = Xml(Site.Get(Svc + "Project/" + a + "/gatheringFile?projectName=&projectNum=" + num + "&pageSize=10&pageIndex=1&sortFields=&direction="));
            Assert.That(All(filed, "ProjectBaseInfo").Select(p => V(p, "projectNum")), Is.EqualTo(new[] { num }));

            // An unknown number is answered with a nil element, not an error.
            Assert.That(Site.Get(Svc + "Project/LastAccept/" + num + "-none"), Does.Contain("nil=\"true\""), "no such project");
        }

        private static string Id(string num)
        {
            return Convert.ToString(WorkflowData.Scalar("SELECT ID FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num));
        }

        [Test]
        public void ProjectsAreSavedReadListedAndDeleted()
        {
            string num = ProjectFlowData.Unique("Q-"), name = ProjectFlowData.Unique("查询工程");
            // isInBag 否 is set on creation; the PUT below changes it to 是.
            Assert.That(Site.Post(Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"" + name + "\",\"isInBag\":\"否\"}"), Does.Contain(">1<"));
            Assert.That(V(Xml(Site.Get(Svc + "Project/" + num)), "projectName"), Is.EqualTo(name));
            // PUT takes the row ID both in the path and in the body.
            using (var put = Site.Send("PUT", Svc + "Project/" + Id(num), "{\"id\":" + Id(num) + ",\"projectNum\":\"" + num + "\",\"projectName\":\"" + name + "\",\"employer\":\"二公司\",\"isInBag\":\"是\"}"))
                Assert.That(Site.Read(put), Does.Contain(">1<"));
            Assert.That(V(Xml(Site.Get(Svc + "Project/" + num)), "employer"), Is.EqualTo("二公司"));

            string list = "?projectName=" + Uri.EscapeDataString(name) + "&projectNum=&pageSize=10&pageIndex=1&sortFields=id&direction=desc&filterFlag=";
            XElement found = Xml(Site.Get(Svc + "Project/" + WorkflowData.UserA + "/projectBaseInfoList" + list));
            // totalRcdNum is 1 because the name is unique, and the employer shows the PUT's value.
            Assert.That(new[] { V(found, "totalRcdNum"), V(found, "employer") }, Is.EqualTo(new[] { "1", "二公司" }));
            Assert.That(V(Xml(Site.Get(Svc + "Project/" + WorkflowData.UserA + "/projectInfoList" + list)), "projectNum"), Is.EqualTo(num));
            // filterFlag=isInBag keeps only projects marked 否, and this one was changed to 是, so
            // it is left out.
            Assert.That(All(Xml(Site.Get(Svc + "Project/" + WorkflowData.UserA + "/projectBaseInfoList" + list + "isInBag")), "ProjectBaseInfo"), Is.Empty, "not in a bag: 否 only");

            string other = ProjectFlowData.Unique("Q-");
            Site.Post(Svc + "Project", "{\"projectNum\":\"" + other + "\",\"projectName\":\"" + name + "\"}");
            // The IDs are comma-separated, and the answer is the number of rows deleted, here 2.
            Assert.That(Site.Get(Svc + "Project/" + WorkflowData.UserA + "/deleteProject?idArray=" + Id(num) + "," + Id(other)), Does.Contain(">2<"));
            Assert.That(Site.Get(Svc + "Project/" + num), Does.Contain("nil=\"true\""));
            // An empty ID list answers -1.
            Assert.That(Site.Get(Svc + "Project/" + WorkflowData.UserA + "/deleteProject?idArray="), Does.Contain(">-1<"), "no IDs");
            // An ID list that is not numbers ends in HTTP 500 rather than a code.
            using (var wrong = Site.Send("GET", Svc + "Project/" + WorkflowData.UserA + "/deleteProject?idArray=1;drop"))
                Assert.That((int)wrong.StatusCode, Is.EqualTo(500), "an ID that is no number");
        }

        [Test]
        public void AProjectWithItsCaseIsDeletedAndItsPlanFreed()
        {
            string num = ProjectFlowData.Unique("D-");
            string caseNo = NewProject("删除工程", num);
            // The plan is tied to the case only by CASENUM and marked as migrated.
            WorkflowData.Execute("INSERT INTO PROJECTPLAN (PLANNAME, MOVELOG, CASENUM) VALUES (N'删除计划', N'已迁移', @p0)", caseNo);
            Assert.That(Site.Get(Svc + "Project/DeleteOneProject?caseNum=" + caseNo), Does.Contain(">1<"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", num), Is.EqualTo(0));
            // Deleting the project empties the plan's CASENUM and resets MOVELOG to not migrated.
            Assert.That(WorkflowData.Scalar("SELECT MOVELOG FROM PROJECTPLAN WHERE PLANNAME = N'删除计划' AND CASENUM = ''"), Is.EqualTo("未迁移"));
            // An unknown case number answers 0.
            Assert.That(Site.Get(Svc + "Project/DeleteOneProject?caseNum=none"), Does.Contain(">0<"));

            string edited = ProjectFlowData.Unique("E-");
            string editCase = NewProject("改号工程", edited);
            string taken = ProjectFlowData.Unique("E-");
            NewProject("占号工程", taken);
            // The JSON's braces rule out string.Format, so {0} is filled in with Replace.
            string body = "{\"id\":" + Id(edited) + ",\"caseNum\":\"" + editCase + "\",\"projectNum\":\"{0}\",\"oldProjectNum\":\"" + edited + "\",\"projectName\":\"改号工程\"}";
            // Renaming to a number another project holds answers -2.
            Assert.That(Site.Post(Svc + "Project/EditProjectBaseInfo/" + WorkflowData.UserA + "/Register", body.Replace("{0}", taken)), Does.Contain(">-2<"), "a number in use");
            // A free number is accepted, and the row keeps its case number.
            Assert.That(Site.Post(Svc + "Project/EditProjectBaseInfo/" + WorkflowData.UserA + "/Register", body.Replace("{0}", edited + "X")), Does.Contain(">1<"));
            Assert.That(WorkflowData.Scalar("SELECT CASENUM FROM PROJECTBASEINFO WHERE PROJECTNUM = @p0", edited + "X"), Is.EqualTo(editCase));
            Assert.That(ProjectFlowData.Step(editCase), Is.EqualTo("受理"), "an edit hands nothing on");

            // CreateCase returns the new case number as the element's value; the case starts at
            // 受理, held by the caller.
            string created = Xml(Site.Get(Svc + "Project/Flow/" + WorkflowData.UserB + "/CreateCase?caseName=" + Uri.EscapeDataString("独立案件"))).Value;
            Assert.That(new object[] { ProjectFlowData.Step(created), ProjectFlowData.Holder(created) }, Is.EqualTo(new object[] { "受理", WorkflowData.UserB }));
            // An unknown user gets an empty value and no case.
            Assert.That(Xml(Site.Get(Svc + "Project/Flow/99999/CreateCase?caseName=x")).Value, Is.Empty, "an unknown user");
        }

        [Test]
        public void ChangesOfAProjectAreRecordedSummedAndDeleted()
        {
            string num = ProjectFlowData.Unique("C-"), name = ProjectFlowData.Unique("变更工程");
            Site.Post(Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"" + name + "\"}");
            // Two changes of 100 and 50.5 are posted; ChangeAmount goes as a bare JSON number.
            foreach (string amount in new[] { "100", "50.5" })
                Assert.That(Site.Post(Svc + "ProjectChange/" + WorkflowData.UserA + "/change", "{\"ProjectNum\":\"" + num + "\",\"ChangeContent\":\"改线\",\"ChangeAmount\":" + amount + ",\"ChangeRate\":0.1}"), Does.Contain(">1<"));
            XElement changes = Xml(Site.Get(Svc + "ProjectChange/" + WorkflowData.UserA + "/change?projectNum=" + num + "&pageSize=10&pageIndex=1&sortFields=id&direction=asc"));
            XElement[] rows = All(changes, "ProjectChangeInfo");
            // Sorted by id ascending, the first row is the 100 change; EditMan is the user in the
            // path, and the second amount reads 50.5.
            Assert.That(new[] { V(changes, "totalRcdNum"), V(rows[0], "EditMan"), V(rows[1], "ChangeAmount") }, Is.EqualTo(new[] { "2", WorkflowData.UserA.ToString(), "50.5" }));

            XElement summed = Xml(Site.Get(Svc + "Project/" + WorkflowData.UserA + "/projectBaseWithChangeInfoList?projectName=" + Uri.EscapeDataString(name) + "&projectNum=&pageSize=10&pageIndex=1&sortFields=id&direction=desc&filterFlag="));
            // totalChangeAmount sums the changes: 100 + 50.5 = 150.5.
            Assert.That(new[] { V(summed, "projectNum"), V(summed, "totalChangeAmount") }, Is.EqualTo(new[] { num, "150.5" }));

            // Deleting the first change leaves a count of 1, and deleting the same id again
            // answers 0.
            Assert.That(Site.Get(Svc + "ProjectChange/" + WorkflowData.UserA + "/DeleteChangeInfo?id=" + V(rows[0], "Id")), Does.Contain(">1<"));
            Assert.That(V(Xml(Site.Get(Svc + "ProjectChange/" + WorkflowData.UserA + "/change?projectNum=" + num + "&pageSize=10&pageIndex=1&sortFields=id&direction=asc")), "totalRcdNum"), Is.EqualTo("1"));
            Assert.That(Site.Get(Svc + "ProjectChange/" + WorkflowData.UserA + "/DeleteChangeInfo?id=" + V(rows[0], "Id")), Does.Contain(">0<"), "already deleted");
        }

        [Test]
        public void GeometriesAreSavedAndReadWithTheirProjects()
        {
            // Insert answers with the new geometry's ID as the element's value.
            int id = int.Parse(Xml(Site.Post(Svc + "Project/Geometry/Insert", "{\"type\":\"polygon\",\"geometry\":\"1,1;2,2;3,1\",\"extent\":\"1,1,3,2\"}")).Value);
            Assert.That(id, Is.GreaterThan(0));
            string num = ProjectFlowData.Unique("G-");
            // geoId links the project to the geometry that GetProjectGeometryEx later joins.
            Site.Post(Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"带图工程\",\"geoId\":" + id + ",\"sponsorName\":\"测试甲\"}");
            Assert.That(Site.Post(Svc + "Project/Geometry/Update", "{\"id\":" + id + ",\"type\":\"polyline\",\"geometry\":\"5,5;6,6\",\"extent\":\"5,5,6,6\"}"), Does.Contain(">1<"));
            // ID 0 in the list matches nothing, so only the updated geometry comes back.
            XElement geometry = All(Xml(Site.Get(Svc + "Project/Geometry/GetProjectGeometry?ids=" + id + ",0")), "ProjectGeometry").Single();
            Assert.That(new[] { V(geometry, "type"), V(geometry, "geometry") }, Is.EqualTo(new[] { "polyline", "5,5;6,6" }));
            // The Ex query joins the geometry with its project's name and sponsor.
            XElement withProject = All(Xml(Site.Get(Svc + "Project/Geometry/GetProjectGeometryEx?ids=" + id)), "ProjectGeometryEx").Single();
            Assert.That(new[] { V(withProject, "ProjectName"), V(withProject, "SPONSORNAME") }, Is.EqualTo(new[] { "带图工程", "测试甲" }));
            // A non-numeric ID list gives an empty list here, whereas deleteProject answered HTTP
            // 500.
            Assert.That(All(Xml(Site.Get(Svc + "Project/Geometry/GetProjectGeometry?ids=x")), "ProjectGeometry"), Is.Empty, "an ID that is no number");
            // Updating ID -1 changes no row and answers 0.
            Assert.That(Site.Post(Svc + "Project/Geometry/Update", "{\"id\":-1,\"type\":\"point\"}"), Does.Contain(">0<"));
        }

        [Test]
        public void AllProjectsAreQueriedByStepStateAndTime()
        {
            string name = ProjectFlowData.Unique("总览");
            string num = ProjectFlowData.Unique("A-");
            string caseNo = NewProject(name, num);
            // State, sponsor time and type are set directly, so the filters below have known
            // values.
            WorkflowData.Execute("UPDATE PROJECTBASEINFO SET PROJECTSTATE = N'施工中', SPONSORTIME = '2030-05-06 10:00:00', TYPEID = 7 WHERE PROJECTNUM = @p0", num);
            string filed = ProjectFlowData.Unique("A-");
            // A second project with the same name has no case, so it shows the archived text as
            // its step.
            Site.Post(Svc + "Project", "{\"projectNum\":\"" + filed + "\",\"projectName\":\"" + name + "\",\"sponsorTime\":\"2030-05-07\"}");

            XElement all = Xml(Site.Get(Svc + "Project/GetAllProjectInfoQuery?activeName=&projectNum=&projectName=" + Uri.EscapeDataString(name) + "&projectState=&projectType=&fromDate=&toDate=&pageSize=10&pageIndex=1&sortFields=PROJECTNUM&direction=asc"));
            // Both projects match the name filter, with 2 as the total.
            Assert.That(V(all, "QueryProjectsBoxTotalNum"), Is.EqualTo("2"));
            Assert.That(All(all, "ProjectBaseAllQuery").Select(p => V(p, "activename")).OrderBy(a => a), Is.EqualTo(new[] { "受理", "已归档" }));
            // All the filters must match together: step 受理, sponsor month 2030-05, state 施工中 and
            // type 7.
            XElement inHand = Xml(Site.Get(Svc + "Project/GetAllProjectsNew?activeName=" + Uri.EscapeDataString("受理") + "&projectNum=&projectName=" + Uri.EscapeDataString(name) + "&sponsorTime=2030-05&projectState=" + Uri.EscapeDataString("施工中") + "&projectType=7&isinbag=&pageSize=10&pageIndex=1&sortFields=PROJECTNUM&direction=asc"));
            Assert.That(All(inHand, "ProjectBaseAllQuery").Select(p => V(p, "caseNum")), Is.EqualTo(new[] { caseNo }));
            // With type 8 neither project matches.
            Assert.That(All(Xml(Site.Get(Svc + "Project/GetAllProjectsNew?activeName=&projectNum=&projectName=" + Uri.EscapeDataString(name) + "&sponsorTime=&projectState=&projectType=8&isinbag=&pageSize=10&pageIndex=1&sortFields=PROJECTNUM&direction=asc")), "ProjectBaseAllQuery"), Is.Empty, "another type");

            // year=2030 and month=5 match the sponsor time set above, and month 6 matches nothing.
            XElement month = Xml(Site.Get(Svc + "Project/GetAllProjects/?activename=&projectnum=" + num + "&projectname=&year=2030&month=5&date=&pageSize=10&pageIndex=1&sortFields=id&direction=asc"));
            Assert.That(new[] { V(month, "QueryProjectsBoxTotalNum"), V(month, "projectNum") }, Is.EqualTo(new[] { "1", num }));
            Assert.That(V(Xml(Site.Get(Svc + "Project/GetAllProjects/?activename=&projectnum=" + num + "&projectname=&year=2030&month=6&date=&pageSize=10&pageIndex=1&sortFields=id&direction=asc")), "QueryProjectsBoxTotalNum"), Is.EqualTo("0"));
        }

        [Test]
        public void MonthlySupervisorReportsAreKeptAndFoundByDate()
        {
            string file = ProjectFlowData.Unique("月报");
            // The report is dated 2029-03-15, inside the March range used below.
            Assert.That(Site.Post(Svc + "Project/SupervisorMonthReport", "{\"year\":2029,\"month\":3,\"fileName\":\"" + file + "\",\"date\":\"2029-03-15\"}"), Does.Contain(">1<"));
            string range = "startdate=2029-03-01&enddate=2029-04-01&pageSize=50&pageIndex=1&sortFields=id&direction=desc";
            XElement found = Xml(Site.Get(Svc + "Project/SupervisorMonthReport?" + range));
            XElement report = All(found, "SupervisorMonthReportInfo").Single(r => V(r, "fileName") == file);
            string id = V(report, "id");
            // The PUT moves the report to 2029-04-02, outside the range from 2029-03-01 to
            // 2029-04-01.
            using (var put = Site.Send("PUT", Svc + "Project/SupervisorMonthReport", "{\"id\":" + id + ",\"year\":2029,\"month\":4,\"fileName\":\"" + file + "\",\"date\":\"2029-04-02\"}"))
                Assert.That(Site.Read(put), Does.Contain(">1<"));
            Assert.That(All(Xml(Site.Get(Svc + "Project/SupervisorMonthReport?" + range)), "SupervisorMonthReportInfo").Where(r => V(r, "fileName") == file), Is.Empty, "moved to April");
            using (var delete = Site.Send("DELETE", Svc + "Project/SupervisorMonthReport/" + id))
                Assert.That(Site.Read(delete), Does.Contain(">1<"));
            // A page size that is not a number ends in HTTP 500.
            using (var wrong = Site.Send("GET", Svc + "Project/SupervisorMonthReport?startdate=&enddate=&pageSize=x&pageIndex=1&sortFields=id&direction=desc"))
                Assert.That((int)wrong.StatusCode, Is.EqualTo(500), "a page size that is no number");
        }

        [Test]
        public void AttendanceIsReportedQueriedAndShownOnTheSitesInHand()
        {
            string num = ProjectFlowData.Unique("S-");
            string caseNo = NewProject("考勤工程", num);
            // A point geometry is made and linked to the project, so the mobile lists below can
            // show it as 3,4.
            int geo = int.Parse(Xml(Site.Post(Svc + "Project/Geometry/Insert", "{\"type\":\"point\",\"geometry\":\"3,4\",\"extent\":\"3,4,3,4\"}")).Value);
            WorkflowData.Execute("UPDATE PROJECTBASEINFO SET GEOID = @p0 WHERE PROJECTNUM = @p1", geo, num);
            // UserA is the construction man and UserB the supervisor; the mobile type filters
            // below go by these two columns.
            WorkflowData.Execute("INSERT INTO PROJECTSTART (PROJECTNUM, CONSUNITMAN, SUPMAN) VALUES (@p0, @p1, @p2)", num, WorkflowData.UserA.ToString(), WorkflowData.UserB.ToString());
            // The two times are a minute apart. The first is sent as SIGNTYPE 0 and the second as
            // 1, and they are compared later as parsed DateTime values.
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), later = DateTime.Now.AddMinutes(1).ToString("yyyy-MM-dd HH:mm:ss");
            foreach (string time in new[] { now, later })
                Assert.That(V(Xml(Site.Post(Svc + "Project/Mobile/ElectronicAttendanceReport", "{\"USERID\":\"" + WorkflowData.UserA + "\",\"PROJECTNUM\":\"" + num + "\",\"SIGNTIME\":\"" + time + "\",\"SIGNTYPE\":\"" + (time == now ? 0 : 1) + "\",\"COOR\":\"3,4\"}")), "success"), Is.EqualTo("true"));

            // The query filters by user name and uses today's date at both ends, sorted by
            // SIGNTIME, so the earlier sign comes first.
            XElement query = Xml(Site.Get(Svc + "Project/ElectronicAttendanceQuery?projectNum=" + num + "&projectName=&userEA=" + Uri.EscapeDataString("测试甲") + "&startDate=" + DateTime.Today.ToString("yyyy-MM-dd") + "&endDate=" + DateTime.Today.ToString("yyyy-MM-dd") + "&pageSize=10&pageIndex=1&sortFields=SIGNTIME&direction=asc"));
            XElement[] signs = All(query, "ElectronicAttendance");
            // SIGNTYPE 0 reads back as 签到 and 1 as 签退, with the project and user names joined in.
            Assert.That(new[] { V(query, "totalNum"), V(signs[0], "PROJECTNAME"), V(signs[0], "USERNAME"), V(signs[0], "SIGNTYPE"), V(signs[1], "SIGNTYPE") },
                Is.EqualTo(new[] { "2", "考勤工程", "测试甲", "签到", "签退" }));
            Assert.That(Site.Get(Svc + "Project/GetUserListEA"), Does.Contain("测试甲"));

            // type=0 gives the construction man's projects, with arrive and leave times taken from
            // the two signs.
            XElement site = All(Xml(Site.Get(Svc + "Project/Mobile/" + WorkflowData.UserA + "/DoingBoxAndEAInfo?type=0")), "ProjectAndEAInfo").Single(p => V(p, "projectNum") == num);
            // The times are compared after parsing, so the text format of the answer does not
            // matter.
            Assert.That(new object[] { V(site, "geometry"), DateTime.Parse(V(site, "signArriveTime")), DateTime.Parse(V(site, "signLeaveTime")) }, Is.EqualTo(new object[] { "3,4", DateTime.Parse(now), DateTime.Parse(later) }));
            // UserA is not the supervisor, so the type=1 list leaves the project out.
            Assert.That(All(Xml(Site.Get(Svc + "Project/Mobile/" + WorkflowData.UserA + "/DoingBoxAndEAInfo?type=1")), "ProjectAndEAInfo").Where(p => V(p, "projectNum") == num), Is.Empty, "not its supervisor");
            // UserB sees the project as supervisor, with both men's names and its geometry.
            XElement patrol = All(Xml(Site.Get(Svc + "Project/Mobile/" + WorkflowData.UserB + "/DoingBox?type=1&projectName=&projectNum=" + num)), "ProjectConstructInfo").Single();
            Assert.That(new[] { V(patrol, "consUnitMan"), V(patrol, "supMan"), V(patrol, "geometry") }, Is.EqualTo(new[] { "测试甲", "测试乙", "3,4" }));
            Assert.That(All(Xml(Site.Get(Svc + "Project/Mobile/" + WorkflowData.UserB + "/GetMobileProjectGeometry?type=1")), "MobileProjectGeometry").Select(g => V(g, "projectNum")), Does.Contain(num));

            string id = V(signs[0], "ID");
            // Deleting by the first sign's ID succeeds, and a second delete with the same ID
            // reports failure.
            Assert.That(V(Xml(Site.Get(Svc + "Project/ElectronicAttendanceDelete?id=" + id)), "msg"), Is.EqualTo("电子考勤信息删除成功"));
            Assert.That(V(Xml(Site.Get(Svc + "Project/ElectronicAttendanceDelete?id=" + id)), "msg"), Is.EqualTo("电子考勤信息删除失败"));
        }

        [Test]
        public void DesignersAreTheUsersOfTheDistrictOfficeAndAttachmentsAreKept()
        {
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 9529");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = 9529");
            // Unit 9529 has code 1-9529, and UserB is made its only member.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9529, N'区县管理处', 1, '1-9529', 1, 1, 0)");
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9529)", WorkflowData.UserB);
            XElement[] owners = All(Xml(Site.Get(Svc + "DesignChartOwners")), "ConstructionUser");
            // The owners must be exactly UserB, so no other user may be in this unit.
            Assert.That(owners.Select(o => V(o, "UserName")), Is.EqualTo(new[] { "测试乙" }));

            string file = ProjectFlowData.Unique("图纸") + ".dwg";
            Assert.That(Site.Post(Svc + "Project/Flow/" + WorkflowData.UserA + "/Attachment", "{\"fileName\":\"" + file + "\",\"fileSize\":12,\"path\":\"/a\"}"), Does.Contain(">1<"));
            // The attachment is stored under the user in the path, kept as a string.
            Assert.That(WorkflowData.Scalar("SELECT USERID FROM PROJECTATTACHMENT WHERE FILENAME = @p0", file), Is.EqualTo(WorkflowData.UserA.ToString()));
        }

        [Test]
        public void TheFirstAcceptanceAndItsReportAreReadByProjectNumber()
        {
            string num = ProjectFlowData.Unique("FA-");
            // The acceptance rows are inserted directly, without a case, and read back through the
            // service by project number alone.
            WorkflowData.Execute("INSERT INTO PROJECTFIRSTACCEPT (PROJECTNUM, ZLPJ) VALUES (@p0, N'合格')", num);
            WorkflowData.Execute("INSERT INTO PROJECTFIRSTACCEPTREPORT (PROJECTNUM, JSZL) VALUES (@p0, N'齐全')", num);
            Assert.That(V(Xml(Site.Get(Svc + "Project/FirstAccept/" + num)), "zlpj"), Is.EqualTo("合格"));
            Assert.That(V(Xml(Site.Get(Svc + "Project/FirstAcceptReport/" + num)), "jszl"), Is.EqualTo("齐全"));
            // An unknown number gives a nil element for each of the two reads.
            Assert.That(Site.Get(Svc + "Project/FirstAccept/" + num + "-none"), Does.Contain("nil=\"true\""), "no such project");
            Assert.That(Site.Get(Svc + "Project/FirstAcceptReport/" + num + "-none"), Does.Contain("nil=\"true\""), "no such project");
        }
    }
}
