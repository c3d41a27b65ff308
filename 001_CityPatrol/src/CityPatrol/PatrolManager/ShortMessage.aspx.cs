/*
 * Page code-behind with an empty load handler, so loading runs no server-side logic here.
 */
using RalveNia.Utility;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelveTec.UI;

namespace CityPatrol.PatrolManager
{
    public partial class ShortMessage : System.Web.UI.Page
    {

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
