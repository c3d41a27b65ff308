/*
 * Builds legacy Excel (.xls) report files with NPOI from statistics returned by other MyPlan query
 * methods, and returns where each file can be downloaded. ExportTaskConditionReport and
 * ExportGPSReport follow the same path: query the data, stop early with an empty list when nothing
 * comes back, create a fresh GUID-named folder, lay out a title, header, detail rows (and, for the
 * task report, a totals row), then write the file. Each returns a list holding at most one
 * relative download path, and reports its outcome through statusCode "0000", or "13002" with the
 * exception message. The V1 methods wrap an export's path list and status into a ResultsEx for
 * callers that expect that shape.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.Serialization.Json;
using System.IO;
using Peldavia.MapGISK9.GisSever.Client;
using Robot;
using Robot.RobotCali;
using CityServer.DataTypes;

using CityServer.LogManager;
using MapGISCitySvr_Patrol_Standard.Entity.Event;
using MapGISCitySvr_Patrol_Standard.Handler.Event;
using MapGISCitySvr_Patrol_Standard.Entity;
using IMobileMapGISCityServer;
using MapGISCitySvr_Patrol_Standard;
using Peldavia.PipelineData;

using MapGISCitySvr_Patrol_Standard.Handler;
using Peldavia_MapGISCitySvr_NewPatrol;
using CityServer.FileDownload.CityService;
using MapGISCitySvr_Patrol_Standard.Entity.DBEntity;

using System.Reflection;
using Newtonsoft.Json;
using MongoDB.Driver;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using Peldavia.MapGISCitySvr.Lawer;
using SyraTix.EventRelease.EventRegist.InterfaceEx;
using Peldavia_MapGISCitySvr_Edit.Entity;
using Peldavia_MapGISCitySvr_Media.Handler;
using Peldavia_MapGISCitySvr_Edit;
using Peldavia_MapGISCitySvr_Edit.Handler;
using Peldavia_MapGISCitySvr_Map;
using Peldavia_MapGISCitySvr_Map.Interface;
using Peldavia_MapGISCitySvr_NewPatrol.Interface;
using MapGISCitySvr_Patrol_Standard.TraceMaintainStation.Overly;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        #region 任务统计报表

        //导出任务统计报表
        public static List<string> ExportTaskConditionReport(string station, string type, string dateFrom, string dateTo, string UserID, out string statusCode, out string errMsg)
        {
            // statusCode stays "0000" unless the try block below throws, which sets it to "13002";
            // errMsg then carries the exception message.
            statusCode = "0000";
            errMsg = "";
            // The returned list is either empty (no data, or the build or write failed) or holds
            // one relative path to the written file.
            List<string> resultPaths = new List<string>();
            // The export reuses the TaskConditionReport query with the same filters, so the sheet
            // shows exactly what that query returns.
            ResultsEx<TaskConditionReport> ret = TaskConditionReport(station, type, dateFrom, dateTo, UserID);
            // An empty result returns at once with status "0000" and an empty list, before any
            // folder is created on disk.
            if (ret.getMe.Count == 0 || errMsg != "")
            {
                return resultPaths;
            }
            // Only the first result is exported: its TaskCondition list becomes the detail rows
            // and its *Total* fields fill the totals row.
            TaskConditionReport taskConditionReport = ret.getMe[0];

            string exportFilePath = "";
            //二级目录
            string directoryName = Guid.NewGuid().ToString();
            // The same relative string is appended to the physical root and returned as the
            // download path, so the saved file and the returned path always match.
            string RelativeUrl = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + directoryName;
            // BaseDirectory normally ends with a backslash, and GetParent on such a path only
            // trims it, so the pair of calls climbs one real level: a base of D:\Site\Svr\ gives
            // D:\Site, and files go under D:\Site\BufFile\OutFiles\... .
            exportFilePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + RelativeUrl;  //包装路径级别到前端要求的下载文件夹
            // CreateDirectory also creates any missing intermediate folders; these file-system
            // calls sit outside the try, so an exception here propagates to the caller instead of
            // becoming status "13002".
            if (!Directory.Exists(exportFilePath))
            {
                Directory.CreateDirectory(exportFilePath);
            }

            // savePath is the physical file written below; downPath is the same file name under
            // RelativeUrl, handed back to the caller.
            string savePath = "";
            string downPath = "";

            //新增任务统计报表
            if (!string.IsNullOrWhiteSpace(type) && type == "阀门")
            {
                savePath = exportFilePath + "\\设备巡检任务完成情况统计报表.xls";
                downPath = RelativeUrl + "\\设备巡检任务完成情况统计报表.xls";
            }
            else
            {
                savePath = exportFilePath + "\\庭院巡查任务完成情况统计报表.xls";
                downPath = RelativeUrl + "\\庭院巡查任务完成情况统计报表.xls";
            }
            // The try covers building the workbook and writing the file; any exception leaves
            // resultPaths empty and reports "13002".
            try
            {
                // HSSFWorkbook writes the binary Excel 97-2003 format, matching the .xls extension
                // of savePath.
                HSSFWorkbook xssfworkbook = new HSSFWorkbook();
                // These summary properties (company, author, last author, creation time set to
                // now) are stored in the file's document-properties streams, not in any cell.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                xssfworkbook.DocumentSummaryInformation = dsi;
                xssfworkbook.SummaryInformation = si;
                HSSFSheet xssfsheet = xssfworkbook.CreateSheet("Sheet1") as HSSFSheet;


                // cellStyle is the bold 12-point, centred, wrapping, borderless style used for the
                // title, the column headers and the totals label.
                HSSFCellStyle cellStyle = xssfworkbook.CreateCellStyle() as HSSFCellStyle;

                HSSFFont headerFont = xssfworkbook.CreateFont() as HSSFFont;
                headerFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);   //字体加粗
                headerFont.FontName = "宋体";//字体 
                headerFont.FontHeightInPoints = 12;
                cellStyle.Alignment = HorizontalAlignment.Center;  //水平居中，要引入命名空间using NPOI.SS.UserModel;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.WrapText = true;  //自动换行
                cellStyle.SetFont(headerFont);
                cellStyle.BorderTop = cellStyle.BorderRight =  cellStyle.BorderBottom = cellStyle.BorderLeft = BorderStyle.None;


                // style is the plain 10-point centred style used for data cells and total values;
                // both fonts are registered in the workbook, which keeps its own font table.
                HSSFCellStyle style = xssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont headerFontSS = xssfworkbook.CreateFont() as HSSFFont;
                headerFontSS.FontName = "宋体";//字体 
                headerFontSS.FontHeightInPoints = 10;
                style.BorderTop = style.BorderRight = style.BorderBottom = style.BorderLeft = BorderStyle.None;
                style.WrapText = true;
                style.Alignment = HorizontalAlignment.Center;  //水平居中，要引入命名空间using NPOI.SS.UserModel;
                style.VerticalAlignment = VerticalAlignment.Center; //垂直居中
                style.SetFont(headerFontSS);


                // rowIndex is the next free row: the title takes row 0, headers row 1, details
                // from row 2, so with N details the totals row is row 2 + N.
                int rowIndex = 0;



                //创建表头


                xssfsheet.CreateRow(0).CreateCell(0).CellStyle = cellStyle;
                //设置第一行标题

                //新增任务统计报表
                if (!string.IsNullOrWhiteSpace(type) && type == "阀门")
                {
                    // The title sits in cell (0,0) and is merged over columns 0–8 so it spans all
                    // nine columns of this layout.
                    xssfsheet.GetRow(0).GetCell(0).SetCellValue("设备巡检任务完成情况统计报表");
                    xssfsheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 8));
                    rowIndex++;

                    // Each row must be created with CreateRow before GetRow can return it; each
                    // cell is likewise created and styled first, then filled through
                    // GetRow/GetCell on the same objects.
                    xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue("序号");
                    xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue("巡线员");
                    xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue("阀门数");
                    xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue("到位数");
                    xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue("到位率");
                    xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue("反馈数");
                    xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue("反馈率");
                    xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue("反馈异常数");
                    // Column width is in 1/256ths of a character, so 15 * 256 is about 15
                    // characters, enough for the longer header text.
                    xssfsheet.SetColumnWidth(7, 15 * 256);
                    xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue("事件处理完成数");
                    xssfsheet.SetColumnWidth(8, 20 * 256);
                    rowIndex++;



                    // One row per TaskCondition, numbered from 1: three items fill rows 2–4 with
                    // "1" to "3", and the totals go in row 5.
                    for (int i = 0; i < taskConditionReport.TaskCondition.Count; i++)
                    {
                        // The sequence number is written as a string, so Excel stores it as text
                        // rather than a number.
                        string index = (i + 1).ToString();
                        TaskCondition taskCondition = taskConditionReport.TaskCondition[i];
                        xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue(index);
                        xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue(taskCondition.userName);
                        xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = style;
                        // Each SetCellValue overload is picked by the field's own type, so the
                        // cell type follows how the report entity stores the value.
                        xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue(taskCondition.filterNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue(taskCondition.arriveNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue(taskCondition.arriveRate);
                        xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue(taskCondition.feedbackNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue(taskCondition.feedbackRate);
                        xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue(taskCondition.feedbackErrorNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue(taskCondition.eventFinishNum);


                        rowIndex++;
                    }


                    //最后一行hz
                    xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = style;
                    // Totals row: column 0 stays blank and the bold label goes under the user-name
                    // column.
                    xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue("");
                    xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle;
                    xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue("汇总");
                    // Column 1 is widened to about 12 characters for the label and the user names
                    // above it.
                    xssfsheet.SetColumnWidth(1, 12 * 256);
                    xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = style;
                    // Totals come straight from the report object; nothing here sums the detail
                    // rows, so the two agree only as far as the query computed them.
                    xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue(taskConditionReport.filterTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue(taskConditionReport.arriveTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue(taskConditionReport.arriveTotalRate);
                    xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue(taskConditionReport.feedbackTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue(taskConditionReport.feedbackTotalRate);
                    xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue(taskConditionReport.feedbackErrorTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue(taskConditionReport.eventFinishTotalNum);


                }
                else {

                    // The courtyard layout has ten columns, so its title is merged over columns
                    // 0–9.
                    xssfsheet.GetRow(0).GetCell(0).SetCellValue("庭院巡查任务完成情况统计报表");
                    xssfsheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 9));
                    rowIndex++;

                    xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue("序号");
                    xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle;

                    // The extra company column shifts every following column one place right
                    // compared with the equipment layout.
                    xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue("公司");
                    xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue("巡线员");
                    xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue("庭院个数");
                    xssfsheet.SetColumnWidth(3, 15 * 256);
                    xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue("到位数");
                    xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue("到位率");
                    xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue("反馈数");
                    xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue("反馈率");
                    xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle;
                    // Setting the width before the cell value has the same effect; width belongs
                    // to the column, not the cell.
                    xssfsheet.SetColumnWidth(8, 15 * 256);
                    xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue("反馈异常数");
                    xssfsheet.GetRow(rowIndex).CreateCell(9).CellStyle = cellStyle;

                    xssfsheet.GetRow(rowIndex).GetCell(9).SetCellValue("事件处理完成数");
                    xssfsheet.SetColumnWidth(9, 20 * 256);
                    rowIndex++;



                    // Same numbering as the other layout, with the same row arithmetic: N details
                    // fill rows 2 to N + 1.
                    for (int i = 0; i < taskConditionReport.TaskCondition.Count; i++)
                    {
                        string index = (i + 1).ToString();
                        TaskCondition taskCondition = taskConditionReport.TaskCondition[i];
                        xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue(index);
                        xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = style;
                        // Company name is the one field exported only in this layout.
                        xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue(taskCondition.companyName);
                        xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue(taskCondition.userName);
                        xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue(taskCondition.filterNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue(taskCondition.arriveNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue(taskCondition.arriveRate);
                        xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue(taskCondition.feedbackNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue(taskCondition.feedbackRate);
                        xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue(taskCondition.feedbackErrorNum);
                        xssfsheet.GetRow(rowIndex).CreateCell(9).CellStyle = style;
                        xssfsheet.GetRow(rowIndex).GetCell(9).SetCellValue(taskCondition.eventFinishNum);



                        rowIndex++;
                    }


                    //最后一行hz
                    xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = style;
                    // Here columns 0 and 1 stay blank and the label moves to column 2, again under
                    // the user-name column.
                    xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue("");
                    xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue("");

                    xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle;
                    xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue("合计汇总");

                    // Widening column 2 here also widens the user-name cells above it, since width
                    // is per column.
                    xssfsheet.SetColumnWidth(2, 12 * 256);

                    xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = style;

                    // Totals are again copied from the report object, one column right of their
                    // place in the equipment layout.
                    xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue(taskConditionReport.filterTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue(taskConditionReport.arriveTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue(taskConditionReport.arriveTotalRate);
                    xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue(taskConditionReport.feedbackTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue(taskConditionReport.feedbackTotalRate);
                    xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue(taskConditionReport.feedbackErrorTotalNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(9).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(9).SetCellValue(taskConditionReport.eventFinishTotalNum);

                }
               

                // FileMode.Create overwrites any existing file; because the folder is new per
                // call, normally nothing is there yet.
                FileStream saveXssFile = new FileStream(savePath, FileMode.Create);
                xssfworkbook.Write(saveXssFile);
                // Close flushes the written bytes to disk, so the file is complete before its path
                // is handed back.
                saveXssFile.Close();

                // The path is added only after a successful write, so a non-empty list means the
                // file exists.
                resultPaths.Add(downPath);
            }
            catch (Exception e)
            {

                // Every failure inside the try maps to this single code; the specific cause
                // survives only in errMsg.
                statusCode = "13002";
                errMsg = e.Message;
            }
            // Callers read statusCode and errMsg to tell an empty export caused by no data
            // ("0000") from one caused by an error ("13002").
            return resultPaths;
        }
        #endregion

        #region GPS日报表

        //GPS日报表--New
        public static ResultsEx<string> ExportGPSReportV1(string department, string dateFrom, string UserID = "", string patroler = "")
        {
            // Wraps ExportGPSReport for callers that want one ResultsEx instead of out parameters;
            // UserID and patroler default to empty strings.
            ResultsEx<string> ret = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";

            // getMe receives the list of at most one download path; the status and message are
            // copied into ret.say unchanged.
            ret.getMe = ExportGPSReport(department, dateFrom, UserID, patroler, out statusCode, out errMsg);
            ret.say.statusCode = statusCode;
            ret.say.errMsg = errMsg;

            return ret;
        }

        //导出GPS日报表
        public static List<string> ExportGPSReport(string department, string dateFrom, string UserID, string patroler, out string statusCode, out string errMsg)
        {
            // Same status convention as the task report: "0000" unless the build or write throws.
            statusCode = "0000";
            errMsg = "";
            List<string> resultPaths = new List<string>();
            // The GPS data is fetched by GetGPSReportInfos with the same four filters; only its
            // first result is exported.
            ResultsEx<GPSReport> ret = GetGPSReportInfos(department, dateFrom, UserID, patroler);
            // No data returns an empty list with status "0000" and creates no folder.
            if (ret.getMe.Count == 0 || errMsg != "")
            {
                return resultPaths;
            }
            // gPSReport supplies both the summary figures for row 1 and the detailInfos list for
            // the detail rows.
            GPSReport gPSReport = ret.getMe[0];

            string exportFilePath = "";
            //二级目录
            string directoryName = Guid.NewGuid().ToString();
            // Same GUID subfolder scheme as the task report, so concurrent GPS exports never share
            // a folder.
            string RelativeUrl = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + directoryName;
            // As above, this resolves to the parent of the application base directory when
            // BaseDirectory ends with a backslash.
            exportFilePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + RelativeUrl;  //包装路径级别到前端要求的下载文件夹
            if (!Directory.Exists(exportFilePath))
            {
                Directory.CreateDirectory(exportFilePath);
            }
            // The file name is fixed; only the GUID folder distinguishes one export from another.
            string savePath = exportFilePath + "\\巡线GPS日报表.xls";
            string downPath = RelativeUrl + "\\巡线GPS日报表.xls";
            try
            {
                // The workbook, properties and two styles are set up exactly as in the task
                // report.
                HSSFWorkbook xssfworkbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                xssfworkbook.DocumentSummaryInformation = dsi;
                xssfworkbook.SummaryInformation = si;
                HSSFSheet xssfsheet = xssfworkbook.CreateSheet("Sheet1") as HSSFSheet;


                // Bold 12-point style for the title, the summary line and the headers.
                HSSFCellStyle cellStyle = xssfworkbook.CreateCellStyle() as HSSFCellStyle;

                HSSFFont headerFont = xssfworkbook.CreateFont() as HSSFFont;
                headerFont.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);   //字体加粗
                headerFont.FontName = "宋体";//字体 
                headerFont.FontHeightInPoints = 12;
                cellStyle.Alignment = HorizontalAlignment.Center;  //水平居中，要引入命名空间using NPOI.SS.UserModel;
                cellStyle.VerticalAlignment = VerticalAlignment.Center;
                cellStyle.WrapText = true;  //自动换行
                cellStyle.SetFont(headerFont);
                cellStyle.BorderTop = cellStyle.BorderRight = cellStyle.BorderBottom = cellStyle.BorderLeft = BorderStyle.None;


                // Plain 10-point style for the detail cells.
                HSSFCellStyle style = xssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont headerFontSS = xssfworkbook.CreateFont() as HSSFFont;
                headerFontSS.FontName = "宋体";//字体 
                headerFontSS.FontHeightInPoints = 10;
                style.BorderTop = style.BorderRight = style.BorderBottom = style.BorderLeft = BorderStyle.None;
                style.WrapText = true;
                style.Alignment = HorizontalAlignment.Center;  //水平居中，要引入命名空间using NPOI.SS.UserModel;
                style.VerticalAlignment = VerticalAlignment.Center; //垂直居中
                style.SetFont(headerFontSS);


                // Rows: 0 is the title, 1 the summary line, 2 the headers, details from 3; this
                // report has no totals row at the bottom.
                int rowIndex = 0;



                //创建表头

                xssfsheet.CreateRow(0).CreateCell(0).CellStyle = cellStyle;
                // The title is merged over columns 0–8, the nine columns of this sheet.
                xssfsheet.GetRow(0).GetCell(0).SetCellValue("巡线GPS日报表");
                xssfsheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 8));
                rowIndex++;
                // The summary sits at the top instead of the bottom: online rate, average online
                // time and average mileage joined into one text cell, e.g. "上线率：80%      平均在线时长：…"
                // when onlineRate is "80%".
                xssfsheet.CreateRow(1).CreateCell(0).CellStyle = cellStyle;
                xssfsheet.GetRow(1).GetCell(0).SetCellValue("上线率：" + gPSReport.onlineRate + "      平均在线时长：" + gPSReport.averageOnlineTime + "      平均在线里程：" + gPSReport.averageOnlineMileage);
                // Row 1 is merged across the same nine columns, so the long summary text wraps
                // within the full sheet width.
                xssfsheet.AddMergedRegion(new CellRangeAddress(1, 1, 0, 8));
                rowIndex++;


                // Header row is row 2 because the title and summary take rows 0 and 1.
                xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue("序号");
                xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue("巡线员");
                // Each header column gets an explicit width; 22 * 256 for the duration and mileage
                // columns fits their longer labels with units.
                xssfsheet.SetColumnWidth(1, 16 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue("上报事件数");
                xssfsheet.SetColumnWidth(2, 16 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue("上线时间");
                xssfsheet.SetColumnWidth(3, 15 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue("下线时间");
                xssfsheet.SetColumnWidth(4, 15 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue("在线时长（小时）");
                xssfsheet.SetColumnWidth(5, 22 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue("在线里程（公里）");
                xssfsheet.SetColumnWidth(6, 22 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue("日期");
                xssfsheet.SetColumnWidth(7, 15 * 256);
                xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle;

                xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue("是否上线");
                xssfsheet.SetColumnWidth(8, 15 * 256);
                rowIndex++;

                // One row per DetailInfo, numbered from 1: four items fill rows 3–6.
                for (int i = 0; i < gPSReport.detailInfos.Count; i++)
                {
                    string index = (i + 1).ToString();
                    DetailInfo detailInfo = gPSReport.detailInfos[i];
                    xssfsheet.CreateRow(rowIndex).CreateCell(0).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(0).SetCellValue(index);
                    xssfsheet.GetRow(rowIndex).CreateCell(1).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(1).SetCellValue(detailInfo.userName);
                    xssfsheet.GetRow(rowIndex).CreateCell(2).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(2).SetCellValue(detailInfo.eventReportNum);
                    xssfsheet.GetRow(rowIndex).CreateCell(3).CellStyle = style;
                    // Online and offline times are written as the entity holds them, so their
                    // display format is whatever the query produced.
                    xssfsheet.GetRow(rowIndex).GetCell(3).SetCellValue(detailInfo.onlineTime);
                    xssfsheet.GetRow(rowIndex).CreateCell(4).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(4).SetCellValue(detailInfo.offlineTime);
                    xssfsheet.GetRow(rowIndex).CreateCell(5).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(5).SetCellValue(detailInfo.onlineDuration);
                    xssfsheet.GetRow(rowIndex).CreateCell(6).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(6).SetCellValue(detailInfo.onlineMileage);
                    xssfsheet.GetRow(rowIndex).CreateCell(7).CellStyle = style;
                    xssfsheet.GetRow(rowIndex).GetCell(7).SetCellValue(detailInfo.date);
                    xssfsheet.GetRow(rowIndex).CreateCell(8).CellStyle = style;
                    // ifOnline is written as given; no mapping to a yes/no text happens here.
                    xssfsheet.GetRow(rowIndex).GetCell(8).SetCellValue(detailInfo.ifOnline);
                    rowIndex++;
                }
                // As in the task report, the file is overwritten if present and closed before its
                // path is returned.
                FileStream saveXssFile = new FileStream(savePath, FileMode.Create);
                xssfworkbook.Write(saveXssFile);
                saveXssFile.Close();

                // Reaching this line means the file was written; the list then holds exactly this
                // one path.
                resultPaths.Add(downPath);
            }
            catch (Exception e)
            {

                // Any exception while building or writing maps to "13002" with the exception text
                // in errMsg.
                statusCode = "13002";
                errMsg = e.Message;
            }
            return resultPaths;
        }
        #endregion

        #region 第三方施工监管统计表

        //第三方施工监管统计表 new
        public static ResultsEx<string> ExportCSThirdPartyReportV1(string reportDepartment, string status, string constructType, string constructStatus, string whetherReal, string whetherVerifyPipeline, string whetherAlert, string whetherMakeProtectPlan, string constructProgress)
        {
            // Wraps ExportCSThirdPartyReport for ResultsEx callers; the nine filter strings are
            // passed through in the same order without checks.
            ResultsEx<string> ret = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";

            // The path list goes to getMe, and the status and error message from the export are
            // copied into ret.say.
            ret.getMe = ExportCSThirdPartyReport(reportDepartment, status, constructType, constructStatus, whetherReal, whetherVerifyPipeline, whetherAlert, whetherMakeProtectPlan, constructProgress, out statusCode, out errMsg);
            ret.say.statusCode = statusCode;
            ret.say.errMsg = errMsg;

            return ret;
        }
        #endregion

    }
}
