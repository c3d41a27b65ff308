/*
 * Looks up an upload path by key in UploadFilePath.xml and falls back to Mobile/temp/temp. A blank
 * flag, a missing file, no onePath with a matching key, or any read error all give the fallback,
 * and with several matches the first wins.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml.Linq;

namespace SyraTix.Util
{
    public class PathManager
    {
        /// <summary>
        /// 通过标记获得文件路径
        /// </summary>
        public static string GetPathByFlag(string Flag)
        {

            string result = @"Mobile/temp/temp";
            if (string.IsNullOrWhiteSpace(Flag)) return result;
            string txtPath = AppDomain.CurrentDomain.BaseDirectory;
            // When BaseDirectory ends with a separator, the first GetParent only drops that
            // separator, so the file is sought one folder above BaseDirectory.
            txtPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(txtPath).FullName).FullName + @"\BufFile\Config\UploadFilePath\UploadFilePath.xml";
            if (File.Exists(txtPath))
            {
                try
                {
                    XElement xe = XElement.Load(txtPath);
                    var pathList = xe.Elements("onePath").Where((allEl) => allEl.Element("key").Value == Flag);
                    XElement nowPath = pathList.ElementAt(0);

                    result = nowPath.Element("path").Value;
                    return result;
                }
                catch
                {



                }
            }

            return result;

        }
    }
}
