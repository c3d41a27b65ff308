/*
 * Builds dashboard statistics by composing SQL text, counting or reading rows through
 * DataBaseHelper, and packing the results into lists of model objects. Public methods report
 * through the out parameters statusCode and errMsg, which start as "0000" and empty; most return
 * early with a numbered status code when a helper leaves errMsg non-blank. Caller text and values
 * read from earlier query rows go through EscapeSqlValue before being spliced into quoted
 * literals. Date windows are built from DateTime.Today as "yyyy-MM-dd HH:mm:ss" strings. Patrol
 * and attendance figures come from CaseManageOper, and two methods read database-name prefixes
 * from a workflow data dictionary.
 */
using CityServer.LogManager;
using CityServer.LogManager.Models;
using CityServer.Lawer;
using CityServer.IxreDex.Model;
using CityWorkFlow.Module;
using System;
using System.Collections.Generic;
using System.Data;
using TelnoDex;
using TelnoDex.DAL;
using TelnoDex.Model;
using TelnoDex.Utility;

namespace CityServer.IxreDex.DAL
{
    class StatisticalOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// O'Neil becomes O''Neil. A null input is returned as null.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a one-element list whose YHzgRate holds four counts over the report-time window:
        /// two for event names containing one of two substrings, and two for the status values. The
        /// counts are taken independently, so one event can add to both a name count and a status
        /// count.
        /// </summary>
        public List<YHzgRate> GetYHzgRate(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            dateFrom = EscapeSqlValue(dateFrom);
            dateTo = EscapeSqlValue(dateTo);
            List<YHzgRate> result = new List<YHzgRate>();
            // Both bounds are inclusive comparisons on the report time, so a dateTo with no time
            // part stops at that day's midnight and leaves out the rest of the day.
            string azcSql = @" select a.* from 隐患上报事件表 a right join 工单流程状态表 b on a.事件编号 = b.事件编号 where (a.是否删除 is NULL or a.是否删除 <> 1 ) and a.事件名称 like  '%安质处%'
   and a.上报时间 >= '" + dateFrom + "'  and a.上报时间 <= '" + dateTo + "' ";
            string xmbSql = @"select a.* from 隐患上报事件表 a right join 工单流程状态表 b on a.事件编号 = b.事件编号 where (a.是否删除 is NULL or a.是否删除 <> 1 ) and a.事件名称 like '%项目部%'
   and a.上报时间 >= '" + dateFrom + "'  and a.上报时间 <= '" + dateTo + "' ";
            string unrectifiedSql = @"select a.* from 隐患上报事件表 a right join 工单流程状态表 b on a.事件编号 = b.事件编号 where (a.是否删除 is NULL or a.是否删除 <> 1 ) and a.事件状态 = '处理中'
   and a.上报时间 >= '" + dateFrom + "'  and a.上报时间 <= '" + dateTo + "' ";
            string rectifiedSql = @"select a.* from 隐患上报事件表 a right join 工单流程状态表 b on a.事件编号 = b.事件编号 where (a.是否删除 is NULL or a.是否删除 <> 1 ) and a.事件状态 = '已处理'
   and a.上报时间 >= '" + dateFrom + "'  and a.上报时间 <= '" + dateTo + "' ";
            int num1 = DataBaseHelper.GetRecordCount(azcSql, out errMsg);
            int num2 = DataBaseHelper.GetRecordCount(xmbSql, out errMsg);
            int rectified = DataBaseHelper.GetRecordCount(rectifiedSql, out errMsg);
            int unrectified = DataBaseHelper.GetRecordCount(unrectifiedSql, out errMsg);
            YHzgRate model = new YHzgRate();
            // The counts are stored as strings through DBTool.ToString rather than as numbers.
            model.azcNum = DBTool.ToString(num1);
            model.xmbNum = DBTool.ToString(num2);
            model.rectified = DBTool.ToString(rectified);
            model.unrectified = DBTool.ToString(unrectified);
            result.Add(model);
            return result;
        }

