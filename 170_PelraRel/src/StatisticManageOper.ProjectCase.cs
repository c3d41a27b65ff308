/*
 * Builds three statistics reports by composing SQL text, running it through
 * DatabaseHelper.Instance and mapping the rows into model lists; failures come back through the
 * statusCode and errMsg out parameters. All three read the data-dictionary day "查询统计起始日" and use
 * it to place year and month windows: when that day is above 15, a window starts on that day in
 * the previous month or year. The installation and supervision reports append a "合计" totals row.
 * The paged case list takes its base SQL from ProjectManageOper, wraps it in a time-column filter,
 * counts and pages it, then enriches each row with flow-map, summary and overtime data.
 */
namespace PelraRel
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Robot;
    using CityServer.Lawer;

    using TelnoDex;

    public partial class StatisticManageOper
    {
        #region GetInstallMaterNumberInfo 安装物统计
        /// <summary>
        /// 安装材料数量统计
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="month">月份</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<InstallMaterNumberModel> GetInstallMaterNumberInfo(string year, string month, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // "0000" survives only if no later check overwrites it; every failure path below
            // replaces both out values and returns null.
            statusCode = "0000";
            errMsg = "";
            List<InstallMaterNumberModel> list = new List<InstallMaterNumberModel>();
            // A configured day of zero stops the method with 4001 before any SQL is built, so no
            // query runs without a usable window start.
            int querystart = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (querystart == 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：请配置查询统计起始日";
                return null;
            }
            string sql = "";
            // Year mode applies only when both dates are blank; any other combination, including a
            // year plus dates, falls through to the explicit-range branch, which needs a parseable
            // dateTo.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))//年份不为空，开始日期结束日期为空，按年份或月份统计
            {
                if (string.IsNullOrWhiteSpace(month))//月份为空，按年统计
                {
                    // For querystart 25 and year Y, the window runs from Y-1-12-25 to Y-12-25; for
                    // querystart 10, it runs from Y-01-10 to Y+1-01-10. dateTo is always exactly
                    // one year after dateFrom.
                    dateFrom = querystart > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + querystart).AddYears(-1)) : year + "-01-" + querystart;
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // For querystart 25 and month 3 of year Y, the window runs from Y-02-25 to
                    // Y-03-25; for querystart 10, from Y-03-10 to Y-04-10.
                    dateFrom = querystart > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + querystart).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + querystart);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                // Pushes the end forward one day, so records time-stamped during dateTo itself
                // fall inside the BETWEEN once both bounds are cut to yyyy-MM-dd.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            // Returns one row per 安装水表口径, with a count for each named team and 合计 as the count of
            // rows whose 施工队 is not null; cancelled events are excluded. The ORDER BY converts the
            // characters from the third position on to int, so a suffix of 20 sorts before 100,
            // where a text sort would put it after.
            sql += string.Format(@"select 安装水表口径,
                            COUNT(CASE When t3.施工队='地角队' then 1 end) 地角队,
                            COUNT(CASE When t3.施工队='散户队' then 1 end) 散户队,
                            COUNT(CASE When t3.施工队='二队' then 1 end) 二队,
                            COUNT(CASE When t3.施工队='管网所_南所' then 1 end) 管网所_南所,
                            COUNT(CASE When t3.施工队='管网所_东所' then 1 end) 管网所_东所,
                            COUNT(CASE When t3.施工队='管网所_西所' then 1 end) 管网所_西所,
                            COUNT(CASE When t3.施工队='一队' then 1 end) 一队,
                            COUNT(CASE When t3.施工队='三队' then 1 end) 三队,
                            COUNT( t3.施工队) 合计
							from dbo.户表报装申请 t3
                            left join dbo.工单流程状态表 t2 on  t2.事件编号=t3.事件编号 
                            left join [dbo].[户表报装用户水表表] t1  on t1.工单编号=t2.工单编号
                            where 装表提交时间 between '{0}' and '{1}' and t3.事件状态 <> '注销' group by 安装水表口径 
                            order by convert(int,substring(安装水表口径,3,len(安装水表口径))) ", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"));
            // The out parameter replaces the empty errMsg, so any message from the helper is
            // caught by the check below.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An empty result is handled like a query error: the caller gets null with 1004, never
            // an empty list.
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            else
            {
                foreach (DataRow item in dt.Rows)
                {
                    InstallMaterNumberModel info = new InstallMaterNumberModel();
                    info.一队 = DBTool.ToInt(item["一队"]);
                    info.地角队 = DBTool.ToInt(item["地角队"]);
                    info.散户队 = DBTool.ToInt(item["散户队"]);
                    info.水表口径 = item["安装水表口径"].ToString();
                    info.二队 = DBTool.ToInt(item["二队"]);
                    info.三队 = DBTool.ToInt(item["三队"]);
                    info.管网所南所 = DBTool.ToInt(item["管网所_南所"]);
                    info.管网所东所 = DBTool.ToInt(item["管网所_东所"]);
                    info.管网所西所 = DBTool.ToInt(item["管网所_西所"]);
                    info.合计 = DBTool.ToInt(item["合计"]);
                    // 其他 holds whatever 合计 counted that the eight named columns did not, that is,
                    // rows whose team is some other non-null value. Example: 合计 10 and named teams
                    // summing to 7 give 其他 3.
                    info.其他 = info.合计 - info.管网所东所 - info.管网所南所 - info.二队 - info.散户队 - info.地角队 - info.一队 - info.三队 - info.管网所西所;
                    list.Add(info);
                }
                // A totals row is added only when there are at least two caliber rows; with a
                // single row it would just repeat that row.
                if (list.Count > 1)
                {
                    InstallMaterNumberModel info = new InstallMaterNumberModel();
                    // itemCount is captured before the totals row is added, so the sum never
                    // includes the row being built.
                    for (int i = 0, itemCount = list.Count; i < itemCount; i++)
                    {
                        info.一队 += list[i].一队;
                        info.地角队 += list[i].地角队;
                        info.散户队 += list[i].散户队;
                        info.二队 += list[i].二队;
                        info.三队 += list[i].三队;
                        info.管网所南所 += list[i].管网所南所;
                        info.管网所东所 += list[i].管网所东所;
                        info.管网所西所 += list[i].管网所西所;
                        info.合计 += list[i].合计;
                        info.其他 += list[i].其他;
                    }
                    // "合计" in the caliber column is what marks this row as the totals row.
                    info.水表口径 = "合计";
                    list.Add(info);
                }

            }
            return list;
        }

        #endregion

        #region GetConstractAndSuperReportInfo 监管与施工上报记录
        /// <summary>
        /// 监管与施工上报统计
        /// </summary>
        /// <param name="year">年份</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<ConstractReportModel> GetConstractAndSuperReportInfo(string year, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ConstractReportModel> list = new List<ConstractReportModel>();
            // This method has the same requirement as the installation report: a zero configured
            // day aborts with 4001.
            int querystart = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (querystart == 0)
            {
                statusCode = "4001";
                errMsg = "EX4001：请配置查询统计起始日";
                return null;
            }
            string sql = "";
            // Year mode appends twelve monthly SELECTs, joined by UNION ALL, so a single round
            // trip returns one row per month.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))//年份不为空，开始日期结束日期为空，按月份查询
            {
                for (int i = 1; i <= 12; i++)
                {
                    // For querystart 25, month i=1 runs from the 25th of December of the previous
                    // year to the 25th of January; for querystart 10, it runs from the 10th of
                    // January to the 10th of February.
                    DateTime from = querystart > 15 ? Convert.ToDateTime(year + "-" + i + "-" + querystart).AddMonths(-1) : Convert.ToDateTime(year + "-" + i + "-" + querystart);
                    DateTime to = from.AddMonths(1);
                    // Only the first month omits the "union all" prefix, which keeps the combined
                    // statement valid.
                    if (i == 1)
                    {
                        // Four single-row subqueries are cross-joined into one row. Each 记录 column
                        // counts every report row, and each 工单 column counts distinct work orders.
                        // Example: three reports on two work orders give 记录 3 and 工单 2.
                        sql += string.Format(@"  select a.监管上报记录,b.监管上报工单,c.施工上报记录,d.施工上报工单 from                                                       
                                                        (select COUNT(t.工单编号) 监管上报记录 from ( select 工单编号 from dbo.管道工程施工监管表 where 上报时间 between '{0}' and '{1}') t ) as a,
                                                        (select COUNT(t.工单编号) 监管上报工单 from ( select distinct 工单编号 from dbo.管道工程施工监管表 where 上报时间 between '{0}' and '{1}') t ) as b,
                                                        (select COUNT(t.工单编号) 施工上报记录 from ( select 工单编号 from dbo.管道工程施工过程表 where 上报时间 between '{0}' and '{1}') t ) as c,
                                                        (select COUNT(t.工单编号) 施工上报工单 from ( select distinct 工单编号 from dbo.管道工程施工过程表 where 上报时间 between '{0}' and '{1}') t ) as d ", DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql += string.Format(@" union all 
                                                         select a.监管上报记录,b.监管上报工单,c.施工上报记录,d.施工上报工单 from                                                       
                                                        (select COUNT(t.工单编号) 监管上报记录 from ( select 工单编号 from dbo.管道工程施工监管表 where 上报时间 between '{0}' and '{1}') t ) as a,
                                                        (select COUNT(t.工单编号) 监管上报工单 from ( select distinct 工单编号 from dbo.管道工程施工监管表 where 上报时间 between '{0}' and '{1}') t ) as b,
                                                        (select COUNT(t.工单编号) 施工上报记录 from ( select 工单编号 from dbo.管道工程施工过程表 where 上报时间 between '{0}' and '{1}') t ) as c,
                                                        (select COUNT(t.工单编号) 施工上报工单 from ( select distinct 工单编号 from dbo.管道工程施工过程表 where 上报时间 between '{0}' and '{1}') t ) as d  ",
                                                         DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo) && string.IsNullOrWhiteSpace(year))//年份为空，按开始日期结束日期查询
            {
                sql += string.Format(@"select a.监管上报记录,b.监管上报工单,c.施工上报记录,d.施工上报工单 from                                                       
                                                        (select COUNT(t.工单编号) 监管上报记录 from ( select 工单编号 from dbo.管道工程施工监管表 where 上报时间 between '{0}' and '{1}') t ) as a,
                                                        (select COUNT(t.工单编号) 监管上报工单 from ( select distinct 工单编号 from dbo.管道工程施工监管表 where 上报时间 between '{0}' and '{1}') t ) as b,
                                                        (select COUNT(t.工单编号) 施工上报记录 from ( select 工单编号 from dbo.管道工程施工过程表 where 上报时间 between '{0}' and '{1}') t ) as c,
                                                        (select COUNT(t.工单编号) 施工上报工单 from ( select distinct 工单编号 from dbo.管道工程施工过程表 where 上报时间 between '{0}' and '{1}') t ) as d ", DBTool.ToDateString(dateFrom, "yyyy-MM-dd"), DBTool.ToDateString(dateTo, "yyyy-MM-dd"));
            }
            else
            {
                // Any other mix of inputs, such as a year together with dates or only one date, is
                // rejected with 1005 before the database is touched.
                statusCode = "1005";
                errMsg = "请正确选择日期";
                return null;
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            else
            {
                // In year mode, rows are labelled 1月, 2月 and so on by their position in the
                // result, matching the order in which the monthly SELECTs were appended.
                int index = 1;
                foreach (DataRow item in dt.Rows)
                {
                    ConstractReportModel info = new ConstractReportModel();
                    // In range mode there is a single row, labelled with the two formatted bounds
                    // joined by "--".
                    if (!string.IsNullOrWhiteSpace(year))
                    {
                        info.时间 = index++ + "月";
                    }
                    else
                        info.时间 = DBTool.ToDateString(dateFrom, "yyyy-MM-dd") + "--" + DBTool.ToDateString(dateTo, "yyyy-MM-dd");
                    info.施工上报工单 = DBTool.ToInt(item["施工上报工单"]);
                    info.施工上报记录 = DBTool.ToInt(item["施工上报记录"]);
                    info.监管上报工单 = DBTool.ToInt(item["监管上报工单"]);
                    info.监管上报记录 = DBTool.ToInt(item["监管上报记录"]);
                    list.Add(info);
                }
                // The totals row is built only in year mode, by summing the twelve monthly rows;
                // the row-count test already holds after the earlier empty-result check.
                if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo) && dt.Rows.Count > 0)
                {
                    ConstractReportModel info = new ConstractReportModel();
                    for (int i = 0, itemCount = list.Count; i < itemCount; i++)
                    {
                        info.施工上报工单 += list[i].施工上报工单;
                        info.施工上报记录 += list[i].施工上报记录;
                        info.监管上报工单 += list[i].监管上报工单;
                        info.监管上报记录 += list[i].监管上报记录;
                    }
                    info.时间 = "合计";
                    list.Add(info);
                }
            }
            return list;
        }
        #endregion

        #region 统计
        /// <summary>
        /// 统计报表-统计数据在列表查看和生成图表时调用的后台方法（普通查询）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="date"></param>
        /// <param name="flowName"></param>
        /// <param name="flag"></param>
        /// <param name="timeType"></param>
        /// <param name="caseInfo"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<ProjectItem> GetProjectCaseListWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string date, string flowName, int flag, string timeType, string caseInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> caseItems = new List<ProjectItem>();

            // Unlike the two reports above, a zero setting does not fail here; the next line
            // substitutes day 22.
            int querystart = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            //配置值为空，取默认22日
            if (querystart == 0) querystart = 22;
            DateTime from;
            from = default(DateTime);
            DateTime to;
            to = default(DateTime);
            // flag 0 treats date as a year and builds a yearly window, flag 1 uses the explicit
            // range, and any other flag treats date as a year-month string. Example: a month value
            // of 03 with querystart 22 gives the 22nd of month 02 up to the 22nd of month 03.
            if (flag == 0)
            {
                from = querystart > 15 ? Convert.ToDateTime(date + "-12-" + querystart).AddYears(-1) : Convert.ToDateTime(date + "-01-" + querystart);
                to = from.AddYears(1);
            }
            else if (flag == 1)
            {
                // An explicit range is used unmodified; because the filters below use < to,
                // records on dateTo itself are excluded.
                from = Convert.ToDateTime(dateFrom);
                to = Convert.ToDateTime(dateTo);
            }
            else
            {
                from = querystart > 15 ? Convert.ToDateTime(date + "-" + querystart).AddMonths(-1) : Convert.ToDateTime(date + "-" + querystart);
                to = from.AddMonths(1);
            }
            ProjectManageOper oper = new ProjectManageOper();
            // The base case-overview SQL is requested with only "户表报装" and caseInfo as non-empty
            // arguments; all further filtering is layered on top of it.
            string sql = oper.GetCaseOverviewBoxSqlForProject("", "", "户表报装", "", "", "", caseInfo, "", "", "", "", "", "", "");
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // Single quotes are doubled before splicing. The leading " and" requires the base
                // SQL to end inside a WHERE clause.
                sql += string.Format(" and mainTable.流程名称='{0}'", flowName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(timeType))
            {
                // timeType chooses which table's time column is filtered on and exposed as 统计时间.
                // Empty or unrecognised values fall back to 上报时间. Every case uses the half-open
                // range [from, to).
                switch (timeType)
                {
                    case "勘查时间":
                        // Because the WHERE clause tests a column of T, cases without a matching
                        // survey row are dropped despite the left join. distinct collapses
                        // identical rows produced by the join.
                        sql = string.Format("select distinct t1.*,T.勘察时间 as 统计时间 from ({0}) t1  left join 户表报装勘察设计表 T on T.工单编号 = t1.工单编号 where T.勘察时间 >= '{1}' and T.勘察时间< '{2}'", sql, from, to);
                        break;
                    case "验收时间":
                        sql = string.Format("select distinct t1.*,T.验收时间 as 统计时间 from ({0}) t1  left join 户表报装验收表 T on T.工单编号 = t1.工单编号 where T.验收时间 >= '{1}' and T.验收时间 < '{2}'", sql, from, to);
                        break;
                    case "开工时间":
                        sql = string.Format("select distinct t1.*,T.实际开工时间 as 统计时间 from ({0}) t1  left join 户表报装工程信息表 T on T.工单编号 = t1.工单编号 where T.实际开工时间 >= '{1}' and T.实际开工时间 < '{2}'", sql, from, to);
                        break;
                    default:
                        sql = string.Format("select distinct t1.*,t1.上报时间 as 统计时间 from ({0}) t1 where t1.上报时间 >= '{1}' and t1.上报时间 < '{2}'", sql, from, to);
                        break;
                }
            }
            else
            {
                sql = string.Format("select distinct t1.*,t1.上报时间 as 统计时间 from ({0}) t1 where t1.上报时间 >= '{1}' and t1.上报时间 < '{2}'", sql, from, to);
            }
            // The total is counted on the filtered but unpaged SQL, so totalNum reflects every
            // match rather than just the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //分页查询
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give startIndex 41 and endIndex 61.
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            // On an error with a non-null table, statusCode is set but the rows are still mapped.
            // A null table returns an empty list rather than null, unlike the two reports above.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                if (dt == null) return caseItems;
            }
            // This dictionary caches summary field names per event name, so GetSummaryFieldName
            // runs once for each distinct event instead of once per row.
            Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectItem caseItem = new ProjectItem();
                caseItem.CaseNo = DBTool.ToString(row["工单编号"]);
                caseItem.EventCode = DBTool.ToString(row["事件编号"]);
                caseItem.EventName = DBTool.ToString(row["事件名称"]);

                bool cycle = false;
                // The flow map for the work order is stored as one comma-joined string.
                List<string> list = FlowConfigOper.FetchFlowMap(caseItem.CaseNo, out cycle);
                caseItem.FlowMap = string.Join(",", list.ToArray());
                caseItem.EventState = DBTool.ToString(row["事件状态"]);
                caseItem.Station = DBTool.ToString(row["处理站点"]);
                caseItem.ReportTime = DBTool.ToDateString(row["上报时间"]);
                caseItem.ReporterName = DBTool.ToString(row["上报人名称"]);
                caseItem.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                caseItem.XY = DBTool.ToString(row["坐标位置"]);
                caseItem.Area = DBTool.ToString(row["工程区域"]);
                caseItem.ProjectName = DBTool.ToString(row["工程名称"]);
                caseItem.StepID = DBTool.ToString(row["ID0"]);
                caseItem.FlowName = DBTool.ToString(row["流程名称"]);
                caseItem.FlowID = DBTool.ToString(row["流程ID"]);
                caseItem.ActiveID = DBTool.ToString(row["活动ID"]);
                caseItem.IsOver = DBTool.ToString(row["是否结束"]);
                caseItem.NextNodeID = "0";
                // UnderTakeTime carries 统计时间, so it reflects whichever time column timeType
                // selected.
                caseItem.UnderTakeTime = DBTool.ToDateString(row["统计时间"]);
                caseItem.ActiveName = DBTool.ToString(row["节点名称"]);
                caseItem.UnderTakeMan = DBTool.ToString(row["承办人"]);
                caseItem.Direction = DBTool.ToString(row["移交方向"]);
                caseItem.Opinion = DBTool.ToString(row["承办意见"]);
                caseItem.BusinessType = DBTool.ToString(row["业务类型"]);

                List<string> fields = new List<string>();
                if (!dic.ContainsKey(caseItem.EventName))
                {
                    fields = EventMethod.GetSummaryFieldName(caseItem.BusinessType, caseItem.EventName, "");
                    dic.Add(caseItem.EventName, fields);
                }
                else
                {
                    fields = dic[caseItem.EventName];
                }

                // fields[0] is a comma-separated label list, and label j pairs with column "摘要"+j.
                // Blank summary values are skipped. Example: labels "A,B" with 摘要0 "x" and 摘要1
                // empty give Summary "x — " and SummaryDetail "A：x&emsp;".
                string[] summaryDetailFields = fields[0].Split(',');
                for (int j = 0; j < summaryDetailFields.Length; j++)
                {
                    string temp = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(temp))
                    {
                        continue;
                    }
                    caseItem.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    caseItem.SummaryDetail += summaryDetailFields[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // This strips the trailing "&emsp;" separator; the length test of 6 matches that
                // six-character entity exactly. Example: "A：x&emsp;" becomes "A：x".
                int fg = caseItem.SummaryDetail.Trim().LastIndexOf('&');
                if (fg >= 0)
                {
                    if (caseItem.SummaryDetail.Trim().Substring(fg).Length == 6)
                    {
                        caseItem.SummaryDetail = caseItem.SummaryDetail.Remove(fg).Trim();
                    }
                }
                // This strips the trailing dash separator. Example: "x — " trims to "x —", the
                // last '—' is the final character, and removing from there then trimming leaves
                // "x".
                fg = caseItem.Summary.Trim().LastIndexOf('—');
                if (fg >= 0)
                {
                    if (caseItem.Summary.Trim().Substring(fg).Length == 1)
                    {
                        caseItem.Summary = caseItem.Summary.Remove(fg).Trim();
                    }
                }

                caseItem.DoingPage = DBTool.ToString(row["办理页面"]);
                caseItem.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                caseItem.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                caseItem.OperType = DBTool.ToString(row["操作类型"]);
                // The overtime lookup returns a list whose first two elements supply the overtime
                // flag and the overtime text, in that order.
                List<string> info = EventMethod.OverTimeQuery(caseItem.CaseNo, caseItem.ActiveName);
                caseItem.IsOverTime = info[0];
                caseItem.OverTimeInfo = info[1];
                caseItem.BusinessCode = DBTool.ToString(row["业务编码"]);
                caseItem.EventMainTable = DBTool.ToString(row["事件主表"]);
                caseItem.FieldGroup = DBTool.ToString(row["字段集"]);
                caseItem.SummaryField = DBTool.ToString(row["摘要字段"]);
                caseItem.EventPurview = DBTool.ToString(row["事件权限"]);
                caseItem.IsCreate = DBTool.ToString(row["是否发起"]);
                caseItem.IsReport = DBTool.ToString(row["是否上报"]);

                caseItems.Add(caseItem);
            }

            return caseItems;
        }
        #endregion
    }
}
