/*
 * Builds Excel exports and summary data for hidden-danger rectification and pipe-connection (碰接)
 * reports as part of the ReportOper partial class. The rectification export reads summary rows and
 * lays them out in a 17-column NPOI workbook with two header rows and a totals row. It writes the
 * workbook into a new GUID-named folder and returns the file's relative path, with status codes
 * passed back through out parameters. The detail export turns classification counts into a
 * DataTable and hands it to ExportOper. The monthly connection report runs one aggregate SQL
 * Server query, then per-station queries for cancelled and delayed events, quoting every embedded
 * value through EscapeSqlText and summing the counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;
using NPOI.SS.UserModel;
using Robot;
using NPOI.HPSF;
using MapGISCitySvr_Patrol_Standard.Entity;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// Writes the rectification summary for the date range to an .xls file and returns a list
        /// holding that file's path relative to the site directory. The list stays empty when there
        /// is no data or when the export fails. statusCode ends as "0000" on success, "0001" when
        /// the summary list is empty, and "13002" with the exception message when building or
        /// writing the workbook throws. Unlike the other methods in this class part, it is an
        /// instance method, not static.
        /// </summary>
        public List<string> GetHiddenDangerRectificationReportFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            //初始化信息
            statusCode = "0000";
            errMsg = "";

            // The returned list holds at most one entry: the relative path, added only after the
            // file is written.
            List<string> list = new List<string>();

            // This call sits outside the try block, so any exception it throws reaches the caller
            // instead of becoming status "13002". Only the first element is read later
            // (result[0]), and the Count check below guards that index.
            List<HiddenDangerRectificationSumInfo> result = GetHiddenDangerRectificationReport(dateFrom, dateTo).getMe;
            if (result.Count == 0)
            {
                statusCode = "0001";//无数据
                return list;
            }

            string downLoadPath = "";
            // Each call gets a new GUID as its folder name, so two exports running at the same
            // time never write to the same file path.
            string url = Guid.NewGuid().ToString();
            string UploadUrl = "";//系统原始别案库文件存放路径
            // saveUrl starts with a backslash and is joined by plain string concatenation. It is
            // appended to the on-disk root to build absolutePath, and used alone to build the
            // returned resultPath.
            string saveUrl = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + url;
            downLoadPath = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                + saveUrl;//获取WebSite目录 + saveUrl
            if (!System.IO.Directory.Exists(downLoadPath))
            {
                System.IO.Directory.CreateDirectory(downLoadPath);
            }
            string absolutePath = downLoadPath + "\\隐患整改统计表.xls";
            // Callers receive only this root-less form, the part under the site directory ending
            // in the GUID folder and the file name, never the absolute disk path.
            string resultPath = saveUrl + "\\隐患整改统计表.xls";
            UploadUrl = System.IO.Directory.GetParent(System.IO.Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName
                + "\\BufFile\\OutFiles\\UploadFiles\\";
            try
            {
                //创建Excel文件的对象
                HSSFWorkbook book = new HSSFWorkbook();
                // These properties go into the .xls summary streams. The creation time is the
                // moment of export.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "ExampleSoft";
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "ExampleSoft";
                si.LastAuthor = "ExampleSoft";
                si.CreateDateTime = DateTime.Now;
                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;
                //添加一个sheet
                HSSFSheet sheet1 = book.CreateSheet("Sheet1") as HSSFSheet;

                //给sheet1添加第一行的头部标题
                HSSFCellStyle flStyle = book.CreateCellStyle() as HSSFCellStyle;
                // flStyle (bold 12pt, centred, wrapped, thin borders) is the base for the header
                // styles. CloneStyleFrom copies its settings at the time of the call, so any
                // change to flStyle has to happen before the clones below to reach them.
                HSSFFont font1 = book.CreateFont() as HSSFFont;
                font1.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);//字加粗
                font1.FontName = "宋体";
                font1.FontHeightInPoints = 12;
                flStyle.SetFont(font1);
                flStyle.WrapText = true;//字体折叠
                flStyle.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;//水平居中
                flStyle.VerticalAlignment = VerticalAlignment.Center;//垂直方向
                flStyle.BorderTop = BorderStyle.Thin;
                flStyle.BorderLeft = BorderStyle.Thin;
                flStyle.BorderRight = BorderStyle.Thin;
                flStyle.BorderBottom = BorderStyle.Thin;

                //第一小列
                HSSFCellStyle cellStyle1 = book.CreateCellStyle() as HSSFCellStyle;
                cellStyle1.CloneStyleFrom(flStyle);
                cellStyle1.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                HSSFCellStyle cellStyle2 = book.CreateCellStyle() as HSSFCellStyle;
                cellStyle2.CloneStyleFrom(flStyle);
                // cellStyle2 is the fill style used for every cell of both header rows.
                cellStyle2.FillForegroundColor = 22;
                cellStyle2.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                cellStyle2.FillBackgroundColor = 22;
                HSSFCellStyle cellStyle3 = book.CreateCellStyle() as HSSFCellStyle;
                cellStyle3.CloneStyleFrom(cellStyle2);
                cellStyle3.BorderTop = BorderStyle.None;
                cellStyle3.BorderLeft = BorderStyle.None;
                cellStyle3.BorderRight = BorderStyle.None;
                cellStyle3.BorderBottom = BorderStyle.None;
                // cellData is the 10pt bordered, centred, wrapped style used for all data rows and
                // the totals row.
                HSSFCellStyle cellData = book.CreateCellStyle() as HSSFCellStyle;
                HSSFFont fontData = book.CreateFont() as HSSFFont;
                fontData.FontName = "宋体";
                fontData.FontHeightInPoints = 10;
                cellData.BorderTop = BorderStyle.Thin;
                cellData.BorderLeft = BorderStyle.Thin;
                cellData.BorderRight = BorderStyle.Thin;
                cellData.BorderBottom = BorderStyle.Thin;
                cellData.WrapText = true;
                cellData.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                cellData.VerticalAlignment = VerticalAlignment.Center;
                cellData.SetFont(fontData);

                HSSFCellStyle lastRowCellData = book.CreateCellStyle() as HSSFCellStyle;
                lastRowCellData.CloneStyleFrom(cellData);
                lastRowCellData.BorderTop = BorderStyle.None;
                lastRowCellData.BorderLeft = BorderStyle.None;
                lastRowCellData.BorderRight = BorderStyle.None;
                lastRowCellData.BorderBottom = BorderStyle.None;
                //行
                int rowIndex = 0;
                // Title row: one cell at column 0, merged across columns 0 to 16, which is the
                // full width of the 17-column table. Only the top-left cell of a merged region
                // carries the value.
                sheet1.CreateRow(0).CreateCell(0).CellStyle = flStyle;
                sheet1.GetRow(0).GetCell(0).SetCellValue("隐患整改统计表");
                sheet1.AddMergedRegion(new CellRangeAddress(0, 0, 0, 16));
                rowIndex++;
                // Row 1: columns 0 to 4 are each merged down over rows 1 and 2, so each label
                // spans both header rows. The four group headings start at columns 5, 8, 11 and
                // 14, and each merges across three columns.
                sheet1.CreateRow(rowIndex).CreateCell(0).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(0).SetCellValue("序号");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 0, 0));
                sheet1.GetRow(rowIndex).CreateCell(1).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(1).SetCellValue("公司");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 1, 1));
                sheet1.GetRow(rowIndex).CreateCell(2).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(2).SetCellValue("隐患总数");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 2, 2));
                sheet1.GetRow(rowIndex).CreateCell(3).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(3).SetCellValue("已整改");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 3, 3));
                sheet1.GetRow(rowIndex).CreateCell(4).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(4).SetCellValue("整改完成率");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex + 1, 4, 4));
                sheet1.GetRow(rowIndex).CreateCell(5).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(5).SetCellValue("管道类");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 5, 7));
                sheet1.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(8).SetCellValue("阀井类");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 8, 10));
                sheet1.GetRow(rowIndex).CreateCell(11).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(11).SetCellValue("调压器类");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 11, 13));
                sheet1.GetRow(rowIndex).CreateCell(14).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(14).SetCellValue("其他类");
                sheet1.AddMergedRegion(new CellRangeAddress(rowIndex, rowIndex, 14, 16));
                rowIndex++;
                // Row 2 fills only columns 5 to 16, repeating the count / rectified / rate triple
                // under each group. Columns 0 to 4 are already covered by the vertical merges
                // above.
                sheet1.CreateRow(rowIndex).CreateCell(5).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(5).SetCellValue("隐患数");
                sheet1.GetRow(rowIndex).CreateCell(6).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(6).SetCellValue("已整改");
                sheet1.GetRow(rowIndex).CreateCell(7).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(7).SetCellValue("整改完成率");
                sheet1.GetRow(rowIndex).CreateCell(8).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(8).SetCellValue("隐患数");
                sheet1.GetRow(rowIndex).CreateCell(9).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(9).SetCellValue("已整改");
                sheet1.GetRow(rowIndex).CreateCell(10).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(10).SetCellValue("整改完成率");
                sheet1.GetRow(rowIndex).CreateCell(11).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(11).SetCellValue("隐患数");
                sheet1.GetRow(rowIndex).CreateCell(12).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(12).SetCellValue("已整改");
                sheet1.GetRow(rowIndex).CreateCell(13).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(13).SetCellValue("整改完成率");
                sheet1.GetRow(rowIndex).CreateCell(14).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(14).SetCellValue("隐患数");
                sheet1.GetRow(rowIndex).CreateCell(15).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(15).SetCellValue("已整改");
                sheet1.GetRow(rowIndex).CreateCell(16).CellStyle = cellStyle2;
                sheet1.GetRow(rowIndex).GetCell(16).SetCellValue("整改完成率");
                // Data rows start at index 3. Example: with two station entries they take rows 3
                // and 4, and the totals row written after the loop lands at row 5.
                rowIndex++;
                // sumInfo.info holds one entry per station, in the order they are written to the
                // sheet.
                HiddenDangerRectificationSumInfo sumInfo = result[0];
                for (int i = 0; i < sumInfo.info.Count; i++)
                {
                    // The sequence column is written as text ("1", "2", ...), not as a number.
                    string num = (i + 1).ToString();
                    HiddenDangerRectificationInfo Info = sumInfo.info[i];
                    sheet1.CreateRow(rowIndex).CreateCell(0).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(0).SetCellValue(num);
                    sheet1.GetRow(rowIndex).CreateCell(1).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(1).SetCellValue(Info.Station);
                    sheet1.GetRow(rowIndex).CreateCell(2).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(2).SetCellValue(Info.HiddenDangerTotalNum);
                    sheet1.GetRow(rowIndex).CreateCell(3).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(3).SetCellValue(Info.HiddenDangerFinishNum);
                    sheet1.GetRow(rowIndex).CreateCell(4).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(4).SetCellValue(Info.HiddenDangerFinishRate);
                    sheet1.GetRow(rowIndex).CreateCell(5).CellStyle = cellData;
                    // The GD, FJ, TYQ and QT field groups fill the four three-column blocks from
                    // column 5 in that order. They must stay aligned with the group headings
                    // written in row 1.
                    sheet1.GetRow(rowIndex).GetCell(5).SetCellValue(Info.GDTotalNum);
                    sheet1.GetRow(rowIndex).CreateCell(6).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(6).SetCellValue(Info.GDFinishNum);
                    sheet1.GetRow(rowIndex).CreateCell(7).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(7).SetCellValue(Info.GDFinishRate);
                    sheet1.GetRow(rowIndex).CreateCell(8).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(8).SetCellValue(Info.FJTotalNum);
                    sheet1.GetRow(rowIndex).CreateCell(9).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(9).SetCellValue(Info.FJFinishNum);
                    sheet1.GetRow(rowIndex).CreateCell(10).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(10).SetCellValue(Info.FJFinsihRate);
                    sheet1.GetRow(rowIndex).CreateCell(11).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(11).SetCellValue(Info.TYQTotalNum);
                    sheet1.GetRow(rowIndex).CreateCell(12).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(12).SetCellValue(Info.TYQFinishNum);
                    sheet1.GetRow(rowIndex).CreateCell(13).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(13).SetCellValue(Info.TYQFinishRate);
                    sheet1.GetRow(rowIndex).CreateCell(14).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(14).SetCellValue(Info.QTTotalNum);
                    sheet1.GetRow(rowIndex).CreateCell(15).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(15).SetCellValue(Info.QTFinishNum);
                    sheet1.GetRow(rowIndex).CreateCell(16).CellStyle = cellData;
                    sheet1.GetRow(rowIndex).GetCell(16).SetCellValue(Info.QTFinishRate);
                    rowIndex++;
                }
                // The totals row takes its values from the summary fields of the same first
                // element; they are not summed here from the rows above. Column 0 gets an empty
                // string and column 1 the totals label.
                sheet1.CreateRow(rowIndex).CreateCell(0).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(0).SetCellValue("");
                sheet1.GetRow(rowIndex).CreateCell(1).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(1).SetCellValue("合计");
                sheet1.GetRow(rowIndex).CreateCell(2).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(2).SetCellValue(sumInfo.HiddenDangerTotalSum);
                sheet1.GetRow(rowIndex).CreateCell(3).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(3).SetCellValue(sumInfo.HiddenDangerFinishSum);
                sheet1.GetRow(rowIndex).CreateCell(4).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(4).SetCellValue(sumInfo.HiddenDangerFinishSumRate);
                sheet1.GetRow(rowIndex).CreateCell(5).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(5).SetCellValue(sumInfo.GDTotalSum);
                sheet1.GetRow(rowIndex).CreateCell(6).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(6).SetCellValue(sumInfo.GDFinishSum);
                sheet1.GetRow(rowIndex).CreateCell(7).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(7).SetCellValue(sumInfo.GDFinishSumRate);
                sheet1.GetRow(rowIndex).CreateCell(8).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(8).SetCellValue(sumInfo.FJTotalSum);
                sheet1.GetRow(rowIndex).CreateCell(9).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(9).SetCellValue(sumInfo.FJFinishSum);
                sheet1.GetRow(rowIndex).CreateCell(10).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(10).SetCellValue(sumInfo.FJFinishSumRate);
                sheet1.GetRow(rowIndex).CreateCell(11).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(11).SetCellValue(sumInfo.TYQTotalSum);
                sheet1.GetRow(rowIndex).CreateCell(12).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(12).SetCellValue(sumInfo.TYQFinishSum);
                sheet1.GetRow(rowIndex).CreateCell(13).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(13).SetCellValue(sumInfo.TYQFinishSumRate);
                sheet1.GetRow(rowIndex).CreateCell(14).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(14).SetCellValue(sumInfo.QTTotalSum);
                sheet1.GetRow(rowIndex).CreateCell(15).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(15).SetCellValue(sumInfo.QTFinishSum);
                sheet1.GetRow(rowIndex).CreateCell(16).CellStyle = cellData;
                sheet1.GetRow(rowIndex).GetCell(16).SetCellValue(sumInfo.QTFinishSumRate);
                //创建文件  
                FileStream fs1 = new FileStream(absolutePath, FileMode.Create);
                book.Write(fs1);
                fs1.Close();
                list.Add(resultPath);
            }
            catch (Exception ex)
            {
                // Any exception while building or writing the workbook ends here. The method still
                // returns the empty list rather than rethrowing.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return list;
        }

        /// <summary>
        /// 获取隐患整改详情
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetHiddenDangerDatailInfoExportUrl(string param)
        {
            // Wraps the out-parameter method in a ResultsEx: status and message go into say, and
            // the returned url is added to getMe. The url is added even when statusCode reports a
            // failure, so callers must check say.statusCode before using it.
            ResultsEx<string> re = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string url = GetHiddenDangerDatailInfoFromUrl(param, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(url);
            return re;
        }

        /// <summary>
        /// Copies the detail rows from GetHiddenDangerDatailInfo into a three-column DataTable
        /// (sequence, classification, count) and passes it to ExportOper.Export2Excel. Because that
        /// method must assign its out parameters, they replace the "0000" set here. The status in
        /// result.say is not checked, and an empty getMe gives a table with headers only.
        /// </summary>
        public static string GetHiddenDangerDatailInfoFromUrl(string param, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            ResultsEx<HiddenDangerDatailInfo> result = GetHiddenDangerDatailInfo(param);
            DataTable dt = new DataTable();
            dt.Columns.Add("序号");
            dt.Columns.Add("分类");
            dt.Columns.Add("数目");

            for (int i = 0; i < result.getMe.Count; i++)
            {
                DataRow dr = dt.NewRow();
                // Sequence numbers start at 1.
                dr["序号"] = (i + 1).ToString();
                dr["分类"] = result.getMe[i].classify;
                dr["数目"] = result.getMe[i].Num;
                dt.Rows.Add(dr);
            }
            // The returned string and both out values come straight from Export2Excel.
            return ExportOper.Export2Excel(dt, "隐患整改详情统计报表", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// 获取月碰接数据报表导出URL
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<string> GetImpingBusinessReportExportUrl(string dateFrom, string dateTo)
        {
            // Same wrapper pattern as the detail export: the url from
            // GetImpingBusinessReportFromUrl is added to getMe whatever the status code says.
            ResultsEx<string> re = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string url = GetImpingBusinessReportFromUrl(dateFrom, dateTo, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(url);
            return re;
        }

        /// <summary>
        /// 获取月碰接数据报表详情
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<ImpingBusinessSumInfo> GetImpingBusinessMonthReport(string dateFrom, string dateTo)
        {
            //声明返回值
            ResultsEx<ImpingBusinessSumInfo> re2 = new ResultsEx<ImpingBusinessSumInfo>();
            // Builds one ImpingBusinessInfo per station from a single aggregate query, attaches
            // event-number lists for cancelled and delayed events, and sums every count into one
            // ImpingBusinessSumInfo. That object is the only item placed in getMe. Database
            // failures throw exceptions instead of setting a status code.
            string errmsg = "";

            // t1 is the station list: distinct names of type-2 groups linked to user roles whose
            // name has the prefix followed by a literal underscore ([_] escapes the LIKE wildcard
            // in SQL Server). t2 to t8 each count per handling station with planned start time
            // between {0} and {1} inclusive, and are left-joined by name. A station with no
            // matching rows therefore gets null in that column. The final WHERE drops stations
            // where every count is null.
            string sql = @"select t1.名称, t2.月碰接数, t3.A类, t4.B类, t5.C类, t6.取消, t7.延迟恢复供气,t8.碰接点个数 from (select distinct groups.名称 from FLOW_USER_ROLE roles 
                           join FLOW_GROUPS groups on roles.机构ID = groups.机构ID where groups.类型 = 2 and groups.名称 like '站点[_]%' ) t1 
                           left join (select 处理站点, count(*) as 月碰接数 from 碰接置换事件表 where 事件状态 != '无效' and 计划碰接开始时间 >= '{0}' 
                           and 计划碰接开始时间 <= '{1}' group by 处理站点) t2 on t1.名称 = t2.处理站点
                           left join (select 处理站点, count(*) as 碰接点个数 from 碰接置换事件表 T1 join 工单流程状态表 T2 on T1.事件编号 = T2.事件编号
                            join 碰接点记录表 T3 on T2.工单编号 = T3.工单编号 
                            where (是否删除 <> 1 or 是否删除 is null) and 计划碰接开始时间>='{0}' and 计划碰接开始时间<='{1}'
                            group by 处理站点 ) t8 on t1.名称 = t8.处理站点
                           left join (select 处理站点,count(*) as A类 from 碰接置换事件表 where 事件状态 != '无效' and 碰接等级 = 'A类'
                           and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}' group by 处理站点) t3 on t1.名称 = t3.处理站点 
                           left join (select 处理站点,count(*) as B类 from 碰接置换事件表 where 事件状态 != '无效' and 碰接等级 = 'B类' 
                           and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}' group by 处理站点) t4 on t1.名称 = t4.处理站点 
                           left join  (select 处理站点,count(*) as C类 from 碰接置换事件表 where 事件状态 != '无效' and 碰接等级 = 'C类'
                           and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}' group by 处理站点) t5 on t1.名称 = t5.处理站点 
                           left join (select 处理站点,count(*) as 取消 from 碰接置换事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号 
                           join 工单历史操作记录表 c on b.工单编号 = c.工单编号 where c.移交方向 = '-1' and b.是否结束 = '1' and a.事件状态 = '处理中' 
                           and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}' group by 处理站点) t6 on t1.名称 = t6.处理站点 
                           left join (select 处理站点,count(*) as 延迟恢复供气 from 碰接置换事件表 where 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}' and 事件状态 != '无效'
                           and (计划碰接结束时间 < 恢复供气时间 or (恢复供气时间 is null and 计划碰接结束时间 < getdate())) group by 处理站点) t7 on t1.名称 = t7.处理站点
                           where 月碰接数 is not null or 碰接点个数 is not null or A类 is not null or B类 is not null or C类 is not null or 取消 is not null or 延迟恢复供气 is not null";
            // The same two escaped values fill every {0} and {1} in the query. They are inserted
            // as quoted text literals.
            sql = string.Format(sql, EscapeSqlText(dateFrom), EscapeSqlText(dateTo));

            #region 逻辑处理

            // ExecuteDataTable reports failures through errmsg. A null table or any non-empty
            // message is turned into an exception carrying that message.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errmsg);
            if (dt == null || errmsg != "")
                throw new Exception(errmsg);

            ImpingBusinessSumInfo infos = new ImpingBusinessSumInfo();
            int monthImpingCount = 0;//月碰接数合计
            int impingPointCount = 0;//碰接点总数
            int classACount = 0;//A类合计
            int classBCount = 0;//B类合计
            int classCCount = 0;//C类合计
            int cancelCount = 0;//取消数合计
            int delayCount = 0;//延迟恢复供气合计
            // The query has no ORDER BY, so stations appear in whatever order the database returns
            // them.
            foreach (DataRow dr in dt.Rows)
            {
                ImpingBusinessInfo data = new ImpingBusinessInfo();
                data.Station = dr["名称"].ToString();
                // The columns can be null for stations missing from a left-joined subquery. Each
                // value is converted through DBTool.ToInt before it is stored and added to the
                // totals.
                data.月碰接数 = DBTool.ToInt(dr["月碰接数"]);
                data.碰接点个数 = DBTool.ToInt(dr["碰接点个数"]);
                data.A类 = DBTool.ToInt(dr["A类"].ToString());
                data.B类 = DBTool.ToInt(dr["B类"]);
                data.C类 = DBTool.ToInt(dr["C类"]);
                data.取消 = DBTool.ToInt(dr["取消"]);
                data.延迟恢复供气 = DBTool.ToInt(dr["延迟恢复供气"]);

                //如果取消数大于0说明有已取消的工单，需要获取已取消的工单号
                if (data.取消 > 0)
                {
                    // Repeats the t6 joins and filters for this one station to fetch the event
                    // numbers behind its cancel count. The station name comes from the database
                    // and is escaped like the dates. Reassigning dt does not disturb the outer
                    // foreach, which already holds the enumerator of the first table's rows.
                    sql = string.Format(@"select a.事件编号 from 碰接置换事件表 a join 工单流程状态表 b on a.事件编号 = b.事件编号 
                    join 工单历史操作记录表 c on b.工单编号 = c.工单编号 where c.移交方向 = '-1' and b.是否结束 = '1' and a.事件状态 = '处理中' 
                    and 计划碰接开始时间 >= '{0}' and 计划碰接开始时间 <= '{1}' and 处理站点='{2}'",
                        EscapeSqlText(dateFrom), EscapeSqlText(dateTo), EscapeSqlText(data.Station));
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errmsg);
                    if (dt == null || errmsg != "")
                        throw new Exception("获取取消事件编号列表失败:" + errmsg);
                    // The same joins produce these rows and the count, so the list gets one entry
                    // for each row the count included.
                    foreach (DataRow dr2 in dt.Rows)
                    {
                        data.取消事件编号列表.Add(DBTool.ToString(dr2["事件编号"]));
                    }
                }

                //如果延迟供气数大于0说明有延迟供气，需要获取延迟供气工单列表
                if (data.延迟恢复供气 > 0)
                {
                    // Repeats the t7 condition for this one station. An event counts as delayed
                    // when its planned end is before the gas restore time, or when it has no
                    // restore time and its planned end is already earlier than getdate().
                    sql = string.Format(@" select 事件编号 from 碰接置换事件表 where 计划碰接开始时间 >= '{0}' 
                          and 计划碰接开始时间 <= '{1}' and 事件状态 != '无效'
                          and (计划碰接结束时间 < 恢复供气时间 or (恢复供气时间 is null and 计划碰接结束时间 < getdate())) 
                          and 处理站点= '{2}'",
                          EscapeSqlText(dateFrom), EscapeSqlText(dateTo), EscapeSqlText(data.Station));
                    // A failure here also throws, which abandons the whole report rather than
                    // skipping this station.
                    dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errmsg);
                    if (dt == null || errmsg != "")
                        throw new Exception("获取延迟恢复供气事件编号列表失败:" + errmsg);
                    foreach (DataRow dr2 in dt.Rows)
                    {
                        data.延迟恢复供气事件编号列表.Add(DBTool.ToString(dr2["事件编号"]));
                    }
                }

                //信息累加
                monthImpingCount += data.月碰接数;
                impingPointCount += data.碰接点个数;
                classACount += data.A类;
                classBCount += data.B类;
                classCCount += data.C类;
                cancelCount += data.取消;
                delayCount += data.延迟恢复供气;
                // Each station is added after its lists and counts are complete, in the order the
                // rows were read.
                infos.info.Add(data);
            }
            infos.月碰接数合计 = monthImpingCount;
            infos.碰接点个数合计 = impingPointCount;
            infos.A类合计 = classACount;
            infos.B类合计 = classBCount;
            infos.C类合计 = classCCount;
            infos.取消合计 = cancelCount;
            infos.延迟恢复供气合计 = delayCount;
            #endregion
            // getMe ends up with exactly one summary object, even when the query returns no
            // stations (all totals are then 0).
            re2.getMe.Add(infos);
            return re2;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the '...' literal it is formatted
        /// into; for example, a'b becomes a''b. A null value becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
