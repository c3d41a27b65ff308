/*
 * Reads one TileMatrixSet node of a WMTS capabilities XML document through an XPath navigator.
 * Identifier, Title, SupportedCRS and the tile matrices are read from the XML each time they are
 * accessed. Layer name, layer title and bounding boxes are plain stored values, set by the
 * internal constructor or by their setters. The public parameterless constructor leaves the
 * navigator null, so the XML-backed properties and ToString need an instance built with the
 * internal constructor.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.XPath;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// TileMatrixSet浏览xml
    /// </summary>
    public class TileMatrixSet
    {
        private XPathNavigator nav;
        private string _layerName;
        private string _layerTitle;
        private WMTSLayer.BoundingBoxType[] _BoundingBoxes;

        /// <summary>
        /// 返回WMTSCapabilities.xml的TileMatrixSet节点
        /// </summary>
        public XPathNavigator Navigator
        {
            // A clone is returned so callers can move their navigator without moving the one the
            // other properties query from.
            get { return nav.Clone(); }
        }

        /// <summary>
        /// 内部构造器
        /// </summary>
        /// <param name="nav">XPath文档</param>
        internal TileMatrixSet(XPathNavigator nav, string layerName, string layerTitle,WMTSLayer.BoundingBoxType[] boundingBoxes)
        {
            this.nav = nav;
            //初始化
            LayerName = layerName;
            // An empty or null title falls back to the layer name, so a layer "roads" with title
            // "" reports the title "roads".
            LayerTitle = string.IsNullOrEmpty(layerTitle) ? layerName : layerTitle;
            BoundingBoxes = boundingBoxes;
        }

        /// <summary>
        /// 对外暴露的构造器
        /// </summary>
        public TileMatrixSet()
        {
        }


        /// <summary>
        /// Layer名称
        /// </summary>
        public string LayerName
        {
            get { return this._layerName; }            
            set { this._layerName = value; }
        }
        /// <summary>
        /// LayerTitle
        /// </summary>
        public string LayerTitle
        {
            get { return this._layerTitle; }            
            set { this._layerTitle = value; }
        }

        /// <summary>
        /// 每个TileMatrixSet唯一的标示符，在当前版本中至少一个字母，一个数字或下划线
        /// </summary>
        public string Identifier
        {
            // The query runs against the stored node on every access and nothing is cached, so
            // repeated reads walk the XML again.
            get { return WMTSCapabilities.GetStringInstance(nav, "./ows:Identifier"); }
        }
        /// <summary>
        /// 每个TileMatrixSet唯一的可读名称，不一定是从服务列出的中可读的
        /// </summary>
        public string Title
        {
            get { return WMTSCapabilities.GetStringInstance(nav, "./ows:Title"); }
        }
        /// <summary>
        /// 可能出现的tilematrixset空间参考系统坐标
        /// </summary>
        public string SupportedCRS
        {
            get { return WMTSCapabilities.GetStringInstance(nav, "./ows:SupportedCRS"); }
        }
        /// <summary>
        /// WGS84边界内多边形范围
        /// </summary>
        public WMTSLayer.BoundingBoxType[] BoundingBoxes
        {
            get
            {
                return _BoundingBoxes;
            }
            set {
                this._BoundingBoxes = value;
            }
        }
        /// <summary>
        /// 每个TileMatrixSet可使用的集合
        /// </summary>
        public TileMatrixType[] TileMatrixs
        {
            get
            {
                XmlNamespaceManager xnm = new XmlNamespaceManager(this.nav.NameTable);
                // The prefix "ows" is bound to the OWS 1.1 namespace so the XPath expressions that
                // use that prefix can resolve.
                xnm.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                XPathNodeIterator node_it = nav.Select("./TileMatrix", xnm);
                // The array is sized from the match count before iterating, so every slot is
                // filled exactly once by the loop.
                TileMatrixType[] tmsList = new TileMatrixType[node_it.Count];
                while (node_it.MoveNext())
                {
                    TileMatrixType tm = new TileMatrixType();
                    tm.Identifier = WMTSCapabilities.GetStringInstance(node_it.Current, "./ows:Identifier");
                    // If one of these numeric fields does not parse, the whole getter throws and
                    // no partial array is returned.
                    tm.ScaleDenominator = double.Parse(WMTSCapabilities.GetStringInstance(node_it.Current, "./ScaleDenominator"));
                    tm.TopLeftCorner = WMTSCapabilities.GetStringInstance(node_it.Current, "./TopLeftCorner");
                    tm.TileWidth = int.Parse(WMTSCapabilities.GetStringInstance(node_it.Current, "./TileWidth"));
                    tm.TileHeight = int.Parse(WMTSCapabilities.GetStringInstance(node_it.Current, "./TileHeight"));
                    tm.MatrixWidth = long.Parse(WMTSCapabilities.GetStringInstance(node_it.Current, "./MatrixWidth"));
                    tm.MatrixHeight = long.Parse(WMTSCapabilities.GetStringInstance(node_it.Current, "./MatrixHeight"));
                    // CurrentPosition is 1-based, so the first matched TileMatrix, at position 1,
                    // is stored at index 0.
                    tmsList[node_it.CurrentPosition - 1] = tm;
                }
                return tmsList;
            }
        }

        /// <summary>
        /// 重载ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string result = "Identifier:\r\n  " + Identifier + "\r\nTitle:\r\n  " + Title + "\r\nSupportedCRS:\r\n  " + SupportedCRS + "\r\nTileMatrixs:\r\n  ";
            // Taking a local copy parses the TileMatrix nodes once here rather than once per loop
            // step.
            TileMatrixType[] tms = TileMatrixs;
            foreach (TileMatrixType tm in tms)
            {
                // Each entry is followed by a line break and two spaces, so the result ends with
                // that separator.
                result += tm.ToString() + "\r\n  ";
            }
            return result;
        }
        /// <summary>
        /// TileMatrixSet结构体信息
        /// </summary>
        [Serializable]
        public class TileMatrixType
        {
            /// <summary>
            /// These values are copied out of the XML when TileMatrixs is read, so changing them
            /// does not alter the document.
            /// </summary>
            public string Identifier;
            public double ScaleDenominator;
            public string TopLeftCorner;
            public int TileWidth;
            public int TileHeight;
            public long MatrixWidth;
            public long MatrixHeight;
            /// <summary>
            /// 重载ToString
            /// </summary>
            /// <returns>矩阵ID[TopLeftCorner][MatrixWidth x MatrixHeight] [sd:ScaleDenominator][size: TileWidth x TileHeight]</returns>
            public override string ToString()
            {
                // For example, Identifier "1", TopLeftCorner "0 0", a 2 by 1 matrix, scale 100 and
                // 256 by 256 tiles give "1 [0 0] [2x1] [sd: 100, size: 256x256]".
                return Identifier + " [" + TopLeftCorner + "] [" + MatrixWidth + "x" + MatrixHeight + "] [sd: " + ScaleDenominator + ", size: " + TileWidth + "x" + TileHeight + "]";
            }
        }
    }
}
