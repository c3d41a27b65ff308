/*
 * Wraps a reply about flow stations: success and message report the outcome, list carries the
 * items and totalRcdNum a separate record count. Constructors create every list empty, including
 * each item's shunshiSensor and leijiSensor.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class FlowMonitorResult
    {
        public FlowMonitorResult()
        { 
			list=new List<FlowMonitorItem>();

            
        }
        public bool success;

        public string message;
       
        public List<FlowMonitorItem> list;
        public int totalRcdNum;
        
    }
    public class FlowMonitorItem 
    {
		
		public FlowMonitorItem ()
		{
			shunshiSensor = new List<SensorInfo>();
			leijiSensor = new List<SensorInfo>();
		}
        public string stationID;
		public string stationName;
        public string shortStationName;
        public string x;
        public string y;
        public string area;
        public string address;

        public List<SensorInfo> shunshiSensor;

        public List<SensorInfo> leijiSensor;
        
    }
}
