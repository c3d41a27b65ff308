/*
 * SensorLimit keeps its limit strings with a date and time window given as text. HistoryScadaItem
 * is one reading: a sensor ID, a double value and a time string.
 */
namespace CityServer.DataTypes
{
    public class SensorLimit
    {
        public string uplimit { get; set; }
        public string lowlimit { get; set; }
        public string startDate;
        public string endDate;
        public string startTime;
        public string endTime;
    }

    public class HistoryScadaItem
    {
        public string sensorID { get; set; }
        public double value { get; set; }

        public string valueTime { get; set; }
    }
}
