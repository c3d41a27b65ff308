/*
 * Checks the business-dispatch service's JSON answers: event lists, paged event info, and counts
 * by state, station, case and year. Each test creates its event table if absent, empties it, and
 * where the service finds tables through 工单事件配置表 adds a configuration row naming the event type
 * and its main table. The service then reads these tables by name, so the rows seeded here are
 * what every count must add up to. Answers carry a say block whose statusCode 0000 or empty errMsg
 * marks success, and results under getMe.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 007's business dispatch (rest/services/bizdispatch.svc): the events of the types the case centre's
    /// configuration (工单事件配置表) names, read from their event tables.
    /// </summary>
    [TestFixture]
    public class BizDispatchTests
    {
        /// <summary>
        /// Method paths are appended to this, some under manage/ and some under EventOper/.
        /// </summary>
        private const string Service = "/rest/services/bizdispatch.svc/";

        [Test]
        public void EventListReadsTheConfiguredEventTables()
        {
            // Created only when absent, so later runs reuse the table and the DELETE clears it
            // instead.
            WorkflowData.Execute("IF OBJECT_ID('调度007事件表') IS NULL CREATE TABLE 调度007事件表 (事件编号 nvarchar(50), 事件状态 nvarchar(20), 事件名称 nvarchar(50), 处理站点 nvarchar(50), 上报站点 nvarchar(50), 上报时间 datetime, 坐标位置 nvarchar(100), 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007事件表");
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007事件表'");
            // This row ties the event type name to the table the service reads.
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 显示顺序) VALUES (N'调度007漏水', '调度007事件表', 1)");
            WorkflowData.Execute("INSERT INTO 调度007事件表 (事件编号, 事件名称, 上报时间, 坐标位置) VALUES ('E0071', N'调度007漏水', '2024-03-05 10:00:00', '1,2')");
            WorkflowData.Execute("INSERT INTO 调度007事件表 (事件编号, 事件名称, 上报时间, 坐标位置) VALUES ('E0072', N'调度007漏水', '2024-04-05 10:00:00', '3,4')");
            // This row lies inside the date range but has 是否删除 '1'.
            WorkflowData.Execute("INSERT INTO 调度007事件表 (事件编号, 事件名称, 上报时间, 坐标位置, 是否删除) VALUES ('E0073', N'调度007漏水', '2024-03-06 10:00:00', '5,6', '1')");

            JObject march = JObject.Parse(Site.Get(Service + "manage/GetEventList?eventTypes=" + System.Uri.EscapeDataString("调度007漏水") + "&startTime=2024-03-01&endTime=2024-03-31"));
            Assert.That((string)march["say"]["statusCode"], Is.EqualTo("0000"), (string)march["say"]["errMsg"]);
            // One row: E0072 falls outside the date range and E0073 is marked deleted.
            Assert.That(((JArray)march["getMe"]).Count, Is.EqualTo(1));
            Assert.That((string)march["getMe"][0]["eventNo"], Is.EqualTo("E0071"));
            Assert.That((string)march["getMe"][0]["eventPosition"], Is.EqualTo("1,2"));

            // A type with no configuration row gives an empty result, not an error.
            JObject other = JObject.Parse(Site.Get(Service + "manage/GetEventList?eventTypes=" + System.Uri.EscapeDataString("无此事件007") + "&startTime=&endTime="));
            Assert.That(other["getMe"], Is.Empty);
        }

        [Test]
        public void EventInfoOfAStationCountsOnlyItsEventsAndMonthsWithoutDatesAnswer()
        {
            WorkflowData.Execute("IF OBJECT_ID('调度007信息表') IS NULL CREATE TABLE 调度007信息表 (ID int IDENTITY(1,1), 事件编号 nvarchar(50), 事件状态 nvarchar(20), 上报站点 nvarchar(50), 上报时间 datetime, 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007信息表");
            // Two of the three rows belong to 一站.
            WorkflowData.Execute("INSERT INTO 调度007信息表 (事件编号, 事件状态, 上报站点, 上报时间) VALUES ('I0071', N'待处理', N'一站', '2024-03-05'), ('I0072', N'待处理', N'二站', '2024-03-06'), ('I0073', N'已处理', N'一站', '2024-03-07')");
            string table = "tableName=" + System.Uri.EscapeDataString("调度007信息表");

            // retrunFields is the service's own parameter name; only 事件编号 is asked for, and
            // station limits rows to 一站.
            JObject info = JObject.Parse(Site.Get(Service + "EventOper/GetEventInfo?dateFrom=&dateTo=&" + table + "&retrunFields=" + System.Uri.EscapeDataString("事件编号") +
                "&pageSize=10&pageIndex=1&area=&xyField=&fields=&fieldValue=&customSql=&hasInvalid=&encryption=&station=" + System.Uri.EscapeDataString("一站")));
            // Each result is an array of the returned fields, so index 0 is 事件编号.
            Assert.That(info["getMe"].Select(e => (string)e[0]), Is.EquivalentTo(new[] { "I0071", "I0073" }), info.ToString());
            // totalRcdNum counts all matching rows, here 2 rows of 一站.
            Assert.That((int)info["totalRcdNum"], Is.EqualTo(2));

            // With no dates the monthly statistics still succeed.
            JObject months = JObject.Parse(Site.Get(Service + "EventOper/GetEventInfoStatis?dateFrom=&dateTo=&" + table + "&area=&xyField=&fields=&fieldValue=&customSql=&encryption="));
            Assert.That((string)months["say"]["statusCode"], Is.EqualTo("0000"), (string)months["say"]["errMsg"]);
        }

        [Test]
        public void AStationsStatesAddUpOverEveryStationListItIsIn()
        {
            WorkflowData.Execute("IF OBJECT_ID('调度007状态表') IS NULL CREATE TABLE 调度007状态表 (ID int IDENTITY(1,1), 事件编号 nvarchar(50), 事件状态 nvarchar(20), 事件名称 nvarchar(50), 处理站点 nvarchar(50), 上报站点 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 更新时间 datetime, 更新状态 nvarchar(20), 坐标位置 nvarchar(100), 是否置顶 int, 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007状态表");
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007状态表'");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 摘要字段, 显示顺序) VALUES (N'调度007状态', '调度007状态表', '', 1)");
            // T0072 names two stations in one field.
            WorkflowData.Execute("INSERT INTO 调度007状态表 (事件编号, 事件状态, 事件名称, 处理站点, 上报时间) VALUES ('T0071', N'待处理', N'调度007状态', N'站007丁', '2031-03-01'), ('T0072', N'待处理', N'调度007状态', N'站007丁,站007戊', '2031-03-02')");

            JObject counts = JObject.Parse(Site.Get(Service + "Manage/GetEventStateCountByStation?eventTypes=" + System.Uri.EscapeDataString("调度007状态") + "&stations=&startTime=&endTime=&stationField=" + System.Uri.EscapeDataString("处理站点")));
            Assert.That((bool)counts["success"], Is.True, (string)counts["errMsg"]);
            // 站007丁 counts both events and 站007戊 only T0072, so a listed station counts each event
            // it appears in.
            Assert.That(counts["data"].Select(s => s["station"] + ":" + s["data"].Single(d => (string)d["status"] == "待处理")["count"]), Is.EquivalentTo(new[] { "站007丁:2", "站007戊:1" }));
        }

        [Test]
        public void EventsAreCountedByStateOrByEachStationOfTheirListAndAnUnknownTableIsRefused()
        {
            WorkflowData.Execute("IF OBJECT_ID('调度007统计表') IS NULL CREATE TABLE 调度007统计表 (事件编号 nvarchar(50), 事件状态 nvarchar(20), 上报站点 nvarchar(100), 上报时间 datetime, 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007统计表");
            // Station fields are wrapped in commas. S4 is marked deleted and S5 is in state 无效.
            WorkflowData.Execute("INSERT INTO 调度007统计表 (事件编号, 事件状态, 上报站点, 上报时间, 是否删除) VALUES ('S1', N'待处理', N',站甲,', '2024-03-05', NULL), ('S2', N'待处理', N',站甲,', '2024-03-06', '0'), " +
                "('S3', N'已处理', N',站甲,站乙,', '2024-03-07', NULL), ('S4', N'待处理', N',站乙,', '2024-03-08', '1'), ('S5', N'无效', N',站乙,', '2024-03-09', NULL)");
            string query = Service + "manage/GetEventTypeStatistic?tableName=" + System.Uri.EscapeDataString("调度007统计表") + "&startTime=2024-03-01&endTime=2024-03-31&where=";

            // With no StatisticField the counts go by state.
            JObject states = JObject.Parse(Site.Get(query + "&station=&StatisticField="));
            Assert.That((string)states["say"]["errMsg"], Is.Empty);
            // 待处理 is 2 from S1 and S2 (S4 deleted), 已处理 is 1 from S3; S5 in state 无效 is not
            // listed.
            Assert.That(states["getMe"].ToDictionary(c => (string)c["type"], c => (int)c["count"]), Is.EquivalentTo(new Dictionary<string, int> { { "待处理", 2 }, { "已处理", 1 } }));
            JObject stations = JObject.Parse(Site.Get(query + "&station=&StatisticField=" + System.Uri.EscapeDataString("上报站点")));
            // By 上报站点: 站甲 appears in S1, S2 and S3 for 3; 站乙 only in S3 for 1, since S4 is deleted
            // and S5 in state 无效 is left out.
            Assert.That(stations["getMe"].ToDictionary(c => (string)c["type"], c => (int)c["count"]), Is.EquivalentTo(new Dictionary<string, int> { { "站甲", 3 }, { "站乙", 1 } }));
            JObject ofOne = JObject.Parse(Site.Get(query + "&StatisticField=&station=" + System.Uri.EscapeDataString("站乙")));
            // With station 站乙 only S3 is left, counted by state.
            Assert.That(ofOne["getMe"].Select(c => (string)c["type"] + c["count"]), Is.EqualTo(new[] { "已处理1" }));

            // An unknown table gives an error message and an empty result.
            JObject unknown = JObject.Parse(Site.Get(Service + "manage/GetEventTypeStatistic?tableName=无此表007&startTime=&endTime=&where=&station=&StatisticField="));
            Assert.That((string)unknown["say"]["errMsg"], Is.Not.Empty);
            Assert.That(unknown["getMe"], Is.Empty);
        }

        [Test]
        public void OpenCasesAreCountedByTheStationOfTheirEventAndAnUnknownStationFieldIsRefused()
        {
            WorkflowData.Execute("IF OBJECT_ID('调度007案件表') IS NULL CREATE TABLE 调度007案件表 (事件编号 nvarchar(50), 处理站点 nvarchar(50), 上报站点 nvarchar(50), 上报时间 datetime)");
            WorkflowData.Execute("DELETE FROM 调度007案件表");
            WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 LIKE 'C007-%'");
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007案件表'");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 显示顺序) VALUES (N'调度007案件', '调度007案件表', 1)");
            try
            {
                WorkflowData.Execute("INSERT INTO 调度007案件表 (事件编号, 处理站点, 上报站点, 上报时间) VALUES ('C007-1', N'站007甲', N'站007丙', '2024-03-05'), ('C007-2', N'站007甲', N'站007丙', '2024-01-05'), " +
                    "('C007-3', N'站007甲', N'站007丙', '2024-03-06'), ('C007-4', N'站007乙', N'站007丙', '2024-03-07')");
                // C007-1 and C007-2 are open, C007-3 has ended, and C007-4 has no flow row at all.
                WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 是否结束) VALUES ('C007-1', 'C007-G1', 0), ('C007-2', 'C007-G2', 0), ('C007-3', 'C007-G3', 1)");

                // With no station field the cases are grouped by 处理站点, as the 站007甲 count shows.
                JObject all = JObject.Parse(Site.Get(Service + "manage/GetCaseStatistic?stationField=&startTime=&endTime="));
                Assert.That((string)all["say"]["errMsg"], Is.Empty);
                // Only 站007 stations are kept, since other data in the shared tables may add
                // stations. 站007甲 gets 2 from C007-1 and C007-2; C007-3 has ended and C007-4 has
                // no flow row.
                Assert.That(all["getMe"].Where(c => ((string)c["station"]).StartsWith("站007")).ToDictionary(c => (string)c["station"], c => (int)c["count"]), Is.EquivalentTo(new Dictionary<string, int> { { "站007甲", 2 } }));
                JObject march = JObject.Parse(Site.Get(Service + "manage/GetCaseStatistic?stationField=" + System.Uri.EscapeDataString("上报站点") + "&startTime=2024-03-01&endTime=2024-03-31"));
                // Grouped by 上报站点 in March: C007-2 falls in January and C007-3 has ended, leaving
                // C007-1 alone.
                Assert.That(march["getMe"].Where(c => ((string)c["station"]).StartsWith("站007")).Select(c => (string)c["station"] + c["count"]), Is.EqualTo(new[] { "站007丙1" }));

                // A station field that is not a column is refused with a message.
                JObject refused = JObject.Parse(Site.Get(Service + "manage/GetCaseStatistic?stationField=无此字段&startTime=&endTime="));
                Assert.That((string)refused["say"]["errMsg"], Is.Not.Empty);
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单流程状态表 WHERE 事件编号 LIKE 'C007-%'");
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007案件表'");
            }
        }

        [Test]
        public void StationListsAreSplitIntoTheirStationsAndCounted()
        {
            // An event reported by two stations (上报站点 '一站,二站') counts for each.
            WorkflowData.Execute("IF OBJECT_ID('调度007站点表') IS NULL CREATE TABLE 调度007站点表 (事件编号 nvarchar(50), 事件状态 nvarchar(20), 事件名称 nvarchar(50), 处理站点 nvarchar(50), 上报站点 nvarchar(50), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报时间 datetime, 坐标位置 nvarchar(100), 更新时间 datetime, 更新状态 nvarchar(20), 现场图片 nvarchar(200), 现场录音 nvarchar(200), 是否删除 nvarchar(1))");
            WorkflowData.Execute("DELETE FROM 调度007站点表");
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件主表 = '调度007站点表'");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表, 显示顺序) VALUES (N'调度007站点', '调度007站点表', 1)");
            // S0071 is reported by both stations and handled by 一站; S0072 falls in the same year,
            // S0073 in the next.
            WorkflowData.Execute("INSERT INTO 调度007站点表 (事件编号, 事件名称, 上报站点, 处理站点, 上报时间) VALUES ('S0071', N'调度007站点', N'一站,二站', N'一站', '2031-03-01 10:00:00'), " +
                "('S0072', N'调度007站点', N'二站', N'二站', '2031-05-01 10:00:00'), ('S0073', N'调度007站点', N'一站', N'一站', '2032-01-01 10:00:00')");
            string types = "eventTypes=" + System.Uri.EscapeDataString("调度007站点");

            // Empty stations and years leave the range from startYear to endYear.
            JObject years = JObject.Parse(Site.Get(Service + "manage/GetEventStationYearCount?" + types + "&stations=&startYear=2031&endYear=2032&years="));
            Assert.That((string)years["say"]["statusCode"], Is.EqualTo("0000"), (string)years["say"]["errMsg"]);
            // 二站 has 2 in the first year (S0071 and S0072), so counts go by 上报站点; a year with no
            // events appears with 0.
            Assert.That(string.Join(";", years["getMe"].Select(s => s["station"] + ":" + string.Join(",", s["yearData"].Select(y => y["year"] + "=" + y["count"])))),
                Is.EqualTo("一站:2031=1,2032=1;二站:2031=2,2032=0"));

            JObject stations = JObject.Parse(Site.Get(Service + "manage/GetEventStationCount?" + types + "&stations=&startTime=2031-01-01&endTime=2031-12-31&stationField=" + System.Uri.EscapeDataString("上报站点")));
            // Ordering by station makes the comparison independent of answer order. totalRcdNum is
            // 3, the sum of the station counts, while the events number 2.
            Assert.That(string.Join(",", stations["getMe"].OrderBy(s => (string)s["station"]).Select(s => s["station"] + "=" + s["count"])) + "|" + stations["totalRcdNum"], Is.EqualTo("一站=1,二站=2|3"));

            JObject refused = JObject.Parse(Site.Get(Service + "manage/GetEventStationCount?" + types + "&stations=&startTime=&endTime=&stationField=nosuchfield"));
            // A station field that is not a column gives status 1002.
            Assert.That((string)refused["say"]["statusCode"], Is.EqualTo("1002"));
        }
    }
}
