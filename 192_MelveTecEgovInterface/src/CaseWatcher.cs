/*
 * Exposes case and step monitoring from SysObjects.caseMonitor to the interface layer. Every
 * method forwards its single argument to the monitor method of the same name and returns the
 * result unchanged, with no state or checks of its own. Per-case and per-step checks return an
 * MwStateLevel. The list methods take a CaseHistoryFlag and return matching identifiers as
 * strings.
 */
using MelveTec.WorkFlowDotNet;

namespace MelveTec.EgovInterface
{
    /// <summary>
    /// Holds no fields; every method reads SysObjects.caseMonitor at call time.
    /// </summary>
    public class CaseWatcher
    {
        /// <summary>
        /// 检查回退状态
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwStateLevel crCheckCaseReBackState(string CaseNo)
        {
            // The case number is passed through exactly as given.
            return SysObjects.caseMonitor.crCheckCaseReBackState(CaseNo);
        }

        /// <summary>
        /// 根据回退案件状态得到相应案件集合
        /// </summary>
        /// <param name="checkFlag"></param>
        /// <returns></returns>
        public string[] crGetReBackCaseNos(CaseHistoryFlag checkFlag)
        {
            return SysObjects.caseMonitor.crGetReBackCaseNos(checkFlag);
        }

        #region 监控案件

        /// <summary>
        /// 获取案件步骤办理时限状态
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwStateLevel tcCheckCaseProcessNodeTimeState(string CaseNo)
        {
            return SysObjects.caseMonitor.tcCheckCaseProcessNodeTimeState(CaseNo);
        }

        /// <summary>
        /// 获取案件办理时限状态
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public MwStateLevel tcCheckCaseTimeState(string CaseNo)
        {
            return SysObjects.caseMonitor.tcCheckCaseTimeState(CaseNo);
        }

        /// <summary>
        /// 根据超时案件状态值得到相应案件集合
        /// </summary>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public string[] tcGetCaseWarningCaseNos(CaseHistoryFlag Flag)
        {
            return SysObjects.caseMonitor.tcGetCaseWarningCaseNos(Flag);
        }

        /// <summary>
        /// 根据超时案件状态值得到相应案件集合
        /// </summary>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public string[] tcGetCaseOverTimeCaseNos(CaseHistoryFlag Flag)
        {
            // Shares its summary with the warning list above, but forwards to
            // tcGetCaseOverTimeCaseNos rather than tcGetCaseWarningCaseNos.
            return SysObjects.caseMonitor.tcGetCaseOverTimeCaseNos(Flag);
        }

        /// <summary>
        /// 取得自测试案件状态集合
        /// </summary>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public string[] tcGetCaseTimeExceptionCaseNos(CaseHistoryFlag Flag)
        {
            return SysObjects.caseMonitor.tcGetCaseTimeExceptionCaseNos(Flag);
        }
        #endregion 监控案件

        #region 监控步骤

        /// <summary>
        /// 获取时间异常状态
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public MwStateLevel tnCheckStepTimeExState(int StepID0)
        {
            // Takes a step ID0 rather than a case number.
            return SysObjects.caseMonitor.tnCheckStepTimeExState(StepID0);
        }
        /// <summary>
        /// 获取步骤时间警告步骤列表
        /// </summary>
        /// <param name="Flag"></param>
        /// <returns></returns>
        public string[] tnGetStepTimeExceptionIDs(CaseHistoryFlag Flag)
        {
            // Unlike the case lists, this one returns step identifiers, not case numbers.
            return SysObjects.caseMonitor.tnGetStepTimeExceptionIDs(Flag);
        }

        #endregion 监控步骤
    }
}
