/*
 * Builds patrol statistics for a reporting layer by assembling SQL Server query text, running it
 * through DatabaseHelper and turning the returned DataTable rows into display objects with totals
 * and percentage rates. Worker workload reports take a table from a department- or station-based
 * query and fold it into one PersonnelWorkSumInfo holding a per-worker list and grand totals. Task
 * reports go through TaskStatistical, which nests a user/station/department/role subquery inside a
 * task query and left-joins concatenated notes; TaskStatisticalReport then maps each task row,
 * filters notes to the task's time span and derives rates. Every literal put into SQL text or a
 * DataTable filter goes through SqlText first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
using CityWorkFlow.Module;
using MapGISCitySvr_Patrol_Standard.Entity;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 计划类
    /// </summary>
    public partial class MyPlan
    {
        /// <summary>
        /// 按部门统计巡线员上传点反馈点数据分析
        /// </summary>
        /// <param name="dept">部门名称（外面有权限控制，里面没有控制）</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <returns></returns>
        public static ResultsEx<PersonnelWorkSumInfo> PersonnelWorkReportByDept(string dept, string dateFrom, string dateTo, string sysType = "", string UserID = "", string patrolType = "")
        {
            // Only the query source differs from the station variant; both hand the same-shaped
            // table to PersonnelWorkReport, which reads columns such as 站点, 部门, 巡线员 and the 累计在线
            // pairs by name.
            System.Data.DataTable dt_PersonnelWork = PersonnelWorkByStationByDept(dept, dateFrom, dateTo, sysType, UserID, patrolType);
            return PersonnelWorkReport(dt_PersonnelWork, dateFrom, dateTo);
        }
        /// <summary>
        /// 按站点统计巡线员上传点反馈点数据分析
        /// </summary>
        /// <param name="station">站点名称（外面有权限控制，里面没有控制）</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">正序（Asc（默认）） or 倒序（Desc）</param>
        /// <param name="department">部门</param>
        /// <param name="role">角色</param>
        /// <param name="patrolType">巡线类型</param>
        /// <returns></returns>
        public static ResultsEx<PersonnelWorkSumInfo> PersonnelWorkReportByStation(string station, string dateFrom, string dateTo, string sysType = "", string UserID = "", string sortFields = "", string direction = "", string department = "", string role = "", string patrolType = "")
        {
            // Sorting, department, role and patrol type options all go into the query;
            // PersonnelWorkReport keeps the row order it receives.
            System.Data.DataTable dt_PersonnelWork = PersonnelWorkByStation(station, dateFrom, dateTo, sysType, UserID, sortFields, direction, department, role, patrolType);
            return PersonnelWorkReport(dt_PersonnelWork, dateFrom, dateTo);
        }
        /// <summary>
        /// 巡线员工作量统计
        /// </summary>
        /// <param name="dt_PersonnelWork"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <returns></returns>
        public static ResultsEx<PersonnelWorkSumInfo> PersonnelWorkReport(System.Data.DataTable dt_PersonnelWork, string dateFrom, string dateTo)
        {
            // On a null table the result is returned with no summary item, whereas an empty table
            // still yields one summary item with an empty list and zero totals.
            ResultsEx<PersonnelWorkSumInfo> results = new ResultsEx<PersonnelWorkSumInfo>();
            if (dt_PersonnelWork == null)
            {
                return results;
            }

            // A single summary object collects every worker row plus running totals across the
            // whole table.
            PersonnelWorkSumInfo item = new PersonnelWorkSumInfo();
            foreach (DataRow row in dt_PersonnelWork.Rows)
            {
                bool isFind = false;
                PersonnelWork infoItem = new PersonnelWork();
                infoItem.stationName = row["站点"].ToString();
                infoItem.dept = row["部门"].ToString();
                infoItem.userName = row["巡线员"].ToString();
                // Rows are grouped by worker name: the first row for a name supplies all numbers,
                // and a later row with the same name only may extend stationName and then skips
                // the rest of the loop body, so its numeric columns are not added anywhere.
                if (item.list.Count > 0)
                {
                    foreach (PersonnelWork _infoItem in item.list)
                    {
                        if (_infoItem.userName == infoItem.userName)
                        {
                            isFind = true;

                            // The lookup finds the first list entry with this name, which is the
                            // same entry the loop just matched.
                            PersonnelWork rowTemp = item.list.Find(listItem =>
                                listItem.userName == _infoItem.userName);
                            if (rowTemp != null && !infoItem.stationName.Contains(rowTemp.stationName))
                            {
                                rowTemp.stationName = string.Concat(rowTemp.stationName, ",", infoItem.stationName);
                            }

                            break;
                        }
                    }
                }
                if (isFind)
                    continue;

                // Empty cells count as zero; any other value must convert to an integer or the
                // whole report throws.
                infoItem.reportIncidentNum = row["上报事件数"].ToString() == "" ? 0 : Convert.ToInt32(row["上报事件数"]);

                infoItem.arriveNum = row["到位点数"].ToString() == "" ? "0" : row["到位点数"].ToString();
                infoItem.feedbackNum = row["反馈点数"].ToString() == "" ? "0" : row["反馈点数"].ToString();
                // Counts stay strings so a worker with both counts at zero can show "—"; if only
                // one count is zero it stays "0".
                if (infoItem.arriveNum == "0" && infoItem.feedbackNum == "0")
                {
                    infoItem.arriveNum = "—";
                    infoItem.feedbackNum = "—";
                }

                // Stored length is divided by 1000 and rounded to two places, e.g. 12340 becomes
                // "12.34"; an empty cell shows "—" rather than 0.
                infoItem.coverLineLength = row["覆盖管线长度"].ToString() == "" ? "—" : Math.Round(Convert.ToDouble(row["覆盖管线长度"]) / 1000, 2).ToString();

                // The 60*60*1000 divisor turns milliseconds into hours, e.g. 7,200,000 becomes
                // 2.0.
                infoItem.onLineTimeSum = row["累计在线时长2"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线时长2"]) / (60 * 60 * 1000), 2); //总时长
                // Mileage is divided by 1,000,000, e.g. 2,500,000 becomes 2.5; the "2" columns
                // feed the daily averages, while the plain columns on the next lines only feed the
                // *All totals.
                infoItem.onLineRoadSum = row["累计在线里程2"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线里程2"]) / 1000000, 2); //总里程
                infoItem.onLineTimeSumAll = row["累计在线时长"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线时长"]) / (60 * 60 * 1000), 2); //总时长
                infoItem.onLineRoadSumAll = row["累计在线里程"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(row["累计在线里程"]) / 1000000, 2); //总里程
                //0.0统计时间段
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime dateTimeFrom = new DateTime();
                    DateTime dateTimeTo = new DateTime();
                    // A date that fails to parse leaves DateTime.MinValue, which makes the day
                    // count very large and the averages near zero.
                    DateTime.TryParse(dateFrom, out dateTimeFrom);
                    DateTime.TryParse(dateTo, out dateTimeTo);
                    // Adding a day makes the range inclusive: from the 1st to the 10th of a month
                    // gives 10 days, and equal dates give 1; a zero day count divides a double by
                    // zero, giving Infinity or NaN rather than an exception.
                    dateTimeTo = dateTimeTo.AddDays(1);
                    //0.1设置日平均值
                    infoItem.onLineTimeDaySum = Math.Round(infoItem.onLineTimeSum / (dateTimeTo - dateTimeFrom).Days, 2); //日平均时长
                    infoItem.onLineRoadDaySum = Math.Round(infoItem.onLineRoadSum / (dateTimeTo - dateTimeFrom).Days, 2); //日平均里程
                }
                else
                {
                    // Without a complete date range the "daily" values simply equal the period
                    // totals.
                    infoItem.onLineTimeDaySum = infoItem.onLineTimeSum; //日平均时长
                    infoItem.onLineRoadDaySum = infoItem.onLineRoadSum; //日平均里程
                }


                item.list.Add(infoItem);
                item.reportIncidentNumSum += infoItem.reportIncidentNum;
                // Placeholder "—" counts as zero; the strings otherwise hold integers because they
                // came from the row only after an empty check.
                item.arriveNumSum += infoItem.arriveNum == "—" ? 0 : Convert.ToInt32(infoItem.arriveNum);
                item.feedbackNumSum += infoItem.feedbackNum == "—" ? 0 : Convert.ToInt32(infoItem.feedbackNum);
                item.coverLineLengthSum += infoItem.coverLineLength == "—" ? 0 : Convert.ToDouble(infoItem.coverLineLength);
                item.onLineTimeSumTotal += infoItem.onLineTimeSum; //总计时长
                item.onLineRoadSumTotal += infoItem.onLineRoadSum; //总计里程
                item.onLineTimeDaySumTotal += infoItem.onLineTimeDaySum; //日平均时长
                item.onLineRoadDaySumTotal += infoItem.onLineRoadDaySum; //日平均里程
                item.onLineTimeSumAllTotal += infoItem.onLineTimeSumAll; //总计时长
                item.onLineRoadSumAllTotal += infoItem.onLineRoadSumAll; //总计里程

                // Totals are re-rounded to two places after every row, so they are sums of already
                // rounded per-worker values.
                item.coverLineLengthSum = Math.Round(item.coverLineLengthSum, 2);
                item.onLineTimeSumTotal = Math.Round(item.onLineTimeSumTotal, 2);
                item.onLineRoadSumTotal = Math.Round(item.onLineRoadSumTotal, 2);
                item.onLineTimeDaySumTotal = Math.Round(item.onLineTimeDaySumTotal, 2);
                item.onLineRoadDaySumTotal = Math.Round(item.onLineRoadDaySumTotal, 2);
                item.onLineTimeSumAllTotal = Math.Round(item.onLineTimeSumAllTotal, 2);
                item.onLineRoadSumAllTotal = Math.Round(item.onLineRoadSumAllTotal, 2);
            }
            // Exactly one summary item is added, however many rows there were.
            results.getMe.Add(item);
            return results;
        }

        /// <summary>
        /// 对写入SQL语句的文本中的单引号转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubling single quotes keeps a value inside a quoted SQL literal, e.g. O'Neil
            // becomes O''Neil; null passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 巡线任务统计
        /// </summary>
        /// <param name="dept">部门名称</param>
        /// <param name="taskType">计划类型 在CIV_PATROL_TASK.FilterName对应的类型里</param>
        /// <param name="station">站点</param>
        /// <param name="dateFrom">开始日期</param>
        /// <param name="dateTo">结束日期</param>
        /// <param name="userName">巡线员</param>
        /// <param name="cycle">计划周期</param>
        /// <param name="UserID">UserID用户名</param>
        /// <param name="patrolType">巡检类型</param>
        /// <returns></returns>
        public static System.Data.DataTable TaskStatistical(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "", string patrolType = "")
        {
            string errMsg = "";
            string sqlClauseNote = "";
            string sqlRightClause = "";
            // The innermost subquery picks users belonging to groups of 类型 2 with their group name
            // as 站点; the filters below are appended to its WHERE before the parenthesis is closed.
            string sqlClause = @"select distinct B.巡线员,B.用户ID
                         ,task.ID,task.Name,task.UserNames,task.StartTime,task.EndTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth,task.TotalFBSum,task.ArriveSum,task.FeedbackSum,task.PipeLenth
                        from CIV_PATROL_TASK task
                        join (select distinct top(10000) users1.站点,users1.顺序,users1.用户ID,users1.名称 as 巡线员 from 
                        (select users2.* from (select distinct groups.名称 as 站点,groups.INDEXORDER as 顺序,users.*  from FLOW_USERS users 
                         join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                         join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                         where groups.类型 = 2 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // A comma-separated list becomes an exact-match IN list, e.g. "A,B" yields in
                // ('A','B').
                string[] stations = station.Split(',');
                string stationStr = string.Join(",", stations.ToArray().Select(a => string.Format("'{0}'", SqlText(a))).ToList());
                sqlClause = sqlClause + string.Format(" and groups.名称 in ({0})", stationStr);
            }
            else
            {
                string configName = "巡检任务统计不显示站点_全部";
                // With no station given, the data-dictionary value "1" hides the group literally
                // named 站点_全部.
                string configVal = WorkFlowSupport.getDataDictValue(configName);
                if (configVal == "1")
                {
                    sqlClause = sqlClause + " and groups.名称 != '站点_全部'  ";
                }

                //添加站点过滤规则
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    // The station list for this user restricts groups by substring match, OR-ed
                    // together; if the list yields no non-empty names, no station restriction is
                    // added.
                    var FetchPlanStationListResults = FetchPlanStationList(UserID, "");
                    List<string> _sqlClause = new List<string>();
                    foreach (var item in FetchPlanStationListResults.getMe)
                    {
                        if (string.IsNullOrEmpty(item))
                        {
                            continue;
                        }
                        _sqlClause.Add(" groups.名称 like '%" + SqlText(item) + "%' ");
                    }
                    if (_sqlClause.Count > 0)
                    {
                        sqlClause = sqlClause + " and (" + string.Join(" or ", _sqlClause) + ") ";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // sysType is compared with the group's VISIBLE column.
                sqlClause = sqlClause + " and groups.VISIBLE = '" + SqlText(sysType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlClause = sqlClause + " and users.名称 = '" + SqlText(userName) + "'";
            }
            //所在部门
            sqlClause = sqlClause + @") users2 join FlOW_USER_ROLE roles2 on users2.用户ID = roles2.用户ID
                        join FLOW_GROUPS groups2 on groups2.机构ID = roles2.机构ID ";
            if (!string.IsNullOrWhiteSpace(dept))
            {
                // Without a department, this layer has no WHERE at all, so users are not
                // restricted to any type-1 group.
                sqlClause = sqlClause + " where groups2.名称 ='" + SqlText(dept) + "' and groups2.类型 = 1";
            }
            sqlClause = sqlClause + @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID 
                       ";
            //添加角色过滤
            string configRoleName = "巡检员角色";
            // When the dictionary defines a role group name, only users who also belong to that
            // group remain.
            string DeptConfigVal = WorkFlowSupport.getDataDictValue(configRoleName);
            if (!string.IsNullOrWhiteSpace(DeptConfigVal))
            {
                sqlClause = sqlClause + " where groups1.名称 ='" + SqlText(DeptConfigVal) + "'";
            }
            // Task UserNames must be wrapped in commas for the match to work, e.g. ",Li,Wang,"
            // matches worker Wang; one task row can therefore appear once per matching worker.
            sqlClause = sqlClause + @"
                        )
                        B on task.UserNames like '%,' + B.巡线员 + ',%'
                        where task.UserNames != '' and task.IsExist =1 and task.CheckState ='已派发' ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] staArr = station.Split(',');
                List<string> staList = new List<string>();
                string str = "";
                for (int i = 0; i < staArr.Length; i++)
                {
                    // Task.Station is matched the same comma-wrapped way; each piece starts and
                    // ends with a space, so joining them with a bare "or" still gives valid SQL.
                    str = " task.Station like '%," + SqlText(staArr[i]) + ",%' ";
                    staList.Add(str);
                }
                str = string.Join("or", staList);
                sqlClause += string.Format(" and ({0})", str);
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // This is an overlap test: a task counts if it starts on or before dateTo and ends
                // on or after dateFrom, not only if it lies fully inside the range.
                sqlClause = sqlClause + string.Format(" and task.StartTime <= '{0}' and task.EndTime >= '{1}'", SqlText(dateTo), SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(cycle))
            {
                sqlClause = sqlClause + string.Format(" and task.CycleName = '{0}'", SqlText(cycle));
            }
            if (!string.IsNullOrWhiteSpace(taskType))
            {
                // taskType names a group in the feedback configuration table; its layer names
                // become OR-ed FilterName patterns, each expecting a comma before the layer name.
                string sql = @"select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + SqlText(taskType) + "'";
                DataTable dtType = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                // If the lookup fails, no type filter is added, so all types are returned. If it
                // returns no rows, no type filter is added either.
                if (dtType != null && errMsg == "" && dtType.Rows.Count > 0)
                {
                    for (int i = 0; i < dtType.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            sqlClause += string.Format("and (task.FilterName like '%,{0}%'", SqlText(Convert.ToString(dtType.Rows[i]["图层名称"])));
                        }
                        else
                        {
                            sqlClause += string.Format("or task.FilterName like '%,{0}%'", SqlText(Convert.ToString(dtType.Rows[i]["图层名称"])));
                        }
                    }
                    sqlClause += ")";
                }
            }
            // An empty patrolType does not mean "any": it restricts the result to tasks whose
            // PatrolType is empty or NULL.
            if (!string.IsNullOrWhiteSpace(patrolType))
            {
                sqlClause = sqlClause + " and task.PatrolType = '" + SqlText(patrolType) + "'";
            }
            else
            {
                sqlClause += " and (task.PatrolType = '' or task.PatrolType is NULL)";
            }

            //连表查询备注信息  一个人多条备注
            sqlClauseNote = @"select UserID,CONVERT (VARCHAR (20), NoteTime, 23) 日期,case when Remark is null or remark = '' then '无' else Remark end as 备注 from CIV_PATROL_NOTE ";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sqlClauseNote += string.Format("where NoteTime >= '{0}' and NoteTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            // FOR XML PATH concatenates each user's notes as ";date:remark" pieces and STUFF drops
            // the leading semicolon, e.g. "d1:r1;d2:r2"; FOR XML PATH also turns characters such
            // as & into XML entities.
            string sqlNote = string.Format(@"select distinct UserID,STUFF((select ';' + 日期 + ':' + 备注 from ({0})b where b.UserID = a.UserID for XML path('')),1,1,'') 备注 from ({0}) a ", sqlClauseNote);

            // The left join keeps tasks of users without notes, whose 备注 is NULL; the note string
            // is per user, not per task, and is narrowed to each task later in
            // TaskStatisticalReport.
            sqlRightClause = string.Format(@"select distinct task_info.*,remark.备注 
                                                         from ({0}) task_info left join ({1}) remark on task_info.用户ID = remark.UserID
                                                         order by task_info.StartTime desc", sqlClause, sqlNote);

            // errMsg is reassigned by this call, so a failed type lookup earlier does not by
            // itself trigger the exception below.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlRightClause, out errMsg);
            if (dt == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }

            return dt;
        }

        /// <summary>
        /// 按任务单次进行统计
        /// </summary>
        /// <param name="taskType"></param>
        /// <param name="station"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="userName"></param>
        /// <param name="cycle"></param>
        /// <param name="sysType"></param>
        /// <param name="UserID"></param>
        /// <returns></returns>
        public static System.Data.DataTable TaskStatisticalByTask(string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "")
        {
            string errMsg = "";
            string sqlClause = "";
            string sqlRightClause = "";
            // Unlike TaskStatistical, the worker column here is the task's whole UserNames list,
            // there is no department layer, patrol type filter or notes join, and the joined user
            // subquery only decides which tasks qualify.
            sqlClause = @"select distinct task.ID,task.Name,task.UserNames 巡线员,task.StartTime,task.EndTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth,task.TotalFBSum,task.ArriveSum,task.FeedbackSum,task.PipeLenth
                        from CIV_PATROL_TASK task
                        join (select distinct top(10000) users1.站点,users1.顺序,users1.用户ID,users1.名称 as 巡线员 from 
                        (select distinct groups.名称 as 站点,groups.INDEXORDER as 顺序,users.* 
                         from FLOW_USERS users 
                         join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                         join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                         where groups.类型 = 2 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                List<string> _sqlClause = new List<string>();
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    // Station names here match by substring, so "A" also selects groups such as
                    // "A2", unlike the exact IN list in TaskStatistical.
                    _sqlClause.Add(" groups.名称 like '%" + SqlText(station.Split(',')[i]) + "%' ");
                }
                sqlClause = sqlClause + " and (" + string.Join(" or ", _sqlClause) + ") ";
            }
            else
            {
                string configName = "巡检任务统计不显示站点_全部";
                string configVal = WorkFlowSupport.getDataDictValue(configName);
                if (configVal == "1")
                {
                    sqlClause = sqlClause + " and groups.名称 != '站点_全部'  ";
                }

                //添加站点过滤规则
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    var FetchPlanStationListResults = FetchPlanStationList(UserID, "");
                    List<string> _sqlClause = new List<string>();
                    foreach (var item in FetchPlanStationListResults.getMe)
                    {
                        if (string.IsNullOrEmpty(item))
                        {
                            continue;
                        }
                        _sqlClause.Add(" groups.名称 like '%" + SqlText(item) + "%' ");
                    }
                    if (_sqlClause.Count > 0)
                    {
                        sqlClause = sqlClause + " and (" + string.Join(" or ", _sqlClause) + ") ";
                    }
                }
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sqlClause = sqlClause + " and groups.VISIBLE = '" + SqlText(sysType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sqlClause = sqlClause + " and users.名称 = '" + SqlText(userName) + "'";
            }
            sqlClause = sqlClause + @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID
                       ";
            //添加角色过滤
            string configRoleName = "巡检员角色";
            string DeptConfigVal = WorkFlowSupport.getDataDictValue(configRoleName);
            if (!string.IsNullOrWhiteSpace(DeptConfigVal))
            {
                sqlClause = sqlClause + " where groups1.名称 ='" + SqlText(DeptConfigVal) + "'";
            }
            sqlClause = sqlClause + @"
                        )
                        B on task.UserNames like '%,' + B.巡线员 + ',%'
                        where task.UserNames != '' and task.IsExist =1 and task.CheckState ='已派发' ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                List<string> _sqlClause = new List<string>();
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    // Task.Station is also matched by plain substring here rather than the
                    // comma-wrapped pattern.
                    _sqlClause.Add(" task.Station like '%" + SqlText(station.Split(',')[i]) + "%' ");
                }
                sqlClause = sqlClause + " and (" + string.Join(" or ", _sqlClause) + ") ";
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sqlClause = sqlClause + string.Format(" and task.StartTime <= '{0}' and task.EndTime >= '{1}'", SqlText(dateTo), SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(cycle))
            {
                sqlClause = sqlClause + string.Format(" and task.CycleName = '{0}'", SqlText(cycle));
            }
            if (!string.IsNullOrWhiteSpace(taskType))
            {
                string sql = @"select 图层名称 from 工单设备反馈配置表 where 分组类型 ='" + SqlText(taskType) + "'";
                DataTable dtType = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (dtType != null && errMsg == "" && dtType.Rows.Count > 0)
                {
                    for (int i = 0; i < dtType.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            sqlClause += string.Format("and (task.FilterName like '%,{0}%'", SqlText(Convert.ToString(dtType.Rows[i]["图层名称"])));
                        }
                        else
                        {
                            sqlClause += string.Format("or task.FilterName like '%,{0}%'", SqlText(Convert.ToString(dtType.Rows[i]["图层名称"])));
                        }
                    }
                    sqlClause += ")";
                }
            }
            // Only task columns are selected, so DISTINCT collapses the duplicates produced when
            // several of a task's workers match.
            sqlRightClause = string.Format(@"select distinct task_info.*
                                                         from ({0}) task_info
                                                         order by task_info.StartTime desc", sqlClause);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlRightClause, out errMsg);
            if (dt == null || errMsg != "")
            {
                throw new Exception(errMsg);
            }
            return dt;
        }

        private static string GetStationsStr(DataTable dt, string name)
        {
            // The DataTable filter uses the same quote doubling as SQL, so names containing a
            // quote still form a valid expression.
            var i = dt.Select(" 名称='" + SqlText(name) + "'");
            if (i == null || i.Length == 0)
            {
                return "";
            }

            List<string> list = new List<string>();
            foreach (var item in i)
            {
                list.Add(DBTool.ToString(item["站点名称"]));
            }

            // A worker in several stations gets them comma-joined, e.g. "S1,S2"; an unknown worker
            // gets an empty string.
            return string.Join(",", list);
        }

        public static ResultsEx<TaskStatisticalSum> TaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "", string patrolType = "")
        {
            ResultsEx<TaskStatisticalSum> results = new ResultsEx<TaskStatisticalSum>();
            try
            {
                DataTable dt;
                // Any query failure throws from TaskStatistical and ends up in the catch below as
                // an error message with no summary.
                dt = TaskStatistical(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID, patrolType);

                TaskStatisticalSum sum = new TaskStatisticalSum();
                int arriveNumSum = 0;
                int feedbackNumSum = 0;
                int totalNumSum = 0;
                int feedbackTotalNumSum = 0;
                double coverLineLengthSum = 0;
                double totalLineLengthSum = 0;
                // Maps each user name to groups of 类型 2 whose names start with 站点_; [_] makes the
                // underscore literal in LIKE instead of a single-character wildcard.
                string stations = @"  select U.名称 ,G.名称 站点名称 from FLOW_USERS U
                                        left join [FLOW_USER_ROLE] R  on U.[用户ID]=R.[用户ID]
                                        left join [FLOW_GROUPS] G on R.[机构ID]=G.[机构ID]
                                        where G.[类型]=2 and G.名称 like '站点[_]%'";
                DataTable dtStations = DatabaseHelper.Instance.ExecuteDataTable(stations);

                // This overload reports failure only as null, so null is turned into an exception
                // that the catch below reports.
                if (dtStations == null)
                {
                    throw new Exception("数据库网络异常");
                }

                foreach (DataRow row in dt.Rows)
                {
                    TaskStatistical info = new TaskStatistical();
                    info.id = row["ID"].ToString();
                    info.userName = row["巡线员"].ToString();
                    info.stationName = GetStationsStr(dtStations, info.userName);
                    info.taskName = row["Name"].ToString();
                    info.startTime = row["StartTime"].ToString();
                    info.endTime = row["EndTime"].ToString();
                    info.cycle = row["CycleName"].ToString();
                    // Trimming commas turns a stored ",a,b," into "a,b" for display.
                    info.equipment = row["FilterName"].ToString().Trim(',');
                    info.totalNum = row["TotalSum"].ToString();
                    info.feedbackTotalNum = DBTool.ToString(row["TotalFBSum"]);

                    string remark = DBTool.ToString(row["备注"]);

                    // The per-user note string is split back into "date:remark" pieces, and only
                    // the text before the first colon is parsed as the date.
                    string[] arr = remark.Split(';');
                    foreach (var item in arr)
                    {
                        string[] temp = item.Split(':');
                        DateTime a = new DateTime();
                        DateTime b = new DateTime();
                        DateTime c = new DateTime();

                        DateTime.TryParse(info.startTime, out a);
                        DateTime.TryParse(info.endTime, out b);
                        DateTime.TryParse(temp[0], out c);

                        // Note dates parse to midnight, so a note dated on the task's start day
                        // counts only if the start time is also midnight; kept pieces are appended
                        // with no separator between them.
                        if (c <= b && c >= a)
                        {
                            info.remark += item;
                        }
                    }

                    // A missing or zero plan total shows "—" for total, arrive count and rate,
                    // which also avoids dividing by zero.
                    if (info.totalNum == "" || info.totalNum == "0")
                    {
                        info.totalNum = "—";
                        info.arriveNum = "—";
                        info.arriveRate = "—";
                    }
                    else
                    {
                        info.arriveNum = row["ArriveSum"].ToString() == "" ? "0" : row["ArriveSum"].ToString();
                        // The rate is a rounded percentage, e.g. 45 arrived of 60 gives "75%".
                        info.arriveRate = Convert.ToString(Math.Round(Convert.ToDouble(info.arriveNum) / Convert.ToDouble(info.totalNum) * 100, 2)) + "%";
                    }

                    if (info.feedbackTotalNum == "" || info.feedbackTotalNum == "0")
                    {
                        // Without its own feedback total the task falls back to the plan total,
                        // which may already be "—"; e.g. total 60 and 30 feedbacks gives "50%".
                        info.feedbackTotalNum = info.totalNum;
                    }

                    if (info.feedbackTotalNum == "—")
                    {
                        info.feedbackNum = "—";
                        info.feedbackRate = "—";
                    }
                    else
                    {
                        info.feedbackNum = row["FeedbackSum"].ToString() == "" ? "0" : row["FeedbackSum"].ToString();
                        info.feedbackRate = Convert.ToString(Math.Round(Convert.ToDouble(info.feedbackNum) / Convert.ToDouble(info.feedbackTotalNum) * 100, 2)) + "%";
                    }

                    info.totalLineLength = row["TotalLenth"].ToString();

                    if (info.totalLineLength == "" || info.totalLineLength == "0")
                    {
                        info.totalLineLength = "—";
                        info.coverLineLength = "—";
                        info.coverRate = "—";
                    }
                    else
                    {
                        // Both lengths are divided by 1000 and the coverage rate uses the rounded
                        // values, e.g. 5000 and 2500 give "5", "2.5" and "50%"; empty PipeLenth
                        // counts as 0.
                        info.totalLineLength = Math.Round(Convert.ToDouble(info.totalLineLength) / 1000, 2).ToString();
                        info.coverLineLength = row["PipeLenth"].ToString() == "" ? "0" : Math.Round(Convert.ToDouble(row["PipeLenth"]) / 1000, 2).ToString();
                        info.coverRate = Convert.ToString(Math.Round(Convert.ToDouble(info.coverLineLength) / Convert.ToDouble(info.totalLineLength) * 100, 2)) + "%";
                    }
                    // Placeholders count as zero in the running sums.
                    arriveNumSum += Convert.ToInt32(info.arriveNum == "—" ? "0" : info.arriveNum);
                    feedbackNumSum += Convert.ToInt32(info.feedbackNum == "—" ? "0" : info.feedbackNum);
                    totalNumSum += Convert.ToInt32(info.totalNum == "—" ? "0" : info.totalNum);
                    feedbackTotalNumSum += Convert.ToInt32(info.feedbackTotalNum == "—" ? "0" : info.feedbackTotalNum);
                    coverLineLengthSum += Convert.ToDouble(info.coverLineLength == "—" ? "0" : info.coverLineLength);
                    totalLineLengthSum += Convert.ToDouble(info.totalLineLength == "—" ? "0" : info.totalLineLength);

                    sum.infos.Add(info);
                }
                // Overall rates come from summed counts, not from averaging task rates: tasks at
                // 45/60 and 10/40 give 55/100, i.e. "55%"; a zero denominator shows "0%".
                sum.arriveRateSum = totalNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(arriveNumSum) / Convert.ToDouble(totalNumSum) * 100, 2)) + "%";
                sum.feedbackRateSum = feedbackTotalNumSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(feedbackNumSum) / Convert.ToDouble(feedbackTotalNumSum) * 100, 2)) + "%";
                sum.coverRateSum = totalLineLengthSum == 0 ? "0%" : Convert.ToString(Math.Round(Convert.ToDouble(coverLineLengthSum) / Convert.ToDouble(totalLineLengthSum) * 100, 2)) + "%";

                sum.arriveNumSum = arriveNumSum.ToString();
                sum.feedbackNumSum = feedbackNumSum.ToString();
                sum.totalNumSum = totalNumSum.ToString();
                sum.feedbackTotalNumSum = feedbackTotalNumSum.ToString();
                // Length totals are sums of per-task values already rounded to two places.
                sum.coverLineLengthSum = Math.Round(coverLineLengthSum, 2).ToString();
                sum.totalLineLengthSum = Math.Round(totalLineLengthSum, 2).ToString();

                results.getMe.Add(sum);
            }
            catch (Exception ex)
            {
                // Any failure, including a conversion error on one row, discards all rows and
                // returns only the message.
                results.say.errMsg = ex.Message;
                return results;
            }
            return results;
        }
    }
}
