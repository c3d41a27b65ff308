/*
 * Drives the project-management REST service end to end against its SQL Server database. Each test
 * writes its rows straight into the tables, calls the service over HTTP through Site, parses the
 * XML reply and checks the reply and the rows it leaves behind. Install, Pipeline and WorkOrder
 * build cases at a given node. Tests that need flow, event or dictionary configuration insert it
 * and remove it in finally blocks, so the shared configuration tables stay as they were for the
 * next test. Names carry Run so that a filter matches only this run's rows, because the database
 * is never emptied between runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using CityInterface.Stubs;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.WorkflowData;

namespace CityInterface.Tests
{
    /// <summary>
    /// 170_PelraRel at PelraRel/ProjectManageREST.svc (answers XML): the meter installation projects (户表报装流程), their
    /// users and meters, drawings, construction, boxes and statistics; the pipeline projects (招标, 自建) with their
    /// payments and deposits; the repair flows' valves and maintenance statistics; the SMS replies and time limits; the
    /// hotline's and the 工改 system's cases; and its flow hooks (PatrolInterface, 接口配置 PelraRel.dll).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class PelraRelTests
    {
        /// <summary>
        /// Relative paths given to Get and Post are joined to this base. The case-manager and
        /// workflow-engine calls pass absolute paths to Site or Soap instead.
        /// </summary>
        private const string Service = "/PelraRel/ProjectManageREST.svc/";
        /// <summary>
        /// Eight hex characters of a fresh GUID, fixed for the whole test process. Appending it to
        /// project names, reporters and workbook names keeps each filter on this run's rows, even
        /// with leftovers from earlier runs in the same tables.
        /// </summary>
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Shared by every test for ID0 values, step ids and file numbers. Each kind of row draws
        /// from its own range: 400–500 million for work orders, 600–700 million for steps, and so
        /// on.
        /// </summary>
        private static readonly Random random = new Random();

        private static string Q(string value)
        {
            // Percent-escapes a query value so Chinese names, semicolons and spaces reach the
            // service intact. Null becomes the empty string first, because Uri.EscapeDataString
            // throws on null; Q(null) therefore sends an empty filter.
            return Uri.EscapeDataString(value ?? "");
        }

        private static XElement Get(string path)
        {
            // Every answer of this service is XML, so the text is parsed at once. A reply that is
            // not XML makes XElement.Parse throw and fails the test at the call.
            return XElement.Parse(Site.Get(Service + path));
        }

        private static XElement Post(string path, JToken body)
        {
            // The body goes out as the JToken's JSON text. The reply is parsed like Get's.
            return XElement.Parse(Site.Post(Service + path, body.ToString()));
        }

        /// <summary>The items of a reply (getMe's children), or the elements of that local name.</summary>
        private static List<XElement> Items(XElement reply, string name = null)
        {
            // With a name, every descendant of that local name is collected at any depth, which is
            // how nested lists such as TableMetaData are reached. Without a name, only the direct
            // children of getMe count. Example: <R><getMe><a/><b/></getMe><statusCode/></R> gives
            // [a, b].
            if (name != null) return reply.Descendants().Where(e => e.Name.LocalName == name).ToList();
            XElement me = reply.Elements().FirstOrDefault(e => e.Name.LocalName == "getMe");
            // A reply without getMe, such as a refusal, gives an empty list, so Is.Empty
            // assertions pass instead of throwing.
            return me == null ? new List<XElement>() : me.Elements().ToList();
        }

        private static string Field(XElement e, string name)
        {
            // Returns the text of the first descendant with that local name in document order, at
            // any depth, or null when there is none. Namespaces are ignored, so the WCF
            // data-contract namespaces of the reply do not matter.
            return e.Descendants().Where(c => c.Name.LocalName == name).Select(c => c.Value).FirstOrDefault();
        }

        private static string Status(XElement reply)
        {
            // Status codes are compared as strings, "0000" for success. Because Field searches all
            // depths, the code is found wherever the reply nests it.
            return Field(reply, "statusCode");
        }

        private static string NewCaseNo(string prefix)
        {
            // Builds the prefix, a dash and ten hex characters of a new GUID. NewCaseNo("PR")
            // gives 13 characters, unique per call, so no two tests share a case number.
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A work order at the node given: its FLOWDOINGCASE, 工单流程状态表 and FLOW_CASEINFO rows.</summary>
        private static void WorkOrder(string caseNo, string flow, string node, int handler = 0)
        {
            // Places the case at the node: its FLOWDOINGCASE row holds the flow, activity name and
            // handler id, 0 unless a handler is given. ID0 is drawn from 400,000,000–499,999,999.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID) VALUES (@p0, @p1, @p2, @p3, @p4)", random.Next(400000000, 500000000), caseNo, flow, node, handler);
            // The case number serves as both event number and work-order number, and 是否结束 = 0
            // leaves the flow open.
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, @p1, @p2, 0)", caseNo, flow, DateTime.Now);
            // 历史标志 0 on the case-info row.
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 历史标志) VALUES (@p0, 0)", caseNo);
        }

        /// <summary>An installation application of 户表报装流程 at the node given.</summary>
        private static string Install(string name, string node, string nature = "单位用户")
        {
            // Gives the application a new "PR-" number that serves as event number and work-order
            // number. The acceptance number is "SL" plus the case number, which the project list
            // returns as AcceptNO.
            string caseNo = NewCaseNo("PR");
            // 是否删除 0 and 事件状态 处理中 give an open, undeleted application. The nature defaults to
            // 单位用户, and tests pass 散户 when they need a second nature to count apart.
            Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工单编号, 受理编号, 工程名称, 工程地址, 申报人姓名, 业务性质, 申报业务类型, 上报人名称, 上报时间, 是否删除) " +
                    "VALUES (@p0, N'户表报装申请', N'处理中', @p0, @p1, @p2, N'海景路2号', N'报装人', @p3, N'新装', N'测试甲', @p4, 0)", caseNo, "SL" + caseNo, name, nature, DateTime.Now);
            // Installation applications always run on 户表报装流程.
            WorkOrder(caseNo, "户表报装流程", node);
            return caseNo;
        }

        /// <summary>A pipeline project in its event table (管道招标立项事件 or 管道自建立项事件) at the node given.</summary>
        private static string Pipeline(string table, string source, string name, string node)
        {
            // The event table's name cannot be bound as a parameter, so it is bracketed into the
            // statement. Every caller here passes 管道招标立项事件 or 管道自建立项事件.
            string caseNo = NewCaseNo("PG");
            // 立项日期 and 上报时间 both take today's date through @p3.
            Execute("INSERT INTO [" + table + "] (事件编号, 事件状态, 工单编号, 工程名称, 工程地址, 工程来源, 工程性质, 立项日期, 上报人名称, 上报时间) " +
                    "VALUES (@p0, N'处理中', @p0, @p1, N'滨海路3号', @p2, N'新建', @p3, N'测试甲', @p3)", caseNo, name, source, DateTime.Today);
            // The flow follows the source: 招标工程 goes to 管道工程招标流程, and any other source goes to
            // 管道工程自建流程.
            WorkOrder(caseNo, source == "招标工程" ? "管道工程招标流程" : "管道工程自建流程", node);
            return caseNo;
        }

        [Test]
        public void TestAnswersSuccess()
        {
            // The plainest call: CaseManage/test answers the bare text success.
            Assert.That(Get("CaseManage/test").Value, Is.EqualTo("success"));
        }

        [Test]
        public void ProjectListShowsTheInstallationsAtTheirStep()
        {
            // The run tag in the name lets the asserted ProjectName be told apart from earlier
            // runs' projects.
            string caseNo = Install("PR工程" + Run, "装表通知");
            // The query ends with sortFields=, so each call appends its own sort: first a plain
            // field, then the same field followed by a statement.
            string query = "ProjectManage/GetProjectInfoWithPaging?pageSize=10&pageIndex=1&direction=desc&state=&activeName=&caseNo=" + caseNo + "&projectInfo=&dateFrom=&dateTo=&sortFields=";
            // Filtering on the case number leaves exactly one item; Single fails on zero or on
            // several.
            XElement item = Items(Get(query + Q("上报时间"))).Single();
            // An open case reports FinishState 进行中. AcceptNO comes back as the "SL" number Install
            // wrote.
            Assert.That(new[] { Field(item, "CaseNO"), Field(item, "ProjectName"), Field(item, "ActiveName"), Field(item, "FinishState"), Field(item, "AcceptNO") },
                Is.EqualTo(new[] { caseNo, "PR工程" + Run, "装表通知", "进行中", "SL" + caseNo }));
            // The list of active names includes the node this case sits at.
            Assert.That(Items(Get("ProjectManage/GetProjectActiveName")).Select(e => e.Value), Does.Contain("装表通知"));
            // A sort that is not a list of field names is refused before any query.
            Assert.That(Status(Get(query + Q("上报时间;drop table x"))), Is.EqualTo("1004"));
        }

        [Test]
        public void FlowNodesAndTheirTablesGiveACasesRecords()
        {
            EnsureFlow();
            string caseNo = Install("PR流程" + Run, "受理");
            // The 审核 node's table gets a row for this case, so the case-record lookup has
            // something to find for it.
            Execute("INSERT INTO 户表报装工程信息表 (工单编号, 施工队) VALUES (@p0, N'一队')", caseNo);
            // Deleting before inserting means a run whose cleanup never happened cannot leave the
            // test flow's nodes doubled.
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            // Two nodes, each naming its own table. The node list is expected back in this order.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 表名) VALUES (N'测试流程', N'受理', N'户表报装申请'), (N'测试流程', N'审核', N'户表报装工程信息表')");
            try
            {
                Assert.That(Items(Get("ProjectManage/GetProjectFlowNodes?flowName=" + Q("测试流程"))).Select(e => e.Value), Is.EqualTo(new[] { "受理", "审核" }));
                Assert.That(Items(Get("ProjectManage/GetProjectMainTblByFlowInfo?flowName=" + Q("测试流程") + "&nodeName=" + Q("审核"))).Select(e => e.Value), Is.EqualTo(new[] { "户表报装工程信息表" }));
                // Asking for 审核 returns the tables of every node up to and including it: 受理's
                // application, then 审核's info table.
                List<XElement> tables = Items(Get("ProjectManage/GetProjectMainTblInfoByCaseNoAndFlowInfo?caseno=" + caseNo + "&flowName=" + Q("测试流程") + "&nodeName=" + Q("审核")));
                Assert.That(tables.Select(t => Field(t, "tableName")), Is.EqualTo(new[] { "户表报装申请", "户表报装工程信息表" }));
                // The second table's ID is the key of the row written above for this case.
                Assert.That(Field(tables[1], "ID"), Is.EqualTo(Convert.ToString(Scalar("SELECT ID FROM 户表报装工程信息表 WHERE 工单编号 = @p0", caseNo))));
                // An empty flow name is refused with 0001 and its message before any lookup.
                XElement refused = Get("ProjectManage/GetProjectFlowNodes?flowName=");
                Assert.That(new[] { Status(refused), Field(refused, "errMsg") }, Is.EqualTo(new[] { "0001", "流程名不能为空" }));
            }
            finally
            {
                // The test flow's node configuration is removed even when an assertion fails,
                // because other tests set up their own nodes for 测试流程.
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            }
        }

        [Test]
        public void PipelineProjectsAndTheirPayments()
        {
            string caseNo = Pipeline("管道招标立项事件", "招标工程", "PR管道" + Run, "施工");
            // nodeName is the last parameter, so the same query is run once with the project's
            // node and once with another node.
            string query = "ProjectManage/GetPipeProjectInfoWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&projectSource=" + Q("招标工程") +
                           "&caseNo=" + caseNo + "&projectInfo=&dateFrom=&dateTo=&nodeName=";
            // The project sits at 施工, so the 施工 filter finds it and the 竣工验收 filter does not.
            XElement item = Items(Get(query + Q("施工"))).Single();
            Assert.That(new[] { Field(item, "ProjectName"), Field(item, "ActiveName"), Field(item, "ProjectSource") }, Is.EqualTo(new[] { "PR管道" + Run, "施工", "招标工程" }));
            Assert.That(Items(Get(query + Q("竣工验收"))), Is.Empty);

            string type = "PR材料款" + Run;
            // Three payments: two of this run's type (100.5 to 甲公司, 200 to 乙公司) and one of another
            // type (7 to 甲公司).
            Execute("INSERT INTO 管道工程支出管理信息表 (工单编号, 支出类别, 收款单位, 拨款金额) VALUES (@p0, @p1, N'甲公司', 100.5), (@p0, @p1, N'乙公司', 200), (@p0, N'PR其他', N'甲公司', 7)", caseNo, type);
            // Filtering by type leaves the first two, in ascending ID order.
            List<XElement> payments = Items(Get("ProjectManage/GetPojPaymentWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseno=" + caseNo + "&paymentType=" + Q(type) + "&getMoneyUnit="));
            Assert.That(payments.Select(p => Field(p, "getMoneyUnit")), Is.EqualTo(new[] { "甲公司", "乙公司" }));
            // Sum over the type with no unit filter: 100.5 + 200 = 300.5.
            Assert.That(Items(Get("ProjectManage/GetProjectPaymentMoney?caseno=" + caseNo + "&paymentType=" + Q(type) + "&getMoneyUnit=")).Single().Value, Is.EqualTo("300.5"));
            // With no type and the unit filter 甲, the 甲公司 rows of both types are summed: 100.5 + 7
            // = 107.5. A part of the unit's name is enough to match.
            Assert.That(Items(Get("ProjectManage/GetProjectPaymentMoney?caseno=" + caseNo + "&paymentType=&getMoneyUnit=" + Q("甲"))).Single().Value, Is.EqualTo("107.5"));
            // A type becomes listable as soon as a payment uses it.
            Assert.That(Items(Get("ProjectManage/GetPaymentTypes")).Select(e => e.Value), Does.Contain(type));

            Execute("INSERT INTO 户表报装竣工图信息表 (工单编号, 工程名称, 竣工图编号, 竣工图) VALUES (@p0, N'竣工工程', N'JG-1', N'竣工图/a.dwg')", caseNo);
            // The drawing row comes back with its number and file as Map1NO and Map1File.
            XElement map = Items(Get("ProjectManage/GetMapHookWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseNo=" + caseNo)).Single();
            Assert.That(new[] { Field(map, "Map1NO"), Field(map, "Map1File") }, Is.EqualTo(new[] { "JG-1", "竣工图/a.dwg" }));
            // A sort carrying a comment marker is refused with 1004.
            Assert.That(Status(Get("ProjectManage/GetMapHookWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("ID desc--") + "&direction=asc&caseNo=" + caseNo)), Is.EqualTo("1004"));
        }

        [Test]
        public void DepositsAreListedByExpiryAndConfirmed()
        {
            // Both projects share one name, so a quickIndex of that name finds both, one in each
            // source's tables.
            string tender = Pipeline("管道招标立项事件", "招标工程", "PR质保" + Run, "施工");
            string self = Pipeline("管道自建立项事件", "自建工程", "PR质保" + Run, "施工");
            // The tender's road deposit expired three days ago and its construction deposit is due
            // in a year; the migrant-workers deposit is 300.
            Execute("INSERT INTO 管道招标施工前准备 (工单编号, 道路修复质量保证金, 道路修复质量保证金到期日期, 施工质量保证金, 施工质量保证金到期日期, 农民工保证金金额) VALUES (@p0, 1000, @p1, 500, @p2, 300)",
                tender, DateTime.Today.AddDays(-3), DateTime.Today.AddYears(1));
            // The self-built project's road deposit is due in a year; its workers deposit is 200.
            Execute("INSERT INTO 管道自建施工前准备 (工单编号, 道路修复质量保证金, 道路修复质量保证金到期日期, 农民工保证金金额) VALUES (@p0, 800, @p1, 200)", self, DateTime.Today.AddYears(1));

            // The query ends with confirmCondition=, so the confirm state and then expireType are
            // appended per call.
            string road = "ProjectManage/GetQualityGuaranteeDeposit?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&quickIndex=" + Q("PR质保" + Run) + "&dateFrom=&dateTo=&confirmCondition=";
            // Unconfirmed and expired: only the tender, whose 1000 expired three days ago.
            XElement due = Items(Get(road + Q("未确认") + "&expireType=" + Q("已到期"))).Single();
            Assert.That(new[] { Field(due, "工程编号"), Field(due, "质保金金额"), Field(due, "到期类型") }, Is.EqualTo(new[] { tender, "1000", "已到期" }));
            // Any confirmation and not yet expired: only the self-built project, due in a year.
            Assert.That(Items(Get(road + Q("全部") + "&expireType=" + Q("未到期"))).Select(e => Field(e, "工程编号")), Is.EqualTo(new[] { self }));

            // type=DL confirms the road deposit. The project's source picks which preparation
            // table is written.
            XElement confirmed = Post("ProjectManage/ConfirmInfo?type=DL", new JObject { ["工程来源"] = "招标工程", ["工程编号"] = tender });
            // The value is the number of rows changed, here 1.
            Assert.That(Items(confirmed).Single().Value, Is.EqualTo("1"));
            // Once confirmed, the tender leaves the unconfirmed list and appears under 确认.
            Assert.That(Items(Get(road + Q("未确认") + "&expireType=" + Q("已到期"))), Is.Empty);
            Assert.That(Items(Get(road + Q("确认") + "&expireType=" + Q("全部"))).Select(e => Field(e, "工程编号")), Is.EqualTo(new[] { tender }));

            // type SG lists construction deposits instead: the tender's 500, unconfirmed and due
            // in a year. The self-built project has none.
            XElement construction = Items(Get("ProjectManage/GetSGQualityGuaranteeDepositWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&quickIndex=" + tender +
                                              "&dateFrom=&dateTo=&confirmCondition=" + Q("未确认") + "&expireType=" + Q("未到期"))).Single();
            Assert.That(Field(construction, "质保金金额"), Is.EqualTo("500"));
            Assert.That(Items(Post("ProjectManage/ConfirmInfo?type=SG", new JObject { ["工程来源"] = "招标工程", ["工程编号"] = tender })).Single().Value, Is.EqualTo("1"));
            // The confirmation writes 确认 into the tender's 施工质量保证金退回确认 column.
            Assert.That(Scalar("SELECT 施工质量保证金退回确认 FROM 管道招标施工前准备 WHERE 工单编号 = @p0", tender), Is.EqualTo("确认"));

            // The refund list covers the migrant-workers deposits of both sources.
            string refunds = "ProjectManage/GetRefundOfDeposit?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&quickIndex=" + Q("PR质保" + Run) + "&dateFrom=&dateTo=&expireType=&confirmCondition=";
            // Both are unconfirmed: 300 and 200, in no asserted order.
            Assert.That(Items(Get(refunds + Q("未确认"))).Select(e => Field(e, "质保金金额")), Is.EquivalentTo(new[] { "300", "200" }));
            Assert.That(Items(Post("ProjectManage/RefundOfDepositConfirmInfo", new JObject { ["工程来源"] = "自建工程", ["工程编号"] = self })).Single().Value, Is.EqualTo("1"));
            // After the self-built refund is confirmed, only the tender's remains.
            Assert.That(Items(Get(refunds + Q("未确认"))).Select(e => Field(e, "工程编号")), Is.EqualTo(new[] { tender }));

            // A project of no known source names no table: refused.
            Assert.That(Status(Post("ProjectManage/ConfirmInfo?type=DL", new JObject { ["工程来源"] = "其他工程", ["工程编号"] = tender })), Is.EqualTo("1004"));
        }

        [Test]
        public void SettlementDepositsDueAreReminded()
        {
            string tender = Pipeline("管道招标立项事件", "招标工程", "PR结算" + Run, "结算"), self = Pipeline("管道自建立项事件", "自建工程", "PR结算" + Run, "结算");
            // The tender's deposit of 50 falls due in May.
            Execute("INSERT INTO 管道招标结算 (工单编号, 质保金, 质保金到期日期, 保质金到期确认) VALUES (@p0, 50, '2031-05-01', N'未确认')", tender);
            // The self-built deposit of 60 falls due in May. A third row of 70, due in September,
            // belongs to a case number with no pipeline event.
            Execute("INSERT INTO 管道自建结算 (工单编号, 质保金, 质保金到期日期, 保质金到期确认) VALUES (@p0, 60, '2031-05-02', N'未确认'), (@p1, 70, '2031-09-01', N'未确认')", self, NewCaseNo("PG"));
            // The reminder for a time in June lists deposits due by then: the tender's 50 and the
            // self-built 60. The September one is later, and the filter on the run's project name
            // keeps out other tests' rows.
            List<XElement> due = Items(Get("ProjectManage/GetQualityGuaranteeDepositNoPaging?time=2031-06-01&state=" + Q("确认"))).Where(e => Field(e, "工程名称") == "PR结算" + Run).ToList();
            Assert.That(due.Select(e => Field(e, "工程编号") + "/" + Field(e, "质保金金额")), Is.EquivalentTo(new[] { tender + "/50", self + "/60" }));
            // A time in April, before both May due dates, lists neither.
            Assert.That(Items(Get("ProjectManage/GetQualityGuaranteeDepositNoPaging?time=2031-04-01&state=" + Q("确认"))).Where(e => Field(e, "工程名称") == "PR结算" + Run), Is.Empty);
        }

        [Test]
        public void CompletionDrawingsAreListedForTheirHandlerAndCopied()
        {
            EnsureUsers();
            string caseNo = Install("PR竣工" + Run, "竣工图审核");
            // The acceptance holds drawing JG-7, which the sync below copies on.
            Execute("INSERT INTO 户表报装验收表 (工单编号, 验收时间, 验收状态, 竣工图编号, 竣工图) VALUES (@p0, @p1, N'合格', N'JG-7', N'竣工图/7.dwg')", caseNo, DateTime.Now);
            // The info row names user A as the drawing handler, so the list is filtered by that
            // user.
            Execute("INSERT INTO 户表报装工程信息表 (工单编号, 施工队, 竣工图负责人) VALUES (@p0, N'二队', N'测试甲')", caseNo);
            // A GIS update order tied to the project by 工程编号; the sync and the edit both write to
            // it.
            Execute("INSERT INTO GIS更新工单表 (工单编号, 工程编号) VALUES (@p0, @p1)", NewCaseNo("GIS"), caseNo);
            // The query ends with userid=, so the same list is asked for as user A and as user B.
            string list = "ProjectManage/GetCompletionFigureInfoWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&state=&activeName=&bizType=&projectInfo=" + caseNo + "&dateFrom=&dateTo=&userid=";
            XElement item = Items(Get(list + UserA)).Single();
            Assert.That(new[] { Field(item, "CaseNO"), Field(item, "ActiveName") }, Is.EqualTo(new[] { caseNo, "竣工图审核" }));
            Assert.That(Items(Get(list + UserB)), Is.Empty, "the drawing is A's");

            // The acceptance's drawing to the application and the GIS update order.
            Assert.That(Items(Get("ProjectManage/CompletionFigureInfoSync?caseno=" + caseNo + "&flowName=" + Q("户表报装流程") + "&nodeName=" + Q("竣工图绘制"))).Single().Value, Is.EqualTo("success"));
            // After the sync, the application holds the acceptance's drawing number and file,
            // joined here with '|'.
            Assert.That(Scalar("SELECT 竣工图编号 + '|' + 竣工图 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("JG-7|竣工图/7.dwg"));
            // The GIS update order gets the drawing number as well.
            Assert.That(Scalar("SELECT 竣工图编号 FROM GIS更新工单表 WHERE 工程编号 = @p0", caseNo), Is.EqualTo("JG-7"));
            // A case with no acceptance row gets 0001 and 无相关信息.
            XElement none = Get("ProjectManage/CompletionFigureInfoSync?caseno=" + NewCaseNo("PR") + "&flowName=" + Q("户表报装流程") + "&nodeName=");
            Assert.That(new[] { Status(none), Field(none, "errMsg") }, Is.EqualTo(new[] { "0001", "无相关信息" }));

            // An edit of the drawing goes to each table named.
            var meta = new JObject { ["Values"] = new JArray(
                new JObject { ["FieldName"] = "工单编号", ["FieldValue"] = caseNo }, new JObject { ["FieldName"] = "竣工图编号", ["FieldValue"] = "JG-8" }, new JObject { ["FieldName"] = "竣工图", ["FieldValue"] = "竣工图/8.dwg" }) };
            // Three tables, comma-separated, and an empty id. The rows are found through the 工单编号
            // value in the body.
            XElement edited = Post("ProjectManage/CompletionFigureEidtDate?tableName=" + Q("户表报装工程信息表,户表报装申请,GIS更新工单表") + "&id=", meta);
            // One row changed in each of the three tables gives 3.
            Assert.That(Items(edited).Single().Value, Is.EqualTo("3"));
            // Two of the three tables are checked, joined by '/'.
            Assert.That(Scalar("SELECT 竣工图编号 FROM 户表报装工程信息表 WHERE 工单编号 = @p0", caseNo) + "/" + Scalar("SELECT 竣工图 FROM GIS更新工单表 WHERE 工程编号 = @p0", caseNo), Is.EqualTo("JG-8/竣工图/8.dwg"));

            // The pipeline projects' drawings, by the construction's drawing handler.
            string pipe = Pipeline("管道自建立项事件", "自建工程", "PR竣工" + Run, "竣工图绘制");
            // For pipeline projects the handler is read from the self-built construction table,
            // 管道自建施工.
            Execute("INSERT INTO 管道自建施工 (工单编号, 竣工图负责人) VALUES (@p0, N'测试甲')", pipe);
            // flowName picks the pipeline flow whose tables are searched.
            string gd = "ProjectManage/GetCompletionFigureInfoOfGDWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&state=&activeName=&bizType=&projectInfo=" + pipe + "&dateFrom=&dateTo=&flowName=" + Q("管道工程自建流程") + "&userid=";
            Assert.That(Items(Get(gd + UserA)).Select(e => Field(e, "CaseNO")), Is.EqualTo(new[] { pipe }));
            Assert.That(Items(Get(gd + UserB)), Is.Empty);
        }

        [Test]
        public void ACasesRecordsOfDepositsCancellationsReworkAndAudit()
        {
            EnsureFlow();
            string caseNo = Install("PR记录" + Run, "施工");
            // The deposit record below uses step + 1 as its own id.
            int step = random.Next(600000000, 700000000);
            // A step of this case at the test flow's start activity, dated a day back. The deposit
            // record points to it.
            Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 承办时间) VALUES (@p0, @p1, @p2, @p3, @p4)", step, caseNo, FlowId, StartActivity, DateTime.Now.AddDays(-1));
            // Marks the FLOW_GROUPS row whose 机构ID equals UserA with 类型 1. The deposit's Depart is
            // then expected as 受理岗.
            Execute("UPDATE FLOW_GROUPS SET 类型 = 1 WHERE 机构ID = @p0", UserA);
            // 案件记录 ties the deposit to the step, and 沉淀人 is user A.
            Execute("INSERT INTO FLOW_DEPOIST (沉淀ID, 案件记录, 沉淀人, 沉淀意见, 沉淀时间) VALUES (@p0, @p1, @p2, N'等图纸', @p3)", step + 1, step, UserA, DateTime.Now);
            XElement deposit = Items(Get("ProjectManage/GetDepositTableData?caseNo=" + caseNo)).Single();
            // NodeName is 受理, the step's activity, even though the work order sits at 施工.
            Assert.That(new[] { Field(deposit, "OperOpinion"), Field(deposit, "OperMan"), Field(deposit, "NodeName"), Field(deposit, "Depart") }, Is.EqualTo(new[] { "等图纸", "测试甲", "受理", "受理岗" }));

            // Two history rows: direction -3 and direction 1. Only the -3 row is listed as a
            // cancellation.
            Execute("INSERT INTO 工单历史操作记录表 (工单编号, 节点名称, 操作人名称, 操作时间, 移交方向, 描述) VALUES (@p0, N'施工', N'测试乙', @p1, -3, N'重复申请'), (@p0, N'施工', N'测试乙', @p1, 1, N'移交')", caseNo, DateTime.Now);
            Assert.That(Items(Get("ProjectManage/GetCancelTableData?caseNo=" + caseNo)).Select(e => Field(e, "OperOpinion")), Is.EqualTo(new[] { "重复申请" }));

            string rework = NewCaseNo("RW"), audit = NewCaseNo("PA");
            // The rework event is tied to the installation through 户表工程编号.
            Execute("INSERT INTO 返工事件 (事件编号, 事件状态, 工单编号, 户表工程编号, 上报人名称, 发起返工原因) VALUES (@p0, N'处理中', @p0, @p1, N'测试甲', N'漏水')", rework, caseNo);
            // The rework has two FLOWDOINGCASE rows at the same node, one per handler. The Single
            // below still sees one rework item.
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 活动名称, 承办人) VALUES (@p0, @p1, N'施工整改', N'甲'), (@p2, @p1, N'施工整改', N'乙')", random.Next(700000000, 800000000), rework, random.Next(800000000, 900000000));
            // currentNode comes from the rework's own work order, not from the installation's.
            XElement reworked = Items(Get("ProjectManage/GetReworkTableData?caseNo=" + caseNo)).Single();
            Assert.That(new[] { Field(reworked, "caseNo"), Field(reworked, "Reason"), Field(reworked, "currentNode") }, Is.EqualTo(new[] { rework, "漏水", "施工整改" }));
            // The partial audit is tied through 户表工单编号; its Reason is 报装备注.
            Execute("INSERT INTO 部分装表审核事件表 (事件编号, 事件状态, 工单编号, 户表工单编号, 上报人名称, 报装备注) VALUES (@p0, N'处理中', @p0, @p1, N'测试甲', N'先装三户')", audit, caseNo);
            Assert.That(Items(Get("ProjectManage/GetExamineTableData?caseNo=" + caseNo)).Select(e => Field(e, "Reason")), Is.EqualTo(new[] { "先装三户" }));

            // The meters whose file numbers an account confusion event names.
            string file = "PF" + random.Next(100000, 999999);
            // The second meter's file number is the first's with a 9 added, so only an exact match
            // leaves the second meter out.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 档案编号, 用户名称) VALUES (@p0, @p1, N'错乱户'), (@p0, @p2, N'正常户')", caseNo, file, file + "9");
            // The confusion event names the first meter's file number.
            Execute("INSERT INTO 立户信息错乱事件 (事件编号, 工单编号, 错乱用户档案编号) VALUES (@p0, @p0, @p1)", NewCaseNo("LH"), file);
            Assert.That(Items(Get("ProjectManage/GetUserTableData?caseNo=" + caseNo)).Select(e => Field(e, "UserName")), Is.EqualTo(new[] { "错乱户" }));
            // A case with no rework gives an empty list.
            Assert.That(Items(Get("ProjectManage/GetReworkTableData?caseNo=" + NewCaseNo("PR"))), Is.Empty);
        }

        [Test]
        public void AMetersTeamIsItsProjects()
        {
            string caseNo = Install("PR施工队" + Run, "安装水表");
            Execute("INSERT INTO 户表报装工程信息表 (工单编号, 施工队) VALUES (@p0, N'三队')", caseNo);
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 用户名称) VALUES (@p0, N'甲户')", caseNo);
            // The meter's own ID is the key; the team is read from its project's info row.
            object id = Scalar("SELECT ID FROM 户表报装用户水表表 WHERE 工单编号 = @p0", caseNo);
            Assert.That(Get("ProjectManage/GetSGD?ID=" + id).Value, Is.EqualTo("三队"));
            // An ID with a letter added matches no meter, and the answer's text is empty.
            Assert.That(Get("ProjectManage/GetSGD?ID=" + id + "a").Value, Is.Empty);
        }

        /// <summary>
        /// A partial audit and a rework launched from an installation: each a case of its event (部分装表审核, 返工事件) on the
        /// test flow, created through 302's case manager by user A (of the station 站点_PR) and handed to B, naming the meters it takes.
        /// </summary>
        [Test]
        public void PartialAuditsAndReworksAreLaunchedForTheMetersGiven()
        {
            EnsureFlow();
            // The station group is deleted and recreated, so a run that stopped halfway does not
            // leave two of it.
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID = 95170");
            // 类型 2 and the code '2-95170' mark it as a station. User A is added to it next.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (95170, N'站点_PR', 2, '2-95170')");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 95170)", UserA);
            string caseNo = Install("PR部分审核" + Run, "安装水表");
            // The builder written here becomes the rework's original builder, and the contact and
            // team are filled in for the launch.
            Execute("UPDATE 户表报装申请 SET 联系人姓名 = N'联系人', 施工队 = N'一队', 施工人员 = N'张工' WHERE 工单编号 = @p0", caseNo);
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 用户名称) VALUES (@p0, N'一户'), (@p0, N'二户'), (@p0, N'三户')", caseNo);
            string[] ids = Enumerable.Range(0, 3).Select(i => Convert.ToString(Scalar("SELECT ID FROM 户表报装用户水表表 WHERE 工单编号 = @p0 ORDER BY ID LIMIT 1 OFFSET " + i, caseNo))).ToArray();
            // undertakeMen is "activity/user", naming the next step and its handler, B. ids names
            // the first two meters only.
            string launch = "caseNo=" + caseNo + "&undertakeMen=" + CheckActivity + "/" + UserB + "&userId=" + UserA + "&opinion=" + Q("先审两户") + "&ids=" + ids[0] + "," + ids[1];

            // Before either event is configured, the launch is refused with 12001.
            XElement refused = Get("LaunchPartAudit?" + launch);
            Assert.That(new[] { Status(refused), Field(refused, "errMsg") }, Is.EqualTo(new[] { "12001", "部分装表审核事件未配置" }));
            // Both events may be launched (是否发起 1), each with its own business code and main
            // table.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 是否发起) VALUES (N'部分装表审核', N'PR户表', 'PRBF', N'部分装表审核事件表', 1), (N'返工事件', N'PR户表', 'PRFG', N'返工事件', 1)");
            // Both events run on the test flow, so the launched cases take its nodes.
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (N'部分装表审核', N'测试流程'), (N'返工事件', N'测试流程')");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            // The test flow's two nodes with their operation types; 审核 is where the launch hands
            // the case to B.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'测试流程', N'受理', N'上报'), (N'测试流程', N'审核', N'审核')");
            try
            {
                XElement launched = Get("LaunchPartAudit?" + launch);
                // Anything but 12001 counts as launched; the reply text is printed when it fails.
                Assert.That(Status(launched), Is.Not.EqualTo("12001"), launched.ToString());
                // The audit's work-order number is found through the installation case it names.
                string audit = Convert.ToString(Scalar("SELECT 工单编号 FROM 部分装表审核事件表 WHERE 户表工单编号 = @p0", caseNo));
                Assert.That(audit, Is.Not.Empty);
                // The audit case is in B's hands.
                Assert.That(Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", audit), Is.EqualTo(UserB), "at 审核");
                // Exactly the two meters named in ids are marked as launched under the audit.
                Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装用户水表表 WHERE 部分审核工单编号 = @p0 AND 部分审核发起状态 = N'已发起'", audit), Is.EqualTo(2));
                Assert.That(Items(Get("ProjectManage/GetExamineTableData?caseNo=" + caseNo)).Select(e => Field(e, "caseNo")), Is.EqualTo(new[] { audit }));

                // Same query with ids swapped for the third meter, launching a rework for it
                // alone.
                Assert.That(Status(Get("LaunchBackWork?" + launch.Replace("&ids=" + ids[0] + "," + ids[1], "&ids=" + ids[2]))), Is.Not.EqualTo("12001"));
                string rework = Convert.ToString(Scalar("SELECT 工单编号 FROM 返工事件 WHERE 户表工程编号 = @p0", caseNo));
                // The third meter points to the rework order and its rework state reads 施工整改中.
                Assert.That(Scalar("SELECT 施工返工工单编号 + '/' + 施工返工状态 FROM 户表报装用户水表表 WHERE ID = @p0", ids[2]), Is.EqualTo(rework + "/施工整改中"));
                // The rework takes the original builder from the application's 施工人员 and its reason
                // from the opinion.
                Assert.That(Scalar("SELECT 原施工人姓名 + '/' + 发起返工原因 FROM 返工事件 WHERE 工单编号 = @p0", rework), Is.EqualTo("张工/先审两户"));
                // Launching a rework turns the application's state to 返工中.
                Assert.That(Scalar("SELECT 事件状态 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("返工中"));
            }
            finally
            {
                // The event and flow configuration goes in every case, so later launches see no
                // configured events.
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 IN (N'部分装表审核', N'返工事件')");
                Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 IN (N'部分装表审核', N'返工事件')");
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            }
        }

        [Test]
        public void ApplicationsWithoutAWorkOrderAreListedAndDeleted()
        {
            string reporter = "PR上报人" + Run;
            // The application has no 工单编号, which is what puts it on this list.
            Execute("INSERT INTO 户表报装申请 (事件编号, 受理编号, 工程名称, 上报人名称, 上报时间, 联系人电话号码) VALUES (@p0, @p1, N'未派工程', @p2, @p3, '13900000001')", NewCaseNo("EV"), "SL" + Run, reporter, DateTime.Now);
            // The list is filtered by reporter, appended last.
            string list = "GetLaunchNoHandlerEvent?pageSize=10&pageIndex=1&sortFields=ID&direction=desc&state=&eventInfo=&caseNo=&dateFrom=&dateTo=&userName=";
            XElement item = Items(Get(list + Q(reporter))).Single();
            // The contact's phone comes back as 申报人电话号码.
            Assert.That(new[] { Field(item, "工程名称"), Field(item, "申报人电话号码") }, Is.EqualTo(new[] { "未派工程", "13900000001" }));
            // Deleting by ID changes one row.
            Assert.That(Items(Post("DeleteLaunchNoHandlerEvent", new JObject { ["ID"] = int.Parse(Field(item, "ID")) })).Single().Value, Is.EqualTo("1"));
            Assert.That(Items(Get(list + Q(reporter))), Is.Empty);
            // The same ID again finds nothing: 1001 and its message.
            XElement again = Post("DeleteLaunchNoHandlerEvent", new JObject { ["ID"] = int.Parse(Field(item, "ID")) });
            Assert.That(new[] { Status(again), Field(again, "errMsg") }, Is.EqualTo(new[] { "1001", "没有删除成功" }));
        }

        [Test]
        public void ValvesOfAnEventAreReportedOnceAndCounted()
        {
            string eventCode = NewCaseNo("GF");
            // The valves are tied to the event both by ID (batch) and by number (single).
            Execute("INSERT INTO 关阀事件表 (事件编号, 事件名称) VALUES (@p0, N'关阀事件')", eventCode);
            object id = Scalar("SELECT ID FROM 关阀事件表 WHERE 事件编号 = @p0", eventCode);
            // The batch is sent as FM-2 then FM-1. The listing is expected sorted by number.
            var valves = new JArray(new JObject { ["编号"] = "FM-2", ["GIS图层"] = "阀门", ["位置"] = "东路口", ["开关状态"] = "关" }, new JObject { ["编号"] = "FM-1", ["GIS图层"] = "阀门", ["位置"] = "西路口", ["开关状态"] = "开" });
            // Two valves added by event ID, then one by event number.
            Assert.That(Status(Post("AddValveOrderInfo?eventid=" + id, valves)), Is.EqualTo("0000"));
            XElement one = Post("AddOneValveInfo?eventCode=" + eventCode, new JObject { ["编号"] = "FM-3", ["GIS图层"] = "阀门", ["位置"] = "南路口", ["开关状态"] = "关" });
            Assert.That(Status(one), Is.EqualTo("0000"));
            // An empty info filter lists all three, ordered FM-1, FM-2, FM-3.
            Assert.That(Items(Get("GetValveOrderInfo?eventCode=" + eventCode + "&info=")).Select(v => Field(v, "编号")), Is.EqualTo(new[] { "FM-1", "FM-2", "FM-3" }));
            // The info filter matches the location: 南 finds only FM-3.
            Assert.That(Items(Get("GetValveOrderInfo?eventCode=" + eventCode + "&info=" + Q("南"))).Select(v => Field(v, "编号")), Is.EqualTo(new[] { "FM-3" }));
            // The notice counts by 开关状态: three valves, FM-1 open, FM-2 and FM-3 closed.
            Assert.That(Get("GetValveNotifyInfo?eventCode=" + eventCode).Value, Is.EqualTo("该事件一共关联3个阀门，当前开启状态有1个，关闭状态有2个；请先核查阀门状态，再进行工单移交。"));
            // A valve reported again is refused, and so is a report without an event.
            XElement again = Post("AddOneValveInfo?eventCode=" + eventCode, new JObject { ["编号"] = "FM-3", ["开关状态"] = "开" });
            Assert.That(new[] { Status(again), Field(again, "errMsg") }, Is.EqualTo(new[] { "3004", "EX3004：该阀门已经上报过，请重新选择！" }));
            // An empty event id and an id with no event are both refused with 1004.
            Assert.That(Status(Post("AddValveOrderInfo?eventid=", valves)), Is.EqualTo("1004"));
            Assert.That(Status(Post("AddValveOrderInfo?eventid=-1", valves)), Is.EqualTo("1004"), "an event that is not there");
        }

        [Test]
        public void TimeLimitsAreSetEditedAndDeleted()
        {
            string type = "PR新装" + Run;
            // Group, type, nature and node identify a setting; time and unit are its value.
            var limit = new JObject { ["groupName"] = "PR组", ["ywType"] = type, ["ywXz"] = "单位用户", ["nodeName"] = "报装申请", ["time"] = "3", ["unit"] = "天" };
            // An unknown flow still answers an ArrayOfstring element.
            Assert.That(Get("TimeOper/GetNodeNameByFlow?flowName=x").Name.LocalName, Is.EqualTo("ArrayOfstring"));
            // Adding answers an empty value on success.
            Assert.That(XElement.Parse(Site.Post(Service + "TimeOper/AddTimeSetting", limit.ToString())).Value, Is.Empty);
            // The same group, type, nature and node again gives the duplicate message.
            Assert.That(XElement.Parse(Site.Post(Service + "TimeOper/AddTimeSetting", limit.ToString())).Value, Is.EqualTo("已存在该配置，请检查！"));
            limit["nodeName"] = "勘察设计";
            Site.Post(Service + "TimeOper/AddTimeSetting", limit.ToString());
            // sortId is numbered in the order the settings were added: 1, then 2.
            List<XElement> set = Get("TimeOper/GetTimeSettingList?group=&xz=&node=&type=" + Q(type)).Elements().ToList();
            Assert.That(set.Select(e => Field(e, "nodeName") + "/" + Field(e, "sortId")), Is.EqualTo(new[] { "报装申请/1", "勘察设计/2" }));

            // The edit is sent as an array of settings, carrying the first one's id with the time
            // raised from 3 to 5.
            var edited = new JArray(new JObject { ["id"] = Field(set[0], "id"), ["groupName"] = "PR组", ["ywType"] = type, ["ywXz"] = "单位用户", ["nodeName"] = "报装申请", ["time"] = "5", ["sortId"] = "1", ["unit"] = "天" });
            Site.Post(Service + "TimeOper/EditTimeSetting", edited.ToString());
            // Deleting is a GET by id, here the second setting's.
            Site.Get(Service + "TimeOper/DelTimeSetting?id=" + Field(set[1], "id"));
            set = Get("TimeOper/GetTimeSettingList?group=&xz=&node=&type=" + Q(type)).Elements().ToList();
            // One setting remains, with the new time.
            Assert.That(set.Select(e => Field(e, "nodeName") + "/" + Field(e, "time")), Is.EqualTo(new[] { "报装申请/5" }));
        }

        /// <summary>
        /// The SMS of an installation's flow (its flow, nature and type named in the dictionary's 短信发送流程控制配置 and
        /// 户表报装流程控制配置), sent to the SMS platform's stand-in at the dictionary's URL地址; the user's reply rates it and an
        /// unanswered one is marked so after the valid hours.
        /// </summary>
        [Test]
        public void MessagesAreSentRatedAndTimedOut()
        {
            // The installation flow is enabled for SMS.
            Dictionary(86100, "短信发送流程控制配置", new[] { "户表报装流程", "1" });
            // Only the nature 单位用户 with the type 新装 is configured to send, which the second case
            // below breaks.
            Dictionary(86120, "户表报装流程控制配置", new[] { "单位用户", "新装" });
            Dictionary(86140, "短信发送内容配置", new[] { "户表工程管理系统", "您的报装已受理" }, new[] { "工单维修系统", "您的维修已受理" });
            // The sending interface settings. 有效时长 24 is the window of valid hours used by the
            // timeout check at the end.
            Dictionary(86160, "短信发送接口配置", new[] { "有效时长", "24" }, new[] { "企业名称", "PR水务" }, new[] { "用户名", "prsms" }, new[] { "签名", "水务" },
                new[] { "addSerial", "" }, new[] { "secretKey", "pr-key" }, new[] { "URL地址", "http://127.0.0.1:8120/sms/norsubmit" });
            // Replies are written back into 户表报装申请.
            Dictionary(86180, "短信回填表配置", new[] { "户表报装申请", "1" });
            // Both cases share a name. The second has the nature 散户, which no configuration names.
            string caseNo = Install("PR短信" + Run, "报装申请"), other = Install("PR短信" + Run, "报装申请", "散户");
            var messages = new List<KeyValuePair<string, string>>();
            // The messages list collects what is submitted while the block is open; the assertion
            // after it reads the list.
            using (new SmsGateway("http://127.0.0.1:8120/").NorSubmit("PR水务", "prsms", "pr-key", messages))
            {
                Site.Get(Service + "MessageOper/SendMessageTest?caseNo=" + caseNo + "&eventCode=" + caseNo);
                // The unconfigured case is answered with text naming the missing SMS
                // configuration.
                using (var refused = Site.Send("GET", Service + "MessageOper/SendMessageTest?caseNo=" + other + "&eventCode=" + other))
                    Assert.That(Site.Read(refused), Does.Contain("未配置短信发送"));
            }
            // Exactly one message went out, carrying the installation content of the
            // configuration.
            Assert.That(messages, Is.EqualTo(new[] { new KeyValuePair<string, string>("13900000000", "您的报装已受理") }));
            // Only the sent case gets a send time; the other keeps NULL.
            Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装申请 WHERE 工单编号 = @p0 AND 短信发送时间 IS NOT NULL", caseNo), Is.EqualTo(1));
            Assert.That(Scalar("SELECT 短信发送时间 FROM 户表报装申请 WHERE 工单编号 = @p0", other), Is.EqualTo(DBNull.Value));

            // A fresh mobile number, so the reply below can match no other application.
            string mobile = "137" + random.Next(10000000, 99999999);
            Execute("UPDATE 户表报装申请 SET 联系人电话号码 = @p0 WHERE 工单编号 = @p1", mobile, caseNo);
            // The first reply from that number is stored as the rating.
            Site.Post(Service + "MessageOper/BackFillInfo", new JObject { ["mobile"] = mobile, ["smsContent"] = "满意", ["sendTime"] = "2031-02-03 08:00:00" }.ToString());
            Assert.That(Scalar("SELECT 用户评价 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("满意"));
            // A later reply from the same number leaves the rating unchanged.
            Site.Post(Service + "MessageOper/BackFillInfo", new JObject { ["mobile"] = mobile, ["smsContent"] = "不满意", ["sendTime"] = "2031-02-03 09:00:00" }.ToString());
            Assert.That(Scalar("SELECT 用户评价 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("满意"), "a rated message takes no second reply");

            // Two days back is 48 hours, past the 24 valid hours, so the unanswered case is due
            // for marking.
            Execute("UPDATE 户表报装申请 SET 短信发送时间 = @p0 WHERE 工单编号 = @p1", DateTime.Now.AddDays(-2), other);
            // The rated case keeps its rating; only the unrated, expired one changes.
            Site.Get(Service + "MessageOper/UpdateOutTimeMessageInfo");
            Assert.That(Scalar("SELECT 用户评价 FROM 户表报装申请 WHERE 工单编号 = @p0", other), Is.EqualTo("超时未评价"));
            Assert.That(Scalar("SELECT 用户评价 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("满意"));
        }

        /// <summary>
        /// An installation's construction: its process and supervision reports (by work order and days), its latest progress, and a
        /// builder's list of the projects at a step from 施工 to 竣工验收 with their reports counted; a project type or construction
        /// business the code does not name is refused.
        /// </summary>
        [Test]
        public void AnInstallationsConstructionIsReportedAndListed()
        {
            string caseNo = Install("PR施工" + Run, "施工"), builder = "施工员" + Run;
            Execute("UPDATE 户表报装申请 SET 施工人员 = @p0, 设计图编号 = 'SJ-1' WHERE 工单编号 = @p1", builder, caseNo);
            // Two process reports, on the 2nd and the 20th of May.
            Execute("INSERT INTO 户表报装施工过程表 (工单编号, 上报人名称, 上报时间, 施工状态) VALUES (@p0, @p1, '2031-05-02 09:00', N'开挖'), (@p0, @p1, '2031-05-20 09:00', N'回填')", caseNo, builder);
            Execute("INSERT INTO 户表报装施工监管表 (工单编号, 上报人名称, 上报时间, 监管类型) VALUES (@p0, N'监理', '2031-05-03 10:00', N'安全')", caseNo);
            // Progress 30 on the 2nd and 60 on the 4th.
            Execute("INSERT INTO 户表报装施工进度表 (工单编号, 上报人名称, 上报时间, 施工进度百分比) VALUES (@p0, @p1, '2031-05-02 09:00', '30'), (@p0, @p1, '2031-05-04 09:00', '60')", caseNo, builder);
            string paged = "pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&caseNo=" + caseNo + "&type=" + Q("户表工程");
            // The date filter covers the first ten days of May, so only the report on the 2nd (开挖)
            // comes back.
            Assert.That(Items(Get("ProjectManage/GetPrjProcessWithPaging?" + paged + "&dateFrom=2031-05-01&dateTo=2031-05-10")).Select(e => Field(e, "ConstructState")), Is.EqualTo(new[] { "开挖" }));
            Assert.That(Items(Get("ProjectManage/GetPrjSupervisionWithPaging?" + paged + "&dateFrom=&dateTo=")).Select(e => Field(e, "Type")), Is.EqualTo(new[] { "安全" }));
            // The latest progress is the report on the 4th: 60.
            Assert.That(Items(Get("GetProjectProgress?type=" + Q("户表工程") + "&caseNo=" + caseNo)).Select(e => e.Value), Is.EqualTo(new[] { "60" }));
            // A project type the code does not name gets 1001.
            Assert.That(Status(Get("GetProjectProgress?type=" + Q("其他工程") + "&caseNo=" + caseNo)), Is.EqualTo("1001"));

            // A flow of its own with three ordered nodes. Activity ids are flow * 100 + node,
            // 9517501 to 9517503.
            const int flow = 95175;
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            // Created enabled (流程状态 1). The finally block disables it rather than deleting it.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程状态, 编号前缀, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'户表报装流程', @p0, 1, 'PRS', 0, 1, 2031)", flow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 序号) VALUES (@p1, @p0, 1, N'施工', 5), (@p2, @p0, 2, N'竣工验收', 6), (@p3, @p0, 3, N'归档', 7)", flow, flow * 100 + 1, flow * 100 + 2, flow * 100 + 3);
            try
            {
                // A second project of the same builder at 归档, outside the 施工 to 竣工验收 range.
                string other = Install("PR归档" + Run, "归档");
                Execute("UPDATE 户表报装申请 SET 施工人员 = @p0 WHERE 工单编号 = @p1", builder, other);
                // The two work orders are pointed at the 施工 and 归档 activities of this flow.
                Execute("UPDATE FLOWDOINGCASE SET 活动ID = @p0 WHERE 案件编号 = @p1", flow * 100 + 1, caseNo);
                Execute("UPDATE FLOWDOINGCASE SET 活动ID = @p0 WHERE 案件编号 = @p1", flow * 100 + 3, other);
                string list = "FetchBHConstructList?flowName=" + Q("户表报装流程") + "&constructMan=" + Q(builder) + "&keyWord=&bizName=";
                XElement building = Get(list + Q("户表报装施工过程"));
                // Only the first project is listed: fbCount 2 for its two process reports, and
                // designNo SJ-1.
                Assert.That(Items(building).Select(e => Field(e, "caseno") + "/" + Field(e, "fbCount") + "/" + Field(e, "designNo")), Is.EqualTo(new[] { caseNo + "/2/SJ-1" }), building.ToString());
                // 户表报装验收 is not a construction business and is refused.
                Assert.That(Field(Get(list + Q("户表报装验收")), "errMsg"), Is.EqualTo("施工业务不正确"));
            }
            finally
            {
                Execute("UPDATE FLOWCTRLTBL SET 流程状态 = 0 WHERE 流程ID = @p0", flow);
            }
        }

        /// <summary>
        /// A self-built pipeline project's construction: the projects at hand of the flow, found by the summary fields its event
        /// configuration names, with the reports of the table asked counted; its process reports; a flow of no pipeline project refused.
        /// </summary>
        [Test]
        public void APipelineProjectsConstructionIsListed()
        {
            string name = "PR自建施工" + Run, caseNo = Pipeline("管道自建立项事件", "自建工程", name, "施工");
            // Two process reports for the project, which reportCount is expected to count.
            Execute("INSERT INTO 管道工程施工过程表 (工单编号, 上报人名称, 上报时间, 施工状态) VALUES (@p0, N'施工员', '2031-06-01 09:00', N'铺管'), (@p0, N'施工员', '2031-06-02 09:00', N'试压')", caseNo);
            // The event configuration names 工程名称 and 工程地址 as summary fields; keyWord is matched
            // against them.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段) VALUES (@p0, N'PR管道', N'管道自建立项事件', N'工程名称,工程地址')", "PR自建立项" + Run);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 业务类型, 流程名称) VALUES (@p0, N'PR管道', N'管道工程自建流程')", "PR自建立项" + Run);
            try
            {
                string list = "FetchGDConstructList?flowName=" + Q("管道工程自建流程") + "&fbTable=" + Q("管道工程施工过程表") + "&keyWord=";
                // The project's name finds it, with its two reports.
                Assert.That(Items(Get(list + Q(name))).Select(e => Field(e, "caseno") + "/" + Field(e, "reportCount")), Is.EqualTo(new[] { caseNo + "/2" }));
                Assert.That(Items(Get(list + Q("PR无此工程" + Run))), Is.Empty);
                // The installation flow has no pipeline project and is refused with 流程名称错误.
                Assert.That(Field(Get("FetchGDConstructList?flowName=" + Q("户表报装流程") + "&fbTable=&keyWord="), "errMsg"), Is.EqualTo("流程名称错误"));
                string paged = "ProjectManage/GetPrjProcessWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=asc&caseNo=" + caseNo + "&type=" + Q("管道工程") + "&dateFrom=&dateTo=";
                // Ascending by time: 铺管, then 试压.
                Assert.That(Items(Get(paged)).Select(e => Field(e, "ConstructState")), Is.EqualTo(new[] { "铺管", "试压" }));
            }
            finally
            {
                // The run's event configuration is removed both from the flow table and from the
                // event table.
                Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", "PR自建立项" + Run);
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", "PR自建立项" + Run);
            }
        }

        /// <summary>
        /// The hotline's cases (the hotline system's stand-in): those of a kind the events take come in once as events, at the
        /// station of their department, the others stay out; an event's state set to 已处理 (302's EditEventState, the event's
        /// 事件接口配置 PelraRel.dll) accepts its case for that department and reports its handling. An event whose case the
        /// hotline does not hold changes state with nothing reported; with the hotline out of reach nothing comes in.
        /// </summary>
        [Test]
        public void HotlineCasesComeInAsEventsAndTheirHandlingIsReported()
        {
            // mid and the numbers after it are the hotline case numbers. mid + 2 is never put on
            // the desk.
            int mid = random.Next(100000000, 200000000);
            var desk = new SmsGateway.HotlineDesk();
            // The first case is of the kind 第三方施工, which the event configuration below names.
            desk.Cases.Add(new SmsGateway.HotlineCase { Mid = mid, Kind = "第三方施工", Detail = "挖掘施工", Address = "北部湾路" + Run, Content = "施工挖到水管", Department = "管网所_东所", Contact = "王先生", Phone = "13700000001", Reported = new DateTime(2031, 3, 4, 9, 0, 0) });
            // The second case's kind is configured nowhere, so it must stay out.
            desk.Cases.Add(new SmsGateway.HotlineCase { Mid = mid + 1, Kind = "电费问题", Detail = "电费", Address = "北部湾路" + Run, Content = "咨询", Department = "营业处", Contact = "李女士", Phone = "13700000002", Reported = new DateTime(2031, 3, 4, 10, 0, 0) });
            // 事件接口配置 names the hook library that reports the handling.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 事件接口配置) VALUES (N'第三方施工', N'PR热线', N'第三方施工事件表', 'PelraRel.dll')");
            // The hotline's account (user 66), that reports the cases it takes in.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM FLOW_USERS WHERE 用户ID = 66")) == 0)
                Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, INDEXORDER) VALUES (66, N'热线公众号', 'hotline', 66)");
            try
            {
                // The event main table and the state 已处理 are already percent-encoded in the
                // constant. The event code is appended last, escaped with Q.
                const string edit = "/Services/TelnoDex/REST/CaseManageREST.svc/EditEventState?eventMainTable=" + "%E7%AC%AC%E4%B8%89%E6%96%B9%E6%96%BD%E5%B7%A5%E4%BA%8B%E4%BB%B6%E8%A1%A8" + "&eventID=&opinion=&userId=&eventStatus=%E5%B7%B2%E5%A4%84%E7%90%86&eventCode=";
                string unknown = NewCaseNo("PRH");
                // An event of the same kind whose hotline number the desk does not hold.
                Execute("INSERT INTO 第三方施工事件表 (事件编号, 事件名称, 事件状态, 处理站点, 上报时间, 热线工单编号) VALUES (@p0, N'第三方施工', N'处理中', N'站点_管网所_西所', @p1, @p2)", unknown, DateTime.Now, (mid + 2).ToString());
                using (new SmsGateway("http://127.0.0.1:8120/").SityMobileService(desk))
                {
                    // Fetched twice. The count below being 1 shows the second fetch adds no second
                    // event for the same case.
                    Assert.That(Field(Get("GetHotlineEventInfo"), "errMsg"), Is.Empty);
                    Assert.That(Field(Get("GetHotlineEventInfo"), "errMsg"), Is.Empty);
                    Assert.That(Scalar("SELECT COUNT(*) FROM 第三方施工事件表 WHERE 热线工单编号 = @p0", mid.ToString()), Is.EqualTo(1));
                    // The event starts as 待处理. Its station is the department with 站点_ in front:
                    // 管网所_东所 becomes 站点_管网所_东所.
                    foreach (var column in new[] { new[] { "事件状态", "待处理" }, new[] { "处理站点", "站点_管网所_东所" }, new[] { "事件描述", "施工挖到水管" }, new[] { "用户电话", "13700000001" } })
                        Assert.That(Scalar("SELECT " + column[0] + " FROM 第三方施工事件表 WHERE 热线工单编号 = @p0", mid.ToString()), Is.EqualTo(column[1]));
                    // The case of the unconfigured kind is not taken in.
                    Assert.That(Scalar("SELECT COUNT(*) FROM 第三方施工事件表 WHERE 热线工单编号 = @p0", (mid + 1).ToString()), Is.EqualTo(0));

                    // The state change is made through the case manager by event code, so the hook
                    // runs.
                    Site.Get(edit + Q((string)Scalar("SELECT 事件编号 FROM 第三方施工事件表 WHERE 热线工单编号 = @p0", mid.ToString())));
                    // One acceptance is recorded for mid, and one report carrying the same case
                    // number and the same two values 2001 and 1001.
                    Assert.That(desk.Accepted, Is.EqualTo(new[] { Tuple.Create(mid, 2001, 1001) }));
                    Assert.That(desk.Reports.Select(r => new[] { r["SityMID"], r["SitySLBH"], r["SityDJR"] }), Is.EqualTo(new[] { new[] { mid.ToString(), "1001", "2001" } }));
                    Assert.That(Scalar("SELECT 事件状态 FROM 第三方施工事件表 WHERE 热线工单编号 = @p0", mid.ToString()), Is.EqualTo("已处理"));

                    // The event whose case the desk does not hold.
                    Site.Get(edit + Q(unknown));
                    // No new acceptance or report is recorded, yet the state still changes.
                    Assert.That(desk.Accepted.Count, Is.EqualTo(1));
                    Assert.That(desk.Reports.Count, Is.EqualTo(1));
                    Assert.That(Scalar("SELECT 事件状态 FROM 第三方施工事件表 WHERE 事件编号 = @p0", unknown), Is.EqualTo("已处理"));
                }
                // The desk is out of reach once the block ends. A case number not yet taken is set
                // so that only the lost connection can keep the case out.
                desk.Cases[0].Mid = mid + 3;
                Assert.That(Field(Get("GetHotlineEventInfo"), "errMsg"), Is.Not.Empty);
            }
            finally
            {
                // The hotline event configuration is removed even when an assertion fails.
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'第三方施工' AND 业务类型 = N'PR热线'");
            }
        }

        /// <summary>A top node of the data dictionary with its children (name, value), made afresh.</summary>
        private static void Dictionary(int id, string name, params string[][] children)
        {
            // Removes any earlier node of that name, and any node with this id or under it, so a
            // second call with the same id starts clean.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODENAME = @p0 OR PARENTID = @p1 OR NODEID = @p1", name, id);
            // The top node has PARENTID -1 and an empty value.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (@p0, @p1, '', -1)", id, name);
            for (int i = 0; i < children.Length; i++)
            {
                // Child i takes id + 1 + i. Three children of 86200 are 86201–86203, and an
                // earlier row with that id is removed first.
                Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = @p0", id + 1 + i);
                // ORDERID keeps the children in the order given.
                Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID, ORDERID) VALUES (@p0, @p1, @p2, @p3, @p4)", id + 1 + i, children[i][0], children[i][1], id, i);
            }
        }

        [Test]
        public void AProjectsUsersAreListedCheckedExportedAndImported()
        {
            string caseNo = Install("PR用户" + Run, "立户审核");
            string file = "PU" + random.Next(100000, 999999);
            // The first user is unchecked, with no CID. The second is 已审核 and has CID C-2. Both
            // have the same checker.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 档案编号, 用户名称, 用户地址, 表身号, 审核状态, 户表审核负责人, CID) VALUES (@p0, @p1, N'甲户', N'海景路2-1', 'BS-1', NULL, N'审核人', NULL), " +
                    "(@p0, @p2, N'乙户', N'海景路2-2', 'BS-2', N'已审核', N'审核人', 'C-2')", caseNo, file, file + "2");
            // isBack=0 and the case number. isSync and state are appended per call.
            string list = "ProjectManage/GetPrjUserInfoWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&fileNo=&isOnFlow=&subcaseno=&userInfo=&checkMan=&isBack=0&caseno=" + caseNo;
            Assert.That(Items(Get(list + "&isSync=&state=")).Select(u => Field(u, "UserName")), Is.EqualTo(new[] { "甲户", "乙户" }));
            // The state 未审核 takes the user whose 审核状态 is NULL.
            Assert.That(Items(Get(list + "&isSync=&state=" + Q("未审核"))).Select(u => Field(u, "FileCode")), Is.EqualTo(new[] { file }));
            // 已同步 takes the user that has a CID.
            Assert.That(Items(Get(list + "&isSync=" + Q("已同步") + "&state=")).Select(u => Field(u, "CID")), Is.EqualTo(new[] { "C-2" }));
            // The same list sorted by a field followed by a comment marker is refused with 1004.
            Assert.That(Status(Get(list.Replace("sortFields=ID", "sortFields=" + Q("ID;--")) + "&isSync=&state=")), Is.EqualTo("1004"));

            // A file number the case holds answers 1001 with the value 1.
            XElement taken = Get("ProjectManage/GetPrjUserInfoByFileCode?fileCode=" + file + "&caseNo=" + caseNo);
            Assert.That(new[] { Status(taken), Items(taken).Single().Value }, Is.EqualTo(new[] { "1001", "1" }));
            // A file number the case does not hold answers 0000.
            Assert.That(Status(Get("ProjectManage/GetPrjUserInfoByFileCode?fileCode=" + file + "9&caseNo=" + caseNo)), Is.EqualTo("0000"));
            // A lookup by file number alone finds the meter number; an unknown number gives 4001.
            Assert.That(Field(Items(Get("ProjectManage/GetUserInfoByFileCode?fileCode=" + file)).Single(), "watermeterNo"), Is.EqualTo("BS-1"));
            Assert.That(Status(Get("ProjectManage/GetUserInfoByFileCode?fileCode=" + file + "9")), Is.EqualTo("4001"));
            // The print export lists both meters in ID order.
            Assert.That(Items(Get("ProjectManage/ExportUserMeterPrint?caseno=" + caseNo)).Select(u => Field(u, "MeterNumber")), Is.EqualTo(new[] { "BS-1", "BS-2" }));

            foreach (string export in new[] { "ProjectManage/ExportUserInfo?id=&caseno=", "ProjectManage/ExportUserMeterInfo?caseno=" })
            {
                XElement exported = Get(export + caseNo);
                Assert.That(Status(exported), Is.EqualTo("0000"), exported.ToString());
                // The returned path is relative, with backslashes and a leading slash. It is
                // turned into a path under Root before checking that the file exists.
                Assert.That(File.Exists(Path.Combine(Root, Items(exported).Single().Value.Replace('\\', '/').TrimStart('/'))), Items(exported).Single().Value);
            }
            // A case with no users cannot be exported: 1004.
            Assert.That(Status(Get("ProjectManage/ExportUserMeterInfo?caseno=" + NewCaseNo("PR"))), Is.EqualTo("1004"));

            // A workbook of users: the row with an ID updates it, a row without one is added.
            string book = "pr-users-" + Run + ".xls";
            // The first row carries the existing user's ID and so updates it. The second has an
            // empty ID and is added.
            Workbook(book, new[] { "ID", "用户名称", "档案编号", "用户地址" }, new[] { Convert.ToString(Scalar("SELECT ID FROM 户表报装用户水表表 WHERE 档案编号 = @p0", file)), "甲户改", file, "新址1" },
                new[] { "", "丙户", file + "3", "新址3" });
            XElement imported = Get("ProjectManage/ImportUserInfo?caseno=" + caseNo + "&filePath=" + book);
            Assert.That(Status(imported), Is.EqualTo("0000"), imported.ToString());
            Assert.That(Scalar("SELECT 用户名称 + '/' + 用户地址 FROM 户表报装用户水表表 WHERE 档案编号 = @p0", file), Is.EqualTo("甲户改/新址1"));
            Assert.That(Scalar("SELECT 用户地址 FROM 户表报装用户水表表 WHERE 工单编号 = @p0 AND 用户名称 = N'丙户'", caseNo), Is.EqualTo("新址3"));
            // A path that climbs out of the upload folder is refused with 1007.
            Assert.That(Status(Get("ProjectManage/ImportUserInfo?caseno=" + caseNo + "&filePath=" + Q("../../web/web.config"))), Is.EqualTo("1007"));

            // A row of the old-user table, matched by name.
            Execute("INSERT INTO olduser (s01_bzbh, s01_yhmc, s01_dz, s06_yhbh, s07_bsh) VALUES ('BZ-1', @p0, N'旧址', 'OLD-1', 'OBS-1')", "PR旧户" + Run);
            XElement old = Items(Get("ProjectManage/GetOldUserInfoWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userInfo=" + Q("PR旧户" + Run))).Single();
            // s06_yhbh comes back as FileCode and s07_bsh as watermeterNo.
            Assert.That(new[] { Field(old, "FileCode"), Field(old, "watermeterNo") }, Is.EqualTo(new[] { "OLD-1", "OBS-1" }));
        }

        /// <summary>
        /// Two folders above the test directory. Workbooks are written under it and exported paths
        /// are checked against it.
        /// </summary>
        private static readonly string Root = Path.GetFullPath(Path.Combine(TestContext.CurrentContext.TestDirectory, "..", ".."));

        /// <summary>A workbook of one sheet (a header row, then the rows) in the folder of uploaded files.</summary>
        private static void Workbook(string name, string[] heads, params string[][] rows)
        {
            // Imports are given a bare file name, which they expect in this upload folder.
            string folder = Path.Combine(Root, "BufFile", "OutFiles", "UpLoadFiles");
            Directory.CreateDirectory(folder);
            // HSSF writes the .xls format that the file names here use.
            var book = new NPOI.HSSF.UserModel.HSSFWorkbook();
            var sheet = book.CreateSheet("用户");
            var head = sheet.CreateRow(0);
            // Row 0 holds the headers; the data rows start at row 1.
            for (int i = 0; i < heads.Length; i++) head.CreateCell(i).SetCellValue(heads[i]);
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r + 1);
                // Every cell is written as text, IDs included.
                for (int i = 0; i < rows[r].Length; i++) row.CreateCell(i).SetCellValue(rows[r][i]);
            }
            // File.Create overwrites a workbook of the same name.
            using (var stream = File.Create(Path.Combine(folder, name)))
                book.Write(stream);
        }

        [Test]
        public void MetersAreDispatchedInstalledCheckedAndImported()
        {
            string caseNo = Install("PR装表" + Run, "安装水表"), checkCase = Install("PR立户" + Run, "立户审核");
            string installer = "装表工" + Run, checker = "审核员" + Run;
            // IM-2 is already 已安装. IM-4 belongs to the second case, which is at the checking step.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 用户名称, 档案编号, 装表状态) VALUES (@p0, N'一户', 'IM-1', NULL), (@p0, N'二户', 'IM-2', N'已安装'), (@p0, N'三户', 'IM-3', NULL), (@p1, N'四户', 'IM-4', NULL)", caseNo, checkCase);
            // IDs are looked up by file number within the two cases, in the order IM-1 to IM-4.
            string[] ids = Enumerable.Range(1, 4).Select(i => Convert.ToString(Scalar("SELECT ID FROM 户表报装用户水表表 WHERE 档案编号 = @p0 AND 工单编号 IN (@p1, @p2)", "IM-" + i, caseNo, checkCase))).ToArray();

            // The installer is given IM-1 and IM-2.
            Assert.That(Status(Get("ProjectManage/InstallWaterMeterDispatch?personName=" + Q(installer) + "&idArray=" + ids[0] + "," + ids[1])), Is.EqualTo("0000"));
            XElement poj = Items(Get("ProjectManage/GetInstallWaterMeterPojWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userName=" + Q(installer))).Single();
            // The installer's project has 2 users assigned, of which hasLinkCount is 1; IM-2 is
            // the one already installed.
            Assert.That(new[] { Field(poj, "caseno"), Field(poj, "userCount"), Field(poj, "hasLinkCount") }, Is.EqualTo(new[] { caseNo, "2", "1" }));
            string meters = "ProjectManage/GetInstallWaterMeterWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&isOnFlow=&subcaseno=&keyWord=&caseno=" + caseNo;
            // 未安装 takes the NULL states: IM-1 and IM-3.
            Assert.That(Items(Get(meters + "&state=" + Q("未安装") + "&installMan=")).Select(m => Field(m, "档案编号")), Is.EqualTo(new[] { "IM-1", "IM-3" }));
            // Limited to the installer, only IM-1 is both assigned and not installed.
            Assert.That(Items(Get(meters + "&state=" + Q("未安装") + "&installMan=" + Q(installer))).Count, Is.EqualTo(1));
            // The checker is given IM-4, so the checker's project list shows the second case.
            Assert.That(Status(Get("ProjectManage/waterMeterCheck?personName=" + Q(checker) + "&idArray=" + ids[3])), Is.EqualTo("0000"));
            Assert.That(Items(Get("ProjectManage/GetCheckWaterMeterPojWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&userName=" + Q(checker))).Select(p => Field(p, "caseno")), Is.EqualTo(new[] { checkCase }));
            // No meter named: nothing is dispatched.
            XElement refused = Get("ProjectManage/InstallWaterMeterDispatch?personName=" + Q(installer) + "&idArray=x");
            Assert.That(new[] { Status(refused), Field(refused, "errMsg") }, Is.EqualTo(new[] { "3001", "EX3001：装表人分派失败" }));

            XElement exported = Get("ProjectManage/ExportInstallWaterMeterInfo?id=&isOnFlow=&subcaseno=&state=&installMan=&keyWord=&caseNo=" + caseNo);
            Assert.That(File.Exists(Path.Combine(Root, Items(exported).Single().Value.Replace('\\', '/').TrimStart('/'))), exported.ToString());
            // A workbook of the installation: by each row's project and ID.
            string book = "pr-install-" + Run + ".xls";
            // Row one updates the third meter under its own case. Row two gives the first meter a
            // case number it does not belong to.
            Workbook(book, new[] { "ID", "工程编号", "用户名称", "表身号", "装表状态" }, new[] { ids[2], caseNo, "三户", "BS-33", "已安装" }, new[] { ids[0], NewCaseNo("PR"), "一户", "BS-11", "已安装" });
            XElement imported = Get("ProjectManage/ImportInstallWaterMeterInfo?caseno=" + caseNo + "&filePath=" + book);
            // The only message returned is the case-number error for 一户.
            Assert.That(Items(imported).Select(e => e.Value), Is.EqualTo(new[] { "用户一户：工程编号信息有误" }));
            // The matching row is applied.
            Assert.That(Scalar("SELECT 表身号 + '/' + 装表状态 FROM 户表报装用户水表表 WHERE ID = @p0", ids[2]), Is.EqualTo("BS-33/已安装"));
            // The mismatched row leaves the first meter's 表身号 NULL.
            Assert.That(Scalar("SELECT 表身号 FROM 户表报装用户水表表 WHERE ID = @p0", ids[0]), Is.EqualTo(DBNull.Value));
        }

        [Test]
        public void DesignDrawingPipesAreAddedExportedDeletedAndImported()
        {
            string caseNo = Install("PR设计" + Run, "设计图纸");
            // The survey's drawing number SJ-9, which every pipe row below carries.
            Execute("INSERT INTO 户表报装勘察设计表 (工单编号, 设计图编号) VALUES (@p0, N'SJ-9')", caseNo);
            // Two pipes added one by one, each answered with 0000.
            foreach (var pipe in new[] { new[] { "PE", "DN100", "30" }, new[] { "钢管", "DN50", "12" } })
                Assert.That(Status(Post("ProjectManage/AddDesignPaperMaintain", new JObject { ["工单编号"] = caseNo, ["管材"] = pipe[0], ["管径"] = pipe[1], ["管长"] = pipe[2], ["设计图号"] = "SJ-9" })), Is.EqualTo("0000"));
            string list = "ProjectManage/GetDesignPaperMaintainWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseno=" + caseNo;
            List<XElement> pipes = Items(Get(list));
            Assert.That(pipes.Select(p => Field(p, "管材") + "/" + Field(p, "设计图号")), Is.EqualTo(new[] { "PE/SJ-9", "钢管/SJ-9" }));

            // Exports take a comma list of IDs.
            XElement exported = Get("ProjectManage/ExportDesignPaperMaintainInfo?id=" + Field(pipes[0], "ID") + "," + Field(pipes[1], "ID"));
            Assert.That(File.Exists(Path.Combine(Root, Items(exported).Single().Value.Replace('\\', '/').TrimStart('/'))), exported.ToString());
            // Deleting takes an array of {ID} objects and answers the number of rows deleted.
            Assert.That(Items(Post("ProjectManage/DeleteDesignPaperMaintain", new JArray(new JObject { ["ID"] = int.Parse(Field(pipes[1], "ID")) }))).Single().Value, Is.EqualTo("1"));

            string book = "pr-design-" + Run + ".xls";
            // One pipe with all four columns.
            Workbook(book, new[] { "管材", "管径", "管长", "设计图号" }, new[] { "球墨铸铁", "DN200", "8", "SJ-9" });
            Assert.That(Status(Get("ProjectManage/ImportDesignPaperMaintainInfo?caseno=" + caseNo + "&filePath=" + book)), Is.EqualTo("0000"));
            // After the import, the workbook's single pipe is all the project has; the remaining
            // PE row is gone.
            Assert.That(Items(Get(list)).Select(p => Field(p, "管材")), Is.EqualTo(new[] { "球墨铸铁" }), "the workbook's pipes in place of the project's");
            Workbook("pr-design-part-" + Run + ".xls", new[] { "管材", "管径", "设计图号" }, new[] { "灰口铸铁", "DN150", "SJ-9" });
            // A workbook lacking the 管长 column still imports.
            Assert.That(Status(Get("ProjectManage/ImportDesignPaperMaintainInfo?caseno=" + caseNo + "&filePath=pr-design-part-" + Run + ".xls")), Is.EqualTo("0000"), "a workbook without 管长");
            // A workbook that was never written is refused with 1007.
            Assert.That(Status(Get("ProjectManage/ImportDesignPaperMaintainInfo?caseno=" + caseNo + "&filePath=" + Q("pr-none-" + Run + ".xls"))), Is.EqualTo("1007"));
        }

        /// <summary>
        /// The 工改 system's applications: those of its middle database (MariaDB, the dictionary's 工改系统对接/工改中间库) not yet
        /// reported become installation applications of its receiver (工改系统报装受理人), of the business type its kind names,
        /// and are marked reported there.
        /// </summary>
        [Test]
        public void GongGaiApplicationsAreReportedOnce()
        {
            EnsureUsers();
            // Without the middle-database child, the report answers that it is not configured.
            Dictionary(86200, "工改系统对接", new[] { "工改系统报装受理人", "测试甲" }, new[] { "咨询服务", "PR用水征询" }, new[] { "接入服务", "PR施工用水" });
            Assert.That(Get("GGHBEventReport").Value, Is.EqualTo("请在数据字典配置工改中间库"));
            // The same top node rebuilt with the middle-database connection added as a fifth
            // child.
            Dictionary(86200, "工改系统对接", new[] { "工改系统报装受理人", "测试甲" }, new[] { "咨询服务", "PR用水征询" }, new[] { "接入服务", "PR施工用水" },
                new[] { "工改中间库", "Server=127.0.0.1;Port=3306;Database=gonggai;Uid=root;Pwd=;CharSet=utf8mb4;SslMode=none" });
            string flowsn = "GG" + Run;
            using (var conn = new MySql.Data.MySqlClient.MySqlConnection("Server=127.0.0.1;Port=3306;Database=gonggai;Uid=root;Pwd=;CharSet=utf8mb4;SslMode=none"))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The first row has no status yet, so it is to be reported. The second already has
                // status '1', so it is skipped.
                cmd.CommandText = "INSERT INTO base_info (rowguid, projectname, constructionsite, applyername, contactperson, phone, flowsn, type, status) VALUES " +
                                  "(@g1, '工改工程', '滨海路9号', '申请单位', '联系人', '13900000009', @f1, '1', NULL), (@g2, '已报工程', '滨海路10号', '申请单位', '联系人', '13900000010', @f2, '2', '1')";
                cmd.Parameters.AddWithValue("@g1", "g1-" + Run);
                cmd.Parameters.AddWithValue("@g2", "g2-" + Run);
                cmd.Parameters.AddWithValue("@f1", flowsn);
                cmd.Parameters.AddWithValue("@f2", flowsn + "-done");
                cmd.ExecuteNonQuery();
                // The event configuration marked 是否上报 1 exists only for the report call and is
                // removed right after it.
                Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 是否发起, 是否上报) VALUES (N'户表报装申请', N'PR户表', 'HBBZ', N'户表报装申请', 0, 1)");
                try
                {
                    string answer = Get("GGHBEventReport").Value;
                    // An empty answer means success; otherwise the answer is printed.
                    Assert.That(answer, Is.Empty, answer);
                }
                finally
                {
                    Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'户表报装申请' AND 业务类型 = N'PR户表'");
                }
                // The type-'1' application becomes an installation application: its business type
                // is the value of the 咨询服务 child and its reporter is the configured receiver.
                Assert.That(Scalar("SELECT 工程名称 + '/' + 申报业务类型 + '/' + 上报人名称 FROM 户表报装申请 WHERE 办件编号 = @p0", flowsn), Is.EqualTo("工改工程/PR用水征询/测试甲"));
                // The row that was already reported creates no application.
                Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装申请 WHERE 办件编号 = @p0", flowsn + "-done"), Is.EqualTo(0));
                cmd.CommandText = "SELECT status FROM base_info WHERE rowguid = @g1";
                // The reported row is marked with status '1' in the middle database.
                Assert.That(Convert.ToString(cmd.ExecuteScalar()), Is.EqualTo("1"));
            }
            // Reported once: a second run finds nothing to report.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 业务编码, 事件主表, 是否发起, 是否上报) VALUES (N'户表报装申请', N'PR户表', 'HBBZ', N'户表报装申请', 0, 1)");
            try
            {
                // A second run with the same configuration has only marked rows left.
                Get("GGHBEventReport");
            }
            finally
            {
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = N'户表报装申请' AND 业务类型 = N'PR户表'");
            }
            // Still one application for the flow number.
            Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装申请 WHERE 办件编号 = @p0", flowsn), Is.EqualTo(1));
        }

        /// <summary>
        /// The project boxes over the events of 工单事件配置表 (the business type asked for): an installation whose work order
        /// runs on the test flow, created through the workflow engine; a user's followed cases.
        /// </summary>
        [Test]
        public void ProjectBoxesListTheCasesAndTheFollowedOnes()
        {
            EnsureFlow();
            const string type = "PR户表箱", eventName = "PR户表报装申请";
            // 事件权限 lists the 业务系统 group, and 是否计入在办 is 1. The business type is what the box
            // filters on.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, @p1, N'户表报装申请', N'工程名称', N',业务系统', 1)", eventName, type);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, N'测试流程')", eventName);
            // The flow configuration gives the test flow its handling page.
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'测试流程', 'project.html')");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'测试流程', N'受理', N'处理'), (N'测试流程', N'审核', N'审核')");
            try
            {
                string caseNo = "PRB-" + Guid.NewGuid().ToString("N").Substring(0, 10);
                // Created through the workflow engine with a custom case number. The engine
                // answers the number it used, which must be the one asked for.
                string created = Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase",
                    "<UserID>" + UserA + "</UserID><FlowID>" + FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>户表工程</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase");
                Assert.That(created, Is.EqualTo(caseNo));
                // 历史标志 0 on the case's steps.
                Execute("UPDATE LANDFLOWGLOB SET 历史标志 = 0 WHERE 案件编号 = @p0", caseNo);
                // The application and status rows carry the event name, which ties them to the
                // configured event.
                Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工单编号, 工程名称, 上报人名称, 上报时间, 是否删除) VALUES (@p0, @p1, N'处理中', @p0, N'箱中工程', N'测试甲', @p2, 0)", caseNo, eventName, DateTime.Now);
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, @p1, N'测试流程', @p2, 0)", caseNo, eventName, DateTime.Now);

                string box = "CaseManage/GetCaseOverviewBoxWithPagingForBH?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&operType=&station=&eventState=&dateFrom=&dateTo=&flowNodeName=&flowName=&fileCode=&userName=&telephone=&meterNo=&isDone=&isComplete=&isOverTime=" +
                             "&eventInfo=" + caseNo + "&userID=" + UserA + "&businessType=";
                XElement item = Items(Get(box + Q(type) + "&isFav=")).Single();
                // The new case sits at the flow's first node, 受理.
                Assert.That(new[] { Field(item, "CaseNo"), Field(item, "ActiveName") }, Is.EqualTo(new[] { caseNo, "受理" }));
                // A business type no event has lists nothing.
                Assert.That(Items(Get(box + Q("PR无此业务") + "&isFav=")), Is.Empty);
                Execute("UPDATE 户表报装申请 SET 处理站点 = N'PR箱站' WHERE 事件编号 = @p0", caseNo);
                // Once the application names a station, the station filter finds it.
                Assert.That(Items(Get(box.Replace("&station=", "&station=" + Q("PR箱站")) + Q(type) + "&isFav=")).Select(e => Field(e, "CaseNo")), Is.EqualTo(new[] { caseNo }), "its station's");
                // The same over the events of the business type with their account confusions (LHCL) and partial installations.
                foreach (string other in new[] { "GetCaseOverviewBoxLHCLWithPaging", "GetPartCaseOverviewBoxWithPagingForBH" })
                {
                    string overview = "CaseManage/" + other + "?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&userID=" + UserA + "&isFav=&operType=&station=&eventState=&dateFrom=&dateTo=" +
                                      "&flowNodeName=&flowName=&fileCode=&meterNo=&isDone=&eventInfo=" + caseNo + "&businessType=";
                    XElement reply = Get(overview + Q(type));
                    Assert.That(Items(reply).Select(e => Field(e, "CaseNo")), Is.EqualTo(new[] { caseNo }), other + reply);
                    Assert.That(Items(Get(overview + Q("PR无此业务"))), Is.Empty, other);
                }

                // oper 1 follows the case, oper 2 unfollows it.
                string follow = "FavoriteCase?userID=" + UserA + "&flowName=" + Q("测试流程") + "&caseNo=" + caseNo + "&oper=";
                Assert.That(Status(Get(follow + "1")), Is.EqualTo("0000"));
                Assert.That(Scalar("SELECT COUNT(*) FROM 工单用户关注表 WHERE 用户ID = @p0 AND 工单编号 = @p1", UserA, caseNo), Is.EqualTo(1));
                // isFav=1 narrows the box to the user's followed cases.
                Assert.That(Items(Get(box + Q(type) + "&isFav=1")).Select(e => Field(e, "CaseNo")), Is.EqualTo(new[] { caseNo }));
                Assert.That(Status(Get(follow + "2")), Is.EqualTo("0000"));
                // Unfollowing a case no longer followed answers 1001.
                Assert.That(Status(Get(follow + "2")), Is.EqualTo("1001"), "no longer followed");
            }
            finally
            {
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", eventName);
                Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", eventName);
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'测试流程'");
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            }
        }

        [Test]
        public void AnInstallationStepPastItsWorkingDaysIsOverdueInTheBox()
        {
            EnsureFlow();
            const int flow = 95178, notice = 9517801;
            const string type = "PR时限箱", eventName = "PR时限申请";
            string kind = "PR时限" + Run;
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            // A flow of its own with a time limit. The year is the current one, which the engine
            // reads when numbering cases.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'户表报装流程', @p0, 5, 1, 'HS', N'测试', 0, 1, @p1)", flow, DateTime.Now.Year);
            // One node, 装表通知, with 计算时限 1.
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, 1, N'装表通知', 1, 1, 1, 2, 0, 0, 0, 0, 0, 1, 1)", notice, flow);
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, @p1, N'户表报装申请', N'工程名称', N',业务系统', 1)", eventName, type);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, N'户表报装流程')", eventName);
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'户表报装流程', 'install.html')");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'户表报装流程', N'装表通知', N'处理')");
            // The limit is 2 working days for this run's business type, nature 单位用户, at 装表通知.
            Execute("INSERT INTO 户表报装流程_时限配置表 (ywType, ywXz, nodeName, time, unit) VALUES (@p0, N'单位用户', N'装表通知', 2, N'工作日')", kind);
            try
            {
                string caseNo = "PRT-" + Guid.NewGuid().ToString("N").Substring(0, 10);
                string created = Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase",
                    "<UserID>" + UserA + "</UserID><FlowID>" + flow + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>户表工程</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase");
                Assert.That(created, Is.EqualTo(caseNo));
                // The step is started ten days back, so the two working days have long run out.
                Execute("UPDATE LANDFLOWGLOB SET 历史标志 = 0, 承办时间 = @p1 WHERE 案件编号 = @p0", caseNo, DateTime.Now.AddDays(-10));
                // The nature and business type match the limit's configuration.
                Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工单编号, 工程名称, 业务性质, 申报业务类型, 上报人名称, 上报时间, 是否删除) VALUES (@p0, @p1, N'处理中', @p0, N'时限工程', N'单位用户', @p2, N'测试甲', @p3, 0)", caseNo, eventName, kind, DateTime.Now);
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, @p1, N'户表报装流程', @p2, 0)", caseNo, eventName, DateTime.Now);

                string box = "CaseManage/GetCaseOverviewBoxWithPagingForBH?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&operType=&station=&eventState=&dateFrom=&dateTo=&flowNodeName=&flowName=&fileCode=&userName=&telephone=&meterNo=&isDone=&isComplete=&isOverTime=" +
                             "&eventInfo=" + caseNo + "&userID=" + UserA + "&isFav=&businessType=" + Q(type);
                XElement item = Items(Get(box)).Single();
                // IsOverTime 1; OverTimeInfo is printed when it fails.
                Assert.That(Field(item, "IsOverTime"), Is.EqualTo("1"), "two working days from its step's start ten days ago: " + Field(item, "OverTimeInfo"));
            }
            finally
            {
                // Each configuration row is removed, and the flow is disabled rather than deleted.
                Execute("DELETE FROM 户表报装流程_时限配置表 WHERE ywType = @p0", kind);
                Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", eventName);
                Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", eventName);
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'户表报装流程'");
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程'");
                Execute("UPDATE FLOWCTRLTBL SET 流程状态 = 0 WHERE 流程ID = @p0", flow);
            }
        }

        /// <summary>
        /// The installation statistics over a period no other test reports in: companies' projects started (their budget) and
        /// settled, the projects accepted, and the construction and supervision reports by reporter.
        /// </summary>
        [Test]
        public void InstallationStatisticsCountThePeriodsProjectsAndReports()
        {
            // All three share one name, without Run. Only the reports of these projects fall in
            // the chosen months.
            string a = Install("PR统计", "施工"), b = Install("PR统计", "施工"), single = Install("PR统计", "施工", "散户");
            // Each project has a budget of 1000 and a cost of 800.
            Execute("UPDATE 户表报装申请 SET 预算总价 = 1000, 工程造价 = 800 WHERE 工单编号 IN (@p0, @p1, @p2)", a, b, single);
            // a starts in March, b in April, and single (散户) in March.
            Execute("INSERT INTO 户表报装工程信息表 (工单编号, 实际开工时间) VALUES (@p0, '2033-03-05'), (@p1, '2033-04-05'), (@p2, '2033-03-06')", a, b, single);
            // Only a is settled.
            Execute("INSERT INTO 户表报装结算表 (工单编号, 收费时间) VALUES (@p0, '2033-03-20')", a);
            // a passes acceptance in March; b fails it.
            Execute("INSERT INTO 户表报装验收表 (工单编号, 验收时间, 验收状态) VALUES (@p0, '2033-03-21', N'合格'), (@p1, '2033-03-22', N'不合格')", a, b);
            string reporter = "PR施工员" + Run;
            // The reporter files two process reports on a and one on b.
            Execute("INSERT INTO 管道工程施工过程表 (工单编号, 上报人名称, 上报时间) VALUES (@p0, @p2, '2033-03-10'), (@p0, @p2, '2033-03-11'), (@p1, @p2, '2033-03-12')", a, b, reporter);
            Execute("INSERT INTO 管道工程施工监管表 (工单编号, 上报人名称, 上报时间) VALUES (@p0, @p1, '2033-03-13')", a, reporter);

            string period = "&year=&dateFrom=2033-03-01&dateTo=2033-03-31";
            // March: of the projects started, only a is a company's (single is 散户). That gives 1
            // project, budget 1000, 1 settled, cost 800.
            XElement started = Items(Get("StatisticManage/GetStartWorkList?" + period)).Single();
            Assert.That(new[] { Field(started, "开工项目数目"), Field(started, "工程预算费用"), Field(started, "工程结算项目数"), Field(started, "工程结算费用") }, Is.EqualTo(new[] { "1", "1000", "1", "800" }));
            // b's failed acceptance does not count, leaving 1.
            Assert.That(Field(Items(Get("StatisticManage/GetFinishWorkList?" + period)).Single(), "验收工程数目"), Is.EqualTo("1"));
            // An acceptance during the period's last day counts.
            Execute("INSERT INTO 户表报装验收表 (工单编号, 验收时间, 验收状态) VALUES (@p0, '2033-05-31 15:00', N'合格')", single);
            // An acceptance at 15:00 on the last day is counted, so dateTo takes in the whole day.
            Assert.That(Field(Items(Get("StatisticManage/GetFinishWorkList?&year=&dateFrom=2033-05-01&dateTo=2033-05-31")).Single(), "验收工程数目"), Is.EqualTo("1"));
            XElement person = Items(Get("StatisticManage/GetPersonConstructReportAmountList?month=" + period)).Single(e => Field(e, "上报人名称") == reporter);
            // Process reports: 2 work orders and 3 records. Supervision: 1 and 1.
            Assert.That(new[] { Field(person, "施工上报工单数"), Field(person, "施工上报记录数"), Field(person, "监管上报工单数"), Field(person, "监管上报记录数") }, Is.EqualTo(new[] { "2", "3", "1", "1" }));
            // A period the statistics cannot read: refused.
            Assert.That(Status(Get("StatisticManage/GetStartWorkList?year=&dateFrom=2033-03-01&dateTo=" + Q("三月"))), Is.EqualTo("4001"));
        }

        /// <summary>The repair and patrol statistics over a period: the valves' leak causes, the water pressure handling, the valves opened and closed by each operator and the patrol maintenance by its kind.</summary>
        [Test]
        public void MaintenanceStatisticsCountThePeriodsRecords()
        {
            string depart = "PR维修所" + Run, operatorName = "PR阀工" + Run;
            // Calibers 50, 60 and 100 in May, plus one of 50 in July.
            Execute("INSERT INTO 阀门维修过程表 (工单编号, 处理部门, 维修时间, 造成原因, 换阀口径) VALUES ('v1', @p0, '2034-05-02', N'老化', 50), ('v2', @p0, '2034-05-03', N'老化', 60), ('v3', @p0, '2034-05-04', N'外力', 100), ('v4', @p0, '2034-07-04', N'外力', 50)", depart);
            Execute("INSERT INTO 水压处理过程表 (工单编号, 处理部门, 处理时间, 处理方式) VALUES ('w1', @p0, '2034-05-02', N'调压'), ('w2', @p0, '2034-05-05', N'调压')", depart);
            Execute("INSERT INTO 供水管道维修过程表 (工单编号, 维修部门, 维修时间, 维修方式) VALUES ('g1', @p0, '2034-05-02', N'换管,补焊'), ('g2', @p0, '2034-05-03', N'换管')", depart);
            // F1 is both opened and closed by the operator; F2 is only closed.
            Execute("INSERT INTO 阀门开关信息表 (事件编号, 阀门编号, 开阀人, 开阀时间, 关阀人, 关阀时间) VALUES ('e1', 'F1', @p0, '2034-05-02', @p0, '2034-05-01'), ('e1', 'F2', NULL, NULL, @p0, '2034-05-01')", operatorName);
            // A gate-valve maintenance record by the operator.
            Execute("INSERT INTO 巡检闸阀养护记录表 (GIS图层, 反馈人, 反馈时间, 是否完好) VALUES (N'供水管网_闸阀', @p0, '2034-05-06', N'是')", operatorName);

            // flag=1 selects the range given by dateFrom and dateTo.
            string period = "swTime=&dateFrom=2034-05-01&dateTo=2034-05-31&flag=1";
            // Under DN80 in May leaves the 50 and 60 repairs, both 老化, for a total of 2. The 100
            // repair fails the caliber filter and the July one falls outside the period.
            List<XElement> causes = Items(Get("Statistics/GetValveMaintenanceStatistic?" + period + "&timeType=" + Q("维修时间") + "&depart=" + Q(depart) + "&caliber=" + Q("DN80以下")));
            Assert.That(causes.Select(c => Field(c, "type") + "/" + Field(c, "num")), Is.EqualTo(new[] { "老化/2", "合计/2" }));
            // Two 调压 handlings and their total.
            List<XElement> ways = Items(Get("Statistics/GetWaterGageMaintenanceWayStatistic?" + period + "&timeType=" + Q("处理时间") + "&depart=" + Q(depart)));
            Assert.That(ways.Select(c => Field(c, "type") + "/" + Field(c, "num")), Is.EqualTo(new[] { "调压/2", "合计/2" }));
            // The pipes' repair ways, each of a comma list counted once (split on master..spt_values' numbers).
            List<XElement> pipeWays = Items(Get("Statistics/GetPipeMaintenanceWayStatistic?" + period + "&timeType=" + Q("维修时间") + "&depart=" + Q(depart) + "&caliber=&tubular="));
            // '换管,补焊' counts once under each way, and '换管' once more: 换管 2, 补焊 1, total 3.
            Assert.That(pipeWays.Select(c => Field(c, "type") + "/" + Field(c, "num")), Is.EquivalentTo(new[] { "换管/2", "补焊/1", "合计/3" }));
            XElement valves = Items(Get("Statistics/GetValveSwitchNumStatistic?" + period)).Single(e => Field(e, "操作人员") == operatorName);
            // One valve opened (F1) and two closed (F1 and F2).
            Assert.That(new[] { Field(valves, "开阀门个数"), Field(valves, "关阀门个数") }, Is.EqualTo(new[] { "1", "2" }));
            Assert.That(Items(Get("Statistics/GetMaintenancePersonList?" + period)).Select(e => e.Value), Does.Contain(operatorName));
            Assert.That(Items(Get("Statistics/GetDeviceMaintenanceTypeNum?" + period + "&userName=" + Q(operatorName))), Is.Not.Empty);
            // One butterfly and one gate valve maintained: equal counts, both in the valves' total.
            Execute("INSERT INTO 巡检蝶阀养护记录表 (GIS图层, 反馈人, 反馈时间) VALUES (N'供水管网_蝶阀', @p0, '2034-05-06')", operatorName);
            XElement valveTotal = Items(Get("Statistics/GetDeviceMaintenanceTypeNum?" + period + "&userName=" + Q(operatorName))).Single(e => Field(e, "养护类型") == "阀门养护合计");
            // Both are counted in the valves' total: 2.
            Assert.That(Field(valveTotal, "数目"), Is.EqualTo("2"));
            // A period of no known kind: refused.
            Assert.That(Status(Get("Statistics/GetValveMaintenanceStatistic?swTime=&dateFrom=&dateTo=&flag=9&timeType=&depart=&caliber=")), Is.EqualTo("1004"));
        }

        /// <summary>
        /// The flow hooks (接口配置 PelraRel.dll) of the installation flow, as 302's case manager hands a case on from 装表通知: refused
        /// while a user of the project has no file number; handed on to 安装水表 once all have one, the meters' 装表通知提交时间 then set.
        /// </summary>
        [Test]
        public void TheInstallationFlowsHooksHoldAHandOverUntilTheUsersHaveFileNumbers()
        {
            EnsureFlow();
            // A two-node flow of its own: 装表通知 at 9517201 and 安装水表 at 9517202.
            const int flow = 95172, notice = 9517201, install = 9517202;
            // The flow's permissions, lines, nodes and control row are cleared first, because it
            // is created again on each run.
            Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1)", notice, install);
            Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            // Enabled (状态 1), for the current year.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'户表报装流程', @p0, 5, 1, 'HB', N'测试', 0, 1, @p1)", flow, DateTime.Now.Year);
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            Execute(node, notice, flow, 1, "装表通知", 1);
            Execute(node, install, flow, 2, "安装水表", 0);
            // One line from node 1 to node 2, so the hand-over from 装表通知 leads to 安装水表.
            Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0)", flow);
            // A may handle the notice and B the installation.
            Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3)", notice, UserA, install, UserB);
            // 接口配置 names the hook library the case manager calls on hand-over.
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面, 接口配置) VALUES (N'户表报装流程', 'install.html', 'PelraRel.dll')");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'户表报装流程', N'装表通知', N'处理', N'户表报装工程信息表'), (N'户表报装流程', N'安装水表', N'处理', N'户表报装工程信息表')");
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装工程信息表'");
            // One editable field, 施工队, which the body below fills in.
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装工程信息表', N'施工队', N'施工队', N'工程', N'文本', N'文本框', 0, 1, 1)");
            try
            {
                string caseNo = "PRH-" + Guid.NewGuid().ToString("N").Substring(0, 10);
                string created = Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase",
                    "<UserID>" + UserA + "</UserID><FlowID>" + flow + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>户表工程</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase");
                Assert.That(created, Is.EqualTo(caseNo));
                Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工单编号, 工程名称, 上报时间, 是否删除) VALUES (@p0, N'户表报装申请', N'处理中', @p0, N'通知工程', @p1, 0)", caseNo, DateTime.Now);
                Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, N'户表报装申请', N'户表报装流程', @p1, 0)", caseNo, DateTime.Now);
                // One user has a file number and one does not; the first hand-over must be refused
                // because of the second.
                Execute("INSERT INTO 户表报装用户水表表 (工单编号, 用户名称, 档案编号) VALUES (@p0, N'有号户', 'HN-1'), (@p0, N'无号户', NULL)", caseNo);
                // The step the engine created for the case, which the hand-over names.
                int step = Convert.ToInt32(Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
                var body = new JObject
                {
                    ["caseInfo"] = new JObject { ["FlowName"] = "户表报装流程", ["NodeName"] = "装表通知", ["CaseNo"] = caseNo, ["StepID"] = step, ["EventCode"] = caseNo, ["EventName"] = "户表报装申请",
                        ["EventMainTable"] = "户表报装申请", ["UserID"] = UserA, ["Undertakeman"] = install + "/" + UserB, ["Direction"] = 1, ["Opinion"] = "请装表" },
                    ["flowNodeMeta"] = new JObject { ["Values"] = new JArray(new JObject { ["FieldName"] = "施工队", ["FieldValue"] = "一队" }) }
                };
                const string post = "/Services/TelnoDex/REST/CaseManageREST.svc/PostFlowNodeData?reportSingleEvent=";
                JObject refused = JObject.Parse(Site.Post(post, body.ToString()));
                Assert.That((string)refused["errMsg"], Does.Contain("该工程存在未生成的用户档案编号，无法移交"), refused.ToString());
                // The refused case stays at 装表通知.
                Assert.That(Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("装表通知"));

                // With every user numbered, the same body is sent again.
                Execute("UPDATE 户表报装用户水表表 SET 档案编号 = 'HN-2' WHERE 工单编号 = @p0 AND 档案编号 IS NULL", caseNo);
                JObject answer = JObject.Parse(Site.Post(post, body.ToString()));
                Assert.That((string)answer["errMsg"], Is.Empty, answer.ToString());
                // The case is now in B's hands.
                Assert.That(Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo(UserB), "at 安装水表");
                // Both meters get 装表通知提交时间 from the hand-over.
                Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装用户水表表 WHERE 工单编号 = @p0 AND 装表通知提交时间 IS NOT NULL", caseNo), Is.EqualTo(2));
            }
            finally
            {
                Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'户表报装流程'");
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程'");
                Execute("UPDATE FLOWCTRLTBL SET 流程状态 = 0 WHERE 流程ID = @p0", flow);
            }
        }

        [Test]
        public void FilesNOCreateNumbersTheUsersOfACaseWithoutAFileNumberFromTheTablesSequence()
        {
            string caseNo = "FNO-" + Run;
            // The sequence row is seeded at 100 only when missing; otherwise its current value is
            // read.
            if (Convert.ToInt32(Scalar("SELECT COUNT(*) FROM 表数据序列标识表 WHERE 表名 = N'户表报装用户水表表'")) == 0)
                Execute("INSERT INTO 表数据序列标识表 (表名, 序列号) VALUES (N'户表报装用户水表表', 100)");
            int last = Convert.ToInt32(Scalar("SELECT 序列号 FROM 表数据序列标识表 WHERE 表名 = N'户表报装用户水表表'"));
            // 甲 and 丙 have no file number; 乙 already has one.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 用户名称, 档案编号) VALUES (@p0, N'甲', NULL), (@p0, N'乙', 'FNO-9'), (@p0, N'丙', NULL)", caseNo);

            // Numbered by ID with order -1.
            XElement reply = Get("FilesNOCreate?table=" + Q("户表报装用户水表表") + "&caseNo=" + caseNo + "&sortKey=ID&order=-1");
            // Two users numbered, status 0000.
            Assert.That(Items(reply).Single().Value + "|" + Status(reply), Is.EqualTo("2|0000"));
            string numbers = "SELECT 档案编号 FROM 户表报装用户水表表 WHERE 工单编号 = @p0 AND 用户名称 = @p1";
            // 甲, inserted first, gets last + 1 and 丙 gets last + 2; from 100 that is 101 and 102.
            // 乙 keeps its own number.
            Assert.That(Scalar(numbers, caseNo, "甲") + "," + Scalar(numbers, caseNo, "乙") + "," + Scalar(numbers, caseNo, "丙"), Is.EqualTo((last + 1) + ",FNO-9," + (last + 2)));
            // The sequence ends at the last number given.
            Assert.That(Convert.ToInt32(Scalar("SELECT 序列号 FROM 表数据序列标识表 WHERE 表名 = N'户表报装用户水表表'")), Is.EqualTo(last + 2));

            // A table with no sequence row: 1001.
            Assert.That(Status(Get("FilesNOCreate?table=" + Q("无序列表" + Run) + "&caseNo=" + caseNo + "&sortKey=&order=")), Is.EqualTo("1001"));
        }

        [Test]
        public void HangupStatisticsCountEachUserNumberOfTheSplitBindingsOncePerOperator()
        {
            string man = "挂接人" + Run;
            // The first binding holds H1, H2 and H3 in March. The second binds H1 again in March,
            // and the third binds H4 in May.
            Execute("INSERT INTO BindUserLog (操作人名称, 操作时间, 挂接用户号) VALUES (@p0, '2031-03-01 10:00:00', @p1), (@p0, '2031-03-02 10:00:00', @p2), (@p0, '2031-05-01 10:00:00', @p3)",
                man, "H1" + Run + ",H2" + Run + ",H3" + Run, "H1" + Run, "H4" + Run);
            XElement row = Items(Get("StatisticManage/GetHangupHistoryStatistic?year=2031&month=&dateFrom=&dateTo=&huangUpinfo=")).Single(e => Field(e, "挂接人") == man);
            // 挂接量 counts distinct numbers for the year: H1 to H4 gives 4, with H1 counted once.
            // The month columns give March 3, May 1 and April 0.
            Assert.That(new[] { Field(row, "挂接量"), Field(row, "挂接量3"), Field(row, "挂接量5"), Field(row, "挂接量4") }, Is.EqualTo(new[] { "4", "3", "1", "0" }));

            string detail = "StatisticManage/GetHangupHistoryDetailist?pageSize=10&pageIndex=1&direction=asc&person=" + Q(man) + "&year=&month=&dateFrom=2031-01-01&dateTo=2031-12-31&huangUpinfo=&sortFields=";
            // Sorted by number, one row per number. H1 shows the time of its later binding, the
            // second day's.
            Assert.That(Items(Get(detail + Q("挂接用户号"))).Select(e => Field(e, "挂接用户号") + "@" + Field(e, "操作时间")),
                Is.EqualTo(new[] { "H1" + Run + "@2031-03-02 10:00:00", "H2" + Run + "@2031-03-01 10:00:00", "H3" + Run + "@2031-03-01 10:00:00", "H4" + Run + "@2031-05-01 10:00:00" }));
            // A sort that is not one of the result's columns, or a user number no binding holds, is refused.
            Assert.That(Status(Get(detail + Q("操作人名称;--"))), Is.EqualTo("1004"));
            // A user number no binding holds is refused with 1004, just like the bad sort above.
            Assert.That(Status(Get("StatisticManage/GetHangupHistoryStatistic?year=2031&month=&dateFrom=&dateTo=&huangUpinfo=" + Q("无" + Run))), Is.EqualTo("1004"));
        }

        [Test]
        public void RevenueDatabaseGivesOldUsersAndTakesTheCasesMeters()
        {
            RevenueDatabase();
            // A nine-digit file number for the revenue tables.
            string caseNo = Install("PR营业" + Run, "装表"), file = random.Next(200000000, 900000000).ToString();
            // The revenue user, with its name, address and phones.
            Execute("INSERT INTO YHDA (bh, hm, dz, dh1, Mpn1) VALUES (@p0, N'老户', N'旧路1号', '0411-1', '139')", file);
            Execute("INSERT INTO SBDA (bbh) VALUES (@p0)", file);
            // Not yet in the case, so it is an old user: hm, dz, dh1 and Mpn1 come back as
            // UserName, Addr, Tel and Phone.
            XElement old = Items(Get("ProjectManage/GetPrjOldUserInfo?fileCode=" + file + "&caseCode=" + caseNo)).Single();
            Assert.That(new[] { Field(old, "UserName"), Field(old, "Addr"), Field(old, "Tel"), Field(old, "Phone") }, Is.EqualTo(new[] { "老户", "旧路1号", "0411-1", "139" }));

            // The same file number is now a meter of the case, with the values the sync is to
            // carry over.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 档案编号, 用户名称, 用户地址, 安装水表口径, 装表日期, 表身号, 用户移动电话, 线路编号, 抄表册号, 分区, CID) " +
                    "VALUES (@p0, @p1, N'新户', N'海景路二号楼三单元', 'DN20', '2026-02-03', 'BS9', '138', 'XL1', 'CB1', 'FQ1', 'C1')", caseNo, file);
            // A file number the case already holds is no old user.
            Assert.That(Status(Get("ProjectManage/GetPrjOldUserInfo?fileCode=" + file + "&caseCode=" + caseNo)), Is.EqualTo("1001"));
            // The sync writes the case's meter into the revenue tables for that file number.
            Assert.That(Status(Get("UserMeterDataSync?caseNo=" + caseNo + "&fileCode=" + file + "&userName=" + Q("新户"))), Is.EqualTo("0000"));
            // The mobile phone and the line number are written to the user row.
            Assert.That(Scalar("SELECT Mpn1 + '|' + fDZBM FROM YHDA WHERE bh = @p0", file), Is.EqualTo("138|XL1"));
            // The meter row takes the 表身号, the caliber without DN (DN20 becomes 20), the address,
            // the reading book and the area.
            Assert.That(Scalar("SELECT bsh + '|' + bj + '|' + bw + '|' + cbch + '|' + fn_FQ FROM SBDA WHERE bbh = @p0", file), Is.EqualTo("BS9|20|海景路二号楼三单元|CB1|FQ1"));
            // One hwda row ties the user number to the user's yhid.
            Assert.That(Scalar("SELECT COUNT(*) FROM hwda WHERE yhbh = @p0 AND yhid = (SELECT yhid FROM YHDA WHERE bh = @p0)", file), Is.EqualTo(1));
            // The repair syncs again the case's synced meters; the place stands once.
            Execute("UPDATE 户表报装用户水表表 SET 抄表册号 = 'CB2' WHERE 工单编号 = @p0", caseNo);
            // The repair run carries the changed reading book CB2 to the meter row.
            Assert.That(Status(Get("UserMeterDataSyncRepair?caseNo=" + caseNo + "&dateFrom=&dateTo=")), Is.EqualTo("0000"));
            // The hwda row is not added a second time.
            Assert.That(Scalar("SELECT cbch FROM SBDA WHERE bbh = @p0", file) + "|" + Scalar("SELECT COUNT(*) FROM hwda WHERE yhbh = @p0", file), Is.EqualTo("CB2|1"));
            // A file number the case does not hold has nothing to sync.
            Assert.That(Status(Get("UserMeterDataSync?caseNo=" + caseNo + "&fileCode=9" + file + "&userName=")), Is.EqualTo("4001"));
        }

        [Test]
        public void UserEvaluationsOfTheInstallationsAreCountedByMonthAndListed()
        {
            string who = "评价人" + Run;
            string[] cases = { Install("PR评价1" + Run, "受理"), Install("PR评价2" + Run, "受理"), Install("PR评价3" + Run, "受理"), Install("PR评价4" + Run, "受理") };
            // Each row gives report time, rating and SMS send time. The fourth was never sent.
            object[][] rows = { new object[] { "2031-03-05 10:00:00", "满意", "2031-03-05 11:00:00" }, new object[] { "2031-03-25 10:00:00", "不满意", "2031-03-25 11:00:00" },
                                new object[] { "2031-04-01 10:00:00", null, "2031-04-01 11:00:00" }, new object[] { "2031-04-02 10:00:00", "满意", null } };
            for (int i = 0; i < cases.Length; i++)
                Execute("UPDATE 户表报装申请 SET 申报人姓名 = @p1, 上报时间 = @p2, 用户评价 = @p3, 短信发送时间 = @p4, 联系人电话号码 = '138' WHERE 工单编号 = @p0", cases[i], who, rows[i][0], rows[i][1], rows[i][2]);
            string report = "ProjectManage/GetUserOptionReport?timeType=" + Q("工单发起时间") + "&projectType=&businessType=&queryInfo=" + Q(who);
            // A year runs from the 22nd of the December before; a day after the 21st counts in the next month; unsent ones are not counted.
            List<XElement> months = Items(Get(report + "&dateTo=&dateFrom=&swTime=2031&flag="));
            // Twelve months and a totals row.
            Assert.That(months.Count, Is.EqualTo(13));
            // Index 2 is March, holding the 满意 of the 5th. Index 3 is April: the 不满意 of the 25th
            // (after the 21st) and the unrated message of April 1, for a total of 2. The unsent
            // case is not counted.
            Assert.That(new[] { Field(months[2], "满意条数"), Field(months[3], "不满意条数"), Field(months[3], "未超时未评价条数"), Field(months[3], "月份合计条数") }, Is.EqualTo(new[] { "1", "1", "1", "2" }));
            // Year totals: 3 counted, 2 of them rated.
            Assert.That(new[] { Field(months[12], "年度合计条数"), Field(months[12], "已评价年度合计条数"), Field(months[12], "日期") }, Is.EqualTo(new[] { "3", "2", "2030-12-22 至 2031-12-22" }));
            // A custom range of calendar March takes both the 5th and the 25th.
            XElement period = Items(Get(report + "&dateTo=2031-03-31&dateFrom=2031-03-01&swTime=&flag=" + Q("自定义日期"))).Single();
            Assert.That(new[] { Field(period, "满意年度合计条数"), Field(period, "不满意年度合计条数"), Field(period, "年度合计条数") }, Is.EqualTo(new[] { "1", "1", "2" }));
            // A declarer with 无 appended matches nothing: 0001.
            Assert.That(Status(Get(report + "无&dateTo=&dateFrom=&swTime=2031&flag=")), Is.EqualTo("0001"));

            string detail = "ProjectManage/ShowEventDetail?tableName=" + Q("户表报装申请") + "&typeOne=&typeTwo=&dateTo=2031-12-31&dateFrom=2031-01-01&queryInfo=" + Q(who) + "&timeType=";
            XElement one = Items(Get(detail + Q("工单发起时间") + "&assessType=" + Q("满意"))).Single();
            // The first five columns of the 满意 row: case, declarer, phone, an empty value, and the
            // rating.
            Assert.That(one.Elements().Take(5).Select(e => e.Value), Is.EqualTo(new[] { cases[0], who, "138", "", "满意" }));
            // 已评价合计 counts both rated cases.
            Assert.That(Items(Get(detail + Q("工单发起时间") + "&assessType=" + Q("已评价合计"))).Count, Is.EqualTo(2));
            // A time that is none of the three gives no column to compare.
            Assert.That(Status(Get(detail + Q("其他时间") + "&assessType=")), Is.EqualTo("-0001"));
        }

        [Test]
        public void RepairSystemListsItsEventTablesAndStations()
        {
            // Two event tables, each with a short name.
            Dictionary(86400, "维修系统事件表配置", new[] { "爆管事件表", "爆管" }, new[] { "阀门问题事件表", "阀门" });
            // Leftover 站点_PR groups are removed first.
            Execute("DELETE FROM FLOW_GROUPS WHERE 名称 LIKE @p0", "站点_PR%");
            // One visible station, one station with a different visibility, and one group without
            // the 站点_ prefix.
            Execute("INSERT INTO FLOW_GROUPS (名称, VISIBLE) VALUES (@p0, N'业务系统'), (@p1, N'其他'), (@p2, N'业务系统')", "站点_PR" + Run, "站点_PR隐" + Run, "PR站" + Run);
            // Each child comes back as "name,value".
            Assert.That(Items(Get("ProjectManage/GetRepairSystemProjectType")).Select(e => e.Value), Is.EqualTo(new[] { "爆管事件表,爆管", "阀门问题事件表,阀门" }));
            List<string> stations = Items(Get("ProjectManage/GetRepairSystemStationList")).Select(e => e.Value).ToList();
            Assert.That(stations, Does.Contain("站点_PR" + Run));
            // Only the 站点_ group visible to 业务系统 is listed.
            Assert.That(stations, Has.None.EqualTo("站点_PR隐" + Run).And.None.EqualTo("PR站" + Run));
        }

        [Test]
        public void MeterInstallationStatisticsCountAndListTheMetersOfThePeriod()
        {
            string man = "装表人" + Run, caseNo = Install("PR装表统计" + Run, "装表"), f1 = "S1" + Run, f2 = "S2" + Run;
            // 甲 was installed on the 10th; 乙 is not installed. Both notices were submitted on the
            // 9th.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 档案编号, 用户名称, 装表负责人, 装表状态, 装表日期, 装表通知提交时间, 安装水表口径) VALUES " +
                    "(@p0, @p1, N'甲', @p3, N'已安装', '2032-03-10', '2032-03-09 10:00:00', 'DN20'), (@p0, @p2, N'乙', @p3, N'未安装', NULL, '2032-03-09 11:00:00', 'DN25')", caseNo, f1, f2, man);
            // flag=1 uses the range.
            string period = "&swTime=&dateFrom=2032-03-01&dateTo=2032-03-31&flag=1";
            List<XElement> counted = Items(Get("ProjectManage/GetInstallWaterMeterSPSS?" + period));
            // Item 0 is a JSON array of counts per installer (1 for the run's installer); items 1
            // and 2 are the range's bounds.
            Assert.That(JArray.Parse(counted[0].Value).Single(r => (string)r["装表负责人"] == man)["安装水表数"].ToString() + "|" + counted[1].Value + "|" + counted[2].Value, Is.EqualTo("1|2032-03-01|2032-03-31"));
            // flag 9 is refused with 1004.
            Assert.That(Status(Get("ProjectManage/GetInstallWaterMeterSPSS?swTime=2032&dateFrom=&dateTo=&flag=9")), Is.EqualTo("1004"));

            // The tasks of a month of the statistics run from the 22nd of the month before: both meters' notices.
            List<XElement> tasks = Items(Get("ProjectManage/GetinstallWaterMeterTaskSpss?swTime=2032-03&dateFrom=&dateTo=&flag=2"));
            Assert.That(JArray.Parse(tasks[0].Value).Select(r => (string)r["档案编号"]).Where(f => f.EndsWith(Run)), Is.EquivalentTo(new[] { f1, f2 }));
            // The bounds of that month.
            Assert.That(tasks[1].Value + "|" + tasks[2].Value, Is.EqualTo("2032-02-22|2032-03-22"));

            // Completed meters are found by 装表日期 and filtered by installer.
            string complete = "ProjectManage/GetinstallWaterMeterCompleteSpss?bizType=&workTeam=&userWaterType=&sortKey=" + Q("档案编号") + "&order=1&timeType=" + Q("装表日期") + "&swMan=" + Q(man);
            // Only 甲 was installed, and it is listed with its installer.
            Assert.That(JArray.Parse(Items(Get(complete + period))[0].Value).Select(r => (string)r["档案编号"] + "|" + (string)r["装表人员"]), Is.EqualTo(new[] { f1 + "|" + man }));
            // Nothing installed in the period gives no list.
            Assert.That(Items(Get(complete + "&swTime=&dateFrom=2032-04-01&dateTo=2032-04-30&flag=1")), Is.Empty);
        }

        [Test]
        public void ProfessionReportCountsTheApplicationsByTypeAndMonth()
        {
            // Makes sure the start day is configured; a value already there is kept.
            StartDay();
            string a = Install("PR业务1" + Run, "受理"), b = Install("PR业务2" + Run, "受理");
            Execute("UPDATE 户表报装申请 SET 上报时间 = '2034-03-05' WHERE 工单编号 = @p0", a);
            // b is 扩表, reported on the last day of June, after the 21st, so it counts in July.
            Execute("UPDATE 户表报装申请 SET 上报时间 = '2034-06-30', 申报业务类型 = N'扩表' WHERE 工单编号 = @p0", b);
            // Month 3 runs from 02-22, a day after the 21st counts in the next month.
            List<XElement> months = Items(Get("ProjectManage/GetProfessionReportInfo?year=2034&dateFrom=&dateTo=&category=0"));
            // All-zero months are dropped: March has a's 新装, July has b's 扩表, and the totals row
            // sums both.
            Assert.That(months.Select(m => Field(m, "时间") + ":" + Field(m, "新装") + "/" + Field(m, "扩表") + "/" + Field(m, "新装合计") + "/" + Field(m, "合计")).Where(m => !m.EndsWith("0/0/0/0")),
                Is.EqualTo(new[] { "3月:1/0/1/1", "7月:0/1/0/1", "合计:1/1/1/2" }));
            // A range gives one row labelled with its bounds.
            XElement range = Items(Get("ProjectManage/GetProfessionReportInfo?year=&dateFrom=2034-03-01&dateTo=2034-03-31&category=0")).Single();
            Assert.That(Field(range, "时间") + ":" + Field(range, "合计"), Is.EqualTo("2034-03-01--2034-03-31:1"));
            // A year with a range is neither mode.
            Assert.That(Status(Get("ProjectManage/GetProfessionReportInfo?year=2034&dateFrom=2034-03-01&dateTo=2034-03-31&category=0")), Is.EqualTo("1004"));
        }

        [Test]
        public void UpdateUserWaterTableDataTakesTheSubmitTimeFromTheFinishedInstallStep()
        {
            const int flow = 95173, install = 9517302;
            Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
            Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            // Disabled (流程状态 0); the rows are only there so steps can name the 安装水表 activity.
            Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, N'户表报装流程', @p0, 5, 0, 'HB', N'测试', 0, 1, 2026)", flow);
            Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型) VALUES (@p0, @p1, 2, N'安装水表', 0)", install, flow);
            try
            {
                string done = Install("PR提交1" + Run, "安装水表"), open = Install("PR提交2" + Run, "安装水表");
                // The done case's installation step has a 办结时间; the open case's has none.
                Execute("INSERT INTO LANDFLOWGLOB (ID0, 案件编号, 流程ID, 活动ID, 现状标志, 办结时间) VALUES (@p0, @p1, @p2, @p3, 0, '2026-05-06 07:08:09'), (@p4, @p5, @p2, @p3, 0, NULL)",
                    random.Next(500000000, 600000000), done, flow, install, random.Next(600000000, 700000000), open);
                // Two meters of the done case and one of the open case.
                Execute("INSERT INTO 户表报装用户水表表 (工单编号, 用户名称) VALUES (@p0, N'甲'), (@p0, N'乙'), (@p1, N'丙')", done, open);
                // The reply is checked for the absence of a string element.
                Assert.That(Site.Get(Service + "UpdateUserWaterTableData"), Does.Not.Contain("</string>"));
                // Both meters of the done case take the step's finish time as 装表提交时间.
                Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装用户水表表 WHERE 工单编号 = @p0 AND 装表提交时间 = '2026-05-06 07:08:09'", done), Is.EqualTo(2));
                // A case whose install step is not finished keeps no submit time.
                Assert.That(Scalar("SELECT COUNT(*) FROM 户表报装用户水表表 WHERE 工单编号 = @p0 AND 装表提交时间 IS NULL", open), Is.EqualTo(1));
            }
            finally
            {
                Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", flow);
                Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flow);
            }
        }

        [Test]
        public void SaveUserDataInfoAddsAUserOfTheConfiguredFields()
        {
            string caseNo = Install("PR存户" + Run, "立户审核");
            // Only 工单编号 and 用户名称 are configured as fields of the meter table.
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装用户水表表' AND 字段名 IN (N'工单编号', N'用户名称')");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装用户水表表', N'工单编号', N'工单编号', N'用户', N'文本', N'文本框', 0, 1, 1), " +
                    "(N'户表报装用户水表表', N'用户名称', N'用户名称', N'用户', N'文本', N'文本框', 0, 1, 2)");
            try
            {
                var values = new JArray(new JObject { ["FieldName"] = "工单编号", ["FieldValue"] = caseNo }, new JObject { ["FieldName"] = "用户名称", ["FieldValue"] = "新存户" },
                                        new JObject { ["FieldName"] = "档案编号", ["FieldValue"] = "未配置" });
                // The answer's value is the new row's ID.
                XElement saved = Post("SaveUserDataInfo?tableName=" + Q("户表报装用户水表表"), new JObject { ["Values"] = values });
                Assert.That(Status(saved), Is.EqualTo("0000"));
                // Only the configured fields are written.
                Assert.That(Scalar("SELECT 用户名称 + '|' + ISNULL(档案编号, '-') FROM 户表报装用户水表表 WHERE ID = @p0", Convert.ToInt32(Items(saved).Single().Value)), Is.EqualTo("新存户|-"));
                // An empty value list is refused with 2001.
                Assert.That(Status(Post("SaveUserDataInfo?tableName=" + Q("户表报装用户水表表"), new JObject { ["Values"] = new JArray() })), Is.EqualTo("2001"));
            }
            finally
            {
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装用户水表表' AND 字段名 IN (N'工单编号', N'用户名称')");
            }
        }

        [Test]
        public void FlowTableInfoOfTheInstallationsLeavesTheBudgetOutAtTheMeterSteps()
        {
            string caseNo = Install("PR表单" + Run, "工程预算");
            Execute("INSERT INTO 户表报装预算表 (工单编号, 工程预算造价) VALUES (@p0, 1234)", caseNo);
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程'");
            // The budget table is configured for both steps, 工程预算 and 装表通知.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名) VALUES (N'户表报装流程', N'工程预算', N'处理', N'户表报装预算表'), (N'户表报装流程', N'装表通知', N'处理', N'户表报装预算表')");
            Execute("DELETE FROM 工单表配置表 WHERE 表名 = N'户表报装预算表'");
            // The table's alias and its one field, so the budget has metadata to return.
            Execute("INSERT INTO 工单表配置表 (表名, 别名) VALUES (N'户表报装预算表', N'预算信息')");
            Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装预算表'");
            Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 可否补正, 显示顺序) VALUES (N'户表报装预算表', N'工程预算造价', N'造价', N'预算', N'数值', N'文本框', 0, 1, 1)");
            try
            {
                string info = "WorkFlow/GetFlowTableInfo?eventCode=&caseNo=" + caseNo + "&flowName=" + Q("户表报装流程") + "&nodeName=";
                XElement budget = Items(Get(info + Q("工程预算"))).Single();
                // At 工程预算 the budget table comes back holding the stored 1234.
                Assert.That(Items(budget, "TableMetaData").Select(t => Field(t, "TableName") + ":" + Field(t, "FieldValue")), Is.EqualTo(new[] { "户表报装预算表:1234" }));
                // At 装表通知 the same configuration yields no budget.
                Assert.That(Items(Items(Get(info + Q("装表通知"))).Single(), "TableMetaData"), Is.Empty);
                // The case-overview variant also leaves the budget out, even at 工程预算.
                Assert.That(Items(Items(Get(info.Replace("WorkFlow/GetFlowTableInfo", "WorkFlow/CaseOverviewGetFlowTableInfo") + Q("工程预算"))).Single(), "TableMetaData"), Is.Empty);
                // A step no table is configured for gives nothing to handle.
                Assert.That(Status(Get(info + Q("无此节点"))), Is.EqualTo("4001"));
            }
            finally
            {
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装流程'");
                Execute("DELETE FROM 工单表配置表 WHERE 表名 = N'户表报装预算表'");
                Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = N'户表报装预算表'");
            }
        }

        [Test]
        public void ProjectApprovalInfoGivesTheBusinesssEventFlowAndEntryStep()
        {
            EnsureFlow();
            string biz = "PR立项" + Run;
            // The business is its own event, launched directly (是否发起 1) and not reported.
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 是否发起, 是否上报) VALUES (@p0, @p0, N'户表报装申请', 1, 0)", biz);
            // The flow permission is stored with commas at both ends.
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称, 流程权限) VALUES (@p0, N'测试流程', ',1,2,')", biz);
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程' AND 节点名称 = N'受理'");
            // The 受理 node names its table and a field set, again with commas at both ends.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 表名, 字段集) VALUES (N'测试流程', N'受理', N'户表报装申请', ',工程名称,工程地址,')");
            try
            {
                XElement reply = Get("GetProjectApprovalInfo?bizName=" + Q(biz));
                XElement model = Items(reply).Single();
                // The surrounding commas are trimmed: ',1,2,' becomes '1,2' and the field set
                // likewise.
                Assert.That(new[] { Status(reply), Field(model, "事件主表"), Field(model, "流程名称"), Field(model, "流程权限"), Field(model, "节点名称"), Field(model, "字段集"), Field(model, "是否发起") },
                    Is.EqualTo(new[] { "0000", "户表报装申请", "测试流程", "1,2", "受理", "工程名称,工程地址", "1" }));
                XElement refused = Get("GetProjectApprovalInfo?bizName=" + Q("无业务" + Run));
                // An unknown business is refused with 1001 and a message about the event
                // configuration.
                Assert.That(Status(refused) + "|" + Field(refused, "errMsg"), Is.EqualTo("1001|工单事件配置表配置错误"));
            }
            finally
            {
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程' AND 节点名称 = N'受理'");
            }
        }

        [Test]
        public void CaseHandOverIsMadeForAUserOfTwoDepartments()
        {
            EnsureFlow();
            string eventCode = NewCaseNo("PRJ");
            Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (95176, 95177)");
            // Two departments of 类型 1, both containing user A.
            Execute("INSERT INTO FLOW_GROUPS (机构ID, 名称, 类型, 编码) VALUES (95176, N'PR一部', 1, '1-95176'), (95177, N'PR二部', 1, '1-95177')");
            Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) VALUES (@p0, 95176), (@p0, 95177)", UserA);
            // An event with no work order yet, waiting for its first hand-over.
            Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工程名称, 上报时间, 是否删除) VALUES (@p0, N'户表报装申请', N'待处理', N'两部工程', @p1, 0)", eventCode, DateTime.Now);
            try
            {
                var body = new JObject { ["caseInfo"] = new JObject { ["FlowName"] = "测试流程", ["NodeName"] = "受理", ["EventCode"] = eventCode, ["EventName"] = "户表报装申请",
                    ["EventMainTable"] = "户表报装申请", ["UserID"] = UserA, ["Undertakeman"] = "", ["Opinion"] = "移交" } };
                XElement reply = Post("CaseHandOver", body);
                // Any status but 1002 counts; the reply is printed when it fails.
                Assert.That(Status(reply), Is.Not.EqualTo("1002"), reply.ToString());
                // The hand-over creates exactly one status row for the event, even though the user
                // belongs to two departments.
                Assert.That(Scalar("SELECT COUNT(*) FROM 工单流程状态表 WHERE 事件编号 = @p0", eventCode), Is.EqualTo(1));
            }
            finally
            {
                // Both memberships and both departments are removed.
                Execute("DELETE FROM FLOW_USER_ROLE WHERE 用户ID = @p0 AND 机构ID IN (95176, 95177)", UserA);
                Execute("DELETE FROM FLOW_GROUPS WHERE 机构ID IN (95176, 95177)");
            }
        }

        [Test]
        public void SyncEventInfoCopiesTheSharedFieldsToTheCasesTables()
        {
            string flow = "PR同步流程" + Run, caseNo = Install("PR同步" + Run, "受理");
            // The configured table holds the old name.
            Execute("INSERT INTO 户表报装资料录入 (工单编号, 工程名称) VALUES (@p0, N'旧名')", caseNo);
            // The budget table is configured for no node of the flow, yet it is expected to
            // receive the deposit.
            Execute("INSERT INTO 户表报装预算表 (工单编号, 用水押金) VALUES (@p0, 1)", caseNo);
            // A flow of the run with one node, whose table is 户表报装资料录入.
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 表名) VALUES (@p0, N'受理', N'户表报装资料录入')", flow);
            try
            {
                // The new name contains a quote. 施工队 is a field that is not synced.
                var values = new JArray(new JObject { ["FieldName"] = "工程名称", ["FieldValue"] = "新名'" + Run }, new JObject { ["FieldName"] = "用水押金", ["FieldValue"] = "500" },
                                        new JObject { ["FieldName"] = "施工队", ["FieldValue"] = "不同步" });
                var param = new JObject { ["caseInfo"] = new JObject { ["FlowName"] = flow, ["CaseNo"] = caseNo, ["EventCode"] = caseNo }, ["flowNodeMeta"] = new JObject { ["Values"] = values } };
                XElement done = Post("ProjectManage/SyncEventInfo", param);
                // ResultCode 200 on success.
                Assert.That(Field(done, "ResultCode"), Is.EqualTo("200"));
                // The application takes both values; the quote survives in the name.
                Assert.That(Scalar("SELECT 工程名称 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo) + "|" + Scalar("SELECT 用水押金 FROM 户表报装申请 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("新名'" + Run + "|500"));
                // The configured table gets the name and the budget table gets the deposit.
                Assert.That(Scalar("SELECT 工程名称 FROM 户表报装资料录入 WHERE 工单编号 = @p0", caseNo) + "|" + Scalar("SELECT 用水押金 FROM 户表报装预算表 WHERE 工单编号 = @p0", caseNo), Is.EqualTo("新名'" + Run + "|500"));
                // A flow with no tables configured has nothing to sync.
                param["caseInfo"]["FlowName"] = "无表流程" + Run;
                XElement refused = Post("ProjectManage/SyncEventInfo", param);
                // ResultCode -200 and the failure message.
                Assert.That(Field(refused, "ResultCode") + "|" + Field(refused, "ResultMessage"), Is.EqualTo("-200|同步事件主表失败"));
            }
            finally
            {
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", flow);
            }
        }

        /// <summary>A case of 测试流程 at 受理 in A's hands, of an event of the business type given (its configuration made afresh).</summary>
        private static string BoxCase(string type, string eventName)
        {
            // Sets up an event of the given type on the test flow with two nodes, creates its case
            // through the engine in A's hands, and writes its application and status rows. Callers
            // pair it with NoBoxCase in finally.
            EnsureFlow();
            Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, @p1, N'户表报装申请', N'工程名称', N',业务系统', 1)", eventName, type);
            Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, N'测试流程')", eventName);
            // The flow and node configuration is deleted before it is written, so a leftover from
            // another test does not double it.
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'测试流程'");
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面) VALUES (N'测试流程', 'project.html')");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型) VALUES (N'测试流程', N'受理', N'处理'), (N'测试流程', N'审核', N'审核')");
            string caseNo = "PRD-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string created = Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase",
                "<UserID>" + UserA + "</UserID><FlowID>" + FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>箱中工程</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase");
            Assert.That(created, Is.EqualTo(caseNo));
            Execute("UPDATE LANDFLOWGLOB SET 历史标志 = 0 WHERE 案件编号 = @p0", caseNo);
            // The summary field names 工程名称, so the box's Summary reads 沉淀工程.
            Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工单编号, 工程名称, 上报人名称, 上报时间, 是否删除) VALUES (@p0, @p1, N'处理中', @p0, N'沉淀工程', N'测试甲', @p2, 0)", caseNo, eventName, DateTime.Now);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, @p1, N'测试流程', @p2, 0)", caseNo, eventName, DateTime.Now);
            return caseNo;
        }

        private static void NoBoxCase(string eventName)
        {
            // Removes the configuration BoxCase wrote. The case, its steps and its application
            // stay in place.
            Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", eventName);
            Execute("DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", eventName);
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'测试流程'");
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
        }

        [Test]
        public void DepositAndDoingBoxesListTheBusinesssCases()
        {
            string type = "PR沉淀箱" + Run, eventName = "PR沉淀申请" + Run;
            try
            {
                string caseNo = BoxCase(type, eventName);
                // The case's latest step, which the deposit record points to.
                int step = Convert.ToInt32(Scalar("SELECT MAX(ID0) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
                // 沉淀状态 1 and an opinion, recorded by A.
                Execute("INSERT INTO FLOW_DEPOIST (沉淀ID, 案件记录, 沉淀人, 沉淀时间, 沉淀意见, 沉淀状态) VALUES (@p0, @p1, @p2, '2031-06-01 09:00:00', N'等材料', 1)", random.Next(700000000, 800000000), step, UserA);

                // The station is left empty, and the sort, project state and depositor are
                // appended per call.
                string deposit = "CaseManage/GetCaseDepositBoxWithPagingForBH?pageSize=10&pageIndex=1&direction=desc&station=&eventInfo=" + caseNo + "&dateFrom=&dateTo=&fileCode=&meterNo=&businessType=" + Q(type);
                // Filtered by A's name as depositor.
                XElement item = Items(Get(deposit + "&sortFields=" + Q("上报时间") + "&projectState=&depositMan=" + Q("测试甲"))).Single();
                // The deposit shows 进行中 at 受理, with the summary taken from the project name.
                Assert.That(new[] { Field(item, "CaseNo"), Field(item, "DepositMan"), Field(item, "DepositOpinion"), Field(item, "DepositState"), Field(item, "ActiveName"), Field(item, "Summary") },
                    Is.EqualTo(new[] { caseNo, "测试甲", "等材料", "进行中", "受理", "沉淀工程" }));
                // The project state 注销 excludes this open case.
                Assert.That(Items(Get(deposit + "&sortFields=" + Q("上报时间") + "&projectState=" + Q("注销") + "&depositMan=")), Is.Empty);
                Execute("UPDATE 户表报装申请 SET 处理站点 = N'PR沉淀站' WHERE 事件编号 = @p0", caseNo);
                Assert.That(Items(Get(deposit.Replace("&station=", "&station=" + Q("PR沉淀站")) + "&sortFields=" + Q("上报时间") + "&projectState=&depositMan=")).Select(e => Field(e, "CaseNo")), Is.EqualTo(new[] { caseNo }), "its station's");
                // A sort with a comment marker: 1004.
                Assert.That(Status(Get(deposit + "&sortFields=" + Q("上报时间;--") + "&projectState=&depositMan=")), Is.EqualTo("1004"));

                // The user is part of the path. With an empty sort, the business type is appended
                // last.
                string doing = "CaseBox/" + UserA + "/StardEventDoingBox?pageSize=10&pageIndex=1&direction=desc&sysType=&operType=&eventState=&flowName=&flowNodeName=&dateFrom=&dateTo=&isReaded=&isFav=&isOverTime=&eventInfo=" + caseNo + "&sortFields=&businessType=";
                Assert.That(Items(Get(doing + Q(type))).Select(e => Field(e, "CaseNo")), Is.EqualTo(new[] { caseNo }));
                // The same box for B is empty, because the case is in A's hands.
                Assert.That(Items(Get(doing.Replace("CaseBox/" + UserA, "CaseBox/" + UserB) + Q(type))), Is.Empty, "not at B's hands");
            }
            finally
            {
                NoBoxCase(eventName);
            }
        }

        [Test]
        public void DepartmentBoxListsTheInstallationCasesHandledInThePeriod()
        {
            string eventName = "PR部门申请" + Run;
            try
            {
                string caseNo = BoxCase("户表报装", eventName);
                // The case's steps are dated 10:00 on the first of July.
                Execute("UPDATE LANDFLOWGLOB SET 承办时间 = '2031-07-01 10:00:00' WHERE 案件编号 = @p0", caseNo);
                // flag=1 selects the range, and timeType 承办时间 is compared against it.
                string box = "CaseManage/GetDepartDealCaseBoxWithPaging?pageSize=100&pageIndex=1&direction=desc&timeType=" + Q("承办时间") + "&date=&flowName=" + Q("测试流程") + "&flowNodeName=&flag=1&sortFields=";
                // The range from June 30 to July 2 includes the step.
                Assert.That(Items(Get(box + Q("上报时间") + "&dateFrom=2031-06-30&dateTo=2031-07-02")).Select(e => Field(e, "CaseNo")), Does.Contain(caseNo));
                // A range starting July 2 excludes it.
                Assert.That(Items(Get(box + Q("上报时间") + "&dateFrom=2031-07-02&dateTo=2031-07-03")).Select(e => Field(e, "CaseNo")), Does.Not.Contain(caseNo));
                // This box refuses the bad sort with 4001, not 1004.
                Assert.That(Status(Get(box + Q("上报时间;--") + "&dateFrom=2031-06-30&dateTo=2031-07-02")), Is.EqualTo("4001"));
            }
            finally
            {
                NoBoxCase(eventName);
            }
        }

        [Test]
        public void HandoverTreeGivesTheNextStepsHandlers()
        {
            string eventName = "PR移交申请" + Run;
            try
            {
                string caseNo = BoxCase("PR移交" + Run, eventName);
                // The latest step, from which the tree looks forward.
                int step = Convert.ToInt32(Scalar("SELECT MAX(ID0) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
                // Direction 1 asks for the steps ahead of 受理, with no station.
                var caseInfo = new JObject { ["StepID"] = step, ["Direction"] = 1, ["Station"] = "", ["FlowName"] = "测试流程", ["NodeName"] = "受理", ["CaseNo"] = caseNo,
                                             ["EventCode"] = caseNo, ["EventMainTable"] = "户表报装申请" };
                // The tree is read as raw text rather than parsed.
                string tree = Site.Post(Service + "WorkFlow/GetHandoverTree", caseInfo.ToString());
                // The next step 审核 is offered with user B's name.
                Assert.That(tree, Does.Contain("审核").And.Contain("测试乙"), tree);
                // User A's name, the current handler, is not offered.
                Assert.That(tree, Does.Not.Contain("测试甲"), tree);
            }
            finally
            {
                NoBoxCase(eventName);
            }
        }

        /// <summary>The revenue database (营业数据库IP, pinged first; its linked-server names dropped) is the stand-in on this machine.</summary>
        private static void RevenueDatabase()
        {
            // Creates the general-configuration node only if none exists by that name.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9400, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            // The revenue-database child goes under whatever node id that general node has, and is
            // created only once.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 17099, N'营业数据库IP', '127.0.0.1', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置') WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODEID = 17099)");
        }

        /// <summary>The statistics' start day (查询统计起始日) set to 22, the day the code takes when it is not set.</summary>
        private static void StartDay()
        {
            // Same general node as RevenueDatabase, created only if missing.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9400, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            // Created only when no node of this name exists, so a start day already configured
            // keeps its value.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 17098, N'查询统计起始日', '22', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置') WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'查询统计起始日')");
        }

        [Test]
        public void ProfessionStatisticsCountTheMetersAndTheRevenueUsersByCaliber()
        {
            RevenueDatabase();
            StartDay();
            string who = "营业户" + Run;
            for (int i = 0; i < 3; i++)
            {
                // Three revenue users opened on March 5, all of the run's name.
                Execute("INSERT INTO YHDA (bh, hm, khrq) VALUES (@p0, @p1, '2035-03-05')", random.Next(200000000, 900000000).ToString(), who);
                // Each meter takes the newest yhid, that of the user just inserted. The first
                // meter has caliber 15, the others 20.
                Execute("INSERT INTO SBDA (yhid, bj) VALUES ((SELECT MAX(yhid) FROM YHDA), @p0)", i == 0 ? "15" : "20");
            }
            string users = "ProjectManage/GetUserMaterProfessionInfo?year=&month=&dateFrom=2035-03-01&dateTo=2035-03-31&eventInfo=";
            // One row per caliber: 15 with one user and 20 with two, then a total of 3.
            Assert.That(Items(Get(users + Q(who))).Select(e => Field(e, "时间") + ":" + Field(e, "水表口径") + ":" + Field(e, "用户户数")).ToList(), Is.EqualTo(new[] { "1:15:1", "2:20:2", "合计::3" }));
            // A name that matches nothing: 1004.
            Assert.That(Status(Get(users + Q("无" + who))), Is.EqualTo("1004"));

            string team = "PR施工队" + Run, a = Install("PR口径1" + Run, "装表"), b = Install("PR口径2" + Run, "装表", "散户");
            Execute("UPDATE 户表报装申请 SET 施工队 = @p0 WHERE 工单编号 IN (@p1, @p2)", team, a, b);
            // b becomes 扩表 and is 散户.
            Execute("UPDATE 户表报装申请 SET 申报业务类型 = N'扩表' WHERE 工单编号 = @p0", b);
            // a has DN20 and DN100 meters installed; b has one DN20 meter.
            Execute("INSERT INTO 户表报装用户水表表 (工单编号, 安装水表口径, 装表日期) VALUES (@p0, 'DN20', '2035-03-05'), (@p0, 'DN100', '2035-03-06'), (@p1, 'DN20', '2035-03-07')", a, b);
            string meters = "ProjectManage/GetNewUserProfessionInfo?year=&month=&dateFrom=2035-03-01&dateTo=2035-03-31&timeInfo=" + Q("装表日期") + "&corpInfo=";
            // DN20: a's 新装 plus b's 扩表 makes 2. DN100: a's alone. The totals row: 2 新装, 1 扩缩表, 3
            // in all.
            Assert.That(Items(Get(meters + Q(team))).Select(e => Field(e, "水表口径") + ":" + Field(e, "新装") + "/" + Field(e, "扩缩表合计") + "/" + Field(e, "合计")).ToList(),
                Is.EqualTo(new[] { "DN20:1/1/2", "DN100:1/0/1", ":2/1/3" }));
            // A team that matches nothing: 1004.
            Assert.That(Status(Get(meters + Q("无" + team))), Is.EqualTo("1004"));
        }

        [Test]
        public void EngineeringStatisticsCountTheSurveysAndSumTheBudgetsByMonth()
        {
            string unit = Install("PR勘察1" + Run, "勘察设计"), single = Install("PR勘察2" + Run, "勘察设计", "散户");
            // The company survey on April 5 and the 散户 survey on April 25, which counts in May.
            Execute("INSERT INTO 户表报装勘察设计表 (工单编号, 勘察时间) VALUES (@p0, '2036-04-05 10:00:00'), (@p1, '2036-04-25 10:00:00')", unit, single);
            // Budget 1000 with deposit 200 for the company project, and 500 with no deposit for
            // the other.
            Execute("INSERT INTO 户表报装预算表 (工单编号, 工程预算造价, 用水押金) VALUES (@p0, 1000, 200), (@p1, 500, 0)", unit, single);
            // In the year a survey after the 21st counts in the next month; the last row holds the totals.
            List<XElement> months = Items(Get("ProjectManage/GetEngineeringDepSpss?swTime=2036&dateFrom=&dateTo=&flag="));
            // Reads the month's own child elements by name.
            Func<XElement, string> counts = m => string.Join("/", new[] { "单位户勘察", "散户勘察", "工程预算造价", "用水押金" }.Select(f => m.Elements().Single(e => e.Name.LocalName == f).Value));
            // Index 3 is April (company: 1 survey, 1000, 200) and index 4 is May (散户: 1, 500, 0).
            // The totals row has 1 company survey and a budget of 1500.
            Assert.That(new[] { months.Count.ToString(), counts(months[3]), counts(months[4]), Field(months[12], "单位户勘察合计") + "/" + Field(months[12], "工程预算造价合计") },
                Is.EqualTo(new[] { "13", "1/0/1000/200", "0/1/500/0", "1/1500" }));
            XElement period = Items(Get("ProjectManage/GetEngineeringDepSpss?swTime=&dateFrom=2036-04-01&dateTo=2036-04-30&flag=" + Q("自定义日期"))).Single();
            // A custom range of calendar April holds both surveys: 1, 1, 1500, 200.
            Assert.That(new[] { "单位户勘察合计", "散户勘察合计", "工程预算造价合计", "用水押金合计" }.Select(f => Field(period, f)), Is.EqualTo(new[] { "1", "1", "1500", "200" }));
            // A period that reads as no dates gives no statistics.
            Assert.That(Items(Get("ProjectManage/GetEngineeringDepSpss?swTime=&dateFrom=x&dateTo=y&flag=" + Q("自定义日期"))), Is.Empty);
        }

        [Test]
        public void ProjectAccountStatisticsCountTheConstructionReportsByMonthAndNature()
        {
            string unit = Install("PR核算1" + Run, "施工"), single = Install("PR核算2" + Run, "施工", "散户");
            // Two company reports in early May and one 散户 report on the 24th, which counts in
            // June.
            Execute("INSERT INTO 户表报装施工过程表 (工单编号, 上报时间) VALUES (@p0, '2037-05-03 10:00:00'), (@p0, '2037-05-04 10:00:00'), (@p1, '2037-05-24 10:00:00')", unit, single);
            string account = "ProjectManage/GetProjectAccountSPSS?bizName=" + Q("工程施工");
            // Reports and work orders of each month (a day after the 21st counts in the next) and of the year.
            List<XElement> months = Items(Get(account + "&swTime=2037&dateFrom=&dateTo=&flag="));
            // Reports and work orders for each nature.
            Func<XElement, string> counts = m => string.Join("/", new[] { "单位户上报条数", "单位户上报工单数", "散户上报条数", "散户上报工单数" }.Select(f => Field(m, f)));
            // Index 4 is May (company 2 reports, 1 order) and index 5 is June (散户 1 and 1). The
            // year totals are 3 reports and 2 orders.
            Assert.That(new[] { months.Count.ToString(), counts(months[4]), counts(months[5]), Field(months[12], "上报数合计_年度合计") + "/" + Field(months[12], "工单数合计_年度合计") },
                Is.EqualTo(new[] { "13", "2/1/0/0", "0/0/1/1", "3/2" }));
            // The range from May 1 to May 20 holds the two company reports and not the one on the
            // 24th.
            XElement period = Items(Get(account + "&swTime=&dateFrom=2037-05-01&dateTo=2037-05-20&flag=" + Q("自定义日期"))).Single();
            Assert.That(Field(period, "单位户上报条数_年度合计") + "/" + Field(period, "散户上报条数_年度合计"), Is.EqualTo("2/0"));
            // A business with no report table gives nothing.
            Assert.That(Items(Get("ProjectManage/GetProjectAccountSPSS?bizName=" + Q("其他") + "&swTime=2037&dateFrom=&dateTo=&flag=")), Is.Empty);
        }
    }
}
