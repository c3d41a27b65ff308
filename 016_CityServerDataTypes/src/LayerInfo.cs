/*
 * Summary entry for one layer in a service's layer list, marked both as a data contract and as
 * [Serializable]. Clone returns an independent copy. Value members and immutable strings are
 * copied directly, and the child id list is rebuilt, so edits to one list never show in the other.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace CityServer.DataTypes
{
    [DataContract(
        Namespace = "http://www.gisvendor.example/civ"
        )]
    [System.Serializable]
    public class LayerInfo
    {
        [DataMember]
        public int id { get; set; }

        [DataMember]
        public string name { get; set; }

        [DataMember]
        public bool defaultVisibility { get; set; }

        /// <summary>
        /// Links to other layers are plain ids, the parent through parentLayerId and the children
        /// through subLayerIds, not object references.
        /// </summary>
        [DataMember]
        public int parentLayerId { get; set; }

        [DataMember]
        public List<int> subLayerIds { get; set; }

        [DataMember]
        public double minScale { get; set; }

        [DataMember]
        public double maxScale { get; set; }

        [DataMember]
        public string base64IconData { get; set; }

        [DataMember]
        public string largeBase64IconData { get; set; }

        [DataMember]
        public string civFeatureType { get; set; }

        [DataMember]
        public string civFeatureMetaType { get; set; }

        public LayerInfo Clone()
        {
            LayerInfo layerInfo = new LayerInfo();

            layerInfo.id = this.id;

            layerInfo.name = this.name;

            layerInfo.defaultVisibility = this.defaultVisibility;

            layerInfo.parentLayerId = this.parentLayerId;

            // A null subLayerIds stays null in the copy rather than becoming an empty list, so
            // callers can still tell the two apart.
            if (this.subLayerIds != null)
            {
                layerInfo.subLayerIds = new List<int>();

                for (int i = 0; i < this.subLayerIds.Count; i++)
                {
                    layerInfo.subLayerIds.Add(this.subLayerIds[i]);
                }
            }

            layerInfo.minScale = this.minScale;

            layerInfo.maxScale = this.maxScale;

            layerInfo.base64IconData = this.base64IconData;

            layerInfo.largeBase64IconData = this.largeBase64IconData;

            layerInfo.civFeatureType = this.civFeatureType;

            layerInfo.civFeatureMetaType = this.civFeatureMetaType;

            return layerInfo;
        }
    }
}
