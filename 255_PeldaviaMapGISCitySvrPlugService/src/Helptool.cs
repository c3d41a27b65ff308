/*
 * Holds helpers for checking XML and writing files. IsXmlValidate validates an XML file against an
 * XSD schema. Its callback, settings_ValidationEventHandler, records failures in instance fields
 * that IsXmlValidate resets first and returns afterwards, so ValidateMessage reflects only the
 * latest call on this instance. The testxml methods report whether an element has a named
 * descendant or a node list has at least one entry. CreateFile writes a byte array to disk and
 * reports any failure as false.
 */
using System;
using System.Linq;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace Peldavia.MapGISCitySvr.Plug.ServiceManage
{
    /// <summary>
    /// 帮助方法集合类
    /// </summary>
    public class Helptool
    {
        #region 验证Xml文件格式是否正确
        /// <summary>
        /// True until the callback reports a schema problem, and reset to true at the start of each
        /// IsXmlValidate call.
        /// </summary>
        private bool Validate; // 默认为ValidateMessage有值，false，没有值 true...
        /// <summary>
        /// Keeps only the message of the last validation event; earlier messages from the same run
        /// are overwritten.
        /// </summary>
        public string ValidateMessage;     // 准备验证xml文件格式的返回信息

        /// <summary>
        /// 验证Xml文件格式是否正确
        /// </summary>
        /// <param name="strXmlName">需要验证的xml文件路径</param>
        /// <param name="strXsdName">验证文件的文件全路径</param>
        /// <returns></returns>
        public bool IsXmlValidate(string strXmlName, string strXsdName)
        {
            // Null or empty paths throw instead of returning false.
            if (string.IsNullOrEmpty(strXmlName) || string.IsNullOrEmpty(strXsdName))
                throw new Exception("IsXmlValidate入口参数错误");

            Validate = true;
            ValidateMessage = "";
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ValidationType = ValidationType.Schema;
            // Passing null as the namespace takes the target namespace from the schema file
            // itself.
            settings.Schemas.Add(null, strXsdName);
            settings.ValidationEventHandler += settings_ValidationEventHandler;
            // With a handler attached, schema errors go to the callback instead of being thrown. A
            // file that is not well-formed XML still throws XmlException from Read.
            XmlReader reader = XmlReader.Create(strXmlName, settings);
            // The loop body is empty because reading every node is what drives validation.
            while (reader.Read())
            {

            }

            reader.Close();
            return Validate;
        }

        /// <summary>
        /// 验证xml文件格式 回调函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            Validate = false;
            ValidateMessage = e.Message;
        }
        #endregion

        #region 测试xml文件的格式
        /// <summary>
        /// 测试xml文件的格式
        /// </summary>
        /// <param name="xmlelement">xml元素</param>
        /// <param name="node">元素内部节点名称</param>
        /// <param name="tileName">自定义节点名</param>
        /// <returns></returns>
        public bool testxmlelement(XmlElement xmlelement, string node, string tileName)
        {
            // GetElementsByTagName searches all descendants, not only direct children, so any
            // nested element with that name counts.
            if ((xmlelement.GetElementsByTagName(node) == null || xmlelement.GetElementsByTagName(node).Count < 1))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 验证xml文件的格式
        /// </summary>
        /// <param name="xmlnodelist">xml节点</param>
        /// <param name="node">节点名</param>
        /// <param name="tileName">自定义节点名</param>
        /// <returns></returns>
        public bool testxmlnodelist(XmlNodeList xmlnodelist, string node, string tileName)
        {
            // True when the list has at least one node; null or empty gives false.
            if (xmlnodelist == null || xmlnodelist.Count < 1)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region FileStream读写
        /// <summary>
        /// 创建文本文件
        /// </summary>
        /// <param name="fname">文本文件名</param>
        /// <param name="recdData">将要写入的数据</param>
        /// <returns></returns>
        public bool CreateFile(string fname, byte[] recdData)
        {
            try
            {
                // FileMode.Create overwrites an existing file, and FileShare.ReadWrite lets other
                // handles read or write it meanwhile.
                FileStream fs = new FileStream(fname, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(recdData, 0, recdData.Length);
                writer.Close();
                fs.Close();
                return true;
            }
            catch
            {
                // Any exception, including a null recdData, returns false. With null data, the
                // file has already been created empty by the time the exception is thrown.
                return false;
            }
        }
        #endregion

    }
}
