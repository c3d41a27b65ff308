// using BaseCommon; (no part declares it)
using CityServer.DataTypes;
using CityServer.Lawer;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
// using P2F2L_Mapgis_Dll; (no part declares it)
using System;
using System.Collections.Generic;
using System.Web;
// using PeldaviaCyber.Application.PIPP.Interface; (no part declares it)
using Peldavia.MapGISCitySvr.Lawer;
using System.Data.SqlClient;
using System.IO;
// using PeldaviaCyber.Application.CoreService.Support; (no part declares it)
// using PeldaviaCyber.Application.AppQueryService.Common.Manager; (no part declares it)
// using PeldaviaCyber.Application.TFCommprocess.Manager; (no part declares it)
using TelnoDex;

namespace EvleVel
{
    public partial class GasManageOper
    {
       
        /// <summary>
        /// 导出周结算单
        /// </summary>
        /// <param name="id"></param>
        /// <param name="depart"></param>
        /// <returns></returns>
        public List<string> ExportCheckBill(string id, string depart)
        {
            // Both variables are passed to GetCheckBill as out arguments, so whatever that call
            // assigns replaces these starting values before anything here reads them.
            string liRecode = "0000";
            string lsRecode = "";
            // This list is the method's only result. It gets at most one entry: the relative path
            // of the workbook written by whichever depart branch matched. An unmatched depart, or
            // a failure caught inside a try branch, leaves it empty, because each Add comes after
            // the write.
            List<string> filePathList = new List<string>();
            // The bill is fetched before any folder or workbook is built. Every branch below reads
            // its fields, and its three date fields are rewritten in place on this object before
            // any branch runs.
            WeekGasCheckBillModel wearkGas =GetCheckBill(id, depart, out liRecode, out lsRecode);
            string tempFolderRoot = "";
            // Each call gets a new Guid folder name. Two exports for the same depart produce the
            // same file name, and the separate folders keep them from writing over each other.
            string tempFolderName = Guid.NewGuid().ToString();
            // zipFolderPath is relative and begins with a backslash. It is appended to the
            // absolute root on the next line and is also reused as-is to build the path handed
            // back to the caller.
            string zipFolderPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + tempFolderName;
            // The root comes from two Directory.GetParent calls starting at the application base
            // directory. The relative folder is then joined by plain string concatenation, not
            // Path.Combine, which is why every fragment carries its own leading backslash.
            tempFolderRoot = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + zipFolderPath;
            //创建一级目录
            if (!System.IO.Directory.Exists(tempFolderRoot))
            {
                // CreateDirectory also builds any missing intermediate folders under the root, so
                // the whole chain appears in this one call.
                System.IO.Directory.CreateDirectory(tempFolderRoot);
            }
            // depart is embedded verbatim in the file name. A depart containing a character that a
            // Windows file name cannot hold would make the FileStream open in the matching branch
            // fail.
            string templateName = @"\绍兴燃气" + depart + "周结算单.xls";
            // templatePath is the absolute location the workbook is written to. filePath on the
            // next line names the same file relative to the root, and only filePath is reported
            // back.
            string templatePath = tempFolderRoot + templateName;
            string filePath = zipFolderPath + @"\绍兴燃气" + depart + "周结算单.xls";
            string root = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            // HSSFWorkbook writes the binary .xls format, which matches the .xls extension chosen
            // above; an .xlsx name would need an XSSF workbook instead.
            HSSFWorkbook work = new HSSFWorkbook();

            // The document summary and summary property sets are attached to the workbook, so the
            // saved file carries its own company, author and creation-time metadata.
            // CreateDateTime takes the server's local clock.
            DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
            dsi.Company = "DemoSoft";
            SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
            si.Author = "DemoSoft";
            si.LastAuthor = "DemoSoft";
            si.CreateDateTime = DateTime.Now; 
            work.DocumentSummaryInformation = dsi;
            work.SummaryInformation = si;

            // The sheet name is built from depart, so it must satisfy the workbook's sheet-name
            // rules, such as Excel's 31-character limit. This call sits before every try block, so
            // if the name is rejected the exception is not caught inside this method.
            HSSFSheet sheet = work.CreateSheet("绍兴燃气" + depart + "周结算单") as HSSFSheet;

           
            // style is bold, 12-point, centred, wrapped and bordered on all four sides. It is used
            // for the row labels in column 0 and for the heading cells of each table.
            HSSFCellStyle style = work.CreateCellStyle() as HSSFCellStyle;

            // Whatever its name says, boldFont15 is set to 12 points. It is the only font here
            // given a bold weight.
            HSSFFont boldFont15 = work.CreateFont() as HSSFFont;
            // Boldweight is a short property, which is why the enum value is converted with
            // Convert.ToInt16.
            boldFont15.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
            boldFont15.FontName = "宋体";
            boldFont15.FontHeightInPoints = 12;
                       
            style.Alignment = HorizontalAlignment.Center;
            style.VerticalAlignment = VerticalAlignment.Center;
            style.WrapText = true;
            style.SetFont(boldFont15);
            style.BorderLeft = BorderStyle.Thin;
            style.BorderBottom = BorderStyle.Thin;
            style.BorderRight = BorderStyle.Thin;
            style.BorderTop = BorderStyle.Thin;

            HSSFCellStyle style1 = work.CreateCellStyle() as HSSFCellStyle;
            style1.CloneStyleFrom(style);
            style1.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index; 
            style1.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
            style1.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;


            // style2 is the title style: centred, wrapped and 18-point, with no borders of its
            // own.
            HSSFCellStyle style2 = work.CreateCellStyle() as HSSFCellStyle;

            // boldFont18 sets no Boldweight, so the title text renders at normal weight despite
            // the variable name.
            HSSFFont boldFont18 = work.CreateFont() as HSSFFont;
            boldFont18.FontName = "宋体";
            boldFont18.FontHeightInPoints = 18;

            style2.WrapText = true;
            style2.Alignment = HorizontalAlignment.Center;
            style2.VerticalAlignment = VerticalAlignment.Center;
            style2.SetFont(boldFont18);

            // style3 is the general bordered data style: centred, wrapped, with an 11-point
            // regular font. Most value cells and sub-headings use it, and styles 5 through 9 are
            // cloned from it, so a change to it carries into all of them.
            HSSFCellStyle style3 = work.CreateCellStyle() as HSSFCellStyle;
            HSSFFont boldFont9 = work.CreateFont() as HSSFFont;
            boldFont9.FontName = "宋体";
            boldFont9.FontHeightInPoints = 11;
            style3.BorderLeft = BorderStyle.Thin;
            style3.BorderBottom = BorderStyle.Thin;
            style3.BorderRight = BorderStyle.Thin;
            style3.BorderTop = BorderStyle.Thin;
            style3.WrapText = true;
            style3.Alignment = HorizontalAlignment.Center;
            style3.VerticalAlignment = VerticalAlignment.Center;
            style3.SetFont(boldFont9);

            // style4 matches style3 except for its 10-point font. Only the meter-reading cells of
            // the reading-table branches use it, where several narrow columns need smaller text.
            HSSFCellStyle style4 = work.CreateCellStyle() as HSSFCellStyle;
            HSSFFont boldFont10 = work.CreateFont() as HSSFFont;
            boldFont10.FontName = "宋体";
            boldFont10.FontHeightInPoints = 10;
            style4.BorderLeft = BorderStyle.Thin;
            style4.BorderBottom = BorderStyle.Thin;
            style4.BorderRight = BorderStyle.Thin;
            style4.BorderTop = BorderStyle.Thin;
            style4.WrapText = true;
            style4.Alignment = HorizontalAlignment.Center;
            style4.VerticalAlignment = VerticalAlignment.Center;
            style4.SetFont(boldFont10);
            
            // CloneStyleFrom copies alignment, borders and font from style3, so each clone sets
            // only what differs. style5 is right-aligned with every border removed, and it carries
            // the unit note and the compile-date line that sit outside the table grid.
            HSSFCellStyle style5 = work.CreateCellStyle() as HSSFCellStyle;
            style5.CloneStyleFrom(style3);
            style5.Alignment = HorizontalAlignment.Right;
            style5.BorderLeft = BorderStyle.None;
            style5.BorderBottom = BorderStyle.None;
            style5.BorderRight = BorderStyle.None;
            style5.BorderTop = BorderStyle.None;

            // style6 keeps style3's four borders but aligns left, so the long remark text in a
            // wide merged row starts at the left edge.
            HSSFCellStyle style6 = work.CreateCellStyle() as HSSFCellStyle;
            style6.CloneStyleFrom(style3);
            style6.Alignment = HorizontalAlignment.Left;

            // style7 keeps only the right border. Rows whose last column holds no value get it on
            // that column so the table's right edge still draws a continuous line.
            HSSFCellStyle style7 = work.CreateCellStyle() as HSSFCellStyle;
            style7.CloneStyleFrom(style3);
            style7.BorderLeft = BorderStyle.None;
            style7.BorderBottom = BorderStyle.None;
            style7.BorderTop = BorderStyle.None;
            style7.BorderRight = BorderStyle.Thin;

            // style8 is borderless and left-aligned. It is used for the consumer-unit line and the
            // supplier line, which sit outside the bordered table.
            HSSFCellStyle style8 = work.CreateCellStyle() as HSSFCellStyle;
            style8.CloneStyleFrom(style3);
            style8.Alignment = HorizontalAlignment.Left;
            style8.BorderLeft = BorderStyle.None;
            style8.BorderBottom = BorderStyle.None;
            style8.BorderRight = BorderStyle.None;
            style8.BorderTop = BorderStyle.None;

            // style9 is borderless and centred, for the period line directly under the title.
            HSSFCellStyle style9 = work.CreateCellStyle() as HSSFCellStyle;
            style9.CloneStyleFrom(style3);
            style9.BorderLeft = BorderStyle.None;
            style9.BorderBottom = BorderStyle.None;
            style9.BorderTop = BorderStyle.None;
            style9.BorderRight = BorderStyle.None;

            // qsrq and zzrq are expected in the form yyyy-MM-dd HH:mm followed by anything, at
            // least 16 characters long. Substring(0, 16) keeps yyyy-MM-dd HH:mm, and splitting on
            // '-' and ' ' yields four parts: yyyy, MM, dd and HH:mm. Those parts are reassembled
            // with the Chinese year, month and day markers and the time in brackets. A shorter
            // string throws ArgumentOutOfRangeException, and one with fewer separators throws
            // IndexOutOfRangeException; both happen before any try block.
            string[] date = wearkGas.qsrq.Substring(0, 16).Split('-', ' ');
            // The field on wearkGas is overwritten rather than copied, so every branch below reads
            // the already-formatted text.
            wearkGas.qsrq = date[0] + "年" + date[1] + "月" + date[2] + "日（" + date[3] + ")";
            string[] date1 = wearkGas.zzrq.Substring(0, 16).Split('-', ' ');
            wearkGas.zzrq = date1[0] + "年" + date1[1] + "月" + date1[2] + "日（" + date1[3] + ")";
            // bzrq keeps only its first ten characters, yyyy-MM-dd, split on '-' into three parts.
            // The compile date is therefore shown without any time.
            string[] date2 = wearkGas.bzrq.Substring(0, 10).Split('-');
            wearkGas.bzrq = date2[0] + "年" + date2[1] + "月" + date2[2] + "日";


            // Each branch is chosen by exact, case-sensitive string equality on depart. A value
            // that matches none of the five conditions writes no file and returns an empty list,
            // although the Guid folder has already been created above.
            if (depart == "柯桥公司" || depart == "燃气公司")
            {
                // Only this branch and the last one wrap their layout in try. In the three middle
                // branches, an exception from NPOI or from the file write leaves the method.
                try
                {
                    // Column widths are given in 1/256 of a character width. 300 * 20 = 6000 is
                    // about 23 characters for the label column, and 120 * 30 = 3600 is about 14
                    // characters for the first value column.
                    sheet.SetColumnWidth(0, 300 * 20);
                    sheet.SetColumnWidth(1, 120 * 30);
                    for (int i = 2; i < 7; i++)
                    {
                        // 3720 * 4 / 5 is integer arithmetic evaluated left to right: 14880 / 5 =
                        // 2976, about 11.6 characters, for each of columns 2 through 6.
                        sheet.SetColumnWidth(i, 3720 * 4 / 5);
                    }

                    string title = "绍兴天然气销售周结算单";
                    string company = "";
                    // The switch covers exactly the two depart values that can reach this branch,
                    // so company always receives one of the two names here.
                    switch (depart)
                    {
                        case "柯桥公司":
                            company = "示例甲公司";
                            break;
                        case "燃气公司":
                            company = "示例乙公司";
                            break;
                    }

                    int row = 0;
                    // Only cell 0 is created because a merged region shows the value of its
                    // top-left cell.
                    sheet.CreateRow(0).CreateCell(0);
                    sheet.GetRow(0).GetCell(0).SetCellValue(title);
                    // Row heights are in twentieths of a point, so 1200 gives a 60-point title
                    // row.
                    sheet.GetRow(row).Height = 1200;
                    CellRangeAddress region = new CellRangeAddress(row, row, 0, 6);
                    sheet.AddMergedRegion(region);
                    // SetEnclosedBorderOfRegion draws a thin border with palette colour index 8
                    // around the merged area. NPOI's region border helper creates any missing cell
                    // along the region's edges. That is what lets the loop below call GetCell on
                    // columns 1 to 6, which were never created explicitly, so this call must stay
                    // ahead of the loop.
                    sheet.SetEnclosedBorderOfRegion(region, BorderStyle.Thin, 8);
                    for (int i = 0; i <= 6; i++)
                    {
                        // Every cell across the merged span gets the same style; styling cell 0
                        // alone would leave the rest of the span unformatted.
                        sheet.GetRow(0).GetCell(i).CellStyle = style2;
                    }

                    row++;
                    sheet.CreateRow(row).CreateCell(0);
                    // The period line joins the two reformatted date fields with a hyphen. For
                    // example, "yyyy年MM月dd日（HH:mm)-yyyy年MM月dd日（HH:mm)" fills the merged columns 0
                    // to 6.
                    sheet.GetRow(row).GetCell(0).SetCellValue("日期：" + wearkGas.qsrq + "-" + wearkGas.zzrq );
                    sheet.GetRow(row).Height = 800;
                    CellRangeAddress region0 = new CellRangeAddress(row, row, 0, 6);
                    sheet.AddMergedRegion(region0);
                    sheet.SetEnclosedBorderOfRegion(region0, BorderStyle.Thin, 8);
                    for (int i = 0; i <= 6; i++)
                    {
                        // style9 has no borders, so this line reads as free text above the table.
                        sheet.GetRow(row).GetCell(i).CellStyle = style9;
                    }
                    row++;
                    sheet.CreateRow(row).CreateCell(0);
                    sheet.GetRow(row).GetCell(0).SetCellValue("用气单位："+ company);
                    // The consumer-unit line spans columns 0 to 4, and the unit note on the same
                    // row spans 5 to 6. Together the two regions fill the seven columns the title
                    // spans.
                    CellRangeAddress region1 = new CellRangeAddress(row, row, 0, 4);
                    sheet.AddMergedRegion(region1);
                    sheet.SetEnclosedBorderOfRegion(region1, BorderStyle.Thin, 8);
                    for (int i = 0; i <= 4; i++)
                    {
                        sheet.GetRow(row).GetCell(i).CellStyle = style8;
                    }
                    sheet.GetRow(row).CreateCell(5);
                    sheet.GetRow(row).GetCell(5).SetCellValue("单位：立方米、元");
                    CellRangeAddress region2 = new CellRangeAddress(row, row, 5, 6);
                    sheet.AddMergedRegion(region2);
                    sheet.SetEnclosedBorderOfRegion(region2, BorderStyle.Thin, 8);
                    for (int i = 5; i <= 6; i++)
                    {
                        sheet.GetRow(row).GetCell(i).CellStyle = style5;
                    }
                    // 1000 twentieths of a point is a 50-point row, leaving space above the table.
                    sheet.GetRow(row).Height = 1000;
                    row++;
                    // Three rows are created together because the column-0 label is merged down
                    // across all three header rows, rows 3 to 5 in this layout. Later code reaches
                    // rows 4 and 5 through GetRow and relies on them existing.
                    sheet.CreateRow(row).CreateCell(0);
                    sheet.CreateRow(row + 1).CreateCell(0);
                    sheet.CreateRow(row + 2).CreateCell(0);
                    sheet.GetRow(row).GetCell(0).SetCellValue("结算单");
                    CellRangeAddress region3 = new CellRangeAddress(row, row + 2, 0, 0);
                    sheet.AddMergedRegion(region3);
                    sheet.SetEnclosedBorderOfRegion(region3, BorderStyle.Thin, 8);
                    for (int i = 0; i <= 2; i++)
                    {
                        // Cell 0 of each of the three rows gets the bold bordered style, so the
                        // vertical merge looks uniform from top to bottom.
                        sheet.GetRow(row + i).GetCell(0).CellStyle = style;
                    }

                    // The group heading occupies columns 1 to 6 on the first header row. The two
                    // rows below split it into sub-headings and detail labels.
                    sheet.GetRow(row).CreateCell(1).CellStyle = style;
                    sheet.GetRow(row).GetCell(1).SetCellValue("本周提取的天然气量");
                    CellRangeAddress region4 = new CellRangeAddress(row, row, 1, 6);
                    sheet.AddMergedRegion(region4);
                    sheet.SetEnclosedBorderOfRegion(region4, BorderStyle.Thin, 8);
                    // 720 is a 36-point row.
                    sheet.GetRow(row).Height = 720;

                    row++;
                    // GetRow is used rather than CreateRow because row 4 was created above.
                    // CreateRow on an existing index replaces the row and drops its already-styled
                    // column 0 cell.
                    sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                    sheet.GetRow(row).GetCell(1).SetCellValue("合格气量");
                    // This sub-heading is merged down over rows 4 and 5 in column 1, so it stands
                    // beside both the second-level headings and the detail labels.
                    CellRangeAddress region5 = new CellRangeAddress(row, row + 1, 1, 1);
                    sheet.AddMergedRegion(region5);
                    sheet.SetEnclosedBorderOfRegion(region5, BorderStyle.Thin, 8);
                    sheet.GetRow(row).CreateCell(2).CellStyle = style3;
                    sheet.GetRow(row).GetCell(2).SetCellValue("不合格气量");
                    // The next sub-heading spans columns 2 to 3 and the last spans 4 to 6. Those
                    // widths match the two and three detail labels written on the row below.
                    CellRangeAddress region6 = new CellRangeAddress(row, row, 2, 3);
                    sheet.AddMergedRegion(region6);
                    sheet.SetEnclosedBorderOfRegion(region6, BorderStyle.Thin, 8);
                    sheet.GetRow(row).CreateCell(4).CellStyle = style3;
                    sheet.GetRow(row).GetCell(4).SetCellValue("补提气量");
                    CellRangeAddress region7 = new CellRangeAddress(row, row, 4, 6);
                    sheet.AddMergedRegion(region7);
                    sheet.SetEnclosedBorderOfRegion(region7, BorderStyle.Thin, 8);
                    sheet.GetRow(row).Height = 600;


                    row++;
                    // The five detail labels land in columns 2 to 6 through i + 2. Column 1 of
                    // this row is covered by the vertical merge from the row above.
                    string[] L = { "本周不合格气量(b)", "累计不合格气量", "补提气总量", "本周补提气量（c）", "补提气余量" };
                    for (int i = 0; i < L.Length; i++)
                    {
                        sheet.GetRow(row).CreateCell(i + 2).CellStyle = style3;
                        sheet.GetRow(row).GetCell(i + 2).SetCellValue(L[i]);
                    }
                   
                    // 800 gives this label row 40 points, enough for the wrapped two-line labels
                    // in the narrow columns.
                    sheet.GetRow(row).Height = 800;

                    row++;
                    // Each data row is a seven-element array: a label for column 0 followed by six
                    // values in the same order as the headings, so index i maps straight to column
                    // i. The values are strings and are stored as text cells.
                    string[] fieldValue = { "本周气量（Nm³）", wearkGas.bzql_hgql, wearkGas.bzql_bzbhg, wearkGas.bzql_ljbhg, wearkGas.bzql_btqzl, wearkGas.bzql_bzbtl, wearkGas.bzql_btqyl };
                    // Row 6 is the first row past the three header rows, so CreateRow here cannot
                    // overwrite anything built above.
                    sheet.CreateRow(row);
                    for (int i = 0; i < fieldValue.Length; i++)
                    {

                        // Column 0 takes the bold label style, and columns 1 to 6 take the plain
                        // bordered style3.
                        sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;

                        sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue[i]);
                    }
                    sheet.GetRow(row).Height = 600;

                    row++;
                    // This is the same seven-column pattern as the row above, filled from the qj_
                    // fields. Keeping the field order identical across the arrays keeps each value
                    // under its heading.
                    string[] fieldValue0 = { "气价（元/Nm³）", wearkGas.qj_hgql, wearkGas.qj_bzbhg, wearkGas.qj_ljbhg, wearkGas.qj_btqzl, wearkGas.qj_bzbtl, wearkGas.qj_btqyl };
                    sheet.CreateRow(row);
                    for (int i = 0; i < fieldValue0.Length; i++)
                    {

                        sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                        sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue0[i]);
                    }
                    sheet.GetRow(row).Height = 600;

                    row++;
                    // This row follows the same column order, filled from the bzyf_ fields.
                    string[] fieldValue1 = { "本周应付气款（元）", wearkGas.bzyf_hgql, wearkGas.bzyf_bzbhg, wearkGas.bzyf_ljbhg, wearkGas.bzyf_btqzl, wearkGas.bzyf_bzbtl, wearkGas.bzyf_btqyl };
                    sheet.CreateRow(row);
                    for (int i = 0; i < fieldValue1.Length; i++)
                    {

                        sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                        sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue1[i]);
                    }
                    sheet.GetRow(row).Height = 600;

