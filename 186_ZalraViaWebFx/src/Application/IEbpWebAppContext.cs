/*
 * Contract through which the framework reaches the running web application, as returned by
 * AppLoader.EbpWebAppContext. It exposes the request context, both resource loaders, the
 * configuration, the name and root path, and the prototype the app was created from. It also has
 * start and stop hooks, URL resolution inside the app, and the case-insensitive module table keyed
 * by module name.
 */
using System.Web;
using ZalraVia.WebFx.Config;
using ZalraVia.WebFx.Module;
using ZalraVia.Commons.Container;
using ZalraVia.WebFx.Resource;
using ZalraVia.EbpFx.Application;
using ZalraVia.WebFx.App_Prototype;

namespace ZalraVia.WebFx.Application
{
    public interface IEbpWebAppContext :IEbpApplication
    {
        string ApplicationName
        {
            get;
        }

        /// <summary>
        /// 请求的上下文
        /// </summary>
        HttpContext HttpContext
        {
            get;
        }

        /// <summary>
        /// 虚拟磁盘上定义的应用资源加载器
        /// </summary>
        EbpAppResourceLoader AppResourceLoader
        {
            get;
        }

        /// <summary>
        /// Web服务上定义的应用资源加载器
        /// </summary>
        WebResourceLoader WebResourceLoader
        {
            get;
        }

        EbpWebAppConfig ApplicationCfg
        {
            get;
        }

        /// <summary>
        /// In AbstractWebApplication this is the prototype app's path. EbpWebModuleLoader appends
        /// "modules" to it to form the extension root.
        /// </summary>
        string ApplicationRootPath
        {
            get;
        }

      
        /// <summary>
        /// 创建应用时候的原型
        /// </summary>
        PrototypeApp PrototypeApp
        {
            get;
        }

        void Start();

        void Stop();

        /// <summary>
        /// 根据应用相对URL地址，得到真实URL地址
        /// </summary>
        /// <param name="urlInApp"></param>
        /// <returns></returns>
        string GetRealURLInApp(string urlInApp);

        /// <summary>
        /// 在当前应用中安装的Module列表
        /// </summary>
        DictionaryIgnoreCase<string, IEbpWebModule> Modules { get;}


    }
}
