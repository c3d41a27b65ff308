// Stand-in for the SMS web API that 002_CityServerAlSMSService sends its messages to (Alibaba
// Cloud's SendSms action, reached through the SDK stand-in in stubs/Aliyun). A small HTTP
// listener on 127.0.0.1 that keeps every request it receives and answers as the API does: Code
// "OK" with a BizId when the message names a valid mobile number, a sign and a template, else the
// API's error code. The setting "AliyunAcsEndpoint" points the code at it; the tests start it
// on that setting's port themselves. 214's SMS plug (112, setting "SmsWebServiceUrl") sends its
// messages here too (Service.asmx/SendMessge?...&content=&phone=): they are kept the same way; the
// plug takes a message as sent only on the answer "提交成功", which a test gives by a route.
// It is the one stand-in for the outside web APIs that the jobs call: each other API is a route
// (a path prefix and its answer, in a file of its own beside this one) that a test adds with
// Route(...), answering from the data the test gives it; a request no route takes is an SMS one.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace CityInterface.Stubs
{
    public partial class SmsGateway : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<NameValueCollection> received = new List<NameValueCollection>();
        private int sent;
        private readonly List<KeyValuePair<string, Func<HttpListenerContext, NameValueCollection, string, string>>> routes =
            new List<KeyValuePair<string, Func<HttpListenerContext, NameValueCollection, string, string>>>();

        /// <summary>Listens on the prefix, e.g. "http://127.0.0.1:8120/".</summary>
        public SmsGateway(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Answers the requests whose path starts with the prefix (case-insensitive) by the
        /// function, given the request (whose response it may set: type, status) its parameters (query and form body together) and its body as sent.</summary>
        public SmsGateway Route(string pathPrefix, Func<HttpListenerContext, NameValueCollection, string, string> answer)
        {
            lock (routes) routes.Add(new KeyValuePair<string, Func<HttpListenerContext, NameValueCollection, string, string>>(pathPrefix, answer));
            return this;
        }

        /// <summary>The parameters of each request received (query and form body together).</summary>
        public List<NameValueCollection> Received
        {
            get { lock (received) return new List<NameValueCollection>(received); }
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception)
                {
                    // The caller went away before it was answered (a request of the program that timed out): nothing to
                    // answer; an exception on this thread would end the test process.
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            NameValueCollection parameters = new NameValueCollection(context.Request.QueryString);
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
                parameters.Add(ParseQuery(body));
            }
            lock (received) received.Add(parameters);
            Func<HttpListenerContext, NameValueCollection, string, string> route = null;
            lock (routes)
                foreach (var r in routes)
                    if (context.Request.Url.AbsolutePath.StartsWith(r.Key, StringComparison.OrdinalIgnoreCase)) route = r.Value;
            string answer;
            context.Response.ContentType = "application/json; charset=utf-8";
            // Each test starts and closes its own listener on the port: a connection kept open for the next
            // request would reach a listener that is gone.
            context.Response.KeepAlive = false;
            try
            {
                answer = route != null ? route(context, parameters, body) : Answer(parameters);
            }
            catch (Exception ex)
            {
                answer = ex.Message;
                context.Response.StatusCode = 500;
            }
            byte[] reply = Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(reply, 0, reply.Length);
            context.Response.Close();
        }

        /// <summary>The names and values of a query or form text. Not System.Web's HttpUtility: under Mono
        /// it sets up the web configuration, after which the test process reads no appSettings of its own.</summary>
        public static NameValueCollection ParseQuery(string text)
        {
            var result = new NameValueCollection();
            foreach (string pair in (text ?? "").TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                Func<string, string> decode = x => Uri.UnescapeDataString(x.Replace('+', ' '));
                result.Add(decode(eq < 0 ? pair : pair.Substring(0, eq)), eq < 0 ? "" : decode(pair.Substring(eq + 1)));
            }
            return result;
        }

        private string Answer(NameValueCollection p)
        {
            string requestId = Guid.NewGuid().ToString().ToUpperInvariant();
            string code = null;
            if (p["Action"] != "SendSms") code = "InvalidAction.NotFound";
            else if (string.IsNullOrEmpty(p["PhoneNumbers"]) || string.IsNullOrEmpty(p["SignName"]) || string.IsNullOrEmpty(p["TemplateCode"])) code = "isv.MISSING_PARAMETERS";
            else if (!Regex.IsMatch(p["PhoneNumbers"], @"^1\d{10}(,1\d{10})*$")) code = "isv.MOBILE_NUMBER_ILLEGAL";
            if (code != null)
            {
                return "{\"RequestId\":\"" + requestId + "\",\"Code\":\"" + code + "\",\"Message\":\"" + code + "\"}";
            }
            return "{\"RequestId\":\"" + requestId + "\",\"Code\":\"OK\",\"Message\":\"OK\",\"BizId\":\"" + Interlocked.Increment(ref sent) + "\"}";
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
