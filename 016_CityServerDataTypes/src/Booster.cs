/*
 * Describes one station together with a single sensor's latest reading and limits. geometry holds
 * the station position as a MapPoint, and images stays null because nothing here creates the list.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
	public class Booster
	{
        public string stationID;
        public string stationName;
        public string shortStationName;
        public string area;
        public MapPoint geometry;
        public string address;
        public List<string> images;

        public string sensorName;
        public string shortSensorName;
        public string lastValue;
        public string lastTime;
        public string uplimit;
        public string lowlimit;
        public string sensorID;
        public int alarm;
        
        
	}
}
