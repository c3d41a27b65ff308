/*
 * Represents one step record of a case, copied from a LANDFLOWGLOB row together with the database
 * handler. Most properties return the copied values read-only, and DealState derives a label from
 * the current and history tags. Deadline, budget, remaining-time and warning answers go through
 * Timer, which fetches a fresh step timer by ID on every read. GetWorkHourspend loads the owning
 * case to decide whether hours are counted at all. IsOverWarning loads the activity model and
 * compares against its reminder time.
 */
using System;
using System.Text;
using MelveTec.DataBase;
using ZalraVia.QuickDataBase;
using ZalraVia.ORM.DataEntities;
using ZalraVia.ORM.DbQueryAdapter;
using MelveTec.Membership;
using MelveTec.WorkFlowModel.Entity;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowDotNet.Utils;
using MelveTec.DataTblCtrlLayer;
using MelveTec.WorkFlowDotNet.Basic;
using MelveTec.WorkFlowDotNet.Service;

namespace MelveTec.WorkFlowDotNet.Entity
{
    /// <summary>
    /// 流转案件 工作步骤 数据类。
    /// </summary>
    [Serializable]
    public class MwCaseStep : MwEntityBase
    {
        private DateTime m_AcceptTime;
        private int m_ActiveID = 0;
        private string m_ActiveName = "";
        private string m_BeiZu = "";
        private string m_CaseNo;
        private string m_CaseState = "";
        /// <summary>
        /// A value of 1 marks the current step, which is what isCurrent tests. Only when the value
        /// is 0 does the constructor copy the finish time.
        /// </summary>
        private int m_CurrentTag = 0;
        private double m_DelayTime = 0.0;
        /// <summary>
        /// Stays empty unless the row's finish time is no earlier than its accept time.
        /// </summary>
        private string m_DoneTime = "";
        private int m_FenZuID = 0;
        private DateTime m_FinishTime;
        private int m_flowID = 0;
        private string m_GongZuoSuoHuaShiJian = "";
        private int m_HandOverTo = 0;
        private IDataBaseHandler m_handler;
        /// <summary>
        /// Starts at 1 and is overwritten from the row. Together with m_CurrentTag it selects the
        /// DealState text.
        /// </summary>
        private int m_HistoryTag = 1;
        private int m_id = 0;
        private int m_MainUnderTakeManID = 0;
        private string m_name = "";
        private int m_ParentFlowID = 0;
        private int m_PreStep = 0;
        private int m_Reserve1 = 0;
        private int m_SequenceNo = 0;
        /// <summary>
        /// The raw time-limit value copied from the row, kept apart from the timer's BudgetSpendDay
        /// that GetWorkDaysTimeLimit returns.
        /// </summary>
        private double m_SpareTimeDB = 0.0;
        private int m_SuperviseID = 0;
        private int m_UnderTakeManID = 0;
        private string m_UnderTakeManOpinion;
        private string m_yibanshijian = "";


        internal MwCaseStep(LANDFLOWGLOB ft, IDataBaseHandler handler)
        {
            // The handler is stored before the null check, so even with a null row the timer-based
            // methods can still run. The row-based fields then keep their initializers, for
            // example ActiveID 0, empty names and HistoryTag 1.
            m_handler = handler;
            if (ft != null)
            {
                m_AcceptTime = ft.ChengBanShiJian;
                m_ActiveID = Convert.ToInt32(ft.HuoDongID);
                m_CaseNo = ft.AnJianBianHao;
                m_name = ft.AnJianMingCheng;
                m_DelayTime = ft.YanChiShiJian;
                // ActiveName is taken from the case state only when that state is the literal
                // "阅办", the same text CaseViewDoingCtrl writes as the activity name. Every other
                // state leaves it empty, and it can be set later through the property.
                if (ft.AnJianZhuangTai == "阅办")
                {
                    m_ActiveName = "阅办";
                }
                else
                {
                    m_ActiveName = "";
                }
                m_flowID = ft.LiuChengID;
                m_HandOverTo = ft.YiJiaoFangXiang;
                m_id = Convert.ToInt32(ft.ID0);
                this.m_PreStep = ft.PRESTEP;
                // The reserve text field is parsed as an int and later exposed as EntrustID; empty
                // or non-numeric text gives 0.
                int.TryParse(ft.BaoLiuZiDuan1, out this.m_Reserve1);
                m_UnderTakeManID = ft.ChengBanRenID;
                // The undertaker and main undertaker can be different people. CaseViewDoingCtrl
                // fills the main one with the user who sends the viewing request.
                m_MainUnderTakeManID = ft.MelveVelBanRen;
                m_SequenceNo = ft.LiuShuiHao;
                m_ParentFlowID = ft.MuLiuChengRuKouID0;
                m_UnderTakeManOpinion = ft.ChengBanYiJian;
                m_HistoryTag = Convert.ToInt32(ft.LiShiBiaoZhi);
                m_CurrentTag = Convert.ToInt32(ft.XianZhuangBiaoZhi);
                m_GongZuoSuoHuaShiJian = ft.GongZuoSuoHuaShiJian;
                m_CaseState = ft.AnJianZhuangTai;
                m_FenZuID = ft.FenZuID;
                // A finish time earlier than the accept time, such as DateTime.MinValue, means
                // DoneTime remains an empty string.
                if (ft.BanJieShiJian >= ft.ChengBanShiJian)
                {
                    m_DoneTime = Convert.ToString(ft.BanJieShiJian);
                }
                m_SpareTimeDB = ft.ShiXian;
                m_SuperviseID = ft.DuBanID;

                //如果本步骤现状标识等于0，则进行设置办结时间
                if (m_CurrentTag == 0)
                {
                    // A current step does not get the finish time here, so its m_FinishTime stays
                    // DateTime.MinValue until GetWorkHourspend writes the database clock into it.
                    m_FinishTime = ft.BanJieShiJian;
                }
                m_yibanshijian = ft.YiBanShiJian;
            }
        }

