/*
 * Holds plant data as plain containers: FactoryMajorData groups flow, clear-well level and
 * water-quality lists, and level nests a list of HistoryItem readings for each monitoring point.
 */
using CityServer.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    // 厂站重要数据
    public class FactoryMajorData
    {
        // 进出水量
        public List<FlowMonitor> inComingWaterFlow;
        // 清水池水位
        public List<level> clearWellLevel;
        // 水质监测
        public List<SensorInfo> waterQuality;
        /// <summary>
        /// All three lists start empty rather than null, so callers can add items without a check,
        /// though the public fields can still be reassigned to null.
        /// </summary>
        public FactoryMajorData()
        {
            inComingWaterFlow = new List<FlowMonitor>();
            clearWellLevel = new List<level>();
            waterQuality = new List<SensorInfo>();
        }
    }
    /// <summary>
    /// 进出水量
    /// </summary>
    public class FlowMonitor
    {
        // 最大量程
        public double maxFlow;
        // 实时流量
        public double currentFlow;
    }

    public class level
    {
        // 监测点名称
        public string sensorName;
        // 监测点编号
        public string sensorID;
        // 液位值
        public List<HistoryItem> levels;
        public level()
        {
            levels = new List<HistoryItem>();
        }
    }
}
