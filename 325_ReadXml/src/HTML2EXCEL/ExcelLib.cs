/*
 * Drives Excel through COM Interop to fill a workbook that starts from a template. OpenExcelFile
 * starts a fresh Excel, opens OpenFileName and keeps its first worksheet. The cell, merge, style
 * and border methods all write to that sheet and keep the last range they touched. SaveExcel then
 * writes a copy to SaveFileName, and CloseExcelApplication releases the COM references, saves,
 * closes and quits Excel. The calls must come in that order: open, edit, save the copy, close. The
 * instance keeps no lock of its own, so callers have to serialize its use.
 */
using System;
using Microsoft.Office.Interop.Excel;
using Peldavia.MapGISCitySvr.Lawer.Base;

namespace HTML2EXCEL
{
    /// <summary>        
    /// 操作Excel的公用类        
    /// </summary>
    public class ExcelLib
    {
        #region 私有字段定义
        /// <summary>
        /// 操作的Excel应用程序
        /// </summary>
        private Application ExcelApp = null;
        /// <summary>
        /// 获取或设置操作的Excel文件名
        /// </summary>
        public string OpenFileName { set; get; }
        /// <summary>
        /// 获取或设置保存的Excel文件名
        /// </summary>
        public string SaveFileName { set; get; }
        /// <summary>
        /// 当前所操作的工作簿、工作表
        /// </summary>
        private Workbook ExcelWorkBook = null;
        /// <summary>
        /// The worksheet that every cell method writes to. OpenExcelFile sets it to the first
        /// sheet, so the editing methods fail with a null reference if they are called before a
        /// file is opened.
        /// </summary>
        private _Worksheet ExcelWorkSheet = null;
        /// <summary>
        /// Holds only the range touched most recently, because each method overwrites it;
        /// CloseExcelApplication releases only this last one.
        /// </summary>
        private Range ExcelWorkRange = null;
        /// <summary>
        /// 当前记录Excel操作页签的索引
        /// </summary>
        private int CurrentSheetIndex = 0;
        #endregion

        #region Excel应用程序启动和关闭

        /// <summary>
        /// 将列索引转换成字母形式
        /// </summary>
        /// <param name="index">列索引（从1开始）（A对应1）</param>
        /// <returns>返回转换得到的列号</returns>
        public string ConvertColumnIndexToChar(int index)
        {
            char startLetter = 'A';
            char endLetter = 'Z';
            int twoLetterBoundary = 30;
            char tag2 = ' ';
            char tag3 = ' ';

            // Indexes 1 to 26 map straight to one letter: 1 gives A and 26 gives Z.
            if (index <= (endLetter - startLetter + 1))
            {
                return ((char)(startLetter + index - 1)).ToString();
            }
            else
            {
                // Making the index zero-based turns the rest into base-26 arithmetic. For 28 the
                // index becomes 27; 27 % 26 = 1 gives B as the last letter and 27 / 26 = 1 gives A
                // as the first, so the result is AB. For 27 the same steps give AA.
                index = index - 1;
                int residual = index;
                int tag2Mod = index % (endLetter - startLetter + 1);
                tag2 = (char)(startLetter + tag2Mod);
                residual = index / (endLetter - startLetter + 1);
                tag3 = (char)(startLetter + (residual - 1));
                return tag3.ToString() + tag2.ToString();
            }
        }


        /// <summary>
        /// 创建操作Excel应用程序
        /// </summary>
        public void CreateExcelApplication()
        {
            // Creates an Application only when none is held, so repeated calls reuse the same
            // Excel instance.
            if (ExcelApp == null)
            {
                ExcelApp = new Application();
            }
        }

        #endregion

        #region Excel操作函数（打开、插入、修改、保存、关闭）

        /// <summary>
        /// 修改单个单元格的值
        /// </summary>
        /// <param name="iRow">行索引(从1开始)</param>
        /// <param name="iCol">列索引（从1开始）</param>
        /// <param name="cellValue">要设置的值</param>
        public void SetOneCellValue(int iRow, int iCol, string cellValue)
        {
            // Row and column are 1-based, as the Cells indexer expects. Type.Missing leaves the
            // optional value data type at its default.
            ExcelWorkRange = (Range)ExcelWorkSheet.Cells[iRow, iCol];
            ExcelWorkRange.set_Value(Type.Missing, cellValue);
            // Autofits the whole column after each write, so its width tracks the widest text
            // written into it so far.
            ExcelWorkRange.EntireColumn.AutoFit();
        }

        /// <summary>
        /// Merges the rectangle between two A1-style addresses, such as A1 and D3. Excel keeps the
        /// upper-left cell's value as the text of the merged area.
        /// </summary>
        public void MergeRangeCells(string startCell, string endCell)
        {
            ExcelWorkRange = ExcelWorkSheet.get_Range(startCell, endCell);
            ExcelWorkRange.MergeCells = true;
        }

