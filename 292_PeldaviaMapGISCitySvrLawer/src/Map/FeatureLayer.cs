/*
 * Describes one map layer as a data contract and builds it from service XML. The constructor gives
 * every collection and nested object a non-null starting value, which Clone and XmlToFeature rely
 * on when they add fields and sub-layer ids or set the reference id. Clone makes an independent
 * copy, rebuilding the extent, spatial reference, field list and sub-layer list. XmlToFeature
 * reads gis-prefixed child elements of the matched elements into a new layer; some elements are
 * required and others optional. Only the properties marked DataMember are written by
 * DataContractSerializer; extent, fields, scales, units, type, description and display field are
 * not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    /// <summary>
    /// 默认图层对象
    /// </summary>
    [DataContract(Namespace = "http://www.mapgis.com.cn/civ")]
    public class FeatureLayer : IExtensibleDataObject
    {
        /// <summary>
        /// Keeps unknown members from incoming data for round trips through DataContractSerializer.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// units is set to meters, and type ends as Feature because its second assignment wins.
        /// </summary>
        public FeatureLayer()
        {
            units = MapUnitsEnum.meters;
            units = MapUnitsEnum.meters;
            type = DatasEnum.Tile;
            type = DatasEnum.Feature;

            // These start as empty objects rather than null, so callers can add to Fields and
            // SubLayerIDs and set Spatialreference.ReferenceID without null checks.
            fullextent = new Envelope();
            spatialreference = new SpatialReference();
            fields = new List<MapGISField>();
            sublayerids = new List<Int32>();
        }

        /// <summary>
        /// Units and Type are copied through their strings, which parse back to the same enum
        /// values. Extent, Spatialreference, Fields and SubLayerIDs must be non-null here because
        /// each one is dereferenced.
        /// </summary>
        public FeatureLayer Clone()
        {
            FeatureLayer objLayer = new FeatureLayer();
            objLayer.ID = this.ID;
            objLayer.FeatureName = this.FeatureName;
            objLayer.Description = this.Description;
            objLayer.MinScale = this.MinScale;
            objLayer.MaxScale = this.MaxScale;
            objLayer.Units = this.Units;
            objLayer.Type = this.Type;
            objLayer.Visible = this.Visible;
            objLayer.BelongNetID = this.BelongNetID;
            objLayer.MetaDataType = this.MetaDataType;
            objLayer.Legend = this.Legend;
            // The new extent takes its reference id from the layer's Spatialreference, not from
            // the source extent's own spatial reference.
            objLayer.Extent = new Envelope(this.Extent.XMin, this.Extent.YMin, this.Extent.XMax, this.Extent.YMax);
            objLayer.Extent.SpatialReference.ReferenceID = this.Spatialreference.ReferenceID;
            objLayer.Spatialreference = new SpatialReference(this.Spatialreference.ReferenceID);
            foreach (var field in this.Fields)
            {
                // Each field is cloned, so editing the copy's fields leaves the source's fields
                // untouched.
                objLayer.Fields.Add(field.Clone());
            }
            objLayer.GeometryType = this.GeometryType;
            objLayer.DisplayField = this.DisplayField;
            objLayer.ParentLayerID = this.ParentLayerID;
            foreach (var id in this.SubLayerIDs)
            {
                objLayer.SubLayerIDs.Add(id);
            }
            objLayer.Aux1 = Aux1;
            objLayer.Aux2 = Aux2;
            objLayer.Aux3 = Aux3;

            return objLayer;
        }


        /// <summary>
        /// A layer keeps "-1" as its id until one is assigned or read from XML.
        /// </summary>
        private String id0 = "-1";
        /// <summary>
        /// 要素集ID
        /// </summary>
        [DataMember(Order = 0, Name = "id")]
        public String ID
        {
            get { return id0; }
            set { id0 = value; }
        }

        private String featureName = "";
        /// <summary>
        /// 要素集名称
        /// </summary>
        [DataMember(Order = 1, Name = "name")]
        public String FeatureName
        {
            get { return featureName; }
            set { featureName = value; }
        }

        private String belongNetID = "";
        /// <summary>
        /// 网络拓扑ID
        /// </summary>
        [DataMember(Order = 8, Name = "BelongNetID")]
        public String BelongNetID
        {
            get { return belongNetID; }
            set { belongNetID = value; }
        }

        private String metaDataType = "";
        /// <summary>
        /// 元数据类型
        /// </summary>
        [DataMember(Order = 9, Name = "MetaDataType")]
        public String MetaDataType
        {
            get { return metaDataType; }
            set { metaDataType = value; }
        }

        /// <summary>
        /// MetaDataType and Legend share Order 9. DataContractSerializer breaks such ties
        /// alphabetically, so Legend is written before MetaDataType.
        /// </summary>
        private String legend = "";
        /// <summary>
        /// 图例
        /// </summary>
        [DataMember(Order = 9, Name = "Legend")]
        public String Legend
        {
            get { return legend; }
            set { legend = value; }
        }

        private String description = "MapGISLayer";
        /// <summary>
        /// 描述信息
        /// </summary>
        public String Description
        {
            get { return description; }
            set { description = value; }
        }

        private double minscale = 0;
        /// <summary>
        /// 地图比例尺底限
        /// </summary>
        public double MinScale
        {
            get { return minscale; }
            set { minscale = value; }
        }

        private double maxscale = 0;
        /// <summary>
        /// 地图比例尺上限
        /// </summary>
        public double MaxScale
        {
            get { return maxscale; }
            set { maxscale = value; }
        }

        private MapUnitsEnum units;
        /// <summary>
        /// 坐标单位
        /// </summary>
        public String Units
        {
            get { return units.ToString(); }
            // The input is lowercased before Enum.Parse, so "Meters" and "METERS" both map to
            // meters. A null value throws NullReferenceException, and an unknown name throws
            // ArgumentException.
            set { units = (MapUnitsEnum)Enum.Parse(typeof(MapUnitsEnum), value.ToLower()); }
        }

        private DatasEnum type;
        /// <summary>
        /// 数据集类型，如矢量瓦片，栅格瓦片，Feature
        /// </summary>
        public String Type
        {
            get { return type.ToString(); }
            // Unlike Units, this setter does not change case, so the name must match a DatasEnum
            // member exactly.
            set { type = (DatasEnum)Enum.Parse(typeof(DatasEnum), value); }
        }

        private bool visible = true;
        /// <summary>
        /// 是否可见
        /// </summary>
        [DataMember(Order = 3, Name = "defaultVisibility")]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        private Envelope fullextent;
        /// <summary>
        /// 图层最大范围
        /// </summary>
        public Envelope Extent
        {
            get { return fullextent; }
            set { fullextent = value; }
        }

        private SpatialReference spatialreference;
        /// <summary>
        /// 坐标系信息
        /// </summary>
        public SpatialReference Spatialreference
        {
            get { return spatialreference; }
            set { spatialreference = value; }
        }

        private List<MapGISField> fields;
        /// <summary>
        /// 字段信息
        /// </summary>
        public List<MapGISField> Fields
        {
            get { return fields; }
            set { fields = value; }
        }

        private string geometrytype;
        /// <summary>
        /// 几何类型信息
        /// </summary>
        [DataMember(Order = 11, Name = "geometryType")]
        public String GeometryType
        {
            get { return geometrytype; }
            set { geometrytype = value; }
        }

        private String displayfield;
        /// <summary>
        /// 显示字段
        /// </summary>
        public String DisplayField
        {
            get { return displayfield; }
            set { displayfield = value; }
        }

        private int parentlayerid = -1;
        /// <summary>
        /// 父图层ID
        /// </summary>
        [DataMember(Order = 2, Name = "parentLayerId")]
        public int ParentLayerID
        {
            get { return parentlayerid; }
            set { parentlayerid = value; }
        }

        private List<Int32> sublayerids;
        /// <summary>
        /// 子图层ID列表
        /// </summary>
        [DataMember(Order = 4, Name = "subLayerIds")]
        public List<int> SubLayerIDs
        {
            get { return sublayerids; }
            set { sublayerids = value; }
        }

        private string aux1 = "";
        /// <summary>
        /// 辅助字段1
        /// </summary>
        [DataMember(Order = 5, Name = "Aux1")]
        public String Aux1
        {
            get { return aux1; }
            set { aux1 = value; }
        }

        private string aux2 = "";
        /// <summary>
        /// 辅助字段2
        /// </summary>
        [DataMember(Order = 6, Name = "Aux2")]
        public String Aux2
        {
            get { return aux2; }
            set { aux2 = value; }
        }

        private string aux3 = "";
        /// <summary>
        /// 辅助字段3
        /// </summary>
        [DataMember(Order = 7, Name = "Aux3")]
        public String Aux3
        {
            get { return aux3; }
            set { aux3 = value; }
        }

        /// <summary>
        /// XmlDocument转为FeatureLayer对象
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public static FeatureLayer XmlToFeature(XmlDocument xmldoc, String tagName)
        {
            // Returns null when tagName is empty or when no element carries that name. Lookups use
            // qualified names, so child elements are found only if their prefix is literally
            // "gis".
            if (string.IsNullOrEmpty(tagName))
                return null;
            XmlNodeList nodeLst = xmldoc.GetElementsByTagName(tagName);
            if (nodeLst.Count < 1)
                return null;

            FeatureLayer fl = new FeatureLayer();
            // The ID comes from the first matched element's "ID" attribute; a missing attribute
            // throws NullReferenceException.
            fl.ID = nodeLst[0].Attributes["ID"].InnerText;
            // Every matched element is read into the same layer. Scalar properties end with the
            // last element's values, while SubLayerIDs and Fields gather entries from all of them.
            foreach (XmlElement node in nodeLst)
            {
                // These elements are required. The XmlNodeList indexer returns null past the end,
                // so a missing element throws NullReferenceException on InnerText. Double.Parse,
                // Boolean.Parse and Int32.Parse throw FormatException on bad text, and
                // Double.Parse follows the current culture.
                fl.FeatureName = node.GetElementsByTagName("gis:LayerName")[0].InnerText;
                fl.Description = node.GetElementsByTagName("gis:LayerDescription")[0].InnerText;
                fl.MinScale = Double.Parse(node.GetElementsByTagName("gis:MinScale")[0].InnerText);
                fl.MaxScale = Double.Parse(node.GetElementsByTagName("gis:MaxScale")[0].InnerText);
                fl.Units = node.GetElementsByTagName("gis:MapUnit")[0].InnerText;
                fl.Visible = Boolean.Parse(node.GetElementsByTagName("gis:Visible")[0].InnerText);
                fl.Spatialreference.ReferenceID = Int32.Parse(node.GetElementsByTagName("gis:WKID")[0].InnerText);

                // Optional elements fall back to an empty string: when one is absent, the null
                // from the empty list makes InnerText throw, and the catch sets "" instead.
                try
                {
                    fl.BelongNetID = node.GetElementsByTagName("gis:BelongNetID")[0].InnerText;
                }
                catch
                {
                    fl.BelongNetID = "";
                }

                try
                {
                    fl.MetaDataType = node.GetElementsByTagName("gis:MetaDataType")[0].InnerText;
                }
                catch
                {
                    fl.MetaDataType = "";
                }

                try
                {
                    fl.Legend = node.GetElementsByTagName("gis:Legend")[0].InnerText;
                }
                catch
                {
                    fl.Legend = "";
                }

                try
                {
                    fl.geometrytype = node.GetElementsByTagName("gis:GeometryType")[0].InnerText;
                }
                catch
                {
                    fl.geometrytype = "";
                }


                // Aux values are checked by count instead, so a missing element keeps the "" the
                // field starts with.
                if (node.GetElementsByTagName("gis:Aux1").Count > 0)
                    fl.Aux1 = node.GetElementsByTagName("gis:Aux1")[0].InnerText;
                if (node.GetElementsByTagName("gis:Aux2").Count > 0)
                    fl.Aux2 = node.GetElementsByTagName("gis:Aux2")[0].InnerText;
                if (node.GetElementsByTagName("gis:Aux3").Count > 0)
                    fl.Aux3 = node.GetElementsByTagName("gis:Aux3")[0].InnerText;

                // The element's children are wrapped under an extent root so that
                // Envelope.XmlToEnvelope can search them as a standalone document.
                XmlDocument xmldoc1 = new XmlDocument();
                xmldoc1.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><extent>" + node.InnerXml + "</extent>");
                fl.Extent = Envelope.XmlToEnvelope(xmldoc1, "extent");

                // Reads GeometryType again only when the element is present, so the fallback above
                // is kept otherwise.
                if (node.GetElementsByTagName("gis:GeometryType").Count > 0)
                    fl.GeometryType = node.GetElementsByTagName("gis:GeometryType")[0].InnerText;

                // DisplayField, parentLayerId, subLayerIds and Fields are required in the same way
                // as the elements read at the top of the loop.
                fl.DisplayField = node.GetElementsByTagName("gis:DisplayField")[0].InnerText;

                fl.ParentLayerID = Int32.Parse(node.GetElementsByTagName("gis:parentLayerId")[0].InnerText);

                foreach (XmlElement cnode in node.GetElementsByTagName("gis:subLayerIds")[0].ChildNodes)
                {
                    // Only gis:ID children become sub-layer ids; children with other names are
                    // skipped.
                    if (cnode.Name == "gis:ID")
                    {
                        fl.SubLayerIDs.Add(Int32.Parse(cnode.InnerText));
                    }
                }
                foreach (XmlElement cnode in node.GetElementsByTagName("gis:Fields")[0].ChildNodes)
                {
                    if (cnode.Name == "gis:Field")
                    {
                        XmlDocument xmldoc2 = new XmlDocument();
                        // Each field is copied, with its ID attribute, into a standalone field
                        // document for MapGISField.XmlToFeature. Fields whose parsed ID is "-100"
                        // are not added.
                        xmldoc2.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><field ID=\"" + cnode.GetAttribute("ID").ToString() + "\">" + cnode.InnerXml + "</field>");
                        var f = MapGISField.XmlToFeature(xmldoc2, "field");
                        if (f.ID != "-100")
                        {
                            fl.Fields.Add(f);
                        }
                    }
                }
            }

            return fl;
        }
    }
}