                    row++;
                    // This row follows the same pattern, filled from the bzyif_ fields.
                    string[] fieldValue2 = { "本周已付款（元）", wearkGas.bzyif_hgql, wearkGas.bzyif_bzbhg, wearkGas.bzyif_ljbhg, wearkGas.bzyif_btqzl, wearkGas.bzyif_bzbtl, wearkGas.bzyif_btqyl };
                    sheet.CreateRow(row);
                    for (int i = 0; i < fieldValue2.Length; i++)
                    {

                        sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                        sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue2[i]);
                    }
                    sheet.GetRow(row).Height = 600;

                    row++;
                    // This row follows the same pattern, filled from the xzyf_ fields.
                    string[] fieldValue3 = { "本周预付气款（元）", wearkGas.xzyf_hgql, wearkGas.xzyf_bzbhg, wearkGas.xzyf_ljbhg, wearkGas.xzyf_btqzl, wearkGas.xzyf_bzbtl, wearkGas.xzyf_btqyl };
                    sheet.CreateRow(row);
                    for (int i = 0; i < fieldValue3.Length; i++)
                    {

                        sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                        sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue3[i]);
                    }
                    sheet.GetRow(row).Height = 600;

                    row++;
                    // This is the last per-column row, filled from the fx_ fields. The rows from 6
                    // through 11 all share the 30-point height set after each loop.
                    string[] fieldValue4 = { "罚息（元）", wearkGas.fx_hgql, wearkGas.fx_bzbhg, wearkGas.fx_ljbhg, wearkGas.fx_btqzl, wearkGas.fx_bzbtl, wearkGas.fx_btqyl };
                    sheet.CreateRow(row);
                    for (int i = 0; i < fieldValue4.Length; i++)
                    {

                        sheet.GetRow(row).CreateCell(i).CellStyle = (i == 0 ? style : style3);
                        sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue4[i]);
                    }
                    sheet.GetRow(row).Height = 600;

                    row++;
                    // The total row holds a label in column 0 and a single value, yfkze, in column
                    // 1. Columns 2 to 6 are merged into one bordered blank block, so the row still
                    // spans the table width.
                    sheet.CreateRow(row);
                    sheet.GetRow(row).CreateCell(0).CellStyle = style;
                    sheet.GetRow(row).GetCell(0).SetCellValue("应付款总额（元）");

                    sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                    sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.yfkze);

                    CellRangeAddress region17 = new CellRangeAddress(row, row, 2, 6);
                    sheet.AddMergedRegion(region17);
                    sheet.SetEnclosedBorderOfRegion(region17, BorderStyle.Thin, 8);

                    sheet.GetRow(row).Height = 600;

                    row++;
                    sheet.CreateRow(row);
                    sheet.GetRow(row).CreateCell(0).CellStyle = style;
                    sheet.GetRow(row).GetCell(0).SetCellValue("备  注");

                    // style6 left-aligns the remark so wrapped text reads from the start of the
                    // wide merged area spanning columns 1 to 6.
                    sheet.GetRow(row).CreateCell(1).CellStyle = style6;
                    sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.mark);

                    CellRangeAddress region18 = new CellRangeAddress(row, row, 1, 6);
                    sheet.AddMergedRegion(region18);
                    sheet.SetEnclosedBorderOfRegion(region18, BorderStyle.Thin, 8);

                    // 1600 is an 80-point row, which gives the wrapped remark several lines of
                    // room.
                    sheet.GetRow(row).Height = 1600;

                    // An empty 30-point row separates the table from the signature line below it.
                    sheet.CreateRow(row + 1);
                    sheet.GetRow(row + 1).Height = 600;

                    // row += 2 steps past both the remark row and that spacer row.
                    row += 2;
                    sheet.CreateRow(row).CreateCell(0).CellStyle = style8;
                    sheet.GetRow(row).GetCell(0).SetCellValue("供气单位：绍兴天然气投资有限公司");
                    // The supplier line spans columns 0 to 2 and the compile-date line spans 4 to
                    // 6, leaving column 3 empty between them.
                    CellRangeAddress region20 = new CellRangeAddress(row, row, 0, 2);
                    sheet.AddMergedRegion(region20);
                    sheet.SetEnclosedBorderOfRegion(region20, BorderStyle.Thin, 8);
                    for (int i = 0; i <= 2; i++)
                    {
                        sheet.GetRow(row).GetCell(i).CellStyle = style8;
                    }
                    // The cell is created and styled before its region is merged. The loop below
                    // then applies style5 again across columns 4 to 6, including the cells the
                    // border helper created.
                    sheet.GetRow(row).CreateCell(4).CellStyle = style5;
                    sheet.GetRow(row).GetCell(4).SetCellValue("编制日期：" + wearkGas.bzrq);
                    CellRangeAddress region21 = new CellRangeAddress(row, row, 4, 6);
                    sheet.AddMergedRegion(region21);
                    sheet.SetEnclosedBorderOfRegion(region21, BorderStyle.Thin, 8);
                    for (int i = 4; i <= 6; i++)
                    {
                        sheet.GetRow(row).GetCell(i).CellStyle = style5;
                    }
                    
                    // FileMode.Create makes the file or truncates an existing one. Close flushes
                    // the workbook bytes and releases the file before its path is recorded, so a
                    // listed path names a fully written file.
                    FileStream writer = new FileStream(templatePath, FileMode.Create);
                    work.Write(writer);
                    writer.Close();

                    // filePath, not templatePath, is recorded, so the caller receives a path
                    // relative to the root that starts with a backslash.
                    filePathList.Add(filePath);

                }
                catch (Exception ex)
                {
                    // The caller sees this failure only as an empty list.
                    liRecode = "13002";
                    lsRecode = ex.Message;
                }

            }
            else if (depart == "永盛公司")
            {
                // This branch lays out nine columns, 0 to 8. After a 6312-wide label column and
                // the value column come a 2904-wide caption column and three pairs of reading
                // columns. Each pair has a 2760 column and a 1128 column, which is about 4.4
                // characters wide.
                sheet.SetColumnWidth(0, 6312);
                sheet.SetColumnWidth(1, 120 * 30);
                sheet.SetColumnWidth(2, 2904);
                sheet.SetColumnWidth(3, 2760);
                sheet.SetColumnWidth(4, 1128);
                sheet.SetColumnWidth(5, 2760);
                sheet.SetColumnWidth(6, 1128);
                sheet.SetColumnWidth(7, 2760);
                sheet.SetColumnWidth(8, 1128);



                // The title is fixed text and spans every column of this layout.
                string title = "绍兴天然气销售周结算付款单";
                

                int row = 0;
                sheet.CreateRow(0).CreateCell(0);
                sheet.GetRow(0).GetCell(0).SetCellValue(title);
                sheet.GetRow(row).Height = 1000;
                // The title merges across all nine columns, 0 to 8, so the region must match the
                // widest row of the table.
                CellRangeAddress region = new CellRangeAddress(row, row, 0, 8);
                sheet.AddMergedRegion(region);
                sheet.SetEnclosedBorderOfRegion(region, BorderStyle.Thin, 8);
                for (int i = 0; i <= 8; i++)
                {
                    sheet.GetRow(0).GetCell(i).CellStyle = style2;
                }

                row++;
                sheet.CreateRow(row).CreateCell(0);
                // The period line has the same format as in the first branch but a different
                // leading label, and it spans nine columns instead of seven.
                sheet.GetRow(row).GetCell(0).SetCellValue("结算期：" + wearkGas.qsrq + "-" + wearkGas.zzrq);
                sheet.GetRow(row).Height = 800;
                CellRangeAddress region0 = new CellRangeAddress(row, row, 0, 8);
                sheet.AddMergedRegion(region0);
                sheet.SetEnclosedBorderOfRegion(region0, BorderStyle.Thin, 8);
                for (int i = 0; i <= 8; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style9;
                }
                row++;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("用气单位：示例丙公司");
                // Here the consumer line takes columns 0 to 5 and the unit note takes 6 to 8.
                // Together they cover the nine columns.
                CellRangeAddress region1 = new CellRangeAddress(row, row, 0, 5);
                sheet.AddMergedRegion(region1);
                sheet.SetEnclosedBorderOfRegion(region1, BorderStyle.Thin, 8);
                for (int i = 0; i <= 5; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                sheet.GetRow(row).CreateCell(6);
                sheet.GetRow(row).GetCell(6).SetCellValue("单位：立方米、元");
                CellRangeAddress region2 = new CellRangeAddress(row, row, 6, 8);
                sheet.AddMergedRegion(region2);
                sheet.SetEnclosedBorderOfRegion(region2, BorderStyle.Thin, 8);
                for (int i = 6; i <= 8; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }

                sheet.GetRow(row).Height = 1000;

                row++;
                // Row 3 holds three headings side by side rather than a vertical merge: one in
                // column 0, one in column 1, and the reading-table caption merged over columns 2
                // to 8.
                sheet.CreateRow(row).CreateCell(0).CellStyle = style;
                sheet.GetRow(row).GetCell(0).SetCellValue("结算单");

                sheet.GetRow(row).CreateCell(1).CellStyle = style;
                sheet.GetRow(row).GetCell(1).SetCellValue("气量及金额");

                sheet.GetRow(row).CreateCell(2).CellStyle = style;
                sheet.GetRow(row).GetCell(2).SetCellValue("天然气计量读数抄见表（Nm³）");
                CellRangeAddress region4 = new CellRangeAddress(row, row, 2, 8);
                sheet.AddMergedRegion(region4);
                sheet.SetEnclosedBorderOfRegion(region4, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 800;

                row++;
                // The eight labels are written one per row starting at row 4. After the loop, row
                // is 12 and the labels occupy rows 4 to 11. The fixed GetRow(4) through GetRow(11)
                // calls below depend on exactly this count and start row.
                string[] L1 = { "本期用气量（Nm³）", "单价（元/Nm³）", "本结算期气款（元）", "上期购气款余额（元）", "本期应付购气款（元）", "本期应补购气款（元）", "利 息（元）", "应付款总额（元）" };
                for (int i = 0; i < L1.Length; i++)
                {
                    // CreateRow makes each row fresh, with cell 0 for the label and cell 1 as an
                    // empty value slot in style3. The values are filled in after the loop by row
                    // index.
                    sheet.CreateRow(row).CreateCell(0).CellStyle = style;
                    sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                    sheet.GetRow(row).GetCell(0).SetCellValue(L1[i]);
                    sheet.GetRow(row).Height = 720;
                    row++;
                }
                // The row numbers are hard-coded: rows 0 to 3 hold the title, period, consumer and
                // header rows, so the first label sits at row 4. Adding a row above the table
                // would shift every value onto the wrong label.
                sheet.GetRow(4).GetCell(1).SetCellValue(wearkGas.bqyql);
                sheet.GetRow(5).GetCell(1).SetCellValue(wearkGas.dj);
                sheet.GetRow(6).GetCell(1).SetCellValue(wearkGas.bjsqqk);
                sheet.GetRow(7).GetCell(1).SetCellValue(wearkGas.sqgqkye);
                sheet.GetRow(8).GetCell(1).SetCellValue(wearkGas.bqyfgqk);            
                sheet.GetRow(9).GetCell(1).SetCellValue(wearkGas.bqybgqk);
                sheet.GetRow(10).GetCell(1).SetCellValue(wearkGas.lx);
                // The final label row shows yfkze, the same field the other branches use for their
                // total.
                sheet.GetRow(11).GetCell(1).SetCellValue(wearkGas.yfkze);

                // The meter tag headings sit in row 4 over columns 3 to 8, and each is merged
                // across one wide and one narrow column. They share row 4 with the first label and
                // its value in columns 0 and 1.
                sheet.GetRow(4).CreateCell(3).CellStyle = style3;
                sheet.GetRow(4).GetCell(3).SetCellValue("FIQ-1401");
                CellRangeAddress region5 = new CellRangeAddress(4, 4, 3, 4);
                sheet.AddMergedRegion(region5);
                sheet.SetEnclosedBorderOfRegion(region5, BorderStyle.Thin, 8);
                sheet.GetRow(4).CreateCell(5).CellStyle = style3;
                sheet.GetRow(4).GetCell(5).SetCellValue("FIQ-1402");
                CellRangeAddress region6 = new CellRangeAddress(4, 4, 5, 6);
                sheet.AddMergedRegion(region6);
                sheet.SetEnclosedBorderOfRegion(region6, BorderStyle.Thin, 8);
                sheet.GetRow(4).CreateCell(7).CellStyle = style3;
                sheet.GetRow(4).GetCell(7).SetCellValue("FIQ-1403");
                CellRangeAddress region7 = new CellRangeAddress(4, 4, 7, 8);
                sheet.AddMergedRegion(region7);
                sheet.SetEnclosedBorderOfRegion(region7, BorderStyle.Thin, 8);


                // Row 5 carries a caption in column 2 and two readings per meter, one in each
                // column of that meter's pair. style4's 10-point font suits the narrow columns.
                sheet.GetRow(5).CreateCell(2).CellStyle = style3;
                sheet.GetRow(5).GetCell(2).SetCellValue("上期累计抄见量");
                sheet.GetRow(5).CreateCell(3).CellStyle = style4;
                sheet.GetRow(5).GetCell(3).SetCellValue(wearkGas.fiq_onesz);
                sheet.GetRow(5).CreateCell(4).CellStyle = style4;
                sheet.GetRow(5).GetCell(4).SetCellValue(wearkGas.fiq_onesc);
                sheet.GetRow(5).CreateCell(5).CellStyle = style4;
                sheet.GetRow(5).GetCell(5).SetCellValue(wearkGas.fiq_twosz);
                sheet.GetRow(5).CreateCell(6).CellStyle = style4;
                sheet.GetRow(5).GetCell(6).SetCellValue(wearkGas.fiq_twosc);
                sheet.GetRow(5).CreateCell(7).CellStyle = style4;
                sheet.GetRow(5).GetCell(7).SetCellValue(wearkGas.fiq_threesz);
                sheet.GetRow(5).CreateCell(8).CellStyle = style4;
                sheet.GetRow(5).GetCell(8).SetCellValue(wearkGas.fiq_threesc);

                // Row 6 repeats the row-5 layout with the second set of readings, so each meter's
                // pair of columns lines up across both rows.
                sheet.GetRow(6).CreateCell(2).CellStyle = style3;
                sheet.GetRow(6).GetCell(2).SetCellValue("本期累计抄见量");
                sheet.GetRow(6).CreateCell(3).CellStyle = style4;
                sheet.GetRow(6).GetCell(3).SetCellValue(wearkGas.fiq_onebz);
                sheet.GetRow(6).CreateCell(4).CellStyle = style4;
                sheet.GetRow(6).GetCell(4).SetCellValue(wearkGas.fiq_onebc);
                sheet.GetRow(6).CreateCell(5).CellStyle = style4;
                sheet.GetRow(6).GetCell(5).SetCellValue(wearkGas.fiq_twobz);
                sheet.GetRow(6).CreateCell(6).CellStyle = style4;
                sheet.GetRow(6).GetCell(6).SetCellValue(wearkGas.fiq_twobc);
                sheet.GetRow(6).CreateCell(7).CellStyle = style4;
                sheet.GetRow(6).GetCell(7).SetCellValue(wearkGas.fiq_threebz);
                sheet.GetRow(6).CreateCell(8).CellStyle = style4;
                sheet.GetRow(6).GetCell(8).SetCellValue(wearkGas.fiq_threebc);
                // Rows 7 to 11 have no readings. Only their last column, 8, gets style7, whose
                // right border continues the table's right edge down to the total row.
                for (int i = 7; i <= 11; i++)
                {
                    sheet.GetRow(i).CreateCell(8);
                    sheet.GetRow(i).GetCell(8).CellStyle = style7;
                }


                // row is 12 here, the first row after the label block. The remark heading in
                // column 0 is merged over rows 12 and 13.
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("备  注");
                CellRangeAddress region9 = new CellRangeAddress(row, row + 1, 0, 0);
                sheet.AddMergedRegion(region9);
                sheet.SetEnclosedBorderOfRegion(region9, BorderStyle.Thin, 8);
                // Row 13 is never created explicitly. The border helper on the two-row merge above
                // creates it, along with its column 0 cell, so GetRow(row + 1) and GetCell(0) find
                // them.
                for (int i = 0; i < 2; i++)
                {
                    sheet.GetRow(row + i).GetCell(0).CellStyle = style;
                }

                sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                // The first remark line is built by string concatenation, so a null sqgqk
                // contributes nothing and the text still appears around it.
                sheet.GetRow(row).GetCell(1).SetCellValue("上期购气款" + wearkGas.sqgqk + "元。");
                CellRangeAddress region10 = new CellRangeAddress(row, row, 1, 8);
                sheet.AddMergedRegion(region10);
                sheet.SetEnclosedBorderOfRegion(region10, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 600;

                row++;
                // GetRow is used because row 13 already exists. CreateRow would replace it and
                // lose the styled column 0 cell of the merged heading.
                sheet.GetRow(row).CreateCell(1).CellStyle = style6;
                sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.mark);
                CellRangeAddress region11 = new CellRangeAddress(row, row, 1, 8);
                sheet.AddMergedRegion(region11);
                sheet.SetEnclosedBorderOfRegion(region11, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 1600;

                // Row 14 is an empty 30-point spacer, and row += 2 below moves to row 15 for the
                // signature line.
                sheet.CreateRow(row + 1);
                sheet.GetRow(row + 1).Height = 600;

                row += 2;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("供气单位：绍兴天然气投资有限公司");
                CellRangeAddress region13 = new CellRangeAddress(row, row, 0, 2);
                sheet.AddMergedRegion(region13);
                sheet.SetEnclosedBorderOfRegion(region13, BorderStyle.Thin, 8);
                for (int i = 0; i <= 2; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                // The compile-date line starts at column 5 and merges to 8, leaving columns 3 and
                // 4 empty between it and the supplier line.
                sheet.GetRow(row).CreateCell(5);
                sheet.GetRow(row).GetCell(5).SetCellValue("编制日期：" + wearkGas.bzrq);
                CellRangeAddress region14 = new CellRangeAddress(row, row, 5, 8);
                sheet.AddMergedRegion(region14);
                sheet.SetEnclosedBorderOfRegion(region14, BorderStyle.Thin, 8);
                for (int i = 5; i <= 8; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }
                sheet.GetRow(row).Height = 720;


                // This write is not inside try, so an error opening or writing the file reaches
                // the caller instead of producing an empty list.
                FileStream writer = new FileStream(templatePath, FileMode.Create);
                work.Write(writer);
                writer.Close();
                filePathList.Add(filePath);
            }
            else if (depart == "鸿大公司") {

                // This layout has seven columns with two meter pairs. The wide reading columns use
                // 170 * 24 = 4080, about 16 characters, and the narrow ones use 1128.
                sheet.SetColumnWidth(0, 6312);
                sheet.SetColumnWidth(1, 120 * 30);
                sheet.SetColumnWidth(2, 2904);
                sheet.SetColumnWidth(3, 170 * 24);
                sheet.SetColumnWidth(4, 1128);
                sheet.SetColumnWidth(5, 170 * 24);
                sheet.SetColumnWidth(6, 1128);
                


                string title = "绍兴天然气销售周结算付款单";
                

                int row = 0;
                sheet.CreateRow(0).CreateCell(0);
                sheet.GetRow(0).GetCell(0).SetCellValue(title);
                sheet.GetRow(row).Height = 1000;
                // The title now merges across columns 0 to 6, matching the seven-column grid.
                CellRangeAddress region = new CellRangeAddress(row, row, 0, 6);
                sheet.AddMergedRegion(region);
                sheet.SetEnclosedBorderOfRegion(region, BorderStyle.Thin, 8);
                for (int i = 0; i <= 6; i++)
                {
                    sheet.GetRow(0).GetCell(i).CellStyle = style2;
                }

                row++;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("结算期：" + wearkGas.qsrq + "-" + wearkGas.zzrq);
                sheet.GetRow(row).Height = 800;
                CellRangeAddress region0 = new CellRangeAddress(row, row, 0, 6);
                sheet.AddMergedRegion(region0);
                sheet.SetEnclosedBorderOfRegion(region0, BorderStyle.Thin, 8);
                for (int i = 0; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style9;
                }
                row++;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("用气单位：示例丁公司");
                // The consumer line spans columns 0 to 4 and the unit note spans 5 to 6.
                CellRangeAddress region1 = new CellRangeAddress(row, row, 0, 4);
                sheet.AddMergedRegion(region1);
                sheet.SetEnclosedBorderOfRegion(region1, BorderStyle.Thin, 8);
                for (int i = 0; i <= 4; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                sheet.GetRow(row).CreateCell(5);
                sheet.GetRow(row).GetCell(5).SetCellValue("单位：立方米、元");
                CellRangeAddress region2 = new CellRangeAddress(row, row, 5, 6);
                sheet.AddMergedRegion(region2);
                sheet.SetEnclosedBorderOfRegion(region2, BorderStyle.Thin, 8);
                for (int i = 5; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }

                sheet.GetRow(row).Height = 1000;

                row++;
                sheet.CreateRow(row).CreateCell(0).CellStyle = style;
                sheet.GetRow(row).GetCell(0).SetCellValue("结算单");

                sheet.GetRow(row).CreateCell(1).CellStyle = style;
                sheet.GetRow(row).GetCell(1).SetCellValue("气量及金额");

                // The reading-table caption is merged over columns 2 to 6 to cover the two meter
                // pairs.
                sheet.GetRow(row).CreateCell(2).CellStyle = style;
                sheet.GetRow(row).GetCell(2).SetCellValue("天然气计量读数抄见表（Nm³）");
                CellRangeAddress region4 = new CellRangeAddress(row, row, 2, 6);
                sheet.AddMergedRegion(region4);
                sheet.SetEnclosedBorderOfRegion(region4, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 800;

                row++;
                // As in the previous branch, this loop fills rows 4 to 11 and leaves row at 12,
                // which the fixed indices and the remark block below rely on.
                string[] L1 = { "本期用气量（Nm³）", "单价（元/Nm³）", "本结算期气款（元）", "上期购气款余额（元）", "本期应付购气款（元）", "本期应补购气款（元）", "利 息（元）", "应付款总额（元）" };
                for (int i = 0; i < L1.Length; i++)
                {
                    sheet.CreateRow(row).CreateCell(0).CellStyle = style;
                    sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                    sheet.GetRow(row).GetCell(0).SetCellValue(L1[i]);
                    sheet.GetRow(row).Height = 720;
                    row++;
                }
                // The same fixed rows 4 to 11 are filled, this time from the hd-prefixed fields.
                // Only the last row reuses yfkze.
                sheet.GetRow(4).GetCell(1).SetCellValue(wearkGas.hdbqyql);
                sheet.GetRow(5).GetCell(1).SetCellValue(wearkGas.hddj);
                sheet.GetRow(6).GetCell(1).SetCellValue(wearkGas.hdbjsqqk);
                sheet.GetRow(7).GetCell(1).SetCellValue(wearkGas.hdsqgqkye);
                sheet.GetRow(8).GetCell(1).SetCellValue(wearkGas.hdbqyfgqk);
                sheet.GetRow(9).GetCell(1).SetCellValue(wearkGas.hdbqybgqk);
                sheet.GetRow(10).GetCell(1).SetCellValue(wearkGas.hdlx);
                sheet.GetRow(11).GetCell(1).SetCellValue(wearkGas.yfkze);
                                                   
                // The two meter headings cover columns 3 to 4 and 5 to 6.
                sheet.GetRow(4).CreateCell(3).CellStyle = style3;
                sheet.GetRow(4).GetCell(3).SetCellValue("FIQ-29101");
                CellRangeAddress region5 = new CellRangeAddress(4, 4, 3, 4);
                sheet.AddMergedRegion(region5);
                sheet.SetEnclosedBorderOfRegion(region5, BorderStyle.Thin, 8);
                sheet.GetRow(4).CreateCell(5).CellStyle = style3;
                sheet.GetRow(4).GetCell(5).SetCellValue("FIQ-29102");
                CellRangeAddress region6 = new CellRangeAddress(4, 4, 5, 6);
                sheet.AddMergedRegion(region6);
                sheet.SetEnclosedBorderOfRegion(region6, BorderStyle.Thin, 8);


                // The previous-reading row fills two columns per meter, four cells in all, from
                // the hd-prefixed reading fields.
                sheet.GetRow(5).CreateCell(2).CellStyle = style3;
                sheet.GetRow(5).GetCell(2).SetCellValue("上期累计抄见量");
                sheet.GetRow(5).CreateCell(3).CellStyle = style4;
                sheet.GetRow(5).GetCell(3).SetCellValue(wearkGas.hdfiq_onesz);
                sheet.GetRow(5).CreateCell(4).CellStyle = style4;
                sheet.GetRow(5).GetCell(4).SetCellValue(wearkGas.hdfiq_onesc);
                sheet.GetRow(5).CreateCell(5).CellStyle = style4;
                sheet.GetRow(5).GetCell(5).SetCellValue(wearkGas.hdfiq_twosz);
                sheet.GetRow(5).CreateCell(6).CellStyle = style4;
                sheet.GetRow(5).GetCell(6).SetCellValue(wearkGas.hdfiq_twosc);
                

                // The current-reading row mirrors the row above, so each meter's pair of columns
                // lines up across rows 5 and 6.
                sheet.GetRow(6).CreateCell(2).CellStyle = style3;
                sheet.GetRow(6).GetCell(2).SetCellValue("本期累计抄见量");
                sheet.GetRow(6).CreateCell(3).CellStyle = style4;
                sheet.GetRow(6).GetCell(3).SetCellValue(wearkGas.hdfiq_onebz);
                sheet.GetRow(6).CreateCell(4).CellStyle = style4;
                sheet.GetRow(6).GetCell(4).SetCellValue(wearkGas.hdfiq_onebc);
                sheet.GetRow(6).CreateCell(5).CellStyle = style4;
                sheet.GetRow(6).GetCell(5).SetCellValue(wearkGas.hdfiq_twobz);
                sheet.GetRow(6).CreateCell(6).CellStyle = style4;
                sheet.GetRow(6).GetCell(6).SetCellValue(wearkGas.hdfiq_twobc);             
                // In this seven-column layout, the right edge of rows 7 to 11 is column 6.
                for (int i = 7; i <= 11; i++)
                {
                    sheet.GetRow(i).CreateCell(6);
                    sheet.GetRow(i).GetCell(6).CellStyle = style7;
                }


                // The remark block starts at row 12 and relies on the border helper to create row
                // 13, as in the previous branch.
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("备  注");
                CellRangeAddress region9 = new CellRangeAddress(row, row + 1, 0, 0);
                sheet.AddMergedRegion(region9);
                sheet.SetEnclosedBorderOfRegion(region9, BorderStyle.Thin, 8);
                for (int i = 0; i < 2; i++)
                {
                    sheet.GetRow(row + i).GetCell(0).CellStyle = style;
                }

                sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                // This line is built from hdsqgqk rather than the sqgqk used by the nine-column
                // branch.
                sheet.GetRow(row).GetCell(1).SetCellValue("上期购气款" + wearkGas.hdsqgqk + "元。");
                CellRangeAddress region10 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region10);
                sheet.SetEnclosedBorderOfRegion(region10, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 600;

                row++;
                sheet.GetRow(row).CreateCell(1).CellStyle = style6;
                sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.mark);
                CellRangeAddress region11 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region11);
                sheet.SetEnclosedBorderOfRegion(region11, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 1600;

                sheet.CreateRow(row + 1);
                sheet.GetRow(row + 1).Height = 600;

                row += 2;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("供气单位：绍兴天然气投资有限公司");
                CellRangeAddress region13 = new CellRangeAddress(row, row, 0, 2);
                sheet.AddMergedRegion(region13);
                sheet.SetEnclosedBorderOfRegion(region13, BorderStyle.Thin, 8);
                for (int i = 0; i <= 2; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                // The compile-date region spans columns 3 to 6 here, so it starts right after the
                // supplier line's columns 0 to 2.
                sheet.GetRow(row).CreateCell(3);
                sheet.GetRow(row).GetCell(3).SetCellValue("编制日期：" + wearkGas.bzrq);
                CellRangeAddress region14 = new CellRangeAddress(row, row, 3, 6);
                sheet.AddMergedRegion(region14);
                sheet.SetEnclosedBorderOfRegion(region14, BorderStyle.Thin, 8);
                for (int i = 3; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }
                sheet.GetRow(row).Height = 720;

                // This write is also outside any try, so file or NPOI errors propagate from this
                // branch.
                FileStream writer = new FileStream(templatePath, FileMode.Create);
                work.Write(writer);
                writer.Close();
                filePathList.Add(filePath);
            }
            else if (depart == "旗滨公司") {
                // This branch has the same seven-column geometry as the previous one: a 6312 label
                // column, 3600 value column, 2904 caption column and two 4080/1128 meter pairs.
                sheet.SetColumnWidth(0, 6312);
                sheet.SetColumnWidth(1, 120 * 30);
                sheet.SetColumnWidth(2, 2904);
                sheet.SetColumnWidth(3, 170 * 24);
                sheet.SetColumnWidth(4, 1128);
                sheet.SetColumnWidth(5, 170 * 24);
                sheet.SetColumnWidth(6, 1128);
                string title = "绍兴天然气销售周结算付款单";
               

                int row = 0;
                sheet.CreateRow(0).CreateCell(0);
                sheet.GetRow(0).GetCell(0).SetCellValue(title);
                sheet.GetRow(row).Height = 1000;
                CellRangeAddress region = new CellRangeAddress(row, row, 0, 6);
                sheet.AddMergedRegion(region);
                sheet.SetEnclosedBorderOfRegion(region, BorderStyle.Thin, 8);
                for (int i = 0; i <= 6; i++)
                {
                    sheet.GetRow(0).GetCell(i).CellStyle = style2;
                }

                row++;
                sheet.CreateRow(row).CreateCell(0);
                // The period text is built exactly as in the previous two branches from the
                // reformatted qsrq and zzrq.
                sheet.GetRow(row).GetCell(0).SetCellValue("结算期：" + wearkGas.qsrq + "-" + wearkGas.zzrq );
                sheet.GetRow(row).Height = 800;
                CellRangeAddress region0 = new CellRangeAddress(row, row, 0, 6);
                sheet.AddMergedRegion(region0);
                sheet.SetEnclosedBorderOfRegion(region0, BorderStyle.Thin, 8);
                for (int i = 0; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style9;
                }
                row++;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("用气单位：示例戊公司");
                CellRangeAddress region1 = new CellRangeAddress(row, row, 0, 4);
                sheet.AddMergedRegion(region1);
                sheet.SetEnclosedBorderOfRegion(region1, BorderStyle.Thin, 8);
                for (int i = 0; i <= 4; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                sheet.GetRow(row).CreateCell(5);
                sheet.GetRow(row).GetCell(5).SetCellValue("单位：立方米、元");
                CellRangeAddress region2 = new CellRangeAddress(row, row, 5, 6);
                sheet.AddMergedRegion(region2);
                sheet.SetEnclosedBorderOfRegion(region2, BorderStyle.Thin, 8);
                for (int i = 5; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }

                sheet.GetRow(row).Height = 1000;

                row++;
                sheet.CreateRow(row).CreateCell(0).CellStyle = style;
                sheet.GetRow(row).GetCell(0).SetCellValue("结算单");

                sheet.GetRow(row).CreateCell(1).CellStyle = style;
                sheet.GetRow(row).GetCell(1).SetCellValue("气量及金额");

                sheet.GetRow(row).CreateCell(2).CellStyle = style;
                sheet.GetRow(row).GetCell(2).SetCellValue("天然气计量读数抄见表（Nm³）");
                CellRangeAddress region4 = new CellRangeAddress(row, row, 2, 6);
                sheet.AddMergedRegion(region4);
                sheet.SetEnclosedBorderOfRegion(region4, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 800;

                row++;
                // The label loop again occupies rows 4 to 11, leaving row at 12 for the remark
                // block.
                string[] L1 = { "本期用气量（Nm³）", "单价（元/Nm³）", "本结算期气款（元）", "上期购气款余额（元）", "本期应付购气款（元）", "本期应补购气款（元）", "利 息（元）", "应付款总额（元）" };
                for (int i = 0; i < L1.Length; i++)
                {
                    sheet.CreateRow(row).CreateCell(0).CellStyle = style;
                    sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                    sheet.GetRow(row).GetCell(0).SetCellValue(L1[i]);
                    sheet.GetRow(row).Height = 720;
                    row++;
                }
                // The values come from the qb-prefixed fields. Only the total on row 11 reads the
                // shared yfkze.
                sheet.GetRow(4).GetCell(1).SetCellValue(wearkGas.qbbqyql);
                sheet.GetRow(5).GetCell(1).SetCellValue(wearkGas.qbdj);
                sheet.GetRow(6).GetCell(1).SetCellValue(wearkGas.qbbjsqqk);
                sheet.GetRow(7).GetCell(1).SetCellValue(wearkGas.qbsqgqkye);
                sheet.GetRow(8).GetCell(1).SetCellValue(wearkGas.qbbqyfgqk);
                sheet.GetRow(9).GetCell(1).SetCellValue(wearkGas.qbbqybgqk);
                sheet.GetRow(10).GetCell(1).SetCellValue(wearkGas.qblx);
                sheet.GetRow(11).GetCell(1).SetCellValue(wearkGas.yfkze);

                // The two meter headings occupy columns 3 to 4 and 5 to 6 of row 4.
                sheet.GetRow(4).CreateCell(3).CellStyle = style3;
                sheet.GetRow(4).GetCell(3).SetCellValue("FIQ-27301");
                CellRangeAddress region5 = new CellRangeAddress(4, 4, 3, 4);
                sheet.AddMergedRegion(region5);
                sheet.SetEnclosedBorderOfRegion(region5, BorderStyle.Thin, 8);
                sheet.GetRow(4).CreateCell(5).CellStyle = style3;
                sheet.GetRow(4).GetCell(5).SetCellValue("FIQ-27302");
                CellRangeAddress region6 = new CellRangeAddress(4, 4, 5, 6);
                sheet.AddMergedRegion(region6);
                sheet.SetEnclosedBorderOfRegion(region6, BorderStyle.Thin, 8);


                // Rows 5 and 6 carry the readings, two cells per meter, from the qbfiq_ fields.
                sheet.GetRow(5).CreateCell(2).CellStyle = style3;
                sheet.GetRow(5).GetCell(2).SetCellValue("上期累计抄见量");
                sheet.GetRow(5).CreateCell(3).CellStyle = style4;
                sheet.GetRow(5).GetCell(3).SetCellValue(wearkGas.qbfiq_onesz);
                sheet.GetRow(5).CreateCell(4).CellStyle = style4;
                sheet.GetRow(5).GetCell(4).SetCellValue(wearkGas.qbfiq_onesc);
                sheet.GetRow(5).CreateCell(5).CellStyle = style4;
                sheet.GetRow(5).GetCell(5).SetCellValue(wearkGas.qbfiq_twosz);
                sheet.GetRow(5).CreateCell(6).CellStyle = style4;
                sheet.GetRow(5).GetCell(6).SetCellValue(wearkGas.qbfiq_twosc);


                sheet.GetRow(6).CreateCell(2).CellStyle = style3;
                sheet.GetRow(6).GetCell(2).SetCellValue("本期累计抄见量");
                sheet.GetRow(6).CreateCell(3).CellStyle = style4;
                sheet.GetRow(6).GetCell(3).SetCellValue(wearkGas.qbfiq_onebz);
                sheet.GetRow(6).CreateCell(4).CellStyle = style4;
                sheet.GetRow(6).GetCell(4).SetCellValue(wearkGas.qbfiq_onebc);
                sheet.GetRow(6).CreateCell(5).CellStyle = style4;
                sheet.GetRow(6).GetCell(5).SetCellValue(wearkGas.qbfiq_twobz);
                sheet.GetRow(6).CreateCell(6).CellStyle = style4;
                sheet.GetRow(6).GetCell(6).SetCellValue(wearkGas.qbfiq_twobc);
                // style7 on column 6 of rows 7 to 11 continues the right border where no readings
                // are shown.
                for (int i = 7; i <= 11; i++)
                {
                    sheet.GetRow(i).CreateCell(6);
                    sheet.GetRow(i).GetCell(6).CellStyle = style7;
                }


                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("备  注");
                CellRangeAddress region9 = new CellRangeAddress(row, row + 1, 0, 0);
                sheet.AddMergedRegion(region9);
                sheet.SetEnclosedBorderOfRegion(region9, BorderStyle.Thin, 8);
                for (int i = 0; i < 2; i++)
                {
                    sheet.GetRow(row + i).GetCell(0).CellStyle = style;
                }

                sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                // The first remark line concatenates qbsqgqk between fixed text.
                sheet.GetRow(row).GetCell(1).SetCellValue("上期购气款" + wearkGas.qbsqgqk + "元。");
                CellRangeAddress region10 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region10);
                sheet.SetEnclosedBorderOfRegion(region10, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 600;

                row++;
                sheet.GetRow(row).CreateCell(1).CellStyle = style6;
                sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.mark);
                CellRangeAddress region11 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region11);
                sheet.SetEnclosedBorderOfRegion(region11, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 1600;

                sheet.CreateRow(row + 1);
                sheet.GetRow(row + 1).Height = 600;

                row += 2;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("供气单位：绍兴天然气投资有限公司");
                CellRangeAddress region13 = new CellRangeAddress(row, row, 0, 2);
                sheet.AddMergedRegion(region13);
                sheet.SetEnclosedBorderOfRegion(region13, BorderStyle.Thin, 8);
                for (int i = 0; i <= 2; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                sheet.GetRow(row).CreateCell(3);
                sheet.GetRow(row).GetCell(3).SetCellValue("编制日期：" + wearkGas.bzrq);
                CellRangeAddress region14 = new CellRangeAddress(row, row, 3, 6);
                sheet.AddMergedRegion(region14);
                sheet.SetEnclosedBorderOfRegion(region14, BorderStyle.Thin, 8);
                for (int i = 3; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }
                sheet.GetRow(row).Height = 720;
                // As in the two middle branches, this write is not guarded by try.
                FileStream writer = new FileStream(templatePath, FileMode.Create);
                work.Write(writer);
                writer.Close();
                filePathList.Add(filePath);
            }
            else if (depart == "昆仑公司" || depart == "天实公司") {
                // From here to the catch below, any exception leaves filePathList empty and puts
                // an error code and message into the two local variables.
                try
                {


                    // This layout has seven columns. Columns 2 to 6 are each 160 * 18 = 2880,
                    // about 11.25 characters, slightly narrower than the 2976 used by the first
                    // branch.
                    sheet.SetColumnWidth(0, 6312);
                    sheet.SetColumnWidth(1, 120 * 30);
                    for (int i = 2; i < 7; i++)
                    {
                        sheet.SetColumnWidth(i, 160 * 18);
                    }
                

                // The title text and its 60-point row match the first branch.
                string title = "绍兴天然气销售周结算单";
                int row = 0;
                sheet.CreateRow(0).CreateCell(0);
                sheet.GetRow(0).GetCell(0).SetCellValue(title);
                sheet.GetRow(row).Height = 1200;
                CellRangeAddress region = new CellRangeAddress(row, row, 0, 6);
                sheet.AddMergedRegion(region);
                sheet.SetEnclosedBorderOfRegion(region, BorderStyle.Thin, 8);
                for (int i = 0; i <= 6; i++)
                {
                    sheet.GetRow(0).GetCell(i).CellStyle = style2;
                }

                row++;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("日期：" + wearkGas.qsrq + "-" + wearkGas.zzrq );
                sheet.GetRow(row).Height = 800;
                CellRangeAddress region0 = new CellRangeAddress(row, row, 0, 6);
                sheet.AddMergedRegion(region0);
                sheet.SetEnclosedBorderOfRegion(region0, BorderStyle.Thin, 8);
                for (int i = 0; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style9;
                }
                row++;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("用气单位：示例己公司");
                CellRangeAddress region1 = new CellRangeAddress(row, row, 0, 4);
                sheet.AddMergedRegion(region1);
                sheet.SetEnclosedBorderOfRegion(region1, BorderStyle.Thin, 8);
                for (int i = 0; i <= 4; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                sheet.GetRow(row).CreateCell(5);
                sheet.GetRow(row).GetCell(5).SetCellValue("单位：立方米、元");
                CellRangeAddress region2 = new CellRangeAddress(row, row, 5, 6);
                sheet.AddMergedRegion(region2);
                sheet.SetEnclosedBorderOfRegion(region2, BorderStyle.Thin, 8);
                for (int i = 5; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }
                sheet.GetRow(row).Height = 1000;
                row++;
                // Only row 3 is created here. Rows 4 and 5 come into existence through the border
                // helper on the three-row vertical merge, which is why the loop below can
                // GetRow(row + i).
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("结算单");
                CellRangeAddress region3 = new CellRangeAddress(row, row + 2, 0, 0);
                sheet.AddMergedRegion(region3);
                sheet.SetEnclosedBorderOfRegion(region3, BorderStyle.Thin, 8);
                for (int i = 0; i <= 2; i++)
                {
                    sheet.GetRow(row + i).GetCell(0).CellStyle = style;
                }

                sheet.GetRow(row).CreateCell(1).CellStyle = style;
                sheet.GetRow(row).GetCell(1).SetCellValue("本周提取的天然气量");
                CellRangeAddress region4 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region4);
                sheet.SetEnclosedBorderOfRegion(region4, BorderStyle.Thin, 8);
                // This heading row is 30 points, lower than the 36 points the first branch uses
                // for the same row.
                sheet.GetRow(row).Height = 600;
                row++;
                // Row 4 exists only because of the border helper call above, so GetRow finds it
                // and CreateRow must not be used.
                sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                sheet.GetRow(row).GetCell(1).SetCellValue("合格气量");
                CellRangeAddress region5 = new CellRangeAddress(row, row + 1, 1, 1);
                sheet.AddMergedRegion(region5);
                sheet.SetEnclosedBorderOfRegion(region5, BorderStyle.Thin, 8);
                sheet.GetRow(row).CreateCell(2).CellStyle = style3;
                sheet.GetRow(row).GetCell(2).SetCellValue("不合格气量");
                CellRangeAddress region6 = new CellRangeAddress(row, row, 2, 3);
                sheet.AddMergedRegion(region6);
                sheet.SetEnclosedBorderOfRegion(region6, BorderStyle.Thin, 8);
                sheet.GetRow(row).CreateCell(4).CellStyle = style3;
                sheet.GetRow(row).GetCell(4).SetCellValue("补提气量");
                CellRangeAddress region7 = new CellRangeAddress(row, row, 4, 6);
                sheet.AddMergedRegion(region7);
                sheet.SetEnclosedBorderOfRegion(region7, BorderStyle.Thin, 8);
                sheet.GetRow(row).Height = 600;

                row++;
                string[] L = { "本周不合格气量(b)", "累计不合格气量", "补提气总量", "本周补提气量（c）", "补提气余量" };
                // CreateRow replaces row 5, which the border helper had created and the earlier
                // loop had styled in column 0. Cell 0 is made again here and given style3 instead.
                sheet.CreateRow(row).CreateCell(0).CellStyle = style3;
                for (int i = 0; i < L.Length; i++)
                {
                    sheet.GetRow(row).CreateCell(i + 2).CellStyle = style3;
                    sheet.GetRow(row).GetCell(i + 2).SetCellValue(L[i]);
                }
                sheet.GetRow(row).Height = 600;
                row++;
                // This branch writes nine data rows, starting with the same bzql_, qj_ and bzyf_
                // fields as the first branch. The row labels use the period wording rather than
                // the weekly wording.
                string[] fieldValue = { "本期气量（Nm³）", wearkGas.bzql_hgql, wearkGas.bzql_bzbhg, wearkGas.bzql_ljbhg, wearkGas.bzql_btqzl, wearkGas.bzql_bzbtl, wearkGas.bzql_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue[i]);
                }
                sheet.GetRow(row).Height = 600;
                row++;
                string[] fieldValue0 = { "气价（元/Nm³）", wearkGas.qj_hgql, wearkGas.qj_bzbhg, wearkGas.qj_ljbhg, wearkGas.qj_btqzl, wearkGas.qj_bzbtl, wearkGas.qj_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue0.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue0[i]);
                }

                sheet.GetRow(row).Height = 600;
                row++;
                string[] fieldValue1 = { "本期应付气款（元）", wearkGas.bzyf_hgql, wearkGas.bzyf_bzbhg, wearkGas.bzyf_ljbhg, wearkGas.bzyf_btqzl, wearkGas.bzyf_bzbtl, wearkGas.bzyf_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue1.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue1[i]);
                }

                sheet.GetRow(row).Height = 600;
                row++;
                // This row, filled from the sqyf_ fields, appears only in this branch and shifts
                // every later row down by one compared with the first layout.
                string[] fieldValue5 = { "上期应付款总额（元）", wearkGas.sqyf_hgql, wearkGas.sqyf_bzbhg, wearkGas.sqyf_ljbhg, wearkGas.sqyf_btqzl, wearkGas.sqyf_bzbtl, wearkGas.sqyf_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue5.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue5[i]);
                }

                sheet.GetRow(row).Height = 600;
                row++;
           
                // The bzyif_ fields come after the sqyf_ row here, one row lower than in the first
                // branch.
                string[] fieldValue2 = { "本期已付款（元）", wearkGas.bzyif_hgql, wearkGas.bzyif_bzbhg, wearkGas.bzyif_ljbhg, wearkGas.bzyif_btqzl, wearkGas.bzyif_bzbtl, wearkGas.bzyif_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue2.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue2[i]);
                }
                sheet.GetRow(row).Height = 600;

                row++;
                // This row, filled from the sqljqk_ fields, is the second row that exists only in
                // this layout.
                string[] fieldValueF = { "上期累计欠款（元）", wearkGas.sqljqk_hgql, wearkGas.sqljqk_bzbhg, wearkGas.sqljqk_ljbhg, wearkGas.sqljqk_btqzl, wearkGas.sqljqk_bzbtl, wearkGas.sqljqk_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValueF.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValueF[i]);
                }

                sheet.GetRow(row).Height = 600;
                row++;
                // This row is filled from the same xzyf_ fields as the first branch, under a label
                // that refers to the next period.
                string[] fieldValue3 = { "下期预付气款（元）", wearkGas.xzyf_hgql, wearkGas.xzyf_bzbhg, wearkGas.xzyf_ljbhg, wearkGas.xzyf_btqzl, wearkGas.xzyf_bzbtl, wearkGas.xzyf_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue3.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = i == 0 ? style : style3;
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue3[i]);
                }

                sheet.GetRow(row).Height = 600;
                row++;
                // The fx_ row is the last seven-column data row before the total.
                string[] fieldValue4 = { "罚息（元）", wearkGas.fx_hgql, wearkGas.fx_bzbhg, wearkGas.fx_ljbhg, wearkGas.fx_btqzl, wearkGas.fx_bzbtl, wearkGas.fx_btqyl };
                sheet.CreateRow(row);
                for (int i = 0; i < fieldValue4.Length; i++)
                {

                    sheet.GetRow(row).CreateCell(i).CellStyle = (i == 0 ? style : style3);
                    sheet.GetRow(row).GetCell(i).SetCellValue(fieldValue4[i]);
                }

                sheet.GetRow(row).Height = 600;
                row++;
                // The total row follows the first branch's layout: a label in column 0, yfkze in
                // column 1, and a merged blank block over columns 2 to 6.
                sheet.CreateRow(row);
                sheet.GetRow(row).CreateCell(0).CellStyle = style;
                sheet.GetRow(row).GetCell(0).SetCellValue("本期应付款总额（元）");

                sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.yfkze);

                CellRangeAddress region17 = new CellRangeAddress(row, row, 2, 6);
                sheet.AddMergedRegion(region17);
                sheet.SetEnclosedBorderOfRegion(region17, BorderStyle.Thin, 8);

                sheet.GetRow(row).Height = 600;
                row++;
                sheet.CreateRow(row);
                sheet.GetRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("备  注");
                // The remark heading is merged over two rows. The first row holds mark2 in centred
                // style3, and the second holds mark in left-aligned style6.
                CellRangeAddress region192 = new CellRangeAddress(row, row + 1, 0, 0);
                sheet.AddMergedRegion(region192);
                sheet.SetEnclosedBorderOfRegion(region192, BorderStyle.Thin, 8);
                for (int i = 0; i < 2; i++)
                {
                    // The second row of this merge was created by the border helper just above, so
                    // GetRow(row + 1) returns it.
                    sheet.GetRow(row + i).GetCell(0).CellStyle = style;
                }
                sheet.GetRow(row).CreateCell(1).CellStyle = style3;
                sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.mark2);

                CellRangeAddress region191 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region191);
                sheet.SetEnclosedBorderOfRegion(region191, BorderStyle.Thin, 8);

                sheet.GetRow(row).Height = 600;
                row++;
                // GetRow is used because the row already exists through the merge above. CreateRow
                // would replace it and lose the heading's styled cell 0.
                sheet.GetRow(row).CreateCell(1).CellStyle = style6;
                sheet.GetRow(row).GetCell(1).SetCellValue(wearkGas.mark);

                CellRangeAddress region18 = new CellRangeAddress(row, row, 1, 6);
                sheet.AddMergedRegion(region18);
                sheet.SetEnclosedBorderOfRegion(region18, BorderStyle.Thin, 8);

                sheet.GetRow(row).Height = 1600;

                sheet.CreateRow(row + 1);
                sheet.GetRow(row + 1).Height = 600;

                row += 2;
                sheet.CreateRow(row).CreateCell(0);
                sheet.GetRow(row).GetCell(0).SetCellValue("供气单位：绍兴天然气投资有限公司");
                CellRangeAddress region20 = new CellRangeAddress(row, row, 0, 2);
                sheet.AddMergedRegion(region20);
                sheet.SetEnclosedBorderOfRegion(region20, BorderStyle.Thin, 8);
                for (int i = 0; i <= 2; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style8;
                }
                // The compile-date cell starts at column 4 and merges to 6, leaving column 3 empty
                // after the supplier line's columns 0 to 2.
                sheet.GetRow(row).CreateCell(4);
                sheet.GetRow(row).GetCell(4).SetCellValue("编制日期：" + wearkGas.bzrq);
                CellRangeAddress region21 = new CellRangeAddress(row, row, 4, 6);
                sheet.AddMergedRegion(region21);
                sheet.SetEnclosedBorderOfRegion(region21, BorderStyle.Thin, 8);
                for (int i = 4; i <= 6; i++)
                {
                    sheet.GetRow(row).GetCell(i).CellStyle = style5;
                }
                // The file is written and closed before its path is recorded. A failure here skips
                // the Add, and the catch below takes over.
                FileStream writer = new FileStream(templatePath, FileMode.Create);
                work.Write(writer);
                writer.Close();

                filePathList.Add(filePath);


            }
            catch (Exception ex)
            {
                liRecode = "13002";
                lsRecode = ex.Message;
            }


            }
            // The method returns whether or not a branch matched or a caught failure occurred. The
            // list holds the relative path only when a file was written completely.
            return filePathList;
        }

     }
}
