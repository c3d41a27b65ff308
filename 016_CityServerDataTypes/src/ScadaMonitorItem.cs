/*
 * One station with its type name, alias, number and coordinates, including Z, all as strings. Its
 * sensors are grouped under string keys in a dictionary of SensorInfo lists that the constructor
 * creates empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
using Newtonsoft.Json;
namespace CityServer.DataTypes
{
    public class ScadaMonitorItem
    {
        public ScadaMonitorItem()
        {
            sensorItems = new Dictionary<string, List<SensorInfo>>(); 
        }

        public string stationID;
        public string stationName;
        public string shortStationName;
        public string stationTypeName;

        public string x;
        public string y;

        public string Z;

        public string area;

        public string address;

        public string stationNo;

        public string stationAliasName;

        public Dictionary<string, List<SensorInfo>> sensorItems;

        
    }
}
