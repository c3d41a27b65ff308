using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Hosting;
using DatabaseDAL;

namespace Peldavia.MapGISCitySvr.PatrolService
{
    /// <summary>
    /// The pictures a patrol feedback keeps in one field, a GZIP packet of files (DatabaseDAL.GZip's form), put where the
    /// web can serve them: unpacked into the folder under the application (e.g. DownLoadFiles\12\), their URLs relative
    /// to the application.
    /// </summary>
    public static class MediaConvertor
    {
        public static List<string> ConvertGZipToUrls(string folder, byte[] gzip)
        {
            string relative = folder.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory, relative);
            Directory.CreateDirectory(dir);
            string packet = Guid.NewGuid() + ".GZIP";
            File.WriteAllBytes(Path.Combine(dir, packet), gzip);
            try
            {
                GZip.Decompress(dir, dir, packet);
            }
            finally
            {
                File.Delete(Path.Combine(dir, packet));
            }
            List<string> urls = new List<string>();
            foreach (string file in Directory.GetFiles(dir))
                urls.Add(relative + "/" + Path.GetFileName(file));
            return urls;
        }
    }
}
