/*
 * Serves WCF web endpoints that build T-SQL text for event, work-order, hotline, sales and patrol
 * statistics. Each endpoint runs its SQL through DataBaseHelper and returns the rows either as
 * typed Results objects or as JSON text responses. Most event statistics start from getEventSql,
 * which joins one select per configured event table with union all; the caller then wraps that
 * union as a subquery and groups it by year, month, station or event name. Station columns hold
 * comma-separated lists, so several queries split them into one row per station before counting.
 * Text values go through SqlValue and column or table names through SqlName before being
 * concatenated. The instance fields are constant strings that are only read, so concurrent calls
 * share no changing state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Robot;
// The classes these name stand under CityServer.* (the service's contract, its models and DAL, the case centre, the Lawer).
using CityServer.BizDispatch;
using CityServer.BizDispatch.DAL;
using CityServer.BizDispatch.Model;
using CityServer.CaseCenter;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Channels;
using System.Web;
using System.Web.SessionState;
using System.Messaging;
using System.ServiceModel.Web;
using System.Data;
using System.Linq.Expressions;
using Message = System.ServiceModel.Channels.Message;

namespace TaldaLor.BizDispatch
{
    /// <summary>
    /// Allowed mode lets the service run with or without ASP.NET compatibility.
    /// ConcurrencyMode.Multiple lets several requests run on one instance at once. The raised
    /// MaxItemsInObjectGraph lets large Results lists be serialized in one reply.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, MaxItemsInObjectGraph = 65536000)]
	public class REST : CityServer.BizDispatch.IREST
	{
        /// <summary>
        /// Default column list for getEventSql when the caller passes an empty fields string. Union
        /// all matches columns by position, so every configured event table must have all of these
        /// columns for the combined select to run.
        /// </summary>
        string commonFields = "事件编号,事件状态,事件名称,处理站点,上报站点,上报人名称,上报人部门,上报时间,坐标位置,更新时间,更新状态,现场图片,现场录音";
        /// <summary>
        /// STATION and EVENT_TYPE are passed as statType to GetEventStatisticSql and compared by
        /// value there to choose the grouping columns; any other value, including the default empty
        /// string, groups by both station and event name.
        /// </summary>
        string STATION = "station";
        string EVENT_TYPE = "eventType";

        //转义SQL字符串中的单引号
        private static string SqlValue(string value)
        {
            // Doubling each single quote keeps the value inside one SQL string literal, for
            // example O'Neil becomes O''Neil. A null input returns null, which string
            // concatenation treats as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        //用方括号括起SQL标识符
        private static string SqlName(string name)
        {
            // Wraps an identifier in square brackets and doubles any closing bracket inside it, so
            // a]b becomes [a]]b]. A null name throws a NullReferenceException from Replace.
            return "[" + name.Replace("]", "]]") + "]";
        }

        //根据事件类型查询数据SQL
        private string getEventSql(string eventTypes, string fields = "", string startTime = "", string endTime = "")
        {
            // Each config in the list produces one select branch. An empty list makes string.Join
            // return an empty string, and callers test for that to return early with empty
            // results.
            List<CaseEventConfig> eventTables = CaseManageOper.GetCaseEventConfig(eventTypes);
            // Only an exact empty string selects the default columns. Because the parameter
            // defaults to "", callers that omit fields always get commonFields.
            if(fields == "")
            {
                fields = commonFields;
            }
            string condition = "";
            // Both bounds are inclusive and are compared as string literals; SQL Server converts
            // them to the 上报时间 column type, so they must be in a date format the server accepts.
            if (!string.IsNullOrWhiteSpace(startTime))
            {
                condition += " and 上报时间>='"+ SqlValue(startTime) + "'";
            }
            if (!string.IsNullOrWhiteSpace(endTime))
            {
                condition += " and 上报时间<='" + SqlValue(endTime) + "'";
            }
            //合并查询所有类型事件数据
            return string.Join(" union all ", eventTables.Select(cf => {
                // The constant 1=1 lets every condition start with " and". Rows with 是否删除 equal to
                // '1' are dropped, and a NULL value counts as not deleted. For two configured
                // tables A and B the result is "select ... from A where ... union all select ...
                // from B where ...", with the same time condition repeated in each branch.
                return "select " + fields + "  from " + cf.eventTable + " where 1=1  and (是否删除 is NULL or 是否删除 <> '1') " + condition;
            }));
        }

        //根据事件类型，查询本期、去年同期、上期数据统计
        public Message GetEventViewData(string eventTypes, string date)
        {
            Results<EventViewData> results = new Results<EventViewData>();
            List<EventViewData> viewDatas = new List<EventViewData>();
            string errMsg = "";

            // The default column set is enough here because the three counts below only read 上报时间.
            string eventSql = getEventSql(eventTypes);
            
            // With no date argument, the current year and month are the period being compared.
            DateTime curDate = DateTime.Now;
            int year = curDate.Year;
            int lastYear;
            int month = curDate.Month;
            int lastMonth;

            if (!string.IsNullOrEmpty(date))
            {
                // The date text is split on dashes and only the first two parts are used, so
                // "YYYY-MM" or "YYYY-MM-DD" both give year and month, and the day is ignored. A
                // string with fewer than two parts keeps the current month.
                var datas = date.Split('-');
                if (datas.Length >= 2)
                {
                    year = DBTool.ToInt(datas[0]);
                    month = DBTool.ToInt(datas[1]);
                }
            }
            //获取年份、上期月份同期年份
            lastYear = month == 1 ? year - 1 : year;
            // Works out the previous period. For month 1 the previous period is month 12 of
            // year-1; for month 5 it is month 4 of the same year. The same-period-last-year count
            // below just uses year-1 with the same month.
            lastMonth = month == 1 ? 12 : month - 1;
            
            string sql = "";
            string cSql = "";
            string nSql = "";
            string lSql = "";

            //本期
            cSql = string.Format(@"SELECT  COUNT(1) AS 本期, '事件上报' AS 事件上报  
                                FROM ({0}) t1  
                                WHERE year(上报时间) ={1} and month(上报时间)={2}", eventSql, year, month);
            //同期
            nSql = string.Format(@"SELECT  COUNT(1) AS 同期 , '事件上报' AS 事件上报
                                FROM ({0}) t1  
                                WHERE year(上报时间) ={1} and month(上报时间)={2}", eventSql, year - 1, month);
            //上期
            lSql = string.Format(@"SELECT  COUNT(1) AS 上期 , '事件上报' AS 事件上报
                                FROM ({0}) t1  
                                WHERE year(上报时间) ={1} and month(上报时间)={2}", eventSql, lastYear, lastMonth);
            // Each subquery is a COUNT with no group by, so it always returns exactly one row
            // carrying the constant column 事件上报. Joining on that constant lines the three single
            // rows up into one row with columns 本期, 上期 and 同期.
            sql = "select 本期, 上期,同期 from (" + cSql + ") t1 join (" + lSql + ") t2 on t1.事件上报=t2.事件上报 join (" + nSql + ") t3 on t2.事件上报=t3.事件上报";

            DataTable view = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // The DataTable is serialized with Json.NET, which writes it as an array of row
            // objects. It is sent as raw text so the WCF formatter does not wrap it again.
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(view), "application/json; charset=utf-8");
        }

        //根据事件类型，按月统计每年各月数量
        public Results<YearData> GetEventYearMonthCount(string eventTypes, string station, string startYear, string endYear, string years)
        {
            string eventSql = getEventSql(eventTypes);
            
            Results<YearData> results = new Results<YearData>();
            List<YearData> yearDatas = new List<YearData>();
            string errMsg = "";
            string statusCode = "0000";

            string stationSql = "";
            // No configured event tables for these types leaves getMe unset and the status code at
            // its default.
            if (string.IsNullOrEmpty(eventSql))
            {
                return results;
            }

            List<string> sqlYear = new List<string>();
            int startRealYear = DateTime.Now.Year;
            int endRealYear = DateTime.Now.Year;
            if (!string.IsNullOrEmpty(startYear))
            {
                startRealYear = DBTool.ToInt(startYear);
            }
            if (!string.IsNullOrEmpty(endYear))
            {
                endRealYear = DBTool.ToInt(endYear);
            }
            // The default range is inclusive on both ends. When both years are empty it covers
            // only the current year.
            stationSql= string.Format(@" year(上报时间) >={0} and year(上报时间)<={1}", startRealYear, endRealYear);
            
            //年份集合
            if (!string.IsNullOrEmpty(years))
            {
                // A non-empty years list replaces the range filter. Each entry is passed through
                // DBTool.ToInt before it enters the SQL, so only integers are written there.
                // sqlYear keeps the raw strings, which later decide which years appear in the
                // output.
                sqlYear.AddRange(years.Split(','));
                stationSql = @" year(上报时间) in (" + string.Join(",", sqlYear.Select(yearText => DBTool.ToInt(yearText))) + ")";
            }
            else
            {
                // If startRealYear is greater than endRealYear the loop adds nothing, and the
                // method returns an empty year list.
                for (int i = startRealYear; i <= endRealYear; i++)
                {
                    sqlYear.Add(i.ToString());
                }
            }

            if (!string.IsNullOrEmpty(station))
            {
                // The station is matched as a substring anywhere in the comma-separated 上报站点
                // value.
                stationSql += " and 上报站点 like '%" + SqlValue(station) + "%'";
            }
            // The summed value is the number of '站点_' markers rather than the number of events.
            // Removing every three-character marker shortens the text by three per station, so
            // "站点_A,站点_B" loses 6 characters and counts as 2. An event reported by two stations
            // therefore adds 2 to its month.
            DataTable table = DataBaseHelper.ExecuteDataTable(@"SELECT year(上报时间) year,month(上报时间) month, SUM((len(上报站点)-len(REPLACE(上报站点,'站点_','')))/3) AS count 
                                FROM (" + eventSql + @") t1 
                                WHERE " + stationSql + @"  group by year(上报时间),month(上报时间)"
                                , out errMsg);
            // An SQL error is reported as status 1002 with the database message, and no year data
            // is returned.
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }

            // Iterating the requested years rather than the query rows means a year with no events
            // still appears, with a zero total and twelve zero months.
            foreach (var year in sqlYear)
            {
                //年数量
                int yearCount = 0;
                int intYear = DBTool.ToInt(year);
                //每月数量
                List<int> monthCount = new List<int>();
                for (int i = 1; i <= 12; i++)
                {
                    // The group by above produces at most one row per year and month pair, so only
                    // rows[0] is read.
                    DataRow[] rows = table.Select(string.Format("year={0} and month={1}", intYear, i));
                    // A month with no row counts as 0, so monthData always holds twelve entries,
                    // with index 0 for January. yearCount is the sum of those twelve values.
                    int count = rows.Length > 0 ? DBTool.ToInt(rows[0]["count"]) : 0;
                    yearCount += count;
                    monthCount.Add(count);
                }
                yearDatas.Add(new YearData() {
                    year = intYear,
                    count = yearCount,
                    monthData=monthCount
                });
            }

            results.getMe = yearDatas;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        //根据事件类型，按站点、年、月统计每年各站点各月数量
        public Results<StationYearData> GetEventStationYearCount(string eventTypes, string stations, string startYear, string endYear, string years)
        {
            string eventSql = getEventSql(eventTypes);
            
            Results<StationYearData> results = new Results<StationYearData>();
            List<StationYearData> stationYearDatas = new List<StationYearData>();
            string errMsg = "";
            string statusCode = "0000";
            
            // No configured event tables returns empty results with the default status.
            if (string.IsNullOrEmpty(eventSql))
            {
                return results;
            }
            List<string> sqlYear = new List<string>();
            int startRealYear = DateTime.Now.Year;
            int endRealYear = DateTime.Now.Year;
            if (!string.IsNullOrEmpty(startYear))
            {
                startRealYear = DBTool.ToInt(startYear);
            }
            if (!string.IsNullOrEmpty(endYear))
            {
                endRealYear = DBTool.ToInt(endYear);
            }
            // This filter begins with " and" because it is appended after the LEN(v1)>0 condition
            // in the query below, unlike the version in GetEventYearMonthCount.
            string stationSql = string.Format(@" and year(上报时间) >={0} and year(上报时间)<={1}", startRealYear, endRealYear);

            //年份集合
            if (!string.IsNullOrEmpty(years))
            {
                sqlYear.AddRange(years.Split(','));
                stationSql = @" and year(上报时间) in (" + string.Join(",", sqlYear.Select(yearText => DBTool.ToInt(yearText))) + ")";
            }
            else
            {
                for (int i = startRealYear; i <= endRealYear; i++)
                {
                    sqlYear.Add(i.ToString());
                }
            }
            // Splits each comma-separated 上报站点 value into one row per station. "A,B" becomes the
            // XML '<n>A</n><n>B</n>', and nodes('n') yields A and B. LEN(v1)>0 drops the empty
            // pieces that come from leading, trailing or doubled commas. SQL Server requires
            // ARITHABORT ON for xml data type methods. Each event is counted once per station it
            // lists, and ordering by station then year keeps each station's rows together.
            DataTable table = DataBaseHelper.ExecuteDataTable(@"Set ARITHABORT ON; select year(上报时间) year, v1 as 站点, count(1) count
                            from  (select 事件编号,上报站点,上报时间, convert(xml, '<n>' + replace(上报站点, ',', '</n><n>') + '</n>') as vxml 
                                from  ("+eventSql+@") t) a
                                   cross apply (select k.n.value('.', 'nvarchar(80)') v1
                               from  a.vxml.nodes('n') k(n) ) bs  where LEN(v1)>0 "+ stationSql + @" group by year(上报时间), v1 order by v1,year(上报时间)"
                                , out errMsg);

  

            // On an SQL error the method returns status 1002 with the message and no station data.
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }
            
            // The first row for a station creates one YearData for every requested year, all zero
            // except the year of that row. Later rows for the same station only set the count of
            // their own year.
            foreach (DataRow row in table.Rows)
            {
                string station = row["站点"].ToString();
                int year = DBTool.ToInt(row["year"]);
                int count = DBTool.ToInt(row["count"]);
                StationYearData stationYear = stationYearDatas.Find(x => x.station == station);
                if (stationYear == null)
                {
                    List<YearData> yearDatas = new List<YearData>();
                    foreach (var item in sqlYear)
                    {
                        int intYear = DBTool.ToInt(item);
                        yearDatas.Add(new YearData()
                        {
                            station = station,
                            year = intYear,
                            count = intYear == year ? count : 0
                        });
                    }
                    stationYearDatas.Add(new StationYearData()
                    {
                        station = station,
                        yearData = yearDatas
                    });
                }
                else
                {
                    // The SQL year filter is built from the same sqlYear entries, so every
                    // returned year has a matching YearData for this station.
                    YearData yearData = stationYear.yearData.Find(y => y.year == year);
                    yearData.count = count;
                }

                
            }
            results.getMe = stationYearDatas;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        //根据事件类型、上报时间，查询事件列表
        public Results<EventItem> GetEventList(string eventTypes, string startTime, string endTime)
        {
            // Only the four listed columns are selected from each event table, and the time bounds
            // are pushed into every union branch.
            string eventSql = getEventSql(eventTypes, "事件名称,事件编号,上报时间,坐标位置", startTime, endTime);
            Results<EventItem> results = new Results<EventItem>();
            List<EventItem> eventItems = new List<EventItem>();
            string errMsg = "";
            string statusCode = "0000";

            if (string.IsNullOrEmpty(eventSql))
            {
                return results;
            }
            DataTable table = DataBaseHelper.ExecuteDataTable(@"select * from (" + eventSql + @") t", out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }
            foreach (DataRow row in table.Rows)
            {
                // Only name, number and position are mapped; 上报时间 is selected but not copied into
                // EventItem.
                eventItems.Add(new EventItem()
                {
                    eventName=row["事件名称"].ToString(),
                    eventNo = row["事件编号"].ToString(),
                    eventPosition = row["坐标位置"].ToString()
                });
            }
            results.getMe = eventItems;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        //专题统计--统计所有站点的事件总量
        public Results<StatisticData> GetEventStationCount(string eventTypes, string stations, string startTime, string endTime, string stationField)
        {
            Results<StatisticData> results = new Results<StatisticData>();
            List<StatisticData> eventItems = new List<StatisticData>();
            string errMsg;
            string statusCode = "0000";

            // STATION makes the statistic SQL group by the split station value only. An empty SQL
            // string means no event tables are configured, and empty results are returned.
            string sql = GetEventStatisticSql(eventTypes, stations, startTime, endTime, stationField, STATION);
            if (string.IsNullOrEmpty(sql))
            {
                return results;
            }
            DataTable table = DataBaseHelper.ExecuteDataTable(sql, out errMsg);

            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }
            // The total adds the per-station counts, so an event listed under two stations adds to
            // both and the total can exceed the number of events.
            int totalCount = 0;
            foreach (DataRow row in table.Rows)
            {
                string station = row["站点"].ToString();
                int count = DBTool.ToInt(row["count"]);
                totalCount += count;
                eventItems.Add(new StatisticData()
                {
                    station = station,
                    count = count
                });
            }
            results.getMe = eventItems;
            results.totalRcdNum = totalCount;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }
        //专题统计--统计所有类型事件总量
        public Results<StatisticData> GetEventTypeCount (string eventTypes, string stations, string startTime, string endTime, string stationField)
        {
            Results<StatisticData> results = new Results<StatisticData>();
            List<StatisticData> eventItems = new List<StatisticData>();
            string errMsg;
            string statusCode = "0000";

            DataTable table = DataBaseHelper.ExecuteDataTable(GetEventStatisticSql(eventTypes, stations, startTime, endTime, stationField, EVENT_TYPE), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }

            // The statistic SQL splits the station list before grouping, so the count for an event
            // name is per station entry. An event of type X listed under stations A and B adds 2
            // to X.
            int totalCount = 0;
            foreach (DataRow row in table.Rows)
            {
                string type = row["事件名称"].ToString();
                int count = DBTool.ToInt(row["count"]);
                totalCount += count;
                eventItems.Add(new StatisticData()
                {
                    type = type,
                    count = count
                });
            }
            results.getMe = eventItems;
            results.totalRcdNum = totalCount;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        //专题统计--统计所有站点、类型事件总量
        public Results<StatisticData> GetEventCount(string eventTypes, string stations, string startTime, string endTime, string stationField)
        {
            Results<StatisticData> results = new Results<StatisticData>();
            List<StatisticData> eventItems = new List<StatisticData>();

            string errMsg;
            string statusCode = "0000";
            
            // With no statType the SQL groups by both station and event name, one row per pair.
            DataTable table = DataBaseHelper.ExecuteDataTable(GetEventStatisticSql(eventTypes, stations, startTime, endTime, stationField), out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.statusCode = "1002";
                results.say.errMsg = errMsg;
                return results;
            }

            int totalCount = 0;
            foreach (DataRow row in table.Rows)
            {
                string station = row["站点"].ToString();
                string type = row["事件名称"].ToString();
                int count = DBTool.ToInt(row["count"]);
                totalCount += count;
                eventItems.Add(new StatisticData()
                {
                    station = station,
                    type = type,
                    count = count
                });
            }
            results.getMe = eventItems;
            results.totalRcdNum = totalCount;
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            return results;
        }

        /// <summary>
        /// Builds the grouped statistic query shared by the three topic statistics above. An empty
        /// string is returned when no event tables are configured for eventTypes.
        /// </summary>
        private string GetEventStatisticSql(string eventTypes, string stations, string startTime, string endTime, string stationField, string statType = "")
        {
            string eventSql = getEventSql(eventTypes);

            string condition = "";
            string groupFields = "站点, 事件名称";
            string sql = "";
            if (string.IsNullOrEmpty(eventSql))
            {
                return sql;
            }

            if (statType == STATION)
            {
                groupFields = "站点";
            }
            else if (statType == EVENT_TYPE)
            {
                groupFields = "事件名称";
            }

            // When no column is named, stations come from 处理站点. Any named column must exist in
            // every event table, because the inner select reads it from the union.
            if (string.IsNullOrEmpty(stationField))
            {
                stationField = "处理站点";
            }
            // The column name comes from the caller and goes into the SQL as an identifier, so it
            // is bracketed rather than quoted.
            stationField = SqlName(stationField);
            if (!string.IsNullOrEmpty(stations))
            {
                // The '站点_' prefix is removed from each split station, and the rest is searched
                // for as a substring of the caller's station list. With stations "A,B" the value
                // "站点_A" matches. Matching is by substring, so a name also matches when it appears
                // inside a longer name in the list.
                condition += " and CHARINDEX(replace(站点,'站点_',''), '" + SqlValue(stations) + "')>0 ";
            }
            if (!string.IsNullOrEmpty(startTime))
            {
                condition += " and 上报时间 >='" + SqlValue(startTime) + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                condition += " and 上报时间 <='" + SqlValue(endTime) + "'";
            }
            // The inner select renames nothing, so the split XML node text becomes the 站点 column
            // through the cross apply alias. groupFields then appears in both the select list and
            // the group by. For example, statType STATION produces "select 站点, count(1) count ...
            // group by 站点".
            sql = @"Set ARITHABORT ON; select " + groupFields + @", count(1) count
                            from  (select 事件编号," + stationField + @",上报时间, 事件名称, convert(xml, '<n>' + replace(" + stationField + @", ',', '</n><n>') + '</n>') as vxml 
                                from  (" + eventSql + @") t) a
                                   cross apply (select k.n.value('.', 'nvarchar(80)') 站点
                               from  a.vxml.nodes('n') k(n) ) bs  
                                where
                                    LEN(站点)>0 " + condition + @" 
                                group by 
                                    " + groupFields;
            return sql;
        }

        //获取一类EVENT的数据
        public Message GetOneEventDataWithPaging(string eventName, string station, string startTime, string endTime, string filterSql,
            int pageSize, int pageNum, string sortFields, string direction,string queryFields)
        {
            Results<EventInfo> results = new Results<EventInfo>();
            string errMsg = "";
            int count = 0;

            if (string.IsNullOrEmpty(sortFields))
            {
                sortFields = "上报时间";
            }
            // A missing event name is the one case that returns an error before any database
            // access; statusCode is left at its default.
            if (string.IsNullOrEmpty(eventName))
            {
                results.say.errMsg = "事件表不能为空";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }
            string eventTable = "";
            string flowName = "";

            //根据事件名称查询工单事件配置表获取对应工单流程主表
            if (!string.IsNullOrEmpty(eventName))
            {
                // Reads the event's main table and its flow name from the two configuration tables
                // joined on 事件名称, and uses only the first row. With no match, both stay empty
                // strings.
                DataTable workOrderConfig = DataBaseHelper.ExecuteDataTable(@"select  t1.事件主表,  t2.流程名称 from [工单事件配置表] t1 join [工单事件流程配置表] t2 on  t1.事件名称=t2.事件名称 where t1.事件名称='" + SqlValue(eventName) + "'");
                if (workOrderConfig != null)
                {
                    eventTable = workOrderConfig.Rows.Count > 0 ? workOrderConfig.Rows[0]["事件主表"].ToString() : "";
                    flowName = workOrderConfig.Rows.Count > 0 ? workOrderConfig.Rows[0]["流程名称"].ToString() : "";
                }
            }

            //组装条件
            string condition = "";
            if (!string.IsNullOrEmpty(station))
            {
                condition += " and 上报站点 like '%" + SqlValue(station) + "%'";
            }
            if (!string.IsNullOrEmpty(startTime))
            {
                condition += "  and 上报时间>='" + SqlValue(startTime) + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                condition += "  and 上报时间<='" + SqlValue(endTime) + "'";
            }
            if (!string.IsNullOrEmpty(filterSql))
            {
                condition += " and (" + filterSql + ")";
            }
            if (string.IsNullOrEmpty(queryFields))
            {
                // The default returns every event column plus the work-order number and the
                // activity name from the joined tables.
                queryFields = @" t1.*, t2.工单编号, t3.活动名称 ";
            }

            //重载GetRecordCount查询总记录数
            string caseSql = @"SELECT
	                                " + queryFields + @" 
                                FROM
	                                " + eventTable + @" t1
	                                JOIN [工单流程状态表] t2 ON t1.[事件编号] = t2.[事件编号]
	                                LEFT JOIN ( SELECT ROW_NUMBER ( ) OVER ( partition BY [活动ID] ORDER BY [活动ID] ASC ) AS Row,* FROM [FLOWDOINGCASE] ) t3 ON t2.[工单编号] = t3.[案件编号] 
                                WHERE
	                                t1.事件状态 IN ( '已处理', '处理中', '直接关闭', '待审核', '待处理' ) 
	                                AND t2.[流程名称] = '" + SqlValue(flowName) + @"' 
	                                AND t3.Row= 1 " + condition + @" ";
            // The total is counted on the unpaged query, so totalRcdNum covers all pages. A count
            // error returns at once with only the message set.
            count = DataBaseHelper.GetRecordCount(caseSql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.say.errMsg = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }

            //生成分页查询sql
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // For pageSize 20 and pageNum 3, begin is 41 and end is 61, and that pair is
                // passed to GetPagedQuerySql2. Only the exact text "desc" selects descending
                // order; anything else is ascending. Without positive page values every matching
                // row is returned.
                int begin = pageSize * (pageNum - 1) + 1;
                int end = pageSize * (pageNum) + 1;
                caseSql = DataBaseHelper.GetPagedQuerySql2(caseSql, sortFields, begin, end, direction == "desc" ? true : false);
            }

            //执行查询语句
            DataTable caseDatas = DataBaseHelper.ExecuteDataTable(caseSql, out errMsg);
            //转化为EVENT列表
            List<EventInfo> caseDetails = DatatableToEventInfoList(caseDatas);
           
            results.say.errMsg = errMsg;
            results.totalRcdNum = count;
            results.getMe = caseDetails;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }

        //获取工程日志信息
        public Message GetProjectLog(string caseNo, string logTable, string startTime, string endTime)
        {
            Results<EventInfo> results = new Results<EventInfo>();
            string errMsg = "";
            string condition = "";

            if (string.IsNullOrEmpty(logTable))
            {
                // A missing log table is the only case rejected before querying.
                results.say.errMsg = "日志表不能为空";
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }
            
            //组装条件
            if (!string.IsNullOrEmpty(caseNo))
            {
                condition += "  and log.工单编号='" + SqlValue(caseNo) + "'";
            }
            if (!string.IsNullOrEmpty(startTime))
            {
                condition += "  and log.上报时间>='" + SqlValue(startTime) + "'";
            }
            if (!string.IsNullOrEmpty(endTime))
            {
                condition += "  and log.上报时间<='" + SqlValue(endTime) + "'";
            }
            // The log table name is bracketed because it is an identifier taken from the request.
            logTable = SqlName(logTable);
            // An empty case number builds the fence subquery with no task filter; the join below
            // matches each log row to its own task.
            var fenceInfoSql = GetTraceFenceInfoSql("");
            //执行查询语句
            DataTable caseDatas = DataBaseHelper.ExecuteDataTable(@"SELECT
	                                    log.*,
	                                    t.到场时间,
	                                    t.离场时间,
	                                    t.记录日期,
	                                    t.区域内时长,
	                                    t.区域内里程 
                                    FROM
	                                    " + logTable + @" log
	                                    LEFT JOIN ( " + fenceInfoSql + @" ) t ON log.工单编号 = t.任务编号 
                                        AND CONVERT ( VARCHAR ( 100 ), log.上报时间, 23 ) = t.记录日期
	                                    LEFT JOIN FLOW_USERS users ON t.用户ID = users.用户ID                                        
	                                    AND log.上报人 = users.名称 
                                       
                                    WHERE
	                                    ( log.是否删除 = 0 OR log.是否删除 IS NULL ) 
	                                     " + condition + @" 
                                            ORDER BY 上报时间 desc", out errMsg);

            //转化为EVENT列表
            List<EventInfo> caseDetails = DatatableToEventInfoList(caseDatas);

            results.say.errMsg = errMsg;
            results.getMe = caseDetails;
            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }
        /// <summary>
        /// Selects non-deleted fences joined to their per-day records through 围栏ID. A non-empty
        /// caseNo limits the result to one task number.
        /// </summary>
        private string GetTraceFenceInfoSql(string caseNo="")
        {
            string condition = "";
            if (!string.IsNullOrEmpty(caseNo))
            {
                condition += " and fence.任务编号 = '" + SqlValue(caseNo) + "'";
            }

            return @"select fence.任务编号, 区域坐标, 用户ID , t1.*
                                    from 
                                        CIV_TRACE_FENCE fence
                                    join 
                                        CIV_TRACE_FENCE_DAY t1 on fence.ID = t1.围栏ID 
                                    where  (fence.是否删除=0 or fence.是否删除 is null) " + condition;

        }
		/// <summary>
		/// Converts each row into a dictionary from column name to text. DBNull values become empty
		/// strings because DBNull.ToString returns "". Column names in a DataTable are unique, so
		/// Add never meets a duplicate key. A null table throws when Rows is read.
		/// </summary>
		private List<EventInfo> DatatableToEventInfoList(DataTable dt)
		{
			List<EventInfo> caseDetails = new List<EventInfo>();
			foreach (DataRow row in dt.Rows)
			{
                Dictionary<string, object> attributes = new Dictionary<string, object>();
                foreach (DataColumn column in dt.Columns)
				{
                    attributes.Add(column.ColumnName, row[column].ToString());
                }
                caseDetails.Add(new EventInfo() {attributes = attributes});
            }
			return caseDetails;
		}

        //  不分站点统计
        public Results<EventTypeStatisticData> GetEventTypeStatistic(string statisticField, string tableName, string startTime, string endTime, string where,string station)
        {
            Results<EventTypeStatisticData> result = new Results<EventTypeStatisticData>();
            string startEndTime = "";
            if (string.IsNullOrEmpty(statisticField))
            {
                // The default statistic groups by 事件状态.
                statisticField = "事件状态";
            }
            // A time filter is added only when both bounds are given; one bound alone is ignored.
            if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
            {
                startEndTime = " and 上报时间>='" + SqlValue(startTime) + "' and 上报时间<='" + SqlValue(endTime) + "'";
            }

            string evntType;
            string errMsg;
            if (!String.IsNullOrWhiteSpace(where))
            {
                // The where text arrives Base64-encoded, is turned into a string with the system's
                // default ANSI code page, and is then URL-decoded. Invalid Base64 throws a
                // FormatException that is not caught here.
                byte[] bytes = Convert.FromBase64String(where);
                where = System.Text.Encoding.Default.GetString(bytes);
                 where = HttpUtility.UrlDecode(where);
                //特殊转换不间断空格，否则会出现乱码
                byte[] bs = new byte[] { 0xC2, 0xA0 };
               // The two bytes are decoded as UTF-8, and every occurrence of the resulting
               // character in the condition is replaced with a plain space.
               string temp = System.Text.Encoding.GetEncoding("UTF-8").GetString(bs);
                where = where.Replace(temp, " ");
                where = " and (" + where + ")";
            }
            evntType = "";
            if (!String.IsNullOrWhiteSpace(station))
            {
                evntType = @" and (";
                // Each comma-separated station becomes a like clause joined with or. For "A,B" the
                // result is " and (上报站点 like '%A%' or 上报站点 like '%B%')".
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    evntType = evntType + @"上报站点 like '%" + SqlValue(station.Split(',')[i]) +
                               @"%'";
                    if (i < station.Split(',').Length - 1)
                    {
                        evntType += " or ";
                    }
                }
                evntType += ")";
            }
     
            errMsg = "";
            // Groups the table by the chosen column, skipping deleted rows and rows whose state is
            // 无效. The column and table names are bracketed since they come from the request.
            DataTable statisticTable = DataBaseHelper.ExecuteDataTable(
                "select " + SqlName(statisticField) + ",count(" + SqlName(statisticField) + ") as count from " + SqlName(tableName) + " where (是否删除=0 or 是否删除 is null) and 事件状态<>'无效' " + startEndTime + " " + evntType  + " " + where +
                " group by " + SqlName(statisticField), out errMsg);
            // An SQL error returns the message with an empty list; an empty result returns the
            // empty list with no message.
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }
            if (statisticTable == null || statisticTable.Rows.Count == 0)
            {
                return result;
            }
            List<string> statisticFields = new List<string>();
            // Station columns hold comma lists, so each grouped value is a combination of
            // stations. This branch collects the distinct station names and then adds up the
            // counts of every combination that contains each name.
            if (statisticField == "上报站点" || statisticField == "处理站点")
            {
                foreach (DataRow row in statisticTable.Rows)
                {
                    string fields = DBTool.ToString(row[statisticField]);
                    // Leading and trailing commas are trimmed before splitting so that no empty
                    // name is collected from them.
                    fields = fields.Trim(',');
                    for (int i = 0; i < fields.Split(',').Length; i++)
                    {
                        if (!statisticFields.Contains(fields.Split(',')[i]))
                        {
                            statisticFields.Add(fields.Split(',')[i]);
                        }
                    }
                }
                for (int i = 0; i < statisticFields.Count; i++)
                {
                    EventTypeStatisticData s=new EventTypeStatisticData();
                    s.type = statisticFields[i];
                    s.count = 0;
                    // The pattern needs a comma on each side of the name, so it matches stored
                    // values written as ",A,B,". For example, ",A,B," with count 3 and ",A," with
                    // count 2 give A = 5 and B = 3.
                    DataRow[] rows=statisticTable.Select(statisticField+" like '%,"+s.type+",%'");
                    foreach (DataRow row in rows)
                    {
                        s.count = s.count + DBTool.ToInt(row["count"]);
                    }
                    result.getMe.Add(s);
                }

                return result;
            }
            // Other columns are returned one item per distinct value, with the grouped count.
            foreach (DataRow row in statisticTable.Rows)
            {
                EventTypeStatisticData statisticType = new EventTypeStatisticData();
                statisticType.type = row[statisticField].ToString();
                statisticType.count = DBTool.ToInt(row["count"]);
                result.getMe.Add(statisticType);
            }
            return result;
        }

        /// <summary>
        /// Counts open work orders per station across all configured event tables. Each table
        /// contributes 事件编号, 处理站点, 上报站点 and 上报时间, and is joined to the flow status table on 事件编号.
        /// </summary>
        public Results<StatisticData> GetCaseStatistic(string stationField, string startTime, string endTime)
        {
            Results<StatisticData> result = new Results<StatisticData>();
            List<StatisticData> cases = new List<StatisticData>();
            string condition = "";
            if (string.IsNullOrEmpty(stationField))
            {
                stationField = "处理站点";
            }
            // After bracketing, stationField must be one of the two station columns that the union
            // below selects; any other name fails in SQL.
            stationField = SqlName(stationField);
            if (!string.IsNullOrEmpty(startTime) && !string.IsNullOrEmpty(endTime))
            {
                // The start bound is applied only when an end bound is also given, while the end
                // bound is applied on its own.
                condition = " and 上报时间>='" + SqlValue(startTime) + "'  ";
            }
            if (!String.IsNullOrEmpty(endTime))
            {
                condition += @"  and 上报时间<='" + SqlValue(endTime) + @"' ";
            }
            string errMsg = "";
            DataTable caseTables = DataBaseHelper.ExecuteDataTable("select 事件主表 from [工单事件配置表]", out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }
            List<string> SQLTable = new List<string>();
            foreach (DataRow row in caseTables.Rows)
            {
                // Each configured main table contributes one branch with the same four columns,
                // which union all needs to match by position.
                SQLTable.Add(@"select 事件编号,处理站点,上报站点,上报时间 from " + row["事件主表"].ToString() + "");
            }

            // Only flow rows with 是否结束 = 0 are counted, and rows with an empty station are
            // skipped. Grouping is on the whole station text, so a comma list such as "A,B" forms
            // its own group rather than being split.
            DataTable caseStatistic = DataBaseHelper.ExecuteDataTable(@"select T." + stationField + @" 站点,count(1) count from [工单流程状态表] C join (" + string.Join(" union all ", SQLTable) + @") T on C.事件编号=T.事件编号 
                            where C.是否结束=0 and len(T." + stationField + ")>0 " + condition + " group by T." + stationField + "", out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                result.say.errMsg = errMsg;
                return result;
            }
            if (caseStatistic == null || caseStatistic.Rows.Count == 0)
            {
                return result;
            }
            foreach (DataRow row in caseStatistic.Rows)
            {
                cases.Add(new StatisticData() { station = row["站点"].ToString(), count = DBTool.ToInt(row["count"]) });
            }
            result.getMe = cases;
            return result;
        }

        ////////////////////////以下为GIS接口，原为GIS版本/////////////////////////////////
        //查个事件
        //专题统计是附加三个专题字段
        public Results<List<String>> GetEventInfo(string dateFrom, string dateTo, string tableName, string retrunFields, string pageSize, string pageIndex,
            string area, string xyField, string fields, string fieldValue, string customSql, string hasInvalid, string encryption,string station)
        {
            string errMsg = "";
            string statusCode = "0000";
            int totalCount = 0;
            Results<List<String>> resultGroup = new Results<List<String>>();
            EventOper eventOper = new EventOper();
            // All filtering, paging and totals are done by EventOper; this method only moves its
            // out values onto the Results wrapper.
            resultGroup.getMe = eventOper.GetEventInfo(dateFrom, dateTo, tableName, retrunFields, pageSize, pageIndex,
            area, xyField, fields, fieldValue, customSql, hasInvalid, encryption, station, out errMsg, out statusCode, out totalCount);            
            resultGroup.totalRcdNum = totalCount;
            resultGroup.say.errMsg = errMsg;
            resultGroup.say.statusCode = statusCode;
            return resultGroup;
        }
        public Results<List<String>> GetCaseInfo(string tableName, string retrunFields, string pageSize, string pageIndex,
            string area, string xyField, string fields, string fieldValue, string customSql, string encryption)
        {
            string errMsg = "";
            string statusCode = "0000";
            int totalCount = 0;
            Results<List<String>> resultGroup = new Results<List<String>>();
            CityServer.BizDispatch.CaseOper caseOper = new CityServer.BizDispatch.CaseOper();
            // Only totalCount and statusCode from CaseOper are copied onto the result.
            resultGroup.getMe = caseOper.GetCaseInfo(tableName, retrunFields, pageSize, pageIndex,
            area, xyField, fields, fieldValue, customSql, encryption, out errMsg, out statusCode, out totalCount);
            resultGroup.totalRcdNum = totalCount;
            resultGroup.say.statusCode = statusCode;
            return resultGroup;
        }
        public Results<MonthData> GetEventInfoStatis(string dateFrom, string dateTo,
            string tableName,  string area, string xyField,
            string fields, string fieldValue, string customSql, string encryption)
        { 
        string errMsg="";
        string statusCode="0000";
        Results < MonthData > resultGroup = new Results<MonthData>();
        EventOper eventOper = new EventOper();
        // EventOper returns the monthly data; its error text and status are copied onto the result
        // unchanged.
        resultGroup.getMe = eventOper.GetEventInfoStatis( dateFrom, dateTo,  tableName,
             area,  xyField,  fields,  fieldValue,  customSql, encryption, out errMsg, out statusCode);
        resultGroup.say.errMsg = errMsg;
        resultGroup.say.statusCode = statusCode;
        return resultGroup;
        }

        /// 获取时间段热线工单数
        /*
         * dateFrom 统计起始时间
         * dateTo 统计终止时间
         * @where 以及所属条件
         * notMonth 是否不按月统计
        */
        public Results<HotLineNumByTimeModal> GetCaseNumByTime(string dateFrom, string dateTo, string where, bool notMonth = false)
        {
            Results<HotLineNumByTimeModal> results = new Results<HotLineNumByTimeModal>();

            List<HotLineNumByTimeModal> num = new List<HotLineNumByTimeModal>();
            // Convert.ToDateTime throws a FormatException on unparseable text. Equal start and end
            // pass this check, and in monthly mode they then produce no entries because the loop
            // needs start to be earlier than dateTo.
            if (Convert.ToDateTime(dateFrom) > Convert.ToDateTime(dateTo))
            {
                results.say.errMsg = "起始时间要小于终止时间！";
                results.say.statusCode = "1000";
                return results;
            }
            DateTime start = Convert.ToDateTime(dateFrom);
            if (!notMonth)
            {
                // Each pass counts the whole calendar month of start, from the first of that month
                // to the first of the next. From the 15th of month 3 to the 10th of month 5, start
                // takes the values 3/15 and 4/15, so months 03 and 04 are counted; 5/15 is not
                // earlier than 5/10, so month 05 is left out.
                for (; start < Convert.ToDateTime(dateTo); start = start.AddMonths(1))
                {
                    string sql = string.Format(@"select count(ID) from 热线工单记录统计表 where 上报时间 >= '{0}-01 00:00:00'
                       and 上报时间 < '{1}-01 00:00:00' and (是否删除 is NULL or 是否删除 <> '1')", start.ToString("yyyy-MM"), start.AddMonths(1).ToString("yyyy-MM"));
                    if (!String.IsNullOrWhiteSpace(where))
                    {
                        sql += " and " + where;
                    }
                    // The count query returns a single value; Convert.ToInt32 turns it into the
                    // month total.
                    int count = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql));
                    HotLineNumByTimeModal hotline = new HotLineNumByTimeModal();
                    hotline.time = start.ToString("yyyy-MM");
                    hotline.sum = count;
                    num.Add(hotline);
                }
            }
            else
            {
                // The non-monthly count uses the raw strings as a half-open range, start inclusive
                // and end exclusive, and the single entry has no time label.
                string sql = string.Format(@"select count(ID) from 热线工单记录统计表 where 上报时间 >= '{0}'
                       and 上报时间 < '{1}' and (是否删除 is NULL or 是否删除 <> '1')", dateFrom, dateTo);
                if (!String.IsNullOrWhiteSpace(where))
                {
                    sql += " and " + where;
                }
                int count = Convert.ToInt32(DataBaseHelper.ExecuteScalar(sql));
                HotLineNumByTimeModal hotline = new HotLineNumByTimeModal();
                hotline.sum = count;
                num.Add(hotline);
            }
            results.getMe = num;
            return results;
        }

        /// 获取热线工单BI数据
        /*
         * dateFrom 统计起始时间
         * dateTo 统计终止时间
         * type 分析类型 0：反映类别，1：下级部门,2：办理级别
         * isMonth 是否按月统计
        */
        public Results<HotLineNumByTypeModal> GetCaseNumByType(string dateFrom, string dateTo, string type = "0", bool isMonth = false)
        {
            Results<HotLineNumByTypeModal> results = new Results<HotLineNumByTypeModal>();
            if (Convert.ToDateTime(dateFrom) > Convert.ToDateTime(dateTo))
            {
                results.say.errMsg = "起始时间要小于终止时间！";
                results.say.statusCode = "1000";
                return results;
            }
            List<HotLineNumByTypeModal> hotLineNumByTypeModals = new List<HotLineNumByTypeModal>();
            // Type "1" groups by 来源 and type "2" by 处理级别; every other value, including the default
            // "0", groups by 反应类别.
            string field = "反应类别";
            if (type == "1")
            {
                field = "来源";
            }
            else if (type == "2")
            {
                field = "处理级别";
            }
            if (!isMonth)
            {
                DataTable dt = DataBaseHelper.ExecuteDataTable("select count(ID) as 数量," + field + " as 类型 from 热线工单记录统计表 where 上报时间 >= '" + dateFrom + @"'
                                and 上报时间 < '" + dateTo + "' and (是否删除 is NULL or 是否删除 <> '1') group by " + field);
                foreach (DataRow row in dt.Rows)
                {
                    HotLineNumByTypeModal modal = new HotLineNumByTypeModal();
                    modal.name = DBTool.ToString(row["类型"]);
                    modal.sum = DBTool.ToInt(row["数量"]);
                    // Only the 反应类别 breakdown gets children. Each category runs one more query
                    // that counts its 反应内容 values within the same time range.
                    if (field == "反应类别")
                    {
                        modal.childList = new List<ChildModal>();
                        DataTable dtChild = DataBaseHelper.ExecuteDataTable("select count(ID) as 数量,反应内容 as 类型 from 热线工单记录统计表 where 上报时间 >= '" + dateFrom + @"'
                                         and 上报时间 < '" + dateTo + "' and (是否删除 is NULL or 是否删除 <> '1') and " + field + " = '" + SqlValue(modal.name) + "' group by 反应内容");
                        foreach (DataRow rowChild in dtChild.Rows)
                        {
                            ChildModal childModal = new ChildModal();
                            childModal.name = DBTool.ToString(rowChild["类型"]);
                            childModal.sum = DBTool.ToInt(rowChild["数量"]);
                            modal.childList.Add(childModal);
                        }
                    }
                    hotLineNumByTypeModals.Add(modal);
                }
            }
            else
            {
                DateTime start = Convert.ToDateTime(dateFrom);
                DateTime end = Convert.ToDateTime(dateTo);
                // The monthly form repeats the grouping once per calendar month of start, using
                // the same month stepping as GetCaseNumByTime, and labels each item with its
                // yyyy-MM month.
                for (; start < end; start = start.AddMonths(1))
                {
                    DateTime endMonth = start.AddMonths(1);
                    string sDateFrom = start.ToString("yyyy-MM") + "-01 00:00:00";
                    string sDateTo = endMonth.ToString("yyyy-MM") + "-01 00:00:00";

                    DataTable dt = DataBaseHelper.ExecuteDataTable("select count(ID) as 数量," + field + @" as 类型 from 热线工单记录统计表 where 上报时间 >= '" + sDateFrom + @"'
                                and 上报时间 < '" + sDateTo + "' and (是否删除 is NULL or 是否删除 <> '1') group by " + field);
                    foreach (DataRow row in dt.Rows)
                    {
                        HotLineNumByTypeModal modal = new HotLineNumByTypeModal();
                        modal.name = DBTool.ToString(row["类型"]);
                        modal.sum = DBTool.ToInt(row["数量"]);
                        modal.time = start.ToString("yyyy-MM");
                        if (field == "反应类别")
                        {
                            modal.childList = new List<ChildModal>();
                            DataTable dtChild = DataBaseHelper.ExecuteDataTable("select count(ID) as 数量,反应内容 as 类型 from 热线工单记录统计表 where 上报时间 >= '" + sDateFrom + @"'
                                         and 上报时间 < '" + sDateTo + "' and (是否删除 is NULL or 是否删除 <> '1') and " + field + " = '" + SqlValue(modal.name) + "' group by 反应内容");
                            foreach (DataRow rowChild in dtChild.Rows)
                            {
                                ChildModal childModal = new ChildModal();
                                childModal.name = DBTool.ToString(rowChild["类型"]);
                                childModal.sum = DBTool.ToInt(rowChild["数量"]);
                                modal.childList.Add(childModal);
                            }
                        }
                        hotLineNumByTypeModals.Add(modal);
                    }
                }
            }
            results.getMe = hotLineNumByTypeModals;
            return results;
        }
        /// 获取热线工单效率分析数据
        /*
         * dateFrom 统计起始时间
         * dateTo 统计终止时间
         * type 分析类型 1：及时率，其他：办结率
         * isMonth 是否按月统计
        */
        public Results<HotLineEfficiencyModal> GetEfficiencyByType(string dateFrom, string dateTo, string type = "", bool isMonth = false)
        {
            Results<HotLineEfficiencyModal> results = new Results<HotLineEfficiencyModal>();
            if (Convert.ToDateTime(dateFrom) > Convert.ToDateTime(dateTo))
            {
                results.say.errMsg = "起始时间要小于终止时间！";
                results.say.statusCode = "1000";
                return results;
            }
            List<HotLineEfficiencyModal> hotLineEfficiencyModals = new List<HotLineEfficiencyModal>();
            // Type "1" measures the on-time rate: the base is tickets whose planned completion
            // falls in the window, and the numerator is those whose completion time is not later
            // than the planned time.
            if (type == "1")
            {
                if (isMonth)
                {
                    DateTime start = Convert.ToDateTime(dateFrom);
                    DateTime end = Convert.ToDateTime(dateTo);
                    for (; start < end; start = start.AddMonths(1))
                    {
                        string sDateFrom = start.ToString("yyyy-MM") + "-01 00:00:00";
                        string sDateTo = start.AddMonths(1).ToString("yyyy-MM") + "-01 00:00:00";
                        string sql = @"select count(ID) from 热线工单记录统计表 where 预计完成时间 >= '" + sDateFrom + @"' and 预计完成时间 < '" + sDateTo + @"' 
                               and (是否删除 is NULL or 是否删除 <> '1')";
                        string cSql = @"select count(ID) from 热线工单记录统计表 where 预计完成时间 >= '" + sDateFrom + @"' and 预计完成时间 < '" + sDateTo + @"' 
                               and (是否删除 is NULL or 是否删除 <> '1') and (办结时间 is not null or 办结时间 <> '') and 办结时间 <= 预计完成时间";
                        double sum1 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(sql));
                        // When the base count is zero, the division gives NaN or infinity, and the
                        // ternary below replaces it with "0%". For example, 45 on time out of 60
                        // gives 75 and "75%", and 2 of 3 rounds to 66.67.
                        double sum2 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(cSql)) / sum1 * 100;
                        sum2 = Math.Round(sum2, 2);

                        HotLineEfficiencyModal rate = new HotLineEfficiencyModal();
                        rate.rate = sum1 > 0 ? sum2 + "%" : "0%";
                        rate.time = start.ToString("yyyy-MM");
                        rate.name = "及时率";
                        hotLineEfficiencyModals.Add(rate);
                    }
                }
                else
                {
                    // In the single-range form the start bound is strict (>), unlike the >= of the
                    // monthly form, so rows exactly at dateFrom are not counted here.
                    string sql = string.Format(@"select count(ID) from 热线工单记录统计表 where 预计完成时间 > '{0}' and 预计完成时间 < '{1}' 
                               and (是否删除 is NULL or 是否删除 <> '1')", dateFrom, dateTo);
                    string cSql = @"select count(ID) from 热线工单记录统计表 where 预计完成时间 > '" + dateFrom + @"' and 预计完成时间 < '" + dateTo + @"' 
                               and (是否删除 is NULL or 是否删除 <> '1') and (办结时间 is not null or 办结时间 <> '') and 办结时间 <= 预计完成时间";
                    double sum1 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(sql));
                    double sum2 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(cSql)) / sum1 * 100;
                    sum2 = Math.Round(sum2, 2);

                    HotLineEfficiencyModal rate = new HotLineEfficiencyModal();
                    rate.rate = sum1 > 0 ? sum2 + "%" : "0%";
                    rate.name = "及时率";
                    hotLineEfficiencyModals.Add(rate);
                }
            }
            else
            {
                // Any other type measures the completion rate: the base is tickets reported in the
                // window, and the numerator is those that have a completion time.
                if (isMonth)
                {
                    DateTime start = Convert.ToDateTime(dateFrom);
                    DateTime end = Convert.ToDateTime(dateTo);
                    for (; start < end; start = start.AddMonths(1))
                    {
                        string sDateFrom = start.ToString("yyyy-MM") + "-01 00:00:00";
                        string sDateTo = start.AddMonths(1).ToString("yyyy-MM") + "-01 00:00:00";
                        string sql = @"select count(ID) from 热线工单记录统计表 where 上报时间 >= '" + sDateFrom + @"' and 上报时间 < '" + sDateTo + @"' 
                               and (是否删除 is NULL or 是否删除 <> '1')";
                        string cSql = @"select count(ID) from 热线工单记录统计表 where 上报时间 >= '" + sDateFrom + @"' and 上报时间 < '" + sDateTo + @"' 
                               and (是否删除 is NULL or 是否删除 <> '1') and (办结时间 is not null or 办结时间 <> '')";
                        double sum1 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(sql));
                        double sum2 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(cSql)) / sum1 * 100;
                        sum2 = Math.Round(sum2, 2);

                        HotLineEfficiencyModal rate = new HotLineEfficiencyModal();
                        rate.rate = sum1 > 0 ? sum2 + "%" : "0%";
                        rate.time = start.ToString("yyyy-MM");
                        rate.name = "办结率";
                        hotLineEfficiencyModals.Add(rate);
                    }
                }
                else
                {
                    string sql = string.Format(@"select count(ID) from 热线工单记录统计表 where 上报时间 > '{0}' and 上报时间 < '{1}' 
                               and (是否删除 is NULL or 是否删除 <> '1')", dateFrom, dateTo);
                    string cSql = @"select count(ID) from 热线工单记录统计表 where 上报时间 > '" + dateFrom + @"' and 上报时间 < '" + dateTo + @"' 
                               and (是否删除 is NULL or 是否删除 <> '1') and (办结时间 is not null or 办结时间 <> '')";
                    double sum1 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(sql));
                    double sum2 = Convert.ToDouble(DataBaseHelper.ExecuteScalar(cSql)) / sum1 * 100;
                    sum2 = Math.Round(sum2, 2);

                    HotLineEfficiencyModal rate = new HotLineEfficiencyModal();
                    rate.rate = sum1 > 0 ? sum2 + "%" : "0%";
                    rate.name = "办结率";
                    hotLineEfficiencyModals.Add(rate);
                }
            }
            results.getMe = hotLineEfficiencyModals;
            return results;
        }

		#region 首页营业数据汇总

		/// <summary>
		/// Builds one JSON object per month in the range and fills it with name-to-value pairs from
		/// 营销汇总表. The result is {success, data:[{date:"yyyy-MM", name1:value, ...}]}.
		/// </summary>
		public Message GetMarketSummaryData(string dateFrom, string dateTo)
		{
			//返回集合
			JObject results = new JObject();
			JArray array = new JArray();
			//获取营销数据		
			string errMsg = "";

			DateTime dtStart = Convert.ToDateTime(dateFrom);
			// An empty end date means up to now.
			DateTime dtEnd = string.IsNullOrEmpty(dateTo) ? DateTime.Now : Convert.ToDateTime(dateTo);

			if (dtEnd < dtStart)
			{
				results["success"] = false;
				results["statusCode"] = "-1001";
				results["errMsg"] = "传入时间不正确！";
				results["data"] = array;
				return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
			}

			DateTime month = dtStart;
			// Stepping from dtStart itself keeps its day of month, so the last month is included
			// only when its same day is not after dtEnd. From the 20th of month 1 to the 10th of
			// month 3, only months 01 and 02 are produced.
			while(month <= dtEnd)
			{
				JObject data = new JObject();
				data["date"] = month.ToString("yyyy-MM");
				array.Add(data);
				month = month.AddMonths(1);
			}


			// The table stores date as yyyyMM text, so the bounds are formatted the same way.
			// date+'01' converted to datetime and written with style 120 into varchar(7) gives
			// yyyy-MM, which matches the keys built above. value takes CurrentValue, else
			// LastValue, else 0.
			DataTable dt = DataBaseHelper.ExecuteDataTable(@"SELECT name,convert(varchar(7),convert(datetime,date+'01'),120) date, isnull(isnull(CurrentValue,LastValue),0) value 
                            FROM [营销汇总表]
                            where date >= '" + dtStart.ToString("yyyyMM") + "' and date <= '" + dtEnd.ToString("yyyyMM") + "'", out errMsg);

			
			
			foreach (JObject result in array)
			{        
				// Each month object collects the rows whose formatted date equals its key. A month
				// with no rows keeps only its date property.
				var rows = dt.Select($@"date = '{result["date"]}'");
				
				foreach (DataRow row in rows)
				{
					String name = row["name"].ToString();
					double value = Convert.ToDouble(row["value"]);
					// Each row becomes one property named by its name column; a second row with
					// the same name in the same month overwrites the first.
					result[name] = value;
				}                
			}

			results["data"] = array;
			results["success"] = true;

			return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
		}

        #endregion
        #region 2.2.12 按用水性质分类的售水量
        public Message GetSalesSummaryDataByWaterType(string startTime,string endTime)
        {
            //返回集合
            ProductResults<JObject> results = new ProductResults<JObject>();
             
            // This query runs against the separate connection string named "cdb" rather than the
            // default database.
            string constr = ConnectionStringManager.GetConnString("cdb");

            string errMsg = "";

            DateTime dtStart = Convert.ToDateTime(startTime);
            DateTime dtEnd = string.IsNullOrEmpty(endTime) ? DateTime.Now : Convert.ToDateTime(endTime);

            if (dtEnd < dtStart)
            {
                results.success = false;
                results.statusCode = "-1001";
                results.errMsg = "传入时间不正确！";               
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }

            // The month column shijian is compared as yyyyMM text, inclusive at both ends.
            DataTable dt = DataBaseHelper.ExecuteDataTable(@"select * from vWaterMeterMonthUseType where shijian >= '" + dtStart.ToString("yyyyMM") + "' and shijian <= '" + dtEnd.ToString("yyyyMM") + "' ", constr, out errMsg);
            
			foreach (DataRow row in dt.Rows)
            {
                JObject mesg =new JObject();
                // Each row's five columns are copied as strings under the same names as the view's
                // columns.
                mesg["shijian"] = row["shijian"].ToString();
                 mesg["jm"] = row["jm"].ToString();
                mesg["fjm"] = row["fjm"].ToString();
                mesg["gy"] = row["gy"].ToString();
                mesg["tz"] = row["tz"].ToString();
                results.data.Add(mesg);
            }            

            // The error check comes after the rows are copied, so on failure the response carries
            // success false together with whatever rows were added.
            if (!string.IsNullOrEmpty(errMsg))
            {
                results.success = false;
                results.statusCode = "-1002";
                results.errMsg = errMsg;
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
            }
            results.success = true;

            return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
        }
		#endregion

		#region 2.2.16 按站点按事件状态统计
		public Message GetEventStateCountByStation(string eventTypes, string stations, string startTime, string endTime,string stationField)
		{
			JObject result = new JObject();
			result["success"] = true;
			result["errMsg"] = "";
			result["data"] = new JArray();

			// "1" is passed for 上报站点 and an empty string for 处理站点 as the last argument of
			// GetEventOverviewSqlMain.
			string fieldConvert = "1";

            // Only the two station column names are accepted, which also limits the text that is
            // concatenated into the SQL below.
            if (stationField != "处理站点" && stationField != "上报站点")
            {
				result["success"] = false;
				result["errMsg"] = "站点类型不正确！";
				result["data"] = new JArray();
                return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
            }
			if (stationField == "处理站点")
			{
				fieldConvert = "";
			}

			EventOper oper = new EventOper();
			string queryCaseSql = oper.GetEventOverviewSqlMain("", "", stations, "", "", eventTypes, "", "", "", startTime, endTime, fieldConvert);

			//查询表数据
			List<string> stationNames = new List<string>();
			// Counts events per state and per whole station text. A comma list such as "A,B" is
			// one group here and is split later in C#.
			DataTable stateTable = DataBaseHelper.ExecuteDataTable(@"select count(事件状态) as 数量,事件状态," + stationField + @" from (" + queryCaseSql + @") T group by 事件状态," + stationField);

			// Only the emptiness of this distinct-station result is used, as a gate before the
			// station names are collected.
			DataTable stationTable = DataBaseHelper.ExecuteDataTable(@"select distinct " + stationField + @" from (" + queryCaseSql + @") T");

			//整理站点树形表
			if(stationTable !=null && stationTable.Rows.Count > 0)
			{
				// Splits every grouped station text on commas and collects each non-empty name
				// once, keeping first-seen order.
				foreach (DataRow row in stateTable.Rows)
				{
					string stations1 = DBTool.ToString(row[stationField]);
					for (int i = 0; i < stations1.Split(',').Length; i++)
					{
						if (stations1.Split(',')[i] != "" && !stationNames.Contains(stations1.Split(',')[i]))
						{
							stationNames.Add(stations1.Split(',')[i]);
						}
					}
				}
			}
			
			//整理数据按照状态返回
			string[] allStatus = new string[] { "待处理", "待审核", "处理中", "已处理", "无效", "结案关闭", "直接关闭" };
			if (stationNames.Count > 0)
			{
				JArray datas = new JArray();

				for (int i = 0; i < stationNames.Count; i++)
				{
					JObject data = new JObject();
					data["station"] = stationNames[i];
					JArray states = new JArray();
					for (int j = 0; j < allStatus.Length; j++)
					{
						JObject state = new JObject();	
						state["status"] = allStatus[j];
						// A row counts for a station when the station name appears anywhere in its
						// station text. The counts of all such state groups are summed, so an
						// event listed under A and B counts for both A and B.
						DataRow[] rows = stateTable.Select(stationField + " like '%" + stationNames[i] + "%' and 事件状态 = '" + allStatus[j] + "'");

						state["count"] = rows.Sum(r => DBTool.ToInt(r["数量"]));
						states.Add(state);

					}
					data["data"] = states;

					datas.Add(data);
				}				
				result["data"] = datas;
			}
			return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
		}
		#endregion

		#region 2.2.17 在线人员统计
		public Message GetOnlinePatroler(string stations)
		{
			//返回集合
			JObject results = new JObject();
			string errMsg = "";

			results["success"] = true;
			results["errMsg"] = "";
			results["totalCount"] = 0;
			results["data"] = new JArray();

			List<string> stationGroups = new List<string>();

			// With no stations given, every group whose name matches '站点_%' is used. In LIKE the
			// underscore is a one-character wildcard, so this matches any name starting with 站点
			// followed by at least one character.
			if(string.IsNullOrWhiteSpace(stations))
			{
				DataTable table1 = DataBaseHelper.ExecuteDataTable(@"select 名称 from FLOW_GROUPS where 名称 like '站点_%'");
				foreach(DataRow row in table1.Rows)
				{
					stationGroups.Add(DBTool.ToString(row["名称"]));
				}
			}
			else
			{
				 stationGroups = new List<string>(stations.Split(','));
			}

			

			// For each user, FOR XML PATH('') joins the names of their type-2 groups with trailing
			// commas, and LEFT drops the last comma, giving "A,B". That list is joined to the
			// patrol-man, phone and position data of users in type-1 groups, excluding STATE -1,
			// ordered by STATE descending and then name.
			DataTable table = DataBaseHelper.ExecuteDataTable(@"select * from  (SELECT 用户ID,LEFT (Groups, LEN(Groups) - 1) AS Groups
                            FROM (SELECT 用户ID, ( SELECT 名称 + ',' FROM ( SELECT a.用户ID,  c.名称
							    FROM FLOW_USERS a JOIN FLOW_USER_ROLE b ON a.用户ID = b.用户ID
							    JOIN FLOW_GROUPS c ON b.机构ID = c.机构ID AND c.类型 = 2 ) t1
				            WHERE t1.用户ID = t2.用户ID FOR xml path ('') ) AS Groups
		                    FROM  ( SELECT a.用户ID, c.名称 FROM  FLOW_USERS a JOIN FLOW_USER_ROLE b ON a.用户ID = b.用户ID
				            JOIN FLOW_GROUPS c ON b.机构ID = c.机构ID AND c.类型 = 2 ) t2 GROUP BY  用户ID ) temp ) result join 
                        (select distinct t1.PATROLMANID,t1.USERID,t1.PHONE_ID,t1.STATE,t1.EXIST,t2.PHONE_NUMBER,t2.PHONE_FACTORY,t2.PHONE_MODEL,t2.REMARK
                        ,t3.名称,t3.备注,t5.名称 partment,t6.PATROLTIME,t6.PATROLPOSITION,t3.USERIMGE,t8.LEAVETYPEID,t9.TYPENAME
                        from PATROLMAN t1 WITH (NOLOCK)  left join PATROLPOSITON t6 WITH (NOLOCK)  on t1.USERID = t6.PATROLERID, PATROL_PHONE t2,FLOW_USERS t3 left join USERLEAVELOG t8 on t3.用户ID = t8.USERID
                        and t8.DATESTART <= getdate() and t8.DATEEND >= getdate() left join USERSTATETYPE t9 on t8.LEAVETYPEID = t9.TYPEID
                        ,FLOW_USER_ROLE t4,FLOW_GROUPS t5
                        where t1.USERID= t3.用户ID and t1.PHONE_ID=t2.PHONE_ID  and t3.用户ID= t4.用户ID and t4.机构ID =t5.机构ID  and t5.类型= 1 and t1.STATE != -1) result2 on result.用户ID=result2.USERID 
                        order by result2.STATE desc,result2.名称 asc ", out errMsg);

			// A null table or any error message marks the whole reply as failed, with a zero
			// total.
			if(table == null || !string.IsNullOrWhiteSpace(errMsg))
			{
				results["success"] = false;
				results["errMsg"] = "获取数据失败！" + errMsg;
				results["totalCount"] = 0;
				return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
			}

			 
			//查询每个站点的在线情况
			int totalCount = 0;
			JArray datas = new JArray();
			for(int i = 0; i < stationGroups.Count; i++)
			{
				string stationName = stationGroups[i];
				JObject data = new JObject();
				data["name"] = stationName;
				// Only rows with STATE '1' are counted. Both the group list and the station name
				// are wrapped in commas so that only whole names match: ",A,B," contains ",A," but
				// ",AB," does not. A user in two stations counts in both, so totalCount can exceed
				// the number of distinct users.
				int count = table.Select("STATE = '1'").Count(r => ("," + DBTool.ToString(r["Groups"]) + ",").Contains("," + stationName + ","));
				totalCount += count;
				data["count"] = count;
				datas.Add(data);				 
			}

			results["totalCount"] = totalCount;
			results["data"] = datas;
			return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(results), "application/json; charset=utf-8");
		}
		#endregion

		#region 2.2.18 按事件类型分类统计
		public Message GetEventCountByType(string stations, string startTime, string endTime, string eventType, string status)
		{
			JObject result = new JObject();
			result["success"] = true;
			result["errMsg"] = "";
			result["totalCount"] = 0;
			result["data"] = new JArray();

			try
			{
				// The overview SQL built by EventManage is expected to return one row per event
				// name with its count in 数量.
				EventManage eventD = new EventManage();
				string queryCaseSql = eventD.GetEventOverviewSqlMain("", "", stations, "", status, eventType, "", "", "", startTime, endTime, "");

				//查询表数据
				string errMsg = "";
				DataTable eventTable = DataBaseHelper.ExecuteDataTable(queryCaseSql, out errMsg);

				if (eventTable == null || !string.IsNullOrWhiteSpace(errMsg))
				{
					result["success"] = false;
					result["errMsg"] = "获取数据失败！" + errMsg;
					return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
				}


				JArray datas = new JArray();
				int totalCount = 0;

				// Each row becomes a {name, count} item, and totalCount is the sum of the 数量
				// values.
				foreach (DataRow row in eventTable.Rows)
				{
					JObject data = new JObject();
					data["name"] = DBTool.ToString(row["事件名称"]);
					data["count"] = DBTool.ToInt(row["数量"]);
					totalCount += DBTool.ToInt(row["数量"]);
					datas.Add(data);
				}

				result["totalCount"] = totalCount;
				result["data"] = datas;
			}
			catch (Exception ee)
			{
				result["success"] = false;
				result["errMsg"] = "异常：" + ee.Message;
			}
			return WebOperationContext.Current.CreateTextResponse(JsonConvert.SerializeObject(result), "application/json; charset=utf-8");
		}
		#endregion
	}
}
