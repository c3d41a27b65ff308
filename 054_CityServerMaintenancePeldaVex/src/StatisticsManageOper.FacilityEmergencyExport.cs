//using CityServer.LogManager.Operation;
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.Model;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Dynamic;
using System.IO;
using System.Web;

namespace CityServer.Maintenance.PeldaVex
{
	// 排水管理统计分析管理操作类
	public partial class StatisticsManageOper
	{
        // 导出排水设施应急处置报表（含文档）
        public List<string> ExportFacilityEmergencyDealUrl(string dateFrom, string dateTo, string facilityType, string eventState, string eventInfo, string station, out string statusCode, out string errMsg)
        {
            // statusCode starts as "0000" and errMsg starts empty. Both are also out arguments of
            // every statistics and list query below, so on a normal run their final values are
            // whatever the last query, GetFacilityEmergencyDealList, writes into them. Only the
            // outer catch sets "13002" itself.
            statusCode = "0000";
            errMsg = "";
            List<string> resultList = new List<string>();
            string directPath = "";
            // A fresh GUID names a per-export subfolder. Repeated or concurrent exports each write
            // their own copy of the same fixed file name, so none overwrites another.
            string guid = Guid.NewGuid().ToString();
            // 生成文件存储相对路径
            string fileDirectPath = string.Format("\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\{0}", guid);
            // 生成文件存储绝对路径
            directPath = string.Concat(Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName, fileDirectPath);
            // CreateDirectory also creates any missing parent folders on the path. The whole
            // BufFile\OutFiles\DownLoadFiles\ExportExcel chain can therefore appear in one call on
            // a first export.
            if (!Directory.Exists(directPath))
                Directory.CreateDirectory(directPath);
            // 生成文件名
            string fileName = directPath + "\\排水设施应急处置报表.xls";
            // fileName is the absolute disk path the workbook is written to. fileUrl is the same
            // location relative to the folder two levels above the application base directory, and
            // only fileUrl is returned to the caller.
            string fileUrl = fileDirectPath + "\\排水设施应急处置报表.xls";
            // 上传的图片相对路径
            string relFleDirectoryPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";
            // Everything from building the workbook to writing the file sits inside this one try.
            // A date string that does not parse, a null value dereferenced below, or an I/O error
            // ends the export with an empty result list and status "13002". The export folder has
            // already been created by then. relFleDirectoryPath, built just above, is the folder
            // that each record's stored photo names are appended to.
            try
            {
                // 创建工作簿
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                // The document and summary properties (company, author, last author and creation
                // time) go into the .xls file's metadata. They take effect once they are assigned
                // to the workbook a few lines below.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                // 公司信息
                dsi.Company = "PeldaviaCyber";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                // 作者信息
                si.Author = "PeldaviaCyber";
                // 最后保存者信息
                si.LastAuthor = "PeldaviaCyber";
                // 创建日期
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
                // cellStyle (bold 宋体 12pt, centred both ways, wrapping) is the base that
                // cellStyle1 and cellStyle2 are cloned from. Any property set on it before those
                // clones is carried into them.
                HSSFCellStyle cellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font = hssfworkbook.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font.FontName = "宋体"; //字体
                font.FontHeightInPoints = 12;　　//字体大小
                cellStyle.Alignment = HorizontalAlignment.Center; //居中
                cellStyle.VerticalAlignment = VerticalAlignment.Center; // 垂直居中
                cellStyle.WrapText = true; // 自动换行
                cellStyle.SetFont(font);
                // cellStyleTop and cellStyleMiddle are references to the same object as cellStyle,
                // not copies. The thin borders set on the next two lines therefore land on
                // cellStyle itself, and every style later cloned from it also gets thin borders.
                HSSFCellStyle cellStyleTop = cellStyle; //顶部样式
                HSSFCellStyle cellStyleMiddle = cellStyle;  // 中间部分样式
                cellStyleTop.BorderTop = cellStyleTop.BorderBottom = cellStyleTop.BorderLeft = cellStyleTop.BorderRight = BorderStyle.Thin;
                cellStyleMiddle.BorderTop = cellStyleMiddle.BorderBottom = cellStyleMiddle.BorderLeft = cellStyleMiddle.BorderRight = BorderStyle.Thin;
                // cellStyle1 copies the bordered base and only switches to left alignment. It
                // styles the one-cell 填报单位/填表人 lines, whose text uses long runs of spaces to push
                // the second label towards the right.
                HSSFCellStyle cellStyle1 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle1.CloneStyleFrom(cellStyle);
                cellStyle1.Alignment = HorizontalAlignment.Left;
                // cellStyle2 adds a 25% grey LeastDots fill to the bordered base. Both fill
                // colours are set to the same grey index.
                HSSFCellStyle cellStyle2 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle2.CloneStyleFrom(cellStyle);
                cellStyle2.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                cellStyle2.FillPattern = FillPattern.LeastDots;
                cellStyle2.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                HSSFCellStyle cellStyle3 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle3.CloneStyleFrom(cellStyle2);
                // cellStyle4 is a reference to cellStyle3, so this chained assignment clears all
                // four borders of cellStyle3. cellStyle3 ends up as the grey-filled style without
                // any border.
                HSSFCellStyle cellStyle4 = cellStyle3;
                cellStyle3.BorderTop = cellStyle4.BorderBottom = cellStyle4.BorderLeft = cellStyle4.BorderRight = BorderStyle.None;
                // cellStyle5 is a new blank style rather than a clone, so it has none of the bold
                // font or fill set above. It is the style of every label and value cell in the 统计表
                // and 详表 sheets.
                HSSFCellStyle cellStyle5 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font1 = hssfworkbook.CreateFont() as HSSFFont;
                font1.FontName = "仿宋"; //字体
                font1.FontHeightInPoints = 10;　　//字体大小
                // cellStyle6 is the same object as cellStyle5, so the chained assignment gives
                // cellStyle5 thin borders on all four sides.
                HSSFCellStyle cellStyle6 = cellStyle5;
                cellStyle5.BorderTop = cellStyle6.BorderBottom = cellStyle6.BorderLeft = cellStyle6.BorderRight = BorderStyle.Thin;
                cellStyle5.WrapText = true; // 自动换行
                cellStyle5.Alignment = HorizontalAlignment.Center; //居中
                cellStyle5.VerticalAlignment = VerticalAlignment.Center; // 垂直居中
                cellStyle5.SetFont(font1);
                // cellStyle6_1 clones cellStyle5 after its font, wrapping and alignment are set.
                // It then loses all four borders through its alias cellStyle6_2 on the line below.
                HSSFCellStyle cellStyle6_1 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle6_1.CloneStyleFrom(cellStyle5);
                HSSFCellStyle cellStyle6_2 = cellStyle6_1;
                cellStyle6_1.BorderTop = cellStyle6_2.BorderBottom = cellStyle6_2.BorderLeft = cellStyle6_2.BorderRight = BorderStyle.None;
                // cellStyle7 (黑体 24pt, no borders, centred, wrapping) is the style of the single
                // large cover cell. Its borders are cleared through the alias cellStyle8.
                HSSFCellStyle cellStyle7 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font2 = hssfworkbook.CreateFont() as HSSFFont;
                font2.FontName = "黑体"; //字体
                font2.FontHeightInPoints = 24;　　//字体大小
                HSSFCellStyle cellStyle8 = cellStyle7;
                cellStyle7.BorderTop = cellStyle8.BorderBottom = cellStyle8.BorderLeft = cellStyle8.BorderRight = BorderStyle.None;
                cellStyle7.WrapText = true; // 自动换行
                cellStyle7.Alignment = HorizontalAlignment.Center; //居中
                cellStyle7.VerticalAlignment = VerticalAlignment.Center; // 垂直居中
                cellStyle7.SetFont(font2);

                // 封面
                // 创建sheet
                HSSFSheet coverSheet = hssfworkbook.CreateSheet("封面") as HSSFSheet;
                // 设置打印样式
                SetPrintStyle(coverSheet);

                // 封面填入信息
                // 起始行
                int coverRowStart = 0;
                // 起始时间（年）：2019
                string dateFromV = Convert.ToDateTime(dateFrom).Year.ToString();
                // 起始时间（月）：6
                string dateFromM = Convert.ToDateTime(dateFrom).Month.ToString();
                // 起始时间（天）：1
                string dateFromD = Convert.ToDateTime(dateFrom).Day.ToString();
                // 结束时间（年）：2019
                string dateToV = Convert.ToDateTime(dateTo).Year.ToString();
                // 结束时间（月）：6
                string dateToM = Convert.ToDateTime(dateTo).Month.ToString();
                // 结束时间（天）：5
                string dateToD = Convert.ToDateTime(dateTo).Day.ToString();
                // 当前时间（年）：2019
                string dateNowV = Convert.ToDateTime(DateTime.Now).Year.ToString();
                // 当前时间（月）：6
                string dateNowM = Convert.ToDateTime(DateTime.Now).Month.ToString();
                // 当前时间（天）：30
                string dateNowD = Convert.ToDateTime(DateTime.Now).Day.ToString();
                // The whole cover is one cell, A1, whose text is split into lines by "\n". The
                // style's WrapText is what makes those newlines show as separate lines inside the
                // merged block.
                coverSheet.CreateRow(coverRowStart).CreateCell(0).CellStyle = cellStyle7;
                // Each block of the cover text is followed by three newlines, which spreads the
                // five lines vertically down the merged area.
                string coverContent = "示例水务养护单位\n\n\n";
                coverContent += "排 水 设 施 应 急 处 置 报 表\n\n\n";
                // Year, month and day come from int.ToString(), so they are not zero-padded.
                // Example: dateFrom "2019-06-01" and dateTo "2019-06-05" give
                // "2019年6月1日-2019年6月5日". Convert.ToDateTime throws on a string that does not
                // parse, which ends the export through the outer catch.
                coverContent += dateFromV + "年" + dateFromM + "月" + dateFromD + "日-" + dateToV + "年" + dateToM + "月" + dateToD + "日\n\n\n";
                coverContent += "编制人：              审核人：\n\n\n";
                coverContent += "编制日期：" + dateNowV + "年" + dateNowM + "月" + dateNowD + "日";

                // This fetches the row and cell created at coverRowStart above; the text is
                // written after the cell already carries cellStyle7.
                coverSheet.GetRow(coverRowStart).GetCell(0).SetCellValue(coverContent);
                // 合并一整行（35行，每行高17.75磅，约0.62厘米，35行相当于总高21.7厘米）
                CellRangeAddress coverRegion = new CellRangeAddress(coverRowStart, coverRowStart + 34, 0, 13);
                coverSheet.AddMergedRegion(coverRegion);
                // The merged range spans rows 0–34 and columns A–N (0–13), so the text is centred
                // over a 35-row by 14-column area. BorderStyle.None leaves that block with no
                // outline.
                coverSheet.SetEnclosedBorderOfRegion(coverRegion, BorderStyle.None, 8);

                // 说明
                HSSFCellStyle cellStyleDesc = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                // cellStyleDesc (黑体 20pt, centred, wrapping, no borders) titles the 说明 sheet. It
                // is also reused as the title style of the 统计表 sheet and of every page block on
                // the 详表 sheet.
                HSSFFont fontDesc = hssfworkbook.CreateFont() as HSSFFont;
                fontDesc.FontName = "黑体"; //字体
                fontDesc.FontHeightInPoints = 20;　　//字体大小
                // cellStyleDescTop is the same object as cellStyleDesc, so the chained assignment
                // clears all of cellStyleDesc's borders.
                HSSFCellStyle cellStyleDescTop = cellStyleDesc;
                cellStyleDesc.BorderTop = cellStyleDescTop.BorderBottom = cellStyleDescTop.BorderLeft = cellStyleDescTop.BorderRight = BorderStyle.None;
                cellStyleDesc.WrapText = true; // 自动换行
                cellStyleDesc.Alignment = HorizontalAlignment.Center; //居中
                cellStyleDesc.VerticalAlignment = VerticalAlignment.Center; // 垂直居中
                cellStyleDesc.SetFont(fontDesc);

                // 起始行
                int descRowStart = 0;
                // 创建sheet
                HSSFSheet descSheet = hssfworkbook.CreateSheet("说明") as HSSFSheet;
                // 设置打印样式
                SetPrintStyle(descSheet);

                // 说明填入信息
                // 设施维护基本情况
                descSheet.CreateRow(descRowStart).CreateCell(0).CellStyle = cellStyleDesc;
                // The 说明 sheet has three stacked merged blocks: the title on rows 0–5, the summary
                // paragraph on rows 6–31 and the attachment list on rows 32–37. Each later start
                // row is the previous start plus that block's height, so the blocks never overlap.
                descSheet.GetRow(descRowStart).GetCell(0).SetCellValue("排水设施日常维护工作说明");
                // 合并一整行（6行，每行高40.75磅，约1.4厘米，6行相当于总高8.39厘米）
                CellRangeAddress descRegion = new CellRangeAddress(descRowStart, descRowStart + 5, 0, 13);
                descSheet.AddMergedRegion(descRegion);
                // 设置边框样式
                descSheet.SetEnclosedBorderOfRegion(descRegion, BorderStyle.None, 8);

                // Skipping 6 rows moves past the title block merged over rows 0–5, so the summary
                // starts at row 6.
                descRowStart += 6;
                // cellStyleDescBottom (黑体 14pt, left and top aligned, no borders) is applied to
                // the attachment list through its alias cellStyleDescBottomTop.
                HSSFCellStyle cellStyleDescBottom = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontDescBottom = hssfworkbook.CreateFont() as HSSFFont;
                fontDescBottom.FontName = "黑体"; //字体
                fontDescBottom.FontHeightInPoints = 14;　　//字体大小
                HSSFCellStyle cellStyleDescBottomTop = cellStyleDescBottom;
                cellStyleDescBottom.BorderTop = cellStyleDescBottomTop.BorderBottom = cellStyleDescBottomTop.BorderLeft = cellStyleDescBottomTop.BorderRight = BorderStyle.None;
                cellStyleDescBottom.WrapText = true; // 自动换行
                cellStyleDescBottom.Alignment = HorizontalAlignment.Left; //左对齐
                cellStyleDescBottom.VerticalAlignment = VerticalAlignment.Top; // 垂直上对齐
                cellStyleDescBottom.SetFont(fontDescBottom);

                // cellStyleDescBottomDetail (宋体 14pt, left and top aligned, wrapping) styles the
                // long summary paragraph. Top alignment keeps the paragraph at the top of its
                // 26-row merged block.
                HSSFCellStyle cellStyleDescBottomDetail = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontDescBottomDetail = hssfworkbook.CreateFont() as HSSFFont;
                fontDescBottomDetail.FontName = "宋体"; //字体
                fontDescBottomDetail.FontHeightInPoints = 14;　　//字体大小
                HSSFCellStyle cellStyleDescBottomDetailTop = cellStyleDescBottomDetail;
                cellStyleDescBottomDetail.BorderTop = cellStyleDescBottomDetailTop.BorderBottom = cellStyleDescBottomDetailTop.BorderLeft = cellStyleDescBottomDetailTop.BorderRight = BorderStyle.None;
                cellStyleDescBottomDetail.WrapText = true; // 自动换行
                cellStyleDescBottomDetail.Alignment = HorizontalAlignment.Left; //左对齐
                cellStyleDescBottomDetail.VerticalAlignment = VerticalAlignment.Top; // 垂直上对齐
                cellStyleDescBottomDetail.SetFont(fontDescBottomDetail);

                // 获取维护基本情况统计数据
                List<FacilityEmergencyTJInfo> descList = GetFacilityEmergencyStatisticalInfo(dateFrom, dateTo, "", "", "", out statusCode, out errMsg);

                // The statistics query just above passes empty strings for facility type, event
                // state and event info, so this paragraph summarises the whole date range. The 统计表
                // sheet below uses the caller's filters instead, and station goes to neither
                // statistics query.
                string descStr = "    一、设施维护基本情况：\n\n";

                // Only an entry whose 位置 equals "合计" contributes text, and all other entries are
                // skipped here. With an empty list, or no such entry, the paragraph keeps only its
                // first heading. With several such entries, the text is appended once for each.
                if (descList.Count > 0)
                {
                    for (int i = 0; i < descList.Count; i++)
                    {
                        // Equals is called on 位置 itself, so an entry with a null 位置 throws here
                        // and ends the export through the outer catch.
                        if (descList[i].位置.Equals("合计"))
                        {
                            // The counts are concatenated as stored. The numbered field groups
                            // pair as 已处理1/处理中1 with 检查井, 已处理2/处理中2 with 雨水篦 and 已处理3/处理中3 with
                            // 管线. The four leading spaces act as paragraph indentation because the
                            // cell style sets no indent.
                            descStr += "    本月我公司共接到各渠道通知应急抢险任务" + descList[i].上报事件 + "处，开展排水设施应急抢险处置工作" + descList[i].开展处置 + "处，完成抢险" + descList[i].已处理 + "处，正在处置" + descList[i].处理中 + "处。\n\n";

                            descStr += "    二、设施维护总体情况：\n\n";

                            descStr += "    （一）共接到检查井抢险" + descList[i].检查井 + "处，完成" + descList[i].已处理1 + "处，正在处置" + descList[i].处理中1 + "处；\n\n";

                            descStr += "    （二）共接到雨水篦抢险" + descList[i].雨水篦 + "处，完成" + descList[i].已处理2 + "处，正在处置" + descList[i].处理中2 + "处；\n\n";

                            descStr += "    （三）共接到管线抢险" + descList[i].管线 + "处，完成" + descList[i].已处理3 + "处，正在处置" + descList[i].处理中3 + "处；\n\n";
                        }
                    }
                }

                // The summary cell is row 6, column A, and the merge below stretches it over rows
                // 6–31 and columns A–N.
                descSheet.CreateRow(descRowStart).CreateCell(0).CellStyle = cellStyleDescBottomDetail;
                descSheet.GetRow(descRowStart).GetCell(0).SetCellValue(descStr);
                // descRowStart + 25 makes the block 26 rows high, which matches the increment of
                // 26 applied right after.
                CellRangeAddress descDetailRegion = new CellRangeAddress(descRowStart, descRowStart + 25, 0, 13);
                descSheet.AddMergedRegion(descDetailRegion);
                descSheet.SetEnclosedBorderOfRegion(descDetailRegion, BorderStyle.None, 8);

                // After this step descRowStart is 32, the first row of the attachment block.
                descRowStart += 26;

                // cellStyleDescBottomTop is the same object as cellStyleDescBottom, so the
                // attachment list uses 黑体 14pt with left and top alignment.
                descSheet.CreateRow(descRowStart).CreateCell(0).CellStyle = cellStyleDescBottomTop;
                descSheet.GetRow(descRowStart).GetCell(0).SetCellValue("     附件：排水设施抢险处置统计表\n\n     附件：排水设施抢险处置记录表");
                // 合并一整行（6行，每行高40.75磅，约1.4厘米，6行相当于总高8.39厘米）
                CellRangeAddress descBottomRegion = new CellRangeAddress(descRowStart, descRowStart + 5, 0, 13);
                descSheet.AddMergedRegion(descBottomRegion);
                // 设置边框样式
                descSheet.SetEnclosedBorderOfRegion(descBottomRegion, BorderStyle.None, 8);

                // 自概括服务至今开展应急抢险工作一览表
                // 获取统计表相关数据
                List<FacilityEmergencyTJInfo> tjList = GetFacilityEmergencyStatisticalInfo(dateFrom, dateTo, facilityType, eventState, eventInfo, out statusCode, out errMsg);

                // 起始行
                int tjRowStart = 0;
                // 创建sheet
                HSSFSheet tjSheet = hssfworkbook.CreateSheet("统计表") as HSSFSheet;
                // 设置打印样式
                SetPrintStyle(tjSheet);

                // 统计表填入信息
                // 设置列宽
                for (int i = 0; i < 12; i++)
                {
                    // Column widths are in 1/256 of a character width. 1736 is about 6.8
                    // characters for the 序号 column, 6344 about 24.8 characters, and 4296 about
                    // 16.8 characters for column 11. The loop sets twelve columns, while the table
                    // itself spans columns A–F.
                    if (i == 0)
                        tjSheet.SetColumnWidth(i, 1736);
                    else if (i == 11)
                        tjSheet.SetColumnWidth(i, 4296);
                    else
                        tjSheet.SetColumnWidth(i, 6344);
                }
                // 排水设施应急抢险统计表
                tjSheet.CreateRow(tjRowStart).CreateCell(0).CellStyle = cellStyleDesc;
                // The title merges rows 0–3 across columns A–F, matching the table's six columns.
                tjSheet.GetRow(tjRowStart).GetCell(0).SetCellValue("排水设施应急抢险统计表");
                // 合并一整行
                CellRangeAddress tjRegion = new CellRangeAddress(tjRowStart, tjRowStart + 3, 0, 5);
                tjSheet.AddMergedRegion(tjRegion);
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(tjRegion, BorderStyle.None, 8);

                // 填报单位行
                tjRowStart += 4;
                tjSheet.CreateRow(tjRowStart);
                // Row.Height is measured in twentieths of a point. 22 * 20 = 440 therefore gives a
                // 22-point row, and every Height assignment in this method uses the same unit.
                tjSheet.GetRow(tjRowStart).Height = 22 * 20;
                tjSheet.GetRow(tjRowStart).CreateCell(0).CellStyle = cellStyle1;
                tjSheet.GetRow(tjRowStart).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                // 合并一整行
                CellRangeAddress tjUnitReportRegion = new CellRangeAddress(tjRowStart, tjRowStart, 0, 5);
                tjSheet.AddMergedRegion(tjUnitReportRegion);
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(tjUnitReportRegion, BorderStyle.None, 8);

                // 表头
                tjRowStart += 1;
                tjSheet.CreateRow(tjRowStart);
                tjSheet.GetRow(tjRowStart).Height = 24 * 20;
                // Creating and styling all six cells first gives every cell of this header row a
                // thin border, including cells later covered by merges. The cells that carry text
                // are then created again and filled.
                for (int i = 0; i < 6; i++)
                {
                    tjSheet.GetRow(tjRowStart).CreateCell(i).CellStyle = cellStyle5;
                }
                tjSheet.GetRow(tjRowStart).CreateCell(0).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(0).SetCellValue("序号");
                // 合并行
                CellRangeAddress tjHeadRegion1 = new CellRangeAddress(tjRowStart, tjRowStart + 1, 0, 0);
                tjSheet.AddMergedRegion(tjHeadRegion1);
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(tjHeadRegion1, BorderStyle.Thin, 8);
                // 序号, 位置 and 备注 each merge down over both header rows. 应急抢险类别及数量 merges across
                // columns C–E on the first header row only, which leaves the second header row
                // free for three sub-headings.
                tjSheet.GetRow(tjRowStart).CreateCell(1).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(1).SetCellValue("位置");
                // 合并行
                CellRangeAddress tjHeadRegion2 = new CellRangeAddress(tjRowStart, tjRowStart + 1, 1, 1);
                tjSheet.AddMergedRegion(tjHeadRegion2);
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(tjHeadRegion2, BorderStyle.Thin, 8);
                tjSheet.GetRow(tjRowStart).CreateCell(2).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(2).SetCellValue("应急抢险类别及数量");
                // 合并列
                CellRangeAddress tjHeadRegion3 = new CellRangeAddress(tjRowStart, tjRowStart, 2, 4);
                tjSheet.AddMergedRegion(tjHeadRegion3);
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(tjHeadRegion3, BorderStyle.Thin, 8);
                // 备注
                tjSheet.GetRow(tjRowStart).CreateCell(5).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(5).SetCellValue("备注");
                CellRangeAddress tjHeadRegion4 = new CellRangeAddress(tjRowStart, tjRowStart + 1, 5, 5);
                tjSheet.AddMergedRegion(tjHeadRegion4);
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(tjHeadRegion4, BorderStyle.Thin, 8);

                // The second header row repeats the six bordered cells so the vertical merges from
                // the row above keep their borders. It then writes the three unit-labelled
                // sub-headings under columns C–E.
                tjRowStart += 1;
                tjSheet.CreateRow(tjRowStart);
                tjSheet.GetRow(tjRowStart).Height = (short)(24 * 20);
                for (int i = 0; i < 6; i++)
                {
                    tjSheet.GetRow(tjRowStart).CreateCell(i).CellStyle = cellStyle5;
                }
                // 检查井
                tjSheet.GetRow(tjRowStart).CreateCell(2).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(2).SetCellValue("检查井（座）");
                // 雨水篦
                tjSheet.GetRow(tjRowStart).CreateCell(3).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(3).SetCellValue("雨水篦（座）");
                // 管道
                tjSheet.GetRow(tjRowStart).CreateCell(4).CellStyle = cellStyle5;
                tjSheet.GetRow(tjRowStart).GetCell(4).SetCellValue("管道（m）");

                tjRowStart += 1;
                // 表内容
                for (int i = 0; i < tjList.Count; i++)
                {
                    tjSheet.CreateRow(tjRowStart);
                    for (int j = 0; j < 6; j++)
                    {
                        // Each data row is 36 points high, and 序号 is the 1-based loop position
                        // rather than a value from the entry.
                        tjSheet.GetRow(tjRowStart).Height = 36 * 20;
                        tjSheet.GetRow(tjRowStart).CreateCell(j).CellStyle = cellStyle5;
                    }

                    // 序号
                    tjSheet.GetRow(tjRowStart).GetCell(0).SetCellValue(i + 1);
                    // 位置
                    tjSheet.GetRow(tjRowStart).GetCell(1).SetCellValue(tjList[i].位置);
                    // 检查井
                    tjSheet.GetRow(tjRowStart).GetCell(2).SetCellValue(tjList[i].检查井);
                    // 雨水篦
                    tjSheet.GetRow(tjRowStart).GetCell(3).SetCellValue(tjList[i].雨水篦);
                    // 管道
                    tjSheet.GetRow(tjRowStart).GetCell(4).SetCellValue(tjList[i].管线);
                    // 备注
                    tjSheet.GetRow(tjRowStart).GetCell(5).SetCellValue("");

                    tjRowStart += 1;
                }

                // 签章行
                tjSheet.CreateRow(tjRowStart);
                // The signature line follows the last data row directly. With an empty tjList it
                // lands on row 7, right under the headers.
                tjSheet.GetRow(tjRowStart).Height = 22 * 20;
                tjSheet.GetRow(tjRowStart).CreateCell(0).CellStyle = cellStyle1;
                tjSheet.GetRow(tjRowStart).GetCell(0).SetCellValue("填表人：                                                                            审核人：");
                tjSheet.AddMergedRegion(new CellRangeAddress(tjRowStart, tjRowStart, 0, 5));
                // 设置边框样式
                tjSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(tjRowStart, tjRowStart, 0, 5), BorderStyle.None, 8);

                // 详表数据
                int count = 0;
                // This detail query receives all of the caller's filters, including station,
                // unlike the two statistics queries. Its statusCode and errMsg replace the values
                // left by the earlier queries.
                List<FacilityEmergencyDealInfo> dealList = GetFacilityEmergencyDealList(0, 0, dateFrom, dateTo, facilityType, eventState, eventInfo, station, out count, out statusCode, out errMsg);

                // 起始行
                int dealRowStart = 0;
                // 创建sheet
                HSSFSheet dealSheet = hssfworkbook.CreateSheet("详表") as HSSFSheet;
                // This sheet sets its own margins (in inches), A4 paper and landscape orientation,
                // where the other three sheets go through SetPrintStyle.
                dealSheet.SetMargin(MarginType.RightMargin, 0.7D);
                dealSheet.SetMargin(MarginType.TopMargin, 0.75D);
                dealSheet.SetMargin(MarginType.LeftMargin, 0.7D);
                dealSheet.SetMargin(MarginType.BottomMargin, 0.75D);
                dealSheet.SetMargin(MarginType.HeaderMargin, 0.3D);
                dealSheet.SetMargin(MarginType.FooterMargin, 0.3D);
                // A4纸张（默认）
                dealSheet.PrintSetup.PaperSize = (short)(PaperSize.A4);
                // 横向
                dealSheet.PrintSetup.Landscape = true;

                // 详表内容
                for (int i = 0; i < 10; i++)
                {
                    // Column A stays narrow at 1736 for the serial number. Columns B–J take 3528
                    // each, about 13.8 characters.
                    if (i == 0)
                        dealSheet.SetColumnWidth(i, 1736);
                    else
                        dealSheet.SetColumnWidth(i, 3528);
                }
                // GetSheet("详表") returns the same sheet as dealSheet. One drawing patriarch is
                // created for it, and every photo in the loop below is added through that one
                // object.
                HSSFPatriarch draw = (HSSFPatriarch)(((HSSFSheet)(hssfworkbook.GetSheet("详表"))).CreateDrawingPatriarch());

                // Each record takes five rows, and two records share one printed page. With three
                // records, i=0 writes the title at row 0, the unit line at row 1 and its record on
                // rows 2–6. i=1 uses rows 7–11, then the signature at row 12 and a page break. i=2
                // starts a new block at row 13.
                for (int i = 0; i < dealList.Count; i++)
                {
                    // Even indexes open a page block with the 27-point title row and the 填报单位 row
                    // before the record's own rows.
                    if (i % 2 == 0)
                    {
                        // 表头
                        dealSheet.CreateRow(dealRowStart);
                        dealSheet.GetRow(dealRowStart).Height = (short)(27 * 20);
                        dealSheet.GetRow(dealRowStart).CreateCell(0).CellStyle = cellStyleDesc;
                        dealSheet.GetRow(dealRowStart).GetCell(0).SetCellValue("排水设施应急处置记录表");
                        // 合并行
                        dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 0, 9));
                        // 设置边框样式
                        dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 0, 9), BorderStyle.None, 8);

