/*
 * Acts as the ASP.NET application class. On start it sets up log4net, runs AppLoader
 * initialization, and then forwards each application, session and request pipeline event to the
 * framework context's FireEvent under a fixed event-name string. The context is read from the
 * static AppLoader.EbpWebAppContext on every event, so event dispatch depends on what
 * initialization left there. A static flag makes the first BeginRequest also raise a
 * BeginFirstRequest event before the normal one. Every handler is virtual, so a derived global
 * class can override single events.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using ZalraVia.WebFx.Logger;
using log4net;


namespace ZalraVia.WebFx
{
    /// <summary>
    /// Web 应用程序的全局对象。
    /// 应用程序、Session及请求的各个事件通过 FireEvent 分发给已加载的模块处理。
    /// </summary>
    public class EbpGlobal : System.Web.HttpApplication
    {
        /// <summary>
        /// Reads the static context again on every access rather than keeping a copy, so each event
        /// uses whatever context AppLoader currently exposes.
        /// </summary>
        private Application.IEbpWebAppContext EbpApp
        {
            get { return ZalraVia.WebFx.Application.AppLoader.EbpWebAppContext; }
        }

        /// <summary>
        /// 日志记录对象
        /// </summary>
        static log4net.ILog logger = LogManager.GetLogger(typeof(EbpGlobal));
        /// <summary>
        /// 程序启动。
        /// </summary>
        protected virtual void Application_Start(object sender, EventArgs e)
        {
            // Writes to the ASP.NET trace, because log4net has not been configured at this point.
            Context.Trace.Write("EbpApp",
                "AppStart at " + DateTime.Now);
            // Throws FileNotFoundException when the log4net config file is missing. In that case
            // startup stops before the framework loader runs and before ApplicationStart is fired.
            Log4netLoader.InitLog4net(this.Context);
            logger.Info("ApplicationStart at " + DateTime.Now);

            //Ebp框架应用程序初始化
            Application.AppLoader loader = new Application.AppLoader(Context);
            // Initialization runs before ApplicationStart is fired.
            loader.InitializeGlobalApplication();

            // Application and session events pass this object as the sender, while the request
            // events pass on the sender supplied by ASP.NET.
            EbpApp.FireEvent("ApplicationStart", this, e);
        }
        /// <summary>
        /// 程序释放。
        /// </summary>
        protected virtual void Application_End(object sender, EventArgs e)
        {
            EbpApp.FireEvent("ApplicationEnd", this, e);
        }
        /// <summary>
        /// 处理未经处理的异常。
        /// </summary>
        protected virtual void Application_Error(object sender, EventArgs e)
        {
            try
            {
                // Any exception thrown while dispatching ApplicationError is discarded, so error
                // handling cannot raise a second error out of the error event.
                EbpApp.FireEvent("ApplicationError", sender, e);
            }
            catch { ; }
        }
        /// <summary>
        /// 访问本应程序的Session开始
        /// </summary>
        protected virtual void Session_Start(object sender, EventArgs e)
        {
            EbpApp.FireEvent("SessionStart", this, e);
        }
        /// <summary>
        /// 访问本应用程序的Session结束
        /// </summary>
        protected virtual void Session_End(object sender, EventArgs e)
        {
            EbpApp.FireEvent("SessionEnd", this, e);
        }
        /// <summary>
        /// Web应用程序中的第一个请求所接收,在ASP.NET 响应对Web应用程序的第一个请求之前。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Application_BeginFirstRequest(object sender, EventArgs e)
        {
            // This is not an ASP.NET pipeline event. It is called only from
            // Application_BeginRequest, once, when the static flag is still set.
            EbpApp.FireEvent("BeginFirstRequest", sender, e);

        }
        /// <summary>
        ///  对应用程序中的每个请求接收
        /// </summary>
        protected virtual void Application_BeginRequest(object sender, EventArgs e)
        {
            // The flag is cleared before BeginFirstRequest is fired, so the first request gets
            // BeginFirstRequest and then BeginRequest, and later requests get only BeginRequest.
            if (m_IsFirstRequest)
            {
                m_IsFirstRequest = false;
                Application_BeginFirstRequest(sender, e);
            }
            EbpApp.FireEvent("BeginRequest", sender, e);
        }
        /// <summary>
        /// 将安全模块设置为验证用户身份
        /// </summary>
        protected virtual void Application_AuthenticateRequest(object sender, EventArgs e)
        {
            EbpApp.FireEvent("AuthenticateRequest", sender, e);
        }
        /// <summary>
        /// 在某一请求的身份验证完成之后发生
        /// </summary>
        protected virtual void Application_PostAuthenticateRequest(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostAuthenticateRequest", sender, e);
        }
        /// <summary>
        /// 将安全模块设置为验证用户的授权
        /// </summary>
        protected virtual void Application_AuthorizeRequest(object sender, EventArgs e)
        {
            EbpApp.FireEvent("AuthorizeRequest", sender, e);
        }
        /// <summary>
        /// 已对授权用户授予访问权
        /// </summary>
        protected virtual void Application_PostAuthorizeRequest(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostAuthorizeRequest", sender, e);
        }
        /// <summary>
        ///  ASP.NET 完成授权事件处理程序，以便缓存模块可以为经过缓存的响应提供请求 
        /// </summary>
        protected virtual void Application_ResolveRequestCache(object sender, EventArgs e)
        {
            EbpApp.FireEvent("ResolveRequestCache", sender, e);
        }
        /// <summary>
        /// ASP.NET 完成授权事件，以便缓存模块可以为经过缓存的响应提供请求
        /// </summary>
        protected virtual void Application_PostResolveRequestCache(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostResolveRequestCache", sender, e);
        }
        /// <summary>
        /// ASP.NET 已将请求映射到相应的事件处理程序。
        /// </summary>
        protected virtual void Application_PostMapRequestHandler(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostMapRequestHandler", sender, e);
        }
        /// <summary>
        /// 与请求相关联的当前状态（如会话状态）将通过安全模块读取
        /// </summary>
        protected virtual void Application_AcquireRequestState(object sender, EventArgs e)
        {
            EbpApp.FireEvent("AcquireRequestState", sender, e);
        }
        /// <summary>
        /// 请求状态已完成
        /// </summary>
        protected virtual void Application_PostAcquireRequestState(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostAcquireRequestState", sender, e);
        }
        /// <summary>
        /// 有一个事件，该事件提供在激活请求处理程序（如 .aspx 页处理程序）前由该请求处理程序完成安全检查的机会
        /// </summary>
        protected virtual void Application_PreRequestHandlerExecute(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PreRequestHandlerExecute", sender, e);
        }
        /// <summary>
        /// 在请求模块处理请求的情况下，由相应的 HTTP 处理程序执行计算结果（例如，aspx 页）
        /// </summary>
        protected virtual void Application_PostRequestHandlerExecute(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostRequestHandlerExecute", sender, e);
        }
        /// <summary>
        /// 为当前请求释放当前状态
        /// </summary>
        protected virtual void Application_ReleaseRequestState(object sender, EventArgs e)
        {
            EbpApp.FireEvent("ReleaseRequestState", sender, e);
        }
        /// <summary>
        /// ASP.NET 已完成对所有请求处理程序的执行，并且请求状态数据已存储
        /// </summary>
        protected virtual void Application_PostReleaseRequestState(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostReleaseRequestState", sender, e);
        }
        /// <summary>
        /// 让接收缓存状态（用于缓存请求处理程序的输出）数据
        /// </summary>
        protected virtual void Application_UpdateRequestCache(object sender, EventArgs e)
        {
            EbpApp.FireEvent("UpdateRequestCache", sender, e);
        }
        /// <summary>
        ///  ASP.NET 已完成 UpdateRequestCache 步骤的执行
        /// </summary>
        protected virtual void Application_PostUpdateRequestCache(object sender, EventArgs e)
        {
            EbpApp.FireEvent("PostUpdateRequestCache", sender, e);
        }
        /// <summary>
        ///  ASP.NET 请求管道的末尾被接收
        /// </summary>
        protected virtual void Application_EndRequest(object sender, EventArgs e)
        {
            EbpApp.FireEvent("EndRequest", sender, e);
        }
        /// <summary>
        /// The flag is static, so it is shared by every EbpGlobal instance in the application
        /// domain and flips from true to false only once.
        /// </summary>
        static private bool m_IsFirstRequest = true;
    }
}
