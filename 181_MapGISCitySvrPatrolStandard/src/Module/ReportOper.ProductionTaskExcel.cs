/*
 * Builds a daily production-task report as a legacy binary .xls workbook and returns where it was
 * saved. It fetches the records for dateFrom through GetProductionTaskReport and stops early with
 * status "0001" and an empty list when there are none. Otherwise it makes a GUID-named export
 * folder, lays out a three-row merged header over columns 0–38, writes one styled row per record
 * below it, and saves the file. The status goes out through statusCode: "0000" on success, "0001"
 * for no data, and "13002" when building or saving the workbook throws, with the exception message
 * in errMsg. The returned list holds the file's relative path only when saving succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MapGISCitySvr_Patrol_Standard.Entity;
using ICSharpCode.SharpZipLib.Zip;


namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 带公司组织的生产任务日报表
        /// </summary>
        public List<string> GetProductionTaskReportFromUrl(string dateFrom, out string statusCode, out string errMsg)
        {
            // Success values are set first, so every return that does not overwrite them reports
            // "0000" with an empty message.
            statusCode = "0000";
            errMsg = "";
            List<string> listReturn = new List<string>();
            // The records come from the getMe member of GetProductionTaskReport's result; each
            // element becomes exactly one data row in the sheet.
            List<ProductionTask> listPT = GetProductionTaskReport(dateFrom).getMe;
            // An empty result stops here with "0001", before any folder or file is created, so
            // callers get an empty list with no error message.
            if (listPT.Count == 0)
            {
                statusCode = "0001";
                return listReturn;
            }
            string exportFilePathStr = "";
            // The file name is fixed, so the fresh GUID folder keeps concurrent or repeated
            // exports from overwriting each other's files.
            string strGUID = Guid.NewGuid().ToString();
            string outFilePath;
            outFilePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + strGUID;
            // The absolute folder applies Directory.GetParent twice to the application base
            // directory and appends the relative export folder, so the file lands outside the base
            // directory itself.
            exportFilePathStr = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + outFilePath;
            // With a new GUID the folder normally does not exist yet; this runs outside the try
            // block, so a failure to create it is not turned into status "13002".
            if (!Directory.Exists(exportFilePathStr))
            {
                Directory.CreateDirectory(exportFilePathStr);
            }
            // The .xls extension matches the HSSF workbook written below, which produces the older
            // binary Excel format rather than .xlsx.
            string fileName = "生产任务日报表.xls";
            string exportFilePathname = exportFilePathStr + @"\" + fileName;
            // The returned path is only the relative part, starting with a backslash, so a caller
            // must join it to the same root computed above to reach the file.
            string exportFilePathnameReturn = outFilePath + @"\" + fileName;

            string filePath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";
            try
            {
                #region 写生产任务日报数据集并保存
                //应用NPOI控制器创建Excel文件
                NPOI.HSSF.UserModel.HSSFWorkbook wk = new NPOI.HSSF.UserModel.HSSFWorkbook();
                #region 文件描述属性
                //写入DocumentSummaryInformation
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                // These summary properties become document metadata in the saved file; they do not
                // affect cell content.
                dsi.Company = "SampleSoft";
                //写入SummaryInformation
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "SampleSoft"; //填加xls文件作者信息
                si.LastAuthor = "SampleSoft";
                // The creation time is taken from the server's local clock when the report is
                // built.
                si.CreateDateTime = DateTime.Now;
                // Attaching both property sets to the workbook is what makes wk.Write include them
                // in the output.
                wk.DocumentSummaryInformation = dsi;
                wk.SummaryInformation = si;
                #endregion
                // CreateSheet returns the interface type, so the result is cast to the HSSF sheet
                // that the rest of the method uses.
                NPOI.HSSF.UserModel.HSSFSheet sheet = wk.CreateSheet("Sheet1") as NPOI.HSSF.UserModel.HSSFSheet;

                #region 创建单元格样式
                //创建表头样式
                NPOI.HSSF.UserModel.HSSFCellStyle titleStyle = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFFont font = wk.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                // The bold weight is taken from the enum and converted to short because the font
                // property holds a numeric weight.
                font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                font.FontName = "宋体";
                font.FontHeightInPoints = 12;//设置字体大小
                titleStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;//水平居中
                titleStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;//垂直居中
                titleStyle.WrapText = true;   //自动换行




                // The bold 12-point font applies to every style later cloned from titleStyle,
                // because CloneStyleFrom copies the font along with the other settings.
                titleStyle.SetFont(font);
                // The chained assignments copy each border from the previous one, so all four
                // sides end up Thin, and changing this line changes all four.
                titleStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                titleStyle.BorderBottom = titleStyle.BorderLeft;
                titleStyle.BorderRight = titleStyle.BorderBottom;
                titleStyle.BorderTop = titleStyle.BorderRight;
                NPOI.HSSF.UserModel.HSSFCellStyle titleStyle1 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // titleStyle1 keeps the bold font and thin borders of titleStyle and only switches
                // to left alignment.
                titleStyle1.CloneStyleFrom(titleStyle);
                titleStyle1.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                NPOI.HSSF.UserModel.HSSFCellStyle titleStyle2 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                titleStyle2.CloneStyleFrom(titleStyle);
                // Header cells get a patterned fill that uses the same palette index for
                // foreground and background, layered on the bold, centred, bordered settings
                // cloned from titleStyle.
                titleStyle2.FillForegroundColor = 22;
                titleStyle2.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                titleStyle2.FillBackgroundColor = 22;//底色

                // tableTitleStyle keeps the fill and bold font of titleStyle2 but drops all four
                // borders.
                NPOI.HSSF.UserModel.HSSFCellStyle tableTitleStyle = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                tableTitleStyle.CloneStyleFrom(titleStyle2);
                tableTitleStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                tableTitleStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                tableTitleStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                tableTitleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                #region 创建内容居中样式B
                //创建内容样式
                //创建表格内容单元格样式B
                NPOI.HSSF.UserModel.HSSFCellStyle cellStyleB = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // Body text uses a separate non-bold 10-point font, so data rows are visually
                // lighter than the header rows.
                NPOI.HSSF.UserModel.HSSFFont fontB = wk.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                fontB.FontName = "宋体";
                fontB.FontHeightInPoints = 10;//设置字体大小

                // As in the header style, each border copies the previous one, so all four sides
                // become Thin.
                cellStyleB.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                cellStyleB.BorderBottom = cellStyleB.BorderLeft;
                cellStyleB.BorderRight = cellStyleB.BorderBottom;
                cellStyleB.BorderTop = cellStyleB.BorderRight;
                cellStyleB.WrapText = true;
                cellStyleB.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                cellStyleB.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                cellStyleB.SetFont(fontB);

                // cellStyleB1 is cellStyleB with every border removed; data rows use it, so body
                // cells keep centred, wrapped 10-point text but have no grid lines while header
                // cells do.
                NPOI.HSSF.UserModel.HSSFCellStyle cellStyleB1 = wk.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                cellStyleB1.CloneStyleFrom(cellStyleB);
                cellStyleB1.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyleB1.BorderBottom = cellStyleB1.BorderLeft;
                cellStyleB1.BorderRight = cellStyleB1.BorderBottom;
                cellStyleB1.BorderTop = cellStyleB1.BorderRight;

                #endregion

                #endregion
                // i is the running row index; each header block and each record advances it by
                // one, so the data starts right after the last header row.
                int i = 0;
                #region 表头
                // Row 0 holds the title alone, merged across columns 0–38, the same 39-column span
                // the header groups and data rows fill.
                sheet.CreateRow(0).CreateCell(0).CellStyle = titleStyle;
                sheet.GetRow(0).GetCell(0).SetCellValue("生产任务日报表");
                // CellRangeAddress takes first row, last row, first column and last column, so (0,
                // 0, 0, 38) is one row spanning 39 columns.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 38));

                i++;

                //合并列
                sheet.CreateRow(i).CreateCell(0).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(0).SetCellValue("序号");
                // Serial number and company have no sub-headings, so each merges down through rows
                // 1–3 instead of across.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 2, 0, 0));//序号
                sheet.GetRow(i).CreateCell(1).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(1).SetCellValue("公司");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 2, 1, 1));//公司
                sheet.GetRow(i).CreateCell(2).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(2).SetCellValue("施工监护");
                // The four top-level groups cover columns 2–7, 8–14, 15–26 and 27–38, which is 6 +
                // 7 + 12 + 12 = 33 columns; together with columns 0 and 1 that matches the 39
                // cells written per data row.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 2, 7));
                sheet.GetRow(i).CreateCell(8).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(8).SetCellValue("碰接");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 8, 14));
                sheet.GetRow(i).CreateCell(15).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(15).SetCellValue("调压器维护_C246");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 15, 26));
                sheet.GetRow(i).CreateCell(27).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(27).SetCellValue("异常事件");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 27, 38));





                i++;
                // Row 2 holds the second header level; columns 2–7 have no third level, so each
                // merges down into row 3.
                sheet.CreateRow(i).CreateCell(2).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(2).SetCellValue("施工点个数");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 2, 2));//施工点个数
                sheet.GetRow(i).CreateCell(3).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(3).SetCellValue("干管");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 3, 3));//干管
                sheet.GetRow(i).CreateCell(4).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(4).SetCellValue("庭院");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 4, 4));//庭院
                sheet.GetRow(i).CreateCell(5).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(5).SetCellValue("今日上报施工点个数");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 5, 5));//今日上报施工点个数
                sheet.GetRow(i).CreateCell(6).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(6).SetCellValue("监管到位个数");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 6, 6));//监管到位个数
                sheet.GetRow(i).CreateCell(7).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(7).SetCellValue("未监护到位明细");
                // Column width is in units of 1/256 of a character, so 15 * 256 * 4 = 15360 makes
                // column 7 about 60 characters wide; it is the only column widened, because its
                // text is longer than the other columns' values.
                sheet.SetColumnWidth(7, 15 * 256 * 4);
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 7, 7));//未监护到位明细



                sheet.GetRow(i).CreateCell(8).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(8).SetCellValue("计划碰接");
                // Columns 8–11 merge across this row only, because row 3 holds their four leaf
                // labels.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 8, 11));//计划碰接
                sheet.GetRow(i).CreateCell(12).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(12).SetCellValue("碰接执行完成");
                // Column 12 has no sub-labels, so it merges down into row 3 like columns 2–7.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i + 1, 12, 12));//碰接执行完成
                sheet.GetRow(i).CreateCell(13).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(13).SetCellValue("异常情况");
                // Columns 13–14 share this group label, and each gets its own leaf label in row 3.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 13, 14));//异常情况



                sheet.GetRow(i).CreateCell(15).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(15).SetCellValue("调压器维护");
                // The two maintenance groups each span six columns (15–20 and 21–26) and use the
                // same six leaf labels in row 3.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 15, 20));//调压器维护
                sheet.GetRow(i).CreateCell(21).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(21).SetCellValue("阀门维护");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 21, 26));//阀门维护

                sheet.GetRow(i).CreateCell(27).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(27).SetCellValue("隐患上报");
                // The three report groups each span four columns (27–30, 31–34, 35–38) with the
                // same four leaf labels in row 3.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 27, 30));//隐患上报
                sheet.GetRow(i).CreateCell(31).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(31).SetCellValue("故障上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 31, 34));//故障上报
                sheet.GetRow(i).CreateCell(35).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(35).SetCellValue("险情上报");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(i, i, 35, 38));//险情上报

                i++;

                // Row 3 gets cells only in columns that were not merged down from above; columns
                // 0–7 and 12 stay empty here because merged regions already cover them.
                sheet.CreateRow(i).CreateCell(8).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(8).SetCellValue("总数");
                sheet.GetRow(i).CreateCell(9).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(9).SetCellValue("A类");
                sheet.GetRow(i).CreateCell(10).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(10).SetCellValue("B类");
                sheet.GetRow(i).CreateCell(11).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(11).SetCellValue("C类");
                sheet.GetRow(i).CreateCell(13).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(13).SetCellValue("延迟恢复供气");
                sheet.GetRow(i).CreateCell(14).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(14).SetCellValue("取消");

                sheet.GetRow(i).CreateCell(15).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(15).SetCellValue("计划总数");
                sheet.GetRow(i).CreateCell(16).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(16).SetCellValue("完成");
                sheet.GetRow(i).CreateCell(17).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(17).SetCellValue("退单");
                sheet.GetRow(i).CreateCell(18).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(18).SetCellValue("本月计划数");
                sheet.GetRow(i).CreateCell(19).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(19).SetCellValue("本月累计完成");
                sheet.GetRow(i).CreateCell(20).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(20).SetCellValue("本月退单数");

                sheet.GetRow(i).CreateCell(21).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(21).SetCellValue("计划总数");
                sheet.GetRow(i).CreateCell(22).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(22).SetCellValue("完成");
                sheet.GetRow(i).CreateCell(23).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(23).SetCellValue("退单");
                sheet.GetRow(i).CreateCell(24).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(24).SetCellValue("本月计划数");
                sheet.GetRow(i).CreateCell(25).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(25).SetCellValue("本月累计完成");
                sheet.GetRow(i).CreateCell(26).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(26).SetCellValue("本月退单数");

                sheet.GetRow(i).CreateCell(27).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(27).SetCellValue("总数");
                sheet.GetRow(i).CreateCell(28).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(28).SetCellValue("已处理");
                sheet.GetRow(i).CreateCell(29).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(29).SetCellValue("处理中");
                sheet.GetRow(i).CreateCell(30).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(30).SetCellValue("未处理");

                sheet.GetRow(i).CreateCell(31).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(31).SetCellValue("总数");
                sheet.GetRow(i).CreateCell(32).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(32).SetCellValue("已处理");
                sheet.GetRow(i).CreateCell(33).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(33).SetCellValue("处理中");
                sheet.GetRow(i).CreateCell(34).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(34).SetCellValue("未处理");

                sheet.GetRow(i).CreateCell(35).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(35).SetCellValue("总数");
                sheet.GetRow(i).CreateCell(36).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(36).SetCellValue("已处理");
                sheet.GetRow(i).CreateCell(37).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(37).SetCellValue("处理中");
                sheet.GetRow(i).CreateCell(38).CellStyle = titleStyle2;
                sheet.GetRow(i).GetCell(38).SetCellValue("未处理");

                // After the third header row i is 4, so the first record is written to sheet row
                // 4.
                i++;
                #endregion
                // The records are written in list order; nothing is sorted, grouped or totalled
                // here.
                for (int j = 0; j < listPT.Count; j++)
                {
                    // The serial number is 1-based and written as text, for example j = 0 gives
                    // "1" and j = 2 gives "3", so the column does not hold numeric cells.
                    string seriNo = (j + 1).ToString();
                    ProductionTask m = listPT[j];
                    //循环遍历结果集创建Excel行
                    sheet.CreateRow(i).CreateCell(0).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(0).SetCellValue(seriNo);
                    sheet.GetRow(i).CreateCell(1).CellStyle = cellStyleB1;
                    // The company column is filled from the station field of the record.
                    sheet.GetRow(i).GetCell(1).SetCellValue(m.station);
                    sheet.GetRow(i).CreateCell(2).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(2).SetCellValue(m.施工点个数);
                    sheet.GetRow(i).CreateCell(3).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(3).SetCellValue(m.干管);
                    sheet.GetRow(i).CreateCell(4).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(4).SetCellValue(m.庭院);
                    sheet.GetRow(i).CreateCell(5).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(5).SetCellValue(m.今日上报施工点个数);
                    sheet.GetRow(i).CreateCell(6).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(6).SetCellValue(m.监管到位个数);
                    sheet.GetRow(i).CreateCell(7).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(7).SetCellValue(m.未监护到位明细);
                    sheet.GetRow(i).CreateCell(8).CellStyle = cellStyleB1;
                    // Column 8 sits under the total label of the first group in row 3, and columns
                    // 9–11 hold the three category counts next to it.
                    sheet.GetRow(i).GetCell(8).SetCellValue(m.计划碰接总数);
                    sheet.GetRow(i).CreateCell(9).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(9).SetCellValue(m.A类);
                    sheet.GetRow(i).CreateCell(10).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(10).SetCellValue(m.B类);
                    sheet.GetRow(i).CreateCell(11).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(11).SetCellValue(m.C类);
                    sheet.GetRow(i).CreateCell(12).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(12).SetCellValue(m.完成碰接);
                    sheet.GetRow(i).CreateCell(13).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(13).SetCellValue(m.延迟恢复供气);
                    sheet.GetRow(i).CreateCell(14).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(14).SetCellValue(m.取消);
                    sheet.GetRow(i).CreateCell(15).CellStyle = cellStyleB1;
                    // Columns 15–20 and 21–26 take the two maintenance groups' six fields in the
                    // same order as their repeated leaf labels.
                    sheet.GetRow(i).GetCell(15).SetCellValue(m.调压器维护计划总数);
                    sheet.GetRow(i).CreateCell(16).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(16).SetCellValue(m.调压器维护完成数);
                    sheet.GetRow(i).CreateCell(17).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(17).SetCellValue(m.调压器维护退单数);
                    sheet.GetRow(i).CreateCell(18).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(18).SetCellValue(m.调压器维护本月计划数);
                    sheet.GetRow(i).CreateCell(19).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(19).SetCellValue(m.调压器维护本月累计完成数);
                    sheet.GetRow(i).CreateCell(20).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(20).SetCellValue(m.调压器维护本月累计退单数);
                    sheet.GetRow(i).CreateCell(21).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(21).SetCellValue(m.阀门维护计划总数);
                    sheet.GetRow(i).CreateCell(22).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(22).SetCellValue(m.阀门维护完成数);
                    sheet.GetRow(i).CreateCell(23).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(23).SetCellValue(m.阀门维护退单数);
                    sheet.GetRow(i).CreateCell(24).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(24).SetCellValue(m.阀门维护本月计划数);
                    sheet.GetRow(i).CreateCell(25).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(25).SetCellValue(m.阀门维护本月累计完成数);
                    sheet.GetRow(i).CreateCell(26).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(26).SetCellValue(m.阀门维护本月累计退单数);
                    sheet.GetRow(i).CreateCell(27).CellStyle = cellStyleB1;
                    // Columns 27–38 take the three report groups, each written as total, handled,
                    // in progress and unhandled, matching the leaf labels in row 3.
                    sheet.GetRow(i).GetCell(27).SetCellValue(m.隐患上报总数);
                    sheet.GetRow(i).CreateCell(28).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(28).SetCellValue(m.隐患上报已处理);
                    sheet.GetRow(i).CreateCell(29).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(29).SetCellValue(m.隐患上报处理中);
                    sheet.GetRow(i).CreateCell(30).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(30).SetCellValue(m.隐患上报未处理);
                    sheet.GetRow(i).CreateCell(31).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(31).SetCellValue(m.故障上报总数);
                    sheet.GetRow(i).CreateCell(32).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(32).SetCellValue(m.故障上报已处理);
                    sheet.GetRow(i).CreateCell(33).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(33).SetCellValue(m.故障上报处理中);
                    sheet.GetRow(i).CreateCell(34).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(34).SetCellValue(m.故障上报未处理);
                    sheet.GetRow(i).CreateCell(35).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(35).SetCellValue(m.险情上报总数);
                    sheet.GetRow(i).CreateCell(36).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(36).SetCellValue(m.险情上报已处理);
                    sheet.GetRow(i).CreateCell(37).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(37).SetCellValue(m.险情上报处理中);
                    sheet.GetRow(i).CreateCell(38).CellStyle = cellStyleB1;
                    sheet.GetRow(i).GetCell(38).SetCellValue(m.险情上报未处理);
                    // Advancing i moves each record to its own row; for three records the data
                    // occupies rows 4, 5 and 6.
                    i++;
                }

                // FileMode.Create replaces any existing file with the same name, though the fresh
                // GUID folder normally makes the path new.
                FileStream fileStream = new FileStream(exportFilePathname, FileMode.Create);
                // Write serializes the whole workbook, with its styles, merged regions and summary
                // properties, to the stream in one call.
                wk.Write(fileStream);
                fileStream.Close();
                // The relative path is added only after a successful write, so a non-empty list
                // means the file was saved.
                listReturn.Add(exportFilePathnameReturn);
                #endregion
            }
            catch (Exception e)
            {
                // Any exception from building or writing the workbook lands here; the list stays
                // empty because the add above comes last, and the GUID folder created earlier
                // stays on disk.
                statusCode = "13002";
                errMsg = e.Message;
            }
            // All outcomes return through this one list: empty for no data or failure, one
            // relative path on success.
            return listReturn;
        }
    }
}
