/*
 * Relays HTTP requests to a target URL chosen by the caller and streams the target's reply back.
 * Each of the three relays takes that URL either as a base64 query value (GET) or as the raw POST
 * body, turns it into a string with Encoding.Default, and passes it to one private worker. The
 * workers send an HttpWebRequest and hand back the response stream. Two of them wrap it in a
 * Message that carries the target's content type, and one returns the bare stream. No state is
 * shared between calls, and any exception inside a worker yields null.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Web;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.ServiceModel.Web;
using System.Threading;
namespace CityServer.Proxy
{
    [ServiceContract(Namespace = "http://www.civ-portal.example/civ")]
    public interface IREST
    {
        /// <summary>
        /// The GET forms carry the URL base64-encoded so that its own '?' and '&amp;' don't split
        /// the single template query value.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "CommonProxy?base64url={base64url}", ResponseFormat = WebMessageFormat.Json)]
        Message CommonProxy(string base64url);

        /// <summary>
        /// The POST forms expect the body to be the target URL itself as plain text, not base64.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "CommonProxy", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message CommonProxyPost(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "GoogleMapPorxy?base64url={base64url}", ResponseFormat = WebMessageFormat.Json)]
        Stream GoogleMapPorxy(string base64url);

        [OperationContract]
        [WebInvoke(UriTemplate = "GoogleMapPorxy", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Stream GoogleMapPorxyPost(Stream requestStream);

        [OperationContract]
        [WebGet(UriTemplate = "WebXMLWeatherSerProxy?base64url={base64url}", ResponseFormat = WebMessageFormat.Json)]
        Message WebXMLWeatherSerProxy(string base64url);

        [OperationContract]
        [WebInvoke(UriTemplate = "WebXMLWeatherSerProxy", ResponseFormat = WebMessageFormat.Json, Method = "POST")]
        Message WebXMLWeatherSerProxyPost(Stream requestStream);
    }

    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536 * 1000)]
    public class REST : IREST
    {
        public Message CommonProxy(string base64url)
        {
            // Invalid base64 throws FormatException here, outside the worker's try block, so it
            // surfaces as a service fault rather than a null reply.
            string url = Encoding.Default.GetString(Convert.FromBase64String(base64url));
            return CivCommonProxy(url);
        }

        public Message CommonProxyPost(Stream requestStream)
        {
            // The body is read fully before the worker runs; disposing the reader also closes the
            // incoming request stream.
            using (var sr = new StreamReader(requestStream, Encoding.Default))
            {
                return CivCommonProxy(sr.ReadToEnd());
            }
        }

        private Message CivCommonProxy(string url)
        {
            try
            {
                // The 'as' cast gives null when the scheme is not HTTP(S); the next line then
                // throws, and the catch below handles it.
                var request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                request.ContentType = "";
                // 180000 ms is a three-minute limit on the outbound request.
                request.Timeout = 180000;
                System.Net.WebResponse ret = request.GetResponse();
                var stream = ret.GetResponseStream();
                // WCF reads this stream while sending the reply, so it is not disposed here; the
                // reply reuses the target's content type.
                Message result = WebOperationContext.Current.CreateStreamResponse(stream, ret.ContentType);

                return result;
            }
            catch { }
            return null;
        }

        public Stream GoogleMapPorxy(string base64url)
        {
            string url = Encoding.Default.GetString(Convert.FromBase64String(base64url));
            return CivGoogleMapProxy(url);
        }

        public Stream GoogleMapPorxyPost(Stream requestStream)
        {
            using (var sr = new StreamReader(requestStream, Encoding.Default))
            {
                return CivGoogleMapProxy(sr.ReadToEnd());
            }
        }

        private Stream CivGoogleMapProxy(string url)
        {
            try
            {
                System.Net.CookieContainer cookieContainer = new System.Net.CookieContainer();
                cookieContainer.GetCookies(new Uri(url));
                // The same fixed cookie values go to the target's host on every request, whoever
                // the caller is.
                cookieContainer.SetCookies(new Uri(url),
                    @"PREF=ID=YOUR_PREF_ID; NID=YOUR_NID");
                var request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                // The incoming Referer header is forwarded; if the caller sent none, this sets
                // null.
                request.Referer = WebOperationContext.Current.IncomingRequest.Headers["referer"];
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1) AppleWebKit/537.22 (KHTML, like Gecko) Chrome/25.0.1364.97 Safari/537.22";
                request.CookieContainer = cookieContainer;
                System.Net.WebResponse ret = request.GetResponse();
                var stream = ret.GetResponseStream();
                // Returned as a bare stream with no content type copied from the target, unlike
                // the other two workers.
                return stream;
            }
            catch { }
            return null;
        }

        public Message WebXMLWeatherSerProxy(string base64url)
        {
            string url = Encoding.Default.GetString(Convert.FromBase64String(base64url));
            return CivWebXMLWeatherSerProxy(url);
        }

        public Message WebXMLWeatherSerProxyPost(Stream requestStream)
        {
            using (var sr = new StreamReader(requestStream, Encoding.Default))
            {
                return CivWebXMLWeatherSerProxy(sr.ReadToEnd());
            }
        }

        private Message CivWebXMLWeatherSerProxy(string url)
        {
            try
            {
                System.Net.CookieContainer cookieContainer = new System.Net.CookieContainer();
                cookieContainer.GetCookies(new Uri(url));
                // The fixed cookie values are attached to every relayed weather request, whatever
                // the caller sends.
                cookieContainer.SetCookies(new Uri(url),
                    @"WebXmlAreaCookies=WeatherProvince=31117&WeatherCity=1582");
                var request = System.Net.WebRequest.Create(url) as System.Net.HttpWebRequest;
                request.Referer = WebOperationContext.Current.IncomingRequest.Headers["referer"];
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1) AppleWebKit/537.22 (KHTML, like Gecko) Chrome/25.0.1364.97 Safari/537.22";
                request.CookieContainer = cookieContainer;
                System.Net.WebResponse ret = request.GetResponse();
                var stream = ret.GetResponseStream();
                // Same wrapping as the common worker: the reply streams the target's body and
                // reuses its content type.
                Message result = WebOperationContext.Current.CreateStreamResponse(stream, ret.ContentType);
                return result;
            }
            catch { }
            return null;
        }
    }
}
