/*
 * Page code-behind with an empty Page_Load, adding no server-side logic on load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CityPatrol.PatrolManager
{
    public partial class PatrolTaskInfo_ELNOTO : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
