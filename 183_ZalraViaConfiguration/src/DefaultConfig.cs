/*
 * Wraps a KeyValConfiguration read from an XML file through the loader that
 * ConfigFileLoaderManager holds, and shares it as one lazily built instance. Instance builds the
 * object from Config_Path on first access. Later changes to Config_Path take effect only through
 * Refresh, which builds a fresh instance and replaces the shared one. Reads and writes go through
 * the indexer to KeyValueItem objects, and Save writes the whole set back to the file it came
 * from.
 */
using System.Xml;
using ZalraVia.Configuration.XmlLoader;

namespace ZalraVia.Configuration
{
    public class DefaultConfig
    {
        private KeyValConfiguration m_KeyValues;
        /// <summary>
        /// Set only by the path constructor, so an instance built from an XmlDocument has no stored
        /// path and must be saved with Save(string).
        /// </summary>
        private string m_AbsPath;

        /// <summary>
        /// 默认的静态配置文件
        /// </summary>
        public static string Config_Path
        {
            get { return DefaultConfig._Config_Path; }
            set { DefaultConfig._Config_Path = value; }
        }
        #region 静态单件
		private static string _Config_Path = "/conf/SysDictionary.Config";
        private static DefaultConfig m_Instance = null;

        public static DefaultConfig Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new DefaultConfig(Config_Path);
                }
                return m_Instance;
            }
        }
        
        /// <summary>
        /// 重新获取配置
        /// </summary>
        public static void Refresh()
        {
            // Callers that kept a reference to the previous instance still see its old values.
            m_Instance = new DefaultConfig(Config_Path);
        }
        #endregion


        protected DefaultConfig(string relativePath)
        {
            IConfigFileLoader fileLoader = ConfigFileLoaderManager.Loader;
            // With the default loader a missing file yields null, which KeyValConfiguration.Load
            // rejects with ArgumentNullException.
            XmlDocument xDoc = fileLoader.LoadXmlConfigFile(relativePath);

            m_KeyValues = new KeyValConfiguration().Load(xDoc);

            m_AbsPath = fileLoader.GetAbsolutePath(relativePath);
        }

        protected DefaultConfig(XmlDocument xDoc)
        {
            m_KeyValues = new KeyValConfiguration().Load(xDoc);
        }

        /// <summary>
        /// 根据KEY获取Value
        /// </summary>
        public virtual string this[string key]
        {
            get
            {
                KeyValueItem item = GetItemByKey(key);
                return item == null ? "" : item.Value;
            }
            set
            {
                KeyValueItem item = GetItemByKey(key);
                item.Value = value;
            }
        }

        /// <summary>
        /// 根据KEY获取配置项
        /// </summary>
        public virtual KeyValueItem GetItemByKey(string key)
        {
            return m_KeyValues[key];       
        }

        public virtual KeyValConfiguration GetItems()
        {
            return m_KeyValues;
        }

        /// <summary>
        /// 保存到默认配置文件中
        /// </summary>
        public virtual void Save()
        {
            string absPath = this.m_AbsPath;
            Save(absPath);
        }

        /// <summary>
        /// 保存到指定文件路径
        /// </summary>
        public virtual void Save(string AbsPath)
        {
            m_KeyValues.SaveToXml(AbsPath);
        }
    }
}
