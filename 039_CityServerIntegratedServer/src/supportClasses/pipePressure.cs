/*
 * Pipe pressure page shape: an area lists column names and stations, each station holds a label
 * and data blocks, and each block holds column names and StationData rows. The lists start null.
 */
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    public class PipePressureArea
    {
        public List<string> fields { get; set; }
        public List<PipePressureStation> data { get; set; }
    }

    public class PipePressureStation
    {
        public string field { get; set; }
        public List<PipePressureData> data { get; set; }
    }

    public class PipePressureData
    {
        public List<string> fields { get; set; }
        public List<StationData> data { get; set; }
    }
}
