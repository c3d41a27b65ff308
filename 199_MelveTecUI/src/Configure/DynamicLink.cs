/*
 * Exposes named URL settings loaded from ~/conf/DynamicLink.config through one lazily created
 * shared instance. The constructor loads the file. Every named property reads and writes only
 * through the string indexer, which keeps the values as variables in the DynamicLinks group of the
 * loaded data. The desktop URL is the one value resolved on read: a stored value that starts with
 * ~/ is turned into a site URL.
 */
using System;
using MelveTec.UI.Utility;


namespace MelveTec.UI.Configure{
    /// <summary>
    /// 动态链接配置
    /// </summary>
    [Serializable]
    public class DynamicLink : DataSetFormat
    {
        static DynamicLink m_OnlyObjct;
        /// <summary>
        /// 获得对象
        /// </summary>
        public static DynamicLink Instance
        {
            get
            {
                if (m_OnlyObjct == null)
                    m_OnlyObjct = new DynamicLink();
                return m_OnlyObjct;
            }
        }

        #region 系统定义变量
        /// <summary>
        /// 得到二级菜单URL链接
        /// 相对于应用程序站点
        /// </summary>
        public string My_SecondaryMenu
        {
            get { return this["SecondaryMenu"]; }
            set { this["SecondaryMenu"] = value; }
        }

        /// <summary>
        /// 当前主框架URL链接
        /// 相对站点的物理全路径
        /// 在使用过程中建议调用ResolveUrl解析URL，那么会得到正确的URL连接
        /// 即：JavaScript.ResolveUrl(My_MainFrameURL)
        /// </summary>
        public string My_MainFrameURL
        {
            get {return this["MainFrameURL"]; }
            set { this["MainFrameURL"] = value;}
        }

        /// <summary>
        /// 得到系统URL的入口
        /// </summary>
        public string My_DeskTopURL
        {
            get
            {
                string val = this["DeskTopURL"];
                // resolve it.
                if (string.IsNullOrEmpty(val) == false && val.StartsWith("~/"))
                    val = JavaScript.ResolveUrl(val);
                return val; 
            }
            set { this["DeskTopURL"] = value; }
        }
        #endregion


        /// <summary>
        /// This indexer is virtual, so a derived class can redirect every named property above,
        /// because each of them goes through it.
        /// </summary>
        public virtual string this[string VarName]
        {
            get{ return this.GetVariable("DynamicLinks" ,VarName ); }
            set { this.SetVariable("DynamicLinks", VarName , value); }
        }

        protected DynamicLink()
        {
            this.Load("~/conf/DynamicLink.config");
        }
    }

}
