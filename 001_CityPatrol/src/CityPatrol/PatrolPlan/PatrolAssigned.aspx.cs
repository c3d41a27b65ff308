/*
 * Page class whose load handler is empty, so loading the page runs no server-side logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RalveNia.PatrolPlan;
using MapgisCity.PatrolManager;
namespace CityPatrol.PatrolPlan
{
    public partial class PatrolAssigned : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
