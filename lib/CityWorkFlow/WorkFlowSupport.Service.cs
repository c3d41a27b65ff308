using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using CityWorkFlow.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet.Entity;
using Newtonsoft.Json;
using MwFlowNode = MelveTec.WorkFlowModel.Entity.MwFlowNode;
using DbPara = CityServer.Lawer.DbPara;

namespace CityWorkFlow.Module
{
    /// <summary>
    /// The members of the workflow helper that 131's workflow service (MapgisCity_WorkFlow.Code.Common.WorkFlowREST)
    /// calls: the flow designer's lists, the mobile client's hand-over forms (each on the engine's hand-over of
    /// 128's helper), a case's procedure, time limits and deposits, and the data dictionary and menus it reads.
    /// </summary>
    public partial class WorkFlowSupport
    {
        /// <summary>
        /// The nodes of the flow for the designer (FLOWNODE with its layout FLOWTEMPRNA), by their id in the flow:
        /// NODEVALUE the designer's value (0 start, 1 end, 2 general) of the engine's node type, PARENTID the flow.
        /// </summary>
        public static Results<NodeInfo> WFGetFlowNodeInfo(int flowID)
        {
            Results<NodeInfo> result = new Results<NodeInfo>();
            DataTable dt = DataBaseHelper.ExecuteDataTable("select n.节点ID, n.节点名称, n.节点类型, n.序号, r.X, r.Y from FLOWNODE n left join FLOWTEMPRNA r " +
                "on r.流程ID = n.流程ID and r.节点ID = n.节点ID where n.流程ID = @flowID order by n.节点ID", DbPara.New("flowID", flowID));
            if (dt == null || dt.Rows.Count == 0)
            {
                result.say = new Status("1001", "流程不存在或没有节点");
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                int type = DBTool.ToInt(row["节点类型"]);
                result.getMe.Add(new NodeInfo
                {
                    NODEID = DBTool.ToInt(row["节点ID"]),
                    NODENAME = Convert.ToString(row["节点名称"]),
                    NODEORDER = DBTool.ToInt(row["序号"]),
                    PARENTID = flowID,
                    NODEVALUE = type == (int)FlowNodeType.StartNode ? 0 : type == (int)FlowNodeType.EndNode ? 1 : 2,
                    X = DBTool.ToInt(row["X"]),
                    Y = DBTool.ToInt(row["Y"])
                });
            }
            result.totalRcdNum = result.getMe.Count;
            return result;
        }

        /// <summary>All flows (FLOWCTRLTBL), in use or not (Exist: 流程状态), by their ID.</summary>
        public static Results<FlowInfo> WFGetAllFlow()
        {
            Results<FlowInfo> result = new Results<FlowInfo>();
            DataTable dt = DataBaseHelper.ExecuteDataTable("select 流程ID, 流程名称, 流程编码, 流程类型, 流程描述, 流程时限, 编号前缀, 流程状态 from FLOWCTRLTBL order by 流程ID");
            foreach (DataRow row in (dt ?? new DataTable()).Rows)
            {
                result.getMe.Add(new FlowInfo
                {
                    FlowID = DBTool.ToInt(row["流程ID"]),
                    FlowName = Convert.ToString(row["流程名称"]),
                    Code = Convert.ToString(row["流程编码"]),
                    Type = Convert.ToString(row["流程类型"]),
                    Text = Convert.ToString(row["流程描述"]),
                    Timelimit = Convert.ToString(row["流程时限"]),
                    Prefix = Convert.ToString(row["编号前缀"]),
                    Exist = DBTool.ToInt(row["流程状态"])
                });
            }
            result.totalRcdNum = result.getMe.Count;
            return result;
        }

