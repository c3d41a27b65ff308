using System;
using System.IO;
using System.Xml.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// The server proxy (代理服务, the proxy service that fetches outside web addresses for the back end),
    /// read from ConfCenter\&lt;solution&gt;\CityServerProxy.xml: &lt;UseProxy&gt; "true" to use it and
    /// &lt;Url&gt; its address (a proxy's rest/services/proxy.svc), to which callers add /CommonProxy.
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
                use = string.Equals((string)root.Element("UseProxy"), "true", StringComparison.OrdinalIgnoreCase);
                address = ((string)root.Element("Url") ?? "").Trim().TrimEnd('/');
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
