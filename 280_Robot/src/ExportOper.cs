/*
 * Turns DataTables into Excel workbooks with NPOI and writes each one under a download folder
 * beside the application. Every export returns a slash-separated relative path for the front end,
 * or an empty string on failure with the reason in the out parameters. The plain exports come in
 * .xls (HSSF) and .xlsx (XSSF) pairs: a single sheet, one sheet per value of a grouping column, or
 * a titled sheet in a caller-chosen folder. The feedback exports also read an image-field list
 * from the database, and a dictionary setting picks between two modes: embedding compressed photos
 * in cells, or copying the photo files beside the workbook and zipping the folder. TryReleaseFile
 * pulls missing photos from GridFS first, and CreateEmptyImg fills any slot without a usable
 * photo.
 */
using System;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Data.OracleClient;
using System.Drawing.Drawing2D;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.Util;
namespace Robot
{
    /// <summary>
    /// All members are static and there are no fields. Each export builds its own workbook and
    /// folder, so calls share no state beyond the file system and the database.
    /// </summary>
    public class ExportOper
    {
        #region 导出Excel2003


        /*生成excel文件*/
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="TableName">表名</param>
        /// <param name="StatusCode">返回成功或失败的状态值 0000 成功 0001 失败 </param>
        /// <param name="ErrMsg">错误显示信息</param>
        /// <returns>返回Excel文件路径</returns>
        public static string Export2ExcelOld(DataTable dt, string TableName, out string StatusCode, out string ErrMsg,List<string> NumCols=null)
        {
            // StatusCode starts at "0001". Only the directory step changes it to "2004" before the
            // end, and only a finished write sets "0000". The catch at the bottom reads this value
            // to decide whether ErrMsg already holds a specific reason.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string fileSaveUrl = "";

                // A fresh GUID folder for every call keeps two exports with the same TableName
                // from overwriting each other. The returned path contains this folder, so the
                // front end reaches the right file.
                string fileName = Guid.NewGuid().ToString();
                string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
                try
                {
                    // BaseDirectory is passed through GetParent twice. When it ends with a
                    // separator, the first call only drops that separator, so C:\app\bin\ resolves
                    // to C:\app. The file then lands in
                    // C:\app\BufFile\OutFiles\DownLoadFiles\ExportExcel\<guid>.
                    fileSaveUrl = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    // A folder that cannot be found or created is reported as "2004" with its own
                    // message. The rethrow sends control to the outer catch, which keeps this
                    // message because the status is no longer "0001".
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                // Removes the nine characters Windows forbids in file names, because TableName
                // becomes both the file name and part of the returned path. Example: "A/B:C"
                // becomes "ABC".
                TableName = TableName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");//简单过滤一下文件非法字符

                string fName = fileSaveUrl + "\\" + TableName + ".xls";//文件放在GUID目录下，避免文件名的重复

                //创建工作簿对象
                NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
                //创建文档信息
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                // Company, author and creation time are stored as document properties inside the
                // .xls file. The .xlsx variants set none of them.
                dsi.Company = "DemoSoft";

                //创建摘要信息
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "DemoSoft"; //填加xls文件作者信息
                si.LastAuthor = "DemoSoft"; //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;//填加xls文件创建日期

                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                NPOI.HSSF.UserModel.HSSFSheet sheet = book.CreateSheet("Sheet1") as NPOI.HSSF.UserModel.HSSFSheet;
                NPOI.HSSF.UserModel.HSSFCellStyle style = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFDataFormat format = book.CreateDataFormat() as NPOI.HSSF.UserModel.HSSFDataFormat;
                // Format "@" is Excel's text format. It is set as the default style of each data
                // column, so cells added to these columns later in Excel start out as text.
                style.DataFormat = format.GetFormat("@");
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    book.GetSheet("Sheet1").SetDefaultColumnStyle(i, style);
                }
                    
                if (dt != null)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Row 0 is created on the first column and reused for all remaining header
                        // cells.
                        if (sheet.GetRow(0) == null)
                        {
                            sheet.CreateRow(0);
                        }
                        sheet.GetRow(0).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);
                        //Excel的列名都设成粗体
                        NPOI.HSSF.UserModel.HSSFCellStyle boldStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                        NPOI.HSSF.UserModel.HSSFFont font = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        boldStyle.SetFont(font);
                        sheet.GetRow(0).GetCell(j).CellStyle = boldStyle;

                        //设置列宽
                        sheet.SetColumnWidth(j, 100 * 64);


                    }

