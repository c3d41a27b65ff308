using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;

namespace CitySupport
{
    /// <summary>
    /// Workbook imports (.xls and .xlsx, through NPOI) as 158's data layer calls them: a sheet's rows under
    /// its first row's headers, and rows written into a table of the main database (DatabaseDAL's
    /// PatrolDBInstance) with their values as parameters.
    /// </summary>
    public class ImportOper
    {
        /// <summary>
        /// The first sheet: a column for each header of its first row, a row for each later row that
        /// has a value; null (and the reason in errMsg) when the file can't be read.
        /// </summary>
        public static DataTable ExcelToDataTableNPOI(string fileName, out string errMsg)
        {
            DataSet ds = Read(fileName, null, out errMsg);
            return ds == null || ds.Tables.Count == 0 ? null : ds.Tables[0];
        }

        /// <summary>
        /// The sheets in the model's tables (the first sheet in the first table...): the columns of each
        /// model table, found by their names among the sheet's headers, from each row that has a value.
        /// </summary>
        public static DataSet Excel2DataSet(string fileName, DataSet dsModel, out string errMsg)
        {
            return Read(fileName, dsModel, out errMsg);
        }

        private static DataSet Read(string fileName, DataSet model, out string errMsg)
        {
            errMsg = "";
            try
            {
                IWorkbook book;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                    book = WorkbookFactory.Create(fs);
                DataSet ds = new DataSet();
                DataFormatter formatter = new DataFormatter();
                int sheets = model == null ? 1 : Math.Min(model.Tables.Count, book.NumberOfSheets);
                for (int s = 0; s < sheets; s++)
                {
                    ISheet sheet = book.GetSheetAt(s);
                    IRow head = sheet.GetRow(sheet.FirstRowNum);
                    if (head == null)
                        continue;
                    Dictionary<string, int> cells = new Dictionary<string, int>();
                    for (int c = head.FirstCellNum; c >= 0 && c < head.LastCellNum; c++)
                    {
                        string name = formatter.FormatCellValue(head.GetCell(c)).Trim();
                        if (name != "" && !cells.ContainsKey(name))
                            cells.Add(name, c);
                    }
                    DataTable dt = model == null ? new DataTable(sheet.SheetName) : model.Tables[s].Clone();
                    if (model == null)
                        foreach (string name in cells.Keys)
                            dt.Columns.Add(name);
                    for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
                    {
                        IRow row = sheet.GetRow(r);
                        if (row == null)
                            continue;
                        DataRow dr = dt.NewRow();
                        bool any = false;
                        foreach (DataColumn col in dt.Columns)
                        {
                            int c;
                            if (!cells.TryGetValue(col.ColumnName, out c))
                                continue;
                            string value = formatter.FormatCellValue(row.GetCell(c)).Trim();
                            if (value != "")
                            {
                                dr[col] = value;
                                any = true;
                            }
                        }
                        if (any)
                            dt.Rows.Add(dr);
                    }
                    ds.Tables.Add(dt);
                }
                return ds;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Adds the rows to the table that format names (its TableName): each column goes to the column
        /// that format's second row names for it (its own name where that is empty). Returns the rows
        /// added, -1 (and the reason in errMsg) when one fails.
        /// </summary>
        public static int DataTable2DBTable(DataTable data, DataTable format, out string errMsg)
        {
            errMsg = "";
            DatabaseDAL.DatabaseHelper db = DatabaseDAL.DatabaseHelper.PatrolDBInstance;
            Regex name = new Regex(@"^\w+$");
            List<string[]> map = new List<string[]>();
            foreach (DataColumn col in data.Columns)
            {
                string target = format.Rows.Count > 1 && format.Columns.Contains(col.ColumnName) ? Convert.ToString(format.Rows[1][col.ColumnName]) : "";
                map.Add(new[] { col.ColumnName, string.IsNullOrWhiteSpace(target) ? col.ColumnName : target.Trim() });
            }
            if (!name.IsMatch(format.TableName ?? "") || map.Any(m => !name.IsMatch(m[1])))
            {
                errMsg = "不合法的表名或字段名";
                return -1;
            }
            string sql = "insert into " + format.TableName + " (" + string.Join(",", map.Select(m => m[1])) + ") values ("
                + string.Join(",", map.Select((m, i) => db.Oper.GetDbParameter("p" + i))) + ")";
            int added = 0;
            foreach (DataRow row in data.Rows)
            {
                List<DbParameter> ps = new List<DbParameter>();
                for (int i = 0; i < map.Count; i++)
                {
                    DbParameter p = db.Oper.GetStringDbParameter("p" + i, 4000);
                    p.Value = row[map[i][0]] is DBNull || Convert.ToString(row[map[i][0]]) == "" ? (object)DBNull.Value : Convert.ToString(row[map[i][0]]);
                    ps.Add(p);
                }
                if (db.ParameterExecuteNoQuery(sql, ps, CommandType.Text, out errMsg) < 0)
                    return -1;
                added++;
            }
            return added;
        }
    }
}
