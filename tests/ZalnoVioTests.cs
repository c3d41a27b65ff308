/*
 * Checks the zalnovio service's JSON answers against rows the fixture writes itself. Setup first
 * runs the teardown to clear rows left by an interrupted run, then seeds three shifts in one
 * department with times relative to the clock. Teardown deletes every row tagged by that
 * department, by the ZV name and number prefixes, or by the two flow node IDs.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 090_CityServerZalnoVio at rest/services/zalnovio.svc: a department's shift on duty now and the shift after it,
    /// the market summary's monthly values entered by hand and read by month, and a user's notices of the hand-overs
    /// and dispatch orders waiting for him, on shifts, values and cases the tests put in.
    /// </summary>
    [TestFixture]
    public class ZalnoVioTests
    {
        const string Svc = "zalnovio", Dept = "ZV调度中心";
        /// <summary>
        /// UserA handles every seeded case; Node and Node + 1 are the FLOWNODE activity IDs of the
        /// two flow steps, which teardown deletes by value.
        /// </summary>
        const int UserA = 9001, Node = 900101;

        [OneTimeSetUp]
        public void Data()
        {
            Remove();
            DateTime now = DateTime.Now;
            // @p4 is bound to both dateFrom and workDate, so each shift's work date is its start
            // time.
            string shift = "INSERT INTO 钉钉考勤排班表 (userID, userName, department, Shift, dateFrom, dateTo, workDate) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p4)";
            // 甲 and 乙 share a 白班 from two hours ago to six hours ahead, so both are on duty while
            // the tests run.
            WorkflowData.Execute(shift, "zv1", "ZV甲", Dept, "白班", now.AddHours(-2), now.AddHours(6));
            WorkflowData.Execute(shift, "zv2", "ZV乙", Dept, "白班", now.AddHours(-2), now.AddHours(6));
            // 丙's 夜班 begins exactly where the 白班 ends, so 丙 is on no current shift but makes up
            // the next one.
            WorkflowData.Execute(shift, "zv3", "ZV丙", Dept, "夜班", now.AddHours(6), now.AddHours(18));
        }

        [OneTimeTearDown]
        public void Remove()
        {
            WorkflowData.Execute("DELETE FROM 钉钉考勤排班表 WHERE department = @p0; DELETE FROM 营销汇总表 WHERE Name LIKE N'ZV%'", Dept);
            WorkflowData.Execute("DELETE FROM 事件工单表交接班 WHERE 事件编号 LIKE 'ZV-%'; DELETE FROM 事件工单表调度指令 WHERE 事件编号 LIKE 'ZV-%'; DELETE FROM LANDFLOWGLOB WHERE 案件编号 LIKE 'ZV-%'; DELETE FROM FLOWNODE WHERE 活动ID IN (@p0, @p1)", Node, Node + 1);
        }

        [Test]
        public void TheShiftOnDutyAndTheNextAreFound()
        {
            JToken current = JsonService.Get(Svc, "GetCurrentSchedule?currentSchedulePersonName=" + JsonService.Q("ZV乙") + "&department=" + JsonService.Q(Dept));
            Assert.That((string)current["getMe"][0]["userName"] + ":" + (string)current["getMe"][0]["Shift"], Is.EqualTo("ZV乙:白班"), current.ToString());
            JToken shift = JsonService.Get(Svc, "GetScheduleShift?currentSchedulePersonName=" + JsonService.Q("ZV乙") + "&department=" + JsonService.Q(Dept))["getMe"][0];
            // The person asking is listed first, before the others on the same shift, so the order
            // is checked and not just the set.
            Assert.That(shift["currentSchedulePersons"].Select(p => (string)p["userName"]), Is.EqualTo(new[] { "ZV乙", "ZV甲" }), "the one asking first");
            Assert.That(shift["nextSchedulePersons"].Select(p => (string)p["userName"]), Is.EqualTo(new[] { "ZV丙" }));

            JToken absent = JsonService.Get(Svc, "GetCurrentSchedule?currentSchedulePersonName=" + JsonService.Q("ZV丙") + "&department=" + JsonService.Q(Dept));
            // 1004 is how the service answers a person with no shift covering the present moment.
            Assert.That((string)absent["say"]["statusCode"], Is.EqualTo("1004"), "丙 is not on duty now");
            Assert.That((string)JsonService.Get(Svc, "GetScheduleShift?currentSchedulePersonName=&department=" + JsonService.Q(Dept))["say"]["statusCode"], Is.EqualTo("1001"));
        }

        [Test]
        public void TheMarketSummarysValuesAreEnteredAndReadByMonth()
        {
            string values = "[{\"name\":\"ZV售水量\",\"currentValue\":\"120.5\",\"date\":\"203101\"},{\"name\":\"ZV售水量\",\"currentValue\":\"99\",\"date\":\"203102\"}]";
            Assert.That((string)JsonService.Post(Svc, "EditMarketSummaryData", "params=" + JsonService.Q(values), "text/plain")["statusCode"], Is.EqualTo("0000"));
            // Entering the first month again replaces 120.5 with 130 rather than adding a row, and
            // the read below relies on that.
            JsonService.Post(Svc, "EditMarketSummaryData", "params=" + JsonService.Q("[{\"name\":\"ZV售水量\",\"currentValue\":\"130\",\"date\":\"203101\"}]"), "text/plain");
            JToken months = JsonService.Get(Svc, "GetMarketSummaryData?startTime=2031-01-01&endTime=2031-03-01");
            // The range is inclusive at both ends and every month in it gets a row, so the third
            // month, never entered, comes back with an empty value.
            Assert.That(months["data"].Select(m => (string)m["date"] + "=" + (string)m["ZV售水量"]), Is.EqualTo(new[] { "2031-01=130", "2031-02=99", "2031-03=" }), months.ToString());
            JToken refused = JsonService.Get(Svc, "GetMarketSummaryData?startTime=2031-03-01&endTime=2031-01-01");
            Assert.That((string)refused["statusCode"], Is.EqualTo("-1001"));
        }

        [Test]
        public void AUsersNoticesAreTheHandOversAndOrdersWaitingForHim()
        {
            WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称) VALUES (@p0, 9001, 1, N'接班确认'), (@p1, 9002, 1, N'指令反馈')", Node, Node + 1);
            WorkflowData.Execute("INSERT INTO 事件工单表交接班 (事件编号, 工单编号, 事件状态, 上报人名称, 上报时间) VALUES ('ZV-E1', 'ZV-C1', N'处理中', N'ZV甲', @p0)", DateTime.Now.AddMinutes(-5));
            WorkflowData.Execute("INSERT INTO 事件工单表调度指令 (事件编号, 工单编号, 事件状态, 上报人名称, 上报时间, 调度指令内容) VALUES ('ZV-E2', 'ZV-C2', N'处理中', N'ZV乙', @p0, N'开启3号阀门'), ('ZV-E3', 'ZV-C3', N'处理中', N'ZV乙', @p1, N'旧指令')",
                DateTime.Now.AddMinutes(-2), DateTime.Now.AddHours(-2));
            // All three cases are current (现状标志 1) and handled by UserA; C1 sits at the 接班确认 node,
            // while C2 and C3 sit at 指令反馈.
            WorkflowData.Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 案件名称, 活动ID, 承办人ID, 现状标志) VALUES (9001001, 'ZV-C1', N'交接班管理', @p0, @p2, 1), (9001002, 'ZV-C2', N'调度指令', @p1, @p2, 1), (9001003, 'ZV-C3', N'调度指令', @p1, @p2, 1)", Node, Node + 1, UserA);
            JToken notices = JsonService.Get(Svc, "GetNotifice?userId=" + UserA);
            // Each notice is a string whose last underscore-separated part is the event number;
            // ZV-E3, an order reported two hours ago, is expected to be left out, while the one
            // from two minutes ago stays.
            Assert.That(notices.Select(n => ((string)n).Split('_').Last()), Is.EqualTo(new[] { "ZV-E1", "ZV-E2" }), notices.ToString());
            Assert.That((string)notices[1], Does.Contain("开启3号阀门"));
            // A user with no current cases gets an empty array, not an error.
            Assert.That(JsonService.Get(Svc, "GetNotifice?userId=9099"), Is.Empty);
        }
    }
}
