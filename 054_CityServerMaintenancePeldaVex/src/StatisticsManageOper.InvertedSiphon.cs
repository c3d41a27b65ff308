/*
 * Builds drainage-facility reports from four periodic inspection tables.
 * ExportInvertedSiphonInfoUrl gets inverted-siphon records through GetInvertedSiphonInfoList and
 * uses NPOI to lay them out two per printed block in an .xls workbook. It embeds each record's
 * first photo, saves the file under a new GUID folder and returns the relative download path.
 * GetDrainageFacilityIllustrateInfo and GetDrainageFacilityStatisticInfo build SQL text that
 * unions the four tables, let the database aggregate patrol, disease and disposal counts, and map
 * the result rows to DTOs; the second of them takes its filters from GetConditionSql. None of the
 * three throws to the caller: statusCode "0000" means success, "1008" a failed query and "13002"
 * an exception during export, with errMsg carrying the message.
 */
using Newtonsoft.Json;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Linq;
//using Peldavia.Framework.DataLayer;
using CityServer.Lawer;
using System.Data;
using System.IO;
using System.Web;
using NPOI.SS.UserModel;
using CityServer.DataTypes;
using CityServer.WebSocket;

namespace CityServer.Maintenance.PeldaVex
{
    /// <summary>
    /// 报表统计维护操作类
    /// </summary>
    public partial class StatisticsManageOper
    {
        /// <summary>
        /// 导出倒虹管定期检查记录
        /// </summary>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="location">位置模糊搜索</param>
        /// <param name="department">部门</param>
        /// <param name="patrolMan">巡查人员模糊搜索</param>
        /// <param name="isDisease">是否有病害isDisease=1搜索isDisease不为null情况，isDisease=2搜索isDisease为null情况</param>
        /// <param name="statusCode">返回码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回下载文档的地址</returns>
        public List<string> ExportInvertedSiphonInfoUrl(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, out string statusCode, out string errMsg)
        {
            // Both out values start as success; GetInvertedSiphonInfoList and the catch block can
            // replace them, so callers must check them as well as whether urls holds an entry.
            statusCode = "0000";
            errMsg = "";
            List<string> urls = new List<string>();


            #region 生成文件地址

            string folderPath = "";
            // The workbook name inside the folder is fixed, so a new GUID folder on every call
            // keeps repeated or concurrent exports from overwriting each other's files.
            string Id = Guid.NewGuid().ToString();
            string saveFolder = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + Id;//需要保存的文件夹路径  
            // The absolute folder is resolved from the application base directory through two
            // Directory.GetParent calls, and saveFolder is appended to it. The same saveFolder
            // prefixes downUrl, so the returned path is relative to that resolved root.
            folderPath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + saveFolder;
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }

            string strPath = ""; //保存路径
            string downUrl = "";//传递给客户端下载的地址
            // strPath is where the workbook is physically written; downUrl names the same file
            // relative to the root and is the only location handed back to the caller.
            strPath = folderPath + "\\" + "倒虹管定期检查记录表" + ".xls";
            downUrl = saveFolder + "\\" + "倒虹管定期检查记录表" + ".xls";

            //原地址
            string oldUrl = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            #endregion


