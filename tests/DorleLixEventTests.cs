/*
 * Exercises the dorlelix event-list operations on data each test gets fresh. SetUp first calls
 * Clean, then inserts the connection and construction configurations, three connections with one
 * test row, a works table created for the run, and its follow-ups; TearDown cleans again. Requests
 * go through Get for JSON answers or Xml, which reshapes an XML answer into a JToken like that
 * JSON so the same indexers work on both. Every row carries a D25A, D25S or D25Z mark that Clean
 * deletes by. Tests that add flows, cases and feedbacks rely on that same sweep to remove them.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 025's event lists (rest/services/dorlelix.svc): the connections (碰通, the event 碰通事件上报 on CIV_TOUCHPASS) with their
    /// tests and their tasks still owed, the third-party construction events with their works and follow-ups, a leak report's
    /// details, on event configurations of this fixture's own (事件权限 ,D25A and ,D25S).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class DorleLixEventTests
    {
        /// <summary>
        /// SetUp creates this table and Clean drops it. It is the main table of the D25S
        /// construction event type.
        /// </summary>
        const string Works = "D25S_施工事件表";

        private static JToken Get(string operation)
        {
            return JsonService.Get("dorlelix", operation);
        }

        /// <summary>An answer of an operation whose contract names no format (XML), as JSON: lists (getMe, list) as arrays.</summary>
        private static JToken Xml(string operation)
        {
            // convert is first assigned null so the lambda can refer to itself and recurse.
            Func<XElement, JToken> convert = null;
            // An element without children becomes its text, so an empty getMe becomes an empty
            // string whose Count() is 0. getMe and list become arrays; any other element becomes
            // an object keyed by local name, and a repeated child name there makes the JObject
            // constructor throw. For example, <say><statusCode>0000</statusCode></say> becomes
            // {"statusCode":"0000"}.
            convert = e => !e.HasElements ? (JToken)e.Value
                : e.Name.LocalName == "getMe" || e.Name.LocalName == "list" ? new JArray(e.Elements().Select(convert))
                : new JObject(e.Elements().Select(c => new JProperty(c.Name.LocalName, convert(c))));
            return convert(XElement.Parse(Site.Get("/rest/services/dorlelix.svc/" + operation)));
        }

        private static string Say(JToken answer)
        {
            // Joins status and message with a space, giving strings such as "1001 查询失败:…" that the
            // tests compare whole.
            return (string)answer["say"]["statusCode"] + " " + (string)answer["say"]["errMsg"];
        }

        private static void Clean()
        {
            // Runs before each test's inserts and again in TearDown. Every delete keys on this
            // fixture's marks, so it works whether or not a test inserted the rows.
            Execute("DELETE FROM 工单事件配置表 WHERE 事件权限 IN (',D25A', ',D25S'); DELETE FROM 工单表字段配置表 WHERE 表名 = 'CIV_TOUCHPASS' AND 别名 = 'D25A'");
            Execute("DELETE FROM CIV_TOUCHPASS WHERE 工程名称 LIKE 'D25A%'; DELETE FROM CIV_TOUCHPASS_TEST WHERE 事件编号 LIKE 'D25A-%'");
            Execute("DELETE FROM CIV_THREEPART_CONSTRUCTION WHERE 事件编号 LIKE 'D25S-%'; DELETE FROM CIV_THREEPART_CONSTUCTION_FOLLOW WHERE 事件编号 LIKE 'D25S-%'");
            Execute("DELETE FROM 设备养护反馈配置表 WHERE 业务名称 = 'D25S施工跟进'; DELETE FROM 工单表字段配置表 WHERE 表名 = 'CIV_THREEPART_CONSTUCTION_FOLLOW' AND 别名 LIKE 'D25S%'");
            Execute("DELETE FROM 检漏事件上报表 WHERE 事件编号 LIKE 'D25A-%'");
            // The works table is dropped only if it exists, so the first Clean after a finished
            // run does not fail.
            Execute("DROP TABLE IF EXISTS " + Works);
            // Removes the ',D25Z' feedback event types and the three flow links that the case test
            // adds to the connection event.
            Execute("DELETE FROM 工单事件配置表 WHERE 事件权限 = ',D25Z'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'碰通事件上报' AND 流程名称 IN (N'配合开关阀门', N'调压器开通', N'调压器整改')");
            // The case test's flows use IDs 25001–25003 and case numbers starting D25A-GD. Flows,
            // nodes and running cases are removed by these.
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID IN (25001, 25002, 25003); DELETE FROM FLOWNODE WHERE 流程ID IN (25001, 25002, 25003); DELETE FROM FLOWDOINGCASE WHERE 案件编号 LIKE 'D25A-GD%'; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'D25A-GD%'");
            Execute("DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'D25A-GD%'; DELETE FROM 工单流程节点配置表 WHERE 节点别名 = 'D25A'; DELETE FROM 工单流程配置表 WHERE 办理页面 = 'D25A'");
            Execute("DELETE FROM 阀门碰通反馈表 WHERE 工单编号 LIKE 'D25A-GD%'; DELETE FROM 新开通调压器碰通反馈表 WHERE 工单编号 LIKE 'D25A-GD%'; DELETE FROM 调压器整改工单事件表 WHERE 工单编号 LIKE 'D25A-GD%'; DELETE FROM 调压器整改反馈表 WHERE 工单编号 LIKE 'D25A-GD%'");
        }

        [SetUp]
        public void Data()
        {
            Clean();
            // The connection event type that sysType=D25A requests find through its ',D25A'
            // permission. Its summary field is the project name.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (N'碰通事件上报', N'D25A碰通', 'CIV_TOUCHPASS', N'工程名称', ',D25A', 1, 0)");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名) VALUES ('CIV_TOUCHPASS', N'工程名称', 'D25A')");
            // Connections of today (their 24-hour check owed), of four days ago (their week's recheck owed) and one made invalid.
            string today = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), fourDays = DateTime.Today.AddDays(-4).ToString("yyyy-MM-dd HH:mm:ss");
            // Three connections. D25A-1 is dated now, its 24-hour check and valve feedback not
            // done. D25A-2 is dated four days back, its 24-hour check done and its regulator
            // feedback not done. D25A-3 is 无效, so only a state filter or the task lists leave it
            // out.
            Execute(@"INSERT INTO CIV_TOUCHPASS (事件编号, 事件名称, 事件状态, 上报人名称, 上报时间, 工程名称, 检测人员, 阀门调压人员, 调压器调压人员, 二十四小时检测, 一周复检, 阀门反馈状态, 调压器反馈状态, 调压器开通状态, 检测状态, 碰通日期)
                VALUES ('D25A-1', N'碰通事件上报', N'待处理', N'报甲', '2026-11-02 10:00:00', N'D25A一', N'检甲', N'阀甲', N'调甲', 0, 0, N'未完成', N'已完成', N'已完成', N'未完成', @p0),
                       ('D25A-2', N'碰通事件上报', N'待处理', N'报甲', '2026-11-01 10:00:00', N'D25A二', N'检乙', N'阀乙', N'调乙', 1, 0, N'已完成', N'未完成', N'已完成', N'未完成', @p1),
                       ('D25A-3', N'碰通事件上报', N'无效', N'报甲', '2026-11-03 10:00:00', N'D25A三', N'检甲', N'阀甲', N'调甲', 0, 0, N'未完成', N'未完成', N'未完成', N'未完成', @p0)", today, fourDays);
            // The 24-hour test of D25A-2. The overview shows its tester and state as DRJCR and
            // DRJCZT.
            Execute("INSERT INTO CIV_TOUCHPASS_TEST (事件编号, 检测类别, 检测人员, 检测状态, 检测日期) VALUES ('D25A-2', N'24小时检测', N'检乙', N'合格', '2026-11-02 09:00:00')");

            // Has only the columns the construction list reads.
            Execute("CREATE TABLE " + Works + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 nvarchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 nvarchar(100), 是否置顶 int, 是否删除 int, 建设方 nvarchar(50))");
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (N'D25S第三方施工', N'D25S施工', @p0, N'建设方', ',D25S', 1, 0)", Works);
            // D25S-2 is flagged deleted and must not be listed. D25S-1's NULL flag counts as not
            // deleted.
            Execute("INSERT INTO " + Works + " (事件编号, 事件名称, 事件状态, 上报人名称, 处理站点, 建设方, 上报时间, 是否删除) VALUES ('D25S-1', N'D25S第三方施工', N'待处理', N'巡甲', N'D25S站', N'建甲', '2026-11-01 08:00:00', NULL), ('D25S-2', N'D25S第三方施工', N'待处理', N'巡甲', N'D25S站', N'建乙', '2026-11-01 09:00:00', 1)");
            Execute("INSERT INTO CIV_THREEPART_CONSTRUCTION (事件编号, 工程名称, 工程状态, 开工日期) VALUES ('D25S-1', N'D25S工程', N'施工中', '2026-11-01')");
            // The third follow-up is flagged deleted. The list counts only the other two and takes
            // the later of them as latest, while GetSGInfo returns all three.
            Execute("INSERT INTO CIV_THREEPART_CONSTUCTION_FOLLOW (事件编号, 跟进时间, 上报人, 工程状态, 是否删除) VALUES ('D25S-1', '2026-11-02 10:00:00', N'跟甲', N'施工中', NULL), ('D25S-1', '2026-11-05 10:00:00', N'跟乙', N'停工', NULL), ('D25S-1', '2026-11-06 10:00:00', N'跟丙', N'删除', 1)");
        }

        [TearDown]
        public void Cleanup()
        {
            Clean();
        }

        [Test]
        public void TheServiceAnswersWithAUsersName()
        {
            string answer = (string)Get("CaseManage/test");
            // The answer is compared with the first user name the table returns, with no ordering
            // given.
            Assert.That(answer, Is.EqualTo(Convert.ToString(Scalar("SELECT TOP 1 名称 FROM FLOW_USERS"))));
        }

        /// <summary>
        /// A connection event is listed with its connection and its 24-hour test; the invalid one is kept out only by its
        /// state filter; a tester and a department (its users as testers) select; a system no event type is configured for has none.
        /// </summary>
        [Test]
        public void TheConnectionEventsAreListedWithTheirTestsAndAnUnconfiguredSystemHasNone()
        {
            // eventState 待处理 drops D25A-3, and sortFields=ID keeps insertion order.
            JToken list = Xml("EventManage/GetPTEventOverviewWithPaging?sysType=D25A&eventInfo=D25A&pageSize=10&pageIndex=1&sortFields=ID&eventState=" + JsonService.Q("待处理"));
            Assert.That((string)list["say"]["statusCode"], Is.EqualTo("0000"), list.ToString());
            // Summary equals the project name because the type's summary field is 工程名称.
            Assert.That(list["getMe"].Select(e => (string)e["EventCode"] + "/" + (string)e["ProjectName"] + "/" + (string)e["Summary"]), Is.EqualTo(new[] { "D25A-1/D25A一/D25A一", "D25A-2/D25A二/D25A二" }));
            JToken second = list["getMe"][1];
            Assert.That((string)second["DRJCR"] + "/" + (string)second["DRJCZT"] + "/" + (string)second["TestingPeople"], Is.EqualTo("检乙/合格/检乙"));
            Assert.That((int)list["totalRcdNum"], Is.EqualTo(2));

            JToken byTester = Xml("EventManage/GetPTEventOverviewWithPaging?sysType=D25A&userName=" + JsonService.Q("检甲"));
            // Without a state filter, the tester also selects the invalid D25A-3. EquivalentTo
            // ignores order.
            Assert.That(byTester["getMe"].Select(e => (string)e["EventCode"]), Is.EquivalentTo(new[] { "D25A-1", "D25A-3" }));
            // The department filters the testers (its users), not the reporters.
            EnsureUsers();
            // Makes D25A-2's tester a user of the 受理岗 department while its reporter stays the
            // same, so only D25A-2 matches the department.
            Execute("UPDATE CIV_TOUCHPASS SET 检测人员 = N'测试甲' WHERE 事件编号 = 'D25A-2'");
            JToken byDepartment = Xml("EventManage/GetPTEventOverviewWithPaging?sysType=D25A&eventInfo=D25A&reportDepart=" + JsonService.Q("受理岗"));
            Assert.That(byDepartment["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "D25A-2" }));

            JToken none = Xml("EventManage/GetPTEventOverviewWithPaging?sysType=D25X");
            // For an unconfigured system the answer is success with a zero total and an empty
            // getMe.
            Assert.That((string)none["say"]["statusCode"] + "|" + (string)none["totalRcdNum"] + "|" + none["getMe"].Count(), Is.EqualTo("0000|0|0"));
        }

        [Test]
        public void TheConnectionEventsOfSeveralBusinessTypesAreListedWithTheWeeksRecheck()
        {
            // D25A-2 now has its week's recheck done and no 24-hour check. The recheck row
            // supplies YZJCR.
            Execute("UPDATE CIV_TOUCHPASS SET 二十四小时检测 = 0, 一周复检 = 1 WHERE 事件编号 = 'D25A-2'");
            Execute("INSERT INTO CIV_TOUCHPASS_TEST (事件编号, 检测类别, 检测人员, 检测状态, 检测日期) VALUES ('D25A-2', N'一周复检', N'检丙', N'合格', '2026-11-08 09:00:00')");
            // The business type list names one configured type and one without a configuration.
            // Only the configured one contributes events.
            JToken list = Xml("EventManage/GetPTEventOverviewWithPaging?sysType=D25A&eventInfo=D25A&pageSize=10&pageIndex=1&sortFields=ID&eventState=" + JsonService.Q("待处理") + "&businessType=" + JsonService.Q("D25A碰通,D25A其他"));
            Assert.That((string)list["say"]["statusCode"], Is.EqualTo("0000"), list.ToString());
            // D25A-1 has no recheck, so its YZJCR is empty.
            Assert.That(list["getMe"].Select(e => (string)e["EventCode"] + "/" + (string)e["YZJCR"]), Is.EqualTo(new[] { "D25A-1/", "D25A-2/检丙" }));
        }

        /// <summary>
        /// A connection's tasks: its tester's while a check is owed (today's 24-hour check, the week's recheck of one four days
        /// old), its valve and regulator operators' while their feedback is not done; invalid connections are left out; without
        /// the connection event's configuration the lists are refused.
        /// </summary>
        [Test]
        public void AConnectionsTasksAreListedWhileOwedAndWithoutItsConfigurationRefused()
        {
            Func<string, string, string> tasks = (op, user) =>
            {
                // An empty userName lists everyone's tasks. With fuzzyMatch=0 the name must match
                // exactly, so "调" alone finds nothing.
                JToken answer = Get("EventManage/" + op + "?userName=" + JsonService.Q(user) + "&projectName=D25A&fuzzyMatch=0");
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // Sorted so the answer's order does not matter. Here D25A-1 (dated now) carries
                // checkFlag 1 and D25A-2 (four days back) carries 2.
                return string.Join(",", answer["getMe"].Select(t => (string)t["eventCode"] + ":" + (string)t["checkFlag"]).OrderBy(s => s));
            };
            Assert.That(tasks("GetTouchPassTaskList", ""), Is.EqualTo("D25A-1:1,D25A-2:2"));
            Assert.That(tasks("GetTouchPassTaskList", "检乙"), Is.EqualTo("D25A-2:2"));
            // Only D25A-1 has valve feedback not done. D25A-3 also has it not done but is invalid,
            // so it is left out.
            Assert.That(tasks("GetTouchPassValveTaskList", ""), Is.EqualTo("D25A-1:1"));
            Assert.That(tasks("GetTouchPassTYQTaskList", "调乙"), Is.EqualTo("D25A-2:2"));
            Assert.That(tasks("GetTouchPassTYQTaskList", "调"), Is.EqualTo(""));

            // Points the D25A configuration at a table that does not exist. The refusal is
            // asserted only when no other 碰通 configuration on CIV_TOUCHPASS remains in the
            // database.
            Execute("UPDATE 工单事件配置表 SET 事件主表 = 'D25A_NONE' WHERE 事件权限 = ',D25A'");
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 工单事件配置表 WHERE 事件名称 = N'碰通事件上报' AND 事件主表 = 'CIV_TOUCHPASS'")) == 0)
                Assert.That(Say(Get("EventManage/GetTouchPassValveTaskList?userName=&projectName=D25A&fuzzyMatch=1")), Is.EqualTo("1001 查询失败:未查询到碰通相关的事件配置信息"));
        }

        /// <summary>
        /// The construction events of a station with their works (state, start) and their follow-ups not deleted (count, latest);
        /// a deleted event is left out; a system no event type is configured for has none.
        /// </summary>
        [Test]
        public void TheConstructionEventsAreListedWithTheirWorksAndFollowUpsAndAnUnconfiguredSystemHasNone()
        {
            // Lists one station's events sorted by ID. Works state and start date come from
            // CIV_THREEPART_CONSTRUCTION, and FollowCount and LastGJSJ from the undeleted
            // follow-ups.
            JToken list = Xml("EventManage/GetSGEventOverviewWithPaging?sysType=D25S&station=" + JsonService.Q("D25S站") + "&pageSize=10&pageIndex=1&sortFields=ID");
            Assert.That((string)list["say"]["statusCode"], Is.EqualTo("0000"), list.ToString());
            Assert.That(list["getMe"].Select(e => string.Join("/", (string)e["EventCode"], (string)e["JSF"], (string)e["ProjectName"], (string)e["ProjectState"], (string)e["FollowCount"], (string)e["LastGJSJ"])),
                Is.EqualTo(new[] { "D25S-1/建甲/D25S工程/施工中/2/2026-11-05 10:00:00" }));
            // Filtering on 停工 finds nothing even though the latest follow-up says 停工, because the
            // works row is still 施工中.
            Assert.That(Xml("EventManage/GetSGEventOverviewWithPaging?sysType=D25S&projectState=" + JsonService.Q("停工"))["getMe"].Count(), Is.EqualTo(0));
            JToken none = Xml("EventManage/GetSGEventOverviewWithPaging?sysType=D25X");
            Assert.That((string)none["say"]["statusCode"] + "|" + (string)none["totalRcdNum"] + "|" + none["getMe"].Count(), Is.EqualTo("0000|0|0"));
        }

        [Test]
        public void TheConstructionEventsOfSeveralBusinessTypesAreListed()
        {
            // Of the comma-separated business types only D25S施工 is configured, and it contributes
            // the one undeleted event.
            JToken list = Xml("EventManage/GetSGEventOverviewWithPaging?sysType=D25S&businessType=" + JsonService.Q("D25S施工,D25S其他"));
            Assert.That((string)list["say"]["statusCode"], Is.EqualTo("0000"), list.ToString());
            Assert.That(list["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "D25S-1" }));
        }

        /// <summary>
        /// A construction event's works with all its follow-ups (GetSGInfo), and a business's feedback list with the aliases of
        /// the fields its configuration names; an empty event number and a list kind not configured are refused.
        /// </summary>
        [Test]
        public void AConstructionsWorksAndFeedbackListAreGivenAndAnEmptyCodeOrUnconfiguredListIsRefused()
        {
            JToken info = Xml("EventManage/GetSGInfo?eventCode=D25S-1");
            Assert.That((string)info["say"]["statusCode"], Is.EqualTo("0000"), info.ToString());
            JToken works = info["getMe"].Single();
            Assert.That((string)works["properties"]["pojName"] + "/" + (string)works["properties"]["state"], Is.EqualTo("D25S工程/施工中"));
            // All three follow-ups come back here, including the deleted one. Both sides are
            // sorted so order does not matter.
            Assert.That(works["tables"]["list"].Select(f => (string)f["SBR"]).OrderBy(s => s), Is.EqualTo(new[] { "跟丙", "跟乙", "跟甲" }.OrderBy(s => s)));
            // An empty event number is refused with 2001 before any lookup.
            Assert.That(Say(Xml("EventManage/GetSGInfo?eventCode=")), Is.EqualTo("2001 EX2001：参数有问题，请检查"));

            // The type parameter picks the column of this configuration that names the fields.
            // Here 前端列表字段 names 上报人 and 工程状态.
            Execute("INSERT INTO 设备养护反馈配置表 (业务名称, 设备反馈表, 前端列表字段) VALUES (N'D25S施工跟进', 'CIV_THREEPART_CONSTUCTION_FOLLOW', N'上报人,工程状态')");
            // The aliases become the keys of each returned row.
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名) VALUES ('CIV_THREEPART_CONSTUCTION_FOLLOW', N'上报人', N'D25S跟进人'), ('CIV_THREEPART_CONSTUCTION_FOLLOW', N'工程状态', N'D25S状态')");
            string biz = JsonService.Q("D25S施工跟进");
            JToken feedback = Xml("EventManage/GetEventFeedbackTableList?bizName=" + biz + "&eventCode=D25S-1&projectNo=&type=" + JsonService.Q("前端列表字段") + "&dateFrom=2026-11-01&dateTo=2026-11-30");
            Assert.That((string)feedback["say"]["statusCode"], Is.EqualTo("0000"), feedback.ToString());
            // getMe holds one string that is itself a JSON array, so it is parsed a second time.
            JArray rows = JArray.Parse((string)feedback["getMe"].Single());
            // The deleted follow-up is missing and the rest come latest first. Its date also lies
            // inside the range, so only the delete flag removes it.
            Assert.That(rows.Select(r => (string)r["D25S跟进人"] + "/" + (string)r["D25S状态"]), Is.EqualTo(new[] { "跟乙/停工", "跟甲/施工中" }));
            // 手持列表字段 has no value in the configuration, so the list is refused with 2001.
            Assert.That(Say(Xml("EventManage/GetEventFeedbackTableList?bizName=" + biz + "&eventCode=D25S-1&projectNo=&type=" + JsonService.Q("手持列表字段") + "&dateFrom=&dateTo=")), Does.StartWith("2001 EX2001：未查询到"));
        }

        /// <summary>
        /// The open cases of the connection D25A-1 in its three flows, each at one step of user 25001: the valve flow's case in
        /// his doing box with its valve's feedback and in the connections' case overview, the commissioning flow's with its new
        /// regulator, the rectification flow's with its regulator and its items; a sort field the lists lack is refused.
        /// </summary>
        [Test]
        public void AConnectionsCasesAreInTheirFlowsBoxesWithTheirFeedbacksAndABadSortIsRefused()
        {
            // flows and steps are parallel arrays; index i gives a flow and its only step.
            string[] flows = { "配合开关阀门", "调压器开通", "调压器整改" }, steps = { "开关阀门", "开通", "整改" };
            for (int i = 0; i < 3; i++)
            {
                // For example, i = 0 gives flow 25001 and step 2500101. Cases are held by user ID
                // 25001, the userId the boxes are asked for.
                int flow = 25001 + i, step = flow * 100 + 1;
                string caseNo = "D25A-GD" + (i + 1);
                Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称) VALUES (@p0, @p1); INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型) VALUES (@p2, @p0, 1, @p3, 1)", flow, flows[i], step, steps[i]);
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 是否结束) VALUES ('D25A-1', @p0, N'碰通事件上报', @p1, 0)", caseNo, flows[i]);
                // The FLOWDOINGCASE and LANDFLOWGLOB rows place each case at its step with 25001
                // as handler. That is what makes the cases appear in his doing boxes.
                Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程ID, 流程名称, 活动ID, 活动名称, 承办人ID, 承办人, 承办时间, 移交方向) VALUES (@p2, @p0, @p1, @p3, @p2, @p4, 25001, N'阀甲', '2026-11-02 10:00:00', 1)", caseNo, flow, step, flows[i], steps[i]);
                Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志) VALUES (@p2, @p0, @p1, @p2, 25001, '2026-11-02 10:00:00', 0)", caseNo, flow, step);
                // Each step gets the 'D25A' alias and each flow the 'D25A' page, the values Clean
                // deletes by.
                Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 节点别名, 操作类型) VALUES (@p0, @p1, 'D25A', N'办理'); INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'D25A')", flows[i], steps[i]);
                Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'碰通事件上报', @p0)", flows[i]);
            }
            // The summaries of the valve and commissioning flows' cases are those of their feedbacks' events.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限) VALUES (N'配合开关阀门上报', N'D25A碰通', N'阀门碰通反馈表', N'配合施工工程名称,GIS编号', ',D25Z'), (N'新调压器开通上报', N'D25A碰通', N'新开通调压器碰通反馈表', N'调压器名称,调压器型号', ',D25Z')");
            // The valve feedback links to the connection by its row ID, not its event number.
            Execute("INSERT INTO 阀门碰通反馈表 (阀门事件ID, 工单编号, 阀门编号, 阀门位置, 施工单位, 工作日期, 配合施工工程名称, GIS编号) VALUES (@p0, 'D25A-GD1', 'FM1', N'路口', N'施甲', '2026-11-02', N'D25A一', 'G1')", Scalar("SELECT ID FROM CIV_TOUCHPASS WHERE 事件编号 = 'D25A-1'"));
            Execute("INSERT INTO 新开通调压器碰通反馈表 (事件编号, 工单编号, 调压器名称, 调压器编号, 调压器型号, 施工单位, 是否开通调压器) VALUES ('D25A-1', 'D25A-GD2', N'调甲', 'T1', 'RTZ', N'施乙', N'是')");
            Execute("INSERT INTO 调压器整改工单事件表 (调压器编号, 工单编号, 调压器名称, 施工单位, 是否开通调压器) VALUES ('T1', 'D25A-GD3', N'调甲', N'施丙', N'否'); INSERT INTO 调压器整改反馈表 (工单编号, 整改项) VALUES ('D25A-GD3', N'换膜')");

            Func<string, string, string[], string> box = (op, flow, fields) =>
            {
                // CaseBox operations sort by 案件编号 and the overview by 工单编号, each a column its list
                // has.
                JToken answer = Xml(op + "?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q(op.StartsWith("CaseBox") ? "案件编号" : "工单编号") + "&sysType=D25A&userId=25001&flowName=" + JsonService.Q(flow));
                Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
                // Each case's fields are joined with "/" and cases with ";". A missing field gives
                // an empty part.
                return string.Join(";", answer["getMe"].Select(c => string.Join("/", fields.Select(f => (string)c[f]))));
            };
            Assert.That(box("CaseBox/25001/GetGHEventDoingBox", "配合开关阀门", new[] { "CaseNo", "ActiveName", "FMBH", "WZ", "SGDW", "Summary" }), Is.EqualTo("D25A-GD1/开关阀门/FM1/路口/施甲/D25A一 — G1"));
            // The overview has no handler value, so UnderTakeMan appears as an empty part.
            Assert.That(box("CaseManage/GetPTCaseOverviewBoxWithPaging", "配合开关阀门", new[] { "CaseNo", "ActiveName", "UnderTakeMan", "Summary" }), Is.EqualTo("D25A-GD1/开关阀门//D25A一 — G1"));
            Assert.That(box("CaseBox/25001/GetTyqKtEventDoingBox", "调压器开通", new[] { "CaseNo", "TYQMC", "TYQBH", "SGDW", "KTZT" }), Is.EqualTo("D25A-GD2/调甲/T1/施乙/是"));
            // BFHXSL is 1 because one rectification item was inserted for D25A-GD3.
            Assert.That(box("CaseBox/25001/GetTyqZgEventDoingBox", "调压器整改", new[] { "CaseNo", "TYQMC", "SGDW", "KTZT", "BFHXSL" }), Is.EqualTo("D25A-GD3/调甲/施丙/否/1"));

            // Sorting by ID is refused differently by these two operations, and the asserts check
            // the start of each message.
            Assert.That(Say(Xml("CaseBox/25001/GetGHEventDoingBox?pageSize=10&pageIndex=1&sortFields=ID&sysType=D25A")), Does.StartWith("1004 查询数据库失败"));
            Assert.That(Say(Xml("CaseBox/25001/GetTyqZgEventDoingBox?pageSize=10&pageIndex=1&sortFields=ID&sysType=D25A")), Does.StartWith("1001 查询失败：排序字段有误"));
            // None: a business no event configuration has, with a step named as well.
            foreach (string op in new[] { "GetGHEventDoingBox", "GetTyqKtEventDoingBox", "GetTyqZgEventDoingBox" })
            {
                // A business type with no configuration, together with a step name, gives success
                // with zero rows.
                JToken none = Xml("CaseBox/25001/" + op + "?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("案件编号") + "&sysType=D25A&businessType=D25Anone&flowNodeName=" + JsonService.Q("开关阀门"));
                Assert.That((string)none["say"]["statusCode"] + "|" + (string)none["totalRcdNum"] + "|" + none["getMe"].Count(), Is.EqualTo("0000|0|0"), op + " " + none);
            }
        }

        /// <summary>A leak report's details by its event number; a table that is not one of the event tables gives nothing.</summary>
        [Test]
        public void ALeakReportsDetailsAreGivenAndAnotherTableGivesNothing()
        {
            Execute("INSERT INTO 检漏事件上报表 (事件编号, 处理站点, 上报人名称, 事件地址, 事件描述) VALUES ('D25A-JL', N'站甲', N'报甲', N'路一', N'漏气')");
            JToken info = Xml("EventManage/GetEventInfo?tableName=" + JsonService.Q("检漏事件上报表") + "&eventCode=D25A-JL");
            Assert.That((string)info["say"]["statusCode"], Is.EqualTo("0000"), info.ToString());
            // Fields come back as FieldName/FieldValue pairs. ToDictionary throws if a name
            // repeats.
            var fields = info["getMe"].ToDictionary(f => (string)f["FieldName"], f => (string)f["FieldValue"]);
            // 事件来源 was not inserted; the service adds it to the details.
            Assert.That(fields["事件来源"] + "/" + fields["处理站点"] + "/" + fields["事件地址"] + "/" + fields["事件描述"], Is.EqualTo("检漏事件/站甲/路一/漏气"));
            // CIV_TOUCHPASS is not accepted here as an event table, so the answer is success with
            // no fields.
            JToken other = Xml("EventManage/GetEventInfo?tableName=CIV_TOUCHPASS&eventCode=D25A-1");
            Assert.That(Say(other) + other["getMe"].Count(), Is.EqualTo("0000 0"));
        }

        [Test]
        public void AnUnknownLeakReportGivesNoDetails()
        {
            // An event number that has no row gives the same empty success as an unaccepted table.
            JToken info = Xml("EventManage/GetEventInfo?tableName=" + JsonService.Q("检漏事件上报表") + "&eventCode=D25A-JL0");
            Assert.That(Say(info) + info["getMe"].Count(), Is.EqualTo("0000 0"));
        }
    }
}
