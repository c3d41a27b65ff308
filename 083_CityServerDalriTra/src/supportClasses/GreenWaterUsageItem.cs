/*
 * Hold green-area watering data: GreenWaterUsageItem is one meter and sensor record with its area,
 * project, green area and usage, and GreenWaterUsageStat pairs a time string with a value.
 */
namespace CityServer.DalriTra.supportClasses
{
    public class GreenWaterUsageItem
    {
        public string area { get; set; }
        public string projectName { get; set; }
        public double greenArea { get; set; }
        public string meterCode { get; set; }
        public string sensorId { get; set; }
        /// <summary>
        /// 水量/M3
        /// </summary>
        public double usage { get; set; }
    }

    public class GreenWaterUsageStat
    {
        public string time { get; set; }
        public double value { get; set; }
    }
}
