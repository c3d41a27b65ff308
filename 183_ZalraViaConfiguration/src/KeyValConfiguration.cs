/*
 * Holds key/value configuration entries in a dictionary keyed by element name, and converts them
 * between XML, DataTable and file form. Load reads every child element of the document root as one
 * item, taking its value, default and remark from child elements of those names.
 * SerialToXmlDocument writes the entries back under a new configuration root, and SaveToXml saves
 * that document to disk. Both Load overloads add to the existing contents and return this, so a
 * new instance can be filled in one expression.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Data;

namespace ZalraVia.Configuration
{

    /// <summary>
    /// 键值配置
    /// XML格式：根节点+若干个KeyValue节点，所有单独的节点都被看作KeyValue节点
    /// </summary>
    public class KeyValConfiguration : Commons.Container.DictionaryIgnoreCase<string,KeyValueItem>
    {
        public KeyValConfiguration()
        {

        }

        /// <summary>
        /// 返回所有的Keys
        /// </summary>
        public new List<string> Keys
        {
            get
            {
                // A copy of the base keys, so callers can change the dictionary while walking the
                // returned list.
                List<string> KeyLst = new List<string>();
                foreach(string k in base.Keys)
                    KeyLst.Add(k);
                return KeyLst;
            }
        }
       
        #region API
        /// <summary>
        /// 将配置存入DataTable，以便显示
        /// </summary>
        /// <returns></returns>
        public DataTable ConvertToDataTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("key");
            table.Columns.Add("value");
            table.Columns.Add("default");
            table.Columns.Add("remark");

            List<string> keys = this.Keys;
            foreach (string k in keys)
            {
                KeyValueItem item = this[k];
                // One row per key, in the order Keys returns them; all four columns hold strings.
                table.Rows.Add(item.Key, item.Value, item.Default, item.Remark);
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

            // Clearing the read-only flag lets Save overwrite the file; setting Normal replaces
            // every other attribute the file had as well.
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

            // The root is always named configuration, whatever the root of a loaded document was
            // called.
            XmlElement xRoot = xDoc.CreateElement("configuration");
            xDoc.AppendChild(xRoot);

            List<string> keys = this.Keys;
            foreach (string k in keys)
            {
                XmlNode xItem = CreateXmlItem(xDoc, this[k]);
                xRoot.AppendChild(xItem);
            }

            return xDoc;
        }
        /// <summary>
        /// 读取配置
        /// </summary>
        /// <param name="configurationPath"></param>
        public KeyValConfiguration Load(string configurationPath)
        {
            if (string.IsNullOrEmpty(configurationPath))
                throw new ArgumentNullException("configurationPath");

            // The path is used as given, so a relative path resolves against the current directory
            // rather than through IConfigFileLoader.GetAbsolutePath.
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
        public KeyValConfiguration Load(XmlDocument xDoc)
        {
            if (xDoc == null)
                throw new ArgumentNullException();

            XmlElement xRoot = xDoc.DocumentElement;
            // "*" selects element children only, so text and comments directly under the root are
            // skipped.
            XmlNodeList wholeSet = xRoot.SelectNodes("*");

            if (wholeSet != null && wholeSet.Count > 0)
            {
                foreach (XmlNode nd in wholeSet)
                {
                    KeyValueItem item = LoadItem(nd);
                    // A repeated element name reaches Add a second time; what happens then depends
                    // on the base dictionary.
                    if (item != null)
                        this.Add(item.Key, item);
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
        private KeyValueItem LoadItem(XmlNode NodeItem)
        {
            if (NodeItem == null)
                throw new ArgumentNullException();

            // The element's own name is the key: for example,
            // <Timeout><value>30</value><default>10</default></Timeout> gives key Timeout, value
            // 30, default 10 and an empty remark.
            string key = NodeItem.Name;
            string value = "";
            string defaultValue = "";
            string remark = "";


            // SelectSingleNode takes the first matching child, and a missing child leaves its
            // field as the empty string.
            XmlNode valueNode = NodeItem.SelectSingleNode("value");
            XmlNode defaultNode = NodeItem.SelectSingleNode("default");
            XmlNode remarkNode = NodeItem.SelectSingleNode("remark");

            if (valueNode != null)
                value = valueNode.InnerText;
            if (defaultNode != null)
                defaultValue = defaultNode.InnerText;
            if (remarkNode != null)
                remark = remarkNode.InnerText;

            return new KeyValueItem(key, value, defaultValue, remark);
        }

        /// <summary>
        /// 创建item节点
        /// </summary>
        /// <param name="xDoc"></param>
        /// <param name="Item"></param>
        /// <returns></returns>
        private XmlElement CreateXmlItem(XmlDocument xDoc, KeyValueItem Item)
        {
            if (Item == null)
                throw new ArgumentNullException();

            // The key becomes the element name, so it must be a valid XML name or CreateElement
            // throws XmlException.
            XmlElement xEle = xDoc.CreateElement(Item.Key);

            XmlElement xValue = xDoc.CreateElement("value");
            xValue.InnerText = Item.Value;
            xEle.AppendChild(xValue);

            // An empty default or remark is left out. On reload a missing child reads back as
            // empty, so the item round-trips unchanged.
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
