/*
 * Stores uploaded file chunks on disk in the folder above the one that holds this assembly. Each
 * ActionUpload call resolves the client's path under that folder, then either recreates the file
 * or appends to it. A client therefore sends its first chunk with isAppend false and the remaining
 * chunks in order with isAppend true.
 */
using System;
using System.IO;
using System.Reflection;
using System.ServiceModel;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    /// <summary>
    /// 文件上传（客户端应使用分批上传方式）
    /// </summary>
    public class UploadService : IUploadService
    {
        #region IUploadService 成员
        public void DoWork()
        {
            
        }

        /// <summary>
        /// 大文件分批上传
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileContext">当前块数据</param>
        /// <param name="isAppend">增量上传</param>
        /// <returns></returns>
        public void ActionUpload(string filePath, byte[] fileContext, bool isAppend)
        {
            //文件保存目录路径
            string dir = Directory.GetParent(Path.GetDirectoryName(Assembly.GetExecutingAssembly().CodeBase.Replace("file:///", ""))).FullName;
            string fullPath = ResolveUploadPath(dir, filePath);

            FileMode vfm = FileMode.Create;
            if (isAppend)
            {
                vfm = FileMode.Append;
            }
            else
            {
                if (File.Exists(fullPath))
                {
                    try
                    {
                        File.Delete(fullPath);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }

            //将上传文件保存到服务器
            using (FileStream up_file = new FileStream(fullPath,vfm, FileAccess.Write))
            {
                // A null fileContext throws here after the file was already opened. An empty one
                // leaves an empty file in Create mode and an unchanged file in Append mode.
                up_file.Write(fileContext, 0, fileContext.Length);
            }
            return ;
        }
        #endregion

        /// <summary>
        /// Joins filePath onto dir, normalises the result and throws ArgumentException unless it
        /// lies inside dir. With dir C:\svc, "a\b.txt" gives C:\svc\a\b.txt, while "..\b.txt"
        /// resolves to C:\b.txt and is refused. The separator appended to baseDir keeps a sibling
        /// such as C:\svc2 from passing the prefix test.
        /// </summary>
        private static string ResolveUploadPath(string dir, string filePath)
        {
            string baseDir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(dir + "\\" + filePath);
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件路径无效", "filePath");
            }
            return fullPath;
        }
    }
}
