/*
 * Result of an id query on one layer: its id and name, the ids of the matching objects and their
 * relationships, all written as data members.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;//要引用这个类库
using System.Runtime.Serialization.Json;//要引用这个类库

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.civ-server.example/civ")]
    public class QueryIdsResult
    {
        [DataMember]
        public int layerId { get; set; }
        [DataMember]
        public string layerName { get; set; }
        [DataMember]
        public List<int> objectIds { get; set; }
        [DataMember]
        public List<Relationship> relationships { get; set; }
    }
}
