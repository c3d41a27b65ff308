/*
 * Shapes the result of a recovery rate statistics query: success, message, minimum period and a
 * list of time-stamped named values.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// One statistic value. valueTime is kept as text, so sorting or range checks on it compare
    /// strings, not dates.
    /// </summary>
    public class WaterRecoverRateStatisItem
    {
        public string valueTime { get; set; }

        public string statisName { get; set; }

        public double value { get; set; }
    }

    /// <summary>
    /// 获取回收率统计接口的返回结果类
    /// </summary>
    public class WaterRecoverStatisListResult
    {
        public WaterRecoverStatisListResult()
        {
            // The list starts empty, while minPeriod has no default and stays null unless set.
            list = new List<WaterRecoverRateStatisItem>();
        }
        /// <summary>
        /// 结果状况
        /// </summary>
        public bool success { get; set; }
        /// <summary>
        /// 结果消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 最小查询时间间隔
        /// </summary>
        public string minPeriod { get; set; }

        /// <summary>
        /// 数据列表
        /// </summary>
        public List<WaterRecoverRateStatisItem> list { get; set; }
    }
}
