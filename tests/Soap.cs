using System.Net;
using System.Text;
using System.Xml;

namespace CityInterface.Tests
{
    /// <summary>SOAP 1.1 calls to the started program's ASMX web services.</summary>
    public static class Soap
    {
        /// <summary>Calls the method with the given parameter elements (XML, in the service's namespace) and returns the answer envelope.</summary>
        public static XmlDocument Call(string path, string serviceNamespace, string method, string parameters = "")
        {
            string body = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><" +
                          method + " xmlns=\"" + serviceNamespace + "\">" + parameters + "</" + method + "></soap:Body></soap:Envelope>";
            var request = (HttpWebRequest)WebRequest.Create(Site.Root + path);
            request.Method = "POST";
            request.Timeout = 120000;
            request.ContentType = "text/xml; charset=utf-8";
            request.Headers.Add("SOAPAction", "\"" + serviceNamespace + (serviceNamespace.EndsWith("/") ? "" : "/") + method + "\"");
            byte[] data = Encoding.UTF8.GetBytes(body);
            using (var stream = request.GetRequestStream())
                stream.Write(data, 0, data.Length);
            HttpWebResponse response;
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { response = (HttpWebResponse)ex.Response; }
            using (response)
            {
                var doc = new XmlDocument();
                doc.LoadXml(Site.Read(response));
                return doc;
            }
        }

        /// <summary>The text of the method's result element, or null when the answer has none.</summary>
        public static string Result(XmlDocument answer, string serviceNamespace, string method)
        {
            XmlNode node = Find(answer, serviceNamespace, method + "Result");
            return node == null ? null : node.InnerText;
        }

        public static XmlNode Find(XmlDocument answer, string serviceNamespace, string element)
        {
            var ns = new XmlNamespaceManager(answer.NameTable);
            ns.AddNamespace("t", serviceNamespace);
            return answer.SelectSingleNode("//t:" + element, ns);
        }

        /// <summary>The fault text of the answer, or null when it is no fault.</summary>
        public static string Fault(XmlDocument answer)
        {
            XmlNode node = answer.SelectSingleNode("//faultstring");
            return node == null ? null : node.InnerText;
        }
    }
}
