/*
 * One station's name, alias, IDs, image, address, coordinates and station number as strings, with
 * a SensorInfo list created empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
	public class SSensors
	{
        public SSensors()
        {
            sensors = new List<SensorInfo>();
        }
        public string name;
        public string aliasName;

        public string id;

        public string stationTypeID;

        public string siteImg;

        public string address;

        public string x;

        public string y;

        public string stationNo;

        public List<SensorInfo> sensors;
	}
}
