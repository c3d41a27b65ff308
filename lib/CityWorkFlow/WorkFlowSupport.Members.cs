using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServer.Lawer;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityWorkFlow.Entity;
using MelveTec.Security;
using MelveTec.WorkFlowDotNet.Entity;
using DbPara = CityServer.Lawer.DbPara;

namespace CityWorkFlow.Module
{
    /// <summary>
    /// The members of the workflow helper that 302's case management calls (users' names, the data
    /// dictionary, the activities' names, case creation and hand-back for its case centre, the hand-over
    /// trees' filters); those that throw are not yet written.
    /// </summary>
    public partial class WorkFlowSupport
    {
        /// <summary>
        /// Hands the case's step on to the next activity with one undertaker (316's and 178's patrol plans:
        /// a plan's case handed to its patroller); the user, case, flow and activity given are the step's own.
        /// "" when done, else the error.
        /// </summary>
        public static string CaseHandOver(string userID, string trueName, long ID0, string caseNo, int flowID, int activeID, string nextUserID, string option)
        {
            // The next activity's first step, to the user given (WFCaseHandOver's "activity/user" form needs the activity).
            return WFCaseHandOver(ID0, 0, new[] { nextUserID }, 1, option);
        }

        /// <summary>
        /// Hands the case's step (ID0) on to the activity given (0: the first of the next ones) with the undertakers given
        /// (comma-separated; none: all of the activity's), in the direction given (1 on, 0 across, -1 back), with the option
        /// (306's notices); undertakers given as "activity/user" codes (131's) name their activities themselves. "" when done, else the error.
        /// </summary>
        public static string CaseHandOver2(string userID, string trueName, long ID0, string nextActiveID, string undertakeMen, int direction, string option)
        {
            // Undertakers given: each as its "activity/user" code (the hand-over that keeps the option as the step's opinion).
            if (!string.IsNullOrWhiteSpace(undertakeMen))
                return WFCaseHandOver(ID0, string.Join(",", undertakeMen.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(u => u.Contains("/") ? u.Trim() : (nextActiveID ?? "").Trim() + "/" + u.Trim())), direction, option ?? "");
            long activeID;
            long.TryParse(nextActiveID, out activeID);
            string[] men = string.IsNullOrEmpty(undertakeMen) ? new string[0] : undertakeMen.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return WFCaseHandOver(ID0, activeID, men, direction, option);
        }

