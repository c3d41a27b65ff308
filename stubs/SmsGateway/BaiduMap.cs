// Routes of the HTTP stand-in for the Baidu web APIs that 005 BaiduV2 calls besides the geocoder
// (BaiduGeocoder.cs) and the coordinate conversion (BaiduGeoconv.cs): place search and suggestions
// (place/v2/search, place/v2/suggestion; the search at the SearchPlaceUrl of BaiduAPIConfig.xml through
// the server proxy, the suggestions at the host the code names, through the defaultProxy on 127.0.0.1:8121),
// the JavaScript API (api, and the scripts and modules it loads) and speech recognition (server_api, at the
// host the code names). They answer as the APIs do, from the data the test gives (BaiduMapData): the
// places whose name holds the query, in the region, paged (a key the test calls spent answers status 302,
// the API's daily quota answer); the API loader naming its script with the version and key asked for;
// the text the test gives for any other path; and the text the test gives for the speech's audio.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace CityInterface.Stubs
{
    /// <summary>A place the Baidu map stand-in knows: its BD-09 point.</summary>
    public class BaiduPlace
    {
        public string Name, Address, Telephone;
        public double Lng, Lat;
    }

    /// <summary>What the Baidu map stand-in answers from.</summary>
    public class BaiduMapData
    {
        public List<BaiduPlace> Places = new List<BaiduPlace>();
        public HashSet<string> SpentKeys = new HashSet<string>();
        /// <summary>Path (e.g. "/getscript") to the text and content type it answers.</summary>
        public Dictionary<string, KeyValuePair<string, string>> Texts = new Dictionary<string, KeyValuePair<string, string>>();
        /// <summary>Base64 audio to the text it says.</summary>
        public Dictionary<string, string> Speech = new Dictionary<string, string>();
    }

    public partial class SmsGateway
    {
        public SmsGateway BaiduMap(BaiduMapData data)
        {
            Route("/", (context, p, body) =>
            {
                string path = context.Request.Url.AbsolutePath;
                if (!data.Texts.ContainsKey(path))
                {
                    context.Response.StatusCode = 404;
                    return "";
                }
                context.Response.ContentType = data.Texts[path].Value;
                return data.Texts[path].Key;
            });
            Route("/api", (context, p, body) =>
            {
                context.Response.ContentType = "text/javascript; charset=utf-8";
                return "(function(){window.BMap_loadScriptTime=(new Date).getTime();document.write('<script type=\"text/javascript\" src=\"http://api.map.baidu.com/getscript?v="
                    + p["v"] + "&ak=" + p["ak"] + "\"></script>');})();";
            });
            Route("/place/v2/", (context, p, body) =>
            {
                if (p["ak"] == null || data.SpentKeys.Contains(p["ak"]))
                {
                    return "{\"status\":302,\"message\":\"天配额超限，限制访问\"}";
                }
                var found = data.Places.Where(x => x.Name.Contains(p["query"] ?? "") && x.Address.StartsWith(p["region"] ?? ""))
                    .Select(x => new { name = x.Name, location = new { lat = x.Lat, lng = x.Lng }, address = x.Address, telephone = x.Telephone }).ToList();
                if (context.Request.Url.AbsolutePath.StartsWith("/place/v2/suggestion"))
                {
                    return JsonConvert.SerializeObject(new { status = 0, message = "ok", result = found.Take(10) });
                }
                int size = int.Parse(p["page_size"]), num = int.Parse(p["page_num"] ?? "0");
                return JsonConvert.SerializeObject(new { status = 0, message = "ok", total = found.Count, results = found.Skip(size * num).Take(size) });
            });
            return Route("/server_api", (context, p, body) =>
            {
                var ask = JsonConvert.DeserializeAnonymousType(body, new { format = "", rate = 0, len = 0, speech = "" });
                string text;
                if (string.IsNullOrEmpty(ask.speech) || Convert.FromBase64String(ask.speech).Length != ask.len)
                {
                    return "{\"err_no\":3300,\"err_msg\":\"speech quality error.\",\"sn\":\"" + Guid.NewGuid() + "\"}";
                }
                if (!data.Speech.TryGetValue(ask.speech, out text))
                {
                    return "{\"err_no\":3301,\"err_msg\":\"speech quality error.\",\"sn\":\"" + Guid.NewGuid() + "\"}";
                }
                return JsonConvert.SerializeObject(new { corpus_no = "1", err_msg = "success.", err_no = 0, result = new[] { text }, sn = Guid.NewGuid().ToString() });
            });
        }
    }
}
