/*
 * One sensor's latest value and time, with its station and type names and IDs; every field is a
 * string.
 */
namespace CityServer.DataTypes
{
    public class SensorHistoryData
    {
        public string stationTypeID;

        public string stationTypeName;

        public string stationID;

        public string stationName;

        public string sensorName;

        public string sensorTypeName;

        public string sensorID;

        public string lastValue;

        public string lastTime;
    }
}
