using System;
using System.IO;
using System.Xml.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// The proxy service (代理服务) through which the services reach outside web APIs, read from
    /// ConfCenter\&lt;solution&gt;\CityServerProxy.xml: whether to use it (useproxy, "true") and its address
    /// (url, the proxy's rest/services/proxy.svc, to which CommonProxy and GoogleMapPorxy are added).
    /// </summary>
    public static class CityServerProxyConfig
    {
        private static bool useProxy;
        private static string url;

        static CityServerProxyConfig()
        {
            ReLoad();
        }

        /// <summary>
        /// Reads the file again.
        /// </summary>
        public static void ReLoad()
        {
            bool use = false;
            string address = "";
            string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\CityServerProxy.xml";
            if (File.Exists(file))
            {
                XElement root = XDocument.Load(file).Root;
                use = string.Equals((string)root.Element("useproxy"), "true", StringComparison.OrdinalIgnoreCase);
                address = ((string)root.Element("url") ?? "").Trim().TrimEnd('/');
            }
            useProxy = use;
            url = address;
        }

        public static bool UseProxy
        {
            get { return useProxy; }
        }

        public static string Url
        {
            get { return url; }
        }
    }
}
