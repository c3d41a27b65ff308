/*
 * Code-behind for a case-list page; its load handler is empty, so the page shows only its markup
 * and the two buttons.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MapgisCity.WorkFlow;

namespace CityPatrol.PatrolManager
{
    public partial class AllCase : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
