/*
 * Drives WorkFlowManage's flow design calls against a SQL Server database and checks what they did
 * by reading the flow tables directly through WorkflowData. Each test starts from the two test
 * users and their roles, and from no flow under the three names used here. SetUp and TearDown both
 * remove those flows, so a run that stopped halfway leaves nothing that breaks the next one.
 * DesignFlow builds a two-node flow through the same calls under test, so its asserts must pass
 * before a later test's own checks mean anything. One test also takes a case from a new version
 * through the engine's SOAP service.
 */
using System;
using System.Collections.Generic;
using NUnit.Framework;
using CityWorkFlow.Entity;
using CityWorkFlow.Module;

namespace CityInterface.Tests
{
    /// <summary>
    /// 102_CityWorkFlow's flow design (CityWorkFlow.Module.WorkFlowManage over WorkFlowSupport's
    /// flow design members), on the SQL Server stand-in, in this process: no service in the build
    /// reaches it but 131's WorkFlowREST (MapgisCityWorkFlowTests). A designed flow's case runs through the
    /// started program's engine service.
    /// </summary>
    [TestFixture, Category("SqlServer")]
    public class WorkFlowManageTests
    {
        /// <summary>
        /// Name is the flow every test designs and Version the name given to the copy made from it;
        /// RemoveFlows clears both, plus the name that one test renames Name to.
        /// </summary>
        const string Name = "设计测试流程", Version = "设计测试流程二版";

        [SetUp]
        public void Users()
        {
            // Users must exist before any binding, since WMUpdateFlowUserInfo turns the role name
            // 受理岗 and the handler 测试甲 into the groups and users EnsureUsers inserts. Flows are
            // cleared here as well as in TearDown to cover an earlier run that stopped before its
            // TearDown.
            WorkflowData.EnsureUsers();
            RemoveFlows();
        }

        [TearDown]
        public void RemoveFlows()
        {
            foreach (string name in new[] { Name, Version, "设计测试流程改名" })
            {
                // ExecuteScalar gives null when no flow has this name, so names that were never
                // created are skipped.
                object id = WorkflowData.Scalar("SELECT 流程ID FROM FLOWCTRLTBL WHERE 流程名称 = @p0", name);
                if (id == null) continue;
                // Role bindings are found through the flow's nodes, so they must go before
                // FLOWNODE is emptied; after that the subquery would match nothing and the
                // bindings would stay.
                WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0)", id);
                // FLOWCTRLTBL is deleted last, after every other row that carries the same 流程ID.
                foreach (string table in new[] { "FLOWNODE", "FLOWTEMPRNA", "FLOWTEMPRLA", "FLOWCTRLTBL" })
                    WorkflowData.Execute("DELETE FROM " + table + " WHERE 流程ID = @p0", id);
            }
        }

        static int FlowId(string name)
        {
            // Only the row with 流程状态 = 1, the flow in use, counts. When none matches,
            // Convert.ToInt32 turns the null scalar into 0, so a missing flow shows up as id 0 in
            // later asserts rather than as an exception.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT 流程ID FROM FLOWCTRLTBL WHERE 流程名称 = @p0 AND 流程状态 = 1", name));
        }

        static NodeInfo Node(int flowId, int id, string name, int value, int x)
        {
            // Node order is set equal to the node id and Y is fixed. The node test shows that
            // NODEVALUE alone decides the stored node type: 0 gives start, 1 gives end and 2 gives
            // ordinary.
            return new NodeInfo { PARENTID = flowId, NODEID = id, NODENAME = name, NODEVALUE = value, NODEORDER = id, X = x, Y = 40.6m };
        }

