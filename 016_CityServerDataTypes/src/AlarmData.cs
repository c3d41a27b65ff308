/*
 * A flat record of one sensor alarm: station and sensor IDs and short names, the alarm flag as an
 * integer, the last value and its formatted text, start time, station coordinates as doubles, and
 * status, reason and limits as strings.
 */
namespace CityServer.DataTypes
{
    public class AlarmData
    {
        public string alarmId;
        public string stationTypeName;

        public string stationName;

        public string shortStationName;

        public string stationID;

        public string sensorID;

        public string sensorName;
        public string shortSensorName;

        public int alarm;

        public string lastValue;

        public string startTime;


        public string formatValue;

        public double stationX;

        public double stationY;

        public string status;

        public string alarmReason;

        public string sensorTypeName;

        public string uplimit;
        public string lowlimit;
    }
}
