/*
 * Groups history readings per sensor. Each HistorySensorValue carries station and sensor identity,
 * coordinates and a HistoryScadaItem list, and GetHistorySensorValueList wraps several of them
 * with status and period.
 */
using System.Collections.Generic;

namespace CityServer.DalriTra.supportClasses
{
    public class HistorySensorValue
    {
        public HistorySensorValue()
        {
            list = new List<HistoryScadaItem>();
        }

        /// <summary>
        /// stationID and the coordinates are strings here, unlike the numeric ones in StationData.
        /// </summary>
        public string stationID { get; set; }
        public string stationName { get; set; }
        public string sensorID { get; set; }
        public string sensorName { get; set; }
        public string unit { get; set; }
        public string x { get; set; }
        public string y { get; set; }
        public List<HistoryScadaItem> list { get; set; }
    }

    public class GetHistorySensorValueList
    {
        public GetHistorySensorValueList()
        {
            list = new List<HistorySensorValue>();
        }

        public bool success { get; set; }
        public string message { get; set; }
        /// <summary>
        /// unit exists both here and on each sensor, and the two are set separately.
        /// </summary>
        public string minPeriod { get; set; }
        public string unit { get; set; }
        public List<HistorySensorValue> list { get; set; }
    }
}
