/*
 * Fills .xls templates with DataSet values using NPOI and saves each result as a new file.
 * ReadExcelTemplate scans the template's active sheet for placeholder cells and sorts them into
 * plain fields, picture markers and list cells. It also takes the rows per page from the list
 * marker. The list, mixed and plain loaders each reopen the template as a workbook and parse the
 * same path again with ReadExcelTemplate. They write plain fields at their template positions and
 * list rows across cloned sheets, then save under a tick-based name in the given folder and return
 * that file name. setCellValue does most of the writes, creating rows and cells as needed.
 */
namespace ExcelTemplateLib {
    using NPOI;
    using NPOI.HSSF;
    using NPOI.HSSF.Util;
    using NPOI.HSSF.UserModel;
    using NPOI.POIFS;
    using NPOI.POIFS.FileSystem;
    using NPOI.SS;
    using NPOI.SS.Formula;
    using NPOI.SS.UserModel;
    using NPOI.Util;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Reflection;
    using System.Resources;

    /// <summary>
    /// Holds no fields, so each load call reads the template from disk again and shares nothing
    /// with other calls.
    /// </summary>
    public class ExcelOper {
        // Methods
        public static void setCellValue(ISheet s, int row, int col, string value) {
            IRow row2 = null;
            row2 = s.GetRow(row);
            if (row2 == null) {
                row2 = s.CreateRow(row);
            }
            ICell cell = null;
            cell = row2.GetCell(col);
            if (cell == null) {
                cell = row2.CreateCell(col);
            }
            cell.SetCellValue(value);
        }

        /// <summary>
        /// Turns a 1-based column number into column letters, covering numbers 1 to 260 (A to IZ).
        /// num is the prefix quotient and num2 picks the final letter.
        /// </summary>
        private string ExcelColNumberToColText(int colNumber) {
            string str = "";
            int num = colNumber / 26;
            int num2 = colNumber % 26;
            // A non-zero remainder uses the quotient directly as the prefix: 28 gives quotient 1,
            // remainder 2, so prefix A plus B makes AB.
            if (num2 != 0) {
                switch (num) {
                    case 1:
                        str = "A";
                        break;

                    case 2:
                        str = "B";
                        break;

                    case 3:
                        str = "C";
                        break;

                    case 4:
                        str = "D";
                        break;

                    case 5:
                        str = "E";
                        break;

                    case 6:
                        str = "F";
                        break;

                    case 7:
                        str = "G";
                        break;

                    case 8:
                        str = "H";
                        break;

                    case 9:
                        str = "I";
                        break;
                }
            } else {
                switch (num) {
                    case 1:
                        str = "";
                        break;

                    case 2:
                        str = "A";
                        break;

                    case 3:
                        str = "B";
                        break;

                    case 4:
                        str = "C";
                        break;

                    case 5:
                        str = "D";
                        break;

                    case 6:
                        str = "E";
                        break;

                    case 7:
                        str = "F";
                        break;

                    case 8:
                        str = "G";
                        break;

                    case 9:
                        str = "H";
                        break;
                }
            }
            // Remainders 1 to 25 map to A to Y, and 0 maps to Z, which pairs with the shifted
            // prefix chosen above.
            switch (num2) {
                case 0:
                    return (str + "Z");

                case 1:
                    return (str + "A");

                case 2:
                    return (str + "B");

                case 3:
                    return (str + "C");

                case 4:
                    return (str + "D");

                case 5:
                    return (str + "E");

                case 6:
                    return (str + "F");

                case 7:
                    return (str + "G");

                case 8:
                    return (str + "H");

                case 9:
                    return (str + "I");

                case 10:
                    return (str + "J");

                case 11:
                    return (str + "K");

                case 12:
                    return (str + "L");

                case 13:
                    return (str + "M");

                case 14:
                    return (str + "N");

                case 15:
                    return (str + "O");

                case 0x10:
                    return (str + "P");

                case 0x11:
                    return (str + "Q");

                case 0x12:
                    return (str + "R");

                case 0x13:
                    return (str + "S");

                case 20:
                    return (str + "T");

                case 0x15:
                    return (str + "U");

                case 0x16:
                    return (str + "V");

                case 0x17:
                    return (str + "W");

                case 0x18:
                    return (str + "X");

                case 0x19:
                    return (str + "Y");
            }
            return str;
        }

