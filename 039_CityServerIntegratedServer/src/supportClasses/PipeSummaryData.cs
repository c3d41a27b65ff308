/*
 * Pipe summary for one date: a list of per-department rows with four dn-prefixed values and counts
 * of valves, hydrants, pumps, nodes and water meters.
 */
using System.Collections.Generic;
using System.Web;

namespace CityServer.IntegratedServer.supportClasses
{
    /// <summary>
    /// 管线汇总数据
    /// </summary>
    public class PipeSummaryData
    {
        public string date;
        public List<valueItem> values;
        /// <summary>
        /// values starts as an empty list.
        /// </summary>
        public PipeSummaryData()
        {
            this.values = new List<valueItem>();
        }
    }

    public class valueItem
    {
        public string dept;
        public double dn100;
        public double dn100_300;
        public double dn300_600;
        public double dn600;
        public int valve;
        public int hydrant;
        public int pump;
        public int node;
        public int waterMeter;
    }
}
