/*
 * Adds the sensor's name, short name and upper and lower limits as strings to the plain history
 * reply. Readings are HistoryScadaItem entries with double values, in a list the constructor
 * creates empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class HistoryScadaDataNew
    {
        public HistoryScadaDataNew()
        { 
            historyItemList=new List<HistoryScadaItem>();
        }
        public bool success { get; set; }

        public string message { get; set; }
       
        public List<HistoryScadaItem> historyItemList;
        
        public string minPeriod { get; set; }

        public string sensorName { get; set; }

        public string sensorShortName { get; set; }

        public string uplimit { get; set; }

        public string lowlimit { get; set; }
    }
}
