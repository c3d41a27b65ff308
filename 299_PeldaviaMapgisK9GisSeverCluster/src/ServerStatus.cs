/*
 * Parses a server's XML status reply into its time text and an array of InfoItem readings. The
 * byte overload decodes with Encoding.Default and hands the text to the string overload. That
 * overload returns null on any exception or an empty document, and otherwise fills one InfoItem
 * per InfoItem element under the root.
 */
using System.Text;
using System.Xml;

namespace Peldavia.MapgisK9.GisSever.Cluster
{
    public class ServerStatus
    {
        public string time;
        public InfoItem[] InfoItems;

        /// <summary>
        /// Text of the index-th element with this tag anywhere in the document, or "" when there is
        /// none.
        /// </summary>
        private static string GetNodeValue(XmlDocument doc, string name, int index)
        {
            XmlNodeList nodes = doc.GetElementsByTagName(name);
            if (nodes == null)
            {
                return "";
            }
            XmlNode node = nodes[index];
            if (node == null)
            {
                return "";
            }
            return node.InnerText;
        }
        /// <summary>
        /// Searches all descendants, not just direct children; the indexer returns null rather than
        /// throwing when nothing matches, which gives "".
        /// </summary>
        private static string GetChildValue(XmlElement parent, string name)
        {
            XmlNode node = parent.GetElementsByTagName(name)[0];
            return node == null ? "" : node.InnerText;
        }
        public static ServerStatus DeserializerXml(byte[] xmlString)
        {
            return ServerStatus.DeserializerXml(System.Text.Encoding.Default.GetString(xmlString));
        }
        public static ServerStatus DeserializerXml(string xmlString)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                // No external resources, such as DTDs, are fetched while loading.
                doc.XmlResolver = null;
                doc.LoadXml(xmlString);
                XmlElement rootElement = doc.DocumentElement;
                if (rootElement == null)
                {
                    return null;
                }
                XmlNodeList nodesTime = rootElement.GetElementsByTagName("time");
                if (nodesTime == null)
                {
                    return null;
                }
                ServerStatus subInfo = new ServerStatus();
                XmlElement timeEle = (XmlElement)nodesTime[0];
                // Taken from the first time element in the whole document.
                subInfo.time = GetNodeValue(doc, "time", 0);
                XmlNodeList nodesInfo = rootElement.GetElementsByTagName("InfoItem");
                if (nodesInfo == null)
                {
                    return null;
                }
                int nodeCount = nodesInfo.Count;
                // With no InfoItem elements, the result is returned with InfoItems still null.
                if (nodeCount < 1)
                {
                    return subInfo;
                }
                subInfo.InfoItems = new InfoItem[nodeCount];
                for (int i = 0; i < nodeCount; i++)
                {
                    subInfo.InfoItems[i] = new InfoItem();
                    XmlElement itemEle = (XmlElement)nodesInfo[i];
                    subInfo.InfoItems[i].name = GetChildValue(itemEle, "name");
                    subInfo.InfoItems[i].brief = GetChildValue(itemEle, "brief");
                    subInfo.InfoItems[i].value = GetChildValue(itemEle, "value");
                    subInfo.InfoItems[i].unit = GetChildValue(itemEle, "unit");
                }
                return subInfo;
            }
            catch
            {
            }
            // Reached only when parsing threw, so malformed XML yields null instead of an
            // exception.
            return null;
        }
	}
}
