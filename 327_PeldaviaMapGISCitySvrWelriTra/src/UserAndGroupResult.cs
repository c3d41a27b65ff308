/*
 * Holds two separate string lists, each next to its own row list of UserRow or GroupRow; all four
 * start null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class UserAndGroupResult
    {
        [DataMember]
        public List<string> userFields { get; set; }
        [DataMember]
        public List<UserRow> users { get; set; }
        [DataMember]
        public List<string> groupFields { get; set; }
        [DataMember]
        public List<GroupRow> groups { get; set; }
    }
}
