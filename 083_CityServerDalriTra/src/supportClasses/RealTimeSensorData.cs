/*
 * Shapes the result of a real-time SCADA query as a list of stations, where each station extends
 * the station base type with its own list of sensor readings.
 */
using System.Collections.Generic;
using CityServer.DataTypes;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// Inherits stationID, name, number and map coordinates from the StationData in this namespace.
    /// </summary>
    public class RealTimeScadaStation : StationData
    {
        public RealTimeScadaStation()
        {
            // The list starts empty, not null, so sensors can be added right after construction.
            sensorItemList = new List<SensorData>();
        }

        /// <summary>
        /// 传感器序列列表
        /// </summary>
        public List<SensorData> sensorItemList { get; set; }
    }

    /// <summary>
    /// 调用SCADA服务，获取SCADA数据的返回结果
    /// </summary>
    public class GetRealTimeScadaResult
    {
        public GetRealTimeScadaResult()
        {
            // Starts empty so callers can add stations directly; success stays false until it is
            // set.
            stationItemList = new List<RealTimeScadaStation>();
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
        /// 包含传感器的测站列表
        /// </summary>
        public List<RealTimeScadaStation> stationItemList { get; set; }
    }
}
