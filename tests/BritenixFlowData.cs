/*
 * Sets up the three-step repair work-order flow in the workflow tables and puts orders into it for
 * the test fixtures. EnsureFlow first calls WorkflowData.EnsureFlow. It then deletes and
 * re-inserts this flow's control row, nodes, lines and role rights, so it can run before every
 * test with the same ids. DispatchedOrder calls EnsureFlow, inserts a reported event, saves the
 * event's order through SaveCaseInfo and launches the flow for it through LaunchWXFlow. Remove
 * deletes everything hanging from events whose description starts with a prefix: flow cases, then
 * the orders' child rows, then the orders, and last the events.
 */
using System;
using System.Xml.Linq;

namespace CityInterface.Tests
{
    /// <summary>
    /// The BRITENIX product's work order flow that the tests put into the database stand-in (维修工单流程:
    /// 派单 → 工单维修 → 工单审核; WorkflowData's users, A dispatching and checking, B repairing), and a
    /// work order of a reported event dispatched into it to B through 179's service (LaunchWXFlow).
    /// </summary>
    public static class BritenixFlowData
    {
        /// <summary>
        /// The flow id, and its three activity ids, each made of the flow id followed by a
        /// two-digit step: 9531 and step 01 give 953101, the 派单 activity.
        /// </summary>
        public const int FlowId = 9531, Dispatch = 953101, Repair = 953102, Check = 953103;
        /// <summary>
        /// Stored as 流程名称 in FLOWCTRLTBL and sent as flowName to LaunchWXFlow, so the same value
        /// reaches both.
        /// </summary>
        public const string Flow = "维修工单流程";

