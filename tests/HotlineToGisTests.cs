using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 154's web service for the hotline (HotlineToGISWebService/HotlineToGISWebService.asmx): a hotline order
    /// withdrawn from the event table that 工单事件配置表 names for its event, and the orders of a flow reported in a
    /// period fetched with that table's fields.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HotlineToGisTests
    {
        const string Asmx = "/HotlineToGISWebService/HotlineToGISWebService.asmx", Ns = "http://tempuri.org/";
        const string EventName = "H27热线撤回事件", EventTable = "H27_热线撤回事件表";

        [OneTimeSetUp]
        public void Configuration()
        {
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 热线工单编号 varchar(50), 上报时间 datetime, 是否删除 int, 更新状态 nvarchar(200), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报站点 nvarchar(200), 处理站点 nvarchar(200), 更新时间 datetime)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, @p1)", EventName, EventTable);
        }

        [OneTimeTearDown]
        public void Cleanup()
        {
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DROP TABLE " + EventTable);
        }

        static string DrawBack(string hotlineCode, string reason)
        {
            return Soap.Find(Soap.Call(Asmx, Ns, "DrawBackCase", "<hotlineCode>" + hotlineCode + "</hotlineCode><eventName>" + EventName +
                                       "</eventName><drawBackReason>" + reason + "</drawBackReason>"), Ns, "statusCode").InnerText;
        }

        [Test]
        public void AWithdrawnOrderIsDeletedWithItsReasonAndOneWithoutReasonIsRefused()
        {
            WorkflowData.Execute("INSERT INTO " + EventTable + " (热线工单编号, 是否删除) VALUES ('H27-CH-1', 0), ('H27-CH-2', 0)");
            Assert.That(DrawBack("H27-CH-1", "用户撤单"), Is.EqualTo("0000"));
            Assert.That(WorkflowData.Scalar("SELECT CAST(是否删除 AS varchar(5)) + '/' + 更新状态 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-CH-1'"), Is.EqualTo("1/用户撤单"));

            Assert.That(DrawBack("H27-CH-2", ""), Is.EqualTo("EX1001"));
            Assert.That(WorkflowData.Scalar("SELECT 是否删除 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-CH-2'"), Is.EqualTo(0));
        }

        [Test]
        public void AFlowsOrdersOfThePeriodAreFetchedAndACallWithoutFlowIsRefused()
        {
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 热线工单编号, 上报时间) VALUES ('H27-SJ-21', 'H27-CH-21', '2026-02-10 09:00:00'), ('H27-SJ-22', 'H27-CH-22', '2026-03-10 09:00:00')");
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称) VALUES ('H27-SJ-21', 'H27-GD-21', @p0, N'H27热线流程'), ('H27-SJ-22', 'H27-GD-22', @p0, N'H27热线流程')", EventName);
            var answer = Soap.Call(Asmx, Ns, "FetchCases", "<eventName>" + EventName + "</eventName><flowName>H27热线流程</flowName><startTime>2026-02-01 00:00:00</startTime><endTime>2026-02-28 23:59:59</endTime>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("0000"), answer.OuterXml);
            var cases = answer.GetElementsByTagName("GisCaseItem");
            Assert.That(cases.Count, Is.EqualTo(1), answer.OuterXml);
            Assert.That(cases[0].InnerXml, Does.Contain("H27-GD-21").And.Contain("H27-CH-21"));

            answer = Soap.Call(Asmx, Ns, "FetchCases", "<eventName>" + EventName + "</eventName><flowName></flowName><startTime /><endTime />");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("EX1001"));
        }

        [Test]
        public void AHotlineEventIsReportedByItsReporterAndOneWithoutOrderIsRefused()
        {
            string call(string code) => Soap.Call(Asmx, Ns, "HotlineEventReport", "<eventName>" + EventName + "</eventName><flowName></flowName><hotlineCode>" + code +
                "</hotlineCode><data><TableValue><FieldName>上报时间</FieldName><FieldValue>2026-04-01 08:00:00</FieldValue></TableValue></data>").OuterXml;
            string answer = call("H27-RX-1");
            Assert.That(answer, Does.Contain("<statusCode>0000</statusCode>"), answer);
            // The answer names the new event's number.
            object code = WorkflowData.Scalar("SELECT 事件编号 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-RX-1' AND 上报时间 = '2026-04-01 08:00:00'");
            Assert.That(answer, Does.Contain("<info>" + code + "</info>"));
            Assert.That(call(""), Does.Contain("<statusCode>EX1001</statusCode>"));
        }
    }
}
