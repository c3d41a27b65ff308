/*
 * Builds SQL Server query text for patrol staff workload and patrol task statistics, runs it
 * through DatabaseHelper, turns the rows into report objects with per-row values and totals, and
 * exports those as Excel tables. The staff path runs PersonnelWorkReportForQD into
 * PersonnelWorkByStation, which left-joins the user list from GetUseSqlByStation to the event,
 * arrival, feedback, coverage and online-time subqueries; PersonnelWorkReport then converts units
 * and merges repeated users. The task path runs TaskStatistical for raw rows and
 * TaskStatisticalReport for rates and sums, and ExportTaskStatisticalReport lays them out.
 * Caller-supplied filter text is quoted with SqlText, and a caller's sort clause passes only
 * through IsSafeOrderBy. Data-dictionary values and column-existence checks are read fresh on each
 * call.
 */
using CityServer.GeneralPorject.Model.青岛;
using CityServer.LogManager;
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Text.RegularExpressions;
using MapGISCitySvr_Patrol_Standard.Module;
using MapGISCitySvr_Patrol_Standard.Entity;

namespace CityServer.GeneralPorject.DAL.青岛
{
    /// <summary>
    /// Every member is static and the class keeps no fields, so each call builds its SQL from its
    /// arguments plus the current database schema and data-dictionary state.
    /// </summary>
    public class QD_Myplan
    {
        /// <summary>
        /// 青岛版按人员统计查询所属部门的sql
        /// </summary>
        static public string GetUseSqlByDept(string dept, string UserID, string sysType)
        {
            // The inner query pairs each user ID with the 类型 1 groups the user belongs to, and a
            // dept name narrows it to that one department. A user in two departments yields two
            // rows, and the outer distinct keeps both because the selected department name
            // differs.
            string selectDeptSql = @" select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.* from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID
                                where FLOW_GROUPS.类型 = 1";
            if (!string.IsNullOrWhiteSpace(dept))
            {
                selectDeptSql += @" and  FLOW_GROUPS.名称='" + SqlText(dept) + "' ";
            }
            // The user list exposes the user name as 巡线员, leaves 站点 empty and fills 部门, giving the
            // same column shape as GetUseSqlByStation, which fills those two columns the other way
            // round.
            var sql = @"select distinct FLOW_USERS.名称 as 巡线员, FLOW_USERS.*,
                            deptInfo.名称 部门,'' 站点 ,deptInfo.INDEXORDER as 顺序 
                            from FLOW_USERS 
                            join (" + selectDeptSql + ") deptInfo on FLOW_USERS.用户ID=deptInfo.用户ID";


            // where 1=1 lets every later filter be appended the same way, with a leading and.
            sql += @" where 1=1 ";
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // sysType is compared with the department group's VISIBLE column.
                sql += " and deptInfo.VISIBLE = '" + SqlText(sysType) + "'";
            }

            var htmlText = "";
            // The 状态 = '正常' filter is added only when FLOW_USERS actually has a 状态 column, so the
            // same text runs on schemas with or without it; the ref string filled by ExistColumn
            // is not read.
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", ref htmlText))
            {
                sql += " and FLOW_USERS.状态='正常'";
            }

