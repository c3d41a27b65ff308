/*
 * Builds SQL Server query text for event lists. Each builder first reads event configuration rows,
 * then emits one select per configured event table, joined with union all. That union is wrapped
 * as alias T, joined back to 工单事件配置表, and filtered by the arguments. GetEventOverViewBoxSqlMain
 * and GetEventBoxSqlMainNoFlow differ only in which configuration rows they read and in an
 * optional station filter, and both pad summary columns so every branch has the same shape;
 * GetEventBoxSqlNotify picks events through the flow tables and has no summary columns. Building
 * the text also touches the database: configuration and column checks run at once, and
 * InsertColumn may add a 是否删除 column to event tables lacking it. GetEventBoxSql wraps a base query
 * with a station filter, optional paging and ordering, and a left join that lists current handlers
 * of open cases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;

namespace TelnoDex
{
    public partial class EventMethod
    {
        /// <summary>
        /// 获取事件摘要表sql,主要是各事件摘要的并集
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="businessType">业务类型,型如 "1,2"</param>
        /// <param name="eventState">事件状态,型如 "1,2"</param>
        /// <param name="eventName">事件名称,型如 "1,2"</param>
        /// <param name="eventInfo">查询关键字,模糊匹配,匹配字段1.事件编号 2.上报人名称 3.上报人部门 4.各事件摘要字段</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="sysType">系统名称:业务系统|巡检系统|工程系统</param>
        /// <param name="dateFrom">上报时间筛选起始,形如'2018-07-15'</param>
        /// <param name="dateTo">上报时间筛选结束,形如'2018-07-18'</param>
        /// <returns>事件摘要表sql</returns>
        public static string GetEventOverViewBoxSqlMain(string userID, string sysType = "业务系统", string businessType = ""
            , string eventState = "", string eventName = ""
            , string eventInfo = ""
            , string reportDepart = ""
            , string reporter = ""
            , string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "", string timeType = "")
        {

            // Only configuration rows with 是否上报 = 1 are read, and distinct drops duplicated rows;
            // the business and system filters below are appended to this where clause before it
            // runs.
            string sql = @"select distinct * 
                            from 工单事件配置表 where  是否上报 = 1";
            // 业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // businessType is a comma list whose items are quoted and escaped one by one, e.g.
                // "1,2" gives 业务类型 in ('1','2'); items are not trimmed, so "1, 2" yields ' 2'.
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))) + ") ";
            }
            // 系统类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 事件权限 is matched as text where each entry is preceded by a comma. The business
                // and inspection systems both drop events whose 事件权限 contains ',工程管理', 工程管理 keeps
                // only those, and any other value keeps events containing ',' followed by that
                // value.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and 事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                }
            }
            // The configuration query runs now, while the text is being built. With no matching
            // rows the method returns an empty string rather than SQL, so a caller must check for
            // that before executing.
            DataTable eventConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventConfigTable.Rows.Count < 1)
            {
                return "";
            }

            // 摘要字段个数
            int nSummaryCount = 0;
            // nSummaryCount is the largest number of comma-separated entries in any row's 摘要字段.
            // For example, rows holding '名称,地址' and '' count 2 and 1, because Split of an empty
            // string yields one empty item; the maximum is 2.
            foreach (DataRow dr in eventConfigTable.Rows)
            {
                int nLength = dr["摘要字段"].ToString().Split(',').Length;
                nSummaryCount = Math.Max(nLength, nSummaryCount);
            }

            // Select list for the first union branch; {0} is left open after 事件编号 and is later
            // filled per table with the 路径位置, 区域位置 and 工单号 columns or their blanks.
            sql = @"select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            // Collects the event tables that have no 是否删除 column, although every generated branch
            // selects that column.
            List<string> lstNotExitReport = new List<string>();

            //生成获取事件摘要的sql
            for (int i = 0; i < eventConfigTable.Rows.Count; ++i)
            {
                DataRow dr = eventConfigTable.Rows[i];
                string[] summaryArr = dr["摘要字段"].ToString().Split(',');
                // Reads the field configuration of this event's main table, joined to
                // information_schema.columns so that only configured fields that really exist as
                // columns come back, together with their DATA_TYPE.
                string str = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME"
                                        , dr["事件主表"].ToString());
                if (summaryArr.Length != 0)
                {
                    // Narrows the lookup to the field names listed in this row's 摘要字段.
                    str += string.Format(" and 字段名 in ({0})", string.Join(",", summaryArr.Select(a => string.Format("'{0}'", a))));
                }

                DataTable summaryTable = DatabaseHelper.Instance.ExecuteDataTable(str);

                //当前摘要个数小于最大摘要个数时,往后补空列
                for (int j = 0; j < nSummaryCount; ++j)
                {
                    // Emits exactly nSummaryCount columns named 摘要0, 摘要1 and so on for every
                    // branch, because union all needs the same column count in each select. A
                    // position is blank ('') when this row lists fewer fields, the entry is empty,
                    // or the field is not in summaryTable. Example: with nSummaryCount 2 and 摘要字段
                    // '名称', 摘要0 converts 名称 and 摘要1 is ''.
                    bool hasSummary = false;
                    if (summaryArr.Length > j && summaryArr[j] != "")
                    {
                        for (int k = 0; k < summaryTable.Rows.Count; k++)
                        {
                            if (summaryTable.Rows[k]["字段名"].ToString().Equals(summaryArr[j]))
                            {
                                // Only a DATA_TYPE of exactly 'datetime' or 'date' uses convert
                                // style 20, which renders yyyy-mm-dd hh:mi:ss; every other type
                                // uses the default style. Both paths cast to varchar(500), so 摘要
                                // columns have one type across the union.
                                if (summaryTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || summaryTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryArr[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryArr[j] + ") as 摘要" + j;
                                }

                                hasSummary = true;
                                // Stops at the first matching configuration row so each field is
                                // emitted once.
                                break;
                            }
                        }
                        // A listed field that is not both configured and present in the table
                        // still gets a blank column, so later positions do not shift.
                        if (!hasSummary)
                        {
                            sql += ",'' as 摘要" + j;
                        }

                    }
                    else
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }
                string strColumns = "";
                string retcol = "";
                // Each optional column is selected by name when ExistColumn reports it in the main
                // table; otherwise an empty literal with the same alias takes its place, again
                // keeping the branches aligned.
                foreach (string field in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), field, out retcol))
                    {
                        strColumns += "," + field;
                    }
                    else
                    {
                        strColumns += ",'' as " + field;
                    }
                }
                // Fills the single open {0} of the newest branch. Earlier branches were already
                // formatted and carry no placeholder, so each iteration replaces only its own.
                // Example: a table holding only 工单号 gives ,'' as 路径位置,'' as 区域位置,工单号.
                sql = string.Format(sql, strColumns); 
                // Tables without 是否删除 are remembered so the column can be added after the loop;
                // the select text above already names it.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out retcol))
                {
                    lstNotExitReport.Add(dr["事件主表"].ToString());
                }

                // where 1=1 lets every optional condition below begin with and.
                string sqlStr = " from " + dr["事件主表"].ToString() + " where 1=1 ";
                // When IsMultEventCommonTable returns true, several events can share one main
                // table, so this branch keeps only rows whose 事件名称 matches the configuration row.
                if (IsMultEventCommonTable())
                {
                    sqlStr += " and 事件名称 = '" + dr["事件名称"] + "'";
                }
                // The area filter is applied only to events whose 摘要字段 lists 所属区域. The value 空
                // selects rows where 所属区域 is null or zero-length; any other value must match
                // exactly.
                if (!string.IsNullOrEmpty(area) && summaryArr.Contains("所属区域"))
                {
                    if (area == "空")
                        sqlStr += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    else
                        sqlStr += " AND 所属区域='" + EscapeSqlLiteral(area) + "'";
                }
                sql += sqlStr;
                // Breaking on the last row avoids a trailing union all; otherwise the next branch
                // begins with the same select list and a fresh {0}.
                if (i + 1 >= eventConfigTable.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
          
            // Adds an int 是否删除 column to each collected table through InsertColumn. This happens
            // before the returned text is executed, and that text reads 是否删除 from every branch.
            if (lstNotExitReport.Count > 0)
            {
                string strMsg = "";
                bool bIsSuccess = DatabaseHelper.Instance.InsertColumn(lstNotExitReport.ToArray(),new string[] { "是否删除" },new string[]{"int"}, ref strMsg);            
            }
                      
            // When the configuration table has a 关联事件 column, both 关联事件 and 关联字段集 are taken from
            // it; otherwise both are empty literals, so the outer select always exposes these two
            // names. The union is then wrapped as T and joined to 工单事件配置表 on 事件名称, and every later
            // filter refers to T.
            string coulumnStr = "'' as 关联事件,'' as 关联字段集";
            if (eventConfigTable.Columns.Contains("关联事件"))
            {
                coulumnStr = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }           

            // 获取buffer中匹配关键字的数据
            sql = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + coulumnStr + @" 
                from (" + sql + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";
            // 登录用户权限--站点
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Station permission uses the user's station string, which is comma-separated and
                // may carry leading and trailing commas. Each station becomes a LIKE on T.处理站点,
                // and these are ORed. Example: ',A,B,' gives and ( T.处理站点 like '%A%' or T.处理站点
                // like '%B%' ). An empty station string yields a single like '%%', which matches
                // every non-null 处理站点.
                string userStation = FlowMethod.GetUserStationByUserID(userID);
                string[] stations = userStation.TrimStart(',').TrimEnd(',').Split(',');
                List<string> condition = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    condition.Add(" T.处理站点 like '%" + stations[i] + "%' ");
                }
                // string.Join uses "or" with no spaces and relies on the spaces inside each
                // condition.
                sql += "and (" + string.Join("or", condition) + ")";
            }
            // 事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState is a comma list turned into a quoted in list, in the same way as
                // businessType.
                sql += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 关键字
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed, escaped keyword fills every {0} of one OR group covering 事件编号,
                // reporter name, department and each 摘要i column up to nSummaryCount. The 摘要
                // columns are unqualified and resolve to the columns of T.
                eventInfo = eventInfo.Trim();
                string condition = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                for (int i = 0; i < nSummaryCount; ++i)
                {
                    condition += " or 摘要" + i + " like '%{0}%'";
                }
                condition += ")";

                sql += string.Format(condition,
                    EscapeSqlLiteral(eventInfo));
            }
            // 事件名称
            if (!string.IsNullOrEmpty(eventName))
            {
                // This check uses IsNullOrEmpty, so a whitespace-only eventName still produces an
                // in list.
                sql += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 上报人部门
            if (!string.IsNullOrEmpty(reportDepart))
            {
                // Department and reporter are exact matches, unlike the substring keyword search.
                sql += string.Format(" and T.上报人部门 = '{0}'", EscapeSqlLiteral(reportDepart));
            }
            // 上报人
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += string.Format(" and T.上报人名称 = '{0}'", EscapeSqlLiteral(reporter));
            }
            // 事件状态不包含
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                // excludeStates removes states and is ANDed with any eventState in list.
                sql += string.Format(" and T.事件状态 not in ({0}) ",
                    string.Join(",", excludeStates.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 上报时间或者事件结束时间必须大于 起始时间,均指01:00:00
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // TryParse leaves DateTime.MinValue when dateFrom does not parse, and the upper
                // bound comes from ToolMethod.GetRightDateTo. Both bounds are written with
                // DateTime.ToString(), so their text follows the current culture and must be
                // readable by the server.
                DateTime fromTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime toTime = ToolMethod.GetRightDateTo(dateTo);
                // timeType 上报时间 filters on report time; any other value, including empty, filters
                // on 更新时间. Both bounds are inclusive.
                if (timeType == "上报时间")
                    sql += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", fromTime.ToString(), toTime.ToString());
                else
                    sql += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", fromTime.ToString(), toTime.ToString());
            }
            // Rows with 是否删除 = 1 are dropped, and null counts as not deleted, which covers rows in
            // tables where the column was only just added.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }
        
        /// <summary>
        /// 获取没有配置流程的事件mainSql
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="businessType">业务类型,型如 "1,2"</param>
        /// <param name="eventState">事件状态,型如 "1,2"</param>
        /// <param name="eventName">事件名称,型如 "1,2"</param>
        /// <param name="eventInfo">查询关键字,模糊匹配,匹配字段1.事件编号 2.上报人名称 3.上报人部门 4.各事件摘要字段</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="sysType">系统名称:业务系统|巡检系统|工程系统</param>
        /// <param name="dateFrom">上报时间筛选起始,形如'2018-07-15'</param>
        /// <param name="dateTo">上报时间筛选结束,形如'2018-07-18'</param>
        /// <returns>事件摘要表sql</returns>
        public static string GetEventBoxSqlMainNoFlow(string userID, string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "", string timeType = "")
        {
            // Delegates to the overload that also takes a station, passing an empty station so
            // that overload adds no station filter.
            return GetEventBoxSqlMainNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "", area, timeType, "");
        }

        /// <summary>
        /// 获取没有配置流程的事件mainSql
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="businessType">业务类型,型如 "1,2"</param>
        /// <param name="eventState">事件状态,型如 "1,2"</param>
        /// <param name="eventName">事件名称,型如 "1,2"</param>
        /// <param name="eventInfo">查询关键字,模糊匹配,匹配字段1.事件编号 2.上报人名称 3.上报人部门 4.各事件摘要字段</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="sysType">系统名称:业务系统|巡检系统|工程系统</param>
        /// <param name="dateFrom">上报时间筛选起始,形如'2018-07-15'</param>
        /// <param name="dateTo">上报时间筛选结束,形如'2018-07-18'</param>
        /// <param name="station">处理站点</param>
        /// <returns>事件摘要表sql</returns>
        public static string GetEventBoxSqlMainNoFlow(string userID, string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "", string timeType = "", string station = "")
        {
            // Picks configuration rows whose 事件名称 has no entry in 工单事件流程配置表, meaning events
            // without a configured flow; unlike the overview builder, it does not require 是否上报 =
            // 1.
            string sql = "select distinct * from 工单事件配置表 where 事件名称 not in (select 事件名称 from 工单事件流程配置表) ";
            // 业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))) + ") ";
            }
            // 系统类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Same 事件权限 matching as the overview builder: the business and inspection systems
                // exclude ',工程管理', and other values require ',' followed by the value.
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and 事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and 事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                }
            }
            // Returns an empty string when no flow-less event passes the filters.
            DataTable eventConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventConfigTable.Rows.Count < 1)
            {
                return "";
            }

            // 摘要字段个数
            int nSummaryCount = 0;
            // The widest 摘要字段 list decides how many 摘要 columns every branch carries.
            foreach (DataRow dr in eventConfigTable.Rows)
            {
                int nLength = dr["摘要字段"].ToString().Split(',').Length;
                nSummaryCount = Math.Max(nLength, nSummaryCount);
            }

            sql = @"select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            List<string> lstNotExitReport = new List<string>();
            //生成获取事件摘要的sql
            for (int i = 0; i < eventConfigTable.Rows.Count; ++i)
            {
                DataRow dr = eventConfigTable.Rows[i];
                string[] summaryArr = dr["摘要字段"].ToString().Split(',');
                string str = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME"
                                        , dr["事件主表"].ToString());
                if (summaryArr.Length != 0)
                {
                    str += string.Format(" and 字段名 in ({0})", string.Join(",", summaryArr.Select(a => string.Format("'{0}'", a))));
                }

                DataTable summaryTable = DatabaseHelper.Instance.ExecuteDataTable(str);

                //当前摘要个数小于最大摘要个数时,往后补空列
                for (int j = 0; j < nSummaryCount; ++j)
                {
                    // Fills or pads 摘要0 to 摘要(n-1) for this table the same way as the overview
                    // builder, so the union branches line up.
                    bool hasSummary = false;
                    if (summaryArr.Length > j && summaryArr[j] != "")
                    {
                        for (int k = 0; k < summaryTable.Rows.Count; k++)
                        {
                            if (summaryTable.Rows[k]["字段名"].ToString().Equals(summaryArr[j]))
                            {
                                if (summaryTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || summaryTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += ", convert(varchar(500)," + summaryArr[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sql += ", convert(varchar(500)," + summaryArr[j] + ") as 摘要" + j;
                                }

                                hasSummary = true;
                                break;
                            }
                        }
                        if (!hasSummary)
                        {
                            sql += ",'' as 摘要" + j;
                        }

                    }
                    else
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }
                string strColumns = "";
                string retcol = "";
                foreach (string field in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), field, out retcol))
                    {
                        strColumns += "," + field;
                    }
                    else
                    {
                        strColumns += ",'' as " + field;
                    }
                }
                // Replaces this branch's own {0} with the three optional columns or their blanks.
                sql = string.Format(sql, strColumns);
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out retcol))
                {
                    lstNotExitReport.Add(dr["事件主表"].ToString());
                }
                

                string sqlStr = " from " + dr["事件主表"].ToString() + " where 1=1 ";
                // Restricts shared main tables to this configuration row's event when
                // IsMultEventCommonTable is true.
                if (IsMultEventCommonTable())
                {
                    sqlStr += " and 事件名称 = '" + dr["事件名称"] + "'";
                }
                if (!string.IsNullOrEmpty(area) && summaryArr.Contains("所属区域"))
                {
                    if (area == "空")
                        sqlStr += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    else
                        sqlStr += " AND 所属区域='" + EscapeSqlLiteral(area) + "'";
                }
                sql += sqlStr;
                // The last row ends the union without a trailing union all.
                if (i + 1 >= eventConfigTable.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
           
            // Missing 是否删除 columns are added before the text is returned to the caller.
            if (lstNotExitReport.Count > 0)
            {
                string strMsg = "";
                bool bIsSuccess = DatabaseHelper.Instance.InsertColumn(lstNotExitReport.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref strMsg);
            }


            // Keeps 关联事件 and 关联字段集 present in the outer select whether or not the configuration
            // table has them.
            string coulumnStr = "'' as 关联事件,'' as 关联字段集";
            if (eventConfigTable.Columns.Contains("关联事件"))
            {
                coulumnStr = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // 获取buffer中匹配关键字的数据
            sql = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + coulumnStr + @" 
                from (" + sql + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";
            // 登录用户权限--站点
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Same OR group of station LIKEs built from FlowMethod.GetUserStationByUserID,
                // limiting rows to the user's stations.
                string userStation = FlowMethod.GetUserStationByUserID(userID);
                string[] stations = userStation.TrimStart(',').TrimEnd(',').Split(',');
                List<string> condition = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    condition.Add(" T.处理站点 like '%" + stations[i] + "%' ");
                }
                sql += "and (" + string.Join("or", condition) + ")";
            }
            // 事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 关键字
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string condition = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                for (int i = 0; i < nSummaryCount; ++i)
                {
                    condition += " or 摘要" + i + " like '%{0}%'";
                }
                condition += ")";

                sql += string.Format(condition,
                    EscapeSqlLiteral(eventInfo));
            }
            // 事件名称
            if (!string.IsNullOrEmpty(eventName))
            {
                sql += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 上报人部门
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql += string.Format(" and T.上报人部门 = '{0}'", EscapeSqlLiteral(reportDepart));
            }
            // 上报人
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += string.Format(" and T.上报人名称 = '{0}'", EscapeSqlLiteral(reporter));
            }
            // 事件状态不包含
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                sql += string.Format(" and T.事件状态 not in ({0}) ",
                    string.Join(",", excludeStates.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 上报时间或者事件结束时间必须大于 起始时间, 均指01:00:00
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fromTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                // Same date window as the overview builder: 上报时间 when timeType asks for it,
                // otherwise 更新时间, with inclusive bounds.
                DateTime toTime = ToolMethod.GetRightDateTo(dateTo);
                if (timeType == "上报时间")
                    sql += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", fromTime.ToString(), toTime.ToString());
                else
                    sql += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", fromTime.ToString(), toTime.ToString());
            }
            // Filter specific to this overload: a substring LIKE on T.处理站点 that is ANDed with the
            // user's station permission clause.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += " and T.处理站点 like '%" + EscapeSqlLiteral(station) + "%'";
            }
            // Soft-deleted rows are excluded here as well; null counts as not deleted.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 新通知事件摘要,更新时间为改变为流程状态的UPDATETIME
        /// </summary>
        /// <param name="userID">用户id</param>
        /// <param name="businessType">业务类型,型如 "1,2"</param>
        /// <param name="eventState">事件状态,型如 "1,2"</param>
        /// <param name="eventName">事件名称,型如 "1,2"</param>
        /// <param name="eventInfo">查询关键字,模糊匹配,匹配字段1.事件编号 2.上报人名称 3.上报人部门 4.各事件摘要字段</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="sysType">系统名称:业务系统|巡检系统|工程系统</param>
        /// <param name="dateFrom">上报时间筛选起始,形如'2018-07-15'</param>
        /// <param name="dateTo">上报时间筛选结束,形如'2018-07-18'</param>
        /// <returns>事件摘要表sql</returns>
        public static string GetEventBoxSqlNotify(string userID, string sysType = "业务系统", string businessType = ""
              , string eventState = "", string eventName = ""
            , string eventInfo = ""
            , string reportDepart = ""
            , string reporter = ""
            , string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "")
        {
            // 同时配置工单表和流程表的事件才显示 状态是 【流程】
            string sql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1";
            
            // With a userID, an inner join to FLOW_USER_ROLE keeps purviews whose 机构ID belongs to
            // one of the user's roles, plus purviews whose 机构ID is 1 for any user; events reached
            // by no such purview drop out.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += string.Format(" join FLOW_USER_ROLE userRole on ((purview.机构ID = userRole.机构ID and userRole.用户ID='{0}') or purview.机构ID = 1)", EscapeSqlLiteral(userID));
            }
            // 业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // The text so far ends in a join's ON clause, so this condition and the 事件权限
                // condition extend that ON clause: t3's without a userID, FLOW_USER_ROLE's with
                // one. With inner joins, the effect matches a where filter.
                sql += " and t3.业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))) + ") ";
            }
            // 系统类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // The 事件权限 rules match the other builders but qualify the column as t3 because
                // several tables are joined.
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
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                }
            }
            // Returns an empty string when the flow tables yield no event.
            DataTable eventConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventConfigTable.Rows.Count < 1)
            {
                return "";
            }
            // Notification branches select only fixed columns, with no summary or optional
            // columns, so no padding or {0} placeholder is needed.
            sql = @"select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            //生成获取事件摘要的sql
            for (int i = 0; i < eventConfigTable.Rows.Count; ++i)
            {
                DataRow dr = eventConfigTable.Rows[i];
                // There is no where 1=1 in these branches, so the event-name restriction opens its
                // own where clause.
                sql += " from " + dr["事件主表"].ToString();
                if (IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + dr["事件名称"] + "'";
                }
                // The last row ends the union without a trailing union all.
                if (i + 1 >= eventConfigTable.Rows.Count)
                {
                    break;
                }
                sql += " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }

            // 获取buffer中匹配关键字的数据
            sql = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报
                from (" + sql + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1";
            // 登录用户权限--站点
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // Builds the station OR group by hand: Trim(',') strips the outer commas and the
                // loop puts ' or' between items, so ',A,B,' yields ( T.处理站点 like '%A%' or T.处理站点
                // like '%B%').
                string userStation = FlowMethod.GetUserStationByUserID(userID);
                userStation = userStation.Trim(',');
                sql += " and (";
                for (int i = 0; i < userStation.Split(',').Length; i++)
                {
                    sql += " T.处理站点 like '%" + userStation.Split(',')[i] + "%'";
                    if (i + 1 == userStation.Split(',').Length)
                    {
                        break;
                    }
                    sql += " or";
                }
                sql += ")";
            }

            // 事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 事件名称
            if (!string.IsNullOrEmpty(eventName))
            {
                sql += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 上报人部门
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql += string.Format(" and T.上报人部门 = '{0}'", EscapeSqlLiteral(reportDepart));
            }
            // 上报人
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += string.Format(" and T.上报人名称 = '{0}'", EscapeSqlLiteral(reporter));
            }
            // 事件状态不包含
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                sql += string.Format(" and T.事件状态 not in ({0}) ",
                    string.Join(",", excludeStates.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            // 上报时间或者事件结束时间必须大于 起始时间, 均指01:00:00
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // A date that does not parse leaves DateTime.MinValue. One day is added to toTime
                // and both bounds are exclusive, so a dateTo given as a bare date covers that
                // whole day; only 更新时间 is filtered here.
                DateTime fromTime = new DateTime();
                DateTime toTime = new DateTime();
                DateTime.TryParse(dateFrom, out fromTime);
                DateTime.TryParse(dateTo, out toTime);
                toTime = toTime.AddDays(1); // 截至时间需要加一天
                sql += string.Format(" and T.更新时间 > '{0}' and T.更新时间 < '{1}'", fromTime.ToString(), toTime.ToString());
            }
            // Soft-deleted rows are excluded, with null counting as not deleted.
            sql += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sql;
        }



        /// <summary>
        /// Builds the full event list query in this order: base text from GetEventBoxSqlMain, an
        /// optional exact station filter, optional paging, a left join that adds handler text, and
        /// finally the ordering.
        /// </summary>
        public static string GetEventBoxSql(string userID, string sysType = "业务系统", string businessType = ""
               , string eventState = "", string eventName = ""
            , string eventInfo = ""
            , string reportDepart = ""
            , string reporter = ""
            , string timeType = ""
            , string dateFrom = "", string dateTo = "", string excludeStates = "", string area = ""
            , string sortFields = ""
            , int nStartNum = 0
            , int nEndNum = 0
            , string direction = ""
            , string station = "")
        {
            string sql;

            // The station clause below uses the T. prefix and a leading and, so it relies on the
            // base text ending inside a where clause over alias T.
            sql = GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, excludeStates, area, timeType);

            if (!string.IsNullOrWhiteSpace(station))
            {
                // Exact station match: 处理站点 either equals the station or contains it between
                // commas. Example: station 'A' matches 'A' and 'X,A,Y', but not 'AB' or 'A,B'.
                sql += " and (T.处理站点= '" + EscapeSqlLiteral(station) + "' or T.处理站点 like '%," + EscapeSqlLiteral(station) + ",%')";
            }

            // Paging runs only when both numbers are positive. Pinned rows, with 是否置顶 null treated
            // as 0, are sorted first, ahead of any caller fields, and GetPagedQuerySql2 also
            // receives whether direction is "desc".
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }

            // Wraps the query as mainTable and left-joins handler text per 事件编号. Open cases (是否结束
            // = 0) are matched to FLOWDOINGCASE by 工单编号 = 案件编号. The inner FOR XML PATH('') joins
            // handlers per event and flow with spaces, and the outer one builds '流程名称： handlers； '
            // per event; e.g. flow F with handlers x and y gives 'F： x y； '. Events without open
            // cases keep their row with null 承办人信息.
            sql = string.Format(@"select mainTable.*,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息 from ({0}) mainTable left join ({1}) undertakemen on mainTable.事件编号 = undertakemen.事件编号 ", sql,
    @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ");
            // Ordering is applied again outside the wrapper because the join does not keep the
            // paged order. direction attaches only to the last sort field, e.g. sortFields '上报时间'
            // with 'desc' gives order by isnull(是否置顶,0) desc,上报时间 desc.
            if (nStartNum > 0 && nEndNum > 0)
            {
                sql += " order by " + sortFields + " " + direction;
            }

            return sql;
        }

        /// <summary>
        /// 转义sql字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles every single quote so the value can sit inside a quoted literal, e.g. a'b
            // becomes a''b; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
