/*
 * Stores, fetches and deletes uploaded files across several backends, always tried in the same
 * order: a network drive, MongoDB GridFS when a database is configured, then local folders under
 * the application directories. Uploads arrive as base64 images, streams, buffers or multipart
 * bodies. Each entry point checks the name, then calls one of the AddFile overloads, which stops
 * at the first backend that succeeds. AMR audio is also written to a temp folder so a background
 * thread can store a WAV copy. A maintenance routine moves locally held files into GridFS and
 * removes folders that no longer hold files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using CityServer.Lawer;
using MongoDB;
using MongoDB.Driver;
using MongoDB.Driver.GridFS;
using System.Configuration;
using System.Net;
using MelveTec.UI.Utility;

namespace CityServer.FileDownload
{
    public class FileCenter
    {

        /// <summary>
        /// WebApp文件上传处理
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public static string WebAppUploadImg(WebAppImg img)
        {
            // Returns an empty string on success and a readable message otherwise, so callers test
            // the result for emptiness instead of catching exceptions.
            if (string.IsNullOrWhiteSpace(img.base64Str))
            {
                return "base64内容为空";
            }

            if (string.IsNullOrWhiteSpace(img.path))
            {
                // The default name is precise to a ten-thousandth of a second, so two uploads
                // within the same 0.1 ms get the same name.
                img.path = "\\WebApp\\" + DateTime.Now.ToString("yyyyMMdd_HHmmssffff") + ".png";
            }

            try
            {
                string errMsg = "";

                // Invalid base64 throws FormatException here, and the catch returns its message.
                var bytes = Convert.FromBase64String(img.base64Str);
                // A MemoryStream is seekable, so AddFile can rewind it between backends; passing
                // false keeps MongoDB in the chain.
                bool addResult = MobileAddFile(new MemoryStream(bytes), img.path, false, out errMsg);
                if (!addResult)
                {
                    return "上传图片失败:" + errMsg;
                }
            }
            catch (Exception e)
            {
                return e.Message;
            }

            return "";


        }
        /// <summary>
        /// 1 * 1024 * 1024 * 1024 = 1,073,741,824, which still fits in an int; below this much free
        /// space, writes to local disk are refused.
        /// </summary>
        const int MIN_FREE_SPACE_BYTES = 1 * 1024 * 1024 * 1024;
        /// <summary>
        /// Evaluated on every access, so MongoDB is used only while the singleton currently holds a
        /// database.
        /// </summary>
        internal static bool isMongoDB { get { return MongoDBHelper.Instance.Database != null; } }


        /// <summary>
        /// 格式化文件名称 \\\
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string FormatFileName(string fileName)
        {
            // Makes all separators backslashes and adds a leading backslash, because local paths
            // are built by appending the name directly to a root folder.
            if (string.IsNullOrWhiteSpace(fileName))
                return string.Empty;

            fileName = fileName.Replace("/", "\\");
            // Example: "img/a//b.png" becomes "img\a\\b.png" after the first replace, then
            // "img\a\b.png", and finally "\img\a\b.png".
            fileName = fileName.Replace("\\\\", "\\");
            if (!fileName.StartsWith("\\"))
            {
                fileName = "\\" + fileName;
            }
            return fileName;
        }

        /// <summary>
        /// 判断相对路径中是否包含上级目录片段
        /// </summary>
        internal static bool HasParentSegment(string fileName)
        {
            // A null or empty name has no segments and is reported as having no parent reference.
            if (string.IsNullOrEmpty(fileName))
                return false;

            // Splits on both separators, so names that still contain forward slashes are checked
            // too.
            foreach (string segment in fileName.Split('\\', '/'))
            {
                // A segment counts as a parent reference when it contains ".." and is made only of
                // dots and spaces: "..", "..." and ".. " match, while "a..b" and "..a" do not.
                if (segment.Contains("..") && segment.TrimEnd('.', ' ').Length == 0)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// 手机使用的添加文件的接口
        /// </summary>
        /// <param name="stream"></param>
        /// <param name="fileName"></param>
        /// <param name="forceLocalDirStore"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool MobileAddFile(Stream stream, string fileName, bool forceLocalDirStore, out string errMsg)
        {
            // All checks run before any storage is touched; on failure errMsg carries the reason
            // and nothing is written.
            if (stream == null)
            {
                errMsg = "文件内容为空";
                return false;
            }

            if (string.IsNullOrWhiteSpace(fileName))
            {
                errMsg = "文件路径为空";
                return false;
            }

            //添加格式化文件名称
            fileName = FormatFileName(fileName);

            // Checked on the normalised name, which is the same form the local paths are later
            // built from.
            if (HasParentSegment(fileName))
            {
                errMsg = "文件路径无效";
                return false;
            }


            // AMR detection uses a case-sensitive ".amr" suffix; these files go through a temp
            // file so a WAV copy can be made afterwards.
            if (Amr2WavProcess.IsAmrFile(fileName))
            {
                return SaveAmrFile(stream, fileName, out errMsg);
            }
            else
            {
                // forceLocalDirStore is passed on as AddFile's onlyFile flag.
                return SaveFile(stream, fileName, forceLocalDirStore, out errMsg);
            }


        }
        private static bool SaveFile(Stream stream, string fileName, bool forceLocalDirStore, out string errMsg)
        {

            try
            {
                // Wraps the stream overload so that any exception becomes a false result carrying
                // its message.
                return AddFile(stream, fileName, forceLocalDirStore, out errMsg);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;

            }
        }
        private static bool SaveAmrFile(Stream stream, string fileName, out string errMsg)
        {
            try
            {
                // The normalised name starts with a backslash and is appended to the temp root, so
                // its folders are recreated there; the converter later looks for the file at this
                // exact path.
                string tempAbsolutePath = AppHome.CityTemp + fileName;
                // The stream is copied from its current position into the temp file, because the
                // converter needs the file on disk.
                SaveFile(tempAbsolutePath, stream);

                // Storing from the temp file opens it again with a new stream, so the caller's
                // stream is read only once.
                return AddFile(tempAbsolutePath, fileName, false, out errMsg);
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return false;
            }
            finally
            {
                // Runs in finally, so conversion is attempted even when storing failed; it runs on
                // its own thread, and this method returns without waiting.
                Amr2WavProcess.TryConvert(fileName);
            }
        }

        /// <summary>
        /// Stores the bytes of the multipart field "filedata" under name; errMsg is discarded, so
        /// callers learn only success or failure.
        /// </summary>
        public static bool WebAddFile(Stream stream, string name, bool onlyFile)
        {
            HttpMultipartParser parser = new HttpMultipartParser(stream, "filedata");
            byte[] buffer = parser.FileContents;
            string errMsg = "";
            return AddFile(buffer, name, onlyFile, out errMsg);
        }

        /// <summary>
        /// 限制上传文件直接引用，防止网站脚本
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool LimitFileWebShell(string path)
        {
            // Upper-casing makes the match case-insensitive. Each extension is matched anywhere in
            // the path, so "\x.html.png" or a folder named "a.config" is rejected as well.
            string pUpper = path.ToUpper();

            if (pUpper.Contains(".ASP") || pUpper.Contains(".PHP") || pUpper.Contains(".JSP") || pUpper.Contains(".CGI") || pUpper.Contains(".HTML")
                || pUpper.Contains(".ASCX") || pUpper.Contains(".ASHX") || pUpper.Contains(".CER") || pUpper.Contains(".ASA") || pUpper.Contains(".CDX")
                || pUpper.Contains(".EXE")
                || pUpper.Contains(".ASMX") || pUpper.Contains(".SVC") || pUpper.Contains(".CONFIG") || pUpper.Contains(".SHTM") || pUpper.Contains(".STM")
                || pUpper.Contains(".CSHTML") || pUpper.Contains(".VBHTML") || pUpper.Contains(".XAMLX") || pUpper.Contains(".AXD") || pUpper.Contains(".REM")
                || pUpper.Contains(".SOAP") || pUpper.Contains(".PHTML"))
                return true;
            return false;
        }
        /// <summary>
        /// 判断文件头 手动exe
        /// </summary>
        /// <param name="type"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool LimitFileWebShellForHeader(string type, string path)
        {
            // Returns true only for the listed codes; any other code, including null, falls to
            // default and gives false.
            bool result = false;
            switch (type)
            {
                case "6033":
                    result = true;
                    break;
                // This code is allowed when the upper-cased path contains ".XLS", which also
                // covers ".xlsx".
                case "239187":
                    result = true;
                    string uPath = path.ToUpper();
                    if (uPath.Contains(".XLS"))
                        result = false;
                    break;
                case "117115":
                    result = true;
                    break;
                case "7790":
                    result = true;
                    break;
                case "10199":
                    result = true;
                    break;
                case "6037":
                    result = true;
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
        #region 添加保存文件方法
        /// <summary>
        /// Shortcut overload that discards the error message and never skips MongoDB.
        /// </summary>
        public static bool AddFile(byte[] buffer, string fileName)
        {
            string errMsg = "";
            return AddFile(buffer, fileName, false, out errMsg);
        }
        /// <param name="localSourceFileAbsPath">文件的绝对路径</param>
        /// <param name="fileName">存储为服务器上的相对路径</param>
        public static bool AddFile(string localSourceFileAbsPath, string fileName, bool onlyFile, out string errMsg)
        {
            // A missing or zero-length source fails before any backend is tried.
            if (!File.Exists(localSourceFileAbsPath))
            {
                errMsg = "源文件不存在";
                return false;
            }

            FileInfo fileInfo = new FileInfo(localSourceFileAbsPath);
            if (fileInfo.Length == 0)
            {
                errMsg = "源文件为空";
                return false;
            }

            // The file stream is disposed when the storing call returns, so every backend must
            // finish reading before then.
            using (FileStream sourceStream = File.OpenRead(localSourceFileAbsPath))
            {
                return AddFile(sourceStream, fileName, onlyFile, out errMsg);
            }
        }

        /// <summary>
        /// The caller's stream is read here but not disposed.
        /// </summary>
        public static bool AddFile(Stream stream, string fileName, bool onlyFile, out string errMsg)
        {
            errMsg = string.Empty;

            //判断文件
            if(LimitFileWebShell(fileName))
            {
                errMsg = "上传文件存在风险";
                return false;
            }
            // Checked again because AddFile can also be called directly, without MobileAddFile's
            // checks.
            if (HasParentSegment(fileName))
            {
                errMsg = "文件路径无效";
                return false;
            }
            try
            {
                // Input that cannot seek is buffered in memory, so later backends can rewind after
                // an earlier one has read part of it.
                if (!stream.CanSeek)
                {
                    MemoryStream buffered = new MemoryStream();
                    stream.CopyTo(buffered);
                    buffered.Position = 0;
                    stream = buffered;
                }
                // Saved so each retry starts where the caller left the stream, which is not always
                // at zero.
                long startPosition = stream.Position;

                // The network drive is tried first, and a true result ends the chain.
                if (NetworkDriveOperHelper.TrySaveFile(fileName, stream))
                {
                    return true;
                }

                stream.Position = startPosition;
                // MongoDB is tried only when a database is configured and onlyFile is false;
                // onlyFile sends the file straight to local disk.
                if (isMongoDB && !onlyFile)
                {
                    if (SaveFileToMongoDB(stream, fileName))
                    {
                        return true;
                    }
                    stream.Position = startPosition;
                }

                // Local disk is the last resort and is refused when the drive holding the base
                // directory has less than MIN_FREE_SPACE_BYTES free.
                if (NetworkDriveOperHelper.HasEnoughFreeSpaceInDrive(AppHome.BaseDirectory, FileCenter.MIN_FREE_SPACE_BYTES))
                {
                    // Only the upload-folder copy is written here, because onlyFile is not passed
                    // on.
                    return SaveFileToLocalDisk(fileName, stream);
                }
                else
                {
                    errMsg = "磁盘空间不足";
                    return false;
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }
        }

        public static bool AddFile(byte[] buffer, string fileName, bool onlyFile, out string errMsg)
        {
            errMsg = "";

            //判断文件
            bool addResult = FileSafeCheck.SafeCheck(fileName, buffer, out errMsg);
            // The check is done by FileSafeCheck.SafeCheck, which also fills errMsg when it fails.
            if (!addResult)
                return false;

            if (HasParentSegment(fileName))
            {
                errMsg = "文件路径无效";
                return false;
            }

            try
            {
                // Same chain as the stream overload, but each backend gets the whole buffer, so no
                // rewinding is needed.
                if (NetworkDriveOperHelper.TrySaveFile(fileName, buffer))
                {
                    return true;
                }

                if (isMongoDB && !onlyFile)
                {
                    // GridFS gets a new MemoryStream over the buffer.
                    if (SaveFileToMongoDB(new MemoryStream(buffer), fileName))
                    {
                        return true;
                    }
                }

                if (NetworkDriveOperHelper.HasEnoughFreeSpaceInDrive(AppHome.BaseDirectory, FileCenter.MIN_FREE_SPACE_BYTES))
                {
                    // onlyFile is passed on here, so with onlyFile true the file is written to
                    // both the upload folder and the solution temp folder.
                    return SaveFileToLocalDisk(fileName, buffer, onlyFile);
                }
                else
                {
                    errMsg = "磁盘空间不足";
                    return false;
                }
            }
            catch (Exception e)
            {
                errMsg = e.Message;
                return false;
            }


        }

        /// <summary>
        /// An exception, or a result whose Exists is false, returns false so the caller falls
        /// through to local disk.
        /// </summary>
        private static bool SaveFileToMongoDB(Stream stream, string fileName)
        {
            try
            {
                MongoGridFSFileInfo info = MongoDBHelper.Instance.GridFS.Upload(stream, fileName);
                if (info.Exists)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
			
            return false;
        }

        /// <summary>
        /// Always returns true; write errors come out as exceptions, which the calling AddFile
        /// catches.
        /// </summary>
        private static bool SaveFileToLocalDisk(string fileName, Stream stream, bool onlyFile = false)
        {
            SaveFile(GetFileAbsPathInBuffile(fileName), stream);

            if (onlyFile)
            {
                SaveFile(GetFileAbsPathInSolution(fileName), stream);
            }
            return true;
        }

        /// <summary>
        /// Creates the needed directories, writes the upload-folder copy, and adds a solution temp
        /// copy when onlyFile is true; errors come out as exceptions.
        /// </summary>
        private static bool SaveFileToLocalDisk(string fileName, byte[] buffer, bool onlyFile = false)
        {
            string saveFileAbsPath = GetFileAbsPathInBuffile(fileName);
            CheckFileDirectory(saveFileAbsPath);
            File.WriteAllBytes(saveFileAbsPath, buffer);

            if (onlyFile)
            {
                string saveFileAbsPathInApp = GetFileAbsPathInSolution(fileName);
                CheckFileDirectory(saveFileAbsPathInApp);
                File.WriteAllBytes(saveFileAbsPathInApp, buffer);
            }
            return true;
        }


        /// <summary>
        /// Plain concatenation: for solution S, "\a\b.png" becomes &lt;CityTemp&gt;\S\a\b.png,
        /// which depends on the name's leading backslash.
        /// </summary>
        internal static string GetFileAbsPathInSolution(string fileName)
        {
            return Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName) + fileName;
        }
        /// <summary>
        /// Same rule, with &lt;BaseDirectory&gt;\buffile\OutFiles\UpLoadFiles as the root.
        /// </summary>
        internal static string GetFileAbsPathInBuffile(string fileName)
        {
            return Path.Combine(AppHome.BaseDirectory, @"buffile\OutFiles\UpLoadFiles") + fileName;
        }

        /// <summary>
        /// FileMode.Create overwrites an existing file, and the copy starts at the stream's current
        /// position.
        /// </summary>
        private static void SaveFile(string fileAbsPath, Stream stream)
        {
            CheckFileDirectory(fileAbsPath);

            using (FileStream file = new FileStream(fileAbsPath,
                FileMode.Create, FileAccess.Write))
            {
                stream.CopyTo(file);
            }
        }

        /// <summary>
        /// Creates the parent directory together with any missing ancestors.
        /// </summary>
        private static void CheckFileDirectory(string fileAbsPath)
        {
            var dir = Path.GetDirectoryName(fileAbsPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }
        #endregion --
        #region 获取文件数据
        /// <summary>
        /// Looks in the network drive, GridFS, the solution temp folder, the upload folder and then
        /// a remote node, in that order; returns null when a parent segment is present or the file
        /// is found nowhere.
        /// </summary>
        public static Stream FetchFile(string fileName)
        {
            if (HasParentSegment(fileName))
            {
                return null;
            }

            var res = NetworkDriveOperHelper.GetFileStream(fileName);
            if (res != null)
            {
                return res;
            }

            if (isMongoDB)
            {
                try
                {
                    // The name is tried as given first; if OpenRead throws, a second attempt uses
                    // forward slashes.
                    res = MongoDBHelper.Instance.GridFS.OpenRead(fileName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                    try
                    {
                        string reFileName = fileName.Replace("\\", @"/");
                        res = MongoDBHelper.Instance.GridFS.OpenRead(reFileName);
                    }
                    catch (Exception exderail)
                    {
                        Console.WriteLine(exderail.Message);
                    }
                }

                if (res != null)
                {
                    return res;
                }
            }

            // Local copies are read fully into memory, so the returned stream does not keep the
            // file open.
            var fileAbsPath = GetFileAbsPathInSolution(fileName);
            if (File.Exists(fileAbsPath))
            {
                return new MemoryStream(File.ReadAllBytes(fileAbsPath));
            }

            var fileAbsPathInBuffer = GetFileAbsPathInBuffile(fileName);
            if (File.Exists(fileAbsPathInBuffer))
            {
                return new MemoryStream(File.ReadAllBytes(fileAbsPathInBuffer));
            }

            // The remote fallback is used only when the FileCenterNode app setting is not empty.
            var fileCenter = ConfigurationManager.AppSettings["FileCenterNode"];
            if (!string.IsNullOrEmpty(fileCenter))
            {
                return GetFileFromFileCenter(fileCenter, fileName);
            }

            return null;
        }
        private static Stream GetFileFromFileCenter(string fileCenter, string fileName)
        {
            WebClient client = new WebClient();
            // The name is appended to the node value as is; DownloadData throws on HTTP errors,
            // and that exception reaches the caller of FetchFile.
            byte[] data = client.DownloadData(fileCenter + fileName);
            if (data == null || data.Length == 0)
            {
                return null;
            }

            return new MemoryStream(data);

        }

        /// <summary>
        /// Writes a GridFS file to a local path; does nothing if the path already exists or MongoDB
        /// is not configured, and logs and swallows any failure.
        /// </summary>
        public static void TryReleaseFile(string path, string name)
        {
            if (File.Exists(path))
                return;

            if (isMongoDB)
            {
                try
                {
                    string dir = Path.GetDirectoryName(path);
                    if (!Directory.Exists(dir))
                        Directory.CreateDirectory(dir);

                    // The GridFS name is looked up with backslashes, the same separator
                    // FormatFileName produces.
                    MongoDBHelper.Instance.GridFS.Download(path, name.Replace('/', '\\'));
                }
                catch (Exception ex)
                {
                    LogManager.Logger.Append("TryReleaseFile", "CityServer.FileDownload", 1, "err", ex.Message, "");
                    Console.WriteLine(ex.Message);
                }
            }
        }

        #endregion

        #region 删除文件
        /// <summary>
        /// Removes the name from every backend; failures are swallowed, so the call never reports
        /// an error.
        /// </summary>
        public static void DeleteFile(string fileName)
        {
            if (HasParentSegment(fileName))
            {
                return;
            }

            if (isMongoDB)
            {
                try
                {
                    MongoDBHelper.Instance.DeleteFile(fileName);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }

            // All three deletions share one try, so an exception in one step skips the steps after
            // it; File.Delete itself is silent when the file is missing.
            try
            {
                NetworkDriveOperHelper.DeleteFile(fileName);
                var fileAbsPath = GetFileAbsPathInSolution(fileName);
                File.Delete(fileAbsPath);

                var fileAbsPathInBuffer = GetFileAbsPathInBuffile(fileName);
                File.Delete(fileAbsPathInBuffer);
            }
            catch
            {

            }
        }
        #endregion
        /// <summary>
        /// Default naming example: folder "C:\x" is zipped to "C:\x\zippedFiles.zip", and file
        /// "C:\x.txt" to "C:\x.txt.zip"; any exception returns false.
        /// </summary>
        public static bool ZippedFile(string fileToZip, string zippedFile)
        {
            try
            {
                if (string.IsNullOrEmpty(zippedFile))
                {
                    if (Directory.Exists(fileToZip))
                        zippedFile = fileToZip + "\\zippedFiles.zip";
                    else
                        zippedFile = fileToZip + ".zip";
                }
                ZipCompress.ZipFile(fileToZip, zippedFile);
            }
            catch
            {
                return false;
            }
            return true;
        }




        /// <summary>
        /// Uploads the files held in both local stores to MongoDB, then removes emptied subfolders;
        /// does nothing without a database, and the out values are those left by the second walk.
        /// </summary>
        public static void MongoUploadBreakFiles(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            if (isMongoDB)
            {
                string TempPath = Path.Combine(AppHome.CityTemp, AppConfigXml.SolutionName);
                string UploadPath = Path.Combine(AppHome.BaseDirectory, @"BufFile\OutFiles\UpLoadFiles");
                DirectoryInfo parentDir = new DirectoryInfo(TempPath);
                GetChildDicsName(parentDir, TempPath, out errMsg, out statusCode);
                
                DirectoryInfo parentDir3 = new DirectoryInfo(UploadPath);
                GetChildDicsName(parentDir3, UploadPath, out errMsg, out statusCode);

                // Removal runs only after both uploads, so folders are deleted after their files
                // have been handed over.
                DeleteSrcFolder(parentDir);
                DeleteSrcFolder(parentDir3);
            }
        }

        /// <summary>
        /// 遍历目录结构
        /// </summary>
        /// <param name="dir"></param>
        /// <param name="path"></param>
        public static void GetChildDicsName(DirectoryInfo dir, string path, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";

            // All files of this folder go to MongoDB in one call, and the root path is passed
            // unchanged at every depth.
            FileInfo[] infolist = dir.GetFiles();

            DirectoryInfo[] childInfolist = dir.GetDirectories();

            if (infolist.Length != 0)
            {
                MongoDBHelper mongodbAddfile = new MongoDBHelper();
                mongodbAddfile.AddFileToMongo(dir, path, errMsg, statusCode);
            }

            if (childInfolist.Length != 0)
            {
                //遍历子目录
                foreach (DirectoryInfo childdir in childInfolist)
                {
                    // Recursion walks every subfolder, so files at any depth are uploaded.
                    GetChildDicsName(childdir, path, out errMsg, out statusCode);
                }
            }
        }

        /// <summary>
        /// Checks every folder below dir and deletes one, with its contents, when nothing under it
        /// is a file; dir itself is kept.
        /// </summary>
        public static void DeleteSrcFolder(DirectoryInfo dir)
        {
            //遍历子目录
            DirectoryInfo[] directoryList = dir.GetDirectories("*.*", SearchOption.AllDirectories);
            foreach (DirectoryInfo dirItem in directoryList)
            {
                // An earlier recursive delete may already have removed this folder along with its
                // parent, so it is skipped.
                if (!Directory.Exists(dirItem.FullName))
                {
                    continue;
                }

                FileSystemInfo[] files = dirItem.GetFileSystemInfos("*.*", SearchOption.AllDirectories);
                bool isDir = false;
                foreach (FileSystemInfo q in files)
                {
                    // The flag becomes true at the first entry that is not a directory, meaning a
                    // file, and the scan stops there.
                    isDir = (q.Attributes & FileAttributes.Directory) == 0;
                    if (isDir)
                    {
                        break;
                    }
                }
                if(!isDir)
                    dirItem.Delete(true);
            }
        }

    }


}
