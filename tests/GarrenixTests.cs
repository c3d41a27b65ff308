/*
 * Builds one event type for all tests: its own table, its config row, four events, a field alias
 * and a parent link, and removes everything again after the fixture. The box, unsetting and
 * counting tests read the garrenix service's XML through JsonService and check paging, pinning,
 * deletion, parent links, station filtering and state counts against those four rows. The last
 * test adds a second config row that names the hook library and posts patrol events to the case
 * manager's event report, then reads back what the hooks wrote. Setup first calls Remove, so
 * leftovers of an aborted run cannot make CREATE TABLE fail.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 079_CityServerGARRENIX at rest/services/garrenix.svc: the dispatch box of an event type (its events, paged,
    /// with their summary and whether they hang under a parent event) and its counts by state, on an event type
    /// and events the tests put in; and its hooks (PatrolInterface), which the case manager's event report runs
    /// for the event types whose 事件接口配置 names the part: a reported patrol event gets its code, state,
    /// reporter's ID and the longitude and latitude of its position.
    /// </summary>
    [TestFixture]
    public class GarrenixTests
    {
        const string Svc = "garrenix", EventName = "GX巡查事件", EventTable = "GX_巡查事件表", BizType = "GX业务";

        [OneTimeSetUp]
        public void EventType()
        {
            // Clears any table and rows left by an earlier run before creating them again.
            Remove();
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 varchar(50), 事件状态 varchar(20), 地址 nvarchar(200), " +
                "上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否置顶 int, 是否删除 int)");
            // 摘要字段 names 地址, so each event's summary is its address; 事件权限 names the system that
            // sysType asks for in every query below.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报, 编辑字段集) VALUES (@p0, @p1, @p2, N'地址', N',业务系统', 0, 1, N'地址')", EventName, BizType, EventTable);
            // @p4 fills both report and update time; @p5 is 是否置顶 (pinned) and @p6 is 是否删除
            // (deleted).
            string row = "INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 更新时间, 处理站点, 坐标位置, 是否置顶, 是否删除) VALUES (@p0, @p1, @p2, @p3, N'GX甲', @p4, @p4, N'站点_GX', '100.5,200.5', @p5, @p6)";
            // GX-1 pending, GX-2 in progress and pinned, GX-3 pending, GX-4 pending but deleted;
            // report days rise from the 1st to the 4th.
            WorkflowData.Execute(row, "GX-1", EventName, "待处理", "黄河路1号", new DateTime(2031, 4, 1), 0, 0);
            WorkflowData.Execute(row, "GX-2", EventName, "处理中", "黄河路2号", new DateTime(2031, 4, 2), 1, 0);
            WorkflowData.Execute(row, "GX-3", EventName, "待处理", "黄河路3号", new DateTime(2031, 4, 3), 0, 0);
            WorkflowData.Execute(row, "GX-4", EventName, "待处理", "黄河路4号", new DateTime(2031, 4, 4), 0, 1);
            WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名) VALUES (@p0, N'地址', N'地址')", EventTable);
            // Makes GX-3 the child of a parent event, which the box reports as RelateParentEvent
            // 1.
            WorkflowData.Execute("INSERT INTO 工单事件关联表 (父事件名称, 父事件编号, 子事件名称, 子事件编号) VALUES (N'GX父事件', 'GX-P', @p0, 'GX-3')", EventName);
        }

        [OneTimeTearDown]
        public void Remove()
        {
            // IF EXISTS lets Remove run when setup never created the table.
            WorkflowData.Execute("DROP TABLE IF EXISTS " + EventTable);
            // Also removes the config row the hook test adds.
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 IN (@p0, N'GX巡线上报')", EventName);
            WorkflowData.Execute("DELETE FROM 工单事件关联表 WHERE 子事件名称 = @p0", EventName);
            WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", EventTable);
            WorkflowData.Execute("DELETE FROM CIV_GD_PATROLEVENT WHERE 事件名称 = N'GX巡线上报'");
        }

        /// <summary>The answer of an operation whose contract names no response format: XML, as data contracts write it.</summary>
        static XElement Xml(string operation)
        {
            // The response is disposed once its body has been read.
            using (var response = JsonService.Send(Svc, "GET", operation))
                return XElement.Parse(Site.Read(response));
        }

        static string[] Values(XElement answer, string name)
        {
            // Collects the text of every descendant with that local name, in document order.
            return answer.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToArray();
        }

        static string Value(XElement answer, string name)
        {
            // Single throws unless the name occurs exactly once.
            return Values(answer, name).Single();
        }

        static int Count(XElement states, string status)
        {
            // Finds the one EventItemState whose Status equals the given state and parses its Num;
            // zero or several matches throw.
            return states.Descendants().Where(e => e.Name.LocalName == "EventItemState").Where(e => e.Elements().Single(c => c.Name.LocalName == "Status").Value == status)
                .Select(e => int.Parse(e.Elements().Single(c => c.Name.LocalName == "Num").Value)).Single();
        }

        static string Box(string eventName, string paging)
        {
            // Fixed filters for this business type and system; the paging and sort text goes first
            // and userID is left empty.
            return "EventManage/GetSpecialEventBoxWithPaging?" + paging + "&userID=&businessType=" + JsonService.Q(BizType) + "&eventState=&eventName=" + JsonService.Q(eventName) +
                "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&area=&sysType=" + JsonService.Q("业务系统") + "&timeType=";
        }

        [Test]
        public void AnEventTypesBoxIsPagedWithPinnedEventsFirstAndItsParentLinks()
        {
            XElement page = Xml(Box(EventName, "pageSize=2&pageIndex=1&sortFields=" + JsonService.Q("上报时间") + "&direction=desc"));
            Assert.That(Value(page, "statusCode"), Is.EqualTo("0000"), page.ToString());
            // Of the four rows, GX-4 is deleted, so three are counted.
            Assert.That(Value(page, "totalRcdNum"), Is.EqualTo("3"), "the deleted event is left out");
            // Pinned GX-2 leads; the rest follow newest first, so GX-3 (April 3) precedes GX-1 and
            // fills the second slot of the page.
            Assert.That(Values(page, "EventCode"), Is.EqualTo(new[] { "GX-2", "GX-3" }), "the pinned one first");
            Assert.That(Values(page, "Summary")[0], Is.EqualTo("黄河路2号"));
            // GX-2 has no parent link, so 0; GX-3 has the link row, so 1.
            Assert.That(Values(page, "RelateParentEvent"), Is.EqualTo(new[] { "0", "1" }));

            XElement refused = Xml(Box("", "pageSize=2&pageIndex=1&sortFields=ID&direction=desc"));
            // An empty event name is refused with EX1001.
            Assert.That(Value(refused, "statusCode"), Is.EqualTo("EX1001"), "an event type is needed");
        }

        [Test]
        public void AUserWithoutStationsSeesNoEvents()
        {
            // Swaps the empty userID for 7909, which no station of these events belongs to, so the
            // page is empty.
            XElement page = Xml(Box(EventName, "pageSize=10&pageIndex=1&sortFields=" + JsonService.Q("上报时间") + "&direction=desc").Replace("&userID=&", "&userID=7909&"));
            Assert.That(Value(page, "statusCode"), Is.EqualTo("0000"), page.ToString());
            Assert.That(Values(page, "EventCode"), Is.Empty, page.ToString());
        }

        [Test]
        public void TheBoxsEventsAreCountedByState()
        {
            string query = "EventManage/GetSpecialEventBoxStateNum?userID=&businessType=" + JsonService.Q(BizType) + "&eventState=&eventName=" + JsonService.Q(EventName) +
                "&eventInfo=&reportDepart=&reporter=&dateFrom=&dateTo=&sysType=" + JsonService.Q("业务系统") + "&excludeStates={0}&area=&timeType=";
            XElement states = Xml(string.Format(query, ""));
            // GX-1 and GX-3 are pending; GX-4 is too but is deleted.
            Assert.That(Count(states, "待处理"), Is.EqualTo(2));
            Assert.That(Count(states, "全部"), Is.EqualTo(3));
            // Excluding 待处理 leaves only GX-2 in the total.
            Assert.That(Count(Xml(string.Format(query, JsonService.Q("待处理"))), "全部"), Is.EqualTo(1));
        }

        [Test]
        public void AReportedPatrolEventIsCompletedByTheHooks()
        {
            // Makes sure user A exists before it is named as the reporter.
            WorkflowData.EnsureUsers();
            // Naming the library in 事件接口配置 is what makes the event report run the hooks for this
            // event type.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否发起, 是否上报, 事件接口配置) VALUES (N'GX巡线上报', @p0, 'CIV_GD_PATROLEVENT', N'POSITION', N',业务系统', 0, 1, 'CityServer.GARRENIX.dll')", BizType);
            // The position is a {0} placeholder filled by Replace, since string.Format would choke
            // on the JSON braces.
            string body = "{\"BizCode\":\"GX\",\"EventName\":\"GX巡线上报\",\"TableName\":\"CIV_GD_PATROLEVENT\",\"DataParam\":{\"caseInfo\":{\"UserID\":" + WorkflowData.UserA + "}," +
                "\"flowNodeMeta\":{\"Values\":[{\"FieldName\":\"REPORTERNAME\",\"FieldValue\":\"测试甲\"},{\"FieldName\":\"POSITION\",\"FieldValue\":\"{0}\"}]}}}";
            JObject done = JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData", body.Replace("{0}", "500000,3500000")));
            Assert.That((string)done["errMsg"], Is.Empty, done.ToString());
            // Joins state, reporter ID, 坐标位置 and whether EVENTCODE equals 事件编号 into one text,
            // where that comparison gives 1 when they match.
            var row = WorkflowData.Scalar("SELECT EVENTSTATE || '|' || REPORTERID || '|' || 坐标位置 || '|' || (EVENTCODE = 事件编号) FROM CIV_GD_PATROLEVENT WHERE POSITION = '500000,3500000'");
            Assert.That(row, Is.EqualTo("未处理|" + WorkflowData.UserA + "|500000,3500000|1"), "待处理 is the tree's 未处理");
            double lon = Convert.ToDouble(WorkflowData.Scalar("SELECT 经度 FROM CIV_GD_PATROLEVENT WHERE POSITION = '500000,3500000'"));
            double lat = Convert.ToDouble(WorkflowData.Scalar("SELECT 纬度 FROM CIV_GD_PATROLEVENT WHERE POSITION = '500000,3500000'"));
            // The columns are compared as stored: 经度 against 31.6 and 纬度 against 120.0, each
            // within 0.05.
            Assert.That(lon, Is.EqualTo(31.6).Within(0.05), "the Gauss plane's northing of meridian 120");
            Assert.That(lat, Is.EqualTo(120.0).Within(0.05));

            // An empty position is still accepted with an empty errMsg.
            JObject noPosition = JObject.Parse(Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostEventData", body.Replace("{0}", "")));
            Assert.That((string)noPosition["errMsg"], Is.Empty, noPosition.ToString());
            // Exactly one such row with no 经度 is expected: the event reported without a position.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM CIV_GD_PATROLEVENT WHERE 事件名称 = N'GX巡线上报' AND 经度 IS NULL AND EVENTSTATE = N'未处理'"), Is.EqualTo(1), "no position, no longitude");
        }
    }
}
