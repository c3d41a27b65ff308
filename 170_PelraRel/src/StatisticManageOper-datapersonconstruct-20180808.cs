/*
 * Counts, for each person who reported in the construction-process or construction-supervision
 * tables, how many distinct work orders and how many records they reported in each table, then
 * appends a 合计 row that sums the four counts. A year, or a year and month, becomes a window that
 * begins on the configured start day. Explicit dates are used instead, with the end moved one day
 * later. The window is applied as a half-open 上报时间 filter in five subqueries, which are joined on
 * the reporter name and run as one query. A query error or an empty result sets statusCode 1004
 * and returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;

namespace PelraRel
{
    public partial class StatisticManageOper
    {
        /// <summary>
        /// 统计人员施工监管并上报相关信息
        /// </summary>
        /// <param name="year">年度</param>
        /// <param name="month">月度</param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<PersonConstructReportInfo> GetPersonConstructReportAmountList(string year, string month, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<PersonConstructReportInfo> infoList = new List<PersonConstructReportInfo>();
            #region 根据具体配置获取统计开始时间和

            //查询统计起始日配置：
            int SDate = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            //如果配置获取异常，则默认22日
            if (SDate == 0)
            {
                SDate = 22;
            }
            
            // The year path runs only when neither explicit date is given. If a year comes with
            // just one explicit date, neither branch fills the gap, so the time filter below is
            // skipped.
            if (!string.IsNullOrWhiteSpace(year)&& string.IsNullOrWhiteSpace(dateFrom) && string.IsNullOrWhiteSpace(dateTo)) 
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    // A start day after the 15th starts the year window in the previous December:
                    // SDate 22 with year 2018 starts on 2017-12-22. A day of 15 or less starts in
                    // January of the same year, e.g. 2018-01-5 for SDate 5.
                    dateFrom = SDate > 15
                        ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + 12 + "-" + SDate).AddYears(-1))
                        : year + "-01-" + SDate;
                    // The end is exactly one year later (2018-12-22 in the example) and is
                    // exclusive, because every query compares with <.
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // The month window follows the same rule: year 2018, month 8 and SDate 22 give
                    // 2018-07-22 up to 2018-08-22 exclusive. SDate 10 gives 10 August up to 10
                    // September.
                    dateFrom = SDate > 15
                        ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + SDate).AddMonths(-1))
                        : DBTool.ToDateString(year + "-" + month + "-" + SDate);
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else if (!string.IsNullOrWhiteSpace(dateTo))
            {
                // Moves an explicit end date to the next day so that the < comparison still counts
                // the whole end day: 2018-08-10 becomes 2018-08-11, and a report at 15:00 on the
                // 10th is included.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }
            #endregion

            if (!string.IsNullOrEmpty(dateFrom))
            {
                // Doubles single quotes so the value stays inside its quoted SQL literal.
                dateFrom = dateFrom.Replace("'", "''");
            }

            #region 施工监管人员上报表
            // Using union rather than union all yields one row per person even when the name
            // appears in both tables. This name set drives the left joins below.
            string sqlString = @"select distinct 上报人名称 from 管道工程施工监管表 where 1=1 ";
            // Without both bounds no time filter is added, and every row of the table is counted.
            // Each of the five subqueries repeats this check, so they all use the same window.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlString += " and 上报时间>= '{0}' and 上报时间<'{1}'";
                // The second Format further down reformats the whole accumulated string. That
                // works only because these placeholders are already filled at this point.
                sqlString = string.Format(sqlString, dateFrom, dateTo);
            }
            sqlString += " union select distinct 上报人名称 from 管道工程施工过程表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sqlString += " and 上报时间>='{0}' and 上报时间<'{1}'";
                sqlString = string.Format(sqlString, dateFrom, dateTo);
            }
            // Counts distinct 工单编号 per reporter: three records on two work orders give 2 here and
            // 3 in the record count below.
            string SGWG = @"select 上报人名称,COUNT(distinct 工单编号)施工上报工单数 from 管道工程施工过程表 where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                SGWG += " and 上报时间>='{0}' and 上报时间<'{1}'";
                SGWG = string.Format(SGWG, dateFrom, dateTo);
            }
            SGWG += "  group by 上报人名称";
            string SGJL = @"select 上报人名称,COUNT(工单编号)施工上报记录数 from 管道工程施工过程表 where 1=1";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                SGJL += " and 上报时间>='{0}' and 上报时间<'{1}'";
                SGJL = string.Format(SGJL, dateFrom, dateTo);
            }

            SGJL += "  group by 上报人名称";

            string JGWG = @"select 上报人名称,COUNT(distinct 工单编号)监管上报工单数 from 管道工程施工监管表 where 1=1";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                JGWG += " and 上报时间>='{0}' and 上报时间<'{1}'";
                JGWG = string.Format(JGWG, dateFrom, dateTo);
            }
            JGWG += "  group by 上报人名称";
            string JGJL = @"select 上报人名称,COUNT(工单编号)监管上报记录数 from 管道工程施工监管表 where 1=1";

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                JGJL += " and 上报时间>='{0}' and 上报时间<'{1}'";
                JGJL = string.Format(JGJL, dateFrom, dateTo);
            }

            JGJL += "  group by 上报人名称";

            // The left joins keep every name from the union. A person who reported in only one
            // table gets null in the other table's two columns.
            sqlString = string.Format(@"select t.上报人名称,t1.施工上报工单数,t2.施工上报记录数,t3.监管上报工单数,t4.监管上报记录数
                                from ({0})t 
                                left join ({1})t1 on t.上报人名称 = t1.上报人名称
                                left join ({2})t2 on t.上报人名称 = t2.上报人名称
                                left join ({3})t3 on t.上报人名称 = t3.上报人名称 
                                left join ({4})t4 on t.上报人名称 = t4.上报人名称", sqlString, SGWG, SGJL, JGWG, JGJL);
            #endregion

            DataTable queryDataTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlString, out errMsg);
            // An empty result is treated as a failure too, so the caller gets null rather than a
            // list holding only the total row.
            if (queryDataTable == null || queryDataTable.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            // Accumulates the four sums while the rows are read. Its name is set only after the
            // loop.
            PersonConstructReportInfo allRows = new PersonConstructReportInfo();
            foreach (DataRow dataRow in queryDataTable.Rows)
            {
                PersonConstructReportInfo info = new PersonConstructReportInfo();
                info.上报人名称 = DBTool.ToString(dataRow["上报人名称"]);
                info.施工上报工单数 = DBTool.ToInt(dataRow["施工上报工单数"]);
                info.施工上报记录数 = DBTool.ToInt(dataRow["施工上报记录数"]);
                info.监管上报工单数 = DBTool.ToInt(dataRow["监管上报工单数"]);
                info.监管上报记录数 = DBTool.ToInt(dataRow["监管上报记录数"]);
                
                allRows.施工上报工单数 += info.施工上报工单数;
                allRows.施工上报记录数 += info.施工上报记录数;
                allRows.监管上报工单数 += info.监管上报工单数;
                allRows.监管上报记录数 += info.监管上报记录数;
                infoList.Add(info);
            }
            allRows.上报人名称 = "合计";
            // The total row always comes last, after every reporter row.
            infoList.Add(allRows);
            return infoList;
        }
    }
}
