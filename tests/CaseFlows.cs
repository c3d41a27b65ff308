using System;

namespace CityInterface.Tests
{
    /// <summary>
    /// Flows of the workflow engine that a test names (the case manager's flows, 302's, by their names), made in the database
    /// stand-in like WorkflowData's: nodes in a row, each node's step given to one of WorkflowData's two users (A's role or B's),
    /// and the case manager's configuration of an event type whose work orders run on it.
    /// </summary>
    public static class CaseFlows
    {
        /// <summary>A flow of the nodes given in order (the first the start, the last the end); each node's activity is
        /// flowId * 100 + its number, handled by WorkflowData.UserA where users[i] is 'A', else UserB.</summary>
        public static void Make(int flowId, string name, string[] nodes, string users)
        {
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0)", flowId);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0; DELETE FROM FLOWNODE WHERE 流程ID = @p0; DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0", flowId);
            // Every test flow numbers its cases from 1 under 'CF': a case whose steps a test took away but whose FLOW_CASEINFO row it left would take a new case's number.
            WorkflowData.Execute("DELETE FROM FLOW_CASEINFO WHERE 案件编号 LIKE 'CF%' AND NOT EXISTS (SELECT 1 FROM LANDFLOWGLOB g WHERE g.案件编号 = FLOW_CASEINFO.案件编号)");
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'CF', N'测试', 0, 1, @p2)",
                flowId, name, DateTime.Now.Year);
            for (int i = 0; i < nodes.Length; i++)
            {
                int type = i == 0 ? 1 : i == nodes.Length - 1 ? 2 : 0;
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                    "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)", Activity(flowId, i), flowId, i + 1, nodes[i], type);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", Activity(flowId, i), users[i] == 'A' ? WorkflowData.UserA : WorkflowData.UserB);
                if (i > 0)
                    WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, @p1, @p1, @p2, 0, 0, 0)", flowId, i, i + 1);
            }
        }

        public static int Activity(int flowId, int node)
        {
            return flowId * 100 + node + 1;
        }

        /// <summary>The case manager's event type whose events are in eventTable and whose work orders run on the flow, with the flow's
        /// interface library (接口配置) and, for each node, the table and fields its form fills in.</summary>
        public static void Configure(string eventName, string eventTable, string flowName, string interfaceDll, string formTable, params string[] nodeFields)
        {
            WorkflowData.Execute("DELETE FROM 工单事件配置表 WHERE 事件名称 = @p0; DELETE FROM 工单事件流程配置表 WHERE 事件名称 = @p0", eventName);
            WorkflowData.Execute("DELETE FROM 工单流程配置表 WHERE 流程名称 = @p0; DELETE FROM 工单流程节点配置表 WHERE 流程名称 = @p0", flowName);
            WorkflowData.Execute("INSERT INTO 工单事件配置表 (事件名称, 业务类型, 事件主表, 摘要字段, 事件权限, 是否计入在办) VALUES (@p0, N'测试业务', @p1, N'地址', N',业务系统', 1)", eventName, eventTable);
            WorkflowData.Execute("INSERT INTO 工单事件流程配置表 (事件名称, 流程名称) VALUES (@p0, @p1)", eventName, flowName);
            WorkflowData.Execute("INSERT INTO 工单流程配置表 (流程名称, 办理页面, 接口配置) VALUES (@p0, 'case.html', @p1)", flowName, interfaceDll);
            for (int i = 0; i + 1 < nodeFields.Length; i += 2)
            {
                WorkflowData.Execute("INSERT INTO 工单流程节点配置表 (流程名称, 节点名称, 操作类型, 表名, 字段集) VALUES (@p0, @p1, N'处理', @p2, @p3)", flowName, nodeFields[i], formTable, nodeFields[i + 1]);
                foreach (string field in nodeFields[i + 1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    WorkflowData.Execute("DELETE FROM 工单表字段配置表 WHERE 表名 = @p0 AND 字段名 = @p1", formTable, field);
                    WorkflowData.Execute("INSERT INTO 工单表字段配置表 (表名, 字段名, 别名, 界面分组, 类型, 形态, 只读, 验证规则, 可否补正, 显示顺序) VALUES (@p0, @p1, @p1, N'处理', N'文本', N'文本框', 0, '', 1, 1)", formTable, field);
                }
            }
        }

        /// <summary>A work order of the event left at the flow's first node in user A's hands (made through the workflow engine's
        /// service, as TelnoDexTests' are); answers its number.</summary>
        public static string Open(int flowId, string eventCode, string eventName, string flowName)
        {
            string caseNo = "CF-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            const string Engine = "/MelveTec/WFServices/WorkFlowEngine.asmx", Ns = "http://MelveTec.WFServices.org/";
            string created = Soap.Result(Soap.Call(Engine, Ns, "CreateNewCase", "<UserID>" + WorkflowData.UserA + "</UserID><FlowID>" + flowId + "</FlowID><CustomCaseNo>" + caseNo +
                "</CustomCaseNo><CaseName>" + eventName + "</CaseName>"), Ns, "CreateNewCase");
            if (created != caseNo)
                throw new InvalidOperationException("the engine made no case: " + created);
            WorkflowData.Execute("INSERT INTO 工单流程状态表 (事件编号, 工单编号, 事件名称, 流程名称, 开始时间, 是否结束) VALUES (@p0, @p1, @p2, @p3, @p4, 0)", eventCode, caseNo, eventName, flowName, DateTime.Now);
            return caseNo;
        }

        /// <summary>A case manager's step (302's PostFlowNodeData): a new case when caseNo is empty, else the case handed on from its
        /// node by the user to the next node's activity and user; answers the JSON Status.</summary>
        public static string Step(string flowName, string node, string caseNo, string eventCode, string eventName, string eventTable, int user, int nextActivity, int nextUser, params string[] fieldValues)
        {
            var values = new System.Text.StringBuilder();
            for (int i = 0; i + 1 < fieldValues.Length; i += 2)
                values.Append((values.Length > 0 ? "," : "") + "{\"FieldName\":\"" + fieldValues[i] + "\",\"FieldValue\":\"" + fieldValues[i + 1] + "\"}");
            string body = "{\"caseInfo\":{\"FlowName\":\"" + flowName + "\",\"NodeName\":\"" + node + "\",\"CaseNo\":\"" + caseNo + "\",\"EventCode\":\"" + eventCode + "\",\"EventName\":\"" + eventName +
                "\",\"EventMainTable\":\"" + eventTable + "\",\"UserID\":" + user + ",\"Undertakeman\":\"" + nextActivity + "/" + nextUser + "\",\"Direction\":1,\"Opinion\":\"同意\"},\"flowNodeMeta\":{\"Values\":[" + values + "]}}";
            return Site.Post("/Services/TelnoDex/REST/CaseManageREST.svc/PostFlowNodeData?reportSingleEvent=", body);
        }
    }
}
