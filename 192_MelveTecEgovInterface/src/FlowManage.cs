/*
 * Gives static lookups over flow definitions, flow nodes, role-based acceptors and flow IDs taken
 * from web requests. Most members cast the long ID to int and pass it to
 * SysObjects.ModelEntityObject or SysObjects.workflow. Where a lookup can find nothing, the
 * wrapper returns null, an empty string or 0 instead of dereferencing the missing entity. There is
 * no state of its own, so calls can be made in any order.
 */
namespace MelveTec.EgovInterface
{
    using ZalraVia.DbConfiguration;
    using ZalraVia.QuickDataBase;
    using MelveTec.Security;
    using MelveTec.WorkFlowDotNet;
    using MelveTec.WorkFlowDotNet.Entity;
    using MelveTec.WorkFlowModel;
    using MelveTec.WorkFlowModel.Entity;
    using System;
    using System.Collections;
    using System.Data;
    using System.Web;
    using System.Web.UI;

    public class FlowManage
    {
        public static bool CheckIsEndActivity(long ActivityID)
        {
            MwFlowNode flowNodeInfo = GetFlowNodeInfo(ActivityID);
            // True only when the node exists and its NodeType is 2. An unknown ActivityID gives
            // false rather than an exception.
            return ((flowNodeInfo != null) && (flowNodeInfo.NodeType == 2));
        }

        public static bool CheckIsFirstActivity(long ActivityID)
        {
            MwFlowNode flowNodeInfo = GetFlowNodeInfo(ActivityID);
            return ((flowNodeInfo != null) && (flowNodeInfo.NodeType == 1));
        }

        public static Hashtable GetActiveHashInFlow(long FlowID)
        {
            return SysObjects.ModelEntityObject.GetActivityIdNameHash(FlowID);
        }

        public static int[] GetActiveIDInFlow(long FlowID)
        {
            return SysObjects.ModelEntityObject.GetActivityIDInFlow((int) FlowID);
        }

        /// <summary>
        /// Each permission's GroupID is turned into a role code, and every user in that role is
        /// gathered as a string ID, with duplicates dropped. For example, roles {5,7} and {7,9}
        /// give ["5","7","9"]. The method returns null when the activity has no permissions. It
        /// returns an empty array when permissions exist but their roles have no users.
        /// </summary>
        public static string[] GetAcceptorsByActivityID(long ActivityID)
        {
            MwFlowRolePurview[] activityPermissions = SysObjects.ModelEntityObject.GetActivityPermissions((int) ActivityID);
            if ((activityPermissions != null) && (activityPermissions.Length > 0))
            {
                ArrayList list = new ArrayList();
                foreach (MwFlowRolePurview purview in activityPermissions)
                {
                    MemberUserCollection allUsersInRole = MemberQuery.GetAllUsersInRole(MemberQuery.GetRoleCodeByRoleID(purview.GroupID));
                    if ((allUsersInRole != null) && (allUsersInRole.Count > 0))
                    {
                        foreach (MemberUser user in allUsersInRole)
                        {
                            // ArrayList.Contains is a linear scan, so the de-duplication cost
                            // grows with the square of the user count.
                            if (!list.Contains(user.UserID.ToString()))
                            {
                                list.Add(user.UserID.ToString());
                            }
                        }
                    }
                }
                return (list.ToArray(typeof(string)) as string[]);
            }
            return null;
        }

        public static long GetFirstActiveIDByFlowID(long FlowID)
        {
            // The ID is narrowed to int, so FlowID must fit in int range.
            return SysObjects.ModelEntityObject.GetFlowStartActivity((int) FlowID);
        }

        public static MwFlowInfo GetFlowInfoByFlowID(long FlowID)
        {
            return SysObjects.ModelEntityObject.GetFlowInfo((int) FlowID);
        }

        public static string GetFlowNameByFlowID(long FlowID)
        {
            MwFlowInfo flowInfo = SysObjects.ModelEntityObject.GetFlowInfo((int) FlowID);
            if (flowInfo != null)
            {
                return flowInfo.Name;
            }
            return null;
        }

        public static string GetFlowCodeByFlowID(long FlowID)
        {
            MwFlowInfo flowInfo = SysObjects.ModelEntityObject.GetFlowInfo((int)FlowID);
            if (flowInfo != null)
            {
                return flowInfo.FlowCode;
            }
            return null;
        }

        public static string GetGeneralFlowType(long FlowId)
        {
            MwFlowInfo flowInfo = SysObjects.ModelEntityObject.GetFlowInfo((int) FlowId);
            if (flowInfo == null)
            {
                // A missing flow yields an empty string here, while the name and code lookups
                // above yield null.
                return "";
            }
            return flowInfo.InSystem;
        }

        public static int GetFirstEventCodeByActiveID(long ActivityID)
        {
            // Zero or negative IDs short-circuit to 0 without calling FunctionCodeLibCtrl.
            if (ActivityID > 0L)
            {
                return FunctionCodeLibCtrl.GetFirstEventCodeByActiveID(ActivityID);
            }
            return 0;
        }

        public static MwFlowNode GetFlowNodeInfo(long ActivityID)
        {
            return SysObjects.ModelEntityObject.GetActivityById((int) ActivityID);
        }

        public static MwFlowTempRNA GetFlowTempRNAInfo(long ActivityID)
        {
            return SysObjects.ModelEntityObject.GetFlowTempRNA((int) ActivityID);
        }

        public static System.Data.DataView GetFlowNameCodeCollection()
        {
            DataTable flowNameCodeCollection = SysObjects.ModelEntityObject.GetFlowNameCodeCollection();
            if (flowNameCodeCollection == null)
            {
                return null;
            }
            // The table's DefaultView is returned, so callers can sort or filter it without
            // copying the rows.
            return flowNameCodeCollection.DefaultView;
        }

