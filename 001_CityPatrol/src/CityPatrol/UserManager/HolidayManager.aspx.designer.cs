namespace CityPatrol.UserManager
{
    public partial class HolidayManager
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnAccept;
        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
