/*
 * Writes a header row and string rows to a single-sheet .xls workbook with NPOI and returns its
 * bytes.
 */
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace CityServer.Common.supportClasses
{
    /// <summary>
    /// 表格写成 .xls（NPOI）：一个工作表，第一行为表头
    /// </summary>
    public static class ExcelTools
    {
        public static byte[] Workbook(string sheetName, IList<string> headers, IEnumerable<string[]> rows)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
            ISheet sheet = workbook.CreateSheet(sheetName);
            IRow header = sheet.CreateRow(0);
            for (int i = 0; i < headers.Count; i++)
            {
                header.CreateCell(i).SetCellValue(headers[i]);
            }
            // Data rows start at index 1, directly under the header, and rows is enumerated only
            // once.
            int r = 1;
            foreach (string[] values in rows)
            {
                IRow row = sheet.CreateRow(r++);
                for (int i = 0; i < values.Length; i++)
                {
                    // Null values are written as empty cells, and rows may differ in length from
                    // the header.
                    row.CreateCell(i).SetCellValue(values[i] ?? "");
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                workbook.Write(ms);
                return ms.ToArray();
            }
        }
    }
}
