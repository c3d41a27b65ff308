/*
 * Code-behind for a page whose load handler does no work, so each request renders the page as
 * declared.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CityPatrol.ExPages
{
    public partial class UnReadMsgTip : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
