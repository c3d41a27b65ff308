/*
 * Holds a named alarm count for one station, with its sensor count.
 */
using System.Data.Common;
using Newtonsoft.Json;
namespace CityServer.DataTypes
{
	public class AlarmCount
	{
        public string name;
        public string stationName;

        public double count;
        public int sensorCount;

	}
}
