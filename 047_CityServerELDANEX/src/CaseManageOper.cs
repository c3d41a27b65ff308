/*
 * Reads event statistics and emergency-plan ledger data from SQL Server for case management. Most
 * methods follow one path. They split the comma-separated event names and look up each event's
 * main table in 工单事件配置表. They then join one select per table with union or union all, and count or
 * copy the rows into a Results<string>. A failed query stops the method with statusCode -0001 and
 * the error text. An event list that maps to no table returns the untouched, empty result. SqlText
 * escapes string values and SqlName brackets identifiers before they are spliced into SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityServer.ELDANEX.Model;
using CityServer.Lawer;
using CityWorkFlow.Module;
using TelnoDex;
using CityWorkFlow.Entity;
using CityServer.LogManager;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DBTool = CityServer.Lawer.DBTool;

namespace CityServer.ELDANEX
{
    /// <summary>
    /// The class holds no fields, so each call builds its own SQL and result object and calls do
    /// not depend on each other.
    /// </summary>
    public class CaseManageOper
    {
        #region 数据分析
        /// <summary>
        /// 依据事件类型判断上报人
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        /// <returns>上报人</returns>
        public Results<string> GetReporters(string eventTypes)
        {
            Results<string> results = new Results<string>();

            // Each comma-separated name becomes one quoted item, so "A,B" gives the filter in
            // ('A','B'). Parts are not trimmed, so "A, B" looks for " B".
            string[] eventTypeList = eventTypes.Split(',');
            string eventSql = "select 事件主表 from 工单事件配置表 where 事件名称 in ('" + string.Join("','", eventTypeList.Select(t => SqlText(t))) + "')";
            string errMsg;
            DataTable eventMainTableDt = DataBaseHelper.ExecuteDataTable(eventSql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            List<string> reporterSqlList = new List<string>();
            foreach (DataRow dr in eventMainTableDt.Rows)
            {
                // There is one select per configured main table. The table names come from the
                // configuration rows and are spliced in as they are.
                reporterSqlList.Add("select distinct 上报人名称 from " + DBTool.ToString(dr["事件主表"]));
            }
            // No configuration row means there is no table to read, so the empty result is
            // returned with its default status.
            if (reporterSqlList.Count <= 0)
            {
                return results;
            }
            // union, unlike union all, removes duplicates across tables, so a reporter found in
            // two event tables is listed once.
            DataTable reporterDt = DataBaseHelper.ExecuteDataTable(string.Join(" union ", reporterSqlList), out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            foreach (DataRow item in reporterDt.Rows)
            {
                results.getMe.Add(DBTool.ToString(item["上报人名称"]));
            }
            return results;
        }

        /// <summary>
        /// 依据如下条件,按月份统计2个年份的案件（月份数据从1月份开始,不足补0;若无数据则为0）：
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        public Results<string> GetContrastData(string eventTypes,string fisrtYear,string SecondYear)
        {
            Results<string> results = new Results<string>();

            string[] eventTypeList = eventTypes.Split(',');
            string eventSql = "select 事件主表 from 工单事件配置表 where 事件名称 in ('" + string.Join("','", eventTypeList.Select(t => SqlText(t))) + "')";
            string errMsg;
            DataTable eventMainTableDt = DataBaseHelper.ExecuteDataTable(eventSql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            List<string> tableSqlList = new List<string>();
            foreach (DataRow dr in eventMainTableDt.Rows)
            {
                // Year and month are computed in SQL so the monthly counts below can filter the
                // fetched rows in memory without parsing dates.
                tableSqlList.Add("select year(上报时间) as 年份,month(上报时间) as 月份,上报时间 from " + DBTool.ToString(dr["事件主表"]));
            }
            if (tableSqlList.Count <= 0)
            {
                return results;
            }
            //-2.获取所有符合条件的数据
            DataTable dataDt = DataBaseHelper.ExecuteDataTable("select t.* from (" + string.Join(" union all ", tableSqlList) + ") t where (t.上报时间 between '" + SqlText(fisrtYear) + "-01-01 00:00:00' and '" + SqlText(fisrtYear) + "-12-31 23:59:59' \r\n                                or t.上报时间 between '" + SqlText(SecondYear) + "-01-01 00:00:00' and '" + SqlText(SecondYear) + "-12-31 23:59:59')", out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            //-3.分年统计数据，赋值给返回值
            List<string> years = new List<string> {fisrtYear, SecondYear};
            // This produces exactly two strings, first year then second, each holding twelve
            // comma-joined monthly counts. For example, a year with five reports, all in March,
            // gives "0,0,5,0,0,0,0,0,0,0,0,0".
            for (int i = 0; i < 2; i++)
            {
                List<string> yearCountList = new List<string>();
                for (int j = 0; j < 12; j++)
                {
                    // DataTable.Select filters rows already in memory, so the 24 lookups make no
                    // further database calls.
                    DataRow[] dataRowArr = dataDt.Select(string.Format("年份='{0}' and 月份='{1}'", SqlText(years[i]), j + 1));
                    yearCountList.Add(DBTool.ToString(dataRowArr.Count()));
                }
                results.getMe.Add(string.Join(",", yearCountList));
            }
            return results;
        }

        /// <summary>
        /// 统计指定年份各事件类型占比
        /// </summary>
        /// <param name="eventTypes">事件类型</param>
        public Results<string> GetTypeRatio(string eventTypes,string year)
        {
            Results<string> results = new Results<string>();

            string[] eventTypeList = eventTypes.Split(',');
            string eventSql = "select 事件主表 from 工单事件配置表 where 事件名称 in ('" + string.Join("','", eventTypeList.Select(t => SqlText(t))) + "')";
            string errMsg;
            DataTable eventMainTableDt = DataBaseHelper.ExecuteDataTable(eventSql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            List<string> tableSqlList = new List<string>();
            foreach (DataRow dr in eventMainTableDt.Rows)
            {
                tableSqlList.Add("select 事件名称,上报时间 from " + DBTool.ToString(dr["事件主表"]));
            }
            if (tableSqlList.Count <= 0)
            {
                return results;
            }
            // Only rows reported within the requested calendar year are fetched, using the same
            // whole-year bounds as the contrast query.
            DataTable dataDt = DataBaseHelper.ExecuteDataTable("select t.* from (" + string.Join(" union all ", tableSqlList) + ") t where t.上报时间 between '" + SqlText(year) + "-01-01 00:00:00' and '" + SqlText(year) + "-12-31 23:59:59' ", out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            //-3.分类型统计数据，赋值给返回值
            JObject jo = new JObject();
            foreach (string eventType in eventTypeList)
            {
                DataRow[] subDt = dataDt.Select("事件名称='" + SqlText(eventType) + "'");
                jo[eventType] = subDt.Count();
            }
            results.getMe.Add(JsonConvert.SerializeObject(jo));

            return results;
        }

        /// <summary>
        /// 统计工单状态数量
        /// </summary>
        public Results<string> GetEventStateRatio(string eventTypes,string eventState,string dateFrom,string dateTo)
        {
            Results<string> results = new Results<string>();

            string[] eventTypeList = eventTypes.Split(',');
            string eventSql = "select 事件主表 from 工单事件配置表 where 事件名称 in ('" + string.Join("','", eventTypeList.Select(t => SqlText(t))) + "')";
            string errMsg;
            DataTable eventMainTableDt = DataBaseHelper.ExecuteDataTable(eventSql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            List<string> tableSqlList = new List<string>();
            foreach (DataRow dr in eventMainTableDt.Rows)
            {
                tableSqlList.Add("select 事件状态,上报时间 from " + DBTool.ToString(dr["事件主表"]));
            }
            if (tableSqlList.Count <= 0)
            {
                return results;
            }
            // dateFrom and dateTo are used as given, so the caller decides the exact bounds and
            // date format of the range.
            DataTable dataDt = DataBaseHelper.ExecuteDataTable("select t.* from (" + string.Join(" union all ", tableSqlList) + ") t where t.上报时间 between '" + SqlText(dateFrom) + "' and '" + SqlText(dateTo) + "' ", out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            //-3.分类型统计数据，赋值给返回值
            JObject jo = new JObject();
            // The keys come from eventState, not eventTypes. Each listed state counts the rows in
            // the date range, and a state absent from the data reports 0.
            foreach (string eventType in eventState.Split(','))
            {
                DataRow[] subDt = dataDt.Select("事件状态='" + SqlText(eventType) + "'");
                jo[eventType] = subDt.Count();
            }
            results.getMe.Add(JsonConvert.SerializeObject(jo));

            return results;
        }

        /// <summary>
        /// 获取配置表字段原语
        /// </summary>
        /// <param name="table">预案台账表</param>
        /// <param name="field">预案名称</param>
        public Results<string> GetTableFieldDataYuan(string table,string field)
        {
            Results<string> results = new Results<string>();
            // The table name is bracketed by SqlName and the plan name is escaped as text. The
            // soft-delete filters below are added only when the table has those columns.
            string sql = "select distinct [关联小组],[关联资源] from " + SqlName(table) + " where 1=1 and 预案名称 = '" + SqlText(field) + "' ";
            string physicalDel;
            // ExistColumn receives the raw table name, not the bracketed form used in the query.
            if (DataBaseHelper.ExistColumn(table, "是否删除", out physicalDel))
            {
                sql += " and (是否删除 is null or 是否删除 <> 1)";
            }
            //逻辑删除判断
            if (DataBaseHelper.ExistColumn(table, "isDel", out physicalDel))
            {
                sql += " and (isDel is null or isDel <> 1)";
            }
            string errMsg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!String.IsNullOrWhiteSpace(errMsg))
            {
                results.say.errMsg = errMsg;
                results.say.statusCode = "-0001";
                return results;
            }
            // Each distinct group/resource pair becomes one "group,resource" string. A group G1
            // with an empty resource still yields "G1," with the comma.
            foreach(DataRow dr in dt.Rows)
            {
                string strxz = DBTool.ToString(dr["关联小组"]);
                string strwz = DBTool.ToString(dr["关联资源"]);
                string strconbine = strxz + ',' + strwz;
                results.getMe.Add(strconbine);

            }
            return results;
        }

        /// <summary>
        /// 获取配置表字段原语新
        /// </summary>
        public List<YAData> GetTableDataYuan(string field, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<YAData> yAData1 = new List<YAData>();
            // The left joins keep every plan row even when no group or resource ledger row
            // matches. A plan whose joins match several ledger rows yields one YAData per joined
            // row.
            string sql = @"  select 预案名称, 关联小组,关联资源 ,文件名称,小组负责人 ,数量 ,存放地点 from [应急预案管理台账表] as a
                              left join [应急小组管理台账表] as b on a.关联小组 = b.小组名称
                              left join [应急资源管理台账表] as c on a.关联资源 = c.物资名称
                              where 预案名称 = '" + SqlText(field) + "'  and (a.是否删除 is null or a.是否删除 <> 1) ";
            string queryErr;
            DataTable tableDt = DataBaseHelper.ExecuteDataTable(sql, out queryErr);
            // On a query error the empty list comes back, so callers must test statusCode for
            // -0001 rather than the list's length.
            if (!String.IsNullOrWhiteSpace(queryErr))
            {
                errMsg = queryErr;
                statusCode = "-0001";
                return yAData1;
            }

            foreach (DataRow dr in tableDt.Rows)//小组负责人 关联小组 关联资源 数量 存放地点
            {
                YAData yAData2 = new YAData();
                yAData2.xzResponsible = DBTool.ToString(dr["小组负责人"]);
                yAData2.xzMember = DBTool.ToString(dr["关联小组"]);
                yAData2.wuziNum = DBTool.ToString(dr["数量"]);
                yAData2.wuziName = DBTool.ToString(dr["关联资源"]);
                yAData2.wuziAddress = DBTool.ToString(dr["存放地点"]);
                yAData2.yuanName = DBTool.ToString(dr["预案名称"]);
                yAData2.yuanFile = DBTool.ToString(dr["文件名称"]);
                yAData1.Add(yAData2);
            }
            return yAData1;
        }
        #endregion

        /// <summary> 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string text)
        {
            // Doubling single quotes keeps a value inside its SQL literal, for example O'Neil
            // becomes O''Neil. null stays null, which string concatenation then splices in as an
            // empty string.
            return text == null ? null : text.Replace("'", "''");
        }

        /// <summary> 以方括号引用SQL标识符（表名、字段名）
        /// </summary>
        private static string SqlName(string name)
        {
            // Closing brackets are doubled so the name stays one identifier, for example a]b
            // becomes [a]]b]. null gives [].
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }
    }
}
