/*
 * Builds SQL Server statistics from report and bind-log tables by assembling query text, then maps
 * the rows to per-person result objects. The three statistic methods each append a final row named
 * 合计 holding column totals. Three of the public methods derive the date window the same way. An
 * explicit range wins; otherwise a year, and optionally a month, becomes a window that starts on
 * the configured start day, and the shown date comparisons use an exclusive upper bound. Filter
 * text goes through EscapeSqlLiteral before it is quoted, and paging sort fields are checked by
 * IsColumnList. GetHangupHistoryStatistic and GetHangupHistoryDetailist split comma-joined 挂接用户号
 * values the same way, and a summary row's 合计 name passed back as person lists every operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;
using System.Data.SqlClient;

namespace PelraRel
{
   public partial class StatisticManageOper
    {
        /// <summary>
        /// Counts construction reports per reporter in four ways and returns one row per reporter
        /// plus a final 合计 row. It returns null with statusCode 1004 when the query fails or finds
        /// no rows. Columns ending in 1 and 2 come from 户表报装施工过程表: first distinct orders per
        /// reporter, then every report row. Columns 3 and 4 come from 户表报装施工监管表 in the same two
        /// ways.
        /// </summary>
        public  List<HBConstructReportInfo> GetProjectConstructReportAmountList(string year,string month,string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HBConstructReportInfo> resultList = new List<HBConstructReportInfo>();
            string querySql = "";
            // The configured start day sets where each statistic period begins; a converted value
            // of 0 falls back to 22.
            int dayFrom = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (dayFrom == 0)
            {
                dayFrom = 22;
            }

            // Year mode applies only when both dates are blank; if either date is given, the
            // caller's range is used and year and month are ignored.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    // A start day above 15 makes the year begin in the previous December: year
                    // 2023 with day 22 gives 2022-12-22 up to 2023-12-22, while day 10 gives
                    // 2023-01-10 up to 2024-01-10. The second branch keeps the raw string without
                    // DBTool.ToDateString.
                    dateFrom = dayFrom > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + dayFrom).AddYears(-1)) : (year + "-01-" + dayFrom);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1)) ;
                }
                else
                {
                    // Month mode: 2023 and 3 with day 22 gives 2023-02-22 up to 2023-03-22; with
                    // day 10 it gives 2023-03-10 up to 2023-04-10.
                    dateFrom = dayFrom > 15 ? DBTool.ToDateString(Convert.ToDateTime(year +"-"+month+"-"+ dayFrom).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + dayFrom);
                    dateTo =  DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                // Adds a day so the exclusive '<' comparisons below still cover the whole last
                // day: dateTo 2023-03-31 becomes 2023-04-01. A blank dateTo stays blank, and then
                // no date filter is added, since each filter needs both ends.
                dateTo = string.IsNullOrWhiteSpace(dateTo) ? dateTo : DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            // Single quotes are doubled because dateFrom is placed between quotes in every query
            // below.
            dateFrom = EscapeSqlLiteral(dateFrom);

            // Builds the reporter list as the union of names from both report tables in the
            // window. UNION also merges names found in both tables. This list is the left side of
            // every join below, so a reporter appears even with no counts in some set.
            string personSql = "select distinct 上报人名称 from 户表报装施工过程表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                personSql += " and 上报时间>= '{0}' and 上报时间<'{1}'";
                personSql = string.Format(personSql, dateFrom, dateTo);
            }

            personSql += " union select distinct 上报人名称 from 户表报装施工监管表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                personSql += " and 上报时间>='{0}' and 上报时间<'{1}'";
                personSql = string.Format(personSql, dateFrom, dateTo);
            }

            // Template whose {0} receives a (工单编号, 上报人名称) subquery. Each joined 户表报装申请 row adds 1
            // to 散户 or 单位用户 according to its 业务性质, and 合计 counts either one, so other 业务性质 values
            // add nothing. Example: a reporter with two 散户 orders and one 单位用户 order gets 2, 1 and
            // 3.
            string dataSql1 = @"select 上报人名称,sum(散户) as 散户,sum(单位用户) as 单位用户,sum(合计) as 合计 from 
                                    (select t1.工单编号, t1.上报人名称 , 
                                    case when (t.业务性质='散户') then 1 else 0 end 散户,
                                    case when (t.业务性质='单位用户') then 1 else 0 end 单位用户,
                                    case when  (t.业务性质 in ('单位用户','散户')) then 1 else 0 end 合计
                                    from 户表报装申请 t join ({0})t1
                                    on t.工单编号= t1.工单编号 where 1=1) T group by 上报人名称";


            // Set 1 takes distinct pairs, so several reports on one order by the same reporter
            // count once; set 2 keeps every report row.
            querySql = "select distinct 工单编号,上报人名称 from 户表报装施工过程表 where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql += " and 上报时间>='{0}' and 上报时间<'{1}'";
                querySql = string.Format(querySql, dateFrom, dateTo);
            }
            // The dates are already formatted into querySql before it fills the template's {0}.
            string dataSql2 = string.Format(dataSql1, querySql);

            querySql = "select  工单编号,上报人名称 from 户表报装施工过程表 where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql += " and 上报时间>='{0}' and 上报时间<'{1}'";
                querySql = string.Format(querySql, dateFrom, dateTo);
            }
            string dataSql3 = string.Format(dataSql1, querySql);

            // Sets 3 and 4 repeat the same two variants against 户表报装施工监管表.
            querySql = "select distinct 工单编号,上报人名称 from 户表报装施工监管表 where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql += " and 上报时间>='{0}' and 上报时间<'{1}'";
                querySql = string.Format(querySql, dateFrom, dateTo);
            }
            string dataSql4 = string.Format(dataSql1, querySql);

            querySql = "select 工单编号,上报人名称 from 户表报装施工监管表 where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql += " and 上报时间>='{0}' and 上报时间<'{1}'";
                querySql = string.Format(querySql, dateFrom, dateTo);
            }
            string dataSql5 = string.Format(dataSql1, querySql);

            // Left joins place the four sets side by side per reporter. A reporter missing from a
            // set gets NULL in that set's three columns, which are read through DBTool.ToInt
            // below.
            string queryAllSql = string.Format(@"select t.上报人名称,t1.散户 散户1,t1.单位用户 单位户1,t1.合计 合计1,
                                            t2.散户 散户2,t2.单位用户 单位户2,t2.合计 合计2,
                                            t3.散户 散户3,t3.单位用户 单位户3,t3.合计 合计3,
                                            t4.散户 散户4,t4.单位用户 单位户4,t4.合计 合计4
                                            from ({0})t 
                                            left join ({1})t1 on t.上报人名称 = t1.上报人名称
                                            left join ({2})t2 on t.上报人名称 = t2.上报人名称
                                            left join ({3})t3 on t.上报人名称 = t3.上报人名称 
                                            left join ({4})t4 on t.上报人名称 = t4.上报人名称", personSql, dataSql2, dataSql3, dataSql4, dataSql5);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(queryAllSql, out errMsg);
            // An empty result counts as failure as well, so callers get null rather than an empty
            // list.
            if (dt == null || dt.Rows.Count <= 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;

                return null;
            }

            // Accumulates every numeric column across all rows and is appended last under the name
            // 合计.
            HBConstructReportInfo  totalInfo = new HBConstructReportInfo();
            foreach (DataRow dr in dt.Rows)
            {

                HBConstructReportInfo info = new HBConstructReportInfo();

                info.上报人名称 = DBTool.ToString(dr["上报人名称"]);
                info.散户1 = DBTool.ToInt(dr["散户1"]);
                info.单位户1 = DBTool.ToInt(dr["单位户1"]);
                info.合计1 = DBTool.ToInt(dr["合计1"]);

                info.散户2 = DBTool.ToInt(dr["散户2"]);
                info.单位户2 = DBTool.ToInt(dr["单位户2"]);
                info.合计2 = DBTool.ToInt(dr["合计2"]);

                info.散户3 = DBTool.ToInt(dr["散户3"]);
                info.单位户3 = DBTool.ToInt(dr["单位户3"]);
                info.合计3 = DBTool.ToInt(dr["合计3"]);

                info.散户4 = DBTool.ToInt(dr["散户4"]);
                info.单位户4 = DBTool.ToInt(dr["单位户4"]);
                info.合计4 = DBTool.ToInt(dr["合计4"]);

                totalInfo.散户1 += info.散户1;
                totalInfo.单位户1 += info.单位户1;
                totalInfo.合计1 += info.合计1;

                totalInfo.散户2 += info.散户2;
                totalInfo.单位户2 += info.单位户2;
                totalInfo.合计2 += info.合计2;

                totalInfo.散户3 += info.散户3;
                totalInfo.单位户3 += info.单位户3;
                totalInfo.合计3 += info.合计3;
  
                totalInfo.散户4 += info.散户4;
                totalInfo.单位户4 += info.单位户4;
                totalInfo.合计4 += info.合计4;



                resultList.Add(info);
            }


            totalInfo.上报人名称 = "合计";

            resultList.Add(totalInfo);

            return resultList;
        }
        /// <summary>
        /// Counts distinct bound user numbers per operator from BindUserLog. With a year, each row
        /// carries twelve monthly buckets plus 挂接量 for the whole span. Without a year but with both
        /// dates, only 挂接量 is filled. A 合计 row is appended, and the method returns null with
        /// statusCode 1004 on failure or when no rows are found.
        /// </summary>
        public  List<HangupHistoryInfo> GetHangupHistoryStatistic(string year, string month, string dateFrom, string dateTo,string huangUpinfo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HangupHistoryInfo> resultList = new List<HangupHistoryInfo>();

            int dayFrom = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (dayFrom == 0)
            {
                dayFrom = 22;
            }

            // Same window derivation as in GetProjectConstructReportAmountList.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = dayFrom > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + dayFrom).AddYears(-1)) : (year + "-01-" + dayFrom);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    dateFrom = dayFrom > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + dayFrom).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + dayFrom);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                dateTo = string.IsNullOrWhiteSpace(dateTo) ? dateTo : DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            dateFrom = EscapeSqlLiteral(dateFrom);

            // This date filter tests each raw log row's 操作时间, before numbers are split and
            // grouped.
            string querySql = "select 操作人名称,操作时间,cast(挂接用户号 as varchar(max))挂接用户号 from BindUserLog where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql += string.Format(" and 操作时间>='{0}' and 操作时间<'{1}'", dateFrom, dateTo);
            }
            // querySqlNotSplit holds the rows whose 挂接用户号 contains a comma, which are the ones
            // split below; querySqlSplit holds the single-number rows, which are taken as they
            // are.
            string querySqlNotSplit = querySql + " and 挂接用户号 like '%,%'";
            string querySqlSplit = querySql + " and 挂接用户号 not like '%,%'";

            // Each comma list is turned into XML and shredded into one row per number: 'A1,B2'
            // becomes <v>A1</v><v>B2</v> and yields A1 and B2. After the UNION ALL with
            // single-number rows, grouping by operator and number keeps one row per pair with its
            // latest 操作时间, so repeated binds of one number by one operator count once.
            string querySql2 = string.Format(@"select distinct 操作人名称,挂接用户号, MAX(操作时间)操作时间 from
                                (
                                SELECT 操作人名称,操作时间,
                                B.x.value('.','varchar(500)') AS 挂接用户号
                                FROM (
                                SELECT 操作人名称,操作时间,
                                     doc2 = CONVERT(xml,'<v>'+REPLACE(cast(挂接用户号 as varchar(max)),',','</v><v>')+'</v>')
                                FROM ({0})t
                                ) AS T
                                CROSS APPLY doc2.nodes('//v') AS B(x)
                                union all
                               {1}
                                )T where 1=1 ", querySqlNotSplit, querySqlSplit);
            // The number filter applies after splitting, so it also matches a number that was
            // logged inside a list.
            if (!string.IsNullOrWhiteSpace(huangUpinfo))
            {
                querySql2 += string.Format(" and 挂接用户号 = '{0}'", EscapeSqlLiteral(huangUpinfo.Trim()));
            }
            querySql2 += "  group by 操作人名称,挂接用户号";
            List<string> list = new List<string>();
            string querySql3 = "";
            string strTime = "";
            // Builds 13 boundaries: dateFrom plus twelve one-month steps, e.g. 2022-12-22,
            // 2023-01-22 and so on up to 2023-12-22. Bucket 挂接量k counts pairs whose latest 操作时间
            // lies from boundary k-1 up to, but not including, boundary k.
            if (!string.IsNullOrWhiteSpace(year))
            {
                list.Add(dateFrom);

                for (int i = 0; i < 12; i++)
                {
                    // strTime is seeded from dateFrom on the first pass only; each pass then
                    // advances one month and adds one entry.
                    if (i == 0)
                    {
                        strTime = dateFrom;
                    }
                    strTime = DBTool.ToDateString(Convert.ToDateTime(strTime).AddMonths(1));
                    list.Add(strTime);
                }

                string[] timesArray = list.ToArray();

                // 挂接量 covers all twelve buckets together. When a month was given, the window
                // filter above keeps one month of log rows, so only 挂接量1 and 挂接量 can be non-zero.
                querySql3 = string.Format(@" select 操作人名称,SUM(挂接量1)挂接量1,SUM(挂接量2)挂接量2,SUM(挂接量3)挂接量3,
                       SUM(挂接量4)挂接量4,SUM(挂接量5)挂接量5,SUM(挂接量6)挂接量6,SUM(挂接量7)挂接量7,SUM(挂接量8)挂接量8,
                       SUM(挂接量9)挂接量9,SUM(挂接量10)挂接量10,SUM(挂接量11)挂接量11,SUM(挂接量12)挂接量12,
                       SUM(挂接量)挂接量 from
                       (select 操作人名称, 
                      case when (操作时间>='{0}' and 操作时间<'{1}') then 1 else 0 end 挂接量1,
                      case when (操作时间>='{1}' and 操作时间<'{2}') then 1 else 0 end 挂接量2,
                      case when (操作时间>='{2}' and 操作时间<'{3}') then 1 else 0 end 挂接量3,
                      case when (操作时间>='{3}' and 操作时间<'{4}') then 1 else 0 end 挂接量4 ,
                      case when (操作时间>='{4}' and 操作时间<'{5}') then 1 else 0 end 挂接量5 ,
                      case when (操作时间>='{5}' and 操作时间<'{6}') then 1 else 0 end 挂接量6 ,
                      case when (操作时间>='{6}' and 操作时间<'{7}') then 1 else 0 end 挂接量7 ,
                      case when (操作时间>='{7}' and 操作时间<'{8}') then 1 else 0 end 挂接量8 ,
                      case when (操作时间>='{8}' and 操作时间<'{9}') then 1 else 0 end 挂接量9 ,
                      case when (操作时间>='{9}' and 操作时间<'{10}') then 1 else 0 end 挂接量10 ,
                      case when (操作时间>='{10}' and 操作时间<'{11}') then 1 else 0 end 挂接量11 ,
                      case when (操作时间>='{11}' and 操作时间<'{12}') then 1 else 0 end 挂接量12,
                      case when (操作时间>='{0}' and 操作时间<'{12}') then 1 else 0 end 挂接量
                      FROM ({13})t)T", timesArray[0], timesArray[1], timesArray[2], timesArray[3], timesArray[4],
                 timesArray[5], timesArray[6], timesArray[7], timesArray[8], timesArray[9], timesArray[10], timesArray[11], timesArray[12], querySql2);

                querySql3 += " group by 操作人名称";
            }

            // Range mode without a year: a plain count of (operator, number) pairs per operator,
            // which fills only 挂接量.
            if (string.IsNullOrWhiteSpace(year) && !string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql3 = string.Format(@"select 操作人名称,count(*)挂接量 from ({0})t group by 操作人名称", querySql2);
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql3, out errMsg);
            if (dt == null || dt.Rows.Count <= 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;

                return null;
            }
            HangupHistoryInfo totalInfo = new HangupHistoryInfo();
            foreach (DataRow dr in dt.Rows)
            {

                HangupHistoryInfo info = new HangupHistoryInfo();

                info.挂接人 = DBTool.ToString(dr["操作人名称"]);

                // The monthly columns exist only in the year query, so they are read and totalled
                // only then; in range mode they keep their default values.
                if (!string.IsNullOrWhiteSpace(year))
                {
                    info.挂接量1 = DBTool.ToInt(dr["挂接量1"]);
                    info.挂接量2 = DBTool.ToInt(dr["挂接量2"]);
                    info.挂接量3 = DBTool.ToInt(dr["挂接量3"]);
                    info.挂接量4 = DBTool.ToInt(dr["挂接量4"]);
                    info.挂接量5 = DBTool.ToInt(dr["挂接量5"]);
                    info.挂接量6 = DBTool.ToInt(dr["挂接量6"]);
                    info.挂接量7 = DBTool.ToInt(dr["挂接量7"]);
                    info.挂接量8 = DBTool.ToInt(dr["挂接量8"]);
                    info.挂接量9 = DBTool.ToInt(dr["挂接量9"]);
                    info.挂接量10 = DBTool.ToInt(dr["挂接量10"]);
                    info.挂接量11 = DBTool.ToInt(dr["挂接量11"]);
                    info.挂接量12 = DBTool.ToInt(dr["挂接量12"]);
                }
                info.挂接量 = DBTool.ToInt(dr["挂接量"]);

                if (!string.IsNullOrWhiteSpace(year))
                {
                    totalInfo.挂接量1 += info.挂接量1;
                    totalInfo.挂接量2 += info.挂接量2;
                    totalInfo.挂接量3 += info.挂接量3;
                    totalInfo.挂接量4 += info.挂接量4;
                    totalInfo.挂接量5 += info.挂接量5;
                    totalInfo.挂接量6 += info.挂接量6;
                    totalInfo.挂接量7 += info.挂接量7;
                    totalInfo.挂接量8 += info.挂接量8;
                    totalInfo.挂接量9 += info.挂接量9;
                    totalInfo.挂接量10 += info.挂接量10;
                    totalInfo.挂接量11 += info.挂接量11;
                    totalInfo.挂接量12 += info.挂接量12;
                }
                totalInfo.挂接量 += info.挂接量;


                resultList.Add(info);
            }

            totalInfo.挂接人 = "合计";

            resultList.Add(totalInfo);

            return resultList;
        }


        /// <summary>
        /// Lists the individual (operator, number) pairs behind GetHangupHistoryStatistic, each
        /// with its latest 操作时间, and sets totalNum to the unpaged count. A person value of 合计, as
        /// found in the summary's total row, means all operators. Returns null with statusCode 1004
        /// on failure; an empty result comes back as an empty list here.
        /// </summary>
        public List<HangupHistoryDetailInfo> GetHangupHistoryDetailist(int pageSize, int pageNum, string sortFields, string direction,string person,string year,string month, string dateFrom, string dateTo, string huangUpinfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<HangupHistoryDetailInfo> result = new List<HangupHistoryDetailInfo>();

            int dayFrom = DBTool.ToInt(CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (dayFrom == 0)
            {
                dayFrom = 22;
            }

            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = dayFrom > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + dayFrom).AddYears(-1)) : (year + "-01-" + dayFrom);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    dateFrom = dayFrom > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + dayFrom).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + dayFrom);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                dateTo = string.IsNullOrWhiteSpace(dateTo) ? dateTo : DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            dateFrom = EscapeSqlLiteral(dateFrom);

            // No date filter is placed on raw log rows here. The window is tested against each
            // pair's latest 操作时间 after grouping, not against raw rows as in
            // GetHangupHistoryStatistic.
            string querySql = "select 操作人名称,操作时间,cast(挂接用户号 as varchar(max))挂接用户号 from BindUserLog where 1=1";
            string querySqlNotSplit = querySql + " and 挂接用户号 like '%,%'";
            string querySqlSplit = querySql + " and 挂接用户号 not like '%,%'";

            string querySql2 = string.Format(@"select distinct 操作人名称,挂接用户号, MAX(操作时间)操作时间 from
                                (
                                SELECT 操作人名称,操作时间,
                                B.x.value('.','varchar(500)') AS 挂接用户号
                                FROM (
                                SELECT 操作人名称,操作时间,
                                     doc2 = CONVERT(xml,'<v>'+REPLACE(cast(挂接用户号 as varchar(max)),',','</v><v>')+'</v>')
                                FROM ({0})t
                                ) AS T
                                CROSS APPLY doc2.nodes('//v') AS B(x)
                                union all
                               {1}
                                )T where 1=1", querySqlNotSplit, querySqlSplit);
            if (!string.IsNullOrWhiteSpace(huangUpinfo))
            {
                querySql2 += string.Format(" and 挂接用户号 ='{0}'  ", EscapeSqlLiteral(huangUpinfo.Trim()));
            }
            querySql2 += "  group by 操作人名称,挂接用户号";

            // Wrapping the grouped pairs lets the person filter, the date filter and later paging
            // all act on the one-row-per-pair result.
            string querySql4 = string.Format("select * from ({0})M where 1=1", querySql2);
            if (!string.IsNullOrWhiteSpace(person)&&!person.Equals("合计"))
            {
                querySql4 += string.Format(" and 操作人名称 = '{0}'  ", EscapeSqlLiteral(person));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                querySql4 += string.Format(" and 操作时间>='{0}' and 操作时间<'{1}'", dateFrom, dateTo);
            }
            // The count is taken from the filtered query before paging, so totalNum is the size of
            // the whole result.
            totalNum = DatabaseHelper.Instance.GetRecordCount(querySql4, ref errMsg);
            DataTable dt;
            // Paging needs a positive page size, a positive page number and a sort field;
            // otherwise every matching row is returned without an ORDER BY.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // sortFields is placed into the SQL text unchanged, so it may name only these
                // three columns, each optionally followed by asc or desc.
                if (!IsColumnList(sortFields, "操作人名称", "挂接用户号", "操作时间"))
                {
                    statusCode = "1004";
                    errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                    return null;
                }
                // Row numbers are 1-based: pageSize 20 and pageNum 3 give 41 and 61, and
                // GetPagedQuerySql2 decides how the end bound is applied.
                int pageStart = pageSize * (pageNum - 1) + 1;
                int pageEnd = pageSize * pageNum + 1;
                // Only the exact lowercase string desc selects descending order.
                querySql4 = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(querySql4, sortFields, pageStart, pageEnd, direction == "desc");
            }
            dt = DatabaseHelper.Instance.ExecuteDataTable(querySql4, out errMsg);
            // Unlike the statistic methods, an empty table is not treated as an error here.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow dr in dt.Rows)
            {

                HangupHistoryDetailInfo info = new HangupHistoryDetailInfo();

                info.挂接人 = dr["操作人名称"].ToString();
                info.操作时间 = DBTool.ToDateString(dr["操作时间"]);
                info.挂接用户号 = dr["挂接用户号"].ToString();

                result.Add(info);
            }

            return result;
        }
        

        /// <summary>
        /// Counts GIS attribute updates per operator, crediting each order to its latest handover
        /// record. Returns one row per operator plus a 合计 row, or null with statusCode 1004 on
        /// failure or when no rows are found.
        /// </summary>
        public List<GisWorkloadStatisticInfo> GetGisWorkloadStatistic(string year, string month, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            string querySql = "";

            // ROW_NUMBER ordered by 操作时间 desc keeps, for each 工单编号, only the latest history record
            // with the given process, node and 移交方向=1, and that record's operator is credited with
            // the order's report rows. Each case yields 1 or NULL, so SUM counts matches: 新增, 编辑,
            // 删除 and 打断 need IsUpdate = 1, while 不更新 needs IsUpdate = 2.
            querySql = @"select t1.操作人部门,t1.操作人名称,t1.操作时间,t.Operation,t.IsUpdate,t.更新时间 
                        ,case when Operation = '新增' and IsUpdate = 1 then 1 end 新增,case when Operation = '编辑' and IsUpdate = 1 then 1 end 编辑
                        ,case when Operation = '删除' and IsUpdate = 1 then 1 end 删除,case when Operation = '打断' and IsUpdate = 1 then 1 end 打断
                        ,case when IsUpdate = 2 then 1 end 不更新 from 
                        CIV_PATROL_ATT_REPORT t   
                        join                         
                        (select * from(                              
                        select *,ROW_NUMBER()over (partition by 工单编号 ORDER BY 操作时间 desc)rankNo 
                        from  工单历史操作记录表 
                        where 流程名称 ='GIS属性更新流程' and 节点名称 ='GIS属性更新' and 移交方向=1 )T
                        where 1=1 and rankNo=1)t1 on t.工单编号 = t1.工单编号 where 1=1 ";
            // GetQueryTimeCondition receives the year, month and date arguments along with the
            // column 更新时间, and its returned text becomes the inner query.
            querySql = GetQueryTimeCondition(querySql, year, month, dateFrom, dateTo, "更新时间");
            string querySql2 = string.Format(@"select 操作人名称,SUM(新增)新增,SUM(编辑)编辑,SUM(删除)删除,SUM(打断)打断,SUM(不更新)不更新
                         from ({0})M where 1=1 group by 操作人名称 ", querySql);


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(querySql2, out errMsg);
            if (dt == null || dt.Rows.Count <= 0 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;

                return null;
            }
            List<GisWorkloadStatisticInfo> resultList = new List<GisWorkloadStatisticInfo>();

            GisWorkloadStatisticInfo totalInfo = new GisWorkloadStatisticInfo();
            foreach (DataRow dr in dt.Rows)
            {

                GisWorkloadStatisticInfo info = new GisWorkloadStatisticInfo();

                info.person = DBTool.ToString(dr["操作人名称"]);
                info.addNum = DBTool.ToInt(dr["新增"]);
                info.editNum = DBTool.ToInt(dr["编辑"]);
                info.deleteNum = DBTool.ToInt(dr["删除"]);
                info.breakNum = DBTool.ToInt(dr["打断"]);
                info.noUpdateNum = DBTool.ToInt(dr["不更新"]);
                // total is computed here as the sum of the five counts rather than in SQL; a SUM
                // over only NULLs returns NULL, and that value goes through DBTool.ToInt.
                info.total = info.addNum + info.editNum + info.deleteNum + info.breakNum + info.noUpdateNum;

                totalInfo.addNum += info.addNum;
                totalInfo.editNum += info.editNum;
                totalInfo.deleteNum += info.deleteNum;
                totalInfo.breakNum += info.breakNum;
                totalInfo.noUpdateNum += info.noUpdateNum;
                totalInfo.total += info.total;


                resultList.Add(info);
            }
            totalInfo.person = "合计";
            resultList.Add(totalInfo);

            return resultList;
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal: a'b becomes a''b.
        /// A null value is returned as null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts a comma-separated sort list only when each entry is one allowed column,
        /// optionally in brackets, followed by an optional asc or desc in any letter case. '操作时间
        /// desc, [挂接用户号]' passes. '操作时间 desc x' fails because it has three tokens, and a trailing
        /// comma fails because it leaves an empty entry.
        /// </summary>
        private static bool IsColumnList(string fields, params string[] columns)
        {
            foreach (string field in fields.Split(','))
            {
                string[] parts = field.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts.Length > 2)
                    return false;
                string name = parts[0];
                // Brackets are stripped only around a non-empty name; '[]' stays as it is and
                // fails the lookup.
                if (name.StartsWith("[") && name.EndsWith("]") && name.Length > 2)
                    name = name.Substring(1, name.Length - 2);
                // The column match is exact and case-sensitive.
                if (!columns.Contains(name))
                    return false;
                if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase) && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return true;
        }
    }

}