        public static System.Data.DataView GetFlowNameIDCollection()
        {
            DataTable flowNameIDCollection = SysObjects.ModelEntityObject.GetFlowNameIDCollection();
            if (flowNameIDCollection != null)
            {
                return flowNameIDCollection.DefaultView;
            }
            return null;
        }

        /// <summary>
        /// This overload returns the whole DataSet for the given IDs, not a view, and applies no
        /// null check.
        /// </summary>
        public static DataSet GetFlowNameIDCollection(string[] FlowIDs)
        {
            return SysObjects.ModelEntityObject.GetFlowNameIDCollection(FlowIDs);
        }

        public static string[] GetFlowAllSystem()
        {
            return SysObjects.ModelEntityObject.GetAllFlowSystemType();
        }

        public static string[] GetFlowIDsByCode(string[] FlowCodes)
        {
            return SysObjects.ModelEntityObject.GetFlowIDsByCode(FlowCodes);
        }

        public static int GetFlowIDByCode(string FlowCode)
        {
            // Does the same lookup as GetValidFlowID(string, string), with only the code supplied.
            return SysObjects.workflow.FlowInfo_GetValidFlowID(FlowCode, "");
        }

        public static int GetFlowTotalTimeLimit(long FlowID)
        {
            MwFlowInfo flowInfo = SysObjects.ModelEntityObject.GetFlowInfo((int) FlowID);
            if (flowInfo != null)
            {
                // TimeLimit is cast to int, and a missing flow gives 0.
                return (int) flowInfo.TimeLimit;
            }
            return 0;
        }

        public static string GetNodeNameByActiveID(long ActivityID)
        {
            MwFlowNode flowNodeInfo = GetFlowNodeInfo(ActivityID);
            if (flowNodeInfo != null)
            {
                return flowNodeInfo.Name;
            }
            return null;
        }

        public static MwFlowNode[] GetNextActives(long ActivityID)
        {
            return SysObjects.ModelEntityObject.GetNextActivities((int) ActivityID);
        }

        public static string[] GetUserCanCreateCaseFlow(long UserID)
        {
            return SysObjects.workflow.GetUserCanCreateCaseFlow(UserID);
        }

        public static string[] GetUserCanDoFlowNode(long UserID)
        {
            return SysObjects.workflow.GetUserCanDoFlowNode(UserID);
        }

        public static void DeleteWorkFlow(long flowId)
        {
            IDataBaseHandler handler = DbConfigInfo.Instance.DataBaseContext.Handler;
            // The flow definition object is built on the configured database handler. This method
            // calls no cache refresh, so CacheBlock's flow caches can still hold the deleted flow.
            WorkflowModelObjects.CreateFlowDefinition(handler).DeleteOneFlow((int)flowId);
        }

        public static int GetValidFlowID(HttpRequest request)
        {
            string str = request.QueryString["FLOWCODE"];
            string str2 = request.QueryString["FLOWID"];
            // An ArgumentException is thrown only when both FLOWCODE and FLOWID are missing or
            // empty. One of the two is enough to continue.
            if (((str == null) || (str.Length == 0)) && ((str2 == null) || (str2.Length == 0)))
            {
                throw new ArgumentException(ResourceIn.NoFindFlowCodeInPage, "request");
            }
            int num = GetValidFlowID(str, str2);
            // A result of 0 means no valid version was found. The message shows the code in
            // brackets; when only FLOWID was given, the code is null and the brackets are empty,
            // as in "...[]".
            if (num == 0)
            {
                throw new DataException(ResourceIn.FlowNoValidVersion + "[" + str + "]");
            }
            return num;
        }

        public static int GetValidFlowID(string flowCode, string strFlowID)
        {
            return SysObjects.workflow.FlowInfo_GetValidFlowID(flowCode, strFlowID);
        }

        /// <summary>
        /// Each HandoverDirection member is compared by its underlying integer value. Any value
        /// that matches none of them falls back to the forward text.
        /// </summary>
        public static string ParseDirectName(int Direct)
        {
            if (Direct == Convert.ToInt32(HandoverDirection.HD_FORWARD))
            {
                return ResourceIn.HandoverDirectionForward;
            }
            if (Direct == Convert.ToInt32(HandoverDirection.HD_LOCAL))
            {
                return ResourceIn.HandoverDirectionLocal;
            }
            if (Direct == Convert.ToInt32(HandoverDirection.HD_BACK))
            {
                return ResourceIn.HandoverDirectionBack;
            }
            if (Direct == Convert.ToInt32(HandoverDirection.HD_ALLOCA))
            {
                return ResourceIn.HandoverDirectionAllocate;
            }
            if (Direct == Convert.ToInt32(HandoverDirection.HD_TOALLOCA))
            {
                return ResourceIn.HandoverDirectionBackToAllocate;
            }
            if (Direct == Convert.ToInt32(HandoverDirection.HD_MAKEBACK))
            {
                return ResourceIn.HandoverDirectionReturnToWin;
            }
            if (Direct == Convert.ToInt32(HandoverDirection.HD_DRAW))
            {
                return ResourceIn.HandoverDirectionDrawBack;
            }
            return ResourceIn.HandoverDirectionForward;
        }

        [Obsolete("本方法已经过时，请使用FunctionCodeLibCtrl.GetFunctionUrlWithParameter()方法")]
        public static string GetWorkFlowNodePage(Page page, SendWorkFlowPageParams paras)
        {
            // The page argument is not used; only paras decides the URL.
            return FunctionCodeLibCtrl.GetFunctionUrlWithParameter(paras);
        }
    }
}
