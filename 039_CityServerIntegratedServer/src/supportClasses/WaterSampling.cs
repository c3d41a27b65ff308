/*
 * Water sampling quality uses the same nesting as the pressure and flowmeter pages. An area leads
 * to station labels, and each station leads to blocks of column names and StationData rows. None
 * of these lists are created here.
 */
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 水质监测专题
    /// </summary>
    public class WaterSampleQualityArea
    {
        public List<string> fields { get; set; }
        public List<WaterSampleQualityStation> data { get; set; }
    }

    public class WaterSampleQualityData
    {
        public List<string> fields { get; set; }
        public List<StationData> data { get; set; }
    }

    public class WaterSampleQualityStation
    {
        public string field { get; set; }
        public List<WaterSampleQualityData> data { get; set; }
    }
}
