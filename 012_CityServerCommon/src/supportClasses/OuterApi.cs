/*
 * Sends blocking HTTP requests through HttpWebRequest and returns the reply body as text, and
 * loads per-source JSON settings from the configuration center. Get and Post feed the private Send
 * pair. The JSON helpers serialize the body with Newtonsoft.Json and deserialize the reply into T.
 * PostForCookie uses the Send overload that also hands back the response headers. Every call
 * builds a fresh request with a 60-second timeout, and a blank URL or an error reply becomes an
 * Exception whose message carries the URL and the server's reply.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using CityServer.Lawer;
using Newtonsoft.Json;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// 调用外部的 HTTP 接口（数据同步的来源、热线、微信等），以及读各来源的配置：
    /// 配置中心\方案名\DataSync\来源名.json，内容为该来源的参数类（地址、账号等）的JSON。
    /// </summary>
    public static class OuterApi
    {
        public static string Get(string url, IDictionary<string, string> headers)
        {
            // A GET carries no body, so Send skips the content-type and content-length setup.
            return Send("GET", url, null, null, headers);
        }

        public static string Post(string url, string body, string contentType, IDictionary<string, string> headers)
        {
            return Send("POST", url, body, contentType, headers);
        }

        public static T GetJson<T>(string url, IDictionary<string, string> headers = null)
        {
            // The reply text is deserialized directly into T, so any parse error from
            // Newtonsoft.Json reaches the caller.
            return JsonConvert.DeserializeObject<T>(Get(url, headers));
        }

        public static T PostJson<T>(string url, object body, IDictionary<string, string> headers = null)
        {
            // A string body is sent unchanged, so JSON the caller has already serialized is not
            // wrapped in quotes a second time; any other object is serialized first.
            return JsonConvert.DeserializeObject<T>(Post(url, body is string ? (string)body : JsonConvert.SerializeObject(body), "application/json; charset=utf-8", headers));
        }

        /// <summary>
        /// POST JSON，并取回复设置的 Cookie（登录）
        /// </summary>
        public static string PostForCookie(string url, object body, out string cookie)
        {
            WebHeaderCollection responseHeaders;
            // This uses the overload that returns response headers, because the login cookie
            // arrives only in Set-Cookie.
            string reply = Send("POST", url, JsonConvert.SerializeObject(body), "application/json; charset=utf-8", null, out responseHeaders);
            // When there are no headers or no Set-Cookie header, cookie ends up null or empty and
            // the reply is still returned.
            cookie = responseHeaders == null ? null : responseHeaders[HttpResponseHeader.SetCookie];
            if (!string.IsNullOrEmpty(cookie))
            {
                // Only the name=value pair before the first ';' is kept: 'sid=abc; Path=/' becomes
                // 'sid=abc', and its attributes are dropped.
                cookie = cookie.Split(';')[0];
            }
            return reply;
        }

        private static string Send(string method, string url, string body, string contentType, IDictionary<string, string> headers)
        {
            WebHeaderCollection responseHeaders;
            return Send(method, url, body, contentType, headers, out responseHeaders);
        }

        private static string Send(string method, string url, string body, string contentType, IDictionary<string, string> headers, out WebHeaderCollection responseHeaders)
        {
            // A blank URL fails here, before any request is built, with the message that no
            // interface address is configured.
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new Exception("没有配置接口地址");
            }
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Timeout = 60000;
            // With Expect100Continue off, the POST body goes out together with the headers instead
            // of waiting for a 100 Continue reply.
            request.ServicePoint.Expect100Continue = false;
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    // Indexer assignment replaces any header of the same name rather than adding a
                    // second one.
                    request.Headers[header.Key] = header.Value;
                }
            }
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = contentType;
                // ContentLength is the UTF-8 byte count, which is larger than the string length
                // for Chinese text.
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(data, 0, data.Length);
                }
            }
            // Only WebExceptions that carry a response, such as a 500 with a body, are rewrapped
            // with the server's reply. Timeouts and connection failures propagate unchanged.
            try
            {
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    responseHeaders = response.Headers;
                    return reader.ReadToEnd();
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                {
                    throw new Exception("接口 " + url + " 出错：" + reader.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// 某来源的配置；没有配置文件时抛出异常
        /// </summary>
        public static T Config<T>(string source)
        {
            // The path joins the configuration center, the solution name, DataSync and the source:
            // source 'hotline' reads ConfigCenter\SolutionName\DataSync\hotline.json.
            string file = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\DataSync\\" + source + ".json";
            if (!File.Exists(file))
            {
                throw new Exception("没有该来源的同步配置：DataSync\\" + source + ".json");
            }
            // The file is read as UTF-8 and deserialized straight into T; properties absent from
            // the JSON keep their defaults.
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(file, Encoding.UTF8));
        }
    }
}
