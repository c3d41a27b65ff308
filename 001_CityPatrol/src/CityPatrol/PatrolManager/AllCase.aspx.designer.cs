namespace CityPatrol.PatrolManager
{
    public partial class AllCase
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button btnAccept;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
