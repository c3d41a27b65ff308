/*
 * Groups cumulative flow readings by area. CumFlowSta holds an area id and name with a list of
 * CumFlow entries. Each entry keeps a sensor's start and end readings, the resulting flow and the
 * meter direction.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class CumFlowSta
    {
        public string id;
        public string areaName;
        public List<CumFlow> cumFlowList;

        /// <summary>
        /// Creating the list here makes cumFlowList empty, not null, after construction.
        /// </summary>
        public CumFlowSta()
        {
            this.cumFlowList = new List<CumFlow>();
        }
    }

    public class CumFlow
    {
        public string stationName;
        public string sensorID;
        public string sensorName;
        public double startValue;
        public double endValue;
        public double waterFlow;
        public string meterDirect;
    }
}