        /// <summary>
        /// One Supervise object collects three parallel lists with one entry per department, in
        /// xmbArray order, so index i in each list refers to the same department.
        /// </summary>
        public List<Supervise> GetSupervise(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Supervise> result = new List<Supervise>();
            // The order of this array fixes the order of every output list; adding a name adds one
            // slot to each list.
            string[] xmbArray = { "第一项目部", "第二项目部", "第三项目部", "第四项目部", "第五项目部", "第六项目部" };
            Supervise model = new Supervise();
            for (int i = 0; i < xmbArray.Length; i++)
            {
                string dept = xmbArray[i];
                // Only getMe[0] is read below, so the patrol report must return at least one row
                // for every department.
                Results<PatrolFeedBackWorkloadModal> resultSql = PersonPatrolWorkReport(dept, dateFrom, dateTo);
                // dept comes from the fixed array rather than from the caller, so it is spliced in
                // without escaping.
                string buildingSql = "select * from 工程台账表 where (是否删除 is NULL or 是否删除 <> 1 ) and 工程状态 = '在建工程' and  项目部 = '" + dept + "'";
                int record = DataBaseHelper.GetRecordCount(buildingSql, out errMsg);
                model.ProjectDoing.Add(DBTool.ToString(record));
                model.PatrolFeedBackTotal.Add(DBTool.ToString(resultSql.getMe[0].PatrolFeedBackTotal));
                model.PatrolAreaNum.Add(DBTool.ToString(resultSql.getMe[0].PatrolAreaTotal));
            }
            result.Add(model);
            return result;
        }

        /// <summary>
        /// Forwards the department and both dates unchanged to
        /// CaseManageOper.PersonPatrolWorkReport and returns its result as-is.
        /// </summary>
        public Results<PatrolFeedBackWorkloadModal> PersonPatrolWorkReport(string department, string dateFrom, string dateTo)
        {
            CaseManageOper coperator = new CaseManageOper();
            Results<PatrolFeedBackWorkloadModal> info = coperator.PersonPatrolWorkReport(department,dateFrom,dateTo);
            return info;
        }

