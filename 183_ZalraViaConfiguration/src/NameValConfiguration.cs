/*
 * Holds an ordered list of name/value configuration entries and converts it between XML, DataTable
 * and file form. Load takes only the item children of the document root and reads name, value,
 * default and remark from their child elements. SerialToXmlDocument writes each entry back as an
 * item element under a new configuration root, in list order, and SaveToXml saves that document.
 * Names are stored as element text, so they need not be valid XML names, and repeated names are
 * kept as separate entries.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

namespace ZalraVia.Configuration
{
    /// <summary>
    /// 名称-参数值配置
    /// item节点包含以下4个子节点:name,value,default,remark;
    /// 例如:
    /// <item>
    ///    <name>dbConn</name>
    ///    <value>server=(local);database=demo;uid=sa;pwd=******</value>
    ///    <default></default>
    ///    <remark>数据库连接字符串</remark>
    /// </item>
    /// </summary>
    public class NameValConfiguration:List<NameValueItem>
    {      
        
        public NameValConfiguration()
        {
        }

        #region API
        /// <summary>
        /// 将配置存入DataTable，以便显示
        /// </summary>
        /// <returns></returns>
        public DataTable ConvertToDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("name");
            table.Columns.Add("value");
            table.Columns.Add("default");
            table.Columns.Add("remark");

            // Rows follow list order, so the table shows entries as they were loaded or added.
            for (int i = 0; i < this.Count; i++)
            {
                NameValueItem item = this[i] as NameValueItem;
                table.Rows.Add(item.Name, item.Value, item.Default, item.Remark);
            }

            return table;
        }

         
        /// <summary>
        /// 序列化XML文件
        /// </summary>
        /// <param name="path"></param>
        public void SaveToXml(string path) 
        {
            XmlDocument xDoc = SerialToXmlDocument();

            // The read-only flag is cleared so Save can overwrite the file; Normal replaces all of
            // the file's other attributes too.
            if (System.IO.File.Exists(path) && (System.IO.File.GetAttributes(path) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
            {
                System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
            }
            xDoc.Save(path);
        }

        /// <summary>
        /// 序列化为XML文档
        /// </summary>
        public XmlDocument SerialToXmlDocument()
        {
            XmlDocument xDoc = new XmlDocument();

            XmlDeclaration xDl = xDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            xDoc.AppendChild(xDl);

            // The root is always configuration, regardless of the root name of any loaded
            // document.
            XmlElement xRoot = xDoc.CreateElement("configuration");
            xDoc.AppendChild(xRoot);

            for (int i = 0; i < this.Count; i++)
            {
                // A null entry in the list makes CreateXmlItem throw ArgumentNullException, which
                // stops serialization.
                XmlNode xItem = CreateXmlItem(xDoc, this[i]);
                xRoot.AppendChild(xItem);
            }

            return xDoc;
        }
        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="configurationPath"></param>
        public NameValConfiguration Load(string configurationPath)
        {
            if (string.IsNullOrEmpty(configurationPath))
                throw new ArgumentNullException("configurationPath");

            // The path is checked and loaded as given, relative to the current directory when it
            // is not rooted.
            if (!System.IO.File.Exists(configurationPath))
                throw new System.IO.FileNotFoundException(configurationPath);

            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(configurationPath);

            return Load(xDoc);
        }

        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="xDoc"></param>
        public NameValConfiguration Load(XmlDocument xDoc)
        {
            if (xDoc == null)
                throw new ArgumentNullException();

            XmlElement xRoot = xDoc.DocumentElement;
            // Only direct children named item are read, and any other element under the root is
            // ignored. Load appends to whatever the list already holds.
            XmlNodeList itemSet = xRoot.SelectNodes("item");

            if (itemSet != null && itemSet.Count > 0)
            {
                foreach (XmlNode nd in itemSet)
                {
                    NameValueItem item = LoadItem(nd);
                    if (item != null)
                        this.Add(item);
                }
            }

            return this;
        }
        #endregion

        #region private Methods
        /// <summary>
        /// 读取item节点
        /// </summary>
        /// <param name="NodeItem"></param>
        /// <returns></returns>
        private NameValueItem LoadItem(XmlNode NodeItem)
        {
            if (NodeItem == null)
                throw new ArgumentNullException();

            // Every field starts empty, so a missing child yields an empty string rather than
            // null. For example, <item><name>dbConn</name></item> gives name dbConn with an empty
            // value, default and remark.
            string name = "";
            string value = "";
            string defaultValue = "";
            string remark = "";

            
            XmlNode nameNode = NodeItem.SelectSingleNode("name");
            XmlNode valueNode = NodeItem.SelectSingleNode("value");
            XmlNode defaultNode = NodeItem.SelectSingleNode("default");
            XmlNode remarkNode = NodeItem.SelectSingleNode("remark");

            if(nameNode!=null)
                name = nameNode.InnerText;
            if(valueNode!=null)
                value = valueNode.InnerText;
            if(defaultNode!=null)
                defaultValue = defaultNode.InnerText;
            if(remarkNode!=null)
                remark = remarkNode.InnerText;

            return new NameValueItem(name, value, defaultValue, remark);
        }

        /// <summary>
        /// 创建item节点
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="Item"></param>
        /// <returns></returns>
        private XmlElement CreateXmlItem(XmlDocument xDoc, NameValueItem Item)
        {
            if (Item == null)
                throw new ArgumentNullException();

            // Element names are fixed, so names and values can hold any text; it is escaped as
            // element content when the document is written.
            XmlElement xEle = xDoc.CreateElement("item");

            XmlElement xName = xDoc.CreateElement("name");
            xName.InnerText = Item.Name;
            xEle.AppendChild(xName);

            XmlElement xValue = xDoc.CreateElement("value");
            xValue.InnerText = Item.Value;
            xEle.AppendChild(xValue);

            // An empty default or remark is left out; Load reads a missing child back as empty, so
            // the entry round-trips.
            if (!string.IsNullOrEmpty(Item.Default))
            {
                XmlElement xDefault = xDoc.CreateElement("default");
                xDefault.InnerText = Item.Default;
                xEle.AppendChild(xDefault);
            }

            if (!string.IsNullOrEmpty(Item.Remark))
            {
                XmlElement xRemark = xDoc.CreateElement("remark");
                xRemark.InnerText = Item.Remark;
                xEle.AppendChild(xRemark);
            }

            return xEle;
        }
        #endregion

    }
}
