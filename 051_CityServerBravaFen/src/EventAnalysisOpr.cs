/*
 * Builds two read-only reports from SQL text assembled in code: row counts per value of a chosen
 * column over an optional date range, and a work summary per patrolman. The summary runs in two
 * steps. PersonnelWorkByStationByDept joins patrol users to their department and to seven activity
 * subqueries, most of them built by MyPlan. PersonnelWorkReport then turns each row into a
 * PatrolFromsInfo, running one more query per patrolman for his task targets. Literal values go
 * through SqlText and caller-given identifiers through SqlName before they are concatenated.
 */
using CityServer.BravaFen.Model;
using CityServer.Lawer;
using MapGISCitySvr_Patrol_Standard.Module;
// using MapGISCitySvr_Patrol_Standard.Serializable; (no part declares it)
using Robot;
using System;
using System.Collections.Generic;
using System.Data;
using TelnoDex;

namespace CityServer.BravaFen
{
    public class EventAnalysisOpr
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, so it's
        /// becomes it''s; null is passed through as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits a dotted name and wraps every part in brackets, first removing brackets already
        /// present so they are not doubled. Example: dbo.[a]]b] splits into dbo, which becomes
        /// [dbo], and [a]]b], which is unwrapped to a]b and re-escaped; the result is [dbo].[a]]b].
        /// A null name throws at Split.
        /// </summary>
        private static string SqlName(string name)
        {
            string[] parts = name.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                if (part.Length > 1 && part.StartsWith("[") && part.EndsWith("]"))
                {
                    // A part of a single character, such as a lone [, is not unwrapped and is
                    // escaped as ordinary text.
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                }
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Returns one row per distinct value of groupName in tableName, with its row count.
        /// statusCode stays "0000" unless anything inside the try throws. In that case it becomes
        /// "-200" with the exception message, and the list keeps any rows added before the failure.
        /// </summary>
        public List<EventReportStatistics> GetEventReportStatisticsData(string groupName, string tableName, string dateField, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            List<EventReportStatistics> items = new List<EventReportStatistics>();
            statusCode = "0000";
            errMsg = "";
            try
            {
                string dateSql = "";
                // Both bounds are inclusive and each is applied only when given, so an empty
                // dateFrom and dateTo count the whole table. dateField is read only when a bound
                // is present.
                if (!string.IsNullOrEmpty(dateFrom))
                {
                    dateSql += " and " + SqlName(dateField) + " >= '" + SqlText(dateFrom) + "'";
                }
                if (!string.IsNullOrEmpty(dateTo))
                {
                    dateSql += " and " + SqlName(dateField) + " <= '" + SqlText(dateTo) + "'";
                }            
                string groupColumn = SqlName(groupName);
                // The select shows NULL groups as 其他 while the group by uses the raw column, so
                // all NULL rows form one group under that name. where 1=1 lets every date clause
                // start with and.
                var dataTable = DataBaseHelper.ExecuteDataTable("select count(0) count,ISNULL(" + groupColumn + ",'其他') name from " + SqlName(tableName) + " where 1=1 " + dateSql + " group by " + groupColumn);
                foreach(DataRow row in dataTable.Rows)
                {
                    items.Add(new EventReportStatistics()
                    {
                        name = row["name"].ToString(),
                        count = row["count"].ToString()
                    });
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                statusCode = "-200";
                return items;
            }
            return items;
        }
        public List<PatrolFromsInfo> PersonnelWorkReportByDept(string patrolMan, string dept, string dateFrom, string dateTo, string todayDate, string fields, string pageIndex, string pageSize, string sysType = "", string UserID = "")
        {
            return PersonnelWorkReport(PersonnelWorkByStationByDept(patrolMan, dept, dateFrom, dateTo, sysType, UserID), dateFrom, dateTo, todayDate);
        }
        /// <summary>
        /// Returns one row per link between a patrolman and a department. It returns null when
        /// MyPlan.GetReportEventSql gives blank SQL for the range, and PersonnelWorkReport treats
        /// null as an empty report.
        /// </summary>
        public static DataTable PersonnelWorkByStationByDept(string patrolMan, string dept, string dateFrom, string dateTo, string sysType = "", string UserID = "")
        {
            string sql_arriveNum = MyPlan.GetReportEventSql(dateFrom, dateTo);
            if (string.IsNullOrWhiteSpace(sql_arriveNum))
            {
                return null;
            }            
            string deptField = "名称";
            // Only groups with 类型 = 1 take part, and the optional dept filter matches the group's
            // 名称 exactly.
            string sql_dept = "select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.* from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID" +
                                " where FLOW_GROUPS.类型 = 1";
            if (!string.IsNullOrWhiteSpace(dept))
            {
                sql_dept += " and FLOW_GROUPS.名称 = '" + SqlText(dept) + "' ";
            }
            // Patrolmen are the flow_users rows whose ID also appears in PATROLMAN. The inner join
            // to deptInfo drops anyone without a matching group, and a user in several groups
            // yields one row per group. 站点 is always an empty column.
            string sql_f = "select distinct T.名称 as 巡线员, T.*,deptInfo." + deptField + " 部门,'' 站点 ," +
                    "deptInfo.INDEXORDER as 顺序 from (select flow_users.* from PATROLMAN ,flow_users where PATROLMAN.USERID" +
                    " = flow_users.用户ID) T join (" + sql_dept + ") deptInfo on T.用户ID = deptInfo." + "用户ID";
            sql_f += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql_f += " and deptInfo.VISIBLE = '" + SqlText(sysType) + "'";
            }
            string tempGetUserNamePinyin = "";
            // The 正常 filter is appended only when ExistColumn reports that FLOW_USERS has a 状态
            // column, so the same query runs whether or not that column is present.
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", ref tempGetUserNamePinyin))
            {
                sql_f += " and T.状态='正常'";
            }
            
            string sql_arriveNum1 = MyPlan.GetArriveNumSql(dateFrom, dateTo);
            string sql_coverLine = MyPlan.GetCoverLineSql(dateFrom, dateTo);
            string sql_feedBackNum = MyPlan.GetFeedbackNumSql(dateFrom, dateTo);
            string sql_sum = MyPlan.GetOnLineTimeAndRoadSumSql(dateFrom, dateTo);
            // Counting distinct pairs of 工单编号 and 操作人名称 makes each case count once per operator,
            // however many history rows it has in the range. Both ends of the range are inclusive.
            string sql_handededwithevents = "select 操作人名称,count(*) as 处理事件数 from (select T.* from (select distinct 工单编号,操作人名称" +
                            " from [工单历史操作记录表] where 操作时间 >= '" + SqlText(dateFrom) + "' and 操作时间<= '" + SqlText(dateTo) + "') T )" +
                            " A group by A.操作人名称";
            // Left joins keep every patrolman from t1 even when he has no activity. His missing
            // figures come back as DBNull, which PersonnelWorkReport turns into zero or a dash. t2
            // and t7 match on the display name, the other subqueries on the user ID.
            string sql = string.Format("select t1.*,t2.上报事件数,t3.到位点数,t4.反馈点数,t5.覆盖管线长度,t6.累计在线时长,t6.累计在线时长2,t6.累计在线里程,t6.累计在线里程2,t7.处理事件数 from"
                + "                       ({0}) t1 left join ({1}) t2 on t1.巡线员 = t2.上报人名称" +
                           "                       left join ({2}) t3 on t1.用户ID = t3.ArriveMan" +
                           "                       left join ({3}) t4 on t1.用户ID = t4.FeedbackMan" +
                           "                       left join ({4}) t5 on t1.用户ID = t5.ArriveMan" +
                           "                       left join ({5}) t6 on t1.用户ID = t6.用户编号 " +
                           "                       left join ({6}) t7 on t1.巡线员 = t7.操作人名称", sql_f, sql_arriveNum, sql_arriveNum1, sql_feedBackNum, sql_coverLine, sql_sum, sql_handededwithevents);
            if (!string.IsNullOrWhiteSpace(patrolMan))
            {
                sql += string.Format(" where t1.巡线员='{0}'", SqlText(patrolMan));
            }
            // Ordering by 顺序 first decides which department row a patrolman keeps when he has
            // several, because PersonnelWorkReport keeps only the first row per name.
            sql += string.Format(" order by t1.顺序,t1.部门,t1.巡线员");
            string errMsg2 = "";
            return DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg2);
        }
        /// <summary>
        /// Produces one PatrolFromsInfo per distinct 巡线员 in the input, in input order, and returns
        /// an empty list when the table is null.
        /// </summary>
        public static List<PatrolFromsInfo> PersonnelWorkReport(DataTable dt_PersonnelWork, string dateFrom, string dateTo, string todayDate)
        {
            List<PatrolFromsInfo> items = new List<PatrolFromsInfo>();
            if (dt_PersonnelWork == null)
            {
                return items;
            }
            
            DataTable dt_onlinetime = null;
            // Gives each user the earliest login and latest logout inside the range. A session
            // that ends after dateTo is left out of these figures.
            dt_onlinetime = DataBaseHelper.ExecuteDataTable("select 用户编号, min(登录时间) 登录时间, max(登出时间) 登出时间 " +
                     "from PATROLSTATISTICS " +
                     "where 登录时间>='" + SqlText(dateFrom) + "' and 登出时间<='" + SqlText(dateTo) + "'" +
                     " group by 用户编号");

            foreach (DataRow row in dt_PersonnelWork.Rows)
            {
                PatrolFromsInfo model = new PatrolFromsInfo();
                bool isExist = false;
                model.分公司 = row["部门"].ToString();
                model.巡查员 = row["巡线员"].ToString();
                // This is a linear search over the rows already built, so a later row with the
                // same name, such as a patrolman's second department, is skipped entirely.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].巡查员 == model.巡查员)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    // The commas around the name mean UserNames must hold names wrapped in commas:
                    // ,a,b, matches a, but a,b does not. The date limits are added only when both
                    // dates are present.
                    string sql_task = "select sum(TotalSum) 需到位点, sum(TotalFBSum) 需反馈点 from CIV_PATROL_TASK where IsExist = 1 and UserNames like " +
                                 "'%," + SqlText(model.巡查员) + ",%'";
                    if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                    {
                        sql_task += " and StartTime >= '" + SqlText(dateFrom) + "' and EndTime <= '" + SqlText(dateTo) + "'";
                    }
                    
                    // A sum without group by always returns exactly one row, even when no task
                    // matches, so Rows[0] exists; its sums are then NULL.
                    DataRow row_task = DataBaseHelper.ExecuteDataTable(sql_task).Rows[0];
                    model.需到位点数 = (int)DBTool.ToInt(row_task["需到位点"]);
                    model.需反馈点数 = (int)DBTool.ToInt(row_task["需反馈点"]);
                    if (dt_onlinetime != null)
                    {
                        DataRow[] rows = dt_onlinetime.Select("用户编号='" + SqlText(row["用户ID"].ToString()) + "'");
                        if (rows != null && rows.Length > 0)
                        {
                            model.上线时间 = DBTool.ToString(rows[0]["登录时间"]);
                            model.下线时间 = DBTool.ToString(rows[0]["登出时间"]);
                        }
                    }
                    // DBNull.ToString() is an empty string, so these empty checks turn left-join
                    // gaps into 0, "0" or "—".
                    model.上报事件数 = row["上报事件数"].ToString() == "" ? 0 : Convert.ToInt32(row["上报事件数"]);
                    model.处理事件数 = String.IsNullOrEmpty(row["处理事件数"].ToString()) ? 0 : Convert.ToInt32(row["处理事件数"]);
                    model.到位点数 = row["到位点数"].ToString() == "" ? "0" : row["到位点数"].ToString();
                    model.反馈点数 = row["反馈点数"].ToString() == "" ? "0" : row["反馈点数"].ToString();
                    // The stored length is divided by 1000 and rounded to two places, so 12340
                    // becomes 12.34. A missing value gives the dash instead of a number.
                    model.覆盖管线长度 = row["覆盖管线长度"].ToString() == "" ? "—" : Math.Round(Convert.ToDouble(row["覆盖管线长度"]) / 1000, 2).ToString();
                    // Durations are divided by 3600000 and mileages by 1000000, so 7200000 becomes
                    // 2 and 2500000 becomes 2.5. The columns ending in 2 feed the 有效 fields.
                    model.累计有效时长 = row["累计在线时长2"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线时长2"]) / 3600000, 2);
                    model.累计在线时长 = row["累计在线时长"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线时长"]) / 3600000, 2);
                    model.累计在线里程 = row["累计在线里程"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线里程"]) / 1000000, 2);
                    model.累计有效里程 = row["累计在线里程2"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线里程2"]) / 1000000, 2);
                    if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                    {
                        DateTime beginTime = new DateTime();
                        DateTime endTime = new DateTime();
                        DateTime.TryParse(dateFrom, out beginTime);
                        DateTime.TryParse(dateTo, out endTime);

                        endTime = endTime.AddDays(1); //如果不加一天就是0  因为是差一天  起始时间 01-01 结束时间 01-02  一共两天 1-2

                        // The daily average divides the total by the whole days between the two
                        // dates after the extra day is added; for example, 10 over a five-day span
                        // gives 2.
                        model.日均在线时长 = Math.Round(model.累计在线时长 / (endTime - beginTime).Days, 2);
                        model.日均在线里程 = Math.Round(model.累计在线里程 / (endTime - beginTime).Days, 2);
                    }
                    else
                    {
                        // Without both dates there is no day count, so the daily averages simply
                        // equal the totals.
                        model.日均在线时长 = model.累计在线时长;
                        model.日均在线里程 = model.累计在线里程;
                    }
                    // The rate is points done divided by points required, times 100, rounded to
                    // two places with a percent sign, so 3 of 8 gives 37.5%. A done count of "0"
                    // goes straight to 0%.
                    model.到位率 = model.到位点数 == "0" ? "0%" : Convert.ToString(Math.Round((Convert.ToDouble(model.到位点数) / Convert.ToDouble(model.需到位点数)) * 100, 2)) + "%";
                    model.反馈率 = model.反馈点数 == "0" ? "0%" : Convert.ToString(Math.Round((Convert.ToDouble(model.反馈点数) / Convert.ToDouble(model.需反馈点数)) * 100, 2)) + "%";

                    items.Add(model);
                }
            }
            return items;
        }
    }
}
