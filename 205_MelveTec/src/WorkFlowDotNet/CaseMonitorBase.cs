/*
 * Public monitoring entry point for workflow timing and rollback state. Almost every method
 * forwards to a CaseMonitorImpl built in the constructor from the same handler and factory. The
 * wrapper adds only a few things: counts derived from the returned lists, and an activity filter
 * built from an ID. Being a MarshalByRefObject, it can be called by reference across
 * application-domain boundaries, and its Dispose does nothing.
 */
using System;
using MelveTec.WorkFlowModel;
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowDotNet.Monitor;

namespace MelveTec.WorkFlowDotNet
{
    /// <summary>
    /// 实现工作流的监控功能
    /// </summary>
    [Serializable]
    public class CaseMonitorBase : MarshalByRefObject, IDisposable
    {
        /// <summary>
        /// Held only to construct the monitor; no method here queries it directly.
        /// </summary>
        private IDataBaseHandler m_handler;

        /// <summary>
        /// Does all the real work; every public method below ends in a call on it.
        /// </summary>
        private CaseMonitorImpl m_Monitor;

        /// <summary>
        /// Internal, so code outside this assembly cannot construct a monitor directly.
        /// </summary>
        internal CaseMonitorBase(IDataBaseHandler handler, WorkflowFactory wfFactory)
        {
            this.m_handler = handler;
            this.m_Monitor = new CaseMonitorImpl(m_handler, wfFactory);
        }

        /// <summary>
        /// 检查指定的活动任务是否超时的
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns>超时返回真值</returns>
        public bool CheckIsStepOvertime(long StepID0)
        {
            // Returns true when the step is overdue, as decided by the monitor.
            return this.m_Monitor.CheckStepOvertime(StepID0);
        }

        /// <summary>
        /// 检查指定的活动步骤是否超时预警的
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns>超时预警返回真值</returns>
        public bool CheckIsStepOverWarn(long StepID0)
        {
            return this.m_Monitor.CheckStepOverWarn(StepID0);
        }

        /// <summary>
        /// 检查当前步骤是否回退的，当前流程内的回退信息
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public bool CheckStepReback(long StepID0)
        {
            return this.m_Monitor.CheckStepReback(StepID0);
        }

        /// <summary>
        /// 指定案件是否回退
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwStateLevel crCheckCaseReBackState(string CaseNo)
        {
            return this.m_Monitor.crCheckCaseReBackState(CaseNo);
        }

        /// <summary>
        /// 获取回退案件列表
        /// </summary>
        /// <param name="MwCaseState"></param>
        /// <returns></returns>
        public string[] crGetReBackCaseNos(CaseHistoryFlag MwCaseState)
        {
            return this.m_Monitor.crGetReBackCaseNos(MwCaseState);
        }

        /// <summary>
        /// 获取回退案件数量
        /// </summary>
        /// <param name="MwCaseState"></param>
        /// <returns></returns>
        public int crGetReBackCaseNum(CaseHistoryFlag MwCaseState)
        {
            // Counts the list rather than querying a count, so the list is fully built even when
            // only the number is needed.
            string[] caseNos = crGetReBackCaseNos(MwCaseState);

            if (caseNos != null)
            {
                // A null list is reported as 0, the same as an empty one.
                return caseNos.Length;
            }

            return 0;
        }

        /// <summary>
        /// 案件承诺期限,指当前活动块承诺的期限,而不是剩余期限
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public DateTime GetCasePromiseDate(string CaseNo)
        {
            return this.m_Monitor.GetCasePromiseDate(CaseNo);
        }

        public string[] GetChargeFlowIDsByUserID(int UserID)
        {
            // Forwards to GetOneUserManageFlow; the result is whatever flow IDs the monitor finds
            // for the user.
            return this.m_Monitor.GetOneUserManageFlow(UserID);
        }

        /// <summary>
        /// 获取待办箱超时活动数量
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public int GetDoingBoxOvertimeStepNum(long ActiveID)
        {
            // Same pattern as crGetReBackCaseNum: null from the list call counts as 0.
            string[] stepIDs = GetDoingBoxOvertimeSteps(ActiveID);

            if (stepIDs != null)
            {
                return stepIDs.Length;
            }

            return 0;
        }

        public string[] GetDoingBoxOvertimeSteps(long ActiveID)
        {
            // Overload by activity ID; the string overload below takes a ready filter expression
            // instead.
            return this.m_Monitor.GetDoingBoxOvertimeSteps(ActiveID);

        }

        public string[] GetDoingBoxOvertimeSteps(string FilterExpress)
        {
            return this.m_Monitor.GetDoingBoxOvertimeSteps(FilterExpress);
        }

        public string[] GetDoingBoxRandomSteps(long FlowID, double Percent, string Filter)
        {
            // Percent and Filter go to the monitor unchanged; no range check is made here.
            return this.m_Monitor.GetDoingBoxRandomSteps(FlowID, Percent, Filter);
        }

