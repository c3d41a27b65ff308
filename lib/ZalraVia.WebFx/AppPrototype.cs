using System;
using System.IO;
using System.Web;
using System.Xml;
using ZalraVia.Configuration.Loader;
using ZalraVia.EbpFx.Exceptions;
using ZalraVia.WebFx.Resource;

namespace ZalraVia.WebFx.App_Prototype
{
    /// <summary>
    /// The bootstrap file (bootstrapConfigLocation, "~/fx_apps/startup.config" by default):
    /// <![CDATA[<bootstrap debug="false"><app>~/fx_apps/City</app></bootstrap>]]>, naming the folder
    /// of the application's prototype.
    /// </summary>
    public class BootstrapConfig
    {
        public BootstrapConfig(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            XmlAttribute debug = root.Attributes["debug"];
            IsDebugMode = debug != null && string.Equals(debug.Value, "true", StringComparison.OrdinalIgnoreCase);
            XmlNode app = root.SelectSingleNode("app");
            if (app == null || app.InnerText.Trim().Length == 0)
                throw new ConfigurationException("bootstrap file " + path + " names no <app> folder");
            AppPath = app.InnerText.Trim();
        }

        public bool IsDebugMode { get; private set; }

        /// <summary>The web path of the application's prototype folder.</summary>
        public string AppPath { get; private set; }
    }

    /// <summary>
    /// One prototype: the folder holding its "app.config". The root element may name a parent
    /// prototype folder (attribute parent) whose definition this one extends, and may be marked
    /// abstract (attribute abstract="true"), which makes it a parent only. The mixed document is
    /// the parent's merged with this one's.
    /// </summary>
    public class PrototypeDefinition : IChainedXmlFile
    {
        public const string DefinitionFileName = "app.config";

        private readonly string m_webPath;
        private readonly string m_location;
        private readonly PrototypeDefinition m_parent;
        private readonly XmlDocument m_document;
        private XmlDocument m_mixed;

        private PrototypeDefinition(WebResourceLoader loader, string webPath, int depth)
        {
            if (depth > 16) throw new ConfigurationException("prototype parents form a loop at " + webPath);
            m_webPath = AbstractResourceLoader.FormatPath(webPath.StartsWith("~") ? webPath.Substring(1) : webPath, false);
            m_location = loader.GetPhysicalPath(AbstractResourceLoader.CombinURL(m_webPath, DefinitionFileName));
            if (!File.Exists(m_location))
                throw new ConfigurationException("找不到文件:" + m_location);
            m_document = new XmlDocument();
            m_document.XmlResolver = null;
            m_document.Load(m_location);
            XmlElement root = m_document.DocumentElement;
            XmlAttribute parent = root.Attributes["parent"];
            if (parent != null && parent.Value.Trim().Length > 0)
                m_parent = new PrototypeDefinition(loader, parent.Value.Trim(), depth + 1);
            XmlAttribute abs = root.Attributes["abstract"];
            IsAbstract = abs != null && string.Equals(abs.Value, "true", StringComparison.OrdinalIgnoreCase);
            XmlAttribute name = root.Attributes["name"];
            Name = name != null && name.Value.Length > 0 ? name.Value : m_webPath.Substring(m_webPath.LastIndexOf('/') + 1);
        }

        public static PrototypeDefinition CreatePrototypeDefinition(HttpContext context, BootstrapConfig bootstrap)
        {
            return new PrototypeDefinition(new WebResourceLoader(context), bootstrap.AppPath, 0);
        }

        public string Name { get; private set; }
        public bool IsAbstract { get; private set; }

        /// <summary>The prototype folder, as a path from the web application's root ("/fx_apps/City").</summary>
        public string WebPath { get { return m_webPath; } }

        public PrototypeDefinition Parent { get { return m_parent; } }

        public string AbsoluteXmlLocation { get { return m_location; } }
        public IChainedXmlFile ParentXml { get { return m_parent; } }
        public XmlDocument UnmixedDocument { get { return m_document; } }

        public XmlDocument MixedDocument
        {
            get
            {
                if (m_mixed == null)
                {
                    XmlDocument own = (XmlDocument)m_document.Clone();
                    m_mixed = m_parent == null ? own
                        : ZalraVia.Configuration.Utils.XmlMerge.MergeXmlDocument((XmlDocument)m_parent.MixedDocument.Clone(), own);
                }
                return m_mixed;
            }
        }
    }

    /// <summary>The running form of a prototype: its name, its folder and its resource loader, with its parent's.</summary>
    public class PrototypeApp
    {
        private readonly PrototypeApp m_parent;
        private readonly PrototypeResourceLoader m_loader;

        public PrototypeApp(HttpContext context, PrototypeDefinition definition)
        {
            ApplicationName = definition.Name;
            ApplicationPath = definition.WebPath;
            m_loader = new PrototypeResourceLoader(context, definition.WebPath);
            if (definition.Parent != null) m_parent = new PrototypeApp(context, definition.Parent);
        }

        public string ApplicationName { get; private set; }
        public string ApplicationPath { get; private set; }
        public PrototypeApp Parent { get { return m_parent; } }
        public PrototypeResourceLoader ResourceLoader { get { return m_loader; } }
    }
}
