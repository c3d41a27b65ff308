using System;
using System.Configuration;
using System.IO;

namespace MelveTec.FileModule
{
    /// <summary>
    /// The file store of uploaded attachments: each file is kept under
    /// &lt;store&gt;/&lt;area&gt;/&lt;code&gt;/&lt;file name&gt;, where the store is appSettings FileStorePath
    /// (default App_Data/FileStore under the application) and the code, returned on upload, is the
    /// only key to the file.
    /// </summary>
    public class FileSystemDAO
    {
        private static string StoreRoot
        {
            get
            {
                string root = ConfigurationManager.AppSettings["FileStorePath"];
                if (string.IsNullOrEmpty(root))
                    root = Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data"), "FileStore");
                return root;
            }
        }

        /// <summary>Stores the file in the area and returns its code.</summary>
        public string UpLoadFile(string fileName, string area, byte[] content, string remark)
        {
            string code = area + "." + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Path.Combine(StoreRoot, area), code);
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, Path.GetFileName(fileName)), content ?? new byte[0]);
            if (!string.IsNullOrEmpty(remark))
                File.WriteAllText(Path.Combine(dir, ".remark"), remark);
            return code;
        }

        public void RemoveFile(string code)
        {
            string dir = CodeDirectory(code);
            if (dir != null && Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        private static string CodeDirectory(string code)
        {
            if (string.IsNullOrEmpty(code) || code.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || code.Contains("..")) return null;
            int dot = code.IndexOf('.');
            if (dot <= 0) return null;
            return Path.Combine(Path.Combine(StoreRoot, code.Substring(0, dot)), code);
        }
    }
}
