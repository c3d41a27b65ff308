/*
 * A module that may be overlaid by an extension directory. The constructor looks for a folder
 * named after the module under the loader's extension root. File and URL lookups try that folder
 * first and fall back to the base module.
 */
using ZalraVia.WebFx.Resource;
using ZalraVia.Commons.Container;
using ZalraVia.EbpFx.Application;

namespace ZalraVia.WebFx.Module
{
    /// <summary>
    /// 模块容器类
    /// </summary>
    public class EbpWebModule
        :AbstractWebModule
    {
        private string m_moduleExtendPath;

        public EbpWebModule(EbpWebModuleLoader loader, EbpWebModuleConfig config)
            :base(loader, config)
        {
            string extendPath = loader.GetModuleExtendedPath(m_ModuleName);
            // The extension path is kept only if it exists and differs, by case-sensitive
            // comparison, from the module's own base path. Otherwise lookups use the base module
            // alone.
            if (m_WebResourceLoader.IsFileExist(extendPath) && string.Compare(m_moduleBasePath, extendPath) != 0) this.m_moduleExtendPath = extendPath;
        }

        /// <summary>
        /// 获取Module中的文件
        /// 如果Module进行了扩展,则新扩展的文件将得到优先级的保证
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public override EbpFile GetModuleFile(string fileName)
        {
            EbpFile f = GetModuleFileInExtendPath(fileName);
            if (f != null && f.Exists)
            {
                return f;
            }
            return base.GetModuleFile(fileName);
        }

        public override string GetModuleURL(string urlInModule)
        {
            EbpFile f = GetModuleFileInExtendPath(urlInModule);
            if (f != null && f.Exists)
            {
               // The URL is built from the extension path, so a file present in both places is
               // served from the extension.
               return AbstractResourceLoader.CombinURL(this.m_moduleExtendPath, urlInModule);
            }
            return base.GetModuleURL(urlInModule);
        }

        private EbpFile GetModuleFileInExtendPath(string fileName)
        {
            // Returns null when there is no extension folder; callers treat null and a missing
            // file alike.
            if(!string.IsNullOrEmpty(this.m_moduleExtendPath))
            {
                string filePath = AbstractResourceLoader.CombinURL(this.m_moduleExtendPath, fileName);
                string phyPath = this.m_WebResourceLoader.GetPhysicalPath(filePath);
                EbpFile retFile = new EbpFile(phyPath);
                return retFile;
            }
            return null;
        }
    }
}
