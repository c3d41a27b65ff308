/*
 * Keeps one process-wide XML registry document with five fixed top-level sections and hands out
 * EbpRegistryKey wrappers over those sections. The instance is either loaded from a file through
 * InstanceRegistry(path) or built on first access to a section property. A built instance has
 * empty sections and points at EbpRegistry.xml in the base directory. Keys call Save after each
 * change, which writes the whole document to the stored file path, so the default file appears on
 * disk only once something is modified.
 */
using System;
using System.Xml;
using System.IO;

/***************************************************
 * 程序集：ZalraVia.EbpFx
 * 类名: EbpRegistry
 * 说明：系统注册表
 * 说明：
 * <?xml version="1.0" encoding="UTF-8" ?> 
 * <ROOT>
 *  <SYSTEMROOT />
 *  <APPLICATIONROOT />
 *  <MODULEROOT />
 *  <USERROOT />
 *  <CUSTOMROOT />
 * </ROOT>
 * ************************************************/

namespace ZalraVia.EbpFx.Register
{
    /// <summary>
    /// 易配返删坅腔娩昜┊蘇堈玨0たんこ
    /// </summary>
    public class EbpRegistry
    {
        #region FIELDS DECLEARING
        /// <summary>
        /// 薹」謼縑
        /// </summary>
        public const string _ROOT = "ROOT";
        /// <summary>
        /// 狟超」謼縑
        /// </summary>
        public const string _SYSTEMROOT = "SYSTEMROOT";
        /// <summary>
        /// 遺徹」謼縑
        /// </summary>
        public const string _APPLICATIONROOT = "APPLICATIONROOT";
        /// <summary>
        /// 珨遺」謼縑
        /// </summary>
        public const string _MODULEROOT = "MODULEROOT";
        /// <summary>
        /// 遺饜」謼縑
        /// </summary>
        public const string _USERROOT = "USERROOT";
        /// <summary>
        /// ねき」謼縑
        /// </summary>
        public const string _CUSTOMROOT = "CUSTOMROOT";
        /// <summary>
        /// 蘇堍璃
        /// </summary>
        public const string _DefaultFileName = "EbpRegistry.xml";
        #endregion

        /// <summary>
        /// Shared by every section property and replaced as a whole by InstanceRegistry(path); both
        /// constructors also assign it.
        /// </summary>
        private static EbpRegistry m_RegistryInstance;
        #region METHODS OF EbpRegistry

