/*
 * Builds SQL over event tables: paged event lists, per-month event counts, and the text of a
 * unioned overview query across every configured event table. The list and count methods share one
 * pattern. They apply the deletion filter, then date, LIKE, caller-condition (optionally
 * RSA-decrypted) and coordinate-box filters, then run the query on the "patrol" connection.
 * GetEventOverviewSqlMain first reads the configuration table to find event names and their main
 * tables, then returns SQL without running it. Names are bracketed by QuoteName and literal values
 * have quotes doubled by EscapeSql.
 */
using System;
using Robot;
using Newtonsoft.Json;
using System.Data;
using System.Collections.Generic;
using CityServer.Lawer;
using System.Linq;

namespace CityServer.BizDispatch
{
    public class EventOper
    {
        /// <summary>
        /// Returns null with status "Ex1001" when tableName or retrunFields is empty, and an empty
        /// list with status "1001" when the query fails. Otherwise it returns one string list per
        /// row in retrunFields order. sum counts all matches before paging.
        /// </summary>
        public List<List<string>> GetEventInfo(string dateFrom, string dateTo, string tableName, string retrunFields, string pageSize, string pageIndex, string area, string xyField, string fields, string fieldValue, string customSql, string hasInvalid, string encryption, string station, out string statusCode, out string errMsg, out int sum)
        {

            statusCode = "0000"; ;
            errMsg = "";
            sum = 0;
            string connString = ConnectionStringManager.GetConnString("patrol");
            List<List<string>> taskInfoList = new List<List<string>>();

            #region 数据查询

            //用于过滤已经被逻辑删除的工程
            if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(retrunFields))
            {
                statusCode = "Ex1001";
                errMsg = "表名和返回字段名不能为空";
                return null;
            }
            // QuoteName brackets each dotted part, so "dbo.Events" becomes [dbo].[Events].
            string selectSql = $@"select * from {QuoteName(tableName)} 
                                where (是否删除 = 0 or 是否删除 is null)";
            //是否获取无效的事件
            if ("1" != hasInvalid)
            {
                // Events whose status is 无效 are dropped unless hasInvalid is exactly "1".
                selectSql += " and 事件状态 <> '无效'";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Both bounds are needed for the filter to apply. They are compared as quoted
                // literals and both ends are inclusive.
                selectSql = selectSql + " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <='" + EscapeSql(dateTo) + "'";
            }
            if (!string.IsNullOrEmpty(fields) && !string.IsNullOrEmpty(fieldValue))
            {
                if (fields.Contains(','))
                {
                    selectSql = selectSql + "and ( ";
                    for (int i = 0; i < fields.Split(',').Length; i++)
                    {
                        // Each listed column is bracketed and OR-ed, so a row matches when any of
                        // them contains the value.
                        selectSql = selectSql + QuoteName(fields.Split(',')[i]) + " like '%" + EscapeSql(fieldValue) + "%' ";
                        if (i < (fields.Split(',').Length - 1))
                        {
                            selectSql = selectSql + " or ";
                        }
                    }
                    selectSql = selectSql + ")";
                }
                else
                {
                    selectSql = selectSql + " and " + QuoteName(fields) + " like '%" + EscapeSql(fieldValue) + "%'";
                }
            }
            if (!string.IsNullOrEmpty(customSql))
            {
                if (!string.IsNullOrWhiteSpace(encryption))
                {
                    if (encryption == "1")
                    {
                        customSql = RSADecrypt(customSql);
                    }
                }
                // A decrypted condition that comes out blank is skipped, so no empty "and ()" term
                // is added.
                if (!string.IsNullOrWhiteSpace(customSql))
                {
                    selectSql = selectSql + " and (" + customSql + ")";
                }
            }
            //判断是否进行区域过滤
            if (!string.IsNullOrEmpty(area))
            {
                // The default coordinate column is 坐标位置. The box check below reads the "x,y" text
                // the same way as in the case query, with non-numeric parts counted as 0.
                xyField = QuoteName(string.IsNullOrEmpty(xyField) ? "坐标位置" : xyField);
                selectSql = selectSql + " and " + xyField + " is not null and " + xyField + " <> ''";
                string[] areaArray = area.Split(',');
                double minLongitude = Convert.ToDouble(areaArray[0]);
                double minLatitude = Convert.ToDouble(areaArray[1]);
                double maxLongitude = Convert.ToDouble(areaArray[2]);
                double maxLatitude = Convert.ToDouble(areaArray[3]);
                selectSql = string.Format(@"select * from ({0})T Where 
                            case isnumeric(substring({1},0,charindex(',', {2}))) when 1 then cast( substring({3},0,charindex(',', {4})) as decimal(20,9)) else 0 end >= {5}
                            and case isnumeric(substring({6},0,charindex(',', {7}))) when 1 then cast( substring({8},0,charindex(',', {9})) as decimal(20,9)) else 0 end <= {10}
                            and case isnumeric(substring({11}, charindex(',',{12}) + 1 ,len({13}) - charindex(',', {14}))) when 1 then cast( substring({15}, charindex(',',{16}) + 1 ,len({17}) - charindex(',', {18})) as decimal(20,9)) else 0 end >= {19}
                            and case isnumeric(substring({20}, charindex(',',{21}) + 1 ,len({22}) - charindex(',', {23}))) when 1 then cast( substring({24}, charindex(',',{25}) + 1 ,len({26}) - charindex(',', {27})) as decimal(20,9)) else 0 end <= {28}", selectSql, xyField, xyField, xyField, xyField, minLongitude, xyField, xyField, xyField, xyField, maxLongitude, xyField, xyField, xyField, xyField, xyField, xyField, xyField, xyField, minLatitude, xyField, xyField, xyField, xyField, xyField, xyField, xyField, xyField, maxLatitude);

            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // This filter is added after any area wrapping. It then filters the outer "T"
                // query, which works because T keeps every column. "A,B" gives "(上报站点 like '%A%'
                // or 上报站点 like '%B%')".
                string stationSql = " and (";
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    stationSql += $"上报站点 like '%{EscapeSql(station.Split(',')[i])}%'";
                    if (i<station.Split(',').Length-1)
                    {
                        stationSql += " or ";
                    }
                }
                stationSql += ")";
                selectSql=selectSql+stationSql;
            }
            int pageSizeInt = DBTool.ToInt(pageSize);
            int pageIndexInt = DBTool.ToInt(pageIndex);
            if (!string.IsNullOrEmpty(connString))
            {
                // The count is taken on the fully filtered but unpaged query.
                sum = DataBaseHelper.GetRecordCount(selectSql, connString, out errMsg);
            }
            else
            {
                sum = DataBaseHelper.GetRecordCount(selectSql, out errMsg);
            }
            if (pageSizeInt > 0 && pageIndexInt > 0)
            {
                // pageSize 20 and pageIndex 3 give pageStart 41 and pageEnd 61. Paging only
                // applies when both values are above zero.
                int pageStart = pageSizeInt * (pageIndexInt - 1) + 1;
                int pageEnd = pageSizeInt * (pageIndexInt) + 1;
                // 上报时间 is passed to the paging helper where the case query passes "ID".
                selectSql = DataBaseHelper.GetPagedQuerySql2(selectSql, "上报时间", pageStart, pageEnd, true);
            }
            DataTable pipeDataTable = string.IsNullOrEmpty(connString) ? DataBaseHelper.ExecuteDataTable(selectSql, out errMsg) : DataBaseHelper.ExecuteDataTable(selectSql, connString, out errMsg);
            if (pipeDataTable == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return taskInfoList;
            }
            string[] returnArray = retrunFields.Split(',');
            foreach (DataRow drRow in pipeDataTable.Rows)
            {
                string singleData = "";
                List<string> singleDataList = new List<string>();
                //返回对应的字段
                for (int i = 0; i < returnArray.Length; i++)
                {
                    // The DataRow indexer throws when a requested field is not a result column.
                    singleData = DBTool.ToString(drRow[returnArray[i] ?? ""]);
                    singleDataList.Add(singleData);
                }
                taskInfoList.Add(singleDataList);
            }

