using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web.UI.WebControls;
using System.Xml;
using MelveTec.Utility;

namespace MelveTec.ServiceProtocol.HttpService
{
    /// <summary>
    /// What an HTTP handler answers: whether the request succeeded, and its data (a message, a
    /// number or a table).
    /// </summary>
    public class ODataPacket
    {
        public ODataPacket(bool success, object data)
        {
            Success = success;
            Data = data;
        }

        public bool Success { get; private set; }
        public object Data { get; private set; }
    }

    /// <summary>Writes packets as XML: &lt;ODataPacket Success="true|false"&gt; with the data inside.</summary>
    public class FormatPacket
    {
        public static string PacketToXml(ODataPacket packet)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("ODataPacket");
            root.SetAttribute("Success", packet.Success ? "true" : "false");
            doc.AppendChild(root);
            XmlElement data = doc.CreateElement("Data");
            root.AppendChild(data);
            DataTable table = packet.Data as DataTable;
            if (table != null)
            {
                DataTable copy = table.Copy();
                if (string.IsNullOrEmpty(copy.TableName)) copy.TableName = "Row";
                DataSet ds = new DataSet("Rows");
                ds.Tables.Add(copy);
                XmlDocument rows = new XmlDocument();
                rows.LoadXml(ds.GetXml());
                data.AppendChild(doc.ImportNode(rows.DocumentElement, true));
            }
            else if (packet.Data != null)
            {
                data.InnerText = Convert.ToString(packet.Data, CultureInfo.InvariantCulture);
            }
            return doc.OuterXml;
        }
    }
}

namespace MelveTec.ServiceProtocol.DataType
{
    /// <summary>One named value of a KeyValuePairCollection.</summary>
    [Serializable]
    public class KeyValueItem
    {
        public KeyValueItem() { }
        public KeyValueItem(string key, object value) { Key = key; Value = value; }
        public string Key { get; set; }
        public object Value { get; set; }
    }

    /// <summary>Named values that a web method returns (serialisable for SOAP, unlike a Hashtable).</summary>
    [Serializable]
    public class KeyValuePairCollection : List<KeyValueItem>
    {
        public void Add(string key, object value)
        {
            Add(new KeyValueItem(key, value));
        }
    }

    /// <summary>Turns the workflow's query results into the XML the web methods return.</summary>
    public class DataConvert
    {
        public static string HashtableToXml(Hashtable table)
        {
            return XmlHelper.ConvertHashtableToXml(table).OuterXml;
        }

        public static string TreeNodeToXml(TreeNode node)
        {
            TreeView tree = new TreeView();
            tree.Nodes.Add(node);
            return XmlHelper.ConvertTreeViewToXml(tree).OuterXml;
        }
    }
}
