/*
 * Serializable row with string id and name, double x and y, a long oid, a string parentId, an int
 * childCount and a string list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class MeterRow
    {
        [DataMember]
        public string id { get; set; }
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        [DataMember]
        public long oid { get; set; }
        /// <summary>
        /// A plain string; nothing here ties it to another row's id.
        /// </summary>
        [DataMember]
        public string parentId { get; set; }
        [DataMember]
        public int childCount { get; set; }
        [DataMember]
        public List<string> attributes { get; set; }
    }
}
