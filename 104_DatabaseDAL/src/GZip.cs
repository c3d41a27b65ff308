/*
 * Compress and Decompress share only the record layout that BinaryWriter and BinaryReader give it:
 * a length-prefixed UTF-8 name, a 32-bit byte count, then the bytes. Any change to the write order
 * has to be made in the read loop too. Only the top level of the source folder is packed, and
 * subfolders are left out.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace DatabaseDAL
{
    /// <summary>
    /// 把一个文件夹里的文件打进一个gzip文件：每个文件依次写入文件名、长度和内容；Decompress 把这样的文件解回文件夹。
    /// </summary>
    public static class GZip
    {
        public static void Compress(string sourceFolder, string destFolder, string zipFileName)
        {
            string zipPath = Path.Combine(destFolder, zipFileName);
            // The archive's own path is left out of the list, so an archive written into the
            // source folder does not try to pack itself.
            string[] files = Directory.GetFiles(sourceFolder)
                .Where(f => !string.Equals(Path.GetFullPath(f), Path.GetFullPath(zipPath), StringComparison.OrdinalIgnoreCase)).ToArray();
            using (var zip = new GZipStream(File.Create(zipPath), CompressionMode.Compress))
            using (var writer = new BinaryWriter(zip, Encoding.UTF8))
            {
                foreach (string file in files)
                {
                    byte[] data = File.ReadAllBytes(file);
                    // BinaryWriter prefixes the name with its length, which is the form ReadString
                    // expects when reading it back.
                    writer.Write(Path.GetFileName(file));
                    writer.Write(data.Length);
                    writer.Write(data);
                }
            }
        }

        public static void Decompress(string sourceFolder, string destFolder, string zipFileName)
        {
            Directory.CreateDirectory(destFolder);
            using (var zip = new GZipStream(File.OpenRead(Path.Combine(sourceFolder, zipFileName)), CompressionMode.Decompress))
            using (var reader = new BinaryReader(zip, Encoding.UTF8))
            {
                while (true)
                {
                    string name;
                    // Running out of data where a name is expected marks the end of the archive
                    // and ends the loop.
                    try { name = reader.ReadString(); }
                    catch (EndOfStreamException) { break; }
                    byte[] data = reader.ReadBytes(reader.ReadInt32());
                    // Path.GetFileName keeps only the last part of the stored name, so every file
                    // lands directly in destFolder and replaces any file there with the same name.
                    File.WriteAllBytes(Path.Combine(destFolder, Path.GetFileName(name)), data);
                }
            }
        }
    }
}
