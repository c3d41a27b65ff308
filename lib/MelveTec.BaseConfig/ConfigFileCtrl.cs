using System;
using System.Xml;
using MelveTec.DBBase;

namespace MelveTec.BaseConfig
{
    /// <summary>Reads and changes keyed elements (e.g. appSettings/add) of a configuration file.</summary>
    public class ConfigFileCtrl : BaseConfigFileCtrl
    {
        public ConfigFileCtrl(string path) : base(path) { }

        /// <summary>The valueAttribute of the element whose keyAttribute is key, or null.</summary>
        public new string GetAttibuteFormXml(string[] nodeNames, string keyAttribute, string key, string valueAttribute)
        {
            return base.GetAttibuteFormXml(nodeNames, keyAttribute, valueAttribute, key);
        }

        /// <summary>Sets valueAttribute of the element whose keyAttribute is key, adding the element (and its parents) when missing.</summary>
        public void SetAttibuteToXml(string[] nodeNames, string keyAttribute, string key, string valueAttribute, string value)
        {
            XmlElement e = FindElement(nodeNames, keyAttribute, key);
            if (e == null)
            {
                XmlNode parent = m_doc.DocumentElement;
                for (int i = 0; i < nodeNames.Length - 1; i++)
                {
                    XmlNode next = Child(parent, nodeNames[i]);
                    if (next == null) next = parent.AppendChild(m_doc.CreateElement(nodeNames[i]));
                    parent = next;
                }
                e = (XmlElement)parent.AppendChild(m_doc.CreateElement(nodeNames[nodeNames.Length - 1]));
                e.SetAttribute(keyAttribute, key);
            }
            e.SetAttribute(valueAttribute, value);
        }

        public void DeleteNodeFormXml(string[] nodeNames, string keyAttribute, string key)
        {
            XmlElement e = FindElement(nodeNames, keyAttribute, key);
            if (e != null) e.ParentNode.RemoveChild(e);
        }

        public void Save()
        {
            m_doc.Save(m_path);
        }
    }
}
