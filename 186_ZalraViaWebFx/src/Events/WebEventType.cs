/*
 * Names of application, session, request pipeline and user logon events, as string constants whose
 * values equal their names. The request constants are named after the ASP.NET HttpApplication
 * events of the same name and follow that pipeline's order. BeginFirstRequest and the three logon
 * constants are not pipeline events.
 */
using ZalraVia.EbpFx.EventFramework;

namespace ZalraVia.WebFx.Events
{
    /// <summary>
    /// 应用程序关键事件类
    /// </summary>
    public class WebEventType
    {
        /// <summary>
        /// 应用程序开始运行事件
        /// </summary>
        public const string ApplicationStart = "ApplicationStart";

        /// <summary>
        /// 应用程序运行结束事件
        /// </summary>
        public const string ApplicationEnd = "ApplicationEnd";

        /// <summary>
        /// 应用程序错误事件
        /// </summary>
        public const string ApplicationError = "ApplicationError";

        /// <summary>
        /// 用户已经进入应用程序站点事件
        /// </summary>
        public const string SessionStart = "SessionStart";

        /// <summary>
        /// 用户已经结束会话，离开应用程序站点事件
        /// </summary>
        public const string SessionEnd = "SessionEnd";

        /// <summary>
        /// 处理调用的第一个HTTP请求开始
        /// </summary>
        public const string BeginFirstRequest = "BeginFirstRequest";
        /// <summary>
        /// 处理当前请求开始
        /// </summary>
        public const string BeginRequest = "BeginRequest";
        /// <summary>
        /// 安全模块已建立当前请求的用户标识。发生之后， URLAuthorizationModule.的
        /// </summary>
        public const string AuthenticateRequest = "AuthenticateRequest";
        /// <summary>
        /// Follows AuthenticateRequest, once the user identity has been set.
        /// </summary>
        public const string PostAuthenticateRequest = "PostAuthenticateRequest";

        /// <summary>
        /// URLAuthorizationModule, 安全模块已验证是否允许该用户访问资源。发生之后 ， 若要通过此 ， 该事件定义自己的安全模块可能需要。
        /// </summary>
        public const string AuthorizeRequest = "AuthorizeRequest";

        /// <summary>
        /// 发生请求，则高速缓存模块后 URLAuthorizationModule, 。
        /// </summary>
        public const string PostAuthorizeRequest = "PostAuthorizeRequest";

        /// <summary>
        /// 发生之后 AuthorizeRequest, ，则对当前请求进行高速缓存和模块。
        /// </summary>
        public const string ResolveRequestCache = "ResolveRequestCache";

        /// <summary>
        /// 发生请求，则创建一个处理程序之后  PostMapRequestHandler
        /// </summary>
        public const string PostResolveRequestCache = "PostResolveRequestCache";

        /// <summary>
        /// 之后发生的，则已创建的处理程序升序排列 ResolveRequestCache 。
        /// </summary>
        public const string PostMapRequestHandler = "PostMapRequestHandler";

        /// <summary>
        /// 每个请求后 PostAoRequestHandler, 的升序排列发生的，则创建数据请求状态 。
        /// </summary>
        public const string AcquireRequestState = "AcquireRequestState";

        /// <summary>
        /// Follows AcquireRequestState, once session state is available.
        /// </summary>
        public const string PostAcquireRequestState = "PostAcquireRequestState";

        /// <summary>
        /// Occurs just before the handler, such as a page, runs.
        /// </summary>
        public const string PreRequestHandlerExecute = "PreRequestHandlerExecute";

        /// <summary>
        /// Occurs just after the handler has finished.
        /// </summary>
        public const string PostRequestHandlerExecute = "PostRequestHandlerExecute";

        /// <summary>
        /// Occurs when the request's session state is stored after the handler.
        /// </summary>
        public const string ReleaseRequestState = "ReleaseRequestState";

        public const string PostReleaseRequestState = "PostReleaseRequestState";

        /// <summary>
        /// Occurs when the response may be stored in the output cache.
        /// </summary>
        public const string UpdateRequestCache = "UpdateRequestCache";

        public const string PostUpdateRequestCache = "PostUpdateRequestCache";

        /// <summary>
        /// The last event of each request.
        /// </summary>
        public const string EndRequest = "EndRequest";

        /// <summary>
        /// The three logon constants have no ASP.NET counterpart, so their meaning rests on the
        /// code that raises them.
        /// </summary>
        public const string UserLogonSuccess = "UserLogonSuccess";

        public const string UserLogonFailed = "UserLogonFailed";

        public const string UserLogout = "UserLogout";
       
    }
}
