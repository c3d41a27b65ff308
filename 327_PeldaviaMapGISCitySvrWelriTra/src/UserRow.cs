/*
 * Serializable row of double x and y, a long oid and a string list that starts null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class UserRow
    {
        [DataMember]
        public double x { get; set; }
        [DataMember]
        public double y { get; set; }
        [DataMember]
        public long oid { get; set; }
        [DataMember]
        public List<string> attributes { get; set; }
    }
}