        /// <summary>
        /// 获取案件剩余工作日
        /// </summary>
        /// <returns></returns>
        public double getLeftWorkDay()
        {
            // Negative values mean the step is overdue, which is exactly what IsOverDate checks.
            return Timer.LeaveDay;
        }

        /// <summary>
        /// 获取本步骤截至时间。
        /// </summary>
        /// <returns></returns>
        public DateTime getStepDeadLineTime()
        {
            // Like every timer-based method here, this fetches a new step timer by ID on each
            // call.
            return this.Timer.BudgetDeadLine;
        }

        /// <summary>
        /// 获取本步骤所用的时间期限，以工作日为单位
        /// </summary>
        /// <returns></returns>
        public double GetWorkDaysTimeLimit()
        {
            return Timer.BudgetSpendDay;
        }


        /// <summary>
        /// 获取本步骤花费的工作时间，以工作小时为单位。
        /// </summary>
        /// <returns></returns>
        public double GetWorkHourspend()
        {
            // Loads the owning case by CaseNo, and the case state decides the result. Only doing
            // or done cases are counted; any other history tag, such as a hung-up or meeting case,
            // returns 0.
            MwCaseInfo info = new CoreDataDAO(m_handler).GetCaseEntity(CaseNo);
            if (info.isDoing() || info.isDone())
            {
                if (this.isCurrent() && info.isDoing())
                {
                    // A current step of an open case has no finish time yet. The database clock is
                    // used as the end point and is stored into m_FinishTime.
                    m_FinishTime = DbContexMgr.GetDbDateTime(m_handler);
                }
                // Hours are counted by WorkDay.GetWorkHours between the accept time and
                // m_FinishTime.
                return new MelveTec.WorkFlowModel.WorkDay(m_handler).
                    GetWorkHours(m_AcceptTime, m_FinishTime);
            }
            return 0;
        }

        public bool isCurrent()
        {
            return this.m_CurrentTag == 1;
        }

        /// <summary>
        /// 步骤是否超期。
        /// </summary>
        /// <returns></returns>
        public bool IsOverDate()
        {
            // Overdue only when LeaveDay is negative; exactly 0 is not overdue.
            return Timer.LeaveDay < 0;
        }

        /// <summary>
        ///步骤是否超警 
        /// </summary>
        /// <returns></returns>
        public bool IsOverWarning()
        {
            //超警状态:剩余时间大于0 且 剩余时间小于环节提醒时间
            MwFlowNode actModel = new WFModelAgent(m_handler).GetActivityById(m_ActiveID);
            if (actModel == null)
            {
                // Without an activity model for m_ActiveID there is no reminder threshold, so the
                // step is never reported as warning.
                return false;
            }
            WorkflowStepTimer wft = Timer;
            // Uses hours rather than days and one timer snapshot for both tests. For a WakeTime of
            // 8, a LeaveHour of 3 warns, while 0 or 8 does not.
            return (wft.LeaveHour > 0) && (wft.LeaveHour < actModel.WakeTime);
        }

        public override string ToString()
        {
            // Builds one-line debug text only from values copied at construction, without any
            // database access.
            StringBuilder builder = new StringBuilder();
            builder.Append("[STEP:");
            builder.Append("ID0=" + ID);
            builder.Append(";案件编号=" + CaseNo);
            builder.Append(";流程ID=" + FlowID);
            builder.Append(";活动ID=" + ActiveID);
            builder.Append(";受理时间=" + Convert.ToString(AcceptTime));
            builder.Append(";承办人ID=" + UnderTakeManID);
            builder.Append(";移交方向=" + HandOverTo);
            builder.Append("]");
            return builder.ToString();
        }


        #region 属性
        /// <summary>
        /// 活动受理时间。
        /// </summary>
        public DateTime AcceptTime
        {
            get
            {
                return this.m_AcceptTime;
            }
        }

