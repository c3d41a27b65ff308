using System;
using System.IO;

namespace ZalraVia.Commons.Resource.Implement
{
    /// <summary>
    /// The default resource loader: a relative path ("~/x", "/x" or "x") is taken from the
    /// application's base directory; an absolute path is returned as it is.
    /// </summary>
    public class ResourceLoader : IResourceLoader
    {
        public string GetAbsolutePath(string relativePath)
        {
            if (string.IsNullOrEmpty(relativePath)) return AppDomain.CurrentDomain.BaseDirectory;
            string p = relativePath.Replace('\\', '/');
            if (Path.IsPathRooted(relativePath) && File.Exists(relativePath)) return relativePath;
            if (p.StartsWith("~")) p = p.Substring(1);
            p = p.TrimStart('/');
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, p);
        }
    }
}
