/*
 * Builds SQL query text for the box-page order lists: orders copied to a recipient, overdue
 * orders, and a project overview list, plus a thin wrapper and a quote-doubling helper. Each
 * builder first reads 工单事件配置表 and returns an empty string when no config row matches. It then
 * unions the common columns of every matching config's 事件主表 into one derived table, padded so each
 * branch has the same number of 摘要N columns. While building, the methods run database queries and
 * call InsertColumn to add 是否删除 to main tables that lack it, so building the string has side
 * effects. The union is joined to the flow tables to attach the current flow step, node and config
 * data, and the optional arguments then add filters before the string is returned for the caller
 * to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using System.Threading;
using System.Globalization;

namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 盒子页-抄送中的工单（宽松3.0）
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId">接收人id</param>
        /// <returns></returns>
        public static string GetCopyGiveOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "",
            string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "")
        {
            // Holds the text that ExistColumn sets through its out parameter, and the same
            // variable is passed by ref to InsertColumn after the loop.
            string noDelatedFlag = "";
            string sql = "";
            // Outer wrapper, completed at the end of the method. It takes the distinct order
            // numbers copied to userId, along with the sender's 名称, and inner-joins them to the
            // filtered main query. The result keeps only orders this user received a copy of. With
            // an empty userId, QuoteSqlText yields an empty string, so the filter becomes 接收人ID =
            // ''.
            string middleTable = @"select t3.名称,t4.* from (  select distinct t1.工单编号,t2.名称 from 
                            工单抄送记录表 t1 inner join FLOW_USERS t2 on t1.发送人ID = t2.用户ID 
                            where 接收人ID = '" + QuoteSqlText(userId) + "') t3 inner join ";

            // Step one selects which event configs take part. "where 1=1" lets every optional
            // condition below start with " and ".
            sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma-separated argument becomes a quoted IN list. For example, "A,B" becomes
                // in ('A','B'). Items are not trimmed, so "A, B" matches ' B' with its leading
                // space.
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            // 事件权限 is matched with '%,X%', meaning a comma immediately followed by X. The default
            // 业务系统 excludes configs carrying ",工程管理". Any other value, including 工程管理 itself,
            // requires that value to appear.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", QuoteSqlText(sysType));
                        break;
                }
            }
            // An empty or null result ends the method with an empty string, before any union text
            // is built.
            DataTable pEventTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (pEventTable == null || pEventTable.Rows.Count == 0)
                return "";
            // Finds the largest number of 摘要字段 entries across the configs so that every union
            // branch can expose 摘要0..摘要(n-1). For example, configs with "a,b" and "c,d,e" give 3,
            // and the first config gets '' as 摘要2. An empty 摘要字段 still splits to one empty item,
            // so n is at least 1.
            int nMaxColumnCount = 0;
            foreach (DataRow dr in pEventTable.Rows)
            {
                int colCount = dr["摘要字段"].ToString().Split(',').Length;
                nMaxColumnCount = Math.Max(colCount, nMaxColumnCount);
            }

            // This is the first union branch. The fixed column list must match the one in the
            // union all text below, because every branch needs the same columns in the same order.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            // Collects main tables that have no 是否删除 column. The select list names that column in
            // every branch, so those tables must gain it before the query is run.
            List<string> listNoDelatedFlag = new List<string>();
            for (int i = 0; i < pEventTable.Rows.Count; i++)
            {
                DataRow dr = pEventTable.Rows[i];
                string[] colArr = dr["摘要字段"].ToString().Split(',');
                // Looks up the configured fields of this main table that also exist in
                // information_schema.columns. This supplies each summary field's DATA_TYPE to
                // decide how it is converted to text.
                var sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                // Split always returns at least one element, so this IN filter is always added. An
                // empty 摘要字段 gives in ('').
                if (colArr.Length > 0)
                    sql2 += string.Format(" and 字段名 in ({0})", string.Join(",", colArr.Select(a => string.Format("'{0}'", a))));
                DataTable pColInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql2);
                // Each pass appends exactly one 摘要N column, taken from the empty-slot branch, the
                // matched field or the not-found fallback. This keeps the column count equal
                // across branches.
                for (int tagCol = 0; tagCol < nMaxColumnCount; tagCol++)
                {
                    bool bFind = false;
                    // Positions past this config's own list, or empty entries such as the middle
                    // of "a,,b", are padded with an empty string.
                    if (colArr.Length <= tagCol || colArr[tagCol] == "")
                    {
                        sql += ",'' as 摘要" + tagCol;
                        continue;
                    }
                    for (int j = 0; j < pColInfoTable.Rows.Count; j++)
                    {
                        if (pColInfoTable.Rows[j]["字段名"].ToString().Equals(colArr[tagCol]))
                        {
                            // Style 20 gives date and datetime fields the yyyy-mm-dd hh:mi:ss text
                            // form. Other types use the default conversion to varchar(500).
                            if (pColInfoTable.Rows[j]["DATA_TYPE"].ToString().Equals("datetime") || pColInfoTable.Rows[j]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql += ", convert(varchar(500)," + colArr[tagCol] + ",20) as 摘要" + tagCol;
                            }
                            else
                            {
                                sql += ", convert(varchar(500)," + colArr[tagCol] + ") as 摘要" + tagCol;
                            }
                            bFind = true;
                            break;
                        }
                    }
                    // A summary field that has no row in the field config or no matching physical
                    // column becomes an empty 摘要 column instead of a column reference.
                    if (!bFind)
                    {
                        sql += ",'' as 摘要" + tagCol;
                    }
                }
                // Only the boolean result decides whether this table is queued for InsertColumn.
                bool bHasDelatedFlag = DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out noDelatedFlag);
                if (!bHasDelatedFlag)
                    listNoDelatedFlag.Add(dr["事件主表"].ToString());
                sql += " from " + dr["事件主表"].ToString();
                // When IsMultEventCommonTable returns true, each branch is limited to rows of its
                // own 事件名称. Without this, configs that share one main table would each pull in the
                // other's rows.
                if (IsMultEventCommonTable())
                    sql += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // Stops on the last config so that no trailing "union all" is left dangling.
                if (i + 1 >= pEventTable.Rows.Count)
                    break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            // All tables lacking 是否删除 are passed in one call, with the column typed int. This
            // happens before the SQL string is returned.
            if (listNoDelatedFlag.Count > 0)
            {
                bool bRet = DatabaseHelper.Instance.InsertColumn(listNoDelatedFlag.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref noDelatedFlag);
            }
            // Wraps the union as T and joins it to the flow state, flow, node, user and config
            // tables. landNow keeps one row per 案件编号: the highest ID0 among rows where either 已办事件
            // is set with 历史标志 = 1, or 已办事件 is null with 历史标志 = 0. The handler name comes through
            // a left join, so it is null when no user matches. All the other joins are inner, so
            // orders missing from any of those tables drop out.
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            // With a user id, 关注 is 1 when that user has marked the order in
            // 工单用户关注表, and 0 otherwise.
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, QuoteSqlText(userId));
            }
            // Later filters apply to the wrapped mainTable. Their column names therefore refer to
            // the aliases produced by the inner select.
            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            // The trimmed, quote-doubled text is searched with LIKE across six fixed columns and
            // every 摘要i column. The conditions are joined by OR inside one bracket, so a match in
            // any of them keeps the row.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = QuoteSqlText(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string addStr = "";
                for (int i = 0; i < nMaxColumnCount; i++)
                    addStr += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += addStr + ")";
            }
            // A date filter applies only when both ends are supplied. If one of them is missing,
            // the 承办时间 range is skipped entirely.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {

                DateTime dateFrom0 = DateTime.MinValue;
                // If dateFrom cannot be parsed, dateFrom0 is left at DateTime.MinValue and still
                // goes into the filter. The parse uses the culture in effect before the next line.
                DateTime.TryParse(dateFrom, out dateFrom0);
                // This changes the calling thread's culture to zh-CN for the rest of its work.
                // Both dates below are written with DateTime.ToString() under that culture.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dateTo0 = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dateFrom0.ToString(), dateTo0.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", QuoteSqlText(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称='{0}'", QuoteSqlText(flowNodeName));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Unlike the other IN lists, each 是否结束 item is trimmed, so "0, 1" becomes in
                // ('0','1').
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a.Trim())))));
            }
            // Rows whose 是否删除 is null count as not deleted. This also covers rows in tables that
            // just received the column.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // Closes the wrapper begun in middleTable, so the filtered list is restricted to the
            // user's copied orders and carries the sender name 名称.
            sql = middleTable + "(" + sql + ") t4 on t3.工单编号 = t4.工单编号";
            return sql;
        }

        /// <summary>
        /// Builds the same joined and filtered list as the copy builder, but keeps only orders
        /// found by the overdue subquery. It also adds stationName, which is searched across the 摘要
        /// columns.
        /// </summary>
        public static string GetCaseOverdueBoxSqlV2(string sysType = "业务系统", string stationName = "", string eventType = "", string businessType = "", string operType = "",
            string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "")
        {
            string noDelatedFlag = "";
            string sql = "";
            // Subquery of overdue order numbers. A time-limit record counts when it has a start
            // time and an expected completion time. With 现状标志 = 0, the actual completion must be
            // later than expected; with 现状标志 = 1, the current time as style-120 text must be later
            // than expected. The record's flow name and 结束节点 must also match a LANDFLOWGLOB row of
            // that case, looked up through FLOWCTRLTBL and FLOWNODE.
            string middleTable = @"select distinct cs.案件编号 from (select t.案件编号,t1.流程名称,t2.节点名称 from LANDFLOWGLOB t 
                                    left join FLOWCTRLTBL t1 on t.流程ID = t1.流程ID left join FLOWNODE t2 on t.活动ID = t2.活动ID) cs 
                                    inner join  (select t.工单编号,t1.流程名称,t1.结束节点 from  工单时限记录表 t 
                                    left join 工单时限规则配置表 t1 on t.规则ID = t1.ID where 开始时间 is not null and 预计完成时间 is not null 
                                    and ((现状标志 = 0 and 实际完成时间 > 预计完成时间) or (现状标志 = 1 and CONVERT(varchar,GETDATE(),120) > 预计完成时间))) jl 
                                    on cs.案件编号 = jl.工单编号 where cs.流程名称 = jl.流程名称 and cs.节点名称 = jl.结束节点";
            sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", QuoteSqlText(sysType));
                        break;
                }
            }
            DataTable pEventTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (pEventTable == null || pEventTable.Rows.Count == 0)
                return "";
            int nMaxColumnCount = 0;
            foreach (DataRow dr in pEventTable.Rows)
            {
                int colCount = dr["摘要字段"].ToString().Split(',').Length;
                nMaxColumnCount = Math.Max(colCount, nMaxColumnCount);
            }

            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> listNoDelatedFlag = new List<string>();
            for (int i = 0; i < pEventTable.Rows.Count; i++)
            {
                DataRow dr = pEventTable.Rows[i];
                string[] colArr = dr["摘要字段"].ToString().Split(',');
                var sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (colArr.Length > 0)
                    sql2 += string.Format(" and 字段名 in ({0})", string.Join(",", colArr.Select(a => string.Format("'{0}'", a))));
                DataTable pColInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql2);
                for (int tagCol = 0; tagCol < nMaxColumnCount; tagCol++)
                {
                    bool bFind = false;
                    if (colArr.Length <= tagCol || colArr[tagCol] == "")
                    {
                        sql += ",'' as 摘要" + tagCol;
                        continue;
                    }
                    for (int j = 0; j < pColInfoTable.Rows.Count; j++)
                    {
                        if (pColInfoTable.Rows[j]["字段名"].ToString().Equals(colArr[tagCol]))
                        {
                            if (pColInfoTable.Rows[j]["DATA_TYPE"].ToString().Equals("datetime") || pColInfoTable.Rows[j]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql += ", convert(varchar(500)," + colArr[tagCol] + ",20) as 摘要" + tagCol;
                            }
                            else
                            {
                                sql += ", convert(varchar(500)," + colArr[tagCol] + ") as 摘要" + tagCol;
                            }
                            bFind = true;
                            break;
                        }
                    }
                    if (!bFind)
                    {
                        sql += ",'' as 摘要" + tagCol;
                    }
                }
                bool bHasDelatedFlag = DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out noDelatedFlag);
                if (!bHasDelatedFlag)
                    listNoDelatedFlag.Add(dr["事件主表"].ToString());
                sql += " from " + dr["事件主表"].ToString();
                if (IsMultEventCommonTable())
                    sql += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                if (i + 1 >= pEventTable.Rows.Count)
                    break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            if (listNoDelatedFlag.Count > 0)
            {
                bool bRet = DatabaseHelper.Instance.InsertColumn(listNoDelatedFlag.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref noDelatedFlag);
            }
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, QuoteSqlText(userId));
            }
            sql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }

            // stationName is matched only against the summary columns. The chain starts at 1=0 so
            // that it is made only of OR terms, and nMaxColumnCount is at least 1, so at least one
            // term follows.
            if (!string.IsNullOrWhiteSpace(stationName))
            {
                string addStr = "and (1=0";
                for (int i = 0; i < nMaxColumnCount; i++)
                    addStr += string.Format(" or 摘要" + i + " like '%{0}%'", QuoteSqlText(stationName));
                sql += addStr + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = QuoteSqlText(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string addStr = "";
                for (int i = 0; i < nMaxColumnCount; i++)
                    addStr += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += addStr + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {

                DateTime dateFrom0 = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dateFrom0);
                // Sets the thread culture to zh-CN, just as the copy builder does, before both
                // dates are formatted with ToString().
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dateTo0 = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dateFrom0.ToString(), dateTo0.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", QuoteSqlText(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称='{0}'", QuoteSqlText(flowNodeName));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a.Trim())))));
            }
            // On top of the usual deleted-row rule, this also drops orders whose 是否结束 is 4.
            sql += " and (是否删除 is null or 是否删除 <> 1) and 是否结束 <> 4 ";
            // Restricts the result through an IN subquery on order numbers instead of a join, so
            // no sender or flow columns from middleTable are added to the output.
            sql = sql + " and 工单编号 in (" + middleTable + ")";
            return sql;
        }

        /// <summary>
        /// 获取盒子页业务概览统计数据
        /// </summary>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSql(string sysType = "业务系统", string businessType = "", string operType = "",
            string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            // Passes an empty string as the second argument of GetCaseOverviewBoxSqlV2, between
            // sysType and businessType, and returns its SQL unchanged.
            return GetCaseOverviewBoxSqlV2(sysType, "", businessType, operType, station, eventState, eventInfo, dateFrom, dateTo);
        }

        /// <summary>
        /// 获取盒子页工程概览统计数据
        /// </summary>
        public static string GetCaseOverviewBoxSqlForProject(string businessType = "", string operType = "",
            string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            // This variant has no sysType, eventType or user filter. It adds 工程区域 and 工程名称 to each
            // branch and casts summary fields without looking up their types.
            string sql = "";
            string noDelatedFlag = "";
            sql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }
            DataTable pEventTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (pEventTable == null || pEventTable.Rows.Count == 0)
                return "";
            int nMaxColumnCount = 0;
            foreach (DataRow dr in pEventTable.Rows)
            {
                int colCount = dr["摘要字段"].ToString().Split(',').Length;
                nMaxColumnCount = Math.Max(colCount, nMaxColumnCount);
            }
            // This list, including 工程区域 and 工程名称, must match the union all text at the end of the
            // loop, and every main table must have these columns for the query to run.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,是否删除";
            List<string> listNoDelatedFlag = new List<string>();
            for (int i = 0; i < pEventTable.Rows.Count; i++)
            {
                DataRow dr = pEventTable.Rows[i];
                string[] colArr = dr["摘要字段"].ToString().Split(',');
                // Pads each branch to nMaxColumnCount 摘要 columns. Unlike the lists above, every
                // non-empty entry is cast directly, with no check that the column exists and no
                // date style.
                for (int tagCol = 0; tagCol < nMaxColumnCount; tagCol++)
                {
                    if (colArr.Length <= tagCol || colArr[tagCol] == "")
                    {
                        sql += ",'' as 摘要" + tagCol;
                    }
                    else
                    {
                        sql += ", cast(" + colArr[tagCol] + " as varchar(500)) as 摘要" + tagCol;
                    }

                }
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out noDelatedFlag))
                    listNoDelatedFlag.Add(dr["事件主表"].ToString());
                sql += " from " + dr["事件主表"].ToString();
                if (IsMultEventCommonTable())
                    sql += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                if (i + 1 >= pEventTable.Rows.Count)
                    break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,是否删除";
            }
            if (listNoDelatedFlag.Count > 0)
            {
                bool bRet = DatabaseHelper.Instance.InsertColumn(listNoDelatedFlag.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref noDelatedFlag);
            }
            // landNow here takes the highest ID0 per case from all LANDFLOWGLOB rows, with no 历史标志
            // filter. The extra FLOW_CASEINFO join drops cases whose 历史标志 is 16.
            sql = string.Format(@"select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            where fcInfo.历史标志 <> 16", sql);
            // No 关注 column is added here, and rows whose 事件状态 is 注销 are always excluded.
            sql = string.Format(@"select * from ({0}) mainTable where 1=1 and 事件状态 <> '注销'", sql);
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station is a single trimmed value compared with =, not a comma-separated IN
                // list.
                sql += string.Format(" and 处理站点 = '{0}'", QuoteSqlText(station.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", QuoteSqlText(a)))));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = QuoteSqlText(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string addStr = "";
                for (int i = 0; i < nMaxColumnCount; i++)
                    addStr += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += addStr + ")";
            }
            // Both dates are parsed with TryParse under the current thread culture, and a failed
            // parse leaves DateTime.MinValue. The culture is not changed here.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateFrom0 = DateTime.MinValue, dateTo0 = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dateFrom0);
                DateTime.TryParse(dateTo, out dateTo0);
                // The upper bound is moved one day later and paired with an exclusive lower bound.
                // 承办时间 must therefore be greater than dateFrom and at most the start of the day
                // after dateTo.
                dateTo0 = dateTo0.AddDays(1);
                sql += string.Format(" and 承办时间 > '{0}' and 承办时间 <= '{1}'", dateFrom0.ToString(), dateTo0.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", QuoteSqlText(operType));
            }
            // Same deleted-row rule as the other builders: null or any value other than 1 is kept.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// Doubles every single quote, so O'Brien becomes O''Brien for use inside a quoted SQL
        /// literal. Null yields an empty string.
        /// </summary>
        private static string QuoteSqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
