//using CityServer_adr_PeldaVex._02_CoreFx.ComFunForAndr;
//using CityServer_adr_PeldaVex._03_EntityAndFactory.Maintenance_DP;
//using CityServer_adr_PeldaVex._03_EntityAndFactory.Maintenance_DP.Result;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
//using Peldavia.UFMSII;
//using Peldavia.UGDBSVR.Entity;
//using Peldavia.UGDBSVR.Scheme;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 防汛抢险处置报表导出
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="station">气象站筛选</param>
        /// <param name="eventInfo">预警等级</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>报表下载地址</returns>
        public List<string> ExportFloodRiskDealStatisticUrl(string dateFrom, string dateTo, string station, string eventInfo, out string statusCode, out string errMsg)
        {
            // statusCode starts as 0000, but each query called inside the try block sets it again.
            // The returned list holds at most one entry, the download path of the workbook.
            statusCode = "0000";
            errMsg = "";
            List<string> result = new List<string>();
            
            #region 创建文件夹，并设置文件下载相对地址

            string dir = "";
            // Guid.NewGuid gives a fresh name on every call. excelPath starts with a backslash
            // because it is appended directly to a directory's FullName, which has no trailing
            // separator.
            string guid = Guid.NewGuid().ToString();
            string excelPath = string.Format("\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\{0}", guid);
            // Each call gets its own folder named by a new GUID, so two exports running at once
            // never write the same workbook file. The returned path is built from this folder.
            dir = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + excelPath;  //excel文件目录在BufFile\OutFiles\DownLoadFiles
            //目录不存在则创建
            if (!System.IO.Directory.Exists(dir))
            {
                // CreateDirectory also creates every missing folder along the way, so BufFile and
                // its subfolders need not exist beforehand.
                System.IO.Directory.CreateDirectory(dir);
            }

            //下载地址
            string srcExcelPath = dir + string.Format("\\{0}", "防汛抢险处置报表.xls");
            // This is the path handed back to the caller. It is relative to the folder two levels
            // above the application base and starts with a backslash. srcExcelPath is the absolute
            // path of the same file on disk.
            string dlExcelPath = excelPath + string.Format("\\{0}", "防汛抢险处置报表.xls");


            //源文件地址
            string imgSrcUrl = string.Format("{0}{1}", System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName, "\\BufFile\\OutFiles\\UploadFiles\\");  //源文件目录在bufFile\OutFiles\UploadFiles

            #endregion
            // Every failure inside this block, including bad dates, an empty totals table and
            // write errors, is caught below and reported as status 13002 with an empty list.
            try
            {
                // 创建工作薄对象
                NPOI.HSSF.UserModel.HSSFWorkbook workbook = new NPOI.HSSF.UserModel.HSSFWorkbook();
                //创建摘要Information
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                // The same text is written as the company, the author and the last author in the
                // workbook's summary properties. These appear in the file's properties, not on any
                // sheet.
                dsi.Company = "TalsaRa";
                //创建属性Information
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa"; //填加xls文件作者信息
                si.LastAuthor = "TalsaRa"; //填加xls文件最后保存者信息
                // The creation time is the server's local clock at the moment of export.
                si.CreateDateTime = DateTime.Now;

                //设置文件摘要
                workbook.DocumentSummaryInformation = dsi;
                // Attaching both property sets here means workbook.Write at the end stores them
                // with the file.
                workbook.SummaryInformation = si;

                //创建一般样式对象
                NPOI.HSSF.UserModel.HSSFCellStyle nry = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                #region 样式定义
                //基础单元格字体样式
                NPOI.HSSF.UserModel.HSSFFont nryfont = workbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                // Boldweight takes a short, so the FontBoldWeight value is converted. This bold 12
                // pt font belongs to nry and to every style cloned from nry.
                nryfont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                nryfont.FontName = "宋体";
                nryfont.FontHeightInPoints = 12;
                //垂直水平均居中，并且换行
                nry.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                nry.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                nry.WrapText = true;  //单元格文字换行
                nry.SetFont(nryfont);

                //表头样式
                NPOI.HSSF.UserModel.HSSFCellStyle tableHeaderStyle = nry;
                // tableHeaderStyle is the same object as nry, not a copy. These thin borders
                // therefore land on nry itself, and every style cloned from nry afterwards
                // inherits them.
                tableHeaderStyle.BorderBottom = tableHeaderStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                tableHeaderStyle.BorderRight = tableHeaderStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                //文字靠左单元格样式
                NPOI.HSSF.UserModel.HSSFCellStyle firstCellCenterStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // The clone has to come after the borders are set on nry, or the left-aligned
                // style would lack them.
                firstCellCenterStyle.CloneStyleFrom(nry);
                // Only the alignment differs from nry: bold 12 pt, wrapped, thin borders, left
                // aligned. This style is used for the unit lines and signature lines of both table
                // sheets.
                firstCellCenterStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                //带底色的单元格样式
                NPOI.HSSF.UserModel.HSSFCellStyle coloredStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // coloredStyle starts as a full copy of nry, including the bold font, wrapping and
                // borders. The grey fill is then added on top.
                coloredStyle.CloneStyleFrom(nry);
                // Grey25Percent is used as both the foreground and the background colour with the
                // LeastDots pattern. coloredStyle is the base that firstCellStyle is cloned from.
                coloredStyle.FillForegroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;
                coloredStyle.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                coloredStyle.FillBackgroundColor = NPOI.HSSF.Util.HSSFColor.Grey25Percent.Index;

                //带底色无边框单元格样式
                NPOI.HSSF.UserModel.HSSFCellStyle firstCellStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                firstCellStyle.CloneStyleFrom(coloredStyle);
                // firstCellStyle is cloned from coloredStyle to keep its grey fill, then has all
                // four borders removed.
                firstCellStyle.BorderBottom = firstCellStyle.BorderLeft = firstCellStyle.BorderRight = firstCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //表格内容样式
                NPOI.HSSF.UserModel.HSSFCellStyle callTableStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // callTableFont is a separate 10 pt font that is not bold, so grid cells do not
                // share the bold header font.
                NPOI.HSSF.UserModel.HSSFFont callTableFont = workbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                callTableFont.FontName = "仿宋";
                callTableFont.FontHeightInPoints = 10;
                // callTableStyle is applied to every grid cell of both table sheets: thin borders
                // on all four sides, wrapped text, centred both ways.
                callTableStyle.BorderBottom = callTableStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
                callTableStyle.BorderRight = callTableStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                callTableStyle.WrapText = true;
                callTableStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                callTableStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                callTableStyle.SetFont(callTableFont);

                //表格内容无边框样式
                NPOI.HSSF.UserModel.HSSFCellStyle callTableNoFirstStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // The borderless variant keeps callTableStyle's font, wrapping and alignment and
                // only drops the four borders.
                callTableNoFirstStyle.CloneStyleFrom(callTableStyle);
                callTableNoFirstStyle.BorderBottom = callTableNoFirstStyle.BorderLeft = callTableNoFirstStyle.BorderRight = callTableNoFirstStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //封面单元格样式
                NPOI.HSSF.UserModel.HSSFCellStyle idCellStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFFont idCellFont = workbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                // The cover style uses a 24 pt font with no borders. The cover text relies on this
                // style's wrapping and centring to place its lines inside the merged area.
                idCellFont.FontName = "黑体";
                idCellFont.FontHeightInPoints = 24;
                idCellStyle.BorderBottom = idCellStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                idCellStyle.BorderRight = idCellStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                idCellStyle.WrapText = true;
                idCellStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                idCellStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                idCellStyle.SetFont(idCellFont);

                #endregion

                #region 创建封面子表

                //创建工作表，并设置名称为“封面”
                NPOI.HSSF.UserModel.HSSFSheet firstSheet = workbook.CreateSheet("封面") as NPOI.HSSF.UserModel.HSSFSheet;
                // The cover holds a single cell, at row 0, column 0.
                int firstSheetRowIndex = 0;//索引

                // Convert.ToDateTime throws on text it cannot parse, and that ends the export with
                // status 13002. A null string gives DateTime.MinValue, which shows as year 1,
                // month 1, day 1.
                string fDateFrom = Convert.ToDateTime(dateFrom).Year.ToString();
                // Month and day are not zero-padded, so month 6 prints as 6. Each part converts
                // the same string again and gets the same value.
                string mDateFrom = Convert.ToDateTime(dateFrom).Month.ToString();
                string dDateFrom = Convert.ToDateTime(dateFrom).Day.ToString();

                string fDateTo = Convert.ToDateTime(dateTo).Year.ToString();
                string mDateTo = Convert.ToDateTime(dateTo).Month.ToString();
                string dDateTo = Convert.ToDateTime(dateTo).Day.ToString();

                // Converting DateTime.Now leaves its value unchanged. The preparation date shown
                // on the cover is the server's date at export time.
                string currentYear = Convert.ToDateTime(DateTime.Now).Year.ToString();
                string currentMonth = Convert.ToDateTime(DateTime.Now).Month.ToString();
                string currentDay = Convert.ToDateTime(DateTime.Now).Day.ToString();
                //创建第i行
                firstSheet.CreateRow(firstSheetRowIndex).CreateCell(0).CellStyle = idCellStyle;
                // The whole cover is one text cell whose line breaks place each block. This needs
                // WrapText, which idCellStyle sets.
                string idContent = "示例单位\n" + "\n\n";
                idContent += "防 汛 抢 险 处 置 报 表 \n\n\n";
                // With a start of Y1, M1, D1 and an end of Y2, M2, D2, this line reads
                // Y1年M1月D1日-Y2年M2月D2日, followed by three line breaks.
                idContent += fDateFrom + "年" + mDateFrom + "月" + dDateFrom + "日-" + fDateTo + "年" + mDateTo + "月" + dDateTo + "日" + "\n\n\n";
                // The preparer and reviewer labels are left blank, with spaces between them, so
                // they can be filled in by hand.
                idContent += "编制人：              审核人：" + "\n\n\n";
                idContent += "编制日期：" + currentYear + "年" + currentMonth + "月" + currentDay + "日";
                firstSheet.GetRow(firstSheetRowIndex).GetCell(0).SetCellValue(idContent);
                //合并第i行单元格
                NPOI.SS.Util.CellRangeAddress conCellRangeAddress = new NPOI.SS.Util.CellRangeAddress(firstSheetRowIndex, firstSheetRowIndex + 34, 0, 13);
                // The cover cell is merged over rows 0 to 34 and columns 0 to 13, a block of 35
                // rows by 14 columns. The text is centred inside that block.
                firstSheet.AddMergedRegion(conCellRangeAddress);
                //统一设置合并后单元格外边框无边框None
                firstSheet.SetEnclosedBorderOfRegion(conCellRangeAddress, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                #endregion

                #region 创建说明子表

                //创建第二个工作表，并设置名称为“说明”
                NPOI.HSSF.UserModel.HSSFCellStyle sixthCellCenterStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // 说明 is the second sheet. sixthCellCenterStyle, created just above, is a 20 pt
                // borderless centred title style that the 统计表 and 详表 sheets also use for their
                // titles.
                NPOI.HSSF.UserModel.HSSFSheet sepcialDistributionSheet = workbook.CreateSheet("说明") as NPOI.HSSF.UserModel.HSSFSheet;
                int sepcialDistributionSheetRowIndex = 0;//索引
                NPOI.HSSF.UserModel.HSSFFont sepcialDistributionSheetFont = workbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                sepcialDistributionSheetFont.FontName = "黑体";
                sepcialDistributionSheetFont.FontHeightInPoints = 20;
                sixthCellCenterStyle.BorderBottom = sixthCellCenterStyle.BorderLeft = sixthCellCenterStyle.BorderRight = sixthCellCenterStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                sixthCellCenterStyle.WrapText = true;
                sixthCellCenterStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                sixthCellCenterStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                sixthCellCenterStyle.SetFont(sepcialDistributionSheetFont);

                // The title cell is at row 0 and is merged over rows 0 to 5 and columns 0 to 13.
                sepcialDistributionSheet.CreateRow(sepcialDistributionSheetRowIndex).CreateCell(0).CellStyle = sixthCellCenterStyle;
                sepcialDistributionSheet.GetRow(sepcialDistributionSheetRowIndex).GetCell(0).SetCellValue("防汛抢险处置工作说明");
                //合并第i行单元格
                NPOI.SS.Util.CellRangeAddress sepcialDistributionSheetRg = new NPOI.SS.Util.CellRangeAddress(sepcialDistributionSheetRowIndex, sepcialDistributionSheetRowIndex + 5, 0, 13);
                sepcialDistributionSheet.AddMergedRegion(sepcialDistributionSheetRg);
                //统一设置合并后单元格外边框无边框None
                sepcialDistributionSheet.SetEnclosedBorderOfRegion(sepcialDistributionSheetRg, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                // Adding 6 moves the index past the merged title, to row 6.
                sepcialDistributionSheetRowIndex += 6;

                //增加自定义样式
                NPOI.HSSF.UserModel.HSSFCellStyle seventhCellCenterStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                // seventhCellCenterStyle and eighthCellCenterStyle are both 14 pt, borderless,
                // wrapped, and aligned left and top. They differ only in font face: the first is
                // used for the appendix line, the second for the body text.
                NPOI.HSSF.UserModel.HSSFFont seventhCellCenterFont = workbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                seventhCellCenterFont.FontName = "黑体";
                seventhCellCenterFont.FontHeightInPoints = 14;
                seventhCellCenterStyle.BorderBottom = seventhCellCenterStyle.BorderLeft = seventhCellCenterStyle.BorderRight = seventhCellCenterStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                seventhCellCenterStyle.WrapText = true;
                seventhCellCenterStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                seventhCellCenterStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Top;
                seventhCellCenterStyle.SetFont(seventhCellCenterFont);


                NPOI.HSSF.UserModel.HSSFCellStyle eighthCellCenterStyle = workbook.CreateCellStyle() as NPOI.HSSF.UserModel.HSSFCellStyle;
                NPOI.HSSF.UserModel.HSSFFont eighthCellCenterFont = workbook.CreateFont() as NPOI.HSSF.UserModel.HSSFFont;
                eighthCellCenterFont.FontName = "宋体";
                eighthCellCenterFont.FontHeightInPoints = 14;
                eighthCellCenterStyle.BorderBottom = eighthCellCenterStyle.BorderLeft = eighthCellCenterStyle.BorderRight = eighthCellCenterStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                eighthCellCenterStyle.WrapText = true;
                eighthCellCenterStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                eighthCellCenterStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Top;
                eighthCellCenterStyle.SetFont(eighthCellCenterFont);


                // The totals are always taken over the whole date range with empty station and
                // level filters, so station and eventInfo do not change this sheet. The call also
                // sets statusCode and errMsg, and the calls further down set them again.
                DataTable tjDataTable = GetFloodRiskTJInfo(dateFrom, dateTo, "", "", out statusCode, out errMsg);


                // The body is one string whose leading spaces and blank lines act as indents and
                // paragraph gaps inside a single wrapped cell.
                string eighthContent = "    一、设施维护基本情况：\n\n";
                // Rows[0] must exist. If the query returns no rows, this throws, and the export
                // fails with 13002. The column names here must match those of the table exactly.
                eighthContent += "    今年进入汛期以来,我公司共完成管辖范围内共计（巡查发现及外来信息反应）" + tjDataTable.Rows[0]["完成数"].ToString() + "防汛警情抢险处置。\n\n";
                eighthContent += "    二、巡查及处置总体情况：\n\n";
                eighthContent += "    （一）市政道路排水设施共发生警情" + tjDataTable.Rows[0]["道路排水设施数"].ToString() + "处；\n\n";
                eighthContent += "    （二）隧道设施共发生警情" + tjDataTable.Rows[0]["隧道设施数"].ToString() + "处；\n\n";
                eighthContent += "    （三）泵站设施共发生警情" + tjDataTable.Rows[0]["泵站设施数"].ToString() + "处；\n\n";
                eighthContent += "    （四）截污堰共发生警情" + tjDataTable.Rows[0]["截污堰设施数"].ToString() + "处；\n\n\n\n";
                eighthContent += "    注：以上统计数据为今年进入汛期以来累计数据\n\n";
                sepcialDistributionSheet.CreateRow(sepcialDistributionSheetRowIndex).CreateCell(0).CellStyle = eighthCellCenterStyle;
                sepcialDistributionSheet.GetRow(sepcialDistributionSheetRowIndex).GetCell(0).SetCellValue(eighthContent);
                //合并第i行单元格
                NPOI.SS.Util.CellRangeAddress eighthRange = new NPOI.SS.Util.CellRangeAddress(sepcialDistributionSheetRowIndex, sepcialDistributionSheetRowIndex + 25, 0, 13);
                // The body cell at row 6 is merged down to row 31, since 6 + 25 = 31, across
                // columns 0 to 13.
                sepcialDistributionSheet.AddMergedRegion(eighthRange);
                //统一设置合并后单元格外边框无边框None
                sepcialDistributionSheet.SetEnclosedBorderOfRegion(eighthRange, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                // 6 + 26 puts the index at row 32, the row for the appendix line.
                sepcialDistributionSheetRowIndex += 26;

                //创建第i行
                sepcialDistributionSheet.CreateRow(sepcialDistributionSheetRowIndex).CreateCell(0).CellStyle = seventhCellCenterStyle;
                // The appendix line at row 32 is merged over rows 32 to 37. Nothing follows it on
                // this sheet.
                sepcialDistributionSheet.GetRow(sepcialDistributionSheetRowIndex).GetCell(0).SetCellValue("     附件：防汛抢险处置工作记录表\n\n     ");
                //合并第i行单元格
                NPOI.SS.Util.CellRangeAddress sevenRange = new NPOI.SS.Util.CellRangeAddress(sepcialDistributionSheetRowIndex, sepcialDistributionSheetRowIndex + 5, 0, 13);
                sepcialDistributionSheet.AddMergedRegion(sevenRange);
                //统一设置合并后单元格外边框无边框None
                sepcialDistributionSheet.SetEnclosedBorderOfRegion(sevenRange, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                #endregion

                #region 创建统计表子表

                //重新获得数据列表
                List<FloodRiskDealInfo> floodRiskDealList = GetFloodRiskDealListWithNoPaging(dateFrom, dateTo, station, eventInfo, out statusCode, out errMsg);

                //创建第三个工作表，并设置名称为“统计表”
                NPOI.HSSF.UserModel.HSSFSheet secondSheet = workbook.CreateSheet("统计表") as NPOI.HSSF.UserModel.HSSFSheet;
                // This list uses the caller's station and text filters, unlike the totals above.
                // The sheet can therefore list fewer events than the counts on the 说明 sheet
                // describe.
                int secondSheetRowIndex = 0;//索引
                //创建统计表表头
                //1.创建表头
                for (int i = 0; i < 10; i++)
                {
                    // Column widths are in 1/256 of a character. Column 0 gets 1736, about 6.8
                    // characters; columns 1, 3 and 4 get 4808, about 18.8; column 2 gets 3272,
                    // about 12.8; column 5 gets 3784, about 14.8; columns 6 to 9 get 2760, about
                    // 10.8.
                    if (i == 0)
                    {
                        secondSheet.SetColumnWidth(i, 1736);
                    }
                    else
                    {
                        if (i == 1 || i == 3 || i == 4)
                        {
                            secondSheet.SetColumnWidth(i, 4808);
                        }
                        else if(i == 2)
                        {
                            secondSheet.SetColumnWidth(i, 3272);
                        }
                        else if(i == 5)
                        {
                            secondSheet.SetColumnWidth(i, 3784);
                        }
                        else
                        {
                            secondSheet.SetColumnWidth(i, 2760);
                        }
                    }
                }
                // Row 0 holds this sheet's title in the 20 pt style made for the 说明 sheet. After
                // the merge, the index moves to row 2.
                secondSheet.CreateRow(secondSheetRowIndex).CreateCell(0).CellStyle = sixthCellCenterStyle;
                secondSheet.GetRow(secondSheetRowIndex).GetCell(0).SetCellValue("防汛抢险处置统计表");
                // The title merges rows 0 to 1 across the 10 table columns, 0 to 9. The header
                // then starts at row 2.
                NPOI.SS.Util.CellRangeAddress sevenRangeIdData = new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 0, 9);
                secondSheet.AddMergedRegion(sevenRangeIdData);
                secondSheet.SetEnclosedBorderOfRegion(sevenRangeIdData, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheetRowIndex += 2;

                //创建表头
                //填表单位与填报时间
                secondSheet.CreateRow(secondSheetRowIndex);
                // Row height is in twentieths of a point, so 20 * 20 is 20 pt.
                secondSheet.GetRow(secondSheetRowIndex).Height = 20 * 20;
                // Row 2 is the unit and date line: one left-aligned cell merged across columns 0
                // to 9, with the borders of the merged area then set to none.
                secondSheet.GetRow(secondSheetRowIndex).CreateCell(0).CellStyle = firstCellCenterStyle;
                secondSheet.GetRow(secondSheetRowIndex).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                NPOI.SS.Util.CellRangeAddress unitAndCreaterRange = new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex, 0, 9);
                secondSheet.AddMergedRegion(unitAndCreaterRange);
                secondSheet.SetEnclosedBorderOfRegion(unitAndCreaterRange, NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheetRowIndex++;

                //表格行
                secondSheet.CreateRow(secondSheetRowIndex);
                // Row 3 is the first of two header rows. It is 24 pt high.
                secondSheet.GetRow(secondSheetRowIndex).Height = 24 * 20;
                // Cells in both header rows are created and styled before merging. This lets the
                // thin border show on every cell of each merged block.
                for (int i = 0; i < 10; i++)
                {
                    secondSheet.GetRow(secondSheetRowIndex).CreateCell(i).CellStyle = callTableStyle;
                }
                secondSheet.GetRow(secondSheetRowIndex).GetCell(0).SetCellValue("序号");
                // Every column except 6 to 8 merges rows 3 and 4, so its heading spans both header
                // rows. The thin border is then drawn around the merged area.
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 0, 0));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 0, 0), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(1).SetCellValue("具体位置");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 1, 1));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 1, 1), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(2).SetCellValue("信息来源");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 2, 2));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 2, 2), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(3).SetCellValue("警情详情");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 3, 3));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 3, 3), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(4).SetCellValue("积水原因");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 4, 4));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 4, 4), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(5).SetCellValue("总结");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 5, 5));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 5, 5), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(6).SetCellValue("工程费用");
                // 工程费用 spans columns 6 to 8 in row 3 only. Row 4 carries its three sub-headings in
                // those same columns.
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex, 6, 8));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex, 6, 8), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheet.GetRow(secondSheetRowIndex).GetCell(9).SetCellValue("备注");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 9, 9));
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex + 1, 9, 9), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                secondSheetRowIndex++;
                secondSheet.CreateRow(secondSheetRowIndex);
                secondSheet.GetRow(secondSheetRowIndex).Height = 24 * 20;
                for (int i = 0; i < 10; i++)
                {
                    secondSheet.GetRow(secondSheetRowIndex).CreateCell(i).CellStyle = callTableStyle;
                }
                // Columns 0 to 5 and 9 of row 4 are created and styled but left empty, because the
                // merged headings above cover them.
                secondSheet.GetRow(secondSheetRowIndex).GetCell(6).SetCellValue("出动车次");
                secondSheet.GetRow(secondSheetRowIndex).GetCell(7).SetCellValue("出动人员");
                secondSheet.GetRow(secondSheetRowIndex).GetCell(8).SetCellValue("费用小计（元）");
                // Data rows start at row 5, one row per event, in the list's order.
                secondSheetRowIndex++;
                //2.向表格中填充数据
                //行下标
                for (int i = 0; i < floodRiskDealList.Count; i++)
                {
                    secondSheet.CreateRow(secondSheetRowIndex);
                    // 1440 / 2 = 720 twentieths of a point, which makes each data row 36 pt high.
                    secondSheet.GetRow(secondSheetRowIndex).Height = 1440 / 2;
                    for (int j = 0; j < 10; j++)
                    {
                        secondSheet.GetRow(secondSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    // The serial number is written as a number, 1 for the first event, not as
                    // text.
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(0).SetCellValue(i + 1);//序号
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(1).SetCellValue(floodRiskDealList[i].具体位置);  //具体位置
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(2).SetCellValue(floodRiskDealList[i].信息来源);  //信息来源“日常巡视”
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(3).SetCellValue(floodRiskDealList[i].事件描述);  //警情详情“XX地方出现点状积水”
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(4).SetCellValue(floodRiskDealList[i].积水原因);  //积水原因
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(5).SetCellValue(floodRiskDealList[i].总结);  //总结
                    // Trips, staff and cost are written as the text held in the list, so the
                    // spreadsheet does not treat them as numbers.
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(6).SetCellValue(floodRiskDealList[i].出动车次);  //出动车次
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(7).SetCellValue(floodRiskDealList[i].出动人员);  //出动人员
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(8).SetCellValue(floodRiskDealList[i].费用);  //费用小计
                    // The remarks column is always written empty so that the bordered cell still
                    // exists.
                    secondSheet.GetRow(secondSheetRowIndex).GetCell(9).SetCellValue("");  //备注
                    secondSheetRowIndex++;
                }
                //3.表格底端
                secondSheet.CreateRow(secondSheetRowIndex);
                // The footer row follows the last data row directly. With N events it is row 5 +
                // N, so with no events it is row 5.
                secondSheet.GetRow(secondSheetRowIndex).Height = 24 * 20;
                secondSheet.GetRow(secondSheetRowIndex).CreateCell(0).CellStyle = firstCellCenterStyle;
                secondSheet.GetRow(secondSheetRowIndex).GetCell(0).SetCellValue("填表人：                                                                            审核人：");
                secondSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex, 0, 9));
                //统一设置合并后单元格外边框无边框None
                secondSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(secondSheetRowIndex, secondSheetRowIndex, 0, 9), NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                #endregion

                #region 创建详表子表

                //重新得到防汛抢险处置列表数据
                floodRiskDealList = GetFloodRiskDealListWithNoPaging(dateFrom, dateTo, station, eventInfo, out statusCode, out errMsg);
                //创建第四个工作表，并设置名称为“详表”
                NPOI.HSSF.UserModel.HSSFSheet thirdSheet = workbook.CreateSheet("详表") as NPOI.HSSF.UserModel.HSSFSheet;
                // The list was just queried again with the same filters, so this sheet reflects
                // that second query, and statusCode and errMsg now hold its result.
                int thirdSheetRowIndex = 0;//索引
                // The detail sheet has 11 columns, 0 to 10. For example, 2504 / 256 is about 9.8
                // characters, for columns 1 to 4 and 10.
                for (int i = 0; i < 11; i++)
                {
                    // Column 9 gets 3784, about 14.8 characters, and columns 5 to 8 get 3272,
                    // about 12.8.
                    if (i == 0)
                        thirdSheet.SetColumnWidth(i, 1736);
                    else if (i == 1 || i == 2 || i == 3 || i == 4 || i == 10)
                        thirdSheet.SetColumnWidth(i, 2504);
                    else if (i == 9)
                        thirdSheet.SetColumnWidth(i, 3784);
                    else
                        thirdSheet.SetColumnWidth(i, 3272);
                }

                //详表图片画布
                NPOI.HSSF.UserModel.HSSFPatriarch patr = workbook.GetSheet("详表").CreateDrawingPatriarch() as NPOI.HSSF.UserModel.HSSFPatriarch;
                // Records are laid out two per block. An even i opens a block with a title, then a
                // unit line. An odd i, or the last record, closes it with a signature line and a
                // page mark. A full block is 2 + 1 + 6 + 6 + 1 = 16 rows.
                for (int i = 0; i < floodRiskDealList.Count; i++)
                {
                    // The block title merges two rows across columns 0 to 10. The unit line takes
                    // the third row.
                    if (i % 2 == 0)
                    {
                        //创建表头

                        thirdSheet.CreateRow(thirdSheetRowIndex);
                        // The title row is 28 pt high. Only the first of its two merged rows is
                        // given a row object.
                        thirdSheet.GetRow(thirdSheetRowIndex).Height = 28 * 20;
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(0).CellStyle = sixthCellCenterStyle;
                        thirdSheet.GetRow(thirdSheetRowIndex).GetCell(0).SetCellValue("防汛抢险处置记录表");
                        thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 0, 10));
                        thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 0, 10), NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);

                        // Adding 2 skips the merged title. The unit line then takes the next row,
                        // and the index moves past it.
                        thirdSheetRowIndex += 2;
                        thirdSheet.CreateRow(thirdSheetRowIndex);
                        thirdSheet.GetRow(thirdSheetRowIndex).Height = 20 * 20;
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(0).CellStyle = firstCellCenterStyle;
                        thirdSheet.GetRow(thirdSheetRowIndex).GetCell(0).SetCellValue("填报单位：                                                                       填报时间：");
                        thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 0, 10));
                        thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 0, 10), NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                        thirdSheetRowIndex++;
                    }
                    // Each record takes six rows in this order: label row, field-name row, value
                    // row, cause row, photo-label row and photo row. The index moves on by one
                    // after each row.
                    thirdSheet.CreateRow(thirdSheetRowIndex);
                    // In the first block the title is on rows 0 and 1 and the unit line on row 2.
                    // The first record fills rows 3 to 8 and the second record rows 9 to 14. The
                    // signature is on row 15, so the next block starts at row 16.
                    thirdSheet.GetRow(thirdSheetRowIndex).Height = 20 * 20;
                    for (int j = 0; j < 11; j++)
                    {
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    // The first record of a block shows the "序号" heading in column 0. The second
                    // record shows its own number there instead.
                    if (i % 2 == 0)
                    {
                        // For the first record of a block, the 序号 heading fills column 0 of the
                        // label row and the field-name row (rows 3 and 4 in the first block). The
                        // number itself goes on the value row below them.
                        thirdSheet.GetRow(thirdSheetRowIndex).GetCell(0).SetCellValue("序号");
                        thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 0, 0));
                        thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 0, 0), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    }
                    if (i % 2 == 1)
                    {
                        // For the second record, the number itself (for example 2) sits in column
                        // 0 of the label row and is merged down all six of its rows, rows 9 to 14
                        // in the first block.
                        thirdSheet.GetRow(thirdSheetRowIndex).GetCell(0).SetCellValue(i + 1);
                        thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 5, 0, 0));  //横向占用0列
                        thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 5, 0, 0), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    }
                    // In the label row, 警情详情 spans columns 1 to 4, 日期 spans 5 to 6 and 费用情况 spans
                    // 7 to 9. 备注 in column 10 is merged down into the field-name row.
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(1).SetCellValue("警情详情");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 4));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 4), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(5).SetCellValue("日期");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 5, 6));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 5, 6), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(7).SetCellValue("费用情况");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 7, 9));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 7, 9), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(10).SetCellValue("备注");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 10, 10));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 10, 10), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);

                    thirdSheetRowIndex++;
                    thirdSheet.CreateRow(thirdSheetRowIndex);
                    thirdSheet.GetRow(thirdSheetRowIndex).Height = 18 * 20;
                    for (int j = 0; j < 11; j++)
                    {
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    // Each record repeats its own field-name row. 具体位置 takes columns 1 and 2, and
                    // each of the other labels takes one column.
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(1).SetCellValue("具体位置");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 2));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 2), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(3).SetCellValue("积水面积");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 3, 3));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 3, 3), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(4).SetCellValue("积水深度");
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(5).SetCellValue("上报时间");
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(6).SetCellValue("到场时间");
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(7).SetCellValue("出动车次");
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(8).SetCellValue("出动人员");
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(9).SetCellValue("费用小计（元）");
                    thirdSheetRowIndex++;
                    thirdSheet.CreateRow(thirdSheetRowIndex);
                    thirdSheet.GetRow(thirdSheetRowIndex).Height = 18 * 20;
                    for (int j = 0; j < 11; j++)
                    {
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    // On the first record of a block, column 0 of the value row holds the number
                    // i + 1, and that cell is merged down four rows, through the photo row.
                    if (i % 2 == 0)
                    {
                        // In the first block, the number 1 goes in row 5 and is merged through row
                        // 8.
                        thirdSheet.GetRow(thirdSheetRowIndex).GetCell(0).SetCellValue(i + 1);  //横向占用4行
                        thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 3, 0, 0));
                    }
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 3), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    // The value row lines up with the field-name row column by column. The
                    // location takes columns 1 to 2, followed by area, depth, report time, arrival
                    // time, trips, staff and cost.
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(1).SetCellValue(floodRiskDealList[i].具体位置);
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 2));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 3), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(3).SetCellValue(floodRiskDealList[i].积水面积);  //积水面积
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(4).SetCellValue(floodRiskDealList[i].积水深度);  //积水深度
                    // The times are the yyyy/MM/dd HH:mm:ss text produced by
                    // GetFloodRiskDealListWithNoPaging.
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(5).SetCellValue(floodRiskDealList[i].上报时间);  //上报时间
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(6).SetCellValue(floodRiskDealList[i].到场时间);  //到场时间
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(7).SetCellValue(floodRiskDealList[i].出动车次);  //出动车次
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(8).SetCellValue(floodRiskDealList[i].出动人员);  //出动人员
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(9).SetCellValue(floodRiskDealList[i].费用);  //费用小计
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(10).SetCellValue("");//备注
                    thirdSheetRowIndex++;
                    thirdSheet.CreateRow(thirdSheetRowIndex);
                    thirdSheet.GetRow(thirdSheetRowIndex).Height = 18 * 20;

                    //创建第thirdSheetRowIndex行

                    for (int j = 0; j < 10; j++)
                    {
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    // The cause row labels columns 1 to 2 as 警情原因 and puts the event description,
                    // not the 积水原因 field, in columns 3 to 6. The 总结 label and its text fill
                    // columns 7 to 10.
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(1).SetCellValue("警情原因");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 2));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex + 1, 4, 5), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(3).SetCellValue(floodRiskDealList[i].事件描述);
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 3, 6));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 3, 6), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(7).SetCellValue("总结");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 7, 7));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 7, 7), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(8).SetCellValue(floodRiskDealList[i].总结);
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 8, 10));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 8, 10), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);



                    thirdSheetRowIndex++;
                    thirdSheet.CreateRow(thirdSheetRowIndex);
                    thirdSheet.GetRow(thirdSheetRowIndex).Height = 20 * 20;
                    for (int j = 0; j < 11; j++)
                    {
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    // The photo-label row has before over columns 1 to 4, during over 5 to 7 and
                    // after over 8 to 10. These spans match the picture areas in the next row.
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(1).SetCellValue("处置前");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 4));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 4), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(5).SetCellValue("处置中");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 5, 7));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 5, 7), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheet.GetRow(thirdSheetRowIndex).GetCell(8).SetCellValue("处置后");
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 8, 10));
                    thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 8, 10), NPOI.SS.UserModel.BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
                    thirdSheetRowIndex++;
                    thirdSheet.CreateRow(thirdSheetRowIndex);
                    // 110 * 20 gives a 110 pt row to hold the photos.
                    thirdSheet.GetRow(thirdSheetRowIndex).Height = 110 * 20;
                    for (int j = 0; j < 11; j++)
                    {
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(j).CellStyle = callTableStyle;
                    }
                    //向指定的单元格中插入图片
                    if (!string.IsNullOrWhiteSpace(floodRiskDealList[i].处置前照片))
                    {
                        // Only the text before the first comma is used as the file name, so a
                        // record with several photos shows just the first one. The name is
                        // appended to imgSrcUrl, the UploadFiles folder, which already ends in a
                        // backslash.
                        string[] listTemp1FileImg = floodRiskDealList[i].处置前照片.Split(',');  //通过分隔符拆分
                        try
                        {
                            // A missing or unreadable file is swallowed by the inner catch, so the
                            // record keeps an empty photo cell and the export goes on.
                            byte[] bytesSignImg = File.ReadAllBytes(string.Format("{0}{1}", imgSrcUrl, floodRiskDealList[i].处置前照片.Split(',')[0]));  //图片文件转换成二进制
                            // Every photo is registered as JPEG, whatever the file holds.
                            int picturenum = workbook.AddPicture(bytesSignImg, NPOI.SS.UserModel.PictureType.JPEG); //添加图片
                            // The anchor offsets use 1/1024 of a column width for x and 1/256 of a
                            // row height for y. Here the picture runs from column 1 plus 10/1024
                            // to column 4 plus 1010/1024, and from 10/256 to 240/256 of this row,
                            // so it nearly fills the merged cell.
                            NPOI.HSSF.UserModel.HSSFClientAnchor anchor = new NPOI.HSSF.UserModel.HSSFClientAnchor(10, 10, 1010, 240, 1, thirdSheetRowIndex, 4, thirdSheetRowIndex);  //图片插入位置
                            // patr is the sheet's single drawing layer, created once before the
                            // loop. Every picture on this sheet is placed through it.
                            NPOI.HSSF.UserModel.HSSFPicture pict = patr.CreatePicture(anchor, picturenum) as NPOI.HSSF.UserModel.HSSFPicture; //根据上面两点确认插入的位置
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入图片
                        }
                    }
                    // The merge is added whether or not a photo was placed, so the grid stays the
                    // same for every record.
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 1, 4));
                    if (!string.IsNullOrWhiteSpace(floodRiskDealList[i].处置中照片))
                    {
                        // The during photo goes through the same read, add and anchor steps as the
                        // before photo, in its own try block. A failure here does not affect the
                        // other two photos.
                        string[] listTemp2FileImg = floodRiskDealList[i].处置中照片.Split(',');  //通过分隔符拆分
                        try
                        {
                            byte[] bytesSignImg = File.ReadAllBytes(string.Format("{0}{1}", imgSrcUrl, floodRiskDealList[i].处置中照片.Split(',')[0]));  //图片文件转换成二进制
                            int picturenum = workbook.AddPicture(bytesSignImg, NPOI.SS.UserModel.PictureType.JPEG); //添加图片
                            // The "during" photo spans columns 5 to 7 and uses the same offsets as
                            // the "before" photo.
                            NPOI.HSSF.UserModel.HSSFClientAnchor anchor = new NPOI.HSSF.UserModel.HSSFClientAnchor(10, 10, 1010, 240, 5, thirdSheetRowIndex, 7, thirdSheetRowIndex);  //图片插入位置
                            NPOI.HSSF.UserModel.HSSFPicture pict = patr.CreatePicture(anchor, picturenum) as NPOI.HSSF.UserModel.HSSFPicture; //根据上面两点确认插入的位置
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入图片
                        }
                    }
                    // As with the before photo, the during area is merged whether or not its file
                    // was read.
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 5, 7));
                    if (!string.IsNullOrWhiteSpace(floodRiskDealList[i].处置后照片))
                    {
                        string[] listTemp3FileImg = floodRiskDealList[i].处置后照片.Split(',');  //通过分隔符拆分
                        try
                        {
                            byte[] bytesSignImg = File.ReadAllBytes(string.Format("{0}{1}", imgSrcUrl, floodRiskDealList[i].处置后照片.Split(',')[0]));  //图片文件转换成二进制
                            int picturenum = workbook.AddPicture(bytesSignImg, NPOI.SS.UserModel.PictureType.JPEG); //添加图片
                            // The "after" photo spans columns 8 to 10.
                            NPOI.HSSF.UserModel.HSSFClientAnchor anchor = new NPOI.HSSF.UserModel.HSSFClientAnchor(10, 10, 1010, 240, 8, thirdSheetRowIndex, 10, thirdSheetRowIndex);  //图片插入位置
                            NPOI.HSSF.UserModel.HSSFPicture pict = patr.CreatePicture(anchor, picturenum) as NPOI.HSSF.UserModel.HSSFPicture; //根据上面两点确认插入的位置
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入图片
                        }
                    }
                    // The after area, columns 8 to 10, is merged the same way. That completes the
                    // six rows of the record.
                    thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 8, 10));
                    // The index now points past the photo row, where either the signature line or
                    // the next record begins.
                    thirdSheetRowIndex++;
                    // The last record closes the block even when its index is even. A single final
                    // record then still gets a signature line and a page mark.
                    if (i % 2 == 1 || i + 1 == floodRiskDealList.Count)
                    {
                        // In a block with two records, this is the block's 16th row: row 15 in the
                        // first block.
                        thirdSheet.CreateRow(thirdSheetRowIndex);
                        thirdSheet.GetRow(thirdSheetRowIndex).Height = 20 * 20;
                        // The signature line uses the left-aligned bold style. The borders of its
                        // merged area are then set to none.
                        thirdSheet.GetRow(thirdSheetRowIndex).CreateCell(0).CellStyle = firstCellCenterStyle;
                        thirdSheet.GetRow(thirdSheetRowIndex).GetCell(0).SetCellValue("填表人：                                                                           审核人：");
                        thirdSheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 0, 10));
                        thirdSheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(thirdSheetRowIndex, thirdSheetRowIndex, 0, 10), NPOI.SS.UserModel.BorderStyle.None, NPOI.HSSF.Util.HSSFColor.Black.Index);
                        // The page mark is set at the signature row, so each two-record block
                        // prints as its own page.
                        SetPageSymbol(thirdSheet, thirdSheetRowIndex);
                        thirdSheetRowIndex++;
                    }
                }
                //打印设置
                SetPrintStyle(firstSheet);
                // Print settings are applied to each of the four sheets only after all rows,
                // merges and page marks exist.
                SetPrintStyle(sepcialDistributionSheet);
                SetPrintStyle(secondSheet);
                SetPrintStyle(thirdSheet);
                #endregion

                // FileMode.Create replaces any file of the same name. The GUID folder keeps names
                // unique per call.
                FileStream fileStream = new FileStream(srcExcelPath, FileMode.Create);
                // HSSFWorkbook writes the binary .xls format, which matches the file name's
                // extension.
                workbook.Write(fileStream);
                fileStream.Close();

                // The path is added only after a successful write. On failure the caller gets an
                // empty list together with the status code and message.
                result.Add(dlExcelPath);
            }
            catch (Exception ex)
            {
                // 13002 replaces whatever status the inner queries set. errMsg carries the
                // exception text, for example the parse error from a bad date.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            // After a successful write, statusCode and errMsg are the values left by the last list
            // query, so they can read 1008 even when a path is returned. The workbook is built
            // with all four sheets even when the list is empty.
            return result;

        }
    }
}
