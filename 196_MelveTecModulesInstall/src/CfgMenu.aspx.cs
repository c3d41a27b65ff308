/*
 * Declares the form and hyperlink controls of a configuration menu page; loading the page runs no
 * code of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelveTec.Util;
using MelveTec.Util.ControlHelpers;

namespace MelveTec.Modules.Install
{
    public class CfgMenu : LocalCfgPage
    {
        protected HtmlForm form1;
        protected HyperLink LinkEbpView;

        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
