/*
 * A reply about pump stations: a success flag, a message and a list of stations, each with its
 * ylSensor readings. Unlike the other monitor replies it has no record count, and its sensors use
 * PumpSensorInfo rather than SensorInfo. Both constructors create their lists empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
using Newtonsoft.Json;
namespace CityServer.DataTypes
{
    public class PumpMonitorProductResult
    {
        public PumpMonitorProductResult()
        { 
            list=new List<PumpMonitorProductItem>();

            
        }
        public bool success;

        public string message;
       
        public List<PumpMonitorProductItem> list;
        
        

    }
    public class PumpMonitorProductItem 
    {

        public PumpMonitorProductItem()
        {
            ylSensor = new List<PumpSensorInfo>();
        }
        public string stationID;
        public string stationName;
        public string shortStationName;
        public string x;
        public string y;
        public string address;

        public List<PumpSensorInfo> ylSensor;

        
    }

    public class PumpSensorInfo
    {
        public string sensorID;
        public string sensorName;
        public string style;
        public string unit;
        /// <summary>
        /// lastValue is a double here, while SensorInfo keeps it as a string; formatValue is a
        /// separate string field.
        /// </summary>
        public double lastValue;
        public string lastTime;
        public string formatValue;

        public string uplimit;
        public string lowlimit;

        public int alarm;
    }
}
