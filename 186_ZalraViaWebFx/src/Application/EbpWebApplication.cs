/*
 * Concrete web application. After the base InitApp has created the module loader, it loads the
 * modules. It takes its physical root from the request context, resolves in-app URLs through the
 * app resource loader, and exposes the module loader's table.
 */
using System.Web;
using ZalraVia.WebFx.Config;
using ZalraVia.Commons.Container;
using ZalraVia.EbpFx.Application;
using ZalraVia.EbpFx.Config;
using ZalraVia.WebFx.Resource;
using ZalraVia.WebFx.Module;
using log4net;
using ZalraVia.WebFx.App_Prototype;

namespace ZalraVia.WebFx.Application
{
    public class EbpWebApplication : AbstractWebApplication
    {
        public EbpWebApplication(HttpContext context,EbpWebAppConfig AppCfg)
            :base(context, AppCfg)
        {
        }

        public override void InitApp()
        {
            base.InitApp();
            this.m_ModuleLoader.LoadModules();
        }

        public override string PhysicalRootPath
        {
            get
            {
                // This is called from the base constructor, so it relies on the context being
                // assigned there first.
                return HttpContext.Server.MapPath("~/");
            }
        }

        public override string GetRealURLInApp(string urlInApp)
        {
            return m_ResourceLoader.GetRealURL(urlInApp);
        }

        public override DictionaryIgnoreCase<string, IEbpWebModule> Modules
        {
            get
            {
                return this.m_ModuleLoader.Modules;
            }
        }
    }
}
