/*
 * Shows the signed-in user's received messages in DataGrid1 and sent messages in DataGrid2, both
 * loaded through InnerMessage with the user ID parsed from the identity name. Grid data is
 * assigned in code and not kept across requests, so each grid is bound again on first load, on its
 * own callbacks, after deletes and on page changes. The row-created handlers fill the template
 * cells with names, times and HTML-encoded text. BindMyInfo makes a name open the client-side send
 * dialog, and the select-all and delete buttons work on the template checkboxes row by row.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DevExpress.Web;
using MelveTec.Membership;

using MelveTec.Communication;
using ZalraVia.QuickDataBase;
using ZalraVia.DbConfiguration;

namespace MelveTec.Modules.Message
{
    public partial class MessageManage : MelveTec.UI.CommonPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {
                LoadReaded();
                LoadSended();

            }
            
           
            // A callback from either grid, such as paging or sorting, needs that grid's rows bound
            // again; both checks can run on the same request.
            if (DataGrid1.IsCallback)
            {
                LoadReaded();

            }
            if (DataGrid2.IsCallback)
            {
                LoadSended();

            }

        }
        protected void LoadReaded()
        {
            ZalraVia.QuickDataBase.IDataBaseHandler handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
            InnerMessage message = new InnerMessage(handler);
            // Identity.Name must be the numeric user ID, or Convert.ToInt32 throws.
            MelveTec.Communication.MwMessage[] messages = message.GetReadedMsg(Convert.ToInt32(this.Context.User.Identity.Name));
            DataGrid1.DataSource = messages;
            // ID is the key that the delete handlers read back through GetRowValues.
            DataGrid1.KeyFieldName = "ID";
            DataGrid1.DataBind();


        }

        protected void LoadSended()
        {
            ZalraVia.QuickDataBase.IDataBaseHandler handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
            InnerMessage message = new InnerMessage(handler);
            MelveTec.Communication.MwMessage[] messages = message.GetSendedMsg(Convert.ToInt32(this.Context.User.Identity.Name));
            DataGrid2.DataSource = messages;
            DataGrid2.KeyFieldName = "ID";
            DataGrid2.DataBind();


        }

        public void Grid1_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableRowEventArgs e)
        {
            // Header, footer and other non-data rows have no template controls to fill.
            if (e.RowType != DevExpress.Web.ASPxGridView.GridViewRowType.Data) return;

            //发送者
            LinkButton lbSender = this.DataGrid1.FindRowCellTemplateControl(e.VisibleIndex, null, "lbSend") as LinkButton;
            // SEND holds the sender's numeric ID and is shown as a user name. BindMyInfo runs
            // after Text is set, so the link's handler receives the looked-up name.
            lbSender.Text = MelveTec.Security.MemberQuery.GetUserNameByUserID(Convert.ToInt32(DataGrid1.GetRowValues(e.VisibleIndex, "SEND")));
            BindMyInfo(ref lbSender, Convert.ToString(DataGrid1.GetRowValues(e.VisibleIndex, "SEND")));
            //发送时间
            Label lbSendTime = this.DataGrid1.FindRowCellTemplateControl(e.VisibleIndex, null, "lbSendTime") as Label;
            lbSendTime.Text = Convert.ToString(DataGrid1.GetRowValues(e.VisibleIndex, "COMETIME"));
            //发送内容
            Label lbSendContent = this.DataGrid1.FindRowCellTemplateControl(e.VisibleIndex, null, "ldContent") as Label;
            // The message is HTML-encoded because a Label writes its Text out as raw markup.
            lbSendContent.Text = HttpUtility.HtmlEncode(Convert.ToString(DataGrid1.GetRowValues(e.VisibleIndex, "MESSAGE")));

        }

        public void Grid2_HtmlRowCreated(object sender, DevExpress.Web.ASPxGridView.ASPxGridViewTableRowEventArgs e)
        {
            if (e.RowType != DevExpress.Web.ASPxGridView.GridViewRowType.Data) return;

            //接收者
            LinkButton lbReceiver = this.DataGrid2.FindRowCellTemplateControl(e.VisibleIndex, null, "lbReceive") as LinkButton;

            // Null receivers and receivers containing a dash are treated as role or department
            // codes. Dash-free values are user IDs, as MessageGroup requires for user sends; for
            // example, 15 goes to the else branch.
            if (!(DataGrid2.GetRowValues(e.VisibleIndex, "RECEIVE") != null && !Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "RECEIVE")).Contains("-")))//是角色或者部门
            {
                string Rolename = MelveTec.Security.MemberQuery.GetRoleNameByRoleCode(Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "RECEIVE")));
                // A missing role name leaves only the department suffix. These rows are greyed out
                // and get no click handler.
                lbReceiver.Text = (string.IsNullOrEmpty(Rolename) ? "" : Rolename);
                lbReceiver.Text += "[部门]";
                lbReceiver.ForeColor = System.Drawing.Color.DarkGray;
                Label lbRecTime = this.DataGrid2.FindRowCellTemplateControl(e.VisibleIndex, null, "lbRecTime") as Label;
                lbRecTime.Text = Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "COMETIME"));
                Label lbSendContent = this.DataGrid2.FindRowCellTemplateControl(e.VisibleIndex, null, "lbSendContent") as Label;
                lbSendContent.Text = HttpUtility.HtmlEncode(Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "MESSAGE")));

            }
            else
            {
                // Here the receiver must parse as an integer, and the looked-up name becomes the
                // link text before BindMyInfo reads it.
                lbReceiver.Text = MelveTec.Security.MemberQuery.GetUserNameByUserID(Convert.ToInt32(Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "RECEIVE"))));
                BindMyInfo(ref lbReceiver, Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "RECEIVE")));
                Label lbRecTime = this.DataGrid2.FindRowCellTemplateControl(e.VisibleIndex, null, "lbRecTime") as Label;
                lbRecTime.Text = Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "COMETIME"));
                Label lbSendContent = this.DataGrid2.FindRowCellTemplateControl(e.VisibleIndex, null, "lbSendContent") as Label;
                lbSendContent.Text = HttpUtility.HtmlEncode(Convert.ToString(DataGrid2.GetRowValues(e.VisibleIndex, "MESSAGE")));

            }
        }
        protected void BindMyInfo(ref LinkButton lb,string userID)
        {
            // Both values are JavaScript-string-encoded for the quoted arguments, and the trailing
            // return false stops the LinkButton from posting back.
            lb.Attributes.Add("onclick", "OpenSendMsg('" + HttpUtility.JavaScriptStringEncode(userID) + "','" + HttpUtility.JavaScriptStringEncode(lb.Text) + "');return false;");
        }
        public void btnSelectAllRead_Click(object sender, EventArgs e)
        {

            // Rows whose checkbox template is not found are skipped. Only the server-side Checked
            // state changes and nothing is deleted.
            for (int i = 0; i < DataGrid1.VisibleRowCount; i++)
            {
                CheckBox CHBSELECTAnnex = this.DataGrid1.FindRowCellTemplateControl(i, null, "ChbSelect") as CheckBox;

                if ((CHBSELECTAnnex != null) && (CHBSELECTAnnex.Checked == false))
                {
                    CHBSELECTAnnex.Checked = true;
                }

            }
        }
        public void btnDeleteRead_Click(object sender, EventArgs e)
        {

            //删除选中

            for (int i = 0; i < DataGrid1.VisibleRowCount; i++)
            {
                // Each checked row is deleted by its ID one at a time, with a new handler per row.
                // The reload after the loop removes the deleted rows from the grid.
                CheckBox CHBSELECTAnnex = this.DataGrid1.FindRowCellTemplateControl(i, null, "ChbSelect") as CheckBox;

                if ((CHBSELECTAnnex != null) && (CHBSELECTAnnex.Checked == true))
                {
                    object value = DataGrid1.GetRowValues(i, "ID");
                    int messageID = Convert.ToInt32(value);
                    ZalraVia.QuickDataBase.IDataBaseHandler handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
                    InnerMessage message = new InnerMessage(handler);
                    message.DeleteMSG(messageID);

                }

            }

            LoadReaded();

        }
        public void btnSelectSend_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < DataGrid2.VisibleRowCount; i++)
            {
                // Same select-all pattern for the sent grid, which uses the chbselectrec checkbox.
                CheckBox CHBSELECTAnnex2 = this.DataGrid2.FindRowCellTemplateControl(i, null, "chbselectrec") as CheckBox;

                if ((CHBSELECTAnnex2 != null) && (CHBSELECTAnnex2.Checked == false))
                {
                    CHBSELECTAnnex2.Checked = true;
                }

            }


        }

        public void btnDelectSend_Click(object sender, EventArgs e)
        {
            //删除选中

            for (int i = 0; i < DataGrid2.VisibleRowCount; i++)
            {
                // Sent messages are deleted the same way, through DeleteMSG on each checked row's
                // ID, and then the sent grid is reloaded.
                CheckBox CHBSELECTAnnex2 = this.DataGrid2.FindRowCellTemplateControl(i, null, "chbselectrec") as CheckBox;

                if ((CHBSELECTAnnex2 != null) && (CHBSELECTAnnex2.Checked == true))
                {
                    int messageID = Convert.ToInt32(DataGrid2.GetRowValues(i, "ID"));
                    ZalraVia.QuickDataBase.IDataBaseHandler handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;
                    InnerMessage message = new InnerMessage(handler);
                    message.DeleteMSG(messageID);

                }

            }
            LoadSended();
        }
        /// <summary>
        /// A page change needs the data source again, since it is not retained between requests.
        /// </summary>
        protected void ASPxGridView1_PageIndexChanged(object sender, EventArgs e)
        {
            LoadReaded();
        }

        protected void ASPxGridView2_PageIndexChanged(object sender, EventArgs e)
        {
            LoadSended();

        }
    }
}
