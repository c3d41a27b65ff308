/*
 * Plain data holders with public fields or auto-properties and no behaviour beyond constructors
 * that set defaults. Most constructors give string members an empty string and numeric members
 * zero, so a new instance can be read before every member is filled. A few members are skipped and
 * start null, as noted where they occur. Members holding collections or nested models are created
 * in the constructor, so callers can add to them at once. Dates, money and several counts are
 * stored as text, so any arithmetic or ordering on them needs parsing first.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using TelnoDex;
using Robot;
using MelveTec.Security;


namespace LanreTra
{
    /// <summary>
    ///  帮助科室显示表格
    /// </summary>
    public class HelpDepartsResultModel
    {
        /// <summary>
        /// All three members are strings, including the completion flag and time, and all start
        /// empty rather than null.
        /// </summary>
        public HelpDepartsResultModel()
        {
            depart = "";
            IsCompleted = "";
            completedTime = "";
        }

        /// <summary>
        /// 科室名称
        /// </summary>
        public string depart;
        /// <summary>
        ///是否完成
        /// </summary>
        public string IsCompleted;
        /// <summary>
        ///完成时间
        /// </summary>
        public string completedTime;
    }

    //安全事故事件
    public class SafetyEventModel
    {
        /// <summary>
        /// Every member starts as an empty string; ReportTime and XY are plain text, so no date or
        /// coordinate format is enforced here.
        /// </summary>
        public SafetyEventModel()
        {
            EventCode = "";
            EventName = "";
            EventState = "";
            Reason = "";
            Reporter = "";
            ReportDepart = "";
            ReportTime = "";
            DealStation = "";
            Level = "";
            Content = "";
            XY = "";
        }

        public string EventCode;
        public string EventName;
        public string EventState;
        public string Reason;
        public string Reporter;
        public string ReportDepart;
        public string ReportTime;
        public string DealStation;
        public string Level;
        /// <summary>
        /// The coordinates are kept as one string; nothing here splits or validates it.
        /// </summary>
        public string XY;
        public string Content;
    }

    //水质异常
    public class WaterQuality
    {
        /// <summary>
        /// Sets all ten strings to empty; the member set matches DeviceFault name for name, so
        /// copying between the two types can map fields one to one.
        /// </summary>
        public WaterQuality()
        {
            EventCode = "";
            EventName = "";
            EventState = "";
            Address = "";
            FaultDesc = "";
            ReportTime = "";
            Reporter = "";
            DealTime = "";
            Dealer = "";
            FeedbackInfo = "";
        }
        public string EventCode;
        public string EventName;
        public string EventState;
        public string FaultDesc;
        public string Address;
        public string ReportTime;
        public string Reporter;
        public string DealTime;
        public string Dealer;
        public string FeedbackInfo;
    }
    
    //三巡统计
    public class ThreePatrolTotal
    {
        /// <summary>
        /// All four columns are strings that start empty, including bzxc, cjxc and wtcz, so any
        /// numeric use of them needs parsing first.
        /// </summary>
        public ThreePatrolTotal()
        {
            factory = "";
            bzxc = "";
            cjxc = "";
            wtcz = "";
        }
        public string factory;
        public string bzxc;
        public string cjxc;
        public string wtcz;
    }

    #region 巡检反馈
    //日常巡检反馈 根据采油厂显示
    public class FeedbackDayModel
    {
        /// <summary>
        /// The strings start empty and Result starts as an empty list, so results can be added
        /// without creating the list first.
        /// </summary>
        public FeedbackDayModel()
        {
            FactoryName = "";
            Type = "";
            State = "";
            Name = "";
            Result = new List<FBResult>();
        }

        /// <summary>
        /// 电力 or 管网
        /// </summary>
        public string FactoryName;
        public string State;
        public string Type;
        /// <summary>
        /// 设备代码   or   检查内容
        /// </summary>
        public string Name;
        /// <summary>
        /// 当天反馈结果
        /// </summary>
        public List<FBResult> Result;
    }

    /// <summary>
    /// Unlike FeedbackDayModel, holds one Date, JobType, IsFeedback and State directly instead of a
    /// list of FBResult, so each instance describes a single result.
    /// </summary>
    public class FeedbackFactoryDayModel
    {
        public FeedbackFactoryDayModel()
        {
            FactoryName = "";
            Date = "";
            JobType = "";
            Name = "";
            IsFeedback = "";
            State = "";
        }
        /// <summary>
        /// 电力 or 管网
        /// </summary>
        public string FactoryName;
        public string Date;
        public string JobType;
        /// <summary>
        /// 设备代码   or   检查内容
        /// </summary>
        public string Name;
        public string IsFeedback;
        public string State;

    }
    /// <summary>
    /// 当天反馈结果
    /// </summary>
    public class FBResult
    {
        public string TimeFrom;
        public string TimeTo;
        public string JobType;
        public string IsFeedback;
        public string State;

        /// <summary>
        /// Sets nothing, so all five strings stay null until assigned and readers must allow for
        /// null.
        /// </summary>
        public FBResult()
        {
        }
    }



    /// <summary>
    /// 采油厂点击某一巡检设备显示的记录信息
    /// </summary>
    public class FeedbackModel
    {
        /// <summary>
        /// IsFeedback and State are free text; the model keeps whatever values the caller puts in
        /// and does not check them against the values the comments list.
        /// </summary>
        public FeedbackModel()
        {
            FactoryName = "";
            Type = "";
            Name = "";
            IsFeedback = "";
            State = "";
        }
        /// <summary>
        /// 采油工区名称
        /// </summary>
        public string FactoryName;
        /// <summary>
        /// 上报时间
        /// </summary>
        public string Type;
        /// <summary>
        /// 名称,设备代码   or  检查内容
        /// </summary>
        public string Name;
        /// <summary>
        /// 是否来反馈 1：是 2 否
        /// </summary>
        public string IsFeedback;
        /// <summary>
        /// 状态 正常 异常
        /// </summary>
        public string State;
    }
    //采油厂移动巡检反馈查看
    public class FeedbackMobileModel
    {
        /// <summary>
        /// All nine strings start empty, so an instance filled only in part still reads without
        /// nulls.
        /// </summary>
        public FeedbackMobileModel()
        {
            FactoryName = "";
            TaskCode = "";
            TaskFinishMan = "";
            FinishTime = "";
            Type = "";
            Name = "";
            Code = "";
            IsFeedback = "";
            State = "";
        }


        /// <summary>
        /// 电力
        /// </summary>
        public string FactoryName;
        public string TaskCode; //巡检任务单号
        public string TaskFinishMan;
        public string FinishTime;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Type;
        /// <summary>
        /// 设备代码  
        /// </summary>
        public string Name;
        /// <summary>
        /// 检查内容
        /// </summary>
        public string Code;
        public string IsFeedback;
        public string State;
    }
    #endregion

    //项目进度
    public class ProjectProcessModel
    {
        //单流程类
        public int OrderNum; //顺序
        public string FlowName;
        public string NodeName;
        public string NodeState;
        public string DealDepartment;
        public string Undertaker;
        public string DoneTime;
        public double SpendHours;
        public string Opinion;

        /// <summary>
        /// SpendHours is a double, so a duration such as 90 minutes can be held as 1.5; OrderNum
        /// and SpendHours start at 0 and every string starts empty.
        /// </summary>
        public ProjectProcessModel()
        {
            OrderNum = 0;
            FlowName = "";
            NodeName = "";
            NodeState = "";
            DealDepartment = "";
            Undertaker = "";
            DoneTime = "";
            SpendHours = 0;
            Opinion = "";
        }
    }
    //分年施工统计
    public class ProjectLogByYearModel
    {
        public int Year;
        public int Month;
        public int LogNum;
        public int PhotoNum;
        public int Progress;

        /// <summary>
        /// Year, Month and both counts are separate ints starting at 0, so a month with no logs
        /// reads as zeros rather than missing values.
        /// </summary>
        public ProjectLogByYearModel()
        {
            Year = 0;
            Month = 0;
            LogNum = 0;
            PhotoNum = 0;
            Progress = 0;
        }
    }
    //分月施工统计
    public class ProjectLogByMonthModel
    {
        public int Day;
        public string Date;
        public string ProjectDesc;
        public string Photos;
        public string PhotoDesc;
        public string XY;
        public int Progress;
        public string Reporter;

        /// <summary>
        /// Day is an int and Date is a string, set separately; nothing here ties one to the other,
        /// so callers must keep the two consistent.
        /// </summary>
        public ProjectLogByMonthModel()
        {
            Day = 0;
            Date = "";
            ProjectDesc = "";
            Photos = "";
            PhotoDesc = "";
            XY = "";
            Progress = 0;
            Reporter = "";
        }
    }
    //爆管事件
    public class TubeEventModel
    {
        /// <summary>
        /// EventSource is not set here and stays null, while all the other strings start empty.
        /// </summary>
        public TubeEventModel()
        {
            EventCode = "";
            EventName = "";
            EventState = "";
            Reporter = "";
            ReportDepart = "";
            ReportTime = "";
            DealStation = "";
            Address = "";
            PipeDN = "";
            XY = "";
        }
        public string EventCode;
        public string EventName;
        public string EventSource;
        public string EventState;
        public string Reporter;
        public string ReportDepart;
        public string ReportTime;
        public string DealStation;
        public string Address;
        public string PipeDN;
        public string XY;
    }

    /// <summary>
    /// All three ints start at 0, so a year-month row added without a count reports zero.
    /// </summary>
    public class TubeEventByMonth
    {
        public int Year;
        public int Month;
        public int Sum;
        public TubeEventByMonth()
        {
            Year = 0;
            Month = 0;
            Sum = 0;
        }
    }
    /// <summary>
    /// Percent is a double held apart from Sum and is not computed here, so the caller must fill it
    /// in to match Sum, e.g. 5 of 20 events as 25 or 0.25 on whatever scale the caller uses.
    /// </summary>
    public class TubeEventByStation
    {
        public string Station;
        public int Sum;
        public double Percent;
        public TubeEventByStation()
        {
            Station = "";
            Sum = 0;
            Percent = 0;
        }
    }
    /// <summary>
    /// Diameter is a string label, so diameter rows sort as text unless the caller orders them;
    /// both counts start at 0.
    /// </summary>
    public class TubeEventByDN
    {
        public string Diameter;
        public int HotlineSum;
        public int LeakSum;
        public TubeEventByDN()
        {
            Diameter = "";
            HotlineSum = 0;
            LeakSum = 0;
        }
    }
    //热线案件 进度报警
    public class HotlineEventByMonth
    {
        public int Year;
        public int Month;
        public int Sum;
        /// <summary>
        /// Same shape as TubeEventByMonth but a separate type, so lists of one cannot be passed
        /// where the other is expected.
        /// </summary>
        public HotlineEventByMonth()
        {
            Year = 0;
            Month = 0;
            Sum = 0;
        }
    }
    public class HotlineEventByStation
    {
        /// <summary>
        /// As in TubeEventByStation, Percent is not derived from Sum here and must be set by the
        /// caller.
        /// </summary>
        public HotlineEventByStation()
        {
            Station = "";
            Sum = 0;
            Percent = 0;
        }
        public string Station;
        public int Sum;
        public double Percent;
    }
    public class HotlineEventByType
    {
        /// <summary>
        /// Pairs a type label with a count that starts at 0.
        /// </summary>
        public HotlineEventByType()
        {
            EventType = "";
            Sum = 0;
        }
        public string EventType;
        public int Sum;
    }
    public class HotlineEventInfo
    {
        /// <summary>
        /// ID is a string here, while HotlineModel uses an int ID, so moving values between the two
        /// needs parsing or formatting.
        /// </summary>
        public HotlineEventInfo()
        {
            ID = "";
            EventType = "";
            DealDepart = "";
            XY = "";
        }
        public string ID;
        public string EventType;
        public string DealDepart;
        public string XY;
    }
    public class HotlineEventDetailInfo
    {
        /// <summary>
        /// All eleven strings start empty; both times are text, so ordering by them needs parsing.
        /// </summary>
        public HotlineEventDetailInfo()
        {
            EventCode = "";
            EventType = "";
            EventClass = "";
            State = "";
            ReportDepart = "";
            ReportTime = "";
            DealDepart = "";
            DealTime = "";
            Name = "";
            Address = "";
            TelNO = "";
        }
        public string EventCode;
        public string EventType;
        public string EventClass;
        public string State;
        public string ReportDepart;
        public string ReportTime;
        public string DealDepart;
        public string DealTime;
        public string Name;
        public string Address;
        public string TelNO;
    }

    public class DeviceFault
    {
        /// <summary>
        /// Same ten string members as WaterQuality, all starting empty.
        /// </summary>
        public DeviceFault()
        {
            EventCode = "";
            EventName = "";
            EventState = "";
            Address = "";
            FaultDesc = "";
            ReportTime = "";
            Reporter = "";
            DealTime = "";
            Dealer = "";
            FeedbackInfo = "";
        }
        public string EventCode;
        public string EventName;
        public string EventState;
        public string FaultDesc;
        public string Address;
        public string ReportTime;
        public string Reporter;
        public string DealTime;
        public string Dealer;
        public string FeedbackInfo;
    }

    public class LeakEventStatisticModel
    {
        /// <summary>
        /// Two parallel sets of seven Int32 counters, plain and Today_ prefixed, fourteen in all,
        /// start at 0. Total and Today_Total are ordinary settable values, not sums of the other
        /// counters, so the caller must keep them in step.
        /// </summary>
        public LeakEventStatisticModel()
        {
            this.ReprotStation = "";
            DN100 = 0;
            DN100_300 = 0;
            DN300_600 = 0;
            DN600 = 0;
            Leak_In = 0;
            Leak_Out = 0;
            Total = 0;

            Today_DN100 = 0;
            Today_DN100_300 = 0;
            Today_DN300_600 = 0;
            Today_DN600 = 0;
            Today_Leak_In = 0;
            Today_Leak_Out = 0;
            Today_Total = 0;
        }
        public string ReprotStation { get; set; }
        public Int32 DN100 { get; set; }
        public Int32 DN100_300 { get; set; }
        public Int32 DN300_600 { get; set; }
        public Int32 DN600 { get; set; }
        public Int32 Leak_In { get; set; }
        public Int32 Leak_Out { get; set; }
        public Int32 Total { get; set; }
        public Int32 Today_DN100 { get; set; }
        public Int32 Today_DN100_300 { get; set; }
        public Int32 Today_DN300_600 { get; set; }
        public Int32 Today_DN600 { get; set; }
        public Int32 Today_Leak_In { get; set; }
        public Int32 Today_Leak_Out { get; set; }
        public Int32 Today_Total { get; set; }
    }


    /// <summary>
    /// 内漏事件发生走势
    /// </summary>
    public class LeakEventMonthModel
    {
        /// <summary>
        /// data starts as an empty list, so points can be added directly; each point pairs a text
        /// Date with an Int32 Value.
        /// </summary>
        public LeakEventMonthModel()
        {
            this.ReporterStation = "";
            this.data = new List<TimeData>();

        }
        public string ReporterStation { get; set; }
        public List<TimeData> data { get; set; }
    }

    public class TimeData
    {
        /// <summary>
        /// Date is text, so points sort by their string form unless the caller orders them.
        /// </summary>
        public TimeData()
        {
            this.Date = "";
            this.Value = 0;
        }
        public string Date { get; set; }
        public Int32 Value { get; set; }
    }

    /// <summary>
    /// 抢修事件统计
    /// </summary>
    public class RepairEventStatisticModel
    {
        /// <summary>
        /// The station label starts empty and the three counters start at 0.
        /// </summary>
        public RepairEventStatisticModel()
        {
            this.ReprotStation = "";
            this.ThirdParty = 0;
            this.SelfCheck = 0;
            this.Squib = 0;
        }
        public string ReprotStation { get; set; }
        public Int32 ThirdParty { get; set; }
        public Int32 SelfCheck { get; set; }
        public Int32 Squib { get; set; }
    }

    /// <summary>
    /// 隐患清单
    /// </summary>
    public class HiddenDangerNumCountModel
    {
        /// <summary>
        /// totalNum is stored apart from the four counts and is not computed from them; counts of
        /// 1, 2, 3 and 4 give a total of 10 only if the caller sets it.
        /// </summary>
        public HiddenDangerNumCountModel()
        {
            totalNum = 0;
            oneNum = 0;
            twoNum = 0;
            threeNum = 0;
            fourNum = 0;
        }
        public int totalNum;
        public int oneNum;
        public int twoNum;
        public int threeNum;
        public int fourNum;
    }

    public class HiddenDangersPZModel
    {
        /// <summary>
        /// All nine strings start empty.
        /// </summary>
        public HiddenDangersPZModel()
        {
            yhjb = "";
            sjzt = "";
            sbbm = "";
            sbsj = "";
            yhnr = "";
            yhzl = "";
            csyy = "";
            yxfw = "";
            clzd = "";
        }
        public string yhjb;
        public string sjzt;
        public string sbbm;
        public string sbsj;
        public string yhnr;
        public string yhzl;
        public string csyy;
        public string yxfw;
        public string clzd;
    }
    #region 爆管事件 热线事件 导入报表
    /// <summary>
    /// 点击预览 查看热线事件
    /// </summary>
    public class HotlineModel
    {
        /// <summary>
        /// Every member starts empty or 0 except FollowState, which starts with the fixed text 跟踪中,
        /// so a new record carries that state until the caller overwrites it.
        /// </summary>
        public HotlineModel()
        {
            ID = 0;
            EventName = "";
            EventCode = "";
            EventState = "";
            FollowState = "跟踪中";
            DealStation = "";
            ReporterName = "";
            ReporterDepart = "";
            ReportTime = "";
            UpdateTime = "";
            UpdateState = "";
            XY = "";
            Summary = "";
            MobileCaller = "";
            TelNum = "";
            CallTime = "";
            Address = "";
            Content = "";
            Surveyor = "";
            SurveyTime = "";
            SurveyRemark = "";
            Solution = "";
            DealResult = "";
            DealRemark = "";
        }
        public int ID;
        public string EventName;
        public string EventCode;
        public string EventState;
        public string FollowState;
        public string DealStation;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string UpdateTime;
        public string UpdateState;
        public string XY;
        public string Summary;
        public string MobileCaller;
        public string TelNum;
        public string CallTime;
        public string Address;
        public string Content;
        public string Surveyor;
        public string SurveyTime;
        public string SurveyRemark;
        public string Solution;
        public string DealResult;
        public string DealRemark;

    }
    // 漏损自查报修率
    public class LeakSelfReportRateModel
    {
        /// <summary>
        /// Sets the strings, several counts and zbl; repaireCount, LeakTotalNumTimely and
        /// HotLineTotalNumTimely are not assigned here and keep the int default of 0, so every
        /// number still starts at zero.
        /// </summary>
        public LeakSelfReportRateModel()
        {
            dateFrom = "";
            dateTo = "";
            department = "";
            LeakTotalNum = 0;
            HotLineTotalNum = 0;
            validLeakCount = 0;
            validLeakCount = 0;
            threeConstructTotal = 0;
            xiaoji = 0;
            zbl = 0.0;
        }
        public string dateFrom;
        public string dateTo;
        public string department;
        public int LeakTotalNum;
        public int HotLineTotalNum;
        public int LeakTotalNumTimely;
        public int HotLineTotalNumTimely;

        public int threeConstructTotal;
        public int repaireCount;
        public int validLeakCount;
        public int xiaoji;
        public double zbl;
    }
    // 抢修修复率-----营业所角度
    public class RushRepairTimelyRateModel
    {
        /// <summary>
        /// No rate is stored, so a ratio such as LeakTotalNumTimely over LeakTotalNum must be
        /// computed by the reader; with ints, 8 / 10 gives 0 unless one side is cast to double
        /// first, and a zero total needs its own case.
        /// </summary>
        public RushRepairTimelyRateModel()
        {
            dateFrom = "";
            dateTo = "";
            department = "";
            LeakTotalNum = 0;
            HotLineTotalNum = 0;
            LeakTotalNumTimely = 0;
            HotLineTotalNumTimely = 0;

        }
        public string dateFrom;
        public string dateTo;
        public string department;
        public int LeakTotalNum;
        public int HotLineTotalNum;
        public int LeakTotalNumTimely;
        public int HotLineTotalNumTimely;
    }
    // 查修完成情况  --查漏队角度，--人角度
    public class LeakTaskFinishModel //为了在前台统计漏损量   “跟踪中的”
    {
        /// <summary>
        /// One counter for each of the fourteen fixed diameter classes from DN15 to DN1000, plus
        /// TotalNum, OutLeakNum and FinishSum, all starting at 0; TotalNum is not derived from the
        /// diameter counters.
        /// </summary>
        public LeakTaskFinishModel()
        {
            UserName = "";
            DN15_Num = 0;
            DN20_Num = 0;
            DN25_Num = 0;
            DN40_Num = 0;
            DN50_Num = 0;
            DN100_Num = 0;
            DN150_Num = 0;
            DN200_Num = 0;
            DN300_Num = 0;
            DN400_Num = 0;
            DN500_Num = 0;
            DN600_Num = 0;
            DN800_Num = 0;
            DN1000_Num = 0;
            TotalNum = 0;
            OutLeakNum = 0;
            FinishSum = 0;
        }
        public string UserName;
        public int DN15_Num;
        public int DN20_Num;
        public int DN25_Num;
        public int DN40_Num;
        public int DN50_Num;
        public int DN100_Num;
        public int DN150_Num;
        public int DN200_Num;
        public int DN300_Num;
        public int DN400_Num;
        public int DN500_Num;
        public int DN600_Num;
        public int DN800_Num;
        public int DN1000_Num;
        public int TotalNum;
        public int OutLeakNum;
        public int FinishSum;

    }
    // 巡检踏勘情况
    public class PatrolSceneModel
    {
        /// <summary>
        /// All nine members, the dates included, are strings starting empty, so sorting or
        /// comparing by date needs parsing.
        /// </summary>
        public PatrolSceneModel()
        {
            Date = "";
            FinishDate = "";
            Addr = "";
            Cariber = "";
            Eventtype = "";
            EventId = "";
            TubeStock = "";
            PatrolMan = "";
            Remark = "";
        }
        public string Date;// 发现日期
        public string FinishDate; //完成日期
        public string Addr; //漏点位置
        public string Cariber; //管径
        public string Eventtype; //重复点信息
        public string EventId; //案件ID
        public string TubeStock; //管道材质
        public string PatrolMan; //巡检人
        public string Remark; //备注
    }

    // 完成情况统计
    public class CompletionRateModel
    {
        /// <summary>
        /// missionTotalNum and completedMissionNum are strings, so a ratio such as 3 of 4 needs
        /// both parsed first; an empty string makes int.Parse throw a FormatException.
        /// </summary>
        public CompletionRateModel()
        {
            year = "";
            month = "";
            department = "";
            person = "";
            missionTotalNum = "";
            completedMissionNum = "";
        }
        public string year;
        public string month;
        public string department;
        public string person; //姓名
        public string missionTotalNum; //任务总数
        public string completedMissionNum;//已完成任务数
    }

    /// <summary>
    /// Twelve auto-properties, all set to empty; ApprovalFile and CompletionFile hold any file
    /// reference as text.
    /// </summary>
    public class ReplyFormModel //复函模型
    {
        public ReplyFormModel()
        {
            ID = "";
            ProjectType = "";
            ProjectName = "";
            PlanBeginDate = "";
            PlanEndDate = "";
            ConstructDepart = "";
            ApprovalSignDepart = "";
            ApprovalFile = "";
            CompletionSignDepart = "";
            CompletionFile = "";
            ReportTime = "";
            ProjectDesc = "";
        }
        public string ID { get; set; }
        public string ProjectType { get; set; }
        public string ProjectName { get; set; }
        public string PlanBeginDate { get; set; }
        public string PlanEndDate { get; set; }
        public string ConstructDepart { get; set; }
        public string ApprovalSignDepart { get; set; }
        public string ApprovalFile { get; set; }
        public string CompletionSignDepart { get; set; }
        public string CompletionFile { get; set; }
        public string ReportTime { get; set; }
        public string ProjectDesc { get; set; }
    }

    #endregion


    #region 科室信息、工程信息
    //工程信息
    public class ProjectInfoModel//变电所工程信息
    {

        public string ID;
        public string CaseNo;
        public string ProjectType;
        public string ProjectName;
        public string PlanFund;
        public string FundSource;
        public string ApprovalTime;
        public string PlanBeginDate;
        public string PlanEndDate;
        public string DealStation;
        public string ProjectDesc;
        public string Reporter;
        public string ReportTime;
        public string PlanArea;
        public string IsBigProject;
        public string Team;
        public string ActiveName;
        public string ConstructProgress;
        public string Photo;
        public string ProjectContractNo; //工程合同号
        public string ProjectReplyNo;   //工程复函号
        /// <summary>
        /// ApprovalTime is the one string not set here and stays null; every other string starts
        /// empty.
        /// </summary>
        public ProjectInfoModel()
        {
            ID = "";
            CaseNo = "";
            ProjectType = "";
            ProjectName = "";
            PlanFund = "";
            FundSource = "";
            PlanBeginDate = "";
            PlanEndDate = "";
            DealStation = "";
            ProjectDesc = "";
            Reporter = "";
            ReportTime = "";
            PlanArea = "";
            IsBigProject = "";
            Team = "";
            ActiveName = "";
            ConstructProgress = "";
            Photo = "";
            ProjectContractNo = "";
            ProjectReplyNo = "";
            // A fresh ProjectLogByMonthModel with its own defaults (empty strings, Day and
            // Progress at 0), so each project owns a separate log and reading Log needs no null
            // check.
            Log = new ProjectLogByMonthModel();

        }

        public ProjectLogByMonthModel Log;//工程一月份进展

    }


    /// <summary>
    /// 跟踪内容
    /// </summary>

    public class InfoFollowModel
    {
        /// <summary>
        /// ID is an int starting at 0; the nine strings start empty.
        /// </summary>
        public InfoFollowModel()
        {
            ID = 0;
            EventCode = "";
            MainStatus = "";
            DealStation = "";
            ReportTime = "";
            FollowTime = "";
            Result = "";
            Remark = "";
            Follower = "";
            FillTime = "";
        }
        public int ID;
        public string EventCode;
        public string MainStatus;
        public string DealStation;
        public string ReportTime;
        public string FollowTime;
        public string Result;
        public string Remark;
        public string Follower;
        public string FillTime;
    }

    //立项模板
    public class ProjectPlanModel
    {
        //材料
        public ProjectPlanModel()
        {
            // Only eight of the eleven properties are set here; PlanMaker, PlanArea and IsStart
            // stay null until assigned.
            ID = "";
            ProjectType = "";
            ProjectName = "";
            PlanFund = "";
            PlanBeginDate = "";
            PlanEndDate = "";
            PlanMakeTime = "";
            ProjectDesc = "";
        }
        public string ID { get; set; }
        public string ProjectType { get; set; }
        public string ProjectName { get; set; }
        public string PlanFund { get; set; }
        public string PlanBeginDate { get; set; }
        public string PlanEndDate { get; set; }
        public string PlanMakeTime { get; set; }
        public string PlanMaker { get; set; }
        public string ProjectDesc { get; set; }
        public string PlanArea { get; set; }
        public string IsStart { get; set; }
    }

    //付款登记实体
    public class PaymentModel
    {
        public string ID;
        public string CaseNO;
        public string PayType;
        public string PayMoney;
        public string PayDate;
        public string PayDepartment;
        public string RecordMan;
        public string Remark;
        public string Files;

        /// <summary>
        /// PayMoney and PayDate are text, so totals or date ordering need parsing first; all nine
        /// strings start empty.
        /// </summary>
        public PaymentModel()
        {
            ID = "";
            CaseNO = "";
            PayType = "";
            PayMoney = "";
            PayDate = "";
            PayDepartment = "";
            RecordMan = "";
            Remark = "";
            Files = "";
        }
    }

    //历史遗留管线工程信息模型
    public class ProjectHistoryModel
    {
        public string ID;//id
        public string ContractNo; //合同编号
        public string ProjectType;//工程类别
        public string ProjectName; //工程项目名称
        public string ConsDepartment; //施工单位
        public string ContractCost;//合同金额
        public string ReceiveCost; //已付金额
        public string LaborCost;//人工费
        public string ProjectCost;//材料费用
        public string AuditCost;//审计金额
        public string ProjectState;//当前状态
        public string ProjectDepartment; //项目部
        public string Remark;//备忘录

        /// <summary>
        /// The money members ContractCost, ReceiveCost, LaborCost, ProjectCost and AuditCost are
        /// strings, so sums or comparisons need parsing; all thirteen start empty.
        /// </summary>
        public ProjectHistoryModel()
        {
            ID = "";
            ContractNo = "";
            ProjectType = "";
            ProjectName = "";
            ConsDepartment = "";
            ContractCost = "";
            ReceiveCost = "";
            LaborCost = "";
            ProjectCost = "";
            AuditCost = "";
            ProjectState = "";
            ProjectDepartment = "";
            Remark = "";
        }

    }

    /// <summary>
    /// 施工日志模型
    /// </summary>
    public class ReportLogModel
    {

        public string ID;
        public string CaseNo; //案件编号
        public string ReportDate;//报告日期
        public string Weather;//天气
        public string ProjectFinishInfo; //工程完成工作量描述
        public string ToSolveProblem; //待解决问题
        public string CoveringDepth; //覆土深度
        public string PipeJunction;//通过管线交叉点 支管点
        public string TrenchDepth; //沟槽深度
        public string BackFillMaterial; //回填材料
        public string HiddenProject;//隐蔽工程
        public string Records;//特殊情况记录
        public string FinishProgress;//工程完成进度
        public string ReportMan; //报告人
        public string XY;

        /// <summary>
        /// PipeJunction is not set here and stays null; the other fourteen strings start empty.
        /// </summary>
        public ReportLogModel()
        {
            ID = "";
            CaseNo = "";
            ReportDate = "";
            Weather = "";
            ProjectFinishInfo = "";
            ToSolveProblem = "";
            CoveringDepth = "";
            TrenchDepth = "";
            BackFillMaterial = "";
            HiddenProject = "";
            Records = "";
            FinishProgress = "";
            ReportMan = "";
            XY = "";
        }
    }


    //维修零星工程实体类
    public class OddProjectModel
    {
        public string ID;
        public string ProjectType;//工程分类
        public string ProjectName;//工程名称
        public string ProjectAddr;//工程地址
        public string ProjectState;//当前状态
        public string ConstructArea;//施工范围
        public string ConstructDate;//施工时间
        public string PredictFund;//预估资金
        public string SettleFund;//结算资金
        public string GISState;//GIS更新状态
        public string Remark;//备注（简述）
        public string Files;//相关资料（施工前、中、后照片或录像）

        /// <summary>
        /// All twelve strings start empty; PredictFund and SettleFund are text, so comparing them
        /// needs parsing.
        /// </summary>
        public OddProjectModel()
        {
            ID = "";
            ProjectType = "";
            ProjectName = "";
            ProjectAddr = "";
            ProjectState = "";
            ConstructArea = "";
            ConstructDate = "";
            PredictFund = "";
            SettleFund = "";
            GISState = "";
            Remark = "";
            Files = "";
        }
    }

    //工程进度模型
    public class ProgressInfoModel
    {

        public string ID;
        public string CaseNO;
        public string ProgressInfo;
        public string Files;
        public string Reporter;
        public string ReportTime;

        /// <summary>
        /// Files is a single string, so several attachments must share one value in whatever form
        /// the caller chooses.
        /// </summary>
        public ProgressInfoModel()
        {
            ID = "";
            CaseNO = "";
            ProgressInfo = "";
            Files = "";
            Reporter = "";
            ReportTime = "";
        }
    }

    //工程概况
    public class ProjectOverviewModel
    {
        /// <summary>
        /// EventState and BusinessType are not set here and stay null. IsRelatedCase and IsStick
        /// are ints starting at 0, while IsCreate and IsReport are strings starting empty, so flags
        /// here come in two forms.
        /// </summary>
        public ProjectOverviewModel()
        {
            ID = 0;
            EventCode = "";
            FlowName = "";
            CaseNo = "";
            ProjectType = "";
            ActiveName = "";
            UndertakeMan = "";
            ProjectState = "";
            ApprovalTime = "";
            ReportDepart = "";
            PlanFund = "";
            Reporter = "";
            ProjectName = "";
            Desc = "";
            BizCode = "";
            EventName = "";
            EventMainTable = "";
            FieldGroup = "";
            SummaryField = "";
            IsCreate = "";
            IsReport = "";
            IsRelatedCase = 0;
            IsStick = 0;
            RelateEvents = "";
            RelateFields = "";

        }

        public int ID;
        public string EventCode;
        public string FlowName;
        public string CaseNo;
        public string ProjectType;
        public string ActiveName;
        public string UndertakeMan;
        public string ProjectState;
        public string ApprovalTime;
        public string ReportDepart;
        public string PlanFund;
        public string Reporter;
        public string ProjectName;
        public string Desc;
        public string BizCode;
        public string EventName;
        public string EventState;
        public string BusinessType;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;
        public string RelateEvents;
        public string RelateFields;

    }


    //设备采购付款结算信息
    public class DevicePaymentModel
    {
        public string ID;
        public string CaseNo;
        public string Name;
        public string PayMoney;
        public string Remark;
        public string RecordMan;
        public string PayDate;
        public string BillFile;
        public string ListFile;
        public string InPlan;//计划外采购
        /// <summary>
        /// All ten strings start empty; PayMoney and PayDate are text like the other payment
        /// models.
        /// </summary>
        public DevicePaymentModel()
        {
            ID = "";
            CaseNo = "";
            Name = "";
            PayMoney = "";
            PayDate = "";
            InPlan = "";
            RecordMan = "";
            Remark = "";
            BillFile = "";
            ListFile = "";
        }
    }
    #endregion

    public class ProjectTypeNum
    {
        /// <summary>
        /// Pairs a type label with a count that starts at 0.
        /// </summary>
        public ProjectTypeNum()
        {
            ProjectType = "";
            Num = 0;
        }

        public string ProjectType { get; set; }
        public int Num { get; set; }
    }
}
