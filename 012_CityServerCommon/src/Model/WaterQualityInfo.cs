/*
 * One monitoring reading, with the value and time held as strings rather than as numbers and
 * dates.
 */
namespace CityServer.Common
{
    /// <summary>
    /// 水质在线监测的一条读数：监测点、指标、值、单位和时间
    /// </summary>
    public class WaterQualityInfo
    {
        public string stationCode;
        public string stationName;
        public string itemCode;
        public string itemName;
        public string value;
        public string unit;
        public string time;
    }
}
