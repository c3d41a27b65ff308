using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace CityServer.Lawer
{
    /// <summary>
    /// The Baidu map web API's settings, read from ConfCenter\&lt;solution&gt;\BaiduAPIConfig.xml:
    /// &lt;AK&gt; the key, &lt;City&gt; the city searched in, the URL patterns of the APIs the services
    /// call (&lt;GeocoderAddressUrl&gt;, &lt;GeocoderReverseAddressUrl&gt;, &lt;SearchPlaceUrl&gt;,
    /// &lt;GeoConvUrl&gt;, &lt;GeoConvUrl2&gt;: the key as {0}, then each pattern's own values),
    /// &lt;PreciseSearch&gt; "true" when a place search adds the suggestion API's places, and
    /// &lt;PlaceAKs&gt; the keys that place searches take in turn (one &lt;AK&gt; each; the one key when
    /// there are none). A place key whose daily quota is spent is set aside for the rest of that day.
    /// A setting that is not in the file is null.
    /// </summary>
    public static class BaiduAPIConfig
    {
        private static readonly object syncRoot = new object();
        private static Dictionary<string, string> settings;
        private static List<string> placeAKs;
        private static readonly Dictionary<string, DateTime> forbiddenAKs = new Dictionary<string, DateTime>();

        static BaiduAPIConfig()
        {
            ReLoad();
        }

        /// <summary>
        /// Reads the file again; the place keys set aside are taken back.
        /// </summary>
        public static void ReLoad()
        {
            var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var keys = new List<string>();
            string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\BaiduAPIConfig.xml";
            if (File.Exists(file))
            {
                foreach (XElement element in XDocument.Load(file).Root.Elements())
                {
                    if (element.Name.LocalName.Equals("placeaks", StringComparison.OrdinalIgnoreCase))
                    {
                        keys.AddRange(element.Elements().Select(e => e.Value.Trim()).Where(v => v != ""));
                    }
                    else
                    {
                        values[element.Name.LocalName] = element.Value.Trim();
                    }
                }
            }
            if (keys.Count == 0 && values.ContainsKey("ak"))
            {
                keys.Add(values["ak"]);
            }
            lock (syncRoot)
            {
                settings = values;
                placeAKs = keys;
                forbiddenAKs.Clear();
            }
        }

        private static string Get(string name)
        {
            string value;
            return settings.TryGetValue(name, out value) ? value : null;
        }

        public static string AK => Get("ak");

        public static string City => Get("city");

        /// <summary>"true" when a place search adds the suggestion API's places to its first page.</summary>
        public static string PreciseSearch => Get("precisesearch");

        /// <summary>Geocoding: {0} key, {1} city, {2} address.</summary>
        public static string GeocoderAddressUrl => Get("geocoderaddressurl");

        /// <summary>Reverse geocoding: {0} key, {1} location "lat,lng".</summary>
        public static string GeocoderReverseAddressUrl => Get("geocoderreverseaddressurl");

        /// <summary>Place search: {0} key, {1} region, {2} query, {3} page size, {4} page number.</summary>
        public static string SearchPlaceUrl => Get("searchplaceurl");

        /// <summary>Coordinate conversion: {0} key, {1} coordinates.</summary>
        public static string GeoConvUrl => Get("geoconvurl");

        /// <summary>Coordinate conversion of the map tiles: {0} key, {1} coordinates.</summary>
        public static string GeoConvUrl2 => Get("geoconvurl2");

        public static int PlaceAKCount
        {
            get { lock (syncRoot) return placeAKs.Count; }
        }

        /// <summary>The place keys, comma separated.</summary>
        public static string getAllAks()
        {
            lock (syncRoot) return string.Join(",", placeAKs);
        }

        /// <summary>
        /// Sets the key aside for today (when one is given) and answers the first place key not set
        /// aside today, or "" when every key is.
        /// </summary>
        public static string ForbidPlaceApiAKAndGetNextAK(string ak)
        {
            lock (syncRoot)
            {
                if (!string.IsNullOrWhiteSpace(ak))
                {
                    forbiddenAKs[ak] = DateTime.Today;
                }
                DateTime day;
                return placeAKs.FirstOrDefault(k => !forbiddenAKs.TryGetValue(k, out day) || day != DateTime.Today) ?? "";
            }
        }
    }
}
