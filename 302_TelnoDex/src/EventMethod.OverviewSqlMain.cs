/*
 * Builds SQL Server query text for event overview lists, returned as text for the caller to run.
 * Each public builder first reads matching rows of 工单事件配置表, then joins one SELECT per configured
 * main table (事件主表) into a UNION ALL. Every branch is padded so they all expose the same columns.
 * While composing, each builder runs the configuration and column-existence queries through
 * DatabaseHelper. It returns an empty string when no configuration row matches. The union is
 * wrapped in a join back to 工单事件配置表 and narrowed by the caller's filters on the outer result.
 * GetEventEditOverviewSqlMain alone can also apply per-column filters, using QuoteColumnName and
 * ToFilterOperator to shape each filter's column and operator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using CityServerServicesIIS;
using System.Timers;
using System.Runtime.Serialization.Json;
using Peldavia.MapgisCity.Service.EntLib.EvLoadlogService;
using IPrivateAPI.EvLoadlogService;
using Robot;
using DBTool = CityServer.Lawer.DBTool;


namespace TelnoDex
{
    public partial class EventMethod
    {

        /// <summary>
        /// 将列名作为标识符引用
        /// </summary>
        internal static string QuoteColumnName(string name)
        {
            // Null is treated as empty, surrounding whitespace is trimmed, and every ']' is
            // doubled before the name is wrapped in brackets, so the name stays one bracketed
            // identifier. For example, " a]b " becomes "[a]]b]" and null becomes "[]".
            return "[" + (name ?? "").Trim().Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 校验过滤条件的比较运算符
        /// </summary>
        internal static string ToFilterOperator(string op)
        {
            // Only these comparison operators may reach the generated WHERE clause; anything else
            // is rejected below.
            string[] operators = { "=", "<>", "!=", ">", "<", ">=", "<=", "like", "not like" };
            // Runs of spaces, tabs and line breaks collapse to single spaces, so "NOT \t  LIKE"
            // becomes "NOT LIKE" before the list check. Null or all-blank input becomes an empty
            // string, which fails the check.
            string value = string.Join(" ", (op ?? "").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
            // The match ignores case, and the normalized text keeps the caller's casing. "Like"
            // passes and is returned as "Like".
            if (!operators.Contains(value, StringComparer.OrdinalIgnoreCase))
            {
                // The exception propagates out of GetEventEditOverviewSqlMain, so no SQL text is
                // produced for a request with an unsupported operator.
                throw new ArgumentException("不支持的过滤条件: " + op);
            }
            return value;
        }

        /// <summary>
        /// 子流程事件 获取子流程事件列表  GetEventOverviewSqlMainForSonFlow 
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统(业务系统、工程管理、巡检系统，默认传业务系统)</param>
        /// <param name="station">站点 多个站点用逗号分割</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">多个状态用逗号分割</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报人部门，多个值用逗号分割</param>
        /// <param name="reporter">上报人名称</param>
        /// <param name="dateFrom">上报日期起</param>
        /// <param name="dateTo">上报日期止</param>
        /// <param name="sameStation">"1"为获取同站点及子站点事件；"0"或其它，查询站点事件</param>
        /// <param name="outerCaseNo">工程编号</param>
        /// <returns></returns>
        public static string GetEventOverviewSqlMainForSonFlow(string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "",
            string dateTo = "", string sameStation = "", string outerCaseNo = "")
        {
            // Only configuration rows flagged 是否上报 = 1 become union branches in this builder. The
            // other two builders read every configuration row.
            string sql = @"select t3.* from 工单事件配置表 t3 where 
                            t3.是否上报 = 1";

            // Filtering the configuration rows here means a business type with no configuration
            // contributes no branch at all. The same filter is applied again on the outer query
            // further down.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName)) {
                // At this stage the event name is compared as one whole string. The later outer
                // filter splits it on commas.
                sql += " and 事件名称='" + EscapeSqlValue(eventName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {

                // 业务系统 and 巡检系统 both drop configurations whose 事件权限 contains ",工程管理". Any other
                // value, including 工程管理 itself, keeps only configurations whose 事件权限 contains
                // ",<sysType>". For example, sysType "工程管理" adds like '%,工程管理%'.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }
            // This configuration query runs immediately. Its rows decide which main tables appear
            // in the union and in what order.
            var table = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // With no configuration rows there is nothing to union, so callers receive an empty
            // string instead of SQL.
            if (table == null || table.Rows.Count == 0)
            {
                return "";
            }

            // The widest 摘要字段 list decides how many 摘要N columns every branch must emit, so the
            // UNION ALL branches line up. For example, lists "a,b,c" and "d" give 3. An empty list
            // still counts as 1, because splitting "" yields one empty entry.
            int MaxAbstrateCount = 0;
            foreach (DataRow row in table.Rows)
            {
                int thisCount = row["摘要字段"].ToString().Split(',').Length;
                MaxAbstrateCount = Math.Max(thisCount, MaxAbstrateCount);
            }


            // The {0} placeholder after 事件编号 is filled per branch with the three optional columns
            // built below. The same column list is repeated for each later union branch.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            // 工程编号 is added to every branch, which is what lets the outerCaseNo filter at the end
            // refer to it.
            string strExtraColumns = ",工程编号";
            // Only the first configuration row's main table is checked for 工单编号. When it has one,
            // every branch selects 工单编号, so each main table in the union needs that column.
            string EventTableName = DBTool.ToString(table.Rows[0]["事件主表"]);

            string strColumnName = "";
            if (DatabaseHelper.Instance.ExistColumn(EventTableName, "工单编号", out strColumnName))
            {
                strExtraColumns += ",工单编号";
            }
            sql += strExtraColumns;

            List<string> otherselectstr = new List<string>();
            List<string> otherselectstr2 = new List<string>();

            // Each configuration row produces one SELECT over its own main table, in the order
            // returned by the configuration query.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow r = table.Rows[i];
                string[] abstracts = r["摘要字段"].ToString().Split(',');
                // Joining the field configuration with information_schema.columns gives each
                // configured field's real DATA_TYPE, which decides how it is converted to text
                // below.
                string sqlabstract = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", r["事件主表"].ToString());

                if (abstracts.Length > 0)
                {
                    // Abstract entries go in exactly as split, with no trimming. An entry like "
                    // b" from "a, b" therefore won't match 字段名 and becomes an empty column.
                    sqlabstract += string.Format(" and 字段名 in ({0})", string.Join(",", abstracts.Select(a => string.Format("'{0}'", a))));
                }
                var checkTable = DatabaseHelper.Instance.ExecuteDataTable(sqlabstract);

                // Positions past this row's own list are filled with '' so the branch still has
                // exactly MaxAbstrateCount abstract columns. For example, with a maximum of 3 and
                // the list "d", this branch emits d, '' and ''.
                for (int j = 0; j < MaxAbstrateCount; j++)
                {
                    bool bAdd = false;
                    // A missing position, or an empty entry from a blank or doubled comma, gives
                    // an empty abstract column without looking up the field.
                    if (abstracts.Length <= j || abstracts[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }

                    for (int z = 0; z < checkTable.Rows.Count; z++)
                    {
                        if (checkTable.Rows[z]["字段名"].ToString().Equals(abstracts[j]))
                        {
                            // datetime and date values use SQL Server style 20, which gives text
                            // like "2020-01-31 08:00:00" for datetime. Other types, including
                            // datetime2, take the plain conversion in the else branch.
                            if (checkTable.Rows[z]["DATA_TYPE"].ToString().Equals("datetime") || checkTable.Rows[z]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql += ", convert(varchar(500)," + abstracts[j] + ",20) as 摘要" + j + "";
                            }
                            else
                            {
                                sql += ", convert(varchar(500)," + abstracts[j] + ") as 摘要" + j + "";

                            }
                            bAdd = true;
                            break;
                        }
                    }
                    // A configured abstract field with no matching row in checkTable (not
                    // registered for this table, or no such column) still yields an empty column,
                    // so the branch keeps its width.
                    if (!bAdd)
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }

                
                string strAddColumn = "";
                
                // Each main table may or may not have these three columns. A missing one is
                // replaced by an empty literal under the same alias, so every branch keeps the
                // same shape.
                foreach (string columnName in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    string strExistColumnName = "";

                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(r["事件主表"]), columnName, out strExistColumnName))
                    {
                        strAddColumn += "," + columnName;
                    }
                    else
                    {
                        strAddColumn += ",'' as " + columnName + "";
                    }
                }
                // Only the most recently appended branch still contains {0}, because earlier
                // branches were formatted in previous iterations. This call therefore fills just
                // the current branch's placeholder.
                sql = string.Format(sql, strAddColumn);

                // The table name comes straight from the configuration row's 事件主表 value.
                sql += " from " + r["事件主表"].ToString() + " with(nolock) ";

                // When IsMultEventCommonTable returns true, each branch is limited to rows whose
                // 事件名称 equals its own configuration row's name. Otherwise the branch takes every
                // row of its main table.
                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + r["事件名称"].ToString() + "'";

                }
                // Stopping after the last row keeps a dangling "union all" off the end of the
                // statement.
                if (i + 1 >= table.Rows.Count)
                {
                    break;
                }
                // The next branch starts with a fresh {0} placeholder and the same extra columns,
                // which the next iteration fills and extends.
                sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除" + strExtraColumns;

            }

            // The union becomes the derived table T. It is joined back to the configuration table
            // so each event row carries its configuration columns.
            string sqlTemplete = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,";

            // Empty literals stand in when the configuration table has no 关联事件 column, so the
            // output always has 关联事件 and 关联字段集.
            string reltabjoin = "'' as 关联事件,'' as 关联字段集";
            // The check looks at the columns of the configuration result set read earlier, so the
            // real join columns are used only when that table has them.
            if (table.Columns.Contains("关联事件"))
            {
                reltabjoin = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // 事件状态2 is renamed back to 事件状态 here, so the outer filters and callers see 事件状态. Each
            // event row is paired with every configuration row that has the same 事件名称.
            sqlTemplete = sqlTemplete + reltabjoin + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";


            sql = sqlTemplete;

            // The constant true condition lets every following filter start with " and", whichever
            // ones are present.
            sql += " where 1=1 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station filter applies only when station is non-blank. If sameStation is "1"
                // and a user ID is given, the station text is not used; the user's own stations
                // from WorkFlowManageOper.GetStation are matched against 上报站点 instead.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    var stationIds = WorkFlowManageOper.GetStation(userID, "", "");
                    // If the user has no stations, no station condition is added at all, so events
                    // from every station remain.
                    if (stationIds.getMe.Count > 0)
                    {
                        var stations = new List<string>();
                        stationIds.getMe.ForEach(s => {
                            // Each station must appear between commas inside 上报站点. For example,
                            // station "S1" matches ",S0,S1," but not "S1" stored without its
                            // surrounding commas.
                            stations.Add("上报站点 LIKE '%," + EscapeSqlValue(s) + ",%'");
                        });
                        sql = sql + " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Otherwise 处理站点 must equal one of the comma-separated station values exactly.
                    sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
                }

            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + " and 业务类型 in (" + String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // This compares against 事件状态, the alias made from 事件状态2 in the wrapper.
                sql = sql + " and 事件状态 in (" + String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and then substring-matched against the event number, the
                // reporter, the department and every abstract column.
                eventInfo = eventInfo.Trim();
                string templete = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                // Every 摘要0 to 摘要(MaxAbstrateCount-1) exists in each branch, so each one can be
                // searched. With a maximum of 2, the condition ends with "or 摘要0 like … or 摘要1
                // like …)".
                for (int i = 0; i < MaxAbstrateCount; i++)
                {
                    templete += " or 摘要" + i + " like '%{0}%'";
                }
                templete += ")";
                // All the {0} markers in the template receive the same escaped keyword in one
                // Format call.
                sql += string.Format(templete, EscapeSqlValue(eventInfo));
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                // Unlike the configuration stage above, this filter splits eventName on commas and
                // accepts any listed name.
                sql = sql + " and 事件名称 in (" + String.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + " and 上报人部门 in (" + String.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }

            if (!string.IsNullOrEmpty(reporter))
            {
                // Only one reporter name is accepted here, compared by equality.
                sql = sql + " and 上报人名称 = '" + EscapeSqlValue(reporter) + "'";
            }

            // The date range applies only when both ends are given, and both bounds are inclusive.
            // The text is passed to SQL as given.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql = sql + " and 上报时间 >= '" + EscapeSqlValue(dateFrom) + "' and 上报时间 <= '" + EscapeSqlValue(dateTo) + "'";
            }

            // Rows marked deleted are excluded. A null 是否删除 counts as not deleted.
            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";

            if (!string.IsNullOrWhiteSpace(outerCaseNo))
            {
                // The project number filter works because 工程编号 was added to every branch above.
                sql = sql + " and 工程编号='" + EscapeSqlValue(outerCaseNo) + "'";
            }

            // The returned text has not been run. Callers run or page it themselves, and must
            // handle the empty string returned when there is no configuration.
            return sql;
        }

        /// <summary>
        /// 事件总览sql - 主体部分，用于前台的查询和下载
        /// </summary>
        /// <param name="userID">userid</param>
        /// <param name="sysType">系统(业务系统、工程管理、巡检系统，默认传业务系统)</param>
        /// <param name="station">站点 多个站点用逗号分割</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">多个状态用逗号分割</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报人部门，多个值用逗号分割</param>
        /// <param name="reporter">上报人名称，多个值用逗号分割</param>
        /// <param name="dateFrom">上报日期起</param>
        /// <param name="dateTo">上报日期止</param>
        /// <param name="sameStation">"1"为获取同站点及子站点事件；"0"或其它，查询站点事件</param>
        /// <returns></returns>
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // Unlike the sub-flow builder, every configuration row may become a branch here,
            // whatever its 是否上报 value.
            string sql = @"select t3.* from 工单事件配置表 t3 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // Here the event names are split on commas at the configuration stage, so each
                // listed name can keep its own branch.
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }


            // The system-type rule matches the sub-flow builder: 业务系统 and 巡检系统 exclude ",工程管理"
            // permissions, and any other value requires ",<sysType>" in 事件权限.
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
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }

            var table = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // No matching configuration means no union can be built, so an empty string is
            // returned.
            if (table == null || table.Rows.Count == 0)
            {
                return "";
            }

            // The widest abstract list sets how many 摘要N columns every branch emits. An empty list
            // still counts as one.
            int MaxAbstrateCount = 0;
            foreach (DataRow row in table.Rows)
            {
                int thisCount = row["摘要字段"].ToString().Split(',').Length;
                MaxAbstrateCount = Math.Max(thisCount, MaxAbstrateCount);
            }


            // Unlike the sub-flow builder, no 工程编号 or 工单编号 columns are added, and each branch ends
            // right after 是否删除 and its abstract columns.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";


            List<string> otherselectstr = new List<string>();
            List<string> otherselectstr2 = new List<string>();

            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow r = table.Rows[i];
                // Entries are used as split, so each must match 字段名 exactly for its value to
                // appear.
                string[] abstracts = r["摘要字段"].ToString().Split(',');
                string sqlabstract = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", r["事件主表"].ToString());

                if (abstracts.Length > 0)
                {
                    sqlabstract += string.Format(" and 字段名 in ({0})", string.Join(",", abstracts.Select(a => string.Format("'{0}'", a))));
                }
                var checkTable = DatabaseHelper.Instance.ExecuteDataTable(sqlabstract);

                for (int j = 0; j < MaxAbstrateCount; j++)
                {
                    bool bAdd = false;
                    // Short or blank abstract lists are padded with '' up to the shared width.
                    if (abstracts.Length <= j || abstracts[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }

                    for (int z = 0; z < checkTable.Rows.Count; z++)
                    {
                        if (checkTable.Rows[z]["字段名"].ToString().Equals(abstracts[j]))
                        {
                            if (checkTable.Rows[z]["DATA_TYPE"].ToString().Equals("datetime") || checkTable.Rows[z]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                // Date-typed abstracts are formatted with style 20. Other types
                                // are converted to varchar(500) directly.
                                sql += ", convert(varchar(500)," + abstracts[j] + ",20) as 摘要" + j + "";
                            }
                            else
                            {
                                sql += ", convert(varchar(500)," + abstracts[j] + ") as 摘要" + j + "";

                            }
                            bAdd = true;
                            break;
                        }
                    }
                    if (!bAdd)
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }

                string strAddColumn = "";

                foreach (string columnName in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    string strExistColumnName = "";

                    // Each of 路径位置, 区域位置 and 工单号 is selected when the main table has it, and
                    // otherwise replaced by an empty literal with the same alias.
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(r["事件主表"]), columnName, out strExistColumnName))
                    {
                        strAddColumn += "," + columnName;
                    }
                    else
                    {
                        strAddColumn += ",'' as " + columnName + "";
                    }
                }
                // Fills only the newest branch's {0}, since earlier branches were already
                // formatted.
                sql = string.Format(sql, strAddColumn);

                sql += " from " + r["事件主表"].ToString() + " with(nolock) ";

                // When true, each branch keeps only the rows whose 事件名称 matches its configuration
                // row.
                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + r["事件名称"].ToString() + "'";

                }
                // Skipping the union text after the last row keeps the statement complete.
                if (i + 1 >= table.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            }

            string sqlTemplete = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,";

            string reltabjoin = "'' as 关联事件,'' as 关联字段集";
            if (table.Columns.Contains("关联事件"))
            {
                reltabjoin = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }


            sqlTemplete = sqlTemplete + reltabjoin + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";


            sql = sqlTemplete;

            // Deleted rows are excluded first here, so the station and other filters all follow
            // with " and".
            sql += " where (是否删除 is null or 是否删除 <> 1) ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // The user's own stations replace the station argument when sameStation is "1" and
                // a user ID is present. If the user has no stations, no station condition is
                // added.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    var stationIds = WorkFlowManageOper.GetStation(userID, "", "");
                    if (stationIds.getMe.Count > 0)
                    {
                        var stations = new List<string>();
                        stationIds.getMe.ForEach(s => {
                            stations.Add("上报站点 LIKE '%," + EscapeSqlValue(s) + ",%'");
                        });
                        sql = sql + " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Each station matches either an exact 处理站点 value or one enclosed in commas
                    // within a list. For example, "A,B" builds "( (处理站点 = 'A' or 处理站点 like
                    // '%,A,%') or (处理站点 = 'B' or 处理站点 like '%,B,%'))".
                    sql += " and (";
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sql = sql + " (处理站点 = '" + EscapeSqlValue(station.Split(',')[i]) + "' or 处理站点 like '%," + EscapeSqlValue(station.Split(',')[i]) + ",%')";
                        // Breaking on the last station keeps a trailing "or" out of the group
                        // before it is closed.
                        if ((i + 1) == station.Split(',').Length)
                        {
                            break;
                        }
                        sql += " or";
                    }
                    sql += ")";
                }
            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + " and 业务类型 in (" + String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql = sql + " and 事件状态 in (" + String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            // The keyword search covers the event number, the reporter, the department and all
            // MaxAbstrateCount abstract columns, each by substring match.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string templete = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < MaxAbstrateCount; i++)
                {
                    templete += " or 摘要" + i + " like '%{0}%'";
                }
                templete += ")";
                sql += string.Format(templete, EscapeSqlValue(eventInfo));
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + " and 事件名称 in (" + String.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + " and 上报人部门 in (" + String.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }

            if (!string.IsNullOrEmpty(reporter))
            {
                // This builder accepts several reporters separated by commas, matching any of
                // them.
                sql = sql + " and 上报人名称 in (" + String.Join(",", reporter.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }

            // Both dates must be present for the inclusive range to be applied.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql = sql + " and 上报时间 >= '" + EscapeSqlValue(dateFrom) + "' and 上报时间 <= '" + EscapeSqlValue(dateTo) + "'";
            }


            // The text is returned unexecuted. An empty string means no configuration row matched.
            return sql;
        }
        /// <summary>
        /// 事件编辑总览 - 主体部分，用于前台的查询和下载
        /// </summary>
        /// <param name="filers">设置过滤器条件</param>
        /// <param name="userID">userid</param>
        /// <param name="sysType">系统(业务系统、工程管理、巡检系统，默认传业务系统)</param>
        /// <param name="station">站点 多个站点用逗号分割</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">多个状态用逗号分割</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报人部门，多个值用逗号分割</param>
        /// <param name="reporter">上报人名称</param>
        /// <param name="dateFrom">上报日期起</param>
        /// <param name="dateTo">上报日期止</param>
        /// <param name="sameStation">"1"为获取同站点及子站点事件；"0"或其它，查询站点事件</param>
        /// <returns></returns>
        public static string GetEventEditOverviewSqlMain(List<FilerParam> filers, string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // The configuration query has the same shape as GetEventOverviewSqlMain, and every
            // configuration row is eligible regardless of 是否上报.
            string sql = @"select t3.* from 工单事件配置表 t3 where 1=1 ";

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }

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
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }

            // The configuration rows decide the union branches and the abstract width, as in the
            // other builders.
            var table = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (table == null || table.Rows.Count == 0)
            {
                return "";
            }

            // For example, abstract lists "x,y" and "" give a width of 2, and the second branch
            // emits two empty abstract columns.
            int MaxAbstrateCount = 0;
            foreach (DataRow row in table.Rows)
            {
                int thisCount = row["摘要字段"].ToString().Split(',').Length;
                MaxAbstrateCount = Math.Max(thisCount, MaxAbstrateCount);
            }


            // As in GetEventOverviewSqlMain, no 工程编号 or 工单编号 columns are selected.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";


            List<string> otherselectstr = new List<string>();
            List<string> otherselectstr2 = new List<string>();

            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow r = table.Rows[i];
                string[] abstracts = r["摘要字段"].ToString().Split(',');
                string sqlabstract = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", r["事件主表"].ToString());

                if (abstracts.Length > 0)
                {
                    sqlabstract += string.Format(" and 字段名 in ({0})", string.Join(",", abstracts.Select(a => string.Format("'{0}'", a))));
                }
                var checkTable = DatabaseHelper.Instance.ExecuteDataTable(sqlabstract);

                for (int j = 0; j < MaxAbstrateCount; j++)
                {
                    bool bAdd = false;
                    if (abstracts.Length <= j || abstracts[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }

                    for (int z = 0; z < checkTable.Rows.Count; z++)
                    {
                        if (checkTable.Rows[z]["字段名"].ToString().Equals(abstracts[j]))
                        {
                            // Date-typed abstract fields are rendered with style 20. All other
                            // types are converted to varchar(500) directly.
                            if (checkTable.Rows[z]["DATA_TYPE"].ToString().Equals("datetime") || checkTable.Rows[z]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sql += ", convert(varchar(500)," + abstracts[j] + ",20) as 摘要" + j + "";
                            }
                            else
                            {
                                sql += ", convert(varchar(500)," + abstracts[j] + ") as 摘要" + j + "";

                            }
                            bAdd = true;
                            break;
                        }
                    }
                    if (!bAdd)
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }

                string strAddColumn = "";
                
                foreach (string columnName in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    string strExistColumnName = "";

                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(r["事件主表"]), columnName, out strExistColumnName))
                    {
                        strAddColumn += "," + columnName;
                    }
                    else
                    {
                        strAddColumn += ",'' as " + columnName + "";
                    }
                }
                // Fills the {0} of the branch just appended. Earlier branches were formatted in
                // previous iterations.
                sql = string.Format(sql, strAddColumn);

                sql += " from " + r["事件主表"].ToString() + " with(nolock) ";

                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + r["事件名称"].ToString() + "'";

                }
                // The last branch ends without "union all".
                if (i + 1 >= table.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            }

            string sqlTemplete = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,";

            string reltabjoin = "'' as 关联事件,'' as 关联字段集";
            if (table.Columns.Contains("关联事件"))
            {
                reltabjoin = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            sqlTemplete = sqlTemplete + reltabjoin + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";


            sql = sqlTemplete;

            // The deleted-row condition is added near the end in this builder, after the caller's
            // filters, rather than first.
            sql += " where 1=1 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation "1" and a user ID, the user's stations are matched within 上报站点.
                // Otherwise 处理站点 must equal one of the listed stations.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    var stationIds = WorkFlowManageOper.GetStation(userID, "", "");
                    if (stationIds.getMe.Count > 0)
                    {
                        var stations = new List<string>();
                        stationIds.getMe.ForEach(s => {
                            stations.Add("上报站点 LIKE '%," + EscapeSqlValue(s) + ",%'");
                        });
                        sql = sql + " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
                }
            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + " and 业务类型 in (" + String.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql = sql + " and 事件状态 in (" + String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string templete = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < MaxAbstrateCount; i++)
                {
                    templete += " or 摘要" + i + " like '%{0}%'";
                }
                templete += ")";
                sql += string.Format(templete, EscapeSqlValue(eventInfo));
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + " and 事件名称 in (" + String.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + " and 上报人部门 in (" + String.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";
            }

            if (!string.IsNullOrEmpty(reporter))
            {
                // A single reporter is matched by equality, unlike the comma list accepted by
                // GetEventOverviewSqlMain.
                sql = sql + " and 上报人名称 = '" + EscapeSqlValue(reporter) + "'";
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql = sql + " and 上报时间 >= '" + EscapeSqlValue(dateFrom) + "' and 上报时间 <= '" + EscapeSqlValue(dateTo) + "'";
            }

            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";

            // The per-column filters are available only when exactly one event name is given,
            // because that single name identifies which main table to join. With several names, or
            // none, filers is not read.
            if (!string.IsNullOrEmpty(eventName) && eventName.IndexOf(',') == -1)
            {
                // Looks up the main table for that single event name so its own columns can be
                // filtered.
                string strFindTab = "select 事件主表 from 工单事件配置表 where 事件名称 = '" + EscapeSqlValue(eventName) + "'";
                string TempTabName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strFindTab));
                // The whole overview query becomes t, left-joined to the event's main table on
                // 事件编号, so filters can use any column of that table through t1.
                sql = "select t.* from (" + sql + ") t left join " + TempTabName + " t1 on t.事件编号 = t1.事件编号 where 1=1 ";
                
                // filers must not be null when a single event name is given, because its Count is
                // read here.
                if (filers.Count > 0)
                {
                    for (int i = 0; i < filers.Count; i++)
                    {
                        // Filters with an empty value are skipped. Each remaining one adds
                        // "t1.[column] operator 'value'", and an operator outside the allowed list
                        // throws ArgumentException. For example, a filter with column "状态",
                        // operator "like" and value "%A%" adds " and t1.[状态] like '…'" with the
                        // escaped value.
                        if (!String.IsNullOrEmpty(filers[i].columnValue))
                            sql += " and t1." + QuoteColumnName(filers[i].columnName) + " " + ToFilterOperator(filers[i].columnWhere) + " '" + EscapeSqlValue(filers[i].columnValue) + "'";
                    }
                }

            }

            // Returns the final text, wrapped with the join and filters when a single event name
            // was given.
            return sql;
        }
    }

}
