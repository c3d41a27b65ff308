/*
 * Carries a history reply: a success flag, a message, minPeriod as text, and a list of sensor
 * readings that the constructor creates empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class HistoryScadaData
    {
        public HistoryScadaData()
        { 
            historyItemList=new List<HistoryScadaItem>();
        }
        public bool success { get; set; }

        public string message { get; set; }
       
        public List<HistoryScadaItem> historyItemList;
        
        public string minPeriod { get; set; }


    }
}
