/*
 * Integration tests that call the dorlelix REST operations over HTTP against a SQL Server
 * database, then check both the XML answer and the rows the service changed. Each test seeds rows,
 * and sometimes whole tables, tagged with the h025b prefix or with test-only IDs. It deletes them
 * both before the try block and in its finally block, so leftovers from a crashed run cannot skew
 * counts and the tests can run in any order. The helpers read answers without knowing the
 * service's XML namespace. Say reduces an answer to its status code and message, Items returns the
 * children of a named list element, and Field reads one child value by local name.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CityInterface.Stubs;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 025's services (rest/services/dorlelix.svc): the maintenance tasks' states and examination, the emergency cases
    /// and their plans, the connections' staff, the events' deletion mark and the patrollers' arrival statistics.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class DorleLixTaskTests
    {
        // These operations answer XML (their contract names no JSON format).
        private static XElement Get(string operation)
        {
            // XElement.Parse throws on anything that is not well-formed XML, so a JSON body or an
            // error page fails the test here rather than at a later assertion.
            return XElement.Parse(Site.Get("/rest/services/dorlelix.svc/" + operation));
        }

        private static XElement Post(string operation, string body)
        {
            // The body is passed through unchanged; callers send JSON text even though the answer
            // is parsed as XML.
            return XElement.Parse(Site.Post("/rest/services/dorlelix.svc/" + operation, body));
        }

        private static string Field(XElement element, string name)
        {
            // Matching on LocalName ignores the namespace, and Single throws when the field is
            // missing or repeated, so either case fails the test.
            return element.Elements().Single(e => e.Name.LocalName == name).Value;
        }

        private static string Say(XElement answer)
        {
            // Some answers wrap their status in a say child and others carry statusCode and errMsg
            // directly, so the answer itself is the fallback; an empty message yields "0000 " with
            // a trailing space, which is why expectations end in a space.
            XElement say = answer.Elements().SingleOrDefault(e => e.Name.LocalName == "say") ?? answer;
            return Field(say, "statusCode") + " " + Field(say, "errMsg");
        }

        private static XElement[] Items(XElement answer, string name = "getMe")
        {
            // Returns an empty array when the list element has no children; the Is.Empty check on
            // an unknown department relies on this.
            return answer.Elements().Single(e => e.Name.LocalName == name).Elements().ToArray();
        }

        /// <summary>
        /// A maintenance task in its window is 任务中 until fed back, then 待审核, as is one past its window; one
        /// examined (已审核) through its business's task table keeps its state; a business whose task table is
        /// missing is refused.
        /// </summary>
        [Test]
        public void AMaintenanceTasksStateFollowsItsWindowUntilExamined()
        {
            // Cleared first so rows left by an interrupted run cannot change the states read
            // below.
            Execute("DELETE FROM 港华阀门任务表 WHERE 任务编号 LIKE 'h025b%'");
            Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 LIKE 'h025b%'");
            try
            {
                // The window opens a day before now and closes a day after, so tasks 1 and 2 are
                // inside it whenever the test runs, while tasks 3 and 4 get a window long past.
                string now = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"), end = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");
                // Task 2 differs from task 1 only in its feedback ID (5 instead of -1), and that
                // alone makes the expected state 待审核 rather than 任务中.
                Execute("INSERT INTO 港华阀门任务表 (任务编号, 开始时间, 结束时间, 反馈ID, 任务状态) VALUES ('h025b-1', @p0, @p1, -1, N'未开始'), " +
                    "('h025b-2', @p0, @p1, 5, N'未开始'), ('h025b-3', '2001-01-01 00:00:00', '2001-02-01 00:00:00', -1, N'任务中'), ('h025b-4', '2001-01-01 00:00:00', '2001-02-01 00:00:00', -1, N'任务中')", now, end);
                // The second business names a task table that does not exist; it supplies the
                // refusal checked at the end.
                Execute("INSERT INTO 设备养护配置表 (业务名称, 设备任务表) VALUES (N'h025b阀门养护', N'港华阀门任务表'), (N'h025b无表养护', N'h025b无此表')");
                // The examination must run before the state update, so task 4 is already 已审核 when
                // the update sees it; although its window is as old as task 3's, it is expected to
                // keep that state.
                Assert.That(Say(Post("TaskYHExamination", "{\"bizName\":\"h025b阀门养护\",\"TaskCode\":[\"h025b-4\"]}")), Is.EqualTo("0000 "));
                Assert.That(Say(Get("UpdateYHTaskState")), Is.EqualTo("0000 "));
                // Scalar returns object, and adding "" turns the first result into a string so
                // that the following + operators concatenate rather than fail to compile.
                Assert.That(Scalar("SELECT 任务状态 + ',' FROM 港华阀门任务表 WHERE 任务编号 = 'h025b-1'") + "" + Scalar("SELECT 任务状态 + ',' FROM 港华阀门任务表 WHERE 任务编号 = 'h025b-2'") +
                    Scalar("SELECT 任务状态 + ',' FROM 港华阀门任务表 WHERE 任务编号 = 'h025b-3'") + Scalar("SELECT 任务状态 FROM 港华阀门任务表 WHERE 任务编号 = 'h025b-4'"),
                    Is.EqualTo("任务中,待审核,待审核,已审核"));
                // Only the 1001 code is pinned; the message wording for a missing task table is
                // left free.
                Assert.That(Say(Post("TaskYHExamination", "{\"bizName\":\"h025b无表养护\",\"TaskCode\":[\"h025b-1\"]}")), Does.StartWith("1001 "));
            }
            finally
            {
                Execute("DELETE FROM 港华阀门任务表 WHERE 任务编号 LIKE 'h025b%'");
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 LIKE 'h025b%'");
            }
        }

        /// <summary>
        /// An emergency case is recorded from its flow's step, one without its flow refused (and not recorded); a case's
        /// plan is the one launched last, a request without the case refused.
        /// </summary>
        [Test]
        public void AnEmergencyCaseIsRecordedAndItsLatestPlanRead()
        {
            Execute("DELETE FROM CIV_EMERGENCYCASE WHERE CASENO LIKE 'h025b%'");
            Execute("DELETE FROM CIV_CASELAUNCHPLAN WHERE CASENO LIKE 'h025b%'");
            try
            {
                // The flow and step names pass through JsonService.Q, while the ASCII case number
                // and user are sent as they are.
                Assert.That(Say(Get("EventManage/AddEmergencyCase?FlowName=" + JsonService.Q("抢修流程") + "&ActiveName=" + JsonService.Q("抢修") + "&CaseNo=h025b-c1&userName=h025b")), Is.EqualTo("0000 "));
                // An empty FlowName is refused with this exact message; the count below then
                // proves that case c2 was not written.
                Assert.That(Say(Get("EventManage/AddEmergencyCase?FlowName=&ActiveName=x&CaseNo=h025b-c2&userName=h025b")), Is.EqualTo("1001 传入流程名称有误，请检查！"));
                // Exactly one row must match all four columns, so c1 was stored with its flow,
                // step and user, and c2 was not stored at all.
                Assert.That(Scalar("SELECT COUNT(*) FROM CIV_EMERGENCYCASE WHERE CASENO LIKE 'h025b%' AND FLOWNAME = N'抢修流程' AND STEPNAME = N'抢修' AND USERNAME = 'h025b'"), Is.EqualTo(1));

                // Two plans for one case with different launch times; only the later one is
                // expected back.
                Execute("INSERT INTO CIV_CASELAUNCHPLAN (CASENO, PLANNAME, LAUNCHTIME) VALUES ('h025b-c1', N'旧预案', '2020-01-01 00:00:00'), ('h025b-c1', N'新预案', '2021-01-01 00:00:00')");
                Assert.That(Items(Get("EventManage/GetCaseNewPlan?CaseNo=h025b-c1")).Select(p => p.Value), Is.EqualTo(new[] { "新预案" }));
                // An empty CaseNo takes the refusal path, not an empty list.
                Assert.That(Say(Get("EventManage/GetCaseNewPlan?CaseNo=")), Is.EqualTo("1001 传入工单编号有误，请检查！"));
            }
            finally
            {
                Execute("DELETE FROM CIV_EMERGENCYCASE WHERE CASENO LIKE 'h025b%'");
                Execute("DELETE FROM CIV_CASELAUNCHPLAN WHERE CASENO LIKE 'h025b%'");
            }
        }

        /// <summary>
        /// The connections' staff are the client's and the contractors' people not deleted.
        /// </summary>
        [Test]
        public void TheConnectionsStaffAreListedWithoutTheDeleted()
        {
            Execute("DELETE FROM 甲方人员信息表 WHERE 姓名 LIKE 'h025b%'");
            Execute("DELETE FROM 施工方人员信息表 WHERE 姓名 LIKE 'h025b%'");
            try
            {
                // A NULL deletion mark must count as not deleted; only the row marked '1' is
                // expected to drop out.
                Execute("INSERT INTO 甲方人员信息表 (单位, 姓名, 是否删除) VALUES (N'甲方', 'h025b甲', NULL), (N'甲方', 'h025b删', '1')");
                // The contractor row carries '0', the other form of not deleted.
                Execute("INSERT INTO 施工方人员信息表 (单位, 姓名, 是否删除) VALUES (N'施工方', 'h025b乙', '0')");
                // Single asserts that the answer holds exactly one element carrying both staff
                // lists.
                XElement staff = Items(Get("GetPersonnelInfo")).Single();
                // Names are filtered to the h025b prefix because the shared database may hold
                // other staff.
                Assert.That(Items(staff, "firstPartyPel").Select(p => Field(p, "姓名")).Where(n => n.StartsWith("h025b")), Is.EqualTo(new[] { "h025b甲" }));
                Assert.That(Items(staff, "ConstructionPartyPel").Select(p => Field(p, "姓名")).Where(n => n.StartsWith("h025b")), Is.EqualTo(new[] { "h025b乙" }));
            }
            finally
            {
                Execute("DELETE FROM 甲方人员信息表 WHERE 姓名 LIKE 'h025b%'");
                Execute("DELETE FROM 施工方人员信息表 WHERE 姓名 LIKE 'h025b%'");
            }
        }

        /// <summary>
        /// Events are marked deleted in their tables; tables and codes of unequal number, and an unknown event, are refused.
        /// </summary>
        [Test]
        public void EventsAreMarkedDeletedAndAnUnknownOneIsRefused()
        {
            Execute("DELETE FROM 热线派单事件表 WHERE 事件编号 LIKE 'h025b%'");
            try
            {
                // Only the event codes are seeded; the deletion column is set by the service.
                Execute("INSERT INTO 热线派单事件表 (事件编号) VALUES ('h025b-e1'), ('h025b-e2')");
                // Tables and codes are comma lists paired by position, here two tables for two
                // codes; both rows are then expected to carry 是否删除 = 1.
                Assert.That(Say(Get("EventManage/UpdateEventWhetherDelete?eventMainTable=热线派单事件表,热线派单事件表&eventCode=h025b-e1,h025b-e2&isDelete=1")), Is.EqualTo("0000 "));
                Assert.That(Scalar("SELECT COUNT(*) FROM 热线派单事件表 WHERE 事件编号 LIKE 'h025b%' AND 是否删除 = 1"), Is.EqualTo(2));
                // One table for two codes is an unequal count and is refused with 4001.
                Assert.That(Say(Get("EventManage/UpdateEventWhetherDelete?eventMainTable=热线派单事件表&eventCode=h025b-e1,h025b-e2&isDelete=0")), Does.StartWith("4001 "));
                // An unknown event code passes the count check but fails in the database step, and
                // the full 1003 message is pinned.
                Assert.That(Say(Get("EventManage/UpdateEventWhetherDelete?eventMainTable=热线派单事件表&eventCode=h025b-none&isDelete=0")), Is.EqualTo("1003 EX1003:数据库操作失败，请联系DBA"));
            }
            finally
            {
                Execute("DELETE FROM 热线派单事件表 WHERE 事件编号 LIKE 'h025b%'");
            }
        }

        /// <summary>
        /// A department's patrollers' points reached and fed back of the tasks ending in the span, with the events their
        /// tasks reported in it, are counted and written as a workbook; a user of another department is not counted.
        /// </summary>
        [Test]
        public void APatrollersArrivalsOfTheSpanAreCountedAndWrittenAsAWorkbook()
        {
            // Kept as an Action so that the same four deletions run before the test and in its
            // finally block.
            Action clean = () =>
            {
                Execute("DELETE FROM CIV_PATROL_TASK WHERE Code LIKE 'h025b%'");
                Execute("DELETE FROM 工单事件工单关联表 WHERE 任务编号 LIKE 'h025b%'");
                Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (25231, 25232)");
                Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID IN (25231, 25232)");
            };
            clean();
            try
            {
                Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (25231, 'h025b巡检员'), (25232, 'h025b他人')");
                // Department 25230 is the one queried; user 25232 belongs to 25239 and must not be
                // counted.
                Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (25231, 25230), (25232, 25239)");
                // UserIDs hold comma-wrapped IDs. t1 and t2 end inside the span, t3 ends after it,
                // and t4 belongs to the other user, so the expected sums are arrive 3+2=5 of 4+2=6
                // and feedback 1+2=3 of 2+2=4.
                Execute("INSERT INTO CIV_PATROL_TASK (Code, UserIDs, EndTime, ArriveSum, TotalSum, FeedbackSum, TotalFBSum) VALUES " +
                    "('h025b-t1', ',25231,', '1962-03-05 00:00:00', 3, 4, 1, 2), ('h025b-t2', ',25231,', '1962-03-20 00:00:00', 2, 2, 2, 2), " +
                    "('h025b-t3', ',25231,', '1962-05-01 00:00:00', 9, 9, 9, 9), ('h025b-t4', ',25232,', '1962-03-05 00:00:00', 1, 1, 1, 1)");
                // Task t1 has one event reported inside the span and one after it, so the expected
                // event count is 1.
                Execute("INSERT INTO 工单事件工单关联表 (任务编号, 事件编号, 上报时间) VALUES ('h025b-t1', 'h025b-e1', '1962-03-04 00:00:00'), ('h025b-t1', 'h025b-e2', '1962-06-01 00:00:00')");

                XElement[] rows = Items(Get("StaticArriveByPerGH?sttime=1962-03-01&endtime=1962-04-01&departID=25230"));
                Assert.That(rows.Select(r => Field(r, "userName") + ":" + Field(r, "arrive") + "/" + Field(r, "arriveSum") + "," + Field(r, "feedBack") + "/" + Field(r, "feedBackSum") + "," + Field(r, "cnt")),
                    Is.EqualTo(new[] { "h025b巡检员:5/6,3/4,1" }));

                // The export answers with a relative path that is appended by plain concatenation
                // to the directory two levels above the test directory, so the path must begin
                // with a separator.
                string url = Items(Get("ExportToXlsArriveGH?sttime=1962-03-01&endtime=1962-04-01&departID=25230"))[0].Value;
                using (var file = File.OpenRead(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..") + url))
                {
                    // HSSFWorkbook reads the legacy binary format; the patroller is expected on
                    // row index 2, after two rows that are not checked.
                    var row = new NPOI.HSSF.UserModel.HSSFWorkbook(file).GetSheetAt(0).GetRow(2);
                    // The cells hold the name, arrivals over points ("5/6") and the event count,
                    // matching the XML row above.
                    Assert.That(row.GetCell(0).StringCellValue + " " + row.GetCell(1).StringCellValue + " " + row.GetCell(2).StringCellValue, Is.EqualTo("h025b巡检员 5/6 1"));
                }
                // A department with no seeded users yields an empty list, not a refusal.
                Assert.That(Items(Get("StaticArriveByPerGH?sttime=1962-03-01&endtime=1962-04-01&departID=25238")), Is.Empty);
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// The work of a time's cycle and month: the regulators' tasks of live ledgers starting in the quarter (21st to
        /// 20th) and in the month, and those 已完成; a request without its time is refused.
        /// </summary>
        [Test]
        public void TheRegulatorsTasksOfTheCycleAndMonthAreCounted()
        {
            Action clean = () =>
            {
                Execute("DELETE FROM 港华调压器任务表 WHERE 任务编号 LIKE 'h025b%'");
                Execute("DELETE FROM 港华调压器台账表 WHERE GIS编号 LIKE 'h025b%'");
            };
            clean();
            try
            {
                // The live ledger has a NULL deletion mark and the other is marked 1; tasks of the
                // deleted ledger must not count.
                Execute("INSERT INTO 港华调压器台账表 (GIS编号, 是否删除) VALUES ('h025b-live', NULL), ('h025b-gone', 1)");
                // The ledger IDs are identity values, so they are read back and used as the tasks'
                // 计划ID.
                object live = Scalar("SELECT ID FROM 港华调压器台账表 WHERE GIS编号 = 'h025b-live'"), gone = Scalar("SELECT ID FROM 港华调压器台账表 WHERE GIS编号 = 'h025b-gone'");
                // On the live ledger, tasks 1 and 2 fall in the cycle and only task 2 in the
                // month, while task 4 starts after the cycle; task 3 is inside the month but
                // belongs to the deleted ledger. The expected values are therefore cycle 2 planned
                // and 1 done (50%), and month 1 planned and 0 done, since task 2 is still 任务中.
                Execute("INSERT INTO 港华调压器任务表 (任务编号, 计划ID, 开始时间, 审核状态) VALUES ('h025b-1', @p0, '1963-04-01 00:00:00', N'已完成'), " +
                    "('h025b-2', @p0, '1963-05-01 00:00:00', N'任务中'), ('h025b-3', @p1, '1963-05-02 00:00:00', N'已完成'), ('h025b-4', @p0, '1963-07-01 00:00:00', N'已完成')", live, gone);
                // The regulators' row is expected first among the business rows returned.
                XElement regulators = Items(Get("EventManage/GetBizTask?time=1963-05-10"))[0];
                Assert.That(new[] { "工作内容", "周期内计划工作量", "周期内完成工作量", "周期计划完成百分比", "当月计划工作量", "当月完成工作量" }.Select(f => Field(regulators, f)),
                    Is.EqualTo(new[] { "调压器维护", "2", "1", "50%", "1", "0" }));
                // An empty time is refused with an exact message.
                Assert.That(Say(Get("EventManage/GetBizTask?time=")), Is.EqualTo("1001 传入时间有误，请检查！"));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// A hotline report (RXSB) whose case the flow never opened is marked deleted; one whose case it holds is kept.
        /// </summary>
        [Test]
        public void AHotlineReportWithoutItsFlowsCaseIsDeleted()
        {
            Action clean = () =>
            {
                Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 LIKE 'RXSBh025b%'");
                Execute("DELETE FROM 热线事件上报表 WHERE 事件编号 LIKE 'RXSBh025b%'");
                Execute("DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'h025b%'");
            };
            clean();
            try
            {
                // Both hotline events are linked to work orders, but only c2 will exist in
                // LANDFLOWGLOB.
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES ('RXSBh025b1', 'h025b-c1'), ('RXSBh025b2', 'h025b-c2')");
                Execute("INSERT INTO 热线事件上报表 (事件编号) VALUES ('RXSBh025b1'), ('RXSBh025b2')");
                Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号) VALUES (2523101, 'h025b-c2')");
                // The answer is checked as raw text for a self-closing element, meaning the
                // operation returns nothing but its side effect on the report table.
                Assert.That(Site.Get("/rest/services/dorlelix.svc/DelErrEvent"), Does.Contain("Serialization/\"/>"));
                // RXSBh025b1, whose case is missing, is expected marked deleted, and RXSBh025b2 is
                // expected to keep a NULL mark.
                Assert.That(Scalar("SELECT COUNT(*) FROM 热线事件上报表 WHERE 事件编号 = 'RXSBh025b1' AND 是否删除 = 1") + "," + Scalar("SELECT COUNT(*) FROM 热线事件上报表 WHERE 事件编号 = 'RXSBh025b2' AND 是否删除 IS NULL"), Is.EqualTo("1,1"));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// The emergency cases' box lists the live work orders of an event type that have an open emergency case; a
        /// work order whose emergency case is closed (EMERGENCYSTATUS 1) is not listed.
        /// </summary>
        [Test]
        public void TheOpenEmergencyCasesOfLiveWorkOrdersAreListed()
        {
            const int flow = 25231;
            const string eventName = "h025b抢修", flowName = "h025b抢修流程", events = "h025b_抢修事件表";
            // The event table is created only if missing and dropped in finally, so the test owns
            // its schema.
            Execute("IF OBJECT_ID('" + events + "') IS NULL CREATE TABLE " + events + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件名称 nvarchar(50), 事件编号 varchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), " +
                "上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 nvarchar(100), 是否删除 int, 地址 nvarchar(100))");
            CaseFlows.Make(flow, flowName, new[] { "抢修", "归档" }, "AB");
            CaseFlows.Configure(eventName, events, flowName, "", "h025b_抢修工单表", "抢修", "");
            try
            {
                // Both events are live and 处理中, so they differ only in the emergency status given
                // to their cases below.
                Execute("INSERT INTO " + events + " (事件名称, 事件编号, 事件状态, 是否删除, 地址) VALUES (@p0, 'h025b-E1', N'处理中', 0, N'一路'), (@p0, 'h025b-E2', N'处理中', 0, N'二路')", eventName);
                // Open returns the case number of each new work order; it is needed to link the
                // emergency rows and to check the result.
                string open = CaseFlows.Open(flow, "h025b-E1", eventName, flowName), closed = CaseFlows.Open(flow, "h025b-E2", eventName, flowName);
                // The open case carries a NULL status and the closed one carries 1; only the NULL
                // one is expected in the box.
                Execute("INSERT INTO CIV_EMERGENCYCASE (FLOWNAME, STEPNAME, CASENO, USERNAME, EMERGENCYSTATUS) VALUES (@p0, N'抢修', @p1, 'h025b', NULL), (@p0, N'抢修', @p2, 'h025b', 1)", flowName, open, closed);
                // Every filter except eventType is empty, so the result is limited to this test's
                // event type.
                XElement[] cases = Items(Get("CaseManage/GetCaseOverviewBoxYAWithPaging?pageSize=10&pageIndex=1&sortFields=&direction=&sysType=&eventType=" + JsonService.Q(eventName) +
                    "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=&flowNodeName=&caseState=&userId="));
                Assert.That(cases.Select(c => Field(c, "CaseNo") + "/" + Field(c, "EventCode") + "/" + Field(c, "ActiveName")), Is.EqualTo(new[] { open + "/h025b-E1/抢修" }));
            }
            finally
            {
                // Emergency rows are removed by user name because their case numbers come from
                // Open and do not carry the h025b prefix.
                Execute("DELETE FROM CIV_EMERGENCYCASE WHERE USERNAME = 'h025b'");
                // Removes the flow and event configuration that CaseFlows.Make and Configure
                // wrote, by flow name and event name.
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p1; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p1", flowName, eventName);
                Execute("DROP TABLE IF EXISTS " + events);
            }
        }

        /// <summary>
        /// A case at hand that its undertaker did not send himself is texted to him once (SOLDANIA's SMS service) and
        /// marked sent; the flows named are left out; a request naming a flow by other than its number is refused.
        /// </summary>
        [Test]
        public void ACaseAtHandIsTextedToItsUndertakerOnce()
        {
            Action clean = () =>
            {
                Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 LIKE 'h025b%'");
                Execute("DELETE FROM FLOW_USERS WHERE 用户ID = 25233");
            };
            clean();
            try
            {
                Execute("INSERT INTO FLOW_USERS (用户ID, 名称, PHONE) VALUES (25233, 'h025b承办人', '13925233001')");
                // s1 was sent by another person and is in flow 25233. s2 was sent by its
                // undertaker himself, and s3 is in flow 25234, which the request leaves out, so
                // only s1 should be texted.
                Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 承办人ID, 前承办人, 流程ID, 流程名称) VALUES (2523301, 'h025b-s1', 25233, 'h025b派单人', 25233, N'h025b流程'), " +
                    "(2523302, 'h025b-s2', 25233, 'h025b承办人', 25233, N'h025b流程'), (2523303, 'h025b-s3', 25233, 'h025b派单人', 25234, N'h025b调度')");
                // The stub gateway records the notes sent to it and is disposed when the block
                // ends.
                using (var gateway = new SmsGateway("http://127.0.0.1:8120/").SendNote("/SOLDANIA/MailService.asmx"))
                {
                    Assert.That(Say(Get("SendMailByDoingTable?flowIDs=25234")), Is.EqualTo("0000 "));
                    // The request is repeated so that the single expected note proves a case is
                    // texted only once.
                    Assert.That(Say(Get("SendMailByDoingTable?flowIDs=25234")), Is.EqualTo("0000 "));
                    Assert.That(gateway.SendNotes.Where(m => m.Key == "13925233001").Select(m => m.Value), Is.EqualTo(new[] { "您有一条新案件h025b-s1需要及时办理" }));
                }
                // Only s1 is expected to be marked sent; s2 and s3 stay unmarked.
                Assert.That(Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 LIKE 'h025b%' AND 是否发送短信 = 1"), Is.EqualTo(1));
                // A flow given by a non-numeric value is refused with 1001.
                Assert.That(Say(Get("SendMailByDoingTable?flowIDs=h025b")), Does.StartWith("1001 "));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// A maintenance business's tasks (its configured task and ledger tables) are listed with their fields and
        /// exported, those of a deleted ledger left out; a business without configuration and an export without a
        /// business are refused.
        /// </summary>
        [Test]
        public void AMaintenanceBusinesssTasksAreListedAndExported()
        {
            const string biz = "h025b阀门养护", account = "h025b_阀门台账表", tasks = "h025b_阀门任务表";
            Action clean = () =>
            {
                // The ledger and task tables are dropped and recreated each run, so their identity
                // IDs restart at 1 and match the 计划ID values seeded below.
                Execute("DROP TABLE IF EXISTS " + account);
                Execute("DROP TABLE IF EXISTS " + tasks);
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", biz);
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 IN (@p0, @p1)", account, tasks);
            };
            clean();
            try
            {
                Execute("CREATE TABLE " + account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), GIS编号 varchar(50), 是否删除 int, 所属站点 nvarchar(50))");
                Execute("CREATE TABLE " + tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 是否存在 int, 反馈ID int, 延期时间 varchar(20), 开始时间 datetime, 完成时间 datetime, " +
                    "审核状态 nvarchar(20), 所属站点 nvarchar(50), 计划类型 nvarchar(20))");
                // The configuration maps the business to its two tables and to the fields shown
                // and exported.
                Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段, 任务显示字段集, 任务字段集) VALUES (@p0, @p1, @p2, N'设备名称', N'任务编号,设备名称', N'任务编号,设备名称')", biz, account, tasks);
                // The alias turns 设备名称 into 阀门, which is the name expected in both the list and
                // the export header.
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名) VALUES (@p0, N'任务编号', N'任务编号'), (@p1, N'设备名称', N'阀门')", tasks, account);
                Execute("INSERT INTO " + account + " (设备名称, GIS编号, 是否删除) VALUES (N'北阀', 'h025b-V1', 0), (N'废阀', 'h025b-V2', 1)");
                // T1 points to ledger ID 1 (the live valve) and T2 to ID 2 (the deleted one), so
                // only T1 is expected.
                Execute("INSERT INTO " + tasks + " (任务编号, 计划ID, 是否存在, 审核状态, 所属站点) VALUES ('h025b-T1', 1, 1, N'已分派', N'东站'), ('h025b-T2', 2, 1, N'已分派', N'东站')");

                // The common query string is shared by the list and export calls; the business is
                // swapped in it to test refusals.
                string query = "?planType=&cureMan=&taskInfo=&pageSize=10&pageIndex=1&sortFields=&direction=&bizName=" + JsonService.Q(biz) +
                    "&dateFrom=&dateTo=&endDateFrom=&endDateTo=&checkState=&station=&area=&gisCode=";
                XElement list = Get("Maintenance/1/ScheduleTasks" + query + "&deviceID=&feedBackState=&notStartTime=0&id=&typeValve=&taskCheckState=");
                Assert.That(Say(list), Is.EqualTo("0000 "));
                // Each task flattens to its code and its WebRow field pairs; 所属站点 appears although
                // it is not among the configured display fields.
                Assert.That(Items(list).Select(t => Field(t, "TaskCode") + ":" + string.Join(",", Items(t, "WebRow").Select(c => Field(c, "FieldName") + "=" + Field(c, "FieldValue")))),
                    Is.EqualTo(new[] { "h025b-T1:任务编号=h025b-T1,阀门=北阀,所属站点=东站" }));
                // An unknown business has no configuration and gets 1002.
                Assert.That(Say(Get("Maintenance/1/ScheduleTasks" + query.Replace(JsonService.Q(biz), "h025bNone") + "&deviceID=&feedBackState=&notStartTime=0&id=&typeValve=&taskCheckState=")), Is.EqualTo("1002 配置信息存在错误"));

                string url = Items(Get("Maintenance/1/ScheduleTasksExport" + query + "&pageType=&taskField="))[0].Value;
                using (var file = File.OpenRead(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..") + url))
                {
                    // WorkbookFactory detects the file format; the expected sheet is a header row
                    // followed by T1 alone.
                    var sheet = NPOI.SS.UserModel.WorkbookFactory.Create(file).GetSheetAt(0);
                    Assert.That(Enumerable.Range(0, sheet.LastRowNum + 1).Select(r => sheet.GetRow(r).GetCell(0) + "/" + sheet.GetRow(r).GetCell(1)), Is.EqualTo(new[] { "任务编号/阀门", "h025b-T1/北阀" }));
                }
                // Removing the business from the query leaves it empty, which the export refuses
                // with 1001.
                Assert.That(Say(Get("Maintenance/1/ScheduleTasksExport" + query.Replace(JsonService.Q(biz), "") + "&pageType=&taskField=")), Is.EqualTo("1001 用户未登录或设备类型不能为空"));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// Maintenance checks agreed in a batch: a check passed has its tasks 待分派 and its work order finished; an item
        /// without its user is refused.
        /// </summary>
        [Test]
        public void MaintenanceChecksAreAgreedInABatchAndOneWithoutItsUserIsRefused()
        {
            const int flow = 25232;
            const string biz = "h025b审核养护", account = "h025b_审核台账表", tasks = "h025b_审核任务表", flowName = "h025b养护审核";
            Action clean = () =>
            {
                Execute("DROP TABLE IF EXISTS " + account);
                Execute("DROP TABLE IF EXISTS " + tasks);
                Execute("DELETE FROM 设备养护配置表 WHERE 业务名称 = @p0", biz);
                Execute("DELETE FROM 设备养护审核表 WHERE 业务名称 = @p0", biz);
                // The flow rows are found through the status table by event code, because the case
                // number is generated.
                Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = 'h025b-A1'); DELETE FROM 工单流程状态表 WHERE 事件编号 = 'h025b-A1'");
            };
            clean();
            // The flow is made before try, so the finally block runs only once it exists.
            CaseFlows.Make(flow, flowName, new[] { "送审", "审核" }, "AA");
            try
            {
                Execute("CREATE TABLE " + account + " (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50))");
                Execute("CREATE TABLE " + tasks + " (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 审核ID int, 审核状态 nvarchar(20), 是否送审 int)");
                Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 设备任务表, 台账显示字段) VALUES (@p0, @p1, @p2, N'设备名称')", biz, account, tasks);
                string caseNo = CaseFlows.Open(flow, "h025b-A1", "h025b养护送审", flowName);
                // 是否通过 starts at -1 and is expected to become 1 once the check is agreed.
                Execute("INSERT INTO 设备养护审核表 (事件编号, 业务名称, 工单编号, 是否通过) VALUES ('h025b-A1', @p0, @p1, -1)", biz, caseNo);
                // The check's ID links the tasks, and the case's ID0 is the step ID sent in the
                // item.
                object check = Scalar("SELECT ID FROM 设备养护审核表 WHERE 工单编号 = @p0", caseNo), step = Scalar("SELECT ID0 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
                // K1 belongs to the check and K2 to no check (ID 0); only K1 should move to 待分派.
                Execute("INSERT INTO " + tasks + " (任务编号, 审核ID, 审核状态, 是否送审) VALUES ('h025b-K1', @p0, N'待审核', 1), ('h025b-K2', 0, N'待审核', 1)", check);

                string item = "{\"userID\":\"" + WorkflowData.UserA + "\",\"caseNo\":\"" + caseNo + "\",\"eventCode\":\"h025b-A1\",\"flowName\":\"" + flowName +
                    "\",\"eventTable\":\"设备养护审核表\",\"stepID\":\"" + step + "\",\"isPass\":\"1\",\"opinion\":\"\"}";
                Assert.That(Say(Post("PlanMaintainBatchAgree", "[" + item + "]")), Is.EqualTo("0000 "));
                // The expected "1,待分派,待审核,0" means the check passed, K1 moved on, K2 was untouched
                // and the case left FLOWDOINGCASE.
                Assert.That(Scalar("SELECT 是否通过 FROM 设备养护审核表 WHERE ID = @p0", check) + "," + Scalar("SELECT 审核状态 FROM " + tasks + " WHERE 任务编号 = 'h025b-K1'") + "," +
                    Scalar("SELECT 审核状态 FROM " + tasks + " WHERE 任务编号 = 'h025b-K2'") + "," + Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("1,待分派,待审核,0"));

                // This is the same item with an empty userID; the batch still answers, with the
                // refusal reported per item.
                XElement refused = Post("PlanMaintainBatchAgree", "[" + item.Replace("\"userID\":\"" + WorkflowData.UserA + "\"", "\"userID\":\"\"") + "]");
                // Besides the overall status, each item's code is returned as a list child, here
                // one 1001.
                Assert.That(Say(refused) + "/" + string.Join(",", Items(refused).Select(c => c.Value)), Is.EqualTo("1001 用户未登录或不明确的审核结果/1001"));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// A ledger's devices without a position take their layer's coordinates by their GIS number (the GIS database's
        /// class of the layer's name); an unknown layer is refused.
        /// </summary>
        [Test]
        public void ALedgersDevicesTakeTheirLayersCoordinates()
        {
            const string ledger = "h025b_坐标台账表";
            Action clean = () =>
            {
                Execute("DROP TABLE IF EXISTS " + ledger);
                // The layer table is named MA followed by the class ID registered in MPDB_FCLS
                // under the layer's name, so both are created and removed together.
                Execute("DROP TABLE IF EXISTS MA25231");
                Execute("DELETE FROM MPDB_FCLS WHERE FCLSID = 25231");
            };
            clean();
            try
            {
                Execute("INSERT INTO MPDB_FCLS (FCLSID, Name) VALUES (25231, N'h025b阀门')");
                Execute("CREATE TABLE MA25231 (OID int, 编号 nvarchar(50), 横坐标 float, 纵坐标 float)");
                Execute("INSERT INTO MA25231 (OID, 编号, 横坐标, 纵坐标) VALUES (1, 'h025b-G1', 10.5, 20.5), (2, 'h025b-G2', 30, 40)");
                Execute("CREATE TABLE " + ledger + " (ID int IDENTITY(1,1) PRIMARY KEY, GIS编号 nvarchar(50), 坐标位置 nvarchar(100), GIS坐标 nvarchar(100))");
                // G1 lacks a position and is found in the layer. G2 already has a position, and G3
                // is absent from the layer, so only one update is expected.
                Execute("INSERT INTO " + ledger + " (GIS编号, 坐标位置) VALUES ('h025b-G1', NULL), ('h025b-G2', '1,2'), ('h025b-G3', NULL)");
                XElement answer = Get("EventManage/UpdateTable?name=" + JsonService.Q("h025b阀门") + "&tableName=" + JsonService.Q(ledger));
                Assert.That(Say(answer) + "/" + Field(answer, "info"), Is.EqualTo("0000 /本次操作共更新 1"));
                // G1 is expected to receive the layer's coordinates in both columns; G2 keeps its
                // position.
                Assert.That(Scalar("SELECT 坐标位置 + '|' + GIS坐标 FROM " + ledger + " WHERE GIS编号 = 'h025b-G1'") + "," + Scalar("SELECT 坐标位置 FROM " + ledger + " WHERE GIS编号 = 'h025b-G2'"),
                    Is.EqualTo("10.5,20.5|10.5,20.5,1,2"));
                // An unknown layer answers with the code EX1001 and an exact message naming the
                // layer.
                Assert.That(Say(Get("EventManage/UpdateTable?name=h025bNone&tableName=" + JsonService.Q(ledger))), Is.EqualTo("EX1001 无法连接到对应的h025bNone图层!"));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// The regulators' readings of the city's database are written into the feedback of each regulator's task of the
        /// day: the last reading of each branch (a Reynolds type's main and auxiliary); a regulator without a task of the
        /// day is reported.
        /// </summary>
        [Test]
        public void ARegulatorsReadingsOfTheDayAreWrittenIntoItsTasksFeedback()
        {
            Action clean = () =>
            {
                // The reading view is written to directly here, so its tagged rows are cleared
                // like the tables.
                Execute("DELETE FROM view_ymwwbsj WHERE TYZ_BH LIKE 'h025b%'");
                Execute("DELETE FROM 港华调压器任务表 WHERE 任务编号 LIKE 'h025b%'");
                Execute("DELETE FROM 港华调压器台账表 WHERE GIS编号 LIKE 'h025b%'");
                Execute("DELETE FROM 调压器养护反馈表 WHERE 维护执行人 = 'h025b'");
            };
            clean();
            try
            {
                // The feedback row is inserted first so that its ID can be the task's 反馈ID.
                Execute("INSERT INTO 调压器养护反馈表 (维护执行人) VALUES ('h025b')");
                // The 材质 value marks R1 as the Reynolds type, whose auxiliary branch also has
                // readings.
                Execute("INSERT INTO 港华调压器台账表 (GIS编号, 材质) VALUES ('h025b-R1', N'雷诺式调压器')");
                Execute("INSERT INTO 港华调压器任务表 (任务编号, 计划ID, 开始时间, 结束时间, 反馈ID) VALUES ('h025b-RT1', @p0, '1964-03-01 00:00:00', '1964-03-31 00:00:00', @p1)",
                    Scalar("SELECT ID FROM 港华调压器台账表 WHERE GIS编号 = 'h025b-R1'"), Scalar("SELECT ID FROM 调压器养护反馈表 WHERE 维护执行人 = 'h025b'"));
                // R1 has two main-branch readings and one auxiliary reading on the task's day; R2
                // has a reading but no ledger or task.
                Execute("INSERT INTO view_ymwwbsj (TYZ_BH, vmdate, VdAccTypeName, VdExitPress, VdCutOffPress, SingleClosePress, VdBleePerss) VALUES " +
                    "('h025b-R1', '1964-03-10 08:00:00', N'第一支路（主路）', '2.1', '3.1', '2.6', '3.5'), ('h025b-R1', '1964-03-10 16:00:00', N'第一支路（主路）', '2.2', '3.2', '2.7', '3.6'), " +
                    "('h025b-R1', '1964-03-10 09:00:00', N'第一支路（副路）', '1.9', '2.9', '2.4', NULL), ('h025b-R2', '1964-03-10 09:00:00', N'第一支路（主路）', '1', '1', '1', '1')");
                // The answer is checked as raw text for R2's report that no maintenance record was
                // found.
                Assert.That(Site.Get("/rest/services/dorlelix.svc/SyncEquipDataForDYQ?isAll=1"), Does.Contain(">h025b-R2未查询到养护记录;<"));
                // The later main reading wins: exit 2.2, cut-off 3.2, close 2.7 and bleed 3.6. The
                // auxiliary fills run, close and cut-off as 1.9, 2.4 and 2.9.
                Assert.That(Scalar("SELECT 运行压力 + ',' + 切断压力 + ',' + 主体关闭压力 + ',' + 雷诺式放散压力 + ',' + 辅调运行压力 + ',' + 辅调关闭压力 + ',' + 辅调切断压力 FROM 调压器养护反馈表 WHERE 维护执行人 = 'h025b'"),
                    Is.EqualTo("2.2,3.2,2.7,3.6,1.9,2.4,2.9"));
            }
            finally
            {
                clean();
            }
        }

        /// <summary>
        /// A patroller's points reached and fed back are summed over fifteen periods ending on the span's last day (one day
        /// each for a span of ten days); a span that is no date is refused.
        /// </summary>
        [Test]
        public void APatrollersArrivalsAreSummedByPeriod()
        {
            Execute("DELETE FROM CIV_PATROL_TASK WHERE Code LIKE 'h025b%'");
            try
            {
                // o1 and o2 belong to user 25235 on the same day; o3 belongs to another user and
                // must not count.
                Execute("INSERT INTO CIV_PATROL_TASK (Code, UserIDs, StartTime, ArriveSum, FeedbackSum) VALUES ('h025b-o1', ',25235,', '1965-03-05 10:00:00', 3, 1), " +
                    "('h025b-o2', ',25235,', '1965-03-05 18:00:00', 2, 2), ('h025b-o3', ',25236,', '1965-03-06 10:00:00', 9, 9)");
                XElement[] rows = Items(Get("OneArrive?sttime=1965-03-01&endtime=1965-03-10&userid=25235"));
                // Fifteen one-day rows are expected, labelled from four days before sttime to one
                // day after endtime.
                Assert.That(rows.Length + ":" + Field(rows[0], "time") + "-" + Field(rows[14], "time"), Is.EqualTo("15:1965-02-25-1965-03-11"));
                // Both same-day tasks are summed into one row (3+2=5 arrived, 1+2=3 fed back); all
                // other rows are 0 and filtered out.
                Assert.That(rows.Where(r => Field(r, "arrive") != "0").Select(r => Field(r, "time") + "=" + Field(r, "arrive") + "/" + Field(r, "feedBack")), Is.EqualTo(new[] { "1965-03-05=5/3" }));
                // A non-date sttime is expected to fail at the HTTP level, so the raw response is
                // checked for a status other than OK.
                using (var refused = Site.Send("GET", "/rest/services/dorlelix.svc/OneArrive?sttime=x&endtime=1965-03-10&userid=25235"))
                    Assert.That(refused.StatusCode, Is.Not.EqualTo(System.Net.HttpStatusCode.OK));
            }
            finally
            {
                Execute("DELETE FROM CIV_PATROL_TASK WHERE Code LIKE 'h025b%'");
            }
        }
    }
}
