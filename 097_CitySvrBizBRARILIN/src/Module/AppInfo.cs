namespace CitySvr_Biz_BRARILIN.Module
{
    /// <summary>
    /// Device and app details reported by a client. Every field is a plain string, and nothing here
    /// parses or checks the values.
    /// </summary>
    public class AppInfo
    {

        public string deviceSerialNum;//设备ID

        public string brandName;//设备型号品牌

        public string userID;//登录用户ID

        public string userNum;//用户帐号

        public string userName;//登录用户名称

        public string appName;//应用名称

        public string packageName;//应用包名

        public string versionCode;//应用版本号

        public string versionName;//应用显示名

        public string firstInstallTime;//应用第一次安装时间

        public string lastUpdateTime;//应用上次更新时间


    }
}
