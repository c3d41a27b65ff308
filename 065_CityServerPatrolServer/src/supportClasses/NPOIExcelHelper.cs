/*
 * Moves tabular data between a System.Data DataTable and an Excel workbook file through NPOI. It
 * picks the binary .xls (HSSF) or the XML .xlsx (XSSF) model from the extension found in the file
 * name. DataTableToExcel builds a new workbook from a table and writes it to the file. The two
 * ExcelToDataTable overloads turn one sheet, or every sheet, into tables. The workbook and file
 * stream are fields shared by all three methods, so the stream stays open after a call and is
 * released only by Dispose.
 */
using System;
using System.Collections.Generic;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.IO;
using System.Data;

namespace CityServer.PatrolServer.supportClasses
{
    public class NPOIExcelHelper : IDisposable
    {
        private string fileName;
        /// <summary>
        /// Set by whichever method last created or loaded a workbook; it stays null when the file
        /// name contains neither extension.
        /// </summary>
        private IWorkbook workbook;
        /// <summary>
        /// Opened by the first read or write call and not closed inside any of them; a non-null
        /// value tells the single-sheet reader that a workbook is already loaded.
        /// </summary>
        private FileStream fs;
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool disposed;
        
        /// <summary>
        /// Only stores the path; no file is touched until one of the methods runs.
        /// </summary>
        public NPOIExcelHelper(string fileName)  
        {
            this.fileName = fileName;
            disposed = false;
        }
        
        /// <summary> 
        /// 将DataTable数据导入到excel中 
        /// </summary> 
        /// <param name="data">要导入的数据</param> 
        /// <param name="sheetName">要导入的excel的sheet的名称</param> 
        /// <param name="isColumnWritten">DataTable的列名是否要导入</param> 
        /// <returns>导入数据行数(包含列名那一行)</returns> 
        public int DataTableToExcel(System.Data.DataTable data, string sheetName, bool isColumnWritten) 
        {  
            int i = 0;  
            int j = 0; 
            int count = 0; 
            ISheet sheet = null; 
            
            // FileMode.Create truncates an existing file or creates a new one, and this happens
            // before the workbook format is known.
            fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
            // .xlsx is tested first because ".xls" is also found inside ".xlsx"; IndexOf > 0 needs
            // at least one character before the extension.
            if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                workbook = new XSSFWorkbook();
            else if (fileName.IndexOf(".xls") > 0) // 2003版本 
                workbook = new HSSFWorkbook();

            try
            {
                if (workbook != null)
                {
                    sheet = workbook.CreateSheet(sheetName);
                }
                else
                {
                    // No workbook means the name matched neither extension; -1 is the same value
                    // the catch block returns on failure.
                    return -1;
                }

                if (isColumnWritten == true) 
                {
                    IRow dataRow = sheet.CreateRow(0);
                    for (j = 0; j < data.Columns.Count; ++j)
                    {  
                        dataRow.CreateCell(j).SetCellValue(data.Columns[j].ColumnName);  
                    }  
                    // Data rows start below the header, so count is both the next row index and
                    // the number of rows written so far.
                    count = 1;  
                }
                else
                {
                    count = 0;
                }

                for (i = 0; i < data.Rows.Count; ++i) 
                {  
                    IRow dataRow = sheet.CreateRow(count);  
                    for (j = 0; j < data.Columns.Count; ++j)
                    {  
                        // Every value is written as text through ToString, so numbers and dates
                        // become string cells and a DBNull becomes an empty string.
                        dataRow.CreateCell(j).SetCellValue(data.Rows[i][j].ToString());  
                    }  
                    ++count;  
                }  
                // The stream is left open after writing; it is closed by Dispose.
                workbook.Write(fs); //写入到excel 
                // Example: three data rows with the header on return 4; with the header off they
                // return 3.
                return count;  
            }
            catch (Exception ex)
            {  
                // Failures are only printed to the console; the caller sees -1.
                Console.WriteLine("Exception: " + ex.Message);  
                return -1;  
            }  
        }

