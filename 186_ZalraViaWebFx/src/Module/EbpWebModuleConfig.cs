/*
 * Reads one module's descriptor XML into plain properties and three string lists; this is usually
 * the merge of module.xml and module.extend.xml made by EbpWebModuleLoader. The constructor
 * records the base path and parses at once. A null document yields a config with only ModulePath
 * set, null strings, DateTime.MinValue for CreateDate, and empty lists. Every element is optional
 * and is looked up as a direct child of the root element.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using ZalraVia.WebFx.App_Prototype;
using ZalraVia.WebFx.Resource;
using ZalraVia.EbpFx.Utility;
using ZalraVia.WebFx.Config;

namespace ZalraVia.WebFx.Module
{
    /// <summary>
    /// Module配置
    /// 
    /// 对xDoc数组进行merge(基于模块的层次而非文件的层次)以便与装入给Module使用
    /// <module>
    ///     <display-name></display-name>
    ///     <version></version>
    ///     <createDate></createDate>
    ///     <provider></provider>
    ///     <signature></signature>
    ///     <description></description>
    ///     <install-class></install-class>
    ///     <listener-class></listener-class>
    /// 
    ///     <reference>
    ///         <module></module>
    ///         <library></library>
    ///     </reference>
    ///   
    ///     <declare-url>
    ///         <url></url>
    ///     </declare-url>
    /// </module>
    /// </summary>
    public class EbpWebModuleConfig
    {
        /// <summary>
        /// Filled from declare-url/url. The properties hand these lists out directly, so callers
        /// that change them change this config.
        /// </summary>
        List<string> m_DeclareURLs = new List<string>();

        /// <summary>
        /// These two lists are filled from reference/module and reference/library respectively, in
        /// document order, keeping duplicates.
        /// </summary>
        List<string> m_ModuleReferences = new List<string>();
        List<string> m_LibraryReference = new List<string>();

        public EbpWebModuleConfig(string basePath,XmlDocument xDoc)
        {
            // ModulePath keeps the path exactly as passed in, which EbpWebModuleLoader gives as
            // the configured module directory.
            m_modulePath = basePath;
            LoadModule(xDoc);
        }

        public string ModulePath
        {
            get
            {
                return this.m_modulePath;
            }
        }

        public string DisplayName
        {
            get
            {
                return this.m_DisplayName;
            }
        }

        public string Version
        {
            get
            {
                return this.m_Version;
            }
        }

        public DateTime CreateDate
        {
            get
            {
                return this.m_CreateDate;
            }
        }

        public string Provider
        {
            get
            {
                return this.m_Provider;
            }
        }

        public string Signature
        {
            get
            {
                return this.m_Signature;
            }
        }

        public string Description
        {
            get
            {
                return this.m_Description;
            }
        }

        public string InstallClass
        {
            get
            {
                return this.m_Install_class;
            }
        }

        public string ListenerClass
        {
            get
            {
                return this.m_Listener_class;
            }
        }

        public List<string> DeclareURLs
        {
            get
            {
                return m_DeclareURLs;
            }
        }

        public List<string> ModuleReferences
        {
            get
            {
                return m_ModuleReferences;
            }
        }

        public List<string> LibraryReference
        {
            get
            {
                return this.m_LibraryReference;
            }
        }


        /// <summary>
        /// These fields are set only by LoadModule, so each stays at its default when the matching
        /// element is absent.
        /// </summary>
        private string m_modulePath;
        private string m_DisplayName;
        private string m_Version;
        private DateTime m_CreateDate;
        private string m_Provider;
        private string m_Signature;
        private string m_Description;
        private string m_Install_class;
        private string m_Listener_class;

        private void LoadModule(XmlDocument xDoc)
        {
            if (xDoc == null) return;

            // SelectSingleNode takes each name relative to the root element, so only direct
            // children count, and the first match wins when an element repeats.
            XmlElement moduleNode = xDoc.DocumentElement;

            //获取ModelName
            XmlNode node = moduleNode.SelectSingleNode("display-name");
            if (node != null)
            {
                // Scalar fields take InnerText as is, so a present but empty element sets an empty
                // string. The lists below, by contrast, skip empty entries.
                this.m_DisplayName =  node.InnerText;
            }

            //获取Version
            node = moduleNode.SelectSingleNode("version");
            if (node != null)
            {
                this.m_Version = node.InnerText;
            }

            //获取createDate
            node = moduleNode.SelectSingleNode("createDate");
            if (node != null)
            {
                string data = node.InnerText;
                // The text is parsed with the current culture, and unreadable text throws
                // FormatException. EbpWebModuleLoader.GetModuleConfig catches that and replaces
                // the whole module config with an empty one.
                DateTime d = Convert.ToDateTime(data);
                this.m_CreateDate = DateTime.Parse(data);
            }

            //获取provider
            node = moduleNode.SelectSingleNode("provider");
            if (node != null)
            {
                this.m_Provider = node.InnerText;
            }

            //Signature
            node = moduleNode.SelectSingleNode("signature");
            if (node != null)
            {
                this.m_Signature = node.InnerText;
            }

            //获取Description
            node = moduleNode.SelectSingleNode("description");
            if (node != null)
            {
                this.m_Description = node.InnerText;
            }

            //获取install-class
            node = moduleNode.SelectSingleNode("install-class");
            if (node != null)
            {
                this.m_Install_class = node.InnerText;
            }

            //获取ilistener-class
            node = moduleNode.SelectSingleNode("listener-class");
            if (node != null)
            {
                this.m_Listener_class = node.InnerText;
            }

            //获取reference
            node = moduleNode.SelectSingleNode("reference");
            if (node != null)
            {
                // Only module children of reference are read here, and only non-empty texts are
                // appended. For example, <module>order</module><module></module> adds just
                // "order".
                XmlNodeList referList = node.SelectNodes("module");
                if (referList != null && referList.Count>0)
                {
                    foreach (XmlNode n in referList)
                    {
                        string src = n.InnerText;
                        if (!string.IsNullOrEmpty(src))
                        {
                            m_ModuleReferences.Add(src);
                        }
                    }
                }

                // Library entries follow the same rule, into the separate library list.
                XmlNodeList referList2 = node.SelectNodes("library");
                if (referList2 != null && referList2.Count > 0)
                {
                    foreach (XmlNode n in referList2)
                    {
                        string src = n.InnerText;
                        if (!string.IsNullOrEmpty(src))
                        {
                            m_LibraryReference.Add(src);
                        }
                    }
                }
            }



            //获取declare-url
            node = moduleNode.SelectSingleNode("declare-url");
            if (node != null)
            {
                // Only url children of declare-url are collected, in order, skipping empty texts.
                XmlNodeList nodeList = node.SelectNodes("url");
                if (nodeList != null && nodeList.Count > 0)
                {
                    foreach (XmlNode n in nodeList)
                    {
                        string url = n.InnerText;
                        if (!string.IsNullOrEmpty(url))
                        {
                            m_DeclareURLs.Add(url);
                        }
                    }
                }
            }
        }
    }
}
