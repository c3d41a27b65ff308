/*
 * Code-behind for the StatisticRealMilV2 page. Its Page_Load is empty, so the class adds no
 * request behaviour beyond what System.Web.UI.Page provides.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using RalveNia.DatabaseDAL;
using RalveNia.Utility;
using NetServ.Net.Json;
using MapgisCity.UserManager.BLL;
namespace CityPatrol.PatrolStatistic
{
    public partial class StatisticRealMilV2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
