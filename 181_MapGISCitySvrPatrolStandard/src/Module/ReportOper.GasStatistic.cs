/*
 * Builds gas-work statistics and event-category statistics for reports by assembling SQL text,
 * running it through Robot.DatabaseHelper and mapping the result rows into GasInfo or
 * EventTypeStatisInfo lists wrapped in ResultsEx. Date bounds and filter values are spliced into
 * the SQL after QuoteSqlValue doubles their single quotes. GetGasStatisticReport runs three
 * grouped queries over one shared join and merges them per 班组. GetGasStatisticReportFromUrl then
 * writes that list to an .xls workbook with NPOI in a per-call GUID folder and returns its
 * relative path. Query failures throw, while the export method turns failures during workbook
 * writing into status codes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using System.IO;
using System.Web;
using Plug.NewPatrol.BLL;
using Plug.NewPatrol.UBill;
namespace MapGISCitySvr_Patrol_Standard.Module
{
    partial class ReportOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string QuoteSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside its '...' literal, so O'Neil
            // becomes O''Neil. A null is returned unchanged, and string.Format then renders it as
            // an empty string.
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// 获取带气统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static Robot.ResultsEx<GasInfo> GetGasStatisticReport(string dateFrom, string dateTo)
        {
            // Callers read the result list straight from getMe, as GetGasStatisticReportFromUrl
            // does.
            var ret = new Robot.ResultsEx<GasInfo>();
            string msg = "";
            // This is the shared FROM/WHERE fragment. It keeps events not flagged deleted whose
            // flow record joins the node named '完成', limited to four 工程性质 values and four 碰接等级
            // values. The three queries below reuse it, so they count the same rows. Each group's
            // four level counts therefore sum to its 带气数量, and so do its four type counts.
            string joinExpression = @" from 碰接置换事件表 t1 join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                        join 碰接方案工单表 t3 on t2.工单编号=t3.工单编号
                        join LANDFLOWGLOB t4 on t3.工单编号=t4.案件编号
                        join FLOWCTRLTBL t5 on t4.流程ID = t5.流程ID
                        join FLOWNODE t6 on t4.活动ID = t6.活动ID and t6.节点名称='完成'
                        where (t1.是否删除 !=1 or t1.是否删除 is null) and (班组 is not null or 班组 != '') 
                        and t1.工程性质 in ('连接','盲断','改线','维修')
                        and t3.碰接等级 in ('一级','二级','三级','四级')";
            // The date filter applies only when both bounds are non-blank. A single bound is
            // ignored and every date is counted. Both bounds are inclusive.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                joinExpression += string.Format("and t4.承办时间 >='{0}' and t4.承办时间<='{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            // The three queries give the total per 班组, the count per 班组 and 碰接等级, and the count
            // per 班组 and 工程性质. They are merged in memory below.
            string Expression = string.Format("select 班组,count(*) as 带气数量 {0} group by 班组", joinExpression);
            string Level = string.Format("select 班组,t3.碰接等级,count(*) as 级别数量 {0} group by 班组,t3.碰接等级", joinExpression);
            string Type = string.Format("select 班组,t1.工程性质,count(*) as 类型数量 {0} group by 班组,t1.工程性质", joinExpression);

            // A null table or a non-empty msg throws with that message. Any one query failing
            // therefore aborts the whole report, and no partial list is returned.
            DataTable dtExpression = Robot.DatabaseHelper.Instance.ExecuteDataTable(Expression, out msg);
            if (dtExpression == null || msg != "") throw new Exception(msg);
            DataTable dtLevel = Robot.DatabaseHelper.Instance.ExecuteDataTable(Level, out msg);
            if (dtLevel == null || msg != "") throw new Exception(msg);
            DataTable dtType = Robot.DatabaseHelper.Instance.ExecuteDataTable(Type, out msg);
            if (dtType == null || msg != "") throw new Exception(msg);

            List<GasInfo> gasLst = new List<GasInfo>();
            // One GasInfo is built per row of the totals table. For each group the level and type
            // tables are scanned in full, so the work is groups × (level rows + type rows). For
            // example, group A with total 5 and level rows (A, 一级, 2) and (A, 三级, 3) gets
            // Level1Num 2 and Level3Num 3. The other two level fields keep their default.
            foreach (DataRow item in dtExpression.Rows)
            {
                GasInfo gas = new GasInfo();
                gas.Group = item["班组"].ToString();
                gas.GasNum = CityServer.Lawer.DBTool.ToInt(item["带气数量"]);
                foreach (DataRow row in dtLevel.Rows)
                {
                    // Groups are matched on their ToString text, so a DBNull 班组 on both sides
                    // compares equal as an empty string.
                    if (item["班组"].ToString() == row["班组"].ToString())
                    {
                        // Only these four literal levels are mapped. The query's IN list lets no
                        // other level through, so no level row is skipped.
                        if (row["碰接等级"].ToString() == "一级")
                        {
                            gas.Level1Num = CityServer.Lawer.DBTool.ToInt(row["级别数量"]);
                        }
                        else if (row["碰接等级"].ToString() == "二级")
                        {
                            gas.Level2Num = CityServer.Lawer.DBTool.ToInt(row["级别数量"]);
                        }
                        else if (row["碰接等级"].ToString() == "三级")
                        {
                            gas.Level3Num = CityServer.Lawer.DBTool.ToInt(row["级别数量"]);
                        }
                        else if (row["碰接等级"].ToString() == "四级")
                        {
                            gas.Level4Num = CityServer.Lawer.DBTool.ToInt(row["级别数量"]);
                        }
                    }
                }
                foreach (DataRow row in dtType.Rows)
                {
                    if (item["班组"].ToString() == row["班组"].ToString())
                    {
                        // The four literal types here match the 工程性质 IN list in the query. Field
                        // order Type1Num to Type4Num follows 连接, 盲断, 改线, 维修, which the export
                        // columns 6 to 9 rely on.
                        if (row["工程性质"].ToString() == "连接")
                        {
                            gas.Type1Num = CityServer.Lawer.DBTool.ToInt(row["类型数量"]);
                        }
                        else if (row["工程性质"].ToString() == "盲断")
                        {
                            gas.Type2Num = CityServer.Lawer.DBTool.ToInt(row["类型数量"]);
                        }
                        else if (row["工程性质"].ToString() == "改线")
                        {
                            gas.Type3Num = CityServer.Lawer.DBTool.ToInt(row["类型数量"]);
                        }
                        else if (row["工程性质"].ToString() == "维修")
                        {
                            gas.Type4Num = CityServer.Lawer.DBTool.ToInt(row["类型数量"]);
                        }
                    }
                }
                gasLst.Add(gas);
            }
            // The list is in the order the database returned the totals rows. The grouped query
            // sets no ORDER BY.
            ret.getMe = gasLst;
            return ret;
        }
        /// <summary>
        /// 获取带气统计报表Url
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static Robot.ResultsEx<string> GetGasStatisticReportExportUrl(string dateFrom, string dateTo)
        {
            // The instance export method reports through out parameters. This wrapper copies them
            // into say and puts the path list in getMe. The list holds one relative path on
            // success and is empty otherwise.
            var ret = new Robot.ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            ReportOper rp = new ReportOper();
            ret.getMe = rp.GetGasStatisticReportFromUrl(dateFrom, dateTo, out statusCode, out errMsg);
            ret.say.statusCode = statusCode;
            ret.say.errMsg = errMsg;
            return ret;
        }
        public List<string> GetGasStatisticReportFromUrl(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // The status codes used here are "0000" for success, "0001" when there is no data and
            // "13002" when building or writing the workbook throws.
            statusCode = "0000";
            errMsg = "";
            //存放返回相对路径的Url
            List <string> url = new List<string>();
            // This call sits outside the try block. A database failure in the query propagates to
            // the caller as an exception and is not mapped to a status code.
            List<GasInfo> gasLst = GetGasStatisticReport(dateFrom, dateTo).getMe;
            // An empty result creates no folder and no file, and the caller gets an empty list
            // with "0001".
            if (gasLst.Count == 0)
            {
                statusCode = "0001";
                return url;
            }

            string dirpath = "";
            // Each export gets a new GUID subfolder. Calls reuse the same fixed file name, so the
            // folder keeps one export from overwriting another's file.
            string guid = System.Guid.NewGuid().ToString();
            string PPath = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + guid;
            // The two GetParent calls start from the application base directory. When it ends with
            // a separator, as C:\app\bin\, the first call yields C:\app\bin and the second C:\app.
            // The folder then becomes C:\app\BufFile\OutFiles\DownLoadFiles\ExportExcel\{guid}.
            dirpath = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + PPath;
            if (!Directory.Exists(dirpath))
            {
                Directory.CreateDirectory(dirpath);
            }
            // Tpath is where the file is written on disk. Path is the same location relative to
            // the root found above, and only Path is returned to the caller.
            string Tpath = dirpath + "\\带气情况统计表.xls"; //输出报表的绝对路径
            string Path = PPath + "\\带气情况统计表.xls"; //输出报表的相对路径            
            string pathtemp = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            try
            {
                // HSSF produces the older binary .xls format, which matches the file extension
                // used above.
                HSSFWorkbook workbook = new HSSFWorkbook();

                // The document and summary property sets carry author, company and creation time.
                // They must be attached to the workbook before Write to be saved in the file.
                NPOI.HPSF.DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                NPOI.HPSF.SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = System.DateTime.Now;
                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                //sheet页
                HSSFSheet sheet = workbook.CreateSheet("Sheet1") as HSSFSheet;
                //样式
                HSSFCellStyle style = workbook.CreateCellStyle() as HSSFCellStyle;
                // Font and styles are created once and shared by all cells. Creating a new style
                // per cell would grow the workbook's style table with every row.
                HSSFFont font = workbook.CreateFont() as HSSFFont;
                //样式属性
                font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);
                font.FontName = "宋体";
                font.FontHeightInPoints = 12;
                style.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                style.BorderLeft = style.BorderBottom = style.BorderRight = style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style.WrapText = true;
                style.SetFont(font);
                //标题
                HSSFCellStyle style2 = workbook.CreateCellStyle() as HSSFCellStyle;
                // CloneStyleFrom copies borders, alignment, wrapping and font from style. Only the
                // horizontal alignment is then changed.
                style2.CloneStyleFrom(style);
                style2.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Left;
                //表头样式
                HSSFCellStyle style4 = workbook.CreateCellStyle() as HSSFCellStyle;
                style4.CloneStyleFrom(style);
                // With the LeastDots pattern, the foreground and background are both set to the
                // same grey so the header fill looks uniform.
                style4.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                style4.FillPattern = NPOI.SS.UserModel.FillPattern.LeastDots;
                style4.FillBackgroundColor = HSSFColor.Grey25Percent.Index;
                //表体属性
                HSSFCellStyle style3 = workbook.CreateCellStyle() as HSSFCellStyle;
                // style3 copies the grey header look and removes its borders.
                style3.CloneStyleFrom(style4);
                style3.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                style3.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                style3.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                style3.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                //表体样式
                HSSFFont font2 = workbook.CreateFont() as HSSFFont;
                // The body font is a regular-weight 10-point 宋体, unlike the bold 12-point header
                // font.
                font2.FontName = "宋体";
                font2.FontHeightInPoints = 10;
                HSSFCellStyle style6 = workbook.CreateCellStyle() as HSSFCellStyle;

                style6.BorderLeft = style6.BorderBottom = style6.BorderRight = style6.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
                style6.WrapText = true;
                style6.Alignment = NPOI.SS.UserModel.HorizontalAlignment.Center;
                style6.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
                style6.SetFont(font2);
                //表体属性
                HSSFCellStyle style7 = workbook.CreateCellStyle() as HSSFCellStyle;
                // style7 copies the centred, wrapping 10-point body style with all borders
                // removed. Every data cell in the loop below uses it.
                style7.CloneStyleFrom(style6);
                style7.BorderLeft = NPOI.SS.UserModel.BorderStyle.None;
                style7.BorderBottom = NPOI.SS.UserModel.BorderStyle.None;
                style7.BorderRight = NPOI.SS.UserModel.BorderStyle.None;
                style7.BorderTop = NPOI.SS.UserModel.BorderStyle.None;

                int RowNum;

                RowNum = 0;
                sheet.CreateRow(0).CreateCell(0).CellStyle = style;
                sheet.GetRow(0).GetCell(0).SetCellValue("带气情况统计表");
                // The title in row 0 is merged across columns 0 to 9, which covers the ten data
                // columns written below.
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, 0, 9));
                RowNum = RowNum + 1;

                // The header takes two rows. 班组 and 带气数量 are each merged down over rows 1 and 2.
                // 级别 spans columns 2 to 5 and 类型 spans columns 6 to 9 on row 1, and row 2 carries
                // their sub-headings.
                sheet.CreateRow(RowNum).CreateCell(0).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(0).SetCellValue("班组");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum + 1, 0, 0));

                // The row created for cell 0 is fetched again with GetRow, not created anew, so
                // cells already placed in it stay.
                sheet.GetRow(RowNum).CreateCell(1).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(1).SetCellValue("带气数量");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum + 1, 1, 1));

                sheet.GetRow(RowNum).CreateCell(2).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(2).SetCellValue("级别");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 2, 5));

                sheet.GetRow(RowNum).CreateCell(6).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(6).SetCellValue("类型");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 6, 9));

                // Row 2 gets cells only in columns 2 to 9. Columns 0 and 1 of this row are covered
                // by the vertical merges started in row 1.
                RowNum = RowNum + 1;
                sheet.CreateRow(RowNum).CreateCell(2).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(2).SetCellValue("一级");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 2, 2));

                sheet.GetRow(RowNum).CreateCell(3).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(3).SetCellValue("二级");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 3, 3));

                sheet.GetRow(RowNum).CreateCell(4).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(4).SetCellValue("三级");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 4, 4));

                sheet.GetRow(RowNum).CreateCell(5).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(5).SetCellValue("四级");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 5, 5));

                sheet.GetRow(RowNum).CreateCell(6).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(6).SetCellValue("连接");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 6, 6));

                sheet.GetRow(RowNum).CreateCell(7).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(7).SetCellValue("盲断");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 7, 7));

                sheet.GetRow(RowNum).CreateCell(8).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(8).SetCellValue("改线");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 8, 8));

                sheet.GetRow(RowNum).CreateCell(9).CellStyle = style4;
                sheet.GetRow(RowNum).GetCell(9).SetCellValue("维修");
                sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(RowNum, RowNum, 9, 9));
                // Data rows start at row 3, after the title and the two header rows.
                RowNum = RowNum + 1;
                // One sheet row is written per GasInfo. Column 0 is the group, column 1 the total,
                // columns 2 to 5 levels 一级 to 四级 and columns 6 to 9 types 连接, 盲断, 改线, 维修. This
                // order must stay aligned with the header cells above.
                for (int i = 0; i < gasLst.Count; i++)
                {
                    GasInfo gas = gasLst[i];
                    sheet.CreateRow(RowNum).CreateCell(0).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(0).SetCellValue(gas.Group);

                    sheet.GetRow(RowNum).CreateCell(1).CellStyle = style7;
                    // The int counts go to the numeric SetCellValue overload, so these cells are
                    // stored as numbers, not text.
                    sheet.GetRow(RowNum).GetCell(1).SetCellValue(gas.GasNum);

                    sheet.GetRow(RowNum).CreateCell(2).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(2).SetCellValue(gas.Level1Num);

                    sheet.GetRow(RowNum).CreateCell(3).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(3).SetCellValue(gas.Level2Num);

                    sheet.GetRow(RowNum).CreateCell(4).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(4).SetCellValue(gas.Level3Num);

                    sheet.GetRow(RowNum).CreateCell(5).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(5).SetCellValue(gas.Level4Num);

                    sheet.GetRow(RowNum).CreateCell(6).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(6).SetCellValue(gas.Type1Num);

                    sheet.GetRow(RowNum).CreateCell(7).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(7).SetCellValue(gas.Type2Num);

                    sheet.GetRow(RowNum).CreateCell(8).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(8).SetCellValue(gas.Type3Num);

                    sheet.GetRow(RowNum).CreateCell(9).CellStyle = style7;
                    sheet.GetRow(RowNum).GetCell(9).SetCellValue(gas.Type4Num);

                    RowNum = RowNum + 1;
                }
                //输出Excel文件
                FileStream file = new FileStream(Tpath, FileMode.Create);
                workbook.Write(file);
                file.Close();
                // The relative path is added only after Write and Close succeed. If an exception
                // is caught, url stays empty and statusCode is 13002.
                url.Add(Path);
            }
            catch (Exception ex)
            {
                // Only the exception message is passed back. A GUID folder already created stays
                // on disk.
                statusCode = "13002";
                errMsg = ex.Message;
            }
            
            return url;
        }
        /// <summary>
        /// 获取带气统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static Robot.ResultsEx<GasInfo> GetGasLevelStatistic(string dateFrom, string dateTo,string level)
        {
            // The level-filtered variant reports its per-group count in GasInfo.GasNum, not in the
            // Level fields.
            var ret = new Robot.ResultsEx<GasInfo>();
            string msg = "";
            // A blank level returns at once with status "1001" and no list assigned to getMe. No
            // query is run.
            if (string.IsNullOrWhiteSpace(level))
            {
                ret.say.statusCode = "1001";
                ret.say.errMsg = "参数不能为空";
                return ret;
            }
            // This is the same join and filters as GetGasStatisticReport, so the counts here match
            // that report's level columns for the same dates.
            string joinExpression = @" from 碰接置换事件表 t1 join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                        join 碰接方案工单表 t3 on t2.工单编号=t3.工单编号
                        join LANDFLOWGLOB t4 on t3.工单编号=t4.案件编号
                        join FLOWCTRLTBL t5 on t4.流程ID = t5.流程ID
                        join FLOWNODE t6 on t4.活动ID = t6.活动ID and t6.节点名称='完成'
                        where (t1.是否删除 !=1 or t1.是否删除 is null) and (班组 is not null or 班组 != '') 
                        and t1.工程性质 in ('连接','盲断','改线','维修')
                        and t3.碰接等级 in ('一级','二级','三级','四级')";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                joinExpression += string.Format("and t4.承办时间 >='{0}' and t4.承办时间<='{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                // The equality is ANDed with the IN list above. A level outside 一级 to 四级 therefore
                // matches nothing and gives an empty list, not an error.
                joinExpression += string.Format(" and t3.碰接等级 = '{0}'", QuoteSqlValue(level));
            }
            // Grouping only by 班组 after fixing the level gives one row per group with its count
            // for that level. For example, level '二级' yields group A's Level2Num value as GasNum.
            string Expression = string.Format("select 班组,count(*) as 级别数量 {0} group by 班组", joinExpression);
            DataTable dtExpression = Robot.DatabaseHelper.Instance.ExecuteDataTable(Expression, out msg);
            // Query failures throw with the database message, as in the full report.
            if (dtExpression == null || msg != "") throw new Exception(msg);
            
            List<GasInfo> gasLst = new List<GasInfo>();
            foreach (DataRow item in dtExpression.Rows)
            {
                GasInfo gas = new GasInfo();
                gas.Group = item["班组"].ToString();
                gas.GasNum = CityServer.Lawer.DBTool.ToInt(item["级别数量"]);
                gasLst.Add(gas);
            }
            ret.getMe = gasLst;
            return ret;
        }
        /// <summary>
        /// 获取带气统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static Robot.ResultsEx<GasInfo> GetGasTypeStatistic(string dateFrom, string dateTo,string type)
        {
            // The type-filtered variant follows the same steps with t1.工程性质 in place of the level,
            // and its count also goes into GasNum.
            var ret = new Robot.ResultsEx<GasInfo>();
            string msg = "";
            // A blank type returns status "1001" without querying.
            if (string.IsNullOrWhiteSpace(type))
            {
                ret.say.statusCode = "1001";
                ret.say.errMsg = "参数不能为空";
                return ret;
            }
            string joinExpression = @" from 碰接置换事件表 t1 join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                        join 碰接方案工单表 t3 on t2.工单编号=t3.工单编号
                        join LANDFLOWGLOB t4 on t3.工单编号=t4.案件编号
                        join FLOWCTRLTBL t5 on t4.流程ID = t5.流程ID
                        join FLOWNODE t6 on t4.活动ID = t6.活动ID and t6.节点名称='完成'
                        where (t1.是否删除 !=1 or t1.是否删除 is null) and (班组 is not null or 班组 != '') 
                        and t1.工程性质 in ('连接','盲断','改线','维修')
                        and t3.碰接等级 in ('一级','二级','三级','四级')";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                joinExpression += string.Format("and t4.承办时间 >='{0}' and t4.承办时间<='{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(type))
            {
                // The equality is ANDed with the 工程性质 IN list. Only 连接, 盲断, 改线 or 维修 can produce
                // rows.
                joinExpression += string.Format(" and t1.工程性质 = '{0}'", QuoteSqlValue(type));
            }
            string Expression = string.Format("select 班组,count(*) as 类型数量 {0} group by 班组", joinExpression);

            DataTable dtExpression = Robot.DatabaseHelper.Instance.ExecuteDataTable(Expression, out msg);
            if (dtExpression == null || msg != "") throw new Exception(msg);

            List<GasInfo> gasLst = new List<GasInfo>();
            foreach (DataRow item in dtExpression.Rows)
            {
                GasInfo gas = new GasInfo();
                gas.Group = item["班组"].ToString();
                gas.GasNum = CityServer.Lawer.DBTool.ToInt(item["类型数量"]);
                gasLst.Add(gas);
            }
            ret.getMe = gasLst;
            return ret;
        }
        /// <summary>
        /// 获取事件分类统计报表
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static Robot.ResultsEx<EventTypeStatisInfo> GetEventTypeStatisReport(string dateFrom, string dateTo)
        {
            // Per reporting department, this counts six event categories in 巡检维修事件表. Each category
            // is a separate grouped subquery, left-joined onto the list of departments.
            var ret = new Robot.ResultsEx<EventTypeStatisInfo>();
            string msg = "";
            
            // The 1=1 lets every later condition be appended with a leading "and". Under SQL null
            // rules, rows whose 事件状态 is null fail != '无效' and are left out, here and in each
            // subquery.
            string selPers = @"select distinct 上报人部门 from 巡检维修事件表 where 1=1 and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // Each subquery gets the same optional inclusive date range on 上报时间, so all seven
                // selects cover the same period. The range applies only when both bounds are
                // non-blank.
                selPers += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            string fireExpression = @"select 上报人部门,count(*) as 消防栓问题 from 巡检维修事件表 where 事件类型='消防栓问题' and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                fireExpression += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            fireExpression += " group by 上报人部门";
            // This category merges two event types, 阀门问题 and 阀门井问题, into one count.
            string vavleExpression = @"select 上报人部门,count(*) as 阀门问题 from 巡检维修事件表 where 事件类型 in ('阀门问题','阀门井问题') and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                vavleExpression += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            vavleExpression += " group by 上报人部门";
            // This category merges 水表问题 and 水表井问题 into one count.
            string tapExpression = @"select 上报人部门,count(*) as 水表问题 from 巡检维修事件表 where 事件类型 in ('水表问题','水表井问题') and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                tapExpression += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            tapExpression += " group by 上报人部门";
            string pipeExpression = @"select 上报人部门,count(*) as 管段问题 from 巡检维修事件表 where 事件类型='管段问题' and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                pipeExpression += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            pipeExpression += " group by 上报人部门";
            string submitExpression = "select 上报人部门,count(*) as 基建问题 from 巡检维修事件表 where 事件类型='基建问题' and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                submitExpression += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            submitExpression += " group by 上报人部门";
            string testExpression = "select 上报人部门,count(*) as 测压点问题 from 巡检维修事件表 where 事件类型='测压点问题' and (是否删除 is null or 是否删除 !=1) and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                testExpression += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", QuoteSqlValue(dateFrom), QuoteSqlValue(dateTo));
            }
            testExpression += " group by 上报人部门";
            // The distinct department list drives the left joins, and a missing category count
            // comes back as NULL. The final WHERE keeps only departments with at least one
            // non-null count. A NULL department never matches on "=", so its counts stay NULL and
            // it is dropped.
            string Expression = string.Format(@"select t0.上报人部门, t1.消防栓问题, t2.阀门问题, t3.水表问题, t4.管段问题, t5.基建问题, t6.测压点问题
                                         from ({0}) t0 left join ({1}) t1 on t0.上报人部门 = t1.上报人部门
                                         left join ({2}) t2 on t0.上报人部门 = t2.上报人部门
                                         left join ({3}) t3 on t0.上报人部门 = t3.上报人部门
                                         left join ({4}) t4 on t0.上报人部门 = t4.上报人部门
                                         left join ({5}) t5 on t0.上报人部门 = t5.上报人部门
                                         left join ({6}) t6 on t0.上报人部门 = t6.上报人部门
                                         where 消防栓问题 is not null or 阀门问题 is not null or 水表问题 is not null or 管段问题 is not null or 基建问题 is not null or 测压点问题 is not null", 
                                         selPers, fireExpression, vavleExpression, tapExpression,
                                         pipeExpression, submitExpression, testExpression);
            DataTable dt = new DataTable();
            dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(Expression, out msg);
            // A null table or a non-empty message aborts with an exception. No partial list is
            // returned.
            if (dt == null || msg != "")
            {
                throw new Exception(msg);
            }
            List<EventTypeStatisInfo> eventTyLst = new List<EventTypeStatisInfo>();
            foreach (DataRow item in dt.Rows)
            {
                EventTypeStatisInfo eventMsg = new EventTypeStatisInfo();
                // The output names differ from the source categories. 基建问题 feeds 巡线施工工地上报记录 and
                // 测压点问题 feeds 巡线测压点上报记录.
                eventMsg.分公司 = item["上报人部门"].ToString();
                // Null counts from the left joins are passed through CityServer.Lawer.DBTool.ToInt, so a
                // department with no reports of one type shows that column as whatever ToInt
                // returns for DBNull.
                eventMsg.消防巡线完成量 = CityServer.Lawer.DBTool.ToInt(item["消防栓问题"]);
                eventMsg.阀门巡线完成量 = CityServer.Lawer.DBTool.ToInt(item["阀门问题"]);
                eventMsg.水表完成量 = CityServer.Lawer.DBTool.ToInt(item["水表问题"]);
                eventMsg.管段巡线完成量 = CityServer.Lawer.DBTool.ToInt(item["管段问题"]);
                eventMsg.巡线施工工地上报记录 = CityServer.Lawer.DBTool.ToInt(item["基建问题"]);
                eventMsg.巡线测压点上报记录 = CityServer.Lawer.DBTool.ToInt(item["测压点问题"]);
                eventTyLst.Add(eventMsg);
            }
            ret.getMe = eventTyLst;
            return ret;
        }
        /// <summary>
        /// 获取事件分类统计报表Url
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static Robot.ResultsEx<string> GetEventTypeStatisReportExportUrl(string dateFrom, string dateTo)
        {
            // Status and message come back through out parameters and are copied into say.
            var ret = new Robot.ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string url = GetEventTypeStatisReportFromUrl(dateFrom, dateTo, out statusCode, out errMsg);
            ret.say.statusCode = statusCode;
            ret.say.errMsg = errMsg;
            // The returned path is appended to getMe whatever statusCode says, so callers must
            // check say.statusCode before using it.
            ret.getMe.Add(url);
            return ret;
        }
    }
}
