/*
 * Two plain models for station and sensor records. stationID is the only field they share, and
 * D_Sensor keeps its latest reading as a value and a time.
 */
namespace CityServer.DMA.SupportClasses
{
    public class D_Station
    {
        public string stationID { get; set; }
        public string stationTypeID{get;set;}
        public string stationName{get;set;}
        public string stationTypeName { get; set; }
        public double x{get;set;}
        public double y{get;set;}
    }

    public class D_Sensor
    {
        public string stationID { get; set; }
        public string sensorID { get; set; }
        public string sensorName { get; set; }
        public double lastValue { get; set; }
        /// <summary>
        /// The time is kept as text, not a DateTime, so it is not parsed here.
        /// </summary>
        public string lastTime { get; set; }
        public string sensorTypeName { get; set; }
    }
}
