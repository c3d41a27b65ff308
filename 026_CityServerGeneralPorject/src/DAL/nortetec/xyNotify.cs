/*
 * Lists reported events for a user by assembling SQL Server query text at run time and mapping the
 * rows into event items, and records who received an event. Each builder first reads the event
 * configuration table to find the main tables that hold events. It then emits one select per table
 * joined by union all, wraps that with configuration columns and filters, and can page it. The
 * notify list and the overview list each pair a builder ending in Main, whose unpaged query also
 * feeds the total count, with a wrapper that pages and left-joins the current handler text.
 * SaveCloseMan writes 接收人 and 接收时间, which the notify query uses to leave out received events.
 */
using System;
using System.Data;
using Robot;
using System.Collections.Generic;
using CityServer.Lawer;
using DbPara = CityServer.Lawer.DbPara;
using CityServer.GeneralPorject.Model;
using TelnoDex;
using System.Linq;

namespace CityServer.GeneralPorject.DAL.nortetec
{
    /// <summary>
    /// EventDoingWorkInfoSql returns one row per 事件编号 with a 承办人信息 text, built from work orders
    /// whose 是否结束 is 0 joined to FLOWDOINGCASE on 工单编号 = 案件编号. The inner FOR XML PATH('') joins
    /// each 承办人 plus a space per (事件编号, 流程名称), and the outer one joins 流程名称 + '： ' + trimmed
    /// handlers + '； ' per event. For example, flow P with A and B and flow Q with C gives 'P： A B；
    /// Q： C； '. Rows with an empty 事件编号 or 流程名称 are left out.
    /// </summary>
    class xyNotify
    {
        //查询事件承办人信息的SQL
        private const string EventDoingWorkInfoSql = @"SELECT 事件编号,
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
                                            GROUP BY  事件编号 ";

