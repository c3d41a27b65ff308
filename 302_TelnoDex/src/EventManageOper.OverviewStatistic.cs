/*
 * Builds event-report statistics and an Excel export for the event statistics page by composing
 * SQL text, running it through DatabaseHelper.Instance and mapping the rows into model lists. Most
 * methods report their outcome through out statusCode/errMsg pairs, with "0000" meaning success,
 * and return an empty list, null or "" on failure. GetEventOverviewSqlMain and
 * GetEventOverviewSqlMainForCount read 工单事件配置表 and stitch every configured event main table into
 * one UNION ALL query with aligned columns. The count methods then wrap the ForCount text in a
 * GROUP BY. GetEventAndCaseStatistic gathers four personal counters from other members of this
 * partial class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using NPOI;
using NPOI.HPSF;
using NPOI.HSSF.Record;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.Util;
using Robot;
using CityServer.Lawer;
using DBTool = CityServer.Lawer.DBTool;
using System.IO;
using Peldavia.MapGISCitySvr.Lawer;
using CityServer.LogManager;
using System.Web;
namespace TelnoDex
{
    /// <summary>
    /// 事件统计页面服务操作类
    /// </summary>
    public partial class EventManageOper
    {
        #region  导出事件统计表Excel
        /// <summary>
        /// 导出事件统计表Excel
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string ExportEventStaticExcel(DataTable dt, List<string> listHead, string TableName, out string StatusCode, out string ErrMsg)
        {
            // "0001" marks that no specific failure has been recorded yet; the outer catch only
            // writes the generic message while the code is still "0001", so a more specific code
            // set earlier survives.
            StatusCode = "0001";
            ErrMsg = "";
            try
            {
                string path = "";
                // A fresh GUID folder per export keeps two exports with the same TableName from
                // overwriting each other.
                string folder = Guid.NewGuid().ToString();
                // This relative path is used twice: appended to the parent directories to get the
                // disk path, and returned with the slashes flipped as the download URL.
                string RltUrl = "\\BufFile\\OutFiles\\DownLoadFiles\\ExportExcel\\" + folder;

                //获取下载目录
                try
                {
                    // Walks up from the application base directory with two GetParent calls, then
                    // appends RltUrl; the folder is created on first use.
                    path = Directory.GetParent(Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory).FullName).FullName + RltUrl;

                    if (!Directory.Exists(path))
                        Directory.CreateDirectory(path);
                }
                catch
                {
                    // Code 2004 marks a directory failure; the rethrow goes to the outer catch,
                    // which keeps this code and message because StatusCode is no longer "0001".
                    StatusCode = "2004";
                    ErrMsg = "获取或创建下载目录失败";
                    throw new Exception(ErrMsg);
                }

                // TableName becomes the file name; the .xls extension matches the binary format
                // that HSSFWorkbook writes.
                string FilePath = path + "\\" + TableName + ".xls";
                // Normalizes the export folder to end in exactly one separator, so the prefix test
                // cannot match a sibling folder whose name merely starts the same (folder "abc"
                // against "abc2").
                string exportFolder = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // A TableName holding ".." or separators that resolve outside the GUID folder
                // fails this test; the ArgumentException lands in the outer catch, which returns
                // "" with "导出失败".
                if (!Path.GetFullPath(FilePath).StartsWith(exportFolder, StringComparison.OrdinalIgnoreCase))
                {
                    throw new ArgumentException("TableName");
                }

                // HSSFWorkbook produces the legacy Excel 97-2003 binary format.
                HSSFWorkbook book = new HSSFWorkbook();
                // Fills the document summary and summary property sets (company, author, last
                // author, creation time) that appear in the file's properties.
                DocumentSummaryInformation dsi = NPOI.HPSF.PropertySetFactory.CreateDocumentSummaryInformation();
                dsi.Company = "TalsaRa";
                SummaryInformation si = NPOI.HPSF.PropertySetFactory.CreateSummaryInformation();
                si.Author = "TalsaRa";
                si.LastAuthor = "TalsaRa";
                si.CreateDateTime = DateTime.Now;
                book.DocumentSummaryInformation = dsi;
                book.SummaryInformation = si;
                // A single sheet receives every header and data row.
                HSSFSheet sheet = book.CreateSheet("Sheet1") as HSSFSheet;

                // One bold, centered style is shared by all header cells; data cells are written
                // without a style.
                HSSFFont font = book.CreateFont() as HSSFFont;
                HSSFCellStyle style = book.CreateCellStyle() as HSSFCellStyle;
                font.Boldweight = Convert.ToInt16(NPOI.SS.UserModel.FontBoldWeight.Bold);//加粗
                style.SetFont(font);
                style.Alignment =NPOI.SS.UserModel.HorizontalAlignment.Center;//水平居中
                style.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;//垂直居中


                //创建表头  
                if (listHead.Count > 0)
                {
                    // Row 0 holds the merged group headers, row 1 the column names, and data
                    // starts at row 2.
                    var rowHead = sheet.CreateRow(0);
                    // Column 1 of row 0 gets a fixed label; a listHead entry whose start index is
                    // 1 would replace this cell.
                    HSSFCell cellHead = rowHead.CreateCell(1) as HSSFCell;
                    cellHead.SetCellValue("事件类型");
                    cellHead.CellStyle = style;
                    for (int i = 0; i < listHead.Count; i++)
                    {
                        // Each entry is "start,end,text"; "2,4,已处理" puts the text in column 2 and
                        // merges columns 2 to 4 of row 0. An entry with fewer than three parts
                        // throws, and the outer catch returns "".
                        string[] strResult = listHead[i].Split(',');
                        int index1 = 0;
                        int index2 = 0;
                        // A part that fails to parse leaves the index at 0, so such text lands in
                        // column 0.
                        Int32.TryParse(strResult[0], out index1);
                        Int32.TryParse(strResult[1], out index2);
                        HSSFCell cell = rowHead.CreateCell(index1) as HSSFCell;
                        cell.SetCellValue(strResult[2]);
                        cell.CellStyle = style;
                        //合并单元格并赋值
                        sheet.AddMergedRegion(new NPOI.SS.Util.CellRangeAddress(0, 0, index1, index2));

                    }
                }

                //创建表
                if (dt != null)
                {
                    // Row 1 receives one header cell per DataTable column.
                    sheet.CreateRow(1);
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Names like "表.字段" keep only the part after the first dot; "A.B.C" gives
                        // "B", and a name without a dot is used whole.
                        string[] strResult = dt.Columns[j].ColumnName.Split('.');
                        string headName = "";
                        if (strResult.Length > 1)
                            headName = strResult[1];
                        else
                            headName = strResult[0];
                        sheet.GetRow(1).CreateCell(j).SetCellValue(headName);
                        sheet.GetRow(1).GetCell(j).CellStyle = style;
                        // Width is in 1/256ths of a character, so 6400 is 25 characters.
                        sheet.SetColumnWidth(j, 6400);
                    }

                    for (int j = 0; j < dt.Rows.Count; j++)
                    {
                        // Offsets by 2 past both header rows; DataTable row 0 becomes sheet row 2.
                        int rowIndex = j + 2;
                        for (int k = 0; k < dt.Columns.Count; k++)
                        {
                            // The row is created once, on its first column; a table with no
                            // columns therefore writes no data rows.
                            if (sheet.GetRow(rowIndex) == null)
                            {
                                sheet.CreateRow(rowIndex);
                            }
                            // Every value is written as text through ToString, so numbers become
                            // text cells and DBNull becomes an empty string.
                            sheet.GetRow(rowIndex).CreateCell(k).SetCellValue(dt.Rows[j][k].ToString());
                        }
                    }
                }

                // FileMode.Create replaces any existing file at this path.
                FileStream files = new FileStream(FilePath, FileMode.Create);
                book.Write(files);
                files.Close();

                // Success clears the message; the status code changes only here or in the
                // directory catch.
                StatusCode = "0000";
                ErrMsg = "";
                // Returns the relative URL with forward slashes, such as
                // /BufFile/OutFiles/DownLoadFiles/ExportExcel/<guid>/<TableName>.xls.
                return (RltUrl + "\\" + TableName + ".xls").Replace("\\", "/"); ;
            }
            catch (Exception ex)
            {
                if (StatusCode == "0001")
                    ErrMsg = "导出失败";
                // An empty string tells the caller the export failed; StatusCode is then "0001" or
                // "2004".
                return "";
            }
        }


        #endregion


        #region  获取人员上报事件总数统计
        /// <summary>
        /// 获取人员上报事件总数统计
        /// </summary>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="depart"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventTypeStaticModel> GetEventTypeStList(string dateFrom, string dateTo, string depart, out string statusCode, out string errMsg)
        {
            // Starts as success; only an empty or failed query changes the code.
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStaticModel> list = new List<EventTypeStaticModel>();

            // Counts events per reporter, skipping rows with no reporter name and rows whose state
            // is '无效'.
            string strStatic = @"select 上报人名称,COUNT(*) 事件总数 
                                    from 巡检维修事件表 
                                    where 1=1 and 上报人名称 is not null and 上报人名称 <> '' and 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(depart))
            {
                // Doubling single quotes keeps the department inside its SQL string literal.
                strStatic += " and 上报人部门 = '" + depart.Replace("'", "''") + "'";
            }
            // The date filter applies only when both bounds are given; a single bound is ignored.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = Convert.ToDateTime(dateFrom);
                DateTime dtTo = Convert.ToDateTime(dateTo);
                // The end bound is midnight after dateTo, so events at any time on the dateTo day
                // pass the strict less-than test; the lower bound is strict as well.
                DateTime dtEnd = dtTo.AddDays(1);
                // DateTime.ToString() uses the current culture's format, and the database parses
                // that text as a date.
                strStatic += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dtFrom.ToString(), dtEnd.ToString());

            }
            // Rows flagged 是否删除 = 1 are excluded; a null flag counts as not deleted.
            strStatic += " and (是否删除 is null or 是否删除 <> 1)";
            strStatic += " group by 上报人名称";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strStatic);
            if (dt != null && dt.Rows.Count > 0)
            {
                // Sums every reporter's count for the summary row; a count that fails to parse
                // adds 0.
                int totalNum = 0;
                foreach (DataRow item in dt.Rows)
                {
                    EventTypeStaticModel model = new EventTypeStaticModel();
                    model.ReporterName = item["上报人名称"].ToString();
                    model.StatNum = item["事件总数"].ToString();
                    int num = 0;
                    Int32.TryParse(model.StatNum, out num);
                    totalNum += num;
                    list.Add(model);
                }

                // The summary row is appended last with ReporterID "0" and name "全部"; reporters
                // with 3 and 5 events give it 8. It is added only when at least one reporter row
                // exists.
                EventTypeStaticModel model1 = new EventTypeStaticModel();
                model1.ReporterID = "0";
                model1.ReporterName = "全部";
                model1.StatNum = totalNum.ToString();
                list.Add(model1);
            }
            else
            {
                // EX0002 means no data; the caller still receives an empty list, never null.
                statusCode = "EX0002";
                errMsg = "未查询到人员上报事件数据";
            }

            return list;
        }
        #endregion


        #region    提供部门每天上报事件量
        /// <summary>
        /// 部门近期每天事件上报统计
        /// </summary>
        /// <param name="depart"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventTypeStaticModel> QueryDepartDayReportEventInfoEVLENOR(string depart, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStaticModel> list = new List<EventTypeStaticModel>();
            // The window runs from midnight 19 days ago up to midnight tomorrow, so the day loop
            // below visits 20 calendar days ending today.
            DateTime datetime = DateTime.Now;
            datetime = datetime.AddDays(-19);
            string dateFrom = datetime.ToString("yyyy-MM-dd");
            datetime = DateTime.Now;
            datetime = datetime.AddDays(1);
            string dateTo = datetime.ToString("yyyy-MM-dd");
            string strStatic = "";
            // The inner query turns 上报时间 into yyyy-mm-dd text (style 120 cut to 10 characters), so
            // grouping by it groups by calendar day.
            string sqlReportDepart = "select  事件名称 ,上报人名称, Convert(varchar(10), 上报时间, 120)上报日期,上报人部门 from 巡检维修事件表 where 上报人名称 is not null and  上报人名称<>'' and 事件状态!='无效' ";
            // Both bounds are always set above, so this filter is always applied, with a strict
            // lower bound on the midnight of the first day.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = Convert.ToDateTime(dateFrom);
                DateTime dtTo = Convert.ToDateTime(dateTo);
                sqlReportDepart += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dateFrom, dateTo);
            }

            if (!string.IsNullOrWhiteSpace(depart))
            {
                sqlReportDepart += " and 上报人部门 = '" + depart.Replace("'", "''") + "'";
            }
            // Counts events per department per day; days without reports produce no row here.
            strStatic = string.Format(@"select  T1.上报人部门 ,T1.上报日期, COUNT(T1.上报日期)事件总数 from ({0}) T1  group by  T1.上报人部门,T1.上报日期

                                           ORDER BY T1.上报人部门,T1.上报日期", sqlReportDepart
);


            // Lists the distinct departments from the same filtered rows; the outer loop iterates
            // over these.
            string sqlStaticDepart = string.Format("select distinct T1.上报人部门 from ({0}) T1  group by  T1.上报人部门 ORDER BY T1.上报人部门", sqlReportDepart);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strStatic);
            DataTable dtReportDepart = DatabaseHelper.Instance.ExecuteDataTable(sqlStaticDepart);
            // The grid is built only when the per-day query returned rows.
            if (dt != null && dt.Rows.Count > 0)
            {
                // For each department and each of the 20 days exactly one model is added, giving a
                // dense grid; 3 departments give 60 models.
                for (int k = 0; k < dtReportDepart.Rows.Count; k++)
                {


                    DateTime dtFrom = Convert.ToDateTime(dateFrom);
                    DateTime dtTo = Convert.ToDateTime(dateTo);
                    for (DateTime dt1 = dtFrom; dt1 < dtTo; dt1 = dt1.AddDays(1))
                    {
                        EventTypeStaticModel model = new EventTypeStaticModel();
                        // In this result ReporterName carries the department name, not a person.
                        model.ReporterName = dtReportDepart.Rows[k][0].ToString();

                        model.ReportTime = dt1.ToString("yyyy-MM-dd");
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {

                            // The yyyy-mm-dd text parses back to midnight of that day, so it
                            // compares equal to dt1, which also sits at midnight.
                            DateTime dt2 = Convert.ToDateTime(dt.Rows[i][1]);
                            // On a match the count is stored and break stops the scan before the
                            // "0" below can overwrite it; each non-matching row resets StatNum to
                            // "0", so a day with no match ends at "0".
                            if (dtReportDepart.Rows[k][0].ToString().Equals(dt.Rows[i][0].ToString()) && dt2 == dt1)
                            {
                                model.StatNum = dt.Rows[i][2].ToString();
                                break;
                            }
                            model.StatNum = "0";
                        }
                        list.Add(model);

                    }

                }
            }
            else
            {
                // EX0002 with an empty list when no reports fall in the window.
                statusCode = "EX0002";
                errMsg = "未查询到事件上报数据";
            }

            return list;

        }
        #endregion
        #region  查询个人上报事件数据   
        /// <summary>
        /// 查询个人上报事件数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventTypeStaticModel> QueryOneManDetailEventInfo(string userName, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStaticModel> list = new List<EventTypeStaticModel>();
            // Counts events per 事件内容 for one reporter, skipping the '无效' state.
            string strStatic = @"select 事件内容,count(*)事件数量 from 巡检维修事件表 where 1=1 and 事件状态!='无效' ";
            // "全部" is the name of the summary row produced by GetEventTypeStList and disables the
            // reporter filter; a null userName filters on an empty name.
            if (userName != "全部")
            {
                strStatic = strStatic + " and 上报人名称 = '" + (userName ?? "").Replace("'", "''") + "' ";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtFrom = Convert.ToDateTime(dateFrom);
                DateTime dtTo = Convert.ToDateTime(dateTo);
                // Same inclusive-day end bound as in GetEventTypeStList.
                DateTime dtEnd = dtTo.AddDays(1);
                strStatic += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dtFrom.ToString(), dtEnd.ToString());

            }
            strStatic += " and (是否删除 is null or 是否删除 <> 1)";
            strStatic += " group by 事件内容";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strStatic);
            if (dt != null && dt.Rows.Count > 0)
            {
                foreach (DataRow item in dt.Rows)
                {
                    EventTypeStaticModel model = new EventTypeStaticModel();
                    // Each row echoes the requested userName, so unfiltered results carry "全部".
                    model.ReporterName = userName;
                    model.EventType = item["事件内容"].ToString();
                    model.StatNum = item["事件数量"].ToString();
                    list.Add(model);
                }
            }
            else
            {
                // EX0002 with an empty list when nothing matches.
                statusCode = "EX0002";
                errMsg = "未查询到个人上报事件类型统计数据";
            }


            return list;





        }
        #endregion


        #region    更改业务线上表结构，为各用户表添加主键
        /// <summary>
        /// 更改业务线上表结构，为各用户表添加ID主键
        /// </summary>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static bool AlterPrimaryKey(out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "";

            // In SQL Server, sysobjects rows with type 'u' are the user tables.
            string strSql = "select * from [sysobjects] where [type] = 'u' order by [name]";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // Returns false when the table list is null or empty; errMsg then holds whatever the
            // query reported.
            if (dt == null || dt.Rows == null || dt.Rows.Count < 1)
            {
                return false;
            }
            else
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    string tableName = dt.Rows[i]["name"].ToString();
                    try
                    {
                        string err = "";
                        // Tries to add a primary key on ID to every user table; a table without an
                        // ID column or one that already has a primary key fails, and the error
                        // text in err is not used.
                        string insertsql = string.Format("ALTER TABLE {0} ADD PRIMARY KEY (ID)", tableName);
                        DatabaseHelper.Instance.ExecuteNonQuery(insertsql, out err);
                    }
                    catch (Exception ex)
                    {

                    }
                }
                // true means the table list was read, not that every table was altered; statusCode
                // stays "".
                return true;
            }
        }

        #endregion


        #region 事件首页：事件类型分类数量统计
        /// <summary>
        /// 事件首页：事件类型分类数量统计
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType">系统类型</param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventOverviewEventNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Uses the count variant, passing only the station, event name and date filters; the
            // other filters stay empty.
            string strSql = GetEventOverviewSqlMainForCount(sysType, userID, station, "", "", eventName, "", "", "", dateFrom, dateTo);
            List<EventItemState> list = new List<EventItemState>();
            // Groups by event type, counting only rows whose derived 事件状态 is one of the seven
            // listed states.
            strSql = string.Format(@"select 事件名称, COUNT(*) 数量 from ({0}) T
where 事件状态 in ('处理中','待处理','待审核','无效','已处理','结案关闭','直接关闭') 
group by 事件名称", strSql);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null)
            {
                // A null result logs the failing SQL with the client IP, sets 1004 and returns
                // null rather than an empty list.
                Logger.Append(DateTime.Now, "首页数目查询", "GetEventOverviewEventNum", 1, "首页数目查询", strSql, DBTool.GetClientIP());
                statusCode = "1004";
                return null;
            }
            else
            {
                // An empty result still succeeds with "0000" and an empty list.
                foreach (DataRow item in dt.Rows)
                {
                    EventItemState model = new EventItemState();
                    // Status holds the event type name in this result, not a state.
                    model.Status = DBTool.ToString(item["事件名称"]);
                    model.Num = DBTool.ToInt(item["数量"]);
                    list.Add(model);
                }

                return list;
            }
        }
        #endregion

        #region 事件-首页工单查询-简洁版
        /// <summary>
        /// 事件-首页工单查询-简洁版
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static string GetEventOverviewSqlMain(string sysType, string userID = "", string station = "",
                  string businessType = "", string eventState = "", string eventName = "",
                  string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // Loads the configuration rows of reportable event types (是否上报 = 1); each row names
            // the main table of one event type.
            string strSql = @"select t3.* from 工单事件配置表 t3 where  t3.是否上报 = 1";

            //系统名查询条件
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both exclude types whose 事件权限 contains ",工程管理"; any other system
                // keeps only types whose 事件权限 contains a comma followed by that system name.
                switch (sysType)
                {
                    case "业务系统":
                        strSql += @" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        strSql += @" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        strSql += string.Format(@" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        strSql += string.Format(@" and t3.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                // An empty string tells callers that no event type is configured for this system.
                return "";
            }
            //找出摘要字段集的最大值
            int max = 0;
            foreach (DataRow dr in dt.Rows)
            {
                int len = dr["摘要字段"].ToString().Split(',').Length;
                max = Math.Max(len, max);
            }
            // Column template for one branch; {0} is later replaced by the optional columns, and
            // 事件状态 is aliased to 事件状态2 so the outer query can derive its own 事件状态.
            strSql = @"select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            //遍历业务事件主表，获取所有数据集
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string[] abstracts = dr["摘要字段"].ToString().Split(',');
                for (int index = 0; index < max; index++)
                {
                    // Missing or empty summary entries become '' constants, keeping every branch
                    // aligned column by column; with max 2, the "c" branch gets '' as 摘要1.
                    if (abstracts.Length <= index || abstracts[index] == "")
                    {
                        strSql += ",'' as 摘要" + index;
                    }
                    else
                    {
                        // Each entry is inserted as a column expression and cast to varchar(500)
                        // so the branches share one type for every 摘要 column.
                        strSql += ", cast(" + abstracts[index] + " as varchar(500)) as 摘要" + index;
                    }
                }
                string field = "";
                // These columns exist only in some main tables; ExistColumn decides whether to
                // select the real column or a '' constant under the same name.
                string[] fields = new string[] { "路径位置", "区域位置", "工单号" };
                foreach (var item in fields)
                {
                    string columns;
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), item, out columns))
                    {
                        field += "," + item;
                    }
                    else
                    {
                        field += ",'' as " + item;
                    }
                }
                // Formatting the whole accumulated string is possible because earlier branches
                // already had their {0} replaced, so only the newest template's placeholder is
                // filled.
                strSql = string.Format(strSql, field);
                strSql = strSql + " from " + dr["事件主表"].ToString();
                // When several event types share one main table, each branch is restricted to its
                // own event name.
                if (EventMethod.IsMultEventCommonTable())
                {
                    strSql = strSql + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // Stops after the last branch so no dangling "union all select" is appended
                // without a from clause.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                strSql += @" union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            }

            // dt holds t3.*, so its columns reveal whether the configuration table has the
            // association columns; if not, empty constants keep the output shape.
            string isAssocColumn = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                isAssocColumn = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // Joins the union with the configuration table to add business fields, and derives
            // 事件状态: a '待处理' row whose 更新时间 differs from 上报时间 is reported as '处理中'. The newTable
            // wrapper lets the filters below use these aliases.
            strSql = $@"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{isAssocColumn}
                , CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from({strSql}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            // "where 1=1" lets every optional filter below start with "and".
            strSql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation "1" and a userID, the station filter matches 上报站点 against the
                // user's own stations instead of using the station argument; if the user has none,
                // no station filter is added.
                if (!string.IsNullOrEmpty(sameStation) && sameStation=="1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> stationResult = WorkFlowManageOper.GetStation(userID, "", "");
                    if (stationResult.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        stationResult.getMe.ForEach(s =>
                        {
                            // The pattern matches only when the station name sits between commas
                            // inside 上报站点.
                            stations.Add($@"上报站点 LIKE '%,{s},%'");
                        });
                        strSql = strSql + $" AND ({string.Join(" OR ", stations)})";
                    }
                }
                else
                {
                    // Otherwise the comma-separated station list becomes a quoted IN list; "A,B"
                    // gives in ('A','B').
                    strSql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Business types, states and event names below follow the same comma-list to
                // IN-list conversion.
                strSql = strSql + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSql = strSql + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // The free-text search covers number, reporter, department and every 摘要 column up
                // to max; each {0} is filled with the same escaped text.
                string condition = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < max; i++)
                {
                    condition += " or 摘要" + i + " like '%{0}%'";
                }
                condition += ")";

                strSql += string.Format(condition, eventInfo.Replace("'", "''"));
            }
            //事件名称过滤条件，支持多事件名称
            if (!string.IsNullOrEmpty(eventName))
            {
                strSql = strSql + " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                strSql = strSql + " and 上报人部门 = '" + reportDepart.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                strSql = strSql + " and 上报人名称 = '" + reporter.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Both bounds apply only when both are given; they are passed through as text and
                // both are inclusive.
                strSql = strSql + " and 上报时间 >= '" + dateFrom.Replace("'", "''") + "' and 上报时间 <= '" + dateTo.Replace("'", "''") + "'";
            }
            // Soft-deleted rows are excluded last, after every optional filter.
            strSql += @" and (是否删除 is null or 是否删除 <> 1)";
            return strSql;
        }

        /// <summary>
        /// Builds the same UNION ALL as GetEventOverviewSqlMain, but without the join to 工单事件配置表,
        /// so its rows carry only the event-table columns plus the derived 事件状态; the deleted-row
        /// filter opens the where clause.
        /// </summary>
        public static string GetEventOverviewSqlMainForCount(string sysType, string userID = "", string station = "",
                 string businessType = "", string eventState = "", string eventName = "",
                 string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            string strSql = @"select t3.* from 工单事件配置表 t3 where  t3.是否上报 = 1";

            //系统名查询条件
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Same system-name filtering as GetEventOverviewSqlMain.
                switch (sysType)
                {
                    case "业务系统":
                        strSql += @" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        strSql += @" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        strSql += string.Format(@" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        strSql += string.Format(@" and t3.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            //找出摘要字段集的最大值
            int max = 0;
            // Widest summary list, so every branch has the same number of 摘要 columns.
            foreach (DataRow dr in dt.Rows)
            {
                int len = dr["摘要字段"].ToString().Split(',').Length;
                max = Math.Max(len, max);
            }
            strSql = @"select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            //遍历业务事件主表，获取所有数据集
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string[] abstracts = dr["摘要字段"].ToString().Split(',');
                for (int index = 0; index < max; index++)
                {
                    // Pads missing summary entries with '' to keep the union branches aligned.
                    if (abstracts.Length <= index || abstracts[index] == "")
                    {
                        strSql += ",'' as 摘要" + index;
                    }
                    else
                    {
                        strSql += ", cast(" + abstracts[index] + " as varchar(500)) as 摘要" + index;
                    }
                }
                string field = "";
                string[] fields = new string[] { "路径位置", "区域位置", "工单号" };
                foreach (var item in fields)
                {
                    string columns;
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), item, out columns))
                    {
                        field += "," + item;
                    }
                    else
                    {
                        field += ",'' as " + item;
                    }
                }
                // Fills only the newest branch's {0} with the optional columns, as in
                // GetEventOverviewSqlMain.
                strSql = string.Format(strSql, field);
                strSql = strSql + " from " + dr["事件主表"].ToString();
                if (EventMethod.IsMultEventCommonTable())
                {
                    strSql = strSql + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // Ends the union after the last configured table.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                strSql += @" union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            }

            // Wraps the union only to derive 事件状态 from 事件状态2 and the two time columns, without any
            // configuration fields.
            strSql = $@"
                select * from (
                select
                T.*
                , CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from({strSql}) T
            ) newTable ";
            // Putting the deleted-row filter first lets every later condition start with "and".
            strSql += " where (是否删除 is null or 是否删除 <> 1) ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // Same sameStation rule as GetEventOverviewSqlMain: the user's own stations are
                // matched in 上报站点, and the station argument is ignored.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> stationResult = WorkFlowManageOper.GetStation(userID, "", "");
                    if (stationResult.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        stationResult.getMe.ForEach(s =>
                        {
                            stations.Add($@"上报站点 LIKE '%,{s},%'");
                        });
                        strSql = strSql + " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Comma-separated stations become a quoted IN list on 处理站点.
                    strSql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                strSql = strSql + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSql = strSql + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Free-text search over number, reporter, department and each 摘要 column.
                eventInfo = eventInfo.Trim();
                string condition = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < max; i++)
                {
                    condition += " or 摘要" + i + " like '%{0}%'";
                }
                condition += ")";

                strSql += string.Format(condition, eventInfo.Replace("'", "''"));
            }
            //事件名称过滤条件，支持多事件名称
            if (!string.IsNullOrEmpty(eventName))
            {
                strSql = strSql + " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                strSql = strSql + " and 上报人部门 = '" + reportDepart.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                strSql = strSql + " and 上报人名称 = '" + reporter.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Inclusive text bounds, applied only when both dates are given.
                strSql = strSql + " and 上报时间 >= '" + dateFrom.Replace("'", "''") + "' and 上报时间 <= '" + dateTo.Replace("'", "''") + "'";
            }
            return strSql;
        }
        #endregion

        #region 首页数目显示
        /// <summary>
        /// 人员端首页数目显示
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="eventName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sysType"></param>
        /// <param name="station"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo, string sysType, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Builds the count SQL with station, event name and date filters only.
            string strSql = GetEventOverviewSqlMainForCount(sysType, userID, station, "", "", eventName, "", "", "", dateFrom, dateTo);
            List<EventItemState> list = new List<EventItemState>();
            // Counts rows per derived 事件状态, limited to the seven listed states.
            strSql = string.Format(@"select 事件状态, COUNT(ID) 数量 from ({0}) T 
 where 事件状态 in ('处理中','待处理','待审核','无效','已处理','结案关闭','直接关闭') group by 事件状态", strSql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            // Unlike GetEventOverviewEventNum, an empty result is also treated as an error: 1004,
            // a prefixed message and null.
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            else
            {
                foreach (DataRow item in dt.Rows)
                {
                    EventItemState model = new EventItemState();
                    // Here Status holds the derived state name.
                    model.Status = DBTool.ToString(item["事件状态"]);
                    model.Num = DBTool.ToInt(item["数量"]);
                    list.Add(model);
                }

                return list;
            }
        }
        #endregion


        #region 首页-个人工作统计
        /// <summary>
        /// Returns a one-element list with four counters for userID; statusCode and errMsg are
        /// overwritten by every call, so they end with the values from the last call.
        /// </summary>
        public List<EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter,
            out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            int count = 0;
            EventCaseStatModel model = new EventCaseStatModel();
            model.UserID = userID;

            //1、上报事件数量：上报人为自己
            List<EventItemState> itemsOverview = this.GetEventOverviewStateNum(userID, sysType, "", "", "", "", "", "",
                reporter, "", "", "", out statusCode, out errMsg);
            // Takes Num from the entry whose Status is "全部" in the overview for this reporter.
            model.上报事件数量 = itemsOverview.Find(state => state.Status == "全部").Num;
            // The same "全部" entry, filtered to the states 待处理 and 待审核, gives the count awaiting
            // dispatch.
            itemsOverview = this.GetEventBoxStateNum(userID, "", "待处理,待审核", "", "", "", "", "", "",
                sysType, "", "", "", out statusCode, out errMsg, "");
            model.待调度事件数量 = itemsOverview.Find(state => state.Status == "全部").Num;

            //2、在办工单数量
            this.GetCurrentUserDoingBox(userID, 20, 1, "流程名称", "desc",
                 sysType, "", "", "", "", "", "", "", "", "", "",
                out count, out statusCode, out errMsg, "");
            model.在办工单数量 = count;

            //3、已办工单数量
            this.GetCurrentUserDoneBox(userID, 29, 1, "流程名称", "desc",
                sysType, "", "", "", "", "", "", "", "",
                 out count, out statusCode, out errMsg);
            model.已办工单数量 = count;
            // The single model is wrapped in a list as the return type requires.
            List<EventCaseStatModel> list = new List<EventCaseStatModel>();
            list.Add(model);
            return list;
        }
        #endregion
    }
}
