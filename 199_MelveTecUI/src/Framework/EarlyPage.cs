/*
 * Page base class, layered over OriginalPage, that applies the user's theme, adds the shared
 * client scripts and offers helpers that attach or register small JavaScript calls. OnPreInit
 * picks the theme from PersonalizeManager using the current user's Uid. OnLoad inserts jquery.js
 * and Egov.js into the header and registers WorkFlowPage.js before raising Load, then marks the
 * response as already expired. The helpers emit calls to the client functions SetMainToUrl,
 * SetToFiredControl and calendar, which must exist in the scripts the page loads.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MelveTec.UI.Common;
using MelveTec.UI.Utility;
using MelveTec.UI.Security;
using MelveTec.UI.DBHelper;
using MelveTec.UI.Personalized;


namespace MelveTec.UI.Framework
{
    /// <summary>
    /// 与母版页链接代码相关的公共基类
    /// </summary>
    public class EarlyPage : OriginalPage
    {
        protected const string m_ScriptTemplate = "<script language='javascript' type='text/javascript'  src='{0}'></script>\n";
        protected const string _RegClientScriptName="RegClientScriptNameAAA";
        
        protected override void OnPreInit(EventArgs e)
        {
            // Page.Theme may only be set up to the PreInit stage, which is why this code sits
            // here. Users with no stored personalization, or with an empty Theme, get "Default".
            PersonalizedObj PObj = PersonalizeManager.GetPersonalizeObj(Convert.ToInt32(UserObj.Uid));
            if (PObj != null && !string.IsNullOrEmpty(PObj.Theme))
            {
                Page.Theme = PObj.Theme;
            }
            else
                Page.Theme = "Default";
            base.OnPreInit(e);
        }
        protected override void OnLoad(EventArgs e)
        {
            if (!Page.ClientScript.IsClientScriptBlockRegistered(_RegClientScriptName))
            {
                string JQueryScriptFile = Environal.JScriptPath + "jquery.js";
                System.Web.UI.HtmlControls.HtmlGenericControl htLink = new System.Web.UI.HtmlControls.HtmlGenericControl("script");
                htLink.Attributes.Add("language", "javascript");
                htLink.Attributes.Add("type", "text/javascript");
                htLink.Attributes.Add("src", JQueryScriptFile);
                // Requires a server-side head element, because Header is null otherwise. jquery.js
                // goes in at header index 2 when the header already has at least two controls,
                // otherwise at index 0. Either way it lands before Egov.js, which is appended at
                // the end. For example, a header holding a title and one link gets jquery as its
                // third child.
                int i= Header.Controls.Count >= 2 ? 2 : 0;
                Header.Controls.AddAt(i, htLink);

                string ScriptFile = Environal.JScriptPath + "Egov.js";
                htLink = new System.Web.UI.HtmlControls.HtmlGenericControl("script");
                htLink.Attributes.Add("language", "javascript");
                htLink.Attributes.Add("type", "text/javascript");
                htLink.Attributes.Add("src", ScriptFile);
                Header.Controls.Add(htLink);
            }
            
            // Registering under the fixed key "RegClientScriptName" means WorkFlowPage.js is
            // emitted once per request, however many times this code runs.
            if (!Page.ClientScript.IsClientScriptBlockRegistered("RegClientScriptName"))
            {
                string ScriptFile = Environal.JScriptPath + "WorkFlowPage.js";
                ClientScript.RegisterClientScriptBlock(this.GetType(),
                    "RegClientScriptName", "<script language=javascript type='text/javascript'  src='" + ScriptFile + "'></script>");
            }
            

            // The scripts are in place before base.OnLoad raises the Load event for derived pages.
            base.OnLoad(e);
            // A past absolute expiry combined with zero Expires tells browsers and proxies not to
            // reuse a cached copy.
            Response.ExpiresAbsolute = DateTime.Now.AddDays(-1);
            Response.Expires = 0;
        }

        /// <summary>
        /// 按钮的事件代理点击事件向父控件的冒泡
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            if (source != null)
            {
                // Every bubbled event from a non-null source registers that source's client ID.
                // Because the key "AddControlID" is fixed, only the first registration in a
                // request is emitted.
                ScriptSetScrollTopGotoFired(this, source as Control);
            }
            return base.OnBubbleEvent(source, args);
        }

        /// <summary>
        /// 服务器端发送
        /// </summary>
        /// <param name="Url"></param>
        public void ScriptSetMainframeTo(string Url)
        {
            if (string.IsNullOrEmpty(Url)) return;
            Url=JavaScript.ResolveUrl(this, Url);
            string _Script = "<script  language='JavaScript'>"+"SetMainToUrl(\"" + Url + "\",'main')"+"</script>";
            // Only the first URL registered in a request is emitted; later calls with another URL
            // are ignored.
            if (!this.Page.ClientScript.IsStartupScriptRegistered(this.GetType(), "SetMainframeTo"))
            {
                this.Page.ClientScript.RegisterStartupScript(this.GetType(),
                    "SetMainframeTo", _Script);
            }
        }
        /// <summary>
        /// 客户端发送
        /// </summary>
        /// <param name="c"></param>
        /// <param name="Url"></param>
        public void ScriptSetMainframeTo(Control c, string Url)
        {
            ScriptSetMainframeTo(this, c ,Url);
        }
        public static void ScriptSetMainframeTo(Page page, Control con, string Url)
        {
            if (string.IsNullOrEmpty(Url)) return;
            Url = JavaScript.ResolveUrl(page, Url);
            string script = "SetMainToUrl(\"" + Url + "\",'main');return false;";
            // Only an enabled WebControl or a non-disabled HtmlControl gets the onclick handler.
            // The trailing return false stops the click's normal postback or navigation.
            WebControl c = con as WebControl;
            if (c != null && c.Enabled) c.Attributes.Add("onclick", script);
            else
            {
                HtmlControl h= con as HtmlControl ;
                if (h != null && !h.Disabled ) h.Attributes.Add("onclick", script);
            }
        }
        /// <summary>
        /// 设置onclick事件触发时，将页面滚动条滚动不丢失scrolltop
        /// </summary>
        /// <param name="page"></param>
        /// <param name="control"></param>
        public static void ScriptSetScrollTopGotoFired(Page page, Control control)
        {
            // Both arguments are checked, so a null control or page throws rather than registering
            // a script with no ID.
            if (control == null) throw new ArgumentNullException("control");
            if (page == null) throw new ArgumentNullException("page");
            string _ControlID = control.ClientID;
            //触发Click()的控件id 域名
            page.ClientScript.RegisterStartupScript(page.GetType(),
                    "AddControlID", "<script language=javascript>SetToFiredControl('" + _ControlID + "');</script>\n");
        }
        protected void ScriptOnfocusGetDate(Control con) 
        {
            ScriptOnfocusGetDate(this, con);
        }
        public static void ScriptOnfocusGetDate(Page page,Control con) 
        {
            if (page != null)
            {
                string _script1 = Environal.ApplicationPath + "ScriptFiles/Calendar.js";
                string _script = "<script type='text/javascript' src='" + _script1 + "' ></script>";
                page.ClientScript.RegisterClientScriptBlock(
                    page.GetType(), "Script_InputClickGetDate", _script);

                string __script = "if(!this.disabled && !this.readOnly)calendar(event);return false;";
                WebControl c = con as WebControl;
                // A disabled WebControl gets no handler, because it also fails the HtmlControl
                // cast. HtmlControls get the handler even when disabled, and the script itself
                // skips disabled or read-only fields at run time.
                if (c != null && c.Enabled) c.Attributes.Add("onfocus", __script);
                else
                {
                    HtmlControl h = con as HtmlControl;
                    if (h != null) h.Attributes.Add("onfocus", __script);
                }

            }

        }

    }
}
