/*
 * Reads WMTS capabilities documents and builds WMTS request URLs. WMTSCapabilities downloads the
 * XML once, strips the default WMTS namespace declaration, and answers title, version, abstract
 * and layer queries through static XPath helpers that bind the ows prefix. RequestBuilder resolves
 * a tile map name through SvrTool.GetMapInfo. It takes the DSN as the base URL and Aux2 as an
 * optional proxy prefix, and keeps the query in one Hashtable that ToString serialises. Its two
 * subclasses preset GetCapabilities and GetTile parameters, and the GetTile one also splits the
 * map path into layer and tile matrix set.
 */
using System;
using System.Collections;
using System.Text;

using System.Net;
using System.Web;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Diagnostics;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// WMTSCapabilities 的摘要说明
    /// </summary>
    public class WMTSCapabilities
    {
        /// <summary>
        /// Parsed capabilities document, loaded once in the constructor; every property runs a
        /// fresh XPath query against it.
        /// </summary>
        XPathDocument doc;
        public WMTSCapabilities(string url)
        {
            WebClient web = new WebClient();
            // A null Proxy makes WebClient connect directly instead of through the system proxy.
            web.Proxy = null;
            web.Encoding = this.GetEncoding();
            string str = web.DownloadString(url);
            str = str.Replace("xmlns=\"http://www.opengis.net/wmts/1.0\"", "");
            using (MemoryStream stream = new MemoryStream(this.GetEncoding().GetBytes(str)))
            {
                doc = new XPathDocument(stream);
            }
        }

        /// <summary>
        /// Builds an XPath union of three case variants: "Layer" becomes "Layer|layer|LAYER". Other
        /// mixed-case spellings are not covered.
        /// </summary>
        public static string ExpandPattern(string pattern)
        {
            pattern = pattern + "|" + pattern.ToLower() + "|" + pattern.ToUpper();
            return pattern;
        }

        internal static string GetStringInstance(XPathNavigator node, string selectPattern)
        {
            // Binds the ows prefix used by the property paths; any other prefix in selectPattern
            // cannot be resolved.
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.NameTable);
            xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
            string rValue = string.Empty;
            XPathNodeIterator ni = node.Select(selectPattern, xmlns);
            // Returns the string value of the first match, or an empty string (never null) when
            // nothing matches.
            if (ni.MoveNext())
            {
                rValue = ni.Current.Value;
            }
            return rValue;
        }

        internal static string GetStringInstance(XPathDocument doc, string selectPattern)
        {
            return GetStringInstance(doc.CreateNavigator(), selectPattern);
        }

        internal static string[] GetStringsInstance(XPathNavigator node, string selectPattern)
        {
            XmlNamespaceManager xmlns = new XmlNamespaceManager(node.NameTable);
            xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
            XPathNodeIterator ni = node.Select(selectPattern, xmlns);
            // The array is sized from the match count up front. CurrentPosition is 1-based, so
            // each value lands at index position − 1.
            string[] rValues = new string[ni.Count];
            while (ni.MoveNext())
            {
                rValues[ni.CurrentPosition - 1] = ni.Current.Value;
            }
            return rValues;
        }

        internal static string[] GetStringsInstance(XPathDocument doc, string selectPattern)
        {
            return GetStringsInstance(doc.CreateNavigator(), selectPattern);
        }

        internal static bool GetBooleanInstance(XPathNavigator node, string selectPattern)
        {
            string str = GetStringInstance(node, selectPattern);
            // Only the text "1", after trimming, counts as true; "true", an empty result or a
            // missing node all give false.
            return str.Trim().Equals("1");
        }

        private Encoding GetEncoding()
        {
            // Looks for CivOGC_Config.xml in the folder of the running executable, splitting the
            // path at the last backslash.
            string pathDoamin = Process.GetCurrentProcess().MainModule.FileName;
            pathDoamin = pathDoamin.Substring(0, pathDoamin.LastIndexOf("\\")) + "\\CivOGC_Config.xml";
            string encode = "UTF-8";
            if (System.IO.File.Exists(pathDoamin))
            {
                XmlDocument vDoc = new XmlDocument();
                vDoc.Load(pathDoamin);
                // Takes the Encode child of the root element. A missing file, a missing node or an
                // empty value keeps UTF-8, and an unrecognised name makes Encoding.GetEncoding
                // throw.
                XmlNode node = vDoc.SelectSingleNode("/*/Encode");
                if (node != null && !string.IsNullOrEmpty(node.InnerXml))
                    encode = node.InnerXml;
            }
            return Encoding.GetEncoding(encode);
        }

        public string ServiceTitle
        {
            get
            {
                return GetStringInstance(doc, "/*/ows:ServiceIdentification/ows:Title");
            }
        }

        public string Version
        {
            get
            {
                return GetStringInstance(doc, "/*/ows:ServiceIdentification/ows:ServiceTypeVersion");
            }
        }

        public string ServiceAbstract
        {
            get
            {
                return GetStringInstance(doc, "/*/ows:ServiceIdentification/ows:Abstract");
            }
        }

        public WMTSLayer[] Layers
        {
            get
            {
                // Each get builds a new array of new WMTSLayer objects, one per Contents/Layer
                // element.
                XmlNamespaceManager xmlns = new XmlNamespaceManager(doc.CreateNavigator().NameTable);
                xmlns.AddNamespace("ows", "http://www.opengis.net/ows/1.1");
                XPathNodeIterator nl = doc.CreateNavigator().Select("/*/Contents/Layer", xmlns);
                WMTSLayer[] wlayers = new WMTSLayer[nl.Count];
                while (nl.MoveNext())
                {
                    // Clone gives each layer its own navigator, since the iterator's Current is
                    // repositioned by the next MoveNext.
                    wlayers[nl.CurrentPosition - 1] = new WMTSLayer(nl.Current.Clone());
                }
                return wlayers;
            }
        }
    }
    /// <summary>
    /// RequestBuilder 的摘要说明
    /// </summary>
    public abstract class RequestBuilder
    {
        /// <summary>
        /// Base URL from the tile data source DSN, trimmed by the constructor to end at '?'. The
        /// optional proxyurl below comes from Aux2.
        /// </summary>
        private string baseurl;
        private string proxyurl;
        /// <summary>
        /// Query parameters by name. The default Hashtable comparer is case-sensitive, so "Style"
        /// and "STYLE" would be two entries.
        /// </summary>
        protected Hashtable queryParameters;

        public RequestBuilder(string tileName)
        {
            // initializeParams runs first because it sets baseurl, which the split below reads;
            // queryParameters is then replaced with a fresh table.
            initializeParams(tileName);
            queryParameters = new Hashtable();
            int pos = baseurl.IndexOf('?');
            if (pos == -1)
            {
                baseurl = baseurl + "?";
            }
            else
            {
                // Query text already in the DSN is moved into queryParameters so setters can
                // override it: "B?key=abc" leaves baseurl "B?" and key = abc. Values arrive
                // URL-decoded.
                System.Collections.Specialized.NameValueCollection query = HttpUtility.ParseQueryString(baseurl.Substring(pos));
                baseurl = baseurl.Substring(0, pos + 1);
                foreach (string name in query.AllKeys)
                {
                    // ParseQueryString yields a null key for a bare value with no '=', and such
                    // entries are skipped.
                    if (string.IsNullOrEmpty(name))
                    {
                        continue;
                    }
                    queryParameters[name] = query[name];
                }
            }
        }

        private void initializeParams(string tileName)
        {
            queryParameters = new Hashtable();
            if (string.IsNullOrEmpty(tileName))
            {
                return;
            }
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo = null;
            mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(tileName);
            baseurl = mapInfo.MapTileInfo.TileDataSource.DSN;
            proxyurl = mapInfo.MapTileInfo.TileDataSource.Aux2;
        }

        #region properties about service

        public void SetParam(string name, string param)
        {
            // A null or empty name is ignored, while a null value is stored and later prints as an
            // empty value.
            if (name == null || name.Equals(string.Empty))
            {
                return;
            }
            queryParameters[name] = param;
        }

        public string GetParam(string name)
        {
            if (name == null)
                return null;
            return queryParameters[name] as string;
        }

        public string Service
        {
            get
            {
                return GetParam("SERVICE");
            }
            set
            {
                SetParam("SERVICE", value);
            }
        }

        public string Version
        {
            get
            {
                return GetParam("VERSION");
            }
            set
            {
                SetParam("VERSION", value);
            }
        }

        public string Exceptions
        {
            get
            {
                return GetParam("EXCEPTIONS");
            }
            set
            {
                SetParam("EXCEPTIONS", value);
            }
        }

        public string Request
        {
            get
            {
                return GetParam("REQUEST");
            }
            set
            {
                SetParam("REQUEST", value);
            }
        }

        #endregion properties about service

        private string getQueryString()
        {
            StringBuilder sb = new StringBuilder();
            IDictionaryEnumerator iter = queryParameters.GetEnumerator();
            while (iter.MoveNext())
            {
                // Pairs are written as stored, without URL encoding, in Hashtable order rather
                // than insertion order. Every pair ends with '&', including the last.
                sb.Append(iter.Key as string);
                sb.Append("=");
                sb.Append(iter.Value as string);
                sb.Append("&");
            }
            return sb.ToString();
        }

        public override string ToString()
        {
            // With proxy P and base B?, the result is P?B?SERVICE=WMTS&…, with the target URL
            // appended to the proxy unencoded.
            if (!string.IsNullOrEmpty(proxyurl))
                return proxyurl + "?" + baseurl + getQueryString();
            else
                return baseurl + getQueryString();
        }
    }

    public class WMTSCapabilitiesRequestBuilder : RequestBuilder
    {
        public WMTSCapabilitiesRequestBuilder(string tileName)
            : base(tileName)
        {
            // Runs after the base constructor, so these values replace same-named, same-case keys
            // taken from the DSN query.
            initializeParams();
        }

        private void initializeParams()
        {
            queryParameters["SERVICE"] = "WMTS";
            queryParameters["VERSION"] = "1.0.0";
            queryParameters["REQUEST"] = "GetCapabilities";
        }
    }

    public class WMTSTileRequestBuilder : RequestBuilder
    {
        public WMTSTileRequestBuilder(string tileName)
            : base(tileName)
        {
            initializeParams(tileName);
        }

        private void initializeParams(string tileName)
        {
            queryParameters["SERVICE"] = "WMTS";
            queryParameters["VERSION"] = "1.0.0";
            queryParameters["REQUEST"] = "GetTile";
            queryParameters["FORMAT"] = "image/png";
            queryParameters["Style"] = "default";
            Peldavia.MapGISCitySvr.Lawer.Map.MapInfo mapInfo = null;
            mapInfo = Peldavia.MapGISCitySvr.Lawer.Base.SvrTool.GetMapInfo(tileName);
            string mapPath = mapInfo.MapTileInfo.TileDataSource.MapPath;
            // MapPath holds layer and tile matrix set separated by '|': "roads|grid" gives Layer
            // roads and TileMatrixSet grid. A path with no '|' makes mapPaths[1] throw
            // IndexOutOfRangeException, and any parts after the second are ignored.
            string[] mapPaths = mapPath.Split('|');
            string layer = mapPaths[0];
            string tileMatrixSet = mapPaths[1];
            this.Layer = layer;
            this.TileMatrixSet = tileMatrixSet;
        }

        #region properties about WMTS request

        public string Layer
        {
            get
            {
                return GetParam("Layer");
            }
            set
            {
                SetParam("Layer", value);
            }
        }

        public string TileMatrixSet
        {
            get
            {
                return GetParam("TileMatrixSet");
            }
            set
            {
                SetParam("TileMatrixSet", value);
            }
        }

        /// <summary>
        /// TileMatrix, TileRow and TileCol are not preset; they appear in the query only after
        /// being set.
        /// </summary>
        public string TileMatrix
        {
            get
            {
                return GetParam("TileMatrix");
            }
            set
            {
                SetParam("TileMatrix", value);
            }
        }

        public string TileRow
        {
            get
            {
                return GetParam("TileRow");
            }
            set
            {
                SetParam("TileRow", value);
            }
        }

        public string TileCol
        {
            get
            {
                return GetParam("TileCol");
            }
            set
            {
                SetParam("TileCol", value);
            }
        }

        public string Style
        {
            get
            {
                return GetParam("Style");
            }
            set
            {
                SetParam("Style", value);
            }
        }

        #endregion properties about WMTS request
    }
}
