/*
 * Builds a one-sheet .xls gas-volume summary with NPOI, saves it under a new GUID-named folder and
 * returns the path the client can download it from. ExportTotalGasVolume reads report rows from
 * GetGasVolumeReportListInfo. Rows whose Station is 合计 are company totals, and the other rows are
 * stations; each row has a PV list that is summed to give its figure for the period. Each
 * year-to-date cell adds that period sum to an accumulated value read from 站点气量累计表 through
 * DatabaseHelper.Instance.ExecuteScalar. The 永盛公司 section removes entries from the shared row list
 * before the company-total rows are written, so the order of the sections matters.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.ServiceModel.Activation;

using Peldavia.MapGISCitySvr.Lawer;
// using Peldavia.MapGISCitySvr.OtherInput; (no part declares it)
// using Peldavia.MapGISCitySvr.Plfk; (no part declares it)
// using Peldavia.MapGISCitySvr.Problem; (no part declares it)
// using Peldavia.MapGISCitySvr.Task; (no part declares it)
// using Peldavia.MapGISCitySvr.News; (no part declares it)
// using Peldavia.Geometry; (no part declares it)
using Peldavia.MapGISCitySvr;
// using Peldavia.MapGISCitySvr.Patrol; (no part declares it)
// using Peldavia.MapGISCitySvr.Complaint; (no part declares it)
using Robot;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using NPOI.HPSF;
// using Peldavia.MapGISCitySvr.Query; (no part declares it)
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Peldavia.MapGISCitySvr.NewPatrol;
using Utility;
// using Peldavia.MapGISCitySvr.QuesryStatistics; (no part declares it)
using EvleVel;
using DBTool = CityServer.Lawer.DBTool;

namespace EvleVel
{
    public partial class GasManageOper
    {
        /// <summary>
        /// Returns a list that holds one relative path when the workbook is written, and an empty
        /// list when anything inside the try throws. statusCode and errMsg end up as set by the
        /// data query, unless the catch overwrites them with 13002 and the exception message.
        /// </summary>
        public List<string> ExportTotalGasVolume(string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<string> l_fileSavePath = new List<string>();
            string strPath = "";
            // A fresh GUID folder per call keeps concurrent exports from overwriting each other,
            // since every export uses the same file name.
            string strGuid = System.Guid.NewGuid().ToString();
            string downloadPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + strGuid;
            // The absolute folder is built by applying Directory.GetParent twice to the
            // application base directory and then appending downloadPath; the folder is created if
            // it is missing.
            strPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + downloadPath;
            //判断是否存在文件夹
            if (!Directory.Exists(strPath))
            {
                Directory.CreateDirectory(strPath);
            }

            //新生成的文件路径
            string outPutPath = strPath + "\\汇总报表.xls";
            // outPutPath is where the file is physically written, while outFilePath is the
            // relative path handed back to the caller.
            string outFilePath = downloadPath + "\\汇总报表.xls";

            string strPathUp = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + "\\BufFile\\OutFiles\\UploadFiles\\";
            
            TelnoDex.EventManageOper EventManageOperModel = new TelnoDex.EventManageOper();
            // This call overwrites the statusCode and errMsg set above with whatever the data
            // query reports. Rows are expected in company order, each company's station rows
            // followed by its 合计 row, which the grouping and removal logic below relies on.
            List<GasVolumeModel> GasVolumeReportListInfo = GetGasVolumeReportListInfo(dateFrom, dateTo, depart, out statusCode, out errMsg);
            // Counts the station rows, skipping the 合计 rows. The count later sizes the merged 用气
            // label cell so that it covers the usage-total row plus one row per station.
            int station = 0;
            for (int i = 0; i < GasVolumeReportListInfo.Count; i++)
            {
                if (!GasVolumeReportListInfo[i].Station.Equals("合计"))
                {
                    station++;
                }
            }
            int total = station;//有用户数的站点个数

            // Convert.ToDateTime parses with the current culture. A malformed dateFrom or dateTo
            // throws here, outside the try, so the exception leaves the method instead of
            // producing status 13002.
            string yearFrom = Convert.ToDateTime(dateFrom).Year.ToString();
            string monthFrom = Convert.ToDateTime(dateFrom).Month.ToString();
            string dayFrom = Convert.ToDateTime(dateFrom).Day.ToString();

            // The period label runs from 8:00 on dateFrom to 8:00 on the day after dateTo, so
            // dateTo is treated as an inclusive reporting day.
            DateTime dateMind = Convert.ToDateTime(dateTo).AddDays(1);
            string yearTo = dateMind.Year.ToString();
            string monthTo = dateMind.Month.ToString();
            string dayTo = dateMind.Day.ToString();

            try
            {
                HSSFWorkbook excel = new HSSFWorkbook();
                //文件信息
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                //加载文件信息
                excel.DocumentSummaryInformation = dsi;
                excel.SummaryInformation = si;

                HSSFSheet sheet1 = excel.CreateSheet("汇总表") as HSSFSheet;

                //列宽
                for (int i = 0; i < 5; i++)
                {
                    // Widths are in 1/256ths of a character, so each of the five columns is about
                    // 20 characters wide.
                    sheet1.SetColumnWidth(i, 20 * 256);
                }
                //表1样式开始
                //文本
                HSSFCellStyle cell_Centertext_Border = excel.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font1 = excel.CreateFont() as HSSFFont;
                font1.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 14;
                cell_Centertext_Border.Alignment = HorizontalAlignment.Center;
                cell_Centertext_Border.VerticalAlignment = VerticalAlignment.Center;
                cell_Centertext_Border.WrapText = true;
                cell_Centertext_Border.SetFont(font1);
                cell_Centertext_Border.BorderLeft = cell_Centertext_Border.BorderRight = cell_Centertext_Border.BorderBottom = cell_Centertext_Border.BorderTop = BorderStyle.Thin;

                HSSFCellStyle cell_Centertext_Border2 = excel.CreateCellStyle() as HSSFCellStyle;
                cell_Centertext_Border2.CloneStyleFrom(cell_Centertext_Border);
                cell_Centertext_Border2.Alignment = HorizontalAlignment.Left;

                // Grey-filled variant of the bold style, used only for the title cell.
                HSSFCellStyle cellHeaderStyle = excel.CreateCellStyle() as HSSFCellStyle;
                cellHeaderStyle.CloneStyleFrom(cell_Centertext_Border);
                cellHeaderStyle.FillForegroundColor = HSSFColor.Grey25Percent.Index; //填充颜色
                cellHeaderStyle.FillPattern = FillPattern.LeastDots;
                cellHeaderStyle.FillBackgroundColor = HSSFColor.Grey25Percent.Index; //填充颜色

                HSSFCellStyle cell_Centertext_Border3 = excel.CreateCellStyle() as HSSFCellStyle;
                cell_Centertext_Border3.CloneStyleFrom(cellHeaderStyle);
                cell_Centertext_Border3.BorderLeft = cell_Centertext_Border3.BorderRight = cell_Centertext_Border3.BorderBottom = cell_Centertext_Border3.BorderTop = BorderStyle.None;

                // Regular 12pt bordered and centred style, used for almost every data and header
                // cell.
                HSSFCellStyle cellHeaderStyle2 = excel.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font2 = excel.CreateFont() as HSSFFont;
                font2.FontName = "宋体";
                font2.FontHeightInPoints = 12;
                cellHeaderStyle2.BorderLeft = cellHeaderStyle2.BorderRight = cellHeaderStyle2.BorderBottom = cellHeaderStyle2.BorderTop = BorderStyle.Thin;
                cellHeaderStyle2.WrapText = true;
                cellHeaderStyle2.Alignment = HorizontalAlignment.Center;
                cellHeaderStyle2.VerticalAlignment = VerticalAlignment.Center;
                cellHeaderStyle2.SetFont(font2);

                // Borderless copy of cellHeaderStyle2, used for the signature cells at the bottom
                // of the sheet.
                HSSFCellStyle cell_Centertext_Border4 = excel.CreateCellStyle() as HSSFCellStyle;
                cell_Centertext_Border4.CloneStyleFrom(cellHeaderStyle2);
                cell_Centertext_Border4.BorderLeft = cell_Centertext_Border4.BorderRight = cell_Centertext_Border4.BorderBottom = cell_Centertext_Border4.BorderTop = BorderStyle.None;

                int rowIndex = 0;

                #region ***
                //创建表头
                IRow rowHeader0 = sheet1.CreateRow(0);

                rowHeader0.CreateCell(0).CellStyle = cellHeaderStyle;

                // The title follows the whole-day span between the two dates. A span of 0 gives
                // the daily title, more than 7 gives the monthly title, and anything else,
                // including 1 to 7 or a negative span, gives the weekly title. For example, a span
                // of 6 days picks the weekly title.
                if ((Convert.ToDateTime(dateTo) - Convert.ToDateTime(dateFrom)).Days > 7)
                {
                    rowHeader0.GetCell(0).SetCellValue("一月气量情况汇总表");
                }
                else if ((Convert.ToDateTime(dateTo) - Convert.ToDateTime(dateFrom)).Days == 0)
                {
                    rowHeader0.GetCell(0).SetCellValue("一日气量情况汇总表");
                }
                else
                {
                    rowHeader0.GetCell(0).SetCellValue("一周气量情况汇总表");
                }

                // The title and the period label each take two rows merged across columns 0 to 4.
                // That is why rowIndex jumps by 2 after each of them, putting the category header
                // on row 4.
                CellRangeAddress ViewfunctionIdCeil1 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 4);
                sheet1.AddMergedRegion(ViewfunctionIdCeil1);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil1, BorderStyle.Thin, 8);

                rowIndex += 2;
                IRow rowHeader1 = sheet1.CreateRow(rowIndex);

                rowHeader1.CreateCell(0).CellStyle = cellHeaderStyle2;

                // Month and day are not zero-padded because they come from int.ToString.
                string Time = yearFrom + "年" + monthFrom + "月" + dayFrom + "日8:00-" + yearTo + "年" + monthTo + "月" + dayTo + "日8:00" + " 单位：m³";

                rowHeader1.GetCell(0).SetCellValue(Time);

                CellRangeAddress ViewfunctionIdCeil2 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 4);
                sheet1.AddMergedRegion(ViewfunctionIdCeil2);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil2, BorderStyle.Thin, 8);

                rowIndex += 2;
                IRow rowHeader2 = sheet1.CreateRow(rowIndex);

                rowHeader2.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader2.GetCell(0).SetCellValue("类别");
                CellRangeAddress ViewfunctionIdCeil3 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil3);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil3, BorderStyle.Thin, 8);
                rowHeader2.CreateCell(2).CellStyle = cellHeaderStyle2;
                // Column 2 is always labelled 一周 whatever the span, column 3 is the year-to-date
                // total and column 4 is left blank in every data row.
                rowHeader2.GetCell(2).SetCellValue("一周");
                rowHeader2.CreateCell(3).CellStyle = cellHeaderStyle2;
                rowHeader2.GetCell(3).SetCellValue(yearFrom + "年累计");
                rowHeader2.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader2.GetCell(4).SetCellValue("累计");
                rowIndex++;

                IRow rowHeader3 = sheet1.CreateRow(rowIndex);

                rowHeader3.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader3.GetCell(0).SetCellValue("进气");
                
                rowHeader3.CreateCell(1).CellStyle = cellHeaderStyle2;
                rowHeader3.GetCell(1).SetCellValue("总量");

                rowHeader3.CreateCell(2).CellStyle = cellHeaderStyle2;

                rowHeader3.GetCell(2).SetCellValue("");

                rowHeader3.CreateCell(3).CellStyle = cellHeaderStyle2;
                rowHeader3.GetCell(3).SetCellValue("");

                rowHeader3.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader3.GetCell(4).SetCellValue("");

                rowIndex++;
                IRow rowHeader4 = sheet1.CreateRow(rowIndex);

                rowHeader4.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader4.GetCell(0).SetCellValue("用气");
                // Merges column 0 from this row down total more rows. For example, with 3
                // stations, the usage row and the next 3 station rows share the 用气 label, which is
                // why the station rows below never create cell 0.
                CellRangeAddress ViewfunctionIdCeil4 = new CellRangeAddress(rowIndex, rowIndex + total, 0, 0);
                sheet1.AddMergedRegion(ViewfunctionIdCeil4);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil4, BorderStyle.Thin, 8);

                rowHeader4.CreateCell(1).CellStyle = cellHeaderStyle2;
                rowHeader4.GetCell(1).SetCellValue("总量");

                // F1 is the period total over the station rows only. The 合计 rows add a zero
                // TotalAccDayFlow, so company totals are not counted twice.
                float F1 = 0;
                for (int i = 0; i < GasVolumeReportListInfo.Count; i++)
                {
                    float TotalAccDayFlow = 0;
                    if (!GasVolumeReportListInfo[i].Station.Equals("合计"))
                    {
                        string StationName = GasVolumeReportListInfo[i].Station;

                        // The inner loop runs to the PV count of the first row, so every row must
                        // have at least that many PV values. A shorter list throws
                        // ArgumentOutOfRangeException, which the catch turns into status 13002.
                        for (int j = 0; j < GasVolumeReportListInfo[0].PV.Count; j++)
                        {
                            TotalAccDayFlow += GasVolumeReportListInfo[i].PV[j];
                        }
                    }

                    F1 += TotalAccDayFlow;
                }

                rowHeader4.CreateCell(2).CellStyle = cellHeaderStyle2;
                rowHeader4.GetCell(2).SetCellValue(F1);

                #region ***
                string sqlText = string.Format("select 累计气量 from 站点气量累计表  where 累计点名称 = '{0}'", "总量");
                // Stored accumulation under the fixed key 总量. The year-to-date cell is that stored
                // value plus this period's F1.
                float Field1 = (DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sqlText, ref errMsg))); //获取字段

                rowHeader4.CreateCell(3).CellStyle = cellHeaderStyle2;
                float F2 = Field1 + F1;
                rowHeader4.GetCell(3).SetCellValue(F2);
                #endregion

                rowHeader4.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader4.GetCell(4).SetCellValue("");

                rowIndex++;
                // Writes one row per station in list order, starting directly below the
                // usage-total row so that they fall inside the merged 用气 label.
                for (int i = 0; i < GasVolumeReportListInfo.Count; i++)
                {
                    if (!GasVolumeReportListInfo[i].Station.Equals("合计"))
                    {
                        float TotalAccDayFlow = 0;
                        float Field2 = 0;

                        string StationName = GasVolumeReportListInfo[i].Station;

                        for (int j = 0; j < GasVolumeReportListInfo[0].PV.Count; j++)
                        {
                            TotalAccDayFlow += GasVolumeReportListInfo[i].PV[j];
                        }
                        IRow rowHeader5 = sheet1.CreateRow(rowIndex);

                        rowHeader5.CreateCell(1).CellStyle = cellHeaderStyle2;
                        rowHeader5.GetCell(1).SetCellValue(StationName);

                        rowHeader5.CreateCell(2).CellStyle = cellHeaderStyle2;
                        rowHeader5.GetCell(2).SetCellValue(TotalAccDayFlow);

                        #region ***
                        // Single quotes in the station name are doubled so the name stays inside
                        // the SQL string literal, and a null name becomes an empty key.
                        string sqlText1 = string.Format("select 累计气量 from 站点气量累计表  where 累计点名称 = '{0}'", (StationName ?? "").Replace("'", "''"));
                        Field2 = (DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sqlText1, ref errMsg))); //获取字段

                        rowHeader5.CreateCell(3).CellStyle = cellHeaderStyle2;
                        float F3 = Field2 + TotalAccDayFlow;
                        rowHeader5.GetCell(3).SetCellValue(F3);
                        #endregion

                        rowHeader5.CreateCell(4).CellStyle = cellHeaderStyle2;
                        rowHeader5.GetCell(4).SetCellValue("");

                        rowIndex++;
                    }
                }

                // The 核销量 row is a labelled placeholder, with all three value cells blank.
                IRow rowHeader7 = sheet1.CreateRow(rowIndex);

                rowHeader7.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader7.GetCell(0).SetCellValue("核销量");
                CellRangeAddress ViewfunctionIdCeil7 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil7);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil7, BorderStyle.Thin, 8);

                rowHeader7.CreateCell(2).CellStyle = cellHeaderStyle2;
                rowHeader7.GetCell(2).SetCellValue("");

                rowHeader7.CreateCell(3).CellStyle = cellHeaderStyle2;
                rowHeader7.GetCell(3).SetCellValue("");

                rowHeader7.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader7.GetCell(4).SetCellValue("");

                rowIndex++;

                //永盛公司气量合计
                float TotalAccDayFlow13 = 0;
                float Field13 = 0;

                // Holds the list index of each 永盛公司 合计 row that closes a two-row group. It is
                // filled in ascending order, which the removal loop depends on.
                List<int> l_DelList13 =new List<int>();

                // Walks the list in runs of consecutive rows that share a Company. After the inner
                // while loop, i points at the last row of the run, and the for loop's own i++
                // moves on to the next run.
                for (int i = 0; i < GasVolumeReportListInfo.Count; i++)
                {
                    int count1 = 0;//判断永盛公司下个数

                    string StationName = GasVolumeReportListInfo[i].Station;
                    // count1 ends as the number of rows in the run minus one. For example, for a
                    // run of one station and its 合计 row, count1 is 1 and i advances by one.
                    while ((i + 1) < GasVolumeReportListInfo.Count && GasVolumeReportListInfo[i].Company == GasVolumeReportListInfo[i + 1].Company)
                    {//取出永盛下公司数
                        count1++;

                        if ((i + 1) < GasVolumeReportListInfo.Count)
                        {
                            i++;
                        }
                        if ((i + 1) >= GasVolumeReportListInfo.Count)
                            break;
                    }
                    // Only a 永盛公司 run of exactly two rows, one station followed by its 合计 row, is
                    // folded into the 永盛公司 line. Longer or shorter runs are left for the
                    // company-total loop below.
                    if(GasVolumeReportListInfo[i].Station.Equals("合计") && GasVolumeReportListInfo[i].Company=="永盛公司" && count1==1)
                    {//只有一个永盛公司
                        if ((i) < GasVolumeReportListInfo.Count)
                        {
                            l_DelList13.Add(i);

                            float TotalAccDayFlow1 = 0;
                            for (int j = 0; j < GasVolumeReportListInfo[0].PV.Count; j++)
                            {
                                TotalAccDayFlow1 += GasVolumeReportListInfo[i].PV[j];
                            }
                            TotalAccDayFlow13 += TotalAccDayFlow1;
                        }
                    }
                }            
                
                IRow rowHeader13 = sheet1.CreateRow(rowIndex);

                rowHeader13.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader13.GetCell(0).SetCellValue("永盛公司");
                CellRangeAddress ViewfunctionIdCeil13 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil13);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil13, BorderStyle.Thin, 8);

                rowHeader13.CreateCell(2).CellStyle = cellHeaderStyle2;
                rowHeader13.GetCell(2).SetCellValue(TotalAccDayFlow13);

                // The accumulated value for the 永盛公司 line is read under the 天投公司 key, not 永盛公司.
                string sqlText13 = string.Format("select 累计气量 from 站点气量累计表  where 累计点名称 = '{0}'", "天投公司");
                Field13 = (DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sqlText13, ref errMsg))); //获取字段

                rowHeader13.CreateCell(3).CellStyle = cellHeaderStyle2;
                float F13 = Field13 + TotalAccDayFlow13;
                rowHeader13.GetCell(3).SetCellValue(F13);

                rowHeader13.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader13.GetCell(4).SetCellValue("");

                rowIndex++;

                //去掉永盛公司站点
                for (int i = 0; i < l_DelList13.Count; i++)
                {
                    // Each earlier removal takes out two rows and shifts the later indices down by
                    // two, hence the 2 * i offset. For example, recorded indices 5 and 9 remove
                    // rows 5 and 4, and then rows 7 and 6, which were rows 9 and 8 before the
                    // shift. The 合计 row goes first so that its station at de - 1 keeps its index.
                    int de = l_DelList13[i] - 2 * i;
                    GasVolumeReportListInfo.Remove(GasVolumeReportListInfo[de]);
                    GasVolumeReportListInfo.Remove(GasVolumeReportListInfo[de - 1]);
                }

                #region ***
                // After the removal, each remaining 合计 row gets its own line with its company name
                // merged over columns 0 and 1, below the 永盛公司 line.
                for (int i = 0; i < GasVolumeReportListInfo.Count; i++)
                {
                    if (GasVolumeReportListInfo[i].Station.Equals("合计"))
                    {
                        float TotalAccDayFlow = 0;
                        string Company = GasVolumeReportListInfo[i].Company;
                        for (int j = 0; j < GasVolumeReportListInfo[0].PV.Count; j++)
                        {
                            TotalAccDayFlow += GasVolumeReportListInfo[i].PV[j];
                        }
                        IRow rowHeader6 = sheet1.CreateRow(rowIndex);

                        rowHeader6.CreateCell(0).CellStyle = cellHeaderStyle2;
                        rowHeader6.GetCell(0).SetCellValue(Company);
                        CellRangeAddress ViewfunctionIdCeil6 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                        sheet1.AddMergedRegion(ViewfunctionIdCeil6);
                        sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil6, BorderStyle.Thin, 8);

                        rowHeader6.CreateCell(2).CellStyle = cellHeaderStyle2;
                        rowHeader6.GetCell(2).SetCellValue(TotalAccDayFlow);

                        #region ***
                        float Field3 = 0;
                        // The company name is quote-escaped like the station names, and it is the
                        // key for that company's stored accumulation.
                        string sqlText2 = string.Format("select 累计气量 from 站点气量累计表  where 累计点名称 = '{0}'", (Company ?? "").Replace("'", "''"));
                        Field3 = (DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sqlText2, ref errMsg))); //获取字段

                        rowHeader6.CreateCell(3).CellStyle = cellHeaderStyle2;
                        float F3 = Field3 + TotalAccDayFlow;
                        rowHeader6.GetCell(3).SetCellValue(F3);
                        #endregion

                        rowHeader6.CreateCell(4).CellStyle = cellHeaderStyle2;
                        rowHeader6.GetCell(4).SetCellValue("");

                        rowIndex++;
                    }

                }
                #endregion

                //非工业气量
                IRow rowHeader8 = sheet1.CreateRow(rowIndex);

                // The non-industrial total, daily average and remark rows are labelled
                // placeholders with empty value cells. The remark value spans columns 2 to 4.
                rowHeader8.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader8.GetCell(0).SetCellValue("非工业用户气量合计（含三锦）");
                CellRangeAddress ViewfunctionIdCeil8 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil8);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil8, BorderStyle.Thin, 8);

                rowHeader8.CreateCell(2).CellStyle = cellHeaderStyle2;
                rowHeader8.GetCell(2).SetCellValue("");

                rowHeader8.CreateCell(3).CellStyle = cellHeaderStyle2;
                rowHeader8.GetCell(3).SetCellValue("");

                rowHeader8.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader8.GetCell(4).SetCellValue("");

                rowIndex++;
                IRow rowHeader9 = sheet1.CreateRow(rowIndex);

                rowHeader9.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader9.GetCell(0).SetCellValue("非工业用户日平均气量（含三锦）");
                CellRangeAddress ViewfunctionIdCeil9 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil9);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil9, BorderStyle.Thin, 8);

                rowHeader9.CreateCell(2).CellStyle = cellHeaderStyle2;
                rowHeader9.GetCell(2).SetCellValue("");

                rowHeader9.CreateCell(3).CellStyle = cellHeaderStyle2;
                rowHeader9.GetCell(3).SetCellValue("");

                rowHeader9.CreateCell(4).CellStyle = cellHeaderStyle2;
                rowHeader9.GetCell(4).SetCellValue("");

                rowIndex++;
                IRow rowHeader10 = sheet1.CreateRow(rowIndex);

                rowHeader10.CreateCell(0).CellStyle = cellHeaderStyle2;
                rowHeader10.GetCell(0).SetCellValue("备注");
                CellRangeAddress ViewfunctionIdCeil10 = new CellRangeAddress(rowIndex, rowIndex, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil10);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil10, BorderStyle.Thin, 8);

                rowHeader10.CreateCell(2).CellStyle = cellHeaderStyle2;
                rowHeader10.GetCell(2).SetCellValue("");

                CellRangeAddress ViewfunctionIdCeil11 = new CellRangeAddress(rowIndex, rowIndex, 2, 4);
                sheet1.AddMergedRegion(ViewfunctionIdCeil11);
                sheet1.SetEnclosedBorderOfRegion(ViewfunctionIdCeil11, BorderStyle.Thin, 8);

                rowIndex++;
                IRow rowHeader11 = sheet1.CreateRow(rowIndex);

                // The 审核 and 制表 signature blocks are borderless, and each is merged over two rows.
                rowHeader11.CreateCell(0).CellStyle = cell_Centertext_Border4;
                rowHeader11.GetCell(0).SetCellValue("审核：");
                CellRangeAddress ViewfunctionIdCeil12 = new CellRangeAddress(rowIndex, rowIndex + 1, 0, 1);
                sheet1.AddMergedRegion(ViewfunctionIdCeil12);

                rowHeader11.CreateCell(2).CellStyle = cell_Centertext_Border4;
                rowHeader11.GetCell(2).SetCellValue("制表：");
                CellRangeAddress ViewfunctionIdCeil14 = new CellRangeAddress(rowIndex, rowIndex + 1, 2, 4);
                sheet1.AddMergedRegion(ViewfunctionIdCeil14);
                #endregion

                // FileMode.Create replaces any file with the same name, and the GUID folder makes
                // such a collision unlikely.
                FileStream fileStream = new FileStream(outPutPath, FileMode.Create);
                excel.Write(fileStream);
                fileStream.Close();
                // The path is added only after the write succeeds, so any earlier exception leaves
                // the returned list empty.
                l_fileSavePath.Add(outFilePath);
            }
            catch (Exception ex)
            {
                // 13002 marks a failure while building or writing the workbook. Exceptions raised
                // before the try, such as date parsing, are not caught here.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return l_fileSavePath;
        }
    }
}