        /// <summary>A new flow with 受理 → 办结, 受理 bound to 受理岗 with 测试甲 as its default handler.</summary>
        static int DesignFlow()
        {
            // An empty first argument asks for a new flow, and an empty result string means
            // success. The third argument becomes 流程编码 and the seventh becomes 编号前缀, as the next
            // test checks.
            Assert.That(WorkFlowManage.WMCreateFlowVersion("", Name, "9601", "0", "设计", "5", "SJ", "", ""), Is.EqualTo(""));
            int flowId = FlowId(Name);
            Assert.That(WorkFlowManage.WMUpdateFlowNodeList(new List<NodeInfo> { Node(flowId, 1, "受理", 0, 100), Node(flowId, 2, "办结", 1, 300) }), Is.EqualTo("节点更新成功"));
            // Links name their nodes by designer node id, so STNOD and ENDNOD hold 1 and 2, not
            // activity ids.
            Assert.That(WorkFlowManage.WMUpdateFlowInfo(new List<LinkInfo> { new LinkInfo { FlowID = flowId, STNOD = 1, ENDNOD = 2 } }), Is.EqualTo("节点更新成功"));
            // The binding is stored against the activity of node 1, with 受理岗's group as 机构ID and
            // 测试甲's user id as default handler, so the nodes have to exist first.
            Assert.That(WorkFlowManage.WMUpdateFlowUserInfo(new List<NodeInfo.RoleList> { new NodeInfo.RoleList { flowID = flowId, NodeID = 1, name = "受理岗", usename = "测试甲" } }), Is.EqualTo("用户信息更新成功"));
            return flowId;
        }

        [Test]
        public void NewFlowIsMadeInUseAndItsInfoUpdated()
        {
            Assert.That(WorkFlowManage.WMCreateFlowVersion("", Name, "9601", "0", "设计", "5", "SJ", "", ""), Is.EqualTo(""));
            int flowId = FlowId(Name);
            Assert.That(WorkflowData.Scalar("SELECT 编号前缀 FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId), Is.EqualTo("SJ"));

            // Passing the existing id as the first argument updates that row in place: the id
            // stays the same, the name and code change, and no row keeps the old name.
            Assert.That(WorkFlowManage.WMCreateFlowVersion(flowId.ToString(), "设计测试流程改名", "9602", "1", "改", "3", "GM", "", ""), Is.EqualTo(""));
            Assert.That(FlowId("设计测试流程改名"), Is.EqualTo(flowId));
            Assert.That(WorkflowData.Scalar("SELECT 流程编码 FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId), Is.EqualTo(9602));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWCTRLTBL WHERE 流程名称 = @p0", Name), Is.EqualTo(0));

            // The code 九六 is not digits. Only a non-empty message is required here, not its
            // wording.
            Assert.That(WorkFlowManage.WMCreateFlowVersion("", Name, "九六", "0", "", "5", "", "", ""), Is.Not.EqualTo(""), "a code that is no number is refused");
        }

        [Test]
        public void NodesAreAddedUpdatedAndRemovedAsTheListSays()
        {
            int flowId = DesignFlow();
            // The activity id is captured now so the test can show below that updating node 1
            // keeps the same FLOWNODE row rather than deleting and inserting it again.
            int start = Convert.ToInt32(WorkflowData.Scalar("SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 1", flowId));
            Assert.That(WorkflowData.Scalar("SELECT 节点类型 FROM FLOWNODE WHERE 活动ID = @p0", start), Is.EqualTo(1), "designer value 0 is the start node");
            Assert.That(WorkflowData.Scalar("SELECT 节点类型 FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 2", flowId), Is.EqualTo(2), "designer value 1 is the end node");
            // Designer coordinates land in FLOWTEMPRNA, which also holds the node name, while
            // FLOWNODE holds the node type.
            Assert.That(WorkflowData.Scalar("SELECT X FROM FLOWTEMPRNA WHERE 流程ID = @p0 AND 节点ID = 2", flowId), Is.EqualTo(300));

            // 受理 renamed and moved, 审核 added, 办结 left out of the list, a stray node marked deleted
            string result = WorkFlowManage.WMUpdateFlowNodeList(new List<NodeInfo> {
                Node(flowId, 1, "登记", 0, 120), Node(flowId, 3, "审核", 2, 200), new NodeInfo { PARENTID = flowId, NODEID = 4, NODENAME = "作废", DELETE = 1 } });
            Assert.That(result, Is.EqualTo("节点更新成功"));
            Assert.That(WorkflowData.Scalar("SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 1", flowId), Is.EqualTo(start), "an existing node keeps its activity");
            Assert.That(WorkflowData.Scalar("SELECT 节点名称 FROM FLOWNODE WHERE 活动ID = @p0", start), Is.EqualTo("登记"));
            Assert.That(WorkflowData.Scalar("SELECT 节点名称 FROM FLOWTEMPRNA WHERE 流程ID = @p0 AND 节点ID = 1", flowId), Is.EqualTo("登记"));
            // Designer value 2 maps to node type 0, the ordinary node.
            Assert.That(WorkflowData.Scalar("SELECT 节点类型 FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 3", flowId), Is.EqualTo(0));
            // Two rows remain, nodes 1 and 3. Node 2 was absent from the list and so was removed,
            // and node 4, marked DELETE but never stored, was not created.
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWNODE WHERE 流程ID = @p0", flowId), Is.EqualTo(2));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWTEMPRNA WHERE 流程ID = @p0", flowId), Is.EqualTo(2));
        }

