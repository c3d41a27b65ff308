/*
 * Writes DataTable contents into NPOI workbooks and saves them under a folder derived from the
 * application's base directory. Each export creates or reuses a target directory, builds one
 * "Sheet1" sheet, writes the file, and returns its path relative to that root with forward
 * slashes. Status flows through out parameters: "0001" is set on entry, "2004" marks a directory
 * failure, and "0000" marks success. Any failure returns an empty string. The simple exports write
 * a header row plus text rows. The most elaborate overload also lays out multi-row headers from a
 * structure table and merges cells that hold repeated values.
 */
using System;
using System.Linq;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using System.IO;
using NPOI.HPSF;
using System.Data;
using NPOI.POIFS.Properties;
using NPOI.SS.Util;

namespace CitySupport
{
    /// <summary>
    /// Stateless helper class whose static methods each build, save and report one workbook
    /// independently.
    /// </summary>
    public class ExportOper
    {
        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="dt">传入表</param>
        /// <param name="TableName">表名</param>
        /// <param name="StatusCode"> 错误代码</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>成功返回文件路径，否则返回“”</returns>
        public static string Export2ExcelOld(DataTable dt, string TableName, out string StatusCode, out string ErrMsg)
        {
            // "0001" stays set if a failure happens after the directory step, so the outer catch
            // can tell a general failure from the "2004" directory failure.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                #region 判断下载保存目录是否存在
                string path = "";
                // A fresh GUID folder per call lets two exports with the same TableName exist side
                // by side without overwriting each other.
                string fileGuid = Guid.NewGuid().ToString();
                string filepath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + fileGuid;
                try
                {
                    // Two GetParent calls step up from the base directory. When BaseDirectory ends
                    // with a separator (for example root\bin\), the first call yields root\bin and
                    // the second yields root, so the file lands under root plus filepath.
                    path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + filepath;
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch (Exception ex)
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    // Rethrowing skips the rest of the export. The outer catch then sees
                    // StatusCode "2004" and keeps this message instead of overwriting it.
                    throw new Exception(ErrMsg, ex);
                }
                #endregion

                // TableName goes into the file name unchecked, so characters not allowed in file
                // names make FileStream fail, which the outer catch reports as "0001".
                string SaveFilename = path + @"\" + TableName + ".xls";
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "SampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "SampleSoft";
                si.LastAuthor = "SampleSoft";
                si.CreateDateTime = System.DateTime.Now;

                // HSSF produces the legacy binary .xls format, matching the extension chosen
                // above.
                HSSFWorkbook workbook = new HSSFWorkbook();
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                HSSFSheet sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                #region 生成表头
                // A null table still produces a file with an empty sheet and reports success.
                if (dt != null)
                {
                    HSSFCellStyle headStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                    HSSFFont font = workbook.CreateFont() as HSSFFont;
                    font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    headStyle.SetFont(font);
                    // Built-in format index 49 is used for both header and data styles.
                    headStyle.DataFormat = 49;//格式化单元格为文本格式
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Row 0 is fetched again on every column pass and created only the first
                        // time, so every header cell ends up in the same row.
                        HSSFRow headrow = sheet.GetRow(0) as HSSFRow;
                        if (headrow == null) headrow = sheet.CreateRow(0) as HSSFRow;
                        HSSFCell cell = headrow.GetCell(i) as HSSFCell;
                        if (cell == null) cell = headrow.CreateCell(i) as HSSFCell;
                        cell.SetCellValue(dt.Columns[i].ColumnName);
                        cell.CellStyle = headStyle;
                        // Width is measured in 1/256 of a character, so 6400 gives 25 characters.
                        sheet.SetColumnWidth(i, 6400);
                    }
                    HSSFCellStyle textStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                    textStyle.DataFormat = 49;
                    #region 生成内容
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            // Data row j goes to sheet row j + 1, directly under the header in row
                            // 0.
                            HSSFRow hssfrow = sheet.GetRow(j + 1) as HSSFRow;
                            if (hssfrow == null) hssfrow = sheet.CreateRow(j + 1) as HSSFRow;
                            HSSFCell hssfcell = hssfrow.GetCell(k) as HSSFCell;
                            if (hssfcell == null) hssfcell = hssfrow.CreateCell(k) as HSSFCell;
                            // Every value is written as the text produced by ToString, so date
                            // values follow the current culture's format and the comparisons below
                            // match only that exact form.
                            string rvalue = dt.Rows[j][k].ToString();
                            if (rvalue == "1900/1/1 0:00:00")
                            {
                                // This exact timestamp text is written as an empty cell instead.
                                hssfcell.SetCellValue("");
                            }
                            else
                            {
                                // 增加了去掉时间后再存储
                                if (rvalue.Contains(" 0:00:00") || rvalue.Contains(" 00:00:00"))
                                {
                                    // Removes the substring wherever it appears, not only at the
                                    // end, so a midnight date keeps only its date part.
                                    rvalue = rvalue.Replace(" 0:00:00", "").Replace(" 00:00:00", "");
                                }
                                hssfcell.SetCellValue(rvalue);
                            }
                            hssfcell.CellStyle = textStyle;
                        }
                    }
                    #endregion
                }
                #endregion
                // FileMode.Create overwrites any existing file at this path, and the using block
                // closes the stream even if Write throws.
                using (FileStream stream = new FileStream(SaveFilename, FileMode.Create))
                {
                    workbook.Write(stream);
                }
                StatusCode = "0000";
                ErrMsg = "";
                // The returned path is relative to the root folder and uses forward slashes, e.g.
                // \BufFile\...\guid\name.xls becomes /BufFile/.../guid/name.xls.
                string FileName = (filepath + @"\" + TableName + ".xls").Replace("\\", "/");
                return FileName;
            }
            catch (System.Exception ex)
            {
                // Only a generic failure gets the exception details appended. A "2004" failure
                // keeps its directory message.
                if (StatusCode == "0001")
                {
                    ErrMsg = "导出失败：" + ex.Message + ex.StackTrace;
                }
                return "";
            }
        }

        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="dt">传入表</param>
        /// <param name="TableName">表名</param>
        /// <param name="StatusCode"> 错误代码</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>成功返回文件路径，否则返回“”</returns>
        public static string Export2Excel(DataTable dt, string TableName, out string StatusCode, out string ErrMsg)
        {
            // Same flow as Export2ExcelOld, producing an .xlsx file through XSSF with identical
            // header, data and date-text handling.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                #region 判断下载保存目录是否存在
                string path = "";
                string fileGuid = Guid.NewGuid().ToString();
                string filepath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + fileGuid;
                try
                {
                    // Same two-level climb from the base directory as in Export2ExcelOld.
                    path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + filepath;
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch (Exception ex)
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg, ex);
                }
                #endregion

                // The .xlsx extension matches the XSSFWorkbook below, which writes the Office Open
                // XML format.
                string SaveFilename = path + @"\" + TableName + ".xlsx";
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "SampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "SampleSoft";
                si.LastAuthor = "SampleSoft";
                si.CreateDateTime = System.DateTime.Now;

                // XSSF cells, rows and styles are cast to their XSSF types below; the casts rely
                // on this workbook type.
                XSSFWorkbook workbook = new XSSFWorkbook();
                XSSFSheet sheet = workbook.CreateSheet("Sheet1") as XSSFSheet;
                #region 生成表头
                if (dt != null)
                {
                    XSSFCellStyle headStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                    XSSFFont font = workbook.CreateFont() as XSSFFont;
                    font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    headStyle.SetFont(font);
                    headStyle.DataFormat = 49;//格式化单元格为文本格式
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        // Row 0 is reused after the first column creates it, so every header cell
                        // lands in one row.
                        XSSFRow headrow = sheet.GetRow(0) as XSSFRow;
                        if (headrow == null) headrow = sheet.CreateRow(0) as XSSFRow;
                        XSSFCell cell = headrow.GetCell(i) as XSSFCell;
                        if (cell == null) cell = headrow.CreateCell(i) as XSSFCell;
                        cell.SetCellValue(dt.Columns[i].ColumnName);
                        cell.CellStyle = headStyle;
                        sheet.SetColumnWidth(i, 6400);
                    }
                    XSSFCellStyle textStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                    textStyle.DataFormat = 49;
                    #region 生成内容
                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            // Row j + 1 is created once and reused for the remaining columns of
                            // the same record.
                            XSSFRow hssfrow = sheet.GetRow(j + 1) as XSSFRow;
                            if (hssfrow == null) hssfrow = sheet.CreateRow(j + 1) as XSSFRow;
                            XSSFCell hssfcell = hssfrow.GetCell(k) as XSSFCell;
                            if (hssfcell == null) hssfcell = hssfrow.CreateCell(k) as XSSFCell;
                            string rvalue = dt.Rows[j][k].ToString();
                            // Same culture-dependent text match as in Export2ExcelOld, blanking
                            // that exact timestamp.
                            if (rvalue == "1900/1/1 0:00:00")
                            {
                                hssfcell.SetCellValue("");
                            }
                            else
                            {
                                // 增加了去掉时间后再存储
                                if (rvalue.Contains(" 0:00:00") || rvalue.Contains(" 00:00:00"))
                                {
                                    // Strips the midnight time portion wherever it occurs in the
                                    // text.
                                    rvalue = rvalue.Replace(" 0:00:00", "").Replace(" 00:00:00", "");
                                }
                                hssfcell.SetCellValue(rvalue);
                            }
                            hssfcell.CellStyle = textStyle;
                        }
                    }
                    #endregion
                }
                #endregion
                // Overwrites any file with the same name and closes the stream via using.
                using (FileStream stream = new FileStream(SaveFilename, FileMode.Create))
                {
                    workbook.Write(stream);
                }
                StatusCode = "0000";
                ErrMsg = "";
                // The relative path returned to the caller mirrors the saved location, with
                // slashes flipped.
                string FileName = (filepath + @"\" + TableName + ".xlsx").Replace("\\", "/");
                return FileName;
            }
            catch (System.Exception ex)
            {
                // Detailed exception text is added only when the directory step did not already
                // set "2004".
                if (StatusCode == "0001")
                {
                    ErrMsg = "导出失败：" + ex.Message + ex.StackTrace;
                }
                return "";
            }
        }

        /// <summary>
        /// 导出Excel文件
        /// </summary>
        /// <param name="dt">传入表</param>
        /// <param name="TableName">表名</param>
        /// <param name="FilePath">文件路径</param>
        /// <param name="StatusCode"> 错误代码</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>成功返回文件路径，否则返回“”</returns>
        public static string Export2Excel(DataTable dt, string TableName, string FilePath, out string StatusCode, out string ErrMsg)
        {
            // This overload takes a caller-chosen folder and adds a merged title row above the
            // header.
            StatusCode = "0001";
            ErrMsg = "";

            try
            {
                #region 判断下载保存目录是否存在
                string path = "";
                // Empty or whitespace FilePath falls back to the default export folder. Because
                // FilePath is appended directly to the root path, a caller's value needs its own
                // leading backslash.
                if (string.IsNullOrWhiteSpace(FilePath))
                {
                    FilePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel";
                }
                try
                {
                    path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + FilePath;
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }
                #endregion
                string fileGuid = Guid.NewGuid().ToString();
                // Files are named by GUID rather than TableName, all in the same folder, so
                // repeated exports never collide.
                string SaveFilename = path + @"\" + fileGuid + ".xls";

                HSSFWorkbook workbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "SampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "SampleSoft";
                si.LastAuthor = "SampleSoft";
                si.CreateDateTime = System.DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                HSSFSheet sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                #region 生成表头
                if (dt != null)
                {
                    // Row layout: the title in row 0, column names in row 1, records from row 2.
                    int ColumnCount = dt.Columns.Count;
                    #region 生成列名
                    // The title cell sits in column 0 and is merged across all columns so it spans
                    // the table width.
                    HSSFCell cellTitle = sheet.CreateRow(0).CreateCell(0) as HSSFCell;
                    cellTitle.SetCellValue(TableName);
                    HSSFCellStyle styleTitle = workbook.CreateCellStyle() as HSSFCellStyle;
                    styleTitle.Alignment = HorizontalAlignment.Center;
                    HSSFFont fontTitle = workbook.CreateFont() as HSSFFont;
                    // FontHeight is in 1/20 of a point, so 18 * 18 = 324 gives 16.2 pt.
                    fontTitle.FontHeight = 18 * 18;
                    fontTitle.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    styleTitle.SetFont(fontTitle);
                    cellTitle.CellStyle = styleTitle;
                    // The merge covers row 0 from column 0 to the last column index.
                    sheet.AddMergedRegion(new Region(0, 0, 0, ColumnCount - 1));
                    for (int i = 0; i < ColumnCount; i++)
                    {
                        if (sheet.GetRow(1) == null)
                        {
                            sheet.CreateRow(1);
                        }
                        // Each header cell gets its own newly created bold style and font.
                        sheet.GetRow(1).CreateCell(i).SetCellValue(dt.Columns[i].ColumnName);
                        HSSFCellStyle style = workbook.CreateCellStyle() as HSSFCellStyle;
                        HSSFFont font = workbook.CreateFont() as HSSFFont;
                        font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        style.SetFont(font);
                        sheet.GetRow(1).GetCell(i).CellStyle = style;
                        sheet.SetColumnWidth(i, 6400);
                    }
                    #endregion
                    for (int rowindex = 0; rowindex < dt.Rows.Count; rowindex++)
                    {
                        // cIndex offsets records by two rows to sit below the title and header
                        // rows.
                        int cIndex = rowindex + 2;
                        for (int colindex = 0; colindex < dt.Columns.Count; colindex++)
                        {
                            if (sheet.GetRow(cIndex) == null)
                            {
                                sheet.CreateRow(cIndex);
                            }
                            // Values are written as plain ToString text with no style and no date
                            // handling, unlike the other overloads.
                            sheet.GetRow(cIndex).CreateCell(colindex).SetCellValue(dt.Rows[rowindex][colindex].ToString());
                        }
                    }
                }
                #endregion
                // FileMode.Create overwrites a file of the same name. The stream is closed only
                // after Write returns.
                FileStream fs = new FileStream(SaveFilename, FileMode.Create);
                workbook.Write(fs);
                fs.Close();

                StatusCode = "0000";
                ErrMsg = "";
                // The returned path combines the relative folder and GUID file name with forward
                // slashes.
                string FileName = (FilePath + @"\" + fileGuid + ".xls").Replace("\\", "/");
                return FileName;
            }
            catch
            {
                // With no exception variable, the error text here carries no details beyond the
                // generic message.
                if (StatusCode == "0001")
                {
                    ErrMsg = "导出失败";
                }
                return "";
            }
        }

        /// <summary>
        /// 导出复杂类型Excel文件
        /// </summary>
        /// <param name="tableData">数据表</param>
        /// <param name="tableStruct">结构表</param>
        /// <param name="tableName">表名</param>
        /// <param name="mergeField">合并单元格的字段名</param>
        /// <param name="mergeColumn">是否在表头按列合并</param>
        /// <param name="fileName">文件名(不包括后缀)</param>
        /// <param name="StatusCode">返回状态码</param>
        /// <param name="ErrMsg">返回错误信息</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>成功返回文件路径，否则返回“”</returns>
        public static string Export2Excel(DataTable tableData, DataTable tableStruct, string tableName, string mergeField, bool mergeColumn, string filePath, string fileName, out string statusCode, out string errMsg)
        {
            // The structure table drives the layout: its row 0 holds column widths in characters,
            // and its rows 1 onward become header rows placed at the same sheet row index, under
            // the title in sheet row 0.
            statusCode = "0001";
            errMsg = "";

            try
            {
                #region 判断下载保存目录是否存在
                string path = "";
                // Defaults: the standard export folder and the file name "新建Excel" when either
                // argument is blank.
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    filePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel";
                }
                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = "新建Excel";
                }

                string fileGuid = Guid.NewGuid().ToString();
                string savefilename = "";
                try
                {
                    path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + filePath;
                    // Each export gets its own GUID subfolder, so fileName can repeat across calls
                    // without overwriting.
                    if (!Directory.Exists(path + "\\" + fileGuid))
                    {
                        Directory.CreateDirectory(path + "\\" + fileGuid);
                    }
                    savefilename = path + "\\" + fileGuid + "\\" + fileName + ".xls";
                }
                catch
                {
                    statusCode = "2004";
                    errMsg = "获取或创建下载目录失败";
                    throw new Exception(errMsg);
                }
                #endregion


                #region 导出数据处理
                HSSFWorkbook workbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "SampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "SampleSoft";
                si.LastAuthor = "SampleSoft";
                si.CreateDateTime = System.DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                HSSFSheet sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                #region 导出Excel数据与样式处理
                // If either table is null, the sheet stays empty but the file is still written and
                // "0000" returned.
                if ((tableData != null) && (tableStruct != null))
                {
                    // The title merge width comes from the data table's column count, not the
                    // structure table's.
                    int ColumnCount = tableData.Columns.Count;
                    #region 导出Excel数据合并到列处理
                    HSSFCell cellTitle = sheet.CreateRow(0).CreateCell(0) as HSSFCell;
                    cellTitle.SetCellValue(tableName);
                    HSSFCellStyle styleTitle = workbook.CreateCellStyle() as HSSFCellStyle;
                    styleTitle.Alignment = HorizontalAlignment.Center;
                    styleTitle.VerticalAlignment = VerticalAlignment.Center;
                    HSSFFont fontTitle = workbook.CreateFont() as HSSFFont;
                    fontTitle.FontHeight = 18 * 18;
                    fontTitle.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    styleTitle.SetFont(fontTitle);
                    cellTitle.CellStyle = styleTitle;
                    sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, ColumnCount - 1));
                    // mergeColumn chooses between header rows with merged repeated labels and
                    // header rows written cell by cell without merges.
                    if (mergeColumn)
                    {
                        #region 导出Excel数据合并到列
                        string oldcellvalue = "";
                        int starty = 0;
                        string cellvalue = "";
                        //表头生成
                        if (tableStruct.Rows.Count > 1)
                        {
                            // Header pass: each structure row from 1 is written to the same sheet
                            // row, and runs of equal adjacent labels are merged horizontally
                            // within that row.
                            for (int rowindex = 1; rowindex < tableStruct.Rows.Count; rowindex++)
                            {
                                // The run starts at column 0 with that column's raw value as the
                                // label being tracked.
                                oldcellvalue = tableStruct.Rows[rowindex][0].ToString();
                                starty = 0;
                                int colindex = 0;
                                for (colindex = 0; colindex < tableStruct.Columns.Count; colindex++)
                                {
                                    cellvalue = tableStruct.Rows[rowindex][colindex].ToString();
                                    if (cellvalue == "")
                                    {
                                        // Blank structure cells display the column's own name, but
                                        // the run comparison below still uses the raw blank value.
                                        cellvalue = tableStruct.Columns[colindex].ColumnName;
                                    }
                                    if (sheet.GetRow(rowindex) == null)
                                    {
                                        sheet.CreateRow(rowindex);
                                    }
                                    HSSFCell hssfcell = sheet.GetRow(rowindex).CreateCell(colindex) as HSSFCell;
                                    hssfcell.SetCellValue(cellvalue);
                                    HSSFCellStyle cellstyle = workbook.CreateCellStyle() as HSSFCellStyle;
                                    cellstyle.Alignment = HorizontalAlignment.Center;
                                    cellstyle.VerticalAlignment = VerticalAlignment.Center;
                                    HSSFFont cellfont = workbook.CreateFont() as HSSFFont;
                                    cellfont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                                    cellstyle.SetFont(cellfont);
                                    sheet.GetRow(rowindex).GetCell(colindex).CellStyle = cellstyle;
                                    // Widths are set once, while writing the first header row,
                                    // from structure row 0.
                                    if (rowindex == 1)
                                    {
                                        if ((tableStruct.Rows.Count > 0) && (!string.IsNullOrWhiteSpace(tableStruct.Rows[0][colindex].ToString())))
                                        {
                                            int celllength = 25;
                                            try
                                            {
                                                // A width value that is not a number falls back to
                                                // 25 characters; width units are 1/256 of a
                                                // character, so 25 * 256 matches the 6400 default.
                                                celllength = Convert.ToInt32(tableStruct.Rows[0][colindex]);
                                            }
                                            catch
                                            {
                                                celllength = 25;
                                            }
                                            sheet.SetColumnWidth(colindex, celllength * 256);
                                        }
                                        else
                                        {
                                            sheet.SetColumnWidth(colindex, 6400);
                                        }

                                    }
                                    // A changed label, or any blank, closes the current run.
                                    // Blanks therefore never join a run. Example: labels A, A, B —
                                    // at column 2 the run 0..1 is merged and a new run starts at
                                    // 2.
                                    if ((tableStruct.Rows[rowindex][colindex].ToString() != oldcellvalue) || (tableStruct.Rows[rowindex][colindex].ToString() == ""))
                                    {
                                        // colindex - starty > 1 means the run spans at least two
                                        // cells; a single cell is left unmerged.
                                        if (colindex - starty > 1)
                                        {
                                            sheet.AddMergedRegion(new CellRangeAddress(rowindex, rowindex, starty, colindex - 1));
                                        }
                                        starty = colindex;
                                        oldcellvalue = tableStruct.Rows[rowindex][colindex].ToString();
                                    }
                                }
                                // After the loop colindex equals the column count, so this closes
                                // the run that reached the last column.
                                if (colindex - starty > 1)
                                {
                                    sheet.AddMergedRegion(new CellRangeAddress(rowindex, rowindex, starty, colindex - 1));
                                }
                            }
                            // Second pass: within each column, vertically merges consecutive
                            // header rows whose displayed label is equal, starting at sheet row 1.
                            for (int colindex = 0; colindex < tableStruct.Columns.Count; colindex++)
                            {
                                string oldValue = tableStruct.Rows[1][colindex].ToString();
                                // Whitespace-only labels are replaced by the column name here, so
                                // they match a cell that actually shows the column name.
                                if (string.IsNullOrWhiteSpace(oldValue))
                                {
                                    oldValue = tableStruct.Columns[colindex].ColumnName;
                                }
                                int startRow = 1;
                                string rowCellValue = "";
                                int rowindex = 2;
                                for (rowindex = 2; rowindex < tableStruct.Rows.Count; rowindex++)
                                {
                                    rowCellValue = tableStruct.Rows[rowindex][colindex].ToString();
                                    if (string.IsNullOrWhiteSpace(rowCellValue))
                                    {
                                        rowCellValue = tableStruct.Columns[colindex].ColumnName;
                                    }
                                    if (rowCellValue != oldValue)
                                    {
                                        // Merges only when the run covers two or more rows.
                                        // Example: rows 1 and 2 equal and row 3 different gives a
                                        // merge of rows 1..2.
                                        if (rowindex != startRow + 1)
                                        {
                                            sheet.AddMergedRegion(new CellRangeAddress(startRow, rowindex - 1, colindex, colindex));
                                        }

                                        startRow = rowindex;
                                        oldValue = rowCellValue;
                                    }
                                }

                                // After the loop rowindex equals the structure row count, closing
                                // a run that reached the last header row.
                                if (rowindex > startRow + 1)
                                {
                                    sheet.AddMergedRegion(new CellRangeAddress(startRow, rowindex - 1, colindex, colindex));
                                }
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region 导出Excel数据合并到行
                        //表头生成
                        if (tableStruct.Rows.Count > 1)
                        {
                            // Without merging, every structure row from 1 is written as a bold,
                            // centred header row.
                            string cellvalue = "";
                            for (int rowindex = 1; rowindex < tableStruct.Rows.Count; rowindex++)
                            {
                                for (int colindex = 0; colindex < tableStruct.Columns.Count; colindex++)
                                {
                                    cellvalue = tableStruct.Rows[rowindex][colindex].ToString();
                                    if (cellvalue == "")
                                    {
                                        // Blank structure cells fall back to the column name, as
                                        // in the merged layout.
                                        cellvalue = tableStruct.Columns[colindex].ColumnName;
                                    }
                                    if (sheet.GetRow(rowindex) == null)
                                    {
                                        sheet.CreateRow(rowindex);
                                    }
                                    ICell cell = sheet.GetRow(rowindex).CreateCell(colindex);
                                    cell.SetCellValue(cellvalue);
                                    HSSFCellStyle cellstyle = workbook.CreateCellStyle() as HSSFCellStyle;
                                    cellstyle.Alignment = HorizontalAlignment.Center;
                                    cellstyle.VerticalAlignment = VerticalAlignment.Center;
                                    HSSFFont cellfont = workbook.CreateFont() as HSSFFont;
                                    cellfont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                                    cellstyle.SetFont(cellfont);
                                    sheet.GetRow(rowindex).GetCell(colindex).CellStyle = cellstyle;
                                    if (rowindex == 1)
                                    {
                                        if ((tableStruct.Rows.Count > 0) && (!string.IsNullOrWhiteSpace(tableStruct.Rows[0][colindex].ToString())))
                                        {
                                            int celllength = 25;
                                            try
                                            {
                                                // Same width rule as the merged layout: a number
                                                // from structure row 0, or 25 characters when
                                                // parsing fails.
                                                celllength = Convert.ToInt32(tableStruct.Rows[0][colindex]);
                                            }
                                            catch
                                            {
                                                celllength = 25;
                                            }
                                            sheet.SetColumnWidth(colindex, celllength * 256);

                                        }
                                        else
                                        {
                                            sheet.SetColumnWidth(colindex, 6400);
                                        }
                                    }
                                }
                            }
                        }

                        #endregion
                    }
                    #endregion
                    #region 导出Excel数据内容与样式处理
                    //数据生成
                    HSSFCellStyle stylecontent = workbook.CreateCellStyle() as HSSFCellStyle;
                    // A single centred style object is shared by all data cells, unlike the header
                    // cells, which each create their own.
                    stylecontent.Alignment = HorizontalAlignment.Center;
                    for (int rowindex = 0; rowindex < tableData.Rows.Count; rowindex++)
                    {
                        // Data starts right after the header rows. Example: 3 structure rows put
                        // the title in row 0, headers in rows 1–2 and the first record in row 3.
                        int cIndex = rowindex + tableStruct.Rows.Count;
                        for (int colindex = 0; colindex < tableData.Columns.Count; colindex++)
                        {
                            if (sheet.GetRow(cIndex) == null)
                            {
                                sheet.CreateRow(cIndex);
                            }
                            sheet.GetRow(cIndex).CreateCell(colindex).SetCellValue(tableData.Rows[rowindex][colindex].ToString());
                            sheet.GetRow(cIndex).GetCell(colindex).CellStyle = stylecontent;
                        }
                    }
                    #endregion
                    #region 合并表格
                    // mergeField is a comma-separated list of data column names. Names are not
                    // trimmed, so each must match a column name exactly, including spaces.
                    if (!string.IsNullOrWhiteSpace(mergeField) && tableData.Rows.Count > 0)
                    {
                        string oldValue = "";
                        int startRowIndex = -1;
                        string cellvalue = "";
                        int mergeCellCount = 0;
                        // rowCount shifts data-row indexes to sheet rows, matching the cIndex
                        // offset used when the data was written.
                        int rowCount = tableStruct.Rows.Count;
                        string[] mergeCellArr = mergeField.Split(',');
                        for (int cellindex = 0; cellindex < mergeCellArr.Length; cellindex++)
                        {
                            // Reading row 0 requires at least one data row, which the check
                            // above guarantees.
                            oldValue = tableData.Rows[0][mergeCellArr[cellindex]].ToString();
                            startRowIndex = 0;
                            // The column's position in the table gives the sheet column to merge
                            // in.
                            mergeCellCount = tableData.Columns.IndexOf(mergeCellArr[cellindex]);

                            int rowindex = 1;
                            for (rowindex = 1; rowindex < tableData.Rows.Count; rowindex++)
                            {
                                cellvalue = tableData.Rows[rowindex][mergeCellArr[cellindex]].ToString();
                                if (cellvalue != oldValue)
                                {
                                    // Runs of two or more equal values are merged vertically.
                                    // Example: values X, X, Y with rowCount 3 merge sheet rows
                                    // 3..4 when Y is reached.
                                    if (rowindex != startRowIndex + 1)
                                    {
                                        sheet.AddMergedRegion(new CellRangeAddress(startRowIndex + rowCount, rowindex - 1 + rowCount, mergeCellCount, mergeCellCount));
                                    }
                                    startRowIndex = rowindex;
                                    oldValue = cellvalue;
                                }
                            }
                            // Closes a run of equal values that reaches the final data row.
                            if (rowindex > startRowIndex + 1)
                            {
                                sheet.AddMergedRegion(new CellRangeAddress(startRowIndex + rowCount, rowindex - 1 + rowCount, mergeCellCount, mergeCellCount));
                            }
                        }
                    }
                    #endregion

                }
                #endregion
                // The file goes into the GUID subfolder created above, overwriting any file of the
                // same name.
                FileStream fsNew = new FileStream(savefilename, FileMode.Create);
                workbook.Write(fsNew);
                fsNew.Close();

                statusCode = "0000";
                errMsg = "";
                // The returned relative path includes the GUID subfolder and uses forward slashes.
                string FileName = (filePath + "\\" + fileGuid + "\\" + fileName + ".xls").Replace("\\", "/");
                #endregion
                return FileName;
            }
            catch
            {
                // Keeps the directory error message when the directory step failed; otherwise
                // reports a generic failure.
                if (statusCode == "0001")
                {
                    errMsg = "导出失败";
                }
                return "";
            }
        }
    }
}
