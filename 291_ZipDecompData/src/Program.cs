/*
 * Command-line tool that packs a folder's top-level files into a zip archive or unpacks an archive
 * into a folder, using SharpZipLib streams. Main reads the arguments: a leading "-D" sends an
 * archive path and optional output folder to UnZipData; otherwise an optional "-Z" is dropped and
 * a folder path and optional archive name go to ZipData. Both workers catch exceptions and return
 * false instead of throwing. UnZipData asks IsInsideFolder about each entry before writing it, and
 * Main stops early when the input path does not exist.
 */
using ICSharpCode.SharpZipLib.Checksum; // SharpZipLib 1.x names it Checksum (0.86: Checksums)
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;

namespace ZipDecompData
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // With no arguments the program exits at once without doing anything.
            if (args == null || args.Length == 0)
            {
                return;
            }
            string FilePath = string.Empty;
            string NewFile = string.Empty;
            int index = 0;
            // The arguments are taken as given, so a quoted path that contains a space stays one
            // token. An empty last token is always appended.
            string[] SDatas = new string[args.Length + 1];
            args.CopyTo(SDatas, 0);
            SDatas[args.Length] = string.Empty;
            if (SDatas == null || SDatas.Length == 0)
            {
                return;
            }
            if (SDatas.Length > 0)
            {
                index = 0;
                if (SDatas[index] == "-D")
                {
                    index++;
                    // FilePath is the token after "-D"; given only "-D", it is the appended empty
                    // token, File.Exists fails and the program returns.
                    FilePath = SDatas[index++].Trim();
                    if(!File.Exists(FilePath))
                    {
                        return;
                    }
                    // The empty trailing token means an absent output argument
                    // shows up as an empty string here, not as an index past the end.
                    if(SDatas.Length > index && !string.IsNullOrEmpty(SDatas[index].Trim()))
                    {
                        NewFile = SDatas[index].Trim();
                    }
                    else
                    {
                        // With no output folder given, files unpack beside the archive. A path
                        // with no backslash uses the folder of its full path.
                        int LastV = FilePath.LastIndexOf("\\");
                        if(LastV > 0)
                        {
                            // For example, C:\in\a.zip unpacks into C:\in; a backslash at position
                            // zero, as in \a.zip, goes to the else branch instead.
                            NewFile = FilePath.Substring(0,LastV);
                        }
                        else
                        {
                            NewFile = Path.GetDirectoryName(Path.GetFullPath(FilePath));
                        }
                    }
                    if (!UnZipData(FilePath, NewFile))
                    {
                        return;
                    }
                }
                else
                {
                    index = 0;
                    if (SDatas[index] == "-Z")
                    {
                        index++;
                    }
                    // Without "-Z" the first token is the folder itself; a lone "-Z" leaves the
                    // empty token as FilePath, which fails Directory.Exists.
                    FilePath = SDatas[index++].Trim();
                    if (!Directory.Exists(FilePath))
                    {
                        return;
                    }
                    if (SDatas.Length > index && !string.IsNullOrEmpty(SDatas[index].Trim()))
                    {
                        NewFile = SDatas[index].Trim();
                    }
                    else
                    {
                        // For example, C:\data\docs is packed to C:\data\docs.zip.
                        NewFile = FilePath + ".zip";
                    }
                    if (!ZipData(FilePath, NewFile))
                    {
                    }
                }
            }
        }
        /// <summary>
        /// 压缩数据
        /// </summary>
        /// <param name="FilePath">要打包的文件夹</param>
        /// <param name="LZipFile">生成的压缩文件</param>
        public static bool ZipData(string FilePath, string LZipFile)
        {
            try
            {
                string[] filenames = Directory.GetFiles(FilePath);

                Crc32 crc = new Crc32();
                ZipOutputStream s = new ZipOutputStream(File.Create(LZipFile));
                // Level 6 sits in SharpZipLib's range from 0 (stored) to 9 (smallest output).
                s.SetLevel(6);

                foreach (string file in filenames)
                {
                    FileStream fs = File.OpenRead(file);
                    // Each file is read whole into memory so its length and CRC are known before
                    // its entry header is written.
                    byte[] buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                    string[] SFind = file.Split('\\', '/');
                    // The entry name keeps the parent folder's name plus the file name, e.g.
                    // C:\a\docs\x.txt (or /a/docs/x.txt) becomes "docs\x.txt", so unpacking recreates
                    // that one folder level. Only top-level files are read; subfolders are not walked.
                    string EntryName = SFind[SFind.Length - 2] + "\\" + SFind[SFind.Length - 1];
                    //建立压缩实体
                    ZipEntry entry = new ZipEntry(EntryName);

                    entry.DateTime = DateTime.Now;
                    entry.Size = fs.Length;

                    fs.Close();
                    // One Crc32 object serves every file, so it is reset first; otherwise each CRC
                    // would also cover the bytes of earlier files.
                    crc.Reset();
                    crc.Update(buffer);

                    entry.Crc = crc.Value;
                    // PutNextEntry writes the header with the size and CRC set above, and the
                    // following Write supplies this file's bytes as that entry's data.
                    s.PutNextEntry(entry);

                    s.Write(buffer, 0, buffer.Length);
                }
                // Finish writes the archive's closing directory of entries before the stream is
                // closed.
                s.Finish();
                s.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 解压数据
        /// </summary>
        /// <param name="FilePath">要解压的文件路径</param>
        /// <param name="LFileFold">解压后存放文件目录</param>
        public static bool UnZipData(string FilePath, string LFileFold)
        {
            try
            {
                //如果文件目录不存在
                if (!Directory.Exists(LFileFold))
                {
                    //创建文件目录
                    Directory.CreateDirectory(LFileFold);
                }
                ZipInputStream s;
                ZipEntry theEntry;
                FileStream streamWriter;
                int size = 0;
                // One 10 KB buffer is reused to copy every entry in chunks, so an entry is never
                // held whole in memory.
                byte[] data = new byte[10 * 1024];
                // If the archive is missing, nothing is extracted and the method still returns
                // true.
                if (File.Exists(FilePath))
                {
                    try
                    {
                        //解压文件
                        s = new ZipInputStream(File.OpenRead(FilePath));
                        // GetNextEntry moves the stream to the next entry's data and returns null
                        // after the last one.
                        while ((theEntry = s.GetNextEntry()) != null)
                        {
                            // An entry whose name resolves outside the output folder is skipped;
                            // for example ..\x.txt under C:\out resolves to C:\x.txt.
                            if (!IsInsideFolder(LFileFold, LFileFold + "\\" + theEntry.Name))
                            {
                                continue;
                            }
                            // sFileName holds the entry's folder part and sFileDir its file name;
                            // an entry such as "docs/" has an empty file name, so only its folder
                            // is created.
                            String sFileName = Path.GetDirectoryName(theEntry.Name);
                            String sFileDir = Path.GetFileName(theEntry.Name);
                            if (sFileName != String.Empty && !Directory.Exists(LFileFold + "\\" + sFileName))
                            {
                                Directory.CreateDirectory(LFileFold + "\\" + sFileName);
                            }
                            if (sFileDir != String.Empty)
                            {
                                //输出文件
                                streamWriter = File.Create(LFileFold + "\\" + theEntry.Name);

                                // Read returns only the current entry's bytes and gives 0 at its
                                // end, which ends the copy for that entry.
                                while ((size = s.Read(data, 0, data.Length)) > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                streamWriter.Close();
                            }
                        }
                        s.Close();
                    }
                    catch { return false; }
                }
                data = null;
            }
            catch
            {
                return false;
            }
            return true;
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // Either separator may stand in the paths given; both are compared as this system's.
            baseFolder = baseFolder.Replace('\\', Path.DirectorySeparatorChar);
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            string root = Path.GetFullPath(baseFolder);
            // The trailing separator stops a sibling folder such as C:\outer from passing as
            // inside C:\out.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses . and .. segments, so the comparison is made on where the path
            // really lands.
            string full = Path.GetFullPath(path);
            // Matching ignores case, so C:\OUT\x counts as inside C:\out.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
