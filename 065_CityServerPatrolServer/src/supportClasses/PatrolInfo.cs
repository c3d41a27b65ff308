/*
 * Data contract describing a layer's metadata for service replies: version, id, name, type,
 * geometry type, scale range, default visibility, extent, drawing info, display field, field list
 * and capabilities. Several members are typed object, so their shape is whatever the caller
 * assigns. There is no constructor, so unset references serialize as null and numbers as 0.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel.Web;
using System.ServiceModel;
using CityServer.DataTypes;
using CityServer.Lawer;

namespace CityServer.PatrolServer.supportClasses
{
    /// <summary>
    /// No member sets an Order, so data contract serializers write these members in alphabetical
    /// order rather than declaration order, under the namespace given here.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/civ")]
    public class PatrolInfo
    {
        [DataMember]
        public double currentVersion { get; set; }
        [DataMember]
        public int id { get; set; }
        [DataMember]
        public string name { get; set; }
        [DataMember]
        public string type { get; set; }
        [DataMember]
        public string description { get; set; }
        [DataMember]
        public string definitionExpression { get; set; }
        [DataMember]
        public string geometryType { get; set; }
        [DataMember]
        public string copyrightText { get; set; }
        /// <summary>
        /// An object-typed member is serialized by its runtime type, which the data contract
        /// serializer must be able to handle or serialization fails.
        /// </summary>
        [DataMember]
        public object parentLayer { get; set; }
        [DataMember]
        public object subLayers { get; set; }
        [DataMember]
        public double minScale { get; set; }
        [DataMember]
        public double maxScale { get; set; }
        [DataMember]
        public bool defaultVisibility { get; set; }
        [DataMember]
        public Extent extent { get; set; }
        [DataMember]
        public object timeInfo { get; set; }
        [DataMember]
        public bool hasAttachments { get; set; }
        [DataMember]
        public string htmlPopupType { get; set; }
        [DataMember]
        public DrawingInfo drawingInfo { get; set; }
        [DataMember]
        public string displayField { get; set; }
        [DataMember]
        public List<Field> fields { get; set; }
        [DataMember]
        public object typeIdField { get; set; }
        [DataMember]
        public object types { get; set; }
        [DataMember]
        public object relationships { get; set; }
        [DataMember]
        public string capabilities { get; set; }
    }
}
