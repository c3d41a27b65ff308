namespace MelveTec.Modules.Message
{
    public partial class MessageGroup
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.Label labTime;
        protected global::System.Web.UI.WebControls.TextBox txtMessage;
        protected global::System.Web.UI.WebControls.Button butSend;
        protected global::System.Web.UI.WebControls.Button butArchives;
        protected global::System.Web.UI.WebControls.TextBox txtHistory;
        protected global::System.Web.UI.WebControls.Button butClear;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden HiddenSendTo;
    }
}
