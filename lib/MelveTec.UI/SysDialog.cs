/*
 * Builds a client-side onclick script that opens one of the common tool pages from a control on
 * the page. It looks up the page address for the tool type, resolves it against the page and
 * appends the option's query parameters URL-encoded. It then opens the address either modally or
 * in a new window, using the given window attributes. After the dialog, the script can put a
 * string result into a keeper element, pass the result to a named function, or submit the first
 * form. Nothing is attached when the option, its page or its fire control is null, or when the
 * tool type has no address.
 */
using System.Collections;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using MelveTec.UI.Configure;
using MelveTec.UI.Utility;

namespace MelveTec.UI.Framework
{
    /// <summary>
    /// Opens the common tool dialogs (file, user/role, dictionary pickers, message senders) from a
    /// control's click, as the option says, and hands the dialog's return value back to the page.
    /// </summary>
    public class SysDialog
    {
        public static void ExecCommonTool(CommonToolsOption option)
        {
            if (option == null || option._Page == null || option.FireControl == null) return;
            string url = ToolUrl(option.ToolType);
            if (string.IsNullOrEmpty(url)) return;
            url = JavaScript.ResolveUrl(option._Page, url);

            StringBuilder query = new StringBuilder();
            if (option.QueryParameter != null)
            {
                foreach (DictionaryEntry e in option.QueryParameter)
                {
                    // Only the first pair gets '?', and only when the resolved address has no
                    // query yet; e.g. "pick.aspx" with a=1,b=2 gives "?a=1&b=2", while
                    // "pick.aspx?x=0" gives "&a=1&b=2". A null value is sent as empty.
                    query.Append(query.Length == 0 && url.IndexOf('?') < 0 ? "?" : "&");
                    query.Append(HttpUtility.UrlEncode(e.Key.ToString())).Append('=').Append(HttpUtility.UrlEncode(e.Value == null ? "" : e.Value.ToString()));
                }
            }
            // Both strings go inside single-quoted script literals, so they are escaped for
            // JavaScript after URL encoding.
            string target = HttpUtility.JavaScriptStringEncode(url + query);
            string att = HttpUtility.JavaScriptStringEncode(option.WinAtt ?? "");

            StringBuilder script = new StringBuilder();
            if (option._WindowModal == WindowModal.showModalDialog)
                script.Append("var rtn=window.showModalDialog('").Append(target).Append("',window,'").Append(att).Append("');");
            else
                script.Append("var rtn=window.open('").Append(target).Append("','_blank','").Append(att).Append("');");
            if (!string.IsNullOrEmpty(option.ReturnKeeperID))
                script.Append("if(rtn!=null&&typeof(rtn)=='string'){var k=document.getElementById('").Append(option.ReturnKeeperID).Append("');if(k)k.value=rtn;}");
            if (!string.IsNullOrEmpty(option.FunctionAfterClose))
                script.Append(option.FunctionAfterClose).Append("(rtn);");
            if (option.SubmitAfterClose)
                script.Append("if(rtn!=null)document.forms[0].submit();");
            // Returning false cancels the control's own click action, such as a button's postback,
            // so only the dialog runs.
            script.Append("return false;");

            // Only WebControl and HtmlControl expose an Attributes collection here; any other fire
            // control is left without a script.
            WebControl wc = option.FireControl as WebControl;
            if (wc != null) wc.Attributes.Add("onclick", script.ToString());
            else
            {
                HtmlControl hc = option.FireControl as HtmlControl;
                if (hc != null) hc.Attributes.Add("onclick", script.ToString());
            }
        }

        /// <summary>
        /// An unmapped tool type gives null, which makes ExecCommonTool return without attaching
        /// anything.
        /// </summary>
        private static string ToolUrl(ToolsType type)
        {
            switch (type)
            {
                case ToolsType.SelectFile: return ConstCommonToolURL.FilePicker;
                case ToolsType.SelectMultiFile: return ConstCommonToolURL.MultiFilePicker;
                case ToolsType.SelectRoleOrUser: return ConstCommonToolURL.RoleUserPicker;
                case ToolsType.SubRoleUserPicker: return ConstCommonToolURL.SubRoleUserPicker;
                case ToolsType.SendMessage: return ConstCommonToolURL.MessageSender;
                case ToolsType.SendMessages: return ConstCommonToolURL.MessagesSender;
                case ToolsType.GetDictionary: return ConstCommonToolURL.DictPicker;
                default: return null;
            }
        }
    }
}
