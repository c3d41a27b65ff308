/*
 * Sends one SMS request by building a SOAP envelope by hand, posting it over HTTP and reading the
 * reply's smsSendResult element into a response body. The parameterless constructor fills Url, Ua
 * and Key from app settings, each defaulting to an empty string. The short overload wraps its
 * arguments together with those stored credentials.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CityServer.Common.ManualSmsService;

namespace MELNEREX.ManualSms
{
    /// <summary>
    /// 人工短信服务（SOAP 1.1）的客户端：操作 smsend，请求体为 smsendBody，回复为 smsendResponseBody。
    /// 服务地址为设置 ManualSmsServiceUrl，账号和密钥为设置 ManualSmsUa、ManualSmsKey。
    /// </summary>
    public class ManualSmsClient
    {
        public const string ServiceNamespace = "http://tempuri.org/";

        public string Url { get; set; }
        public string Ua { get; set; }
        public string Key { get; set; }

        public ManualSmsClient()
        {
            Url = ConfigurationManager.AppSettings["ManualSmsServiceUrl"] ?? "";
            Ua = ConfigurationManager.AppSettings["ManualSmsUa"] ?? "";
            Key = ConfigurationManager.AppSettings["ManualSmsKey"] ?? "";
        }

        /// <summary>
        /// 发一条短信给一个或多个号码（逗号隔开）；triggertime 为空即时发送
        /// </summary>
        public smsendResponseBody smsend(string memo, string msg, string phone, string triggertime)
        {
            return smsend(new smsendBody(Ua, memo, Key, msg, phone, triggertime));
        }

        public smsendResponseBody smsend(smsendBody body)
        {
            if (string.IsNullOrEmpty(Url))
            {
                throw new Exception("没有配置短信服务地址（ManualSmsServiceUrl）");
            }
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace ns = ServiceNamespace;
            // The operation element is in the service namespace, while its child fields are
            // created without a namespace, so they serialize unqualified.
            var envelope = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                new XElement(soap + "Body", new XElement(ns + "smsend",
                    new XElement("ua", body.ua), new XElement("memo", body.memo), new XElement("key", body.key),
                    new XElement("msg", body.msg), new XElement("phone", body.phone), new XElement("triggertime", body.triggertime)))));
            byte[] data = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // The SOAPAction header is the service namespace plus the operation name, wrapped in
            // double quotes.
            request.Headers["SOAPAction"] = "\"" + ServiceNamespace + "smsend\"";
            // Uses a 30-second timeout. A timeout or an HTTP error status surfaces as a
            // WebException from GetRequestStream or GetResponse and is not caught here.
            request.Timeout = 30000;
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // Matches by local name anywhere in the reply, so the prefix and namespace don't
                // matter. When the element is absent, the response body is built from null.
                XElement result = XDocument.Parse(reader.ReadToEnd()).Descendants().FirstOrDefault(e => e.Name.LocalName == "smsSendResult");
                return new smsendResponseBody(result == null ? null : result.Value);
            }
        }
    }
}
