/*
 * Builds one filtered query over 检漏事件上报表, counts its matches, then fetches the rows, either one
 * page or all of them, and copies each listed column into a LeakAccountModel by reflection. A
 * filter is added only when its argument is not blank, and every value is bound as a parameter.
 * The sort column is taken from the caller only when it appears in Columns. statusCode is "0000"
 * on success and "1004" when the fetch fails, and the list is then empty.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using CityServer.Lawer;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// The leak ledger (检漏台账, GetLeakAccountInfo): the leak points reported through 检漏事件上报 (检漏事件上报表, whose
    /// 漏点编号 the flow hook numbers by day and whose 漏点地址, 反应区名, 上报时间, 上报人名称 and 处理部门 it sends to the hotline),
    /// their columns the members of LeakAccountModel; by the time of the report, the station that handles it, the reporter and
    /// a text in the point's number, address or area.
    /// </summary>
    public static class LeakAccountOper
    {
        /// <summary>
        /// Columns is used three ways: as the select list, as the set of allowed sort columns, and
        /// as the property names set on LeakAccountModel. Each entry must match a property exactly,
        /// because GetProperty otherwise returns null and copying the row throws.
        /// </summary>
        static readonly string[] Columns = { "漏点编号", "反应区名", "漏点地址", "管材", "管径", "埋深", "漏口位置", "腐蚀情况", "结垢情况", "漏点类型", "报漏日期",
            "是否已开挖", "修漏日期", "审核前面积", "审核后面积", "信息编号", "是否为小区", "估算漏量", "审核后漏量", "备注" };

        public static List<LeakAccountModel> GetLeakAccountInfo(int pageSize, int pageIndex, string station, string dateFrom, string dateTo, string searchInfo,
            string sortFields, string direction, string reportMan, out int totalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            List<LeakAccountModel> list = new List<LeakAccountModel>();
            List<SqlParameter> paras = new List<SqlParameter>();
            // Rows are dropped only when 是否删除 is 1. A null value counts as not deleted.
            string sql = "select ID, 上报时间, " + string.Join(", ", Columns) + " from 检漏事件上报表 where (是否删除 is null or 是否删除 <> 1)";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and 处理部门 = @station";
                paras.Add(new SqlParameter("@station", station));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql += " and 上报时间 >= @dateFrom";
                paras.Add(new SqlParameter("@dateFrom", dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(dateTo))
            {
                sql += " and 上报时间 <= @dateTo";
                paras.Add(new SqlParameter("@dateTo", dateTo));
            }
            if (!string.IsNullOrWhiteSpace(reportMan))
            {
                sql += " and 上报人名称 = @reportMan";
                paras.Add(new SqlParameter("@reportMan", reportMan));
            }
            if (!string.IsNullOrWhiteSpace(searchInfo))
            {
                sql += " and (漏点编号 like @info or 漏点地址 like @info or 反应区名 like @info)";
                // The term is trimmed and wrapped in %, so "A12" matches any number, address or
                // area that contains it. Any % or _ in the input also act as LIKE wildcards.
                paras.Add(new SqlParameter("@info", "%" + searchInfo.Trim() + "%"));
            }
            // The count runs on the filtered query before paging, so totalNum is the number of all
            // matches and not the size of the page. The errMsg it sets is replaced by the fetch's
            // errMsg.
            totalNum = DataBaseHelper.GetRecordCount(sql, paras.ToArray(), out errMsg);
            // Any sortFields value that is not in Columns falls back to 上报时间. This includes ID and
            // misspelled names.
            string order = !string.IsNullOrWhiteSpace(sortFields) && System.Array.IndexOf(Columns, sortFields.Trim()) >= 0 ? sortFields.Trim() : "上报时间";
            if (pageSize > 0 && pageIndex > 0)
            {
                // The bounds passed for pageSize 20 and pageIndex 3 are 41 and 61.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, order, pageSize * (pageIndex - 1) + 1, pageSize * pageIndex + 1, direction == "desc");
            }
            else
            {
                // With no valid page, every match is returned. Any direction other than "desc"
                // sorts ascending.
                sql += " order by " + order + (direction == "desc" ? " desc" : " asc");
            }
            // The parameters are cloned because a SqlParameter can belong to only one
            // SqlParameterCollection, and these were already given to the count.
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, paras.ConvertAll(p => ((System.ICloneable)p).Clone() as SqlParameter).ToArray(), out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                return list;
            }
            foreach (DataRow dr in dt.Rows)
            {
                LeakAccountModel item = new LeakAccountModel();
                foreach (string column in Columns)
                {
                    // Columns ending in 日期 are formatted through DBTool.ToDateString. ID and 上报时间
                    // are selected but not copied.
                    typeof(LeakAccountModel).GetProperty(column).SetValue(item, column.EndsWith("日期") ? DBTool.ToDateString(dr[column]) : DBTool.ToString(dr[column]), null);
                }
                list.Add(item);
            }
            return list;
        }
    }
}
