using System.IO;
using System.Xml.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// The server proxy (the proxy service that fetches outside web addresses for the back end),
    /// read from ConfCenter\&lt;solution&gt;\CityServerProxy.xml: &lt;Url&gt; is the proxy
    /// service's address, to which callers add /CommonProxy.
    /// </summary>
    public static class CityServerProxyConfig
    {
        private static XElement config = Load();

        private static XElement Load()
        {
            string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\CityServerProxy.xml";
            return File.Exists(file) ? XDocument.Load(file).Root : new XElement("configuration");
        }

        /// <summary>
        /// Reads the file again.
        /// </summary>
        public static void ReLoad()
        {
            config = Load();
        }

        /// <summary>
        /// The proxy service's address; null when the file names none.
        /// </summary>
        public static string Url
        {
            get { return (string)config.Element("Url"); }
        }
    }
}
