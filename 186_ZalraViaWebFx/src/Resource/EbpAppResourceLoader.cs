/*
 * Resolves resources across a chain of application prototypes. The constructor walks from the
 * given prototype up through Parent and keeps each prototype's resource loader, so the list runs
 * from the most specific prototype to the root. Each lookup asks every loader for the relative
 * path and keeps only files that exist. GetFile and GetRealURL stop at the first hit, while
 * GetFiles and resolveAppFolder collect every hit. For paths containing the ${ebp.app}
 * placeholder, only the text after the placeholder is resolved and any text before it is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZalraVia.WebFx.App_Prototype;

namespace ZalraVia.WebFx.Resource
{
    /// <summary>
    /// Ebp应用资源的加载器。
    /// </summary>
    public class EbpAppResourceLoader : AbstractResourceLoader
    {
        private const string _AppPathPlaceholder = "${ebp.app}";

        private List<PrototypeResourceLoader> m_PrototypeLoader;

        public EbpAppResourceLoader(PrototypeApp prototype)
        {
            m_PrototypeLoader = new List<PrototypeResourceLoader>();
            // A null prototype leaves the list empty, so every lookup returns null or an empty
            // array.
            for (PrototypeApp app = prototype; app != null; app = app.Parent)
            {
                m_PrototypeLoader.Add(app.ResourceLoader);
            }
        }

        /// <summary>
        /// 从应用原型中查找文件，如果查找到多个，则返回多个
        /// </summary>
        /// <param name="relativePath">资源相对应用之workpath下的路径（相对资源路径）</param>
        /// <returns>返回相匹配的EbpFile列表</returns>
        public EbpFile[] GetFiles(String relativePath)
        {
            List<EbpFile> list = new List<EbpFile>();
            foreach (PrototypeResourceLoader loader in m_PrototypeLoader)
            {
                EbpFile ef = loader.GetFile(relativePath);
                if (ef != null && ef.Exists)
                {
                    list.Add(ef);
                }
            }
            // Returns an empty array when no prototype has the file. Hits appear in chain order.
            return list.ToArray();
        }
        /// <summary>
        /// 从应用原型中查找文件，如果查找到有，就直接返回第一个
        /// </summary>
        /// <param name="relativePath">资源相对应用之workpath下的路径（相对资源路径）</param>
        /// <returns>返回相匹配的EbpFile或NULL</returns>
        public EbpFile GetFile(String relativePath)
        {
            foreach (PrototypeResourceLoader loader in m_PrototypeLoader)
            {
                EbpFile ef = loader.GetFile(relativePath);
                if (ef != null && ef.Exists)
                {
                    return ef;
                }
            }
            return null;
        }
        /// <summary>
        /// 从应用原型中依次查找文件，返回第一个存在的文件的WEB访问路径
        /// </summary>
        /// <param name="relativePath">资源相对应用之workpath下的路径（相对资源路径）</param>
        /// <returns>返回相匹配的WEB访问路径或NULL</returns>
        public String GetRealURL(String relativePath)
        {
            foreach (PrototypeResourceLoader loader in m_PrototypeLoader)
            {
                EbpFile ef = loader.GetFile(relativePath);
                if (ef != null && ef.Exists)
                {
                    // Returns the web path formed from that prototype's workpath and the relative
                    // path, not the physical path.
                    return loader.ConvertToWebRootRelativePath(relativePath);
                }
            }
            return null;
        }

        public string resolveFilePath(String path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            if (!path.Contains(_AppPathPlaceholder)) return path;
            // For example, "css/${ebp.app}/theme/a.css" yields subPath "/theme/a.css". The "css/"
            // prefix is dropped, and the result is null if no prototype has the file.
            String subPath = path.Substring(path.IndexOf(_AppPathPlaceholder) + _AppPathPlaceholder.Length);
            return GetRealURL(subPath);
        }
        /// <summary>
        /// 将path中的应用路径占位符展开为各应用原型中存在的WEB访问路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string[] resolveAppFolder(String path)
        {
            // A null or empty path, or a path without the placeholder, comes back unchanged as a
            // one-element array.
            if (string.IsNullOrEmpty(path)) return new string[] { path };
            if (!path.Contains(_AppPathPlaceholder)) return new string[] { path };
            String subPath = path.Substring(path.IndexOf(_AppPathPlaceholder) + _AppPathPlaceholder.Length);
            List<string> list = new List<string>();
            foreach (PrototypeResourceLoader loader in m_PrototypeLoader)
            {
                EbpFile ef = loader.GetFile(subPath);
                if (ef != null && ef.Exists)
                {
                    list.Add(loader.ConvertToWebRootRelativePath(subPath));
                }               
                
            }      
            // The array may be empty when no prototype reports the sub-path as existing. Otherwise
            // it holds one web path per matching prototype, in chain order.
            return list.ToArray();
        }

        public String[] resolveMatchPath(String path)
        {
            //过滤掉不合理的配置
            if (string.IsNullOrEmpty(path)) return new String[] { path };
            // A path is expanded only when it has both the placeholder and an asterisk; otherwise
            // it is returned unchanged.
            if (!path.Contains(_AppPathPlaceholder) || !path.Contains("*")) return new String[] { path };
            int split = path.LastIndexOf("/");
            String tmpPath = path.Substring(0, split + 1);
            String tmpMatch = path.Substring(split + 1);

            String[] allPath = resolveAppFolder(tmpPath);
            for (int i = 0; i < allPath.Length; i++)
            {
                allPath[i] += tmpMatch;
            }
            return allPath;
        }

     }
}