        [Test]
        public void LinksAreTheLastListGiven()
        {
            int flowId = DesignFlow();
            // DELETE = 1 on the 1 → 2 link drops it while the reversed 2 → 1 link is added, so the
            // table ends with exactly that one row.
            string result = WorkFlowManage.WMUpdateFlowInfo(new List<LinkInfo> {
                new LinkInfo { FlowID = flowId, STNOD = 2, ENDNOD = 1 }, new LinkInfo { FlowID = flowId, STNOD = 1, ENDNOD = 2, DELETE = 1 } });
            Assert.That(result, Is.EqualTo("节点更新成功"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWTEMPRLA WHERE 流程ID = @p0", flowId), Is.EqualTo(1));
            Assert.That(WorkflowData.Scalar("SELECT STNOD FROM FLOWTEMPRLA WHERE 流程ID = @p0", flowId), Is.EqualTo(2));
        }

        [Test]
        public void RoleBindingsOfANodeAreReplacedAndAnUnknownRoleFails()
        {
            int flowId = DesignFlow();
            int start = Convert.ToInt32(WorkflowData.Scalar("SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 1", flowId));
            // 机构ID here is the role's group id, which EnsureUsers sets equal to UserA. The default
            // handler is stored as the user id in text.
            Assert.That(WorkflowData.Scalar("SELECT 默认承办人 FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0 AND 机构ID = @p1", start, WorkflowData.UserA), Is.EqualTo(WorkflowData.UserA.ToString()));

            // The first entry drops the 受理岗 binding of node 1; the second binds 审核岗 with two
            // handlers given by name.
            string result = WorkFlowManage.WMUpdateFlowUserInfo(new List<NodeInfo.RoleList> {
                new NodeInfo.RoleList { flowID = flowId, NodeID = 1, name = "受理岗", DELETE = 1 },
                new NodeInfo.RoleList { flowID = flowId, NodeID = 1, name = "审核岗", usename = "测试乙,测试甲" } });
            Assert.That(result, Is.EqualTo("用户信息更新成功"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0", start), Is.EqualTo(1));
            // Names become user ids in the order given, 测试乙 then 测试甲, which gives 9502,9501.
            Assert.That(WorkflowData.Scalar("SELECT 默认承办人 FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0 AND 机构ID = @p1", start, WorkflowData.UserB), Is.EqualTo("9502,9501"));

            // A role name with no matching group makes the whole call report failure.
            Assert.That(WorkFlowManage.WMUpdateFlowUserInfo(new List<NodeInfo.RoleList> { new NodeInfo.RoleList { flowID = flowId, NodeID = 1, name = "没有这个角色" } }), Is.EqualTo("用户信息更新失败"));
        }

        [Test]
        public void NewVersionCopiesTheFlowInUse()
        {
            int flowId = DesignFlow();
            // With only the last two arguments set, the call copies the flow in use named by the
            // eighth argument into a new flow named by the ninth.
            Assert.That(WorkFlowManage.WMCreateFlowVersion("", "", "", "", "", "", "", Name, Version), Is.EqualTo(""));
            int version = FlowId(Version);
            Assert.That(version, Is.Not.EqualTo(flowId));
            Assert.That(FlowId(Name), Is.EqualTo(flowId), "the flow it was made from stays");
            Assert.That(WorkflowData.Scalar("SELECT 节点名称 FROM FLOWNODE WHERE 流程ID = @p0 AND 节点类型 = 1", version), Is.EqualTo("受理"));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWNODE WHERE 流程ID = @p0", version), Is.EqualTo(2));
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOWTEMPRLA WHERE 流程ID = @p0 AND STNOD = 1 AND ENDNOD = 2", version), Is.EqualTo(1));
            // The copy has its own activity ids, so its binding is reached by joining through
            // FLOWNODE on the copy's node 1; the default handler came across with it.
            Assert.That(WorkflowData.Scalar("SELECT p.默认承办人 FROM FLOW_ROLE_PURVIEW p, FLOWNODE n WHERE p.活动ID = n.活动ID AND n.流程ID = @p0 AND n.节点ID = 1", version), Is.EqualTo(WorkflowData.UserA.ToString()));

            // A source name with no flow in use gives a message containing 不存在 instead of the
            // empty success string.
            Assert.That(WorkFlowManage.WMCreateFlowVersion("", "", "", "", "", "", "", "没有这个流程", Version), Does.Contain("不存在"));
        }

        [Test]
        public void ADesignedFlowsVersionTakesACaseThroughTheEngine()
        {
            DesignFlow();
            Assert.That(WorkFlowManage.WMCreateFlowVersion("", "", "", "", "", "", "", Name, Version), Is.EqualTo(""));
            int version = FlowId(Version);
            const string Ns = "http://MelveTec.WFServices.org/", Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx";
            // The custom case number carries 12 hex digits of a new GUID so repeated runs do not
            // reuse one. CreateNewCase is expected to return it unchanged.
            string caseNo = "SJ-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Assert.That(Soap.Result(Soap.Call(Engine, Ns, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + version +
                "</FlowID><CustomCaseNo>" + caseNo + "</CustomCaseNo><CaseName>设计案件</CaseName>"), Ns, "CreateNewCase"), Is.EqualTo(caseNo));
            // The case's current step is its LANDFLOWGLOB row with 现状标志 = 1, and that row's ID0
            // names the step to hand over.
            object first = WorkflowData.Scalar("SELECT ID0 FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo);
            // Handing over needs the end node's activity id in the copy, not the designer node id
            // 2.
            object end = WorkflowData.Scalar("SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 2", version);
            // The step is handed on to the end activity with UserB as handler, and an empty result
            // counts as success.
            Assert.That(Soap.Result(Soap.Call(Engine, Ns, "HandoverThisStep", "<info><StepID0>" + first + "</StepID0><CurrentUserID>" + WorkflowData.UserA +
                "</CurrentUserID><HandDirection>1</HandDirection><Opinion>同意</Opinion></info><Polymer><ActivityAndUserPolymer><ActivityID>" + end +
                "</ActivityID><UserID>" + WorkflowData.UserB + "</UserID><Preset_TimeLimite>0</Preset_TimeLimite></ActivityAndUserPolymer></Polymer>"), Ns, "HandoverThisStep"), Is.Empty);
            // The current step now sits on the end activity, showing that the copied nodes and the
            // 1 → 2 link are what the engine follows.
            Assert.That(WorkflowData.Scalar("SELECT 活动ID FROM LANDFLOWGLOB WHERE 案件编号 = @p0 AND 现状标志 = 1", caseNo), Is.EqualTo(end));
        }

        [Test]
        public void DeleteRemovesTheFlowInUseOnly()
        {
            // An empty name is refused before any lookup, and an unknown name reports 删除失败 rather
            // than success.
            Assert.That(WorkFlowManage.WMDeleteFlowVersion(""), Is.EqualTo("流程名为空"));
            Assert.That(WorkFlowManage.WMDeleteFlowVersion("没有这个流程"), Is.EqualTo("删除失败"));

            int flowId = DesignFlow();
            // The activity id is read before deleting because the binding check below needs it
            // after its FLOWNODE row is gone.
            object start = WorkflowData.Scalar("SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0 AND 节点ID = 1", flowId);
            Assert.That(WorkFlowManage.WMDeleteFlowVersion(Name), Is.EqualTo("删除成功"));
            foreach (string table in new[] { "FLOWCTRLTBL", "FLOWNODE", "FLOWTEMPRNA", "FLOWTEMPRLA" })
                Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM " + table + " WHERE 流程ID = @p0", flowId), Is.EqualTo(0), table);
            Assert.That(WorkflowData.Scalar("SELECT COUNT(*) FROM FLOW_ROLE_PURVIEW WHERE 活动ID = @p0", start), Is.EqualTo(0));
        }
    }
}
