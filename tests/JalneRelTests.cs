/*
 * Exercises the jalnerel service through JsonService on data the fixture builds. It puts in two
 * users and a two-step flow whose cases all wait at the second step. It also creates an event
 * table for the run with four events, three of which have cases, plus deadline records that make
 * two of those cases late. One-time setup starts by calling the teardown, which deletes by the
 * fixed ids and JR- prefixes and drops the created tables, so a rerun after a crash begins clean.
 * The export and maintenance tests add their own rows, and the same teardown removes them.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 050_CityServerJalneRel at rest/services/jalnerel.svc: the export of a patrol plan's points (a sheet for each
    /// patrolled layer, the positions split into x and y), the events of each reported type by state, the overdue box
    /// of the case manager narrowed to one undertaker and the undertakers it holds, and the maintenance tasks of a
    /// business, on plans, events, a flow with its steps and deadlines, and maintenance tables the tests put in.
    /// </summary>
    [TestFixture]
    public class JalneRelTests
    {
        /// <summary>
        /// EventTable is created and dropped by the fixture; EventName ties its rows to the event
        /// configuration and to the case state rows.
        /// </summary>
        const string Svc = "jalnerel", EventName = "JR测试事件", EventTable = "JR_测试事件表", Flow = "JR流程";
        /// <summary>
        /// Accept and Check are the activity ids of the two flow steps. FlowId, UserA, Rule and
        /// PlanId share a number but key different tables.
        /// </summary>
        const int FlowId = 5001, Accept = 500101, Check = 500102, UserA = 5001, UserB = 5002, Rule = 5001, PlanId = 5001;

        [OneTimeSetUp]
        public void Cases()
        {
            Remove();
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) VALUES (@p0, N'JR甲'), (@p1, N'JR乙')", UserA, UserB);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程状态) VALUES (@p0, @p1, 1)", FlowId, Flow);
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p0, @p2, 1, N'受理', 1), (@p1, @p2, 2, N'审核', 2)", Accept, Check, FlowId);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'jr.html')", Flow);
            WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (@p0, N'受理', N'处理'), (@p0, N'审核', N'审核')", Flow);
            // A real table stands as the event's main table, since the statistics read events from
            // the table that the configuration names.
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否删除 int)");
            // The 事件权限 value carries 业务系统, the system name that the overdue box and the undertaker
            // queries pass as sysType.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, N'JR业务', @p1, N'地址', N',业务系统', 1, 1)", EventName, EventTable);
            // One shared insert; the four events differ only in number, state and address. Their
            // states give one 待处理, two 处理中 and one 已处理, the 1/2/1 the statistic test expects.
            string evt = "INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报时间) VALUES (@p0, @p1, @p2, @p3, '2031-03-01')";
            WorkflowData.Execute(evt, "JR-E1", EventName, "处理中", "珠江路1号");
            WorkflowData.Execute(evt, "JR-E2", EventName, "处理中", "珠江路2号");
            WorkflowData.Execute(evt, "JR-E3", EventName, "已处理", "珠江路3号");
            WorkflowData.Execute(evt, "JR-E4", EventName, "待处理", "珠江路4号");
            // Only E1 to E3 get cases; E4 has none, so it can never appear in the overdue box.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 事件名称, 工单编号, 流程名称, 是否结束) VALUES ('JR-E1', @p0, 'JR-C1', @p1, 0), ('JR-E2', @p0, 'JR-C2', @p1, 0), ('JR-E3', @p0, 'JR-C3', @p1, 0)", EventName, Flow);
            // One current step per case, all at 审核; C2 is held by UserB and the other two by
            // UserA.
            string step = "INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志) VALUES (@p0, @p1, @p2, @p3, @p4, '2031-03-01', 0)";
            WorkflowData.Execute(step, 5001001, "JR-C1", FlowId, Check, UserA);
            WorkflowData.Execute(step, 5001002, "JR-C2", FlowId, Check, UserB);
            WorkflowData.Execute(step, 5001003, "JR-C3", FlowId, Check, UserA);
            // Each case's deadline ends at 审核: C1 and C2 are late, C3 is not due yet.
            WorkflowData.Execute("INSERT INTO 工单时限规则配置表 (ID, 流程名称, 规则名称, 结束节点) VALUES (@p0, @p1, N'JR时限', N'审核')", Rule, Flow);
            WorkflowData.Execute("INSERT INTO 工单时限记录表 (工单编号, 规则ID, 开始时间, 预计完成时间, 现状标志) VALUES ('JR-C1', @p0, '2020-01-01', '2020-01-02', 1), ('JR-C2', @p0, '2020-01-01', '2020-01-02', 1), ('JR-C3', @p0, '2020-01-01', '2099-01-02', 1)", Rule);
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM FLOW_USERS WHERE 用户ID IN (@p0, @p1); DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p2; DELETE FROM FLOWNODE WHERE 流程ID = @p2", UserA, UserB, FlowId);
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0; DELETE FROM 工单时限规则配置表 WHERE ID = @p1", Flow, Rule);
            // DROP TABLE IF EXISTS lets the teardown run first, before the table has ever been
            // created.
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EventTable);
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单流程状态表 WHERE 工单编号 LIKE 'JR-C%'; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'JR-C%'; DELETE FROM 工单时限记录表 WHERE 工单编号 LIKE 'JR-C%'", EventName);
            // These are rows of the export and maintenance tests, which insert them and leave the
            // cleanup to this teardown.
            WorkflowData.Execute("DELETE FROM CIV_PATROL_PLAN_POINT WHERE PlanId = @p0; DELETE FROM 设备养护配置表 WHERE 业务名称 = N'JR阀门养护'", PlanId);
            WorkflowData.Execute("DROP TABLE IF EXISTS JR_阀门台账表; DROP TABLE IF EXISTS JR_阀门任务表");
        }

        [Test]
        public void APlansPointsAreExportedWithASheetForEachLayer()
        {
            // Three points, two on the 阀门 layer and one on 消火栓, so the export has two sheets; each
            // Position is x,y.
            WorkflowData.Execute("INSERT INTO CIV_PATROL_PLAN_POINT (PlanId, LayerName, FieldValue, Position, Remark) VALUES (@p0, N'阀门', 'FM-1', '500.5,300.25', N'珠江路口'), (@p0, N'消火栓', 'XH-1', '510,310', N'长江路口'), (@p0, N'阀门', 'FM-2', '520,320', N'淮河路口')", PlanId);
            JToken answer = JsonService.Get(Svc, "PatrolManage/ExportImportData?planID=" + PlanId);
            Assert.That((string)answer["say"]["statusCode"], Is.EqualTo("0000"), answer.ToString());
            // The answer's only value is a site-relative path, and the site root is taken as two
            // levels above the test directory. The leading slash is trimmed because Path.Combine
            // would otherwise treat the path as rooted and drop the root.
            string file = Path.Combine(Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", "..")), ((string)answer["getMe"].Single()).TrimStart('/'));
            using (var stream = File.OpenRead(file))
            {
                var book = new NPOI.XSSF.UserModel.XSSFWorkbook(stream);
                var sheets = Enumerable.Range(0, book.NumberOfSheets).Select(book.GetSheetAt).ToList();
                Assert.That(sheets.Select(s => s.SheetName).OrderBy(n => n), Is.EqualTo(new[] { "消火栓", "阀门" }));
                var valves = sheets.Single(s => s.SheetName == "阀门");
                // LastRowNum is the index of the last row, so the count needs +1. Missing rows
                // come back null and are skipped, and cells are joined with | so whole rows can be
                // compared.
                var rows = Enumerable.Range(valves.FirstRowNum, valves.LastRowNum - valves.FirstRowNum + 1).Select(valves.GetRow).Where(r => r != null)
                    .Select(r => string.Join("|", r.Cells.Select(c => c.ToString()))).ToList();
                // The first valve's row: field value, then x and y split from the position, then
                // remark and layer.
                Assert.That(rows, Does.Contain("FM-1|500.5|300.25|珠江路口|阀门"));
            }
            // A plan id that is not a number answers -0002.
            JToken refused = JsonService.Get(Svc, "PatrolManage/ExportImportData?planID=abc");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("-0002"));
        }

        [Test]
        public void TheEventsOfEachTypeAreCountedByState()
        {
            JToken statistic = JsonService.Get(Svc, "EventManage/GetEventStatistic");
            Assert.That((string)statistic["say"]["statusCode"], Is.EqualTo("0000"), statistic.ToString());
            JToken lists = statistic["getMe"].Single();
            // The statistic returns parallel lists; the event's index in nameList picks out its
            // count in each of the other lists.
            int at = lists["nameList"].Select(n => (string)n).ToList().IndexOf(EventName);
            Assert.That(at, Is.GreaterThanOrEqualTo(0));
            Assert.That((string)lists["waitList"][at] + "/" + (string)lists["nowingList"][at] + "/" + (string)lists["readyList"][at], Is.EqualTo("1/2/1"));
        }

        [Test]
        public void TheOverdueBoxIsNarrowedToAnUndertaker()
        {
            // The query ends with underTakeMan=, so appending an escaped name narrows it. Sorting
            // ascending by case number fixes the order.
            string query = "CaseManage/GetCaseOverdueBoxWithPaging?pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("工单编号") + "&direction=asc&sysType=" + JsonService.Q("业务系统") +
                "&stationName=&eventType=" + JsonService.Q(EventName) + "&businessType=&operType=&station=&eventState=&eventInfo=&dateFrom=&dateTo=&flowName=&flowNodeName=&caseState=&userId=&underTakeMan=";
            JToken all = JsonService.Get(Svc, query);
            // C1 and C2 are past their expected completion, C3 is not, and E4 has no case.
            Assert.That(all["getMe"].Select(c => (string)c["CaseNo"]), Is.EqualTo(new[] { "JR-C1", "JR-C2" }), all.ToString());
            JToken mine = JsonService.Get(Svc, query + JsonService.Q("JR乙"));
            Assert.That(mine["getMe"].Select(c => (string)c["CaseNo"] + ":" + (string)c["UnderTakeMan"]), Is.EqualTo(new[] { "JR-C2:JR乙" }));
            // The total is counted after the narrowing to one undertaker.
            Assert.That((int)mine["totalRcdNum"], Is.EqualTo(1));
            Assert.That(JsonService.Get(Svc, query + JsonService.Q("JR无此人"))["getMe"], Is.Empty);

            // Names of the undertakers holding cases of the system's event types; the check is a
            // superset because other data can add names.
            JToken men = JsonService.Get(Svc, "CaseManage/GetUndertakeMen?sysType=" + JsonService.Q("业务系统"));
            Assert.That(men["getMe"].Select(m => (string)m), Is.SupersetOf(new[] { "JR甲", "JR乙" }));
            JToken none = JsonService.Get(Svc, "CaseManage/GetUndertakeMen?sysType=" + JsonService.Q("JR无此系统"));
            Assert.That((string)none["say"]["statusCode"], Is.EqualTo("1004"), "no event type is in that system");
        }

        [Test]
        public void ABusinesssMaintenanceTasksAreListedByTheirMaintainer()
        {
            // Created by the test and dropped by the teardown.
            WorkflowData.Execute("CREATE TABLE JR_阀门台账表 (ID int IDENTITY(1,1) PRIMARY KEY, 设备名称 nvarchar(50), 区域名称 nvarchar(50), 所属站点 nvarchar(50))");
            WorkflowData.Execute("CREATE TABLE JR_阀门任务表 (ID int IDENTITY(1,1) PRIMARY KEY, 任务编号 varchar(50), 计划ID int, 任务养护人 nvarchar(200), 开始时间 datetime, 结束时间 datetime, 是否存在 int)");
            WorkflowData.Execute("INSERT INTO 设备养护配置表 (业务名称, 设备台账表, 台账显示字段, 设备任务表) VALUES (N'JR阀门养护', 'JR_阀门台账表', N'设备名称', 'JR_阀门任务表')");
            WorkflowData.Execute("INSERT INTO JR_阀门台账表 (设备名称, 区域名称) VALUES (N'阀门1', N'JR一区'), (N'阀门2', N'JR二区')");
            // JR-T1 and JR-T2 fall in the days asked for and have different maintainers; JR-T3
            // starts later, outside those days.
            WorkflowData.Execute("INSERT INTO JR_阀门任务表 (任务编号, 计划ID, 任务养护人, 开始时间, 结束时间, 是否存在) VALUES ('JR-T1', 1, N'JR甲', '2031-06-01', '2031-06-30', 1), ('JR-T2', 2, N'JR乙', '2031-06-05', '2031-06-30', 1), ('JR-T3', 1, N'JR甲', '2031-08-01', '2031-08-30', 1)");
            // string.Format fills {0} with the user id, and sorting by start time fixes the order.
            string query = "EquipmentMaintenance/MaintenanceTask?userID={0}&bizName=" + JsonService.Q("JR阀门养护") + "&dateFrom=2031-06-01&dateTo=2031-06-30&pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("开始时间") + "&direction=asc";
            JToken mine = JsonService.Get(Svc, string.Format(query, UserA));
            // UserA's name matches only JR-T1. Its area is that of the freshly created ledger's
            // first row, the row that its 计划ID 1 names.
            Assert.That(mine["getMe"].Select(t => (string)t["AreaName"] + ":" + (string)t["UserNames"] + ":" + ((string)t["StartTime"]).Substring(0, 10)), Is.EqualTo(new[] { "JR一区:JR甲:2031-06-01" }), mine.ToString());
            // With no user, both tasks in the days asked for are counted.
            Assert.That((int)JsonService.Get(Svc, string.Format(query, ""))["totalRcdNum"], Is.EqualTo(2));
            // A user id that FLOW_USERS does not hold answers 1003.
            Assert.That((string)JsonService.Get(Svc, string.Format(query, 5099))["say"]["statusCode"], Is.EqualTo("1003"), "no such user");
            // A business name with no configuration row answers 1003 too.
            Assert.That((string)JsonService.Get(Svc, string.Format(query, UserA).Replace(JsonService.Q("JR阀门养护"), JsonService.Q("JR无此业务")))["say"]["statusCode"], Is.EqualTo("1003"));
        }
    }
}
