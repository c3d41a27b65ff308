/*
 * NUnit tests drive the data-collection REST service through Site.Get and Site.Post, and check the
 * database through Execute, Scalar and Count. A one-time setup registers one event type with its
 * own event and case tables, its flow configuration and three field configurations. Teardown drops
 * those tables and their 2005 copies and deletes the configuration rows; setup runs teardown
 * first. Each test seeds rows dated in a past year, calls an archive endpoint, then asserts both
 * the row moves between current and year-suffixed tables and the JSON that the read endpoints
 * return.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 015_CityServerDataCollection at rest/services/datacollection.svc: the archive of a past year's patrol traces,
    /// task points and finished events (with their work orders, flow states, history and steps) into tables named
    /// after the table and the year, the archive records, and the reading of an archived year's events and cases.
    /// The event type DC归档事件 (DC_事件表, its work orders in DC_工单表 on the flow configuration DC归档流程, its
    /// steps on WorkflowData's 测试流程) is this fixture's, in years no other fixture uses (2002, 2005).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class DataCollectionTests
    {
        /// <summary>
        /// Every request path is appended to this prefix, so the tests name only the operation and
        /// its query string.
        /// </summary>
        private const string Service = "/rest/services/datacollection.svc/";
        private const string EventName = "DC归档事件", EventTable = "DC_事件表", CaseTable = "DC_工单表", FlowConfig = "DC归档流程";

        /// <summary>
        /// Escapes a value for a query string, so the Chinese names and other non-ASCII values
        /// reach the service intact.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Parses the response body as a JToken rather than a JObject, because some endpoints
        /// return an array or a plain string.
        /// </summary>
        private static JToken Get(string path)
        {
            return JToken.Parse(Site.Get(Service + path));
        }

        /// <summary>
        /// Turns the first column of the first row into an int. It is also used for MAX(ID), not
        /// only for COUNT.
        /// </summary>
        private static int Count(string sql, params object[] values)
        {
            return Convert.ToInt32(Scalar(sql, values));
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            // Clearing first removes leftovers of an aborted earlier run. Without it, the CREATE
            // TABLE statements below would fail on tables that already exist.
            RemoveConfiguration();
            EnsureFlow();
            Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 坐标位置 varchar(100), 是否删除 int, 更新状态 nvarchar(50), 更新时间 datetime)");
            Execute("CREATE TABLE " + CaseTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 工单编号 varchar(50), 处理意见 nvarchar(200))");
            // 摘要字段 is 地址, so an event's Summary in the overview is its address. The test asserts
            // this as 长江路1号.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报) VALUES (@p0, N'DC维修', @p1, N'地址', N',业务系统', 0, 1)", EventName, EventTable);
            // Links the event type to its flow configuration; GetEventBoxType later returns this
            // flow name.
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", EventName, FlowConfig);
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (@p0, N'受理', N'处理', @p1, N'处理意见')", FlowConfig, CaseTable);
            // Each triple is table, field and alias. The case table gets only 处理意见, so that is the
            // first value of its form in the archived-forms read.
            foreach (var field in new[] { new[] { EventTable, "事件编号", "编号" }, new[] { EventTable, "地址", "事发地址" }, new[] { CaseTable, "处理意见", "处理意见" } })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p2, N'基本信息', N'文本', N'文本框', 0, '', 1, 1)",
                    field[0], field[1], field[2]);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            // The 2005 copies are the tables that archiving creates, so they are dropped along
            // with the field configuration rows keyed by each table name.
            foreach (string table in new[] { EventTable, CaseTable, EventTable + "2005", CaseTable + "2005" })
            {
                Execute("DROP TABLE IF EXISTS " + table);
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
            }
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", EventName);
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", FlowConfig);
            // Removes the archive records saved under the archivist name used in
            // ArchivesAreRecordedAndListed.
            Execute("DELETE FROM 数据归档操作记录表 WHERE 归档人 = N'DC归档员'");
        }

        /// <summary>
        /// A finished event of 2005 (a case of two steps, 受理 by 测试甲 then 审核 by 测试乙, its form and history) and one still
        /// waiting, archived; then read from the archive: overview, detail, flow log, forms, steps, flow map, metadata, export.
        /// </summary>
        [Test]
        public void AYearsFinishedEventsAreArchivedAndReadFromTheArchive()
        {
            // An eight-hex-digit suffix keeps the event code unique per run. The case number and
            // the waiting event's code derive from it as code-C and code-W.
            string code = "DC-" + Guid.NewGuid().ToString("N").Substring(0, 8), caseNo = code + "-C", waiting = code + "-W";
            // The step IDs fall between 880000 and 889999. The second step is step + 1, and its
            // PRESTEP points back to step; the first step's PRESTEP is 0.
            int step = 880000 + new Random().Next(10000);
            Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报人部门, 上报时间, 处理站点, 是否删除) VALUES (@p0, @p1, N'已处理', N'长江路1号', N'测试甲', N'维修部', '2005-03-01 09:00:00', N'一站', 0)", code, EventName);
            Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 是否删除) VALUES (@p0, @p1, N'待处理', N'黄河路2号', N'测试乙', '2005-06-01 09:00:00', 0)", waiting, EventName);
            Execute("INSERT INTO " + CaseTable + " (工单编号, 处理意见) VALUES (@p0, N'已修复')", caseNo);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, N'测试流程', '2005-03-01 10:00:00', 1)", code, caseNo, EventName);
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 案件名称, 流程ID, 开始时间) VALUES (@p0, N'DC工单', @p1, '2005-03-01 10:00:00')", caseNo, FlowId);
            string land = "INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 办结时间, 承办意见, 移交方向, PRESTEP, 流水号, 已办事件) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 1, @p8, 0, '1')";
            Execute(land, step, caseNo, FlowId, StartActivity, UserA, new DateTime(2005, 3, 1, 10, 0, 0), new DateTime(2005, 3, 1, 11, 0, 0), "受理完成", 0);
            Execute(land, step + 1, caseNo, FlowId, CheckActivity, UserB, new DateTime(2005, 3, 1, 11, 0, 0), new DateTime(2005, 3, 2, 9, 0, 0), "审核通过", step);
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作人部门, 操作时间, 移交方向) VALUES (@p0, N'审核', N'测试乙', N'审核部', '2005-03-02 09:00:00', 1)", caseNo);

            // Archives 2005 for this event type only, which is what moves the rows seeded above.
            JObject archived = (JObject)Get("CaseFlowDataCollection?year=2005&eventName=" + Q(EventName));
            Assert.That((string)archived["statusCode"], Is.EqualTo("0000"), archived.ToString());
            Assert.That(Count("SELECT COUNT(*) FROM " + EventTable + " WHERE 事件编号 = @p0", code), Is.EqualTo(0), "the finished event leaves the current table");
            Assert.That(Count("SELECT COUNT(*) FROM " + EventTable + " WHERE 事件编号 = @p0", waiting), Is.EqualTo(1), "an event still waiting stays");
            // The key column depends on the table. Example: DC_事件表2005 and 工单流程状态表2005 match on
            // 事件编号 = code. LANDFLOWGLOB2005 and FLOW_CASEINFO2005 match on 案件编号 = caseNo.
            // DC_工单表2005 and 工单历史操作记录表2005 match on 工单编号 = caseNo.
            foreach (string table in new[] { EventTable + "2005", CaseTable + "2005", "工单流程状态表2005", "LANDFLOWGLOB2005", "FLOW_CASEINFO2005", "工单历史操作记录表2005" })
                Assert.That(Count("SELECT COUNT(*) FROM " + table + " WHERE " + (table.StartsWith(EventTable) || table.StartsWith("工单流程") ? "事件编号" : table.StartsWith("LANDFLOW") || table.StartsWith("FLOW_") ? "案件编号" : "工单编号") + " = @p0",
                    table.StartsWith(EventTable) || table.StartsWith("工单流程") ? code : caseNo), Is.GreaterThan(0), table);
            Assert.That(Count("SELECT COUNT(*) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0));

            // Reads of the archive need a year; here it comes from the date range, which lies
            // wholly inside 2005.
            string filters = "&eventName=" + Q(EventName) + "&dateFrom=2005-01-01&dateTo=2005-12-31";
            JObject overview = (JObject)Get("EventManage/GetEventOverviewWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=desc" + filters);
            // Exactly one record, because the waiting event stayed in the current table.
            Assert.That((int)overview["totalRcdNum"], Is.EqualTo(1), overview.ToString());
            JToken item = overview["getMe"][0];
            // IsRelatedCase is 1 because a flow state row ties the event to caseNo.
            Assert.That((string)item["EventCode"] + " " + (string)item["Summary"] + " " + (int)item["IsRelatedCase"], Is.EqualTo(code + " 长江路1号 1"));
            Assert.That((string)Get("EventManage/GetEventOverviewWithPaging?pageSize=10&pageIndex=1&sortFields=ID&eventName=" + Q(EventName))["say"]["statusCode"], Is.EqualTo("1001"), "no year to read");

            // Detail reflects the latest step, 审核 by 测试乙, while EventState comes from the archived
            // event row.
            JToken detail = Get("EventManage/GetCurCaseDetailInfo?sysType=&eventCode=&caseNo=" + caseNo + "&year=2005")["getMe"][0];
            Assert.That((string)detail["ActiveName"] + " " + (string)detail["UnderTakeMan"] + " " + (string)detail["Opinion"] + " " + (string)detail["EventState"], Is.EqualTo("审核 测试乙 审核通过 已处理"));
            // The same case number asked for 2004 gives 1004, because nothing was archived for
            // that year.
            Assert.That((string)Get("EventManage/GetCurCaseDetailInfo?sysType=&eventCode=&caseNo=" + caseNo + "&year=2004")["say"]["statusCode"], Is.EqualTo("1004"));

            // Single asserts that exactly one flow log entry exists, matching the one 工单流程状态表 row
            // seeded for code.
            JToken log = Get("GetEventFlowLog?eventCode=" + code + "&year=2005")["getMe"].Single();
            Assert.That((string)log["FlowName"] + " " + (string)log["CreateName"] + " " + (string)log["CaseNo"], Is.EqualTo("测试流程 测试甲 " + caseNo));

            // reportTime falls in 2005. The tables come back in the order event table first, then
            // case table.
            JToken forms = Get("WorkFlow/GetFlowTableInfo?eventCode=" + code + "&caseNo=" + caseNo + "&flowName=" + Q(FlowConfig) + "&nodeName=" + Q("审核") + "&reportTime=2005-03-01")["getMe"][0];
            Assert.That(forms["TableMetaDatas"].Select(t => (string)t["TableName"]), Is.EqualTo(new[] { EventTable, CaseTable }));
            Assert.That((string)forms["TableMetaDatas"][1]["FlowNodeMeta"]["Values"][0]["FieldValue"], Is.EqualTo("已修复"));
            Assert.That((string)forms["TableMetaDatas"][0]["FlowNodeMeta"]["Values"].First(v => (string)v["FieldName"] == "地址")["FieldValue"], Is.EqualTo("长江路1号"));
            // Empty flowName and nodeName give 2001 instead of forms.
            Assert.That((string)Get("WorkFlow/GetFlowTableInfo?eventCode=" + code + "&caseNo=" + caseNo + "&flowName=&nodeName=&reportTime=2005-03-01")["say"]["statusCode"], Is.EqualTo("2001"));

            // DataList[0] is itself a JSON string, so it is parsed a second time to get the step
            // rows.
            JArray steps = JArray.Parse((string)Get("FetchCaseProcedure?caseNo=" + caseNo + "&year=2005")["DataList"][0]);
            Assert.That(steps.Select(s => (string)s["步骤名称"] + ":" + (string)s["承办人"]), Is.EqualTo(new[] { "受理:测试甲", "审核:测试乙" }));

            JToken map = Get("CaseBox/GetFlowMapDataForCaseNoWithBranch?year=2005&caseNo=" + caseNo + "&userId=&isAll=")["getMe"][0];
            Assert.That(map["nodes"].Select(n => (string)n["nodeName"]), Is.EqualTo(new[] { "事件上报", "受理", "审核" }), "the report node first: the event was not started by its flow");
            // Node 2 is 审核: it follows 受理, and its handler is 测试乙 (UserB in the seeded step).
            Assert.That((string)map["nodes"][2]["preFlowNode"] + " " + (string)map["nodes"][2]["userNameMan"], Is.EqualTo("受理 测试乙"));
            Assert.That((int)map["routes"][1]["start"], Is.EqualTo(1), "审核 came from 受理 (node 1)");
            // An unknown case number gives 4001 instead of a map.
            Assert.That((string)Get("CaseBox/GetFlowMapDataForCaseNoWithBranch?year=2005&caseNo=DC-none&userId=&isAll=")["say"]["statusCode"], Is.EqualTo("4001"));

            // The anonymous type takes its property names from the projected EventName and the
            // named members, so the posted JSON has EventName, EventCode and ReportTime.
            var eventItem = new { EventName, EventCode = code, ReportTime = "2005-03-01 09:00:00" };
            JObject meta = JObject.Parse(Site.Post(Service + "GetEventMetaData?userID=0", JsonConvert.SerializeObject(eventItem)));
            Assert.That((string)meta["getMe"][0]["EventInfo"]["Values"].First(v => (string)v["FieldName"] == "地址")["FieldValue"], Is.EqualTo("长江路1号"), meta.ToString());
            // The same event posted with a 2006 report time gives 2002, since that year has no
            // archive.
            meta = JObject.Parse(Site.Post(Service + "GetEventMetaData?userID=0", JsonConvert.SerializeObject(new { EventName, EventCode = code, ReportTime = "2006-03-01" })));
            Assert.That((string)meta["say"]["statusCode"], Is.EqualTo("2002"), "2006 is not archived");

            JObject export = (JObject)Get("EventManage/ExportEventOverviewInfo?year=2005&sortFields=&direction=&userID=&sysType=&station=&businessType=&eventState=&eventName=" + Q(EventName) + "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=");
            // The export answers with a file name, which may end in either Excel extension.
            Assert.That((string)export["getMe"][0], Does.EndWith(".xls").Or.EndWith(".xlsx"), export.ToString());
            // The current year with no filters gives 1001.
            Assert.That((string)Get("EventManage/ExportEventOverviewInfo?year=" + DateTime.Now.Year + "&sortFields=&direction=&userID=&sysType=&station=&businessType=&eventState=&eventName=&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=")["say"]["statusCode"], Is.EqualTo("1001"));

            Assert.That((string)Get("EventManage/GetEventBoxType?eventName=" + Q(EventName))["getMe"].Single()["flowName"], Is.EqualTo(FlowConfig));
        }

        [Test]
        public void OnlyPastYearsAndConfiguredEventsAreArchived()
        {
            // The current year is refused with 1009, before any row is touched.
            JObject current = (JObject)Get("CaseFlowDataCollection?year=" + DateTime.Now.Year + "&eventName=" + Q(EventName));
            Assert.That((string)current["statusCode"], Is.EqualTo("1009"));
            // An event name with no configuration gives 1002 even for a past year.
            JObject unknown = (JObject)Get("CaseFlowDataCollection?year=2005&eventName=" + Q("DC无此事件"));
            Assert.That((string)unknown["statusCode"], Is.EqualTo("1002"));
        }

        /// <summary>The archive records: one saved, listed by its archivist, and the archivists; and an event type's years.</summary>
        [Test]
        public void ArchivesAreRecordedAndListed()
        {
            // A 2003 event gives the type a year of data, which GetEventDataCollection later lists
            // in timeList.
            Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 上报时间, 是否删除) VALUES ('DC-Y', @p0, N'待处理', '2003-05-01', 0)", EventName);
            // Only the archive record is saved here; nothing is moved. archivedTime 2003 is what
            // isArchived later reports.
            JObject saved = (JObject)Get("SaveOperationDataCollection?operateMan=" + Q("DC归档员") + "&archivedData=" + Q(EventName) + "&archivedTime=2003&remark=" + Q("归档成功"));
            Assert.That((string)saved["statusCode"], Is.EqualTo("0000"), saved.ToString());
            JToken record = Get("GetCollectionList?dateFrom=&dateTo=&pageSize=10&pageIndex=1&sortFields=ID&direction=desc&archivedMan=" + Q("DC归档员") + "&info=")["getMe"].Single();
            Assert.That((string)record["archivedName"] + " " + (string)record["archivedTime"], Is.EqualTo(EventName + " 2003"));
            // GetPersonCollection answers with archivist names as one comma-separated string.
            Assert.That(((string)Get("GetPersonCollection")["info"]).Split(','), Does.Contain("DC归档员"));
            Assert.That(Get("GetCollectionList?dateFrom=&dateTo=&pageSize=10&pageIndex=1&sortFields=ID&direction=desc&archivedMan=" + Q("DC无此人") + "&info=")["getMe"], Is.Empty);

            JToken years = Get("GetEventDataCollection?eventName=" + Q(EventName))["getMe"].Single();
            Assert.That(((string)years["timeList"]).Split(','), Does.Contain("2003"));
            // isArchived echoes the year of the saved record, not a year of data.
            Assert.That((string)years["isArchived"], Is.EqualTo("2003"));
        }

        /// <summary>A past year's patrol traces and the points of its tasks ended over a month ago move to the year's tables.</summary>
        [Test]
        public void APastYearsPatrolTracesAndTaskPointsAreArchived()
        {
            Execute("INSERT INTO PATROLHISTORY (PATROLERID, PATROLTIME, TRACEDISTANCE) VALUES (95015, '2002-04-01 08:00:00', 12.5)");
            Execute("INSERT INTO CIV_TRACE_HISTORY (UserID, ReportTime, X, Y) VALUES (95015, '2002-04-01 08:00:00', 1, 2)");
            // Success is an empty body, while a refused year returns a message.
            Assert.That((string)Get("PatrolTraceDataCollection?year=2002"), Is.Empty);
            Assert.That(Count("SELECT COUNT(*) FROM PATROLHISTORY2002 WHERE PATROLERID = 95015") + Count("SELECT COUNT(*) FROM CIV_TRACE_HISTORY2002 WHERE UserID = 95015"), Is.EqualTo(2));
            Assert.That(Count("SELECT COUNT(*) FROM PATROLHISTORY WHERE PATROLERID = 95015"), Is.EqualTo(0));

            Execute("INSERT INTO CIV_PATROL_TASK (Name, CreateTime, StartTime, EndTime) VALUES (N'DC任务', '2002-02-01', '2002-02-01', '2002-02-02')");
            // The identity value of the task just inserted is read back as the highest ID with
            // this name.
            int task = Count("SELECT MAX(ID) FROM CIV_PATROL_TASK WHERE Name = N'DC任务'");
            Execute("INSERT INTO CIV_PATROL_TASK_POINT (TaskID, LayerName, FieldValue) VALUES (@p0, N'阀门', 'V1')", task);
            Assert.That((string)Get("PatrolTaskPointDataCollection?year=2002"), Is.Empty);
            Assert.That(Count("SELECT COUNT(*) FROM CIV_PATROL_TASK_POINT2002 WHERE TaskID = @p0", task), Is.EqualTo(1));
            // The task stays in CIV_PATROL_TASK but is marked with collection = '1', while its
            // points move.
            Assert.That(Count("SELECT COUNT(*) FROM CIV_PATROL_TASK WHERE ID = @p0 AND collection = '1'", task), Is.EqualTo(1));

            // The current year is refused with a message, and nothing is moved.
            Assert.That((string)Get("PatrolTraceDataCollection?year=" + DateTime.Now.Year), Is.EqualTo("请归档历史年份的数据"));
        }
    }
}
