/*
 * Code-behind for the StatisticEventSourceV3 page. Page_Load is empty, so the class adds no
 * request behaviour beyond what System.Web.UI.Page provides.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace CityPatrol.PatrolStatistic
{
    public partial class StatisticEventSourceV3 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
