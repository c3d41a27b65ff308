//using CityServer.DataTypes.Common;
using System;
using System.Collections.Generic;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// Plain data holder with seventeen public string fields. The constructor sets each one to "",
    /// so a new instance can be read or concatenated without null checks. The class has no methods
    /// and checks no field's format.
    /// </summary>
    public class FloodRiskDealInfo
    {
        public FloodRiskDealInfo()
        {
            具体位置="";
            信息来源="";
            上报人="";
            上报人部门="";
            上报时间="";
            积水原因="";
            积水面积="";
            积水深度="";
            事件描述="";
            处置前照片="";
            处置中照片="";
            处置后照片="";
            到场时间="";
            总结="";
        出动车次="";
        出动人员="";
        费用="";
        }
        public string 具体位置;
        public string 信息来源;
        public string 上报人;
        public string 上报人部门;
        public string 上报时间;
        public string 积水原因;
        /// <summary>
        /// 积水面积 and 积水深度 are strings rather than numbers, so any measurement stored here is text
        /// that the class neither parses nor validates; a caller comparing two depths must convert
        /// them first.
        /// </summary>
        public string 积水面积;
        public string 积水深度;
        public string 事件描述;
        /// <summary>
        /// The three photo fields are separate strings, one per stage; the class does not link them
        /// or require any to be filled, so an instance may carry only some of them.
        /// </summary>
        public string 处置前照片;
        public string 处置中照片;
        public string 处置后照片;
        public string 到场时间;
        public string 总结;
        /// <summary>
        /// 出动车次, 出动人员 and 费用 are text as well; summing them over several instances requires parsing
        /// each value, and an untouched instance contributes "".
        /// </summary>
        public string 出动车次;
        public string 出动人员;
        public string 费用;
    }
    /// <summary>
    /// Plan record whose ten string fields, including both times and the period, all start as "".
    /// Times are kept as text, so ordering PlanStartTime against PlanEndTime depends on whatever
    /// string format the caller writes.
    /// </summary>
    public class floodInfoModel
    {
        public floodInfoModel()
        {
            ID ="";
            GisCode = "";
            GisLayer = "";
            BizName = "";
            PlanStartTime = "";
            PlanEndTime = "";
            PlanPeriod = "";
            PlanName = "";
            PlanUser = "";
            PlanUserID = "";
        }
        /// <summary>
        /// ID is a string here, unlike the int ID used by models such as MainPlanInfo, so an ID
        /// cannot pass between them without conversion.
        /// </summary>
        public string ID;//计划ID
        public string GisCode;//设备编码
        public string GisLayer;//设备图层
        public string BizName;//业务名称
        public string PlanStartTime;//计划开始时间
        public string PlanEndTime;//计划结束时间
        public string PlanPeriod;//计划周期
        public string PlanName;//计划名称
        public string PlanUser;//计划人员
        public string PlanUserID;//计划人员ID
    }

    /// <summary>
    /// Pairs a single alertLevel string with a list of month and count items; nothing ties the
    /// items to that level beyond their being stored in the same object.
    /// </summary>
    public class AlertStatistics
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AlertStatistics()
        {
            alertLevel = "";
            // Creating the list here lets callers Add items right after construction; because the
            // property has a public setter, it can still be replaced afterwards, including with
            // null.
            statisticsList = new List<AlertStatisticsItem>();
        }

        /// <summary>
        /// 预警等级
        /// </summary>
        public string alertLevel { get; set; }

        /// <summary>
        /// 统计信息集合
        /// </summary>
        public List<AlertStatisticsItem> statisticsList { get; set; }
    }

    /// <summary>
    /// 预警统计信息类
    /// </summary>
    public class AlertStatisticsItem
    {
        /// <summary>
        /// 月份
        /// </summary>
        public int month { get; set; }

        /// <summary>
        /// 月份各个预警等级数量
        /// </summary>
        public int count { get; set; }
    }


    /// <summary>
    /// Five int counters that the constructor sets to 0, the same value an int field would get by
    /// default; a new instance therefore reads zero for each category until a caller fills it.
    /// </summary>
    public class FacilityDailyPatrolBasicInfo
    {
        public FacilityDailyPatrolBasicInfo()
        {
            道路 = 0;
            检查井 = 0;
            雨水井 = 0;
            污水井 = 0;
            雨水篦 = 0;
        }
        public int 道路;
        public int 检查井;
        public int 雨水井;
        public int 污水井;
        public int 雨水篦;
    }

    /// <summary>
    /// Fields come in triples: a category count followed by its 已处理 and 维护计划 counts. The suffix 1
    /// to 8 follows the triple's position after the unsuffixed first triple led by 事件总数. Nothing
    /// here computes or checks the counts, so 已处理 plus 维护计划 may exceed the category count, and 事件总数
    /// need not equal the sum of the eight categories.
    /// </summary>
    public class FacilityDailyPatrolOverallInfo
    {
        public FacilityDailyPatrolOverallInfo()
        {
            事件总数 = 0;
            已处理 = 0;
            维护计划 = 0;
            检查井外部问题 = 0;
            已处理1 = 0;
            维护计划1 = 0;
            检查井内部问题 = 0;
            已处理2 = 0;
            维护计划2 = 0;
            雨水口外部问题 = 0;
            已处理3 = 0;
            维护计划3 = 0;
            雨水口内部问题 = 0;
            已处理4 = 0;
            维护计划4 = 0;
            管道结构性问题 = 0;
            已处理5 = 0;
            维护计划5 = 0;
            管道功能性问题 = 0;
            已处理6 = 0;
            维护计划6 = 0;
            倒虹管问题 = 0;
            已处理7 = 0;
            维护计划7 = 0;
            闸阀问题=0;
            已处理8 = 0;
            维护计划8 = 0;
        }
        public int 事件总数;
        public int 已处理;
        public int 维护计划;
        /// <summary>
        /// For example 检查井外部问题 goes with 已处理1 and 维护计划1, and 闸阀问题 with 已处理8 and 维护计划8; renumbering
        /// would shift which category each suffix refers to.
        /// </summary>
        public int 检查井外部问题;
        public int 已处理1;
        public int 维护计划1;
        public int 检查井内部问题;
        public int 已处理2;
        public int 维护计划2;
        public int 雨水口外部问题;
        public int 已处理3;
        public int 维护计划3;
        public int 雨水口内部问题;
        public int 已处理4;
        public int 维护计划4;
        public int 管道结构性问题;
        public int 已处理5;
        public int 维护计划5;
        public int 管道功能性问题;
        public int 已处理6;
        public int 维护计划6;
        public int 倒虹管问题;
        public int 已处理7;
        public int 维护计划7;
        public int 闸阀问题;
        public int 已处理8;
        public int 维护计划8;
    }

    /// <summary>
    /// 数量, 已处置 and 未处置 are stored independently, so 已处置 plus 未处置 equals 数量 only if the caller fills
    /// them that way; with 数量 5 and 已处置 2, 未处置 stays 0 until set to 3.
    /// </summary>
    public class FacilityDailyPatrolTJInfo
    {
        public FacilityDailyPatrolTJInfo()
        {
            位置="";
            病害等级="";
            数量=0;
            已处置=0;
            未处置=0;
            备注="";
        }
        public string 位置;
        public string 病害等级;
        public int 数量;
        public int 已处置;
        public int 未处置;
        public string 备注;
    }

    /// <summary>
    /// Emergency-handling record with twenty-four string fields, each set to "" by the constructor.
    /// Person and time values are kept twice, as separate fields and as a combined field, and the
    /// class does not keep the two forms in step.
    /// </summary>
    public class FacilityEmergencyDealInfo
    {
        public FacilityEmergencyDealInfo()
        {
            位置="";
            设施类别="";
            信息来源="";
            设施编号="";
            问题描述="";
            事件状态="";
            处置前照片="";
            处置中照片="";
            处置后照片="";
            坐标位置="";
            病害="";
            等级="";
            发现人员="";
            发现时间="";
            核实人员="";
            核实时间="";
            发现人员及时间="";
            核实人员及时间="";
            完成内容="";
            是否计量="";
            备注="";
            处置用时 = "";
            处理部门 = "";
            属地街道 = "";
        }
        public string 位置;
        public string 设施类别;
        public string 信息来源;
        public string 设施编号;
        public string 问题描述;
        public string 事件状态;
        public string 处置前照片;
        public string 处置中照片;
        public string 处置后照片;
        /// <summary>
        /// 处置用时 is text rather than a duration type, so it cannot be added or compared as a number
        /// without parsing.
        /// </summary>
        public string 处置用时;
        public string 坐标位置;
        public string 处理部门;
        public string 病害;
        public string 等级;
        public string 发现人员;
        public string 发现时间;
        /// <summary>
        /// 发现人员及时间 is not built from 发现人员 and 发现时间; updating one leaves the other unchanged, and
        /// the same holds for 核实人员及时间 against 核实人员 and 核实时间.
        /// </summary>
        public string 发现人员及时间;
        public string 核实人员及时间;
        public string 核实人员;
        public string 核实时间;
        public string 完成内容;
        /// <summary>
        /// 是否计量 is a string, not a bool, so any yes or no value is whatever text the caller stores;
        /// the "" left by the constructor is neither.
        /// </summary>
        public string 是否计量;
        public string 备注;
        public string 属地街道;
    }

    /// <summary>
    /// Counts for one 位置: overall 上报事件 and 开展处置, then 已处理 and 处理中 pairs, unsuffixed for the whole
    /// and numbered 1 to 3 after 检查井, 雨水篦 and 管线 in declaration order. No total is derived from the
    /// group counts.
    /// </summary>
    public class FacilityEmergencyTJInfo
    {
        public FacilityEmergencyTJInfo()
        {
            上报事件=0;
            开展处置=0;
            位置="";
            已处理=0;
            处理中=0;
            检查井=0;
            已处理1=0;
            处理中1=0;
            雨水篦=0;
            已处理2=0;
            处理中2=0;
            管线=0;
            已处理3=0;
            处理中3=0;
        }
        public string 位置;
        public int 上报事件;
        public int 开展处置;
        public int 已处理;
        public int 处理中;
        public int 检查井;
        public int 已处理1;
        public int 处理中1;
        public int 雨水篦;
        public int 已处理2;
        public int 处理中2;
        public int 管线;
        public int 已处理3;
        public int 处理中3;
    }

    /// <summary>
    /// Maintenance record with an int ID that starts at 0 and strings that start at "", so an ID of
    /// 0 cannot be told apart from one never assigned.
    /// </summary>
    public class FacilityMaintenanceInfo
    {
        public FacilityMaintenanceInfo()
        {
            ID=0;
            业务名称="";
            位置="";
            GIS图层="";
            GIS编号="";
            坐标位置="";
            问题描述="";
            机械="";
            人工="";
            材料="";
            养护前拍照="";
            养护中拍照="";
            养护后拍照="";
            反馈时间="";
        }
        public int ID;
        public string 业务名称;
        public string 位置;
        public string GIS图层;
        public string GIS编号;
        public string 坐标位置;
        public string 问题描述;
        /// <summary>
        /// 人工, 材料 and 机械 are strings, so quantities stored here are text; the constructor assigns
        /// them in a different order from their declaration, which has no effect because each
        /// assignment stands alone.
        /// </summary>
        public string 人工;
        public string 材料;
        public string 机械;
        public string 养护前拍照;
        public string 养护中拍照;
        public string 养护后拍照;
        public string 反馈时间;
    }

    /// <summary>
    /// 序号 is an int starting at 0, while the dates and 工程预算 are strings; the class does no date
    /// ordering or budget arithmetic itself.
    /// </summary>
    public class FacilitySpecialTasksInfo
    {
        public FacilitySpecialTasksInfo()
        {
            序号=0;
            任务来源="";
            合同编号="";
            合同名称="";
            工程概况="";
            开工时间="";
            竣工时间="";
            工程预算="";
            任务进度="";
            实施单位="";
            项目负责人="";
            备注="";
        }
        public int 序号;
        public string 任务来源;
        public string 合同编号;
        public string 合同名称;
        public string 工程概况;
        public string 开工时间;
        public string 竣工时间;
        public string 工程预算;
        public string 任务进度;
        public string 实施单位;
        public string 项目负责人;
        public string 备注;
    }

    /// <summary>
    /// 管道 is stored apart from 雨水管, 污水管 and 雨污合流管 and is not computed from them: a caller setting
    /// those three to 4, 5 and 1 still reads 管道 as 0 until it assigns 10 itself.
    /// </summary>
    public class FacilityStatisticalInfo
    {
        public FacilityStatisticalInfo()
        {
            位置="";
            检查井=0;
            雨水井=0;
            污水井=0;
            管道=0;
            雨水管=0;
            污水管=0;
            雨污合流管=0;
            雨水篦=0;
        }
        public string 位置;
        public int 检查井;
        public int 雨水井;
        public int 污水井;
        public int 管道;
        public int 雨水管;
        public int 污水管;
        public int 雨污合流管;
        public int 雨水篦;
    }

    /// <summary>
    /// Five string fields, each reset to "" by the constructor; there is no numeric key, so two
    /// instances are told apart only by their text.
    /// </summary>
    public class JsgdInfo
    {
        public JsgdInfo()
        {
            GdName="";
            GdType="";
            GdPlace="";
            FixDepart="";
            Fixer="";
        }
        public string GdName;
        public string GdType;
        public string GdPlace;
        public string FixDepart;
        public string Fixer;
    }

    /// <summary>
    /// Num, CopNum, ProNum and UndealNum are independent counters; nothing makes Num equal CopNum
    /// plus ProNum plus UndealNum, so a caller must set all four consistently.
    /// </summary>
    public class MainPlanPro
    {
        public MainPlanPro()
        {
            ProStatus="";
            Num=0;
            CopNum=0;
            ProNum=0;
            UndealNum=0;
        }
        public int Num;
        public string ProStatus;
        public int CopNum;
        public int ProNum;
        public int UndealNum;
    }

    /// <summary>
    /// StartTime and EndTime are text, and Area is a string distinct from AreaName; the class does
    /// not check that the period is ordered or that Area follows any format.
    /// </summary>
    public class SpecialPlanInfo
    {
        public SpecialPlanInfo()
        {
            ID=0;
            ProjectName="";
            ProjectDept="";
            StartTime="";
            EndTime="";
            AreaName="";
            Area="";
        }
        public int ID;
        public string ProjectName;
        public string ProjectDept;
        public string StartTime;
        public string EndTime;
        public string AreaName;
        public string Area;
    }

    /// <summary>
    /// An int ID at 0 and strings at ""; as in SpecialPlanInfo, nothing checks that StartTime comes
    /// before EndTime.
    /// </summary>
    public class MainPlanInfo
    {
        public MainPlanInfo()
        {
            ID=0;
            EquipName="";
            AuditName="";
            AreaName="";
            MaintenanceMan="";
            StartTime="";
            EndTime="";
        }
        public int ID;
        public string EquipName;
        public string AuditName;
        public string AreaName;
        public string MaintenanceMan;
        public string StartTime;
        public string EndTime;
    }

    /// <summary>
    /// Uses auto-properties rather than fields; geometry is a plain string that the class neither
    /// parses nor checks.
    /// </summary>
    public class BizArea
    {
        public BizArea()
        {
            areaName = "";
            geometry = "";
        }
        public string areaName { get; set; }
        public string geometry { get; set; }
    }

    /// <summary>
    /// Each member is an auto-property set to "" in the constructor, so code that reads properties
    /// by reflection finds fifteen string values, none null, on a fresh instance.
    /// </summary>
    public class AlarmEventDetails
    {
        public AlarmEventDetails()
        {
            ReportDept="";
            ReportPerson="";
            StartTime="";
            EndTime="";
            State="";
            HandleStation="";
            EventPicture="";
            EventAudio="";
            EventVedio="";
            Describe="";
            Location="";
            XY="";
            CarUse="";
            PeopleUse="";
            FeeUse="";
        }
        public string ReportDept { get; set; }
        public string ReportPerson { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string State { get; set; }
        public string HandleStation { get; set; }
        public string EventPicture { get; set; }
        public string EventAudio { get; set; }
        public string EventVedio { get; set; }
        public string Describe { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// XY is a single string; the class does not split it into separate numeric values.
        /// </summary>
        public string XY { get; set; }
        public string CarUse { get; set; }
        public string PeopleUse { get; set; }
        public string FeeUse { get; set; }
    }

    /// <summary>
    /// Mixes double readings (水至路面, 水位, 带压高度) that start at 0 with strings that start at "", so a
    /// fresh instance reports 0 for each reading, which looks the same as a measured zero.
    /// </summary>
    public class CheckWellPatrolInfo
    {
        public CheckWellPatrolInfo()
        {
            ID=0;
            位置="";
            井号="";
            GIS坐标="";
            水至路面=0;
            水位=0;
            带压高度=0;
            病害="";
            照片="";
            运行状况="";
            检查人员="";
            检查时间="";
            备注="";
        }
        public int ID;
        public string 位置;
        public string 井号;
        public string GIS坐标;
        public double 水至路面;
        public double 水位;
        public double 带压高度;
        public string 病害;
        public string 照片;
        public string 运行状况;
        public string 检查人员;
        public string 检查时间;
        public string 备注;
    }

    /// <summary>
    /// Seventeen string fields, all reset to "" by the constructor; no field is numeric, so any
    /// count or time here is text.
    /// </summary>
    public class ConstructAndIllegalDetailList
    {
        public ConstructAndIllegalDetailList()
        {
            工程名称="";
            工程类别="";
            工程地点="";
            存在问题="";
            处置措施="";
            巡查人员="";
            巡查时间="";
            整改通知书="";
            核实人员="";
            核实时间="";
            处置前照片="";
            处置中照片="";
            处置后照片="";
            备注="";
            影响设施编号="";
            责任单位及联系电话="";
            核实意见="";
        }
        public string 工程名称;
        public string 工程类别;
        public string 工程地点;
        public string 存在问题;
        public string 处置措施;
        public string 巡查人员;
        public string 巡查时间;
        public string 整改通知书;
        public string 核实人员;
        public string 核实时间;
        public string 处置前照片;
        public string 处置中照片;
        public string 处置后照片;
        public string 备注;
        public string 影响设施编号;
        public string 责任单位及联系电话;
        public string 核实意见;
    }

    /// <summary>
    /// 月份 is a string while the other members are int counters. 总计 is not computed from the four
    /// site counts: with 市政建设工地 2, 房屋建筑工地 3, 地铁工地 1 and 其他工地 0, a caller must still set 总计 to 6
    /// itself.
    /// </summary>
    public class ConstructsiteAndIllegalityInfo
    {
        public ConstructsiteAndIllegalityInfo()
        {
            月份="";
            市政建设工地=0;
            房屋建筑工地=0;
            地铁工地=0;
            其他工地=0;
            总计=0;
            发现问题1=0;
            整改数1=0;
            已处理1=0;
            发现问题2=0;
            整改数2=0;
            已处理2=0;
            发现问题3=0;
            整改数3=0;
            已处理3=0;
            发现问题4=0;
            整改数4=0;
            已处理4=0;
        }
        public string 月份;
        public int 市政建设工地;
        public int 房屋建筑工地;
        public int 地铁工地;
        public int 其他工地;
        public int 总计;
        public int 发现问题1;
        public int 发现问题2;
        public int 发现问题3;
        public int 发现问题4;
        public int 整改数1;
        public int 整改数2;
        public int 整改数3;
        public int 整改数4;
        public int 已处理1;
        public int 已处理2;
        public int 已处理3;
        public int 已处理4;
        /// <summary>
        /// 处理中1 to 处理中4 are not assigned in the constructor but still start at 0, the default for
        /// int fields; 发现问题, 整改数, 已处理 and 处理中 share the suffixes 1 to 4.
        /// </summary>
        public int 处理中1;
        public int 处理中2;
        public int 处理中3;
        public int 处理中4;
    }

    /// <summary>
    /// All seventeen counters start at 0. badNo, planProtalNo and dealNo are not summed from their
    /// numbered parts 1 to 4, and goodNo plus badNo is not tied to protalNo.
    /// </summary>
    public class DrainageFacilityIllustrateInfo
    {
        public DrainageFacilityIllustrateInfo()
        {
            protalNo=0;
            goodNo=0;
            badNo=0;
            planProtalNo=0;
            dealNo=0;
            bad1=0;
            bad2=0;
            bad3=0;
            bad4=0;
            planProtal1=0;
            planProtal2=0;
            planProtal3=0;
            planProtal4=0;
            deal1=0;
            deal2=0;
            deal3=0;
            deal4=0;
        }
        public int protalNo;
        public int goodNo;
        public int badNo;
        public int planProtalNo;
        public int dealNo;
        public int bad1;
        public int bad2;
        public int bad3;
        public int bad4;
        public int planProtal1;
        public int planProtal2;
        public int planProtal3;
        public int planProtal4;
        public int deal1;
        public int deal2;
        public int deal3;
        public int deal4;
    }

    /// <summary>
    /// One statistics row with int counts at 0 and strings at ""; 编号 is an int here but a string in
    /// DrainageFacilityPatrolInfo, so values do not carry across without conversion.
    /// </summary>
    public class DrainageFacilityStatistic
    {
        public DrainageFacilityStatistic()
        {
            编号=0;
            位置="";
            设备类型="";
            巡查数=0;
            病害数=0;
            计划维护数=0;
            抢险处置数=0;
            备注="";
        }
        public int 编号;
        public string 位置;
        public string 设备类型;
        public int 巡查数;
        public int 病害数;
        public int 计划维护数;
        public int 抢险处置数;
        public string 备注;
    }

    /// <summary>
    /// Patrol record keyed by an int ID; 照片 and 处置建议 are single strings that the class does not
    /// split or check.
    /// </summary>
    public class DrainageFacilityPatrolInfo
    {
        public DrainageFacilityPatrolInfo()
        {
            ID=0;
            位置="";
            编号="";
            GIS坐标="";
            病害="";
            照片="";
            检查人员="";
            检查时间="";
            处置建议="";
            备注="";
        }
        public int ID;
        public string 位置;
        public string 编号;
        public string GIS坐标;
        public string 病害;
        public string 照片;
        public string 检查人员;
        public string 检查时间;
        public string 处置建议;
        public string 备注;
    }

    /// <summary>
    /// EventCount, EventCompleteCount and EventUnCompleCount are independent: setting EventCount to
    /// 10 and EventCompleteCount to 7 leaves EventUnCompleCount at 0, not 3, until the caller sets
    /// it.
    /// </summary>
    public class EventStatisticsInfo
    {
        public EventStatisticsInfo()
        {
            EventType = "";
            EventCount = 0;
            EventCompleteCount = 0;
            EventUnCompleCount = 0;
            EventCode = "";
            EventState = "";
            XY = "";
        }
        public string EventType { get; set; }
        public int EventCount { get; set; }
        public int EventCompleteCount { get; set; }
        public int EventUnCompleCount { get; set; }
        public string EventCode { get; set; }
        public string EventState { get; set; }
        public string XY { get; set; }
    }

    /// <summary>
    /// 小计 is separate from 违法1 to 违法7 and is not summed from them; an unsuffixed 处理中 and 已完成 pair
    /// comes before seven numbered pairs whose suffixes run 1 to 7, like 违法1 to 违法7.
    /// </summary>
    public class FacilityIllegalStatistic
    {
        public FacilityIllegalStatistic()
        {
            位置="";
            小计=0;
            违法1=0;
            违法2=0;
            违法3=0;
            违法4=0;
            违法5=0;
            违法6=0;
            违法7=0;
            处理中=0;
            已完成=0;
            处理中1=0;
            已完成1=0;
            处理中2=0;
            已完成2=0;
            处理中3=0;
            已完成3=0;
            处理中4=0;
            已完成4=0;
            处理中5=0;
            已完成5=0;
            处理中6=0;
            已完成6=0;
            处理中7=0;
            已完成7=0;
        }
        public string 位置;
        public int 小计;
        public int 违法1;
        public int 违法2;
        public int 违法3;
        public int 违法4;
        public int 违法5;
        public int 违法6;
        public int 违法7;
        public int 处理中;
        public int 已完成;
        public int 处理中1;
        public int 已完成1;
        public int 处理中2;
        public int 已完成2;
        public int 处理中3;
        public int 已完成3;
        public int 处理中4;
        public int 已完成4;
        public int 处理中5;
        public int 已完成5;
        public int 处理中6;
        public int 已完成6;
        public int 处理中7;
        public int 已完成7;
    }

    /// <summary>
    /// 水位差 is a double stored directly, not computed from anything about 上游井号 and 下游井号, which are
    /// kept only as string identifiers; it starts at 0.
    /// </summary>
    public class InvertedSiphonPatrolInfo
    {
        public InvertedSiphonPatrolInfo()
        {
            ID=0;
            位置="";
            上游井号="";
            下游井号="";
            GIS坐标="";
            水位差=0;
            病害="";
            照片="";
            检查人员="";
            检查时间="";
            处置建议="";
            备注="";
        }
        public int ID;
        public string 位置;
        public string 上游井号;
        public string 下游井号;
        public string GIS坐标;
        public double 水位差;
        public string 病害;
        public string 照片;
        public string 检查人员;
        public string 检查时间;
        public string 处置建议;
        public string 备注;
    }

    /// <summary>
    /// Plan record exposed through auto-properties. UserIDs, UserNames, FilterIDs and FilterNames
    /// are each one string, so the class does not check that IDs and names match in count or order;
    /// CycleID and AreaID are ints held beside their name strings.
    /// </summary>
    public class PatrolPlanInfo
    {
        public PatrolPlanInfo()
        {
            ID = 0;
            Name = "";
            CycleID = 0;
            CycleName = "";
            AreaID = 0;
            AreaName = "";
            AreaPolygon = "";
            UserIDs = "";
            UserNames = "";
            FilterIDs = "";
            FilterNames = "";
            Station = "";
            StartTime = "";
            EndTime = "";
        }
        public int ID { get; set; }
        public string Name { get; set; }
        public int CycleID { get; set; }
        public string CycleName { get; set; }
        public int AreaID { get; set; }
        public string AreaName { get; set; }
        /// <summary>
        /// AreaPolygon is held as text; nothing here checks its shape or that it matches AreaID.
        /// </summary>
        public string AreaPolygon { get; set; }
        public string UserIDs { get; set; }
        public string UserNames { get; set; }
        public string FilterIDs { get; set; }
        public string FilterNames { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Station { get; set; }
    }

    /// <summary>
    /// Same reading pattern as CheckWellPatrolInfo, with 井深 and 管径 added as doubles; each reading
    /// starts at 0, so an unfilled value and a measured zero look the same.
    /// </summary>
    public class PipelineWaterLevelRecordInfo
    {
        public PipelineWaterLevelRecordInfo()
        {
            ID=0;
            位置="";
            编号="";
            GIS坐标="";
            水至路面=0;
            水位=0;
            带压高度=0;
            井深=0;
            管径=0;
            运行状况="";
            检查人员="";
            检查时间="";
            备注="";
        }
        public int ID;
        public string 位置;
        public string 编号;
        public string GIS坐标;
        public double 水至路面;
        public double 水位;
        public double 带压高度;
        public double 井深;
        public double 管径;
        public string 运行状况;
        public string 检查人员;
        public string 检查时间;
        public string 备注;
    }

    /// <summary>
    /// Rate is a string kept apart from PressureNum and TotalNum: setting PressureNum to 3 and
    /// TotalNum to 12 leaves Rate at "" until a caller writes the ratio itself.
    /// </summary>
    public class PressurePipeComphInfo
    {
        public PressurePipeComphInfo()
        {
            Name="";
            PressureNum=0;
            TotalNum=0;
            Rate="";
        }
        public string Name;
        public double PressureNum;
        public double TotalNum;
        public string Rate;
    }

    /// <summary>
    /// Same pattern for lengths: Rate is not derived from PressureLength and PipeLength, both
    /// doubles starting at 0.
    /// </summary>
    public class PressurePipeStatisticInfo
    {
        public PressurePipeStatisticInfo()
        {
            RoadName="";
            PressureLength=0;
            PipeLength=0;
            Rate="";
        }
        public string RoadName;
        public double PressureLength;
        public double PipeLength;
        public string Rate;
    }

    /// <summary>
    /// OID is a string here, and MaterialNum and MachineNum are ints at 0; pictures and attributes
    /// are single strings that the class does not parse.
    /// </summary>
    public class MaterialStatistics
    {
        public MaterialStatistics()
        {
            OID = "";
            DepositName = "";
            Address = "";
            updateTime = "";
            reporter = "";
            dept = "";
            pictures = "";
            attributes = "";
            MaterialNum = 0;
            MachineNum = 0;
            XY = "";
        }
        public string OID { get; set; }
        public string DepositName { get; set; }
        public string Address { get; set; }
        public string updateTime { get; set; }
        public string reporter { get; set; }
        public string dept { get; set; }
        public string pictures { get; set; }
        public string attributes { get; set; }
        public int MaterialNum { get; set; }
        public int MachineNum { get; set; }
        public string XY { get; set; }
    }

    /// <summary>
    /// arrivalNum and TotalNum are independent, so nothing stops arrivalNum from exceeding
    /// TotalNum.
    /// </summary>
    public class PeopleStatistics
    {
        public PeopleStatistics()
        {
            PeopleType = "";
            TotalNum = 0;
            arrivalNum = 0;
        }
        public int TotalNum { get; set; }
        public string PeopleType { get; set; }
        public int arrivalNum { get; set; }
    }

    /// <summary>
    /// Large event record in which most members are strings set to "". IsRelatedCase and IsStick
    /// are ints at 0, while IsCreate and IsReport are strings, so flag-like members come in two
    /// types and are compared differently: 0 for one kind, "" for the other on a fresh instance.
    /// </summary>
    public class PolicePointInfo
    {
        public PolicePointInfo()
        {
            ID=0;
            EventID="";
            EventName="";
            EventType="";
            EventCode="";
            EventState="";
            ReportStation="";
            DealStation="";
            ReporterName="";
            ReporterDepart="";
            ReportTime="";
            FinishTime="";
            UpdateTime="";
            UpdateState="";
            Picture="";
            Radios="";
            XY="";
            BusinessType="";
            Summary="";
            SummaryDetail="";
            BizCode="";
            EventMainTable="";
            FieldGroup="";
            SummaryField="";
            IsCreate="";
            IsReport="";
            IsRelatedCase=0;
            IsStick=0;
            RelateEvents="";
            RelateFields="";
            DealInfo="";
            RelateParentEvent="";
            GeoPath="";
            GeoArea="";
            事发地址 = "";
            积水面积 = "";
            积水深度 = "";
            积水时长 = "";
        }
        /// <summary>
        /// ID is an int while EventID is a separate string, so the record carries two identifiers
        /// that the class does not relate.
        /// </summary>
        public int ID;
        public string EventID;
        public string EventName;
        public string EventType;
        public string EventCode;
        public string EventState;
        public string ReportStation;
        public string DealStation;
        public string ReporterName;
        public string ReporterDepart;
        public string ReportTime;
        public string FinishTime;
        public string UpdateTime;
        public string UpdateState;
        public string Picture;
        public string Radios;
        public string XY;
        public string BusinessType;
        public string Summary;
        public string SummaryDetail;
        public string BizCode;
        public string EventMainTable;
        public string FieldGroup;
        public string SummaryField;
        public string IsCreate;
        public string IsReport;
        public int IsRelatedCase;
        public int IsStick;
        public string RelateEvents;
        public string RelateFields;
        public string DealInfo;
        public string RelateParentEvent;
        public string GeoPath;
        public string GeoArea;
        /// <summary>
        /// These four members hold their values as text, like the rest of the string members, and
        /// start as "".
        /// </summary>
        public string 事发地址;
        public string 积水面积;
        public string 积水深度;
        public string 积水时长;
    }

    /// <summary>
    /// Station task record with an int ID at 0 and strings at ""; StartTime and EndTime are text
    /// with no ordering check.
    /// </summary>
    public class TunnelPumpingPatrolPlan
    {
        public TunnelPumpingPatrolPlan()
        {
            ID=0;
            StationName="";
            DeviceName="";
            StartTime="";
            EndTime="";
            Company="";
            Content="";
            XY="";
        }
        public int ID;
        public string StationName;
        public string DeviceName;
        public string StartTime;
        public string EndTime;
        public string Company;
        public string Content;
        public string XY;
    }

    /// <summary>
    /// Holds summary and situation text for one StationName, with XY as a single unparsed string.
    /// </summary>
    public class TunnelPumpingSituation
    {
        public TunnelPumpingSituation()
        {
            ID=0;
            StationName="";
            summary="";
            situation="";
            XY="";
        }
        public int ID;
        public string StationName;
        public string summary;
        public string situation;
        public string XY;
    }

    /// <summary>
    /// Same members as TunnelPumpingPatrolPlan except DeviceName, declared in a different order, so
    /// copying between the two by position rather than by name would mismatch fields.
    /// </summary>
    public class TunnelPumpingMaintenance
    {
        public TunnelPumpingMaintenance()
        {
            ID=0;
            StationName="";
            Content="";
            Company="";
            StartTime="";
            EndTime="";
            XY="";
        }
        public int ID;
        public string StationName;
        public string Content;
        public string Company;
        public string StartTime;
        public string EndTime;
        public string XY;
    }

    /// <summary>
    /// Xmin, Ymin, Xmax and Ymax are strings, so the bounds must be parsed before any numeric use,
    /// and nothing checks that Xmin is at most Xmax or Ymin at most Ymax.
    /// </summary>
    public class Situations
    {
        public Situations()
        {
            ID=0;
            StationName="";
            Xmin="";
            Ymin="";
            Xmax="";
            Ymax="";
        }
        public int ID;
        public string StationName;
        public string Xmin;
        public string Ymin;
        public string Xmax;
        public string Ymax;
    }

    /// <summary>
    /// Name and value pair with both sides as strings, so numeric values travel as text.
    /// </summary>
    public class MtStatistics
    {
        public MtStatistics()
        {
            Name="";
            Value="";
        }
        public string Name;
        public string Value;
    }

    /// <summary>
    /// equipmentTotal and equipmentErrTotal are ints but equipmentSuccessTotal is a string, so with
    /// a total of 10 and 2 errors the caller must work out and format 8 itself; nothing here
    /// derives it.
    /// </summary>
    public class PerfectFacilities
    {
        public PerfectFacilities()
        {
            equipmentName="";
            equipmentTotal=0;
            equipmentErrTotal=0;
            equipmentSuccessTotal="";
        }
        public string equipmentName;
        public int equipmentTotal;
        public int equipmentErrTotal;
        public string equipmentSuccessTotal;
    }

    public class PersonModel
    {
        public PersonModel()
        {
            ID = 0;
            Name = "张三";
            Psw = "0000";
            LoginName = "admin";
            Sex = SexEnum.Male;
        }
        public int ID;
        public string Name;
        public string Psw;
        public string LoginName;
        public SexEnum Sex;
    }

    /// <summary>
    /// AlarmIndex is an int at 0 kept apart from ID; AlarmLevel and AlarmState are strings, so
    /// levels compare as text rather than by rank.
    /// </summary>
    public class FloodAlarmModel
    {
        public FloodAlarmModel()
        {
            ID = 0;
            AlarmIndex = 0;
            StartTime = "";
            EndTime = "";
            AlarmLevel = "";
            AlarmState = "";
        }
        public int ID;
        public int AlarmIndex;
        public string StartTime;
        public string EndTime;
        public string AlarmLevel;
        public string AlarmState;
    }

    /// <summary>
    /// Keyed by an int ID; AlarmLevel is a string, the same type as FloodAlarmModel.AlarmLevel, so
    /// the two can be compared directly as text.
    /// </summary>
    public class FloodAlarmPlanModel
    {
        public FloodAlarmPlanModel()
        {
            ID = 0;
            PlanName = "";
            PlanContent = "";
            PlanCycle = "";
            AlarmLevel = "";
            PlanManager = "";
        }
        public int ID;
        public string PlanName;
        public string PlanContent;
        public string AlarmLevel;
        public string PlanCycle;
        public string PlanManager;
    }

    /// <summary>
    /// Each string starts at "", including WaterTransFreq and WaterAlarmLevel, which are kept as
    /// text rather than numbers.
    /// </summary>
    public class FXMonitorModel
    {
        public FXMonitorModel()
        {
            ID = 0;
            Name = "";
            Type = "";
            ReportTime = "";
            StartTime = "";
            EndTime = "";
            Location = "";
            Audio = "";
            WaterPoints = "";
            WaterTransFreq = "";
            WaterAlarmLevel = "";
        }
        public int ID;
        public string Name;
        public string Type;
        public string Location;
        public string ReportTime;
        public string StartTime;
        public string EndTime;
        public string Audio;
        public string WaterPoints;
        public string WaterTransFreq;
        public string WaterAlarmLevel;
    }

    /// <summary>
    /// id is an auto-property while the other nine members are public fields, so code that lists
    /// only properties by reflection sees just id, and code that lists only fields sees just the
    /// other nine.
    /// </summary>
    public class SiteModel
    {
        public SiteModel()
        {
            id = 0;
            Nature = "";
            Type = "";
            Path = "";
            Sewage = "";
            Precipitation = "";
            Length = "";
            Numbers = "";
            JobNumber = "";
            siteName = "";
        }
        public int id { get; set; }
        public string Nature;
        public string Type;
        public string Path;
        public string Sewage;
        public string Precipitation;
        public string Length;
        public string Numbers;
        public string JobNumber;
        public string siteName;
    }

    /// <summary>
    /// The amount and total members are strings, so the class keeps no arithmetic link between
    /// them; a caller recording an adjustment must parse, compute and write total back itself.
    /// </summary>
    public class Expense
    {
        public Expense()
        {
            id = 0;
            expenseType = "";
            type = "";
            name = "";
            payee = "";
            primaryAmount = "";
            adjustedAmount = "";
            adjustTime = "";
            primaryTotal = "";
            payment = "";
            paymentTime = "";
            total = "";
            desp = "";
            operType = "";
        }
        public int id { get; set; }
        public string expenseType { get; set; }
        public string type { get; set; }
        public string name { get; set; }
        public string payee { get; set; }
        public string primaryAmount { get; set; }
        public string adjustedAmount { get; set; }
        public string adjustTime { get; set; }
        public string primaryTotal { get; set; }
        public string payment { get; set; }
        public string paymentTime { get; set; }
        public string total { get; set; }
        public string desp { get; set; }
        public string operType { get; set; }
    }

    /// <summary>
    /// hour is an int at 0 while pressValue and Total are strings; sensorid and sensoridLiu are two
    /// separate identifiers on one record.
    /// </summary>
    public class Pupum
    {
        public Pupum()
        {
            id = 0;
            pressValue = "";
            hour = 0;
            sensorid = "";
            Total = "";
            sensoridLiu = "";
        }
        public int id { get; set; }
        public string pressValue{get;set; }
        public int hour { get; set; }
        public string sensorid { get; set; }
        public string Total { get; set; }
        public string sensoridLiu { get; set; }
    }

    /// <summary>
    /// thisElectricityValue is a float starting at 0f, so it keeps about seven significant digits;
    /// date is text.
    /// </summary>
    public class Electricity
    {
        public Electricity()
        {
            id = 0;
            thisElectricityValue = 0f;
            date = "";
            pumpName = "";
            state = "";
        }
        public int id { get; set; }
        public float thisElectricityValue { get; set; }
        public string date { get; set; }
        public string pumpName { get; set; }
        public string state { get; set; }
    }

    /// <summary>
    /// Unlike most models here, this class has no constructor: stationName and sensorData start
    /// null and X and Y start at 0, so callers must create the list before adding SensorData
    /// entries.
    /// </summary>
    public class MonitorData
    {
        public string stationName;
        public double X;
        public double Y;
        public List<SensorData> sensorData;
    }
    /// <summary>
    /// value is a string here, whereas MonitorHisData.value is a double, so moving a reading from
    /// one to the other requires parsing, and a non-numeric string would fail to convert.
    /// </summary>
    public class SensorData
    {
        public int cnlNo;
        public string type;
        public string value;
    }
    /// <summary>
    /// Also without a constructor, so time, station and type start null while cnlNo and value start
    /// at 0; cnlNo has the same int type as SensorData.cnlNo, so the two can be matched on it.
    /// </summary>
    public class MonitorHisData
    {
        public string time;
        public int cnlNo;
        public string station;
        public string type;
        public double value;
    }

    /// <summary>
    /// Ten string fields, each set to "" in the constructor; 计划开始时间 and 计划结束时间 are text, and
    /// nothing checks their order.
    /// </summary>
    public class SpecialTunnelTaskInfo
    {
        public SpecialTunnelTaskInfo()
        {
            养护维修类型="";
            项目编号="";
            任务名称="";
            任务要求="";
            计划开始时间="";
            计划结束时间="";
            维修人名称="";
            实施单位="";
            项目负责人="";
            备注="";
        }
        public string 养护维修类型;
        public string 项目编号;
        public string 任务名称;
        public string 任务要求;
        public string 计划开始时间;
        public string 计划结束时间;
        public string 维修人名称;
        public string 实施单位;
        public string 项目负责人;
        public string 备注;
    }

    /// <summary>
    /// As in FacilityEmergencyDealInfo, names and times appear both separately and combined
    /// (上报人员及时间, 处置人员及时间, 核实人员及时间) without being kept in step. 问题数 and 完成数 are ints at 0, and 完成数
    /// is not limited to 问题数.
    /// </summary>
    public class TunnelPatrolAndDealInfo
    {
        public TunnelPatrolAndDealInfo()
        {
            名称="";
            事件编号="";
            事件类型="";
            事件状态="";
            上报人名称="";
            上报人部门="";
            上报时间="";
            上报人员及时间="";
            设施类型="";
            问题类型="";
            问题描述="";
            处置前照片="";
            处置中照片="";
            处置后照片="";
            处置人员="";
            处置时间="";
            处置人员及时间="";
            核实人员="";
            核实时间="";
            核实人员及时间="";
            问题数=0;
            完成数=0;
        }
        public string 名称;
        public string 事件编号;
        public string 事件类型;
        public string 事件状态;
        public string 上报人名称;
        public string 上报人部门;
        public string 上报时间;
        public string 上报人员及时间;
        public string 设施类型;
        public string 问题类型;
        public string 问题描述;
        public string 处置前照片;
        public string 处置中照片;
        public string 处置后照片;
        public string 处置人员;
        public string 处置时间;
        public string 处置人员及时间;
        public string 核实人员;
        public string 核实时间;
        public string 核实人员及时间;
        public int 问题数;
        public int 完成数;
    }
}
