/*
 * Page class whose load handler performs no work, so its single form1 form renders as declared on
 * every request, postbacks included.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MapgisCity.WorkFlow;
using MelveTec.WorkFlowModel;
using MapgisCity.LogManager;
using MelveTec.UI;
using MapgisCity.PatrolManager;

namespace CityPatrol.PatrolManager
{
    public partial class CivPatrolTaskDetail : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