        /// <summary>The user's name, "" for an unknown user.</summary>
        public static string GetUserNameByID(int userID)
        {
            return GetUserInfoByUserID(userID).UserName ?? "";
        }
        /// <summary>The login name (FLOW_USERS.工号) of the user of that name (084's hotline requests name their users by it), "" for none.</summary>
        public static string GetUserLoginNameByTrueName(string trueName)
        {
            return DBTool.ToString(DataBaseHelper.ExecuteScalar("select top 1 工号 from FLOW_USERS where 名称 = @name order by 用户ID", DbPara.New("name", trueName ?? "")));
        }
        /// <summary>The ID of the user of that name (181's plans name their creators by it), 0 for none.</summary>
        public static int GetUserIDByTrueName(string trueName)
        {
            return DBTool.ToInt(DataBaseHelper.ExecuteScalar("select top 1 用户ID from FLOW_USERS where 名称 = @name order by 用户ID", DbPara.New("name", trueName ?? "")));
        }
        /// <summary>The user (the security module's MemberQuery); an empty one (no name) for an unknown user or none (0): every caller names
        /// its members at once, e.g. 302's case creation and hand-over for a caller that names no user (058's hotline dispatches).</summary>
        public static MemberUser GetUserInfoByUserID(int userID)
        {
            return MemberQuery.GetUserInfo(userID) ?? new MemberUser();
        }
        /// <summary>
        /// The steps of a case in their order (ID0): the steps done (LANDFLOWGLOB, 办理状态 已办) and
        /// those at hand (FLOWDOINGCASE, 在办), each with its node (步骤名称), undertaker and the
        /// undertaker's department (承办部门), times, opinion and hand-over direction.
        /// </summary>
        public static DataTable WFFetchCaseProcedureTB(string caseNo)
        {
            const string dept = "(select top 1 g.名称 from FLOW_USER_ROLE r join FLOW_GROUPS g on r.机构ID = g.机构ID where r.用户ID = {0} and g.类型 = 1 order by g.机构ID)";
            string sql = "select l.ID0, l.案件编号, l.案件名称, n.节点名称 as 步骤名称, l.移交方向, u.名称 as 承办人, " + string.Format(dept, "l.承办人ID") + " as 承办部门, " +
                "l.承办时间, l.办结时间 as 办完时间, l.承办意见, '已办' as 办理状态 from LANDFLOWGLOB l left join FLOWNODE n on n.活动ID = l.活动ID left join FLOW_USERS u on u.用户ID = l.承办人ID " +
                "where l.案件编号 = @caseNo and l.ID0 not in (select ID0 from FLOWDOINGCASE where 案件编号 = @caseNo) " +
                "union all select d.ID0, d.案件编号, d.案件名称, isnull(n.节点名称, d.活动名称) as 步骤名称, d.移交方向, isnull(u.名称, d.承办人) as 承办人, " + string.Format(dept, "d.承办人ID") + " as 承办部门, " +
                "d.承办时间, null as 办完时间, d.承办意见, '在办' as 办理状态 from FLOWDOINGCASE d left join FLOWNODE n on n.活动ID = d.活动ID left join FLOW_USERS u on u.用户ID = d.承办人ID " +
                "where d.案件编号 = @caseNo order by ID0";
            return DataBaseHelper.ExecuteDataTable(sql, DbPara.New("caseNo", caseNo ?? ""));
        }
        /// <summary>
        /// The steps of a case as WFFetchCaseProcedureTB gives them, each with the minutes it took
        /// (处理时长: from its 承办时间 to its 办完时间, or to now for a step at hand).
        /// </summary>
        public static DataTable WFFetchCaseProcedureTBNew(string caseNo)
        {
            DataTable dt = WFFetchCaseProcedureTB(caseNo);
            dt.Columns.Add("处理时长", typeof(string));
            foreach (DataRow row in dt.Rows)
            {
                DateTime start, end;
                if (DateTime.TryParse(DBTool.ToString(row["承办时间"]), out start))
                {
                    if (!DateTime.TryParse(DBTool.ToString(row["办完时间"]), out end))
                    {
                        end = DateTime.Now;
                    }
                    row["处理时长"] = Math.Round((end - start).TotalMinutes, 2).ToString();
                }
            }
            return dt;
        }
        /// <summary>The children of a top node of SYSDATADICTIONARY (getDataDict).</summary>
        public static List<DataDict> GetSysDictionary(string pName)
        {
            return getDataDict(pName);
        }
        /// <summary>
        /// The users of a hand-over tree (its nodes with a check box, their values "activity/user"),
        /// each once with whether the engine checked it (a default undertaker).
        /// </summary>
        public static void FetchTreeNode(TreeNodeSerializable tnSer, Dictionary<string, bool> users)
        {
            if (tnSer == null)
            {
                return;
            }
            if (tnSer.ShowCheckBox == true && !string.IsNullOrEmpty(tnSer.Value) && !users.ContainsKey(tnSer.Value))
            {
                users.Add(tnSer.Value, tnSer.Checked);
            }
            foreach (TreeNodeSerializable child in tnSer.ChildNodes ?? new TreeNodeSerializable[0])
            {
                FetchTreeNode(child, users);
            }
        }

        /// <summary>
        /// The hand-over tree without the users that the keys ("activity/user") don't name; a user
        /// node whose value is a bare user id is keyed by the activity that its callers write into
        /// the value of the branch above it.
        /// </summary>
        public static void FilterTreeNode(Dictionary<string, bool> users, TreeNodeSerializable treeNodeRtn)
        {
            FilterTreeNode(users, treeNodeRtn, "");
        }

        private static void FilterTreeNode(Dictionary<string, bool> users, TreeNodeSerializable node, string activity)
        {
            if (node == null || node.ChildNodes == null)
            {
                return;
            }
            int activityID;
            if (int.TryParse(node.Value, out activityID))
            {
                activity = node.Value;
            }
            List<TreeNodeSerializable> kept = new List<TreeNodeSerializable>();
            foreach (TreeNodeSerializable child in node.ChildNodes)
            {
                if (child.ShowCheckBox == true)
                {
                    string key = (child.Value ?? "").Contains("/") ? child.Value : activity + "/" + child.Value;
                    if (!users.ContainsKey(key))
                    {
                        continue;
                    }
                }
                FilterTreeNode(users, child, activity);
                kept.Add(child);
            }
            node.ChildNodes = kept.ToArray();
        }

