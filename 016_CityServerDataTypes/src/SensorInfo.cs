/*
 * SensorInfo describes one sensor's identity, limits, latest value and alarm settings. It can also
 * carry dated limit rows as SensorLimitValues and history readings. Values, limits and times are
 * kept as strings throughout.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    /// <summary>
    /// One stored limit row for a sensor, with date and time bounds as strings and disable as an
    /// integer.
    /// </summary>
    public class SensorLimitValues
    {
        public int ID;
        public string sensorID;
        public string startDate;
        public string endDate;
        public string startTime;
        public string endTime;
        public string uplimit;
        public string lowlimit;
        public string delay;
        public string mutation;
        public string alarmState;
        public int disable;

        public string shortSensorName;

        public string stationID;

        public string sensorTypeID;
    }

    public class SensorInfo
    {
        public string sensorID;
        public string sensorName;
        public string shortSensorName;
        public string stationName;
        public string sensorTypeName;
        public string unit;

        public string uplimit;
        public string lowlimit;

        public string lastValue;
        public string lastTime;

        public int alarm;
        public string delay;
        public string mutation;
        public string alarmState;
        public int disable;
        public string stationID;

        public string sensorTypeID;
        public string formatValue;
        public string conName;
        public List<SensorLimitValues> limits;

        public List<HistoryScadaItem> historyItemList;

        /// <summary>
        /// Creates limits empty but leaves historyItemList null, so code that reads history must
        /// check for null.
        /// </summary>
        public SensorInfo()
        {
            limits = new List<SensorLimitValues>();
        }
    }
}
