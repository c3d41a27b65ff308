/*
 * Carries one sensor's history query reply: a success flag and message, sensor details, and limits
 * kept as strings, plus a series of HistoryScadaItem points.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class HistoryScadaData
    {
        public bool success { get; set; }
        public string message { get; set; }

        public string minPeriod { get; set; }
        public string sensorName { get; set; }
        public string sensorShortName { get; set; }
        public string uplimit { get; set; }
        public string lowlimit{ get; set; }

        public HistoryScadaData()
        {
            // Because the list is created here, a new reply starts with an empty series rather
            // than null.
            this.historyItemList = new List<HistoryScadaItem>();
        }

        public List<HistoryScadaItem> historyItemList;
    }
    public class HistoryScadaItem
    {
        public double value { get; set; }
        /// <summary>
        /// The time is text, so any parsing or sorting is left to the caller.
        /// </summary>
        public string valueTime { get; set; }
    }
}
