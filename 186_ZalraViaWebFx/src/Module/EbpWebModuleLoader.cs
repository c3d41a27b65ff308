/*
 * Finds and builds the application's modules. For each directory listed in the app config, it
 * loads module.xml from that directory and module.extend.xml from a same-named folder under the
 * app's "modules" extension root. It merges the two into an EbpWebModuleConfig, wraps that in an
 * EbpWebModule, and stores the result by module name. The module table stays empty until
 * LoadModules runs, which EbpWebApplication.InitApp does.
 */
using System;
using log4net;
using System.Web;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using ZalraVia.WebFx.Application;
using ZalraVia.EbpFx.Utility;
using ZalraVia.Configuration.XmlLoader;
using ZalraVia.WebFx.Resource;
using ZalraVia.Commons.Container;
using ZalraVia.Configuration.Utils;
using ZalraVia.EbpFx.Exceptions;

namespace ZalraVia.WebFx.Module
{
    /// <summary>
    /// 模块加载器，启动时扫描Module，整理数据进行静态初始化，以备服务器请求时快速反应
    /// 
    /// module的装载分为两次装载，第一次装载基础Module,第二次装载扩展module
    /// </summary>
    public class EbpWebModuleLoader
    {
        protected const string ModulesExtendRootName = "modules";

        private IEbpWebAppContext m_context;

        /// <summary>
        /// Keyed by ModuleName, ignoring case. A later directory whose module has the same name
        /// replaces the earlier entry.
        /// </summary>
        private DictionaryIgnoreCase<string, IEbpWebModule> m_Modules = new DictionaryIgnoreCase<string, IEbpWebModule>();

        private WebResourceLoader m_WebResourceLoader;

        private string m_ExtendedModulesPath;

        public EbpWebModuleLoader(IEbpWebAppContext contex)
        {
            this.m_context = contex;
            this.m_WebResourceLoader = new WebResourceLoader(contex.HttpContext);
            // ApplicationRootPath must already be set, which is why AbstractWebApplication creates
            // this loader after reading the prototype app.
            this.m_ExtendedModulesPath = AbstractResourceLoader.CombinURL(m_context.ApplicationRootPath, ModulesExtendRootName);
        }


        public IEbpWebAppContext EbpWebAppContext
        {
            get
            {
                return this.m_context;
            }
        }

        public DictionaryIgnoreCase<string, IEbpWebModule> Modules
        {
            get
            {
                return this.m_Modules;
            }
        }

        public string ModulesExtendedRootPath
        {
            get
            {
                return this.m_ExtendedModulesPath;
            }
        }

        public string GetModuleExtendedPath(string ModuleName)
        {
            // A name with a slash after its first character is treated as a module path and
            // reduced to its last segment. A name starting with a slash is used unchanged.
            if (ModuleName.IndexOf("/") > 0)
                ModuleName = GetModuleNameByPath(ModuleName);//兼容代码，之前是直接传入Module Path

            return AbstractResourceLoader.CombinURL(this.m_ExtendedModulesPath,ModuleName);
        }

        /// <summary>
        /// 根据Module的路径得到名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetModuleNameByPath(string path)
        {
            path = AbstractResourceLoader.FormatPath(path, true);
            // Drops the trailing character and keeps the text after the last slash. For example,
            // if FormatPath returns "D:/site/mods/order/", the result is "order". Text without a
            // slash is returned whole.
            string formatPath = path.Substring(0, path.Length - 1);
            return formatPath.Substring(formatPath.LastIndexOf("/") + 1);
        }

		/// <summary>
		/// 装载Module
        /// 预先将所有的Module配置装入临时Module配置队列,然后再创建Module,使得Moudle.extend装载时,Module是可获得的
		/// </summary>
        public void LoadModules()
        {
            List<string> Modules = m_context.ApplicationCfg.ModulesPaths;
            foreach (string basePath in Modules)
            {
                EbpWebModuleConfig ModuleConfig = GetModuleConfig(basePath);

                if (ModuleConfig != null)
                {
                    //构建Module类
                    IEbpWebModule Module = new EbpWebModule(this, ModuleConfig);
                    this.m_Modules[Module.ModuleName] = Module;
                }
            }
        }

        protected EbpWebModuleConfig GetModuleConfig(string path)
        {
            // The configured path is tested as a file-system directory, and a missing one stops
            // loading with ConfigurationException.
            if (!Directory.Exists(path)) throw new ConfigurationException("can't find module's Directory:" + path, null);

            string baseModule = AbstractResourceLoader.FormatPath(path, true);
            // The directory path goes through GetModuleExtendedPath, so its last segment selects
            // the extension folder.
            string extModule = GetModuleExtendedPath(path);
            baseModule = AbstractResourceLoader.CombinURL(baseModule, "module.xml");
            extModule = AbstractResourceLoader.CombinURL(extModule, "module.extend.xml");

            string moduleConfigFilePhysicalPath = m_WebResourceLoader.GetPhysicalPath(baseModule);
            string moduleExtendConfigNamePhysicalpath = m_WebResourceLoader.GetPhysicalPath(extModule);
            try
            {
                XmlDocument xDocBase = XmlUtils.LoadXml(moduleConfigFilePhysicalPath);
                XmlDocument xDocExtend = XmlUtils.LoadXml(moduleExtendConfigNamePhysicalpath);
                XmlDocument xDocMerge = XmlMerge.MergeXmlDocument(xDocBase, xDocExtend);
                EbpWebModuleConfig moduleCfg = new EbpWebModuleConfig(path, xDocMerge);
                return moduleCfg;
            }
            catch (System.Exception ee)
            {
                ee.ToString();
            }
            // Any exception while loading, merging or parsing, such as one from a bad createDate,
            // gives a config with only the path set, so the module is still registered.
            return new EbpWebModuleConfig(path, null);
        }
    }
}
