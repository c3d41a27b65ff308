/*
 * Base class for the web application object. The constructor keeps the request context and config,
 * and publishes the physical root as the "user.dir" property. InitApp then builds the prototype
 * app, the two resource loaders and the module loader, and installs the XML config loader
 * globally. Subclasses supply the physical root, URL resolution and the module table. Until
 * InitApp has run, every loader, name and path exposed here is null.
 */
using System;
using log4net;
using System.Web;
using ZalraVia.EbpFx.Application;
using ZalraVia.EbpFx.Config;
using ZalraVia.WebFx.Resource;
using ZalraVia.WebFx.Module;
using ZalraVia.WebFx.Config;
using ZalraVia.WebFx.App_Prototype;
using ZalraVia.Commons.Container;
using ZalraVia.Configuration.Loader;
using ZalraVia.Configuration.Utils;
using ZalraVia.Configuration.XmlLoader;
using ZalraVia.Commons;


namespace ZalraVia.WebFx.Application
{
    public abstract class AbstractWebApplication : EbpApplication, IEbpWebAppContext
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AbstractWebApplication));

        /// <summary>
        /// Backs the HttpContext property. It must be set before PhysicalRootPath is read, because
        /// an override such as the one in EbpWebApplication maps its path through it.
        /// </summary>
        protected HttpContext m_context;//请求的上下文  HttpContext

        protected EbpAppResourceLoader m_ResourceLoader;//应用资源加载器

        protected WebResourceLoader m_WebResourceLoader;//Web资源加载器

        protected EbpWebAppConfig m_ApplicationCfg;//配置文件

        protected string m_ApplicationName;

        protected string m_ApplicationPath;

        protected EbpWebModuleLoader m_ModuleLoader;//应用模块管理器

        protected PrototypeApp m_PrototypeApp;

        protected AbstractWebApplication(HttpContext context,EbpWebAppConfig cfg)
            :base(cfg)
        {
            this.m_context = context;
            // The virtual PhysicalRootPath is read from inside this constructor, so the subclass
            // override runs before the subclass constructor body. That is why m_context is
            // assigned on the line above.
            Ebp.SetProperty("user.dir", this.PhysicalRootPath);//设置把当前工作目录为应用的物理路径

            this.m_ApplicationCfg = cfg;
        }

        public override void InitApp()
        {
            base.InitApp();//初始化EbpApplication

            PrototypeDefinition definition = m_ApplicationCfg.PrototypeDefinition;
            // An abstract prototype definition is rejected before any loader is created.
            if (definition.IsAbstract)
            {
                throw new System.Exception("不能创建Abstract类型的App！");
            }
            this.m_PrototypeApp = new PrototypeApp(m_context, definition);
            // The name and path come from the prototype app. They must be set before the module
            // loader below is created, because its constructor reads ApplicationRootPath.
            this.m_ApplicationName = m_PrototypeApp.ApplicationName;
            this.m_ApplicationPath = m_PrototypeApp.ApplicationPath;

            this.m_ResourceLoader = new EbpAppResourceLoader(m_PrototypeApp);
            this.m_WebResourceLoader = new WebResourceLoader(m_context);

            this.m_ModuleLoader = new EbpWebModuleLoader(this);

            // Registers a process-wide loader whose methods reach the current app through
            // AppLoader, not through this instance.
            ConfigFileLoaderManager.SetConfigFileLoader(new XmlConfigLoader());
        }

        public void Start()
        {
        }

        public void Stop()
        {

        }

        public HttpContext HttpContext
        {
            get
            {
                return this.m_context;
            }
        }

        /// <summary>
        /// 虚拟磁盘上定义的应用资源加载器
        /// </summary>
        public EbpAppResourceLoader AppResourceLoader
        {
            get
            {
                return this.m_ResourceLoader;
            }
        }

        /// <summary>
        /// Web服务上定义的应用资源加载器
        /// </summary>
        public WebResourceLoader WebResourceLoader
        {
            get
            {
                return this.m_WebResourceLoader;
            }
        }

        public EbpWebAppConfig ApplicationCfg
        {
            get
            {
                return this.m_ApplicationCfg;
            }
        }

        public string ApplicationName
        {
            get
            {
                return this.m_ApplicationName;
            }
        }

        public string ApplicationRootPath
        {
            get
            {
                return this.m_ApplicationPath;
            }
        }

        public PrototypeApp PrototypeApp
        {
            get
            {
                return this.m_PrototypeApp;
            }
        }
        
        /// <summary>
        /// 根据应用相对URL地址，得到真实URL地址
        /// </summary>
        /// <param name="urlInApp"></param>
        /// <returns></returns>
        public abstract string GetRealURLInApp(string urlInApp);

        /// <summary>
        /// 在当前应用中安装的Module列表
        /// </summary>
        public abstract DictionaryIgnoreCase<string, IEbpWebModule> Modules { get;}

      


    }
}
