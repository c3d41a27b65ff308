/*
 * Computes time budgets for a whole case or a single step in working time, using WorkDay for
 * calendar arithmetic and the database clock for now. GetCaseTime reads FLOW_CASEINFO and the
 * flow's TimeLimit. GetStepTime reads LANDFLOWGLOB joined with FLOWNODE and prefers the step's own
 * PRESET_HOUR. Both fill a timer with budget, spent and remaining values, where remaining is
 * budget plus deferral minus spent. The deadline is the start plus that many working days.
 * GetDeadLineDate, GetSpareHour and GetStepSpareHour are small helpers for deadlines and hour
 * balances.
 */
using ZalraVia.QuickDataBase;
using MelveTec.WorkFlowDotNet.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowModel.Entity;
using System;
using System.Data;

namespace MelveTec.WorkFlowDotNet.Basic
{
    /// <summary>
    /// 案件计时器
    /// </summary>
    public class WorkflowCaseTimer : WorkflowStepTimer
    { }

    /// <summary>
    /// 步骤计时器
    /// </summary>
    public class WorkflowStepTimer
    {
        /// <summary>办理截止日期</summary>
        public DateTime BudgetDeadLine;
        /// <summary>预算办理天数</summary>
        public double BudgetSpendDay;
        /// <summary>预算办理小时数</summary>
        public double BudgetSpendHour;
        /// <summary>延迟、延长、延后 办理天数</summary>
        public double DeferDay;
        /// <summary>延迟、延长、延后 办理小时数</summary>
        public double DeferHour;
        /// <summary> 办理结束时间</summary>
        public DateTime? EndDate;
        /// <summary> 剩余天数</summary>
        public double LeaveDay;
        /// <summary>剩余小时数</summary>
        public double LeaveHour;
        /// <summary> 所花天数</summary>
        public double SpendDay;
        /// <summary>所花的小时数</summary>
        public double SpendHour;
        /// <summary>办理开始时间</summary>
        public DateTime StartDate;
        /// <summary>总计结束时间</summary>
        public DateTime TimerEndDate;
        /// <summary>总计开始时间</summary>
        public DateTime TimerStartDate;
    }

    /// <summary> 业务服务类：工作流计时 </summary>
    internal class WorkflowTimer
    {
        /// <summary>
        /// m_WorkDay is created on this handler once in the constructor and reused by every method.
        /// </summary>
        private IDataBaseHandler m_handler;
        private WorkDay m_WorkDay;

        internal WorkflowTimer(IDataBaseHandler handler)
        {
            this.m_handler = handler;
            m_WorkDay = new WorkDay(m_handler);
        }

        /// <summary>
        /// 获取案件工作计时器
        /// </summary>
        /// <param name="CaseNo"></param>
        /// <returns></returns>
        public WorkflowCaseTimer GetCaseTime(string CaseNo)
        {
            WFModelAgent modelBusiness = new WFModelAgent(m_handler);
            DateTime dt = DbContexMgr.GetDbDateTime(m_handler);
            // The default working-day length converts days to hours throughout; for example, 5
            // days at 8 hours gives 40.
            double hoursOneDay = m_WorkDay.GetDefaultWorkHoursOneDay();

            string strSQL = "select 流程ID,开始时间,办结时间,历史标志 from FLOW_CASEINFO where 案件编号 = ? ";
            ParameterizedSQL p_sql = m_handler.DbAdapter.AdaptSQLAnonymousParams(strSQL, CaseNo);
            DataSet ds = m_handler.ExecuteQuery(p_sql.SQL, p_sql.Parameters);

            if (ds != null && ds.Tables[0].Rows.Count > 0)
            {
                DataRow row = ds.Tables[0].Rows[0];
                WorkflowCaseTimer timer = new WorkflowCaseTimer();
                int flowID = Convert.ToInt32(row["流程ID"]);
                MwFlowInfo flowEntity = modelBusiness.GetFlowEntityByID(flowID);

                timer.BudgetSpendDay = flowEntity.TimeLimit;
                timer.BudgetSpendHour = timer.BudgetSpendDay * hoursOneDay;
                timer.StartDate = Convert.ToDateTime(row["开始时间"]);
                timer.TimerStartDate = timer.StartDate;

                // Only a case with 历史标志 1 gets an EndDate. An open case is measured up to the
                // database time, and its EndDate stays null.
                if (Convert.ToInt32(row["历史标志"]) == 1)
                {
                    timer.EndDate = Convert.ToDateTime(row["办结时间"]);
                    timer.TimerEndDate = timer.EndDate.Value;
                }
                else
                {
                    timer.TimerEndDate = dt;
                }

                timer.SpendDay = m_WorkDay.GetWorkDays(timer.TimerStartDate, timer.TimerEndDate);
                // Unlike in GetStepTime, case hours are derived from working days rather than
                // measured separately.
                timer.SpendHour = timer.SpendDay * hoursOneDay;

                // DeferDay is never set here, so LeaveDay is budget minus spent: a 5-day flow
                // after 3.5 working days leaves 1.5, or 12 hours at 8 hours a day.
                timer.LeaveDay = timer.BudgetSpendDay + timer.DeferDay - timer.SpendDay;
                timer.LeaveHour = timer.LeaveDay * hoursOneDay;

                timer.BudgetDeadLine = m_WorkDay.AddWorkDaysTo(timer.TimerStartDate, timer.BudgetSpendDay + timer.DeferDay);
                return timer;
            }

            // No FLOW_CASEINFO row for the case gives null.
            return null;
        }

