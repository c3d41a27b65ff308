/*
 * Builds a per-region report of unplanned work and can export it as a spreadsheet. For each of ten
 * kinds of event, the report counts how many were reported and how many were finished within a
 * date window. GetNoPlanWorkStatisticInfo first widens the input date into a window. It then
 * builds one query listing regions plus twenty grouped count queries, left-joins them into a
 * single SQL statement and maps each result row to a NoPlanWorkStatistic.
 * ExportNoPlanWorkStatisticInfo calls it, turns each pair of counts into a "total/completed" cell
 * and hands the table to ExportOper.Export2Excel. A failed query surfaces as an exception, not
 * through statusCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using Peldavia.Enginee.DBConn;
using PeldaviaWebApp_V2;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;

namespace MapgisCity_PatrolRepair_Lordazo
{
    /// <summary>
    /// 报表统计
    /// </summary>
    public partial class StatisticReportOper
    {
        /// <summary>
        /// 获取非计划性工作统计报表
        /// </summary>
        /// <param name="area"></param>
        /// <param name="dateFrom"></param>
        /// <returns></returns>
        public List<NoPlanWorkStatistic> GetNoPlanWorkStatisticInfo(string area, string dateFrom,out string statusCode,out string errMsg)
        {
            // statusCode stays "0000" on every path that returns normally; a failed query leaves
            // this method by throwing instead.
            statusCode = "0000";
            errMsg = "";
            string sql = null;
            string values = "";
            DateTime df = new DateTime();
            string dateTo = "";
            // The parse result is ignored: if dateFrom cannot be parsed, df holds
            // DateTime.MinValue (year 1), which is below the current year and so takes the
            // full-year branch.
            DateTime.TryParse(dateFrom, out df);
            // Only the year of df chooses the branch. For an earlier year Y the window is the
            // whole year, Y-1-1 00:00:00 to Y-12-31 23:59:59. For the current or a later year it
            // runs from Y-1-1 00:00:00 to the end of the given day. Either way the window starts
            // on the first of January, so the month and day of dateFrom matter only in the second
            // branch.
            if (df.Year < DateTime.Now.Year)
            {
                dateFrom = DBTool.ToDateString(df, "yyyy") + "-1-1 00:00:00";
                dateTo = DBTool.ToDateString(df, "yyyy") + "-12-31 23:59:59";
            }
            else
            {
                dateFrom = DBTool.ToDateString(df, "yyyy") + "-1-1 00:00:00";
                // The given day becomes the end bound, with 23:59:59 so that records from that
                // whole day fall inside the inclusive <= comparison.
                dateTo = DBTool.ToDateString(df, "yyyy-MM-dd") + " 23:59:59";
            }

            List<NoPlanWorkStatistic> list = new List<NoPlanWorkStatistic>();

            //网格
            string sql_000_all = "select distinct 所属区域 from 第三方施工事件表 where 所属区域 != '' and 所属区域 is not null";
            // The same region filter is applied to the region list as to every count query, so t0,
            // and thus the result, holds only the requested regions. The region list is drawn only
            // from 第三方施工事件表, so a region that appears in other event tables but never there gets
            // no row in the report.
            if (!string.IsNullOrWhiteSpace(area))
            {
                // Trim(',') drops leading and trailing commas before splitting, and each name has
                // its single quotes doubled and is wrapped in quotes, so "A,B," becomes 'A','B'
                // for the IN list. The same string is rebuilt identically before each later
                // filter.
                values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_000_all += " and 所属区域 in (" + values + " )";
            }
            //客户报修总数
            string sql_001_all = string.Format(@"select 所属区域,count(*) as 客户报修总数 from 其他事件上报表 where 事件类型='客户报修' and 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom,dateTo);
            // Total counts select rows by 上报时间 inside the window and exclude status '无效'. The
            // matching completed counts select by 更新时间 and status '已处理'. A completion is therefore
            // counted in the window where its record was updated, which need not be the window in
            // which it was reported, so a completed count can exceed the total for the same
            // window.
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_001_all += " and 所属区域 in (" + values + " )";
            }
            // GROUP BY is appended only after the optional region filter, because that filter
            // belongs in the WHERE clause. Each count query yields at most one row per region,
            // which keeps the later left joins one-to-one.
            sql_001_all +=" group by 所属区域";
            //客户报修完成数
            string sql_002_all = string.Format(@"select 所属区域,count(*) as 客户报修完成数 from 其他事件上报表 where 事件类型='客户报修' and 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_002_all += " and 所属区域 in (" + values + " )";
            }
            sql_002_all +=" group by 所属区域";
            //工程验收总数
            string sql_003_all = string.Format(@"select 所属区域,count(*) as 工程验收总数 from 其他事件上报表 where 事件类型='工程验收' and 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_003_all += " and 所属区域 in (" + values + " )";
            }
            sql_003_all +=" group by 所属区域";
            //工程验收完成数
            string sql_004_all = string.Format(@"select 所属区域,count(*) as 工程验收完成数 from 其他事件上报表 where 事件类型='工程验收' and 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_004_all += " and 所属区域 in (" + values + " )";
            }
            sql_004_all +=" group by 所属区域";
            //碰接置换总数
            string sql_005_all = string.Format(@"select 所属区域,count(*) as 碰接置换总数 from 碰接置换事件表 where 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_005_all += " and 所属区域 in (" + values + " )";
            }
            sql_005_all +=" group by 所属区域";
            //碰接置换完成数
            string sql_006_all = string.Format(@"select 所属区域,count(*) as 碰接置换完成数 from 碰接置换事件表 where 事件状态 = '已处理' and 碰接置换状态 = '已完成'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            // Completed counts here additionally require 碰接置换状态 = '已完成', not only the event status
            // '已处理'.
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_006_all += " and 所属区域 in (" + values + " )";
            }
            sql_006_all +=" group by 所属区域";
            //第三方监护单总数
            string sql_007_all = string.Format(@"select 所属区域,count(工单编号) as 第三方监护单总数 from
                                            (select distinct t1.所属区域,t1.事件编号,t3.工单编号 from 第三方施工事件表 t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                            join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号
                                            where t1.事件状态 != '无效' and t1.上报时间 >= '{0}' and t1.上报时间 <= '{1}'", dateFrom, dateTo);
            // Events are linked to work orders through 工单流程状态表 and then to 第三方施工监管表, and distinct
            // region, event and order triples are taken first. Without DISTINCT, several
            // flow-status rows for one order would each be counted. The derived table opened in
            // the format string is still open here, so this filter uses alias t1 and lands inside
            // it.
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_007_all += " and t1.所属区域 in (" + values + " )";
            }
            // Closes the derived table T and counts its distinct rows per region. The region
            // filter must be appended before this point, since it refers to t1 inside the
            // subquery.
            sql_007_all +=" ) T  group by 所属区域";
            //第三方监护单完成数
            string sql_008_all = string.Format(@"select 所属区域,count(工单编号) as 第三方监护单完成数 from
                                            (select distinct t1.所属区域,t1.事件编号,t3.工单编号 from 第三方施工事件表 t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                            join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号
                                            where t1.事件状态 = '已处理' and t1.更新时间 >= '{0}' and t1.更新时间 <= '{1}'", dateFrom, dateTo);
            // Same shape for completed orders, with status '已处理' and the update time both taken
            // from the event row, not from the work-order tables.
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_008_all += " and t1.所属区域 in (" + values + " )";
            }
            sql_008_all +=" ) T  group by 所属区域";
            //隐患整改总数
            string sql_009_all = string.Format(@"select 所属区域,count(*) as 隐患整改总数 from 事件隐患上报表 where 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_009_all += " and 所属区域 in (" + values + " )";
            }
            sql_009_all +=" group by 所属区域";
            //隐患整改完成数
            string sql_010_all = string.Format(@"select 所属区域,count(*) as 隐患整改完成数 from 事件隐患上报表 where 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_010_all += " and 所属区域 in (" + values + " )";
            }
            sql_010_all +=" group by 所属区域";
            //GIS数据维护总数
            string sql_011_all = string.Format(@"select 所属区域,count(*) as GIS数据维护总数 from 其他事件上报表 where 事件类型='GIS数据维护' and 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_011_all += " and 所属区域 in (" + values + " )";
            }
            sql_011_all +=" group by 所属区域";
            //GIS数据维护完成数
            string sql_012_all = string.Format(@"select 所属区域,count(*) as GIS数据维护完成数 from 其他事件上报表 where 事件类型='GIS数据维护' and 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_012_all += " and 所属区域 in (" + values + " )";
            }
            sql_012_all +=" group by 所属区域";
            //维修总数
            string sql_013_all = string.Format(@"select 所属区域,count(*) as 维修总数 from 事件故障上报表 where 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_013_all += " and 所属区域 in (" + values + " )";
            }
            sql_013_all +=" group by 所属区域";
            //维修完成数
            string sql_014_all = string.Format(@"select 所属区域,count(*) as 维修完成数 from 事件故障上报表 where 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_014_all += " and 所属区域 in (" + values + " )";
            }
            sql_014_all +=" group by 所属区域";
            //小型拆改移总数
            string sql_015_all = string.Format(@"select 所属区域,count(*) as 小型拆改移总数 from 事件拆改移上报表 where 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_015_all += " and 所属区域 in (" + values + " )";
            }
            sql_015_all +=" group by 所属区域";
            //小型拆改移完成数
            string sql_016_all = string.Format(@"select 所属区域,count(*) as 小型拆改移完成数 from 事件拆改移上报表 where 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_016_all += " and 所属区域 in (" + values + " )";
            }
            sql_016_all +=" group by 所属区域";
            //高中压泄露检测总数
            string sql_017_all = string.Format(@"select 所属区域,count(*) as 高中压泄露检测总数 from 其他事件上报表 where 事件类型='高、中压泄露检测' and 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_017_all += " and 所属区域 in (" + values + " )";
            }
            sql_017_all +=" group by 所属区域";
            //高中压泄露检测完成数
            string sql_018_all = string.Format(@"select 所属区域,count(*) as 高中压泄露检测完成数 from 其他事件上报表 where 事件类型 ='高、中压泄露检测' and 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_018_all += " and 所属区域 in (" + values + " )";
            }
            sql_018_all +=" group by 所属区域";
            //险情处理总数
            string sql_019_all = string.Format(@"select 所属区域,count(*) as 险情处理总数 from 事件险情上报表 where 事件状态 != '无效'
                                               and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_019_all += " and 所属区域 in (" + values + " )";
            }
            sql_019_all +=" group by 所属区域";
            //险情处理完成数
            string sql_020_all = string.Format(@"select 所属区域,count(*) as 险情处理完成数 from 事件险情上报表 where 事件状态 = '已处理'
                                                and 更新时间 >= '{0}' and 更新时间 <= '{1}'", dateFrom, dateTo);
            if (!string.IsNullOrWhiteSpace(area))
            {
                values = values = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''"))));
                sql_020_all += " and 所属区域 in (" + values + " )";
            }
            sql_020_all +=" group by 所属区域";

            // The region list is t0 and the twenty count queries become t1 through t20, each
            // left-joined on 所属区域. Every listed region therefore yields one row, and a measure
            // with no matching records comes back NULL rather than dropping the region.
            // Placeholder {k} is filled by the k-th argument, sql_000_all through sql_020_all, and
            // the select list reads each measure from a fixed alias. Reordering the arguments
            // would move counts under the wrong column names.
            sql = string.Format(@"select t0.所属区域, t1.客户报修总数,t2.客户报修完成数,t3.工程验收总数,t4.工程验收完成数,t5.碰接置换总数,t6.碰接置换完成数,
                                         t7.第三方监护单总数,t8.第三方监护单完成数,t9.隐患整改总数,t10.隐患整改完成数,t11.GIS数据维护总数,t12.GIS数据维护完成数,
                                         t13.维修总数,t14.维修完成数,t15.小型拆改移总数,t16.小型拆改移完成数,t17.高中压泄露检测总数,t18.高中压泄露检测完成数,
                                         t19.险情处理总数,t20.险情处理完成数 from ({0}) t0 left join ({1}) t1 on t0.所属区域 = t1.所属区域
                                         left join ({2}) t2 on t0.所属区域 = t2.所属区域  left join ({3}) t3 on t0.所属区域 = t3.所属区域
                                         left join ({4}) t4 on t0.所属区域 = t4.所属区域 left join ({5}) t5 on t0.所属区域 = t5.所属区域
                                         left join ({6}) t6 on t0.所属区域 = t6.所属区域 left join ({7}) t7 on t0.所属区域 = t7.所属区域
                                         left join ({8}) t8 on t0.所属区域 = t8.所属区域 left join ({9}) t9 on t0.所属区域 = t9.所属区域
                                         left join ({10}) t10 on t0.所属区域 = t10.所属区域 left join ({11}) t11 on t0.所属区域 = t11.所属区域
                                         left join ({12}) t12 on t0.所属区域 = t12.所属区域 left join ({13}) t13 on t0.所属区域 = t13.所属区域
                                         left join ({14}) t14 on t0.所属区域 = t14.所属区域 left join ({15}) t15 on t0.所属区域 = t15.所属区域
                                         left join ({16}) t16 on t0.所属区域 = t16.所属区域 left join ({17}) t17 on t0.所属区域 = t17.所属区域
                                         left join ({18}) t18 on t0.所属区域 = t18.所属区域 left join ({19}) t19 on t0.所属区域 = t19.所属区域
                                         left join ({20}) t20 on t0.所属区域 = t20.所属区域", sql_000_all, sql_001_all, sql_002_all, sql_003_all, sql_004_all, sql_005_all, sql_006_all, sql_007_all, sql_008_all, sql_009_all,
                                      sql_010_all, sql_011_all, sql_012_all, sql_013_all, sql_014_all, sql_015_all, sql_016_all, sql_017_all, sql_018_all, sql_019_all, sql_020_all);

            // ExecuteDataTable reports problems through errMsg, which is "" on entry. A non-empty
            // message or a null table is turned into an exception, so callers never receive a
            // partial list.
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable(sql,ref errMsg);
            if (data == null || errMsg != "")
                throw new Exception(errMsg);

            // The statement has no ORDER BY, so rows arrive in whatever order the database returns
            // them; one NoPlanWorkStatistic is made per region row.
            foreach (DataRow dr_tmp in data.Rows)
            {
                NoPlanWorkStatistic tmp = new NoPlanWorkStatistic();
                tmp.网格 = DBTool.ToString(dr_tmp["所属区域"]);
                // The column names read here must match the aliases in the count queries. A count
                // that is NULL from an unmatched left join is passed to DBTool.ToInt like any
                // other value.
                tmp.客户报修总数 = DBTool.ToInt(dr_tmp["客户报修总数"]);
                tmp.客户报修完成数 = DBTool.ToInt(dr_tmp["客户报修完成数"]);
                tmp.工程验收总数 = DBTool.ToInt(dr_tmp["工程验收总数"]);
                tmp.工程验收完成数 = DBTool.ToInt(dr_tmp["工程验收完成数"]);
                tmp.碰接置换总数 = DBTool.ToInt(dr_tmp["碰接置换总数"]);
                tmp.碰接置换完成数 = DBTool.ToInt(dr_tmp["碰接置换完成数"]);
                tmp.第三方监护单总数 = DBTool.ToInt(dr_tmp["第三方监护单总数"]);
                tmp.第三方监护单完成数 = DBTool.ToInt(dr_tmp["第三方监护单完成数"]);
                tmp.隐患整改总数 = DBTool.ToInt(dr_tmp["隐患整改总数"]);
                tmp.隐患整改完成数 = DBTool.ToInt(dr_tmp["隐患整改完成数"]);
                tmp.GIS数据维护总数 = DBTool.ToInt(dr_tmp["GIS数据维护总数"]);
                tmp.GIS数据维护完成数 = DBTool.ToInt(dr_tmp["GIS数据维护完成数"]);
                tmp.维修总数 = DBTool.ToInt(dr_tmp["维修总数"]);
                tmp.维修完成数 = DBTool.ToInt(dr_tmp["维修完成数"]);
                tmp.小型拆改移总数 = DBTool.ToInt(dr_tmp["小型拆改移总数"]);
                tmp.小型拆改移完成数 = DBTool.ToInt(dr_tmp["小型拆改移完成数"]);
                tmp.高中压泄露检测总数 = DBTool.ToInt(dr_tmp["高中压泄露检测总数"]);
                tmp.高中压泄露检测完成数 = DBTool.ToInt(dr_tmp["高中压泄露检测完成数"]);
                tmp.险情处理总数 = DBTool.ToInt(dr_tmp["险情处理总数"]);
                tmp.险情处理完成数 = DBTool.ToInt(dr_tmp["险情处理完成数"]);
                list.Add(tmp);
            }

            // The list is empty when no region passes the filter, for example when area names only
            // regions absent from 第三方施工事件表.
            return list;
        }

        /// <summary>
        /// Exports the same report as a spreadsheet titled "非计划性工作统计报表" and returns whatever
        /// ExportOper.Export2Excel returns.
        /// </summary>
        public string ExportNoPlanWorkStatisticInfo(string area, string dateFrom, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The out values set by this call are assigned again by Export2Excel at the end. An
            // exception from the query step leaves this method before any export happens.
            List<NoPlanWorkStatistic> list = GetNoPlanWorkStatisticInfo(area, dateFrom, out statusCode, out errMsg);

            // Columns added by name alone hold strings, and each event kind gets one column
            // instead of two separate counts.
            DataTable expData = new DataTable();
            expData.Columns.Add("序号");
            expData.Columns.Add("网格");
            expData.Columns.Add("客户报修");
            expData.Columns.Add("工程验收");
            expData.Columns.Add("碰接置换");
            expData.Columns.Add("第三方监护单");
            expData.Columns.Add("隐患整改");
            expData.Columns.Add("GIS数据维护");
            expData.Columns.Add("维修");
            expData.Columns.Add("小型拆改移");
            expData.Columns.Add("高、中压泄露检测");
            expData.Columns.Add("险情处理");

            for (int i = 0; i < list.Count; i++)
            {
                DataRow dr_tmp = expData.NewRow();
                // 序号 is a 1-based running number that follows the order of list, so it reflects
                // the database's row order, not the region names.
                dr_tmp["序号"] = (i + 1).ToString();
                dr_tmp["网格"] = list[i].网格;
                // Each cell is "total/completed", total first; for example, 12 reported and 9
                // completed gives "12/9".
                dr_tmp["客户报修"] = list[i].客户报修总数 + "/" + list[i].客户报修完成数;
                dr_tmp["工程验收"] = list[i].工程验收总数 + "/" + list[i].工程验收完成数;
                dr_tmp["碰接置换"] = list[i].碰接置换总数 + "/" + list[i].碰接置换完成数;
                dr_tmp["第三方监护单"] = list[i].第三方监护单总数 + "/" + list[i].第三方监护单完成数;
                dr_tmp["隐患整改"] = list[i].隐患整改总数 + "/" + list[i].隐患整改完成数;
                dr_tmp["GIS数据维护"] = list[i].GIS数据维护总数 + "/" + list[i].GIS数据维护完成数;
                dr_tmp["维修"] = list[i].维修总数 + "/" + list[i].维修完成数;
                dr_tmp["小型拆改移"] = list[i].小型拆改移总数 + "/" + list[i].小型拆改移完成数;
                dr_tmp["高、中压泄露检测"] = list[i].高中压泄露检测总数 + "/" + list[i].高中压泄露检测完成数;
                dr_tmp["险情处理"] = list[i].险情处理总数 + "/" + list[i].险情处理完成数;
                expData.Rows.Add(dr_tmp);
            }
            // The DataTable and the title are passed on, and Export2Excel's return value and out
            // values become this method's own.
            return ExportOper.Export2Excel(expData, "非计划性工作统计报表", out statusCode, out errMsg);
        }
    }
}
