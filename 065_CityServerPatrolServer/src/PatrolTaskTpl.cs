/*
 * Builds an Excel (.xls) import template and returns it as a download stream. It reads the
 * distinct, non-deleted, non-empty layer names from the feedback configuration table and creates
 * one sheet per usable name, each with four bold text-format header columns. The workbook is
 * written to a new GUID-named temp folder, which CreateExcelPath must supply first. It is then
 * read back through file2stream, after the write's file handle is closed, and WCF web response
 * headers are set. Null is returned when there are no layer names, the folder cannot be made, or
 * building or writing the workbook throws.
 */
using System;
using System.IO;
using System.ServiceModel.Web;
using System.Data;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using CityServer.Lawer;

namespace CityServer.PatrolServer
{
    class PatrolTaskTpl
    {
        internal static Stream DownImportTpl(string userId)
        {
            //查询图层名称
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select distinct 图层名称 from 工单设备反馈配置表 
                               where (是否删除 is null or 是否删除 <> 1) 
                               and (图层名称 is not null and 图层名称<>'')
                               order by 图层名称", new DbPara[0]);
            // With no layer names there would be no sheets at all, so the caller gets null instead
            // of an empty workbook.
            if (dt == null || dt.Rows.Count < 1)
            {
                return null;
            }
            // Every call gets its own GUID folder, so concurrent downloads writing the same fixed
            // file name do not overwrite each other.
            string path = CreateExcelPath();
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }

            string mimeType = "application/octet-stream";
            string extension = ".xls";
            string fileName = "巡检设备导入模板" + extension;
            string strFilePath = path + @"\" + fileName;
            string[] cnName = { "编号", "位置", "横坐标", "纵坐标" };

            Stream stream;
            try
            {
                // Property sets are attached so the saved file carries company, author and
                // creation-time metadata.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = System.DateTime.Now;

                // 在内存里生成EXCEL对象
                HSSFWorkbook workbook = new HSSFWorkbook();
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;


                // 建立表
                foreach (DataRow dr in dt.Rows)
                {
                    string strTableName = DBTool.ToString(dr["图层名称"]);
                    // Excel forbids these characters in sheet names, so a layer whose name
                    // contains any of them gets no sheet instead of failing the whole template.
                    if (strTableName.Contains(":") ||
                        strTableName.Contains("?") ||
                        strTableName.Contains("*") ||
                        strTableName.Contains("[") ||
                        strTableName.Contains("]") ||
                        strTableName.Contains("/") ||
                        strTableName.Contains("\\"))
                    {
                        continue;
                    }

                    ISheet sheet = workbook.CreateSheet(strTableName);

                    // 改标题样式
                    ICellStyle cellStyleTitle = workbook.CreateCellStyle() as HSSFCellStyle;
                    IFont font = workbook.CreateFont() as HSSFFont;
                    font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                    cellStyleTitle.SetFont(font);
                    cellStyleTitle.DataFormat = (short)NPOI.SS.UserModel.BuiltinFormats.GetBuiltinFormat("text");

                    // Row 0 and its cells are fetched first and created only when absent, so the
                    // loop fills the same header row for all four columns.
                    for (int i = 0; i < cnName.Length; i++)
                    {
                        // 标题
                        IRow row0 = sheet.GetRow(0);
                        if (row0 == null)
                        {
                            row0 = sheet.CreateRow(0);
                        }
                        ICell cell0 = row0.GetCell(i);
                        if (cell0 == null)
                        {
                            cell0 = row0.CreateCell(i);
                        }
                        cell0.SetCellValue(cnName[i]);
                        cell0.CellStyle = cellStyleTitle;

                        // SetColumnWidth counts in 1/256ths of a character, so 25 * 256 makes each
                        // column about 25 characters wide.
                        sheet.SetColumnWidth(i, 25 * 256);
                    }

                    // cell的data为text类型
                    workbook.CreateCellStyle().DataFormat = (short)NPOI.SS.UserModel.BuiltinFormats.GetBuiltinFormat("text");
                }


                // 写出到文件
                using (System.IO.FileStream ms = new System.IO.FileStream(strFilePath, System.IO.FileMode.Create))
                {
                    // The using block closes the file before file2stream reopens it for reading;
                    // FileMode.Create replaces any file already there.
                    workbook.Write(ms);
                }
            }
            catch
            {
                // Any failure in building or saving is swallowed and reported only as a null
                // result.
                return null;
            }

            // Reading back is outside the try, so an error here propagates to the caller rather
            // than becoming null.
            stream = file2stream(strFilePath);


            if (WebOperationContext.Current.IncomingRequest != null
                    && !string.IsNullOrEmpty(WebOperationContext.Current.IncomingRequest.UserAgent)
                    && WebOperationContext.Current.IncomingRequest.UserAgent.IndexOf("Chrome", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // The file name is percent-encoded with EscapeDataString so the Chinese characters
                // survive the header; the header is only added when the user agent contains
                // "Chrome", ignoring case.
                WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(Path.GetFileNameWithoutExtension(fileName) + extension));
            }
            WebOperationContext.Current.OutgoingResponse.ContentType = mimeType;
            // Length is the in-memory copy's byte count, which equals the size of the file just
            // written.
            WebOperationContext.Current.OutgoingResponse.ContentLength = stream.Length;
            // Rewinds to the start so the host sends the stream from its first byte.
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>
        /// Combines AppHome.CityTemp, a fixed export subpath and a new GUID, creating the folder if
        /// needed; any exception yields "", which DownImportTpl treats as failure through
        /// IsNullOrWhiteSpace.
        /// </summary>
        private static string CreateExcelPath()
        {
            try
            {
                string guid = Guid.NewGuid().ToString();
                string sExportDir = @"\DownLoadFiles\ExportExcel\巡检设备导入\" + guid;
                string path = AppHome.CityTemp + sExportDir;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 将文件转为stream
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static Stream file2stream(string fileName)
        {
            // The whole file is copied into a byte array and the file is closed, so the returned
            // MemoryStream holds no file handle, is seekable and has a known Length.
            FileStream fs = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            byte[] bytes = new byte[fs.Length];

            fs.Read(bytes, 0, bytes.Length);
            fs.Close();

            return new MemoryStream(bytes);
        }
    }
}
