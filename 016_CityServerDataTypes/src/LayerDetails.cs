/*
 * Describes one layer for the data-contract serializer: its identity, scale range, extent, drawing
 * and time info, fields, relationships and capability flags. Four members are pinned to constants,
 * so their serialized values never change whatever a caller assigns. Clone builds a deep copy by
 * calling Clone on each nested object and list entry. GetFieldAliases turns the field list into a
 * lookup from field name to alias.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(
        Namespace = "http://www.gisvendor.example/civ"
        )]
    public class LayerDetails
    {
        [DataMember]
        public double currentVersion { get; set; }

        [DataMember]
        public int id { get; set; }

        [DataMember]
        public string name { get; set; }

        /// <summary>
        /// The getter always returns "Layer" and the empty setter discards any assignment,
        /// including one made during deserialization. The setter is kept because the data-contract
        /// serializer needs a set accessor on a serialized property. hasZ, hasM and hasMediaFile
        /// follow the same pattern.
        /// </summary>
        [DataMember]
        public string type { get { return "Layer"; } set { } }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public string definitionExpression { get; set; }

        [DataMember]
        public string geometryType { get; set; }

        [DataMember]
        public bool hasZ { get { return false; } set { } }

        [DataMember]
        public bool hasM { get { return false; } set { } }

        [DataMember]
        public string copyrightText { get; set; }

        /// <summary>
        /// Holds a full LayerInfo rather than an id, and Clone copies it with LayerInfo.Clone.
        /// </summary>
        [DataMember]
        public LayerInfo parentLayer { get; set; }

        [DataMember]
        public List<LayerInfo> subLayers { get; set; } 

        [DataMember]
        public double minScale { get; set; }

        [DataMember]
        public double maxScale { get; set; }

        [DataMember]
        public bool defaultVisibility { get; set; }

        [DataMember]
        public Extent extent { get; set; }

        [DataMember]
        public TimeInfo timeInfo { get; set; }

        [DataMember]
        public DrawingInfo drawingInfo { get; set; }

        [DataMember]
        public bool hasAttachments { get; set; }

        [DataMember]
        public string htmlPopupType { get; set; }

        [DataMember]
        public string displayField { get; set; }

        [DataMember]
        public string typeIdField { get; set; }

        /// <summary>
        /// GetFieldAliases reads this list without a null check.
        /// </summary>
        [DataMember]
        public List<Field> fields { get; set; }

        [DataMember]
        public List<Relationship> relationships { get; set; }

        [DataMember]
        public bool hasMediaFile { get { return true; } set { } }

        [DataMember]
        public bool isDataVersioned { get; set; }

        [DataMember]
        public int maxRecordCount { get; set; }

        [DataMember]
        public bool canModifyLayer { get; set; }

        [DataMember]
        public bool supportsStatistics { get; set; }

        [DataMember]
        public bool supportsAdvancedQueries { get; set; }

        [DataMember]
        public bool hasLabels { get; set; }

        [DataMember]
        public bool canScaleSymbols { get; set; }

        [DataMember]
        public string capabilities { get; set; }

        [DataMember]
        public int geomNetClsId { get; set; }

        [DataMember]
        public string base64IconData { get; set; }

        [DataMember]
        public string largeBase64IconData { get; set; }

        [DataMember]
        public string civFeatureType { get; set; }

        [DataMember]
        public string civFeatureMetaType { get; set; }

        [DataMember]
        public string dataConnType { get; set; }

        /// <summary>
        /// Three popup-type strings whose names pair with htmlPopupType. Nothing in this class
        /// checks htmlPopupType against them, so any string can be stored there.
        /// </summary>
        public const string POPUP_NONE = "civServerHTMLPopupTypeNone";
        public const string POPUP_HTML_TEXT = "civServerHTMLPopupTypeAsHTMLText";
        public const string POPUP_URL = "civServerHTMLPopupTypeAsURL";

        /// <summary>
        /// Strings and value members are copied directly, which is enough because strings are
        /// immutable, and each nested object is replaced by its own Clone. A null nested object or
        /// list stays null in the copy. A null list entry stays null at the same index, so a list
        /// [a, null, b] becomes [a', null, b'] with positions unchanged.
        /// </summary>
        public LayerDetails Clone()
        {
            LayerDetails layerDetails = new LayerDetails();

            layerDetails.currentVersion = this.currentVersion;

            layerDetails.id = this.id;

            layerDetails.name = this.name;

            // These assignments go through the empty setters and have no effect; the copy reports
            // the same constants through its own getters.
            layerDetails.type = this.type;

            layerDetails.description = this.description;

            layerDetails.definitionExpression = this.definitionExpression;

            layerDetails.geometryType = this.geometryType;

            layerDetails.hasZ = this.hasZ;

            layerDetails.hasM = this.hasM;

            layerDetails.copyrightText = this.copyrightText;

            if (this.parentLayer != null)
                layerDetails.parentLayer = this.parentLayer.Clone();

            if (this.subLayers != null)
            {
                layerDetails.subLayers = new List<LayerInfo>();

                for (int i = 0; i < this.subLayers.Count; i++)
                {
                    if (this.subLayers[i] != null)
                    {
                        layerDetails.subLayers.Add(this.subLayers[i].Clone());
                    }
                    else
                    {
                        layerDetails.subLayers.Add(null);
                    }
                }
            }

            layerDetails.minScale = this.minScale;

            layerDetails.maxScale = this.maxScale;

            layerDetails.defaultVisibility = this.defaultVisibility;

            if (this.extent != null) layerDetails.extent = (Extent)this.extent.Clone();

            if (this.timeInfo != null)
                layerDetails.timeInfo = this.timeInfo.Clone();

            if (this.drawingInfo != null)
                layerDetails.drawingInfo = this.drawingInfo.Clone();

            layerDetails.hasAttachments = this.hasAttachments;

            layerDetails.htmlPopupType = this.htmlPopupType;

            layerDetails.displayField = this.displayField;

            layerDetails.typeIdField = this.typeIdField;

            if (this.fields != null)
            {
                layerDetails.fields = new List<Field>();

                for (int i = 0; i < this.fields.Count; i++)
                {
                    if (this.fields[i] != null)
                    {
                        layerDetails.fields.Add(this.fields[i].Clone());
                    }
                    else
                    {
                        layerDetails.fields.Add(null);
                    }
                }
            }

            if (this.relationships != null)
            {
                layerDetails.relationships = new List<Relationship>();

                for (int i = 0; i < this.relationships.Count; i++)
                {
                    if (this.relationships[i] != null)
                    {
                        layerDetails.relationships.Add(this.relationships[i].Clone());
                    }
                    else
                    {
                        layerDetails.relationships.Add(null);
                    }
                }
            }

            // This is also a no-op, because hasMediaFile has an empty setter.
            layerDetails.hasMediaFile = this.hasMediaFile;

            layerDetails.isDataVersioned = this.isDataVersioned;

            layerDetails.maxRecordCount = this.maxRecordCount;

            layerDetails.canModifyLayer = this.canModifyLayer;

            layerDetails.supportsStatistics = this.supportsStatistics;

            layerDetails.supportsAdvancedQueries = this.supportsAdvancedQueries;

            layerDetails.hasLabels = this.hasLabels;

            layerDetails.canScaleSymbols = this.canScaleSymbols;

            layerDetails.capabilities = this.capabilities;

            layerDetails.geomNetClsId = this.geomNetClsId;

            layerDetails.base64IconData = this.base64IconData;

            layerDetails.largeBase64IconData = this.largeBase64IconData;

            layerDetails.civFeatureType = this.civFeatureType;

            layerDetails.civFeatureMetaType = this.civFeatureMetaType;

            layerDetails.dataConnType = this.dataConnType;

            return layerDetails;
        }

        /// <summary>
        /// Maps each field's name to its alias, in list order. fields must be set and hold no null
        /// entries. A null name, or two fields with the same name, makes Dictionary.Add throw. For
        /// fields ROAD_ID with alias Road and LEN with alias Length, the result maps ROAD_ID to
        /// Road and LEN to Length.
        /// </summary>
        public Dictionary<string, string> GetFieldAliases()
        {
            Dictionary<string, string> fieldAliases = new Dictionary<string, string>();

            foreach (Field field in this.fields)
            {
                fieldAliases.Add(field.name, field.alias);
            }

            return fieldAliases;
        }
    }
}
