/*
 * Holds a success flag, a message and a list of HistoryScadaItem values, with DataMember Order
 * setting their serialized order.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace CityServer.IntegratedServer.GarteRel.supportClasses
{
    public class GetHistoryScadaResult
    {
        [DataMember(Order = 0)]
        public bool success;
        [DataMember(Order = 1)]
        public string message;
        [DataMember(Order = 2)]
        public List<HistoryScadaItem> itemList;

        public GetHistoryScadaResult()
        {
            // Starts the list empty rather than null, so callers can add items straight away.
            itemList = new List<HistoryScadaItem>();
        }
    }
}
