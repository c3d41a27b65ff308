/*
 * Pairs a string list with MeterRow rows; both lists start null until assigned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class MeterResult
    {
        [DataMember]
        public List<string> fields { get; set; }
        [DataMember]
        public List<MeterRow> meters { get; set; }
    }
}
