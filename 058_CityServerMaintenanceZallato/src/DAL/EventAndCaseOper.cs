/*
 * Builds and runs the SQL Server queries behind the event overview list, its per-state and
 * per-event-name counts, the event box counts and the current user's done-case list, then maps the
 * result rows into EventItem, EventItemState, CaseItem and EventCaseStatModel objects. Each
 * builder first reads 工单事件配置表 to find the event main tables that apply. It then joins one SELECT
 * per main table with UNION ALL, in most builders padding summary columns 摘要0..摘要n so every branch
 * has the same shape, and wraps the union in filters made from comma-separated parameters. The
 * public Get… methods call these builders, run the text through DatabaseHelper.Instance and report
 * results through statusCode/errMsg pairs such as "0000", "1003" and "1004". The only shared state
 * is the lazily filled static multEventCommonTable flag, which decides whether each branch must
 * also filter on 事件名称.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using CityServer.LogManager;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.Maintenance.Zallato.DAL
{
    /// <summary>
    /// Instance methods run queries and map rows; static methods only build SQL text. The class has
    /// no instance fields, so one object can serve any number of calls.
    /// </summary>
    public class EventAndCaseOper
    {
        /// <summary>
        /// Cache behind IsMultEventCommonTable: null until the first call, then holds the computed
        /// answer. Nothing in this class resets it, so later calls reuse the first answer even if
        /// 工单事件配置表 changes.
        /// </summary>
        public static MultEventCommonTable multEventCommonTable;//多个事件共用一个主表
        /// <summary>
        /// Returns one page, or all rows, of overview events plus the unpaged total. The main query
        /// supplies totalNum, GetEventOverviewSql adds paging and the open-case undertaker text,
        /// and each row becomes an EventItem. It returns null with 1003 when no event configuration
        /// matches the filters and null with 1004 when the list query fails; otherwise statusCode
        /// is "0000".
        /// </summary>
        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string userID, string station, string businessType, string eventState, string eventName, string eventInfo,
            string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, out int totalNum, out string statusCode,
            out string errMsg)
        {
            totalNum = 0;
            string sql = "";

            // The bare main query is built here to check that some configuration matches and to
            // count rows. GetEventOverviewSql builds it again internally, so the configuration
            // lookups run twice per call.
            string sqlMain = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
             reporter, dateFrom, dateTo, sameStation);
            if (string.IsNullOrWhiteSpace(sqlMain))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }

            // The total ignores paging and sorting. The errMsg filled here is replaced by the list
            // query's errMsg below, so only the second query decides success.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlMain, out errMsg);

            // 未指定分页方式或默认值不获取分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row numbers are 1-based: pageSize 20 and pageNum 3 give nStartNum 41 and nEndNum
                // 61. The last row of that page is number 60, so nEndNum is one past it.
                int nStartNum = (pageSize * (pageNum - 1)) + 1;
                int nEndNum = (pageSize * pageNum) + 1;
                sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                 reporter, dateFrom, dateTo, sameStation, sortFields, nStartNum, nEndNum, direction);
            }
            else
            {
                // Used when any of page size, page number or sort list is missing, even if the
                // other two are given. No ORDER BY is added at this layer, and every matching row
                // is returned.
                sql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, sameStation);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A non-empty errMsg counts as failure even when a table came back.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            List<EventItem> eventItemList = new List<EventItem>();
            // Each row must carry the columns produced by GetEventOverviewSql: 承办人信息 from the
            // undertaker join, and 事件主表, 摘要字段 and 是否发起 from the configuration join.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var item = new EventItem();
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                // This makes one extra lookup per row, so a page of 20 events makes 20 such calls.
                item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode);// 事件是否立案
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                // The sameStation filter matches 上报站点 with a comma on each side of a station name.
                // Trim(',') drops the outer commas for display, so ",A,B," becomes "A,B".
                item.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // The coordinate is kept only when it contains "rings" or splits into exactly two
                // comma parts. "120.1,30.2" stays; "120.1" and "1,2,3" become empty.
                if (!item.XY.Contains("rings") && item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                // Index k in this label list lines up with the 摘要k aliases, which the builder
                // padded to the widest event's summary list. Only the first string of the returned
                // list is used.
                string[] arrSummaryField =
                    TelnoDex.EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "")[0]
                        .Split(',');
                for (int k = 0; k < arrSummaryField.Length; k++)
                {
                    // With labels 地址,内容 and values A and B, the loop yields Summary "A,B," and
                    // SummaryDetail "地址：A&emsp;内容：B&emsp;" before the trims below.
                    item.Summary = item.Summary + dt.Rows[i]["摘要" + k] + ",";
                    item.SummaryDetail = item.SummaryDetail + arrSummaryField[k] + "：" + dt.Rows[i]["摘要" + k] + "&emsp;";
                }
                // Trim(',') strips commas at both ends, so empty leading or trailing values vanish
                // as well: values "" and "B" give ",B," and then "B".
                item.Summary = item.Summary.Trim(',');
                // Every summary part ends in "&emsp;", which is 6 characters long. Only a trailing
                // entity of exactly that length is cut, so a name that ends in some other '&' text
                // stays as it is.
                int nlastindex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (nlastindex >= 0 && item.SummaryDetail.Trim().Substring(nlastindex).Length == 6)
                {
                    // Remove works on the untrimmed text with an index taken from the trimmed
                    // text, and the final Trim drops what spaces remain.
                    item.SummaryDetail = item.SummaryDetail.Remove(nlastindex).Trim();
                }
                eventItemList.Add(item);
            }

            statusCode = "0000";
            errMsg = "";

            return eventItemList;
        }

        /// <summary>
        /// 获取首页事件列表SQL
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型，业务系统、巡检系统</param>
        /// <param name="station">站点名称</param>
        /// <param name="businessType">业务类型，如果需要组合查询则为逗号分隔的字符串，如 市政公用,城市管理</param>
        /// <param name="eventState">事件状态，事件状态值，如果需要组合查询则为逗号分隔的字符串，如 待处理,待审核</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件号，上报人名称</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始时间，如2018-01-01，不为空时结束时间同时不为空</param>
        /// <param name="dateTo">结束时间，如2018-01-02，不为空时开始时间同时不为空</param>
        /// <param name="sameStation">多个站点时是否仅当前站点数据，1表示是</param>
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "",
          string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // 可用的事件名称集合
            string sql = string.Format("select t3.* from 工单事件配置表 t3 where 1=1 ");

            //  多事件共用主表，需要业务类型区分
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma-separated value becomes one quoted IN item: "市政公用,城市管理" gives in
                // ('市政公用','城市管理'). The same list is checked again on the outer query further down.
                sql = sql + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // Narrowing the configuration rows here also narrows which main tables take part
                // in the union.
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both drop events whose 事件权限 contains ",工程管理". Any other sysType
                // keeps only events whose 事件权限 contains a comma followed by that value. A blank
                // sysType applies no permission filter.
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        } break;
                    case "巡检系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        }
                        break;
                    default:
                        {
                            sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        }
                        break;
                }
            }

            // When no configuration matches, the method returns "". GetEventOverviewWithPaging
            // turns that into status 1003.
            DataTable eventInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventInfoTable == null || eventInfoTable.Rows.Count == 0)
            {
                return "";
            }
            // 找到摘要字段最多的那个 
            int nCol = 0;
            foreach (DataRow row in eventInfoTable.Rows)
            {
                // nCol is the longest summary list among the matched events. An empty 摘要字段 still
                // splits into one empty item, so nCol is at least 1 whenever rows exist. Example:
                // "地址,内容" and "地址" give nCol 2.
                nCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, nCol);
            }

            // These fixed columns open every union branch. The summary columns after them line up
            // by position, which is why every branch emits exactly nCol 摘要 aliases.
            string sqlCommon = "select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除";
            // 拼接
            for (int i = 0; i < eventInfoTable.Rows.Count; i++)
            {
                DataRow dr = eventInfoTable.Rows[i];
                string[] column = dr["摘要字段"].ToString().Split(',');

                // Joining the field configuration with information_schema.columns finds only
                // summary fields that are both configured for this main table and present in it.
                // DATA_TYPE comes from information_schema.
                string sqlColumn = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (column.Length != 0)
                {
                    // This limits the lookup to this event's summary names. An empty 摘要字段 produces
                    // in ('') and finds nothing.
                    sqlColumn += string.Format(" and 字段名 in ({0})", string.Join(",", column.Select(a => string.Format("'{0}'", a))));
                }
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(sqlColumn);
                // 拼接无效字符替代字符串时，无需加入新增字段
                for (int j = 0; j < nCol; j++)
                {
                    bool isHaveCol = false;
                    // 此事件摘要字段不足其他内容补齐
                    if (column.Length <= j || column[j] == "")
                    {
                        // The placeholder keeps the column count equal across branches: under nCol
                        // 2, an event with one summary field gets ",'' as 摘要1".
                        sqlCommon += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        for (int k = 0; k < columnTable.Rows.Count; k++)
                        {
                            if (columnTable.Rows[k]["字段名"].ToString().Equals(column[j]))
                            {
                                if (columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                        columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    // Date and datetime fields are converted with style 20, which
                                    // gives yyyy-mm-dd hh:mi:ss text. LIKE searches and display
                                    // therefore see one fixed format, up to 500 characters.
                                    sqlCommon += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", column[j], j);
                                }
                                else
                                {
                                    // Other types are converted with the default style. The
                                    // configured field name is written as it stands, unquoted.
                                    sqlCommon += string.Format(", convert(varchar(500),{0}) as 摘要{1}", column[j], j);
                                }
                                isHaveCol = true;
                                // The first matching field row wins. Later rows with the same name
                                // are not examined.
                                break;
                            }

                        }

                        if (!isHaveCol)
                        {
                            // A configured summary name missing from the table or from the field
                            // configuration becomes an empty string, not a column reference, so
                            // the union still lines up.
                            sqlCommon += string.Format(",'' as 摘要{0}", j);
                        }
                    }
                }

                // 添加表名
                sqlCommon += " from " + dr["事件主表"].ToString() + " with(nolock) ";
                // When some main table serves several events, each branch is limited to its own
                // 事件名称. Otherwise rows from a shared table would appear once for every event
                // configured on it.
                if (IsMultEventCommonTable())
                {
                    sqlCommon += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // 最后一个不添加union all
                if (i + 1 >= eventInfoTable.Rows.Count)
                {
                    break;
                }
                // The next branch starts with the same fixed column list, so every branch keeps
                // the same column order.
                sqlCommon = sqlCommon + " union all select ID,事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否置顶,是否删除";
            }

            // The union is joined back to 工单事件配置表 on 事件名称 to add 业务编码, 业务类型, 事件主表, 摘要字段 and 是否发起,
            // which the outer filters and the row mapping read. Because this is an inner join, a
            // union row whose 事件名称 has no configuration row is dropped.
            sqlCommon = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码
                ,工单事件配置表.业务类型
                ,工单事件配置表.事件主表 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                from(" + sqlCommon + ") T" + @"
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            // 未删除的事件
            sqlCommon += " where (是否删除 is null or 是否删除 <> 1) ";
            // 用户所能看到的站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation "1" and a user ID, the passed station list is ignored. The
                // stations in getMe from WorkFlowManageOper.GetStation are matched against 上报站点
                // with a comma on each side, so station X matches ",X," but not ",XY,".
                if (!String.IsNullOrEmpty(sameStation)
                    && sameStation == "1"
                    && !String.IsNullOrEmpty(userID))
                {
                    var result = WorkFlowManageOper.GetStation(userID, "", "");
                    // If getMe is empty, no station condition is added at all and every station's
                    // events pass.
                    if (result.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        result.getMe.ForEach(s =>
                        {
                            stations.Add("上报站点 LIKE '%," + EscapeSql(s) + ",%'");
                        });
                        sqlCommon += " AND (" + String.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    sqlCommon += " and (";
                    // 站点可包含多个，以逗号分隔的字符串
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sqlCommon += " 处理站点 like '%" + EscapeSql(station.Split(',')[i]) + "%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        sqlCommon += " or";
                    }
                    sqlCommon += ")";
                }
            }
            // This repeats the configuration-level businessType check on the joined outer rows,
            // using the 业务类型 column brought in by the join.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlCommon = sqlCommon + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlCommon = sqlCommon + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // 事件编号和上报人 、上报人部门 、摘要[i]查询
                string sqlEventInfo = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                // The {0} placeholder appears in every alternative and is filled once with the
                // escaped term. A search for X therefore matches 事件编号, 上报人名称, 上报人部门 or any of the
                // nCol summary columns containing X.
                for (int i = 0; i < nCol; i++)
                {
                    sqlEventInfo += " or 摘要" + i + " like '%{0}%'";
                }
                sqlEventInfo += ")";
                sqlCommon += string.Format(sqlEventInfo, EscapeSql(eventInfo));
            }
            if (!String.IsNullOrEmpty(eventName))
            {
                sqlCommon = sqlCommon + " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!String.IsNullOrEmpty(reportDepart))
            {
                // 上报人部门 and 上报人名称 accept comma lists here, with exact matches inside IN.
                sqlCommon = sqlCommon + " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")";
            }
            if (!String.IsNullOrEmpty(reporter))
            {
                sqlCommon = sqlCommon + " and 上报人名称 in (" + string.Join(",", reporter.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")";
            }

            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                // The date filter applies only when both dates are present. The strings are
                // compared with 上报时间 as given, without parsing, unlike the box and done-case
                // builders, which parse dateFrom.
                sqlCommon = sqlCommon + " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            return sqlCommon;
        }

        /// <summary>
        /// Answers whether any main table in 工单事件配置表 is shared by more than one event name. The
        /// answer is computed on the first call and cached in multEventCommonTable. A non-blank
        /// ConfigMultEventCommonTable data-dictionary value forces false without querying.
        /// </summary>
        public static bool IsMultEventCommonTable()
        {
            if (multEventCommonTable == null)
            {
                multEventCommonTable = new MultEventCommonTable();
                if (!String.IsNullOrWhiteSpace(WorkFlowSupport.getDataDictValue("ConfigMultEventCommonTable")))
                {
                    // The forced false is cached as well, so the data-dictionary value is read
                    // only once.
                    multEventCommonTable.b_MultEventCommonTable = false;
                    return multEventCommonTable.b_MultEventCommonTable;
                }

                string sql = @"select count(*) from 
                            (select [事件主表],count([事件名称]) eventcount from [工单事件配置表] group by [事件主表])t 
                           where t.eventcount>1";
                // Counts the main tables whose event-name count exceeds 1. For example, two events
                // stored in one table give a count of 1 and make the flag true.
                multEventCommonTable.b_MultEventCommonTable = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql)) > 0;
                return multEventCommonTable.b_MultEventCommonTable;
            }
            return multEventCommonTable.b_MultEventCommonTable;
        }
        /// <summary>
        /// Holds the cached flag. A null reference in the static field means the flag has not been
        /// computed yet.
        /// </summary>
        public class MultEventCommonTable
        {
            public bool b_MultEventCommonTable;
        }

        /// <summary>
        /// Builds the overview list query in three steps: the main query from
        /// GetEventOverviewSqlMain, optional paging through GetPagedQuerySql2, then a left join
        /// that attaches each event's current undertaker text.
        /// </summary>
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "",
            string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            string sql = EventAndCaseOper.GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
            reporter, dateFrom, dateTo, sameStation);
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned events (是否置顶 1) sort first. The isnull expression is prepended after
                // QuoteSortFields runs, because quoting would bracket it as a column name.
                // Example: "上报时间" becomes "isnull(是否置顶,0) desc,[上报时间]".
                sortFields = "isnull(是否置顶,0) desc," + QuoteSortFields(sortFields);
                // direction is compared with "desc" exactly. Any other value, including "DESC",
                // passes false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");

            }
            // For each 事件编号 with open cases (工单流程状态表.是否结束 0 joined to FLOWDOINGCASE), builds one
            // "流程名称： 承办人…； " segment per flow using FOR XML PATH('') at two levels. The inner
            // level joins the undertakers of one flow; the outer level joins the flows of one
            // event. Example: flow F with undertakers U1 and U2 gives "F： U1 U2； ". Rows with an
            // empty 事件编号 or 流程名称 are skipped.
            string sqlGetUndertaker = @"SELECT 事件编号,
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
            // The left join keeps events with no open case, whose 承办人信息 is then NULL. The same
            // text is exposed a second time as 处理人信息.
            sql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", sql, sqlGetUndertaker);
            return sql;
        }

        /// <summary>
        /// 获取首页事件列表SQL:供获取首页各种状态数量使用，直接关闭的也需要算出各种状态的数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型，业务系统、巡检系统</param>
        /// <param name="station">站点名称</param>
        /// <param name="businessType">业务类型，如果需要组合查询则为逗号分隔的字符串，如 市政公用,城市管理</param>
        /// <param name="eventState">事件状态，事件状态值，如果需要组合查询则为逗号分隔的字符串，如 待处理,待审核</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件号，上报人名称</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始时间，如2018-01-01，不为空时结束时间同时不为空</param>
        /// <param name="dateTo">结束时间，如2018-01-02，不为空时开始时间同时不为空</param>
        /// <param name="sameStation">多个站点时是否仅当前站点数据，1表示是</param>
        public static string GetEventOverviewSqlMainForStatusNum(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "",
          string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // 可用的事件名称集合
            string sql = string.Format("select t3.* from 工单事件配置表 t3 where 1=1 ");

            //  多事件共用主表，需要业务类型区分
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Uses the same configuration filtering as GetEventOverviewSqlMain, so the state
                // counts describe the same set of events as the overview list.
                sql = sql + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            // Same sysType rule as the list builder: 业务系统 and 巡检系统 exclude ",工程管理"; any other
            // value must appear after a comma in 事件权限.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        } break;
                    case "巡检系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        }
                        break;
                    default:
                        {
                            sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        }
                        break;
                }
            }

            // When no configuration matches, the method returns "", and the caller then executes
            // that empty text.
            DataTable eventInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventInfoTable == null || eventInfoTable.Rows.Count == 0)
            {
                return "";
            }
            // 找到摘要字段最多的那个 
            int nCol = 0;
            foreach (DataRow row in eventInfoTable.Rows)
            {
                // nCol is still needed because the eventInfo search below checks every padded
                // summary column.
                nCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, nCol);
            }

            // Uses fewer fixed columns than the list query: only what the filters and the grouping
            // read. The padded summaries follow because the eventInfo search needs them.
            string sqlCommon = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            // 拼接
            for (int i = 0; i < eventInfoTable.Rows.Count; i++)
            {
                DataRow dr = eventInfoTable.Rows[i];
                string[] column = dr["摘要字段"].ToString().Split(',');

                string sqlColumn = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (column.Length != 0)
                {
                    // Limits the field lookup to this event's summary names, as in the list
                    // builder.
                    sqlColumn += string.Format(" and 字段名 in ({0})", string.Join(",", column.Select(a => string.Format("'{0}'", a))));
                }
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(sqlColumn);
                // 拼接无效字符替代字符串时，无需加入新增字段
                for (int j = 0; j < nCol; j++)
                {
                    bool isHaveCol = false;
                    // 此事件摘要字段不足其他内容补齐
                    if (column.Length <= j || column[j] == "")
                    {
                        // Pads events with shorter summary lists so every branch has nCol summary
                        // columns.
                        sqlCommon += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        for (int k = 0; k < columnTable.Rows.Count; k++)
                        {
                            if (columnTable.Rows[k]["字段名"].ToString().Equals(column[j]))
                            {
                                if (columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                        columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    // Dates are converted with style 20 so a text search sees
                                    // yyyy-mm-dd hh:mi:ss.
                                    sqlCommon += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", column[j], j);
                                }
                                else
                                {
                                    sqlCommon += string.Format(", convert(varchar(500),{0}) as 摘要{1}", column[j], j);
                                }
                                isHaveCol = true;
                                break;
                            }

                        }

                        if (!isHaveCol)
                        {
                            // A summary field that is configured but not found is replaced by an
                            // empty string.
                            sqlCommon += string.Format(",'' as 摘要{0}", j);
                        }
                    }
                }
                // 添加表名
                sqlCommon += " from " + dr["事件主表"].ToString() + " with(nolock) ";
                // Limits shared main tables to one event per branch, so rows are not counted once
                // per event that shares the table.
                if (IsMultEventCommonTable())
                {
                    sqlCommon += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // 最后一个不添加union all
                if (i + 1 >= eventInfoTable.Rows.Count)
                {
                    break;
                }
                sqlCommon = sqlCommon + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            }

            // Wraps the union into a count per state: each result row is one 事件状态 with its count
            // in NUM. The configuration join here brings in only 业务类型, which the businessType
            // filter reads.
            sqlCommon = @"
                select count(事件状态) NUM,事件状态 from (
                select
                T.*
                ,工单事件配置表.业务类型
                from(" + sqlCommon + ") T" + @"
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            // 未删除的事件
            sqlCommon += " where (是否删除 is null or 是否删除 <> 1) ";
            // 用户所能看到的站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Same sameStation rule as the list builder: the user's getMe stations are matched
                // against comma-delimited 上报站点, and an empty getMe adds no condition.
                if (!String.IsNullOrEmpty(sameStation)
                    && sameStation == "1"
                    && !String.IsNullOrEmpty(userID))
                {
                    var result = WorkFlowManageOper.GetStation(userID, "", "");
                    if (result.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        result.getMe.ForEach(s =>
                        {
                            stations.Add("上报站点 LIKE '%," + EscapeSql(s) + ",%'");
                        });
                        sqlCommon += " AND (" + String.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    sqlCommon += " and (";
                    // 站点可包含多个，以逗号分隔的字符串
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        // Substring match per station, joined with OR, just like the list builder.
                        sqlCommon += " 处理站点 like '%" + EscapeSql(station.Split(',')[i]) + "%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        sqlCommon += " or";
                    }
                    sqlCommon += ")";
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlCommon = sqlCommon + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlCommon = sqlCommon + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            // The search term is trimmed and matched against 事件编号, 上报人名称, 上报人部门 and every summary
            // column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // 事件编号和上报人 、上报人部门 、摘要[i]查询
                string sqlEventInfo = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < nCol; i++)
                {
                    sqlEventInfo += " or 摘要" + i + " like '%{0}%'";
                }
                sqlEventInfo += ")";
                sqlCommon += string.Format(sqlEventInfo, EscapeSql(eventInfo));
            }
            if (!String.IsNullOrEmpty(eventName))
            {
                sqlCommon = sqlCommon + " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!String.IsNullOrEmpty(reportDepart))
            {
                sqlCommon = sqlCommon + " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")";
            }
            if (!String.IsNullOrEmpty(reporter))
            {
                sqlCommon = sqlCommon + " and 上报人名称 in (" + string.Join(",", reporter.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")";
            }

            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                sqlCommon = sqlCommon + " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            // The GROUP BY has to come last, since every filter above appends to the WHERE clause.
            sqlCommon = sqlCommon + " group by 事件状态";
            return sqlCommon;
        }

        /// <summary>
        /// Returns eight fixed state entries in display order, with 全部 first. Each database count
        /// is written into the entry whose name matches, and only those counts add up into 全部.
        /// Returns null with 1004 when the query gives no rows.
        /// </summary>
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string sql = EventAndCaseOper.GetEventOverviewSqlMainForStatusNum(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
            reporter, dateFrom, dateTo, sameStation);

            List<EventItemState> items = new List<EventItemState>();
            // Seeding with zeros makes a state with no events still appear, with 0.
            items.Add(new EventItemState("全部", 0));
            items.Add(new EventItemState("待处理", 0));
            items.Add(new EventItemState("待审核", 0));
            items.Add(new EventItemState("处理中", 0));
            items.Add(new EventItemState("已处理", 0));
            items.Add(new EventItemState("无效", 0));
            items.Add(new EventItemState("结案关闭", 0));
            items.Add(new EventItemState("直接关闭", 0));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            int nSum = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string status = DBTool.ToString(dr["事件状态"]);
                int nNum = DBTool.ToInt(dr["NUM"]);
                // States outside the eight names are neither listed nor added to 全部: counts 待处理 3,
                // 处理中 2 and an unlisted state 5 give 全部 5.
                int nFoundIndex = items.FindIndex(item => item.Status == status);
                if (nFoundIndex >= 0)
                {
                    nSum += nNum;
                    items[nFoundIndex].Num = nNum;
                }
            }
            // Index 0 is the 全部 entry added first. Its value is the sum of the matched states
            // only.
            items[0].Num = nSum;

            return items;
        }

        /// <summary>
        /// Collects four counts for one user into a single-element list: events reported by
        /// reporter, events waiting for dispatch, cases in progress and cases done. statusCode and
        /// errMsg end up as set by GetEventBoxStateNum, the last call that takes them; the two case
        /// counts after it report no status.
        /// </summary>
        public List<EventCaseStatModel> GetEventAndCaseStatistic(string userID, string sysType, string reporter, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // 统计当前用户上报的事件,直接关闭的事件 也扔过去了 数目+1!
            // 需要指定用户对它处理站点有权限，即它能在事件总览屏中找到，否则数目不一致
            // 采集员可以按单位上报
            EventCaseStatModel item = new EventCaseStatModel();
            item.UserID = userID;
            // Only sysType and reporter filter this count, and no station list is passed. A null
            // result (no rows) is read as 0.
            List<EventItemState> eventItems = GetEventOverviewStateNum(userID, sysType, "", "", "", "", "", "", reporter, "", "", "", out statusCode, out errMsg);
            item.上报事件数量 = eventItems == null ? 0 : eventItems.Find(state => state.Status == "全部").Num;

            // 统计当前所有站点的待调度的数量，包含待处理和待审核，用于市法制办科员
            eventItems = GetEventBoxStateNum(userID, "", "待处理,待审核", "", "", "", "", "", "", sysType, "", "", "", out statusCode, out errMsg, "");
            // Takes the 全部 entry of the list built from the user's event box query, limited to 待处理
            // and 待审核.
            item.待调度事件数量 = eventItems == null ? 0 : eventItems.Find(state => state.Status == "全部").Num;

            // 统计当前用户在办的数量
            item.在办工单数量 = GetCurrentUserDoingBoxForNum(userID, 20, 1, "流程名称", "desc", sysType,
            "", "", "", "", "", "", "", "", "", "");

            // 统计当前用户已办的数量
            item.已办工单数量 = GetCurrentUserDoneBoxForNum(userID, 20, 1, "流程名称", "desc", sysType, "",
            "", "", "", "", "", "", "");

            return new List<EventCaseStatModel> { item };

        }

        /// <summary>
        /// Counts the user's in-progress cases. The base SQL comes from
        /// EventMethod.GetDoingBoxSqlByNodeName and can be filtered by whether this user has
        /// already acted on the current step. The wrapped query is then counted through
        /// GetRecordCount, and its errMsg is discarded.
        /// </summary>
        public int GetCurrentUserDoingBoxForNum(string userID, int pageSize, int pageIndex, string sortFields,
           string direction, string sysType, string businessType, string operType, string eventState, string flowName,
          string nodeName, string eventInfo, string dateFrom, string dateTo, string isReaded, string isFav)
        {
            string sql = EventMethod.GetDoingBoxSqlByNodeName(userID, sysType, businessType, operType, eventState, flowName,
            eventInfo, dateFrom, dateTo, nodeName, isFav, "");

            if (!string.IsNullOrEmpty(isReaded))
            {
                // History rows are matched by operator name, so the user ID is first turned into a
                // name.
                string userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
                // Grouping the history by case and node gives at most one H row per step, so the
                // left join does not multiply T rows.
                sql = @"SELECT T.* FROM (" + sql + ") T LEFT JOIN (SELECT 工单编号,节点名称 FROM 工单历史操作记录表 WHERE 操作人名称='" + EscapeSql(userName) + "' AND 移交方向=0 GROUP BY 工单编号,节点名称) H ON H.工单编号 = T.案件编号 AND H.节点名称 = T.活动名称";
                // isReaded "1" keeps steps with a matching history row from this user with 移交方向 0.
                // "0" keeps the others. Any other non-empty value adds the join without a WHERE,
                // so all rows stay.
                if (isReaded == "1")
                {
                    sql += " WHERE H.工单编号 IS NOT NULL";
                }
                else if (isReaded == "0")
                {
                    sql += " WHERE H.工单编号 IS NULL";
                }
            }

            // distinct collapses identical rows before counting. The 时限记录 subquery counts the
            // time-limit records of each case.
            sql = string.Format(@"select distinct *,(select COUNT(*) from dbo.工单时限记录表 r where T1.案件编号 = r.工单编号) as 时限记录 from ({0}) T1", sql);
            string errMsg;
            int nCount = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            return nCount;
        }

        /// <summary>
        /// 获取首页事件列表事件名称数量
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型，业务系统、巡检系统</param>
        /// <param name="station">站点名称</param>
        /// <param name="businessType">业务类型，如果需要组合查询则为逗号分隔的字符串，如 市政公用,城市管理</param>
        /// <param name="eventState">事件状态，事件状态值，如果需要组合查询则为逗号分隔的字符串，如 待处理,待审核</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件号，上报人名称</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始时间，如2018-01-01，不为空时结束时间同时不为空</param>
        /// <param name="dateTo">结束时间，如2018-01-02，不为空时开始时间同时不为空</param>
        public List<EventItemState> GetEventBoxStateNum(string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart,
            string reporter, string dateFrom, string dateTo, string sysType, string excludeStates, string area, string timeType, out string statusCode, out string errMsg, string station = "")
        {
            statusCode = "0000";
            errMsg = "";
            // Builds the event box query with the user's station and permission rules. The
            // builder's text ends inside its WHERE clause, so the optional station argument is
            // appended as one more AND with a substring match on T.处理站点.
            string sql = EventAndCaseOper.GetEventBoxSqlMainForNum(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
             reporter, dateFrom, dateTo, excludeStates, area, timeType);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql = sql + " and T.处理站点 like '%" + EscapeSql(station) + "%'";
            }
            // TelnoDex's GetStateNumBySql turns the query into per-state counts. A null or empty
            // result becomes status 1004 and null.
            List<EventItemState> items = TelnoDex.EventMethod.GetStateNumBySql(sql, eventState);
            if (items == null || items.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到事件状态的数量";
                return null;
            }

            return items;
        }

        /// <summary>
        /// 获取我的事件箱事件列表SQL
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型，业务系统、巡检系统</param>
        /// <param name="businessType">业务类型，如果需要组合查询则为逗号分隔的字符串，如 市政公用,城市管理</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件号，上报人名称</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人名称</param>
        /// <param name="dateFrom">开始时间，如2018-01-01，不为空时结束时间同时不为空</param>
        /// <param name="dateTo">结束时间，如2018-01-02，不为空时开始时间同时不为空</param>
        /// <param name="excludeStates">排除的事件状态(单退件则传入直接关闭,无效,审核退件)</param>
        public static string GetEventBoxSqlMainForNum(string userID, string sysType = "业务系统",
            string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "",
            string reporter = "", string dateFrom = "", string dateTo = "", string excludeStates = "", string area = "", string timeType = "")
        {
            // 可用的事件名称集合
            string sql = @"select distinct t3.* 
                            from FLOWNODE flowNode 
                            join FLOWCTRLTBL flowCtrl on flowNode.流程ID =  flowCtrl.流程ID and flowCtrl.流程状态 = 1
                            join FLOW_ROLE_PURVIEW purview on flowNode.节点类型 = 1 and flowNode.活动ID = purview.活动ID
                            join 工单流程配置表 t1 on t1.流程名称 = flowCtrl.流程名称 
                            join 工单事件流程配置表 t2 on t1.流程名称 = t2.流程名称 
                            join 工单事件配置表 t3 on t2.事件名称 = t3.事件名称 and (t3.是否发起 = 0 or t3.是否发起 = 2) and t3.是否上报 = 1 ";
            // The configuration set here is narrower than the overview's. It keeps only events
            // linked through 工单事件流程配置表 to an enabled flow (流程状态 1) whose start node (节点类型 1) has a
            // role permission, with 是否发起 0 or 2 and 是否上报 1. distinct collapses the repeats these
            // joins produce.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // With a user, a permission counts when its organisation is one of the user's role
                // organisations or is organisation 1. The ID is converted to an integer before it
                // goes into the text.
                sql += " join FLOW_USER_ROLE userRole on ((purview.机构ID = userRole.机构ID and userRole.用户ID=" + DBTool.ToInt(userID) + ") or purview.机构ID=1) ";
            }
            //  多事件共用主表，需要业务类型区分
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Restricts the configuration by business type before the union is built.
                sql = sql + " and t3.业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Same sysType rule as the overview builders.
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        } break;
                    case "巡检系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        }
                        break;
                    default:
                        {
                            sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        }
                        break;
                }
            }
            DataTable eventInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // When no configuration matches, the method returns "". GetEventBoxStateNum then
            // appends its station filter to that empty text.
            if (eventInfoTable.Rows.Count < 1)
            {
                return "";
            }

            // 找到摘要字段最多的那个 
            int nCol = 0;
            foreach (DataRow row in eventInfoTable.Rows)
            {
                // nCol is the widest summary list, used for both padding and the eventInfo search.
                nCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, nCol);
            }

            // 保存缺少是否删除列的主表名
            List<string> tableList = new List<string>();

            // The fixed columns match the state-count builder, so all branches and outer filters
            // see the same names.
            string sqlCommon = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            for (int i = 0; i < eventInfoTable.Rows.Count; i++)
            {
                DataRow dr = eventInfoTable.Rows[i];
                string[] column = dr["摘要字段"].ToString().Split(',');

                string sqlColumn = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (column.Length != 0)
                {
                    // Finds the configured summary fields that actually exist in this event's main
                    // table.
                    sqlColumn += string.Format(" and 字段名 in ({0})", string.Join(",", column.Select(a => string.Format("'{0}'", a))));
                }
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(sqlColumn);
                // 拼接无效字符替代字符串时，无需加入新增字段
                for (int j = 0; j < nCol; j++)
                {
                    bool isHaveCol = false;
                    // 此事件摘要字段不足其他内容补齐
                    if (column.Length <= j || column[j] == "")
                    {
                        // Pads events with shorter summary lists up to nCol.
                        sqlCommon += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        for (int k = 0; k < columnTable.Rows.Count; k++)
                        {
                            if (columnTable.Rows[k]["字段名"].ToString().Equals(column[j]))
                            {
                                // 添加时间类型转化
                                if (columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                        columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    // Date fields become yyyy-mm-dd hh:mi:ss text through style
                                    // 20.
                                    sqlCommon += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", column[j], j);
                                }
                                else
                                {
                                    sqlCommon += string.Format(", convert(varchar(500),{0}) as 摘要{1}", column[j], j);
                                }
                                isHaveCol = true;
                                break;
                            }

                        }

                        if (!isHaveCol)
                        {
                            // A configured field that is missing from the table becomes an empty
                            // placeholder.
                            sqlCommon += string.Format(",'' as 摘要{0}", j);
                        }
                    }
                }

                // 由于历史原因可能事件表缺失是否删除列这里统一处理一下
                string hasColumn;
                // Main tables without 是否删除 are collected here. The column is added to all of them
                // after the loop, before the caller runs this SQL, and the final 是否删除 filter needs
                // it to exist.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out hasColumn))
                {
                    tableList.Add(dr["事件主表"].ToString());
                }

                // 添加表名
                sqlCommon += " from " + dr["事件主表"].ToString() + " where 1=1 ";
                if (IsMultEventCommonTable())
                {
                    // A shared main table is split per event so its rows are not repeated.
                    sqlCommon += " and 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // 添加区域查询条件
                if (!string.IsNullOrEmpty(area) && column.Contains("所属区域"))
                {
                    // The area filter goes only into branches whose summary fields include 所属区域,
                    // so events without that field are not filtered by area. The value "空" selects
                    // rows whose 所属区域 is NULL or empty; any other value must match exactly.
                    if (area == "空")
                    {
                        sqlCommon += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    }
                    else
                    {
                        sqlCommon += " AND 所属区域='" + EscapeSql(area) + "'";
                    }
                }
                // 最后一个不添加union all
                if (i + 1 >= eventInfoTable.Rows.Count)
                {
                    break;
                }
                sqlCommon = sqlCommon + " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            }
            if (tableList.Count > 0)
            {
                string insertMsg = null;
                // Adds 是否删除 as int to every collected table in one call. insertMsg receives the
                // helper's message, which is not inspected.
                DatabaseHelper.Instance.InsertColumn(tableList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref insertMsg);
            }
            // The outer query joins the configuration back for 业务类型 and 事件主表. It opens with where
            // 1=1 so every later condition can start with and.
            sqlCommon = @"select T.*
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                from (" + sqlCommon + ") T " + @"
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";
            // 站点只有是当前人的事件
            if (!string.IsNullOrWhiteSpace(userID))
            {
                // 获取站点ID集合
                string[] stationArry = TelnoDex.FlowMethod.GetUserStationByUserID(userID).TrimStart(',').TrimEnd(',').Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // 处理站点采用模糊查询，因为工单需要上报多个站点,使用工单视图里面的处理站点有冗余
                List<string> converstationlist = new List<string>();
                // Stations come from FlowMethod.GetUserStationByUserID as a comma list, with outer
                // commas and empty items removed. ",A,B," gives A and B and the condition "and (
                // T.处理站点 like '%A%' or T.处理站点 like '%B%' )".
                for (int i = 0; i < stationArry.Length; i++)
                {
                    converstationlist.Add(" T.处理站点 like '%" + EscapeSql(stationArry[i]) + "%' ");
                }
                if (converstationlist.Count == 0)
                {
                    // A user with no station gets 1=0, so the query returns no rows rather than
                    // all stations.
                    converstationlist.Add(" 1=0 ");
                }
                sqlCommon += "and (" + string.Join("or", converstationlist) + ")";
            }
            //  工单状态 "待处理" "待审核" "处理中" 已办结  直接关闭 审核退件 无效件
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // The state list applies to the outer T rows. GetEventAndCaseStatistic passes
                // "待处理,待审核" here.
                sqlCommon += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // 事件编号和上报人 、上报人部门 、摘要[i]查询
                string sqlEventInfo = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                // Each padded summary column is searched as well, with the same escaped term
                // filling every {0}.
                for (int i = 0; i < nCol; i++)
                {
                    sqlEventInfo += " or 摘要" + i + " like '%{0}%'";
                }
                sqlEventInfo += ")";
                sqlCommon += string.Format(sqlEventInfo, EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                sqlCommon += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                // Unlike the overview builder, department and reporter here are single values
                // compared with =, not comma lists.
                sqlCommon += string.Format(" and T.上报人部门 = '{0}'", EscapeSql(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sqlCommon += string.Format(" and T.上报人名称 = '{0}'", EscapeSql(reporter));
            }
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                // Applied after any eventState IN list, so a state named in both lists is
                // excluded.
                sqlCommon += string.Format(" and T.事件状态 not in ({0}) ", string.Join(",", (excludeStates).Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // 判断传进来的参数是不是datetime型如果是添加天数
                DateTime dt = DateTime.Now;
                DateTime.TryParse(dateFrom, out dt);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                // timeType "上报时间" filters on report time; any other value, including empty,
                // filters on 更新时间. Both bounds are written with DateTime.ToString(), that is, in
                // the current culture's format.
                if (timeType == "上报时间")
                {
                    sqlCommon += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", dt.ToString(), dtTo.ToString());
                }
                else
                {
                    sqlCommon += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", dt.ToString(), dtTo.ToString());
                }
            }
            // Deleted rows are dropped last, on the outer T, once the 是否删除 column is sure to
            // exist.
            sqlCommon += " and (T.是否删除 is null or T.是否删除 <> 1)";
            return sqlCommon;
        }

        /// <summary>
        /// 取得当前用户已办工单的总个数
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页的记录数, 若该值小于等于0, 则默认值为10</param>
        /// <param name="pageIndex">当前查询的页码, 若该值小于等于0, 则默认值为1</param>
        /// <param name="sortFields">排序的字段, 若要对多个字段进行排序, 则用","分隔</param>
        /// <param name="direction">asc-升序, desc-降序</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="flowName">工作流名称</param>
        /// <param name="flowNodeName">工作流节点名称</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        public int GetCurrentUserDoneBoxForNum(string userID, int pageSize, int pageIndex,
        string sortFields, string direction, string sysType, string eventType, string businessType,
        string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo)
        {
            int nCount = 0;
            // Uses TelnoDex's EventMethod.GetDoneBoxSql, not this class's builder of the same
            // name. An empty SQL means no matching events and gives 0.
            string sqlCount = TelnoDex.EventMethod.GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo);
            if (string.IsNullOrWhiteSpace(sqlCount))
            {
                return nCount;
            }
            string errMsg;
            // The count's errMsg is discarded, so a failed count is indistinguishable from its
            // returned value.
            nCount = DatabaseHelper.Instance.GetRecordCount(sqlCount, out errMsg);

            return nCount;
        }

        /// <summary>
        /// 获取首页各种事件数量
        /// </summary>
        public List<EventItemState> GetEventOverviewEventNum(string userID, string eventName, string dateFrom, string dateTo,
            string sysType, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // In GetEventOverviewSqlMainForCount, sysType comes first in the parameter list,
            // unlike the other builders. Only station, event name and the date range are passed
            // here.
            string sql = EventAndCaseOper.GetEventOverviewSqlMainForCount(sysType, userID, station, "", "", eventName, "", "", "", dateFrom,
                     dateTo, "");

            List<EventItemState> items = new List<EventItemState>();
            // Counts rows per 事件名称, limited to the seven listed states. Each result item reuses
            // EventItemState, with Status holding the event name and Num its count.
            sql = string.Format(@"select 事件名称, COUNT(*) 数量 from ({0}) T where 事件状态 in ('处理中','待处理','待审核','无效','已处理','结案关闭','直接关闭')  group by 事件名称", sql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Only a null table counts as an error: the SQL is logged with the client IP and null
            // is returned with 1004. An empty table gives an empty list with "0000".
            if (dt == null)
            {
                // 将sql记录下来
                Logger.Append(DateTime.Now, "首页数目查询", "GetEventOverviewEventNum", 1,
                    "首页数目查询", sql, DBTool.GetClientIP());
                statusCode = "1004";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                EventItemState item = new EventItemState();
                item.Status = DBTool.ToString(dr["事件名称"]);
                item.Num = DBTool.ToInt(dr["数量"]);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// 获取首页事件列表SQL
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型，业务系统、巡检系统</param>
        /// <param name="station">站点名称</param>
        /// <param name="businessType">业务类型，如果需要组合查询则为逗号分隔的字符串，如 市政公用,城市管理</param>
        /// <param name="eventState">事件状态，事件状态值，如果需要组合查询则为逗号分隔的字符串，如 待处理,待审核</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件号，上报人名称</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">开始时间，如2018-01-01，不为空时结束时间同时不为空</param>
        /// <param name="dateTo">结束时间，如2018-01-02，不为空时开始时间同时不为空</param>
        /// <param name="sameStation">多个站点时是否仅当前站点数据，1表示是</param>
        public static string GetEventOverviewSqlMainForCount(string sysType, string userID = "", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "",
          string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // 可用的事件名称集合
            string sql = string.Format(@"select t3.* from 工单事件配置表 t3 where  t3.是否上报 = 1");

            // Same sysType rule as the list builder. The configuration is limited to 是否上报 1 and
            // takes no business-type or event-name filter at this stage.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        } break;
                    case "巡检系统":
                        {
                            sql += " and t3.事件权限 not like '%,工程管理%'";
                        }
                        break;
                    default:
                        {
                            sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        }
                        break;
                }
            }

            DataTable eventInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (eventInfoTable == null || eventInfoTable.Rows.Count == 0)
            {
                // When no configuration matches, the method returns "", which callers wrap as a
                // subquery.
                return "";
            }
            // 找到摘要字段最多的那个 
            int nCol = 0;
            foreach (DataRow row in eventInfoTable.Rows)
            {
                nCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, nCol);
            }

            // The count builder selects only the columns that are grouped or filtered on, so it
            // needs no summary padding. nCol is worked out but not used here. 上报时间 is selected
            // only when a date range filters on it.
            bool byDate = !String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo);
            string sqlCommon = "select  事件名称,事件编号,事件状态," + (byDate ? "上报时间," : "") + "上报站点,处理站点,是否删除";
            // 拼接
            for (int i = 0; i < eventInfoTable.Rows.Count; i++)
            {
                DataRow dr = eventInfoTable.Rows[i];
                // 添加表名
                sqlCommon += " from " + dr["事件主表"].ToString();
                // This builder asks TelnoDex's EventMethod.IsMultEventCommonTable, not this
                // class's cached flag.
                if (EventMethod.IsMultEventCommonTable())
                {
                    // The first condition in a branch, so it opens with where; branches here carry
                    // no deleted-row filter of their own.
                    sqlCommon += " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // 最后一个不添加union all
                if (i + 1 >= eventInfoTable.Rows.Count)
                {
                    break;
                }
                // Each further branch repeats the same column list, including 上报时间 only when
                // byDate is set, so the union stays aligned.
                sqlCommon = sqlCommon + " union all select 事件名称,事件编号,事件状态," + (byDate ? "上报时间," : "") + "上报站点,处理站点,是否删除";
            }
            // Unlike the list and state builders, this wrapper adds no configuration join.
            sqlCommon = @"
                select * from (
                select
                T.*
                from(" + sqlCommon + ") T" + @"
            ) newTable ";
            // 未删除的事件
            sqlCommon += " where (是否删除 is null or 是否删除 <> 1) ";
            // 用户所能看到的站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Same sameStation rule as the list query. Without it, this builder matches 处理站点
                // exactly against the station list instead of by substring: "A,B" gives in
                // ('A','B').
                if (!String.IsNullOrEmpty(sameStation)
                    && sameStation == "1"
                    && !String.IsNullOrEmpty(userID))
                {
                    var result = WorkFlowManageOper.GetStation(userID, "", "");
                    if (result.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        result.getMe.ForEach(s =>
                        {
                            stations.Add("上报站点 LIKE '%," + EscapeSql(s) + ",%'");
                        });
                        sqlCommon += " AND (" + String.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    // 站点可包含多个，以逗号分隔的字符串
                    sqlCommon += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sqlCommon = sqlCommon + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // Both callers pass "" here and filter states themselves in their outer query.
                sqlCommon = sqlCommon + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!String.IsNullOrEmpty(eventName))
            {
                sqlCommon = sqlCommon + " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }

            if (byDate)
            {
                // This relies on 上报时间 having been selected into each branch whenever byDate is
                // true. The strings are compared unparsed.
                sqlCommon = sqlCommon + " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            return sqlCommon;
        }
        /// <summary>
        /// 获取首页各种状态下各个事件的数量(待处理、待审核等)
        /// </summary>
        public List<EventItemState> GetEventStatesOverviewNum(string userID, string eventName, string dateFrom, string dateTo,
            string sysType, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Uses the same builder and filters as GetEventOverviewEventNum, so the two home-page
            // counts cover the same rows.
            string sql = EventAndCaseOper.GetEventOverviewSqlMainForCount(sysType, userID, station, "", "", eventName, "", "", "", dateFrom,
                     dateTo, "");

            List<EventItemState> items = new List<EventItemState>();
            // 统计首页各种状态下各个事件的数量
            sql = string.Format(@"select 事件状态, COUNT(事件编号) 数量 from ({0}) T  where 事件状态 in ('处理中','待处理','待审核','无效','已处理','结案关闭','直接关闭') group by 事件状态", sql);
            // Groups by state instead of event name. Unlike GetEventOverviewEventNum, an empty
            // result also returns null with 1004, and errMsg carries the database message after
            // the EX1004 prefix.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dt == null || dt.Rows.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                EventItemState item = new EventItemState();
                item.Status = DBTool.ToString(dr["事件状态"]);
                item.Num = DBTool.ToInt(dr["数量"]);
                items.Add(item);
            }

            return items;
        }

        /// <summary>
        /// 取得当前用户已办工单(或指定人已办工单)
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="pageSize">每页的记录数, 若该值小于等于0, 则默认值为10</param>
        /// <param name="pageIndex">当前查询的页码, 若该值小于等于0, 则默认值为1</param>
        /// <param name="sortFields">排序的字段, 若要对多个字段进行排序, 则用","分隔</param>
        /// <param name="direction">asc-升序, desc-降序</param>
        /// <param name="totalNum">输出参数, 总的记录数</param>
        /// <returns>成功时返回已办工单列表(包含起草节点), 否则返回null</returns>
        public List<CaseItem> GetCurrentUserDoneBox(string userID, int pageSize, int pageIndex,
        string sortFields, string direction, string sysType, string eventType, string businessType,
        string flowName, string flowNodeName, string eventState, string eventInfo, string dateFrom, string dateTo,
        out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> caseItems = new List<CaseItem>();
            // Uses this class's GetDoneBoxSql. An empty string means the user has no eligible
            // events, and an empty list is returned with status "0000".
            string sqlCount = EventAndCaseOper.GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo);
            if (string.IsNullOrEmpty(sqlCount))
            {
                return caseItems;
            }

            // One worker object carries both SQL texts and is handed to both threads. count and dt
            // are read from it afterwards.
            Robot.CaseThreadMethod caseThread = new Robot.CaseThreadMethod();
            caseThread.sqlCount = sqlCount;

            string sql;
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Same paging arithmetic as the overview: pageSize 10 and pageIndex 2 give 11 and
                // 21. Sort fields are quoted, but no pinned-first prefix is added.
                int nStartNum = (pageSize * (pageIndex - 1)) + 1;
                int nEndNum = (pageSize * pageIndex) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlCount, QuoteSortFields(sortFields), nStartNum, nEndNum,
                 direction == "desc");
            }
            else
            {
                // Without paging, the full query doubles as the data query.
                sql = sqlCount;
            }

            caseThread.sqlDt = sql;
            // The count and the data query run on two threads in parallel.
            Thread threadCount = new Thread(new ParameterizedThreadStart(caseThread.GetRecordCount));
            threadCount.Start(caseThread);
            Thread threadDataTable = new Thread(new ParameterizedThreadStart(caseThread.GetDataTable));
            threadDataTable.Start(caseThread);

            // count and dt are read only after both Join calls return.
            threadCount.Join();
            threadDataTable.Join();
            totalNum = caseThread.count;
            DataTable dt = caseThread.dt;

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            try
            {
                // 同一事件的摘要字段走一次查询即可
                Dictionary<string, List<string>> dicSummaryFields = new Dictionary<string, List<string>>();
                // Builds one CaseItem per row. Summary names are fetched once per event name and
                // reused through dicSummaryFields.
                for (int index = 0; index < dt.Rows.Count; index++)
                {
                    DataRow dr = dt.Rows[index];
                    CaseItem item = new CaseItem();
                    item.CaseNo = DBTool.ToString(dr["案件编号"]);
                    item.EventCode = DBTool.ToString(dr["事件编号"]);
                    item.EventName = DBTool.ToString(dr["事件名称"]);
                    item.Station = DBTool.ToString(dr["处理站点"]);
                    item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                    item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                    item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                    // ID0 identifies the done step, and the next-step lookup below uses it as
                    // PRESTEP.
                    item.StepID = DBTool.ToString(dr["ID0"]);
                    item.FlowName = DBTool.ToString(dr["流程名称"]);
                    item.FlowID = DBTool.ToString(dr["流程ID"]);
                    item.ActiveID = DBTool.ToString(dr["活动ID"]);
                    item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                    item.FinishTime = DBTool.ToDateString(dr["办结时间"]);
                    // 下个环节的下潜ID是当前环节的PRESTEP
                    string sqlNextStepId = String.Format(@"SELECT ID0 FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) 
                                        FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 )) t WHERE rid = 1 and PRESTEP={0} and 案件编号='{1}' and isnull(已办事件, '') = ''"
                                        , item.StepID, item.CaseNo);
                    // Finds the case's newest live step (ROW_NUMBER 1 by ID0 descending among rows
                    // with 现状标志 1 and 历史标志 not 1) whose PRESTEP is this done step and whose 已办事件
                    // is still empty. This is one scalar query per row.
                    item.NextStepID = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlNextStepId));
                    item.IsOver = DBTool.ToString(dr["是否结束"]);
                    item.ActiveName = DBTool.ToString(dr["节点名称"]);
                    // 如果工作流未指定节点名称,则取在办工单中的活动名称
                    if (String.IsNullOrEmpty(item.ActiveName) && item.IsOver != "1")
                    {
                        string sqlActiveName = @"select [活动名称] from [FLOWDOINGCASE] 
                                      where [案件编号]='" + item.CaseNo + "'"
                                               + " order by ID0 desc";
                        // Only for unfinished cases: the newest FLOWDOINGCASE row by ID0 supplies
                        // the activity name.
                        item.ActiveName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sqlActiveName));
                    }
                    // Asks TelnoDex.FlowMethod for the nodes this user undertook on the case, once
                    // per row.
                    item.UndertakeNodes = TelnoDex.FlowMethod.
                        GetUndertakeNodesByUserID(item.CaseNo, userID);

                    List<string> list = new List<string>();
                    // The cache key is the event name alone, so the first row's BusinessType value
                    // decides the names used for every row of that event.
                    if (!dicSummaryFields.ContainsKey(item.EventName))
                    {
                        list = TelnoDex.EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                        dicSummaryFields.Add(item.EventName, list);
                    }
                    else
                    {
                        list = dicSummaryFields[item.EventName];
                    }
                    // 拼接摘要
                    string[] arrSummaryField = list[0].Split(',');
                    // Empty summary values are skipped, so values A, "" and C give Summary "A — C
                    // — " and a SummaryDetail with two labelled parts before trimming.
                    for (int i = 0; i < arrSummaryField.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(dt.Rows[index]["摘要" + i].ToString()))
                        {
                            item.Summary = item.Summary + dt.Rows[index]["摘要" + i].ToString() + " — ";
                            item.SummaryDetail = item.SummaryDetail + arrSummaryField[i] + "：" + dt.Rows[index]["摘要" + i] + "&emsp;";
                        }
                    }
                    // 截取最后的&emsp;
                    int nlastindex = item.SummaryDetail.Trim().LastIndexOf('&');
                    // Cuts a trailing "&emsp;" (6 characters) from SummaryDetail, as in the
                    // overview mapping.
                    if (nlastindex >= 0 && item.SummaryDetail.Trim().Substring(nlastindex).Length == 6)
                    {
                        item.SummaryDetail = item.SummaryDetail.Remove(nlastindex).Trim();
                    }
                    // 截取最后的' — '
                    nlastindex = item.Summary.Trim().LastIndexOf('—');
                    // Trim removes the space after the last dash, so the trimmed text ends in "—"
                    // and the length-1 check cuts it: "A — C — " becomes "A — C".
                    if (nlastindex >= 0 && item.Summary.Trim().Substring(nlastindex).Length == 1)
                    {
                        item.Summary = item.Summary.Remove(nlastindex).Trim();
                    }
                    item.DoingPage = DBTool.ToString(dr["办理页面"]);
                    item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                    caseItems.Add(item);

                }
            }
            catch (Exception)
            {
                // Any exception during mapping, including a missing column, discards the partial
                // list and returns null with 1004.
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            return caseItems;
        }

        /// <summary>
        /// 根据条件获取已办工单的SQL
        /// </summary>
        /// <param name="userID">如果为空则是自己，不为空时为查询其他人的任务，如管理员可以查询其他用户的已办工单</param>
        public static string GetDoneBoxSql(string userID, string sysType,
            string eventType = "", string businessType = "", string flowName = "", string flowNodeName = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            string tableName = "";
            // 获取流程名称
            string sql = @"select distinct t1.* from 
                工单事件配置表 t1 join
                工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 {0}
                join 
                (
	                select distinct FLOWCTRLTBL.流程名称 
	                from LANDFLOWGLOB join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                where 承办人ID = '" + EscapeSql(userID) + @"') t3 on t2.流程名称 = t3.流程名称 where 1=1 ";
            // The configuration is limited to events whose flows contain any LANDFLOWGLOB step
            // handled by this user. The {0} slot sits in the join to 工单事件流程配置表, so string.Format
            // runs in both branches to fill it with a flowName filter or remove it.
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(sql, @" and t2.流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")");
            }
            else
            {
                sql = string.Format(sql, "");
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Business type and event name (passed as eventType) narrow the configuration rows
                // before the union is built.
                sql = sql + string.Format(" and t1.业务类型 in ({0})", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql = sql + string.Format(" and t1.事件名称 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Here 工程管理 and any other value require ",<sysType>" in 事件权限. There is no 巡检系统
                // case, so unlike the overview builders, 巡检系统 takes the default branch and must
                // appear in 事件权限.
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sql += " and t1.事件权限 not like '%,工程管理%'";
                        } break;
                    case "工程管理":
                        {
                            sql += string.Format(" and t1.事件权限 like '%,{0}%'", sysType);
                            break;
                        }
                    default:
                        {
                            sql += string.Format(" and t1.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        }
                        break;
                }
            }

            // When no configuration matches, the method returns "", and both done-box callers
            // treat that as an empty result.
            DataTable eventInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql) as DataTable;
            if (eventInfoTable == null || eventInfoTable.Rows == null || eventInfoTable.Rows.Count < 1)
            {
                return "";
            }
            // 找到摘要字段最多的那个
            int nCol = 0;
            foreach (DataRow row in eventInfoTable.Rows)
            {
                // nCol sets the padding width and the number of summary columns the eventInfo
                // search covers.
                nCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, nCol);
            }

            // Each branch filters out deleted rows itself, since the outer done-case query has no
            // 是否删除 condition.
            sql = "select 事件编号,事件名称,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            // 保存所有的主表名
            List<string> tableList = new List<string>();
            for (int i = 0; i < eventInfoTable.Rows.Count; i++)
            {
                DataRow dr = eventInfoTable.Rows[i];
                string[] column = dr["摘要字段"].ToString().Split(',');

                string sqlColumn = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (column.Length != 0)
                {
                    sqlColumn += string.Format(" and 字段名 in ({0})", string.Join(",", column.Select(a => string.Format("'{0}'", a))));
                }
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(sqlColumn);
                // 拼接无效字符替代字符串时，无需加入新增字段
                for (int j = 0; j < nCol; j++)
                {
                    bool isHaveCol = false;
                    // 此事件摘要字段不足其他内容补齐
                    if (column.Length <= j || column[j] == "")
                    {
                        // Pads to nCol so branches with fewer summary fields still line up.
                        sql += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        for (int k = 0; k < columnTable.Rows.Count; k++)
                        {
                            if (columnTable.Rows[k]["字段名"].ToString().Equals(column[j]))
                            {
                                // 添加时间类型转化
                                if (columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                        columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    // Date summaries are converted with style 20, giving
                                    // yyyy-mm-dd hh:mi:ss text.
                                    sql += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", column[j], j);
                                }
                                else
                                {
                                    sql += string.Format(", convert(varchar(500),{0}) as 摘要{1}", column[j], j);
                                }
                                isHaveCol = true;
                                break;
                            }

                        }

                        if (!isHaveCol)
                        {
                            // A configured but missing field becomes an empty placeholder.
                            sql += string.Format(",'' as 摘要{0}", j);
                        }
                    }
                }

                // 由于历史原因可能事件表缺失是否删除列这里统一处理一下
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out tableName))
                {
                    // This call adds the column to the current main table. The current table
                    // comes back through tableName.
                    DatabaseHelper.Instance.InsertColumn(new string[] { dr["事件主表"].ToString() }, new string[] { "是否删除" }, new string[] { "int" }, ref tableName);
                }
                // 添加表名
                sql += " from " + dr["事件主表"].ToString() + " where (是否删除 is null or 是否删除 <> 1) ";
                // A shared main table is split per event name so a case's event row is not
                // repeated in T.
                if (IsMultEventCommonTable())
                {
                    sql += " and 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // 最后一个不添加union all
                if (i + 1 >= eventInfoTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件编号,事件名称,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            }
            // The data-dictionary value 办理日志HASH查询 "1" turns the FLOWNODE join into LEFT HASH
            // JOIN, a SQL Server join hint. Any other value leaves a plain LEFT JOIN.
            bool isOutUserHash = WorkFlowSupport.getDataDictValue("办理日志HASH查询") == "1" ? true : false;
            string timeSql = "";
            // The 办结时间 range goes into doneStep before ROW_NUMBER, so the newest done step is
            // chosen only among steps finished in the range.
            if (!string.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                // 判断传进来的参数是不是datetime型如果是添加天数
                DateTime dt = DateTime.Now;
                DateTime.TryParse(dateFrom, out dt);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                timeSql = string.Format(" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", dt.ToString(), dtTo.ToString());
            }
            // For each case, doneStep keeps this user's newest LANDFLOWGLOB row (highest ID0) that
            // is not the live current step (现状标志 not 1 or 历史标志 not 0) and has 已办事件 set. It is then
            // joined to the flow node, the case status, the padded event union T (on 事件编号 and
            // 事件名称), the flow configuration for the handling pages, and the flow control table.
            // Cases with 是否结束 0, 1 or 2 are kept.
            sql = string.Format(@"
                select T.*
                , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
                , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
                , flowNode.节点类型, flowNode.节点ID, caseJoin.是否结束
                , config.办理页面,config.手持办理页面,config.关闭事件
                FROM (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {0} AND 已办事件 IS NOT NULL {1}) t WHERE rid = 1 ) doneStep 
                LEFT {2} JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID 
                JOIN [工单流程状态表] caseJoin on caseJoin.[工单编号] = doneStep.案件编号
                JOIN ({3}) T on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
                JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
                JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
                where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0 or caseJoin.是否结束=2) ", DBTool.ToInt(userID), timeSql, isOutUserHash ? " HASH " : "", sql);

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // The flowName list is checked again on the step's actual flow name.
                sql += string.Format(" and flowCtrl.流程名称 in ({0})", string.Join(",",
                flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                // The node name must match exactly; a step without a FLOWNODE row has a NULL 节点名称
                // and fails this test.
                sql += string.Format(" and flowNode.节点名称 = '{0}'", EscapeSql(flowNodeName));
            }

            // The mainTable wrapper lets the later conditions refer to union and step columns by
            // plain name.
            sql = string.Format("select * from ({0}) mainTable where 1=1 ", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] eventStates = eventState.Split(',');
                string sqlEventState = "";
                foreach (string state in eventStates)
                {
                    sqlEventState += string.Format("'{0}',", EscapeSql(state));
                }
                // Each state is quoted and escaped, and the trailing comma is removed: "待处理,处理中"
                // gives in ('待处理','处理中').
                sql += string.Format(" and 事件状态 in ({0})", sqlEventState.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'",
                     EscapeSql(eventInfo.Trim('-').Trim()));
                string strEventInfo = "";
                for (int i = 0; i < nCol; i++)
                {
                    strEventInfo += string.Format(" or 摘要" + i + " like '%{0}%'", EscapeSql(eventInfo.Trim('-').Trim()));
                }
                sql += strEventInfo + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                // 判断传进来的参数是不是datetime型如果是添加天数
                DateTime dt = DateTime.Now;
                DateTime.TryParse(dateFrom, out dt);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", dt.ToString(), dtTo.ToString());
            }
            return sql;
        }

        /// <summary>
        /// 办理日志查询工单sql
        /// </summary>
        public static string GetDoneBoxSqlNum(string userID, string sysType,
            string eventType = "", string businessType = "", string flowName = "", string flowNodeName = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "")
        {
            string tableName = "";
            // 第一步.获取该账户下所有个的事件
            // 获取工单
            string sql = @"select distinct t1.* from 
                工单事件配置表 t1 join
                工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 {0}
                join 
                (
	                select distinct FLOWCTRLTBL.流程名称 
	                from LANDFLOWGLOB join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                where 承办人ID = '" + EscapeSql(userID) + @"') t3 on t2.流程名称 = t3.流程名称 where 1=1 ";
            // Follows the same steps as GetDoneBoxSql and differs only in the final projection, so
            // any filter change belongs in both.
            if (!string.IsNullOrEmpty(flowName))
            {
                sql = string.Format(sql, @" and t2.流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")");
            }
            else
            {
                sql = string.Format(sql, "");
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql = sql + string.Format(" and t1.业务类型 in ({0})", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql = sql + string.Format(" and t1.事件名称 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // Same sysType rule as GetDoneBoxSql, including the lack of a 巡检系统 case.
                switch (sysType)
                {
                    case "业务系统":
                        {
                            sql += " and t1.事件权限 not like '%,工程管理%'";
                        } break;
                    case "工程管理":
                        {
                            sql += string.Format(" and t1.事件权限 like '%,{0}%'", sysType);
                            break;
                        }
                    default:
                        {
                            sql += string.Format(" and t1.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        }
                        break;
                }
            }

            DataTable eventInfoTable = DatabaseHelper.Instance.ExecuteDataTable(sql) as DataTable;
            if (eventInfoTable == null || eventInfoTable.Rows == null || eventInfoTable.Rows.Count < 1)
            {
                // When no configuration matches, the method returns "".
                return "";
            }
            // 找到摘要字段最多的那个
            int nCol = 0;
            foreach (DataRow row in eventInfoTable.Rows)
            {
                nCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, nCol);
            }

            // Branch columns match GetDoneBoxSql so the same joins and filters apply.
            sql = "select 事件编号,事件名称,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            // 保存所有的主表名
            List<string> tableList = new List<string>();
            for (int i = 0; i < eventInfoTable.Rows.Count; i++)
            {
                DataRow dr = eventInfoTable.Rows[i];
                string[] column = dr["摘要字段"].ToString().Split(',');

                string sqlColumn = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (column.Length != 0)
                {
                    sqlColumn += string.Format(" and 字段名 in ({0})", string.Join(",", column.Select(a => string.Format("'{0}'", a))));
                }
                DataTable columnTable = DatabaseHelper.Instance.ExecuteDataTable(sqlColumn);
                // 拼接无效字符替代字符串时，无需加入新增字段
                for (int j = 0; j < nCol; j++)
                {
                    bool isHaveCol = false;
                    // 此事件摘要字段不足其他内容补齐
                    if (column.Length <= j || column[j] == "")
                    {
                        sql += string.Format(",'' as 摘要{0}", j);
                    }
                    else
                    {
                        for (int k = 0; k < columnTable.Rows.Count; k++)
                        {
                            if (columnTable.Rows[k]["字段名"].ToString().Equals(column[j]))
                            {
                                // 添加时间类型转化
                                if (columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                        columnTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sql += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", column[j], j);
                                }
                                else
                                {
                                    sql += string.Format(", convert(varchar(500),{0}) as 摘要{1}", column[j], j);
                                }
                                isHaveCol = true;
                                break;
                            }

                        }

                        if (!isHaveCol)
                        {
                            sql += string.Format(",'' as 摘要{0}", j);
                        }
                    }
                }
                // 由于历史原因可能事件表缺失是否删除列这里统一处理一下
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", out tableName))
                {
                    // Adds the missing 是否删除 column to this main table before the branch filters on
                    // it.
                    DatabaseHelper.Instance.InsertColumn(new string[] { dr["事件主表"].ToString() }, new string[] { "是否删除" }, new string[] { "int" }, ref tableName);
                }
                // 添加表名
                sql += " from " + dr["事件主表"].ToString() + " where (是否删除 is null or 是否删除 <> 1) ";
                // A shared main table is split per event name so counts are not repeated.
                if (IsMultEventCommonTable())
                {
                    sql += " and 事件名称 = '" + dr["事件名称"].ToString() + "'";
                }
                // 最后一个不添加union all
                if (i + 1 >= eventInfoTable.Rows.Count)
                {
                    break;
                }
                sql = sql + " union all select 事件编号,事件名称,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除";
            }

            // The same HASH join switch as GetDoneBoxSql.
            bool isOutUserHash = WorkFlowSupport.getDataDictValue("办理日志HASH查询") == "1" ? true : false;
            string timeSql = "";
            if (!string.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                // 判断传进来的参数是不是datetime型如果是添加天数
                DateTime dt = DateTime.Now;
                DateTime.TryParse(dateFrom, out dt);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                timeSql = string.Format(" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", dt.ToString(), dtTo.ToString());
            }
            // Same done-step selection and joins as GetDoneBoxSql, so the count matches the rows
            // that builder returns.
            sql = string.Format(@"
                select T.*
                , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
                , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
                , flowNode.节点类型, flowNode.节点ID, caseJoin.是否结束
                , config.办理页面,config.手持办理页面,config.关闭事件
                FROM (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = {0} AND 已办事件 IS NOT NULL {1}) t WHERE rid = 1 ) doneStep 
                LEFT {2} JOIN FLOWNODE flowNode ON doneStep.流程ID = flowNode.流程ID AND doneStep.活动ID = flowNode.活动ID 
                JOIN [工单流程状态表] caseJoin on caseJoin.[工单编号] = doneStep.案件编号
                JOIN ({3}) T on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
                JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
                JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
                where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0 or caseJoin.是否结束=2) ", DBTool.ToInt(userID), timeSql, isOutUserHash ? " HASH " : "", sql);

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and flowCtrl.流程名称 in ({0})", string.Join(",",
                flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and flowNode.节点名称 = '{0}'", EscapeSql(flowNodeName));
            }

            // Only ID0 is projected, one per remaining done step, which is enough for counting.
            sql = string.Format("select ID0 from ({0}) mainTable where 1=1 ", sql);
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                string[] eventStates = eventState.Split(',');
                string sqlEventState = "";
                foreach (string state in eventStates)
                {
                    sqlEventState += string.Format("'{0}',", EscapeSql(state));
                }
                sql += string.Format(" and 事件状态 in ({0})", sqlEventState.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Same search rule as GetDoneBoxSql: the term is trimmed of spaces and '-' and
                // matched against case, event, reporter and summary columns.
                sql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'",
                     EscapeSql(eventInfo.Trim('-').Trim()));
                string strEventInfo = "";
                for (int i = 0; i < nCol; i++)
                {
                    strEventInfo += string.Format(" or 摘要" + i + " like '%{0}%'", EscapeSql(eventInfo.Trim('-').Trim()));
                }
                sql += strEventInfo + ")";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                // 判断传进来的参数是不是datetime型如果是添加天数
                DateTime dt = DateTime.Now;
                DateTime.TryParse(dateFrom, out dt);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", dt.ToString(), dtTo.ToString());
            }
            return sql;
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a '...' literal: a'b becomes a''b. null
        /// stays null. All other characters, including the LIKE wildcards % and _, pass through
        /// unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated sort list into bracketed column names with an optional
        /// direction: "上报时间 DESC, [ID]" becomes "[上报时间] desc,[ID]". Expressions would be bracketed
        /// as names too, which is why callers add expressions after this runs.
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            List<string> parts = new List<string>();
            foreach (string field in (sortFields ?? "").Split(','))
            {
                string name = field.Trim();
                string order = "";
                int space = name.LastIndexOf(' ');
                // A trailing asc or desc after a space, in any case, is split off and lowercased.
                // Because space must be greater than 0, a bare "desc" stays a column name.
                if (space > 0)
                {
                    string suffix = name.Substring(space + 1);
                    if (suffix.Equals("asc", StringComparison.OrdinalIgnoreCase) || suffix.Equals("desc", StringComparison.OrdinalIgnoreCase))
                    {
                        order = " " + suffix.ToLowerInvariant();
                        name = name.Substring(0, space).Trim();
                    }
                }
                // Existing brackets are removed and doubled ]] undone, so a name already in
                // brackets is not wrapped twice.
                if (name.Length > 1 && name.StartsWith("[") && name.EndsWith("]"))
                {
                    name = name.Substring(1, name.Length - 2).Replace("]]", "]");
                }
                // Empty entries, such as those from "a,,b" or a null list, are skipped. A null or
                // empty list gives "".
                if (name.Length == 0)
                {
                    continue;
                }
                // Any ] inside the name is doubled, the bracket-quoting escape, so "a]b" becomes
                // "[a]]b]".
                parts.Add("[" + name.Replace("]", "]]") + "]" + order);
            }
            return string.Join(",", parts);
        }
    }
}
