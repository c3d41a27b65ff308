namespace CityPatrol.PatrolManager
{
    public partial class PatrolTaskInfo_ELNOTO
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