        /// <summary>
        /// Produces seven entries, oldest first and ending with today, each holding the day as
        /// "yyyy-MM-dd" and the total attendance record count for that day.
        /// </summary>
        public List<Attendance> GetAttendance(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Attendance> result = new List<Attendance>();
            for (int i = 0; i < 7; i++)
            {
                Attendance model = new Attendance();
                DateTime date = DateTime.Today;
                // Traced: when i is 0, the date is today minus 6 days; when i is 6, it is today.
                date = date.AddDays(-(6 - i));
                string dateStr = date.ToString("yyyy-MM-dd");
                string dateFrom = dateStr + " 00:00:00";
                string dateTo = dateStr + " 23:59:59";
                // Only totalRcdNum is read, so the page size of 20 and page index of 1 do not
                // change the value; the whole day's total is used.
                Results<AccountModel> resultSql = GetAttendancePageList(dateFrom, dateTo, "考勤日期", "20", "1", "考勤日期", "desc", "劳务考勤", "", "", "", "");
                model.time = dateStr;
                model.value = resultSql.totalRcdNum;
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// Parses the paging strings with int.TryParse, so text that does not parse leaves the
        /// value at 0. The query's status and message go into results.say rather than into out
        /// parameters, and the total record count goes into totalRcdNum.
        /// </summary>
        public Results<AccountModel> GetAttendancePageList(string dateFrom, string dateTo, string dateField, string pageSize, string pageIndex, string sortFields, string direction, string accountName, string info, string sqlWhere, string userId, string device)
        {
            Results<AccountModel> results = new Results<AccountModel>();
            string statusCode = "";
            string errMsg = "";
            int iPageSize = 0;
            int iPageIndex = 0;
            int iTotalRecordNum = 0;
            int.TryParse(pageIndex, out iPageIndex);
            int.TryParse(pageSize, out iPageSize);
            CaseManageOper oper = new CaseManageOper();
            results.getMe = oper.GetAttendancePageList(dateFrom, dateTo, dateField, iPageSize, iPageIndex, sortFields, direction, accountName, info, sqlWhere, userId, device, out iTotalRecordNum, out statusCode, out errMsg);
            results.say.statusCode = statusCode;
            results.say.errMsg = errMsg;
            results.currentPageIndex = iPageIndex;
            results.totalRcdNum = iTotalRecordNum;
            return results;
        }

        /// <summary>
        /// For each unit name, counts its filings and in-progress projects. It then sums the
        /// deduction field of last calendar month's report events across every project in its
        /// filings. A failed query returns the list built so far with codes "0001" to "0004"; an
        /// exception returns null with "-1001".
        /// </summary>
        public List<Units> GetBuildUnit(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            try
            {
                List<Units> result = new List<Units>();
                // UNION removes duplicate names, so a unit listed in both tables yields one entry.
                string list = @"select 单位 from 招投标燃气表 where (是否删除 is NULL or 是否删除 <> 1 ) 
                            union select 单位 from 招投标水务表  where (是否删除 is NULL or 是否删除 <> 1 ) ";
                DataTable dtAccount = DataBaseHelper.ExecuteDataTable(list, out errMsg);
                foreach (DataRow row1 in dtAccount.Rows)
                {
                    Units model = new Units();
                    string china = DBTool.ToString(row1["单位"]);
                    int projectNum = 0;
                    int buildingNum = 0;
                    //备案次数
                    string projectSql = "select * from 招投标台账表 where (是否删除 is NULL or 是否删除 <> 1 ) and 分包单位 = '" + EscapeSqlValue(china) + "'";
                    //在建工程数
                    string buildingSql = @" select 工程名称 from 招投标台账表 as a  
                  left join 招标台账表 as b on a.台账ID = b.ID and (b.是否删除 is NULL or b.是否删除 <> 1 )
                  where (a.是否删除 is NULL or a.是否删除 <> 1 ) and 分包单位 = '" + EscapeSqlValue(china) + "'  and 项目状态 = '在建'";
                    // The queries run in a fixed order, and each has its own status code, so the
                    // code tells which step failed.
                    projectNum = DataBaseHelper.GetRecordCount(projectSql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "0001";
                        errMsg = errMsg + errMsg;
                        return result;
                    }
                    buildingNum = DataBaseHelper.GetRecordCount(buildingSql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "0002";
                        errMsg = errMsg + errMsg;
                        return result;
                    }
                    // projectSql is reused to read the filing rows themselves, so this loop visits
                    // as many rows as projectNum counted.
                    DataTable dtBuilding = DataBaseHelper.ExecuteDataTable(projectSql, out errMsg);
                    if (!string.IsNullOrWhiteSpace(errMsg))
                    {
                        statusCode = "0003";
                        errMsg = errMsg + errMsg;
                        return result;
                    }
                    int score = 0;
                    foreach (DataRow row2 in dtBuilding.Rows)
                    {
                        // The window runs from the first day of the previous month, inclusive, to
                        // the first day of the current month, exclusive. For example, any day in
                        // month 03 gives "yyyy-02-01 00:00:00" to "yyyy-03-01 00:00:00". In
                        // January, AddMonths rolls back to December of the previous year.
                        DateTime lastYear = DateTime.Today;
                        string timeFrom;
                        string timeTo;
                        lastYear = lastYear.AddMonths(-1);
                        timeFrom = lastYear.ToString("yyyy-MM") + "-01 00:00:00";
                        lastYear = DateTime.Today;
                        timeTo = lastYear.ToString("yyyy-MM") + "-01 00:00:00";
                        string project = DBTool.ToString(row2["工程名称"]);
                        string sql = "select * from 隐患上报事件表 where 工程名称 = '" + EscapeSqlValue(project) + "' and 上报时间 >= '" + timeFrom + "' and 上报时间 <'" + timeTo + "' and (是否删除 is NULL or 是否删除 <> 1 )";
                        DataTable dtException = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
                        if (!string.IsNullOrWhiteSpace(errMsg))
                        {
                            statusCode = "0004";
                            errMsg = errMsg + errMsg;
                            return result;
                        }
                        foreach (DataRow row in dtException.Rows)
                        {
                            // DBTool.ToInt converts each deduction value. The sum runs across all
                            // of the unit's projects, not per project.
                            score = score + DBTool.ToInt(row["扣分数"]);
                        }
                    }
                    model.buildUnit = china;
                    model.buildingNum = buildingNum;
                    model.projectNum = projectNum;
                    model.scores = score;
                    // A new Units object is created for each unit row, so no values carry over
                    // between units.
                    result.Add(model);
                }
                return result;
            }
            catch (Exception ex)
            {
                statusCode = "-1001";
                errMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Lists in-build projects that have at least one sign-in today. For each one, day is the
        /// count of distinct attendance dates this month and allDay is the count over all time.
        /// </summary>
        public List<Sites> GetActiveList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Sites> result = new List<Sites>();
            List<CityWorkFlow.Entity.DataDict> dictConfig = WorkFlowSupport.getDataDict("绍兴工程数据库配置");
            // The dictionary must contain nodes whose names include these markers; otherwise Find
            // returns null and reading NODEVALUE throws. The values are joined directly to table
            // names, so each must carry its own trailing separator.
            string UserDBName = dictConfig.Find(item => item.NODENAME.Contains("数据库2")).NODEVALUE;//基础数据数据库
            string dBName = dictConfig.Find(item => item.NODENAME.Contains("数据库1")).NODEVALUE;//考勤数据库
            string dateFrom;
            string dateTo;
            string date;
            DataTable dt;
            // The month window runs from the first day of this month, inclusive, to the first day
            // of next month, exclusive. In December, AddMonths rolls over to January of the next
            // year.
            dateFrom = DateTime.Today.ToString("yyyy-MM") + "-01 00:00:00";
            dateTo = DateTime.Today.AddMonths(1).ToString("yyyy-MM") + "-01 00:00:00";
            date = DateTime.Today.ToString("yyyy-MM-dd");
            string  projectListSql= @"select distinct a.工程编码, 项目名称, 坐标, 工程状态 from  " + dBName + @"人员考勤记录表 as a 
                left join " + UserDBName + "[工程台账表] as b on a.工程编码 = b.工程编码 and (b.是否删除 is NULL or b.是否删除 <> 1 ) " + @"
                where (a.是否删除 is NULL or a.是否删除 <> 1 )  and  a.工程编码 is not NULL and a.工程编码 <> '' and 工程状态 = '在建工程' 
                and 签到时间 >= '" + date + " 00:00:00' and 签到时间 <= '" + date + " 23:59:59' ";
            dt = DataBaseHelper.ExecuteDataTable(projectListSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                Sites model = new Sites();
                model.name = DBTool.ToString(row["项目名称"]);
                model.projectNum = DBTool.ToString(row["工程编码"]);
                string progjectNum = DBTool.ToString(row["工程编码"]);
                // Selects distinct code, name, coordinate and date rows for one project, so each
                // attendance date counts once however many people signed in that day.
                string projectNumSql = "select distinct a.工程编码,项目名称,坐标,考勤日期 from  " + dBName + @"人员考勤记录表 as a 
                       left join "+ UserDBName + "[工程台账表] as b on a.工程编码 = b.工程编码 and (b.是否删除 is NULL or b.是否删除 <> 1 ) " + @"
                      where (a.是否删除 is NULL or a.是否删除 <> 1 )  and a.工程编码 is not NULL and a.工程编码 <> '' 
                      and a.工程编码 = '" + EscapeSqlValue(progjectNum) +"'" ;
                string monthSql = "select distinct a.工程编码,项目名称,坐标,考勤日期 from  " + dBName + @"人员考勤记录表 as a 
                       left join "+ UserDBName + "[工程台账表] as b on a.工程编码 = b.工程编码 and (b.是否删除 is NULL or b.是否删除 <> 1 ) " + @"
                      where (a.是否删除 is NULL or a.是否删除 <> 1 )  and a.工程编码 is not NULL and a.工程编码 <> ''
                      and a.工程编码 = '" + EscapeSqlValue(progjectNum) + @"'
                      and 考勤日期 >= '" + dateFrom + "' and 考勤日期 < '" + dateTo +"' ";
                // The month count runs before the all-time count, and each has its own status
                // code.
                int days = DataBaseHelper.GetRecordCount(monthSql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "0002";
                    errMsg = errMsg + errMsg;
                    return result;
                }
                int allDays = DataBaseHelper.GetRecordCount(projectNumSql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "0003";
                    errMsg = errMsg + errMsg;
                    return result;
                }
                model.day = days;
                model.allDay = allDays;
                result.Add(model);
            }
            return result;
        }

        /// <summary>
        /// Returns a single Works object holding four record counts taken over whole tables. Each
        /// count must succeed before the next one runs.
        /// </summary>
        public List<Works> GetWorkLoad(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Works> result = new List<Works>();
            Works model = new Works();
            string dateFrom;
            string dateTo;
            dateFrom = DateTime.Today.ToString("yyyy") + "-01-01 00:00:00";
            dateTo = DateTime.Today.AddYears(1).ToString("yyyy") + "-01-01 00:00:00";
            string designSql = @" select * from 设计出图记录表 where (是否删除 is NULL or 是否删除 <> 1 ) and (上报时间 is not NULL and 上报时间 <> '') and 事件名称 like '%登记出图%'";
            int designs = DataBaseHelper.GetRecordCount(designSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg = errMsg + errMsg;
                return result;
            }
            string approvalSql = "select * from 工程台账表 where (是否删除 is NULL or 是否删除 <> 1 ) and (录入时间 is not NULL and 录入时间 <> '') ";
            int approvals = DataBaseHelper.GetRecordCount(approvalSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0002";
                errMsg = errMsg + errMsg;
                return result;
            }
            string bidderSql = "select * from 招投标台账表 where (是否删除 is NULL or 是否删除 <> 1 ) and (招标时间 is not NULL and 招标时间 <> '')";
            int bidders = DataBaseHelper.GetRecordCount(bidderSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0003";
                errMsg = errMsg + errMsg;
                return result;
            }
            // The status filter is appended to approvalSql, so overbuilt counts the subset of the
            // approvals rows whose state is the completed value.
            string completeSql = approvalSql + "  and 工程状态 = '竣工工程'";
            int overbuilt = DataBaseHelper.GetRecordCount(completeSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0004";
                errMsg = errMsg + errMsg;
                return result;
            }
            model.designs = designs;
            model.approvals = approvals;
            model.bidders = bidders;
            model.overbuilt = overbuilt;
            result.Add(model);
            return result;
        }

        /// <summary>
        /// Returns a one-element list holding the number of distinct names that signed in today for
        /// the given project code.
        /// </summary>
        public List<ClockIn> GetClockInToday(string projectNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ClockIn> result = new List<ClockIn>();
            ClockIn model = new ClockIn();
            List<CityWorkFlow.Entity.DataDict> dictConfig = WorkFlowSupport.getDataDict("绍兴工程数据库配置");
            string dBName = dictConfig.Find(el => el.NODENAME.Contains("数据库1")).NODEVALUE;//考勤数据库
            string dateFrom = DateTime.Today.ToString("yyyy-MM-dd") + " 00:00:00";
            string dateTo = DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59";
            // distinct on the name means a person who signs in several times counts once, and two
            // people who share a name also count once.
            string personSql = @" select distinct[姓名]  from " + dBName + "人员考勤记录表 where 签到时间 >= '" + dateFrom + "' and 签到时间 <= '" + dateTo + "' and 工程编码 = '" + EscapeSqlValue(projectNum) + "' and (是否删除 is NULL  or 是否删除 <> '1')";
            int num = DataBaseHelper.GetRecordCount(personSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg = errMsg + errMsg;
                return result;
            }
            model.members = num;
            result.Add(model);
            return result;
        }

        /// <summary>
        /// Fills nowlist with today's awards by passing an empty marker, and historyList with the
        /// previous month's awards by passing "1".
        /// </summary>
        public List<InfoNotic> GetPublicNotic(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<InfoNotic> result = new List<InfoNotic>();
            InfoNotic model = new InfoNotic();
            model.nowlist = GetNoticlist("", out statusCode, out errMsg);
            model.historyList = GetNoticlist("1", out statusCode, out errMsg);
            result.Add(model);
            return result;
        }

        /// <summary>
        /// time works only as a flag: blank selects awards made today, and any non-blank value
        /// selects awards from one month before today up to, but not including, today. Only
        /// first-place rows that have an award time are read, newest first.
        /// </summary>
        public List<Noticlist> GetNoticlist(string time,out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<Noticlist> result = new List<Noticlist>();
            string sql = @"select distinct 项目编号, 台账ID, 单位, 负责人, 中标时间 from 招投标单位表 as a 
                left join 招标台账表 as b  on a.台账ID = b.ID where  (a.是否删除 is NULL or a.是否删除 <> 1 ) and (b.是否删除 is NULL or b.是否删除 <> 1 )
                and 中标时间 is  not null  and a.名次 = '1' ";
            string endTime = DateTime.Today.ToString("yyyy-MM-dd") + " 23:59:59";
            string startTime = DateTime.Today.ToString("yyyy-MM-dd") + " 00:00:00";
            string historyTime;
            // For example, on day 15 of month 03 the history runs from day 15 of month 02 at 00:00
            // up to day 15 of month 03 at 00:00. AddMonths clamps a 31st to the last day of a
            // shorter month.
            historyTime = DateTime.Today.AddMonths(-1).ToString("yyyy-MM-dd") + " 00:00:00";
            if (!string.IsNullOrWhiteSpace(time))
            {
                sql = sql + " and 中标时间 >= '" + historyTime + "' and 中标时间 < '" + startTime + "' ";
            }
            else
            {
                sql = sql + " and 中标时间 >= '" + startTime + "' and 中标时间 <= '" + endTime + "' ";
            }
            sql = sql + "order by 中标时间 desc";
            var dt = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "0001";
                errMsg = errMsg + errMsg;
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                Noticlist model = new Noticlist();
                model.number = DBTool.ToString(row["项目编号"]);
                // The query drops rows with a null award time, so this conversion always has a
                // value. The result is formatted as year, month and day with Chinese markers,
                // followed by the 24-hour time.
                model.time = Convert.ToDateTime(row["中标时间"]).ToString("yyyy年MM月dd日 HH:mm");
                // Displays as the unit name followed by the responsible person in parentheses.
                model.unit = DBTool.ToString(row["单位"]) + "(" + DBTool.ToString(row["负责人"]) + ")";
                model.gcname = "";
                string mapNumber = DBTool.ToString(row["台账ID"]);
                string gcNameSql = "select 工程名称 from 招投标工程表 where 台账ID = '" + EscapeSqlValue(mapNumber) + "' and (是否删除 is NULL or 是否删除 <> 1)";
                var gcNames = DataBaseHelper.ExecuteDataTable(gcNameSql, out errMsg);
                if (!string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "0002";
                    errMsg = errMsg + errMsg;
                    return result;
                }
                foreach (DataRow rows in gcNames.Rows)
                {
                    // Joins all project names under this ledger ID with a full-width semicolon.
                    // TrimEnd then removes the final separator, and when there are no names gcname
                    // stays empty.
                    model.gcname = model.gcname + DBTool.ToString(rows["工程名称"]) + "；";
                }
                model.gcname = model.gcname.TrimEnd('；');
                result.Add(model);
            }
            return result;
        }
    }
}
