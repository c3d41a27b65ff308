/*
 * One serializable row: a long oid and a string list that starts null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class AuxUserRow
    {
        [DataMember]
        public long oid { get; set; }
        [DataMember]
        public List<string> attributes { get; set; }
    }
}
