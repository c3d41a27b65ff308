/*
 * Loads XML files and merges a second document into a copy of a first. The merge walks the
 * appender's elements and finds each one's counterpart in the base by an absolute XPath built from
 * element names and id attributes. Unmatched elements are appended under their matched parent,
 * matched ones marked override="true" are replaced, and any others are merged recursively through
 * their children.
 */
using System;
using System.Xml;

namespace ZalraVia.EbpFx.Utility
{
    /// <summary>
    /// 解析XML的帮助类
    /// </summary>
    public class XmlUtils
    {
        public static XmlDocument LoadXml(string filePath)
        {

            // Null or empty paths throw here, while a missing or malformed file fails inside
            // XmlDocument.Load.
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath can not be empty!");

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(filePath);

            return xmlDoc;
        }

        public static XmlDocument LoadXml(string baseFilePath, string appenderFilePath)
        {
            // Either path may be empty, but not both; when only one is given, that document is
            // returned without merging.
            if (string.IsNullOrEmpty(baseFilePath) && string.IsNullOrEmpty(appenderFilePath)) throw new ArgumentNullException("argument can not be empty!");

            XmlDocument xmlDocBase = null;
            XmlDocument xmlDocAppender = null;

            if (!string.IsNullOrEmpty(baseFilePath))
            {
                xmlDocBase = LoadXml(baseFilePath);
                
            }
            if (!string.IsNullOrEmpty(appenderFilePath))
            {
                xmlDocAppender = LoadXml(appenderFilePath);
            }

            if (xmlDocBase != null && xmlDocAppender != null)
            {
                return mergeXml(xmlDocBase, xmlDocAppender);
            }
            else
            {
                return xmlDocBase == null ? xmlDocAppender : xmlDocBase;
            }
        }

        public static XmlDocument mergeXml(XmlDocument xmlDocBase, XmlDocument xmlDocAppender)
        {
            if (xmlDocBase == null) return xmlDocAppender;
            if (xmlDocAppender == null) return xmlDocBase;

            // The merge works on a deep clone, so neither input document is modified, and appender
            // nodes are copied in with ImportNode.
            XmlDocument xmlDoc=xmlDocBase.CloneNode(true) as XmlDocument;
            //循环获得未添加的节点
            mergeXmlNode(xmlDoc, xmlDocAppender.DocumentElement);

            return xmlDoc;
        }

        /// <summary>
        /// 根据element找到xmlDocBase中对应的element节点
        /// 如果el就属于xmlDocBase，则直接返回el
        /// 否则 根据节点在xmlDocAppender中的路径，在xmlDocBase中查找
        /// 如果都不能找到，则返回null
        /// </summary>
        /// <param name="xmlDocBase"></param>
        /// <param name="el"></param>
        /// <returns></returns>
        private static XmlElement SelectTheElement(XmlDocument xmlDocBase, XmlElement el)
        {
            if (el == null) return null;
            // Elements already in the merged document are returned as they are; appender elements
            // need the path lookup.
            if (el.OwnerDocument == xmlDocBase) return el;//已经属于base

            string path = GetXPath(el);
            // The path starts with a slash, so it is evaluated from the document root even though
            // it is called on DocumentElement, and the first match wins.
            XmlNode tempNode = xmlDocBase.DocumentElement.SelectSingleNode(path);

            return tempNode as XmlElement;
        }

        private static void mergeXmlNode(XmlDocument xmlDocBase, XmlElement elp)
        {
            foreach (var item in elp.ChildNodes)
            {
                XmlElement el = item as XmlElement;
                if (el == null) continue;//非元素节点（如注释）不参与合并

                XmlElement elTemp = SelectTheElement(xmlDocBase, el);
                if (elTemp == null)//未找到对应节点
                {
                    XmlElement parentEl = SelectTheElement(xmlDocBase, elp);
                    if (parentEl == null) throw new Exception("节点[" + elp.OuterXml + "]无法在xmlDocBase中找到父节点");

                    // An unmatched element is copied whole, with all its descendants, under its
                    // parent's counterpart, and its children are not visited further.
                    parentEl.AppendChild(xmlDocBase.ImportNode(el, true));
                }
                else
                {
                    string tagValue = el.GetAttribute("override");

                    // override is compared case-insensitively, so "True" also replaces. The
                    // replacement goes to the end of the parent, which changes sibling order, and
                    // it keeps the override attribute.
                    bool needOverride = string.Compare("true", tagValue, true) == 0;
                    if (needOverride)
                    {
                        //需要覆盖
                        XmlElement parent = (XmlElement)elTemp.ParentNode;
                        parent.RemoveChild(elTemp);
                        parent.AppendChild(xmlDocBase.ImportNode(el, true));
                    }
                    else
                    {
                        // Without override, a matched element keeps its base attributes and text,
                        // and only its child elements are merged.
                        mergeXmlNode(xmlDocBase, el);
                    }
                }
            }
        }
        //获取节点的Xpath路径 "/01/02[@id='a']/03[@id='b']"
        private static string GetXPath(XmlElement node)
        {
            // Builds the path from the element up to the root, prepending each name with an
            // [@id='...'] predicate when id is non-empty; <configuration><events><event id="a">
            // gives /configuration/events/event[@id='a']. Siblings without an id all map to the
            // first base element of the same name.
            string path = "";
            XmlElement tempNode = node;

            while (tempNode != null)
            {
                string id = tempNode.GetAttribute("id");
                if (string.IsNullOrEmpty(id))
                {
                    path = "/" + tempNode.Name + path;
                }
                else
                {
                    path = "/" + tempNode.Name + "[@id='" + id + "']" + path;
                }
                tempNode = tempNode.ParentNode as XmlElement;
            }
            return path;
        }
    }
}
