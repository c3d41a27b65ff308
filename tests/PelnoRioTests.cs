/*
 * Tests three parts of the pelnorio service, read through JsonService, on data that a one-time
 * setup writes. The data is three users in three departments, the flow 抢修流程 with steps 管网部分派, 办理
 * and 审核, step rows for three cases, an event table of its own and the work order tables that tie
 * events to cases. The teardown also runs before setup, so leftovers of an earlier run go first.
 * One test lists a department's users, one checks per-repairer statistics and a repairer's case
 * details, and one checks which cases the overview box shows for the dispatching department.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 081_CityServerPelnoRio at rest/services/pelnorio.svc: a department's users, the repair statistics of the repair
    /// flow (抢修流程: each repairer's cases at its 办理 step, how many were finished and within 24 hours) and a
    /// repairer's cases with their feedback and the events' content, and the case overview box of the cases a
    /// department dispatched (its 管网部分派 step), on users, a flow, its steps and events the tests put in.
    /// </summary>
    [TestFixture]
    public class PelnoRioTests
    {
        const string Svc = "pelnorio", EventName = "PR抢修事件", EventTable = "PR_抢修事件表";
        /// <summary>
        /// Activity ids of the three steps in order; the LANDFLOWGLOB rows name their step by
        /// these.
        /// </summary>
        const int FlowId = 8101, Dispatch = 810101, Repair = 810102, Check = 810103;
        /// <summary>
        /// User and department ids sit in separate columns, so equal numbers don't clash: user A
        /// belongs to department A, B to B, and the dispatcher to the dispatching department.
        /// </summary>
        const int UserA = 8101, UserB = 8102, Dispatcher = 8103, DeptA = 8101, DeptB = 8102, DeptDispatch = 8103;

        [OneTimeSetUp]
        public void RepairFlow()
        {
            Remove();
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'PR甲'), (@p1, N'PR乙'), (@p2, N'PR派')", UserA, UserB, Dispatcher);
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型) VALUES (@p0, N'PR维修一部', 1), (@p1, N'PR维修二部', 1), (@p2, N'PR管网部', 1)", DeptA, DeptB, DeptDispatch);
            // @p3 to @p5 pair each user with a department, so PR甲 is in PR维修一部, PR乙 in PR维修二部 and
            // PR派 in PR管网部.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, @p3), (@p1, @p4), (@p2, @p5)", UserA, UserB, Dispatcher, DeptA, DeptB, DeptDispatch);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, N'抢修流程', 1)", FlowId);
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p1, @p0, 1, N'管网部分派', 1), (@p2, @p0, 2, N'办理', 2), (@p3, @p0, 3, N'审核', 3)", FlowId, Dispatch, Repair, Check);
            string step = "INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 历史标志) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, 0)";
            // PR-C1 passes through all three steps: it is dispatched, repaired by A in 1.5 hours,
            // and now sits at 审核 with no finish time.
            WorkflowData.Execute(step, 8101001, "PR-C1", FlowId, Dispatch, Dispatcher, "2031-05-01 07:00", "2031-05-01 08:00");
            WorkflowData.Execute(step, 8101002, "PR-C1", FlowId, Repair, UserA, "2031-05-01 08:00", "2031-05-01 09:30");
            WorkflowData.Execute(step, 8101003, "PR-C1", FlowId, Check, Dispatcher, "2031-05-01 09:30", null);
            // PR-C2 is dispatched and then sits unfinished at 办理 with A, so A has two cases at 办理
            // and only one finished.
            WorkflowData.Execute(step, 8101004, "PR-C2", FlowId, Dispatch, Dispatcher, "2031-05-02 07:00", "2031-05-02 08:00");
            WorkflowData.Execute(step, 8101005, "PR-C2", FlowId, Repair, UserA, "2031-05-02 08:00", null);
            // PR-C3 has only a 办理 step, held by B and finished 48 hours after it began, so it
            // counts as handled but not as handled within 24 hours.
            WorkflowData.Execute(step, 8101006, "PR-C3", FlowId, Repair, UserB, "2031-05-03 08:00", "2031-05-05 08:00");

            // The event configuration below names this table as its 事件主表, so it must exist; the
            // teardown drops it.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, N'PR业务', @p1, N'地址', N',业务系统', 1, 1)", EventName, EventTable);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'抢修流程', 'repair.html')");
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'抢修流程', N'审核', N'审核'), (N'抢修流程', N'办理', N'处理')");
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报时间) VALUES ('PR-E1', @p0, N'处理中', N'淮河路1号', '2031-05-01'), ('PR-E2', @p0, N'处理中', N'淮河路2号', '2031-05-02')", EventName);
            // PR-E1 and PR-E2 are this fixture's events for PR-C1 and PR-C2. PR-E3 is a 热线事件 tied
            // to the finished PR-C3, and its content and address come from 热线事件上报表.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 事件名称, 工单编号, 流程名称, 是否结束) VALUES ('PR-E1', @p0, 'PR-C1', N'抢修流程', 0), ('PR-E2', @p0, 'PR-C2', N'抢修流程', 0), ('PR-E3', N'热线事件', 'PR-C3', N'抢修流程', 1)", EventName);
            // Feedback on B's finished case, reported by the detail query as 处理结果.
            WorkflowData.Execute("INSERT INTO 抢修反馈表 (工单编号, 抢修人部门, 抢修人, 处理内容, 结束时间) VALUES ('PR-C3', N'PR维修二部', N'PR乙', N'更换阀门', '2031-05-05 08:00')");
            WorkflowData.Execute("INSERT INTO 热线事件上报表 (事件编号, 服务内容, 地址) VALUES ('PR-E3', N'用户反映停水', N'淮河路3号')");
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1, @p2); DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (@p0, @p1, @p2)", UserA, UserB, Dispatcher);
            WorkflowData.Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (@p0, @p1, @p2)", DeptA, DeptB, DeptDispatch);
            // Case steps are removed by the PR-C prefix, which covers every case number the setup
            // uses.
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'PR-C%'", FlowId);
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EventTable);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单流程配置表 WHERE 流程名称 = N'抢修流程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'抢修流程'", EventName);
            WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'PR-C%'; DELETE FROM 抢修反馈表 WHERE 工单编号 LIKE 'PR-C%'; DELETE FROM 热线事件上报表 WHERE 事件编号 LIKE 'PR-E%'");
        }

        [Test]
        public void ADepartmentsUsersAreListed()
        {
            // Only PR甲 is in PR维修一部; an unknown department gives an empty list, not an error.
            Assert.That(JsonService.Get(Svc, "CaseManage/GetDeptInUser?deptName=" + JsonService.Q("PR维修一部"))["getMe"].Select(u => (string)u), Is.EqualTo(new[] { "PR甲" }));
            Assert.That(JsonService.Get(Svc, "CaseManage/GetDeptInUser?deptName=" + JsonService.Q("PR无此部门"))["getMe"], Is.Empty);
        }

        [Test]
        public void EachRepairersCasesAreCountedWithTheirRatesAndListedWithTheirFeedback()
        {
            // The date range covers every step row, and the empty department and user filters take
            // in all repairers.
            JToken stats = JsonService.Get(Svc, "StatisticManage/GetMaintainOfDetailSpssInfo?dateFrom=2031-05-01&dateTo=2031-06-01&deptName=&user=")["getMe"];
            JToken a = stats.Single(s => (string)s["维修人"] == "PR甲");
            // A holds PR-C1 and PR-C2 at 办理 and only PR-C1 is finished, in 1.5 hours, so both
            // rates are 1 of 2, shown as 50%.
            Assert.That((string)a["维修部门"] + "|" + (int)a["维修工单总数"] + "|" + (int)a["已处理工单数"] + "|" + (string)a["工单处理率"] + "|" + (int)a["二十四小时处理工单数"] + "|" + (string)a["处理及时率"],
                Is.EqualTo("PR维修一部|2|1|50%|1|50%"));
            JToken b = stats.Single(s => (string)s["维修人"] == "PR乙");
            Assert.That((int)b["已处理工单数"] + "|" + (int)b["二十四小时处理工单数"], Is.EqualTo("1|0"), "finished after two days");
            // caseNos lists the repairer's cases; it is what the detail request below posts back.
            Assert.That(b["caseNos"].Select(c => (string)c), Is.EqualTo(new[] { "PR-C3" }));
            Assert.That(JsonService.Get(Svc, "StatisticManage/GetMaintainOfDetailSpssInfo?dateFrom=2031-05-01&dateTo=2031-06-01&deptName=" + JsonService.Q("PR无此部门") + "&user=")["getMe"], Is.Empty);

            // The body is a JSON array of the case numbers to detail. 现场维修处理时长 2880 is two days in
            // minutes, matching PR-C3's repair span.
            JToken detail = JsonService.Post(Svc, "StatisticManage/GetOneMaintainOfDetailSpssInfo?userName=" + JsonService.Q("PR乙") + "&deptName=" + JsonService.Q("PR维修二部"), "[\"PR-C3\"]")["getMe"].Single();
            Assert.That((string)detail["处理结果"] + "|" + (string)detail["事件内容"] + "|" + (string)detail["事发地址"] + "|" + (string)detail["是否完成"] + "|" + (string)detail["现场维修处理时长"],
                Is.EqualTo("更换阀门|用户反映停水|淮河路3号|完成|2880"));
            // With the user name empty, the service answers status 1001 under say instead of data.
            JToken refused = JsonService.Post(Svc, "StatisticManage/GetOneMaintainOfDetailSpssInfo?userName=&deptName=" + JsonService.Q("PR维修二部"), "[\"PR-C3\"]");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TheOverviewBoxKeepsTheCasesTheDepartmentDispatched()
        {
            // The department name is appended last as handleDeptName; cases are filtered to this
            // fixture's event name and sorted by case number ascending.
            string query = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("工单编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") +
                "&eventType=" + JsonService.Q(EventName) + "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=&handleDeptName=";
            JToken box = JsonService.Get(Svc, query + JsonService.Q("PR管网部"));
            // PR管网部 dispatched PR-C1 and PR-C2, and each shows its current step; PR-C3 has no
            // 管网部分派 step and belongs to another event, so it is absent.
            Assert.That(box["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["ActiveName"]), Is.EqualTo(new[] { "PR-C1:审核", "PR-C2:办理" }), box.ToString());
            // PR维修一部 holds no 管网部分派 step, so its box is empty even though its user repairs both
            // cases.
            Assert.That(JsonService.Get(Svc, query + JsonService.Q("PR维修一部"))["getMe"], Is.Empty, "it dispatched none");
        }
    }
}
