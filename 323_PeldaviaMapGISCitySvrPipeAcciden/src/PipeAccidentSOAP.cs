/*
 * Serves the SOAP attachment and form contract by storing burst attachments on disk in one folder
 * per guid, under a base directory taken from PipeAccidentService.GetConfigDic, and by filling an
 * .xls template. The base directory is kept in a static field that the first construction loads
 * and all instances share. Attachment paths are passed through GetInsidePath, which throws when a
 * guid or file name would resolve outside the base directory. Each public method catches its own
 * exceptions and reports failure through its return value: an exception message, an empty list or
 * null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HPSF;

namespace Peldavia.MapGISCitySvr.PipeAccident
{
    /// <summary>
    /// 爆管SOAP实现类
    /// </summary>
    public class PipeAccidentSOAP : IPipeAccidentSOAP
    {
        /// <summary>
        /// Shared base directory; empty means not loaded yet. Guids and file names are appended to
        /// it without adding a separator, so "D:\att\" yields "D:\att\&lt;guid&gt;\".
        /// </summary>
        private static string configpath = "";

        public PipeAccidentSOAP()
        {
            // If GetConfigDic returns empty, the field stays empty and the next construction asks
            // again.
            if (string.IsNullOrEmpty(configpath))
            {
                PipeAccidentService pas = new PipeAccidentService();
                configpath = pas.GetConfigDic();
            }
        }

        #region 实现IPipeAccidentSOAP接口
        /// <summary>
        /// 上传爆管
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="files"></param>
        /// <returns></returns>
        public string UploadRecordFiles(string guid, List<FileEntry> files)
        {
            // Any exception, including a rejected path, returns its message in place of "上传成功", so
            // callers must compare the returned text.
            try
            {
                // An empty guid resolves to the base directory itself, and "..\x" resolves to a
                // sibling folder; GetInsidePath rejects both.
                string path = GetInsidePath(configpath, guid + "\\");
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string filePath = "";
                files.ForEach(file =>
                {
                    // A name that escapes the guid folder throws and stops the loop, but files
                    // already written or deleted in earlier iterations stay that way.
                    filePath = GetInsidePath(path, file.FileName);
                    // Deleting a file that does not exist does nothing.
                    if(file.IsDeleted)
                    {
                        if (File.Exists(filePath))
                        {
                            File.Delete(filePath);
                        }
                    }
                    else
                    {
                        // Entries with null data are skipped; an existing file of the same name is
                        // overwritten.
                        if (file.FileData != null)
                        {
                            File.WriteAllBytes(filePath, file.FileData);
                        }
                    }
                });

                // When every file has been deleted, the empty guid folder is removed so that no
                // empty folders remain.
                if (Directory.GetFiles(path).Length == 0)
                {
                    Directory.Delete(path);
                }

                return "上传成功";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        /// 获取附件
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public List<string> DownloadRecordFiles(string guid)
        {
            // Created before the try, so a failure returns an empty list, which looks the same as
            // a guid with no attachments.
            List<string> listFiles = new List<string>();
            try
            {
                string path = GetInsidePath(configpath, guid + "\\");
                if(Directory.Exists(path))
                {
                    // Lists only files directly in the guid folder, returning names without their
                    // path.
                    string[] files = Directory.GetFiles(path);
                    foreach (string file in files) 
                    {
                        listFiles.Add(Path.GetFileName(file));
                    }
                }

                return listFiles;
            }
            catch
            {
                return listFiles;
            }
        }

        /// <summary>
        /// 获取爆管信息单
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public byte[] DownloadRecordExcel(string info)
        {
            // Stays null when any step fails.
            byte[] data = null;

            try
            {
                // The string needs at least 16 '|' fields. Fewer throw IndexOutOfRangeException
                // and return null; extra fields are ignored.
                string[] datas = info.Split('|');

                // Template path is built from the base directory without GetInsidePath.
                string pathtemp = configpath + "爆管信息单模版.xls";
                FileStream fs = new FileStream(pathtemp, FileMode.Open, FileAccess.Read);
                HSSFWorkbook workbook = new HSSFWorkbook(fs);

                //Excel注释信息
                DocumentSummaryInformation dsInfo = PropertySetFactory.CreateDocumentSummaryInformation();
                dsInfo.Company = "Peldavia Cyber";
                workbook.DocumentSummaryInformation = dsInfo;
                SummaryInformation summaryInformation = PropertySetFactory.CreateSummaryInformation();
                summaryInformation.Subject = "Peldavia";
                workbook.SummaryInformation = summaryInformation;

                //第一个sheet 
                ISheet sheet = workbook.GetSheet("Sheet1");
                //第1行开始
                sheet.GetRow(2).GetCell(2).SetCellValue(datas[0]);
                // NPOI rows and cells are zero-based. Fields 0 to 11 fill rows 2 to 5 in triples
                // at columns 2, 4 and 6; for example, datas[4] goes to row 3, cell 4. A row or
                // cell missing from the template makes GetRow or GetCell return null and the
                // method return null.
                sheet.GetRow(2).GetCell(4).SetCellValue(datas[1]);
                sheet.GetRow(2).GetCell(6).SetCellValue(datas[2]);
                sheet.GetRow(3).GetCell(2).SetCellValue(datas[3]);
                sheet.GetRow(3).GetCell(4).SetCellValue(datas[4]);
                sheet.GetRow(3).GetCell(6).SetCellValue(datas[5]);
                sheet.GetRow(4).GetCell(2).SetCellValue(datas[6]);
                sheet.GetRow(4).GetCell(4).SetCellValue(datas[7]);
                sheet.GetRow(4).GetCell(6).SetCellValue(datas[8]);
                sheet.GetRow(5).GetCell(2).SetCellValue(datas[9]);
                sheet.GetRow(5).GetCell(4).SetCellValue(datas[10]);
                sheet.GetRow(5).GetCell(6).SetCellValue(datas[11]);
                // Fields 12 to 15 each fill column 2 of rows 6 to 9.
                sheet.GetRow(6).GetCell(2).SetCellValue(datas[12]);
                sheet.GetRow(7).GetCell(2).SetCellValue(datas[13]);
                sheet.GetRow(8).GetCell(2).SetCellValue(datas[14]);
                sheet.GetRow(9).GetCell(2).SetCellValue(datas[15]);

                // The filled workbook is written to memory only; the template on disk is not
                // changed.
                System.IO.Stream stream = new System.IO.MemoryStream();
                workbook.Write(stream);
                data = new byte[stream.Length];
                // Write leaves the position at the end, so it is reset before the bytes are copied
                // out.
                stream.Position = 0;
                stream.Read(data, 0, data.Length);

                return data;
            }
            catch
            {
                return data;
            }
        }

        /// <summary>
        /// 获取爆管附件文件
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public byte[] DownloadRecordFile(string guid, string name)
        {
            byte[] data = null;
            try
            {
                // The outer call checks that name stays inside the guid folder that the inner call
                // has already checked; "..\other\f" throws and yields null.
                string path = GetInsidePath(GetInsidePath(configpath, guid + "\\"), name);
                if(File.Exists(path))
                {
                    data = File.ReadAllBytes(path);
                }

                return data;
            }
            catch
            {
                return data;
            }
        }

        /// <summary>
        /// 删除爆管
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public string DropRecordFiles(string guid)
        {
            // A guid with no folder still reports "删除成功".
            try
            {
                string path = GetInsidePath(configpath, guid + "\\");
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }

                return "删除成功";
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
        }
        #endregion

        /// <summary>
        /// 拼接路径，并确认其位于基础目录之内
        /// </summary>
        private static string GetInsidePath(string basePath, string relative)
        {
            // Appending "_" and taking the directory normalises the base. "D:\att\" gives root
            // "D:\att\". A base without a trailing backslash, such as "D:\att", yields its parent
            // "D:\".
            // Backslashes become this host's separator before the check (on Linux they are plain characters).
            string root = Path.GetDirectoryName(Path.GetFullPath((basePath + "_").Replace('\\', Path.DirectorySeparatorChar))).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Resolves ".." segments so the check applies to where the path actually points.
            string full = Path.GetFullPath((basePath + relative).Replace('\\', Path.DirectorySeparatorChar));
            // Requires the path to lie strictly below root. The length test rejects the root
            // itself, and the trailing separator on root rejects a sibling folder such as
            // "D:\attX\". The comparison ignores case.
            if (full.Length <= root.Length || !full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("路径超出附件目录");
            }
            // Returns the concatenation as given, not the resolved full path.
            return basePath + relative;
        }

    }
}
