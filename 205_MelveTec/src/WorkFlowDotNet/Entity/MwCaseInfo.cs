/*
 * Gives a read-only view of one case row taken from a DataRow and answers questions about the
 * case's progress. The constructor copies the row once. The history tag then decides which state
 * test holds: isDoing for 0, isDone for 1, isHangeUp for 0x10 and isMeeting for 0x20. Deadline,
 * remaining-day and warning answers come from a case timer that is fetched by case number through
 * the stored handler on every access. Those answers therefore follow the database at call time,
 * not at construction.
 */
using System;
using System.Text;
using System.Data;
using MelveTec.DataTblCtrlLayer;
using ZalraVia.ORM.DataEntities;
using ZalraVia.ORM.DbQueryAdapter;
using ZalraVia.QuickDataBase;
using ZalraVia.DataBase;
using MelveTec.WorkFlowModel;
using MelveTec.DataBase;
using MelveTec.Membership;
using MelveTec.Security;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Engine;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 流转案件 应用数据类。
    /// </summary>
    [Serializable]
    public class MwCaseInfo : MwEntityBase
    {
        private string m_ApplyName;
        private string m_caseNo;
        private string m_ContactPhone;
        private DateTime m_CreateTime;
        private DateTime m_FinishTime;
        private int m_flowid;
        private IDataBaseHandler m_handler;
        private int m_HangUpTimes;
        private int m_History;
        private int m_MaxBacksTimesOneNode;
        private int m_MeetingTimes;
        private string m_name;
        private int m_nRebackTimes;
        private int m_state;

        /// <summary>
        /// Numeric columns go through int.TryParse on their string form, so a DBNull or non-numeric
        /// value sets the field to 0 instead of throwing. The start-time column is cast directly to
        /// DateTime.
        /// </summary>
        internal MwCaseInfo(DataRow dr, IDataBaseHandler handler)
        {
            this.m_handler = handler;
            this.m_name = dr["案件名称"].ToString();
            this.m_ApplyName = dr["申请单位"].ToString();
            this.m_caseNo = dr["案件编号"].ToString();
            this.m_ContactPhone = dr["联系方式"].ToString();
            this.m_CreateTime = (DateTime)dr["开始时间"];
            int.TryParse(dr["流程ID"].ToString(), out this.m_flowid);
            int.TryParse(dr["历史标志"].ToString(), out this.m_History);
            int.TryParse(dr["状态标志"].ToString(), out this.m_state);
            int.TryParse(dr["回退总次数"].ToString(), out this.m_nRebackTimes);
            int.TryParse(dr["环节回退最大次数"].ToString(), out this.m_MaxBacksTimesOneNode);
            int.TryParse(dr["挂起次数"].ToString(), out this.m_HangUpTimes);
            int.TryParse(dr["会办次数"].ToString(), out this.m_MeetingTimes);
            // The finish-time column is read only when the history tag is 1. For any other case
            // m_FinishTime stays DateTime.MinValue until getCaseSpendDay fills it.
            if (this.isDone())
            {
                this.m_FinishTime = (DateTime)dr["办结时间"];
            }
        }

        public DateTime getCaseDeadLineTime()
        {
            //返回案件截止时间
            return CaseTimer.BudgetDeadLine;
        }

        /// <summary>
        /// Returns the timer's LeaveDay value, and isCaseOverDate tests it for being below 0.
        /// </summary>
        public double getCaseSpareDay()
        {
            return CaseTimer.LeaveDay;
        }

        public double getCaseSpendDay()
        {
            // For a case that is not done, the database's current time is written into
            // m_FinishTime before counting. The count therefore grows between calls, and
            // FinishTime afterwards shows that time.
            if (!this.isDone())
            {
                this.m_FinishTime = DbContexMgr.GetDbDateTime(this.m_handler);
            }
            return new WorkDay(this.m_handler).GetWorkDays(this.m_CreateTime, this.m_FinishTime);
        }

        public bool isCaseOverDate()
        {
            // Only a negative remaining-day value counts as overdue; exactly 0 is still on time.
            return (this.getCaseSpareDay() < 0.0);
        }

        public bool isCaseOverWarning()
        {
            WorkflowCaseTimer ct = CaseTimer;
            double d = getCaseSpareDay();

            // Warning holds while days left are at least 0 but below a fifth of the budgeted days.
            // For example, with a 10-day budget it holds from 0 to just under 2 days. Each
            // CaseTimer reference here runs its own timer lookup.
            return ((CaseTimer.LeaveDay >= 0)
                 && (CaseTimer.LeaveDay < CaseTimer.BudgetSpendDay / 5));
        }

        public bool isDoing()
        {
            return (m_History == 0);
        }

        public bool isDone()
        {
            return (this.m_History == 1);
        }

        public bool isFlowException()
        {
            // Both flow checks use the per-node maximum back count read from the row: above 1 is
            // an exception, exactly 1 is isFlowWaring, and 0 is neither.
            return (this.m_MaxBacksTimesOneNode > 1);
        }

        public bool isFlowWaring()
        {
            return (this.m_MaxBacksTimesOneNode == 1);
        }

        public bool isHangeUp()
        {
            // The state tests compare the whole history tag for equality, so at most one of them
            // is true. A tag outside 0, 1, 0x10 and 0x20 makes all four false.
            return (this.m_History == 0x10);
        }

        public bool isMeeting()
        {
            return (this.m_History == 0x20);
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append("[CASE:");
            builder.Append("案件编号=" + this.CaseNo);
            builder.Append(";流程ID=" + this.Flowid);
            builder.Append(";案件名称=" + this.Name);
            builder.Append(";创建时间=" + Convert.ToString(this.CreateTime));
            builder.Append(";办结时间=" + Convert.ToString(this.FinishTime));
            builder.Append(";正在办理=" + Convert.ToString(this.isDoing()));
            builder.Append("]");
            return builder.ToString();
        }

        #region 属性
        /// <summary>
        /// 申请单位
        /// </summary>
        public string ApplyName
        {
            get
            {
                return this.m_ApplyName;
            }
        }
        /// <summary>
        /// 案件编号。
        /// </summary>
        public string CaseNo
        {
            get
            {
                return this.m_caseNo;
            }
        }

        /// <summary>
        /// 案件计时器
        /// </summary>
        private WorkflowCaseTimer CaseTimer
        {
            // Not cached: each get creates a WorkflowTimer with the stored handler and asks it for
            // the case timer by CaseNo.
            get 
            {
                return new WorkflowTimer(m_handler).GetCaseTime(CaseNo);
            }
        }
        /// <summary>
        /// 联系方式
        /// </summary>
        public string ContactPhone
        {
            get
            {
                return this.m_ContactPhone;
            }
        }

        /// <summary>
        /// 案件创建时间
        /// </summary>
        public DateTime CreateTime
        {
            get
            {
                return this.m_CreateTime;
            }
        }

        /// <summary>
        /// 案件办结时间
        /// </summary>
        public DateTime FinishTime
        {
            get
            {
                return this.m_FinishTime;
            }
        }

        /// <summary>
        /// 流程ID。
        /// </summary>
        public int Flowid
        {
            get
            {
                return this.m_flowid;
            }
        }

        /// <summary>
        /// 挂起次数
        /// </summary>
        public int HangUpTimes
        {
            get
            {
                return this.m_HangUpTimes;
            }
        }

        /// <summary>
        /// 会办次数
        /// </summary>
        public int MeetingTimes
        {
            get
            {
                return this.m_MeetingTimes;
            }
        }

        /// <summary>
        /// 案件名称。
        /// </summary>
        public string Name
        {
            get
            {
                return this.m_name;
            }
        }
        #endregion
    }
}
