/*
 * Drives the patrol and construction REST service over HTTP through Site, checking each answer's
 * XML with ProjectPlanTests' V, All and Xml helpers and checking the database directly through
 * WorkflowData. The tests seed FLOW_GROUPS, FLOW_USER_ROLE, FLOW_USERS, PATROLMAN and PROJECTSTART
 * rows with fixed IDs from 9536 to 9542, and delete those rows first so a rerun starts from the
 * same state. One test writes reports through this service and reads them back through the
 * ProjectConstruction service and ProjectTests.Svc, so it spans three services. The upload test
 * writes under Root and always removes its project folder in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 136's patrol and construction service (Services/Peldavia_MapGISCitySvr_CityServer_ProjectPatrolAndConstruction/REST/
    /// ProjectPatrolAndConstructionREST.svc) through 278's BLL: the mobile reports of patrols, construction and supervision, the
    /// construction staff (PATROLMAN rows of the units' users) and the units, the projects of a user, the report files.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class ProjectPatrolAndConstructionTests
    {
        /// <summary>
        /// Every call appends an operation name and query to this base path, which is why it ends
        /// with a slash.
        /// </summary>
        private const string Svc = "/Services/Peldavia_MapGISCitySvr_CityServer_ProjectPatrolAndConstruction/REST/ProjectPatrolAndConstructionREST.svc/";

        [Test]
        public void ReportsFromTheSiteAreKeptWithTheProjectsOfTheUser()
        {
            // The same number and name are reused in every query below, and the Single() lookups
            // further down need exactly one patrol and one log for this number.
            string num = ProjectFlowData.Unique("PP-"), name = ProjectFlowData.Unique("巡查工程");
            // The project is created through the project service rather than this one, and that
            // answer is not checked; the later asserts would fail if it were not saved.
            Site.Post(ProjectTests.Svc + "Project", "{\"projectNum\":\"" + num + "\",\"projectName\":\"" + name + "\"}");
            // UserA goes in as CONSUNITMAN and UserB as SUPMAN, both stored as strings; the later
            // asserts show UserA then sees the project by name and UserB is the one notified.
            WorkflowData.Execute("INSERT INTO PROJECTSTART (PROJECTNUM, CONSUNITMAN, SUPMAN) VALUES (@p0, @p1, @p2)", num, WorkflowData.UserA.ToString(), WorkflowData.UserB.ToString());
            Assert.That(All(Xml(Site.Get(Svc + "QueryProjectNameList?userId=" + WorkflowData.UserA)), "ProjectDictionary").Select(p => V(p, "Value")), Does.Contain(name));
            // An unknown user gets a list with one entry whose Value is empty, not an empty list.
            Assert.That(All(Xml(Site.Get(Svc + "QueryProjectNameList?userId=99999")), "ProjectDictionary").Select(p => V(p, "Value")), Is.EqualTo(new[] { "" }), "no project: one empty entry");

            // ISNOTIFY is set to 1 on this patrol, and the notified-list asserts at the end of the
            // test depend on it; success comes back as the text "true".
            Assert.That(V(Xml(Site.Post(Svc + "InsertProjectPatrolInfo", "{\"PROJECTNAME\":\"" + name + "\",\"PROJECTNUM\":\"" + num + "\",\"SCENEDETAIL\":\"占道\",\"CHECKID\":\"9501\",\"CHECKNAME\":\"测试甲\",\"ISNOTIFY\":1}")), "success"), Is.EqualTo("true"));
            Assert.That(V(Xml(Site.Post(Svc + "InsertConstructionInfo", "{\"PROJECTNAME\":\"" + name + "\",\"PROJECTNUM\":\"" + num + "\",\"CONSDETAIL\":\"回填\",\"CONSPROGRESS\":80}")), "success"), Is.EqualTo("true"));
            Assert.That(V(Xml(Site.Post(Svc + "InsertSuperviseInfo", "{\"PROJECTNAME\":\"" + name + "\",\"PROJECTNUM\":\"" + num + "\",\"CONSTRUCTINFO\":\"旁站\"}")), "success"), Is.EqualTo("true"));
            // The range runs from yesterday to today as yyyy-MM-dd dates, so a patrol stamped now
            // falls inside it at any time of day.
            string today = DateTime.Today.ToString("yyyy-MM-dd"), yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            string construction = "/Services/Peldavia_MapGISCitySvr_CityServer_ProjectConstruction/REST/ProjectConstructionREST.svc/ProjectConstruction/";
            // With ismonth=0 the explicit dates are used, and Single() requires exactly one patrol
            // for this project number.
            Assert.That(V(All(Xml(Site.Get(construction + "GetProjectPatrols/?projectnum=" + num + "&ismonth=0&fromDate=" + yesterday + "&endDate=" + today)), "ProjectPatrol").Single(), "SCENEDETAIL"), Is.EqualTo("占道"), "dated now");
            // With ismonth=1 and both dates empty, the log written a moment ago is still returned,
            // and its integer progress of 80 reads back as the text "80".
            Assert.That(V(All(Xml(Site.Get(construction + "GetProjectLogs/?projectnum=" + num + "&ismonth=1&fromDate=&endDate=")), "ProjectLog").Single(), "CONSPROGRESS"), Is.EqualTo("80"));
            // The supervision report is checked directly in SUPERVISELOG, because no read
            // operation is used for it here.
            Assert.That(WorkflowData.Scalar("SELECT CONSTRUCTINFO FROM SUPERVISELOG WHERE PROJECTNUM = @p0", num), Is.EqualTo("旁站"));

            // UserB, the SUPMAN of the PROJECTSTART row, gets the project; UserA, the CONSUNITMAN,
            // must not.
            Assert.That(All(Xml(Site.Get(Svc + "GetNotifiedPatrolInfoProjectList?userid=" + WorkflowData.UserB)), "ProjectInfo").Select(p => V(p, "projectNum")), Does.Contain(num), "its supervisor is told");
            Assert.That(All(Xml(Site.Get(Svc + "GetNotifiedPatrolInfoProjectList?userid=" + WorkflowData.UserA)), "ProjectInfo").Select(p => V(p, "projectNum")), Does.Not.Contain(num));
        }

        [Test]
        public void ConstructionStaffAreAddedListedSwitchedAndDeleted()
        {
            // The later asserts expect UserA's and UserB's display names, so both users must exist
            // first.
            WorkflowData.EnsureUsers();
            // Clearing their PATROLMAN rows makes the first AddConstructionMan answer "added"
            // rather than "already added".
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID IN (@p0, @p1)", WorkflowData.UserA, WorkflowData.UserB);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (9536, 9537, 9538)");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID IN (9537, 9538)");
            // Unit 9536 is a type-1 group at level 1 with code S9536; group 9538 below is the
            // type-2 role group.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9536, N'施工单位', 1, 'S9536', 1, 1, 0)");
            // The units are looked up by their codes, each once (GetAllDepartmentList): departments other fixtures made without one get theirs.
            WorkflowData.Execute("UPDATE FLOW_GROUPS SET 编码 = '1-' + CAST(机构ID AS varchar(20)) WHERE 类型 = 1 AND (编码 IS NULL OR 编码 = '')");
            // Unit 9537 is at level 2 with code S9536-1. GetUserList?roleCode=S9536 then returns
            // UserA, who belongs only to 9537, so a code query also covers the users of units
            // whose codes extend it.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9537, N'施工一队', 1, 'S9536-1', 2, 1, 0)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9538, N'工程施工管理角色', 2, 'R9538', 1, 1, 0)");
            // UserA is put in the child unit and in the role group; the staff list later shows the
            // unit's name as his Role.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9537)", WorkflowData.UserA);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9538)", WorkflowData.UserA);

            // type=Construct lists construction units, and the level-2 unit must be among them.
            Assert.That(All(Xml(Site.Get(Svc + "GetSupOrConDepartmentList?type=Construct")), "DepartmentInfo").Select(d => V(d, "name")), Does.Contain("施工一队"));
            // The comparison is against an exact array, so no other user may sit under the S9536
            // code.
            Assert.That(All(Xml(Site.Get(Svc + "GetUserList?roleCode=S9536")), "ConstructionUser").Select(u => V(u, "UserName")), Is.EqualTo(new[] { "测试甲" }));
            Assert.That(All(Xml(Site.Get(Svc + "GetRoleList")), "Role").Select(r => V(r, "RoleCode")), Does.Not.Contain("S9536-1"), "the units' own groups are left out");

            // Chinese type values are escaped for the query string.
            Assert.That(V(Xml(Site.Get(Svc + "AddConstructionMan?userId=" + WorkflowData.UserA + "&coding=S9536-1&type=" + Uri.EscapeDataString("施工员"))), "msg"), Is.EqualTo("添加成功"));
            // The same user and unit code are refused even though the type differs, so the
            // duplicate check ignores the type.
            Assert.That(V(Xml(Site.Get(Svc + "AddConstructionMan?userId=" + WorkflowData.UserA + "&coding=S9536-1&type=x")), "msg"), Is.EqualTo("已添加该人员"));
            // An empty unit code is accepted; the next assert shows UserB listed in ManagerUsers
            // under this type.
            Assert.That(V(Xml(Site.Get(Svc + "AddConstructionMan?userId=" + WorkflowData.UserB + "&coding=&type=" + Uri.EscapeDataString("水司项目经理"))), "msg"), Is.EqualTo("添加成功"));
            Assert.That(All(Xml(Site.Get(Svc + "ManagerUsers")), "ConstructionUser").Select(u => V(u, "UserName")), Does.Contain("测试乙"));
            // ConstructionUsers groups staff per unit, and Single() picks the group whose
            // departmentCode is the child unit's code.
            XElement unit = All(Xml(Site.Get(Svc + "ConstructionUsers?type=" + Uri.EscapeDataString("施工员"))), "ConstructionUsers").Single(u => V(u, "departmentCode") == "S9536-1");
            Assert.That(All(unit, "ConstructionUser").Select(u => V(u, "UserName")), Is.EqualTo(new[] { "测试甲" }));

            // Listed by login name with page 1 of size 10, sorted by ID; Single() on the next line
            // requires exactly one staff row for this login.
            XElement list = Xml(Site.Get(Svc + "GetConstructionManList?loginName=wftest.a&pageIndex=1&pageSize=10&sortFields=ID&direction=asc"));
            XElement man = All(list, "ConstructionMan").Single();
            // Role carries the unit's name, and Exist carries the enabled text for a new row.
            Assert.That(new[] { V(man, "Name"), V(man, "Role"), V(man, "Type"), V(man, "Exist") }, Is.EqualTo(new[] { "测试甲", "施工一队", "施工员", "启用" }));
            // This is the PATROLMAN row's ID, although the operations below name the parameter
            // userId.
            string id = V(man, "ID");
            // After one call the same row reads as disabled in the list.
            Assert.That(V(Xml(Site.Get(Svc + "SetContructionExist?userId=" + id)), "msg"), Is.EqualTo("成功"));
            Assert.That(V(All(Xml(Site.Get(Svc + "GetConstructionManList?loginName=wftest.a&pageIndex=1&pageSize=10&sortFields=ID&direction=asc")), "ConstructionMan").Single(), "Exist"), Is.EqualTo("禁用"));
            Assert.That(V(Xml(Site.Get(Svc + "DelConstructionMan?userId=" + id)), "msg"), Is.EqualTo("删除成功"), "a staff kind with no platform account to remove");
            // The row is already gone, so a second delete with the same ID reports failure.
            Assert.That(V(Xml(Site.Get(Svc + "DelConstructionMan?userId=" + id)), "msg"), Is.EqualTo("删除失败"));
        }

        [Test]
        public void TheSecondPageOfTheConstructionStaffHoldsTheNextMan()
        {
            // Rows from a previous run are removed in dependency order, starting with PATROLMAN.
            WorkflowData.Execute("DELETE FROM PATROLMAN WHERE USERID IN (9541, 9542)");
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (9541, 9542)");
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (9541, 9542)");
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 9540");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9540, N'施工二队', 1, 'S9540', 1, 1, 0)");
            foreach (int user in new[] { 9541, 9542 })
            {
                // Both login names start with pgtest, so the loginName filter below matches both
                // users and no one else.
                WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (@p0, @p1, @p2, 1)", user, "分页" + user, "pgtest." + user);
                WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 9540)", user);
                WorkflowData.Execute("INSERT INTO PATROLMAN (USERID, CODING, TYPE) VALUES (@p0, 'S9540', N'施工员')", user);
            }
            string list = Svc + "GetConstructionManList?loginName=pgtest&pageSize=1&sortFields=ID&direction=asc&pageIndex=";
            // With pageSize=1 and ID ascending, page 1 holds the first-inserted 9541 and page 2
            // holds 9542.
            Assert.That(new[] { 1, 2 }.Select(page => V(All(Xml(Site.Get(list + page)), "ConstructionMan").Single(), "Name")), Is.EqualTo(new[] { "分页9541", "分页9542" }));
        }

        [Test]
        public void ASupervisorsAccountIsMadeUnderItsUnitAndRemovedWithHim()
        {
            // Group 9538 is removed so the first add below finds the management role missing; this
            // test depends on that row being absent first.
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (9538, 9539)");
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9539, N'监理一队', 1, 'J9539-1', 2, 1, 0)");
            // The login name is appended per call, so each attempt can use a fresh one.
            string add = Svc + "AddSupOrConsMan?ouID=9539&name=" + Uri.EscapeDataString("监理甲") + "&loginPwd=pw&type=" + Uri.EscapeDataString("监理方") + "&loginName=";
            // With no role group, no account is made and the message names the missing role.
            Assert.That(V(Xml(Site.Get(add + ProjectFlowData.Unique("jl."))), "msg"), Is.EqualTo("系统中还未添加【工程施工管理角色】"));

            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (9538, N'工程施工管理角色', 2, 'R9538', 1, 1, 0)");
            string login = ProjectFlowData.Unique("jl.");
            // Once group 9538 exists, the same request succeeds.
            Assert.That(V(Xml(Site.Get(add + login)), "msg"), Is.EqualTo("添加成功"));
            object user = WorkflowData.Scalar("SELECT 用户ID FROM FLOW_USERS WHERE 工号 = @p0", login);
            // The password is not stored as the plain "pw" and is not empty.
            Assert.That(WorkflowData.Scalar("SELECT PASSWORD FROM FLOW_USERS WHERE 用户ID = @p0", user), Is.Not.EqualTo("pw").And.Not.Empty, "kept as its hash");
            // Two rows are expected: one for unit 9539 and one for role group 9538.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USER_ROLE WHERE 用户ID = @p0 AND 机构ID IN (9538, 9539)", user), Is.EqualTo(2), "in the unit and the role");
            // The PATROLMAN row records the unit's code and the type that was passed in.
            object man = WorkflowData.Scalar("SELECT PATROLMANID FROM PATROLMAN WHERE USERID = @p0 AND CODING = 'J9539-1' AND TYPE = N'监理方'", user);

            Assert.That(V(Xml(Site.Get(Svc + "DelConstructionMan?userId=" + man)), "msg"), Is.EqualTo("删除成功"));
            // For this type, deleting the PATROLMAN row also deletes the FLOW_USERS account.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_USERS WHERE 工号 = @p0", login), Is.EqualTo(0), "the supervisor's account goes with him");
        }

        [Test]
        public void AReportsFileIsKeptUnderItsProjectAndKind()
        {
            string project = ProjectFlowData.Unique("P"), name = ProjectFlowData.Unique("现场") + ".jpg";
            // The body is sent as octet-stream; tableName picks the project folder and infoNo the
            // kind subfolder.
            Assert.That(Xml(Site.Post(Svc + "UploadFile?fileName=" + name + "&tableName=" + project + "&infoNo=patrol", "图片内容", "application/octet-stream")).Value, Is.EqualTo("上报成功"));
            // The expected path is Root, BufFile/OutFiles/UpLoadFiles/工程管理, the tableName, the
            // infoNo, then today's date as yyyy-MM-dd.
            string folder = Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles", "工程管理", project, "patrol", DateTime.Now.ToString("yyyy-MM-dd"));
            try
            {
                Assert.That(File.ReadAllText(Path.Combine(folder, name)), Is.EqualTo("图片内容"));
                // The file name is an encoded ../../x.jpg, which would resolve outside the kind
                // folder; the service answers HTTP 500.
                using (var outside = Site.Send("POST", Svc + "UploadFile?fileName=..%2F..%2Fx.jpg&tableName=" + project + "&infoNo=patrol", "x", "application/octet-stream"))
                    Assert.That((int)outside.StatusCode, Is.EqualTo(500), "a name that leaves its folder");
            }
            finally
            {
                // The whole project folder is deleted, including its dated subfolders, even when
                // an assert above fails.
                string projectFolder = Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles", "工程管理", project);
                if (Directory.Exists(projectFolder))
                    Directory.Delete(projectFolder, true);
            }
        }

        // The program's root (EnvironmentTool.BufFilePath is under it), as SyraTixTests finds it.
        private static string Root
        {
            // The root is two levels above the test output directory, normalised to a full path.
            get { return Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")); }
        }
    }
}
