/*
 * Performs login and logout against MemberRuntime and keeps the ASP.NET session and the forms
 * authentication cookie in step with the result. Login calls MemberRuntime.UserLogin; on success
 * it sets a persistent auth cookie and stores the user in the session, then fires UserLogonSuccess
 * or UserLogonFailed on the application context. Logout reverses this and clears the session. The
 * two static handlers take the HttpApplication as sender: one rebuilds a session from an existing
 * auth cookie, and the other logs the user out when a session ends.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using log4net;
using MelveTec.WebSysModule;
using ZalraVia.WebFx.Application;
using ZalraVia.EbpFx.Application;
using MelveTec.Security;


namespace MelveTec.UI.Security
{
    /// <summary>
    /// LogonManager 的摘要说明。
    /// </summary>
    public class LogonManager
    {
        static ILog Logger = LogManager.GetLogger(typeof(LogonManager));
        private HttpSessionState m_Session;
        public LogonManager(System.Web.UI.Page page)
        {
            m_Session = page.Session;
        }

        public LogonManager(System.Web.SessionState.HttpSessionState Session)
        {
            m_Session = Session;
        }

        /// <summary>
        /// 使用cookie中的登陆信息进行登陆
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool LoginWithCookie(object sender, EventArgs args)
        {
            HttpApplication app = sender as HttpApplication;
            // The whole cookie login runs under a lock on the application object. Only an already
            // authenticated request is logged in again, and any error, whether thrown or returned,
            // is logged while the method still returns true.
            lock (app)
            {
                if (app.Context.User.Identity.IsAuthenticated)
                {
                    #region 如果用户已经通过HttpAuth验证，那么进行相关Session初始化

                    string errorMsg = "";
                    LogonManager m = new LogonManager(app.Session);
                    try
                    {
                        // Password is null here, and the Mac slot carries the text "cookie". The
                        // identity name is the value that SetAuthCookie stored at login, which is
                        // the user's GroupCode.
                        m.Login(app.Context.User.Identity.Name, null, "cookie", out errorMsg);
                    }
                    catch (Exception ex)
                    {
                        errorMsg = ex.ToString();
                    }

                    if (!string.IsNullOrEmpty(errorMsg))
                    {
                        Logger.Error("Session Start 使用 cookie登录出错" + errorMsg);
                    }
                    else
                    {
                        Logger.Info("用户:" + app.Context.User.Identity.Name + " 在Session Start 使用cookie登录 成功");
                    }
                    #endregion
                }
            }
            return true;
        }
        /// <summary>
        /// Session结束的时候进行自动登出操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool LogoutSessionEnd(object sender, EventArgs args)
        {
            HttpApplication app = sender as HttpApplication;
            // Logout reads the user from this session and then clears it.
            LogonManager m = new LogonManager(app.Session);
            m.Logout();
            return true;
        }

        /// <summary>
        /// 用户登陆，如果登陆成功面会在会话中保存用户相关信息，如果不成功则返回相关的错误信息
        /// </summary>
        /// <param name="LoginName">登陆名</param>
        /// <param name="Password">登陆密码</param>
        /// <param name="Mac">客户Mac地址</param>
        /// <param name="ErrorMsg">错误信息</param>
        public void Login(string LoginName, string Password, string Mac, out string ErrorMsg)
        {
            LogonEventArgs args = new LogonEventArgs();
            args.LoginName = LoginName;
            args.PassWord = Password;
            // The Mac argument is recorded in the IP field of the event arguments.
            args.IP = Mac;
            UserInfo userInfo = MemberRuntime.UserLogin(LoginName, Password, Mac, out ErrorMsg);
            if (userInfo != null)
            {
                // The persistent cookie carries the GroupCode, not the login name, and
                // LoginWithCookie later passes that value back as the login name.
                FormsAuthentication.SetAuthCookie(userInfo.GroupCode.ToString(), true);
                #region 如果用户登陆成功对Session进行操作

                MelveTec.UI.Cache.SessionManager sessionMan = new MelveTec.UI.Cache.SessionManager(m_Session);
                // The session keys are written for any non-null user, even when ErrorMsg also
                // holds text.
                sessionMan.SetUserInfoPack(userInfo);
                sessionMan.SetSsnUserIDForVFD(userInfo.GroupCode);
                sessionMan["Ssn_UserName"] = userInfo.TrueName;
                // the signed-in user as the patrol handlers (001) read it
                sessionMan["UserID"] = userInfo.GroupCode;
                sessionMan["UserName"] = userInfo.LoginName;
                sessionMan["UserTrueName"] = userInfo.TrueName;

                #endregion

                // A non-null user with a non-empty ErrorMsg keeps the cookie and the session data
                // but falls through and fires UserLogonFailed.
                if (string.IsNullOrEmpty(ErrorMsg))
                {
                    #region 如果没有错误信息就登陆成功触发登陆成功事件
                    IEbpApplication ebpApp = AppLoader.EbpWebAppContext;
                    ebpApp.FireEvent("UserLogonSuccess", this.m_Session, args);
                    #endregion
                    return;
                }
            }
            // Reached for a null user, or for a user returned together with an error message; the
            // event carries that message.
            args.Error = ErrorMsg;
            IEbpApplication _ebpApp = AppLoader.EbpWebAppContext;
            _ebpApp.FireEvent("UserLogonFailed", this.m_Session, args);
        }

        /// <summary>
        /// 用户登出，进行登出操作
        /// </summary>
        public void Logout()
        {
            // Without a UserInfoObj entry nothing is signed out and no event fires, but the
            // session is still cleared.
            UserInfo userInfo = this.m_Session["UserInfoObj"] as UserInfo;
            if (userInfo != null)
            {
                MemberRuntime.UserLogOut(userInfo.GroupCode, userInfo.MAC_Address);
                // Any exception from SignOut is caught so that the logout event and the session
                // clear still run.
                try
                { FormsAuthentication.SignOut(); }
                catch (Exception ex)  { ex.ToString(); }

                #region 触发用户登出事件
                LogonEventArgs args = new LogonEventArgs();
                args.LoginName = userInfo.LoginName;
                args.UserID = userInfo.GroupCode.ToString();
                args.UserName = userInfo.TrueName;
                IEbpApplication _ebpApp = AppLoader.EbpWebAppContext;
                _ebpApp.FireEvent("UserLogout", this.m_Session, args);

                #endregion
            }
            this.m_Session.Clear();
        }
    }


    #region 登陆和登出事件参数
    /// <summary>
    /// Event payload for UserLogonSuccess, UserLogonFailed and UserLogout. Login fills LoginName,
    /// PassWord, IP and, on failure, Error; logout fills LoginName, UserID and UserName.
    /// </summary>
    public class LogonEventArgs : EventArgs
    {
        public LogonEventArgs()
        { }
        public string LoginName;
        public string PassWord;
        public string IP;
        public string UserName;
        public string UserID;
        public string Error;
    }

    #endregion
}
