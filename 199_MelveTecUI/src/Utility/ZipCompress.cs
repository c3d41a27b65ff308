/*
 * Zips a single file or a whole folder tree into one archive, and unpacks an archive into a
 * folder, using SharpZipLib streams. ZipFile normalizes slashes, checks the source, replaces any
 * existing output file and hands the open ZipOutputStream to the recursive zip method. That method
 * reads each file fully into memory, records its size and CRC-32, and writes it as one entry.
 * UnZip walks the entries of a ZipInputStream, creates folders as needed and copies each file
 * entry out in 2048-byte chunks. It refuses any entry whose resolved path leaves the target
 * folder.
 */
using System;
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum; // SharpZipLib 1.x names it Checksum (0.86: Checksums)

namespace MelveTec.UI.Utility
{
    /// <summary>
    /// zip压缩与解压工具
    /// </summary>
    public class ZipCompress
    {

        /// <summary>
        /// 压缩一个文件夹的内容到zip
        /// </summary>
        /// <param name="strFile">要压缩的文件夹路径</param>
        /// <param name="strZip">压缩文件的路径</param>
        public static void ZipFile(string strFile, string strZip)
        {
            if (string.IsNullOrEmpty(strFile)) return;
            if (string.IsNullOrEmpty(strZip)) return;
            // Forward slashes become backslashes because entry names are later cut at the last
            // backslash.
            strFile = strFile.Replace("/", "\\");
            strZip = strZip.Replace("/", "\\");

            if (File.Exists(strFile) == false)
            {
                // A source that is not an existing file is treated as a folder and given a
                // trailing separator, which makes entry names relative to that folder.
                if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                    strFile += Path.DirectorySeparatorChar;
                if (Directory.Exists(strFile) == false)
                    throw new ArgumentException("源目录[" + strFile + "]不存在或无访问权限！");
            }

            // 如果输出文件存在，则文件保护属性设为normal，然后删除原文件
            if (File.Exists(strZip))
            {
                FileInfo scrFile = new FileInfo(strZip);
                // Clearing the attributes first lets File.Delete remove an output file that was
                // read-only.
                scrFile.Attributes = FileAttributes.Normal;
                File.Delete(strZip);
            }
            ZipOutputStream s = new ZipOutputStream(File.Create(strZip));
            // 设定压缩等级
            s.SetLevel(6);

            zip(strFile, s, strFile);
            // Finish writes the archive's closing directory before Close releases the file;
            // without it the archive is incomplete.
            s.Finish();
            s.Close();
        }

        /// <summary>
        /// 递归压缩文件夹的内部方法
        /// </summary>
        /// <param name="strFile">要压缩的文件或文件夹路径</param>
        /// <param name="s">压缩输出流</param>
        /// <param name="staticFile"></param>
        private static void zip(string strFile, ZipOutputStream s, string staticFile)
        {
            Crc32 crc = new Crc32();
            if (File.Exists(strFile))
            {
                FileStream fs = File.OpenRead(strFile);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                // For a single file, staticFile is the file path itself, so the entry name is just
                // the file name.
                string tempfile = strFile.Substring(staticFile.LastIndexOf("\\") + 1);
                ZipEntry entry = new ZipEntry(tempfile);
                entry.DateTime = DateTime.Now;
                entry.Size = fs.Length;
                fs.Close();
                // The CRC is reset so each entry's checksum covers only its own bytes.
                crc.Reset();
                crc.Update(buffer);
                entry.Crc = crc.Value;
                s.PutNextEntry(entry);
                s.Write(buffer, 0, buffer.Length);
            }
            else
            {
                if (strFile[strFile.Length - 1] != Path.DirectorySeparatorChar)
                    strFile += Path.DirectorySeparatorChar;
                // Subfolders recurse with the same staticFile, so nested files keep their path
                // relative to the root folder.
                string[] filenames = Directory.GetFileSystemEntries(strFile);
                foreach (string file in filenames)
                {
                    if (Directory.Exists(file))
                    {
                        zip(file, s, staticFile);
                    }
                    else // 否则直接压缩文件
                    {
                        //打开压缩文件
                        FileStream fs = File.OpenRead(file);

                        byte[] buffer = new byte[fs.Length];
                        fs.Read(buffer, 0, buffer.Length);
                        // Because staticFile ends with a separator, everything after it forms the
                        // entry name. With staticFile "C:\a\b\" (last backslash at index 6),
                        // "C:\a\b\sub\d.txt" becomes "sub\d.txt".
                        string tempfile = file.Substring(staticFile.LastIndexOf("\\") + 1);
                        ZipEntry entry = new ZipEntry(tempfile);

                        entry.DateTime = DateTime.Now;
                        entry.Size = fs.Length;

                        fs.Close();

                        crc.Reset();
                        crc.Update(buffer);

                        entry.Crc = crc.Value;
                        s.PutNextEntry(entry);
                        s.Write(buffer, 0, buffer.Length);
                    }
                }
            }
        }

        /// <summary>
        /// 解压一个指定的zip文件到指定的文件夹
        /// </summary>
        /// <param name="zipfilepath">要解压的zip文件路径</param>
        /// <param name="unzippath">要解压到的文件夹</param>
        public static void UnZip(string zipfilepath, string unzippath)
        {
            if (string.IsNullOrEmpty(zipfilepath)) return;
            if (string.IsNullOrEmpty(unzippath)) return;
            zipfilepath=zipfilepath.Replace("/", "\\");
            unzippath=unzippath.Replace("/", "\\");
            // The trailing separator makes the containment check below compare whole folder names,
            // so "D:\out\" does not accept paths under "D:\outside".
            if (unzippath[unzippath.Length - 1] != Path.DirectorySeparatorChar)
                unzippath += Path.DirectorySeparatorChar;
            if (File.Exists(zipfilepath) == false)
                throw new ArgumentException("文件[" + zipfilepath + "]不存在或无权访问！");

            ZipInputStream s = new ZipInputStream(File.OpenRead(zipfilepath));
            string fullUnzipPath = Path.GetFullPath(unzippath);

            ZipEntry theEntry;
            while ((theEntry = s.GetNextEntry()) != null)
            {
                // With the trailing separator, GetDirectoryName returns the target folder itself
                // ("D:\out\" gives "D:\out"), so this line only ensures the root folder exists.
                string directoryName = Path.GetDirectoryName(unzippath);
                string fileName = Path.GetFileName(theEntry.Name);

                Directory.CreateDirectory(directoryName);

                // Entries with an empty file name are folder entries and are skipped. Their
                // folders are created when a file inside them is written.
                if (fileName != String.Empty)
                {
                    string targetPath = Path.GetFullPath(unzippath + theEntry.Name);
                    // The resolved path must stay under the target folder. An entry such as
                    // "..\x.txt" resolves outside it, so the input stream is closed and an
                    // ArgumentException is thrown. Files already written are left in place.
                    if (!targetPath.StartsWith(fullUnzipPath, StringComparison.OrdinalIgnoreCase))
                    {
                        s.Close();
                        throw new ArgumentException("压缩包中的条目[" + theEntry.Name + "]超出解压目录！");
                    }
                    directoryName = Path.GetDirectoryName(targetPath);
                    Directory.CreateDirectory(directoryName);

                    FileStream streamWriter = File.Create(targetPath);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        // Read returns 0 at the end of the current entry, which ends the copy for
                        // this file.
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }

                    streamWriter.Close();
                }
            }
            s.Close();
        }
    }
}
