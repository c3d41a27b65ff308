/*
 * Builds the third-party construction summary reports from SQL Server. Each fetch method assembles
 * one large query as text, appends an " and ..." condition for every non-blank filter with its
 * single quotes doubled, runs the query through DatabaseHelper.Instance.ExecuteDataTable and maps
 * each row onto a report object. FetchThirdPartyConstructReport returns the full summary: five
 * daily progress columns plus the handlers of open work orders. FetchLFThirdPartyConstructReport
 * returns one row per event, carrying that event's newest supervision report.
 * ExportLFThirdPartyReport reuses that list, copies it into a DataTable with display headers and
 * hands it to ExportOper.Export2Excel; ExportLFThirdPartyReportV1 wraps the returned file name and
 * status in a ResultsEx.
 */
using Newtonsoft.Json.Linq;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        #region 第三方报告汇总
        /// <summary>
        /// Each non-blank argument narrows the summary by an exact match on its column. The
        /// exceptions are constructStatus and whetherAlert, which react only to fixed labels. Blank
        /// arguments add nothing, so with every argument blank the summary covers every event not
        /// marked 无效. When the query fails the method returns null instead of the results object,
        /// so null is the only failure signal a caller gets.
        /// </summary>
        public static ResultsEx<ThirdPartyReportInfo> FetchThirdPartyConstructReport(string reportDepartment, string status, string constructType, string constructStatus,
    string whetherReal, string whetherVerifyPipeline, string whetherAlert, string whetherMakeProtectPlan, string constructProgress)
        {
            string errMsg = "";
            ResultsEx<ThirdPartyReportInfo> results = new ResultsEx<ThirdPartyReportInfo>();
            List<ThirdPartyReportInfo> reports = new List<ThirdPartyReportInfo>();
            // The outer SELECT numbers rows by ID into column id, starting at 1. Derived table t
            // keeps non-无效 events and maps 事件状态 to a display 施工状态: 已处理 becomes 已完工, 处理中 or 待处理
            // becomes 正在施工, and anything else passes through. It also computes columns 001 to 005
            // as style-102 text (yyyy.mm.dd), running from today back to four days ago. Each tp
            // join matches an event to the progress text reported on one of those days, so the
            // column named 一天前 holds today's entry and 五天前 the entry from four days back.
            string strSql = @"SELECT id = row_number () OVER (ORDER BY ID ASC) ,* FROM (
                           SELECT DISTINCT t.*, CONVERT ( VARCHAR (10), 开工时间, 102 ) + '-' + CONVERT ( VARCHAR (10), 计划完工时间, 102 ) 施工周期
                           ,tp1.[最新动态] 一天前, tp2.[最新动态] 二天前, tp3.[最新动态] 三天前, tp4.[最新动态] 四天前, tp5.[最新动态] 五天前,T1.巡线员,T2.管保队员 
                           FROM ( SELECT *,case when 事件状态 = '已处理' then '已完工' when 事件状态 in ('处理中','待处理') then '正在施工' else 事件状态 end as 施工状态, 
                           CONVERT ( VARCHAR (20), DATEADD(DAY, - 4, GETDATE()), 102 ) '005', CONVERT ( VARCHAR (20), DATEADD(DAY, - 3, GETDATE()), 102 ) '004', 
                           CONVERT ( VARCHAR (20), DATEADD(DAY, - 2, GETDATE()), 102 ) '003', CONVERT ( VARCHAR (20), DATEADD(DAY, - 1, GETDATE()), 102 ) '002', 
                           CONVERT (VARCHAR(20), GETDATE(), 102) '001' FROM 第三方施工事件表 where 事件状态 not in ('无效') 
                           ) t 
                           LEFT JOIN ( 
                           SELECT 时间, 事件编号, 最新动态 from (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号 ORDER BY 流程名称 ASC ) ,* FROM (
                            SELECT 时间, 事件编号,流程名称, 施工进度 + 施工动态 最新动态 FROM (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号,流程名称 ORDER BY [上报时间] DESC ) ,* FROM  (
                            SELECT CONVERT ( VARCHAR (20), t2.上报时间, 102 ) 时间 ,t1.事件编号,t1.流程名称,t2.* FROM 工单流程状态表 t1 left join  
                            第三方施工监管表 t2 on t1.工单编号 = t2.工单编号  where t1.流程名称 in ( '施工管控流程','施工巡视流程') and t2.上报时间 != ''  
                             ) t ) k WHERE rid = 1) T ) K where rid = 1) tp1 ON t.[事件编号] = tp1.[事件编号] AND t.[001] = tp1.时间 
                          LEFT JOIN ( SELECT 时间, 事件编号, 最新动态 from (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号 ORDER BY 流程名称 ASC ) ,* FROM (
                            SELECT 时间, 事件编号,流程名称, 施工进度 + 施工动态 最新动态 FROM (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号,流程名称 ORDER BY [上报时间] DESC ) ,* FROM  (
                            SELECT CONVERT ( VARCHAR (20), t2.上报时间, 102 ) 时间 ,t1.事件编号,t1.流程名称,t2.* FROM 工单流程状态表 t1 left join  
                            第三方施工监管表 t2 on t1.工单编号 = t2.工单编号  where t1.流程名称 in ( '施工管控流程','施工巡视流程') and t2.上报时间 != ''  
                             ) t ) k WHERE rid = 1) T ) K where rid = 1) tp2 ON t.[事件编号] = tp2.[事件编号] AND t.[002] = tp2.时间 
                        LEFT JOIN ( SELECT 时间, 事件编号, 最新动态 from (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号 ORDER BY 流程名称 ASC ) ,* FROM (
                            SELECT 时间, 事件编号,流程名称, 施工进度 + 施工动态 最新动态 FROM (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号,流程名称 ORDER BY [上报时间] DESC ) ,* FROM  (
                            SELECT CONVERT ( VARCHAR (20), t2.上报时间, 102 ) 时间 ,t1.事件编号,t1.流程名称,t2.* FROM 工单流程状态表 t1 left join  
                            第三方施工监管表 t2 on t1.工单编号 = t2.工单编号  where t1.流程名称 in ( '施工管控流程','施工巡视流程') and t2.上报时间 != ''  
                             ) t ) k WHERE rid = 1) T ) K where rid = 1 ) tp3 ON t.[事件编号] = tp3.[事件编号] AND t.[003] = tp3.时间 
                        LEFT JOIN ( SELECT 时间, 事件编号, 最新动态 from (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号 ORDER BY 流程名称 ASC ) ,* FROM (
                            SELECT 时间, 事件编号,流程名称, 施工进度 + 施工动态 最新动态 FROM (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号,流程名称 ORDER BY [上报时间] DESC ) ,* FROM  (
                            SELECT CONVERT ( VARCHAR (20), t2.上报时间, 102 ) 时间 ,t1.事件编号,t1.流程名称,t2.* FROM 工单流程状态表 t1 left join  
                            第三方施工监管表 t2 on t1.工单编号 = t2.工单编号  where t1.流程名称 in ( '施工管控流程','施工巡视流程') and t2.上报时间 != ''  
                             ) t ) k WHERE rid = 1) T ) K where rid = 1 ) tp4 ON t.[事件编号] = tp4.[事件编号] AND t.[004] = tp4.时间 
                        LEFT JOIN ( SELECT 时间, 事件编号, 最新动态 from (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号 ORDER BY 流程名称 ASC ) ,* FROM (
                            SELECT 时间, 事件编号,流程名称, 施工进度 + 施工动态 最新动态 FROM (
                            SELECT rid = row_number () OVER ( partition BY 时间, 事件编号,流程名称 ORDER BY [上报时间] DESC ) ,* FROM  (
                            SELECT CONVERT ( VARCHAR (20), t2.上报时间, 102 ) 时间 ,t1.事件编号,t1.流程名称,t2.* FROM 工单流程状态表 t1 left join  
                            第三方施工监管表 t2 on t1.工单编号 = t2.工单编号  where t1.流程名称 in ( '施工管控流程','施工巡视流程') and t2.上报时间 != ''  
                             ) t ) k WHERE rid = 1) T ) K where rid = 1 ) tp5 ON t.[事件编号] = tp5.[事件编号] AND t.[005] = tp5.时间 
                        LEFT JOIN (select distinct 事件编号,STUFF((select ',' + 承办人 from (
                        select distinct t1.事件编号,t3.承办人 from 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号 and t2.流程名称 = t3.流程名称
                        where t1.事件状态 not in ('无效') and t2.流程名称 = '施工巡视流程' and t2.是否结束 = 0  and t3.活动名称 not in ('关单')) b where b.事件编号 = a.事件编号 
                                                                  for XML path('')),1,1,'') 巡线员 from (
                        select distinct t1.事件编号,t3.承办人 from 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号 and t2.流程名称 = t3.流程名称
                        where t1.事件状态 not in ('无效') and t2.流程名称 = '施工巡视流程' and t2.是否结束 = 0  and t3.活动名称 not in ('关单'))a)T1
                        on t.事件编号 = T1.事件编号
                        LEFT JOIN (select distinct 事件编号,STUFF((select ',' + 承办人 from (
                        select distinct t1.事件编号,t3.承办人 from 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号 and t2.流程名称 = t3.流程名称
                        where t1.事件状态 not in ('无效') and t2.流程名称 = '施工管控流程' and t2.是否结束 = 0  and t3.活动名称 not in ('关单')) b where b.事件编号 = a.事件编号 
                                                                  for XML path('')),1,1,'') 管保队员 from (
                        select distinct t1.事件编号,t3.承办人 from 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号 and t2.流程名称 = t3.流程名称
                        where t1.事件状态 not in ('无效') and t2.流程名称 = '施工管控流程' and t2.是否结束 = 0  and t3.活动名称 not in ('关单'))a)T2
                        on t.事件编号 = T2.事件编号 WHERE 1 = 1 ";

            // The query text ends in WHERE 1 = 1 so that every filter below can be appended with a
            // leading " and". The filters test columns of the derived table, which carries the
            // event columns plus the joined day and handler columns.
            if (!string.IsNullOrWhiteSpace(reportDepartment))
            {
                // Doubling quotes keeps the value inside its literal; for example a'b is sent as
                // 'a''b'. The same pattern is used by every free-text filter in this file.
                strSql += " and 处理站点 = '" + reportDepartment.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(status))
            {
                strSql += " and 管控级别= '" + status.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(constructType))
            {
                strSql += " and 施工类型= '" + constructType.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(constructStatus))
            {
                // Only the two display labels produced by 施工状态 are recognised, and each is
                // translated back to the raw 事件状态 values it came from. Any other label adds no
                // condition.
                if (constructStatus == "已完工") strSql += " and 事件状态 = '已处理'";
                if (constructStatus == "正在施工") strSql += " and 事件状态 in ('处理中','待处理')";
            }
            if (!string.IsNullOrWhiteSpace(whetherReal))
            {
                strSql += " and 是否完成交底 = '" + whetherReal.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(whetherVerifyPipeline))
            {
                strSql += " and 是否探明管道 = '" + whetherVerifyPipeline.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(whetherAlert))
            {
                // The alert filter tests whether a safety-publicity photo was recorded. "是" needs
                // a non-empty 安全宣传照片, "否" accepts null or empty, and any other value adds no
                // condition.
                if (whetherAlert == "是") strSql += " and (安全宣传照片 is not null and 安全宣传照片 != '') ";
                else if (whetherAlert == "否") strSql += " and (安全宣传照片 is null or 安全宣传照片 = '') ";
            }
            if (!string.IsNullOrWhiteSpace(whetherMakeProtectPlan))
            {
                strSql += " and 保护方案是否制定 = '" + whetherMakeProtectPlan.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(constructProgress))
            {
                strSql += " and 施工进度 = '" + constructProgress.Replace("'", "''") + "'";
            }
            // This closes the "FROM (" opened at the top of the query, so it must come after every
            // filter; a filter appended later would land outside the derived table.
            strSql += ") m";
            // A null table and a non-empty message are both treated as failure, so a helper that
            // returns a table together with a warning still fails the call.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                results.say.statusCode = "1001";
                results.say.errMsg = errMsg;
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ThirdPartyReportInfo report = new ThirdPartyReportInfo();
                    // id is the running number from row_number, not the table's own ID, so it
                    // shifts whenever the filters change.
                    report.ID = dr["id"].ToString();
                    report.eventCode = dr["事件编号"].ToString();
                    report.Department = dr["处理站点"].ToString();
                    report.gkLevel = dr["管控级别"].ToString();
                    report.constructType = dr["施工类型"].ToString();
                    report.constructName = dr["施工点名称"].ToString();
                    report.constructLocation = dr["施工地点"].ToString();
                    report.constructCycle = dr["施工周期"].ToString();
                    // 巡线员 and 管保队员 come from T1 and T2. These take the distinct 承办人 of open (是否结束
                    // = 0) 施工巡视流程 or 施工管控流程 work orders whose activity is not 关单, and join them
                    // with STUFF over FOR XML PATH(''). For example, handlers A and B give ",A,B",
                    // and STUFF removes the leading comma to leave "A,B". An event with no open
                    // handler gets an empty string.
                    report.patrolMan = dr["巡线员"].ToString();
                    report.guanBaoplayer = dr["管保队员"].ToString();
                    // Empty GIS, as-built, notice-letter and emergency-plan flags are shown as
                    // "否". The three flags read just below pass through unchanged, so for them a
                    // blank stays blank.
                    report.whetherHasGIS = dr["是否有GIS图"].ToString() == "" ? "否" : dr["是否有GIS图"].ToString();
                    report.whetherHasFinish = dr["是否有竣工图"].ToString() == "" ? "否" : dr["是否有竣工图"].ToString();
                    report.whetherSignNotice = DBTool.ToString(dr["告知函是否签订"]) == "" ? "否" : DBTool.ToString(dr["告知函是否签订"]);
                    report.whetherMakeEmergencyPlan = dr["是否制定应急预案"].ToString() == "" ? "否" : dr["是否制定应急预案"].ToString();
                    report.whetherVerifyPipe = dr["是否探明管道"].ToString();
                    report.whetherMakeProtectPlan = dr["保护方案是否制定"].ToString();
                    report.whetherReal = dr["是否完成交底"].ToString();
                    report.constructionSideCompany = DBTool.ToString(dr["施工单位"]);
                    report.constructionSideLinkman = DBTool.ToString(dr["施工方联系人"]);
                    report.constructionSideLinkmanTel = DBTool.ToString(dr["施工方联系人电话"]);
                    report.developmentSideCompany = DBTool.ToString(dr["建设单位"]);
                    report.developmentSideLinkman = DBTool.ToString(dr["建设方联系人"]);
                    report.developmentSideLinkmanTel = DBTool.ToString(dr["建设方联系人电话"]);
                    // Each day's text is chosen in two steps. First, within one day, event and
                    // flow, the report with the latest 上报时间 wins. Then, within one day and event,
                    // the flow whose name sorts first wins. The text is 施工进度 concatenated with
                    // 施工动态, so under SQL Server's default null handling a null in either gives
                    // null, and that arrives here as an empty string.
                    report.FirstDay = dr["一天前"].ToString();
                    report.SecondDay = dr["二天前"].ToString();
                    report.ThirdDay = dr["三天前"].ToString();
                    report.FourDay = dr["四天前"].ToString();
                    report.FiveDay = dr["五天前"].ToString();                    
                    reports.Add(report);
                }
                // An empty table still produces an empty list here, so only a query failure makes
                // the method return null.
                results.getMe = reports;
                return results;
            }
        }
        #endregion

        #region 灵犀第三方报告汇总
        /// <summary>
        /// Returns one row per event that is neither 无效 nor deleted (是否删除 null or not 1), with the
        /// event columns plus its newest supervision report. The date filter applies only when both
        /// dateFrom and dateTo are given; either one alone is ignored. Returns null when the query
        /// fails.
        /// </summary>
        public static ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo> FetchLFThirdPartyConstructReport(string dateFrom, string dateTo,
            string eventStatus, string department, string reporter, string constructWay, string whetherCustody, string constructProgress)
        {
            string errMsg = "";
            ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo> results = new ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo>();
            List<MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo> reports = new List<MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo>();
            // The event is joined to its work orders and then to their supervision reports. t3's
            // 上报时间 and 施工进度 are renamed 上报时间1 and 施工进度1 so that they do not clash with the same
            // names in t1.*. rid ranks each event's rows newest report first. An event with no
            // report still yields one row, with null report columns, because both joins are left
            // joins.
            string strSql = @" select * from
                           (select rid = row_number () OVER (partition BY 事件编号 ORDER BY 上报时间1 DESC), * FROM
                           (SELECT t1.*,t3.上报时间 as 上报时间1,t3.是否监护,t3.施工进度 as 施工进度1 FROM 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                             left join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号  
                             where 事件状态 not in ('无效') and (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The range is inclusive at both ends and is tested on the event's own t1.上报时间,
                // not on the supervision report time. The caller's text is passed through as it
                // is.
                strSql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 <= '{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                strSql += " and 上报人部门 = '" + department.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(reporter))
            {
                strSql += " and 上报人名称 = '" + reporter.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(eventStatus))
            {
                strSql += " and 事件状态 = '" + eventStatus.Replace("'", "''") + "'";
            }
            if (!string.IsNullOrWhiteSpace(constructWay))
            {
                // This is a contains match: a value such as 开挖 matches every 施工方式 that includes
                // it. Any % or _ in the input still acts as a wildcard.
                strSql += string.Format(" and 施工方式 like '%{0}%' ", constructWay.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(whetherCustody))
            {
                // Filters on supervision columns run before the ranking. The row kept is therefore
                // the newest report that matches, not the newest report overall. An event whose
                // latest report says 否 can still be listed under 是 through an older report.
                strSql += " and 是否监护 = '" + whetherCustody.Replace("'", "''") + "'";
            }            
            if (!string.IsNullOrWhiteSpace(constructProgress))
            {
                strSql += " and t3.施工进度 = '" + constructProgress.Replace("'", "''") + "'";
            }
            // This closes both derived tables and keeps rid = 1, one row per event. It must stay
            // after the last filter.
            strSql += ") t) T where rid=1 ";

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
            {
                results.say.statusCode = "1001";
                results.say.errMsg = errMsg;
                // Null is the failure signal; ExportLFThirdPartyReport checks for it before
                // building its table.
                return null;
            }
            else
            {
                foreach (DataRow dr in dt.Rows)
                {
                    MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo report = new MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo();
                    report.eventCode = dr["事件编号"].ToString();
                    // The report date comes from the event's 上报时间, not from 上报时间1.
                    // Convert.ToDateTime throws on DBNull, so a single event with no 上报时间 fails
                    // the whole call. The value is formatted as yyyy-MM-dd.
                    report.reportTime = Convert.ToDateTime(dr["上报时间"]).ToString("yyyy-MM-dd");
                    report.department = dr["上报人部门"].ToString();
                    report.reporter = dr["上报人名称"].ToString();
                    report.constructName = dr["施工点名称"].ToString();
                    report.constructLocation = dr["施工地点"].ToString();
                    report.constructWay = dr["施工方式"].ToString();
                    report.whetherCustody = dr["是否监护"].ToString();
                    // The progress shown is 施工进度1, taken from the kept supervision report rather
                    // than from the event row.
                    report.constructProcess = dr["施工进度1"].ToString();
                    report.eventStatus = dr["事件状态"].ToString();
                    reports.Add(report);
                }
                results.getMe = reports;
                return results;
            }
        }

        /// <summary>
        /// Lists the distinct reporter names over the same non-deleted, non-无效 events, optionally
        /// limited to one department by exact match. Unlike the two report fetches, this method
        /// throws on query failure instead of returning null.
        /// </summary>
        public static ResultsEx<string> FetchLFThirdPartyConstructReporterName(string department)
        {
            ResultsEx<string> userNames = new ResultsEx<string>();
            string errMsg = "";
            string strSql = @"select distinct 上报人名称 FROM 第三方施工事件表 t1 left join 工单流程状态表 t2 on t1.事件编号=t2.事件编号
                           left join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号 
                           where 事件状态 not in ('无效') and (是否删除 is null or 是否删除 <> 1) and (上报人名称 is not null or 上报人名称 <> '')";
            if (!string.IsNullOrWhiteSpace(department))
            {
                strSql += " and 上报人部门 = '" + department.Replace("'", "''") + "'";
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, out errMsg);
            if (dt == null || errMsg != "")
                throw new Exception(errMsg);
            foreach (DataRow dr in dt.Rows)
            {
                userNames.getMe.Add(dr["上报人名称"].ToString());
            }
            return userNames;
        }
        #endregion

        #region 导出第三方施工
        /// <summary>
        /// Runs the export and always adds exactly one entry to getMe: the file name on success, or
        /// an empty string when the data query failed. statusCode and errMsg tell the two cases
        /// apart.
        /// </summary>
        public static ResultsEx<string> ExportLFThirdPartyReportV1(string dateFrom, string dateTo, string eventStatus, string department, string reporter, string constructWay, string whetherCustody, string constructProgress)
        {
            ResultsEx<string> results = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string fileName = ExportLFThirdPartyReport(dateFrom, dateTo, eventStatus, department, reporter, constructWay, whetherCustody, constructProgress, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.getMe.Add(fileName);
            return results;
        }
        public static string ExportLFThirdPartyReport(string dateFrom, string dateTo, string eventStatus, string department,
            string reporter, string constructWay, string whetherCustody, string constructProgress, out string statusCode, out string errMsg)
        {
            // "0000" stands until a failure overwrites it here, or until Export2Excel sets its own
            // values through the out parameters.
            statusCode = "0000";
            errMsg = "";
            ResultsEx<MapGISCitySvr_Patrol_Standard.Entity.LFThirdPartyReportInfo> results = FetchLFThirdPartyConstructReport(dateFrom, dateTo, eventStatus, department, reporter, constructWay, whetherCustody, constructProgress);
            // Null means the query failed. An empty list is not a failure; it still produces a
            // table with headers only, which is passed on to the export.
            if (results == null)
            {
                statusCode = "1001";
                errMsg = "查询第三方施工数据失败";
                return "";
            }

            // The columns are added in the order the spreadsheet should show them. Every cell is
            // stored as text.
            DataTable table = new DataTable();
            table.Columns.Add("序号");
            table.Columns.Add("上报时间");
            table.Columns.Add("班组");
            table.Columns.Add("上报人");
            table.Columns.Add("事件状态");
            table.Columns.Add("施工点名称");
            table.Columns.Add("施工地点");
            table.Columns.Add("施工方式");
            table.Columns.Add("是否监护");
            table.Columns.Add("施工进度");
            for (int i = 0; i < results.getMe.Count; i++)
            {
                DataRow row = table.NewRow();
                // 序号 is the 1-based position in the list, so the third entry gets "3"; it is not
                // the event's ID.
                row["序号"] = (i + 1).ToString();
                row["上报时间"] = results.getMe[i].reportTime;
                row["班组"] = results.getMe[i].department;
                row["上报人"] = results.getMe[i].reporter;
                row["事件状态"] = results.getMe[i].eventStatus;
                row["施工点名称"] = results.getMe[i].constructName;
                row["施工地点"] = results.getMe[i].constructLocation;
                row["施工方式"] = results.getMe[i].constructWay;
                row["是否监护"] = results.getMe[i].whetherCustody;
                row["施工进度"] = results.getMe[i].constructProcess;
                table.Rows.Add(row);
            }
            // The final statusCode and errMsg come from Export2Excel through its out parameters.
            // Its returned string is the file name that ExportLFThirdPartyReportV1 puts into
            // getMe.
            return ExportOper.Export2Excel(table, "第三方施工列表", out statusCode, out errMsg, null);
        }
        #endregion
    }
}
