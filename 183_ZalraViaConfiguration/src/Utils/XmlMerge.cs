/*
 * Merges one XML document into a copy of another, driven by markup in the second document.
 * MergeXmlDocument clones the base and walks the appender's elements with MergeXmlNode. Each
 * appender element is paired with its base counterpart through an absolute XPath that GetXPath
 * builds from element names and id attributes. Unmatched elements are imported and appended.
 * Matched ones are merged recursively unless a verb asks to add a sibling or append children.
 * Remove elements delete base children through RemoveElement.
 */
using System;
using System.Xml;

namespace ZalraVia.Configuration.Utils
{
    /// <summary>
    /// Xml文档合并工具
    /// 用于将若干个文件中节点进行合并
    /// </summary>
    public class XmlMerge
    {
        /// <summary>
        /// 把xmlDocAppender中的节点合并至xmlDocBase
        /// </summary>
        /// <param name="xmlDocBase"></param>
        /// <param name="xmlDocAppender"></param>
        /// <returns></returns>
        public static XmlDocument MergeXmlDocument(XmlDocument xmlDocBase, XmlDocument xmlDocAppender)
        {
            // When either side is null, the other document itself is returned, not a copy.
            if (xmlDocBase == null) return xmlDocAppender;
            if (xmlDocAppender == null) return xmlDocBase;
            //xmlDocBase复本
            XmlDocument xResult = xmlDocBase.CloneNode(true) as XmlDocument;

            MergeXmlNode(xResult, xmlDocAppender.DocumentElement);
            return xResult;
        }

        #region Private Methods

        /// <summary>
        /// 把elp的子节点合并至xmlDocBase
        /// </summary>
        /// <param name="xmlDocBase"></param>
        /// <param name="elp"></param>
        private static void MergeXmlNode(XmlDocument xmlDocBase, XmlElement elp)
        {
            foreach (XmlNode cn in elp.ChildNodes)
            {
                XmlElement el = cn as XmlElement;
                if (el == null) continue;

                //如果是需要移除的节点
                if (el.Name == "remove")
                {
                    if (el.Attributes.Count == 0)
                        continue;

                    // Only the first attribute of a remove element counts, and a remove element
                    // with no attributes is skipped. The remove element's parent in the appender
                    // picks the base element whose children are deleted.
                    XmlAttribute attr = el.Attributes[0] as XmlAttribute;
                    
                    XmlElement pE = SelectTheElement(xmlDocBase, el.ParentNode as XmlElement);
                    RemoveElement(pE, attr);
                }
                else
                {
                    bool isAdd = false;//添加
                    bool isAppendChild = false;//追加子节点
                    // With no match in the base, the element is added whatever its verb.
                    XmlElement el_b = SelectTheElement(xmlDocBase, el);
                    if (el_b == null)
                        isAdd = true;
                    else
                    {
                        XmlAttribute attr = el.Attributes["verb"] as XmlAttribute;

                        string verb = "";
                        if (attr != null && !string.IsNullOrEmpty(attr.Value))
                            verb = attr.Value.Trim();

                        // Verbs are trimmed and compared case-insensitively. Any other verb, or
                        // none, falls through to a recursive merge of the children.
                        if (string.Compare("add", verb, true) == 0)
                        {
                            isAdd = true;
                        }
                        if (string.Compare("addChildren", verb, true) == 0)
                        {
                            isAppendChild = true;
                        }                      
                    }

                    if (isAdd)
                    {
                        // The new element goes under the base counterpart of the appender parent.
                        // Top-level elements therefore merge only when both roots share a name and
                        // id; otherwise this throws.
                        XmlElement top = SelectTheElement(xmlDocBase, elp);
                        if (top == null)
                            throw new Exception("节点["+elp.OuterXml+"]无法在xmlDocBase中找到父节点");
                        XmlNode cn_n = xmlDocBase.ImportNode(el, true);
                        // The verb attribute is stripped from the imported element itself, not
                        // from its descendants.
                        cn_n.Attributes.RemoveNamedItem("verb");
                        top.AppendChild(cn_n);
                    }else
                    {
                        if (isAppendChild && el.HasChildNodes)
                        {
                            foreach(XmlNode nd in el.ChildNodes)
                            {                              
                                // Every child node, including text and comments, is copied as is;
                                // nothing is matched or replaced.
                                el_b.AppendChild(xmlDocBase.ImportNode(nd, true));
                            }
                        }else
                            MergeXmlNode(xmlDocBase, el);
                    }

                }
            }
        }

        /// <summary>
        /// 删除Element
        /// </summary>
        /// <param name="BaseParentEle"></param>
        /// <param name="xAttr"></param>
        private static void RemoveElement(XmlElement BaseParentEle, XmlAttribute xAttr)
        {
            string name = xAttr.Name.Trim();
            string value = xAttr.Value.Trim();

            if (string.IsNullOrEmpty(value))
                return;

            string xPath = "";

            // Examples: nodeName="option" removes every child named option, id="*" removes every
            // child element, and name="db" removes children whose name attribute equals db.
            if (string.Compare(name, "nodeName", true) == 0)
                xPath = value;
            else if (string.Compare(name, "id", true) == 0 && value=="*")
                xPath = "*";
            else
                xPath = string.Format("*[@{0}='{1}']", name, value);

            XmlNodeList nlist = BaseParentEle.SelectNodes(xPath);

            if (nlist != null && nlist.Count > 0)
            {
                foreach (XmlNode nd in nlist)
                {
                    BaseParentEle.RemoveChild(nd);
                }
            }
        }

        /// <summary>
        /// 获取el在xmlDocBase中对应的节点
        /// </summary>
        /// <param name="xmlDocBase"></param>
        /// <param name="el"></param>
        /// <returns></returns>
        private static XmlElement SelectTheElement(XmlDocument xmlDocBase, XmlElement el)
        {
            if(el==null) return null;
            if (el.OwnerDocument == xmlDocBase)
                return el;

            string xpath = GetXPath(el);

            // The path is absolute, so it resolves from the document root whatever the context
            // node is. An element without an id matches the first same-named element at that
            // position in the base.
            XmlNode nd = xmlDocBase.DocumentElement.SelectSingleNode(xpath);

            return nd as XmlElement;
        }

        /// <summary>
        /// 获取XPath
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private static string GetXPath(XmlElement node)
        {
            string str = "";
            XmlElement el = node;
            while (el != null)
            {
                string id = el.GetAttribute("id");
                if (string.IsNullOrEmpty(id))
                {
                    // The path is built from the element up to the root. For example, option
                    // inside <module id="a"> inside configuration gives
                    // /configuration/module[@id='a']/option.
                    str = "/" + el.Name + str;
                }
                else
                {
                    str = "/" + el.Name + "[@id='" + id + "']" + str;
                }

                el = el.ParentNode as XmlElement;
            }
            return str;
        }

        #endregion
    }
}
