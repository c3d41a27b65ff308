using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace Robot
{
    /// <summary>
    /// Zips a folder for ExportOper's exports with pictures.
    /// </summary>
    public class ZipOper
    {
        /// <summary>
        /// Zips the folder (its files and subfolders) into zipDir, as zipName or, where that is
        /// empty, as the folder's name with ".zip"; returns the zip's path.
        /// </summary>
        public string DirectoryToZip(string directory, string zipDir, string zipName)
        {
            directory = directory.TrimEnd('\\', '/');
            if (string.IsNullOrEmpty(zipName))
            {
                zipName = Path.GetFileName(directory) + ".zip";
            }
            Directory.CreateDirectory(zipDir);
            string zipPath = Path.Combine(zipDir, zipName);
            new FastZip().CreateZip(zipPath, directory, true, null);
            return zipPath;
        }

        /// <summary>
        /// The zip file's bytes (316's feedback pictures, kept in the database).
        /// </summary>
        public byte[] GetZipToByte(string zipPath)
        {
            return File.ReadAllBytes(zipPath);
        }
    }
}
