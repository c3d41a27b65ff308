/*
 * Carries one audit-history record of an attribute update for serialization: the layer and object,
 * the operation, the changed fields with old and new values, and who reported and audited it.
 */
using System;
using System.Runtime.Serialization; 

namespace CityServer.DataTypes
{
    /// <summary>
    /// The explicit namespace sets the XML namespace of the serialized elements, so both
    /// serializing and deserializing sides must use the same one.
    /// </summary>
    [DataContract(Namespace = "http://www.civdata.example/civ")]
    public class UpdatedAttByAuditHistoryData
    {
        [DataMember]
        public Int32 id { set; get; }
 
        [DataMember] 
        public string layerName { set; get; }

        [DataMember]
        public string layerId { set; get; }

        [DataMember]
        public Int32 objectId { set; get; }
 
        [DataMember]
        public string operName { set; get; }
 
        /// <summary>
        /// Field names and values are single strings; nothing here checks that names match values.
        /// </summary>
        [DataMember]
        public string fieldNames { set; get; }
 
        [DataMember]
        public string oldValues { set; get; }
 
        [DataMember]
        public string newValues { set; get; }
 
        [DataMember]
        public string reporter { set; get; }
		
        /// <summary>
        /// Times are plain strings, so this type applies no date parsing or format.
        /// </summary>
        [DataMember]
        public string reportTime { set; get; }
 
        [DataMember]
        public string auditState { set; get; }
  
        [DataMember]
        public string auditTime { set; get; }
 
        [DataMember]
        public string opinion { set; get; }
		
		[DataMember] 
        public string jhlx { set; get; }

        [DataMember]
        public string jhfw { set; get; }
		
		 [DataMember] 
        public string errorDescription { set; get; }

        [DataMember]
        public string operAliasName { set; get; }

        [DataMember]
        public string auditor { set; get; }

        [DataMember]
        public string reporterDepart { set; get; }

        [DataMember]
        public string identifier { set; get; }
    }
}
