/*
 * Builds SQL text over two event and work-order table pairs, each joined through 工单流程状态表, runs it
 * through DatabaseHelper and copies the rows into DarkLeakAndGateDetailInfo or
 * DarkLeakAndGateMaintanceInfo lists. There are two families of builders: one keeps flow rows with
 * 是否结束=1, the other rows with 是否结束=0 and a null 完成时间. In each family a detail builder appends
 * optional filters, and a count builder wraps that detail query and groups it by GIS编号 and GIS图层.
 * The public list methods call a builder, count the unpaged text, optionally wrap it for one page,
 * execute it and map columns by name. No state is kept between calls, and every method reports
 * through statusCode ("0000" or "1004") and errMsg.
 */
using CitySupport;
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;
using System.ServiceModel.Web;
using CityServer.Lawer;
namespace TordaNia
{
    public class DarkLeakAndGateStaticManageOper
    {
        /// <summary>
        /// Returns one page of rows from GetDarkLeakAndGateDetailSql, with totalNum holding the row
        /// count of the whole unpaged query so a caller can work out the number of pages.
        /// </summary>
        public List<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetailWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo,string leakageReason,string eventInfo,string GISNo,string GISLayer, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<DarkLeakAndGateDetailInfo> list = new List<DarkLeakAndGateDetailInfo>();
            string sql = GetDarkLeakAndGateDetailSql(fillDateFrom,fillDateTo,finishDateFrom,finishDateTo,leakageReason,eventInfo,GISNo, GISLayer);
            // The count runs on the filtered SQL before any paging wrapper is added, so totalNum
            // covers every matching row and not just the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Paging applies only when pageSize and pageIndex are both positive and some sort
            // field was passed; otherwise every matching row is fetched.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // 设置排序字段和顺序
                sortFields = "完成时间";

