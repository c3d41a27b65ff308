/*
 * Converts objects to and from XML text for the GIS server exchange. SerializerXml produces a
 * compact form without the XML declaration, the root's namespace attributes or line breaks between
 * tags, ending in "\r\n". DeserializerXml reads a string, or bytes decoded with Encoding.Default,
 * back into the requested type.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace CityServer.OMS
{
    /// <summary>
    /// XML对象序列化与反序列化工具类
    /// </summary>
    class XmlSerialization
    {
        /// <summary>
        /// 将一个对象按XML序列化的方式转换成字符串
        /// </summary>
        /// <param name="OB">基于BaseSerialOper的对象</param>
        /// <returns>转换完的字符串</returns>
        public static string SerializerXml(Object OB)
        {
            if (OB == null)
            {
                throw new Exception("将对象转为xml文本时遇到错误：输入对象为空");
            }

            Type t = OB.GetType();
            XmlSerializer xmlSerializer = new XmlSerializer(t);
            MemoryStream xmlstream = new MemoryStream();
            try
            {
                xmlSerializer.Serialize(xmlstream, OB);
                byte[] array = xmlstream.ToArray();
                xmlstream.Close();

                StringBuilder strXml = new StringBuilder(200);
                // The serializer breaks lines by the platform's line break; the cuts below count on "\r\n".
                string theXmlString = Encoding.UTF8.GetString(array, 0, array.Length).Replace(Environment.NewLine, "\r\n");
                strXml.Append(theXmlString);
                // Trace on a declaration, CRLF, then <Root xmlns:a="x" xmlns:b="y">: chop ends the
                // declaration, and removing chop+3 characters drops it along with its CRLF. The
                // second Remove, shifted left by start, deletes from the space before the first
                // xmlns through the quote before the root's first "> and leaves <Root>.
                int chop = theXmlString.IndexOf('>');
                strXml.Remove(0, chop + 3);
                int start = chop + 3;
                int end = theXmlString.IndexOf("\">");
                chop = theXmlString.IndexOf("xmlns");
                strXml.Remove(chop - start - 1, end - chop + 2);
                // With the CRLFs gone, child indentation remains as one or two spaces between
                // tags, which the next two replacements remove.
                strXml.Replace(">\r\n", ">");
                strXml.Replace("> <", "><");
                strXml.Replace(">  <", "><");

                strXml.Append("\r\n");

                return strXml.ToString();
            }
            catch (Exception ex)
            {
                throw new Exception("将对象转为xml文本时遇到错误：" + ex.Message);
            }

            // 备注：字符串之间连接频繁使用"+"操作符将占用大量内存，采用StringBuilder的Append方法每次在原来的基础上追加内容，
            // 这样系统都在这个固定对象上操作，而不会产生新的对象
        }
        /// <summary>
        /// 将按XML序列化后的字符串转换成相应的对象
        /// </summary>
        /// <param name="xmlString">序列化后的XML字符串</param>
        /// <param name="type">被序列化的对象类型</param>
        /// <returns>被序列化的对象</returns>
        public static Object DeserializerXml(string xmlString, Type type)
        {
            if (string.IsNullOrEmpty(xmlString))
            {
                throw new Exception("将xml文本转为对象时遇到错误：输入字符串为空");
            }

            // The string is parsed as an element fragment with no resolver, so no external
            // entities or DTDs are fetched; MoveToContent then skips ahead to the first element.
            XmlTextReader xmlReader = new XmlTextReader(xmlString, XmlNodeType.Element, null);
            xmlReader.XmlResolver = null;
            xmlReader.MoveToContent(); //跳过非相应节点

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(type);
                Object toxmlOB = xmlSerializer.Deserialize(xmlReader);
                xmlReader.Close();

                return toxmlOB;
            }
            catch (Exception ex)
            {
                throw new Exception("将xml文本转为对象时遇到错误：" + ex.Message);
            }
        }
        /// <summary>
        /// The bytes are decoded with Encoding.Default before parsing, so they must be in the
        /// platform's default encoding.
        /// </summary>
        public static Object DeserializerXml(byte[] xmlString, Type type)
        {
            return DeserializerXml(Encoding.Default.GetString(xmlString), type);
        }
    }
}
