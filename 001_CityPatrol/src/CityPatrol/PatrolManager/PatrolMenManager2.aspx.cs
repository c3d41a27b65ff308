/*
 * Page class CityPortal_PatrolMenManager2 whose load handler performs no work on any request; its
 * partial class adds only the form1 form, so the page renders as declared.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using MapgisCity.WorkFlow;
using MapgisCity.PatrolManager;
using MapgisCity.UserManager;
using NetServ.Net.Json;
using RalveNia.Utility;

namespace CityPatrol.PatrolManager
{
    public partial class CityPortal_PatrolMenManager2 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