            // Everything from workbook creation to the final write sits in one try. Any exception,
            // whether from the data query, a style call or file I/O, leaves urls empty and is
            // reported as 13002.
            try
            {
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();//创建空白的Excel文档

                #region 属性管理

                // Document and summary property sets are attached so the saved .xls carries
                // company, author and creation-time metadata.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "PeldaviaCyber";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "PeldaviaCyber";
                si.LastAuthor = "PeldaviaCyber";
                si.CreateDateTime = DateTime.Now;
                hssfworkbook.DocumentSummaryInformation = dsi;

                hssfworkbook.SummaryInformation = si;
                #endregion

                #region 基础样式配置

                //基本单元格居中居中样式
                HSSFCellStyle CellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                // Bold 12-point font for the base centred, wrapped style.
                HSSFFont font = hssfworkbook.CreateFont() as HSSFFont;
                font.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font.FontName = "宋体";
                font.FontHeightInPoints = 12;
                CellStyle.Alignment = HorizontalAlignment.Center;
                CellStyle.VerticalAlignment = VerticalAlignment.Center;
                CellStyle.WrapText = true;
                CellStyle.SetFont(font);

                // normalCellStyle is the same object as CellStyle, not a copy, so the thin borders
                // assigned on the next line apply to both names.
                HSSFCellStyle normalCellStyle = CellStyle;
                normalCellStyle.BorderBottom = normalCellStyle.BorderLeft = CellStyle.BorderTop = CellStyle.BorderRight = BorderStyle.Thin;

                //空白居中居中样式
                HSSFCellStyle blankCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies the bordered centred settings into a separate style
                // object, so switching to left alignment affects only blankCellStyle. That style
                // is used for the fill-in and signature rows.
                blankCellStyle.CloneStyleFrom(normalCellStyle);
                blankCellStyle.Alignment = HorizontalAlignment.Left;

                //未办结红色单元格样式
                HSSFCellStyle redCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                // redCellStyle and normalFillCellStyle are further clones that add a grey dotted
                // fill; normalFillCellStyle then removes the borders again.
                redCellStyle.CloneStyleFrom(normalCellStyle);
                redCellStyle.FillForegroundColor = HSSFColor.Grey25Percent.Index;                              //设置背景色
                redCellStyle.FillPattern = FillPattern.LeastDots;
                redCellStyle.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                HSSFCellStyle normalFillCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                normalFillCellStyle.CloneStyleFrom(redCellStyle);
                normalFillCellStyle.BorderBottom = normalFillCellStyle.BorderLeft = normalFillCellStyle.BorderTop = normalFillCellStyle.BorderRight = BorderStyle.None;

                //单元格全居左样式
                HSSFCellStyle leftCellStyle = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font2 = hssfworkbook.CreateFont() as HSSFFont;
                font2.FontName = "仿宋";
                font2.FontHeightInPoints = 10;
                // normalCellStyle2 is the same object as leftCellStyle, so leftCellStyle ends up
                // centred, wrapped, thin-bordered and in the 10-point font. Every header and data
                // cell of the sheet is given that style.
                HSSFCellStyle normalCellStyle2 = leftCellStyle;
                normalCellStyle2.BorderBottom = normalCellStyle2.BorderLeft = leftCellStyle.BorderTop = leftCellStyle.BorderRight = BorderStyle.Thin;
                normalCellStyle2.WrapText = true;
                normalCellStyle2.Alignment = HorizontalAlignment.Center;
                normalCellStyle2.VerticalAlignment = VerticalAlignment.Center;
                normalCellStyle2.SetFont(font2);

                HSSFCellStyle blankCellStyle2 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                blankCellStyle2.CloneStyleFrom(normalCellStyle2);
                // normalCellStyle2_2 aliases blankCellStyle2, a clone, so removing borders here
                // leaves leftCellStyle untouched.
                HSSFCellStyle normalCellStyle2_2 = blankCellStyle2;
                normalCellStyle2_2.BorderBottom = normalCellStyle2_2.BorderLeft = blankCellStyle2.BorderTop = blankCellStyle2.BorderRight = BorderStyle.None;

                HSSFCellStyle CellStyle3 = hssfworkbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font3 = hssfworkbook.CreateFont() as HSSFFont;
                font3.FontName = "黑体";
                font3.FontHeightInPoints = 20;
                // normalCellStyle3 aliases CellStyle3: borderless, centred, wrapped, 20-point
                // text, used for the merged title at the top of each block.
                HSSFCellStyle normalCellStyle3 = CellStyle3;
                normalCellStyle3.BorderBottom = normalCellStyle3.BorderLeft = CellStyle3.BorderTop = CellStyle3.BorderRight = BorderStyle.None;
                normalCellStyle3.WrapText = true;
                normalCellStyle3.Alignment = HorizontalAlignment.Center;
                normalCellStyle3.VerticalAlignment = VerticalAlignment.Center;
                normalCellStyle3.SetFont(font3);

                // currRow is the next free row on the sheet and is advanced after every title,
                // fill-in, header, data and footer row. The block layout below relies on each
                // CreateRow being followed by the matching increment.
                int currRow = 0;//当前记录行

                #endregion


                #region 创建详表四：倒虹管

                HSSFSheet sheet = (HSSFSheet)hssfworkbook.CreateSheet("详表-倒虹管") as HSSFSheet;

                int rowCount = 0;//当前工作簿的记录行
                // Filters are passed unchanged to GetInvertedSiphonInfoList, whose out parameters
                // replace the statusCode and errMsg set above; the export goes on with whatever
                // list it returns.
                List<InvertedSiphonPatrolInfo> invertedSiphonInfo = this.GetInvertedSiphonInfoList(0, 0, dateFrom, dateTo, location, department, patrolMan, isDisease, out rowCount, out statusCode, out errMsg);
                // A single drawing patriarch, fetched through the sheet name created just above,
                // holds every photo placed on this sheet.
                HSSFPatriarch ptr = ((HSSFSheet)(hssfworkbook.GetSheet("详表-倒虹管"))).CreateDrawingPatriarch() as HSSFPatriarch;//保存图片的图表
                // Twelve columns (0–11) match the header layout. Widths are in 1/256 of a
                // character, so 2800 is roughly 11 characters.
                for (int n = 0; n < 12; n++)
                {
                    sheet.SetColumnWidth(n, 2800);
                }
                for (int i = 0; i < invertedSiphonInfo.Count; i++)
                {
                    // Records are printed in blocks of two, and an even index opens a block with a
                    // four-row title, a fill-in row and a header row. With 3 records, rows 0–5 are
                    // the first header area, records go to rows 6 and 7, and the footer to row 8.
                    // The second header area then fills 9–14, the third record row 15 and its
                    // footer row 16.
                    if (i % 2 == 0)
                    {
                        sheet.CreateRow(currRow);
                        // Row heights are set in twentieths of a point, so 22 * 20 gives a
                        // 22-point row.
                        sheet.GetRow(currRow).Height = 22 * 20;
                        sheet.GetRow(currRow).CreateCell(0).CellStyle = normalCellStyle3;
                        sheet.GetRow(currRow).GetCell(0).SetCellValue("排水设施定期检查记录表\n(详表四: 倒虹管)");
                        // The title spans rows currRow to currRow+3 across columns 0–11, which is
                        // why currRow then advances by 4.
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow + 3, 0, 11));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow + 3, 0, 11), BorderStyle.None, 8);
                        currRow += 4;