        /// <summary>
        /// 活动ID。
        /// </summary>
        public int ActiveID
        {
            get
            {
                return this.m_ActiveID;
            }
        }
        /// <summary>
        /// 活动名称
        /// </summary>
        public string ActiveName
        {
            get { return m_ActiveName; }
            // Setting the name changes only this object; nothing in this class writes it back to
            // the database.
            set { m_ActiveName = value; }
        }
        /// <summary>
        /// 分组ID。
        /// </summary>
        public int BinderID
        {
            get
            {
                return this.m_FenZuID;
            }
        }
        /// <summary>
        /// 案件名称。
        /// </summary>
        public string CaseName
        {
            get
            {
                return this.m_name;
            }
        }


        /// <summary>
        /// 案件编号。
        /// </summary>
        public string CaseNo
        {
            get
            {
                return this.m_CaseNo;
            }
        }

        /// <summary>
        /// 案件状态。
        /// </summary>
        public string CaseState
        {
            get
            {
                return this.m_CaseState;
            }
        }

        /// <summary>
        /// 现状标识。
        /// </summary>
        public int CurrentTag
        {
            get
            {
                return this.m_CurrentTag;
            }
        }

        /// <summary>
        /// 办理状态。
        /// </summary>
        public string DealState
        {
            get
            {
                // Derived on each read through WorkFlowConst.GetCaseState, so it reflects only the
                // tags copied at construction.
                return WorkFlowConst.GetCaseState(this.m_CurrentTag, this.m_HistoryTag);
            }
        }

        /// <summary>
        /// 延迟时间。
        /// </summary>
        public double DelayTime
        {
            get
            {
                return this.m_DelayTime;
            }
        }

        /// <summary>
        /// 办结时间。
        /// </summary>
        public string DoneTime
        {
            get
            {
                return this.m_DoneTime;
            }
        }

        /// <summary>
        /// 委托ID
        /// </summary>
        public int EntrustID
        {
            // Comes from the reserve field parsed in the constructor, so it is 0 when that text
            // was empty or not a number.
            get { return this.m_Reserve1; }
        }

        /// <summary>
        /// 流程ID。
        /// </summary>
        public int FlowID
        {
            get
            {
                return this.m_flowID;
            }
        }
        /// <summary>
        /// 工作锁挂时间
        /// </summary>
        public string GongZuoSuoHuaShiJian
        {
            get
            {
                return this.m_GongZuoSuoHuaShiJian;
            }
            set
            {
                this.m_GongZuoSuoHuaShiJian = value;
            }
        }

        /// <summary>
        /// 移交方向。
        /// </summary>
        public int HandOverTo
        {
            get
            {
                return this.m_HandOverTo;
            }
        }

        /// <summary>
        /// 历史标志。
        /// </summary>
        public int HistoryTag
        {
            get
            {
                return this.m_HistoryTag;
            }
        }

        /// <summary>
        /// ID0值。
        /// </summary>
        public int ID
        {
            get
            {
                return this.m_id;
            }
        }

        /// <summary>
        /// 主承办人ID。
        /// </summary>
        public int MainUnderTakeManID
        {
            get
            {
                return this.m_MainUnderTakeManID;
            }
        }

        /// <summary>
        /// 母流程ID0。
        /// </summary>
        public int ParentFlowID
        {
            get
            {
                return this.m_ParentFlowID;
            }
            set
            {
                m_ParentFlowID = value;
            }
        }

        /// <summary>
        /// 上步骤ID0。
        /// </summary>
        public int PreStep
        {
            get
            {
                return this.m_PreStep;
            }
        }

        /// <summary>
        /// 备注。
        /// </summary>
        public string Remark
        {
            get
            {
                return this.m_BeiZu;
            }
        }

        /// <summary>
        /// 流水号。
        /// </summary>
        public int SequenceNo
        {
            get
            {
                return this.m_SequenceNo;
            }
            set
            {
                this.m_SequenceNo = value;
            }
        }

        /// <summary>
        /// 时限。
        /// </summary>
        public double SpareTimeDB
        {
            get
            {
                return this.m_SpareTimeDB;
            }
        }

        /// <summary>
        /// 督办id。
        /// </summary>
        public int SuperviseID
        {
            get
            {
                return this.m_SuperviseID;
            }
        }

        public WorkflowStepTimer Timer
        {
            get 
            {
                // Public and not cached: each get creates a WorkflowTimer with the stored handler
                // and fetches the step timer by ID.
                return new WorkflowTimer(m_handler).GetStepTime(ID);
            }
        }

        /// <summary>
        /// 承办人ID。
        /// </summary>
        public int UnderTakeManID
        {
            get
            {
                return this.m_UnderTakeManID;
            }
        }

        /// <summary>
        /// 承办意见。
        /// </summary>
        public string UnderTakeManOpinion
        {
            get
            {
                return this.m_UnderTakeManOpinion;
            }
        }
        /// <summary>
        /// 一般时间
        /// </summary>
        public string Yibanshijian
        {
            get
            {
                return this.m_yibanshijian;
            }
        }

        #endregion
    }
}
