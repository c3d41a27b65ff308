/*
 * Boots and refreshes the single web application. InitializeGlobalApplication builds an
 * EbpWebAppConfig from the bootstrap file, creates an EbpWebApplication, stores it in a static
 * field and calls its InitApp. The static EbpWebAppContext property is how the rest of the
 * framework reaches that app, and Instance returns the most recently constructed loader. Every
 * LoadEbpApplication overload ends in the same parameterless path.
 */
using System;
using log4net;
using System.IO;
using System.Xml;
using ZalraVia.WebFx.Config;
using ZalraVia.EbpFx.Services;
using ZalraVia.EbpFx.Config;
using System.Web;
using ZalraVia.EbpFx.Exceptions;
using ZalraVia.EbpFx.Application;
using ZalraVia.Commons;
using ZalraVia.WebFx.App_Prototype;
using ZalraVia.Configuration.Loader;

namespace ZalraVia.WebFx.Application
{
    /// <summary>
    /// 读取app.config文件
    /// 创建EbpApplication
    /// </summary>
    public class AppLoader : EbpApplicationLoader, Refreshable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(AppLoader));

        /// <summary>
        /// Assigned before InitApp runs, so code reached during initialization, such as
        /// XmlConfigLoader, can already read it. After a failed InitApp it still refers to the
        /// partly initialized app.
        /// </summary>
        private static IEbpWebAppContext m_CurrentApp = null;

        private static AppLoader m_AppLoader = null;

        private HttpContext m_Context;

        public static IEbpWebAppContext EbpWebAppContext
        {
            get
            {
                if (m_CurrentApp == null) throw new Exception("You must initialize object 'Application' before get it!");
                return m_CurrentApp;
            }
        }

        public static AppLoader Instance
        {
            get { return m_AppLoader; }
        }

        public AppLoader(HttpContext context)
        {
            // Each new loader replaces the static Instance.
            m_AppLoader = this;
            this.m_Context = context;
        }

        public void InitializeGlobalApplication()
        {
            logger.Info("开始初始化应用程序定义！");
            try
            {
                m_CurrentApp = CreateWebApplication();
                m_CurrentApp.InitApp();//初始化应用
            }
            catch (Exception ex)
            {
                logger.Error("创建应用App发生错误!" + ex.ToString());
                logger.Error("初始化应用程序失败！即将退出初始化程序！");
                // Any failure, including one while reading the bootstrap file, is rethrown as
                // ConfigurationException with the full exception text as its message.
                throw new ConfigurationException(ex.ToString(), ex);
            }
            logger.Info("应用程序" + m_CurrentApp.ApplicationName + "初始化完成！");
        }

        private EbpWebApplication CreateWebApplication()
        {
            EbpWebAppConfig WebAppCfg = CreateWebAppConfig();
            return new EbpWebApplication(this.m_Context, WebAppCfg);
        }

        public EbpWebAppConfig CreateWebAppConfig()
        {
            // The bootstrap file is the bootstrapConfigLocation app setting, or the default path
            // when that setting is missing or empty. MapPath then turns the virtual path into a
            // physical one.
            string startfile = System.Configuration.ConfigurationManager.AppSettings["bootstrapConfigLocation"];
            if (string.IsNullOrEmpty(startfile))
            {
                //如果Web.Config中的bootstrapConfigLocation没有配置,则采用默认启动配置文件
                startfile = "~/fx_apps/startup.config";
            }

            //获取物理地址
            string startAddress = this.m_Context.Server.MapPath(startfile);

            if (!File.Exists(startAddress))
            {
                string error = "找不到文件:" + startAddress;
                throw new ConfigurationException(error);
            }

            logger.Info("开始加载全局初始化配置文件：" + startAddress);

            //读取环境配置
            BootstrapConfig BootStrapCfg = new BootstrapConfig(startAddress);

            //通过BootstrapConfig.xml 读取App Prototype Config
            PrototypeDefinition definition =PrototypeDefinition.CreatePrototypeDefinition(m_Context, BootStrapCfg);

            //装载 App Prototype Config
            ConfigurationManager.Init(definition);

            //创建WebAPP的配置对象 
            EbpWebAppConfig AppCfg = new EbpWebAppConfig(definition, BootStrapCfg.IsDebugMode);
            return AppCfg;
        }

        public override EbpApplication LoadEbpApplication(string filePath)
        {
            // The argument is ignored, and the app always comes from the bootstrap file.
            return LoadEbpApplication();
        }

        public override EbpApplication LoadEbpApplication(XmlDocument xDoc)
        {
            return LoadEbpApplication();
        }

        public override EbpApplication LoadEbpApplication()
        {
            InitializeGlobalApplication();//初始化环境变量,创建IAppDefinition并赋予m_currentApp
            return (EbpApplication)m_CurrentApp;
        }

        public void Refresh()
        {
            logger.Info("开始刷新Application!");
            // Needs a prior successful initialization, since m_CurrentApp is used without a null
            // check. The old app is disposed before the new one is built.
            m_CurrentApp.Dispose();
            InitializeGlobalApplication();
            logger.Info("刷新Application完成!");
        }
    }
}
