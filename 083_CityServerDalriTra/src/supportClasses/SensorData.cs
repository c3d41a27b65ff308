/*
 * Describes one sensor with its station, names, latest value and time, alarm limits, display hints
 * and alarm flag.
 */
using System.ServiceModel;
using System.ServiceModel.Activation;
using CityServer.DataTypes;

namespace CityServer.DalriTra.supportClasses
{
    /// <summary>
    /// stationID is a string here, while StationData uses int, so matching the two needs a
    /// conversion.
    /// </summary>
    public class SensorData
    {
        public SensorData()
        {
            // This matches int's default of 0; the double values also start at 0, and the strings
            // start as null.
            alarm = 0;
        }
        public string stationID { get; set; }
        public string sensorID { get; set; }
        public string sensorName { get; set; }
        public string sensorTypeName { get; set; }
        public string sensorEnglishName { get; set; }
        public string sensorShortName { get; set; }
        public double lastValue { get; set; }
        public string lastTime { get; set; }
        public double upperLimit { get; set; }
        public double lowerLimit { get; set; }
        public string style { get; set; }
        public string format { get; set; }
        public string unit { get; set; }
        public int alarm { get; set; }
    }
}
