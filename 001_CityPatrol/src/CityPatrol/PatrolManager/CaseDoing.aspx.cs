/*
 * Page code-behind whose load handler is empty, so it adds no server-side load logic.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RalveNia.Utility;

namespace CityPatrol.PatrolManager
{
    public partial class CaseDoing : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
          
        }
    }
}
