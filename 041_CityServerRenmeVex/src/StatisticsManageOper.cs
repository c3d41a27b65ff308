/*
 * Reads inspection, maintenance and incident data with T-SQL queries and returns it to callers as
 * JSON text, typed record lists or counts. Each query is built as a string: a base statement,
 * often ending in "where 1=1", gets optional " and ..." filters appended, and caller-supplied
 * strings placed inside quoted literals pass through SqlEscape first. The hydrant and valve record
 * methods follow one sequence: count, optional paging, fetch, then JSON conversion, with results
 * reported through out parameters. The three event methods share GetEventDt, which unions one
 * query per configured event table and hands back both the rows and the SQL text, so
 * GetEventCountForYear can wrap that text in min/max queries.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;



using CityServer.DataTypes;
using CityServer.Lawer;
using CityServer.Services.WorkFlow;
using CityServer.RenmeVex.Model;
using CityServer.MapServer.Controller;

namespace CityServer.RenmeVex
{
    /// <summary>
    /// Holds no fields, so its members keep no state between calls; the instance and static methods
    /// each open their own queries through DataBaseHelper.
    /// </summary>
    public class StatisticsManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value">原始值</param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, for
            // example a'b becomes a''b; null stays null, and string.Format writes a null argument
            // as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取消防栓检查记录
        /// </summary>
        /// <param name="pageSize">每页记录</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序</param>
        /// <param name="direction">排序字段</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="department">管网所名称</param>
        /// <param name="person">管网所管理员</param>
        /// <param name="eventInfo">消防栓编号或消防栓具体位置</param>
        /// <param name="nature">消防使用性质</param>
        /// <param name="situation">消防栓与GIS吻合情况</param>
        /// <param name="totalNum">记录数</param>
        /// <param name="statusCode">状态码，0000-成功，1008-失败</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public string GetHydrantRecord(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo,
              string department, string person, string eventInfo, string nature, string situation,
                   out int totalNum, out string statusCode, out string errMsg)
        {
            // Outputs start as success with zero records and an empty JSON string, so early
            // returns still leave every out parameter assigned.
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            string gridJson = "";
           
            // Links each hydrant ledger row t to its tasks t1 through 计划ID, keeping only tasks
            // whose 是否存在 is 1, and then to the feedback record t2 through 反馈ID; "where 1=1" lets
            // every filter below begin with " and".
            string sql = @"select t.所在位置 ,t.消防栓编号,t2.* from  消防栓台账表 t 
                          join (select * from 消防栓任务表 where 是否存在=1 ) t1 on t.ID=t1.计划ID
                          join 设备养护消防栓记录表 t2 on t1.反馈ID = t2.ID
                          where 1=1";
            // The arrival-time range is applied only when both ends are given; with just one end
            // set, no date filter is added at all.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and t2.到场时间>='{0}' and t2.到场时间<='{1}' ", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(department))
            {
                sql += string.Format(" and t2.管网所 ='{0}'", SqlEscape(department));
            }
            if (!string.IsNullOrWhiteSpace(person))
            {
                sql += string.Format(" and t2.反馈人 ='{0}'", SqlEscape(person));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed text is matched as a substring against either the location or the
                // GIS number, so "12" finds any value that contains 12.
                sql += string.Format(" and (t.所在位置 like '%{0}%' or t2.GIS编号 like '%{0}%')", SqlEscape(eventInfo.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(nature))
            {
                sql += string.Format(" and t2.消防使用性质 ='{0}'", SqlEscape(nature));
            }
            if (!string.IsNullOrWhiteSpace(situation))
            {
                sql += string.Format(" and t2.与GIS吻合情况 ='{0}'", SqlEscape(situation));
            }
            // Counts the filtered query before paging, so totalNum is the full number of matches
            // rather than the page size; errMsg from this call is overwritten by the fetch below.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Page bounds are 1-based: pageSize 20 and pageIndex 3 give beginIndex 41 and
                // endIndex 61; a zero or negative size or index skips paging and returns every
                // match.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "ID", beginIndex, endIndex, true);
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A null table or any non-blank message sets status 1008 and replaces errMsg with a
            // fixed text, dropping the database's own message.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return gridJson;
            }
            // With no matching rows the method returns the empty string, not JSON, so callers must
            // treat "" as an empty page.
            if (dt.Rows.Count > 0)
            {
                gridJson = Robot.ConvertToJson.ToJson(dt);
            }
            return gridJson;
        }

        /// <summary>
        /// 获取阀门检查记录
        /// </summary>
        /// <param name="pageSize">每页记录</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="sortFields">排序</param>
        /// <param name="direction">排序字段</param>
        /// <param name="dateFrom">起始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="regionName">所属区域名称</param>
        /// <param name="userName">养护人</param>
        /// <param name="eventInfo">阀门编号或地点</param>
        /// <param name="totalNum">记录数</param>
        /// <param name="statusCode">状态码，0000-成功，1008-失败</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public string GetValveRecord(int pageSize, int pageIndex, string sortFields, string direction, string dateFrom, string dateTo,
                string regionName, string userName, string eventInfo,
             out int totalNum, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            string gridJson = "";

            // Selects an explicit column list instead of t2.*, mixing ledger fields from t,
            // feedback fields from t2 and task times from t1.
            string sql = @"select t.ID,t.GIS编号,t.设施编号,t.区域名称,t.位置,t.所在位置,t.阀门口径,t.埋深,t.井盖尺寸,
                          t.型号,t2.反馈人,t2.阀门开关状态,t2.阀门开启度,t2.是否与GIS不符,t2.有无异常,t.坐标位置,t2.反馈坐标,t2.反馈距离,
                          t2.备注,t2.人员到场照片,t2.打开井盖照片,t2.井盖复位照片,t1.开始时间,t1.结束时间,t1.完成时间 from  阀门台账表 t 
                          join (select * from 阀门任务表 where 是否存在=1 ) t1 on t.ID=t1.计划ID
                          join 设备养护阀门记录表 t2 on t1.反馈ID = t2.ID
                          where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += string.Format(" and t2.到场时间>='{0}' and t2.到场时间<='{1}' ", SqlEscape(dateFrom), SqlEscape(dateTo));
            }
            if (!string.IsNullOrWhiteSpace(regionName))
            {
                // The region filter tests the ledger's 区域名称, while the person filter below tests
                // the feedback record's 反馈人.
                sql += string.Format(" and t.区域名称 ='{0}'", SqlEscape(regionName));
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and t2.反馈人 ='{0}'", SqlEscape(userName));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // One trimmed keyword is matched as a substring against four columns at once; a
                // row matches when any one of them contains it.
                sql += string.Format(" and (t.GIS编号 like '%{0}%' or t.设施编号 like '%{0}%' or t.位置 like '%{0}%'  or t2.备注 like '%{0}%')", SqlEscape(eventInfo.Trim()));
            }
            // The count runs on the unpaged query, so totalNum covers all filtered rows; the paged
            // query below is keyed on t.ID.
            totalNum = DataBaseHelper.GetRecordCount(sql, out errMsg);
            if (pageSize > 0 && pageIndex > 0)
            {
                // Same 1-based arithmetic as the hydrant list: pageSize 10 and pageIndex 1 give
                // beginIndex 1 and endIndex 11.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "t.ID", beginIndex, endIndex, true);
            }
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
                return gridJson;
            }
            if (dt.Rows.Count > 0)
            {
                gridJson = Robot.ConvertToJson.ToJson(dt);
            }
            return gridJson;
        }



    #region 事件统计
    /// <summary>
    /// 按照案卷类型获取DataTable
    /// </summary>
    /// <param name="startTime">上报开始时间</param>
        /// <param name="endTime">上报结束时间</param>
        /// <param name="eventList"></param>
        /// <param name="area"></param>
        /// <returns></returns>
    private static DataTable GetEventDt(string startTime, string endTime, List<string> eventList, string caseDbCon, string area, out string sql)
        {
            // sql is set first so the out parameter is assigned on every early null return;
            // callers must handle a null table.
            sql = "";
            if (eventList.Count == 0)
            {
                return null;
            }
            string errMsg = "";
            List<string> eventListNew = new List<string>();
            foreach (string ev in eventList)
            {
                // Each event name is escaped and quoted separately, so ["A","B"] becomes 'A','B'
                // for the IN list.
                eventListNew.Add("'" + SqlEscape(ev) + "'");
            }
            string events = string.Join(",", eventListNew);

            // The configuration table maps each event name to the main table that stores its
            // cases; names with no configuration row simply add no query.
            string sqlStr = "select * from 工单事件配置表 where 事件名称 in (" + events + ")";
            DataTable dt = null;
            // A non-blank connection string sends the query to that database, otherwise the
            // helper's default connection is used; the same choice is repeated for the union query
            // at the end.
            if (!string.IsNullOrWhiteSpace(caseDbCon))
            {
                dt = DataBaseHelper.ExecuteDataTable(sqlStr, caseDbCon, out errMsg);
            }
            else
            {
                dt = DataBaseHelper.ExecuteDataTable(sqlStr);
            }
            if (dt == null)
            {
                return null;
            }
            List<string> sqls = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                // The table name comes from the 事件主表 column of each configuration row, so every
                // configured table must have the four selected columns and the 是否删除 flag.
                string tableName = DBTool.ToString(dr["事件主表"]);
                string sqlInfo = " select  [事件编号],[事件名称],[上报时间],[坐标位置] from " + tableName + @" 
                                      where (是否删除=0 or 是否删除 is null)";
                // Start and end times are independent here, unlike the record lists: either bound
                // may be given alone.
                if (!string.IsNullOrWhiteSpace(startTime))
                {
                    sqlInfo += " and 上报时间>='" + SqlEscape(startTime) + "'";
                }
                if (!string.IsNullOrWhiteSpace(endTime))
                {
                    sqlInfo += " and 上报时间<='" + SqlEscape(endTime) + "'";
                }
                if (!string.IsNullOrWhiteSpace(area))
                {
                    string pointField = "坐标位置";
                    // With an area given, rows with a null or empty coordinate are excluded even
                    // when the area string does not split into four parts.
                    sqlInfo += " and " + pointField + " is not null and " + pointField + " <> ''";
                    string[] areas = area.Split(',');
                    // The area must be exactly four comma-separated numbers in the order
                    // minx,miny,maxx,maxy; any other count leaves only the non-empty coordinate
                    // filter in place.
                    if (areas.Length == 4)
                    {
                        double minx = Convert.ToDouble(areas[0]);
                        double miny = Convert.ToDouble(areas[1]);
                        double maxx = Convert.ToDouble(areas[2]);
                        double maxy = Convert.ToDouble(areas[3]);

                        // Wraps the per-table query and splits 坐标位置 at its first comma, using the
                        // text before it as x and the text after it as y; for "120.5,30.2" x is
                        // 120.5 and y is 30.2, and a part that isnumeric rejects becomes 0. The
                        // indexes place minx at {5}, maxx at {10}, miny at {19} and maxy at {28}.
                        sqlInfo = string.Format(@"select * from ({0})T Where 
                            case isnumeric(substring({1},0,charindex(',', {2}))) when 1 then cast( substring({3},0,charindex(',', {4})) as decimal(20,9)) else 0 end >= {5}
                            and case isnumeric(substring({6},0,charindex(',', {7}))) when 1 then cast( substring({8},0,charindex(',', {9})) as decimal(20,9)) else 0 end <= {10}
                            and case isnumeric(substring({11}, charindex(',',{12}) + 1 ,len({13}) - charindex(',', {14}))) when 1 then cast( substring({15}, charindex(',',{16}) + 1 ,len({17}) - charindex(',', {18})) as decimal(20,9)) else 0 end >= {19}
                            and case isnumeric(substring({20}, charindex(',',{21}) + 1 ,len({22}) - charindex(',', {23}))) when 1 then cast( substring({24}, charindex(',',{25}) + 1 ,len({26}) - charindex(',', {27})) as decimal(20,9)) else 0 end <= {28}",
                             sqlInfo, pointField,
                              pointField, pointField, pointField, minx,
                              pointField, pointField, pointField, pointField, maxx,
                              pointField, pointField, pointField, pointField, pointField, pointField, pointField, pointField, miny,
                              pointField, pointField, pointField, pointField, pointField, pointField, pointField, pointField, maxy);
                    }
                }
                sqls.Add(sqlInfo);
            }
            if (sqls.Count == 0)
            {
                return null;
            }
            // UNION, unlike UNION ALL, removes identical rows across all tables; the combined text
            // is returned through sql for callers that reuse it.
            sql = string.Join(" union ", sqls);
            if (!string.IsNullOrEmpty(caseDbCon))
            {
                return DataBaseHelper.ExecuteDataTable(sql, caseDbCon, out errMsg);
            }
            else
            return DataBaseHelper.ExecuteDataTable(sql);
        }

        /// <summary>
        /// 获取所有市政事件统计
        /// </summary>
        /// <param name="startTime">上报开始时间</param>
        /// <param name="endTime">上报结束时间</param>
        /// <param name="eventNames">事件名称字符串</param>
        /// <param name="area">范围坐标 minx,miny,maxx,maxy</param>
        /// <returns></returns>
        internal static CityServer.Lawer.Results<EventCount> GetEventCount(string startTime, string endTime, string eventNames, string area)
        {
            // Status starts as success and stays so on every return, including when no events are
            // found.
            Results<EventCount> routin = new Results<EventCount>();
            routin.say.errMsg = "";
            routin.say.statusCode = "0000";
            // An empty or missing CASEDBCON entry makes every query here use the helper's default
            // connection.
            string connStr = ConnectionStringManager.GetConnString("CASEDBCON");
            string errMsg = "";
            List<string> eventList = new List<string>();
            if (!string.IsNullOrWhiteSpace(eventNames))
            {
                // Names are split on commas without trimming, so " A" does not match "A", and a
                // repeated name yields a repeated result entry.
                eventList.AddRange(eventNames.Split(','));
            }
            //如果是空，那么获取系统所有工单案卷类型
            if (eventList.Count == 0)
            {
                // With no names given, every configured event name is used, so the result has one
                // entry per configuration row.
                string sql = "select [事件名称] from [工单事件配置表]";
                DataTable dt = null;
                if (string.IsNullOrWhiteSpace(connStr))
                {
                    dt = DataBaseHelper.ExecuteDataTable(sql);
                }
                else
                {
                    dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    eventList.Add(DBTool.ToString(dr["事件名称"]));
                }
            }
            string sql2 = "";
            DataTable dt1 = GetEventDt(startTime, endTime, eventList, connStr, area, out sql2);
            // A null table, for example when no configured table matched, returns an empty list
            // with success status rather than zero counts.
            if (dt1 == null)
            {
                return routin;
            }
            foreach (string eventName in eventList)
            {
                EventCount qe = new EventCount();
                qe.eventName = eventName;
                // Counts rows by exact name within the union result; asking for "A,B" when only
                // two A rows match gives A=2 and B=0. The quote is doubled again because
                // DataTable.Select expressions use the same '' escape.
                qe.eventCount = dt1.Select(" 事件名称='" + SqlEscape(eventName) + "' ").Length;
                routin.getMe.Add(qe);
            }
            return routin;
        }

        /// <summary>
        /// 获取所有市政事件位置
        /// </summary>
        /// <param name="startTime">上报开始时间</param>
        /// <param name="endTime">上报结束时间</param>
        /// <param name="eventNames">事件名称字符串</param>
        /// <param name="area">范围坐标 minx,miny,maxx,maxy</param>
        /// <returns></returns>
        internal static CityServer.Lawer.Results<EventPosition> GetEventPosition(string startTime, string endTime, string eventNames, string area)
        {
            Results<EventPosition> routin = new Results<EventPosition>();
            routin.say.errMsg = "";
            routin.say.statusCode = "0000";
            string errMsg = "";
            // Uses the same connection, name list and GetEventDt filtering as GetEventCount, but
            // returns one entry per matching row instead of a count.
            string connStr = ConnectionStringManager.GetConnString("CASEDBCON");
            List<string> eventList = new List<string>();
            if (!string.IsNullOrWhiteSpace(eventNames))
            {
                eventList.AddRange(eventNames.Split(','));
            }
            //如果是空，那么获取系统所有工单案卷类型
            if (eventList.Count == 0)
            {
                string sql = "select [事件名称] from [工单事件配置表]";
                DataTable dt = null;
                if (string.IsNullOrWhiteSpace(connStr))
                {
                    dt = DataBaseHelper.ExecuteDataTable(sql);
                }
                else
                {
                    dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    eventList.Add(DBTool.ToString(dr["事件名称"]));
                }
            }
            string sql2 = "";
            DataTable dt1 = GetEventDt(startTime, endTime, eventList, connStr, area, out sql2);
            if (dt1 == null)
            {
                return routin;
            }
            foreach (string eventName in eventList)
            {
                // Rows are grouped by the order of the requested names, so the output lists all
                // positions of the first name before any of the second.
                DataRow[] drs = dt1.Select(" 事件名称='" + SqlEscape(eventName) + "' ");
                foreach (DataRow dr in drs)
                {
                    EventPosition qe = new EventPosition();
                    qe.eventName = eventName;
                    qe.eventNo = DBTool.ToString(dr["事件编号"]);
                    // The coordinate text is passed through as stored, in the "x,y" form that the
                    // area filter parses.
                    qe.eventPosition = DBTool.ToString(dr["坐标位置"]);
                    routin.getMe.Add(qe);
                }

            }
            return routin;
        }

        /// <summary>
        /// 获取时间区间事件统计数据
        /// </summary>
        /// <param name="startTime">上报开始时间</param>
        /// <param name="endTime">上报结束时间</param>
        /// <param name="eventNames">事件名称字符串</param>
        /// <param name="area">范围坐标 minx,miny,maxx,maxy</param>
        /// <returns></returns>
        internal static CityServer.Lawer.Results<EventCountForYear> GetEventCountForYear(string startTime, string endTime, string eventNames, string area)
        {
            Results<EventCountForYear> routin = new Results<EventCountForYear>();
            routin.say.errMsg = "";
            routin.say.statusCode = "0000";
            string connStr = ConnectionStringManager.GetConnString("CASEDBCON");
            string errMsg = "";
            List<string> eventList = new List<string>();
            if (!string.IsNullOrWhiteSpace(eventNames))
            {
                eventList.AddRange(eventNames.Split(','));
            }
            //如果是空，那么获取系统所有工单案卷类型
            if (eventList.Count == 0)
            {
                string sql = "select [事件名称] from [工单事件配置表]";
                DataTable dt = null;
                if (string.IsNullOrWhiteSpace(connStr))
                {
                    dt = DataBaseHelper.ExecuteDataTable(sql);
                }
                else
                {
                    dt = DataBaseHelper.ExecuteDataTable(sql, connStr, out errMsg);
                }

                foreach (DataRow dr in dt.Rows)
                {
                    eventList.Add(DBTool.ToString(dr["事件名称"]));
                }
            }
            string sql2 = "";
            DataTable dt1 = GetEventDt(startTime, endTime, eventList, connStr, area, out sql2);
            if (dt1 == null)
            {
                return routin;
            }
            //获取最大上报时间
            string maxSql = "select max(上报时间) from (" + sql2 + ") t";
            string maxTime = "";
            if (!string.IsNullOrWhiteSpace(connStr))
            {
                maxTime = DBTool.ToString(DataBaseHelper.ExecuteScalar(maxSql, connStr, out errMsg));
            }
            else
            {
                maxTime = DBTool.ToString(DataBaseHelper.ExecuteScalar(maxSql));
            }
            int maxYears = 0;
            DateTime maxDate;
            // Only the year is kept; an unparsable or empty result leaves maxYears at 0, which
            // ends the method with an empty list.
            if (DateTime.TryParse(maxTime, out maxDate))
            {
                maxYears = maxDate.Year;
            }
            if (maxYears <= 0)
            {
                return routin;
            }
            //获取最小上报时间
            string minSql = "select min(上报时间) from (" + sql2 + ") t";
            string minTime = "";
            if (!string.IsNullOrWhiteSpace(connStr))
            {
                minTime = DBTool.ToString(DataBaseHelper.ExecuteScalar(minSql, connStr, out errMsg));
            }
            else
            {
                minTime = DBTool.ToString(DataBaseHelper.ExecuteScalar(minSql));
            }
            int minYears = 0;
            DateTime minDate;
            if (DateTime.TryParse(minTime, out minDate))
            {
                minYears = minDate.Year;
            }
            if (minYears <= 0)
            {
                return routin;
            }
            // Emits twelve entries for every year from the earliest to the latest, including
            // months outside the data range with count 0; data from March 2021 to May 2022 gives
            // 24 entries.
            for (int i = minYears; i <= maxYears; i++) //年
            {
                for (int j = 1; j <= 12; j++)//月
                {
                    EventCountForYear qe = new EventCountForYear();
                    qe.year = i.ToString(); //年
                    qe.month = j.ToString();//月
                    DateTime dateFrom = new DateTime(i, j, 1);
                    string startDate = dateFrom.ToString("yyyy-MM-dd");
                    // The month's last day comes from adding one month and subtracting one day, so
                    // February 2024 runs from 2024-02-01 to 2024-02-29 23:59:59.
                    string endDate = dateFrom.AddMonths(1).AddDays(-1).ToString("yyyy-MM-dd") + " 23:59:59";
                    // Counts in memory on the already fetched rows, so no further queries run
                    // inside the loop.
                    qe.count = dt1.Select(" 上报时间 >='" + startDate + "' and  上报时间<='" + endDate + "' ").Length;
                    routin.getMe.Add(qe);
                }


            }
            return routin;
        }
        #endregion
        /// <summary>
        /// 查找阀门维修记录表
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        public List<ValveMaintenanceRecords> GetValveMaintenanceInfo(string GUID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Finds the valve ledger row by GUID, then its tasks and their feedback records; each
            // record carries its task's 任务编号.
            string sql = @"select records.*, tasks.任务编号 from 设备养护阀门记录表 records
                          join 阀门任务表 tasks on records.ID=tasks.反馈ID
                          join 阀门台账表 accounts on accounts.ID=tasks.计划ID
						  where accounts.GUID ='" + SqlEscape(GUID) + "' and 是否删除<>1 and 是否存在 <>0";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // On failure the database message is replaced by a fixed text and an empty list is
            // returned, never null.
            if (dt == null || errMsg != "")
            {
                errMsg = "设备养护阀门记录表查询失败！";
                statusCode = "1008";
                return new List<ValveMaintenanceRecords>();
            }
            List<ValveMaintenanceRecords> valveMaintenanceRecordsList = new List<ValveMaintenanceRecords>();
            foreach (DataRow row in dt.Rows)
            {
                ValveMaintenanceRecords valveMaintenanceRecords = new ValveMaintenanceRecords();
                // ID is read with DBTool.ToInt, while every other column is copied as a string,
                // dates and coordinates included.
                valveMaintenanceRecords.ID = DBTool.ToInt(row["ID"]);
                valveMaintenanceRecords.规格型号 = DBTool.ToString(row["规格型号"]);
                valveMaintenanceRecords.材质 = DBTool.ToString(row["材质"]);
                valveMaintenanceRecords.阀门类型 = DBTool.ToString(row["阀门类型"]);
                valveMaintenanceRecords.使用状态 = DBTool.ToString(row["使用状态"]);
                valveMaintenanceRecords.到场拍照 = DBTool.ToString(row["到场拍照"]);
                valveMaintenanceRecords.结束拍照 = DBTool.ToString(row["结束拍照"]);
                valveMaintenanceRecords.维护耗材 = DBTool.ToString(row["维护耗材"]);
                valveMaintenanceRecords.GIS图层 = DBTool.ToString(row["GIS图层"]);
                valveMaintenanceRecords.GIS编号 = DBTool.ToString(row["GIS编号"]);
                valveMaintenanceRecords.备注 = DBTool.ToString(row["备注"]);
                valveMaintenanceRecords.到场时间 = DBTool.ToString(row["到场时间"]);
                valveMaintenanceRecords.反馈坐标 = DBTool.ToString(row["反馈坐标"]);
                valveMaintenanceRecords.GIS坐标 = DBTool.ToString(row["GIS坐标"]);
                valveMaintenanceRecords.反馈距离 = DBTool.ToString(row["反馈距离"]);
                valveMaintenanceRecords.阀门是否完好 = DBTool.ToString(row["阀门是否完好"]);
                valveMaintenanceRecords.阀门故障类型 = DBTool.ToString(row["阀门故障类型"]);
                valveMaintenanceRecords.任务编号 = DBTool.ToString(row["任务编号"]);
                valveMaintenanceRecords.阀门开关状态 = DBTool.ToString(row["阀门开关状态"]);
                valveMaintenanceRecords.阀门开启度 = DBTool.ToString(row["阀门开启度"]);
                // The record's 推试人 property is filled from the 反馈人 column; there is no column of
                // that name.
                valveMaintenanceRecords.推试人 = DBTool.ToString(row["反馈人"]);
                valveMaintenanceRecords.阀门口径 = DBTool.ToString(row["阀门口径"]);
                valveMaintenanceRecords.人员到场照片 = DBTool.ToString(row["人员到场照片"]);
                valveMaintenanceRecords.打开井盖照片 = DBTool.ToString(row["打开井盖照片"]);
                valveMaintenanceRecords.井盖复位照片 = DBTool.ToString(row["井盖复位照片"]);
                valveMaintenanceRecords.操作是否灵活 = DBTool.ToString(row["操作是否灵活"]);
                valveMaintenanceRecords.有无异常 = DBTool.ToString(row["有无异常"]);
                valveMaintenanceRecords.是否与GIS不符 = DBTool.ToString(row["是否与GIS不符"]);
                valveMaintenanceRecords.闸门编号= DBTool.ToString(row["闸门编号"]);
                valveMaintenanceRecordsList.Add(valveMaintenanceRecords);
            }
            return valveMaintenanceRecordsList;

        }
        /// <summary>
        /// 消防栓维修记录表
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        public List<HydrantsMaintenanceRecords> GetHydrantsMaintenanceInfo(string GUID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Unlike the valve query, this one applies no 是否删除 or 是否存在 condition, so every task
            // linked to the ledger row contributes its record.
            string sql = @"select records.*, tasks.任务编号 from 设备养护消防栓记录表 records
                          join 消防栓任务表 tasks on records.ID=tasks.反馈ID
                          join 消防栓台账表 accounts on accounts.ID=tasks.计划ID
						  where accounts.GUID ='" + SqlEscape(GUID) + "'";
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // Failure handling matches the valve method: fixed message, status 1008 and an empty
            // list.
            if (dt == null || errMsg != "")
            {
                errMsg = "设备养护消防栓记录表查询失败！";
                statusCode = "1008";
                return new List<HydrantsMaintenanceRecords>();
            }
            List<HydrantsMaintenanceRecords> valveMaintenanceRecordsList = new List<HydrantsMaintenanceRecords>();
            foreach (DataRow row in dt.Rows)
            {
                HydrantsMaintenanceRecords hydrantsMaintenanceRecords = new HydrantsMaintenanceRecords();
                hydrantsMaintenanceRecords.ID = DBTool.ToInt(row["ID"]);
                hydrantsMaintenanceRecords.消防栓是否完好 = DBTool.ToString(row["消防栓是否完好"]);
                hydrantsMaintenanceRecords.放水量 = DBTool.ToString(row["放水量"]);
                hydrantsMaintenanceRecords.使用状态 = DBTool.ToString(row["使用状态"]);
                hydrantsMaintenanceRecords.到场拍照 = DBTool.ToString(row["到场拍照"]);
                hydrantsMaintenanceRecords.结束拍照 = DBTool.ToString(row["结束拍照"]);
                hydrantsMaintenanceRecords.维护耗材 = DBTool.ToString(row["维护耗材"]);
                hydrantsMaintenanceRecords.GIS图层 = DBTool.ToString(row["GIS图层"]);
                hydrantsMaintenanceRecords.GIS编号 = DBTool.ToString(row["GIS编号"]);
                hydrantsMaintenanceRecords.备注 = DBTool.ToString(row["备注"]);
                hydrantsMaintenanceRecords.到场时间 = DBTool.ToString(row["到场时间"]);
                hydrantsMaintenanceRecords.反馈坐标 = DBTool.ToString(row["反馈坐标"]);
                hydrantsMaintenanceRecords.余氯 = DBTool.ToString(row["余氯"]);
                hydrantsMaintenanceRecords.浊度 = DBTool.ToString(row["浊度"]);
                hydrantsMaintenanceRecords.PH = DBTool.ToString(row["PH"]);
                // 片区管网管理员 is filled from the 反馈人 column, the same column the hydrant list filters
                // on as person.
                hydrantsMaintenanceRecords.片区管网管理员 = DBTool.ToString(row["反馈人"]);
                hydrantsMaintenanceRecords.任务编号 = DBTool.ToString(row["任务编号"]);
                hydrantsMaintenanceRecords.压力 = DBTool.ToString(row["压力"]);
                hydrantsMaintenanceRecords.管网所 = DBTool.ToString(row["管网所"]);
                hydrantsMaintenanceRecords.消防栓具体位置 = DBTool.ToString(row["消防栓具体位置"]);
                hydrantsMaintenanceRecords.形式 = DBTool.ToString(row["形式"]);
                hydrantsMaintenanceRecords.有无消防闸门 = DBTool.ToString(row["有无消防闸门"]);
                hydrantsMaintenanceRecords.发现问题 = DBTool.ToString(row["发现问题"]);
                hydrantsMaintenanceRecords.消防使用性质 = DBTool.ToString(row["消防使用性质"]);
                hydrantsMaintenanceRecords.放水时间 = DBTool.ToString(row["放水时间"]);
                hydrantsMaintenanceRecords.与GIS吻合情况 = DBTool.ToString(row["与GIS吻合情况"]);
                valveMaintenanceRecordsList.Add(hydrantsMaintenanceRecords);
            }
            return valveMaintenanceRecordsList;
        }
        /// <summary>
        /// 获取消防使用性质类别列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetNatureOfUseKind()
        {
            Results<string> routin = new Results<string>();
            // GROUP BY yields each distinct use type once across all hydrant records, with no
            // guaranteed order.
            string sql = " select 消防使用性质 from 设备养护消防栓记录表 group by 消防使用性质";
            string msg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out msg);
            // Any non-blank message returns status 0001 with the raw database message and an empty
            // list, unlike the record methods that use 1008 and a fixed text.
            if (!string.IsNullOrWhiteSpace(msg))
            {
                routin.say.errMsg = msg;
                routin.say.statusCode = "0001";
                return routin;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string str = DBTool.ToString(dr["消防使用性质"]);
                // NULL or blank values are skipped, so the list holds only values a caller can
                // pick as a filter.
                if (!string.IsNullOrWhiteSpace(str))
                    routin.getMe.Add(str);
            }
            return routin;

        }

        /// <summary>
        /// 获取消防栓与GIS吻合情况类别列表
        /// </summary>
        /// <returns></returns>
        public Results<string> GetMatchingSituationKind()
        {
            Results<string> routin = new Results<string>();
            // Same pattern as GetNatureOfUseKind over 与GIS吻合情况, supplying the values that
            // GetHydrantRecord's situation filter compares against.
            string sql = " select 与GIS吻合情况 from 设备养护消防栓记录表 group by 与GIS吻合情况";
            string msg;
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, out msg);
            if (!string.IsNullOrWhiteSpace(msg))
            {
                routin.say.errMsg = msg;
                routin.say.statusCode = "0001";
                return routin;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string str = DBTool.ToString(dr["与GIS吻合情况"]);
                if (!string.IsNullOrWhiteSpace(str))
                    routin.getMe.Add(str);
            }
            return routin;
        }
    }
}
