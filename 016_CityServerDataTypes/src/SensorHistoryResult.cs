/*
 * A reply with success, message, a root list of SensorHistoryData created empty, and totalProperty
 * as a separate integer total.
 */
using System.Collections.Generic;

namespace CityServer.DataTypes
{
    public class SensorHistoryResult
    { 
        public SensorHistoryResult()
        { 
            root=new List<SensorHistoryData>();
        }
        public bool success { get; set; }

        public string message { get; set; }
       
        public List<SensorHistoryData> root;

        public int totalProperty { get; set; }
    }
}
