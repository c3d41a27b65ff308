/*
 * Emits client-side JavaScript for Web Forms pages and controls: alerts, confirmations, focus,
 * opening and closing windows, and hiding. Page-level helpers register script blocks through
 * ClientScript, while control-level helpers write an inline onclick or style attribute. Message
 * and URL text goes through HttpUtility.JavaScriptStringEncode before it is placed inside a quoted
 * JavaScript string.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace MelveTec.Utility
{
    public  class JScriptHelper
    {
        private const string ScriptTaget = "<script language=\"javascript\" type=\"text/javascript\">{0}</script>";
        private const string ScriptShowAlert = "<script language=\"javascript\" type=\"text/javascript\">alert(\"{0}\");</script>";
        /// <summary>
        /// 输出警告窗口
        /// </summary>
        /// <param name="page"></param>
        /// <param name="Message"></param>
        public static void ShowAlert(Page page, string Message)
        {
            if (page == null) throw new ArgumentNullException("page");
            if (string.IsNullOrEmpty(Message)) return;
            // Double quotes are first turned into single quotes, then the remaining text is
            // escaped for a JavaScript string literal.
            string jsOut = string.Format(ScriptShowAlert, HttpUtility.JavaScriptStringEncode(Message.Replace("\"", "'")));
            // A fresh GUID key with its dashes removed makes every call register its own block; a
            // repeated type and key would be ignored, so a fixed key would show only the first
            // alert.
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), Guid.NewGuid().ToString().Replace("-", ""), jsOut);
        }
        /// <summary>
        /// 输出警告窗口
        /// </summary>
        /// <param name="c"></param>
        /// <param name="Message"></param>
        public static void ShowAlert(WebControl c, string Message)
        {
            if (c == null) throw new ArgumentNullException("c");
            if (string.IsNullOrEmpty(Message)) return;
            string jsOut = string.Format("alert(\"{0}\");", HttpUtility.JavaScriptStringEncode(Message.Replace("\"", "'")));
            // Add stores the script under the onclick key, so ShowAlert, Confirm, Open,
            // showModalDialog and Close on the same control replace one another and the last call
            // wins.
            c.Attributes.Add("onclick", jsOut);
        }
        /// <summary>
        /// 输出确认信息窗口
        /// </summary>
        /// <param name="c"></param>
        /// <param name="msg"></param>
        public void Confirm(WebControl c, string msg)
        {
            // Disabled controls get no confirmation. Unlike most helpers here, this is an instance
            // method and needs a JScriptHelper object.
            if (c == null || !c.Enabled) return;
            // Returning false when the user cancels stops the click's default action, such as a
            // postback.
            string jsOUt = string.Format("if(!confirm(\"{0}\")) return false;", HttpUtility.JavaScriptStringEncode(msg.Replace("\"", "'")));
            c.Attributes.Add("onclick", jsOUt);
        }
        /// <summary>
        /// 把焦点定位到指定的控件
        /// </summary>
        /// <param name="page"></param>
        /// <param name="c"></param>
        public static void Focus(Page page, Control c)
        {
            if (c == null) return;
            string jsFocus = "function _SetFocus(id){   var o = document.getElementById(id);   if (o != null) o.focus();}";
            jsFocus = string.Format(ScriptTaget, jsFocus);
            string jsSetFocus = "_SetFocus('" + c.ClientID + "');";
            jsSetFocus = string.Format(ScriptTaget, jsSetFocus);
            // Because the keys are fixed, only the first Focus call in a request takes effect. The
            // function goes in a block near the top of the form, and the call goes in a startup
            // script, which runs after the controls are rendered.
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), "CSP-focus-function", jsFocus);
            page.ClientScript.RegisterStartupScript(page.GetType(), "CSP-focus", jsSetFocus);
        }
        /// <summary>
        /// 给按纽增加打开一个外部网页窗口的属性
        /// </summary>
        /// <param name="btn"></param>
        /// <param name="Url"></param>
        public static void Open(WebControl btn, string Url)
        {
            if (btn == null || string.IsNullOrEmpty(Url)) return;
            // return false keeps the button from also posting back after the new window opens.
            btn.Attributes.Add("onclick", "window.open(\"" + HttpUtility.JavaScriptStringEncode(Url) + "\");return false;");
        }
        /// <summary>
        /// 给指定的按纽增加一个弹出窗口的属性
        /// </summary>
        /// <param name="btn"></param> 
        /// <param name="Url"></param>
        /// <param name="WinAtt"></param>
        public static void showModalDialog(WebControl btn, string Url, string WinAtt)
        {
            if (btn == null || string.IsNullOrEmpty(Url)) return;
            string jsOut = string.Format("window.showModalDialog(\"{0}\",'',\"{1}\");return false;", HttpUtility.JavaScriptStringEncode(Url), HttpUtility.JavaScriptStringEncode(WinAtt));
            btn.Attributes.Add("onclick", jsOut);
        }
        /// <summary>
        /// 给指定的按纽添加关闭窗口的属性
        /// </summary>
        /// <param name="c"></param>
        public static void Close(WebControl c)
        {
            if (c != null)
                c.Attributes.Add("onclick", "window.opener=null;if(!window.close())top.close();return false;");
        }

        public static void Close(Page page)
        {
            // The fixed key "closeWindow" registers this script at most once per request.
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), "closeWindow", "<script language=javascript>window.opener=null;if(!window.close())top.close();</script>");
        }
        /// <summary>
        /// 隐藏指定的控件
        /// </summary>
        /// <param name="c"></param>
        public void Hidden(WebControl c)
        {
            if (c != null)
                c.Attributes.Add("style", "visibility:hidden;");
        }

    }
}
