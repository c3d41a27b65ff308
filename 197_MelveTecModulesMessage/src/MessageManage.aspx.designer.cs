namespace MelveTec.Modules.Message
{
    public partial class MessageManage
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Table Table1;
        protected global::System.Web.UI.WebControls.TableRow TableRow1;
        protected global::System.Web.UI.WebControls.TableCell TableCell1;
        protected global::DevExpress.Web.ASPxEditors.ASPxImage ASPxImage1;
        protected global::System.Web.UI.WebControls.TableCell TableCell2;
        protected global::DevExpress.Web.ASPxEditors.ASPxLabel ASPxLabel2;
        protected global::DevExpress.Web.ASPxTabControl.ASPxPageControl ASPxPageControl1;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView DataGrid1;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnSelectAllRead;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnDeleteRead;
        protected global::DevExpress.Web.ASPxGridView.ASPxGridView DataGrid2;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnSelectSend;
        protected global::DevExpress.Web.ASPxEditors.ASPxButton btnDelectSend;
    }
}
