/*
 * Sends a request to a service under the site's rest/services path, asks for JSON and hands back
 * the parsed answer. Get and Post fail the test unless the status is 200, while Send returns any
 * response, error statuses included, to callers that check the status themselves.
 */
using System.Net;
using Newtonsoft.Json.Linq;
using NUnit.Framework;

namespace CityInterface.Tests
{
    /// <summary>
    /// A CityServer.* service's operations asked for JSON (the operations whose contract names no response
    /// format answer XML unless JSON is asked for), under rest/services/&lt;name&gt;.svc/.
    /// </summary>
    public static class JsonService
    {
        /// <summary>
        /// A body, when given, is encoded as UTF-8, sent with the given content type, and written
        /// before the response is asked for. An HTTP error status comes back as a response rather
        /// than an exception; a failure with no response at all, such as a timeout, still throws.
        /// </summary>
        public static HttpWebResponse Send(string service, string method, string operation, string body = null, string contentType = "application/json")
        {
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + "/rest/services/" + service + ".svc/" + operation);
            request.Method = method;
            request.Accept = "application/json";
            // Two minutes, in milliseconds.
            request.Timeout = 120000;
            if (body != null)
            {
                byte[] data = System.Text.Encoding.UTF8.GetBytes(body);
                request.ContentType = contentType;
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }

        /// <summary>The answer of a request that succeeds (200).</summary>
        public static JToken Get(string service, string operation)
        {
            return Answer(Send(service, "GET", operation));
        }

        public static JToken Post(string service, string operation, string body, string contentType = "application/json")
        {
            return Answer(Send(service, "POST", operation, body, contentType));
        }

        /// <summary>
        /// Disposes the response in every case; the body serves as the assertion message, so a
        /// failing status shows the server's answer.
        /// </summary>
        private static JToken Answer(HttpWebResponse response)
        {
            using (response)
            {
                string text = Site.Read(response);
                Assert.That(response.StatusCode, Is.EqualTo(HttpStatusCode.OK), text);
                return JToken.Parse(text);
            }
        }

        /// <summary>
        /// Escapes a value for a query string, for example Chinese text to percent-encoded UTF-8;
        /// null is sent as an empty value.
        /// </summary>
        public static string Q(string value)
        {
            return System.Uri.EscapeDataString(value ?? "");
        }
    }
}
