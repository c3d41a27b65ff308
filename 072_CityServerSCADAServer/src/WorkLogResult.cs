/*
 * Holds work log results for each station, with one LogItem per name that gives shift, dispatch
 * and patrol counts and rates.
 */
using CityServer.DataTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace CityServer.SCADAServer
{
    public class WorkLogResult
    {
        public string stationName;
        /// <summary>
        /// list is not created in a constructor, so it stays null until something assigns it.
        /// </summary>
        public List<LogItem> list;
    }
    public class LogItem
    {
        public string name;
        public int dayShiftCount;
        public int nightShiftCount;
        public string gsl;
        public string hdl;
        public string dh;
        public int dispatchCount;
        public double dispatchRate;
        public int patrolCount;
        public double patrolRate;
    }
}
