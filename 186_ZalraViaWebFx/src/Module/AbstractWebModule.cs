/*
 * Base for web modules. The constructor takes the module path from the config, derives the module
 * name from that path through EbpWebModuleLoader.GetModuleNameByPath, and builds a prototype-chain
 * resource loader and a web-root loader from the loader's application context. Module files are
 * found by joining the module path with a relative name and mapping the result to a physical path.
 */
using System;
using System.Web;
using ZalraVia.WebFx.Resource;
using ZalraVia.WebFx.Config;

namespace ZalraVia.WebFx.Module
{
    public abstract class AbstractWebModule : IEbpWebModule
    {
        protected String m_ModuleName;
        protected String m_moduleBasePath;
        protected EbpWebModuleConfig m_ModuleConfig;

        /// <summary>
        /// Searches the application prototype chain and is available to subclasses. The web loader
        /// below maps paths under the site root.
        /// </summary>
        protected EbpAppResourceLoader m_ResourceLoader;
        protected WebResourceLoader m_WebResourceLoader;
        public EbpWebModuleConfig ModuleConfig {
            get {
                return m_ModuleConfig;
            }
        }

        public String ModuleName {
            get { return m_ModuleName; }
        }
        public String ModulePath {
            get { return m_moduleBasePath; }         
        }
        public AbstractWebModule(EbpWebModuleLoader loader, EbpWebModuleConfig config)
        {
            m_ResourceLoader = new EbpAppResourceLoader(loader.EbpWebAppContext.PrototypeApp);
            m_WebResourceLoader = new WebResourceLoader(loader.EbpWebAppContext.HttpContext);
            m_ModuleConfig = config;
            m_moduleBasePath = config.ModulePath;
            m_ModuleName = EbpWebModuleLoader.GetModuleNameByPath(m_moduleBasePath);
        }

        /// <summary>
        /// 获取模块中附加的文件，以模块路径为根的路径。
        /// 调用Web资源加载器
        /// </summary>
        /// <param name="fileName">相对路径，相对模块路径为根目录的路径</param>
        /// <returns></returns>
        public virtual EbpFile GetModuleFile(String fileName)
        {
            // For example, module path "/modules/a" and file "x.aspx" join to "/modules/a/x.aspx",
            // which is then mapped to its physical location. The returned EbpFile may point to a
            // file that does not exist.
            String path = AbstractResourceLoader.CombinURL(m_moduleBasePath, fileName);
            String webPath = m_WebResourceLoader.GetPhysicalPath(path);
            return new EbpFile(webPath);
        }
        /// <summary>
        /// 获取模块中名为urlInModule的WebURL地址
        /// </summary>
        /// <param name="urlInModule"></param>
        /// <returns></returns>
        public virtual String GetModuleURL(String urlInModule)
        {
            EbpFile ef = GetModuleFile(urlInModule);
            if (ef != null && ef.Exists) {
                // Returns the joined web path, not the physical one. When the file does not exist,
                // the method returns null.
                return AbstractResourceLoader.CombinURL(m_moduleBasePath, urlInModule);           
            }
            return null;
        }
    }
}