        /// <summary>Whether a user (a node with a check box) stands at or under the node.</summary>
        public static bool HasPerson(TreeNodeSerializable currentTsm)
        {
            return currentTsm != null && (currentTsm.ShowCheckBox == true || (currentTsm.ChildNodes ?? new TreeNodeSerializable[0]).Any(HasPerson));
        }

        /// <summary>
        /// A case's step handed back: to the step before it (WFCaseHandBack), or, when a node is
        /// named, to the latest done step of the case at that node, in the hands of its undertaker,
        /// with the opinion. lastNode is the node the case went back to. "" when done, else why not.
        /// </summary>
        public static string WFCaseHandBack2(int stepID, string opinion, out string lastNode, string backToNode)
        {
            lastNode = "";
            MwCaseStep current = MelveTec.EgovInterface.CaseManage.GetCaseStepInfo(stepID);
            if (current == null || string.IsNullOrEmpty(current.CaseNo))
            {
                return "获取当前步骤失败";
            }
            // "(上一节点)" (017's and 084's callers) names the step before, as no node does.
            if (string.IsNullOrWhiteSpace(backToNode) || backToNode == "(上一节点)")
            {
                string err = WFCaseHandBack(stepID, opinion);
                if (string.IsNullOrEmpty(err))
                {
                    object active = DataBaseHelper.ExecuteScalar("select top 1 活动ID from FLOWDOINGCASE where 案件编号 = @caseNo order by ID0 desc", DbPara.New("caseNo", current.CaseNo));
                    lastNode = active == null || active == DBNull.Value ? "" : GetFlowNodeInfoName(Convert.ToInt32(active));
                }
                return err ?? "";
            }
            DataTable target = DataBaseHelper.ExecuteDataTable("select top 1 l.活动ID, l.承办人ID from LANDFLOWGLOB l join FLOWNODE n on n.活动ID = l.活动ID " +
                "where l.案件编号 = @caseNo and n.节点名称 = @node and l.ID0 <> @stepID order by l.ID0 desc",
                DbPara.New("caseNo", current.CaseNo), DbPara.New("node", backToNode), DbPara.New("stepID", stepID));
            if (target == null || target.Rows.Count == 0)
            {
                return "工单未办理过回退节点：" + backToNode;
            }
            int activeID = Convert.ToInt32(target.Rows[0]["活动ID"]);
            int userID = Convert.ToInt32(target.Rows[0]["承办人ID"]);
            MelveTec.EgovInterface.Runtime.WFCaseDrivers.SetThisStepFinish(stepID, MelveTec.EgovInterface.FlowManage.GetFirstEventCodeByActiveID(current.ActiveID));
            MelveTec.WorkFlowDotNet.HandOverInfoStru handInfo = new MelveTec.WorkFlowDotNet.HandOverInfoStru();
            handInfo.ActiveID = activeID;
            handInfo.CaseNo = current.CaseNo;
            handInfo.CurrentManCode = current.UnderTakeManID;
            handInfo.CurrentnManName = "";
            handInfo.CaseOption = opinion ?? "";
            handInfo.FlowID = current.FlowID;
            handInfo.HandDirect = MelveTec.WorkFlowDotNet.HandoverDirection.PRE;
            handInfo.ID0 = stepID;
            handInfo.UnderTakeMan = userID;
            string strErr = MelveTec.EgovInterface.Runtime.WFCaseDrivers.HandoverThisStep(handInfo, new[] { new MelveTec.WorkFlowDotNet.ActivityAndUserPolymer(activeID, userID) });
            if (string.IsNullOrEmpty(strErr))
            {
                // The step is accepted for its undertaker; one that holds it already (the engine
                // answers that it was accepted first) has it.
                strErr = new MelveTec.EgovInterface.DoingBox().AcceptAndLockCase(activeID, current.CaseNo, userID);
                if (!string.IsNullOrEmpty(strErr) && Convert.ToInt32(DataBaseHelper.ExecuteScalar("select count(*) from LANDFLOWGLOB where 案件编号 = @caseNo and 活动ID = @activeID " +
                    "and 现状标志 = 1 and 历史标志 = 0 and 主承办人 = @userID", DbPara.New("caseNo", current.CaseNo), DbPara.New("activeID", activeID), DbPara.New("userID", userID))) > 0)
                {
                    strErr = "";
                }
            }
            if (!string.IsNullOrEmpty(strErr))
            {
                return strErr;
            }
            if (!string.IsNullOrEmpty(opinion))
            {
                DataBaseHelper.ExecuteNonQuery("update FLOWDOINGCASE set 承办意见 = @opinion where 案件编号 = @caseNo", DbPara.New("opinion", opinion), DbPara.New("caseNo", current.CaseNo));
            }
            lastNode = backToNode;
            return "";
        }
        /// <summary>The node name of an activity (FLOWNODE), "" when there is none.</summary>
        public static string GetFlowNodeInfoName(int activeID)
        {
            object name = DataBaseHelper.ExecuteScalar("select 节点名称 from FLOWNODE where 活动ID = @activeID", CityServer.Lawer.DbPara.New("activeID", activeID));
            return name == null || name == DBNull.Value ? "" : name.ToString();
        }
        /// <summary>
        /// The groups bound to a node of a flow (its 节点ID in the flow) with their default undertakers,
        /// as 064's WMUpdateFlowUserInfo writes them: into FLOW_ROLE_PURVIEWCC for the copy-to (isCC),
        /// else FLOW_ROLE_PURVIEW. Each is its group's name and type (FLOW_GROUPS) with the names of the
        /// users that its 默认承办人 holds (their IDs, comma separated), comma separated.
        /// </summary>
        public List<FlowCheckUser> CM_WMGetFlowUser(string nodeID, string flowID, bool isCC, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<FlowCheckUser> users = new List<FlowCheckUser>();
            int node, flow;
            object activeID = null;
            if (int.TryParse(nodeID, out node) && int.TryParse(flowID, out flow))
            {
                activeID = DataBaseHelper.ExecuteScalar("select 活动ID from FLOWNODE where 流程ID = @flowID and 节点ID = @nodeID", DbPara.New("flowID", flow), DbPara.New("nodeID", node));
            }
            if (activeID == null || activeID == DBNull.Value)
            {
                statusCode = "1001";
                errMsg = "流程节点不存在";
                return users;
            }
            string sql = "select g.名称, g.类型, p.默认承办人 from " + (isCC ? "FLOW_ROLE_PURVIEWCC" : "FLOW_ROLE_PURVIEW") +
                " p join FLOW_GROUPS g on g.机构ID = p.机构ID where p.活动ID = @activeID order by g.机构ID";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, DbPara.New("activeID", Convert.ToInt32(activeID)));
            if (dt == null)
            {
                statusCode = "1002";
                errMsg = "查询流程节点的机构失败";
                return users;
            }
            foreach (DataRow row in dt.Rows)
            {
                List<string> names = new List<string>();
                foreach (string id in Convert.ToString(row["默认承办人"]).Split(','))
                {
                    int userID;
                    if (int.TryParse(id.Trim(), out userID))
                    {
                        object name = DataBaseHelper.ExecuteScalar("select 名称 from FLOW_USERS where 用户ID = @userID", DbPara.New("userID", userID));
                        if (name != null && name != DBNull.Value)
                        {
                            names.Add(name.ToString());
                        }
                    }
                }
                users.Add(new FlowCheckUser { name = Convert.ToString(row["名称"]), type = Convert.ToString(row["类型"]), usename = string.Join(",", names) });
            }
            return users;
        }

