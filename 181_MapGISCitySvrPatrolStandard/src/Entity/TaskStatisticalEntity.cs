/*
 * Plain data holders for patrol-task statistics, third-party construction areas and events,
 * feedback dictionaries, key points and notes. They contain no logic beyond constructors that
 * preset fields. Each summary class pairs a list of per-task rows (`infos`) with separate total
 * fields, and nothing here computes those totals from the list. Counts, rates, lengths and times
 * are all stored as strings, so any caller that adds, divides or compares them has to parse them
 * first. Classes without a constructor start with the language defaults: null strings, zero ints
 * and a null list.
 */
using System;
using System.Collections.Generic;

namespace MapGISCitySvr_Patrol_Standard.Entity
{
    /// <summary>
    /// 任务统计(合计)
    /// </summary>
    public class TaskStatisticalSum
    {
        /// <summary>
        /// Starts with an empty list and empty text for the sum fields, so a new summary can take
        /// rows right away and its totals read as "" rather than null.
        /// </summary>
        public TaskStatisticalSum()
        {
            // The rows and the totals are independent. Adding to `infos` does not change
            // `arriveNumSum` or any other total, so whoever fills the list must also write the
            // totals to match.
            infos = new List<TaskStatistical>();
            this.arriveNumSum = "";
            this.feedbackNumSum = "";
            this.totalNumSum = "";
            this.feedbackTotalNumSum = "";
            // No rate is derived from its counts here. If `arriveNumSum` is "45" and `totalNumSum`
            // is "60", `arriveRateSum` stays "" until a caller writes a value into it.
            this.arriveRateSum = "";
            this.feedbackRateSum = "";
            // Covered and total line lengths are text with no unit fixed by this class. Computing
            // a coverage rate means parsing both strings, and a "" total gives nothing to divide
            // by.
            this.coverLineLengthSum = "";
            this.totalLineLengthSum = "";
            this.coverRateSum = "";
        }
       /// <summary>
        ///  合计任务统计列表信息
       /// </summary>
        public List<TaskStatistical> infos { get; set; }
        /// <summary>
        /// 已到达关键点总数
        /// </summary>
        public string arriveNumSum { get; set; }
        /// <summary>
        ///已反馈关键点总数
        /// </summary>
        public string feedbackNumSum { get; set; }
        /// <summary>
        ///关键点总数
        /// </summary>
        public string totalNumSum { get; set; }
        /// <summary>
        /// 应反馈关键点总数
        /// </summary>
        public string feedbackTotalNumSum { get; set; }
        /// <summary>
        /// 已到达率
        /// </summary>
        public string arriveRateSum { get; set; }
        /// <summary>
        ///已反馈率
        /// </summary>
        public string feedbackRateSum { get; set; }
        /// <summary>
        ///已巡查长度
        /// </summary>
        public string coverLineLengthSum { get; set; }
        /// <summary>
        ///管线总长度
        /// </summary>
        public string totalLineLengthSum { get; set; }
        /// <summary>
        ///巡查覆盖率
        /// </summary>
        public string coverRateSum { get; set; }
    }
    /// <summary>
    /// 任务统计
    /// </summary>
    public class TaskStatisticalNew
    {
        /// <summary>
        /// Sets each listed field to "", so a newly built row has empty text in place of null for
        /// every column it names.
        /// </summary>
        public TaskStatisticalNew()
        {
            id = "";
            stationName = "";
            userName = "";
            taskName = "";
            // Start and end times are free text with no format checked here. Sorting or comparing
            // them as strings only works if every writer uses the same layout.
            startTime = "";
            endTime = "";
            cycle = "";
            equipment = "";
            // The per-task counts for key points, equipment and feedback are paired with the
            // totals below. Each arrival rate is meant to relate one count to its total, but this
            // class never checks or computes that.
            cruxNum ="";
            equipmentNum = "";
            feedbackNum = "";
            cruxTotalNum = "";
            eqmentTotalNum = "";
            feedbackTotalNum = "";
            // Rates are text filled in by whoever builds the row. With `cruxNum` "3" and
            // `cruxTotalNum` "4`, `cruxArriveRate` remains "" until it is set.
            cruxArriveRate = "";
            eqmentArriveRate = "";
            feedbackRate = "";
            // Stay time, region time and mileage are stored as text with no unit or format given
            // here. Adding them up for a total requires a consistent format across rows.
            stayTimeLong = "";
            regionTimeLong = "";
            regionMileage = "";
            coverLineLength = "";
            totalLineLength = "";
            coverRate = "";
            remark = "";
        }
        /// <summary>
        /// 任务ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        ///站点名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        ///巡查人
        /// </summary>
        public string userName { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string taskName { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string startTime { get; set; }
        /// <summary>
        /// 截止时间
        /// </summary>
        public string endTime { get; set; }
        /// <summary>
        /// 任务周期
        /// </summary>
        public string cycle { get; set; }
        /// <summary>
        /// 巡查工具
        /// </summary>
        public string equipment { get; set; }
        /// <summary>
        /// 到达关键点数
        /// </summary>
        public string cruxNum { get; set; }
        /// <summary>
        /// 到达设备数
        /// </summary>
        public string equipmentNum { get; set; }
        /// <summary>
        ///已反馈管线数
        /// </summary>
        public string feedbackNum { get; set; }
        /// <summary>
        ///关键点总数
        /// </summary>
        public string cruxTotalNum { get; set; }
        /// <summary>
        /// 设备总数
        /// </summary>
        public string eqmentTotalNum { get; set; }
        /// <summary>
        ///应反馈管线总数
        /// </summary>
        public string feedbackTotalNum { get; set; }
        /// <summary>
        ///关键点到达率
        /// </summary>
        public string cruxArriveRate { get; set; }
        /// <summary>
        /// 设备到达率
        /// </summary>
        public string eqmentArriveRate { get; set; }
        /// <summary>
        ///管线反馈率
        /// </summary>
        public string feedbackRate { get; set; }
        /// <summary>
        ///滞留时长
        /// </summary>
        public string stayTimeLong { get; set; }
        /// <summary>
        ///区域用时
        /// </summary>
        public string regionTimeLong { get; set; }
        /// <summary>
        ///距离
        /// </summary>
        public string regionMileage { get; set; }
        /// <summary>
        ///已巡查长度
        /// </summary>
        public string coverLineLength { get; set; }
        /// <summary>
        /// 管线总长度
        /// </summary>
        public string totalLineLength { get; set; }
        /// <summary>
        /// 巡查覆盖率
        /// </summary>
        public string coverRate { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
    /// <summary>
    /// 任务统计(合计)
    /// </summary>
    public class TaskStatisticalSumNew
    {
        /// <summary>
        /// Presets the list and most sum fields to empty values, so a summary of the newer row type
        /// can be filled in place without null checks on those fields.
        /// </summary>
        public TaskStatisticalSumNew()
        {
            // Holds `TaskStatisticalNew` rows, not the rows used by `TaskStatisticalSum`. The two
            // summary classes have different totals and cannot stand in for each other.
            infos = new List<TaskStatisticalNew>();
            this.cruxArriveNumSum = "";
            this.eqmentArriveNumSum = "";
            this.feedbackNumSum = "";
            this.cruxTotalNumSum = "";
            this.eqmentTotalNumSum = "";
            this.feedbackTotalNumSum = "";
            // The summary rates for key points, equipment and feedback are plain text set by the
            // caller. Nothing here derives them from the `Sum` counts above.
            this.cruxRateSum = "";
            this.eqmentRateSum = "";
            this.feedbackRateSum = "";
            // The summary durations are text like the per-row ones. A total built from rows must
            // parse each row's `stayTimeLong` or `regionTimeLong` in the same unit.
            this.stayTimeLongSum = "";
            this.regionTimeLongSum = "";
            this.coverLineLengthSum = "";
            this.totalLineLengthSum = "";
            this.coverRateSum = "";
        }
        /// <summary>
        ///  合计任务统计列表信息
        /// </summary>
        public List<TaskStatisticalNew> infos { get; set; }
        /// <summary>
        /// 到达关键点数合计
        /// </summary>
        public string cruxArriveNumSum { get; set; }
        /// <summary>
        ///到达设备数合计
        /// </summary>
        public string eqmentArriveNumSum { get; set; }
        /// <summary>
        ///已反馈管线数合计
        /// </summary>
        public string feedbackNumSum { get; set; }
        /// <summary>
        /// 关键点总数合计
        /// </summary>
        public string cruxTotalNumSum { get; set; }
        /// <summary>
        ///设备总数合计
        /// </summary>
        public string eqmentTotalNumSum { get; set; }
        /// <summary>
        /// 应反馈管线总数合计
        /// </summary>
        public string feedbackTotalNumSum { get; set; }
        /// <summary>
        ///关键点到达率
        /// </summary>
        public string cruxRateSum { get; set; }
        /// <summary>
        ///设备到达率
        /// </summary>
        public string eqmentRateSum { get; set; }
        /// <summary>
        ///管线反馈率
        /// </summary>
        public string feedbackRateSum { get; set; }
        /// <summary>
        ///滞留时长
        /// </summary>
        public string stayTimeLongSum { get; set; }
        /// <summary>
        ///区域用时
        /// </summary>
        public string regionTimeLongSum { get; set; }
        /// <summary>
        ///总距离
        /// </summary>
        public string regionMileageSum { get; set; }
        /// <summary>
        ///已巡查长度
        /// </summary>
        public string coverLineLengthSum { get; set; }
        /// <summary>
        ///管线总长度
        /// </summary>
        public string totalLineLengthSum { get; set; }
        /// <summary>
        ///巡查覆盖率
        /// </summary>
        public string coverRateSum { get; set; }
    }
    /// <summary>
    /// 第三方施工
    /// </summary>
    public class ThirdPartyConstructionInfo
    {
        /// <summary>
        /// Describes one area with its event, equipment, pipeline and staff counters. Every counter
        /// is a string, and the constructor presets the area fields and the first group of counters
        /// to "".
        /// </summary>
        public ThirdPartyConstructionInfo()
        {
            this.AreaID = "";
            // `ParentID` is described as the upper-level ID. This class does not check that it
            // matches any other area's `AreaID`.
            this.ParentID = "";
            this.AreaName = "";
            this.AreaType = "";
            // The area outline is kept as raw text. Any parsing into geometry happens outside this
            // class.
            this.AreaPolygon = "";
            this.TotalNum = "";
            this.XSFeedbackNum = "";
            this.GKFeedbackNum = "";
            this.FinishNum = "";
            this.MonitorNum = "";
            this.TaskNum = "";
            // Equipment counters come in need/done pairs for arrival and for feedback, and
            // pipeline counters in a need/covered pair. Nothing keeps the done value at or below
            // the need value.
            this.EquipmentNeedArriveNum = "";
            this.EquipmentArrivedNum = "";
            this.EquipmentNeedFeedbackNum = "";
            this.EquipmentFeedbackedNum = "";
            this.PipelineNeedCoverNum = "";
            this.PipelineCoveredNum = "";
            this.OnLineAttendantNum = "";
        }
        /// <summary>
        /// 片区ID
        /// </summary>
        public string AreaID { get; set; }
        /// <summary>
        /// 上级ID
        /// </summary>
        public string ParentID { get; set; }
        /// <summary>
        /// 片区名字
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 片区类型
        /// </summary>
        public string AreaType { get; set; }
        /// <summary>
        /// 片区区域
        /// </summary>
        public string AreaPolygon { get; set; }
        /// <summary>
        /// 事件总数
        /// </summary>
        public string TotalNum { get; set; }
        /// <summary>
        /// 详勘已反馈数
        /// </summary>
        public string XSFeedbackNum { get; set; }
        /// <summary>
        /// 管控已反馈数
        /// </summary>
        public string GKFeedbackNum { get; set; }
        /// <summary>
        /// 已完结数
        /// </summary>
        public string FinishNum { get; set; }
        /// <summary>
        /// 重点关注数
        /// </summary>
        public string MonitorNum { get; set; }
        /// <summary>
        /// 塔吊告警数
        /// </summary>
        public string TaskNum { get; set; }      
        /// <summary>
        /// 需到达设备数
        /// </summary>
        public string EquipmentNeedArriveNum { get; set; }
        /// <summary>
        /// 已到达设备数
        /// </summary>
        public string EquipmentArrivedNum { get; set; }
        /// <summary>
        /// 应反馈的设备数
        /// </summary>
        public string EquipmentNeedFeedbackNum { get; set; }
        /// <summary>
        /// 已反馈设备数
        /// </summary>
        public string EquipmentFeedbackedNum { get; set; }
        /// <summary>
        /// 应巡查管线
        /// </summary>
        public string PipelineNeedCoverNum { get; set; }
        /// <summary>
        /// 已巡查管线
        /// </summary>
        public string PipelineCoveredNum { get; set; }
        /// <summary>
        /// 巡查人员数
        /// </summary>
        public string OnLineAttendantNum { get; set; }
        /// <summary>
        /// 应核查加油站任务数
        /// </summary>
        public string BoosterYHTotalTaskNum { get; set; }
        /// <summary>
        /// 已核查加油站任务数
        /// </summary>
        public string BoosterHFFinishTaskNum { get; set; }
        /// <summary>
        /// 未核查加油站任务数
        /// </summary>
        public string BoosterHFUnFinishTaskNum { get; set; }
        /// <summary>
        /// 应巡查阀井任务数
        /// </summary>
        public string ValveHFTotalTaskNum { get; set; }
        /// <summary>
        /// 已巡查阀井任务数
        /// </summary>
        public string ValveHFFinishTaskNum { get; set; }
        /// <summary>
        /// 未巡查阀井任务数
        /// </summary>
        public string ValveHFUnFinishTaskNum { get; set; }
    }
    /// <summary>
    /// 事件信息
    /// </summary>
    public class ThirdPatryEventInfo
    {
        /// <summary>
        /// Unlike the other classes, this one uses public fields rather than properties. Code that
        /// reflects over properties alone will not see these members.
        /// </summary>
        public int ID;
        public string 事件编号;
        public string 施工点名称;
        public string 管位距离;
        public string 事件状态;
        public string 站点名称;
        /// <summary>
        /// The reporter ID is an int and the reporter's name and department are separate strings.
        /// This class does not check that the three agree.
        /// </summary>
        public int 上报人ID;
        public string 上报人名称;
        public string 上报人部门;
        public string 上报时间;
        public string 上报来源;
        public string 施工地点;
        public string 施工类型;
        /// <summary>
        /// The listed values for construction progress are only a comment; any string is accepted.
        /// </summary>
        public string 施工进度; //已施工 未施工
        public string 施工动态;
        public string 施工单位;
        public string 施工方联系人;
        public string 施工方联系人电话;
        public string 计划开始时间;
        public string 计划结束时间;
        public string 压力级别;
        public string 管线类型;
        /// <summary>
        /// The coordinate position is stored as one string. Its format is set by whoever writes it,
        /// not checked here.
        /// </summary>
        public string 坐标位置;
        public string 是否完成交底;
        public string 现场照片;
        public string 备注;
        public string 操作;
        public string 管控级别;

        /// <summary>
        /// Sets both int IDs to 0 and each text field to "", so a blank event reads as empty text
        /// rather than null.
        /// </summary>
        public ThirdPatryEventInfo()
        {
            this.ID = 0;
            this.事件编号 = "";
            this.施工点名称 = "";
            this.管位距离 = "";
            this.事件状态 = "";
            this.站点名称 = "";
            this.上报人ID = 0;
            this.上报人名称 = "";
            this.上报人部门 = "";
            this.上报时间 = "";
            this.上报来源 = "";
            this.施工地点 = "";
            this.施工类型 = "";
            this.施工动态 = "";
            this.施工进度 = "";
            this.施工单位 = "";
            this.施工方联系人 = "";
            this.施工方联系人电话 = "";
            this.计划开始时间 = "";
            this.计划结束时间 = "";
            this.压力级别 = "";
            this.管线类型 = "";
            this.坐标位置 = "";
            this.是否完成交底 = "";
            this.现场照片 = "";
            this.备注 = "";
            this.操作 = "";
            this.管控级别 = "";
        }
    }
    /// <summary>
    /// 巡线反馈字典
    /// </summary>
    public class FeedbackDicItem
    {
        /// <summary>
        /// This class has no constructor, so `Name`, `FeedbackType`, `DefaultValues` and
        /// `Condition` start as null and the ints start as 0.
        /// </summary>
        public int ID { get; set; }
        public int FilterID { get; set; }
        public string Name { get; set; }
        public string FeedbackType { get; set; }
        public string DefaultValues { get; set; }
        /// <summary>
        /// The enable, trigger and required markers are plain ints rather than bools. This class
        /// gives no meaning to any particular value.
        /// </summary>
        public int IsEnable { get; set; }
        public int IsTrigger { get; set; }
        public string Condition { get; set; }
        public int IsRequired { get; set; }
        /// <summary>
        /// `OrderID` is only stored. Nothing here sorts dictionary items by it.
        /// </summary>
        public int OrderID { get; set; }
    }
    /// <summary>
    /// 巡线反馈信息
    /// </summary>
    public class FeedbackItem
    {
        /// <summary>
        /// Each feedback entry is a name and value pair tied to a point by `PointID`. `Value` is
        /// always text, whatever the item's type.
        /// </summary>
        public int ID { get; set; }
        public int PointID { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
    /// <summary>
    /// Groups feedback dictionary items under a named filter. It has no constructor, so
    /// `FeedbackDicItems` is null until assigned and must be checked before iterating.
    /// </summary>
    public class FilterInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// 用于查询GIS实时状态
        /// </summary>
        public string LayerName { get; set; }
        /// <summary>
        /// The layer filter is kept as opaque text next to `LayerName`. This class does not apply
        /// it.
        /// </summary>
        public string LayerFilter { get; set; }
        /// <summary>
        /// An int flag with no constructor default other than the language's 0.
        /// </summary>
        public int IsExist { get; set; }
        public List<FeedbackDicItem> FeedbackDicItems { get; set; }
    }
    /// <summary>
    /// 关键点
    /// </summary>
    public class KeyPoint
    {
        /// <summary>
        /// Presets IDs, counters and flags to 0 and most text fields to "", so a new key point
        /// reads as not arrived and not fed back until set.
        /// </summary>
        public KeyPoint() 
        {
            this.ID = 0;
            this.Index = 0;
            this.Type = 0;
            this.TaskID = 0;
            this.LayerName = "";
            this.GisLayer = "";
            this.FieldName = "";
            this.FieldValue = "";
            this.Position = "";
            this.Geom = "";
            // `Lenth` is the one floating-point measure here (a double), while `Radius` is an int.
            // Mixing them in arithmetic promotes `Radius` to double.
            this.Lenth = 0;
            // The arrival and feedback markers start at 0. Arrival and feedback times are separate
            // strings that are not cleared or checked against these markers.
            this.IsArrive = 0;
            this.ArriveTime = "";
            this.IsFeedback = 0;
            this.FeedbackMan = 0;
            this.FeedbackTime = "";
            this.FeedbackID = 0;
            this.Remark = "";
            this.KClass = "";
            this.Radius = 0;
            this.Gps = "";
        }
        public int ID { get; set; }
        public int Index { get; set; }
        /// <summary>
        /// `Type` and `Index` are plain ints whose meanings are not defined in this class.
        /// </summary>
        public int Type { get; set; }
        public int TaskID { get; set; }
        public string LayerName { get; set; }
        public string GisLayer { get; set; }
        public string FieldName { get; set; }
        public string FieldValue { get; set; }
        public string Position { get; set; }
        public string Geom { get; set; }
        public double Lenth { get; set; }
        public int IsArrive { get; set; }
        public int ArriveMan { get; set; }
        public string ArriveManName { get; set; }
        public string ArriveTime { get; set; }
        public int IsFeedback { get; set; }
        public int FeedbackMan { get; set; }
        public string FeedbackManName { get; set; }
        public string FeedbackTime { get; set; }
        public int FeedbackID { get; set; }
        public string Remark { get; set; }
        public string KClass { get; set; }
        public int Radius { get; set; }
        /// <summary>
        /// `Gps` is a public field, not a property like the other members. Code that enumerates
        /// properties will skip it.
        /// </summary>
        public string Gps;
    }
    /// <summary>
    /// 点到点
    /// </summary>
    public class NoteInfo
    {
        /// <summary>
        /// Sets both ints to 0 and each text field to "", so a new note has an empty user, time and
        /// detail.
        /// </summary>
        public NoteInfo() {
            this.ID = 0;
            this.UserID = 0;
            this.NoteTime = "";
            this.Detail = "";
            this.Remark = "";
            this.UserName = "";
            this.SN = 0;
            this.Dept = "";
        }
        public int ID { get; set; }
        public int UserID { get; set; }
        /// <summary>
        /// The note time is text with no format enforced. Ordering notes by it depends on a
        /// consistent layout.
        /// </summary>
        public string NoteTime { get; set; }
        public string Detail { get; set; }
        public string Remark { get; set; }
        public string UserName { get; set; }
        /// <summary>
        /// `SN` is an int separate from `ID`. This class does not tie the two together.
        /// </summary>
        public int SN { get; set; }
        public string Dept { get; set; }
    }
}