                    // Row 0 holds the headers, so DataTable row i becomes sheet row i + 1.
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int rowIndex = i + 1;

                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);
                            }
                            // Every field is first turned into text by DBTool.ToString. The
                            // number-or-text decision below works only on that text form.
                            string cellValue = DBTool.ToString(dt.Rows[i][j]);
                            double dbCell = 0;
                            // A cell is written as a number only when both tests pass: its text
                            // parses as a double and its column name is in NumCols. Example: "012"
                            // in a NumCols column becomes 12, the same text in any other column
                            // stays "012", and "abc" stays text even in a NumCols column.
                            if (double.TryParse(cellValue, out dbCell) && NumCols!=null && NumCols.Contains(dt.Columns[j].ColumnName))
                            {
                                sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dbCell);
                            }
                            else
                            {
                                sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(cellValue);
                            }                            
                        }



                    }
                }
                // FileMode.Create replaces any file of the same name, but the target sits inside
                // this call's own new GUID folder.
                FileStream fos = new FileStream(fName, FileMode.Create);
                book.Write(fos);
                fos.Close();

                // Success is set only after the whole workbook has been written to disk.
                StatusCode = "0000";
                ErrMsg = "";
                // The leading separator is kept, so the result looks like
                // /BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>/Report.xls and the front end
                // can download it directly.
                return (FilePath + "\\" + TableName + ".xls").Replace("\\", "/");//返回文件名用于前台直接下载
            }
            catch (Exception e)
            {
                // Any other exception, whether from NPOI, the data or the file write, leaves
                // StatusCode at "0001" and gets the generic message. Callers recognise failure by
                // the empty return value.
                if (StatusCode == "0001") //如果还没有填入错误，那这里就包括网络异常之类的情况
                {
                    ErrMsg = "导出失败";
                }
                

                return "";
            }
        }
        #endregion

        #region 导出Excel2007

        /*生成excel文件*/
        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="TableName">表名</param>
        /// <param name="StatusCode">返回成功或失败的状态值 0000 成功 0001 失败 </param>
        /// <param name="ErrMsg">错误显示信息</param>
        /// <returns>返回Excel文件路径</returns>
        public static string Export2Excel(DataTable dt, string TableName, out string StatusCode, out string ErrMsg,List<string> NumCols=null)
        {
            // Same steps as the .xls version above: status "0001", a GUID folder, a filtered
            // TableName and one sheet. Only the workbook type and the .xlsx extension differ, and
            // no document properties are set.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string fileSaveUrl = "";

                string fileName = Guid.NewGuid().ToString();
                string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
                try
                {
                    fileSaveUrl = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                TableName = TableName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");//简单过滤一下文件非法字符

                string fName = fileSaveUrl + "\\" + TableName + ".xlsx";//文件放在GUID目录下，避免文件名的重复
                //创建工作簿对象
                NPOI.XSSF.UserModel.XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();

                NPOI.XSSF.UserModel.XSSFSheet sheet = book.CreateSheet("Sheet1") as NPOI.XSSF.UserModel.XSSFSheet;
                NPOI.XSSF.UserModel.XSSFCellStyle style = book.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                NPOI.XSSF.UserModel.XSSFDataFormat format = book.CreateDataFormat() as NPOI.XSSF.UserModel.XSSFDataFormat;
                style.DataFormat = format.GetFormat("@");
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    book.GetSheet("Sheet1").SetDefaultColumnStyle(i, style);
                }
                    
                if (dt != null)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (sheet.GetRow(0) == null)
                        {
                            sheet.CreateRow(0);
                        }
                        sheet.GetRow(0).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);
                        //Excel的列名都设成粗体
                        NPOI.XSSF.UserModel.XSSFCellStyle boldStyle = book.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                        NPOI.XSSF.UserModel.XSSFFont font = book.CreateFont() as NPOI.XSSF.UserModel.XSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        boldStyle.SetFont(font);
                        sheet.GetRow(0).GetCell(j).CellStyle = boldStyle;

                        //设置列宽
                        sheet.SetColumnWidth(j, 100 * 64);


                    }
                    
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int rowIndex = i + 1;

                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);
                            }
                            string cellValue = DBTool.ToString(dt.Rows[i][j]);
                            double dbCell = 0;
                            // NumCols decides per column name. When it is null, every data cell is
                            // written as text.
                            if (double.TryParse(cellValue, out dbCell) && NumCols != null && NumCols.Contains(dt.Columns[j].ColumnName))
                            {
                                sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dbCell);
                            }
                            else
                            {
                                sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(cellValue);
                            }
                        }



                    }
                }
                FileStream fos = new FileStream(fName, FileMode.Create);
                book.Write(fos);
                fos.Close();

                StatusCode = "0000";
                ErrMsg = "";
                // The extension here must match the one used for fName, or the returned link would
                // point at a file that does not exist.
                return (FilePath + "\\" + TableName + ".xlsx").Replace("\\", "/");//返回文件名用于前台直接下载
            }
            catch (Exception e)
            {
                if (StatusCode == "0001") //如果还没有填入错误，那这里就包括网络异常之类的情况
                {
                    ErrMsg = "导出失败";
                }


                return "";
            }
        }
        #endregion

        #region 按页签导出行转列，Excel2003

        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="TableName">表名</param>
        /// <param name="StatusCode">返回成功或失败的状态值 0000 成功 0001 失败 </param>
        /// <param name="ErrMsg">错误显示信息</param>
        /// <returns>返回Excel文件路径</returns>
        public static string Export2ExcelOld(DataTable dt, string TableName,
                                            string sheetFieldName, List<string> sheetFields,
                                            out string StatusCode, out string ErrMsg,
                                            List<string> NumCols = null)
        {
            // Status handling, folder, filtered name and document properties follow the
            // single-sheet .xls export. Only the sheet layout below differs.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string fileSaveUrl = "";

                string fileName = Guid.NewGuid().ToString();
                string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
                try
                {
                    fileSaveUrl = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                TableName = TableName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");//简单过滤一下文件非法字符

                string fName = fileSaveUrl + "\\" + TableName + ".xls";//文件放在GUID目录下，避免文件名的重复

                //创建工作簿对象
                NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
                //创建文档信息
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "DemoSoft";

                //创建摘要信息
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "DemoSoft"; //填加xls文件作者信息
                si.LastAuthor = "DemoSoft"; //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;//填加xls文件创建日期

                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                // One sheet per entry of sheetFields, in list order. Each sheet gets only the rows
                // whose sheetFieldName column equals that entry, and the sheet is named exactly as
                // the entry.
                foreach (string sheetName in sheetFields)
                {
                    NPOI.HSSF.UserModel.HSSFSheet sheet = book.CreateSheet(sheetName) as NPOI.HSSF.UserModel.HSSFSheet;
                    // A new text style is made for each sheet and applied to that sheet's columns
                    // below.
                    NPOI.HSSF.UserModel.HSSFCellStyle style = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    NPOI.HSSF.UserModel.HSSFDataFormat format = book.CreateDataFormat() as NPOI.HSSF.UserModel.HSSFDataFormat;
                    style.DataFormat = format.GetFormat("@");
                    // The filter is a DataTable expression with the entry in single quotes. With
                    // sheetFieldName "Area" and entry "North", it selects the rows where
                    // Area='North'. The grouping column itself stays in the selection, so it also
                    // appears on every sheet.
                    DataRow[] drs = dt.Select(sheetFieldName + "='" + sheetName + "'");
                    // CopyToDataTable builds a separate table with the same columns as dt, so the
                    // column indexes and names used below match the source.
                    DataTable dtAdd = drs.CopyToDataTable();

                    for (int i = 0; i < dtAdd.Columns.Count; i++)
                    {
                        book.GetSheet(sheetName).SetDefaultColumnStyle(i, style);
                    }

                    if (dtAdd != null)
                    {
                        for (int j = 0; j < dtAdd.Columns.Count; j++)
                        {
                            if (sheet.GetRow(0) == null)
                            {
                                sheet.CreateRow(0);
                            }
                            sheet.GetRow(0).CreateCell(j).SetCellValue(dtAdd.Columns[j].ColumnName);
                            //Excel的列名都设成粗体
                            NPOI.HSSF.UserModel.HSSFCellStyle boldStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                            NPOI.HSSF.UserModel.HSSFFont font = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                            font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                            boldStyle.SetFont(font);
                            sheet.GetRow(0).GetCell(j).CellStyle = boldStyle;

                            //设置列宽
                            sheet.SetColumnWidth(j, 100 * 64);


                        }
                        // Row numbering starts again at 1 on every sheet, under that sheet's own
                        // header row.
                        for (int i = 0; i < dtAdd.Rows.Count; i++)
                        {
                            int rowIndex = i + 1;

                            for (int j = 0; j < dtAdd.Columns.Count; j++)
                            {
                                if (sheet.GetRow(rowIndex) == null)
                                {
                                    sheet.CreateRow(rowIndex);
                                }
                                string cellValue = DBTool.ToString(dtAdd.Rows[i][j]);
                                double dbCell = 0;
                                if (double.TryParse(cellValue, out dbCell) && NumCols != null && NumCols.Contains(dtAdd.Columns[j].ColumnName))
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dbCell);
                                }
                                else
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(cellValue);
                                }
                            }
                        }
                    }
                }

                // The workbook is written once, after every sheet has been filled.
                FileStream fos = new FileStream(fName, FileMode.Create);
                book.Write(fos);
                fos.Close();

                StatusCode = "0000";
                ErrMsg = "";
                return (FilePath + "\\" + TableName + ".xls").Replace("\\", "/");//返回文件名用于前台直接下载
            }
            catch (Exception e)
            {
                if (StatusCode == "0001") //如果还没有填入错误，那这里就包括网络异常之类的情况
                {
                    ErrMsg = "导出失败";
                }


                return "";
            }
        }


        #endregion

        #region 按页签导出行转列，Excel2007


        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <param name="TableName">表名</param>
        /// <param name="StatusCode">返回成功或失败的状态值 0000 成功 0001 失败 </param>
        /// <param name="ErrMsg">错误显示信息</param>
        /// <returns>返回Excel文件路径</returns>
        public static string Export2Excel(DataTable dt, string TableName,
                                            string sheetFieldName, List<string> sheetFields,
                                            out string StatusCode, out string ErrMsg,
                                            List<string> NumCols = null)
        {
            // The .xlsx twin of the grouped export above: the same status codes, GUID folder and
            // one sheet per entry of sheetFields, without document properties.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string fileSaveUrl = "";

                string fileName = Guid.NewGuid().ToString();
                string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
                try
                {
                    fileSaveUrl = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                TableName = TableName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");//简单过滤一下文件非法字符

                string fName = fileSaveUrl + "\\" + TableName + ".xlsx";//文件放在GUID目录下，避免文件名的重复
                //创建工作簿对象
                NPOI.XSSF.UserModel.XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();
                // Sheet order follows sheetFields. Rows of dt whose grouping value is not in the
                // list are left out of the file.
                foreach (string sheetName in sheetFields)
                {
                    NPOI.XSSF.UserModel.XSSFSheet sheet = book.CreateSheet(sheetName) as NPOI.XSSF.UserModel.XSSFSheet;
                    NPOI.XSSF.UserModel.XSSFCellStyle style = book.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                    NPOI.XSSF.UserModel.XSSFDataFormat format = book.CreateDataFormat() as NPOI.XSSF.UserModel.XSSFDataFormat;
                    style.DataFormat = format.GetFormat("@");
                    DataRow[] drs = dt.Select(sheetFieldName + "='" + sheetName + "'");
                    DataTable dtAdd = drs.CopyToDataTable();

                    for (int i = 0; i < dtAdd.Columns.Count; i++)
                    {
                        book.GetSheet(sheetName).SetDefaultColumnStyle(i, style);
                    }

                    if (dtAdd != null)
                    {
                        for (int j = 0; j < dtAdd.Columns.Count; j++)
                        {
                            if (sheet.GetRow(0) == null)
                            {
                                sheet.CreateRow(0);
                            }
                            sheet.GetRow(0).CreateCell(j).SetCellValue(dtAdd.Columns[j].ColumnName);
                            //Excel的列名都设成粗体
                            NPOI.XSSF.UserModel.XSSFCellStyle boldStyle = book.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                            NPOI.XSSF.UserModel.XSSFFont font = book.CreateFont() as NPOI.XSSF.UserModel.XSSFFont;
                            font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                            boldStyle.SetFont(font);
                            sheet.GetRow(0).GetCell(j).CellStyle = boldStyle;

                            //设置列宽
                            sheet.SetColumnWidth(j, 100 * 64);


                        }
                        for (int i = 0; i < dtAdd.Rows.Count; i++)
                        {
                            int rowIndex = i + 1;

                            for (int j = 0; j < dtAdd.Columns.Count; j++)
                            {
                                if (sheet.GetRow(rowIndex) == null)
                                {
                                    sheet.CreateRow(rowIndex);
                                }
                                string cellValue = DBTool.ToString(dtAdd.Rows[i][j]);
                                double dbCell = 0;
                                // Numbers follow the same rule as the other exports: parseable
                                // text in a column named in NumCols.
                                if (double.TryParse(cellValue, out dbCell) && NumCols != null && NumCols.Contains(dtAdd.Columns[j].ColumnName))
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dbCell);
                                }
                                else
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(cellValue);
                                }
                            }
                        }
                    }
                }
                

                FileStream fos = new FileStream(fName, FileMode.Create);
                book.Write(fos);
                fos.Close();

                StatusCode = "0000";
                ErrMsg = "";
                // The returned path ends in the filtered TableName and .xlsx, inside this call's
                // GUID folder.
                return (FilePath + "\\" + TableName + ".xlsx").Replace("\\", "/");//返回文件名用于前台直接下载
            }
            catch (Exception e)
            {
                if (StatusCode == "0001") //如果还没有填入错误，那这里就包括网络异常之类的情况
                {
                    ErrMsg = "导出失败";
                }


                return "";
            }
        }


        #endregion

        #region 导出Excel 附件地址为在线地址

        /// <summary>
        /// Titled export into a caller-chosen folder. Row 0 carries TableName as a merged, centered
        /// title, row 1 holds the column names, and the data start at row 2.
        /// </summary>
        public static string Export2ExcelOld(DataTable dt, string TableName, string FilePath, out string StatusCode, out string ErrMsg)
        {
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string fileSaveUrl = "";

                // An empty or whitespace FilePath falls back to the shared export folder. Any
                // other FilePath is appended to the application's parent folder exactly as given,
                // so "\Out\X" resolves to C:\app\Out\X.
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel";//导出文件存放的路径
                }
                
                try
                {
                    fileSaveUrl = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }



                // No GUID folder is used here. The name is TableName plus a 14-digit timestamp to
                // the second, so two calls with the same TableName in the same second target one
                // file, and FileMode.Create lets the later call replace it.
                string name = TableName + DateTime.Now.ToString("yyyyMMddHHmmss");

                string fName = fileSaveUrl + "\\" + name + ".xls";

                NPOI.HSSF.UserModel.HSSFWorkbook book = new NPOI.HSSF.UserModel.HSSFWorkbook();
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "DemoSoft";

                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "DemoSoft"; //填加xls文件作者信息
                si.LastAuthor = "DemoSoft"; //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;//填加xls文件创建日期

                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                NPOI.HSSF.UserModel.HSSFSheet sheet = book.CreateSheet("Sheet1") as NPOI.HSSF.UserModel.HSSFSheet;

                if (dt != null)
                {
                    // titleCellCount fixes both the width of the merged title and the number of
                    // header cells.
                    int titleCellCount = dt.Columns.Count;
                    
                    NPOI.HSSF.UserModel.HSSFCell cell = sheet.CreateRow(0).CreateCell(0) as NPOI.HSSF.UserModel.HSSFCell;
                    cell.SetCellValue(TableName);//创建第0行0列

                    NPOI.HSSF.UserModel.HSSFCellStyle titleStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                    titleStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    NPOI.HSSF.UserModel.HSSFFont titleFont = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                    // 90 * 3.6 = 324 in NPOI's font height unit of a twentieth of a point, which
                    // is about 16.2 points for the title.
                    titleFont.FontHeight = (double)90*3.6;
                    titleFont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                    titleStyle.SetFont(titleFont);
                    cell.CellStyle = titleStyle;
                    // Region takes row from, column from, row to, column to, so this merges row 0
                    // across every column. With 5 columns it spans columns 0 to 4, and the
                    // centered title sits over the whole table.
                    sheet.AddMergedRegion(new NPOI.SS.Util.Region(0, 0, 0, titleCellCount - 1));
              
                    for (int j = 0; j < titleCellCount; j++)
                    {
                        if (sheet.GetRow(1) == null)
                        {
                            sheet.CreateRow(1);
                        }
                        // For columns without an Expression, DataColumn.ToString gives the
                        // ColumnName.
                        sheet.GetRow(1).CreateCell(j).SetCellValue(dt.Columns[j].ToString());
                        NPOI.HSSF.UserModel.HSSFCellStyle boldStyle = book.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                        NPOI.HSSF.UserModel.HSSFFont font = book.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        boldStyle.SetFont(font);
                        sheet.GetRow(1).GetCell(j).CellStyle = boldStyle;
                        //设置列宽
                        sheet.SetColumnWidth(j, 100 * 64);
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {


                        // Data rows sit two rows down, below the title and the header.
                        int rowIndex = i + 2;
 
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);
                            }

                            // Values go in through ToString only. There is no NumCols handling
                            // here, so every data cell is text.
                            sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());
                        }
                    }
                }

                FileStream fos = new FileStream(fName, FileMode.Create);
                
                book.Write(fos);

                fos.Close();
                StatusCode = "0000";
                ErrMsg = "";
                // The returned path is built from FilePath as given, not from the resolved
                // absolute folder.
                string strResult = (FilePath + "\\" + name + ".xls").Replace("\\", "/");
                return strResult;
            }
            catch
            {
                if(StatusCode=="0001")//如果还没有填入错误，那这里就包括网络异常之类的情况
                {
                    ErrMsg = "导出失败";
                }


                return "";
            }
        }
        /// <summary>
        /// The .xlsx twin of the titled export above, with the same folder choice, timestamped name
        /// and three-part layout.
        /// </summary>
        public static string Export2Excel(DataTable dt, string TableName, string FilePath, out string StatusCode, out string ErrMsg)
        {
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string fileSaveUrl = "";

                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel";//导出文件存放的路径
                }

                try
                {
                    fileSaveUrl = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }



                string name = TableName + DateTime.Now.ToString("yyyyMMddHHmmss");

                string fName = fileSaveUrl + "\\" + name + ".xlsx";

                NPOI.XSSF.UserModel.XSSFWorkbook book = new NPOI.XSSF.UserModel.XSSFWorkbook();

                NPOI.XSSF.UserModel.XSSFSheet sheet = book.CreateSheet("Sheet1") as NPOI.XSSF.UserModel.XSSFSheet;

                if (dt != null)
                {
                    int titleCellCount = dt.Columns.Count;

                    NPOI.XSSF.UserModel.XSSFCell cell = sheet.CreateRow(0).CreateCell(0) as NPOI.XSSF.UserModel.XSSFCell;
                    cell.SetCellValue(TableName);//创建第0行0列

                    NPOI.XSSF.UserModel.XSSFCellStyle titleStyle = book.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                    titleStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                    NPOI.XSSF.UserModel.XSSFFont titleFont = book.CreateFont() as NPOI.XSSF.UserModel.XSSFFont;
                    // Same title height as the .xls variant: 324 units.
                    titleFont.FontHeight = (double)90 * 3.6;
                    titleFont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                    titleStyle.SetFont(titleFont);
                    cell.CellStyle = titleStyle;

                    // CellRangeAddress takes first row, last row, first column, last column, which
                    // is a different order from the Region used in the .xls variant. With row 0
                    // and column 0 as the first values, both calls merge row 0 over all columns.
                    NPOI.SS.Util.CellRangeAddress cellAddresss = new NPOI.SS.Util.CellRangeAddress(0, 0, 0, titleCellCount - 1);
                    sheet.AddMergedRegion(cellAddresss);
                    for (int j = 0; j < titleCellCount; j++)
                    {
                        if (sheet.GetRow(1) == null)
                        {
                            sheet.CreateRow(1);
                        }
                        sheet.GetRow(1).CreateCell(j).SetCellValue(dt.Columns[j].ToString());
                        NPOI.XSSF.UserModel.XSSFCellStyle boldStyle = book.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                        NPOI.XSSF.UserModel.XSSFFont font = book.CreateFont() as NPOI.XSSF.UserModel.XSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        boldStyle.SetFont(font);
                        sheet.GetRow(1).GetCell(j).CellStyle = boldStyle;
                        //设置列宽
                        sheet.SetColumnWidth(j, 100 * 64);
                    }

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {


                        int rowIndex = i + 2;

                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);
                            }

                            sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());
                        }
                    }
                }

                FileStream fos = new FileStream(fName, FileMode.Create);

                book.Write(fos);

                fos.Close();
                StatusCode = "0000";
                ErrMsg = "";
                // Same result format as the .xls variant, ending in the timestamped .xlsx name.
                string strResult = (FilePath + "\\" + name + ".xlsx").Replace("\\", "/");
                return strResult;
            }
            catch
            {
                if (StatusCode == "0001")//如果还没有填入错误，那这里就包括网络异常之类的情况
                {
                    ErrMsg = "导出失败";
                }


                return "";
            }
        }
        #endregion

        /// <summary>
        /// 生成一张出错时显示的图
        /// </summary>
        /// <returns></returns>
        public static byte[] CreateEmptyImg()
        {
            // Builds a 1 x 1 bitmap and returns its PNG bytes. The feedback exports insert it
            // wherever a photo is missing or cannot be read, so every picture slot still receives
            // a picture.
            using (Bitmap b = new Bitmap(1, 1))
            {
                MemoryStream ms1 = new MemoryStream();
                b.Save(ms1, ImageFormat.Png);
                byte[] buffer = new byte[ms1.Length];
                ms1.Position = 0;
                // Save leaves the stream at its end, so Position is reset to 0 before Read copies
                // every byte into the buffer.
                ms1.Read(buffer, 0, (int)ms1.Length);
                ms1.Close();
                return buffer;
            }
        }

        public static string GetDataDictValue(string nodeName)
        {
            // Looks up nodeName among the children of the node named 通用配置. TOP(1) limits the
            // subquery to a single parent id.
            string sql = @"SELECT NODEVALUE FROM SYSDATADICTIONARY 
                              WHERE NODENAME = '{0}' AND PARENTID = (SELECT TOP(1) NODEID FROM SYSDATADICTIONARY WHERE  nodeName = '通用配置')";
            // Single quotes are doubled, so a'b becomes a''b and stays inside the SQL literal. A
            // null nodeName is searched as an empty name.
            sql=string.Format(sql,(nodeName ?? "").Replace("'", "''"));

            string err = "";

            DataTable dtDict = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);

            // A database error or a null table returns "", the same as a missing entry.
            if(dtDict==null || err!="")
            {
                return "";
            }

            if(dtDict.Rows.Count>0)
            {
                // When the node name occurs more than once under that parent, only the first row
                // returned is used.
                return dtDict.Rows[0]["NODEVALUE"].ToString();
            }
            return "";
        }

        public static string Export2ExcelForFeedBackXls(DataTable dt, string TableName,  out string StatusCode, out string ErrMsg, List<string> NumCols = null)
        {

            StatusCode = "0001";
            ErrMsg = "";

            // Lists each distinct pair of layer name and field name whose field form is 图片 or
            // 可预览图片, leaving out rows with an empty layer name. These pairs decide which cells get
            // photos.
            string sqlDict = @"select distinct 图层名称,字段名 from (select A.图层名称,B.字段名 from [dbo].[工单设备反馈配置表] A join [dbo].[工单表字段配置表] B 
                            on A.反馈表名 = B.表名 where A.图层名称 <> '' and (B.形态 = '图片' or B.形态 = '可预览图片'))T  order by 图层名称";

            // The query runs before the try block, so an exception thrown here reaches the caller
            // instead of becoming an empty return.
            DataTable dtPhotos = DatabaseHelper.Instance.ExecuteDataTable(sqlDict);

            // Photo values in dt are file names relative to this upload folder. The folder ends
            // with a separator, so the names are appended directly.
            string fileSaveImgUrl = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                                       + "\\BufFile\\OutFiles\\UploadFiles\\";
            try
            {
                string runPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                string fileGuid = Guid.NewGuid().ToString();
                string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileGuid;
                string fileSaveUrl = runPath + FilePath;


                // Mode switch: when the dictionary entry 巡检反馈详情导出方式 equals "1", photo files are
                // copied next to the workbook and the folder is zipped. Any other value, or a
                // missing entry, embeds compressed photos in the sheet.
                bool SaveImgFromPath = dt != null && GetDataDictValue("巡检反馈详情导出方式")=="1";
                try
                {
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                TableName = TableName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");//简单过滤一下文件非法字符

                string fName = fileSaveUrl + "\\" + TableName + ".xls";

                //创建工作簿对象
                HSSFWorkbook workbook = new HSSFWorkbook();
                //创建文档信息
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "DemoSoft";

                //创建摘要信息
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "DemoSoft"; //填加xls文件作者信息
                si.LastAuthor = "DemoSoft"; //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;//填加xls文件创建日期

                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                HSSFSheet sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                HSSFCellStyle style = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFDataFormat format = workbook.CreateDataFormat() as HSSFDataFormat;

                style.DataFormat = format.GetFormat("@");
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    workbook.GetSheet("Sheet1").SetDefaultColumnStyle(i, style);
                }

                HSSFSheet sheetP = (HSSFSheet)workbook.GetSheet("Sheet1");

                // One drawing patriarch holds every picture on the sheet. It is created once
                // before the loops, and each anchor below adds to it.
                HSSFPatriarch patriarch = (HSSFPatriarch)sheetP.CreateDrawingPatriarch();

                #region 创建Sheet头行
                if (dt != null)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (sheet.GetRow(0) == null)
                        {
                            sheet.CreateRow(0);
                        }
                        sheet.GetRow(0).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);
                        //Excel的列名都设成粗体
                        HSSFCellStyle boldStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                        HSSFFont font = workbook.CreateFont() as HSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        boldStyle.SetFont(font);
                        sheet.GetRow(0).GetCell(j).CellStyle = boldStyle;

                        //设置列宽
                        sheet.SetColumnWidth(j, 100 * 64);

                    }
                    #endregion


                    // Maps "layer-field" keys to the largest number of comma-separated entries
                    // found in that field. This count sets how many picture slots each image cell
                    // gets and how wide its column becomes.
                    Dictionary<string, int> dictLayerDetailCount = new Dictionary<string, int>();

                    foreach (DataRow drTemp in dtPhotos.Rows)
                    {
                        string fieldNameTemp = drTemp["字段名"].ToString();
                        string layerNameTemp = drTemp["图层名称"].ToString();

                        //不但要查总列的存在，还要判断当前层该字段对应层的存在
                        //此处没有判断当前字段是否为图片字段，因为只有存储值在图片字段的字段名字段图层名称才会出现
                        if (!dt.Columns.Contains(fieldNameTemp))
                        {
                            continue;
                        }

                        // A pair is kept only when at least one row of dt belongs to that layer.
                        // dt must have a GIS图层 column, both for this filter and for the row loop
                        // further down.
                        if (dt.Select("GIS图层='" + layerNameTemp + "'").Length == 0)
                        {
                            continue;
                        }

                        // The key joins layer and field with "-", so layer Pipe and field Photo
                        // give "Pipe-Photo". The data loop builds the same key from each row's own
                        // layer.
                        string key = layerNameTemp + "-" + fieldNameTemp;

                        if (dictLayerDetailCount.ContainsKey(key))
                        {
                            continue;
                        }

                        int intMax = 0;//统计该字段单元格中图片的最大数量
                        // A key is stored before counting, so a later duplicate pair is skipped by
                        // the check above.
                        dictLayerDetailCount.Add(key, intMax);
                        // The count scans every row of dt, not only the rows of this layer.
                        // Splitting an empty string yields one element, so the maximum is at least
                        // 1. Example: the values "a.jpg,b.jpg", "c.jpg" and "" give 2.
                        foreach (DataRow dr in dt.Rows)
                        {
                            int intChild = DBTool.ToString(dr[fieldNameTemp]).Split(',').Length;
                            if (intChild > intMax)
                            {
                                intMax = intChild;
                            }
                        }

                        dictLayerDetailCount[key] = intMax;

                    }

                    #region 往单元格中填充值

                    // The placeholder is built once here, and its bytes are reused for every
                    // missing photo.
                    byte[] emptyImg = CreateEmptyImg();

                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int rowIndex = i + 1;


                        // The row's own layer decides which fields count as image fields for that
                        // row. The same column can therefore hold pictures in one layer's rows and
                        // plain text in another's.
                        string LayerName = dt.Rows[i]["GIS图层"].ToString();

                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);

                            }

                            string cellValue = DBTool.ToString(dt.Rows[i][j]);
                            double dbCell = 0;

                            string strColName=dt.Columns[j].ColumnName;
                            string strKey = LayerName + "-" + strColName;


                            #region 每一行的每一个Cell
                            // Only non-empty values in a configured image field of the row's layer
                            // take the picture path. An empty image value falls through to the
                            // text branch and is written as an empty string.
                            if (dictLayerDetailCount.ContainsKey(strKey) && cellValue != "")
                            {
                                // The cell is created without a value, so the pictures or the
                                // copied files stand in for the text.
                                sheet.GetRow(rowIndex).CreateCell(j);
                                string[] pics = cellValue.Split(',');

                                if (SaveImgFromPath)
                                {
                                    // File mode: each listed name is copied into this export's
                                    // GUID folder beside the workbook, using only its last path
                                    // segment, so subfolders are flattened. A name listed twice
                                    // makes the second File.Copy throw, and the empty catch moves
                                    // on to the next name.
                                    for(int p=0;p<pics.Length;p++)
                                    {
                                        try
                                        {
                                            string fileName = pics[p];
                                            //相对路径拼成绝对路径
                                            string filePath = fileSaveImgUrl + fileName;

                                            if(!File.Exists(filePath))
                                            {
                                                // A photo that is not on disk is first fetched into
                                                // the upload folder. The second check then skips any
                                                // name that is still absent.
                                                TryReleaseFile(fileSaveImgUrl + fileName, fileName);
                                            }

                                            if (!File.Exists(filePath))
                                            {
                                                continue;
                                            }

                                            File.Copy(filePath, fileSaveUrl + "\\" + Path.GetFileName(filePath));
                                        }
                                        catch
                                        {

                                        }
                                       
                                    }

                                }
                                else
                                {
                                    // Embed mode: intMax slots are drawn for every image cell of
                                    // this layer and field, even when the cell lists fewer photos.
                                    int intMax = dictLayerDetailCount[strKey];

                                    // Column width grows with the slot count, 6400 per slot. A
                                    // field with up to 3 photos gets 19200, about 75 characters.
                                    sheet.SetColumnWidth(j, 100 * 64 * intMax);

                                    for (int pp = 0; pp < intMax; pp++)
                                    {
                                        try
                                        {
                                            byte[] bImgBytes = null;
                                            // A slot past the end of the list gets the name "", so
                                            // its path is the upload folder itself. File.Exists is
                                            // false for a directory, no bytes are read, and the
                                            // slot receives the placeholder.
                                            var fileName = pp < pics.Length ? pics[pp] : "";
                                            var filePath = fileSaveImgUrl + fileName;

                                            if (!File.Exists(filePath))
                                            {
                                                TryReleaseFile(fileSaveImgUrl + fileName, fileName);
                                            }

                                            if (File.Exists(filePath))
                                            {
                                                try
                                                {
                                                    // Quality 10 on JPEG's 0 to 100 scale keeps the
                                                    // embedded pictures small. A failed decode leaves
                                                    // bImgBytes null, and the placeholder is used.
                                                    bImgBytes = CompressImg(filePath, 10);
                                                }
                                                catch
                                                {

                                                }
                                            }

                                            if (bImgBytes == null)
                                            {
                                                bImgBytes = emptyImg;
                                            }

                                            // AddPicture stores the bytes in the workbook and
                                            // returns the index that the anchor's picture refers
                                            // to.
                                            int pictureIdx = workbook.AddPicture(bImgBytes, NPOI.SS.UserModel.PictureType.JPEG);

                                            // HSSF anchor offsets lie inside a single cell: x runs
                                            // 0 to 1023 across the column and y runs 0 to 255 down
                                            // the row. The cell is cut into intMax strips; with
                                            // intMax 2 each strip is 1023 / 2 = 511, so slot 0
                                            // spans x 10 to 511 and slot 1 spans 521 to 1022, both
                                            // from y 10 to 240.
                                            var anchor = new HSSFClientAnchor(10 + pp * (1023 / intMax), 10, ((pp + 1) * (1023 / intMax)), 240, j, rowIndex, j, rowIndex);

                                            var picture = (HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);

                                        }
                                        catch
                                        {

                                        }

                                    }
                                    // Row height is in twentieths of a point, so 10 * 16 * 10 =
                                    // 1600 gives 80 points for every row holding pictures.
                                    sheet.GetRow(rowIndex).Height = (short)(10 * 16 * 10);
                                }

                            }
                            else
                            {
                                // Non-image cells follow the same NumCols rule as the plain
                                // exports.
                                if (double.TryParse(cellValue, out dbCell) && NumCols != null && NumCols.Contains(dt.Columns[j].ColumnName))
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dbCell);
                                }
                                else
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(cellValue);
                                }
                            }

                            #endregion

                        }
                    }
                    #endregion

                }


                // The workbook is written into the GUID folder in both modes. In file mode it then
                // goes into the zip together with the copied photos.
                FileStream fos = new FileStream(fName, FileMode.Create);
                workbook.Write(fos);
                fos.Close();

                StatusCode = "0000";
                ErrMsg = "";

                //如果是从文件保存方式，则把当前查询结果的图片全部复制到专属目录后，整个文件夹打成ZIP包再返回
                if (SaveImgFromPath)
                {
                    // The zip is written to the shared export folder, one level above the GUID
                    // folder being zipped. Only the file name of outPath is joined into the
                    // returned path.
                    string zipFile = runPath + "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\";//ZIP包输出目录

                    ZipOper zipOper = new ZipOper();
                    string outPath = zipOper.DirectoryToZip(fileSaveUrl, zipFile, "");

                    return ("\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + Path.GetFileName(outPath)).Replace("\\", "/");
                }
                
                // Embed mode returns the workbook itself, at
                // /BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>/<name>.xls.
                return (FilePath + "\\" + TableName + ".xls").Replace("\\", "/");
            }
            catch (Exception e)
            {
                // Unlike the plain exports, this catch always sets the message with the exception
                // text appended, even after a directory failure. StatusCode stays at "0001" or
                // "2004".
                ErrMsg = "导出失败"+e.Message;
                return "";
            }



        }
        /// <summary>
        /// Re-encodes an image file as JPEG at the given quality and returns the bytes. A value of
        /// 0 or less becomes 80, so CompressImg(path, 0) encodes at quality 80, while the exports
        /// pass 10.
        /// </summary>
        public static byte[] CompressImg(string possiblePath, long value)
        {
            if (!(value > 0))
            {
                value = 80;
            }
            
            // The using block disposes the Bitmap once the bytes have been copied, which releases
            // the lock GDI+ keeps on the source file.
            using (Bitmap bitmap = new Bitmap(possiblePath))
            {
                EncoderParameters ep = new EncoderParameters(1);
                EncoderParameter ept = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, value);
                ep.Param[0] = ept;
               
                // The JPEG codec is looked up by format GUID through GetEncoderInfo below.
                ImageCodecInfo ici = GetEncoderInfo(ImageFormat.Jpeg);
                MemoryStream ms1 = new MemoryStream();
                bitmap.Save(ms1, ici, ep);
                ept.Dispose();
                ep.Dispose();
               
                // The stream is rewound and copied into an array as long as its full length.
                byte[] buffer = new byte[ms1.Length];
                ms1.Position = 0;
                ms1.Read(buffer, 0, (int)ms1.Length);
                ms1.Close();

                return buffer;
            }
        }

        //获取图片编码信息  
        private static ImageCodecInfo GetEncoderInfo(ImageFormat imageformat)
        {
            // Goes through the codecs from GetImageDecoders and returns the first whose FormatID
            // equals the format's Guid, or null when none matches.
            ImageCodecInfo[] icisAllEncoders = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo ici in icisAllEncoders)
            {
                if (ici.FormatID == imageformat.Guid)
                {
                    return ici;
                }
            }
            return null;
        }
        /// <summary>
        /// Same flow as Export2ExcelForFeedBackXls, but it writes .xlsx, deletes empty photo files
        /// before using them, and with noPicture leaves the image fields out entirely.
        /// </summary>
        public static string Export2ExcelForFeedBack(DataTable dt, string TableName,bool noPicture, out string StatusCode, out string ErrMsg, List<string> NumCols = null)
        {

            StatusCode = "0001";
            ErrMsg = "";

            // Same image-field list as the .xls feedback export. With noPicture it is also used to
            // match column names that should be dropped.
            string sqlDict = @"select distinct 图层名称,字段名 from (select A.图层名称,B.字段名 from [dbo].[工单设备反馈配置表] A join [dbo].[工单表字段配置表] B 
                            on A.反馈表名 = B.表名 where A.图层名称 <> '' and (B.形态 = '图片' or B.形态 = '可预览图片'))T  order by 图层名称";

            DataTable dtPhotos = DatabaseHelper.Instance.ExecuteDataTable(sqlDict);

            string fileSaveImgUrl = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                                       + "\\BufFile\\OutFiles\\UploadFiles\\";


            try
            {
                string runPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName;
                string fileGuid = Guid.NewGuid().ToString();
                string FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileGuid;
                string fileSaveUrl = runPath + FilePath;


                // Same mode switch as the .xls feedback export: "1" means copy and zip, anything
                // else means embed.
                bool SaveImgFromPath = dt != null && GetDataDictValue("巡检反馈详情导出方式") == "1";
                try
                {
                    if (!Directory.Exists(fileSaveUrl))
                    {
                        Directory.CreateDirectory(fileSaveUrl);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                TableName = TableName.Replace("/", "").Replace("\\", "").Replace(":", "").Replace("*", "").Replace("?", "").Replace("<", "").Replace(">", "").Replace("|", "").Replace("\"", "");//简单过滤一下文件非法字符

                string fName = fileSaveUrl + "\\" + TableName + ".xlsx";


                //创建工作簿对象
                XSSFWorkbook workbook = new XSSFWorkbook();

                XSSFSheet sheet = workbook.CreateSheet("Sheet1") as XSSFSheet;
                XSSFCellStyle style = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFDataFormat format = workbook.CreateDataFormat() as XSSFDataFormat;

                style.DataFormat = format.GetFormat("@");

                // The drawing is created once, before the loops, and every picture on the sheet is
                // added to it.
                XSSFDrawing patriarch = (XSSFDrawing)sheet.CreateDrawingPatriarch();

                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    workbook.GetSheet("Sheet1").SetDefaultColumnStyle(i, style);
                }

                #region 创建Sheet头行
                if (dt != null)
                {
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (sheet.GetRow(0) == null)
                        {
                            sheet.CreateRow(0);
                        }
                        string strColumnName = dt.Columns[j].ColumnName;

                        if (noPicture)
                        {
                            // With noPicture set, the header of any column named as an image field
                            // in any layer is skipped. The data loop leaves those cells empty as well.
                            if (dtPhotos.Select("字段名 = '" + strColumnName + "'").Length != 0)
                                continue;
                        }

                        sheet.GetRow(0).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);
                        //Excel的列名都设成粗体
                        XSSFCellStyle boldStyle = workbook.CreateCellStyle() as NPOI.XSSF.UserModel.XSSFCellStyle;
                        XSSFFont font = workbook.CreateFont() as NPOI.XSSF.UserModel.XSSFFont;
                        font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                        boldStyle.SetFont(font);
                        sheet.GetRow(0).GetCell(j).CellStyle = boldStyle;

                        //设置列宽
                        sheet.SetColumnWidth(j, 100 * 64);

                    }
                    #endregion

                    #region 统计当前层含有图片的字段最大出现值
                    Dictionary<string, int> dictLayerDetailCount = new Dictionary<string, int>();

                    foreach (DataRow drTemp in dtPhotos.Rows)
                    {
                        // With noPicture the loop stops at its first row and the dictionary stays
                        // empty, so no cell takes the picture branch. The text branch then drops
                        // the image-field cells itself.
                        if (noPicture)
                        {
                            break;
                        }

                        string fieldNameTemp = drTemp["字段名"].ToString();
                        string layerNameTemp = drTemp["图层名称"].ToString();

                        //不但要查总列的存在，还要判断当前层该字段对应层的存在
                        //此处没有判断当前字段是否为图片字段，因为只有存储值在图片字段的字段名字段图层名称才会出现
                        if (!dt.Columns.Contains(fieldNameTemp))
                        {
                            continue;
                        }

                        if (dt.Select("GIS图层='"+layerNameTemp+"'").Length==0)
                        {
                            continue;
                        }

                        string key = layerNameTemp + "-" + fieldNameTemp;

                        if (dictLayerDetailCount.ContainsKey(key))
                        {
                            continue;
                        }

                        int intMax = 0;//统计该字段单元格中图片的最大数量
                        dictLayerDetailCount.Add(key, intMax);
                        foreach (DataRow dr in dt.Rows)
                        {
                            // Counts the comma-separated entries in every row, including rows of
                            // other layers, with a minimum of 1.
                            int intChild = DBTool.ToString(dr[fieldNameTemp]).Split(',').Length;
                            if (intChild > intMax)
                            {
                                intMax = intChild;
                            }
                        }
                        
                        dictLayerDetailCount[key] = intMax;
                       
                    }
                    #endregion




                    #region 往单元格中填充值
                    
                    // The placeholder bytes are shared by every slot that has no readable photo.
                    byte[] emptyImg = CreateEmptyImg();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        int rowIndex = i + 1;


                        string LayerName = dt.Rows[i]["GIS图层"].ToString();

                        
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {

                            #region 为指定图层中指定字段添加图片
                            
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);
                                
                            }

                            string cellValue = DBTool.ToString(dt.Rows[i][j]);
                            double dbCell = 0;


                            #region 每一行的每一个Cell

                            string strColName=dt.Columns[j].ColumnName;
                            string strKey = LayerName + "-" + strColName;
                            
                            // The key pairs the row's own layer with the column name, so only
                            // fields configured for that layer are treated as pictures.
                            if (dictLayerDetailCount.ContainsKey(strKey) && cellValue != "")
                            {
                                if (noPicture)
                                {
                                    continue;
                                }
                                sheet.GetRow(rowIndex).CreateCell(j);
                                string[] pics = cellValue.Split(',');

                                if (SaveImgFromPath)
                                {
                                    for(int p=0;p<pics.Length;p++)
                                    {
                                        try
                                        {
                                            string fileName = pics[p];
                                            //相对路径拼成绝对路径
                                            string filePath = fileSaveImgUrl + fileName;
                                            // A zero-length file counts as missing. It is deleted
                                            // so that TryReleaseFile can fetch a fresh copy from
                                            // GridFS in the next step.
                                            if (File.Exists(filePath))
                                            {
                                                FileStream fsSource = File.OpenRead(filePath);
                                                long sourceLength = fsSource.Length;
                                                fsSource.Close();
                                                if(sourceLength==0)
                                                {
                                                    File.Delete(filePath);
                                                }
                                            }

                                            if(!File.Exists(filePath))
                                            {
                                                TryReleaseFile(fileSaveImgUrl + fileName, fileName);
                                            }

                                            if (!File.Exists(filePath))
                                            {
                                                continue;
                                            }

                                            
                                            // The copy keeps only the file name, and a duplicate
                                            // name throws and is skipped by the empty catch.
                                            File.Copy(filePath, fileSaveUrl + "\\" + Path.GetFileName(filePath));
                                        }
                                        catch
                                        {

                                        }
                                       
                                    }

                                }
                                else
                                {
                                    // Every image cell of this layer and field gets the same
                                    // number of slots, so the pictures line up down the column.
                                    int intMax = dictLayerDetailCount[strKey];
                                    sheet.SetColumnWidth(j, 100 * 64 * intMax);//设置图片列的宽度

                                    for (int pp = 0; pp < intMax; pp++)
                                    {
                                        try
                                        {
                                            byte[] bImgBytes = null;
                                            var fileName = pp < pics.Length ? pics[pp] : "";
                                            var filePath = fileSaveImgUrl + fileName;

                                            // Same empty-file check as in file mode, applied
                                            // before the slot's photo is read.
                                            if(File.Exists(filePath))
                                            {
                                                FileStream fsSource = File.OpenRead(filePath);
                                                long sourceLength = fsSource.Length;
                                                fsSource.Close();
                                                if (sourceLength == 0)
                                                {
                                                    File.Delete(filePath);
                                                }
                                            }

                                            if (!File.Exists(filePath))
                                            {
                                                TryReleaseFile(fileSaveImgUrl + fileName, fileName);
                                            }

                                            if (File.Exists(filePath))
                                            {
                                                try
                                                {
                                                    bImgBytes = CompressImg(filePath, 10);
                                                }
                                                catch
                                                {

                                                }
                                            }
                                            
                                            if(bImgBytes==null)
                                            {
                                                bImgBytes=emptyImg;
                                            }


                                            int picIndex = workbook.AddPicture(bImgBytes, XSSFWorkbook.PICTURE_TYPE_JPEG); //添加到Workbook容器中
                                            // XSSF anchors are in EMUs, so pixel values are
                                            // multiplied by EMU_PER_PIXEL. Slot pp spans pixels 10
                                            // + 175 * pp to 175 * (pp + 1) across and 8 to 100
                                            // down, all inside one cell; slot 1 spans 185 to 350.
                                            // Unlike the .xls variant, the strip is a fixed 175
                                            // pixels wide rather than the cell divided by intMax.
                                            var anchor = new XSSFClientAnchor((10 + pp * 175) * XSSFShape.EMU_PER_PIXEL, 8 * XSSFShape.EMU_PER_PIXEL,
                                                ((pp + 1) * 175) * XSSFShape.EMU_PER_PIXEL, 100 * XSSFShape.EMU_PER_PIXEL,
                                                j, rowIndex, j, rowIndex);

                                            XSSFPicture picture = (XSSFPicture)patriarch.CreatePicture(anchor, picIndex);
                                        }
                                        catch(Exception ex)
                                        {
                                            string aa = ex.Message;
                                        }
                                    }

                                    // 1600 twentieths of a point make these rows 80 points high.
                                    sheet.GetRow(rowIndex).Height = (short)(10 * 16 * 10);
                                }

                            }
                            else
                            {
                                // The check matches only the field name, so it also drops text
                                // columns of layers that do not treat that field as an image.
                                if (noPicture && dtPhotos.Select("字段名 = '" + strColName + "'").Length != 0)
                                {
                                    continue;
                                }
                                if (double.TryParse(cellValue, out dbCell) && NumCols != null && NumCols.Contains(dt.Columns[j].ColumnName))
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dbCell);
                                }
                                else
                                {
                                    sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(cellValue);
                                }
                            }

                            #endregion

                            #endregion

                        }
                    }
                    #endregion
                    
                }


                FileStream fos = new FileStream(fName, FileMode.Create);
                workbook.Write(fos);
                fos.Close();

                StatusCode = "0000";
                ErrMsg = "";


                //如果是从文件保存方式，则把当前查询结果的图片全部复制到专属目录后，整个文件夹打成ZIP包再返回
                if (SaveImgFromPath)
                {
                    string zipFile = runPath + "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\";//ZIP包输出目录

                    ZipOper zipOper = new ZipOper();
                    string outPath = zipOper.DirectoryToZip(fileSaveUrl, zipFile, "");

                    // In file mode the caller gets the zip's path instead of the workbook's.
                    return ("\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + Path.GetFileName(outPath)).Replace("\\", "/");
                }
                return (FilePath + "\\" + TableName + ".xlsx").Replace("\\", "/");
            }
            catch (Exception e)
            {
                // The exception text is appended here too, and StatusCode keeps "0001" or "2004".
                ErrMsg = "导出失败" + e.Message;
                return "";
            }

            
            
        }

        /// <summary>
        /// Restores a missing upload from GridFS. It returns at once when path already exists, does
        /// nothing when MongoDBHelper has no database, and otherwise downloads name to path.
        /// </summary>
        public static void TryReleaseFile(string path,string name  )
        {
            if (File.Exists(path)) return;
            
            if (CityServer.Lawer.MongoDBHelper.Instance.Database!=null)
            {
                try
                {
                    // The parent folder is created first so the download has somewhere to write.
                    // Slashes in name become backslashes, so sub/a.jpg is requested as sub\a.jpg.
                    string folder = Path.GetDirectoryName(path);
                    if (!Directory.Exists(folder)) Directory.CreateDirectory(folder);                                        
                    CityServer.Lawer.MongoDBHelper.Instance.GridFS.Download(path, name.Replace('/', '\\'));
                }
                catch (Exception ex)
                {
                    // Errors are logged and printed but not rethrown. Callers only find the file
                    // still missing, and their own File.Exists checks decide what happens next.
                    CityServer.LogManager.Logger.Append("TryReleaseFile", "CityServer.FileDownload", 1, "err", ex.Message, "");
                    Console.WriteLine(ex.Message);
                }
            }
        }
    }

}
