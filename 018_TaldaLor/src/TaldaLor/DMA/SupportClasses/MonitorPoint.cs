/*
 * A monitoring station with its position, its type, the sensors on it and the sensors bound to DMA
 * areas. MonitorSensor holds a sensor's latest value and time. DMABindSensor adds area, direction,
 * flow type and caliber to a sensor's identity and coordinates.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class MonitorPoint
    {
        public string stationID;
        public string stationName;
        public double x;
        public double y;
        public string type;//监测点类型
        /// <summary>
        /// Both sensor lists start empty, so a station with no sensors gives empty lists rather
        /// than null.
        /// </summary>
        public List<MonitorSensor> pSensor = new List<MonitorSensor>();
        public List<DMABindSensor> pBindSensor = new List<DMABindSensor>();
    }

    public class MonitorSensor
    {
        public string sensorID;
        public string sensorName;
        public string unit;
        public double lastValue;
        public string lastTime;
    }

    public class DMABindSensor
    {
        public string stationID;
        public string stationName;
        public string id;
        public string sensorID;
        public string sensorName;
        public string areaID;
        public string type;
        public string meterDirect;
        public string flowType;
        public string caliber;
        public double x;
        public double y;
    }
}
