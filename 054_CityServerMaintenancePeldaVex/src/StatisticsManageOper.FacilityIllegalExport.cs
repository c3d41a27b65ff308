/*
 * Builds a four-sheet .xls report of drainage-facility violations for a date range with NPOI HSSF,
 * saves it in a new GUID-named folder, and returns the file's relative path in a list. Paths are
 * worked out first, then the cell styles, then the sheets in order: cover, explanation, statistics
 * and detail. The explanation text comes from an unfiltered GetFacilityIllegalList call. The
 * statistics rows come from a second call filtered by patrolMan and eventInfo, and the detail
 * records come from GetConstructAndIllegalDetailListWithNoPaging. Every sheet gets SetPrintStyle
 * before the workbook is written. Any exception inside the try sets statusCode to "13002" and
 * returns an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CityServer.Lawer;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
//using Peldavia.MapGISCitySvr_Patrol.MultiMedia;

namespace CityServer.Maintenance.PeldaVex {
    public partial class StatisticsManageOper {
        /// <summary>
        /// 导出：设施违法统计报表
        /// </summary>
        public List<string> ExportFacilityIllegalDetailUrl(string dateFrom, string dateTo, string patrolMan, string eventInfo, out string statusCode, out string errMsg) {
            // These defaults are overwritten by the out parameters of each data call below. On
            // success the caller therefore receives the status and message from the last of them,
            // the detail-list query.
            statusCode = "0000";
            errMsg = "";
            List<string> filePaths = new List<string>();

            #region 路径设置

            // Built from two path strings: a relative path that is returned to the caller, and a
            // physical folder under the application's parent directory where the file is written.
            string fileFolder = "";
            //增加随机文件名
            string urlFile = Guid.NewGuid().ToString();
            // 配置URL
            string displayFilePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + urlFile;
            // 配置物理绝对地址
            fileFolder = System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName;
            // When BaseDirectory ends in a separator, the first GetParent yields the base
            // directory itself. This second GetParent then steps up to its parent, and the
            // relative display path is appended to that.
            fileFolder = System.IO.Directory.GetParent(fileFolder).FullName + displayFilePath;

            // The GUID makes the folder unique per call, so it normally does not exist yet.
            // CreateDirectory also creates any missing intermediate folders.
            if (!Directory.Exists(fileFolder)) {
                Directory.CreateDirectory(fileFolder);
            }
            // sPath is the physical file the workbook is written to. gestPath below is the same
            // file expressed as the relative display path, and only that is handed back.
            string sPath = fileFolder + "\\排水设施违规违法行为处置报表.xls";
            string gestPath = displayFilePath + "\\排水设施违规违法行为处置报表.xls";
            // Uses the same parent-of-base-directory root as fileFolder. Photo file names from the
            // detail records are appended directly, which is why it ends with a backslash.
            string picturePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            #endregion

            // Everything that can fail, including date parsing, data queries, picture reads
            // outside their own catches and the file write, sits in this try so the method reports
            // an error code instead of throwing.
            try {
                #region NPOI样式设置
                //1：初始化工作簿和文档信息流
                HSSFWorkbook workbook = new HSSFWorkbook();
                // Fills both property sets so the saved file carries company, author and
                // creation-time metadata.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                //2：字体设置
                //一般
                HSSFCellStyle cellStyleBase = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontStyleBase = workbook.CreateFont() as HSSFFont;
                fontStyleBase.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                fontStyleBase.FontName = "宋体";
                fontStyleBase.FontHeightInPoints = 12;
                cellStyleBase.Alignment = HorizontalAlignment.Center;
                cellStyleBase.VerticalAlignment = VerticalAlignment.Center;
                cellStyleBase.WrapText = true;
                cellStyleBase.SetFont(fontStyleBase);
                // hssfcellStyleTable is the same object as cellStyleBase, not a copy. The thin
                // borders set here land on cellStyleBase and are carried into styles cloned from
                // it afterwards.
                HSSFCellStyle hssfcellStyleTable = cellStyleBase;
                hssfcellStyleTable.BorderBottom = hssfcellStyleTable.BorderLeft = BorderStyle.Thin;
                hssfcellStyleTable.BorderRight = hssfcellStyleTable.BorderTop = BorderStyle.Thin;

                //表头
                HSSFCellStyle cellStyleTableHead = workbook.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies font, alignment and borders from the base style. Only the
                // horizontal alignment is changed, giving the left-aligned style used for the
                // fill-in lines.
                cellStyleTableHead.CloneStyleFrom(cellStyleBase);
                cellStyleTableHead.Alignment = HorizontalAlignment.Left;

                //表头灰色
                HSSFCellStyle cellStyleTableHeGray = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyleTableHeGray.CloneStyleFrom(cellStyleBase);
                cellStyleTableHeGray.FillForegroundColor = 22;
                cellStyleTableHeGray.FillPattern = FillPattern.LeastDots;
                cellStyleTableHeGray.FillBackgroundColor = 22;
                HSSFCellStyle hssfcellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                hssfcellStyle.CloneStyleFrom(cellStyleTableHeGray);
                HSSFCellStyle hssfcellStyle3 = hssfcellStyle;
                HSSFCellStyle hssfcellStyle4 = hssfcellStyle3;
                hssfcellStyle4.BorderBottom = hssfcellStyle4.BorderLeft = BorderStyle.None;
                hssfcellStyle3.BorderRight = hssfcellStyle3.BorderTop = BorderStyle.None;

                //正文
                HSSFCellStyle cellStyleText = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontStyle = workbook.CreateFont() as HSSFFont;
                fontStyle.FontName = "仿宋";
                fontStyle.FontHeightInPoints = 10;
                HSSFCellStyle hssfcellStyle2 = cellStyleText;
                HSSFCellStyle hssfcellStyle3_ = hssfcellStyle2;
                hssfcellStyle3_.BorderBottom = hssfcellStyle3_.BorderLeft = BorderStyle.Thin;
                hssfcellStyle2.BorderRight = hssfcellStyle2.BorderTop = BorderStyle.Thin;
                cellStyleText.WrapText = true;
                cellStyleText.Alignment = HorizontalAlignment.Center;
                cellStyleText.VerticalAlignment = VerticalAlignment.Center;
                cellStyleText.SetFont(fontStyle);
                HSSFCellStyle hssfcellStyle5 = workbook.CreateCellStyle() as HSSFCellStyle;
                hssfcellStyle5.CloneStyleFrom(cellStyleText);
                HSSFCellStyle hssfcellStyle_ = hssfcellStyle5;
                HSSFCellStyle hssfcellStyle4_ = hssfcellStyle_;
                hssfcellStyle4_.BorderBottom = hssfcellStyle4_.BorderLeft = BorderStyle.None;
                hssfcellStyle_.BorderRight = hssfcellStyle_.BorderTop = BorderStyle.None;

                //封面
                HSSFCellStyle cellStyleTableHCover = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontStyleCover = workbook.CreateFont() as HSSFFont;
                fontStyleCover.FontName = "黑体";
                fontStyleCover.FontHeightInPoints = 24;
                HSSFCellStyle hssfcellStyle9 = cellStyleTableHCover;
                HSSFCellStyle hssfcellStyle10 = hssfcellStyle9;
                hssfcellStyle10.BorderBottom = hssfcellStyle10.BorderLeft = BorderStyle.None;
                hssfcellStyle9.BorderRight = hssfcellStyle9.BorderTop = BorderStyle.None;
                cellStyleTableHCover.WrapText = true;
                cellStyleTableHCover.Alignment = HorizontalAlignment.Center;
                cellStyleTableHCover.VerticalAlignment = VerticalAlignment.Center;
                cellStyleTableHCover.SetFont(fontStyleCover);
                #endregion

                //封面
                HSSFSheet hssfsheetProject = workbook.CreateSheet("封面") as HSSFSheet;
                int cover_index = 0;
                //排水设施违规违法行为处置报表
                //202*年*月*日-202*年*月*日
                string year1 = Convert.ToDateTime(dateFrom).Year.ToString();
                string month1 = Convert.ToDateTime(dateFrom).Month.ToString();
                string day1 = Convert.ToDateTime(dateFrom).Day.ToString();
                string year2 = Convert.ToDateTime(dateTo).Year.ToString();
                string month2 = Convert.ToDateTime(dateTo).Month.ToString();
                string day2 = Convert.ToDateTime(dateTo).Day.ToString();
                // The compilation date printed on the cover is the server's current date.
                string year3 = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string month3 = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string day3 = Convert.ToDateTime(DateTime.Now).Day.ToString();
                // The cell must exist and carry its style before GetRow/GetCell below can set its
                // value.
                hssfsheetProject.CreateRow(cover_index).CreateCell(0).CellStyle = cellStyleTableHCover;
                // Triple newlines separate the cover lines. Because the style wraps text, they
                // show as widely spaced lines inside the merged cell.
                string coverText = "示范排水运营单位\n\n\n";
                coverText += "排 水 设 施 违 规 违 法 行 为 处 置 报 表\n\n\n";
                coverText += year1 + "年" + month1 + "月" + day1 + "日-" + year2 + "年" + month2 + "月" + day2 + "日\n\n\n";
                coverText += "编制人：              审核人：\n\n\n";
                coverText += "编制日期：" + year3 + "年" + month3 + "月" + day3 + "日";
                hssfsheetProject.GetRow(cover_index).GetCell(0).SetCellValue(coverText);
                // Merges rows 0 to 34 and columns 0 to 13, a 35-by-14 block, so the cover text
                // occupies roughly a full page.
                CellRangeAddress cover_range = new CellRangeAddress(cover_index, cover_index + 34, 0, 13);
                hssfsheetProject.AddMergedRegion(cover_range);
                // Clears the enclosing border of the merged cover region.
                hssfsheetProject.SetEnclosedBorderOfRegion(cover_range, BorderStyle.None, (short)8);

                //说明
                HSSFCellStyle cellStyleTableHCaption = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontStyleCaption = workbook.CreateFont() as HSSFFont;
                fontStyleCaption.FontName = "黑体";
                fontStyleCaption.FontHeightInPoints = 20;
                HSSFCellStyle hssfcellStyle23 = cellStyleTableHCaption;
                HSSFCellStyle hssfcellStyle24 = hssfcellStyle23;
                hssfcellStyle24.BorderBottom = hssfcellStyle24.BorderLeft = BorderStyle.None;
                hssfcellStyle23.BorderRight = hssfcellStyle23.BorderTop = BorderStyle.None;
                cellStyleTableHCaption.WrapText = true;
                cellStyleTableHCaption.Alignment = HorizontalAlignment.Center;
                cellStyleTableHCaption.VerticalAlignment = VerticalAlignment.Center;
                cellStyleTableHCaption.SetFont(fontStyleCaption);

                // explain_index tracks the next free row on the explanation sheet and is advanced
                // past each merged block.
                int explain_index = 0;
                HSSFSheet hssfsheetExplain = workbook.CreateSheet("说明") as HSSFSheet;
                hssfsheetExplain.CreateRow(explain_index).CreateCell(0).CellStyle = cellStyleTableHCaption;
                hssfsheetExplain.GetRow(explain_index).GetCell(0).SetCellValue("排水设施违规违法行为及问题处置工作说明");
                // The title occupies rows 0 to 5 across 14 columns, so the index moves to row 6
                // afterwards.
                CellRangeAddress explain_range = new CellRangeAddress(explain_index, explain_index + 5, 0, 13);
                hssfsheetExplain.AddMergedRegion(explain_range);
                hssfsheetExplain.SetEnclosedBorderOfRegion(explain_range, BorderStyle.None, (short)8);
                explain_index += 6;

                // 14-point style, aligned left and top, used for the attachment list at the bottom
                // of the explanation sheet.
                HSSFCellStyle cellStyleTableHCaption1 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontStyleCaption1 = workbook.CreateFont() as HSSFFont;
                fontStyleCaption1.FontName = "黑体";
                fontStyleCaption1.FontHeightInPoints = 14;
                HSSFCellStyle hssfcellStyle27 = cellStyleTableHCaption1;
                HSSFCellStyle hssfcellStyle28 = hssfcellStyle27;
                hssfcellStyle28.BorderBottom = hssfcellStyle28.BorderLeft = BorderStyle.None;
                hssfcellStyle27.BorderRight = hssfcellStyle27.BorderTop = BorderStyle.None;
                cellStyleTableHCaption1.WrapText = true;
                cellStyleTableHCaption1.Alignment = HorizontalAlignment.Left;
                cellStyleTableHCaption1.VerticalAlignment = VerticalAlignment.Top;
                cellStyleTableHCaption1.SetFont(fontStyleCaption1);

                // 14-point style, aligned left and top, used for the long explanatory paragraph.
                HSSFCellStyle cellStyleTableHCaption2 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontStyleCaption2 = workbook.CreateFont() as HSSFFont;
                fontStyleCaption2.FontName = "宋体";
                fontStyleCaption2.FontHeightInPoints = 14;
                HSSFCellStyle hssfcellStyle29 = cellStyleTableHCaption2;
                HSSFCellStyle hssfcellStyle30 = hssfcellStyle29;
                hssfcellStyle30.BorderBottom = hssfcellStyle30.BorderLeft = BorderStyle.None;
                hssfcellStyle29.BorderRight = hssfcellStyle29.BorderTop = BorderStyle.None;
                cellStyleTableHCaption2.WrapText = true;
                cellStyleTableHCaption2.Alignment = HorizontalAlignment.Left;
                cellStyleTableHCaption2.VerticalAlignment = VerticalAlignment.Top;
                cellStyleTableHCaption2.SetFont(fontStyleCaption2);

                // Empty patrolMan and eventInfo are passed here, so the narrative uses figures for
                // the whole date range regardless of those filters.
                List<FacilityIllegalStatistic> facilityIllegalList = GetFacilityIllegalList("", dateFrom, dateTo, "", "", out statusCode, out errMsg);

                string describe = "    一、设施巡查基本情况：\n\n";
                // Only the entry whose 位置 is "合计" feeds the text. If the list has entries but none
                // of them is 合计, only the first heading is written. An entry with a null 位置 makes
                // Equals throw, which reaches the outer catch.
                for (int i = 0; i < facilityIllegalList.Count; i++) {
                    if (facilityIllegalList[i].位置.Equals("合计")) {
                        // The first paragraph uses the totals 小计, 已完成 and 处理中. The six category
                        // sentences use 违法1 to 违法6 with their matching 已完成n and 处理中n; 违法7 is not
                        // mentioned in the prose.
                        describe += "    本月我公司在对负责维护的道路排水设施管理中发现共存在排水设施违规违法行为" + facilityIllegalList[i].小计 + "起，其中" + facilityIllegalList[i].已完成 + "起排水设施违规违法行为已经处置完毕，消除影响；" + facilityIllegalList[i].处理中 + "起排水设施违规违法行为正在处置，积极跟进。\n\n";
                        describe += "    二、巡查及处置总体情况：\n\n";
                        describe += "    （一）雨污错（混）接行为" + facilityIllegalList[i].违法1 + "起，处置完成" + facilityIllegalList[i].已完成1 + "起，正在处置" + facilityIllegalList[i].处理中1 + "起；\n";
                        describe += "    （二）向雨水系统排放污水（乱排污)行为" + facilityIllegalList[i].违法2 + "起，处置完成" + facilityIllegalList[i].已完成2 + "起，正在处置" + facilityIllegalList[i].处理中2 + "起；\n";
                        describe += "    （三）擅自挖掘占压、覆盖、损坏设施行为" + facilityIllegalList[i].违法3 + "起，处置完成" + facilityIllegalList[i].已完成3 + "起，正在处置" + facilityIllegalList[i].处理中3 + "起；\n";
                        describe += "    （四）排放剧毒物质、易燃易爆、有害气体行为" + facilityIllegalList[i].违法4 + "起，处置完成" + facilityIllegalList[i].已完成4 + "起，正在处置" + facilityIllegalList[i].处理中4 + "起；\n";
                        describe += "    （五）排放易堵塞物行为" + facilityIllegalList[i].违法5 + "起，处置完成" + facilityIllegalList[i].已完成5 + "起，正在处置" + facilityIllegalList[i].处理中5 + "起；\n";
                        describe += "    （六）未按（经）许可排水行为" + facilityIllegalList[i].违法6 + "起，处置完成" + facilityIllegalList[i].已完成6 + "起，正在处置" + facilityIllegalList[i].处理中6 + "起；";
                    }
                }
                // With no data at all, the same wording is written with every count set to 0, so
                // the sheet never shows only a heading.
                if (facilityIllegalList.Count == 0) {
                    describe += "    本月我公司在对负责维护的道路排水设施管理中发现共存在排水设施违规违法行为0起，其中0起排水设施违规违法行为已经处置完毕，消除影响；0起排水设施违规违法行为正在处置，积极跟进。\n\n";
                    describe += "    二、巡查及处置总体情况：\n\n";
                    describe += "    （一）雨污错（混）接行为0起，处置完成0起，正在处置0起；\n";
                    describe += "    （二）向雨水系统排放污水（乱排污)行为0起，处置完成0起，正在处置0起；\n";
                    describe += "    （三）擅自挖掘占压、覆盖、损坏设施行为0起，处置完成0起，正在处置0起；\n";
                    describe += "    （四）排放剧毒物质、易燃易爆、有害气体行为0起，处置完成0起，正在处置0起；\n";
                    describe += "    （五）排放易堵塞物行为0起，处置完成0起，正在处置0起；\n";
                    describe += "    （六）未按（经）许可排水行为0起，处置完成0起，正在处置0起；";
                }

                // The paragraph starts at row 6 and is merged over rows 6 to 31, 26 rows, across
                // 14 columns.
                hssfsheetExplain.CreateRow(explain_index).CreateCell(0).CellStyle = cellStyleTableHCaption2;
                hssfsheetExplain.GetRow(explain_index).GetCell(0).SetCellValue(describe);
                CellRangeAddress explain_range1 = new CellRangeAddress(explain_index, explain_index + 25, 0, 13);
                hssfsheetExplain.AddMergedRegion(explain_range1);
                hssfsheetExplain.SetEnclosedBorderOfRegion(explain_range1, BorderStyle.None, (short)8);

                // 6 + 26 puts the attachment block at row 32, merged over rows 32 to 37.
                explain_index += 26;
                hssfsheetExplain.CreateRow(explain_index).CreateCell(0).CellStyle = cellStyleTableHCaption1;
                // The two listed attachments match the titles written on the statistics sheet and
                // on the detail sheet.
                hssfsheetExplain.GetRow(explain_index).GetCell(0).SetCellValue("     附件：排水设施违规违法行为处置统计表\n\n     附件：排水设施违规违法行为处置记录表");
                CellRangeAddress explain_range2 = new CellRangeAddress(explain_index, explain_index + 5, 0, 13);
                hssfsheetExplain.AddMergedRegion(explain_range2);
                hssfsheetExplain.SetEnclosedBorderOfRegion(explain_range2, BorderStyle.None, (short)8);

                //统计表
                int table_index = 0;
                // Statistics sheet: a title, a two-row header, then one row per statistics entry.
                HSSFSheet hssfsheetTable = workbook.CreateSheet("统计表") as HSSFSheet;
                // Widths are in 1/256 of a character. 1480 is about 5.8 characters for 序号, 3784
                // about 14.8 for 位置, and 2760 about 10.8 for each count column.
                for (int i = 0; i < 12; i++) {
                    if (i == 0) {
                        hssfsheetTable.SetColumnWidth(i, 1480);
                    } else if (i == 1) {
                        hssfsheetTable.SetColumnWidth(i, 3784);
                    } else {
                        hssfsheetTable.SetColumnWidth(i, 2760);
                    }
                }

                // The title is merged over rows 0 to 3 and columns 0 to 11, so the index moves to
                // row 4.
                hssfsheetTable.CreateRow(table_index).CreateCell(0).CellStyle = cellStyleTableHCaption;
                hssfsheetTable.GetRow(table_index).GetCell(0).SetCellValue("排水设施违规违法行为处置统计表");
                CellRangeAddress cellRangeAddress1 = new CellRangeAddress(table_index, table_index + 3, 0, 11);
                hssfsheetTable.AddMergedRegion(cellRangeAddress1);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress1, BorderStyle.None, (short)8);
                table_index += 4;
                hssfsheetTable.CreateRow(table_index);
                // Row heights are in twentieths of a point, so 440 is 22 points. The same unit
                // applies to 480, 720, 960, 400 and 2300 below.
                hssfsheetTable.GetRow(table_index).Height = 440;
                hssfsheetTable.GetRow(table_index).CreateCell(0).CellStyle = cellStyleTableHead;
                // The runs of spaces push 填报时间 toward the right side of the merged line.
                hssfsheetTable.GetRow(table_index).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                CellRangeAddress cellRangeAddress1_0 = new CellRangeAddress(table_index, table_index, 0, 11);
                hssfsheetTable.AddMergedRegion(cellRangeAddress1_0);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress1_0, BorderStyle.None, (short)8);
                table_index++;
                hssfsheetTable.CreateRow(table_index);
                hssfsheetTable.GetRow(table_index).Height = 480;
                // Every column is created with the bordered body style first, so cells that stay
                // empty inside merged ranges still draw their borders.
                for (int i = 0; i < 12; i++) {
                    hssfsheetTable.GetRow(table_index).CreateCell(i).CellStyle = cellStyleText;
                }
                hssfsheetTable.GetRow(table_index).CreateCell(0).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(0).SetCellValue("序号");
                // 序号, 位置 and 违规违法问题小计 span both header rows vertically. 违规违法行为 spans columns 3 to
                // 9, and 处置情况 spans columns 10 to 11.
                CellRangeAddress cellRangeAddress2 = new CellRangeAddress(table_index, table_index + 1, 0, 0);
                hssfsheetTable.AddMergedRegion(cellRangeAddress2);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress2, BorderStyle.Thin, (short)8);
                hssfsheetTable.GetRow(table_index).CreateCell(1).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(1).SetCellValue("位置");
                CellRangeAddress cellRangeAddress3 = new CellRangeAddress(table_index, table_index + 1, 1, 1);
                hssfsheetTable.AddMergedRegion(cellRangeAddress3);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress3, BorderStyle.Thin, (short)8);
                hssfsheetTable.GetRow(table_index).CreateCell(2).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(2).SetCellValue("违规违法问题小计");
                CellRangeAddress cellRangeAddress4 = new CellRangeAddress(table_index, table_index + 1, 2, 2);
                hssfsheetTable.AddMergedRegion(cellRangeAddress4);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress4, BorderStyle.Thin, (short)8);
                hssfsheetTable.GetRow(table_index).CreateCell(3).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(3).SetCellValue("违规违法行为");
                CellRangeAddress cellRangeAddress5 = new CellRangeAddress(table_index, table_index, 3, 9);
                hssfsheetTable.AddMergedRegion(cellRangeAddress5);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress5, BorderStyle.Thin, (short)8);
                hssfsheetTable.GetRow(table_index).CreateCell(10).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(10).SetCellValue("处置情况");
                CellRangeAddress cellRangeAddress6 = new CellRangeAddress(table_index, table_index, 10, 11);
                hssfsheetTable.AddMergedRegion(cellRangeAddress6);
                hssfsheetTable.SetEnclosedBorderOfRegion(cellRangeAddress6, BorderStyle.Thin, (short)8);
                table_index++;
                // Second header row: sub-labels for columns 3 to 11. Columns 0 to 2 are already
                // covered by the vertical merges above.
                hssfsheetTable.CreateRow(table_index);
                hssfsheetTable.GetRow(table_index).Height = 480;
                for (int i = 0; i < 12; i++) {
                    hssfsheetTable.GetRow(table_index).CreateCell(i).CellStyle = cellStyleText;
                }
                hssfsheetTable.GetRow(table_index).CreateCell(3).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(3).SetCellValue("雨污错（混）接");
                hssfsheetTable.GetRow(table_index).CreateCell(4).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(4).SetCellValue("向雨水系统排放污水（乱排污）");
                hssfsheetTable.GetRow(table_index).CreateCell(5).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(5).SetCellValue("擅自挖掘占压、覆盖、损坏设施");
                hssfsheetTable.GetRow(table_index).CreateCell(6).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(6).SetCellValue("排放剧毒物质、易燃易爆、有害气体");
                hssfsheetTable.GetRow(table_index).CreateCell(7).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(7).SetCellValue("排放易堵塞物");
                hssfsheetTable.GetRow(table_index).CreateCell(8).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(8).SetCellValue("未按（经）许可排水");
                hssfsheetTable.GetRow(table_index).CreateCell(9).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(9).SetCellValue("其他");
                hssfsheetTable.GetRow(table_index).CreateCell(10).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(10).SetCellValue("整改中");
                hssfsheetTable.GetRow(table_index).CreateCell(11).CellStyle = cellStyleText;
                hssfsheetTable.GetRow(table_index).GetCell(11).SetCellValue("已完成");
                table_index++;

                // Unlike the explanation query, this one passes patrolMan and eventInfo. The table
                // rows can therefore differ from the totals quoted in the narrative.
                List<FacilityIllegalStatistic> facilityIllegalStatisticList = GetFacilityIllegalList("", dateFrom, dateTo, patrolMan, eventInfo, out statusCode, out errMsg);
                //合计行
                if (facilityIllegalStatisticList.Count == 0) {
                    hssfsheetTable.CreateRow(table_index);
                    for (int i = 0; i < 12; i++) {
                        hssfsheetTable.GetRow(table_index).Height = 720;
                        hssfsheetTable.GetRow(table_index).CreateCell(i).CellStyle = cellStyleText;
                    }
                    hssfsheetTable.GetRow(table_index).GetCell(0).SetCellValue("1");
                    hssfsheetTable.GetRow(table_index).GetCell(1).SetCellValue("合计");
                    hssfsheetTable.GetRow(table_index).GetCell(2).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(3).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(4).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(5).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(6).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(7).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(8).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(9).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(10).SetCellValue("0");
                    hssfsheetTable.GetRow(table_index).GetCell(11).SetCellValue("0");
                    table_index++;
                }
                // Each entry becomes one 720-twip row. Columns 3 to 9 take 违法1 to 违法7, column 10
                // (整改中) takes 处理中, and column 11 takes 已完成. A 合计 entry in the list is printed as
                // an ordinary row in its place.
                for (int i = 0; i < facilityIllegalStatisticList.Count; i++) {
                    hssfsheetTable.CreateRow(table_index);
                    for (int j = 0; j < 12; j++) {
                        hssfsheetTable.GetRow(table_index).Height = 720;
                        hssfsheetTable.GetRow(table_index).CreateCell(j).CellStyle = cellStyleText;
                    }
                    hssfsheetTable.GetRow(table_index).GetCell(0).SetCellValue(i + 1);
                    hssfsheetTable.GetRow(table_index).GetCell(1).SetCellValue(facilityIllegalStatisticList[i].位置);
                    hssfsheetTable.GetRow(table_index).GetCell(2).SetCellValue(facilityIllegalStatisticList[i].小计);
                    hssfsheetTable.GetRow(table_index).GetCell(3).SetCellValue(facilityIllegalStatisticList[i].违法1);
                    hssfsheetTable.GetRow(table_index).GetCell(4).SetCellValue(facilityIllegalStatisticList[i].违法2);
                    hssfsheetTable.GetRow(table_index).GetCell(5).SetCellValue(facilityIllegalStatisticList[i].违法3);
                    hssfsheetTable.GetRow(table_index).GetCell(6).SetCellValue(facilityIllegalStatisticList[i].违法4);
                    hssfsheetTable.GetRow(table_index).GetCell(7).SetCellValue(facilityIllegalStatisticList[i].违法5);
                    hssfsheetTable.GetRow(table_index).GetCell(8).SetCellValue(facilityIllegalStatisticList[i].违法6);
                    hssfsheetTable.GetRow(table_index).GetCell(9).SetCellValue(facilityIllegalStatisticList[i].违法7);
                    hssfsheetTable.GetRow(table_index).GetCell(10).SetCellValue(facilityIllegalStatisticList[i].处理中);
                    hssfsheetTable.GetRow(table_index).GetCell(11).SetCellValue(facilityIllegalStatisticList[i].已完成);
                    table_index++;
                }

                // The "设施违法问题" argument narrows the detail query. It uses the same filters as the
                // statistics table.
                List<ConstructAndIllegalDetailList> constructAndIllegalDetailList = GetConstructAndIllegalDetailListWithNoPaging(dateFrom, dateTo, patrolMan, eventInfo, "设施违法问题", out statusCode, out errMsg);

                int detail_index = 0;
                HSSFSheet hssfsheetD = workbook.CreateSheet("详表") as HSSFSheet;
                // Column 2 is widest at 5064, about 19.8 characters, for 责任单位及联系电话. Column 7,
                // 巡查时间, gets 2760 and the rest 2504.
                for (int i = 0; i < 12; i++) {
                    if (i == 0) {
                        hssfsheetD.SetColumnWidth(i, 1736);
                    } else if (i == 2) {
                        hssfsheetD.SetColumnWidth(i, 5064);
                    } else if (i == 7) {
                        hssfsheetD.SetColumnWidth(i, 2760);
                    } else {
                        hssfsheetD.SetColumnWidth(i, 2504);
                    }
                }

                // One drawing patriarch per sheet holds all pictures, so it is created once before
                // the loop. GetSheet("详表") returns the sheet just created.
                HSSFPatriarch patriarch = ((HSSFSheet)workbook.GetSheet("详表")).CreateDrawingPatriarch() as HSSFPatriarch;


                // Records are laid out in pairs. An even i opens a block with title, fill line and
                // header; each record then adds three rows; an odd i or the last record closes the
                // block with a footer. For example, i=0 uses title rows 0-1, fill 2, header 3 and
                // record rows 4-6, then i=1 uses rows 7-9 with the footer at 10. An empty list
                // leaves the sheet blank.
                for (int i = 0; i < constructAndIllegalDetailList.Count; i++) {
                    if (i % 2 == 0) {
                        hssfsheetD.CreateRow(detail_index);
                        hssfsheetD.GetRow(detail_index).Height = 400;
                        hssfsheetD.GetRow(detail_index).CreateCell(0).CellStyle = cellStyleTableHCaption;
                        hssfsheetD.GetRow(detail_index).GetCell(0).SetCellValue("排水设施违规违法行为处置记录表");
                        // The record-table title spans two rows across columns 0 to 11, so
                        // detail_index advances by 2.
                        hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index + 1, 0, 11));
                        hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index + 1, 0, 11), BorderStyle.None, (short)8);
                        detail_index += 2;
                        hssfsheetD.CreateRow(detail_index);
                        hssfsheetD.GetRow(detail_index).Height = 440;
                        hssfsheetD.GetRow(detail_index).CreateCell(0).CellStyle = cellStyleTableHead;
                        hssfsheetD.GetRow(detail_index).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 0, 11));
                        hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index, 0, 11), BorderStyle.None, (short)8);
                        detail_index++;

                        // Column header row for the block, 960 twips tall so that wrapped labels
                        // fit.
                        hssfsheetD.CreateRow(detail_index);
                        hssfsheetD.GetRow(detail_index).Height = 960;
                        for (int j = 0; j < 12; j++) {
                            hssfsheetD.GetRow(detail_index).CreateCell(j).CellStyle = cellStyleText;
                        }
                        hssfsheetD.GetRow(detail_index).GetCell(0).SetCellValue("序号");
                        hssfsheetD.GetRow(detail_index).GetCell(1).SetCellValue("影响设施编号");
                        hssfsheetD.GetRow(detail_index).GetCell(2).SetCellValue("责任单位及联系电话");
                        hssfsheetD.GetRow(detail_index).GetCell(3).SetCellValue("存在问题");
                        hssfsheetD.GetRow(detail_index).GetCell(4).SetCellValue("处置措施");
                        hssfsheetD.GetRow(detail_index).GetCell(5).SetCellValue("整改通知书");
                        hssfsheetD.GetRow(detail_index).GetCell(6).SetCellValue("巡查人员");
                        hssfsheetD.GetRow(detail_index).GetCell(7).SetCellValue("巡查时间");
                        hssfsheetD.GetRow(detail_index).GetCell(8).SetCellValue("核实人员");
                        hssfsheetD.GetRow(detail_index).GetCell(9).SetCellValue("核实时间");
                        hssfsheetD.GetRow(detail_index).GetCell(10).SetCellValue("核实意见");
                        hssfsheetD.GetRow(detail_index).GetCell(11).SetCellValue("备注");
                        detail_index++;
                    }

                    // First of the record's three rows: serial number and the text fields in the
                    // same column order as the header.
                    hssfsheetD.CreateRow(detail_index);
                    hssfsheetD.GetRow(detail_index).Height = 720;
                    for (int j = 0; j < 12; j++) {
                        hssfsheetD.GetRow(detail_index).CreateCell(j).CellStyle = cellStyleText;
                    }
                    hssfsheetD.GetRow(detail_index).GetCell(0).SetCellValue(i + 1);
                    // 序号 is merged down over this row, the label row and the photo row, so the
                    // serial covers the whole record.
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index + 2, 0, 0));
                    hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index + 2, 0, 0), BorderStyle.Thin, (short)8);
                    hssfsheetD.GetRow(detail_index).GetCell(1).SetCellValue(constructAndIllegalDetailList[i].影响设施编号);
                    hssfsheetD.GetRow(detail_index).GetCell(2).SetCellValue(constructAndIllegalDetailList[i].责任单位及联系电话);
                    hssfsheetD.GetRow(detail_index).GetCell(3).SetCellValue(constructAndIllegalDetailList[i].存在问题);
                    hssfsheetD.GetRow(detail_index).GetCell(4).SetCellValue(constructAndIllegalDetailList[i].处置措施);
                    hssfsheetD.GetRow(detail_index).GetCell(5).SetCellValue(constructAndIllegalDetailList[i].整改通知书);
                    hssfsheetD.GetRow(detail_index).GetCell(6).SetCellValue(constructAndIllegalDetailList[i].巡查人员);
                    hssfsheetD.GetRow(detail_index).GetCell(7).SetCellValue(constructAndIllegalDetailList[i].巡查时间);
                    hssfsheetD.GetRow(detail_index).GetCell(8).SetCellValue(constructAndIllegalDetailList[i].核实人员);
                    hssfsheetD.GetRow(detail_index).GetCell(9).SetCellValue(constructAndIllegalDetailList[i].核实时间);
                    hssfsheetD.GetRow(detail_index).GetCell(10).SetCellValue(constructAndIllegalDetailList[i].核实意见);
                    hssfsheetD.GetRow(detail_index).GetCell(11).SetCellValue(constructAndIllegalDetailList[i].备注);
                    detail_index++;

                    // Label row: 具体位置 over columns 1-2, 处置前 over 3-5, 处置中 over 6-8 and 处置后 over
                    // 9-11. These spans match the photo merges below.
                    hssfsheetD.CreateRow(detail_index);
                    hssfsheetD.GetRow(detail_index).Height = 480;
                    for (int j = 0; j < 12; j++) {
                        hssfsheetD.GetRow(detail_index).CreateCell(j).CellStyle = cellStyleText;
                    }
                    hssfsheetD.GetRow(detail_index).GetCell(1).SetCellValue("具体位置");
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 1, 2));
                    hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index, 1, 2), BorderStyle.Thin, (short)8);
                    hssfsheetD.GetRow(detail_index).GetCell(3).SetCellValue("处置前");
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 3, 5));
                    hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index, 3, 5), BorderStyle.Thin, (short)8);
                    hssfsheetD.GetRow(detail_index).GetCell(6).SetCellValue("处置中");
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 6, 8));
                    hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index, 6, 8), BorderStyle.Thin, (short)8);
                    hssfsheetD.GetRow(detail_index).GetCell(9).SetCellValue("处置后");
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 9, 11));
                    hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index, 9, 11), BorderStyle.Thin, (short)8);
                    detail_index++;

                    // Photo row, 2300 twips (115 points) tall. Columns 1 to 2 are merged and left
                    // blank.
                    hssfsheetD.CreateRow(detail_index);
                    hssfsheetD.GetRow(detail_index).Height = 2300;
                    for (int j = 0; j < 12; j++) {
                        hssfsheetD.GetRow(detail_index).CreateCell(j).CellStyle = cellStyleText;
                    }
                    hssfsheetD.GetRow(detail_index).GetCell(1).SetCellValue("");
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 1, 2));
                    // Only the first name of a comma-separated photo list is used, appended to
                    // picturePath and embedded as JPEG. The anchor offsets run from 10/1024 of
                    // column 3's width and 10/256 of the row height to 1010/1024 and 240/256
                    // within column 5, covering the 3-5 merge. If the read or insert throws, that
                    // image is left out and the export continues.
                    if (!string.IsNullOrWhiteSpace(constructAndIllegalDetailList[i].处置前照片)) {
                        try {
                            byte[] pictureData = File.ReadAllBytes(string.Format("{0}{1}", picturePath, constructAndIllegalDetailList[i].处置前照片.Split(',')[0]));
                            int pictureId = workbook.AddPicture(pictureData, PictureType.JPEG);
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 3, detail_index, 5, detail_index);
                            HSSFPicture icture = patriarch.CreatePicture(anchor, pictureId) as HSSFPicture;
                        } catch (Exception) {
                        }
                    }
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 3, 5));
                    // Same steps for the 处置中 photo, anchored over columns 6 to 8.
                    if (!string.IsNullOrWhiteSpace(constructAndIllegalDetailList[i].处置中照片)) {
                        try {
                            byte[] pictureData = File.ReadAllBytes(string.Format("{0}{1}", picturePath, constructAndIllegalDetailList[i].处置中照片.Split(',')[0]));
                            int pictureId = workbook.AddPicture(pictureData, PictureType.JPEG);
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 6, detail_index, 8, detail_index);
                            HSSFPicture icture = patriarch.CreatePicture(anchor, pictureId) as HSSFPicture;
                        } catch (Exception) {
                        }
                    }
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 6, 8));
                    // Same steps for the 处置后 photo, anchored over columns 9 to 11.
                    if (!string.IsNullOrWhiteSpace(constructAndIllegalDetailList[i].处置后照片)) {
                        try {
                            byte[] pictureData = File.ReadAllBytes(string.Format("{0}{1}", picturePath, constructAndIllegalDetailList[i].处置后照片.Split(',')[0]));
                            int pictureId = workbook.AddPicture(pictureData, PictureType.JPEG);
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 9, detail_index, 11, detail_index);
                            HSSFPicture icture = patriarch.CreatePicture(anchor, pictureId) as HSSFPicture;
                        } catch (Exception) {
                        }
                    }
                    hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 9, 11));
                    detail_index++;

                    // Closes a block after every second record, or after a lone final record. With
                    // three records, the footers fall after i=1 and i=2.
                    if (i % 2 == 1 || i + 1 == constructAndIllegalDetailList.Count) {
                        hssfsheetD.CreateRow(detail_index);
                        hssfsheetD.GetRow(detail_index).Height = 440;
                        hssfsheetD.GetRow(detail_index).CreateCell(0).CellStyle = cellStyleTableHead;
                        hssfsheetD.GetRow(detail_index).GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        hssfsheetD.AddMergedRegion(new CellRangeAddress(detail_index, detail_index, 0, 11));
                        hssfsheetD.SetEnclosedBorderOfRegion(new CellRangeAddress(detail_index, detail_index, 0, 11), BorderStyle.None, (short)8);
                        // SetPageSymbol receives the footer row index, the last row of the current
                        // two-record block.
                        SetPageSymbol(hssfsheetD, detail_index);
                        detail_index++;
                    }
                }

                //设置打印格式
                SetPrintStyle(hssfsheetProject);
                // Print settings are applied only after all content exists, once for each of the
                // four sheets.
                SetPrintStyle(hssfsheetExplain);
                SetPrintStyle(hssfsheetTable);
                SetPrintStyle(hssfsheetD);

                #region 写入电子表格 并保存
                // 将表格流写入文件流
                FileStream fstm = new FileStream(sPath, FileMode.Create);
                workbook.Write(fstm);
                fstm.Close();
                filePaths.Add(gestPath);

                #endregion
            } catch (Exception ex) {
                // This code replaces whatever status the data calls last set. errMsg carries the
                // exception message.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return filePaths;
        }

    }
}
