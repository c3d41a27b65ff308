/*
 * One record linking an area to a bound sensor's alarm settings: the sensor identity and meter
 * direction, the alarm and limit values, start and end times as text, a flag and an integer
 * duration.
 */
namespace CityServer.DMA.SupportClasses
{
    public class BindSensorAlarmInfo
    {
        public string dmaid;
        public string areaName;
        public string stationName;
        public string sensorid;
        public string sensorName;
        public string type;
        public string meterDirect;
        public double alarmValue;
        public double limitValue;
        public string startTime;
        public string endTime;
        public string flag;
        public int duration;
    }
}
