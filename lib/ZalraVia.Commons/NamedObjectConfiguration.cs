/*
 * Reads an XML object configuration and returns one item for each direct child element of the root
 * that has a non-empty name attribute, in document order.
 */
using System.Collections.Generic;
using System.Xml;

namespace ZalraVia.Commons.NamedObject.Configuration
{
    /// <summary>One named object of an object configuration file.</summary>
    public class NamedObjectItemConfiguration
    {
        public NamedObjectItemConfiguration(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    /// <summary>Reads the object configuration: every element under the root with a "name" attribute.</summary>
    public class NamedObjectConfigurationLoader
    {
        public static List<NamedObjectItemConfiguration> Load(string filePath)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(filePath);
            return Load(doc);
        }

        public static List<NamedObjectItemConfiguration> Load(XmlDocument xDoc)
        {
            List<NamedObjectItemConfiguration> list = new List<NamedObjectItemConfiguration>();
            // A null document, or one without a root, yields an empty list rather than an error.
            if (xDoc == null || xDoc.DocumentElement == null) return list;
            // "*" selects only the root's direct child elements; deeper elements, text and
            // comments are not read.
            foreach (XmlNode node in xDoc.DocumentElement.SelectNodes("*"))
            {
                XmlAttribute name = node.Attributes["name"];
                // Elements without a name, or with an empty one, are skipped; repeated names each
                // give their own item.
                if (name != null && name.Value.Length > 0)
                    list.Add(new NamedObjectItemConfiguration(name.Value));
            }
            return list;
        }
    }
}
