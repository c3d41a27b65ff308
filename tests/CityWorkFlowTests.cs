/*
 * Calls the workflow helper methods in this process against the workflow database and compares
 * their results with rows the tests insert, or that WorkflowData and BritenixFlowData ensure
 * exist. Dictionary nodes and pending cases use fixed ids that each test removes afterwards. Flow
 * definitions are ensured rather than recreated.
 */
using System.Data;
using System.Linq;
using NUnit.Framework;
using WorkFlowSupport = CityWorkFlow.Module.WorkFlowSupport;

namespace CityInterface.Tests
{
    /// <summary>
    /// 102_CityWorkFlow's helper CityWorkFlow.Module.WorkFlowSupport (written in lib/CityWorkFlow over
    /// 128's CityServer.WorkflowBase.WorkFlowSupport), on the SQL Server stand-in, in this process.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class CityWorkFlowTests
    {
        /// <summary>
        /// Runs after every test, including a failed one, so the fixed dictionary ids can be
        /// inserted again next time.
        /// </summary>
        [TearDown]
        public void RemoveNodes()
        {
            WorkflowData.Execute("DELETE FROM SYSDATADICTIONARY WHERE NODEID IN (9510, 9511)");
        }

        [Test]
        public void DataDictValueIsTheNodeUnderGeneralSettings()
        {
            // Node 9511 hangs under 9510, and the lookup finds the child by name beneath the node
            // named 通用配置.
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (9510, -1, N'通用配置', '')");
            WorkflowData.Execute("INSERT INTO SYSDATADICTIONARY (NODEID, PARENTID, NODENAME, NODEVALUE) VALUES (9511, 9510, N'系统标识', 'wf-test-key')");
            Assert.That(WorkFlowSupport.getDataDictValue("系统标识"), Is.EqualTo("wf-test-key"));
            // An unknown name yields an empty string, not null.
            Assert.That(WorkFlowSupport.getDataDictValue("没有这个节点"), Is.EqualTo(""));
        }

        [Test]
        public void ActivitiesAndFlowTablesAreReadFromTheWorkflowDatabase()
        {
            WorkflowData.EnsureFlow();
            // Keys are activity ids as strings, which is why the lookups call ToString.
            var names = WorkFlowSupport.getActiveIdMapWithName();
            Assert.That(names[WorkflowData.StartActivity.ToString()], Is.EqualTo("受理"));
            Assert.That(names[WorkflowData.CheckActivity.ToString()], Is.EqualTo("审核"));

            // The arguments are table, column, sort column, a flag and a filter. With these values
            // the flow's two nodes come back with 审核 first.
            DataTable nodes = WorkFlowSupport.getWorkFlowDataTable("FLOWNODE", "节点名称", "序号", true, "流程ID = " + WorkflowData.FlowId);
            Assert.That(nodes.Rows.Count, Is.EqualTo(2));
            Assert.That(nodes.Rows[0]["节点名称"], Is.EqualTo("审核"));
            Assert.That(nodes.Rows[1]["节点名称"], Is.EqualTo("受理"));
        }

        [Test]
        public void ToDoCasesAreTakenFromEveryFlowGiven()
        {
            BritenixFlowData.EnsureFlow();
            const int user = 9518;
            // Both statements run first, so a run interrupted before its finally block does not
            // leave duplicate case ids for this one.
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 承办人ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user);
            WorkflowData.Execute("INSERT INTO FLOW_USERS (用户ID, 名称, 工号) VALUES (@p0, N'测试多流程', 'wftest.flows')", user);
            WorkflowData.Execute("INSERT INTO FLOWDOINGCASE (ID0, 案件编号, 流程ID, 流程名称, 承办人ID, 承办时间, 前活动, 移交方向) VALUES " +
                "(95180001, 'WFT-多流程1', @p1, N'测试流程', @p0, GETDATE(), N'受理', 0), (95180002, 'WFT-多流程2', @p2, N'维修工单流程', @p0, GETDATE(), N'派单', 0)", user, WorkflowData.FlowId, BritenixFlowData.FlowId);
            try
            {
                var oper = new CityWorkFlow.Module.WorkFlowOper(user.ToString());
                string[] codes = { BritenixFlowData.FlowId.ToString(), WorkflowData.FlowId.ToString() };
                // The user's cases from both flow ids in the array are counted, one from each.
                // EquivalentTo on the next line ignores list order.
                Assert.That(oper.getDoingCaseNum(codes), Is.EqualTo(2));
                Assert.That(oper.getDoingCaseList(codes).Select(c => c.caseNum), Is.EquivalentTo(new[] { "WFT-多流程1", "WFT-多流程2" }));
            }
            finally
            {
                // Runs even when an assertion above fails.
                WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 承办人ID = @p0; DELETE FROM FLOW_USERS WHERE 用户ID = @p0", user);
            }
        }

        [Test]
        public void FlowIdAndFirstActivityAreFoundByTheFlowsName()
        {
            WorkflowData.EnsureFlow();
            Assert.That(WorkFlowSupport.GetFlowIDByName("测试流程"), Is.EqualTo(WorkflowData.FlowId));
            // The flow's first activity is its start activity, 受理.
            Assert.That(WorkFlowSupport.GetFirstActiveIDByFlowID(WorkflowData.FlowId), Is.EqualTo(WorkflowData.StartActivity));
        }
    }
}
