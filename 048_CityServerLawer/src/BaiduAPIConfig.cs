using System.IO;
using System.Xml.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// The Baidu map web API's settings, read from ConfCenter\&lt;solution&gt;\BaiduAPIConfig.xml:
    /// &lt;AK&gt; the key, &lt;City&gt; the city searched in, &lt;GeocoderAddressUrl&gt; the
    /// address geocoder's URL pattern ({0} key, {1} city, {2} address).
    /// </summary>
    public static class BaiduAPIConfig
    {
        private static XElement config = Load();

        private static XElement Load()
        {
            string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\BaiduAPIConfig.xml";
            return File.Exists(file) ? XDocument.Load(file).Root : new XElement("configuration");
        }

        /// <summary>
        /// Reads the file again.
        /// </summary>
        public static void ReLoad()
        {
            config = Load();
        }

        public static string AK
        {
            get { return (string)config.Element("AK"); }
        }

        public static string City
        {
            get { return (string)config.Element("City"); }
        }

        /// <summary>
        /// The geocoder's URL pattern; null when the file names none.
        /// </summary>
        public static string GeocoderAddressUrl
        {
            get { return (string)config.Element("GeocoderAddressUrl"); }
        }
    }
}
