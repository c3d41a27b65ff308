/*
 * Code-behind for the CivPatrolTaskView page; its Page_Load does nothing on any request, initial
 * or postback.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CityPatrol.PatrolManager
{
    public partial class CivPatrolTaskView : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
