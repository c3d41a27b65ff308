/*
 * Wraps an ASP.NET session so that pages read and write session values through typed members with
 * fixed keys, instead of repeating string keys. SessionManager keeps the session it was built with
 * and forwards every read and write to it. The TempFileCache instance is created lazily and stored
 * in that same session. TempFileCache itself only has static members: one resolves a temporary
 * folder under the application base directory, creating it when missing, and the other empties
 * that folder.
 */
using System;
using System.Collections;
using System.Web;
using System.IO;
using MelveTec.UI.Configure;

namespace MelveTec.UI.Cache
{
    public class SessionManager
    {
        System.Web.SessionState.HttpSessionState m_Session;
        public SessionManager(System.Web.SessionState.HttpSessionState Session)
        {
            m_Session = Session;
        }
        public object this[int index]
        {
            get { return m_Session[index]; }
            set { m_Session[index] = value; }
        }
        public object this[string index]
        {
            get { return m_Session[index]; }
            set { m_Session[index] = value; }
        }

        public ArrayList PageURLCache
        {
            get
            {
                // Returns null when nothing is stored under the key or when the stored value is
                // not an ArrayList.
                object o = m_Session["AppMenuPageList"];
                return o as ArrayList;
            }
        }

        internal void SetPageURLCache(ArrayList list)
        {
            m_Session["AppMenuPageList"] = list;
        }

        internal void SetUserInfoPack(object UserInfoPack)
        {
            m_Session["UserInfoObj"] = UserInfoPack;
        }

        internal void SetSsnUserIDForVFD(object UserID)
        {
            m_Session["Ssn_UserID"] = UserID;
        }

        internal object UserInfoPack
        {
            get
            {
                return m_Session["UserInfoObj"];
            }
        }

        internal void RemoveUserInfoPack()
        {
            m_Session.Remove("UserInfoObj");
        }

        /// <summary>
        /// Creates one TempFileCache per session on the first read and returns that same instance
        /// on later reads.
        /// </summary>
        public TempFileCache TempFiles 
        {
            get { TempFileCache TempObj = m_Session["SysTmpFileCtrlObj"] as TempFileCache;
            if (TempObj == null)
            {
                TempObj = new TempFileCache();
                m_Session["SysTmpFileCtrlObj"] = TempObj;
            }
            return TempObj;
            }
     
        }
    }



    /// <summary>
    /// 用于专门保存系统运行中的临时文件
    /// </summary>
    public class TempFileCache
    {
        /// <summary>
        /// 本系统所有临时文件的存放文件夹
        /// </summary>
        public static string TempPath
        {
            get
            {
                //解决文件夹
                string path = WebSiteConfig.SysTempDirPath;
                // Path.Combine ignores the base directory when its second argument is rooted, so
                // the leading "~" and slashes are stripped first. For example, "~/Temp" becomes
                // "Temp", which gives BaseDir + "Temp\".
                if (string.IsNullOrEmpty(path))
                    path = "/TempFile/";
                if (path.StartsWith("~"))
                    path = path.Substring(1);
                path = path.TrimStart('/', '\\');
                string BaseDir = AppDomain.CurrentDomain.BaseDirectory;
                string TempPath = Path.Combine(BaseDir, path);
                TempPath = TempPath.EndsWith("\\") ? TempPath : TempPath + "\\";
                // Every read of TempPath checks the disk and may create the folder.
                if (!Directory.Exists(TempPath))
                {
                    Directory.CreateDirectory(TempPath);
                }
                return TempPath;
            }
        }
       
        /// <summary>
        /// 清空临时文件
        /// </summary>
        public static void Clear()
        {
            string TmpDir = TempPath;
            if (Directory.Exists(TmpDir))
            {
                // Errors raised while deleting are swallowed here and never reach the caller.
                try
                {
                    Utility.FunctionKit.DeleteFilesInPath(TmpDir);
                }
                catch (Exception) { }
            }
        }
    }

}
