using System;

namespace CityInterface.Tests
{
    /// <summary>
    /// The flow named 工程管理 that the project services (095, 110, 116, ...) start their cases on, put into the database
    /// stand-in by the tests: the steps given, one after another, each open to both test users (WorkflowData's 测试甲 and 测试乙).
    /// </summary>
    public static class ProjectFlowData
    {
        public const int FlowId = 9519;

        public static void Ensure(string flowName, params string[] steps)
        {
            WorkflowData.EnsureFlow();
            WorkflowData.Execute("DELETE FROM FLOW_ROLE_PURVIEW WHERE 活动ID IN (SELECT 活动ID FROM FLOWNODE WHERE 流程ID = @p0)", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWTEMPRLA WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWNODE WHERE 流程ID = @p0", FlowId);
            WorkflowData.Execute("DELETE FROM FLOWCTRLTBL WHERE 流程ID = @p0 OR 流程名称 = @p1", FlowId, flowName);
            WorkflowData.Execute("INSERT INTO FLOWCTRLTBL (流程ID, 流程名称, 流程编码, 流程时限, 流程状态, 编号前缀, 所属系统, 流程类型, NEXTCASENO, 年份) VALUES (@p0, @p1, @p0, 5, 1, 'PRJ', N'工程', 0, 1, @p2)",
                FlowId, flowName, DateTime.Now.Year);
            for (int i = 0; i < steps.Length; i++)
            {
                int active = FlowId * 100 + i + 1;
                WorkflowData.Execute("INSERT INTO FLOWNODE (活动ID, 流程ID, 节点ID, 节点名称, 节点类型, 联合标志, 办理时限, 本节点协办标志, 是否检查前面在办, 子流程ID, 角色过滤深度, 类型, 参照活动, 序号, 计算时限) " +
                                     "VALUES (@p0, @p1, @p2, @p3, @p4, 1, 1, 2, 0, 0, 0, 0, 0, @p2, 1)", active, FlowId, i + 1, steps[i], i == 0 ? 1 : 0);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", active, WorkflowData.UserA);
                WorkflowData.Execute("INSERT INTO FLOW_ROLE_PURVIEW (活动ID, 机构ID) VALUES (@p0, @p1)", active, WorkflowData.UserB);
                if (i > 0)
                    WorkflowData.Execute("INSERT INTO FLOWTEMPRLA (流程ID, 线ID, STNOD, ENDNOD, 规则ID, 分组, 退回标记) VALUES (@p0, @p1, @p1, @p2, 0, 0, 0)", FlowId, i, i + 1);
            }
        }

        /// <summary>The step the case is at, null once it is filed.</summary>
        public static string Step(string caseNo)
        {
            object step = WorkflowData.Scalar("SELECT 活动名称 FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo);
            return step == null || step is DBNull ? null : (string)step;
        }

        /// <summary>Who has the case at its step.</summary>
        public static int Holder(string caseNo)
        {
            return Convert.ToInt32(WorkflowData.Scalar("SELECT 承办人ID FROM FLOWDOINGCASE WHERE 案件编号 = @p0", caseNo));
        }

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
        }
    }
}
