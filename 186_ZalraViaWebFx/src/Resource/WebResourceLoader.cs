/*
 * Maps web paths to physical paths under the application root with Server.MapPath, checks whether
 * files exist, and expands the ${webApp.root} placeholder. It depends on the HttpContext passed to
 * the constructor.
 */
using System;
using System.Linq;
using System.IO;
using System.Web;

namespace ZalraVia.WebFx.Resource
{
    /// <summary>
    /// Web用户基本资源文件的加载器
    /// </summary>
    public class WebResourceLoader:AbstractResourceLoader
    {
        private const string _WebAppRootPlaceholder = "${webApp.root}";
        private HttpContext m_context;

        public WebResourceLoader(HttpContext context)
        {
            m_context = context;
        }

        public String GetPhysicalPath(String relativePath)
        {
            // Input is trimmed first. An empty path maps to the root "~/". "~/x" is mapped as
            // given, "/x" becomes "~/x", and any other input such as "x" is also prefixed to
            // "~/x".
            if (string.IsNullOrEmpty(relativePath)) return m_context.Server.MapPath("~/");
            relativePath = relativePath.Trim();
            if (relativePath.StartsWith("~/")) return m_context.Server.MapPath(relativePath);
            if(relativePath.StartsWith("/")) return m_context.Server.MapPath("~"+relativePath);
             return m_context.Server.MapPath("~/" + relativePath);
        }

        public bool IsURLExist(String url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            // FormatPath removes a trailing slash, so "/a/" is checked as the file "/a".
            url = FormatPath(url, false);
            string path = GetPhysicalPath(url);
            return File.Exists(path);
        }
        public bool IsFileExist(String relativePath)
        {
            String path = GetPhysicalPath(relativePath);
            return File.Exists(path);
        }

        public string ResolveWebRootPath(String path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                if (path.Contains(_WebAppRootPlaceholder))
                {
                    // Every occurrence of the placeholder is replaced with the physical path of
                    // the site root.
                    path = path.Replace(_WebAppRootPlaceholder, GetPhysicalPath("/"));
                }
            }
            return path;
        }
    }
}
