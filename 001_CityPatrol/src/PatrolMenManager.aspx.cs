/*
 * Code-behind for the PatrolMenManager page, declared outside any namespace; Page_Load is empty,
 * so no server code runs on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MapgisCity.UserManager.BLL;
using MapgisCity.UserManager.Model;

public partial class CityPortal_PatrolMenManager : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
