/*
 * Exports the daily production-task report as a legacy Excel workbook built with NPOI. Rows come
 * from GetProductDailyInfo; an empty result returns at once with status "0001" and no folder or
 * file. Otherwise a new GUID-named folder is created and a workbook is built with one sheet. The
 * sheet gets a five-row header (rows 0–4) of merged cells across columns 0–65, then one data row
 * per record from row 5 on. The file is saved into that folder and its relative path is returned
 * as the only list entry. Any exception while building or writing the workbook returns an empty
 * list with status "13002" and the exception message.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using Peldavia.MapGISCitySvr.CommDef;
using NPOI.HPSF;
using NPOI.SS.UserModel;
using NPOI.SS.Util;



namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {
        #region 导出数据功能

        #region Excel导出
        /// <summary>
        /// 导出生产任务日报表（NPOI方式）
        /// </summary>
        /// <param name="dateFrom">导出开始时间</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns>文件名称列表</returns>
        public List<string> ExportProductDailyInfo(string dateFrom, out string statusCode, out string errMsg)
        {
            // These defaults do not survive: statusCode is cleared on the next lines, and the out
            // call below must assign both statusCode and errMsg, so their final values on the
            // success path come from GetProductDailyInfo.
            statusCode = "0000";
            errMsg = "";

            statusCode = "";
            // The list stays empty on every early return; it only gains an entry after the
            // workbook has been written to disk.
            List<string> fileList = new List<string>();
            // The records are fetched with the same dateFrom the caller passed, and this call
            // overwrites statusCode and errMsg. Nothing after this line changes them unless the
            // list is empty or an exception is caught, so a successful export reports whatever
            // status the query produced.
            List<ProductDaily> recentList = GetProductDailyInfo(dateFrom, out statusCode, out errMsg);
            // With no rows no folder is created and no workbook is built, so a caller can tell
            // "nothing to export" apart from a failure by the "0001" code and the empty list.
            if (recentList.Count == 0)
            {
                // The code is set after the query, so it replaces the status GetProductDailyInfo
                // returned, while errMsg keeps the query's value.
                statusCode = "0001";
                return fileList;
            }

            string fileFolder = "";
            //为每个人生成一个文件夹
            string newGuid = System.Guid.NewGuid().ToString();
            // A fresh GUID gives every export its own subfolder. Two calls at the same moment
            // therefore never write to the same file, even though the workbook file name below is
            // fixed. The value begins with a backslash and is joined by plain string
            // concatenation, both to the absolute root here and to the relative path returned to
            // the caller.
            string dataFolder = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + newGuid;
            //绝对路径
            fileFolder = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + dataFolder;
            // CreateDirectory also builds any missing parent folders along the BufFile path. The
            // check only skips the call when the GUID folder already exists.
            if (!Directory.Exists(fileFolder))
            {
                Directory.CreateDirectory(fileFolder);
            }

            //绝对路径
            string fileXLSRelativePath = fileFolder + @"\生产任务日报表.xls";
            //相对路径
            string resultRelativePath = dataFolder + @"\生产任务日报表.xls";
            string resultFilePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";
            // Everything from here to the write is guarded. The GUID folder created above stays on
            // disk if building or saving fails.
            try
            {
                //生成Excel文档(NPOI)
                HSSFWorkbook workBook = new HSSFWorkbook();
                //分类汇总和摘要汇总是文档的SummaryInformation，DocumentSummaryInformation就是方便Excel等软件中进行统计处理功能的。
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                // These properties only fill the document metadata stored in the .xls file. They
                // do not affect the sheet content.
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                // The creation time is the local server time at the moment of export, not the
                // dateFrom the report covers.
                si.CreateDateTime = DateTime.Now;
                // Both property sets must be assigned to the workbook before Write; otherwise they
                // are built but never stored in the file.
                workBook.DocumentSummaryInformation = dsi;
                workBook.SummaryInformation = si;
                // The single sheet is cast to HSSFSheet so the later calls work on the HSSF type.
                // Every row and merged region below is added to this one sheet.
                HSSFSheet sheet = workBook.CreateSheet("Sheet1") as HSSFSheet;

                #region 生成样式
                //创建样式
                HSSFCellStyle headerStyle = workBook.CreateCellStyle() as HSSFCellStyle;
                //设置字体
                HSSFFont font = workBook.CreateFont() as HSSFFont;
                // NPOI's Boldweight is a short, so the Bold enum value is converted before it is
                // assigned.
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font.FontName = "宋体";
                // This 12-point bold font is shared by every header style cloned from headerStyle,
                // which includes the title and all grey header cells.
                font.FontHeightInPoints = 12;
                //水平对齐
                headerStyle.Alignment = HorizontalAlignment.Center;
                //垂直对齐
                headerStyle.VerticalAlignment = VerticalAlignment.Center;
                //自动换行
                headerStyle.WrapText = true;
                //边框
                headerStyle.BorderBottom = headerStyle.BorderLeft = headerStyle.BorderRight = headerStyle.BorderTop = BorderStyle.Thin;
                //设置字体
                headerStyle.SetFont(font);
                // This is a second reference to the same style object, not a copy. Changing
                // headerStyleBig also changes headerStyle and the title cell, and the reverse is
                // true as well.
                HSSFCellStyle headerStyleBig = headerStyle;

                HSSFCellStyle headerStyleClone = workBook.CreateCellStyle() as HSSFCellStyle;
                headerStyleClone.CloneStyleFrom(headerStyle);
                headerStyleClone.Alignment = HorizontalAlignment.Left;

                //标题合并栏
                HSSFCellStyle headerStyleSmalltitle = workBook.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies alignment, wrapping, borders and font from headerStyle.
                // The grey fill is then added only to this clone, so headerStyle itself stays
                // unfilled.
                headerStyleSmalltitle.CloneStyleFrom(headerStyle);
                //背景图案
                headerStyleSmalltitle.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                // Foreground and background are both the same 25% grey. The LeastDots pattern
                // therefore looks like a uniform grey fill on every header cell from row 1 to row
                // 4.
                headerStyleSmalltitle.FillPattern = FillPattern.LeastDots;
                //背景颜色
                headerStyleSmalltitle.FillBackgroundColor = HSSFColor.Grey25Percent.Index;


                //表头分类栏
                HSSFCellStyle headerStyleInfo = workBook.CreateCellStyle() as HSSFCellStyle;
                headerStyleInfo.CloneStyleFrom(headerStyleSmalltitle);
                headerStyleInfo.BorderBottom = headerStyleInfo.BorderLeft = headerStyleInfo.BorderRight = headerStyleInfo.BorderTop = BorderStyle.None;

                //表格中间栏 颜色栏
                HSSFCellStyle headerStyleContentColor = workBook.CreateCellStyle() as HSSFCellStyle;
                //设置字体
                HSSFFont font3 = workBook.CreateFont() as HSSFFont;
                // This 10-point regular font is for data cells, so values show smaller and not
                // bold next to the 12-point bold headers.
                font3.FontName = "宋体";
                font3.FontHeightInPoints = 10;

                //边框
                headerStyleContentColor.BorderBottom = headerStyleContentColor.BorderLeft = headerStyleContentColor.BorderRight = headerStyleContentColor.BorderTop = BorderStyle.Thin;
                // Wrapping and centring are set here so the data style cloned from this one
                // inherits them. Long text such as the 管网保护情况 value grows the row instead of
                // spilling into the next cell.
                headerStyleContentColor.WrapText = true;
                headerStyleContentColor.Alignment = HorizontalAlignment.Center;
                ////垂直对齐
                headerStyleContentColor.VerticalAlignment = VerticalAlignment.Center;
                //设置字体
                headerStyleContentColor.SetFont(font3);

                //表格内容
                HSSFCellStyle headerStyleContent = workBook.CreateCellStyle() as HSSFCellStyle;
                // The data-cell style copies font, wrapping and alignment from
                // headerStyleContentColor and then removes all four borders. The body rows are
                // therefore drawn without grid borders, and only header cells have thin borders.
                headerStyleContent.CloneStyleFrom(headerStyleContentColor);

                //边框
                headerStyleContent.BorderBottom = headerStyleContent.BorderLeft = headerStyleContent.BorderRight = headerStyleContent.BorderTop = BorderStyle.None;
                #endregion

                // startIndex is the zero-based row cursor. It is 0 for the title, 1–4 for the four
                // header levels and 5 for the first data row, and each data record moves it one
                // row further.
                int startIndex = 0;
                //设置第一行表头
                sheet.CreateRow(0).CreateCell(0).CellStyle = headerStyleBig;
                // Row 0 is created by the statement above, so GetRow(0) cannot return null here.
                // The title goes into column 0, the top-left cell of the merged region defined
                // next.
                sheet.GetRow(0).GetCell(0).SetCellValue("生产任务日报表");
                // The title spans columns 0 through 65, which is all 66 report columns. Adding
                // columns past 65 means widening this merge too.
                sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 65));
                // This moves to row 1, the top header level with the major group names.
                startIndex++;
                //第二行
                sheet.CreateRow(startIndex).CreateCell(0).CellStyle = headerStyleSmalltitle;
                // Row 1 is created by the line above. Every later cell in this row is added with
                // GetRow(startIndex), because each row object is made once by its first cell
                // statement and then fetched again.
                sheet.GetRow(startIndex).GetCell(0).SetCellValue("序号");
                // The serial-number header is merged down from row 1 to row 4 (startIndex + 3),
                // covering all four header levels, so column 0 needs no header cell in rows 2–4.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 3, 0, 0));

                sheet.GetRow(startIndex).CreateCell(1).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(1).SetCellValue("公司");
                // Column 1 is merged over the same four header rows. In data rows it holds the
                // record's 站点 value.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 3, 1, 1));

                sheet.GetRow(startIndex).CreateCell(2).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(2).SetCellValue("巡线管理");
                // The patrol-management group covers columns 2–10. Its subgroups in row 2 split
                // this as 2–5 and 6–10, so the child merges must stay inside these bounds.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 2, 10));

                sheet.GetRow(startIndex).CreateCell(11).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(11).SetCellValue("碰接管理");
                // Columns 11–18 form one group here and one subgroup (碰接) in the next row, so the
                // same span is merged on both rows 1 and 2.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 11, 18));

                sheet.GetRow(startIndex).CreateCell(19).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(19).SetCellValue("维护管理");
                // The maintenance group covers 19–28 and is split in row 2 into 19–24 and 25–28.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 19, 28));

                sheet.GetRow(startIndex).CreateCell(29).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(29).SetCellValue("隐患管理");
                // The hazard group covers 29–39. Row 2 repeats the same span with one subgroup
                // label.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 29, 39));

                sheet.GetRow(startIndex).CreateCell(40).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(40).SetCellValue("工商户、故障险情");
                // Columns 40–50 are split in row 2 into three blocks: 40–42, 43–46 and 47–50.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 40, 50));

                sheet.GetRow(startIndex).CreateCell(51).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(51).SetCellValue("应急抢修");
                // Columns 51–59 hold emergency-repair counts. In row 2 some are single columns
                // merged down to row 4, and others are multi-column blocks.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 51, 59));

                sheet.GetRow(startIndex).CreateCell(60).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(60).SetCellValue("应急抢修");
                // Columns 60–65 carry the same group label as 51–59. Under it, row 2 gives each
                // column its own long text header merged down to row 4.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 60, 65));

                //第三行
                startIndex++;
                // Row 2 starts at column 2, because columns 0 and 1 are already covered by the
                // merges from row 1.
                sheet.CreateRow(startIndex).CreateCell(2).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(2).SetCellValue("管网巡查");
                // Patrol inspection covers columns 2–5. Each of these four columns gets its own
                // header in row 3, merged down through row 4.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 2, 5));

                sheet.GetRow(startIndex).CreateCell(6).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(6).SetCellValue("施工监护");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 6, 10));

                sheet.GetRow(startIndex).CreateCell(11).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(11).SetCellValue("碰接");
                // The 碰接 subgroup has the same 11–18 span as its parent in row 1. Row 3 then
                // splits it into 11–14, 15 and 16–18.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 11, 18));

                sheet.GetRow(startIndex).CreateCell(19).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(19).SetCellValue("调压器维护");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 19, 24));

                sheet.GetRow(startIndex).CreateCell(25).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(25).SetCellValue("阀门维护");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 25, 28));

                sheet.GetRow(startIndex).CreateCell(29).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(29).SetCellValue("管网隐患");
                // Although this sits among the column-29 statements, it sets the width of column 7
                // (已签订施工保护方案). NPOI widths are in 1/256 of a character, so 60 * 256 gives about 60
                // characters. All other columns keep the default width.
                sheet.SetColumnWidth(7, 60 * 256);
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 29, 39));

                sheet.GetRow(startIndex).CreateCell(40).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(40).SetCellValue("工商户安检");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 40, 42));

                sheet.GetRow(startIndex).CreateCell(43).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(43).SetCellValue("故障上报");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 43, 46));

                sheet.GetRow(startIndex).CreateCell(47).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(47).SetCellValue("险情上报");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 47, 50));

                sheet.GetRow(startIndex).CreateCell(51).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(51).SetCellValue("日出警次数");
                // Single-column headers in row 2 merge down to startIndex + 2, which is row 4.
                // This is why rows 3 and 4 create no cells in columns 51, 57, 58, 59 and 60–65.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 51, 51));

                sheet.GetRow(startIndex).CreateCell(52).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(52).SetCellValue("设备抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 52, 54));

                sheet.GetRow(startIndex).CreateCell(55).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(55).SetCellValue("管网抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 55, 56));

                sheet.GetRow(startIndex).CreateCell(57).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(57).SetCellValue("工商户抢修");
                // Columns 57, 58 and 59 are each merged from row 2 down to row 4, like column 51,
                // and need no cells lower in the header.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 57, 57));

                sheet.GetRow(startIndex).CreateCell(58).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(58).SetCellValue("平均抢修出警时间");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 58, 58));

                sheet.GetRow(startIndex).CreateCell(59).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(59).SetCellValue("未按要求到底现场原因");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 59, 59));

                sheet.GetRow(startIndex).CreateCell(60).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(60).SetCellValue("管网保护情况（包括第三方施工未监管到位明细、责任人）");
                // Columns 60–65 hold long descriptive headers. They rely on WrapText from the
                // cloned header style to stay readable inside a default-width column.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 60, 60));

                sheet.GetRow(startIndex).CreateCell(61).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(61).SetCellValue("碰接情况（包括平台信息完整、准确情况）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 61, 61));

                sheet.GetRow(startIndex).CreateCell(62).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(62).SetCellValue("维护保养情况（包括平台信息完整、准确情况）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 62, 62));

                sheet.GetRow(startIndex).CreateCell(63).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(63).SetCellValue("隐患管理情况（包括平台信息完整、准确情况，重大隐患描述）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 63, 63));

                sheet.GetRow(startIndex).CreateCell(64).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(64).SetCellValue("工商户安检及故障、险情情况（包括平台情况，重大险情描述，漏气类险情描述）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 64, 64));

                sheet.GetRow(startIndex).CreateCell(65).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(65).SetCellValue("应急抢修情况（包括平台信息完整、准确情况）");
                // Column 65 is the last report column. It matches the right edge of the title
                // merge in row 0.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 2, 65, 65));

                //第四行
                startIndex++;
                // Row 3 begins again at column 2. Any header cell whose merge already reaches row
                // 4 gets no entry in this row or the next.
                sheet.CreateRow(startIndex).CreateCell(2).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(2).SetCellValue("巡线员应上线人数");
                // A row-3 header that has no children is merged to startIndex + 1, meaning rows 3
                // and 4. Only the horizontal merges in this row (6–8, 11–14, 16–18, 31–33, 38–39)
                // leave room for leaf labels in row 4.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 2, 2));

                sheet.GetRow(startIndex).CreateCell(3).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(3).SetCellValue("巡线员实际上线人数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 3, 3));

                sheet.GetRow(startIndex).CreateCell(4).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(4).SetCellValue("日均在线时长低于5.5小时");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 4, 4));

                sheet.GetRow(startIndex).CreateCell(5).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(5).SetCellValue("管网巡查覆盖总长（公里）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 5, 5));

                sheet.GetRow(startIndex).CreateCell(6).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(6).SetCellValue("施工点总数");
                // The construction-site total spans columns 6–8. Row 4 gives their leaf labels:
                // pipes located, protection plan signed, and briefing done.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 6, 8));

                sheet.GetRow(startIndex).CreateCell(9).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(9).SetCellValue("今日上报施工点个数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 9, 9));

                sheet.GetRow(startIndex).CreateCell(10).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(10).SetCellValue("监管到位个数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 10, 10));

                sheet.GetRow(startIndex).CreateCell(11).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(11).SetCellValue("计划碰接");
                // Planned connections span columns 11–14. Row 4 adds the total, A, B and C labels
                // for them.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 11, 14));

                sheet.GetRow(startIndex).CreateCell(15).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(15).SetCellValue("碰接执行完成");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 15, 15));

                sheet.GetRow(startIndex).CreateCell(16).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(16).SetCellValue("异常情况");
                // The exception block covers columns 16–18, with three leaf labels in row 4.
                // Column 15 between the two blocks is a single column merged over rows 3–4.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 16, 18));

                sheet.GetRow(startIndex).CreateCell(19).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(19).SetCellValue("日计划总数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 19, 19));

                sheet.GetRow(startIndex).CreateCell(20).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(20).SetCellValue("日完成");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 20, 20));

                sheet.GetRow(startIndex).CreateCell(21).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(21).SetCellValue("退单");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 21, 21));

                sheet.GetRow(startIndex).CreateCell(22).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(22).SetCellValue("本月计划数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 22, 22));

                sheet.GetRow(startIndex).CreateCell(23).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(23).SetCellValue("本月累计完成");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 23, 23));

                sheet.GetRow(startIndex).CreateCell(24).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(24).SetCellValue("本月退单数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 24, 24));

                sheet.GetRow(startIndex).CreateCell(25).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(25).SetCellValue("本月计划数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 25, 25));

                sheet.GetRow(startIndex).CreateCell(26).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(26).SetCellValue("本月累计完成");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 26, 26));

                sheet.GetRow(startIndex).CreateCell(27).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(27).SetCellValue("本月退单数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 27, 27));

                sheet.GetRow(startIndex).CreateCell(28).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(28).SetCellValue("当月完成比例");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 28, 28));

                sheet.GetRow(startIndex).CreateCell(29).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(29).SetCellValue("日上报隐患（处）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 29, 29));

                sheet.GetRow(startIndex).CreateCell(30).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(30).SetCellValue("日完成整改（处）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 30, 30));

                sheet.GetRow(startIndex).CreateCell(31).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(31).SetCellValue("处理中隐患数（取处理中隐患个数）处");
                // The in-progress hazard count spans 31–33 and is broken down by class A, B and C
                // in row 4. The data loop fills these from the 处理中隐患数A类/B类/C类 fields.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 31, 33));

                sheet.GetRow(startIndex).CreateCell(34).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(34).SetCellValue("漏气隐患");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 34, 34));

                sheet.GetRow(startIndex).CreateCell(35).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(35).SetCellValue("管道隐患");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 35, 35));

                sheet.GetRow(startIndex).CreateCell(36).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(36).SetCellValue("调压器隐患");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 36, 36));

                sheet.GetRow(startIndex).CreateCell(37).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(37).SetCellValue("阀门隐患");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 37, 37));

                sheet.GetRow(startIndex).CreateCell(38).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(38).SetCellValue("工商户隐患");
                // This two-column block (38–39) gets its 用户责任 and 公司责任 leaves in row 4. It is the
                // last horizontal merge in this row.
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex, 38, 39));

                sheet.GetRow(startIndex).CreateCell(40).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(40).SetCellValue("月安检计划（户）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 40, 40));

                sheet.GetRow(startIndex).CreateCell(41).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(41).SetCellValue("月完成安检（户）");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 41, 41));

                sheet.GetRow(startIndex).CreateCell(42).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(42).SetCellValue("当月完成比例");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 42, 42));

                sheet.GetRow(startIndex).CreateCell(43).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(43).SetCellValue("总数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 43, 43));

                sheet.GetRow(startIndex).CreateCell(44).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(44).SetCellValue("已处理");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 44, 44));

                sheet.GetRow(startIndex).CreateCell(45).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(45).SetCellValue("处理中");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 45, 45));

                sheet.GetRow(startIndex).CreateCell(46).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(46).SetCellValue("未处理");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 46, 46));

                sheet.GetRow(startIndex).CreateCell(47).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(47).SetCellValue("总数");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 47, 47));

                sheet.GetRow(startIndex).CreateCell(48).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(48).SetCellValue("已处理");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 48, 48));

                sheet.GetRow(startIndex).CreateCell(49).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(49).SetCellValue("处理中");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 49, 49));

                sheet.GetRow(startIndex).CreateCell(50).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(50).SetCellValue("未处理");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 50, 50));

                // Column 51 is skipped here because its row-2 header already reaches row 4.
                // Columns 52–56 are the single-column leaves under the 设备抢修 and 管网抢修 blocks from
                // row 2.
                sheet.GetRow(startIndex).CreateCell(52).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(52).SetCellValue("调压器抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 52, 52));

                sheet.GetRow(startIndex).CreateCell(53).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(53).SetCellValue("阀门抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 53, 53));

                sheet.GetRow(startIndex).CreateCell(54).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(54).SetCellValue("表具抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 54, 54));

                sheet.GetRow(startIndex).CreateCell(55).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(55).SetCellValue("埋地管抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 55, 55));

                sheet.GetRow(startIndex).CreateCell(56).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(56).SetCellValue("地面以上管道抢修");
                sheet.AddMergedRegion(new CellRangeAddress(startIndex, startIndex + 1, 56, 56));

                //第五行
                startIndex++;
                // Row 4 is the lowest header level. It only receives cells under the row-3 blocks
                // that span several columns, and every other column there is already covered by a
                // vertical merge.
                sheet.CreateRow(startIndex).CreateCell(6).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(6).SetCellValue("已探明管道");

                sheet.GetRow(startIndex).CreateCell(7).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(7).SetCellValue("已签订施工保护方案");

                sheet.GetRow(startIndex).CreateCell(8).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(8).SetCellValue("已交底");

                sheet.GetRow(startIndex).CreateCell(11).CellStyle = headerStyleSmalltitle;
                // Columns 11–14 here are total, A, B and C under 计划碰接. Column 15 is skipped
                // because 碰接执行完成 is merged over rows 3–4.
                sheet.GetRow(startIndex).GetCell(11).SetCellValue("总数");

                sheet.GetRow(startIndex).CreateCell(12).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(12).SetCellValue("A类");

                sheet.GetRow(startIndex).CreateCell(13).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(13).SetCellValue("B类");

                sheet.GetRow(startIndex).CreateCell(14).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(14).SetCellValue("C类");

                sheet.GetRow(startIndex).CreateCell(16).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(16).SetCellValue("延迟恢复供气");

                sheet.GetRow(startIndex).CreateCell(17).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(17).SetCellValue("取消");

                sheet.GetRow(startIndex).CreateCell(18).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(18).SetCellValue("扩大影响范围");

                // These A/B/C labels sit under the 31–33 in-progress hazard block. Columns 34–37
                // are skipped because their row-3 headers reach this row.
                sheet.GetRow(startIndex).CreateCell(31).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(31).SetCellValue("A类");

                sheet.GetRow(startIndex).CreateCell(32).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(32).SetCellValue("B类");

                sheet.GetRow(startIndex).CreateCell(33).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(33).SetCellValue("C类");

                // These are the last header cells. Columns 40–65 have no entries in row 4, because
                // each of them is covered by a merge from row 2 or row 3.
                sheet.GetRow(startIndex).CreateCell(38).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(38).SetCellValue("用户责任");

                sheet.GetRow(startIndex).CreateCell(39).CellStyle = headerStyleSmalltitle;
                sheet.GetRow(startIndex).GetCell(39).SetCellValue("公司责任");

                // Data starts at row 5, directly below the four-level header. From here on
                // startIndex advances once per record.
                startIndex++;

                //设置内容
                for (int index = 0; index < recentList.Count; index++)
                {
                    // The serial number is 1-based and written as a string, so column 0 holds text
                    // rather than a numeric cell.
                    string queue = (index + 1).ToString();
                    // Records are written in the order GetProductDailyInfo returned them. No
                    // sorting or filtering happens here.
                    ProductDaily model = recentList[index];

                    // Each data row is created once, when its first cell is written, and fetched
                    // with GetRow for the other columns. All data cells use the borderless
                    // 10-point content style.
                    sheet.CreateRow(startIndex).CreateCell(0).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(0).SetCellValue(queue);

                    sheet.GetRow(startIndex).CreateCell(1).CellStyle = headerStyleContent;
                    // Under the 公司 header, column 1 takes the record's 站点 field.
                    sheet.GetRow(startIndex).GetCell(1).SetCellValue(model.站点);

                    sheet.GetRow(startIndex).CreateCell(2).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(2).SetCellValue(model.巡线员应上线人数);

                    sheet.GetRow(startIndex).CreateCell(3).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(3).SetCellValue(model.巡线员实际上线人数);

                    sheet.GetRow(startIndex).CreateCell(4).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(4).SetCellValue(model.日均在线时长低于5点5小时);

                    sheet.GetRow(startIndex).CreateCell(5).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(5).SetCellValue(model.管网巡查覆盖总长);

                    sheet.GetRow(startIndex).CreateCell(6).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(6).SetCellValue(model.已探明管道);

                    sheet.GetRow(startIndex).CreateCell(7).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(7).SetCellValue(model.已签订施工保护方案);

                    sheet.GetRow(startIndex).CreateCell(8).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(8).SetCellValue(model.已交底);

                    sheet.GetRow(startIndex).CreateCell(9).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(9).SetCellValue(model.今日上报施工点个数);

                    sheet.GetRow(startIndex).CreateCell(10).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(10).SetCellValue(model.监管到位个数);

                    sheet.GetRow(startIndex).CreateCell(11).CellStyle = headerStyleContent;
                    // Columns 11–14 take the planned-connection total and the A, B and C counts,
                    // in the same order as the row-4 labels. A model field written to the wrong
                    // index would appear under another header with no error.
                    sheet.GetRow(startIndex).GetCell(11).SetCellValue(model.计划碰接总数);

                    sheet.GetRow(startIndex).CreateCell(12).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(12).SetCellValue(model.计划碰接A类);

                    sheet.GetRow(startIndex).CreateCell(13).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(13).SetCellValue(model.计划碰接B类);

                    sheet.GetRow(startIndex).CreateCell(14).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(14).SetCellValue(model.计划碰接C类);

                    sheet.GetRow(startIndex).CreateCell(15).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(15).SetCellValue(model.碰接执行完成);

                    sheet.GetRow(startIndex).CreateCell(16).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(16).SetCellValue(model.延迟恢复供气);

                    sheet.GetRow(startIndex).CreateCell(17).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(17).SetCellValue(model.取消);

                    sheet.GetRow(startIndex).CreateCell(18).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(18).SetCellValue(model.扩大影响范围);

                    sheet.GetRow(startIndex).CreateCell(19).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(19).SetCellValue(model.调压器维护日计划总数);

                    sheet.GetRow(startIndex).CreateCell(20).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(20).SetCellValue(model.调压器维护日完成);

                    sheet.GetRow(startIndex).CreateCell(21).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(21).SetCellValue(model.调压器维护退单);

                    sheet.GetRow(startIndex).CreateCell(22).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(22).SetCellValue(model.调压器维护本月计划数);

                    sheet.GetRow(startIndex).CreateCell(23).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(23).SetCellValue(model.调压器维护本月累计完成);

                    sheet.GetRow(startIndex).CreateCell(24).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(24).SetCellValue(model.调压器维护本月退单数);

                    sheet.GetRow(startIndex).CreateCell(25).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(25).SetCellValue(model.阀门维护本月计划数);

                    sheet.GetRow(startIndex).CreateCell(26).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(26).SetCellValue(model.阀门维护本月累计完成);

                    sheet.GetRow(startIndex).CreateCell(27).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(27).SetCellValue(model.阀门维护本月退单数);

                    sheet.GetRow(startIndex).CreateCell(28).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(28).SetCellValue(model.阀门维护当月完成比例);

                    sheet.GetRow(startIndex).CreateCell(29).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(29).SetCellValue(model.管网隐患日上报隐患);

                    sheet.GetRow(startIndex).CreateCell(30).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(30).SetCellValue(model.日完成整改);
                    //隐患A类B类C类
                    sheet.GetRow(startIndex).CreateCell(31).CellStyle = headerStyleContent;
                    // Columns 31–33 take the in-progress hazard counts for classes A, B and C,
                    // which line up with the labels added in row 4.
                    sheet.GetRow(startIndex).GetCell(31).SetCellValue(model.处理中隐患数A类);

                    sheet.GetRow(startIndex).CreateCell(32).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(32).SetCellValue(model.处理中隐患数B类);

                    sheet.GetRow(startIndex).CreateCell(33).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(33).SetCellValue(model.处理中隐患数C类);

                    sheet.GetRow(startIndex).CreateCell(34).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(34).SetCellValue(model.漏气隐患);

                    sheet.GetRow(startIndex).CreateCell(35).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(35).SetCellValue(model.管道隐患);

                    sheet.GetRow(startIndex).CreateCell(36).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(36).SetCellValue(model.调压器隐患);

                    sheet.GetRow(startIndex).CreateCell(37).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(37).SetCellValue(model.阀门隐患);

                    //隐患用户责任
                    sheet.GetRow(startIndex).CreateCell(38).CellStyle = headerStyleContent;
                    // Columns 38 and 39 split the commercial-user hazards into user-responsible
                    // and company-responsible counts.
                    sheet.GetRow(startIndex).GetCell(38).SetCellValue(model.用户责任);

                    sheet.GetRow(startIndex).CreateCell(39).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(39).SetCellValue(model.公司责任);

                    sheet.GetRow(startIndex).CreateCell(40).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(40).SetCellValue(model.工商户安检月安检计划);

                    sheet.GetRow(startIndex).CreateCell(41).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(41).SetCellValue(model.工商户月完成安检);

                    sheet.GetRow(startIndex).CreateCell(42).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(42).SetCellValue(model.工商户当月完成比例);

                    //故障、险情
                    sheet.GetRow(startIndex).CreateCell(43).CellStyle = headerStyleContent;
                    // Columns 43–46 hold fault reports and 47–50 hazard-condition reports, each as
                    // total, handled, in progress and unhandled. This matches the row-3 header
                    // order.
                    sheet.GetRow(startIndex).GetCell(43).SetCellValue(model.故障上报总数);
                    sheet.GetRow(startIndex).CreateCell(44).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(44).SetCellValue(model.故障上报已处理);
                    sheet.GetRow(startIndex).CreateCell(45).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(45).SetCellValue(model.故障上报处理中);
                    sheet.GetRow(startIndex).CreateCell(46).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(46).SetCellValue(model.故障上报未处理);
                    sheet.GetRow(startIndex).CreateCell(47).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(47).SetCellValue(model.险情上报总数);
                    sheet.GetRow(startIndex).CreateCell(48).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(48).SetCellValue(model.险情上报已处理);
                    sheet.GetRow(startIndex).CreateCell(49).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(49).SetCellValue(model.险情上报处理中);
                    sheet.GetRow(startIndex).CreateCell(50).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(50).SetCellValue(model.险情上报未处理);

                    // Among the columns after 50, data rows only fill column 60. Columns 51–59 and
                    // 61–65 get no cell at all, so they stay blank even though their headers
                    // exist.
                    sheet.GetRow(startIndex).CreateCell(60).CellStyle = headerStyleContent;
                    sheet.GetRow(startIndex).GetCell(60).SetCellValue(model.管网保护情况);

                    // The cursor moves to the next row only after every column of this record is
                    // written. With N records, data occupies rows 5 to 4 + N.
                    startIndex++;
                }

                // Despite its name, fileXLSRelativePath is the absolute path inside the GUID
                // folder. FileMode.Create makes the file, or truncates it if it already exists.
                FileStream fS = new FileStream(fileXLSRelativePath, FileMode.Create);
                // The whole workbook is built in memory, and the file only receives content at
                // this call.
                workBook.Write(fS);
                // Closing the stream flushes it and releases the file handle, so the file can be
                // served or deleted after this method returns.
                fS.Close();

                // The path added is the relative one. It starts with a backslash and names the
                // same file under the GUID folder. Because it is added only after a successful
                // write, a non-empty list means the file exists.
                fileList.Add(resultRelativePath);

            }
            catch (Exception ex)
            {
                // Any failure while building or saving the workbook is reported as "13002",
                // replacing the status the query returned.
                statusCode = "13002";
                errMsg = ex.Message;
                // Returns the list, which is still empty because the add above is never reached
                // when an exception occurs. Callers should check the status code, not only the
                // list length.
                return fileList;
            }
            // On success the list has exactly one path, and statusCode and errMsg still hold the
            // values set by GetProductDailyInfo.
            return fileList;
        }
        #endregion
        #endregion
    }
}