        /// <summary> 
        ///  将excel中的数据导入到DataTable中 
        /// </summary> 
        /// <param name="sheetName">excel工作薄sheet的名称</param> 
        /// <param name="isFirstRowColumn">第一行是否是DataTable的列名</param> 
        /// <returns>返回的DataTable</returns> 
        public DataTable ExcelToDataTable(string sheetName, bool isFirstRowColumn)  
        {  
            ISheet sheet = null;  
            DataTable data = new DataTable();  
            int startRow = 0;  
            try
            {
                // If a workbook is already loaded, including one just written by DataTableToExcel,
                // it is reused and the file is not read again.
                if (fs == null)
                {
                    fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                        workbook = new XSSFWorkbook(fs);
                    else if (fileName.IndexOf(".xls") > 0) // 2003版本 
                        workbook = new HSSFWorkbook(fs);
                }

                if (sheetName != null)  
                {  
                    sheet = workbook.GetSheet(sheetName);
                    if (sheet == null) //如果没有找到指定的sheetName对应的sheet，则尝试获取第一个sheet  
                    {
                        sheet = workbook.GetSheetAt(0);
                    }
                }  
                else
                {    
                    sheet = workbook.GetSheetAt(0);  
                }  
                if (sheet != null)  
                {  
                    IRow firstRow = sheet.GetRow(0);  //定义表中的列数
                    // LastCellNum is one past the last cell index, so cells 0 to 4 give 5; this
                    // count from the first row bounds the cells read in every later row.
                    int cellCount = firstRow.LastCellNum;

                    if (isFirstRowColumn)
                    {  
                        for (int i = firstRow.FirstCellNum; i < cellCount; ++i)  
                        {  
                            ICell cell = firstRow.GetCell(i);  
                            if (cell != null)  
                            {  
                                // Header names come from StringCellValue; null cells and null
                                // values add no column.
                                string cellValue = cell.StringCellValue;  
                                if (cellValue != null)  
                                {  
                                    DataColumn column = new DataColumn(cellValue);  
                                    data.Columns.Add(column);  
                                }  
                            }  
                        }  
                        // Data starts on the row after the sheet's first used row.
                        startRow = sheet.FirstRowNum + 1;  
                    }  
                    else
                    {     
                        // Without a header, unnamed columns are added, as many as the first row's
                        // cell count.
                        for (int i = 0; i < cellCount; ++i)
                        {
                            data.Columns.Add();
                        }
                        startRow = sheet.FirstRowNum;  
                    }  

                    //最后一行的标号
                    int rowCount = sheet.LastRowNum;  
                    // LastRowNum is an index, hence the inclusive bound: a sheet using rows 0 to
                    // 10 is read through row 10.
                    for (int i = startRow; i <= rowCount; ++i)
                    {  
                        IRow row = sheet.GetRow(i);  
                        if (row == null) continue;  //没有数据的行默认是null　　　　　　　

                        DataRow dataRow = data.NewRow();
                        for (int j = row.FirstCellNum; j < cellCount; ++j)
                        {  
                            // The sheet's cell index j is used directly as the DataTable column
                            // index.
                            if (row.GetCell(j) != null) //同理，没有数据的单元格都默认是null
                                dataRow[j] = row.GetCell(j).ToString();  
                        }  

                        data.Rows.Add(dataRow);  
                    }  
                }  

                return data;  
            }
            catch (Exception ex)
            {  
                Console.WriteLine("Exception: " + ex.Message);  
                // Any failure, including a missing file, gives null rather than a partial table.
                return null;  
            }  
        }

        /// <summary> 
        ///  将excel中所有sheet的数据导入到DataTable中 
        /// </summary> 
        /// <returns>返回的DataTable集合</returns> 
        public List<DataTable> ExcelToDataTable()
        {
            List<DataTable> li = new List<DataTable>();
            // Unlike the single-sheet overload, this one has no try/catch, so I/O and parsing
            // exceptions reach the caller; it also opens the file again on every call.
            fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            if (fileName.IndexOf(".xlsx") > 0) // 2007版本
                workbook = new XSSFWorkbook(fs);
            else if (fileName.IndexOf(".xls") > 0) // 2003版本 
                workbook = new HSSFWorkbook(fs);
            // Each sheet becomes one table, and each sheet's first row is taken as its header.
            for (int i = 0; i < workbook.NumberOfSheets; i++)
            {
                DataTable data = new DataTable(); 
                ISheet sheet = workbook.GetSheetAt(i); 
                IRow firstRow = sheet.GetRow(0);//定义表的列头行 
               // A sheet with no first row is skipped.
               if (firstRow == null) continue;
               int cellCount = firstRow.LastCellNum;
                // The table carries the sheet name so callers can tell the returned tables apart.
                data.TableName = sheet.SheetName;
                for (int j = firstRow.FirstCellNum; j < cellCount; ++j)
                {
                    ICell cell = firstRow.GetCell(j);
                    if (cell != null)
                    {

                        string cellValue = cell.StringCellValue;
                        if (cellValue != null)
                        {
                            DataColumn column = new DataColumn(cellValue);
                            data.Columns.Add(column);
                        }
                    }
                }  
               int startRow = sheet.FirstRowNum + 1;  
                //最后一行的标号
                int rowCount = sheet.LastRowNum;
                for (int j = startRow; j <= rowCount; ++j)
                {
                    IRow row = sheet.GetRow(j);
                    if (row == null) continue;//没有数据的行默认是null
                    DataRow dataRow = data.NewRow();
                    for (int k = row.FirstCellNum; k < cellCount; ++k)
                    {
                        if (row.GetCell(k) != null) //同理，没有数据的单元格都默认是null
                            dataRow[k] = row.GetCell(k).ToString();  
                    }
                    data.Rows.Add(dataRow);
                }   
                li.Add(data);
               }
            return li;
           }  
        #region IDisposable 成员

        public void Dispose()
        {
            // Dispose(true) closes the stream; SuppressFinalize then tells the GC that no
            // finalization is left for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // When disposing is false, only the reference is cleared and the stream is not
                // closed.
                if (disposing && fs != null)
                {
                    fs.Close();
                }

                fs = null;
                disposed = true;  
            }
        }

        #endregion
    }
}
