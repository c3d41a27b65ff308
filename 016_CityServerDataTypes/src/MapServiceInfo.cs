/*
 * Describes a map service on top of the DataSource base: extents, spatial reference, tiling, time,
 * scale range, and the lists of layers and tables. Query helpers select layers by exact comparison
 * of civFeatureType with fixed strings and return comma-joined ids, the LayerInfo objects
 * themselves, or a single id or flag. ToXML and fromXML round-trip the object through
 * DataContractSerializer. Clone deep-copies it, including per-layer and per-table details and the
 * server address, port and type. MapServiceInfoForFile bundles one service with detail lists and
 * connection values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CityServer.DataTypes
{
    [DataContract(
        Namespace = "http://www.gisvendor.example/civ"
        )]
    public class MapServiceInfo : DataSource
    {
        /*MapService*/

        [DataMember]
        public string copyrightText { get; set; }

        [DataMember]
        public string description { get; set; }

        [DataMember]
        public DocumentInfo documentInfo { get; set; }

        /// <summary>
        /// Members marked EmitDefaultValue = false are left out of the output when they hold their
        /// default: null for fields, tables, tileInfo and timeInfo, and zero for the two image
        /// sizes and maxRecordCount. Reading such output back leaves them null or 0.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Field[] fields { get; set; }

        [DataMember]
        public Extent fullExtent { get; set; }

        [DataMember]
        public bool hasVersionedData { get; set; }

        [DataMember]
        public bool hasAnnotation { get; set; }

        [DataMember]
        public Extent initialExtent { get; set; }

        [DataMember]
        public List<LayerInfo> layers { get; set; }

        [DataMember]
        public string mapName { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int maxImageHeight { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int maxImageWidth { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int maxRecordCount { get; set; }

        [DataMember]
        public double minScale { get; set; }

        [DataMember]
        public double maxScale { get; set; }

        [DataMember]
        public string serviceDescription { get; set; }

        [DataMember]
        public bool singleFusedMapCache { get; set; }

        [DataMember]
        public SpatialReference spatialReference { get; set; }

        [DataMember]
        public bool supportsDynamicLayers { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public List<TableInfo> tables { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TileInfo tileInfo { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public TimeInfo timeInfo { get; set; }

        [DataMember]
        public string units { get; set; }

        [DataMember]
        public double currentVersion { get; set; }

        [DataMember]
        public string capabilities { get; set; }

        /// <summary>
        /// Joins the id of each entry in layers with commas and trims the trailing comma, so ids 0,
        /// 2 and 5 give "0,2,5". A null or empty list gives an empty string. Entries must be
        /// non-null, because each one's id is read.
        /// </summary>
        public string GetLayerIds()
        {
            string layerIds = "";

            if (this.layers != null)
            {
                foreach (LayerInfo layerInfo in this.layers)
                {
                    layerIds = layerIds + layerInfo.id.ToString() + ",";
                }                
            }

            return layerIds.TrimEnd(new char[]{','});
        }

        /// <summary>
        /// Returns the same comma-joined form as GetLayerIds, limited to layers whose
        /// civFeatureType is exactly civFeatureTypeJSLine or civFeatureTypeJSNode. GetJSLayers
        /// filters on the same pair, so a change to one filter belongs in the other too.
        /// </summary>
        public string GetJSLayerIds()
        {
            string layerIds = "";

            if (this.layers != null)
            {
                foreach (LayerInfo layerInfo in this.layers)
                {
                    if (layerInfo.civFeatureType == "civFeatureTypeJSLine"
                        || layerInfo.civFeatureType == "civFeatureTypeJSNode"
                        )
                    {
                        layerIds = layerIds + layerInfo.id.ToString() + ",";
                    }
                }
            }

            return layerIds.TrimEnd(new char[]{','});
        }

        /// <summary>
        /// Returns the matching LayerInfo objects themselves, not clones, so changes made through
        /// the result alter this service's layers. A null layers list yields an empty list.
        /// </summary>
        public List<LayerInfo> GetJSLayers()
        {
            List<LayerInfo> layerInfos = new List<LayerInfo>();

            if (this.layers != null)
            {
                foreach (LayerInfo layerInfo in this.layers)
                {
                    if (layerInfo.civFeatureType == "civFeatureTypeJSLine"
                        || layerInfo.civFeatureType == "civFeatureTypeJSNode"
                        )
                    {
                        layerInfos.Add(layerInfo);
                    }
                }
            }

            return layerInfos;
        }

        /// <summary>
        /// Scans every layer, and for each one whose civFeatureType is one of the six *Net values,
        /// sets the result to that layer's id plus one, so the last match in list order wins. Net
        /// layers with ids 3 and 7 give 8, and no match gives -1. There is no null check here, so
        /// layers must be set.
        /// </summary>
        public int GetFirstSFLayerIdInNetLayer()
        {
            int id = -1;

            foreach (LayerInfo netLayer in this.layers)
            {
                if (netLayer.civFeatureType == "civFeatureTypeJSNet"
                    || netLayer.civFeatureType == "civFeatureTypeRQNet"
                    || netLayer.civFeatureType == "civFeatureTypePSNet"
                    || netLayer.civFeatureType == "civFeatureTypeWSNet"
                    || netLayer.civFeatureType == "civFeatureTypeYSNet"
                    || netLayer.civFeatureType == "civFeatureTypeGeneralNet"
                    )
                {
                    id = netLayer.id + 1;
                }
            }

            return id;
        }

        /// <summary>
        /// Works like GetJSLayerIds but with the civFeatureTypeRQLine and civFeatureTypeRQNode
        /// pair, which GetRQLayers filters on as well.
        /// </summary>
        public string GetRQLayerIds()
        {
            string layerIds = "";

            if (this.layers != null)
            {
                foreach (LayerInfo layerInfo in this.layers)
                {
                    if (layerInfo.civFeatureType == "civFeatureTypeRQLine"
                        || layerInfo.civFeatureType == "civFeatureTypeRQNode"
                        )
                    {
                        layerIds = layerIds + layerInfo.id.ToString() + ",";
                    }
                }
            }

            return layerIds.TrimEnd(new char[] { ',' });
        }

        public List<LayerInfo> GetRQLayers()
        {
            List<LayerInfo> layerInfos = new List<LayerInfo>();

            if (this.layers != null)
            {
                foreach (LayerInfo layerInfo in this.layers)
                {
                    if (layerInfo.civFeatureType == "civFeatureTypeRQLine"
                        || layerInfo.civFeatureType == "civFeatureTypeRQNode"
                        )
                    {
                        layerInfos.Add(layerInfo);
                    }
                }
            }

            return layerInfos;
        }

        /// <summary>
        /// Finds the first layer whose id equals layerId. It returns true only if that layer exists
        /// and its civFeatureType is one of the six *Line values, so an unknown id returns false.
        /// layers must be non-null, because Find is called on it directly.
        /// </summary>
        public bool IsNetLinLayer(int layerId)
        {
            LayerInfo linLayer = this.layers.Find((LayerInfo l) => { return l.id == layerId; });

            if (linLayer != null && (linLayer.civFeatureType == "civFeatureTypeJSLine"
                || linLayer.civFeatureType == "civFeatureTypeRQLine"
                || linLayer.civFeatureType == "civFeatureTypePSLine"
                || linLayer.civFeatureType == "civFeatureTypeWSLine"
                || linLayer.civFeatureType == "civFeatureTypeYSLine"
                || linLayer.civFeatureType == "civFeatureTypeGeneralLine"
                )
            )
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// DataContractSerializer writes the object as UTF-8 XML into a memory stream. The position
        /// is reset to zero before reading, because otherwise the reader would start at the end and
        /// return an empty string.
        /// </summary>
        public string ToXML()
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                System.Runtime.Serialization.DataContractSerializer serializer =
                    new System.Runtime.Serialization.DataContractSerializer(typeof(MapServiceInfo));
                serializer.WriteObject(ms, this);
                ms.Position = 0;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(ms, System.Text.Encoding.UTF8))
                {
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// Encodes the string as UTF-8 and deserializes it. Input that is not a MapServiceInfo data
        /// contract makes ReadObject throw.
        /// </summary>
        public static MapServiceInfo fromXML(string xmlString)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlString)))
            {
                System.Runtime.Serialization.DataContractSerializer serializer =
                    new System.Runtime.Serialization.DataContractSerializer(typeof(MapServiceInfo));
                return (MapServiceInfo)serializer.ReadObject(ms);
            }
        }

        /// <summary>
        /// Builds a deep copy member by member. Nested objects are copied through their own Clone
        /// and stay null when null, and the layer and table lists keep null entries at their
        /// positions. For each non-null layer or table, the details that GetLayerDetails or
        /// GetTableDetails returns for its id are cloned and registered on the copy through
        /// AddLayerDetails or AddTableDetails. Details are therefore copied only for entries
        /// present in the lists. The server address, port and type are copied last through their
        /// getters and setters.
        /// </summary>
        public MapServiceInfo Clone()
        {
            MapServiceInfo mapServiceInfo = new MapServiceInfo();

            mapServiceInfo.copyrightText = this.copyrightText;

            mapServiceInfo.description = this.description;

            if (this.documentInfo != null)
            {
                mapServiceInfo.documentInfo = this.documentInfo.Clone();
            }

            if (this.fields != null)
            {
                // Array entries are cloned without a null check, unlike the layer and table lists,
                // so every entry of fields must be set.
                mapServiceInfo.fields = new Field[this.fields.Length];
                for (int i = 0; i < this.fields.Length; i++)
                {
                    mapServiceInfo.fields[i] = this.fields[i].Clone();
                }
            }

            if (this.fullExtent != null)
            {
                mapServiceInfo.fullExtent = (Extent)this.fullExtent.Clone();
            }

            mapServiceInfo.hasVersionedData = this.hasVersionedData;

            mapServiceInfo.hasAnnotation = this.hasAnnotation;

            if (this.initialExtent != null)
            {
                mapServiceInfo.initialExtent = (Extent)this.initialExtent.Clone();
            }

            if (this.layers != null)
            {
                mapServiceInfo.layers = new List<LayerInfo>();

                for (int i = 0; i < this.layers.Count; i++)
                {
                    if (this.layers[i] != null)
                    {
                        mapServiceInfo.layers.Add(this.layers[i].Clone());

                        LayerDetails layerDetails = this.GetLayerDetails(this.layers[i].id);

                        if (layerDetails != null)
                            mapServiceInfo.AddLayerDetails(layerDetails.Clone());
                    }
                    else
                    {
                        mapServiceInfo.layers.Add(null);
                    }
                }
            }

            mapServiceInfo.mapName = this.mapName;

            mapServiceInfo.maxImageHeight = this.maxImageHeight;

            mapServiceInfo.maxImageWidth = this.maxImageWidth;

            mapServiceInfo.maxRecordCount = this.maxRecordCount;

            mapServiceInfo.minScale = this.minScale;

            mapServiceInfo.maxScale = this.maxScale;

            mapServiceInfo.serviceDescription = this.serviceDescription;

            mapServiceInfo.singleFusedMapCache = this.singleFusedMapCache;

            if (this.spatialReference != null)
            {
                mapServiceInfo.spatialReference = this.spatialReference.Clone();
            }

            mapServiceInfo.supportsDynamicLayers = this.supportsDynamicLayers;

            if (this.tables != null)
            {
                mapServiceInfo.tables = new List<TableInfo>();

                for (int i = 0; i < this.tables.Count; i++)
                {
                    if (this.tables[i] != null)
                    {
                        mapServiceInfo.tables.Add(this.tables[i].Clone());

                        TableDetails tableDetails = this.GetTableDetails(this.tables[i].id);

                        if (tableDetails != null)
                            mapServiceInfo.AddTableDetails(tableDetails.Clone());
                    }
                    else
                    {
                        mapServiceInfo.tables.Add(null);
                    }
                }
            }

            if (this.tileInfo != null)
            {
                mapServiceInfo.tileInfo = this.tileInfo.Clone();
            }

            if (this.timeInfo != null)
            {
                mapServiceInfo.timeInfo = this.timeInfo.Clone();
            }

            mapServiceInfo.units = this.units;

            mapServiceInfo.currentVersion = this.currentVersion;

            mapServiceInfo.capabilities = this.capabilities;

            mapServiceInfo.SetGISServerIP(this.GetGISServerIP());

            mapServiceInfo.SetGISServerPort(this.GetGISServerPort());

            mapServiceInfo.SetServerType(this.GetServerType());

            return mapServiceInfo;
        }

        /// <summary>
        /// Collects the layers whose civFeatureType equals type, using ordinal, case-sensitive
        /// string comparison, and returns the original objects. layers must be non-null, and a type
        /// that no layer has gives an empty list.
        /// </summary>
        public List<LayerInfo> GetLayerInfosByCivFeatureType(string type)
        {
            List<LayerInfo> layerInfos = new List<LayerInfo>();

            foreach (LayerInfo layerInfo in this.layers)
            {
                if (layerInfo.civFeatureType == type)
                {
                    layerInfos.Add(layerInfo);
                }
            }

            return layerInfos;
        }
    }

    /// <summary>
    /// Plain holder with public fields that bundles one MapServiceInfo with lists of layer and
    /// table details and the server IP, port, project name and server type. Nothing in this class
    /// fills or reads them.
    /// </summary>
    public class MapServiceInfoForFile
    {
        public string m_GISServerIP;

        public int m_GISServerPort;

        public string m_GISServerProjectName;

        public string m_ServerType;

        public MapServiceInfo m_MapServiceInfo;

        public List<LayerDetails> m_LayersDetails;

        public List<TableDetails> m_TablesDetails;

        /// <summary>
        /// Creates the service and both detail lists as empty, non-null objects so callers can add
        /// to them directly. The connection fields keep their defaults of null and 0.
        /// </summary>
        public MapServiceInfoForFile()
        {
            this.m_MapServiceInfo = new MapServiceInfo();

            this.m_LayersDetails = new List<LayerDetails>();

            this.m_TablesDetails = new List<TableDetails>();
        }
    }
}
