/*
 * Rewrites or redirects requests according to the url-mapping table from the application
 * configuration. The table is fetched from AppLoader.EbpWebAppContext on the first Rewrite call
 * and kept for the instance's later calls. The request's app-relative path, without its leading
 * "~", is looked up in the table. A hit with a non-empty destination is logged and then either
 * redirected on the client or rewritten on the server.
 */
using System;
using System.Web;
using ZalraVia.WebFx.Application;
using ZalraVia.Commons.Container;
using ZalraVia.WebFx.Config;

namespace ZalraVia.WebFx.Urls
{
    public class Rewriter
    {
        private DictionaryIgnoreCase<String, EbpWebURLMappingItem> m_UrlRewriterMap;
        private bool m_Inited = false;
        private static String m_VirtualPath = null;

        private void InitMe()
        {
            if (!m_Inited)
            {
                IEbpWebAppContext context = AppLoader.EbpWebAppContext;
                m_UrlRewriterMap = context.ApplicationCfg.EbpURLConfig.URLRewriteMap;
                m_Inited = true;
            }
        }

        public bool Rewrite(object sender, EventArgs arg)
        {
            InitMe();
            HttpApplication app = sender as HttpApplication;
            bool result = RewriteURL(app.Context);
            // The result is inverted: Rewrite returns false when the request was handled and true
            // when it was left alone.
            if (result) return false;
            return true;
        }

        private bool RewriteURL(HttpContext context)
        {
            String path = context.Request.AppRelativeCurrentExecutionFilePath;
            // For example, "~/news.aspx" becomes "/news.aspx", so mapping source keys need a
            // leading slash to match.
            String filePath = path.Substring(1);
            if (!m_UrlRewriterMap.ContainsKey(filePath)) return false;
            EbpWebURLMappingItem item = m_UrlRewriterMap[filePath];
            if (item != null && !string.IsNullOrEmpty(item.Destination))
            {
                DynamicURLLogger.Instance.AddLog(filePath, item.Destination);

                String destPath = item.Destination;
                if (item.IsRedirect)
                {
                    // The virtual path is static and taken from the first request that redirects.
                    // A root application "/" is stored as "" so that "/" plus "/x" does not give
                    // "//x".
                    if (m_VirtualPath == null) 
                    {
                        m_VirtualPath = context.Request.ApplicationPath;
                        m_VirtualPath = (m_VirtualPath == "/") ? "" : m_VirtualPath;
                    }
                    // Response.Redirect with only a URL argument ends the response after sending
                    // the redirect.
                    context.Response.Redirect(m_VirtualPath + destPath);
                }
                else
                {
                    context.RewritePath(destPath);     //该方法在服务器内部重写路径，而不是操控客户端跳转。
                }
                return true;
            }
            return false;
        }

    }
}
