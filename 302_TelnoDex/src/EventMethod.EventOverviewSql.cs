/*
 * Builds SQL Server query text for event (事件) lists and counts; no method here runs a query, each
 * returns a string. Every public method gets a filtered base query from one of the ...Main
 * builders. When both nStartNum and nEndNum are positive, it sorts pinned rows (是否置顶) first and
 * wraps the base query with DatabaseHelper.Instance.Oper.GetPagedQuerySql2. It then usually
 * left-joins the result on 事件编号 to an aggregate of open-flow handlers, which adds 承办人信息 and a copy
 * named 处理人信息. Paging always happens before that join, so the join only touches rows already cut
 * to the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;

namespace TelnoDex
{
    /// <summary>
    /// 案卷方法类
    /// </summary>
    public partial class EventMethod
    {
        /// <summary>
        /// 承办人信息查询语句
        /// </summary>
        private const string UndertakemanSql = @"SELECT 事件编号,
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
        /// Paged list query with a station filter. Unlike GetEventBoxSqlNoFlow, station is not
        /// passed to the main builder but appended as text afterwards.
        /// </summary>
        public static string GetEventOverViewBoxSql(string userID, string sysType = "业务系统", string businessType = "", string eventState = "", 
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", 
            string timeType = "", string dateFrom = "", string dateTo = "", string excludeStates = "",
            string area = "",
            string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", 
            string station = "")//处理站点
        {
            // timeType goes last in this call, although it is declared before dateFrom. The
            // returned text must end inside a WHERE clause for the appended " and ..." conditions
            // to stay valid.
            string strQuerySql =EventMethod.GetEventOverViewBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, excludeStates, area,timeType);
            // Substring match on T.处理站点, so the base query must expose an alias T. Single quotes
            // are doubled to keep the value inside the literal: station "A'B" becomes " and T.处理站点
            // like '%A''B%'". Any % or _ typed by the caller still acts as a wildcard.
            if (!string.IsNullOrWhiteSpace(station))
                strQuerySql += " and T.处理站点 like '%" + station.Replace("'", "''") + "%'";
            // Paging and sorting apply only when both bounds are positive. If either is zero or
            // negative, the whole filtered set is returned with no ORDER BY.
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned rows always sort first, and a null 是否置顶 counts as 0. An empty sortFields
                // gives "isnull(是否置顶,0) desc". A sortFields of "上报时间" gives "isnull(是否置顶,0)
                // desc,上报时间".
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                // The descending flag is true only for the exact lowercase "desc", so "DESC" or ""
                // count as ascending. The paged text replaces the base query, which is why the
                // join below wraps only the requested page.
                strQuerySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strQuerySql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }
            // UndertakemanSql keeps only flow rows whose work order in 工单流程状态表 has 是否结束 = 0,
            // joined to FLOWDOINGCASE on 工单编号 = 案件编号, with blank 事件编号 or 流程名称 dropped. The inner
            // FOR XML PATH('') joins each flow's 承办人 with trailing spaces. The outer one builds
            // "流程名称： 承办人； " per flow: handlers h1 and h2 in flow A give "A： h1 h2； ". Events with
            // no open flow get a null 承办人信息 through the left join.
            strQuerySql = string.Format("select mainTable.*,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息 from ({0}) mainTable left join ({1}) undertakemen on mainTable.事件编号 = undertakemen.事件编号 ", strQuerySql, UndertakemanSql);
            // Same condition as the paging block above, so sortFields already carries the
            // pinned-first prefix when it reaches this point.
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Normalises direction, so anything other than "desc" becomes "asc".
                direction = direction == "desc" ? "desc" : "asc";
                // The ORDER BY is added again outside the join, because ordering inside a derived
                // table is not carried to the outer result. The direction is attached only after
                // the last sort field. It is skipped when sortFields is just the default, which
                // already ends in desc. Example: "上报时间" with "desc" gives "order by isnull(是否置顶,0)
                // desc,上报时间 desc".
                strQuerySql += " order by " + sortFields + (sortFields == "isnull(是否置顶,0) desc" ? "" : " " + direction);
            }
            // Returns text only; the caller executes it.
            return strQuerySql;
        }

        /// <summary>
        /// 查询事件未发起流程的
        /// </summary>
        public static string GetEventBoxSqlNoFlow(string userID, string sysType = "业务系统", string businessType = "", string eventState = "",
            string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string timeType = "", string dateFrom = "", string dateTo = "", string excludeStates = "",
            string area = "",
            string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "",
            string station = "")//处理站点
        {
            // Here station is passed to the main builder instead of being appended afterwards.
            string strQuerySql = EventMethod.GetEventBoxSqlMainNoFlow(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, excludeStates, area, timeType,station);
            // Applies the pinned-first sort and paging exactly as GetEventOverViewBoxSql does.
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                // The same lowercase-only "desc" test decides the paging direction.
                strQuerySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strQuerySql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }
            // The two blocks share the same condition. This one must run second because it reads
            // the sortFields that the first block rewrote.
            if (nStartNum > 0 && nEndNum > 0)
            {
                direction = direction == "desc" ? "desc" : "asc";
                // The ORDER BY goes straight onto the paged text, since this method adds no join.
                strQuerySql += " order by " + sortFields + (sortFields == "isnull(是否置顶,0) desc" ? "" : " " + direction);
            }

            // No undertaker join is done, so the result has no 承办人信息 or 处理人信息 columns.
            return strQuerySql;
        }

        /// <summary>
        /// 获取事件概览的SQL语句
        /// </summary>
        /// <param name="userID">用户信息</param>
        /// <param name="sysType">系统标识</param>
        /// <param name="station">站点信息</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态信息</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="reportDepart">申报单位</param>
        /// <param name="reporter">申报人</param>
        /// <param name="dateFrom">处理时间（开始）</param>
        /// <param name="dateTo">处理时间（结束）</param>
        /// <param name="sameStation">是否只过滤未相同站点</param>    
        /// <param name="sortFields">排序主键</param> 
        /// <param name="direction">排序方向：asc 升序，desc 降序</param>    
        /// <returns>返回的SQL</returns>   
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
            string sameStation = "",string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // The main builder may return blank text, and the later steps check for that.
            string strQuerySql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
            reporter, dateFrom, dateTo, sameStation);
            // Paging is skipped when the base query is blank, so GetPagedQuerySql2 never receives
            // an empty query.
            if (nStartNum > 0 && nEndNum > 0&&!string.IsNullOrWhiteSpace(strQuerySql))
            {
                // Builds the same pinned-first sort list as the other list methods.
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                strQuerySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strQuerySql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }
            // Blank text is returned as it is, with no join. No ORDER BY is appended after the
            // join in this method.
            if (!string.IsNullOrWhiteSpace(strQuerySql))
            {
                // Adds 承办人信息 and the alias 处理人信息, both taken from the shared handler aggregate.
                strQuerySql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", strQuerySql, UndertakemanSql);
            }
            // Returns either the joined query or the blank text from the main builder.
            return strQuerySql;
        }

        /// <summary>
        /// 获取事件概览的SQL语句通过传入的分组字段
        /// </summary>
        /// <param name="visibleField">维度字段</param>
        /// <param name="groupField">分组字段</param>
        /// <param name="userID">用户信息</param>
        /// <param name="sysType">系统标识</param>
        /// <param name="station">站点信息</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态信息</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="reportDepart">申报单位</param>
        /// <param name="reporter">申报人</param>
        /// <param name="dateFrom">处理时间（开始）</param>
        /// <param name="dateTo">处理时间（结束）</param>
        /// <param name="sameStation">是否只过滤未相同站点</param>  
        public static string GetEventOverviewByGroupTypeSql(string visibleField, string groupField = "", string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
            string sameStation = "")
        {
            // Counting variant: it takes the same filters but has no paging or sorting.
            string strQuerySql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
             reporter, dateFrom, dateTo, sameStation);
            // Keeps only rows with 是否上报 = 1, which relies on the base query using the alias
            // newTable and ending in a condition.
            strQuerySql += " and newTable.是否上报 = 1";

            
            // Builds the same per-event 承办人信息 aggregate as UndertakemanSql, held here as a local
            // string.
            string strUndertakemanTable = @"SELECT 事件编号,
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

            // visibleField goes into the select list and groupField into GROUP BY, both unescaped.
            // Every column in visibleField must be grouped or aggregated, and groupField must not
            // be empty because GROUP BY is always written. Example: both set to "业务类型" gives
            // "select count(*) count,业务类型 ... group by 业务类型". The aggregate has at most one row
            // per 事件编号, so the left join never changes the counts. Rows whose 处理站点 contains '测试',
            // equals '站点_龙岗', is empty, or is null are excluded.
            strQuerySql = string.Format(@"select count(*) count,{2}   
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号
                where 处理站点 not like '%测试%' and 处理站点 <> '站点_龙岗' and 处理站点 <> ''
                group by {3}",
                strQuerySql, strUndertakemanTable, visibleField, groupField);

            // One row per group, holding the count and the visibleField columns.
            return strQuerySql;
        }



        /// <summary>
        /// 获取事件概览的SQL语句
        /// </summary>
        /// <param name="userID">用户信息</param>
        /// <param name="sysType">系统标识</param>
        /// <param name="station">站点信息</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态信息</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="reportDepart">申报单位</param>
        /// <param name="reporter">申报人</param>
        /// <param name="dateFrom">处理时间（开始）</param>
        /// <param name="dateTo">处理时间（结束）</param>
        /// <param name="sameStation">是否只过滤未相同站点</param>    
        /// <returns>返回的SQL</returns>   
        public static string GetEventOverviewsSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
            string sameStation = "")
        {
            // Unpaged list of reported events, built from the same filters as GetEventOverviewSql.
            string strQuerySql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
            reporter, dateFrom, dateTo, sameStation);
            // As in the grouped count, this restricts the list to 是否上报 = 1 through the newTable
            // alias.
            strQuerySql += " and newTable.是否上报 = 1";

            // Every matching row is joined, with no paging and no ORDER BY.
            strQuerySql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", strQuerySql, UndertakemanSql);
            // Returns the joined query text for the full reported set.
            return strQuerySql;
        }

        /// <summary>
        /// 获取事件概览的SQL语句
        /// </summary>
        /// <param name="filers">过滤条件</param>
        /// <param name="userID">用户信息</param>
        /// <param name="sysType">系统标识</param>
        /// <param name="station">站点信息</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态信息</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="reportDepart">申报单位</param>
        /// <param name="reporter">申报人</param>
        /// <param name="dateFrom">处理时间（开始）</param>
        /// <param name="dateTo">处理时间（结束）</param>
        /// <param name="sameStation">是否只过滤未相同站点</param>    
        /// <param name="sortFields">排序主键</param> 
        /// <param name="direction">排序方向：asc 升序，desc 降序</param>    
        /// <returns>返回的SQL</returns>   
        public static string GetEventEditOverviewSql(List<FilerParam> filers, string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
            string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // The filers list goes only to GetEventEditOverviewSqlMain. This method itself does
            // not inspect it.
            string strQuerySql = GetEventEditOverviewSqlMain(filers, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
                reporter, dateFrom, dateTo, sameStation);
            // Paging is applied only when both bounds are positive, as in the other list methods.
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                // The paged text becomes the mainTable side of the join below.
                strQuerySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strQuerySql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }
            // No outer ORDER BY is appended after this join.
            strQuerySql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", strQuerySql, UndertakemanSql);
            // Returns the joined query text.
            return strQuerySql;
        }


        /// <summary>
        /// 获取子案件的SQL语句
        /// </summary>
        /// <param name="userID">用户</param>
        /// <param name="sysType">系统标识</param>
        /// <param name="caseNo">案件ID</param>
        /// <param name="reportTime">处理时间</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">案件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="reportDepart">申报单位</param>
        /// <param name="reporter">申报人</param>
        /// <param name="dateFrom">处理时间</param>
        /// <param name="dateTo">处理时间</param>
        /// <param name="sameStation">是否只过滤相同站点</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序类型</param>
        /// <returns>返回SQL</returns>
        public static string GetEventSubprocessviewSql(string userID = "", string sysType = "业务系统", string caseNo = "", string reportTime = "", string station = "", string businessType = "",
          string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
          string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // caseNo and reportTime are passed through to GetEventSubprocessviewSqlMain, which
            // decides how they narrow the rows.
            string strQuerySql = GetEventSubprocessviewSqlMain(userID, sysType, caseNo, reportTime, station, businessType, eventState, eventName,
                eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            // Paging is applied only when both bounds are positive, as in the other list methods.
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                // The lowercase-only "desc" test sets the paging direction here as well.
                strQuerySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strQuerySql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }
            // The same handler aggregate is joined, so sub-case rows also get 承办人信息 and 处理人信息.
            strQuerySql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", strQuerySql, UndertakemanSql);
            // Returns the joined query text.
            return strQuerySql;
        }

        /// <summary>
        /// 获取事件概览的SQL语句（专用于附属流程概览样式）
        /// </summary>
        /// <param name="userID">用户信息</param>
        /// <param name="sysType">系统标识</param>
        /// <param name="station">站点信息</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态信息</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件描述</param>
        /// <param name="reportDepart">申报单位</param>
        /// <param name="reporter">申报人</param>
        /// <param name="dateFrom">处理时间（开始）</param>
        /// <param name="dateTo">处理时间（结束）</param>
        /// <param name="sameStation">是否只过滤未相同站点</param>    
        /// <param name="sortFields">排序主键</param> 
        /// <param name="direction">排序方向：asc 升序，desc 降序</param>    
        public static string GetEventOverviewSqlForSonFlow(string userID = "", string sysType = "业务系统", string station = "", string businessType = "",
            string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "",
            string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "", string outerCaseNo = "")
        {
            // outerCaseNo is forwarded as the last argument to GetEventOverviewSqlMainForSonFlow.
            // Its effect on the rows depends on that builder.
            string strQuerySql = GetEventOverviewSqlMainForSonFlow(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart,
           reporter, dateFrom, dateTo, sameStation, outerCaseNo);
            // Paging is applied only when both bounds are positive, as in the other list methods.
            if (nStartNum > 0 && nEndNum > 0)
            {
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                // The paged text replaces the base query before the join.
                strQuerySql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strQuerySql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }
            // Joins the handler aggregate by 事件编号, the same as the other list methods.
            strQuerySql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", strQuerySql, UndertakemanSql);
            // Returns the joined query text, with no outer ORDER BY.
            return strQuerySql;

        }

    }
}
