/*
 * Result rows for the big-screen hotline statistics, where each class is one item of a result
 * list. Rates and indicator values are held as strings so that an undefined value can be an empty
 * string.
 */
namespace CityServer.Common.supportClasses
{
    // 大屏展示：一段时间内热线工单的统计

    /// <summary>
    /// 每天的工单数与办结数
    /// </summary>
    public class AggregateTrend
    {
        /// <summary>
        /// The report day as yyyy-MM-dd text.
        /// </summary>
        public string date;
        public int total;
        public int finished;
    }

    /// <summary>
    /// 各区域的工单数
    /// </summary>
    public class RegionalDistribution
    {
        public string region;
        public int count;
    }

    /// <summary>
    /// 各来源的工单数
    /// </summary>
    public class SourceDistribution
    {
        public string source;
        public int count;
    }

    /// <summary>
    /// 各类型的工单数及占比（百分数，两位小数）
    /// </summary>
    public class CaseType
    {
        public string type;
        public int count;
        /// <summary>
        /// The share of all cases in the range, so 3 of 8 cases gives "37.5".
        /// </summary>
        public string rate;
    }

    /// <summary>
    /// 每天办结工单中按时办结的比例（百分数，两位小数）
    /// </summary>
    public class TimelyRate
    {
        public string date;
        public string timelyRate;
    }

    /// <summary>
    /// 有位置的工单
    /// </summary>
    public class PointCase
    {
        public string caseNo;
        public string caseType;
        public string source;
        public string address;
        public string state;
        /// <summary>
        /// Formatted as yyyy-MM-dd HH:mm:ss.
        /// </summary>
        public string reportTime;
        public double x;
        public double y;
    }

    /// <summary>
    /// 各类型的工单总数、办结数和在办数
    /// </summary>
    public class CaseTypeCount
    {
        public string type;
        public int total;
        public int finished;
        /// <summary>
        /// finished plus unfinished always equals total, because each case is counted only by
        /// whether it has a finish time.
        /// </summary>
        public int unfinished;
    }

    /// <summary>
    /// 关键指标：名称和值
    /// </summary>
    public class KeyIndicators
    {
        public string name;
        /// <summary>
        /// The value is text so that counts, rates and hours share one type. An undefined rate or
        /// average is an empty string.
        /// </summary>
        public string value;
    }

    /// <summary>
    /// 工单位置（热力图的点）
    /// </summary>
    public class Location
    {
        public double x;
        public double y;
    }
}
