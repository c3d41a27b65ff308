/*
 * Describes a sensor panel region as a list of string-coordinate end points plus height,
 * followCamera and sensor settings.
 */
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    public class Point
    {
        public string x;
        public string y;
        public string z;
    }

    public class SensorDivision
    {
        public string ID;
        public string name;
        public List<Point> endPoints;
        public string panelHeight;
        public string heightOffset;
        public string followCamera;
        public string stationID;
        public string sensorIDs;
        /// <summary>
        /// endPoints starts empty, not null, after construction.
        /// </summary>
        public SensorDivision()
        {
            endPoints = new List<Point>();
        }
    }
}
