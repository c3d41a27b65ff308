using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Robot
{
    /// <summary>
    /// Zips and unzips the files the parts keep: ExportOper's exports with pictures (a folder), the pictures
    /// the mobile side sends (some files of a folder, kept in the database as one zip's bytes) and those it is
    /// given back (a zip's bytes unpacked into a folder); 316 zips its feedback pictures as 259 does. 259 and 260 name it CIVClient.ZipOper (stubs/CIVClient).
    /// </summary>
    public class ZipOper
    {
        /// <summary>
        /// Zips the files of the folder that fileNames names (comma-separated), or, where it names none, the
        /// whole folder with its subfolders, into zipDir (the folder's name with ".zip" for the whole folder, a
        /// new name for some of its files); returns the zip's path.
        /// </summary>
        public string DirectoryToZip(string directory, string zipDir, string fileNames)
        {
            directory = directory.TrimEnd('\\', '/');
            Directory.CreateDirectory(zipDir);
            if (string.IsNullOrEmpty(fileNames))
            {
                // Made aside first: zipDir may be the folder zipped (028's workbook exports), whose zip would read itself.
                string folderZip = Path.Combine(zipDir, Path.GetFileName(directory) + ".zip");
                string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
                new FastZip().CreateZip(temp, directory, true, null);
                File.Copy(temp, folderZip, true);
                File.Delete(temp);
                return folderZip;
            }
            List<string> files = new List<string>();
            foreach (string name in fileNames.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                files.Add(Path.Combine(directory, name));
            }
            string zipPath = Path.Combine(zipDir, Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(zipPath, ZipFiles(files));
            return zipPath;
        }

        /// <summary>A folder with its subfolders zipped into the file named (167's case exports with their attachments).</summary>
        public void CreateZip(string directory, string zipPath)
        {
            new FastZip().CreateZip(zipPath, directory.TrimEnd('\\', '/'), true, null);
        }

        /// <summary>
        /// Zips all the files of the folder with its subfolders (028's exports of several projects) at the level given
        /// (0-9) into zipDir, named zipName with ".zip" (made aside first, as zipDir may be the folder zipped); returns its path.
        /// </summary>
        public string ZipFileFromDirectoryAllFiles(string directory, string zipDir, int level, string zipName)
        {
            string temp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".zip");
            FastZip zip = new FastZip { CompressionLevel = (ICSharpCode.SharpZipLib.Zip.Compression.Deflater.CompressionLevel)Math.Max(0, Math.Min(9, level)) };
            zip.CreateZip(temp, directory.TrimEnd('\\', '/'), true, null);
            Directory.CreateDirectory(zipDir);
            string zipPath = Path.Combine(zipDir.TrimEnd('\\', '/'), zipName + ".zip");
            File.Copy(temp, zipPath, true);
            File.Delete(temp);
            return zipPath;
        }

        /// <summary>The zip's bytes (316's and 259's feedback pictures, kept in the database).</summary>
        public byte[] GetZipToByte(string zipPath)
        {
            return File.ReadAllBytes(zipPath);
        }

        /// <summary>Writes a zip's bytes into the folder under a new name; returns its path.</summary>
        public string GetByteToZip(byte[] data, string directory)
        {
            Directory.CreateDirectory(directory);
            string zipPath = Path.Combine(directory, Guid.NewGuid().ToString("N") + ".zip");
            File.WriteAllBytes(zipPath, data);
            return zipPath;
        }

        /// <summary>
        /// Unpacks the zip's files into the folder, each under a new name (the entry's name after a GUID and
        /// '_'), and deletes the zip; returns the names given, comma-separated. size is the zip's length.
        /// </summary>
        public string ZipToFile(string zipPath, string directory, int size)
        {
            Directory.CreateDirectory(directory);
            List<string> names = new List<string>();
            using (ZipFile zip = new ZipFile(zipPath))
            {
                foreach (ZipEntry entry in zip)
                {
                    if (!entry.IsFile)
                    {
                        continue;
                    }
                    string name = Guid.NewGuid().ToString("N") + "_" + Path.GetFileName(entry.Name);
                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(Path.Combine(directory, name)))
                    {
                        input.CopyTo(output);
                    }
                    names.Add(name);
                }
            }
            File.Delete(zipPath);
            return string.Join(",", names.ToArray());
        }

        /// <summary>The files (those that are there), each under its own name, zipped; null when none is there.</summary>
        public static byte[] ZipFiles(IEnumerable<string> files)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                int count = 0;
                using (ZipOutputStream zip = new ZipOutputStream(memory))
                {
                    zip.IsStreamOwner = false;
                    foreach (string file in files)
                    {
                        if (!File.Exists(file))
                        {
                            continue;
                        }
                        zip.PutNextEntry(new ZipEntry(Path.GetFileName(file)) { DateTime = DateTime.Now });
                        byte[] data = File.ReadAllBytes(file);
                        zip.Write(data, 0, data.Length);
                        zip.CloseEntry();
                        count++;
                    }
                }
                return count == 0 ? null : memory.ToArray();
            }
        }
    }
}
