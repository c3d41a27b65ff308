/*
 * Holds the quick navigation entries loaded from /conf/QuickNavigation.config as name/value items
 * behind one shared instance. The private constructor resolves the path and loads the file, and
 * Refresh replaces the shared instance with a freshly loaded one. NameValueTable copies the items
 * into a new DataTable for binding. Save writes the in-memory items back to the same resolved
 * path, so edits made through NameValues are kept only after Save.
 */
using Resource = ZalraVia.Commons.Resource.GlobalResourceLoader;
using ZalraVia.Configuration;
using static ZalraVia.Commons.Resource.GlobalResourceLoader;
using System.Data;

namespace MelveTec.UI.Configure
{
    public class QuickNavigation
    {
        private const string WebSiteConfig_path = "/conf/QuickNavigation.config";

        private static QuickNavigation m_Instance;

        /// <summary>
        /// 获得实例
        /// </summary>
        public static QuickNavigation Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new QuickNavigation();
                }
                return m_Instance;
            }
        }

        public static void Refresh()
        {
            // Callers that kept the old Instance or its NameValues still see the previous data,
            // and unsaved edits on the old instance are dropped.
            m_Instance = new QuickNavigation();
        }

        private NameValConfiguration m_NameValues;

        private QuickNavigation()
        {
            string actualPath = ResourceLoader.GetAbsolutePath(WebSiteConfig_path);
            NameValConfiguration cfg = new NameValConfiguration();
            this.m_NameValues = cfg.Load(actualPath);
        }

        /// <summary>
        /// 获得当前配置文件
        /// </summary>
        public NameValConfiguration NameValues
        {
            get { return this.m_NameValues ; }
        }

        /// <summary>
        /// 获得表示格式
        /// </summary>
        public DataTable NameValueTable
        {
            get
            {
                DataTable dt = new DataTable();
                dt.Columns.Add("Name");
                dt.Columns.Add("Url");
                dt.Columns.Add("Default");
                dt.Columns.Add("Remark");

                // Each item's Value fills the Url column. The table is rebuilt on every read, so
                // changes made to it never reach the items.
                foreach (NameValueItem nv in this.m_NameValues)
                    dt.Rows.Add(nv.Name, nv.Value, nv.Default, nv.Remark);
                return dt;
            }
        }

        /// <summary>
        /// 保留到配置文件
        /// </summary>
        public void Save()
        {
            string actualPath = ResourceLoader.GetAbsolutePath(WebSiteConfig_path);
            this.m_NameValues.SaveToXml(actualPath);
        }
    }
}
