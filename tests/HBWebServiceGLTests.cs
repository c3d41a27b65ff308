/*
 * Calls the installation web service's SOAP operations and checks both the replies and the rows
 * they change. Each test seeds rows through WorkflowData, calls with Soap.Call and reads one reply
 * element with Soap.Find. The two flow tests build a numbered flow with CaseFlows and drive a case
 * to a known step. In finally they remove that flow's configuration and runtime rows by flow ID
 * and flow name, so flows 1521 and 1522 can be built again on the next run.
 */
using System;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// 152's web service for the meter installation system (HBWebService_GL/LORROVEXWebService.asmx, on 218's
    /// GLInterfaceFor3H_New): bills paid, with the installation order's totals recounted.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class HBWebServiceGLTests
    {
        /// <summary>
        /// Every operation goes to the same endpoint, and every reply element is looked up under
        /// the same namespace.
        /// </summary>
        const string Asmx = "/HBWebService_GL/LORROVEXWebService.asmx", Ns = "http://www.gisvendor.example/civ";

        /// <summary>
        /// Pays the bills whose numbers are passed in, already wrapped as int elements, against the
        /// fixed application H27-SQ-1. Returns the IsResult text, "true" or "false".
        /// </summary>
        static string PayCost(string payIndexes)
        {
            var answer = Soap.Call(Asmx, Ns, "PayCost", "<AcceptNo>H27-SQ-1</AcceptNo><Operator>H27收费</Operator><listPayIndex>" + payIndexes +
                                   "</listPayIndex><Remark /><OperTime>2026-02-05T10:00:00</OperTime>");
            return Soap.Find(answer, Ns, "IsResult").InnerText;
        }

        [Test]
        public void PaidBillsRecountTheOrdersTotalsAndAnEmptyPaymentIsRefused()
        {
            // The order expects 1000 in works fees, and its two bills of 600 and 300 start unpaid.
            WorkflowData.Execute("INSERT INTO 户表报装工单表 (工单编号, 申请号, 是否删除, 应收工程款) VALUES ('H27-HB-1', 'H27-SQ-1', 0, 1000)");
            WorkflowData.Execute("INSERT INTO 户表_用户付费信息表 (工单编号, 付费编号, 付费状态, 总计) VALUES ('H27-HB-1', '92701', N'未付费', 600), ('H27-HB-1', '92702', N'未付费', 300)");

            Assert.That(PayCost("<int>92701</int>"), Is.EqualTo("true"));
            Assert.That(WorkflowData.Scalar("SELECT 付费状态 FROM 户表_用户付费信息表 WHERE 付费编号 = '92701'"), Is.EqualTo("已付费"));
            // After bill 92701 is paid, the received total is 600 and the unpaid bill leaves 300
            // still owed. The remaining total is 1000 - 600 - 300 = 100. Casting to int before
            // varchar keeps decimals out of the joined text.
            Assert.That(WorkflowData.Scalar("SELECT CAST(CAST(已收总金额 AS int) AS varchar(10)) + '/' + CAST(CAST(未收总金额 AS int) AS varchar(10)) + '/' + CAST(CAST(剩余总金额 AS int) AS varchar(10)) FROM 户表报装工单表 WHERE 工单编号 = 'H27-HB-1'"),
                        Is.EqualTo("600/300/100"));

            // A payment with an empty list of bills is refused.
            Assert.That(PayCost(""), Is.EqualTo("false"));
        }

        [Test]
        public void AllowedBuildingNamesTheCustomersAndIsRefusedWithoutApplicationOrCase()
        {
            // A random order number keeps rows from earlier runs from matching this one.
            string order = "H27-AB-" + new Random().Next();
            WorkflowData.Execute("INSERT INTO 户表_用户信息整合表 (工单编号, 客户名称, 表务类型) VALUES (@p0, N'待定', N'新装')", order);
            object id = WorkflowData.Scalar("SELECT ID FROM 户表_用户信息整合表 WHERE 工单编号 = @p0", order);
            // S_ZD_TOKEN carries the integration row's ID, which picks the row that receives the
            // customer number, names and address.
            var answer = Soap.Call(Asmx, Ns, "AllowBuilding", "<ApplyNo>" + order + "</ApplyNo><listCustRelnfo><CustRelationInfo><S_CID>K1001</S_CID><S_HM>王五;赵六</S_HM>" +
                                   "<S_DZ>东路1号</S_DZ><S_ZD_TOKEN>" + id + "</S_ZD_TOKEN></CustRelationInfo></listCustRelnfo><OperTime>2026-02-05T10:00:00</OperTime>");
            // No case of the application waits at payment: the customers are named, building is not allowed.
            Assert.That(Soap.Find(answer, Ns, "ErrorMsg").InnerText, Is.EqualTo("获取案件信息失败，不允许施工"));
            // Names joined by a semicolon in the request are stored joined by a comma.
            Assert.That(WorkflowData.Scalar("SELECT 客户号 + '|' + 客户名称 + '|' + 客户地址 FROM 户表_用户信息整合表 WHERE ID = @p0", id), Is.EqualTo("K1001|王五,赵六|东路1号"));
            // Without an application number, the call stops with the empty-application message.
            var none = Soap.Call(Asmx, Ns, "AllowBuilding", "<ApplyNo></ApplyNo><OperTime>2026-02-05T10:00:00</OperTime>");
            Assert.That(Soap.Find(none, Ns, "ErrorMsg").InnerText, Is.EqualTo("申请号为空"));
        }

        /// <summary>Building allowed on an application whose 户表报装 case waits at 通知缴费 (AllowBuilding's hand-over, 218's AllowBuilding2):
        /// the case is handed through 通知缴费 and 用户付费 to 施工派工 through 302's case manager; a second call finds no case waiting.</summary>
        [Test]
        public void BuildingAllowedHandsTheCaseFromPaymentToBuildingDispatch()
        {
            const int Flow = 1522;
            // Eight hex characters from a new GUID keep the application and event numbers unique
            // to each run.
            string key = Guid.NewGuid().ToString("N").Substring(0, 8), applyNo = "H152-SQ-" + key, eventCode = "H152-SJ-" + key;
            CaseFlows.Make(Flow, "户表报装", new[] { "用户申请", "通知缴费", "用户付费", "施工派工", "归档" }, "ABABA");
            CaseFlows.Configure("户表报装", "户表报装事件表", "户表报装", "", "户表报装工单表", "用户申请", "申请号", "通知缴费", "申请号", "用户付费", "申请号", "施工派工", "申请号");
            try
            {
                WorkflowData.Execute("INSERT INTO 户表报装事件表 (事件编号, 申请号, 事件名称, 事件状态, 是否删除) VALUES (@p0, @p1, N'户表报装', N'处理中', 0)", eventCode, applyNo);
                string caseNo = CaseFlows.Open(Flow, eventCode, "户表报装", "户表报装");
                // The event row gets the case number only after the case is opened, and the order
                // row is keyed by that same number.
                WorkflowData.Execute("UPDATE 户表报装事件表 SET 工单编号 = @p1 WHERE 事件编号 = @p0", eventCode, caseNo);
                WorkflowData.Execute("INSERT INTO 户表报装工单表 (工单编号, 申请号, 是否删除) VALUES (@p0, @p1, 0)", caseNo, applyNo);
                // Hands the case from its first step to UserB. An empty errMsg in the JSON answer
                // means the hand-over went through, and the answer is shown if the check fails.
                string handed = CaseFlows.Step("户表报装", "用户申请", caseNo, eventCode, "户表报装", "户表报装事件表", WorkflowData.UserA, CaseFlows.Activity(Flow, 1), WorkflowData.UserB, "申请号", applyNo);
                Assert.That(handed, Does.Contain("\"errMsg\":\"\""), handed);

                string allow() => Soap.Find(Soap.Call(Asmx, Ns, "AllowBuilding", "<ApplyNo>" + applyNo + "</ApplyNo><OperTime>2026-02-05T10:00:00</OperTime>"), Ns, "ErrorMsg").InnerText;
                // On success the operation echoes the application number in ErrorMsg, and the case
                // then stands at 施工派工.
                Assert.That(allow(), Is.EqualTo(applyNo));
                Assert.That(WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo), Is.EqualTo("施工派工"));
                // The second call finds no case waiting and is refused.
                Assert.That(allow(), Is.EqualTo("获取案件信息失败，不允许施工"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'户表报装'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表报装'; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'户表报装'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'户表报装'");
                // The flow and its case go: other fixtures make their own 户表报装 flow and find it by its name.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0; DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0)", Flow);
                // FLOW_ROLE_PURVIEW was cleared in the previous statement through a subquery on
                // FLOWNODE, so FLOWNODE can only be deleted after it.
                WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", Flow);
            }
        }

        /// <summary>An application accepted by the web service (AcceptProject, 218's) of a kind outside the installation flow (建议性质 01)
        /// opens a 户表简易流程 case through 302's case manager, handed to the next step's users; a second acceptance of it is refused.</summary>
        [Test]
        public void AnAcceptedSimpleApplicationOpensASimpleFlowCase()
        {
            const int Flow = 1521;
            string applyNo = "H152-JY-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            CaseFlows.Make(Flow, "户表简易流程", new[] { "前台受理", "定价审核", "归档" }, "ABA");
            CaseFlows.Configure("户表报装", "户表报装事件表", "户表简易流程", "", "户表报装事件表", "前台受理", "申请号");
            WorkflowData.Execute("UPDATE 工单流程节点配置表 SET 操作类型 = N'上报' WHERE 流程名称 = N'户表简易流程' AND 节点名称 = N'前台受理'");
            // Adds user 1 only when it is absent, so repeated runs never insert it twice.
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称) SELECT 1, N'管理员' WHERE NOT EXISTS (SELECT 1 FROM FLOW_USERS WHERE 用户ID = 1)");
            string accept() => Soap.Find(Soap.Call(Asmx, Ns, "AcceptProject", "<acceptInfo><ApplyNo>" + applyNo + "</ApplyNo><CustomerName>南苑</CustomerName><LinkMan>周七</LinkMan>" +
                "<Address>丙路5号</Address><ApplyTime>2026-02-05T10:00:00</ApplyTime><ExploreOrderTime>2026-02-05T10:00:00</ExploreOrderTime><SuggestType>01</SuggestType></acceptInfo>" +
                "<listMaterialInfo /><operTime>2026-02-05T10:00:00</operTime>"), Ns, "ErrorMsg").InnerText;
            try
            {
                // An empty ErrorMsg means the application was accepted.
                Assert.That(accept(), Is.Empty);
                // The new case has already moved past 前台受理 and waits at 定价审核, with UserB as its
                // handler.
                Assert.That(WorkflowData.Scalar("SELECT d.活动名称 + '|' + CAST(d.承办人ID AS varchar(10)) FROM 户表报装事件表 e JOIN FLOWDOINGCASE d ON d.案件编号 = e.工单编号 WHERE e.申请号 = @p0", applyNo),
                    Is.EqualTo("定价审核|" + WorkflowData.UserB));
                // Accepting the same application number a second time is refused because it
                // already exists.
                Assert.That(accept(), Does.Contain("申请号已存在"));
            }
            finally
            {
                WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = N'户表简易流程'; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = N'户表简易流程'; DELETE FROM 工单事件配置表 WHERE 事件名称 = N'户表报装'; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = N'户表报装'");
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 流程ID = @p0; DELETE FROM LANDFLOWGLOB WHERE 流程ID = @p0", Flow);
            }
        }
    }
}
