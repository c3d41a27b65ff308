/*
 * Builds a three-sheet Excel (.xls) report of periodic drainage-facility inspections for a date
 * range and saves it in a new GUID-named download folder. The cover sheet is filled from the date
 * range and the current date. The description sheet is filled from
 * GetDrainageFacilityIllustrateInfo. The monthly statistics sheet is filled from
 * GetDrainageFacilityStatisticInfo plus four per-type total rows computed here. Results come back
 * through out parameters: statusCode starts as "0000", each data call overwrites it, and any
 * exception sets it to "13002" with the exception message. The returned list holds the file's
 * download-relative path only when the workbook was written; otherwise it is empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
//using CityServer.LogMain.OperLOG;
using CityServer.DataAccess;
//using CityServer.DatabaseAccess;
//using CityServer.DataTypes.Query;
using CityServer.DataTypes;
//using CityServer.MapBasic;
//using CityServer.DataTypes.Enum;
//using CityServer.WebOffice;

#region Npoi3.6
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
#endregion

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// Npoi3.6版本
    /// </summary>
    public partial class StatisticsManageOper
    {
        #region 导出排水设施定期检查报表
        /// <summary>
        /// 导出排水设施定期检查报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportDrainageFacilityCoverUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, out string statusCode, out string errMsg)
        {
            #region 默认返回值
            // These success defaults are replaced by each later data call, so the caller sees
            // whatever the last call left, unless an exception replaces them with "13002".
            statusCode = "0000";
            errMsg = "";
            #endregion

            #region 变量定义
            // Receives an entry only after the file write succeeds, so an empty list on return
            // means no file was produced.
            List<string> listName = new List<string>();
            //文件路径
            string fileDir = "";
            //文件夹
            string guid = Guid.NewGuid().ToString();
            //Excel文件路径
            string outPathDir = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;
            //完整path
            fileDir = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + outPathDir;
            //如果文件夹路径不存在，则新建文件夹路径
            if (!System.IO.Directory.Exists(fileDir))
            {
                // The folder is created before the try block, so an IO exception here reaches the
                // caller instead of becoming "13002". The folder also stays in place when the
                // export later returns early or fails. A fresh GUID per call keeps exports apart
                // even though the file name is fixed.
                System.IO.Directory.CreateDirectory(fileDir);
            }
            //Excel导出路径
            string filePath = fileDir + "\\排水设施定期检查报表封面.xls";
            //Excel导出文件名
            string filename = outPathDir + "\\排水设施定期检查报表封面.xls";
            #endregion

            #region 导出Excel
            // Everything below runs inside this try, including Convert.ToDateTime on dateFrom and
            // dateTo. An unparsable date, an exception from either data call, or an NPOI or file
            // error is reported as statusCode "13002" rather than thrown.
            try
            {
                #region 创建表格基础数据
                //创建HSSFWorkbook
                HSSFWorkbook workbook = new HSSFWorkbook();
                //创建DocumentSummaryInformation
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                //填充Company
                dsi.Company = "ExampleSoft";
                //创建SummaryInformation
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                //填充Author
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                //写入
                workbook.DocumentSummaryInformation = dsi;
                // Attaching both property sets stores the company and author values as the .xls
                // file's document properties.
                workbook.SummaryInformation = si;
                //创建表头样式
                HSSFCellStyle cellstyle1 = workbook.CreateCellStyle() as HSSFCellStyle;
                //创建字体
                HSSFFont titlefont = workbook.CreateFont() as HSSFFont;
                //设置字体
                titlefont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);//字体粗细
                titlefont.FontName = "宋体";//字体
                titlefont.FontHeightInPoints = 12; //设置字体大小
                //写入样式
                cellstyle1.Alignment = HorizontalAlignment.Center; //水平居中
                cellstyle1.VerticalAlignment = VerticalAlignment.Center;//垂直居中
                cellstyle1.WrapText = true;//自动换行
                // cellstyle1 is the base header style: bold 12-point Song font, centred both ways,
                // wrapping, thin borders on all four sides.
                cellstyle1.SetFont(titlefont);//使用的字体
                //创建四条边
                cellstyle1.BorderTop = cellstyle1.BorderRight = cellstyle1.BorderBottom = cellstyle1.BorderLeft = BorderStyle.Thin;


                //创建表头样式
                HSSFCellStyle cellstyle2 = workbook.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies the alignment, borders, wrap and font of cellstyle1, so
                // cellstyle2 differs only by left alignment. The statistics sheet uses it for the
                // single-line 填报单位 and 填表人 rows.
                cellstyle2.CloneStyleFrom(cellstyle1);
                cellstyle2.Alignment = HorizontalAlignment.Left; //水平居左


                //创建表头样式
                HSSFCellStyle cellstyle3 = workbook.CreateCellStyle() as HSSFCellStyle;
                cellstyle3.CloneStyleFrom(cellstyle1);
                // cellstyle3 keeps everything from cellstyle1 and adds a solid 25% grey fill.
                cellstyle3.FillForegroundColor = HSSFColor.Grey25Percent.Index;//背景色
                cellstyle3.FillPattern = FillPattern.SolidForeground;
                cellstyle3.FillBackgroundColor = HSSFColor.Grey25Percent.Index;


                //创建无边框单元格样式
                HSSFCellStyle hssfcellstyle = workbook.CreateCellStyle() as HSSFCellStyle;
                hssfcellstyle.CloneStyleFrom(cellstyle3);
                // This is a copy of the grey cellstyle3 with all four borders removed.
                hssfcellstyle.BorderTop = hssfcellstyle.BorderRight = hssfcellstyle.BorderBottom = hssfcellstyle.BorderLeft = BorderStyle.None;


                //创建单元格样式
                HSSFCellStyle style = workbook.CreateCellStyle() as HSSFCellStyle;
                //创建字体
                HSSFFont textfont = workbook.CreateFont() as HSSFFont;
                //设置字体
                textfont.FontName = "仿宋";//字体
                textfont.FontHeightInPoints = 10; //设置字体大小
                //创建四条边
                style.BorderTop = style.BorderRight = style.BorderBottom = style.BorderLeft = BorderStyle.Thin;
                style.WrapText = true;//自动换行
                style.Alignment = HorizontalAlignment.Center; //水平居中
                style.VerticalAlignment = VerticalAlignment.Center;//垂直居中
                // style is the bordered data-cell style: 10-point FangSong font, centred,
                // wrapping. The statistics sheet gives it to every column-header and body cell, so
                // the grid lines come from this style.
                style.SetFont(textfont);//使用的字体


                //创建无边框单元格样式
                HSSFCellStyle hssfcellstyle1 = workbook.CreateCellStyle() as HSSFCellStyle;
                hssfcellstyle1.CloneStyleFrom(style);
                // This is a borderless copy of style, with the same font and alignment.
                hssfcellstyle1.BorderTop = hssfcellstyle1.BorderRight = hssfcellstyle1.BorderBottom = hssfcellstyle1.BorderLeft = BorderStyle.None;


                //创建单元格样式(封面单元格样式)
                HSSFCellStyle style1 = workbook.CreateCellStyle() as HSSFCellStyle;
                //创建字体
                HSSFFont textfont1 = workbook.CreateFont() as HSSFFont;
                //设置字体
                textfont1.FontName = "黑体";//字体
                textfont1.FontHeightInPoints = 24; //设置字体大小
                //创建四条边
                style1.BorderTop = style1.BorderRight = style1.BorderBottom = style1.BorderLeft = BorderStyle.None;
                style1.WrapText = true;//自动换行
                style1.Alignment = HorizontalAlignment.Center; //水平居中
                style1.VerticalAlignment = VerticalAlignment.Center;//垂直居中
                // style1 is the borderless 24-point Heiti cover style. WrapText is needed so the
                // "\n" breaks in the cover text show as separate lines.
                style1.SetFont(textfont1);//使用的字体
                #endregion

                //创建表格
                HSSFSheet sheet1 = workbook.CreateSheet("封面") as HSSFSheet;
                int initRow1 = 0;
                //创建第一行
                IRow cellRow1 = sheet1.CreateRow(initRow1);
                // Only cell 0 is created, because it becomes the top-left cell of the merged cover
                // block, and a merged region shows the value and style of that cell.
                cellRow1.CreateCell(0).CellStyle = style1;

                // Each date string is parsed separately for each component. The components are
                // plain int strings, so a month of 5 prints as "5", not "05".
                string createTimeYear = Convert.ToDateTime(dateFrom).Year.ToString();
                string createTimeMonth = Convert.ToDateTime(dateFrom).Month.ToString();
                string createTimeDay = Convert.ToDateTime(dateFrom).Day.ToString();
                string finishTimeYear = Convert.ToDateTime(dateTo).Year.ToString();
                string finishTimeMonth = Convert.ToDateTime(dateTo).Month.ToString();
                string finishTimeDay = Convert.ToDateTime(dateTo).Day.ToString();
                // Converting DateTime.Now returns the same value, so the edit date is the server's
                // current local date.
                string editTimeYear = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string editTimeMonth = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string editTimeDay = Convert.ToDateTime(DateTime.Now).Day.ToString();

                string sTime = "示例单位\n\n\n";
                sTime += "排 水 设 施 定 期 检 查 报 表\n\n\n";
                // This produces one line of the form "Y年M月D日-Y年M月D日". The triple newlines space
                // the cover lines apart vertically inside the merged block.
                sTime = sTime + createTimeYear + "年" + createTimeMonth + "月" + createTimeDay + "日"+"-"+ finishTimeYear + "年" + finishTimeMonth + "月" + finishTimeDay + "日"+"\n\n\n";
                // 编制人 and 审核人 are written as labels followed by blank space; no names are filled
                // in.
                sTime += "编制人：              审核人：\n\n\n";
                sTime = sTime + "编制日期：" + editTimeYear + "年" + editTimeMonth + "月" + editTimeDay + "日";
                cellRow1.GetCell(0).SetCellValue(sTime);
                // The cover text sits in a single merged cell covering rows 0–34 and columns 0–13,
                // that is, 35 rows by 14 columns.
                CellRangeAddress region1 = new CellRangeAddress(initRow1, initRow1 + 34, 0, 13);
                sheet1.AddMergedRegion(region1);
                //设置表格外边框 
                sheet1.SetEnclosedBorderOfRegion(region1, NPOI.SS.UserModel.BorderStyle.None, 8);


                //创建表格样式(说明表头样式)
                HSSFCellStyle style2 = workbook.CreateCellStyle() as HSSFCellStyle;
                //创建字体
                HSSFFont textfont2 = workbook.CreateFont() as HSSFFont;
                //设置字体
                textfont2.FontName = "黑体";//字体
                textfont2.FontHeightInPoints = 20; //设置字体大小
                //创建四条边
                style2.BorderTop = style2.BorderRight = style2.BorderBottom = style2.BorderLeft = BorderStyle.None;
                style2.WrapText = true;//自动换行
                style2.Alignment = HorizontalAlignment.Center; //水平居中
                style2.VerticalAlignment = VerticalAlignment.Center;//垂直居中
                // style2 is the borderless 20-point Heiti title style. It is used for the 说明 title
                // here and for each block title on the statistics sheet.
                style2.SetFont(textfont2);//使用的字体
                // initRowTitle tracks the next free row on the 说明 sheet. The title uses rows 0–5,
                // the body text rows 6–31, and the attachment note rows 32–35.
                int initRowTitle = 0;//定义第1行
                //创建第一行
                HSSFSheet sheet2 = workbook.CreateSheet("说明") as HSSFSheet;
                IRow row2 = sheet2.CreateRow(initRowTitle);
                row2.CreateCell(0).CellStyle = style2;
                
                sheet2.GetRow(initRowTitle).GetCell(0).SetCellValue("排水设施定期检查报表");
                CellRangeAddress region2 = new CellRangeAddress(initRowTitle, initRowTitle +5, 0, 13);
                sheet2.AddMergedRegion(region2);
                //设置表格外边框
                sheet2.SetEnclosedBorderOfRegion(region2, NPOI.SS.UserModel.BorderStyle.None, 8);


                //初始行号
                initRowTitle = initRowTitle+6;
                //创建表格样式(说明表格样式)
                HSSFCellStyle style3 = workbook.CreateCellStyle() as HSSFCellStyle;
                //创建字体
                HSSFFont textfont3 = workbook.CreateFont() as HSSFFont;
                //设置字体
                textfont3.FontName = "宋体";//字体
                textfont3.FontHeightInPoints = 14; //设置字体大小
                //创建四条边
                style3.BorderTop = style3.BorderRight = style3.BorderBottom = style3.BorderLeft = BorderStyle.None;
                style3.WrapText = true;//自动换行
                style3.Alignment = HorizontalAlignment.Left; //水平居左
                style3.VerticalAlignment = VerticalAlignment.Top;//垂直居上
                // style3 aligns text top-left with wrapping, so the long multi-line text reads
                // from the top of its merged block.
                style3.SetFont(textfont3);//使用的字体


                //取值
                List<DrainageFacilityIllustrateInfo> illustrate_list = GetDrainageFacilityIllustrateInfo(dateFrom, dateTo, out statusCode, out errMsg);
                //定义值
                string sText ="    一、定期检查基本情况：\n\n";
                // Only the first element is used; any further elements are ignored. This call's
                // statusCode and errMsg are overwritten by the statistics call below, so an error
                // reported only through errMsg here does not stop the export.
                if (illustrate_list.Count > 0)
                {
                    sText += "    本月我公司完成排水设施定期检查共" + illustrate_list[0].protalNo + "处，其中设施完好" + illustrate_list[0].goodNo + "处，存在设施病害" + illustrate_list[0].badNo + "处，其中纳入计划维护的" + illustrate_list[0].planProtalNo + "处 。\n\n";
                    sText += "    二、定期检查病害情况：\n\n";
                    sText += "    （一）检查井病害" + illustrate_list[0].bad1 + "处，计划维护" + illustrate_list[0].planProtal1 + "处，处置" + illustrate_list[0].deal1 + "处；\n";
                    sText += "    （二）管道病害" + illustrate_list[0].bad2 + "处，计划维护" + illustrate_list[0].planProtal2 + "处，处置" + illustrate_list[0].deal2 + "处；\n";
                    sText += "    （三）闸阀病害" + illustrate_list[0].bad3 + "处，计划维护" + illustrate_list[0].planProtal3 + "处，处置" + illustrate_list[0].deal3 + "处；\n";
                    sText += "    （四）倒虹管病害" + illustrate_list[0].bad4 + "处，计划维护" + illustrate_list[0].planProtal4 + "处，处置" + illustrate_list[0].deal4 + "处；\n\n\n";
                    // The progress percentages are the literal text "XX%"; nothing fills in a
                    // number.
                    sText += "    三、定期检查进度情况：本月共完成全年定期检查任务的XX%，累计完成全年任务XX%。";
                }
                // This branch writes the same three sections with every count set to 0, so the
                // sheet keeps its layout when no summary data comes back.
                if (illustrate_list.Count == 0)
                {
                    sText += "    本月我公司完成排水设施定期检查共0处，其中设施完好0处，存在设施病害0处，其中纳入计划维护的0处 。\n\n";
                    sText += "    二、定期检查病害情况：\n\n";
                    sText += "    （一）检查井病害0处，计划维护0处，处置0处；\n";
                    sText += "    （二）管道病害0处，计划维护0处，处置0处；\n";
                    sText += "    （三）闸阀病害0处，计划维护0处，处置0处；\n";
                    sText += "    （四）倒虹管病害0处，计划维护0处，处置0处；\n\n\n";
                    sText += "    三、定期检查进度情况：本月共完成全年定期检查任务的XX%，累计完成全年任务XX%。";
                }
                //创建第一行
                IRow row3 = sheet2.CreateRow(initRowTitle);
                row3.CreateCell(0).CellStyle = style3;
                sheet2.GetRow(initRowTitle).GetCell(0).SetCellValue(sText);
                // Rows 6–31 (26 rows) across columns 0–13 are merged so the whole multi-line text
                // fits in one cell.
                CellRangeAddress region3 = new CellRangeAddress(initRowTitle, initRowTitle + 25, 0, 13);
                sheet2.AddMergedRegion(region3);
                //设置表格外边框
                sheet2.SetEnclosedBorderOfRegion(region3, NPOI.SS.UserModel.BorderStyle.None, 8);


                //初始行号
                initRowTitle = initRowTitle + 26;
                //创建第一行
                IRow row4 = sheet2.CreateRow(initRowTitle);
                row4.CreateCell(0).CellStyle = style3;
                // This writes two attachment lines in one wrapped cell, merged over rows 32–35.
                sheet2.GetRow(initRowTitle).GetCell(0).SetCellValue("     附件：污水管道定期水位检查记录表\n     附件：排水设施定期检查详表");
                CellRangeAddress region4 = new CellRangeAddress(initRowTitle, initRowTitle + 3, 0, 13);
                sheet2.AddMergedRegion(region4);
                //设置表格外边框
                sheet2.SetEnclosedBorderOfRegion(region4, NPOI.SS.UserModel.BorderStyle.None, 8);

                //初始化行号
                int initRow = 0;
                //创建表格
                HSSFSheet sheet = workbook.CreateSheet("月统计报表") as HSSFSheet;
                //获取月统计
                List<DrainageFacilityStatistic> statistic_list = GetDrainageFacilityStatisticInfo(dateFrom, dateTo, location, department, patrolMan, isDisease, out statusCode, out errMsg);
                // On no statistic rows or any error text, the method returns an empty list without
                // writing a file, although the cover and description sheets already exist in
                // memory. statusCode and errMsg keep the values the statistics call set.
                if (statistic_list.Count == 0 || errMsg!="")
                {
                    return listName;
                }
                // There is one accumulator per device type. For each input row whose 设备类型 equals
                // one of the four names exactly, the loop adds its four counts into the matching
                // accumulator. It also labels that total 合计 with the type name and 编号 1–4. Rows
                // with any other type name are left out of the totals. For example, two 管道 rows
                // with 巡查数 3 and 5 give a 管道 total with 巡查数 8.
                DrainageFacilityStatistic statistic_list_jcj = new DrainageFacilityStatistic();
                DrainageFacilityStatistic statistic_list_gd = new DrainageFacilityStatistic();
                DrainageFacilityStatistic statistic_list_zf = new DrainageFacilityStatistic();
                DrainageFacilityStatistic statistic_list_dhg = new DrainageFacilityStatistic();
                for (int i = 0; i < statistic_list.Count; i++)
                {
                    if (statistic_list[i].设备类型.Equals("检查井"))
                    {
                        statistic_list_jcj.位置 = "合计";
                        statistic_list_jcj.设备类型 = "检查井";
                        statistic_list_jcj.编号 = 1;
                        statistic_list_jcj.巡查数 += statistic_list[i].巡查数;
                        statistic_list_jcj.病害数 += statistic_list[i].病害数;
                        statistic_list_jcj.计划维护数 += statistic_list[i].计划维护数;
                        statistic_list_jcj.抢险处置数 += statistic_list[i].抢险处置数;
                    }
                    if (statistic_list[i].设备类型.Equals("管道"))
                    {
                        statistic_list_gd.位置 = "合计";
                        statistic_list_gd.设备类型 = "管道";
                        statistic_list_gd.编号 = 2;
                        statistic_list_gd.巡查数 += statistic_list[i].巡查数;
                        statistic_list_gd.病害数 += statistic_list[i].病害数;
                        statistic_list_gd.计划维护数 += statistic_list[i].计划维护数;
                        statistic_list_gd.抢险处置数 += statistic_list[i].抢险处置数;
                    }
                    if (statistic_list[i].设备类型.Equals("闸阀"))
                    {
                        statistic_list_zf.位置 = "合计";
                        statistic_list_zf.设备类型 = "闸阀";
                        statistic_list_zf.编号 = 3;
                        statistic_list_zf.巡查数 += statistic_list[i].巡查数;
                        statistic_list_zf.病害数 += statistic_list[i].病害数;
                        statistic_list_zf.计划维护数 += statistic_list[i].计划维护数;
                        statistic_list_zf.抢险处置数 += statistic_list[i].抢险处置数;
                    }
                    if (statistic_list[i].设备类型.Equals("倒虹管"))
                    {
                        statistic_list_dhg.位置 = "合计";
                        statistic_list_dhg.设备类型 = "倒虹管";
                        statistic_list_dhg.编号 = 4;
                        statistic_list_dhg.巡查数 += statistic_list[i].巡查数;
                        statistic_list_dhg.病害数 += statistic_list[i].病害数;
                        statistic_list_dhg.计划维护数 += statistic_list[i].计划维护数;
                        statistic_list_dhg.抢险处置数 += statistic_list[i].抢险处置数;
                    }
                }
                // The totals are appended after the data rows in the order 检查井, 管道, 闸阀, 倒虹管 (编号
                // 1–4), forming one more four-row group for the rendering loop. A type with no
                // matching row is still appended, carrying only what its constructor set.
                statistic_list.Add(statistic_list_jcj);
                statistic_list.Add(statistic_list_gd);
                statistic_list.Add(statistic_list_zf);
                statistic_list.Add(statistic_list_dhg);
                for (int j = 0; j < 8; j++)
                {
                    // NPOI column width is measured in 1/256 of a character, so 4296 makes each of
                    // columns 0–7 about 16.8 characters wide.
                    sheet.SetColumnWidth(j, 4296);
                }
                // num is the 序号 value for column 0. It goes up by one at each row whose 编号 is 1,
                // and it never resets between blocks.
                int num = 0;
                // Rows are written in blocks of eight items. A block opens with a title, a 填报单位
                // row and a column header, and closes with a 填表人 footer. Each item with 编号 1
                // starts a group whose 序号 and 位置 cells are merged down four rows, so the data must
                // come as four device-type rows per location, 编号 1 first. With eight items: title
                // at rows 0–3, 填报单位 at 4, header at 5, data at 6–13, footer at 14, and the next
                // block starts at 15.
                for (int i = 0; i < statistic_list.Count; i++)
                {
                    //创建行
                    IRow row = sheet.CreateRow(initRow);
                    // Row heights are in twips (1/20 point), so 800 is 40 points and 440 is 22
                    // points.
                    row.Height =800;
                    for (int j = 0; j < 8; j++)
                    {
                        // When i is a multiple of 8, this row becomes the block title, so no
                        // bordered cells are made here. That item's data cells come from the
                        // header branch below, which runs only when the item's 编号 is 1.
                        if (i % 8 == 0)
                        {
                            break;
                        }
                        sheet.GetRow(initRow).CreateCell(j).CellStyle = style;
                    }
                    //大类编号
                    if (Convert.ToInt32(statistic_list[i].编号) == 1)
                    {
                        num = num + 1;
                        #region 表头
                        if (i % 8 == 0)
                        {
                            sheet.GetRow(initRow).CreateCell(0).CellStyle = style2;
                            sheet.GetRow(initRow).GetCell(0).SetCellValue("排水设施定期检查统计表");
                            // The title is merged over four rows and all eight columns, then
                            // initRow moves past those four rows.
                            sheet.AddMergedRegion(new CellRangeAddress(initRow, initRow + 3, 0, 7));
                            sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(initRow, initRow + 3, 0, 7), NPOI.SS.UserModel.BorderStyle.None, 8);
                            initRow = initRow + 4;

                            IRow row1 = sheet.CreateRow(initRow);
                            row1.Height = 440;
                            row1.CreateCell(0).CellStyle = cellstyle2;
                            // The two labels share one merged, left-aligned row, separated by
                            // spaces; no values are filled in.
                            sheet.GetRow(initRow).GetCell(0).SetCellValue("填报单位：                                                                             填报时间：");
                            sheet.AddMergedRegion(new CellRangeAddress(initRow, initRow, 0, 7));
                            sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(initRow, initRow, 0, 7), NPOI.SS.UserModel.BorderStyle.None, 8);
                            initRow = initRow + 1;

                            IRow headRow = sheet.CreateRow(initRow);
                            headRow.Height = 800;
                            for (int n = 0; n < 8; n++)
                            {
                                // Header cells get the bordered style so the column titles line up
                                // with the bordered body grid below them.
                                sheet.GetRow(initRow).CreateCell(n).CellStyle = style;
                            }
                            sheet.GetRow(initRow).GetCell(0).SetCellValue("序号");
                            sheet.GetRow(initRow).GetCell(1).SetCellValue("位置");
                            sheet.GetRow(initRow).GetCell(2).SetCellValue("设备类型");
                            sheet.GetRow(initRow).GetCell(3).SetCellValue("检查设施数量");
                            sheet.GetRow(initRow).GetCell(4).SetCellValue("病害设施数量");
                            sheet.GetRow(initRow).GetCell(5).SetCellValue("纳入计划维护数量");
                            sheet.GetRow(initRow).GetCell(6).SetCellValue("抢险处置数量");
                            sheet.GetRow(initRow).GetCell(7).SetCellValue("备注");
                            initRow = initRow + 1;
                        }
                        #endregion

                        #region 表体
                        // A row is created again at initRow, which is now below the header when
                        // one was just written, and it gets eight bordered cells.
                        IRow bodyRow = sheet.CreateRow(initRow);
                        bodyRow.Height = 800;
                        for (int j = 0; j < 8; j++)
                        {
                            sheet.GetRow(initRow).CreateCell(j).CellStyle = style;
                        }
                        //序号
                        sheet.GetRow(initRow).CreateCell(0).SetCellValue(num);
                        sheet.GetRow(initRow).GetCell(0).CellStyle = style;
                        // 序号 and 位置 are merged over this row and the next three. The following
                        // items (编号 2–4) fill only columns 2–7 of those rows. The thin enclosing
                        // border redraws the outline of each merged cell.
                        sheet.AddMergedRegion(new CellRangeAddress(initRow, initRow + 3, 0, 0));
                        sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(initRow, initRow + 3, 0, 0), BorderStyle.Thin, 8);
                        //位置
                        sheet.GetRow(initRow).CreateCell(1).SetCellValue(statistic_list[i].位置);
                        sheet.GetRow(initRow).GetCell(1).CellStyle = style;
                        sheet.AddMergedRegion(new CellRangeAddress(initRow, initRow + 3, 1, 1));
                        sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(initRow, initRow + 3, 1, 1), BorderStyle.Thin, 8);
                        #endregion
                    }

                    #region 表体
                    //设备类型
                    sheet.GetRow(initRow).GetCell(2).SetCellValue(statistic_list[i].设备类型);
                    //检查设施数量
                    sheet.GetRow(initRow).GetCell(3).SetCellValue(Convert.ToInt32(statistic_list[i].巡查数));
                    //病害设施数量
                    sheet.GetRow(initRow).GetCell(4).SetCellValue(Convert.ToInt32(statistic_list[i].病害数));
                    //纳入计划维护数量
                    sheet.GetRow(initRow).GetCell(5).SetCellValue(Convert.ToInt32(statistic_list[i].计划维护数));
                    //抢险处置数量
                    sheet.GetRow(initRow).GetCell(6).SetCellValue(Convert.ToInt32(statistic_list[i].抢险处置数));
                    //备注
                    sheet.GetRow(initRow).GetCell(7).SetCellValue("");
                    // Every item uses exactly one row. Its counts pass through Convert.ToInt32, so
                    // they land in Excel as numbers.
                    initRow = initRow + 1;
                    #endregion

                    #region 表体第5行末尾
                    // A footer follows the eighth item of each block and also the final item. For
                    // example, with 12 items, footers follow item indexes 7 and 11.
                    if ((i + 1) % 8 == 0 || (i + 1) == statistic_list.Count)
                    {
                        IRow row5 = sheet.CreateRow(initRow);
                        row5.Height = 440;
                        row5.CreateCell(0).CellStyle = cellstyle2;
                        sheet.GetRow(initRow).GetCell(0).SetCellValue("填表人：                                                                               审核人：");
                        sheet.AddMergedRegion(new CellRangeAddress(initRow, initRow, 0, 7));
                        sheet.SetEnclosedBorderOfRegion(new CellRangeAddress(initRow, initRow, 0, 7), NPOI.SS.UserModel.BorderStyle.None, 8);
                        initRow = initRow + 1;
                    }
                    #endregion
                }
                //写入文件
                FileStream files = new FileStream(filePath, FileMode.Create);
                // FileMode.Create replaces any existing file with this name. The GUID folder
                // already makes the path unique for each call.
                workbook.Write(files);
                files.Close();
                // The returned path is outPathDir plus the file name: it starts with a backslash
                // and is relative to the folder that fileDir was built from.
                listName.Add(filename);
            }
            catch (Exception ex)
            {
                // Because listName is filled only after a successful write, it stays empty here,
                // and callers see failure as an empty list with code "13002".
                statusCode = "13002";
                errMsg = ex.Message;
            }
            #endregion

            // This return is reached after a completed write or a caught exception. The early
            // return above covers the no-data and error-text case.
            return listName;
        }
        #endregion

    }
}
