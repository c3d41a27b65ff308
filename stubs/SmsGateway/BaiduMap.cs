// Route of the outside web API stand-in (SmsGateway) for Baidu map's web APIs, which 005 BaiduV2
// reaches through the proxy service (048's CityServerProxyConfig, ConfCenter/<solution>/CityServerProxy.xml:
// the proxy's CommonProxy takes an API's address as its body and answers what that address answers), and
// for Baidu's speech recognition API, which 005 posts to directly (setting BaiduSpeechApiUrl).
// It answers as the APIs do, from the data the test gives (BaiduMapData): geocoding (geocoder/v2
// address=) and reverse geocoding (location=) from its places, place search (place/v2/search) and
// suggestions (place/v2/suggestion) by the places whose name holds the query, paged, coordinate
// conversion (geoconv/v1) by its offset, the JavaScript API's loader (api) naming its script with the
// version and key asked for, any other address by the text it gives for that address's path, and speech
// by the text it gives for the audio. A key it holds as spent answers status 302 as the API does.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace CityInterface.Stubs
{
    /// <summary>A place the Baidu map stand-in knows: its BD-09 point.</summary>
    public class BaiduPlace
    {
        public string Name, Address, Telephone;
        public double Lng, Lat;
    }

    /// <summary>What the Baidu map stand-in answers from, and the addresses it was asked.</summary>
    public class BaiduMapData
    {
        public List<BaiduPlace> Places = new List<BaiduPlace>();
        public HashSet<string> SpentKeys = new HashSet<string>();
        public double ConvLng, ConvLat;
        /// <summary>Path of an address (e.g. "/getscript") to the text and type it answers.</summary>
        public Dictionary<string, KeyValuePair<string, string>> Texts = new Dictionary<string, KeyValuePair<string, string>>();
        /// <summary>Base64 audio to the text it says.</summary>
        public Dictionary<string, string> Speech = new Dictionary<string, string>();
        public List<string> Asked = new List<string>();
    }

    public partial class SmsGateway
    {
        /// <summary>The proxy at proxyPath (its CommonProxy) and the speech API at /server_api.</summary>
        public SmsGateway BaiduMap(string proxyPath, BaiduMapData data)
        {
            Route(proxyPath.TrimEnd('/') + "/CommonProxy", (context, parameters, body) =>
            {
                lock (data.Asked) data.Asked.Add(body);
                return BaiduAnswer(context, new Uri(body.Trim()), data);
            });
            return Route("/server_api", (context, parameters, body) => SpeechAnswer(body, data));
        }

        private static string BaiduAnswer(HttpListenerContext context, Uri address, BaiduMapData data)
        {
            NameValueCollection q = ParseQuery(address.Query);
            string path = address.AbsolutePath.TrimEnd('/');
            if (path == "/api")
            {
                context.Response.ContentType = "text/javascript; charset=utf-8";
                return "(function(){window.BMap_loadScriptTime=(new Date).getTime();document.write('<script type=\"text/javascript\" src=\"http://api.map.baidu.com/getscript?v="
                    + q["v"] + "&ak=" + q["ak"] + "\"></script>');})();";
            }
            if (data.Texts.ContainsKey(path))
            {
                context.Response.ContentType = data.Texts[path].Value;
                return data.Texts[path].Key;
            }
            if (data.SpentKeys.Contains(q["ak"] ?? ""))
            {
                return "{\"status\":302,\"message\":\"天配额超限，限制访问\"}";
            }
            if (path == "/geocoder/v2" && q["address"] != null)
            {
                BaiduPlace p = data.Places.FirstOrDefault(x => x.Address == q["address"] || x.Name == q["address"]);
                if (p == null)
                {
                    return "{\"status\":1,\"msg\":\"Internal Service Error:无相关结果\",\"results\":[]}";
                }
                return JsonConvert.SerializeObject(new { status = 0, result = new { location = new { lng = p.Lng, lat = p.Lat }, precise = 1, confidence = 80, level = "门址" } });
            }
            if (path == "/geocoder/v2")
            {
                string[] latLng = (q["location"] ?? "").Split(',');
                double lat = double.Parse(latLng[0], CultureInfo.InvariantCulture), lng = double.Parse(latLng[1], CultureInfo.InvariantCulture);
                BaiduPlace p = data.Places.OrderBy(x => Math.Pow(x.Lng - lng, 2) + Math.Pow(x.Lat - lat, 2)).First();
                return JsonConvert.SerializeObject(new { status = 0, result = new { location = new { lng, lat }, formatted_address = p.Address, business = p.Name } });
            }
            if (path == "/place/v2/search" || path == "/place/v2/suggestion")
            {
                var found = data.Places.Where(x => x.Name.Contains(q["query"] ?? "") && (x.Address ?? "").StartsWith(q["region"] ?? ""))
                    .Select(x => new { name = x.Name, location = new { lat = x.Lat, lng = x.Lng }, address = x.Address, telephone = x.Telephone }).ToList();
                if (path == "/place/v2/suggestion")
                {
                    return JsonConvert.SerializeObject(new { status = 0, message = "ok", result = found.Take(10) });
                }
                int size = int.Parse(q["page_size"]), num = int.Parse(q["page_num"] ?? "0");
                return JsonConvert.SerializeObject(new { status = 0, message = "ok", total = found.Count, results = found.Skip(size * num).Take(size) });
            }
            if (path == "/geoconv/v1")
            {
                var points = (q["coords"] ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Split(','))
                    .Select(c => new { x = double.Parse(c[0], CultureInfo.InvariantCulture) + data.ConvLng, y = double.Parse(c[1], CultureInfo.InvariantCulture) + data.ConvLat });
                return JsonConvert.SerializeObject(new { status = 0, result = points });
            }
            context.Response.StatusCode = 404;
            return "";
        }

        private static string SpeechAnswer(string body, BaiduMapData data)
        {
            var ask = JsonConvert.DeserializeAnonymousType(body, new { format = "", rate = 0, len = 0, speech = "" });
            if (string.IsNullOrEmpty(ask.speech) || Convert.FromBase64String(ask.speech).Length != ask.len)
            {
                return "{\"err_no\":3300,\"err_msg\":\"speech quality error.\",\"sn\":\"" + Guid.NewGuid() + "\"}";
            }
            string text;
            if (!data.Speech.TryGetValue(ask.speech, out text))
            {
                return "{\"err_no\":3301,\"err_msg\":\"speech quality error.\",\"sn\":\"" + Guid.NewGuid() + "\"}";
            }
            return JsonConvert.SerializeObject(new { corpus_no = "1", err_msg = "success.", err_no = 0, result = new[] { text }, sn = Guid.NewGuid().ToString() });
        }
    }
}
