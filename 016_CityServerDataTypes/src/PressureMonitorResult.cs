/*
 * A reply about pressure stations: success, message, the item list and totalRcdNum. Every
 * constructor creates its lists empty, so each item starts with empty ccylSensor and jcylSensor
 * lists ready for SensorInfo entries.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
	public class PressureMonitorResult
	{
        public PressureMonitorResult()
		{ 
			list=new List<PressureMonitorItem>();

            
		}
        public bool success;

        public string message;
       
        public List<PressureMonitorItem> list;
        public int totalRcdNum;
        
	}
	public class PressureMonitorItem 
	{
		
		public PressureMonitorItem ()
		{
			ccylSensor = new List<SensorInfo>();
			jcylSensor = new List<SensorInfo>();
		}
        public string stationID;
		public string stationName;
        public string x;
        public string y;
        public string area;
        public string address;
        public List<SensorInfo> ccylSensor;

        public List<SensorInfo> jcylSensor;
		
	}
}
