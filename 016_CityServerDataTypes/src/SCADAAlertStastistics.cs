/*
 * A named series of counts, each value pairing a time string, stime, with integer counts; values
 * starts out null.
 */
using System.Collections.Generic;
using MongoDB.Bson;
using MongoDB.Bson.Serialization.Attributes;

namespace CityServer.DataTypes
{
    public class SCADAAlertStastistics
    {
       
        public string stastisticsName;
      
        public List<SCADAAlertStastisticsItem> values;
    }

    public class SCADAAlertStastisticsItem
    {
        public string stime;
        public int counts;
    }
}
