/*
 * Receives streamed uploads through a WCF web endpoint, stores them on disk, and records file
 * metadata in the CIV_XJ_FILEINFO table. UploadFile and UploadExceptionFile follow the same steps.
 * They size a buffer from the request's Content-Length, fill it from the stream, and build a
 * target folder. They then pass the final path through EnsureInsideDirectory before creating the
 * file, so a name that resolves outside the folder raises and ends in a failure result.
 * InsertFileInfo stands apart: it validates its arguments, checks that the table exists, inserts a
 * row and returns the largest ID. All three report their outcome through ResultCode and
 * ResultMessage rather than by throwing.
 */
using System;
using CityServer.Lawer;
using System.IO;

using System.ServiceModel;

using System.Data;
using System.ServiceModel.Web;
using SyraTix.Util;
using System.Text;
using Robot;

namespace SyraTix.Module
{
    /// <summary>
    /// 文件接收器
    /// </summary>
    internal class FileReceiver
    {
        /// <summary>
        /// Resolves both paths to absolute form and throws UnauthorizedAccessException unless path
        /// lies strictly below dir, comparing without regard to case. A trailing separator is added
        /// to dir first, so a sibling such as Logs2 does not pass the prefix test for Logs. A path
        /// that resolves to the directory itself fails the length test.
        /// </summary>
        private static void EnsureInsideDirectory(string dir, string path)
        {
            string fullDir = Path.GetFullPath(dir);
            if (!fullDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                fullDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            if (fullPath.Length <= fullDir.Length || !fullPath.StartsWith(fullDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("文件名无效");
            }
        }
        public ResultData<string> UploadFile(string FileName,string Flag, Stream file)
        {
            ResultData<string> result = new ResultData<string>();

            // The buffer size comes from the request's Content-Length, not from the stream; a
            // non-positive length goes to the -3004 branch without reading anything.
            long fileLength = WebOperationContext.Current.IncomingRequest.ContentLength;
            if (fileLength > 0)
            {

                try
                {
                    byte[] contents = new byte[fileLength];
                    int offset = 0;
                    int read;
                    // Read may return fewer bytes than requested, so the loop runs until the
                    // buffer is full or the stream ends. If the stream ends early, the rest of the
                    // buffer stays zero and is still written in full.
                    while (offset < contents.Length && (read = file.Read(contents, offset, contents.Length - offset)) > 0)
                    {
                        offset += read;
                    }

                    // Flag picks a subfolder name through PathManager. With BaseDirectory
                    // D:\svc\bin\, the two GetParent calls yield D:\svc, so files land in
                    // D:\svc\BufFile\OutFiles\UpLoadFiles\<name>\.
                    string fileDir = PathManager.GetPathByFlag(Flag);

                    //获取工作目录的上一级目录
                    DirectoryInfo dir = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName);

                    //更改工程目录
                    fileDir = dir.FullName + @"\BufFile\OutFiles\UpLoadFiles\" + fileDir + "\\";
                    if (Directory.Exists(fileDir) == false)
                    {
                        Directory.CreateDirectory(fileDir);
                    }

                    string realFileName = FileName;
                    // The check runs before File.Create, so a FileName such as ..\x.txt throws
                    // here and the catch returns -1 without writing anything.
                    EnsureInsideDirectory(fileDir, fileDir + realFileName);
                    // File.Create replaces any existing file of the same name.
                    using (FileStream fs = System.IO.File.Create(fileDir + realFileName))
                    {
                        fs.Write(contents, 0, contents.Length);
                        fs.Close();
                    }
                    result.ResultCode = 200;
                    result.ResultMessage = "";
                    // Only the bare file name, not the full path, goes back to the caller.
                    result.DataList.Add(realFileName);
                     return result;
                }
                catch (Exception)
                {
                    // Every failure, including the path check, collapses to -1 with an empty
                    // message.
                    result.ResultCode = -1;
                    result.ResultMessage = "";
                    return result;
                }
            }
            else
            {
                result.ResultCode = -3004;
                result.ResultMessage = "未选择文件或上传文件时丢失";
                return result;
            }
        }
        /// <summary>
        /// 将信息数据插入数据库
        /// </summary>
        public ResultData<int> InsertFileInfo(int fk, string fileName, int fileType, string fileSrc)
        {
            ResultData<int> result = new ResultData<int>();

            // Checks run in order: name, then type, then source. An empty fileSrc is not an error;
            // it is replaced by VersionTool.FileSrc().
            if (string.IsNullOrWhiteSpace(fileName))
            {
                result.ResultCode = -3001;
                result.ResultMessage = "EX13001:未知文件";
                return result;
            }
            if (fileType <= 0)
            {
                result.ResultCode = -5001;
                result.ResultMessage = "EX25001:未知的文件类型";
                return result;
            }
            if (string.IsNullOrWhiteSpace(fileSrc))
            {
                fileSrc = VersionTool.FileSrc();
            }
            // strError is passed by reference to every DatabaseHelper call below, and each step
            // treats any non-empty value as failure, so it must start empty.
            string strError = "";
            //检查数据库是否添加文件信息表
            if (!DatabaseHelper.Instance.ExistTable("CIV_XJ_FILEINFO", ref strError) 
                || strError != "")
            {
                result.ResultCode = -1008;
                result.ResultMessage = "EX31008:数据库版本低于应用程序版本，请联系管理员并更新数据库";
                return result;
            }

            // EXIST is always written as 1, and the other values go in as named parameters.
            string strSql = "insert into CIV_XJ_FILEINFO(FK,FILENAME,FILETYPE,FILESRC,EXIST) values(@fk,@fileName,@fileType,@fileSrc,1)";
            int iRowControl = DatabaseHelper.Instance.ExecuteNonQuery(strSql, ref strError, new DbParam[] { DbParam.New("fk", fk), DbParam.New("fileName", fileName), DbParam.New("fileType", fileType), DbParam.New("fileSrc", fileSrc) });

            if (iRowControl <= 0 || strError != "")
            {
                result.ResultCode = -1001;
                result.ResultMessage = "EX41001:插入文件信息失败";
                return result;
            }
            // The ID returned is the table's current maximum ID, read in a separate query after
            // the insert.
            strSql = "select max(ID) from CIV_XJ_FILEINFO";
            object id = DatabaseHelper.Instance.ExecuteScalar(strSql, ref strError);
            if (strError != "")
            {
                result.ResultCode = -1004;
                result.ResultMessage = "EX51004:获取文件信息失败";
                return result;
            }
            try
            {
                // iRowControl is reused to hold the ID; a DBNull or non-numeric scalar throws here
                // and becomes -4001.
                iRowControl = Convert.ToInt32(id);
            }
            catch (Exception)
            {
                result.ResultCode = -4001;
                result.ResultMessage = "EX64001:错误的数据类型,请联系管理员检查数据库";
                return result;
            }
            result.DataList.Add(iRowControl);
            result.ResultCode = 200;
            result.ResultMessage = "";
            return result;
        }
        /// <summary>
        /// 上传错误Log
        /// </summary>
        public ResultData<string> UploadExceptionFile(string fileName,string encryption, Stream file)
        {
            ResultData<string> result = new ResultData<string>();
            try
            {
                // When encryption is "1", the name arrives Base64 encoded. Its bytes are decoded
                // with the system default code page and then URL-decoded. Every occurrence of the
                // text produced by the two UTF-8 bytes below is then replaced by a space.
                // Malformed Base64 throws, and the outer catch returns -1 with the exception
                // message.
                if ("1" == encryption)
                {
                    byte[] tts = System.Convert.FromBase64String(fileName);
                    string ss = Encoding.Default.GetString(tts);
                    fileName = System.Web.HttpUtility.UrlDecode(ss);
                    byte[] tt = {0xc2, 0xa0};
                    string abc = System.Text.Encoding.GetEncoding("UTF-8").GetString(tt);
                    fileName = fileName.Replace(abc, " ");
                }
                long length = WebOperationContext.Current.IncomingRequest.ContentLength;
                if (length > 0)
                {
                    byte[] contents = new byte[length];
                    int offset = 0;
                    int read;
                    while (offset < contents.Length && (read = file.Read(contents, offset, contents.Length - offset)) > 0)
                    {
                        offset += read;
                    }

                    string baseDir = Peldavia.MapGISCitySvr.Lawer.Base.EnvironmentTool.BufFilePath;
                    // The strings are joined directly, so no separator is inserted between
                    // BufFilePath and Mobile.
                    string fileDir = baseDir + @"Mobile\Logs\";
                    if (Directory.Exists(fileDir) == false)
                    {
                        Directory.CreateDirectory(fileDir);
                    }

                    string realFileName = fileDir + fileName;
                    // The check applies to the decoded name, so an encoded ..\ is caught as well.
                    EnsureInsideDirectory(fileDir, realFileName);
                    using (FileStream fs = System.IO.File.Create(realFileName))
                    {
                        fs.Write(contents, 0, contents.Length);
                        fs.Close();
                    }
                    result.ResultCode = 200;
                    result.ResultMessage = "";
                    result.DataList.Add(fileName);
                    // CloudSaveSpace.Start receives the path only after the file is closed and the
                    // result is filled in. If it throws, the catch turns the 200 already set into
                    // -1.
                    new CloudSaveSpace().Start(realFileName);
                }
                else
                {
                    result.ResultCode = -3004;
                    result.ResultMessage = "未选择文件或上传文件时丢失";
                }
            }
            catch (Exception e)
            {
                result.ResultCode = -1;
                // Unlike UploadFile, this method returns the exception text to the caller.
                result.ResultMessage = e.Message;
            }
            return result;
        }
    }
}
