namespace CityPatrol.PatrolPlan
{
    public partial class PatrolFeedbakSet
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;
    }
}