        /// <summary>
        /// The roles bound to a node of a flow (its id in the flow), as the designer's WMUpdateFlowUser takes them
        /// back: each role (FLOW_ROLE_PURVIEW's group, type 1) with the names of its default undertakers (usename,
        /// comma separated) and its users (FLOW_USER_ROLE).
        /// </summary>
        public static Results<NodeInfo.RoleList> WFGetFlowUserInfo(int nodeID, int flowID)
        {
            Results<NodeInfo.RoleList> result = new Results<NodeInfo.RoleList>();
            object activeID = DataBaseHelper.ExecuteScalar("select 活动ID from FLOWNODE where 流程ID = @flowID and 节点ID = @nodeID", DbPara.New("flowID", flowID), DbPara.New("nodeID", nodeID));
            if (activeID == null || activeID == DBNull.Value)
            {
                result.say = new Status("1001", "流程节点不存在");
                return result;
            }
            DataTable roles = DataBaseHelper.ExecuteDataTable("select g.机构ID, g.名称, p.默认承办人 from FLOW_ROLE_PURVIEW p join FLOW_GROUPS g on g.机构ID = p.机构ID " +
                "where p.活动ID = @activeID order by g.机构ID", DbPara.New("activeID", Convert.ToInt32(activeID)));
            foreach (DataRow row in (roles ?? new DataTable()).Rows)
            {
                NodeInfo.RoleList role = new NodeInfo.RoleList { id = DBTool.ToInt(row["机构ID"]), name = Convert.ToString(row["名称"]), type = 1, flowID = flowID, NodeID = nodeID };
                role.userList = new List<NodeInfo.UserList>();
                DataTable users = DataBaseHelper.ExecuteDataTable("select u.用户ID, u.名称, u.工号 from FLOW_USER_ROLE r join FLOW_USERS u on u.用户ID = r.用户ID " +
                    "where r.机构ID = @groupID order by u.INDEXORDER, u.用户ID", DbPara.New("groupID", role.id));
                foreach (DataRow user in (users ?? new DataTable()).Rows)
                    role.userList.Add(new NodeInfo.UserList { id = DBTool.ToInt(user["用户ID"]), name = Convert.ToString(user["名称"]), workname = Convert.ToString(user["工号"]), leaf = "true" });
                List<string> defaults = Convert.ToString(row["默认承办人"]).Split(',').Select(s => s.Trim()).ToList();
                role.usename = string.Join(",", role.userList.Where(u => defaults.Contains(u.id.ToString())).Select(u => u.name));
                result.getMe.Add(role);
            }
            result.totalRcdNum = result.getMe.Count;
            return result;
        }

        /// <summary>The name of the flow of that ID (300's gas project flows), "" when there is none.</summary>
        public static string GetFlowNameByID(string flowID)
        {
            long id;
            return long.TryParse(flowID, out id) ? MelveTec.EgovInterface.FlowManage.GetFlowNameByFlowID(id) ?? "" : "";
        }

        /// <summary>The activities a case's step may go on to (WFGetNextActives).</summary>
        public static MwFlowNode[] GetNextActives(long stepID)
        {
            return WFGetNextActives(stepID);
        }

        /// <summary>
        /// The step handed on in the direction given to the undertakers: "activity/user" codes separated by
        /// commas (the user, userTrueName are the one handing over). "" when done, else why not.
        /// </summary>
        public static string CaseHandOver2(string userID, string userTrueName, long stepID, string undertakeman, int direction, string option)
        {
            return WFCaseHandOver(stepID, undertakeman, direction, option ?? "");
        }

        /// <summary>
        /// The mobile client's hand-over of its step forward: to the activity nextActiveID when one is named
        /// (undertakers user ids), else to the undertakers' "activity/user" codes.
        /// </summary>
        public static string CaseHandOver(string userID, string userTrueName, long stepID, string caseNo, int flowID, long activeID, string nextActiveID, string undertakeman, string option)
        {
            if (string.IsNullOrWhiteSpace(nextActiveID))
            {
                return CaseHandOver2(userID, userTrueName, stepID, undertakeman, 1, option);
            }
            return CaseHandOver2(userID, userTrueName, stepID, nextActiveID, undertakeman, 1, option);
        }

        /// <summary>
        /// The step handed on forward in one go to the default undertakers of the next activity (its bound
        /// roles' default undertakers, else their users); at the last activity the case is archived.
        /// </summary>
        public static string CaseHandOver(string userID, string userTrueName, long stepID, string caseNo, int flowID, long activeID, string option)
        {
            MwFlowNode[] next = GetNextActives(stepID);
            string codes = next == null || next.Length == 0 ? "" :
                string.Join(",", (GetDefaultUndertakeman(next[0].ID) ?? new List<string>()).Select(u => next[0].ID + "/" + u.Trim()));
            return WFCaseHandOver(stepID, codes, 1, option ?? "");
        }