        /// <summary>
        /// 获取通知信息
        /// </summary>
        public List<EventItem> GetNotifyMessage(int pageSize, int pageNum, string sortFields, string direction,
                        string userID,
                        string businessType, string eventState, string eventName, string eventInfo,
                        string station, string reportDepart, string reporter, string dateFrom, string dateTo, string area, string sysType,
            string timeType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // The outputs start as success values; every failure path below overwrites statusCode
            // and errMsg and returns null instead of a list.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<EventItem> eventList = new List<EventItem>();
            string sql = "";
            // Paging needs a positive page size, a positive page number and a sort list; otherwise
            // sql selects every matching row. For pageSize 20 and pageNum 3, nStart is 41 and nEnd
            // is 61, and these bounds are passed on to GetPagedQuerySql2.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int nStart = pageSize * (pageNum - 1) + 1;
                int nEnd = pageSize * pageNum + 1;
                // The empty string here is excludeStates, so no event state is excluded from the
                // notify list.
                sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area,
                       sortFields, nStart, nEnd, direction, station);
            }
            else
            {
                sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, timeType, dateFrom, dateTo, "", area, "", 0, 0, "", station);
            }
            // The main query is built on its own because the total must count every match, not one
            // page. It runs the same configuration lookup again. An empty result means no
            // configuration passed the permission and system filters. The check must come before
            // sql runs, because that text wraps this same main query and is not a valid statement
            // when the main query is empty.
            string sqlMain = GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, "", area,timeType);
            if (string.IsNullOrWhiteSpace(sqlMain))
            {
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                return null;
            }

            // The total is counted over the unpaged main query, so it stays the same for every
            // page of one search.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);
            DataTable table = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A row set counts as loaded only when the table is non-null and the data call left
            // errMsg empty.
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }
            // Every column read below comes from GetEventBoxSql. 承办人信息 is null, and so reads as
            // empty, when the event has no open work order. 路径位置 and 区域位置 are real columns or ''
            // placeholders.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                EventItem item = new EventItem();

                //ID,Name
                item.ID = DBTool.ToInt(table.Rows[i]["ID"]);
                item.EventName = table.Rows[i]["事件名称"].ToString();
                //EventCode
                item.EventCode = table.Rows[i]["事件编号"].ToString();
                //EventState
                item.EventState = table.Rows[i]["事件状态"].ToString();
                item.ReporterName = table.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = table.Rows[i]["上报人部门"].ToString();

                item.ReportStation = table.Rows[i]["上报站点"].ToString();
                item.DealStation = table.Rows[i]["处理站点"].ToString();
                item.DealInfo = table.Rows[i]["承办人信息"].ToString();
                item.BizCode = table.Rows[i]["业务编码"].ToString();
                item.BusinessType = table.Rows[i]["业务类型"].ToString();
                item.EventMainTable = table.Rows[i]["事件主表"].ToString();
                item.FieldGroup = table.Rows[i]["字段集"].ToString();
                item.SummaryField = table.Rows[i]["摘要字段"].ToString();
                item.IsCreate = table.Rows[i]["是否发起"].ToString();
                item.IsReport = table.Rows[i]["是否上报"].ToString();
                // Leading and trailing commas are removed, so ',A,B,' becomes 'A,B'.
                item.UpdateState = table.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                item.UpdateTime = DBTool.ToDateString(table.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(table.Rows[i]["上报时间"]);
                item.XY = DBTool.ToString(table.Rows[i]["坐标位置"]);
                item.GeoPath = Convert.ToString(table.Rows[i]["路径位置"]);
                item.GeoArea = Convert.ToString(table.Rows[i]["区域位置"]);
                // A coordinate is kept only when it splits into exactly two comma parts, such as
                // '120.1,30.2'. Anything else, a polygon text with many commas included, becomes
                // empty here, unlike in the overview list.
                if (item.XY.Split(',').Length != 2)
                    item.XY = "";
                // The first entry of GetSummaryFieldName's result is split into labels, and label
                // j pairs with column 摘要j. The label count must not exceed the number of 摘要
                // columns the query emitted, which is the widest 摘要字段 among the configurations, or
                // the column lookup throws.
                List<string> fieldList = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                string[] fields = fieldList[0].Split(new char[] { ',' });
                for (int j = 0; j < fields.Length; j++)
                {
                    // For example, labels 'A,B' with values 'x' and 'y' give Summary 'x,y,' and
                    // SummaryDetail 'A：x&emsp;B：y&emsp;'. The steps after the loop remove the
                    // trailing separators.
                    item.Summary = item.Summary + table.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + fields[j] + "：" + table.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(new char[] { ',' });
                //SummaryDetail
                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(pos).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                    }
                }

                eventList.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return eventList;
        }
         
        #region  获取事件Sql

        //获取查询主事件业务表的SQL
        public static string GetEventBoxSqlMain(string userID, string sysType = "业务系统", string businessType = "", string eventState = ""
            , string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "",string timeType="")
        {
            // Finds the event configurations the user may start. It takes nodes of the start type
            // in flows whose state is FlowDoing, joins them to their role purview, and follows
            // 工单流程配置表 and 工单事件流程配置表 to 工单事件配置表 rows with 是否发起 0 or 2 and 是否上报 1. DISTINCT keeps
            // one copy of a configuration reached through several nodes or roles.
            string sql;
            sql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = " + (int)FlowState.FlowDoing + @"
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = " + (int)ActionType.StartAction + @" and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 ";
            // With a user, a purview row matches when its 机构ID belongs to one of the user's role
            // rows, or when it equals 1. Without a user the role join is skipped, so every
            // configuration reached above qualifies. Single quotes in the user ID are doubled.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql = sql + " join FLOW_USER_ROLE userRole on ((purview.机构ID = userRole.机构ID and userRole.用户ID='" + userID.Replace("'", "''") + "') or purview.机构ID=1) ";
            }
            // No WHERE clause has been written yet, so this condition and the sysType ones extend
            // the ON clause of the last join; for inner joins this filters the same rows. The list
            // is split on commas and each item is quoted, so 'A,B' becomes in ('A','B').
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + " and t3.业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) +") ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both exclude configurations whose 事件权限 contains ',工程管理'. Any other
                // value, 工程管理 included, keeps only configurations whose 事件权限 contains a comma
                // followed by that value; for example ',业务系统,工程管理' passes for 工程管理.
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                    default:
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }
            DataTable tableTemp = DatabaseHelper.Instance.ExecuteDataTable(sql);
            int summaryFieldNum;
            // No configuration means the user has nothing to list, and callers detect this through
            // the empty string.
            if (tableTemp.Rows.Count < 1)
            {
                return "";
            }
            else
            {
                // Every union branch must return the same columns, so the number of 摘要 columns is
                // the largest entry count of 摘要字段 over all configurations. For 'a,b' and 'c,d,e'
                // it is 3, and the first table's branch fills 摘要2 with ''. An empty 摘要字段 still
                // splits into one entry, so the count is at least 1.
                summaryFieldNum = 0;
                foreach (DataRow row in tableTemp.Rows)
                {
                    var t = row["摘要字段"].ToString().Split(new char[] { ',' }).Length;
                    summaryFieldNum = Math.Max(t, summaryFieldNum);
                }

                // {0} marks where the five optional columns go in each branch, filled once that
                // branch's main table has been checked.
                sql = "select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
                List<string> updateTables = new List<string>();
                List<string> addTables = new List<string>();
                string errMsg = "";
                #region 拼sql
                for (int i = 0; i < tableTemp.Rows.Count; i++)
                {
                    DataRow row = tableTemp.Rows[i];
                    var summaryFields = row["摘要字段"].ToString().Split(new char[] { ',' });
                    // Matches the field configuration of this main table against the database
                    // column metadata, so that DATA_TYPE decides how each summary field is
                    // converted.
                    string sql1 = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                    if (summaryFields.Length > 0)
                    {
                        sql1 += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a))));
                    }
                    DataTable tableColumn = DatabaseHelper.Instance.ExecuteDataTable(sql1);
                    // Summary field j becomes column 摘要j as varchar(500). A position past this
                    // configuration's fields, an empty name, or a name with no matching metadata
                    // row gives '' instead, which keeps the column counts aligned.
                    for (int j = 0; j < summaryFieldNum; j++)
                    {
                        bool hasColumn = false;
                        if (summaryFields.Length <= j || summaryFields[j] == "")
                        {
                            sql = sql + ",'' as 摘要" + j;
                        }
                        else
                        {
                            for (int k = 0; k < tableColumn.Rows.Count; k++)
                            {
                                if (tableColumn.Rows[k]["字段名"].ToString().Equals(summaryFields[j]))
                                {
                                    if (tableColumn.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                     tableColumn.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                    {
                                        sql = sql + ", convert(varchar(500)," + summaryFields[j] + ",20) as 摘要" + j;
                                    }//datetime类型 格式20 yyyy-mm-dd hh:mi:ss
                                    else
                                    {
                                        sql = sql + ", convert(varchar(500)," + summaryFields[j] + ") as 摘要" + j;
                                    }
                                    hasColumn = true;
                                    break;
                                }
                            }
                            if (!hasColumn)
                            {
                                sql = sql + ",'' as 摘要" + j;
                            }
                        }
                    }
                    string test = "";
                    string _sql = "";
                    // A main table that lacks one of these columns gets '' under that name. All
                    // branches therefore line up, and the later filter on 接收人 and 接收时间 always
                    // finds both columns.
                    foreach (var item in new List<string>() { "路径位置", "区域位置", "工单号","接收人", "接收时间" })
                    {
                        if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), item, ref test))
                        {
                            _sql = _sql + "," + item;
                        }
                        else
                        {
                            _sql = _sql + ",'' as " + item;
                        }
                    }
                    // Only the newest branch still contains {0}; earlier branches were formatted
                    // on earlier passes.
                    sql = string.Format(sql, _sql);
                    // Main tables without 是否删除 are collected here, and the column is added after
                    // the loop, because the select list and the final filter both reference it.
                    // Building this query can therefore change the database schema.
                    if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                    {
                        updateTables.Add(row["事件主表"].ToString());
                    }
                    // Each branch reads only the rows of its own 事件名称, so a main table shared by
                    // several configurations yields each event type under its own branch.
                    sql = sql + " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                    // The area filter applies only to tables that list 所属区域 among their summary
                    // fields. The value 空 selects rows whose 所属区域 is null or of zero length.
                    if (!string.IsNullOrEmpty(area) && summaryFields.Contains("所属区域"))
                    {
                        if (area == "空") sql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                        else sql = sql + " AND 所属区域='" + area.Replace("'", "''") + "'";
                    }

                    // After the last configuration no union is appended; otherwise the next
                    // branch's select list starts with a fresh {0}. Two configurations give
                    // 'select … from T1 where … union all select … from T2 where …'.
                    if (i + 1 >= tableTemp.Rows.Count)
                    {
                        break;
                    }
                    else
                    {
                        sql = sql + " union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
                    }
                }
                // InsertColumn adds an int 是否删除 column to every collected table before the caller
                // runs the returned query.
                if (updateTables.Count > 0)
                {
                    bool bRet = DatabaseHelper.Instance.InsertColumn(updateTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
                }
                #endregion
                // tableTemp holds the columns of 工单事件配置表. When that table has no 关联事件 column,
                // empty placeholders keep 关联事件 and 关联字段集 present in the result.
                string summaryLink = "'' as 关联事件,'' as 关联字段集";
                if (tableTemp.Columns.Contains("关联事件"))
                {
                    summaryLink = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
                }

                // Wraps the union as T and joins each row back to its configuration by 事件名称,
                // adding the 业务编码, 事件主表, 摘要字段 and other columns the mapping reads. 'where 1=1'
                // lets every later filter start with 'and'.
                sql = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + summaryLink + @" 
                from (" + sql + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";
                // The user's stations come back as a comma list. Each becomes a LIKE on T.处理站点 and
                // the tests are ORed, so ',S1,S2,' gives (T.处理站点 like '%S1%' or T.处理站点 like
                // '%S2%'). A user with no station gets 1=0, so no row matches.
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    string userStation = FlowMethod.GetUserStationByUserID(userID);
                    string[] ss = userStation.TrimStart(',').TrimEnd(',').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                    List<string> str = new List<string>();
                    for (int i = 0; i < ss.Length; i++)
                    {
                        str.Add(" T.处理站点 like '%" + ss[i] + "%' ");
                    }
                    if (str.Count == 0)
                    {
                        str.Add(" 1=0 ");
                    }
                    sql = sql + "and ("+string.Join("or", str)+")";
                }

                if (!string.IsNullOrWhiteSpace(eventState))
                {
                    sql = sql + string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
                }
                // The search text is matched against 事件编号, reporter name, department and every 摘要
                // column. With two summary columns the clause ends in 'or 摘要0 like … or 摘要1 like
                // …)'. {0} occurs several times, and string.Format fills each one with the same
                // text.
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    eventInfo = eventInfo.Trim().Replace("'", "''");
                    string s = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                    for (int i = 0; i < summaryFieldNum; i++)
                        s = s + " or 摘要" + i + " like '%{0}%'";
                    s += ")";
                    sql = sql + string.Format(s, eventInfo);
                }
                if (!string.IsNullOrEmpty(eventName))
                {
                    sql = sql + string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
                }
                if (!string.IsNullOrEmpty(reportDepart))
                {
                    sql = sql + string.Format(" and T.上报人部门 = '{0}'", reportDepart.Replace("'", "''"));
                }
                if (!string.IsNullOrEmpty(reporter))
                {
                    sql = sql + string.Format(" and T.上报人名称 = '{0}'", reporter.Replace("'", "''"));
                }
                if (!string.IsNullOrWhiteSpace(excludeStates))
                {
                    sql = sql + string.Format(" and T.事件状态 not in ({0}) ", string.Join(",", excludeStates.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
                }
                // Both ends are required. A dateFrom that fails to parse stays DateTime.MinValue,
                // so the lower bound admits every row; the upper bound comes from
                // ToolMethod.GetRightDateTo. timeType 上报时间 filters on 上报时间 and any other value
                // filters on 更新时间. Both dates are written in the current culture's text format.
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dtDateFrom = new DateTime();
                    DateTime.TryParse(dateFrom, out dtDateFrom);
                    DateTime dtDateTo = ToolMethod.GetRightDateTo(dateTo);
                    if (timeType == "上报时间")
                        sql = sql + " and T.上报时间 >= '" + dtDateFrom.ToString() + "' and T.上报时间 <= '" + dtDateTo.ToString() + "'";
                    else
                        sql = sql + " and T.更新时间 >= '" + dtDateFrom.ToString() + "' and T.更新时间 <= '" + dtDateTo.ToString() + "'";
                }
                // Rows with 是否删除 = 1 are hidden. The null test keeps rows of tables where the
                // column was just added and is still empty.
                sql = sql + " and (T.是否删除 is null or T.是否删除 <> 1)";
                // An event leaves this list once both 接收人 and 接收时间 are set, which is what
                // SaveCloseMan writes.
                sql += " and (T.接收人 is null or T.接收时间 is null)";
                return sql;
            }
        }

        /// <summary>
        /// Builds the notify query from the main query of GetEventBoxSqlMain, an optional 处理站点
        /// filter, optional paging and a left join to the handler text. When nStartNum and nEndNum
        /// are both positive, rows with 是否置顶 set sort first, ahead of the caller's fields. Those
        /// fields must pass CheckSortFields.
        /// </summary>
        public static string GetEventBoxSql(string userID, string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "",
    string reportDepart = "", string reporter = "", string timeType = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "",
    string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", string station = "")
        {
            string sql = GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, excludeStates, area,timeType);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + " and T.处理站点 like '%" + station.Replace("'", "''") + "%'";
            }
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = "isnull(是否置顶,0) desc," + CheckSortFields(sortFields);
                // GetPagedQuerySql2 receives the combined sort and a flag that is true only when
                // direction is exactly 'desc'.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }
            // The left join keeps events that have no open work order; their 承办人信息 and its 处理人信息
            // copy are null.
            sql = string.Format(@"select mainTable.*,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息 from ({0}) mainTable left join ({1}) undertakemen on mainTable.事件编号 = undertakemen.事件编号 ", sql, EventDoingWorkInfoSql);
            // The order is applied again on the outer query because joining the paged set does not
            // keep its row order. Direction is matched without regard to case, and it applies only
            // to the last sort field. For example, sortFields '上报时间' with 'desc' gives 'order by
            // isnull(是否置顶,0) desc,上报时间 desc'. Any other direction adds none, so that field sorts
            // ascending.
            if (nStartNum > 0 && nEndNum > 0)
            {
                string sortDirection = string.Equals(direction, "desc", StringComparison.OrdinalIgnoreCase) ? "desc"
                    : (string.Equals(direction, "asc", StringComparison.OrdinalIgnoreCase) ? "asc" : "");
                sql = sql + " order by " + sortFields + " " + sortDirection;
            }

            return sql;
        }

        /// <summary>
        /// Accepts sort text made only of letters, digits, '_', '.', ',', spaces and square
        /// brackets, and returns it unchanged; char.IsLetterOrDigit also admits Chinese characters.
        /// Any other character, such as ';' or '(', throws ArgumentException. A null value passes
        /// the loop and is returned as null. Callers add the isnull prefix after this check.
        /// </summary>
        private static string CheckSortFields(string sortFields)
        {
            foreach (char c in sortFields ?? "")
            {
                if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != ',' && c != ' ' && c != '[' && c != ']')
                {
                    throw new ArgumentException("排序字段无效", "sortFields");
                }
            }
            return sortFields;
        }
        #endregion

        /// <summary>
        /// Records that userName received the event with code EventCode by writing 接收人 and 接收时间
        /// into the main table EventMainTable. Afterwards the event fails the notify query's
        /// receive filter, while the overview list shows it with CloseMan and CloseTime filled.
        /// </summary>
        public Status SaveCloseMan(string EventCode, string EventMainTable, string userName)
        {
            Status m_status = new Status();
            try
            {
                string time = System.DateTime.Now.ToString();
                // The table name is bracketed with ']' doubled, the values have single quotes
                // doubled, and null arguments become empty strings. The time is local time in the
                // current culture's text format.
                string sql = "update [" + (EventMainTable ?? "").Replace("]", "]]") + "] set 接收人 = '" + (userName ?? "").Replace("'", "''") + "' , 接收时间 = '" + time + "' where 事件编号 = '" + (EventCode ?? "").Replace("'", "''") + "' ";
                int result = DataBaseHelper.ExecuteNonQuery(sql, new DbPara[0]);
                // Only an update that touched at least one row sets the success code and message.
                // When no row matches, the Status comes back as newly constructed.
                if (result > 0)
                {
                    m_status.statusCode = "0000";
                    m_status.message = "接收成功";
                }
                return m_status;
            }
            catch (Exception ex)
            {
                // Any exception, the database call's included, is reported as code 1006 with its
                // message rather than thrown.
                m_status.statusCode = "1006";
                m_status.errMsg = "程序异常:" + ex.Message;
                return m_status;
            }
        }

        #region 分页方法(地图端接收人列表)
        /// <summary>
        /// Returns one page or all of the events that match the overview filters, with totalNum
        /// counting every match. statusCode is 1003 when no configuration passes the filters and
        /// 1004 when the data query fails; both cases return null.
        /// </summary>
        public List<EventItemXY> GetEventOverviewWithPaging(
      int pageSize, int pageNum, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo,string sameStation, string sysType,
            out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;

            //获取SQL
            string sql = "";

            //判断是否有权限
            string sqlMain = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                                       reportDepart, reporter, dateFrom, dateTo, sameStation);
            // The main query is empty when no configuration matched, so the count and data queries
            // are never built on it.
            if (string.IsNullOrWhiteSpace(sqlMain))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);
            //如果存在当前页的条目数和页码，获取当前页数的记录，否则获取所有记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int nStart = pageSize * (pageNum - 1) + 1;
                int nEnd = pageSize * pageNum + 1;
                sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                            reportDepart, reporter, dateFrom, dateTo,sameStation,
                            sortFields, nStart, nEnd, direction);
            }
            else
            {
                sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                            reportDepart, reporter, dateFrom, dateTo, sameStation);
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EventItemXY> EventList = new List<EventItemXY>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                DataRow row = table.Rows[i];
                EventItemXY item = new EventItemXY();
                item.ID = DBTool.ToInt(row["ID"]);
                item.EventName = row["事件名称"].ToString();
                item.EventCode = row["事件编号"].ToString();
                // IsRelatedCase takes one extra lookup for each event on the page.
                item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode);
                item.EventState = row["事件状态"].ToString();
                item.ReporterName = row["上报人名称"].ToString();
                item.ReporterDepart = row["上报人部门"].ToString();
                item.ReportStation = row["上报站点"].ToString().Trim(',');
                item.DealStation = row["处理站点"].ToString();
                item.DealInfo = row["承办人信息"].ToString();
                item.BizCode = row["业务编码"].ToString();
                item.BusinessType = row["业务类型"].ToString();
                item.EventMainTable = row["事件主表"].ToString();
                item.FieldGroup = row["字段集"].ToString();
                item.SummaryField = row["摘要字段"].ToString();
                item.IsCreate = row["是否发起"].ToString();
                item.IsReport = row["是否上报"].ToString();
                item.UpdateState = row["更新状态"].ToString().Trim(',');
                // For example '120.1,30.2' and any value containing 'rings' are kept, while
                // '1,2,3' is cleared.
                item.XY = row["坐标位置"].ToString().Trim(',');
                //坐标既不是面也不是点时清空
                if (!item.XY.Contains("rings") && item.XY.Split(',').Length != 2)
                    item.XY = "";
                item.UpdateTime = DBTool.ToDateString(row["更新时间"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                // 关联事件 and 关联字段集 always exist in the result, either as real columns or as ''
                // placeholders from the main query.
                item.RelateEvents = DBTool.ToString(row["关联事件"]);
                item.RelateFields = DBTool.ToString(row["关联字段集"]);
                // 接收人 and 接收时间 come from the main table, or are '' when that table lacks them.
                item.CloseMan = DBTool.ToString(row["接收人"]);
                item.CloseTime = DBTool.ToDateString(row["接收时间"]);

                // Same summary building as the notify list: label j pairs with column 摘要j, and
                // trailing commas and the final '&emsp;' are removed.
                List<string> fieldList = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                string[] fields = fieldList[0].Split(',');
                for (int j = 0; j < fields.Length; j++)
                {
                    item.Summary = item.Summary + row["摘要" + j].ToString() + ",";
                    item.SummaryDetail = item.SummaryDetail + fields[j] + "：" + row["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                int pos = item.SummaryDetail.Trim().LastIndexOf('&');
                if (pos >= 0 && item.SummaryDetail.Trim().Substring(pos).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(pos).Trim();
                }
                EventList.Add(item);
            }
            statusCode = "0000";
            errMsg = "";
            return EventList;
        }
        //获取主事件业务表的SQL
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",string sameStation="")
        {
            // The configuration lookup here has no flow or role joins. Every 工单事件配置表 row that
            // matches the business type, event name and system filters gives one branch, whatever
            // the user.
            string sql = @"select t3.* from 工单事件配置表 t3 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql = sql + string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Same system rule as the notify query: 业务系统 and 巡检系统 exclude ',工程管理', and any
                // other value must appear after a comma in 事件权限.
                switch (sysType)
                {
                    case "业务系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql = sql + " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                    default:
                        sql = sql + string.Format(" and t3.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }
            DataTable tableTemp = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // A null table or no configuration gives '', which the caller reports as code 1003.
            if (tableTemp == null || tableTemp.Rows.Count == 0)
            {
                return "";
            }
            int summaryFieldNum;
            summaryFieldNum = 0;
            // The widest 摘要字段 sets how many 摘要 columns each branch emits, so the union columns
            // match.
            foreach (DataRow row in tableTemp.Rows)
            {
                var t = row["摘要字段"].ToString().Split(new char[] { ',' }).Length;
                summaryFieldNum = Math.Max(t, summaryFieldNum);
            }
            // 事件状态 is read as 事件状态2 inside the branches and exposed again as 事件状态 by the wrapper
            // below.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            List<string> updateTables = new List<string>();
            List<string> addTables = new List<string>();
            #region 拼sql
            for (int i = 0; i < tableTemp.Rows.Count; i++)
            {
                DataRow row = tableTemp.Rows[i];
                var summaryFields = row["摘要字段"].ToString().Split(new char[] { ',' });
                string sql1 = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
									where 表名 = '{0}' 
									and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
									and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                if (summaryFields.Length > 0)
                {
                    sql1 += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a))));
                }
                DataTable tableColumn = DatabaseHelper.Instance.ExecuteDataTable(sql1);
                // Summary columns follow the same rule as the notify query: dates use style 20,
                // and missing or unknown fields become ''.
                for (int j = 0; j < summaryFieldNum; j++)
                {
                    bool hasColumn = false;
                    if (summaryFields.Length <= j || summaryFields[j] == "")
                    {
                        sql = sql + ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < tableColumn.Rows.Count; k++)
                        {
                            if (tableColumn.Rows[k]["字段名"].ToString().Equals(summaryFields[j]))
                            {
                                if (tableColumn.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                 tableColumn.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql = sql + ", convert(varchar(500)," + summaryFields[j] + ",20) as 摘要" + j;
                                }//datetime类型 格式20 yyyy-mm-dd hh:mi:ss
                                else
                                {
                                    sql = sql + ", convert(varchar(500)," + summaryFields[j] + ") as 摘要" + j;
                                }
                                hasColumn = true;
                                break;
                            }
                        }
                        if (!hasColumn)
                        {
                            sql = sql + ",'' as 摘要" + j;
                        }
                    }
                }
                string test = "";
                string _sql = "";
                // Missing optional columns become '' so every branch has 接收人 and 接收时间 for the
                // mapping.
                foreach (var item in new List<string>() { "路径位置", "区域位置", "工单号", "接收人", "接收时间" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), item, ref test))
                    {
                        _sql = _sql + "," + item;
                    }
                    else
                    {
                        _sql = _sql + ",'' as " + item;
                    }
                }
                sql = string.Format(sql, _sql);
                // As in the notify query, each branch is limited to its own 事件名称 within its main
                // table.
                sql = sql + " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";

                // Every branch except the last ends with a new select list whose {0} the next pass
                // fills.
                if (i + 1 >= tableTemp.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql = sql + " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
                }
            }
            #endregion
            // The placeholders keep 关联事件 and 关联字段集 in the result, where the overview mapping reads
            // both.
            string summaryLink = "'' as 关联事件,'' as 关联字段集";
            if (tableTemp.Columns.Contains("关联事件"))
            {
                summaryLink = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // The outer select over newTable turns the computed 事件状态 and the joined configuration
            // columns into plain names, so the later filters can use them without a table prefix.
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
                ,工单事件配置表.是否上报," + summaryLink + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            sql = sql + " where 1=1 ";
            // Station filtering runs only when station is given. With sameStation '1' and a user,
            // each station from WorkFlowManageOper.GetStation is matched as ',s,' inside 上报站点, so
            // ',A,B,' matches station A but not a station named AB. If that list is empty, no
            // station filter is added.
            if (!string.IsNullOrWhiteSpace(station))
            {
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    var result = WorkFlowManageOper.GetStation(userID, "", "");
                    if (result.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        result.getMe.ForEach(s =>
                        {
                            stations.Add("上报站点 LIKE '%," + s + ",%'");
                        });
                        sql = sql + " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // Each comma part of station becomes a LIKE on 处理站点 and the parts are ORed, so
                    // 'S1,S2' gives ( 处理站点 like '%S1%' or 处理站点 like '%S2%').
                    sql = sql + " and (";
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sql = sql + " 处理站点 like '%" + station.Split(',')[i].Replace("'", "''") + "%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        else
                        {
                            sql = sql + " or";
                        }
                    }
                    sql = sql + ")";
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql = sql + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";

            }
            // The search text covers 事件编号, reporter name, department and every 摘要 column, with the
            // same text filled into each {0}.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                string s = @" and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < summaryFieldNum; i++)
                {
                    s = s + " or 摘要" + i + " like '%{0}%'";
                }
                s += ")";
                sql = sql + string.Format(s, eventInfo);
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ") ";
            }
            // Reporter department and name accept comma lists here, each item quoted into an IN
            // list; for example 'D1,D2' gives in ('D1','D2').
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql = sql + " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ")";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + " and 上报人名称 in (" + string.Join(",", reporter.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))) + ")";
            }
            // The dates are inserted as given, with quotes doubled, and compared on 上报时间 only;
            // both ends must be present.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql = sql + " and 上报时间 >= '" + dateFrom.Replace("'", "''") + "' and 上报时间 <= '" + dateTo.Replace("'", "''") + "'";
            }
            // Only deleted rows are hidden; received events stay in this list.
            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";

            return sql;
        }
        //获取子事件表的SQL
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = ""
            , string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",string sameStation="", string sortFields = "",
            int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // Wraps the overview main query as GetEventBoxSql wraps the notify one, with the same
            // pinned-first sort, CheckSortFields check and handler join. No station parameter is
            // added here, and no ORDER BY follows the join.
            string sql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo,
                                       reportDepart, reporter, dateFrom, dateTo,sameStation);
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = "isnull(是否置顶,0) desc," + CheckSortFields(sortFields);
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }
            sql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", sql, EventDoingWorkInfoSql);
            return sql;
        }
        #endregion
    }
}
