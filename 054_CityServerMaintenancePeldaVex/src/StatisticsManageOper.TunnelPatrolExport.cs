/*
 * Builds a legacy binary Excel (.xls) report on tunnel, pump-station and interception-weir patrols
 * and the problems they found, for a date range. The report is written into a new folder whose
 * name is a GUID, and the method returns that file's relative path. One workbook is filled in a
 * fixed order: shared styles, a cover sheet, an explanation sheet with counts per facility kind, a
 * statistics sheet, and then one detail sheet for each of the three event types. Rows come from
 * GetTunnelPatrolBasicInfo, GetTunnelPatrolTJsheetList and GetTunnelPatrolAndDealListWithNoPaging.
 * Photos are read from the upload folder and embedded in the detail sheets. Any exception while
 * building or saving the workbook sets status code "13002", and the returned list is then empty.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
//using Server;
using System.Web.Security;
using CityServer.LogManager;
using CityServer.DataTypes;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using System.Drawing;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
//using Peldavia.GXMaintenanceSvr.Setting;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        #region 隧道、泵站、截污堰巡视及问题
        /// <summary> 
        /// 导出隧道、泵站、截污堰 巡视及问题 统计表数据
        /// </summary>
        /// <param name="dateFrom">发生时间起始</param>
        /// <param name="dateTo">发生时间截止</param>
        /// <param name="eventType">事件类型名称</param>
        /// <param name="eventInfo">事件编号或名称</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<string> ExportTunnelPatrolAndDealUrl(string dateFrom, string dateTo,string eventType, string eventInfo,out string statusCode, out string errMsg)
        {
            // Success defaults. Each data call below takes statusCode and errMsg as out arguments
            // and overwrites them, so without an exception the caller gets whatever the last
            // detail-list query assigned.
            statusCode = "0000";
            errMsg = "";
            // Holds at most one entry: the relative path of the saved file, added only after the
            // write succeeds.
            List<string> urlds = new List<string>();

            string folderPath = "";//文件夹路径
            // A fresh GUID gives every export its own folder, so the fixed file name below never
            // collides with another export.
            string folderName = Guid.NewGuid().ToString();
            // Relative form of the export folder. It is both appended to the physical root and
            // returned to the caller, so both paths share this suffix.
            string newUrl = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\"+ folderName;
            //将文件下载到路径为newUrl的文件夹下
            folderPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + newUrl;
            // Directory.CreateDirectory also creates any missing parent folders, such as BufFile
            // or OutFiles on first use.
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            // Physical path the workbook is written to.
            string strExpPath = folderPath + @"\隧道及泵站（截污堰）巡视及问题处置月报表.xls";
            // Relative path returned to the caller. It mirrors strExpPath without the physical
            // root.
            string strExpDB = newUrl + @"\隧道及泵站（截污堰）巡视及问题处置月报表.xls";
            // Root of uploaded photos, computed from the same base folder as the export. It ends
            // with a backslash, so a stored photo file name is appended directly.
            string strUploadDB = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";
            // Everything from workbook creation to the file write is inside this try, including
            // date parsing and data queries. A failure anywhere yields status "13002" and no file
            // path.
            try
            {
                #region 共享
                // HSSFWorkbook produces the older .xls format. Cell styles and fonts belong to the
                // workbook, so those created here are shared by every sheet.
                HSSFWorkbook book = new HSSFWorkbook();

                //初始化表文件属性
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "PeldaviaCyber";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "PeldaviaCyber"; //填加xls文件作者信息
                si.LastAuthor = "PeldaviaCyber"; //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;
                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;

                //标题样式
                HSSFCellStyle fstyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fFont = book.CreateFont() as HSSFFont;
                fFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                fFont.FontName = "宋体";
                fFont.FontHeightInPoints = (short)(12);
                fstyle.Alignment = HorizontalAlignment.Center;
                fstyle.VerticalAlignment = VerticalAlignment.Center;
                fstyle.WrapText = true;
                fstyle.SetFont(fFont);
                fstyle.BorderBottom = fstyle.BorderLeft = fstyle.BorderRight = fstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                //左对齐样式
                HSSFCellStyle leftstyle = book.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies the font, borders and wrapping, so only the alignment has
                // to be overridden for the left-aligned unit/date and signature lines.
                leftstyle.CloneStyleFrom(fstyle);
                leftstyle.Alignment = HorizontalAlignment.Left;

                //背景填充样式
                HSSFCellStyle fillstyle = book.CreateCellStyle() as HSSFCellStyle;
                fillstyle.CloneStyleFrom(fstyle);
                fillstyle.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                fillstyle.FillPattern = FillPattern.LeastDots;
                fillstyle.FillBackgroundColor = HSSFColor.Grey25Percent.Index;

                //背景填充且无边框的样式
                HSSFCellStyle fillNoneBorderstyle = book.CreateCellStyle() as HSSFCellStyle;
                fillNoneBorderstyle.CloneStyleFrom(fillstyle);
                fillNoneBorderstyle.BorderBottom = fillNoneBorderstyle.BorderLeft = fillNoneBorderstyle.BorderRight = fillNoneBorderstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //公共样式
                HSSFCellStyle style = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont Font = book.CreateFont() as HSSFFont;
                Font.FontName = "仿宋";
                Font.FontHeightInPoints = (short)(10);
                style.BorderBottom = style.BorderLeft = style.BorderRight = style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style.WrapText = true;
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;
                style.SetFont(Font);

                //去掉边框的样式
                HSSFCellStyle noneBorderstyle = book.CreateCellStyle() as HSSFCellStyle;
                noneBorderstyle.CloneStyleFrom(style);
                noneBorderstyle.BorderBottom = noneBorderstyle.BorderLeft = noneBorderstyle.BorderRight = noneBorderstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //封面标题样式
                HSSFCellStyle Titlestyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont TitleFont = book.CreateFont() as HSSFFont;
                TitleFont.FontName = "黑体";
                TitleFont.FontHeightInPoints = (short)(24);
                Titlestyle.BorderBottom = Titlestyle.BorderLeft = Titlestyle.BorderRight = Titlestyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                Titlestyle.WrapText = true;
                Titlestyle.Alignment = HorizontalAlignment.Center;
                Titlestyle.VerticalAlignment = VerticalAlignment.Center;
                Titlestyle.SetFont(TitleFont);

                #endregion

                #region 封面
                HSSFSheet sheet1 = book.CreateSheet("封面") as HSSFSheet;
                int coverrowNumber = 0;
                // Convert.ToDateTime throws on text it cannot parse, which ends in status "13002".
                // Year, month and day are converted without padding, so month 3 and day 5 appear
                // as "3" and "5".
                string strSysfromYear = Convert.ToDateTime(dateFrom).Year.ToString();
                string strSysfromMonth = Convert.ToDateTime(dateFrom).Month.ToString();
                string strSysfromDay = Convert.ToDateTime(dateFrom).Day.ToString();
                string strSystoYear = Convert.ToDateTime(dateTo).Year.ToString();
                string strSystoMonth = Convert.ToDateTime(dateTo).Month.ToString();
                string strSystoDay = Convert.ToDateTime(dateTo).Day.ToString();
                string currentYear = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string currentMonth = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string currentDay = Convert.ToDateTime(DateTime.Now).Day.ToString();
                HSSFRow row1 = sheet1.CreateRow(coverrowNumber) as HSSFRow;
                HSSFCell cell1 = row1.CreateCell(0) as HSSFCell;
                cell1.CellStyle = Titlestyle;
                // The whole cover is one string, with blank lines made from \n sequences. The
                // lines appear only because Titlestyle has WrapText set.
                string strCoverTitle = "示例机构\n\n\n";
                strCoverTitle += "隧道、泵站（截污堰）巡查及问题处置报表\n\n\n";
                strCoverTitle += strSysfromYear+"年"+ strSysfromMonth +"月"+ strSysfromDay +"日-"+ strSystoYear + "年" + strSystoMonth + "月" + strSystoDay+"日\n\n\n";
                strCoverTitle += "编制人：              审核人：\n\n\n";
                strCoverTitle += "编制日期："+ currentYear+"年"+ currentMonth + "月" + currentDay + "日";
                row1.GetCell(0).SetCellValue(strCoverTitle);
                // Merges rows 0–34 and columns 0–13 into one cell, so the centered cover text
                // fills a page-sized area.
                CellRangeAddress title1 = new CellRangeAddress(coverrowNumber, coverrowNumber + 34, 0, 13);
                sheet1.AddMergedRegion(title1);
                sheet1.SetEnclosedBorderOfRegion(title1, BorderStyle.None, 8);
                #endregion

                #region 说明
                // The explanation sheet is laid out as stacked merged blocks. After each block the
                // row counter is advanced by exactly that block's height, so the next block starts
                // directly below it.
                int instructionrowNumber = 0;
                //设置说明标题样式
                HSSFCellStyle instructionTitleStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont instructionTitleFont = book.CreateFont() as HSSFFont;
                instructionTitleFont.FontName = "黑体";
                instructionTitleFont.FontHeightInPoints = (short)(20);
                instructionTitleStyle.BorderBottom = instructionTitleStyle.BorderLeft = instructionTitleStyle.BorderRight = instructionTitleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                instructionTitleStyle.WrapText = true;
                instructionTitleStyle.Alignment = HorizontalAlignment.Center;
                instructionTitleStyle.VerticalAlignment = VerticalAlignment.Center;
                instructionTitleStyle.SetFont(instructionTitleFont);

                HSSFSheet sheet2 = book.CreateSheet("说明") as HSSFSheet;
                HSSFRow row2 = sheet2.CreateRow(instructionrowNumber) as HSSFRow;
                HSSFCell cell2 = row2.CreateCell(0) as HSSFCell;
                cell2.CellStyle = instructionTitleStyle;
                row2.GetCell(0).SetCellValue("隧道、泵站（截污堰）巡查及问题处置工作说明");
                // Title block covers rows 0–5, hence the step of 6 that follows.
                CellRangeAddress title2 = new CellRangeAddress(instructionrowNumber, instructionrowNumber + 5, 0, 13);
                sheet2.AddMergedRegion(title2);
                sheet2.SetEnclosedBorderOfRegion(title2, BorderStyle.None, 8);

                instructionrowNumber += 6; 

                //设置大标题样式
                HSSFCellStyle bigTitleStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont bigTitleFont = book.CreateFont() as HSSFFont;
                bigTitleFont.FontName = "黑体";
                bigTitleFont.FontHeightInPoints = (short)(14);
                bigTitleStyle.BorderBottom = bigTitleStyle.BorderLeft = bigTitleStyle.BorderRight = bigTitleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                bigTitleStyle.WrapText = true;
                bigTitleStyle.Alignment = HorizontalAlignment.Left;
                bigTitleStyle.VerticalAlignment = VerticalAlignment.Top;
                bigTitleStyle.SetFont(bigTitleFont);

                //设置内容样式
                HSSFCellStyle contentTitleStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont contentTitleFont = book.CreateFont() as HSSFFont;
                contentTitleFont.FontName = "宋体";
                contentTitleFont.FontHeightInPoints = (short)(14);
                contentTitleStyle.BorderBottom = contentTitleStyle.BorderLeft = contentTitleStyle.BorderRight = contentTitleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                contentTitleStyle.WrapText = true;
                contentTitleStyle.Alignment = HorizontalAlignment.Left;
                contentTitleStyle.VerticalAlignment = VerticalAlignment.Top;
                contentTitleStyle.SetFont(contentTitleFont);

                //取设施总数
                int SSSNumber = GetTunnelPatrolBasicInfo(dateFrom, dateTo);
                //取事件数
                List<TunnelPatrolAndDealInfo> SSSNumberList = GetTunnelPatrolAndDealListWithNoPaging(dateFrom, dateTo, "", "", out statusCode, out errMsg);
                int SSSTProblemNum = 0;
                int SSSTProblemSolvedNum = 0;
                int SSSTProblemingNum = 0;

                int BSProblemNum = 0;
                int BSProblemSolvedNum = 0;
                int BSProblemingNum = 0;

                int QWYProblemNum = 0;
                int QWYProblemSolvedNum = 0;
                int QWYProblemingNum = 0;

                // Each record is tallied by exact match on event type and status. The problem
                // total counts only 待处理, 处理中 and 已处理. Solved (已处理) and in-progress (处理中) are also
                // counted separately, and 待处理 appears only in the total. For one type with 2 待处理,
                // 1 处理中 and 3 已处理 records, the totals are 6 found, 3 solved and 1 followed up.
                // Records with any other status or type are not counted.
                for (int i = 0; i < SSSNumberList.Count; i++)
                {
                    var model = SSSNumberList[i];
                    // Equals is called on the field's value, so a null 事件类型 or 事件状态 would throw
                    // and end the export with "13002".
                    if (model.事件类型.Equals("隧道故障上报"))
                    {
                        if (model.事件状态.Equals("待处理") || model.事件状态.Equals("处理中") || model.事件状态.Equals("已处理"))
                            SSSTProblemNum++;
                        if (model.事件状态.Equals("处理中"))
                            SSSTProblemingNum++;
                        if (model.事件状态.Equals("已处理"))
                            SSSTProblemSolvedNum++;
                    }
                    if (model.事件类型.Equals("泵站故障上报"))
                    {
                        if (model.事件状态.Equals("待处理") || model.事件状态.Equals("处理中") || model.事件状态.Equals("已处理"))
                            BSProblemNum++;
                        if (model.事件状态.Equals("处理中"))
                            BSProblemingNum++;
                        if (model.事件状态.Equals("已处理"))
                            BSProblemSolvedNum++;
                    }
                    if (model.事件类型.Equals("截污堰故障上报"))
                    {
                        if (model.事件状态.Equals("待处理") || model.事件状态.Equals("处理中") || model.事件状态.Equals("已处理"))
                            QWYProblemNum++;
                        if (model.事件状态.Equals("处理中"))
                            QWYProblemingNum++;
                        if (model.事件状态.Equals("已处理"))
                            QWYProblemSolvedNum++;
                    }
                }

                //组装数据
                string strExplain = "    一、设施维护基本情况：\n\n";
                strExplain += "    本月我公司对管辖范围内共计" + SSSNumber + "个隧道、泵站（截污堰）进行设施巡查。\n\n";
                strExplain += "    二、巡查及处置总体情况：\n\n";
                strExplain += "    （一）隧道发现设备问题" + SSSTProblemNum + "处，处置完成" + SSSTProblemSolvedNum + "处，" + SSSTProblemingNum + "处正在实时跟进；\n\n";
                strExplain += "    （二）泵站发现设备问题" + BSProblemNum + "处，处置完成" + BSProblemSolvedNum + "处，" + BSProblemingNum + "处正在实时跟进；\n\n";
                strExplain += "    （三）截污堰发现设备问题" + QWYProblemNum + "处，处置完成" + QWYProblemSolvedNum + "处，" + QWYProblemingNum + "处正在实时跟进；\n\n";
                row2 = sheet2.CreateRow(instructionrowNumber) as HSSFRow;
                cell2 = row2.CreateCell(0) as HSSFCell;
                cell2.CellStyle = contentTitleStyle;
                row2.GetCell(0).SetCellValue(strExplain);
                // Body block spans rows 6–31 (26 rows), matching the step of 26 that follows.
                CellRangeAddress title3 = new CellRangeAddress(instructionrowNumber, instructionrowNumber + 25, 0, 13);
                sheet2.AddMergedRegion(title3);
                sheet2.SetEnclosedBorderOfRegion(title3, BorderStyle.None, 8);

                instructionrowNumber += 26;

                row2 = sheet2.CreateRow(instructionrowNumber) as HSSFRow;
                cell2 = row2.CreateCell(0) as HSSFCell;
                cell2.CellStyle = bigTitleStyle;
                // Appendix block listing the two attached tables, merged over 6 rows below the
                // body.
                row2.GetCell(0).SetCellValue("     附件：隧道、泵站（截污堰）巡视及问题处置统计表" + "\n\n" + "     附件：隧道、泵站（截污堰）巡视及问题处置记录表");
                CellRangeAddress title4 = new CellRangeAddress(instructionrowNumber, instructionrowNumber+5, 0, 13);
                sheet2.AddMergedRegion(title4);
                sheet2.SetEnclosedBorderOfRegion(title4, BorderStyle.None, 8);
                #endregion

                #region 统计表
                // Unlike the explanation counts, the statistics table uses the caller's eventType
                // and eventInfo filters.
                List<TunnelPatrolAndDealInfo> resultList = GetTunnelPatrolTJsheetList(dateFrom, dateTo, eventType, eventInfo, out statusCode, out errMsg);

                int rowNumber = 0;

                //创建sheet
                HSSFSheet sheet = book.CreateSheet("统计表") as HSSFSheet;
                //设置列宽
                for (int i = 0; i < 12; i++)
                {
                    if (i == 0)
                    {
                        sheet.SetColumnWidth(i, 1736);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i, 5320);
                    }
                }

                //创建一行标题
                HSSFRow row = sheet.CreateRow(rowNumber) as HSSFRow;
                HSSFCell cell = row.CreateCell(0) as HSSFCell;
                cell.CellStyle = instructionTitleStyle;
                row.GetCell(0).SetCellValue("隧道、泵站（截污堰）巡查及问题统计表");
                // Title merged over rows 0–1 and the seven table columns, so the counter then
                // moves by 2.
                CellRangeAddress title = new CellRangeAddress(rowNumber, rowNumber + 1, 0, 6);
                sheet.AddMergedRegion(title);
                sheet.SetEnclosedBorderOfRegion(title, BorderStyle.None, 8);

                rowNumber += 2;
        
                //创建制单日期和操作
                row = sheet.CreateRow(rowNumber) as HSSFRow;
                // Row heights are in twips (1/20 point), so 400 is 20 points.
                row.Height = 400;
                cell = row.CreateCell(0) as HSSFCell;
                cell.CellStyle = leftstyle;
                row.GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                CellRangeAddress title0 = new CellRangeAddress(rowNumber, rowNumber, 0, 6);
                sheet.AddMergedRegion(title0);
                sheet.SetEnclosedBorderOfRegion(title0, BorderStyle.None, 8);

                rowNumber += 1;

                //创建列标题
                row = sheet.CreateRow(rowNumber) as HSSFRow;
                row.Height = 520;
                // All seven header cells are created with the bordered style before any value is
                // set. GetCell returns only cells that already exist, and each header cell is
                // drawn with borders.
                for (int i = 0; i < 7; i++)
                {
                    cell = row.CreateCell(i) as HSSFCell;
                    cell.CellStyle = style;
                }
                //序号
                row.GetCell(0).CellStyle = style;
                row.GetCell(0).SetCellValue("序号");
                //事件类型
                row.GetCell(1).CellStyle = style;
                row.GetCell(1).SetCellValue("事件类型");
                //设施类型
                row.GetCell(2).CellStyle = style;
                row.GetCell(2).SetCellValue("设施类型");
                //问题类型
                row.GetCell(3).CellStyle = style;
                row.GetCell(3).SetCellValue("问题类型");
                //问题数量
                row.GetCell(4).CellStyle = style;
                row.GetCell(4).SetCellValue("问题数量");
                //已处置数量
                row.GetCell(5).CellStyle = style;
                row.GetCell(5).SetCellValue("已处置数量");
                //备注
                row.GetCell(6).CellStyle = style;
                row.GetCell(6).SetCellValue("备注");

                rowNumber++;

                //写数据
                for (int j = 0; j < resultList.Count; j++)
                {
                    HSSFRow subrow = sheet.CreateRow(rowNumber) as HSSFRow;
                    subrow.Height = 720;
                    for (int y = 0; y <= 6; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }
                    // The serial number is written as a number, not text.
                    subrow.GetCell(0).SetCellValue(j + 1);
                    subrow.GetCell(1).SetCellValue(resultList[j].事件类型);
                    subrow.GetCell(2).SetCellValue(resultList[j].设施类型);
                    subrow.GetCell(3).SetCellValue(resultList[j].问题类型);
                    subrow.GetCell(4).SetCellValue(resultList[j].问题数);
                    subrow.GetCell(5).SetCellValue(resultList[j].完成数);
                    subrow.GetCell(6).SetCellValue("");

                    rowNumber++;
                }
                // The signature row goes right after the last data row and is merged across the
                // seven columns.
                row = sheet.CreateRow(rowNumber) as HSSFRow;
                row.Height = 480;
                cell = row.CreateCell(0) as HSSFCell;
                cell.CellStyle = leftstyle;
                row.GetCell(0).SetCellValue("填表人：                                                                            审核人：");
                sheet.AddMergedRegion(new CellRangeAddress(rowNumber, rowNumber, 0, 6));
                sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(rowNumber, rowNumber, 0, 6), BorderStyle.None, 8);

                #endregion

                #region 隧道BSQW

                // Loop index k picks one of three detail sheets. For each it sets the event-type
                // string passed to the query, the sheet name, the name-column label and the page
                // title.
                for (int k = 0; k < 3; k++)
                {
                    string sheetLable = "";
                    string unitName = "";
                    string unitInfo = "";
                    string fileName = "";
                    if (k == 0)
                    {
                        sheetLable = "隧道故障上报";//传事件类型
                        unitName = "隧道";
                        unitInfo = "隧道名称";
                        fileName = "隧道日常巡视及处置记录表";
                    }
                    if (k == 1)
                    {
                        sheetLable = "泵站故障上报";//传事件类型
                        unitName = "泵站";
                        unitInfo = "泵站名称";
                        fileName = "泵站日常巡视及处置记录表";
                    }
                    if (k == 2)
                    {
                        sheetLable = "截污堰故障上报";//传事件类型
                        unitName = "截污堰";
                        unitInfo = "截污堰名称";
                        fileName = "截污堰日常巡视及处置记录表";
                    }
                    // Passes the chosen event type together with the caller's eventInfo and date
                    // range. Each call overwrites statusCode and errMsg again.
                    List<TunnelPatrolAndDealInfo> list = GetTunnelPatrolAndDealListWithNoPaging(dateFrom, dateTo, sheetLable, eventInfo, out statusCode, out errMsg);

                    // Detail sheets get their print setup as soon as they are created, while the
                    // first three sheets get theirs at the end.
                    HSSFSheet mySheet = book.CreateSheet(unitName) as HSSFSheet;
                    SetPrintStyle(mySheet);

                    int subrowNumber = 0;
                    //设置列宽
                    for (int i = 0; i < 10; i++)
                    {
                        if (i == 0)
                        {
                            mySheet.SetColumnWidth(i, 1736);
                        }
                        else
                        {
                            mySheet.SetColumnWidth(i, 3528);
                        }
                    }

                    #region 创建图片绘图对象
                    // Looks up the same sheet by name and creates its drawing container once,
                    // before the event loop. Every photo on this sheet is added through this one
                    // patriarch.
                    HSSFPatriarch patriarch = (NPOI.HSSF.UserModel.HSSFPatriarch)((NPOI.HSSF.UserModel.HSSFSheet)book.GetSheet(unitName)).CreateDrawingPatriarch();
                    #endregion

                    // Events are placed two per page. An even index opens a page with a 3-row
                    // heading. Each event takes 6 rows. A signature row closes the page after an
                    // odd index or the last event. With a heading at row 0, two events fill rows
                    // 3–8 and 9–14, the signature sits in row 15, and the next page starts at row
                    // 16. An empty list leaves the sheet with column widths only.
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (j % 2 == 0)
                        {
                            mySheet.CreateRow(subrowNumber);
                            //创建一行标题
                            row = mySheet.GetRow(subrowNumber) as HSSFRow;
                            row.Height = 400;
                            cell = row.CreateCell(0) as HSSFCell;
                            cell.CellStyle = instructionTitleStyle;
                            row.GetCell(0).SetCellValue(fileName);
                            // Page title merged over two rows and all ten columns, hence the step
                            // of 2 that follows.
                            mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 0, 9));
                            mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber + 3, 0, 9), BorderStyle.None, 8);

                            subrowNumber += 2;

                            //创建制单日期和操作
                            row = mySheet.CreateRow(subrowNumber) as HSSFRow;
                            row.Height = 400;
                            cell = row.CreateCell(0) as HSSFCell;
                            cell.CellStyle = leftstyle;
                            row.GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                            mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 0, 9));
                            mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 0, 9), BorderStyle.None, 8);

                            subrowNumber += 1;
                        }

                    #region 创建BSQW的详情
                    // First of the event's six rows. CreateRow followed by GetRow returns that
                    // same row.
                    mySheet.CreateRow(subrowNumber);
                    HSSFRow subrow = mySheet.GetRow(subrowNumber) as HSSFRow;
                    subrow.Height = 400;
                    // All ten cells are created with the bordered style, so every cell in the
                    // event's merged regions is drawn with borders.
                    for (int y = 0; y < 10; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }
                    // For the first event on a page, the serial cell is a two-row "序号" header. Its
                    // number goes two rows lower.
                    if (j % 2 == 0)
                    {
                        subrow.GetCell(0).SetCellValue("序号");
                        mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 0, 0));
                        mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 0, 0), BorderStyle.Thin, 8);
                    }
                    // For the second event on a page there is no header, so the number itself is
                    // merged over all six of the event's rows.
                    if (j % 2 == 1)
                    {
                        subrow.GetCell(0).SetCellValue(j + 1);
                        mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 5, 0, 0));
                        mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber + 5, 0, 0), BorderStyle.Thin, 8);
                    }

                    // Name label and facility name each span this row and the next. The three role
                    // labels sit on this row and their values on the next.
                    subrow.GetCell(1).SetCellValue(unitInfo);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 1, 1));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 1, 1), BorderStyle.Thin, 8);

                    subrow.GetCell(2).SetCellValue(list[j].名称);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 2, 3));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 2, 3), BorderStyle.Thin, 8);

                    subrow.GetCell(4).SetCellValue("上报人员及时间");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5), BorderStyle.Thin, 8);

                    subrow.GetCell(6).SetCellValue("处置人员及时间");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7), BorderStyle.Thin, 8);

                    subrow.GetCell(8).SetCellValue("核实人员及时间");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9), BorderStyle.Thin, 8);

                    subrowNumber++;

                    mySheet.CreateRow(subrowNumber);
                    subrow = mySheet.GetRow(subrowNumber) as HSSFRow;
                    subrow.Height = 400;
                    for (int y = 0; y < 10; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }
                    // Values row under the three role labels. Each value is merged over the same
                    // two columns as its label.
                    subrow.GetCell(4).SetCellValue(list[j].上报人员及时间);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5), BorderStyle.Thin, 8);

                    subrow.GetCell(6).SetCellValue(list[j].处置人员及时间);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7), BorderStyle.Thin, 8);

                    subrow.GetCell(8).SetCellValue(list[j].核实人员及时间);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9), BorderStyle.Thin, 8);

                    subrowNumber++;

                    mySheet.CreateRow(subrowNumber);
                    subrow = mySheet.GetRow(subrowNumber) as HSSFRow;
                    subrow.Height = 400;
                    for (int y = 0; y < 10; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }

                    // On the first event of a page, this numbered cell is merged over the last
                    // four rows of the event (detail label to photo row).
                    if (j % 2 == 0)
                    {
                        subrow.GetCell(0).SetCellValue(j + 1);
                        mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 3, 0, 0));
                        mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 1, 3), BorderStyle.Thin, 8);
                    }

                    // Label merged over columns 1–3 and this row plus the next, beside the
                    // category labels and then their values.
                    subrow.GetCell(1).SetCellValue("病害详情");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 1, 3));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 1, 3), BorderStyle.Thin, 8);

                    subrow.GetCell(4).SetCellValue("设施类别");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5), BorderStyle.Thin, 8);

                    subrow.GetCell(6).SetCellValue("问题类别");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7), BorderStyle.Thin, 8);

                    subrow.GetCell(8).SetCellValue("问题描述");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9), BorderStyle.Thin, 8);

                    subrowNumber++;

                    mySheet.CreateRow(subrowNumber);
                    subrow = mySheet.GetRow(subrowNumber) as HSSFRow;
                    subrow.Height = 400;
                    for (int y = 0; y < 10; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }

                    // Values row for facility category, problem category and description, aligned
                    // under the labels above.
                    subrow.GetCell(4).SetCellValue(list[j].设施类型);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 5));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber + 1, 4, 5), BorderStyle.Thin, 8);

                    subrow.GetCell(6).SetCellValue(list[j].问题类型);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 6, 7), BorderStyle.Thin, 8);

                    subrow.GetCell(8).SetCellValue(list[j].问题描述);
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 8, 9), BorderStyle.Thin, 8);

                    subrowNumber++;

                    mySheet.CreateRow(subrowNumber);
                    subrow = mySheet.GetRow(subrowNumber) as HSSFRow;
                    subrow.Height = 400;
                    for (int y = 0; y < 10; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }

                    // Phase labels over three photo areas: columns 1–3, 4–6 and 7–9.
                    subrow.GetCell(1).SetCellValue("处置前");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 1, 3));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 1, 3), BorderStyle.Thin, 8);

                    subrow.GetCell(4).SetCellValue("处置中");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 6));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 6), BorderStyle.Thin, 8);

                    subrow.GetCell(7).SetCellValue("处置后");
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 7, 9));
                    mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 7, 9), BorderStyle.Thin, 8);

                    subrowNumber++;

                    mySheet.CreateRow(subrowNumber);
                    subrow = mySheet.GetRow(subrowNumber) as HSSFRow;
                    // Tall photo row of 2200 twips, 110 points.
                    subrow.Height = 2200;
                    for (int y = 0; y < 10; y++)
                    {
                        HSSFCell subcell = subrow.CreateCell(y) as HSSFCell;
                        subcell.CellStyle = style;
                    }

                    // Only the first comma-separated file name is used. A stored value of
                    // "a.jpg,b.jpg" reads the upload root plus "a.jpg". The bytes are registered
                    // as a JPEG picture.
                    if (!string.IsNullOrWhiteSpace(list[j].处置前照片))
                    {
                        try
                        {
                            byte[] bufferBegin = File.ReadAllBytes(string.Format("{0}{1}", strUploadDB, list[j].处置前照片.Split(Convert.ToChar(','))[0]));
                            var patIndexBegin = book.AddPicture(bufferBegin, PictureType.JPEG);
                            // In HSSF anchors, dx is in 1/1024ths of a column width and dy in
                            // 1/256ths of a row height. This places the photo from column 1 to
                            // almost the right edge of column 3, inset slightly from the top and
                            // bottom of the photo row.
                            HSSFClientAnchor anchorBegin = new HSSFClientAnchor(10, 10, 1010, 240, 1, subrowNumber, 3, subrowNumber);
                            var picBegin = (HSSFPicture)patriarch.CreatePicture(anchorBegin, patIndexBegin);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入该图片
                        }
                    }
                    // The photo area is merged whether or not a picture was inserted.
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 1, 3));
                    if (!string.IsNullOrWhiteSpace(list[j].处置中照片))
                    {
                        try
                        {
                            byte[] bufferBegin = File.ReadAllBytes(string.Format("{0}{1}", strUploadDB, list[j].处置中照片.Split(Convert.ToChar(','))[0]));
                            var patIndexBegin = book.AddPicture(bufferBegin, PictureType.JPEG);
                            // Same inset anchor as the first photo, covering columns 4–6.
                            HSSFClientAnchor anchorBegin = new HSSFClientAnchor(10, 10, 1010, 240, 4, subrowNumber, 6, subrowNumber);
                            var picBegin = (HSSFPicture)patriarch.CreatePicture(anchorBegin, patIndexBegin);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入该图片
                        }
                    }
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 4, 6));
                    if (!string.IsNullOrWhiteSpace(list[j].处置后照片))
                    {
                        try
                        {
                            byte[] bufferBegin = File.ReadAllBytes(string.Format("{0}{1}", strUploadDB, list[j].处置后照片.Split(Convert.ToChar(','))[0]));
                            var patIndexBegin = book.AddPicture(bufferBegin, PictureType.JPEG);
                            // Same inset anchor, covering columns 7–9.
                            HSSFClientAnchor anchorBegin = new HSSFClientAnchor(10, 10, 1010, 240, 7, subrowNumber, 9, subrowNumber);
                            var picBegin = (HSSFPicture)patriarch.CreatePicture(anchorBegin, patIndexBegin);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入该图片
                        }
                    }
                    mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 7, 9));

                    subrowNumber++;
                    #endregion

                        // Closes the page after the second event of a pair, or after a lone last
                        // event. With 3 events, index 1 closes the first page, and index 2 both
                        // opens and closes the second.
                        if (j % 2 == 1 || (j + 1) == list.Count)
                        {
                            mySheet.CreateRow(subrowNumber);
                            row = mySheet.GetRow(subrowNumber) as HSSFRow;
                            row.Height = 400;
                            cell = row.CreateCell(0) as HSSFCell;
                            cell.CellStyle = leftstyle;
                            row.GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                            mySheet.AddMergedRegion(new CellRangeAddress(subrowNumber, subrowNumber, 0, 9));
                            mySheet.SetEnclosedBorderOfRegion(new CellRangeAddress(subrowNumber, subrowNumber, 0, 9), BorderStyle.None, 8);
                            // Called with the signature row's index, after that row is written and
                            // before the counter moves past it.
                            SetPageSymbol(mySheet, subrowNumber);
                            subrowNumber++;
                        }
                    }
                }

                #endregion

                #region 打印样式  页眉页脚
                // Print setup for the cover, explanation and statistics sheets. The detail sheets
                // were configured when they were created.
                SetPrintStyle(sheet1);
                SetPrintStyle(sheet2);
                SetPrintStyle(sheet);
                #endregion

                //保存excel
                FileStream fs = new FileStream(strExpPath, FileMode.Create);
                book.Write(fs);
                fs.Close();
                // The relative path is added only after Write completes, so a failed write returns
                // an empty list.
                urlds.Add(strExpDB);
            }
            catch (Exception ex)
            {
                // Any exception from parsing, querying, building or writing ends here. Its message
                // is returned in errMsg, and no path is returned.
                statusCode = "13002";
                errMsg = ex.Message;
            }

            // Returns one relative file path on success, or an empty list when an exception
            // occurred.
            return urlds;
        }
        #endregion
    }
}
