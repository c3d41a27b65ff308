namespace CityPatrol.PatrolManager
{
    public partial class CityPortal_PatrolMenManager2
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