        /// <summary>
        /// The groups of a type (FLOW_GROUPS.类型: 1 the units, 2 the posts) as a tree by their codes (a
        /// child's code is its parent's, '-', its own, as 062's U_GetOUTree nests them), each with the
        /// users in it (FLOW_USER_ROLE; 状态 正常) as leaves: key the group's or user's ID, title its name.
        /// </summary>
        public List<GroupsAndStaffUser> GetGroupsAndStaffUserTree(string type, out string errMsg, out string returnMessage)
        {
            errMsg = "";
            returnMessage = "0000";
            List<GroupsAndStaffUser> roots = new List<GroupsAndStaffUser>();
            int groupType;
            if (!int.TryParse(type, out groupType))
            {
                returnMessage = "1001";
                errMsg = "机构类型不正确";
                return roots;
            }
            DataTable groups = DataBaseHelper.ExecuteDataTable("select 机构ID, 名称, 编码 from FLOW_GROUPS where 类型 = @type order by INDEXORDER, 机构ID", DbPara.New("type", groupType));
            DataTable staff = DataBaseHelper.ExecuteDataTable("select r.机构ID, u.用户ID, u.名称 from FLOW_USER_ROLE r join FLOW_USERS u on u.用户ID = r.用户ID join FLOW_GROUPS g on g.机构ID = r.机构ID " +
                "where g.类型 = @type and u.状态 = '正常' order by u.INDEXORDER, u.用户ID", DbPara.New("type", groupType));
            if (groups == null || staff == null)
            {
                returnMessage = "1002";
                errMsg = "查询机构和人员失败";
                return roots;
            }
            Dictionary<string, GroupsAndStaffUser> byCode = new Dictionary<string, GroupsAndStaffUser>();
            Dictionary<string, GroupsAndStaffUser> byID = new Dictionary<string, GroupsAndStaffUser>();
            foreach (DataRow row in groups.Rows)
            {
                GroupsAndStaffUser group = new GroupsAndStaffUser { key = Convert.ToString(row["机构ID"]), title = Convert.ToString(row["名称"]) };
                byCode[Convert.ToString(row["编码"])] = group;
                byID[group.key] = group;
            }
            foreach (DataRow row in groups.Rows)
            {
                string code = Convert.ToString(row["编码"]);
                GroupsAndStaffUser group = byID[Convert.ToString(row["机构ID"])];
                GroupsAndStaffUser parent;
                if (code.Contains("-") && byCode.TryGetValue(code.Substring(0, code.LastIndexOf('-')), out parent))
                {
                    group.parentKey = parent.key;
                    group.parentTitle = parent.title;
                    parent.children.Add(group);
                }
                else
                {
                    roots.Add(group);
                }
            }
            foreach (DataRow row in staff.Rows)
            {
                GroupsAndStaffUser group;
                if (byID.TryGetValue(Convert.ToString(row["机构ID"]), out group))
                {
                    group.children.Add(new GroupsAndStaffUser { isLeaf = true, key = Convert.ToString(row["用户ID"]), title = Convert.ToString(row["名称"]), parentKey = group.key, parentTitle = group.title });
                }
            }
            return roots;
        }

