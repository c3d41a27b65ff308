/*
 * Builds two Excel (.xls) downloads of equipment run data, one per report layout, and returns each
 * as a stream for the web response. Each export picks a day, month or year data source from
 * reportType and loads a fixed template's first sheet. It writes a title, the query text and one
 * row per record, with a new set of cell styles and fonts added each time. It then serializes the
 * workbook into memory and sets the download headers on the current WCF web response before
 * returning a fresh stream. The two methods repeat the same steps and differ only in template
 * file, data type and column layout.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Text;
using CityServer.Lawer;
using CityServer.DalriTra.supportClasses;
using System.IO;
using System.ServiceModel.Dispatcher;
using System.ServiceModel.Channels;
using System.ServiceModel.Activation;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using Newtonsoft.Json;
using System.Web;

namespace CityServer.DalriTra
{
    public partial class REST : IREST
    {
        /// <summary>
        /// 导出设备运行报表-3
        /// </summary>
        /// <param name="reportType">报表类型（day/month/year）</param>
        /// <param name="time">查询日期</param>
        /// <returns></returns>
        public Stream ExportEquRunReport3(string reportType, string time)
        {
            #region "数据处理"
            // This empty list is always replaced by one of the three branches below; it only gives
            // the variable a starting value.
            List<EquRunReportData3> lstReportData = new List<EquRunReportData3>();
            string sTime = "", sReportTitle = "";
            // Only "day" and "month" are matched exactly, case-sensitively; any other value,
            // including null or a typo such as "Day", falls through to the year report.
            if (reportType == "day")
            {
                lstReportData = EquRunDayReport3(time);
                sTime = "查询日期：" + time;
                sReportTitle = "示范园区污水处理厂设备运行日报表-3";
            }
            else if (reportType == "month")
            {
                lstReportData = EquRunMonthReport3(time);
                sTime = "查询月份：" + time;
                sReportTitle = "示范园区污水处理厂设备运行月报表-3";
            }
            else
            {
                lstReportData = EquRunYearReport3(time);
                sTime = "查询年份：" + time;
                sReportTitle = "示范园区污水处理厂设备运行年报表-3";
            }
            #endregion
            #region "导出操作"
            // The template folder is built with backslash separators from two configuration
            // values, so the path assumes a Windows file system.
            string templetPath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            HSSFWorkbook wk = null;
            // A missing or locked template throws here, before the try block, so that exception
            // reaches the caller unchanged.
            using (FileStream templetFile = new FileStream(templetPath + "\\监管平台\\设备运行报表3.xls", FileMode.Open, FileAccess.Read))
            {
                // The workbook is fully read from the stream in the constructor, which is why the
                // file can be closed as soon as the using block ends.
                wk = new HSSFWorkbook(templetFile);
            }
            //获取报表模板的工作第一个sheet
            HSSFSheet sheet = (HSSFSheet)wk.GetSheetAt(0);
            //创建报表样式
            HSSFCellStyle cellStyle = (HSSFCellStyle)wk.CreateCellStyle();
            // Three new styles go into the workbook on every call: bordered data cells, borderless
            // query text and a centred borderless title.
            HSSFCellStyle headHideStyle = (HSSFCellStyle)wk.CreateCellStyle();
            HSSFCellStyle headHideStyleCenter = (HSSFCellStyle)wk.CreateCellStyle();
            //表头无样式
            headHideStyle.BorderBottom = BorderStyle.None;
            headHideStyle.BorderTop = BorderStyle.None;
            headHideStyle.BorderLeft = BorderStyle.None;
            headHideStyle.BorderRight = BorderStyle.None;
            // No fill pattern is set, so this foreground colour alone does not paint a background;
            // the cells keep the default unfilled look.
            headHideStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;

            headHideStyleCenter.BorderBottom = BorderStyle.None;
            headHideStyleCenter.BorderTop = BorderStyle.None;
            headHideStyleCenter.BorderLeft = BorderStyle.None;
            headHideStyleCenter.BorderRight = BorderStyle.None;
            headHideStyleCenter.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            headHideStyleCenter.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            // Medium borders on all four sides give every data cell a grid outline, unlike the
            // borderless header styles above.
            cellStyle.BorderBottom = BorderStyle.Medium;
            cellStyle.BorderTop = BorderStyle.Medium;
            cellStyle.BorderLeft = BorderStyle.Medium;
            cellStyle.BorderRight = BorderStyle.Medium;
            cellStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            // "@" is the built-in Text format, so Excel shows the cell contents as text and does
            // not reformat them as numbers or dates.
            cellStyle.DataFormat = wk.CreateDataFormat().GetFormat("@");    //设置数据格式为string
            //设置报表字体
            NPOI.SS.UserModel.IFont headHideFont = wk.CreateFont();
            headHideFont.FontHeightInPoints = 10;
            // Boldweight 500 lies between normal (400) and bold (700); Excel renders it as normal
            // weight.
            headHideFont.Boldweight = 500;
            headHideFont.FontName = "宋体";
            NPOI.SS.UserModel.IFont titleFont = wk.CreateFont();
            titleFont.FontHeightInPoints = 18;
            titleFont.Boldweight = 500;
            titleFont.FontName = "宋体";
            cellStyle.SetFont(headHideFont);
            headHideStyle.SetFont(headHideFont);
            // The title style takes the 18-point font while data cells and the query line share
            // the 10-point font.
            headHideStyleCenter.SetFont(titleFont);
            try
            {
                #region "信息导出"
                //报表标题
                sheet.CreateRow(1).CreateCell(1).SetCellValue(sReportTitle);
                // Row and cell indexes are zero-based, so the title lands in Excel cell B2 and the
                // query text below in B4.
                sheet.GetRow(1).GetCell(1).CellStyle = headHideStyleCenter;

                //查询条件
                sheet.CreateRow(3).CreateCell(1).SetCellValue(sTime);
                sheet.GetRow(3).GetCell(1).CellStyle = headHideStyle;
                // Data starts at zero-based row 9 (Excel row 10), which assumes the template's
                // column headers sit above that row; record i=0 goes to row 9, i=3 to row 12. An
                // empty list writes nothing here, leaving only the title and query line.
                for (int i = 0; i < lstReportData.Count; i++)
                {
                    //查询结果
                    sheet.CreateRow(i + 9).CreateCell(1).SetCellValue(lstReportData[i].time);
                    // Column 1 (B) holds the record's time label; equipment columns start at 2 and
                    // must match the template headers in order.
                    sheet.GetRow(i + 9).GetCell(1).CellStyle = cellStyle;
                    // Columns 2–7 take the six xuanZheChiJiaoBanQi values in order, 1 through 6.
                    sheet.GetRow(i + 9).CreateCell(2).SetCellValue(lstReportData[i].xuanZheChiJiaoBanQi1);
                    sheet.GetRow(i + 9).GetCell(2).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(3).SetCellValue(lstReportData[i].xuanZheChiJiaoBanQi2);
                    sheet.GetRow(i + 9).GetCell(3).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(4).SetCellValue(lstReportData[i].xuanZheChiJiaoBanQi3);
                    sheet.GetRow(i + 9).GetCell(4).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(5).SetCellValue(lstReportData[i].xuanZheChiJiaoBanQi4);
                    sheet.GetRow(i + 9).GetCell(5).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(6).SetCellValue(lstReportData[i].xuanZheChiJiaoBanQi5);
                    sheet.GetRow(i + 9).GetCell(6).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(7).SetCellValue(lstReportData[i].xuanZheChiJiaoBanQi6);
                    sheet.GetRow(i + 9).GetCell(7).CellStyle = cellStyle;
                    // Columns 8–15 take the eight yanYangChiJiaoBanQi values, 1 through 8.
                    sheet.GetRow(i + 9).CreateCell(8).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi1);
                    sheet.GetRow(i + 9).GetCell(8).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(9).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi2);
                    sheet.GetRow(i + 9).GetCell(9).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(10).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi3);
                    sheet.GetRow(i + 9).GetCell(10).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(11).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi4);
                    sheet.GetRow(i + 9).GetCell(11).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(12).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi5);
                    sheet.GetRow(i + 9).GetCell(12).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(13).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi6);
                    sheet.GetRow(i + 9).GetCell(13).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(14).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi7);
                    sheet.GetRow(i + 9).GetCell(14).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(15).SetCellValue(lstReportData[i].yanYangChiJiaoBanQi8);
                    sheet.GetRow(i + 9).GetCell(15).CellStyle = cellStyle;
                    // Columns 16–27 take the twelve yangHuaGouZhouLiuFengJi values; value n lands
                    // in column n + 15, e.g. 12 in column 27.
                    sheet.GetRow(i + 9).CreateCell(16).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi1);
                    sheet.GetRow(i + 9).GetCell(16).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(17).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi2);
                    sheet.GetRow(i + 9).GetCell(17).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(18).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi3);
                    sheet.GetRow(i + 9).GetCell(18).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(19).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi4);
                    sheet.GetRow(i + 9).GetCell(19).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(20).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi5);
                    sheet.GetRow(i + 9).GetCell(20).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(21).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi6);
                    sheet.GetRow(i + 9).GetCell(21).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(22).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi7);
                    sheet.GetRow(i + 9).GetCell(22).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(23).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi8);
                    sheet.GetRow(i + 9).GetCell(23).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(24).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi9);
                    sheet.GetRow(i + 9).GetCell(24).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(25).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi10);
                    sheet.GetRow(i + 9).GetCell(25).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(26).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi11);
                    sheet.GetRow(i + 9).GetCell(26).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(27).SetCellValue(lstReportData[i].yangHuaGouZhouLiuFengJi12);
                    sheet.GetRow(i + 9).GetCell(27).CellStyle = cellStyle;
                    // Columns 28–30 take the three huiLiuBeng values.
                    sheet.GetRow(i + 9).CreateCell(28).SetCellValue(lstReportData[i].huiLiuBeng1);
                    sheet.GetRow(i + 9).GetCell(28).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(29).SetCellValue(lstReportData[i].huiLiuBeng2);
                    sheet.GetRow(i + 9).GetCell(29).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(30).SetCellValue(lstReportData[i].huiLiuBeng3);
                    sheet.GetRow(i + 9).GetCell(30).CellStyle = cellStyle;
                    // Columns 31–33 take the three shenYuBeng values, making column 33 (AH) the
                    // last one written.
                    sheet.GetRow(i + 9).CreateCell(31).SetCellValue(lstReportData[i].shenYuBeng1);
                    sheet.GetRow(i + 9).GetCell(31).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(32).SetCellValue(lstReportData[i].shenYuBeng2);
                    sheet.GetRow(i + 9).GetCell(32).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(33).SetCellValue(lstReportData[i].shenYuBeng3);
                    sheet.GetRow(i + 9).GetCell(33).CellStyle = cellStyle;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message is carried over, so callers receive a plain Exception without
                // the original type or stack trace.
                throw new Exception(ex.Message);
            }
            // The workbook is serialized into memory first, since headers must be set before the
            // response body is produced.
            MemoryStream ms = new MemoryStream();
            // After Write the stream position sits at the end, which is why the method returns a
            // new stream over a copy of the bytes instead of ms itself.
            wk.Write(ms);
            // The download name is title, underscore, time and ".xls", e.g. time "2021-03-05"
            // gives "…日报表-3_2021-03-05.xls". Path.GetFileName drops anything up to a slash or
            // backslash in time, so "2021/03" keeps only "03.xls". UrlEncode then percent-encodes
            // the Chinese characters as UTF-8 bytes.
            string filePath = HttpUtility.UrlEncode(Path.GetFileName(sReportTitle + "_" + time + ".xls"), Encoding.UTF8);
            // The filename*=UTF-8'' form tells browsers the name is percent-encoded UTF-8, so the
            // Chinese title survives; Current is only set inside a WCF web operation.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + filePath);
            // This media type makes the browser treat the body as an Excel file.
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

            // The copied stream starts at position 0, so the framework reads the whole workbook
            // from the start.
            return new MemoryStream(ms.ToArray());
            #endregion
        }
        /// <summary>
        /// 导出设备运行报表-4
        /// </summary>
        /// <param name="reportType">报表类型（day/month/year）</param>
        /// <param name="time">查询日期</param>
        /// <returns></returns>
        public Stream ExportEquRunReport4(string reportType, string time)
        {
            #region "数据处理"
            // Starts empty and is always replaced by the branch below, as in the report-3 export.
            List<EquRunReportData4> lstReportData = new List<EquRunReportData4>();
            string sTime = "", sReportTitle = "";
            // Same dispatch as report 3: only exact "day" or "month" match, and anything else
            // produces the year report.
            if (reportType == "day")
            {
                lstReportData = EquRunDayReport4(time);
                sTime = "查询日期：" + time;
                sReportTitle = "示范园区污水处理厂设备运行日报表-4";
            }
            else if (reportType == "month")
            {
                lstReportData = EquRunMonthReport4(time);
                sTime = "查询月份：" + time;
                sReportTitle = "示范园区污水处理厂设备运行月报表-4";
            }
            else
            {
                lstReportData = EquRunYearReport4(time);
                sTime = "查询年份：" + time;
                sReportTitle = "示范园区污水处理厂设备运行年报表-4";
            }
            #endregion
            #region "导出操作"
            string templetPath = AppHome.ConfigCenter + "\\" + AppConfigXml.SolutionName + "\\ExcelTemplet";
            HSSFWorkbook wk = null;
            // Report 4 uses its own template in the same folder; its header row must match the
            // column order written further down.
            using (FileStream templetFile = new FileStream(templetPath + "\\监管平台\\设备运行报表4.xls", FileMode.Open, FileAccess.Read))
            {
                // The workbook is fully loaded here, so closing the file afterwards does not
                // affect later edits.
                wk = new HSSFWorkbook(templetFile);
            }
            //获取报表模板的工作第一个sheet
            HSSFSheet sheet = (HSSFSheet)wk.GetSheetAt(0);
            //创建报表样式
            HSSFCellStyle cellStyle = (HSSFCellStyle)wk.CreateCellStyle();
            HSSFCellStyle headHideStyle = (HSSFCellStyle)wk.CreateCellStyle();
            // These styles and the two fonts below are added to the loaded workbook on each call,
            // with the same settings as in report 3.
            HSSFCellStyle headHideStyleCenter = (HSSFCellStyle)wk.CreateCellStyle();
            //表头无样式
            headHideStyle.BorderBottom = BorderStyle.None;
            headHideStyle.BorderTop = BorderStyle.None;
            headHideStyle.BorderLeft = BorderStyle.None;
            headHideStyle.BorderRight = BorderStyle.None;
            headHideStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;

            headHideStyleCenter.BorderBottom = BorderStyle.None;
            headHideStyleCenter.BorderTop = BorderStyle.None;
            headHideStyleCenter.BorderLeft = BorderStyle.None;
            headHideStyleCenter.BorderRight = BorderStyle.None;
            headHideStyleCenter.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            headHideStyleCenter.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
            cellStyle.BorderBottom = BorderStyle.Medium;
            cellStyle.BorderTop = BorderStyle.Medium;
            cellStyle.BorderLeft = BorderStyle.Medium;
            cellStyle.BorderRight = BorderStyle.Medium;
            cellStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.White.Index;
            // Text format again, so the written values are shown as entered.
            cellStyle.DataFormat = wk.CreateDataFormat().GetFormat("@");    //设置数据格式为string
            //设置报表字体
            NPOI.SS.UserModel.IFont headHideFont = wk.CreateFont();
            headHideFont.FontHeightInPoints = 10;
            headHideFont.Boldweight = 500;
            headHideFont.FontName = "宋体";
            NPOI.SS.UserModel.IFont titleFont = wk.CreateFont();
            titleFont.FontHeightInPoints = 18;
            titleFont.Boldweight = 500;
            titleFont.FontName = "宋体";
            cellStyle.SetFont(headHideFont);
            headHideStyle.SetFont(headHideFont);
            // Styles share the two fonts: the title takes 18 points, the query line and data cells
            // 10 points.
            headHideStyleCenter.SetFont(titleFont);
            try
            {
                #region "信息导出"
                //报表标题
                sheet.CreateRow(1).CreateCell(1).SetCellValue(sReportTitle);
                // Title at B2 in the centred borderless style, as in report 3.
                sheet.GetRow(1).GetCell(1).CellStyle = headHideStyleCenter;

                //查询条件
                sheet.CreateRow(3).CreateCell(1).SetCellValue(sTime);
                // Query text such as "查询月份：2021-03" at B4, without borders.
                sheet.GetRow(3).GetCell(1).CellStyle = headHideStyle;
                // Records again start at zero-based row 9, one per row; row i+9 holds record i.
                for (int i = 0; i < lstReportData.Count; i++)
                {
                    //查询结果
                    sheet.CreateRow(i + 9).CreateCell(1).SetCellValue(lstReportData[i].time);
                    sheet.GetRow(i + 9).GetCell(1).CellStyle = cellStyle;
                    // Column 2 holds the single jiaoBanQi value; after it come three
                    // wuNiLuoGanBeng values in columns 3–5.
                    sheet.GetRow(i + 9).CreateCell(2).SetCellValue(lstReportData[i].jiaoBanQi);
                    sheet.GetRow(i + 9).GetCell(2).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(3).SetCellValue(lstReportData[i].wuNiLuoGanBeng1);
                    sheet.GetRow(i + 9).GetCell(3).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(4).SetCellValue(lstReportData[i].wuNiLuoGanBeng2);
                    sheet.GetRow(i + 9).GetCell(4).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(5).SetCellValue(lstReportData[i].wuNiLuoGanBeng3);
                    sheet.GetRow(i + 9).GetCell(5).CellStyle = cellStyle;
                    // Columns 6–8 hold the three wuNiQieGeJi values and column 9 the single
                    // wuGuFengJi value.
                    sheet.GetRow(i + 9).CreateCell(6).SetCellValue(lstReportData[i].wuNiQieGeJi1);
                    sheet.GetRow(i + 9).GetCell(6).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(7).SetCellValue(lstReportData[i].wuNiQieGeJi2);
                    sheet.GetRow(i + 9).GetCell(7).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(8).SetCellValue(lstReportData[i].wuNiQieGeJi3);
                    sheet.GetRow(i + 9).GetCell(8).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(9).SetCellValue(lstReportData[i].wuGuFengJi);
                    sheet.GetRow(i + 9).GetCell(9).CellStyle = cellStyle;
                    // Columns 10–12 hold the three nongSuoTuoShuiJi values and column 13 the
                    // xuNingJiZhiBei value.
                    sheet.GetRow(i + 9).CreateCell(10).SetCellValue(lstReportData[i].nongSuoTuoShuiJi1);
                    sheet.GetRow(i + 9).GetCell(10).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(11).SetCellValue(lstReportData[i].nongSuoTuoShuiJi2);
                    sheet.GetRow(i + 9).GetCell(11).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(12).SetCellValue(lstReportData[i].nongSuoTuoShuiJi3);
                    sheet.GetRow(i + 9).GetCell(12).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(13).SetCellValue(lstReportData[i].xuNingJiZhiBei);
                    sheet.GetRow(i + 9).GetCell(13).CellStyle = cellStyle;
                    // Columns 14–16 hold the three yaoJiTouJiaBeng values and column 17
                    // wuShuSongJi.
                    sheet.GetRow(i + 9).CreateCell(14).SetCellValue(lstReportData[i].yaoJiTouJiaBeng1);
                    sheet.GetRow(i + 9).GetCell(14).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(15).SetCellValue(lstReportData[i].yaoJiTouJiaBeng2);
                    sheet.GetRow(i + 9).GetCell(15).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(16).SetCellValue(lstReportData[i].yaoJiTouJiaBeng3);
                    sheet.GetRow(i + 9).GetCell(16).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(17).SetCellValue(lstReportData[i].wuShuSongJi);
                    sheet.GetRow(i + 9).GetCell(17).CellStyle = cellStyle;
                    // Columns 18–19 hold the two chongXiJiaYaBeng values, followed by wuNiLiaoCang
                    // in 20 and shuSongBengDianQi in 21.
                    sheet.GetRow(i + 9).CreateCell(18).SetCellValue(lstReportData[i].chongXiJiaYaBeng1);
                    sheet.GetRow(i + 9).GetCell(18).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(19).SetCellValue(lstReportData[i].chongXiJiaYaBeng2);
                    sheet.GetRow(i + 9).GetCell(19).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(20).SetCellValue(lstReportData[i].wuNiLiaoCang);
                    sheet.GetRow(i + 9).GetCell(20).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(21).SetCellValue(lstReportData[i].shuSongBengDianQi);
                    sheet.GetRow(i + 9).GetCell(21).CellStyle = cellStyle;
                    // The four water pump values fill columns 22–25, the two shuiBengSmart ones
                    // first; column 25 (Z) is the last one written.
                    sheet.GetRow(i + 9).CreateCell(22).SetCellValue(lstReportData[i].shuiBengSmart1);
                    sheet.GetRow(i + 9).GetCell(22).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(23).SetCellValue(lstReportData[i].shuiBengSmart2);
                    sheet.GetRow(i + 9).GetCell(23).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(24).SetCellValue(lstReportData[i].shuiBengBig1);
                    sheet.GetRow(i + 9).GetCell(24).CellStyle = cellStyle;
                    sheet.GetRow(i + 9).CreateCell(25).SetCellValue(lstReportData[i].shuiBengBig2);
                    sheet.GetRow(i + 9).GetCell(25).CellStyle = cellStyle;
                }
                #endregion
            }
            catch (Exception ex)
            {
                // As in report 3, the rethrow keeps only the message text.
                throw new Exception(ex.Message);
            }
            // The workbook is serialized into memory before the headers are set.
            MemoryStream ms = new MemoryStream();
            wk.Write(ms);
            // The file name is built like report 3's, e.g. "…年报表-4_2021.xls" for a year export.
            string filePath = HttpUtility.UrlEncode(Path.GetFileName(sReportTitle + "_" + time + ".xls"), Encoding.UTF8);
            // The UTF-8 extended filename lets the Chinese title reach the browser intact; this
            // needs an active WCF web operation context.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + filePath);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";

            // A fresh stream over the copied bytes starts at position 0, unlike ms, which was left
            // at its end by Write.
            return new MemoryStream(ms.ToArray());
            #endregion
        }
    }
}
