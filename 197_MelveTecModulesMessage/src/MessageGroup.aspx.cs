/*
 * Lets the signed-in user send a short message to one or more users or to groups. The recipient
 * comes either from the query string or from a picker dialog. Page_Load checks SendType, then
 * either prefills the recipient from SendToID and SendToName or wires the name box to a picker
 * script. The picker writes its selection into HiddenSendTo, and GetSendToID turns that into a
 * comma-separated ID list when the message is sent. Recipient IDs and send type live in ViewState
 * so they survive postbacks, and butSend_Click passes the work to the group or the user sender
 * according to _SendType.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MelveTec.UI.Common;
using MelveTec.Communication;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
namespace MelveTec.Modules.Message
{
    public partial class MessageGroup : MelveTec.UI.CommonPage
    {
        #region 初始化参数
        /// <summary>
        /// Comma-separated recipient IDs kept in ViewState. It reads back as an empty string, never
        /// null, when nothing is stored, so the null checks below only ever see an empty value.
        /// </summary>
        protected string _ReceiveID//消息接收人ID
        {
            get
            {
                object o = ViewState["_ReceiveID"];
                if (o != null)
                    return o.ToString();
                else return "";
            }
            set { ViewState["_ReceiveID"] = value; }
        }
        protected string _ReceiveName//消息接收人名称
        {
            get
            {
                object ojb = ViewState["_ReceiveName"];
                if (ojb != null)
                    return ojb.ToString();
                else return "";
            }
            set { ViewState["_ReceiveName"] = value; }
        }
        /// <summary>
        /// Holds user or group in any letter case once Page_Load has accepted it; every comparison
        /// lowercases it.
        /// </summary>
        protected string _SendType//消息发送类型
        {
            get
            {
                object ojb = ViewState["_SendType"];
                if (ojb != null)
                    return ojb.ToString();
                else
                    return "";
            }
            set { ViewState["_SendType"] = value; }
        }
        #endregion
        #region 事件相关
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //获取发送消息参数
                if (Request.QueryString["SendType"] == null || Request.QueryString["SendType"].ToString().Trim().Length == 0)
                    throw new ArgumentException("缺少SendType参数", "SendType");
                _SendType = Request.QueryString["SendType"].ToString().Trim();
                // Any other value aborts the first load with ArgumentException. The check ignores
                // case, so User and GROUP both pass.
                if (_SendType.ToLower() != "user" && _SendType.ToLower() != "group")
                    throw new ArgumentException("SendType参数错误", "SendType");
                // Both SendToID and SendToName must be present to prefill the recipient; with only
                // one of them the page falls through to the picker.
                if (Request.QueryString["SendToID"] != null && Request.QueryString["SendToName"] != null)
                {
                    _ReceiveID = Request.QueryString["SendToID"].ToString().Trim();
                    _ReceiveName = Request.QueryString["SendToName"].ToString().Trim();
                    // For user sends an ID containing a dash is rejected. This matches
                    // MessageManage, which treats dashed receiver values as role or department
                    // codes.
                    if (_SendType.ToLower() == "user" && _ReceiveID.Contains("-"))
                        throw new ArgumentException("SendToID参数错误", "SendToID");
                }

                //显示消息接收人
                if (_ReceiveID != null && _ReceiveID.Length > 0 && _ReceiveName != null && _ReceiveName.Length > 0)
                {
                    txtName.Text = _ReceiveName;
                }
                else
                {
                    // Clearing both makes the getters return empty strings, so butSend_Click later
                    // takes the recipients from HiddenSendTo.
                    _ReceiveID = null;
                    _ReceiveName = null;
                    //组
                    if (_SendType.ToLower() == "group")
                    {
                        // ROLE and USER select what the picker lists. Its result goes into
                        // HiddenSendTo, and the final true lets the click carry on after a
                        // selection.
                        ScriptClickGetGroup(this, "", txtName, true, "ROLE", HiddenSendTo, "", true);
                    }
                    //人员
                    if (_SendType.ToLower() == "user")
                    {
                        ScriptClickGetGroup(this, "", txtName, true, "USER", HiddenSendTo, "", true);
                    }
                }

                //显示当前时间和设置输入焦点
                labTime.Text = DateTime.Now.ToString();
                ScriptGetFocus(txtMessage);
            }
        }
        /// <summary>
        /// 发送消息按钮
        /// </summary>
        protected void butSend_Click(object sender, EventArgs e)
        {
		// Empty text or a single space ends the click silently, with no alert and no window close.
		if(txtMessage.Text != "" && txtMessage.Text != " ")
            {
            // The limit is 1000 characters; longer text only raises an alert and leaves the window
            // open.
            if (txtMessage.Text.Length <= 1000)
            {
                MelveTec.UI.Security.CurrentUserInfo userObj = UserObj;
                if (!userObj.IsNULL)
                {
                    // A prefilled ID from the query string wins; otherwise the picker selection is
                    // parsed now.
                    if (_ReceiveID == null || _ReceiveID.Length == 0)
                        GetSendToID();
                    // Still empty means neither source gave a recipient, so nothing is sent and
                    // the window stays open.
                    if (_ReceiveID == null || _ReceiveID.Length == 0)
                    {
                        ScriptShowAlert("接收者不得为空!");
                        return;
                    }
                    if (_SendType.ToLower() == "group")
                        SendMessageToGroup();
                    else if (_SendType.ToLower() == "user")
                        SendMessageToUser();
                }
                else
                {   
                    ScriptShowAlert("抱歉，会话已终止，请重新登录……");
                }

                // Reached after a send and also after the session-expired alert, so the popup
                // closes in both cases. The empty-recipient path returned earlier and keeps the
                // window open.
                Response.Write("<script language=JavaScript>window.close()</script>");
            }
            else
            {
                ScriptShowAlert("消息内容太长");          
            }
            }
        }

        /// <summary>
        /// 清除历史消息按钮
        /// </summary>
        protected void butClear_Click(object sender, EventArgs e)
        {
            // History is only deleted for user sends; for groups just the history text box is
            // emptied.
            if (_SendType.ToLower() == "user")
            {
                // Empty entries are dropped, so an empty _ReceiveID deletes nothing. Each
                // remaining ID must parse as an integer, as must the signed-in identity name, or
                // Convert.ToInt32 throws.
                string[] ReceiveIDs = _ReceiveID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (ReceiveIDs != null && ReceiveIDs.Length > 0)
                {
                    foreach (string id in ReceiveIDs)
                    {
                        IDataBaseHandler handler = DbConfigInfo.Instance.DataBaseContext.Handler;
                        InnerMessage message = new InnerMessage(handler);
                        // Removes the history between the current user and that recipient, one
                        // call per ID.
                        message.DeleteHistryMsg(Convert.ToInt32(this.Context.User.Identity.Name), Convert.ToInt32(id));
                    }
                }
            }
            txtHistory.Text = null;
        }
        #endregion

        #region 自定义函数
        /// <summary>
        /// 获得接收者字符串
        /// </summary>
        private void GetSendToID()
        {
            // With no picker selection _ReceiveID is left untouched, and butSend_Click then
            // reports an empty recipient.
            if (HiddenSendTo.Value == null || HiddenSendTo.Value.Length == 0)
                return;
            string inones = HiddenSendTo.Value;
            // Entries are type/id pairs separated by semicolons, and each entry must contain a
            // slash for bzp[1] to exist. Example: USER/12;USER/15 gives userin entries 12 and 15.
            string[] fenhao = inones.Split(';');
            string[] leixing = new string[fenhao.Length];//类型，user或者是role或部门
            string[] userin = new string[fenhao.Length];//角色或者用户或部门的id
            string[] bzp = new string[2];
            for (int i = 0; i < fenhao.Length; i++)
            {
                bzp = fenhao[i].Split('/');
                leixing[i] = bzp[0];
                userin[i] = bzp[1];
            }
            // Joins the IDs with commas and then cuts the trailing comma, so the example yields
            // 12,15.
            string str = "";
            foreach (string i in userin)
            {
                str = str + i + ",";
            }
            str = str.Substring(0, str.Length - 1);
            _ReceiveID = str;
        }

        /// <summary>
        /// 发送消息给组
        /// </summary>
        private void SendMessageToGroup()
        {

            // Group IDs stay as strings and are passed through unchanged, with one
            // SendCommomMessage call per entry carrying the sender's Uid and TrueName.
            string[] ReceiveIDs = _ReceiveID.Split(new char[] { ',' });
            if (ReceiveIDs != null && ReceiveIDs.Length > 0)
            {
                foreach (string id in ReceiveIDs)
                {
                    IDataBaseHandler handler = DbConfigInfo.Instance.DataBaseContext.Handler;
                    InnerMessage message = new InnerMessage(handler);
                    message.SendCommomMessage(id, Convert.ToInt32(UserObj.Uid), UserObj.TrueName, txtMessage.Text);
                }
            }
        }

        /// <summary>
        /// 发送直接消息
        /// </summary>
        private void SendMessageToUser()
        {
            // Each user ID goes through Convert.ToInt32. A non-numeric entry throws
            // FormatException and stops the loop, and the messages already sent for earlier
            // entries stay sent.
            string[] ReceiveIDs = _ReceiveID.Split(new char[] { ',' });
            if (ReceiveIDs != null && ReceiveIDs.Length > 0)
            {
                foreach (string id in ReceiveIDs)
                {
                    IDataBaseHandler handler = DbConfigInfo.Instance.DataBaseContext.Handler; 
                    InnerMessage message = new InnerMessage(handler);
                    message.SendMsgTo(Convert.ToInt32(id), Convert.ToInt32(UserObj.Uid), UserObj.TrueName, txtMessage.Text);
                }
            }
        }
        #endregion
        #region 返回页面需要用到的脚本
        public void ScriptClickGetGroup(System.Web.UI.Page page, string GroupCodes, System.Web.UI.WebControls.WebControl c, bool CanSelectMul, string SelectType, System.Web.UI.Control keepRtnValue, string rtnValueType, bool submitparentwindow)
        {
            // A null page gets no script and no click handler.
            if (page == null) return;
            // Empty group codes become 1 in the picker query.
            if (GroupCodes == null || GroupCodes.Length == 0)
                GroupCodes = "1";
            // A GUID suffix gives each call its own function name and script key. Repeated calls
            // therefore register separate blocks rather than being dropped as duplicates.
            string scriptKeyName = "GetGroupman" + System.Guid.NewGuid().ToString().Replace("-", "");
            string url2 = MelveTec.UI.Common.Environal.ApplicationPath + "DesktopModules/ReceiveAndSendDoc/GetGroupUsers.aspx";
            // Only the exact uppercase USER turns on the user list.
            bool IsShowUser = (SelectType == "USER" ? true : false);
            // The generated function opens GetGroupUsers.aspx as a modal dialog, and an undefined
            // or empty result returns false and cancels the click. Otherwise the URI-decoded
            // result goes into keepRtnValue's client element and to the client function
            // ResolveString. keepRtnValue must not be null, because its ClientID is read here.
            string str = "<script language=javascript>function " + scriptKeyName + "() {var rtnstr;\nrtnstr = window.showModalDialog(\"" + url2 +
                "?CanSelectMul=" + (CanSelectMul ? "TRUE" : "FALSE") +
                "&IsShowUser=" + (IsShowUser ? "TRUE" : "FLASE") +
                "&SelectType=" + SelectType +
                "&GroupCodes=" + GroupCodes +
                "&rtnValueType=" + rtnValueType +
                "\",'','dialogWidth:20;dialogHeight=20');\nif (rtnstr== undefined||rtnstr==\"\")\treturn false;else \n{\n\t" +
                "document.getElementById('" + keepRtnValue.ClientID + "').value=decodeURIComponent(rtnstr);\n   ResolveString(decodeURIComponent(rtnstr))}\n";
            // The final return decides whether the click proceeds after a selection: true lets the
            // control's default action run, false stops it.
            if (submitparentwindow)
                str = str + "return true";
            else
                str = str + "return false";
            str = str + "\n}\n</script>";
            page.ClientScript.RegisterClientScriptBlock(page.GetType(), scriptKeyName, str);
            // The handler is attached only to a non-null, enabled control, and its onclick returns
            // the function's result.
            if (c != null && c.Enabled)
                c.Attributes.Add("onclick", "return " + scriptKeyName + "();");
        }
        #endregion
    }
}