        /// <summary>The step handed back to the step before it, with the opinion (WFCaseHandBack).</summary>
        public static string CaseHandBack(string userID, string userTrueName, long stepID, string option)
        {
            return WFCaseHandBack(stepID, option);
        }

        /// <summary>The case finished and archived at its step (WFCaseFinish).</summary>
        public static string CaseFinish(long stepID)
        {
            return WFCaseFinish(stepID);
        }

        /// <summary>The step drawn back by the one who handed it on (WFCaseDrawBack).</summary>
        public static string CaseDrawBack(long stepID)
        {
            return WFCaseDrawBack(stepID);
        }

        /// <summary>The names of the users who undertake the node of the flow in use (GetDefaultUndertakeman).</summary>
        public static List<string> GetUndertakeMenNameByFlowNode(string flowName, string nodeName)
        {
            List<string> names = new List<string>();
            object activeID = DataBaseHelper.ExecuteScalar("select 活动ID from FLOWNODE where 流程ID = @flowID and 节点名称 = @nodeName",
                DbPara.New("flowID", GetFlowIDByName(flowName)), DbPara.New("nodeName", nodeName ?? ""));
            if (activeID == null || activeID == DBNull.Value)
                return names;
            foreach (string id in GetDefaultUndertakeman(Convert.ToInt32(activeID)) ?? new List<string>())
            {
                int userID;
                string name = int.TryParse(id.Trim(), out userID) ? GetUserNameByID(userID) : "";
                if (name != "" && !names.Contains(name))
                    names.Add(name);
            }
            return names;
        }

        /// <summary>The entries under the node nodeName that stands under the node parentNodeName (SYSDATADICTIONARY), in their order.</summary>
        public static List<DataDict> getNodeListByNodeAndParentNodeName(string nodeName, string parentNodeName)
        {
            DataTable dt = DataBaseHelper.ExecuteDataTable("select c.NODEID, c.NODENAME, c.NODEVALUE, c.PARENTID, c.ORDERID from SYSDATADICTIONARY c " +
                "join SYSDATADICTIONARY n on c.PARENTID = n.NODEID join SYSDATADICTIONARY p on n.PARENTID = p.NODEID " +
                "where n.NODENAME = @nodeName and p.NODENAME = @parentName order by c.ORDERID, c.NODEID", DbPara.New("nodeName", nodeName ?? ""), DbPara.New("parentName", parentNodeName ?? ""));
            return (dt ?? new DataTable()).Rows.Cast<DataRow>().Select(r => new DataDict { NODEID = DBTool.ToInt(r["NODEID"]), NODENAME = Convert.ToString(r["NODENAME"]), NODEVALUE = Convert.ToString(r["NODEVALUE"]), PARENTID = Convert.ToString(r["PARENTID"]), ORDERID = Convert.ToString(r["ORDERID"]) }).ToList();
        }

        /// <summary>The menus (NODEID, NODENAME) of the system named systemType: its children in SYSMENUTREE, in their order.</summary>
        public static DataTable GetSystemMenuInfos(string systemType)
        {
            return DataBaseHelper.ExecuteDataTable("select NODEID, NODENAME from SYSMENUTREE where PARENTID in (select NODEID from SYSMENUTREE where NODENAME = @systemType) order by ORDERID, NODEID",
                DbPara.New("systemType", systemType ?? ""));
        }

        /// <summary>A table as the mobile client takes it: its rows as one JSON text in DataList (a long table would not pass as a list).</summary>
        private static ResultDataTable CaseTable(string caseNo, Func<DataTable> read)
        {
            ResultDataTable result = new ResultDataTable();
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                result.ResultMessage = "案件编号为空";
                return result;
            }
            try
            {
                DataTable dt = read();
                result.DataList.Add(JsonConvert.SerializeObject(dt));
                result.Total = dt.Rows.Count;
                result.Success();
            }
            catch (Exception ex)
            {
                result.Exception(ex);
            }
            return result;
        }

