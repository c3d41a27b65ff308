/*
 * Holds an area's standard pressure with its warning and alarm lines, and two dictionaries of
 * HistoryScadaItem lists keyed by string, one for pressure and one for flow.
 */
using System.Collections.Generic;

namespace CityServer.DMA.SupportClasses
{
    public class DMAPressOrFlowAnalysisData
    {
        public string id;
        public double standardPressure;//标准压力
        public double warnValue;//预警线
        public double alarmValue;//报警线

        /// <summary>
        /// Both dictionaries start empty, not null.
        /// </summary>
        public Dictionary<string, List<HistoryScadaItem>> bindPressHis = new Dictionary<string, List<HistoryScadaItem>>();
        public Dictionary<string, List<HistoryScadaItem>> bindFlowHis = new Dictionary<string, List<HistoryScadaItem>>();
    }
}
