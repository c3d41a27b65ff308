using System.Collections.Generic;

namespace CityServer.AICares.SupportClass
{
    /// <summary>The sensors a request hands in, each with its readings.</summary>
    public class AISensors
    {
        public List<AISensorValue> sensors { get; set; }
    }

    /// <summary>A sensor's readings and their interval in minutes.</summary>
    public class AISensorValue
    {
        public AISensorValue()
        {
            sensorValue = new List<AISensorItem>();
        }

        public string sensorID { get; set; }
        public int dataFrequence { get; set; }
        public List<AISensorItem> sensorValue { get; set; }
    }

    /// <summary>
    /// One reading: its time (PT) and value (PV), the day's season, holiday, weekday, weather and
    /// temperature the predictions take, and a prediction's upper and lower bounds.
    /// </summary>
    public class AISensorItem
    {
        public string PT { get; set; }
        public string PV { get; set; }
        public string Season { get; set; }
        public string IsHoliday { get; set; }
        public string DW { get; set; }
        public string Weather { get; set; }
        public string Temperature { get; set; }
        public string Upper { get; set; }
        public string Lower { get; set; }
    }

    /// <summary>The data check's answer: its counts, status and error.</summary>
    public class AICheckStatus
    {
        public AICheckCount checkCount { get; set; }
        public string statusCode { get; set; }
        public string errMsg { get; set; }
    }

    /// <summary>How many timestamp, interval, missing-time and abnormal-value faults the check found.</summary>
    public class AICheckCount
    {
        public int Timestamp { get; set; }
        public int TimeFrequency { get; set; }
        public int TimeMissing { get; set; }
        public int Abnormal { get; set; }
    }

    /// <summary>A day of the weather history: its date, highest and lowest temperature and weather.</summary>
    public class WeatherInfobyDay
    {
        public string time { get; set; }
        public string maxTemp { get; set; }
        public string minTemp { get; set; }
        public string weather { get; set; }
    }
}
