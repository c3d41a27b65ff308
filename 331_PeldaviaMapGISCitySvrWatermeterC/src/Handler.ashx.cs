/*
 * Saves an uploaded request body as an .xls file under the UpLoadFile folder, named by the
 * "Uploader" query value, after first removing files there last written before today.
 */
using System;
using System.Web;
using System.IO;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    public class Handler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            // Runs on every upload, so files last written before today's midnight are gone before
            // the new one is written.
            DeleteOldFiles(context);
            string cityTableName = context.Request.QueryString["Uploader"].ToString();
            Stream iStream = context.Request.InputStream;

            string uploadDir = Path.GetFullPath(context.Server.MapPath("~/UpLoadFile"));
            string filePath = Path.GetFullPath(Path.Combine(uploadDir, cityTableName + ".xls"));
            string uploadDirPrefix = uploadDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // A name such as "..\x" resolves outside the folder, fails this prefix test and gets a
            // 400 response. The trailing separator keeps a sibling folder like "UpLoadFileX" from
            // matching.
            if (!filePath.StartsWith(uploadDirPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new HttpException(400, "Invalid file name.");
            }

            // FileMode.Create overwrites any existing file with the same name.
            FileStream fs = new FileStream(filePath, FileMode.Create);
            byte[] buffer = new byte[iStream.Length];
            iStream.Read(buffer, 0, buffer.Length);
            fs.Write(buffer, 0, buffer.Length);
            fs.Flush();
            fs.Close();
        }

        /// <summary>
        /// 删除过期文件
        /// </summary>
        /// <param name="context"></param>
        private void DeleteOldFiles(HttpContext context)
        {
            string[] fileNames = Directory.GetFiles(context.Server.MapPath("~/UpLoadFile"));
            foreach (string fileName in fileNames)
            {
                if (File.GetLastWriteTime(fileName) < DateTime.Today)
                {
                    File.Delete(fileName);
                }
            }
        }
        /// <summary>
        /// False makes ASP.NET use a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
