/*
 * Obsolete static facade kept for older callers. The title and temp-folder path forward to
 * WebSiteConfig, and GetWebSitSetting reads the "UserDefine" namespace through
 * WebSiteSetting.Instance. The remaining members always return empty values.
 */
using System;
using System.Web.Configuration;
using ZalraVia.Configuration;
using MelveTec.UI.Framework;
using ZalraVia.Commons;

namespace MelveTec.UI.Configure
{
    [Obsolete("本类型已经过时，请使用WebSiteConfig类型")]
    public class FrameConfig
    {
        public static string[] EgovCheckAuthenticateFileTypes { get { return new string[0]; } }
        public static string EgovUrlShowTarget { get { return ""; } }
        [Obsolete("本方法已经过时，不再支持本方法")]
        public static string GetWebSitSetting(string Key) { return WebSiteSetting.Instance[Key]; }
        public static string WebSiteTitle    { get { return WebSiteConfig.WebSiteTitle; } }
        [Obsolete("本属性已经过时，不再支持本属性")]
        public static string WebSiteLoginPagebackImage { get { return ""; } }
        public static string SysTempDirPath { get { return WebSiteConfig.SysTempDirPath; } }
    }
}
