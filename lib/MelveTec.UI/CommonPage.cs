using System.Collections;
using System.Web.UI;
using System.Web.UI.WebControls;
using MelveTec.UI.Configure;
using MelveTec.UI.Framework;

namespace MelveTec.UI
{
    /// <summary>The base of the application's ordinary pages, with the user and role picker.</summary>
    public class CommonPage : EarlyPage
    {
        /// <summary>
        /// The control's click opens the role/user picker on groups of the given type; what is
        /// picked is returned into keepRtnValue (as rtnValueType says), then the page is submitted
        /// if asked, or functionAfterClose is called.
        /// </summary>
        public static void ScriptSetClickGetGroupman(Page page, string groupType, WebControl c, bool canSelectMul, string selectType,
            WebControl keepRtnValue, string rtnValueType, bool submitParentWindow, string functionAfterClose)
        {
            if (page == null || c == null) return;
            CommonToolsOption option = new CommonToolsOption(page, c, ToolsType.SelectRoleOrUser);
            option._WindowModal = WindowModal.showModalDialog;
            option.ReturnKeeperID = keepRtnValue == null ? null : keepRtnValue.ClientID;
            option.SubmitAfterClose = submitParentWindow;
            option.FunctionAfterClose = functionAfterClose;
            Hashtable query = new Hashtable();
            query.Add("GroupType", groupType);
            query.Add("Multi", canSelectMul ? "1" : "0");
            query.Add("SelectType", selectType);
            query.Add("ReturnType", rtnValueType);
            option.QueryParameter = query;
            SysDialog.ExecCommonTool(option);
        }
    }
}
