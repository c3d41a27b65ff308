/*
 * Builds a four-sheet Excel report of daily drainage-facility maintenance for a date range and
 * saves it in a per-request export folder. ExportFacilityMaintenanceUrl2 first checks the dates
 * and the target folder, then defines the shared cell styles. It writes a cover sheet and an
 * explanation sheet, whose text comes from the 合计 row of an unfiltered GetFacilityStatisticalInfo
 * call. A statistics table comes from a second, filtered call to the same method. A detail sheet
 * lays out the GetFacilityMaintenanceList records two per printed page, with up to three photos
 * each. The caller gets statusCode and errMsg as out parameters, and a list that holds the
 * relative download path only when the file was written.
 */
namespace CityServer.Maintenance.PeldaVex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using NPOI.HPSF;
    using NPOI.SS.UserModel;
    using NPOI.SS.Util;
    using NPOI.XSSF.UserModel;

    /// <summary>
    /// 养护统计
    /// </summary>
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 排水设施日常维护报表，含封面、说明、统计表、详表(含图片)
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="facilityType"></param>
        /// <param name="location"></param>
        /// <param name="eventInfo"></param>
        /// <param name="station"></param>
        /// <param name="strGuid"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns>拼接的文件路径</returns>
        public List<string> ExportFacilityMaintenanceUrl2(string dateFrom, string dateTo, string facilityType, string location, string eventInfo, string station, string strGuid, out string statusCode, out string errMsg)
        {
            // Status codes: "0000" on success, "1000" when input or folder validation fails,
            // "13002" when anything in the try block throws. The data queries below also write
            // statusCode and errMsg, so on a normal run the caller sees what the last query
            // (GetFacilityMaintenanceList) reported.
            statusCode = "0000";
            errMsg = "";
            // Stays empty unless the workbook is written, so an empty list together with
            // statusCode tells the caller that no file is available.
            List<string> urlInfo = new List<string>();
            // An end date without a start date is rejected with status 1000; the opposite case is
            // filled in below instead.
            if (string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                errMsg = "起始时间不能为空";
                statusCode = "1000";
                return urlInfo;
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                // A missing end date defaults to the current moment, so a start-only request
                // covers everything up to now; this format is one that Convert.ToDateTime reads
                // back further down.
                dateTo = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            string downDir = "";
            // strGuid is appended as given, so each request writes into its own subfolder; subPath
            // is reused below to build the relative path returned to the caller.
            string subPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + strGuid;
            // Both the request folder and the base folder are rooted two GetParent steps above the
            // application base directory.
            downDir = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + subPath;
            string exportBaseDir = Path.GetFullPath(Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\");
            // Path.GetFullPath collapses any ".." segments carried in by strGuid, and the prefix
            // check rejects a folder that resolves outside ExportExcel\, returning 1000 before
            // anything is created. For example, a strGuid of "..\x" resolves to
            // ...\DownLoadFiles\x and fails. exportBaseDir keeps its trailing backslash, so a
            // sibling folder whose name merely begins with ExportExcel also fails.
            if (!Path.GetFullPath(downDir).StartsWith(exportBaseDir, StringComparison.OrdinalIgnoreCase))
            {
                errMsg = "导出目录无效";
                statusCode = "1000";
                return urlInfo;
            }

            // An existing folder from an earlier request with the same strGuid is reused rather
            // than recreated.
            if (!Directory.Exists(downDir))
            {
                Directory.CreateDirectory(downDir);
            }
            // SavePath is the absolute location written at the end. downPath names the same file
            // relative to the folder two levels above the base directory, and it is what the
            // caller receives.
            string SavePath = downDir + "\\排水设施日常维护报表.xlsx";
            string downPath = subPath + "\\排水设施日常维护报表" + ".xlsx";
            // Photo sources for the detail sheet: uploadPath holds the original uploaded files,
            // and uploadPreviewPath holds preview copies that are preferred when present.
            string uploadPath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";
            string uploadPreviewPath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\preview\OutFiles\UploadFiles\";

            // Every failure from here on, including date parsing, the data queries,
            // photo-independent sheet building and file writing, ends in status 13002 with the
            // exception message.
            try
            {
                var workBook = new XSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft"; //填加xls文件作者信息
                si.LastAuthor = "ExampleSoft"; //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;

                // Bold, 12-point, centred style with thin borders on all four sides.
                XSSFCellStyle cellStyle1 = workBook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font1 = workBook.CreateFont() as XSSFFont;
                font1.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);//加粗
                font1.FontName = "宋体";//字体
                font1.FontHeightInPoints = 12;//字体大小、
                cellStyle1.Alignment = HorizontalAlignment.Center;
                cellStyle1.VerticalAlignment = VerticalAlignment.Center;
                cellStyle1.WrapText = true;
                cellStyle1.BorderBottom = cellStyle1.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                cellStyle1.BorderTop = cellStyle1.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                cellStyle1.SetFont(font1);

                // Left-aligned, borderless, wrapped style used for the 填报单位 and 填表人 fill-in lines
                // above and below each table.
                XSSFCellStyle cellStyle_title = workBook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font2 = workBook.CreateFont() as XSSFFont;
                font2.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);//加粗
                font2.FontName = "宋体";//字体
                font2.FontHeightInPoints = 12;//字体大小、
                cellStyle_title.Alignment = HorizontalAlignment.Left;
                cellStyle_title.VerticalAlignment = VerticalAlignment.Center;
                cellStyle_title.WrapText = true;
                cellStyle_title.BorderBottom = cellStyle_title.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle_title.BorderTop = cellStyle_title.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle_title.SetFont(font1);

                // Left-aligned style with thin borders and a dotted pattern fill.
                XSSFCellStyle cellStyle_unit = workBook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font3 = workBook.CreateFont() as XSSFFont;
                font3.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);//加粗
                font3.FontName = "宋体";//字体
                font3.FontHeightInPoints = 12;//字体大小、
                cellStyle_unit.Alignment = HorizontalAlignment.Left;
                cellStyle_unit.VerticalAlignment = VerticalAlignment.Center;
                cellStyle_unit.WrapText = true;
                cellStyle_unit.BorderBottom = cellStyle_unit.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                cellStyle_unit.BorderTop = cellStyle_unit.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                cellStyle_unit.FillForegroundColor = 22;
                cellStyle_unit.FillPattern = FillPattern.LeastDots;
                cellStyle_unit.FillBackgroundColor = 22;
                cellStyle_unit.SetFont(font1);

                XSSFCellStyle cellStyle_time = workBook.CreateCellStyle() as XSSFCellStyle;
                XSSFFont font4 = workBook.CreateFont() as XSSFFont;
                font4.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);//加粗
                font4.FontName = "宋体";//字体
                font4.FontHeightInPoints = 12;//字体大小、
                cellStyle_time.Alignment = HorizontalAlignment.Left;
                cellStyle_time.VerticalAlignment = VerticalAlignment.Center;
                cellStyle_time.WrapText = true;
                cellStyle_time.SetFont(font1);
                cellStyle_time.FillForegroundColor = 22;
                cellStyle_time.FillPattern = FillPattern.LeastDots;
                cellStyle_time.FillBackgroundColor = 22;
                // CloneStyleFrom copies all of cellStyle_unit onto this style, replacing the
                // alignment, font and fill set just above. Only the border changes made after this
                // call make it differ from cellStyle_unit.
                cellStyle_time.CloneStyleFrom(cellStyle_unit);

                cellStyle_time.BorderBottom = cellStyle_time.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle_time.BorderTop = cellStyle_time.BorderRight = NPOI.SS.UserModel.BorderStyle.None;

                // Thin-bordered, centred, 10-point style used for every table cell on the
                // statistics and detail sheets. Because each cell of a merged area is created with
                // it, the merged areas are outlined on every side.
                XSSFCellStyle cell3 = workBook.CreateCellStyle() as XSSFCellStyle;

                XSSFFont font5 = workBook.CreateFont() as XSSFFont;
                font5.FontName = "仿宋";//字体
                font5.FontHeightInPoints = 10;//字体大小、
                cell3.BorderBottom = cell3.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                cell3.BorderTop = cell3.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                cell3.WrapText = true;
                cell3.Alignment = HorizontalAlignment.Center;
                cell3.VerticalAlignment = VerticalAlignment.Center;
                cell3.SetFont(font5);

                // Centred, wrapped, 10-point style without borders.
                XSSFCellStyle cell2 = workBook.CreateCellStyle() as XSSFCellStyle;
                
                XSSFFont font6 = workBook.CreateFont() as XSSFFont;
                font6.FontName = "仿宋";//字体
                font6.FontHeightInPoints = 10;//字体大小、
                cell2.WrapText = true;
                cell2.Alignment = HorizontalAlignment.Center;
                cell2.VerticalAlignment = VerticalAlignment.Center;
                cell2.SetFont(font6);
                cell2.BorderBottom = cell2.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cell2.BorderTop = cell2.BorderRight = NPOI.SS.UserModel.BorderStyle.None;

                // 24-point, centred, borderless style for the single merged cell that makes up the
                // cover page.
                XSSFCellStyle cellStyle = workBook.CreateCellStyle() as XSSFCellStyle;

                XSSFFont font7 = workBook.CreateFont() as XSSFFont;
                font7.FontName = "黑体";//字体
                font7.FontHeightInPoints = 24;//字体大小
                cellStyle.BorderBottom = cellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle.BorderTop = cellStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle.WrapText = true;
                cellStyle.Alignment = HorizontalAlignment.Center;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.SetFont(font7);

                //创建一个封面页
                XSSFSheet sheet0 = workBook.CreateSheet("封面") as XSSFSheet;
                // The cover is one cell holding all of its text, merged over a large block so that
                // it fills the printed page.
                int sheet0Row = 0;

                //获取起始时间、结束时间、年月日
                string dateFromYear = Convert.ToDateTime(dateFrom).Year.ToString();
                // Each date part is taken from its own conversion. Month and Day use ToString(),
                // so single digits print without a leading zero (month 3 prints as "3"). A
                // non-null date string that cannot be parsed throws here, and the export ends with
                // status 13002.
                string dateFromMonth = Convert.ToDateTime(dateFrom).Month.ToString();
                string dateFromDay = Convert.ToDateTime(dateFrom).Day.ToString();
                string dateToYear = Convert.ToDateTime(dateTo).Year.ToString();
                string dateToMonth = Convert.ToDateTime(dateTo).Month.ToString();
                string dateToDay = Convert.ToDateTime(dateTo).Day.ToString();
                string yearNow = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string monthNow = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string dayNow = Convert.ToDateTime(DateTime.Now).Day.ToString();

                //创建sheet
                XSSFRow row0 = sheet0.CreateRow(sheet0Row) as XSSFRow;
                // Only column 0 gets the cover style; the merge below stretches that one cell over
                // the whole block.
                row0.CreateCell(0).CellStyle = cellStyle;
               
                //具体内容
                string fm = "示例排水养护单位\n\n\n";
                // Lines are separated by triple newlines, and because the style wraps text, the
                // breaks show as vertical spacing inside the merged cell.
                fm += "排 水 设 施 日 常 维 护 报 表\n\n\n";
                fm += dateFromYear + "年" + dateFromMonth + "月" + dateFromDay + "日-" 
                    + dateToYear + "年" + dateToMonth + "月" + dateToDay + "日\n\n\n";
                fm += "编制人：              审核人：\n\n\n";
                // The 编制日期 line uses the current date, not the report range.
                fm += "编制日期：" + yearNow + "年" + monthNow + "月" + dayNow + "日";
                sheet0.GetRow(sheet0Row).GetCell(0).SetCellValue(fm);

                //合并
                CellRangeAddress cellRangeUnit = new CellRangeAddress(sheet0Row, (sheet0Row + 34), 0, 13);
                // Rows 0–34 and columns 0–13 merge into a single block 35 rows tall and 14 columns
                // wide.
                sheet0.AddMergedRegion(cellRangeUnit);

                // 20-point, centred style for the titles of the explanation, statistics and detail
                // sheets.
                XSSFCellStyle cellStyle3 = workBook.CreateCellStyle() as XSSFCellStyle;

                XSSFFont font8 = workBook.CreateFont() as XSSFFont;
                font8.FontName = "黑体";
                font8.FontHeightInPoints = 20;
                cellStyle3.BorderBottom = cellStyle3.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle3.BorderTop = cellStyle3.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle3.WrapText = true;
                cellStyle3.Alignment = HorizontalAlignment.Center;
                cellStyle3.VerticalAlignment = VerticalAlignment.Center;
                cellStyle3.SetFont(font8);

                //创建一个说明sheet
                int sheet1Row = 0;
                // The explanation sheet stacks three merged blocks, with sheet1Row moving past
                // each one: the title over rows 0–5, the summary text over rows 6–31, and the
                // attachment note over rows 32–37.
                XSSFSheet sheet1 = workBook.CreateSheet("说明") as XSSFSheet;

                XSSFRow row1 = sheet1.CreateRow(sheet1Row) as XSSFRow;
                row1.CreateCell(0).CellStyle = cellStyle3;
                //创建sheet
                sheet1.GetRow(sheet1Row).GetCell(0).SetCellValue("排水设施日常维护工作说明");

                //合并
                CellRangeAddress cellRange1 = new CellRangeAddress(sheet1Row, (sheet1Row + 5), 0, 13);
                sheet1.AddMergedRegion(cellRange1);
                // Skips the six rows covered by the title merge, so the summary starts at row 6.
                sheet1Row += 6;

                // 14-point style aligned left and top, used for the attachment note.
                XSSFCellStyle cellStyle1_1 = workBook.CreateCellStyle() as XSSFCellStyle;

                XSSFFont font9_1 = workBook.CreateFont() as XSSFFont;
                font9_1.FontName = "黑体";//字体
                font9_1.FontHeightInPoints = 14;//字体大小
                cellStyle1_1.BorderBottom = cellStyle1_1.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle1_1.BorderTop = cellStyle1_1.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle1_1.WrapText = true;
                cellStyle1_1.Alignment = HorizontalAlignment.Left;
                cellStyle1_1.VerticalAlignment = VerticalAlignment.Top;
                cellStyle1_1.SetFont(font9_1);


                // Same layout with a different typeface, used for the summary text block.
                XSSFCellStyle cellStyle1_2 = workBook.CreateCellStyle() as XSSFCellStyle;

                XSSFFont font9_2 = workBook.CreateFont() as XSSFFont;
                font9_2.FontName = "宋体";//字体
                font9_2.FontHeightInPoints = 14;//字体大小、
                cellStyle1_2.BorderBottom = cellStyle1_2.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle1_2.BorderTop = cellStyle1_2.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                cellStyle1_2.WrapText = true;
                cellStyle1_2.Alignment = HorizontalAlignment.Left;
                cellStyle1_2.VerticalAlignment = VerticalAlignment.Top;
                cellStyle1_2.SetFont(font9_2);

                //单位基本情况
                //检查井 雨水篦 污水管 雨水管 雨污合流管 污水井 雨水井 总计
                List<FacilityStatisticalInfo> facilityInfos = GetFacilityStatisticalInfo(dateFrom, dateTo, "", "", "", out
                statusCode, out errMsg);
                // Empty strings are passed where the statistics-sheet call below passes
                // facilityType and eventInfo, so these summary counts cover all facility types
                // over the date range.
                string situationInfo = "    一、设施维护基本情况：\n\n";
                // Scans from the end for the row whose 位置 is "合计" and builds the text from that
                // row only. If no such row exists, the text stays at its first heading. The road
                // count is Count minus one, treating every other row as one road: 6 rows including
                // the total give 5 roads.
                for (int i = (facilityInfos.Count - 1); i >= 0; i--)
                {
                    if (facilityInfos[i].位置.Equals("合计"))
                    {
                        situationInfo += "    本月我公司开展对" + (facilityInfos.Count - 1)
                        + "条道路排水设施开展日常维护工作，涉及到污水管线" + facilityInfos[i].污水管 + "m，雨水管线" + facilityInfos[i].雨水管 + "m，雨污合流管" + facilityInfos[i].雨污合流管
                        + "m，污水检查井" + facilityInfos[i].污水井 + "座，雨水检查井" + facilityInfos[i].雨水井 + "座，雨水篦" + facilityInfos[i].雨水篦 + "座。\n\n";

                        situationInfo += "    二、设施维护总体情况：\n\n";
                        situationInfo += "    （一）检查井维护" + facilityInfos[i].检查井 + "处；\n\n";
                        situationInfo += "    （二）雨水篦维护" + facilityInfos[i].雨水篦 + "处；\n\n";
                        situationInfo += "    （三）污水管线维护" + facilityInfos[i].污水管 + "处；\n\n";
                        situationInfo += "    （四）雨水管线维护" + facilityInfos[i].雨水管 + "处；\n\n";
                        situationInfo += "    （五）雨污合流管维护" + facilityInfos[i].雨污合流管 + "处；";
                        // Stops at the first total row found from the end.
                        break;
                    }
                }

                XSSFRow row1_1 = sheet1.CreateRow(sheet1Row) as XSSFRow;
                row1_1.CreateCell(0).CellStyle = cellStyle1_2;
                //创建sheet
                sheet1.GetRow(sheet1Row).GetCell(0).SetCellValue(situationInfo);

                //合并
                CellRangeAddress cellRange1_1 = new CellRangeAddress(sheet1Row, (sheet1Row + 25), 0, 13);
                // The summary block covers 26 rows (6–31) to give the multi-line text room;
                // sheet1Row then moves to 32 for the attachment note.
                sheet1.AddMergedRegion(cellRange1_1);

                sheet1Row += 26;

                XSSFRow row1_2 = sheet1.CreateRow(sheet1Row) as XSSFRow;
                row1_2.CreateCell(0).CellStyle = cellStyle1_1;
                //创建sheet
                sheet1.GetRow(sheet1Row).GetCell(0).SetCellValue("     附件：排水设施日常维护统计表\n\n     附件：排水设施日常维护记录表");

                //合并
                CellRangeAddress cellRange1_2 = new CellRangeAddress(sheet1Row, (sheet1Row + 5), 0, 13);
                sheet1.AddMergedRegion(cellRange1_2);


                //创建统计表页
                List<FacilityStatisticalInfo> facilityMaintenanceList = GetFacilityStatisticalInfo(dateFrom, dateTo, facilityType, "", eventInfo, out statusCode, out errMsg);
                #region 统计sheet
                // Layout: title merged over rows 0–3, fill-in line at row 4, a two-row header at
                // rows 5–6, one row per entry of facilityMaintenanceList from row 7, and the 填表人
                // line directly after the last data row. That list comes from the call just above,
                // filtered by facilityType and eventInfo.
                int sheet2Row = 0;
                XSSFSheet sheet2 = workBook.CreateSheet("统计表") as XSSFSheet;
                // Column widths are in 1/256 of a character. Column 0 is 1736/256 ≈ 6.8 characters
                // wide, and each other column is 6344/256 ≈ 24.8.
                for (int i = 0; i < 12; i++)
                {
                    if (i == 0)
                    {
                        sheet2.SetColumnWidth(i, 1736);//序号
                    }
                    else
                    {
                        sheet2.SetColumnWidth(i, 6344);//各项
                    }
                }


                XSSFRow row2 = sheet2.CreateRow(sheet2Row) as XSSFRow;
                row2.CreateCell(0).CellStyle = cellStyle3;
                //创建sheet
                sheet2.GetRow(sheet2Row).GetCell(0).SetCellValue("排水设施日常维护统计表");

                //合并
                CellRangeAddress cellRange2 = new CellRangeAddress(sheet2Row, (sheet2Row + 3), 0, 5);
                sheet2.AddMergedRegion(cellRange2);
                sheet2Row += 4;

                //填报单位
                sheet2.CreateRow(sheet2Row);
                // Row heights are in twentieths of a point, so 440 is 22 points and 480 is 24.
                sheet2.GetRow(sheet2Row).Height = 440;
                sheet2.GetRow(sheet2Row).CreateCell(0).CellStyle = cellStyle_title;
                sheet2.GetRow(sheet2Row).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");

                CellRangeAddress cellRange2_0 = new CellRangeAddress(sheet2Row, sheet2Row, 0, 5);
                sheet2.AddMergedRegion(cellRange2_0);
                sheet2Row++;

                //表头
                sheet2.CreateRow(sheet2Row);
                sheet2.GetRow(sheet2Row).Height = 480;

                // Every header cell gets the bordered style before any text is set, so the merged
                // areas built below are outlined completely rather than only at their first cell.
                for (int i = 0; i < 6; i++)
                {
                    sheet2.GetRow(sheet2Row).CreateCell(i).CellStyle = cell3;
                }

                sheet2.GetRow(sheet2Row).CreateCell(0).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(0).SetCellValue("序号");

                // 序号, 位置 and 备注 each span both header rows. 维护设施类别及数量 spans columns 2–4 of the top
                // row only, leaving the second row free for its three sub-headings.
                CellRangeAddress cellRange2_2_1 = new CellRangeAddress(sheet2Row, (sheet2Row + 1), 0, 0);
                sheet2.AddMergedRegion(cellRange2_2_1);

                sheet2.GetRow(sheet2Row).CreateCell(1).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(1).SetCellValue("位置");

                CellRangeAddress cellRange2_2_2 = new CellRangeAddress(sheet2Row, (sheet2Row + 1), 1, 1);
                sheet2.AddMergedRegion(cellRange2_2_2);

                sheet2.GetRow(sheet2Row).CreateCell(2).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(2).SetCellValue("维护设施类别及数量");

                CellRangeAddress cellRange2_2_3 = new CellRangeAddress(sheet2Row, sheet2Row, 2, 4);
                sheet2.AddMergedRegion(cellRange2_2_3);

                sheet2.GetRow(sheet2Row).CreateCell(5).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(5).SetCellValue("备注");

                CellRangeAddress cellRange2_2_4 = new CellRangeAddress(sheet2Row, (sheet2Row + 1), 5, 5);
                sheet2.AddMergedRegion(cellRange2_2_4);
                sheet2Row++;

                //表头
                sheet2.CreateRow(sheet2Row);
                // Columns 2–4 of this row carry the sub-headings under the category cell; columns
                // 0, 1 and 5 stay blank because the merges from the row above cover them.
                sheet2.GetRow(sheet2Row).Height = 480;

                for (int i = 0; i < 6; i++)
                {
                    sheet2.GetRow(sheet2Row).CreateCell(i).CellStyle = cell3;
                }

                sheet2.GetRow(sheet2Row).CreateCell(2).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(2).SetCellValue("检查井（座）");

                sheet2.GetRow(sheet2Row).CreateCell(3).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(3).SetCellValue("雨水篦（座）");

                sheet2.GetRow(sheet2Row).CreateCell(4).CellStyle = cell3;
                sheet2.GetRow(sheet2Row).GetCell(4).SetCellValue("管道（m）");
                sheet2Row++;

                // Writes one row per entry, numbered from 1 in column 0, with 备注 left blank. Every
                // row the query returns is written in order, including a 合计 row if present. Each
                // row is 720 twentieths, or 36 points, tall.
                for (int i = 0; i < facilityMaintenanceList.Count; i++)
                {
                    sheet2.CreateRow(sheet2Row);
                    for (int j = 0; j < 6; j++)
                    {
                        sheet2.GetRow(sheet2Row).Height = (short)720;
                        sheet2.GetRow(sheet2Row).CreateCell(j).CellStyle = cell3;
                    }
                    sheet2.GetRow(sheet2Row).GetCell(0).SetCellValue(i + 1);
                    sheet2.GetRow(sheet2Row).GetCell(1).SetCellValue(facilityMaintenanceList[i].位置);
                    sheet2.GetRow(sheet2Row).GetCell(2).SetCellValue(facilityMaintenanceList[i].检查井);
                    sheet2.GetRow(sheet2Row).GetCell(3).SetCellValue(facilityMaintenanceList[i].雨水篦);
                    sheet2.GetRow(sheet2Row).GetCell(4).SetCellValue(facilityMaintenanceList[i].管道);
                    sheet2.GetRow(sheet2Row).GetCell(5).SetCellValue("");

                    sheet2Row++;
                }

                //填表人
                sheet2.CreateRow(sheet2Row);
                // The sign-off line sits directly below the last data row and is merged across the
                // table's six columns.
                sheet2.GetRow(sheet2Row).Height = 440;
                sheet2.GetRow(sheet2Row).CreateCell(0).CellStyle = cellStyle_title;
                sheet2.GetRow(sheet2Row).GetCell(0).SetCellValue("填表人：                                                                         审核人：");

                sheet2.AddMergedRegion(new CellRangeAddress(sheet2Row, sheet2Row, 0, 5));
                #endregion


                #region 详表sheet
                // Supplies the records for the detail sheet; station is passed only to this query.
                int count2 = 0;
                List<FacilityMaintenanceInfo> list = GetFacilityMaintenanceList(0, 0, dateFrom, dateTo, facilityType, "", eventInfo, station, out count2, out statusCode, out errMsg);
                int sheet3Row = 0;
                XSSFSheet sheet3 = workBook.CreateSheet("详表") as XSSFSheet;
                // Margins are in inches, and the page is set to landscape.
                sheet3.SetMargin(MarginType.RightMargin, 0.7);
                sheet3.SetMargin(MarginType.TopMargin, 0.75);
                sheet3.SetMargin(MarginType.LeftMargin, 0.7);
                sheet3.SetMargin(MarginType.BottomMargin, 0.75);
                sheet3.SetMargin(MarginType.HeaderMargin, 0.3);
                sheet3.SetMargin(MarginType.FooterMargin, 0.3);

                sheet3.PrintSetup.PaperSize = (short)9;
                sheet3.PrintSetup.Landscape = true;
                // One narrow number column plus nine equal columns of 3528/256 ≈ 13.8 characters,
                // which the record blocks merge in groups.
                for (int i = 0; i < 10; i++)
                {
                    if (i == 0)
                    {
                        sheet3.SetColumnWidth(i, 1736);//1行
                    }
                    else
                    {
                        sheet3.SetColumnWidth(i, 3528);//各项
                    }
                }
                XSSFSheet sheet3_2 = workBook.GetSheet("详表") as XSSFSheet;
                
                // Prints two records per page. Each record fills five rows: A holds location and
                // time, type and description; B holds the 直接工程量, 人工, 材料 and 机械 labels; C holds
                // their values; D holds the 维护前, 维护中 and 维护后 labels; E holds the photos. An even
                // index first adds a heading (a three-row title plus the fill-in line). Trace:
                // record 0 uses rows 0–8, record 1 uses rows 9–13, the sign-off is row 14, and
                // record 2 starts at row 15.
                for (int i = 0; i < list.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        sheet3.CreateRow(sheet3Row);
                        sheet3.GetRow(sheet3Row).Height = 440;
                        sheet3.GetRow(sheet3Row).CreateCell(0).CellStyle = cellStyle3;
                        sheet3.GetRow(sheet3Row).GetCell(0).SetCellValue("排水设施日常维护记录表");
                        sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, (sheet3Row + 2), 0, 9));
                        sheet3Row += 3;

                        sheet3.CreateRow(sheet3Row);
                        sheet3.GetRow(sheet3Row).Height = 440;
                        sheet3.GetRow(sheet3Row).CreateCell(0).CellStyle = cellStyle_title;
                        sheet3.GetRow(sheet3Row).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 0, 9));
                        sheet3Row++;
                    }
                    sheet3.CreateRow(sheet3Row);
                    sheet3.GetRow(sheet3Row).Height = 720;

                    for (int j = 0; j < 10; j++)
                    {
                        sheet3.GetRow(sheet3Row).CreateCell(j).CellStyle = cell3;
                    }

                    // The number column depends on position on the page. The first record of a
                    // pair puts a 序号 label in row A and its number over rows B–E. The second
                    // record has no label above it, so its number is merged over all five rows
                    // A–E.
                    if (i % 2 == 0)
                    {
                        sheet3.GetRow(sheet3Row).GetCell(0).SetCellValue("序号");
                    }
                    if (i % 2 == 1)
                    {
                        sheet3.GetRow(sheet3Row).GetCell(0).SetCellValue(i + 1);
                        sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, (sheet3Row + 4), 0, 0));
                    }


                    sheet3.GetRow(sheet3Row).GetCell(1).SetCellValue("位置及时间");
                    // 位置 and 反馈时间 are joined with a space into one cell.
                    sheet3.GetRow(sheet3Row).GetCell(2).SetCellValue(list[i].位置 + " " + list[i].反馈时间);
                    // Value cells are merged in pairs (2–3, 5–6, 8–9), so each label in row A is
                    // followed by a two-column value.
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 2, 3));
                    sheet3.GetRow(sheet3Row).GetCell(4).SetCellValue("设施类别");
                    sheet3.GetRow(sheet3Row).GetCell(5).SetCellValue(list[i].GIS图层);
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 5, 6));
                    sheet3.GetRow(sheet3Row).GetCell(7).SetCellValue("问题描述");
                    sheet3.GetRow(sheet3Row).GetCell(8).SetCellValue(list[i].问题描述);
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 8, 9));
                    sheet3Row++;
                    sheet3.CreateRow(sheet3Row);
                    for (int j = 0; j < 10; j++)
                    {
                        sheet3.GetRow(sheet3Row).CreateCell(j).CellStyle = cell3;
                    }
                    if (i % 2 == 0)
                    {
                        sheet3.GetRow(sheet3Row).GetCell(0).SetCellValue(i + 1);
                        sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, (sheet3Row + 3), 0, 0));
                    }

                    sheet3.GetRow(sheet3Row).GetCell(1).SetCellValue("直接工程量");
                    // The 直接工程量 label spans columns 1–3 of rows B and C, which is why row C writes
                    // nothing into those columns.
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row + 1, 1, 3));
                    sheet3.GetRow(sheet3Row).GetCell(4).SetCellValue("人工");
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 4, 5));
                    sheet3.GetRow(sheet3Row).GetCell(6).SetCellValue("材料");
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 6, 7));
                    sheet3.GetRow(sheet3Row).GetCell(8).SetCellValue("机械");
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 8, 9));
                    sheet3Row++;
                    sheet3.CreateRow(sheet3Row);
                    for (int j = 0; j < 10; j++)
                    {
                        sheet3.GetRow(sheet3Row).CreateCell(j).CellStyle = cell3;
                    }
                    // The labour, material and machinery values sit under their labels, each
                    // merged over the same column pair as in row B.
                    sheet3.GetRow(sheet3Row).GetCell(4).SetCellValue(list[i].人工);
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 4, 5));
                    sheet3.GetRow(sheet3Row).GetCell(6).SetCellValue(list[i].材料);
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 6, 7));
                    sheet3.GetRow(sheet3Row).GetCell(8).SetCellValue(list[i].机械);
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 8, 9));
                    sheet3Row++;
                    sheet3.CreateRow(sheet3Row);
                    for (int j = 0; j < 10; j++)
                    {
                        sheet3.GetRow(sheet3Row).CreateCell(j).CellStyle = cell3;
                    }
                    // The before, during and after labels span three columns each, matching the
                    // photo positions in row E.
                    sheet3.GetRow(sheet3Row).GetCell(1).SetCellValue("维护前");
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 1, 3));
                    sheet3.GetRow(sheet3Row).GetCell(4).SetCellValue("维护中");
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 4, 6));
                    sheet3.GetRow(sheet3Row).GetCell(7).SetCellValue("维护后");
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 7, 9));
                    sheet3Row++;
                    sheet3.CreateRow(sheet3Row);
                    // Row E is 2300 twentieths (115 points) tall so that it can hold the pictures.
                    sheet3.GetRow(sheet3Row).Height = 2300;
                    for (int j = 0; j < 10; j++)
                    {
                        sheet3.GetRow(sheet3Row).CreateCell(j).CellStyle = cell3;
                    }
                    //添加图片
                    XSSFDrawing unitClientGraphPatriarch1 = (XSSFDrawing)sheet3.CreateDrawingPatriarch();
                    
                    // Each photo goes through the drawing created just above and is anchored in
                    // the row-E columns under its label: 1–3, 4–6 and 7–9.
                    if (!string.IsNullOrWhiteSpace(list[i].养护前拍照))
                    {
                        // The field holds a comma-separated list of file names, and only the first
                        // name is embedded.
                        string[] farr1 = list[i].养护前拍照.Split(',');
                        try
                        {
                            byte[] bytesNew = null;
                            // The preview is looked up as the first file name with ".png"
                            // appended. When it exists, CompressImg is called on it with 0;
                            // otherwise the original upload is passed with 5.
                            string previewFile = String.Format("{0}{1}", uploadPreviewPath, list[i].养护前拍照.Split(',')[0]) + ".png";
                            string uploadFile = String.Format("{0}{1}", uploadPath, list[i].养护前拍照.Split(',')[0]);

                            if (File.Exists(previewFile))
                            {
                                bytesNew = FacilityMaintenanceStatiscOper.CompressImg(previewFile, 0);
                            }
                            else
                            {
                                bytesNew = FacilityMaintenanceStatiscOper.CompressImg(uploadFile, 5);
                            }

                            // The bytes from CompressImg are added as a JPEG picture. Anchor
                            // offsets are in pixels scaled by EMU_PER_PIXEL, starting 10 pixels in
                            // from the top-left of column 1, with the end offset measured from
                            // column 3 of the same row.
                            int pictureIdxNew1 = workBook.AddPicture(bytesNew, PictureType.JPEG);
                            XSSFClientAnchor anchor1 = new XSSFClientAnchor(10 * XSSFShape.EMU_PER_PIXEL, 10 * XSSFShape.EMU_PER_PIXEL, 1010 * XSSFShape.EMU_PER_PIXEL, 240 * XSSFShape.EMU_PER_PIXEL, 1, sheet3Row, 3, sheet3Row);
                            XSSFPicture picture1 = (XSSFPicture)unitClientGraphPatriarch1.CreatePicture(anchor1, pictureIdxNew1);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // A failure reading or embedding a photo is swallowed by its own try, so the
                    // record is still written without that picture; the merge under it is applied
                    // either way.
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 1, 3));

                    if (!string.IsNullOrWhiteSpace(list[i].养护中拍照))
                    {
                        string[] farr2 = list[i].养护中拍照.Split(',');
                        try
                        {
                            byte[] bytesNew2 = null;
                            string previewFile = String.Format("{0}{1}", uploadPreviewPath, list[i].养护中拍照.Split(',')[0]) + ".png";
                            string uploadFile = String.Format("{0}{1}", uploadPath, list[i].养护中拍照.Split(',')[0]);

                            if (File.Exists(previewFile))
                            {
                                bytesNew2 = FacilityMaintenanceStatiscOper.CompressImg(previewFile, 0);
                            }
                            else
                            {
                                bytesNew2 = FacilityMaintenanceStatiscOper.CompressImg(uploadFile, 5);
                            }

                            int pictureIdxNew2 = workBook.AddPicture(bytesNew2, PictureType.JPEG);
                            // Same steps for the 维护中 photo, anchored across columns 4–6.
                            XSSFClientAnchor anchor2 = new XSSFClientAnchor(10 * XSSFShape.EMU_PER_PIXEL, 10 * XSSFShape.EMU_PER_PIXEL, 1010 * XSSFShape.EMU_PER_PIXEL, 240 * XSSFShape.EMU_PER_PIXEL, 4, sheet3Row, 6, sheet3Row);
                            XSSFPicture picture2 = (XSSFPicture)unitClientGraphPatriarch1.CreatePicture(anchor2, pictureIdxNew2);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 4, 6));

                    if (!string.IsNullOrWhiteSpace(list[i].养护后拍照))
                    {
                        string[] farr3 = list[i].养护后拍照.Split(',');
                        try
                        {
                            byte[] bytesNew3 = null;
                            string previewFile = String.Format("{0}{1}", uploadPreviewPath, list[i].养护后拍照.Split(',')[0]) + ".png";
                            string uploadFile = String.Format("{0}{1}", uploadPath, list[i].养护后拍照.Split(',')[0]);

                            if (File.Exists(previewFile))
                            {
                                bytesNew3 = FacilityMaintenanceStatiscOper.CompressImg(previewFile, 0);
                            }
                            else
                            {
                                bytesNew3 = FacilityMaintenanceStatiscOper.CompressImg(uploadFile, 5);
                            }

                            int pictureIdxNew3 = workBook.AddPicture(bytesNew3, PictureType.JPEG);
                            // Same steps for the 维护后 photo, anchored across columns 7–9.
                            XSSFClientAnchor anchor3 = new XSSFClientAnchor(10 * XSSFShape.EMU_PER_PIXEL, 10 * XSSFShape.EMU_PER_PIXEL, 1010 * XSSFShape.EMU_PER_PIXEL, 240 * XSSFShape.EMU_PER_PIXEL, 7, sheet3Row, 9, sheet3Row);
                            XSSFPicture picture3 = (XSSFPicture)unitClientGraphPatriarch1.CreatePicture(anchor3, pictureIdxNew3);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 7, 9));
                    sheet3Row++;


                    // Closes a page after the second record of a pair, or after the last record
                    // when the count is odd. With 3 records, the third gets its own page and
                    // sign-off; with none, the detail sheet stays empty.
                    if (i % 2 == 1 || (i + 1) == list.Count)
                    {
                        sheet3.CreateRow(sheet3Row);
                        sheet3.GetRow(sheet3Row).Height = 440;
                        sheet3.GetRow(sheet3Row).CreateCell(0).CellStyle = cellStyle_title;
                        sheet3.GetRow(sheet3Row).GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        sheet3.AddMergedRegion(new CellRangeAddress(sheet3Row, sheet3Row, 0, 9));

                        // Fit-to-page scaling is switched off, and the row break after the
                        // sign-off line starts the next pair on a new printed page.
                        sheet3.FitToPage = false;
                        sheet3.SetRowBreak(sheet3Row);
                        sheet3Row++;
                    }
                }
                #endregion

                //打印设置
                SetPrintStyle(sheet0);
                // Print settings are applied to all four sheets once their content is complete.
                SetPrintStyle(sheet1);
                SetPrintStyle(sheet2);
                SetPrintStyle(sheet3);
                // FileMode.Create replaces any file left by an earlier export into the same
                // folder.
                FileStream fs = new FileStream(SavePath, FileMode.Create);
                workBook.Write(fs);
                fs.Close();

                // The relative path is added only after the workbook has been written and the
                // stream closed.
                urlInfo.Add(downPath);
            }
            catch (Exception e)
            {
                // Any exception raised inside the try block ends up here, with urlInfo still
                // empty.
                statusCode = "13002";
                errMsg = e.Message; 
            }

            return urlInfo;
        }
    }
}
