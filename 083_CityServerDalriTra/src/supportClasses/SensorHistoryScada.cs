using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// The value is a double, so a missing reading comes out as 0.
    /// </summary>
    public class HistoryScadaItem
    {
        /// <summary>
        /// 时间
        /// </summary>
        public string valueTime { get; set; }

        /// <summary>
        /// 监测值
        /// </summary>
        public double value { get; set; }
    }

    /// <summary>
    /// 获取传感器历史数据的返回结果
    /// </summary>
    public class GetHistoryScadaResult
    {
        /// <summary>
        /// The list starts empty. The upper and lower limits are doubles that default to 0 when
        /// they are not set.
        /// </summary>
        public GetHistoryScadaResult()
        {
            itemList = new List<HistoryScadaItem>();
        }

        /// <summary>
        /// 执行结果状况
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 执行结果消息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 最小查询时间间隔
        /// </summary>
        public string minPeriod { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 报警阈值上限
        /// </summary>
        public double upLimit { get; set; }

        /// <summary>
        /// 报警阈值下限
        /// </summary>
        public double lowLimit { get; set; }

        /// <summary>
        /// 传感器历史数据结果
        /// </summary>
        public List<HistoryScadaItem> itemList { get; set; }
    }
}
