/*
 * Code-behind page class with an empty Page_Load, so the page adds no server-side processing on
 * load.
 */
using MapgisCity.PatrolManager;
using NetServ.Net.Json;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Product_Patrol_cityfw_CityPatrol_PatrolStatistic_StatisticRealMil_XX : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
