using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// 已报警传感器信息.创建此类的原因在于，所有报警都显示在地图上，为了防止信息遗漏，因此需要在远程实例的information表内查找历史报警信息
    /// 因此，必须要在这一地方获取报警传感器的所有信息
    /// </summary>
    public class AlarmSensorData
    {
        /// <summary>
        /// 报警传感器信息数组
        /// </summary>
        public List<SensorItem> sensorList;

        /// <summary>
        /// 处理结果状况
        /// </summary>
        public bool success;

        /// <summary>
        /// 处理结果消息
        /// </summary>
        public string message;

        /// <summary>
        /// The list starts empty, so a result with no alarming sensors serializes as an empty
        /// array.
        /// </summary>
        public AlarmSensorData()
        {
            sensorList = new List<SensorItem>();
        }
    }


    /// <summary>
    /// 报警信息类
    /// </summary>
    public class SensorItem
    {
        /// <summary>
        /// 传感器ID
        /// </summary>
        public string sensorId { get; set; }

        /// <summary>
        /// 传感器名称 
        /// </summary>
        public string sensorName { get; set; }

        /// <summary>
        /// 测站名称
        /// </summary>
        public string stationName { get; set; }

        /// <summary>
        /// x坐标
        /// </summary>
        public double x;

        /// <summary>
        /// y坐标
        /// </summary>
        public double y;

        /// <summary>
        /// UI单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 报警阈值下限
        /// </summary>
        public string lowLimit { get; set; }

        /// <summary>
        /// 报警阈值上限
        /// </summary>
        public string upLimit { get; set; }
    }
}
