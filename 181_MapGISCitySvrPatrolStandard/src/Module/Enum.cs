using System;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
	/// 枚举类型:字段数据类型
	/// </summary>
	[Serializable]
    public enum FieldTypeEnum
    {
        /// <summary>
        ///  none
        /// </summary>
        UnKnown,
        /// <summary>
        /// 字符串
        /// </summary>
        STR,
        /// <summary>
        /// 数字
        /// </summary>
        Number
    }

    /// <summary>
	/// 枚举类型:计划周期
	/// </summary>
	[Serializable]
    public enum PlanCycleEnum
    {
        /// <summary>
        ///  未知
        /// </summary>
        UnKnown = 0,
        /// <summary>
        ///  当日
        /// </summary>
        DayTime = 1,
        /// <summary>
        ///  多次
        /// </summary>
        DayTimes = 2,
        /// <summary>
        ///  一周巡视一次
        /// </summary>
        WeekTime = 3,
        /// <summary>
        ///  一月（30天）巡视一次
        /// </summary>
        MonthTime = 4,
        /// <summary>
        ///  一月巡视一次（每月巡视次数一致）
        /// </summary>
        MonthTimeNew = 13,
        /// <summary>
        /// 半年（180天）巡视一次
        /// </summary>
        HalfMonthTime = 6,
        /// <summary>
        ///  一年（360天）巡视一次
        /// </summary>
        YearTime = 11,
        /// <summary>
        ///  一年半（540天）巡视一次
        /// </summary>
        QuarterTime = 7,
        /// <summary>
        ///  其它天数巡视一次
        /// </summary>
        MultiDayTimes = 8,
        /// <summary>
        ///  间隔天数
        /// </summary>
        SpaceDayTime = 9,
        /// <summary>
        ///  半年
        /// </summary>
        HalfYearTime = 10,
        /// <summary>
        /// 每周多次
        /// </summary>
        WeekTimes = 12,
        /// <summary>
        /// 一年半（每月巡视次数一致）
        /// </summary>
        TwoYearTime = 14,
        /// <summary>
        /// 月（定期）
        /// </summary>
        MonthTimeStartDay = 15,
        /// <summary>
        ///  两月巡视一次（每两月巡视次数一致）
        /// </summary>
        TwoMonthTimes = 16,
    }

    /// <summary>
	/// 枚举类型:时段类型
	/// </summary>
	[Serializable]
    public enum PlanTimeTypeEnum
    {
        /// <summary>
        ///  未知
        /// </summary>
        UnKnown,
        /// <summary>
        ///  时点
        /// </summary>
        TimePoint,
        /// <summary>
        ///  时段
        /// </summary>
        TimeBucker,
        /// <summary>
        ///  全天
        /// </summary>
        TimeAll
    }
}
