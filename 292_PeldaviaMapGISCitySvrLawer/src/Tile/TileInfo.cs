/*
 * Describes a tile cache: tile width and height, dpi, image format, three auxiliary strings,
 * compression quality, origin, spatial reference, and a list of levels of detail held as LodInfo
 * objects. XmlToTileInfo builds one from configuration XML. It reads each value from a prefixed
 * gis: element and passes the element's inner XML to DataSource.XmlToDataSource for the source
 * settings. Clone copies an instance member by member. TileDataSource is the one setting left out
 * of serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldavia.MapGISCitySvr.Lawer;
using System.Runtime.Serialization;
using Peldavia.MapGISCitySvr.Lawer.Base;
using System.Xml;

namespace Peldavia.MapGISCitySvr.Lawer.Tile
{
    /// <summary>
    /// One level of detail, holding a level number, its resolution and scale, and an SLevel number;
    /// the properties store values without checks.
    /// </summary>
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class LodInfo:IExtensibleDataObject
    {
        #region 构造函数
        public LodInfo()
        {
        }
        #endregion

        #region 字段
        private int levelno;
        private double Resolution;
        private double Scale;
        private int slevelno;
        #endregion
        #region 属性
        [DataMember(Order = 0, Name = "level")]
        public int Level
        {
            // Serialized as "level", and SLevel as "slevel", in the order level, resolution,
            // scale, slevel.
            get
            {
                return this.levelno;
            }
            set
            {
                this.levelno = value;
            }
        }
        [DataMember(Order = 1)]
        public double resolution
        {
            get
            {
                return this.Resolution;
            }
            set
            {
                this.Resolution = value;
            }
        }
        [DataMember(Order = 2)]
        public double scale
        {
            get
            {
                return this.Scale;
            }
            set
            {
                this.Scale = value;
            }
        }
        [DataMember(Order = 3, Name = "slevel")]
        public int SLevel
        {
            get
            {
                return this.slevelno;
            }
            set
            {
                this.slevelno = value;
            }
        }
        #endregion

    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        #endregion
    }
    [DataContract(Namespace = "http://www.gisvendor.example/civ")]
    public class TileInfo:IExtensibleDataObject
    {
        #region 构造函数
        /// <summary>
        /// Starts with an empty level list, an Origin at (0,0) and a new SpatialReference, so
        /// XmlToTileInfo and Clone can set their members directly; the format ends as JPG because
        /// the second assignment replaces PNG24.
        /// </summary>
        public TileInfo()
        {
            datasource = new DataSource();
            format = formatEnum.PNG24;
            format = formatEnum.JPG;
            tilelod = new List<LodInfo>();
            oriGin = new Origin();
            spatialreference = new SpatialReference();
        }
        /// <summary>
        /// Returns a copy whose origin, spatial reference and levels are new objects, so editing
        /// them leaves the source untouched; TileDataSource is copied through DataSource.Clone, and
        /// ExtensionData is not copied.
        /// </summary>
        public TileInfo Clone()
        {
            TileInfo dest = new TileInfo();
            dest.TileDataSource = TileDataSource.Clone();
            dest.Width = Width;
            dest.Height = Height;
            dest.DPI = DPI;
            // Goes through the string property, so the enum name is upper-cased and parsed again.
            dest.Format = Format;
            dest.Aux1 = Aux1;
            dest.Aux2 = Aux2;
            dest.Aux3 = Aux3; 
            dest.CompressionQuality = CompressionQuality;
            // Writes into the Origin the new instance's constructor already made, rather than
            // sharing the source's Origin.
            dest.TileOrigin.x = TileOrigin.x;
            dest.TileOrigin.y = TileOrigin.y;
            // Only ReferenceID carries over to the new SpatialReference.
            dest.Spatialreference = new SpatialReference(Spatialreference.ReferenceID);
            foreach (var item in this.tilelod)
            {
                // Each level is rebuilt, so the copy's list can be edited without touching this
                // one.
                LodInfo newItem = new LodInfo();
                newItem.Level = item.Level;
                newItem.SLevel = item.SLevel;
                newItem.resolution = item.resolution;
                newItem.scale = item.scale;
                dest.Lods.Add(newItem);
            }
            return dest;
        }
        #endregion
        #region 字段
        #region 图片服务配置信息
        /// <summary>
        /// Filled by XmlToTileInfo and Clone, but it has no DataMember attribute and is left out of
        /// serialization.
        /// </summary>
        private DataSource datasource;
        /// <summary>
        /// 图片服务配置信息
        /// </summary>
        public DataSource TileDataSource
        {
            get { return datasource; }
            set { datasource = value; }
        }
        private int width;
        /// <summary>
        /// 瓦片的宽，单位为瓦片个数
        /// </summary>
        [DataMember(Name = "rows", Order = 0)]
        public int Width
        {
            // Serialized under the name "rows", and Height under "cols".
            get { return this.width; }
            set { width = value; }
        }
        private int height;
        /// <summary>
        /// 瓦片的高，单位为瓦片个数
        /// </summary>
        [DataMember(Name = "cols", Order = 1)]
        public int Height
        {
            get { return this.height; }
            set { height = value; }
        }
        private int dpi;
        /// <summary>
        /// 瓦片出图的dpi
        /// </summary>
        [DataMember(Order = 2, Name = "dpi")]
        public int DPI
        {
            get { return dpi; }
            set { dpi = value; }
        }
        private formatEnum format;
        /// <summary>
        /// 瓦片图片的格式
        /// </summary>
        [DataMember(Order = 3, Name = "format")]
        public string Format
        {
            get { return this.format.ToString(); }
            // Upper-cases the text before a case-sensitive parse, so "jpg" and "Jpg" both become
            // JPG; unknown names throw, and null throws on ToUpper.
            set { format = (formatEnum)Enum.Parse(typeof(formatEnum), value.ToUpper()); }
        }
        private string aux1;
        /// <summary>
        /// 出图色彩
        /// </summary>
        [DataMember(Order = 3, Name = "Aux1")]
        public string Aux1
        {
            // Aux1 shares Order 3 with Format; the data-contract serializer puts members of equal
            // order in alphabetical order of their names.
            get { return this.aux1; }
            set { aux1 = value; }
        }
        private string aux2;
        /// <summary>
        /// 缺省背景色
        /// </summary>
        [DataMember(Order = 4, Name = "Aux2")]
        public string Aux2
        {
            get { return this.aux2; }
            set { aux2 = value; }
        }
        private string aux3;
        /// <summary>
        /// 缓冲区
        /// </summary>
        [DataMember(Order = 5, Name = "Aux3")]
        public string Aux3
        {
            get { return this.aux3; }
            set { aux3 = value; }
        }
        private double compressionquality;
        /// <summary>
        /// 出图压缩质量
        /// </summary>
        [DataMember(Order = 6, Name = "compressionQuality")]
        public double CompressionQuality
        {
            get { return this.compressionquality; }
            set { compressionquality = value; }
        }
        /// <summary>
        /// 定义一个结构来保存地图服务器初始XY坐标
        /// </summary>
        [DataContract(Namespace = "http://www.gisvendor.example/civ")]
        public class Origin:IExtensibleDataObject
        {
            /// <summary>
            /// Both default to 0; XmlToTileInfo and Clone write them through x and y.
            /// </summary>
            private double X;
            private double Y;

        #region  IExtensibleDataObject 成员

            public ExtensionDataObject ExtensionData
            {
                get;
                set;
            }

        #endregion
            #region 属性
            /// <summary>
            /// X坐标值
            /// </summary>
            [DataMember(Order = 0)]
            public double x
            {
                get { return X; }
                set { X = value; }
            }
            /// <summary>
            /// Y坐标值
            /// </summary>
            [DataMember(Order = 1)]
            public double y
            {
                get { return Y; }
                set { Y = value; }
            }
            #endregion
        }
        /// <summary>
        /// 瓦片出图原点
        /// </summary>
        private Origin oriGin;
        /// <summary>
        /// 瓦片出图原点
        /// </summary>
        [DataMember(Name="origin",Order=7)]
        public Origin TileOrigin
        {
            // Serialized as "origin"; the constructor creates the instance, so x and y can be set
            // straight away.
            get { return oriGin; }
            set { oriGin = value; }
        }
        private List<LodInfo> tilelod;
        /// <summary>
        /// 瓦片级别信息
        /// </summary>
        [DataMember(Order = 8, Name = "lods")]
        public List<LodInfo> Lods
        {
            // Serialized as "lods"; XmlToTileInfo appends to this list rather than replacing it.
            get { return tilelod; }
            set { tilelod = value; }
        }
        private SpatialReference spatialreference;
        /// <summary>
        /// 空间参考
        /// </summary>
        [DataMember(Name="spatialReference",Order=9)]
        public SpatialReference Spatialreference
        {
            get { return spatialreference; }
            set { spatialreference = value; }
        }
        #endregion
        #endregion
        /// <summary>
        /// 根据Xml文档获取对应的TileInfo[配置信息]
        /// </summary>
        public static TileInfo XmlToTileInfo(XmlDocument xmldoc,string tagName)
        {
            // A null or empty tagName, and a document with no element of that name, both return
            // null.
            if (string.IsNullOrEmpty(tagName))
            {
                return null;
            }

            //查找名字为Source的节点
            XmlNodeList tilenodes = xmldoc.GetElementsByTagName(tagName);
            if (tilenodes.Count < 1)
            {
                return null;
            }
            else
            {
                // One TileInfo collects every matching element: scalar values from a later element
                // overwrite earlier ones, while levels from all of them are appended to Lods.
                TileInfo tileinfo = new TileInfo();
                foreach (XmlElement item in tilenodes)
                {
                    XmlDocument newDoc = new XmlDocument();
                    // Wraps the element's children in a single doc root so they form a loadable
                    // document, and DataSource.XmlToDataSource then reads from that root.
                    newDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><doc>" + item.InnerXml + "</doc>");
                    tileinfo.TileDataSource = DataSource.XmlToDataSource(newDoc, "doc");
                    //获得瓦片列数
                    if (item.GetElementsByTagName("gis:Height").Count > 0)
                    {
                        // GetElementsByTagName matches the qualified name at any depth, and the
                        // first match in document order is used; a missing element keeps the
                        // constructor's value, and non-numeric text throws in int.Parse.
                        tileinfo.Height = int.Parse(item.GetElementsByTagName("gis:Height")[0].InnerText);
                    }
                    //获得瓦片行数
                    if (item.GetElementsByTagName("gis:Width").Count > 0)
                    {
                        tileinfo.Width = int.Parse(item.GetElementsByTagName("gis:Width")[0].InnerText);
                    }
                    //获得瓦片DPI数
                    if (item.GetElementsByTagName("gis:DPI").Count > 0)
                    {
                        tileinfo.DPI = int.Parse(item.GetElementsByTagName("gis:DPI")[0].InnerText);
                    }
                    //获得出图格式
                    if (item.GetElementsByTagName("gis:Format").Count > 0)
                    {
                        // Goes through the Format setter, so the text is upper-cased before
                        // parsing.
                        tileinfo.Format = item.GetElementsByTagName("gis:Format")[0].InnerText;
                    }
                    //获得保留扩展参数1
                    if (item.GetElementsByTagName("gis:Aux1").Count > 0)
                    {
                        tileinfo.Aux1 = item.GetElementsByTagName("gis:Aux1")[0].InnerText;
                    }
                    //获得保留扩展参数2
                    if (item.GetElementsByTagName("gis:Aux2").Count > 0)
                    {
                        tileinfo.Aux2 = item.GetElementsByTagName("gis:Aux2")[0].InnerText;
                    }
                    //获得保留扩展参数3
                    if (item.GetElementsByTagName("gis:Aux3").Count > 0)
                    {
                        tileinfo.Aux3 = item.GetElementsByTagName("gis:Aux3")[0].InnerText;
                    }
                    if (item.GetElementsByTagName("gis:Compression_Quality").Count > 0)
                    {
                        // double.Parse here and below uses the current culture, so the decimal
                        // separator is read as that culture defines it.
                        tileinfo.CompressionQuality = double.Parse(item.GetElementsByTagName("gis:Compression_Quality")[0].InnerText);
                    }
                    if (item.GetElementsByTagName("gis:OriginX").Count > 0)
                    {
                        tileinfo.TileOrigin.x = double.Parse(item.GetElementsByTagName("gis:OriginX")[0].InnerText);
                    }
                    if (item.GetElementsByTagName("gis:OriginY").Count > 0)
                    {
                        tileinfo.TileOrigin.y = double.Parse(item.GetElementsByTagName("gis:OriginY")[0].InnerText);
                    }
                    if (item.GetElementsByTagName("gis:WKID").Count > 0)
                    {
                        tileinfo.Spatialreference.ReferenceID = int.Parse(item.GetElementsByTagName("gis:WKID")[0].InnerText);
                    }
                    // Every gis:LODInfos under the element is read, and within each one every
                    // gis:Lod, so all levels found are appended in document order.
                    XmlNodeList lodnodes = item.GetElementsByTagName("gis:LODInfos");
                    foreach (XmlElement lod in lodnodes)
                    {
                        XmlNodeList nodes = lod.GetElementsByTagName("gis:Lod");
                        foreach (XmlElement node in nodes)
                        {
                            LodInfo lodInfo = new LodInfo();
                            // LevelID, Scale and Resolution are read without a presence check, so
                            // each gis:Lod must contain them; SLevelID is optional and stays 0
                            // when absent.
                            lodInfo.Level = int.Parse(node.GetElementsByTagName("gis:LevelID")[0].InnerText);
                            if (node.GetElementsByTagName("gis:SLevelID").Count>0)
                            {
                                lodInfo.SLevel = int.Parse(node.GetElementsByTagName("gis:SLevelID")[0].InnerText);
                            }
                            lodInfo.scale = double.Parse(node.GetElementsByTagName("gis:Scale")[0].InnerText);
                            lodInfo.resolution = double.Parse(node.GetElementsByTagName("gis:Resolution")[0].InnerText);
                            tileinfo.Lods.Add(lodInfo);
                        }
                    }
                }
                // Lods is not sorted, so the levels stay in document order.
                return tileinfo;
            }
        }

    #region  IExtensibleDataObject 成员

        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }

        #endregion
    }
}
