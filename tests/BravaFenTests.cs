/*
 * Exercises the bravafen event service over HTTP. Each test writes rows straight into SQL Server
 * through WorkflowData.Execute, reads the service's JSON through Json, and compares a few picked
 * fields. Pump rows are keyed by a name from ProjectFlowData.Unique, so the assertions can pick
 * out this run's rows among whatever else the shared tables already hold.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.PatrolServiceTests;

namespace CityInterface.Tests
{
    /// <summary>
    /// 051's event analysis (rest/services/bravafen.svc): the pump stations' latest state and their reported events,
    /// an event table's counts grouped by one of its columns, the manhole entries that follow a first entry, and the
    /// dispatcher of a case.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class BravaFenTests
    {
        private const string Svc = "/rest/services/bravafen.svc/";

        /// <summary>
        /// Parses whatever comes back as a JToken, so callers can either index it as an object
        /// ("getMe", "say") or cast it to JArray when the reply is a list.
        /// </summary>
        private static JToken Json(string query)
        {
            return JToken.Parse(Site.Get(Svc + query));
        }

        [Test]
        public void EachPumpStationShowsItsLatestStateAndItsEventsOfAPeriod()
        {
            string pump = ProjectFlowData.Unique("泵站");
            // There are three reports for one station. The @p3 row lies between the other two in
            // time but is flagged 1 in 是否删除, so the state comes from the latest kept report (@p2,
            // 正常).
            WorkflowData.Execute("INSERT INTO 泵站上报事件表 (事件编号, 事件状态, 泵站名称, 运行情况, 上报时间, 更新时间, 提升水量, 用电量, 是否删除) VALUES " +
                "(@p1, N'已处理', @p0, N'故障', '2031-02-01 08:00', '2031-02-01 08:00', 100, 20, 0), (@p2, N'待处理', @p0, N'正常', '2031-02-03 08:00', '2031-02-03 08:00', 150.5, 30, 0), " +
                "(@p3, N'待处理', @p0, N'停运', '2031-02-02 08:00', '2031-02-02 08:00', 0, 0, 1)", pump, pump + "1", pump + "2", pump + "3");
            // Single throws if the station is missing or listed twice, so this also checks that
            // the state list holds exactly one entry per station.
            JToken state = Json("GetPumpEventState").Single(s => (string)s["name"] == pump);
            Assert.That((string)state["state"], Is.EqualTo("正常"));
            JArray events = (JArray)Json("GetPumpEventInfo?name=" + Q(pump) + "&dateFrom=2031-02-02&dateTo=2031-03-01");
            // Only @p2 is expected. @p1 falls before the window's start, and @p3 falls inside the
            // window but is flagged deleted, so this checks the flag as well as the time filter.
            Assert.That(events.Select(e => (string)e["id"] + ":" + (double)e["water"]), Is.EqualTo(new[] { pump + "2:150.5" }));
            // An empty dateTo leaves the window open-ended. A start after every report must then
            // yield an empty array rather than an error.
            Assert.That(Json("GetPumpEventInfo?name=" + Q(pump) + "&dateFrom=2031-03-01&dateTo="), Is.Empty);
        }

        [Test]
        public void AStationWhoseLatestReportIsDeletedShowsItsLastKeptStateAndAReportWithoutFiguresIsListed()
        {
            string pump = ProjectFlowData.Unique("泵删");
            // Here the latest report (@p2) is the deleted one, so the state must fall back to @p1.
            // @p1 has NULL water and power figures.
            WorkflowData.Execute("INSERT INTO 泵站上报事件表 (事件编号, 事件状态, 泵站名称, 运行情况, 上报时间, 更新时间, 提升水量, 用电量, 是否删除) VALUES " +
                "(@p1, N'待处理', @p0, N'正常', '2031-04-01 08:00', '2031-04-01 08:00', NULL, NULL, 0), (@p2, N'待处理', @p0, N'停运', '2031-04-02 08:00', '2031-04-02 08:00', 10, 1, 1)", pump, pump + "1", pump + "2");
            // SingleOrDefault followed by Is.Not.Null makes a missing station fail as an assertion
            // instead of an exception.
            JToken state = Json("GetPumpEventState").SingleOrDefault(s => (string)s["name"] == pump);
            Assert.That(state, Is.Not.Null);
            Assert.That((string)state["state"], Is.EqualTo("正常"));
            JArray events = (JArray)Json("GetPumpEventInfo?name=" + Q(pump) + "&dateFrom=2031-03-31&dateTo=");
            // The NULL figures are expected back as 0. The deleted @p2 is absent even though the
            // open window covers its time.
            Assert.That(events.Select(e => (string)e["id"] + ":" + (double)e["water"] + ":" + (double)e["electricity"]), Is.EqualTo(new[] { pump + "1:0:0" }));
        }

        [Test]
        public void AnEventTablesCountsAreGroupedByAColumnAndAnUnknownTableIsReported()
        {
            string pump = ProjectFlowData.Unique("泵分");
            // The unique name serves as both event number and station. Two rows share 甲 and one
            // has NULL, which the expected counts show under 其他.
            WorkflowData.Execute("INSERT INTO 泵站上报事件表 (事件编号, 泵站名称, 运行情况, 上报时间) VALUES (@p0, @p0, N'甲', '2031-06-01'), (@p0, @p0, N'甲', '2031-06-02'), (@p0, @p0, NULL, '2031-06-03')", pump);
            JToken counts = Json("getEventReportStatisticsData?groupName=" + Q("运行情况") + "&tableName=" + Q("泵站上报事件表") + "&dateField=" + Q("上报时间") +
                "&dateFrom=2031-06-01&dateTo=2031-06-30");
            // EquivalentTo ignores the order in which the groups come back.
            Assert.That(counts["getMe"].Select(c => (string)c["name"] + ":" + (string)c["count"]), Is.EquivalentTo(new[] { "甲:2", "其他:1" }));
            // A table name that cannot exist (the unique name plus a suffix) is answered with
            // say.statusCode -200 instead of counts.
            JToken refused = Json("getEventReportStatisticsData?groupName=a&tableName=" + Q(pump + "无") + "&dateField=b&dateFrom=&dateTo=");
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("-200"));
        }

        [Test]
        public void AManholeEntryIsLinkedToItsFirstEntryBothWaysAndACasesDispatcherIsNamed()
        {
            string first = ProjectFlowData.Unique("XJ");
            // Two entries share one first-entry number. type=first lists the entries under a first
            // entry, and type=next maps an entry back to its first.
            WorkflowData.Execute("INSERT INTO 下井管理事件工单表 (事件编号, 首次下井编号) VALUES (@p1, @p0), (@p2, @p0)", first, first + "a", first + "b");
            Assert.That(Json("getEventByEvent?eventNo=" + first + "&type=first")["getMe"].Select(e => (string)e), Is.EquivalentTo(new[] { first + "a", first + "b" }));
            Assert.That(Json("getEventByEvent?eventNo=" + first + "a&type=next")["getMe"].Select(e => (string)e), Is.EqualTo(new[] { first }));
            // Of the two history rows, only the one at node 事件分派 should come back as the case's
            // dispatcher.
            WorkflowData.Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称) VALUES (@p0, N'事件分派', N'调度员'), (@p0, N'处理', N'维修员')", first);
            Assert.That(Json("getLastNameByCaseNo?caseNo=" + first)["getMe"].Select(e => (string)e), Is.EqualTo(new[] { "调度员" }));
        }
    }
}