        /// <summary>
        /// 查询符合条件的待办箱步骤列表
        /// </summary>
        /// <param name="SeachExpress"></param>
        /// <returns></returns>
        public string[] GetDoingBoxStepID0s(string SeachExpress)
        {
            // The search expression is passed through unchanged, so its format is whatever the
            // monitor expects.
            return this.m_Monitor.GetDoingBoxStepID0s(SeachExpress);
        }

        /// <summary>
        /// 查询符合条件的待办箱步骤数量
        /// </summary>
        /// <param name="SeachExpress"></param>
        /// <returns></returns>
        public int GetDoingBoxStepNum(string SeachExpress)
        {
            return this.m_Monitor.GetDoingBoxStepNum(SeachExpress);
        }

        public int GetDoingBoxSuperviseStepNum(string SeachExpress)
        {
            // Passes the search expression unchanged; the monitor returns the count directly.
            return this.m_Monitor.GetDoingBoxSuperviseStepNum(SeachExpress);
        }

        /// <summary>
        /// 获取待办箱指定活动预警数量
        /// </summary>
        /// <param name="ActiveID"></param>
        /// <returns></returns>
        public int GetDoingBoxWarningStepNum(long ActiveID)
        {
            // Counts the warning list for one activity; a null list gives 0.
            string[] stepIDs = GetDoingBoxWarningSteps(ActiveID);

            if (stepIDs != null)
            {
                return stepIDs.Length;
            }

            return 0;
        }

        /// <summary>
        /// 获取待办箱超时预警活动列表
        /// </summary>
        /// <returns></returns>
        public string[] GetDoingBoxWarningSteps()
        {
            // -1 fails the ActiveID > 0 test below, so no filter is built and the monitor receives
            // null.
            return this.GetDoingBoxWarningSteps(-1L);
        }

        /// <summary>
        /// 获取待办箱超时预警活动列表
        /// </summary>
        /// <param name="ActiveID">活动ID</param>
        /// <returns></returns>
        public string[] GetDoingBoxWarningSteps(long ActiveID)
        {
            string FilterExpress = null;
            // Only positive IDs build a filter. For example, 57 becomes " 活动ID=57"; zero or
            // negative IDs pass null.
            if (ActiveID > 0)
            {
                FilterExpress = " 活动ID=" + ActiveID.ToString();
            }

            return this.m_Monitor.GetDoingBoxWarningSteps(FilterExpress);
        }
        /// <summary>
        /// The caller's expression goes to the monitor as is, with no check or rewrite here.
        /// </summary>
        public string[] GetDoingBoxWarningSteps(string FilterExpress)
        {
            return this.m_Monitor.GetDoingBoxWarningSteps(FilterExpress);
        }

        /// <summary>
        /// 步骤承诺期限,指当前活动块承诺的期限,而不是剩余期限
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public DateTime GetStepPromiseDate(long StepID0)
        {
            // Returns the committed deadline of the current activity block, not the time
            // remaining.
            return this.m_Monitor.GetStepPromiseDate(StepID0);
        }

        #region IDisposable 成员

        /// <summary>
        /// Explicit implementation, so it is reached only through an IDisposable reference or a
        /// using block; it releases nothing.
        /// </summary>
        void IDisposable.Dispose()
        {

        }

        #endregion

        #region 案件的超期预警管理

        /// <summary>
        /// 案件的流转是已经超时，超时预警,报异常处理
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwStateLevel tcCheckCaseProcessNodeTimeState(string CaseNo)
        {
            // The state level for the case's current node timing is decided entirely by the
            // monitor.
            return this.m_Monitor.tcCheckCaseProcessNodeTimeState(CaseNo);
        }

        public MwStateLevel tcCheckCaseTimeState(string CaseNo)
        {
            // Same forwarding as above, for the case's overall timing instead of its current node.
            return this.m_Monitor.tcCheckCaseTimeState(CaseNo);
        }

        public string[] tcGetCaseOverTimeCaseNos(CaseHistoryFlag Flag)
        {
            // The flag selects which case history state the monitor searches.
            return this.m_Monitor.tcGetCaseOverTimeCaseNos(Flag);
        }

        public string[] tcGetCaseTimeExceptionCaseNos(CaseHistoryFlag Flag)
        {
            return this.m_Monitor.tcGetCaseTimeExceptionCaseNos(Flag);
        }
        public string[] tcGetCaseWarningCaseNos(CaseHistoryFlag Flag)
        {
            return this.m_Monitor.tcGetCaseWarningCaseNos(Flag);
        }

        /// <summary>
        /// 流转任务节点超时预警处理
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public MwStateLevel tnCheckStepTimeExState(int StepID0)
        {
            // Takes an int step ID, unlike the long IDs used elsewhere in this class.
            return this.m_Monitor.tnCheckStepTimeExState(StepID0);
        }

        /// <summary>
        /// 获取流转任务节点超时预警，超时，异常处理
        /// </summary>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public string[] tnGetStepTimeExceptionIDs(CaseHistoryFlag Flag)
        {
            return this.m_Monitor.tnGetStepTimeExceptionIDs(Flag);
        }

        #endregion


    }
}
