/*
 * These tests drive the ZS case-manage REST service against a SQL Server database. Each test
 * writes its own events, hotxx rows, flow-state rows and handling records straight into the
 * tables. It then calls the service, either through CaseFlows.Step or through the Site GET
 * helpers, and reads back the hotxx columns and flow tables it expects the service to have
 * changed. Hot and Event are shared helpers that every test relies on to seed rows and read
 * results.
 */
using System;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.ProjectPlanTests;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 169 MapgisCity_PatrolRepair_ZS (Services/MapgisCity_PatrolRepair_ZS/REST/CaseManageREST.svc and its flow interface): the
    /// hotline's record (hotxx) kept up with a promised service case (承诺服务) as 302's case manager creates it and hands it on
    /// (the flow's 接口配置 names the part), the cases left at 通知 of the dispatch flows finished, and the records of a week's
    /// survey steps mended, on flows, events and records the test puts in.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PatrolRepairZSTests
    {
        private const string Svc = "/Services/MapgisCity_PatrolRepair_ZS/REST/CaseManageREST.svc/";
        private const string Events = "热线上报事件表", Records = "热线处理记录表";

        /// <summary>
        /// The column name is pasted into the SQL, so it must be one of the fixed HOTXX column
        /// names used here. Convert.ToString turns a null or DBNull result into an empty string, so
        /// an unfilled column compares as "".
        /// </summary>
        private static string Hot(string column, string eventCode)
        {
            return Convert.ToString(Scalar("SELECT " + column + " FROM hotxx WHERE SERIAL_NUMBER = @p0", eventCode));
        }

        /// <summary>
        /// Seeds a pending, undeleted event together with a hotxx row that holds only its serial
        /// number. Any other hotxx column read later must have been written by the service.
        /// </summary>
        private static void Event(string eventCode, string eventName, DateTime sent)
        {
            Execute("INSERT INTO " + Events + " (事件编号, 事件名称, 事件状态, 地址, 是否删除, SEND_TIME) VALUES (@p0, @p1, N'待处理', N'中山路', 0, @p2)", eventCode, eventName, sent);
            Execute("INSERT INTO hotxx (SERIAL_NUMBER) VALUES (@p0)", eventCode);
        }

        [Test]
        public void TheHotlinesRecordFollowsAPromisedServiceCase()
        {
            const int flow = 16901;
            const string eventName = "热线承诺服务169";
            // The trailing "ABA" hands the three steps to users A, B and A in turn, which matches
            // the handler checks at the end of each step below.
            CaseFlows.Make(flow, "承诺服务", new[] { "分派", "现场勘查", "现场处理" }, "ABA");
            // Maps step 分派 to column HOTXX_16 and step 现场勘查 to HOTXX_40, HOTXX_47 and HOTXX_48.
            // The service uses these mappings to know which submitted fields go to the hotline
            // record.
            CaseFlows.Configure(eventName, Events, "承诺服务", "MapgisCity_PatrolRepair_ZS.dll", Records, "分派", "HOTXX_16", "现场勘查", "HOTXX_40,HOTXX_47,HOTXX_48");
            string eventCode = ProjectFlowData.Unique("RX");
            // The event is sent three hours back, so the survey recorded now counts as late. That
            // is why HOTXX_49 is expected to be 不及时.
            Event(eventCode, eventName, DateTime.Now.AddHours(-3));

            // An empty case number makes this first step create the case. An empty errMsg in the
            // reply means it succeeded.
            string made = CaseFlows.Step("承诺服务", "分派", "", eventCode, eventName, Events, UserA, CaseFlows.Activity(flow, 1), UserB, "HOTXX_16", "漏水");
            Assert.That(made, Does.Contain("\"errMsg\":\"\""), made);
            Assert.That(Hot("HOTXX_52", eventCode), Is.EqualTo("1"), "the hotline is told the case is made");
            string caseNo = (string)Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = @p0", eventCode);

            // The time is formatted the same way HOTXX_40 is read back, so the plain string
            // comparison below can match.
            string received = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string surveyed = CaseFlows.Step("承诺服务", "现场勘查", caseNo, eventCode, eventName, Events, UserB, CaseFlows.Activity(flow, 2), UserA,
                "HOTXX_40", received, "HOTXX_47", "阀门漏水", "HOTXX_48", "已关阀");
            Assert.That(surveyed, Does.Contain("\"errMsg\":\"\""), surveyed);
            // HOTXX_46 should hold the handler's display name, and HOTXX_51 should be set once the
            // survey is copied.
            Assert.That(new[] { Hot("HOTXX_40", eventCode), Hot("HOTXX_47", eventCode), Hot("HOTXX_48", eventCode), Hot("HOTXX_46", eventCode), Hot("HOTXX_49", eventCode), Hot("HOTXX_51", eventCode) },
                Is.EqualTo(new[] { received, "阀门漏水", "已关阀", "测试乙", "不及时", "1" }), "received three hours after it was sent");
            Assert.That(Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(UserA), "handed on to 现场处理");

            string other = ProjectFlowData.Unique("RX");
            Event(other, eventName, DateTime.Now);
            // SEND_TIME is cleared after seeding so that lateness cannot be computed for this
            // event. The survey step is then expected to be refused, and the case stays with user
            // B.
            Execute("UPDATE " + Events + " SET SEND_TIME = NULL WHERE 事件编号 = @p0", other);
            CaseFlows.Step("承诺服务", "分派", "", other, eventName, Events, UserA, CaseFlows.Activity(flow, 1), UserB, "HOTXX_16", "爆管");
            string otherCase = (string)Scalar("SELECT 工单编号 FROM 工单流程状态表 WHERE 事件编号 = @p0", other);
            string refused = CaseFlows.Step("承诺服务", "现场勘查", otherCase, other, eventName, Events, UserB, CaseFlows.Activity(flow, 2), UserA, "HOTXX_40", received, "HOTXX_47", "", "HOTXX_48", "");
            Assert.That(refused, Does.Contain("下单时间为空"), "an event the hotline sent no time for");
            Assert.That(Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", otherCase), Is.EqualTo(UserB), "left at 现场勘查");
        }

        [Test]
        public void CasesLeftAtNoticeAreFinished()
        {
            const int flow = 16902;
            const string eventName = "调度指令169";
            CaseFlows.Make(flow, "调度指令流程", new[] { "通知", "反馈" }, "AB");
            CaseFlows.Configure(eventName, Events, "调度指令流程", "", Records, "通知", "HOTXX_16");
            string eventCode = ProjectFlowData.Unique("DD");
            Event(eventCode, eventName, DateTime.Now);
            string caseNo = CaseFlows.Open(flow, eventCode, eventName, "调度指令流程");
            // This row's case number has no flow-state row behind it, so the finishing job cannot
            // complete it. The fixed ID0 lets the next step remove it.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程ID, 流程名称, 活动名称, 承办人ID) VALUES (169020001, @p0, @p1, N'调度指令流程', N'通知', @p2)", "DD-no-step", flow, UserA);

            XElement refused = Xml(Site.Get(Svc + "CaseManage/FlowTimingFinish"));
            // The row is deleted before any assertion runs, so a failed check cannot leave it
            // behind to break the second run.
            Execute("DELETE FROM FLOWDOINGCASE WHERE ID0 = 169020001");
            Assert.That(V(refused, "statusCode"), Is.EqualTo("1001"));
            Assert.That(V(refused, "errMsg"), Does.Contain("DD-no-step"), "a case the engine cannot finish");

            // With the stray row gone, the second run should finish the case opened above. It sets
            // 是否结束 to 1 and leaves no doing rows.
            XElement finished = Xml(Site.Get(Svc + "CaseManage/FlowTimingFinish"));
            Assert.That(V(finished, "statusCode"), Is.EqualTo("0000"), V(finished, "errMsg"));
            Assert.That(Scalar("SELECT 是否结束 FROM 工单流程状态表 WHERE 事件编号 = @p0", eventCode), Is.EqualTo(1));
            Assert.That(Scalar("SELECT COUNT(*) FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(0));
        }

        [Test]
        public void AWeeksSurveyStepsAreCopiedToTheHotlinesRecord()
        {
            string timely = ProjectFlowData.Unique("XF"), late = ProjectFlowData.Unique("XF"), notAtHotline = ProjectFlowData.Unique("XF");
            // Every event is sent at 09:00 on its own day. A survey at 10:30 (1.5 hours later)
            // counts as on time, and one at 12:00 (3 hours later) as late.
            foreach (var e in new[] { new[] { timely, "2019-08-10 10:30:00" }, new[] { late, "2019-08-11 12:00:00" }, new[] { notAtHotline, "2019-08-12 10:00:00" } })
            {
                string caseNo = e[0] + "-GD";
                Execute("INSERT INTO " + Events + " (事件编号, SEND_TIME) VALUES (@p0, @p1)", e[0], e[1].Substring(0, 10) + " 09:00:00");
                // Leaving out the hotxx row for one event checks that the service only updates
                // existing hotline rows and never inserts one.
                if (e[0] != notAtHotline)
                    Execute("INSERT INTO hotxx (SERIAL_NUMBER) VALUES (@p0)", e[0]);
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1)", e[0], caseNo);
                Execute("INSERT INTO 工单历史操作记录表 (工单编号, 流程名称, 节点名称, 操作人名称, 操作时间) VALUES (@p0, N'承诺服务', N'现场勘查', N'勘查员', @p1)", caseNo, e[1]);
                Execute("INSERT INTO " + Records + " (工单编号, HOTXX_40, HOTXX_47, HOTXX_48) VALUES (@p0, @p1, N'井盖破损', N'已更换')", caseNo, e[1]);
            }
            // This case has a survey step but no handling record. The repair run must skip it
            // rather than throw.
            string unrecorded = ProjectFlowData.Unique("XF");
            Execute("INSERT INTO " + Events + " (事件编号, SEND_TIME) VALUES (@p0, '2019-08-09 09:00:00')", unrecorded);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号) VALUES (@p0, @p1)", unrecorded, unrecorded + "-GD");
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 流程名称, 节点名称, 操作人名称, 操作时间) VALUES (@p0, N'承诺服务', N'现场勘查', N'勘查员', '2019-08-09 10:00:00')", unrecorded + "-GD");

            using (var repaired = Site.Send("GET", Svc + "CaseManage/FixHotCaseInfo"))
            {
                Assert.That(repaired.StatusCode, Is.EqualTo(System.Net.HttpStatusCode.OK), "a survey step without its handling record is passed over");
                Assert.That(Site.Read(repaired), Does.Not.Contain("Exception"));
            }
            Assert.That(new[] { Hot("HOTXX_49", timely), Hot("HOTXX_46", timely), Hot("HOTXX_47", timely) }, Is.EqualTo(new[] { "..及时", "勘查员", "井盖破损" }));
            Assert.That(Hot("HOTXX_49", late), Is.EqualTo("不及时"), "received three hours after it was sent");
            Assert.That(Scalar("SELECT COUNT(*) FROM hotxx WHERE SERIAL_NUMBER = @p0", notAtHotline), Is.EqualTo(0), "an event the hotline does not hold is not added");
        }
    }
}
