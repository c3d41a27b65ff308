/*
 * Builds several patrol statistics reports by composing SQL text, running it through
 * DatabaseHelper.Instance and mapping the returned DataTable rows onto report entities. Each
 * report has two parts. A query method returns the raw table, and a report method turns empty
 * cells into 0, scales lengths and durations, and computes percentages. The export methods pass
 * the same raw table to ExportOper.Export2Excel, and the V1 variants repackage its out values and
 * result string into a ResultsEx. Station filtering follows one pattern throughout: a named
 * station must match the user's group name, and the task queries also require it in the task's
 * Station list. Without a station, every group whose name starts with 站点_ qualifies, optionally
 * narrowed to the stations FetchPlanStationList returns for a UserID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Data;
using Robot;
using MapGISCitySvr_Patrol_Standard.Entity;
using MapGISCitySvr_Patrol_Standard.Util;
using TelnoDex;


namespace MapGISCitySvr_Patrol_Standard.Module
{
    public partial class MyPlan
    {
        #region 任务统计报表
        /// <summary>
        /// Turns each row of the table DgPersonnelWork returns into a PersonnelWork, so that table
        /// must supply 站点, 巡线员, 上报事件数, 覆盖管线长度, 累计在线时长 and 累计在线里程. Any numeric cell whose text is
        /// empty, which includes DBNull, becomes 0, except coverage, which becomes a dash.
        /// </summary>
        public static ResultsEx<PersonnelWork> DgPersonnelWorkReport(string station,string dateFrom, string dateTo)
        {
            ResultsEx<PersonnelWork> me = new ResultsEx<PersonnelWork>();
            //根据站点查询统计人员工作状态
            DataTable dtPersonnelWork = DgPersonnelWork(station, dateFrom, dateTo);
            //获取站点下用户列表
            List<PersonnelWork> personnelWorks = new List<PersonnelWork>();
            foreach (DataRow row in dtPersonnelWork.Rows)
            {
                PersonnelWork personnelWork = new PersonnelWork();
                personnelWork.stationName = row["站点"].ToString();
                personnelWork.userName = row["巡线员"].ToString();
                personnelWork.reportIncidentNum = (row["上报事件数"].ToString() == "") ? 0 : Convert.ToInt32(row["上报事件数"]);
                // Coverage is divided by 1000, rounded to two places and kept as text: 15678
                // becomes "15.68". An empty cell shows "—" instead of a number.
                personnelWork.coverLineLength = (row["覆盖管线长度"].ToString() == "") ? "—" : Math.Round(Convert.ToDouble(row["覆盖管线长度"]) / 1000, 2).ToString();
                // Divides by 3,600,000 and rounds to two places: 9,000,000 gives 2.5.
                personnelWork.onLineTimeSum = (row["累计在线时长"].ToString() == "") ? 0 : Math.Round(Convert.ToDouble(row["累计在线时长"]) / (3600 * 1000), 2);
                // Divides by 1,000,000 and rounds to two places: 4,250,000 gives 4.25.
                personnelWork.onLineRoadSum = (row["累计在线里程"].ToString() == "") ? 0 : Math.Round(Convert.ToDouble(row["累计在线里程"]) / (1000 * 1000), 2);
                // Per-day figures need both bounds; with either one missing, the per-day values
                // simply equal the totals.
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime from = new DateTime();
                    DateTime to = new DateTime();
                    // If TryParse cannot read a string, it sets the out value to default, so that
                    // bound becomes DateTime.MinValue.
                    DateTime.TryParse(dateFrom, out from);
                    DateTime.TryParse(dateTo, out to);
                    // Adding one day makes dateTo inclusive, so the divisor is the number of
                    // calendar days covered. The same date in both gives 1 day, and a sum of 10
                    // over a five-day span gives 2 per day.
                    to = to.AddDays(1);
                    personnelWork.onLineTimeDaySum = Math.Round(personnelWork.onLineTimeSum / (to - from).Days, 2);
                    personnelWork.onLineRoadDaySum = Math.Round(personnelWork.onLineRoadSum / (to - from).Days, 2);
                }
                else
                {
                    personnelWork.onLineTimeDaySum = personnelWork.onLineTimeSum;
                    personnelWork.onLineRoadDaySum = personnelWork.onLineRoadSum;
                }

                personnelWorks.Add(personnelWork);
            }
            // Assigning replaces getMe with the new list, so the result holds one entry per table
            // row, in table order.
            me.getMe = personnelWorks;
            return me;
        }
        //导出人员工作量报表
        public static string DgExportPersonnelWorkReport(string station, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            DataTable dtExport = DgPersonnelWork(station, dateFrom, dateTo);
            return ExportOper.Export2Excel(dtExport, "人员工作量报表", out statusCode, out errMsg);
        }
        /// <summary>
        /// Adapts the out-parameter export to the ResultsEx shape: status code and error text go
        /// into say, and the returned string is added to getMe.
        /// </summary>
        public static ResultsEx<string> DgExportPersonnelWorkReportV1(string station, string dateFrom, string dateTo)
        {
            ResultsEx<string> re = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string result = DgExportPersonnelWorkReport(station, dateFrom, dateTo, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(result);
            return re;
        }
        #endregion

        #region 巡线统计报表
        //查询任务统计
        public static DataTable DgTaskStatistical(string station, string dateFrom, string dateTo)
        {
            // Three queries are composed as text and joined once at the end. sql_where lists each
            // task per patroller, sql_Coverage sums arrived line length per task, and sql_Temp1
            // attaches station and patroller to those sums so they can be matched back.
            string errMsg = "";                //执行查询方法后，错误信息
            string sql_Coverage = "";          //任务统计覆盖管线长度条件
            string sql_where;                  //任务统计表--查询条件
            // A patroller is matched to a task by finding ',name,' inside UserNames, so names
            // there must be wrapped in commas. A task naming several users yields one row per
            // user, and a user in several qualifying groups yields one row per group.
            sql_where = @"select distinct groups.名称 as 站点,users.名称 as 巡线员
                         ,task.ID,task.Name,task.UserNames,task.StartTime,task.EndTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth
                        from CIV_PATROL_TASK task
                        join FLOW_USERS users on task.UserNames like '%,' + users.名称 + ',%'
                        join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                        where  task.UserNames != '' and task.IsExist =1
                        and groups.类型 = 2";
            //查询条件：根据查询站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // A chosen station must equal the user's group name and also appear in the task's
                // comma-wrapped Station list. Single quotes are doubled so the name stays inside
                // the SQL string literal.
                sql_where += string.Format(" and groups.名称 = '{0}' and task.Station like '%,{0},%'", station.Replace("'", "''"));
            }
            else
            {
                // Without a station, any group whose name starts with 站点_ qualifies. The brackets
                // make the underscore literal in a SQL Server LIKE pattern rather than a
                // single-character wildcard.
                sql_where += " and groups.名称 like '站点[_]%'";
            }
            //查询条件：根据查询开始时间，结束时间
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime to = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                // With the extra day, the window is dateFrom up to but excluding dateTo plus one
                // day. A task is kept when it starts inside the window, ends inside it, or starts
                // before it and ends at or after its end; that is, whenever the task overlaps the
                // chosen days.
                to = to.AddDays(1);
                sql_where += string.Format(@" and ((task.StartTime >= '{0}' and task.StartTime<'{1}')
                                                       or (task.EndTime >= '{0}' and task.EndTime < '{1}')
                                                       or (task.StartTime < '{0}' and task.EndTime >= '{1}'))",from.ToString(),to.ToString());
            }
            //任务统计覆盖管线长度
            sql_Coverage = @"select distinct taskID,SUM(Lenth) as 覆盖管线长度 from CIV_PATROL_TASK_point p
                     right join CIV_PATROL_TASK B on p.TaskID = B.ID
                      where B.IsExist = 1 and B.UserNames != ''";
            // The coverage subquery repeats the same overlap window on the task table, so its sums
            // cover the same tasks as the listing.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime();
                DateTime to = new DateTime();
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql_Coverage += string.Format(@" and ((B.StartTime >= '{0}' and B.StartTime<'{1}')
                                                       or (B.EndTime >= '{0}' and B.EndTime < '{1}')
                                                       or (B.StartTime < '{0}' and B.EndTime >= '{1}'))", from.ToString(), to.ToString());
            }
            // Only points with Type 2 and IsArrive 1 add their Lenth to the sum for their TaskID.
            sql_Coverage += @" and p.Type=2 and p.IsArrive = 1
                     group by TaskID ";
            string sql_Temp1 = "";             //任务统计覆盖管线长度联合查询语句
            // Derives station and patroller for each summed task with the same comma-wrapped name
            // join, so the final join can match on station, patroller and task ID together.
            sql_Temp1 = string.Format(@"select distinct T.*,users.名称 as 巡线员,groups.名称 as 站点 
                                                  from ({0}) T left join CIV_PATROL_TASK  task on T.TaskID = task.ID
                                                   join FLOW_USERS users on task.userNames like '%,'+users.名称 + ',%'
                                                   join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                                                   join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                                                   where groups.类型 = 2 and task.IsExist = 1", sql_Coverage);
            //根据站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station filter is repeated so the coverage rows carry the same station
                // restriction as the listing.
                sql_Temp1 += string.Format(" and groups.名称 = '{0}' and task.Station like '%,{0},%'", station.Replace("'", "''"));
            }
            else
            {
                sql_Temp1 += " and groups.名称 like '站点[_]%'";
            }
            // The left join keeps tasks that have no arrived points; their 覆盖管线长度 is NULL, which
            // DgTaskStatisticalReport shows as "0". Rows come back ordered by patroller.
            string sql = string.Format(@"select distinct task_info.*,coverLength.覆盖管线长度 
                                                         from ({0}) task_info left join ({1}) coverLength on task_info.站点 = coverLength.站点 and task_info.巡线员 = coverLength.巡线员 and task_info.ID = coverLength.TaskID
                                                         order by task_info.巡线员", sql_where, sql_Temp1);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or non-empty error text makes the method return null instead of a
            // table.
            if (dt == null || errMsg != "")
            {
                errMsg = "EX1004:获取数据失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            return dt;
        }

        //获取任务统计列表
        public static ResultsEx<TaskStatistical> DgTaskStatisticalReport(string station, string dateFrom, string dateTo)
        {
            // Maps each task row to a TaskStatistical. Lengths are divided by 1000, and the
            // coverage percentage is computed from the already rounded text values.
            ResultsEx<TaskStatistical> me = new ResultsEx<TaskStatistical>();
            //根据站点查询任务统计
            DataTable dtTaskStatistical = DgTaskStatistical(station, dateFrom, dateTo);
            List<TaskStatistical> taskStatisticals = new List<TaskStatistical>();
            foreach (DataRow row in dtTaskStatistical.Rows)
            {
                TaskStatistical taskStatistical = new TaskStatistical();
                taskStatistical.stationName = row["站点"].ToString();
                taskStatistical.userName = row["巡线员"].ToString();
                taskStatistical.taskName = row["Name"].ToString();
                taskStatistical.startTime = row["StartTime"].ToString();
                taskStatistical.endTime = row["EndTime"].ToString();
                taskStatistical.cycle = row["CycleName"].ToString();
                // FilterName is stored with outer commas, which the LIKE '%,x,%' filters elsewhere
                // rely on; those commas are trimmed for display, so ",a,b," shows as "a,b".
                taskStatistical.equipment = row["FilterName"].ToString().Trim(',');
                taskStatistical.coverLineLength = (row["覆盖管线长度"].ToString() == "") ? "0" : Math.Round(Convert.ToDouble(row["覆盖管线长度"]) / 1000, 2).ToString();
                taskStatistical.totalLineLength = (row["TotalLenth"].ToString() == "") ? "0" : Math.Round(Convert.ToDouble(row["TotalLenth"]) / 1000, 2).ToString();
                // The test is on the rounded text, so a length of 4 gives 0.004, rounds to "0" and
                // yields a 0% rate; this also avoids dividing by zero.
                if (taskStatistical.coverLineLength == "0" || taskStatistical.totalLineLength == "0")
                {
                    taskStatistical.coverRate = "0%";
                }
                else
                {
                    // Example: coverage 1234 and total 5000 become "1.23" and "5", so the rate is
                    // 1.23 / 5 * 100 = 24.6, shown as "24.6%".
                    taskStatistical.coverRate = Convert.ToString(Math.Round(Convert.ToDouble(taskStatistical.coverLineLength) / Convert.ToDouble(taskStatistical.totalLineLength) * 100, 2)) + "%";
                }

                taskStatisticals.Add(taskStatistical);
            }

            me.getMe = taskStatisticals;
            return me;
        }
        //导出任务统计报表
        public static string DgExportTaskStatisticalReport(string station, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // As with the personnel export, Export2Excel receives the raw DgTaskStatistical table,
            // and its out values replace these defaults.
            statusCode = "0000";
            errMsg = "";
            DataTable dtExport = DgTaskStatistical(station, dateFrom, dateTo);
            return ExportOper.Export2Excel(dtExport, "任务统计报表", out statusCode, out errMsg);
        }
        /// <summary>
        /// Same repackaging as the personnel V1 export: status and error go to say, and the
        /// returned string is added to getMe.
        /// </summary>
        public static ResultsEx<string> DgExportTaskStatisticalReportV1(string station, string dateFrom, string dateTo)
        {
            ResultsEx<string> re = new ResultsEx<string>();
            string statusCode = "";
            string errMsg = "";
            string result = DgExportTaskStatisticalReport(station, dateFrom, dateTo, out statusCode, out errMsg);
            re.say.statusCode = statusCode;
            re.say.errMsg = errMsg;
            re.getMe.Add(result);
            return re;
        }
        #endregion

        #region 阀门巡线报表
        //查询任务情况
        public static DataTable TaskCondition(string station, string type, string dateFrom, string dateTo,string UserID = "")
        {
            // Builds a base set, sqlLastWhere, of group name, user ID, patroller and task ID rows.
            // Each aggregate embeds that base set as a subquery, so every filter on the base set
            // also limits the counts. The final query left-joins the aggregates to the base set
            // and sums them per station and patroller.
            string errMsg = "";
            string sqlLastWhere = @"select distinct groups.名称,users.用户ID,users.名称 as 巡线员,task.ID
                        from CIV_PATROL_TASK task
                        join FLOW_USERS users on task.UserNames like '%,' + users.名称 + ',%'
                        join FLOW_USER_ROLE roles on users.用户ID = roles.用户ID
                        join FLOW_GROUPS groups on roles.机构ID = groups.机构ID
                        where task.UserNames != '' and task.IsExist =1
                        and groups.类型 = 2 ";
            //根据站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                sqlLastWhere += string.Format(" and groups.名称 = '{0}' and task.Station like '%,{0},%'", station.Replace("'", "''"));
            }
            else
            {
                sqlLastWhere += " and groups.名称 like '站点[_]%'";

                // UserID narrowing applies only when no station is given: each name from
                // FetchPlanStationList adds an OR'd LIKE '%name%' test on the group name.
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    var stationList = FetchPlanStationList(UserID);
                    // Starting with 1=0 lets every station be appended with "or". If the list is
                    // empty or holds only empty names, the clause stays false and no rows match.
                    sqlLastWhere += " and (1=0";
                    foreach (string tmp in stationList.getMe)
                    {
                        if (string.IsNullOrEmpty(tmp)) continue;
                        sqlLastWhere += " or groups.名称 like '%" + tmp.Replace("'", "''") + "%'";
                    }
                    sqlLastWhere += ")";
                }
            }

            //根据类型
            if (!string.IsNullOrWhiteSpace(type))
            {
                // type must match one whole comma-wrapped entry of FilterName, so "x" matches
                // ",a,x," but not ",ax,".
                sqlLastWhere += string.Format(" and task.FilterName like '%,{0},%'", type.Replace("'", "''"));
            }

            //根据时间段
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // Unlike the task statistics window, this keeps only tasks lying wholly between
                // the two strings as given, with no extra day added.
                sqlLastWhere += string.Format(" and (task.StartTime >= '{0}' and task.EndTime <= '{1}')", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            //巡检覆盖设备数
            string filterSumWhere = "";
            if (!string.IsNullOrWhiteSpace(type))
            {
                // With the filter n2.Type = 1, each summed row contributes 1, so filterNum counts
                // the task's Type 1 points. When type is given, only points whose LayerName equals
                // it are counted.
                filterSumWhere = string.Format(@"select distinct TaskID,SUM(type) as filterNum from ({0}) n1  left join  CIV_PATROL_TASK_POINT n2 on  n1.ID = n2.TaskID
                                      where  n2.Type = 1 and n2.LayerName = '{1}'
                                      group by n2.TaskID", sqlLastWhere, type.Replace("'", "''"));
            }
            else
            {
                filterSumWhere = string.Format(@"select distinct TaskID,SUM(type) as filterNum from ({0}) n1  left join  CIV_PATROL_TASK_POINT n2 on  n1.ID = n2.TaskID
                                      where  n2.Type = 1
                                      group by n2.TaskID", sqlLastWhere);
            }
            //巡检计划实际到位数
            string arriveManNumWhere = "";
            if (!string.IsNullOrWhiteSpace(type))
            {
                // Arrivals are counted per task and per arriving user, joined to the base set on
                // user ID, so each patroller is credited only with the points recorded under their
                // own ID.
                arriveManNumWhere = string.Format(@"select distinct TaskID,ArriveMan,SUM(IsArrive) as ArriveManNum from CIV_PATROL_TASK_POINT p right join ({0}) B on p.TaskID = B.ID and p.ArriveMan = B.用户ID
                                                where p.type=1 and p.IsArrive=1 and p.LayerName = '{1}'", sqlLastWhere, type.Replace("'", "''"));
            }
            else
            {
                arriveManNumWhere = string.Format(@"select distinct TaskID,ArriveMan,SUM(IsArrive) as ArriveManNum from CIV_PATROL_TASK_POINT p right join ({0}) B on p.TaskID = B.ID and p.ArriveMan = B.用户ID
                                                where p.type=1 and p.IsArrive=1", sqlLastWhere);
            }
            // Here the date bounds apply to ArriveTime itself and are inclusive at both ends.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                arriveManNumWhere += string.Format(" and p.ArriveTime >= '{0}' and p.ArriveTime <= '{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            arriveManNumWhere += @" group by TaskID,ArriveMan";

            //巡检计划实际反馈数
            string feedbackManNumWhere = "";
            if (!string.IsNullOrWhiteSpace(type))
            {
                // Feedback counts mirror the arrival counts, keyed by FeedbackMan and filtered on
                // IsFeedback, with the dates applied to FeedbackTime.
                feedbackManNumWhere = string.Format(@"select distinct TaskID,FeedbackMan,SUM(IsFeedback) as FeedbackManNum from CIV_PATROL_TASK_point f right join ({0}) B on f.TaskID = B.ID and f.FeedbackMan = B.用户ID
                                                      where  f.type=1 and f.IsFeedback = 1 and f.LayerName = '{1}'", sqlLastWhere, type.Replace("'", "''"));
            }
            else
            {
                feedbackManNumWhere = string.Format(@"select distinct TaskID,FeedbackMan,SUM(IsFeedback) as FeedbackManNum from CIV_PATROL_TASK_point f right join ({0}) B on f.TaskID = B.ID and f.FeedbackMan = B.用户ID
                                                      where  f.type=1 and f.IsFeedback = 1", sqlLastWhere);
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                feedbackManNumWhere += string.Format("and f.FeedbackTime >= '{0}' and f.FeedbackTime <= '{1}'", dateFrom.Replace("'", "''"), dateTo.Replace("'", "''"));
            }
            feedbackManNumWhere += " group by TaskID,FeedbackMan";
            //巡检计划实际反馈异常数
            string feedbackErrorWhere = "";
            // The error count is built only for type 阀门. Its feedback table name is read from
            // 工单设备反馈配置表, and only the first returned row is used.
            if (!string.IsNullOrWhiteSpace(type) && type == "阀门")//根据图层名查询反馈异常数，反馈异常为阀门不完好,反馈表有井下水情。
            {
                //获取图层对应反馈表
                string feedbackTableSql = string.Format(@"select distinct 反馈表名 from 工单设备反馈配置表 where 图层名称='{0}'", type);
                DataTable dtFeedbackTable = DatabaseHelper.Instance.ExecuteDataTable(feedbackTableSql, out errMsg);
                // Unlike the other failures in this method, a failed configuration lookup throws
                // with the database error text instead of returning null.
                if (dtFeedbackTable == null || errMsg != "")
                    throw new Exception(errMsg);
                // If no table is configured, feedbackErrorWhere stays empty and the four-column
                // query below is used instead.
                if (dtFeedbackTable.Rows.Count != 0)
                {
                    string feedbackTable = dtFeedbackTable.Rows[0]["反馈表名"].ToString();
                    // Counts, per task and feedback user, the feedback records whose joined row in
                    // the configured table has 阀井是否完好 equal to '否'.
                    feedbackErrorWhere = string.Format(@"select distinct TaskID,FeedbackMan,COUNT(*) as 反馈异常数 from 
                                                         (select TaskID,FeedbackMan,FeedbackID from CIV_PATROL_TASK_point f right join ({0}) B on f.TaskID = B.ID and f.FeedbackMan = B.用户ID
                                                          where f.type=1 and f.IsFeedback = 1 and f.LayerName = '{1}') T1 
                                                          left join {2} T2 on T1.FeedbackID = T2.ID 
                                                          where 阀井是否完好 = '否' group by  TaskID,FeedbackMan",sqlLastWhere,type,feedbackTable);
                }
            }

            DataTable dt = new DataTable();
            string sql = "";
            // This five-way query adds a 反馈异常数 column, which TaskConditionReport checks for before
            // reading.
            if (!string.IsNullOrWhiteSpace(type) && type == "阀门" && feedbackErrorWhere != "")
            {
                sql = string.Format(@" select t1.名称 as 站点, t1.巡线员,SUM(filterNum) as 设备数,SUM(ArriveManNum) as 到位数,SUM(FeedbackManNum) as 反馈数,SUM(反馈异常数) as  反馈异常数
                                        from ({0}) t1 left join ({1}) t2 on t1.ID = t2.TaskID
                                        left join ({2}) t3 on t1.ID = t3.TaskID and t1.用户ID = t3.ArriveMan
                                        left join ({3}) t4 on t1.ID = t4.TaskID and t1.用户ID = t4.FeedbackMan
                                        left join ({4}) t5 on t1.ID = t5.TaskID and t1.用户ID = t5.FeedbackMan group by t1.名称,t1.巡线员", sqlLastWhere, filterSumWhere, arriveManNumWhere, feedbackManNumWhere, feedbackErrorWhere);

            }
            else
            {
                // Left joins keep every base-set row. An unmatched aggregate is NULL, and SUM over
                // only NULLs is NULL, which the report reads as 0.
                sql = string.Format(@" select t1.名称 as 站点, t1.巡线员,SUM(filterNum) as 设备数,SUM(ArriveManNum) as 到位数,SUM(FeedbackManNum) as 反馈数 
                                        from ({0}) t1 left join ({1}) t2 on t1.ID = t2.TaskID
                                        left join ({2}) t3 on t1.ID = t3.TaskID and t1.用户ID = t3.ArriveMan
                                        left join ({3}) t4 on t1.ID = t4.TaskID and t1.用户ID = t4.FeedbackMan group by t1.名称,t1.巡线员", sqlLastWhere, filterSumWhere, arriveManNumWhere, feedbackManNumWhere);

            }
            

            dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Failure returns null rather than throwing.
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                errMsg = "EX1004:获取'TaskCondition'数据失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            return dt;
        }
        //获取阀门巡线报表
        public static ResultsEx<TaskConditionReport> TaskConditionReport(string station, string type, string dateFrom, string dateTo, string UserID = "")
        {
            // Converts each station-and-patroller row into a TaskCondition and accumulates totals
            // across all rows. The single TaskConditionReport added to getMe carries both the
            // detail list and the overall rates.
            string errMsg = "";
            ResultsEx<TaskConditionReport> me = new ResultsEx<TaskConditionReport>();
            TaskConditionReport taskCondition = new TaskConditionReport();
            DataTable dt = TaskCondition(station, type, dateFrom, dateTo, UserID);
            int filterTotalNum = 0;
            int arriveTotalNum = 0;
            int feedbackTotalNum = 0;
            int feedbackErrorTotalNum = 0;
            int eventFinishTotalNum = 0;
            double totalSum = 0;
            foreach (DataRow dr in dt.Rows)
            {
                TaskCondition taskConditionMany = new TaskCondition();
                taskConditionMany.companyName = dr["站点"].ToString();
                taskConditionMany.userName = dr["巡线员"].ToString();
                taskConditionMany.filterNum = (dr["设备数"].ToString() == "") ? 0 : Convert.ToInt32(dr["设备数"]);
                taskConditionMany.arriveNum = (dr["到位数"].ToString() == "") ? 0 : Convert.ToInt32(dr["到位数"]);
                taskConditionMany.feedbackNum = (dr["反馈数"].ToString() == "") ? 0 : Convert.ToInt32(dr["反馈数"]);
                // A zero device count gives 0% for both rates instead of dividing by zero.
                if (taskConditionMany.filterNum == 0)
                {
                    taskConditionMany.arriveRate = "0%";
                    taskConditionMany.feedbackRate = "0%";
                }
                else
                {
                    // Example: 3 arrivals out of 8 devices gives 3 / 8 * 100 = 37.5, shown as
                    // "37.5%".
                    taskConditionMany.arriveRate = Convert.ToString(Math.Round((double)taskConditionMany.arriveNum / (taskConditionMany.filterNum * 1.0) * 100, 2)) + "%";
                    taskConditionMany.feedbackRate = Convert.ToString(Math.Round((double)taskConditionMany.feedbackNum / (taskConditionMany.filterNum * 1.0) * 100, 2)) + "%";
                }

                // The error count is read only when the table actually has the column, which
                // happens for type 阀门 with a configured feedback table.
                if (!string.IsNullOrWhiteSpace(type) && type == "阀门" && dt.Columns.Contains("反馈异常数"))
                {
                    taskConditionMany.feedbackErrorNum = (dr["反馈异常数"].ToString() == "") ? 0 : Convert.ToInt32(dr["反馈异常数"]);
                }

                // Totals are summed from the already zero-filled row values, so empty cells count
                // as 0.
                filterTotalNum = filterTotalNum + taskConditionMany.filterNum;
                arriveTotalNum = arriveTotalNum + taskConditionMany.arriveNum;
                feedbackTotalNum = feedbackTotalNum + taskConditionMany.feedbackNum;
                feedbackErrorTotalNum = feedbackErrorTotalNum + taskConditionMany.feedbackErrorNum;
                eventFinishTotalNum = eventFinishTotalNum + taskConditionMany.eventFinishNum;

                taskCondition.TaskCondition.Add(taskConditionMany);
            }
            taskCondition.filterTotalNum = filterTotalNum;
            taskCondition.arriveTotalNum = arriveTotalNum;
            taskCondition.totalSum = totalSum;
            taskCondition.feedbackTotalNum = feedbackTotalNum;
            // Overall rates come from the totals, not from averaging row rates: rows of 2/4 and
            // 6/6 give 8/10 = 80%, not the 75% average.
            if (filterTotalNum == 0)
            {
                taskCondition.arriveTotalRate = "0%";
                taskCondition.feedbackTotalRate = "0%";
            }
            else
            {
                taskCondition.arriveTotalRate = Convert.ToString(Math.Round((double)arriveTotalNum / (filterTotalNum * 1.0) * 100, 2)) + "%";
                taskCondition.feedbackTotalRate = Convert.ToString(Math.Round((double)feedbackTotalNum / (filterTotalNum * 1.0) * 100, 2)) + "%";
            }
          
            taskCondition.feedbackErrorTotalNum = feedbackErrorTotalNum;
            taskCondition.eventFinishTotalNum = eventFinishTotalNum;

            me.getMe.Add(taskCondition);
            return me;
        }
        #endregion
        #region GPS巡线报表
        //获取GPS巡线报表信息
        public static ResultsEx<GPSReport> GetGPSReportInfos(string station, string dateFrom, string UserID = "", string patroler = "")
        {
            // Builds one query text, sql_patrloMan, that pairs station users (a) with their
            // statistics rows (b). It is run once for the detail rows and reused as a subquery for
            // the online count and sums and for the total count, so all three see identical
            // filters.
            string errMsg = "";
            ResultsEx<GPSReport> me = new ResultsEx<GPSReport>();
            GPSReport gpsreport = new GPSReport();
            //获取巡检员列表
            string sql_patrloMan = @"SELECT rid = row_number () OVER (ORDER BY a.[用户ID] ASC), *, 
                                    CASE WHEN b.在线时长 =0 THEN '否' ELSE '是' END 是否上线 FROM 
                                    ( SELECT DISTINCT users.[用户ID], groups.[名称] 站点名称,users.[名称] 姓名 FROM FLOW_USERS users LEFT JOIN FLOW_USER_ROLE role 
                                    ON users.[用户ID] = role.[用户ID] LEFT JOIN FLOW_GROUPS groups ON role.[机构ID] = groups.[机构ID] 
                                    WHERE groups.[类型] = 2";
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql_patrloMan += string.Format(" and groups.[名称] = '{0}'", station.Replace("'", "''"));
            }
            else
            {
                // Without a station, the same 站点_ prefix and optional UserID narrowing as in
                // TaskCondition apply; the 1=0 seed keeps an empty station list from matching
                // anything.
                sql_patrloMan += " and groups.名称 like '站点[_]%'";

                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    var stationList = FetchPlanStationList(UserID);
                    sql_patrloMan += " and (1=0";
                    foreach (string tmp in stationList.getMe)
                    {
                        if (string.IsNullOrEmpty(tmp)) continue;
                        sql_patrloMan += " or groups.名称 like '%" + tmp.Replace("'", "''") + "%'";
                    }
                    sql_patrloMan += ")";
                }
            }

            if (!string.IsNullOrWhiteSpace(patroler))
            {
                // patroler is a substring match on the user name, with quotes doubled.
                sql_patrloMan += " and users.名称 like '%" + patroler.Replace("'", "''") + "%'";
            }
            // Part b reads PATROLSTATISTICS and divides 有效时长 by 3,600,000 and 有效里程 by 1,000,000 as
            // DECIMAL(18,2), so 5,400,000 becomes 1.50. CONVERT style 108 yields hh:mi:ss and
            // style 111 yields yyyy/mm/dd.
            sql_patrloMan += @" ) a 
                                    JOIN  ( SELECT * FROM ( SELECT pt.*, 
                                    CONVERT ( DECIMAL (18, 2), (pt.有效时长 + 0.0) / 3600000 ) AS 时长,CONVERT ( DECIMAL (18, 2), (pt.有效里程 + 0.0) / 1000000 ) AS 里程,
                                    fr.[名称], ev.[事件数量], CONVERT ( VARCHAR (20), 登录时间, 108 ) 上线时间, CONVERT ( VARCHAR (20), 登出时间, 108 ) 下线时间, 
                                    CONVERT ( VARCHAR (20), 在线日期, 111 ) 日期 FROM PATROLSTATISTICS pt 
                                    LEFT JOIN FLOW_USERS fr ON pt.[用户编号] = fr.[用户ID] 
                                    LEFT JOIN ";
            // Event counts per reporter and day come from a UNION ALL over every event table
            // gathered below.
            sql_patrloMan += @"
                                (
                                SELECT 上报人名称, 时间, COUNT (*) 事件数量 FROM (
                              ";
            //去数据库查询带有 上报人名称，时间字段的表
            string sql1 = "select * from 工单事件配置表 where 是否上报=1 and (前端权限=1 or 手持权限=1)";

            string tempSql = "";
            // Only configured tables having both 上报人名称 and 上报时间 are added, so a table lacking
            // either column is left out of the union.
            DataTable dt1 = DatabaseHelper.Instance.ExecuteDataTable(sql1, out errMsg);
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                string tableName = dt1.Rows[i]["事件主表"].ToString();
                if (DatabaseHelper.Instance.ExistColumn(tableName, "上报人名称", out errMsg) && DatabaseHelper.Instance.ExistColumn(tableName, "上报时间", out errMsg))
                {
                    tempSql += string.Format(@" SELECT 上报人名称, CONVERT (DATE, 上报时间, 102) 时间 FROM {0}", tableName);
                    tempSql += " UNION ALL ";
                }
            }
            //去除最后多余的UNION
            tempSql = tempSql.Substring(0, tempSql.Length - 11).Trim();
            // The Substring above drops the final " UNION ALL ", which is 11 characters, so the
            // text ends on a complete SELECT before being placed inside the derived table.
            sql_patrloMan += tempSql;

            // Events join to statistics where the reporter name equals the user name and the
            // report time, converted to a date, equals 在线日期.
            sql_patrloMan += @") t where 1=1 " + @" GROUP BY 上报人名称, 时间) ev 
                                    
            
            ON fr.[名称] = ev.上报人名称 AND pt.[在线日期] = ev.时间 WHERE 1 = 1 ) t WHERE 1=1 ";
            // dateFrom selects a single day of statistics; without it, every day's row is
            // returned, one per user and day.
            if (!string.IsNullOrWhiteSpace(dateFrom))
            {
                sql_patrloMan += " and 在线日期='" + dateFrom.Replace("'", "''") + "'";
            }
            // This is an inner join, so users with no statistics row for the day are absent from
            // both the details and the counts. 是否上线 is '否' only when 在线时长 is 0.
            sql_patrloMan += ") b ON a.用户ID = b.用户编号 WHERE 1 = 1 ";
            // ORDER BY is added only to the executed text, because sql_patrloMan is reused as a
            // derived table, where SQL Server rejects ORDER BY without TOP.
            string sql = sql_patrloMan + "order by 站点名称,姓名";
            DataTable dtInfos = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (dtInfos == null || errMsg != "")
                throw new Exception(errMsg);
            // With no rows, getMe receives no GPSReport, so callers get an empty result rather
            // than zero totals.
            if (dtInfos.Rows.Count < 1)
            {
                return me;
            }
            else
            {
                foreach (DataRow dr in dtInfos.Rows)
                {
                    DetailInfo detailInfo = new DetailInfo();
                    detailInfo.ID = dr["rid"].ToString();
                    detailInfo.userName = dr["姓名"].ToString();
                    detailInfo.station = dr["站点名称"].ToString();
                    detailInfo.eventReportNum = dr["事件数量"].ToString();
                    detailInfo.onlineTime = dr["上线时间"].ToString();
                    detailInfo.offlineTime = dr["下线时间"].ToString();
                    detailInfo.onlineDuration = dr["时长"].ToString();
                    detailInfo.onlineMileage = dr["里程"].ToString();
                    detailInfo.date = dr["日期"].ToString();
                    detailInfo.ifOnline = dr["是否上线"].ToString();
                    gpsreport.detailInfos.Add(detailInfo);
                }
                //查询 上线人数，已上线人数总时长，已上线人数总里程
                string sqlOnlineNum = string.Format(@"select COUNT(是否上线) as 上线人数,SUM(时长) as 已上线人数总时长,SUM(里程) as 已上线人数总里程 from ({0}) T  where T.是否上线 = '是'", sql_patrloMan);
                // Counts the rows marked '是' and sums their duration and mileage values over the
                // same filtered query text.
                DataTable dtOnlineNum = DatabaseHelper.Instance.ExecuteDataTable(sqlOnlineNum, out errMsg);
                if (dtOnlineNum == null || errMsg != "")
                    throw new Exception(errMsg);
                int onlineNum = 0;//上线人数 
                double totalOnTimeLength = 0;//已上线人数总时长  
                double totalOnDistance = 0;//已上线人数总里程
                // The aggregate returns a single row; SUM over no matching rows is NULL, which is
                // read here as 0.
                foreach (DataRow dr in dtOnlineNum.Rows)
                {
                    onlineNum = dr["上线人数"].ToString() == "" ? 0 : Convert.ToInt32(dr["上线人数"]);
                    totalOnTimeLength = dr["已上线人数总时长"].ToString() == "" ? 0 : Convert.ToDouble(dr["已上线人数总时长"]);
                    totalOnDistance = dr["已上线人数总里程"].ToString() == "" ? 0 : Convert.ToDouble(dr["已上线人数总里程"]);
                }
                //查询 总人数
                string sqlTotalNum = string.Format(@"select COUNT(*) as 总人数 from ({0}) T", sql_patrloMan);
                DataTable dtTotalNum = DatabaseHelper.Instance.ExecuteDataTable(sqlTotalNum, out errMsg);
                if (dtTotalNum == null || errMsg != "")
                    throw new Exception(errMsg);
                int totalNum = 0;//总人数  
                foreach (DataRow dr in dtTotalNum.Rows)
                {
                    totalNum = dr["总人数"].ToString() == "" ? 0 : Convert.ToInt32(dr["总人数"]);
                }
                //计算上线率
                if (totalNum != 0)
                {
                    // Example: 3 online out of 4 gives 3 / 4.0 * 100 = 75, shown as "75%".
                    gpsreport.onlineRate = Math.Round((onlineNum / (totalNum * 1.0)) * 100, 2).ToString() + "%";
                }
                else
                {
                    gpsreport.onlineRate = "0%";
                }
                //计算平均上线时长和平均上线里程数
                if (onlineNum != 0)
                {
                    // Averages divide by online users only: 6.5 over 2 users gives "3.25".
                    gpsreport.averageOnlineTime = Math.Round(totalOnTimeLength / onlineNum, 2).ToString();
                    gpsreport.averageOnlineMileage = Math.Round(totalOnDistance / onlineNum, 2).ToString();
                }
                else
                {
                    gpsreport.averageOnlineTime = "0.0";
                    gpsreport.averageOnlineMileage = "0.0";
                }
                me.getMe.Add(gpsreport);
                return me;
            }
        }
        //获取GPS巡线计划站点
        public static ResultsEx<string> FetchGPSStationList()
        {
            // A non-null list from WorkFlowManageOper.GetFixStations is returned with status 0000,
            // and the database is not queried.
            var gx = WorkFlowManageOper.GetFixStations();
            if (gx != null)
            {
                ResultsEx<string> L1 = new ResultsEx<string>();
                L1.getMe.AddRange(gx);
                L1.say.errMsg = "";
                L1.say.statusCode = "0000";
                return L1;
            }
            ResultsEx<string> result = new ResultsEx<string>();
            string errMsg = "";
            try
            {
                //查询名称字段
                string query = @"select 名称 from FLOW_GROUPS where 类型 = 2 and 名称 like '%站点_%'
                                order by IndexOrder";
                //查询的站点组
                DataTable dtName = DatabaseHelper.Instance.ExecuteDataTable(query, out errMsg);
                // A failed query throws a fixed message, which the catch below turns into status
                // 1004; in this query's LIKE, the unbracketed _ matches any single character.
                if (dtName == null || errMsg != "")
                    throw new Exception("查询失败");
                //将每行名称字段拆分成数组
                List<string> nameList = new List<string>();
                foreach (DataRow dr in dtName.Rows)
                {
                    // Names are trimmed of outer commas and split when an inner comma remains:
                    // ",a,b," gives a and b, while ",a," gives a.
                    if (dr["名称"].ToString().Trim(',').IndexOf(',') > 0)
                    {
                        string[] str = dr["名称"].ToString().Trim(',').Split(',');
                        foreach (string s in str)
                        {
                            nameList.Add(s);
                        }
                    }
                    else
                    {
                        nameList.Add(dr["名称"].ToString().Trim(','));
                    }

                    // Duplicates across rows are removed, keeping first-seen order, which follows
                    // IndexOrder.
                    nameList = nameList.Distinct().ToList();

                }
                result.getMe = nameList;
            }
            catch (Exception e)
            {
                // On failure, say carries status 1004 and the prefixed exception message, and
                // getMe is not assigned.
                result.say.errMsg = "查询失败:" + e.Message;
                result.say.statusCode = "1004";
            }

            return result;

        }
        #endregion
    }
}
