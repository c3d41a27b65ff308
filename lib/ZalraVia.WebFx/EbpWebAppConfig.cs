/*
 * Builds the web application's configuration from a prototype's merged app.config. The base class
 * reads the shared sections, then the constructor keeps non-blank module folder paths and passes
 * each urls element to the one URL configuration. Privilege filters come from filter elements: a
 * missing attribute becomes an empty string, a missing or unparsable order becomes zero, and the
 * list is then sorted. Rewritten URLs are logged through one shared logger instance.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZalraVia.EbpFx.Config;
using ZalraVia.WebFx.App_Prototype;

namespace ZalraVia.WebFx.Config
{
    /// <summary>
    /// The web application's configuration, read from the prototype's mixed app.config: what
    /// EbpAppConfig reads (display-name, context-params, events, taskScheduler) plus the module
    /// folders (<![CDATA[<modules><module>path</module></modules>]]>) and the URL configuration
    /// (<![CDATA[<urls>]]> with privilege, url-mapping, named-url and url-route).
    /// </summary>
    public class EbpWebAppConfig : EbpAppConfig
    {
        private readonly PrototypeDefinition m_definition;
        private readonly List<string> m_modules = new List<string>();
        private readonly EbpWebURLConfig m_urlConfig = new EbpWebURLConfig();

        public EbpWebAppConfig(PrototypeDefinition definition, bool isDebugMode)
            : base(definition.MixedDocument)
        {
            m_definition = definition;
            IsDebugMode = isDebugMode;
            // MixedDocument is built once and cached on the definition, so this reads the same
            // merged document the base constructor was given.
            XmlElement root = definition.MixedDocument.DocumentElement;
            foreach (XmlNode node in root.SelectNodes("modules/module"))
            {
                string path = node.InnerText.Trim();
                // Blank entries are dropped, so an empty module element adds no path.
                if (path.Length > 0) m_modules.Add(path);
            }
            // Every urls element is passed, in document order, to the same URL configuration
            // object.
            foreach (XmlNode node in root.SelectNodes("urls"))
                m_urlConfig.LoadConfig(node);
        }

        public PrototypeDefinition PrototypeDefinition { get { return m_definition; } }
        public bool IsDebugMode { get; private set; }
        public List<string> ModulesPaths { get { return m_modules; } }
        public EbpWebURLConfig EbpURLConfig { get { return m_urlConfig; } }
    }

    /// <summary>
    /// The URL privilege filters: <![CDATA[<privilege><filter name="" type="Class" url-pattern="" order=""/></privilege>]]>,
    /// kept sorted by order.
    /// </summary>
    public class EbpWebURLPrivilegeConfig
    {
        private readonly List<EbpWebFilterConfig> m_filters = new List<EbpWebFilterConfig>();

        public List<EbpWebFilterConfig> Filters { get { return m_filters; } }

        public void LoadPrivilegeConfig(XmlNode node)
        {
            if (node == null) return;
            foreach (XmlNode f in node.SelectNodes("filter"))
            {
                int order = 0;
                // TryParse sets order to 0 when it fails, so order="x" or no order attribute both
                // give 0.
                if (f.Attributes["order"] != null) int.TryParse(f.Attributes["order"].Value, out order);
                m_filters.Add(new EbpWebFilterConfig(Attr(f, "name"), Attr(f, "type"), Attr(f, "url-pattern"), order));
            }
            // Sorting happens after all filters are added and uses the filter type's own
            // comparison. A second call appends more filters and sorts the whole list again.
            m_filters.Sort();
        }

        private static string Attr(XmlNode n, string name)
        {
            XmlAttribute a = n.Attributes[name];
            // A missing attribute yields an empty string rather than null.
            return a == null ? "" : a.Value;
        }
    }
}

namespace ZalraVia.WebFx.Urls
{
    /// <summary>Records each URL the rewriter turned into another in the log.</summary>
    public class DynamicURLLogger
    {
        private static readonly DynamicURLLogger s_instance = new DynamicURLLogger();
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DynamicURLLogger));

        public static DynamicURLLogger Instance { get { return s_instance; } }

        public void AddLog(string source, string destination)
        {
            // For example, source "/a" and destination "/b" log "URL /a -> /b".
            logger.Info("URL " + source + " -> " + destination);
        }
    }
}
