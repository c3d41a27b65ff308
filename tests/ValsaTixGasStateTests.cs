/*
 * Drives the gas-sending tasks of a project through the service's routes, then reads EAS material
 * and settlement views, the user's units, people, menus and pending counts, and checks a task held
 * for a leave. Each test seeds its own rows through ValsaTixData, ProjectFlowData and WorkflowData
 * and then calls the service as UserA or UserB. The order of calls inside a test matters, because
 * later asserts read the state that earlier requests left. For example, the gas-change list stays
 * empty until the review case's FINISHFLAG is set, and the feedback count is read only after the
 * draft and the confirm.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>300's tasks after the gas is sent: the gas state changed and the old pipe taken out, once the as-built review is done; the old pipe's feedback kept.</summary>
    public partial class ValsaTixTests
    {
        /// <summary>
        /// The sending task is seeded together with an open as-built review. The review holds the
        /// task off both lists until its case is finished.
        /// </summary>
        [Test]
        public void GasChangesAndOldPipeRemovalsAreListedAndTheirFeedbackKept()
        {
            // The lists below filter by this project's name, so they see only this test's rows.
            int project = ValsaTixData.Project("送气");
            string name = ValsaTixData.Name(project);
            // Fresh case numbers keep the CASENO lookups below from matching rows of other runs.
            string sendCase = ProjectFlowData.Unique("SQ"), reviewCase = ProjectFlowData.Unique("FM");
            // ISGASCHANGED and ISOLDPIPEDELETE are both 是, which is why the same task shows on the
            // gas-change list and on the old-pipe list.
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_TRANSPORT_GAS_TASK", "PROJECTID, TASKNAME, TASKCODE, CASENO, LAUNCHMAN, LAUNCHTIME, ISGASCHANGED, ISOLDPIPEDELETE",
                project, "送气一", "T-1", sendCase, "测试甲", "2024-09-01 09:00:00", "是", "是");
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_MAPPING_REVIEW", "PROJECTID, CASENO", project, reviewCase);
            // FINISHFLAG 0 leaves the review case open, and the first list read below depends on
            // that.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_CASEFLOW (PROJECTID, CASENO, FINISHFLAG, EXIST) VALUES (@p0, @p1, 0, 1)", project, reviewCase);
            // Empty filters, the first page of ten, newest launch first; only projectName narrows
            // the rows.
            string list = "?projectName=" + name + "&easCode=&pageSize=10&pageIndex=1&sortFields=LAUNCHTIME&direction=desc&useGasType=&approvalMan=&dateFrom=&dateTo=";
            Assert.That(Me(Get("GasStateChange/" + UserA + "/GasChangeTasks" + list)), Is.Empty, "the as-built review is open");
            // Finishing the review is what releases the task. Without this update, Single() on the
            // next read throws.
            WorkflowData.Execute("UPDATE CIV_RENTELIN_PROJECT_CASEFLOW SET FINISHFLAG = 1 WHERE CASENO = @p0", reviewCase);

            JToken change = Me(Get("GasStateChange/" + UserA + "/GasChangeTasks" + list)).Single();
            Assert.That((string)change["CaseNO"], Is.EqualTo(sendCase));
            Assert.That((string)change["TaskName"], Is.EqualTo("送气一"));
            // A blank user (%20) is answered with EX21001 and no rows.
            Assert.That(Me(Get("GasStateChange/%20/GasChangeTasks" + list), "EX21001"), Is.Empty);
            // A sort field with ";drop" appended is refused with EX21002 instead of being sorted.
            Assert.That(Me(Get("GasStateChange/" + UserA + "/GasChangeTasks" + list.Replace("LAUNCHTIME", "LAUNCHTIME;drop")), "EX21002"), Is.Empty);
            // The old-pipe list shows the same task, matched by its task code.
            Assert.That((string)Me(Get("OldPipeDelete/" + UserA + "/OldPipeDeleteTasks" + list)).Single()["TaskCode"], Is.EqualTo("T-1"));

            // The feedback is saved by UserB and found again by project and the feedback type
            // 旧管删除.
            string save = "OldPipeDelete/" + UserB + "/SaveOldPipeDelFeedback?projectID=" + project + "&caseNO=" + sendCase + "&taskCode=T-1&feedbackType=旧管删除";
            // A draft (暂存) with isOldPipeDel=0 keeps the description and leaves IsSure at "0". The
            // empty expected status marks an accepted save.
            Status(Get(save + "&saveType=暂存&isOldPipeDel=0&description=待核"), "");
            JToken stored = Get("OldPipeDelete/" + UserB + "/GetStoredFeedback?feedbackType=旧管删除&projectID=" + project);
            Assert.That((string)stored["Description"], Is.EqualTo("待核"));
            Assert.That((string)stored["IsSure"], Is.EqualTo("0"));
            // Confirming (确认) with the same project and type turns the stored feedback into IsSure
            // "1" and IsCompleted "1".
            Status(Get(save + "&saveType=确认&isOldPipeDel=1&description=已删除"), "");
            stored = Get("OldPipeDelete/" + UserB + "/GetStoredFeedback?feedbackType=旧管删除&projectID=" + project);
            Assert.That((string)stored["IsSure"], Is.EqualTo("1"));
            Assert.That((string)stored["IsCompleted"], Is.EqualTo("1"));
            // There is still exactly one row for the project, so the confirm rewrote the draft
            // instead of adding a second row.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO WHERE PROJECTID = @p0", project), Is.EqualTo(1), "the draft confirmed");
            // A projectID that is not a number ("x") is refused with EX21002.
            Status(Get("OldPipeDelete/" + UserB + "/SaveOldPipeDelFeedback?projectID=x&caseNO=&taskCode=&feedbackType=旧管删除&saveType=确认&isOldPipeDel=1&description="), "EX21002");
        }

        /// <summary>
        /// The order is reversed here: the confirm comes first and the drafts after it.
        /// </summary>
        [Test]
        public void ADraftSavedAfterTheConfirmedOldPipeFeedbackLeavesItConfirmed()
        {
            int project = ValsaTixData.Project("送气");
            // caseNO is empty; the rows counted below are found by project alone.
            string save = "OldPipeDelete/" + UserB + "/SaveOldPipeDelFeedback?projectID=" + project + "&caseNO=&taskCode=T-1&feedbackType=旧管删除";
            Status(Get(save + "&saveType=确认&isOldPipeDel=1&description=已删除"), "");
            // Two identical drafts follow the confirm. The count of one ISSURE = 1 row requires
            // that neither draft clears the confirm nor adds a second confirmed row.
            Status(Get(save + "&saveType=暂存&isOldPipeDel=0&description=再核"), "");
            Status(Get(save + "&saveType=暂存&isOldPipeDel=0&description=再核"), "");
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_RENTELIN_PROJECT_OLDPIPEDEL_INFO WHERE PROJECTID = @p0 AND ISSURE = 1", project), Is.EqualTo(1));
        }

        [Test]
        public void AnEasProjectsMaterialsAndSettlementAreRead()
        {
            // A unique EAS code keeps rows of other runs out of every query below.
            string eas = ProjectFlowData.Unique("EAS");
            // This column list is shared by the V_EAS_Material and V_EAS_OtherIssue inserts.
            string columns = "EAS项目代码, 单据编号, 项目名称, 物料名称, 规格型号, 计量单位, 数量, 单据创建时间";
            // A requisition of 120 on bill LY-1 is paired with a return of -20 on TL-1, for the
            // same material.
            WorkflowData.Execute("INSERT INTO V_EAS_Material (" + columns + ") VALUES (@p0, 'LY-1', N'测试工程', N'PE 管', 'DN110', N'米', '120', '2024-05-01')", eas);
            WorkflowData.Execute("INSERT INTO V_EAS_Material (" + columns + ") VALUES (@p0, 'TL-1', N'测试工程', N'PE 管', 'DN110', N'米', '-20', '2024-05-09')", eas);
            // The requisition summary: 150 asked, 120 drawn, 30 left, 0 returned.
            // QueryAllInstrument gives LeftCount "30" from this row.
            WorkflowData.Execute("INSERT INTO M_EAS_Material (EAS项目代码, 单据编号, 单据类型, 物料名称, 计量单位, 申请数量, 实领数量, 剩余数量, 退回数量) VALUES (@p0, 'LY-1', N'领料单', N'PE 管', N'米', '150', '120', '30', '0')", eas);
            // Other-issue bill QT-1 (阀门) is what QueryUnInstrument returns.
            WorkflowData.Execute("INSERT INTO V_EAS_OtherIssue (" + columns + ") VALUES (@p0, 'QT-1', N'测试工程', N'阀门', 'DN100', N'个', '2', '2024-05-03')", eas);
            // The settlement row read by FinishBill.
            WorkflowData.Execute("INSERT INTO V_EAS_WGJSD (EAS项目代码, 单据编号, 项目名称, 客户名称, 工作量, 施工单位) VALUES (@p0, 'JS-1', N'测试工程', N'测试小区', '120', N'测试施工单位')", eas);
            // Sorting by 单据编号 ascending fixes the order LY-1, TL-1 that the first assert expects.
            string paging = "&pageSize=10&pageIndex=1&sortFields=单据编号&direction=asc";
            Assert.That(Me(Get("GasPipe/" + UserA + "/QueryInstrument?easCode=" + eas + "&filter=" + paging)).Select(m => (string)m["BillCode"]), Is.EqualTo(new[] { "LY-1", "TL-1" }));
            // A filter of "-" leaves only the return, with Amount "-20".
            Assert.That(Me(Get("GasPipe/" + UserA + "/QueryInstrument?easCode=" + eas + "&filter=-" + paging)).Select(m => (string)m["Amount"]), Is.EqualTo(new[] { "-20" }), "the returns");
            // An empty easCode is refused with EX21001 and no rows.
            Assert.That(Me(Get("GasPipe/" + UserA + "/QueryInstrument?easCode=&filter=" + paging), "EX21001"), Is.Empty);
            JToken requisition = Me(Get("GasPipe/" + UserA + "/QueryAllInstrument?easCode=" + eas + "&filter=" + paging)).Single();
            Assert.That((string)requisition["LeftCount"], Is.EqualTo("30"));
            Assert.That((string)Me(Get("GasPipe/" + UserA + "/QueryUnInstrument?easCode=" + eas + "&filter=" + paging)).Single()["MaterialName"], Is.EqualTo("阀门"));
            // FinishBill takes no filter argument; the paging follows easCode directly.
            JToken bill = Me(Get("GasPipe/" + UserA + "/FinishBill?easCode=" + eas + paging)).Single();
            Assert.That((string)bill["CustomerName"], Is.EqualTo("测试小区"));
            Assert.That(Me(Get("GasPipe/" + UserA + "/FinishBill?easCode=" + paging), "EX21001"), Is.Empty);
        }

        /// <summary>
        /// The test assumes that ValsaTixData.Units() gives the top unit's ID, with 测试施工单位 at top +
        /// 1 and 测试监理单位 at top + 2, as the asserts below expect.
        /// </summary>
        [Test]
        public void TheUsersUnitsPeopleMenusAndWorkAreGiven()
        {
            int project = ValsaTixData.Project("在建");
            int top = ValsaTixData.Units();
            JToken unit = Get("UserTopDeptInfo?userID=" + UserA);
            // UserTopDeptInfo answers with Key/Value pairs; the 名称 pair holds the top unit's name.
            Assert.That(unit.Single(p => (string)p["Key"] == "名称")["Value"].ToString(), Is.EqualTo("测试燃气集团"));
            // User 0 has no unit and gets an empty answer.
            Assert.That(Get("UserTopDeptInfo?userID=0"), Is.Empty);
            // The menu tree arrives as a JSON string inside the payload, so it is parsed a second
            // time before it is searched.
            JToken tree = JToken.Parse((string)Me(Get("GetMenTreeByUserID?userID=" + UserA), "0000")[0]);
            Assert.That(tree.ToString(), Does.Contain("测试甲"));
            Assert.That((string)Get("AcceptManage/UserManagerEdit"), Is.EqualTo("success"));
            // ServiceTest answers HTTP 501 where no Windows services are present.
            using (var services = Site.Send("GET", Svc + "AcceptManage/ServiceTest?test=1"))
                Assert.That((int)services.StatusCode, Is.EqualTo(501), "no Windows services here");

            // Only top + 1 is dispatched to the project, as 管道安装施工单位 with an empty CASENO.
            WorkflowData.Execute("INSERT INTO CIV_RENTELIN_PROJECT_DEPART (PROJECTID, TYPE, COMPANYTYPE, GROUPID, CASENO, EXIST) VALUES (@p0, N'施工单位', N'管道安装施工单位', @p1, '', 1)", project, top + 1);
            // A group name lists its child units in order; an unknown name gives an empty answer.
            Assert.That(Get("ConstructionCompany?companyType=测试燃气集团").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试施工单位", "测试监理单位" }));
            Assert.That(Get("ConstructionCompany?companyType=无此单位"), Is.Empty);
            // DeptNames returns only units dispatched to this project, so top + 2 is absent even
            // though its name also contains 测试.
            Assert.That(Get("DeptNames?projectID=" + project + "&deptName=测试").Select(o => (string)o["value"]), Is.EqualTo(new[] { (top + 1).ToString() }), "the units dispatched");
            // Role 9631 (施工员) is held by 测试甲. DeptEmployees and ChargeMen find people through it.
            Role(9631, "施工员", WorkflowData.UserA);
            Assert.That(Get("DeptEmployees?groupID=" + (top + 1) + "&role=施工员").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试甲" }));
            // top + 2 has no 施工员, so it gets an empty answer.
            Assert.That(Get("DeptEmployees?groupID=" + (top + 2) + "&role=施工员"), Is.Empty);
            Assert.That(Get("ChargeMen?projectID=" + project + "&roles=施工员&deptName=测试施工单位").Select(o => (string)o["text"]), Is.EqualTo(new[] { "测试甲" }));
            // Project -1 has no dispatched unit, so ChargeMen finds no one.
            Assert.That(Get("ChargeMen?projectID=-1&roles=施工员&deptName=测试施工单位"), Is.Empty);

            JToken departs = Get("StartManage/" + UserA + "/GetDepartTree?departID=" + top);
            Assert.That((string)departs["Text"], Is.EqualTo("测试燃气集团"));
            Assert.That(departs["ChildNodes"].Select(n => (string)n["Text"]), Is.EqualTo(new[] { "测试施工单位", "测试监理单位" }));
            // An unknown department gives a JSON null, not an empty object or array.
            Assert.That(Get("StartManage/" + UserA + "/GetDepartTree?departID=0").Type, Is.EqualTo(JTokenType.Null));

            // The 工程联系单 flow with group 9611 and the steps 受理, 审核 and 复核.
            ValsaTixData.Flow("工程联系单", 9611, "受理", "审核", "复核");
            // The second menu names no flow and is expected to count "0".
            var menus = new[] { new { MenuName = "工程联系单", UserID = UserB }, new { MenuName = "无此菜单", UserID = UserB } };
            // The count is taken before the case is opened, because 测试乙 may already hold cases of
            // this flow; only the difference is asserted.
            int before = (int)Post("MainPage/DoingNum", menus)[0]["MenuNum"];
            ContactCase(project);
            JToken counted = Post("MainPage/DoingNum", menus);
            Assert.That((int)counted[0]["MenuNum"], Is.EqualTo(before + 1), "测试乙's cases of the flow");
            // For an unknown menu, MenuNum comes back as the string "0", while the known menu's
            // value is read as an int.
            Assert.That((string)counted[1]["MenuNum"], Is.EqualTo("0"));
            // A step with a time limit yields one timer; an unknown flow yields none.
            Assert.That(Me(Post("AcceptManage/" + UserA + "/FillTaskTimer", new { ProjectID = project.ToString(), FlowName = "工程联系单", ActiveName = "审核" })).Count, Is.EqualTo(1), "a timer of the step's time limit");
            Assert.That(Me(Post("AcceptManage/" + UserA + "/FillTaskTimer", new { ProjectID = project.ToString(), FlowName = "无此流程", ActiveName = "审核" })), Is.Empty, "no time limit");

            // One mobile feedback by 测试乙 at 开工报告 / 现场, matched below by user, flow and step.
            ValsaTixData.Record("CIV_RENTELIN_PROJECT_FEEDBACK_INFO", "PROJECTID, CASENO, USERID, FLOWNAME, STEPNAME, FEEDBACKOPINION, FEEDBACKTIME, EXIST", project, "FB-1", WorkflowData.UserB, "开工报告", "现场", "已到场", "2024-06-01 09:00:00", 1);
            Assert.That(Me(Get("StartManage/" + UserA + "/GetProjectMobileFeedbacks?projectID=" + project + "&caseNO=FB-1&FeedbackUserID=" + UserB + "&flowName=开工报告&activeName=现场")).Select(f => (string)f["FEEDBACKOPINION"]), Is.EqualTo(new[] { "已到场" }));
            // Asking for 测试甲's feedback on the same case finds nothing, because the row belongs to
            // 测试乙.
            Assert.That(Me(Get("StartManage/" + UserA + "/GetProjectMobileFeedbacks?projectID=" + project + "&caseNO=FB-1&FeedbackUserID=" + UserA + "&flowName=&activeName=")), Is.Empty);
        }

        [Test]
        public void ATaskHeldForALeaveIsFreedOnceNoLeaveIsLeft()
        {
            // A patrol task set far ahead, with IsExist 2 and TaskState 病假. UserManagerEdit must
            // put IsExist back to 1 once no leave remains.
            int task = ValsaTixData.Record("CIV_PATROL_TASK", "StartTime, EndTime, IsExist, TaskState", "2090-01-01", "2090-01-02", 2, "病假");
            Assert.That((string)Get("AcceptManage/UserManagerEdit"), Is.EqualTo("success"));
            Assert.That(WorkflowData.Scalar("SELECT IsExist FROM CIV_PATROL_TASK WHERE ID = @p0", task), Is.EqualTo(1));
        }
    }
}
