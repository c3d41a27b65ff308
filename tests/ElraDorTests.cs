/*
 * Tests the elrador route planning and event overview endpoints. The route test saves two lines,
 * lists them by status and executor, appends walked paths to one line, deletes that line and
 * checks the refusals; the other line is left in place. The overview test builds two event tables
 * through EventType and fills them with Execute. It then queries the paged overview and the
 * per-state counts with one filter string. RemoveEventTypes clears its configuration and tables
 * before and after the test.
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
    /// 035_CityServerElraDor at rest/services/elrador.svc: the planned patrol routes (线路规划记录表) and
    /// the event overview of the event types this fixture configures (business type ED巡线, and the
    /// reported events 事件上报 looked up by the caller's phone).
    /// </summary>
    [TestFixture]
    public class ElraDorTests
    {
        private const string Service = "/rest/services/elrador.svc/";
        private const string BizType = "ED巡线", EventName = "ED巡线事件", EventTable = "ED_事件表", PhoneTable = "ED_上报表";

        /// <summary>
        /// Escapes a value for the query string. This covers the Chinese names and the comma in a
        /// list of business types.
        /// </summary>
        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Parses the answer as a JSON object, so it fits only paths that answer an object.
        /// </summary>
        private static JObject Get(string path)
        {
            return JObject.Parse(Site.Get(Service + path));
        }

        [Test]
        public void ARouteIsPlannedListedWalkedAndDeletedAndABadRecordIsRefused()
        {
            // A random suffix makes the name unique, so searchInfo=name returns only this run's
            // two lines.
            string name = "ED线路" + Guid.NewGuid().ToString("N").Substring(0, 6);
            foreach (string executor in new[] { "巡线甲", "巡线乙" })
            {
                // Each line is named name plus its executor. The path is a JSON string carried
                // inside the JSON body.
                var line = new { name = name + executor, creater = "班长", createId = "7", executor, executorId = "8", path = "{\"paths\":[[0,0],[1,1]]}" };
                JObject saved = JObject.Parse(Site.Post(Service + "LineOper/SaveData", JsonConvert.SerializeObject(line)));
                Assert.That((string)saved["statusCode"], Is.EqualTo("0000"), saved.ToString());
            }
            // {0} takes the status and {1} the executor, and each is left empty when not
            // filtering. searchInfo keeps every listing here to this run's lines.
            string list = "LineOper/GetDataList?status={0}&searchInfo=" + Q(name) + "&time=&pageIndex=1&pageSize=10&sortFields=ID&isDesc=1&dateFrom=&dateTo=&creater=&executor={1}";
            JObject planned = Get(string.Format(list, Q("待执行"), ""));
            Assert.That((int)planned["totalRcdNum"], Is.EqualTo(2));
            // Sorted by ID descending, the line saved later, for 巡线乙, comes first.
            Assert.That(planned["getMe"].Select(l => (string)l["executor"]), Is.EqualTo(new[] { "巡线乙", "巡线甲" }), "newest first");
            JToken mine = Get(string.Format(list, "", Q("巡线甲")))["getMe"].Single();
            Assert.That((string)mine["creater"] + " " + (string)mine["status"] + " " + (string)mine["path"], Is.EqualTo("班长 待执行 {\"paths\":[[0,0],[1,1]]}"));
            int id = (int)mine["id"];

            // The path string is serialized once more, so the body is a JSON string literal that
            // holds the path JSON.
            Func<string, JObject> append = path => JObject.Parse(Site.Post(Service + "LineOper/" + id + "/AppendPath", JsonConvert.SerializeObject(path)));
            Assert.That((string)append("{\"paths\":[[2,2],[3,3]]}")["getMe"][0]["newPath"], Is.EqualTo("{\"paths\":[[2,2],[3,3]]}"));
            JToken walked = append("{\"paths\":[[4,4]]}")["getMe"][0];
            // The second call returns the first append's points followed by the new one. The
            // planned path [[0,0],[1,1]] is not part of newPath.
            Assert.That((string)walked["newPath"], Is.EqualTo("{\"paths\":[[2,2],[3,3],[4,4]]}"), "the points walked join those walked before");
            // Once a walked path has been appended, the line is listed under 已执行.
            Assert.That(Get(string.Format(list, Q("已执行"), "")).SelectToken("getMe[0].id").Value<int>(), Is.EqualTo(id));

            // A non-numeric id is refused with 1001 under say. An unknown id gets its own errMsg.
            JObject refused = JObject.Parse(Site.Post(Service + "LineOper/abc/AppendPath", JsonConvert.SerializeObject("{\"paths\":[[5,5]]}")));
            Assert.That((string)refused["say"]["statusCode"] + (string)refused["say"]["errMsg"], Is.EqualTo("1001参数有误"));
            Assert.That((string)JObject.Parse(Site.Post(Service + "LineOper/999999/AppendPath", JsonConvert.SerializeObject("{\"paths\":[[5,5]]}")))["say"]["errMsg"], Is.EqualTo("未查询到相应的路线规划记录"));

            // A successful delete answers an empty string. The search then finds only the 巡线乙
            // line.
            Assert.That(JToken.Parse(Site.Get(Service + "LineOper/DeleteLine?id=" + id)).ToString(), Is.Empty);
            Assert.That((int)Get(string.Format(list, "", ""))["totalRcdNum"], Is.EqualTo(1));
            // A failed delete answers its message as a bare JSON string, which is why it is parsed
            // as a JToken.
            Assert.That((string)JToken.Parse(Site.Get(Service + "LineOper/DeleteLine?id=999999")), Is.EqualTo("删除失败，请联系管理员！"));
        }

        /// <summary>
        /// Recreates the table and registers it as an event type of BizType. phoneColumn is spliced
        /// in just before the closing bracket, so it must be empty or start with a comma.
        /// </summary>
        private static void EventType(string eventName, string table, string phoneColumn)
        {
            Execute("DROP TABLE IF EXISTS " + table);
            Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 地址 nvarchar(200), 上报人名称 nvarchar(50), " +
                "上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 上报站点 nvarchar(50), 处理站点 nvarchar(50), 更新状态 nvarchar(50), 坐标位置 varchar(100), 是否置顶 int, 是否删除 int" + phoneColumn + ")");
            // 摘要字段 makes 地址 the summary. 事件权限 carries the 业务系统 that the requests pass as sysType.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, @p2, N'地址', N',业务系统', 1, 1)", eventName, BizType, table);
            // The field row gives 地址 the alias 事发地址, which shows up in SummaryDetail as
            // 事发地址：长江路1号.
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, N'地址', N'事发地址', N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", table);
        }

        /// <summary>
        /// Deletes the configuration rows by BizType, then each table's field rows and the table
        /// itself. Deleting by value and DROP TABLE IF EXISTS do nothing when there is nothing to
        /// remove, so it can run both before and after the test.
        /// </summary>
        private static void RemoveEventTypes()
        {
            Execute("DELETE FROM 工单事件配置表 WHERE 业务类型 = @p0", BizType);
            foreach (string table in new[] { EventTable, PhoneTable })
            {
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", table);
                Execute("DROP TABLE IF EXISTS " + table);
            }
        }

        [Test]
        public void TheEventOverviewListsAndCountsTheTypesEventsAndFindsTheReportsOfAPhone()
        {
            RemoveEventTypes();
            try
            {
                EventType(EventName, EventTable, "");
                EventType("事件上报", PhoneTable, ", 用户电话 varchar(20)");
                // {0} takes the table. {1} and {2} add the phone column and its value @p6 for the
                // reporting table. @p4 fills both times, and @p5 is 是否删除.
                string insert = "INSERT INTO {0} (事件编号, 事件名称, 事件状态, 地址, 上报人名称, 上报时间, 更新时间, 处理站点, 是否删除{1}) VALUES (@p0, @p1, @p2, @p3, N'巡线员', @p4, @p4, N'一站', @p5{2})";
                Execute(string.Format(insert, EventTable, "", ""), "ED-1", EventName, "待处理", "长江路1号", new DateTime(2031, 4, 1), 0);
                Execute(string.Format(insert, EventTable, "", ""), "ED-2", EventName, "处理中", "黄河路2号", new DateTime(2031, 4, 2), 0);
                // ED-3 is marked deleted, so it must stay out of both the lists and the counts.
                Execute(string.Format(insert, EventTable, "", ""), "ED-3", EventName, "待处理", "汉江路3号", new DateTime(2031, 4, 3), 1);
                // The two phones differ in their last digits, so the filter 3502 matches ED-P2
                // only.
                Execute(string.Format(insert, PhoneTable, ", 用户电话", ", @p6"), "ED-P1", "事件上报", "待处理", "珠江路4号", new DateTime(2031, 4, 4), 0, "13800003501");
                Execute(string.Format(insert, PhoneTable, ", 用户电话", ", @p6"), "ED-P2", "事件上报", "待处理", "湘江路5号", new DateTime(2031, 4, 5), 0, "13800003502");
                // {0} takes the event state, {1} the text searched in the summary and {2} the
                // phone. The string starts with & so that it can follow the overview's paging
                // parameters.
                string filter = "&userID=&station=&businessType=" + Q(BizType) + "&eventState={0}&eventName=&eventInfo={1}&reportDepart=&reporter=&dateFrom=&dateTo=&sameStation=&sysType=" + Q("业务系统") + "&phone={2}";
                string overview = "EventManage/GetEventOverviewWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc" + filter;

                JObject all = Get(string.Format(overview, "", "", ""));
                Assert.That((string)all["say"]["statusCode"], Is.EqualTo("0000"), all.ToString());
                // Descending by 上报时间 gives April 5, 4, 2 and 1, with the deleted ED-3 left out.
                Assert.That(all["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "ED-P2", "ED-P1", "ED-2", "ED-1" }), "the deleted one left out");
                Assert.That((int)all["totalRcdNum"], Is.EqualTo(4));
                JToken first = all["getMe"].Single(e => (string)e["EventCode"] == "ED-1");
                Assert.That((string)first["Summary"] + " " + (string)first["SummaryDetail"], Is.EqualTo("长江路1号 事发地址：长江路1号"));
                Assert.That(Get(string.Format(overview, Q("处理中"), "", ""))["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "ED-2" }));
                Assert.That(Get(string.Format(overview, "", Q("黄河"), ""))["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "ED-2" }), "the text found in the summary");
                Assert.That(Get(string.Format(overview, "", "", "3502"))["getMe"].Select(e => (string)e["EventCode"]), Is.EqualTo(new[] { "ED-P2" }), "a phone looks among the reported events");

                // The state count takes only the filter, so its leading & is trimmed to start the
                // query.
                JObject states = Get("EventManage/GetEventOverviewStateNum?" + string.Format(filter, "", "", "").TrimStart('&'));
                Assert.That((string)states["say"]["statusCode"], Is.EqualTo("0000"), states.ToString());
                var counts = states["getMe"].ToDictionary(s => (string)s["Status"], s => (int)s["Num"]);
                // 待处理 counts ED-1, ED-P1 and ED-P2 but not the deleted ED-3. 处理中 counts ED-2.
                Assert.That(counts["待处理"] + "/" + counts["处理中"], Is.EqualTo("3/1"));

                // An unknown type listed next to a known one still yields the four events.
                Assert.That((int)Get(string.Format(overview.Replace(Q(BizType), Q(BizType + ",ED无此业务")), "", "", ""))["totalRcdNum"], Is.EqualTo(4), "several business types");

                // Only a list made up entirely of unknown types is refused, with 1003.
                JObject refused = Get(string.Format(overview.Replace(Q(BizType), Q("ED无此业务")), "", "", ""));
                Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1003"));
            }
            finally
            {
                RemoveEventTypes();
            }
        }
    }
}
