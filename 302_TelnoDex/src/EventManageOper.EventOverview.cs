/*
 * Runs event queries and turns their rows into either an Excel download or in-memory lists of
 * EventItem and EventItemByMonth for the UI. Every method follows the same path: an EventMethod
 * builder returns a SQL string, DatabaseHelper.Instance runs it into a DataTable, and the rows are
 * read by fixed Chinese column names. Failures are reported through the statusCode and errMsg out
 * parameters rather than exceptions: the list methods return null on a failed query, while the
 * export returns an empty list. The paging methods also count every matching row first, so
 * totalNum is independent of the page returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System.IO;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;

namespace TelnoDex
{
    /// <summary>
    /// 案件画面事件操作类
    /// </summary>
    /// 
    public partial class EventManageOper
    {
        /// <summary>
        /// 导出事件调度箱列表为Excel 2016/10/18
        /// </summary>
        public List<string> ExportEventOverViewBoxInfoByType(string sortFields, string direction, string userID, string sysType, string businessType, string eventState, string eventName, string eventInfo, string station, string reportDepart, string reporter, string dateFrom, string dateTo, string excludeStates, string area, string timeType, out string statusCode, out string errMsg)
        {
            //获取事件调度箱的列表
            string sql = EventMethod.GetEventOverViewBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo,
                                                            reportDepart, reporter, timeType, dateFrom, dateTo, excludeStates, area,
                                                            "", 0, 0, "", station);
            // Empty sort text and zero limits are the same values the paging methods below pass
            // when no page is asked for. Sorting is then applied by the outer query that
            // ExportEventBoxSheetsByType wraps around this SQL.
            return ExportEventBoxSheetsByType(sql, sortFields, direction, out statusCode, out errMsg);
        }

        /// <summary>
        /// The rows of a box's query (sorted as asked), one sheet for each event type with its summary
        /// fields, into a workbook: its download path.
        /// </summary>
        private List<string> ExportEventBoxSheetsByType(string sql, string sortFields, string direction, out string statusCode, out string errMsg)
        {
            // "0000" is kept only if the query and the whole workbook write succeed; the failure
            // branches below overwrite it.
            statusCode = "0000";
            errMsg = "";
            List<string> ret = new List<string>();
            // Any value other than exactly "desc" (including "DESC", null or empty) becomes "asc",
            // so only these two keywords ever reach the SQL text.
            direction = direction == "desc" ? "desc" : "asc";
            // Wrapping the built query as a derived table named temp lets the ORDER BY below apply
            // to the final result set by the column names the box query exposes.
            sql = "select * from (" + sql + ") temp";
            // The sort text is appended only when it consists solely of word characters,
            // whitespace, commas, dots and square brackets. For example "上报时间, 事件编号" passes
            // because \w in .NET matches CJK letters, while text containing ';' or quotes fails
            // and the export simply runs unsorted, without reporting an error.
            if (!string.IsNullOrWhiteSpace(sortFields) && Regex.IsMatch(sortFields, @"^[\w\s,\.\[\]]+$"))
            {
                sql += " order by " + sortFields + " " + direction;
            }

            //执行SQL获取查询结果表
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table gives "0001" and an empty list, with errMsg left as the helper set it;
            // no file or folder is created in that case.
            if (dt == null)
            {
                statusCode = "0001";
                return ret;
            }

            //获取不重复事件类型集合
            List<string> al_eventTypes = EventBoxEventType(dt);

            //构造文件存储地址
            string newFilePath = "";
            // Each export gets its own GUID-named folder. This lets concurrent exports share the
            // fixed file name below without overwriting each other's workbook.
            string newGuidFileName = Guid.NewGuid().ToString();//原文件名                       
            string dstOldFilePath = @"\BufFile\OutFiles\DownLoadFiles\ExportExcel\" + newGuidFileName;
            // The physical folder is built from the application base directory through two
            // GetParent calls, followed by the same relative path that is later returned for
            // download.
            newFilePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + dstOldFilePath;
            if (!Directory.Exists(newFilePath))
            {
                // CreateDirectory also creates the missing intermediate BufFile\OutFiles\...
                // folders, so the first export works on a fresh install.
                Directory.CreateDirectory(newFilePath);
            }
            //定义文件名（真实地址）和下载地址
            string newFilePathAndFile = newFilePath + @"\事件调度箱列表.xls";
            // The caller receives this relative path, not the physical one, so it can be mapped to
            // a download URL under the site root.
            string newBakupDLPath = dstOldFilePath + @"\事件调度箱列表.xls";

            //定义Excel文件中图片路径
            string pictureFilePath = Directory.GetParent(Directory.GetParent(System.AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + @"\BufFile\OutFiles\UploadFiles\";

            // Any exception inside this block turns into status "13002" with the exception
            // message. The workbook is then not written and the list comes back empty.
            try
            {
                //在内存中创建Excel对象
                HSSFWorkbook workbook = new HSSFWorkbook();

                #region 设置文档属性
                // These are the standard OLE property sets of an .xls file (company, author, last
                // author and creation time), as shown in the file's properties dialog.
                DocumentSummaryInformation dsi = PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";//公司名称
                SummaryInformation si = PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";//作者
                si.LastAuthor = "TalsaRa";//最后一次保存的作者
                si.CreateDateTime = System.DateTime.Now;//创建时间

                workbook.DocumentSummaryInformation = dsi;
                workbook.SummaryInformation = si;
                #endregion

                #region 设置样式
                HSSFCellStyle style_head = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font_title = workbook.CreateFont() as HSSFFont;
                // The bold 12-point font applies to header cells through style_head and the clones
                // made from it.
                font_title.Boldweight = Convert.ToInt16(FontBoldWeight.Bold);
                font_title.FontName = "宋体";
                font_title.FontHeightInPoints = 12;
                style_head.Alignment = HorizontalAlignment.Center;
                style_head.VerticalAlignment = VerticalAlignment.Center;
                style_head.WrapText = true;
                style_head.SetFont(font_title);
                style_head.BorderTop = style_head.BorderRight = style_head.BorderBottom = style_head.BorderLeft = BorderStyle.Thin;

                HSSFCellStyle centerHead = workbook.CreateCellStyle() as HSSFCellStyle;
                centerHead.CloneStyleFrom(style_head);
                centerHead.Alignment = HorizontalAlignment.Left;

                // color_head is the clone actually used for every header cell: thin borders,
                // centred, wrapped and bold from style_head, plus a grey 25% fill with the
                // LeastDots pattern.
                HSSFCellStyle color_head = workbook.CreateCellStyle() as HSSFCellStyle;
                color_head.CloneStyleFrom(style_head);
                color_head.FillForegroundColor = HSSFColor.Grey25Percent.Index;
                color_head.FillPattern = FillPattern.LeastDots;
                color_head.FillBackgroundColor = HSSFColor.Grey25Percent.Index;

                HSSFCellStyle color_head_nostyle = workbook.CreateCellStyle() as HSSFCellStyle;
                color_head_nostyle.CloneStyleFrom(color_head);
                color_head_nostyle.BorderTop = color_head_nostyle.BorderRight = color_head_nostyle.BorderBottom = color_head_nostyle.BorderLeft = BorderStyle.None;

                HSSFCellStyle style_cell = workbook.CreateCellStyle() as HSSFCellStyle;
                HSSFFont font_cell = workbook.CreateFont() as HSSFFont;
                font_cell.FontName = "宋体";
                font_cell.FontHeightInPoints = 10;
                style_cell.BorderTop = style_cell.BorderRight = style_cell.BorderBottom = style_cell.BorderLeft = BorderStyle.Thin;
                style_cell.WrapText = true;
                style_cell.Alignment = HorizontalAlignment.Center;
                style_cell.VerticalAlignment = VerticalAlignment.Center;
                style_cell.SetFont(font_cell);

                // centerCell is used for every data cell. It keeps style_cell's centred, wrapped
                // 10-point font but has no borders, so only the header row is boxed.
                HSSFCellStyle centerCell = workbook.CreateCellStyle() as HSSFCellStyle;
                centerCell.CloneStyleFrom(style_cell);
                centerCell.BorderTop = centerCell.BorderRight = centerCell.BorderBottom = centerCell.BorderLeft = BorderStyle.None;

                #endregion

                //创建工作簿: 根据事件类型进行分类，同一种类型事件的调度箱构成一个工作簿
                for (int i = 0; i < al_eventTypes.Count; i++)
                {
                    // One sheet is created for each entry returned by EventBoxEventType, named
                    // after that entry. NPOI throws if a sheet name repeats or breaks Excel's
                    // naming rules (over 31 characters or characters such as : \ / ? * [ ]), which
                    // ends the export with "13002".
                    string eventTypeName = al_eventTypes[i];
                    HSSFSheet sheet = workbook.CreateSheet(eventTypeName) as HSSFSheet;//工作簿对象

                    //工作表格式：序号,事件类型,事件编号,事件状态,上报人,上报人部门,上报时间，更新时间,办理情况,坐标位置,处理人信息，调度箱摘要字段
                    int iRowIndex = 0;
                    // Row 0 is the header. Columns 0 to 10 are fixed, and the type-specific
                    // summary columns follow from column 11.
                    sheet.CreateRow(iRowIndex).CreateCell(0).CellStyle = color_head;//cell序列
                    sheet.GetRow(iRowIndex).GetCell(0).SetCellValue("序号");
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex,iRowIndex,0,0));
                    sheet.GetRow(iRowIndex).CreateCell(1).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(1).SetCellValue("事件类型");
                    // Widths are in 1/256 of a character, so 6000 is about 23 characters. Column 0
                    // (序号) keeps the default width.
                    sheet.SetColumnWidth(1, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 1, 1));
                    sheet.GetRow(iRowIndex).CreateCell(2).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(2).SetCellValue("事件编号");
                    sheet.SetColumnWidth(2, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 2, 2));
                    sheet.GetRow(iRowIndex).CreateCell(3).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(3).SetCellValue("事件状态");
                    sheet.SetColumnWidth(3, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 3, 3));
                    sheet.GetRow(iRowIndex).CreateCell(4).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(4).SetCellValue("上报人");
                    sheet.SetColumnWidth(4, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 4, 4));
                    sheet.GetRow(iRowIndex).CreateCell(5).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(5).SetCellValue("上报人部门");
                    sheet.SetColumnWidth(5, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 5, 5));
                    sheet.GetRow(iRowIndex).CreateCell(6).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(6).SetCellValue("上报时间");
                    sheet.SetColumnWidth(6, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 6, 6));
                    sheet.GetRow(iRowIndex).CreateCell(7).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(7).SetCellValue("更新时间");
                    sheet.SetColumnWidth(7, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 7, 7));
                    sheet.GetRow(iRowIndex).CreateCell(8).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(8).SetCellValue("办理情况");
                    sheet.SetColumnWidth(8, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 8, 8));
                    sheet.GetRow(iRowIndex).CreateCell(9).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(9).SetCellValue("坐标位置");
                    sheet.SetColumnWidth(9, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 9, 9));
                    sheet.GetRow(iRowIndex).CreateCell(10).CellStyle = color_head;
                    sheet.GetRow(iRowIndex).GetCell(10).SetCellValue("处理人信息");
                    sheet.SetColumnWidth(10, 6000);
                    sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 10, 10));

                    // The summary captions differ per event type, which is why each sheet can have
                    // a different number of trailing columns.
                    List<string> summaryFields = EventBoxSummaryField(dt,eventTypeName);
                    for (int j = 0; j < summaryFields.Count; j++)
                    {
                        sheet.GetRow(iRowIndex).CreateCell(11 + j).CellStyle = color_head;
                        sheet.GetRow(iRowIndex).GetCell(11 + j).SetCellValue(summaryFields[j]);
                        sheet.SetColumnWidth(11 + j, 6000);
                        sheet.AddMergedRegion(new CellRangeAddress(iRowIndex, iRowIndex, 11 + j, 11 + j));
                    }
                    // Data rows start at row 1, directly below the header.
                    iRowIndex += 1;
                    // Only the rows of this event type go to this sheet. The sort order from the
                    // outer query is expected to carry through to them.
                    DataTable subDt = EventBoxTableByType(dt,eventTypeName);
                    for (int j = 0; j < subDt.Rows.Count; j++)
                    {
                        sheet.CreateRow(iRowIndex).CreateCell(0).CellStyle = centerCell;
                        // The sequence number restarts at 1 on every sheet, because it comes from
                        // the per-type row index j and not from iRowIndex.
                        sheet.GetRow(iRowIndex).GetCell(0).SetCellValue(j + 1);
                        sheet.GetRow(iRowIndex).CreateCell(1).CellStyle = centerCell;
                        // These column names must exist in the box query's result. A missing one
                        // makes the DataRow indexer throw, which fails the whole export with
                        // "13002".
                        sheet.GetRow(iRowIndex).GetCell(1).SetCellValue(subDt.Rows[j]["事件类型"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(2).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(2).SetCellValue(subDt.Rows[j]["事件编号"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(3).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(3).SetCellValue(subDt.Rows[j]["事件状态"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(4).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(4).SetCellValue(subDt.Rows[j]["上报人名称"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(5).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(5).SetCellValue(subDt.Rows[j]["上报人部门"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(6).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(6).SetCellValue(subDt.Rows[j]["上报时间"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(7).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(7).SetCellValue(subDt.Rows[j]["更新时间"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(8).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(8).SetCellValue(subDt.Rows[j]["办理情况"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(9).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(9).SetCellValue(subDt.Rows[j]["坐标位置"].ToString());
                        sheet.GetRow(iRowIndex).CreateCell(10).CellStyle = centerCell;
                        sheet.GetRow(iRowIndex).GetCell(10).SetCellValue(subDt.Rows[j]["处理人信息"].ToString());
                        for (int m = 0; m < summaryFields.Count; m++)
                        {
                            sheet.GetRow(iRowIndex).CreateCell(11 + m).CellStyle = centerCell;
                            // Summary values are matched to captions by position: caption j sits
                            // in column 11+j and reads column 摘要j. For example, two captions fill
                            // columns 11 and 12 from 摘要0 and 摘要1.
                            sheet.GetRow(iRowIndex).GetCell(11 + m).SetCellValue(subDt.Rows[j]["摘要"+m.ToString()].ToString());
                        }
                        iRowIndex++;
                    }
                }

                //写入Excel工作簿
                FileStream file = new FileStream(newFilePathAndFile, FileMode.Create);
                workbook.Write(file);
                file.Close();

                // The path is added only after the file is written, so an empty returned list
                // always means the export failed.
                ret.Add(newBakupDLPath);
            }
            catch (Exception ex)
            {
                statusCode = "13002";
                errMsg = ex.Message;
            }
            return ret;
        }

        /// <summary>
        /// 获取事件列表视图(带分页) 2016/2/29
        /// </summary>
        /// <param name="pageSize">每页的容量</param>
        /// <param name="pageNum">当前页号</param>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="station">站点(三级站点接口会用到)</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">业务状态</param>
        /// <param name="eventName">业务名称</param>
        /// <param name="eventInfo">业务编号关键字</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sameStation">子站点标识</param>
        /// <param name="totalNum">记录总数量</param>
        /// <param name="statusCode">业务状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回符合条件的事件列表</returns>
        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum,
            string sortFields, string direction, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string sysType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            //返回值
            totalNum = 0;

            //第一步：获取sql语句
            string sql = "";
            // sqlMain is the unpaged filtered query. It is used here only to count matches and to
            // detect that no query could be built.
            string sqlMain = EventMethod.GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo,
            reportDepart, reporter, dateFrom, dateTo, sameStation);

            // An empty main query stops the call before any database access, giving "1003", a null
            // list and totalNum left at 0.
            if (string.IsNullOrWhiteSpace(sqlMain))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }

            // totalNum counts all matching rows regardless of page. The errMsg set here is
            // overwritten by the data query below, so a counting error alone does not fail the
            // call.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);

            // Paging needs a positive size, a positive page number and a sort field. If any of
            // these is missing, the unpaged SQL is used and every matching row is returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //分页提高效率:原因，ROW_NUMBER()必须依赖排序字段、排序顺序；若无排序则当作SQL报错处理
                //limit 就是每页pageSize个记录，目前pageNum是第几页
                int limitFrom = pageSize * (pageNum - 1) + 1;//start at
                // With pageSize 10 and pageNum 2, limitFrom is 11 and limitTo is 21. Both are
                // passed unchanged to GetEventOverviewSql, which decides how they bound the row
                // numbers.
                int limitTo = pageSize * pageNum + 1;//end at
                sql = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                    reportDepart, reporter, dateFrom, dateTo, sameStation,
                    sortFields, limitFrom, limitTo, direction);
            }
            else
            {
                // Empty sort text and zero limits are the values used here for "no paging".
                sql = EventMethod.GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                    reportDepart, reporter, dateFrom, dateTo, sameStation,
                    "", 0, 0, "");
            }

            //第二步：执行sql获取查询结果表
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Any non-empty errMsg is treated as failure, even if a table came back. The caller
            // then gets "1004", a fixed message and null.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> li_event = new List<EventItem>();

            // Each row becomes one EventItem, in the order the query returned.
            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                EventItem ei = new EventItem();                

                //第三步：解析页面返回的信息
                ei.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                ei.EventName = dt.Rows[i]["事件名称"].ToString();
                ei.EventCode = dt.Rows[i]["事件编号"].ToString();
                // This makes one extra EventMethod call per row to set the related-case flag from
                // the event code.
                ei.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(ei.EventCode);
                ei.EventState = dt.Rows[i]["事件状态"].ToString();
                ei.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                ei.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                // Only leading and trailing commas are removed, so a value like ",A,B," becomes
                // "A,B".
                ei.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(new char[] { ',' });//去掉首尾的逗号
                ei.DealStation = dt.Rows[i]["处理站点"].ToString();
                ei.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                ei.BizCode = dt.Rows[i]["业务编码"].ToString();
                ei.BusinessType = dt.Rows[i]["业务类型"].ToString();
                ei.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                ei.FieldGroup = dt.Rows[i]["字段集"].ToString();
                ei.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                ei.IsCreate = dt.Rows[i]["是否发起"].ToString();
                ei.IsReport = dt.Rows[i]["是否上报"].ToString();
                //更新状态和坐标位置里面有图片下标，造成出错。
                ei.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                // After commas are trimmed, a value without "rings" must split into exactly two
                // parts to be kept. "113.2,22.5" stays, while "," (which trims to ""), "1" or
                // "1,2,3" are all cleared to "". Any value containing "rings" is kept as it is.
                ei.XY = dt.Rows[i]["坐标位置"].ToString().Trim(new char[] { ',' });
                //获取的空坐标为“,”为避免影响前端显示，该处重置
                if (!ei.XY.Contains("rings") && ei.XY.Split(',').Length != 2) ei.XY = "";
                ei.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                ei.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                //关联事件字段，以格式“100(4);4(5)”表示，关联事件编号为100和4，关联字段集为4和5
                ei.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                ei.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                //获取摘要
                List<string> summaryFieldName = EventMethod.GetSummaryFieldName(ei.BusinessType, ei.EventName, "");
                // The first entry of GetSummaryFieldName is a comma-separated list of captions.
                // Its count decides how many 摘要N columns are read, so the query must return 摘要0 up
                // to 摘要(count-1), or the DataRow indexer throws.
                string[] summaryArray = summaryFieldName[0].Split(',');
                for (int j = 0; j < summaryArray.Length; j++)
                {
                    // For captions "名称,地址" with values "A","B", Summary becomes "A,B," and
                    // SummaryDetail becomes "名称：A&emsp;地址：B&emsp;".
                    ei.Summary = ei.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    ei.SummaryDetail = ei.SummaryDetail + summaryArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Trim removes every leading and trailing comma. Empty values at either end
                // therefore vanish: values "", "B" give ",B," and then just "B".
                ei.Summary = ei.Summary.Trim(new char[] { ',' });
                //去除SummaryDetail后面的“&”
                int positionAnd = ei.SummaryDetail.Trim().LastIndexOf('&');
                // LastIndexOf returns -1 when SummaryDetail has no '&', which happens when there
                // are no summary captions, and the removal step is then skipped.
                if (positionAnd >= 0)
                {
                    // A length of 6 means the text ends exactly in "&emsp;". In that case only
                    // this final separator is cut, so "名称：A&emsp;地址：B&emsp;" becomes
                    // "名称：A&emsp;地址：B".
                    if (ei.SummaryDetail.Trim().Substring(positionAnd).Length == 6)
                    {
                        ei.SummaryDetail = ei.SummaryDetail.Remove(positionAnd).Trim();
                    }
                }

                li_event.Add(ei);
            }

            // The status and message are reset only after every row is mapped, so the count-step
            // message never leaks into a successful result.
            statusCode = "0000";
            errMsg = "";
            return li_event;
        }

        /// <summary>
        /// 根据按照年月分组：事件或案件 统计每个月上报的案件数量 2016/7/6
        /// </summary>
        /// <param name="groupType">按照什么分组：月month、年year、区域area、事件类型eventType</param>
        /// <param name="station">站点(三级站点接口会用到)</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">业务状态</param>
        /// <param name="eventName">业务名称</param>
        /// <param name="eventInfo">业务编号关键字</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sameStation">子站点标识</param>
        /// <param name="statusCode">业务状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回符合条件的某个月案件列表</returns>
        public List<EventItemByMonth> GetEventOverviewByGroupType(string groupType, string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string sysType,
            out string statusCode, out string errMsg)
        {
            //第一步：获取sql语句
            string sql = "";
            string select = "";
            string group = "";
            // select holds the projected grouping expressions and group holds the GROUP BY
            // expressions. In the month and year cases they are aliased as year and month so the
            // rows can be read by those names below.
            if (groupType == "month")
            {
                // Style 120 is SQL Server's ODBC canonical format (yyyy-mm-dd hh:mi:ss), so 上报时间
                // is parsed from text in that layout before YEAR and MONTH are taken.
                select = "year(convert(datetime,上报时间,120)) year,month(convert(datetime,上报时间,120)) month";
                group = "year(convert(datetime,上报时间,120)),month(convert(datetime,上报时间,120))";
            }
            else if (groupType == "year")
            {
                select = "year(convert(datetime,上报时间,120)) year";
                group = "year(convert(datetime,上报时间,120))";
            }
            else if (groupType == "area")
                group = select = "处理站点";
            else if (groupType == "eventType")
                group = select = "事件名称";
            // For a groupType other than the four handled, select and group stay empty but are
            // still passed to the builder.
            sql = EventMethod.GetEventOverviewByGroupTypeSql(select, group, userID, sysType, station, businessType, eventState, eventName, eventInfo,
            reportDepart, reporter, dateFrom, dateTo, sameStation);

            //第二步：执行sql获取查询结果表
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // The same "1004" and null convention applies as in the list methods.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItemByMonth> li_event = new List<EventItemByMonth>();
            // Each group type reads its own columns. Every branch also expects a count column from
            // the grouped query. For an unknown groupType no branch runs, and an empty list is
            // returned with "0000".
            if(groupType == "month")
            {
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    EventItemByMonth eventItem = new EventItemByMonth();
                    eventItem.year = dt.Rows[i]["year"].ToString();
                    eventItem.month = dt.Rows[i]["month"].ToString();
                    // Convert.ToInt32 throws on a DBNull count; a null check is needed if the
                    // query could ever return one.
                    eventItem.count = Convert.ToInt32(dt.Rows[i]["count"]);
                    li_event.Add(eventItem);
                }
            }
            else if(groupType == "area")
            {
                // In the area case, rows whose 处理站点 reduces to the same first station are merged
                // into one entry, and their counts are added together.
                EventItemByMonth eventItem;
                //区，镇街，村
                int count = 0;
                // Each row adds its count to both its station entry and the overall total, which
                // is the denominator for the percentages below.
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    //获取各区域的部门数量
                    string stationName = dt.Rows[i][select].ToString().Trim(new char[] { ',' });
                    // "A,B" is counted under "A" only, after the surrounding commas are trimmed.
                    if (stationName.Contains(',')) stationName = stationName.Split(',')[0]; 

                    // Find is a linear search, so merging costs one scan per row. Station names
                    // are compared case-sensitively and exactly.
                    eventItem = li_event.Find(a => a.station == stationName);
                    if (eventItem != null)
                        eventItem.count += Convert.ToInt32(dt.Rows[i]["count"]);
                    else
                    {
                        eventItem = new EventItemByMonth();
                        eventItem.station = stationName;
                        eventItem.count = Convert.ToInt32(dt.Rows[i]["count"]);
                        li_event.Add(eventItem);
                    }
                    //获取总数
                    count += Convert.ToInt32(dt.Rows[i]["count"]);
                }
                //统计比重
                for(int i = 0;i < li_event.Count;i++)
                {
                    // The percentage is the station's share of the total with two decimals; for
                    // example counts 3 and 1 give "75.00" and "25.00". With a total of 0, percent
                    // is left unset.
                    if(count != 0)
                    li_event[i].percent = (Convert.ToDouble(li_event[i].count) * 100 / count).ToString("0.00");
                }
            }
            else if(groupType == "eventType")
            {
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    // Event types are not merged; each grouped row becomes one entry with its name
                    // stripped of surrounding commas.
                    li_event.Add(new EventItemByMonth {
                        eventType = dt.Rows[i][select].ToString().Trim(new char[] { ',' }),
                        count = Convert.ToInt32(dt.Rows[i]["count"])
                    });                    
                }
            }
            else if(groupType == "year")
            {
                // In the year case, only year and count are filled; month, station and percent
                // stay at their defaults.
                for (int i = 0; i < dt.Rows.Count; ++i)
                {
                    EventItemByMonth eventItem = new EventItemByMonth();
                    eventItem.year = dt.Rows[i]["year"].ToString();
                    eventItem.count = Convert.ToInt32(dt.Rows[i]["count"]);
                    li_event.Add(eventItem);
                }
            }

            statusCode = "0000";
            errMsg = "";
            return li_event;
        }  

        /// <summary>
        /// 获取事件概览信息(按照条件筛选) 2016/2/29
        /// </summary>
        /// <param name="station">站点(三级站点接口会用到)</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">业务状态</param>
        /// <param name="eventName">业务名称</param>
        /// <param name="eventInfo">业务编号关键字</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sameStation">子站点标识</param>
        /// <param name="statusCode">业务状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回符合条件的案件列表</returns>
        public List<EventItem> GetEventOverviews(string userID,
            string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation,
            string sysType,
            out string statusCode, out string errMsg)
        {
            //第一步：获取sql语句
            string sql = "";

            // No paging or sorting is applied here, so every matching event is loaded.
            sql = EventMethod.GetEventOverviewsSql(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                reportDepart, reporter, dateFrom, dateTo, sameStation);

            //第二步：执行sql获取查询结果表
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // As in the paging methods, any error text from the helper fails the call with "1004"
            // and null.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> li_event = new List<EventItem>();

            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                //要过滤无处理站点的案件和测试案件
                string station_i = dt.Rows[i]["处理站点"].ToString().Trim(new char[] { ',' });
                // Rows are skipped when their station is empty after trimming commas or when it
                // contains "测试", so they never reach the result list.
                if (string.IsNullOrEmpty(station_i) || station_i.Contains("测试"))
                {
                    continue;
                }
                //该站点概览界面不显示
                if (station_i == "站点_龙岗")
                {
                    // Rows of this one fixed station name are also dropped from the overview.
                    continue;
                }
                //处理站点：一般情况下只有一个，存在多个时取第一个
                if (station_i.Contains(',')) station_i = station_i.Split(',')[0];
                // By this point station_i holds only the first station of a comma-separated list,
                // and that value becomes DealStation.
                EventItem ei = new EventItem();

                //第三步：解析页面返回的信息
                ei.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                ei.EventName = dt.Rows[i]["事件名称"].ToString();
                ei.EventCode = dt.Rows[i]["事件编号"].ToString();
                ei.EventState = dt.Rows[i]["事件状态"].ToString();
                // Unlike the paged list, DealStation here is the trimmed first station rather than
                // the raw column value.
                ei.DealStation = station_i;
                //更新状态和坐标位置里面有图片下标，造成出错。
                ei.XY = dt.Rows[i]["坐标位置"].ToString().Trim(new char[] { ',' });
                //获取的空坐标为“,”为避免影响前端显示，该处重置
                if (!ei.XY.Contains("rings") && ei.XY.Split(',').Length != 2) ei.XY = "";
                ei.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                ei.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                //关联事件字段，以格式“100(4);4(5)”表示，关联事件编号为100和4，关联字段集为4和5
                ei.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                ei.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                // Only basic fields, coordinates, times and relations are filled here; reporter,
                // summary and business fields stay at their defaults.
                li_event.Add(ei);
            }

            statusCode = "0000";
            errMsg = "";
            return li_event;
        }

        /// <summary>
        /// 获取事件子流程列表(带分页) 2016/1/22
        /// </summary>
        /// <param name="pageSize">每页的容量</param>
        /// <param name="pageNum">当前页号</param>
        /// <param name="sortFields">排序的字段，如 事件编号,上报时间 </param>
        /// <param name="direction">排序方向，如desc</param>
        /// <param name="station">站点(三级站点接口会用到)</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">业务状态</param>
        /// <param name="eventName">业务名称</param>
        /// <param name="eventInfo">业务编号关键字</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sameStation">子站点标识</param>
        /// <param name="caseNo">流程所属案件编号</param>
        /// <param name="reportTime">流程所属案件上报时间</param>
        /// <param name="totalNum">记录总数量</param>
        /// <param name="statusCode">业务状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns>返回符合条件的事件列表</returns>
        public List<EventItem> GetEventSubprocessviewWithPaging(
            int pageSize, int pageNum, string sortFields, string direction,
            string userID, string station, string businessType,
            string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string sysType,string caseNo,string reportTime,
            out int totalNum,out string statusCode, out string errMsg)
        {
            //返回值
            totalNum = 0;

            //第一步：获取sql语句
            string sql = "";
            // caseNo and reportTime go into both the count query and the page query, so totalNum
            // and the page come from the same filtered set.
            string sqlMain = EventMethod.GetEventSubprocessviewSqlMain(userID, sysType, caseNo,reportTime ,station, businessType, eventState, eventName, eventInfo,
            reportDepart, reporter, dateFrom, dateTo, sameStation);

            // The count is taken directly with no check for an empty query; its errMsg is
            // overwritten by the data query below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);

            // This uses the same paging rule as GetEventOverviewWithPaging: sorted paging only
            // with a positive size, a positive page and a sort field, otherwise all rows.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //分页提高效率:原因，ROW_NUMBER()必须依赖排序字段、排序顺序；若无排序则当作SQL报错处理
                //limit 就是每页pageSize个记录，目前pageNum是第几页
                int limitFrom = pageSize * (pageNum - 1) + 1;//start at
                // With pageSize 20 and pageNum 1, limitFrom is 1 and limitTo is 21, and both are
                // passed to the builder as they are.
                int limitTo = pageSize * pageNum + 1;//end at
                sql = EventMethod.GetEventSubprocessviewSql(userID, sysType, caseNo, reportTime, station, businessType, eventState, eventName, eventInfo,
                    reportDepart, reporter, dateFrom, dateTo, sameStation,
                    sortFields, limitFrom, limitTo, direction);
            }
            else
            {
                sql = EventMethod.GetEventSubprocessviewSql(userID, sysType, caseNo, reportTime, station, businessType, eventState, eventName, eventInfo,
                    reportDepart, reporter, dateFrom, dateTo, sameStation,
                    "", 0, 0, "");
            }

            //第二步：执行sql获取查询结果表
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // A null table or any error text gives "1004" and a null list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> li_event = new List<EventItem>();

            for (int i = 0; i < dt.Rows.Count; ++i)
            {
                EventItem ei = new EventItem();                

                //第三步：解析页面返回的信息
                ei.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                ei.EventName = dt.Rows[i]["事件名称"].ToString();
                ei.EventCode = dt.Rows[i]["事件编号"].ToString();
                // There is one related-case lookup per row, the same as in the overview page.
                ei.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(ei.EventCode);
                ei.EventState = dt.Rows[i]["事件状态"].ToString();
                ei.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                ei.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                ei.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(new char[] { ',' });//去掉首尾的逗号
                ei.DealStation = dt.Rows[i]["处理站点"].ToString();
                ei.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                ei.BizCode = dt.Rows[i]["业务编码"].ToString();
                ei.BusinessType = dt.Rows[i]["业务类型"].ToString();
                ei.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                ei.FieldGroup = dt.Rows[i]["字段集"].ToString();
                ei.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                ei.IsCreate = dt.Rows[i]["是否发起"].ToString();
                ei.IsReport = dt.Rows[i]["是否上报"].ToString();
                //更新状态和坐标位置里面有图片下标，造成出错。
                ei.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                ei.XY = dt.Rows[i]["坐标位置"].ToString().Trim(new char[] { ',' });
                //获取的空坐标为“,”为避免影响前端显示，该处重置
                if (!ei.XY.Contains("rings") && ei.XY.Split(',').Length != 2) ei.XY = "";
                ei.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                ei.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                //关联事件字段，以格式“100(4);4(5)”表示，关联事件编号为100和4，关联字段集为4和5
                ei.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                ei.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                //获取摘要
                List<string> summaryFieldName = EventMethod.GetSummaryFieldName(ei.BusinessType, ei.EventName, "");
                // As in the overview page, the summary captions decide which 摘要N columns must be
                // present in this query's result.
                string[] summaryArray = summaryFieldName[0].Split(',');
                for (int j = 0; j < summaryArray.Length; j++)
                {
                    ei.Summary = ei.Summary + dt.Rows[i]["摘要" + j].ToString() + ",";
                    ei.SummaryDetail = ei.SummaryDetail + summaryArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                ei.Summary = ei.Summary.Trim(new char[] { ',' });
                //去除SummaryDetail后面的“&”
                int positionAnd = ei.SummaryDetail.Trim().LastIndexOf('&');
                if (positionAnd >= 0)
                {
                    // Only a trailing six-character "&emsp;" is removed; any other text after the
                    // last '&' is left untouched.
                    if (ei.SummaryDetail.Trim().Substring(positionAnd).Length == 6)
                    {
                        ei.SummaryDetail = ei.SummaryDetail.Remove(positionAnd).Trim();
                    }
                }

                li_event.Add(ei);
            }

            // Success is set only after all rows are mapped.
            statusCode = "0000";
            errMsg = "";
            return li_event;
        }
    }
}