            #endregion

            return taskInfoList;
        }
        /// <summary>
        /// 统计信访事件内容
        /// </summary>
        /// <param name="dateFrom">上报时间从</param>
        /// <param name="dateTo">上报时间到</param>
        /// <param name="area">区域范围</param>
        /// <param name="xyField">经纬度字段名</param>
        /// <param name="fields">查询字段名</param>
        /// <param name="fieldValue">查询字段值</param>
        /// <param name="customSql">自定义查询条件语句</param>
        /// <param name="errMsg">错误信息</param>
        /// <param name="statusCode">状态消息</param>
        /// <returns></returns>
        internal List<MonthData> GetEventInfoStatis(string dateFrom, string dateTo, string tableName, string area, string xyField, string fields, string fieldValue, string customSql, string encryption, out string errMsg, out string statusCode)
        {

            // Unlike GetEventInfo, invalid events are always excluded here and no paging is done.
            // All matching rows are loaded and counted by month in memory.
            statusCode = "0000"; ;
            errMsg = "";
            string connString = ConnectionStringManager.GetConnString("patrol");
            List<MonthData> taskInfoList = new List<MonthData>();

            #region 数据查询

            //用于过滤已经被逻辑删除的工程
            if (string.IsNullOrEmpty(tableName))
            {
                statusCode = "Ex1001";
                errMsg = "表名和返回字段名不能为空";
                return null;
            }
            string selectSql = $@"select * from {QuoteName(tableName)} where 1=1 and (是否删除 = 0 or 是否删除 is null) and 事件状态 <> '无效'";

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                selectSql = selectSql + " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <='" + EscapeSql(dateTo) + "'";
            }
            if (!string.IsNullOrEmpty(fields) && !string.IsNullOrEmpty(fieldValue))
            {
                if (fields.Contains(','))
                {
                    selectSql = selectSql + "and ( ";
                    for (int i = 0; i < fields.Split(',').Length; i++)
                    {
                        selectSql = selectSql + QuoteName(fields.Split(',')[i]) + " like '%" + EscapeSql(fieldValue) + "%' ";
                        if (i < (fields.Split(',').Length - 1))
                        {
                            selectSql = selectSql + " or ";
                        }
                    }
                    selectSql = selectSql + ")";
                }
                else
                {
                    selectSql = selectSql + " and " + QuoteName(fields) + " like '%" + EscapeSql(fieldValue) + "%'";
                }
            }
            if (!string.IsNullOrEmpty(customSql))
            {
                if (!string.IsNullOrWhiteSpace(encryption))
                {
                    if (encryption == "1")
                    {
                        customSql = RSADecrypt(customSql);
                    }
                }
                selectSql = selectSql + " and (" + customSql + ")";
            }
            //判断是否进行区域过滤
            if (!string.IsNullOrEmpty(area))
            {
                xyField = QuoteName(string.IsNullOrEmpty(xyField) ? "坐标位置" : xyField);
                selectSql = selectSql + " and " + xyField + " is not null and " + xyField + " <> ''";
                string[] areaArray = area.Split(',');
                double minLongitude = Convert.ToDouble(areaArray[0]);
                double minLatitude = Convert.ToDouble(areaArray[1]);
                double maxLongitude = Convert.ToDouble(areaArray[2]);
                double maxLatitude = Convert.ToDouble(areaArray[3]);
                selectSql = string.Format(@"select * from ({0})T Where 
                            case isnumeric(substring({1},0,charindex(',', {2}))) when 1 then cast( substring({3},0,charindex(',', {4})) as decimal(20,9)) else 0 end >= {5}
                            and case isnumeric(substring({6},0,charindex(',', {7}))) when 1 then cast( substring({8},0,charindex(',', {9})) as decimal(20,9)) else 0 end <= {10}
                            and case isnumeric(substring({11}, charindex(',',{12}) + 1 ,len({13}) - charindex(',', {14}))) when 1 then cast( substring({15}, charindex(',',{16}) + 1 ,len({17}) - charindex(',', {18})) as decimal(20,9)) else 0 end >= {19}
                            and case isnumeric(substring({20}, charindex(',',{21}) + 1 ,len({22}) - charindex(',', {23}))) when 1 then cast( substring({24}, charindex(',',{25}) + 1 ,len({26}) - charindex(',', {27})) as decimal(20,9)) else 0 end <= {28}", selectSql, xyField, xyField, xyField, xyField, minLongitude, xyField, xyField, xyField, xyField, maxLongitude, xyField, xyField, xyField, xyField, xyField, xyField, xyField, xyField, minLatitude, xyField, xyField, xyField, xyField, xyField, xyField, xyField, xyField, maxLatitude);

            }
            DataTable pipeDataTable = string.IsNullOrEmpty(connString) ? DataBaseHelper.ExecuteDataTable(selectSql, out errMsg) : DataBaseHelper.ExecuteDataTable(selectSql, connString, out errMsg);
            if (pipeDataTable == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = errMsg + errMsg;
                return taskInfoList;
            }
            // Without both dates there is no month range, so the list comes back empty even when
            // rows matched.
            if (string.IsNullOrEmpty(dateFrom) || string.IsNullOrEmpty(dateTo))
            {
                return taskInfoList;
            }
            DateTime date1 = DateTime.Parse(dateFrom);
            DateTime date2 = DateTime.Parse(dateTo);
            // The first bucket runs from dateFrom's exact time to the first of the next month, and
            // each later bucket is a whole month. Every month whose first day is on or before
            // dateTo gets a bucket, and a month with no rows gets a count of 0.
            while (date1 <= date2)
            {
                var date3 = date1;
                var date4 = date1.AddMonths(1);
                // Rebuilding the date from year and month sets it to midnight on the first, so
                // every bucket after the first starts on a month boundary.
                date4 = DateTime.Parse(date4.Year + "-" + date4.Month + "-1");
                // DataTable.Select filters the rows already loaded, so no further database query
                // runs per month.
                DataRow[] drRows = pipeDataTable.Select(string.Format("上报时间>='{0}' and 上报时间<'{1}'", date3, date4));
                MonthData monthData = new MonthData();
                monthData.count = drRows.Length;
                monthData.year = date1.Year;
                monthData.month = date1.Month;
                taskInfoList.Add(monthData);
                // Moving to the next month's first day means each row falls into exactly one
                // bucket.
                date1 = date4;
            }

            #endregion

            return taskInfoList;
        }

