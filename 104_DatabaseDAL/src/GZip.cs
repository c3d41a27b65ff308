using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace DatabaseDAL
{
    /// <summary>
    /// 把一个文件夹里的文件打进一个gzip文件：每个文件依次写入文件名、长度和内容。
    /// </summary>
    public static class GZip
    {
        public static void Compress(string sourceFolder, string destFolder, string zipFileName)
        {
            string zipPath = Path.Combine(destFolder, zipFileName);
            string[] files = Directory.GetFiles(sourceFolder)
                .Where(f => !string.Equals(Path.GetFullPath(f), Path.GetFullPath(zipPath), StringComparison.OrdinalIgnoreCase)).ToArray();
            using (var zip = new GZipStream(File.Create(zipPath), CompressionMode.Compress))
            using (var writer = new BinaryWriter(zip, Encoding.UTF8))
            {
                foreach (string file in files)
                {
                    byte[] data = File.ReadAllBytes(file);
                    writer.Write(Path.GetFileName(file));
                    writer.Write(data.Length);
                    writer.Write(data);
                }
            }
        }
    }
}
