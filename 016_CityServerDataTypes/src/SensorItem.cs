/*
 * The current reading of one sensor: station and sensor IDs, names, value and time as strings, an
 * integer alarm flag, type, unit, formatted value, and x, y and z coordinates as strings. Every
 * member is an auto-property.
 */
using System.Data.Common;
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;
using Newtonsoft.Json;
namespace CityServer.DataTypes
{
	public class SensorItem
	{
        public string stationID { get; set; }
        public string sensorID { get; set; }
        public string sensorName { get; set; }
        public string valueName { get; set; }

        public string sensorShortName { get; set; }
        public string lastValue { get; set; }
        public string lastTime { get; set; }
        public int alarm { get; set; }
        public string sensorTypeName { get; set; }
        public string unit { get; set; }
        public string formatValue { get; set; }

        public string x { get; set; }
        public string y { get; set; }
        public string z { get; set; }

	}
}
