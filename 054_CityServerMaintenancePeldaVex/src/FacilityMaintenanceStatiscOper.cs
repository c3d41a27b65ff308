/*
 * Builds a four-sheet Excel report of drainage facility maintenance for a date range, saves it in
 * a new GUID-named folder, and returns the relative path for download. It also has helpers for
 * print setup and JPEG re-encoding, plus a routine that fills a table's missing station values
 * from patrol task data. ExportFacilityMaintenanceUrl creates the shared fonts and styles first.
 * It then fills the cover, explanation, statistics and detail sheets in that order, reading rows
 * through StatisticsManageOper and embedding photos from the upload folder. SetPrintStyle is
 * applied to every sheet just before the workbook is written. Results come back through out
 * parameters: statusCode and errMsg are overwritten by each data query, and set to 13002 and the
 * exception message when the build throws.
 */
using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.LogManager;
using Newtonsoft.Json;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// Holds no fields, so each method works only on objects it creates and one instance can serve
    /// any number of calls.
    /// </summary>
    public class FacilityMaintenanceStatiscOper
    {
        /// <summary>
        /// 导出排水设施日常维护报表
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="facilityType">设施类别</param>
        /// <param name="location">位置</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="station">站点</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>报表下载地址</returns>
        public List<string> ExportFacilityMaintenanceUrl(string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station, out string statusCode, out string errMsg)
        {
            // Each StatisticsManageOper call below reassigns statusCode and errMsg through its own
            // out parameters. After a run without exceptions they hold what the last query
            // (GetFacilityMaintenanceList) reported, which need not be 0000.
            statusCode = "0000";
            errMsg = "";
            // Holds at most one entry, because the relative URL is added only after the file has
            // been written; any exception inside the try leaves the list empty.
            List<string> strUrlList = new List<string>();

            StatisticsManageOper statisticsManageOper = new StatisticsManageOper();
            string selectFilePath = "";
            // A fresh GUID per call gives every export its own folder, so calls that share the
            // same fixed file name do not overwrite each other's files.
            string ExportPath = Guid.NewGuid().ToString();
            string MyurlCheck = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + ExportPath;
            // The output root is two GetParent steps above the application base directory. The
            // caller receives only the relative MyurlCheck part, while selectFilePath is the
            // absolute location on disk.
            selectFilePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + MyurlCheck;
            //判断目录是否存在，不存在则创建目录
            if (!Directory.Exists(selectFilePath))
            {
                // This and the path building above run outside the try block, so a failure
                // creating the folder reaches the caller as an exception instead of becoming
                // status 13002.
                Directory.CreateDirectory(selectFilePath);
            }
            string filePath = selectFilePath + @"\排水设施日常维护报表.xlsx";
            // retUrl mirrors filePath without the disk root, keeping backslashes as separators.
            string retUrl = MyurlCheck + @"\排水设施日常维护报表.xlsx";
            // Photo file names from the maintenance records are appended directly to this folder
            // path, which is why it ends with a backslash.
            string loadFilePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            try
            {


                #region xlsx
                XSSFWorkbook hssfworkbook;

                // One workbook receives every style, font, picture and sheet below. Styles and
                // fonts belong to the workbook, so each CreateCellStyle or CreateFont call adds a
                // new entry instead of reusing an existing one.
                hssfworkbook = new XSSFWorkbook();
                // cs is the base style: bold 12-point font, centred both ways, wrapping, with thin
                // left, right and bottom borders and no top border.
                NPOI.XSSF.UserModel.XSSFCellStyle cs = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                XSSFFont font1 = (XSSFFont)hssfworkbook.CreateFont();
                font1.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 12;

                cs.Alignment = HorizontalAlignment.Center;
                cs.VerticalAlignment = VerticalAlignment.Center;
                cs.WrapText = true;
                cs.SetFont(font1);

                cs.BorderTop = BorderStyle.None;
                cs.BorderLeft = cs.BorderRight = cs.BorderBottom = BorderStyle.Thin;

                // csTitle and csSection are the same object as cs, not copies, so changing a
                // property on any of the three changes every cell that uses them.
                XSSFCellStyle csTitle = cs;
                XSSFCellStyle csSection = cs;

                #region 普通单元格样式
                // These styles start from CloneStyleFrom(cs) as separate objects, so changing
                // their alignment or fill leaves cs untouched.
                XSSFCellStyle css = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                css.CloneStyleFrom(cs);
                css.Alignment = HorizontalAlignment.Left;
                css.FillForegroundColor = NPOI.SS.UserModel.IndexedColors.White.Index;//背景色
                css.FillPattern = FillPattern.SolidForeground;// 设置背景色

                XSSFCellStyle csRed = (XSSFCellStyle)hssfworkbook.CreateCellStyle();

                csRed.CloneStyleFrom(cs);
                csRed.Alignment = HorizontalAlignment.Left;

                csRed.FillPattern = FillPattern.SolidForeground;// 设置背景色
                XSSFCellStyle csTotal = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                csTotal.CloneStyleFrom(csRed);
                csTotal.FillPattern = FillPattern.SolidForeground;// 设置背景色

                XSSFCellStyle csLocation = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                csLocation.CloneStyleFrom(cs);
                css.FillPattern = FillPattern.SolidForeground;// 设置背景色
                csLocation.Alignment = HorizontalAlignment.Left;
                XSSFFont fontFS = (XSSFFont)hssfworkbook.CreateFont();
                fontFS.FontName = "仿宋";
                fontFS.FontHeightInPoints = 10;
                // fsStyle is used for every table cell on the statistics and detail sheets: thin
                // black borders on all four sides, centred, wrapping, 10-point font.
                NPOI.XSSF.UserModel.XSSFCellStyle fsStyle = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                fsStyle.BorderTop = fsStyle.BorderLeft = fsStyle.BorderRight = fsStyle.BorderBottom = BorderStyle.Thin;
                fsStyle.TopBorderColor = fsStyle.LeftBorderColor = fsStyle.RightBorderColor = fsStyle.BottomBorderColor = IndexedColors.Black.Index;
                fsStyle.WrapText = true;
                fsStyle.Alignment = HorizontalAlignment.Center;
                fsStyle.VerticalAlignment = VerticalAlignment.Center;
                fsStyle.SetFont(fontFS);

                // Borderless, 24-point style for the single cover cell that carries all the cover
                // text.
                NPOI.XSSF.UserModel.XSSFCellStyle coverTitleStyle = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                XSSFFont fontCoverTitle = (XSSFFont)hssfworkbook.CreateFont();
                fontCoverTitle.FontName = "黑体";
                fontCoverTitle.FontHeightInPoints = 24;
                coverTitleStyle.BorderTop = coverTitleStyle.BorderLeft = coverTitleStyle.BorderRight = coverTitleStyle.BorderBottom = BorderStyle.None;
                coverTitleStyle.WrapText = true;
                coverTitleStyle.Alignment = HorizontalAlignment.Center;
                coverTitleStyle.VerticalAlignment = VerticalAlignment.Center;
                coverTitleStyle.SetFont(fontCoverTitle);
                #endregion
                #region 表头样式

                XSSFSheet hssfSheetCover = (XSSFSheet)hssfworkbook.CreateSheet("封面");

                int hssfSheetCoverLine = 0;
                // dateFrom and dateTo are parsed with Convert.ToDateTime. An unparsable value
                // throws here and the call ends with status 13002. Month and day are not
                // zero-padded, so a month of 3 prints as 3, not 03.
                string dataFrom = Convert.ToDateTime(dateFrom).Year.ToString();
                string dataFrom1 = Convert.ToDateTime(dateFrom).Month.ToString();
                string dataFrom2 = Convert.ToDateTime(dateFrom).Day.ToString();
                string dataTo = Convert.ToDateTime(dateTo).Year.ToString();
                string dataTo1 = Convert.ToDateTime(dateTo).Month.ToString();
                string dataTo2 = Convert.ToDateTime(dateTo).Day.ToString();

                // The compilation date printed on the cover is the server's current local date.
                string Year = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string Month = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string Day = Convert.ToDateTime(DateTime.Now).Day.ToString();
                hssfSheetCover.CreateRow(hssfSheetCoverLine).CreateCell(0).CellStyle = coverTitleStyle;
                // The cover is one string with blank lines between its items. It sits in cell A1,
                // and the wrapping style lets those line breaks show.
                string hssfSheetCoverContent = "示例单位\n\n\n";
                hssfSheetCoverContent += "排 水 设 施 日 常 维 护 报 表\n\n\n";
                hssfSheetCoverContent += dataFrom + "年" + dataFrom1 + "月" + dataFrom2 + "日-" + dataTo + "年" + dataTo1 + "月" + dataTo2 + "日\n\n\n";
                hssfSheetCoverContent += "编制人：              审核人：\n\n\n";
                hssfSheetCoverContent += "编制日期：" + Year + "年" + Month + "月" + Day + "日";
                hssfSheetCover.GetRow(hssfSheetCoverLine).GetCell(0).SetCellValue(hssfSheetCoverContent);
                // Merging rows 0–34 across columns 0–13 (35 rows by 14 columns) turns A1 into one
                // page-sized block, so the centred text lands in the middle of the printed cover.
                CellRangeAddress hssfSheetCoverRange = new CellRangeAddress(hssfSheetCoverLine, hssfSheetCoverLine + 34, 0, 13);
                hssfSheetCover.AddMergedRegion(hssfSheetCoverRange);

                NPOI.XSSF.UserModel.XSSFCellStyle hssfSheetExplainTitleStyle = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                XSSFFont fontExplainTitle = (XSSFFont)hssfworkbook.CreateFont();
                fontExplainTitle.FontName = "黑体";
                fontExplainTitle.FontHeightInPoints = 20;
                hssfSheetExplainTitleStyle.BorderTop = hssfSheetExplainTitleStyle.BorderLeft = hssfSheetExplainTitleStyle.BorderRight = hssfSheetExplainTitleStyle.BorderBottom = BorderStyle.None;
                hssfSheetExplainTitleStyle.WrapText = true;
                hssfSheetExplainTitleStyle.Alignment = HorizontalAlignment.Center;
                hssfSheetExplainTitleStyle.VerticalAlignment = VerticalAlignment.Center;
                hssfSheetExplainTitleStyle.SetFont(fontExplainTitle);

                int hssfSheetExplainLine = 0;
                XSSFSheet hssfSheetExplain = (XSSFSheet)hssfworkbook.CreateSheet("说明");
                hssfSheetExplain.CreateRow(hssfSheetExplainLine).CreateCell(0).CellStyle = hssfSheetExplainTitleStyle;
                hssfSheetExplain.GetRow(hssfSheetExplainLine).GetCell(0).SetCellValue("排水设施日常维护工作说明");
                // The title fills rows 0–5 merged across columns 0–13, and the counter then jumps
                // by 6 to row 6, the first free row.
                CellRangeAddress hssfSheetExplainTitleRange = new CellRangeAddress(hssfSheetExplainLine, hssfSheetExplainLine + 5, 0, 13);
                hssfSheetExplain.AddMergedRegion(hssfSheetExplainTitleRange);
                hssfSheetExplainLine = hssfSheetExplainLine + 6;

                // Top-aligned, 14-point, borderless style, used only for the appendix line at the
                // bottom of the explanation sheet.
                NPOI.XSSF.UserModel.XSSFCellStyle hssfSheetExplainContentTitleStyle = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                XSSFFont fontExplainContentTitle = (XSSFFont)hssfworkbook.CreateFont();
                fontExplainContentTitle.FontName = "黑体";
                fontExplainContentTitle.FontHeightInPoints = 14;
                hssfSheetExplainContentTitleStyle.BorderTop = hssfSheetExplainContentTitleStyle.BorderLeft = hssfSheetExplainContentTitleStyle.BorderRight = hssfSheetExplainContentTitleStyle.BorderBottom = BorderStyle.None;
                hssfSheetExplainContentTitleStyle.WrapText = true;
                hssfSheetExplainContentTitleStyle.Alignment = HorizontalAlignment.Center;
                hssfSheetExplainContentTitleStyle.VerticalAlignment = VerticalAlignment.Top;
                hssfSheetExplainContentTitleStyle.SetFont(fontExplainContentTitle);

                NPOI.XSSF.UserModel.XSSFCellStyle hssfSheetExplainContentStyle = (XSSFCellStyle)hssfworkbook.CreateCellStyle();
                XSSFFont fontExplainContent = (XSSFFont)hssfworkbook.CreateFont();
                fontExplainContent.FontName = "宋体";
                fontExplainContent.FontHeightInPoints = 14;
                hssfSheetExplainContentStyle.BorderTop = hssfSheetExplainContentStyle.BorderLeft = hssfSheetExplainContentStyle.BorderRight = hssfSheetExplainContentStyle.BorderBottom = BorderStyle.None;
                hssfSheetExplainContentStyle.WrapText = true;
                hssfSheetExplainContentStyle.Alignment = HorizontalAlignment.Center;
                hssfSheetExplainContentStyle.VerticalAlignment = VerticalAlignment.Top;
                hssfSheetExplainContentStyle.SetFont(fontExplainContent);
                // This query passes empty strings for facilityType and the two following filters,
                // so the summary covers every facility type. The statistics sheet below queries
                // again with facilityType applied.
                List<FacilityStatisticalInfo> statisticlist = statisticsManageOper.GetFacilityStatisticalInfo(dateFrom, dateTo, "", "", "", out statusCode, out errMsg);
                string hssfSheetExplainContent = "    一、设施维护基本情况：\n\n";
                // The scan runs from the end and stops at the first row whose 位置 is 合计; that row
                // supplies every total in the text. If no such row exists, the text stays as the
                // first heading only. A null 位置 reached before a match throws and ends the export
                // with 13002.
                for (int i = statisticlist.Count - 1; i >= 0; i--)
                {
                    if (statisticlist[i].位置.Equals("合计"))
                    {
                        // The road count is the list size minus one, treating every row except the
                        // total row as a road. Example: 8 returned rows produce 7 roads.
                        hssfSheetExplainContent += "    本月我公司开展对" + (statisticlist.Count - 1) + "条道路排水设施开展日常维护工作，涉及到污水管线" + statisticlist[i].污水管 + "m，雨水管线" +
                            statisticlist[i].雨水管 + "m，雨污合流管" + statisticlist[i].雨污合流管 + "m，污水检查井" + statisticlist[i].污水井 + "座，雨水检查井" +
                            statisticlist[i].雨水井 + "座，雨水篦" + statisticlist[i].雨水篦 + "座。\n\n";

                        hssfSheetExplainContent += "    二、设施维护总体情况：\n\n";
                        hssfSheetExplainContent += "    （一）检查井维护" + statisticlist[i].检查井 + "处；\n\n";
                        hssfSheetExplainContent += "    （二）雨水篦维护" + statisticlist[i].雨水篦 + "处；\n\n";
                        hssfSheetExplainContent += "    （三）污水管线维护" + statisticlist[i].污水管 + "处；\n\n";
                        hssfSheetExplainContent += "    （四）雨水管线维护" + statisticlist[i].雨水管 + "处；\n\n";
                        hssfSheetExplainContent += "    （五）雨污合流管维护" + statisticlist[i].雨污合流管 + "处；";
                        break;
                    }
                }
                // The summary text goes into row 6, merged down through row 31 (26 rows) across
                // columns 0–13. The counter then moves to row 32 for the appendix line.
                hssfSheetExplain.CreateRow(hssfSheetExplainLine).CreateCell(0).CellStyle = hssfSheetExplainContentStyle;
                hssfSheetExplain.GetRow(hssfSheetExplainLine).GetCell(0).SetCellValue(hssfSheetExplainContent);
                CellRangeAddress hssfSheetExplainContentRange = new CellRangeAddress(hssfSheetExplainLine, hssfSheetExplainLine + 25, 0, 13);
                hssfSheetExplain.AddMergedRegion(hssfSheetExplainContentRange);
                hssfSheetExplainLine = hssfSheetExplainLine + 26;
                // The appendix line occupies rows 32–37 merged across columns 0–13.
                hssfSheetExplain.CreateRow(hssfSheetExplainLine).CreateCell(0).CellStyle = hssfSheetExplainContentTitleStyle;
                hssfSheetExplain.GetRow(hssfSheetExplainLine).GetCell(0).SetCellValue("     附件：排水设施日常维护统计表\n\n     附件：排水设施日常维护记录表");
                CellRangeAddress hssfSheetExplainAppendixRange = new CellRangeAddress(hssfSheetExplainLine, hssfSheetExplainLine + 5, 0, 13);
                hssfSheetExplain.AddMergedRegion(hssfSheetExplainAppendixRange);

                #endregion
                #region 统计样式
                // Unlike the summary query, this one is filtered by facilityType. Every returned
                // row is written to the sheet as-is, in list order.
                List<FacilityStatisticalInfo> statisticAllList = statisticsManageOper.GetFacilityStatisticalInfo(dateFrom, dateTo, facilityType, "", "", out statusCode, out errMsg);


                int statisticsLine = 0;
                XSSFSheet hssfSheet = (XSSFSheet)hssfworkbook.CreateSheet("统计表");
                // Widths are in 1/256 of a character. Column A gets 1736 (about 6.8 characters)
                // for the sequence number, and columns B–L get 6344 (about 24.8 characters); only
                // columns A–F receive cells below.
                for (int i = 0; i < 12; i++)
                {
                    if (i == 0)
                    {
                        hssfSheet.SetColumnWidth(i, 1736);
                    }
                    else
                    {
                        hssfSheet.SetColumnWidth(i, 6344);
                    }
                }
                hssfSheet.CreateRow(statisticsLine).CreateCell(0).CellStyle = csTitle;
                hssfSheet.GetRow(statisticsLine).GetCell(0).SetCellValue("排水设施日常维护统计表");
                // The title spans rows 0–3 and columns A–F, so the unit row that follows is row 4.
                CellRangeAddress cra = new CellRangeAddress(statisticsLine, statisticsLine + 3, 0, 5);
                hssfSheet.AddMergedRegion(cra);
                statisticsLine = statisticsLine + 4;

                NPOI.XSSF.UserModel.XSSFRow hssfUnitRow = (XSSFRow)hssfSheet.CreateRow(statisticsLine);
                // Row heights are in twips (1/20 point), so 22 * 20 is 22 points. The header rows
                // use 24 points and the data rows 36.
                hssfUnitRow.Height = 22 * 20;
                hssfUnitRow.CreateCell(0).CellStyle = csSection;
                hssfUnitRow.GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                CellRangeAddress craTitle = new CellRangeAddress(statisticsLine, statisticsLine, 0, 5);
                hssfSheet.AddMergedRegion(craTitle);
                statisticsLine++;

                NPOI.XSSF.UserModel.XSSFRow hssfTitleRow = (XSSFRow)hssfSheet.CreateRow(statisticsLine);
                hssfTitleRow.Height = 24 * 20;
                // Every header cell gets fsStyle first, so merged regions show borders on all the
                // cells they cover, not only on the cell holding the text. 序号, 位置 and 备注 are then
                // merged down over this row and the next. 维护设施类别及数量 spans columns C–E on this row
                // only, above the three sub-headings.
                for (int i = 0; i < 6; i++)
                {
                    hssfTitleRow.CreateCell(i).CellStyle = fsStyle;
                }
                hssfTitleRow.CreateCell(0).CellStyle = fsStyle;
                hssfTitleRow.GetCell(0).SetCellValue("序号");
                CellRangeAddress crah = new CellRangeAddress(statisticsLine, statisticsLine + 1, 0, 0);
                hssfSheet.AddMergedRegion(crah);

                hssfTitleRow.CreateCell(1).CellStyle = fsStyle;
                hssfTitleRow.GetCell(1).SetCellValue("位置");
                CellRangeAddress crat = new CellRangeAddress(statisticsLine, statisticsLine + 1, 1, 1);
                hssfSheet.AddMergedRegion(crat);

                hssfTitleRow.CreateCell(2).CellStyle = fsStyle;
                hssfTitleRow.GetCell(2).SetCellValue("维护设施类别及数量");
                CellRangeAddress crab = new CellRangeAddress(statisticsLine, statisticsLine, 2, 4);
                hssfSheet.AddMergedRegion(crab);

                hssfTitleRow.CreateCell(5).CellStyle = fsStyle;
                hssfTitleRow.GetCell(5).SetCellValue("备注");
                CellRangeAddress crac = new CellRangeAddress(statisticsLine, statisticsLine + 1, 5, 5);
                hssfSheet.AddMergedRegion(crac);
                statisticsLine++;

                NPOI.XSSF.UserModel.XSSFRow hssfSubtitleRow = (XSSFRow)hssfSheet.CreateRow(statisticsLine);
                hssfSubtitleRow.Height = 24 * 20;
                for (int i = 0; i < 6; i++)
                {
                    hssfSubtitleRow.CreateCell(i).CellStyle = fsStyle;
                }
                hssfSubtitleRow.CreateCell(2).CellStyle = fsStyle;
                hssfSubtitleRow.GetCell(2).SetCellValue("检查井（座）");
                hssfSubtitleRow.CreateCell(3).CellStyle = fsStyle;
                hssfSubtitleRow.GetCell(3).SetCellValue("雨水篦（座）");
                hssfSubtitleRow.CreateCell(4).CellStyle = fsStyle;
                hssfSubtitleRow.GetCell(4).SetCellValue("管道（m）");
                statisticsLine++;


                // Data starts at row 7: title rows 0–3, unit row 4, and header rows 5–6. With an
                // empty list the loop writes nothing and the signature row lands on row 7.
                for (int i = 0; i < statisticAllList.Count; i++)
                {
                    hssfSheet.CreateRow(statisticsLine);
                    for (int j = 0; j < 6; j++)
                    {
                        hssfSheet.GetRow(statisticsLine).Height = 36 * 20;
                        hssfSheet.GetRow(statisticsLine).CreateCell(j).CellStyle = fsStyle;
                    }
                    hssfSheet.GetRow(statisticsLine).GetCell(0).SetCellValue(Convert.ToDouble(i + 1));
                    hssfSheet.GetRow(statisticsLine).GetCell(1).SetCellValue(statisticAllList[i].位置);
                    hssfSheet.GetRow(statisticsLine).GetCell(2).SetCellValue(Convert.ToDouble(statisticAllList[i].检查井));
                    hssfSheet.GetRow(statisticsLine).GetCell(3).SetCellValue(Convert.ToDouble(statisticAllList[i].雨水篦));
                    hssfSheet.GetRow(statisticsLine).GetCell(4).SetCellValue(Convert.ToDouble(statisticAllList[i].管道));
                    hssfSheet.GetRow(statisticsLine).GetCell(5).SetCellValue("");
                    statisticsLine++;
                }
                // The signature row follows directly after the last data row and is merged across
                // A–F.
                NPOI.XSSF.UserModel.XSSFRow hssfCreatorRow = (XSSFRow)hssfSheet.CreateRow(statisticsLine);
                hssfCreatorRow.Height = 22 * 20;
                hssfCreatorRow.CreateCell(0).CellStyle = csSection;
                hssfCreatorRow.GetCell(0).SetCellValue("填表人：                                                                         审核人：");
                hssfSheet.AddMergedRegion(new CellRangeAddress(statisticsLine, statisticsLine, 0, 5));
                #endregion
                #region 详表样式
                int totalRecord = 0;

                // This list drives the detail sheet. Its filters (facilityType, eventInfo,
                // station) differ from those of the statistics query, so the two sheets can cover
                // different sets of records.
                List<FacilityMaintenanceInfo> maintenanceList = statisticsManageOper.GetFacilityMaintenanceList(0, 0, dateFrom, dateTo, facilityType, "", eventInfo, station, out totalRecord, out statusCode, out errMsg);
                int hssfSheetDetailLine = 0;
                XSSFSheet hssfSheetDetail = (XSSFSheet)hssfworkbook.CreateSheet("详表");
                hssfSheetDetail.SetMargin(MarginType.TopMargin, 0.7);//（默认1）
                hssfSheetDetail.SetMargin(MarginType.BottomMargin, 0.75);//下（默认1）
                hssfSheetDetail.SetMargin(MarginType.LeftMargin, 0.7);//左（默认0.7）
                hssfSheetDetail.SetMargin(MarginType.RightMargin, 0.75);//右（默认0.7）
                hssfSheetDetail.SetMargin(MarginType.HeaderMargin, 0.3);//页眉（默认0.3）
                hssfSheetDetail.SetMargin(MarginType.FooterMargin, 0.3);//页脚（默认0.3）
                hssfSheetDetail.PrintSetup.PaperSize = 9;                //设置为A4纸张
                hssfSheetDetail.PrintSetup.Landscape = true;        //A4横向打印
                // Ten columns A–J are used: A is 1736 wide (about 6.8 characters) and B–J are 3528
                // each (about 13.8 characters).
                for (int i = 0; i < 10; i++)
                {
                    if (i == 0)
                    {
                        hssfSheetDetail.SetColumnWidth(i, 1736);
                    }
                    else
                    {
                        hssfSheetDetail.SetColumnWidth(i, 3528);
                    }
                }
                // One drawing is created for the sheet and shared by every picture. It is looked
                // up by the name 详表, which has to match the CreateSheet call above.
                XSSFDrawing drawing1 = (XSSFDrawing)((XSSFSheet)hssfworkbook.GetSheet("详表")).CreateDrawingPatriarch();
                // Records are laid out two per printed page, five rows each: info, 直接工程量 labels,
                // values, before/during/after labels, and a photo row. An even index opens a page
                // with a four-row title and a unit row. An odd index, or the last record, closes
                // the page with a signature row and a row break. Example with three records: rows
                // 0–3 title, 4 unit, 5–9 record 1, 10–14 record 2, 15 signatures and break; record
                // 3 then uses rows 16–26.
                for (int i = 0; i < maintenanceList.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        // The page title uses csSection (the same object as cs), merged over four
                        // rows across A–J.
                        hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).Height = 22 * 20;
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(0).CellStyle = csSection;
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(0).SetCellValue("排水设施日常维护记录表");
                        hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine + 3, 0, 9));
                        hssfSheetDetailLine = hssfSheetDetailLine + 4;

                        hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).Height = 22 * 20;
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(0).CellStyle = csSection;
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 0, 9));
                        hssfSheetDetailLine = hssfSheetDetailLine + 1;
                    }

                    hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).Height = 36 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(j).CellStyle = fsStyle;
                    }
                    // For the first record on a page, the 序号 label sits in the top row and the
                    // number goes in the next row, merged over four rows. For the second record
                    // there is no label, so the number fills all five rows. Numbers are 1-based:
                    // index 0 shows 1.
                    if (i % 2 == 0)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(0).SetCellValue("序号");
                    }

                    if (i % 2 == 1)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(0).SetCellValue(i + 1);
                        hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine + 4, 0, 0));
                    }
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(1).SetCellValue("位置及时间");
                    // Location and feedback time are joined by a single space into one cell
                    // spanning C–D. Values in each merged pair go into its left cell, and the
                    // right cell keeps only its border style.
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(2).SetCellValue(maintenanceList[i].位置 + " " + maintenanceList[i].反馈时间);
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 2, 3));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(4).SetCellValue("设施类别");
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(5).SetCellValue(maintenanceList[i].GIS图层);
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 5, 6));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(7).SetCellValue("问题描述");
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(8).SetCellValue(maintenanceList[i].问题描述);
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 8, 9));
                    hssfSheetDetailLine = hssfSheetDetailLine + 1;

                    hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                    for (int j = 0; j < 10; j++)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(j).CellStyle = fsStyle;
                    }
                    if (i % 2 == 0)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(0).SetCellValue(i + 1);
                        hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine + 3, 0, 0));
                    }
                    // 直接工程量 is merged across B–D over this row and the next. The values row below
                    // therefore leaves B–D empty and fills only E–J.
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(1).SetCellValue("直接工程量");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine + 1, 1, 3));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(4).SetCellValue("人工");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 4, 5));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(6).SetCellValue("材料");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 6, 7));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(8).SetCellValue("机械");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 8, 9));

                    hssfSheetDetailLine = hssfSheetDetailLine + 1;

                    hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                    for (int j = 0; j < 10; j++)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(j).CellStyle = fsStyle;
                    }
                    // Labour, material and machine values sit under their labels in the same
                    // column pairs E–F, G–H and I–J.
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(4).SetCellValue(maintenanceList[i].人工);
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 4, 5));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(6).SetCellValue(maintenanceList[i].材料);
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 6, 7));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(8).SetCellValue(maintenanceList[i].机械);
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 8, 9));

                    hssfSheetDetailLine = hssfSheetDetailLine + 1;

                    hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                    for (int j = 0; j < 10; j++)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(j).CellStyle = fsStyle;
                    }
                    // The spans B–D, E–G and H–J match the picture anchors set in the next row.
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(1).SetCellValue("维护前");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 1, 3));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(4).SetCellValue("维护中");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 4, 6));

                    hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(7).SetCellValue("维护后");
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 7, 9));

                    hssfSheetDetailLine = hssfSheetDetailLine + 1;

                    hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                    // This row is 110 points tall to give the photos room. Each picture is
                    // stretched to its anchor's cells rather than kept at the image's own size.
                    hssfSheetDetail.GetRow(hssfSheetDetailLine).Height = 110 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(j).CellStyle = fsStyle;
                    }
                    //养护前拍照
                    if (!string.IsNullOrWhiteSpace(maintenanceList[i].养护前拍照))
                    {
                        // Only the first comma-separated name is used. The file is read from
                        // loadFilePath plus that name and added with PictureType.JPEG. If the file
                        // is missing or unreadable, the empty catch skips the picture and the
                        // export continues with a blank cell.
                        string[] before = maintenanceList[i].养护前拍照.Split(',');
                        try
                        {

                            byte[] imgByte = File.ReadAllBytes(string.Format("{0}{1}", loadFilePath, maintenanceList[i].养护前拍照.Split(',')[0]));
                            int pictureIdx = hssfworkbook.AddPicture(imgByte, PictureType.JPEG);
                            // The anchor runs from column B (index 1) to the left edge of column E
                            // (index 4), and from this row to the next, with offsets of 10 EMU, so
                            // the image fills the merged B–D cell.
                            XSSFClientAnchor anchor = new XSSFClientAnchor(10, 10, 10, 10, 1, hssfSheetDetailLine, 4, hssfSheetDetailLine + 1);
                            XSSFPicture pict = (XSSFPicture)drawing1.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // The merge is added whether or not a photo exists, which keeps the grid
                    // identical for every record.
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 1, 3));

                    if (!string.IsNullOrWhiteSpace(maintenanceList[i].养护中拍照))
                    {
                        string[] before = maintenanceList[i].养护中拍照.Split(',');
                        try
                        {

                            byte[] imgByte = File.ReadAllBytes(string.Format("{0}{1}", loadFilePath, maintenanceList[i].养护中拍照.Split(',')[0]));
                            int pictureIdx = hssfworkbook.AddPicture(imgByte, PictureType.JPEG);
                            // Same scheme shifted to columns 4–7, so the during-maintenance photo
                            // fills the merged E–G cell.
                            XSSFClientAnchor anchor = new XSSFClientAnchor(10, 10, 10, 10, 4, hssfSheetDetailLine, 7, hssfSheetDetailLine + 1);
                            XSSFPicture pict = (XSSFPicture)drawing1.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 4, 6));
                    if (!string.IsNullOrWhiteSpace(maintenanceList[i].养护后拍照))
                    {
                        string[] before = maintenanceList[i].养护后拍照.Split(',');
                        try
                        {
                            byte[] imgByte = File.ReadAllBytes(string.Format("{0}{1}", loadFilePath, maintenanceList[i].养护后拍照.Split(',')[0]));
                            int pictureIdx = hssfworkbook.AddPicture(imgByte, PictureType.JPEG);
                            // Columns 7–10 put the after-maintenance photo in H–J; index 10 is the
                            // left edge of K, which is the right edge of J.
                            XSSFClientAnchor anchor = new XSSFClientAnchor(10, 10, 10, 10, 7, hssfSheetDetailLine, 10, hssfSheetDetailLine + 1);
                            XSSFPicture pict = (XSSFPicture)drawing1.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception ex)
                        {
                        }
                    }

                    hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 7, 9));
                    hssfSheetDetailLine = hssfSheetDetailLine + 1;
                    // A page closes after the second record, or after the last record when the
                    // count is odd. SetRowBreak puts a page break below the signature row. With an
                    // empty maintenanceList no rows are written and the sheet stays blank.
                    if (i % 2 == 1 || i + 1 == maintenanceList.Count)
                    {
                        hssfSheetDetail.CreateRow(hssfSheetDetailLine);
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).Height = 22 * 20;
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).CreateCell(0).CellStyle = csSection;
                        hssfSheetDetail.GetRow(hssfSheetDetailLine).GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        hssfSheetDetail.AddMergedRegion(new CellRangeAddress(hssfSheetDetailLine, hssfSheetDetailLine, 0, 9));
                        hssfSheetDetail.FitToPage = false;
                        hssfSheetDetail.SetRowBreak(hssfSheetDetailLine);
                        hssfSheetDetailLine = hssfSheetDetailLine + 1;
                    }
                }
                #endregion
                // These calls run last, so their margins replace the values set on the detail
                // sheet earlier; its top margin, for example, ends up 0.75 instead of 0.7.
                SetPrintStyle(hssfSheetCover);
                SetPrintStyle(hssfSheetExplain);
                SetPrintStyle(hssfSheet);
                SetPrintStyle(hssfSheetDetail);
                // FileMode.Create overwrites any file already at this path, and the GUID folder is
                // new. retUrl is added only after Write and Close return.
                FileStream fileR = new FileStream(filePath, FileMode.Create);
                hssfworkbook.Write(fileR);
                fileR.Close();
                strUrlList.Add(retUrl);
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception from building or saving the workbook ends here: statusCode becomes
                // 13002, errMsg gets the exception message, and the returned list is empty.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return strUrlList;
        }

        /// <summary>
        /// Sets A4 landscape printing (PaperSize 9), margins in inches, and FitToPage off.
        /// ExportFacilityMaintenanceUrl applies it to all four sheets just before saving.
        /// </summary>
        public void SetPrintStyle(XSSFSheet hssfSheet)
        {
            hssfSheet.SetMargin(MarginType.RightMargin, 0.7);//右
            hssfSheet.SetMargin(MarginType.TopMargin, 0.75);//上
            hssfSheet.SetMargin(MarginType.LeftMargin, 0.7);//左
            hssfSheet.SetMargin(MarginType.BottomMargin, 0.75);//下
            hssfSheet.SetMargin(MarginType.HeaderMargin, 0.3);//页眉
            hssfSheet.SetMargin(MarginType.FooterMargin, 0.3);//页脚
            hssfSheet.PrintSetup.PaperSize = 9;                //设置为A4纸张
            hssfSheet.PrintSetup.Landscape = true;        //A4横向打印
            hssfSheet.FitToPage = false;
        }

        /// <summary>
        /// 压缩图片
        /// </summary>
        /// <param name="possiblePath">图片文件路径</param>
        /// <param name="value">压缩倍值0-100</param>
        /// <returns></returns>
        public static byte[] CompressImg(string possiblePath, long value)
        {
            // A quality of zero or below falls back to 80. Values above 100 are passed to the
            // encoder unchanged.
            if (value <= 0)
            {
                value = 80;
            }
            // The source image is loaded from disk by GDI+ and disposed when the method returns. A
            // path that cannot be loaded throws from the Bitmap constructor.
            using (System.Drawing.Bitmap img = new System.Drawing.Bitmap(possiblePath))
            {
                System.Drawing.Imaging.EncoderParameters eps = new System.Drawing.Imaging.EncoderParameters(1);
                // The single encoder parameter is the JPEG quality from 0 to 100; lower values
                // give smaller, lossier output.
                System.Drawing.Imaging.EncoderParameter ep = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)value);//压缩倍值
                eps.Param[0] = ep; 
                // ici comes from GetEncoderInfo, which returns null when no codec matches; Save
                // then receives a null codec.
                System.Drawing.Imaging.ImageCodecInfo ici = GetEncoderInfo(System.Drawing.Imaging.ImageFormat.Jpeg); 
                using (MemoryStream ms = new MemoryStream())
                {
                    img.Save(ms, ici, eps);
                    ep.Dispose();
                    eps.Dispose(); 
                    // The stream is rewound to position 0 and read into a buffer of exactly its
                    // length, so the returned array holds just the encoded JPEG bytes.
                    byte[] bytes = new byte[ms.Length];
                    //Read the contents of the memory stream into the byte array.
                    ms.Position = 0;
                    ms.Read(bytes, 0, (int)ms.Length);
                    ms.Close();
                    return bytes;
                }
            }
        }


        /// <summary> 
        /// 获取图像编码解码器的所有相关信息 
        /// </summary> 
        /// <param name="imageformat">需要获取其编码解码器信息的图像格式</param> 
        /// <returns>返回图像编码解码器的所有相关信息</returns> 
        private static System.Drawing.Imaging.ImageCodecInfo GetEncoderInfo(System.Drawing.Imaging.ImageFormat imageformat)
        {
            // Walks the codec list from GetImageDecoders and returns the first entry whose
            // FormatID equals the format's Guid, or null when none matches.
            System.Drawing.Imaging.ImageCodecInfo[] encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
            foreach (System.Drawing.Imaging.ImageCodecInfo ici in encoders)
            {
                if (ici.FormatID == imageformat.Guid)
                {
                    return ici;
                }
            }
            return null;
        }

        #region 根据表的站点去统计信息
        /// <summary>
        /// Fills a null or empty 站点 in tableName one row at a time. Each row takes the Station of
        /// the patrol task whose task point has a FeedbackID equal to the row ID and a
        /// feedbackTable equal to tableName.
        /// </summary>
        public void UpdateStationByTable(string tableName ,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // tableName is placed directly into the SQL text below, so it must first pass
            // CaseManageOper.IsPlainName. On rejection errMsg is set but statusCode stays 0000, so
            // callers have to check errMsg.
            if (!CaseManageOper.IsPlainName(tableName))
            {
                errMsg = "无效的表名";
                return;
            }
            List<string> list = new List<string>();
            // Only rows whose 站点 is null or empty are selected, and their IDs are converted with
            // DBTool.ToInt before being used in the update.
            DataTable dtresult = DataBaseHelper.ExecuteDataTable("select ID from " + tableName + " where 站点 is null or 站点 = ''", out errMsg);
            if (dtresult.Rows.Count > 0)
            {
                foreach (DataRow row in dtresult.Rows)
                {
                    int id = DBTool.ToInt(row["ID"]);

                    // Placeholders {0}, {1} and {3} are all tableName, and {2} is the row ID. If
                    // the subquery finds no matching task, the scalar subquery yields NULL and the
                    // row keeps a null 站点. The outer WHERE repeats the empty check, so a station
                    // filled in since the select is not overwritten.
                    DataBaseHelper.ExecuteNonQuery(string.Format(@" update {0} set 站点 = (select c.Station from CIV_PATROL_TASK_POINT b
                                        join {1} a on a.ID = b.FeedbackID and a.ID={2}
                                        join CIV_PATROL_TASK c on b.TaskID = c.ID
                                        where b.feedbackTable = '{3}')  where ID = {2} and (站点 = '' or 站点 is null)", tableName, tableName, id, tableName), out errMsg);
                    // errMsg is reused for each row, so after the loop it holds only the last
                    // update's message. Each failure is logged with the table name and ID, and the
                    // loop moves on to the next row.
                    if (errMsg != "")
                    {
                        Logger.Append(DateTime.Now, "添加站点", "GetLocationByStation", 1, "更新失败：表: " + tableName + ";ID:" + id + ";", errMsg, DBTool.GetClientIP());
                    }
                }
            }
        }
        #endregion
    }
}
