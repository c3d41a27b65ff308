/*
 * Builds an .xls report of per-person equipment maintenance scores for a date range and station,
 * and saves it in a new GUID-named folder under a BufFile\OutFiles\DownLoadFiles\ExportExcel tree.
 * The rows come from GetEquipmentMaintanceInfo. The sheet has a title in row 0, a two-row header
 * in rows 1–2 and one data row per item from row 3 on. The method reports its outcome through
 * statusCode and errMsg, and returns the file's path relative to the folder that holds that tree.
 */
using System;
using NPOI;
using System.IO;
using NPOI.HSSF.UserModel;//工作簿



using NPOI.SS.UserModel;
using NPOI.SS.Util;


using NPOI.HPSF;
using NPOI.POIFS;
using Peldavia.MapGISCitySvr.CaseManage.Common.DataAccess;
using Peldavia.MapGISCitySvr.CaseManage.Common.BussinessLogic;
using NPOI.HSSF.Util;
using CityWorkFlow.Common;

namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {
        /// <summary>
        /// Returns "" with statusCode "0001" when there are no rows, and creates no folder or file
        /// in that case. If writing fails, statusCode is "13002" and errMsg holds the exception
        /// message, but the relative path is still returned. Callers must therefore check
        /// statusCode to know whether the file exists. On success, statusCode and errMsg are the
        /// values left by the data fetch.
        /// </summary>
        public string ExportEquipmentMaintanceInfo(string dateFrom, string dateTo, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // This call assigns both out parameters, so the defaults set just above are replaced
            // by whatever the fetch reports.
            var itemList = GetEquipmentMaintanceInfo(dateFrom, dateTo, station, out statusCode, out errMsg);
            if (itemList.Count == 0)
            {
                statusCode = "0001";
                return "";
            }

            string sndPath = "";
            // A fresh GUID gives each export its own folder, so two exports with the same fixed
            // file name never write over each other.
            string guid = Guid.NewGuid().ToString();
            string downloadPath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + guid;
            // When BaseDirectory ends with a separator, the first GetParent only trims that
            // separator and the second moves up one level. For example, "D:\site\bin\" becomes
            // "D:\site\bin" and then "D:\site", so the folder becomes
            // "D:\site\BufFile\...\<guid>".
            sndPath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + downloadPath;
            if (!Directory.Exists(sndPath))
                Directory.CreateDirectory(sndPath);
            string filename = "设备维护激励积分报表.xls";

            // rslstxtfile is the absolute path used for writing. rslstxtpath is the same location
            // relative to the root computed above, and it is the value returned to the caller.
            string rslstxtfile = sndPath + @"\" + filename;
            string rslstxtpath = downloadPath + @"\" + filename;

            try
            {
                //创建Excel文件的对象        
                HSSFWorkbook book = new HSSFWorkbook();
                #region 属性设置
                //添加一个文档信息
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                // These document properties go into the .xls summary streams and do not affect the
                // cell content.
                dsi.Company = "ExampleSoft";
                book.DocumentSummaryInformation = dsi;
                //添加一个摘要信息
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                book.SummaryInformation = si;
                #endregion

                //添加一个工作表
                HSSFSheet sheet = book.CreateSheet("Sheet1") as HSSFSheet;
                //添加第一行字体定义
                HSSFCellStyle headStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont headfont = book.CreateFont() as HSSFFont;
                // Boldweight takes a short, so the enum value is converted before it is assigned.
                headfont.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                headfont.FontName = "宋体";
                headfont.FontHeightInPoints = 12;
                headStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                headStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                headStyle.WrapText = true;
                headStyle.SetFont(headfont);
                // The chained assignment gives all four edges a thin border; styles cloned from
                // this one inherit those borders.
                headStyle.BorderBottom = headStyle.BorderLeft = headStyle.BorderRight = headStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

                //添加第二行字体定义（表头）
                HSSFCellStyle headStyle2 = book.CreateCellStyle() as HSSFCellStyle;
                headStyle2.CloneStyleFrom(headStyle);
                headStyle2.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;

                //添加统计字体定义
                HSSFCellStyle headStyle3 = book.CreateCellStyle() as HSSFCellStyle;
                headStyle3.CloneStyleFrom(headStyle);
                // Header cells use a 25% grey fill with the LeastDots pattern, on top of the bold,
                // centred, bordered base style.
                headStyle3.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                headStyle3.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                headStyle3.FillBackgroundColor = HSSFColor.Grey25Percent.Index;

                //添加统计字体文件定义
                HSSFCellStyle headStyle4 = book.CreateCellStyle() as HSSFCellStyle;
                headStyle4.CloneStyleFrom(headStyle3);
                headStyle4.BorderBottom = headStyle4.BorderLeft = headStyle4.BorderRight = headStyle4.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //添加数据字体定义
                HSSFCellStyle dataStyle = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont dataFont = book.CreateFont() as HSSFFont;
                dataFont.FontName = "宋体";
                dataFont.FontHeightInPoints = 10;
                dataStyle.BorderBottom = dataStyle.BorderLeft = dataStyle.BorderRight = dataStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                dataStyle.WrapText = true;
                dataStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                dataStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                dataStyle.SetFont(dataFont);

                // This style keeps the centred alignment and 10-point font cloned from dataStyle,
                // and removes only the borders. Every data cell uses it.
                HSSFCellStyle dataStyleLeft = book.CreateCellStyle() as HSSFCellStyle;
                dataStyleLeft.CloneStyleFrom(dataStyle);
                dataStyleLeft.BorderBottom = dataStyleLeft.BorderLeft = dataStyleLeft.BorderRight = dataStyleLeft.BorderTop = NPOI.SS.UserModel.BorderStyle.None;
                // num is the index of the row being written. It moves through the title row 0,
                // header rows 1 and 2, and then one row per item.
                int num = 0;

               

                #region  文件头部 文件标题

                //合并标题
                sheet.CreateRow(0).CreateCell(0).CellStyle = headStyle;
                sheet.GetRow(0).GetCell(0).SetCellValue("设备维护激励积分报表");
                // Merging columns 0–11 makes the title span all twelve report columns.
                sheet.AddMergedRegion(new CellRangeAddress(0, 0, 0, 11));

                #endregion
                #region 表头区域 表头

                num++;
                sheet.CreateRow(num).CreateCell(0).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(0).SetCellValue("序号");
                // Headings that have no sub-heading merge down through both header rows (num to
                // num+1). Grouped headings instead merge across their columns in this row only.
                sheet.AddMergedRegion(new CellRangeAddress(num, num + 1, 0, 0));
                sheet.GetRow(num).CreateCell(1).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(1).SetCellValue("维修人员");
                sheet.AddMergedRegion(new CellRangeAddress(num, num + 1, 1, 1));
                sheet.GetRow(num).CreateCell(2).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(2).SetCellValue("民用户维护积分");
                sheet.AddMergedRegion(new CellRangeAddress(num, num + 1, 2, 2));
                sheet.GetRow(num).CreateCell(3).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(3).SetCellValue("点火积分");
                // This merge spans columns 3–5. Cells 4 and 5 are never created in this row, so
                // only cell 3's text and style show across the merged area.
                sheet.AddMergedRegion(new CellRangeAddress(num, num, 3, 5));
                sheet.GetRow(num).CreateCell(6).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(6).SetCellValue("表具送检");
                sheet.AddMergedRegion(new CellRangeAddress(num, num + 1, 6, 6));
                sheet.GetRow(num).CreateCell(7).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(7).SetCellValue("工商户维护积分");
                sheet.AddMergedRegion(new CellRangeAddress(num, num, 7, 10));

                sheet.GetRow(num).CreateCell(11).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(11).SetCellValue("合计积分");
                sheet.AddMergedRegion(new CellRangeAddress(num, num + 1, 11, 11));

                #endregion
                #region 表头2区域 表头

                num++;
                // Row 2 creates only the sub-heading cells 3–5 and 7–10. Columns 0, 1, 2, 6 and 11
                // in this row are covered by the vertical merges made from row 1.
                sheet.CreateRow(num).CreateCell(3).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(3).SetCellValue("70m³/h及以下");

                sheet.GetRow(num).CreateCell(4).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(4).SetCellValue("70m³/h以上300m³/h以下");

                sheet.GetRow(num).CreateCell(5).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(5).SetCellValue("300m³/h及以上");

                sheet.GetRow(num).CreateCell(7).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(7).SetCellValue("调压器维护积分");

                sheet.GetRow(num).CreateCell(8).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(8).SetCellValue("安检积分");

                sheet.GetRow(num).CreateCell(9).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(9).SetCellValue("过滤器维护积分");

                sheet.GetRow(num).CreateCell(10).CellStyle = headStyle3;
                sheet.GetRow(num).GetCell(10).SetCellValue("阀门维护积分");

                #endregion
                #region 数据区域

                // Data begins at row 3, just after the two header rows.
                num++;
                //绑定数据
                for (var i = 0; i < itemList.Count; i++)
                {
                    // The sequence number starts at 1 and is written as text, not as a numeric
                    // cell.
                    var number = (i + 1).ToString();
                    var logInfo = itemList[i];
                    // The field order written here must match the twelve header columns. Columns
                    // 3–5 hold the three ignition brackets, and columns 7–10 hold the four
                    // sub-scores of the commercial-user group.
                    sheet.CreateRow(num).CreateCell(0).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(0).SetCellValue(number);
                    sheet.GetRow(num).CreateCell(1).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(1).SetCellValue(logInfo.维修人员);
                    sheet.GetRow(num).CreateCell(2).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(2).SetCellValue(logInfo.民用户维护积分);
                    sheet.GetRow(num).CreateCell(3).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(3).SetCellValue(logInfo.点火1档积分);
                    sheet.GetRow(num).CreateCell(4).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(4).SetCellValue(logInfo.点火2档积分);
                    sheet.GetRow(num).CreateCell(5).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(5).SetCellValue(logInfo.点火3档积分);
                    sheet.GetRow(num).CreateCell(6).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(6).SetCellValue(logInfo.表具送检积分);
                    sheet.GetRow(num).CreateCell(7).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(7).SetCellValue(logInfo.调压器维护积分);
                    sheet.GetRow(num).CreateCell(8).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(8).SetCellValue(logInfo.安检积分);
                    sheet.GetRow(num).CreateCell(9).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(9).SetCellValue(logInfo.过滤器维护积分);
                    sheet.GetRow(num).CreateCell(10).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(10).SetCellValue(logInfo.阀门维护积分);
                    sheet.GetRow(num).CreateCell(11).CellStyle = dataStyleLeft;
                    sheet.GetRow(num).GetCell(11).SetCellValue(logInfo.合计积分);
                    // Advancing after each item means the first item goes to row 3, and the last
                    // of n items goes to row n+2.
                    num++;

                }

                #endregion

                // FileMode.Create creates the file or truncates an existing one. Since the folder
                // is new, it is always a fresh file here.
                FileStream file = new FileStream(rslstxtfile, FileMode.Create);
                book.Write(file);
                file.Close();
            }
            catch (Exception ex)
            {
                // Any exception from building or writing the workbook is reported through this
                // code and its message, and is not rethrown.
                statusCode = "13002";
                errMsg = ex.Message;
            }

            // This relative path starts with a backslash and points at the GUID folder and file
            // name, even when the write above has failed.
            return rslstxtpath;
        }
    }
}