                        dealRowStart += 1;
                        dealSheet.CreateRow(dealRowStart);
                        dealSheet.GetRow(dealRowStart).Height = 22 * 20;
                        dealSheet.GetRow(dealRowStart).CreateCell(0).CellStyle = cellStyle1;
                        dealSheet.GetRow(dealRowStart).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        // 合并行
                        dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 0, 9));
                        // 设置边框样式
                        dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 0, 9), BorderStyle.None, 8);

                        dealRowStart += 1;
                    }
                    // This is the record's first row. All ten cells are created with the bordered
                    // cellStyle5 before any value or merge is applied.
                    dealSheet.CreateRow(dealRowStart);
                    dealSheet.GetRow(dealRowStart).Height = 25 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        dealSheet.GetRow(dealRowStart).CreateCell(j).CellStyle = cellStyle5;
                    }
                    // For an even record, column A of its first three rows shows "序号", merged
                    // three rows high. Its number is written later on the fourth row, merged with
                    // the photo row.
                    if (i % 2 == 0)
                    {
                        dealSheet.GetRow(dealRowStart).GetCell(0).SetCellValue("序号");
                        // 合并行
                        dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart + 2, 0, 0));
                        // 设置边框样式
                        dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart + 2, 0, 0), BorderStyle.Thin, 8);
                    }
                    // An odd record has no header above it, so its 1-based number (the second
                    // record, i = 1, shows 2) is merged down all five of its rows.
                    if (i % 2 == 1)
                    {
                        dealSheet.GetRow(dealRowStart).GetCell(0).SetCellValue(i + 1);
                        // 合并行
                        dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart + 4, 0, 0));
                        // 设置边框样式
                        dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart + 4, 0, 0), BorderStyle.Thin, 8);
                    }
                    // Each of the first three record rows holds label/value pairs at B with C–D, E
                    // with F–G and H with I–J. Each value cell is merged over two columns.
                    dealSheet.GetRow(dealRowStart).GetCell(1).SetCellValue("位置");
                    dealSheet.GetRow(dealRowStart).GetCell(2).SetCellValue(dealList[i].位置);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 2, 3));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 2, 3), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(4).SetCellValue("设施类别");
                    dealSheet.GetRow(dealRowStart).GetCell(5).SetCellValue(dealList[i].设施类别);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 5, 6));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 5, 6), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(7).SetCellValue("问题描述");
                    dealSheet.GetRow(dealRowStart).GetCell(8).SetCellValue(dealList[i].问题描述);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 8, 9));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 8, 9), BorderStyle.Thin, 8);

                    dealRowStart += 1;
                    dealSheet.CreateRow(dealRowStart);
                    dealSheet.GetRow(dealRowStart).Height = 25 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        dealSheet.GetRow(dealRowStart).CreateCell(j).CellStyle = cellStyle5;
                    }
                    dealSheet.GetRow(dealRowStart).GetCell(1).SetCellValue("信息来源");
                    dealSheet.GetRow(dealRowStart).GetCell(2).SetCellValue(dealList[i].信息来源);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 2, 3));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 2, 3), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(4).SetCellValue("设施编号");
                    dealSheet.GetRow(dealRowStart).GetCell(5).SetCellValue(dealList[i].设施编号);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 5, 6));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 5, 6), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(7).SetCellValue("处置用时");
                    dealSheet.GetRow(dealRowStart).GetCell(8).SetCellValue(dealList[i].处置用时);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 8, 9));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 8, 9), BorderStyle.Thin, 8);

                    dealRowStart += 1;
                    dealSheet.CreateRow(dealRowStart);
                    dealSheet.GetRow(dealRowStart).Height = 25 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        dealSheet.GetRow(dealRowStart).CreateCell(j).CellStyle = cellStyle5;
                    }
                    dealSheet.GetRow(dealRowStart).GetCell(1).SetCellValue("完成内容");
                    dealSheet.GetRow(dealRowStart).GetCell(2).SetCellValue(dealList[i].完成内容);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 2, 3));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 2, 3), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(4).SetCellValue("是否计量");
                    dealSheet.GetRow(dealRowStart).GetCell(5).SetCellValue(dealList[i].是否计量);
                    // On the 完成内容 row, 是否计量 occupies column F alone. This moves 备注 to column G,
                    // with its value merged over H–J.
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 5, 5));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 5, 5), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(6).SetCellValue("备注");
                    dealSheet.GetRow(dealRowStart).GetCell(7).SetCellValue(dealList[i].备注);
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 7, 9));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 7, 9), BorderStyle.Thin, 8);

                    dealRowStart += 1;
                    dealSheet.CreateRow(dealRowStart);
                    dealSheet.GetRow(dealRowStart).Height = 25 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        dealSheet.GetRow(dealRowStart).CreateCell(j).CellStyle = cellStyle5;
                    }
                    // This is the fourth row of an even record. Its number is merged with the
                    // photo row below, completing column A under the three-row "序号" cell.
                    if (i % 2 == 0)
                    {
                        dealSheet.GetRow(dealRowStart).GetCell(0).SetCellValue(i + 1);
                        // 合并行
                        dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart + 1, 0, 0));
                        // 设置边框样式
                        dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart + 1, 0, 0), BorderStyle.Thin, 8);
                    }
                    // The label row splits the width into three groups, B–D, E–G and H–J. These
                    // match the column spans of the picture anchors on the next row.
                    dealSheet.GetRow(dealRowStart).GetCell(1).SetCellValue("处置前");
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 1, 3));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 1, 3), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(4).SetCellValue("处置中");
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 4, 6));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 4, 6), BorderStyle.Thin, 8);

                    dealSheet.GetRow(dealRowStart).GetCell(7).SetCellValue("处置后");
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 7, 9));
                    dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 7, 9), BorderStyle.Thin, 8);

                    dealRowStart += 1;
                    dealSheet.CreateRow(dealRowStart);
                    // The photo row is 115 points high (115 * 20 = 2300 twentieths).
                    dealSheet.GetRow(dealRowStart).Height = 115 * 20;
                    for (int j = 0; j < 10; j++)
                    {
                        dealSheet.GetRow(dealRowStart).CreateCell(j).CellStyle = cellStyle5;
                    }
                    // 处置前照片
                    if (!string.IsNullOrWhiteSpace(dealList[i].处置前照片))
                    {
                        // The photo field holds comma-separated file names. Only the first entry
                        // is used, appended directly to the UploadFiles folder path, and every
                        // image is added as JPEG.
                        string[] picVidePath1 = dealList[i].处置前照片.Split(',');
                        try
                        {
                            string picVidePath11 = string.Format("{0}{1}", relFleDirectoryPath, dealList[i].处置前照片.Split(',')[0]);
                            byte[] bytes1 = System.IO.File.ReadAllBytes(picVidePath11);
                            int pictureIdx1 = hssfworkbook.AddPicture(bytes1, PictureType.JPEG);
                            // The arguments are dx1, dy1, dx2, dy2, col1, row1, col2, row2. HSSF
                            // measures dx in 1/1024 of a column and dy in 1/256 of a row. So the
                            // image runs from column B at offset 10 to column D at offset 1010,
                            // within this one row from 10 to 240, nearly filling B–D.
                            HSSFClientAnchor anchor1 = new HSSFClientAnchor(10, 10, 1010, 240, 1, dealRowStart, 3, dealRowStart);
                            HSSFPicture pict1 = (HSSFPicture)draw.CreatePicture(anchor1, pictureIdx1);
                        }
                        catch (Exception)
                        {
                            // If reading the file or adding the picture throws, continue jumps
                            // straight to the next record. The rest of this iteration does not
                            // run: the merges, the later photo groups, the row increment and any
                            // signature row. The next record therefore begins writing at this same
                            // row index.
                            continue;
                        }
                    }
                    // The merge comes after the picture is placed. The anchor is positioned by
                    // columns and rows, not by the merged region, so the order does not change
                    // where the image sits.
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 1, 3));
                    // 处置中照片
                    if (!string.IsNullOrWhiteSpace(dealList[i].处置中照片))
                    {
                        string[] picVidePath2 = dealList[i].处置中照片.Split(',');
                        try
                        {
                            string picVidePath22 = string.Format("{0}{1}", relFleDirectoryPath, dealList[i].处置中照片.Split(',')[0]);
                            byte[] bytes2 = System.IO.File.ReadAllBytes(picVidePath22);
                            int pictureIdx2 = hssfworkbook.AddPicture(bytes2, PictureType.JPEG);
                            HSSFClientAnchor anchor2 = new HSSFClientAnchor(10, 10, 1010, 240, 4, dealRowStart, 6, dealRowStart);
                            HSSFPicture pict2 = (HSSFPicture)draw.CreatePicture(anchor2, pictureIdx2);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 4, 6));
                    // 处置后照片
                    if (!string.IsNullOrWhiteSpace(dealList[i].处置后照片))
                    {
                        string[] picVidePath3 = dealList[i].处置后照片.Split(',');
                        try
                        {
                            string picVidePath33 = string.Format("{0}{1}", relFleDirectoryPath, dealList[i].处置后照片.Split(',')[0]);
                            byte[] bytes3 = System.IO.File.ReadAllBytes(picVidePath33);
                            int pictureIdx3 = hssfworkbook.AddPicture(bytes3, PictureType.JPEG);
                            HSSFClientAnchor anchor3 = new HSSFClientAnchor(10, 10, 1010, 240, 7, dealRowStart, 9, dealRowStart);
                            HSSFPicture pict3 = (HSSFPicture)draw.CreatePicture(anchor3, pictureIdx3);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                    dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 7, 9));

                    // Moving past the photo row brings dealRowStart to the row after the record's
                    // five rows.
                    dealRowStart += 1;

                    // 签章行
                    if (i % 2 == 1 || i + 1 == dealList.Count)
                    {
                        // The signature line follows every odd record and also the last record. An
                        // odd total, such as three records, still closes its final page.
                        dealSheet.CreateRow(dealRowStart);
                        dealSheet.GetRow(dealRowStart).Height = (short)(22 * 20);
                        dealSheet.GetRow(dealRowStart).CreateCell(0).CellStyle = cellStyle1;
                        dealSheet.GetRow(dealRowStart).GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        dealSheet.AddMergedRegion(new CellRangeAddress(dealRowStart, dealRowStart, 0, 9));
                        // 设置边框样式
                        dealSheet.SetEnclosedBorderOfRegion(new CellRangeAddress(dealRowStart, dealRowStart, 0, 9), BorderStyle.None, 8);

                        // 设置分页符
                        dealSheet.FitToPage = false;
                        // A row break after the signature line sends the next record pair to a new
                        // printed page. FitToPage is switched off just before the break is added.
                        dealSheet.SetRowBreak(dealRowStart);

                        dealRowStart += 1;
                    }
                }
                // 生成文件流
                FileStream file = new FileStream(fileName, FileMode.Create);
                hssfworkbook.Write(file);
                file.Close();
                // The relative URL is added only after the write finishes, so when an exception
                // occurs the caller receives an empty list.
                resultList.Add(fileUrl);
            }
            catch (Exception e)
            {
                // Any exception in the try replaces the status left by the queries with "13002"
                // and copies the exception message into errMsg.
                statusCode = "13002";
                errMsg = e.Message;
            }
            // The returned list holds at most one entry, the relative path of the generated .xls
            // file.
            return resultList;
        }
    }
}
