/*
 * Sends HTTP requests to the running program and reads the replies; the base address comes from
 * CITY_URL or a local default. Send builds each request, and Get, Post and GetBytes wrap it and
 * dispose of the response after reading it as UTF-8 text or as raw bytes.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace CityInterface.Tests
{
    /// <summary>The started program, reached over HTTP on 127.0.0.1.</summary>
    public static class Site
    {
        public static readonly string Root = Environment.GetEnvironmentVariable("CITY_URL") ?? "http://127.0.0.1:8117/CityInterface";

        public static HttpWebResponse Send(string method, string path, string body = null, string contentType = "application/json")
        {
            var request = (HttpWebRequest)WebRequest.Create(Root + path);
            request.Method = method;
            // Each request may take up to two minutes before it times out.
            request.Timeout = 120000;
            // Only a request with a body gets a content type and a request stream; a GET writes
            // nothing.
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = contentType;
                using (var stream = request.GetRequestStream())
                    stream.Write(data, 0, data.Length);
            }
            // An error status raises WebException, and the response it carries is returned
            // instead, so tests can read error bodies. A failure without a response, such as a
            // refused connection, still throws.
            try
            {
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex) when (ex.Response != null)
            {
                return (HttpWebResponse)ex.Response;
            }
        }

        public static string Get(string path)
        {
            using (var response = Send("GET", path))
                return Read(response);
        }

        public static string Post(string path, string body, string contentType = "application/json")
        {
            using (var response = Send("POST", path, body, contentType))
                return Read(response);
        }

        public static byte[] GetBytes(string path)
        {
            using (var response = Send("GET", path))
            using (var memory = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(memory);
                return memory.ToArray();
            }
        }

        public static string Read(HttpWebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
