using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 站点数据对象
    /// </summary>
    public class StationData
    {
        /// <summary>
        /// 站点名称
        /// </summary>
        public string stationName { get; set; }
        /// <summary>
        /// 是否为应急站点
        /// </summary>
        public bool emergency { get; set; }
        /// <summary>
        /// 站点传感器数据
        /// </summary>
        public List<SensorsData> sensors { get; set; }
    }
}
