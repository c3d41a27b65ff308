/*
 * Describes a two-dimensional map service as a serializable MapInfo, with text details, spatial
 * reference, units, layers, tile settings, extents and a DocumentInfo of document properties. A
 * MapInfo is built either empty, with default parts, or from an XML document by XmlToMapInfo. That
 * method reads attributes of the root element itself and passes the layers, tile info and extents
 * to the parsers of those types. Clone builds a copy with a new spatial reference, new extent and
 * document objects, and clones of the layers and tile info. GetFeatureLayerByID finds a layer by
 * its ID.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace Peldavia.MapGISCitySvr.Lawer.Map
{
    #region 地图信息定义

    /// <summary>
    /// 二维地图概要信息
    /// </summary>
    [DataContract(Namespace = "http://www.geoplatform.example/civ")]
    public class MapInfo : IExtensibleDataObject
    {
        /// <summary>
        /// Keeps data members this contract doesn't know when an instance is read, so they are
        /// written back out when it is serialized again.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        public MapInfo()
        {
            // Every part starts non-null, so Clone and callers can read into them before anything
            // is assigned; XmlToMapInfo relies on this when it sets Spatialreference.ReferenceID.
            spatialreference = new Peldavia.MapGISCitySvr.Lawer.Base.SpatialReference();
            units = MapUnitsEnum.meters;
            units = MapUnitsEnum.meters;
            layers = new FeatureLayers();
            tileinfo = new Peldavia.MapGISCitySvr.Lawer.Tile.TileInfo();
            initialextent = new Envelope();
            fullextent = new Envelope();
            doc = new DocumentInfo();
        }

        /// <summary>
        /// 二维地图概要信息的克隆方法
        /// </summary>
        /// <returns></returns>
        public MapInfo Clone()
        {
            // The constructor gives res its own DocumentInfo, and the doc fields below are copied
            // into it.
            MapInfo res = new MapInfo();
            res.ServiceDescription = this.ServiceDescription;
            res.MapName = this.MapName;
            res.Description = this.Description;
            res.CopyrightText = this.CopyrightText;
            // Only ReferenceID is carried into the new SpatialReference; Spatialreference,
            // FullExtent, InitialExtent and documentInfo must be non-null here, as they are read
            // without checks.
            res.Spatialreference = new Base.SpatialReference(this.Spatialreference.ReferenceID);
            res.Units = this.Units;
            // Null layers or tile info leave the new instance's defaults in place instead of being
            // copied as null.
            if (this.LayersInfo != null)
            {
                res.LayersInfo = this.LayersInfo.Clone();
            }
            if (this.tileinfo != null)
            {
                res.tileinfo = this.tileinfo.Clone();
            }
            res.FullExtent = new Base.Envelope(this.FullExtent.Clone());
            res.InitialExtent = new Base.Envelope(this.InitialExtent.Clone());
            res.singleFusedMapCache = this.singleFusedMapCache;

            res.doc.Title = this.doc.Title;
            res.doc.Author = this.doc.Author;
            res.doc.Comments = this.doc.Comments;
            res.doc.Subject = this.doc.Subject;
            res.doc.Category = this.doc.Category;
            res.doc.Keywords = this.doc.Keywords;

            return res;
        }

        #region 概要信息（OutLine Info）

        private string servicedescription;
        /// <summary>
        /// 服务的描述
        /// </summary>
        [DataMember(Order = 0, Name = "serviceDescription")]
        public string ServiceDescription
        {
            get { return servicedescription; }
            set { servicedescription = value; }
        }

        private string mapname;
        /// <summary>
        /// 术语地图文档(.MXD)的文件名
        /// </summary>
        [DataMember(Order = 1, Name = "mapName")]
        public string MapName
        {
            get { return mapname; }
            set { mapname = value; }
        }

        private string description;
        /// <summary>
        /// 地图服务描述。
        /// </summary>
        [DataMember(Order = 2, Name = "description")]
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        private string copyrighttext;
        /// <summary>
        /// 地图服务上标记的地图版权信息。
        /// </summary>
        [DataMember(Order = 3, Name = "copyrightText")]
        public string CopyrightText
        {
            get { return copyrighttext; }
            set { copyrighttext = value; }
        }

        private Peldavia.MapGISCitySvr.Lawer.Base.SpatialReference spatialreference;
        /// <summary>
        ///  地图的空间参考。
        /// </summary>
        [DataMember(Name = "spatialReference", Order = 4)]
        public Peldavia.MapGISCitySvr.Lawer.Base.SpatialReference Spatialreference
        {
            get { return spatialreference; }
            set { spatialreference = value; }
        }

        private Peldavia.MapGISCitySvr.Lawer.Base.MapUnitsEnum units;
        /// <summary>
        /// 用于计算比例、距离和面积等地图度量的测量单位。
        /// </summary>
        [DataMember(Order = 5, Name = "units")]
        public string Units
        {
            get { return units.ToString(); }
            // The text is lowercased before a case-sensitive parse, so "Meters" and "METERS" both
            // give meters; a null value throws on ToLower, and an unknown name throws in
            // Enum.Parse.
            set { units = (MapUnitsEnum)Enum.Parse(typeof(MapUnitsEnum), value.ToLower(), false); }
        }

        /// <summary>
        ///  地图中的要素图层连接列表。 
        /// </summary>
        [DataMember(Name = "layers", Order = 6)]
        public List<FeatureLayer> Layers
        {
            get
            {
                // Passes through to LayersInfo.Layers. With LayersInfo null the getter returns
                // null and the setter creates a new FeatureLayers to hold the value.
                if (layers == null)
                    return null;

                return layers.Layers;
            }
            set
            {
                if (layers == null)
                {
                    layers = new FeatureLayers();
                }
                layers.Layers = value;
            }
        }

        /// <summary>
        /// The same object backs Layers and LayersInfo; only Layers is a data member, so the layers
        /// are serialized as a plain list.
        /// </summary>
        private FeatureLayers layers;
        /// <summary>
        ///  地图中的要素图层连接
        /// </summary>
        public FeatureLayers LayersInfo
        {
            get { return layers; }
            set { layers = value; }
        }

        private Peldavia.MapGISCitySvr.Lawer.Tile.TileInfo tileinfo;
        /// <summary>
        ///  地图缓存配置信息
        /// </summary>
        [DataMember(Name = "tileInfo", Order = 7)]
        public Peldavia.MapGISCitySvr.Lawer.Tile.TileInfo MapTileInfo
        {
            get { return tileinfo; }
            set { tileinfo = value; }
        }

        private Peldavia.MapGISCitySvr.Lawer.Base.Envelope initialextent;
        /// <summary>
        ///  地图的初始显示区域。该属性在首次装载地图时，设置地图的初始显示区域。
        /// </summary>
        [DataMember(Order = 8, Name = "initialExtent")]
        public Peldavia.MapGISCitySvr.Lawer.Base.Envelope InitialExtent
        {
            get { return initialextent; }
            set { initialextent = value; }
        }

        private Base.Envelope fullextent;
        /// <summary>
        ///  地图服务的范围。客户端通过设置此属性来设置显示的区域。
        /// </summary>
        [DataMember(Order = 9, Name = "fullExtent")]
        public Peldavia.MapGISCitySvr.Lawer.Base.Envelope FullExtent
        {
            get { return fullextent; }
            set { fullextent = value; }
        }

        private bool singlefusedmapcache;

        [DataMember(Order = 10)]
        public bool singleFusedMapCache
        {
            get { return singlefusedmapcache; }
            set { singlefusedmapcache = value; }
        }

        /// <summary>
        /// 地图说明文件（MXD）数据文件信息。
        /// </summary>
        private DocumentInfo doc;

        /// <summary>
        /// With no Name given, the property name itself is used on the wire, as it is for
        /// singleFusedMapCache.
        /// </summary>
        [DataMember(Order = 11)]
        public DocumentInfo documentInfo
        {
            get { return doc; }
            set { doc = value; }
        }
        #endregion

        /// <summary>
        /// 利用XmlNode解析地图属性
        /// </summary>
        /// <param name="xmldoc"></param>
        /// <param name="tagName"></param>
        /// <returns></returns>
        public static MapInfo XmlToMapInfo(XmlDocument xmldoc, string tagName)
        {
            if (xmldoc == null)
                return null;

            MapInfo res = new MapInfo();

            res.MapName = xmldoc.DocumentElement.Attributes["mapName"].Value.ToString();
            res.Description = xmldoc.DocumentElement.Attributes["description"].Value.ToString();
            res.CopyrightText = xmldoc.DocumentElement.Attributes["copyrightText"].Value.ToString();

            //不同命名空间必须载入，获取出空间参考
            XmlNodeList lst = xmldoc.GetElementsByTagName("gis:WKID");
            // Elements are matched by qualified name, so the prefix must be exactly "gis"; only
            // the first match is used, and its text must parse as an integer.
            if (lst.Count > 0)
            {
                res.Spatialreference.ReferenceID = int.Parse(lst[0].InnerText);
            }

            XmlNodeList lstunit = xmldoc.GetElementsByTagName("gis:units");
            if (lstunit.Count > 0)
            {
                // Goes through the Units setter, so the same lowercasing and parse rules apply.
                res.Units = lstunit[0].InnerText;
            }

            // These four parts come from the parsers of their own types, and whatever they return
            // replaces the constructor defaults, even a null result.
            res.LayersInfo = FeatureLayers.XmlToLayers(xmldoc, "gis:layers");
            res.MapTileInfo = Tile.TileInfo.XmlToTileInfo(xmldoc, "gis:tileInfo");
            res.InitialExtent = Envelope.XmlToEnvelope(xmldoc, "gis:initialExtent");
            res.FullExtent = Envelope.XmlToEnvelope(xmldoc, "gis:fullExtent");

            return res;
        }

        /// <summary>
        /// 根据图层id号查询图层id号对应图层
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public FeatureLayer GetFeatureLayerByID(int id)
        {
            // A linear search that returns the first layer whose string ID equals id in decimal
            // form, so 3 matches "3" but not "03", and null when nothing matches; Layers must be
            // non-null, since its Count is read directly.
            for (int i = 0; i < this.Layers.Count; i++)
            {
                if (this.Layers[i].ID != id.ToString())
                    continue;

                return this.Layers[i];
            }

            return null;
        }
    }

    #endregion

    #region 地图文档定义

    /// <summary>
    /// 地图文档信息
    /// </summary>
    [DataContract(Namespace = "http://www.geoplatform.example/civ")]
    public class DocumentInfo : IExtensibleDataObject
    {
        /// <summary>
        /// DocumentInfo is a plain property bag that MapInfo.Clone copies field by field;
        /// ExtensionData keeps unknown members when an instance is read and written again.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        private string title;

        [DataMember(Order = 0)]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// 作者
        /// </summary>
        private string author;

        [DataMember(Order = 1)]
        public string Author
        {
            get { return author; }
            set { author = value; }
        }

        /// <summary>
        /// 注释
        /// </summary>
        private string comments;

        [DataMember(Order = 2)]
        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        /// <summary>
        /// 主题
        /// </summary>
        private string subject;

        [DataMember(Order = 3)]
        public string Subject
        {
            get { return subject; }
            set { subject = value; }
        }

        /// <summary>
        /// 分类
        /// </summary>
        private string category;

        [DataMember(Order = 4)]
        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        /// <summary>
        /// 关键字，多个关键字用空格分隔
        /// </summary>
        private string keywords;

        [DataMember(Order = 5)]
        public string Keywords
        {
            get { return keywords; }
            set { keywords = value; }
        }
    }
    #endregion
}
