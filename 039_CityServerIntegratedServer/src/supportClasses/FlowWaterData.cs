/*
 * Nested shapes for the flowmeter and high-water pages. An area holds column names and stations,
 * each station holds a label field and data blocks, and each block holds column names and
 * StationData rows. No constructor creates these lists, so each stays null until a caller assigns
 * it.
 */
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    public class FlowmeterArea
    {
        public List<string> fields { get; set; }
        public List<FlowmeterStation> data { get; set; }
    }

    public class FlowmeterStation
    {
        public string field { get; set; }
        public List<FlowmeterData> data { get; set; }
    }

    public class FlowmeterData
    {
        public List<string> fields { get; set; }
        public List<StationData> data { get; set; }
    }

    public class HighWaterArea
    {
        public List<string> fields { get; set; }
        public List<HighWaterStation> data { get; set; }
    }

    public class HighWaterData
    {
        public List<string> fields { get; set; }
        public List<StationData> data { get; set; }
    }

    public class HighWaterStation
    {
        public string field { get; set; }
        public List<HighWaterData> data { get; set; }
    }
}
