// Written from their callers: the entities that the patrol standard's operations fill and answer, which no
// file of the part holds (each member as the files set and read it).
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 巡检任务
    /// </summary>
    [DataContract]
    public class TaskInfo
    {
        /// <summary>
        /// Every string member starts as an empty string and Equipment as an empty list, so a task
        /// built with new TaskInfo() can be filled field by field and read without null checks on
        /// those members. Area is not set and stays null, and the int and double members start at
        /// 0. The data-contract serializers do not run this constructor when they read a TaskInfo
        /// back, so members absent from the incoming message come back null or 0, not "".
        /// </summary>
        public TaskInfo()
        {
            Type = "";
            Code = "";
            Name = "";
            CycleName = "";
            AreaName = "";
            FilterID = "";
            FilterName = "";
            // An empty list rather than null lets callers add 工单设备反馈配置表 entries at once. Each
            // entry carries its own FeedbackDicItems list, so a task can hold two levels of
            // feedback configuration.
            Equipment = new List<工单设备反馈配置表>();
            Travel = "";
            Creator = "";
            Station = "";
            CreateTime = "";
            StartTime = "";
            EndTime = "";
            Where = "";
            UserIDs = "";
            UserNames = "";
            Description = "";
            CheckState = "";
            TaskDesc = "";
            FloodPreventionLevel = "";
        }
        /// <summary>
        /// Only members marked DataMember take part in data-contract serialization, and each
        /// member's name becomes its element name by default. Renaming or removing a member here
        /// changes what clients send and receive.
        /// </summary>
        [DataMember]
        public int ID { get; set; }
        /// <summary>
        /// PlanID holds only the plan's number and starts at 0; the task does not carry the
        /// PlanInfo object itself.
        /// </summary>
        [DataMember]
        public int PlanID { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string Code { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public int CycleID { get; set; }
        [DataMember]
        public string CycleName { get; set; }
        [DataMember]
        public int AreaID { get; set; }
        [DataMember]
        public string AreaName { get; set; }
        /// <summary>
        /// Area is the only reference member the constructor leaves unset. Code that reads
        /// Area.Name or Area.KeyPoints on a task must first check it for null; AreaID and AreaName
        /// can be set without it.
        /// </summary>
        [DataMember]
        public AreaInfo Area { get; set; }
        [DataMember]
        public string FilterID { get; set; }
        [DataMember]
        public string FilterName { get; set; }
        [DataMember]
        public List<工单设备反馈配置表> Equipment { get; set; }
        /// <summary>
        /// TolenceTime is an int here but a string on PlanInfo, so moving a value from a plan to a
        /// task needs a parse, and an empty plan value has no int form.
        /// </summary>
        [DataMember]
        public int TolenceTime { get; set; }
        [DataMember]
        public string Travel { get; set; }
        [DataMember]
        public string Creator { get; set; }
        [DataMember]
        public string Station { get; set; }
        [DataMember]
        public string CreateTime { get; set; }
        [DataMember]
        public string StartTime { get; set; }
        [DataMember]
        public string EndTime { get; set; }
        [DataMember]
        public string Where { get; set; }
        [DataMember]
        public string UserIDs { get; set; }
        [DataMember]
        public string UserNames { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string CheckState { get; set; }
        /// <summary>
        /// IsSend and IsFinish are ints that start at 0. A freshly built task therefore reads 0 for
        /// both, which cannot be told apart from a value deliberately set to 0.
        /// </summary>
        [DataMember]
        public int IsSend { get; set; }
        [DataMember]
        public int IsFinish { get; set; }
        /// <summary>
        /// These four counters and the two lengths below are plain stored values. Nothing in this
        /// class derives ArriveSum from TotalSum or PipeLenth from TotalLength, so whoever fills
        /// the task must keep them consistent; on a new task all six read 0.
        /// </summary>
        [DataMember]
        public int TotalSum { get; set; }
        [DataMember]
        public int ArriveSum { get; set; }
        [DataMember]
        public int TotalFBSum { get; set; }
        [DataMember]
        public int FeedbackSum { get; set; }
        [DataMember]
        public double PipeLenth { get; set; }
        [DataMember]
        public double TotalLength { get; set; }
        [DataMember]
        public string TaskDesc { get; set; }
        [DataMember]
        public string FloodPreventionLevel { get; set; }
    }

    /// <summary>
    /// 巡检任务（含送审与审核信息）
    /// </summary>
    public class TaskInfoV1
    {
        /// <summary>
        /// This has the same shape as TaskInfo, but without the data-contract attributes, Equipment
        /// and Where, and with six extra strings for the sending and examining steps. The
        /// constructor gives every string member an empty value, leaves Area null and the numbers
        /// at 0. Neither type derives from the other, so copying between TaskInfo and TaskInfoV1
        /// has to be done member by member.
        /// </summary>
        public TaskInfoV1()
        {
            Type = "";
            Code = "";
            Name = "";
            CycleName = "";
            AreaName = "";
            FilterID = "";
            FilterName = "";
            Travel = "";
            Creator = "";
            Station = "";
            CreateTime = "";
            StartTime = "";
            EndTime = "";
            UserIDs = "";
            UserNames = "";
            Description = "";
            CheckState = "";
            TaskDesc = "";
            senderName = "";
            SendTime = "";
            SendRemark = "";
            ExaminerName = "";
            ExamineTime = "";
            ExamineRemark = "";
            FloodPreventionLevel = "";
        }
        public int ID { get; set; }
        public int PlanID { get; set; }
        public string Type { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int CycleID { get; set; }
        public string CycleName { get; set; }
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        /// <summary>
        /// Area stays null after construction, as on TaskInfo, so reads through it need a null
        /// check.
        /// </summary>
        public AreaInfo Area { get; set; }
        public string FilterID { get; set; }
        public string FilterName { get; set; }
        public int TolenceTime { get; set; }
        public string Travel { get; set; }
        public string Creator { get; set; }
        public string Station { get; set; }
        public string CreateTime { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string UserIDs { get; set; }
        public string UserNames { get; set; }
        public string Description { get; set; }
        public string CheckState { get; set; }
        public int IsSend { get; set; }
        public int IsFinish { get; set; }
        public int TotalSum { get; set; }
        public int ArriveSum { get; set; }
        public int TotalFBSum { get; set; }
        public int FeedbackSum { get; set; }
        public double PipeLenth { get; set; }
        public double TotalLength { get; set; }
        public string TaskDesc { get; set; }
        /// <summary>
        /// senderName begins with a lower-case letter, and any serializer that writes member names
        /// writes it with exactly that spelling.
        /// </summary>
        public string senderName { get; set; }
        public string SendTime { get; set; }
        public string SendRemark { get; set; }
        public string ExaminerName { get; set; }
        public string ExamineTime { get; set; }
        public string ExamineRemark { get; set; }
        public string FloodPreventionLevel { get; set; }
    }

    /// <summary>
    /// 巡检计划
    /// </summary>
    public class PlanInfo
    {
        /// <summary>
        /// The constructor starts every string member as "" and Filter, Equipment and Point as
        /// empty lists, so a plan can be built up and its lists appended to at once. Area stays
        /// null, and the int members (ID, CycleID, AreaID, SeedID, UseFlag, TaskNum, isFlag) start
        /// at 0.
        /// </summary>
        public PlanInfo()
        {
            Name = "";
            CycleName = "";
            AreaName = "";
            FilterIDs = "";
            FilterNames = "";
            Filter = new List<FilterInfo>();
            Equipment = new List<工单设备反馈配置表>();
            Point = new List<PlanPointInfo>();
            // TolenceTime is a string on a plan, though TaskInfo stores it as an int, so an empty
            // plan value cannot be carried over as a number.
            TolenceTime = "";
            Travel = "";
            CreatorName = "";
            Station = "";
            CreateTime = "";
            StartTime = "";
            EndTime = "";
            StartMonth = "";
            StartWeek = "";
            StartWeekday = "";
            Description = "";
            time1 = "";
            time2 = "";
            NeedFeedBack = "";
            WeekEndTask = "";
            fangxunLevel = "";
            Where = "";
            UserIDs = "";
            UserNames = "";
            TimeSapnForTwoOnDay = "";
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public int CycleID { get; set; }
        public string CycleName { get; set; }
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        public AreaInfo Area { get; set; }
        /// <summary>
        /// FilterIDs and FilterNames are single strings kept beside the Filter list. This class
        /// does not tie them together, so changing one does not change the others.
        /// </summary>
        public string FilterIDs { get; set; }
        public string FilterNames { get; set; }
        public List<FilterInfo> Filter { get; set; }
        public List<工单设备反馈配置表> Equipment { get; set; }
        /// <summary>
        /// Point holds PlanPointInfo entries. Like Filter and Equipment, it is never null after
        /// construction unless a caller assigns null.
        /// </summary>
        public List<PlanPointInfo> Point { get; set; }
        public string TolenceTime { get; set; }
        public string Travel { get; set; }
        public string CreatorName { get; set; }
        public string Station { get; set; }
        public string CreateTime { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        /// <summary>
        /// StartMonth, StartWeek and StartWeekday are strings, as are time1, time2, NeedFeedBack,
        /// WeekEndTask and fangxunLevel. Any caller that compares them as numbers has to parse the
        /// text first, and an unset one is "" rather than 0.
        /// </summary>
        public string StartMonth { get; set; }
        public string StartWeek { get; set; }
        public string StartWeekday { get; set; }
        public string Description { get; set; }
        public string time1 { get; set; }
        public string time2 { get; set; }
        public string NeedFeedBack { get; set; }
        public string WeekEndTask { get; set; }
        /// <summary>
        /// SeedID, UseFlag, TaskNum and isFlag are ints that the constructor leaves at 0.
        /// </summary>
        public int SeedID { get; set; }
        public int UseFlag { get; set; }
        public int TaskNum { get; set; }
        public string fangxunLevel { get; set; }
        public int isFlag { get; set; }
        public string Where { get; set; }
        public string UserIDs { get; set; }
        public string UserNames { get; set; }
        public string TimeSapnForTwoOnDay { get; set; }
    }

    /// <summary>
    /// 巡检区域
    /// </summary>
    public class AreaInfo
    {
        /// <summary>
        /// The constructor sets every string to "" and KeyPoints to an empty list. ID, ParentID,
        /// IsExist and the float Area all start at 0, so an area whose parent was never set reads
        /// ParentID 0 and ParentName "".
        /// </summary>
        public AreaInfo()
        {
            Name = "";
            PathPolygon = "";
            AreaPolygon = "";
            PathPolygonStr = "";
            AreaPolygonStr = "";
            AreaType = "";
            Station = "";
            UserIDs = "";
            UserNames = "";
            ParentName = "";
            Points = "";
            PointIDs = "";
            KeyPoints = new List<PatrolKeyPointInfo>();
            FillColor = "";
            FillAlpha = "";
            UpkeepType = "";
            isDutyStation = "";
            BizName = "";
        }
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// PathPolygon and AreaPolygon each have a separate ...Str twin. The class keeps all four
        /// as independent strings, so writing one leaves its twin unchanged.
        /// </summary>
        public string PathPolygon { get; set; }
        public string AreaPolygon { get; set; }
        public string PathPolygonStr { get; set; }
        public string AreaPolygonStr { get; set; }
        public string AreaType { get; set; }
        public string Station { get; set; }
        public string UserIDs { get; set; }
        public string UserNames { get; set; }
        public int ParentID { get; set; }
        public string ParentName { get; set; }
        /// <summary>
        /// Area is a float, whereas the length members on TaskInfo and RetrospectInfo are doubles.
        /// Assigning a double to it needs an explicit cast and keeps only about seven significant
        /// digits.
        /// </summary>
        public float Area { get; set; }
        /// <summary>
        /// Points and PointIDs are plain strings kept beside the KeyPoints list, and nothing here
        /// keeps the three in agreement.
        /// </summary>
        public string Points { get; set; }
        public string PointIDs { get; set; }
        public List<PatrolKeyPointInfo> KeyPoints { get; set; }
        /// <summary>
        /// IsExist is an int, not a bool, and starts at 0.
        /// </summary>
        public int IsExist { get; set; }
        public string FillColor { get; set; }
        public string FillAlpha { get; set; }
        public string UpkeepType { get; set; }
        public string isDutyStation { get; set; }
        public string BizName { get; set; }
    }

    /// <summary>
    /// 巡检周期
    /// </summary>
    public class CycleInfo
    {
        /// <summary>
        /// ID is a string on a cycle, while TaskInfo.CycleID and PlanInfo.CycleID are ints, so
        /// matching a cycle to a task or plan needs a conversion. The constructor sets all five
        /// members to "", so a cycle that was never filled reads as empty text rather than null.
        /// </summary>
        public CycleInfo()
        {
            ID = "";
            Name = "";
            CycleLen = "";
            Unit = "";
            Frequency = "";
        }
        public string ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// CycleLen and Frequency are text too. Arithmetic on a cycle's length has to parse them,
        /// and "" has no numeric value.
        /// </summary>
        public string CycleLen { get; set; }
        public string Unit { get; set; }
        public string Frequency { get; set; }
    }

    /// <summary>
    /// 行进方式
    /// </summary>
    public class TravelInfo
    {
        /// <summary>
        /// Name starts as "" and ID as 0.
        /// </summary>
        public TravelInfo()
        {
            Name = "";
        }
        public int ID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 巡检员
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// Name and StationName start as "" and StationID at 0. StationName is stored, not looked
        /// up from StationID by this class.
        /// </summary>
        public UserInfo()
        {
            Name = "";
            StationName = "";
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public int StationID { get; set; }
        public string StationName { get; set; }
    }

    /// <summary>
    /// 任务稽查
    /// </summary>
    public class TaskCheckInfo
    {
        /// <summary>
        /// Every string starts as "". CheckerID and SenderID are strings here, unlike the int
        /// UserInfo.ID. IsPass is text rather than a bool, so testing it means comparing against
        /// the exact stored string.
        /// </summary>
        public TaskCheckInfo()
        {
            CaseNo = "";
            Name = "";
            CheckerID = "";
            CheckerName = "";
            CheckTime = "";
            SenderID = "";
            SenderName = "";
            CreateTime = "";
            Reason = "";
            IsPass = "";
            Station = "";
        }
        public int ID { get; set; }
        public string CaseNo { get; set; }
        public string Name { get; set; }
        public string CheckerID { get; set; }
        public string CheckerName { get; set; }
        public string CheckTime { get; set; }
        public string SenderID { get; set; }
        public string SenderName { get; set; }
        public string CreateTime { get; set; }
        public string Reason { get; set; }
        public string IsPass { get; set; }
        public string Station { get; set; }
    }

    /// <summary>
    /// 任务回溯（区域、点、线的到位与反馈）
    /// </summary>
    public class RetrospectInfo
    {
        /// <summary>
        /// Every string starts as "" and the counts and lengths at 0. The point members and line
        /// members are separate strings, and this class does not check that they agree with one
        /// another or with ArriveSum, FeedbackSum and TotalSum.
        /// </summary>
        public RetrospectInfo()
        {
            AreaName = "";
            StartTime = "";
            EndTime = "";
            UserIDs = "";
            UserNames = "";
            AreaPolygon = "";
            PathPolygon = "";
            Points = "";
            PointArrive = "";
            PointFeedback = "";
            PointLayer = "";
            PointFieldName = "";
            PointFieldValue = "";
            Lines = "";
            LineArrive = "";
            LineFeedback = "";
            LineLayer = "";
            LineFieldName = "";
            LineFieldValue = "";
        }
        /// <summary>
        /// TaskID and AreaID are the only numeric keys here. AreaName and the polygon strings are
        /// stored beside them; this class does not look them up.
        /// </summary>
        public int TaskID { get; set; }
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string UserIDs { get; set; }
        public string UserNames { get; set; }
        public int ArriveSum { get; set; }
        public int FeedbackSum { get; set; }
        public int TotalSum { get; set; }
        public double PipeLenth { get; set; }
        public double TotalLength { get; set; }
        public string AreaPolygon { get; set; }
        public string PathPolygon { get; set; }
        public string Points { get; set; }
        public string PointArrive { get; set; }
        public string PointFeedback { get; set; }
        public string PointLayer { get; set; }
        public string PointFieldName { get; set; }
        public string PointFieldValue { get; set; }
        public string Lines { get; set; }
        public string LineArrive { get; set; }
        public string LineFeedback { get; set; }
        public string LineLayer { get; set; }
        public string LineFieldName { get; set; }
        public string LineFieldValue { get; set; }
    }

    /// <summary>
    /// 工单表的字段配置
    /// </summary>
    public class 工单表字段配置表
    {
        /// <summary>
        /// The constructor sets the seven string members to "". ID, 只读 and 显示顺序 are ints that start
        /// at 0, so two entries built without a 显示顺序 value share order 0, and their relative order
        /// is left to whatever sorts them.
        /// </summary>
        public 工单表字段配置表()
        {
            表名 = "";
            Name = "";
            别名 = "";
            类型 = "";
            形态 = "";
            配置信息 = "";
            预设值 = "";
        }
        public int ID { get; set; }
        public string 表名 { get; set; }
        public string Name { get; set; }
        public string 别名 { get; set; }
        public string 类型 { get; set; }
        public string 形态 { get; set; }
        /// <summary>
        /// 只读 is an int, not a bool, so callers test it against a number.
        /// </summary>
        public int 只读 { get; set; }
        public string 配置信息 { get; set; }
        public string 预设值 { get; set; }
        public int 显示顺序 { get; set; }
    }

    /// <summary>
    /// 工单设备反馈配置
    /// </summary>
    public class 工单设备反馈配置表
    {
        /// <summary>
        /// The constructor sets every string to "" and FeedbackDicItems to an empty list of
        /// 工单表字段配置表. An equipment entry can therefore collect its field configurations with Add and
        /// no null check.
        /// </summary>
        public 工单设备反馈配置表()
        {
            Name = "";
            LayerName = "";
            LayerFilter = "";
            流程名称 = "";
            节点名称 = "";
            反馈表名 = "";
            字段集 = "";
            Order = "";
            Station = "";
            GroupName = "";
            FeedbackDicItems = new List<工单表字段配置表>();
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public string LayerName { get; set; }
        public string LayerFilter { get; set; }
        public string 流程名称 { get; set; }
        public string 节点名称 { get; set; }
        public string 反馈表名 { get; set; }
        public string 字段集 { get; set; }
        /// <summary>
        /// Order is a string, so sorting entries by it compares text: "10" sorts before "9".
        /// </summary>
        public string Order { get; set; }
        public string Station { get; set; }
        public string GroupName { get; set; }
        public List<工单表字段配置表> FeedbackDicItems { get; set; }
    }

    /// <summary>
    /// 第三方施工监管记录
    /// </summary>
    public class 第三方施工监管表
    {
        /// <summary>
        /// Every member is a string, including the distance and the report time, and each starts as
        /// "". This class has no ID member of its own.
        /// </summary>
        public 第三方施工监管表()
        {
            施工进度 = "";
            施工是否正常 = "";
            施工动态 = "";
            现场照片 = "";
            施工点与管道距离 = "";
            上报人 = "";
            上报时间 = "";
        }
        public string 施工进度 { get; set; }
        public string 施工是否正常 { get; set; }
        public string 施工动态 { get; set; }
        public string 现场照片 { get; set; }
        public string 施工点与管道距离 { get; set; }
        public string 上报人 { get; set; }
        public string 上报时间 { get; set; }
    }

    /// <summary>
    /// 测量点
    /// </summary>
    public class MeasurePoint
    {
        /// <summary>
        /// All members are strings, even ID, TaskID and the electric readings, and each starts as
        /// "". Numeric work on a measure point has to parse text first, and an empty reading has no
        /// numeric value.
        /// </summary>
        public MeasurePoint()
        {
            ID = "";
            TaskID = "";
            MeasureIndex = "";
            PrePointIndex = "";
            MeasureMode = "";
            OriginalPosition = "";
            Position = "";
            PlaceDetail = "";
            CoverType = "";
            MeasurePointType = "";
            BuryHeight = "";
            Distance = "";
            PcmElectric = "";
            PositionElectric = "";
            ElectricDecibel = "";
            ElectricReduction = "";
            Remark = "";
        }
        public string ID { get; set; }
        public string TaskID { get; set; }
        /// <summary>
        /// MeasureIndex and PrePointIndex are strings too, so ordering points by them compares
        /// text, where "10" comes before "2".
        /// </summary>
        public string MeasureIndex { get; set; }
        public string PrePointIndex { get; set; }
        public string MeasureMode { get; set; }
        public string OriginalPosition { get; set; }
        public string Position { get; set; }
        public string PlaceDetail { get; set; }
        public string CoverType { get; set; }
        public string MeasurePointType { get; set; }
        public string BuryHeight { get; set; }
        public string Distance { get; set; }
        public string PcmElectric { get; set; }
        public string PositionElectric { get; set; }
        public string ElectricDecibel { get; set; }
        public string ElectricReduction { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>
    /// 直播用户
    /// </summary>
    public class LiveUserInfo
    {
        /// <summary>
        /// UserName, StreamID, OperTime and PreviewImage start as "", while ID, UserID and
        /// LiveState are ints that start at 0.
        /// </summary>
        public LiveUserInfo()
        {
            UserName = "";
            StreamID = "";
            OperTime = "";
            PreviewImage = "";
        }
        public int ID { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string StreamID { get; set; }
        public string OperTime { get; set; }
        public string PreviewImage { get; set; }
        /// <summary>
        /// LiveState is an int, so a user built without setting it reads 0.
        /// </summary>
        public int LiveState { get; set; }
    }

    /// <summary>
    /// 巡检日志
    /// </summary>
    public class LogInfo
    {
        /// <summary>
        /// The four text members start as "" and ID at 0. 任务编号 is kept as text, not as a number.
        /// </summary>
        public LogInfo()
        {
            任务编号 = "";
            日志描述 = "";
            填报人员 = "";
            上报日期 = "";
        }
        public int ID { get; set; }
        public string 任务编号 { get; set; }
        public string 日志描述 { get; set; }
        public string 填报人员 { get; set; }
        public string 上报日期 { get; set; }
    }

    /// <summary>
    /// 事件分组类型
    /// </summary>
    public class CaseType
    {
        /// <summary>
        /// type is the only member and starts as "".
        /// </summary>
        public CaseType()
        {
            type = "";
        }
        public string type { get; set; }
    }

    /// <summary>
    /// GPS在线报表
    /// </summary>
    public class GPSReport
    {
        /// <summary>
        /// detailInfos starts as an empty list and the three summary members as "". The summaries
        /// are strings stored apart from the list, and this class does not recompute them when rows
        /// are added.
        /// </summary>
        public GPSReport()
        {
            detailInfos = new List<DetailInfo>();
            onlineRate = "";
            averageOnlineTime = "";
            averageOnlineMileage = "";
        }
        public List<DetailInfo> detailInfos { get; set; }
        public string onlineRate { get; set; }
        public string averageOnlineTime { get; set; }
        public string averageOnlineMileage { get; set; }
    }

    /// <summary>
    /// GPS在线报表的人员明细
    /// </summary>
    public class DetailInfo
    {
        /// <summary>
        /// Every member of a detail row is a string starting as "", including onlineDuration,
        /// onlineMileage and eventReportNum. Totals over detailInfos therefore have to parse each
        /// value and decide how to treat "".
        /// </summary>
        public DetailInfo()
        {
            ID = "";
            userName = "";
            station = "";
            eventReportNum = "";
            onlineTime = "";
            offlineTime = "";
            onlineDuration = "";
            onlineMileage = "";
            date = "";
            ifOnline = "";
        }
        public string ID { get; set; }
        public string userName { get; set; }
        public string station { get; set; }
        public string eventReportNum { get; set; }
        public string onlineTime { get; set; }
        public string offlineTime { get; set; }
        public string onlineDuration { get; set; }
        public string onlineMileage { get; set; }
        public string date { get; set; }
        public string ifOnline { get; set; }
    }

    /// <summary>
    /// 第三方施工上报
    /// </summary>
    public class LFThirdPartyReportInfo
    {
        /// <summary>
        /// Every member of a report row is a string and starts as "".
        /// </summary>
        public LFThirdPartyReportInfo()
        {
            eventCode = "";
            reportTime = "";
            department = "";
            reporter = "";
            constructName = "";
            constructLocation = "";
            constructWay = "";
            whetherCustody = "";
            constructProcess = "";
            eventStatus = "";
        }
        public string eventCode { get; set; }
        public string reportTime { get; set; }
        public string department { get; set; }
        public string reporter { get; set; }
        public string constructName { get; set; }
        public string constructLocation { get; set; }
        public string constructWay { get; set; }
        public string whetherCustody { get; set; }
        public string constructProcess { get; set; }
        public string eventStatus { get; set; }
    }

    /// <summary>
    /// 第三方施工月报（班组）
    /// </summary>
    public class LFThirdPartyMonthReportInfo
    {
        /// <summary>
        /// Each row has one group and twenty string cells, named by a Type number 1 to 5 and a Way
        /// number 1 to 4, and each cell starts as "". The matching totals in
        /// LFThirdPartyMonthReportSumInfo are ints, so summing these cells means parsing each one,
        /// and "" has to be treated as some number or skipped.
        /// </summary>
        public LFThirdPartyMonthReportInfo()
        {
            group = "";
            Type1Way1 = "";
            Type1Way2 = "";
            Type1Way3 = "";
            Type1Way4 = "";
            Type2Way1 = "";
            Type2Way2 = "";
            Type2Way3 = "";
            Type2Way4 = "";
            Type3Way1 = "";
            Type3Way2 = "";
            Type3Way3 = "";
            Type3Way4 = "";
            Type4Way1 = "";
            Type4Way2 = "";
            Type4Way3 = "";
            Type4Way4 = "";
            Type5Way1 = "";
            Type5Way2 = "";
            Type5Way3 = "";
            Type5Way4 = "";
        }
        public string group { get; set; }
        public string Type1Way1 { get; set; }
        public string Type1Way2 { get; set; }
        public string Type1Way3 { get; set; }
        public string Type1Way4 { get; set; }
        public string Type2Way1 { get; set; }
        public string Type2Way2 { get; set; }
        public string Type2Way3 { get; set; }
        public string Type2Way4 { get; set; }
        public string Type3Way1 { get; set; }
        public string Type3Way2 { get; set; }
        public string Type3Way3 { get; set; }
        public string Type3Way4 { get; set; }
        public string Type4Way1 { get; set; }
        public string Type4Way2 { get; set; }
        public string Type4Way3 { get; set; }
        public string Type4Way4 { get; set; }
        public string Type5Way1 { get; set; }
        public string Type5Way2 { get; set; }
        public string Type5Way3 { get; set; }
        public string Type5Way4 { get; set; }
    }

    /// <summary>
    /// 第三方施工月报合计
    /// </summary>
    public class LFThirdPartyMonthReportSumInfo
    {
        /// <summary>
        /// The rows are held in list, which starts empty, beside int totals that all start at 0.
        /// For each Type there is one TypeNSum and four TypeNWayMSum members, all stored, and
        /// nothing here adds the four way totals into the type total. For example, Type1Way1Sum 2
        /// and Type1Way2Sum 3, with the other two at 0, leave Type1Sum at whatever the caller set,
        /// not 5.
        /// </summary>
        public LFThirdPartyMonthReportSumInfo()
        {
            list = new List<LFThirdPartyMonthReportInfo>();
        }
        public List<LFThirdPartyMonthReportInfo> list { get; set; }
        public int Type1Sum { get; set; }
        public int Type1Way1Sum { get; set; }
        public int Type1Way2Sum { get; set; }
        public int Type1Way3Sum { get; set; }
        public int Type1Way4Sum { get; set; }
        public int Type2Sum { get; set; }
        public int Type2Way1Sum { get; set; }
        public int Type2Way2Sum { get; set; }
        public int Type2Way3Sum { get; set; }
        public int Type2Way4Sum { get; set; }
        public int Type3Sum { get; set; }
        public int Type3Way1Sum { get; set; }
        public int Type3Way2Sum { get; set; }
        public int Type3Way3Sum { get; set; }
        public int Type3Way4Sum { get; set; }
        public int Type4Sum { get; set; }
        public int Type4Way1Sum { get; set; }
        public int Type4Way2Sum { get; set; }
        public int Type4Way3Sum { get; set; }
        public int Type4Way4Sum { get; set; }
        public int Type5Sum { get; set; }
        public int Type5Way1Sum { get; set; }
        public int Type5Way2Sum { get; set; }
        public int Type5Way3Sum { get; set; }
        public int Type5Way4Sum { get; set; }
    }

    /// <summary>
    /// 燃气事件统计（班组）
    /// </summary>
    public class GasInfo
    {
        /// <summary>
        /// Group starts as "" and the nine counts at 0. GasNum is stored separately from Level1Num
        /// through Level4Num and Type1Num through Type4Num, and is not derived from either set.
        /// </summary>
        public GasInfo()
        {
            Group = "";
        }
        public string Group { get; set; }
        public int GasNum { get; set; }
        public int Level1Num { get; set; }
        public int Level2Num { get; set; }
        public int Level3Num { get; set; }
        public int Level4Num { get; set; }
        public int Type1Num { get; set; }
        public int Type2Num { get; set; }
        public int Type3Num { get; set; }
        public int Type4Num { get; set; }
    }

    /// <summary>
    /// 事件类型统计（分公司）
    /// </summary>
    public class EventTypeStatisInfo
    {
        /// <summary>
        /// 分公司 starts as "" and each of the six completion and record counts at 0.
        /// </summary>
        public EventTypeStatisInfo()
        {
            分公司 = "";
        }
        public string 分公司 { get; set; }
        public int 消防巡线完成量 { get; set; }
        public int 阀门巡线完成量 { get; set; }
        public int 水表完成量 { get; set; }
        public int 管段巡线完成量 { get; set; }
        public int 巡线施工工地上报记录 { get; set; }
        public int 巡线测压点上报记录 { get; set; }
    }

    /// <summary>
    /// 养护积分
    /// </summary>
    public class MaintenanceIntegral
    {
        /// <summary>
        /// Every member but TotalScore starts as "". TotalScore is not set here, so on a freshly
        /// built object it is null, and code that reads its Length or calls methods on it must
        /// allow for that.
        /// </summary>
        public MaintenanceIntegral()
        {
            UserName = "";
            TYQMaintainANum = "";
            TYQMaintainAScore = "";
            TYQMaintainBNum = "";
            TYQMaintainBScore = "";
            TYQMaintainCNum = "";
            TYQMaintainCScore = "";
            TYQMaintainNum = "";
            TYQMaintainScore = "";
            GSHSecurityCheckNum = "";
            GSHSecurityCheckScore = "";
            BJMaintainNum = "";
            BJMaintainScore = "";
        }
        public string UserName { get; set; }
        /// <summary>
        /// Counts and scores come in string pairs of a Num and a Score for each kind. Adding the
        /// scores into TotalScore means parsing each Score first.
        /// </summary>
        public string TYQMaintainANum { get; set; }
        public string TYQMaintainAScore { get; set; }
        public string TYQMaintainBNum { get; set; }
        public string TYQMaintainBScore { get; set; }
        public string TYQMaintainCNum { get; set; }
        public string TYQMaintainCScore { get; set; }
        public string TYQMaintainNum { get; set; }
        public string TYQMaintainScore { get; set; }
        public string GSHSecurityCheckNum { get; set; }
        public string GSHSecurityCheckScore { get; set; }
        public string BJMaintainNum { get; set; }
        public string BJMaintainScore { get; set; }
        public string TotalScore { get; set; }
    }

    /// <summary>
    /// 设备养护考核（维护员）
    /// </summary>
    public class EquipmentMaintanceInfo
    {
        /// <summary>
        /// Station and 维护员 start as "", 完成调压器保养次数 at 0 and 激励积分 at 0.0.
        /// </summary>
        public EquipmentMaintanceInfo()
        {
            Station = "";
            维护员 = "";
        }
        public string Station { get; set; }
        public string 维护员 { get; set; }
        public int 完成调压器保养次数 { get; set; }
        public double 激励积分 { get; set; }
    }

    /// <summary>
    /// 设备养护考核
    /// </summary>
    public class EquipmentMaintanceAppraiseInfo
    {
        /// <summary>
        /// emInfo starts empty. 合计积分 and 平均积分 are stored doubles that this class never computes
        /// from emInfo, so adding rows leaves them unchanged.
        /// </summary>
        public EquipmentMaintanceAppraiseInfo()
        {
            emInfo = new List<EquipmentMaintanceInfo>();
        }
        public List<EquipmentMaintanceInfo> emInfo { get; set; }
        public double 合计积分 { get; set; }
        public double 平均积分 { get; set; }
    }

    /// <summary>
    /// 设备养护计划完成（站点）
    /// </summary>
    public class EquipmentMaintancePlanFinishInfo
    {
        /// <summary>
        /// Counts are ints, and the two completion rates are strings that start as "", so a rate
        /// holds whatever text the filler wrote. For example, 调压器保养计划数 8 and 调压器保养完成数 6 do not by
        /// themselves put any value into 调压器保养计划完成率.
        /// </summary>
        public EquipmentMaintancePlanFinishInfo()
        {
            Station = "";
            调压器保养计划完成率 = "";
            阀门保养计划完成率 = "";
        }
        public string Station { get; set; }
        public int 调压器保养计划数 { get; set; }
        public int 调压器保养完成数 { get; set; }
        public string 调压器保养计划完成率 { get; set; }
        public int 阀门保养计划数 { get; set; }
        public int 阀门保养完成数 { get; set; }
        public string 阀门保养计划完成率 { get; set; }
    }

    /// <summary>
    /// 设备养护计划完成合计
    /// </summary>
    public class EquipmentMaintancePlanFinishSumInfo
    {
        /// <summary>
        /// info starts as an empty list, the int totals at 0 and the two total rates as "". The
        /// totals are stored values, not sums this class takes over info.
        /// </summary>
        public EquipmentMaintancePlanFinishSumInfo()
        {
            info = new List<EquipmentMaintancePlanFinishInfo>();
            调压器计划合计完成率 = "";
            阀门保养计划合计完成率 = "";
        }
        public List<EquipmentMaintancePlanFinishInfo> info { get; set; }
        public int 调压器保养计划合计 { get; set; }
        public int 调压器保养完成合计 { get; set; }
        public string 调压器计划合计完成率 { get; set; }
        public int 阀门保养计划合计 { get; set; }
        public int 阀门保养完成合计 { get; set; }
        public string 阀门保养计划合计完成率 { get; set; }
    }

    /// <summary>
    /// 设备养护年度计划完成（站点）
    /// </summary>
    public class EquipmentMaintanceYearPlanFinishInfo
    {
        /// <summary>
        /// Every member here is a string starting as "", including the unit counts and the planned
        /// and actual maintenance counts. This differs from the int counts in
        /// EquipmentMaintancePlanFinishInfo.
        /// </summary>
        public EquipmentMaintanceYearPlanFinishInfo()
        {
            Station = "";
            调压器台数 = "";
            调压器年度计划保养台次 = "";
            调压器实际完成保养台次 = "";
            调压器完成率 = "";
            阀门台数 = "";
            阀门年度计划保养台次 = "";
            阀门实际完成保养台次 = "";
            阀门完成率 = "";
        }
        public string Station { get; set; }
        public string 调压器台数 { get; set; }
        public string 调压器年度计划保养台次 { get; set; }
        public string 调压器实际完成保养台次 { get; set; }
        public string 调压器完成率 { get; set; }
        public string 阀门台数 { get; set; }
        public string 阀门年度计划保养台次 { get; set; }
        public string 阀门实际完成保养台次 { get; set; }
        public string 阀门完成率 { get; set; }
    }

    /// <summary>
    /// 设备养护年度计划完成合计
    /// </summary>
    public class EquipmentMaintanceYearPlanFinishSumInfo
    {
        /// <summary>
        /// info starts empty and every total is a string starting as "". Summing the per-station
        /// strings into these totals means parsing each one and formatting the result back to text.
        /// </summary>
        public EquipmentMaintanceYearPlanFinishSumInfo()
        {
            info = new List<EquipmentMaintanceYearPlanFinishInfo>();
            调压器台数合计 = "";
            调压器年度计划保养台次合计 = "";
            调压器实际完成保养台次合计 = "";
            调压器合计完成率 = "";
            阀门台数合计 = "";
            阀门年度计划保养台次合计 = "";
            阀门实际完成保养台次合计 = "";
            阀门合计完成率 = "";
        }
        public List<EquipmentMaintanceYearPlanFinishInfo> info { get; set; }
        public string 调压器台数合计 { get; set; }
        public string 调压器年度计划保养台次合计 { get; set; }
        public string 调压器实际完成保养台次合计 { get; set; }
        public string 调压器合计完成率 { get; set; }
        public string 阀门台数合计 { get; set; }
        public string 阀门年度计划保养台次合计 { get; set; }
        public string 阀门实际完成保养台次合计 { get; set; }
        public string 阀门合计完成率 { get; set; }
    }

    /// <summary>
    /// 隐患整改（站点）
    /// </summary>
    public class HiddenDangerRectificationInfo
    {
        /// <summary>
        /// Station and the five rates start as "" and the ten counts at 0. Each prefix
        /// (HiddenDanger, GD, FJ, TYQ, QT) has a TotalNum, a FinishNum and a rate string, and the
        /// rate is stored, not worked out from the two counts.
        /// </summary>
        public HiddenDangerRectificationInfo()
        {
            Station = "";
            HiddenDangerFinishRate = "";
            GDFinishRate = "";
            FJFinsihRate = "";
            TYQFinishRate = "";
            QTFinishRate = "";
        }
        public string Station { get; set; }
        public int HiddenDangerTotalNum { get; set; }
        public int HiddenDangerFinishNum { get; set; }
        public string HiddenDangerFinishRate { get; set; }
        public int GDTotalNum { get; set; }
        public int GDFinishNum { get; set; }
        public string GDFinishRate { get; set; }
        public int FJTotalNum { get; set; }
        public int FJFinishNum { get; set; }
        /// <summary>
        /// The FJ rate is the member FJFinsihRate, and name-based readers must use that exact
        /// spelling.
        /// </summary>
        public string FJFinsihRate { get; set; }
        public int TYQTotalNum { get; set; }
        public int TYQFinishNum { get; set; }
        public string TYQFinishRate { get; set; }
        public int QTTotalNum { get; set; }
        public int QTFinishNum { get; set; }
        public string QTFinishRate { get; set; }
    }

    /// <summary>
    /// 隐患整改合计
    /// </summary>
    public class HiddenDangerRectificationSumInfo
    {
        /// <summary>
        /// info starts as an empty list, the ten int totals at 0 and the five rate strings as "".
        /// The totals sit beside info and are not recomputed when station rows are added.
        /// </summary>
        public HiddenDangerRectificationSumInfo()
        {
            info = new List<HiddenDangerRectificationInfo>();
            HiddenDangerFinishSumRate = "";
            GDFinishSumRate = "";
            FJFinishSumRate = "";
            TYQFinishSumRate = "";
            QTFinishSumRate = "";
        }
        public List<HiddenDangerRectificationInfo> info { get; set; }
        public int HiddenDangerTotalSum { get; set; }
        public int HiddenDangerFinishSum { get; set; }
        public string HiddenDangerFinishSumRate { get; set; }
        public int GDTotalSum { get; set; }
        public int GDFinishSum { get; set; }
        public string GDFinishSumRate { get; set; }
        public int FJTotalSum { get; set; }
        public int FJFinishSum { get; set; }
        public string FJFinishSumRate { get; set; }
        public int TYQTotalSum { get; set; }
        public int TYQFinishSum { get; set; }
        public string TYQFinishSumRate { get; set; }
        public int QTTotalSum { get; set; }
        public int QTFinishSum { get; set; }
        public string QTFinishSumRate { get; set; }
    }

    /// <summary>
    /// 隐患分类明细
    /// </summary>
    public class HiddenDangerDatailInfo
    {
        /// <summary>
        /// classify and Num start as "". Num is text, so adding up several rows means parsing each
        /// Num.
        /// </summary>
        public HiddenDangerDatailInfo()
        {
            classify = "";
            Num = "";
        }
        public string classify { get; set; }
        public string Num { get; set; }
    }

    /// <summary>
    /// 碰接业务（站点）
    /// </summary>
    public class ImpingBusinessInfo
    {
        /// <summary>
        /// Station starts as "", the two event-number lists start empty and the seven counts at 0.
        /// 取消 and 延迟恢复供气 are stored separately from their lists, so adding a number to a list does
        /// not change its count; a station with three cancelled event numbers still reads 取消 0
        /// until that count is set.
        /// </summary>
        public ImpingBusinessInfo()
        {
            Station = "";
            取消事件编号列表 = new List<string>();
            延迟恢复供气事件编号列表 = new List<string>();
        }
        public string Station { get; set; }
        public int 月碰接数 { get; set; }
        public int 碰接点个数 { get; set; }
        public int A类 { get; set; }
        public int B类 { get; set; }
        public int C类 { get; set; }
        public int 取消 { get; set; }
        public int 延迟恢复供气 { get; set; }
        public List<string> 取消事件编号列表 { get; set; }
        public List<string> 延迟恢复供气事件编号列表 { get; set; }
    }

    /// <summary>
    /// 碰接业务合计
    /// </summary>
    public class ImpingBusinessSumInfo
    {
        /// <summary>
        /// info starts empty and the seven totals at 0. The totals are stored beside info and not
        /// computed from the station rows by this class.
        /// </summary>
        public ImpingBusinessSumInfo()
        {
            info = new List<ImpingBusinessInfo>();
        }
        public List<ImpingBusinessInfo> info { get; set; }
        public int 月碰接数合计 { get; set; }
        public int 碰接点个数合计 { get; set; }
        public int A类合计 { get; set; }
        public int B类合计 { get; set; }
        public int C类合计 { get; set; }
        public int 取消合计 { get; set; }
        public int 延迟恢复供气合计 { get; set; }
    }

    /// <summary>
    /// 离线到位的巡检点（点ID与到位时间）
    /// </summary>
    public class ArrivedTask
    {
        /// <summary>
        /// ArriveTime starts as "" and ID as 0. The time is kept as text, so ordering arrivals by
        /// it compares strings unless a caller parses them.
        /// </summary>
        public ArrivedTask()
        {
            ArriveTime = "";
        }
        public int ID { get; set; }
        public string ArriveTime { get; set; }
    }

    /// <summary>
    /// 轨迹点（手持上报的点；查询时带人员）
    /// </summary>
    public class TracePoint
    {
        /// <summary>
        /// Every string starts as "". ReportDateTime is not set, so it holds default(DateTime),
        /// which is DateTime.MinValue, until a caller fills it. ReportTime and ReportDateTime are
        /// independent members, and this class does not keep them in step.
        /// </summary>
        public TracePoint()
        {
            ReportTime = "";
            UserName = "";
            Provider = "";
            CPU = "";
            Memory = "";
            Battery = "";
        }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string ReportTime { get; set; }
        public DateTime ReportDateTime { get; set; }
        /// <summary>
        /// X and Y sit beside Longitude and Latitude as separate doubles. Nothing here converts one
        /// pair into the other, and all four start at 0.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public string Provider { get; set; }
        public double Accuracy { get; set; }
        public double Speed { get; set; }
        public string CPU { get; set; }
        public string Memory { get; set; }
        public string Battery { get; set; }
        /// <summary>
        /// Distance, Accuracy and Speed are doubles that start at 0, so a point whose Distance was
        /// never set cannot be told apart from one at distance 0.
        /// </summary>
        public double Distance { get; set; }
    }

    /// <summary>
    /// 轨迹聚集点（停留点）
    /// </summary>
    public class ClusterPoint
    {
        /// <summary>
        /// StartTime and EndTime start as "" and every number at 0. Center and Centroid are two
        /// separate coordinate pairs, Count is an int and Duration a double. This class does not
        /// derive Duration from the two times or Count from any list of points.
        /// </summary>
        public ClusterPoint()
        {
            StartTime = "";
            EndTime = "";
        }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double CentroidX { get; set; }
        public double CentroidY { get; set; }
        public double Radius { get; set; }
        public int Count { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public double Duration { get; set; }
    }

    /// <summary>
    /// 一个人员的轨迹聚集点
    /// </summary>
    public class ClusterPointUserList
    {
        /// <summary>
        /// UserName starts as "" and ClusterPoints as an empty list, so a user's cluster points can
        /// be appended at once; UserID starts at 0.
        /// </summary>
        public ClusterPointUserList()
        {
            UserName = "";
            ClusterPoints = new List<ClusterPoint>();
        }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public List<ClusterPoint> ClusterPoints { get; set; }
    }
}
