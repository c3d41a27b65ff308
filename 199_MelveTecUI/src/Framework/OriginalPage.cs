/*
 * Common page base that exposes application paths, a per-page SessionManager, the current user,
 * and thin wrappers that forward script requests to the JavaScript helper class. Most members only
 * pass the page or a control on to JavaScript. ScriptReturnComePage instead builds its own onclick
 * from the request's referrer.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelveTec.UI.Common;
using MelveTec.UI.Security;
using MelveTec.UI.Utility;
using MelveTec.UI.Personalized;
using MelveTec.UI.Cache;


namespace MelveTec.UI.Framework
{
    /// <summary>
    /// 统一编程风格提供基本的功能
    /// </summary>
    public class OriginalPage:Page
    {
        protected Unique well_known { get { return Unique.Instance; } }
        /// <summary>
        /// The application path always ends in exactly one slash: a root application stays "/",
        /// while "/app" becomes "/app/".
        /// </summary>
        protected string _VPath { get { string vpath = Request.ApplicationPath; return vpath == "/" ? vpath : vpath + "/"; } }
        protected string _CssPath { get { return Environal.CSSPath; } }
        protected string _JsPath { get { return Environal.JScriptPath; } }
        protected string _ImagesPath { get { return Environal.ImagesPath; } }


        SessionManager m_SessionManager = null;
        protected SessionManager _Session
        {
            get {
                // Created on first use and reused for the rest of this page instance.
                if (m_SessionManager == null) m_SessionManager = new SessionManager(Session);
                return m_SessionManager;
            }
        }
        protected CurrentUserInfo UserObj
        {
            // A new CurrentUserInfo is built over the session on every read, so each use in a
            // request constructs another one.
            get { return new CurrentUserInfo(Session); }
        }
        public void ScriptShowAlert(string Message)
        {
            JavaScript.ShowAlert(this, Message);
        }
        public void ScriptShowAlert(WebControl c,string msg)
        {
            JavaScript.ShowAlert(c, msg);
        }

        public void ScriptShowConfirm(WebControl c, string msg)
        {
            JavaScript.Confirm(c,msg);
        }
        public void ScriptCloseWindow()
        {
            JavaScript.Close(this);
        }
        public void ScriptCloseWindow(WebControl c)
        {
            JavaScript.Close(c);
        }

        public void ScriptOpenBlankWindow(string Url, string winAtt)
        {
            JavaScript.Open(this,Url , winAtt);
        }
        public void ScriptOpenBlankWindow(WebControl btn,string Url)
        {
            JavaScript.Open(btn, Url);
        }
        public void ScriptHiddenControl(WebControl c)
        {
            JavaScript.Hidden(c);
        }
        public void ScriptReturnComePage(WebControl c) 
        {
            // Only enabled controls get the handler. When the request carries no referrer,
            // ComeFromUrl is null and the script gets an empty href.
            if(c != null && c.Enabled) c.Attributes.Add("onclick",
                    "window.location.href=\""+ComeFromUrl+"\";return false;");
        }
        public void ScriptReturnComePage(HtmlControl c)
        {
            if (c != null && !c.Disabled) c.Attributes.Add("onclick",
                    "window.location.href=\"" + ComeFromUrl + "\";return false;");
        }
        /// <summary>
        /// Null when the browser sent no Referer header.
        /// </summary>
        public string ComeFromUrl { get { return Request.ServerVariables["HTTP_REFERER"]; } }
        /// <summary>
        /// 获取页面焦点
        /// </summary>
        /// <param name="c"></param>
        public void ScriptGetFocus(Control c)
        {
            if (c != null) JavaScript.SetFocus(this, c);
        }
        /// <summary>
        /// 设置当页面有焦点在input域中时按Enter将触发某按钮
        /// </summary>
        /// <param name="input">HtmlInputText或者其他的输入域 </param>
        /// <param name="btn"></param>
        public void ScriptSetPressEnterFire(Control input, WebControl btn)
        {
            // Nothing is attached when either control is missing or the button is disabled.
            if (input == null || btn == null || !btn.Enabled)return;
            JavaScript.SetPressEnterFire(this, input.ClientID, btn.ClientID);
        }
        /// <summary>
        /// 这是一个很有用的工具 当在服务器控件上做一个事件处理函数后 给出如果是一个button 提交按钮 那么请使用cFrom.Click+=new EventHandler(自己写的函数名). 如果这个控件是一个TextBox那么应该使用如下的形式 cFrom.TextChanged+=new EventHandler(Didit);文本框失去焦点时执行.
        /// </summary>
        /// <param name="cTo">接收value的控件</param>
        /// <param name="cFrom">发送value的控件</param>
        public void ScriptGetValueFromInput(Control cTo,WebControl cFrom) 
        {
            JavaScript.SynchroControlValue(cTo, cFrom);
        }

        /// <summary>
        /// 子页继承该基类，构造函数。
        /// </summary>
        public OriginalPage()
            :base(){}
    }
}
