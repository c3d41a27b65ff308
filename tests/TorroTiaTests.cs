/*
 * Checks the hotline hook against SQL Server. Setup registers two flows with the same hook
 * assembly and a file download base address. Each test opens cases through the workflow engine's
 * SOAP service, adds their event rows, and then finishes them through the case manager's REST
 * service while a local hotline listener records what reaches it. Both flows carry the same hook,
 * so the single recorded deal shows that the hook itself tells them apart by flow name.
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
    /// 091's hook (CityServer.TorroTia.PatrolInterface, named by a flow's 接口配置 as CityServer.TorroTia.dll): a repair case
    /// that 302's case manager finishes is sent back to the hotline (its bill, handling and photos) through 084's hotline
    /// web service proxy (the HTTP stand-in's TZHotLine route); a case of another flow sends nothing.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class TorroTiaTests
    {
        /// <summary>
        /// Six hex characters from a new GUID make the flow names and bills unique to this run, so
        /// rows left by earlier runs in the shared database can't match.
        /// </summary>
        private static readonly string Run = Guid.NewGuid().ToString("N").Substring(0, 6);
        private static readonly string RepairFlow = "维修处理流程" + Run, OtherFlow = "巡检流程" + Run;

        /// <summary>A case of the test flow created through the engine by user A, its repair event with the hotline's bill.</summary>
        private static string OpenCase(string bill, string handling = "已更换阀门")
        {
            string caseNo = "TT-" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string created = Soap.Result(Soap.Call("/MelveTec/WFServices/WorkFlowEngine.asmx", "http://MelveTec.WFServices.org/", "CreateNewCase",
                "<UserID>" + UserA + "</UserID><FlowID>" + FlowId + "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>维修</CaseName>"), "http://MelveTec.WFServices.org/", "CreateNewCase");
            Assert.That(created, Is.EqualTo(caseNo));
            Execute("UPDATE LANDFLOWGLOB SET 历史标志 = 0 WHERE 案件编号 = @p0", caseNo);
            // One photo path starts with a slash and the other doesn't, so the expected download
            // links show that both are joined to the base address with exactly one slash.
            Execute("INSERT INTO 巡检维修事件表 (事件编号, 事件状态, 热线ID, 处理结果, 现场图片, 完工照片, 是否删除) VALUES (@p0, N'处理中', @p1, @p2, '/巡检/a.jpg', 'b.jpg', 0)", caseNo, bill, handling);
            return caseNo;
        }

        private static string Finish(string caseNo, string flow)
        {
            // The finish is sent for the case's highest ID0, its latest step. The flow name sent
            // with it decides which configured flow applies, and so whether the hotline is told.
            int step = Convert.ToInt32(Scalar("SELECT MAX(ID0) FROM LANDFLOWGLOB WHERE 案件编号 = @p0", caseNo));
            return Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/CaseFinish", new JObject
            {
                ["CaseNo"] = caseNo, ["StepID"] = step, ["UserID"] = UserA, ["FlowName"] = flow, ["EventCode"] = caseNo, ["EventMainTable"] = "巡检维修事件表", ["Opinion"] = "完成"
            }.ToString());
        }

        [Test]
        public void AFinishedRepairCaseIsSentBackToTheHotlineWithItsHandlingAndPhotos()
        {
            string bill = "RX" + Run, other = "RY" + Run;
            string repair = OpenCase(bill), patrol = OpenCase(other);
            // The listener on port 8120 knows both bills as 处理中 and records each deal sent to it;
            // it is disposed when the block ends.
            using (var hotline = new SmsGateway("http://127.0.0.1:8120/").TZHotLine(new Dictionary<string, string> { { bill, "处理中" }, { other, "处理中" } }))
            {
                Assert.That(JToken.Parse(Finish(repair, RepairFlow)).ToString(), Is.Empty);
                Assert.That(JToken.Parse(Finish(patrol, OtherFlow)).ToString(), Is.Empty);
                // Single fails unless exactly one deal arrived, which must be the repair case's,
                // because the other flow's case sends nothing.
                string[] deal = hotline.HotlineDeals.Single();
                Assert.That(deal.Take(3), Is.EqualTo(new[] { bill, "已更换阀门", "2" }));
                // The photos become one comma-joined string in event-row order, each prefixed with
                // the FileDownOurUrl value from setup plus the download route, so both '/巡检/a.jpg'
                // and 'b.jpg' end up one slash after download.
                Assert.That(deal[3], Is.EqualTo("http://files.test/cityinterface/rest/services/filedownload.svc/download/巡检/a.jpg,http://files.test/cityinterface/rest/services/filedownload.svc/download/b.jpg"));
            }
        }

        [Test]
        public void AHandlingWithMarkupCharactersReachesTheHotlineAsWritten()
        {
            string bill = "RZ" + Run, repair = OpenCase(bill, "阀门<DN100>&管件");
            using (var hotline = new SmsGateway("http://127.0.0.1:8120/").TZHotLine(new Dictionary<string, string> { { bill, "处理中" } }))
            {
                Assert.That(JToken.Parse(Finish(repair, RepairFlow)).ToString(), Is.Empty);
                // Angle brackets and the ampersand must reach the hotline's web service unchanged,
                // neither escaped nor dropped.
                Assert.That(hotline.HotlineDeals.Single()[1], Is.EqualTo("阀门<DN100>&管件"));
            }
        }

        [OneTimeSetUp]
        public void Configuration()
        {
            EnsureFlow();
            // The 通用配置 parent node is added only when no node of that name exists, so an existing
            // one is reused and teardown leaves it in place.
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) SELECT 9100, N'通用配置', '', -1 WHERE NOT EXISTS (SELECT 1 FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置')");
            // Deleting 9101 first lets setup rerun after an interrupted run without a duplicate
            // key. Its value is the base address expected in the photo links.
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 9101");
            Execute("INSERT INTO SYSDATADICTIONARY (NODEID, NODENAME, NODEVALUE, PARENTID) VALUES (9101, N'FileDownOurUrl', 'http://files.test', (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE NODENAME = N'通用配置'))");
            Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面, 接口配置) VALUES (@p0, 'case.html', 'CityServer.TorroTia.dll'), (@p1, 'case.html', 'CityServer.TorroTia.dll')", RepairFlow, OtherFlow);
        }

        [OneTimeTearDown]
        public void RemoveConfiguration()
        {
            Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 IN (@p0, @p1)", RepairFlow, OtherFlow);
            Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID = 9101");
        }
    }
}
