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

namespace CityWorkFlow.Module
{
    /// <summary>
    /// The members of the workflow helper that 302's case management calls (users' names, the data
    /// dictionary, the activities' names, case creation and hand-back for its case centre, the hand-over
    /// trees' filters); those that throw are not yet written.
    /// </summary>
    public partial class WorkFlowSupport
    {
        /// <summary>The user's name, "" for an unknown user.</summary>
        public static string GetUserNameByID(int userID)
        {
            MemberUser user = GetUserInfoByUserID(userID);
            return user == null ? "" : user.UserName;
        }
        /// <summary>The user (the security module's MemberQuery), null for an unknown user.</summary>
        public static MemberUser GetUserInfoByUserID(int userID)
        {
            return MemberQuery.GetUserInfo(userID);
        }
        public static DataTable WFFetchCaseProcedureTB(string caseNo) => throw new NotImplementedException("WorkFlowSupport.WFFetchCaseProcedureTB is not yet written");
        /// <summary>The children of a top node of SYSDATADICTIONARY (getDataDict).</summary>
        public static List<DataDict> GetSysDictionary(string pName)
        {
            return getDataDict(pName);
        }
        public static void FetchTreeNode(TreeNodeSerializable tnSer, Dictionary<string, bool> users) => throw new NotImplementedException("WorkFlowSupport.FetchTreeNode is not yet written");
        public static void FilterTreeNode(Dictionary<string, bool> users, TreeNodeSerializable treeNodeRtn) => throw new NotImplementedException("WorkFlowSupport.FilterTreeNode is not yet written");
        public static bool HasPerson(TreeNodeSerializable currentTsm) => throw new NotImplementedException("WorkFlowSupport.HasPerson is not yet written");
        public static string WFCaseHandBack2(int stepID, string opinion, out string lastNode, string backToNode) => throw new NotImplementedException("WorkFlowSupport.WFCaseHandBack2 is not yet written");
        /// <summary>The node name of an activity (FLOWNODE), "" when there is none.</summary>
        public static string GetFlowNodeInfoName(int activeID)
        {
            object name = DataBaseHelper.ExecuteScalar("select 节点名称 from FLOWNODE where 活动ID = @activeID", CityServer.Lawer.DbPara.New("activeID", activeID));
            return name == null || name == DBNull.Value ? "" : name.ToString();
        }
        public List<FlowCheckUser> CM_WMGetFlowUser(string guid, string arg1, bool arg2, out string errMsg, out string statusCode) => throw new NotImplementedException("WorkFlowSupport.CM_WMGetFlowUser is not yet written");
        public List<GroupsAndStaffUser> GetGroupsAndStaffUserTree(string type, out string errMsg, out string returnMessage) => throw new NotImplementedException("WorkFlowSupport.GetGroupsAndStaffUserTree is not yet written");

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
