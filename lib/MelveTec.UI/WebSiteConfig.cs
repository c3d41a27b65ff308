using System.Configuration;

namespace MelveTec.UI.Configure
{
    /// <summary>The web site's settings, each an appSettings key of web.config with the same name.</summary>
    public class WebSiteConfig
    {
        public static string WebSiteTitle { get { return ConfigurationManager.AppSettings["WebSiteTitle"]; } }
        public static string SysTempDirPath { get { return ConfigurationManager.AppSettings["SysTempDirPath"]; } }
        public static string ValidateCodeLength { get { return ConfigurationManager.AppSettings["ValidateCodeLength"]; } }
        public static string ValidateCodeSeed { get { return ConfigurationManager.AppSettings["ValidateCodeSeed"]; } }
        /// <summary>The allowed client address range for log-on, "first-last"; empty allows all.</summary>
        public static string IPBound { get { return ConfigurationManager.AppSettings["IPBound"]; } }
    }
}
