/*
 * Code-behind page class whose Page_Load handler is empty, so loading performs no server-side work
 * of its own.
 */
using MapgisCity.PatrolManager;
using NetServ.Net.Json;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace CityPatrol.PatrolStatistic
{
    public partial class StatisticArrive_BRARILIN : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

          
        }
    }
}
