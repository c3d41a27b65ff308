/*
 * Tests the case overview of the peldelio service against a flow, its two steps, an event type and
 * a field configuration that a one-time setup writes and a teardown removes. OpenCase adds the
 * rows that one event and its work order need, across LANDFLOWGLOB, the event table, the work
 * order status table and the repair work order table. The single test pages through the overview
 * for the fixture's business type and checks each case's step, holder, summaries, repair fields
 * and handling page. The teardown also runs at the start of setup, so rows left by a broken
 * earlier run are cleared before new ones go in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 031_CityServerPELDELIO at rest/services/peldelio.svc: the case overview of the patrol and repair
    /// events (巡检维修养护事件表, an event type this fixture configures, business type PD维修) whose
    /// work orders run on a flow of its own.
    /// </summary>
    [TestFixture]
    public class PeldelioTests
    {
        private const string Service = "/rest/services/peldelio.svc/";
        /// <summary>
        /// These strings tie the configuration tables together: rows join by event name, flow name
        /// and table name, so each must match across every INSERT and DELETE below.
        /// </summary>
        private const string BizType = "PD维修", EventName = "PD巡检维修", Flow = "PD流程", EventTable = "巡检维修养护事件表";
        /// <summary>
        /// Fixed ids of the flow and of its start and deal activities; FLOW_ROLE_PURVIEW and
        /// LANDFLOWGLOB refer to the activities by these numbers.
        /// </summary>
        private const int FlowId = 3101, FlowStart = 310101, FlowDeal = 310102;

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value);
        }

        /// <summary>
        /// Set only when setup creates 工单用户关注表, so teardown drops that table only if this fixture
        /// made it.
        /// </summary>
        private bool madeFollows;

        [OneTimeSetUp]
        public void Configuration()
        {
            // Clears rows left by an earlier run; madeFollows is still false at this point, so
            // this call never drops an existing follows table.
            RemoveConfiguration();
            // The cases users follow, which the overview marks: a table 062's case manager upgrade makes (CaseManager/Initialization.cs).
            madeFollows = Scalar("SELECT OBJECT_ID('工单用户关注表')") == DBNull.Value;
            if (madeFollows)
                Execute("CREATE TABLE [工单用户关注表] ([ID] bigint IDENTITY(1,1) NOT NULL PRIMARY KEY, [用户ID] int NULL, [流程名称] varchar(200) NULL, [工单编号] varchar(200) NULL)");
            EnsureUsers();
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'PD', N'测试', 0, 1, @p2)", FlowId, Flow, DateTime.Now.Year);
            // One statement serves both nodes: @p2 is the node id and also its 序号, and @p4 is the
            // node type, 1 for 派单 and 0 for 维修.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            Execute(node, FlowStart, FlowId, 1, "派单", 1);
            Execute(node, FlowDeal, FlowId, 2, "维修", 0);
            // A single line from node 1 to node 2 makes 派单 lead to 维修.
            Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", FlowId);
            // Two rows in one statement: the start activity goes with UserA and the deal activity
            // with UserB.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", FlowStart, UserA, FlowDeal, UserB);
            // 摘要字段 lists the two columns that the overview joins into Summary, in this order.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否上报, 是否发起) VALUES (@p0, @p1, @p2, N'事件内容,事件位置描述', N',业务系统', 1, 1)", EventName, BizType, EventTable);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", EventName, Flow);
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (@p0, 'repair.html')", Flow);
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (@p0, N'派单', N'派单', N'巡检维修养护工单表', N'处理人员')", Flow);
            // Each tuple is a column, its alias and its display order; the aliases 问题 and 位置 are
            // the labels SummaryDetail puts before each value.
            foreach (var field in new[] { ("事件内容", "问题", 1), ("事件位置描述", "位置", 2) })
                Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p2, N'基本信息', N'文本', N'文本框', 0, '', 1, @p3)",
                    EventTable, field.Item1, field.Item2, field.Item3);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            if (madeFollows)
                Execute("DROP TABLE IF EXISTS [工单用户关注表]");
            // Case steps go first by flow id, then events and their status rows by event name, and
            // the flow definition last.
            Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0", FlowId);
            Execute("DELETE FROM 工单流程状态表 WHERE 事件名称 = @p0; DELETE FROM " + EventTable + " WHERE 事件名称 = @p0", EventName);
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0", EventTable);
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", EventName);
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", Flow);
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", FlowStart, FlowDeal);
            Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId);
        }

        /// <summary>
        /// Running ID0 for the LANDFLOWGLOB rows that OpenCase adds, so the first one is 3101001.
        /// Being static, it keeps rising across tests within one run.
        /// </summary>
        private static int step = FlowId * 1000;

        /// <summary>An event with its work order: a case of the fixture's flow at 派单 in user A's hands (its step in LANDFLOWGLOB, at hand: 历史标志 0).</summary>
        private static string OpenCase(string eventCode, string problem, string place, DateTime reported, string repairer)
        {
            // Twelve hex characters of a new Guid keep case numbers distinct between calls and
            // runs.
            string caseNo = "PD-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // 历史标志 0 with 现状标志 1 makes this the step at hand, held by user A at the start
            // activity.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办人ID, 承办时间, 历史标志, 现状标志, 流水号) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, 0, 1, 0)",
                ++step, caseNo, FlowId, FlowStart, UserA, reported);
            Execute("INSERT INTO " + EventTable + " (事件编号, 事件名称, 事件状态, 事件内容, 事件位置描述, 上报人名称, 上报时间, 处理站点, 是否删除) VALUES (@p0, @p1, N'处理中', @p2, @p3, N'巡检员', @p4, N'一站', 0)",
                eventCode, EventName, problem, place, reported);
            // The status row links the event code to the case number and marks the case
            // unfinished.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, @p3, @p4, 0)", eventCode, caseNo, EventName, Flow, reported);
            // The repairer and the consumable 卡箍 are what Repairman and Consumables report.
            Execute("INSERT INTO 巡检维修养护工单表 (工单编号, 处理人员, 耗材) VALUES (@p0, @p1, N'卡箍')", caseNo, repairer);
            return caseNo;
        }

        [Test]
        public void TheCaseOverviewPagesTheCasesOfTheTypeWithTheirStepSummaryAndRepairAndAnUnknownTypeHasNone()
        {
            string first = OpenCase("PD-E1", "管道漏水", "长江路1号", new DateTime(2031, 3, 1, 8, 0, 0), "维修工甲");
            string second = OpenCase("PD-E2", "阀门损坏", "黄河路2号", new DateTime(2031, 3, 2, 8, 0, 0), "维修工乙");
            // The placeholders are page index, business type and search text. pageSize is 1 and
            // the sort is by report time descending, so page 1 holds the later-reported second
            // case and page 2 the first.
            string query = "CaseManage/GetCaseOverviewBoxWithPaging?pageSize=1&pageIndex={0}&sortFields=" + Q("上报时间") + "&direction=desc&sysType=" + Q("业务系统") +
                "&eventType=&businessType={1}&operType=&station=&eventState=&eventInfo={2}&dateFrom=&dateTo=&reporDateFrom=&reporDateTo=&flowName=&flowNodeName=&caseState=&userId=" + UserA;

            XElement page = Xml(string.Format(query, 1, Q(BizType), ""));
            Assert.That(Value(page, "statusCode"), Is.EqualTo("0000"), page.ToString());
            // totalRcdNum counts every matching case, 2, even though the page holds only one.
            Assert.That(Value(page, "totalRcdNum"), Is.EqualTo("2"));
            XElement latest = page.Descendants().Single(e => e.Name.LocalName == "CaseModel");
            Assert.That(Value(latest, "CaseNo") + " " + Value(latest, "EventCode") + " " + Value(latest, "ActiveName") + " " + Value(latest, "UnderTakeMan"),
                Is.EqualTo(second + " PD-E2 派单 测试甲"));
            Assert.That(Value(latest, "Summary"), Is.EqualTo("阀门损坏 — 黄河路2号"));
            // The &emsp; is literal text in the expected value, separating each field's alias and
            // value from the next.
            Assert.That(Value(latest, "SummaryDetail"), Is.EqualTo("问题：阀门损坏&emsp;位置：黄河路2号"));
            Assert.That(Value(latest, "eventProblem") + "|" + Value(latest, "eventPosition") + "|" + Value(latest, "Repairman") + "|" + Value(latest, "Consumables"),
                Is.EqualTo("阀门损坏|黄河路2号|维修工乙|卡箍"));
            Assert.That(Value(latest, "DoingPage"), Is.EqualTo("repair.html"));

            Assert.That(Values(Xml(string.Format(query, 2, Q(BizType), "")), "CaseNo"), Is.EqualTo(new[] { first }));
            // 长江路 appears only in the first event's place, so finding PD-E1 shows that the search
            // covers the summary columns.
            Assert.That(Values(Xml(string.Format(query, 1, Q(BizType), Q("长江路"))), "EventCode"), Is.EqualTo(new[] { "PD-E1" }), "the text is looked for in the summaries too");

            XElement none = Xml(string.Format(query, 1, Q("PD无此业务"), ""));
            // An unknown business type still answers status 0000, with a count of 0 and no cases.
            Assert.That(Value(none, "statusCode") + "|" + Value(none, "totalRcdNum") + "|" + Values(none, "CaseNo").Count, Is.EqualTo("0000|0|0"));
        }

        private static XElement Xml(string path)
        {
            string text = Site.Get(Service + path);
            // Fails with the path as the message when the answer isn't XML, before any parse error
            // can hide it.
            Assert.That(text, Does.StartWith("<"), path);
            return XDocument.Parse(text).Root;
        }

        private static List<string> Values(XElement root, string name)
        {
            return root.Descendants().Where(e => e.Name.LocalName == name).Select(e => e.Value).ToList();
        }

        private static string Value(XElement root, string name)
        {
            // First throws if no element has the name, so a missing field fails the test with an
            // exception.
            return Values(root, name).First();
        }
    }
}