        public void SetCellsStyle(string startCell, string endCell, string cellStyle)
        {
            ExcelWorkRange = ExcelWorkSheet.get_Range(startCell, endCell);
            // Only the exact lowercase strings center, left and right are matched, and each of
            // them also centers vertically. Any other text leaves the alignment unchanged, but the
            // columns are still autofitted.
            switch (cellStyle)
            {
                case "center":
                    ExcelWorkRange.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                    ExcelWorkRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    break;
                case "left":
                    ExcelWorkRange.HorizontalAlignment = XlHAlign.xlHAlignLeft;
                    ExcelWorkRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    break;
                case "right":
                    ExcelWorkRange.HorizontalAlignment = XlHAlign.xlHAlignRight;
                    ExcelWorkRange.VerticalAlignment = XlVAlign.xlVAlignCenter;
                    break;
                default:
                    break;
            }
            ExcelWorkRange.EntireColumn.AutoFit();
        }

        public void SetCellsBorder(string startCell, string endCell)
        {
            ExcelWorkRange = ExcelWorkSheet.get_Range(startCell, endCell);
            // Gives the four outer edges of the range a thin line with color 0, which Excel reads
            // as black. Lines between cells inside the range are not drawn.
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeLeft].Weight = XlBorderWeight.xlThin;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeLeft].Color = 0;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlThin;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeTop].Color = 0;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeBottom].Weight = XlBorderWeight.xlThin;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeBottom].Color = 0;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlThin;
            ExcelWorkRange.Borders[XlBordersIndex.xlEdgeRight].Color = 0;
        }

        /// <summary>
        /// 启动Excel并打开相应文件，将各个工作簿索引分别保存
        /// </summary>
        public void OpenExcelFile()
        {
            UnOccupyExcelPort();

            CreateExcelApplication();
            // CreateExcelApplication has just made sure an instance exists, so the else branch is
            // the one taken. That instance quits and a new Application replaces it, so every open
            // starts in a fresh Excel.
            if (ExcelApp == null)
            {
                ExcelApp = new Application();
            }
            else
            {
                ExcelApp.Quit();
                ExcelApp = new Application();
            }
            // With alerts off, Excel shows no prompts, such as overwrite confirmations, that would
            // otherwise wait for a user.
            ExcelApp.SheetsInNewWorkbook = 1;
            ExcelApp.DisplayAlerts = false;
            // Opens the file named by OpenFileName and passes Type.Missing for every optional
            // argument, so Excel uses its defaults.
            ExcelWorkBook = ExcelApp.Workbooks.Open(OpenFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            // Worksheet indexes are 1-based, so this is the first sheet; all later cell calls
            // target it.
            ExcelWorkSheet = (_Worksheet)ExcelWorkBook.Worksheets.Item[1];
            CurrentSheetIndex = 1;
        }

        /// <summary>
        /// 关闭Excel连接
        /// </summary>
        public void CloseExcelApplication()
        {
            // When no Excel is held the method does nothing, so a second call finds ExcelApp null
            // and returns at once.
            if (ExcelApp != null)
            {
                // The range and sheet wrappers are released before the workbook closes and Excel
                // quits, so no child COM reference keeps the Excel process alive.
                if (ExcelWorkRange != null)
                {
                    ReleaseObj(ExcelWorkRange);
                }
                if (ExcelWorkSheet != null)
                {
                    ReleaseObj(ExcelWorkSheet);
                }
                //保存所作的更改
                ExcelApp.ActiveWorkbook.Save();
                // Closing every workbook comes after the in-place save. The copy written by
                // SaveExcel uses ActiveWorkbook, so it has to be made before this method runs.
                ExcelApp.Workbooks.Close();
                if (ExcelWorkBook != null)
                {
                    ReleaseObj(ExcelWorkBook);
                    ExcelWorkBook = null;
                }
                ExcelApp.Quit();
                // ExcelApp is cleared after the release, so a later CreateExcelApplication builds
                // a new instance.
                ReleaseObj(ExcelApp);
                ExcelApp = null;
            }
        }

        /// <summary>
        /// 保存Excel
        /// </summary>
        public void SaveExcel()
        {
            ((_Workbook)ExcelApp.ActiveWorkbook).SaveCopyAs(SaveFileName);
        }
        #endregion

        #region 释放OBJ

        /// <summary>
        /// 根据系统环境关闭所有打开的Excel网络端口
        /// </summary>
        private void UnOccupyExcelPort()
        {
        }

        /// <summary>
        /// 释放系统资源
        /// </summary>
        /// <param name="obj"></param>
        private void ReleaseObj(object obj)
        {
            try
            {
                // ReleaseComObject lowers the wrapper's COM reference count. Any error is only
                // logged through LogTool, so the cleanup sequence in the caller keeps going.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
            }
            catch (System.Exception ex)
            {
                LogTool.LogAny("ReleaseObj" + ex.Message);
            }
            finally
            {
                obj = null;
            }
        }

        #endregion
    }
}
