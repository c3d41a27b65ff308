using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// The stationID is an int here but a string in StationExData and SensorData, so convert it
    /// when matching the two.
    /// </summary>
    public class StationData
    {
        /// <summary>
        /// 测站ID
        /// </summary>
        public int stationID { get; set; }

        /// <summary>
        /// 测站名称
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// 测站编号
        /// </summary>
        public string stationNo { get; set; }

        /// <summary>
        /// 地图x坐标
        /// </summary>
        public double x { get; set; }

        /// <summary>
        /// 地图y坐标
        /// </summary>
        public double y { get; set; }
    }

    /// <summary>
    /// 测站列表
    /// </summary>
    public class GetStationListData
    {
        /// <summary>
        /// The list starts empty, so a result with no stations serializes as [].
        /// </summary>
        public GetStationListData()
        {
            list = new List<StationData>();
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
        /// 测站列表
        /// </summary>
        public List<StationData> list { get; set; }
    }
}
