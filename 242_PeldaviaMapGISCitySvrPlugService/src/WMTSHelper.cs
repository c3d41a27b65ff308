/*
 * Supports a remote WMTS source. RequestBuilder builds request URLs from a tile service's
 * configured DSN and optional proxy, then adds query parameters. WMTSCapabilities downloads the
 * capabilities XML, removes the default WMTS namespace and loads the result into an XPathDocument.
 * Its static XPath helpers read values for itself and for TileMatrixSet. TileMatrixSet wraps a
 * navigator positioned on one matrix-set element, and most properties on both classes query the
 * XML again on each access instead of caching.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Net;
using Peldavia.MapGISCitySvr.Lawer.Base;
using Peldavia.MapGISCitySvr.Lawer.Map;
using System.Collections;
using System.Web;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    #region RequestBuilder 用来建立、构造请求URL

    /// <summary>
    /// Subclasses set their own parameters through SetParam or the named properties and call
    /// ToString to get the final URL. The constructor first loads the base and proxy URLs, then
    /// moves any query already in the base URL into queryParameters so that every parameter is
    /// emitted in one place.
    /// </summary>
    public abstract class RequestBuilder
    {
        private string baseurl;
        private string proxyurl;
        protected Hashtable queryParameters;

        public RequestBuilder(string tileName)
        {
            // This runs first because it sets baseurl, which the next lines read.
            initializeParams(tileName);
            queryParameters = new Hashtable();
            int index = baseurl.IndexOf('?');
            if (index == -1)
            {
                baseurl += "?";
                return;
            }
            System.Collections.Specialized.NameValueCollection queryParamsns = HttpUtility.ParseQueryString(baseurl.Substring(index));
            baseurl = baseurl.Substring(0, index + 1);
            foreach (string item in queryParamsns.AllKeys)
            {
                // A segment with no '=' comes back under a null key and is skipped here, so it
                // drops out of the rebuilt URL. Hashtable keys are case-sensitive, so "service"
                // and "SERVICE" stay separate entries.
                if (!string.IsNullOrEmpty(item))
                    queryParameters[item] = queryParamsns[item];
            }
        }

        /// <summary>
        /// 初始化请求参数
        /// </summary>
        private void initializeParams(string tileName)
        {
            queryParameters = new Hashtable();
            if (string.IsNullOrEmpty(tileName)) return;

            MapInfo mapinfo = null;
            mapinfo = SvrTool.GetMapInfo(tileName);

            // DSN holds the target URL and Aux2 an optional proxy prefix, as ToString shows.
            baseurl = mapinfo.MapTileInfo.TileDataSource.DSN;
            proxyurl = mapinfo.MapTileInfo.TileDataSource.Aux2;
        }

        /// <summary>
        /// 设置请求参数
        /// </summary>
        /// <param name="name"></param>
        /// <param name="param"></param>
        public void SetParam(string name, string param)
        {
            // A null or empty name is ignored. Setting the same name again overwrites the old
            // value, and a null value is emitted later as "name=".
            if (name != null && !name.Equals(String.Empty))
                queryParameters[name] = param;
        }
        /// <summary>
        /// 获取请求参数信息
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetParam(string name)
        {
            if (name == null) return null;
            // Returns null for a missing key or for a value that is not a string.
            return queryParameters[name] as String;
        }
        /// <summary>
        /// WMS 服务类型
        /// </summary>
        public string Service
        {
            get { return GetParam("SERVICE"); }
            set { SetParam("SERVICE", value); }
        }
        /// <summary>
        /// WMS 服务类型版本
        /// </summary>
        public string Version
        {
            get { return GetParam("VERSION"); }
            set { SetParam("VERSION", value); }
        }
        /// <summary>
        /// WMS 异常处理类型
        /// </summary>
        public string Exceptions
        {
            get { return GetParam("EXCEPTIONS"); }
            set { SetParam("EXCEPTIONS", value); }
        }
        /// <summary>
        /// 请求类型
        /// </summary>
        public string Request
        {
            get { return GetParam("REQUEST"); }
            set { SetParam("REQUEST", value); }
        }

        /// <summary>
        /// 获取请求字符串信息
        /// </summary>
        /// <returns></returns>
        private string getQueryString()
        {
            // Hashtable enumeration order is not insertion order, so the order of parameters in
            // the URL is unspecified. Every pair gets a trailing "&", for example
            // "SERVICE=WMTS&REQUEST=GetTile&".
            StringBuilder strbuf = new StringBuilder();
            IDictionaryEnumerator em = queryParameters.GetEnumerator();
            while (em.MoveNext())
            {
                strbuf.Append(em.Key as string);
                strbuf.Append("=");
                strbuf.Append(em.Value as string);
                strbuf.Append("&");
            }
            return strbuf.ToString();
        }
        /// <summary>
        /// 转换为请求字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (!string.IsNullOrEmpty(proxyurl))
            {
                return proxyurl + "?" + baseurl + getQueryString();
            }

            return baseurl + getQueryString();
        }
    }
    #endregion

    #region TileMatrixSet 瓦片矩阵集

    /// <summary>
    /// The layer name, title and bounding boxes are supplied by the caller. Identifier, Title,
    /// SupportedCRS and TileMatrixs are read from the wrapped XML element.
    /// </summary>
    public class TileMatrixSet
    {
        private XPathNavigator nav;
        public XPathNavigator Navigator
        {
            get
            {
                // Returning a clone means a caller who moves the navigator cannot shift the
                // position that the XPath getters below rely on.
                return nav.Clone();
            }
        }
        internal TileMatrixSet(XPathNavigator nav, string layerName, string layerTitle, WMTSLayer.BoundingBoxType[] boundingBoxes)
        {
            this.nav = nav;

            //派生东西，不属于XML阳性的内容
            LayerName = layerName;
            // An empty title falls back to the layer name.
            LayerTitle = string.IsNullOrEmpty(layerTitle) ? layerName : layerTitle;
            BoundingBoxes = boundingBoxes;
        }

        /// <summary>
        /// This constructor leaves nav unset, so the XML-backed properties only work on instances
        /// made by the internal constructor.
        /// </summary>
        public TileMatrixSet()
        {
        }

        #region 派生出来的数据
        public string LayerName { get; set; }
        public string LayerTitle { get; set; }
        #endregion

        #region 属性
        /// <summary>
        /// 标识
        /// </summary>
        public string Identifier
        {
            get
            {
                // A missing element yields an empty string, not null.
                return WMTSCapabilities.GetStringInstance(nav, "./ows:Identifier");
            }
        }
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return WMTSCapabilities.GetStringInstance(nav, "./ows:Title");
            }
        }
        /// <summary> 
        /// 支持坐标系
        /// </summary>
        public string SupportedCRS
        {
            get
            {
                return WMTSCapabilities.GetStringInstance(nav, "./ows:SupportedCRS");
            }
        }

        /// <summary>
        /// 边界范围
        /// </summary>
        public WMTSLayer.BoundingBoxType[] BoundingBoxes { get; set; }
        /// <summary>
        /// 瓦片矩阵集
        /// </summary>
        public TileMatrixType[] TileMatrixs
        {
            get
            {
                // The ows prefix must be registered against each navigator's name table.
                // TileMatrix itself is unprefixed and matches only because WMTSCapabilities
                // removed the default namespace.
                XmlNamespaceManager xmlns = new XmlNamespaceManager(nav.NameTable);
                xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                XPathNodeIterator iter = nav.Select("./TileMatrix", xmlns);
                // iter.Count sizes the array up front. CurrentPosition is 1-based, hence the -1
                // below.
                TileMatrixType[] tileMatrixs = new TileMatrixType[iter.Count];
                while (iter.MoveNext())
                {
                    TileMatrixType tileMatrix = new TileMatrixType();
                    tileMatrix.Identifier = WMTSCapabilities.GetStringInstance(iter.Current, "./ows:Identifier");
                    // A missing child makes GetStringInstance return "", and double.Parse,
                    // int.Parse or long.Parse then throws FormatException. Parsing uses the
                    // current culture.
                    tileMatrix.ScaleDenominator = double.Parse(WMTSCapabilities.GetStringInstance(iter.Current, "./ScaleDenominator"));
                    tileMatrix.TopLeftCorner = WMTSCapabilities.GetStringInstance(iter.Current, "./TopLeftCorner");
                    tileMatrix.TileWidth = int.Parse(WMTSCapabilities.GetStringInstance(iter.Current, "./TileWidth"));
                    tileMatrix.TileHeight = int.Parse(WMTSCapabilities.GetStringInstance(iter.Current, "./TileHeight"));
                    tileMatrix.MatrixWidth = long.Parse(WMTSCapabilities.GetStringInstance(iter.Current, "./MatrixWidth"));
                    tileMatrix.MatrixHeight = long.Parse(WMTSCapabilities.GetStringInstance(iter.Current, "./MatrixHeight"));
                    tileMatrixs[iter.CurrentPosition - 1] = tileMatrix;
                }
                return tileMatrixs;
            }
        }

        /// <summary>
        /// 转化为字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each call re-reads and re-parses all tile matrices through TileMatrixs.
            string o = "Identifier:\r\n  " + Identifier + "\r\nTitle:\r\n  " + Title + "\r\nSupportedCRS:\r\n  " + SupportedCRS + "\r\nTileMatrixs:\r\n  ";
            foreach (TileMatrixType matrix in TileMatrixs)
            {
                o += matrix.ToString() + "\r\n  ";
            }
            return o;
        }
        #endregion

        [Serializable]
        public class TileMatrixType
        {
            public string Identifier;
            public double ScaleDenominator;
            public string TopLeftCorner;
            public int TileWidth;
            public int TileHeight;
            public long MatrixWidth;
            public long MatrixHeight;

            public override string ToString()
            {
                // For example: "1 [-180 90] [4x2] [sd: 5000, size: 256x256]".
                return Identifier + @" [" + TopLeftCorner + @"] [" + MatrixWidth + @"x" + MatrixHeight + @"] [sd: " + ScaleDenominator + @", size: " + TileWidth + @"x" + TileHeight + @"]";
            }
        }
    }
    #endregion

    #region WMTSCapabilities 总体瓦片服务元数据，相关属性及方法
    public class WMTSCapabilities
    {
        private XPathDocument doc;

        public WMTSCapabilities(string url)
        {
            // Proxy = null skips the system proxy. The same encoding from GetEncoding is used to
            // decode the download and to re-encode it into the stream, so the text round-trips
            // consistently.
            WebClient client = new WebClient();
            client.Proxy = null;
            client.Encoding = GetEncoding();
            string capabilitiesStr = client.DownloadString(url);
            capabilitiesStr = capabilitiesStr.Replace("xmlns=\"http://www.opengis.net/wmts/1.0\"", "");
            using (MemoryStream stream = new MemoryStream(GetEncoding().GetBytes(capabilitiesStr)))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                // DTDs are ignored and no resolver is set, so external DTDs and entities are not
                // fetched while parsing.
                settings.DtdProcessing = DtdProcessing.Ignore;
                settings.XmlResolver = null;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    doc = new XPathDocument(reader);
                }
            }
        }

        public static string ExpandPattern(string pattern)
        {
            // "Layer" becomes "Layer|layer|LAYER", an XPath union that matches any of the three
            // spellings.
            return pattern = pattern + "|" + pattern.ToLower() + "|" + pattern.ToUpper();
        }

        internal static string GetStringInstance(XPathNavigator node, string selectPattern)
        {
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.NameTable);
            xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
            string instance = string.Empty;
            XPathNodeIterator iter = node.Select(selectPattern, xmlns);
            // Only the first match is used, as its string value. With no match the result is an
            // empty string.
            if (iter.MoveNext())
            {
                instance = iter.Current.Value;
            }
            return instance;
        }

        internal static string GetStringInstance(XPathDocument doc, string selectPattern)
        {
            return GetStringInstance(doc.CreateNavigator(), selectPattern);
        }

        internal static string[] GetStringsInstance(XPathNavigator node, string selectPattern)
        {
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.NameTable);
            xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
            XPathNodeIterator iter = node.Select(selectPattern, xmlns);
            string[] s = new string[iter.Count];
            while (iter.MoveNext())
            {
                s[iter.CurrentPosition - 1] = iter.Current.Value;
            }
            return s;
        }

        internal static string[] GetStringsInstance(XPathDocument doc, string selectPattern)
        {
            return GetStringsInstance(doc.CreateNavigator(), selectPattern);
        }

        internal static bool GetBooleanInstance(XPathNavigator node, string selectPattern)
        {
            // True only when the trimmed text is exactly "1"; "true" or an empty value gives
            // false.
            return GetStringInstance(node, selectPattern).Trim().Equals("1");
        }
        /// <summary>
        /// 获取编码信息
        /// </summary>
        /// <returns></returns>
        private Encoding GetEncoding()
        {
            // The config path is the folder of the running executable, cut at its last backslash,
            // plus CivOGC_Config.xml: "C:\app\svc.exe" gives "C:\app\CivOGC_Config.xml". It is
            // reread on every call, twice per constructor.
            string appName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            appName = appName.Substring(0, appName.LastIndexOf("\\")) + "\\CivOGC_Config.xml";
            string encode = "UTF-8";
            if (File.Exists(appName))
            {
                string path = @"/*/Encode";
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.XmlResolver = null;
                doc.Load(appName);
                XmlNode node = doc.SelectSingleNode(path);
                // The Encode element directly under the root overrides UTF-8. Encoding.GetEncoding
                // throws ArgumentException for a name it does not recognise.
                if (node != null && !string.IsNullOrEmpty(node.InnerXml))
                    encode = node.InnerXml;
            }
            return Encoding.GetEncoding(encode);
        }

        #region Properties
        /// <summary>
        /// 服务器标题
        /// </summary>
        public string ServiceTitle
        {
            get
            {
                // These getters query the stored document on each access.
                return GetStringInstance(doc, @"/*/ows:ServiceIdentification/ows:Title");
            }
        }
        /// <summary>
        /// 服务类型版本
        /// </summary>
        public string Version
        {
            get
            {
                return GetStringInstance(doc, @"/*/ows:ServiceIdentification/ows:ServiceTypeVersion");
            }
        }
        /// <summary>
        /// 服务类型摘要
        /// </summary>
        public string ServiceAbstract
        {
            get
            {
                return GetStringInstance(doc, @"/*/ows:ServiceIdentification/ows:Abstract");
            }
        }

        /// <summary>
        /// 获取瓦片图层集合
        /// </summary>
        public WMTSLayer[] Layers
        {
            get
            {
                XmlNamespaceManager xmlns = new XmlNamespaceManager(doc.CreateNavigator().NameTable);
                xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                // The path is unprefixed and relies on the namespace removal done in the
                // constructor.
                XPathNodeIterator iter = doc.CreateNavigator().Select(@"/*/Contents/Layer", xmlns);
                WMTSLayer[] layers = new WMTSLayer[iter.Count];
                while (iter.MoveNext())
                {
                    // iter.Current may be reused as the iterator advances, so each WMTSLayer gets
                    // its own clone to keep its position.
                    layers[iter.CurrentPosition - 1] = new WMTSLayer(iter.Current.Clone());
                }
                return layers;
            }
        }
        #endregion
    }
    #endregion
}
