/*
 * Checks a site installation against an XML list and renders the outcome as HTML table rows, or,
 * when the request carries OP=CheckCom, answers for one COM ProgID alone. Page_Load sends the
 * first request either to DoCheckCom, which writes a short text fragment and ends the response, or
 * to StartCheck, which reads Install\Validate\ValidateList.xml under the site root and hands each
 * recognized child element to one of the MyCheck methods. Those methods share one StringBuilder
 * passed by reference and each appends rows built by ConMessage. StartCheck then closes the table
 * and places it in CheckResultDiv.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Xml;
using System.Data.SqlClient;
using ZalraVia.Configuration;
using MelveTec.Util.ControlHelpers;
using MelveTec.Util;
using System.Web.Configuration;

namespace MelveTec.Modules.Install
{
    public class CfgFileValidate : LocalCfgPage
    {
        protected HtmlForm form1;
        /// <summary>
        /// Receives the finished results table as its inner HTML at the end of StartCheck.
        /// </summary>
        protected HtmlGenericControl CheckResultDiv;

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.CacheControl = "no-cache";
            // ScriptTimeout is in seconds, so a full check may run for up to 1000 seconds before
            // the request is aborted.
            this.Page.Server.ScriptTimeout = 1000;
            // Postbacks run neither branch; only the first request performs a check.
            if (!IsPostBack)
            {
                string op = Request["OP"];
                // The operation name is compared case-sensitively, so OP=checkcom falls through to
                // the full check.
                if (!string.IsNullOrEmpty(op) && op == "CheckCom")
                {
                    DoCheckCom(Request["ProgID"]);
                }
                else
                    StartCheck();
            }
        }
        private void StartCheck()
        {
            bool Error = false;
            //检查结果
            StringBuilder rtn = new StringBuilder();

            rtn.Append("<table align=\"left\" style=\"width:100%\">");
            // MapPath("~") gives the physical application root, and trimming any trailing
            // backslash before appending avoids a doubled separator: C:\site\ and C:\site both
            // lead to C:\site\Install\Validate\ValidateList.xml.
            string sitedir = Server.MapPath("~");
            #region 检验文件
            //XML验证文件
            string filepath = sitedir.TrimEnd('\\') + @"\Install\Validate\ValidateList.xml";
            // A missing list produces a single failure row, and the table is still closed and
            // shown.
            if (!System.IO.File.Exists(filepath))
            {
                rtn.Append(ConMessage("未找到验证文件列表", true, null));
                Error = true;
            }
            else
            {
                try
                {
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.Load(filepath);
                    XmlNode prantnode = xdoc.DocumentElement;
                    // Only direct children of the root element are examined. Their names are
                    // upper-cased, so Dll, dll and DLL all match, and any other name, including
                    // comment nodes, is ignored.
                    foreach (XmlNode xn in prantnode.ChildNodes)
                    {
                        switch (xn.Name.ToUpper())
                        {
                            case "DLL":
                                MyCheckDll(xn, ref rtn, ref Error);
                                break;
                            case "COM":
                                MyCheckCom(xn, ref rtn, ref Error);
                                break;
                            case "FILE":
                                MyCheckFile(xn, ref rtn, ref Error);
                                break;
                            case "FOLDER":
                                MyCheckFolder(xn, ref rtn, ref Error);
                                break;
                            case "WRITABLEFOLDER":
                                MyCheckWritableFolder(xn, ref rtn, ref Error);
                                break;
                        }
                    }
                }
                catch (Exception exp)
                {
                    // An exception from loading the XML or from any check stops the loop. Rows
                    // appended before it stay, and this row is added after them.
                    rtn.Append(ConMessage("验证系统时发生异常,验证失败!<br/>异常信息：" + exp.Message, true, "style=\"background-color:Red\""));
                    Error = true;
                }
            }
            #endregion
            rtn.Append("</table>");
            CheckResultDiv.InnerHtml = rtn.ToString();
        }
        #region 检验对象
        /// <summary>
        /// 检验Dll文件
        /// </summary>
        private void MyCheckDll(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            string[] dlls;
            dlls = CheckDll(GetItemsValue(Node));
            // The returned array lists the failing entries. Null or an empty array counts as
            // success and yields a single success row instead of one row per entry.
            if (dlls != null && dlls.Length > 0)
            {
                // Error is only ever set to true in these methods and never reset, so a later
                // passing group does not clear an earlier failure.
                Error = true;
                foreach (string dll in dlls)
                {
                    Rtn.Append(ConMessage("Dll文件" + dll + "不存在", true, null));
                }
            }
            else
            {
                Rtn.Append(ConMessage("Dll文件验证成功", false, null));
            }
        }

        /// <summary>
        /// 检验Com组件
        /// </summary>
        private void MyCheckCom(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            string[] coms;
            coms = CheckCom(GetItemsValue(Node));
            if (coms != null && coms.Length > 0)
            {
                Error = true;
                foreach (string com in coms)
                {
                    Rtn.Append(ConMessage("Com组件" + com + "未注册", true, null));
                }
            }
            else
            {
                Rtn.Append(ConMessage("Com组件验证成功", false, null));
            }
        }

        /// <summary>
        /// 检验文件
        /// </summary>
        private void MyCheckFile(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            string[] files;
            files = CheckFile(GetItemsValue(Node));
            if (files != null && files.Length > 0)
            {
                Error = true;
                foreach (string file in files)
                {
                    Rtn.Append(ConMessage("文件" + file + "不存在", true, null));
                }
            }
            else
            {
                Rtn.Append(ConMessage("文件验证成功", false, null));
            }
        }

        /// <summary>
        /// 检验文件夹
        /// </summary>
        private void MyCheckFolder(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            string[] folders;
            folders = CheckFolder(GetItemsValue(Node));
            if (folders != null && folders.Length > 0)
            {
                Error = true;
                foreach (string folder in folders)
                {
                    Rtn.Append(ConMessage("文件夹" + folder + "不存在", true, null));
                }
            }
            else
            {
                Rtn.Append(ConMessage("文件夹验证成功", false, null));
            }
        }


        /// <summary>
        /// 检验文件夹权限
        /// </summary>
        private void MyCheckWritableFolder(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            string[] folders;
            // Entries returned here are reported as lacking permission rather than as missing.
            folders = CheckWritableFolder(GetItemsValue(Node));
            if (folders != null && folders.Length > 0)
            {
                Error = true;
                foreach (string folder in folders)
                {
                    Rtn.Append(ConMessage("文件夹" + folder + "权限不足", true, null));
                }
            }
            else
            {
                Rtn.Append(ConMessage("文件夹权限验证成功!", false, null));
            }
        }
        #endregion

        /// <summary>
        /// 构造诊断消息的HTML代码
        /// </summary>
        protected string ConMessage(string Msg, bool Error, string style)
        {
            string mlist = "";
            string temp = "";
            // Builds one two-cell row: an icon cell at 15% width (images/0.gif for an error,
            // images/1.gif otherwise, resolved relative to the page URL) and the message at 85%.
            // Msg is inserted as-is, which is how the exception row's <br/> takes effect.
            if (Error)
                temp = "<img src=\"images/0.gif\" />";
            else
                temp = "<img src=\"images/1.gif\" />";
            mlist = "<tr><td style=\"width: 15%\">";
            mlist += temp;
            mlist += "</td><td align=\"left\" style=\"width:85%\">";
            mlist += Msg;
            mlist += "</td></tr>";
            return mlist;
        }

        /// <summary>
        /// 校验Com组件
        /// </summary>
        /// <param name="ProgID"></param>
        private void DoCheckCom(string ProgID)
        {
            string rtn = "";
            // An empty or absent ProgID skips the lookup and returns a fixed missing-parameter
            // message.
            if (!string.IsNullOrEmpty(ProgID))
            {
                bool blnRtn = IsComRegist(ProgID);
                // The ProgID is HTML-encoded before it is embedded, because the reply is written
                // directly as markup.
                string progText = HttpUtility.HtmlEncode(ProgID);
                if (blnRtn)
                    rtn = "组件[" + progText + "]<span style=\"color:Green\">已注册！</span>";
                else
                    rtn = "组件[" + progText + "]<span style=\"color:red\">未注册！</span>";
            }
            else
                rtn = "ProgID参数丢失！";
            // Response.End stops page processing after the write, so the caller receives only this
            // fragment and not the page's form.
            Response.Write(rtn);
            Response.End();
        }
    }
}
