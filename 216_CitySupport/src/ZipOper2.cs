/*
 * Helpers that move zip archives between byte arrays, files on disk and folders of loose files,
 * plus a sweep that deletes aged files. Every method is static and they share no state, so they
 * can be called in any order. A typical round trip packs a folder into an archive, reads the
 * archive into bytes, writes those bytes back out as a .zip and extracts it. Paths are joined with
 * a literal backslash. A missing target directory is either created or reported through an
 * exception carrying an EX code, as the caller's flag decides.
 */
using System;

using System.IO;

using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System.Data.SqlClient;

namespace CitySupport
{
    public class ZipOper2
    {
        /// <summary>
        /// Writes the buffer unchanged to path\fileName.zip and returns that path. No compression
        /// happens here, so the buffer should already hold an archive, such as one returned by
        /// Zip2Bytes. An existing file of that name is overwritten by File.WriteAllBytes.
        /// </summary>
        public static string Byte2Zip(byte[] buffer, string path, string fileName, bool autoCreatePath)
        {
            string filePath = "";
            try
            {
                if (!Directory.Exists(path))
                {
                    if (autoCreatePath)
                    {
                        Directory.CreateDirectory(path);
                    }
                    else
                    {
                        throw new Exception("EX12002:\"" + path + "\"不存在(unexpected directory)");
                    }
                }
                // The .zip extension is always appended, so fileName "a" under "C:\out" becomes
                // "C:\out\a.zip".
                filePath = path + @"\" + fileName + ".zip";
                File.WriteAllBytes(filePath, buffer);
                return filePath;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the raw bytes of the file at filePath in a buffer sized to the file's length, or
        /// throws an EX22001 exception when the file is absent.
        /// </summary>
        public static byte[] Zip2Bytes(string filePath)
        {
            try
            {
                if (!File.Exists(filePath))
                {
                    throw new Exception("EX22001:\"" + filePath + "\"不存在(unexpected file)");
                }
                FileStream fs = new FileStream(filePath, FileMode.Open);
                byte[] buffer = new byte[fs.Length];
                // Convert.ToInt32 throws OverflowException for files longer than int.MaxValue
                // bytes, and the catch rethrows it.
                int iLen = Convert.ToInt32(fs.Length);
                fs.Read(buffer, 0, iLen);
                fs.Close();
                return buffer;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }//Zip2Bytes

        /// <summary>
        /// Extracts each file entry of the archive at zipPath into fileDir and returns the written
        /// names as a comma-separated list with a trailing comma, e.g. "a.txt,b.txt,". With
        /// guidName set, each name gets a fresh GUID and underscore prefix, so extracting the same
        /// archive twice does not reuse names; otherwise File.Create overwrites existing files.
        /// </summary>
        public static string Zip2File(string zipPath, string fileDir, int size, bool guidName, bool autoCreateDir)
        {
            ZipInputStream s = null;
            FileStream f = null;
            try
            {
                if (!File.Exists(zipPath))
                {
                    throw new Exception("EX32001:\"" + zipPath + "\"不存在(unexpected file)");
                }
                if (!Directory.Exists(fileDir))
                {
                    if (autoCreateDir)
                    {
                        Directory.CreateDirectory(fileDir);
                    }
                    else
                    {
                        throw new Exception("EX42002:\"" + fileDir + "\"不存在(unexpected directory)");
                    }
                }
                
                string fileList = "";
                s = new ZipInputStream(File.OpenRead(zipPath));
                ZipEntry theEntry;
                int size2 = 0;
                // The size passed in is doubled before use; every buffer is 2 * size bytes.
                size = size * 2;
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);//fileName
                    // Path.GetFileName drops any folder part of the entry name, so nested entries
                    // land flat in fileDir. Directory entries, whose names end in a separator,
                    // yield an empty name and are skipped.
                    if (fileName != String.Empty)
                    {
                        if (guidName)
                        {
                            string spGuid = Guid.NewGuid().ToString();
                            fileList += spGuid + "_" + fileName + ",";
                            fileName = fileDir + @"\" + spGuid + "_" + fileName;
                        }
                        else
                        {
                            fileList += fileName + ",";
                            fileName = fileDir + @"\" + fileName;
                        }
                        f = File.Create(fileName);
                        byte[] buffer = new byte[size];
                        // Read is called repeatedly until the entry is exhausted, so each output
                        // file gets the whole entry.
                        if (size > 0)
                        {
                            while ((size2 = s.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                f.Write(buffer, 0, size2);
                            }
                        }
                        else
                        {
                            // With a size of zero or less, the whole extraction loop stops at the
                            // first file entry, leaving that file created with no content.
                            break;
                        }
                        f.Close();
                    }
                }

                s.Close();
                return fileList;
            }
            catch (Exception ex)
            {
                // Both streams are closed before the exception is rethrown; f refers to the last
                // file opened, which may already have been closed.
                if (s != null)
                {
                    s.Close();
                    s.Dispose();
                }
                if (f != null)
                {
                    f.Close();
                    f.Dispose();
                }
                throw ex;
            }
        }//Zip2File

        /// <summary>
        /// Packs files from fileDir into zipDir\zipName.zip at compression level 6 and returns the
        /// archive path. When fileNames is empty, every file directly in fileDir is included;
        /// otherwise only the comma-separated names listed.
        /// </summary>
        public static string Directory2Zip(string fileDir, string zipDir, string fileNames, string zipName, bool autoCreateDir)
        {
            //1.validate paras
            if (!Directory.Exists(zipDir))
            {
                if (autoCreateDir)
                {
                    Directory.CreateDirectory(zipDir);
                }
                else
                {
                    throw new Exception("EX52002:\"" + zipDir + "\"不存在(unexpected directory)");
                }
            }
            if (!Directory.Exists(fileDir))
            {
                if (autoCreateDir)
                {
                    Directory.CreateDirectory(fileDir);
                }
                else
                {
                    throw new Exception("EX62002:\"" + fileDir + "\"不存在(unexpected directory)");
                }
            }

            //2.zip
            string zipPath = zipDir + @"\" + zipName + ".zip";
            ZipOutputStream zos = null;
            try
            {
                zos = new ZipOutputStream(File.Create(zipPath));
                zos.SetLevel(6);

                string[] spfileDir = Directory.GetFiles(fileDir);
                if (fileNames != "")
                {
                    spfileDir = fileNames.Split(',');
                }

                Crc32 crc = new Crc32();
                foreach (string file in spfileDir)
                {
                    //获取文件流
                    FileStream fs = File.OpenRead(fileDir + @"\" + file.Substring(file.LastIndexOf('\\') + 1));
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, Convert.ToInt32(fs.Length));
                    string fileName = Path.GetFileName(fileDir + @"\" + file.Substring(file.LastIndexOf('\\') + 1));//fileName

                    //创建zip里的实体
                    ZipEntry entry = new ZipEntry(fileName);

                    //写校验文件
                    crc.Reset();
                    // The CRC is reset for each file, so each entry's checksum covers only its own
                    // buffer before PutNextEntry stores it.
                    crc.Update(buffer);
                    entry.Crc = crc.Value;

                    zos.PutNextEntry(entry);
                    zos.Write(buffer, 0, Convert.ToInt32(fs.Length));
                    fs.Close();
                }

                // Finish writes the archive's central directory, which the zip format needs for
                // the file to be readable.
                zos.Finish();
                zos.Close();
                zos.Dispose();
            }
            catch 
            {
                zos.Finish();
                zos.Close();
                zos.Dispose();
                throw;
            }
            return zipPath;
        }//Directory2Zip

        /// <summary>
        /// Deletes files directly in fileDir whose creation time is more than the given number of
        /// whole days ago; a missing directory returns without doing anything.
        /// </summary>
        public static void CleanFiles(string fileDir, int days)
        {
            if (!Directory.Exists(fileDir))
            {
                return;
            }
            string[] spfileDir = Directory.GetFiles(fileDir);

            
            DateTime dt = DateTime.Now;
            foreach (string file in spfileDir)
            {
                DateTime ct = File.GetCreationTime(file);
                // TimeSpan.Days truncates. With days 7, a file created 7 days and 23 hours ago
                // stays, while one 8 days old is deleted.
                if ((dt - ct).Days > days)
                {
                    File.Delete(file);
                }
            }
        }//CleanFiles
    }
}
