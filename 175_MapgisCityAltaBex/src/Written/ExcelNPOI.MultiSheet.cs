/*
 * Builds an .xls workbook from a template by keeping only the requested sheets, in the requested
 * order, and filling each sheet from its own query. ExportMultiSheet checks all input before it
 * changes the workbook. It then runs the queries one by one and passes each table to FillSheet.
 * The file is written only after every query succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace MapgisCity_AltaBex.Code.Common
{
    partial class ExcelNPOI
    {
        /// <summary>
        /// 导出多页表工作簿：sqlStr 为 JSON 对象，键为模板中的页签名，值为该页的查询语句；exportIds 为逗号分隔的页签名，
        /// 工作簿只留这些页签并按其顺序排列。每页在模板前两行以 % 开头的单元格（%列名）处起逐行填入查询结果的该列。
        /// </summary>
        /// <returns>错误信息（成功时为空）；filepath 为导出的文件名（在 exportPath 下）</returns>
        public string ExportMultiSheet(string sqlStr, string templateName, string exportIds, out string filepath)
        {
            filepath = "";
            Dictionary<string, string> sqls = JsonConvert.DeserializeObject<Dictionary<string, string>>(sqlStr ?? "") ?? new Dictionary<string, string>();
            // For "B, A" the ids are ["B","A"], and that order becomes the sheet order.
            string[] ids = (exportIds ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => id.Trim()).ToArray();
            if (ids.Length == 0)
            {
                return "未指定要导出的页签";
            }
            HSSFWorkbook workbook;
            using (FileStream file = File.OpenRead(templatePath + templateName + ".xls"))
            {
                workbook = new HSSFWorkbook(file);
            }
            // Every sheet and query is checked first, so a bad id returns before any sheet is
            // removed or any query runs.
            foreach (string id in ids)
            {
                if (workbook.GetSheetIndex(id) < 0)
                {
                    return "模板中没有页签：" + id;
                }
                if (!sqls.ContainsKey(id))
                {
                    return "没有页签的查询语句：" + id;
                }
            }
            // Walks backwards because RemoveSheetAt shifts the indexes of all later sheets.
            for (int i = workbook.NumberOfSheets - 1; i >= 0; i--)
            {
                if (!ids.Contains(workbook.GetSheetName(i)))
                {
                    workbook.RemoveSheetAt(i);
                }
            }
            for (int i = 0; i < ids.Length; i++)
            {
                workbook.SetSheetOrder(ids[i], i);
            }
            workbook.SetActiveSheet(0);
            foreach (string id in ids)
            {
                string error;
                DataTable dt = DatabaseDAL.DatabaseHelper.BusinessDBInstance.ExecuteDataTable(sqls[id], out error);
                // A null table is the failure signal; returning here leaves filepath empty and
                // writes no file.
                if (dt == null)
                {
                    return id + "：" + error;
                }
                FillSheet(workbook.GetSheet(id), dt);
            }
            string name = templateName + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
            using (FileStream fileW = File.Create(exportPath + name))
            {
                workbook.Write(fileW);
            }
            filepath = name;
            return "";
        }

        /// <summary>
        /// 在页的前两行找出 %列名 单元格，从其所在行起每行填入一条记录的该列值。
        /// </summary>
        private static void FillSheet(ISheet sheet, DataTable dt)
        {
            List<KeyValuePair<int, string>> marks = new List<KeyValuePair<int, string>>();
            int startRow = -1;
            // Scans row 0, and scans row 1 only if row 0 held no marker. All markers come from the
            // first row that has any, and that row becomes the first data row.
            for (int r = 0; r < 2 && startRow < 0; r++)
            {
                IRow row = sheet.GetRow(r);
                for (int c = 0; row != null && c < row.LastCellNum; c++)
                {
                    ICell cell = row.GetCell(c);
                    string text = cell == null ? "" : cell.ToString();
                    if (text.StartsWith("%"))
                    {
                        marks.Add(new KeyValuePair<int, string>(c, text.Substring(1)));
                        startRow = r;
                    }
                }
            }
            if (startRow < 0)
            {
                return;
            }
            // At least one row is written, so with zero records the marker cells are overwritten
            // with empty text instead of keeping their %name text.
            for (int i = 0; i < Math.Max(dt.Rows.Count, 1); i++)
            {
                IRow row = sheet.GetRow(startRow + i) ?? sheet.CreateRow(startRow + i);
                foreach (KeyValuePair<int, string> mark in marks)
                {
                    ICell cell = row.GetCell(mark.Key) ?? row.CreateCell(mark.Key);
                    // Every value is written as text, and a column missing from the result leaves
                    // the cell empty.
                    cell.SetCellValue(i < dt.Rows.Count && dt.Columns.Contains(mark.Value) ? dt.Rows[i][mark.Value].ToString() : "");
                }
            }
        }
    }
}
