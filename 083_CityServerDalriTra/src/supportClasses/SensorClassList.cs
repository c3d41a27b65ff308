using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// 传感器分类
    /// </summary>
    public class SensorClass
    {
        /// <summary>
        /// The sensor list starts empty, so a type with no sensors still returns [].
        /// </summary>
        public SensorClass()
        {
            sensorList = new List<SensorData>();
        }

        /// <summary>
        /// 传感器类型
        /// </summary>
        public string sensorType { get; set; }

        /// <summary>
        /// 传感器信息
        /// </summary>
        public List<SensorData> sensorList { get; set; }
    }

    /// <summary>
    /// 传感器分类列表
    /// </summary>
    public class SensorClassList
    {
        /// <summary>
        /// Each level of the nesting sets up its own list: category, then sensor type, then sensor.
        /// This means no level is null when it is serialized.
        /// </summary>
        public SensorClassList()
        {
            list = new List<SensorClass>();
        }

        /// <summary>
        /// 种类
        /// </summary>
        public string category { get; set; }

        /// <summary>
        /// 传感器分类信息
        /// </summary>
        public List<SensorClass> list { get; set; }
    }

    /// <summary>
    /// 按照传感器类型划分后的列表返回结果
    /// </summary>
    public class GetClassByCategoryResult
    {
        /// <summary>
        /// The result list starts empty, so a failed query still gives an empty array.
        /// </summary>
        public GetClassByCategoryResult()
        {
            sensorClassResult = new List<SensorClassList>();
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
        /// 结果集
        /// </summary>
        public List<SensorClassList> sensorClassResult { get; set; }
    }
}
