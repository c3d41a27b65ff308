/*
 * Collects the workflow engine's plug-in and helper logic: WFInjection copies step, case and
 * handover data into argument objects and runs them through the dispatcher singleton under a
 * before or after censor type, returning its receipt. WFMembersAgent and WFModelAgent hand
 * membership, role, activity and flow lookups to query objects built from one shared
 * IDataBaseHandler; WFModelAgent uses the role path from WFMembersAgent to decide which flows and
 * nodes a user may create or handle. WFSuspendStep suspends a case inside a transaction: it sets
 * 历史标志 to 16 in LANDFLOWGLOB and FLOW_CASEINFO, saves a FLOW_DEPOIST row with state 1 and removes
 * the case from FLOWDOINGCASE. Resuming reverses these steps and moves the case's current steps
 * back into FLOWDOINGCASE. ResumeAllDueSuspendStep finds expired suspensions by database time, and
 * after suspending or resuming, the case and step caches are refreshed.
 */
using System;
using melvetec = MelveTec.WorkFlowCensorate;
using MelveTec.WorkFlowCensorate.Argument;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowDotNet.Entity;
using System.Collections;
using System.Globalization;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDAL;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelveTec.DataTblCtrlLayer;
using System.Data;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
using ZalraVia.QuickDataBase.Common;
using MelveTec.WorkFlowDotNet.Basic;
using ZalraVia.Commons.Lang;
using ZalraVia.Commons.BaseLogger;
using MelveTec.WorkFlowDotNet.Config;
using log4net.GIS;
using MelveTec.Priority;
using MelveTec.WorkFlowDotNet.Cache;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 工作流插件
    /// </summary>
    internal class WFInjection
    {

        /// <summary>
        /// Wraps the step ID and case number in an ArchiveArg and runs the Archive_Before censor
        /// type. The receipt comes back unchanged, so any decision in it is for the caller to act
        /// on.
        /// </summary>
        public melvetec.Receipt Archive_Before(long StepID0, string CaseNo)
        {
            ArchiveArg argment = new ArchiveArg();
            argment.StepID0 = StepID0;
            argment.CaseNo = CaseNo;
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.Archive_Before);
        }
        /// <summary>
        /// Same argument as Archive_Before, but dispatched as Archive_After; the method name says
        /// End, the censor type says After.
        /// </summary>
        public melvetec.Receipt Archive_End(long StepID0, string CaseNo)
        {
            ArchiveArg argment = new ArchiveArg();
            argment.StepID0 = StepID0;
            argment.CaseNo = CaseNo;
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.Archive_After);
        }

        /// <summary>
        /// Only FlowID, CaseNo, UndertakemanID and CaseName are copied into the CreateInstanceArg
        /// that is dispatched as CreateCase_Before.
        /// </summary>
        public melvetec.Receipt CreateCase_Before(int FlowID, string CaseNo,
            string CaseName, int UndertakemanID, string CaseStatus, string CaseOption, string UsingIP)
        {
            CreateInstanceArg argment = new CreateInstanceArg();
            argment.FlowID = FlowID;
            argment.CaseNo = CaseNo;
            argment.UndertakenManID = UndertakemanID;
            argment.CaseName = CaseName;
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.CreateCase_Before);
        }

        /// <summary>
        /// Builds the same CreateInstanceArg as CreateCase_Before and dispatches it as
        /// CreateCase_After.
        /// </summary>
        public melvetec.Receipt CreateCase_End(int FlowID, string CaseNo,
            string CaseName, int UndertakemanID, string CaseStatus, string CaseOption, string UsingIP)
        {
            CreateInstanceArg argment = new CreateInstanceArg();
            argment.FlowID = FlowID;
            argment.CaseNo = CaseNo;
            argment.UndertakenManID = UndertakemanID;
            argment.CaseName = CaseName;
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.CreateCase_After);
        }

        /// <summary>
        /// Shared by both handover hooks. HandDirect is converted to an int direction. Each accept
        /// code must look like "user/activity", for example "12/305", which sets HashAcceptor[305]
        /// = 12. A null or empty array leaves HashAcceptor as the new argument created it.
        /// </summary>
        private HandoverArg CreateHandoverArg(HandOverInfoStru handinfo,string[] AcceptManCode)
        {
            HandoverArg argment = new HandoverArg();
            argment.ActiveID = handinfo.ActiveID;
            argment.CaseNo = handinfo.CaseNo;
            argment.FlowID = handinfo.FlowID;
            argment.StepID0 = handinfo.ID0;
            argment.UndertakenManID = handinfo.UnderTakeMan;
            argment.HandoverDirection = Convert.ToInt32(handinfo.HandDirect);
            if ((AcceptManCode != null) && (AcceptManCode.Length > 0))
            {
                foreach (string acceptMan in AcceptManCode)
                {
                    // A code without '/' has no element [1] and throws on the next lines; a
                    // non-numeric part makes Convert.ToInt32 throw a FormatException.
                    string[] userAndActivity = acceptMan.Split(
                        new char[] {
					    '/'
				    });
                    int userId = Convert.ToInt32(userAndActivity[0], CultureInfo.CurrentCulture);
                    int activityId = Convert.ToInt32(userAndActivity[1], CultureInfo.CurrentCulture);
                    // Keyed by activity, so two codes for the same activity keep only the later
                    // user: "7/305" then "9/305" leaves 9.
                    argment.HashAcceptor[activityId] = userId;
                }
            }
            return argment;
        }

        /// <summary>
        /// Each ActivityAndUserPolymer is turned into text with ToString, so its ToString must give
        /// the "user/activity" form that CreateHandoverArg parses. A null array becomes an empty
        /// string array.
        /// </summary>
        public melvetec.Receipt Handover_Before(HandOverInfoStru handinfo,ActivityAndUserPolymer[] AcceptManCode)
        {
            ArrayList al = new ArrayList();
            if ((AcceptManCode != null) && (AcceptManCode.Length > 0))
            {
                foreach (ActivityAndUserPolymer acceptMan in AcceptManCode)
                {
                    al.Add( acceptMan.ToString());
                }
            }
            // ToArray(typeof(String)) builds a typed string[] from the ArrayList, so the as cast
            // gives an array, not null.
            HandoverArg argment = CreateHandoverArg(handinfo, al.ToArray(typeof(String)) as string[]);
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.Handover_Before);
        }

        /// <summary>
        /// Same conversion as Handover_Before, dispatched as Handover_After.
        /// </summary>
        public melvetec.Receipt Handover_End(HandOverInfoStru handinfo,ActivityAndUserPolymer[] AcceptManCode)
        {
            ArrayList al = new ArrayList();
            if ((AcceptManCode != null) && (AcceptManCode.Length > 0))
            {
                foreach (ActivityAndUserPolymer acceptMan in AcceptManCode)
                {
                    al.Add(acceptMan.ToString());
                }
            }
            HandoverArg argment = CreateHandoverArg(handinfo, al.ToArray(typeof(String)) as string[]);
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.Handover_After);
        }

        /// <summary>
        /// node is taken by ref, but only its current reference is copied into the argument and the
        /// variable is never reassigned here. The caller therefore sees changes only through the
        /// TreeNode object itself.
        /// </summary>
        public melvetec.Receipt QueryAccepter_Before(HandOverInfoStru handinfo, ref TreeNode node,
            bool bFilterChecked, int BackActiveID)
        {
            QueryAccepterArg argment = new QueryAccepterArg();
            argment.FlowID = handinfo.FlowID;
            argment.ActiveID = handinfo.ActiveID;
            argment.CaseNo = handinfo.CaseNo;
            argment.StepID0 = handinfo.ID0;
            argment.HandoverDirection = Convert.ToInt32(handinfo.HandDirect);
            argment.treeNode = node;
            argment.BackActiveID = BackActiveID;
            argment.bFilter = bFilterChecked;
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.QueryAccepter_Before);
        }

        /// <summary>
        /// Same argument as QueryAccepter_Before, dispatched as QueryAccepter_After.
        /// </summary>
        public melvetec.Receipt QueryAccepter_End(HandOverInfoStru handinfo, ref TreeNode node,
            bool bFilterChecked, int BackActiveID)
        {
            QueryAccepterArg argment = new QueryAccepterArg();
            argment.FlowID = handinfo.FlowID;
            argment.ActiveID = handinfo.ActiveID;
            argment.CaseNo = handinfo.CaseNo;
            argment.StepID0 = handinfo.ID0;
            argment.HandoverDirection = Convert.ToInt32(handinfo.HandDirect);
            argment.treeNode = node;
            argment.BackActiveID = BackActiveID;
            argment.bFilter = bFilterChecked;
            return melvetec.Dispatcher.Instance.Apply(argment, melvetec.CensorType.QueryAccepter_After);
        }
    }

    /// <summary>
    /// 工作流会话的Membership处理
    /// </summary>
    internal class WFMembersAgent
    {
        /// <summary>
        /// Built once per agent from the handler given to the constructor; every lookup below goes
        /// through it.
        /// </summary>
        private MelveTec.Membership.IMembershipQuery m_MembershipQuery;
        public WFMembersAgent(IDataBaseHandler handler)
        {
            m_MembershipQuery = new MelveTec.Membership.MembershipContext().CreateMembershipQuery(handler);
        }



        /// <summary>
        /// Fills RootNode in place and returns the same instance, so the call can be chained.
        /// </summary>
        public TreeNode FillOneRoleTree(TreeNode RootNode, string RoleCode, MelveTec.Membership.RoleTreeOption option)
        {
            m_MembershipQuery.FillOneRoleTree(RootNode, RoleCode, option);
            return RootNode;
        }

        /// <summary>
        /// 获取角色下的所有用户
        /// </summary>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public MelveTec.Membership.UserInfoPack[] GetAllUsersInRole(string RoleCode)
        {
            return m_MembershipQuery.GetAllUsersInRole(RoleCode);
        }


        public string GetRoleCodeByRoleID(int RoleID)
        {
            return m_MembershipQuery.GetRoleCodeByRoleID(RoleID);
        }


        public string GetRoleNameByRoleCode(string RoleCode)
        {
            return m_MembershipQuery.GetRoleNameByRoleCode(RoleCode);
        }


        public string GetUserNameByUserID(int UserID)
        {
            return m_MembershipQuery.GetUserNameByID(UserID);
        }

        /// <summary>
        /// The int IDs are converted to strings with ArrayHelper before the batch name lookup.
        /// </summary>
        public string[] GetUserNameByUserID(int[] UserIDs)
        {
            return m_MembershipQuery.GetUserNamesByIDs(ArrayHelper.IntArrayToStringArray(UserIDs));
        }


        /// <summary>
        /// Returns role IDs as strings; WFModelAgent turns them back into ints before its
        /// permission queries.
        /// </summary>
        public string[] GetUserRoleIDsPath(int UserID)
        {
            return m_MembershipQuery.GetUserRoleIDsPath(UserID);
        }
        /// <summary>
        /// 获取用户的岗位
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string[] GetUserRoles(int UserID)
        {
            // Calls the same query as GetUserRoles_Dept; only the GROUPUSER_TYPE passed in
            // differs.
            return m_MembershipQuery.GetUserRoles(UserID, MelveTec.Membership.GROUPUSER_TYPE.ROLE);
        }
        /// <summary>
        /// 获取用户的单位
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string[] GetUserRoles_Dept(int UserID)
        {
            return m_MembershipQuery.GetUserRoles(UserID, MelveTec.Membership.GROUPUSER_TYPE.DEPT);
        }


        /// <summary>
        /// 依次返回存在于各个角色编码的人的公共集合中的人
        /// </summary>
        /// <param name="RoleCodeA"></param>
        /// <param name="RoleCodeB"></param>
        /// <returns></returns>
        public MelveTec.Membership.UserInfoPack[] GetUsersInRoleIntersection(string RoleCodeA, string RoleCodeB)
        {
            return m_MembershipQuery.GetUsersInRoleIntersection(RoleCodeA, RoleCodeB);
        }

        /// <summary>
        /// 检查用户是否在某角色下
        /// </summary>
        /// <param name="UserID"></param>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        public bool IsUserInRole(int UserID, string RoleCode)
        {
            return m_MembershipQuery.IsUserInRole(UserID, RoleCode);
        }

        /// <summary>
        /// Read from static AuthConfig rather than from the membership query, so the value does not
        /// depend on the handler.
        /// </summary>
        public int DepartmentDeep
        {
            get { 
                return  MelveTec.Membership.Config.AuthConfig.DepartmentDeep;
            }
        }
    }

    /// <summary>
    /// 工作流插件
    /// </summary>
    public class WFModelAgent
    {
        /// <summary>
        /// Every lookup creates a new model object from this handler on each call; this class keeps
        /// no results between calls.
        /// </summary>
        private IDataBaseHandler m_handler;
        public WFModelAgent(IDataBaseHandler handler) { m_handler = handler; }

        /// <summary>
        /// 按ID获取活动实体
        /// </summary>
        /// <param name="ActivityID">活动ID</param>
        /// <returns></returns>
        public MwFlowNode GetActivityById(long ActivityID)
        {
            // The long ID is cast to int, so activity IDs must fit in the int range.
            return WorkflowModelObjects.CreateFlowActivity(m_handler).GetActivityById((int)ActivityID);
        }
        /// <summary>
        /// Returns null when no activity matches instead of throwing.
        /// </summary>
        public string GetActivityNameByID(long ActiveID)
        {
            MwFlowNode node = WorkflowModelObjects.CreateFlowActivity(m_handler).GetActivityById((int)ActiveID);
            if (node != null)
            {
                return node.Name;
            }
            return null;
        }

        public MwFlowInfo GetFlowEntityByID(long FlowID)
        {
            return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetFlowById((int)FlowID);
        }
        /// <summary>
        /// Returns null when no flow definition matches.
        /// </summary>
        public string GetFlowNameByFlowID(long FlowID)
        {
            MwFlowInfo flow = WorkflowModelObjects.CreateFlowDefinition(m_handler).GetFlowById((int)FlowID);
            if (flow != null)
            {
                return flow.Name;
            }
            return null;
        }
        /// <summary>
        /// 根据活动ID填充节点ID
        /// </summary>
        public int GetNodeIDByActivityID(long ActivityID)
        {
            return WorkflowModelObjects.CreateFlowActivity(m_handler).GetNodeIDByActivityID((int)ActivityID);
        }

        /// <summary>
        /// The user's role ID path from WFMembersAgent is converted to ints and passed to the
        /// permission query, which returns the flows the user may create cases in.
        /// </summary>
        public string[] GetUserCanCreateCaseFlow(long UserID)
        {
            WFMembersAgent memAgent = new WFMembersAgent(m_handler);
            string[] roles = memAgent.GetUserRoleIDsPath(Convert.ToInt32(UserID));
            return WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetUserCanCreateCaseFlow(ArrayHelper.StringArrayToIntArray(roles));
        }
        /// <summary>
        /// 根据ID，返回用户可以进行的办件
        /// </summary>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public string[] GetUserCanDoFlowNode(long UserID)
        {
            WFMembersAgent memAgent = new WFMembersAgent(m_handler);
            string[] roles = memAgent.GetUserRoleIDsPath(Convert.ToInt32(UserID));
            // FillFieldToArray collects the 活动ID field from each permission row into a string
            // array.
            return ZalraVia.Commons.Lang.ArrayHelper.FillFieldToArray(WorkflowModelObjects.CreateFlowActivityPermission(m_handler).GetUserCanDoFlowNode(ArrayHelper.StringArrayToIntArray(roles)), "活动ID");
        }
    }

    /// <summary>
    /// 工作流会话的挂起逻辑处理
    /// </summary>
    internal class WFSuspendStep
    {
        /// <summary>
        /// Used to read the doing-table and step records that suspend and resume start from.
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        private IDataBaseHandler m_handler;
        public WFSuspendStep(IDataBaseHandler handler)
        {
            m_handler = handler;
            m_CoreDataDAO = new CoreDataDAO(m_handler);
        }


        /// <summary>
        /// Builds a FLOW_DEPOIST with only ChenDianID set and lets the DAO fetch the matching row;
        /// UnDoSuspendCaseStep treats a null result as not found.
        /// </summary>
        internal FLOW_DEPOIST GetEntityById(long SuspendID)
        {
            FLOW_DEPOIST fInfo = new FLOW_DEPOIST();
            fInfo.ChenDianID = Convert.ToInt32(SuspendID);
            DAO4FLOW_DEPOIST dao = new DAO4FLOW_DEPOIST(fInfo, m_handler);
            return dao.GetOne();
        }

        /// <summary>
        /// Looks for the LANDFLOWGLOB row of the case with LiShiBiaoZhi 16 and XianZhuangBiaoZhi 1,
        /// then reads the state-1 deposit record of that step. Returns null when either lookup
        /// fails.
        /// </summary>
        public MwCaseDeposit GetSuspendInfo(string CaseNo)
        {
            LANDFLOWGLOB info = new LANDFLOWGLOB();
            info.AnJianBianHao = CaseNo;
            info.LiShiBiaoZhi = 16;
            info.XianZhuangBiaoZhi = 1;
            LANDFLOWGLOB stepRecord = new DAO4LANDFLOWGLOB(info, m_handler).GetOne();
            if (stepRecord != null)
            {
                return GetSuspendInfo(Convert.ToInt64(stepRecord.ID0),1);
            }
            return null;
        }

        /// <summary>
        /// A negative StepID0 returns null without a query. A SuspendState other than 0 or 1 is
        /// treated as 1; for example, 5 searches for state 1.
        /// </summary>
        public MwCaseDeposit GetSuspendInfo(long StepID0, int SuspendState)
        {
            if (StepID0 >= 0)
            {
                FLOW_DEPOIST fInfo = new FLOW_DEPOIST();
                fInfo.AnJianJiLu = Convert.ToInt32(StepID0);
                if (SuspendState == 1 || SuspendState == 0)
                {
                    fInfo.ChenDianZhuangTai = SuspendState;
                }
                else
                {
                    fInfo.ChenDianZhuangTai = 1;
                }
                FLOW_DEPOIST SuspendRecord = new DAO4FLOW_DEPOIST(fInfo, m_handler).GetOne();
                if (SuspendRecord != null)
                {
                    return new MwCaseDeposit(SuspendRecord);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the database clock so it matches the 沉淀时间 that SuspendCaseStep stores from
        /// GetDbDateTime. It selects rows with state 1 and 是否永久沉淀 = 0 whose elapsed time exceeds
        /// 沉淀天数.
        /// </summary>
        public void ResumeAllDueSuspendStep()
        {
            DateTime dtNow = DbContexMgr.GetDbDateTime(m_handler);
            string sql = @"Select 沉淀ID,案件记录 From FLOW_DEPOIST where 沉淀状态 = 1 AND 是否永久沉淀=0  AND ? - 沉淀时间  > 沉淀天数";

            ParameterizedSQL parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,dtNow);
            DataSet ds = m_handler.ExecuteQuery(parameterizedParam.SQL, parameterizedParam.Parameters);
            // Only the first table of the result is read; an empty result does nothing.
            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow row in ds.Tables[0].Rows)
                {
                    LANDFLOWGLOB entity = new LANDFLOWGLOB();
                    entity.ID0 = Convert.ToInt32(row["案件记录"]);
                    DAO4LANDFLOWGLOB dao = new DAO4LANDFLOWGLOB(entity, m_handler);
                    // When the step's 流程ID is 0, only the deposit row's state is reset, without
                    // touching history flags or the doing table. Otherwise the full resume runs.
                    if (Convert.ToInt32(dao.GetOneField("流程ID"),CultureInfo.CurrentCulture) == 0)
                    {
                        sql = "update FLOW_DEPOIST set 沉淀状态 = 0  where 沉淀ID = ?";
                        parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,row["沉淀ID"]);
                        // This update runs without a transaction scope, and rows are handled one
                        // by one. An exception on one row stops the loop and leaves earlier rows
                        // already changed.
                        m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters);
                    }
                    else
                    {
                        long StepID0 = Convert.ToInt64(row["案件记录"]);
                        ResumeSuspendedStep(StepID0);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the 沉淀ID of the state-1 deposit for this step. Returns false when there is none;
        /// otherwise it runs the full undo and returns true, and exceptions from the undo
        /// propagate.
        /// </summary>
        public bool ResumeSuspendedStep(long StepID0)
        {
            FLOW_DEPOIST fInfo = new FLOW_DEPOIST();
            fInfo.AnJianJiLu = Convert.ToInt32(StepID0);
            fInfo.ChenDianZhuangTai = 1;
            object obj = new DAO4FLOW_DEPOIST(fInfo, m_handler).GetOneField("沉淀ID");
            if (obj != null && obj != DBNull.Value)
            {
                long SuspendID = Convert.ToInt64(obj, CultureInfo.CurrentCulture);
                UnDoSuspendCaseStep(SuspendID);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The step must still be in the doing table, otherwise an ApplicationException is thrown
        /// before anything is written. All writes and both cache refreshes run inside one scope,
        /// and Complete is the last call, so an exception on the way leaves the scope uncompleted.
        /// </summary>
        internal void SuspendCaseStep(MwCaseDeposit fInfo)
        {
            string error = "";
            FLOWDOINGCASE stepRecord = m_CoreDataDAO.GetRecordFromTableDoing(fInfo.CaseRcd);
            if (stepRecord == null)
            {
                error = "在办箱中没有找到此条记录";
                throw new ApplicationException(error);
            }
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                // Filters by case number only, so every LANDFLOWGLOB row of the case gets 16, not
                // just the suspended step.
                string sql = "  UPDATE LANDFLOWGLOB SET 历史标志=16 WHERE 案件编号=? ";
                ParameterizedSQL parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,stepRecord.AnJianBianHao);
                m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters);

                sql = "  UPDATE FLOW_CASEINFO SET 历史标志=16 WHERE 案件编号=? ";
                parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,stepRecord.AnJianBianHao);
                m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters);

                FLOW_DEPOIST fEntity = new FLOW_DEPOIST();
                fEntity.BeiZhu = fInfo.sRemark;
                fEntity.ChenDianRen = fInfo.DepositManID;
                // The stored time comes from the database clock; the DepositTime set by the caller
                // is not used here.
                fEntity.ChenDianShiJian = DbContexMgr.GetDbDateTime(m_handler);
                fEntity.ChenDianTianShu = fInfo.DepositDayNum;
                fEntity.ChenDianYiJian = fInfo.DepositOpinion;
                // Links the deposit to the ID0 of the doing-table record found above;
                // GetSuspendInfo and ResumeSuspendedStep later search by this value.
                fEntity.AnJianJiLu = Convert.ToInt32(stepRecord.ID0);
                fEntity.ChenDianZhuangTai = 1;             
                fEntity.ShiFouYongJiuChenDian = fInfo.IsDepositForever ? 1 : 0;

                new DAO4FLOW_DEPOIST(fEntity, m_handler).Save();
                // Removes every doing-table row of the case, which is why resuming must rebuild
                // them from LANDFLOWGLOB.
                sql = "DELETE FROM FLOWDOINGCASE WHERE 案件编号=?";
                parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,stepRecord.AnJianBianHao);
                m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters);
                WorkflowCachePool.CaseEntityCache.RefreshOneItemInfo(stepRecord.AnJianBianHao);
                WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(stepRecord.AnJianBianHao);
                scope.Complete();
            }
        }

        /// <summary>
        /// StepID0 and SuspendManID must be positive. A timed suspension needs SuspendDays &gt; 0:
        /// (10, 3, false, 0) throws, while (10, 3, true, 0) goes ahead and leaves DepositDayNum
        /// unset. It returns true whenever it does not throw.
        /// </summary>
        public bool SuspendCaseStep(long StepID0, int SuspendManID, bool IsForever
            , int SuspendDays, string Opinion)
        {
            if (StepID0 <= 0 || SuspendManID <= 0)
            {
                throw new ArgumentException("Argument 'CaseID0' or 'DepositManID' Error!");
            }
            if (IsForever == false && SuspendDays <= 0)
            {
                throw new ArgumentException("Argument 'DepositDays' Error!");
            }
            MwCaseDeposit fInfo = new MwCaseDeposit(null);
            fInfo.CaseRcd = StepID0;
            fInfo.DepositManID = SuspendManID;
            fInfo.DepositOpinion = Opinion;
            fInfo.DepositTime = DateTime.Now;
            fInfo.sRemark = "";
            if (IsForever)
            {
                fInfo.IsDepositForever = true;
            }
            else
            {
                fInfo.DepositDayNum = SuspendDays;
            }
            SuspendCaseStep(fInfo);
            return true;
        }


        /// <summary>
        /// Loads the deposit by ID and then the step it points to; either one missing throws before
        /// the transaction starts. Inside the scope it clears 历史标志 in both tables, rebuilds
        /// doing-table rows and sets the deposit state to 0.
        /// </summary>
        internal void UnDoSuspendCaseStep(long SuspendID)
        {
            string error = "";
            FLOW_DEPOIST fEntity = GetEntityById(SuspendID);
            if (fEntity == null)
            {
                error = "没有找到此条记录";
                throw new ApplicationException(error);
            }
            int StepRcd = fEntity.AnJianJiLu;
            LANDFLOWGLOB stepRecord = m_CoreDataDAO.GetRecordFromTableStep(StepRcd);
            if (stepRecord == null)
            {
                error = "在案件库中没有找到此条记录";
                throw new ApplicationException(error);
            }
            using (DbTransactionScope scope = new DbTransactionScope(m_handler))
            {
                string sql = "UPDATE LANDFLOWGLOB SET 历史标志=0 WHERE 案件编号=? ";
                ParameterizedSQL parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,stepRecord.AnJianBianHao);
                m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters);

                sql = "  UPDATE FLOW_CASEINFO SET 历史标志=0 WHERE 案件编号=? ";
                parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,stepRecord.AnJianBianHao);
                m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters); 

                // Only steps with 现状标志 = 1 go back into the doing table. Each match gets its own
                // TranOneCaseStepToFlowDoingCase call, so a case with two current steps gets two
                // doing rows.
                sql = "SELECT ID0 FROM LANDFLOWGLOB WHERE 现状标志=1 AND 案件编号=? ";
                parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,stepRecord.AnJianBianHao);
                DataSet ds = m_handler.ExecuteQuery(parameterizedParam.SQL, parameterizedParam.Parameters);
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    string val = ds.Tables[0].Rows[j][0].ToString();
                    new MetaLogic(m_handler).TranOneCaseStepToFlowDoingCase(Convert.ToInt32(val));
                }

                sql = "UPDATE FLOW_DEPOIST SET 沉淀状态=0 WHERE 沉淀ID=?";
                parameterizedParam = m_handler.DbAdapter.AdaptSQLAnonymousParams(sql,SuspendID);
                m_handler.ExecuteNonQuery(parameterizedParam.SQL, parameterizedParam.Parameters);
                scope.Complete();
            }
            // Unlike SuspendCaseStep, the caches are refreshed only after the scope has completed
            // and been disposed.
            WorkflowCachePool.CaseEntityCache.RefreshOneItemInfo(stepRecord.AnJianBianHao);
            WorkflowCachePool.StepEntityCache.RefreshAllStepInOneCase(stepRecord.AnJianBianHao);
        }
    }
}
