/*
 * Page class in the global namespace whose load handler runs no code, so each request renders the
 * page as declared.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using RalveNia.PatrolPlan;
using MapgisCity.PatrolManager;
using RalveNia.Utility;
public partial class Product_Patrol_cityfw_CityPatrol_PatrolStatistic_StatisticRealMil_JL : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
