/*
 * Groups a station's sensors, each with previous and current readings, averages and a list of
 * daily values. Both constructors create their lists empty, so callers can add items straight away
 * without null checks.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
	public class FactoryMonitor
	{
        public FactoryMonitor()
        {
            sensorItems = new List<SensorItems>();
        }
        public string stationID;
        public string stationName;

        public List<SensorItems> sensorItems;
        
	}

    public class SensorItems
    {
        public string sensorTypeName;
        public string unit;
        public string sensorID; 
        public string sensorName;
        public double preValue;
        public string preTime;
        public double currentValue;
        public string currentTime;
        /// <summary>
        /// diffValue, averageValue, preAverageValue and diffAvgValue are plain stored numbers;
        /// nothing in this file computes them from the other readings.
        /// </summary>
        public double diffValue;
        public double averageValue;
        public double preAverageValue;
        public double diffAvgValue;
        public List<DailySensorData> dailySensorDatas;

        public SensorItems()
        {
            dailySensorDatas = new List<DailySensorData>();
        }
    }

    public class DailySensorData
    {
        public string time;
        public double lastValue;
    }
}
