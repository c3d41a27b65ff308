// Stand-in for the SMS web API that 002_CityServerAlSMSService sends its messages to (Alibaba
// Cloud's SendSms action, reached through the SDK stand-in in stubs/Aliyun). A small HTTP
// listener on 127.0.0.1 that keeps every request it receives and answers as the API does: Code
// "OK" with a BizId when the message names a valid mobile number, a sign and a template, else the
// API's error code. The setting "AliyunAcsEndpoint" points the code at it; the tests start it
// on that setting's port themselves. 214's SMS plug (112, setting "SmsWebServiceUrl") sends its
// messages here too (Service.asmx/SendMessge?...&content=&phone=): they are kept the same way; the
// plug does not read the answer into its result.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace CityInterface.Stubs
{
    public class SmsGateway : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<NameValueCollection> received = new List<NameValueCollection>();
        private int sent;

        /// <summary>Listens on the prefix, e.g. "http://127.0.0.1:8120/".</summary>
        public SmsGateway(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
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
                NameValueCollection parameters = new NameValueCollection(context.Request.QueryString);
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    parameters.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
                }
                lock (received) received.Add(parameters);
                byte[] reply = Encoding.UTF8.GetBytes(Answer(parameters));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            }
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
