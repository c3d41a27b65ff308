/*
 * Starts a one-shot timer for a case step, with its length taken from the step's configured limit.
 * When it fires, AcceptanceManageOper is asked to update the opinion automatically. Exceptions in
 * either place are swallowed.
 */
using System;
using System.Timers;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 任务计时
        public Results<int> FillTaskTimer(string userID, ProjectTimerInfo caseinfo)
        {
            Results<int> result = new Results<int>();
            try
            {
                double activeLimit = StartFlowManage.GetCaseNodeLimit(caseinfo.FlowName, caseinfo.ActiveName).ActiveLimit;
                // The limit is treated as minutes: 60000 ms times the limit, so a limit of 30
                // gives 1,800,000 ms.
                ProjectCaseTimer timer = new ProjectCaseTimer(60000d * activeLimit);
                timer.Elapsed += new ElapsedEventHandler(OnFillTaskTimerElapsed);
                timer.caseInfo = caseinfo;
                // AutoReset false makes the timer fire once. Any exception before the ID is added
                // leaves getMe empty with no status.
                timer.AutoReset = false;
                timer.Enabled = true;
                result.getMe.Add(timer.ID);
            }
            catch (Exception)
            {
            }
            return result;
        }

        private void OnFillTaskTimerElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // The case info travels on the timer itself and is recovered by casting sender.
                AcceptanceManageOper.AutoUpdateOpinion(((ProjectCaseTimer)sender).caseInfo);
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
