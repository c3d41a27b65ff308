/*
 * Converts request objects into the compact single-line XML the socket protocol sends, and parses
 * replies back. SerializerXml runs XmlSerializer, then cuts out the XML declaration and the root's
 * namespace attributes by string position, removes line breaks between tags and appends "\r\n".
 * DeserializerXml returns null when deserialization fails, and the byte overload decodes with
 * Encoding.Default first.
 */
using CityServer.DataTypes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CityServer.Lawer.GISServerK9.supportClasses
{
    class XmlSerialization
    {
        /// <summary>
        /// 将对象转为xml字符串
        /// </summary>
        /// <param name="OB"></param>
        /// <returns></returns>
        public static string SerializerXml(Object OB)
        {
            Type tp = OB.GetType();
            // The serializer is built from the runtime type, so fields of a subclass such as
            // PwTileBat.RowCol are written.
            XmlSerializer serializer = new XmlSerializer(tp);

            MemoryStream ms = new MemoryStream();
            try
            {
                serializer.Serialize(ms, OB);
                byte[] data = ms.ToArray();
                ms.Close();

                StringBuilder sb = new StringBuilder(200);
                // XmlSerializer writes UTF-8 here, but the receiver decodes with Encoding.Default,
                // so non-ASCII text only round-trips when the system code page matches.
                // The serializer breaks lines by the platform's line break; the cuts below count on "\r\n".
                var result = System.Text.Encoding.UTF8.GetString(data, 0, data.Length).Replace(Environment.NewLine, "\r\n");

                sb.Append(result);

                //去除<?xml version=\"1.0\"?> 
                var headIndex = result.IndexOf('>'); //第一个字符是<？你必须从第三个开始
                // headIndex is the declaration's closing '>'. Removing headIndex + 3 characters
                // also drops the "\r\n" after it; with a 21-character declaration, 23 characters
                // go.
                sb.Remove(0, headIndex + 3);

                //去除xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"
                var headIndex2 = headIndex + 3;
                // Assumes the first "\">" and the first "xmlns" in the text both belong to the
                // root tag's namespace attributes.
                var tailIndex = result.IndexOf("\">");

                headIndex = result.IndexOf("xmlns");
                // Positions come from result, but sb has already lost headIndex2 characters, hence
                // the subtraction. The removal runs from the space before "xmlns" to the closing
                // quote and keeps the '>', so <X xmlns:a="…" xmlns:b="…"> becomes <X>.
                sb.Remove(headIndex - headIndex2 - 1, tailIndex - headIndex + 2); //前面的空格也要去掉，因此是-1

                //去除换行符 空格
                sb.Replace(">\r\n", ">");
                // Removes the one- and two-space gaps between tags that are left once the line
                // breaks are gone.
                sb.Replace("> <", "><");
                sb.Replace(">  <", "><");

                sb.Append("\r\n");//添加换行符

                return sb.ToString();

            }
            catch
            {
                // Any failure returns null, and SocketOper2 then sends nothing and reports an
                // empty reply.
                return null;
            }
        }

        public static object DeserializerXml(string xmlString, Type type)
        {
            // Parses the string as an element fragment with no XmlResolver, so external resources
            // are not fetched. An error raised here or by MoveToContent is outside the try and
            // reaches the caller.
            XmlTextReader reader = new XmlTextReader(xmlString, XmlNodeType.Element, null);
            reader.XmlResolver = null;
            reader.MoveToContent();
            try
            {
                XmlSerializer serializer = new XmlSerializer(type);
                object obj = serializer.Deserialize(reader);
                reader.Close();
                return obj;
            }
            catch { return null; }
        }
        public static object DeserializerXml(byte[] xmlString, Type type)
        {
            // Decodes with Encoding.Default, the same code page SocketOper2 uses to encode
            // requests.
            return
                DeserializerXml(System.Text.Encoding.Default.GetString(xmlString), type);
        }

    }
}
