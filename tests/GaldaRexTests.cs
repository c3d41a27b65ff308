using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 080's service (rest/services/galdarex.svc): a hotline order's other events of the same customer with
    /// their work orders, review and handling records (热线工单事件表, 巡检维修调度审核表, 热线工单处理过程表).
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class GaldaRexTests
    {
        const string Svc = "galdarex";
        static readonly string[][] Fields = { new[] { "热线工单事件表", "反映内容" }, new[] { "巡检维修调度审核表", "是否结束" }, new[] { "热线工单处理过程表", "处理描述" } };

        [OneTimeSetUp]
        public void Configuration()
        {
            foreach (string[] f in Fields)
                WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'基本信息', N'文本', N'文本框', 0, '', 1, 1)", f[0], f[1]);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            foreach (string[] f in Fields)
                WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0 AND 字段名 = @p1", f[0], f[1]);
        }

        [Test]
        public void ACustomersOtherOrdersComeWithTheirRecordsAndAnUnknownEventHasNone()
        {
            WorkflowData.Execute("INSERT INTO 热线工单事件表 (事件编号, 事件名称, 热线编号, 用户编号, 反映内容) VALUES " +
                                 "('H27-SJ-1', N'热线工单事件', 'H27-RX-11', 'H27-KH-1', N'水压低'), ('H27-SJ-2', N'热线工单事件', 'H27-RX-12', 'H27-KH-1', N'漏水'), " +
                                 "('H27-SJ-3', N'热线工单事件', 'H27-RX-13', 'H27-KH-2', N'停水')");
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称) VALUES ('H27-SJ-2', 'H27-GD-12', N'热线工单事件', N'热线工单处理流程')");
            WorkflowData.Execute("INSERT INTO 巡检维修调度审核表 (工单编号, 事件编号, 是否结束) VALUES ('H27-GD-12', 'H27-SJ-2', N'否')");
            WorkflowData.Execute("INSERT INTO 热线工单处理过程表 (工单编号, 到场人员, 处理描述) VALUES ('H27-GD-12', N'H27到场', N'已修复')");

            JArray answer = (JArray)JsonService.Get(Svc, "GetEventAndCaseInfoByKHBH?eventName=" + JsonService.Q("热线工单事件") + "&eventCode=H27-SJ-1");
            Assert.That(answer.Count, Is.EqualTo(1), answer.ToString());
            Assert.That((string)answer[0]["khbh"], Is.EqualTo("H27-KH-1"));
            Assert.That((string)answer[0]["eventCode"], Is.EqualTo("H27-SJ-2"));
            Assert.That((string)answer[0]["caseNo"], Is.EqualTo("H27-GD-12"));
            Assert.That(answer[0]["eventDetail"].ToString(), Does.Contain("漏水"));
            Assert.That(answer[0]["caseDetail"].ToString(), Does.Contain("已修复"));

            answer = (JArray)JsonService.Get(Svc, "GetEventAndCaseInfoByKHBH?eventName=" + JsonService.Q("热线工单事件") + "&eventCode=H27-SJ-9");
            Assert.That(answer.Count, Is.EqualTo(0));
        }
    }
}
