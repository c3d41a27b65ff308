/*
 * Builds and runs the SQL for the patrollers' workload statistics, and lists stations, patrol
 * areas and a new routine plan's sending state. PersonnelWorkByStation and
 * PersonnelWorkByStationByDept each pick a user query, by station group or by department, and
 * WorkSql left-joins it with per-user subqueries for reported events, reached and fed-back points,
 * covered pipe length, and online time and distance. A user with no activity still gets a row,
 * with nulls in those columns. Both entry points first check whether CIV_PATROL_TASK has a
 * PatrolType column, and that flag decides whether every task subquery filters by patrol type.
 * FetchPatrolTaskStationList narrows FetchStationList to the stations that tasks name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using MapGISCitySvr_Patrol_Standard.Entity;
using Robot;
using DBTool = CityServer.Lawer.DBTool;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// The members of MyPlan that its files and the service call and no file of the part holds, written from their
    /// callers: the workload statistics' queries (the patrollers of stations or departments with their reached and fed
    /// back points, walked pipes, reported events and time and distance online, as 026's copy of these queries builds
    /// them), the stations' and areas' lists, the patrollers' day list and the routine plans' sending.
    /// </summary>
    public partial class MyPlan
    {
        #region 人员工作量
        /// <summary>The patrollers of the stations (comma-separated; none: the stations the user holds, or all) with their work in the span.</summary>
        public static DataTable PersonnelWorkByStation(string station, string dateFrom, string dateTo, string sysType = "", string UserID = "", string sortFields = "", string direction = "", string department = "", string role = "", string patrolType = "")
        {
            string err = "";
            // The column is checked on every call. When it is absent, PatrolTypeWhere adds nothing
            // and the patrolType argument has no effect.
            bool patrolTypeExist = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "PatrolType", out err);
            string eventNumSql = GetReportEventSql(dateFrom, dateTo);
            // With no reporting event table configured, the event subquery would be empty and the
            // joined SQL would not parse, so the whole statistic yields null instead of a table.
            if (string.IsNullOrWhiteSpace(eventNumSql)) return null;
            string sql = WorkSql(GetUseSqlByStation(station, UserID, sysType), eventNumSql, dateFrom, dateTo, patrolTypeExist, patrolType);
            if (!string.IsNullOrWhiteSpace(department) || !string.IsNullOrWhiteSpace(role))
            {
                // Groups of 类型 1 act as departments and groups of 类型 2 as roles, the same split
                // that GetUseSqlByDept and GetUseSqlByStation use.
                string deptSql = @"select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.名称 from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID where FLOW_GROUPS.类型 = 1";
                string roleSql = @"select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.名称 from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID where FLOW_GROUPS.类型 = 2";
                // The statistics are wrapped as n1, so their columns stay intact and 部门2 and 角色
                // are added. A user in several groups of one kind gives one row per combination,
                // and the filters below keep only the rows whose names match. "where 1=1" lets
                // each filter be appended with " and".
                sql = $@"select n1.*, n2.名称 as 部门2, n3.名称 as 角色 from ({sql}) n1 left join ({deptSql}) n2 on n2.用户ID = n1.用户ID left join ({roleSql}) n3 on n3.用户ID = n1.用户ID where 1=1";
                if (!string.IsNullOrWhiteSpace(department))
                    sql += $" and n2.名称 = '{SqlText(department)}'";
                if (!string.IsNullOrWhiteSpace(role))
                    sql += $" and n3.名称 = '{SqlText(role)}'";
            }
            // The caller's sort is used only when both parts are given and pass IsSafeOrderBy.
            // Otherwise rows are ordered by group order, station, then patroller. For example,
            // "巡线员" with "desc" is kept, while "巡线员;" falls back to the default order.
            if (!string.IsNullOrWhiteSpace(sortFields) && !string.IsNullOrWhiteSpace(direction) && IsSafeOrderBy(sortFields, direction))
                sql += " order by " + sortFields + " " + direction;
            else
                sql += " order by 顺序, 站点, 巡线员";
            // The error text from the query is not passed on to the caller.
            return DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
        }

        /// <summary>The patrollers of the department (none: all departments) with their work in the span.</summary>
        public static DataTable PersonnelWorkByStationByDept(string dept, string dateFrom, string dateTo, string sysType = "", string UserID = "", string patrolType = "")
        {
            string err = "";
            bool patrolTypeExist = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "PatrolType", out err);
            string eventNumSql = GetReportEventSql(dateFrom, dateTo);
            if (string.IsNullOrWhiteSpace(eventNumSql)) return null;
            // Department rows always sort by the department's INDEXORDER, then department name,
            // then patroller. This path has no caller-chosen order and no department or role
            // filter.
            string sql = WorkSql(GetUseSqlByDept(dept, UserID, sysType), eventNumSql, dateFrom, dateTo, patrolTypeExist, patrolType) + " order by 顺序, 部门, 巡线员";
            return DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
        }

        /// <summary>
        /// The left joins keep every user from userSql. Events are matched on the user's display
        /// name (巡线员 against 上报人名称); the other subqueries match on 用户ID. The outer alias t lets
        /// callers append an order by on the aliased columns.
        /// </summary>
        static string WorkSql(string userSql, string eventNumSql, string dateFrom, string dateTo, bool patrolTypeExist, string patrolType)
        {
            return string.Format(@"select * from (select t1.*, t2.上报事件数, t3.到位点数, t4.反馈点数, t5.覆盖管线长度, t6.累计在线时长, t6.累计在线时长2, t6.累计在线里程, t6.累计在线里程2 from
                ({0}) t1 left join ({1}) t2 on t1.巡线员 = t2.上报人名称
                left join ({2}) t3 on t1.用户ID = t3.ArriveMan
                left join ({3}) t4 on t1.用户ID = t4.FeedbackMan
                left join ({4}) t5 on t1.用户ID = t5.ArriveMan
                left join ({5}) t6 on t1.用户ID = t6.用户编号) t", userSql, eventNumSql,
                GetArriveNumSql(dateFrom, dateTo, patrolTypeExist, patrolType), GetFeedbackNumSql(dateFrom, dateTo, patrolTypeExist, patrolType),
                GetCoverLineSql(dateFrom, dateTo, patrolTypeExist, patrolType), GetOnLineTimeAndRoadSumSql(dateFrom, dateTo));
        }

        static bool IsSafeOrderBy(string sortFields, string direction)
        {
            // The direction check ignores case and surrounding spaces, so " DESC " is accepted.
            string dir = direction.Trim().ToLower();
            // sortFields may hold only word characters (letters including CJK, digits and
            // underscore), whitespace, commas and dots. "站点, 巡线员" passes; quotes, parentheses or
            // semicolons fail.
            return (dir == "asc" || dir == "desc") && Regex.IsMatch(sortFields, @"^[\w\s,.]+$");
        }

        /// <summary>The patrollers (PATROLMAN, in a station's group) of the stations given, or of the user's stations, with their station and order.</summary>
        public static string GetUseSqlByStation(string station, string UserID, string sysType)
        {
            // Selects memberships in role groups (类型 2) whose name starts with 站点_. The [_] makes
            // the underscore literal in the LIKE pattern instead of a one-character wildcard.
            string stationSql = @"select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.* from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID
                                  where FLOW_GROUPS.类型 = 2 and FLOW_GROUPS.名称 like '站点[_]%'";
            // sysType must equal the group's VISIBLE exactly. Unlike FetchStationList, a group
            // marked "all" is not taken in as well.
            if (!string.IsNullOrWhiteSpace(sysType))
                stationSql += " and FLOW_GROUPS.VISIBLE = '" + SqlText(sysType) + "'";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // A list such as "A,B" becomes exact matches (名称 = 'A' or 名称 = 'B'). Parts are not
                // trimmed, so "A, B" looks for " B".
                stationSql += " and (" + string.Join(" or ", station.Split(',').Select(s => "FLOW_GROUPS.名称 = '" + SqlText(s) + "'")) + ")";
            }
            else
            {
                // The dictionary flag "1" hides 站点_全部, but only when no station was named.
                if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("巡检任务统计不显示站点_全部") == "1")
                    stationSql += " and FLOW_GROUPS.名称 != '站点_全部'";
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    // The condition starts with 1=0 so each station can be appended as " or ...".
                    // If the user's list is empty or holds only empty entries, the condition stays
                    // false and no patroller is returned. Matching is by substring, so a station
                    // name contained in another name matches both.
                    stationSql += " and (1=0";
                    foreach (string s in FetchPlanStationList(UserID, "").getMe)
                    {
                        if (!string.IsNullOrEmpty(s))
                            stationSql += " or FLOW_GROUPS.名称 like '%" + SqlText(s) + "%'";
                    }
                    stationSql += ")";
                }
            }
            // distinct removes duplicates produced by the joins. A user in two station groups
            // still yields two rows, one per station, because 站点 differs.
            string sql = @"select distinct FLOW_USERS.名称 as 巡线员, FLOW_USERS.*, '' 部门, stationInfo.名称 站点, stationInfo.INDEXORDER as 顺序
                           from FLOW_USERS join (" + stationSql + ") stationInfo on FLOW_USERS.用户ID = stationInfo.用户ID";
            // A comma-separated dictionary value keeps only users who are also in one of these
            // role groups. An empty value keeps everyone.
            string staffRole = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("工作量统计角色");
            if (!string.IsNullOrWhiteSpace(staffRole))
            {
                string roleSql = @"select FlOW_USER_ROLE.用户ID from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID
                                   where FLOW_GROUPS.类型 = 2 and (" + string.Join(" or ", staffRole.Split(',').Select(r => "FLOW_GROUPS.名称 = '" + SqlText(r) + "'")) + ")";
                sql += " join (" + roleSql + ") roleInfo on roleInfo.用户ID = FLOW_USERS.用户ID";
            }
            // Only users with a PATROLMAN row where EXIST = 1 count as patrollers. The where
            // clause comes last so the earlier joins stay inside the from clause.
            sql += " join PATROLMAN K on FLOW_USERS.用户ID = K.USERID where K.EXIST = 1";
            string err;
            // The 状态 filter is added only where the column exists.
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", out err))
                sql += " and FLOW_USERS.状态 = '正常'";
            return sql;
        }

        /// <summary>The users of the department (none: all departments) with their department and order.</summary>
        public static string GetUseSqlByDept(string dept, string UserID, string sysType)
        {
            string deptSql = @"select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.* from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID where FLOW_GROUPS.类型 = 1";
            if (!string.IsNullOrWhiteSpace(dept))
                deptSql += " and FLOW_GROUPS.名称 = '" + SqlText(dept) + "'";
            // There is no PATROLMAN join here, so every user of the department is listed. "where
            // 1=1" lets the later filters start with " and".
            string sql = @"select distinct FLOW_USERS.名称 as 巡线员, FLOW_USERS.*, deptInfo.名称 部门, '' 站点, deptInfo.INDEXORDER as 顺序
                           from FLOW_USERS join (" + deptSql + ") deptInfo on FLOW_USERS.用户ID = deptInfo.用户ID where 1=1";
            if (!string.IsNullOrWhiteSpace(sysType))
                sql += " and deptInfo.VISIBLE = '" + SqlText(sysType) + "'";
            string err;
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", out err))
                sql += " and FLOW_USERS.状态 = '正常'";
            return sql;
        }

        /// <summary>
        /// Builds the patrol-type filter appended to every task subquery. With no column there is
        /// no filter. An empty patrolType keeps only tasks with no type (null or ''). Otherwise the
        /// type must match exactly; for example "X" adds " and ptask.PatrolType = 'X'".
        /// </summary>
        static string PatrolTypeWhere(bool patrolTypeExist, string patrolType)
        {
            if (!patrolTypeExist)
                return "";
            return string.IsNullOrWhiteSpace(patrolType) ? " and (ptask.PatrolType is null or ptask.PatrolType = '')" : " and ptask.PatrolType = '" + SqlText(patrolType) + "'";
        }

        /// <summary>Each patroller's fed back points (type 1) in the span.</summary>
        public static string GetFeedbackNumSql(string dateFrom, string dateTo, bool patrolTypeExist = false, string patrolType = "")
        {
            // Rows are already limited to IsFeedback = 1, so summing IsFeedback equals counting
            // them. The join drops points of tasks whose IsExist is not 1.
            string sql = @"select p.FeedbackMan, sum(p.IsFeedback) as 反馈点数 from CIV_PATROL_TASK_POINT p join CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1 where 1=1";
            // The time range applies only when both ends are given. Both bounds are inclusive and
            // compared against the literals as written.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                sql += string.Format(" and p.FeedbackTime >= '{0}' and p.FeedbackTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            return sql + PatrolTypeWhere(patrolTypeExist, patrolType) + " and p.Type = 1 and p.IsFeedback = 1 group by p.FeedbackMan";
        }

        /// <summary>Each patroller's reached points (type 1) in the span.</summary>
        public static string GetArriveNumSql(string dateFrom, string dateTo, bool patrolTypeExist = false, string patrolType = "")
        {
            // Each point is credited to its ArriveMan. A point reached by one user and fed back by
            // another counts once for each, in separate subqueries.
            string sql = @"select p.ArriveMan, sum(p.IsArrive) as 到位点数 from CIV_PATROL_TASK_POINT p join CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1 where 1=1";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                sql += string.Format(" and p.ArriveTime >= '{0}' and p.ArriveTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            return sql + PatrolTypeWhere(patrolTypeExist, patrolType) + " and p.Type = 1 and p.IsArrive = 1 group by p.ArriveMan";
        }

        /// <summary>Each patroller's walked pipes (reached type 2 points' lengths) in the span.</summary>
        public static string GetCoverLineSql(string dateFrom, string dateTo, bool patrolTypeExist = false, string patrolType = "")
        {
            // Type 2 points carry a Lenth value; summing it per ArriveMan gives the covered pipe
            // length. Rows with a null Lenth add nothing to the sum.
            string sql = @"select p.ArriveMan, sum(p.Lenth) as 覆盖管线长度 from CIV_PATROL_TASK_POINT p join CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1 where 1=1";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                sql += string.Format(" and p.ArriveTime >= '{0}' and p.ArriveTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            return sql + PatrolTypeWhere(patrolTypeExist, patrolType) + " and p.Type = 2 and p.IsArrive = 1 group by p.ArriveMan";
        }

        /// <summary>Each user's time and distance online (all and valid) in the span (PATROLSTATISTICS).</summary>
        public static string GetOnLineTimeAndRoadSumSql(string dateFrom, string dateTo)
        {
            // Values are cast to bigint before summing, so totals over long spans do not overflow
            // int. The columns ending in 2 are the 有效 totals.
            string sql = @"select 用户编号, sum(cast(在线时长 as bigint)) as 累计在线时长, sum(cast(有效时长 as bigint)) as 累计在线时长2,
                           sum(cast(在线里程 as bigint)) as 累计在线里程, sum(cast(有效里程 as bigint)) as 累计在线里程2 from PATROLSTATISTICS online where 1=1";
            string err;
            // Where the table has 登录时间, rows without a login time are left out of the totals.
            if (DatabaseHelper.Instance.ExistColumn("PATROLSTATISTICS", "登录时间", out err))
                sql += " and online.登录时间 is not null";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                sql += $" and online.在线日期 >= '{SqlText(dateFrom)}' and online.在线日期 <= '{SqlText(dateTo)}'";
            return sql + " group by 用户编号";
        }

        /// <summary>Each reporter's reported events in the span, over the event tables that are reported (工单事件配置表); "" when none is configured.</summary>
        public static string GetReportEventSql(string dateFrom, string dateTo)
        {
            string err;
            // Each configuration row with 是否发起 0 or 2 and 是否上报 1 names an event table and an event
            // name.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select 事件主表, 事件名称 from 工单事件配置表 where (是否发起 = 0 or 是否发起 = 2) and 是否上报 = 1", out err);
            // A failed query or no configured rows gives "", which makes both workload methods
            // return null.
            if (dt == null || !string.IsNullOrEmpty(err) || dt.Rows.Count == 0) return "";
            List<string> parts = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                // The table name is taken straight from the configuration row. Every part selects
                // the same three columns so that union all can stack them.
                string part = "select 事件名称, 上报人名称, 上报时间 from " + row["事件主表"] + " where 事件名称 = '" + SqlText(DBTool.ToString(row["事件名称"])) + "'";
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                    part += $" and 上报时间 >= '{SqlText(dateFrom)}' and 上报时间 <= '{SqlText(dateTo)}'";
                parts.Add(part);
            }
            // Counts events per reporter name across all tables. union all keeps duplicates, so
            // identical rows from two tables both count.
            return "select 上报人名称, count(*) as 上报事件数 from (select T.* from (" + string.Join(" union all ", parts) + ") T) A group by A.上报人名称";
        }
        #endregion

        #region 站点与片区
        /// <summary>The stations that have patrol tasks (CIV_PATROL_TASK.Station), of the system given (the stations' VISIBLE; none or "all": every one).</summary>
        public static ResultsEx<string> FetchPatrolTaskStationList(string sysType)
        {
            // A failure from FetchStationList is passed through unchanged.
            ResultsEx<string> result = FetchStationList(sysType);
            if (result.say.statusCode != "0000")
                return result;
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select distinct Station from CIV_PATROL_TASK where IsExist = 1 and Station is not null", out err);
            HashSet<string> used = new HashSet<string>();
            // A null table is treated as no stations in use, so every station is filtered out.
            foreach (DataRow row in dt == null ? new DataRow[0] : dt.Rows.Cast<DataRow>().ToArray())
            {
                // One Station value may list several names separated by commas; each name is
                // trimmed before it is recorded.
                foreach (string s in DBTool.ToString(row["Station"]).Split(','))
                    used.Add(s.Trim());
            }
            // Keeps FetchStationList's order and drops every station that no task names.
            result.getMe = result.getMe.Where(used.Contains).ToList();
            return result;
        }

        /// <summary>The stations (FLOW_GROUPS of type 2 named 站点_...) of the system given (none or "all": every one), in their order.</summary>
        public static ResultsEx<string> FetchStationList(string sysType)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            string sql = "select 名称, INDEXORDER from FLOW_GROUPS where 类型 = 2 and 名称 like '站点[_]%'";
            List<DbParam> pars = new List<DbParam>();
            // A given system also matches groups marked "all". Passing "all" or nothing skips the
            // filter entirely.
            if (!string.IsNullOrWhiteSpace(sysType) && !"all".Equals(sysType))
            {
                sql += " and (VISIBLE = 'all' or VISIBLE = @sys)";
                pars.Add(DbParam.New("sys", sysType));
            }
            if (CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("巡检任务统计不显示站点_全部") == "1")
                sql += " and 名称 != '站点_全部'";
            string err;
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql + " order by INDEXORDER, 名称", out err, pars);
            // A null table becomes status "0001" with the error text, and getMe is left unset.
            if (dt == null)
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "查询失败:" + err;
                return result;
            }
            // Distinct drops names repeated across groups.
            result.getMe = dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["名称"])).Distinct().ToList();
            return result;
        }

        /// <summary>The patrol areas (CIV_PATROL_AREA) of the station, top areas first.</summary>
        public static ResultsEx<string> FetchRegionList(string stationName)
        {
            ResultsEx<string> result = new ResultsEx<string>();
            // An empty station name returns "0001" without running a query.
            if (string.IsNullOrWhiteSpace(stationName))
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "站点不能为空";
                return result;
            }
            string err;
            // Matches an area whose Station equals the name, or lists it with a comma on each
            // side. For example, ",A,B," matches B.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable("select Name from CIV_PATROL_AREA where IsExist = 1 and (Station = @station or Station like @like) order by ParentID, ID", out err,
                DbParam.New("station", stationName), DbParam.New("like", "%," + stationName + ",%"));
            if (dt == null)
            {
                result.say.statusCode = "0001";
                result.say.errMsg = "查询失败:" + err;
                return result;
            }
            result.getMe = dt.Rows.Cast<DataRow>().Select(r => DBTool.ToString(r["Name"])).ToList();
            return result;
        }
        #endregion

        /// <summary>A new routine plan's sending (CIV_PATROL_PLAN.IsSend): sent at once where the patrol settings send automatically (PatrolParam.xml AutoSend).</summary>
        static void InitRoutinePatrol_Time(out int isSend)
        {
            XmlInfo settings = new PatrolOper().GetXmlInfo();
            // No settings or AutoSend off gives NOT_SEND; AutoSend on gives CREATE_SEND.
            isSend = settings != null && settings.bAutoSend ? (int)TaskSendType.CREATE_SEND : (int)TaskSendType.NOT_SEND;
        }
    }
}
