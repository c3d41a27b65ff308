namespace MelveTec.Modules.Message
{
    public partial class MessageShow
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Table Table1;
        protected global::System.Web.UI.WebControls.TableRow TableRow1;
        protected global::System.Web.UI.WebControls.TableCell TableCell1;
        protected global::System.Web.UI.WebControls.TableCell TableCell2;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel lbName;
        protected global::System.Web.UI.WebControls.LinkButton LinkButton_Clear;
        protected global::DevExpress.Web.ASPxEditors.ASPxMemo Send_Meno;
        protected global::System.Web.UI.WebControls.Label lbError;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton Clear;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton Send;
    }
}
