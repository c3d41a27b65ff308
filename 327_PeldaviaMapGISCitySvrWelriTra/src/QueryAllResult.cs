/*
 * Wraps a UserAndGroupResult with a success flag and message; data is null unless assigned.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.WelriTra
{
    [DataContract]
    public class QueryAllResult
    {
        [DataMember]
        public bool success { get; set; }
        [DataMember]
        public string msg { get; set; }
        [DataMember]
        public UserAndGroupResult data { get; set; }
    }
}
