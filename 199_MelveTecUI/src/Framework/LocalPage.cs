/*
 * Page base class that refuses requests that do not come from the server itself: before load, a
 * remote caller gets an alert script and the response is ended.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace MelveTec.UI.Framework
{
    /// <summary>
    /// 仅在本地访问的页面基类
    /// </summary>
    public class LocalPage : EarlyPage
    {
        protected override void OnPreLoad(EventArgs e)
        {
            base.OnPreLoad(e);
            #region check local access
            // The check runs on every request, postbacks included.
            if (!Request.IsLocal)
            {
                if (!Request.IsLocal)
                {
                    string msg = "本页面只支持服务器本地访问，请登录服务器后再访问本页！";
                    string js = "<script language='javascript'>alert('" + msg + "')</script>";
                    Response.Write(js);
                    // Ending the response stops the rest of the page lifecycle, so the page's own
                    // load handlers never run for a remote caller.
                    Response.End();
                }
            }
            #endregion
        }
    }
}
