/*
 * Builds an xlsx report of drainage facility daily patrols and issue handling for a date range,
 * writes it into a new GUID-named folder under the application's buffer directory and returns the
 * file's relative path. After working out the output and photo folders and creating cell styles on
 * one workbook, it fills four sheets in turn: a cover from the dates, a description from two
 * summary queries, a statistics table from grouped rows, and a detail table from handling records
 * with up to three photos each. Each sheet has its own running row counter, and row heights and
 * merged regions are set as the rows are created. If an exception escapes the photo handling, the
 * list comes back empty with status 13002. Otherwise it holds one path, and the status fields hold
 * whatever the queries last set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CityServer.DataTypes;
using CityServer.Lawer;
//using MapGIS.WebSvrClient;
using Newtonsoft.Json;
//using Peldavia.CityWebSocket.Model.CaseManage;
using CityServer.LogManager;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.XSSF.UserModel;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 导出日常巡检及问题处置报表
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="eventState">处置状态</param>
        /// <param name="eventInfo">事件特征信息，位置、病害等</param>
        /// <param name="statusCode">错误代码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>文件下载路径</returns>
        public List<string> ExportFacilityDailyPatrolDealUrl(string dateFrom , string dateTo , 
            string eventState , string eventInfo , string department ,
            string station , out string statusCode , out string errMsg)
        {
            // statusCode starts at "0000", but the Get calls below also write statusCode and
            // errMsg through their out parameters. On success the caller sees what the last of
            // them, the detail-list query, left there. Only an exception in the try block replaces
            // them with "13002" and the exception message.
            statusCode = "0000";
            errMsg = "";
            // results stays empty unless the workbook reaches the disk, so an empty list is how a
            // failed export shows up for the caller.
            List<string> results = new List<string>();
            string p_execPath = "";
            // A fresh GUID names the output folder, so each call writes into its own directory.
            // Two exports running at once never share a file, even though the workbook file name
            // is fixed.
            string filename = System.Guid.NewGuid().ToString();
            string p_outPathRe = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + filename;//临时保存路径，相对路径
            // The absolute folder is found by taking the parent twice from the application base
            // directory and appending the relative path. The same base is used for the picture
            // folder below, so both folders must sit under that same ancestor.
            p_execPath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + p_outPathRe;//临时保存路径
            // CreateDirectory also creates any missing intermediate folders, such as BufFile or
            // ExportExcel, so the first export on a new machine needs no setup.
            if (!Directory.Exists(p_execPath))
            {
                Directory.CreateDirectory(p_execPath);
            }
            // filePath is where the workbook is written on disk. outFileName is the same file
            // expressed from the relative folder, and it is what goes back to the caller.
            string filePath = p_execPath + "\\排水设施日常巡视及问题处置报表.xlsx";
            string outFileName = p_outPathRe + "\\排水设施日常巡视及问题处置报表.xlsx";
            // picturePath ends with a separator because photo file names from the detail records
            // are appended to it directly with string.Format.
            string picturePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";//附件保存路径
            try
            {
                // Every style and font below is created from this one workbook and belongs to it.
                XSSFWorkbook workbook = new XSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                 dsi.Company = "PeldaviaCyber";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "PeldaviaCyber";
                si.LastAuthor = "PeldaviaCyber";
                si.CreateDateTime = DateTime.Now;
                XSSFCellStyle fifteenTitleStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font1 = workbook.CreateFont() as XSSFFont;
                font1.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 12;
                fifteenTitleStyle.Alignment = HorizontalAlignment.Center;
                fifteenTitleStyle.VerticalAlignment = VerticalAlignment.Center;
                fifteenTitleStyle.WrapText = true;
                fifteenTitleStyle.SetFont(font1);
                fifteenTitleStyle.BorderBottom = fifteenTitleStyle.BorderLeft = fifteenTitleStyle.BorderRight = fifteenTitleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                // firstLineStyle is bold, borderless and left aligned. It is used for the fill-in
                // lines for unit and date and for the signature lines under the statistics and
                // detail tables, and wrapping lets the long padded text break inside its merged
                // row.
                XSSFCellStyle firstLineStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font8 = workbook.CreateFont() as XSSFFont;
                font8.FontName = "仿宋";
                font8.FontHeightInPoints = 12;
                font8.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                firstLineStyle.BorderBottom = firstLineStyle.BorderLeft = firstLineStyle.BorderRight = firstLineStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                firstLineStyle.WrapText = true;
                firstLineStyle.Alignment = HorizontalAlignment.Left;
                firstLineStyle.VerticalAlignment = VerticalAlignment.Center;
                firstLineStyle.SetFont(font8);

                // The two grey-filled styles pair a 25 percent grey foreground and background with
                // the LeastDots pattern, which gives a fine dotted grey. This one keeps thin
                // borders, and the next one has none.
                XSSFCellStyle secondLineStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font2 = workbook.CreateFont() as XSSFFont;
                font2.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font2.FontName = "宋体";
                font2.FontHeightInPoints = 12;
                secondLineStyle.Alignment = HorizontalAlignment.Center;
                secondLineStyle.VerticalAlignment = VerticalAlignment.Center;
                secondLineStyle.WrapText = true;
                secondLineStyle.SetFont(font2);
                secondLineStyle.BorderBottom = secondLineStyle.BorderLeft = secondLineStyle.BorderRight = secondLineStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                secondLineStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                secondLineStyle.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                secondLineStyle.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;

                XSSFCellStyle thirdLineStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font3 = workbook.CreateFont() as XSSFFont;
                font3.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font3.FontName = "宋体";
                font3.FontHeightInPoints = 12;
                thirdLineStyle.Alignment = HorizontalAlignment.Center;
                thirdLineStyle.VerticalAlignment = VerticalAlignment.Center;
                thirdLineStyle.WrapText = true;
                thirdLineStyle.SetFont(font3);
                thirdLineStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                thirdLineStyle.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                thirdLineStyle.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                thirdLineStyle.BorderBottom = thirdLineStyle.BorderLeft = thirdLineStyle.BorderRight = thirdLineStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                // tenStyle is ten-point with thin borders on all four sides and centered, wrapping
                // text. It is applied to every table cell in the statistics and detail sheets,
                // including empty ones, so the grid lines also show around merged areas.
                XSSFCellStyle tenStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font4 = workbook.CreateFont() as XSSFFont;
                font4.FontName = "仿宋";
                font4.FontHeightInPoints = 10;
                tenStyle.BorderBottom = tenStyle.BorderLeft = tenStyle.BorderRight = tenStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                tenStyle.WrapText = true;
                tenStyle.Alignment = HorizontalAlignment.Center;
                tenStyle.VerticalAlignment = VerticalAlignment.Center;
                tenStyle.SetFont(font4);

                XSSFCellStyle nineStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font5 = workbook.CreateFont() as XSSFFont;
                font5.FontName = "仿宋";
                font5.FontHeightInPoints = 10;
                nineStyle.BorderBottom = nineStyle.BorderLeft = nineStyle.BorderRight = nineStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                nineStyle.WrapText = true;
                nineStyle.Alignment = HorizontalAlignment.Center;
                nineStyle.VerticalAlignment = VerticalAlignment.Center;
                nineStyle.SetFont(font5);

                // coverFontStyle uses a 24-point font and no borders. It goes on the single cell
                // that the cover merge below stretches over the whole page.
                XSSFCellStyle coverFontStyle = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont coverFont = workbook.CreateFont() as XSSFFont;
                coverFont.FontName = "黑体";
                coverFont.FontHeightInPoints = 24;
                coverFontStyle.BorderBottom = coverFontStyle.BorderLeft = coverFontStyle.BorderRight = coverFontStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                coverFontStyle.WrapText = true;
                coverFontStyle.Alignment = HorizontalAlignment.Center;
                coverFontStyle.VerticalAlignment = VerticalAlignment.Center;
                coverFontStyle.SetFont(coverFont);

                #region 封面
                // Sheets appear in the workbook in the order they are created: cover, description,
                // statistics, then detail.
                XSSFSheet sheet1 = workbook.CreateSheet("封面") as XSSFSheet;
                int startRowNumber1 = 0;
                // Convert.ToDateTime parses dateFrom and dateTo with the current culture. Text it
                // cannot parse throws a FormatException, which the outer catch turns into status
                // 13002. A null string yields DateTime.MinValue, so the cover reads year 1, month
                // 1, day 1.
                string coverForm = Convert.ToDateTime(dateFrom).Year.ToString();
                string coverFormMonth = Convert.ToDateTime(dateFrom).Month.ToString();
                string coverFormDay = Convert.ToDateTime(dateFrom).Day.ToString();
                string coverTo = Convert.ToDateTime(dateTo).Year.ToString();
                string coverToMonth = Convert.ToDateTime(dateTo).Month.ToString();
                string coverToDay = Convert.ToDateTime(dateTo).Day.ToString();
                // Year, month and day come from int.ToString, so there is no zero padding: month
                // three prints as 3, not 03.
                string coverWriteTime = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string coverWriteMonth = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string coverWriteDay = Convert.ToDateTime(DateTime.Now).Day.ToString();
                sheet1.CreateRow(startRowNumber1).CreateCell(0).CellStyle= coverFontStyle;
                // The whole cover is one string in one cell. The triple line breaks space the
                // blocks vertically, and the cell's wrap setting is what makes those breaks show.
                string coverMergeText = "示例运维股份公司\n\n\n";
                coverMergeText += "排 水 设 施 日 常 巡 查 及 问 题 处 置 报 表\n\n\n";
                coverMergeText += coverForm + "年" + coverFormMonth + "月" + coverFormDay + "日-" + coverTo + "年" + coverToMonth + "月" + coverToDay + "日\n\n\n";
                coverMergeText += "编制人：              审核人：\n\n\n";
                coverMergeText += "编制日期：" + coverWriteTime + "年" + coverWriteMonth + "月" + coverWriteDay + "日";
                sheet1.GetRow(startRowNumber1).GetCell(0).SetCellValue(coverMergeText);
                // The merge covers rows 0 to 34 and columns 0 to 13, an area of 35 rows by 14
                // columns, so the centered text sits in the middle of a page-sized block.
                CellRangeAddress firstRegion1 = new CellRangeAddress(startRowNumber1, startRowNumber1 + 34, 0, 13);
                sheet1.AddMergedRegion(firstRegion1);
                #endregion
                #region 说明
                // fontStyle1 is a 20-point centered heading style, reused for the titles of the
                // description, statistics and detail sheets.
                XSSFCellStyle fontStyle1 = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font6 = workbook.CreateFont() as XSSFFont;
                font6.FontName = "黑体";
                font6.FontHeightInPoints = 20;
                fontStyle1.BorderBottom = fontStyle1.BorderLeft = fontStyle1.BorderRight = fontStyle1.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                fontStyle1.WrapText = true;
                fontStyle1.Alignment = HorizontalAlignment.Center;
                fontStyle1.VerticalAlignment = VerticalAlignment.Center;
                fontStyle1.SetFont(font6);
                // startRowNumber tracks the next free row on the description sheet. Each block
                // advances it by exactly the height of its merge, so blocks never overlap: the
                // title takes rows 0 to 5, the body rows 6 to 31, and the attachment note rows 32
                // to 37.
                int startRowNumber = 0;
                var sheet2 = workbook.CreateSheet("说明") as XSSFSheet;
                sheet2.CreateRow(startRowNumber).CreateCell(0).CellStyle= fontStyle1;
                sheet2.GetRow(startRowNumber).GetCell(0).SetCellValue("排水设施日常巡查及问题处置工作说明");
                CellRangeAddress firstRegion = new CellRangeAddress(startRowNumber, startRowNumber + 5, 0, 13);
                sheet2.AddMergedRegion(firstRegion);
                startRowNumber += 6;
                // fontStyle2 and fontStyle3 are aligned top-left, so multi-line text starts at the
                // top of its tall merged block instead of floating in the middle.
                XSSFCellStyle fontStyle2 = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font7 = workbook.CreateFont() as XSSFFont;
                font7.FontName = "黑体";
                font7.FontHeightInPoints = 14;
                fontStyle2.BorderBottom = fontStyle2.BorderLeft = fontStyle2.BorderRight = fontStyle2.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                fontStyle2.WrapText = true;
                fontStyle2.Alignment = HorizontalAlignment.Left;
                fontStyle2.VerticalAlignment = VerticalAlignment.Top;
                fontStyle2.SetFont(font7);
                XSSFCellStyle fontStyle3 = workbook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font9 = workbook.CreateFont() as XSSFFont;
                font9.FontName = "宋体";
                font9.FontHeightInPoints = 14;
                fontStyle3.BorderBottom = fontStyle3.BorderLeft = fontStyle3.BorderRight = fontStyle3.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                fontStyle3.WrapText = true;
                fontStyle3.Alignment = HorizontalAlignment.Left;
                fontStyle3.VerticalAlignment = VerticalAlignment.Top;
                fontStyle3.SetFont(font9);

                // Both summary queries pass empty strings where the statistics and detail queries
                // pass eventState and eventInfo, and neither receives department or station. Each
                // call also overwrites statusCode and errMsg.
                FacilityDailyPatrolBasicInfo facilityDailyPatrolBasicInfo = GetFacilityDailyPatrolBasicInfo(dateFrom, dateTo, "", "", out statusCode, out errMsg);
                FacilityDailyPatrolOverallInfo facilityDailyPatrolOverallInfo = GetFacilityDailyPatrolOverallInfo(dateFrom, dateTo, "", "", out statusCode, out errMsg);

                // The body text is built by plain concatenation of the summary fields. Each of the
                // eight categories shows problems found, then completed, then put into the
                // maintenance plan, and the numbered fields 1 to 8 follow the same order as the
                // categories.
                string descriptionMergeText = "    一、设施巡查基本情况：\n\n";
                descriptionMergeText += "    本月我公司负责对" + facilityDailyPatrolBasicInfo.道路 + "条道路开展巡视巡查工作，涉及到污水检查井" + facilityDailyPatrolBasicInfo.污水井 + "座，雨水检查井" + facilityDailyPatrolBasicInfo.检查井 + "座，雨水篦" + facilityDailyPatrolBasicInfo.雨水篦 + "座。\n\n";
                descriptionMergeText += "    二、巡查及处置总体情况：本月巡查共发现设施问题" + facilityDailyPatrolOverallInfo.事件总数 + "处，其中" + facilityDailyPatrolOverallInfo.已处理 + "处已完成处置，" + facilityDailyPatrolOverallInfo.维护计划 + "处纳入日常维护计划。\n\n";
                descriptionMergeText += "    （一）检查井外部问题" + facilityDailyPatrolOverallInfo.检查井外部问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理1 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划1 + "处；\n";
                descriptionMergeText += "    （二）检查井内部问题" + facilityDailyPatrolOverallInfo.检查井内部问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理2 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划2 + "处；\n";
                descriptionMergeText += "    （三）雨水口外部问题" + facilityDailyPatrolOverallInfo.雨水口外部问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理3 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划3 + "处；\n";
                descriptionMergeText += "    （四）雨水口内部问题" + facilityDailyPatrolOverallInfo.雨水口内部问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理4 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划4 + "处；\n";
                descriptionMergeText += "    （五）管道结构性问题" + facilityDailyPatrolOverallInfo.管道结构性问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理5 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划5 + "处；\n";
                descriptionMergeText += "    （六）管道功能性问题" + facilityDailyPatrolOverallInfo.管道功能性问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理6 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划6 + "处；\n";
                descriptionMergeText += "    （七）倒虹管问题" + facilityDailyPatrolOverallInfo.倒虹管问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理7 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划7 + "处；\n";
                descriptionMergeText += "    （八）闸阀问题" + facilityDailyPatrolOverallInfo.闸阀问题 + "处，处置完成" + facilityDailyPatrolOverallInfo.已处理8 + "处，纳入维护计划" + facilityDailyPatrolOverallInfo.维护计划8 + "处；\n";
                sheet2.CreateRow(startRowNumber).CreateCell(0).CellStyle= fontStyle3;
                sheet2.GetRow(startRowNumber).GetCell(0).SetCellValue(descriptionMergeText);
                // The body merge spans rows 6 to 31, which is 26 rows, so startRowNumber then
                // advances by 26.
                CellRangeAddress firstRegion2 = new CellRangeAddress(startRowNumber, startRowNumber + 25, 0, 13);
                sheet2.AddMergedRegion(firstRegion2);
                startRowNumber += 26;
                sheet2.CreateRow(startRowNumber).CreateCell(0).CellStyle= fontStyle2;
                // The note names the two attachment tables, which are the statistics and detail
                // sheets built next.
                sheet2.GetRow(startRowNumber).GetCell(0).SetCellValue("     附件：排水设施日常巡查及问题处置统计表\n\n     附件：排水设施日常巡查及问题处置详表");
                CellRangeAddress firstRegion3 = new CellRangeAddress(startRowNumber, startRowNumber + 5, 0, 13);
                sheet2.AddMergedRegion(firstRegion3);
                #endregion
                #region 统计表
                int startRowNum3 = 0;
                XSSFSheet sheet3 = workbook.CreateSheet("统计表") as XSSFSheet;
                // Column widths are in 1/256 of a character width. Column 0 gets 1736, about 6.8
                // characters, for the sequence number. Columns 2 to 5 get 4808, about 18.8, for
                // level, count and handling. Columns 1 and 6 get 6344, about 24.8, for location
                // and remarks.
                for (int i = 0; i < 7; i++)
                {
                    if (i == 0)
                    {
                        sheet3.SetColumnWidth(i, 1736);
                    }
                    else if (i == 2 || i == 3 || i == 4 || i == 5)
                    {
                        sheet3.SetColumnWidth(i, 4808);

                    }
                    else
                    {
                        sheet3.SetColumnWidth(i, 6344);
                    } 
                }

                sheet3.CreateRow(startRowNum3).CreateCell(0).CellStyle= fontStyle1;
                sheet3.GetRow(startRowNum3).GetCell(0).SetCellValue("排水设施日常维护统计表");
                // The title merges rows 0 to 3 across all seven columns. That puts the fill-in
                // line on row 4 and the two-row header on rows 5 and 6.
                CellRangeAddress title = new CellRangeAddress(startRowNum3, startRowNum3 + 3, 0, 6);
                sheet3.AddMergedRegion(title);
                startRowNum3 += 4;
                sheet3.CreateRow(startRowNum3);
                // Row heights are in twips, twentieths of a point: 440 is 22 points, and 480 for
                // the header rows is 24 points.
                sheet3.GetRow(startRowNum3).Height = 440;
                sheet3.GetRow(startRowNum3).CreateCell(0).CellStyle= firstLineStyle;
                sheet3.GetRow(startRowNum3).GetCell(0).SetCellValue("填报单位：                                                          填报时间：");
                CellRangeAddress thirdFirstRegion = new CellRangeAddress(startRowNum3, startRowNum3, 0, 6);
                sheet3.AddMergedRegion(thirdFirstRegion);
                startRowNum3++;
                sheet3.CreateRow(startRowNum3);
                sheet3.GetRow(startRowNum3).Height = 480;
                // Creating all seven styled cells first puts a bordered cell under every part of
                // the header, including column 5, which only gets text on the next row.
                for (int i = 0; i < 7; i++)
                {
                    sheet3.GetRow(startRowNum3).CreateCell(i).CellStyle= tenStyle;
                }
                sheet3.GetRow(startRowNum3).CreateCell(0).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(0).SetCellValue("序号");
                // Sequence, location, level and count are each merged down over both header rows,
                // and so is remarks. The handling heading spans columns 4 and 5 on the first row
                // only, leaving room for its two sub-headings below.
                CellRangeAddress firstRegion5 = new CellRangeAddress(startRowNum3, startRowNum3 + 1, 0, 0);
                sheet3.AddMergedRegion(firstRegion5);
                sheet3.GetRow(startRowNum3).CreateCell(1).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(1).SetCellValue("位置");
                CellRangeAddress secondRegion5 = new CellRangeAddress(startRowNum3, startRowNum3 + 1, 1, 1);
                sheet3.AddMergedRegion(secondRegion5);
                sheet3.GetRow(startRowNum3).CreateCell(2).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(2).SetCellValue("病害等级");
                CellRangeAddress thirdRegion5 = new CellRangeAddress(startRowNum3, startRowNum3 + 1, 2, 2);
                sheet3.AddMergedRegion(thirdRegion5);
                sheet3.GetRow(startRowNum3).CreateCell(3).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(3).SetCellValue("数量");
                CellRangeAddress fourthRegion5 = new CellRangeAddress(startRowNum3, startRowNum3 + 1, 3, 3);
                sheet3.AddMergedRegion(fourthRegion5);
                sheet3.GetRow(startRowNum3).CreateCell(4).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(4).SetCellValue("处置情况");
                sheet3.AddMergedRegion(new CellRangeAddress(startRowNum3, startRowNum3, 4, 5));
                sheet3.GetRow(startRowNum3).CreateCell(6).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(6).SetCellValue("备注");
                sheet3.AddMergedRegion(new CellRangeAddress(startRowNum3, startRowNum3 + 1, 6, 6));
                startRowNum3++;
                sheet3.CreateRow(startRowNum3);
                sheet3.GetRow(startRowNum3).Height = 480;
                for (int i = 0; i < 7; i++)
                {
                    sheet3.GetRow(startRowNum3).CreateCell(i).CellStyle= tenStyle;
                }
                // The second header row only fills columns 4 and 5, the handled and unhandled
                // sub-headings under the spanning heading. Its other cells lie inside the vertical
                // merges above.
                sheet3.GetRow(startRowNum3).CreateCell(4).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(4).SetCellValue("已处置）");
                sheet3.GetRow(startRowNum3).CreateCell(5).CellStyle= tenStyle;
                sheet3.GetRow(startRowNum3).GetCell(5).SetCellValue("未处置");
                startRowNum3++;
                // Data rows start at row 7, and each entry fills one row. The layout expects
                // entries to arrive in groups of three that share one location.
                List<FacilityDailyPatrolTJInfo> facilityDailyPatrolTJInfo = GetFacilityDailyPatrolTJInfo(dateFrom, dateTo, eventState, eventInfo, out statusCode, out errMsg);
                int number = 0;
                for (int i = 0; i < facilityDailyPatrolTJInfo.Count; i++)
                {
                    sheet3.CreateRow(startRowNum3);
                    for (int j = 0; j < 7; j++)
                    {
                        // The first twelve entries get rows of 600 twips (30 points), and later
                        // ones get 640 twips (32 points).
                        if (i < 12)
                        {
                            sheet3.GetRow(startRowNum3).Height = 600;
                        }
                        else
                        {
                            sheet3.GetRow(startRowNum3).Height = 640;
                        }
                        sheet3.GetRow(startRowNum3).CreateCell(j).CellStyle= tenStyle;
                    }
                    // Every third entry starts a group: it gets the next sequence number and the
                    // location, and both cells are merged down over that row and the next two.
                    // With the first data row at 7, entries 0 to 2 form group 1 on rows 7 to 9,
                    // and entry 3 opens group 2 on row 10.
                    if (i % 3 == 0)
                    {
                        number++;
                        sheet3.GetRow(startRowNum3).GetCell(0).SetCellValue(number);
                        sheet3.AddMergedRegion(new CellRangeAddress(startRowNum3, startRowNum3 + 2, 0, 0));
                        sheet3.GetRow(startRowNum3).GetCell(1).SetCellValue(facilityDailyPatrolTJInfo[i].位置);
                        sheet3.AddMergedRegion(new CellRangeAddress(startRowNum3, startRowNum3 + 2, 1, 1));

                    }
                    // Level, count, handled, unhandled and remark are written on every row, so
                    // each of the three rows in a group keeps its own values.
                    sheet3.GetRow(startRowNum3).GetCell(2).SetCellValue(facilityDailyPatrolTJInfo[i].病害等级);
                    sheet3.GetRow(startRowNum3).GetCell(3).SetCellValue(facilityDailyPatrolTJInfo[i].数量);
                    sheet3.GetRow(startRowNum3).GetCell(4).SetCellValue(facilityDailyPatrolTJInfo[i].已处置);
                    sheet3.GetRow(startRowNum3).GetCell(5).SetCellValue(facilityDailyPatrolTJInfo[i].未处置);
                    sheet3.GetRow(startRowNum3).GetCell(6).SetCellValue(facilityDailyPatrolTJInfo[i].备注);
                    startRowNum3++;
                }
                // The signature line comes straight after the last data row and spans all seven
                // columns.
                sheet3.CreateRow(startRowNum3);
                sheet3.GetRow(startRowNum3).Height = 440;
                sheet3.GetRow(startRowNum3).CreateCell(0).CellStyle= firstLineStyle;
                sheet3.GetRow(startRowNum3).GetCell(0).SetCellValue("填表人：                                                             审核人：");
                sheet3.AddMergedRegion(new CellRangeAddress(startRowNum3, startRowNum3, 0, 6));
                #endregion
                #region 详表
                int pageNum = 0;
                // Unlike the summary queries, the detail query also receives department and
                // station, and its page-count output goes into pageNum.
                List<FacilityEmergencyDealInfo> infos = GetFacilityDailyPatrolDealList(0, 0, dateFrom, dateTo, eventState,
                eventInfo, department, station, out pageNum, out statusCode, out errMsg);
                int startRowNum = 0;
                var sheet = workbook.CreateSheet("详表") as XSSFSheet;
                // The detail sheet has nine columns: 1736 units, about 6.8 characters, for the
                // sequence number, and 4040, about 15.8 characters, for each of the other eight.
                for (int i = 0; i < 9; i++)
                {
                    if (i == 0)
                    {
                        sheet.SetColumnWidth(i, 1736);
                    }
                    else
                    {
                        sheet.SetColumnWidth(i, 4040);
                    }

                }
                var sheet4 = workbook.GetSheet("详表") as XSSFSheet;
                // Each record takes four rows: the data row, the completed-work row, the photo
                // label row and the photo row. Records are laid out two per page. An even index
                // first writes a three-row page header, and an odd index or the last record closes
                // the page with a signature row, so a full page is 12 rows.
                for (int i = 0; i < infos.Count; i++)
                {
                    // The page header for records i and i+1 has a title row of 540 twips, a
                    // fill-in row of 440 and a column header row of 560. The title and fill-in
                    // lines are each merged across columns 0 to 8.
                    if (i % 2 == 0)
                    {
                        sheet.CreateRow(startRowNum);
                        sheet.GetRow(startRowNum).Height = 540;
                        sheet.GetRow(startRowNum).CreateCell(0).CellStyle= fontStyle1;
                        sheet.GetRow(startRowNum).GetCell(0).SetCellValue("排水设施日常巡查及问题处置详表");
                        sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 0, 8));
                        startRowNum++;
                        sheet.CreateRow(startRowNum);
                        sheet.GetRow(startRowNum).Height = 440;
                        sheet.GetRow(startRowNum).CreateCell(0).CellStyle= firstLineStyle;
                        sheet.GetRow(startRowNum).GetCell(0).SetCellValue("填报单位：                                                                 填报时间：");
                        sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 0, 8));
                        startRowNum++;
                        sheet.CreateRow(startRowNum);
                        sheet.GetRow(startRowNum).Height = 560;
                        for (int j = 0; j < 9; j++)
                        {
                            sheet.GetRow(startRowNum).CreateCell(j).CellStyle= tenStyle;
                        }
                        sheet.GetRow(startRowNum).GetCell(0).SetCellValue("序号");
                        sheet.GetRow(startRowNum).GetCell(1).SetCellValue("位置");
                        sheet.GetRow(startRowNum).GetCell(2).SetCellValue("设备GIS编号");
                        sheet.GetRow(startRowNum).GetCell(3).SetCellValue("病害");
                        sheet.GetRow(startRowNum).GetCell(4).SetCellValue("等级");
                        sheet.GetRow(startRowNum).GetCell(5).SetCellValue("发现人员及时间");
                        sheet.GetRow(startRowNum).GetCell(6).SetCellValue("核实人员及时间");
                        sheet.GetRow(startRowNum).GetCell(7).SetCellValue("处置用时");
                        sheet.GetRow(startRowNum).GetCell(8).SetCellValue("备注");
                        startRowNum++;
                    }
                    // The data row is 720 twips (36 points). The sequence number is i + 1, and its
                    // cell is merged down over this row and the two below it, which leaves the
                    // photo row outside the merge.
                    sheet.CreateRow(startRowNum);
                    sheet.GetRow(startRowNum).Height = 720;
                    for (int j = 0; j < 9; j++)
                    {
                        sheet.GetRow(startRowNum).CreateCell(j).CellStyle= tenStyle;
                    }
                    sheet.GetRow(startRowNum).GetCell(0).SetCellValue(i + 1);
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum + 2, 0, 0));
                    sheet.GetRow(startRowNum).GetCell(1).SetCellValue(infos[i].位置);
                    sheet.GetRow(startRowNum).GetCell(2).SetCellValue(infos[i].设施编号);
                    sheet.GetRow(startRowNum).GetCell(3).SetCellValue(infos[i].病害);
                    sheet.GetRow(startRowNum).GetCell(4).SetCellValue(infos[i].等级);
                    sheet.GetRow(startRowNum).GetCell(5).SetCellValue(infos[i].发现人员及时间);
                    sheet.GetRow(startRowNum).GetCell(6).SetCellValue(infos[i].核实人员及时间);
                    sheet.GetRow(startRowNum).GetCell(7).SetCellValue(infos[i].处置用时);
                    // Column 8 of the data row is set empty, so the record's remark appears only
                    // on the completed-work row.
                    sheet.GetRow(startRowNum).GetCell(8).SetCellValue("");
                    startRowNum++;
                    sheet.CreateRow(startRowNum);
                    sheet.GetRow(startRowNum).Height = 480;
                    for (int j = 0; j < 9; j++)
                    {
                        sheet.GetRow(startRowNum).CreateCell(j).CellStyle= tenStyle;
                    }
                    // The completed-work row alternates labels and values. The label is in column
                    // 1, the work text is merged over 2 and 3, the metering label is in 4 with its
                    // value in 5, and the review remark label is in 6 with the record's remark
                    // merged over 7 and 8.
                    sheet.GetRow(startRowNum).GetCell(1).SetCellValue("完成内容");
                    sheet.GetRow(startRowNum).GetCell(2).SetCellValue(infos[i].完成内容);
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 2, 3));
                    sheet.GetRow(startRowNum).GetCell(4).SetCellValue("是否计量");
                    sheet.GetRow(startRowNum).GetCell(5).SetCellValue(infos[i].是否计量);
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 5, 5));
                    sheet.GetRow(startRowNum).GetCell(6).SetCellValue("审核备注");
                    sheet.GetRow(startRowNum).GetCell(7).SetCellValue(infos[i].备注);
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 7, 8));
                    startRowNum++;
                    sheet.CreateRow(startRowNum);
                    sheet.GetRow(startRowNum).Height = 400;
                    for (int j = 0; j < 9; j++)
                    {
                        sheet.GetRow(startRowNum).CreateCell(j).CellStyle= tenStyle;
                    }
                    // The label row names the four picture areas of the row below: location over
                    // columns 1 and 2, then before, during and after handling over columns 3 and
                    // 4, 5 and 6, and 7 and 8.
                    sheet.GetRow(startRowNum).GetCell(1).SetCellValue("具体位置");
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 1, 2));
                    sheet.GetRow(startRowNum).GetCell(3).SetCellValue("处置前");
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 3, 4));
                    sheet.GetRow(startRowNum).GetCell(5).SetCellValue("处置中");
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 5, 6));
                    sheet.GetRow(startRowNum).GetCell(7).SetCellValue("处置后");
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 7, 8));
                    startRowNum++;
                    sheet.CreateRow(startRowNum);
                    // 2200 twips is 110 points, about 147 pixels at 96 dpi. That leaves room for a
                    // picture anchored from 5 to 145 pixels down the row.
                    sheet.GetRow(startRowNum).Height = 2200;
                    for (int j = 0; j < 9; j++)
                    {
                        sheet.GetRow(startRowNum).CreateCell(j).CellStyle= tenStyle;
                    }
                    XSSFDrawing patriarch;
                    XSSFPicture pict;
                    sheet.GetRow(startRowNum).GetCell(1).SetCellValue("");
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 1, 2));
                    // patriarch is the sheet's drawing layer, and all three pictures of this
                    // record are placed through it.
                    patriarch = (XSSFDrawing)sheet.CreateDrawingPatriarch();
                    // A photo field can hold several comma-separated file names. Only the first
                    // one is loaded, read from picturePath plus that name.
                    if (!string.IsNullOrWhiteSpace(infos[i].处置前照片))
                    {
                        infos[i].处置前照片.Split(',');
                        // If a photo cannot be read or added, the empty catch skips it. The cell
                        // stays blank and the export carries on with the remaining pictures and
                        // records.
                        try
                        {
                            byte[] buffer1 = System.IO.File.ReadAllBytes(string.Format("{0}{1}", picturePath, infos[i].处置前照片.Split(',')[0]));
                            // The bytes are registered as JPEG, and the returned index ties the
                            // stored picture to the anchor below.
                            int pictureIdx1 = workbook.AddPicture(buffer1, NPOI.XSSF.UserModel.XSSFWorkbook.PICTURE_TYPE_JPEG);
                            // EMU_PER_PIXEL turns pixel offsets into the units anchors use. The
                            // picture starts 5 pixels right and 5 pixels down inside column 3 of
                            // this row and ends 175 pixels right and 145 pixels down inside column
                            // 4 of the same row, so it lies over the merged before-handling area.
                            XSSFClientAnchor msAnchor1 = new XSSFClientAnchor(5 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 5 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 175 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 145 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 3, startRowNum, 4, startRowNum);
                            pict = (XSSFPicture)patriarch.CreatePicture(msAnchor1, pictureIdx1);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 3, 4));
                    if (!string.IsNullOrWhiteSpace(infos[i].处置中照片))
                    {
                        infos[i].处置中照片.Split(',');
                        try
                        {
                            byte[] buffer2 = System.IO.File.ReadAllBytes(string.Format("{0}{1}", picturePath, infos[i].处置中照片.Split(',')[0]));
                            int pictureIdx2 = workbook.AddPicture(buffer2, NPOI.XSSF.UserModel.XSSFWorkbook.PICTURE_TYPE_JPEG);
                            // Same offsets as the before-handling photo, shifted to columns 5 and
                            // 6, the during-handling area.
                            XSSFClientAnchor msAnchor2 = new XSSFClientAnchor(5 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 5 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 175 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 145 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 5, startRowNum, 6, startRowNum);
                            pict = (XSSFPicture)patriarch.CreatePicture(msAnchor2, pictureIdx2);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 5, 6));
                    if (!string.IsNullOrWhiteSpace(infos[i].处置后照片))
                    {
                        infos[i].处置后照片.Split(',');
                        try
                        {
                            byte[] buffer3 = System.IO.File.ReadAllBytes(string.Format("{0}{1}", picturePath, infos[i].处置后照片.Split(',')[0]));
                            int pictureIdx3 = workbook.AddPicture(buffer3, NPOI.XSSF.UserModel.XSSFWorkbook.PICTURE_TYPE_JPEG);
                            // Same offsets again, on columns 7 and 8, the after-handling area.
                            XSSFClientAnchor msAnchor3 = new XSSFClientAnchor(5 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 5 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 175 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 145 * NPOI.XSSF.UserModel.XSSFShape.EMU_PER_PIXEL, 7, startRowNum, 8, startRowNum);
                            pict = (XSSFPicture)patriarch.CreatePicture(msAnchor3, pictureIdx3);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 7, 8));
                    startRowNum++;
                    // The footer closes a page after every second record and also after the last
                    // one, so an odd record count still ends with a signature row. With three
                    // records, footers follow records 1 and 2, on rows 11 and 19.
                    if (i % 2 == 1 || i + 1 == infos.Count)
                    {
                        sheet.CreateRow(startRowNum);
                        sheet.GetRow(startRowNum).Height = 440;
                        sheet.GetRow(startRowNum).CreateCell(0).CellStyle= firstLineStyle;
                        sheet.GetRow(startRowNum).GetCell(0).SetCellValue("填表人：                                                                   审核人：");
                        sheet.AddMergedRegion(new CellRangeAddress(startRowNum, startRowNum, 0, 8));
                        // SetPageSymbol receives the sheet and the footer's row index, after the
                        // footer has been written and merged.
                        SetPageSymbol(sheet, startRowNum);
                        startRowNum++;

                    }
                }




                #endregion

                // Print settings are applied to all four sheets only after their content is
                // complete.
                SetPrintStyle(sheet1);
                SetPrintStyle(sheet2);
                SetPrintStyle(sheet3);
                SetPrintStyle(sheet);
                // FileMode.Create creates the file or truncates an existing one. Write saves the
                // whole workbook in one pass, and the relative path is added only after the stream
                // is closed.
                FileStream fs = new FileStream(filePath, FileMode.Create);
                workbook.Write(fs);
                fs.Close();
                results.Add(outFileName);
            }
            catch (Exception ex)
            {

                // Any exception reaching this catch, whether from date parsing, a query, styling
                // or writing the file, marks the whole export as failed with code 13002 and the
                // exception text, and no path is returned.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return results;
        }
    }
}
