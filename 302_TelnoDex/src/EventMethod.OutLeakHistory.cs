/*
 * Builds SQL query text for listing events and counts in-progress work items. Each builder first
 * reads rows from 工单事件配置表; each row names an event main table in 事件主表 and a comma-separated list
 * of SQL expressions in 摘要字段. From those rows it assembles one UNION ALL branch per table with an
 * identical column list, padding the summary expressions to a common width as 摘要0…摘要N-1. The union
 * is wrapped in an outer query joined back to the config table, and optional filters are appended
 * to a trailing "where 1=1". As a side effect, main tables lacking a 是否删除 column get one added as
 * int. GetDoingRecord runs both a work-order query and the union from GetEvetSql, then counts
 * matches in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace TelnoDex
{
    /// <summary>
    /// 对事件配置表的常用操作
    /// </summary>
    public partial class EventMethod
    {

        /// <summary>
        /// 获取事件清单Sql
        /// </summary>
        /// <returns></returns>
        public static string GetEventOutLeakSql(string userID = "", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",string finishDateFrom = "",string finishDateTo = "", string auditingDateFrom = "", string auditingDateTo = "", string sameStation ="")
        {
            //事件配置表（委托单配置表）
            string 事件统计SQl = "select t3.* \r\n                               from 工单事件配置表 t3\r\n                               where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 and t3.事件名称 = '检漏维修'";
            // Only config rows for the event name '检漏维修' that are reported (是否上报 = 1) and whose
            // 是否发起 is 0 or 2 take part; each row produces one UNION ALL branch below.
            DataTable 事件配置表 = Robot.DatabaseHelper.Instance.ExecuteDataTable(事件统计SQl);
            // With no config rows there is nothing to union, so the caller gets an empty string
            // instead of SQL and must check for it before executing.
            if (null == 事件配置表 || 事件配置表.Rows.Count == 0)
            {
                return "";
            }

            // The widest 摘要字段 list across all rows sets how many 摘要 columns every branch must
            // emit. For example, rows holding "a,b" and "c,d,e" give 3. An empty 摘要字段 still counts
            // as 1, because splitting "" yields one empty element.
            int 摘要字段标度 = 0;
            foreach (DataRow item in 事件配置表.Rows)
            {
                int 此表摘要字段个数 = item["摘要字段"].ToString().Split(',').Length;
                摘要字段标度 = Math.Max(此表摘要字段个数, 摘要字段标度);
            }
            // UNION ALL pairs columns by position, so this fixed list must stay identical, in
            // count and order, to the one appended for every later branch.
            事件统计SQl 
                = "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,完工时间,审核时间,是否删除";
            List<string> 要更新字段的临时表 = new List<string>();
            List<string> 要更新摘要字段的临时表 = new List<string>();
            for (int i = 0; i < 事件配置表.Rows.Count; i++)
            {
                DataRow item = 事件配置表.Rows[i];
                string[] 摘要字段 = item["摘要字段"].ToString().Split(',');
                // Each branch pads to the common width. With width 3 and a row holding "a,b", the
                // branch emits cast(a as varchar(500)) as 摘要0, cast(b as varchar(500)) as 摘要1 and
                // '' as 摘要2. Casting every expression to varchar(500) gives each 摘要 column one
                // type across branches. An empty entry such as the middle one in "a,,b" also
                // becomes ''.
                for (int j = 0; j < 摘要字段标度; j++)
                {
                    if (摘要字段.Length <= j || 摘要字段[j] == "")
                    {
                        事件统计SQl +=","+ "'' as 摘要" + j;
                    }
                    else
                    {
                        事件统计SQl += ", cast(" + 摘要字段[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                //为各事件主表添加【是否删除】字段
                string errMsg = "";
                // Every branch selects 是否删除, so a table without that column is collected here. It
                // gets the column through InsertColumn before this method returns, and therefore
                // before the caller can run the SQL.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    要更新摘要字段的临时表.Add(item["事件主表"].ToString());
                }

                // When IsMultEventCommonTable() is true, the branch is limited to its own row's
                // 事件名称. This keeps one table shared by several config rows from returning the same
                // events once per row.
                事件统计SQl += " from " + item["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    事件统计SQl += " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                }
                // On the last row the loop stops before appending another branch header, so the
                // union never ends in a dangling "union all select".
                if (i + 1 >= 事件配置表.Rows.Count)
                {
                    break;
                }
                事件统计SQl +=
                    " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,完工时间,审核时间,是否删除";
            }

            // The column is added after the whole union text is built. The SQL already refers to
            // 是否删除 for these tables, so this call has to run before anything executes that text.
            if (要更新摘要字段的临时表.Count > 0)
            {
                string errMsg = "";
                bool flag = Robot.DatabaseHelper.Instance.InsertColumn(要更新摘要字段的临时表.ToArray(),
                    new string[] { "是否删除" }, new string[] { "int" }, out errMsg);
            }            

            // If the config table has a 关联事件 column, the outer query reads 关联事件 and 关联字段集 from it.
            // Otherwise empty-string placeholders keep the result shape the same for callers.
            string 关联事件关联字段集 = "'' as 关联事件,'' as 关联字段集";
            if (事件配置表.Columns.Contains("关联事件"))
            {
                关联事件关联字段集 = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // The outer query inner-joins the union to the config table on 事件名称, so events without
            // a matching config row drop out. dealInfo works per 事件编号 over open work orders (是否结束
            // = 0): each 流程名称 gets its 承办人 values joined with spaces through FOR XML PATH('').
            // Example: process P with handlers A and B gives "P： A B； ". 事件状态2 turns '待处理' into
            // '已处理' when that text is non-empty. Events with no open order get NULL there, so they
            // keep their own state. The trailing "where 1=1" lets each filter start with " and".
            事件统计SQl = string.Format(@"
                select * from (
                select
                T.*
                ,dealInfo.承办人信息 
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0}
                ,CASE WHEN (T.事件状态 = '待处理' and dealInfo.承办人信息 != '') THEN '已处理' ELSE T.事件状态 END as 事件状态2 
                from ({1}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
                LEFT JOIN 
                (
                        select 事件编号,(select 流程名称 + '： ' + rtrim(承办人) + '； '
                        from 
                        (
                        select 事件编号, 流程名称,
	                        (select 承办人 + ' ' from 
		                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 = 0) baseTable
	                            where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                            for xml path('')) 承办人
                        from
                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 = 0) baseTable1
                        where 事件编号 != '' and 流程名称 != ''
                        group by 事件编号,流程名称
                        ) T
                        where 事件编号 = a.事件编号
                        for xml path('')) 承办人信息
                        from 
                        (
	                        (
                        select 事件编号, 流程名称,
	                        (select 承办人 + ' ' from 
		                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 = 0) baseTable
	                            where 	baseTable1.事件编号 = baseTable.事件编号 and baseTable1.流程名称 = baseTable.流程名称
	                            for xml path('')) 承办人
                        from
                        (select t2.事件编号,t3.流程名称, t3.承办人 from 
			                        工单流程状态表 t2
			                        join FLOWDOINGCASE t3 on t2.工单编号 = t3.案件编号
                                    where t2.是否结束 = 0) baseTable1
                        where 事件编号 != '' and 流程名称 != ''
                        group by 事件编号,流程名称
                        )
                        ) a
                        group by 事件编号                         
                ) dealInfo on T.事件编号 = dealInfo.事件编号
            ) newTable
            where 1=1", 关联事件关联字段集, 事件统计SQl);

            // Filters run against newTable, the wrapped result, so derived columns such as 事件状态2
            // and config columns such as 业务类型 can be referenced without a table prefix.
            if (!string.IsNullOrWhiteSpace(station))
            {
                事件统计SQl +=  string.Format(" and 处理站点 = '{0}'",EscapeSqlValue(station));
            }
            //显示同站点上报事件
            if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
            {
                // With sameStation "1" and a user ID, events are kept whose 上报站点 contains any of
                // the user's stations surrounded by commas. For example, a 上报站点 value of ",A,B,"
                // matches station A or B. If GetStation yields no stations, no station clause is
                // added.
                var tempStations = WorkFlowManageOper.GetStation(userID);
                if (tempStations.getMe.Count > 0)
                {
                    List<string> tempWhere = new List<string>();
                    tempStations.getMe.ForEach(s =>
                    {
                        tempWhere.Add("上报站点" + " LIKE '%," + s + ",%'");
                    });
                    事件统计SQl = 事件统计SQl + " AND (" + string.Join(" OR ", tempWhere) + ")";
                }
            }
            // A comma-separated businessType such as "x,y" becomes " and 业务类型 in ('x','y')". Each
            // value is escaped, and the final TrimEnd removes the trailing comma left by the loop.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] types = businessType.Split(',');
                string typeStr = "";
                foreach (string t in types)
                    typeStr += string.Format("'{0}',", EscapeSqlValue(t));
                typeStr.TrimEnd(',');
                事件统计SQl += string.Format(" and 业务类型 in ({0})",typeStr.TrimEnd(','));
            }
            // This filter uses the derived 事件状态2, not the raw state. Asking for '已处理' therefore
            // also returns pending events that already have a handler.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] states = eventState.Split(',');
                string stateStr = "";
                foreach (string t in states)
                    stateStr += string.Format("'{0}',", EscapeSqlValue(t));
                stateStr.TrimEnd(',');
                事件统计SQl += string.Format(" and 事件状态2 in ({0})", stateStr.TrimEnd(','));
            }
            // The same {0} placeholder appears many times, and string.Format fills every
            // occurrence with the one escaped value. With a width of 2 the clause ends "or 摘要0
            // like '%v%' or 摘要1 like '%v%')". 事件编号 and the summaries match by substring; reporter
            // name and department must match exactly.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string 摘要字段SQlPart = @" and (事件编号 like '%{0}%' or 上报人名称 = '{0}' or 上报人部门 = '{0}'";
                for (int i = 0; i < 摘要字段标度; i++)
                {
                    摘要字段SQlPart += " or 摘要" + i + " like '%{0}%'";
                }
                摘要字段SQlPart += ")";
                事件统计SQl += string.Format(摘要字段SQlPart, EscapeSqlValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                事件统计SQl += string.Format(" and 事件名称 = '{0}'", EscapeSqlValue(eventName));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                事件统计SQl += string.Format(" and 上报人部门 = '{0}'", EscapeSqlValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                事件统计SQl += string.Format(" and 上报人名称 = '{0}'", EscapeSqlValue(reporter));
            }
            // Both bounds are needed for the filter to apply. The end is moved forward one day and
            // both bounds are exclusive, so every time on the chosen end day is included. A value
            // TryParse rejects stays DateTime.MinValue. DateTime.ToString uses the current
            // culture, so the literal text sent to the database follows the thread's culture
            // settings.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dFrom = new DateTime();
                DateTime dTo = new DateTime();
                DateTime.TryParse(dateFrom, out dFrom);
                DateTime.TryParse(dateTo, out dTo);
                dTo = dTo.AddDays(1);
                事件统计SQl += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", dFrom.ToString(),dTo.ToString());
            }
            // Same range rule as the report-time filter, applied to 完工时间. That column is only in
            // this method's union column list.
            if (!string.IsNullOrEmpty(finishDateFrom) && !string.IsNullOrEmpty(finishDateTo))
            {
                DateTime dFrom = new DateTime();
                DateTime dTo = new DateTime();
                DateTime.TryParse(finishDateFrom, out dFrom);
                DateTime.TryParse(finishDateTo, out dTo);
                dTo = dTo.AddDays(1);
                事件统计SQl += string.Format(" and 完工时间 > '{0}' and 完工时间 < '{1}'", dFrom.ToString(), dTo.ToString());
            }
            // Same range rule again, applied to 审核时间.
            if (!string.IsNullOrEmpty(auditingDateFrom) && !string.IsNullOrEmpty(auditingDateTo))
            {
                DateTime dFrom = new DateTime();
                DateTime dTo = new DateTime();
                DateTime.TryParse(auditingDateFrom, out dFrom);
                DateTime.TryParse(auditingDateTo, out dTo);
                dTo = dTo.AddDays(1);
                事件统计SQl += string.Format(" and 审核时间 > '{0}' and 审核时间 < '{1}'", dFrom.ToString(), dTo.ToString());
            }
            //去除已删除的事件
            事件统计SQl += " and (是否删除 is null or 是否删除 <> 1)";
            // The deleted-row clause, always appended last, treats a NULL 是否删除 as not deleted, so
            // only rows explicitly set to 1 are hidden.
            return 事件统计SQl;
        }

        /// <summary>
        /// 获取图上设备检漏关注度
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="gisCode"></param>
        /// <param name="deviceCode"></param>
        /// <returns></returns>
        public static string GetEventRelateDevice(string eventName = "", string gisCode = "", string deviceCode = "")
        {
            // Without an event name there is no config to look up, so the method returns an empty
            // string.
            if (string.IsNullOrEmpty(eventName))
            {
                return "";
            }

            //事件配置表（委托单配置表）
            string 事件统计SQl = "";
            // eventName may list several names separated by commas. Each one is escaped and quoted
            // into an IN list, so one query can cover several event types.
            string paramterEventName = string.Format(@"select t3.* 
                                from 工单事件配置表 t3
                               where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 and t3.事件名称 in ({0})", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));

            DataTable 事件配置表 = Robot.DatabaseHelper.Instance.ExecuteDataTable(paramterEventName);
            if (null == 事件配置表 || 事件配置表.Rows.Count == 0)
            {
                return "";
            }

            int 摘要字段标度 = 0;
            foreach (DataRow item in 事件配置表.Rows)
            {
                int 此表摘要字段个数 = item["摘要字段"].ToString().Split(',').Length;
                摘要字段标度 = Math.Max(此表摘要字段个数, 摘要字段标度);
            }
            // This column list includes GIS编号 and leaves out the summary, completion, audit and
            // deletion columns that the other builders select.
            paramterEventName = "select ID,GIS编号,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置";
            
            for (int i = 0; i < 事件配置表.Rows.Count; i++)
            {
                DataRow item = 事件配置表.Rows[i];

                // Main tables without a 编号 column get '' as 编号, so every branch has the same
                // columns and the deviceCode filter can apply to the whole union. ExistColumn's
                // out text goes into 事件统计SQl, which is reassigned before it is used.
                if (Robot.DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "编号", out 事件统计SQl))
                {
                    paramterEventName += "," + "编号";
                }
                else
                {
                    paramterEventName += "," + "'' as 编号";
                }

                paramterEventName += " from " + item["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    paramterEventName += " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                }
                if (i + 1 >= 事件配置表.Rows.Count)
                {
                    break;
                }
                paramterEventName += " union all select ID,GIS编号,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置";
            }

            string 关联事件关联字段集 = "'' as 关联事件,'' as 关联字段集";
            if (事件配置表.Columns.Contains("关联事件"))
            {
                关联事件关联字段集 = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // T2 keeps, for each 事件编号, the 工单流程状态表 row with the highest ID, using ROW_NUMBER
            // partitioned by 事件编号 and taking b = 1. If an event has rows with IDs 5 and 9, row 9
            // is used. 事件状态2 becomes '已处理' when the state is '待处理' and that latest 工单编号 is
            // non-empty.
            事件统计SQl = string.Format(@"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0}
                ,CASE WHEN (T.事件状态 = '待处理' and T2.工单编号 != '') THEN '已处理' ELSE T.事件状态 END as 事件状态2 
                from ({1}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
                LEFT JOIN 
                (
	                SELECT
			                *
		                FROM
			                (
				                SELECT
					                事件编号,工单编号, Row_Number () OVER (
						                partition BY 工单流程状态表.事件编号
						                ORDER BY
							                工单流程状态表.ID DESC
					                ) AS b
				                FROM
					                工单流程状态表
			                ) t21
		                WHERE
			                b = 1
                ) T2 on T.事件编号 = T2.事件编号) newTable
                where 1=1", 关联事件关联字段集, paramterEventName);

            // gisCode and deviceCode are exact-match filters that narrow the result to one map
            // feature or device number.
            if (!string.IsNullOrWhiteSpace(gisCode))
            {
                事件统计SQl +=  string.Format(" and GIS编号 = '{0}'",EscapeSqlValue(gisCode));
            }

            if (!string.IsNullOrWhiteSpace(deviceCode))
            {
                事件统计SQl += string.Format(" and 编号 = '{0}'", EscapeSqlValue(deviceCode));
            }

            return 事件统计SQl;
        }

        /// <summary>
        /// 获取历史事件sql
        /// </summary>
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
        public static string GetEventHistorySql(string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "")
        {
            // The config query here only requires 是否上报 = 1. Unlike the leak list, it filters
            // neither on 是否发起 nor on event name.
            string errMsg = "";
            //事件配置表（委托单配置表）
            string 事件统计SQl = "select t3.* \r\n                                from 工单事件配置表 t3\r\n                               where t3.是否上报 = 1";
            DataTable 事件配置表 = Robot.DatabaseHelper.Instance.ExecuteDataTable(事件统计SQl);
            if (null == 事件配置表 || 事件配置表.Rows.Count == 0)
            {
                return "";
            }
            int 摘要字段标度 = 0;
            foreach (DataRow item in 事件配置表.Rows)
            {
                int 此表摘要字段个数 = item["摘要字段"].ToString().Split(',').Length;
                摘要字段标度 = Math.Max(此表摘要字段个数, 摘要字段标度);
            }
            // This shorter column list has no completion or audit time. The union here must keep
            // the same count and order in every branch, just as in the other builders.
            事件统计SQl = "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> 要添加列表 = new List<string>();
            List<string> 要更新字段的临时表 = new List<string>();
            for (int i = 0; i < 事件配置表.Rows.Count; i++)
            {
                DataRow item = 事件配置表.Rows[i];
                string[] 摘要字段 = item["摘要字段"].ToString().Split(',');
                for (int j = 0; j < 摘要字段标度; j++)
                {
                    if (摘要字段.Length <= j || 摘要字段[j] == "")
                    {
                        事件统计SQl += ",'' as 摘要" + j;
                    }
                    else
                    {
                        事件统计SQl += ", cast(" + 摘要字段[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                //为各事件主表添加【是否删除】字段
                if (!Robot.DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    要更新字段的临时表.Add(item["事件主表"].ToString());
                }

                // with(nolock) is a SQL Server table hint: the read takes no shared locks and may
                // see uncommitted rows.
                事件统计SQl += " from " + item["事件主表"].ToString() + " with(nolock) ";
                if (IsMultEventCommonTable())
                {
                    事件统计SQl += " where 事件名称 = '" + item["事件名称"].ToString() + "'";
                }
                if (i + 1 >= 事件配置表.Rows.Count)
                {
                    break;
                }
                事件统计SQl += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            
            //添加是否删除字段
            if (要更新字段的临时表.Count > 0)
            {
                bool flag = Robot.DatabaseHelper.Instance.InsertColumn(要更新字段的临时表.ToArray(),
                    new string[] { "是否删除" }, new string[] { "int" }, out errMsg);
            }

            // This outer query adds only the config columns. It has no handler join and no derived
            // state, so the filters below are qualified with T and use the raw 事件状态.
            事件统计SQl = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报 
                from ({0}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1", 事件统计SQl);
            if (!string.IsNullOrWhiteSpace(station))
            {
                事件统计SQl += string.Format(" and T.处理站点 = '{0}'", EscapeSqlValue(station));
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                string[] types = businessType.Split(',');
                string typeStr = "";
                foreach (string t in types)
                    typeStr += string.Format("'{0}',", EscapeSqlValue(t));
                typeStr.TrimEnd(',');
                事件统计SQl += string.Format(" and T.业务类型 in ({0})", typeStr.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] states = eventState.Split(',');
                string stateStr = "";
                foreach (string t in states)
                    stateStr += string.Format("'{0}',", EscapeSqlValue(t));
                stateStr.TrimEnd(',');
                // This matches the stored state directly, unlike the leak list, which filters on
                // the derived 事件状态2.
                事件统计SQl += string.Format(" and T.事件状态 in ({0})", stateStr.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string 摘要字段SQlPart = @" and (T.事件编号 like '%{0}%' or T.上报人名称 = '{0}' or T.上报人部门 = '{0}'";
                for (int i = 0; i < 摘要字段标度; i++)
                {
                    摘要字段SQlPart += " or 摘要" + i + " like '%{0}%'";
                }
                摘要字段SQlPart += ")";
                事件统计SQl += string.Format(摘要字段SQlPart, EscapeSqlValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                // eventName is split on commas here, so several event types can be requested at
                // once.
                事件统计SQl += string.Format(" and T.事件名称 in ({0})", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                事件统计SQl += string.Format(" and T.上报人部门 = '{0}'", EscapeSqlValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                事件统计SQl += string.Format(" and T.上报人名称 = '{0}'", EscapeSqlValue(reporter));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dFrom = new DateTime();
                DateTime dTo = new DateTime();
                DateTime.TryParse(dateFrom, out dFrom);
                DateTime.TryParse(dateTo, out dTo);
                dTo = dTo.AddDays(1);
                事件统计SQl += string.Format(" and T.上报时间 > '{0}' and T.上报时间 < '{1}'", dFrom.ToString(), dTo.ToString());
            }
            else // 没有输入任何时间的情况下，按配置的默认月数查询
            {
                // When either date bound is missing, the dictionary value defaultQueryTime sets a
                // look-back window in months. For example, 3 keeps events reported after the
                // current time minus three months. A result of 0 or less adds no time limit.
                int nums = CityServer.Lawer.DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("defaultQueryTime"));
                if (nums > 0)
                {
                    DateTime timeFrom = DateTime.Now;
                    timeFrom = timeFrom.AddMonths(-nums);
                    // Here the cutoff is written with an explicit "yyyy-MM-dd HH:mm:ss" pattern
                    // instead of the culture-dependent ToString used by the range branch.
                    string dUpFrom = timeFrom.ToString("yyyy-MM-dd HH:mm:ss");
                    事件统计SQl += " and T.上报时间>'"+dUpFrom+"'";
                }               
            }
            事件统计SQl += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return 事件统计SQl;
        }

        /// <summary>
        /// 获取在办任务的Sql(根据某环节名进行检索)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetDoingBoxSqlByNodeName(string userID, string sysType = "", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string isFav = "", string caseStatus = "")
        {
            //获取该用户的在办任务
            string 事件统计SQl = GetDoingBoxSql(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, isFav, caseStatus);
            //选择特定环节（这种情况下，总和、乡镇、各站点都以此条件进行过滤）
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                // The node filter is appended with " and", so it depends on the text from
                // GetDoingBoxSql ending in a WHERE condition with 活动名称 in scope. nodeName may list
                // several nodes separated by commas.
                事件统计SQl += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            return 事件统计SQl;
        }


        /// <summary>
        /// 获取在办任务的Sql(根据某环节名进行检索)--病害呼吁专用
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="fileCode"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetDoingBoxSqlByNodeNameForBHHB(string userID,string fileCode, string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "")
        {
            //获取该用户的在办任务
            string 事件统计SQl = GetDoingBoxSqlForBHHB(userID, fileCode, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo);
            //选择特定环节（这种情况下，总和、乡镇、各站点都以此条件进行过滤）
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                // Here nodeName is not split. A comma inside it stays part of a single quoted
                // value rather than giving several nodes.
                事件统计SQl += string.Format(" and 活动名称 in ('{0}')", EscapeSqlValue(nodeName));
            }
            return 事件统计SQl;
        }

        /// <summary>
        /// 获取在办任务的Sql(根据某环节名进行检索)
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        public static string GetDoingBoxSqlByNodeName2(string userID, string sysType, string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "")
        {
            //获取该用户的在办任务
            string 事件统计SQl = GetDoingBoxSql2(userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, "");
            //选择特定环节（这种情况下，总和、乡镇、各站点都以此条件进行过滤）
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                // Same comma-split node filter as GetDoingBoxSqlByNodeName, built on
                // GetDoingBoxSql2 with an empty final argument.
                事件统计SQl += string.Format(" and 活动名称 in ({0})", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            return 事件统计SQl;
        }

        /// <summary>
        /// 获取不完整的事件sql
        /// </summary>
        /// <param name="summaryCount">摘要个数</param>
        /// <returns></returns>
        public static string GetEvetSql(out int summaryCount, string userID, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "")
        {
            //获取事件表集合Sql
            //事件配置表（委托单配置表）
            string errMsg = "";
            // "where 1=1" lets every later condition start with " and", whichever of them apply.
            string 事件统计SQl = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrEmpty(flowName))
            {
                // With flowName, only events configured in 工单事件流程配置表 for one of the listed
                // processes are kept. The names are comma-separated, escaped and quoted.
                事件统计SQl = string.Format("select * from 工单事件配置表 join 工单事件流程配置表 on 工单事件配置表.事件名称 = 工单事件流程配置表.事件名称 and 工单事件流程配置表.流程名称 in ({0}) where 1=1 ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            // 是否计入在办 is checked only when the column exists. A NULL value counts as included.
            if (Robot.DatabaseHelper.Instance.ExistColumn("工单事件配置表", "是否计入在办", out errMsg))
            {
                事件统计SQl += " and (工单事件配置表.是否计入在办 =1 or 工单事件配置表.是否计入在办 is null) ";
            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                事件统计SQl += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" excludes events whose 事件权限 contains ",工程管理". Any other value, including
                // "工程管理" itself, requires ",value" somewhere in 事件权限.
                switch (sysType)
                {
                    case "业务系统":
                        事件统计SQl += @" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        事件统计SQl += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        事件统计SQl += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }
            DataTable 事件配置表 = Robot.DatabaseHelper.Instance.ExecuteDataTable(事件统计SQl);

            // summaryCount is set to 0 before the empty check, so the out parameter is assigned on
            // every return path.
            summaryCount = 0;
            if (事件配置表.Rows.Count == 0)
            {
                return "";
            }
            //摘要字段最多个数
            foreach (DataRow item in 事件配置表.Rows)
            {
                int 此表摘要字段个数 = item["摘要字段"].ToString().Split(',').Length;
                summaryCount = Math.Max(此表摘要字段个数, summaryCount);
            }
            // This union has no ID column. It is returned as a bare union, without the outer join
            // or the deleted-row filter; callers wrap it themselves, as GetDoingRecord does.
            事件统计SQl = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";

            List<string> 要更新字段的临时表 = new List<string>();
            for (int i = 0; i < 事件配置表.Rows.Count; i++)
            {
                DataRow item = 事件配置表.Rows[i];
                string[] tmp摘要字段集 = item["摘要字段"].ToString().Split(',');
                for (int j = 0; j < summaryCount; j++)
                {
                    if (tmp摘要字段集.Length <= j || tmp摘要字段集[j] == "")
                    {
                        事件统计SQl += ",'' as 摘要" + j;
                    }
                    else
                    {
                        事件统计SQl += ", cast(" + tmp摘要字段集[j] + " as varchar(500)) as 摘要" + j;
                    }
                }

                //为各事件主表添加【是否删除】字段
                if (!Robot.DatabaseHelper.Instance.ExistColumn(item["事件主表"].ToString(), "是否删除", out errMsg))
                {
                    要更新字段的临时表.Add(item["事件主表"].ToString());
                }

                // The "where 1=1" on each branch lets the optional event-name and table-specific
                // conditions be appended with " and".
                事件统计SQl += " from " + item["事件主表"].ToString() + "  with(nolock) where 1=1 ";
                if (IsMultEventCommonTable())
                {
                    事件统计SQl += " and 事件名称 = '" + item["事件名称"].ToString() + "'";
                }

                //表需要特殊条件过滤
                if (item["事件主表"].ToString() == "CIV_PATROL_ATT_REPORT")
                {
                    事件统计SQl += " and [IsUpdate]<>2 ";
                }

                if (i + 1 >= 事件配置表.Rows.Count)
                {
                    break;
                }
                事件统计SQl += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,上报站点,处理站点,坐标位置,是否删除";
            }

            // As in the other builders, missing 是否删除 columns are added before the union text
            // reaches a caller, because every branch selects that column.
            if (要更新字段的临时表.Count > 0)
            {
                //添加是否删除字段
                bool flag = Robot.DatabaseHelper.Instance.InsertColumn(要更新字段的临时表.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, out errMsg);
            }

            return 事件统计SQl;
        }

        /// <summary>
        /// 获取待办箱数量(去除站点，然后统计工单流程状态表里面有的但是业务表里没有的数据)--测试阶段使用
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="eventState"></param>
        /// <param name="flowName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="nodeName"></param>
        /// <param name="caseStatus"></param>
        /// <returns></returns>
        public static int GetDoingRecord(string userID, string sysType = "业务系统", string businessType = "", string operType = "", string eventState = "", string flowName = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string nodeName = "", string caseStatus = "")
        {
            int allRecord = 0;
            #region 从工单流程状态表过滤数据生成临时表
            // The first query lists open work orders (是否结束 = 0) joined to their current
            // FLOWDOINGCASE entries. Each row carries the 事件编号 that is later looked up among the
            // events.
            string sql = @"select caseJoin.事件编号,caseJoin.工单编号,doing.流程名称,doing.活动名称, doing.承办时间,doing.承办人ID from 
                               [工单流程状态表] caseJoin
                               JOIN FLOWDOINGCASE doing on caseJoin.工单编号 = doing.案件编号 where caseJoin.是否结束=0 ";
            //选择特定流程
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and doing.流程名称 in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            //选择特定环节
            if (!string.IsNullOrWhiteSpace(nodeName))
            {
                sql += string.Format(" and doing.活动名称 in ({0}) ", string.Join(",", nodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            //选择特定工单
            if (!string.IsNullOrEmpty(caseStatus))
            {
                // CHARINDEX makes caseStatus a substring test against 更新状态, not an exact match.
                sql += string.Format(" and (CHARINDEX('{0}', caseJoin.更新状态) > 0)", EscapeSqlValue(caseStatus));
            }
            //【过滤工单状态表里面时间段内的数据，不过滤user情况(2017.11.3)】
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dFrom = new DateTime();
                DateTime dTo = new DateTime();
                DateTime.TryParse(dateFrom, out dFrom);
                DateTime.TryParse(dateTo, out dTo);
                dTo = dTo.AddDays(1);
                // Here the upper bound is inclusive (<=) and the filter is on 承办时间, while the
                // event builders use exclusive bounds on their own time columns.
                sql += string.Format(" and doing.承办时间 > '{0}' and doing.承办时间 <= '{1}'", dFrom.ToString(), dTo.ToString());
            }
            //指定承办人
            if (!string.IsNullOrWhiteSpace(userID) && CityServer.Lawer.DBTool.ToInt(userID) != 0)
            {
                sql += string.Format(" and doing.承办人ID={0}", CityServer.Lawer.DBTool.ToInt(userID));
            }
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            #endregion

            // With no open work orders the count is 0, and the event union is never built.
            if (null == dt || dt.Rows.Count == 0)
            {
                return allRecord;
            }

            #region 根据上式生成的临时表过滤业务表获得准确数据
            //获取事件统计SQl
            int summaryCount = 0;
            // GetEvetSql also adds any missing 是否删除 columns. An empty string back means no config
            // rows matched, so nothing can be counted.
            string eventSql = EventMethod.GetEvetSql(out summaryCount, userID, sysType, businessType, operType, eventState, flowName, eventInfo, dateFrom, dateTo, nodeName);
            if (string.IsNullOrEmpty(eventSql))
            {
                return 0;
            }
            //获取到各事件表的总和
            eventSql = string.Format("select * from ({0}) mainTable where (是否删除 is null or 是否删除 <> 1) ", eventSql);
            // The wrapper just above drops deleted rows. eventState is then matched against the
            // raw 事件状态 as an IN list.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                eventSql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            DataTable 所有事件 = Robot.DatabaseHelper.Instance.ExecuteDataTable(eventSql);
            if (所有事件 == null || 所有事件.Rows.Count == 0)
            {
                return 0;
            }
            //以工作流为依据统计事件状态
            foreach (DataRow doingRow in dt.Rows)
            {
                // The count is per work-order row, not per distinct event. With work-order rows
                // for E1, E1 and E2 and only E1 among the events, the result is 2.
                var 事件编号 = CityServer.Lawer.DBTool.ToString(doingRow["事件编号"]);
                // DataTable.Select runs the filter expression in memory over every event loaded by
                // the union query. A non-empty result means the work order's event exists and
                // passed all event filters.
                var flag = 所有事件.Select("事件编号='" + 事件编号 + "'");
                if (flag.Count() == 0)
                {

                }
                else
                    allRecord++;
            }
            #endregion
            // The result is the number of open work-order rows whose event survived the flow,
            // node, business type, system type, state and deletion filters.
            return allRecord;
        }
    }
}
