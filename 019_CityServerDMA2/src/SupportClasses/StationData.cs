/*
 * Holds one station record as public fields, with a children list of further stations so records
 * can nest into a tree; the class has no logic beyond starting that list empty.
 */
using System.Collections.Generic;

namespace CityServer.DMA2.SupportClasses
{
    public class StationData
    {
        public StationData()
        {
            // Starts children as an empty list rather than null, so child stations can be added
            // right after construction.
            children = new List<StationData>();
        }
        public string ID;//id
        public string name;//name
        public string divisionID;
        public string areaName;
        public string stationType;
        public string stationNO;
        /// <summary>
        /// Coordinates are kept as strings; nothing in this class parses or checks them.
        /// </summary>
        public string X;
        public string Y;
        public double minScale;
        public double maxScale;
        public string gongyitu;
        public string width;
        public string height;
        public string address;
        public string gisNum;
        public string gisLayer;
        public int OID;
        public string type;
        public string sensorID;
        public string sensorName;
        public string sensorType;
        public string sensorLastValue;
        public string meterPosition;
        public string DMASensorType;
        public int isChecked;
        public string areaID;

        public List<StationData> children;
    }
}
