/*
 * Builds two Excel exports of patrol statistics. ExportLFThirdPartyMonthReport fetches one summary
 * object for a date range through FetchLFThirdPartyConstructMonthReport. It lays out a 22-column
 * sheet with NPOI: a merged title row, two header rows, one row per group and a totals row. It
 * then saves the sheet as an .xls file under a new GUID folder and returns the relative path in a
 * list. ExportPersonnelWorkReport fetches per-person workload figures through
 * PersonnelWorkReportByStation, copies them into a DataTable whose columns depend on showType and
 * mileageType, appends a totals row and passes the table to CreateWorkExcel, which delegates file
 * creation to Robot.ExportOper.Export2Excel.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using Robot;
using Peldavia.MapGISCitySvr.DataBase;
using Peldavia.MapGISCitySvr.Lawer;
using Peldavia.MapgisK9.GisSever.Client.Model;
using TelnoDex;
using SyraTix;
using MapGISCitySvr_Patrol_Standard.Data;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Common;
using MapGISCitySvr_Patrol_Standard.ExtendFile;
using CityServer.MultiMedia;
using Peldavia.MapGISCitySvr.Edit;
using Peldavia.MapgisK9.GisSever.Client;
using Peldavia_MapGISCitySvr_Media;
using Peldavia_MapGISCitySvr_Map;
using Plug.Map.GISServerK9;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 方案类
    /// </summary>
    public partial class MyPlan
    {
        #region 导出第三方施工月度统计表
        /// <summary>
        /// 导出第三方施工月度统计表
        /// </summary>
        public static List<string> ExportLFThirdPartyMonthReport(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Status starts as "0000"; only the no-data branch ("0001") and the catch block
            // ("13002") change it. The list is empty in both of those cases, so the caller must
            // check statusCode rather than rely on the list alone.
            statusCode = "0000";
            errMsg = "";
            List<string> lstUrl = new List<string>();
            // Only the first element of getMe is read; it carries both the per-group rows in list
            // and every total used in the header labels and the totals row.
            ResultsEx<LFThirdPartyMonthReportSumInfo> value = MyPlan.FetchLFThirdPartyConstructMonthReport(dateFrom, dateTo);
            LFThirdPartyMonthReportSumInfo lfInfo = value.getMe[0];
            // A null summary means there is nothing to export, so the method returns an empty list
            // before touching the file system and no folder is created.
            if (lfInfo == null)
            {
                statusCode = "0001";
                return lstUrl;
            }

            string excelPath = "";
            // A new GUID per call gives each export its own folder, so concurrent exports that
            // share the same fixed file name do not overwrite each other.
            string guidStr = Guid.NewGuid().ToString();
            string excelFile = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + guidStr;
            // excelPath is the absolute folder, built by going up two GetParent levels from the
            // application base directory and appending excelFile; excelFile is kept separately as
            // the path relative to that root so it can be returned as the URL.
            excelPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + excelFile;

            // The GUID folder is new on each call, so this normally creates it; the later
            // FileMode.Create needs the folder to exist.
            if (!Directory.Exists(excelPath))
            {
                Directory.CreateDirectory(@excelPath);
            }

            // exportFullFile is where the workbook is written, and exportUrl is the same file
            // relative to the two-levels-up root; for a GUID g the URL is
            // \BufFile\OutFiles\DownLoadFiles\ExportExcel\g\ followed by the fixed file name.
            string exportFullFile = excelPath + "\\第三方施工月度统计表.xls";
            string exportUrl = excelFile + "\\第三方施工月度统计表.xls";
            string uploadPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";

            // Everything from workbook creation to writing the file sits inside the try. Any NPOI
            // or I/O exception becomes status "13002" with its message, and the URL is added only
            // after a successful write.
            try
            {
                // 新建excel相关
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                // Document summary properties (company, authors, creation time) are attached to
                // the workbook before writing so they are saved in the file's metadata.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;
                // All content goes on this single sheet; each GetRow or GetCell below refers to a
                // row or cell created just before it with CreateRow or CreateCell.
                HSSFSheet hssfsheet = (HSSFSheet)hssfworkbook.CreateSheet("Sheet1");
                HSSFCellStyle headstyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                // 标题字体样式，加粗
                HSSFFont headfont = (HSSFFont)hssfworkbook.CreateFont();
                // headfont is bold and 12-point; headstyle centres text both ways and wraps it,
                // and it is the style of the title cell.
                headfont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                headfont.FontName = "宋体";
                headfont.FontHeightInPoints = 12;

                headstyle.Alignment = HorizontalAlignment.Center;//文本左右居中
                headstyle.VerticalAlignment = VerticalAlignment.Center;//文本上下居中
                headstyle.WrapText = true;
                headstyle.SetFont(headfont);

                //单元格样式
                HSSFCellStyle cellStyleBorderAll = headstyle;
                // cellStyleBorderAll is the same object as headstyle, not a copy. These thin
                // borders therefore also apply to the title cell, and every style cloned from
                // cellStyleBorderAll below starts from the bold 12-point font and centring.
                cellStyleBorderAll.BorderLeft = cellStyleBorderAll.BorderBottom = cellStyleBorderAll.BorderRight = cellStyleBorderAll.BorderTop = BorderStyle.Thin;

                HSSFCellStyle cellStyleBorderAllCenter = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                cellStyleBorderAllCenter.CloneStyleFrom(cellStyleBorderAll);
                cellStyleBorderAllCenter.Alignment = HorizontalAlignment.Left;

                // The header style for rows 1 and 2 is a clone of the bordered bold style with a
                // 25% grey fill pattern added.
                HSSFCellStyle cellStyleSheader = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                cellStyleSheader.CloneStyleFrom(cellStyleBorderAll);
                cellStyleSheader.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                cellStyleSheader.FillPattern = FillPattern.LeastDots;
                cellStyleSheader.FillBackgroundColor = HSSFColor.Grey25Percent.Index;

                HSSFCellStyle cellStyleNoBorderSheader = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                cellStyleNoBorderSheader.CloneStyleFrom(cellStyleSheader);
                cellStyleNoBorderSheader.BorderLeft = cellStyleNoBorderSheader.BorderBottom = cellStyleNoBorderSheader.BorderRight = cellStyleNoBorderSheader.BorderTop = BorderStyle.None;

                // A separate 10-point, non-bold, centred, wrapping style is built from scratch
                // rather than cloned, so it does not start from the bold header settings.
                HSSFCellStyle cellStyleBorderAllSmall = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                HSSFFont fontSmall = (HSSFFont)hssfworkbook.CreateFont();
                fontSmall.FontName = "宋体";
                fontSmall.FontHeightInPoints = 10;
                cellStyleBorderAllSmall.BorderLeft = cellStyleBorderAllSmall.BorderBottom = cellStyleBorderAllSmall.BorderRight = cellStyleBorderAllSmall.BorderTop = BorderStyle.Thin;
                cellStyleBorderAllSmall.WrapText = true;
                cellStyleBorderAllSmall.Alignment = HorizontalAlignment.Center;
                cellStyleBorderAllSmall.VerticalAlignment = VerticalAlignment.Center;
                cellStyleBorderAllSmall.SetFont(fontSmall);

                // Data and totals cells use this copy of the small style, which differs from
                // cellStyleBorderAllSmall only in having no borders.
                HSSFCellStyle cellStyleNoBorderSmallCenter = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                cellStyleNoBorderSmallCenter.CloneStyleFrom(cellStyleBorderAllSmall);
                cellStyleNoBorderSmallCenter.BorderLeft = cellStyleNoBorderSmallCenter.BorderBottom = cellStyleNoBorderSmallCenter.BorderRight = cellStyleNoBorderSmallCenter.BorderTop = BorderStyle.None;

                //开始列  
                int nrowIndex = 0;
                // nCellIndex stays 0 and is used only for the title cell.
                int nCellIndex = 0;

                //标题
                hssfsheet.CreateRow(0).CreateCell(nCellIndex).CellStyle = headstyle;
                // The title sits in the first cell and is merged across columns 0 to 21, the full
                // width of the 22-column table.
                hssfsheet.GetRow(0).GetCell(nCellIndex).SetCellValue("第三方施工月度统计表");
                hssfsheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 21));

                // In header row 1, columns 0 and 1 are merged down into row 2, since row 2 has no
                // sub-labels for them. Columns 2 to 21 form five merged groups of four, and each
                // group label shows that group's overall total from its TypeNSum field in
                // parentheses; for example, Type3Sum heads columns 10 to 13.
                nrowIndex = 1;
                hssfsheet.CreateRow(nrowIndex).CreateCell(0).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(0).SetCellValue("序号");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex + 1, 0, 0));
                hssfsheet.GetRow(nrowIndex).CreateCell(1).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(1).SetCellValue("班组");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex + 1, 1, 1));
              
                hssfsheet.GetRow(nrowIndex).CreateCell(2).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(2).SetCellValue("施工遗留数("+lfInfo.Type1Sum+")");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 2,5));

                hssfsheet.GetRow(nrowIndex).CreateCell(6).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(6).SetCellValue("新增施工数("+lfInfo.Type2Sum+")");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 6,9));

                hssfsheet.GetRow(nrowIndex).CreateCell(10).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(10).SetCellValue("施工完成数("+lfInfo.Type3Sum+")");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 10,13));

                hssfsheet.GetRow(nrowIndex).CreateCell(14).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(14).SetCellValue("正在施工数("+lfInfo.Type4Sum+")");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 14,17));

                hssfsheet.GetRow(nrowIndex).CreateCell(18).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(18).SetCellValue("年度施工数("+lfInfo.Type5Sum+")");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 18,21));

                // Header row 2 repeats the same four sub-labels under each group, so within group
                // N the sub-columns match fields Way1 to Way4. Cells 0 and 1 are not created here
                // because the vertical merges from row 1 cover them.
                nrowIndex = 2;

                hssfsheet.CreateRow(nrowIndex).CreateCell(2).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(2).SetCellValue("拆建");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 2, 2));
                hssfsheet.GetRow(nrowIndex).CreateCell(3).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(3).SetCellValue("施工挖槽");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 3, 3));
                hssfsheet.GetRow(nrowIndex).CreateCell(4).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(4).SetCellValue("穿越施工");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 4, 4));
                hssfsheet.GetRow(nrowIndex).CreateCell(5).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(5).SetCellValue("其他");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 5, 5));

                hssfsheet.GetRow(nrowIndex).CreateCell(6).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(6).SetCellValue("拆建");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 6, 6));
                hssfsheet.GetRow(nrowIndex).CreateCell(7).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(7).SetCellValue("施工挖槽");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 7, 7));
                hssfsheet.GetRow(nrowIndex).CreateCell(8).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(8).SetCellValue("穿越施工");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 8, 8));
                hssfsheet.GetRow(nrowIndex).CreateCell(9).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(9).SetCellValue("其他");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 9, 9));

                hssfsheet.GetRow(nrowIndex).CreateCell(10).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(10).SetCellValue("拆建");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 10, 10));
                hssfsheet.GetRow(nrowIndex).CreateCell(11).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(11).SetCellValue("施工挖槽");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 11, 11));
                hssfsheet.GetRow(nrowIndex).CreateCell(12).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(12).SetCellValue("穿越施工");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 12, 12));
                hssfsheet.GetRow(nrowIndex).CreateCell(13).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(13).SetCellValue("其他");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 13, 13));

                hssfsheet.GetRow(nrowIndex).CreateCell(14).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(14).SetCellValue("拆建");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 14, 14));
                hssfsheet.GetRow(nrowIndex).CreateCell(15).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(15).SetCellValue("施工挖槽");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 15, 15));
                hssfsheet.GetRow(nrowIndex).CreateCell(16).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(16).SetCellValue("穿越施工");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 16, 16));
                hssfsheet.GetRow(nrowIndex).CreateCell(17).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(17).SetCellValue("其他");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 17, 17));

                hssfsheet.GetRow(nrowIndex).CreateCell(18).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(18).SetCellValue("拆建");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 18, 18));
                hssfsheet.GetRow(nrowIndex).CreateCell(19).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(19).SetCellValue("施工挖槽");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 19, 19));
                hssfsheet.GetRow(nrowIndex).CreateCell(20).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(20).SetCellValue("穿越施工");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 20, 20));
                hssfsheet.GetRow(nrowIndex).CreateCell(21).CellStyle = cellStyleSheader;
                hssfsheet.GetRow(nrowIndex).GetCell(21).SetCellValue("其他");
                hssfsheet.AddMergedRegion(new CellRangeAddress(nrowIndex, nrowIndex, 21, 21));
                
                
                // Data rows start at row 3 and follow the order of lfInfo.list. The column for
                // TypeNWayM is 2 + 4*(N-1) + (M-1); for example, Type3Way2 lands in column 2 + 8 +
                // 1 = 11.
                nrowIndex = 3;
                for (int i = 0; i < lfInfo.list.Count;i++ )
                {
                    LFThirdPartyMonthReportInfo monthInfo = lfInfo.list[i];
                    hssfsheet.CreateRow(nrowIndex).CreateCell(0).CellStyle = cellStyleNoBorderSmallCenter;
                    // The sequence number is the 1-based list position rather than a value from
                    // the data, so it reflects only the order returned by the fetch.
                    hssfsheet.GetRow(nrowIndex).GetCell(0).SetCellValue(i+1);
                 
                    hssfsheet.GetRow(nrowIndex).CreateCell(1).CellStyle = cellStyleNoBorderSmallCenter;
                    // Column 1 holds the item's group name, and every value cell in the row uses
                    // the small borderless centred style.
                    hssfsheet.GetRow(nrowIndex).GetCell(1).SetCellValue(monthInfo.group);
                   
                    hssfsheet.GetRow(nrowIndex).CreateCell(2).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(2).SetCellValue(monthInfo.Type1Way1);
                    hssfsheet.GetRow(nrowIndex).CreateCell(3).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(3).SetCellValue(monthInfo.Type1Way2);
                    hssfsheet.GetRow(nrowIndex).CreateCell(4).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(4).SetCellValue(monthInfo.Type1Way3);
                    hssfsheet.GetRow(nrowIndex).CreateCell(5).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(5).SetCellValue(monthInfo.Type1Way4);

                    hssfsheet.GetRow(nrowIndex).CreateCell(6).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(6).SetCellValue(monthInfo.Type2Way1);
                    hssfsheet.GetRow(nrowIndex).CreateCell(7).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(7).SetCellValue(monthInfo.Type2Way2);
                    hssfsheet.GetRow(nrowIndex).CreateCell(8).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(8).SetCellValue(monthInfo.Type2Way3);
                    hssfsheet.GetRow(nrowIndex).CreateCell(9).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(9).SetCellValue(monthInfo.Type2Way4);

                    hssfsheet.GetRow(nrowIndex).CreateCell(10).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(10).SetCellValue(monthInfo.Type3Way1);
                    hssfsheet.GetRow(nrowIndex).CreateCell(11).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(11).SetCellValue(monthInfo.Type3Way2);
                    hssfsheet.GetRow(nrowIndex).CreateCell(12).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(12).SetCellValue(monthInfo.Type3Way3);
                    hssfsheet.GetRow(nrowIndex).CreateCell(13).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(13).SetCellValue(monthInfo.Type3Way4);

                    hssfsheet.GetRow(nrowIndex).CreateCell(14).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(14).SetCellValue(monthInfo.Type4Way1);
                    hssfsheet.GetRow(nrowIndex).CreateCell(15).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(15).SetCellValue(monthInfo.Type4Way2);
                    hssfsheet.GetRow(nrowIndex).CreateCell(16).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(16).SetCellValue(monthInfo.Type4Way3);
                    hssfsheet.GetRow(nrowIndex).CreateCell(17).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(17).SetCellValue(monthInfo.Type4Way4);

                    hssfsheet.GetRow(nrowIndex).CreateCell(18).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(18).SetCellValue(monthInfo.Type5Way1);
                    hssfsheet.GetRow(nrowIndex).CreateCell(19).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(19).SetCellValue(monthInfo.Type5Way2);
                    hssfsheet.GetRow(nrowIndex).CreateCell(20).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(20).SetCellValue(monthInfo.Type5Way3);
                    hssfsheet.GetRow(nrowIndex).CreateCell(21).CellStyle = cellStyleNoBorderSmallCenter;
                    hssfsheet.GetRow(nrowIndex).GetCell(21).SetCellValue(monthInfo.Type5Way4);

                    // nrowIndex advances once per item, so after the loop it points at the first
                    // free row. With 5 items the data fills rows 3 to 7 and the totals go in row
                    // 8; with an empty list the totals row is row 3, directly under the headers.
                    nrowIndex = nrowIndex + 1;
                }

                //合计
                hssfsheet.CreateRow(nrowIndex).CreateCell(1).CellStyle = cellStyleNoBorderSmallCenter;
                // The totals row leaves column 0 uncreated and puts its label in column 1. Its
                // values come from the precomputed TypeNWayMSum fields on the summary, not from
                // adding up the rows written above, and they use the same column mapping as the
                // data rows.
                hssfsheet.GetRow(nrowIndex).GetCell(1).SetCellValue("合计");
                hssfsheet.GetRow(nrowIndex).CreateCell(2).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(2).SetCellValue(lfInfo.Type1Way1Sum);
                hssfsheet.GetRow(nrowIndex).CreateCell(3).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(3).SetCellValue(lfInfo.Type1Way2Sum);
                hssfsheet.GetRow(nrowIndex).CreateCell(4).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(4).SetCellValue(lfInfo.Type1Way3Sum);
                hssfsheet.GetRow(nrowIndex).CreateCell(5).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(5).SetCellValue(lfInfo.Type1Way4Sum);

                hssfsheet.GetRow(nrowIndex).CreateCell(6).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(6).SetCellValue(lfInfo.Type2Way1Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(7).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(7).SetCellValue(lfInfo.Type2Way2Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(8).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(8).SetCellValue(lfInfo.Type2Way3Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(9).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(9).SetCellValue(lfInfo.Type2Way4Sum); 

                hssfsheet.GetRow(nrowIndex).CreateCell(10).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(10).SetCellValue(lfInfo.Type3Way1Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(11).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(11).SetCellValue(lfInfo.Type3Way2Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(12).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(12).SetCellValue(lfInfo.Type3Way3Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(13).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(13).SetCellValue(lfInfo.Type3Way4Sum);

                hssfsheet.GetRow(nrowIndex).CreateCell(14).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(14).SetCellValue(lfInfo.Type4Way1Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(15).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(15).SetCellValue(lfInfo.Type4Way2Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(16).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(16).SetCellValue(lfInfo.Type4Way3Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(17).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(17).SetCellValue(lfInfo.Type4Way4Sum);

                hssfsheet.GetRow(nrowIndex).CreateCell(18).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(18).SetCellValue(lfInfo.Type5Way1Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(19).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(19).SetCellValue(lfInfo.Type5Way2Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(20).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(20).SetCellValue(lfInfo.Type5Way3Sum); 
                hssfsheet.GetRow(nrowIndex).CreateCell(21).CellStyle = cellStyleNoBorderSmallCenter;
                hssfsheet.GetRow(nrowIndex).GetCell(21).SetCellValue(lfInfo.Type5Way4Sum);
               
                //写文件
                FileStream file = new FileStream(exportFullFile, FileMode.Create);
                // FileMode.Create replaces any file of the same name, which could only exist in
                // this call's GUID folder. The stream is closed before the URL is recorded, so the
                // file is complete by the time the caller gets the path.
                hssfworkbook.Write(file);
                file.Close();
                lstUrl.Add(exportUrl);

            }
            catch (Exception ex)
            {
                // The list stays empty here because the URL is added only after the write
                // succeeds; errMsg carries only the exception message.
                statusCode = "13002";
                errMsg = ex.Message;
            }

            // The returned list holds at most one URL.
            return lstUrl;
        }

        #endregion

       
        /// <summary>
        /// 导出人员工作量统计报表
        /// </summary>
        public static string ExportPersonnelWorkReport(string station,
            string dateFrom,
            string dateTo,
            string sysType,
            string UserID,
            string showType,
            string sortFields,
            string direction,
            string department,
            out string statusCode,
            out string errMsg,
            string role="",
            string mileageType = "")
        {
            // These values are only initial: the method's final statusCode and errMsg always come
            // from CreateWorkExcel's out parameters, which overwrite them.
            statusCode = "0000";
            errMsg = "";
            // The query receives the filters and sort options but not showType or mileageType,
            // which only decide which columns are exported; its last argument is an empty string.
            ResultsEx<PersonnelWorkSumInfo> results = PersonnelWorkReportByStation(station,
                dateFrom,
                dateTo,
                sysType,
                UserID,
                sortFields,
                direction,
                department,
                role,
                "");
            DataTable tabWorkPerson = new DataTable();
            // bShowAll is true when showType is blank, "all" or "LineOnly", and only then is the
            // cover length column added; any other showType value drops that column from the
            // export.
            bool bShowAll = string.IsNullOrWhiteSpace(showType) || showType == "all" || showType == "LineOnly";
            // Column order in the table is the column order of the export. There are ten fixed
            // columns, one more when bShowAll is true and two more when mileageType is non-blank;
            // showType "all" with a blank mileageType gives 11 columns, and a non-blank
            // mileageType makes it 13.
            tabWorkPerson.Columns.Add("序号");
            tabWorkPerson.Columns.Add("站点");
            tabWorkPerson.Columns.Add("巡线员");
            tabWorkPerson.Columns.Add("上报事件数");
            if (bShowAll)
            {
                tabWorkPerson.Columns.Add("覆盖管线长度(公里)");
            }
            tabWorkPerson.Columns.Add("累计有效时长(小时)");
            tabWorkPerson.Columns.Add("累计有效里程(公里)");
            // Any non-blank mileageType adds the two cumulative online columns; the value itself
            // is not otherwise inspected.
            if (!string.IsNullOrWhiteSpace(mileageType))
            {
                tabWorkPerson.Columns.Add("累计在线时长(小时)");
                tabWorkPerson.Columns.Add("累计在线里程(公里)");
            }
            tabWorkPerson.Columns.Add("到位点数");
            tabWorkPerson.Columns.Add("反馈点数");
            tabWorkPerson.Columns.Add("日均在线时长(小时)");
            tabWorkPerson.Columns.Add("日均在线里程(公里)");
            // If the query returned no summary, an empty one is added so that getMe[0] can be
            // indexed below; the loop and the totals row then read from that default object.
            if (results.getMe.Count == 0) results.getMe.Add(new PersonnelWorkSumInfo());
            // Each person entry becomes one row with a 1-based sequence number. Values go only
            // into columns that exist, guarded by the same two conditions used when adding the
            // columns, because setting a DataRow value by an unknown column name throws.
            for (int i = 0; i < results.getMe[0].list.Count; i++)
            {
                DataRow dr = tabWorkPerson.NewRow();
                dr["序号"] = (i + 1).ToString();
                dr["站点"] = results.getMe[0].list[i].stationName;
                dr["巡线员"] = results.getMe[0].list[i].userName;
                dr["上报事件数"] = results.getMe[0].list[i].reportIncidentNum;
                if (bShowAll)
                {
                    dr["覆盖管线长度(公里)"] = results.getMe[0].list[i].coverLineLength;
                }
                dr["累计有效时长(小时)"] = results.getMe[0].list[i].onLineTimeSum;
                dr["累计有效里程(公里)"] = results.getMe[0].list[i].onLineRoadSum;
                if (!string.IsNullOrWhiteSpace(mileageType))
                {
                    dr["累计在线时长(小时)"] = results.getMe[0].list[i].onLineTimeSumAll;
                    dr["累计在线里程(公里)"] = results.getMe[0].list[i].onLineRoadSumAll;
                }
                dr["到位点数"] = results.getMe[0].list[i].arriveNum;
                dr["反馈点数"] = results.getMe[0].list[i].feedbackNum;
                dr["日均在线时长(小时)"] = results.getMe[0].list[i].onLineTimeDaySum;
                dr["日均在线里程(公里)"] = results.getMe[0].list[i].onLineRoadDaySum;

                tabWorkPerson.Rows.Add(dr);
            }
            //添加合计行
            DataRow drTotal = tabWorkPerson.NewRow();
            // The totals row is always appended, even when there are no people, and it takes the
            // summary's precomputed totals. The station column holds the label, and the sequence
            // and name columns are empty strings.
            drTotal["序号"] = "";
            drTotal["站点"] = "合计";
            drTotal["巡线员"] = "";
            drTotal["上报事件数"] = results.getMe[0].reportIncidentNumSum;
            if (bShowAll)
            {
                drTotal["覆盖管线长度(公里)"] = results.getMe[0].coverLineLengthSum;
            }
            drTotal["累计有效时长(小时)"] = results.getMe[0].onLineTimeSumTotal;
            drTotal["累计有效里程(公里)"] = results.getMe[0].onLineRoadSumTotal;
            if (!string.IsNullOrWhiteSpace(mileageType))
            {
                drTotal["累计在线时长(小时)"] = results.getMe[0].onLineTimeSumAllTotal;
                drTotal["累计在线里程(公里)"] = results.getMe[0].onLineRoadSumAllTotal;
            }
            drTotal["到位点数"] = results.getMe[0].arriveNumSum;
            drTotal["反馈点数"] = results.getMe[0].feedbackNumSum;
            drTotal["日均在线时长(小时)"] = results.getMe[0].onLineTimeDaySumTotal;
            drTotal["日均在线里程(公里)"] = results.getMe[0].onLineRoadDaySumTotal;
            tabWorkPerson.Rows.Add(drTotal);

            // The finished table, including its totals row, goes to CreateWorkExcel, whose return
            // value and out parameters become this method's result.
            return CreateWorkExcel(tabWorkPerson, out statusCode, out errMsg);
        }

        /// <summary>
        /// Calls Robot.ExportOper.Export2Excel with a fixed report name string and a list of four
        /// column names: the two cumulative online columns and the two daily average columns. The
        /// cumulative online columns exist only when mileageType was non-blank, so the list may
        /// name columns absent from dtTable. The returned string and both status outputs come
        /// straight from Export2Excel.
        /// </summary>
        private static string CreateWorkExcel(System.Data.DataTable dtTable , out string statusCode, out string errMsg)
        {
            List<string> listDataZero = new List<string>();
            listDataZero.Add("累计在线时长(小时)");
            listDataZero.Add("累计在线里程(公里)");
            listDataZero.Add("日均在线时长(小时)");
            listDataZero.Add("日均在线里程(公里)");
            return Robot.ExportOper.Export2Excel(dtTable, "人员工作量报表", out statusCode, out errMsg, listDataZero);
        }
    }
}
