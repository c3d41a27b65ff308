using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    /// <summary>
    /// One category of an incident (pipe-burst) analysis: the category's meta type and name, and
    /// either the object ids found per layer or, for the area category, the region.
    /// </summary>
    [DataContract(Namespace = "http://www.civ-server.example/civ")]
    public class IncidentResult
    {
        [DataMember]
        public string civFeatureMetaType { get; set; }
        [DataMember]
        public string civFeatureMetaTypeName { get; set; }
        [DataMember]
        public List<QueryIdsResult> resultList { get; set; }
        [DataMember]
        public Polygon region { get; set; }
    }

    /// <summary>
    /// Incident analysis with an exported image: the categories and the image path the GIS server
    /// gave.
    /// </summary>
    [DataContract(Namespace = "http://www.civ-server.example/civ")]
    public class IncidentResultPro
    {
        [DataMember]
        public List<IncidentResult> IncidentResult { get; set; }
        [DataMember]
        public string imgPath { get; set; }
    }

    /// <summary>
    /// Scene picture of an incident analysis, as Base64 and as the saved PNG's path.
    /// </summary>
    [DataContract(Namespace = "http://www.civ-server.example/civ")]
    public class IncidentResult_TELBETRA
    {
        [DataMember]
        public bool success { get; set; }
        [DataMember]
        public string msg { get; set; }
        [DataMember]
        public string base64 { get; set; }
        [DataMember]
        public string pngPath { get; set; }
    }

    /// <summary>
    /// The feature found by a point (identify) query: its layer, display value, attributes and
    /// geometry.
    /// </summary>
    [DataContract(Namespace = "http://www.civ-server.example/civ")]
    public class IdentifyResult
    {
        [DataMember]
        public int layerId { get; set; }
        [DataMember]
        public string layerName { get; set; }
        [DataMember]
        public string displayFieldName { get; set; }
        [DataMember]
        public object value { get; set; }
        [DataMember]
        public Dictionary<string, object> attributes { get; set; }
        [DataMember]
        public List<Field> fields { get; set; }
        [DataMember]
        public List<Relationship> relationships { get; set; }
        [DataMember]
        public bool hasMediaFile { get; set; }
        [DataMember]
        public string geometryType { get; set; }
        [DataMember]
        public Geometry geometry { get; set; }
    }
}
