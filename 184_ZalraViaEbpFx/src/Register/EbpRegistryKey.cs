/*
 * Wraps one element of the registry document, exposing its child elements as sub-keys and its
 * attributes as named string values. Paths are normalized by FormatXpath and then evaluated as
 * XPath relative to the wrapped element. Every mutating call ends with Save on the owning
 * EbpRegistry, which rewrites the whole file. The mutating calls are creating sub-keys, setting or
 * deleting values, and deleting sub-keys.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZalraVia.EbpFx.Register
{
    /// <summary>
    /// 系统注册表根节点类,每个EbpRegistryKey对象都应该包装一个根节点.
    /// </summary>
    public class EbpRegistryKey
    {
        /// <summary>
        /// 根节点
        /// </summary>
        private XmlElement m_Element;
        /// <summary>
        /// 包含的EbpRegistry
        /// </summary>
        private EbpRegistry m_EbpRegistry;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="el">包装的节点</param>
        /// <param name="ebpRegistry">EbpRegistry对象</param>
        internal EbpRegistryKey(XmlElement el, EbpRegistry ebpRegistry)
        {
            m_Element = el;
            // The registry reference is handed to every sub-key, so their changes are saved to the
            // same file.
            m_EbpRegistry = ebpRegistry;

        }

        /// <summary>
        /// 返回该根节点之下相对穿指定的节点
        /// </summary>
        /// <param name="xpath">相对路径</param>
        /// <returns>如果找到返回相应的EbpRegistryKey对象，否则返回null</returns>
        public EbpRegistryKey OpenSubKey(string xpath)
        {
            // The normalized string is evaluated directly as an XPath, and only the first matching
            // element is returned.
            xpath = FormatXpath(xpath);

            XmlElement key = m_Element.SelectSingleNode(xpath) as XmlElement;

            return key == null ? null : new EbpRegistryKey(key, m_EbpRegistry);

        }

        /// <summary>
        /// 在该根节点下，相对路径指定的地方创建节点，如果不存在，则创建该根节点下的目标节点
        /// 返回该节点
        /// </summary>
        /// <param name="xpath">相对路径</param>
        /// <returns>相应的EbpRegistryKey对象</returns>
        public EbpRegistryKey CreateSubKey(string xpath)
        {
            xpath = FormatXpath(xpath);

            // Splits off the first segment and keeps the rest, including its leading slash, for
            // the recursive call. Example: "a\b/c" normalizes to "a/b/c", giving tempName "a" and
            // tempPath "/b/c". The recursion normalizes that to "b/c", and this repeats until the
            // key for "c" is returned.
            int n = xpath.IndexOf("/");
            string tempName = xpath, tempPath = "";
            if (n > 0)
            {
                tempName = xpath.Substring(0, n);
                tempPath = xpath.Substring(n, xpath.Length - tempName.Length);
            }

            // An existing child with this name is reused, so calling CreateSubKey twice with the
            // same path adds nothing new.
            EbpRegistryKey tempKey = this.OpenSubKey(tempName);

            if (tempKey == null)
            {
                XmlElement newNode = m_Element.OwnerDocument.CreateElement(tempName);
                m_Element.AppendChild(newNode);
                tempKey = new EbpRegistryKey(newNode, m_EbpRegistry);
            }

            // Saves at every level of the recursion, even when the node already existed.
            m_EbpRegistry.Save();

            if (string.IsNullOrEmpty(tempPath))
                return tempKey;
            else
                return tempKey.CreateSubKey(tempPath);
        }

        /// <summary>
        /// 删除在根节点下相对路径对应的节点
        /// </summary>
        /// <param name="xpath">相对路径</param>
        public void DeleteSubKey(string xpath)
        {
            // Only the first element matched by the path is removed; a path that matches nothing
            // is ignored.
            EbpRegistryKey key = this.OpenSubKey(xpath);

            if (key != null)
            {
                key.DeleteSelf();
            }
        }

        /// <summary>
        /// 获取该节点的子节点名
        /// </summary>
        public List<string> SubKeyNames
        {
            get
            {
                List<string> names = new List<string>();
                // Lists the names of child elements.
                foreach (XmlNode xn in this.m_Element.ChildNodes)
                {
                    // Text and comment nodes are skipped, and sibling elements sharing a name each
                    // appear in the list.
                    if (xn is XmlElement)
                        names.Add(xn.Name);
                }
                return names;
            }
        }


        /// <summary>
        /// 重载[],截获该节点属性的访问
        /// </summary>
        /// <param name="name">属性名</param>
        /// <returns>属性值</returns>
        public string this[string name]
        {
            get
            {
                XmlAttribute xa = m_Element.GetAttributeNode(name);
                // A missing attribute reads as an empty string, never null, so an absent value and
                // an empty one cannot be told apart.
                if (xa != null)
                    return xa.Value;
                else
                    return "";
            }
            set
            {
                // SetAttribute adds or overwrites the attribute, and the whole registry file is
                // rewritten on every assignment.
                m_Element.SetAttribute(name, value);
                m_EbpRegistry.Save();
            }
        }

        /// <summary>
        /// 删除指定名称的属性
        /// </summary>
        /// <param name="name">属性名</param>
        public void DeleteValue(string name)
        {
            // Removing an absent attribute changes nothing, but the file is still saved.
            m_Element.RemoveAttribute(name);
            m_EbpRegistry.Save();
        }

        /// <summary>
        /// 返回该节点下面的属性名列表
        /// </summary>
        public List<string> ValueNames
        {
            get
            {
                List<string> names = new List<string>();
                foreach (XmlAttribute xa in this.m_Element.Attributes)
                {
                    names.Add(xa.Name);
                }
                return names;
            }
        }

        /// <summary>
        /// 格式化相对路径
        /// </summary>
        /// <param name="xpath">相对路径</param>
        /// <returns>格式化后的路径</returns>
        private string FormatXpath(string xpath)
        {
            if (xpath == null)
                return "";

            // Example: "\a\b\" becomes "/a/b/", then "a/b" once the leading and trailing slash are
            // trimmed. A null path and a lone "/" both become the empty string.
            xpath = xpath.Replace("\\", "/");
            xpath = xpath.Replace("//", "/");

            if (xpath == "/")
                return "";

            if (xpath.StartsWith("/"))
            {
                xpath = xpath.Substring(1);
            }

            if (xpath.EndsWith("/"))
            {
                xpath = xpath.Substring(0, xpath.Length - 1);
            }

            return xpath;
        }

        /// <summary>
        /// 删除此节点
        /// </summary>
        private void DeleteSelf()
        {
            // Locks only this element while detaching it from its parent and saving; it is reached
            // only through DeleteSubKey.
            lock (m_Element)
            {
                m_Element.ParentNode.RemoveChild(m_Element);
                m_EbpRegistry.Save();
            }

        }
    }
}
