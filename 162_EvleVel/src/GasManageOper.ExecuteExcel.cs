/*
 * Builds a one-sheet .xls report of meter readings for a single record ID and returns the relative
 * path of the file it writes. ExportWeekReport reads the readings through QueryWeekGasData and the
 * header fields from the 公司周报表记录 table. It then lays out a fixed 17-column grid with NPOI: a
 * merged title, two metadata rows, three blocks of readings with per-meter subtotals and per-group
 * totals, and then a grand-total row and a remark row. Readings are taken from fixed positions in
 * dataInfo.dataList, so the order of that list is part of the layout. Each call writes into a new
 * GUID-named folder and returns one path on success or an empty list when building or writing
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.HPSF;
using NPOI.SS.Util;
using System.IO;
using System.Data;
using Robot;
using NPOI.SS.UserModel;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    public partial class GasManageOper
    {
        #region 公司周报
        /// <summary>
        /// 公司维度的周报表导出
        /// </summary>
        /// <param name="id">上传ID</param>
        public List<string> ExportWeekReport(string id)
        {
            #region 返回值初始化
            // code and message are locals. The call below overwrites them through out parameters
            // and the catch block sets them again, but the caller only receives the list of paths.
            string code = "0000";
            string message = "";
            #endregion

            // This runs outside the try block, so an exception thrown while querying reaches the
            // caller. The layout below reads dataList at indices 0 through 18, so a list shorter
            // than 19 entries makes an index lookup throw inside the try and produces an empty
            // result.
            WeekGasReportDetailModel dataInfo = QueryWeekGasData(id, out code, out message);

            // Each single quote in the ID is doubled before the ID goes into the string literal,
            // so a' becomes a'' inside the quotes. A null ID becomes an empty string.
            string sql = string.Format(@"select * from dbo.公司周报表记录 t where t.ID = '{0}'", (id ?? "").Replace("'", "''"));
            // The header fields all come from the first row of this result. When no row matches,
            // Rows[0] throws here, outside the try, and the caller gets the exception rather than
            // an empty list.
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);

            WeekGasReportModel info = new WeekGasReportModel();
            // These values fill only the two metadata rows of the sheet. Of the fields set here,
            // only the start date, end date, 统计人名称, 确认时间 and 确认人名称 appear in the output.
            info.ID = DBTool.ToString(table.Rows[0]["ID"]);
            info.公司名称 = DBTool.ToString(table.Rows[0]["公司名称"]);
            info.统计人名称 = DBTool.ToString(table.Rows[0]["统计人名称"]);
            // Uses the default format of DBTool.ToDateString. The start and end dates below pass
            // an explicit date-and-time pattern.
            info.统计时间 = DBTool.ToDateString(table.Rows[0]["统计时间"]);
            info.状态 = DBTool.ToString(table.Rows[0]["状态"]);
            info.起始日期 = DBTool.ToDateString(table.Rows[0]["起始日期"], "yyyy-MM-dd HH:mm:ss");
            // The end date goes through Convert.ToDateTime before formatting, unlike the start
            // date, so a DBNull end date throws an InvalidCastException here, outside the try.
            info.结束日期 = DBTool.ToDateString(Convert.ToDateTime(table.Rows[0]["结束日期"]), "yyyy-MM-dd HH:mm:ss");
            info.确认人名称 = DBTool.ToString(table.Rows[0]["确认人名称"]);
            info.确认时间 = DBTool.ToDateString(table.Rows[0]["确认时间"]);

            // The result list gains its single entry only after the workbook has been written to
            // disk. On any failure inside the try it comes back empty.
            List<string> returnUrlList = new List<string>();

            ////当前系统路径
            string exportPath = "";
            //创建文件夹
            string guid = Guid.NewGuid().ToString();

            // A new GUID per call gives every export its own folder, so two exports running at the
            // same time never write the same path. The path starts with a backslash and is
            // relative. The same relative path is returned to the caller, and only the absolute
            // form below is used to write the file.
            string downPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;

            // Appends the relative download path to the directory found by two GetParent steps
            // from the application base directory. FullName carries no trailing separator except
            // at a drive root, which is why downPath begins with its own backslash.
            exportPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @downPath;
            //查看文件夹是否存在，如果不存在则创建
            if (!Directory.Exists(exportPath))
            {
                // CreateDirectory also creates any missing parent folders along the path, so the
                // nested BufFile structure does not need to exist beforehand.
                Directory.CreateDirectory(exportPath);
            }

            //当前系统上传文件夹
            string uploadFile = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";
            //导出文件总链接路径
            string exportPath_下游单位气量报表 = exportPath + @"\绍兴燃气下游单位气量报表.xls";
            //返回的URL
            string returnUrl_下游单位气量报表 = downPath + @"\绍兴燃气下游单位气量报表.xls";

            // Everything from building the workbook to writing the file is inside this try. Any
            // exception, including an index or conversion failure on dataList, ends the export
            // with an empty list.
            try
            {
                #region 工作簿
                // HSSFWorkbook produces the legacy binary .xls format, which matches the .xls
                // extension in the output file name. All styles and fonts below must be created
                // from this same workbook instance.
                HSSFWorkbook wk_下游单位气量报表 = new HSSFWorkbook();
                //DocumentSummaryInformation
                DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                // Fills the document summary property set that Excel shows in the file properties.
                // The company value is a fixed string.
                dsi.Company = "TalsaRa";
                //SummaryInformation
                SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                // CreateDateTime takes the server's local clock at the moment of export.
                si.CreateDateTime = DateTime.Now;

                // Both property sets must be attached to the workbook before Write, or they are
                // not stored in the file.
                wk_下游单位气量报表.DocumentSummaryInformation = dsi;
                wk_下游单位气量报表.SummaryInformation = si;

                #region sheet
                // The sheet is kept as an HSSFSheet, because the border calls below use
                // SetEnclosedBorderOfRegion through this HSSF-typed reference.
                HSSFSheet sheet = wk_下游单位气量报表.CreateSheet("绍兴燃气下游单位气量报表") as HSSFSheet;
                #endregion
                #endregion

                #region 样式
                // This is the base style for the title. Bold 12-point text, centred both ways,
                // wrapped, with thin borders on all four sides. The grey variants below are cloned
                // from it.
                HSSFCellStyle titleStyle = wk_下游单位气量报表.CreateCellStyle() as HSSFCellStyle;
                HSSFFont titleFont = wk_下游单位气量报表.CreateFont() as HSSFFont;
                // Boldweight is a short, so the enum value is converted to Int16 before it is
                // assigned.
                titleFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                titleFont.FontName = "宋体";
                titleFont.FontHeightInPoints = 12;

                titleStyle.Alignment = HorizontalAlignment.Center;
                titleStyle.VerticalAlignment = VerticalAlignment.Center;
                titleStyle.WrapText = true;

                titleStyle.SetFont(titleFont);

                // A chained assignment that gives all four edges the same thin border in one
                // statement.
                titleStyle.BorderTop = titleStyle.BorderRight = titleStyle.BorderBottom = titleStyle.BorderLeft = BorderStyle.Thin;

                HSSFCellStyle titleStyle1 = wk_下游单位气量报表.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies the font, alignment and borders of the base style, so only
                // the fill needs to be set afterwards.
                titleStyle1.CloneStyleFrom(titleStyle);
                // The pattern foreground and background use the same 25% grey, so the LeastDots
                // fill shows as a flat grey behind the title.
                titleStyle1.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                titleStyle1.FillPattern = FillPattern.LeastDots;
                titleStyle1.FillBackgroundColor = HSSFColor.Grey25Percent.Index;

                HSSFCellStyle titleStyle2 = wk_下游单位气量报表.CreateCellStyle() as HSSFCellStyle;
                // This clones the grey title style and then clears all four borders, giving a grey
                // fill with no outline.
                titleStyle2.CloneStyleFrom(titleStyle1);
                titleStyle2.BorderBottom = titleStyle2.BorderLeft = titleStyle2.BorderRight = titleStyle2.BorderTop = BorderStyle.None;


                // This is the style used for every label and data cell in the sheet. Regular
                // 10-point font, thin borders, wrapped text, centred both ways.
                HSSFCellStyle contentStyle = wk_下游单位气量报表.CreateCellStyle() as HSSFCellStyle;
                HSSFFont contentFont = wk_下游单位气量报表.CreateFont() as HSSFFont;
                contentFont.FontName = "宋体";
                contentFont.FontHeightInPoints = 10;

                contentStyle.BorderTop = contentStyle.BorderRight = contentStyle.BorderBottom = contentStyle.BorderLeft = BorderStyle.Thin;

                contentStyle.WrapText = true;

                contentStyle.Alignment = HorizontalAlignment.Center;
                contentStyle.VerticalAlignment = VerticalAlignment.Center;

                contentStyle.SetFont(contentFont);

                HSSFCellStyle contentStyle1 = wk_下游单位气量报表.CreateCellStyle() as HSSFCellStyle;
                // A copy of the content style whose only change is left horizontal alignment.
                contentStyle1.CloneStyleFrom(contentStyle);
                contentStyle1.Alignment = HorizontalAlignment.Left;

                HSSFCellStyle contentStyle2 = wk_下游单位气量报表.CreateCellStyle() as HSSFCellStyle;
                // A copy of the content style with no borders on any side.
                contentStyle2.CloneStyleFrom(contentStyle);
                contentStyle2.BorderBottom = contentStyle2.BorderLeft = contentStyle2.BorderRight = contentStyle2.BorderTop = BorderStyle.None;

                #endregion

                #region 标题部分
                // rowIndex is the cursor for the current row. Each block moves it forward, and the
                // data blocks write at rowIndex+1 to rowIndex+3 without moving it, then jump ahead
                // by 5.
                int rowIndex = 0;

                string title1 = "绍兴市燃气有限公司气量抄见表";

                #region I row0
                // Only the top-left cell of the title is created and styled. The merge below makes
                // it cover rows 0 to 1 and columns 0 to 16.
                sheet.CreateRow(rowIndex).CreateCell(0).CellStyle = titleStyle1;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue(title1);

                // Columns 0 to 16 (17 columns) set the full width of the table. Every later row
                // divides this same span into merged groups.
                CellRangeAddress mergeRange_title1 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 16);
                sheet.AddMergedRegion(mergeRange_title1);
                // A merged region shows the borders of its cells, and only the anchor cell exists
                // and carries a style. This call draws a thin black outline around the whole
                // rectangle so the merged area looks boxed. The same pair of calls follows every
                // merge in the method.
                sheet.SetEnclosedBorderOfRegion(mergeRange_title1, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                // Advances by 2 because row 1 is covered by the title merge and must not get its
                // own cells.
                rowIndex = rowIndex + 2;
                #region II rpw1

                // Row 2 is split as label at columns 0–1, value at 2–9, label at 10–12, value at
                // 13–16. Row 3 below uses the same split.
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("抄见日期");

                CellRangeAddress mergeRange_title2_1 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet.AddMergedRegion(mergeRange_title2_1);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title2_1, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(2).CellStyle = contentStyle;
                // The period text is the two formatted dates joined by " 至 ". For example, start
                // 2023-01-02 00:00:00 and end 2023-01-08 23:59:59 give "2023-01-02 00:00:00 至
                // 2023-01-08 23:59:59".
                sheet.GetRow(rowIndex).GetCell(2).SetCellValue(info.起始日期 + " 至 " + info.结束日期);

                CellRangeAddress mergeRange_title2_2 = new CellRangeAddress(rowIndex, rowIndex, 2, 9);
                sheet.AddMergedRegion(mergeRange_title2_2);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title2_2, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(10).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(10).SetCellValue("统计人名称");

                CellRangeAddress mergeRange_title2_3 = new CellRangeAddress(rowIndex, rowIndex, 10, 12);
                sheet.AddMergedRegion(mergeRange_title2_3);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title2_3, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue(info.统计人名称);

                CellRangeAddress mergeRange_title2_4 = new CellRangeAddress(rowIndex, rowIndex, 13, 16);
                sheet.AddMergedRegion(mergeRange_title2_4);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title2_4, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region III row2

                // Row 3 holds the confirmation time and the confirming person, in the same column
                // layout as row 2.
                rowIndex++;
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("确认时间");

                CellRangeAddress mergeRange_title3_1 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet.AddMergedRegion(mergeRange_title3_1);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title3_1, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(2).CellStyle = contentStyle;
                // Uses the confirmation time already formatted by DBTool.ToDateString when info
                // was filled.
                sheet.GetRow(rowIndex).GetCell(2).SetCellValue(info.确认时间);

                CellRangeAddress mergeRange_title3_2 = new CellRangeAddress(rowIndex, rowIndex, 2, 9);
                sheet.AddMergedRegion(mergeRange_title3_2);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title3_2, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(10).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(10).SetCellValue("确认人名称");

                CellRangeAddress mergeRange_title3_3 = new CellRangeAddress(rowIndex, rowIndex, 10, 12);
                sheet.AddMergedRegion(mergeRange_title3_3);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title3_3, BorderStyle.Thin, HSSFColor.Black.Index);


                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue(info.确认人名称);

                CellRangeAddress mergeRange_title3_4 = new CellRangeAddress(rowIndex, rowIndex, 13, 16);
                sheet.AddMergedRegion(mergeRange_title3_4);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title3_4, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region IV row3
                // Row 4 is the header of the first reading block. A unit label sits in column 0,
                // and three group headings span columns 1–6, 7–12 and 13–16.
                rowIndex++;

                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("单位：标方");

                // The unit label is merged down over rows 4 and 5, so row 5 gets no cell in column
                // 0.
                CellRangeAddress mergeRange_title4_1 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 0);
                sheet.AddMergedRegion(mergeRange_title4_1);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title4_1, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("LNG");

                // Six columns hold three meters at two columns each. The group at 7–12 is also
                // three meters, and the group at 13–16 is two meters.
                CellRangeAddress mergeRange_title4_2 = new CellRangeAddress(rowIndex, rowIndex, 1, 6);
                sheet.AddMergedRegion(mergeRange_title4_2);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title4_2, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(7).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(7).SetCellValue("袍江门站");

                CellRangeAddress mergeRange_title4_3 = new CellRangeAddress(rowIndex, rowIndex, 7, 12);
                sheet.AddMergedRegion(mergeRange_title4_3);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title4_3, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue("柯桥（燃气）调压站");

                CellRangeAddress mergeRange_title4_4 = new CellRangeAddress(rowIndex, rowIndex, 13, 16);
                sheet.AddMergedRegion(mergeRange_title4_4);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title4_4, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region V row4
                // Row 5 names one meter per two-column pair. Below it, the left column of each
                // pair holds the 本期PV/上期PV value and the right column holds the 新表PV value for
                // that meter.
                rowIndex++;

                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("1#");

                CellRangeAddress mergeRange_title5_1 = new CellRangeAddress(rowIndex, rowIndex, 1, 2);
                sheet.AddMergedRegion(mergeRange_title5_1);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_1, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(3).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(3).SetCellValue("2#");

                CellRangeAddress mergeRange_title5_2 = new CellRangeAddress(rowIndex, rowIndex, 3, 4);
                sheet.AddMergedRegion(mergeRange_title5_2);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_2, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(5).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(5).SetCellValue("3#");

                CellRangeAddress mergeRange_title5_3 = new CellRangeAddress(rowIndex, rowIndex, 5, 6);
                sheet.AddMergedRegion(mergeRange_title5_3);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_3, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(7).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(7).SetCellValue("FIQ(102)");

                CellRangeAddress mergeRange_title5_4 = new CellRangeAddress(rowIndex, rowIndex, 7, 8);
                sheet.AddMergedRegion(mergeRange_title5_4);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_4, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(9).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(9).SetCellValue("FIQ(103)");

                CellRangeAddress mergeRange_title5_5 = new CellRangeAddress(rowIndex, rowIndex, 9, 10);
                sheet.AddMergedRegion(mergeRange_title5_5);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_5, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(11).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(11).SetCellValue("FIQ(104)");

                CellRangeAddress mergeRange_title5_6 = new CellRangeAddress(rowIndex, rowIndex, 11, 12);
                sheet.AddMergedRegion(mergeRange_title5_6);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_6, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue("FIQ(404)");

                CellRangeAddress mergeRange_title5_7 = new CellRangeAddress(rowIndex, rowIndex, 13, 14);
                sheet.AddMergedRegion(mergeRange_title5_7);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_7, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(15).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(15).SetCellValue("FIQ(405)");

                CellRangeAddress mergeRange_title5_8 = new CellRangeAddress(rowIndex, rowIndex, 15, 16);
                sheet.AddMergedRegion(mergeRange_title5_8);
                sheet.SetEnclosedBorderOfRegion(mergeRange_title5_8, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region VI row5
                // rowIndex is now 6. The block fills four rows: current readings at 6, previous
                // readings at 7, per-meter subtotals at 8 and group totals at 9. All four rows are
                // created here so the loop can fetch them with GetRow, which gives null for a row
                // never created.
                rowIndex++;
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("本期抄见");

                sheet.CreateRow(rowIndex + 1);

                sheet.GetRow(rowIndex + 1).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(0).SetCellValue("上期抄见");

                sheet.CreateRow(rowIndex + 2);

                sheet.GetRow(rowIndex + 2).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 2).GetCell(0).SetCellValue("小计");

                sheet.CreateRow(rowIndex + 3);

                sheet.GetRow(rowIndex + 3).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(0).SetCellValue("合计");


                //单位：标方的前6个内容  共3行
                for (int i = 0; i < 6; i++)
                {
                    // dataList entries 0 to 5 map to column pairs (2i+1, 2i+2). For example, i = 0
                    // fills columns 1–2 and i = 4 fills columns 9–10. This covers the first two
                    // groups, three meters each.
                    sheet.GetRow(rowIndex).CreateCell(2 * i + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * i + 1).SetCellValue(dataInfo.dataList[i].本期PV);
                    sheet.GetRow(rowIndex).CreateCell(2 * i + 2).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * i + 2).SetCellValue(dataInfo.dataList[i].本期新表PV);

                    sheet.GetRow(rowIndex + 1).CreateCell(2 * i + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * i + 1).SetCellValue(dataInfo.dataList[i].上期PV);
                    sheet.GetRow(rowIndex + 1).CreateCell(2 * i + 2).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * i + 2).SetCellValue(dataInfo.dataList[i].上期新表PV);

                    sheet.GetRow(rowIndex + 2).CreateCell(2 * i + 1).CellStyle = contentStyle;
                    // The subtotal is 本期PV + 本期新表PV − 上期PV − 上期新表PV, each converted to Int32. For
                    // example, 1500 + 200 − 1200 − 100 gives 400. A value that Convert.ToInt32
                    // cannot parse throws, and the catch block then aborts the whole export.
                    sheet.GetRow(rowIndex + 2).GetCell(2 * i + 1).SetCellValue(Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV));

                    // The subtotal is written only into the left cell of the pair. The merge
                    // stretches it over both columns of the meter.
                    CellRangeAddress mergeRange = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 2 * i + 1, 2 * i + 2);
                    sheet.AddMergedRegion(mergeRange);
                    sheet.SetEnclosedBorderOfRegion(mergeRange, BorderStyle.Thin, HSSFColor.Black.Index);
                }

                //柯桥（燃气）调压站的4个  
                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                // The last group does not follow the loop's index pattern. Entries 9 and 10 fill
                // columns 13–14 and 15–16, while entries 6 to 8 are placed in the second block.
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue(dataInfo.dataList[9].本期PV);
                sheet.GetRow(rowIndex).CreateCell(14).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(14).SetCellValue(dataInfo.dataList[9].本期新表PV);
                sheet.GetRow(rowIndex).CreateCell(15).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(15).SetCellValue(dataInfo.dataList[10].本期PV);
                sheet.GetRow(rowIndex).CreateCell(16).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(16).SetCellValue(dataInfo.dataList[10].本期新表PV);

                sheet.GetRow(rowIndex + 2).CreateCell(13).CellStyle = contentStyle;
                // Subtotal for entry 9, using the same four-term formula, placed at columns 13–14
                // of the subtotal row.
                sheet.GetRow(rowIndex + 2).GetCell(13).SetCellValue(Convert.ToInt32(dataInfo.dataList[9].本期PV) + Convert.ToInt32(dataInfo.dataList[9].本期新表PV) - Convert.ToInt32(dataInfo.dataList[9].上期PV) - Convert.ToInt32(dataInfo.dataList[9].上期新表PV));

                CellRangeAddress mergeRange2 = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 13, 14);
                sheet.AddMergedRegion(mergeRange2);
                sheet.SetEnclosedBorderOfRegion(mergeRange2, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex + 2).CreateCell(15).CellStyle = contentStyle;
                // Subtotal for entry 10, placed at columns 15–16.
                sheet.GetRow(rowIndex + 2).GetCell(15).SetCellValue(Convert.ToInt32(dataInfo.dataList[10].本期PV) + Convert.ToInt32(dataInfo.dataList[10].本期新表PV) - Convert.ToInt32(dataInfo.dataList[10].上期PV) - Convert.ToInt32(dataInfo.dataList[10].上期新表PV));

                CellRangeAddress mergeRange3 = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 15, 16);
                sheet.AddMergedRegion(mergeRange3);
                sheet.SetEnclosedBorderOfRegion(mergeRange3, BorderStyle.Thin, HSSFColor.Black.Index);


                sheet.GetRow(rowIndex + 1).CreateCell(13).CellStyle = contentStyle;
                // Previous readings for entries 9 and 10 go in row rowIndex+1, in the same columns
                // as their current readings.
                sheet.GetRow(rowIndex + 1).GetCell(13).SetCellValue(dataInfo.dataList[9].上期PV);
                sheet.GetRow(rowIndex + 1).CreateCell(14).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(14).SetCellValue(dataInfo.dataList[9].上期新表PV);
                sheet.GetRow(rowIndex + 1).CreateCell(15).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(15).SetCellValue(dataInfo.dataList[10].上期PV);
                sheet.GetRow(rowIndex + 1).CreateCell(16).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(16).SetCellValue(dataInfo.dataList[10].上期新表PV);

                // Each sum is the group total of the subtotals in one heading group, written to
                // the total row at rowIndex+3.
                int sum1 = 0;
                int sum2 = 0;
                int sum3 = 0;
                for (int i = 0; i < 3; i++)
                {
                    // sum1 adds the subtotals of entries 0 to 2, the group at columns 1–6. For
                    // example, subtotals 400, 250 and 0 give 650.
                    sum1 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }
                sheet.GetRow(rowIndex + 3).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(1).SetCellValue(sum1);

                // The group total spans the whole group width, columns 1 to 6.
                CellRangeAddress mergeRange4 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 1, 6);
                sheet.AddMergedRegion(mergeRange4);
                sheet.SetEnclosedBorderOfRegion(mergeRange4, BorderStyle.Thin, HSSFColor.Black.Index);


                for (int i = 3; i < 6; i++)
                {
                    // sum2 adds the subtotals of entries 3 to 5, the group at columns 7–12.
                    sum2 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }
                sheet.GetRow(rowIndex + 3).CreateCell(7).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(7).SetCellValue(sum2);

                CellRangeAddress mergeRange5 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 7, 12);
                sheet.AddMergedRegion(mergeRange5);
                sheet.SetEnclosedBorderOfRegion(mergeRange5, BorderStyle.Thin, HSSFColor.Black.Index);

                // sum3 covers only entries 9 and 10, matching the two meters shown under columns
                // 13–16.
                for (int i = 9; i < 11; i++)
                {
                    sum3 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }
                sheet.GetRow(rowIndex + 3).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(13).SetCellValue(sum3);

                CellRangeAddress mergeRange6 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 13, 16);
                sheet.AddMergedRegion(mergeRange6);
                sheet.SetEnclosedBorderOfRegion(mergeRange6, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region VII row8
                // Moves from 6 to 11. Rows 6 to 9 were used, so row 10 stays empty as a gap before
                // the second block.
                rowIndex += 5;
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("单位：标方");

                // As in the first block, the unit label covers the header row and the meter-name
                // row below it.
                CellRangeAddress mergeRange7 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 0);
                sheet.AddMergedRegion(mergeRange7);
                sheet.SetEnclosedBorderOfRegion(mergeRange7, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                // The second block keeps the same three-group split of columns (1–6, 7–12, 13–16)
                // as the first.
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("东湖调压站");

                CellRangeAddress mergeRange8 = new CellRangeAddress(rowIndex, rowIndex, 1, 6);
                sheet.AddMergedRegion(mergeRange8);
                sheet.SetEnclosedBorderOfRegion(mergeRange8, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(7).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(7).SetCellValue("三锦（工业）调压站");

                CellRangeAddress mergeRange9 = new CellRangeAddress(rowIndex, rowIndex, 7, 12);
                sheet.AddMergedRegion(mergeRange9);
                sheet.SetEnclosedBorderOfRegion(mergeRange9, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue("滨海（燃气）调压站");

                CellRangeAddress mergeRange10 = new CellRangeAddress(rowIndex, rowIndex, 13, 16);
                sheet.AddMergedRegion(mergeRange10);
                sheet.SetEnclosedBorderOfRegion(mergeRange10, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region VIII row9
                // Row 12 holds the meter names of the second block, each over a two-column pair.
                rowIndex++;

                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("FIQ(301)");

                CellRangeAddress mergeRange11 = new CellRangeAddress(rowIndex, rowIndex, 1, 2);
                sheet.AddMergedRegion(mergeRange11);
                sheet.SetEnclosedBorderOfRegion(mergeRange11, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(3).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(3).SetCellValue("FIQ(302)");

                CellRangeAddress mergeRange12 = new CellRangeAddress(rowIndex, rowIndex, 3, 4);
                sheet.AddMergedRegion(mergeRange12);
                sheet.SetEnclosedBorderOfRegion(mergeRange12, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(5).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(5).SetCellValue("FIQ(303)");

                CellRangeAddress mergeRange13 = new CellRangeAddress(rowIndex, rowIndex, 5, 6);
                sheet.AddMergedRegion(mergeRange13);
                sheet.SetEnclosedBorderOfRegion(mergeRange13, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(7).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(7).SetCellValue("FIQ(1601)");

                CellRangeAddress mergeRange14 = new CellRangeAddress(rowIndex, rowIndex, 7, 8);
                sheet.AddMergedRegion(mergeRange14);
                sheet.SetEnclosedBorderOfRegion(mergeRange14, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(9).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(9).SetCellValue("FIQ(1602)");

                CellRangeAddress mergeRange15 = new CellRangeAddress(rowIndex, rowIndex, 9, 10);
                sheet.AddMergedRegion(mergeRange15);
                sheet.SetEnclosedBorderOfRegion(mergeRange15, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(11).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(11).SetCellValue("FIQ(1603)");

                CellRangeAddress mergeRange16 = new CellRangeAddress(rowIndex, rowIndex, 11, 12);
                sheet.AddMergedRegion(mergeRange16);
                sheet.SetEnclosedBorderOfRegion(mergeRange16, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue("FIQ(904)");

                CellRangeAddress mergeRange17 = new CellRangeAddress(rowIndex, rowIndex, 13, 14);
                sheet.AddMergedRegion(mergeRange17);
                sheet.SetEnclosedBorderOfRegion(mergeRange17, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(15).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(15).SetCellValue("FIQ(905)");

                CellRangeAddress mergeRange18 = new CellRangeAddress(rowIndex, rowIndex, 15, 16);
                sheet.AddMergedRegion(mergeRange18);
                sheet.SetEnclosedBorderOfRegion(mergeRange18, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region IX row10

                // rowIndex is 13. Rows 13 to 16 hold current readings, previous readings,
                // subtotals and group totals, in the same order as the first block.
                rowIndex++;
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("本期抄见");


                sheet.CreateRow(rowIndex + 1);

                sheet.GetRow(rowIndex + 1).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(0).SetCellValue("上期抄见");


                sheet.CreateRow(rowIndex + 2);

                sheet.GetRow(rowIndex + 2).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 2).GetCell(0).SetCellValue("小计");


                sheet.CreateRow(rowIndex + 3);

                sheet.GetRow(rowIndex + 3).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(0).SetCellValue("合计");

                // sum4 totals the first group of this block while its subtotals are being written.
                int sum4 = 0;
                //东湖调压站的前3个
                for (int i = 6; i < 9; i++)
                {
                    // Entries 6 to 8 are shifted by 6 to reuse the pair pattern from column 1. For
                    // example, entry 7 fills columns 3–4.
                    sheet.GetRow(rowIndex).CreateCell(2 * (i - 6) + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * (i - 6) + 1).SetCellValue(dataInfo.dataList[i].本期PV);
                    sheet.GetRow(rowIndex).CreateCell(2 * (i - 6) + 2).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * (i - 6) + 2).SetCellValue(dataInfo.dataList[i].本期新表PV);

                    sheet.GetRow(rowIndex + 1).CreateCell(2 * (i - 6) + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * (i - 6) + 1).SetCellValue(dataInfo.dataList[i].上期PV);
                    sheet.GetRow(rowIndex + 1).CreateCell(2 * (i - 6) + 2).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * (i - 6) + 2).SetCellValue(dataInfo.dataList[i].上期新表PV);

                    sheet.GetRow(rowIndex + 2).CreateCell(2 * (i - 6) + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 2).GetCell(2 * (i - 6) + 1).SetCellValue(Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV));

                    CellRangeAddress mergeRange = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 2 * (i - 6) + 1, 2 * (i - 6) + 2);
                    sheet.AddMergedRegion(mergeRange);
                    sheet.SetEnclosedBorderOfRegion(mergeRange, BorderStyle.Thin, HSSFColor.Black.Index);

                    // Adds the same four-term value that was just written as this meter's
                    // subtotal, so the group total always equals the sum of the subtotals shown.
                    sum4 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }


                sheet.GetRow(rowIndex + 3).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(1).SetCellValue(sum4);

                CellRangeAddress mergeRange21 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 1, 6);
                sheet.AddMergedRegion(mergeRange21);
                sheet.SetEnclosedBorderOfRegion(mergeRange21, BorderStyle.Thin, HSSFColor.Black.Index);

                int sum5 = 0;
                //三锦（工业）调压站的后3个
                for (int i = 13; i < 16; i++)
                {
                    // Entries 13 to 15 start at column 7. For example, entry 14 gives 2·1+7 = 9
                    // and fills columns 9–10.
                    sheet.GetRow(rowIndex).CreateCell(2 * (i - 13) + 7).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * (i - 13) + 7).SetCellValue(dataInfo.dataList[i].本期PV);
                    sheet.GetRow(rowIndex).CreateCell(2 * (i - 13) + 8).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * (i - 13) + 8).SetCellValue(dataInfo.dataList[i].本期新表PV);

                    sheet.GetRow(rowIndex + 1).CreateCell(2 * (i - 13) + 7).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * (i - 13) + 7).SetCellValue(dataInfo.dataList[i].上期PV);
                    sheet.GetRow(rowIndex + 1).CreateCell(2 * (i - 13) + 8).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * (i - 13) + 8).SetCellValue(dataInfo.dataList[i].上期新表PV);

                    sheet.GetRow(rowIndex + 2).CreateCell(2 * (i - 13) + 7).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 2).GetCell(2 * (i - 13) + 7).SetCellValue(Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV));

                    CellRangeAddress mergeRange = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 2 * (i - 13) + 7, 2 * (i - 13) + 8);
                    sheet.AddMergedRegion(mergeRange);
                    sheet.SetEnclosedBorderOfRegion(mergeRange, BorderStyle.Thin, HSSFColor.Black.Index);

                    // sum5 accumulates the subtotals of entries 13 to 15 for the middle group
                    // total.
                    sum5 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }

                sheet.GetRow(rowIndex + 3).CreateCell(7).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(7).SetCellValue(sum5);

                CellRangeAddress mergeRange22 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 7, 12);
                sheet.AddMergedRegion(mergeRange22);
                sheet.SetEnclosedBorderOfRegion(mergeRange22, BorderStyle.Thin, HSSFColor.Black.Index);


                //滨海（燃气）调压站 的后4个  
                sheet.GetRow(rowIndex).CreateCell(13).CellStyle = contentStyle;
                // The last group of the second block uses entries 11 and 12, set by hand at
                // columns 13–14 and 15–16 as in the first block.
                sheet.GetRow(rowIndex).GetCell(13).SetCellValue(dataInfo.dataList[11].本期PV);
                sheet.GetRow(rowIndex).CreateCell(14).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(14).SetCellValue(dataInfo.dataList[11].本期新表PV);
                sheet.GetRow(rowIndex).CreateCell(15).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(15).SetCellValue(dataInfo.dataList[12].本期PV);
                sheet.GetRow(rowIndex).CreateCell(16).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(16).SetCellValue(dataInfo.dataList[12].本期新表PV);

                sheet.GetRow(rowIndex + 2).CreateCell(13).CellStyle = contentStyle;
                // Subtotal for entry 11, merged across columns 13–14.
                sheet.GetRow(rowIndex + 2).GetCell(13).SetCellValue(Convert.ToInt32(dataInfo.dataList[11].本期PV) + Convert.ToInt32(dataInfo.dataList[11].本期新表PV) - Convert.ToInt32(dataInfo.dataList[11].上期PV) - Convert.ToInt32(dataInfo.dataList[11].上期新表PV));

                CellRangeAddress mergeRange23 = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 13, 14);
                sheet.AddMergedRegion(mergeRange23);
                sheet.SetEnclosedBorderOfRegion(mergeRange23, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex + 2).CreateCell(15).CellStyle = contentStyle;
                // Subtotal for entry 12, merged across columns 15–16.
                sheet.GetRow(rowIndex + 2).GetCell(15).SetCellValue(Convert.ToInt32(dataInfo.dataList[12].本期PV) + Convert.ToInt32(dataInfo.dataList[12].本期新表PV) - Convert.ToInt32(dataInfo.dataList[12].上期PV) - Convert.ToInt32(dataInfo.dataList[12].上期新表PV));

                CellRangeAddress mergeRange24 = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 15, 16);
                sheet.AddMergedRegion(mergeRange24);
                sheet.SetEnclosedBorderOfRegion(mergeRange24, BorderStyle.Thin, HSSFColor.Black.Index);


                sheet.GetRow(rowIndex + 1).CreateCell(13).CellStyle = contentStyle;
                // Previous readings for entries 11 and 12 in row rowIndex+1.
                sheet.GetRow(rowIndex + 1).GetCell(13).SetCellValue(dataInfo.dataList[11].上期PV);
                sheet.GetRow(rowIndex + 1).CreateCell(14).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(14).SetCellValue(dataInfo.dataList[11].上期新表PV);
                sheet.GetRow(rowIndex + 1).CreateCell(15).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(15).SetCellValue(dataInfo.dataList[12].上期PV);
                sheet.GetRow(rowIndex + 1).CreateCell(16).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(16).SetCellValue(dataInfo.dataList[12].上期新表PV);

                int sum6 = 0;
                for (int i = 11; i < 13; i++)
                {
                    // sum6 adds the subtotals of entries 11 and 12 for the group total at columns
                    // 13–16.
                    sum6 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }
                sheet.GetRow(rowIndex + 3).CreateCell(13).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(13).SetCellValue(sum6);

                CellRangeAddress mergeRange25 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 13, 16);
                sheet.AddMergedRegion(mergeRange25);
                sheet.SetEnclosedBorderOfRegion(mergeRange25, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region X row13
                // Moves from 13 to 18. Rows 13 to 16 were used, so row 17 is the gap before the
                // third block.
                rowIndex += 5;

                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("单位：标方");


                CellRangeAddress mergeRange26 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 0);
                sheet.AddMergedRegion(mergeRange26);
                sheet.SetEnclosedBorderOfRegion(mergeRange26, BorderStyle.Thin, HSSFColor.Black.Index);


                // The third block has only the left group. Columns 7 to 16 of its rows stay empty.
                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("三锦（城市）调压站");

                CellRangeAddress mergeRange27 = new CellRangeAddress(rowIndex, rowIndex, 1, 6);
                sheet.AddMergedRegion(mergeRange27);
                sheet.SetEnclosedBorderOfRegion(mergeRange27, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region XI row14

                // Row 19 holds the three meter names of the third block.
                rowIndex++;
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue("FIQ(1604)");

                CellRangeAddress mergeRange28 = new CellRangeAddress(rowIndex, rowIndex, 1, 2);
                sheet.AddMergedRegion(mergeRange28);
                sheet.SetEnclosedBorderOfRegion(mergeRange28, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(3).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(3).SetCellValue("FIQ(1605)");

                CellRangeAddress mergeRange29 = new CellRangeAddress(rowIndex, rowIndex, 3, 4);
                sheet.AddMergedRegion(mergeRange29);
                sheet.SetEnclosedBorderOfRegion(mergeRange29, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(5).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(5).SetCellValue("FIQ(1606)");

                CellRangeAddress mergeRange30 = new CellRangeAddress(rowIndex, rowIndex, 5, 6);
                sheet.AddMergedRegion(mergeRange30);
                sheet.SetEnclosedBorderOfRegion(mergeRange30, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region XII row15
                // rowIndex is 20. Rows 20 to 23 hold the readings, previous readings, subtotals
                // and group total of the third block.
                rowIndex++;
                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("本期抄见");


                sheet.CreateRow(rowIndex + 1);

                sheet.GetRow(rowIndex + 1).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 1).GetCell(0).SetCellValue("上期抄见");


                sheet.CreateRow(rowIndex + 2);

                sheet.GetRow(rowIndex + 2).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 2).GetCell(0).SetCellValue("小计");


                sheet.CreateRow(rowIndex + 3);

                sheet.GetRow(rowIndex + 3).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(0).SetCellValue("合计");

                int sum7 = 0;
                //三锦（城市）调压站的3个
                for (int i = 16; i < 19; i++)
                {
                    // Entries 16 to 18 are shifted by 16. For example, entry 18 fills columns 5–6.
                    // Index 18 is the highest dataList position the report reads.
                    sheet.GetRow(rowIndex).CreateCell(2 * (i - 16) + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * (i - 16) + 1).SetCellValue(dataInfo.dataList[i].本期PV);
                    sheet.GetRow(rowIndex).CreateCell(2 * (i - 16) + 2).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex).GetCell(2 * (i - 16) + 2).SetCellValue(dataInfo.dataList[i].本期新表PV);

                    sheet.GetRow(rowIndex + 1).CreateCell(2 * (i - 16) + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * (i - 16) + 1).SetCellValue(dataInfo.dataList[i].上期PV);
                    sheet.GetRow(rowIndex + 1).CreateCell(2 * (i - 16) + 2).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 1).GetCell(2 * (i - 16) + 2).SetCellValue(dataInfo.dataList[i].上期新表PV);

                    sheet.GetRow(rowIndex + 2).CreateCell(2 * (i - 16) + 1).CellStyle = contentStyle;
                    sheet.GetRow(rowIndex + 2).GetCell(2 * (i - 16) + 1).SetCellValue(Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV));

                    CellRangeAddress mergeRange = new CellRangeAddress(rowIndex + 2, rowIndex + 2, 2 * (i - 16) + 1, 2 * (i - 16) + 2);
                    sheet.AddMergedRegion(mergeRange);
                    sheet.SetEnclosedBorderOfRegion(mergeRange, BorderStyle.Thin, HSSFColor.Black.Index);

                    // sum7 is the only group total of the third block.
                    sum7 += Convert.ToInt32(dataInfo.dataList[i].本期PV) + Convert.ToInt32(dataInfo.dataList[i].本期新表PV) - Convert.ToInt32(dataInfo.dataList[i].上期PV) - Convert.ToInt32(dataInfo.dataList[i].上期新表PV);
                }


                sheet.GetRow(rowIndex + 3).CreateCell(1).CellStyle = contentStyle;
                sheet.GetRow(rowIndex + 3).GetCell(1).SetCellValue(sum7);

                CellRangeAddress mergeRange31 = new CellRangeAddress(rowIndex + 3, rowIndex + 3, 1, 6);
                sheet.AddMergedRegion(mergeRange31);
                sheet.SetEnclosedBorderOfRegion(mergeRange31, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                #region XIII row18

                // Moves from 20 to 25, leaving row 24 empty before the grand total.
                rowIndex += 5;

                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("总计");


                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                // The grand total is read from the 总计 field of entry 0 as supplied. It is not
                // computed from the group sums built above.
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue(dataInfo.dataList[0].总计);

                // The grand total spans every data column, 1 through 16.
                CellRangeAddress mergeRange32 = new CellRangeAddress(rowIndex, rowIndex, 1, 16);
                sheet.AddMergedRegion(mergeRange32);
                sheet.SetEnclosedBorderOfRegion(mergeRange32, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                // Row 26 starts the remark area.
                rowIndex++;

                #region XIV row20

                sheet.CreateRow(rowIndex);

                sheet.GetRow(rowIndex).CreateCell(0).CellStyle = contentStyle;
                sheet.GetRow(rowIndex).GetCell(0).SetCellValue("备注");


                // The remark label and its text are both merged over three rows (26 to 28), so
                // rows 27 and 28 never get cells of their own.
                CellRangeAddress mergeRange33 = new CellRangeAddress(rowIndex, rowIndex + 2, 0, 0);
                sheet.AddMergedRegion(mergeRange33);
                sheet.SetEnclosedBorderOfRegion(mergeRange33, BorderStyle.Thin, HSSFColor.Black.Index);

                sheet.GetRow(rowIndex).CreateCell(1).CellStyle = contentStyle;
                // The remark text comes from the 备注 field of entry 0. Wrap text in the content
                // style lets long text fill the three-row box.
                sheet.GetRow(rowIndex).GetCell(1).SetCellValue(dataInfo.dataList[0].备注);

                CellRangeAddress mergeRange34 = new CellRangeAddress(rowIndex, rowIndex + 2, 1, 16);
                sheet.AddMergedRegion(mergeRange34);
                sheet.SetEnclosedBorderOfRegion(mergeRange34, BorderStyle.Thin, HSSFColor.Black.Index);

                #endregion

                // FileMode.Create overwrites an existing file. The GUID folder is new, so in
                // practice the file is always created fresh.
                FileStream fs_下游单位气量报表 = new FileStream(exportPath_下游单位气量报表, System.IO.FileMode.Create);
                wk_下游单位气量报表.Write(fs_下游单位气量报表);
                fs_下游单位气量报表.Close();
                // The returned path is the relative download path, not the absolute path written
                // to disk, so the caller has to resolve it against the same root.
                returnUrlList.Add(returnUrl_下游单位气量报表);
                #endregion
            }
            catch (Exception ex)
            {
                // The error code and message are recorded only in these locals. The caller sees
                // the failure as an empty list.
                code = "13002";
                message = ex.Message;
                return returnUrlList;
            }

            // On success the list holds exactly one relative path to the written .xls file.
            return returnUrlList;
        }
        #endregion
    }
}
