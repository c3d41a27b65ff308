/*
 * Page whose load handler is empty, so the form1 form and the btnAccept and btnCancel buttons from
 * its partial class render without server-side setup.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using RalveNia.PatrolPlan;
using MapgisCity.PatrolManager;
using RalveNia.Utility;

namespace CityPatrol.UserManager
{
    public partial class HolidayManager : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {   
        }
    }
}
