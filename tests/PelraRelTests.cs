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
        private const string Service = "/PelraRel/ProjectManageREST.svc/";
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 8);
        private static readonly Random random = new Random();

        private static string Q(string value)
        {
            return Uri.EscapeDataString(value ?? "");
        }

        private static XElement Get(string path)
        {
            return XElement.Parse(Site.Get(Service + path));
        }

        private static XElement Post(string path, JToken body)
        {
            return XElement.Parse(Site.Post(Service + path, body.ToString()));
        }

        /// <summary>The items of a reply (getMe's children), or the elements of that local name.</summary>
        private static List<XElement> Items(XElement reply, string name = null)
        {
            if (name != null) return reply.Descendants().Where(e => e.Name.LocalName == name).ToList();
            XElement me = reply.Elements().FirstOrDefault(e => e.Name.LocalName == "getMe");
            return me == null ? new List<XElement>() : me.Elements().ToList();
        }

        private static string Field(XElement e, string name)
        {
            return e.Descendants().Where(c => c.Name.LocalName == name).Select(c => c.Value).FirstOrDefault();
        }

        private static string Status(XElement reply)
        {
            return Field(reply, "statusCode");
        }

        private static string NewCaseNo(string prefix)
        {
            return prefix + "-" + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A work order at the node given: its FLOWDOINGCASE, 工单流程状态表 and FLOW_CASEINFO rows.</summary>
        private static void WorkOrder(string caseNo, string flow, string node, int handler = 0)
        {
            Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程名称, 活动名称, 承办人ID) VALUES (@p0, @p1, @p2, @p3, @p4)", random.Next(400000000, 500000000), caseNo, flow, node, handler);
            Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p0, @p1, @p2, 0)", caseNo, flow, DateTime.Now);
            Execute("INSERT INTO FLOW_CASEINFO (案件编号, 历史标志) VALUES (@p0, 0)", caseNo);
        }

        /// <summary>An installation application of 户表报装流程 at the node given.</summary>
        private static string Install(string name, string node, string nature = "单位用户")
        {
            string caseNo = NewCaseNo("PR");
            Execute("INSERT INTO 户表报装申请 (事件编号, 事件名称, 事件状态, 工单编号, 受理编号, 工程名称, 工程地址, 申报人姓名, 业务性质, 申报业务类型, 上报人名称, 上报时间, 是否删除) " +
                    "VALUES (@p0, N'户表报装申请', N'处理中', @p0, @p1, @p2, N'海景路2号', N'报装人', @p3, N'新装', N'测试甲', @p4, 0)", caseNo, "SL" + caseNo, name, nature, DateTime.Now);
            WorkOrder(caseNo, "户表报装流程", node);
            return caseNo;
        }

        /// <summary>A pipeline project in its event table (管道招标立项事件 or 管道自建立项事件) at the node given.</summary>
        private static string Pipeline(string table, string source, string name, string node)
        {
            string caseNo = NewCaseNo("PG");
            Execute("INSERT INTO [" + table + "] (事件编号, 事件状态, 工单编号, 工程名称, 工程地址, 工程来源, 工程性质, 立项日期, 上报人名称, 上报时间) " +
                    "VALUES (@p0, N'处理中', @p0, @p1, N'滨海路3号', @p2, N'新建', @p3, N'测试甲', @p3)", caseNo, name, source, DateTime.Today);
            WorkOrder(caseNo, source == "招标工程" ? "管道工程招标流程" : "管道工程自建流程", node);
            return caseNo;
        }

        [Test]
        public void TestAnswersSuccess()
        {
            Assert.That(Get("CaseManage/test").Value, Is.EqualTo("success"));
        }

        [Test]
        public void ProjectListShowsTheInstallationsAtTheirStep()
        {
            string caseNo = Install("PR工程" + Run, "装表通知");
            string query = "ProjectManage/GetProjectInfoWithPaging?pageSize=10&pageIndex=1&direction=desc&state=&activeName=&caseNo=" + caseNo + "&projectInfo=&dateFrom=&dateTo=&sortFields=";
            XElement item = Items(Get(query + Q("上报时间"))).Single();
            Assert.That(new[] { Field(item, "CaseNO"), Field(item, "ProjectName"), Field(item, "ActiveName"), Field(item, "FinishState"), Field(item, "AcceptNO") },
                Is.EqualTo(new[] { caseNo, "PR工程" + Run, "装表通知", "进行中", "SL" + caseNo }));
            Assert.That(Items(Get("ProjectManage/GetProjectActiveName")).Select(e => e.Value), Does.Contain("装表通知"));
            // A sort that is not a list of field names is refused before any query.
            Assert.That(Status(Get(query + Q("上报时间;drop table x"))), Is.EqualTo("1004"));
        }

        [Test]
        public void FlowNodesAndTheirTablesGiveACasesRecords()
        {
            EnsureFlow();
            string caseNo = Install("PR流程" + Run, "受理");
            Execute("INSERT INTO 户表报装工程信息表 (工单编号, 施工队) VALUES (@p0, N'一队')", caseNo);
            Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 表名) VALUES (N'测试流程', N'受理', N'户表报装申请'), (N'测试流程', N'审核', N'户表报装工程信息表')");
            try
            {
                Assert.That(Items(Get("ProjectManage/GetProjectFlowNodes?flowName=" + Q("测试流程"))).Select(e => e.Value), Is.EqualTo(new[] { "受理", "审核" }));
                Assert.That(Items(Get("ProjectManage/GetProjectMainTblByFlowInfo?flowName=" + Q("测试流程") + "&nodeName=" + Q("审核"))).Select(e => e.Value), Is.EqualTo(new[] { "户表报装工程信息表" }));
                List<XElement> tables = Items(Get("ProjectManage/GetProjectMainTblInfoByCaseNoAndFlowInfo?caseno=" + caseNo + "&flowName=" + Q("测试流程") + "&nodeName=" + Q("审核")));
                Assert.That(tables.Select(t => Field(t, "tableName")), Is.EqualTo(new[] { "户表报装申请", "户表报装工程信息表" }));
                Assert.That(Field(tables[1], "ID"), Is.EqualTo(Convert.ToString(Scalar("SELECT ID FROM 户表报装工程信息表 WHERE 工单编号 = @p0", caseNo))));
                XElement refused = Get("ProjectManage/GetProjectFlowNodes?flowName=");
                Assert.That(new[] { Status(refused), Field(refused, "errMsg") }, Is.EqualTo(new[] { "0001", "流程名不能为空" }));
            }
            finally
            {
                Execute("DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'测试流程'");
            }
        }

        [Test]
        public void PipelineProjectsAndTheirPayments()
        {
            string caseNo = Pipeline("管道招标立项事件", "招标工程", "PR管道" + Run, "施工");
            string query = "ProjectManage/GetPipeProjectInfoWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("上报时间") + "&direction=desc&projectSource=" + Q("招标工程") +
                           "&caseNo=" + caseNo + "&projectInfo=&dateFrom=&dateTo=&nodeName=";
            XElement item = Items(Get(query + Q("施工"))).Single();
            Assert.That(new[] { Field(item, "ProjectName"), Field(item, "ActiveName"), Field(item, "ProjectSource") }, Is.EqualTo(new[] { "PR管道" + Run, "施工", "招标工程" }));
            Assert.That(Items(Get(query + Q("竣工验收"))), Is.Empty);

            string type = "PR材料款" + Run;
            Execute("INSERT INTO 管道工程支出管理信息表 (工单编号, 支出类别, 收款单位, 拨款金额) VALUES (@p0, @p1, N'甲公司', 100.5), (@p0, @p1, N'乙公司', 200), (@p0, N'PR其他', N'甲公司', 7)", caseNo, type);
            List<XElement> payments = Items(Get("ProjectManage/GetPojPaymentWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseno=" + caseNo + "&paymentType=" + Q(type) + "&getMoneyUnit="));
            Assert.That(payments.Select(p => Field(p, "getMoneyUnit")), Is.EqualTo(new[] { "甲公司", "乙公司" }));
            Assert.That(Items(Get("ProjectManage/GetProjectPaymentMoney?caseno=" + caseNo + "&paymentType=" + Q(type) + "&getMoneyUnit=")).Single().Value, Is.EqualTo("300.5"));
            Assert.That(Items(Get("ProjectManage/GetProjectPaymentMoney?caseno=" + caseNo + "&paymentType=&getMoneyUnit=" + Q("甲"))).Single().Value, Is.EqualTo("107.5"));
            Assert.That(Items(Get("ProjectManage/GetPaymentTypes")).Select(e => e.Value), Does.Contain(type));

            Execute("INSERT INTO 户表报装竣工图信息表 (工单编号, 工程名称, 竣工图编号, 竣工图) VALUES (@p0, N'竣工工程', N'JG-1', N'竣工图/a.dwg')", caseNo);
            XElement map = Items(Get("ProjectManage/GetMapHookWithPaging?pageSize=10&pageIndex=1&sortFields=ID&direction=asc&caseNo=" + caseNo)).Single();
            Assert.That(new[] { Field(map, "Map1NO"), Field(map, "Map1File") }, Is.EqualTo(new[] { "JG-1", "竣工图/a.dwg" }));
            Assert.That(Status(Get("ProjectManage/GetMapHookWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("ID desc--") + "&direction=asc&caseNo=" + caseNo)), Is.EqualTo("1004"));
        }

        [Test]
        public void DepositsAreListedByExpiryAndConfirmed()
        {
            string tender = Pipeline("管道招标立项事件", "招标工程", "PR质保" + Run, "施工");
            string self = Pipeline("管道自建立项事件", "自建工程", "PR质保" + Run, "施工");
            Execute("INSERT INTO 管道招标施工前准备 (工单编号, 道路修复质量保证金, 道路修复质量保证金到期日期, 施工质量保证金, 施工质量保证金到期日期, 农民工保证金金额) VALUES (@p0, 1000, @p1, 500, @p2, 300)",
                tender, DateTime.Today.AddDays(-3), DateTime.Today.AddYears(1));
            Execute("INSERT INTO 管道自建施工前准备 (工单编号, 道路修复质量保证金, 道路修复质量保证金到期日期, 农民工保证金金额) VALUES (@p0, 800, @p1, 200)", self, DateTime.Today.AddYears(1));

            string road = "ProjectManage/GetQualityGuaranteeDeposit?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&quickIndex=" + Q("PR质保" + Run) + "&dateFrom=&dateTo=&confirmCondition=";
            XElement due = Items(Get(road + Q("未确认") + "&expireType=" + Q("已到期"))).Single();
            Assert.That(new[] { Field(due, "工程编号"), Field(due, "质保金金额"), Field(due, "到期类型") }, Is.EqualTo(new[] { tender, "1000", "已到期" }));
            Assert.That(Items(Get(road + Q("全部") + "&expireType=" + Q("未到期"))).Select(e => Field(e, "工程编号")), Is.EqualTo(new[] { self }));

            XElement confirmed = Post("ProjectManage/ConfirmInfo?type=DL", new JObject { ["工程来源"] = "招标工程", ["工程编号"] = tender });
            Assert.That(Items(confirmed).Single().Value, Is.EqualTo("1"));
            Assert.That(Items(Get(road + Q("未确认") + "&expireType=" + Q("已到期"))), Is.Empty);
            Assert.That(Items(Get(road + Q("确认") + "&expireType=" + Q("全部"))).Select(e => Field(e, "工程编号")), Is.EqualTo(new[] { tender }));

            XElement construction = Items(Get("ProjectManage/GetSGQualityGuaranteeDepositWithPaging?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&quickIndex=" + tender +
                                              "&dateFrom=&dateTo=&confirmCondition=" + Q("未确认") + "&expireType=" + Q("未到期"))).Single();
            Assert.That(Field(construction, "质保金金额"), Is.EqualTo("500"));
            Assert.That(Items(Post("ProjectManage/ConfirmInfo?type=SG", new JObject { ["工程来源"] = "招标工程", ["工程编号"] = tender })).Single().Value, Is.EqualTo("1"));
            Assert.That(Scalar("SELECT 施工质量保证金退回确认 FROM 管道招标施工前准备 WHERE 工单编号 = @p0", tender), Is.EqualTo("确认"));

            string refunds = "ProjectManage/GetRefundOfDeposit?pageSize=10&pageIndex=1&sortFields=" + Q("工单编号") + "&direction=asc&quickIndex=" + Q("PR质保" + Run) + "&dateFrom=&dateTo=&expireType=&confirmCondition=";
            Assert.That(Items(Get(refunds + Q("未确认"))).Select(e => Field(e, "质保金金额")), Is.EquivalentTo(new[] { "300", "200" }));
            Assert.That(Items(Post("ProjectManage/RefundOfDepositConfirmInfo", new JObject { ["工程来源"] = "自建工程", ["工程编号"] = self })).Single().Value, Is.EqualTo("1"));
            Assert.That(Items(Get(refunds + Q("未确认"))).Select(e => Field(e, "工程编号")), Is.EqualTo(new[] { tender }));

            // A project of no known source names no table: refused.
            Assert.That(Status(Post("ProjectManage/ConfirmInfo?type=DL", new JObject { ["工程来源"] = "其他工程", ["工程编号"] = tender })), Is.EqualTo("1004"));
        }

        [Test]
        public void SettlementDepositsDueAreReminded()
        {
            string tender = Pipeline("管道招标立项事件", "招标工程", "PR结算" + Run, "结算"), self = Pipeline("管道自建立项事件", "自建工程", "PR结算" + Run, "结算");
            Execute("INSERT INTO 管道招标结算 (工单编号, 质保金, 质保金到期日期, 保质金到期确认) VALUES (@p0, 50, '2031-05-01', N'未确认')", tender);
            Execute("INSERT INTO 管道自建结算 (工单编号, 质保金, 质保金到期日期, 保质金到期确认) VALUES (@p0, 60, '2031-05-02', N'未确认'), (@p1, 70, '2031-09-01', N'未确认')", self, NewCaseNo("PG"));
            List<XElement> due = Items(Get("ProjectManage/GetQualityGuaranteeDepositNoPaging?time=2031-06-01&state=" + Q("确认"))).Where(e => Field(e, "工程名称") == "PR结算" + Run).ToList();
            Assert.That(due.Select(e => Field(e, "工程编号") + "/" + Field(e, "质保金金额")), Is.EquivalentTo(new[] { tender + "/50", self + "/60" }));
            Assert.That(Items(Get("ProjectManage/GetQualityGuaranteeDepositNoPaging?time=2031-04-01&state=" + Q("确认"))).Where(e => Field(e, "工程名称") == "PR结算" + Run), Is.Empty);
        }
    }
}
