/*
 * Builds a four-sheet Excel 97-2003 workbook with NPOI that reports drainage facility daily
 * patrols and problem handling for a date range, saves it in a new GUID-named folder and returns
 * that file's relative path. The single method first defines the shared cell styles. It then
 * fills, in order, a cover sheet built from the two dates, a description sheet built from two
 * summary queries, a statistics sheet built from a per-location query, and a detail sheet built
 * from a per-event list that embeds up to three photos per event. Each sheet keeps its own running
 * row index, and every row is created before its cells are styled, filled or merged. Any exception
 * during the build leaves the returned list empty and sets statusCode and errMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CityServer.MapServer;
using CityServer.LogManager;
using System.IO;
using System.Web.Security;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using Newtonsoft.Json;
//using CityServer.DataTypes.FineModel;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 导出设施日常巡视及问题处置报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="department"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportFacilityDailyPatrolDealUrltmp(string dateFrom, string dateTo, string eventState, string eventInfo, string department, string station, out string statusCode, out string errMsg)
        {
            // statusCode starts as "0000", but the data queries below also receive statusCode and
            // errMsg as out arguments. After a run without exceptions, both hold whatever the last
            // query (the detail list) set.
            statusCode = "0000";
            errMsg = "";
            List<string> savePath = new List<string>();
            string pathOut = "";
            // A new GUID on every call gives each export its own folder, so two exports running at
            // the same time never write the same fixed file name into one place.
            string fileName = Guid.NewGuid().ToString();
            // This is a verbatim literal, so each doubled backslash stays doubled in the path. The
            // same string is reused below as the relative path returned to the caller.
            string tempFolder = @"\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + fileName;
            // The absolute folder is reached by two GetParent steps above the application base
            // directory, with tempFolder appended.
            pathOut = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + tempFolder;
            // CreateDirectory also builds any missing intermediate folders in the chain, so the
            // first export on a machine creates the whole BufFile tree.
            if (!Directory.Exists(pathOut))
            {
                Directory.CreateDirectory((pathOut));  //创建文件夹
            }
            // The absolute path is used only to open the output stream; the relative path built
            // next is the value the caller receives.
            string savePathStr = pathOut + "\\排水设施日常巡视及问题处置报表.xls";   //导出文件的全路径
            string savePathUrl = tempFolder + "\\排水设施日常巡视及问题处置报表.xls"; //导出文件的相对路径
            // Photo file names from the detail records are resolved against this folder. The path
            // ends with a separator, so a bare file name can be appended directly.
            string pathUpload = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";   //上传文件路径
            // Everything up to the save is inside one try block. A bad date string, a query that
            // throws, a null query result or a write error all end with statusCode "13002" and an
            // empty result list.
            try
            {
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();    // excel对象
                // Document properties go into the file's summary streams and have no effect on
                // sheet content; the creation time is the server's current local time.
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                hssfworkbook.DocumentSummaryInformation = dsi;    //设置属性
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.SummaryInformation = si;


                // Style 1 is the base style: thin borders on all four sides, a bold 12-point font,
                // centred both ways and wrapped text. Styles 2 and 3 start as copies of it.
                HSSFCellStyle cellStyle1 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle1.BorderBottom = cellStyle1.BorderLeft = cellStyle1.BorderRight = cellStyle1.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;


                HSSFFont font1 = hssfworkbook.CreateFont() as HSSFFont;  // 设置字体
                font1.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 12;      //字体大小
                cellStyle1.Alignment = HorizontalAlignment.Center;  // 垂直水平居中
                cellStyle1.VerticalAlignment = VerticalAlignment.Center;
                cellStyle1.WrapText = true;//自动换行
                cellStyle1.SetFont(font1);
                HSSFCellStyle cellStyle_head1 = cellStyle1;

                #region 单元格样式2
                HSSFCellStyle cellStyle2 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;   // 单元格样式
                // CloneStyleFrom copies borders, alignment, wrapping and font from style 1. Only
                // the horizontal alignment changes, which gives the left-aligned style used for
                // the fill-in and signature lines above and below the tables.
                cellStyle2.CloneStyleFrom(cellStyle1);
                cellStyle2.Alignment = HorizontalAlignment.Left;   // 水平左对齐
                #endregion

                #region 单元格样式3
                HSSFCellStyle cellStyle3 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;   // 单元格样式
                cellStyle3.CloneStyleFrom(cellStyle1);
                // Style 3 adds a light orange fill. With the SolidForeground pattern, the visible
                // colour is the foreground colour.
                cellStyle3.FillForegroundColor = HSSFColor.LightOrange.Index;//设置背景
                cellStyle3.FillPattern = FillPattern.SolidForeground;
                cellStyle3.FillBackgroundColor = HSSFColor.LightOrange.Index;
                HSSFCellStyle cellStyle3_yellow = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle3_yellow.CloneStyleFrom(cellStyle3);
                // contentStyle3_yellow is the same object as cellStyle3_yellow, not a copy, so
                // removing its borders here changes cellStyle3_yellow itself. The contentStyle
                // variables below work the same way for styles 4, 4_N, 5, 6, 8 and 9.
                HSSFCellStyle contentStyle3_yellow = cellStyle3_yellow;
                contentStyle3_yellow.BorderBottom = contentStyle3_yellow.BorderLeft = contentStyle3_yellow.BorderRight = contentStyle3_yellow.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                #endregion

                #region 单元格样式4
                // Style 4 is used for every header and data cell of the statistics and detail
                // tables: thin borders, a 10-point font, left aligned, vertically centred and
                // wrapped.
                HSSFCellStyle cellStyle4 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font4 = hssfworkbook.CreateFont() as HSSFFont;  // 设置字体
                font4.FontName = "仿宋";
                font4.FontHeightInPoints = 10;      //字体大小
                HSSFCellStyle contentStyle4 = cellStyle4;
                contentStyle4.BorderBottom = contentStyle4.BorderLeft = contentStyle4.BorderRight = contentStyle4.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                cellStyle4.WrapText = true;//自动换行
                cellStyle4.Alignment = HorizontalAlignment.Left;
                cellStyle4.VerticalAlignment = VerticalAlignment.Center;
                cellStyle4.SetFont(font4);
                #endregion

                #region 单元格样式4_N
                // Style 4_N copies style 4, including its font and wrapping, and then drops every
                // border.
                HSSFCellStyle cellStyle4_N = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle4_N.CloneStyleFrom(cellStyle4);

                HSSFCellStyle contentStyle4_N = cellStyle4_N;
                contentStyle4_N.BorderBottom = contentStyle4_N.BorderLeft = contentStyle4_N.BorderRight = contentStyle4_N.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                #endregion

                #region 单元格样式5
                // Style 5 is the cover style: a 24-point font, no borders, centred both ways and
                // wrapped, so the newline-separated cover text shows as separate lines.
                HSSFCellStyle cellStyle5 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font5 = hssfworkbook.CreateFont() as HSSFFont;  // 设置字体
                font5.FontName = "黑体";
                font5.FontHeightInPoints = 24;      //字体大小
                HSSFCellStyle contentStyle5 = cellStyle5;
                contentStyle5.BorderBottom = contentStyle5.BorderLeft = contentStyle5.BorderRight = contentStyle5.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle5.WrapText = true;//自动换行
                cellStyle5.Alignment = HorizontalAlignment.Center;
                cellStyle5.VerticalAlignment = VerticalAlignment.Center;
                cellStyle5.SetFont(font5);
                #endregion

                #region 封面
                // The cover is a single cell at row 0, column 0, whose text is spread over a large
                // merged block.
                int sheetIndex = 0;
                var sheetM = hssfworkbook.CreateSheet("封面") as HSSFSheet;

                // Convert.ToDateTime throws FormatException on text it cannot parse, which sends
                // control to the outer catch; a null string gives DateTime.MinValue instead. The
                // date parts are converted without padding, so the third month prints as "3", not
                // "03".
                string year1 = Convert.ToDateTime(dateFrom).Year.ToString();
                string month1 = Convert.ToDateTime(dateFrom).Month.ToString();
                string day1 = Convert.ToDateTime(dateFrom).Day.ToString();
                string year2 = Convert.ToDateTime(dateTo).Year.ToString();
                string month2 = Convert.ToDateTime(dateTo).Month.ToString();
                string day2 = Convert.ToDateTime(dateTo).Day.ToString();
                // The compilation date printed on the cover is the server's current local date.
                string yearNow = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string monthNow = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string dayNow = Convert.ToDateTime(DateTime.Now).Day.ToString();

                IRow dataRowM = sheetM.CreateRow(sheetIndex);  // 行

                dataRowM.CreateCell(0).CellStyle = cellStyle5;

                // Blank lines separate the cover entries. The 编制人 and 审核人 labels are left empty to
                // be filled in by hand.
                string headerM = "示例城建服务公司\n\n\n";
                headerM += "排 水 设 施 日 常 巡 查 及 问 题 处 置 报 表\n\n\n";
                headerM += year1 + "年" + month1 + "月" + day1 + "日-" + year2 + "年" + month2 + "月" + day2 + "日\n\n\n";
                headerM += "编制人：              审核人：\n\n\n";
                headerM += "编制日期：" + yearNow + "年" + monthNow + "月" + dayNow + "日";

                dataRowM.GetCell(0).SetCellValue(headerM);

                // The arguments are first row, last row, first column and last column. This block
                // covers rows 0–34 and columns 0–13, that is 35 by 14 cells, and shows the value
                // of the top-left cell.
                NPOI.SS.Util.CellRangeAddress regionM = new NPOI.SS.Util.CellRangeAddress(sheetIndex, sheetIndex + 34, 0, 13);  // 合并列                           
                sheetM.AddMergedRegion(regionM);
                // Passing BorderStyle.None draws no outline around the merged cover block.
                sheetM.SetEnclosedBorderOfRegion(regionM, BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);

                #endregion

                #region 说明
                // Style 6 is the 20-point title style shared by the description and statistics
                // sheets.
                HSSFCellStyle cellStyle6 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font6 = hssfworkbook.CreateFont() as HSSFFont;  // 设置字体
                font6.FontName = "黑体";
                font6.FontHeightInPoints = 20;      //字体大小
                HSSFCellStyle contentStyle6 = cellStyle6;
                contentStyle6.BorderBottom = contentStyle6.BorderLeft = contentStyle6.BorderRight = contentStyle6.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle6.WrapText = true;//自动换行
                cellStyle6.Alignment = HorizontalAlignment.Center;
                cellStyle6.VerticalAlignment = VerticalAlignment.Center;
                cellStyle6.SetFont(font6);
                // The description sheet is three stacked merged blocks, each 14 columns wide: the
                // title in rows 0–5, the body text in rows 6–31 and the attachment note in rows
                // 32–37.
                int sheetIndex1 = 0;
                var sheetM1 = hssfworkbook.CreateSheet("说明") as HSSFSheet;
                sheetM1.CreateRow(sheetIndex1).CreateCell(0).CellStyle = cellStyle6;
                sheetM1.GetRow(sheetIndex1).GetCell(0).SetCellValue("排水设施日常巡查及问题处置工作说明");
                NPOI.SS.Util.CellRangeAddress region1 = new NPOI.SS.Util.CellRangeAddress(sheetIndex1, sheetIndex1 + 5, 0, 13);  // 合并列                           
                sheetM1.AddMergedRegion(region1);
                sheetM1.SetEnclosedBorderOfRegion(region1, BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                // Advancing by 6 places the next block directly below the six merged title rows,
                // so the merges never overlap.
                sheetIndex1 = sheetIndex1 + 6;
                // Style 8 is for the attachment note and style 9 for the body. Both are 14 point
                // and top aligned, so long text starts at the top of its tall merged block instead
                // of floating in the middle.
                HSSFCellStyle cellStyle8 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font8 = hssfworkbook.CreateFont() as HSSFFont;  // 设置字体
                font8.FontName = "黑体";
                font8.FontHeightInPoints = 14;      //字体大小
                HSSFCellStyle contentStyle8 = cellStyle8;
                contentStyle8.BorderBottom = contentStyle8.BorderLeft = contentStyle8.BorderRight = contentStyle8.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle8.WrapText = true;//自动换行
                cellStyle8.Alignment = HorizontalAlignment.Center;
                cellStyle8.VerticalAlignment = VerticalAlignment.Top;
                cellStyle8.SetFont(font8);
                HSSFCellStyle cellStyle9 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font9 = hssfworkbook.CreateFont() as HSSFFont;  // 设置字体
                font9.FontName = "宋体";
                font9.FontHeightInPoints = 14;      //字体大小
                HSSFCellStyle contentStyle9 = cellStyle9;
                contentStyle9.BorderBottom = contentStyle9.BorderLeft = contentStyle9.BorderRight = contentStyle9.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle9.WrapText = true;//自动换行
                cellStyle9.Alignment = HorizontalAlignment.Center;
                cellStyle9.VerticalAlignment = VerticalAlignment.Top;
                cellStyle9.SetFont(font9);
                // Both summary queries use the same date range, but empty strings take the place
                // of the caller's eventState and eventInfo, so the description counts do not
                // depend on those filters. Each call overwrites statusCode and errMsg. If either
                // query returns null, the property reads below throw and the export ends in the
                // outer catch.
                FacilityDailyPatrolBasicInfo fdpbi = GetFacilityDailyPatrolBasicInfo(dateFrom, dateTo, "", "", out statusCode, out errMsg);
                FacilityDailyPatrolOverallInfo fdpoi = GetFacilityDailyPatrolOverallInfo(dateFrom, dateTo, "", "", out statusCode, out errMsg);
                // The body is one string built by concatenation. Leading spaces imitate paragraph
                // indents, because the whole text goes into a single merged cell.
                string textStr = "    一、设施巡查基本情况：\n\n";
                textStr = textStr + "    本月我公司负责对" + fdpbi.道路 + "条道路开展巡视巡查工作，涉及到污水检查井" + fdpbi.污水井 + "座，雨水检查井" + fdpbi.检查井 + "座，雨水篦" + fdpbi.雨水篦 + "座。\n\n";
                // Section two gives the overall total, the number handled and the number added to
                // the maintenance plan. Sections (一) to (八) repeat the same pair for each problem
                // category, using the numbered properties 已处理1–8 and 维护计划1–8 in that order.
                textStr = textStr + "    二、巡查及处置总体情况：本月巡查共发现设施问题" + fdpoi.事件总数 + "处，其中" + fdpoi.已处理 + "处已完成处置，" + fdpoi.维护计划 + "处纳入日常维护计划。\n\n";
                textStr = textStr + "    （一）检查井外部问题" + fdpoi.检查井外部问题 + "处，处置完成" + fdpoi.已处理1 + "处，纳入维护计划" + fdpoi.维护计划1 + "处；\n";
                textStr = textStr + "    （二）检查井内部问题" + fdpoi.检查井内部问题 + "处，处置完成" + fdpoi.已处理2 + "处，纳入维护计划" + fdpoi.维护计划2 + "处；\n";
                textStr = textStr + "    （三）雨水口外部问题" + fdpoi.雨水口外部问题 + "处，处置完成" + fdpoi.已处理3 + "处，纳入维护计划" + fdpoi.维护计划3 + "处；\n";
                textStr = textStr + "    （四）雨水口内部问题" + fdpoi.雨水口内部问题 + "处，处置完成" + fdpoi.已处理4 + "处，纳入维护计划" + fdpoi.维护计划4 + "处；\n";
                textStr = textStr + "    （五）管道结构性问题" + fdpoi.管道结构性问题 + "处，处置完成" + fdpoi.已处理5 + "处，纳入维护计划" + fdpoi.维护计划5 + "处；\n";
                textStr = textStr + "    （六）管道功能性问题" + fdpoi.管道功能性问题 + "处，处置完成" + fdpoi.已处理6 + "处，纳入维护计划" + fdpoi.维护计划6 + "处；\n";
                textStr = textStr + "    （七）倒虹管问题" + fdpoi.倒虹管问题 + "处，处置完成" + fdpoi.已处理7 + "处，纳入维护计划" + fdpoi.维护计划7 + "处；\n";
                textStr = textStr + "    （八）闸阀问题" + fdpoi.闸阀问题 + "处，处置完成" + fdpoi.已处理8 + "处，纳入维护计划" + fdpoi.维护计划8 + "处；\n";

                sheetM1.CreateRow(sheetIndex1).CreateCell(0).CellStyle = cellStyle9;
                sheetM1.GetRow(sheetIndex1).GetCell(0).SetCellValue(textStr);
                // The body block spans rows 6 to 31 (6 + 25), so the index then jumps by 26 to row
                // 32.
                NPOI.SS.Util.CellRangeAddress region2 = new NPOI.SS.Util.CellRangeAddress(sheetIndex1, sheetIndex1 + 25, 0, 13);  // 合并列                           
                sheetM1.AddMergedRegion(region2);
                sheetM1.SetEnclosedBorderOfRegion(region2, BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetIndex1 = sheetIndex1 + 26;
                sheetM1.CreateRow(sheetIndex1).CreateCell(0).CellStyle = cellStyle8;
                sheetM1.GetRow(sheetIndex1).GetCell(0).SetCellValue("     附件：排水设施日常巡查及问题处置统计表\n\n     附件：排水设施日常巡查及问题处置详表");
                NPOI.SS.Util.CellRangeAddress region3 = new NPOI.SS.Util.CellRangeAddress(sheetIndex1, sheetIndex1 + 5, 0, 13);  // 合并列                           
                sheetM1.AddMergedRegion(region3);
                sheetM1.SetEnclosedBorderOfRegion(region3, BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                #endregion

                #region 统计表
                // The statistics sheet has seven columns: a title in rows 0–3, a fill-in line in
                // row 4, two header rows in rows 5–6, data from row 7, and a signature line after
                // the last data row.
                int sheetIndex2 = 0;
                var sheetM2 = hssfworkbook.CreateSheet("统计表") as HSSFSheet;
                // Column 0 (the sequence number) is 1736 wide, columns 2–5 are 4808, and columns 1
                // and 6 are 6344. NPOI widths are in 1/256 of a character, so 1736 is about 6.8
                // characters.
                for (int j = 0; j < 7; j++)
                {
                    if (j == 0)
                    {
                        sheetM2.SetColumnWidth(j, 1736);  // 设置列宽
                    }
                    else if (j == 2 || j == 3 || j == 4 || j == 5)
                    {
                        sheetM2.SetColumnWidth(j, 4808);
                    }
                    else
                    {
                        sheetM2.SetColumnWidth(j, 6344);  // 设置列宽
                    }
                }
                sheetM2.CreateRow(sheetIndex2).CreateCell(0).CellStyle = cellStyle6;
                sheetM2.GetRow(sheetIndex2).GetCell(0).SetCellValue("排水设施日常维护统计表");
                NPOI.SS.Util.CellRangeAddress region4 = new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 3, 0, 6);  // 合并列                           
                sheetM2.AddMergedRegion(region4);
                sheetM2.SetEnclosedBorderOfRegion(region4, BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetIndex2 = sheetIndex2 + 4;
                sheetM2.CreateRow(sheetIndex2);
                // Row heights are in twips (1/20 point), so 440 is 22 points.
                sheetM2.GetRow(sheetIndex2).Height = 440;
                sheetM2.GetRow(sheetIndex2).CreateCell(0).CellStyle = cellStyle2;
                // Runs of spaces push the second label toward the right inside a row merged over
                // all seven columns.
                sheetM2.GetRow(sheetIndex2).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                NPOI.SS.Util.CellRangeAddress region5 = new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2, 0, 6);  // 合并列                           
                sheetM2.AddMergedRegion(region5);
                sheetM2.SetEnclosedBorderOfRegion(region5, BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetIndex2 = sheetIndex2 + 1;sheetM2.CreateRow(sheetIndex2);
                sheetM2.GetRow(sheetIndex2).Height = 480;    // 设置行宽   （16像素36 === EXCEL 12）
                // All seven header cells are created with style 4 first, so the cells covered by
                // merged regions also carry thin borders.
                for (int i = 0; i < 7; i++)   // 给标题和边框加阴影   
                {
                    sheetM2.GetRow(sheetIndex2).CreateCell(i).CellStyle = cellStyle4;
                }
                sheetM2.GetRow(sheetIndex2).CreateCell(0).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(0).SetCellValue("序号");
                // 序号, 位置, 病害等级 and 数量 each span both header rows (5–6) in their own column. 处置情况
                // spans columns 4–5 on row 5 only, which leaves room for its two sub-headers on
                // row 6. 备注 spans both rows in column 6.
                NPOI.SS.Util.CellRangeAddress region6 = new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 1, 0, 0);  // 合并列                           
                sheetM2.AddMergedRegion(region6);
                sheetM2.SetEnclosedBorderOfRegion(region6, BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetM2.GetRow(sheetIndex2).CreateCell(1).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(1).SetCellValue("位置");
                NPOI.SS.Util.CellRangeAddress region7 = new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 1, 1, 1);  // 合并列                           
                sheetM2.AddMergedRegion(region7);
                sheetM2.SetEnclosedBorderOfRegion(region7, BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetM2.GetRow(sheetIndex2).CreateCell(2).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(2).SetCellValue("病害等级");
                NPOI.SS.Util.CellRangeAddress region8 = new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 1, 2, 2);  // 合并列                           
                sheetM2.AddMergedRegion(region8);
                sheetM2.SetEnclosedBorderOfRegion(region8, BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetM2.GetRow(sheetIndex2).CreateCell(3).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(3).SetCellValue("数量");
                NPOI.SS.Util.CellRangeAddress region9 = new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 1, 3, 3);  // 合并列                           
                sheetM2.AddMergedRegion(region9);
                sheetM2.SetEnclosedBorderOfRegion(region9, BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetM2.GetRow(sheetIndex2).CreateCell(4).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(4).SetCellValue("处置情况");
                sheetM2.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2, 4, 5));
                sheetM2.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2, 4, 5), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                sheetM2.GetRow(sheetIndex2).CreateCell(6).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(6).SetCellValue("备注");
                sheetM2.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 1, 6, 6));
                sheetM2.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 1, 6, 6), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                // On the second header row only columns 4 and 5 get text. The other columns are
                // covered by the vertical merges started on row 5.
                sheetIndex2 = sheetIndex2 + 1;
                sheetM2.CreateRow(sheetIndex2);
                sheetM2.GetRow(sheetIndex2).Height = 480;    // 设置行宽   （16像素36 === EXCEL 12）
                for (int i = 0; i < 7; i++)   // 给标题和边框加阴影   
                {
                    sheetM2.GetRow(sheetIndex2).CreateCell(i).CellStyle = cellStyle4;
                }
                sheetM2.GetRow(sheetIndex2).CreateCell(4).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(4).SetCellValue("已处置）");
                sheetM2.GetRow(sheetIndex2).CreateCell(5).CellStyle = cellStyle4;
                sheetM2.GetRow(sheetIndex2).GetCell(5).SetCellValue("未处置");

                sheetIndex2 = sheetIndex2 + 1;// 编号索引   
                // This query receives the caller's event filters. Each entry becomes one data row,
                // and entries are taken in groups of three that share one sequence number and one
                // location cell.
                List<FacilityDailyPatrolTJInfo> fdptjis = GetFacilityDailyPatrolTJInfo(dateFrom, dateTo, eventState, eventInfo, out statusCode, out errMsg);
                int PageIndex = 0;
                for (int i = 0; i < fdptjis.Count; i++)
                {
                    sheetM2.CreateRow(sheetIndex2);
                    // The first 12 entries get height 600 (30 points) and later ones 640 (32
                    // points). The height is set inside the column loop, so it is simply
                    // reassigned seven times per row.
                    for (int j = 0; j < 7; j++)
                    {
                        if (i < 12)
                        {
                            sheetM2.GetRow(sheetIndex2).Height = 600;    // 设置行宽   （16像素36 === EXCEL 12）
                        }
                        else
                        {
                            sheetM2.GetRow(sheetIndex2).Height = 640;    // 设置行宽   （16像素36 === EXCEL 12）
                        }
                        sheetM2.GetRow(sheetIndex2).CreateCell(j).CellStyle = cellStyle4;    // 给标题和边框加阴影
                    }
                    // The grouping depends only on position and never compares locations. Trace:
                    // data starts at row 7, so i = 0 writes group 1 and its location merged over
                    // rows 7–9. Entries i = 1 and i = 2 fill only columns 2–6 of rows 8 and 9, and
                    // i = 3 starts group 2 at row 10.
                    if (i % 3 == 0)
                    {
                        PageIndex++;
                        sheetM2.GetRow(sheetIndex2).GetCell(0).SetCellValue(PageIndex);
                        sheetM2.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 2, 0, 0));
                        sheetM2.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 2, 0, 0), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                        sheetM2.GetRow(sheetIndex2).GetCell(1).SetCellValue(fdptjis[i].位置);
                        sheetM2.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 2, 1, 1));
                        sheetM2.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2 + 2, 1, 1), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    }
                    sheetM2.GetRow(sheetIndex2).GetCell(2).SetCellValue(fdptjis[i].病害等级);
                    sheetM2.GetRow(sheetIndex2).GetCell(3).SetCellValue(fdptjis[i].数量);
                    sheetM2.GetRow(sheetIndex2).GetCell(4).SetCellValue(fdptjis[i].已处置);
                    sheetM2.GetRow(sheetIndex2).GetCell(5).SetCellValue(fdptjis[i].未处置);
                    sheetM2.GetRow(sheetIndex2).GetCell(6).SetCellValue(fdptjis[i].备注);

                    sheetIndex2++;
                }

                // The signature line goes directly after the last data row. With an empty list, it
                // lands on row 7.
                sheetM2.CreateRow(sheetIndex2);
                sheetM2.GetRow(sheetIndex2).Height = 440;
                sheetM2.GetRow(sheetIndex2).CreateCell(0).CellStyle = cellStyle2;
                sheetM2.GetRow(sheetIndex2).GetCell(0).SetCellValue("填表人：                                                                            审核人：");
                sheetM2.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2, 0, 6));
                sheetM2.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex2, sheetIndex2, 0, 6), BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                #endregion

                #region 详表
                int TotalCount = 0;
                // Unlike the description queries, this query receives the full filter set,
                // including department and station.
                List<FacilityEmergencyDealInfo> fdpdls = GetFacilityDailyPatrolDealList(0, 0, dateFrom, dateTo, eventState, eventInfo, department, station, out TotalCount, out statusCode, out errMsg);
                // The detail sheet prints records in pages of two. Each page has a three-row
                // header, then four rows per record, then a signature row after every second
                // record and after the last record.
                int sheetIndex3 = 0;
                var sheetM3 = hssfworkbook.CreateSheet("详表") as HSSFSheet;
                // The detail sheet has nine columns: column 0 is 1736 wide and the others are
                // 4040.
                for (int j = 0; j < 9; j++)
                {
                    if (j == 0)
                    {
                        sheetM3.SetColumnWidth(j, 1736);  // 设置列宽
                    }
                    else
                    {
                        sheetM3.SetColumnWidth(j, 4040);  // 设置列宽
                    }
                }

                // One drawing patriarch is created before the loop and reused for every picture.
                // In HSSF, creating the patriarch again would clear the pictures already placed on
                // the sheet.
                HSSFPatriarch patriarch = ((HSSFSheet)hssfworkbook.GetSheet("详表")).CreateDrawingPatriarch() as HSSFPatriarch;
                for (int i = 0; i < fdpdls.Count; i++)
                {
                    // Records with an even index open a page. Trace: i = 0 writes the title in row
                    // 0, the fill-in line in row 1, the column headers in row 2 and its record in
                    // rows 3–6. i = 1 uses rows 7–10 and the signature row 11, and i = 2 opens the
                    // next page at row 12.
                    if (i % 2 == 0)
                    {
                        sheetM3.CreateRow(sheetIndex3);
                        sheetM3.GetRow(sheetIndex3).Height = 540;    // 设置行宽   （16像素36 === EXCEL 12）
                        sheetM3.GetRow(sheetIndex3).CreateCell(0).CellStyle = cellStyle4;
                        sheetM3.GetRow(sheetIndex3).GetCell(0).SetCellValue("排水设施日常巡查及问题处置详表");
                        // The page title is merged across all nine columns with no visible
                        // outline.
                        sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 0, 8));
                        sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 0, 8), BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);

                        sheetIndex3 = sheetIndex3 + 1;
                        sheetM3.CreateRow(sheetIndex3);
                        sheetM3.GetRow(sheetIndex3).Height = 440;    // 设置行宽   （16像素36 === EXCEL 12）
                        sheetM3.GetRow(sheetIndex3).CreateCell(0).CellStyle = cellStyle2;
                        sheetM3.GetRow(sheetIndex3).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 0, 11));
                        sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 0, 11), BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);

                        sheetIndex3 = sheetIndex3 + 1;
                        sheetM3.CreateRow(sheetIndex3);
                        sheetM3.GetRow(sheetIndex3).Height = 560; // 设置行宽   （16像素36 === EXCEL 12）
                        for (int j = 0; j < 9; j++)   // 给标题和边框加阴影   
                        {
                            sheetM3.GetRow(sheetIndex3).CreateCell(j).CellStyle = cellStyle4;
                        }
                        // The column headers are written once per page, so each printed pair of
                        // records carries its own header row.
                        sheetM3.GetRow(sheetIndex3).GetCell(0).SetCellValue("序号");
                        sheetM3.GetRow(sheetIndex3).GetCell(1).SetCellValue("位置");
                        sheetM3.GetRow(sheetIndex3).GetCell(2).SetCellValue("设备GIS编号");
                        sheetM3.GetRow(sheetIndex3).GetCell(3).SetCellValue("病害");
                        sheetM3.GetRow(sheetIndex3).GetCell(4).SetCellValue("等级");
                        sheetM3.GetRow(sheetIndex3).GetCell(5).SetCellValue("发现人员及时间");
                        sheetM3.GetRow(sheetIndex3).GetCell(6).SetCellValue("核实人员及时间");
                        sheetM3.GetRow(sheetIndex3).GetCell(7).SetCellValue("处置用时");
                        sheetM3.GetRow(sheetIndex3).GetCell(8).SetCellValue("备注");

                        sheetIndex3 = sheetIndex3 + 1;// 编号索引   
                    }
                    // Record row 1 of 4 has height 720. It holds the sequence number i + 1, merged
                    // down over all four record rows in column 0, and the record's fields in
                    // columns 1–7; column 8 is left blank.
                    sheetM3.CreateRow(sheetIndex3);
                    sheetM3.GetRow(sheetIndex3).Height = 720;    // 设置行宽   （16像素36 === EXCEL 12）
                    for (int j = 0; j < 9; j++)
                    {
                        sheetM3.GetRow(sheetIndex3).CreateCell(j).CellStyle = cellStyle4;    // 给标题和边框加阴影
                    }
                    sheetM3.GetRow(sheetIndex3).GetCell(0).SetCellValue(i+1);
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3 + 3, 0, 0));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3 + 3, 0, 0), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    sheetM3.GetRow(sheetIndex3).GetCell(1).SetCellValue(fdpdls[i].位置);
                    sheetM3.GetRow(sheetIndex3).GetCell(2).SetCellValue(fdpdls[i].设施编号);
                    sheetM3.GetRow(sheetIndex3).GetCell(3).SetCellValue(fdpdls[i].病害);
                    sheetM3.GetRow(sheetIndex3).GetCell(4).SetCellValue(fdpdls[i].等级);
                    sheetM3.GetRow(sheetIndex3).GetCell(5).SetCellValue(fdpdls[i].发现人员及时间);
                    sheetM3.GetRow(sheetIndex3).GetCell(6).SetCellValue(fdpdls[i].核实人员及时间);
                    sheetM3.GetRow(sheetIndex3).GetCell(7).SetCellValue(fdpdls[i].处置用时);
                    sheetM3.GetRow(sheetIndex3).GetCell(8).SetCellValue("");

                    // Record row 2 holds label/value pairs: 完成内容 with its value merged over
                    // columns 2–3, 是否计量 with its value in column 5, and 审核备注 with its value merged
                    // over columns 7–8.
                    sheetIndex3 = sheetIndex3 + 1;
                    sheetM3.CreateRow(sheetIndex3);
                    sheetM3.GetRow(sheetIndex3).Height = 480;    // 设置行宽   （16像素36 === EXCEL 12）
                    for (int j = 0; j < 9; j++)
                    {
                        sheetM3.GetRow(sheetIndex3).CreateCell(j).CellStyle = cellStyle4;    // 给标题和边框加阴影
                    }
                    sheetM3.GetRow(sheetIndex3).GetCell(1).SetCellValue("完成内容");
                    sheetM3.GetRow(sheetIndex3).GetCell(2).SetCellValue(fdpdls[i].完成内容);
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 2, 3));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 2, 3), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    sheetM3.GetRow(sheetIndex3).GetCell(4).SetCellValue("是否计量");
                    sheetM3.GetRow(sheetIndex3).GetCell(5).SetCellValue(fdpdls[i].是否计量);
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 5, 5));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 5, 5), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    sheetM3.GetRow(sheetIndex3).GetCell(6).SetCellValue("审核备注");
                    sheetM3.GetRow(sheetIndex3).GetCell(7).SetCellValue(fdpdls[i].备注);
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 7, 8));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 7, 8), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);

                    // Record row 3 holds the captions for the photo row below, each spanning two
                    // columns: 具体位置 in 1–2, 处置前 in 3–4, 处置中 in 5–6 and 处置后 in 7–8.
                    sheetIndex3 = sheetIndex3 + 1;
                    sheetM3.CreateRow(sheetIndex3);
                    sheetM3.GetRow(sheetIndex3).Height = 480;    // 设置行宽   （16像素36 === EXCEL 12）
                    for (int j = 0; j < 9; j++)
                    {
                        sheetM3.GetRow(sheetIndex3).CreateCell(j).CellStyle = cellStyle4;    // 给标题和边框加阴影
                    }
                    sheetM3.GetRow(sheetIndex3).GetCell(1).SetCellValue("具体位置");
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 1, 2));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 1, 2), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    sheetM3.GetRow(sheetIndex3).GetCell(3).SetCellValue("处置前");
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 3, 4));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 3, 4), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    sheetM3.GetRow(sheetIndex3).GetCell(5).SetCellValue("处置中");
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 5, 6));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 5, 6), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                    sheetM3.GetRow(sheetIndex3).GetCell(7).SetCellValue("处置后");
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 7, 8));
                    sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 7, 8), BorderStyle.Thin, (int)NPOI.SS.UserModel.BorderStyle.Thin);

                    // Record row 4 is 2300 twips (115 points) tall to hold the pictures. Its
                    // two-column merges line up with the captions above.
                    sheetIndex3 = sheetIndex3 + 1;
                    sheetM3.CreateRow(sheetIndex3);
                    sheetM3.GetRow(sheetIndex3).Height = 2300;    // 设置行宽   （16像素36 === EXCEL 12）
                    for (int j = 0; j < 9; j++)
                    {
                        sheetM3.GetRow(sheetIndex3).CreateCell(j).CellStyle = cellStyle4;    // 给标题和边框加阴影
                    }
                    sheetM3.GetRow(sheetIndex3).GetCell(1).SetCellValue("");
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 1, 2));
                    // Photo fields hold comma-separated file names. Only the first name is used,
                    // and it is read from the upload folder. An empty or whitespace field skips
                    // the picture entirely.
                    if (!string.IsNullOrWhiteSpace(fdpdls[i].处置前照片))
                    {
                        string[] url = fdpdls[i].处置前照片.Split(',');
                        try
                        {
                            // Reading the file and adding the picture have their own try block, so
                            // a missing or unreadable file leaves that cell blank and the export
                            // continues with the next picture.
                            byte[] bytes = File.ReadAllBytes(string.Format("{0}{1}", pathUpload, fdpdls[i].处置前照片.Split(',')[0]));
                            // The bytes are registered as JPEG. AddPicture returns the workbook
                            // index that the picture shape refers to.
                            int pictureIdx = hssfworkbook.AddPicture(bytes, PictureType.JPEG);
                            // The HSSF anchor arguments are dx1, dy1, dx2, dy2, col1, row1, col2
                            // and row2, with dx measured in 0–1023 of a column and dy in 0–255 of
                            // a row. This picture starts just inside column 3 and ends near the
                            // far corner of column 4 on the same row, filling the merged 处置前 cell
                            // apart from small margins.
                            HSSFClientAnchor SectionAnchor = new HSSFClientAnchor(10, 10, 1010, 240, 3, sheetIndex3, 4, sheetIndex3);
                            HSSFPicture SectionPicture1 = patriarch.CreatePicture(SectionAnchor, pictureIdx) as HSSFPicture;
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 3, 4));
                    if (!string.IsNullOrWhiteSpace(fdpdls[i].处置中照片))
                    {
                        string[] url = fdpdls[i].处置中照片.Split(',');
                        try
                        {
                            byte[] bytes = File.ReadAllBytes(string.Format("{0}{1}", pathUpload, fdpdls[i].处置中照片.Split(',')[0]));
                            int pictureIdx = hssfworkbook.AddPicture(bytes, PictureType.JPEG);
                            // This is the same anchor shifted to columns 5–6, under the 处置中
                            // caption.
                            HSSFClientAnchor SectionAnchor = new HSSFClientAnchor(10, 10, 1010, 240, 5, sheetIndex3, 6, sheetIndex3);
                            HSSFPicture SectionPicture1 = patriarch.CreatePicture(SectionAnchor, pictureIdx) as HSSFPicture;
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 5, 6));
                    if (!string.IsNullOrWhiteSpace(fdpdls[i].处置后照片))
                    {
                        string[] url = fdpdls[i].处置后照片.Split(',');
                        try
                        {
                            byte[] bytes = File.ReadAllBytes(string.Format("{0}{1}", pathUpload, fdpdls[i].处置后照片.Split(',')[0]));
                            int pictureIdx = hssfworkbook.AddPicture(bytes, PictureType.JPEG);
                            // This is the same anchor shifted to columns 7–8, under the 处置后
                            // caption.
                            HSSFClientAnchor SectionAnchor = new HSSFClientAnchor(10, 10, 1010, 240, 7, sheetIndex3, 8, sheetIndex3);
                            HSSFPicture SectionPicture1 = patriarch.CreatePicture(SectionAnchor, pictureIdx) as HSSFPicture;
                        }
                        catch (System.Exception ex)
                        {

                        }
                    }
                    sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3,sheetIndex3, 7, 8));

                    // After the four record rows, the index points at either the next record or
                    // the signature row.
                    sheetIndex3 = sheetIndex3 + 1;

                    // A page closes after each odd index or after the last record. An odd record
                    // count therefore ends with a page holding one record. SetPageSymbol receives
                    // the sheet and the row index of the signature line just written.
                    if (i % 2 == 1 || i + 1 == fdpdls.Count)
                    {
                        sheetM3.CreateRow(sheetIndex3);
                        sheetM3.GetRow(sheetIndex3).Height = 440;
                        sheetM3.GetRow(sheetIndex3).CreateCell(0).CellStyle = cellStyle2;
                        sheetM3.GetRow(sheetIndex3).GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        sheetM3.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 0, 8));
                        sheetM3.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetIndex3, sheetIndex3, 0, 8), BorderStyle.None, (int)NPOI.SS.UserModel.BorderStyle.Thin);
                        SetPageSymbol(sheetM3, sheetIndex3);
                        sheetIndex3 = sheetIndex3 + 1;
                    }
                }
                #endregion
                // SetPrintStyle is called once for each of the four sheets, after all their rows
                // and merges exist.
                SetPrintStyle(sheetM);
                SetPrintStyle(sheetM1);
                SetPrintStyle(sheetM2);
                SetPrintStyle(sheetM3);

                //保存
                FileStream file1 = new FileStream(savePathStr, FileMode.Create);
                // The stream is opened with FileMode.Create, which creates the file or truncates
                // an existing one. Write serializes the whole workbook, and Close flushes it to
                // disk.
                hssfworkbook.Write(file1);
                file1.Close();
                // The relative path is added only after the write succeeds, so the list holds an
                // entry only when every step above completed.
                savePath.Add(savePathUrl);
            }
            catch (Exception ex)
            {
                // On any exception the list stays empty, and errMsg carries the exception message,
                // replacing anything the queries had set.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            // Callers check statusCode and whether the list is empty. On success, the single entry
            // is the GUID folder path plus the fixed report file name.
            return savePath;
        }

    }
}
