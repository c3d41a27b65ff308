/*
 * Tests the hotline web service against a throwaway event table that is created once per fixture
 * and registered in 工单事件配置表 under EventName. Each test writes its rows straight into the database,
 * calls an operation through Soap.Call, reads the answer's statusCode with Soap.Find, and then
 * checks the tables with WorkflowData. The tests treat "0000" as accepted and "EX1001" as refused.
 * Rows the tests put into the event table stay there until the teardown drops the table, so each
 * test uses hotline codes of its own to keep its assertions apart.
 */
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
        /// <summary>
        /// Ns is the SOAP namespace used both to build each request and to find statusCode in each
        /// answer.
        /// </summary>
        const string Asmx = "/HotlineToGISWebService/HotlineToGISWebService.asmx", Ns = "http://tempuri.org/";
        /// <summary>
        /// EventName is the key that ties the configuration row to EventTable; the service finds
        /// the table through that row.
        /// </summary>
        const string EventName = "H27热线撤回事件", EventTable = "H27_热线撤回事件表";

        /// <summary>
        /// Runs once before any test, so the table and its configuration row are shared by all
        /// tests in this fixture.
        /// </summary>
        [OneTimeSetUp]
        public void Configuration()
        {
            WorkflowData.Execute("CREATE TABLE " + EventTable + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 热线工单编号 varchar(50), 上报时间 datetime, 是否删除 int, 更新状态 nvarchar(200), 事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报站点 nvarchar(200), 处理站点 nvarchar(200), 更新时间 datetime)");
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 事件主表) VALUES (@p0, @p1)", EventName, EventTable);
        }

        /// <summary>
        /// Removes the configuration row and drops the table; any rows left in it by the tests go
        /// with it.
        /// </summary>
        [OneTimeTearDown]
        public void Cleanup()
        {
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0", EventName);
            WorkflowData.Execute("DROP TABLE " + EventTable);
        }

        /// <summary>
        /// Returns only the statusCode text, which is all the withdrawal test compares; the values
        /// are pasted into the body as they are.
        /// </summary>
        static string DrawBack(string hotlineCode, string reason)
        {
            return Soap.Find(Soap.Call(Asmx, Ns, "DrawBackCase", "<hotlineCode>" + hotlineCode + "</hotlineCode><eventName>" + EventName +
                                       "</eventName><drawBackReason>" + reason + "</drawBackReason>"), Ns, "statusCode").InnerText;
        }

        [Test]
        public void AWithdrawnOrderIsDeletedWithItsReasonAndOneWithoutReasonIsRefused()
        {
            // Both orders start with 是否删除 0, so a flag of 1 afterwards can only come from the
            // service.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (热线工单编号, 是否删除) VALUES ('H27-CH-1', 0), ('H27-CH-2', 0)");
            Assert.That(DrawBack("H27-CH-1", "用户撤单"), Is.EqualTo("0000"));
            // Puts the flag and 更新状态 into one string, so an accepted withdrawal reads "1/用户撤单".
            Assert.That(WorkflowData.Scalar("SELECT CAST(是否删除 AS varchar(5)) + '/' + 更新状态 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-CH-1'"), Is.EqualTo("1/用户撤单"));

            // An empty reason must be refused, and the next check shows the row keeps its flag of
            // 0.
            Assert.That(DrawBack("H27-CH-2", ""), Is.EqualTo("EX1001"));
            Assert.That(WorkflowData.Scalar("SELECT 是否删除 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-CH-2'"), Is.EqualTo(0));
        }

        [Test]
        public void AFlowsOrdersOfThePeriodAreFetchedAndACallWithoutFlowIsRefused()
        {
            // One event falls inside the requested period and the other a month later, so only the
            // first may be fetched.
            WorkflowData.Execute("INSERT INTO " + EventTable + " (事件编号, 热线工单编号, 上报时间) VALUES ('H27-SJ-21', 'H27-CH-21', '2026-02-10 09:00:00'), ('H27-SJ-22', 'H27-CH-22', '2026-03-10 09:00:00')");
            // The flow status rows tie each event number to an order number and the flow name that
            // FetchCases filters on.
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称) VALUES ('H27-SJ-21', 'H27-GD-21', @p0, N'H27热线流程'), ('H27-SJ-22', 'H27-GD-22', @p0, N'H27热线流程')", EventName);
            var answer = Soap.Call(Asmx, Ns, "FetchCases", "<eventName>" + EventName + "</eventName><flowName>H27热线流程</flowName><startTime>2026-02-01 00:00:00</startTime><endTime>2026-02-28 23:59:59</endTime>");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("0000"), answer.OuterXml);
            // Items are counted by tag name, whatever namespace the answer gives them.
            var cases = answer.GetElementsByTagName("GisCaseItem");
            Assert.That(cases.Count, Is.EqualTo(1), answer.OuterXml);
            Assert.That(cases[0].InnerXml, Does.Contain("H27-GD-21").And.Contain("H27-CH-21"));

            // An empty flow name and empty times are refused with EX1001.
            answer = Soap.Call(Asmx, Ns, "FetchCases", "<eventName>" + EventName + "</eventName><flowName></flowName><startTime /><endTime />");
            Assert.That(Soap.Find(answer, Ns, "statusCode").InnerText, Is.EqualTo("EX1001"));
        }

        [Test]
        public void AHotlineEventIsReportedByItsReporterAndOneWithoutOrderIsRefused()
        {
            // The flow name is left empty; one field value is sent in data; the full answer XML is
            // returned so that statusCode and info can be matched as text.
            string call(string code) => Soap.Call(Asmx, Ns, "HotlineEventReport", "<eventName>" + EventName + "</eventName><flowName></flowName><hotlineCode>" + code +
                "</hotlineCode><data><TableValue><FieldName>上报时间</FieldName><FieldValue>2026-04-01 08:00:00</FieldValue></TableValue></data>").OuterXml;
            string answer = call("H27-RX-1");
            Assert.That(answer, Does.Contain("<statusCode>0000</statusCode>"), answer);
            // The answer names the new event's number.
            object code = WorkflowData.Scalar("SELECT 事件编号 FROM " + EventTable + " WHERE 热线工单编号 = 'H27-RX-1' AND 上报时间 = '2026-04-01 08:00:00'");
            // The hotline code and report time together pick out the row the service wrote, and
            // its event number must appear in info.
            Assert.That(answer, Does.Contain("<info>" + code + "</info>"));
            Assert.That(call(""), Does.Contain("<statusCode>EX1001</statusCode>"));
        }

        /// <summary>A hotline event whose type starts its flow (是否发起 1): reported and dispatched into the flow's first step by the
        /// hotline's reporter (热线上报人, given the first step's role here); one without flow refused.</summary>
        [Test]
        public void AHotlineEventThatStartsItsFlowOpensACaseAndOneWithoutFlowIsRefused()
        {
            // The fixed flowId is used again in cleanup to delete cases and flow rows; the random
            // six-character key keeps the event and flow names unique, while the table name is
            // fixed and dropped in finally.
            const int flowId = 15401;
            string key = System.Guid.NewGuid().ToString("N").Substring(0, 6), name = "H154派发事件" + key, flow = "H154派发流程" + key, table = "H154_派发事件表";
            // Makes a three-step flow whose first step is 受理; the case opened below is expected at
            // that step.
            CaseFlows.Make(flowId, flow, new[] { "受理", "处理", "归档" }, "ABA");
            CaseFlows.Configure(name, table, flow, "", table, "受理", "反映内容");
            // 是否发起 = 1 makes a report of this event start its flow.
            WorkflowData.Execute("UPDATE 工单事件配置表 SET 是否发起 = 1, 是否上报 = 1 WHERE 事件名称 = @p0", name);
            WorkflowData.Execute("CREATE TABLE " + table + " (ID int IDENTITY(1,1) PRIMARY KEY, 事件编号 varchar(50), 工单编号 varchar(50), 热线工单编号 varchar(50), 反映内容 nvarchar(200), 上报时间 datetime, 是否删除 int, 更新状态 nvarchar(200), " +
                                 "事件名称 nvarchar(50), 事件状态 nvarchar(20), 上报人名称 nvarchar(50), 上报人部门 nvarchar(50), 上报站点 nvarchar(200), 处理站点 nvarchar(200), 更新时间 datetime, 坐标位置 varchar(100))");
            // Adds the reporter only when no user of that name exists, and gives it the next user
            // ID after the current largest one.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号, PASSWORD, INDEXORDER, 状态) SELECT MAX(用户ID) + 1, N'热线上报人', 'rexian', '123456', 0, N'正常' FROM FLOW_USERS WHERE NOT EXISTS (SELECT 1 FROM FLOW_USERS WHERE 名称 = N'热线上报人')");
            // Puts the reporter into WorkflowData.UserA's group so that it can take the flow's
            // first step.
            WorkflowData.Execute("INSERT INTO FLOW_USER_ROLE (用户ID, 机构ID) SELECT 用户ID, @p0 FROM FLOW_USERS WHERE 名称 = N'热线上报人'", WorkflowData.UserA);
            string call(string flowName, string code) => Soap.Call(Asmx, Ns, "HotlineEventReport", "<eventName>" + name + "</eventName><flowName>" + flowName + "</flowName><hotlineCode>" + code +
                "</hotlineCode><data><TableValue><FieldName>反映内容</FieldName><FieldValue>停水</FieldValue></TableValue></data>").OuterXml;
            try
            {
                string answer = call(flow, "H154-RX-" + key);
                Assert.That(answer, Does.Contain("<statusCode>0000</statusCode>"), answer);
                object code = WorkflowData.Scalar("SELECT 事件编号 FROM " + table + " WHERE 热线工单编号 = @p0", "H154-RX-" + key);
                Assert.That(answer, Does.Contain("<info>" + code + "</info>"));
                // Follows the event number through 工单流程状态表 to the order's open case and expects it
                // to be at 受理.
                Assert.That(WorkflowData.Scalar("SELECT d.活动名称 FROM 工单流程状态表 s JOIN FLOWDOINGCASE d ON d.案件编号 = s.工单编号 WHERE s.事件编号 = @p0", code), Is.EqualTo("受理"));
                Assert.That(call("", "H154-RX2-" + key), Does.Contain("<statusCode>EX1001</statusCode>"));
            }
            finally
            {
                // Undoes the setup in turn: the role link, the flow's cases and globals by flowId,
                // the table, then the event and flow configuration; the reporter user is kept,
                // since it is only inserted when absent.
                WorkflowData.Execute("DELETE FROM FLOW_USER_ROLE WHERE 机构ID = @p0 AND 用户ID IN (SELECT 用户ID FROM FLOW_USERS WHERE 名称 = N'热线上报人')", WorkflowData.UserA);
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0; DROP TABLE " + table, flowId);
                WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", name);
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", flow);
            }
        }
    }
}