            return sql;
        }
        /// <summary>
        /// 青岛版按人员统计查询站点的sql
        /// </summary>
        static public string GetUseSqlByStation(string station, string UserID, string sysType)
        {
            // LIKE '站点[_]%' uses SQL Server bracket syntax so the underscore is a literal
            // character rather than a single-character wildcard: a group named 站点_X matches, while
            // 站点X does not. Only groups of 类型 2 count as stations.
            string selectstationSql = @" select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.* from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID
                                   where FLOW_GROUPS.类型 = 2 and  FLOW_GROUPS.名称 LIKE '站点[_]%'";
            //类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                selectstationSql += " and FLOW_GROUPS.VISIBLE = '" + SqlText(sysType) + "'";
            }
            //站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // A comma-separated station argument becomes exact-name alternatives: "A,B" gives
                // and (FLOW_GROUPS.名称 = 'A' or FLOW_GROUPS.名称 = 'B'). An empty entry, as in
                // "A,,B", still adds an alternative comparing with ''.
                var stationArr = station.Split(',');
                var stationStrList = new List<string>();
                for (int i = 0; i < stationArr.Length; i++)
                {
                    stationStrList.Add($"FLOW_GROUPS.名称 = '{SqlText(stationArr[i])}'");
                }
                selectstationSql += $" and ({string.Join(" or ", stationStrList)})";
            }
            else
            {
                // With no explicit station list, this data-dictionary switch decides whether the
                // catch-all group 站点_全部 is hidden; only the exact value "1" hides it.
                var showStationKey = "巡检任务统计不显示站点_全部";
                var showStationValue = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue(showStationKey);
                if (showStationValue == "1") selectstationSql += $" and FLOW_GROUPS.名称 != '站点_全部' ";

                // 负责的站点
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    // Stations tied to the user's plans become LIKE alternatives. Seeding the
                    // group with 1=0 means an empty or all-blank list leaves and (1=0), so the
                    // user gets no stations instead of every station; entries A and B give and
                    // (1=0 or ... like '%A%' or ... like '%B%').
                    var planList = MapGISCitySvr_Patrol_Standard.Module.MyPlan.FetchPlanStationList(UserID, "");
                    selectstationSql += $" and (1=0";//头开始
                    foreach (var dr in planList.getMe)
                    {
                        if (string.IsNullOrEmpty(dr)) continue;
                        selectstationSql = selectstationSql + $" or FLOW_GROUPS.名称 like '%{dr}%'";
                    }
                    selectstationSql += ")";//尾闭合
                }
            }
            //最终sql
            var sql = @"select distinct FLOW_USERS.名称 as 巡线员, FLOW_USERS.*,
                            '' 部门,stationInfo.名称 站点 ,stationInfo.INDEXORDER as 顺序 
                            from FLOW_USERS 
                            join (" + selectstationSql + " ) stationInfo on FLOW_USERS.用户ID=stationInfo.用户ID";
            //巡检员
            var staffRole = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("工作量统计角色");
            // The 工作量统计角色 value is a comma-separated list of role group names; when set, the inner
            // join keeps only users holding at least one of these 类型 2 groups. No roleInfo column
            // is selected, so distinct folds users with several of the roles back into one row per
            // station. When blank, roles are not restricted.
            if (!string.IsNullOrWhiteSpace(staffRole))
            {
                var roles = staffRole.Split(',');
                var roleStrList = new List<string>();
                string roleSql;
                foreach (var role in roles)
                {
                    roleStrList.Add($" FLOW_GROUPS.名称 ='{role}' ");
                }
                roleSql = @"select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.* from FlOW_USER_ROLE join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID
                               where FLOW_GROUPS.类型 = 2 and (" + string.Join(" or ", roleStrList) + ")";
                sql += @" join (" + roleSql + ") roleInfo on roleInfo.用户ID=FLOW_USERS.用户ID ";
            }
            // The inner join on PATROLMAN together with K.EXIST = 1 below drops users without a
            // PATROLMAN row or whose row has a different EXIST value.
            sql += " join PATROLMAN K on FLOW_USERS.用户ID = K.USERID";

            sql += @" where 1=1 ";

            var htmlText = "";
            if (DatabaseHelper.Instance.ExistColumn("FLOW_USERS", "状态", ref htmlText))
            {
                sql += " and FLOW_USERS.状态='正常'";
            }
            sql += " and K.EXIST =1";

            return sql;
        }
        /// <summary>
        /// 获取反馈点数
        /// </summary>
        static public string GetFeedbackNumSql(string dateFrom, string dateTo)
        {
            // Shorthand that leaves out the patrol-type filter entirely.
            return GetFeedbackNumSql(dateFrom, dateTo, false, "");
        }
        /// <summary>
        /// 获取反馈点数(任务类型)
        /// </summary>
        static public string GetFeedbackNumSql(string dateFrom, string dateTo, bool patrolTypeExist, string patrolType)
        {
            // Counts feedback per FeedbackMan by summing IsFeedback over Type 1 points whose task
            // still has IsExist = 1; since the trailing filter keeps only IsFeedback = 1 rows, the
            // sum equals the number of such points.
            string feedbackNumSql = @"select p.FeedbackMan,SUM(p.IsFeedback) as 反馈点数 from CIV_PATROL_TASK_POINT p
                                        join  CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1
                                       where 1=1 ";
            // The date range applies only when both ends are given, and one bound alone is
            // ignored. Both bounds are inclusive and compared with FeedbackTime.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                feedbackNumSql += string.Format(@" and p.FeedbackTime >= '{0}' and p.FeedbackTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (patrolTypeExist)
            {
                // patrolTypeExist is true only when CIV_PATROL_TASK has a PatrolType column; then
                // a blank patrolType selects untyped tasks (NULL or empty) rather than all tasks,
                // and a non-blank one selects that exact type.
                if (string.IsNullOrWhiteSpace(patrolType))
                    feedbackNumSql += " AND (ptask.PatrolType IS NULL OR ptask.PatrolType = '') ";
                else
                    feedbackNumSql += string.Format(" AND ptask.PatrolType = '{0}' ", SqlText(patrolType));
            }
            feedbackNumSql += " and p.type=1 and p.IsFeedback=1 group by p.FeedbackMan";
            return feedbackNumSql;
        }
        /// <summary>
        /// 获取在线时长和在线里程
        /// </summary>
        static public string GetOnLineTimeAndRoadSumSql(string dateFrom, string dateTo)
        {
            // Each column is cast to bigint before SUM, so the total is computed as bigint and not
            // held to the int range. The plain columns feed 累计在线时长/累计在线里程 and the 有效 columns feed
            // the variants ending in 2, which PersonnelWorkReport treats as the effective figures.
            string sql = @"select 用户编号,SUM(cast(在线时长 as bigint)) as 累计在线时长,SUM(cast(有效时长 as bigint)) as 累计在线时长2,
                                                SUM(cast(在线里程 as bigint)) as 累计在线里程,SUM(cast(有效里程 as bigint)) as 累计在线里程2 from PATROLSTATISTICS online
                                                where 1=1 ";
            string hasLoginTime = "";
            // 是否有登录时间字段 有登录时间 说明已更新至最新sql 需加上此限制 防止历史数据重复计算
            if (DatabaseHelper.Instance.ExistColumn("PATROLSTATISTICS", "登录时间", ref hasLoginTime))
            {
                sql += @" and online.登录时间 is not null ";
            }
            // Unlike the point queries, this uses IsNullOrWhiteSpace, so whitespace-only bounds
            // also turn the date filter off; the range on 在线日期 is inclusive at both ends.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                sql += $@" and online.在线日期 >= '{SqlText(dateFrom)}' and online.在线日期 <= '{SqlText(dateTo)}'";
            }
            sql += " group by 用户编号";
            return sql;
        }
        /// <summary>
        /// 获取覆盖管线长度
        /// </summary>
        static public string GetCoverLineSql(string dateFrom, string dateTo)
        {
            return GetCoverLineSql(dateFrom, dateTo, false, "");
        }
        /// <summary>
        /// 获取覆盖管线长度(任务类型)
        /// </summary>
        static public string GetCoverLineSql(string dateFrom, string dateTo, bool patrolTypeExist, string patrolType)
        {
            // Coverage length is the sum of Lenth over arrived Type 2 points, grouped by ArriveMan
            // and dated by ArriveTime rather than FeedbackTime.
            string coverLineSql = @"select p.ArriveMan, SUM(p.Lenth) as 覆盖管线长度 from CIV_PATROL_TASK_POINT p 
                                    join  CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1
                                    where 1=1 ";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                coverLineSql += string.Format(@" and p.ArriveTime >= '{0}' and p.ArriveTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (patrolTypeExist)
            {
                if (string.IsNullOrWhiteSpace(patrolType))
                    coverLineSql += " AND (ptask.PatrolType IS NULL OR ptask.PatrolType = '') ";
                else
                    coverLineSql += string.Format(" AND ptask.PatrolType = '{0}' ", SqlText(patrolType));
            }
            coverLineSql += " and p.Type=2 and p.IsArrive=1 group by p.ArriveMan";
            return coverLineSql;
        }
        /// <summary>
        /// 获取到位点数
        /// </summary>
        static public string GetArriveNumSql(string dateFrom, string dateTo)
        {
            return GetArriveNumSql(dateFrom, dateTo, false, "");
        }
        /// <summary>
        /// 获取到位点数(任务类型)
        /// </summary>
        static public string GetArriveNumSql(string dateFrom, string dateTo, bool patrolTypeExist, string patrolType)
        {
            // Arrival counts use Type 1 points with IsArrive = 1, so summing IsArrive counts the
            // arrived points of each ArriveMan. Both this query and the feedback query cover Type
            // 1 points, but this one groups and dates by the arrival fields.
            string arriveNumSql = @"select p.ArriveMan, SUM(p.IsArrive) as 到位点数 from CIV_PATROL_TASK_POINT p
                                    join  CIV_PATROL_TASK ptask on p.TaskID = ptask.ID and ptask.IsExist = 1
                                    where 1=1 ";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                arriveNumSql += string.Format(@" and p.ArriveTime >= '{0}' and p.ArriveTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            if (patrolTypeExist)
            {
                if (string.IsNullOrWhiteSpace(patrolType))
                    arriveNumSql += " AND (ptask.PatrolType IS NULL OR ptask.PatrolType = '') ";
                else
                    arriveNumSql += string.Format(" AND ptask.PatrolType = '{0}' ", SqlText(patrolType));
            }
            arriveNumSql += " and p.Type=1 and p.IsArrive=1 group by p.ArriveMan";
            return arriveNumSql;
        }
        /// <summary>
        /// 上报事件数
        /// </summary>
        static public string GetReportEventSql(string dateFrom, string dateTo)
        {

            string err = "";
            // The config table lists which event tables and event names count as reported events:
            // rows with 是否发起 0 or 2 and 是否上报 = 1.
            string sql = @"select 事件主表,事件名称 
                      from 工单事件配置表
                        where (是否发起 = 0 or 是否发起 = 2) and 是否上报 = 1";

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            // A failed config query returns an empty string, which PersonnelWorkByStation takes as
            // a reason to return null instead of a report table.
            if (dt == null || !string.IsNullOrEmpty(err)) return "";

            string eventNumSql = "select 上报人名称,count(*) as 上报事件数 from (";// 外层头

            sql = "select 事件名称,上报人名称,上报时间";

            // Each config row adds one select against its 事件主表, limited to its 事件名称, chained with
            // union all: rows T1/N1 and T2/N2 give ... from T1 where 事件名称 = 'N1' union all select
            // ... from T2 where 事件名称 = 'N2'. The break on the last row keeps a dangling union all
            // off the end, and the date filter, when both bounds exist, is repeated inside each
            // branch.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var drTemp = dt.Rows[i];

                sql += " from " + drTemp["事件主表"].ToString() + " where 事件名称 = '" + drTemp["事件名称"].ToString() + "'";
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    sql += $@"  and 上报时间 >= '{SqlText(dateFrom)}' and 上报时间<= '{SqlText(dateTo)}' ";
                }

                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 事件名称,上报人名称,上报时间";
                }
            }

            // The union is wrapped as T inside A, and the outer query counts rows per 上报人名称,
            // giving one event total per reporter name.
            eventNumSql += $@"select T.*  
                                              from ({sql}) T )A ";
            eventNumSql += " group by A.上报人名称";

            return eventNumSql;
        }
        /// <summary>
        /// 根据站点倒叙查询人员工作量关联信息
        /// </summary>
        public static DataTable PersonnelWorkByStation(string station, string dateFrom, string dateTo, string sysType = "", string UserID = "", string sortFields = "", string direction = "", string department = "", string role = "", string patrolType = "")
        {
            string exist = "";
            // The PatrolType column check is made once here and passed to all three point-based
            // subqueries, so they filter the same way.
            bool patrolTypeExist = DatabaseHelper.Instance.ExistColumn("CIV_PATROL_TASK", "PatrolType", ref exist);

            var eventNumSql = GetReportEventSql(dateFrom, dateTo);// 上报事件数
            if (string.IsNullOrWhiteSpace(eventNumSql)) return null;

            //巡线员用户sql
            var userSql = GetUseSqlByStation(station, UserID, sysType);
            var arriveNumSql = GetArriveNumSql(dateFrom, dateTo, patrolTypeExist, patrolType);
            var coverLineSql = GetCoverLineSql(dateFrom, dateTo, patrolTypeExist, patrolType);
            var feedbackNumSql = GetFeedbackNumSql(dateFrom, dateTo, patrolTypeExist, patrolType);
            var onLineInfoSql = GetOnLineTimeAndRoadSumSql(dateFrom, dateTo);
            // The user list t1 is the left side of every join, so users with no activity still
            // appear with NULL figures, which PersonnelWorkReport turns into zeros or dashes.
            // Event counts join by display name (巡线员 to 上报人名称), while point and online figures
            // join by 用户ID. Feedback fills slot {3} and coverage slot {4}, matching the t4 and t5
            // join conditions.
            var sql = string.Format(@"select * from (select t1.*,t2.上报事件数,t3.到位点数,t4.反馈点数,t5.覆盖管线长度,t6.累计在线时长,t6.累计在线时长2,t6.累计在线里程,t6.累计在线里程2 from
                                                       ({0}) t1 left join ({1}) t2 on t1.巡线员 = t2.上报人名称
                                                       left join ({2}) t3 on t1.用户ID = t3.ArriveMan
                                                       left join ({3}) t4 on t1.用户ID = t4.FeedbackMan
                                                       left join ({4}) t5 on t1.用户ID = t5.ArriveMan
                                                       left join ({5}) t6 on t1.用户ID = t6.用户编号 ) t", userSql, eventNumSql, arriveNumSql, feedbackNumSql, coverLineSql, onLineInfoSql);
            // Department or role filtering wraps the whole result again, left-joining every
            // department (类型 1) and role (类型 2) name of each user; a user with several of either
            // yields several rows before the equality filters keep the matching ones.
            if (!string.IsNullOrWhiteSpace(department) || !string.IsNullOrWhiteSpace(role))
            {
                //部门
                var deptSql = @"  select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.名称  from FlOW_USER_ROLE 
                join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID           
                                   where FLOW_GROUPS.类型 =1";
                //角色
                var roleSql = @"  select FlOW_USER_ROLE.用户ID, FLOW_GROUPS.名称  from FlOW_USER_ROLE 
                join FLOW_GROUPS on FLOW_GROUPS.机构ID = FlOW_USER_ROLE.机构ID           
                                   where FLOW_GROUPS.类型 =2";
                sql = $@"select n1.*,n2.名称 as 部门,n3.名称 as 角色 from ({sql}) n1 left join ({deptSql}) n2 on n2.用户ID=n1.用户ID left join ({roleSql}) n3 on n3.用户ID=n1.用户ID where 1=1";
                if (!string.IsNullOrWhiteSpace(department))
                {
                    sql += $@" and  n2.名称='{SqlText(department)}'";
                }
                if (!string.IsNullOrWhiteSpace(role))
                {
                    sql += $@" and  n3.名称='{SqlText(role)}'";
                }
            }
            // A caller-supplied order is used only when both parts are present and pass
            // IsSafeOrderBy; otherwise the default order by 顺序, 站点, 巡线员 applies. Any sort field
            // must name a column of the final select, including after the department/role
            // wrapping.
            if (!string.IsNullOrWhiteSpace(sortFields) && !string.IsNullOrWhiteSpace(direction) && IsSafeOrderBy(sortFields, direction))
            {
                sql += " order by " + sortFields + " " + direction;
            }
            else
            {
                sql += " order by 顺序,站点,巡线员";
            }

            var err = "";

            // The error string is discarded here, so callers see only what ExecuteDataTable
            // returns.
            return DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
        }
        /// <summary>
        /// 人员工作量报表
        /// </summary>
        public static ResultsEx<PersonnelWorkSumInfoQD> PersonnelWorkReport(DataTable dt_PersonnelWork,
            string dateFrom, string dateTo)
        {
            var resultsEx = new ResultsEx<PersonnelWorkSumInfoQD>();
            // A null table, as produced when the event config query fails, yields a result whose
            // getMe list is empty; ExportPersonnelWorkReport copes by adding a blank summary.
            if (dt_PersonnelWork == null)
            {
                return resultsEx;
            }
            var personnelWorkSumInfo = new PersonnelWorkSumInfoQD();
            // Both lookups are loaded once before the loop: all department groups, and every pair
            // of user name and 机构ID for department membership. Rows are then picked from them with
            // DataTable.Select.
            var selectDepartSql = "select * from flow_groups where 类型 = '1'";//部门
            var departs = DatabaseHelper.Instance.ExecuteDataTable(selectDepartSql);

            var sql = $"select A.名称,B.机构ID from FLOW_USERS A join FLOW_USER_ROLE B on A.用户ID = B.用户ID\r\n                                join FLOW_GROUPS C  on B.机构ID = C.机构ID where C.类型 = '1'";
            var dt_organization = DatabaseHelper.Instance.ExecuteDataTable(sql);
            foreach (DataRow dr in dt_PersonnelWork.Rows)
            {
                var flag = false;
                var personelWork = new PersonnelWorkQD();
                personelWork.stationName = dr["站点"].ToString();
                personelWork.dept = dr["部门"].ToString();
                personelWork.userName = dr["巡线员"].ToString();
                personelWork.organizationName = "";
                // Only the first department row found for the user's name is used, so a user in
                // several departments shows a single organization.
                var drs = dt_organization.Select($"名称 = '{personelWork.userName}'");
                if (drs.Length > 0)
                {
                    string 机构ID = DBTool.ToString(drs[0]["机构ID"]);
                    var departRow = departs.Select($"机构ID = '{机构ID}'");
                    var departName = DBTool.ToString(departRow[0]["名称"]);
                    var 编码 = DBTool.ToString(departRow[0]["编码"]);
                    string parentCode = "";
                    // The parent code is the department's 编码 with its last dash segment dropped:
                    // "01-02-03" splits into three parts, the loop takes "01" and "02" and joins
                    // them as "01-02". A code with no dash gives an empty parent code.
                    for (int i = 0; i < 编码.Split('-').Length - 1; i++)
                    {
                        parentCode += 编码.Split('-')[i];
                        if (i < 编码.Split('-').Length - 2) parentCode += "-";
                    }
                    // When a department with the parent code exists, the organization reads
                    // parentName-departName; otherwise it is the department name alone.
                    var rows = departs.Select($"编码 = '{parentCode}'");
                    if (rows.Length > 0)
                    {
                        string parentName = DBTool.ToString(rows[0]["名称"]);
                        personelWork.organizationName = parentName + "-" + departName;
                    }
                    else
                    {
                        personelWork.organizationName = departName;
                    }
                }
                // A row whose user is already listed only extends that entry's station text and is
                // then skipped, so each user's figures, and the totals, come from the user's first
                // row alone. The new station is appended after a comma unless the new row's
                // station name already contains the accumulated station text.
                foreach (PersonnelWorkQD infoItem in personnelWorkSumInfo.list)
                {
                    // 人员工作量的巡线员的重复则累加站点
                    if (infoItem.userName == personelWork.userName)
                    {
                        flag = true;
                        var results = personnelWorkSumInfo.list.Find(infoItem1 => infoItem1.userName == infoItem.userName);
                        if (results != null)
                        { 
                            if (!personelWork.stationName.Contains(results.stationName))
                            {
                                results.stationName = results.stationName + "," + personelWork.stationName;
                            }
                        }
                        break;
                    }
                }
                if (flag) continue;

                // Empty cells from the left joins become 0 for events and "0" for point counts;
                // when both point counts are zero, both are shown as a dash instead.
                personelWork.reportIncidentNum = dr["上报事件数"].ToString() == "" ? 0 : Convert.ToInt32(dr["上报事件数"]);
                personelWork.arriveNum = dr["到位点数"].ToString() == "" ? "0" : dr["到位点数"].ToString();
                personelWork.feedbackNum = dr["反馈点数"].ToString() == "" ? "0" : dr["反馈点数"].ToString();
                if (personelWork.arriveNum == "0" && personelWork.feedbackNum == "0")
                {
                    personelWork.arriveNum = "—";
                    personelWork.feedbackNum = "—";
                }
                // Coverage length is divided by 1000 and rounded to two places, so 12340 becomes
                // 12.34; a missing value shows as a dash rather than 0.
                personelWork.coverLineLength = dr["覆盖管线长度"].ToString() == "" ? "—" :
                    Convert.ToString(Math.Round(Convert.ToDouble(dr["覆盖管线长度"]) / 1000, 2));
                // Time sums are divided by 3,600,000 and mileage sums by 1,000,000, each rounded
                // to two places, so 9,000,000 in a time column becomes 2.5 hours. The columns
                // ending in 2 fill onLineTimeSum and onLineRoadSum, and the plain columns fill the
                // fields ending in All.
                personelWork.onLineTimeSum = dr["累计在线时长2"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(dr["累计在线时长2"]) / 3600000, 2);
                personelWork.onLineRoadSum = dr["累计在线里程2"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(dr["累计在线里程2"]) / 1000000, 2);
                personelWork.onLineTimeSumAll = dr["累计在线时长"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(dr["累计在线时长"]) / 3600000, 2);
                personelWork.onLineRoadSumAll = dr["累计在线里程"].ToString() == "" ? 0 : Math.Round(Convert.ToDouble(dr["累计在线里程"]) / 1000000, 2);
                // The daily averages divide by the calendar days in the inclusive range: adding
                // one day to dateTo makes day 1 through day 10 count as 10 days, so 25 hours gives
                // 2.5 per day. Without both dates the averages equal the totals.
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    DateTime startDate = new DateTime();
                    DateTime endDate = new DateTime();
                    DateTime.TryParse(dateFrom, out startDate);
                    DateTime.TryParse(dateTo, out endDate);
                    endDate = endDate.AddDays(1);
                    personelWork.onLineTimeDaySum = Math.Round(personelWork.onLineTimeSum / (endDate - startDate).Days, 2);
                    personelWork.onLineRoadDaySum = Math.Round(personelWork.onLineRoadSum / (endDate - startDate).Days, 2);
                }
                else
                {
                    personelWork.onLineTimeDaySum = personelWork.onLineTimeSum;
                    personelWork.onLineRoadDaySum = personelWork.onLineRoadSum;
                }

                personnelWorkSumInfo.list.Add(personelWork);
                personnelWorkSumInfo.reportIncidentNumSum += personelWork.reportIncidentNum;
                // Dashes count as zero in the totals, and each running total is re-rounded to two
                // places after every row.
                personnelWorkSumInfo.arriveNumSum += personelWork.arriveNum == "—" ? 0 : Convert.ToInt32(personelWork.arriveNum);
                personnelWorkSumInfo.feedbackNumSum += personelWork.feedbackNum == "—" ? 0 : Convert.ToInt32(personelWork.feedbackNum);
                personnelWorkSumInfo.coverLineLengthSum += personelWork.coverLineLength == "—" ? 0 : Convert.ToDouble(personelWork.coverLineLength);
                personnelWorkSumInfo.onLineTimeSumTotal += personelWork.onLineTimeSum;
                personnelWorkSumInfo.onLineRoadSumTotal += personelWork.onLineRoadSum;
                personnelWorkSumInfo.onLineTimeDaySumTotal += personelWork.onLineTimeDaySum;
                personnelWorkSumInfo.onLineRoadDaySumTotal += personelWork.onLineRoadDaySum;
                personnelWorkSumInfo.onLineTimeSumAllTotal += personelWork.onLineTimeSumAll;
                personnelWorkSumInfo.onLineRoadSumAllTotal += personelWork.onLineRoadSumAll;
                personnelWorkSumInfo.coverLineLengthSum = Math.Round(personnelWorkSumInfo.coverLineLengthSum, 2);
                personnelWorkSumInfo.onLineTimeSumTotal = Math.Round(personnelWorkSumInfo.onLineTimeSumTotal, 2);
                personnelWorkSumInfo.onLineRoadSumTotal = Math.Round(personnelWorkSumInfo.onLineRoadSumTotal, 2);
                personnelWorkSumInfo.onLineTimeDaySumTotal = Math.Round(personnelWorkSumInfo.onLineTimeDaySumTotal, 2);
                personnelWorkSumInfo.onLineRoadDaySumTotal = Math.Round(personnelWorkSumInfo.onLineRoadDaySumTotal, 2);
                personnelWorkSumInfo.onLineTimeSumAllTotal = Math.Round(personnelWorkSumInfo.onLineTimeSumAllTotal, 2);
                personnelWorkSumInfo.onLineRoadSumAllTotal = Math.Round(personnelWorkSumInfo.onLineRoadSumAllTotal, 2);
            }
            resultsEx.getMe.Add(personnelWorkSumInfo);
            return resultsEx;
        }
        /// <summary>
        /// 获取人员工作量数据
        /// </summary>
        public static ResultsEx<PersonnelWorkSumInfoQD> PersonnelWorkReportForQD(string station, string dateFrom, string dateTo, string sysType, string UserID, string sortFields, string direction, string department, string role, string patrolType)
        {
            // PersonnelWorkReport accepts a null table from PersonnelWorkByStation, so the failure
            // path still returns a ResultsEx, just with no summary entry.
            DataTable dataTable = PersonnelWorkByStation(station, dateFrom, dateTo, sysType, UserID, sortFields, direction, department, role, patrolType);
            return PersonnelWorkReport(dataTable, dateFrom, dateTo);
        }
        /// <summary>
        /// 导出人员工作量数据
        /// </summary>
        public static string ExportPersonnelWorkReport(string station, string dateFrom, string dateTo, string sysType, string UserID, string showType, string sortFields, string direction, string department, out string statusCode, out string errMsg, string role = "", string mileageType = "")
        {
            // These defaults are overwritten by the out values of CreateWorkExcel at the end.
            statusCode = "0000";
            errMsg = "";

            // The patrol type goes in as an empty string, so where CIV_PATROL_TASK has a
            // PatrolType column the export counts only tasks without a type.
            ResultsEx<PersonnelWorkSumInfoQD> resultsEx = PersonnelWorkReportForQD(station, dateFrom, dateTo, sysType, UserID, sortFields, direction, department, role, "");
            DataTable dt = new DataTable();

            // The coverage column is included when showType is blank, "all" or "LineOnly"; any
            // other value leaves it out of both the data rows and the total row.
            var flag = string.IsNullOrWhiteSpace(showType) || showType == "all" || showType == "LineOnly";

            dt.Columns.Add("序号");
            dt.Columns.Add("站点");
            dt.Columns.Add("组织");
            dt.Columns.Add("巡检员");
            dt.Columns.Add("上报事件数");
            if (flag)
            {
                dt.Columns.Add("覆盖管线长度(公里)");
            }
            dt.Columns.Add("累计有效时长(小时)");
            dt.Columns.Add("累计有效里程(公里)");
            // A non-blank mileageType adds the raw online time and mileage columns beside the
            // effective ones.
            if (!string.IsNullOrWhiteSpace(mileageType))
            {
                dt.Columns.Add("累计在线时长(小时)");
                dt.Columns.Add("累计在线里程(公里)");
            }
            dt.Columns.Add("到位点数");
            dt.Columns.Add("反馈点数");
            dt.Columns.Add("日均在线时长(小时)");
            dt.Columns.Add("日均在线里程(公里)");

            // An empty result gets a blank summary so the indexing below holds, and the sheet then
            // has only a total row of default values.
            if (resultsEx.getMe.Count == 0) resultsEx.getMe.Add(new PersonnelWorkSumInfoQD());
            for (int i = 0; i < resultsEx.getMe[0].list.Count; i++)
            {
                DataRow row = dt.NewRow();
                row["序号"] = (i + 1).ToString();
                row["站点"] = resultsEx.getMe[0].list[i].stationName;
                row["组织"] = resultsEx.getMe[0].list[i].organizationName;
                row["巡检员"] = resultsEx.getMe[0].list[i].userName;
                row["上报事件数"] = resultsEx.getMe[0].list[i].reportIncidentNum;
                if (flag)
                {
                    row["覆盖管线长度(公里)"] = resultsEx.getMe[0].list[i].coverLineLength;
                }
                row["累计有效时长(小时)"] = resultsEx.getMe[0].list[i].onLineTimeSum;
                row["累计有效里程(公里)"] = resultsEx.getMe[0].list[i].onLineRoadSum;
                if (!string.IsNullOrWhiteSpace(mileageType))
                {
                    row["累计在线时长(小时)"] = resultsEx.getMe[0].list[i].onLineTimeSumAll;
                    row["累计在线里程(公里)"] = resultsEx.getMe[0].list[i].onLineRoadSumAll;
                }
                row["到位点数"] = resultsEx.getMe[0].list[i].arriveNum;
                row["反馈点数"] = resultsEx.getMe[0].list[i].feedbackNum;
                row["日均在线时长(小时)"] = resultsEx.getMe[0].list[i].onLineTimeDaySum;
                row["日均在线里程(公里)"] = resultsEx.getMe[0].list[i].onLineRoadDaySum;
                dt.Rows.Add(row);
            }
            // The closing row puts 合计 in the 站点 column; 组织 is never set and stays empty.
            DataRow lastRow = dt.NewRow();
            lastRow["序号"] = "";
            lastRow["站点"] = "合计";
            lastRow["巡检员"] = "";
            lastRow["上报事件数"] = resultsEx.getMe[0].reportIncidentNumSum;
            if (flag)
            {
                lastRow["覆盖管线长度(公里)"] = resultsEx.getMe[0].coverLineLengthSum;
            }
            lastRow["累计有效时长(小时)"] = resultsEx.getMe[0].onLineTimeSumTotal;
            lastRow["累计有效里程(公里)"] = resultsEx.getMe[0].onLineRoadSumTotal;
            if (!string.IsNullOrWhiteSpace(mileageType))
            {
                lastRow["累计在线时长(小时)"] = resultsEx.getMe[0].onLineTimeSumAllTotal;
                lastRow["累计在线里程(公里)"] = resultsEx.getMe[0].onLineRoadSumAllTotal;
            }
            lastRow["到位点数"] = resultsEx.getMe[0].arriveNumSum;
            lastRow["反馈点数"] = resultsEx.getMe[0].feedbackNumSum;
            lastRow["日均在线时长(小时)"] = resultsEx.getMe[0].onLineTimeDaySumTotal;
            lastRow["日均在线里程(公里)"] = resultsEx.getMe[0].onLineRoadDaySumTotal;
            dt.Rows.Add(lastRow);
            return CreateWorkExcel(dt, out statusCode, out errMsg);
        }
        /// <summary>
        /// 创建EXCEL
        /// </summary>
        static string CreateWorkExcel(DataTable dtTable, out string statusCode, out string errMsg)
        {
            // These four column names go as the last argument to ExportOper.Export2Excel together
            // with the table and the title 人员工作量报表, and the string it returns is passed back
            // unchanged.
            List<string> integer = new List<string>();
            integer.Add("累计在线时长(小时)");
            integer.Add("累计在线里程(公里)");
            integer.Add("日均在线时长(小时)");
            integer.Add("日均在线里程(公里)");
            return ExportOper.Export2Excel(dtTable, "人员工作量报表", out statusCode, out errMsg, integer);
        }
        /// <summary>
        /// 导出任务统计报表
        /// </summary>
        public static string ExportTaskStatisticalReport(string dept, string taskTye, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType, out string statusCode, out string errMsg, string patrolType = "")
        {
            statusCode = "0000";
            errMsg = "";
            // UserID is passed as empty, so the export does not restrict stations by the user's
            // plans.
            ResultsEx<TaskStatisticalSum> resultsEx = TaskStatisticalReport(dept, taskTye, station, dateFrom, dateTo, userName, cycle, sysType, "", patrolType);
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("序号");
            dataTable.Columns.Add("站点");
            dataTable.Columns.Add("巡检员");
            dataTable.Columns.Add("任务名称");
            dataTable.Columns.Add("开始时间");
            dataTable.Columns.Add("结束时间");
            dataTable.Columns.Add("巡检周期");
            dataTable.Columns.Add("巡检对象");
            dataTable.Columns.Add("覆盖管线长度(公里)");
            dataTable.Columns.Add("管线总长(公里)");
            dataTable.Columns.Add("覆盖率");
            dataTable.Columns.Add("到位点数");
            dataTable.Columns.Add("需到位总点数");
            dataTable.Columns.Add("到位率");
            dataTable.Columns.Add("反馈点数");
            dataTable.Columns.Add("需反馈总点数");
            dataTable.Columns.Add("反馈率");
            dataTable.Columns.Add("备注");
            // An empty getMe means TaskStatisticalReport caught an exception; the export then
            // returns an empty string with status 0001 and that exception's message, without
            // building a file.
            if (resultsEx.getMe.Count == 0)
            {
                statusCode = "0001";
                errMsg = resultsEx.say.errMsg;
                return "";
            }
            for (int i = 0; i < resultsEx.getMe[0].infos.Count; i++)
            {
                DataRow dataRow = dataTable.NewRow();
                dataRow["序号"] = (i + 1).ToString();
                dataRow["站点"] = resultsEx.getMe[0].infos[i].stationName;
                dataRow["巡检员"] = resultsEx.getMe[0].infos[i].userName;
                dataRow["任务名称"] = resultsEx.getMe[0].infos[i].taskName;
                dataRow["开始时间"] = resultsEx.getMe[0].infos[i].startTime;
                dataRow["结束时间"] = resultsEx.getMe[0].infos[i].endTime;
                dataRow["巡检周期"] = resultsEx.getMe[0].infos[i].cycle;
                dataRow["巡检对象"] = resultsEx.getMe[0].infos[i].equipment;
                dataRow["覆盖管线长度(公里)"] = resultsEx.getMe[0].infos[i].coverLineLength;
                dataRow["管线总长(公里)"] = resultsEx.getMe[0].infos[i].totalLineLength;
                dataRow["覆盖率"] = resultsEx.getMe[0].infos[i].coverRate;
                dataRow["到位点数"] = resultsEx.getMe[0].infos[i].arriveNum;
                dataRow["需到位总点数"] = resultsEx.getMe[0].infos[i].totalNum;
                dataRow["到位率"] = resultsEx.getMe[0].infos[i].arriveRate;
                dataRow["反馈点数"] = resultsEx.getMe[0].infos[i].feedbackNum;
                dataRow["需反馈总点数"] = resultsEx.getMe[0].infos[i].feedbackTotalNum;
                dataRow["反馈率"] = resultsEx.getMe[0].infos[i].feedbackRate;
                dataRow["备注"] = resultsEx.getMe[0].infos[i].remark;
                dataTable.Rows.Add(dataRow);
            }
            // The total row carries the summed counts and lengths and the overall rates computed
            // from those sums, not an average of the per-task rates.
            DataRow sumRow = dataTable.NewRow();
            sumRow["序号"] = "";
            sumRow["站点"] = "合计";
            sumRow["巡检员"] = "";
            sumRow["任务名称"] = "";
            sumRow["开始时间"] = "";
            sumRow["结束时间"] = "";
            sumRow["巡检周期"] = "";
            sumRow["巡检对象"] = "";
            sumRow["覆盖管线长度(公里)"] = resultsEx.getMe[0].coverLineLengthSum;
            sumRow["管线总长(公里)"] = resultsEx.getMe[0].totalLineLengthSum;
            sumRow["覆盖率"] = resultsEx.getMe[0].coverRateSum;
            sumRow["到位点数"] = resultsEx.getMe[0].arriveNumSum;
            sumRow["需到位总点数"] = resultsEx.getMe[0].totalNumSum;
            sumRow["到位率"] = resultsEx.getMe[0].arriveRateSum;
            sumRow["反馈点数"] = resultsEx.getMe[0].feedbackNumSum;
            sumRow["需反馈总点数"] = resultsEx.getMe[0].feedbackTotalNumSum;
            sumRow["反馈率"] = resultsEx.getMe[0].feedbackRateSum;
            sumRow["备注"] = "";
            dataTable.Rows.Add(sumRow);
            return ExportOper.Export2Excel(dataTable, "任务统计报表", out statusCode, out errMsg, null);
        }
        /// <summary>
        /// 任务统计报表
        /// </summary>
        public static ResultsEx<TaskStatisticalSum> TaskStatisticalReport(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "", string patrolType = "")
        {
            ResultsEx<TaskStatisticalSum> resultsEx = new ResultsEx<TaskStatisticalSum>();
            try
            {
                // TaskStatistical throws when its query fails; the catch below stores the message
                // in say.errMsg and leaves getMe empty.
                DataTable dataTable = TaskStatistical(dept, taskType, station, dateFrom, dateTo, userName, cycle, sysType, UserID, patrolType);
                TaskStatisticalSum taskStatisticalSum = new TaskStatisticalSum();
                int arriveSum = 0;
                int feedbackSum = 0;
                int totalSum = 0;
                int feedbackTotalSum = 0;
                double coverLengthSum = 0.0;
                double totalLengthSum = 0.0;
                // Loads every pair of user name and station group once, reused for each task row
                // to list all stations of the row's user.
                string sql = @"  select U.名称 ,G.名称 站点名称 from FLOW_USERS U
                                        left join [FLOW_USER_ROLE] R  on U.[用户ID]=R.[用户ID]
                                        left join [FLOW_GROUPS] G on R.[机构ID]=G.[机构ID]
                                        where G.[类型]=2 and G.名称 like '站点[_]%'";
                DataTable userDT = DatabaseHelper.Instance.ExecuteDataTable(sql);
                if (userDT == null)
                {
                    // A null lookup is turned into an exception so it takes the same error path as
                    // a failed task query.
                    throw new Exception("数据库网络异常");
                }
                foreach (DataRow dataRow in dataTable.Rows)
                {
                    TaskStatistical taskStatistical = new TaskStatistical();
                    taskStatistical.id = dataRow["ID"].ToString();
                    taskStatistical.userName = dataRow["巡线员"].ToString();

                    // Station text comes from the user's group membership, not from the task's own
                    // Station field, so it lists every station of the user.
                    taskStatistical.stationName = GetStationsStr(userDT, taskStatistical.userName);
                    taskStatistical.taskName = dataRow["Name"].ToString();
                    taskStatistical.startTime = dataRow["StartTime"].ToString();
                    taskStatistical.endTime = dataRow["EndTime"].ToString();
                    taskStatistical.cycle = dataRow["CycleName"].ToString();
                    taskStatistical.equipment = dataRow["FilterName"].ToString().Trim(',');
                    taskStatistical.totalNum = dataRow["TotalSum"].ToString();
                    taskStatistical.feedbackTotalNum = DBTool.ToString(dataRow["TotalFBSum"]);
                    //转为分号分割注释
                    var remark = DBTool.ToString(dataRow["备注"]);
                    // 备注 holds entries of the form date:text joined by ';', as built by
                    // TaskStatistical with yyyy-mm-dd dates. An entry is kept only when the date
                    // before its first colon lies between the task's start and end time, and kept
                    // entries are concatenated with no separator. A date-only entry parses to
                    // midnight, so a note on the start day is dropped when the task starts later
                    // that day. An empty 备注 gives one entry that fails to parse and stays
                    // DateTime.MinValue, so it is dropped whenever the start time parses.
                    var notes = remark.Split(new char[] { ';' });
                    foreach (var note in notes)
                    {
                        var noteArr = note.Split(':');
                        DateTime startTime = new DateTime();
                        DateTime endTime = new DateTime();
                        DateTime noteTime = new DateTime();
                        DateTime.TryParse(taskStatistical.startTime, out startTime);
                        DateTime.TryParse(taskStatistical.endTime, out endTime);
                        DateTime.TryParse(noteArr[0], out noteTime);
                        if (noteTime <= endTime && noteTime >= startTime) taskStatistical.remark += note;
                    }

                    // A blank or zero required point count shows arrival as dashes and no division
                    // is made; otherwise the rate is arrived divided by total times 100, rounded
                    // to two places, so 45 of 60 gives 75%.
                    if (taskStatistical.totalNum == "" || taskStatistical.totalNum == "0")
                    {
                        taskStatistical.totalNum = "—";
                        taskStatistical.arriveNum = "—";
                        taskStatistical.arriveRate = "—";
                    }
                    else
                    {
                        taskStatistical.arriveNum = (dataRow["ArriveSum"].ToString() == "" ? "0" : dataRow["ArriveSum"].ToString());
                        taskStatistical.arriveRate = Convert.ToString(Math.Round((Convert.ToDouble(taskStatistical.arriveNum) / Convert.ToDouble(taskStatistical.totalNum)) * 100, 2)) + "%";
                    }
                    // Without its own feedback total, feedback falls back to the required point
                    // count; if that is already a dash, feedback shows dashes too.
                    if (taskStatistical.feedbackTotalNum == "" || taskStatistical.feedbackTotalNum == "0")
                    {
                        taskStatistical.feedbackTotalNum = taskStatistical.totalNum;
                    }
                    if (taskStatistical.feedbackTotalNum == "—")
                    {
                        taskStatistical.feedbackNum = "—";
                        taskStatistical.feedbackRate = "—";
                    }
                    else
                    {
                        taskStatistical.feedbackNum = (dataRow["FeedbackSum"].ToString() == "" ? "0" : dataRow["FeedbackSum"].ToString());
                        taskStatistical.feedbackRate = Convert.ToString(Math.Round((Convert.ToDouble(taskStatistical.feedbackNum) / Convert.ToDouble(taskStatistical.feedbackTotalNum)) * 100, 2)) + "%";
                    }
                    taskStatistical.totalLineLength = dataRow["TotalLenth"].ToString();
                    // Lengths are divided by 1000 and rounded before the coverage rate is taken,
                    // so the rate uses the rounded values: 12340 and 6170 become 12.34 and 6.17, a
                    // rate of 50%.
                    if (taskStatistical.totalLineLength == "" || taskStatistical.totalLineLength == "0")
                    {
                        taskStatistical.totalLineLength = "—";
                        taskStatistical.coverLineLength = "—";
                        taskStatistical.coverRate = "—";
                    }
                    else
                    {
                        taskStatistical.totalLineLength = Math.Round(Convert.ToDouble(taskStatistical.totalLineLength) / 1000, 2).ToString();
                        taskStatistical.coverLineLength = ((dataRow["PipeLenth"].ToString() == "") ? "0" : Math.Round(Convert.ToDouble(dataRow["PipeLenth"]) / 1000, 2).ToString());
                        taskStatistical.coverRate = Convert.ToString(Math.Round((Convert.ToDouble(taskStatistical.coverLineLength) / Convert.ToDouble(taskStatistical.totalLineLength)) * 100, 2)) + "%";
                    }
                    // Dashes count as zero in the running sums; the overall rates below come from
                    // these sums and show 0% when their denominator is zero.
                    arriveSum = arriveSum + Convert.ToInt32(taskStatistical.arriveNum == "—" ? "0" : taskStatistical.arriveNum);
                    feedbackSum = feedbackSum + Convert.ToInt32(taskStatistical.feedbackNum == "—" ? "0" : taskStatistical.feedbackNum);
                    totalSum = totalSum + Convert.ToInt32(taskStatistical.totalNum == "—" ? "0" : taskStatistical.totalNum);
                    feedbackTotalSum = feedbackTotalSum + Convert.ToInt32(taskStatistical.feedbackTotalNum == "—" ? "0" : taskStatistical.feedbackTotalNum);
                    coverLengthSum += Convert.ToDouble((taskStatistical.coverLineLength == "—") ? "0" : taskStatistical.coverLineLength);
                    totalLengthSum += Convert.ToDouble((taskStatistical.totalLineLength == "—") ? "0" : taskStatistical.totalLineLength);
                    taskStatisticalSum.infos.Add(taskStatistical);
                }
                taskStatisticalSum.arriveRateSum = ((totalSum == 0) ? "0%" : (Convert.ToString(Math.Round(Convert.ToDouble(arriveSum) / Convert.ToDouble(totalSum) * 100, 2)) + "%"));
                taskStatisticalSum.feedbackRateSum = ((feedbackTotalSum == 0) ? "0%" : (Convert.ToString(Math.Round(Convert.ToDouble(feedbackSum) / Convert.ToDouble(feedbackTotalSum) * 100, 2)) + "%"));
                taskStatisticalSum.coverRateSum = ((totalLengthSum == 0.0) ? "0%" : (Convert.ToString(Math.Round(coverLengthSum / totalLengthSum * 100, 2)) + "%"));
                taskStatisticalSum.arriveNumSum = arriveSum.ToString();
                taskStatisticalSum.feedbackNumSum = feedbackSum.ToString();
                taskStatisticalSum.totalNumSum = totalSum.ToString();
                taskStatisticalSum.feedbackTotalNumSum = feedbackTotalSum.ToString();
                taskStatisticalSum.coverLineLengthSum = Math.Round(coverLengthSum, 2).ToString();
                taskStatisticalSum.totalLineLengthSum = Math.Round(totalLengthSum, 2).ToString();
                resultsEx.getMe.Add(taskStatisticalSum);
            }
            catch (Exception ex)
            {
                resultsEx.say.errMsg = ex.Message;
                return resultsEx;
            }
            return resultsEx;
        }
        /// <summary>
        /// 任务统计
        /// </summary>
        public static DataTable TaskStatistical(string dept, string taskType, string station, string dateFrom, string dateTo, string userName, string cycle, string sysType = "", string UserID = "", string patrolType = "")
        {
            var err = "";
            var remarkSql = "";
            var taskSql = "";

            #region 任务巡检员规则变更1 查询巡线员
            // The query nests three user layers: users2 lists users in station groups (类型 2) under
            // the station filters below, users1 narrows them by department membership, and B
            // narrows again by the 巡检员角色 group. B's rows are then matched to tasks whose UserNames
            // holds the name between commas.
            taskSql = @"select distinct B.巡线员,B.用户ID,B.顺序
                         ,task.ID,task.Name,task.UserNames,task.StartTime,task.EndTime,task.CycleName,task.FilterName,task.TotalSum,task.TotalLenth,task.TotalFBSum,task.ArriveSum,task.FeedbackSum,task.PipeLenth
                        from CIV_PATROL_TASK task
                        join (select distinct top(10000) users1.站点,users1.顺序,users1.用户ID,users1.名称 as 巡线员 from 
                        (select users2.* from (select distinct groups.名称 as 站点,groups.INDEXORDER as 顺序,users.*  from FLOW_USERS users 
                         join FlOW_USER_ROLE roles on users.用户ID = roles.用户ID
                         join FLOW_GROUPS groups on groups.机构ID = roles.机构ID
                         where groups.类型 = 2 ";
            //站点
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Explicit stations become an IN list of quoted exact names: "A,B" gives in
                // ('A','B').
                var stationArr = station.Split(',');
                var stationStr = string.Join(",", stationArr.Select(a => $"'{SqlText(a)}'").ToArray().ToList());
                taskSql += string.Format(" and groups.名称 in ({0})", stationStr);

            }
            else
            {
                var showStationKey = "巡检任务统计不显示站点_全部";
                var showStationValue = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue(showStationKey);
                if (showStationValue == "1")
                {
                    taskSql += " and groups.名称 != '站点_全部'  ";
                }

                //根据用户ID获取站点列表
                if (!string.IsNullOrWhiteSpace(UserID))
                {
                    // Plan stations become LIKE alternatives; unlike GetUseSqlByStation, an empty
                    // list adds no condition here, so every station stays eligible.
                    var planList = MyPlan.FetchPlanStationList(UserID, "");
                    var planStrList = new List<string>();

                    foreach (var planStr in planList.getMe)
                    {
                        if (string.IsNullOrEmpty(planStr)) continue;
                        planStrList.Add($" groups.名称 like '%{planStr}%' ");
                    }
                    if (planStrList.Count > 0)
                    {
                        taskSql = taskSql + $" and ({string.Join(" or ", planStrList)}) ";
                    }
                }
            }

            //类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                taskSql = taskSql + " and groups.VISIBLE = " + "'" + SqlText(sysType) + "'";
            }
            //用户名
            if (!string.IsNullOrWhiteSpace(userName))
            {
                taskSql = taskSql + " and users.名称 = " + "'" + SqlText(userName) + "'";
            }
            // users2 is joined to all of its users' groups so the department filter can test any
            // membership; without a dept this join only multiplies rows, which the distinct on 站点,
            // 顺序, 用户ID and 巡线员 folds back.
            taskSql += @") users2 join FlOW_USER_ROLE roles2 on users2.用户ID = roles2.用户ID
                        join FLOW_GROUPS groups2 on groups2.机构ID = roles2.机构ID ";
            //部门在这
            if (!string.IsNullOrWhiteSpace(dept))
            {
                // The department condition needs a group of 类型 1 with exactly that name.
                taskSql = taskSql + " where groups2.名称 =" + "'" + SqlText(dept) + "' and groups2.类型 = 1";
            }
            taskSql += @") users1 join FlOW_USER_ROLE roles1 on users1.用户ID = roles1.用户ID
                        join FLOW_GROUPS groups1 on groups1.机构ID = roles1.机构ID 
                       ";
            //巡检员角色
            var staffRole = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("巡检员角色");
            // Unlike 工作量统计角色 in GetUseSqlByStation, this value is compared as one exact group name
            // and is not split on commas.
            if (!string.IsNullOrWhiteSpace(staffRole))
            {
                taskSql += @" where groups1.名称 =" + "'" + staffRole + "'";
            }
            // UserNames is matched as '%,name,%', so names must sit between commas, as in ',A,B,';
            // a value without the leading and trailing comma misses its first or last name. Only
            // existing tasks in state 已派发 with a non-empty UserNames are kept.
            taskSql += @"
                        )
                        B on task.UserNames like '%,' + B.巡线员 + ',%'
                        where task.UserNames != '' and task.IsExist =1 and task.CheckState ='已派发' ";
            #endregion

            if (!string.IsNullOrWhiteSpace(station))
            {
                var stations = station.Split(',');
                var stationStrList = new List<string>();
                var stationStr = "";
                for (int i = 0; i < stations.Length; i++)
                {
                    // Task stations are matched the same comma-wrapped way against task.Station;
                    // the alternatives are joined with "or" and rely on the spaces inside each
                    // fragment.
                    stationStr = $" task.Station like '%,{SqlText(stations[i])},%' ";
                    stationStrList.Add(stationStr);
                }
                stationStr = string.Join("or", stationStrList);
                taskSql += string.Format(" and ({0})", stationStr);
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                // The date test keeps tasks whose period overlaps the range: starting no later
                // than dateTo and ending no earlier than dateFrom.
                taskSql += string.Format(@" and task.StartTime <= '{0}' and task.EndTime >= '{1}'", SqlText(dateTo), SqlText(dateFrom));
            }
            if (!string.IsNullOrWhiteSpace(cycle))
            {
                taskSql += string.Format(@" and task.CycleName = '{0}'", SqlText(cycle));
            }
            if (!string.IsNullOrWhiteSpace(taskType))
            {
                // taskType names a 分组类型 in 工单设备反馈配置表, and each configured 图层名称 adds a FilterName
                // LIKE alternative with a leading comma. If the lookup fails or finds nothing, no
                // equipment filter is added.
                var filterSql = "select 图层名称 from 工单设备反馈配置表 where 分组类型 =" + $"'{SqlText(taskType)}'";
                var filterDt = DatabaseHelper.Instance.ExecuteDataTable(filterSql, out err);
                if (filterDt != null && err == "" && filterDt.Rows.Count > 0)
                {
                    for (int i = 0; i < filterDt.Rows.Count; i++)
                    {
                        if (i == 0)
                        {
                            taskSql += string.Format("and (task.FilterName like '%,{0}%'", filterDt.Rows[i]["图层名称"]);
                        }
                        else
                        {
                            taskSql += string.Format("or task.FilterName like '%,{0}%'", filterDt.Rows[i]["图层名称"]);
                        }
                    }
                    taskSql += ")";
                }
            }

            // A blank patrolType restricts to untyped tasks; PatrolType is referenced here
            // unconditionally, without the column check PersonnelWorkByStation makes.
            if (!string.IsNullOrWhiteSpace(patrolType))
            {
                taskSql = taskSql + " and task.PatrolType = '" + SqlText(patrolType) + "'";
            }
            else
            {
                taskSql += " and (task.PatrolType = '' or task.PatrolType is NULL)";
            }
            // Notes are reduced to UserID, the date in style 23 (yyyy-mm-dd) and the remark, with
            // blank remarks shown as 无; the date range, when both ends are given, is inclusive.
            remarkSql = @"select UserID,CONVERT (VARCHAR (20), NoteTime, 23) 日期,case when Remark is null or remark = '' then '无' else Remark end as 备注 from CIV_PATROL_NOTE ";
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                remarkSql += string.Format(@"where NoteTime >= '{0}' and NoteTime <= '{1}'", SqlText(dateFrom), SqlText(dateTo));
            }
            // FOR XML PATH('') concatenates each user's ';date:remark' pieces, and STUFF removes
            // the first character, the leading ';', leaving one 备注 per user such as
            // 'D1:无;D2:text'.
            remarkSql = string.Format(@"select distinct UserID,STUFF((select ';' + 日期 + ':' + 备注 from ({0})b where b.UserID = a.UserID for XML path('')),1,1,'') 备注 from ({0}) a ", remarkSql);

            // Each task row gets its user's whole note string, which TaskStatisticalReport later
            // trims to the task period. Rows are ordered by station order, then newest start
            // first.
            var sql = string.Format(@"select distinct task_info.*,remark.备注 
                                                         from ({0}) task_info left join ({1}) remark on task_info.用户ID = remark.UserID
                                                         order by task_info.顺序 asc,task_info.StartTime desc", taskSql, remarkSql);

            var dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out err);
            // Failures become exceptions here, whereas PersonnelWorkByStation hands back whatever
            // ExecuteDataTable returned.
            if (dt == null || err != "") throw new Exception(err);
            return dt;
        }
        private static string GetStationsStr(DataTable dt, string name)
        {
            var listStation = new List<string>();
            // The name is matched against 名称 with DataTable.Select; all matching station names
            // come back comma-joined, or an empty string when none match.
            var rows = dt.Select(" 名称='" + name + "'");
            if (rows == null || rows.Length == 0)
            {
                return "";
            }
            foreach (var row in rows)
            {
                listStation.Add(DBTool.ToString(row["站点名称"]));
            }
            return string.Join(",", listStation);
        }
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value fits inside a quoted SQL literal, turning a'b
            // into a''b; null stays null, which string concatenation renders as empty.
            return value == null ? null : value.Replace("'", "''");
        }
        private static bool IsSafeOrderBy(string sortFields, string direction)
        {
            // direction must be asc or desc after trimming, in any letter case; sortFields may
            // hold only word characters, whitespace, commas and dots, so "顺序, 巡线员" passes because
            // .NET's \w includes CJK letters, while any value with a quote, parenthesis or
            // semicolon fails.
            var dir = direction.Trim().ToLower();
            if (dir != "asc" && dir != "desc") return false;
            return Regex.IsMatch(sortFields, @"^[\w\s,.]+$");
        }
    }
}
