/*
 * Obsolete settings singleton built on DataSetFormat. The named properties read and write the
 * "Global" namespace, the string indexer reads and writes the "UserDefine" namespace, and
 * WebSiteQuickNavigation returns a whole table by name. Values come back as empty strings until
 * Load has filled the tables.
 */
using System;
using System.Data;

namespace MelveTec.UI.Configure
{
    /// <summary>
    /// 此类型WebSiteSetting过时，请使用此类型：WebSiteConfig，设置更加方便~！！
    /// </summary>
    [Serializable]
    [Obsolete("本类已经过时，请使用WebSiteConfig类型",true)]
	public class WebSiteSetting : DataSetFormat
    {
        static WebSiteSetting m_Instance;
        /// <summary>
        /// 公共舞台，全局数据区
        /// </summary>
        public static WebSiteSetting Instance
        {
            get {
                // The instance is created on first access with no file loaded; this getter never
                // calls Load.
                if (m_Instance == null) m_Instance = new WebSiteSetting();
                return m_Instance;
            }
        }
        /// <summary>
        /// 网站名称
        /// </summary>
        public string WebSiteName 
        {
            get {return GetVariable("Global", "WebSiteName");}
            set { SetVariable("Global", "WebSiteName", value); }
        }
        /// <summary>
        /// 网页上的背景图片
        /// </summary>
        public string TopTableBackImage 
        {
            get { return GetVariable("Global", "TopTableBackImage"); }
            set { SetVariable("Global", "TopTableBackImage", value); }
        }
        /// <summary>
        /// 登陆界面的背景图片
        /// </summary>
        public string WebSiteLoginPagebackImage
        {
            get { return GetVariable("Global", "WebSiteLoginPagebackImage"); }
            set { SetVariable("Global", "WebSiteLoginPagebackImage", value); }
        }
        /// <summary>
        /// 网站默认的主题（样式）设置
        /// </summary>
        public string WebSiteDefaultTheme 
        {
            get { return GetVariable("Global", "WebSiteDefaultTheme"); }
            set { SetVariable("Global", "WebSiteDefaultTheme", value); }
        }

        public string this[string VarName]
        {
            get { return GetVariable("UserDefine", VarName); }
            set { SetVariable("UserDefine", VarName, value); }
        }

        /// <summary>
        /// 网站的快速导航列表(TreeList的标准表达形式)
        /// </summary>
        public DataTable WebSiteQuickNavigation 
        {
            // DataTableCollection's string indexer returns null when no table of that name exists,
            // so callers get null until such a table is loaded.
            get { return Tables["WebSiteQuickNavigation"]; }
        }
        public WebSiteSetting()
        {
        }
    }
}
