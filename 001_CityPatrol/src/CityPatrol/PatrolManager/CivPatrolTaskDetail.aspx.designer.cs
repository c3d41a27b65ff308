namespace CityPatrol.PatrolManager
{
    public partial class CivPatrolTaskDetail
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
