/*
 * Writes client-supplied bytes to a file path relative to the parent of this assembly's folder,
 * either replacing the file or appending to it. This supports sending a file in chunks: one call
 * with isAppend false, then further calls with isAppend true. The relative path must resolve
 * inside that parent folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace Peldavia.MapGISCitySvr.InfoExchange
{
    public class UploadService : IUploadService
    {
        public void DoWork()
        {

        }

        /// <summary>
        /// 动作上传
        /// </summary>
        /// <param name="filePath">文件保存路径</param>
        /// <param name="fileContext">文件内容</param>
        /// <param name="isAppend">是否是追加模式</param>
        public void ActionUpload(string filePath, byte[] fileContext, bool isAppend)
        {
            string dllFullFolderName = "";
            // For an assembly at C:\site\bin\X.dll this is C:\site, the parent of the assembly's
            // folder.
            dllFullFolderName = System.IO.Directory.GetParent(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath)).FullName;
            // Rejects a filePath that resolves outside that folder, such as "..\x", before
            // anything is deleted or written.
            if (!IsUnderFolder(dllFullFolderName, dllFullFolderName + "\\" + filePath))
            {
                throw new ArgumentException("文件路径无效", "filePath");
            }
            // FileMode.Append creates the file if it is missing. In replace mode an existing file
            // is deleted first and then written anew with FileMode.Create.
            FileMode fileMode = FileMode.Create;
            if (isAppend == true)
            {
                fileMode = FileMode.Append;
            }
            else
            {
                if (File.Exists(dllFullFolderName + "\\" + filePath))
                {
                    try
                    {
                        File.Delete(dllFullFolderName + "\\" + filePath);
                    }
                    catch
                    {
                        throw;
                    }
                }
            }
            using (FileStream fileHandle = new FileStream(dllFullFolderName + "\\" + filePath, fileMode, FileAccess.Write))
            {
                fileHandle.Write(fileContext, 0, fileContext.Length);
            }
            return;
        }

        private static bool IsUnderFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

    }
}
