namespace CityPatrol.PatrolManager
{
    public partial class AllEvents
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Button Button1;

        protected global::System.Web.UI.HtmlControls.HtmlInputFile fileupload;

        protected global::System.Web.UI.WebControls.Button btnReport;

        protected global::System.Web.UI.WebControls.Button Button2;

        protected global::System.Web.UI.WebControls.Button btnAccept;

        protected global::System.Web.UI.WebControls.Button btnCancel;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden iptFilePath;
    }
}