        /// <summary>
        /// 俴ヶǎ猁痷りぇン
        /// </summary>
        private static void InstanceRegistry()
        {
            // The default registry is built only when no instance exists, so one loaded earlier
            // from a path is kept.
            if (m_RegistryInstance == null)
            {
                try
                {
                    m_RegistryInstance = new EbpRegistry();
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// 猁痷眕坰紲瀍痷内珨唗りぇン
        /// </summary>
        /// <param name="path">蘇堍璀窒</param>
        public static void InstanceRegistry(string path)
        {
            // Always replaces the current instance. EbpRegistryKey objects obtained earlier keep
            // referring to the old document and save to its file.
            m_RegistryInstance = new EbpRegistry(path);
        }

        /// <summary>
        /// 系统注册表控制系统参数的公共根
        /// </summary>
        public static EbpRegistryKey SYSTEMROOT
        {
            get
            {
                // Each section property creates the default registry on demand, then returns a new
                // wrapper, or null when a loaded file lacks that section.
                InstanceRegistry();
                return m_RegistryInstance.GetRootKey(_SYSTEMROOT);
            }
        }

        /// <summary>
        /// 系统注册表控制应用服务器的公共根
        /// </summary>
        public static EbpRegistryKey APPLICATIONROOT
        {
            get
            {
                InstanceRegistry();
                return m_RegistryInstance.GetRootKey(_APPLICATIONROOT);
            }
        }

        /// <summary>
        /// 系统注册表控制系统中功能模块的公共根
        /// </summary>
        public static EbpRegistryKey MODULEROOT
        {
            get
            {
                InstanceRegistry();
                return m_RegistryInstance.GetRootKey(_MODULEROOT);
            }
        }

        /// <summary>
        /// 系统注册表控制加载用户的公共根
        /// </summary>
        public static EbpRegistryKey USERROOT
        {
            get
            {
                InstanceRegistry();
                return m_RegistryInstance.GetRootKey(_USERROOT);
            }
        }

        /// <summary>
        /// 系统注册表用户定制的公共根,所有可扩展的都可以挂在这个下面
        /// </summary>
        public static EbpRegistryKey CUSTOMROOT
        {
            get
            {
                InstanceRegistry();
                return m_RegistryInstance.GetRootKey(_CUSTOMROOT);
            }
        }
        #endregion

        #region INTERNAL INTERFACES OF EbpRegistry
        /// <summary>
        /// 构体函数，使用系统的注册表文件
        /// </summary>
        private EbpRegistry()
        {
            InitRegistry(null);
            m_RegistryInstance = this;
        }

        /// <summary>
        /// 构造，每个应用服务器拥有独立的注册表
        /// </summary>
        /// <param name="path">注册表文件全路径</param>
        private EbpRegistry(string path)
        {
            InitRegistry(path);
            m_RegistryInstance = this;
        }
        #endregion


        #region RIVATE METHODS OF EbpRegistry
        /// <summary>
        /// 注册表初始化
        /// </summary>
        /// <param name="path">注册表文件的全路径</param>
        private void InitRegistry(string path)
        {
            // File.Exists returns false for null or empty input, so this branch is taken exactly
            // when no path is given. Any non-empty path goes to Load, which throws if the file is
            // missing or is not well-formed XML.
            if (string.IsNullOrEmpty(path) && !File.Exists(path))
            {
                m_xDoc = CreateNewDoc();
                // The default document exists only in memory until Save writes it to this path.
                m_FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _DefaultFileName);
            }
            else
            {
                m_xDoc = new XmlDocument();
                // With no resolver set, external resources referenced by the file, such as a DTD,
                // are not fetched while loading.
                m_xDoc.XmlResolver = null;
                m_xDoc.Load(path);
                m_FilePath = path;
            }
        }
        #endregion

        /// <summary>
        /// 创建新的注册表文档对象
        /// </summary>
        /// <returns></returns>
        private XmlDocument CreateNewDoc()
        {
            XmlDocument newDoc = new XmlDocument();
            XmlElement root = newDoc.CreateElement(_ROOT);
            newDoc.AppendChild(root);

            // Sections are appended in the same order as the layout described above; GetRootKey
            // finds them by name, so their order does not affect lookup.
            root.AppendChild(newDoc.CreateElement(_SYSTEMROOT));
            root.AppendChild(newDoc.CreateElement(_APPLICATIONROOT));
            root.AppendChild(newDoc.CreateElement(_MODULEROOT));
            root.AppendChild(newDoc.CreateElement(_USERROOT));
            root.AppendChild(newDoc.CreateElement(_CUSTOMROOT));

            XmlDeclaration xDec = newDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            // Inserting before the document element makes the UTF-8 declaration the first node, so
            // saved files begin with it.
            newDoc.InsertBefore(xDec, newDoc.DocumentElement);
            return newDoc;
        }

        #region internal members
        /// <summary>
        /// 保存注册表
        /// </summary>
        internal void Save()
        {
            // Locking on the document serializes saves coming from different keys of this
            // registry; every save rewrites the entire file.
            lock (m_xDoc)
            {
                m_xDoc.Save(m_FilePath);
            }
        }

        /// <summary>
        /// 获取指定的根key名
        /// </summary>
        /// <param name="name">根key名</param>
        /// <returns>如果找到返回相应的EbpRegistryKey对象，否则返回null</returns>
        private EbpRegistryKey GetRootKey(string name)
        {
            XmlElement root = m_xDoc.DocumentElement;
            // Selects a direct child of the document element by name. A new wrapper is created on
            // every call, so wrappers are neither cached nor shared.
            XmlElement key = root.SelectSingleNode(name) as XmlElement;
            if (key != null)
            {
                return new EbpRegistryKey(key, this);
            }
            return null;
        }
        #endregion

        #region RIVATE MEMBER;
        /// <summary>
        /// XMLDOMI斤眈
        /// </summary>
        private XmlDocument m_xDoc;

        /// <summary>
        /// 蘇堍璀窒
        /// </summary>
        private string m_FilePath;
        #endregion
    }
}
