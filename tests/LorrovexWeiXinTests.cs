/*
 * Drives the lorrovex REST service over HTTP against rows the tests insert themselves. Order seeds
 * an installation order with its flow nodes, step records and history. History fetches and parses
 * GetPojHistory for an apply number, and the tests check which steps come back, in what order,
 * with whom and with which times. The last test instead walks a case through the case manager
 * while a stub hall listens. It checks that handing the case on pushes exactly one step, and only
 * while the dictionary holds the hall's host. Fresh case and apply numbers come from one shared
 * Random so rows from other runs do not collide.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 029_CityServerLORROVEXWeiXin at rest/services/lorrovex.svc: an installation order's steps as the
    /// WeChat business hall shows them (GetPojHistory).
    /// </summary>
    [TestFixture]
    public class LorrovexWeiXinTests
    {
        private const string Service = "/rest/services/lorrovex.svc";
        private static readonly Random random = new Random();

        /// <summary>An order of a new case number: its FLOWNODE and LANDFLOWGLOB rows for each node
        /// (taken on day d, done on day d + 1), its history (a step back and an unmapped node among them).</summary>
        private static string Order(string applyNo, int deleted, int state)
        {
            // Multiplying by ten frees the last digit, so id + i for the five nodes (i up to 4)
            // stays inside this order's own block; e.g. 123456 gives activity IDs 1234560 to
            // 1234564, which no other order can reuse.
            int id = random.Next(100000, 900000) * 10;
            string caseNo = "WX" + id;
            Execute("insert into [户表报装工单表] (工单编号, 申请号, 是否删除) values (@p0, @p1, @p2)", caseNo, applyNo, deleted);
            Execute("insert into [工单流程状态表] (工单编号, 是否结束) values (@p0, @p1)", caseNo, state);
            string[] nodes = { "用户申请", "设计院派工", "现场勘察", "设计图纸", "归档" };
            for (int i = 0; i < nodes.Length; i++)
            {
                Execute("insert into FLOWNODE (活动ID, 流程ID, 节点名称) values (@p0, 2900, @p1)", id + i, nodes[i]);
                // Node i is taken at 09:00 on day 1 + i and finished at 09:00 the next day, so
                // each node's end equals the next node's start; the expected times in the test
                // below follow from this chain.
                Execute("insert into LANDFLOWGLOB (ID0, 案件编号, 活动ID, 承办时间, 办结时间, 移交方向) values (@p0, @p1, @p2, @p3, @p4, 1)",
                    id + i, caseNo, id + i, new DateTime(2024, 1, 1 + i, 9, 0, 0), new DateTime(2024, 1, 2 + i, 9, 0, 0));
                Execute("insert into [工单历史操作记录表] (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) values (@p0, @p1, @p2, @p3, 1)",
                    caseNo, nodes[i], "办理人" + i, new DateTime(2024, 1, 2 + i, 9, 0, 0));
            }
            // A step back (direction -1) on a node outside the five, dated after every forward
            // step; the expected reply holds no step for it.
            Execute("insert into [工单历史操作记录表] (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向) values (@p0, N'施工', N'退回人', @p1, -1)",
                caseNo, new DateTime(2024, 2, 1));
            return caseNo;
        }

        private static JObject History(string applyNo)
        {
            // The apply number is escaped so the blank and the dash used in the refusal test reach
            // the service as given.
            return JObject.Parse(Site.Get(Service + "/GetPojHistory?applyNo=" + Uri.EscapeDataString(applyNo)));
        }

        private static string Day(JToken time)
        {
            // Times are compared to the minute in one fixed format, so how the service writes
            // seconds or dates does not matter.
            return DateTime.Parse((string)time).ToString("yyyy-MM-dd HH:mm");
        }

        [Test]
        public void TestAnswersTheFirstUsersName()
        {
            Execute("insert into FLOW_USERS (名称) values (N'微信测试')");
            // The reply is compared with whatever 名称 the unordered top-1 query returns, so the
            // test holds for whichever row comes first, not only the one inserted here.
            Assert.That(JToken.Parse(Site.Get(Service + "/CaseManage/test")).ToString(), Is.EqualTo(Convert.ToString(Scalar("select top 1 名称 from FLOW_USERS"))));
        }

        [Test]
        public void GetPojHistoryAnswersEachWeiXinStepOnceNewestFirst()
        {
            string applyNo = "SQ" + random.Next();
            string caseNo = Order(applyNo, 0, 3);
            Execute("insert into FLOW_USERS (名称, PHONE) values (N'办理人3', '13900000003')");
            Execute("insert into FLOWDOINGCASE (ID0, 案件编号) values (@p0, @p1)", random.Next(100000000, 200000000), caseNo);
            // The 沉淀 row points at the doing-case row through 案件记录 = ID0; the first step's
            // isDepost and depostReason are expected to reflect it.
            Execute("insert into FLOW_DEPOIST (沉淀ID, 案件记录, 沉淀意见) select ID0 + 1, ID0, N'等待用户资料' from FLOWDOINGCASE where 案件编号 = @p0", caseNo);

            JObject reply = History(applyNo);
            Assert.That((string)reply["say"]["statusCode"], Is.EqualTo("0000"), reply.ToString());
            JArray steps = (JArray)reply["getMe"];
            // Five nodes collapse to three hall steps, newest first: 用户申请 becomes 报装受理, 设计院派工 and
            // 现场勘察 fold into 现场勘查, and 设计图纸 (operator 办理人3) opens 设计、预算及合同, while 归档 and the step
            // back add none.
            Assert.That(steps.Select(s => (string)s["stepName"]), Is.EqualTo(new[] { "设计、预算及合同", "现场勘查", "报装受理" }));
            Assert.That(steps.Select(s => (string)s["doneMan"]), Is.EqualTo(new[] { "办理人3", "办理人2", "办理人0" }));
            // The phone is looked up in FLOW_USERS by the step's operator name, inserted above for
            // 办理人3 only.
            Assert.That((string)steps[0]["doneManTel"], Is.EqualTo("13900000003"));
            Assert.That(steps.Select(s => (bool)s["isDepost"]), Is.EqualTo(new[] { true, false, false }));
            Assert.That((string)steps[0]["depostReason"], Is.EqualTo("等待用户资料"));
            // 现场勘查 runs from taking 设计院派工 to finishing 现场勘察; 报装受理 is 用户申请.
            Assert.That(new[] { Day(steps[1]["startTime"]), Day(steps[1]["endTime"]) }, Is.EqualTo(new[] { "2024-01-02 09:00", "2024-01-04 09:00" }));
            Assert.That(new[] { Day(steps[2]["startTime"]), Day(steps[2]["endTime"]) }, Is.EqualTo(new[] { "2024-01-01 09:00", "2024-01-02 09:00" }));
            // 设计、预算及合同 starts when 现场勘察 is done and ends when 通知缴费 is taken (not yet).
            Assert.That(Day(steps[0]["startTime"]), Is.EqualTo("2024-01-04 09:00"));
            Assert.That((string)steps[0]["endTime"], Is.Empty);
        }

        [Test]
        public void GetPojHistoryRefusesNoDeletedAndUnknownOrders()
        {
            string applyNo = "SQ" + random.Next();
            Order(applyNo, 1, 0);
            // A blank apply number gets 0001; a deleted order and an unknown number both get 0002,
            // so a row marked deleted must not count as found.
            Assert.That((string)History(" ")["say"]["statusCode"], Is.EqualTo("0001"));
            Assert.That((string)History(applyNo)["say"]["statusCode"], Is.EqualTo("0002"));
            Assert.That((string)History("SQ-none")["say"]["statusCode"], Is.EqualTo("0002"));
        }
    

        /// <summary>055's hook (CityServer.Maintenance.LORROVEX.dll, the 接口配置 of the flow 户表报装) pushes an installation order's new
        /// step to the WeChat business hall (PojStatus2WeiXin) when 302's case manager hands the case on and the dictionary names the
        /// hall's host; without the host nothing is pushed.</summary>
        [Test, Category("SqlServer")]
        public void AnOrdersStepIsPushedToTheHallWhenItsCaseIsHandedOn()
        {
            const int flow = 2910;
            const string eventName = "户表报装029", events = "W29_户表报装事件表";
            // The event table is created once and kept across runs; only the dictionary and
            // configuration rows are removed in finally.
            Execute("IF OBJECT_ID('" + events + "') IS NULL CREATE TABLE " + events + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 工单编号 varchar(50), 事件状态 nvarchar(20), 是否删除 int)");
            CaseFlows.Make(flow, "户表报装", new[] { "用户申请", "设计院派工", "归档" }, "ABA");
            CaseFlows.Configure(eventName, events, "户表报装", "CityServer.Maintenance.LORROVEX.dll", "户表报装工单表", "用户申请", "申请号");
            // Only a 通用配置 parent this test created is deleted afterwards, so an existing one is
            // left untouched.
            bool madeParent = Convert.ToInt32(Scalar("SELECT COUNT(*) FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'")) == 0;
            if (madeParent)
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (2900, N'通用配置', '', -1)");
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 2901");
            // The host row hangs under whichever 通用配置 node exists, which need not be 2900.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (2901, N'微信掌上营业厅地址', '127.0.0.1:8120', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))");
            var steps = new List<string[]>();
            try
            {
                // The stub listens on the host the dictionary names and records each pushed step
                // in steps; it is disposed when the block ends, before the finally cleanup.
                using (new SmsGateway("http://127.0.0.1:8120/").WeiXinHall(steps))
                {
                    string applyNo = "SQ" + random.Next(100000, 999999), eventCode = "HB" + random.Next(100000, 999999), other = eventCode + "X";
                    // Two events give the second hand-on below its own case.
                    Execute("insert into " + events + " (事件编号, 事件状态, 是否删除) values (@p0, N'处理中', 0), (@p1, N'处理中', 0)", eventCode, other);
                    string caseNo = CaseFlows.Open(flow, eventCode, eventName, "户表报装");
                    Execute("insert into [户表报装工单表] (工单编号, 申请号, 是否删除) values (@p0, @p1, 0)", caseNo, applyNo);
                    string handed = CaseFlows.Step("户表报装", "用户申请", caseNo, eventCode, eventName, events, UserA, CaseFlows.Activity(flow, 1), UserB, "申请号", applyNo);
                    Assert.That(handed, Does.Contain("\"errMsg\":\"\""), handed);
                    string[] step = steps.Single();
                    // One push carries the apply number, the hall step that the handed-on node
                    // maps to, and 1.
                    Assert.That(step, Is.EqualTo(new[] { applyNo, "现场勘查", "1" }));

                    // Without the hall's host in the dictionary nothing is pushed.
                    Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 2901");
                    string otherCase = CaseFlows.Open(flow, other, eventName, "户表报装");
                    CaseFlows.Step("户表报装", "用户申请", otherCase, other, eventName, events, UserA, CaseFlows.Activity(flow, 1), UserB, "申请号", "");
                    // A count still of 1 shows the second hand-on, made after the host row was
                    // deleted, sent nothing.
                    Assert.That(steps.Count, Is.EqualTo(1));
                }
            }
            finally
            {
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 2901");
                if (madeParent)
                    Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 2900");
                // Removes the flow and event configuration rows made under these names, so later
                // runs configure them afresh.
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'户表报装'; DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", eventName);
            }
        }
    }
}
