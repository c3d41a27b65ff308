/*
 * Converts request objects to compact XML text and replies back to objects. SerializerXml strips
 * the XML declaration, the root namespace declarations and the line breaks between tags, then ends
 * the text with CRLF. DeserializerXml picks the target type from the root element's name within
 * the SerialDefine namespace.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace Peldavia.MapgisK9.GisSever.Client
{   
    internal class XmlSerializeException : ApplicationException
    {
        public XmlSerializeException()
        {
        }

        public XmlSerializeException(string message)
            : base(message)
        {
        }
    }

    [Serializable()] 
    public class XmlSerialization
    {
        private XmlSerialization()
        { }
        //将对象,序列化为Xml字符串,如果失败则返回null
        public static string SerializerXml(Object OB)
        {
            System.Xml.Serialization.XmlSerializer Serializers = new System.Xml.Serialization.XmlSerializer(OB.GetType());
            MemoryStream xmlStream = new MemoryStream();
            try
            {
                Serializers.Serialize(xmlStream, OB);
                byte[] xmlString = xmlStream.ToArray();
                xmlStream.Close();
                StringBuilder sb = new StringBuilder(200);
                // The serializer breaks lines by the platform's line break; the cuts below count on "\r\n".
                string xmlUtf = Encoding.UTF8.GetString(xmlString, 0, xmlString.Length).Replace(Environment.NewLine, "\r\n");
                sb.Append(xmlUtf);
                // IndexOf('>') + 3 covers the declaration's closing '>' plus the CRLF after it.
                int findChar = xmlUtf.IndexOf('>') + 3;  //寻找 '>'字符
                sb.Remove(0, findChar);   //截掉<?xml version="1.0" encoding="utf-16"?>
                int bg2 = findChar;
                int ed2 = xmlUtf.IndexOf("\">");
                findChar = xmlUtf.IndexOf("xmlns");
                // After the first cut, positions in sb are shifted back by findChar. Removal
                // starts one character before xmlns, at the preceding space, and runs through the
                // quote before the first "\">", which keeps the root tag's '>'.
                sb.Remove(findChar - bg2 - 1, ed2 - findChar + 2);//截掉 xmlns="http://tempuri.org/DefaultNamespace"> 
                sb.Replace(">\r\n", ">"); //去除标签后的空格
                sb.Replace("> <", "><");
                sb.Replace(">  <", "><");
                sb.Append("\r\n");
                return sb.ToString();
            }
            catch
            {
                // Any serialization failure returns null, which SendRequest(Object) reports as
                // ErrXmlSerialize.
                return null;
            }
        }
        //反序列化xmlstring为xmlClass对象
        public static Object DeserializerXml(string xmlString)
        {
            string space = "Peldavia.MapgisK9.GisSever.Client.SerialDefine";

            return DeserializerXml(xmlString, space);
        }
        //反序列化xmlstring为xmlClass对象
        public static Object DeserializerXml(string xmlString, string nameSpace)
        {
            XmlTextReader xReader = new XmlTextReader(xmlString, XmlNodeType.Element, null);
            xReader.XmlResolver = null;
            xReader.MoveToContent();
            // Example: a root element named PwReturn resolves to the PwReturn class in
            // SerialDefine. An unknown name gives a null type, the serializer constructor throws,
            // and null is returned. Malformed text throws from MoveToContent, before the try, and
            // reaches the caller.
            Type t = Type.GetType(nameSpace + "." + xReader.Name);
            try
            {
                System.Xml.Serialization.XmlSerializer Deserializers = new System.Xml.Serialization.XmlSerializer(t);
                //反序列化
                Object OB = Deserializers.Deserialize(xReader);
                xReader.Close();
                return OB;
            }
            catch
            {
                return null;
            }
        }
        public static Object DeserializerXml(byte[] xmlString)
        {
            // Bytes are decoded with the system default encoding, the same encoding
            // GisSocketClient uses for requests.
            return DeserializerXml(Encoding.Default.GetString(xmlString));
        }
        public static Object DeserializerXml(byte[] xmlString, string nameSpace)
        {
            return DeserializerXml(Encoding.Default.GetString(xmlString), nameSpace);
        }
    };
}
