/*
 * Wraps the weather service as plain HTTP GET requests whose base address and optional app key are
 * read from application settings. Every public call builds a query string and goes through Get,
 * which throws when no address is set; the forecast array call parses XML, while the others return
 * raw JSON for the caller to deserialize.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml.Linq;

namespace CityServer.WeatherService
{
    /// <summary>
    /// 天气预报服务的客户端，服务地址为设置 WeatherServiceUrl：
    /// getWeatherbyCityName?theCityName=城市  当天和后两天的天气，字符串数组（XML ArrayOfString）；
    /// city?version=1|2                          城市列表（1：datas，2：success/result.dtList）；
    /// query?city=城市名 或 query?cityid=城市ID  七天预报（status/msg/result.daily）。
    /// 设置 WeatherAppKey 随每个请求以 appkey 发出。
    /// </summary>
    public class WeatherWebService
    {
        public string Url { get; set; }
        public string AppKey { get; set; }

        public WeatherWebService()
        {
            // A missing setting becomes an empty string, so Get fails with a clear message instead
            // of a null reference.
            Url = ConfigurationManager.AppSettings["WeatherServiceUrl"] ?? "";
            AppKey = ConfigurationManager.AppSettings["WeatherAppKey"] ?? "";
        }

        /// <summary>
        /// 城市当天和后两天的天气：省份、城市、城市代码、图片、更新时间、当前气温，然后三天各五项（气温、概况、风向风力、两张图片）
        /// </summary>
        public string[] getWeatherbyCityName(string theCityName)
        {
            string xml = Get("getWeatherbyCityName", "theCityName=" + HttpUtility.UrlEncode(theCityName ?? ""));
            // Only root children whose local name is "string" are kept, whatever their namespace,
            // so the array order follows the XML order.
            return XDocument.Parse(xml).Root.Elements().Where(e => e.Name.LocalName == "string").Select(e => e.Value).ToArray();
        }

        /// <summary>
        /// 城市列表（JSON）；version 1 为 datas 格式，2 为 success/result.dtList 格式
        /// </summary>
        public string GetCityList(int version)
        {
            return Get("city", "version=" + version);
        }

        /// <summary>
        /// 七天预报（JSON），按城市名或城市ID
        /// </summary>
        public string Query(string city, string cityid)
        {
            // A non-empty cityid always wins; otherwise the name is sent, with null encoded as an
            // empty value.
            return Get("query", string.IsNullOrEmpty(cityid) ? "city=" + HttpUtility.UrlEncode(city ?? "") : "cityid=" + HttpUtility.UrlEncode(cityid));
        }

        private string Get(string method, string query)
        {
            if (string.IsNullOrEmpty(Url))
            {
                throw new Exception("没有配置天气预报服务地址（WeatherServiceUrl）");
            }
            // A trailing slash on Url is trimmed so that exactly one slash separates it from the
            // method; appkey is appended only when configured.
            string url = Url.TrimEnd('/') + "/" + method + "?" + query + (string.IsNullOrEmpty(AppKey) ? "" : "&appkey=" + HttpUtility.UrlEncode(AppKey));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Timeout = 30000;
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // The body is always decoded as UTF-8, regardless of any charset the response
                // declares.
                return reader.ReadToEnd();
            }
        }
    }
}
