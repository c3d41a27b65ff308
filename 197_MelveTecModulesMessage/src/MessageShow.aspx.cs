/*
 * Runs a one-to-one message window. The first load reads the recipient ID and name from the query
 * string, shows the recipient's name looked up by ID, and loads the conversation history into
 * messageStr. Recipient ID and name are kept in ViewState, but messageStr is a plain field filled
 * only by the handlers that set it, so it is empty on other postbacks. Sending checks the text,
 * sends it through InnerMessage, reloads the history and clears the input.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DevExpress.Web.ASPxEditors;
using MelveTec.UI;
using MelveTec.UI.Security;
using MelveTec.UI.Common;
using MelveTec.Membership;
using MelveTec.Communication;
using ZalraVia.DbConfiguration;
using ZalraVia.QuickDataBase;
namespace MelveTec.Modules.Message
{
    public partial class MessageShow : MelveTec.UI.CommonPage
    {
        /// <summary>
        /// Created for each page instance; the history-clearing handler uses its own local handler.
        /// </summary>
        IDataBaseHandler handler = ZalraVia.DbConfiguration.DbConfigInfo.Instance.DataBaseContext.Handler;

        #region 初始化参数
        /// <summary>
        /// Returns -1 when ViewState holds no ID.
        /// </summary>
        protected int _ReceiveID//消息接收人ID
        {
            get
            {
                object o = ViewState["_ReceiveID"];
                if (o != null)
                    return Convert.ToInt32(o);
                else
                    return -1;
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
                else
                    return "";
            }
            set { ViewState["_ReceiveName"] = value; }
        }
        /// <summary>
        /// 发送消息时显示的历史记录
        /// </summary>
        public string messageStr = "";
        #endregion

        #region 事件相关
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
              
                lbError.Text = "";
                // SendToID and SendToName are both required. A missing value throws
                // NullReferenceException, and a non-numeric SendToID throws FormatException.
                _ReceiveID = Convert.ToInt32(Request.QueryString["SendToID"].ToString().Trim());
                _ReceiveName = Request.QueryString["SendToName"].ToString().Trim();
                
                //获取用户名

                MelveTec.Membership.UserAccount useraccount = new UserAccount(handler);
                string usname = useraccount.GetNameByUserId(_ReceiveID);
                lbName.Text = "发送给“" + usname + "”";
                //读取历史消息
                messageStr = new InnerMessage(handler).GetHistryMsg(_ReceiveID, Convert.ToInt32(this.Context.User.Identity.Name));
            }
    }
        /// <summary>
        /// 发送消息按钮
        /// </summary>
        protected void Send_Click(object sender, EventArgs e)
        {
            lbError.Text = "";
            
            // Empty text is rejected with an inline error rather than an alert.
            if (Send_Meno.Text != "" && !string.IsNullOrEmpty(Send_Meno.Text))
            {
                if (Send_Meno.Text.Length <= 1000)
                {
                    MelveTec.UI.Security.CurrentUserInfo userObj = UserObj;
                    if (!userObj.IsNULL)
                    {
                        new InnerMessage(handler).SendMsgTo(Convert.ToInt32(_ReceiveID), Convert.ToInt32(userObj.UserID), userObj.TrueName, Send_Meno.Text);
                    }
                    else
                    {
                        ScriptShowAlert("抱歉，会话已终止，请重新登录……");
                    }
                }
                else
                {
                    lbError.Text = "消息内容过长。";
           
                }
                
            }
            else
            {
                lbError.Text="请填写消息内容。";
      
            }
            
            // The history is reloaded whatever the outcome, and the input is cleared even when the
            // text was rejected as too long.
            messageStr = new InnerMessage(handler).GetHistryMsg(Convert.ToInt32(this.Context.User.Identity.Name), _ReceiveID);
            Send_Meno.Text = null;
        }

        /// <summary>
        /// 清除历史消息按钮
        /// </summary>
        protected void LinkButton_Clear_Click(object sender, EventArgs e)
        {
            
            IDataBaseHandler handler = DbConfigInfo.Instance.DataBaseContext.Handler;
            InnerMessage message = new InnerMessage(handler);
            message.DeleteHistryMsg(Convert.ToInt32(this.Context.User.Identity.Name), _ReceiveID);
  
            // Shows a placeholder in place of the deleted history.
            messageStr = "<历史记录>";
            lbError.Text = "";
        }
        /// <summary>
        /// 清空发送的消息
        /// </summary>
        protected void Clear_Click(object sender, EventArgs e)
        {
            // Only resets the input and the error label; messageStr is not set here, so it renders
            // empty.
            Send_Meno.Text = null;
            lbError.Text = "";
        }
        #endregion
      }
}
