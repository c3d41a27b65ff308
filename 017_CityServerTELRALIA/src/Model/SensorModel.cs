/*
 * Shapes a generic result envelope and the sensor rows it can carry. Result's type parameter is
 * named WXlist, which hides the WXlist class inside Result, so data takes whatever type the caller
 * supplies.
 */
using System.Collections.Generic;

namespace CityServer.TELRALIA.Model
{
    public class Result<WXlist>
    {
        public string errMsg;
        public int totalNum;
        public WXlist data;
    }

    public class WXlist
    {
        public List<SensorItemModal> table;
        public List<SensorItemModal> statistics;
        public List<SensorItemModal> eventStatistics;
    }

    public class SensorItemModal
    {
        public string name;
        public int count;
        public string state;
        public string time;
        /// <summary>
        /// Nested entries repeat name, count and time but have no state.
        /// </summary>
        public List<SensorModal> list;
    }

    public class SensorModal
    {
        public string name;
        public int count;
        public string time;
    }
    public class nlist
    {
        public string notarrive;
        public string arrive;
        public string arrivehalf;
    }
}
