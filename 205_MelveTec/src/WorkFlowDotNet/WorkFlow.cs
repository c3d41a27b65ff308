/*
 * Exposes the workflow engine to outside callers as one object whose public methods mostly forward
 * to a helper for one area: case driving, meetings and joint handling, entrusts, batches,
 * supervision, suspension, modification and step queries. The constructor builds those helpers
 * once from the database handler or the factory and stores them in fields that are not reassigned
 * afterwards. Some calls instead create a short-lived helper from the stored handler, reach an
 * object exposed by the factory, or call the static CaseViewDoingCtrl. A few methods add their own
 * logic: an empty-input check, a loop over users, a day conversion and fixed true results.
 * Deriving from MarshalByRefObject lets callers in another application domain work through a
 * proxy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowDotNet.Implement;
using MelveTec.WorkFlowDotNet.Utility;
using MelveTec.WorkFlowModel;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 工作流系统的面向WEB服务的设施实体，外界程序通过调用此主类来使用工作流服务.
    /// 此类实际来说是一个大的门面。
    /// </summary>
    [Serializable]
    public class WorkFlow : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// 案件批量处理对象
        /// </summary>
        private CaseBatchDeal       m_CaseBatchDeal;
        /// <summary>
        /// 案件会议控制类对象
        /// </summary>
        private CaseMeetingCtrl     m_CaseMeetingCtrl;
        /// <summary>
        /// 案件监控对象
        /// </summary>
        private CaseMonitorBase     m_CaseMonitorBase;
        /// <summary>
        /// 案件执行线实体类
        /// </summary>
        private CaseRunImpl         m_CaseRunImpl;
        /// <summary>
        /// 案件督办类
        /// </summary>
        private CaseSuperviseClass  m_CaseSuperviseClass;
        /// <summary>
        /// 数据库操作对象
        /// </summary>
        private CoreDataDAO m_CoreDataDAO;
        /// <summary>
        /// 案件委托类
        /// </summary>
        private EntrustCtrl         m_EntrustCtrl;
        /// <summary>
        /// 工作流工厂类
        /// </summary>
        private WorkflowFactory m_Factory;
        /// <summary>
        /// 实体数据接口类
        /// </summary>
        private IDataBaseHandler m_handler;
        /// <summary>
        /// 会办实体类
        /// </summary>
        private JointMeetingCtrl    m_JointMeetingCtrl;
        /// <summary>
        /// 业务逻辑类
        /// </summary>
        private MetaLogic m_MetaLogic;
        /// <summary>
        /// 修正实体类
        /// </summary>
        private ModifyCtrl          m_ModifyCtrl;
        /// <summary>
        /// 案件核心驱动对象
        /// </summary>
        private WFDrivers           m_WFDrivers;
        /// <summary>
        /// 汇交
        /// </summary>
        private WFHandOverChecking  m_WFHandOverChecking;
        /// <summary>
        /// 挂起
        /// </summary>
        private WFSuspendStep       m_WFSuspendStep;

        /// <summary>
        /// 构造函数，由于其他构造函数无法被调用，因此改为internal。
        /// 这样其它依赖程序集也无法创建1个WorkFlow的实例了。
        /// </summary>
        /// <param name="handler"></param>
        /// <param name="wfFactory"></param>
        internal WorkFlow(IDataBaseHandler handler, WorkflowFactory wfFactory)
        {
            // The handler is stored because several methods build a fresh helper from it on each
            // call (WorkflowTimer, WFModelAgent, WorkflowUpgrade and the flow definition) instead
            // of keeping one in a field.
            m_handler = handler;

            // The factory is kept beyond construction because hand-over, smart hand-over and
            // work-day calls read its WFHandOverDotNetObject, SmartHandOverObject and
            // WorkDayObject properties at call time rather than at construction.
            m_Factory = wfFactory;
            // Most helpers here receive the same handler, so they all work against the one
            // database connection the caller supplied; JointMeetingCtrl, CaseMonitorBase and
            // ModifyCtrl are given the factory instead.
            m_WFSuspendStep = new WFSuspendStep(m_handler);
            m_WFHandOverChecking = new WFHandOverChecking(m_handler);
            m_CaseMeetingCtrl = new CaseMeetingCtrl(m_handler);
            m_JointMeetingCtrl = new JointMeetingCtrl(wfFactory);
            // The driver is not constructed here but taken from the factory's property, so
            // accepting, drawing back, creating, archiving, hiding and state changes all go
            // through the object the factory holds.
            m_WFDrivers = m_Factory.WFDriversObject;
            m_CaseRunImpl = new CaseRunImpl(m_handler);
            m_EntrustCtrl = new EntrustCtrl(m_handler);
            m_CaseSuperviseClass = new CaseSuperviseClass(m_handler);
            m_CaseMonitorBase = new CaseMonitorBase(m_handler, wfFactory);
            m_CaseBatchDeal = new CaseBatchDeal(m_handler);
            m_CoreDataDAO = new CoreDataDAO(m_handler);
            m_MetaLogic = new MetaLogic(m_handler);
            m_ModifyCtrl = new ModifyCtrl(wfFactory);
        }  

        #region 办理案件细节

        /// <summary>
        /// 接收本活动的某1案件。
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <param name="CaseNo"></param>
        /// <param name="ManCode"></param>
        /// <returns></returns>
        public string AcceptCase(long ActiveID, string CaseNo, long ManCode)
        {
            // The driver's string result is returned unchanged; nothing here checks whether
            // ManCode may take this activity.
            return m_WFDrivers.AcceptCaseStep(ActiveID, CaseNo, ManCode);
        }
        /// <summary>
        /// 检查这个案件节点是否可驳回
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CanDrawBackCaseStep(Int64 StepID0)
        {
            // Only answers the question through MetaLogic; the draw-back itself is done by
            // CaseDrawBack through WFDrivers, a separate call, so nothing here ties a positive
            // answer to a later move.
            return m_MetaLogic.CanDrawBackCaseStep(StepID0);
        }
        /// <summary>
        /// 检查这个案件节点是否可驳回指定的节点
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="TargetStepId"></param>
        /// <returns></returns>
        public bool CanDrawBackCaseStep(Int64 StepID0,Int64 TargetStepId)
        {
           // Same split as the one-argument overload: MetaLogic judges whether StepID0 may be sent
           // back to TargetStepId, while the move is done elsewhere.
           return m_MetaLogic.CanDrawBackCaseStep(StepID0,TargetStepId);
        }
        /// <summary>
        /// 提交一个批处理的成员。允许一次调用增加多行
        /// </summary>
        /// <param name="MainId0"></param>
        /// <param name="BindID0s"></param>
        /// <returns></returns>
        public int CaseArrayBind(int MainId0, int[] BindID0s)
        {
            // All ids in BindID0s are handed over in one call to join the batch headed by MainId0,
            // and the helper's count or status is returned as is.
            return m_CaseBatchDeal.BindCase(MainId0, BindID0s);
        }
        /// <summary>
        /// 解散整个批处理
        /// </summary>
        /// <param name="MainId0"></param>
        /// <returns></returns>
        public int CaseArrayDisBatch(int MainId0)
        {
            // Dissolves the batch headed by MainId0 as a whole, as opposed to CaseArrayRemove,
            // which takes out only the listed members.
            return m_CaseBatchDeal.DisBatch(MainId0);
        }
        public int CaseArrayRemove(int MainID0, int[] RemoveID0s)
        {
            // Takes only the ids in RemoveID0s out of batch MainID0; the rest of the batch stays
            // bound.
            return m_CaseBatchDeal.RemoveRecFromBatch(MainID0, RemoveID0s);
        }
        /// <summary>
        /// 驳回当前节点的上一个节点的案件.
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns>返回驳回操作成功的话，返回被驳回节点的ID，否则返回空</returns>
        public string CaseDrawBack(long StepID0)
        {
            // Passes the step straight to the driver, which picks the previous node itself; per
            // the summary an empty result means the draw-back failed.
            return m_WFDrivers.DrawBackCaseStep(StepID0);
        }
        /// <summary>
        /// 将案件驳回到指定节点。
        /// </summary>
        /// <param name="StepID0"></param>
        /// <param name="TargetStepId"></param>
        /// <returns>返回进行驳回后所产生的新节点的ID，如果失败则返回空</returns>
        public string CaseDrawBack(long StepID0,long TargetStepId)
        {
            // The driver decides whether TargetStepId is reachable; use CanDrawBackCaseStep with
            // the same pair to ask first.
            return m_WFDrivers.DrawBackCaseStep(StepID0, TargetStepId);
        }
        #endregion 办理案件细节

        #region 案件会议工作
        /// <summary>
        /// 检查当前人是否可以完成会议
        /// </summary>
        public Hashtable CaseMeeting_CheckCaseActiveHadMeeting(string CaseNo, long ActiveID)
        {
            // The Hashtable comes back exactly as the meeting control builds it; no keys are added
            // or checked here.
            return m_CaseMeetingCtrl.CheckCaseActiveHadMeeting(CaseNo, ActiveID);
        }
        /// <summary>
        /// 检查一个追踪节点是否已存在了案件会议
        /// </summary>
        /// <param name="StepID"></param>
        /// <returns></returns>
        public int CaseMeeting_CheckeStepHadMeeting(Int64 StepID)
        {
            // Returns the meeting control's integer answer for StepID unchanged.
            return m_CaseMeetingCtrl.CheckeStepHadMeeting(StepID);
        }
        /// <summary>
        /// 检查某个会议是否存在
        /// </summary>
        /// <param name="MeetingID0"></param>
        /// <returns></returns>
        public bool CaseMeeting_CheckIsMeetingExist(Int64 MeetingID0)
        {
            return m_CaseMeetingCtrl.CheckIsMeetingExist(MeetingID0);
        }
        /// <summary>
        /// 检查当前人是否具有完成这个会议的权力
        /// </summary>
        public bool CaseMeeting_CheckIsUserChargeMeeting(long MeetingID0, long UserID)
        {
            return m_CaseMeetingCtrl.CheckIsUserChargeMeeting(MeetingID0, UserID);
        }
        /// <summary>
        /// 检查当前会议是否是可完成的
        /// </summary>
        public bool CaseMeeting_CheckMeetingCanFinish(Int64 MeetingID0)
        {
            return m_CaseMeetingCtrl.CheckMeetingCanFinish(MeetingID0);
        }
        /// <summary>
        /// 检查目前的人是否能参加这个会议
        /// </summary>
        public bool CaseMeeting_CheckUserCanJoinMeeting(long MeetingID0, long UserID)
        {
            return m_CaseMeetingCtrl.CheckUserCanJoinMeeting(MeetingID0, UserID);
        }
        /// <summary>
        /// 对会议做出结论
        /// </summary>
        public string CaseMeeting_FinishMeeting(long ID0, long ChargeManID, int nResult, string ResultOpinion)
        {
            // nResult and ResultOpinion are recorded as the meeting's conclusion by ChargeManID;
            // use CaseMeeting_CheckIsUserChargeMeeting and CaseMeeting_CheckMeetingCanFinish to
            // ask beforehand, as this method does not.
            return m_CaseMeetingCtrl.FinishMeeting(ID0, ChargeManID, nResult, ResultOpinion);
        }
        public string[] CaseMeeting_GetAllMeetingCaseList(long userid)
        {
            return m_CaseMeetingCtrl.GetAllMeetingCaseList(userid);
        }
        public MeetingOpinion[] CaseMeeting_GetAllMeetingDetailOpinion(Int64 StepID0)
        {
            return m_CaseMeetingCtrl.GetAllMeetingDetailOpinion(StepID0);
        }
        /// <summary>
        /// 获取会议明细关于个人意见
        /// </summary>
        public MeetingOpinion CaseMeeting_GetMeetingDetailOpinion(long StepID0, long UserID)
        {
            return m_CaseMeetingCtrl.GetMeetingDetailOpinion(StepID0, UserID);
        }
        /// <summary>
        /// 获取会议与会单位会员
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public string[] CaseMeeting_GetMeetingMember(Int64 ActiveID)
        {
            return m_CaseMeetingCtrl.GetMeetingMember(ActiveID);
        }
        /// <summary>
        /// 获取一个会议的最后意见
        /// </summary>
        public MeetingOpinion CaseMeeting_GetMeetingOpinion(Int64 ID0)
        {
            return m_CaseMeetingCtrl.GetMeetingOpinion(ID0);
        }
        /// <summary>
        /// 获取一个会议是否已完成
        /// </summary>
        public bool CaseMeeting_IsMeetingFinish(Int64 ID0)
        {
            return m_CaseMeetingCtrl.IsMeetingFinish(ID0);
        }
        /// <summary>
        /// 提交一个会议的意见单
        /// </summary>
        public string CaseMeeting_SubmitOpinion(long StepID0, long UserID, int Opinion, string OpinionEx)
        {
            // Opinion is an integer code and OpinionEx its free text; both go to the meeting
            // control untouched.
            return m_CaseMeetingCtrl.SubmitOpinion(StepID0, UserID, Opinion, OpinionEx);
        }
        /// <summary>
        /// 生成案件会议
        /// </summary>
        public string CaseMeeting_SubmitToMeeting(long stepID0, long SubmitUserID)
        {
            // Creates the meeting for stepID0 on behalf of SubmitUserID;
            // CaseMeeting_CheckeStepHadMeeting can tell whether the step already has one.
            return m_CaseMeetingCtrl.SubmitToMeeting(stepID0, SubmitUserID);
        }
        #endregion 案件会议工作

        #region 办事案件工时计算器
        /// <summary>
        /// 设置正在办理的案件流程实例状态（如挂起，阅批等）
        /// </summary>
        public int ChangeCaseState(Int64 StepID0, string CaseState)
        {
            // CaseState is passed as a raw string; no check against known states is made here.
            return m_WFDrivers.ChangeCaseStepState(StepID0, CaseState);
        }

        #endregion 办事案件工时计算器

        #region 工作流汇交节点情况
        /// <summary>
        /// 检查是否有多个工作流实例汇交
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public string checkMulHandOver(string CaseNo, long ActiveID)
        {
            // Returns the hand-over checker's string unchanged for the given case and activity.
            return m_WFHandOverChecking.checkMulHandOver(CaseNo, ActiveID);
        }
        /// <summary>
        /// 检查该节点是否完成
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckThisCaseFinish(Int64 StepID0)
        {
            // Asks the hand-over checker whether this step has finished, despite the method's
            // case-oriented name.
            return m_WFHandOverChecking.CheckThisStepFinish(StepID0);
        }
        /// <summary>
        /// 是否是某个汇交节点前的最后1个节点
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckThisStepHand(int StepID0)
        {
            // Takes an int step id while most other step methods take Int64, so callers holding a
            // long id must narrow it.
            return m_WFHandOverChecking.CheckThisStepHand(StepID0);
        }
        #endregion 工作流汇交节点情况

        /// <summary>
        /// 创建待办案件
        /// </summary>
        /// <param name="activeID"></param>
        /// <param name="CaseNo"></param>
        /// <param name="CaseName"></param>
        /// <param name="UndertakemanIDList"></param>
        /// <param name="mainUndertakemanID"></param>
        /// <param name="CaseStatus"></param>
        /// <param name="CaseOption"></param>
        /// <param name="UsingIP"></param>
        /// <param name="EventCode"></param>
        public void CreateViewCaseDoingCase(int activeID, string CaseNo, string CaseName, List<int> UndertakemanIDList,
            int mainUndertakemanID, string CaseStatus, string CaseOption, string UsingIP, string EventCode)
        {
            // One view record is written per id in UndertakemanIDList, each passing the same
            // mainUndertakemanID; an empty list writes nothing, a repeated id is written again,
            // and a null list throws when enumerated.
            foreach (int userid in UndertakemanIDList)
            {   
                // Goes to the static CaseViewDoingCtrl rather than a field, so it does not use
                // this instance's handler.
                CaseViewDoingCtrl.CreateViewCaseDoingCase(activeID, CaseNo, CaseName, userid,
                    mainUndertakemanID, CaseStatus, CaseOption, UsingIP, EventCode);
            }
        }
        /// <summary>
        /// 删除全流程机制下的某1个未起动的案件
        /// </summary>
        /// <param name="CaseNo"></param>
        public void DeleteNewCase(string CaseNo)
        {
            // Removal of a not-yet-started case goes through the driver, while DeleteOneCase goes
            // through MetaLogic.
            m_WFDrivers.DeleteNewCase(CaseNo);
        }
        /// <summary>
        /// 删除数据库中的某个案件(包括所有办理环节)，
        /// 意外、原来也是由此方法来完成原来"删除未起动实例"的工作，因此发现这个方法所适用于两种情景，好好包装好这个方法
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
       public bool DeleteOneCase(string CaseNo)
        {
            // RemoveOneCaseFromDB below forwards to the same MetaLogic call, so the two methods
            // behave identically.
            return m_MetaLogic.RemoveOneCaseFromDB(CaseNo);
        }
        /// <summary>
        /// Releases nothing: the handler and factory given to the constructor are not disposed
        /// here.
        /// </summary>
        public void Dispose()
        {
        }

        #region 委托管理相关
        /// <summary>
        /// 检查该人是否可以受托一个userid的所有活动
        /// </summary>
        /// <returns></returns>
        public bool Entrust_CheckCanAgenThisNode(long UserID, long EnUserID, long ActiveID)
        {
            // Forwards to the entrust control and returns its yes or no.
            return m_EntrustCtrl.CheckCanAgenThisNode(UserID, EnUserID, ActiveID);
        }
        public string Entrust_CreateNewEntrust(int EntrustFromCode, int EntrustToCode, int manageMan, bool IsFullTask, int[] Task, DateTime StartDate, bool IsHandCancel, string EntrustType, string remark)
        {
            // Task lists the tasks being handed over when IsFullTask is false; all arguments are
            // forwarded as received.
            return m_EntrustCtrl.CreateNewEntrust(EntrustFromCode, EntrustToCode, manageMan, IsFullTask, Task, StartDate, IsHandCancel, EntrustType, remark);
        }
        /// <summary>
        /// 自动取消符合条件的案件
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        public void Entrust_DestroyAutoCancelEntrust(Int64 EntrustFromCode)
        {
            // Runs the entrust control's automatic cancellation for entrusts created by
            // EntrustFromCode.
            m_EntrustCtrl.DestroyAutoCancelEntrust(EntrustFromCode);
        }
        /// <summary>
        /// 直接取消某个委托
        /// </summary>
        public void Entrust_DestroyThisEntrust(Int64 WeiTuoID)
        {
            m_EntrustCtrl.DestroyThisEntrust(WeiTuoID);
        }
        /// <summary>
        /// 获取某人的所有权力列表
        /// </summary>
        public void Entrust_GetAllTaskof(int userid, bool ShowCheckBox, ref TreeNodeSerializable treeNode)
        {
            // treeNode is passed by reference so the entrust control can fill or replace it with
            // the user's task tree.
            m_EntrustCtrl.GetAllTaskof(userid, ShowCheckBox, ref treeNode);
        }
        /// <summary>
        /// 根据WeiTuoID获取其中1个委托
        /// </summary>
        /// <param name="WeiTuoID"></param>
        /// <param name="IsHistory"></param>
        /// <returns></returns>
        public MwFlowEntrust Entrust_GetExistEntrust(Int64 WeiTuoID, bool IsHistory)
        {
            // IsHistory selects whether the lookup is made in history records; the single-id
            // overload returns one entrust, the pair overload an array.
            return m_EntrustCtrl.GetExistEntrust(WeiTuoID, IsHistory);
        }
        /// <summary>
        /// 获取存在的委托
        /// </summary>
        /// <param name="EntrustFromCode"></param>
        /// <param name="EntrustToCode"></param>
        /// <returns></returns>
        public MwFlowEntrust[] Entrust_GetExistEntrust(Int64 EntrustFromCode, Int64 EntrustToCode, bool IsHistory)
        {
            return m_EntrustCtrl.GetExistEntrust(EntrustFromCode, EntrustToCode, IsHistory);
        }
        public string Entrust_UpdateEntrust(int EntrustID0, int EntrustFromCode, int EntrustToCode, int manageMan, bool IsFullTask, int[] Task, DateTime StartDate, bool IsHandCancel, string EntrustType, string remark)
        {
            // Same argument list as Entrust_CreateNewEntrust with the existing entrust id in
            // front.
            return m_EntrustCtrl.UpdateEntrust(EntrustID0, EntrustFromCode, EntrustToCode, manageMan, IsFullTask, Task, StartDate, IsHandCancel, EntrustType, remark);
        }
        #endregion 委托管理相关
        /// <summary>
        /// 递规查询已选中的节点，并且不是人员节点
        /// </summary>
        /// <param name="tNode"></param>
        /// <returns></returns>
        private static ArrayList FindSelectedUser(TreeNode tNode)
        {
            // The list is created before the guard, but a null or childless root returns null
            // rather than this empty list.
            ArrayList arrList = new ArrayList();
            // Callers must therefore handle null for a missing or leaf root, whereas a root whose
            // subtree has no checked nodes yields an empty list.
            if (tNode == null || tNode.ChildNodes.Count == 0) return null;

            // Each direct child is handed down as a root, so only its descendants are examined;
            // the direct children's own check state is never tested.
            foreach (TreeNode tn in tNode.ChildNodes)
            {
                if (tn.ChildNodes != null)
                {
                    // The list is passed by reference so every recursion level appends to the same
                    // ArrayList.
                    GetAllSelectedNodes(tn, ref arrList);
                }
            }
            return arrList;
        }
        /// <summary>
        /// 根据流程编码获取有效的流程ID
        /// </summary>
        /// <param name="flowCode"></param>
        /// <param name="strFlowID"></param>
        /// <returns></returns>
        public int FlowInfo_GetValidFlowID(string flowCode, string strFlowID)
        {
            // A flow definition object is built from the handler on every call and not kept.
            return WorkflowModelObjects.CreateFlowDefinition(m_handler).GetValidFlowID(flowCode, strFlowID);
        }
        /// <summary>
        /// 获取选择的节点,并且不是人员节点
        /// </summary>
        /// <param name="rootNode"></param>
        /// <param name="list"></param>
        private static void GetAllSelectedNodes(TreeNode rootNode, ref ArrayList list)
        {
            if (rootNode != null)
            {
                foreach (TreeNode node in rootNode.ChildNodes)
                {
                    // Only nodes that both show a checkbox and are checked are collected.
                    if (node.ShowCheckBox == true && node.Checked)//是否是要查找、取得内容的节点
                    {
                        // Each collected node's Value string is turned into an
                        // ActivityAndUserPolymer; the search does not descend below a collected
                        // node.
                        list.Add(new ActivityAndUserPolymer(node.Value));
                    }
                    else //是否需要深度搜索子节点
                    {
                        // Unchecked or checkbox-less nodes are searched deeper, so a checked node
                        // at any depth under an unchecked parent is still found.
                        GetAllSelectedNodes(node, ref list);
                    }
                }
            }
        }
        #region 案件批量处理办法
        /// <summary>
        /// 获取批量处理的列表
        /// </summary>
        /// <param name="CaseArray"></param>
        /// <param name="ID0s"></param>
        /// <returns></returns>
        public string GetCaseArrayForBind(out DataTable CaseArray, out int MainRecID, string[] ID0s)
        {
            // Both out values are set by the batch helper; MainRecID is the main record that later
            // bind calls use as MainId0.
            return m_CaseBatchDeal.GetCaseArrayForBind(out CaseArray, out MainRecID, ID0s);
        }
        /// <summary>
        /// 得到一个案件的批处理ID
        /// </summary>
        public int GetCaseBatchID(long StepID0)
        {
            // Looks up which batch, if any, the step belongs to.
            return m_CaseBatchDeal.GetCaseBatchID(StepID0);
        }
        /// <summary>
        /// // 根据MainID0的值，来获取这个批量处理中所有的批量案件
        /// </summary>
        /// <param name="MainID0"></param>
        /// <returns></returns>
        public string[] GetCaseBatchIDsByMainID(Int64 MainID0)
        {
            // MainID0 is the main record id of the batch, the same value used by the bind and
            // remove calls.
            return m_CaseBatchDeal.GetCaseBatchIDsByMainID(MainID0);
        }

        #endregion 
        
        #region 获取其它
        /// <summary>
        /// 获取一个案件中标记为办理中的步骤
        /// </summary>
        public MwCaseStep[] GetCaseDoingSteps(string CaseNo)
        {
            // Case-level step lists come from the core data access object, not from the driver.
            return m_CoreDataDAO.GetStepDoingByCaseNo(CaseNo);
        }
        /// <summary>
        /// // 获取一个案件中的已完成步骤
        /// </summary>
        public MwCaseStep[] GetCaseDoneSteps(string CaseNo)
        {
            return m_CoreDataDAO.GetStepDoneByCaseNo(CaseNo);
        }
        /// <summary>    
        /// // 获取一个案件的第一步骤，如果为Nothing则表示不存在。    
        /// </summary>  
        public MwCaseStep GetCaseFirstStep(string CaseNo)
        {
            // Per the summary, a null result means the case has no first step.
            return m_CoreDataDAO.GetFirstStepByCaseNo(CaseNo);
        }
        /// <summary>
        /// 获取一个案件的可用工时数(以工作天为单位),分析到小时的话在工作日设置的中有特殊说明，为什么只分析到小时
        /// </summary>
        public double GetCaseSpareHour(DateTime dtStart, double dDayLimit,DateTime dtTo)
        {
            // A new WorkflowTimer is built from the handler on each call; dtStart, dDayLimit and
            // dtTo are passed through as given.
            return new WorkflowTimer(m_handler).GetSpareHour(dtStart,dDayLimit,dtTo);
        }
        /// <summary>
        /// 获取一个案件的所有步骤
        /// </summary>
        public MwCaseStep[] GetCaseSteps(string CaseNo)
        {
            return m_CoreDataDAO.GetStepsByCaseNo(CaseNo);
        }
        /// <summary>
        /// 根据ActivePath进行追踪多级目标.
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns>一般来说，返回的结果是1个，但在进行当场办理处理时，比较有可能出现不止1个</returns>
        public MwCaseStep[] GetNextCaseStep(long StepID0)
        {
            return m_CoreDataDAO.GetNextSteps(StepID0);
        }
        /// <summary>
        /// 根据ActivePath进行追踪源头.
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public MwCaseStep GetPreCaseStep(long StepID0)
        {
            return m_CoreDataDAO.GetPreviousStep(StepID0);
        }
        /// <summary>
        /// 获取一个案件的可用工时数(以工作天为单位),分析到小时的话在工作日设置的中有特殊说明，为什么只分析到小时
        /// </summary>
        public double GetStepSpareDay(long StepID0)
        {
            // Converts hours to days by dividing by the factory's default hours per working day;
            // for example, 20 spare hours with an 8-hour default gives 2.5 days.
            return GetStepSpareHour(StepID0) / m_Factory.WorkDayObject.GetDefaultWorkHoursOneDay();
        }
        /// <summary>
        /// 获取一个节点的当前还可使用的工作时数
        /// </summary>
        public double GetStepSpareHour(Int64 StepID0)
        {
            // As in GetCaseSpareHour, a fresh WorkflowTimer is created per call.
            return new WorkflowTimer(m_handler).GetStepSpareHour(StepID0);
        }
        /// <summary>
        /// 根据案件号获取一个案件的挂起历史中的在办情况
        /// </summary>
        public MwCaseDeposit GetSuspendInfo(string CaseNo)
        {
            return m_WFSuspendStep.GetSuspendInfo(CaseNo);
        }
        /// <summary>
        /// 获取一个案件的挂起历史中的在办情况
        /// </summary>
        public MwCaseDeposit GetSuspendInfo(Int64 StepID0, Int64 SuspendState)
        {
            // SuspendState is narrowed from Int64 to int; in the default unchecked context a value
            // outside the int range keeps only its low 32 bits.
            return m_WFSuspendStep.GetSuspendInfo(StepID0, (int)SuspendState);
        }
        public string[] GetUserCanCreateCaseFlow(Int64 UserID)
        {
            // A fresh WFModelAgent is created per call; GetUserCanDoFlowNode below does the same.
            return new WFModelAgent(m_handler).GetUserCanCreateCaseFlow(UserID);
        }
        public string[] GetUserCanDoFlowNode(Int64 UserID)
        {
            return new WFModelAgent(m_handler).GetUserCanDoFlowNode(UserID);
        }
        #endregion
        /// <summary>
        /// 提交一个汇交节点的环节实例
        /// </summary>
        public string HandoverThisStep(HandOverInfoStru handinfo, ActivityAndUserPolymer[] AcceptManCode)
        {
            // Goes through the factory's hand-over object read at call time; AcceptManCode lists
            // the activity and user pairs that receive the step.
            return m_Factory.WFHandOverDotNetObject.HandOverStepEntry(handinfo, AcceptManCode);
        }
        /// <summary>
        /// 隐藏掉开始->办理中的案件
        /// </summary>
        public int HiddenDoingCase(Int64 StepID0)
        {
            // Hides a case step through the driver and returns its integer result.
            return m_WFDrivers.HiddenDoingCaseStep(StepID0);
        }
        /// <summary>
        /// 判断一个活动是否是关键节点
        /// </summary>
        public bool IsKeyNode(int ActiveID)
        {
            return m_WFDrivers.IsKeyNode(ActiveID);
        }
        /// <summary>
        /// //判断案件节点是否只读
        /// </summary>
        public bool IsReadOnly(int ActiveID)
        {
            return m_WFDrivers.IsReadOnly(ActiveID);
        }
        /// <summary>
        /// 检查是否有人已接收本工作流案件
        /// </summary>
        public int IsSomeAcceptedCase(string CaseNo, long ActiveID)
        {
            // The integer from MetaLogic is returned unchanged.
            return m_MetaLogic.IsSomeOneAcceptedStep(CaseNo, ActiveID);
        }
        #region 会办处理
        /// <summary>
        /// 检查当该节点要进行办结的时，会办人员是否已办结
        /// </summary>
        public string Joint_CheckFinishedIsBack(int StepID)
        {
            // The joint (会办) methods are split between two helpers: checks, lookups,
            // Joint_Finished and Joint_SubTo use m_CaseMeetingCtrl, while save checks,
            // sub-meetings and per-user finishing use m_JointMeetingCtrl.
            return m_CaseMeetingCtrl.CheckFinishedIsBack(StepID);
        }
        /// <summary>
        /// 检查是否是有序会办还是无序会办
        /// </summary>
        public string Joint_CheckIsOrderORUnoder(int StepID)
        {
            // Returns the meeting control's string telling ordered from unordered joint handling.
            return m_CaseMeetingCtrl.CheckIsOrderORUnoder(StepID);
        }
        /// <summary>
        /// 检查一个追踪节点是否已存在了会办
        /// </summary>
        public bool Joint_CheckStepHadMeeting(Int64 NodeID)
        {
            return m_CaseMeetingCtrl.checkStepHadMeeting(NodeID);
        }
        /// <summary>
        /// 检查当前人是否可以完成会议
        /// </summary>
        public bool Joint_CheckUserHadMeeting(int StepID)
        {
            return m_CaseMeetingCtrl.CheckUserHadMeeting(StepID);
        }
        /// <summary>
        /// 会办完成时间(2005-10-9修改，增加会办记录)
        /// </summary>
        public string Joint_Finished(int UserID, int StepID, string Casepotion)
        {
            // Finishing goes through the case meeting control, unlike Joint_OrderUserFinished and
            // Joint_UnOrderUserFinished, which use the joint meeting control.
            return m_CaseMeetingCtrl.JointFinished(UserID, StepID, Casepotion);
        }
        /// <summary>
        /// 根据环节ID来获取会办表的记录ID
        /// </summary>
        public string Joint_GetJointIdbyStepID(int StepID)
        {
            return m_CaseMeetingCtrl.GetJointIdbyStepID(StepID);
        }
        /// <summary>
        /// 根据会办号来获取会办表的记录ID
        /// </summary>
        public string Joint_GetJointMeetingSubUser(string ID0)
        {
            return m_CaseMeetingCtrl.GetJointMeetingSubUser(ID0);
        }
        /// <summary>
        /// 2005-10-9增加会办记录
        /// </summary>
        public string Joint_GetLandCoidID(int stepID0)
		{
			// Returns the meeting control's string for the step unchanged.
			return m_CaseMeetingCtrl.GetLandCoidID(stepID0);
		}
        public string Joint_IsBackSaveInfo(int StarStepId, int userid)
        {
            // Forwards to the joint meeting control with the starting step and user.
            return m_JointMeetingCtrl.IsBackSaveInfo(StarStepId, userid);
        }
        /// <summary>
        /// 检查是否是最后1个人
        /// </summary>
        public bool Joint_OrderCheckUserIsEnd(int UserID, int StepID)
        {
            // Meant for ordered joint handling; the unordered case is Joint_UnOrderCheckUserIsEnd.
            return m_CaseMeetingCtrl.OrderCheckUserIsEnd(UserID, StepID);
        }
        /// <summary>
        /// 有序会办用户办理完成
        /// </summary>
        public string Joint_OrderUserFinished(int UserID, int StepID, string CaseOption)
        {
            return m_JointMeetingCtrl.OrderUserFinished(UserID, StepID, CaseOption);
        }
        public string Joint_SubMeeting(int UserID, int StepID, string Direct, string CaseOption, int[] UserIDs)
        {
            // Direct and UserIDs are forwarded as received to the joint meeting control.
            return m_JointMeetingCtrl.SubMeeting(UserID, StepID, Direct, CaseOption, UserIDs);
        }
        /// <summary>
        /// 会办处理
        /// </summary>
        public string Joint_SubTo(Int64 stepID0, Int64 SubmitUserID, string IsBack, string toNode, string toUser, string AllSubUser, string needuser)
        {
            // An empty AllSubUser returns the message text instead of calling the meeting control;
            // AllSubUser must not be null, since its Length is read.
            if (AllSubUser.Length == 0)
            {
                return "会办用户为空!";
            }
            // Any other value, even whitespace, is passed on unchecked together with the remaining
            // arguments.
            return m_CaseMeetingCtrl.SubTo(stepID0, SubmitUserID, IsBack, toNode, toUser, AllSubUser, needuser);
        }
        /// <summary>
        /// 检查是否是无序会办最后办完的人
        /// </summary>
        public bool Joint_UnOrderCheckUserIsEnd(int StepID)
        {
            return m_CaseMeetingCtrl.UnOrderCheckUserIsEnd(StepID);
        }
        /// <summary>
        /// 无序会办办结处理
        /// </summary>
        public string Joint_UnOrderUserFinished(int UserID, int StepID, string CaseOption)
        {
            // Unordered finishing maps to the joint control's plain UserFinished, whereas the
            // ordered case uses OrderUserFinished.
            return m_JointMeetingCtrl.UserFinished(UserID, StepID, CaseOption);
        }
        #endregion 会办处理
        #region 修正处理
        /// <summary>
        /// 检查该节点是否可用为修正节点
        /// </summary>
        public bool Modify_CheckCanModify(int stepid)
        {
            // Asks the modify control whether stepid can serve as a modification step.
            return m_ModifyCtrl.CheckCanModify(stepid);
        }
        /// <summary>
        /// 修正完后的处理,原操作方法
        /// </summary>
        public string Modify_Finished(int stepid, string Casepotion)
        {
            // Returns the modify control's string for the step and opinion.
            return m_ModifyCtrl.ModifyCtrl_Finished(stepid, Casepotion);
        }

        /// <summary>
        /// 修正环节处理时间
        /// </summary>
        public string Modify_Sub(string ModifyStepID, string SubModifyStepID, string Casepotion)
        {
            // Step ids arrive as strings here while Modify_CheckCanModify and Modify_Finished take
            // an int.
            return m_ModifyCtrl.ModifyCtrl_Sub(ModifyStepID, SubModifyStepID, Casepotion);
        }
        #endregion 修正处理
        /// <summary>
        /// 根据案件号删除掉某个案件
        /// </summary>
        [Obsolete("本方法已经过时，请使用DeleteOneCase方法")]
        public bool RemoveOneCaseFromDB(string CaseNo)
        {
            // Same call as DeleteOneCase.
            return m_MetaLogic.RemoveOneCaseFromDB(CaseNo);
        }
        /// <summary>
        /// // 处理在案件监控中，那些案件挂起操作到期，系统要求被自动恢复的案件
        /// </summary>
        public void ResumeAllDueSuspendStep()
        {
            // Resumes all suspensions the suspend helper finds due; it takes no arguments, so it
            // suits a periodic job.
            m_WFSuspendStep.ResumeAllDueSuspendStep();
        }
        /// <summary>
        /// 将某个案件从挂起状态恢复到正常状态
        /// </summary>
        public bool ResumeSuspendedStep(Int64 StepID0)
        {
            // Returns the suspend helper's result for the single step.
            return m_WFSuspendStep.ResumeSuspendedStep(StepID0);
        }
        /// <summary>
        /// 提交新案件信息(全流程模式下)
        /// </summary>
        public MwCaseStep SaveNewCaseInfo(Int32 FlowID, string CaseName, Int32 UndertakemanID, string CaseStatus, string CaseOption, string UsingIP)
        {
            // Passes null as the case number, leaving the driver to assign one; the overload below
            // supplies it.
            return m_WFDrivers.CreateNewCaseInstance(FlowID, null, CaseName, UndertakemanID, CaseStatus, CaseOption, UsingIP);
        }
        /// <summary>
        /// 提交新案件信息(全流程模式下，指定了CaseNo字段)
        /// </summary>
        public MwCaseStep SaveNewCaseInfo(string CaseNo, Int32 FlowID, string CaseName, Int32 UndertakemanID, string CaseStatus, string CaseOption, string UsingIP)
        {
            // Same as the overload above except that the caller's CaseNo is passed through.
            return m_WFDrivers.CreateNewCaseInstance(FlowID, CaseNo, CaseName, UndertakemanID, CaseStatus, CaseOption, UsingIP);
        }
        /// <summary>
        /// 根据指定的前缀库名匹配，查询到该用户能够办理的案件
        /// </summary>
        public string[] SearchDoingCaseByPreGroup(long UserID, string PreGroupCode, bool PrecisionMatch)
        {
            // PrecisionMatch is forwarded as given to choose between exact and prefix matching of
            // PreGroupCode.
            return m_CaseRunImpl.SearchDoingCaseByPreGroup(UserID, PreGroupCode, PrecisionMatch);
        }
        /// <summary>
        /// 将这个案件产生空间信息（即模拟空间流程）
        /// </summary>
        public void SetThisCaseArchives(string CaseNo)
        {
            // Three archive variants reach the driver: by case, by step and case, and an undo
            // variant by case.
            m_WFDrivers.SetThisCaseArchives(CaseNo);
        }
        /// <summary>
        /// 将这个案件产生空间信息（即模拟空间流程，停止节点）
        /// </summary>
        public void SetThisCaseArchives(Int64 StepID0, string CaseNo)
        {
            m_WFDrivers.SetThisCaseArchives(StepID0, CaseNo);
        }
        /// <summary>
        /// 将这个案件产生空间信息（即模拟空间流程(无空间表格)）
        /// </summary>
        public void SetThisCaseArchivesUnDo(string CaseNo)
        {
            m_WFDrivers.SetThisCaseArchivesUnDo(CaseNo);
        }
        /// <summary>
        /// 将这个案件设置完成
        /// </summary>
        public void SetThisStepFinish(Int64 ID0, long EventCode)
        {
            // EventCode is forwarded as a long alongside the step id.
            m_WFDrivers.SetThisStepFinish(ID0, EventCode);
        }
        /// <summary>
        /// 办理结束所提交的业务.
        /// </summary>
        /// <param name="ID0"></param>
        /// <param name="undertakeOpinion"></param>
        public void SetViewCaseDoingFinish(Int64 ID0, string undertakeOpinion)
        {
            // Uses the static CaseViewDoingCtrl, like CreateViewCaseDoingCase, not an instance
            // field.
            CaseViewDoingCtrl.SetViewCaseDoingFinish(ID0, undertakeOpinion);
        }
        /// <summary>
        /// 填充待办案件的树
        /// </summary>
        /// <param name="handinfo"></param>
        /// <param name="tNode"></param>
        /// <param name="bFilterChecked"></param>
        /// <param name="bFilterVisbale"></param>
        /// <param name="BackActiveID"></param>
        /// <returns></returns>
        public string SmartHandOver_FillHandOverTree(HandOverInfoStru handinfo, ref TreeNodeSerializable tNode, bool bFilterChecked, out bool bFilterVisbale, int BackActiveID = 0)
        {
            // BackActiveID defaults to 0 when omitted and is forwarded as is; bFilterVisbale is
            // set by the smart hand-over object.
            return m_Factory.SmartHandOverObject.FillHandOverTree(handinfo, ref tNode, bFilterChecked, out bFilterVisbale, BackActiveID);
        }
        /// <summary>
        /// 快速移交案件，全部移交给同一相对节点的同一个或同一组人员办理。
        /// </summary>
        /// <param name="handinfo"></param>
        /// <returns></returns>
        public string SmartHandOver_QuickHandOver(HandOverInfoStru handinfo)
        {
            // Uses the same factory-held smart hand-over object as the tree fill.
            return m_Factory.SmartHandOverObject.QuickHandOver(handinfo);
        }
        #region 案件追踪和案件监控工作

        /// <summary>
        /// 取消督办
        /// </summary>
        public string Supervise_CancelSupervise(Int64 ID0, string caseNo, Int64 ManCode)
        {
            // Returns the supervise helper's string for the step, case and person.
            return m_CaseSuperviseClass.CancelSupervise(ID0, caseNo, ManCode);
        }
        /// <summary>
        /// 获取一个活动的督办状态
        /// </summary>
        public int Supervise_GetCaseSuperviseID(Int64 StepID0)
        {
            // Returns the supervise helper's integer for the step.
            return m_CaseSuperviseClass.GetCaseSuperviseID(StepID0);
        }
        /// <summary>
        /// 检查某个案件类型是否可被督办
        /// </summary>
        public string[] Supervise_GetSuperviseFlowID(Int64 UserID, out bool FilterByChargeMan)
        {
            // FilterByChargeMan is set by the supervise helper together with the returned flow
            // ids.
            return m_CaseSuperviseClass.GetSuperviseFlowID(UserID, out FilterByChargeMan);
        }
        /// <summary>
        /// 根据督办人员获取相应的执行节点
        /// </summary>
        public int[] Supervise_GetSupStepIDBySupManID(Int64 UserID)
        {
            // Looks up the steps supervised by UserID.
            return m_CaseSuperviseClass.GetSupStepIDBySupManID(UserID);
        }
        /// <summary>
        /// 获取当前用户办理的案件的督办信息
        /// </summary>
        public int[] Supervise_GetSupStepIDByUndertakenID(Int64 UserID)
        {
            // Looks up supervised steps that UserID undertakes.
            return m_CaseSuperviseClass.GetSupStepIDByUndertakenID(UserID);
        }

        /// <summary>
        /// 用户要求提交督办申请
        /// </summary>
        public string Supervise_Supervise(Int64 id0, string caseNo, Int32 ManCode, string Idea)
        {
            // ManCode is Int32 here while Supervise_CancelSupervise takes Int64.
            return m_CaseSuperviseClass.Supervise(id0, caseNo, ManCode, Idea);
        }
        #endregion 案件追踪和案件监控工作
        /// <summary>
        /// 挂起案件
        /// </summary>
        public bool SuspendCaseStep(MwCaseDeposit info)
        {
            // The helper's outcome is not inspected, so this overload returns true whenever the
            // call returns.
            m_WFSuspendStep.SuspendCaseStep(info);
            return true;
        }
        /// <summary>
        /// 挂起案件
        /// </summary>
        public bool SuspendCaseStep(Int64 StepID0, int SuspendManID, bool IsForever, int SuspendDays, string Opinion)
        {
            // Unlike the MwCaseDeposit overload, this one returns the helper's own result.
            return m_WFSuspendStep.SuspendCaseStep(StepID0, SuspendManID, IsForever, SuspendDays, Opinion);
        }
        /// <summary>
        /// 将某一挂起记录恢复
        /// </summary>
        public bool UnDoSuspendCaseStep(long SuspendID)
        {
            // As with the MwCaseDeposit suspend overload, true is returned whenever the helper
            // call returns.
            m_WFSuspendStep.UnDoSuspendCaseStep(SuspendID);
            return true;
        }
        /// <summary>
        /// 保存案件信息
        /// </summary>
        public bool UpdateCaseName(Int32 nStepId0, string CaseName)
        {
            // Renames the case through the step id given.
            return m_CoreDataDAO.UpdateCaseName(nStepId0, CaseName);
        }
        /// <summary>
        /// 将工作流表MwFlowtoCaseinfo和定制表之间数据同步
        /// </summary>
        /// <param name="IgnoreError"></param>
        /// <returns></returns>
        public string UpdateCaseToFlow_CaseInfo(bool IgnoreError)
        {
            // IgnoreError is negated before being passed, so true here sends false to
            // UpdateInfoToFlow_CaseInfo.
            return new WorkflowUpgrade(m_handler).UpdateInfoToFlow_CaseInfo(!IgnoreError);
        }
        /// <summary>
        /// 刷新办理中的案件所余日期
        /// </summary>
        public void UpdateDoingCaseSpareWorkDays()
        {
            // Recomputes remaining work days for doing steps through the driver; it takes no
            // arguments.
            m_WFDrivers.UpdateDoingCaseStepSpareWorkDay();
        }

    }
}
