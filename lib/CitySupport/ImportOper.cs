using System;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;

namespace CitySupport
{
    /// <summary>
    /// Reads a workbook into a table (302's imports of ledgers, plans and materials call it by this
    /// name; no part holds it): the first sheet, its first row the column names, each further row a
    /// row of text; .xls and .xlsx through NPOI.
    /// </summary>
    public class ImportOper
    {
        public static DataTable ExcelToDataTableNPOI(string filePath, out string errMsg)
        {
            errMsg = "";
            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    IWorkbook workbook = WorkbookFactory.Create(fs);
                    ISheet sheet = workbook.GetSheetAt(0);
                    DataTable dt = new DataTable(sheet.SheetName);
                    IRow header = sheet.GetRow(sheet.FirstRowNum);
                    if (header == null)
                    {
                        return dt;
                    }
                    DataFormatter formatter = new DataFormatter();
                    for (int j = 0; j < header.LastCellNum; j++)
                    {
                        string name = formatter.FormatCellValue(header.GetCell(j)).Trim();
                        dt.Columns.Add(dt.Columns.Contains(name) || name == "" ? name + "_" + j : name);
                    }
                    for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
                    {
                        IRow row = sheet.GetRow(i);
                        if (row == null)
                        {
                            continue;
                        }
                        DataRow dr = dt.NewRow();
                        bool empty = true;
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            ICell cell = row.GetCell(j);
                            string value = cell == null ? "" : cell.CellType == CellType.Numeric && DateUtil.IsCellDateFormatted(cell)
                                ? cell.DateCellValue.ToString("yyyy-MM-dd HH:mm:ss") : formatter.FormatCellValue(cell);
                            dr[j] = value;
                            empty = empty && value == "";
                        }
                        if (!empty)
                        {
                            dt.Rows.Add(dr);
                        }
                    }
                    return dt;
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return null;
            }
        }
    }
}
