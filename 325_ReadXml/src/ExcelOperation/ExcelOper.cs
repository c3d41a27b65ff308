/*
 * Fills an .xls template with values from a DataSet. NPOI loads the template into a static
 * workbook field, then ReadExcelTemplate scans every sheet for two kinds of tag and files each one
 * under the sheet whose data it targets: card tags take a single value and list tags take a block
 * of rows. For each sheet, card tags get the first row of their matching table. List tags get
 * filtered tables; rows are inserted so each block fits, and the stored row positions of later
 * tags are shifted to follow. Finally the workbook is saved, and it can also be turned into an
 * HTML preview through Excel interop. Every call replaces the shared workbook, so
 * initializeWorkBook must run before any other step.
 */
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ExcelOperation
{
    public static class ExcelOper
    {
        /// <summary>
        /// Workbook being filled; set by initializeWorkBook and read by every helper below until
        /// saveFile writes it out.
        /// </summary>
        private static HSSFWorkbook hssfworkbook = null;
        /// <summary>
        /// Cells in this list are re-evaluated by saveFile just before the workbook is written.
        /// </summary>
        private static List<ICell> formulaCells = new List<ICell>();

        /// <summary>
        /// The template must be in the binary .xls format that HSSFWorkbook reads; the preview step
        /// runs only when previewHtmlFile is non-empty.
        /// </summary>
        public static void exportXls(string templateFile, DataSet dataSet, string resultFile, string previewHtmlFile, bool overwritePreviewFile, string additionalFile)
        {
            _exportXls(templateFile, dataSet, resultFile, previewHtmlFile, overwritePreviewFile, additionalFile);
        }

        private static void _exportXls(string templateFile, DataSet dataSet, string resultFile, string previewHtmlFile, bool overwritePreviewFile, string additionalFile)
        {
            // Loading must come first, because ReadExcelTemplate and every writer work on the
            // static workbook this sets.
            initializeWorkBook(templateFile);
            // One entry per sheet, indexed by sheet position, each holding the tags whose data
            // lands on that sheet.
            List<xlsInfo> allTagList = ReadExcelTemplate();

            allTagList.ForEach((allTagInSingleSheet) =>
            {
                // The sheet being filled is the target sheet; a tag's own text may sit on a
                // different sheet (tagSheetIndex).
                ISheet sheet = hssfworkbook.GetSheetAt(allTagInSingleSheet.sheetIndex);
                int sheetIndex = allTagInSingleSheet.sheetIndex;

                #region 卡片处理
                List<cardItem> cardItems = allTagInSingleSheet.cardItems;
                for (int cardsIndex = 0; cardsIndex < cardItems.Count; cardsIndex++)
                {
                    cardItem cardTags = cardItems[cardsIndex];
                    bool isExist = false;
                    for (int j = 0; j < dataSet.Tables.Count; j++)
                    {
                        // A tag with no data set name matches only the first table; otherwise the
                        // table name must equal the tag's name. If several tables match, the last
                        // one written wins.
                        if ((j == 0 && cardTags.dsName == "") || dataSet.Tables[j].TableName == cardTags.dsName)
                        {
                            // Applies the tag's [key=value] conditions; a tag without conditions
                            // gets the table itself.
                            DataTable dt = filterDateTable(dataSet.Tables[j], cardItems[cardsIndex].dicts);
                            // Only the first row is used, so the column must exist and at least
                            // one row must survive the filter.
                            if (dt.Columns.Contains(cardTags.dsColName) && dt.Rows.Count > 0)
                            {
                                // A column of -1 means the tag had no (ColRow) target, so the
                                // value goes into the tag's own cell.
                                if (cardTags.col == -1)
                                {
                                    // When the tag is the whole cell text, the raw value is
                                    // written so numbers and dates keep their type; otherwise only
                                    // the tag text inside the cell is replaced by the value's
                                    // string form. getCellValue trims, so surrounding spaces do
                                    // not affect the length test.
                                    if (cardTags.fullTag.Length == getCellValue(sheet, cardTags.tagRow, cardTags.tagCol).Length)
                                        setCellValue(sheet, cardTags.tagRow, cardTags.tagCol, dt.Rows[0][cardTags.dsColName]);
                                    else
                                        setCellValue(sheet, cardTags.tagRow, cardTags.tagCol, getCellValue(sheet, cardTags.tagRow, cardTags.tagCol).Replace(cardTags.fullTag, dt.Rows[0][cardTags.dsColName].ToString()));
                                }
                                else
                                {
                                    //查询的结果不会只有一行
                                    setCellValue(sheet, cardTags.tagRow, cardTags.tagCol, "");
                                    // The tag cell was cleared first, so only the target cell
                                    // shows the value.
                                    setCellValue(sheet, cardTags.row, cardTags.col, dt.Rows[0][cardTags.dsColName]);
                                }
                                isExist = true;
                            }
                        }
                    }
                    // If no table, column or row matched, the tag text is replaced by two spaces
                    // so the placeholder does not appear in the output.
                    if (!isExist)
                    {
                        setCellValue(sheet, cardTags.tagRow, cardTags.tagCol, getCellValue(sheet, cardTags.tagRow, cardTags.tagCol).Replace(cardTags.fullTag, "  "));
                    }
                }

                #endregion 卡片处理

                #region 表格处理 datasource赋值
                List<listItem> listItems = allTagInSingleSheet.listItems;

                for (int tableIndex = 0; tableIndex < listItems.Count; tableIndex++)
                {
                    listItem currTag = listItems[tableIndex];
                    // The tag text is cleared on the sheet where it was typed, which can differ
                    // from the target sheet.
                    setCellValue(hssfworkbook.GetSheetAt(currTag.tagSheetIndex), currTag.tagRow, currTag.tagCol, "");
                    for (int j = 0; j < dataSet.Tables.Count; j++)
                    {
                        if ((j == 0 && currTag.dsName == "") || dataSet.Tables[j].TableName == currTag.dsName)
                        {
                            // If no table matches, dataSource stays null and the tag's cells are
                            // later blanked.
                            listItems[tableIndex].dataSource = filterDateTable(dataSet.Tables[j], listItems[tableIndex].conditions);
                        }
                    }
                }

                List<insertNewRowsTempClass> insertNewRowsTempList = new List<insertNewRowsTempClass>();
                for (int tableIndex = 0; tableIndex < listItems.Count; tableIndex++)
                {
                    listItem currTag = listItems[tableIndex];
                    // An endRow of -1 means the tag's trailing brackets were empty, so the block
                    // size comes from the data. Tags that start on the same row are grouped,
                    // because one insertion has to serve all of them.
                    if (currTag.endRow == -1)
                    {
                        insertNewRowsTempClass inrc = null;
                        insertNewRowsTempList.ForEach((item) =>
                        {
                            if (item.startRow == currTag.startRow) inrc = item;
                        });
                        if (inrc == null)
                        {
                            inrc = new insertNewRowsTempClass() { startRow = currTag.startRow };
                            insertNewRowsTempList.Add(inrc);
                        }

                        if (currTag.dataSource != null)
                        {
                            DataTable dt = currTag.dataSource;
                            // Tags without a data source add no count and keep endRow at -1, so no
                            // placeholder rows are written for them.
                            inrc.dataSourceRowCount.Add(dt.Rows.Count);
                            // endRow is exclusive. For example, a start of 4 with 3 data rows
                            // gives endRow 7, covering rows 4–6.
                            currTag.endRow = currTag.startRow + dt.Rows.Count;
                        }
                    }
                }
                //将需要插入新行排序，便于从最上方开始插入新行
                insertNewRowsTempList.Sort((i1, i2) => { return i1.startRow - i2.startRow; });
                //开始插入新行
                for (int i = 0; i < insertNewRowsTempList.Count; i++)
                {
                    int tempRowCount = 0;
                    insertNewRowsTempClass insert = insertNewRowsTempList[i];
                    // The group grows to its largest table. For example, counts of 3 and 7 on the
                    // same row insert room for 7 rows.
                    insert.dataSourceRowCount.ForEach((item2) => { if (item2 > tempRowCount) tempRowCount = item2; });
                    // When every table in the group is empty, nothing is inserted and the template
                    // row is left as it is.
                    if (tempRowCount == 0) continue;
                    insertRowWithCopyingFirstRowStyle(hssfworkbook.GetSheetAt(allTagInSingleSheet.sheetIndex), insert.startRow, tempRowCount);
                    // Tag positions stored below the start row move down by tempRowCount − 1, the
                    // number of rows actually added.
                    updateAllTagInSingleSheetAfterInsertNewRows(allTagList, sheetIndex, tempRowCount, insert.startRow);
                    // The group list keeps its own copies of the start rows, so later groups are
                    // shifted here as well. Because of the earlier sort, only groups further down
                    // need to move.
                    for (int j = i + 1; j < insertNewRowsTempList.Count; j++)
                        insertNewRowsTempList[j].startRow += tempRowCount - 1;
                }
                #endregion 表格处理 datasource赋值

                #region 表格处理 数据placeholder
                // Second pass: writes each list's values and applies its merge attribute, using
                // positions that already include every insertion.
                listItems.ForEach(listTags =>
                    {
                        // A {col=...} attribute lists column letters separated by commas; each
                        // listed column is merged vertically over the block's rows.
                        string colsString = listTags.findSingleAttr("col");
                        if (colsString != string.Empty)
                        {
                            foreach (var item in colsString.Split(','))
                            {
                                int idx = calcXlsCol(item);
                                // Columns beyond 254 are skipped, which keeps the index inside the
                                // .xls column range. An empty block (endRow not above startRow)
                                // gets no merge.
                                if (idx > -1 && idx < 255 && listTags.endRow > listTags.startRow)
                                {
                                    // CellRangeAddress bounds are inclusive, hence endRow − 1.
                                    CellRangeAddress region = new CellRangeAddress(listTags.startRow, listTags.endRow - 1, idx, idx);
                                    sheet.AddMergedRegion(region);
                                }
                            }
                        }


                        // Each listed data column maps to one sheet column, in order, starting at
                        // startCol. For example, <ds.a,b>(C5) writes column a into C and b into D.
                        for (int i = listTags.startRow; i < listTags.endRow; i++)
                        {
                            DataTable dt = listTags.dataSource;
                            for (int j = listTags.startCol; j < listTags.startCol + listTags.dsColNames.Count; j++)
                            {
                                if (dt != null && dt.Columns.Contains(listTags.dsColNames[j - listTags.startCol]))
                                {
                                    // A fixed [rowcount] larger than the data blanks the surplus
                                    // rows. For example, [5] with 3 data rows clears the last 2
                                    // rows of the block.
                                    if (dt.Rows.Count > 0 && i - listTags.startRow < dt.Rows.Count)
                                        setCellValue(sheet, i, j, dt.Rows[i - listTags.startRow][listTags.dsColNames[j - listTags.startCol]]);
                                    else
                                        setCellValue(sheet, i, j, "");
                                }
                                else
                                {
                                    // Blanked as well when there is no data source or the column
                                    // is missing, so no tag text remains.
                                    setCellValue(sheet, i, j, "");
                                }
                            }
                        }
                    }
                );
                #endregion 表格处理 数据placeholder
            });

            //输出excel
            saveFile(resultFile);
            // The preview is made from the saved file, so saving must come first.
            if (!string.IsNullOrEmpty(previewHtmlFile))
                _exportXlsToHtml(resultFile, previewHtmlFile, overwritePreviewFile, additionalFile);
        }

        /// <summary>
        /// Re-evaluates the collected formula cells, then writes the whole workbook, overwriting
        /// any existing file at the path.
        /// </summary>
        private static void saveFile(string resultFile)
        {
            //通知excel公式重算
            for (int i = 0; i < formulaCells.Count; i++)
            {
                // A new evaluator is created for each cell, and EvaluateInCell replaces the
                // formula with its computed value.
                HSSFFormulaEvaluator fe = new HSSFFormulaEvaluator(hssfworkbook);
                fe.EvaluateInCell(formulaCells[i]);
            }

            using (FileStream fileStream = new FileStream(resultFile, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                hssfworkbook.Write(fileStream);
                fileStream.Close();
                fileStream.Dispose();

                hssfworkbook.GetAllEmbeddedObjects();
            }
        }

        /// <summary>
        /// Returns the rows whose column text equals each condition value. The input table is
        /// returned as it is when there are no conditions; otherwise a copy is filtered, so the
        /// caller's DataSet is never changed.
        /// </summary>
        private static DataTable filterDateTable(DataTable dt, Dictionary<string, string> dict)
        {
            if (dict.Count == 0) return dt;
            dt = dt.Copy();
            dict.ToList().ForEach((item) =>
            {
                // A condition naming a column the table lacks is ignored, not treated as a
                // mismatch.
                if (dt.Columns.Contains(item.Key))
                {
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // Values are compared as strings, so DBNull only matches an empty
                        // condition value and a numeric 5 matches only "5".
                        if (dt.Rows[i][item.Key].ToString() != item.Value)
                        {
                            // The index steps back so that the row moved into slot i is also
                            // checked.
                            dt.Rows.RemoveAt(i--);
                        }
                    }
                }
            });
            return dt;
        }

        /// <summary>
        /// Builds a new style with thin black borders on all four sides; each of "top", "left",
        /// "bottom" and "right" found in direction makes that side medium. For example, "top,left"
        /// thickens two sides. Each call adds a new style to the workbook.
        /// </summary>
        private static ICellStyle initBorderStyle(string direction)
        {
            ICellStyle style = hssfworkbook.CreateCellStyle();
            style.BorderBottom = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;
            style.BorderLeft = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            NPOI.HSSF.Util.HSSFColor.Black black = new NPOI.HSSF.Util.HSSFColor.Black();
            style.BottomBorderColor = style.TopBorderColor = style.LeftBorderColor = style.RightBorderColor = black.Indexed;

            if (direction.Contains("top")) style.BorderTop = BorderStyle.Medium;
            if (direction.Contains("left")) style.BorderLeft = BorderStyle.Medium;
            if (direction.Contains("bottom")) style.BorderBottom = BorderStyle.Medium;
            if (direction.Contains("right")) style.BorderRight = BorderStyle.Medium;
            return style;
        }

        /// <summary>
        /// Writes the value and then replaces the cell's whole style with the border style, so the
        /// previous format is lost.
        /// </summary>
        private static void setCellValue(ISheet s, int row, int col, string value, string direction)
        {
            ICell cell = setCellValue(s, row, col, value);
            cell.CellStyle = initBorderStyle(direction);
        }

        /// <summary>
        /// Creates the row and cell when absent and picks the cell value type from the runtime type
        /// of value. float, double, int and decimal become numbers. DBNull becomes an empty string,
        /// and any other type, such as long or bool, is stored as its text.
        /// </summary>
        private static ICell setCellValue(ISheet s, int row, int col, object value)
        {
            IRow r = null;
            r = s.GetRow(row);
            if (r == null)
            {
                r = s.CreateRow(row);
            }
            ICell cell = null;
            cell = r.GetCell(col);
            if (cell == null)
            {
                cell = r.CreateCell(col);
            }
            if (value.GetType() == typeof(float) ||
                value.GetType() == typeof(double) ||
                value.GetType() == typeof(int) ||
                value.GetType() == typeof(System.Decimal))
            {
                cell.SetCellValue(Convert.ToDouble(value));
            }
            else if (value.GetType() == typeof(string))
            {
                cell.SetCellValue(value.ToString());
            }
            else if (value.GetType() == typeof(DateTime))
            {
                // Stored as an Excel date serial; how it displays depends on the cell's existing
                // format.
                cell.SetCellValue(Convert.ToDateTime(value));
            }
            else if (value.GetType() == typeof(DBNull))
            {
                cell.SetCellValue("");
            }
            else
            {
                cell.SetCellValue(value.ToString());
            }
            return cell;
        }

        /// <summary>
        /// Returns a cell as text. Numbers use double.ToString (3 gives "3"), strings are trimmed,
        /// and formula, boolean, blank, error, missing-row and missing-cell cases all give "".
        /// </summary>
        private static string getCellValue(ISheet s, int row, int col)
        {
            IRow row1 = s.GetRow(row);
            if (row1 != null)
            {
                ICell cell = row1.GetCell(col);
                if (cell != null)
                {
                    switch (cell.CellType)
                    {
                        case CellType.Numeric:
                            return ((HSSFCell)cell).NumericCellValue.ToString();
                        case CellType.String:
                            return ((HSSFCell)cell).StringCellValue.Trim();
                        default:
                            return "";
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Makes the block at firstLine span insertRowCount rows by adding insertRowCount − 1 rows
        /// under it. Each new row copies the style and cell type of the template row, but not its
        /// values.
        /// </summary>
        private static void insertRowWithCopyingFirstRowStyle(ISheet sheet, int firstLine, int insertRowCount)
        {
            // With 0, the shift below would be −1 and would move the rows under the template
            // upward.
            if (insertRowCount == 0) return;//警告：不能插入0行，否则后果不堪设想（）
            IRow firstLineRow = sheet.GetRow(firstLine);

            // Only horizontal merges lying wholly on the template row are recorded, so each new
            // row can get the same merges.
            List<int> columnMergeStartList = new List<int>();
            List<int> columnMergeEndList = new List<int>();
            for (int i = 0; i < sheet.NumMergedRegions; i++)
            {
                CellRangeAddress crd = sheet.GetMergedRegion(i);
                if (crd.FirstRow == firstLine && crd.FirstRow == crd.LastRow && crd.LastColumn > crd.FirstColumn)
                {
                    columnMergeStartList.Add(crd.FirstColumn);
                    columnMergeEndList.Add(crd.LastColumn);
                }
            }

            // Moves everything below the template row down. For example, firstLine 4 and count 3
            // shift rows 5 onward by 2, freeing rows 5 and 6.
            sheet.ShiftRows(firstLine + 1, sheet.LastRowNum, insertRowCount - 1, true, false);

            // Creates rows firstLine + 1 through firstLine + insertRowCount − 1, that is, the rows
            // freed by the shift.
            for (int i = firstLine; i < firstLine + insertRowCount - 1; i++)
            {
                IRow newRow = null;      //新插入的行,对应新插入行（i + 1）
                ICell cell_new = null;   //新插入的单元格;

                newRow = sheet.CreateRow(i + 1);
                for (int j = firstLineRow.FirstCellNum; j < firstLineRow.LastCellNum; j++)
                {
                    cell_new = firstLineRow.GetCell(j);
                    if (cell_new != null)
                    {
                        ICell newCell = newRow.CreateCell(j);
                        newCell.CellStyle = cell_new.CellStyle;
                        newCell.SetCellType(cell_new.CellType);
                    }
                }

                for (int j = 0; j < columnMergeStartList.Count; j++)
                {
                    CellRangeAddress region = new CellRangeAddress(i + 1, i + 1, columnMergeStartList[j], columnMergeEndList[j]);
                    sheet.AddMergedRegion(region);
                }
            }
        }
        /// <summary>
        /// Moves stored positions that lie strictly below startRow down by rowCount − 1, matching
        /// insertRowWithCopyingFirstRowStyle. For example, startRow 4 and rowCount 3 move a tag at
        /// row 10 to 12 and leave a tag at row 4 where it is.
        /// </summary>
        private static void updateAllTagInSingleSheetAfterInsertNewRows(List<xlsInfo> xlsInfoList, int sheetIndex, int rowCount, int startRow)
        {
            xlsInfoList.ForEach(xlsinfo =>
            {
                xlsinfo.cardItems.ForEach(i =>
                {
                    // Target rows move only for items filed under the changed sheet, and tag rows
                    // only when the tag text is on it. A card with no target keeps row −1, because
                    // −1 never exceeds a real start row.
                    if (xlsinfo.sheetIndex == sheetIndex)
                        i.row += i.row > startRow ? rowCount - 1 : 0;
                    if (i.tagSheetIndex == sheetIndex)
                        i.tagRow += i.tagRow > startRow ? rowCount - 1 : 0;
                });
                xlsinfo.listItems.ForEach(i =>
                {
                    if (xlsinfo.sheetIndex == sheetIndex)
                    {
                        // Start and end move together so the block keeps its size; an endRow of −1
                        // becomes shifted as well when the start row moves.
                        int add = i.startRow > startRow ? rowCount - 1 : 0;
                        i.startRow += add;
                        i.endRow += add;
                    }
                    if (i.tagSheetIndex == sheetIndex)
                        i.tagRow += i.tagRow > startRow ? rowCount - 1 : 0;
                });
            });
        }

        /// <summary>
        /// 读取模板中的标签占位符
        /// </summary>
        /// <returns></returns>
        private static List<xlsInfo> ReadExcelTemplate()
        {
            // One entry per sheet is added before scanning, so a tag found on any sheet can be
            // filed under its target sheet index.
            List<xlsInfo> xlsInfoList = new List<xlsInfo>();
            //1.<sheetName:dsName.colName>(col row)[key1=value1][key2=value2]
            System.Text.RegularExpressions.Regex rx1 = new
                Regex(@"(?<fulltag><(?:((?<sheetName>[^:]{1,20})\:)?(?<dsname>\w+)\.)?(?<colname>\w+)>(?:\((?<col>[A-Za-z]{1,3})(?<row>[0-9]{1,6})\))?(?:\[(?<key>\w+)\=(?<value>\w+)\])*)[^\[\]]*$");

            //2.<sheetName:dsName.colName,dsName.colName2>(startcol startrow:endcol endrow)[key=value]{attr=value}[rowcount]
            System.Text.RegularExpressions.Regex rx2 = new
                Regex(@"<(?:((?<sheetName>[^:]{1,20})\:)?(?<dsname>\w+)\.)?(?<colname>\w+)(\,(\w+\.)?(?<colnames>\w+))*>(?:\((?<startcol>[A-Za-z]{1,3})(?<startrow>[0-9]{1,6})(:(?<endcol>[A-Za-z]{1,3})(?<endrow>[0-9]{1,6}))?\))(?:\[(?<key>\w+)=(?<value>\w+)\])*(\{(?<attr>[A-Za-z]{1,10})=(?<attrValue>[A-Za-z,]{1,3})\})*\[(?<rowcount>\d*)?\]");

            // Only the first 100 columns of each row are searched for tags.
            int MAXCOL = 100;
            int sheetNum = hssfworkbook.NumberOfSheets;
            for (int i = 0; i < sheetNum; i++)
            {
                xlsInfoList.Add(new xlsInfo() { sheetIndex = i });
            }

            for (int currSheetIndex = 0; currSheetIndex < sheetNum; currSheetIndex++)
            {
                ISheet sheet = hssfworkbook.GetSheetAt(currSheetIndex);
                // Excel recalculates this sheet's formulas when the saved file is opened.
                sheet.ForceFormulaRecalculation = true;
                // LastRowNum is zero-based, so this includes the last used row.
                int rowCount = sheet.LastRowNum + 1;
                for (int row = 0; row < rowCount; row++)//行
                {
                    for (int col = 0; col < MAXCOL; col++)
                    {
                        string str = getCellValue(sheet, row, col).Trim();
                        if (str != "")
                        {
                            #region 处理卡片模式
                            // The card pattern requires the text after the tag, up to the end of
                            // the cell, to contain no square brackets.
                            var match1 = rx1.Match(str);
                            while (match1.Success)
                            {
                                string sheetName = match1.Groups["sheetName"].Value;
                                int sheetIndex = currSheetIndex;
                                // A sheetName: prefix sends the value to another sheet. An unknown
                                // sheet name skips the tag and leaves its text in the cell.
                                if (!string.IsNullOrEmpty(sheetName))
                                {
                                    ISheet sheet1 = hssfworkbook.GetSheet(sheetName);
                                    if (sheet1 == null)
                                    {
                                        match1 = match1.NextMatch();
                                        continue;
                                    }
                                    sheetIndex = hssfworkbook.GetSheetIndex(sheet1);
                                }

                                // Returns zero-based [row, col]; for example, (B3) gives row 2 and
                                // column 1, and a missing (ColRow) gives −1 for both.
                                int[] rowcol = calcXlsRowCol(match1.Groups["row"].Value, match1.Groups["col"].Value);
                                cardItem variable = new cardItem()
                                {
                                    tagSheetIndex = currSheetIndex,
                                    tagCol = col,
                                    tagRow = row,
                                    dsColName = match1.Groups["colname"].Value,
                                    dsName = match1.Groups["dsname"].Value,
                                    fullTag = match1.Groups["fulltag"].Value,
                                    col = rowcol[1],
                                    row = rowcol[0]
                                };
                                // Keys and values are paired by capture position; card condition
                                // keys keep their case.
                                for (int i = 0; i < match1.Groups["key"].Captures.Count; i++)
                                {
                                    // Duplicate keys in one tag throw.
                                    variable.dicts.Add(match1.Groups["key"].Captures[i].Value, match1.Groups["value"].Captures[i].Value);
                                }
                                // Filed under the target sheet, while tagSheetIndex keeps the
                                // sheet where the tag text was found.
                                xlsInfoList[sheetIndex].cardItems.Add(variable);
                                match1 = match1.NextMatch();
                            }
                            #endregion 卡片

                            #region 处理列表模式
                            var match2 = rx2.Match(str);
                            if (match2.Success)
                            {
                                string sheetName = match2.Groups["sheetName"].Value;
                                int sheetIndex = currSheetIndex;
                                if (!string.IsNullOrEmpty(sheetName))
                                {
                                    ISheet sheet1 = hssfworkbook.GetSheet(sheetName);
                                    // An unknown sheet name skips this list tag and moves to the
                                    // next column; the card handling for this cell has already
                                    // run.
                                    if (sheet1 == null) continue;
                                    sheetIndex = hssfworkbook.GetSheetIndex(sheet1);
                                }
                                listItem listTag = new listItem()
                                {
                                    dsName = match2.Groups["dsname"].Value,
                                    tagCol = col,
                                    tagSheetIndex = currSheetIndex,
                                    tagRow = row
                                };
                                // The first column name is followed by the extra names listed
                                // after commas, in order.
                                listTag.dsColNames.Add(match2.Groups["colname"].Value);
                                string endRow = match2.Groups["endrow"].Value;
                                string startRow = match2.Groups["startrow"].Value;
                                string rowcount = match2.Groups["rowcount"].Value;
                                var captures = match2.Groups["colnames"].Captures;
                                for (int i = 0; i < captures.Count; i++)
                                {
                                    listTag.dsColNames.Add(captures[i].Value);
                                }
                                int[] rowcol = calcXlsRowCol(match2.Groups["startrow"].Value, match2.Groups["startcol"].Value);
                                listTag.startCol = rowcol[1];
                                listTag.startRow = rowcol[0];
                                // Empty rowcount brackets give −1, so the size is decided from the
                                // data later; otherwise the end is exclusive. For example, (A5)[3]
                                // gives startRow 4 and endRow 7.
                                listTag.endRow = (string.IsNullOrEmpty(rowcount) ? -1 : rowcol[0] + Convert.ToInt32(rowcount));
                                for (int i = 0; i < match2.Groups["key"].Captures.Count; i++)
                                {
                                    // List condition keys are lowercased; the table columns are
                                    // matched by filterDateTable.
                                    listTag.conditions.Add(match2.Groups["key"].Captures[i].Value.ToLower(), match2.Groups["value"].Captures[i].Value);
                                }
                                for (int j = 0; j < match2.Groups["attr"].Captures.Count; j++)
                                {
                                    // Attribute names and values are lowercased, so findSingleAttr
                                    // must be called with a lowercase key.
                                    listTag.attrs.Add(match2.Groups["attr"].Captures[j].Value.ToLower(), match2.Groups["attrValue"].Captures[j].Value.ToLower());
                                }
                                xlsInfoList[sheetIndex].listItems.Add(listTag);
                            }
                            #endregion 列表

                        }
                    }
                }
            }
            return xlsInfoList;
        }

        private static void initializeWorkBook(string templateFile)
        {
            #region xls
            try
            {
                // The template is opened for reading only and closed once the workbook has been
                // parsed.
                using (FileStream fstream = new FileStream(templateFile, FileMode.Open, FileAccess.Read))//NPOI操作Excel 用的是1998-2003格式
                {
                    hssfworkbook = new HSSFWorkbook(fstream);
                }
            }
            catch (FileNotFoundException fe)
            {
                // A missing template is reported as its own error, keeping the original exception
                // as the inner exception.
                throw new Exception("模板文件未找到！", fe);
            }
            catch
            {
                // For any other failure, the template is copied to a file with a new GUID name in
                // the same folder and read from the copy. The copy is deleted whether or not that
                // read works.
                int pos1 = templateFile.LastIndexOf("/");
                int pos2 = templateFile.LastIndexOf("\\");
                string tempFile = templateFile.Substring(0, Math.Max(pos1, pos2)) + @"\" + Guid.NewGuid().ToString();
                File.Copy(templateFile, tempFile);
                try
                {
                    using (FileStream fstream = new FileStream(tempFile, FileMode.Open, FileAccess.Read))//NPOI操作Excel 用的是1998-2003格式
                    {
                        hssfworkbook = new HSSFWorkbook(fstream);
                    }
                }
                catch (Exception e)
                {
                    throw new Exception(e.Message, e);
                }
                finally
                {
                    File.Delete(tempFile);
                }
            }
            // Writes fixed company and subject text into the file's summary properties, replacing
            // any existing summary properties.
            if (hssfworkbook != null)
            {
                //初始化excel文档信息 
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "示例科技";
                hssfworkbook.DocumentSummaryInformation = dsi;

                //初始化文档的总结信息
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Subject = "本报表由©示例科技-报表中心自动生成";
                hssfworkbook.SummaryInformation = si;
            }
            #endregion xls
        }

        #region excel工具
        /// <summary>
        /// Converts a 1-based row number and a column letter into zero-based [row, col]; returns
        /// [−1, −1] when either part is empty.
        /// </summary>
        private static int[] calcXlsRowCol(string row, string col)
        {
            if (string.IsNullOrEmpty(row) || string.IsNullOrEmpty(col))
                return new int[] { -1, -1 };
            int rowIdx = Convert.ToInt32(row);
            return new int[] { rowIdx - 1, calcXlsCol(col) };
        }
        /// <summary>
        /// Reads letters as bijective base 26 (A = 1 … Z = 26) and subtracts 1. For example, "A"
        /// gives 0, "Z" gives 25, and "AA" gives 26 × 1 + 1 − 1 = 26.
        /// </summary>
        private static int calcXlsCol(string col)
        {
            int num = 0;
            int base10 = 0;
            col = col.ToUpper();
            for (int i = col.Length - 1; i >= 0; i--)
            {
                int temp = col[i];
                temp -= 64;
                num += (int)Math.Pow(26, base10) * temp;
                base10++;
            }
            return num - 1;
        }
        #endregion excel工具

        #region excel to Html

        /// <summary>
        /// 将excel文件转换为htm文件
        /// </summary>
        /// <param name="inputXlsFile">输入文件 Excel文件</param>
        /// <param name="ouputHtmlFile">输出文件 Html文件</param>
        public static void exportXlsToHtml(string inputXlsFile, string ouputHtmlFile)
        {
            // Overwrites any existing output and adds no extra HTML.
            _exportXlsToHtml(inputXlsFile, ouputHtmlFile, true, null);
        }

        /// <summary>
        /// 将excel文件转换为htm文件
        /// </summary>
        /// <param name="inputXlsFile">输入文件 Excel文件</param>
        /// <param name="ouputHtmlFile">输出文件 Html文件</param>
        /// <param name="overWrite">如果输出文件已经存在，是否将其重写</param>
        public static void exportXlsToHtml(string inputXlsFile, string ouputHtmlFile, bool overWrite)
        {
            _exportXlsToHtml(inputXlsFile, ouputHtmlFile, overWrite, null);
        }

        /// <summary>
        /// Returns without doing anything when the output exists and overwriting is off. Otherwise
        /// it starts an Excel instance for this one conversion.
        /// </summary>
        static void _exportXlsToHtml(string inputXlsFile, string ouputHtmlFile, bool overWrite, string additionalFile)
        {
            bool bFileExist = File.Exists(ouputHtmlFile);
            if (!overWrite)
            {
                if (bFileExist)
                    return;
            }

            Microsoft.Office.Interop.Excel.Application excle = new Microsoft.Office.Interop.Excel.Application();
            // With alerts off, Excel's SaveAs replaces an existing file without prompting.
            excle.DisplayAlerts = false;
            try
            {
                __exportXlsToHtml(excle, inputXlsFile, ouputHtmlFile, additionalFile);
            }
            catch (FileNotFoundException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Excel is closed whether or not the conversion failed, and a collection is forced
                // so the released COM reference can be freed.
                excle.Quit();
                excle = null;
                GC.Collect();
            }
        }

        /// <summary>
        /// Opens the workbook in Excel and saves it as HTML, which creates the main page plus a
        /// "&lt;name&gt;.files" folder holding the per-sheet pages. It then edits those pages.
        /// </summary>
        private static void __exportXlsToHtml(Microsoft.Office.Interop.Excel.Application excle, string inputXlsFile, string ouputHtmlFile, string additionalFile)
        {
            Microsoft.Office.Interop.Excel._Workbook excleBook = (Microsoft.Office.Interop.Excel._Workbook)excle.Application.Workbooks.Open(inputXlsFile, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, Type.Missing);

            excleBook.SaveAs(ouputHtmlFile, Microsoft.Office.Interop.Excel.XlFileFormat.xlHtml, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

            excleBook.Close(Type.Missing, Type.Missing, Type.Missing);

            try
            {
                string additionalFilePath = additionalFile;
                int pos11 = ouputHtmlFile.LastIndexOf("/");
                int pos22 = ouputHtmlFile.LastIndexOf("\\");
                // The additional HTML is looked up in Report_Resources, two folders above the
                // output file's folder.
                additionalFilePath = ouputHtmlFile.Substring(0, Math.Max(pos11, pos22)) + @"\..\..\Report_Resources\" + additionalFilePath;

                string addtionalFilePath1 = @"\sheet001.html";
                // For example, C:\r\out.html gives C:\r\out.files\sheet001.html, the page for the
                // first sheet.
                addtionalFilePath1 = ouputHtmlFile.Replace(".html", "") + ".files" + addtionalFilePath1;
                string addtionalHtml = File.ReadAllText(additionalFilePath, Encoding.Default);
                string content1 = File.ReadAllText(addtionalFilePath1, Encoding.Default);
                // The additional HTML is inserted before </body> of the first sheet's page, and a
                // DOCTYPE is put in front of its <html> tag.
                File.WriteAllText(addtionalFilePath1, content1.Replace("</body>", addtionalHtml + "</body>").Replace("<html", "<!DOCTYPE html><html"), Encoding.Default);
                string content = File.ReadAllText(ouputHtmlFile, Encoding.Default);
                // No-cache meta tags are added right after <head> of the main page.
                File.WriteAllText(ouputHtmlFile, content.Replace("<head>", "<head><meta http-equiv=\"pragma\" content=\"no-cache\" /><meta http-equiv=\"Cache-Control\" CONTENT=\"no-cache\"><meta http-equiv=\"Expires\" CONTENT=\"0\">"), Encoding.Default);
            }
            catch
            {
            }
        }

        #endregion excel to Html
    }

    /// <summary>
    /// Groups list tags that start on the same row. dataSourceRowCount gets one entry for each
    /// grouped tag that has data, and the largest entry decides how many rows are inserted.
    /// </summary>
    public class insertNewRowsTempClass
    {
        public int startRow = 0;
        public List<int> dataSourceRowCount = new List<int>();
    }

    /// <summary>
    /// A single-value tag. tagRow/tagCol/tagSheetIndex locate the tag text; row/col are the
    /// zero-based target on the sheet the tag is filed under, or −1 when the value goes into the
    /// tag cell. dicts holds the filter conditions.
    /// </summary>
    public class cardItem
    {
        public int tagRow;
        public int tagCol;
        public int tagSheetIndex;
        public string dsName;
        public string dsColName;
        public string fullTag;
        public int col;
        public int row;
        public DataTable dataSource;
        public Dictionary<string, string> dicts = new Dictionary<string, string>();
    }

    /// <summary>
    /// A block tag. Rows run from startRow up to, but not including, endRow, and endRow stays −1
    /// until it is sized from data. Each entry of dsColNames fills one column, starting at
    /// startCol.
    /// </summary>
    public class listItem
    {
        public int tagRow;
        public int tagCol;
        public int tagSheetIndex;
        public string dsName;
        public int startCol;
        public int startRow;
        public int endCol;
        public int endRow;
        public DataTable dataSource;
        public List<string> dsColNames = new List<string>();
        /// <summary>
        /// Returns "" when the attribute is absent; keys are stored in lowercase.
        /// </summary>
        public string findSingleAttr(string key)
        {
            if (!attrs.ContainsKey(key)) return string.Empty;
            return attrs[key];
        }
        public Dictionary<string, string> conditions = new Dictionary<string, string>();//查询条件
        public Dictionary<string, string> attrs = new Dictionary<string, string>();//自定义属性
    }
    /// <summary>
    /// Tags whose values are written to the sheet at sheetIndex, wherever on the workbook the tag
    /// text was found.
    /// </summary>
    public class xlsInfo
    {
        public int sheetIndex;
        public List<cardItem> cardItems = new List<cardItem>();
        public List<listItem> listItems = new List<listItem>();
    }
}
