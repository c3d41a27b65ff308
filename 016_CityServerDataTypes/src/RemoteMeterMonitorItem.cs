/*
 * One station with position, area and address. Its sensors are grouped by a string key into
 * SensorInfo lists, in a dictionary the constructor creates empty, and the string fields GS
 * through ZXZB are stored as given.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class RemoteMeterMonitorItem 
    {
        public RemoteMeterMonitorItem()
        {
            sensorItems = new Dictionary<string, List<SensorInfo>>(); 
        }
        public string stationID;
        public string stationName;
        public string shortStationName;

        public string x;
        public string y;
        public string area;
        public string address;

       

       

        public Dictionary<string, List<SensorInfo>> sensorItems;
        public string GS;
        public string HM;
        public string MP;
        public string KJ;
        public string MI;
        public string ChaoBiaoRQ;
        public string ZXZB;
    }
}
