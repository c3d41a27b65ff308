using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelveTec.Utility;

namespace MelveTec.UI.Utility
{
    /// <summary>
    /// The client scripts the pages register: alerts, confirms, opening and closing windows, focus,
    /// and URLs resolved against the application. Alert, open and close are JScriptHelper's.
    /// </summary>
    public class JavaScript
    {
        public static void ShowAlert(Page page, string message) { JScriptHelper.ShowAlert(page, message); }
        public static void ShowAlert(WebControl c, string message) { JScriptHelper.ShowAlert(c, message); }
        public static void Open(WebControl btn, string url) { JScriptHelper.Open(btn, url); }
        public static void Close(WebControl c) { JScriptHelper.Close(c); }
        public static void Close(Page page) { JScriptHelper.Close(page); }

        /// <summary>Asks before the control's click goes on.</summary>
        public static void Confirm(WebControl c, string message)
        {
            c.Attributes.Add("onclick", "if(!confirm('" + HttpUtility.JavaScriptStringEncode(message) + "'))return false;");
        }

        /// <summary>Opens the URL in a new window with the given window attributes when the page loads.</summary>
        public static void Open(Page page, string url, string winAtt)
        {
            string script = "<script type='text/javascript'>window.open('" + HttpUtility.JavaScriptStringEncode(ResolveUrl(page, url)) +
                            "','_blank','" + HttpUtility.JavaScriptStringEncode(winAtt ?? "") + "');</script>";
            page.ClientScript.RegisterStartupScript(page.GetType(), "OpenWindow" + url, script);
        }

        /// <summary>The text made safe inside a script's quoted string.</summary>
        public static string FormatString(string text)
        {
            return HttpUtility.JavaScriptStringEncode(text ?? "");
        }

        public static void Hidden(WebControl c)
        {
            c.Style.Add("display", "none");
        }

        public static void SetFocus(Page page, Control c)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "SetFocus",
                "<script type='text/javascript'>var f=document.getElementById('" + c.ClientID + "');if(f)f.focus();</script>");
        }

        /// <summary>Pressing Enter in the input clicks the button.</summary>
        public static void SetPressEnterFire(Page page, string inputId, string buttonId)
        {
            page.ClientScript.RegisterStartupScript(page.GetType(), "PressEnter" + inputId,
                "<script type='text/javascript'>var i=document.getElementById('" + inputId + "');if(i)i.onkeydown=function(e){e=e||window.event;if(e.keyCode==13){document.getElementById('" +
                buttonId + "').click();return false;}};</script>");
        }

        /// <summary>Whatever is typed into cFrom is copied into cTo.</summary>
        public static void SynchroControlValue(Control cTo, Control cFrom)
        {
            AttributeCollection attributes = cFrom is WebControl ? ((WebControl)cFrom).Attributes : cFrom is HtmlControl ? ((HtmlControl)cFrom).Attributes : null;
            if (attributes == null) return;
            attributes.Add("onchange", "document.getElementById('" + cTo.ClientID + "').value=this.value;");
        }

        /// <summary>"~/x" becomes the path of x in this application; other URLs are returned as they are.</summary>
        public static string ResolveUrl(Page page, string url)
        {
            if (page != null && !string.IsNullOrEmpty(url) && url.StartsWith("~")) return page.ResolveUrl(url);
            return ResolveUrl(url);
        }

        public static string ResolveUrl(string url)
        {
            if (string.IsNullOrEmpty(url) || !url.StartsWith("~")) return url;
            string app = HttpRuntime.AppDomainAppVirtualPath ?? "/";
            return app.TrimEnd('/') + "/" + url.Substring(1).TrimStart('/');
        }
    }
}
