/*
 * Builds two Excel equipment-run reports for download, each in day, month or year form chosen by a
 * string argument. Both public methods follow the same path: pick a data fetcher, a title and a
 * condition label from reportType, load an .xls template from the config folder, and create cell
 * styles in that workbook. They then write the title, the condition line and one row per data item
 * starting at sheet row index 9, serialize the workbook to memory and set the response headers for
 * a file download. Each call loads its own workbook, so the two methods share no workbook state.
 */
using System;
using System.Web;
using System.IO;
using System.Text;
using System.Linq;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Web;
using CityServer.Lawer;
using CityServer.Interface;
using CityServer.DataAccess.SqlServer;
using CityServer.DataTypes;
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using CityServer.DalriTra.assistantClasses;
using CityServer.DalriTra.supportClasses;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        //导出设备运行报表功能1
        public Stream ExportEquRunReport1(String reportType, String time)
        {
            // Starts as an empty list; every branch below replaces it, so this initial value never
            // reaches the sheet.
            var reportData = new List<EquRunReportData1>();
            String conditionsStr = "";
            String fileName = "";

            // The comparison is exact and case-sensitive: only "day" and "month" pick those
            // branches, and anything else, including null or "Day", falls through to the yearly
            // report.
            if (reportType == "day")
            {
                reportData = EquRunDayReport1(time);
                // The same time string is passed to the fetcher, shown in the condition line and
                // appended to the download name, so its text appears as given in all three places.
                conditionsStr = "查询日期：" + time;
                fileName = "示例水厂设备运行日报表-1";
            }
            else if (reportType == "month")
            {
                reportData = EquRunMonthReport1(time);
                conditionsStr = "查询月份：" + time;
                fileName = "示例水厂设备运行月报表-1";
            }
            else
            {
                reportData = EquRunYearReport1(time);
                conditionsStr = "查询年份：" + time;
                fileName = "示例水厂设备运行年报表-1";
            }

            //template path
            String templatePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            //fetch excel file
            HSSFWorkbook hssfWorkbook = null;
            // FileMode.Open throws if the template is missing. The stream is disposed once the
            // workbook has been read, and all edits below go to the in-memory workbook, so the
            // template on disk is only read and each request starts from an unmodified copy.
            using (FileStream fileStream = new FileStream(templatePath + "\\监管平台\\设备运行报表1.xls", FileMode.Open, FileAccess.Read))
            {
                hssfWorkbook = new HSSFWorkbook(fileStream);
            }
            // Only the first sheet of the template is filled; any other sheets are written back
            // out unchanged.
            HSSFSheet sheet = (HSSFSheet)hssfWorkbook.GetSheetAt(0);

            //medium border style
            HSSFCellStyle borderStyle = (HSSFCellStyle)hssfWorkbook.CreateCellStyle();
            //none border style
            HSSFCellStyle noneBorderStyle = (HSSFCellStyle)hssfWorkbook.CreateCellStyle();
            //none border style
            HSSFCellStyle titleStyle = (HSSFCellStyle)hssfWorkbook.CreateCellStyle();

            // Three styles are created fresh in this workbook on every call: data cells get medium
            // borders, the condition line gets none, and the title gets none plus centering. They
            // belong to this workbook and are discarded with it after the response is built.
            noneBorderStyle.BorderBottom = BorderStyle.None;
            noneBorderStyle.BorderTop = BorderStyle.None;
            noneBorderStyle.BorderLeft = BorderStyle.None;
            noneBorderStyle.BorderRight = BorderStyle.None;
            noneBorderStyle.FillForegroundColor = HSSFColor.White.Index;

            titleStyle.BorderBottom = BorderStyle.None;
            titleStyle.BorderTop = BorderStyle.None;
            titleStyle.BorderLeft = BorderStyle.None;
            titleStyle.BorderRight = BorderStyle.None;
            titleStyle.FillForegroundColor = HSSFColor.White.Index;
            titleStyle.Alignment = HorizontalAlignment.Center;
            borderStyle.BorderBottom = BorderStyle.Medium;
            borderStyle.BorderTop = BorderStyle.Medium;
            borderStyle.BorderLeft = BorderStyle.Medium;
            borderStyle.BorderRight = BorderStyle.Medium;
            borderStyle.FillForegroundColor = HSSFColor.White.Index;
            // The "@" format marks data cells as text, so Excel shows each value as written
            // instead of applying number or date formatting.
            borderStyle.DataFormat = hssfWorkbook.CreateDataFormat().GetFormat("@");

            // One 10-point font serves both the bordered data cells and the borderless condition
            // line; the title gets a separate 18-point font with the same family and weight.
            HSSFFont hssfFont = (HSSFFont)hssfWorkbook.CreateFont();
            hssfFont.FontHeightInPoints = 10;
            hssfFont.Boldweight = 500;
            hssfFont.FontName = "宋体";

            HSSFFont titleFont = (HSSFFont)hssfWorkbook.CreateFont();
            titleFont.FontHeightInPoints = 18;
            titleFont.Boldweight = 500;
            titleFont.FontName = "宋体";

            borderStyle.SetFont(hssfFont);
            noneBorderStyle.SetFont(hssfFont);
            titleStyle.SetFont(titleFont);

            try
            {
                //插入表格数据
                sheet.CreateRow(1).CreateCell(1).SetCellValue(fileName);
                // Row and cell indexes are zero-based: row 1, column 1 is cell B2 in Excel, and
                // row 3 below is cell B4.
                sheet.GetRow(1).GetCell(1).CellStyle = titleStyle;

                // CreateRow replaces any row already at that index, so template content in rows 1
                // and 3, and in every row from 9 on that receives data, is discarded; the
                // template's fixed headings have to sit outside these rows.
                sheet.CreateRow(3).CreateCell(1).SetCellValue(conditionsStr);
                sheet.GetRow(3).GetCell(1).CellStyle = noneBorderStyle;

                // One sheet row per report item: item i goes to row index i + 9, so item 0 lands
                // in Excel row 10 and item 4 in row 14. Columns 1 to 28 (B to AC) hold the time
                // label and 27 device values in a fixed order that has to line up with the
                // template's heading columns. An empty list writes no data rows and leaves that
                // area as the template has it.
                for (int i = 0; i < reportData.Count; i++)
                {
                    // This CreateRow has to run before the other cells of the iteration, because
                    // they reach the row through GetRow; moved later, GetRow would return the
                    // template's row or null instead of the new one.
                    sheet.CreateRow(i + 9).CreateCell(1).SetCellValue(reportData[i].time); sheet.GetRow(i + 9).GetCell(1).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(2).SetCellValue(reportData[i].chuGeShan1); sheet.GetRow(i + 9).GetCell(2).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(3).SetCellValue(reportData[i].chuGeShan2); sheet.GetRow(i + 9).GetCell(3).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(4).SetCellValue(reportData[i].chuGeShan3); sheet.GetRow(i + 9).GetCell(4).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(5).SetCellValue(reportData[i].cShuSongJi); sheet.GetRow(i + 9).GetCell(5).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(6).SetCellValue(reportData[i].yaShiJi); sheet.GetRow(i + 9).GetCell(6).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(7).SetCellValue(reportData[i].jinShuiBeng1); sheet.GetRow(i + 9).GetCell(7).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(8).SetCellValue(reportData[i].jinShuiBeng2); sheet.GetRow(i + 9).GetCell(8).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(9).SetCellValue(reportData[i].jinShuiBeng3); sheet.GetRow(i + 9).GetCell(9).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(10).SetCellValue(reportData[i].jinShuiBeng4); sheet.GetRow(i + 9).GetCell(10).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(11).SetCellValue(reportData[i].xiGeShan1); sheet.GetRow(i + 9).GetCell(11).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(12).SetCellValue(reportData[i].xiGeShan2); sheet.GetRow(i + 9).GetCell(12).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(13).SetCellValue(reportData[i].xiGeShan3); sheet.GetRow(i + 9).GetCell(13).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(14).SetCellValue(reportData[i].xShuSongJi); sheet.GetRow(i + 9).GetCell(14).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(15).SetCellValue(reportData[i].xiCongXiBeng1); sheet.GetRow(i + 9).GetCell(15).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(16).SetCellValue(reportData[i].xiCongXiBeng2); sheet.GetRow(i + 9).GetCell(16).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(17).SetCellValue(reportData[i].chenShaJi1); sheet.GetRow(i + 9).GetCell(17).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(18).SetCellValue(reportData[i].chenShaJi2); sheet.GetRow(i + 9).GetCell(18).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(19).SetCellValue(reportData[i].fenLiQi1); sheet.GetRow(i + 9).GetCell(19).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(20).SetCellValue(reportData[i].fenLiQi2); sheet.GetRow(i + 9).GetCell(20).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(21).SetCellValue(reportData[i].xuanGuFengJi1); sheet.GetRow(i + 9).GetCell(21).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(22).SetCellValue(reportData[i].xuanGuFengJi2); sheet.GetRow(i + 9).GetCell(22).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(23).SetCellValue(reportData[i].xuanCongXiBeng1); sheet.GetRow(i + 9).GetCell(23).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(24).SetCellValue(reportData[i].xuanCongXiBeng2); sheet.GetRow(i + 9).GetCell(24).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(25).SetCellValue(reportData[i].xiNiJi1); sheet.GetRow(i + 9).GetCell(25).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(26).SetCellValue(reportData[i].xiNiJi2); sheet.GetRow(i + 9).GetCell(26).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(27).SetCellValue(reportData[i].xiNiJi3); sheet.GetRow(i + 9).GetCell(27).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(28).SetCellValue(reportData[i].xiNiJi4); sheet.GetRow(i + 9).GetCell(28).CellStyle = borderStyle;
                }
            }
            catch (Exception e)
            {
                // Any failure while filling cells is rethrown as a plain Exception carrying only
                // the message, so callers see neither the original exception type nor it as an
                // inner exception.
                throw new Exception(e.Message);
            }

            //export excel
            MemoryStream memoryStream = new MemoryStream();
            // The whole workbook, including untouched template content, is serialized into memory
            // here, before any response header is set.
            hssfWorkbook.Write(memoryStream);
            // Path.GetFileName keeps only the part after the last path separator, so a time value
            // containing a slash or backslash shortens the name; for example, a time of "a/b"
            // gives "b.xls". UrlEncode then percent-encodes the Chinese title as UTF-8 bytes so
            // the name fits in an ASCII header.
            String attachmentPath = HttpUtility.UrlEncode(Path.GetFileName(fileName + "_" + time + ".xls"), Encoding.UTF8);
            // The filename* parameter with the UTF-8 prefix lets clients decode the
            // percent-encoded non-ASCII name. WebOperationContext.Current is only set while a WCF
            // web operation is running, so this method works only when called as a service
            // request.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + attachmentPath);
            // Marks the body as an Excel workbook so clients treat the stream as an .xls file
            // rather than text.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

            // Write leaves memoryStream positioned at its end; copying the bytes into a new stream
            // gives the caller a stream at position 0 that reads the whole file from the start.
            return new MemoryStream(memoryStream.ToArray());
        }

        //导出设备运行报表功能2
        public Stream ExportEquRunReport2(String reportType, String time)
        {
            // Same flow as the first report, with its own fetchers, template and a wider row of 28
            // device values.
            var reportData = new List<EquRunReportData2>();
            String conditionsStr = "";
            String fileName = "";

            // As in the first report, only exact "day" and "month" are matched; every other value,
            // null included, produces the yearly report.
            if (reportType == "day")
            {
                reportData = EquRunDayReport2(time);
                conditionsStr = "查询日期：" + time;
                fileName = "示例水厂设备运行日报表-2";
            }
            else if (reportType == "month")
            {
                reportData = EquRunMonthReport2(time);
                conditionsStr = "查询月份：" + time;
                fileName = "示例水厂设备运行月报表-2";
            }
            else
            {
                reportData = EquRunYearReport2(time);
                conditionsStr = "查询年份：" + time;
                fileName = "示例水厂设备运行年报表-2";
            }

            //template path
            String templatePath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            //fetch excel file
            HSSFWorkbook hssfWorkbook = null;
            // Opens the second template, whose heading columns have to match the 12 + 16 value
            // layout written below; a missing file throws here before any style is created.
            using (FileStream fileStream = new FileStream(templatePath + "\\监管平台\\设备运行报表2.xls", FileMode.Open, FileAccess.Read))
            {
                hssfWorkbook = new HSSFWorkbook(fileStream);
            }
            // Only the first sheet is filled, exactly as in the first report.
            HSSFSheet sheet = (HSSFSheet)hssfWorkbook.GetSheetAt(0);

            //medium border style
            HSSFCellStyle borderStyle = (HSSFCellStyle)hssfWorkbook.CreateCellStyle();
            //none border style
            HSSFCellStyle noneBorderStyle = (HSSFCellStyle)hssfWorkbook.CreateCellStyle();
            //none border style
            HSSFCellStyle titleStyle = (HSSFCellStyle)hssfWorkbook.CreateCellStyle();

            noneBorderStyle.BorderBottom = BorderStyle.None;
            noneBorderStyle.BorderTop = BorderStyle.None;
            noneBorderStyle.BorderLeft = BorderStyle.None;
            noneBorderStyle.BorderRight = BorderStyle.None;
            noneBorderStyle.FillForegroundColor = HSSFColor.White.Index;

            titleStyle.BorderBottom = BorderStyle.None;
            titleStyle.BorderTop = BorderStyle.None;
            titleStyle.BorderLeft = BorderStyle.None;
            titleStyle.BorderRight = BorderStyle.None;
            titleStyle.FillForegroundColor = HSSFColor.White.Index;
            titleStyle.Alignment = HorizontalAlignment.Center;
            borderStyle.BorderBottom = BorderStyle.Medium;
            borderStyle.BorderTop = BorderStyle.Medium;
            borderStyle.BorderLeft = BorderStyle.Medium;
            borderStyle.BorderRight = BorderStyle.Medium;
            borderStyle.FillForegroundColor = HSSFColor.White.Index;
            // Text format again, so the values in the wider data rows are displayed as written.
            borderStyle.DataFormat = hssfWorkbook.CreateDataFormat().GetFormat("@");

            HSSFFont hssfFont = (HSSFFont)hssfWorkbook.CreateFont();
            hssfFont.FontHeightInPoints = 10;
            hssfFont.Boldweight = 500;
            hssfFont.FontName = "宋体";

            HSSFFont titleFont = (HSSFFont)hssfWorkbook.CreateFont();
            titleFont.FontHeightInPoints = 18;
            titleFont.Boldweight = 500;
            titleFont.FontName = "宋体";

            borderStyle.SetFont(hssfFont);
            noneBorderStyle.SetFont(hssfFont);
            titleStyle.SetFont(titleFont);

            try
            {
                //插入表格数据
                sheet.CreateRow(1).CreateCell(1).SetCellValue(fileName);
                sheet.GetRow(1).GetCell(1).CellStyle = titleStyle;

                // Row 3 is rebuilt by CreateRow, so the condition text replaces whatever the
                // template held in that row.
                sheet.CreateRow(3).CreateCell(1).SetCellValue(conditionsStr);
                sheet.GetRow(3).GetCell(1).CellStyle = noneBorderStyle;

                // Item i again goes to row index i + 9. Columns 2 to 13 (C to N) take the twelve
                // yangHuaGouBiaoBaoJi values and 14 to 29 (O to AD) the sixteen yangHuaGouTuiJinQi
                // values, so each row spans B to AD, one column wider than the first report.
                for (int i = 0; i < reportData.Count; i++)
                {
                    // Creating the row first is what lets the remaining cells in this iteration
                    // find it through GetRow.
                    sheet.CreateRow(i + 9).CreateCell(1).SetCellValue(reportData[i].time); sheet.GetRow(i + 9).GetCell(1).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(2).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi1); sheet.GetRow(i + 9).GetCell(2).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(3).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi2); sheet.GetRow(i + 9).GetCell(3).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(4).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi3); sheet.GetRow(i + 9).GetCell(4).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(5).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi4); sheet.GetRow(i + 9).GetCell(5).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(6).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi5); sheet.GetRow(i + 9).GetCell(6).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(7).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi6); sheet.GetRow(i + 9).GetCell(7).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(8).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi7); sheet.GetRow(i + 9).GetCell(8).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(9).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi8); sheet.GetRow(i + 9).GetCell(9).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(10).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi9); sheet.GetRow(i + 9).GetCell(10).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(11).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi10); sheet.GetRow(i + 9).GetCell(11).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(12).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi11); sheet.GetRow(i + 9).GetCell(12).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(13).SetCellValue(reportData[i].yangHuaGouBiaoBaoJi12); sheet.GetRow(i + 9).GetCell(13).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(14).SetCellValue(reportData[i].yangHuaGouTuiJinQi1); sheet.GetRow(i + 9).GetCell(14).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(15).SetCellValue(reportData[i].yangHuaGouTuiJinQi2); sheet.GetRow(i + 9).GetCell(15).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(16).SetCellValue(reportData[i].yangHuaGouTuiJinQi3); sheet.GetRow(i + 9).GetCell(16).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(17).SetCellValue(reportData[i].yangHuaGouTuiJinQi4); sheet.GetRow(i + 9).GetCell(17).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(18).SetCellValue(reportData[i].yangHuaGouTuiJinQi5); sheet.GetRow(i + 9).GetCell(18).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(19).SetCellValue(reportData[i].yangHuaGouTuiJinQi6); sheet.GetRow(i + 9).GetCell(19).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(20).SetCellValue(reportData[i].yangHuaGouTuiJinQi7); sheet.GetRow(i + 9).GetCell(20).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(21).SetCellValue(reportData[i].yangHuaGouTuiJinQi8); sheet.GetRow(i + 9).GetCell(21).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(22).SetCellValue(reportData[i].yangHuaGouTuiJinQi9); sheet.GetRow(i + 9).GetCell(22).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(23).SetCellValue(reportData[i].yangHuaGouTuiJinQi10); sheet.GetRow(i + 9).GetCell(23).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(24).SetCellValue(reportData[i].yangHuaGouTuiJinQi11); sheet.GetRow(i + 9).GetCell(24).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(25).SetCellValue(reportData[i].yangHuaGouTuiJinQi12); sheet.GetRow(i + 9).GetCell(25).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(26).SetCellValue(reportData[i].yangHuaGouTuiJinQi13); sheet.GetRow(i + 9).GetCell(26).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(27).SetCellValue(reportData[i].yangHuaGouTuiJinQi14); sheet.GetRow(i + 9).GetCell(27).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(28).SetCellValue(reportData[i].yangHuaGouTuiJinQi15); sheet.GetRow(i + 9).GetCell(28).CellStyle = borderStyle;
                    sheet.GetRow(i + 9).CreateCell(29).SetCellValue(reportData[i].yangHuaGouTuiJinQi16); sheet.GetRow(i + 9).GetCell(29).CellStyle = borderStyle;
                }
            }
            catch (Exception e)
            {
                // Same rethrow as the first report: only the message survives, not the original
                // exception type.
                throw new Exception(e.Message);
            }

            //export excel
            MemoryStream memoryStream = new MemoryStream();
            hssfWorkbook.Write(memoryStream);
            // The download name is built as in the first report: the chosen title, an underscore,
            // the time string and ".xls", reduced by GetFileName and then percent-encoded.
            String attachmentPath = HttpUtility.UrlEncode(Path.GetFileName(fileName + "_" + time + ".xls"), Encoding.UTF8);
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + attachmentPath);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

            // Returns a fresh stream at position 0 over the serialized bytes, since the stream
            // Write used is left at its end.
            return new MemoryStream(memoryStream.ToArray());
        }
    }
}
