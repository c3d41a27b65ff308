/*
 * Builds Excel workbooks from tabular data with NPOI, writes each one to a folder that is created
 * on demand, and returns a path or name that locates the written file. The overloads differ in
 * layout. Two write a plain header row followed by data rows. One adds a merged title row. One
 * lays out multi-row headers from a structure table and merges equal neighbouring cells. One fills
 * rows from a string list, optionally on top of a template workbook. EnsureUnder is the shared
 * guard that rejects output paths resolving outside their base folder. The DataTable overloads
 * report their outcome through the StatusCode and ErrMsg out parameters rather than by throwing.
 */
using CityServer.Lawer;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace CityServer.ExportExcel
{
    /// <summary>
    /// Only static members and no fields, so calls share no state; the only thing they have in
    /// common is the export folder tree under AppHome.CityTemp and AppConfigXml.SolutionName.
    /// </summary>
    public class ExportOper
    {

        /// <summary>
        /// 导出表数据到Excel
        /// </summary>
        /// <param name="dt">需要导到Excel的表数据</param>
        /// <param name="TableName">Excel工作表表名</param>
        /// <param name="StatusCode">返回状态</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns></returns>
        public static string Export2Excel(DataTable dt, string TableName, out string StatusCode, out string ErrMsg)
        {
            // "0001" means not finished yet. If an exception escapes while the code is still
            // "0001", the catch fills in a generic message. If the directory step has already set
            // "2004", the catch leaves that code and its message alone.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string OutFilepath = "";

                // A new GUID subfolder per call keeps two exports with the same TableName from
                // overwriting each other, and the GUID is also part of the returned path.
                string temp = System.Guid.NewGuid().ToString();


                // For example, with SolutionName S the folder is CityTemp\S\ExcelExport\<guid>.
                string aimpath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport" + @"\" + temp;

                try
                {
                    OutFilepath = aimpath;
                    if (!Directory.Exists(OutFilepath)) Directory.CreateDirectory(OutFilepath);
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                // TableName becomes the file name. EnsureUnder throws if it climbs out of the GUID
                // folder, for example "..\x". The outer catch turns that into an empty result with
                // the generic message.
                string OutFile = OutFilepath + "\\" + TableName + ".xlsx";
                EnsureUnder(OutFilepath, OutFile);

                // XSSFWorkbook produces the .xlsx (OOXML) format, matching the extension used
                // above.
                XSSFWorkbook book = new XSSFWorkbook();//XSSFWorkbook与HSSFWorkbook


                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";//填加xls文件作者信息 
                si.LastAuthor = "ExampleSoft";//填加xls文件最后保存者信息 
                si.CreateDateTime = DateTime.Now;//填加xls文件创建时间 

                XSSFSheet sheet = book.CreateSheet("Sheet1") as XSSFSheet;

                // A null dt still produces a file with an empty Sheet1, and the path is returned
                // as a success.
                if (dt != null)
                {

                    //生产表头

                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Row 0 is created when the first column is handled; every later column
                        // reuses it.
                        if (sheet.GetRow(0) == null)//这一行代码如果没有会异常
                            sheet.CreateRow(0);
                        sheet.GetRow(0).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);//首行的Cell

                        //字体加粗
                        var titleStyle = book.CreateCellStyle() as XSSFCellStyle;
                        var titleFont = book.CreateFont() as XSSFFont;
                        titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        titleStyle.SetFont(titleFont);

                        //单元格的样式只能给一个单元格赋值，不能给一行、一列赋值。否则单元格数据无法显示。
                        sheet.GetRow(0).GetCell(j).CellStyle = titleStyle;

                        // Width is in 1/256 of a character, so 6400 = 25 × 256 gives every column
                        // a width of 25 characters.
                        sheet.SetColumnWidth(j, 6400);
                    }




                    //遍历数据写入其他格子
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Data row i goes to sheet row i + 1 because row 0 holds the column names.
                        int rowIndex = i + 1;//从下一行开始写数据
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            // NPOI's CreateRow on an index that already exists would replace that
                            // row and drop the cells already written to it. The null check creates
                            // the row once, on the first column.
                            if (sheet.GetRow(rowIndex) == null)//隔行扫描，所以行不能重复使用，列可以重复使用
                                sheet.CreateRow(rowIndex);
                            // Every value is written as text via ToString, so DBNull becomes an
                            // empty cell and numbers or dates lose their type.
                            sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());
                        }

                    }
                }
                // FileMode.Create overwrites any file with the same name in the folder.
                FileStream sw = new FileStream(OutFile, FileMode.Create);
                book.Write(sw);
                sw.Close();
                StatusCode = "0000";
                ErrMsg = "";
                // Returns a path relative to the SolutionName folder with forward slashes, e.g.
                // "ExcelExport/<guid>/Orders.xlsx" for TableName Orders.
                return "ExcelExport/" + temp + "/" + TableName + ".xlsx"; ;
            }
            catch (Exception)
            {
                // Only unexpected failures get the generic message; the directory failure keeps
                // its own code and text.
                if (StatusCode == "0001") ErrMsg = "导出失败";
                return "";
            }


        }


        /// <summary>
        /// 导出表数据到Excel
        /// </summary>
        /// <param name="dt">需要导到Excel的表数据</param>
        /// <param name="TableName">Excel工作表表名</param>
        /// <param name="FilePath">Excel保存目录</param>
        /// <param name="StatusCode">返回状态</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns></returns>
        public static string Export2Excel(DataTable dt, string TableName, string FilePath, out string StatusCode, out string ErrMsg)
        {
            // Same status protocol as the overload above: "0001" while running, "0000" on success,
            // "2004" when the folder cannot be created.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string OutFilepath = "";

                // The default starts with a separator because it is appended directly to the base
                // folder below; a caller-supplied FilePath needs the same leading separator.
                if (string.IsNullOrWhiteSpace(FilePath)) FilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel";

                try
                {
                    // The base is two GetParent steps above BaseDirectory. With BaseDirectory
                    // C:\site\bin\ the first step yields C:\site\bin and the second yields
                    // C:\site, giving C:\site\BufFile\OutFiles\DownLoadFiles\ExportExcel.
                    OutFilepath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName)
                       .FullName + FilePath;
                    if (!Directory.Exists(OutFilepath)) Directory.CreateDirectory(OutFilepath);
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }
                // Here the GUID is the file name itself, and TableName is used only as the title
                // text inside the sheet.
                string temp = System.Guid.NewGuid().ToString();

                string OutFile = OutFilepath + "\\" + temp + ".xls";
                HSSFWorkbook book = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";//填加xls文件作者信息 
                si.LastAuthor = "ExampleSoft";//填加xls文件最后保存者信息 
                si.CreateDateTime = DateTime.Now;//填加xls文件创建时间 

                // Attaches the author, company and creation time to the .xls document properties.
                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                HSSFSheet sheet = book.CreateSheet("Sheet1") as HSSFSheet;

                // With a null dt the sheet stays empty, but the file is still written and its path
                // returned.
                if (dt != null)
                {
                    int ColCount = dt.Columns.Count;

                    //生产表名行
                    HSSFRow temprow = sheet.CreateRow(0) as HSSFRow;
                    // Row 0 carries the table name in cell 0. It is later merged across all
                    // ColCount columns so it spans the table.
                    HSSFCell tempcell = temprow.CreateCell(0) as HSSFCell;
                    tempcell.SetCellValue(TableName);
                    //设置样式
                    HSSFCellStyle titleStyle = book.CreateCellStyle() as HSSFCellStyle;//新建样式对象
                    titleStyle.Alignment = HorizontalAlignment.Center;//样式具体指向到的对象及样式设置
                    HSSFFont font = book.CreateFont() as HSSFFont;
                    // FontHeight is in twentieths of a point, so 324 is 16.2 pt.
                    font.FontHeight = 324;//字体大小
                    font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    titleStyle.SetFont(font);//设置样式到Cell上
                    tempcell.CellStyle = titleStyle;

                    //合并单元格
                    sheet.AddMergedRegion(new NPOI.SS.Util.Region(0, 0, 0, ColCount - 1));

                    //生产表头

                    for (int j = 0; j < ColCount; j++)
                    {
                        // Column names go in row 1 because row 0 is the title.
                        if (sheet.GetRow(1) == null)//这一行代码如果没有会异常
                            sheet.CreateRow(1);
                        sheet.GetRow(1).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);//首行的Cell

                        //字体加粗
                        var titleStyle1 = book.CreateCellStyle() as HSSFCellStyle;
                        var titleFont = book.CreateFont() as HSSFFont;
                        titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        titleStyle1.SetFont(titleFont);

                        //单元格的样式只能给一个单元格赋值，不能给一行、一列赋值。否则单元格数据无法显示。
                        sheet.GetRow(1).GetCell(j).CellStyle = titleStyle1;

                        sheet.SetColumnWidth(j, 6400);
                    }

                    //遍历数据写入其他格子
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Data row i lands on sheet row i + 2, below the title and header rows.
                        int rowIndex = i + 2;//从下一行开始写数据
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)//隔行扫描，所以行不能重复使用，列可以重复使用
                                sheet.CreateRow(rowIndex);
                            sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());

                        }

                    }
                }
                FileStream sw = new FileStream(OutFile, FileMode.Create);
                book.Write(sw);
                sw.Close();
                StatusCode = "0000";
                ErrMsg = "";

                // The URL is built from FilePath, not the full disk path. With the default folder
                // it becomes "/BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>.xls" once
                // backslashes are replaced.
                string TmpUrl = FilePath + "\\" + temp + ".xls";

                string NewTmpUrl = TmpUrl.Replace("\\", "/");

                return NewTmpUrl;
            }
            catch
            {
                if (StatusCode == "0001") ErrMsg = "导出失败";
                return "";
            }

        }

        /// <summary>
        /// 导出表数据到Excel
        /// </summary>
        /// <param name="tableData">需要导到Excel的表数据</param>
        /// <param name="tableStruct">对Excel的赋值（含表头）及格式规范</param>
        /// <param name="mergeField">按该字段合并单元格使用，为空则不进行合并操作</param>
        /// <param name="mergeColumn">进行表头多行合并是5数值的一行（不含表名的）的列合并操作</param>
        /// <param name="filePath">Excel保存路径(为空则存储到临时空间)</param>
        /// <param name="fileName">Excel保存文件名，不含后缀名（为空则默认为“新建Excel.xls”）
        /// 如果存储到临时空间则会自动添加GUID做为文件名</param>
        /// <param name="StatusCode">返回状态</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns>返回值为Excel保存文件名，含后缀名；如果存储到临时空间则含GUID名；形如：bbfbb3a4-bcbf-4533-9dde-0b7177fb37cc_新建Excel.xls</returns>
        public static string Export2Excel(DataTable tableData, DataTable tableStruct, string tableName, string mergeField, bool mergeColumn, string filePath, string fileName, out string statusCode, out string errMsg)
        {
            // Same status protocol as the other DataTable overloads.
            statusCode = "0001";
            errMsg = "";
            try
            {
                string outFilepath = "";


                // The GUID names the temp folder when no filePath is given and always prefixes the
                // returned name.
                string temp = System.Guid.NewGuid().ToString();

                // Without filePath the file goes into a fresh
                // CityTemp\SolutionName\ExcelExport\<guid> folder; otherwise the caller's folder
                // is used as given.
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    //如果未指定保存路径则存储到临时空间
                    outFilepath = filePath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport" + @"\" + temp;
                }
                else
                {
                    outFilepath = filePath;
                }

                if (string.IsNullOrWhiteSpace(fileName))
                {
                    fileName = "新建Excel";
                }


                string OutFile = "";
                try
                {
                    if (!Directory.Exists(outFilepath)) Directory.CreateDirectory(outFilepath);

                    // The file is always fileName.xls inside outFilepath, e.g. "新建Excel.xls" when
                    // no name was passed.
                    OutFile = outFilepath + "\\" + fileName + ".xls";
                }
                catch
                {
                    statusCode = "2004";
                    errMsg = "获取或创建下载目录失败";
                    throw new Exception(errMsg);
                }
                // Rejects a fileName that resolves outside outFilepath. The resulting
                // ArgumentException ends in the generic error and an empty result.
                EnsureUnder(outFilepath, OutFile);


                HSSFWorkbook book = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";//填加xls文件作者信息 
                si.LastAuthor = "ExampleSoft";//填加xls文件最后保存者信息 
                si.CreateDateTime = DateTime.Now;//填加xls文件创建时间 

                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                HSSFSheet sheet = book.CreateSheet("Sheet1") as HSSFSheet;

                // The tableStruct layout works like this: row 0 holds optional column widths in
                // characters, and rows 1 onwards are header rows written to the same sheet row
                // index. Sheet row 0 is the title, so structure row 0 itself is never written. If
                // either table is null the sheet stays empty, but the file is still written.
                if (tableData != null && tableStruct != null)
                {
                    // The title merge width comes from tableData's column count, while the header
                    // loops use tableStruct's column count.
                    int ColCount = tableData.Columns.Count;

                    //生产表名行
                    HSSFRow temprow = sheet.CreateRow(0) as HSSFRow;
                    HSSFCell tempcell = temprow.CreateCell(0) as HSSFCell;
                    tempcell.SetCellValue(tableName);
                    //设置表名样式
                    HSSFCellStyle titleStyle = book.CreateCellStyle() as HSSFCellStyle;//新建样式对象
                    titleStyle.Alignment = HorizontalAlignment.Center;//样式具体指向到的对象及样式设置
                    titleStyle.VerticalAlignment = VerticalAlignment.Center;
                    HSSFFont font = book.CreateFont() as HSSFFont;
                    font.FontHeight = 324;//字体大小
                    font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    titleStyle.SetFont(font);//设置样式到Cell上
                    tempcell.CellStyle = titleStyle;

                    //合并单元格
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, ColCount - 1));

                    //生成表头

                    if (mergeColumn)
                    {
                        // Run-tracking state shared by the horizontal pass and the vertical pass
                        // below: the value of the current run and the index where it began.
                        string tempColVal = "";
                        int fristRowIndex = 0;
                        string Val = "";
                        //进行表头列合并
                        if (tableStruct.Rows.Count > 1)
                        {
                            // Horizontal pass: for each header row j it writes the cells and
                            // merges runs of equal adjacent values within that row.
                            for (int j = 1; j < tableStruct.Rows.Count; j++)
                            {
                                //行合并
                                tempColVal = tableStruct.Rows[j][0].ToString();
                                fristRowIndex = 0;
                                int i = 0;
                                for (i = 0; i < tableStruct.Columns.Count; i++)
                                {
                                    Val = tableStruct.Rows[j][i].ToString();
                                    // A blank header cell displays its column name. The run
                                    // comparison below still uses the raw value, though.
                                    if (Val == "") Val = tableStruct.Columns[i].ColumnName;
                                    if (sheet.GetRow(j) == null)//这一行代码如果没有会异常
                                        sheet.CreateRow(j);
                                    HSSFCell cell = sheet.GetRow(j).CreateCell(i) as HSSFCell;
                                    cell.SetCellValue(Val);//首行的Cell

                                    //字体加粗
                                    var titleStyle1 = book.CreateCellStyle() as HSSFCellStyle;
                                    titleStyle1.Alignment = HorizontalAlignment.Center;//样式具体指向到的对象及样式设置
                                    titleStyle1.VerticalAlignment = VerticalAlignment.Center;
                                    var titleFont = book.CreateFont() as HSSFFont;
                                    titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                                    titleStyle1.SetFont(titleFont);

                                    //单元格的样式只能给一个单元格赋值，不能给一行、一列赋值。否则单元格数据无法显示。
                                    sheet.GetRow(j).GetCell(i).CellStyle = titleStyle1;

                                    //字段长度对应单元格宽度的设置
                                    if (j == 1)
                                    {
                                        // Widths are set only while handling the first header row.
                                        // Row 0 value "12" gives 12 × 256 = 3072. A non-numeric
                                        // value falls back to 25 (6400), and a blank value gives
                                        // 6400 directly.
                                        if (tableStruct.Rows.Count > 0 && !string.IsNullOrWhiteSpace(tableStruct.Rows[0][i].ToString()))
                                        {
                                            int InitWeight = 25;
                                            try
                                            {
                                                InitWeight = Convert.ToInt32(tableStruct.Rows[0][i]);
                                            }
                                            catch
                                            {
                                                InitWeight = 25;
                                            }

                                            sheet.SetColumnWidth(i, InitWeight * 256);
                                        }
                                        else
                                        {
                                            sheet.SetColumnWidth(i, 6400);
                                        }
                                    }


                                    // A run ends when the value changes, and a blank always ends
                                    // it, so blank cells are never merged sideways. Example: row
                                    // values A, A, B. At i = 2 the value B differs from A, so the
                                    // run from 0 to 1 is closed.
                                    if (tableStruct.Rows[j][i].ToString() != tempColVal || tableStruct.Rows[j][i].ToString() == "")
                                    {
                                        // i - fristRowIndex > 1 means the run covers at least two
                                        // cells. In the example, 2 - 0 = 2, so columns 0 to 1 are
                                        // merged.
                                        if (i - fristRowIndex > 1) sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(j, j, fristRowIndex, i - 1));//只有当水平合并单元格数量大于1时才有意义；
                                        fristRowIndex = i;
                                        tempColVal = tableStruct.Rows[j][i].ToString();
                                    }
                                }
                                // After the loop i equals Columns.Count, which closes the last
                                // run. For A, B, B this merges columns 1 to 2 because 3 - 1 = 2.
                                if (i - fristRowIndex > 1) sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(j, j, fristRowIndex, i - 1));

                            }

                            //列合并

                            for (int j = 0; j < tableStruct.Columns.Count; j++)
                            {
                                // Vertical pass: each column starts its run at header row 1. Here
                                // blanks are replaced by the column name before comparing, so a
                                // column that is blank in both rows 1 and 2 shows its name once,
                                // merged over both rows.
                                tempColVal = tableStruct.Rows[1][j].ToString();
                                if (string.IsNullOrWhiteSpace(tempColVal)) tempColVal = tableStruct.Columns[j].ColumnName;
                                fristRowIndex = 1;

                                string Val1 = "";
                                int i = 2;

                                // With only two structure rows this loop does not run and the tail
                                // check 2 > 2 fails, so no vertical merge happens.
                                for (i = 2; i < tableStruct.Rows.Count; i++)
                                {
                                    Val1 = tableStruct.Rows[i][j].ToString();
                                    if (string.IsNullOrWhiteSpace(Val1)) Val1 = tableStruct.Columns[j].ColumnName;

                                    if (Val1 != tempColVal)
                                    {
                                        // Example: values X, X, Y in rows 1 to 3. At i = 3, Y
                                        // differs and 3 ≠ 2, so rows 1 to 2 are merged.
                                        if (i != fristRowIndex + 1) sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(fristRowIndex, i - 1, j, j));//只有当垂直合并单元格数量大于1时才有意义；
                                        fristRowIndex = i;
                                        tempColVal = Val1;
                                    }
                                }
                                // Closes the final run. After the loop i = Rows.Count, and the
                                // merge happens only if the run spans two or more rows.
                                if (i > fristRowIndex + 1) sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(fristRowIndex, i - 1, j, j));//只有当垂直合并单元格数量大于1时才有意义；

                            }
                        }
                    }
                    else
                    {
                        //不进行表头列合并
                        if (tableStruct.Rows.Count > 1)
                        {
                            string Val = "";
                            // Same header writing and width logic as the merging branch, but
                            // without any AddMergedRegion calls.
                            for (int j = 1; j < tableStruct.Rows.Count; j++)
                            {
                                for (int i = 0; i < tableStruct.Columns.Count; i++)
                                {
                                    Val = tableStruct.Rows[j][i].ToString();
                                    if (Val == "") Val = tableStruct.Columns[i].ColumnName;
                                    if (sheet.GetRow(j) == null)//这一行代码如果没有会异常
                                        sheet.CreateRow(j);
                                    HSSFCell cell = sheet.GetRow(j).CreateCell(i) as HSSFCell;
                                    cell.SetCellValue(Val);//首行的Cell

                                    //字体加粗
                                    var titleStyle1 = book.CreateCellStyle() as HSSFCellStyle;
                                    titleStyle1.Alignment = HorizontalAlignment.Center;//样式具体指向到的对象及样式设置
                                    titleStyle1.VerticalAlignment = VerticalAlignment.Center;
                                    var titleFont = book.CreateFont() as HSSFFont;
                                    titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                                    titleStyle1.SetFont(titleFont);

                                    //单元格的样式只能给一个单元格赋值，不能给一行、一列赋值。否则单元格数据无法显示。
                                    sheet.GetRow(j).GetCell(i).CellStyle = titleStyle1;

                                    //字段长度对应单元格宽度的设置
                                    if (j == 1)
                                    {
                                        if (tableStruct.Rows.Count > 0 && !string.IsNullOrWhiteSpace(tableStruct.Rows[0][i].ToString()))
                                        {
                                            int InitWeight = 25;
                                            try
                                            {
                                                InitWeight = Convert.ToInt32(tableStruct.Rows[0][i]);
                                            }
                                            catch
                                            {
                                                InitWeight = 25;
                                            }
                                            sheet.SetColumnWidth(i, InitWeight * 256);
                                        }
                                        else
                                        {
                                            sheet.SetColumnWidth(i, 6400);
                                        }
                                    }
                                }

                            }
                        }
                    }
                    //水平居中
                    HSSFCellStyle titleStyle1111 = book.CreateCellStyle() as HSSFCellStyle;
                    // A single centred style object is shared by every data cell, unlike the
                    // header cells, which each get their own style.
                    titleStyle1111.Alignment = HorizontalAlignment.Center;

                    //遍历数据写入其他格子
                    for (int i = 0; i < tableData.Rows.Count; i++)
                    {
                        // Data starts at sheet row tableStruct.Rows.Count. With 3 structure rows:
                        // the title is row 0, the headers are rows 1 and 2, and the data starts at
                        // row 3.
                        int rowIndex = i + tableStruct.Rows.Count;//从下一行开始写数据
                        for (int j = 0; j < tableData.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)//隔行扫描，所以行不能重复使用，列可以重复使用
                                sheet.CreateRow(rowIndex);
                            sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(tableData.Rows[i][j].ToString());
                            //设置相应行列的居中格式
                            sheet.GetRow(rowIndex).GetCell(j).CellStyle = titleStyle1111;
                        }
                    }

                    // Field merging needs at least one data row, because the first value is read
                    // from row 0.
                    if (!string.IsNullOrWhiteSpace(mergeField) && tableData.Rows.Count > 0)
                    {
                        //按Field合并单元格
                        string tempColVal = "";
                        // fristRowIndex counts data rows; the sheet offset rowIndex is added only
                        // when building regions.
                        int fristRowIndex = -1;

                        string Val1 = "";
                        int i = 0;

                        int colIndex = 0;
                        int rowIndex = tableStruct.Rows.Count;
                        // mergeField is split on commas without trimming, so "Dept, Team" looks
                        // for a column named " Team". An unknown name makes the DataRow indexer
                        // throw, which ends in the generic error.
                        string[] fieldArray = mergeField.Split(',');//循环防并单元格的字段名

                        for (int k = 0; k < fieldArray.Length; k++)
                        {
                            tempColVal = tableData.Rows[0][fieldArray[k]].ToString();
                            fristRowIndex = 0;
                            // colIndex is the field's position in tableData, which matches its
                            // sheet column because data cells are written in column order.
                            colIndex = tableData.Columns.IndexOf(fieldArray[k]);

                            // Example with offset 3 and Dept values A, A, B. At i = 2 the value
                            // changes and 2 ≠ 1, so sheet rows 3 to 4 of that column are merged.
                            for (i = 1; i < tableData.Rows.Count; i++)
                            {
                                Val1 = tableData.Rows[i][fieldArray[k]].ToString();

                                if (Val1 != tempColVal)
                                {
                                    if (i != fristRowIndex + 1)
                                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(fristRowIndex + rowIndex, i - 1 + rowIndex, colIndex, colIndex));//只有当垂直合并单元格数量大于1时才有意义；
                                    fristRowIndex = i;
                                    tempColVal = Val1;
                                }
                            }
                            // Closes the last run. After the loop i = Rows.Count, and a run of two
                            // or more rows is merged.
                            if (i > fristRowIndex + 1)
                                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(fristRowIndex + rowIndex, i - 1 + rowIndex, colIndex, colIndex));//只有当垂直合并单元格数量大于1时才有意义；
                        }
                    }

                }


                // Existing files with the same name are overwritten.
                FileStream sw = new FileStream(OutFile, FileMode.Create);
                book.Write(sw);
                sw.Close();
                statusCode = "0000";
                errMsg = "";

                // For GUID g and fileName Report the result is "g_Report.xls". The file itself was
                // written to outFilepath\Report.xls.
                string ResultFileName = temp + "_" + fileName + ".xls";
                return ResultFileName;
            }
            catch
            {
                // Only unexpected failures get the generic message; "2004" keeps its own text.
                if (statusCode == "0001") errMsg = "导出失败";
                return "";
            }

        }


        /// <summary>
        /// 导出Excel
        /// </summary>
        /// <param name="data">[[],[],[],[]] 第一行为标题行</param>
        /// <param name="folder">下载目录</param>
        /// <param name="fileName">下载文件名（不带扩展名）</param>
        /// <param name="template">基于模板的文件名（基于模板使用）</param>
        /// <param name="dataRowIndex">数据行开始行（基于模板使用）</param>
        /// <returns>返回下载地址参数，完整下载路径见cshc</returns>
        public static string Export2Excel(System.Collections.Generic.List<System.Collections.Generic.List<string>> data, string folder, string fileName = "", string template = "", int dataRowIndex = 1)
        {

            // Without a fileName, a GUID in "N" format (32 hex digits, no dashes) becomes the
            // name.
            string filename = string.IsNullOrEmpty(fileName) ? System.Guid.NewGuid().ToString("N") : fileName;
            string exportRoot = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport";
            string folderpath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport\" + folder;
            // folder must stay inside the ExcelExport root; for example "..\other" throws. This
            // overload has no try/catch, so path, I/O and index errors reach the caller.
            EnsureUnder(exportRoot, folderpath);
            string filepath = folderpath + "\\" + filename + ".xls";
            EnsureUnder(folderpath, filepath);
            // The folder is created only after both path checks pass, so a rejected path leaves
            // nothing behind.
            if (!Directory.Exists(folderpath)) Directory.CreateDirectory(folderpath);
            HSSFWorkbook wk = null;
            HSSFSheet sheet = null;
            if (string.IsNullOrEmpty(template))
            {
                wk = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";//填加xls文件作者信息
                si.LastAuthor = "ExampleSoft";//填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;//填加xls文件创建时间

                wk.DocumentSummaryInformation = dsi;
                wk.SummaryInformation = si;
                sheet = wk.CreateSheet("Sheet1") as HSSFSheet;
                // data[0] is the header row and must exist here; an empty list throws.
                for (int j = 0; j < data[0].Count; j++)
                {
                    if (sheet.GetRow(0) == null)//这一行代码如果没有会异常
                        sheet.CreateRow(0);
                    sheet.GetRow(0).CreateCell(j).SetCellValue(data[0][j]);
                    //字体加粗
                    var titleStyle = wk.CreateCellStyle() as HSSFCellStyle;
                    var titleFont = wk.CreateFont() as HSSFFont;
                    titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                    titleStyle.SetFont(titleFont);
                    sheet.GetRow(0).GetCell(j).CellStyle = titleStyle;
                    // Width follows the header length: "Name" gives max(8, 10) × 256 = 2560, and a
                    // 12-character header gives 24 × 256.
                    sheet.SetColumnWidth(j, Math.Max(data[0][j].Length * 2, 10) * 256);
                }
            }
            else
            {
                // Templates are looked up by name directly under the ExcelExport root, with ".xls"
                // appended.
                string temppath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport\" + template + ".xls";
                EnsureUnder(exportRoot, temppath);
                // The file stream is closed once loading finishes; the workbook lives on in memory
                // and is saved to filepath, not back to the template.
                using (var stream = new FileStream(temppath, FileMode.Open, FileAccess.Read))
                {
                    wk = new HSSFWorkbook(stream);
                    // Only the template's first sheet is filled.
                    sheet = wk.GetSheetAt(0) as HSSFSheet;
                }
            }
            // List row j is written to sheet row j. Rows before dataRowIndex are skipped, which
            // keeps the written header (default 1) or the template's own top rows.
            for (int j = dataRowIndex; j < data.Count; j++)
            {
                for (int i = 0; i < data[j].Count; i++)
                {
                    // The row is created only if it is missing, so existing template rows and
                    // cells written earlier in the same row are not replaced by a new row.
                    if (sheet.GetRow(j) == null)
                        sheet.CreateRow(j);
                    sheet.GetRow(j).CreateCell(i).SetCellValue(data[j][i]);
                }
            }
            var outstream = new FileStream(filepath, FileMode.Create);
            wk.Write(outstream);
            outstream.Close();
            outstream.Dispose();
            // Returns a backslash-separated path relative to the SolutionName folder, e.g.
            // "ExcelExport\reports\<name>.xls".
            return "ExcelExport\\" + folder + "\\" + filename + ".xls";
        }


        //导成excel流
        /// <summary>
        /// 导出表数据到Excel
        /// </summary>
        /// <param name="dt">需要导到Excel的表数据</param>
        /// <param name="fileName">Excel文件名</param>
        /// <param name="StatusCode">返回状态</param>
        /// <param name="ErrMsg">错误信息</param>
        /// <returns></returns>
        public static XSSFWorkbook Export2ExcelForStream(DataTable dt, string fileName, out string StatusCode, out string ErrMsg)
        {
            // Same status protocol as Export2Excel, except that the workbook is returned instead
            // of a path.
            StatusCode = "0001";
            ErrMsg = "";
            // The workbook is created before the try so it can be returned even when saving fails;
            // only StatusCode "0000" shows that the file was written.
            XSSFWorkbook book = new XSSFWorkbook();
            try
            {
                string OutFilepath = "";

                string temp = System.Guid.NewGuid().ToString();


                // Each call gets its own GUID folder under the export tree.
                string aimpath = AppHome.CityTemp + @"\" + AppConfigXml.SolutionName + @"\ExcelExport" + @"\" + temp;

                try
                {
                    OutFilepath = aimpath;
                    if (!Directory.Exists(OutFilepath)) Directory.CreateDirectory(OutFilepath);
                }
                catch
                {
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                // fileName names only the saved .xlsx; EnsureUnder rejects names that resolve
                // outside the GUID folder.
                string OutFile = OutFilepath + "\\" + fileName + ".xlsx";
                EnsureUnder(OutFilepath, OutFile);

                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";//填加xls文件作者信息 
                si.LastAuthor = "ExampleSoft";//填加xls文件最后保存者信息 
                si.CreateDateTime = DateTime.Now;//填加xls文件创建时间 

                XSSFSheet sheet = book.CreateSheet("Sheet1") as XSSFSheet;

                if (dt != null)
                {

                    //生产表头

                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        if (sheet.GetRow(0) == null)//这一行代码如果没有会异常
                            sheet.CreateRow(0);
                        sheet.GetRow(0).CreateCell(j).SetCellValue(dt.Columns[j].ColumnName);//首行的Cell

                        //字体加粗
                        var titleStyle = book.CreateCellStyle() as XSSFCellStyle;
                        var titleFont = book.CreateFont() as XSSFFont;
                        titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                        titleStyle.SetFont(titleFont);

                        //单元格的样式只能给一个单元格赋值，不能给一行、一列赋值。否则单元格数据无法显示。
                        sheet.GetRow(0).GetCell(j).CellStyle = titleStyle;

                        sheet.SetColumnWidth(j, 6400);
                    }




                    //遍历数据写入其他格子
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Data row i goes to sheet row i + 1, below the header row.
                        int rowIndex = i + 1;//从下一行开始写数据
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            if (sheet.GetRow(rowIndex) == null)//隔行扫描，所以行不能重复使用，列可以重复使用
                                sheet.CreateRow(rowIndex);
                            sheet.GetRow(rowIndex).CreateCell(j).SetCellValue(dt.Rows[i][j].ToString());
                        }

                    }
                }
                // The file is saved to disk before the workbook is returned, so the caller
                // receives the same content that was written.
                FileStream sw = new FileStream(OutFile, FileMode.Create);
                book.Write(sw);
                sw.Close();
                StatusCode = "0000";
                ErrMsg = "";
            }
            catch (Exception)
            {
                if (StatusCode == "0001") ErrMsg = "导出失败";
            }
            // Returned on both success and failure; after a failure the workbook may be partly
            // filled.
            return book;

        }

        /// <summary>
        /// Throws ArgumentException unless path resolves to baseDir itself or to something beneath
        /// it; returning normally means the check passed.
        /// </summary>
        private static void EnsureUnder(string baseDir, string path)
        {
            char sep = Path.DirectorySeparatorChar;
            // Separators are normalised and the paths made absolute so that ".." segments are
            // resolved. Appending a separator stops C:\x\ab from passing as inside C:\x\a.
            string root = Path.GetFullPath(baseDir.Replace('\\', sep)).TrimEnd(sep, Path.AltDirectorySeparatorChar) + sep;
            string full = Path.GetFullPath(path.Replace('\\', sep)).TrimEnd(sep, Path.AltDirectorySeparatorChar) + sep;
            // The comparison ignores case. Example: base C:\t\x with path C:\t\x\..\y.xls resolves
            // to C:\t\y.xls\, which does not start with C:\t\x\, so it throws.
            if (!full.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("路径超出导出目录");
        }
    }
}
