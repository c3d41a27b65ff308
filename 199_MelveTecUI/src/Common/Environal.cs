/*
 * Reads ASP.NET configuration and request data on first use and caches it in static fields that
 * every caller shares. ApplicationPath comes from the current request through the app loader's
 * HttpContext, so the first read needs a live request; it always ends in "/", and the CSS, script
 * and image folder paths are built on it. The login URL, the custom error page and its mode, and
 * the request and response encodings come from system.web config sections, read under one shared
 * lock. ErrorPageUrl and ErrorPageMode are filled by the same helper, so reading either one fills
 * both.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Web.Configuration;
using ZalraVia.WebFx.Application;
using ZalraVia.Commons;
using System.Web.SessionState;

namespace MelveTec.UI.Common
{
    public abstract class Environal
    {
        /// <summary>
        /// The single lock shared by LoginUrl, FillCustomErrorsSection and both encoding
        /// properties.
        /// </summary>
        private static Object m_lock = new Object();
        private static string m_ApplicationPath;
        /// <summary>
        /// Off also marks the value as not yet read, so when the configured mode is itself Off the
        /// section is read again on every access.
        /// </summary>
        private static SessionStateMode m_SessionMode = SessionStateMode.Off;
        private static string m_LoginUrl;
        private static string m_ErrorPageUrl;
        /// <summary>
        /// This default is kept when the customErrors section is absent, because only a found
        /// section overwrites it.
        /// </summary>
        private static CustomErrorsMode m_ErrorPageMode = CustomErrorsMode.RemoteOnly;

        private static Encoding m_RequestEncoding;
        private static Encoding m_ResponseEncoding;

        public static string ApplicationPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_ApplicationPath))
                {
                    HttpContext httpcontext = ZalraVia.WebFx.Application.AppLoader.EbpWebAppContext.HttpContext;
                    string apppath = httpcontext.Request.ApplicationPath;
                    // Example: a root application's "/" stays "/", while "/Shop" becomes "/Shop/",
                    // so CSSPath yields "/Shop/CssFiles/".
                    if (apppath != "/")
                        apppath += "/";
                    m_ApplicationPath = apppath;

                }
                return m_ApplicationPath;
            }
        }
        public static string AppPhysicalPath
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }
        public static SessionStateMode SessionMode
        {
            get
            {
                if (m_SessionMode == SessionStateMode.Off)
                {
                    System.Web.Configuration.SessionStateSection section = System.Configuration.ConfigurationManager.GetSection("system.web/sessionState") as System.Web.Configuration.SessionStateSection;
                    m_SessionMode = section.Mode;
                }
                return m_SessionMode;
            }
        }

        public static string LoginUrl
        {
            get
            {
                if (string.IsNullOrEmpty(m_LoginUrl))
                {
                    lock (m_lock)
                    {
                        System.Web.Configuration.AuthenticationSection section = System.Configuration.ConfigurationManager.GetSection("system.web/authentication") as System.Web.Configuration.AuthenticationSection;
                        // With no authentication section there is no login URL to return, so this
                        // throws ConfigurationErrorsException.
                        if (section == null)
                            throw new ConfigurationErrorsException("no find system.web/authentication section in config file.");
                        m_LoginUrl = section.Forms.LoginUrl;
                    }
                }
                return m_LoginUrl;
            }
        }
        public static string ErrorPageUrl
        {
            get
            {
                if (string.IsNullOrEmpty(m_ErrorPageUrl))
                {
                    FillCustomErrorsSection();
                }
                return m_ErrorPageUrl;
            }
        }
        public static CustomErrorsMode ErrorPageMode
        {
            get
            {
                // Tests the URL field and not the mode, because FillCustomErrorsSection sets both
                // in one call.
                if (string.IsNullOrEmpty(m_ErrorPageUrl))
                {
                    FillCustomErrorsSection();
                }
                return m_ErrorPageMode;
            }
        }
        private static void FillCustomErrorsSection()
        {
            lock (m_lock)
            {
                System.Web.Configuration.CustomErrorsSection section = System.Configuration.ConfigurationManager.GetSection("system.web/customErrors") as System.Web.Configuration.CustomErrorsSection;
                // Fallback used only when no customErrors section is found.
                string pageUrl = "~/INDEX.ASPX";
                if (section != null)
                {
                    pageUrl = section.DefaultRedirect;
                    // The mode is taken from the same section so that it matches the redirect URL.
                    m_ErrorPageMode = section.Mode;
                }
                m_ErrorPageUrl = pageUrl;
            }
        }

        public static Encoding RequestEncoding
        {
            get
            {
                // Fast path with no lock once the encoding is cached.
                if (m_RequestEncoding != null)
                    return m_RequestEncoding;
                lock (m_lock)
                {
                    // Checked again inside the lock so that a thread that waited does not read the
                    // config a second time.
                    if (m_RequestEncoding != null)
                        return m_RequestEncoding;
                    GlobalizationSection section = System.Configuration.ConfigurationManager.GetSection("system.web/globalization") as System.Web.Configuration.GlobalizationSection;
                    if (section != null)
                    {
                        m_RequestEncoding = section.RequestEncoding;
                    }
                    else
                    {
                        // UTF-8 is used when the globalization section is absent.
                        m_RequestEncoding = Encoding.UTF8;
                    }
                }
                return m_RequestEncoding;
            }
        }
        public static Encoding ResponseEncoding
        {
            get
            {
                if (m_ResponseEncoding != null)
                    return m_ResponseEncoding;
                lock (m_lock)
                {
                    // Same double check as RequestEncoding, using the same shared lock.
                    if (m_ResponseEncoding != null)
                        return m_ResponseEncoding;
                    GlobalizationSection section = System.Configuration.ConfigurationManager.GetSection("system.web/globalization") as System.Web.Configuration.GlobalizationSection;
                    if (section != null)
                    {
                        m_ResponseEncoding = section.ResponseEncoding;
                    }
                    else
                    {
                        m_ResponseEncoding = Encoding.UTF8;
                    }
                }
                return m_ResponseEncoding;
            }
        }
        public static string CSSPath
        {
            get
            {
                // Plain concatenation works because ApplicationPath always ends in "/".
                return ApplicationPath + "CssFiles/";
            }
        }
        public static string JScriptPath
        {
            get
            {
                return ApplicationPath + "ScriptFiles/";
            }
        }
        public static string ImagesPath
        {
            get
            {
                return ApplicationPath + "images/";
            }
        }
    }
}
