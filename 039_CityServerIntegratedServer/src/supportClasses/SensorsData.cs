using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 站点传感器Data（次要）
    /// </summary>
    public class SensorData
    {
        /// <summary>
        /// 传感器编号
        /// </summary>
        public int sensorID { get; set; }
        /// <summary>
        /// 传感器名称
        /// </summary>
        public string sensorName { get; set; }
        /// <summary>
        /// 实时值
        /// </summary>
        public string lastValue { get; set; }
        /// <summary>
        /// 实时值的接收时间
        /// </summary>
        public string lastTime { get; set; }
        /// <summary>
        /// 高限值
        /// </summary>
        public string upperLimit { get; set; }
        /// <summary>
        /// 低限值
        /// </summary>
        public string lowerLimit { get; set; }
        /// <summary>
        /// 精度
        /// </summary>
        public string precision { get; set; }

    }
    /// <summary>
    /// 站点传感器组Data
    /// </summary>
    public class SensorsData
    {
        /// <summary>
        /// 传感器编号
        /// </summary>
        public string field { get; set; }
        /// <summary>
        /// 响应的形式
        /// </summary>
        public string style { get; set; }
        /// <summary>
        /// 传感器的数据格式
        /// </summary>
        public string format { get; set; }
        /// <summary>
        /// 传感器的单位
        /// </summary>
        public string unit { get; set; }
        /// <summary>
        /// 传感器集
        /// </summary>
        public List<SensorData> data { get; set; }
    }
}
