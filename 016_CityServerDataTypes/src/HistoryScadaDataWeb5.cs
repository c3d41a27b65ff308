/*
 * A history reply that adds the station name and a limits list of SensorLimit entries, each with
 * its own date and time window, beside the single uplimit and lowlimit strings. The constructor
 * creates both lists empty.
 */
using System.Collections.Generic; 
using System.Data.Common;
namespace CityServer.DataTypes
{
    public class HistoryScadaDataWeb5
    {
        public HistoryScadaDataWeb5()
        { 
            historyItemList=new List<HistoryScadaItem>();
            limits = new List<SensorLimit>();
        }
        public bool success { get; set; }

        public string message { get; set; }
       
        public List<HistoryScadaItem> historyItemList;

        public List<SensorLimit> limits;
        
        public string minPeriod { get; set; }

        public string stationName { get; set; }

        public string sensorName { get; set; }

        public string uplimit { get; set; }

        public string lowlimit { get; set; }
    }
}
