/*
 * Builds SQL text that lists events from every event main table registered in 工单事件配置表, or returns
 * "" when no configuration row qualifies. Each method first queries the configuration rows allowed
 * by the report flag, the sysType permission and some filters, then emits one SELECT per
 * configured table, joined by UNION ALL. Because union arms need identical columns, each arm is
 * padded to the widest 摘要字段 list with '' placeholders, and summary values are cast to
 * varchar(500). The union is joined back to the configuration on 事件名称 and narrowed by appended
 * WHERE filters. GetEventSubprocessviewSqlMain finally inner-joins the result with the event
 * numbers linked to one task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
namespace TelnoDex
{
    public partial class EventMethod
    {

        /// <summary>
        /// 获取工单事件列表SQL（不限状态）（强制过滤出对应caseNo的记录）
        /// </summary>
        /// <param name="sysType">要获取的事件权限</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">编号\上报人名称\上报人部门</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人名称</param>
        /// <param name="dateFrom">上报开始日期</param>
        /// <param name="dateTo">上报结束日期</param>
        /// <param name="sameStation">是否过滤出同一个站点及下级的记录</param>
        /// <returns>SQL</returns>
        public static string GetEventSubprocessviewSqlMain(string userID = "", string sysType = "业务系统", string caseNo = "", string reportTime = "", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // Every text filter goes through EscapeSqlLiteral before it is spliced into quoted
            // SQL. reportTime is left out because it is re-formatted from a parsed DateTime below.
            // userID is only passed to GetStation, and sameStation is only compared.
            caseNo = EscapeSqlLiteral(caseNo);
            sysType = EscapeSqlLiteral(sysType);
            station = EscapeSqlLiteral(station);
            businessType = EscapeSqlLiteral(businessType);
            eventState = EscapeSqlLiteral(eventState);
            eventName = EscapeSqlLiteral(eventName);
            eventInfo = EscapeSqlLiteral(eventInfo);
            reportDepart = EscapeSqlLiteral(reportDepart);
            reporter = EscapeSqlLiteral(reporter);
            dateFrom = EscapeSqlLiteral(dateFrom);
            dateTo = EscapeSqlLiteral(dateTo);
            // Inner query that supplies the event numbers linked to caseNo in 工单事件工单关联表. Its
            // result is joined to the event list at the very end, so only linked events survive.
            string sqlWhere = "select 事件编号 from 工单事件工单关联表 where 任务编号 = '" + caseNo + "' ";
            if (!string.IsNullOrEmpty(reportTime))
            {
                // Convert.ToDateTime throws if reportTime cannot be parsed. The value is cut to
                // its day, so any time within a day yields the range 00:00:00 to 23:59:59 of that
                // same day, applied to the link table's 上报时间.
                reportTime = Convert.ToDateTime(reportTime).ToString("yyyy-MM-dd");
                var bTime = reportTime + " 00:00:00";
                var eTime = reportTime + " 23:59:59";
                sqlWhere += " and 上报时间 >= '" + bTime + "' and 上报时间 <= '" + eTime + "'";
            }
            // Configuration rows that drive the union are limited to reported events (是否上报 = 1)
            // and, when businessType is given, to those types. A comma list such as A,B becomes in
            // ('A','B'). The verbatim string keeps its line breaks, so the "--" SQL comment
            // disables only the 是否发起 condition on its own line.
            string sql = @"select t3.* from 工单事件配置表 t3 where 
                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and 
                            t3.是否上报 = 1" + (!string.IsNullOrWhiteSpace(businessType) ? " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))) + ") " : "");
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // This narrows the configuration rows, not the event rows, to the listed names, so
                // event tables that are not listed never enter the union.
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a)))); ;
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both exclude configurations whose 事件权限 contains ",工程管理". Any other
                // value, 工程管理 included, requires ",<sysType>" inside 事件权限, which relies on each
                // permission entry being stored with a leading comma.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            // The configuration lookup runs against the shared DatabaseHelper instance, and its
            // rows fix both the set of union arms and their order.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                // An empty string, not a query, signals that no event table qualifies; callers
                // must test for it before executing the result.
                return "";
            }

            // maxSummary is the widest 摘要字段 list across all configuration rows. For example,
            // "状态,地址" and "地址" give 2 and 1, so maxSummary = 2. An empty 摘要字段 still splits into
            // one empty entry, so the value is at least 1 whenever a row exists.
            int maxSummary = 0;
            foreach (System.Data.DataRow row in dt.Rows)
            {
                int num = row["摘要字段"].ToString().Split(',').Length;
                maxSummary = Math.Max(num, maxSummary);
            }
            // The {0} after 事件编号 is a slot for the optional 路径位置/区域位置/工单号 columns, filled per arm
            // by the string.Format further down.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow row = dt.Rows[i];
                string[] summaryCols = row["摘要字段"].ToString().Split(',');
                //extra col
                string sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());

                if (summaryCols.Length > 0)
                    sql2 += string.Format(" and 字段名 in ({0})", string.Join(",", summaryCols.Select(a => string.Format("'{0}'", a))));
                // dt2 pairs this table's field configuration with information_schema.columns, so
                // each row carries the real DATA_TYPE of a configured summary field. Fields
                // missing from either side are absent.
                System.Data.DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2);

                // j runs to maxSummary, not to this table's own count, so every arm ends with the
                // same 摘要0 to 摘要(maxSummary-1) columns in the same order.
                for (int j = 0; j < maxSummary; j++)
                {
                    bool isAppend = false;
                    // A slot gets '' when this table has fewer summary fields than maxSummary or
                    // the entry is blank, keeping every arm the same width as UNION ALL requires.
                    if (summaryCols.Length <= j || summaryCols[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dt2.Rows.Count; k++)
                        {
                            if (dt2.Rows[k]["字段名"].ToString().Equals(summaryCols[j]))
                            {
                                // date and datetime columns are converted with style 20, which
                                // gives yyyy-mm-dd hh:mi:ss text; other types use the default
                                // conversion. Both are cast to varchar(500), so every arm shares
                                // one type for 摘要j.
                                if (dt2.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dt2.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryCols[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryCols[j] + ") as 摘要" + j;
                                }
                                isAppend = true;
                                break;
                            }
                        }
                        // A configured summary name with no match in dt2 also falls back to '', so
                        // the slot count never drops.
                        if (!isAppend)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }
                // Not every event main table has these three columns. ExistColumn decides per
                // table whether to select the real column or a '' placeholder under the same name,
                // which keeps the arms aligned.
                var additionalCols = new string[] { "路径位置", "区域位置", "工单号" };
                var additionalStr = "";
                foreach (var str in additionalCols)
                {
                    string type;
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), str, out type))
                    {
                        additionalStr += "," + str;
                    }
                    else
                    {
                        additionalStr += ",'' as " + str;
                    }
                }
                // Only one {0} remains in sql at this point, because earlier arms were already
                // formatted, so this call fills the current arm. Example: a table that has only
                // 工单号 yields ",'' as 路径位置,'' as 区域位置,工单号".
                sql = string.Format(sql, additionalStr);
                // The table name is the configured 事件主表 text. with(nolock) lets the read proceed
                // without waiting on locks held by writers.
                sql += " from " + row["事件主表"].ToString() + " with(nolock) ";

                // When IsMultEventCommonTable() returns true, each arm is limited to rows of its
                // own 事件名称. Without this, a table named in several configuration rows would return
                // all its rows once per row.
                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }

                // Stopping on the last configuration row avoids appending a trailing "union all
                // select ..." that has no FROM.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                // The next arm opens with its own {0} slot, which is formatted when the next row
                // is processed.
                sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // dt came from select t3.*, so Columns.Contains reports whether the configuration
            // table has 关联事件. If it does not, empty literals keep the outer column list stable.
            string unionStr = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                unionStr = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The union is wrapped as T and joined to 工单事件配置表 on 事件名称 to attach the business code,
            // type and settings. 事件状态2 is re-exposed as 事件状态 so the later status filter applies to
            // it. Nesting everything as newTable lets the filters below name any of these columns.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + unionStr + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            //过滤事件
            sql += " where 1=1 ";

            //过滤站点（执行上报/派发）
            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation = "1" and a userID, the 处理站点 list is replaced by a 上报站点 match
                // against each station that GetStation returns. For example, stations S1 and S2
                // give (上报站点 LIKE '%,S1,%' OR 上报站点 LIKE '%,S2,%'). The station argument only
                // switches this on, and an empty station result adds no station filter.
                if (!String.IsNullOrEmpty(sameStation) && sameStation == "1" && !String.IsNullOrEmpty(userID))
                {
                    var getMe = WorkFlowManageOper.GetStation(userID);
                    if (getMe.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        getMe.getMe.ForEach(s => { stations.Add("上报站点 LIKE '%," + s + ",%'"); });
                        sql += " AND (" + String.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Example: station "S1,S2" becomes 处理站点 in ('S1','S2').
                    sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", a))));
                }
            }
            //过滤业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            }
            //过滤事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            }
            //按输入信息（编号\上报人名称\上报人部门）模糊查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // string.Format fills {0} once with the trimmed text. One LIKE is added per
                // summary column; for example, maxSummary = 2 appends "or 摘要0 like ... or 摘要1 like
                // ...", so text found in any summary value matches.
                var filter = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < maxSummary; i++)
                {
                    filter += " or 摘要" + i + " like '%{0}%'";
                }
                filter += ")";
                sql += string.Format(filter, eventInfo);
            }
            // eventName is applied again here on the outer query; the earlier use only chose which
            // tables enter the union.
            if (!string.IsNullOrEmpty(eventName))
            {
                sql += " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a))) + ") ";
            }
            if (!string.IsNullOrEmpty(reportDepart)) //按上报人部门查询
            {
                sql += " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", a))) + ")";
            }
            if (!string.IsNullOrEmpty(reporter)) //按上报人查询
            {
                // Reporter is an exact match, unlike the reporter part of eventInfo, which uses
                // LIKE.
                sql += $" and 上报人名称 = '{reporter}'";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo)) //按上报时间查询
            {
                // Both bounds are required and inclusive, and they are compared as the given text.
                // A single bound adds no filter.
                sql += " and 上报时间 >= '" + dateFrom + "' and 上报时间 <= '" + dateTo + "'";
            }
            //强制过滤掉已删除工单
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            // The inner join on 事件编号 keeps only events linked to caseNo, and to the report day
            // when reportTime was given. An event linked more than once appears once per link.
            sql = @"select tstrSql.* from (" + sqlWhere + @") tsql inner join ("+ sql+ @") tstrSql on tsql.事件编号 = tstrSql.事件编号";
            return sql;
        }

        /// <summary>
        /// 获取工单事件列表SQL（不限状态）(手机端)
        /// </summary>
        /// <param name="sysType">要获取的事件权限</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">编号\上报人名称\上报人部门</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人名称</param>
        /// <param name="dateFrom">上报开始日期</param>
        /// <param name="dateTo">上报结束日期</param>
        /// <param name="sameStation">是否过滤出同一个站点及下级的记录</param>
        /// <returns>SQL</returns>
        public static string GetEventOverviewSqlForMobile(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // Same pre-escaping as in the subprocess builder; dateFrom and dateTo are instead
            // parsed into DateTime values below.
            sysType = EscapeSqlLiteral(sysType);
            station = EscapeSqlLiteral(station);
            businessType = EscapeSqlLiteral(businessType);
            eventState = EscapeSqlLiteral(eventState);
            eventName = EscapeSqlLiteral(eventName);
            eventInfo = EscapeSqlLiteral(eventInfo);
            reportDepart = EscapeSqlLiteral(reportDepart);
            reporter = EscapeSqlLiteral(reporter);
            // Unlike the subprocess list, configuration rows here must also have 是否发起 0 or 2.
            // businessType is applied only on the outer query, not on this lookup.
            string sql = @"select t3.* 
                                from 工单事件配置表 t3
                               where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // Same empty-string result as above when no configuration qualifies.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            int maxSummary = 0;
            foreach (System.Data.DataRow row in dt.Rows)
            {
                int num = row["摘要字段"].ToString().Split(',').Length;
                maxSummary = Math.Max(num, maxSummary);
            }
            // A slimmer column list than the other builders: no 序号/事件类型 aliases, no 是否置顶 and no
            // optional 路径位置 columns. 事件状态 is taken straight from the table.
            sql = "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow row = dt.Rows[i];
                string[] summaryCols = row["摘要字段"].ToString().Split(',');
                // Field configuration is joined to information_schema.columns for this table, with
                // the table name bound as @table. Error text goes to errSummary and is not
                // examined; a null dt2 just yields '' in every summary slot.
                System.Data.DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable("select * from 工单表字段配置表 with(nolock), information_schema.columns with(nolock) where 表名 = @table and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", out string errSummary, DbParam.New("table", row["事件主表"].ToString()));
                for (int j = 0; j < maxSummary; j++)
                {
                    // col is the dt2 row for summary field j. It is null when j exceeds this
                    // table's list, the entry is blank, dt2 is null, or no configured column has
                    // that name.
                    var col = (j < summaryCols.Length && summaryCols[j] != "" && dt2 != null) ? dt2.Rows.Cast<System.Data.DataRow>().FirstOrDefault(r => r["字段名"].ToString().Equals(summaryCols[j])) : null;
                    // A null col gives a '' placeholder. Otherwise the column is cast to
                    // varchar(500), with style 20 added for date and datetime, e.g. ",
                    // convert(varchar(500),X,20) as 摘要0".
                    sql += col == null ? ",'' as 摘要" + j : ", convert(varchar(500)," + summaryCols[j] + ((col["DATA_TYPE"].ToString() == "datetime" || col["DATA_TYPE"].ToString() == "date") ? ",20" : "") + ") as 摘要" + j;
                }

                sql += " from " + row["事件主表"].ToString();

                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }

                // Same last-row check as in the subprocess builder, so no dangling union all is
                // left.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            string unionStr = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                unionStr = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // sql is passed as a Format argument rather than as part of the format string, so
            // braces inside the union text are not read as placeholders. The template ends with
            // where 1=1 so that every filter below can begin with "and".
            sql = string.Format(@"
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
                from ({1}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称) newTable
                where 1=1", unionStr, sql);

            //过滤站点（执行上报/派发）
            if (!string.IsNullOrWhiteSpace(station))
            {
                // A single station must match 处理站点 exactly; a comma list is not split here.
                sql += string.Format(" and 处理站点 = '{0}'", station);
            }
            // Unlike the other builders, this check does not depend on station, so the 处理站点
            // equality and the 上报站点 LIKE group can apply together.
            if (!String.IsNullOrEmpty(sameStation) && sameStation == "1" && !String.IsNullOrEmpty(userID))
            {
                var getMe = WorkFlowManageOper.GetStation(userID);
                if (getMe.getMe.Count > 0)
                {
                    List<string> stations = new List<string>();
                    getMe.getMe.ForEach(s => { stations.Add("上报站点 LIKE '%," + s + ",%'"); });
                    sql += " AND (" + String.Join(" OR ", stations) + ")";
                }
            }
            //过滤业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            //过滤事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            //按输入信息（编号\上报人名称\上报人部门）模糊查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Only the event number and the summary columns use LIKE here; reporter name and
                // department must equal the text exactly.
                var filter = " and (事件编号 like '%{0}%' or 上报人名称 = '{0}' or 上报人部门 = '{0}'";
                for (int i = 0; i < maxSummary; i++)
                {
                    filter += " or 摘要" + i + " like '%{0}%'";
                }
                filter += ")";
                sql += string.Format(filter, eventInfo);
            }
            //按事件名称查询
            if (!string.IsNullOrEmpty(eventName))
            {
                // A single event name is matched exactly; commas are not treated as separators.
                sql += string.Format(" and 事件名称 = '{0}'", eventName);
            }
            //按上报人部门查询
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql += string.Format(" and 上报人部门 = '{0}'", reportDepart);
            }
            //按上报人查询
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += string.Format(" and 上报人名称 = '{0}'", reporter);
            }
            //按上报时间查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // TryParse leaves DateTime.MinValue when a date cannot be parsed. The end bound
                // moves one day forward and both bounds are exclusive, so all of the dateTo day is
                // covered, while a record stamped exactly at dateFrom is excluded.
                // DateTime.ToString() writes the values in the current culture's format.
                DateTime dtBegin = new DateTime();
                DateTime dtEnd = new DateTime();
                DateTime.TryParse(dateFrom, out dtBegin);
                DateTime.TryParse(dateTo, out dtEnd);
                dtEnd = dtEnd.AddDays(1);
                sql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", dtBegin.ToString(), dtEnd.ToString());
            }
            //强制过滤掉已删除工单
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 获取工单事件列表SQL（无流程，不限+状态）(手机端)
        /// </summary>
        /// <param name="sysType">要获取的事件权限</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">编号\上报人名称\上报人部门</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人名称</param>
        /// <param name="dateFrom">上报开始日期</param>
        /// <param name="dateTo">上报结束日期</param>
        /// <param name="sameStation">是否过滤出同一个站点及下级的记录</param>
        /// <returns>SQL</returns>
        public static string GetEventOverviewNoFlowSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            sysType = EscapeSqlLiteral(sysType);
            businessType = EscapeSqlLiteral(businessType);
            eventState = EscapeSqlLiteral(eventState);
            eventName = EscapeSqlLiteral(eventName);
            eventInfo = EscapeSqlLiteral(eventInfo);
            reportDepart = EscapeSqlLiteral(reportDepart);
            reporter = EscapeSqlLiteral(reporter);
            // Configuration lookup identical to the mobile variant: 是否发起 0 or 2, reported, and the
            // sysType permission rule.
            string sql = @"select t3.* 
                               from 工单事件配置表 t3
                               where (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                }
            }
            // An empty configuration set again yields "", not a query.
            System.Data.DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            int maxSummary = 0;
            foreach (System.Data.DataRow row in dt.Rows)
            {
                int num = row["摘要字段"].ToString().Split(',').Length;
                maxSummary = Math.Max(num, maxSummary);
            }
            // Same aliased column list as the subprocess builder but without the {0} slot, so
            // 路径位置, 区域位置 and 工单号 are not selected.
            sql = "select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号,事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                System.Data.DataRow row = dt.Rows[i];
                string[] summaryCols = row["摘要字段"].ToString().Split(',');
                //extra col
                string sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());

                if (summaryCols.Length > 0)
                    sql2 += string.Format(" and 字段名 in ({0})", string.Join(",", summaryCols.Select(a => string.Format("'{0}'", a))));
                System.Data.DataTable dt2 = DatabaseHelper.Instance.ExecuteDataTable(sql2);
                // Same slot filling as the subprocess builder: '' for missing or unmatched summary
                // fields, style 20 for date types and varchar(500) otherwise.
                for (int j = 0; j < maxSummary; j++)
                {
                    bool isAppend = false;
                    if (summaryCols.Length <= j || summaryCols[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dt2.Rows.Count; k++)
                        {
                            if (dt2.Rows[k]["字段名"].ToString().Equals(summaryCols[j]))
                            {
                                if (dt2.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dt2.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryCols[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryCols[j] + ") as 摘要" + j;
                                }
                                isAppend = true;
                                break;
                            }
                        }
                        if (!isAppend)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }

                sql += " from " + row["事件主表"].ToString();

                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }

                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号,事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // The raw status 事件状态2 is mapped to a two-state view: 待处理 becomes 未关闭, 已处理 becomes
            // 已关闭, 无效 stays 无效, and anything else, null included, becomes 未关闭. The eventState
            // filter below compares against these mapped values.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报
                ,CASE WHEN (T.事件状态2 = '待处理') THEN '未关闭' WHEN T.事件状态2='已处理' THEN '已关闭' WHEN T.事件状态2='无效' THEN '无效' ELSE '未关闭' END as 事件状态 
                from (" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            //过滤事件
            sql += " where 1=1 ";

            //过滤站点（执行上报/派发）
            if (!string.IsNullOrWhiteSpace(station))
            {
                // There is no 处理站点 branch here. A non-blank station only enables the 上报站点 match,
                // which also needs sameStation = "1" and a userID.
                if (!String.IsNullOrEmpty(sameStation) && sameStation == "1" && !String.IsNullOrEmpty(userID))
                {
                    var getMe = WorkFlowManageOper.GetStation(userID);
                    if (getMe.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        getMe.getMe.ForEach(s => { stations.Add("上报站点 LIKE '%," + s + ",%'"); });
                        sql += " AND (" + String.Join(" OR ", stations) + ")";
                    }
                }
            }
            //过滤业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            //过滤事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a))));
            }
            //按输入信息（编号\上报人名称\上报人部门）模糊查询
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Same mixed matching as the mobile variant: LIKE on the event number and
                // summaries, exact on reporter name and department.
                var filter = " and (事件编号 like '%{0}%' or 上报人名称 = '{0}' or 上报人部门 = '{0}'";
                for (int i = 0; i < maxSummary; i++)
                {
                    filter += " or 摘要" + i + " like '%{0}%'";
                }
                filter += ")";
                sql += string.Format(filter, eventInfo);
            }
            //按事件名称查询
            if (!string.IsNullOrEmpty(eventName))
            {
                // Unlike the mobile variant, a comma list of event names is split into an IN list.
                sql += string.Format(" and 事件名称  in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a))));           
            }
            //按上报人部门查询
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql += string.Format(" and 上报人部门 = '{0}'", reportDepart);
            }
            //按上报人查询
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += string.Format(" and 上报人名称 = '{0}'", reporter);
            }
            //按上报时间查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Same date handling as the mobile variant: exclusive bounds, the end bound pushed
                // to the next day, and unparseable text becomes DateTime.MinValue.
                DateTime dtBegin = new DateTime();
                DateTime dtEnd = new DateTime();
                DateTime.TryParse(dateFrom, out dtBegin);
                DateTime.TryParse(dateTo, out dtEnd);
                dtEnd = dtEnd.AddDays(1);
                sql += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}'", dtBegin.ToString(), dtEnd.ToString());
            }
            //强制过滤掉已删除工单
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
    }
}
