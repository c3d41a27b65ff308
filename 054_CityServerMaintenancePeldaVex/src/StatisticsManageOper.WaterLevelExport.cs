/*
 * Exports the sewer-pipe periodic water-level report as an .xls workbook and provides the shared
 * SQL filter builder. ExportPipelineWaterLevelInfoUrl uses NPOI to build three sheets. The cover
 * shows the requested date range, the narrative sheet takes its figures from GetSMstatisticsInfo
 * and GetSMstatisticsInfo1 for the current and previous calendar months, and the detail sheet is
 * filled from GetPipelineWaterLevelList. The workbook is saved in a new GUID folder and its
 * relative path is returned, with failures reported through statusCode and errMsg. GetConditionSql
 * turns optional filters into an AND-clause fragment meant to follow WHERE 1=1; the
 * inverted-siphon statistics query uses it as well.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
//using Peldavia.AOStruct;
using CityServer.DataTypes;
//using Utility;
//using MapGISModelMapping;
//using PatrolObject = CityServer.Maintenance.PeldaVex.PatrolObject;
using System.IO.Compression;
//using CityServer.Maintenance.WorkFlow;
//using LogHelper = CityServer.LogManager.LogHelper;
using CityServer.OMS;
//using Peldavia.MapGISUSERSSVR;
using Peldavia.MapGISCitySvr.Common;
//using Peldavia.MapGISCitySvr.Patrol.SuperMap;
using TelnoDex;
using System.Web.Script.Serialization;
using NPOI.SS.Util;
using Newtonsoft.Json;
using System.Web;
using CityServer.Lawer;
using System.Data.SqlClient;
using Peldavia.MapGISCitySvr;
//using static Peldavia.MapGISCitySvr.Patrol.SuperMap.MapGISCitySvr_Patrol_Standard;


namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {

        /// <summary>
        /// 导出污水管道定期水位调查信息
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportPipelineWaterLevelInfoUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, out string statusCode, out string errMsg)
        {
            // Both out values start as success; the data calls below replace them through their
            // out parameters, and an exception sets 13002.
            statusCode = "0000";
            errMsg = "";
            List<string> urlList = new List<string>();
            string path = "";
            string InputUrl = "";
            // A new GUID folder for every export prevents collisions, because the workbook name
            // inside it is fixed.
            string guid = System.Guid.NewGuid().ToString();
            InputUrl = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;
            // The absolute folder is resolved from the application base directory through two
            // Directory.GetParent calls. InputUrl is the same folder relative to that root and
            // becomes the returned download path.
            path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + InputUrl;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            string fileName = path + @"\污水管道定期水位检查记录表.xls";
            string downloadFileName = InputUrl + @"\污水管道定期水位检查记录表.xls";
            try
            {
                #region 创建工作表
                HSSFWorkbook workbook = new HSSFWorkbook();
                // Company, author and creation time are written into the workbook's property sets.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = System.DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                #endregion

                #region 创建样式
                // tCellStyle is the bold 12-point, centred, wrapped, thin-bordered base. cellStyle
                // and headCellStyle are independent clones of it, so later changes to them do not
                // leak back.
                HSSFCellStyle tCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont tFont = workbook.CreateFont() as HSSFFont;
                tFont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                tFont.FontName = "宋体";
                tFont.FontHeightInPoints = (short)12;
                tCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                tCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                tCellStyle.WrapText = true;
                tCellStyle.SetFont(tFont);
                tCellStyle.BorderTop = tCellStyle.BorderRight = tCellStyle.BorderBottom = tCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;

                HSSFCellStyle cellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                cellStyle.CloneStyleFrom(tCellStyle);
                // This left-aligned bordered clone is used for the fill-in and signature rows of
                // the detail sheet.
                cellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                HSSFCellStyle headCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                headCellStyle.CloneStyleFrom(tCellStyle);
                headCellStyle.FillForegroundColor = 22;
                headCellStyle.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                headCellStyle.FillBackgroundColor = 22;

                HSSFCellStyle textLeftCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;
                textLeftCellStyle.CloneStyleFrom(headCellStyle);
                // textLeftContentCellStyle is the same object as textLeftCellStyle, so removing
                // borders here changes that clone only, not headCellStyle.
                HSSFCellStyle textLeftContentCellStyle = textLeftCellStyle;
                textLeftContentCellStyle.BorderTop = textLeftContentCellStyle.BorderRight = textLeftContentCellStyle.BorderBottom = textLeftContentCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                HSSFCellStyle textlCellStyle = workbook.CreateCellStyle() as HSSFCellStyle;

                HSSFFont textlFont = workbook.CreateFont() as HSSFFont;
                textlFont.FontName = "仿宋";
                textlFont.FontHeightInPoints = ((short)10);

                // textlCellStyle is built directly rather than cloned: thin borders, centred,
                // wrapped and in the 10-point font. Every header and data cell of the detail sheet
                // uses it.
                textlCellStyle.BorderTop = textlCellStyle.BorderRight = textlCellStyle.BorderBottom = textlCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                textlCellStyle.WrapText = true;
                textlCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                textlCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                textlCellStyle.SetFont(textlFont);
                HSSFCellStyle textLeftCellStyleContent = workbook.CreateCellStyle() as HSSFCellStyle;
                textLeftCellStyleContent.CloneStyleFrom(textlCellStyle);
                // textLeftContentStyle2 aliases textLeftCellStyleContent, so only that clone loses
                // its borders and textlCellStyle keeps them.
                HSSFCellStyle textLeftContentStyle2 = textLeftCellStyleContent;
                textLeftContentStyle2.BorderTop = textLeftContentStyle2.BorderRight = textLeftContentStyle2.BorderBottom = textLeftContentStyle2.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;

                HSSFCellStyle cellStyleTitle = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontTitle = workbook.CreateFont() as HSSFFont;
                fontTitle.FontName = "黑体";
                fontTitle.FontHeightInPoints = (short)24;
                // The cover title style is borderless, centred, wrapped and 24-point.
                cellStyleTitle.BorderTop = cellStyleTitle.BorderRight = cellStyleTitle.BorderBottom = cellStyleTitle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                cellStyleTitle.WrapText = true;
                cellStyleTitle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                cellStyleTitle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                cellStyleTitle.SetFont(fontTitle);
                #endregion

                #region 封面
                HSSFSheet sheetCoverPage = workbook.CreateSheet("封面") as HSSFSheet;
                int excelRowIdx = 0;
                // Both bounds are parsed with Convert.ToDateTime only to print year, month and day
                // on the cover. A blank or unparsable date throws here, and the outer catch
                // reports it as 13002 before any file is written.
                string dF_Year = Convert.ToDateTime(dateFrom).Year.ToString();
                string dF_Month = Convert.ToDateTime(dateFrom).Month.ToString();
                string dF_Day = Convert.ToDateTime(dateFrom).Day.ToString();
                string dT_Year = Convert.ToDateTime(dateTo).Year.ToString();
                string dT_Month = Convert.ToDateTime(dateTo).Month.ToString();
                string dT_Day = Convert.ToDateTime(dateTo).Day.ToString();
                // Today's date supplies the compilation date printed at the bottom of the cover.
                string now_year = Convert.ToDateTime(System.DateTime.Now).Year.ToString();
                string now_month = Convert.ToDateTime(System.DateTime.Now).Month.ToString();
                string now_day = Convert.ToDateTime(System.DateTime.Now).Day.ToString();
                sheetCoverPage.CreateRow(excelRowIdx).CreateCell(0).CellStyle = cellStyleTitle;
                string str_title = "某某排水运营单位\n\n\n";
                str_title += "污 水 管 道 定 期 水 位 调 查 报 表\n\n\n";
                // Year, month and day are integer ToString values, so single-digit months and days
                // appear without a leading zero.
                str_title += dF_Year + "年" + dF_Month + "月" + dF_Day + "日-" + dT_Year + "年" + dT_Month + "月" + dT_Day + "日\n\n\n";
                str_title += "编制人：              审核人：\n\n\n";
                str_title += "编制日期：" + now_year + "年" + now_month + "月" + now_day + "日";

                sheetCoverPage.GetRow(excelRowIdx).GetCell(0).SetCellValue(str_title);
                // The whole cover text sits in one cell merged over rows 0–34 and columns 0–13,
                // and the blank lines in str_title spread it down that area.
                NPOI.SS.Util.CellRangeAddress cra_title = new NPOI.SS.Util.CellRangeAddress(excelRowIdx, excelRowIdx + 34, 0, 13);
                sheetCoverPage.AddMergedRegion(cra_title);
                sheetCoverPage.SetEnclosedBorderOfRegion(cra_title, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                #endregion

                #region 说明
                // The 说明 sheet uses three styles: a 20-point centred title style, also reused for
                // the detail-sheet title, a 14-point left/top heading style and a 14-point
                // left/top body style.
                HSSFCellStyle tCellStyle2 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont tFont2 = workbook.CreateFont() as HSSFFont;
                tFont2.FontName = "黑体";
                tFont2.FontHeightInPoints = (short)20;
                tCellStyle2.BorderTop = tCellStyle2.BorderRight = tCellStyle2.BorderBottom = tCellStyle2.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                tCellStyle2.WrapText = true;
                tCellStyle2.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                tCellStyle2.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                tCellStyle2.SetFont(tFont2);

                HSSFCellStyle tCellStyleTitle21 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont tFont21 = workbook.CreateFont() as HSSFFont;
                tFont21.FontName = "黑体";
                tFont21.FontHeightInPoints = (short)14;
                tCellStyleTitle21.BorderTop = tCellStyleTitle21.BorderRight = tCellStyleTitle21.BorderBottom = tCellStyleTitle21.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                tCellStyleTitle21.WrapText = true;
                tCellStyleTitle21.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                tCellStyleTitle21.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Top;
                tCellStyleTitle21.SetFont(tFont21);

                HSSFCellStyle tCellStyle22 = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont tFont22 = workbook.CreateFont() as HSSFFont;
                tFont22.FontName = "宋体";
                tFont22.FontHeightInPoints = (short)14;
                tCellStyle22.BorderTop = tCellStyle22.BorderRight = tCellStyle22.BorderBottom = tCellStyle22.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                tCellStyle22.WrapText = true;
                tCellStyle22.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                tCellStyle22.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Top;
                tCellStyle22.SetFont(tFont22);
                int sheetContentRowIdx = 0;
                HSSFSheet sheetContent = workbook.CreateSheet("说明") as HSSFSheet;
                sheetContent.CreateRow(sheetContentRowIdx).CreateCell(0).CellStyle = tCellStyle2;
                sheetContent.GetRow(sheetContentRowIdx).GetCell(0).SetCellValue("污水管道定期水位调查报表");
                // The title is merged over rows 0–5, so the next block starts at row 6.
                NPOI.SS.Util.CellRangeAddress cra_titleContent = new NPOI.SS.Util.CellRangeAddress(sheetContentRowIdx, sheetContentRowIdx + 5, 0, 13);
                sheetContent.AddMergedRegion(cra_titleContent);
                sheetContent.SetEnclosedBorderOfRegion(cra_titleContent, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheetContentRowIdx += 6;

                //编制日期
                DateTime now = DateTime.Now;
                // These statistics cover the calendar month of the current date, not
                // dateFrom/dateTo. startDate is day 01 of the current month, endDate day 01 of the
                // next month and beforeDate day 01 of the previous one. AddMonths rolls the year,
                // so in December endDate falls in the following January.
                string startDate = now.ToString("yyyy-MM-01");
                string endDate = Convert.ToDateTime(startDate).AddMonths(1).ToString("yyyy-MM-dd");
                string beforeDate = Convert.ToDateTime(startDate).AddMonths(-1).ToString("yyyy-MM-dd");

                // The narrative reads sWstatisticsInfo at indexes 0, 1 and 2 as streets, planned
                // and completed surveys. The list must therefore hold at least three entries, or
                // the indexing throws and the export fails with 13002.
                List<int> sWstatisticsInfo = GetSMstatisticsInfo(startDate, endDate, out errMsg);

                //定期水位调查统计
                int curWaterAmount = 0, beforeWaterAmount = 0;
                // GetSMstatisticsInfo1 is called for the current month, keeping both its street
                // list and its count, then for the previous month for its count only.
                // increaseAmount is the difference and goes negative when the count fell; 3 now
                // and 5 before gives -2.
                List<string> planAmount = GetSMstatisticsInfo1(startDate, endDate, out curWaterAmount, out errMsg);
                GetSMstatisticsInfo1(beforeDate, startDate, out beforeWaterAmount, out errMsg);
                int increaseAmount = curWaterAmount - beforeWaterAmount;

                //获取当月带压街道
                string street = "";
                // Streets are joined with commas and the trailing comma is trimmed, so ["A","B"]
                // becomes "A,B". A current count of zero replaces the text with 无 whatever the
                // list holds.
                for (int i = 0; i < planAmount.Count; i++)
                {
                    street = street + planAmount[i] + ",";
                }
                if (curWaterAmount == 0)
                {
                    street = "无";
                }
                street = street.TrimEnd(',');

                string str_content = "    一、定期检查基本情况：\n\n";
                str_content += "    本月我公司污水管道定期水位调查涉及街道" + sWstatisticsInfo[0] + "条，计划调查" + sWstatisticsInfo[1] + "处，完成调查" + sWstatisticsInfo[2] + "处 。\n\n";
                str_content += "    二、管线带压情况：\n\n";
                str_content += "    本月我公司管理维护区域污水管道带压街道" + curWaterAmount + "条，比上月增加（或减少）污水管道带压街道" + increaseAmount + "条；\n";
                str_content += "    本月带压街道分别为：" + street + ";\n\n";
                str_content += "    三、原因分析：\n\n";
                // The narrative occupies one cell merged over 26 rows and columns 0–13, hence the
                // advance by 26. Its text ends at the 三、原因分析 heading with nothing after it.
                sheetContent.CreateRow(sheetContentRowIdx).CreateCell(0).CellStyle = tCellStyle22;
                sheetContent.GetRow(sheetContentRowIdx).GetCell(0).SetCellValue(str_content);
                NPOI.SS.Util.CellRangeAddress cra_titleContent3 = new NPOI.SS.Util.CellRangeAddress(sheetContentRowIdx, sheetContentRowIdx + 25, 0, 13);
                sheetContent.AddMergedRegion(cra_titleContent3);
                sheetContent.SetEnclosedBorderOfRegion(cra_titleContent3, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheetContentRowIdx += 26;


                // The attachment heading takes four merged rows below the narrative.
                sheetContent.CreateRow(sheetContentRowIdx).CreateCell(0).CellStyle = tCellStyleTitle21;
                sheetContent.GetRow(sheetContentRowIdx).GetCell(0).SetCellValue("     附件：污水管道定期水位检查记录表");
                NPOI.SS.Util.CellRangeAddress cra_titleContent4 = new NPOI.SS.Util.CellRangeAddress(sheetContentRowIdx, sheetContentRowIdx + 3, 0, 13);
                sheetContent.AddMergedRegion(cra_titleContent4);
                sheetContent.SetEnclosedBorderOfRegion(cra_titleContent4, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                #endregion 说明

                #region 详单
                int sheetContentHomevisitContIdx = 0;
                HSSFSheet sheetHomevisitCont = workbook.CreateSheet("详表") as HSSFSheet;
                // Widths are in 1/256 of a character: a narrow index column, wider 位置 and 编号
                // columns, narrower water-level columns 5–7, and a common width for the rest.
                for (int j = 0; j < 12; j++)
                {
                    if (j == 0)
                        sheetHomevisitCont.SetColumnWidth(0, 1480);
                    else if (j == 1 | j == 2)
                        sheetHomevisitCont.SetColumnWidth(j, 3784);
                    else if (j == 5 | j == 6 | j == 7)
                        sheetHomevisitCont.SetColumnWidth(j, 2504);
                    else
                        sheetHomevisitCont.SetColumnWidth(j, 2760);
                }

                sheetHomevisitCont.CreateRow(sheetContentHomevisitContIdx).CreateCell(0).CellStyle = tCellStyle2;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(0).SetCellValue("污水管道定期水位调查记录表");
                // The detail title is merged over rows 0–3 and columns 0–11, so the fill-in row
                // lands on row 4.
                NPOI.SS.Util.CellRangeAddress cra_SheetHomevisitCont = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 3, 0, 11);
                sheetHomevisitCont.AddMergedRegion(cra_SheetHomevisitCont);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra_SheetHomevisitCont, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheetContentHomevisitContIdx += 4;
                //第二行
                sheetHomevisitCont.CreateRow(sheetContentHomevisitContIdx);
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).Height = 22 * 20;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(0).CellStyle = cellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(0).SetCellValue("填报单位：                                                                   填报时间：");
                NPOI.SS.Util.CellRangeAddress crs_title2 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 0, 13);
                sheetHomevisitCont.AddMergedRegion(crs_title2);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(crs_title2, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheetContentHomevisitContIdx++;

                sheetHomevisitCont.CreateRow(sheetContentHomevisitContIdx);
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).Height = 24 * 20;
                // All twelve header cells are created with borders first, so columns that are
                // later merged into a neighbour still draw their grid lines.
                for (int j = 0; j < 12; j++)
                {
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(j).CellStyle = textlCellStyle;
                }
                //第三行
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(0).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(0).SetCellValue("序号");
                // The header uses two rows (5 and 6). Columns 0–4 and 8–11 are merged vertically
                // across both rows, while 水位情况 spans columns 5–7 on the first row with its three
                // sub-headings on the second.
                var cra0 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 0, 0);
                sheetHomevisitCont.AddMergedRegion(cra0);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra0, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(1).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(1).SetCellValue("位置");
                var cra1 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 1, 1);
                sheetHomevisitCont.AddMergedRegion(cra1);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra1, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(2).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(2).SetCellValue("编号");
                var cra2 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 2, 2);
                sheetHomevisitCont.AddMergedRegion(cra2);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra2, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(3).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(3).SetCellValue("井深（m）");
                var cra3 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 3, 3);
                sheetHomevisitCont.AddMergedRegion(cra3);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra3, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(4).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(4).SetCellValue("管径（mm）");
                var cra4 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 4, 4);
                sheetHomevisitCont.AddMergedRegion(cra4);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra4, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(5).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(5).SetCellValue("水位情况");
                var cra5 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 5, 7);
                sheetHomevisitCont.AddMergedRegion(cra5);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra5, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(8).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(8).SetCellValue("运行状况");
                var cra8 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 8, 8);
                sheetHomevisitCont.AddMergedRegion(cra8);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra8, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(9).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(9).SetCellValue("检查时间");
                var cra9 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 9, 9);
                sheetHomevisitCont.AddMergedRegion(cra9);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra9, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(10).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(10).SetCellValue("检查人员");
                var cra10 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 10, 10);
                sheetHomevisitCont.AddMergedRegion(cra10);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra10, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(11).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(11).SetCellValue("备注");
                var cra11 = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx + 1, 11, 11);
                sheetHomevisitCont.AddMergedRegion(cra11);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra11, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheetContentHomevisitContIdx++;

                sheetHomevisitCont.CreateRow(sheetContentHomevisitContIdx);
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).Height = 24 * 20;
                for (int j = 0; j < 12; j++)
                {
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(j).CellStyle = textlCellStyle;
                }
                // The second header row holds only the three water-level sub-headings, under the
                // horizontal merge above them.
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(5).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(5).SetCellValue("水至路面（m）");
                var cra5_a = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 5, 5);
                sheetHomevisitCont.AddMergedRegion(cra5_a);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra5_a, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(6).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(6).SetCellValue("水位（m）");
                var cra6_a = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 6, 6);
                sheetHomevisitCont.AddMergedRegion(cra6_a);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra6_a, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(7).CellStyle = textlCellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(7).SetCellValue("带压高度（m）");
                var cra7_a = new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 7, 7);
                sheetHomevisitCont.AddMergedRegion(cra7_a);
                sheetHomevisitCont.SetEnclosedBorderOfRegion(cra7_a, NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                sheetContentHomevisitContIdx++;

                //写入数据
                int totalCount2 = 0;
                // Records come from GetPipelineWaterLevelList using dateFrom/dateTo and the other
                // filters, and its out parameters replace statusCode and errMsg. The monthly
                // figures on 说明 come from separate calls.
                List<PipelineWaterLevelRecordInfo> list2 = GetPipelineWaterLevelList(0, 0, dateFrom, dateTo, location, department, patrolMan, out totalCount2, out statusCode, out errMsg);
                // With no records or any error text the method returns before saving. The caller
                // gets an empty list and whatever statusCode the query set, and the GUID folder
                // created earlier stays empty.
                if (list2.Count == 0 || errMsg != "")
                {
                    return urlList;
                }
                // Data starts at row 7. Each record gets a 26-point row with all twelve cells
                // bordered, and a sequence number of i + 1.
                for (int i = 0; i < list2.Count; i++)
                {
                    sheetHomevisitCont.CreateRow(sheetContentHomevisitContIdx);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).Height = 26 * 20;
                    for (int j = 0; j < 12; j++)
                    {
                        sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(j).CellStyle = textlCellStyle;
                    }
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(0).SetCellValue(i + 1);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(1).SetCellValue(list2[i].位置);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(2).SetCellValue(list2[i].编号);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(3).SetCellValue(list2[i].井深);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(4).SetCellValue(list2[i].管径);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(5).SetCellValue(list2[i].水至路面);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(6).SetCellValue(list2[i].水位);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(7).SetCellValue(list2[i].带压高度);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(8).SetCellValue(list2[i].运行状况);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(9).SetCellValue(list2[i].检查时间);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(10).SetCellValue(list2[i].检查人员);
                    sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(11).SetCellValue(list2[i].备注);
                    sheetContentHomevisitContIdx++;
                }
                //最后一行
                sheetHomevisitCont.CreateRow(sheetContentHomevisitContIdx);
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).Height = 22 * 20;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).CreateCell(0).CellStyle = cellStyle;
                sheetHomevisitCont.GetRow(sheetContentHomevisitContIdx).GetCell(0).SetCellValue("填表人：                                                                      审核人：");
                sheetHomevisitCont.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 0, 11));
                sheetHomevisitCont.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(sheetContentHomevisitContIdx, sheetContentHomevisitContIdx, 0, 12), NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                #endregion 详单

                // Print settings are applied to all three sheets before saving. The download path
                // is added only after Write and Close succeed.
                SetPrintStyle(sheetCoverPage);
                SetPrintStyle(sheetContent);
                SetPrintStyle(sheetHomevisitCont);
                FileStream file = new FileStream(fileName, FileMode.Create);//创建Excel文件
                workbook.Write(file);
                file.Close();

                urlList.Add(downloadFileName);
            }
            catch (Exception ex)
            {
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return urlList;
        }

        /// <summary>
        /// 根据查询条件数据库访问SQL字符串
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <returns></returns>
        public string GetConditionSql(string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease)
        {
            // Returns "" when every filter is blank. Otherwise each clause starts with "  and", so
            // the result must follow a WHERE that already has a condition, such as 1=1.
            string sqlCondition = "";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The date range is applied only when both bounds are non-blank, as an inclusive
                // range on 反馈时间 with single quotes doubled.
                sqlCondition += string.Format("  and 反馈时间>='{0}' and 反馈时间<='{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(location))
            {
                // 位置, 反馈人部门 and 反馈人 are exact equality matches, not LIKE searches: location X
                // matches only rows whose 位置 is exactly X.
                sqlCondition += string.Format("  and 位置='{0}'", location.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                sqlCondition += string.Format("  and 反馈人部门='{0}'", department.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(patrolMan))
            {
                sqlCondition += string.Format("  and 反馈人='{0}'", patrolMan.Replace("'", "''"));
            }
            // Only the exact strings 有 and 无 add a clause, and any other non-blank value such as 1
            // or 2 adds nothing. 有 requires a 病害 that is neither empty nor NULL, while 无 accepts
            // either.
            if (!string.IsNullOrWhiteSpace(isDisease))
            {
                if (isDisease.Equals("有"))
                {
                    sqlCondition += string.Format("  and (病害!='' and 病害 is not null)", isDisease);
                }
                if (isDisease.Equals("无"))
                {
                    sqlCondition += string.Format("  and (病害='' or 病害 is null)", isDisease);
                }

            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // 站点 is matched as one item of a comma-delimited list, and the pattern needs a
                // comma on each side. Station S1 therefore matches ",S1,S2," but not "S1,S2".
                sqlCondition += string.Format("  and 站点 like '%,{0},%'", station.Replace("'", "''"));
            }
            return sqlCondition;
        }
    }
}
