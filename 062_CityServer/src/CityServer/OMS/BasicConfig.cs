namespace CityServer.OMS
{
    /// <summary>
    /// 基本配置
    /// </summary>
    public class BasicConfig
    {
        /// <summary>
        /// 发布IP地址
        /// </summary>
        public string publishIP;
        /// <summary>
        /// 头像地址
        /// </summary>
        public string UserImge;
        /// <summary>
        /// 登录方式  0-本地登录 1-城市部件登录 2-
        /// </summary>
        public string loginMode = "0";
        /// <summary>
        /// 管理账号
        /// </summary>
        public string loginName = "admin";
        /// <summary>
        /// 管理员密码
        /// </summary>
        public string password = "admin";
        /// <summary>
        /// OMS帮助模式
        /// </summary>
        public bool helpMode = false;
        /// <summary>
        /// 是否开启cookie校验模式
        /// </summary>
        public bool cookieVerification = false;
        /// <summary>
        /// 管理员登录错误次数
        /// </summary>
        public int adminErrorLoginCount;
        /// <summary>
        /// 认证码校验，默认是关闭的
        /// </summary>
        public bool auIDCheck = false;
        /// <summary>
        /// 设置OMS中使用时间间隔
        /// </summary>
        public int time = 30;
    }

    /// <summary>
    /// 子系统
    /// </summary>
    public class SubSystem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string title;
        /// <summary>
        /// 父级标题
        /// </summary>
        public string topTitle;
        /// <summary>
        /// 值
        /// </summary>
        public string value;
        /// <summary>
        /// 打开方式
        /// </summary>
        public string mode;
        /// <summary>
        /// 文件夹
        /// </summary>
        public string folder;
        /// <summary>
        /// 子系统路径
        /// </summary>
        public string location;

        /// <summary>
        /// 无参构造
        /// </summary>
        public SubSystem() { }

        /// <summary>
        /// 一般构造
        /// </summary>
        /// <param name="title">标题</param>
        /// <param name="value">值</param>
        /// <param name="mode">打开方式</param>
        /// <param name="location">子系统路径</param>
        public SubSystem(string title, string value, string mode, string location)
        {
            // The constructor takes no separate parent title, so topTitle starts equal to title.
            this.topTitle = title;
            this.title = title;
            this.value = value;
            this.mode = mode;
            this.location = location;
            // folder is the last segment of location, for example "D:\Apps\Gis" gives "Gis". A
            // null or empty location gives "" here, while the parameterless constructor leaves
            // folder null. A location with invalid path characters makes DirectoryInfo throw.
            if (!string.IsNullOrEmpty(location))
            {
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(location);
                folder = dir.Name;
            }
            else
            {
                folder = "";
            }
        }
    }

    /// <summary>
    /// 子系统配置项
    /// </summary>
    public class SubSystemConfigItem
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string title;
        /// <summary>
        /// 值
        /// </summary>
        public string value;
        /// <summary>
        /// 文件夹
        /// </summary>
        public string folder;
    }
}
