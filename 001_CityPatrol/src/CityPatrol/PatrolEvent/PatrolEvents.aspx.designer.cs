namespace CityPatrol.PatrolEvent
{
    public partial class PatrolEvents
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button ok;

        protected global::System.Web.UI.WebControls.Button cancle;
    }
}