        /// <summary>
        /// A case of the flow made by the user for the case centre (its number the one given, or the
        /// engine's), named and with the opinion given, handed on at once in the direction given to the
        /// undertakers: "activity/user" codes separated by commas, or user ids, which go to the flow's
        /// next activity. Its number, or "" when it can't be made or handed on (it is then deleted).
        /// </summary>
        public static string WFCreateNewCaseForCaseCenter(int direction, string flowName, string undertakeman, int userID, string caseName, string opinion, string caseNo)
        {
            return WFCreateNewCaseForCaseCenter(direction, flowName, userID, undertakeman, caseName, opinion, caseNo);
        }

        public static string WFCreateNewCaseForCaseCenter(int direction, string flowName, int userID, string undertakeman, string caseName, string opinion, string caseNo)
        {
            int flowId = GetFlowIDByName(flowName);
            if (flowId > 0 && userID <= 0)
            {
                // No creator named (041's leak reports, 058's hotline dispatches: "流程发起人id 非必填"): the first step's default undertaker creates it.
                int.TryParse((GetDefaultUndertakeman((int)GetFirstActiveIDByFlowID(flowId)) ?? new List<string>()).FirstOrDefault(), out userID);
            }
            if (flowId <= 0 || userID <= 0)
            {
                return "";
            }
            MwCaseStep step;
            try
            {
                step = MelveTec.EgovInterface.Runtime.WFCaseDrivers.CreateNewCase(userID, flowId, string.IsNullOrWhiteSpace(caseNo) ? null : caseNo, caseName, "正常", opinion ?? "");
            }
            catch (Exception)
            {
                return "";
            }
            if (step == null || string.IsNullOrEmpty(step.CaseNo))
            {
                return "";
            }
            string men = undertakeman ?? "";
            if (men != "" && !men.Contains("/"))
            {
                MelveTec.WorkFlowModel.Entity.MwFlowNode[] next = MelveTec.EgovInterface.FlowManage.GetNextActives(step.ActiveID);
                if (next == null || next.Length < 1)
                {
                    WFDeleteOneCase(step.CaseNo);
                    return "";
                }
                men = string.Join(",", men.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(u => next[0].ID + "/" + u.Trim()));
            }
            if (men != "" && !string.IsNullOrEmpty(WFCaseHandOver(step.ID, men, direction == 0 ? 1 : direction, opinion ?? "")))
            {
                WFDeleteOneCase(step.CaseNo);
                return "";
            }
            return step.CaseNo;
        }
    }
}