                // Row numbers start at 1: with pageSize 20 and pageIndex 3, startRow is 20*2+1 =
                // 41 and endRow is 20*3+1 = 61.
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * (pageIndex) + 1;
                // The last argument is true only for the exact lowercase string "desc", so "DESC"
                // or any other value is passed as false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startRow, endRow, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or a non-empty errMsg from this query sets status 1004 and returns null
            // rather than an empty list, so callers must check for null.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DarkLeakAndGateDetailInfo report = new DarkLeakAndGateDetailInfo();
                report.维修流程 = DBTool.ToString(row["维修流程"]);
                report.热线工单号 = DBTool.ToString(row["热线工单号"]);
                report.工单编号 = DBTool.ToString(row["工单编号"]);
                report.定点编号 = DBTool.ToString(row["定点编号"]);
                report.GIS坐标 = DBTool.ToString(row["GIS坐标"]);
                // A row with a blank coordinate keeps only its first five fields and is never
                // added to the list.
                if (!string.IsNullOrWhiteSpace(report.GIS坐标))
                {
                    report.GIS编号 = DBTool.ToString(row["GIS编号"]);
                    report.GIS图层 = DBTool.ToString(row["GIS图层"]);
                    report.漏水原因 = DBTool.ToString(row["漏水原因"]);
                    report.漏水地址 = DBTool.ToString(row["漏水地址"]);
                    report.材料安装明细 = DBTool.ToString(row["材料安装明细"]);
                    report.填单时间 = DBTool.ToDateString(row["填单时间"]);
                    report.完成时间 = DBTool.ToDateString(row["完成时间"]);
                    list.Add(report);
                }
            }
            return list;
        }
        /// <summary>
        /// Same filters as the paged variant but with no count and no paging, so every matching row
        /// is loaded at once.
        /// </summary>
        public List<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetail(string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason, string eventInfo,string GISNo,string GISLayer, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<DarkLeakAndGateDetailInfo> list = new List<DarkLeakAndGateDetailInfo>();
            string sql = GetDarkLeakAndGateDetailSql(fillDateFrom, fillDateTo, finishDateFrom, finishDateTo, leakageReason, eventInfo,GISNo, GISLayer);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // Unlike the paged variant, every row is added with no coordinate check, and GIS编号 and
            // GIS图层 are never set on the report.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DarkLeakAndGateDetailInfo report = new DarkLeakAndGateDetailInfo();
                report.维修流程 = DBTool.ToString(row["维修流程"]);
                report.热线工单号 = DBTool.ToString(row["热线工单号"]);
                report.工单编号 = DBTool.ToString(row["工单编号"]);
                report.定点编号 = DBTool.ToString(row["定点编号"]);
                report.GIS坐标 = DBTool.ToString(row["GIS坐标"]);
                report.漏水原因 = DBTool.ToString(row["漏水原因"]);
                report.漏水地址 = DBTool.ToString(row["漏水地址"]);
                report.材料安装明细 = DBTool.ToString(row["材料安装明细"]);
                report.填单时间 = DBTool.ToDateString(row["填单时间"]);
                report.完成时间 = DBTool.ToDateString(row["完成时间"]);
                list.Add(report);
            }
            return list;
        }
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside the quoted SQL literal it is
            // placed in; for example O'Neil becomes O''Neil. Null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }
        /// <summary>
        /// 维修次数条件只允许比较运算符和数字
        /// </summary>
        /// <param name="maintanceTimes"></param>
        /// <returns></returns>
        private static bool IsValidMaintanceTimes(string maintanceTimes)
        {
            // The whole string may contain only whitespace, digits and the characters < > = !, so
            // a value such as ">= 3" passes and anything with letters or quotes fails.
            return Regex.IsMatch(maintanceTimes, @"^[\s\d<>=!]+$");
        }
        /// <summary>
        /// 获取已完成查询SQL
        /// </summary>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="GISNo"></param>
        /// <param name="GISLayer"></param>
        /// <returns></returns>
        public string GetDarkLeakAndGateDetailSql(string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo,
            string leakageReason, string eventInfo,string GISNo = "", string GISLayer = "")
        {
            // Both branches of the union give the same twelve columns in the same order. The
            // result takes its column names from the first branch, so the second branch's o.填单时间
            // lines up with 填表日期 by position. The first branch has no hotline number and returns
            // '' in that column. UNION, not UNION ALL, drops rows that are identical across both
            // branches.
            string sql = @"select j.流程名称 as 维修流程, '' as 热线工单号,o.工单编号,e.定点编号,o.坐标位置 as GIS坐标,o.漏水原因,e.漏水地址,
                                o.材料安装明细,o.填表日期 as 填单时间,j.结束时间 as 完成时间,o.GIS编号,o.GIS图层 from 暗漏维修事件表 e join 工单流程状态表 j on e.事件编号=j.事件编号
                                join 暗漏维修工单表 o on j.工单编号 = o.工单编号
                                where j.是否结束=1
                                union
                                select j.流程名称 as 维修流程, e.热线工单号,o.工单编号,o.定点编号,o.坐标位置 as GIS坐标,o.漏水原因,e.漏水地址,
                                o.材料安装明细,o.填单时间,j.结束时间 as 完成时间,o.GIS编号,o.GIS图层 from 管道维修事件表 e join 工单流程状态表 j on e.事件编号=j.事件编号
                                join 管道维修工单表 o on j.工单编号 = o.工单编号
                                where j.是否结束=1";
            // Wrapping the union as T lets every later filter use the output aliases, such as
            // GIS坐标 and 填单时间, instead of the table columns. The fixed "where 1=1" means each
            // optional filter can start with " and".
            string sql_total = $"select * from ({sql}) T where 1=1 and GIS坐标 <> '' ";
            if (!string.IsNullOrWhiteSpace(fillDateFrom) && !string.IsNullOrWhiteSpace(fillDateTo))
            {
                // A bound is applied only when both ends are given. Appending 23:59:59 to the
                // upper end makes a date-only value include the whole of that day.
                fillDateTo += " 23:59:59";
                sql_total += $" and 填单时间 >= '{EscapeSql(fillDateFrom)}' and 填单时间 <= '{EscapeSql(fillDateTo)}'";
            }
            if (!string.IsNullOrWhiteSpace(finishDateFrom) && !string.IsNullOrWhiteSpace(finishDateTo))
            {
                finishDateTo += " 23:59:59";
                sql_total += $" and 完成时间 >= '{EscapeSql(finishDateFrom)}' and 完成时间 <= '{EscapeSql(finishDateTo)}'";
            }
            if (!string.IsNullOrWhiteSpace(leakageReason))
            {
                sql_total += $" and 漏水原因 = '{EscapeSql(leakageReason)}'";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                string info = EscapeSql(eventInfo);
                // The escaped text is matched as a substring against five columns, and a row
                // passes if any one of them contains it.
                sql_total += $" and (热线工单号 like '%{info}%' or 工单编号 like '%{info}%' or 定点编号 like '%{info}%' or 漏水地址 like '%{info}%' or 材料安装明细 like '%{info}%')";
            }
            if (!string.IsNullOrWhiteSpace(GISNo))
            {
                // A comma-separated list becomes an IN list of quoted values, so "A,B" yields in
                // ('A','B'). The parts are not trimmed, so "A, B" gives ' B' with its leading
                // space.
                sql_total += $" and GIS编号 in ({string.Join(",", GISNo.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))))}) ";
            }
            if (!string.IsNullOrWhiteSpace(GISLayer))
            {
                sql_total += $" and GIS图层 in ({string.Join(",", GISLayer.Split(',').Select(a=>string.Format("'{0}'", EscapeSql(a))))}) ";
            }
            return sql_total;
        }
        /// <summary>
        /// 根据事件来，根据GIS编号、图层分组取统计信息
        /// </summary>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="finishDateFrom"></param>
        /// <param name="finishDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="maintanceTimes"></param>
        /// <returns></returns>
        public string GetDarkLeakAndGateMaintanceNumSql(string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo,
            string leakageReason, string eventInfo, string maintanceTimes)
        {
            // The GIS arguments take their empty defaults here, so the counts are never narrowed
            // by GIS编号 or GIS图层.
            string sql = GetDarkLeakAndGateDetailSql(fillDateFrom,fillDateTo,finishDateFrom,finishDateTo,leakageReason,eventInfo);
            // Counts matching rows per GIS编号 and GIS图层 pair, but only for the layer 管段 or a null
            // or empty layer. The grouped result is wrapped again as B so that 维修次数 can be
            // filtered like an ordinary column.
            string sql_total = $"select * from (select GIS编号,GIS图层,count(*) as 维修次数 from ({sql}) A where (GIS图层 = '管段' or GIS图层 is null or GIS图层='') group by GIS编号,GIS图层) B where 1=1 ";
            // The whitespace check runs first, so the regex never sees null. An accepted value is
            // appended as raw SQL after the column name: ">= 3" gives "and 维修次数 >= 3". A value
            // that fails the pattern is dropped with no error.
            if (!string.IsNullOrWhiteSpace(maintanceTimes) && IsValidMaintanceTimes(maintanceTimes))
            {
                sql_total += " and 维修次数 " + maintanceTimes;
            }
            return sql_total;
        }
        public List<DarkLeakAndGateMaintanceInfo> GetDarkLeakAndGateMaintanceWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string fillDateFrom, string fillDateTo, string finishDateFrom, string finishDateTo, string leakageReason, string maintanceTimes, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // The direction from the caller is overwritten, so the page order is always
            // descending.
            direction = "desc";
            List<DarkLeakAndGateMaintanceInfo> list = new List<DarkLeakAndGateMaintanceInfo>();
            string sql = this.GetDarkLeakAndGateMaintanceNumSql(fillDateFrom, fillDateTo, finishDateFrom, finishDateTo, leakageReason, eventInfo, maintanceTimes);
            // The total is the number of grouped rows after the 维修次数 condition, not the number of
            // repair records.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // 设置排序字段和顺序
                sortFields = "GIS编号";
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startRow, endRow, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // This repeats the layer restriction that the SQL already applies, as a check on
                // the client side.
                if (string.IsNullOrWhiteSpace(DBTool.ToString(row["GIS图层"])) || DBTool.ToString(row["GIS图层"]) == "管段")
                {
                    DarkLeakAndGateMaintanceInfo report = new DarkLeakAndGateMaintanceInfo();
                    // A blank GIS编号 or GIS图层 is shown as "其他", so rows that had no number in the
                    // database come out under that label.
                    report.GIS编号 = string.IsNullOrWhiteSpace(DBTool.ToString(row["GIS编号"])) ? "其他" : DBTool.ToString(row["GIS编号"]);
                    report.GIS图层 = string.IsNullOrWhiteSpace(DBTool.ToString(row["GIS图层"])) ? "其他" : DBTool.ToString(row["GIS图层"]);
                    report.维修次数 = DBTool.ToInt(row["维修次数"]);
                    list.Add(report);
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the distinct non-empty 漏水原因 values from rows with 是否结束=1 in both table pairs,
        /// with no date or text filters.
        /// </summary>
        public List<string> GetleakageReasonList(out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            // Unlike the detail builder, the first branch here also requires a non-empty GIS编号 and
            // GIS图层, while the second branch has no such condition.
            string sql = @"  select j.流程名称 as 维修流程, '' as 热线工单号,o.工单编号,e.定点编号,o.坐标位置 as GIS坐标,o.漏水原因,e.漏水地址,
                                o.材料安装明细,o.填表日期 as 填单时间,j.结束时间 as 完成时间,o.GIS编号,o.GIS图层 from 暗漏维修事件表 e join 工单流程状态表 j on e.事件编号=j.事件编号
                                join 暗漏维修工单表 o on j.工单编号 = o.工单编号
                                where j.是否结束=1 and o.GIS编号 is not null and o.GIS编号 != '' and o.GIS图层 is not null and o.GIS图层 != ''
                                union
                                select j.流程名称 as 维修流程, e.热线工单号,o.工单编号,o.定点编号,o.坐标位置 as GIS坐标,o.漏水原因,e.漏水地址,
                                o.材料安装明细,o.填单时间,j.结束时间 as 完成时间,o.GIS编号,o.GIS图层 from 管道维修事件表 e join 工单流程状态表 j on e.事件编号=j.事件编号
                                join 管道维修工单表 o on j.工单编号 = o.工单编号
                                where j.是否结束=1";
            // DISTINCT together with the null and empty checks means each reason appears once and
            // blank reasons are left out. The order of the values is whatever the database
            // returns.
            string sql_total = $"select distinct 漏水原因 from ({sql}) T where 1=1 and 漏水原因 is not null and 漏水原因 != ''" ;
            List<string> list = new List<string>();
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql_total, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                string title = DBTool.ToString(row["漏水原因"]);
                list.Add(title);
            }
            return list;
        }

        /// <summary>
        /// 获取未完成查询sql
        /// </summary>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="GISNo"></param>
        /// <param name="GISLayer"></param>
        /// <returns></returns>
        public string GetDarkLeakAndGateDetailSqlOfUnfinish(string fillDateFrom, string fillDateTo,
            string leakageReason, string eventInfo, string GISNo = "", string GISLayer = "")
        {
            // Same union as the finished-row builder except both branches keep only 是否结束=0.
            string sql = @"select j.流程名称 as 维修流程, '' as 热线工单号,o.工单编号,e.定点编号,o.坐标位置 as GIS坐标,o.漏水原因,e.漏水地址,
                                o.材料安装明细,o.填表日期 as 填单时间,j.结束时间 as 完成时间,o.GIS编号,o.GIS图层 from 暗漏维修事件表 e join 工单流程状态表 j on e.事件编号=j.事件编号
                                join 暗漏维修工单表 o on j.工单编号 = o.工单编号
                                where j.是否结束=0
                                union
                                select j.流程名称 as 维修流程, e.热线工单号,o.工单编号,o.定点编号,o.坐标位置 as GIS坐标,o.漏水原因,e.漏水地址,
                                o.材料安装明细,o.填单时间,j.结束时间 as 完成时间,o.GIS编号,o.GIS图层 from 管道维修事件表 e join 工单流程状态表 j on e.事件编号=j.事件编号
                                join 管道维修工单表 o on j.工单编号 = o.工单编号
                                where j.是否结束=0";
            string sql_total = $"select * from ({sql}) T where 1=1 and GIS坐标 <> '' ";
            // On top of 是否结束=0, a row must also have no end time. There is no 完成时间 range here
            // because the builder takes no finish-date arguments.
            sql_total += $" and 完成时间 is NULL";
            if (!string.IsNullOrWhiteSpace(fillDateFrom) && !string.IsNullOrWhiteSpace(fillDateTo))
            {
                fillDateTo += " 23:59:59";
                // Uses the same rule as the finished builder: the filter applies only when both
                // ends are given, and the upper end is widened to 23:59:59.
                sql_total += $" and 填单时间 >= '{EscapeSql(fillDateFrom)}' and 填单时间 <= '{EscapeSql(fillDateTo)}'";
            }
            if (!string.IsNullOrWhiteSpace(leakageReason))
            {
                sql_total += $" and 漏水原因 = '{EscapeSql(leakageReason)}'";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                string info = EscapeSql(eventInfo);
                sql_total += $" and (热线工单号 like '%{info}%' or 工单编号 like '%{info}%' or 定点编号 like '%{info}%' or 漏水地址 like '%{info}%' or 材料安装明细 like '%{info}%')";
            }
            if (!string.IsNullOrWhiteSpace(GISNo))
            {
                sql_total += $" and GIS编号 in ({string.Join(",", GISNo.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))))}) ";
            }
            if (!string.IsNullOrWhiteSpace(GISLayer))
            {
                sql_total += $" and GIS图层 in ({string.Join(",", GISLayer.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))))}) ";
            }
            return sql_total;
        }
        /// <summary>
        /// 获取未完成处理事件统计SQL
        /// </summary>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="maintanceTimes"></param>
        /// <returns></returns>
        public string GetDarkLeakAndGateMaintanceNumSqlOfUnfinish(string fillDateFrom, string fillDateTo,
            string leakageReason, string eventInfo, string maintanceTimes)
        {
            // As in the finished count builder, no GIS filters are passed, so they take their
            // empty defaults.
            string sql = GetDarkLeakAndGateDetailSqlOfUnfinish(fillDateFrom, fillDateTo, leakageReason, eventInfo);
            // Grouping, the layer restriction and the B wrapper are the same as in
            // GetDarkLeakAndGateMaintanceNumSql, only over the rows of the unfinished builder.
            string sql_total = $"select * from (select GIS编号,GIS图层,count(*) as 维修次数 from ({sql}) A where (GIS图层 = '管段' or GIS图层 is null or GIS图层='') group by GIS编号,GIS图层) B where 1=1 ";
            if (!string.IsNullOrWhiteSpace(maintanceTimes) && IsValidMaintanceTimes(maintanceTimes))
            {
                sql_total += " and 维修次数 " + maintanceTimes;
            }
            return sql_total;
        }
        public List<DarkLeakAndGateMaintanceInfo> GetDarkLeakAndGateMaintanceWithPagingOfUnfinish(int pageSize, int pageIndex, string sortFields, string direction, string fillDateFrom, string fillDateTo, string leakageReason, string maintanceTimes, string eventInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            // Here too direction is forced to "desc" before it reaches the paging call.
            direction = "desc";
            List<DarkLeakAndGateMaintanceInfo> list = new List<DarkLeakAndGateMaintanceInfo>();
            string sql = this.GetDarkLeakAndGateMaintanceNumSqlOfUnfinish(fillDateFrom, fillDateTo, leakageReason, eventInfo, maintanceTimes);
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // 设置排序字段和顺序
                sortFields = "GIS编号";
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startRow, endRow, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                // Same layer check and "其他" substitution as the finished count list.
                if (string.IsNullOrWhiteSpace(DBTool.ToString(row["GIS图层"])) || DBTool.ToString(row["GIS图层"]) == "管段")
                {
                    DarkLeakAndGateMaintanceInfo report = new DarkLeakAndGateMaintanceInfo();
                    report.GIS编号 = string.IsNullOrWhiteSpace(DBTool.ToString(row["GIS编号"])) ? "其他" : DBTool.ToString(row["GIS编号"]);
                    report.GIS图层 = string.IsNullOrWhiteSpace(DBTool.ToString(row["GIS图层"])) ? "其他" : DBTool.ToString(row["GIS图层"]);
                    report.维修次数 = DBTool.ToInt(row["维修次数"]);
                    list.Add(report);
                }
            }
            return list;
        }
        /// <summary>
        /// 获取未完成列表
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="fillDateFrom"></param>
        /// <param name="fillDateTo"></param>
        /// <param name="leakageReason"></param>
        /// <param name="eventInfo"></param>
        /// <param name="GISNo"></param>
        /// <param name="GISLayer"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DarkLeakAndGateDetailInfo> GetDarkLeakAndGateDetailWithPagingOfUnfinish(int pageSize, int pageIndex, string sortFields, string direction, string fillDateFrom, string fillDateTo,string leakageReason,string eventInfo,string GISNo,string GISLayer, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<DarkLeakAndGateDetailInfo> list = new List<DarkLeakAndGateDetailInfo>();
            // Passes GISNo and GISLayer through, so the comma-separated IN filters apply to this
            // list but not to the counts.
            string sql = GetDarkLeakAndGateDetailSqlOfUnfinish(fillDateFrom, fillDateTo, leakageReason, eventInfo, GISNo, GISLayer);
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // 设置排序字段和顺序
                sortFields = "填单时间";

                // For example, pageSize 15 and pageIndex 2 give startRow 16 and endRow 31.
                int startRow = pageSize * (pageIndex - 1) + 1;
                int endRow = pageSize * (pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startRow, endRow, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                DarkLeakAndGateDetailInfo report = new DarkLeakAndGateDetailInfo();
                report.维修流程 = DBTool.ToString(row["维修流程"]);
                report.热线工单号 = DBTool.ToString(row["热线工单号"]);
                report.工单编号 = DBTool.ToString(row["工单编号"]);
                report.定点编号 = DBTool.ToString(row["定点编号"]);
                report.GIS坐标 = DBTool.ToString(row["GIS坐标"]);
                // As in the finished list, a row is added only if its coordinate is not blank;
                // 完成时间 should be empty for these rows since the SQL requires it to be null.
                if (!string.IsNullOrWhiteSpace(report.GIS坐标))
                {
                    report.GIS编号 = DBTool.ToString(row["GIS编号"]);
                    report.GIS图层 = DBTool.ToString(row["GIS图层"]);
                    report.漏水原因 = DBTool.ToString(row["漏水原因"]);
                    report.漏水地址 = DBTool.ToString(row["漏水地址"]);
                    report.材料安装明细 = DBTool.ToString(row["材料安装明细"]);
                    report.填单时间 = DBTool.ToDateString(row["填单时间"]);
                    report.完成时间 = DBTool.ToDateString(row["完成时间"]);
                    list.Add(report);
                }
            }
            return list;
        }
    }
}