        /// <summary> 根据指定的对象计算计截止日期 </summary>
        public DateTime GetDeadLineDate(DateTime DateBegin, double TimeSpan, TimeUnit Unit)
        {
            // Days are converted to working hours first, so 2 days at 8 hours adds 16 working
            // hours; any other unit returns DateBegin unchanged.
            if (Unit == TimeUnit.Day)
            {
                return m_WorkDay.AddWorkHoursTo(DateBegin, TimeSpan * m_WorkDay.GetDefaultWorkHoursOneDay());
            }
            else if (Unit == TimeUnit.Hour)
            {
                return m_WorkDay.AddWorkHoursTo(DateBegin, TimeSpan);
            }
            else
            {
                return DateBegin;
            }
        }

        /// <summary>获取剩余的小时数：正数-没超期，负数-已超期</summary>
        public double GetSpareHour(DateTime dtStart, double dDayLimit, DateTime dtTo)
        {
            // Example: a 3-day limit at 8 hours gives 24 hours, so after 30 working hours the
            // result is -6.
            return dDayLimit * m_WorkDay.GetDefaultWorkHoursOneDay() - m_WorkDay.GetWorkHours(dtStart, dtTo);
        }

        /// <summary>
        /// 获取步骤已花费的工作小时数，步骤不存在时返回0
        /// </summary>
        /// <param name="StepID0"></param>
        /// <returns></returns>
        public double GetStepSpareHour(long StepID0)
        {
            // Returns the timer's SpendHour, the working hours already spent, or 0 when no step
            // row is found.
            WorkflowStepTimer stepTimer = GetStepTime(StepID0);

            if (stepTimer != null)
            {
                return stepTimer.SpendHour;
            }

            return 0;
        }

        /// <summary>
        /// 获取步骤工作计时器
        /// </summary>
        /// <param name="StepId"></param>
        /// <returns></returns>
        public WorkflowStepTimer GetStepTime(long StepId)
        {
            DateTime dt = DbContexMgr.GetDbDateTime(m_handler);
            double hoursOneDay = m_WorkDay.GetDefaultWorkHoursOneDay();
            string strSQL = " SELECT 承办时间,办结时间,延迟时间,现状标志,历史标志,办理时限" +
                           " FROM LANDFLOWGLOB,FLOWNODE WHERE LANDFLOWGLOB.活动ID = FLOWNODE.活动ID" +
                           " and LANDFLOWGLOB.ID0 = " + StepId;

            // A step without a joined FLOWNODE row is treated as missing and yields null.
            DataSet ds = m_handler.ExecuteQuery(strSQL);
            if (ds == null || ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            DataRow dr = ds.Tables[0].Rows[0];
            double dcBanLiDay = 0;
            // A null or unparsable 办理时限 leaves 0, since TryParse sets the out value to 0 on
            // failure.
            double.TryParse(Convert.ToString(dr["办理时限"]), out dcBanLiDay);
            double dcBanLiHour = dcBanLiDay * hoursOneDay;

            // 优先取自身步骤设置的时限
            try
            {
                // Any exception from this extra query is swallowed, and the activity limit stands.
                string strPreset_Hour = "SELECT PRESET_HOUR From LANDFLOWGLOB where ID0=" + StepId;
                object value2 = m_handler.ExecuteScalar(strPreset_Hour);
                double dcPresetHour;
                // A null or DBNull PRESET_HOUR formats as an empty string, fails to parse and
                // keeps the activity limit. Any number, including 0, replaces that limit; for
                // example, 12.5 hours at 8 a day gives 1.5625 days.
                if (double.TryParse(string.Format("{0:F2}", value2), out dcPresetHour))
                {
                    dcBanLiHour = dcPresetHour;
                    dcBanLiDay = dcBanLiHour / hoursOneDay;
                }
            }
            catch
            {
            }

            WorkflowStepTimer timer = new WorkflowStepTimer();
            timer.BudgetSpendDay = dcBanLiDay;
            timer.BudgetSpendHour = dcBanLiHour;
            timer.StartDate = Convert.ToDateTime(dr["承办时间"]);
            timer.TimerStartDate = timer.StartDate;

            // A current step runs to the database time. A finished one stops at 办结时间, or at its
            // start when that is null, which gives zero time spent.
            if (Convert.ToString(dr["现状标志"]) == "1")//现状上 
            {
                timer.TimerEndDate = dt;
            }
            else
            {
                if (dr["办结时间"] == DBNull.Value)
                {
                    timer.EndDate = timer.StartDate;
                }
                else
                {
                    timer.EndDate = Convert.ToDateTime(dr["办结时间"]);
                }

                timer.TimerEndDate = timer.EndDate.Value;
            }

            // Days and hours are measured separately by WorkDay rather than converted from each
            // other.
            timer.SpendDay = m_WorkDay.GetWorkDays(timer.TimerStartDate, timer.TimerEndDate);
            timer.SpendHour = m_WorkDay.GetWorkHours(timer.TimerStartDate, timer.TimerEndDate);

            // A parsed 延迟时间 also sets DeferHour; on failure TryParse sets DeferDay to 0, and
            // DeferHour keeps its 0.
            if (double.TryParse(Convert.ToString(dr["延迟时间"]), out timer.DeferDay))
            {
                timer.DeferHour = timer.DeferDay * hoursOneDay;
            }

            timer.LeaveDay = timer.BudgetSpendDay + timer.DeferDay - timer.SpendDay;
            timer.LeaveHour = timer.BudgetSpendHour + timer.DeferHour - timer.SpendHour;
            // The deadline counts budget plus deferral in working days from the start.
            timer.BudgetDeadLine = m_WorkDay.AddWorkDaysTo(timer.TimerStartDate, timer.BudgetSpendDay + timer.DeferDay);

            return timer;
        }
    }
}
