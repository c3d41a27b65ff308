/*
 * A reply about water-quality stations, with success, message, the item list and totalRcdNum. Each
 * item carries four SensorInfo lists, phSensor, zhuoduSensor, yulvSensor and wenduSensor, all
 * created empty by its constructor, as is the outer list.
 */
using System.Collections.Generic; 
using System.Data.Common;
using Newtonsoft.Json;
namespace CityServer.DataTypes
{
    public class WaterQualityMonitorResult
    {
        public WaterQualityMonitorResult()
        { 
			list=new List<WaterQualityMonitorItem>();

            
        }
        public bool success;

        public string message;
       
        public List<WaterQualityMonitorItem> list;
        /// <summary>
        /// totalRcdNum is set on its own; nothing here keeps it equal to list.Count.
        /// </summary>
        public int totalRcdNum;
        
        

    }

    public class WaterQualityMonitorItem
    {

        public WaterQualityMonitorItem()
        {
            phSensor = new List<SensorInfo>();

            zhuoduSensor = new List<SensorInfo>();
            yulvSensor = new List<SensorInfo>();
            wenduSensor = new List<SensorInfo>();
            }
        public string stationID;
		public string stationName;
        public string shortStationName;
        public string x;
        public string y;
        public string area;
        public string address;

        public List<SensorInfo> phSensor;

        public List<SensorInfo> zhuoduSensor;

        public List<SensorInfo> yulvSensor;

        public List<SensorInfo> wenduSensor;
        
    }
}
