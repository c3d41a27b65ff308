/*
 * Checks the case manager's endpoints for event types, flows and flow nodes against a three-node
 * repair flow that is written straight into the workflow tables once, before any test runs. Event
 * types are added through Post, then found, edited, reordered, linked to flows and removed through
 * Get. The flow's nodes get a table, a rollback target and extend pages, and a time rule spans two
 * of them. The fixed flow and activity IDs tie the seeded rows to the asserts, so the tests name
 * nodes by Dispatch, Repair and Visit instead of looking them up.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using NUnit.Framework;
using static CityInterface.Tests.CaseManagerTests;

namespace CityInterface.Tests
{
    /// <summary>062's case manager: event types, their flows and extend pages, the workflow's flows and nodes as the case manager configures them.</summary>
    [TestFixture]
    public class CaseManagerFlowTests
    {
        /// <summary>
        /// Dispatch, Repair and Visit must stay consecutive, because the setup gives node i the
        /// activity ID Dispatch + i.
        /// </summary>
        private const int Flow = 9601, Dispatch = 960101, Repair = 960102, Visit = 960103;

        /// <summary>A repair flow of three nodes (派单 → 维修 → 回访) in the workflow's tables.</summary>
        [OneTimeSetUp]
        public void RepairFlow()
        {
            // Rows left for this flow ID are deleted first, links and nodes before the flow
            // itself, so every run starts from the same three nodes.
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", Flow);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", Flow);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", Flow);
            // 所属系统 管网 is what CM_Flow_ReloadFlows later reports as the flow's group.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 编号前缀, 所属系统) VALUES (@p0, 'CM抢修流程', 11, 'QX', '管网')", Flow);
            string[] nodes = { "派单", "维修", "回访" };
            // Node i gets node ID and 序号 i + 1, so 派单 is 1 and 回访 is 3, and the nodes run in that
            // order.
            for (int i = 0; i < nodes.Length; i++)
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 序号, 联合标志, 本节点协办标志, 是否检查前面在办) VALUES (@p0, @p1, @p2, @p3, 0, @p2, 0, 1, 1)",
                    Dispatch + i, Flow, i + 1, nodes[i]);
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0), (@p0, 2, 2, 3, 0, 0, 1)", Flow);
        }

        /// <summary>
        /// Adds an event type of business type CM维修 on table CM_REPAIR_EVENT and returns its ID.
        /// Callers pass distinct names and codes, since duplicates are refused.
        /// </summary>
        private static int AddEventType(string name, string code)
        {
            return (int)Post("CM_Event_AddEventTable", new JObject { ["Name"] = name, ["Code"] = code, ["BusinessType"] = "CM维修", ["TableName"] = "CM_REPAIR_EVENT", ["Reportable"] = "true" }.ToString())["root"]["ID"];
        }

        [Test]
        public void EventTypesAreAddedEditedOrderedAndRemoved()
        {
            int leak = AddEventType("CM漏水", "LS"), burst = AddEventType("CM爆管", "BG");
            // A second type named CM漏水 is refused whatever its code, and an edit that gives CM爆管
            // the code LS is refused because CM漏水 already uses it.
            Assert.That((string)Post("CM_Event_AddEventTable", "{\"Name\":\"CM漏水\",\"Code\":\"XX\"}")["message"], Is.EqualTo("事件名称重复: CM漏水"));
            Assert.That((string)Post("CM_Event_EditEventTable", "{\"ID\":\"" + burst + "\",\"Name\":\"CM爆管\",\"Code\":\"LS\"}")["message"], Is.EqualTo("业务编码重复: LS"));

            // Editable is posted as the string 1 and read back as the boolean true.
            Assert.That((bool)Post("CM_Event_EditEventTable", "{\"ID\":\"" + burst + "\",\"Name\":\"CM爆管\",\"Code\":\"BG\",\"BusinessType\":\"CM维修\",\"Editable\":\"1\"}")["success"], Is.True);
            Assert.That((bool)Get("CM_Event_QueryEventType?eventTypeId=" + burst)["root"]["Editable"], Is.True);
            // The IDs are listed in their new order. Other event types in the list are filtered
            // out before the comparison.
            Get("CM_Event_ReOrder?eventTypeIDs=" + burst + "," + leak);
            Assert.That(Get("CM_Event_LoadEventTypeTable")["root"].Select(e => (string)e["name"]).Where(n => n == "CM爆管" || n == "CM漏水"), Is.EqualTo(new[] { "CM爆管", "CM漏水" }));
            Assert.That(Get("CM_Event_LoadBusinessType")["root"].Select(t => (string)t["value"]), Does.Contain("CM维修"));

            Assert.That((bool)Get("CM_Event_RemoveEventTable?eventTypeIDs=" + burst)["success"], Is.True);
            // After removal, the query fails with a message naming the ID.
            Assert.That((string)Get("CM_Event_QueryEventType?eventTypeId=" + burst)["message"], Is.EqualTo("事件类型不存在: " + burst));
        }

        [Test]
        public void AnEventTypeChoosesItsTableFieldsAndRoles()
        {
            // Creating the table with type 事件表 is what lists it among the event tables.
            Get("CM_Table_CreateTable?tableType=事件表&tableName=CM_REPAIR_EVENT&alias=维修事件");
            // Field names are added as a comma-separated list, so the table ends up with exactly
            // these two fields.
            Get("CM_Table_AddFields?tableName=CM_REPAIR_EVENT&fieldNames=事件编号,上报时间");
            Assert.That(Get("CM_Event_LoadEventTable")["root"].Select(t => (string)t["Name"]), Does.Contain("CM_REPAIR_EVENT"));
            Assert.That(Get("CM_Event_LoadEventFields?tableName=CM_REPAIR_EVENT")["root"].Select(f => (string)f["fieldName"]), Is.EquivalentTo(new[] { "事件编号", "上报时间" }));
            // Groups of 类型 2 come back as roles and groups of 类型 1 do not, so CM维修班 is listed
            // under 角色 and CM管网所 is not.
            WorkflowData.Execute("INSERT INTO FLOW_GROUPS (名称, 类型, 编码, 级别, INDEXORDER) VALUES ('CM维修班', 2, '2-96', 1, 1), ('CM管网所', 1, '1-96', 1, 1)");
            var groups = Get("CM_Event_LoadDepartmentAndRoles")["root"];
            Assert.That(groups.First(g => (string)g["groupType"] == "角色")["root"].Select(g => (string)g["Name"]), Does.Contain("CM维修班").And.Not.Contain("CM管网所"));
        }

        [Test]
        public void AnEventTypeStartsFlowsWithTheirRoles()
        {
            int id = AddEventType("CM井盖缺失", "JG");
            // ReloadFlows lists only flows not yet attached to this event type, so CM抢修流程 drops
            // out after the add. LoadFlows still lists every flow.
            Assert.That(Get("CM_Event_ReloadFlows?eventTypeId=" + id)["root"].Select(f => (string)f["Name"]), Does.Contain("CM抢修流程"));
            int flowId = (int)Get("CM_Event_AddEvenFlow?eventTypeId=" + id + "&flowName=CM抢修流程&roles=维修班&order=1")["root"]["ID"];
            // A flow can be attached to an event type only once. An unknown flow name is reported
            // as missing.
            Assert.That((string)Get("CM_Event_AddEvenFlow?eventTypeId=" + id + "&flowName=CM抢修流程&roles=&order=2")["message"], Is.EqualTo("事件已有流程: CM抢修流程"));
            Assert.That((string)Get("CM_Event_AddEvenFlow?eventTypeId=" + id + "&flowName=无此流程&roles=&order=2")["message"], Is.EqualTo("流程不存在: 无此流程"));
            Assert.That(Get("CM_Event_ReloadFlows?eventTypeId=" + id)["root"].Select(f => (string)f["Name"]), Does.Not.Contain("CM抢修流程"));
            Assert.That(Get("CM_Event_LoadFlows")["root"].Select(f => (string)f["Name"]), Does.Contain("CM抢修流程"));

            // The roles are stored as the comma-separated string given.
            Get("CM_Event_EditEvenFlow?eventTypeId=" + id + "&eventFlowId=" + flowId + "&roles=维修班,调度");
            Assert.That((string)Get("CM_Event_LoadEvenFlows?eventTypeId=" + id)["root"][0]["FlowRoles"], Is.EqualTo("维修班,调度"));
            // FlowCount counts the flows attached to the type, which is the one just edited.
            Assert.That((int)Get("CM_Event_QueryEventType?eventTypeId=" + id)["root"]["FlowCount"], Is.EqualTo(1));
            Assert.That((bool)Get("CM_Event_ReorderEventFlows?eventFlowIds=" + flowId)["success"], Is.True);
            Assert.That((bool)Get("CM_Event_RemoveEvenFlow?eventFlowIds=" + flowId)["success"], Is.True);
            Assert.That(Get("CM_Event_LoadEvenFlows?eventTypeId=" + id)["root"].Count(), Is.EqualTo(0));
        }

        [Test]
        public void AFlowNodeIsConfiguredWithItsTableAndRollback()
        {
            var nodes = Get("CM_Event_ReloadFlowNodes?flowName=CM抢修流程")["root"];
            // The nodes come back in 序号 order, under a lower-case name key.
            Assert.That(nodes.Select(n => (string)n["name"]), Is.EqualTo(new[] { "派单", "维修", "回访" }));
            // The rollback targets offered for 回访 are the nodes before it, 派单 and 维修.
            Assert.That(Get("CM_Event_LoadRollbackNodes?flowNodeId=" + Visit)["root"].Select(n => (string)n["Name"]), Is.EqualTo(new[] { "派单", "维修" }));

            // A table created with type 工单表 is offered as a table for the node.
            Get("CM_Table_CreateTable?tableType=工单表&tableName=CM_REPAIR_CASE&alias=维修工单");
            Assert.That(Get("CM_Event_LoadTables?flowNodeId=" + Repair)["root"].Select(t => (string)t["Name"]), Does.Contain("CM_REPAIR_CASE"));
            // Fields is wrapped in commas as a delimited list. The extend is URL-escaped because
            // it travels in the query string.
            string extend = new JObject { ["TableName"] = "CM_REPAIR_CASE", ["Fields"] = ",工单编号,", ["Rollbackable"] = true, ["RollbackNode"] = "派单", ["UnionMark"] = 1 }.ToString();
            Assert.That((bool)Get("CM_Event_EditFlowNodeExtend?flowNodeId=" + Repair + "&nodeExtend=" + Uri.EscapeDataString(extend))["success"], Is.True);
            var node = Get("CM_Event_GetFlowNode?flowNodeId=" + Repair)["root"];
            // The three extend values are joined so that one assert checks all of them.
            // Rollbackable is read from the node itself.
            Assert.That((string)node["Extend"]["TableName"] + (string)node["Extend"]["RollbackNode"] + (int)node["Extend"]["UnionMark"], Is.EqualTo("CM_REPAIR_CASE派单1"));
            Assert.That((bool)node["Rollbackable"], Is.True);

            // With onlyCaseTable, only the case table set on the Repair node is returned.
            Assert.That(Get("CM_Flow_GetEventAndCaseTableNames?flowName=CM抢修流程&onlyCaseTable=true")["root"].Select(t => (string)t["value"]), Is.EqualTo(new[] { "CM_REPAIR_CASE" }));
            Assert.That((bool)Get("CM_Event_RemoveFlowNodeExtend?flowNodeExtendID=" + (int)node["Extend"]["ID"])["success"], Is.True);
            // Removing the extend leaves the node in place with Extend null.
            Assert.That(Get("CM_Event_GetFlowNode?flowNodeId=" + Repair)["root"]["Extend"].Type, Is.EqualTo(JTokenType.Null));
            // 1 is not one of the activity IDs, so the lookup fails with a message naming it.
            Assert.That((string)Get("CM_Event_GetFlowNode?flowNodeId=1")["message"], Is.EqualTo("流程节点不存在: 1"));
        }

        [Test]
        public void EventExtendPagesAreAddedOrderedAndRemoved()
        {
            // Extend pages are keyed by event name; both pages here belong to CM事件甲.
            int a = (int)Get("CM_Event_OperateEventExtendPage?strEventExtendPage=" + Uri.EscapeDataString("{\"EventName\":\"CM事件甲\",\"WebLabel\":\"照片\"}"))["root"]["ID"];
            int b = (int)Get("CM_Event_OperateEventExtendPage?strEventExtendPage=" + Uri.EscapeDataString("{\"EventName\":\"CM事件甲\",\"WebLabel\":\"地图\"}"))["root"]["ID"];
            // Listing b before a reverses the order in which the pages were added.
            Get("CM_Event_ReorderEventExtendPages?eventExtendPageIDs=" + b + "," + a);
            Assert.That(Get("CM_Event_ReloadEventExtendPages?eventName=CM事件甲")["root"].Select(p => (string)p["WebLabel"]), Is.EqualTo(new[] { "地图", "照片" }));
            Assert.That((bool)Get("CM_Event_RemoveEventExtendPage?eventExtendId=" + a)["success"], Is.True);
            Assert.That((bool)Get("CM_Event_GetEventExtendPage?eventExtendPageId=" + a)["success"], Is.False);
        }

        [Test]
        public void AFlowsExtensionIsEditedOrderedAndRemoved()
        {
            // The flow's group is 管网, the 所属系统 written in the setup.
            Assert.That((string)Get("CM_Flow_ReloadFlows")["root"].First(f => (int)f["ID"] == Flow)["group"], Is.EqualTo("管网"));
            // FlowCoding 2 is read back as codingCustomChecked true. An unknown flowEndBehavior
            // such as Explode is refused below.
            string posted = Uri.EscapeDataString("{\"flowEndBehavior\":\"CloseEvent\",\"WebPage\":\"repair.html\",\"FlowCoding\":2}");
            Assert.That((bool)Get("CM_Flow_EditFlow?flowId=" + Flow + "&strFlow=" + posted)["success"], Is.True);
            var flow = Get("CM_Flow_GetFlow?flowId=" + Flow)["root"];
            Assert.That((string)flow["flowEndBehavior"] + (string)flow["webPage"] + (bool)flow["codingCustomChecked"], Is.EqualTo("CloseEventrepair.htmlTrue"));
            Assert.That((bool)Get("CM_Flow_EditFlow?flowId=" + Flow + "&strFlow=" + Uri.EscapeDataString("{\"flowEndBehavior\":\"Explode\"}"))["success"], Is.False);

            // The activity IDs come back in node order.
            Assert.That(Get("CM_Flow_ReloadFlowNodes?flowId=" + Flow)["root"].Select(n => (int)n["ID"]), Is.EqualTo(new[] { Dispatch, Repair, Visit }));
            // back holds the 退回标记 of each link, in line order.
            Assert.That(Get("CM_Flow_GetFlowLink?flowId=" + Flow)["root"].Select(l => (int)l["back"]), Is.EqualTo(new[] { 0, 1 }));
            Assert.That((bool)Get("CM_Flow_ReOrder?flowIDs=" + Flow)["success"], Is.True);
            // The extension created by EditFlow has its own ID, which the flow list reports as
            // extendID. Removing that extension clears webPage.
            int extendId = (int)Get("CM_Flow_ReloadFlows")["root"].First(f => (int)f["ID"] == Flow)["extendID"];
            Assert.That((bool)Get("CM_Flow_RemoveFlowExtend?flowExtendID=" + extendId)["success"], Is.True);
            Assert.That((string)Get("CM_Flow_GetFlow?flowId=" + Flow)["root"]["webPage"], Is.Null);
            Assert.That((bool)Get("CM_Flow_GetFlow?flowId=1")["success"], Is.False);
        }

        [Test]
        public void NodeExtendPagesAreAddedOrderedAndRemoved()
        {
            // Both pages belong to the Dispatch node, so GetFlowNodeExtendPage reports their
            // NodeName as 派单.
            int a = (int)Get("CM_Flow_OperateFlowNodeExtendPage?flowNodeId=" + Dispatch + "&strFlowNodeExtendPage=" + Uri.EscapeDataString("{\"WebLabel\":\"材料\"}"))["root"]["ID"];
            int b = (int)Get("CM_Flow_OperateFlowNodeExtendPage?flowNodeId=" + Dispatch + "&strFlowNodeExtendPage=" + Uri.EscapeDataString("{\"WebLabel\":\"签字\"}"))["root"]["ID"];
            // Listing b before a puts 签字 ahead of 材料.
            Get("CM_Flow_ReorderFlowNodeExtendPages?flowNodeExtendPageIDs=" + b + "," + a);
            Assert.That(Get("CM_Flow_ReloadFlowNodeExtendPages?flowNodeId=" + Dispatch)["root"].Select(p => (string)p["WebLabel"]), Is.EqualTo(new[] { "签字", "材料" }));
            Assert.That((string)Get("CM_Flow_GetFlowNodeExtendPage?flowNodeExtendPageId=" + a)["root"]["NodeName"], Is.EqualTo("派单"));
            Assert.That((bool)Get("CM_Flow_RemoveFlowNodeExtendPage?flowNodeExtendId=" + a)["success"], Is.True);
            Assert.That((bool)Get("CM_Flow_GetFlowNodeExtendPage?flowNodeExtendPageId=" + a)["success"], Is.False);
        }

        [Test]
        public void ATimeRuleIsSetBetweenNodesOfItsFlow()
        {
            Get("CM_Table_CreateTable?tableType=工单表&tableName=CM_TIMED_CASE&alias=计时工单");
            // 完成时限 is added as a datetime column. Only it is offered as a time limit, although
            // 工单编号 is configured as well.
            WorkflowData.Execute("ALTER TABLE CM_TIMED_CASE ADD 完成时限 datetime");
            Get("CM_Table_AddFields?tableName=CM_TIMED_CASE&fieldNames=完成时限,工单编号");
            Assert.That(Get("CM_Flow_ReloadTimeLimit?flowNodeTableName=CM_TIMED_CASE")["root"].Select(f => (string)f["Name"]), Is.EqualTo(new[] { "完成时限" }));

            // A limit of 4 hours from 派单 to 维修, written to 完成时限. The timer list shows TimeLimit
            // joined with TimeUnit, as 4小时.
            string rule = "{\"Name\":\"维修时限\",\"FlowName\":\"CM抢修流程\",\"StartNode\":\"派单\",\"EndNode\":\"维修\",\"TimeLimit\":4,\"TimeUnit\":\"小时\",\"TimeLimitField\":\"完成时限\"}";
            int id = (int)Get("CM_Flow_OperateFlowTimer?strFlowTimer=" + Uri.EscapeDataString(rule))["root"]["ID"];
            Assert.That((string)Get("CM_Flow_ReloadFlowTimers?flowName=CM抢修流程")["root"][0]["TimeLimit"], Is.EqualTo("4小时"));
            // Changing the end node to 验收, which this flow lacks, is refused with a message naming
            // that node.
            Assert.That((string)Get("CM_Flow_OperateFlowTimer?strFlowTimer=" + Uri.EscapeDataString(rule.Replace("\"维修\"", "\"验收\"")))["message"], Is.EqualTo("流程节点不存在: 验收"));
            Assert.That((bool)Get("CM_Flow_RemoveFlowTimer?flowTimerID=" + id)["success"], Is.True);
            // Once the rule is removed, the flow has no timers left.
            Assert.That(Get("CM_Flow_ReloadFlowTimers?flowName=CM抢修流程")["root"].Count(), Is.EqualTo(0));
        }
    }
}
