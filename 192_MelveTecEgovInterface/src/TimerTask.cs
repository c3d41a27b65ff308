/*
 * Static entry points for timer-driven jobs. Each one takes a fresh workflow object from
 * SysObjects: one resumes suspended steps whose time is up, the other refreshes remaining working
 * days of cases in progress.
 */
using ZalraVia.Commons.Logger;

namespace MelveTec.EgovInterface
{
    /// <summary>
    /// 定时器task
    /// </summary>
    public class TimerTask
    {
        /// <summary>
        /// 恢复本单位下所有挂起时间到期的步骤
        /// </summary>
        public static void ResumeAllDueSuspendStep()
        {
            SysObjects.workflow.ResumeAllDueSuspendStep();
        }

        /// <summary>
        /// 更新“办理中案件”剩余工作日(定时器)
        /// </summary>
        public static void UpdateDoingCaseSpareWorkDays()
        {
            SysObjects.workflow.UpdateDoingCaseSpareWorkDays();
        }
    }
}
