/*
 * Exports the dispatch-box query result to an .xls workbook using NPOI. ExportEventBoxInfoByType
 * gets the SQL from EventMethod.GetEventBoxSql, wraps it, may add sorting, and runs it. It then
 * creates one sheet for each distinct 事件类型 in the result. Three private helpers supply the sheet
 * names, the variable summary columns of each type, and the rows of each type. Sheets for 营业所小事件上报
 * also fetch the event description and repair fields row by row with extra queries; other types
 * use fixed update, location and handler columns. The file is written into a new GUID-named
 * folder, and its relative path is returned.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using TelnoDex;
using Robot;
using CityServer.Lawer;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using System.IO;
using NPOI.SS.Util;

namespace CityServer.GaldaRex.DAL
{
    /// <summary>
    /// Holds the dispatch-box Excel export and its helpers, which only read the DataTable they are
    /// given.
    /// </summary>
    public class EventOper
    {
        /// <summary>
        /// 导出事件调度箱列表
        /// </summary>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="direction">排序的方向</param>
        /// <param name="userID">用户编号</param>
        /// <param name="sysType">系统类型，指明是调度员用户或解决方用户或公共用户，枚举函数参见：enumSysType</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件内容</param>
        /// <param name="station">事发地点</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报时间：开始时间</param>
        /// <param name="dateTo">上报时间：结束时间</param>
        /// <param name="excludeStates">排除的案件状态</param>
        /// <param name="area">上报人地区</param>
        /// <param name="timeType">时间类型，0表示上报时间查询，1表示更新时间查询</param> 
        /// <param name="statusCode">状态编码</param> 
        /// <param name="errMsg">业务操作返回的消息</param>
        /// <returns>最终生成的文件路径</returns>
        public List<string> ExportEventBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName,
                                                     string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string excludeStates, string area, string timeType, out string statusCode, out string errMsg)
        {
            // Status codes set here: "0000" on success, "0001" when the query returns null, and
            // "13002" when building or writing the workbook throws; errMsg carries the detail.
            statusCode = "0000";
            errMsg = "";
            List<string> lsPath = new List<string>();
            string sql = EventMethod.GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                                                    timeType, dateFrom, dateTo, excludeStates, area, "", 0, 0, "", station);
            // Any value other than exactly "desc" becomes "asc", so only one of these two words
            // can be appended to the SQL.
            direction = direction == "desc" ? "desc" : "asc";
            // Wrapping the query as a derived table lets the ORDER BY use the column names of its
            // result.
            sql = "select * from (" + sql + ") temp";
            // Sorting is added only when sortFields is made of word characters, whitespace and
            // commas, e.g. "上报时间 desc, 事件编号"; any other value leaves the result unsorted and no
            // error is reported.
            if (!string.IsNullOrWhiteSpace(sortFields) && Regex.IsMatch(sortFields, @"^[\w\s,]+$"))
            {
                sql += " order by " + sortFields + " " + direction;
            }
            // errMsg is passed by ref so the helper can fill it; a null table is treated as a
            // failed query and an empty path list is returned.
            DataTable eventBoxTab = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (eventBoxTab == null)
            {
                statusCode = "0001";
                return lsPath;
            }
            // The distinct event types give the sheet names, one sheet for each type.
            List<string> lsEventType = EventBoxEventType(eventBoxTab);
            string filename = "";
            // A new GUID folder for each call keeps concurrent exports from overwriting each
            // other's file, since the file name itself is fixed.
            string temp = Guid.NewGuid().ToString();
            string exportPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + temp;
            // The export root is found by two GetParent calls on the application's base directory,
            // and the relative export path is appended to it.
            filename = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + exportPath;
            if (!Directory.Exists(filename))
            {
                Directory.CreateDirectory(filename);
            }
            // pathfilename is the full disk path the workbook is written to; fileName is the same
            // location relative to the export root, and it is the value returned to the caller.
            string pathfilename = filename + "\\事件调度箱列表.xls";
            string fileName = exportPath + "\\事件调度箱列表.xls";
            string copyPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";
            // Any exception from this point to the file write is caught below and turned into
            // status "13002" with the exception message.
            try
            {
                HSSFWorkbook workBook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                workBook.DocumentSummaryInformation = dsi;
                workBook.SummaryInformation = si;

                // Bold 12-point title style with thin borders; the header and fill styles below
                // are cloned from it, so they keep its font and borders.
                HSSFCellStyle styleTitle = workBook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontTitle = workBook.CreateFont() as HSSFFont;
                fontTitle.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                fontTitle.FontName = "宋体";
                fontTitle.FontHeightInPoints = 12;
                styleTitle.Alignment = HorizontalAlignment.Center;
                styleTitle.VerticalAlignment = VerticalAlignment.Center;
                styleTitle.WrapText = true;
                styleTitle.SetFont(fontTitle);
                styleTitle.BorderTop = styleTitle.BorderBottom = styleTitle.BorderLeft = styleTitle.BorderRight = BorderStyle.Thin;

                HSSFCellStyle styleTableHead = workBook.CreateCellStyle() as HSSFCellStyle;
                styleTableHead.CloneStyleFrom(styleTitle);
                styleTableHead.Alignment = HorizontalAlignment.Left;

                // gray_style is the style used for every header cell in both sheet layouts.
                HSSFCellStyle gray_style = workBook.CreateCellStyle() as HSSFCellStyle;
                gray_style.CloneStyleFrom(styleTitle);
                gray_style.FillForegroundColor = 22;
                gray_style.FillPattern = FillPattern.LeastDots;
                gray_style.FillBackgroundColor = 22;
                HSSFCellStyle graystyle = workBook.CreateCellStyle() as HSSFCellStyle;
                graystyle.CloneStyleFrom(gray_style);
                graystyle.BorderTop = graystyle.BorderBottom = graystyle.BorderLeft = graystyle.BorderRight = BorderStyle.None;

                // Base 10-point detail style; the borderless clone styleDetailImg below is the one
                // actually applied to all data cells.
                HSSFCellStyle styleDetail = workBook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontDetail = workBook.CreateFont() as HSSFFont;
                fontDetail.FontName = "宋体";
                fontDetail.FontHeightInPoints = 10;
                styleDetail.BorderTop = styleDetail.BorderBottom = styleDetail.BorderLeft = styleDetail.BorderRight = BorderStyle.Thin;
                styleDetail.WrapText = true;
                styleDetail.Alignment = HorizontalAlignment.Center;
                styleDetail.VerticalAlignment = VerticalAlignment.Center;
                styleDetail.SetFont(fontDetail);
                HSSFCellStyle styleDetailImg = workBook.CreateCellStyle() as HSSFCellStyle;
                styleDetailImg.CloneStyleFrom(styleDetail);
                styleDetailImg.BorderTop = styleDetailImg.BorderBottom = styleDetailImg.BorderLeft = styleDetailImg.BorderRight = BorderStyle.None;
                for (int m = 0; m < lsEventType.Count; m++)
                {
                    string sheetName = lsEventType[m];
                    var sheet = workBook.CreateSheet(lsEventType[m]) as HSSFSheet;  // 创建表单
                    // n is the row cursor of the current sheet: row 0 is the header, and each data
                    // row advances it by one.
                    int n = 0;

                    //按照事件类型设置表单表头
                    if (lsEventType[m] == "营业所小事件上报")
                    {
                        // Layout for 营业所小事件上报: fixed columns 0–7, then one column per summary
                        // field, then four extra columns for the event description and the repair
                        // description, method and time.
                        sheet.CreateRow(n).CreateCell(0).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(0).SetCellValue("序号");
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 0, 0));

                        sheet.GetRow(n).CreateCell(1).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(1).SetCellValue("事件类型");
                        // Column width is given in 1/256ths of a character width, so 6000 is about
                        // 23 characters; column 0 keeps the default width.
                        sheet.SetColumnWidth(1, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 1, 1));

                        sheet.GetRow(n).CreateCell(2).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(2).SetCellValue("事件编号");
                        sheet.SetColumnWidth(2, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 2, 2));

                        sheet.GetRow(n).CreateCell(3).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(3).SetCellValue("事件状态");
                        sheet.SetColumnWidth(3, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 3, 3));

                        sheet.GetRow(n).CreateCell(4).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(4).SetCellValue("上报人");
                        sheet.SetColumnWidth(4, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 4, 4));

                        sheet.GetRow(n).CreateCell(5).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(5).SetCellValue("上报人部门");
                        sheet.SetColumnWidth(5, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 5, 5));

                        sheet.GetRow(n).CreateCell(6).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(6).SetCellValue("上报时间");
                        sheet.SetColumnWidth(6, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 6, 6));

                        sheet.GetRow(n).CreateCell(7).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(7).SetCellValue("办理情况");
                        sheet.SetColumnWidth(7, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 7, 7));


                        // Header titles for the type's summary columns come from the 摘要字段 value of
                        // the first result row of this type.
                        List<string> lsField = EventBoxSummaryField(eventBoxTab, sheetName);
                        for (int j = 0; j < lsField.Count; j++)
                        {
                            sheet.GetRow(n).CreateCell(8 + j).CellStyle = gray_style;
                            sheet.GetRow(n).GetCell(8 + j).SetCellValue(lsField[j]);
                            sheet.SetColumnWidth(8 + j, 6000);
                            sheet.AddMergedRegion(new CellRangeAddress(n, n, 8 + j, 8 + j));
                        }

                        // Start of the four trailing columns; e.g. with two summary fields the
                        // summary headers sit at columns 8–9, 事件描述 at 10 and 维修时间 at 13.
                        int columnCount = 8 + lsField.Count;
                        sheet.GetRow(n).CreateCell(columnCount).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(columnCount).SetCellValue("事件描述");
                        sheet.SetColumnWidth(columnCount, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, columnCount, columnCount));

                        sheet.GetRow(n).CreateCell(columnCount + 1).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(columnCount + 1).SetCellValue("维修描述");
                        sheet.SetColumnWidth(columnCount + 1, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, columnCount + 1, columnCount + 1));

                        sheet.GetRow(n).CreateCell(columnCount + 2).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(columnCount + 2).SetCellValue("维修方式");
                        sheet.SetColumnWidth(columnCount + 2, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, columnCount + 2, columnCount + 2));

                        sheet.GetRow(n).CreateCell(columnCount + 3).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(columnCount + 3).SetCellValue("维修时间");
                        sheet.SetColumnWidth(columnCount + 3, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, columnCount + 3, columnCount + 3));

                        n++;

                        // 按照事件类型写每个Sheet所对应的数据
                        DataTable dataTable = EventBoxTableByType(eventBoxTab, sheetName);

                        for (int j = 0; j < dataTable.Rows.Count; j++)
                        {
                            sheet.CreateRow(n).CreateCell(0).CellStyle = styleDetailImg;
                            // The serial number is 1-based and counts only the rows on this sheet.
                            sheet.GetRow(n).GetCell(0).SetCellValue((j + 1));

                            sheet.GetRow(n).CreateCell(1).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(1).SetCellValue(dataTable.Rows[j]["事件类型"].ToString());

                            sheet.GetRow(n).CreateCell(2).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(2).SetCellValue(dataTable.Rows[j]["事件编号"].ToString());

                            sheet.GetRow(n).CreateCell(3).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(3).SetCellValue(dataTable.Rows[j]["事件状态"].ToString());

                            sheet.GetRow(n).CreateCell(4).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(4).SetCellValue(dataTable.Rows[j]["上报人名称"].ToString());

                            sheet.GetRow(n).CreateCell(5).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(5).SetCellValue(dataTable.Rows[j]["上报人部门"].ToString());

                            sheet.GetRow(n).CreateCell(6).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(6).SetCellValue(dataTable.Rows[j]["上报时间"].ToString());

                            sheet.GetRow(n).CreateCell(7).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(7).SetCellValue(dataTable.Rows[j]["办理情况"].ToString());

                            for (int k = 0; k < lsField.Count; k++)
                            {
                                sheet.GetRow(n).CreateCell(8 + k).CellStyle = styleDetailImg;
                                // Summary values are read from columns named 摘要0, 摘要1, … by
                                // position, so the k-th title in 摘要字段 must match column 摘要k of the
                                // query result.
                                sheet.GetRow(n).GetCell(8 + k).SetCellValue(dataTable.Rows[j]["摘要" + k].ToString());
                            }

                            string eventNo = dataTable.Rows[j]["事件编号"].ToString();
                            // Single quotes in the event number are doubled so the value fits
                            // inside the SQL string literal; the scalar result is the work order
                            // number, or empty when none is found.
                            string caseNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar("select 工单编号 from 工单流程状态表 where 事件编号 = '" + eventNo.Replace("'", "''") + "'"));
                            // The event description is read from the first matching row of
                            // 营业所小事件表.
                            DataTable dtMore = DatabaseHelper.Instance.ExecuteDataTable("select * from 营业所小事件表 where 事件编号 = '" + eventNo.Replace("'", "''") + "'");
                            sheet.GetRow(n).CreateCell(columnCount).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(columnCount).SetCellValue(dtMore.Rows[0]["事件描述"].ToString());


                            // mark stays true unless the repair columns are filled from a
                            // processing record; it then decides whether blank cells are written
                            // instead.
                            bool mark = true;

                            if (!string.IsNullOrWhiteSpace(caseNo))
                            {
                                // Repair fields come from the first row of 小事件处理过程表 for the work
                                // order, and only when such a row exists.
                                DataTable DTCaseFiles = DatabaseHelper.Instance.ExecuteDataTable("select * from 小事件处理过程表 where 工单编号 = '" + caseNo.Replace("'", "''") + "'");
                                if (DTCaseFiles != null && DTCaseFiles.Rows.Count > 0)
                                {
                                    mark = false;
                                    sheet.GetRow(n).CreateCell(columnCount + 1).CellStyle = styleDetailImg;
                                    sheet.GetRow(n).GetCell(columnCount + 1).SetCellValue(DBTool.ToString(DTCaseFiles.Rows[0]["维修描述"]));
                                    sheet.GetRow(n).CreateCell(columnCount + 2).CellStyle = styleDetailImg;
                                    sheet.GetRow(n).GetCell(columnCount + 2).SetCellValue(DBTool.ToString(DTCaseFiles.Rows[0]["维修方式"]));
                                    sheet.GetRow(n).CreateCell(columnCount + 3).CellStyle = styleDetailImg;
                                    sheet.GetRow(n).GetCell(columnCount + 3).SetCellValue(DBTool.ToString(DTCaseFiles.Rows[0]["维修时间"]));
                                }
                            }
                            // Writes empty strings so every data row has cells in the three repair
                            // columns, even when there is no work order or no processing row.
                            if (mark == true)
                            {
                                sheet.GetRow(n).CreateCell(columnCount + 1).CellStyle = styleDetailImg;
                                sheet.GetRow(n).GetCell(columnCount + 1).SetCellValue("");
                                sheet.GetRow(n).CreateCell(columnCount + 2).CellStyle = styleDetailImg;
                                sheet.GetRow(n).GetCell(columnCount + 2).SetCellValue("");
                                sheet.GetRow(n).CreateCell(columnCount + 3).CellStyle = styleDetailImg;
                                sheet.GetRow(n).GetCell(columnCount + 3).SetCellValue("");
                            }

                            n++;
                        }
                    }
                    else
                    {
                        // Layout for every other event type: fixed columns 0–10, which include
                        // 更新时间, 坐标位置 and 处理人信息, followed by the summary columns from column 11; no
                        // per-row queries are made.
                        sheet.CreateRow(n).CreateCell(0).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(0).SetCellValue("序号");
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 0, 0));

                        sheet.GetRow(n).CreateCell(1).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(1).SetCellValue("事件类型");
                        sheet.SetColumnWidth(1, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 1, 1));

                        sheet.GetRow(n).CreateCell(2).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(2).SetCellValue("事件编号");
                        sheet.SetColumnWidth(2, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 2, 2));

                        sheet.GetRow(n).CreateCell(3).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(3).SetCellValue("事件状态");
                        sheet.SetColumnWidth(3, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 3, 3));

                        sheet.GetRow(n).CreateCell(4).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(4).SetCellValue("上报人");
                        sheet.SetColumnWidth(4, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 4, 4));

                        sheet.GetRow(n).CreateCell(5).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(5).SetCellValue("上报人部门");
                        sheet.SetColumnWidth(5, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 5, 5));

                        sheet.GetRow(n).CreateCell(6).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(6).SetCellValue("上报时间");
                        sheet.SetColumnWidth(6, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 6, 6));

                        sheet.GetRow(n).CreateCell(7).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(7).SetCellValue("更新时间");
                        sheet.SetColumnWidth(7, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 7, 7));

                        sheet.GetRow(n).CreateCell(8).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(8).SetCellValue("办理情况");
                        sheet.SetColumnWidth(8, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 8, 8));

                        sheet.GetRow(n).CreateCell(9).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(9).SetCellValue("坐标位置");
                        sheet.SetColumnWidth(9, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 9, 9));

                        sheet.GetRow(n).CreateCell(10).CellStyle = gray_style;
                        sheet.GetRow(n).GetCell(10).SetCellValue("处理人信息");
                        sheet.SetColumnWidth(10, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(n, n, 10, 10));

                        // Same summary-field lookup as in the other branch, but these columns
                        // start at 11; e.g. fields "a,b" go to columns 11 and 12.
                        List<string> lsField = EventBoxSummaryField(eventBoxTab, sheetName);
                        for (int j = 0; j < lsField.Count; j++)
                        {
                            sheet.GetRow(n).CreateCell(11 + j).CellStyle = gray_style;
                            sheet.GetRow(n).GetCell(11 + j).SetCellValue(lsField[j]);
                            sheet.SetColumnWidth(11 + j, 6000);
                            sheet.AddMergedRegion(new CellRangeAddress(n, n, 11 + j, 11 + j));
                        }


                        // Moves past the header row so the data starts at row 1.
                        n++;
                        // 按照事件类型写每个Sheet所对应的数据
                        DataTable dataTable = EventBoxTableByType(eventBoxTab, sheetName);

                        for (int j = 0; j < dataTable.Rows.Count; j++)
                        {
                            sheet.CreateRow(n).CreateCell(0).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(0).SetCellValue((j + 1));

                            sheet.GetRow(n).CreateCell(1).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(1).SetCellValue(dataTable.Rows[j]["事件类型"].ToString());

                            sheet.GetRow(n).CreateCell(2).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(2).SetCellValue(dataTable.Rows[j]["事件编号"].ToString());

                            sheet.GetRow(n).CreateCell(3).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(3).SetCellValue(dataTable.Rows[j]["事件状态"].ToString());

                            sheet.GetRow(n).CreateCell(4).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(4).SetCellValue(dataTable.Rows[j]["上报人名称"].ToString());

                            sheet.GetRow(n).CreateCell(5).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(5).SetCellValue(dataTable.Rows[j]["上报人部门"].ToString());

                            sheet.GetRow(n).CreateCell(6).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(6).SetCellValue(dataTable.Rows[j]["上报时间"].ToString());

                            sheet.GetRow(n).CreateCell(7).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(7).SetCellValue(dataTable.Rows[j]["更新时间"].ToString());

                            sheet.GetRow(n).CreateCell(8).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(8).SetCellValue(dataTable.Rows[j]["办理情况"].ToString());

                            sheet.GetRow(n).CreateCell(9).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(9).SetCellValue(dataTable.Rows[j]["坐标位置"].ToString());

                            sheet.GetRow(n).CreateCell(10).CellStyle = styleDetailImg;
                            sheet.GetRow(n).GetCell(10).SetCellValue(dataTable.Rows[j]["处理人信息"].ToString());

                            for (int k = 0; k < lsField.Count; k++)
                            {
                                sheet.GetRow(n).CreateCell(11 + k).CellStyle = styleDetailImg;
                                // Reads the 摘要k columns by position, exactly as the small-event
                                // branch does.
                                sheet.GetRow(n).GetCell(11 + k).SetCellValue(dataTable.Rows[j]["摘要" + k].ToString());
                            }

                            n++;
                        }
                    }

                }

                // The workbook is written only after all sheets are built; an exception during the
                // build means no file is created, although the GUID folder already exists.
                FileStream file = new FileStream(pathfilename, FileMode.Create);
                workBook.Write(file);
                file.Close();

                // The returned list holds at most one element, the relative path, and only after a
                // successful write.
                lsPath.Add(fileName);
            }
            catch (Exception e)
            {
                // Any exception leaves lsPath empty and reports its message through errMsg.
                statusCode = "13002";
                errMsg = e.Message;
            }

            return lsPath;

        }

        /// <summary>
        /// 获取调度箱中包含的事件类型
        /// </summary>
        /// <param name="eventBoxTab">调度箱数据表</param>
        /// <returns>调度箱所包含的事件类型列表</returns>
        private static List<string> EventBoxEventType(DataTable eventBoxTab)
        {
            // Collects 事件类型 from every row, then removes duplicates; an empty table gives an empty
            // list, and then the workbook gets no sheets.
            List<string> names = new List<string>();
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                names.Add(eventBoxTab.Rows[i]["事件类型"].ToString());
            }
            //删除重复的
            names = names.Distinct().ToList();
            return names;
        }

        /// <summary>
        /// Returns the summary field titles for one event type by splitting the 摘要字段 value on
        /// commas, e.g. "地址,电话" gives ["地址", "电话"].
        /// </summary>
        private static List<string> EventBoxSummaryField(DataTable eventBoxTab, string eventType)
        {
            List<string> lsRe = new List<string>();
            string sumField = "";
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                if (eventBoxTab.Rows[i]["事件类型"].ToString() == eventType)
                {
                    // Only the first row of the matching type is read, so all rows of one type are
                    // assumed to share the same 摘要字段.
                    sumField = eventBoxTab.Rows[i]["摘要字段"].ToString();
                    break;
                }
            }
            return sumField.Split(',').ToList();
        }

        /// <summary>
        /// 根据复合条件查询+事件类型，返回可以导出到调度箱Excel的数据
        /// </summary>
        /// <param name="eventBoxTab">调度箱数据表</param>
        /// <param name="eventType">事件类型</param>
        /// <returns>该事件类型的数据表</returns>
        private static DataTable EventBoxTableByType(DataTable eventBoxTab, string eventType)
        {
            // Returns a new table with the same columns as eventBoxTab that holds only the rows of
            // the given type; the original table is not changed.
            DataTable tabType = new DataTable();
            // Clone copies the columns and constraints but no rows, which gives an empty table
            // with the same schema.
            tabType = eventBoxTab.Clone();
            for (int i = 0; i < eventBoxTab.Rows.Count; i++)
            {
                if (eventBoxTab.Rows[i]["事件类型"].ToString() == eventType)
                {
                    // The row is added through its ItemArray because a DataRow cannot belong to
                    // two tables; the values are copied into a new row.
                    tabType.Rows.Add(eventBoxTab.Rows[i].ItemArray);
                }
            }
            return tabType;
        }
    }
}
