/*
 * Has the same shape as HistoryScadaDataNew, but its items are HistoryScadaItemChange, whose value
 * is a string rather than a double. The constructor creates the list empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class HistoryScadaDataChange
    {
        public HistoryScadaDataChange()
        { 
            historyItemList=new List<HistoryScadaItemChange>();
        }
        public bool success { get; set; }

        public string message { get; set; }
       
        public List<HistoryScadaItemChange> historyItemList;
        
        public string minPeriod { get; set; }

        public string sensorName { get; set; }

        public string sensorShortName { get; set; }

        public string uplimit { get; set; }

        public string lowlimit { get; set; }
    }
}
