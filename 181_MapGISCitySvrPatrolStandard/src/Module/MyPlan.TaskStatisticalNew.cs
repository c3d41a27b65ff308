/*
 * Builds patrol-task statistics reports and a per-patroller work summary from the patrol database.
 * TaskStatisticalReportNew calls TaskStatisticalNew to get one row per dispatched task and
 * patroller. For each row it computes arrival, feedback and pipe-coverage rates, runs an extra
 * per-task query to split points into key points and equipment points, and adds fence and online
 * time from tables loaded once before the loop. TaskStatisticalReportByTask makes a simpler pass
 * of the same kind over rows from TaskStatisticalByTask. Counts and rates travel as strings, with
 * "—" marking a value that has no base, and the summary totals read "—" as zero. The report
 * methods turn any exception into an error message, while TaskStatisticalNew throws and
 * DgPersonnelWork returns null when its query fails.
 */
using Robot;
using System;
using System.Data;
using System.Linq;
using MapGISCitySvr_Patrol_Standard.Entity;
using System.Data.OleDb;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using TelnoDex;
using CityWorkFlow.Module;
using DBTool = CityServer.Lawer.DBTool;
namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        /// <summary>
        ///按工单统计
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static ResultsEx<TaskStatisticalSum> TaskStatisticalReportByTask(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "")
        {
            //正式的调用入口，这里可以把文字替换一下
            ResultsEx<TaskStatisticalSum> ret = new ResultsEx<TaskStatisticalSum>();

            // Any exception from the query helpers, the conversions or the row loop lands in the
            // catch below, so the caller gets either the full summary or only an error message,
            // never a partial summary.
            try
            {
                // The columns read below (ID, 巡线员, Name, TotalSum, ArriveSum, FeedbackSum,
                // TotalFBSum, TotalLenth, PipeLenth and the rest) must exist in this table, or the
                // DataRow indexer throws and the report ends in the catch.
                DataTable resultTable = TaskStatisticalByTask(taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID);
                TaskStatisticalSum sum = new TaskStatisticalSum();
                // Running totals over all rows; cells holding "—" add zero, so a task without
                // points or line length does not move the summary rates.
                int arriveNumSum = 0, feedbackNumSum = 0, totalNumSum = 0, totalFBNumSum = 0;
                double totalLineLengthSum = 0, coverLineLengthSum = 0;
                // Only the groups named 站点_<station> are the users' stations.
                string userStation = @"  select U.名称 ,G.名称 站点名称 from FLOW_USERS U
                                        left join [FLOW_USER_ROLE] R  on U.[用户ID]=R.[用户ID]
                                        left join [FLOW_GROUPS] G on R.[机构ID]=G.[机构ID]
                                        where G.[类型]=2 and G.名称 like '站点[_]%'";
                // Loaded once before the loop and handed to GetStationsStr for every row instead
                // of being queried per patroller; a null table stops the report with a network
                // error message.
                DataTable userStationtable = DatabaseHelper.Instance.ExecuteDataTable(userStation);
                if (userStationtable == null)
                {
                    throw new Exception("数据库网络异常");
                }

                // Each row becomes one TaskStatistical, is added to sum.infos in table order and
                // is folded into the running totals.
                foreach (DataRow resultRow in resultTable.Rows)
                {
                    TaskStatistical tStatistical = new TaskStatistical();

                    tStatistical.id = resultRow["ID"].ToString();
                    tStatistical.userName = resultRow["巡线员"].ToString();
                    tStatistical.stationName = GetStationsStr(userStationtable, tStatistical.userName);
                    tStatistical.taskName = resultRow["Name"].ToString();
                    tStatistical.startTime = resultRow["StartTime"].ToString();
                    tStatistical.endTime = resultRow["EndTime"].ToString();
                    tStatistical.cycle = resultRow["CycleName"].ToString();
                    // Trim strips only leading and trailing commas, so ",A,B," becomes "A,B" and
                    // inner commas stay.
                    tStatistical.equipment = resultRow["FilterName"].ToString().Trim(',');
                    tStatistical.totalNum = resultRow["TotalSum"].ToString();
                    // TotalFBSum is the base for the feedback rate; when it is empty or zero, the
                    // task total stands in for it below.
                    tStatistical.feedbackTotalNum = DBTool.ToString(resultRow["TotalFBSum"]);
                    #region web端的工作备注
                    string webRemark = "";

                    // The loop treats remarks as "date:text" entries joined by ';'. An entry is
                    // kept only when the date before its first ':' lies between the task's start
                    // and end times, and kept entries are appended to remark with no separator.
                    string[] webRemarkArr = webRemark.Split(';');
                    foreach (string r in webRemarkArr)
                    {
                        string[] tempArr = r.Split(':');
                        DateTime startDate = DateTime.MinValue,
                                    endDate = DateTime.MinValue,
                                    remarkDate = DateTime.MinValue;

                        // A time that fails to parse leaves DateTime.MinValue, so the comparison
                        // below runs against MinValue instead of failing.
                        DateTime.TryParse(tStatistical.startTime, out startDate);
                        DateTime.TryParse(tStatistical.endTime, out endDate);
                        DateTime.TryParse(tempArr[0], out remarkDate);

                        // Both bounds are inclusive; a date-only entry parses to midnight, so it
                        // is dropped when the task starts later on that same day.
                        if (remarkDate <= endDate && remarkDate >= startDate)
                        {
                            tStatistical.remark += r;
                        }
                    }
                    #endregion

                    // A task with no points shows "—" for total, arrived count and arrival rate,
                    // so no division by zero is attempted.
                    if (tStatistical.totalNum == "" || tStatistical.totalNum == "0")
                    {
                        tStatistical.totalNum = "—";
                        tStatistical.arriveNum = "—";
                        tStatistical.arriveRate = "—";
                    }
                    else
                    {
                        // An empty ArriveSum counts as zero arrivals.
                        tStatistical.arriveNum = resultRow["ArriveSum"].ToString() == "" ? "0" : resultRow["ArriveSum"].ToString();
                        // Arrived divided by total, times 100, rounded to two decimals: 7 of 8
                        // gives "87.5%". The total is nonzero here because "" and "0" were
                        // diverted above.
                        tStatistical.arriveRate = Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.arriveNum) / Convert.ToDouble(tStatistical.totalNum) * 100, 2)) + "%";
                    }

                    // This must run after the totalNum substitution. A missing feedback base falls
                    // back to the total, which may already be "—", and that dash then carries into
                    // both feedback columns.
                    if (tStatistical.feedbackTotalNum == "" || tStatistical.feedbackTotalNum == "0")
                    {
                        tStatistical.feedbackTotalNum = tStatistical.totalNum;
                    }

                    // This branch fires only when the feedback base fell back to a total that had
                    // been replaced by "—".
                    if (tStatistical.feedbackTotalNum == "—")
                    {
                        tStatistical.feedbackNum = "—";
                        tStatistical.feedbackRate = "—";
                    }
                    else
                    {
                        tStatistical.feedbackNum = resultRow["FeedbackSum"].ToString() == "" ? "0" : resultRow["FeedbackSum"].ToString();
                        tStatistical.feedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.feedbackNum) / Convert.ToDouble(tStatistical.feedbackTotalNum) * 100, 2)) + "%";
                    }

                    // An empty or zero total length turns all three length columns into "—".
                    tStatistical.totalLineLength = resultRow["TotalLenth"].ToString();
                    if (tStatistical.totalLineLength == "" || tStatistical.totalLineLength == "0")
                    {
                        tStatistical.totalLineLength = "—";
                        tStatistical.coverLineLength = "—";
                        tStatistical.coverRate = "—";
                    }
                    else
                    {
                        // Lengths are divided by 1000 and rounded to two decimals, so 12340
                        // becomes 12.34.
                        tStatistical.totalLineLength = Math.Round(Convert.ToDouble(tStatistical.totalLineLength) / 1000, 2).ToString();
                        tStatistical.coverLineLength = resultRow["PipeLenth"].ToString() == "" ? "0" : Math.Round(Convert.ToDouble(resultRow["PipeLenth"]) / 1000, 2).ToString();
                        // The coverage rate divides the already rounded values: 5000 of 12340
                        // becomes 5 / 12.34, giving "40.52%".
                        tStatistical.coverRate =
                            Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.coverLineLength) / Convert.ToDouble(tStatistical.totalLineLength) * 100, 2)) + "%";
                    }

                    // Counts are parsed back from the strings, with "—" adding zero; a non-numeric
                    // cell makes Convert.ToInt32 throw, and the report then ends in the catch.
                    arriveNumSum += Convert.ToInt32(tStatistical.arriveNum == "—" ? "0" : tStatistical.arriveNum);
                    feedbackNumSum += Convert.ToInt32(tStatistical.feedbackNum == "—" ? "0" : tStatistical.feedbackNum);
                    totalNumSum += Convert.ToInt32(tStatistical.totalNum == "—" ? "0" : tStatistical.totalNum);
                    totalFBNumSum += Convert.ToInt32(tStatistical.feedbackTotalNum == "—" ? "0" : tStatistical.feedbackTotalNum);
                    coverLineLengthSum += Convert.ToDouble(tStatistical.coverLineLength == "—" ? "0" : tStatistical.coverLineLength);
                    totalLineLengthSum += Convert.ToDouble(tStatistical.totalLineLength == "—" ? "0" : tStatistical.totalLineLength);

                    sum.infos.Add(tStatistical);
                }

                // Summary rates come from the summed counts, not from an average of the row rates:
                // rows of 3/4 and 1/6 give 4/10, "40%". A zero base prints "0%".
                sum.arriveRateSum = totalNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(arriveNumSum) / Convert.ToDouble(totalNumSum) * 100, 2)) + "%";
                sum.feedbackRateSum = totalFBNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(feedbackNumSum) / Convert.ToDouble(totalFBNumSum) * 100, 2)) + "%";
                sum.coverRateSum = totalLineLengthSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(coverLineLengthSum) / Convert.ToDouble(totalLineLengthSum) * 100, 2)) + "%";
                sum.arriveNumSum = arriveNumSum.ToString();
                sum.feedbackNumSum = feedbackNumSum.ToString();
                sum.totalNumSum = totalNumSum.ToString();
                sum.feedbackTotalNumSum = totalFBNumSum.ToString();
                // The length totals add per-row values that were already rounded, and the sum is
                // rounded again to two decimals.
                sum.coverLineLengthSum = Math.Round(coverLineLengthSum, 2).ToString();
                sum.totalLineLengthSum = Math.Round(totalLineLengthSum, 2).ToString();
                // The one summary object is the only entry in getMe, and it is added last, so any
                // earlier failure leaves getMe without it.
                ret.getMe.Add(sum);
            }
            catch (Exception e)
            {
                // Only the exception message is passed back in say.errMsg; getMe stays empty.
                ret.say.errMsg = e.Message;
                return ret;
            }

            return ret;
        }
        
        /// <summary>
        /// 2018/5/30：新的巡检任务统计
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static DataTable TaskStatisticalNew(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "")
        {
            // msg receives the out error text of each ExecuteDataTable call, and an empty string
            // is treated as success.
            string msg = "";
            string sql = "", sqlNote = "";
            // The outer query pairs each dispatched task with every patroller whose name appears
            // in task.UserNames. The inner subquery B is built in two parts: first the
            // station-group filter, then, from the closing parenthesis on, the rule that the same
            // user also belongs to a group whose name contains 巡线, 管保 or 巡检.
            string sqlForTask = @"select distinct B.巡线员,B.用户ID,task.Code
                         ,task.ID,task.Name,task.UserNames,task.StartTime,task.EndTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth,task.TotalFBSum,task.ArriveSum,task.FeedbackSum,task.PipeLenth
                        from CIV_PATROL_TASK task
                        join (select distinct users1.站点,users1.顺序,users1.用户ID,users1.名称 as 巡线员 from 
                        (select distinct groups.名称 as 站点,groups.INDEXORDER as 顺序,users.* from FLOW_USERS users join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                         where groups.类型 = 2 ";

            #region 判断是否查询全部站点
            // A named station is matched exactly here and is matched again against task.Station
            // further down; with no station, only groups named 站点_ are considered.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlForTask += string.Format(" and groups.名称 = '{0}'", EscapeSqlText(station));
            }
            else
            {
                string keyNoAll = "巡检任务统计不显示站点_全部";
                string keyValueNoAll = WorkFlowSupport.getDataDictValue(keyNoAll);
                // The data-dictionary value "1" hides the 站点_全部 group; any other value keeps it.
                if (keyValueNoAll == "1")
                {
                    // In a SQL Server LIKE pattern a bare _ matches any one character, so '[_]'
                    // makes the underscore literal.
                    sqlForTask += " and groups.名称 != '站点_全部' and groups.名称 like '站点[_]%' ";
                }
                else
                {
                    sqlForTask += " and groups.名称 like '站点[_]%'";
                }

                //考虑到巡检计划添加，对查询结果做出限制，当是添加计划时，查询可添加计划站点
                //若传入用户编号，则查看该用户可见站点，反之则查看所有巡检站点
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    ResultsEx<string> stationList = MyPlan.FetchPlanStationList(UserID, "");
                    // The OR chain starts from 1=0 so each station can be appended with " or ". If
                    // the list holds no non-empty names, the clause stays (1=0), no group matches
                    // and the result is empty.
                    sqlForTask += " and (1=0";
                    foreach (string sta in stationList.getMe)
                    {
                        if (string.IsNullOrEmpty(sta)) continue;
                        // Stations are matched as substrings, so a station whose name contains
                        // another station's name admits both groups.
                        sqlForTask += " or groups.名称 like '%" + EscapeSqlText(sta) + "%'";
                    }
                    sqlForTask += ")";
                }

            }
            #endregion
            // sysType filters on groups.VISIBLE and applies whether or not a station was given.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sqlForTask += " and groups.VISIBLE = '" + EscapeSqlText(sysType) + "'";
            }

            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlForTask += " and users.名称 = '" + EscapeSqlText(userName) + "'";
            }
            // UserNames is matched as '%,' + name + ',%', so a name is found only when commas
            // surround it, and a task listing several patrollers yields one row per patroller.
            // Only tasks with IsExist = 1, a non-empty UserNames and CheckState 已派发 are kept.
            sqlForTask += @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID where (groups1.名称 like '%巡线%' or groups1.名称 like '%管保%' or groups1.名称 like '%巡检%')) B on task.UserNames like '%,' + B.巡线员 + ',%'
                        where task.UserNames != '' and task.IsExist =1 and task.CheckState ='已派发' ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // Like UserNames, task.Station is matched only where commas surround the station
                // name.
                sqlForTask += string.Format(" and task.Station like '%,{0},%'", EscapeSqlText(station));
            }

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Overlap test: a task is kept when it starts no later than dateTo and ends no
                // earlier than dateFrom, so a task that begins before the range and ends inside it
                // still counts. With either date missing, no date filter applies.
                sqlForTask += string.Format(" and task.StartTime <= '{0}' and task.EndTime >= '{1}'", EscapeSqlText(dateTo), EscapeSqlText(dateFrom));
            }


            if (!string.IsNullOrWhiteSpace(cycle))
            {
                sqlForTask += string.Format(" and task.CycleName = '{0}'", EscapeSqlText(cycle));
            }

            if (!string.IsNullOrWhiteSpace(taskType))
            {
                // The task type selects layer names from 工单设备反馈配置表, and a task qualifies when
                // FilterName contains ",layer" for any of them. If that lookup fails or returns no
                // rows, no layer filter is added.
                string sql2 = "select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + EscapeSqlText(taskType) + "'";
                DataTable feekbackConfig = DatabaseHelper.Instance.ExecuteDataTable(sql2, out msg);
                if (feekbackConfig != null && msg == "")
                {
                    for (int i = 0; i < feekbackConfig.Rows.Count; i++)
                    {
                        // The first layer opens the parenthesis with "and" and later layers add
                        // "or"; the closing parenthesis is added only when at least one row
                        // produced a condition.
                        if (i == 0)
                        {
                            sqlForTask += string.Format("and (task.FilterName like '%,{0}%'", feekbackConfig.Rows[i]["图层名称"]);
                        }
                        else
                        {
                            sqlForTask += string.Format("or task.FilterName like '%,{0}%'", feekbackConfig.Rows[i]["图层名称"]);
                        }
                    }
                    if (feekbackConfig.Rows.Count > 0)
                        sqlForTask += ")";
                }
            }

            // Each note becomes one row with its day formatted as yyyy-mm-dd (style 23); a null or
            // empty remark is replaced by 无.
            sqlNote = @"select UserID,CONVERT (VARCHAR (20), NoteTime, 23) 日期,case when Remark is null or remark = '' then '无' else Remark end as 备注 from CIV_PATROL_NOTE ";

            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Notes must lie between the two bounds; a date-only dateTo compares as midnight,
                // so notes written later on that day fall outside.
                sqlNote += string.Format(@"where NoteTime >= '{0}' and NoteTime <= '{1}'", EscapeSqlText(dateFrom), EscapeSqlText(dateTo));
            }

            // FOR XML PATH('') concatenates each user's notes as ";day:remark", and STUFF removes
            // the first ';'. The result is one 备注 string per UserID, such as "d1:text;d2:无", which
            // TaskStatisticalReportNew splits back on ';' and ':'.
            sql = string.Format(@"select distinct UserID,STUFF((select ';' + 日期 + ':' + 备注 from ({0})b where b.UserID = a.UserID for XML path('')),1,1,'') 备注 from ({0}) a ", sqlNote);

            // The left join keeps tasks whose patroller has no notes, with 备注 null; rows are
            // ordered by start time, newest first.
            string sqlMain = string.Format(@"select distinct task_info.*,remark.备注 
                                                         from ({0}) task_info left join ({1}) remark on task_info.用户ID = remark.UserID
                                                         order by task_info.StartTime desc", sqlForTask, sql);


            DataTable resultTable = DatabaseHelper.Instance.ExecuteDataTable(sqlMain, out msg);
            // A failed query throws with the database message, which the report methods turn into
            // errMsg.
            if (resultTable == null || msg != "")
            {
                throw new Exception(msg);
            }
            return resultTable;
        }

        /// <summary>
        ///按工单统计新版
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static ResultsEx<TaskStatisticalSumNew> TaskStatisticalReportNew(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "")
        {
            //正式的调用入口，这里可以把文字替换一下
            ResultsEx<TaskStatisticalSumNew> ret = new ResultsEx<TaskStatisticalSumNew>();

            try
            {
                // One row per task and patroller, so a task shared by two patrollers is reported
                // and totalled twice.
                DataTable resultTable = TaskStatisticalNew(taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID);
                TaskStatisticalSumNew sum = new TaskStatisticalSumNew();
                string msg = "", taskCode="",UserId="",dateStart = "",dateEnd="";
                int cruxArriveNumSum = 0, eqmentArriveNumSum = 0, feedbackNumSum = 0, cruxTotalNumSum = 0, eqmentTotalNumSum = 0, feedbackTotalNumSum = 0;
                double stayTimeLongSum = 0, totalLineLengthSum = 0, coverLineLengthSum = 0, regionTimeLongSum = 0, regionMileageSum = 0;
                // The fence table and the online table are read whole, once, and filtered per row
                // in memory with DataTable.Select; if either comes back null, Select throws inside
                // the loop and the report ends in the catch.
                string regionSql = @"select distinct t1.记录日期,t1.区域内时长,t1.区域内里程,t.任务编号 from CIV_TRACE_FENCE t inner join CIV_TRACE_FENCE_DAY t1 on t.ID = t1.围栏ID";
                DataTable regionTable = DatabaseHelper.Instance.ExecuteDataTable(regionSql);
                string stayTimeSql = @"select 在线时长,用户编号,在线日期 from PATROLSTATISTICS";
                DataTable stayTimeTable = DatabaseHelper.Instance.ExecuteDataTable(stayTimeSql);
                string userStation = @"  select U.名称 ,G.名称 站点名称 from FLOW_USERS U
                                        left join [FLOW_USER_ROLE] R  on U.[用户ID]=R.[用户ID]
                                        left join [FLOW_GROUPS] G on R.[机构ID]=G.[机构ID]
                                        where G.[类型]=2 and G.名称 like '站点[_]%'";
                // Read once and handed to GetStationsStr for every row; a null table stops the
                // report with a network error message.
                DataTable userStationtable = DatabaseHelper.Instance.ExecuteDataTable(userStation);
                if (userStationtable == null)
                {
                    throw new Exception("数据库网络异常");
                }

                foreach (DataRow resultRow in resultTable.Rows)
                {
                    // totalNum and arriveNum are local strings. totalNum becomes "—" when empty or
                    // zero, and is later used as the fallback feedback base.
                    string totalNum = resultRow["TotalSum"].ToString();
                    string arriveNum = resultRow["ArriveSum"].ToString() == "" ? "0" : resultRow["ArriveSum"].ToString();
                    string sqlTemp = "";
                    TaskStatisticalNew tStatistical = new TaskStatisticalNew();
                    tStatistical.id = resultRow["ID"].ToString();
                    tStatistical.userName = resultRow["巡线员"].ToString();
                    tStatistical.stationName = GetStationsStr(userStationtable, tStatistical.userName);
                    tStatistical.taskName = resultRow["Name"].ToString();
                    tStatistical.startTime = resultRow["StartTime"].ToString();
                    tStatistical.endTime = resultRow["EndTime"].ToString();
                    tStatistical.cycle = resultRow["CycleName"].ToString();
                    tStatistical.equipment = resultRow["FilterName"].ToString().Trim(',');
                    tStatistical.feedbackTotalNum = DBTool.ToString(resultRow["TotalFBSum"]);
                    #region web端的工作备注
                    // 备注 holds the "day:remark" list built by the notes subquery, or nothing when
                    // the patroller had no notes in range.
                    string webRemark = DBTool.ToString(resultRow["备注"]);

                    string[] webRemarkArr = webRemark.Split(';');
                    foreach (string r in webRemarkArr)
                    {
                        // Only the text before the first ':' is parsed as the date, so a remark
                        // that itself contains ':' is still kept whole; kept entries are appended
                        // with no separator.
                        string[] tempArr = r.Split(':');
                        DateTime startDate = DateTime.MinValue,
                                    endDate = DateTime.MinValue,
                                    remarkDate = DateTime.MinValue;

                        // A start or end time that fails to parse leaves DateTime.MinValue.
                        DateTime.TryParse(tStatistical.startTime, out startDate);
                        DateTime.TryParse(tStatistical.endTime, out endDate);
                        DateTime.TryParse(tempArr[0], out remarkDate);

                        // Both bounds are inclusive, and a note day parses to midnight, so a note
                        // from the start day is dropped when the task starts after midnight.
                        if (remarkDate <= endDate && remarkDate >= startDate)
                        {
                            tStatistical.remark += r;
                        }
                    }
                    #endregion

                    // A task with no points gets "—" in all six key-point and equipment columns,
                    // and the per-task point query is skipped.
                    if (totalNum == "" || totalNum == "0")
                    {
                        totalNum = "—";
                        tStatistical.cruxNum = "—";
                        tStatistical.equipmentNum = "—";
                        tStatistical.cruxTotalNum = "—";
                        tStatistical.eqmentTotalNum = "—";
                        tStatistical.cruxArriveRate = "—";
                        tStatistical.eqmentArriveRate = "—";
                    }
                    else
                    {
                        //点分关键点和设备点
                        sqlTemp = @"  select t1.到位关键点数,t2.关键点总数 from 
                                (SELECT count(ID) as 到位关键点数 FROM CIV_PATROL_TASK_POINT where TaskID = " + tStatistical.id + @" and GisLayer = '关键点' and ArriveTime is not null) t1,
                                (SELECT count(ID) as 关键点总数 FROM CIV_PATROL_TASK_POINT where TaskID = " + tStatistical.id + @" and GisLayer = '关键点') t2";
                        // This per-task query returns one row from two scalar subqueries: the
                        // number of 关键点 points that have an ArriveTime and the number of all 关键点
                        // points. A non-empty msg aborts the report.
                        DataTable temp = DatabaseHelper.Instance.ExecuteDataTable(sqlTemp,out msg);
                        if(msg != "")
                        {
                            throw new Exception(msg);
                        }
                        // cruxNum receives the total key-point count and cruxTotalNum the arrived
                        // count, and the rate is arrived divided by total.
                        if (Convert.ToInt32(temp.Rows[0]["关键点总数"]) > 0)
                        {
                            tStatistical.cruxNum = Convert.ToString(temp.Rows[0]["关键点总数"]);
                            tStatistical.cruxTotalNum = temp.Rows[0]["到位关键点数"].ToString();
                            tStatistical.cruxArriveRate = Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.cruxTotalNum) / Convert.ToDouble(tStatistical.cruxNum) * 100, 2)) + "%";
                            // The task total is compared as a string: when every point is a key
                            // point, there is no equipment part and its columns get "—".
                            if (tStatistical.cruxNum == totalNum)
                            {
                                tStatistical.equipmentNum = "—";
                                tStatistical.eqmentTotalNum = "—";
                                tStatistical.eqmentArriveRate = "—";
                            }
                            else
                            {
                                // Equipment figures are what remains after the key points are
                                // taken out. TotalSum 10 and ArriveSum 7, with 4 key points of
                                // which 3 arrived, give key points "75%" and equipment 6 with 4
                                // arrived, "66.67%".
                                tStatistical.equipmentNum = Convert.ToString(Convert.ToInt32(totalNum) - Convert.ToInt32(tStatistical.cruxNum));
                                tStatistical.eqmentTotalNum = Convert.ToString(Convert.ToInt32(arriveNum) - Convert.ToInt32(tStatistical.cruxTotalNum));
                                tStatistical.eqmentArriveRate = Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.eqmentTotalNum) / Convert.ToDouble(tStatistical.equipmentNum) * 100, 2)) + "%";
                            }
                        }
                        else
                        {
                            // With no key points, the whole task counts as equipment and takes
                            // totalNum and arriveNum unchanged; totalNum is nonzero on this path.
                            tStatistical.cruxNum = "—";
                            tStatistical.cruxTotalNum = "—";
                            tStatistical.cruxArriveRate = "—";
                            tStatistical.equipmentNum = totalNum;
                            tStatistical.eqmentTotalNum = arriveNum;
                            tStatistical.eqmentArriveRate = Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.eqmentTotalNum) / Convert.ToDouble(tStatistical.equipmentNum) * 100, 2)) + "%";
                        }
                    }

                    // Same fallback and the same order as in the by-task report: totalNum may
                    // already be "—", and the dash then carries into the feedback columns.
                    if (tStatistical.feedbackTotalNum == "" || tStatistical.feedbackTotalNum == "0")
                    {
                        tStatistical.feedbackTotalNum = totalNum;
                    }

                    if (tStatistical.feedbackTotalNum == "—")
                    {
                        tStatistical.feedbackNum = "—";
                        tStatistical.feedbackRate = "—";
                    }
                    else
                    {
                        tStatistical.feedbackNum = resultRow["FeedbackSum"].ToString() == "" ? "0" : resultRow["FeedbackSum"].ToString();
                        tStatistical.feedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.feedbackNum) / Convert.ToDouble(tStatistical.feedbackTotalNum) * 100, 2)) + "%";
                    }

                    tStatistical.totalLineLength = resultRow["TotalLenth"].ToString();
                    if (tStatistical.totalLineLength == "" || tStatistical.totalLineLength == "0")
                    {
                        tStatistical.totalLineLength = "—";
                        tStatistical.coverLineLength = "—";
                        tStatistical.coverRate = "—";
                    }
                    else
                    {
                        // Lengths are divided by 1000 and rounded to two decimals, and the
                        // coverage rate divides the rounded values.
                        tStatistical.totalLineLength = Math.Round(Convert.ToDouble(tStatistical.totalLineLength) / 1000, 2).ToString();
                        tStatistical.coverLineLength = resultRow["PipeLenth"].ToString() == "" ? "0" : Math.Round(Convert.ToDouble(resultRow["PipeLenth"]) / 1000, 2).ToString();
                        tStatistical.coverRate =
                            Convert.ToString(Math.Round(Convert.ToDouble(tStatistical.coverLineLength) / Convert.ToDouble(tStatistical.totalLineLength) * 100, 2)) + "%";
                    }

                    // Code links the task to the fence records, and 用户ID links the patroller to
                    // the online records.
                    taskCode = DBTool.ToString(resultRow["Code"]);
                    UserId = DBTool.ToString(resultRow["用户ID"]);
                    // The task period is widened to whole days, from 00:00:00 on the start day to
                    // 23:59:59 on the end day. A null StartTime or EndTime makes
                    // Convert.ToDateTime throw, which ends the report in the catch.
                    dateStart = Convert.ToDateTime(resultRow["StartTime"]).ToString("yyyy-MM-dd") + " 00:00:00";
                    dateEnd = Convert.ToDateTime(resultRow["EndTime"]).ToString("yyyy-MM-dd") + " 23:59:59";

                    // Fence records are selected by task code and record date within the widened
                    // period.
                    DataRow[] rows = regionTable.Select(" 任务编号 = '" + taskCode + "' and 记录日期 >= '" + dateStart + "' and 记录日期 <= '" + dateEnd + "'");
                    // Online records are selected by user and date only, so when one patroller has
                    // two tasks with overlapping days, each task includes the same online records
                    // and the summary adds them twice.
                    DataRow[] stayTimeRows = stayTimeTable.Select(" 用户编号 = '" + UserId + "' and 在线日期 >= '" + dateStart + "' and 在线日期 <= '" + dateEnd + "'");
                    double regionTimeLong = 0, regionMileage = 0,stayTimeLong = 0;
                    foreach (DataRow row in rows)
                    {

                        regionTimeLong += Convert.ToDouble(row["区域内时长"]);
                        regionMileage += Convert.ToDouble(row["区域内里程"]);
                    }
                    // Fence time is divided by 3600 and fence mileage by 1000, both rounded to two
                    // decimals: 5400 gives 1.5 and 2500 gives 2.5.
                    tStatistical.regionTimeLong = Math.Round(regionTimeLong / 60 / 60, 2).ToString();
                    tStatistical.regionMileage = Math.Round(regionMileage / 1000, 2).ToString();
                    // Math.Round of zero prints "0", so a task with no fence records, or one whose
                    // total rounds to zero, shows "—".
                    if (tStatistical.regionTimeLong == "" || tStatistical.regionTimeLong == "0")
                    {
                        tStatistical.regionTimeLong = "—";
                    }
                    if (tStatistical.regionMileage == "" || tStatistical.regionMileage == "0")
                    {
                        tStatistical.regionMileage = "—";
                    }

                    foreach (DataRow stayTimeTime in stayTimeRows)
                    {
                        stayTimeLong += Convert.ToDouble(stayTimeTime["在线时长"]);
                    }
                    // Online time is divided by 1000, 60 and 60, so 7200000 becomes 2; a zero
                    // result shows "—".
                    tStatistical.stayTimeLong = Math.Round(stayTimeLong / 1000 / 60/ 60, 2).ToString();
                    if (tStatistical.stayTimeLong == "" || tStatistical.stayTimeLong == "0")
                    {
                        tStatistical.stayTimeLong = "—";
                    }
                    // cruxTotalNum and eqmentTotalNum hold arrived counts and feed the arrived
                    // sums, while cruxNum and equipmentNum feed the total sums.
                    cruxArriveNumSum += Convert.ToInt32(tStatistical.cruxTotalNum == "—" ? "0" : tStatistical.cruxTotalNum);
                    eqmentArriveNumSum += Convert.ToInt32(tStatistical.eqmentTotalNum == "—" ? "0" : tStatistical.eqmentTotalNum);
                    feedbackNumSum += Convert.ToInt32(tStatistical.feedbackNum == "—" ? "0" : tStatistical.feedbackNum);
                    cruxTotalNumSum += Convert.ToInt32(tStatistical.cruxNum == "—" ? "0" : tStatistical.cruxNum);
                    eqmentTotalNumSum += Convert.ToInt32(tStatistical.equipmentNum == "—" ? "0" : tStatistical.equipmentNum);
                    feedbackTotalNumSum += Convert.ToInt32(tStatistical.feedbackTotalNum == "—" ? "0" : tStatistical.feedbackTotalNum);
                    stayTimeLongSum += Convert.ToDouble(tStatistical.stayTimeLong == "—" ? "0" : tStatistical.stayTimeLong);
                    regionTimeLongSum += Convert.ToDouble(tStatistical.regionTimeLong == "—" ? "0" : tStatistical.regionTimeLong);
                    regionMileageSum += Convert.ToDouble(tStatistical.regionMileage == "—" ? "0" : tStatistical.regionMileage);
                    coverLineLengthSum += Convert.ToDouble(tStatistical.coverLineLength == "—" ? "0" : tStatistical.coverLineLength);
                    totalLineLengthSum += Convert.ToDouble(tStatistical.totalLineLength == "—" ? "0" : tStatistical.totalLineLength);

                    sum.infos.Add(tStatistical);
                }

                // Each summary rate divides summed counts, not the average of row rates, and
                // prints "0%" when its base is zero.
                sum.cruxRateSum = cruxTotalNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(cruxArriveNumSum) / Convert.ToDouble(cruxTotalNumSum) * 100, 2)) + "%";
                sum.eqmentRateSum = eqmentTotalNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(eqmentArriveNumSum) / Convert.ToDouble(eqmentTotalNumSum) * 100, 2)) + "%";
                sum.feedbackRateSum = feedbackTotalNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(feedbackNumSum) / Convert.ToDouble(feedbackTotalNumSum) * 100, 2)) + "%";
                sum.coverRateSum = totalLineLengthSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(coverLineLengthSum) / Convert.ToDouble(totalLineLengthSum) * 100, 2)) + "%";
                sum.cruxArriveNumSum = cruxArriveNumSum.ToString();
                sum.eqmentArriveNumSum = eqmentArriveNumSum.ToString();
                sum.feedbackNumSum = feedbackNumSum.ToString();
                sum.cruxTotalNumSum = cruxTotalNumSum.ToString();
                sum.eqmentTotalNumSum = eqmentTotalNumSum.ToString();
                sum.feedbackTotalNumSum = feedbackTotalNumSum.ToString();
                // stayTimeLongSum is written as summed, without the final Math.Round that the
                // other duration and length sums get.
                sum.stayTimeLongSum = stayTimeLongSum.ToString();
                sum.regionTimeLongSum = Math.Round(regionTimeLongSum, 2).ToString();
                sum.regionMileageSum = Math.Round(regionMileageSum, 2).ToString();
                sum.coverLineLengthSum = Math.Round(coverLineLengthSum, 2).ToString();
                sum.totalLineLengthSum = Math.Round(totalLineLengthSum, 2).ToString();
                // The one summary object is added last, so a failure on any row leaves getMe
                // empty.
                ret.getMe.Add(sum);
            }
            catch (Exception e)
            {
                // Only the exception message is returned in say.errMsg.
                ret.say.errMsg = e.Message;
                return ret;
            }

            return ret;
        }
        /// <summary>
        /// 巡线员工作统计
        /// </summary>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static DataTable DgPersonnelWork(string station, string dateFrom, string dateTo)
        {
            // Three subqueries are built as text (reported events, covered pipe length and online
            // totals) and joined into one final statement.
            string msg = "", sql = "",sql2= "",sqlComb="";
            //获取事件列表
            //获取上报事件数统计
            sqlComb = @"select distinct groups.名称 as 站点,users.名称 as 巡线员,(select count(*) as 上报事件数 from (";
            // Event configuration rows with 是否发起 0 or 2 and 是否上报 1 name the tables whose reported
            // events are counted.
            sql = @"select 事件主表,事件名称 
                      from 工单事件配置表
                        where (是否发起 = 0 or 是否发起 = 2) and 是否上报 = 1";
            DataTable eventList = DatabaseHelper.Instance.ExecuteDataTable(sql, out msg);
            if (eventList == null || !string.IsNullOrEmpty(msg))
            {
                throw new Exception(msg);
            }
            // Builds a UNION ALL of the same three columns over each configured table; the
            // separator is added only when another table follows, so the text ends with the last
            // FROM or WHERE.
            sql = "select 事件名称,上报人名称,上报时间";
            for (int i = 0; i < eventList.Rows.Count; i++)
            {
                DataRow row = eventList.Rows[i];
                sql += " from " + row["事件主表"].ToString();


                // When EventMethod.IsMultEventCommonTable returns true, each branch also filters
                // on its own 事件名称, so a table listed for several events gives each event only its
                // own rows.
                if (EventMethod.IsMultEventCommonTable())
                {
                    sql += " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                }

                if (i + 1 >= eventList.Rows.Count)
                    break;
                sql += " union all select 事件名称,上报人名称,上报时间";
            }
            // The join with 工单事件配置表 keeps only events whose names are configured; the trailing
            // "where" is completed by the optional date clause and the name match below.
            sqlComb += string.Format(@"select distinct T .*  
                                              from ({0}) T join 工单事件配置表 
                                                on T.事件名称=工单事件配置表.事件名称)A where ", sql);
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateFrm = DateTime.MinValue, dateTo1 = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dateFrm);
                DateTime.TryParse(dateTo, out dateTo1);
                // Moving dateTo to the next midnight and comparing with "<" makes the last day
                // inclusive: a range ending on day D covers everything before D+1 00:00.
                dateTo1 = dateTo1.AddDays(1);

                // The date clause ends with "and" so that the name condition appended next
                // completes it; without dates, the WHERE starts with the name condition.
                sqlComb += string.Format(@" A.上报时间 >= '{0}' and A.上报时间< '{1}' and", dateFrm.ToString(), dateTo1.ToString());
            }
            // The count is a correlated subquery that matches events to users by display name
            // (上报人名称 = users.名称), not by user ID.
            sqlComb += @" A.上报人名称 = users.名称 group by A.上报人名称) as 上报事件数
                                 from FLOW_USERS users join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                   join FLOW_GROUPS groups on groups.机构ID = roles.机构ID                                         
                                     where  groups.类型 = 2  ";
            // The event part takes the same station filter as the other two parts, so all three
            // join on the same station groups.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlComb += string.Format(" and groups.名称 = '{0}'", EscapeSqlText(station));
            }
            else
            {
                sqlComb += " and groups.名称 like '站点[_]%' ";
            }

            //获取任务到位统计
            sql = @"select p.ArriveMan,SUM(p.Lenth) as 覆盖管线长度 from CIV_PATROL_TASK_point p
                    left join CIV_PATROL_TASK B on p.TaskID = B.ID
                    where B.UserNames != '' and B.IsExist = 1 ";
            // Only arrived points (IsArrive = 1) of Type 2 on tasks with IsExist = 1 are summed
            // per ArriveMan, using the same next-midnight upper bound.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateFrm = DateTime.MinValue, dateTo1 = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dateFrm);
                DateTime.TryParse(dateTo, out dateTo1);
                dateTo1 = dateTo1.AddDays(1);

                sql += string.Format(" and p.ArriveTime >= '{0}' and p.ArriveTime<'{1}'", dateFrm.ToString(), dateTo1.ToString());
            }

            sql += @" and p.Type=2 and p.IsArrive = 1 
                       group by p.ArriveMan";
            sql2 = "";
            // ArriveMan is joined to FLOW_USERS by user ID and then to the station groups, giving
            // station, patroller name and covered length per row.
            sql2 = string.Format(@"select groups.名称 as 站点,users.名称 as 巡线员,T.覆盖管线长度 from 
                                                  ({0}) T left join FLOW_USERS users on T.ArriveMan = users.用户ID
                                                  join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                                  join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                                  where groups.类型 = 2", sql);
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql2 += string.Format(" and groups.名称 = '{0}'", EscapeSqlText(station));
            }
            else
            {
                sql2 += " and groups.名称 like '站点[_]%'";
            }

            //获取在线统计
            string stayTime = "";
            // 有效时长 and 有效里程 are cast to bigint before SUM, so the per-user totals are added in
            // 64-bit arithmetic.
            stayTime = "select groups.名称 as 站点,users.名称 as 巡线员,SUM(cast(有效时长 as bigint)) as 累计在线时长,SUM(cast(有效里程 as bigint)) as 累计在线里程 " +
                "                         from PATROLSTATISTICS online " +
                "                         left join FLOW_USERS users on online.用户编号 = users.用户ID\r\n                                         join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID\r\n                                         join FLOW_GROUPS groups on groups.机构ID = roles.机构ID\r\n                                         where groups.类型 = 2 ";
            if (!string.IsNullOrWhiteSpace(station))
                stayTime += " and groups.名称 = '" + EscapeSqlText(station) + "'";
            else
                stayTime += " and groups.名称 like '站点[_]%'";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrm = DateTime.MinValue, dtTo1 = DateTime.MinValue;
                DateTime.TryParse(dateFrom, out dtFrm);
                DateTime.TryParse(dateTo, out dtTo1);
                dtTo1 = dtTo1.AddDays(1);
                // The online date range uses the same inclusive last day via the next midnight.
                stayTime += " and online.在线日期 >= '" + dtFrm.ToString() + "' and online.在线日期 < '" + dtTo1.ToString() + "'";
            }
            // Grouping by user ID, name and station gives one row per user and station group.
            stayTime += " group by online.用户编号,users.名称,groups.名称";
            DataTable resultTable = new DataTable();
            // The online totals drive the result: a patroller with no PATROLSTATISTICS rows in
            // range is absent even with events or covered length, while missing event or length
            // data leaves nulls. All joins match on station and patroller name.
            string comb = string.Format(@"select onlineSum.*,eventCount.上报事件数, coverLength.覆盖管线长度 
                                                from ({0}) onlineSum left join ({1}) eventCount on onlineSum.站点 = eventCount.站点 and onlineSum.巡线员 = eventCount.巡线员                                                                                            
                                                left join ({2}) coverLength on onlineSum.站点 = coverLength.站点 and onlineSum.巡线员 = coverLength.巡线员                                              
                                                order by onlineSum.巡线员", stayTime, sqlComb, sql2);
            resultTable = DatabaseHelper.Instance.ExecuteDataTable(comb, out msg);
            // A failed query gives the caller null rather than an exception or a message, so
            // callers must check for null.
            if (resultTable == null || msg != "")
            {
                msg = @"EX1004:获取'PersonnelWork'数据失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            return resultTable;
        }

    }
}
