/*
 * Wraps a MeterResult with a success flag and message; data is null unless assigned.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class QueryMeterResult
    {
        [DataMember]
        public bool success { get; set; }
        [DataMember]
        public string msg { get; set; }
        [DataMember]
        public MeterResult data { get; set; }
    }
}
