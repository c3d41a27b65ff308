/*
 * Serves REST endpoints for several data areas: a yearly safety-check export to Excel, leakage
 * monitoring, SCADA and alarm lists, counts and pages of project-custody and pipe-renovation
 * events, a water-quality passthrough, and duty-staff logs. Most methods either pass their
 * arguments to a LeakageOper call or build SQL text themselves, then copy the returned status code
 * and message into a Results<T> wrapper. Values spliced into SQL text go through EscapeSqlText,
 * and sort column names go through QuoteSqlIdentifier. The event methods report "0000" on success
 * and "-1004" on any failure, and they query the default, patrol or gas database depending on the
 * method.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.IO;
using System.ServiceModel.Activation;
using CityServer.Lawer;
using Newtonsoft.Json;
using CityServer.IntegratedServer;
using System.Data;
using Newtonsoft.Json.Linq;
using System.Data.Common;
using System.Data.SqlClient;
using System.Web;
using MySql.Data.MySqlClient;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using CityServer.ExportExcel;
using TelnoDex;
using System.Net;
using CityServer.IntegratedServer.supportClasses;
using static CityServer.IntegratedServer.PeltaTra.PeltaTraData;
using System.Web.Script.Serialization;
using CityServer.MapServer;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Cache;
using System.Net.Http.Headers;
using System.Web.Security;
using CityServer.IntegratedServer.GarteRel.supportClasses;

namespace CityServer.IntegratedServer
{
    /// <summary>
    /// IREST 的摘要说明
    /// </summary>
    public partial class REST : IREST
    {
        /// <summary>
        /// Streams an .xlsx file of safety-check rows for one store and user type. The rows are
        /// read from one table per calendar year in the date range, joined with UNION ALL. The
        /// method also sets the download headers on the current WCF response.
        /// </summary>
        public Stream ExportAJDetailData(string dept_name, string startDate, string endDate,string user_type)
        {
            string info = "";
            string statusCode = "";
            //从开始日期到结束日期的表名
            int startYear = string.IsNullOrEmpty(startDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(startDate).ToString("yyyy"));
            int endYear = string.IsNullOrEmpty(endDate) ? DateTime.Now.Year : DBTool.ToInt(DateTime.Parse(endDate).ToString("yyyy")); ;
            List<string> datas = new List<string>();
            for (int year = startYear; year <= endYear; year++)
            {
                // Each yearly table name follows the pattern ajjlx_{year}. UNION ALL needs every
                // one of these tables to have the same column layout.
                string table_data = string.Format("select * from ajjlx_{0}", year);
                datas.Add(table_data);
            }
            // For the years 2022 and 2023 this gives "select * from ajjlx_2022 union all select *
            // from ajjlx_2023". UNION ALL keeps duplicate rows that appear in more than one year.
            string table = string.Join(" union all ", datas);

            string fileName = "安检明细";
            DataTable dtExcel = new DataTable();
            // The range is half-open: exec_time must be at least startDate and below endDate.
            // Every value placed inside a quoted literal is passed through EscapeSqlText first, so
            // a single quote in the input stays part of the text.
            string selectSql = "SELECT * FROM ("+ table +")t WHERE exec_time >= '" + EscapeSqlText(startDate) + "' AND exec_time < '" + EscapeSqlText(endDate) + "' AND stores_name = '" + EscapeSqlText(dept_name) + "' and user_type='"+ EscapeSqlText(user_type) +"'";
            // Runs against the connection string registered under "gas", not the default
            // connection used by most other methods here.
            dtExcel = DataBaseHelper.ExecuteDataTable(selectSql, ConnectionStringManager.GetConnString("gas"), out statusCode);
            // A failed query is not returned to the caller: the export runs on whatever table came back.
            NPOI.XSSF.UserModel.XSSFWorkbook workbook = ExportOper.Export2ExcelForStream(dtExcel, fileName, out statusCode, out info);
            MemoryStream ms = new MemoryStream();
            workbook.Write(ms);
            // Example: dept "A", startDate "2023-01-01" and endDate "2023-02-01" give
            // "安检明细_A_2023-01-01-2023-02-01_.xlsx", which is then URL-encoded as UTF-8. If any
            // part of the name contains a path separator, Path.GetFileName keeps only the text
            // after the last one.
            string outFileName = System.Web.HttpUtility.UrlEncode(Path.GetFileName(fileName + "_" + dept_name + "_" + startDate + "-" + endDate + "_.xlsx"), System.Text.Encoding.UTF8);
            // The filename*=UTF-8'' form carries the percent-encoded name, so the Chinese
            // characters survive inside the HTTP header.
            WebOperationContext.Current.OutgoingResponse.Headers.Add("Content-Disposition", "attachment;filename*=UTF-8''" + outFileName);
            WebOperationContext.Current.OutgoingResponse.ContentType = "application/ms-excel";
            // ToArray copies the written bytes into a new stream whose position is 0, so WCF reads
            // the file from its first byte.
            return new MemoryStream(ms.ToArray());

        }
        /// <summary>
        /// 获取表字段信息
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">指定表具体的ID</param>
        /// <param name="key">字段名</param>
        /// <param name="value">字段取值</param>
        /// <param name="includeFields">要包含的字段，多个以,分割</param>
        /// <param name="excludeFields">要排除的字段，多个以,分割</param>
        /// <param name="allowNoValue">接受空值</param>
        /// <returns></returns>
        public Results<FlowNodeMeta> GetTableDataInfo(string tableName, string id, string key, string value, string includeFields, string excludeFields, string allowNoValue)
        {
            // Picks a lookup mode. When id is blank, rows are matched on the key/value pair, with
            // the include and exclude field lists and allowNoValue passed along. Otherwise the row
            // is fetched by id alone, and the field-filter arguments are ignored.
            Results<FlowNodeMeta> results = new Results<FlowNodeMeta>();
            string statusCode = "";
            string info = "";
            LeakageOper oper = new LeakageOper();
            if (string.IsNullOrWhiteSpace(id))
                results.getMe = oper.GetTableDataInfo(tableName, key, value, includeFields, excludeFields, out statusCode, out info, allowNoValue);
            else
                results.getMe = oper.GetTableDataInfo(tableName, id, out statusCode, out info);
            // The status code and message come from whichever LeakageOper overload ran.
            results.say.statusCode = statusCode;
            results.say.errMsg = info;
            return results;
        }
        /// <summary>
        /// Returns one page of monitor records plus the total count. Paging numbers arrive as
        /// strings and are parsed here, while sorting and filtering are left to LeakageOper.
        /// </summary>
        public Results<MonitorData> GetMonitorList(string pageSize, string pageIndex, string sortFields, string direction, string info, string tagState, string tagType)
        {
            Results<MonitorData> results = new Results<MonitorData>();
            string statusCode = "0000";
            string err = "";
            int maxCount = 20;
            int pageNum = 0;
            int totalRcdNum = 0;
            // int.TryParse writes 0 when parsing fails. So the preset values are replaced even for
            // bad input: pageSize "abc" gives maxCount 0, not 20.
            int.TryParse(pageIndex, out pageNum);
            int.TryParse(pageSize, out maxCount);
            LeakageOper leakageOper = new LeakageOper();
            results.getMe = leakageOper.GetMonitorList(maxCount, pageNum, sortFields, direction, info, tagState, tagType, out totalRcdNum, out statusCode, out err);
            results.totalRcdNum = totalRcdNum;
            // Echoes the parsed page index back, so a page index that could not be parsed is
            // reported as 0.
            results.currentPageIndex = pageNum;
            results.say.statusCode = statusCode;
            results.say.errMsg = err;

            return results;
        }
        /// <summary>
        /// Returns the information list for one station number without paging. The page index is
        /// therefore always reported as 0, while the total count still comes from LeakageOper.
        /// </summary>
        public Results<Information> GetInformations(string stationNo)
        {
            Results<Information> results = new Results<Information>();
            string statusCode = "0000";
            string err = "";
            int totalRcdNum = 0;
            LeakageOper leakageOper = new LeakageOper();
            results.getMe = leakageOper.GetInformations(stationNo, out totalRcdNum, out statusCode, out err);
            results.totalRcdNum = totalRcdNum;
            results.currentPageIndex = 0;
            results.say.statusCode = statusCode;
            results.say.errMsg = err;
            return results;
        }
        /// <summary>
        /// Returns the monitor counts from LeakageOper, wrapped with the status code and message
        /// from that call.
        /// </summary>
        public Results<MonitorNum> getMonitorNum()
        {
            Results<MonitorNum> results = new Results<MonitorNum>();
            string statusCode = "";
            string info = "";
            LeakageOper oper = new LeakageOper();
            results.getMe = oper.getMonitorNum(out statusCode, out info);
            results.say.statusCode = statusCode;
            results.say.errMsg = info;
            return results;
        }
        #region SCADA数据监控
        /// <summary>
        /// get scada数据监控信息
        /// </summary>
        /// <returns></returns>
        public Results<ScadaMonitorItemPds> GetScadaMonitorData(string area, string stationName, string sensorTypes, string stationTypes, int pageSize, string hideMaxMinAver, int pageIndex)
        {
            // The whole Results object, including paging and status, is built by the static
            // LeakageOper call. This method passes it through unchanged.
            Results<ScadaMonitorItemPds> results = new Results<ScadaMonitorItemPds>();
            results = LeakageOper.GetScadaMonitorData(area, stationName, sensorTypes, stationTypes, pageSize, hideMaxMinAver, pageIndex);

            return results;
        }
        #endregion

        #region 监控报警
        /// <summary>
        /// 获取实时报警列表
        /// </summary>
        /// <param name="area"></param>
        /// <param name="stationTypeName"></param>
        /// <param name="sensorTypeName"></param>
        /// <param name="stationName"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="sensorID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public Results<AlarmList> GetCurrentAlarmList(string area, string stationTypeName, string sensorTypeName, string stationName, string startTime, string endTime, string sensorID, int pageSize, int pageIndex)
        {
            Results<AlarmList> results = new Results<AlarmList>();
            // Paging, filtering and the status fields of the real-time alarm list are all produced
            // by LeakageOper.GetCurrentAlarmList.
            results = LeakageOper.GetCurrentAlarmList(area, stationTypeName, sensorTypeName, stationName, startTime, endTime, sensorID, pageSize, pageIndex);
            return results;
        }
        /// <summary>
        /// 获取报警履历
        /// </summary>
        public Results<AlarmList> GetAlarmHistoryList(string area, string stationTypeName, string stationName, string startTime, string endTime, string sensorID, int pageSize, int pageIndex, string info, string alarmType = "-1")
        {
            // Passes alarmType through unchanged, using "-1" when the caller omits it. How that
            // value filters is decided inside LeakageOper.
            Results<AlarmList> results = new Results<AlarmList>();
            results = LeakageOper.GetAlarmHistoryList(area, stationTypeName, stationName, startTime, endTime, sensorID, pageSize, pageIndex, info, alarmType);
            return results;
        }
        #endregion

        #region 调控平台对接接口
        /// <summary>
        /// Counts project-custody events per 工程类型 under the same filters as the paged list. The
        /// first entry, "全部", holds the grand total.
        /// </summary>
        public Results<ProjectTypeNum> GetProjectCustodyTypeNum(string dealStation, string projectInfo, string dateFrom, string dateTo)
        {
            string errMsg = "";
            Results<ProjectTypeNum> result = new Results<ProjectTypeNum>();
            try
            {
                // The base query drops events with an empty 处理站点 and events whose state is 无效. The
                // "1=1" term lets every optional clause below start with " and".
                string whereSQL = string.Format(@"select pt.* from dbo.工程监护事件表 pt where 1=1 and pt.处理站点<>'' and pt.事件状态<>'无效'");
                if (!string.IsNullOrWhiteSpace(dealStation))
                {
                    // This is a contains match. Quotes are escaped, but % and _ in the input still
                    // act as LIKE wildcards.
                    whereSQL += string.Format(" and pt.处理站点 like '%{0}%'", EscapeSqlText(dealStation));
                }
                if (!string.IsNullOrWhiteSpace(projectInfo))
                {
                    whereSQL += string.Format(" and pt.工程名称 like '%{0}%'", EscapeSqlText(projectInfo.Trim()));
                }
                // The date filter applies only when both ends are given. A failed TryParse leaves
                // DateTime.MinValue, not the DateTime.Now preset.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime temp = DateTime.Now;
                    DateTime.TryParse(dateFrom, out temp);
                    DateTime temp2 = DateTime.Now;
                    DateTime.TryParse(dateTo, out temp2);
                    // One day is added to make the end day inclusive. For example, 2023-05-01 to
                    // 2023-05-31 becomes 上报时间 >= 2023-05-01 00:00 and < 2023-06-01 00:00. The
                    // dates are formatted with the server's current culture, which the database
                    // must be able to parse.
                    temp2 = temp2.AddDays(1);
                    whereSQL += string.Format(" and pt.上报时间 >= '{0}' and pt.上报时间 < '{1}' ", temp.ToString(), temp2.ToString());
                }

                var res = new List<ProjectTypeNum>();

                // Wraps the filtered query as a derived table and groups it. The result is "select
                // 工程类型, COUNT(*) as NUM from (...) baseTable group by 工程类型".
                whereSQL = string.Format("select 工程类型, COUNT(*) as NUM from ({0}) baseTable", whereSQL);
                whereSQL += " group by 工程类型";

                // Uses DataBaseHelper's default connection. A non-empty error message ends the
                // call with -1004.
                var dtResult = DataBaseHelper.ExecuteDataTable(whereSQL, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.statusCode = "-1004";
                    result.say.errMsg = errMsg;
                    return result;
                }

                int totalNum = 0;

                // The "全部" entry is added first so that it always sits at index 0. Its count is
                // filled in after the loop.
                res.Add(new ProjectTypeNum()
                {
                    projectType = "全部",
                    num = 0
                });
                totalNum = 0;
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtResult.Rows)
                    {
                        // DataRow looks up column names without regard to case, so "num" finds the
                        // NUM alias. Rows with a blank 工程类型 still add to the total but get no
                        // entry of their own. For example, (A,3), (B,2) and ('',1) give 全部 6, A 3
                        // and B 2.
                        totalNum += QuickConvert.ToInt32(dr["num"], 0);
                        if (QuickConvert.ToStringSafe(dr["工程类型"], "").Trim() != "")
                        {
                            res.Add(new ProjectTypeNum()
                            {
                                projectType = QuickConvert.ToStringSafe(dr["工程类型"], ""),
                                num = QuickConvert.ToInt32(dr["num"], 0)
                            });
                        }
                    }
                }

                // Stores the summed total in the "全部" entry at index 0.
                res.ElementAt(0).num = totalNum;

                result.getMe = res;
                result.say.statusCode = "0000";
            }
            catch (Exception ex)
            {
                // Any exception, including one from building the SQL, is reported as -1004 with
                // the exception message, and the result is returned instead of the exception.
                result.say.errMsg = ex.Message;
                result.say.statusCode = "-1004";
            }
            return result;
        }

        /// <summary>
        /// 获取工程监护-分页数据
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="projectType"></param>
        /// <param name="dealStation"></param>
        /// <param name="projectInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public Results<ProjectCustodyInfoModel> GetProjectCustodyWithPaging(int pageSize, int pageNum, string sortFields, string direction, string projectType, string dealStation, string projectInfo, string dateFrom, string dateTo)
        {
            // Returns one page of project-custody events. Each event carries its related
            // work-order number and the current activity names. totalRcdNum is the count before
            // paging.
            int totalCount = 0;
            string errMsg = "";
            Results<ProjectCustodyInfoModel> result = new Results<ProjectCustodyInfoModel>();
            try
            {
                // The fd subquery gathers, for each 事件编号, all 工程监护 work orders from 工单流程状态表,
                // left-joined to FLOWDOINGCASE for the activity name. STUFF(... FOR XML PATH(''))
                // joins them into comma lists and removes the leading comma, so orders W1 and W2
                // give "W1,W2". NOLOCK reads these tables without taking shared locks.
                string selectSQL = @"select pt.*,fd.工单编号 as 案件编号,fd.活动名称 from dbo.工程监护事件表 pt
                            left join (                            select 事件编号,stuff((select ','+工单编号
                            from (select x.事件编号,x.工单编号,y.活动名称 from 
                            (select *,ROW_NUMBER() over (partition by 事件编号 order by 开始时间 desc) r 
                            from 工单流程状态表 WITH (NOLOCK) where 事件名称='工程监护') x left join FLOWDOINGCASE y WITH (NOLOCK) on x.工单编号=y.案件编号) c where a.事件编号=事件编号  for xml path('')),1,1,'') as 工单编号,stuff((
                            select ','+活动名称 from (select x.事件编号,x.工单编号,y.活动名称 from 
                            (select *,ROW_NUMBER() over (partition by 事件编号 order by 开始时间 desc) r 
                            from 工单流程状态表 WITH (NOLOCK) where 事件名称='工程监护') x left join FLOWDOINGCASE y WITH (NOLOCK) on x.工单编号=y.案件编号) c where a.事件编号=事件编号  for xml path('')),1,1,'') as 活动名称 from (select x.事件编号,x.工单编号,y.活动名称 from 
                            (select *,ROW_NUMBER() over (partition by 事件编号 order by 开始时间 desc) r 
                            from 工单流程状态表 WITH (NOLOCK) where 事件名称='工程监护') x left join FLOWDOINGCASE y WITH (NOLOCK) on x.工单编号=y.案件编号) a group by 事件编号) fd 
                            on pt.事件编号 = fd.事件编号 where pt.处理站点<>'' and pt.事件状态<>'无效' ";
                if (!string.IsNullOrWhiteSpace(projectType))
                {
                    // Unlike the other filters, the project type must match exactly.
                    selectSQL += string.Format(" and pt.工程类型 = '{0}'", EscapeSqlText(projectType));
                }
                if (!string.IsNullOrWhiteSpace(dealStation))
                {
                    selectSQL += string.Format(" and pt.处理站点 like '%{0}%'", EscapeSqlText(dealStation));
                }
                if (!string.IsNullOrWhiteSpace(projectInfo))
                {
                    selectSQL += string.Format(" and pt.工程名称 like '%{0}%'", EscapeSqlText(projectInfo.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime temp = DateTime.Now;
                    DateTime.TryParse(dateFrom, out temp);
                    DateTime temp2 = DateTime.Now;
                    DateTime.TryParse(dateTo, out temp2);
                    temp2 = temp2.AddDays(1);
                    // This uses the same inclusive end-day rule as the count method: one day is
                    // added to dateTo and the upper bound is strict.
                    selectSQL += string.Format(" and pt.上报时间 >= '{0}' and pt.上报时间 < '{1}' ", temp.ToString(), temp2.ToString());
                }

                // The total is counted on the filtered query before paging is applied. totalCount
                // is copied into the result.
                totalCount = CityServer.Lawer.DataBaseHelper.GetRecordCount(selectSQL, out errMsg);
                result.totalRcdNum = totalCount;
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.statusCode = "-1004";
                    result.say.errMsg = errMsg;
                    return result;
                }

                // Paging needs a positive size, a positive page number and a non-blank sortFields.
                // Only the presence of sortFields matters here, because the sort column is always
                // 上报时间. Example: pageSize 10 and pageNum 3 give pfrom 21 and pto 31.
                if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int pfrom = pageSize * (pageNum - 1) + 1;
                    int pto = pageSize * pageNum + 1;
                    // Only the exact text "desc" selects descending order. Any other direction,
                    // including "DESC", passes false.
                    selectSQL = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(selectSQL, "上报时间", pfrom, pto, direction == "desc" ? true : false);
                }
                else
                {
                    // Without paging, every matching row is returned, newest report first.
                    selectSQL += " order by 上报时间 desc";
                }

                var dtResult = DataBaseHelper.ExecuteDataTable(selectSQL, out errMsg);
                if (dtResult == null || errMsg != "")
                {
                    result.say.statusCode = "-1004";
                    result.say.errMsg = errMsg;
                    return result;
                }

                foreach (DataRow dr in dtResult.Rows)
                {
                    // Only the first work-order number of the comma list is kept. For example,
                    // "W1,W2" gives "W1".
                    string casenoStr = DBTool.ToString(dr["案件编号"]).Split(',')[0];
                    string[] activeNames = DBTool.ToString(dr["活动名称"]).Split(',');
                    List<string> listactiveName = new List<string>(activeNames);
                    // Removes repeated activity names, so "审核,审核,派工" becomes "审核,派工".
                    string activeName = string.Join(",", listactiveName.Distinct<string>().ToArray());

                    ProjectCustodyInfoModel model = new ProjectCustodyInfoModel();
                    model.id = DBTool.ToString(dr["ID"]);
                    model.eventNo = DBTool.ToString(dr["事件编号"]);
                    model.caseNo = casenoStr;
                    model.projectType = DBTool.ToString(dr["工程类型"]).Trim();
                    model.projectName = DBTool.ToString(dr["工程名称"]).Trim();
                    model.dealStation = DBTool.ToString(dr["处理站点"]).Trim();
                    model.reporter = DBTool.ToString(dr["上报人名称"]).Trim();
                    model.reportTime = DBTool.ToDateString(dr["上报时间"], "yyyy-MM-dd");
                    model.constructionArea = DBTool.ToString(dr["施工区域"]).Trim();
                    model.constructionUnit = DBTool.ToString(dr["施工单位"]).Trim();
                    // Maps the event state to a displayed stage. 已处理 shows 监护完成 and 待处理 shows 待监护.
                    // Any other state shows the distinct activity names, or 监护完成 when there are
                    // none.
                    if (DBTool.ToString(dr["事件状态"]) == "已处理")
                        model.activeName = "监护完成";
                    else if (DBTool.ToString(dr["事件状态"]) == "待处理")
                        model.activeName = "待监护";
                    else
                        model.activeName = DBTool.ToString(dr["活动名称"]) == "" ? "监护完成" : activeName;
                    result.getMe.Add(model);
                }
                result.say.statusCode = "0000";
            }
            catch (Exception ex)
            {
                // Any exception, including a failure while mapping a row, reports -1004. Rows
                // already added stay in getMe.
                result.say.statusCode = "-1004";
                result.say.errMsg = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// Same counting scheme as GetProjectCustodyTypeNum, but for pipe-renovation events. It
        /// groups by 改管原因 instead of 工程类型 and reads the patrol database.
        /// </summary>
        public Results<ProjectTypeNum> GetProjectCustodyTypeNumProcess(string dealStation, string projectInfo, string dateFrom, string dateTo)
        {
            string errMsg = "";
            Results<ProjectTypeNum> result = new Results<ProjectTypeNum>();
            try
            {
                string whereSQL = string.Format(@"select pt.* from dbo.局部管网改造事件表 pt where 1=1 and pt.处理站点<>'' and pt.事件状态<>'无效'");
                if (!string.IsNullOrWhiteSpace(dealStation))
                {
                    whereSQL += string.Format(" and pt.处理站点 like '%{0}%'", EscapeSqlText(dealStation));
                }
                if (!string.IsNullOrWhiteSpace(projectInfo))
                {
                    whereSQL += string.Format(" and pt.工程名称 like '%{0}%'", EscapeSqlText(projectInfo.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime temp = DateTime.Now;
                    DateTime.TryParse(dateFrom, out temp);
                    DateTime temp2 = DateTime.Now;
                    DateTime.TryParse(dateTo, out temp2);
                    temp2 = temp2.AddDays(1);
                    whereSQL += string.Format(" and pt.上报时间 >= '{0}' and pt.上报时间 < '{1}' ", temp.ToString(), temp2.ToString());
                }

                var res = new List<ProjectTypeNum>();

                // Each 改管原因 value is returned in the projectType field, so callers reuse the same
                // ProjectTypeNum shape for both event kinds.
                whereSQL = string.Format("select 改管原因, COUNT(*) as NUM from ({0}) baseTable", whereSQL);
                whereSQL += " group by 改管原因";

                // Runs on PatrolConnectionString, while the custody counterpart uses the default
                // connection.
                var dtResult = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(whereSQL, CityServer.Lawer.ConnectionStringManager.PatrolConnectionString, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.statusCode = "-1004";
                    result.say.errMsg = errMsg;
                    return result;
                }

                int totalNum = 0;
                res.Add(new ProjectTypeNum()
                {
                    projectType = "全部",
                    num = 0
                });
                totalNum = 0;
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtResult.Rows)
                    {
                        // As in the custody version, rows with a blank 改管原因 count toward "全部" but
                        // get no entry of their own.
                        totalNum += QuickConvert.ToInt32(dr["num"], 0);
                        if (QuickConvert.ToStringSafe(dr["改管原因"], "").Trim() != "")
                        {
                            res.Add(new ProjectTypeNum()
                            {
                                projectType = QuickConvert.ToStringSafe(dr["改管原因"], ""),
                                num = QuickConvert.ToInt32(dr["num"], 0)
                            });
                        }
                    }
                }

                res.ElementAt(0).num = totalNum;

                //获取
                result.getMe = res;
                result.say.statusCode = "0000";
            }
            catch (Exception ex)
            {
                result.say.errMsg = ex.Message;
                result.say.statusCode = "-1004";
            }
            return result;
        }
        /// <summary>
        /// Paged list of pipe-renovation events, run on the patrol database. projectType filters on
        /// 改管原因. Unlike the custody version, the caller's sortFields names the sort column, and
        /// there is no fallback ORDER BY when paging is skipped.
        /// </summary>
        public Results<ProjectCustodyInfoModel> GetProjectCustodyWithPagingProcess(int pageSize, int pageNum, string sortFields, string direction, string projectType, string dealStation, string projectInfo, string dateFrom, string dateTo)
        {
            int totalCount = 0;
            string errMsg = "";
            Results<ProjectCustodyInfoModel> result = new Results<ProjectCustodyInfoModel>();
            try
            {
                // Builds the same comma-joined work-order and activity lists as the custody query,
                // but for 局部管网改造 orders. Here 工单流程状态表 is read without NOLOCK and no row number is
                // computed.
                string selectSQL = @"select pt.*,fd.工单编号 as 案件编号,fd.活动名称 from dbo.局部管网改造事件表 pt
                                    left join (                            
	                                    select 
		                                    事件编号,
		                                    stuff(
		                                    (
			                                    select ','+工单编号
			                                    from (
				                                    select x.事件编号,x.工单编号,y.活动名称 from 工单流程状态表 x
				                                    left join FLOWDOINGCASE y WITH (NOLOCK) 
				                                    on x.工单编号=y.案件编号
				                                    where x.事件名称 = '局部管网改造'
			                                    ) c 
			                                    where a.事件编号=事件编号 for xml path('')
		                                    ),1,1,'') as 工单编号,
		                                    stuff(
		                                    (
			                                    select ','+活动名称 from (
				                                    select x.事件编号,x.工单编号,y.活动名称 from 工单流程状态表 x
				                                    left join FLOWDOINGCASE y WITH (NOLOCK) 
				                                    on x.工单编号=y.案件编号
				                                    where x.事件名称 = '局部管网改造'
			                                    ) c where a.事件编号=事件编号  for xml path('')
		                                    ),1,1,'') as 活动名称 
	                                    from (
		                                    select x.事件编号,x.工单编号,y.活动名称 from 工单流程状态表 x
		                                    left join FLOWDOINGCASE y WITH (NOLOCK) 
		                                    on x.工单编号=y.案件编号
		                                    where x.事件名称 = '局部管网改造'
	                                    ) a group by 事件编号
                                    ) fd 
                                    on pt.事件编号 = fd.事件编号 where pt.处理站点<>'' and pt.事件状态<>'无效'";
                if (!string.IsNullOrWhiteSpace(projectType))
                {
                    selectSQL += string.Format(" and pt.改管原因 = '{0}'", EscapeSqlText(projectType));
                }
                if (!string.IsNullOrWhiteSpace(dealStation))
                {
                    selectSQL += string.Format(" and pt.处理站点 like '%{0}%'", EscapeSqlText(dealStation));
                }
                if (!string.IsNullOrWhiteSpace(projectInfo))
                {
                    selectSQL += string.Format(" and pt.工程名称 like '%{0}%'", EscapeSqlText(projectInfo.Trim()));
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime temp = DateTime.Now;
                    DateTime.TryParse(dateFrom, out temp);
                    DateTime temp2 = DateTime.Now;
                    DateTime.TryParse(dateTo, out temp2);
                    temp2 = temp2.AddDays(1);
                    selectSQL += string.Format(" and pt.上报时间 >= '{0}' and pt.上报时间 < '{1}' ", temp.ToString(), temp2.ToString());
                }

                // The count runs on the same patrol connection as the page query, so the total and
                // the page come from one database.
                totalCount = CityServer.Lawer.DataBaseHelper.GetRecordCount(selectSQL, CityServer.Lawer.ConnectionStringManager.PatrolConnectionString, out errMsg);
                result.totalRcdNum = totalCount;
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    result.say.statusCode = "-1004";
                    result.say.errMsg = errMsg;
                    return result;
                }

                if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
                {
                    int pfrom = pageSize * (pageNum - 1) + 1;
                    int pto = pageSize * pageNum + 1;
                    // sortFields is trimmed and bracket-quoted, so "上报时间" becomes "[上报时间]". Any ]
                    // inside the name is doubled, which keeps the whole text as a single
                    // identifier.
                    selectSQL = CityServer.Lawer.DataBaseHelper.GetPagedQuerySql2(selectSQL, QuoteSqlIdentifier(sortFields.Trim()), pfrom, pto, direction == "desc" ? true : false);
                }

                // When paging is skipped, no ORDER BY is added, so rows come back in whatever
                // order the database returns.
                var dtResult = DataBaseHelper.ExecuteDataTable(selectSQL, CityServer.Lawer.ConnectionStringManager.PatrolConnectionString, out errMsg);
                if (dtResult == null || errMsg != "")
                {
                    result.say.statusCode = "-1004";
                    result.say.errMsg = errMsg;
                    return result;
                }

                foreach (DataRow dr in dtResult.Rows)
                {
                    string casenoStr = DBTool.ToString(dr["案件编号"]).Split(',')[0];
                    string[] activeNames = DBTool.ToString(dr["活动名称"]).Split(',');
                    List<string> listactiveName = new List<string>(activeNames);
                    string activeName = string.Join(",", listactiveName.Distinct<string>().ToArray());

                    ProjectCustodyInfoModel model = new ProjectCustodyInfoModel();
                    model.id = DBTool.ToString(dr["ID"]);
                    model.eventNo = DBTool.ToString(dr["事件编号"]);
                    model.caseNo = casenoStr;
                    // projectType carries 改管原因 here. constructionUnit is not filled for this event
                    // kind.
                    model.projectType = DBTool.ToString(dr["改管原因"]).Trim();
                    model.projectName = DBTool.ToString(dr["工程名称"]).Trim();
                    model.dealStation = DBTool.ToString(dr["处理站点"]).Trim();
                    model.reporter = DBTool.ToString(dr["上报人名称"]).Trim();
                    model.reportTime = DBTool.ToDateString(dr["上报时间"], "yyyy-MM-dd");
                    model.constructionArea = DBTool.ToString(dr["施工区域"]).Trim();
                    // Uses the same state-to-stage mapping as the custody list, including the 监护完成
                    // and 待监护 labels.
                    if (DBTool.ToString(dr["事件状态"]) == "已处理")
                        model.activeName = "监护完成";
                    else if (DBTool.ToString(dr["事件状态"]) == "待处理")
                        model.activeName = "待监护";
                    else
                        model.activeName = DBTool.ToString(dr["活动名称"]) == "" ? "监护完成" : activeName;
                    result.getMe.Add(model);
                }
                result.say.statusCode = "0000";
            }
            catch (Exception ex)
            {
                result.say.statusCode = "-1004";
                result.say.errMsg = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// Fetches recent water-quality messages from a remote service. It logs in with a form
        /// POST, sends a GET for the device's latest messages, and returns the remote body
        /// unchanged as the response text.
        /// </summary>
        public System.ServiceModel.Channels.Message SyncWaterQuality(string dtuname, string devid, string num)
        {
            string content = "";    // 请求字符串
            string curCode = "<login-name>";  // 测试
            string curPwd = "<password>";   // 测试
            HttpWebRequest request;
            WebResponse response;
            // One CookieContainer is shared by both requests, so the session cookie set by the
            // login goes along with the query.
            CookieContainer cookies = new CookieContainer();
            string loginUrl = "http://water-sensor.example/NBserver/login";
            // dtuname, devid and num are formatted straight into the query string of the remote
            // URL.
            string queryUrl = string.Format("http://water-sensor.example/NBserver/getLastNumMsg?dtuname={0}&devid={1}&num={2}", dtuname, devid, num);
            request = WebRequest.Create(loginUrl) as HttpWebRequest;
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.CookieContainer = cookies;  // 注意这里
            using (Stream sw = request.GetRequestStream())
            {
                // The login body is form-encoded as loginname and password fields and written as
                // UTF-8 bytes.
                string postStr = string.Format("loginname={0}&password={1}", curCode, curPwd);
                byte[] postBytes = Encoding.UTF8.GetBytes(postStr);
                sw.Write(postBytes, 0, postBytes.Length);
                // GetResponse sends the POST. For an HTTP error status it throws WebException, so
                // a rejected login ends the method before the query is sent.
                response = request.GetResponse();
                response.Close();
            }

            request = WebRequest.Create(queryUrl) as HttpWebRequest;
            // Attaching the same container is what authenticates the second request. Without it
            // the query would go out with no session cookie.
            request.CookieContainer = cookies;  // 注意这里
            // The login response is closed once received, and a network error here propagates to the caller,
            // because there is no try or catch.
            response = request.GetResponse();
            // 获取请求返回的信息
            using (Stream s = response.GetResponseStream())
            {
                using (StreamReader sr = new StreamReader(s, Encoding.UTF8))
                {
                    // Reads the whole reply body as UTF-8 text.
                    content = sr.ReadToEnd();
                }
            }
            // CreateTextResponse returns the text with a JSON content type. The body is not parsed
            // or checked, so whatever the remote service sent reaches the client as-is.
            return WebOperationContext.Current.CreateTextResponse(content, "application/json; charset=utf-8");
        }
        #endregion

        #region 根据业务类型，和时间查询值班人员
        /// <summary>
        /// Works in two steps on the SCADA database. First it resolves a business-type name to its
        /// 编号, then it lists duty names with their shift-change times for that number, optionally
        /// limited to a date range.
        /// </summary>
        public List<DutyManLogs> GetDutyManLogs(string business, string dateFrom, string dateTo)
        {
            var list = new List<DutyManLogs>();
            SqlConnection conn = null;
            try
            {
                using (conn = new SqlConnection(ConnectionStringManager.SCADAConnectionString))
                {
                    conn.Open();

                    //step 1 查询业务类型对应的编号值
                    string sql = "select 编号 from 业务类型 where 业务类型=@business";
                    // -1 marks "not found". If several rows match, the loop keeps the last one
                    // read, and a value that cannot be converted becomes 0.
                    int business_No = -1;
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        command.Parameters.AddWithValue("@business", business ?? "");
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                business_No = QuickConvert.ToInt32(reader["编号"],0);
                            }
                        }
                    }
                    // An unknown business type returns null rather than an empty list, so callers
                    // must handle both a null and an empty result.
                    if (business_No == -1)
                    {
                        conn.Close();
                        return null;
                    }

                    //step 2 根据时间范围和业务类型查询对应的信息
                    sql = string.Format("select t1.姓名,t2.换班时间 from 当班人员 t1 right join 当班信息 t2 on t1.编号=t2.当班人员 where t2.业务类型='{0}'",business_No);
                    if(!string.IsNullOrEmpty(dateFrom)&& !string.IsNullOrEmpty(dateTo))
                    {
                        // BETWEEN includes both ends. A date-only dateTo such as "2023-05-31"
                        // converts to midnight, so later shift changes on that day are excluded.
                        sql = sql + " and 换班时间 between @dateFrom and @dateTo";
                    }
                    // Orders by the 当班信息 编号, largest first, not by the shift-change time.
                    sql = sql + " order by t2.编号 desc";
                    using (SqlCommand command = conn.CreateCommand())
                    {
                        command.CommandText = sql;
                        if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                        {
                            command.Parameters.AddWithValue("@dateFrom", dateFrom);
                            command.Parameters.AddWithValue("@dateTo", dateTo);
                        }
                        using (SqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                var dutyman = new DutyManLogs()
                                {
                                    time = reader["换班时间"].ToString(),
                                    name = reader["姓名"].ToString()
                                };
                                list.Add(dutyman);
                            }
                        }
                    }

                    conn.Close();

                }
                return list;
            }
            catch
            {
                // Every exception is swallowed. The rows collected before the failure are
                // returned, so a partial list looks the same as a successful one.
                if (conn != null) conn.Close();
                return list;
            }
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubles single quotes so the value can sit inside a '...' literal, and turns null
            // into an empty string. For example, O'Brien becomes O''Brien.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将字段名作为SQL标识符引用
        /// </summary>
        private static string QuoteSqlIdentifier(string name)
        {
            // Wraps the name in square brackets and doubles any ] inside it, so "a]b" becomes
            // "[a]]b]". A null name becomes "[]".
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
    }

}
