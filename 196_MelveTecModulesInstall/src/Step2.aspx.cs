/*
 * Runs the installer's environment check and writes the result back as a bare HTML fragment.
 * Page_Load stores the site root and, only when the query string carries a non-empty set value,
 * calls StartCheck. StartCheck reads Install\Validate\ValidateList.xml and sends each recognized
 * child element to the Check method for its kind. Each Check method walks the element's children,
 * tests every non-empty entry, appends rows through ConMessage to a shared StringBuilder and
 * raises a shared Error flag on failure. StartCheck then appends a CheckFinish(true|false) script
 * call, writes the text and ends the response.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using MelveTec.Util.ControlHelpers;
using System.IO;
using System.Xml;
using ZalraVia.QuickDataBase;
using MelveTec.DbVersion;
using System.Data.SqlClient;

namespace MelveTec.Modules.Install
{
    public class Step2 : InstallPage
    {
        protected HtmlForm form1;

        /// <summary>
        /// Physical application root. It is set in Page_Load before StartCheck, because GetItemPath
        /// and the list path both build on it.
        /// </summary>
        string sitedir = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.CacheControl = "no-cache";
            sitedir = Server.MapPath("~");
            this.Page.Server.ScriptTimeout = 1000;

            string strSet = Request.QueryString["set"];
            // Without a set value the page renders normally and no check runs.
            if (strSet != null && strSet != string.Empty)
            {
                StartCheck();
            }
        }
        /// <summary>
        /// 开始检测
        /// </summary>
        protected void StartCheck()
        {
            bool Error = false;
            //检查结果
            StringBuilder rtn = new StringBuilder();

            rtn.Append("<table style=\"width:100%\">");
            #region 检验文件
            //XML验证文件
            string filepath = sitedir.TrimEnd('\\') + @"\Install\Validate\ValidateList.xml";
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
                    // Child elements are matched by upper-cased name. Unknown names and comment
                    // nodes are skipped, and an exception anywhere stops the remaining elements.
                    foreach (XmlNode xn in prantnode.ChildNodes)
                    {
                        switch (xn.Name.ToUpper())
                        {
                            case "DLL":
                                CheckDll(xn,ref rtn ,ref Error);
                                break;
                            case "COM":
                                CheckCom(xn, ref rtn, ref Error);
                                break;
                            case "FILE":
                                CheckFile(xn, ref rtn, ref Error);
                                break;
                            case "FOLDER":
                                CheckFolder(xn, ref rtn, ref Error);
                                break;
                            case "WRITABLEFOLDER":
                                CheckWritableFolder(xn, ref rtn, ref Error);
                                break;
                        }
                    }
                }
                catch (Exception exp)
                {
                    // The exception text is shown in the row, and the run counts as failed.
                    rtn.Append(ConMessage("验证系统时发生异常,验证失败!<br/>异常信息："+exp.Message, true,"style=\"background-color:Red\""));
                    Error = true;
                }
            }
            #endregion
            
            rtn.Append("</table>");
            // The script tag carries the overall outcome to the receiving page: CheckFinish(false)
            // if any group or the XML handling failed, CheckFinish(true) otherwise.
            if (Error)
            {
                rtn.Append("<script language=\"javascript\">CheckFinish(false)</script>");
            }
            else
            {
                rtn.Append("<script language=\"javascript\">CheckFinish(true)</script>");
            }
            Response.Write(rtn.ToString());
            // Response.End keeps the page's own markup out of the reply, so the caller gets only
            // the table and the script.
            Response.End();
        }

        /// <summary>
        /// 检测Dll
        /// </summary>
        protected void CheckDll(XmlNode Node, ref StringBuilder Rtn,ref bool Error)
        {
            // eFlag records failures within this element only. Error is assigned only when eFlag
            // is true, so a later passing group never clears a failure from an earlier one.
            bool eFlag = false;
            // An element with no entries still counts as success and gets a success row here,
            // unlike the folder and COM checks.
            if (Node.ChildNodes != null && Node.ChildNodes.Count > 0)
            {
                foreach (XmlNode xn in Node.ChildNodes)
                {
                    if (!string.IsNullOrEmpty(xn.InnerText))
                    {
                        // Entries are paths relative to the site root; for example, bin/App.dll is
                        // checked as C:\site\bin\App.dll when the root is C:\site.
                        bool IsFileExit = System.IO.File.Exists(GetItemPath(xn.InnerText));
                        if (!IsFileExit)
                        {
                            Rtn.Append(ConMessage("Dll文件[" + xn.InnerText + "]不存在！", true, null));
                            eFlag = true;
                        }
                    }
                }
            }
            if (!eFlag)
                Rtn.Append(ConMessage("Dll文件验证成功！", false, null));
            else
                Error = eFlag;
        }
        /// <summary>
        /// 检测文件
        /// </summary>
        protected void CheckFile(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            bool eFlag = false;
            if (Node.ChildNodes != null && Node.ChildNodes.Count > 0)
            {
                foreach (XmlNode xn in Node.ChildNodes)
                {
                    if (!string.IsNullOrEmpty(xn.InnerText))
                    {
                        // File.Exists is used, so an entry that names a directory is reported as
                        // missing.
                        bool IsFileExit = System.IO.File.Exists(GetItemPath(xn.InnerText));
                        if (!IsFileExit)
                        {
                            Rtn.Append(ConMessage("文件" + xn.InnerText + "不存在！", true, null));
                            eFlag = true;
                        }
                    }
                }
            }
            if (!eFlag)
                Rtn.Append(ConMessage("文件验证成功！", false, null));
            else
                Error = eFlag;
        }
        /// <summary>
        /// 检测文件夹
        /// </summary>
        protected void CheckFolder(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            bool eFlag = false;
            if (Node.ChildNodes != null && Node.ChildNodes.Count > 0)
            {
                foreach (XmlNode xn in Node.ChildNodes)
                {
                    if (!string.IsNullOrEmpty(xn.InnerText))
                    {
                        bool isDirectoryExist = Directory.Exists(GetItemPath(xn.InnerText));
                        if (!isDirectoryExist)
                        {
                            Rtn.Append(ConMessage("目录[" + xn.InnerText + "]不存在！", true, null));
                            eFlag = true;
                        }
                    }
                }
                // The success row sits inside the children test, so an element with no entries
                // adds no row at all.
                if (!eFlag)
                    Rtn.Append(ConMessage("目录验证成功！", false, null));
                else
                    Error = eFlag;
            }
        }
        /// <summary>
        /// 检测文件夹写权限
        /// </summary>
        protected void CheckWritableFolder(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            bool eFlag = false;
            if (Node.ChildNodes != null && Node.ChildNodes.Count > 0)
            {
                string dirName = "";
                foreach (XmlNode xn in Node.ChildNodes)
                {
                    if (!string.IsNullOrEmpty(xn.InnerText))
                    {
                        dirName = GetItemPath(xn.InnerText);
                        // A missing folder is created first, so absence alone never fails this
                        // check. If creation throws, the exception reaches StartCheck's catch and
                        // ends the whole run.
                        if (!Directory.Exists(dirName))
                        {
                            Directory.CreateDirectory(dirName);
                        }
                        // Writability is then proved by creating and deleting a probe file.
                        bool isDirectoryExist = IsWritableFolder(dirName);
                        if (!isDirectoryExist)
                        {
                            Rtn.Append(ConMessage("目录[" + xn.InnerText + "]无写权限！", true, null));
                            eFlag = true;
                        }
                    }
                }
                if (!eFlag)
                    Rtn.Append(ConMessage("目录读写权限验证成功！", false, null));
                else
                    Error = eFlag;
            }
        }
        /// <summary>
        /// 检测Com
        /// </summary>
        protected void CheckCom(XmlNode Node, ref StringBuilder Rtn, ref bool Error)
        {
            bool eFlag = false;
            if (Node.ChildNodes != null && Node.ChildNodes.Count > 0)
            {
                foreach (XmlNode xn in Node.ChildNodes)
                {
                    if (!string.IsNullOrEmpty(xn.InnerText))
                    {
                        // Each entry may be a ProgID or a CLSID; IsComRegist picks the creation
                        // call from its shape.
                        bool isComRegist = IsComRegist(xn.InnerText);
                        if (!isComRegist)
                        {
                            Rtn.Append(ConMessage("Com组件[" + xn.InnerText + "]未注册！", true, null));
                            eFlag = true;
                        }
                    }
                }
                // As with the folder checks, no row is written when the element has no entries.
                if (!eFlag)
                    Rtn.Append(ConMessage("Com组件验证成功！", false, null));
                else
                    Error = eFlag;
            }
        }
        /// <summary>
        /// 构造诊断消息的HTML代码
        /// </summary>
        protected string ConMessage(string Msg, bool Error, string style)
        {
            string mlist = "";
            string temp = "";
            if (Error)
                temp = "<img src=\"images/0.gif\" />";
            else
                temp = "<img src=\"images/1.gif\" />";
            // Returns one row with a status icon (images/0.gif on error, images/1.gif otherwise)
            // in a 15% cell and Msg in an 85% cell. Msg is inserted without encoding, which lets
            // messages carry markup such as the <br/> in the exception row.
            mlist = "<tr><td style=\"width: 15%\">";
            mlist += temp;
            mlist += "</td><td style=\"width:85%\">";
            mlist += Msg;
            mlist += "</td></tr>";
            return mlist;
        }

        /// <summary>
        /// 获取文件的完整路径
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        protected string GetItemPath(string Name)
        {
            // Forward slashes become backslashes and a leading backslash is ensured, so bin/x.dll
            // and \bin\x.dll both map to the root plus \bin\x.dll. Trimming the root's trailing
            // backslash prevents a doubled separator.
            Name = Name.Replace("/", @"\");
            if (!Name.StartsWith(@"\")) Name = @"\" + Name;
            return sitedir.TrimEnd('\\') + Name;
        }

        /// <summary>
        /// 检查文件夹是否具有写权限
        /// </summary>
        protected bool IsWritableFolder(string foldername)
        {
            string filename = "WritableFolderTestsdjfsogsgvro.txt";
            // A separator is added only when the folder path lacks one; for example,
            // C:\site\Upload gets a backslash and then the probe file name.
            if (!foldername.EndsWith(@"\")) filename = @"\" + filename;
            string fn = foldername + filename;
            try
            {
                // FileMode.Create overwrites any leftover probe file of the same name. The stream
                // is closed before the delete, so no open handle blocks it.
                using (FileStream fs = new FileStream(fn, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
                {
                    fs.Close();
                }
                System.IO.File.Delete(fn);
                return true;
            }
            catch
            {
                // Any failure to create or delete the probe, including denied access, reports the
                // folder as not writable.
                return false;
            }
        }
        /// <summary>
        /// 检查Com组件是否注册
        /// </summary>
        /// <param name="Prog"></param>
        /// <returns></returns>
        protected bool IsComRegist(string Prog)
        {
            try
            {
                string CurProg = Prog;
                object sm;
                // A value that splits on hyphens into exactly five parts, the shape of a GUID in
                // 8-4-4-4-12 form, is treated as a CLSID. Anything else, such as a dotted ProgID,
                // goes to CreateObject.
                string[] strArray = CurProg.Split('-');
                if (strArray != null && strArray.Length == 5)
                    sm = Server.CreateObjectFromClsid(Prog);
                else
                    sm = Server.CreateObject(Prog);
                // The instance is only needed to prove that creation succeeded, so the reference
                // is dropped right away.
                sm = null;
                return true;
            }
            catch
            {
                // Any creation failure, whether the component is unregistered or cannot be
                // instantiated, returns false.
                return false;
            }
        }
    }
}
