/*
 * Handles paths relative to one prototype's workpath. A relative path is joined to the workpath
 * with CombinURL to give a web path, and WebResourceLoader then maps that web path to a physical
 * path. GetFile returns an EbpFile whether or not the file exists, so callers must check Exists.
 */
using System;
using System.IO;
using System.Web;
using ZalraVia.WebFx.App_Prototype;

namespace ZalraVia.WebFx.Resource
{
    public class PrototypeResourceLoader:AbstractResourceLoader
    {
        private WebResourceLoader m_WebResourceLoader;
        private String m_workpath;

        public String Workpath {
            get { return m_workpath; }
        }

        public PrototypeResourceLoader( HttpContext context, String workpath)
        {
            m_WebResourceLoader = new WebResourceLoader(context);
            m_workpath = workpath;
        }

        public String ConvertToWebRootRelativePath(String relativePath)
        {
            // For example, workpath "/apps/base" and "js/a.js" give "/apps/base/js/a.js". An empty
            // workpath returns the relative path unchanged.
            return AbstractResourceLoader.CombinURL(m_workpath, relativePath);
        }
        /// <summary>
        /// 把相对workpath下的路径转化为绝对物理路径
        /// </summary>
        /// <param name="relativePath">相对workpath下的路径</param>
        /// <returns></returns>
        public String GetPhysicalPath(String relativePath)
        {
            String path = ConvertToWebRootRelativePath(relativePath);
            String physical = m_WebResourceLoader.GetPhysicalPath(path);
            return physical;
        }
        /// <summary>
        /// 按相对workpath下的路径获取文件对象
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public EbpFile GetFile(String relativePath)
        {
            String path = GetPhysicalPath(relativePath);
            return new EbpFile(path);
        }
        /// <summary>
        /// 按相对路径检查文件是否存在
        /// </summary>
        /// <param name="relativePath"></param>
        /// <returns></returns>
        public bool IsFileExist(String relativePath)
        {
            String path = GetPhysicalPath(relativePath);
            // Checks the file with File.Exists on the mapped path, without any FormatPath
            // normalization.
            return File.Exists(path);
        }
        /// <summary>
        /// 主要用于链接检查
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public bool IsURLExist(String url)
        {
            // Unlike IsFileExist, this goes through WebResourceLoader.IsURLExist, which first
            // normalizes with FormatPath and returns false for an empty joined URL.
            url = AbstractResourceLoader.CombinURL(m_workpath, url);
            return m_WebResourceLoader.IsURLExist(url);
        }
    }
}