        /// <summary>The steps of the case in their order (WFFetchCaseProcedureTB).</summary>
        public static ResultDataTable WFFetchCaseProcedure(string caseNo)
        {
            return CaseTable(caseNo, () => WFFetchCaseProcedureTB(caseNo));
        }

        /// <summary>The steps of the case in their order (WFFetchCaseProcedure).</summary>
        public static ResultDataTable FetchCaseProcedure(string caseNo)
        {
            return WFFetchCaseProcedure(caseNo);
        }

        /// <summary>
        /// The steps of the case in their order with the opinion each was handed on with (交办意见) and the time it
        /// took (处理时长, hours, to now for a step at hand), the form 047's patrol interface reads.
        /// </summary>
        public static ResultDataTable FetchCaseProcedureNew(string caseNo)
        {
            return CaseTable(caseNo, () =>
            {
                DataTable dt = WFFetchCaseProcedureTB(caseNo);
                dt.Columns.Add("交办意见", typeof(string));
                dt.Columns.Add("处理时长", typeof(string));
                foreach (DataRow row in dt.Rows)
                {
                    row["交办意见"] = Convert.ToString(row["承办意见"]);
                    if (row["承办时间"] != DBNull.Value)
                    {
                        DateTime end = row["办完时间"] == DBNull.Value ? DateTime.Now : Convert.ToDateTime(row["办完时间"]);
                        row["处理时长"] = Math.Round((end - Convert.ToDateTime(row["承办时间"])).TotalHours, 2) + "小时";
                    }
                }
                return dt;
            });
        }

        /// <summary>
        /// Each step of the case with its time limit and the time it took, in working days (the engine's step
        /// timer: the activity's limit or the step's own, with its delay), the share of the limit used and
        /// whether it went over (是否超期).
        /// </summary>
        public static ResultDataTable GetOverdueTableInfo(string caseNo)
        {
            return CaseTable(caseNo, () =>
            {
                DataTable dt = WFFetchCaseProcedureTB(caseNo);
                dt.Columns.Add("时限", typeof(double));
                dt.Columns.Add("已用时间", typeof(double));
                dt.Columns.Add("剩余时间", typeof(double));
                dt.Columns.Add("超期占比", typeof(double));
                dt.Columns.Add("是否超期", typeof(string));
                foreach (DataRow row in dt.Rows)
                {
                    MwCaseStep step = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(Convert.ToInt64(row["ID0"]));
                    MelveTec.WorkFlowDotNet.Basic.WorkflowStepTimer timer = step == null ? null : step.Timer;
                    if (timer == null)
                        continue;
                    double limit = timer.BudgetSpendDay + timer.DeferDay;
                    row["时限"] = Math.Round(limit, 2);
                    row["已用时间"] = Math.Round(timer.SpendDay, 2);
                    row["剩余时间"] = Math.Round(timer.LeaveDay, 2);
                    if (limit > 0)
                        row["超期占比"] = Math.Round(timer.SpendDay / limit, 4);
                    row["是否超期"] = timer.LeaveDay < 0 ? "是" : "否";
                }
                return dt;
            });
        }

        /// <summary>The deposits (FLOW_DEPOIST) of the case's steps: their step, depositor, time, days, opinion and state.</summary>
        public static ResultDataTable FetchCaseDepoist(string caseNo)
        {
            return CaseTable(caseNo, () => DataBaseHelper.ExecuteDataTable("select d.沉淀ID, d.案件记录, n.节点名称 as 步骤名称, u.名称 as 沉淀人, d.沉淀时间, d.沉淀天数, d.沉淀意见, d.沉淀状态, d.是否永久沉淀 " +
                "from FLOW_DEPOIST d join LANDFLOWGLOB l on l.ID0 = d.案件记录 left join FLOWNODE n on n.活动ID = l.活动ID left join FLOW_USERS u on u.用户ID = d.沉淀人 " +
                "where l.案件编号 = @caseNo order by d.沉淀ID", DbPara.New("caseNo", caseNo)));
        }
    }
}