                        sheet.CreateRow(currRow);
                        sheet.GetRow(currRow).Height = 24 * 20;
                        sheet.GetRow(currRow).CreateCell(0).CellStyle = blankCellStyle;
                        sheet.GetRow(currRow).GetCell(0).SetCellValue("填报单位：                                                                          填报时间：");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 11));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 11), BorderStyle.None, 8);
                        currRow += 1;


                        sheet.CreateRow(currRow);
                        // The header row is 72 points tall, and all twelve of its cells get
                        // leftCellStyle before any label is set, so the unlabelled column 7 is
                        // still bordered.
                        sheet.GetRow(currRow).Height = 72 * 20;
                        for (int n = 0; n < 12; n++)
                        {
                            sheet.GetRow(currRow).CreateCell(n).CellStyle = leftCellStyle;
                        }

                        sheet.GetRow(currRow).GetCell(0).SetCellValue("序号");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 0));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow + 1, 0, 0), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(1).SetCellValue("位置");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 1, 1));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow + 1, 1, 1), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(2).SetCellValue("上游井编号");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 2, 2));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow + 1, 2, 2), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(3).SetCellValue("下游井编号");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 3, 3));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 3, 3), BorderStyle.Thin, 8);


                        sheet.GetRow(currRow).CreateCell(4).CellStyle = leftCellStyle;
                        sheet.GetRow(currRow).GetCell(4).SetCellValue("水位差（mm）");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 4, 4));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 4, 4), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(5).SetCellValue("病害");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 5, 5));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 5, 5), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(6).SetCellValue("照片");
                        // The photo header spans columns 6–7, matching the merged photo cell and
                        // the picture anchor in every data row.
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 6, 7));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 6, 7), BorderStyle.Thin, 8);


                        sheet.GetRow(currRow).GetCell(8).SetCellValue("检查人员");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 8, 8));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 8, 8), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(9).SetCellValue("检查时间");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 9, 9));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 9, 9), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(10).SetCellValue("处置建议");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 10, 10));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 10, 10), BorderStyle.Thin, 8);

                        sheet.GetRow(currRow).GetCell(11).SetCellValue("备注");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 11, 11));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 11, 11), BorderStyle.Thin, 8);
                        currRow += 1;
                    }

                    sheet.CreateRow(currRow);
                    // Each record row is 150 points tall to leave room for the embedded photo.
                    sheet.GetRow(currRow).Height = 150 * 20;

                    for (int n = 0; n < 12; n++)
                    {
                        sheet.GetRow(currRow).CreateCell(n).CellStyle = leftCellStyle;
                    }
                    // The sequence number is i + 1 and runs on across blocks, so a new block does
                    // not restart it at 1.
                    sheet.GetRow(currRow).GetCell(0).SetCellValue(i + 1);//序号
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 0));
                    sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 0), BorderStyle.Thin, 8);

                    sheet.GetRow(currRow).GetCell(1).SetCellValue(invertedSiphonInfo[i].位置);//位置
                    sheet.GetRow(currRow).GetCell(2).SetCellValue(invertedSiphonInfo[i].上游井号);//上游井号
                    sheet.GetRow(currRow).GetCell(3).SetCellValue(invertedSiphonInfo[i].下游井号);//下游井号
                    sheet.GetRow(currRow).GetCell(4).SetCellValue(invertedSiphonInfo[i].水位差);//水位差
                    sheet.GetRow(currRow).GetCell(5).SetCellValue(invertedSiphonInfo[i].病害);//病害

                    // Only the first comma-separated entry of 照片 is used, read as a path under the
                    // upload folder held in oldUrl. A value of "a.jpg,b.jpg" therefore embeds only
                    // a.jpg.
                    if (!string.IsNullOrWhiteSpace(invertedSiphonInfo[i].照片))//附件地址
                    {
                        // A missing or unreadable photo file only skips that picture; the row is
                        // still written and the loop continues.
                        try
                        {
                            byte[] bt = File.ReadAllBytes(oldUrl + invertedSiphonInfo[i].照片.Split(',')[0]);
                            // The bytes are registered as JPEG whatever the file's actual
                            // extension.
                            int pictureIdx = hssfworkbook.AddPicture(bt, PictureType.JPEG);
                            // The anchor runs from column 6 to column 7 within the same row. Its
                            // offsets are in HSSF's 0–1023 horizontal and 0–255 vertical cell
                            // units (10→1010 and 10→240), which places the picture inside the
                            // merged photo area with a small margin.
                            HSSFClientAnchor anchor = new HSSFClientAnchor(10, 10, 1010, 240, 6, currRow, 7, currRow);//6、7是列
                            HSSFPicture pict = (HSSFPicture)ptr.CreatePicture(anchor, pictureIdx);
                        }
                        catch (Exception)
                        {
                            //图片读取失败时不插入图片
                        }
                    }

                    // Columns 6–7 are merged whether or not a picture was placed, so every data
                    // row has the same shape.
                    sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 6, 7));

                    sheet.GetRow(currRow).GetCell(8).SetCellValue(invertedSiphonInfo[i].检查人员);//检查人员
                    sheet.GetRow(currRow).GetCell(9).SetCellValue(invertedSiphonInfo[i].检查时间);//检查时间
                    sheet.GetRow(currRow).GetCell(10).SetCellValue(invertedSiphonInfo[i].处置建议);//处置建议
                    sheet.GetRow(currRow).GetCell(11).SetCellValue(invertedSiphonInfo[i].备注);//备注
                    currRow += 1;
                    // A block closes after its second record (odd index) or after the last record,
                    // so an odd total still gets a footer below a one-record block.
                    if (i % 2 == 1 || i + 1 == invertedSiphonInfo.Count)
                    {
                        sheet.CreateRow(currRow);
                        sheet.GetRow(currRow).Height = 24 * 20;
                        sheet.GetRow(currRow).CreateCell(0).CellStyle = blankCellStyle;
                        sheet.GetRow(currRow).GetCell(0).SetCellValue("填表人：                                                                             审核人：");
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 11));
                        sheet.SetEnclosedBorderOfRegion(new NPOI.SS.Util.CellRangeAddress(currRow, currRow, 0, 11), BorderStyle.None, 8);
                        // SetPageSymbol receives the footer row's index before currRow moves past
                        // it.
                        this.SetPageSymbol(sheet, currRow);
                        currRow += 1;
                    }
                }
                #endregion

                // Print settings are applied once, after every row exists.
                this.SetPrintStyle(sheet);

                // FileMode.Create overwrites any file with the same name. The download URL is
                // added only after Write and Close have both returned, so a failed write returns
                // an empty list.
                FileStream file = new FileStream(strPath, FileMode.Create);
                hssfworkbook.Write(file);
                file.Close();
                urls.Add(downUrl);
            }
            catch (Exception ex)
            {
                // 13002 marks an exception during export; errMsg carries the raw exception message
                // and replaces anything the data query set.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return urls;

        }

        /// <summary>
        /// 获取排水设施统计概况
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>排水设施统计概况集合</returns>
        public List<DrainageFacilityIllustrateInfo> GetDrainageFacilityIllustrateInfo(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // The result is either empty or holds exactly one DrainageFacilityIllustrateInfo that
            // combines the four facility types and their grand total.
            List<DrainageFacilityIllustrateInfo> returnResult = new List<DrainageFacilityIllustrateInfo>();

            string oldTableSql = "";
            statusCode = "0000";
            errMsg = "";

            // TableNames and EquipmentNames are parallel lists: index i pairs a table with the
            // label stamped on its rows, so both must keep the same length and order.
            List<string> TableNames = new List<string>();
            TableNames.Add("检查井定期巡查表");
            TableNames.Add("管道定期检查记录表");
            TableNames.Add("闸阀定期检查记录表");
            TableNames.Add("倒虹管定期检查记录表");

            List<string> EquipmentNames = new List<string>();
            EquipmentNames.Add("检查井");
            EquipmentNames.Add("管道");
            EquipmentNames.Add("闸阀");
            EquipmentNames.Add("倒虹管");

            for (int i = 0; i < TableNames.Count; i++)
            {
                // Each table adds rows tagged with a constant equipment label, producing one
                // combined record set. The label is spliced in as a string literal and the table
                // name is inserted as written.
                oldTableSql += $@"select '{EquipmentNames[i]}'设备,ID,处置建议,病害 from {TableNames[i]} ";

                oldTableSql += $@"where 1=1";
                // The 反馈时间 range is applied only when both bounds are non-blank, so a single bound
                // turns date filtering off. Single quotes are doubled to keep each value inside
                // its literal.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    oldTableSql += $@"  and 反馈时间>='{dateFrom.Replace("'", "''")}' and 反馈时间<='{dateTo.Replace("'", "''")}'";
                }
                // UNION ALL goes between tables but not after the last one, and it keeps duplicate
                // rows so every record is counted.
                if (i + 1 < TableNames.Count)
                {
                    oldTableSql += $@" union all ";
                }
            }


            // The inner query turns 处置建议 into two 0/1 flags that SUM can add up. A row whose value
            // is 计划维护 contributes 1 to 计划维护 and 0 to 立即抢险.
            string newTableSql = $@"select *,case when 处置建议='计划维护'  then 1  else 0  end 计划维护,
                          case when 处置建议 = '立即抢险'  then 1 else 0 end 立即抢险 from ({oldTableSql})t";
            // Grouping by 设备 gives at most four rows. COUNT(ID) is the patrol count and COUNT(病害)
            // counts only rows where 病害 is not NULL; a type with no matching records yields no row
            // at all.
            string sqlstring = $@"select 设备,COUNT(ID)巡查数,count(病害)病害数,SUM(计划维护)计划维护数,SUM(立即抢险)立即抢险数 from ({newTableSql})t1 group by 设备";

            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlstring, out errMsg);

            // A null table or any error text is treated as failure, and the detailed message is
            // replaced with a generic one before returning the empty list.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return returnResult;
            }
            else
            {
                List<DrainageFacilityStatistic> statistic = new List<DrainageFacilityStatistic>();
                DrainageFacilityStatistic TotalStatistic = new DrainageFacilityStatistic();
                // With zero rows nothing is added, and the method returns an empty list while
                // statusCode stays 0000.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        DrainageFacilityStatistic Statistic = new DrainageFacilityStatistic();
                        Statistic.设备类型 = DBTool.ToString(dataRow["设备"]);
                        Statistic.巡查数 = DBTool.ToInt(dataRow["巡查数"]);
                        Statistic.病害数 = DBTool.ToInt(dataRow["病害数"]);
                        Statistic.计划维护数 = DBTool.ToInt(dataRow["计划维护数"]);
                        Statistic.抢险处置数 = DBTool.ToInt(dataRow["立即抢险数"]);

                        // Running totals across the per-type rows feed the synthetic 总计 entry
                        // appended after the loop.
                        TotalStatistic.巡查数 += Statistic.巡查数;
                        TotalStatistic.病害数 += Statistic.病害数;
                        TotalStatistic.计划维护数 += Statistic.计划维护数;
                        TotalStatistic.抢险处置数 += Statistic.抢险处置数;

                        statistic.Add(Statistic);
                    }
                    TotalStatistic.设备类型 = "总计";
                    statistic.Add(TotalStatistic);
                    DrainageFacilityIllustrateInfo illustrateInfo = new DrainageFacilityIllustrateInfo();
                    // Each entry is matched by its label. A type that returned no row leaves its
                    // fields on illustrateInfo at their defaults.
                    for (int i = 0; i < statistic.Count; i++)
                    {
                        if (statistic[i].设备类型.Equals("检查井"))
                        {
                            illustrateInfo.bad1 = statistic[i].病害数;
                            illustrateInfo.planProtal1 = statistic[i].计划维护数;
                            illustrateInfo.deal1 = statistic[i].抢险处置数;
                        }

                        if (statistic[i].设备类型.Equals("管道"))
                        {
                            illustrateInfo.bad2 = statistic[i].病害数;
                            illustrateInfo.planProtal2 = statistic[i].计划维护数;
                            illustrateInfo.deal2 = statistic[i].抢险处置数;
                        }

                        if (statistic[i].设备类型.Equals("闸阀"))
                        {
                            illustrateInfo.bad3 = statistic[i].病害数;
                            illustrateInfo.planProtal3 = statistic[i].计划维护数;
                            illustrateInfo.deal3 = statistic[i].抢险处置数;
                        }
                        if (statistic[i].设备类型.Equals("倒虹管"))
                        {
                            illustrateInfo.bad4 = statistic[i].病害数;
                            illustrateInfo.planProtal4 = statistic[i].计划维护数;
                            illustrateInfo.deal4 = statistic[i].抢险处置数;
                        }

                        if (statistic[i].设备类型.Equals("总计"))
                        {
                            illustrateInfo.protalNo = statistic[i].巡查数;
                            illustrateInfo.badNo = statistic[i].病害数;

                            // goodNo is derived as patrols minus diseased records. For example,
                            // 检查井 with 10 patrols and 3 diseases plus 管道 with 5 and 1 gives
                            // protalNo 15, badNo 4 and goodNo 11.
                            illustrateInfo.goodNo = illustrateInfo.protalNo - illustrateInfo.badNo;

                            illustrateInfo.planProtalNo = statistic[i].计划维护数;
                            illustrateInfo.dealNo = statistic[i].抢险处置数;
                        }
                    }

                    returnResult.Add(illustrateInfo);


                }

            }

            return returnResult;
        }


        /// <summary>
        /// 获取排水设施巡查统计
        /// </summary>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="location">位置模糊搜索</param>
        /// <param name="department">部门</param>
        /// <param name="patrolMan">巡查人员模糊搜索</param>
        /// <param name="isDisease">是否有病害isDisease=1搜索isDisease不为null情况，isDisease=2搜索isDisease为null情况</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">异常封包</param>
        /// <returns>排水设施巡查统计集合</returns>
        public List<DrainageFacilityStatistic> GetDrainageFacilityStatisticInfo(string dateFrom, string dateTo, string location, string department, string patrolMan, string isDisease, out string statusCode, out string errMsg)
        {
            List<DrainageFacilityStatistic> returnResult = new List<DrainageFacilityStatistic>();
            string oldTableSql = "";
            string newTableSql = "";
            statusCode = "0000";
            errMsg = "";

            List<string> TableNames = new List<string>();
            TableNames.Add("检查井定期巡查表");
            TableNames.Add("管道定期检查记录表");
            TableNames.Add("闸阀定期检查记录表");
            TableNames.Add("倒虹管定期检查记录表");

            List<string> EquipmentNames = new List<string>();
            EquipmentNames.Add("检查井");
            EquipmentNames.Add("管道");
            EquipmentNames.Add("闸阀");
            EquipmentNames.Add("倒虹管");

            for (int i = 0; i < TableNames.Count; i++)
            {


                // oldTableSql takes only 位置 from each table and joins the parts with UNION, which
                // removes duplicates, so it yields each filtered location once. newTableSql keeps
                // every record tagged with its equipment and joins with UNION ALL.
                oldTableSql += $@"select 位置 from {TableNames[i]} where 1=1 ";

                newTableSql += $@"select 位置,'{EquipmentNames[i]}'设备,ID,处置建议,病害 from {TableNames[i]} where 1=1 ";

                // Both queries get identical filters from GetConditionSql, with station blank so
                // no 站点 clause is added. This keeps the location list and the counts over the same
                // record set.
                oldTableSql += GetConditionSql(dateFrom, dateTo, "", location, department, patrolMan, isDisease);
                newTableSql += GetConditionSql(dateFrom, dateTo, "", location, department, patrolMan, isDisease);


                if (i + 1 < TableNames.Count)
                {
                    oldTableSql += $@" union ";
                    newTableSql += $@" union all ";
                }
            }
            // Cross-joining the distinct locations with the four equipment labels gives one row
            // per location and type, including types never inspected there. Two locations
            // therefore produce eight rows.
            string oldTableSqlWrite = $@"select * from ({oldTableSql})s,
                            (
                            select '检查井'设备
                            union all 
                            select '管道'设备
                            union all 
                            select '闸阀'设备
                            union all 
                            select '倒虹管'设备)s1";
            // Counts are grouped per (位置, 设备) pair, using the same 0/1 flag sums for 计划维护 and 立即抢险
            // as the overview query.
            string newTableSqlWrite = $@"select 位置,设备,COUNT(ID)巡查数,COUNT(病害)病害数,SUM(计划维护)计划维护数,SUM(立即抢险)立即抢险数 from (select *,case when 处置建议='计划维护'  then 1  else 0  end 计划维护,
                          case when 处置建议 = '立即抢险' then 1 else 0 end 立即抢险 from ({newTableSql})t)t1 group by 位置,设备";
            // The LEFT JOIN keeps every location/type pair from the grid, and pairs without
            // records carry NULL counts. ROW_NUMBER restarts for each 位置, so 编号 runs from 1 to 4
            // within a location.
            string sqlstring = $@"select T.*,T1.巡查数,T1.病害数,T1.计划维护数,T1.立即抢险数,
                            ROW_NUMBER() over(partition by T.位置 order by T.位置) 编号 from ({oldTableSqlWrite})T left join ({newTableSqlWrite})T1 on T.位置 = T1.位置 and T.设备=T1.设备";


            DataTable dt = DataBaseHelper.ExecuteDataTable(sqlstring, out errMsg);

            // The failure handling matches the overview query: a null table or any error text
            // gives 1008 with a generic message and an empty list.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return returnResult;
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        DrainageFacilityStatistic result = new DrainageFacilityStatistic();
                        // Each result row becomes one DTO in query order, and NULL counts from the
                        // left join are passed to DBTool.ToInt as they are.
                        result.位置 = DBTool.ToString(dataRow["位置"]);
                        result.设备类型 = DBTool.ToString(dataRow["设备"]);
                        result.巡查数 = DBTool.ToInt(dataRow["巡查数"]);
                        result.病害数 = DBTool.ToInt(dataRow["病害数"]);
                        result.计划维护数 = DBTool.ToInt(dataRow["计划维护数"]);
                        result.抢险处置数 = DBTool.ToInt(dataRow["立即抢险数"]);
                        result.编号 = DBTool.ToInt(dataRow["编号"]);
                        returnResult.Add(result);
                    }
                }
            }

            return returnResult;
        }
    }
}
