/*
 * Page class whose load handler does nothing, so the form1 form and the btnCancel and btnEClose
 * buttons declared in its partial class stay exactly as declared on every request.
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
using MapgisCity.Environment;
using RalveNia.DatabaseDAL;
using MapgisCity.PatrolManager;
using RalveNia.Utility;
using MapgisCity.UserManager;

namespace CityPatrol.PatrolManager
{
    public partial class CaseDone : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
