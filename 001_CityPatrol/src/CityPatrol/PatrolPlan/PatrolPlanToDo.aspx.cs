/*
 * Code-behind for the PatrolPlanToDo page; Page_Load is empty, so loading the page runs no server
 * code of its own.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;

namespace CityPatrol.PatrolPlan
{
    public partial class PatrolPlanToDo : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
