/*
 * Reads periodic drainage-facility inspection records from the database and can export the manhole
 * records as a printable Excel sheet. Both list methods build a select over one table and append
 * the shared filter from GetConditionSql. They take the total count from that unpaged query, then
 * either wrap it in a paged query or sort it by ID descending, and map each row to an info object.
 * The export calls the manhole list with page size zero to get every matching row, then writes
 * them two per printed page with title, header and signer rows, embedding each record's first
 * photo. Outcomes are reported through the statusCode and errMsg out parameters.
 */
using CityServer.Lawer;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace CityServer.Maintenance.PeldaVex
{
    public partial class StatisticsManageOper
    {

        /// <summary>
        /// 分页获取检查井巡查设施信息列表（排水设施检查-检查井定期巡查）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CheckWellPatrolInfo> GetCheckWellDrainageFacilityList(int pageSize, int pageIndex, string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease, out int totalNum, out string statusCode, out string errMsg)
        {
            // "0000" is the success code; it stays unless the query below fails, so callers can
            // test it without checking the list.
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;

            string tableName = "";

            List<CheckWellPatrolInfo> plist = new List<CheckWellPatrolInfo>();

            // The "where 1=1" tail lets GetConditionSql append every filter with a leading "and"
            // no matter which filters are present.
            tableName = "select * from 检查井定期巡查表 where 1=1 ";

            //条件Sql
            tableName += GetConditionSql(dateFrom, dateTo, station, location, department, patrolMan, isDisease);

            // The count is taken from the filtered but unpaged query, so totalNum is the number of
            // all matching records, not just those on the requested page.
            totalNum = DataBaseHelper.GetRecordCount(tableName, out errMsg);

            //带分页查询的Sql
            if (pageSize > 0 && pageIndex > 0)
            {
                // Example: pageSize 10 and pageIndex 2 give startRow 11 and endRow 21, which
                // GetPagedQuerySql2 receives together with "ID" as the order column.
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                tableName = DataBaseHelper.GetPagedQuerySql2(tableName, "ID", startRow, endRow, true);
            }
            else
            {
                // A page size or page index of zero or less means no paging, and every matching
                // row comes back newest ID first; the export relies on this.
                tableName += " order by ID desc";
            }

            // errMsg is assigned again here, so only the error from this query decides the check
            // below.
            DataTable dt = DataBaseHelper.ExecuteDataTable(tableName, out errMsg);

            // A null table or any error text maps to code "1008" with a fixed message and returns
            // the still-empty list.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return plist;
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    CheckWellPatrolInfo plan = new CheckWellPatrolInfo();
                    plan.ID = DBTool.ToInt(item["ID"]);
                    plan.位置 = DBTool.ToString(item["位置"]);
                    // The 井号 field is filled from the GIS编号 column, and the photo, inspector and
                    // time fields come from 井内拍摄, 反馈人 and 反馈时间.
                    plan.井号 = DBTool.ToString(item["GIS编号"]);
                    plan.GIS坐标 = DBTool.ToString(item["GIS坐标"]);
                    plan.水至路面 = DBTool.ToDouble(item["水至路面"]);
                    plan.水位 = DBTool.ToDouble(item["水位"]);
                    plan.带压高度 = DBTool.ToDouble(item["带压高度"]);
                    plan.病害 = DBTool.ToString(item["病害"]);
                    plan.照片 = DBTool.ToString(item["井内拍摄"]);
                    plan.运行状况 = DBTool.ToString(item["运行状况"]);
                    plan.检查人员 = DBTool.ToString(item["反馈人"]);


                    // Paged calls use DBTool's default date format, while the unpaged call made by
                    // the export gets the full date and time to the second.
                    if (pageSize > 0 && pageIndex > 0)
                    {
                        plan.检查时间 = DBTool.ToDateString(item["反馈时间"]);
                    }
                    else
                    {
                        plan.检查时间 = DBTool.ToDateString(item["反馈时间"], "yyyy/MM/dd HH:mm:ss");
                    }
                    plan.备注 = DBTool.ToString(item["备注"]);

                    plist.Add(plan);
                }
            }

            return plist;
        }
        /// <summary>
        /// 导出检查井定期检查记录表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="station"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<string> ExportCheckWellDrainageFacilityUrl(string dateFrom, string dateTo, string station, string location, string department, string patrolMan, string isDisease, out string statusCode, out string errMsg)
        {
            // These defaults are overwritten by the list call inside the try block and again by
            // the catch if writing the workbook throws.
            statusCode = "0000";
            errMsg = "";
            List<string> urlProcess = new List<string>();
            string filePath = "";
            // A fresh GUID folder per export keeps two exports from writing to the same fixed file
            // name.
            string guid = System.Guid.NewGuid().ToString();
            string relPath1 = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;
            // The output root is found by applying GetParent twice to the application base
            // directory, and BootPath below is built the same way, so both depend on where the
            // application is deployed.
            filePath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + relPath1;
            if (!Directory.Exists(filePath))
                Directory.CreateDirectory(filePath);

            // strFileAll is the absolute path written to disk, and strFileRelPath1 is the relative
            // form returned to the caller.
            string strFileAll = filePath + @"\检查井定期检查记录表.xls";
            string strFileRelPath1 = relPath1 + @"\检查井定期检查记录表.xls";
            // Photo names stored on each record are resolved against this uploads folder when the
            // pictures are embedded.
            string BootPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            try
            {
                // HSSFWorkbook produces the legacy binary .xls format, which matches the file
                // extension above.
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";        //填加xls文件作者信息
                si.LastAuthor = "TalsaRa";    //填加xls文件最后保存者信息
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;
                hssfworkbook.SummaryInformation = si;

                // This bold 12-point centred style is the base that styledata copies through
                // CloneStyleFrom.
                HSSFCellStyle style = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                HSSFFont font = (HSSFFont)hssfworkbook.CreateFont();
                font.Boldweight = (short)FontBoldWeight.Bold;
                font.FontName = "宋体";
                font.FontHeightInPoints = (short)12;
                style.Alignment = HorizontalAlignment.Center;
                style.VerticalAlignment = VerticalAlignment.Center;
                style.WrapText = true;
                style.SetFont(font);
                HSSFCellStyle style1 = style;
                HSSFCellStyle style2 = style;
                style.BorderBottom = style.BorderLeft = BorderStyle.Thin;
                style2.BorderRight = style.BorderTop = style2.BorderLeft;
                // styledata is the left-aligned copy used for the single-cell "填报单位" and "填表人"
                // rows, which span the full width.
                HSSFCellStyle styledata = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                styledata.CloneStyleFrom(style);
                styledata.Alignment = HorizontalAlignment.Left;

                HSSFCellStyle stylecolor = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                stylecolor.CloneStyleFrom(style);
                stylecolor.FillForegroundColor = 22;
                stylecolor.FillPattern = FillPattern.LeastDots;
                stylecolor.FillBackgroundColor = 22;

                HSSFCellStyle stylecolordata = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                stylecolordata.CloneStyleFrom(stylecolor);
                HSSFCellStyle style3 = stylecolordata;
                HSSFCellStyle style4 = style3;
                style3.BorderBottom = style4.BorderLeft = BorderStyle.None;
                style4.BorderRight = style3.BorderTop = style4.BorderLeft;

                // styleh3 is the 10-point bordered, centred and wrapping style shared by every
                // header cell and data cell of the sheet.
                HSSFCellStyle styleh3 = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                HSSFFont fonth3 = (HSSFFont)hssfworkbook.CreateFont();
                fonth3.FontName = "仿宋";
                fonth3.FontHeightInPoints = (short)10;

                HSSFCellStyle styleh3data1 = styleh3;
                HSSFCellStyle styleh3data2 = styleh3;
                styleh3.BorderBottom = styleh3.BorderLeft = BorderStyle.Thin;
                styleh3data2.BorderRight = styleh3.BorderTop = styleh3data2.BorderLeft;
                styleh3.WrapText = true;
                styleh3.Alignment = HorizontalAlignment.Center;
                styleh3.VerticalAlignment = VerticalAlignment.Center;
                styleh3.SetFont(fonth3);

                HSSFCellStyle styleh3datanoboder = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                styleh3datanoboder.CloneStyleFrom(styleh3);
                HSSFCellStyle styleh3datanoboder2 = styleh3datanoboder;
                HSSFCellStyle styleh3datanoboder3 = styleh3datanoboder2;
                styleh3datanoboder3.BorderBottom = styleh3datanoboder3.BorderLeft = BorderStyle.None;
                styleh3datanoboder2.BorderRight = styleh3datanoboder.BorderTop = styleh3datanoboder2.BorderLeft;

                // This 20-point centred style is applied only to the title cell at the top of each
                // printed page.
                HSSFCellStyle styleh3datanoboder4 = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                HSSFFont fonth3datanoboder4 = (HSSFFont)hssfworkbook.CreateFont();
                fonth3datanoboder4.FontName = "黑体";
                fonth3datanoboder4.FontHeightInPoints = (short)20;

                HSSFCellStyle styleh3datanoboder5 = styleh3datanoboder4;
                HSSFCellStyle styleh3datanoboder6 = styleh3datanoboder5;
                styleh3datanoboder4.BorderBottom = styleh3datanoboder4.BorderLeft = BorderStyle.None;
                styleh3datanoboder6.BorderRight = styleh3datanoboder4.BorderTop = styleh3datanoboder6.BorderLeft;
                styleh3datanoboder4.WrapText = true;
                styleh3datanoboder4.Alignment = HorizontalAlignment.Center;
                styleh3datanoboder4.VerticalAlignment = VerticalAlignment.Center;
                styleh3datanoboder4.SetFont(fonth3datanoboder4);


                int index = 0;
                HSSFSheet sheet1 = (HSSFSheet)hssfworkbook.CreateSheet("详表-检查井");
                int totalNum = 0;
                // Passing 0 for both page arguments takes the unpaged branch, so every record
                // matching the filters is exported in descending ID order; on a query failure
                // plist is empty and statusCode is "1008".
                List<CheckWellPatrolInfo> plist = GetCheckWellDrainageFacilityList(0, 0, dateFrom, dateTo, station, location, department, patrolMan, isDisease, out totalNum, out statusCode, out errMsg);

                // A single drawing patriarch is created for the sheet, and every embedded photo is
                // attached to it.
                HSSFPatriarch patriarch = (HSSFPatriarch)((HSSFSheet)hssfworkbook.GetSheet("详表-检查井")).CreateDrawingPatriarch();
                // NPOI column widths are in 1/256 of a character width; all 13 columns, indexes 0
                // to 12, are set because every merged row spans that range.
                for (int j = 0; j < 13; j++)
                {
                    if (j == 0)
                        sheet1.SetColumnWidth(j, 1736);
                    else if (j == 1 || j == 2)
                        sheet1.SetColumnWidth(j, 3016);
                    else if (j == 3 || j == 4 || j == 5)
                        sheet1.SetColumnWidth(j, 2248);
                    else
                        sheet1.SetColumnWidth(j, 2760);
                }

                // Each printed page holds two records; for the first page the rows are title 0–3,
                // unit row 4, header rows 5–6, records 7–8 and footer 9, so the next page starts
                // at row 10.
                for (int i = 0; i < plist.Count; i++)
                {
                    // Even-indexed records open a new page, so the title and column headers repeat
                    // before records 0, 2, 4 and so on.
                    if (i % 2 == 0)
                    {
                        // The title is written into one cell and then merged across four rows and
                        // all 13 columns, which is why index advances by 4.
                        sheet1.CreateRow(index);
                        sheet1.GetRow(index).Height = 440;
                        sheet1.GetRow(index).CreateCell(0).CellStyle = styleh3datanoboder4;
                        sheet1.GetRow(index).GetCell(0).SetCellValue("排水设施定期检查记录表\n(详表一:检查井)");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 3, 0, 12));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 3, 0, 12), BorderStyle.None, 8);
                        index = index + 4;

                        // The unit and time line is a single text cell merged across the whole
                        // width, with the spacing held inside the string.
                        sheet1.CreateRow(index);
                        sheet1.GetRow(index).Height = 480;
                        sheet1.GetRow(index).CreateCell(0).CellStyle = styledata;
                        sheet1.GetRow(index).GetCell(0).SetCellValue("填报单位：                                                                           填报时间：");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 0, 12));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 0, 12), BorderStyle.None, 8);
                        index = index + 1;

                        // The header uses two rows: single-level columns are merged vertically
                        // across both rows, and grouped columns are merged horizontally on the
                        // first row.
                        sheet1.CreateRow(index);
                        sheet1.GetRow(index).Height = 720;
                        for (int j = 0; j < 13; j++)
                        {
                            sheet1.GetRow(index).CreateCell(j).CellStyle = styleh3;
                        }
                        sheet1.GetRow(index).GetCell(0).SetCellValue("序号");
                        // Row heights are in twips, 1/20 of a point, so 720 here is 36 points.
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 0, 0));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 0, 0), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(1).SetCellValue("位置");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 1, 1));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 1, 1), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(2).SetCellValue("井号");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 2, 2));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 2, 2), BorderStyle.Thin, 8);

                        // "水位情况" spans columns 3–5 on the first header row, and its three
                        // sub-columns are labelled on the second header row.
                        sheet1.GetRow(index).GetCell(3).SetCellValue("水位情况");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 3, 5));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 3, 5), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).CreateCell(6).CellStyle = styleh3;
                        sheet1.GetRow(index).GetCell(6).SetCellValue("设施问题");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 6, 8));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 6, 8), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(9).SetCellValue("运行状况");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 9, 9));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 9, 9), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(10).SetCellValue("检查时间");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 10, 10));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 10, 10), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(11).SetCellValue("检查人员");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 11, 11));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 11, 11), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(12).SetCellValue("备注");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index + 1, 12, 12));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index + 1, 12, 12), BorderStyle.Thin, 8);
                        index++;
                        // Every cell of the second header row is created with styleh3 so that
                        // borders also appear under the vertically merged headers above.
                        sheet1.CreateRow(index);
                        sheet1.GetRow(index).Height = 720;

                        for (int j = 0; j < 13; j++)
                        {
                            sheet1.GetRow(index).CreateCell(j).CellStyle = styleh3;
                        }
                        sheet1.GetRow(index).GetCell(3).SetCellValue("水至路面");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 3, 3));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 3, 3), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(4).SetCellValue("水位");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 4, 4));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 4, 4), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(5).SetCellValue("带压高度");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 5, 5));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 5, 5), BorderStyle.Thin, 8);

                        sheet1.GetRow(index).GetCell(6).SetCellValue("病害");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 6, 6));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 6, 6), BorderStyle.Thin, 8);

                        // "照片" covers columns 7 and 8, which matches the two columns each picture
                        // anchor spans in the data rows.
                        sheet1.GetRow(index).GetCell(7).SetCellValue("照片");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 7, 8));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 7, 8), BorderStyle.Thin, 8);
                        index = index + 1;

                    }
                    // Record rows are 3000 twips (150 points) tall so that the embedded photo has
                    // room.
                    sheet1.CreateRow(index);
                    sheet1.GetRow(index).Height = 3000;


                    for (int j = 0; j < 13; j++)
                    {
                        sheet1.GetRow(index).CreateCell(j).CellStyle = styleh3;
                    }
                    // The serial number is i + 1, so numbering runs on across pages rather than
                    // restarting at each title.
                    sheet1.GetRow(index).GetCell(0).SetCellValue(i + 1);
                    sheet1.AddMergedRegion(new CellRangeAddress(index, index, 0, 0));
                    sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 0, 0), BorderStyle.Thin, 8);

                    sheet1.GetRow(index).GetCell(1).SetCellValue(plist[i].位置);

                    sheet1.GetRow(index).GetCell(2).SetCellValue(plist[i].井号);

                    // The water readings are written as numbers, taken from the double fields of
                    // the record.
                    sheet1.GetRow(index).GetCell(3).SetCellValue(plist[i].水至路面);

                    sheet1.GetRow(index).GetCell(4).SetCellValue(plist[i].水位);

                    sheet1.GetRow(index).GetCell(5).SetCellValue(plist[i].带压高度);

                    sheet1.GetRow(index).GetCell(6).SetCellValue(plist[i].病害);

                    #region 外部添加图片
                    // Only the first name in a comma-separated photo list is used; a record with
                    // no photo leaves columns 7–8 blank.
                    if (!string.IsNullOrWhiteSpace(plist[i].照片))
                    {
                        try
                        {
                            // The file name is appended directly to BootPath, so stored photo
                            // names must be relative to the uploads folder.
                            byte[] bytes = System.IO.File.ReadAllBytes(string.Format("{0}{1}", BootPath, plist[i].照片.Split(',')[0]));
                            // The image bytes are registered as JPEG whatever the real file
                            // format.
                            int pictureIdx = hssfworkbook.AddPicture(bytes, NPOI.SS.UserModel.PictureType.JPEG);
                            // 图片放置的位置和大小设置，四个值分别是：
                            //      图片左边缘距离当前单元格左边缘的距离
                            //      图片上边缘距离当前单元格上边缘的距离
                            //      图片右边缘距离（当前+offsetCol）个单元格左边缘的距离
                            //      图片下边缘距离（当前+offsetRow）个单元格上边缘的距离
                            NPOI.HSSF.UserModel.HSSFClientAnchor anchor = new NPOI.HSSF.UserModel.HSSFClientAnchor(10, 10, 1010, 240, 7, index, 8, index);//offsetColumn为0时 不能超过权限在加一列CELL 否则图片将会空缺一个CELL空间
                            // The anchor puts the picture from column 7 to column 8 in the current
                            // row; HSSF anchor offsets are in 1/1024 of a column width
                            // horizontally and 1/256 of a row height vertically. Any error while
                            // loading or placing one photo is caught here, so the record row is
                            // still written.
                            NPOI.HSSF.UserModel.HSSFPicture pict = (NPOI.HSSF.UserModel.HSSFPicture)patriarch.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    // Columns 7–8 are merged for every record, with or without a picture, so the
                    // layout stays the same under the "照片" header.
                    sheet1.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(index, index, 7, 8));
                    #endregion


                    sheet1.GetRow(index).GetCell(9).SetCellValue(plist[i].运行状况);

                    sheet1.GetRow(index).GetCell(10).SetCellValue(plist[i].检查时间);

                    sheet1.GetRow(index).GetCell(11).SetCellValue(plist[i].检查人员);

                    sheet1.GetRow(index).GetCell(12).SetCellValue(plist[i].备注);

                    // index always points at the next empty row, which the footer and the next
                    // page's title rely on.
                    index = index + 1;

                    // The signer footer closes a page after every second record, or after the last
                    // record when the count is odd, so a final single-record page still gets a
                    // footer.
                    if (i % 2 == 1 || i + 1 == plist.Count)
                    {

                        sheet1.CreateRow(index);
                        sheet1.GetRow(index).Height = 480;
                        sheet1.GetRow(index).CreateCell(0).CellStyle = styledata;
                        sheet1.GetRow(index).GetCell(0).SetCellValue("填表人：                                                                              审核人：");
                        sheet1.AddMergedRegion(new CellRangeAddress(index, index, 0, 12));
                        sheet1.SetEnclosedBorderOfRegion(new CellRangeAddress(index, index, 0, 12), BorderStyle.None, 8);

                        // SetPageSymbol gets the footer row index, which is the last row of the
                        // current printed page.
                        SetPageSymbol(sheet1, index);

                        index = index + 1;
                    }
                }

                // Print settings are applied once, after all rows exist.
                SetPrintStyle(sheet1);

                // FileMode.Create overwrites an existing file, although the GUID folder is new for
                // each call.
                FileStream file = new FileStream(strFileAll, FileMode.Create);
                hssfworkbook.Write(file);
                file.Close();
                // The relative path is added only after the file is written; on any exception the
                // list returned is empty and the catch sets the code.
                urlProcess.Add(strFileRelPath1);

            }
            catch (Exception ex)
            {
                // "13002" marks a failure anywhere in building or writing the workbook, and errMsg
                // carries the exception's message.
                statusCode = "13002";
                errMsg = ex.Message;
            }

            return urlProcess;
        }

        /// <summary>
        /// 分页获取排水设施检查(管道、闸阀)巡查设施信息列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="location"></param>
        /// <param name="department"></param>
        /// <param name="patrolMan"></param>
        /// <param name="isDisease"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DrainageFacilityPatrolInfo> GetDrainageFacilityList(int pageSize, int pageIndex, string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, string deviceType
            , out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            totalNum = 0;

            string tableName = "";

            List<DrainageFacilityPatrolInfo> plist = new List<DrainageFacilityPatrolInfo>();

            // deviceType picks the source table: "管道" selects the pipe table and "闸阀" the valve
            // table, compared exactly and case-sensitively.
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                if (deviceType.Equals("管道"))
                {
                    tableName = "select * from 管道定期检查记录表 where 1=1 ";
                }
                if (deviceType.Equals("闸阀"))
                {
                    tableName = "select * from 闸阀定期检查记录表 where 1=1 ";
                }
            }

            //条件Sql
            tableName += GetConditionSql(dateFrom, dateTo, "", location, department, patrolMan, isDisease);

            // As in the manhole list, this count covers all filtered rows before paging, and the
            // station filter is passed as an empty string.
            totalNum = DataBaseHelper.GetRecordCount(tableName, out errMsg);

            //带分页查询的Sql
            if (pageSize > 0 && pageIndex > 0)
            {
                // The paging arithmetic is the same as above, e.g. pageSize 20 and pageIndex 1
                // give startRow 1 and endRow 21.
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * pageIndex + 1;
                tableName = DataBaseHelper.GetPagedQuerySql2(tableName, "ID", startRow, endRow, true);
            }
            else
            {
                tableName += " order by ID desc";
            }

            DataTable dt = DataBaseHelper.ExecuteDataTable(tableName, out errMsg);

            // The same "1008" mapping applies, so callers of both list methods handle errors in
            // one way.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return plist;
            }

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    DrainageFacilityPatrolInfo plan = new DrainageFacilityPatrolInfo();
                    plan.ID = DBTool.ToInt(item["ID"]);
                    plan.位置 = DBTool.ToString(item["位置"]);
                    // Here the GIS number goes into 编号, and the photo column is 拍照 rather than the
                    // manhole table's 井内拍摄.
                    plan.编号 = DBTool.ToString(item["GIS编号"]);
                    plan.GIS坐标 = DBTool.ToString(item["GIS坐标"]);
                    plan.病害 = DBTool.ToString(item["病害"]);
                    plan.照片 = DBTool.ToString(item["拍照"]);
                    plan.处置建议 = DBTool.ToString(item["处置建议"]);
                    plan.检查人员 = DBTool.ToString(item["反馈人"]);
                    // The inspection time always uses DBTool's default date format, because no
                    // export path here needs the full timestamp.
                    plan.检查时间 = DBTool.ToDateString(item["反馈时间"]);
                    plan.备注 = DBTool.ToString(item["备注"]);
                    plist.Add(plan);
                }
            }

            return plist;
        }

    }
}