        /// <summary>
        /// Returns trimmed text for string cells and the number's ToString for numeric cells.
        /// Formula, boolean, blank and error cells all give an empty string, so they never count as
        /// placeholders. Callers pass only non-null cells.
        /// </summary>
        public static string getCellValue(ICell cell) {
            switch (cell.CellType) {
                case CellType.String:
                    return cell.StringCellValue.Trim();

                case CellType.Numeric:
                    return cell.NumericCellValue.ToString();
            }
            return "";
        }

        /// <summary>
        /// Parses a template into an ETLSheet. Plain and picture placeholders go into Cells, list
        /// placeholders go into LstCell, and the rows per page and the list start row are recorded.
        /// The loaders call this on the same path they open as a workbook and use the positions it
        /// returns to decide where data is written.
        /// </summary>
        public static ETLSheet ReadExcelTemplate(string templateFile) {
            HSSFWorkbook book;
            // Any failure to open or parse the file is replaced by one fixed-message exception,
            // and the original is not attached as an inner exception.
            try {
                using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read)) {
                    // The HSSF workbook reads the whole stream in its constructor, so the file can
                    // be closed before any sheet is accessed.
                    book = new HSSFWorkbook(stream);
                }
            } catch {
                throw new Exception("读取模板失败，请重试！");
            }
            ETLSheet sheet = new ETLSheet();
            try {
                // Only the sheet that was active when the template was saved is scanned.
                HSSFSheet sheetAt = (HSSFSheet) book.GetSheetAt(book.ActiveSheetIndex);
                sheet.Cells = new List<ETLCell>();
                sheet.LstCell = new List<ETLCell>();
                // The scan bounds are inclusive: rows 0 to 100 and columns 0 to 200. A placeholder
                // outside that block is never recorded.
                int num = 100;
                int num2 = 200;
                sheet.sheetName = sheetAt.SheetName;
                for (int i = 0; i <= num; i++) {
                    for (int j = 0; j <= num2; j++) {
                        ETLCell item = new ETLCell();
                        HSSFRow row = (HSSFRow) sheetAt.GetRow(i);
                        if (row != null) {
                            HSSFCell cell = (HSSFCell) row.GetCell(j);
                            if (cell != null) {
                                string str = getCellValue(cell);
                                // The picture test runs first, so a cell containing that marker
                                // becomes type 1 even if it also holds a list marker or a tag.
                                if (str.Contains("[图片]")) {
                                    item.fldName = getCellValue(cell);
                                    item.fldValue = "";
                                    item.type = 1;
                                    item.picW = float.Parse(cell.Row.Height.ToString());
                                    item.picH = float.Parse(cell.Sheet.GetColumnWidth(cell.ColumnIndex).ToString());
                                    item.row = i;
                                    item.column = j;
                                    sheet.count++;
                                    sheet.Cells.Add(item);
                                } else if ((str.Contains("[列表") && str.Contains("]"))) {
                                    item.fldName = getCellValue(cell);
                                    item.fldValue = "";
                                    item.type = 2;
                                    item.row = i;
                                    item.column = j;
                                    sheet.lstNum++;
                                    sheet.rowStartNum = i;
                                    sheet.rowNum = ReadLstNum(item.fldName);
                                    sheet.count++;
                                    sheet.LstCell.Add(item);
                                } else if (str.Contains("<") && !str.Contains("[")) {
                                    item.fldName = getCellValue(cell);
                                    item.fldValue = "";
                                    item.type = 0;
                                    item.row = i;
                                    item.column = j;
                                    sheet.count++;
                                    sheet.Cells.Add(item);
                                }
                            }
                        }
                    }
                }
                sheet.sheetName = sheetAt.SheetName;
            } catch (Exception exception) {
                // Errors raised inside the scan, such as ReadLstNum rejecting a marker, get the
                // fixed prefix with the inner message appended.
                throw new Exception("模板定义错误，请检查！" + exception.Message);
            }
            return sheet;
        }

        /// <summary>
        /// Reads the page size from a list marker: the digits between the last '表' and the last
        /// ']'. For [列表10]&lt;Qty&gt;, startIndex lands on 表 and num2 on ], so the substring is 10.
        /// Its only caller in this class passes text already known to contain ']'.
        /// </summary>
        public static int ReadLstNum(string cellName) {
            int startIndex = 0;
            int num2 = 0;
            int result = 0;
            for (int i = 0; i < cellName.Length; i++) {
                if (cellName[i] == '表') {
                    startIndex = i;
                }
                if (cellName[i] == ']') {
                    num2 = i;
                }
            }
            int.TryParse(cellName.Substring(startIndex + 1, (num2 - startIndex) - 1), out result);
            // Text that is not a number and a literal 0 both leave result at 0 and are rejected. A
            // recorded list cell therefore always gives a positive rows-per-page value.
            if (result == 0) {
                throw new Exception("模板定义错误，请检查！");
            }
            return result;
        }

        /// <summary>
        /// Fills list cells only, spreading the first table's rows over as many copies of sheet 0
        /// as needed, rowNum rows per page. It returns just the generated file name, not the full
        /// path.
        /// </summary>
        public static string TypeLstLoadData(string templateFile, DataSet ds, string resultFile) {
            if (ds == null) {
                throw new Exception("没有得到数据集，请检查数据库！");
            }
            HSSFWorkbook book;
            try {
                using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read)) {
                    book = new HSSFWorkbook(stream);
                }
            } catch {
                throw new Exception("读取模板失败，请重试！");
            }
            HSSFSheet sheetAt = (HSSFSheet) book.GetSheetAt(book.ActiveSheetIndex);
            // The tick count becomes the file name. resultFile is treated as a folder and joined
            // with a backslash, so a folder C:\out yields C:\out\<ticks>.xls.
            string str = DateTime.Now.Ticks.ToString();
            resultFile = resultFile + @"\" + str + ".xls";
            // The template is parsed a second time here only for placeholder positions and rowNum.
            // The workbook opened above is the one that gets filled.
            ETLSheet sheet = ReadExcelTemplate(templateFile);
            // rowNum stays 0 when the template has no list cell, and the page-count division below
            // then throws DivideByZeroException, so a list cell is required.
            int rowNum = sheet.rowNum;
            try {
                int num3 = 0;
                // Page count is (rows - 1) / rowNum + 1. With 25 rows and 10 rows per page this gives 3.
                // Only one page means no cloning is needed.
                int num4 = ((ds.Tables[0].Rows.Count - 1) / rowNum) + 1;
                // An empty table gives (0 - 1) / rowNum + 1 = 1, because integer division
                // truncates -1/10 to 0, so it takes the single-page branch.
                if (num4 != 1) {
                    // CloneSheet(0) appends copies of the first sheet after the existing ones. All
                    // num4 sheets exist before any data is written, so every page starts from the
                    // unfilled template.
                    for (int k = 1; k < num4; k++) {
                        book.CloneSheet(0);
                    }
                    // Select() with no filter returns the table's rows as an array, indexed below
                    // by data row number.
                    DataRow[] rowArray = ds.Tables[0].Select();
                    for (int m = 0; m < ds.Tables[0].Columns.Count; m++) {
                        foreach (ETLCell cell in sheet.LstCell) {
                            // A cell passes here if the tag appears anywhere in it. The check
                            // below compares only the text between the last '<' and the last '>',
                            // so in a cell holding <A><B> only column B is written.
                            if (cell.fldName.Contains("<" + ds.Tables[0].Columns[m].ColumnName + ">")) {
                                int startIndex = 0;
                                int num7 = 0;
                                for (int n = 0; n < cell.fldName.Length; n++) {
                                    if (cell.fldName[n] == '<') {
                                        startIndex = n;
                                    }
                                    if (cell.fldName[n] == '>') {
                                        num7 = n;
                                    }
                                }
                                if (cell.fldName.Substring(startIndex + 1, (num7 - startIndex) - 1) == ds.Tables[0].Columns[m].ColumnName) {
                                    for (int num9 = 0; num9 < ds.Tables[0].Rows.Count; num9++) {
                                        // The target sheet changes only at multiples of rowNum.
                                        // Row 0 is such a multiple, so sheetAt is set on the first
                                        // iteration.
                                        if ((num9 % rowNum) == 0) {
                                            sheetAt = (HSSFSheet) book.GetSheetAt(num9 / rowNum);
                                        }
                                        // Row offsets restart on each page, so this equals
                                        // cell.row + num9 % rowNum. With cell.row 5 and rowNum 10,
                                        // data row 23 goes to sheet index 2 at row 8.
                                        num3 = (cell.row + num9) - ((num9 / rowNum) * rowNum);
                                        IRow row = null;
                                        row = sheetAt.GetRow(num3);
                                        if (row == null) {
                                            row = sheetAt.CreateRow(num3);
                                        }
                                        ICell cell2 = null;
                                        cell2 = row.GetCell(cell.column);
                                        if (cell2 == null) {
                                            cell2 = row.CreateCell(cell.column);
                                        }
                                        // Values are written as trimmed strings, and a DBNull
                                        // field becomes an empty string.
                                        cell2.SetCellValue(rowArray[num9][m].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // With one page the row count is at most rowNum, so num14 / rowNum is always 0
                    // and every row lands on sheet 0 at cell.row + num14.
                    DataRow[] rowArray2 = ds.Tables[0].Select();
                    for (int num10 = 0; num10 < ds.Tables[0].Columns.Count; num10++) {
                        foreach (ETLCell cell2 in sheet.LstCell) {
                            if (cell2.fldName.Contains("<" + ds.Tables[0].Columns[num10].ColumnName + ">")) {
                                int num11 = 0;
                                int num12 = 0;
                                for (int num13 = 0; num13 < cell2.fldName.Length; num13++) {
                                    if (cell2.fldName[num13] == '<') {
                                        num11 = num13;
                                    }
                                    if (cell2.fldName[num13] == '>') {
                                        num12 = num13;
                                    }
                                }
                                if (cell2.fldName.Substring(num11 + 1, (num12 - num11) - 1) == ds.Tables[0].Columns[num10].ColumnName) {
                                    for (int num14 = 0; num14 < ds.Tables[0].Rows.Count; num14++) {
                                        if ((num14 % rowNum) == 0) {
                                            sheetAt = (HSSFSheet) book.GetSheetAt(num14 / rowNum);
                                        }
                                        int row = (cell2.row + num14) - ((num14 / rowNum) * rowNum);
                                        setCellValue(sheetAt, row, cell2.column, rowArray2[num14][num10].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                }
                // Every page, including a lone one, is renamed 第i页 with i counting from 1, which
                // replaces the template's sheet name.
                for (int i = 1; i <= num4; i++) {
                    sheetAt = (HSSFSheet) book.GetSheetAt(i - 1);
                    book.SetSheetName(i - 1, "第" + i.ToString() + "页");
                }
                // FileMode.Create replaces any file already at that path.
                using (FileStream stream2 = new FileStream(resultFile, FileMode.Create, FileAccess.Write)) {
                    book.Write(stream2);
                    stream2.Close();
                    stream2.Dispose();
                }
            } catch (Exception exception) {
                throw exception;
            }
            return (str + ".xls");
        }

        /// <summary>
        /// Expects exactly two tables: one with header values for plain fields and one with list
        /// rows. If Tables[0] has exactly one row it is the header and Tables[1] the list;
        /// otherwise the roles swap, so a one-row list in Tables[0] is taken as the header. Paging
        /// and list placement follow the same rules as TypeLstLoadData.
        /// </summary>
        public string TypeMixLoadData(string templateFile, DataSet ds, string resultFile) {
            if (ds.Tables.Count != 2) {
                throw new Exception("没有得到有效数据集，请检查数据库！");
            }
            DataTable table = null;
            DataTable table2 = null;
            if (ds.Tables[0].Rows.Count == 1) {
                table = ds.Tables[0];
                table2 = ds.Tables[1];
            } else {
                table = ds.Tables[1];
                table2 = ds.Tables[0];
            }
            HSSFWorkbook book;
            try {
                using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read)) {
                    book = new HSSFWorkbook(stream);
                }
            } catch {
                throw new Exception("读取模板失败，请重试！");
            }
            HSSFSheet sheetAt = (HSSFSheet) book.GetSheetAt(book.ActiveSheetIndex);
            string str = DateTime.Now.Ticks.ToString();
            resultFile = resultFile + @"\" + str + ".xls";
            ETLSheet sheet = ReadExcelTemplate(templateFile);
            object missing = Missing.Value;
            int rowNum = sheet.rowNum;
            try {
                // Page count is based on the list table only, using the same (rows - 1) / rowNum + 1
                // rule as the list-only fill.
                int num3 = ((table2.Rows.Count - 1) / rowNum) + 1;
                // With several pages, header fields are written onto every cloned page, not just
                // the first.
                if (num3 != 1) {
                    for (int k = 1; k < num3; k++) {
                        book.CloneSheet(0);
                    }
                    // Each header row is applied in turn, so if the header table has several rows,
                    // the last row's values stay in each field.
                    foreach (DataRow row in table.Rows) {
                        for (int m = 0; m < table.Columns.Count; m++) {
                            foreach (ETLCell cell in sheet.Cells) {
                                // Header fields match only when the cell text is exactly <Column>,
                                // so a plain cell with extra text around the tag is left
                                // unchanged.
                                if (cell.fldName == ("<" + table.Columns[m].ColumnName + ">")) {
                                    // Writes the same header value at the same template position
                                    // on each of the num3 pages.
                                    for (int num5 = 1; num5 <= num3; num5++) {
                                        sheetAt = (HSSFSheet) book.GetSheetAt(num5 - 1);
                                        setCellValue(sheetAt, cell.row, cell.column, row[m].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                    // The list fill follows the rules in TypeLstLoadData: exact name between the
                    // last angle brackets, a sheet switch every rowNum rows, and the row offset
                    // restarting on each page.
                    DataRow[] rowArray = table2.Select();
                    for (int n = 0; n < table2.Columns.Count; n++) {
                        foreach (ETLCell cell in sheet.LstCell) {
                            if (cell.fldName.Contains("<" + table2.Columns[n].ColumnName + ">")) {
                                int num7 = 0;
                                int num8 = 0;
                                for (int num9 = 0; num9 < cell.fldName.Length; num9++) {
                                    if (cell.fldName[num9] == '<') {
                                        num7 = num9;
                                    }
                                    if (cell.fldName[num9] == '>') {
                                        num8 = num9;
                                    }
                                }
                                if (cell.fldName.Substring(num7 + 1, (num8 - num7) - 1) == table2.Columns[n].ColumnName) {
                                    for (int num10 = 0; num10 < table2.Rows.Count; num10++) {
                                        if ((num10 % rowNum) == 0) {
                                            sheetAt = (HSSFSheet) book.GetSheetAt(num10 / rowNum);
                                        }
                                        int row = (cell.row + num10) - ((num10 / rowNum) * rowNum);
                                        setCellValue(sheetAt, row, cell.column, rowArray[num10][n].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                } else {
                    // Single page: header values go only to the template's active sheet.
                    foreach (DataRow row in table.Rows) {
                        for (int m = 0; m < table.Columns.Count; m++) {
                            foreach (ETLCell cell in sheet.Cells) {
                                if (cell.fldName == ("<" + table.Columns[m].ColumnName + ">")) {
                                    setCellValue(sheetAt, cell.row, cell.column, row[m].ToString().Trim());
                                }
                            }
                        }
                    }
                    DataRow[] rowArray = table2.Select();
                    for (int n = 0; n < table2.Columns.Count; n++) {
                        foreach (ETLCell cell in sheet.LstCell) {
                            if (cell.fldName.Contains("<" + table2.Columns[n].ColumnName + ">")) {
                                int num7 = 0;
                                int num8 = 0;
                                for (int num9 = 0; num9 < cell.fldName.Length; num9++) {
                                    if (cell.fldName[num9] == '<') {
                                        num7 = num9;
                                    }
                                    if (cell.fldName[num9] == '>') {
                                        num8 = num9;
                                    }
                                }
                                if (cell.fldName.Substring(num7 + 1, (num8 - num7) - 1) == table2.Columns[n].ColumnName) {
                                    for (int num10 = 0; num10 < table2.Rows.Count; num10++) {
                                        if ((num10 % rowNum) == 0) {
                                            sheetAt = (HSSFSheet) book.GetSheetAt(num10 / rowNum);
                                        }
                                        int row = (cell.row + num10) - ((num10 / rowNum) * rowNum);
                                        setCellValue(sheetAt, row, cell.column, rowArray[num10][n].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                    book.SetSheetName(0, sheet.sheetName);
                }
                for (int i = 1; i <= num3; i++) {
                    sheetAt = (HSSFSheet) book.GetSheetAt(i - 1);
                    book.SetSheetName(i - 1, "第" + i.ToString() + "页");
                }
                using (FileStream stream2 = new FileStream(resultFile, FileMode.Create, FileAccess.Write)) {
                    book.Write(stream2);
                    stream2.Close();
                    stream2.Dispose();
                }
            } catch (Exception exception) {
                throw exception;
            }
            return (str + ".xls");
        }

        /// <summary>
        /// Same fill as the two-table overload, but the header values come from dsNull.Tables[0]
        /// and the list rows from dsLst.Tables[0], so no table roles are guessed. Both DataSets
        /// must be non-null. Here the template is parsed before the workbook is opened, and read
        /// failures of either kind propagate through the outer try.
        /// </summary>
        public string TypeMixLoadData(string templateFile, DataSet dsNull, DataSet dsLst, string resultFile) {
            HSSFSheet sheetAt = null;
            if ((dsNull == null) || (dsLst == null)) {
                throw new Exception("没有得到数据集，请检查数据库！");
            }
            string str = DateTime.Now.Ticks.ToString();
            resultFile = resultFile + @"\" + str + ".xls";
            ETLSheet sheet = ReadExcelTemplate(templateFile);
            object missing = Missing.Value;
            int rowNum = sheet.rowNum;
            try {
                HSSFWorkbook book;
                try {
                    using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read)) {
                        book = new HSSFWorkbook(stream);
                    }
                } catch {
                    throw new Exception("读取模板失败，请重试！");
                }
                sheetAt = (HSSFSheet) book.GetSheetAt(book.ActiveSheetIndex);
                // Page count comes from the list table alone: 25 list rows with rowNum 10 give 3
                // pages.
                int num3 = ((dsLst.Tables[0].Rows.Count - 1) / rowNum) + 1;
                if (num3 != 1) {
                    for (int k = 1; k < num3; k++) {
                        book.CloneSheet(0);
                    }
                    // Header values are written at each field's position on every page. With
                    // several header rows, the last row's values remain.
                    foreach (DataRow row in dsNull.Tables[0].Rows) {
                        for (int m = 0; m < dsNull.Tables[0].Columns.Count; m++) {
                            foreach (ETLCell cell in sheet.Cells) {
                                if (cell.fldName == ("<" + dsNull.Tables[0].Columns[m].ColumnName + ">")) {
                                    for (int num5 = 1; num5 <= num3; num5++) {
                                        sheetAt = (HSSFSheet) book.GetSheetAt(num5 - 1);
                                        setCellValue(sheetAt, cell.row, cell.column, row[m].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                    DataRow[] rowArray = dsLst.Tables[0].Select();
                    for (int n = 0; n < dsLst.Tables[0].Columns.Count; n++) {
                        foreach (ETLCell cell in sheet.LstCell) {
                            if (cell.fldName.Contains("<" + dsLst.Tables[0].Columns[n].ColumnName + ">")) {
                                int num7 = 0;
                                int num8 = 0;
                                for (int num9 = 0; num9 < cell.fldName.Length; num9++) {
                                    if (cell.fldName[num9] == '<') {
                                        num7 = num9;
                                    }
                                    if (cell.fldName[num9] == '>') {
                                        num8 = num9;
                                    }
                                }
                                if (cell.fldName.Substring(num7 + 1, (num8 - num7) - 1) == dsLst.Tables[0].Columns[n].ColumnName) {
                                    for (int num10 = 0; num10 < dsLst.Tables[0].Rows.Count; num10++) {
                                        if ((num10 % rowNum) == 0) {
                                            sheetAt = (HSSFSheet) book.GetSheetAt(num10 / rowNum);
                                        }
                                        int row = (cell.row + num10) - ((num10 / rowNum) * rowNum);
                                        setCellValue(sheetAt, row, cell.column, rowArray[num10][n].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                } else {
                    foreach (DataRow row in dsNull.Tables[0].Rows) {
                        for (int m = 0; m < dsNull.Tables[0].Columns.Count; m++) {
                            foreach (ETLCell cell in sheet.Cells) {
                                // In the one-page case the active sheet, the one ReadExcelTemplate
                                // scanned, is the one that receives header values.
                                sheetAt = (HSSFSheet) book.GetSheetAt(book.ActiveSheetIndex);
                                if (cell.fldName == ("<" + dsNull.Tables[0].Columns[m].ColumnName + ">")) {
                                    setCellValue(sheetAt, cell.row, cell.column, row[m].ToString().Trim());
                                }
                            }
                        }
                    }
                    // List rows are placed with the same page and offset arithmetic as the other
                    // loaders. With one page, all rows land on sheet 0.
                    DataRow[] rowArray = dsLst.Tables[0].Select();
                    for (int n = 0; n < dsLst.Tables[0].Columns.Count; n++) {
                        foreach (ETLCell cell in sheet.LstCell) {
                            if (cell.fldName.Contains("<" + dsLst.Tables[0].Columns[n].ColumnName + ">")) {
                                int num7 = 0;
                                int num8 = 0;
                                for (int num9 = 0; num9 < cell.fldName.Length; num9++) {
                                    if (cell.fldName[num9] == '<') {
                                        num7 = num9;
                                    }
                                    if (cell.fldName[num9] == '>') {
                                        num8 = num9;
                                    }
                                }
                                if (cell.fldName.Substring(num7 + 1, (num8 - num7) - 1) == dsLst.Tables[0].Columns[n].ColumnName) {
                                    for (int num10 = 0; num10 < dsLst.Tables[0].Rows.Count; num10++) {
                                        if ((num10 % rowNum) == 0) {
                                            sheetAt = (HSSFSheet) book.GetSheetAt(num10 / rowNum);
                                        }
                                        int row = (cell.row + num10) - ((num10 / rowNum) * rowNum);
                                        setCellValue(sheetAt, row, cell.column, rowArray[num10][n].ToString().Trim());
                                    }
                                }
                            }
                        }
                    }
                    book.SetSheetName(0, sheet.sheetName);
                }
                for (int i = 1; i <= num3; i++) {
                    sheetAt = (HSSFSheet) book.GetSheetAt(i - 1);
                    book.SetSheetName(i - 1, "第" + i.ToString() + "页");
                }
                using (FileStream stream2 = new FileStream(resultFile, FileMode.Create, FileAccess.Write)) {
                    book.Write(stream2);
                    stream2.Close();
                    stream2.Dispose();
                }
            } catch (Exception exception) {
                throw exception;
            }
            return (str + ".xls");
        }

        /// <summary>
        /// Fills only plain fields on the active sheet, with no paging and no list handling. Unlike
        /// the other loaders, values are written without trimming. With several data rows, each
        /// field ends with the last row's value. Sheet 0 is named after the scanned sheet before
        /// saving, and the returned value is the generated file name.
        /// </summary>
        public static string TypeNullLoadData(string templateFile, DataSet ds, string resultFile) {
            HSSFSheet sheetAt = null;
            HSSFWorkbook book;
            if (ds == null) {
                throw new Exception("没有得到数据集，请检查数据库！");
            }
            try {
                using (FileStream stream = new FileStream(templateFile, FileMode.Open, FileAccess.Read)) {
                    book = new HSSFWorkbook(stream);
                }
            } catch {
                throw new Exception("读取模板失败，请重试！");
            }
            string str = DateTime.Now.Ticks.ToString();
            resultFile = resultFile + @"\" + str + ".xls";
            ETLSheet sheet = ReadExcelTemplate(templateFile);
            object missing = Missing.Value;
            try {
                sheetAt = (HSSFSheet) book.GetSheetAt(book.ActiveSheetIndex);
                foreach (DataRow row in ds.Tables[0].Rows) {
                    for (int i = 0; i < ds.Tables[0].Columns.Count; i++) {
                        foreach (ETLCell cell in sheet.Cells) {
                            if (cell.fldName == ("<" + ds.Tables[0].Columns[i].ColumnName + ">")) {
                                setCellValue(sheetAt, cell.row, cell.column, row[i].ToString());
                            }
                        }
                    }
                }
                book.SetSheetName(0, sheet.sheetName);
                using (FileStream stream2 = new FileStream(resultFile, FileMode.Create, FileAccess.Write)) {
                    book.Write(stream2);
                    stream2.Close();
                    stream2.Dispose();
                }
            } catch (Exception exception) {
                throw exception;
            }
            return (str + ".xls");
        }

        public static string TypePicLoadData(string templateFile, DataSet ds, string resultFile) {
            return "";
        }
    }
    /// <summary>
    /// One placeholder found in the template: its zero-based row and column, the trimmed cell text
    /// in fldName, and type 0, 1 or 2 for plain, picture or list, matching ExcelCellType.
    /// ReadExcelTemplate sets fldValue to empty and fills picW and picH only for picture cells.
    /// </summary>
    public class ETLCell {
        public int column;
        public string fldName;
        public string fldValue;
        public float picH;
        public float picW;
        public int row;
        public short type;
    }

    /// <summary>
    /// Result of one template scan. Cells holds plain and picture placeholders, LstCell holds list
    /// placeholders, and count is their combined total. lstNum counts list cells, while rowNum and
    /// rowStartNum come from the last list cell scanned; rowNum stays 0 when there is none.
    /// </summary>
    public class ETLSheet {
        public List<ETLCell> Cells;
        public int count;
        public List<ETLCell> LstCell;
        public int lstNum;
        public int rowNum;
        public int rowStartNum;
        public string sheetName;
    }

    /// <summary>
    /// These values match the numeric type codes ReadExcelTemplate assigns to ETLCell.type.
    /// </summary>
    public enum ExcelCellType : short {
        // Fields
        EXCEL_LST = 2,
        EXCEL_NULL = 0,
        EXCEL_PIC = 1
    }
}