        public static void EnsureFlow()
        {
            // Runs the shared workflow setup first; WorkflowData.UserA and UserB are used for the
            // role rights at the end.
            WorkflowData.EnsureFlow();
            // Deletes run from the rows that refer to others (role rights by activity id) down to
            // the control row, and each insert below recreates them with the same ids.
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (@p0, @p1, @p2)", Dispatch, Repair, Check);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", FlowId);
            // @p0 fills both 流程ID and 流程编码. NEXTCASENO is reset to 1 and 年份 is set to the current
            // year on every rebuild.
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'WX', N'测试', 0, 1, @p2)",
                FlowId, Flow, DateTime.Now.Year);
            // One statement serves all three nodes: @p2 is both the node id and the 序号, and @p4 is
            // the node type, which is 1 only for 派单.
            string node = "INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                          "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)";
            WorkflowData.Execute(node, Dispatch, FlowId, 1, "派单", 1);
            WorkflowData.Execute(node, Repair, FlowId, 2, "工单维修", 0);
            WorkflowData.Execute(node, Check, FlowId, 3, "工单审核", 0);
            // Two lines chain the nodes by node id, 1 to 2 and 2 to 3, giving 派单 → 工单维修 → 工单审核
            // with no branch or return line.
            WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, 1, 1, 2, 0, 0, 0), (@p0, 2, 2, 3, 0, 0, 0)", FlowId);
            // @p1 is used twice, so UserA holds both 派单 and 工单审核, while UserB holds only 工单维修.
            WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1), (@p2, @p3), (@p4, @p1)", Dispatch, WorkflowData.UserA, Repair, WorkflowData.UserB, Check);
        }

        /// <summary>A reported event (CIV_GD_PATROLEVENT) whose description is the tag, its work order saved and dispatched to B at 工单维修; the order's CASEID.</summary>
        public static int DispatchedOrder(string tag, string address = "BF路1号")
        {
            // Rebuilds the flow each time, so a caller needs no separate setup.
            EnsureFlow();
            WorkflowData.Execute("INSERT INTO CIV_GD_PATROLEVENT (EVENTSOURCE, EVENTSTATE, EVENTTYPE, EVENTCLASS, ADDRESS, DESCRIPTION, REPORTERID, REPORTERNAME, REPORTTIME, EXIST, LayerName, FieldName, FieldValue) " +
                "VALUES (N'巡线上报', N'未处理', N'漏水', N'明漏', @p0, @p1, @p2, N'测试甲', @p3, 1, N'阀门', N'编号', 'FM-1')", address, tag, WorkflowData.UserA, DateTime.Now);
            // MAX(ID) picks the highest id among rows with this description, in case an earlier
            // run left a row with the same tag.
            int eventId = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(ID) FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION = @p0", tag));
            const string Product = "/Services/MapgisCity_BRITENIX_Product/REST/CaseManageREST.svc/EventManage/";
            // OccurTime is the current local time in yyyy-MM-dd HH:mm:ss. EventID ties the order
            // to the event just inserted.
            string order = "{\"EventSource\":\"巡线上报\",\"EventID\":\"" + eventId + "\",\"Level\":\"一般\",\"ReportMan\":\"测试甲\",\"Address\":\"" + address + "\",\"Description\":\"" + tag + "\",\"ReportContent\":\"漏水\",\"OccurTime\":\"" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\"}";
            Site.Post(Product + "SaveCaseInfo", order);
            // SaveCaseInfo's answer is not read; the order's id is taken from the table instead,
            // as the highest CASEID for the event.
            int caseId = Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(CASEID) FROM CIV_GD_WX_CASELIST WHERE EVENTID = @p0", eventId));
            string launched = Site.Get(Product + "LaunchWXFlow?dispatchMan=" + Uri.EscapeDataString("测试甲") + "&dispatchManID=" + WorkflowData.UserA + "&flowName=" + Uri.EscapeDataString(Flow) +
                "&underTakeMan=" + WorkflowData.UserB + "&caseID=" + caseId + "&eventID=" + eventId + "&opinion=" + Uri.EscapeDataString("请修复"));
            // The reply is only checked for containing 0000. Any other reply stops the caller's
            // setup, with the reply in the exception message.
            if (!launched.Contains("0000"))
                throw new InvalidOperationException("the order was not dispatched: " + launched);
            // Read again, now requiring a CASENO, so the id returned is of an order that got a
            // case number from the launch.
            return Convert.ToInt32(WorkflowData.Scalar("SELECT MAX(CASEID) FROM CIV_GD_WX_CASELIST WHERE EVENTID = @p0 AND CASENO IS NOT NULL", eventId));
        }

        /// <summary>The rows of the tests' orders (their events' descriptions begin with the prefix) and their flow cases.</summary>
        public static void Remove(string prefix)
        {
            // Subquery of the order ids whose events match the pattern. It is pasted into each
            // delete below, and its @p0 is filled with prefix followed by %.
            string orders = "SELECT CASEID FROM CIV_GD_WX_CASELIST WHERE EVENTID IN (SELECT ID FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION LIKE @p0)";
            // Flow cases go first, while the orders still exist to map CASEID to CASENO.
            WorkflowData.Execute("DELETE FROM FLOWDOINGCASE WHERE 案件编号 IN (SELECT CASENO FROM CIV_GD_WX_CASELIST WHERE CASEID IN (" + orders + "))", prefix + "%");
            // Then the orders' child rows by CaseID, before the orders themselves are gone.
            foreach (string table in new[] { "CIV_GD_WX_FEEDBACK", "CIV_GD_WX_REPORT", "CIV_GD_WX_CASE_FLOW", "CIV_GD_CASEDELAY", "CIV_GD_CASEBACK" })
                WorkflowData.Execute("DELETE FROM " + table + " WHERE CaseID IN (" + orders + ")", prefix + "%");
            WorkflowData.Execute("DELETE FROM CIV_GD_WX_CASELIST WHERE CASEID IN (" + orders + ") OR EVENTID IN (SELECT ID FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION LIKE @p0)", prefix + "%");
            // Events go last, because every subquery above selects through CIV_GD_PATROLEVENT.
            WorkflowData.Execute("DELETE FROM CIV_GD_PATROLEVENT WHERE DESCRIPTION LIKE @p0", prefix + "%");
        }
    }
}
