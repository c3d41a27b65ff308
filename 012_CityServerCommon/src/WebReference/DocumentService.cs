/*
 * Calls a SOAP 1.1 document service by hand to fetch the file entities for a given number. It
 * builds the envelope with LINQ to XML, posts it to the configured address and maps every "return"
 * element of the reply into a fileEntity, reading each field by local name so that prefixes and
 * namespaces in the reply do not matter.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace CityServer.Common.WebReference
{
    /// <summary>
    /// 文档服务（SOAP 1.1，命名空间 http://ws.documentum.docvendor.example/）的客户端，地址为设置 DocumentServiceUrl：
    /// getFileEntityList(number) 返回该编号的文件（fileEntity）
    /// </summary>
    public class DocumentService
    {
        public const string ServiceNamespace = "http://ws.documentum.docvendor.example/";

        public string Url { get; set; }

        public DocumentService()
        {
            // An unset address becomes an empty string and is rejected on the first call.
            Url = ConfigurationManager.AppSettings["DocumentServiceUrl"] ?? "";
        }

        public fileEntity[] getFileEntityList(string number)
        {
            if (string.IsNullOrEmpty(Url))
            {
                throw new Exception("没有配置文档服务地址（DocumentServiceUrl）");
            }
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace ns = ServiceNamespace;
            var envelope = new XDocument(new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                new XElement(soap + "Body", new XElement(ns + "getFileEntityList", new XElement("number", number)))));
            // The envelope is serialized without whitespace, and its UTF-8 byte count sets
            // ContentLength below.
            byte[] data = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url);
            request.Method = "POST";
            request.ContentType = "text/xml; charset=utf-8";
            // SOAPAction is sent as an empty quoted string, as SOAP 1.1 allows.
            request.Headers["SOAPAction"] = "\"\"";
            request.Timeout = 30000;
            request.ContentLength = data.Length;
            using (Stream stream = request.GetRequestStream())
            {
                stream.Write(data, 0, data.Length);
            }
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                // Every descendant named "return", at any depth, becomes one entity; a reply with
                // none yields an empty array.
                return XDocument.Parse(reader.ReadToEnd()).Descendants().Where(e => e.Name.LocalName == "return")
                    .Select(e => new fileEntity
                    {
                        c_doc_number = Child(e, "c_doc_number"),
                        c_title = Child(e, "c_title"),
                        r_object_id = Child(e, "r_object_id")
                    }).ToArray();
            }
        }

        private static string Child(XElement element, string name)
        {
            XElement child = element.Elements().FirstOrDefault(c => c.Name.LocalName == name);
            // The first child with a matching local name is used, and a missing field gives null
            // instead of throwing.
            return child == null ? null : child.Value;
        }
    }
}
