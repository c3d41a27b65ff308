/*
 * Makes a SOAP 1.1 call without a generated proxy. It downloads the service's WSDL, reads the
 * method's parameter names from the embedded XML schema, writes an envelope by hand, posts it, and
 * reads the method's Result element from the answer. Every argument is sent as text and the result
 * comes back as text, so callers convert both ways themselves.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace MelveTec.ServiceProtocol.Proxy
{
    /// <summary>
    /// Calls a method of an ASMX (SOAP 1.1) web service by its URL and name: the service's WSDL
    /// gives its namespace and the method's parameter names, the arguments go in that order, and
    /// the text of the method's result element comes back (null when there is none).
    /// </summary>
    public class WServiceCaller
    {
        private const string Wsdl = "http://schemas.xmlsoap.org/wsdl/";
        private const string Xsd = "http://www.w3.org/2001/XMLSchema";
        private const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        public static object InvokeWebService(string url, string methodName, object[] args)
        {
            XmlDocument wsdl = new XmlDocument();
            // With no resolver, neither document pulls in external resources while loading.
            wsdl.XmlResolver = null;
            using (WebClient client = new WebClient())
                wsdl.LoadXml(client.DownloadString(url + (url.Contains("?") ? "&" : "?") + "WSDL"));
            XmlNamespaceManager ns = new XmlNamespaceManager(wsdl.NameTable);
            ns.AddNamespace("wsdl", Wsdl);
            ns.AddNamespace("s", Xsd);
            string target = wsdl.DocumentElement.GetAttribute("targetNamespace");
            // Parameter names in their schema order, which is the order the arguments must follow.
            XmlNodeList parameters = wsdl.SelectNodes("//s:schema/s:element[@name='" + methodName + "']/s:complexType/s:sequence/s:element", ns);
            if (wsdl.SelectSingleNode("//s:schema/s:element[@name='" + methodName + "']", ns) == null)
                throw new ArgumentException("the service has no method " + methodName);

            StringBuilder body = new StringBuilder();
            body.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"").Append(Soap)
                .Append("\"><soap:Body><").Append(methodName).Append(" xmlns=\"").Append(target).Append("\">");
            // Stops at the shorter of the two lists, so extra arguments are dropped and missing
            // ones leave their elements out.
            for (int i = 0; i < parameters.Count && args != null && i < args.Length; i++)
            {
                string name = ((XmlElement)parameters[i]).GetAttribute("name");
                body.Append('<').Append(name).Append('>');
                // A null argument gives an empty element. Other arguments are written with
                // invariant culture and with XML special characters escaped.
                if (args[i] != null) body.Append(System.Security.SecurityElement.Escape(Convert.ToString(args[i], System.Globalization.CultureInfo.InvariantCulture)));
                body.Append("</").Append(name).Append('>');
            }
            body.Append("</").Append(methodName).Append("></soap:Body></soap:Envelope>");

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // A trailing slash on the target namespace is trimmed, so exactly one slash separates
            // it from the method name.
            request.Headers.Add("SOAPAction", "\"" + target.TrimEnd('/') + "/" + methodName + "\"");
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
            using (Stream s = request.GetRequestStream()) s.Write(bytes, 0, bytes.Length);
            XmlDocument answer = new XmlDocument();
            answer.XmlResolver = null;
            // An HTTP error status, including a SOAP error response, surfaces here as a
            // WebException from GetResponse.
            using (WebResponse response = request.GetResponse())
            using (Stream s = response.GetResponseStream())
                answer.Load(s);
            XmlNamespaceManager ans = new XmlNamespaceManager(answer.NameTable);
            ans.AddNamespace("t", target);
            // The result element is searched for anywhere in the answer, in the target namespace,
            // under the method name plus Result.
            XmlNode result = answer.SelectSingleNode("//t:" + methodName + "Result", ans);
            return result == null ? null : result.InnerText;
        }
    }
}
