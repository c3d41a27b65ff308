/*
 * Builds a construction-site patrol and violation report as a four-sheet .xls workbook with NPOI,
 * saves it in a new GUID folder and returns the file's relative download path. The 封面 sheet holds
 * the title text. The 说明 sheet holds a narrative built from two summary queries: one for the
 * requested period and one for the same period shifted back a month. One detail query feeds two
 * sheets: the 统计表 table with one row per record, and the paged 详表 records, where each record
 * carries up to three photos loaded from the upload folder. The outcome goes back through
 * statusCode and errMsg. The list comes back empty unless the file was written.
 */
using CityServer.DataTypes;
using CityServer.LogManager;
using CityServer.Lawer;
using CityServer.MapServer;
using CityServer.OMS;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peldavia.Common;
//using Peldavia.Monitor.MapGISCitySvr.DataOpenCaseManage;
//using Peldavia.Monitor.MapGISCitySvr.SuperMapCaseDataBase;
//using Peldavia.Monitor.MapGISCitySvr.WMSService;
//using Peldavia.Wfs.Serialize;
//using Peldavia.CreateCityLib.BasicDataManage;
//using Peldavia.Maintenance;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 根据上报日期、巡查情况获取建设工地巡视及问题处置报表的导出excel文件地址
        /// </summary>
        /// <param name="dateFrom">上报日期下限</param>
        /// <param name="dateTo">上报日期上限</param>
        /// <param name="patrolMan">巡查人员</param>
        /// <param name="eventInfo">巡查情况</param>
        /// <returns>返回值包含最终导出的excel文件的下载相对路径</returns>
        public List<string> ExportConstructAndIllegalDetailUrl(string dateFrom, string dateTo, string patrolMan, string eventInfo, out string statusCode, out string errMsg)
        {
            // statusCode starts at "0000" and errMsg starts empty. Each data query below
            // overwrites both through its out parameters, and the outer catch sets "13002" with
            // the exception message. The path is added to lstResult only after the workbook is
            // written, so an empty list means no detail rows were found, a query reported an
            // error, or something threw.
            statusCode = "0000";
            errMsg = "";
            List<string> lstResult = new List<string>();
            string filePath = "";
            // A new GUID for each call gives every export its own folder, so two exports running
            // at the same time never write the same file, even though the file name below is
            // fixed.
            string newGuid = Guid.NewGuid().ToString();
            string buFilePath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + newGuid;
            // The physical folder is the GUID subfolder under the directory reached by two
            // Directory.GetParent calls on the application base directory. buFilePath keeps only
            // the relative suffix, so the same suffix can later form the returned download path.
            filePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + buFilePath;
            //2.判断文件夹路径是否存在，不存在则创建文件夹
            if (!Directory.Exists(filePath))
            {
                // The folder is created before any data is read. It stays in place even when the
                // method later returns without writing a file.
                Directory.CreateDirectory(filePath);
            }
            // saveFilePath is the absolute target for the FileStream. downLoadFilePath points to
            // the same file relative to the same base, and only this relative form is returned to
            // the caller.
            string saveFilePath = filePath + string.Format(@"\建设工地巡视及问题处置月报表.xls");
            string downLoadFilePath = buFilePath + string.Format(@"\建设工地巡视及问题处置月报表.xls");

            // Photo names from the detail records are appended directly to this prefix, including
            // its trailing backslash. Stored names must therefore be paths relative to the
            // UploadFiles folder.
            string excelFilePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";
            try
            {
                // HSSFWorkbook writes the binary .xls format, which matches the .xls extension
                // used in both paths above.
                HSSFWorkbook workbook = new HSSFWorkbook();
                //创建摘要
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                //创建摘要
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa"; //填加xls文件作者信息
                si.LastAuthor = "TalsaRa"; //填加xls文件最后保存者信息
                // The creation time in the file properties is the local time of the export. It
                // does not affect any cell content.
                si.CreateDateTime = DateTime.Now;
                
                // Both property sets must be attached to the workbook before Write is called, or
                // they are not saved with the file.
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;

                #region 样式定义
                // A plain assignment such as `HSSFCellStyle X = Y;` copies the reference, so X and
                // Y name one style object and a change through either name changes both. Only
                // CreateCellStyle or CloneStyleFrom produces a separate style. Keep this in mind
                // when editing any block below: removing or moving an alias line changes the final
                // look of every cell that uses the other name.
                HSSFCellStyle 二级标题 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontTitle = workbook.CreateFont() as HSSFFont;
                // Boldweight is a short property, so the FontBoldWeight.Bold enum value is
                // converted before it is assigned.
                fontTitle.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                fontTitle.FontName = "宋体";
                fontTitle.FontHeightInPoints = 12;
                二级标题.Alignment = HorizontalAlignment.Center;
                二级标题.VerticalAlignment = VerticalAlignment.Center;
                二级标题.WrapText = true;
                二级标题.SetFont(fontTitle);
                // 常规列表样式 is the same object as 二级标题, so the thin borders set next land on 二级标题
                // itself. Every later CloneStyleFrom(二级标题) therefore copies bold 宋体 12pt text,
                // centring, wrapping and thin borders.
                HSSFCellStyle 常规列表样式 = 二级标题;
                常规列表样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                常规列表样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                常规列表样式.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                常规列表样式.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                HSSFCellStyle 水平居中列表样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                // A separate copy of the bordered 二级标题, switched to left alignment. It is used for
                // the 填报单位/填表人 lines, whose merged regions then get their outer border cleared.
                水平居中列表样式.CloneStyleFrom(二级标题);
                水平居中列表样式.Alignment = HorizontalAlignment.Left;
                HSSFCellStyle 灰色样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                灰色样式.CloneStyleFrom(二级标题);
                灰色样式.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                灰色样式.FillPattern = FillPattern.LeastDots;
                灰色样式.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                HSSFCellStyle 无边框灰色样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                无边框灰色样式.CloneStyleFrom(灰色样式);
                无边框灰色样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                无边框灰色样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                无边框灰色样式.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                无边框灰色样式.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                HSSFCellStyle 常规无边框说明样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontContent = workbook.CreateFont() as HSSFFont;
                fontContent.FontName = "仿宋";
                fontContent.FontHeightInPoints = 10;
                // 常规二级标题样式 and 常规无边框说明样式 are one object. After the lines below it is 仿宋 10pt,
                // centred both ways, wrapped, with thin borders on all sides. Every header and
                // body cell of the 统计表 and 详表 tables uses this style.
                HSSFCellStyle 常规二级标题样式 = 常规无边框说明样式;
                常规无边框说明样式.WrapText = true;
                常规无边框说明样式.Alignment = HorizontalAlignment.Center;
                常规无边框说明样式.VerticalAlignment = VerticalAlignment.Center;
                常规无边框说明样式.SetFont(fontContent);
                常规二级标题样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
                常规二级标题样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                常规二级标题样式.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
                常规二级标题样式.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                HSSFCellStyle 内容样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                // 内容样式 is a real copy. 常规无边框样式 and 无边框样式 are aliases of that copy, so removing
                // their borders below does not touch 常规二级标题样式.
                内容样式.CloneStyleFrom(常规无边框说明样式);
                HSSFCellStyle 常规无边框样式 = 内容样式;
                HSSFCellStyle 无边框样式 = 常规无边框样式;
                无边框样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                无边框样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                无边框样式.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                无边框样式.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                // 常规无边框标题样式 and 无边框标题样式 are one object: 黑体 24pt, centred, wrapped, no borders.
                // Only the cover cell uses it.
                HSSFCellStyle 常规无边框标题样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontReportTitle = workbook.CreateFont() as HSSFFont;
                fontReportTitle.FontName = "黑体";
                fontReportTitle.FontHeightInPoints = 24;
                HSSFCellStyle 无边框标题样式 = 常规无边框标题样式;
                无边框标题样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                无边框标题样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                无边框标题样式.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                无边框标题样式.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                常规无边框标题样式.WrapText = true;
                常规无边框标题样式.Alignment = HorizontalAlignment.Center;
                常规无边框标题样式.VerticalAlignment = VerticalAlignment.Center;
                常规无边框标题样式.SetFont(fontReportTitle);
                #endregion

                #region 创建封面表
                //创建封面表
                HSSFSheet sheetCover = workbook.CreateSheet("封面") as HSSFSheet;
                int rowIndex = 0;
                // dateFrom and dateTo are parsed with Convert.ToDateTime under the current
                // culture. Text that cannot be parsed throws FormatException, which the outer
                // catch turns into status 13002. Month and Day are not zero-padded, so month 3
                // prints as "3月", not "03月".
                string tempYear1 = Convert.ToDateTime(dateFrom).Year.ToString();
                string tempMonth1 = Convert.ToDateTime(dateFrom).Month.ToString();
                string tempDay1 = Convert.ToDateTime(dateFrom).Day.ToString();

                string tempYear2 = Convert.ToDateTime(dateTo).Year.ToString();
                string tempMonth2 = Convert.ToDateTime(dateTo).Month.ToString();
                string tempDay2 = Convert.ToDateTime(dateTo).Day.ToString();

                // Convert.ToDateTime on a DateTime returns the same value, so these three strings
                // are simply today's local year, month and day, used as the compile date.
                string tempNowYear = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string tempNowMonth = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string tempNowDay = Convert.ToDateTime(DateTime.Now).Day.ToString();

                //创建报表标题
                IRow reportTitleRow = sheetCover.CreateRow(rowIndex);
                ICell reportTitlecell = reportTitleRow.CreateCell(0);
                reportTitlecell.CellStyle = 常规无边框标题样式;
                // The cover is one long string split by \n. The newlines show as separate lines
                // only because 常规无边框标题样式 has WrapText set. The triple newlines space out, in
                // order: the unit line, the title, the reporting period, the blanks for compiler
                // and reviewer, and the compile date.
                string reportTitle = "示例单位\n\n\n";
                reportTitle += "建 设 工 地 巡 视 及 问 题 处 置 报 表\n\n\n";
                reportTitle += (tempYear1 + "年" + tempMonth1 + "月" + tempDay1 + "日" + "-" + tempYear2 + "年" + tempMonth2 + "月" + tempDay2 + "日" + "\n\n\n");               
                reportTitle += "编制人：              审核人：\n\n\n";
                reportTitle += ("编制日期：" + tempNowYear + "年" + tempNowMonth + "月" + tempNowDay + "日");               
                // GetRow and GetCell return the row and cell created just above, so this is the
                // same as calling reportTitlecell.SetCellValue.
                sheetCover.GetRow(rowIndex).GetCell(0).SetCellValue(reportTitle);
                // The merge spans rows 0–34 and columns 0–13, a block of 35 by 14 cells, so the
                // single text cell fills the cover area. Only the top-left cell holds the value
                // and style.
                CellRangeAddress reportTitleRange = new CellRangeAddress(rowIndex, rowIndex + 34, 0, 13);
                sheetCover.AddMergedRegion(reportTitleRange);
                // SetEnclosedBorderOfRegion sets the outer border of the merged range, here to
                // None. The last argument is a colour index.
                sheetCover.SetEnclosedBorderOfRegion(reportTitleRange, NPOI.SS.UserModel.BorderStyle.None, (short)8);
                #endregion

                #region 创建说明表
                //创建说明表
                HSSFCellStyle 标题样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontCoverTitle = workbook.CreateFont() as HSSFFont;
                fontCoverTitle.FontName = "黑体";
                fontCoverTitle.FontHeightInPoints = 20;
                HSSFCellStyle 常规无边框加粗标题样式 = 标题样式;
                HSSFCellStyle 无边框加粗标题样式 = 常规无边框加粗标题样式;
                无边框加粗标题样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                无边框加粗标题样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                无边框加粗标题样式.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                无边框加粗标题样式.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                常规无边框加粗标题样式.WrapText = true;
                常规无边框加粗标题样式.Alignment = HorizontalAlignment.Center;
                常规无边框加粗标题样式.VerticalAlignment = VerticalAlignment.Center;
                常规无边框加粗标题样式.SetFont(fontCoverTitle);

                // Each sheet counts its rows from 0, so the shared counter is reset before the
                // second sheet is built.
                rowIndex = 0;
                HSSFSheet sheetExplain = workbook.CreateSheet("说明") as HSSFSheet;
                //创建说明表标题
                IRow explainTitleRow = sheetExplain.CreateRow(rowIndex);
                ICell explainTitlecell = explainTitleRow.CreateCell(0);
                explainTitlecell.CellStyle = 标题样式;
                sheetExplain.GetRow(rowIndex).GetCell(0).SetCellValue("建设工地巡视及问题处置工作说明");
                // The title is merged over rows 0–5. rowIndex += 6 moves to row 6, the first row
                // below the merge. The step must equal the merge height, or the next CreateRow
                // would fall inside the merged block.
                CellRangeAddress explainTitleRange = new CellRangeAddress(rowIndex, rowIndex + 5, 0, 13);
                sheetExplain.AddMergedRegion(explainTitleRange);
                sheetExplain.SetEnclosedBorderOfRegion(explainTitleRange, NPOI.SS.UserModel.BorderStyle.None, (short)8);
                rowIndex += 6;

                //创建加粗文件内容样式
                HSSFCellStyle 加粗文件内容样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font_Bold = workbook.CreateFont() as HSSFFont;
                font_Bold.FontName = "黑体";
                font_Bold.FontHeightInPoints = 14;
                HSSFCellStyle 常规加粗文件内容样式 = 加粗文件内容样式;
                HSSFCellStyle 加粗无边框文件内容样式 = 常规加粗文件内容样式;
                加粗无边框文件内容样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                加粗无边框文件内容样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                加粗无边框文件内容样式.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                加粗无边框文件内容样式.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                常规加粗文件内容样式.WrapText = true;
                常规加粗文件内容样式.Alignment = HorizontalAlignment.Left;
                常规加粗文件内容样式.VerticalAlignment = VerticalAlignment.Top;
                常规加粗文件内容样式.SetFont(font_Bold);

                //创建文件内容样式
                HSSFCellStyle 文件内容样式 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font_Content = workbook.CreateFont() as HSSFFont;
                font_Content.FontName = "宋体";
                font_Content.FontHeightInPoints = 14;
                HSSFCellStyle 常规无边框文件内容样式 = 文件内容样式;
                HSSFCellStyle 无边框文件内容样式 = 常规无边框文件内容样式;
                无边框文件内容样式.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                无边框文件内容样式.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                无边框文件内容样式.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                无边框文件内容样式.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                常规无边框文件内容样式.WrapText = true;
                常规无边框文件内容样式.Alignment = HorizontalAlignment.Left;
                常规无边框文件内容样式.VerticalAlignment = VerticalAlignment.Top;
                常规无边框文件内容样式.SetFont(font_Content);

                DateTime tempDateFrom = Convert.ToDateTime(dateFrom);
                DateTime tempDateTo = Convert.ToDateTime(dateTo);
                // This is the summary query for the requested period. Only element [0] is read, so
                // an empty list makes [0] throw ArgumentOutOfRangeException, which the outer catch
                // turns into status 13002. The query's statusCode and errMsg are not checked here,
                // and the next query overwrites them.
                List<ConstructsiteAndIllegalityInfo> tempLstC = GetConstructsiteAndIllegalityList("", dateFrom, dateTo, out statusCode, out errMsg);
                // The period's violation total is the sum of the four 发现问题 counters. Each counter
                // belongs to one site category, in the order 市政建设工地, 房屋建筑工地, 地铁工地, 其他工地, as used
                // in the narrative below.
                int tempIllegalCount = (tempLstC[0].发现问题1 + tempLstC[0].发现问题2 + tempLstC[0].发现问题3 + tempLstC[0].发现问题4);
                // The comparison period is the requested range with both bounds moved back one
                // calendar month. AddMonths clamps to the end of a shorter month, so day 31 moved
                // into a 30-day month becomes day 30. The shifted dates are turned back into
                // strings with DBTool.ToDateString for the second query, whose out values again
                // replace statusCode and errMsg.
                string tempStartDateFrom = DBTool.ToDateString(Convert.ToDateTime(tempDateFrom.AddMonths(-1)));
                string tempStartDateTo = DBTool.ToDateString(Convert.ToDateTime(tempDateTo.AddMonths(-1)));
                List<ConstructsiteAndIllegalityInfo> tempLstC2 = GetConstructsiteAndIllegalityList("", tempStartDateFrom, tempStartDateTo, out statusCode, out errMsg);
                int tempIllegalCount2 = (tempLstC2[0].发现问题1 + tempLstC2[0].发现问题2 + tempLstC2[0].发现问题3 + tempLstC2[0].发现问题4);
                // The difference picks the wording of item (五). For example, 7 now against 4
                // before gives 3, which becomes "增加3处". 2 now against 5 before gives -3, which is
                // negated and becomes "减少3处". Equal totals keep "无变化".
                int tempIllegalCount3 = tempIllegalCount - tempIllegalCount2;
                string tempIllegalCountResult = "无变化";
                if (tempIllegalCount3 > 0)
                {
                    tempIllegalCountResult = "增加" + tempIllegalCount3 + "处";
                }
                if (tempIllegalCount3 < 0)
                {
                    tempIllegalCountResult = "减少" + (-tempIllegalCount3) + "处";
                }
                //创建文件内容行
                IRow fileContentRow = sheetExplain.CreateRow(rowIndex);
                ICell fileContentcell = fileContentRow.CreateCell(0);
                fileContentcell.CellStyle = 常规无边框文件内容样式;
                // The narrative has two parts. Part one gives the total site count and the count
                // for each category. Part two has one line per category, taking sites, violations,
                // notices issued, completed and in-progress cases from the fields numbered 1 to 4.
                // It ends with the month-on-month line built above.
                string fileContent = "    一、设施巡查基本情况：\n\n";
                fileContent += "    本月我公司对管辖范围内共计" + tempLstC[0].总计 + "个建设工地进行巡查监管，其中市政建设工地" + tempLstC[0].市政建设工地 + "处，房屋建筑工地" + tempLstC[0].房屋建筑工地 + "处，地铁工地" + tempLstC[0].地铁工地 + "处，其他工地" + tempLstC[0].其他工地 + "处。\n\n";
                fileContent += "    二、巡查及处置总体情况：\n\n";
                fileContent += ("    （一）市政建设工地" + tempLstC[0].市政建设工地 + "处，存在违规违法排水行为的" + tempLstC[0].发现问题1 + "处，发放整改通知书" + tempLstC[0].整改数1 + "处，处置完成" + tempLstC[0].已处理1 + "处，" + tempLstC[0].处理中1 + "处正在实时跟进；\n");
                fileContent += ("    （二）房屋建筑工地" + tempLstC[0].房屋建筑工地 + "处，存在违规违法排水行为的" + tempLstC[0].发现问题2 + "处，发放整改通知书" + tempLstC[0].整改数2 + "处，处置完成" + tempLstC[0].已处理2 + "处，" + tempLstC[0].处理中2 + "处正在实时跟进；\n");
                fileContent += ("    （三）地铁工地" + tempLstC[0].地铁工地 + "处，存在违规违法排水行为的" + tempLstC[0].发现问题3 + "处，发放整改通知书" + tempLstC[0].整改数3 + "处，处置完成" + tempLstC[0].已处理3 + "处，" + tempLstC[0].处理中3 + "处正在实时跟进；\n");
                fileContent += ("    （四）其他工地" + tempLstC[0].其他工地 + "处，存在违规违法排水行为的" + tempLstC[0].发现问题4 + "处，发放整改通知书" + tempLstC[0].整改数4 + "处，处置完成" + tempLstC[0].已处理4 + "处，" + tempLstC[0].处理中4 + "处正在实时跟进；\n");
                fileContent += ("    （五）本月与上月相比，建设工地违规违法排水行为数" + tempIllegalCountResult);
                sheetExplain.GetRow(rowIndex).GetCell(0).SetCellValue(fileContent);
                // The narrative block covers rows 6–31, which is 26 rows. rowIndex += 26 therefore
                // moves to row 32 for the attachment line.
                CellRangeAddress fileContentRange = new CellRangeAddress(rowIndex, rowIndex + 25, 0, 13);
                sheetExplain.AddMergedRegion(fileContentRange);
                sheetExplain.SetEnclosedBorderOfRegion(fileContentRange, NPOI.SS.UserModel.BorderStyle.None, (short)8);
                rowIndex += 26;

                //创建附件行
                IRow fileBodyRow = sheetExplain.CreateRow(rowIndex);
                ICell fileBodycell = fileBodyRow.CreateCell(0);
                fileBodycell.CellStyle = 常规加粗文件内容样式;
                // The attachment text names the two sheets that follow. Its merge covers rows
                // 32–37, and nothing is placed after it.
                sheetExplain.GetRow(rowIndex).GetCell(0).SetCellValue("     附件：建设工地巡视及问题处置统计表\n\n     附件：建设工地巡视及问题处置记录表");
                CellRangeAddress fileBodyRange = new CellRangeAddress(rowIndex, rowIndex + 5, 0, 13);
                sheetExplain.AddMergedRegion(fileBodyRange);
                sheetExplain.SetEnclosedBorderOfRegion(fileBodyRange, NPOI.SS.UserModel.BorderStyle.None, (short)8);
                #endregion

                #region 统计表
                //创建统计表
                int rowIndex1 = 0;
                
                //创建html标题
                HSSFSheet sheetHtml = workbook.CreateSheet(@"统计表") as HSSFSheet;
                // NPOI column widths are in 1/256 of a character width. 1480 gives about 5.8
                // characters for 序号, 2248 about 8.8 for 备注, and 2760 about 10.8 for columns 1–11.
                // Only columns 0–12 are set, matching the 13-column table.
                for (int i = 0; i < 13; i++)
                {
                    if (i == 0)
                    {
                        sheetHtml.SetColumnWidth(0, 1480);
                    }
                    else if (i == 12)
                    {
                        sheetHtml.SetColumnWidth(i, 2248);
                    }
                    else
                    {
                        sheetHtml.SetColumnWidth(i, 2760);
                    }
                    
                }
                IRow htmlTitleRow = sheetHtml.CreateRow(rowIndex1);
                ICell htmlTitlecell = htmlTitleRow.CreateCell(0);
                htmlTitlecell.CellStyle = 标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(0).SetCellValue("建设工地巡视及问题统计表");
                // The table title is merged over rows 0–3 and columns 0–12. rowIndex1 then steps
                // by 4 to row 4 for the 填报单位 line.
                CellRangeAddress htmlTitleRange = new CellRangeAddress(rowIndex1, rowIndex1 + 3, 0, 12);
                sheetHtml.AddMergedRegion(htmlTitleRange);
                sheetHtml.SetEnclosedBorderOfRegion(htmlTitleRange, NPOI.SS.UserModel.BorderStyle.None, (short)8);
                rowIndex1 += 4;

                //创建填报单位及填报时间
                IRow submitRow = sheetHtml.CreateRow(rowIndex1);
                // Row heights are in twips, 1/20 of a point, so 22 * 20 is a 22-point row. The
                // same pattern gives the 24pt header rows and the 38pt data rows below.
                submitRow.Height = (short)(22 * 20);
                submitRow.CreateCell(0).CellStyle = 水平居中列表样式;
                // The run of spaces pushes 填报时间 toward the right end of the merged, left-aligned
                // line. Keep the spacing if the column widths change.
                submitRow.GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                CellRangeAddress submitRange = new CellRangeAddress(rowIndex1, rowIndex1, 0, 13);
                sheetHtml.AddMergedRegion(submitRange);
                sheetHtml.SetEnclosedBorderOfRegion(submitRange, NPOI.SS.UserModel.BorderStyle.None, (short)8);
                rowIndex1++;

                //创建html表头
                IRow hrmlHeaderRow = sheetHtml.CreateRow(rowIndex1);
                hrmlHeaderRow.Height = (short)(24 * 20);
                // Every cell in the header row gets the bordered style first. This gives the
                // merged regions below a complete grid, and the cells hidden under a span are
                // styled as well.
                for (int i = 0; i < 13; i++)
                {
                    hrmlHeaderRow.CreateCell(i).CellStyle = 常规二级标题样式;
                }
                hrmlHeaderRow.CreateCell(0).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(0).SetCellValue("序号");
                // The header spans two rows. Columns 0 and 4–12 merge down over both header rows.
                // 工程概况 spans columns 1–3 in the first row, and 工程地点/工程类别/工程名称 sit under it in the
                // second row. On this sheet the header rows are 5 and 6, so data starts at row 7.
                CellRangeAddress hrmlHeaderA1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 0, 0);
                sheetHtml.AddMergedRegion(hrmlHeaderA1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderA1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(1).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(1).SetCellValue("工程概况");
                CellRangeAddress hrmlHeaderC1_E1Range = new CellRangeAddress(rowIndex1, rowIndex1, 1, 3);
                sheetHtml.AddMergedRegion(hrmlHeaderC1_E1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderC1_E1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

                hrmlHeaderRow.CreateCell(4).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(4).SetCellValue("存在问题");
                CellRangeAddress hrmlHeaderF1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 4, 4);
                sheetHtml.AddMergedRegion(hrmlHeaderF1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderF1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(5).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(5).SetCellValue("处置措施");
                CellRangeAddress hrmlHeaderG1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 5, 5);
                sheetHtml.AddMergedRegion(hrmlHeaderG1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderG1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(6).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(6).SetCellValue("整改通知书");
                CellRangeAddress hrmlHeaderH1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 6, 6);
                sheetHtml.AddMergedRegion(hrmlHeaderH1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderH1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

                hrmlHeaderRow.CreateCell(7).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(7).SetCellValue("巡查人员");
                CellRangeAddress hrmlHeaderI1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 7, 7);
                sheetHtml.AddMergedRegion(hrmlHeaderI1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderI1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(8).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(8).SetCellValue("巡查时间");
                CellRangeAddress hrmlHeaderJ1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 8, 8);
                sheetHtml.AddMergedRegion(hrmlHeaderJ1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderJ1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

                hrmlHeaderRow.CreateCell(9).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(9).SetCellValue("核实人员");
                CellRangeAddress hrmlHeaderK1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 9, 9);
                sheetHtml.AddMergedRegion(hrmlHeaderK1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderK1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(10).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(10).SetCellValue("核实时间");
                CellRangeAddress hrmlHeaderL1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 10, 10);
                sheetHtml.AddMergedRegion(hrmlHeaderL1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderL1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(11).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(11).SetCellValue("核实意见");
                CellRangeAddress hrmlHeaderM1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 11, 11);
                sheetHtml.AddMergedRegion(hrmlHeaderM1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderM1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderRow.CreateCell(12).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(12).SetCellValue("备注");
                CellRangeAddress hrmlHeaderN1Range = new CellRangeAddress(rowIndex1, rowIndex1 + 1, 12, 12);
                sheetHtml.AddMergedRegion(hrmlHeaderN1Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderN1Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                rowIndex1++;

                // The second header row only fills columns 1–3. Its other cells are still created
                // with the bordered style, because the vertical merges from the row above cover
                // them.
                IRow hrmlHeaderTwoRow = sheetHtml.CreateRow(rowIndex1);
                hrmlHeaderTwoRow.Height = (short)(24 * 20);
                for (int i = 0; i < 13; i++)
                {
                    hrmlHeaderTwoRow.CreateCell(i).CellStyle = 常规二级标题样式;
                }
                hrmlHeaderTwoRow.CreateCell(1).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(1).SetCellValue("工程地点");
                CellRangeAddress hrmlHeaderC2Range = new CellRangeAddress(rowIndex1, rowIndex1, 1, 1);
                sheetHtml.AddMergedRegion(hrmlHeaderC2Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderC2Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderTwoRow.CreateCell(2).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(2).SetCellValue("工程类别");
                CellRangeAddress hrmlHeaderD2Range = new CellRangeAddress(rowIndex1, rowIndex1, 2, 2);
                sheetHtml.AddMergedRegion(hrmlHeaderD2Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderD2Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                hrmlHeaderTwoRow.CreateCell(3).CellStyle = 常规二级标题样式;
                sheetHtml.GetRow(rowIndex1).GetCell(3).SetCellValue("工程名称");
                CellRangeAddress hrmlHeaderE2Range = new CellRangeAddress(rowIndex1, rowIndex1, 3, 3);
                sheetHtml.AddMergedRegion(hrmlHeaderE2Range);
                sheetHtml.SetEnclosedBorderOfRegion(hrmlHeaderE2Range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                rowIndex1++;

                // The detail query gets the caller's date range, patrol person and event text,
                // plus the literal 工地违法行为. Its list feeds both 统计表 and 详表. If the list is empty or
                // errMsg is not empty, the method returns the empty list at once and keeps this
                // call's statusCode and errMsg. The sheets built so far are not saved.
                List<ConstructAndIllegalDetailList> tempConstructAndIllegalDetailList = GetConstructAndIllegalDetailListWithNoPaging(dateFrom, dateTo, patrolMan, eventInfo, "工地违法行为", out statusCode, out errMsg);
                if (tempConstructAndIllegalDetailList.Count == 0 || errMsg != "")
                {
                    return lstResult;
                }
                // Each record gets one 38pt row, numbered from 1. The 核实意见 column is always
                // written blank, and rowIndex1 ends on the row after the last record, where the
                // footer goes.
                for (int i = 0; i < tempConstructAndIllegalDetailList.Count; i++)
                {
                    IRow sheetHmlBodyRow = sheetHtml.CreateRow(rowIndex1);
                    sheetHmlBodyRow.Height = (short)(38 * 20);
                    for (int j = 0; j < 13; j++)
                    {
                        sheetHmlBodyRow.CreateCell(j).CellStyle = 常规二级标题样式;
                    }
                    // The sequence number is passed as an int, so it is stored as a numeric cell,
                    // not as text.
                    sheetHmlBodyRow.GetCell(0).SetCellValue((i + 1));
                    sheetHmlBodyRow.GetCell(1).SetCellValue(tempConstructAndIllegalDetailList[i].工程地点);
                    sheetHmlBodyRow.GetCell(2).SetCellValue(tempConstructAndIllegalDetailList[i].工程类别);
                    sheetHmlBodyRow.GetCell(3).SetCellValue(tempConstructAndIllegalDetailList[i].工程名称);
                    sheetHmlBodyRow.GetCell(4).SetCellValue(tempConstructAndIllegalDetailList[i].存在问题);
                    sheetHmlBodyRow.GetCell(5).SetCellValue(tempConstructAndIllegalDetailList[i].处置措施);
                    sheetHmlBodyRow.GetCell(6).SetCellValue(tempConstructAndIllegalDetailList[i].整改通知书);
                    sheetHmlBodyRow.GetCell(7).SetCellValue(tempConstructAndIllegalDetailList[i].巡查人员);
                    sheetHmlBodyRow.GetCell(8).SetCellValue(tempConstructAndIllegalDetailList[i].巡查时间);
                    sheetHmlBodyRow.GetCell(9).SetCellValue(tempConstructAndIllegalDetailList[i].核实人员);
                    sheetHmlBodyRow.GetCell(10).SetCellValue(tempConstructAndIllegalDetailList[i].核实时间);
                    sheetHmlBodyRow.GetCell(11).SetCellValue("");
                    sheetHmlBodyRow.GetCell(12).SetCellValue(tempConstructAndIllegalDetailList[i].备注);
                    rowIndex1++;
                }
                //创建报表标题底部行
                IRow htmlBottomRow = sheetHtml.CreateRow(rowIndex1);
                htmlBottomRow.Height = (short)(22 * 20);
                htmlBottomRow.CreateCell(0).CellStyle = 水平居中列表样式;
                htmlBottomRow.GetCell(0).SetCellValue("填表人：                                                                         审核人：");
                // The footer merge covers columns 0–12, the full table width, and its outer border
                // is cleared so the signature line has no box around it.
                sheetHtml.AddMergedRegion(new CellRangeAddress(rowIndex1, rowIndex1, 0, 12));
                sheetHtml.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex1, rowIndex1, 0, 12), NPOI.SS.UserModel.BorderStyle.None, (short)8);
                #endregion

                #region 详表
                //创建详表
                int rowIndex2 = 0;
                HSSFSheet sheetDetail = workbook.CreateSheet(@"详表") as HSSFSheet;
                // The widths match 统计表, except that 序号 is 1736, about 6.8 characters, slightly
                // wider than on that sheet.
                for (int i = 0; i < 13; i++)
                {
                    if(i == 0)
                    {
                        sheetDetail.SetColumnWidth(0, 1736);
                    }
                    else if(i == 12)
                    {
                        sheetDetail.SetColumnWidth(i,2248);
                    }
                    else
                    {
                        sheetDetail.SetColumnWidth(i, 2760);
                    }
                }

                // GetSheet("详表") returns the sheet just created. The single patriarch made here
                // holds every picture anchored on this sheet in the loop below.
                HSSFPatriarch patriarch = (HSSFPatriarch)((HSSFSheet)workbook.GetSheet("详表")).CreateDrawingPatriarch();
                // Records are paged in pairs. A new page header is written for every even index,
                // and a footer after every odd index or after the last record. Traced for 3
                // records: header rows 0–3, record 1 in rows 4–6, record 2 in rows 7–9, footer in
                // row 10; then header rows 11–14, record 3 in rows 15–17, footer in row 18.
                for (int i = 0; i < tempConstructAndIllegalDetailList.Count; i++)
                {
                    if (i % 2 == 0)
                    {
                        //创建html标题
                        IRow detailTitleRow = sheetDetail.CreateRow(rowIndex2);
                        // The title row is 735 twips, about 36.75pt. The 填报单位 row below is 450
                        // twips, or 22.5pt.
                        detailTitleRow.Height = (short)735;
                        detailTitleRow.CreateCell(0).CellStyle = 标题样式;
                        sheetDetail.GetRow(rowIndex2).GetCell(0).SetCellValue("建设工地巡视及问题处置记录表");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 0, 12));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 0, 12), NPOI.SS.UserModel.BorderStyle.None, (short)8);
                        rowIndex2 += 1;

                        //创建填报单位及填报时间
                        IRow detailSubmitRow = sheetDetail.CreateRow(rowIndex2);
                        detailSubmitRow.Height = (short)450;
                        detailSubmitRow.CreateCell(0).CellStyle = 水平居中列表样式;
                        sheetDetail.GetRow(rowIndex2).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 0, 12));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 0, 12), NPOI.SS.UserModel.BorderStyle.None, (short)8);
                        rowIndex2++;

                        //创建html表头
                        IRow detailHrmlHeaderRow = sheetDetail.CreateRow(rowIndex2);
                        detailHrmlHeaderRow.Height = (short)(24 * 20);
                        for (int j = 0; j < 13; j++)
                        {
                            detailHrmlHeaderRow.CreateCell(j).CellStyle = 常规二级标题样式;
                        }
                        sheetDetail.GetRow(rowIndex2).GetCell(0).SetCellValue("序号");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 0, 0));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 0, 0), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(1).SetCellValue("工程概况");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 3));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 3), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(4).SetCellValue("存在问题");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 4, 4));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 4, 4), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(5).SetCellValue("处置措施");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 5, 5));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 5, 5), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(6).SetCellValue("整改通知书");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 6, 6));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 6, 6), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

                        detailHrmlHeaderRow.GetCell(7).SetCellValue("巡查人员");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 7, 7));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 7, 7), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(8).SetCellValue("巡查时间");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 8, 8));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 8, 8), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

                        detailHrmlHeaderRow.GetCell(9).SetCellValue("核实人员");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 9, 9));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 9, 9), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(10).SetCellValue("核实时间");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 10, 10));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 10, 10), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(11).SetCellValue("核实意见");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 11, 11));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 11, 11), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderRow.GetCell(12).SetCellValue("备注");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 12, 12));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 1, 12, 12), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        rowIndex2++;

                        IRow detailHrmlHeaderTwoRow = sheetDetail.CreateRow(rowIndex2);
                        detailHrmlHeaderTwoRow.Height = (short)(24 * 20);
                        for (int j = 0; j < 13; j++)
                        {
                            detailHrmlHeaderTwoRow.CreateCell(j).CellStyle = 常规二级标题样式;
                        }
                        detailHrmlHeaderTwoRow.GetCell(1).SetCellValue("工程地点");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 1));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 1), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderTwoRow.GetCell(2).SetCellValue("工程类别");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 2, 2));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 2, 2), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        detailHrmlHeaderTwoRow.GetCell(3).SetCellValue("工程名称");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 3, 3));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 3, 3), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                        rowIndex2++;
                    }
                    //创建模板表
                    IRow sheetDetailBodyRow = sheetDetail.CreateRow(rowIndex2);
                    sheetDetailBodyRow.Height = (short)(36 * 20);
                    for (int j = 0; j < 13; j++)
                    {
                        sheetDetailBodyRow.CreateCell(j).CellStyle = 常规二级标题样式;
                    }
                    sheetDetailBodyRow.GetCell(0).SetCellValue((i + 1));
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 2, 0, 0));
                    sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2 + 2, 0, 0), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

                    sheetDetailBodyRow.GetCell(1).SetCellValue(tempConstructAndIllegalDetailList[i].工程地点);
                    sheetDetailBodyRow.GetCell(2).SetCellValue(tempConstructAndIllegalDetailList[i].工程类别);
                    sheetDetailBodyRow.GetCell(3).SetCellValue(tempConstructAndIllegalDetailList[i].工程名称);

                    sheetDetailBodyRow.GetCell(4).SetCellValue(tempConstructAndIllegalDetailList[i].存在问题);
                    sheetDetailBodyRow.GetCell(5).SetCellValue(tempConstructAndIllegalDetailList[i].处置措施);
                    sheetDetailBodyRow.GetCell(6).SetCellValue(tempConstructAndIllegalDetailList[i].整改通知书);

                    sheetDetailBodyRow.GetCell(7).SetCellValue(tempConstructAndIllegalDetailList[i].巡查人员);
                    sheetDetailBodyRow.GetCell(8).SetCellValue(tempConstructAndIllegalDetailList[i].巡查时间);

                    sheetDetailBodyRow.GetCell(9).SetCellValue(tempConstructAndIllegalDetailList[i].核实人员);
                    sheetDetailBodyRow.GetCell(10).SetCellValue(tempConstructAndIllegalDetailList[i].核实时间);
                    sheetDetailBodyRow.GetCell(11).SetCellValue("");
                    sheetDetailBodyRow.GetCell(12).SetCellValue(tempConstructAndIllegalDetailList[i].备注);
                    rowIndex2++;

                    //创建内容项
                    IRow detailContentRow = sheetDetail.CreateRow(rowIndex2);
                    detailContentRow.Height = (short)(25 * 20);
                    for (int j = 0; j < 13; j++)
                    {
                        detailContentRow.CreateCell(j).CellStyle = 常规二级标题样式;
                    }
                    // The label row splits the width into four groups of three columns: 具体位置 in
                    // 1–3, 处置前 in 4–6, 处置中 in 7–9 and 处置后 in 10–12. The picture row below merges
                    // the same four spans.
                    detailContentRow.GetCell(1).SetCellValue("具体位置");
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 3));
                    sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 3), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                    detailContentRow.GetCell(4).SetCellValue("处置前");
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 4, 6));
                    sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 4, 6), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                    detailContentRow.GetCell(7).SetCellValue("处置中");
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 7, 9));
                    sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 7, 9), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                    detailContentRow.GetCell(10).SetCellValue("处置后");
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 10, 12));
                    sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 10, 12), NPOI.SS.UserModel.BorderStyle.Thin, (short)8);
                    rowIndex2++;

                    //创建图片项
                    IRow detailPicRow = sheetDetail.CreateRow(rowIndex2);
                    // 115 * 20 twips makes the picture row 115pt tall, and the anchors below are
                    // expressed as fractions of this height.
                    detailPicRow.Height = (short)(115 * 20);
                    for (int j = 0; j < 13; j++)
                    {
                        detailPicRow.CreateCell(j).CellStyle = 常规二级标题样式;
                    }
                    detailPicRow.GetCell(1).SetCellValue("");
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 1, 3));
                    // Only the first name in the comma-separated 处置前照片 list is loaded. The file
                    // read is excelFilePath followed by that name. A null, empty or whitespace
                    // value skips the picture and leaves the merged cell blank.
                    if (!string.IsNullOrWhiteSpace(tempConstructAndIllegalDetailList[i].处置前照片))
                    {
                        string[] arrPic = tempConstructAndIllegalDetailList[i].处置前照片.Split(new char[] { ',' });
                        try
                        {
                            // Any failure to read or insert the picture is caught right here. One
                            // missing photo therefore leaves its area empty, and the rest of the
                            // export carries on.
                            byte[] bytes = File.ReadAllBytes($"{excelFilePath}{tempConstructAndIllegalDetailList[i].处置前照片.Split(new char[] { ',' })[0]}");
                            //添加图片
                            int pictureIdx = workbook.AddPicture(bytes, PictureType.JPEG);
                            //创建
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 4, rowIndex2, 6, rowIndex2);
                            HSSFPicture picture = (HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时跳过该图片
                        }
                    }
                    // The merge only sets the cell span. The picture is placed by its anchor's
                    // column and row numbers, so doing the merge after adding the picture does not
                    // move it.
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 4, 6));
                    if (!string.IsNullOrWhiteSpace(tempConstructAndIllegalDetailList[i].处置中照片))
                    {
                        string[] arrPic = tempConstructAndIllegalDetailList[i].处置中照片.Split(new char[] { ',' });
                        try
                        {
                            // Same handling as 处置前: the first listed name is used, and any failure
                            // is swallowed. The anchor covers columns 7–9 with the same margins.
                            byte[] bytes = File.ReadAllBytes($"{excelFilePath}{tempConstructAndIllegalDetailList[i].处置中照片.Split(new char[] { ',' })[0]}");
                            //添加图片
                            int pictureIdx = workbook.AddPicture(bytes, PictureType.JPEG);
                            //创建
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 7, rowIndex2, 9, rowIndex2);
                            HSSFPicture picture = (HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时跳过该图片
                        }
                    }
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 7, 9));
                    if (!string.IsNullOrWhiteSpace(tempConstructAndIllegalDetailList[i].处置后照片))
                    {
                        string[] arrPic = tempConstructAndIllegalDetailList[i].处置后照片.Split(new char[] { ',' });
                        try
                        {
                            // Same handling again for 处置后, anchored over columns 10–12, the last
                            // column of the table.
                            byte[] bytes = File.ReadAllBytes($"{excelFilePath}{tempConstructAndIllegalDetailList[i].处置后照片.Split(new char[] { ',' })[0]}");
                            //添加图片
                            int pictureIdx = workbook.AddPicture(bytes, PictureType.JPEG);
                            //创建
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 10, rowIndex2, 12, rowIndex2);
                            HSSFPicture picture = (HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时跳过该图片
                        }
                    }
                    sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 10, 12));
                    rowIndex2++;
                    // The footer closes each pair, and it also closes a final single record when
                    // the count is odd. Its row index goes to SetPageSymbol, so any page handling
                    // there is tied to the row that ends the pair.
                    if (i % 2 == 1 || i + 1 == tempConstructAndIllegalDetailList.Count)
                    {
                        //创建报表标题底部行
                        IRow detailBottomRow = sheetDetail.CreateRow(rowIndex2);
                        detailBottomRow.Height = (short)465;
                        detailBottomRow.CreateCell(0).CellStyle = 水平居中列表样式;
                        detailBottomRow.GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        sheetDetail.AddMergedRegion(new CellRangeAddress(rowIndex2, rowIndex2, 0, 12));
                        sheetDetail.SetEnclosedBorderOfRegion(new CellRangeAddress(rowIndex2, rowIndex2, 0, 12), NPOI.SS.UserModel.BorderStyle.None, (short)8);
                        SetPageSymbol(sheetDetail, rowIndex2);
                        rowIndex2++;
                    }
                }
                #endregion

                // Print settings are applied to all four sheets only after their content is
                // complete.
                SetPrintStyle(sheetCover);
                SetPrintStyle(sheetExplain);
                SetPrintStyle(sheetHtml);
                SetPrintStyle(sheetDetail);

                #region 保存文档
                // FileMode.Create overwrites any file with the same name. The download path is
                // added only after Write and Close finish, so a failure while saving leaves the
                // list empty.
                FileStream file = new FileStream(saveFilePath, FileMode.Create);
                workbook.Write(file);
                file.Close();
                lstResult.Add(downLoadFilePath);
                #endregion

            }
            catch (Exception ex)
            {
                // Any exception inside the try sets status 13002 and copies the exception message.
                // lstResult is empty at this point, because the path is the last thing added
                // inside the try.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return lstResult;
        }     
    }
}
