namespace CityPatrol.PatrolManager
{
    public partial class CaseDone
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Button btnEClose;
    }
}
