/*
 * One reported attribute change held for audit. It names the layer by name and id and the feature
 * by objectId, lists the changed fields with their old and new values, and records who reported it
 * and when, its audit state and any error description. fieldNames, oldValues and newValues are
 * each a single string, and reportTime is a string rather than a DateTime. The members have no
 * Order, so serialization writes them alphabetically.
 */
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(Namespace = "http://www.schemas.example/civ")]
    public class UpdateAttByAuditData
    {
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public string layerName { get; set; }
        [DataMember]
        public int layerId { get; set; }
        [DataMember]
        public int objectId { get; set; }
        [DataMember]
        public string code { get; set; }
        [DataMember]
        public string operName { get; set; }
        [DataMember]
        public string fieldNames { get; set; }
        [DataMember]
        public string oldValues { get; set; }
        [DataMember]
        public string newValues { get; set; }
        [DataMember]
        public string reporter { get; set; }
        [DataMember]
        public string reportTime { get; set; }
        [DataMember]
        public string auditState { get; set; }
        [DataMember]
        public string jhlx { get; set; }
        [DataMember]
        public string jhfw { get; set; }
        [DataMember]
        public string errorDescription { get; set; }
        [DataMember]
        public string operAliasName { get; set; }
        [DataMember]
        public string reporterDepart { get; set; }
    }
}
