using System;
using System.Collections.Generic;
using System.IO;
using System.Web.UI;
using System.Xml;

namespace MelveTec.Modules.Install
{
    /// <summary>
    /// The base of the install wizard's steps (Step2): the steps hold their own checks.
    /// </summary>
    public class InstallPage : Page
    {
    }

    /// <summary>
    /// The base of the local configuration tools (CfgMenu, CfgTransfer, CfgFileValidate): the checks of the
    /// items that Install\Validate\ValidateList.xml lists, each answering the items that fail it. An item
    /// is a path under the site's root.
    /// </summary>
    public class LocalCfgPage : Page
    {
        /// <summary>
        /// The texts of a check's item elements, empty ones left out.
        /// </summary>
        protected string[] GetItemsValue(XmlNode node)
        {
            List<string> items = new List<string>();
            foreach (XmlNode xn in node.ChildNodes)
            {
                if (!string.IsNullOrEmpty(xn.InnerText))
                    items.Add(xn.InnerText);
            }
            return items.ToArray();
        }

        /// <summary>
        /// The item's path under the site's root.
        /// </summary>
        protected string GetItemPath(string name)
        {
            name = name.Replace("/", @"\");
            if (!name.StartsWith(@"\")) name = @"\" + name;
            return Server.MapPath("~").TrimEnd('\\') + name;
        }

        /// <summary>
        /// The dlls that are not there.
        /// </summary>
        protected string[] CheckDll(string[] items)
        {
            return CheckFile(items);
        }

        /// <summary>
        /// The files that are not there.
        /// </summary>
        protected string[] CheckFile(string[] items)
        {
            return Array.FindAll(items, i => !File.Exists(GetItemPath(i)));
        }

        /// <summary>
        /// The folders that are not there.
        /// </summary>
        protected string[] CheckFolder(string[] items)
        {
            return Array.FindAll(items, i => !Directory.Exists(GetItemPath(i)));
        }

        /// <summary>
        /// The folders that cannot be written to (a missing one is made first).
        /// </summary>
        protected string[] CheckWritableFolder(string[] items)
        {
            return Array.FindAll(items, i => !IsWritableFolder(GetItemPath(i)));
        }

        /// <summary>
        /// The COM components (ProgIDs or CLSIDs) that are not registered.
        /// </summary>
        protected string[] CheckCom(string[] items)
        {
            return Array.FindAll(items, i => !IsComRegist(i));
        }

        protected bool IsWritableFolder(string folder)
        {
            string fn = folder.TrimEnd('\\') + @"\WritableFolderTest" + Guid.NewGuid().ToString("N") + ".txt";
            try
            {
                if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);
                File.WriteAllText(fn, "");
                File.Delete(fn);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the component can be made: five dash-separated parts are a CLSID, else a ProgID.
        /// </summary>
        protected bool IsComRegist(string prog)
        {
            try
            {
                object sm;
                if (prog.Split('-').Length == 5)
                    sm = Server.CreateObjectFromClsid(prog);
                else
                    sm = Server.CreateObject(prog);
                return sm != null;
            }
            catch
            {
                return false;
            }
        }
    }
}
