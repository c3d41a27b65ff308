/*
 * Reads and writes files for mobile clients under two roots: downloads come from the service Conf
 * folder, and uploads go below OutFilesUploadPath. Each method joins the caller's relative path
 * onto its root and checks it with IsInsideFolder before touching the disk. UploadByteResource can
 * first Base64- and URL-decode the path, then writes the request body and deletes files whose path
 * names a script or config extension. It also hands .amr recordings to amrToWav on a separate
 * thread.
 */
using Robot;
using CityServer.Lawer;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel.Web;
using System.Text;
using System.Threading;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace SyraTix.Util
{
    class ResourceHelper
    {
        public static string getFullPath(string path)
        {
            // No separator is added, so ServicesPath must end with one and path must be relative.
            return EnvironmentTool.ServicesPath + "Peldavia_MapGISCitySvr_Mobile\\Conf\\" + path;
        }

        public static string DownloadStringResource(string path)
        {
            path = getFullPath(path);
            if (IsInsideFolder(getFullPath(string.Empty), path) && File.Exists(path))
            {
                // The whole file is decoded with Encoding.Default; null comes back for paths
                // outside Conf or missing files.
                return File.ReadAllText(path, Encoding.Default);
            }
            return null;
        }

        public static Stream DownloadByteResource(string path)
        {
            path = getFullPath(path);
            if (IsInsideFolder(getFullPath(string.Empty), path) && File.Exists(path))
            {
                return new MemoryStream(File.ReadAllBytes(path));
            }
            return null;
        }

        /// <summary>
        /// Saves the request body to OutFilesUploadPath + path and returns 200; with encryption "1"
        /// the path arrives Base64- and URL-encoded. A content length of zero or less skips writing
        /// but still reports success. Errors return -400 and a blocked name -500; an .amr upload
        /// with no converter returns -101 after the file is saved.
        /// </summary>
        public static ResultWithoutData UploadByteResource(string path, string encryption, Stream content)
        {
            ResultWithoutData result = new ResultWithoutData();
            try
            {
                if ("1" == encryption)//如果是window8，特殊字符的路径需要转换
                {
                    // The Base64 bytes are read with Encoding.Default before URL decoding, and
                    // then every occurrence of one two-byte UTF-8 character is replaced with a
                    // plain space.
                    byte[] byteDecode = Convert.FromBase64String(path);
                    string sPath = HttpUtility.UrlDecode(Encoding.Default.GetString(byteDecode));
                    //有时会多出一个字符来，暂时先无脑替换
                    byte[] b = new byte[]{0xc2,0xa0};
                    string s = Encoding.GetEncoding("UTF-8").GetString(b);
                    path = sPath.Replace(s," ");
                }

                long length = WebOperationContext.Current.IncomingRequest.ContentLength;
                if (length > 0)
                {
                    path = EnvironmentTool.OutFilesUploadPath + path;
                    // Containment is checked after joining, so .. segments that leave the upload
                    // root are rejected before any folder is created.
                    if (!IsInsideFolder(EnvironmentTool.OutFilesUploadPath, path))
                    {
                        result.ResultCode = -400;
                        result.ResultMessage = "文件路径无效";
                        return result;
                    }
                    string dir = Path.GetDirectoryName(path);
                    if (!Directory.Exists(dir))
                    {
                        Directory.CreateDirectory(dir);
                    }
                    // File.Create overwrites an existing file of the same name.
                    using (FileStream stream = File.Create(path))
                    {
                        int len;
                        byte[] buffer = new byte[8192];
                        while ((len = content.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            stream.Write(buffer, 0, len);
                        }
                    }

                    // The name check runs after the bytes are written, so a blocked upload sits on
                    // disk until this delete.
                    if (LimitFileWebShell(path))
                    {
                        File.Delete(path);
                        result.ResultCode = -500;
                        result.ResultMessage = "该文件有风险！";
                        return result;
                    }

                    // EndsWith is case-sensitive here, so only a lower-case .amr extension
                    // triggers conversion.
                    if (path.EndsWith(".amr"))
                    {
                        if (File.Exists(EnvironmentTool.RootPath + "\\CityInterface\\bin\\amr2wav.exe"))
                        {
                            ParameterizedThreadStart ParStart = new ParameterizedThreadStart(amrToWav);
                            Thread thread = new Thread(ParStart);
                            // The conversion runs on its own thread and is not awaited, so a 200
                            // result does not mean the .wav exists yet.
                            thread.Start(path);
                        }
                        else
                        {
                            result.ResultCode = -101;
                            result.ResultMessage = "转换录音执行文件不存在";
                            return result;
                        }

                    }
                }

                result.ResultCode = 200;
                result.ResultMessage = "上报成功";

            }
            catch (Exception ex)
            {
                result.ResultCode = -400;
                result.ResultMessage = ex.Message;
            }

            return result;

        }

        /// <summary>
        /// 限制上传文件的类型，防止C#等可执行文件被黑客上传到服务器中
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool LimitFileWebShell(string path)
        {
            // Extensions are matched anywhere in the upper-cased path, not just at the end:
            // report.aspx.txt and a folder named x.config both trigger it, and .ASP also covers
            // .ASPX.
            string pathToUpper = path.ToUpper();
            if (pathToUpper.Contains(".ASP") || pathToUpper.Contains(".PHP") || pathToUpper.Contains(".JSP") || pathToUpper.Contains(".CGI") || pathToUpper.Contains(".HTML")
                || pathToUpper.Contains(".ASCX") || pathToUpper.Contains(".ASHX") || pathToUpper.Contains(".CER") || pathToUpper.Contains(".ASA") || pathToUpper.Contains(".CDX")
                || pathToUpper.Contains(".ASMX") || pathToUpper.Contains(".SVC") || pathToUpper.Contains(".CONFIG") || pathToUpper.Contains(".SHTM") || pathToUpper.Contains(".STM")
                || pathToUpper.Contains(".CSHTML") || pathToUpper.Contains(".VBHTML") || pathToUpper.Contains(".XAMLX") || pathToUpper.Contains(".AXD") || pathToUpper.Contains(".REM")
                || pathToUpper.Contains(".SOAP") || pathToUpper.Contains(".PHTML"))
            {
                return true;
            }

            return false;

        }

        public static void amrToWav(object obj)
        {
            // Starts amr2wav with the input and a .wav path and returns without waiting. Replace
            // swaps every .amr in the path, folder names included, and a missing program is only
            // written to the console.
            string oldpath = obj.ToString();
            string path = oldpath.Replace(".amr", ".wav");
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = EnvironmentTool.RootPath + "\\CityInterface\\bin\\amr2wav.exe";
            info.Arguments = "\"" + oldpath + "\" \"" + path + "\"";
            try
            {
                Process proc = Process.Start(info);
            }
            catch (Win32Exception w)
            {
                Console.WriteLine("系统找不到指定的程序文件。\r{0}", w);
            }
        }

        /// <summary>
        /// Gives 200 only when path resolves inside OutFilesUploadPath and the file exists; a path
        /// that leaves the root reports -404, just like a missing file.
        /// </summary>
        public static ResultWithoutData TestFileExist(string path)
        {
            ResultWithoutData res = new ResultWithoutData();
            path = EnvironmentTool.OutFilesUploadPath + path;
            if (IsInsideFolder(EnvironmentTool.OutFilesUploadPath, path) && File.Exists(path))
            {
                res.ResultCode = 200;
                res.ResultMessage = "文件存在";
            }
            else
            {
                res.ResultCode = -404;
                res.ResultMessage = "文件不存在";
            }
            return res;
        }

        private static bool IsInsideFolder(string baseDir, string fullPath)
        {
            try
            {
                // An empty base means the current working directory with exactly one trailing
                // separator. Any other base is resolved as given, so it needs its own trailing
                // separator to keep sibling folders out.
                string root = string.IsNullOrEmpty(baseDir)
                    ? Directory.GetCurrentDirectory().TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar
                    : Path.GetFullPath(baseDir);
                return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }




    }
}