        /// <summary>
        /// The key is the SHA_EncryptHash of the client IP, or of "unknownip" when that is empty,
        /// so ciphertext only decrypts for a sender keyed to that same address.
        /// </summary>
        public string RSADecrypt(string text)
        {
            string sys = Utils.GetClientIP();
            if (string.IsNullOrEmpty(sys))
            {
                sys = "unknownip";
            }
            string sykey = EncryptHelper.SHA_EncryptHash(sys);
            return  EncryptHelper.RSADecrypt(text, sykey);
        }

        /// <summary>
        /// Returns "" when no configured events match. Otherwise it returns a query that unions
        /// every configured event's main table, joins the configuration columns, and filters by
        /// station, event name, date and deletion flag.
        /// </summary>
        public string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "",string dateTo = "", string sameStation = "")
        {
            string sql = "select t3.* from 工单事件配置表 t3 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // The configuration table is narrowed first, so the union only covers matching
                // business types and event names.
                sql += $" and 业务类型='{EscapeSql(businessType)}'";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += $" and 事件名称 in ({string.Join(",", eventName.Split(',').Select((a) => { return $"'{EscapeSql(a)}'"; }))}) ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both exclude events whose 事件权限 contains ",工程管理". Any other type
                // keeps only events whose 事件权限 contains "," followed by that type; "X" gives like
                // '%,X%'.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sql += $" and t3.事件权限 like '%,{EscapeSql(sysType)}%'";
                        break;
                }
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }
            // sql is reused here as the union text. {0} marks where each branch's optional columns
            // go.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var row = dt.Rows[i];
                string[] fieldArr = row["摘要字段"].ToString().Split(',');
                string sqlField = $@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{row["事件主表"].ToString()}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (fieldArr.Length != 0)
                {
                    sqlField += $" and 字段名 in ({string.Join(",", fieldArr.Select((a) => { return $"'{a}'"; }))})";
                }
                Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlField);
                string otherFiledSql = "";
                // Each optional column is selected if the event's main table has it, or else
                // replaced by an empty-string alias. Every union branch then has the same column
                // list.
                string[] checkFields = new string[] { "路径位置", "区域位置", "工单号" };
                string errMsg = "";
                foreach (string field in checkFields)
                {
                    if (Robot.DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), field, ref errMsg))
                    {
                        otherFiledSql = $"{otherFiledSql},{field}";
                    }
                    else
                    {
                        otherFiledSql = $"{otherFiledSql},'' as {field}";
                    }
                }
                // The placeholder expands to ",路径位置,'' as 区域位置,工单号" when only 区域位置 is missing.
                // Earlier branches were formatted in previous passes.
                sql = string.Format(sql, otherFiledSql) + $" from {row["事件主表"].ToString()} where 事件名称 = '{row["事件名称"].ToString()}'";
                // The loop ends at the last row, so no trailing "union all" is left.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // Empty aliases stand in for the relation columns when the configuration table lacks
            // them, so the result shape stays the same either way.
            string eventColumn = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                eventColumn = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The join adds business and summary settings to each event row. The T.事件状态2 alias
            // becomes 事件状态 again.
            sql = $@"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{eventColumn}
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from({sql}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // sameStation "1" filters on the reporting station 上报站点. Any other value filters
                // on the handling station 处理站点. "A,B" yields "( 上报站点 like '%A%' or 上报站点 like
                // '%B%')".
                if (!string.IsNullOrEmpty(sameStation)&&sameStation=="1")
                {
                    sql += " and (";
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sql = $"{sql} 上报站点 like '%{EscapeSql(station.Split(',')[i])}%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        sql += " or";
                    }
                    sql += ")";
                }
                else
                {
                    sql += " and (";
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sql = $"{sql} 处理站点 like '%{EscapeSql(station.Split(',')[i])}%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        sql += " or";
                    }
                    sql += ")";
                }
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                // The same event-name list is applied again to the outer query.
                sql += $" and 事件名称 in ({string.Join(",", eventName.Split(',').Select((a) => { return $"'{EscapeSql(a)}'"; }))}) ";
            }
            if (!string.IsNullOrEmpty(dateFrom)&&!string.IsNullOrEmpty(dateTo))
            {
                sql = $"{sql} and 上报时间 >= '{EscapeSql(dateFrom)}' and 上报时间 <= '{EscapeSql(dateTo)}'";
            }
            // Rows are kept when 是否删除 is null or anything other than 1.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        private static string QuoteName(string name)
        {
            // Each dotted part is trimmed and wrapped in brackets, with "]" doubled; "a]b" becomes
            // [a]]b].
            return string.Join(".", name.Split('.').Select(p => "[" + p.Trim().Replace("]", "]]") + "]"));
        }

        private static string EscapeSql(string value)
        {
            // null passes through unchanged, and other values have each single quote doubled for
            // use inside a SQL literal.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
