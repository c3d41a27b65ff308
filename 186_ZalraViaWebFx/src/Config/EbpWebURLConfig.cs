/*
 * Reads a configuration XML node into four stores: privilege rules, URL rewrite mappings, named
 * URLs and route patterns tagged with a type. Privilege rules are handed to the
 * EbpWebURLPrivilegeConfig created in the constructor. The other three stores are
 * DictionaryIgnoreCase instances filled by the protected loaders. LoadConfig processes the child
 * groups in a fixed order: privilege, url-mapping, named-url, then url-route. The static and
 * dynamic route lists are rebuilt from the route store on every read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZalraVia.Commons.Xml;
using ZalraVia.Commons.Container;

namespace ZalraVia.WebFx.Config
{
    public class EbpWebURLConfig
    {
        private EbpWebURLPrivilegeConfig m_EbpURLPrivilegeConfig;
        /// <summary>
        /// Maps each route pattern's text to its type attribute. A pattern that appears again
        /// overwrites the type stored earlier.
        /// </summary>
        private DictionaryIgnoreCase<String, String> m_UrlRoutes = new DictionaryIgnoreCase<String, String>();
        private DictionaryIgnoreCase<String, EbpWebURLMappingItem> m_URLRewriteMap = new DictionaryIgnoreCase<string, EbpWebURLMappingItem>();
        private DictionaryIgnoreCase<String, String> m_NamedUrl = new DictionaryIgnoreCase<String, String>();

        public EbpWebURLPrivilegeConfig PrivilegeConfig
        {
            get { return m_EbpURLPrivilegeConfig; }
        }
        public DictionaryIgnoreCase<string, EbpWebURLMappingItem> URLRewriteMap
        {
            get { return m_URLRewriteMap; }
        }

        public String GetNamedUrl(String name)
        {
            // Returns the url text that LoadNamedUrl stored under this name.
            return m_NamedUrl[name];
        }
        /// <summary>
        /// 动态方式的URL路由格式列表
        /// </summary>
        public List<String> DynamicURLRoutePattern
        {
            get
            {
                // A new list is built on each access, so changing the returned list does not
                // change the configuration.
                List<String> list = new List<string>();
                foreach (String s in m_UrlRoutes.Keys) {
                    String tmp = m_UrlRoutes[s];
                    // The type is compared with "dynamic" ignoring case, so "Dynamic" also
                    // matches. Patterns with an empty or any other type appear in neither route
                    // list.
                    if (String.Compare("dynamic", tmp, true) == 0) list.Add(s);
                }
                return list;
            }
        }
        /// <summary>
        /// 静态方式的URL路由格式列表
        /// </summary>
        public List<String> StaticURLRoutePattern
        {
            get
            {
                List<String> list = new List<string>();
                foreach (String s in m_UrlRoutes.Keys)
                {
                    String tmp = m_UrlRoutes[s];
                    // Works like the dynamic list, but keeps the patterns whose type equals
                    // "static", ignoring case.
                    if (String.Compare("static", tmp, true) == 0) list.Add(s);
                }
                return list;
            }
        }
        public EbpWebURLConfig()
        {
            m_EbpURLPrivilegeConfig = new EbpWebURLPrivilegeConfig();
        }

        public void LoadConfig(XmlNode el)
        {
            // With a null node nothing is loaded, but PrivilegeConfig still returns the empty
            // object created in the constructor.
            if (el == null) return;

            // A bare element name selects only the direct children of this node. Several privilege
            // elements are each fed to the same privilege config.
            XmlNodeList privilege = el.SelectNodes("privilege");
            if (privilege != null) {
                foreach (XmlNode nd in privilege) {
                    m_EbpURLPrivilegeConfig.LoadPrivilegeConfig(nd);
                }
            }
            XmlNodeList mapping = el.SelectNodes("url-mapping");
            if (mapping != null) {
                foreach (XmlNode nd in mapping) {
                    LoadMapping(nd);
                }
            }
            XmlNodeList namedUrl = el.SelectNodes("named-url");
            if (namedUrl != null) {
                foreach (XmlNode nd in namedUrl) {
                    LoadNamedUrl(nd);
                }
            }
            XmlNodeList urlRoute = el.SelectNodes("url-route");
            if (urlRoute != null) {
                foreach (XmlNode nd in urlRoute) {
                    LoadUrlRoute(nd);
                }
            }
        }

        protected void LoadNamedUrl(XmlNode elment)
        {
            if (elment != null) {
                XmlNodeList lists = elment.SelectNodes("url");
                foreach (XmlNode nd in lists) {
                    XmlAttribute attr = nd.Attributes["name"];
                    // A url element with a missing or empty name attribute is skipped. A repeated
                    // name overwrites the earlier url.
                    String name = attr == null ? "" : attr.Value;
                    if (!string.IsNullOrEmpty(name)) {
                        // The url is the element's inner text, stored without trimming.
                        String url = nd.InnerText;
                        m_NamedUrl[name] = url;
                    }
                }
            }
        }

        protected void LoadMapping(XmlNode elment)
        {
            if (elment != null)
            {
                XmlNodeList lists = elment.SelectNodes("url");
                foreach (XmlNode nd in lists)
                {
                    XmlAttribute attr = nd.Attributes["type"];
                    XmlNode src = nd.SelectSingleNode("src");
                    XmlNode des = nd.SelectSingleNode("des");
                    String type = attr == null ? "" : attr.Value;
                    // An entry needs both a src and a des child element. A missing type attribute
                    // becomes an empty string.
                    if (src != null && des != null) {
                        String s = src.InnerText;
                        String d = des.InnerText;
                        // The mapping is keyed by the source text, which Rewriter later looks up.
                        // This loader uses Add, unlike the indexer assignment used by the other
                        // loaders.
                        m_URLRewriteMap.Add(s, new EbpWebURLMappingItem(s, d, type));
                    }
                }
            }
        }

        protected void LoadUrlRoute(XmlNode elment)
        {
            if (elment != null)
            {
                XmlNodeList lists = elment.SelectNodes("url-pattern");
                if (lists != null) {
                    foreach (XmlNode nd in lists) {
                        XmlAttribute attr = nd.Attributes["type"];                        
                        // A missing type attribute gives an empty type, so the pattern lands in
                        // neither StaticURLRoutePattern nor DynamicURLRoutePattern.
                        String type = attr == null ? "" : attr.Value;
                        String val = nd.InnerText;
                        m_UrlRoutes[val] = type;
                    }
                }
            }
        }
    }
}
