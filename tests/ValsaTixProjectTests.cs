/*
 * Dispatches a project's units, dispatches their people, changes a crew member, and lists
 * projects, cases and a leader's focused projects. Dispatched registers both second-dispatch
 * flows, makes a project, dispatches the pipe builder and supervisor units, and returns each
 * unit's case number. The dispatch test passes these case numbers on to the people dispatches.
 * Role recreates a role group under a fixed ID so that role lookups find a known user. The project
 * state moves from 待分配 to 待开工 only after both units' people are dispatched.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's dispatched projects: the units' people dispatched, the crew changed, the lists of projects and cases.</summary>
    public partial class ValsaTixTests
    {
        /// <summary>A project dispatched (first dispatch) to the test units: its ID, the pipe builder's and the supervisor's cases.</summary>
        internal static (int project, string guanDao, string jianLi) Dispatched(string state = "待分配")
        {
            // Both flows are registered first, with groups 9621 and 9622, so FirstDispatch can
            // open a case in each.
            ValsaTixData.Flow("合肥管道_施工二级分派", 9621);
            ValsaTixData.Flow("合肥管道_监理二级分派", 9622);
            int project = ValsaTixData.Project(state);
            int top = ValsaTixData.Units();
            // The pipe builder unit is top + 1 and the supervisor unit top + 2. 测试甲 is the charge
            // man and 测试乙 the check man.
            var dispatch = new { ProjectID = project.ToString(), DispatchMan = "测试甲", DispatchManID = UserA, ChargeMan = UserA, CheckMan = UserB, GuanDao = (top + 1).ToString(), JianLi = (top + 2).ToString() };
            Assert.That((int)Me(Post("FirstDispatch", dispatch))[0], Is.EqualTo(1));
            // Each unit's case number is read back by its COMPANYTYPE; EXIST = 1 skips rows that
            // were removed.
            string guanDao = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_DEPART WHERE PROJECTID = @p0 AND COMPANYTYPE = N'管道安装施工单位' AND EXIST = 1", project);
            string jianLi = (string)WorkflowData.Scalar("SELECT CASENO FROM CIV_RENTELIN_PROJECT_DEPART WHERE PROJECTID = @p0 AND COMPANYTYPE = N'监理单位' AND EXIST = 1", project);
            return (project, guanDao, jianLi);
        }

        /// <summary>A role (FLOW_GROUPS of type 2) of the name held by the user, made anew under its ID.</summary>
        internal static void Role(int id, string name, int user)
        {
            // The user-role rows and the group are deleted first, so a rerun with the same ID
            // starts from one clean group and one holder.
            WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = @p0", id);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = @p0", id);
            // Type 2 marks a role group; its code is "2-" plus the ID, for example "2-9631".
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码, 级别, INDEXORDER, 主管人) VALUES (@p0, @p1, 2, @p2, 1, 9, 0)", id, name, "2-" + id);
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p1)", user, id);
        }

        [Test]
        public void TheUnitsPeopleAreDispatchedAndThenTheProjectWaitsForItsStart()
        {
            var (project, guanDao, jianLi) = Dispatched();
            Role(9631, "施工员", WorkflowData.UserA);
            Role(9632, "专业监理工程师", WorkflowData.UserB);
            // RoleMan looks up role holders within the case's unit. 测试乙 holds 专业监理工程师 but belongs
            // to the supervisor's unit, not to the pipe builder's.
            Assert.That(Get("RoleMan?caseNO=" + guanDao + "&manRole=施工员&projectState=在建").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试甲" }));
            Assert.That(Get("RoleMan?caseNO=" + guanDao + "&manRole=专业监理工程师&projectState=在建"), Is.Empty, "测试乙 is not of the pipe builder's unit");
            Assert.That(Get("RoleMan?caseNO=" + jianLi + "&manRole=专业监理工程师&projectState=在建").Select(o => (string)o["value"]), Is.EqualTo(new[] { UserB }));

            var construction = new
            {
                ProjectID = project.ToString(), CaseNO = guanDao, StepID = StepOf(guanDao).ToString(), Manager = "测试甲", ManagerUserID = UserA, ManagerType = "施工单位项目经理",
                Constructor = "测试甲", ConstructorUserID = UserA, ConstructorType = "施工员", Monitor = "测试乙", MonitorUserID = UserB, MonitorType = "施工班组长", Welder = "", WelderUserID = "", WelderType = "焊工"
            };
            // The construction people's dispatch answers 1 and finishes the pipe builder's case.
            Assert.That((int)Me(Post("ConstructionSecondDispatch", construction))[0], Is.EqualTo(1));
            Assert.That(ProjectFlowData.Step(guanDao), Is.Null, "the dispatch's case is finished");
            // An empty CaseNO is refused with EX21001 and -1.
            Assert.That((int)Me(Post("ConstructionSecondDispatch", new { ProjectID = project.ToString(), CaseNO = "" }), "EX21001")[0], Is.EqualTo(-1));
            JToken saved = Me(Get("ConstructionDispatchInfo?CaseNO=" + guanDao)).Single();
            Assert.That((string)saved["ManagerUserID"], Is.EqualTo(UserA));
            Assert.That((string)saved["MonitorUserID"], Is.EqualTo(UserB));
            // An unknown case is answered with EX21002 and no rows.
            Assert.That(Me(Get("ConstructionDispatchInfo?CaseNO=none"), "EX21002"), Is.Empty);
            // After one of the two dispatches, the project stays in 待分配.
            Assert.That(WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project), Is.EqualTo("待分配"), "the supervisor's case is open");

            var supervision = new { ProjectID = project.ToString(), CaseNO = jianLi, StepID = StepOf(jianLi).ToString(), Director = "测试乙", DirectorUserID = UserB, DirectorType = "总监", Engineer = "测试乙", EngineerUserID = UserB, EngineerType = "专业监理工程师" };
            Assert.That((int)Me(Post("SupervisionSecondDispatch", supervision))[0], Is.EqualTo(1));
            // The supervisor's dispatch, the second of the two, moves the project to 待开工.
            Assert.That(WorkflowData.Scalar("SELECT PROJECTSTATE FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project), Is.EqualTo("待开工"));
            Assert.That((string)Me(Get("SupervisionDispatchInfo?CaseNO=" + jianLi)).Single()["DirectorUserID"], Is.EqualTo(UserB));
            Assert.That(Me(Get("SupervisionDispatchInfo?CaseNO="), "EX21001"), Is.Empty);

            // The repeat dispatch needs no StepID, because the case is already finished; it
            // rewrites the stored people, here the manager becomes 测试乙.
            var again = new { ProjectID = project.ToString(), CaseNO = guanDao, Manager = "测试乙", ManagerUserID = UserB, ManagerType = "施工单位项目经理", Constructor = "测试甲", ConstructorUserID = UserA, ConstructorType = "施工员", Monitor = "测试甲", MonitorUserID = UserA, MonitorType = "施工班组长" };
            Assert.That((int)Me(Post("RepeatConstructionDispatch", again))[0], Is.EqualTo(1));
            Assert.That((string)Me(Get("ConstructionDispatchInfo?CaseNO=" + guanDao)).Single()["ManagerUserID"], Is.EqualTo(UserB));
            // An unknown case is refused with EX21002 and -1; an empty case with EX21001.
            Assert.That((int)Me(Post("RepeatConstructionDispatch", new { ProjectID = project.ToString(), CaseNO = "none" }), "EX21002")[0], Is.EqualTo(-1));
            Assert.That((int)Me(Post("RepeatSupervisionDispatch", new { ProjectID = project.ToString(), CaseNO = jianLi, Director = "测试甲", DirectorUserID = UserA, DirectorType = "总监", Engineer = "测试乙", EngineerUserID = UserB, EngineerType = "专业监理工程师" }))[0], Is.EqualTo(1));
            Assert.That((string)Me(Get("SupervisionDispatchInfo?CaseNO=" + jianLi)).Single()["DirectorUserID"], Is.EqualTo(UserA));
            Assert.That((int)Me(Post("RepeatSupervisionDispatch", new { ProjectID = project.ToString(), CaseNO = "" }), "EX21001")[0], Is.EqualTo(-1));
        }

        [Test]
        public void AProjectsCrewIsChangedAndTheChangeKept()
        {
            int project = ValsaTixData.Project("在建");
            // 测试甲 is changed to 测试乙 as 施工班组长 within unit 9621.
            var change = new { ProjectID = project.ToString(), UserID = UserA, UserName = "测试甲", ChangedUserID = UserB, ChangedUserName = "测试乙", RoleName = "施工班组长", DeptID = "9621", ChangedDeptID = "9621",
                               DeptName = "测试施工单位", ChangedDeptName = "测试施工单位", FirstDeptName = "施工单位", SecondDeptName = "管道安装施工单位", ChangeOperatorName = "测试甲", ChangeOperatorID = UserA };
            JToken answer = Post("GasPipe/" + UserA + "/ChangeDeptRoleUser", change);
            // Without a dispatched unit the change answers 8, and the errMsg asks for the first
            // and second dispatch again.
            Assert.That((int)Me(answer)[0], Is.EqualTo(8), "no unit dispatched");
            Assert.That((string)answer["say"]["errMsg"], Does.Contain("重新进行一二级分派"));

            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_DEPART (PROJECTID, TYPE, COMPANYTYPE, GROUPID, CASENO, EXIST) VALUES (@p0, N'施工单位', N'管道安装施工单位', 9621, '', 1)", project);
            // MAX(ID) takes the depart row just inserted.
            int depart = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_RENTELIN_PROJECT_DEPART WHERE PROJECTID = @p0", project));
            // The test expects that 测试甲 already has a crew row on a new 在建 project; the change
            // rewrites that row.
            int crew = Convert.ToInt32(WorkflowData.Scalar("SELECT ID FROM CIV_RENTELIN_PROJECT_CREW WHERE PROJECTID = @p0 AND USERID = @p1", project, WorkflowData.UserA));
            var changed = JObject.FromObject(change);
            // The two table IDs tell the change which depart and crew rows to rewrite.
            changed["CIV_Depart_TableID"] = depart;
            changed["CIV_Crew_TableID"] = crew;
            Assert.That((int)Me(Post("GasPipe/" + UserA + "/ChangeDeptRoleUser", changed))[0], Is.EqualTo(1));
            // The crew row now holds 测试乙.
            Assert.That(WorkflowData.Scalar("SELECT USERID FROM CIV_RENTELIN_PROJECT_CREW WHERE ID = @p0", crew), Is.EqualTo(WorkflowData.UserB));
            // The change is also kept in the history, with the old and the new user.
            JToken record = Me(Get("GasPipe/" + UserA + "/crewChangeHistroy?projectID=" + project + "&pageSize=10&pageIndex=1&sortFields=ChangeTime&direction=desc")).Single();
            Assert.That((string)record["ChangeUserID"], Is.EqualTo(UserA));
            Assert.That((string)record["ChangedUserID"], Is.EqualTo(UserB));
            Assert.That(Me(Get("GasPipe/%20/crewChangeHistroy?projectID=" + project + "&pageSize=10&pageIndex=1&sortFields=ChangeTime&direction=desc"), "EX21001"), Is.Empty);

            // User 9633 is made anew so that the blacklist steps start from a user not on the
            // list.
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 9633");
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER, 状态) VALUES (9633, N'测试丙', 'wftest.c', 3, N'正常')");
            // DeFriend answers 1 the first time and 0 when the user is already on the list.
            Assert.That(Get("CommonManage/DeFriend?userID=9633&remark=违规"), Is.EqualTo((JToken)1));
            Assert.That(Get("CommonManage/DeFriend?userID=9633&remark=违规"), Is.EqualTo((JToken)0), "in the blacklist already");
            changed["ChangedUserID"] = "9633";
            JToken refused = Post("GasPipe/" + UserA + "/ChangeDeptRoleUser", changed);
            // A blacklisted user can't be put on a crew: the change is refused with EX10000 and
            // -1.
            Assert.That((int)Me(refused, "EX10000")[0], Is.EqualTo(-1));
            JToken person = Me(Get("CommonManage/GetAllPerson?pageSize=10&pageIndex=1&sortFields=userID&direction=asc&name=测试丙&dept=")).Single();
            Assert.That((string)person["deFriendReason"], Is.EqualTo("违规"));
            // A sort field with ";drop" appended is refused with EX310002.
            Assert.That(Me(Get("CommonManage/GetAllPerson?pageSize=10&pageIndex=1&sortFields=userID;drop&direction=asc&name=&dept="), "EX310002"), Is.Empty);
        }

        [Test]
        public void TheUsersProjectsAndCasesAreListed()
        {
            int project = ValsaTixData.Project("在建");
            string name = ValsaTixData.Name(project);
            // A geometry row with the box (0,0)–(10,10) for the project.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_GEOM (PROJECTID, TYPE, GEOMETRY, XMIN, YMIN, XMAX, YMAX) VALUES (@p0, '1', '0,0;10,0;10,10', 0, 0, 10, 10)", project);
            ValsaTixData.Flow("工程联系单", 9611, "受理", "审核", "复核");
            // ContactCase opens one 工程联系单 case, which 测试甲 launches and hands on to 测试乙 at 审核.
            string caseNo = ContactCase(project);

            Assert.That(Me(Get("GasPipe/" + UserA + "/AllProject?projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=&projectState=在建&focusState=&manageDept=")).Select(p => (string)p["ProjectID"]),
                Is.EqualTo(new[] { project.ToString() }));
            // A blank user is refused with EX21001 and no rows; the same holds for DoneFlow.
            Assert.That(Me(Get("GasPipe/%20/AllProject?projectName=" + name + "&" + Paging()), "EX21001"), Is.Empty);
            Assert.That((string)Me(Get("MainInfo?projectID=" + project)).Single()["ProjectName"], Is.EqualTo(name));

            JToken doing = Me(Get("GasPipe/" + UserB + "/DoingFlow?projectName=" + name + "&easCode=&" + Paging() + "&currentTakeMan=&applyMan=&activeName=")).Single();
            Assert.That((string)doing["CaseNO"], Is.EqualTo(caseNo));
            Assert.That((string)doing["ActiveName"], Is.EqualTo("审核"));
            // 测试甲 no longer holds the case, so their open list is empty; the case is on their done
            // list instead.
            Assert.That(Me(Get("GasPipe/" + UserA + "/DoingFlow?projectName=" + name + "&" + Paging())), Is.Empty, "测试甲 has handed it on");
            Assert.That((string)Me(Get("GasPipe/" + UserA + "/DoneFlow?projectName=" + name + "&easCode=&" + Paging() + "&currentTakeMan=&applyMan=&activeName=")).Single()["CaseNO"], Is.EqualTo(caseNo));
            Assert.That(Me(Get("GasPipe/%20/DoneFlow?projectName=" + name + "&" + Paging()), "EX21001"), Is.Empty);
            Assert.That(Get("ActiveNames?userID=" + UserB + "&menuType=DoingFlow").ToString(), Does.Contain("审核"));
            // An empty menuType gives no step names.
            Assert.That(Get("ActiveNames?userID=" + UserB + "&menuType="), Is.Empty);
            // The steps 测试甲 has done on this project include 受理.
            Assert.That(Me(Get("NodesIDone?userID=" + UserA + "&projectID=" + project)).Select(n => (string)n), Does.Contain("受理"));
            Assert.That(Me(Get("NodesIDone?userID=&projectID=" + project), "EX21001"), Is.Empty);

            Assert.That(Me(Get("CommonManage/GetAllProjectMsg?userID=" + UserA + "&projectName=" + name + "&easCode=&" + Paging())).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            Assert.That(Me(Get("CommonManage/GetAllProjectMsg2?userID=" + UserA + "&projectName=" + name + "&easCode=&" + Paging() + "&userRole=")).Select(p => (string)p["ProjectID"]), Is.EqualTo(new[] { project.ToString() }));
            // User 9633 is on none of the project's crews and sees nothing, unless userRole is
            // 关闭工程人员; then every project matching the name is listed.
            Assert.That(Me(Get("CommonManage/GetAllProjectMsg2?userID=9633&projectName=" + name + "&easCode=&" + Paging() + "&userRole=")), Is.Empty, "not of its crews");
            Assert.That(Me(Get("CommonManage/GetAllProjectMsg2?userID=9633&projectName=" + name + "&easCode=&" + Paging() + "&userRole=关闭工程人员")).Count, Is.EqualTo(1), "the closing staff see every project");
        }

        [Test]
        public void ALeadersFocusedProjectsAreKeptAndListed()
        {
            int project = ValsaTixData.Project("在建");
            string name = ValsaTixData.Name(project);
            // Units() is called for the unit rows it writes; its return value is not needed here.
            ValsaTixData.Units();
            // ISFOCUS "0" adds a focus of 测试甲 on the project.
            Assert.That((int)Me(Post("LeaderFocus/LeaderFocusProjectInfo", new { leaderID = UserA, ProjectID = project.ToString(), ISFOCUS = "0" }))[0], Is.EqualTo(1));
            JToken focused = Me(Get("GasPipe/" + UserA + "/GetLeaderFocusCaseInfo?projectName=" + name + "&easCode=&" + Paging() + "&useGasType=&approvalMan=&dateFrom=&dateTo=&projectState=&focusState=1")).Single();
            Assert.That((string)focused["ProjectID"], Is.EqualTo(project.ToString()));
            // A focus belongs to one leader; 测试乙 sees nothing.
            Assert.That(Me(Get("GasPipe/" + UserB + "/GetLeaderFocusCaseInfo?projectName=" + name + "&easCode=&" + Paging() + "&focusState=1")), Is.Empty);
            // AllProject gives the focus row's ID, which the removal needs.
            string focusID = (string)Me(Get("GasPipe/" + UserA + "/AllProject?projectName=" + name + "&" + Paging() + "&focusState=1")).Single()["focusID"];
            // ISFOCUS "1" with the focusID removes the focus.
            Assert.That((int)Me(Post("LeaderFocus/LeaderFocusProjectInfo", new { leaderID = UserA, ProjectID = project.ToString(), ISFOCUS = "1", focusID }))[0], Is.EqualTo(1), "no longer followed");
            Assert.That(Me(Get("GasPipe/" + UserA + "/GetLeaderFocusCaseInfo?projectName=" + name + "&" + Paging() + "&focusState=1")), Is.Empty);
            // Removing the same focus again answers -1 with an empty status.
            Assert.That((int)Me(Post("LeaderFocus/LeaderFocusProjectInfo", new { leaderID = UserA, ProjectID = project.ToString(), ISFOCUS = "1", focusID }), "")[0], Is.EqualTo(-1));

            // changeFocusState writes ISFOCUS on the project's main row and answers a plain
            // number, not a wrapped payload.
            Assert.That((int)Post("LeaderFocus/changeFocusState", new { ProjectID = project.ToString(), ISFOCUS = "1" }), Is.GreaterThan(0));
            Assert.That(WorkflowData.Scalar("SELECT ISFOCUS FROM CIV_RENTELIN_PROJECT_MAIN WHERE ID = @p0", project), Is.EqualTo("1"));
            // roleFilter gives 测试甲 the value 3; the assert message ties it to seeing the projects
            // of their own crews.
            Assert.That((int)Me(Get("LeaderFocus/roleFilter?userID=" + UserA))[0], Is.EqualTo(3), "测试甲 sees the projects of their own crews");
            Assert.That((int)Me(Get("LeaderFocus/roleFilter?userID="), "EX21001")[0], Is.EqualTo(-1));
            // The people of unit 9621 come back under status "0000"; 测试甲 is the only one.
            Assert.That(Me(Get("LeaderFocus/GetAllPartmentUsers?deptID=9621&pageSize=10&pageIndex=1&sortFields=用户ID&direction=asc"), "0000").Select(u => (string)u["userName"]), Is.EqualTo(new[] { "测试甲" }));
        }
    }
}
