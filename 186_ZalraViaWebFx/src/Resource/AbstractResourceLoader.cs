/*
 * Static path helpers shared by the resource loaders: normalizing a path, joining two URL parts
 * with a single slash at the seam, and loading an XML document from a physical path.
 */
using System;
using System.Linq;
using System.Xml;
using System.Web;
using System.IO;

namespace ZalraVia.WebFx.Resource
{
    /// <summary>
    /// 资源加载器的抽象基类。包含一些通用的路径处理算法。
    /// </summary>
    public abstract class AbstractResourceLoader
    {
        public static string FormatPath(string path, bool isDir)
        {
            // An empty path becomes "/". The literal in the next step matches a pair of
            // backslashes, so only doubled backslashes turn into one slash.
            if (string.IsNullOrEmpty(path)) return "/";
            path = path.Replace("\\\\", "/");
            // A leading slash is added unless the path already has one or contains a colon. For
            // example, "img" with isDir true becomes "/img/", and "/a/b/" with isDir false becomes
            // "/a/b".
            if (!(path.StartsWith("/") || path.Contains(":"))) {
                path = "/" + path;
            }
            if (isDir) {
                if (!path.EndsWith("/")) {
                    path += "/";
                }
            } else {
                if (path.EndsWith("/")) {
                    path = path.Substring(0, path.Length - 1);
                }
            }
            return path;
        }

        public static string CombinURL(string url1, String url2)
        {
            // If either part is empty, the other is returned unchanged. For example, "/a" and
            // "/b.htm" give "/a/b.htm". Only one leading slash of the second part is removed.
            if (string.IsNullOrEmpty(url1)) return url2;
            if (string.IsNullOrEmpty(url2)) return url1;
            string trim = "/";
            if (!url1.EndsWith(trim)) url1 += trim;
            if (url2.StartsWith(trim))  url2 = url2.Substring(1);
            return url1 + url2;
        }

        public static System.Xml.XmlDocument GetXmlDocument(String path)
        {
            // Returns null when the path is empty or the file is missing. Malformed XML still
            // makes Load throw.
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.Load(path);
            return doc;
        }
    }
}
