using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// This class is used as a dictionary key below. It does not override Equals or GetHashCode, so
    /// keys match only by reference, and two instances with the same ID count as different keys.
    /// </summary>
    public class StationExData
    {
        /// <summary>
        /// 测站ID
        /// </summary>
        public string stationID { get; set; }

        /// <summary>
        /// 测站类型ID
        /// </summary>
        public string stationTypeID { get; set; }

        /// <summary>
        /// 测站编号
        /// </summary>
        public string stationNO { get; set; }

        /// <summary>
        /// 测站名称
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// 所属分区
        /// </summary>
        public string areaName { get; set; }

        /// <summary>
        /// 所属项目
        /// </summary>
        public string projectName { get; set; }

        /// <summary>
        /// 测站地址
        /// </summary>
        public string address { get; set; }

        /// <summary>
        /// 显示样式
        /// </summary>
        public string stationTypeName { get; set; }

        /// <summary>
        /// 最小显示比例
        /// </summary>
        public double minScale { get; set; }

        /// <summary>
        /// 最大显示比例
        /// </summary>
        public double maxScale { get; set; }

        /// <summary>
        /// x坐标
        /// </summary>
        public double x { get; set; }

        /// <summary>
        /// y坐标
        /// </summary>
        public double y { get; set; }

        /// <summary>
        /// 弹出气泡窗口的样式
        /// </summary>
        public string gongyitu { get; set; }

        /// <summary>
        /// 弹出气泡窗口的宽度
        /// </summary>
        public int width { get; set; }

        /// <summary>
        /// 弹出气泡窗口的高度
        /// </summary>
        public int height { get; set; }
    }

    /// <summary>
    /// 测站的详细描述信息和测站上传感器的列表
    /// </summary>
    public class StationExScadaData
    {
        /// <summary>
        /// Because each key is an object reference, looking up a station needs the exact same
        /// instance that was stored.
        /// </summary>
        public Dictionary<StationExData, List<SensorData>> stationList;

        /// <summary>
        /// The dictionary starts empty, so adding entries needs no null check.
        /// </summary>
        public StationExScadaData()
        {
            stationList = new Dictionary<StationExData, List<SensorData>>();
        }
        /// <summary>
        /// 处理结果状况
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 处理结果消息
        /// </summary>
        public string message { get; set; }
    }
}
