/*
 * A station's id, name and x/y coordinates, all kept as strings, plus an ind value.
 */
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 站点几何数据
    /// </summary>
    public class StationPoint
    {
        public string ind { get; set; }
        public string stationID { get; set; }
        public string stationName { get; set; }
        public string x { get; set; }
        public string y { get; set; }
    }
}
